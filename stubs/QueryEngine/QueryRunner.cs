// Stand-in for the query engine, which runs a query script against SAP; the engine is not in this code
// base. A script here is text, a statement a line: "TABLE <SAP table>", "FIELDS <field> <field> ..."
// (all fields when left out) and optionally "WHERE <Open SQL condition>", e.g. "WHERE BNAME LIKE 'D%'".
// The rows are read through RFC_READ_TABLE on the connection the caller opened.
using System;
using System.Data;
using System.IO;
using System.Text;
using ERPConnect;
using ERPConnect.Utils;

namespace QueryEngine
{
    public class QueryRunner
    {
        private readonly R3Connection connection;

        public QueryRunner(R3Connection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// The run's log text, e.g. "2 records read from USR01".
        /// </summary>
        public string Log { get; private set; }

        /// <summary>
        /// Runs the script: the rows of its table (named as the table), one string column a field,
        /// at most rowCount of them (0: all).
        /// </summary>
        public DataTable Run(byte[] script, int rowCount)
        {
            var reader = new ReadTable(this.connection) { RowCount = rowCount };
            using (var lines = new StringReader(Encoding.UTF8.GetString(script ?? new byte[0])))
            {
                for (string line = lines.ReadLine(); line != null; line = lines.ReadLine())
                {
                    line = line.Trim();
                    int space = line.IndexOf(' ');
                    string statement = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
                    switch (statement.ToUpperInvariant())
                    {
                        case "TABLE":
                            reader.TableName = rest.ToUpperInvariant();
                            break;
                        case "FIELDS":
                            foreach (string field in rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                                reader.AddField(field.ToUpperInvariant());
                            break;
                        case "WHERE":
                            reader.WhereClause = rest;
                            break;
                        case "":
                            break;
                        default:
                            throw new FormatException("Query script: unknown statement '" + line + "'");
                    }
                }
            }

            if (reader.TableName.Length == 0)
            {
                throw new FormatException("Query script: no TABLE statement");
            }

            reader.Run();
            this.Log = reader.Result.Rows.Count + " records read from " + reader.TableName;
            return reader.Result;
        }
    }
}
