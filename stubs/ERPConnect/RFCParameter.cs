// Stand-in for the ERPConnect library (SAP RFC client): a scalar, structure or table parameter of
// a function, and the parameter lists (Exports: sent to SAP, Imports: returned by SAP, Changings).
using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// A function parameter. A structure parameter's value is an RFCStructure, a table-typed
    /// one's an RFCTable; both can be replaced by setting ParamValue.
    /// </summary>
    public class RFCParameter
    {
        private object paramValue;

        internal RFCParameter(string name, RFCTYPE type, int length, int decimals)
        {
            this.Name = name;
            this.Type = RfcTypes.Normal(type);
            this.Length = length;
            this.Decimals = decimals;
            this.paramValue = RfcTypes.Initial(this.Type, length);
        }

        internal RFCParameter(string name, object lineOrTable)
        {
            this.Name = name;
            this.paramValue = lineOrTable;
            RFCTableColumnCollection columns = lineOrTable is RFCTable ? ((RFCTable)lineOrTable).Columns : ((RFCStructure)lineOrTable).Columns;
            this.Length = columns.FixedLength;
        }

        public string Name { get; private set; }

        public RFCTYPE Type { get; private set; }

        public int Length { get; private set; }

        public int Decimals { get; private set; }

        public object ParamValue
        {
            get
            {
                return this.paramValue;
            }

            set
            {
                if (this.IsTable() || this.IsStructure())
                {
                    if (!(value is RFCTable) && !(value is RFCStructure))
                    {
                        throw new ERPException("Parameter " + this.Name + " takes a structure or table");
                    }

                    this.paramValue = value;
                }
                else
                {
                    this.paramValue = RfcTypes.Convert(this.Type, value, this.Length);
                }
            }
        }

        public bool IsTable()
        {
            return this.paramValue is RFCTable;
        }

        public bool IsStructure()
        {
            return this.paramValue is RFCStructure;
        }

        public RFCTable ToTable()
        {
            return (RFCTable)this.paramValue;
        }

        public RFCStructure ToStructure()
        {
            return (RFCStructure)this.paramValue;
        }
    }

    /// <summary>
    /// The parameters of one kind, by name (case-insensitive) or position.
    /// </summary>
    public class RFCParameterCollection : IEnumerable
    {
        private readonly List<RFCParameter> parameters = new List<RFCParameter>();

        public int Count
        {
            get { return this.parameters.Count; }
        }

        public RFCParameter this[int index]
        {
            get { return this.parameters[index]; }
        }

        public RFCParameter this[string name]
        {
            get
            {
                RFCParameter parameter = this.parameters.Find(p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase));
                if (parameter == null)
                {
                    throw new ERPException("Parameter " + name + " does not exist");
                }

                return parameter;
            }
        }

        public bool Contains(string name)
        {
            return this.parameters.Exists(p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return this.parameters.GetEnumerator();
        }

        internal void Add(RFCParameter parameter)
        {
            this.parameters.Add(parameter);
        }
    }
}
