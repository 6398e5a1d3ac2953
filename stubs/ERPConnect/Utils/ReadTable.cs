// Stand-in for the ERPConnect library (SAP RFC client): its table reader, which reads an SAP
// table through RFC_READ_TABLE into an ADO.NET table.
using System.Collections.Generic;
using System.Data;

namespace ERPConnect.Utils
{
    /// <summary>
    /// Reads rows of one SAP table: the fields added (all when none), filtered by an Open SQL
    /// where clause.
    /// </summary>
    public class ReadTable
    {
        private readonly R3Connection connection;
        private readonly List<string> fields = new List<string>();

        public ReadTable(R3Connection connection)
        {
            this.connection = connection;
            this.TableName = string.Empty;
            this.WhereClause = string.Empty;
            this.Delimiter = string.Empty;
        }

        public string TableName { get; set; }

        public string WhereClause { get; set; }

        /// <summary>
        /// Separator of the fields in the lines SAP sends; empty for fixed-width lines.
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// The most rows to read; 0 reads all.
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// The rows read by Run, one string column per field.
        /// </summary>
        public DataTable Result { get; private set; }

        public void AddField(string name)
        {
            this.fields.Add(name);
        }

        /// <summary>
        /// Reads every field of the table.
        /// </summary>
        public void RetrieveAllFieldsOfTable()
        {
            this.fields.Clear();
        }

        public void Run()
        {
            RFCFunction function = this.connection.CreateFunction("RFC_READ_TABLE");
            function.Exports["QUERY_TABLE"].ParamValue = this.TableName;
            function.Exports["DELIMITER"].ParamValue = this.Delimiter;
            function.Exports["ROWCOUNT"].ParamValue = this.RowCount;
            RFCTable options = function.Tables["OPTIONS"];
            string where = this.WhereClause.Trim();
            while (where.Length > 0)
            {
                // Lines of at most 72 characters, split at a space.
                int cut = where.Length <= 72 ? where.Length : where.LastIndexOf(' ', 72);
                cut = cut <= 0 ? System.Math.Min(72, where.Length) : cut;
                options.AddRow()["TEXT"] = where.Substring(0, cut);
                where = where.Substring(cut);
            }

            foreach (string field in this.fields)
            {
                function.Tables["FIELDS"].AddRow()["FIELDNAME"] = field;
            }

            function.Execute();
            DataTable result = new DataTable(this.TableName);
            RFCTable fieldTable = function.Tables["FIELDS"];
            foreach (RFCStructure field in fieldTable.Rows)
            {
                result.Columns.Add(((string)field["FIELDNAME"]).Trim());
            }

            foreach (RFCStructure line in function.Tables["DATA"].Rows)
            {
                string wa = (string)line["WA"];
                DataRow row = result.NewRow();
                string[] parts = this.Delimiter.Length > 0 ? wa.Split(new[] { this.Delimiter }, System.StringSplitOptions.None) : null;
                for (int i = 0; i < fieldTable.RowCount; i++)
                {
                    int offset = int.Parse((string)fieldTable[i]["OFFSET"]), length = int.Parse((string)fieldTable[i]["LENGTH"]);
                    string value = parts != null ? (i < parts.Length ? parts[i] : string.Empty)
                        : (offset < wa.Length ? wa.Substring(offset, System.Math.Min(length, wa.Length - offset)) : string.Empty);
                    row[i] = value.Trim();
                }

                result.Rows.Add(row);
            }

            this.Result = result;
        }
    }
}
