// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): one logged-on user
// session. Builds function interfaces from the FUPARAREF table and runs the calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERPConnect.StandIn
{
    internal sealed class SapSession
    {
        internal readonly SapData Data;
        internal readonly string Client;
        internal readonly string User;
        internal readonly string Language;
        private readonly string[] system;

        /// <summary>
        /// Changes of BAPIs that wait for BAPI_TRANSACTION_COMMIT.
        /// </summary>
        internal readonly List<Action> Pending = new List<Action>();

        internal SapSession(SapData data, string[] system, string client, string user, string language)
        {
            this.Data = data;
            this.system = system;
            this.Client = client;
            this.User = user;
            this.Language = language;
        }

        internal string SystemValue(string field)
        {
            return this.Data.Table("SYSTEMS").Value(this.system, field);
        }

        internal bool Unicode
        {
            get { return this.SystemValue("UNICODE") == "X"; }
        }

        /// <summary>
        /// The user's row of a table keyed by client and user name (USR01, USER_ADDR, ...).
        /// </summary>
        internal string[] UserRow(string table, string user)
        {
            DdicTable t = this.Data.Table(table);
            return t == null ? null : t.Find("MANDT", this.Client, "BNAME", user);
        }

        /// <summary>
        /// True when the user holds the authorization object with every given field value
        /// (name, value, ...). Fields or values left empty are not checked. USERAUTH values may
        /// end in * as a wildcard.
        /// </summary>
        internal bool Authorized(string user, string authObject, params string[] fieldValues)
        {
            DdicTable auth = this.Data.Table("USERAUTH");
            List<string[]> held = auth.Where("MANDT", this.Client, "BNAME", user, "OBJCT", authObject).ToList();
            for (int i = 0; i < fieldValues.Length && held.Count > 0; i += 2)
            {
                string field = fieldValues[i] ?? string.Empty, value = fieldValues[i + 1] ?? string.Empty;
                if (field.Trim().Length > 0 && value.Trim().Length > 0
                    && !held.Any(r => auth.Value(r, "FIELD").Equals(field.Trim(), StringComparison.OrdinalIgnoreCase) && Matches(auth.Value(r, "VON"), value.Trim())))
                {
                    return false;
                }
            }

            return held.Count > 0;
        }

        /// <summary>
        /// The interface rows of a function module, or null when the system does not have it. The
        /// product's add-on modules answer under any /namespace/; a row of PARAMTYPE "=" takes
        /// the interface of the module named in PARAMETER.
        /// </summary>
        internal List<string[]> Interface(string function)
        {
            DdicTable fupararef = this.Data.Table("FUPARAREF");
            List<string[]> rows = fupararef.Rows.Where(r => Bare(fupararef.Value(r, "FUNCNAME")).Equals(Bare(function), StringComparison.OrdinalIgnoreCase)).ToList();
            if (rows.Count == 0)
            {
                return null;
            }

            List<string[]> result = new List<string[]>();
            foreach (string[] row in rows)
            {
                if (fupararef.Value(row, "PARAMTYPE") == "=")
                {
                    result.AddRange(this.Interface(fupararef.Value(row, "PARAMETER")));
                }
                else
                {
                    result.Add(row);
                }
            }

            return result;
        }

        internal RFCFunction CreateFunction(R3Connection connection, string name)
        {
            List<string[]> rows = this.Interface(name);
            if (rows == null)
            {
                throw new ERPException("FU_NOT_FOUND", "FU_NOT_FOUND");
            }

            DdicTable fupararef = this.Data.Table("FUPARAREF");
            RFCFunction function = new RFCFunction(connection, name.ToUpperInvariant());
            foreach (string[] row in rows)
            {
                string kind = fupararef.Value(row, "PARAMTYPE");
                object value = this.NewValue(row);
                if (kind == "T")
                {
                    function.Tables.Add((RFCTable)value);
                    continue;
                }

                RFCParameter parameter = value as RFCParameter ?? new RFCParameter(fupararef.Value(row, "PARAMETER"), value);
                (kind == "I" ? function.Exports : kind == "E" ? function.Imports : function.Changings).Add(parameter);
            }

            return function;
        }

        internal void Execute(RFCFunction function)
        {
            lock (this.Data)
            {
                FunctionModules.Run(this, function);
            }
        }

        /// <summary>
        /// The fields of a dictionary structure as RFC columns.
        /// </summary>
        internal RFCTableColumnCollection Columns(DdicTable structure)
        {
            RFCTableColumnCollection columns = new RFCTableColumnCollection { ABAPStructureName = structure.Name };
            foreach (DdicField field in structure.Fields)
            {
                columns.Add(field.Name, field.ByteLength(this.Unicode), field.Decimals, field.RfcType);
            }

            return columns;
        }

        /// <summary>
        /// The dictionary field a scalar parameter is typed with: "TABLE-FIELD" or a type such as
        /// "C20", "I", "N4".
        /// </summary>
        internal DdicField ScalarType(string spec)
        {
            if (spec.Contains("-"))
            {
                string[] parts = spec.Split('-');
                DdicTable table = this.Data.Table(parts[0]);
                DdicField field = table == null ? null : table.Field(parts[1]);
                if (field != null)
                {
                    return field;
                }
            }

            return DdicField.Parse("X:" + (spec.Length == 0 ? "C1" : spec));
        }

        internal static string Bare(string function)
        {
            return function.StartsWith("/", StringComparison.Ordinal) && function.IndexOf('/', 1) > 0 ? function.Substring(function.IndexOf('/', 1) + 1) : function;
        }

        private static bool Matches(string pattern, string value)
        {
            return pattern == "*" || pattern.Equals(value, StringComparison.OrdinalIgnoreCase)
                || (pattern.EndsWith("*", StringComparison.Ordinal) && value.StartsWith(pattern.TrimEnd('*'), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A new table, structure or scalar parameter for one interface row.
        /// </summary>
        private object NewValue(string[] row)
        {
            DdicTable fupararef = this.Data.Table("FUPARAREF");
            string name = fupararef.Value(row, "PARAMETER");
            string spec = fupararef.Value(row, "STRUCTURE");
            DdicTable structure = spec.Contains("-") ? null : this.Data.Table(spec);
            if (fupararef.Value(row, "PARAMTYPE") == "T" || fupararef.Value(row, "TTYP") == "X")
            {
                return new RFCTable(name, structure != null ? this.Columns(structure) : new RFCTableColumnCollection());
            }

            if (structure != null)
            {
                return new RFCStructure(this.Columns(structure));
            }

            DdicField type = this.ScalarType(spec);
            return new RFCParameter(name, type.RfcType, type.ByteLength(this.Unicode), type.Decimals);
        }
    }
}
