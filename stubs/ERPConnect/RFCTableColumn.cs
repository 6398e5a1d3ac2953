// Stand-in for the ERPConnect library (SAP RFC client): a field of a structure or table line, and
// the field list of a line type.
using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// One field of a line type. Length is in bytes, so a character field on a Unicode system is
    /// twice its character count long.
    /// </summary>
    public class RFCTableColumn
    {
        public RFCTableColumn(string name, int length, int decimals, RFCTYPE type)
        {
            this.Name = name;
            this.Length = length;
            this.Decimals = decimals;
            this.Type = RfcTypes.Normal(type);
        }

        public string Name { get; private set; }

        public int Length { get; private set; }

        public int Decimals { get; private set; }

        public RFCTYPE Type { get; private set; }

        /// <summary>
        /// Byte offset of the field in the line.
        /// </summary>
        public int Offset { get; set; }

        public bool IsNonStructureLineType { get; set; }
    }

    /// <summary>
    /// The fields of a structure or table line, looked up by name (case-insensitive) or position.
    /// </summary>
    public class RFCTableColumnCollection : IEnumerable
    {
        private readonly List<RFCTableColumn> columns = new List<RFCTableColumn>();
        private int fixedLength = -1;

        public RFCTableColumnCollection()
        {
            this.ABAPStructureName = string.Empty;
        }

        /// <summary>
        /// Name of the dictionary structure of the line; empty when unknown.
        /// </summary>
        public string ABAPStructureName { get; set; }

        /// <summary>
        /// Width of the line in bytes; the end of the last field unless set.
        /// </summary>
        public int FixedLength
        {
            get
            {
                if (this.fixedLength >= 0)
                {
                    return this.fixedLength;
                }

                int end = 0;
                foreach (RFCTableColumn column in this.columns)
                {
                    end = System.Math.Max(end, column.Offset + column.Length);
                }

                return end;
            }

            set
            {
                this.fixedLength = value;
            }
        }

        public int Count
        {
            get { return this.columns.Count; }
        }

        public RFCTableColumn this[int index]
        {
            get { return this.columns[index]; }
        }

        public RFCTableColumn this[string name]
        {
            get
            {
                int index = this.IndexOf(name);
                if (index < 0)
                {
                    throw new ERPException("Field " + name + " does not exist");
                }

                return this.columns[index];
            }
        }

        /// <summary>
        /// Adds a field behind the last one.
        /// </summary>
        public RFCTableColumn Add(string name, int length, int decimals, RFCTYPE type)
        {
            return this.Add(name, length, decimals, type, this.FixedLength);
        }

        public RFCTableColumn Add(string name, int length, int decimals, RFCTYPE type, int offset)
        {
            RFCTableColumn column = new RFCTableColumn(name, length, decimals, type);
            column.Offset = offset;
            return this.Add(column);
        }

        public RFCTableColumn Add(RFCTableColumn column)
        {
            this.columns.Add(column);
            return column;
        }

        public bool Contains(string name)
        {
            return this.IndexOf(name) >= 0;
        }

        public int IndexOf(string name)
        {
            return this.columns.FindIndex(c => string.Equals(c.Name, name, System.StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return this.columns.GetEnumerator();
        }
    }
}
