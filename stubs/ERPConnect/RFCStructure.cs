// Stand-in for the ERPConnect library (SAP RFC client): a structure (one line of fields) and the
// lines of a table.
using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// One line of fields. Character-like fields hold strings, integer fields ints, byte fields
    /// byte arrays.
    /// </summary>
    public class RFCStructure
    {
        private readonly object[] values;

        public RFCStructure()
            : this(new RFCTableColumnCollection())
        {
        }

        public RFCStructure(RFCTableColumnCollection columns)
        {
            this.Columns = columns;
            this.values = new object[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                this.values[i] = RfcTypes.Initial(columns[i].Type, columns[i].Length);
            }
        }

        public RFCTableColumnCollection Columns { get; private set; }

        public object this[int index]
        {
            get
            {
                return this.values[index];
            }

            set
            {
                RFCTableColumn column = this.Columns[index];
                this.values[index] = RfcTypes.Convert(column.Type, value, column.Length);
            }
        }

        public object this[string name]
        {
            get { return this[this.Index(name)]; }
            set { this[this.Index(name)] = value; }
        }

        private int Index(string name)
        {
            int index = this.Columns.IndexOf(name);
            if (index < 0)
            {
                throw new ERPException("Field " + name + " does not exist in structure " + this.Columns.ABAPStructureName);
            }

            return index;
        }
    }

    /// <summary>
    /// The lines of a table; new lines get the table's fields.
    /// </summary>
    public class RFCStructureCollection : IEnumerable
    {
        private readonly List<RFCStructure> rows = new List<RFCStructure>();
        private readonly RFCTableColumnCollection columns;

        internal RFCStructureCollection(RFCTableColumnCollection columns)
        {
            this.columns = columns;
        }

        public int Count
        {
            get { return this.rows.Count; }
        }

        public RFCStructure this[int index]
        {
            get { return this.rows[index]; }
        }

        /// <summary>
        /// Appends an empty line and returns it.
        /// </summary>
        public RFCStructure Add()
        {
            RFCStructure row = new RFCStructure(this.columns);
            this.rows.Add(row);
            return row;
        }

        public void Add(RFCStructure row)
        {
            this.rows.Add(row);
        }

        public void Clear()
        {
            this.rows.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return this.rows.GetEnumerator();
        }
    }
}
