// Stand-in for the ERPConnect library (SAP RFC client): an RFC table and the tables of a function.
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ERPConnect
{
    /// <summary>
    /// A table: a field list and its lines.
    /// </summary>
    public class RFCTable
    {
        public RFCTable()
            : this(string.Empty)
        {
        }

        public RFCTable(string name)
            : this(name, new RFCTableColumnCollection())
        {
        }

        internal RFCTable(string name, RFCTableColumnCollection columns)
        {
            this.Name = name;
            this.Columns = columns;
            this.Rows = new RFCStructureCollection(columns);
        }

        public string Name { get; set; }

        public RFCTableColumnCollection Columns { get; private set; }

        public RFCStructureCollection Rows { get; private set; }

        public int RowCount
        {
            get { return this.Rows.Count; }
        }

        public RFCStructure this[int index]
        {
            get { return this.Rows[index]; }
        }

        public RFCStructure AddRow()
        {
            return this.Rows.Add();
        }

        public void Clear()
        {
            this.Rows.Clear();
        }

        /// <summary>
        /// Copies the table into an ADO.NET table with one column per field.
        /// </summary>
        public DataTable ToADOTable()
        {
            DataTable table = new DataTable(this.Name);
            foreach (RFCTableColumn column in this.Columns)
            {
                table.Columns.Add(column.Name, RfcTypes.Initial(column.Type, 0).GetType());
            }

            foreach (RFCStructure row in this.Rows)
            {
                DataRow dataRow = table.NewRow();
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    dataRow[i] = row[i];
                }

                table.Rows.Add(dataRow);
            }

            return table;
        }
    }

    /// <summary>
    /// The table parameters of a function, by name or position. Setting one binds the caller's
    /// table under that parameter name.
    /// </summary>
    public class RFCTableCollection : IEnumerable
    {
        private readonly List<RFCTable> tables = new List<RFCTable>();

        public int Count
        {
            get { return this.tables.Count; }
        }

        public RFCTable this[int index]
        {
            get
            {
                return this.tables[index];
            }

            set
            {
                value.Name = this.tables[index].Name;
                this.tables[index] = value;
            }
        }

        public RFCTable this[string name]
        {
            get { return this.tables[this.Index(name)]; }
            set { this[this.Index(name)] = value; }
        }

        public bool Contains(string name)
        {
            return this.tables.Exists(t => string.Equals(t.Name, name, System.StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return this.tables.GetEnumerator();
        }

        internal void Add(RFCTable table)
        {
            this.tables.Add(table);
        }

        private int Index(string name)
        {
            int index = this.tables.FindIndex(t => string.Equals(t.Name, name, System.StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new ERPException("Table parameter " + name + " does not exist");
            }

            return index;
        }
    }
}
