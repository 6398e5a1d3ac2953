// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): the function
// modules the project calls, computed from the call's input and the stand-in's tables. Their
// interfaces are in the FUPARAREF table of the data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ERPConnect.StandIn
{
    internal static class FunctionModules
    {
        internal static void Run(SapSession s, RFCFunction f)
        {
            switch (SapSession.Bare(f.Name))
            {
                case "RFC_READ_TABLE": case "TXC_RFC_READ_TABLE": ReadTable(s, f); break;
                case "RFC_GET_FUNCTION_INTERFACE": FunctionInterface(s, f); break;
                case "RFC_GET_STRUCTURE_DEFINITION": StructureDefinition(s, f); break;
                case "AUTHORITY_CHECK": AuthorityCheck(s, f); break;
                case "ABAP4_CALL_TRANSACTION": CallTransaction(s, f, In(f, "TCODE"), "USING_TAB", "MESS_TAB", true); break;
                case "RFC_CALL_TRANSACTION_USING": CallTransaction(s, f, In(f, "TCODE"), "BT_DATA", "L_ERRORS", false); break;
                case "RFC_CALL_TRANSACTION": RfcCallTransaction(s, f); break;
                case "BDC_RECORD_TRANSACTION": Record(s, f, "DYNPROTAB", "MESSTAB", true); break;
                case "CAT_TCD_CAL": case "Z_WS_TX_FM_0001": RunAndReport(s, f, "BDCDATA", "BDCMSGS"); break;
                case "TRC_TX_RECORD": Record(s, f, "BDC_TAB", "MESSTAB", false); break;
                case "TRN_TX_RUN": RunAndReport(s, f, "BDC_TAB", "MESSTAB"); break;
                case "TRN_TX_TRACE_EXTRACT": TraceExtract(s, f); break;
                case "CAT_SET_CATTAKTIV": case "CAT_CONTROLS_INIT": case "CAT_CONTROLS_GET_DATA": case "CAT_DATAPROV_INIT": case "CAT_DATAPROV_GET_DATA":
                    // No GUI controls run in this system, so there is no control or data-provider
                    // data to start or hand back.
                    break;
                case "QRE_RFC_GETVER": Out(f, "EXPAPPVER", int.Parse(s.SystemValue("ADDONVER"), CultureInfo.InvariantCulture)); break;
                case "TXA_RFC_READ_ACCESS": ReadAccess(s, f); break;
                case "TXU_RFC_WRITE_AUDIT": WriteAudit(s, f); break;
                case "TRN_USER_FORMAT": UserFormat(s, f); break;
                case "TRN_TX_F4_106": F4Texts(s, f); break;
                case "RHF4_RFC_FIELD_VALUE_REQUEST": F4Request(s, f); break;
                case "BDS_BUSINESSDOCUMENT_CREA_TAB": CreateDocument(s, f); break;
                // The WAIT argument is ignored and nothing is written back to a RETURN structure:
                // the changes this session has queued run at once and the queue is emptied. SAP's
                // BAPI_TRANSACTION_COMMIT instead does a COMMIT WORK, waiting for the update task
                // when WAIT is X.
                case "BAPI_TRANSACTION_COMMIT": s.Pending.ForEach(change => change()); s.Pending.Clear(); break;
                case "BAPI_USER_GET_DETAIL": UserGetDetail(s, f); break;
                case "BAPI_USER_CHANGE": UserChange(s, f); break;
                default: throw new ERPException("Function module " + f.Name + " cannot run in the SAP stand-in");
            }
        }

        /// <summary>
        /// A field of a line as trimmed text; empty when the line has no such field.
        /// </summary>
        internal static string Get(RFCStructure row, string field)
        {
            return row.Columns.Contains(field) ? Convert.ToString(row[field], CultureInfo.InvariantCulture).TrimEnd(' ') : string.Empty;
        }

        /// <summary>
        /// Sets a field of a line when the line has it (callers bind tables of their own layout).
        /// </summary>
        internal static void Put(RFCStructure row, string field, object value)
        {
            if (row.Columns.Contains(field))
            {
                row[field] = value;
            }
        }

        private static string In(RFCFunction f, string name)
        {
            RFCParameter p = f.Exports.Contains(name) ? f.Exports[name] : f.Changings[name];
            return Convert.ToString(p.ParamValue, CultureInfo.InvariantCulture).TrimEnd(' ');
        }

        private static int InInt(RFCFunction f, string name)
        {
            return Convert.ToInt32(f.Exports[name].ParamValue, CultureInfo.InvariantCulture);
        }

        private static void Out(RFCFunction f, string name, object value)
        {
            (f.Imports.Contains(name) ? f.Imports[name] : f.Changings[name]).ParamValue = value;
        }

        private static RFCTable Tab(RFCFunction f, string name)
        {
            return f.Tables.Contains(name) ? f.Tables[name] : (f.Exports.Contains(name) ? f.Exports[name] : f.Changings[name]).ToTable();
        }

        private static ERPException Abap(string exception)
        {
            return new ERPException(exception, exception);
        }

        private static void ReadTable(SapSession s, RFCFunction f)
        {
            string name = In(f, "QUERY_TABLE").ToUpperInvariant();
            DdicTable table = s.Data.Table(name);
            if (table == null)
            {
                throw Abap("TABLE_NOT_AVAILABLE");
            }

            DdicTable tddat = s.Data.Table("TDDAT");
            string[] group = tddat.Find("TABNAME", name);
            if (!s.Authorized(s.User, "S_TABU_DIS", "ACTVT", "03", "DICBERCLS", group == null ? "&NC&" : tddat.Value(group, "CCLASS")))
            {
                throw Abap("NOT_AUTHORIZED");
            }

            string delimiter = In(f, "DELIMITER");
            RFCTable fields = Tab(f, "FIELDS");
            List<DdicField> chosen = new List<DdicField>();
            if (fields.RowCount == 0)
            {
                foreach (DdicField field in table.Fields)
                {
                    Put(fields.AddRow(), "FIELDNAME", field.Name);
                }
            }

            DdicTable dd03m = s.Data.Table("DD03M");
            int offset = 0;
            foreach (RFCStructure row in fields.Rows)
            {
                DdicField field = table.Field(Get(row, "FIELDNAME"));
                if (field == null)
                {
                    throw Abap("FIELD_NOT_VALID");
                }

                string[] text = dd03m.Find("TABNAME", name, "FIELDNAME", field.Name, "DDLANGUAGE", s.Language);
                Put(row, "OFFSET", offset.ToString("D6"));
                Put(row, "LENGTH", field.OutLength.ToString("D6"));
                Put(row, "TYPE", field.Type.ToString());
                Put(row, "FIELDTEXT", text == null ? string.Empty : dd03m.Value(text, "DDTEXT"));
                offset += field.OutLength + delimiter.Length;
                chosen.Add(field);
            }

            Func<string[], bool> test;
            try
            {
                test = WhereClause.Parse(string.Concat(Tab(f, "OPTIONS").Rows.Cast<RFCStructure>().Select(r => Convert.ToString(r["TEXT"]))), table);
            }
            catch (FormatException)
            {
                throw Abap("OPTION_NOT_VALID");
            }

            // This stub never checks the width of a result line, so the chosen fields and
            // delimiters can add up to any length. SAP's RFC_READ_TABLE raises
            // DATA_BUFFER_EXCEEDED when they are wider than the 512 characters of a DATA line.
            RFCTable data = Tab(f, "DATA");
            data.Clear();
            if (In(f, "NO_DATA") == "X")
            {
                return;
            }

            // A client-dependent table shows the logon client's rows only.
            bool perClient = table.Fields[0].Name == "MANDT";
            IEnumerable<string> lines = table.Rows.Where(r => (!perClient || r[0] == s.Client) && test(r))
                .Select(r => string.Join(delimiter, chosen.Select(c => Fixed(c, r[table.Fields.IndexOf(c)]))));
            if (f.Exports.Contains("DISTINCT") && In(f, "DISTINCT") == "X")
            {
                lines = lines.Distinct();
            }

            int count = InInt(f, "ROWCOUNT");
            foreach (string line in lines.Skip(InInt(f, "ROWSKIPS")).Take(count > 0 ? count : int.MaxValue))
            {
                // Character values come over RFC without their trailing blanks.
                Put(data.AddRow(), "WA", line.TrimEnd(' '));
            }
        }

        private static string Fixed(DdicField field, string value)
        {
            value = value.Length > field.OutLength ? value.Substring(0, field.OutLength) : value;
            return "IsbPF".IndexOf(field.Type) >= 0 ? value.PadLeft(field.OutLength) : value.PadRight(field.OutLength);
        }

        private static void FunctionInterface(SapSession s, RFCFunction f)
        {
            List<string[]> rows = s.Interface(In(f, "FUNCNAME"));
            if (rows == null)
            {
                throw Abap("FU_NOT_FOUND");
            }

            DdicTable fupararef = s.Data.Table("FUPARAREF");
            RFCTable parameters = Tab(f, "PARAMS");
            for (int i = 0; i < rows.Count; i++)
            {
                string kind = fupararef.Value(rows[i], "PARAMTYPE"), spec = fupararef.Value(rows[i], "STRUCTURE");
                DdicTable structure = spec.Contains("-") ? null : s.Data.Table(spec);
                DdicField type = structure == null ? s.ScalarType(spec) : null;
                RFCStructure row = parameters.AddRow();
                Put(row, "PARAMCLASS", kind);
                Put(row, "PARAMETER", fupararef.Value(rows[i], "PARAMETER"));
                Put(row, "TABNAME", spec.Split('-')[0]);
                Put(row, "FIELDNAME", spec.Contains("-") ? spec.Split('-')[1] : string.Empty);
                Put(row, "EXID", kind == "T" || fupararef.Value(rows[i], "TTYP") == "X" ? "h" : structure != null ? "u" : type.Type.ToString());
                Put(row, "POSITION", i + 1);
                Put(row, "INTLENGTH", structure != null ? s.Columns(structure).FixedLength : type.ByteLength(s.Unicode));
                Put(row, "DECIMALS", structure != null ? 0 : type.Decimals);
            }
        }

        private static void StructureDefinition(SapSession s, RFCFunction f)
        {
            DdicTable table = s.Data.Table(In(f, "TABNAME"));
            if (table == null)
            {
                throw Abap("TABLE_NOT_ACTIVE");
            }

            RFCTable fields = Tab(f, "FIELDS");
            fields.Clear();
            int offset = 0;
            for (int i = 0; i < table.Fields.Count; i++)
            {
                DdicField field = table.Fields[i];
                RFCStructure row = fields.AddRow();
                Put(row, "TABNAME", table.Name);
                Put(row, "FIELDNAME", field.Name);
                Put(row, "POSITION", i + 1);
                Put(row, "OFFSET", offset);
                Put(row, "INTLENGTH", field.ByteLength(s.Unicode));
                Put(row, "DECIMALS", field.Decimals);
                Put(row, "EXID", field.Type.ToString());
                offset += field.ByteLength(s.Unicode);
            }

            Out(f, "TABLENGTH", offset);
        }

        /// <summary>
        /// Answers, as this module does, with an exception: USER_IS_AUTHORIZED when the user holds
        /// the object with the given field values.
        /// </summary>
        private static void AuthorityCheck(SapSession s, RFCFunction f)
        {
            string user = In(f, "USER").Length > 0 ? In(f, "USER").ToUpperInvariant() : s.User;
            if (s.Data.Table("USR02").Find("MANDT", s.Client, "BNAME", user) == null)
            {
                throw Abap("USER_DONT_EXIST");
            }

            List<string> fieldValues = new List<string>();
            for (int i = 1; i <= 10; i++)
            {
                fieldValues.Add(In(f, "FIELD" + i));
                fieldValues.Add(In(f, "VALUE" + i));
            }

            throw Abap(s.Authorized(user, In(f, "OBJECT"), fieldValues.ToArray()) ? "USER_IS_AUTHORIZED" : "USER_NOT_AUTHORIZED");
        }

        private static void CallTransaction(SapSession s, RFCFunction f, string tcode, string bdc, string messages, bool raise)
        {
            TxResult result = Transactions.Run(s, tcode, Tab(f, bdc));
            if (raise && (result.Invalid || result.Denied))
            {
                throw Abap(result.Invalid ? "TCODE_INVALID" : "CALL_TRANSACTION_DENIED");
            }

            WriteMessages(s, Tab(f, messages), result, tcode);
            Out(f, "SUBRC", result.Subrc);
        }

        private static void RfcCallTransaction(SapSession s, RFCFunction f)
        {
            TxResult result = Transactions.Run(s, In(f, "TRANCODE"), Tab(f, "BDCTABLE"));
            RFCStructure message = f.Imports["MESSG"].ToStructure();
            Put(message, "MSGTY", result.Last.Type);
            Put(message, "MSGID", result.Last.Id);
            Put(message, "MSGNO", result.Last.Number);
            Put(message, "MSGTX", Text(s, result.Last));
        }

        private static void Record(SapSession s, RFCFunction f, string bdc, string messages, bool raise)
        {
            string tcode = In(f, "TCODE");
            TxResult result = Transactions.Record(s, tcode, Tab(f, bdc));
            if (raise && (result.Invalid || result.Denied))
            {
                throw Abap(result.Invalid ? "INVALID_TRANSACTION" : "CALL_TRANSACTION_DENIED");
            }

            WriteMessages(s, Tab(f, messages), result, tcode);
            if (f.Exports.Contains("TXRID"))
            {
                Trace(s, In(f, "TXRID"), "RECORD " + tcode.ToUpperInvariant() + ": " + Text(s, result.Last));
            }
        }

        /// <summary>
        /// Runs the BDC table and hands back the messages, the last one in MSGID ... SUBRC, and
        /// the field values CHKDATA and OUTDATA ask for (their rows with DYNBEGIN "?").
        /// </summary>
        private static void RunAndReport(SapSession s, RFCFunction f, string bdc, string messages)
        {
            string tcode = In(f, "TCODE");
            TxResult result = Transactions.Run(s, tcode, Tab(f, bdc));
            WriteMessages(s, Tab(f, messages), result, tcode);
            foreach (RFCTable download in new[] { Tab(f, "CHKDATA"), Tab(f, "OUTDATA") })
            {
                foreach (RFCStructure row in download.Rows)
                {
                    if (Get(row, "DYNBEGIN") == "?" && result.Values.ContainsKey(Get(row, "FNAM")))
                    {
                        Put(row, "FVAL", result.Values[Get(row, "FNAM")]);
                    }
                }
            }

            TxMessage last = result.Last;
            Out(f, "MSGID", last.Id);
            Out(f, "MSGNO", last.Number);
            Out(f, "MSGTY", last.Type);
            Out(f, "MSGTX", Text(s, last));
            for (int i = 0; i < 4; i++)
            {
                Out(f, "MSGV" + (i + 1), last.V[i]);
            }

            Out(f, "SUBRC", result.Subrc);
            if (f.Exports.Contains("TXRID"))
            {
                Trace(s, In(f, "TXRID"), "RUN " + tcode.ToUpperInvariant() + ": " + Text(s, last));
            }
        }

        private static void WriteMessages(SapSession s, RFCTable table, TxResult result, string tcode)
        {
            foreach (TxMessage message in result.Messages)
            {
                RFCStructure row = table.AddRow();
                Put(row, "TCODE", tcode.ToUpperInvariant());
                Put(row, "DYNAME", message.Program);
                Put(row, "DYNUMB", message.Screen);
                Put(row, "MSGTYP", message.Type);
                Put(row, "MSGSPRA", s.Language);
                Put(row, "MSGID", message.Id);
                Put(row, "MSGNR", message.Number);
                for (int i = 0; i < 4; i++)
                {
                    Put(row, "MSGV" + (i + 1), message.V[i]);
                }
            }
        }

        private static string Text(SapSession s, TxMessage message)
        {
            return s.Data.MessageText(s.Language, message.Id, message.Number, message.V);
        }

        private static void Trace(SapSession s, string recording, string line)
        {
            if (!s.Data.Traces.ContainsKey(recording))
            {
                s.Data.Traces[recording] = new List<string>();
            }

            s.Data.Traces[recording].Add(line);
        }

        private static void TraceExtract(SapSession s, RFCFunction f)
        {
            List<string> lines;
            s.Data.Traces.TryGetValue(In(f, "TXRID"), out lines);
            RFCTable data = Tab(f, "DATA4010");
            foreach (string line in lines ?? new List<string>())
            {
                Put(data.AddRow(), "WA", line);
            }

            Out(f, "RTNROWCOUNT", (lines ?? new List<string>()).Count.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// RETURN 0 when the user may run the transaction for the action (object TXACCESS,
        /// fields TCD and ACTION), 1 when not.
        /// </summary>
        private static void ReadAccess(SapSession s, RFCFunction f)
        {
            string tcode = In(f, "TXATC").ToUpperInvariant();
            if (s.Data.Table("TSTC").Find("TCODE", tcode) == null)
            {
                throw Abap("INVALID_TCODE");
            }

            Out(f, "RETURN", s.Authorized(In(f, "TXANM").ToUpperInvariant(), "TXACCESS", "TCD", tcode, "ACTION", In(f, "TXALV")) ? 0 : 1);
        }

        /// <summary>
        /// Adds the audit record to the TXAUDIT table (one field per parameter); RETURN 1.
        /// </summary>
        private static void WriteAudit(SapSession s, RFCFunction f)
        {
            DdicTable audit = s.Data.Table("TXAUDIT");
            if (audit == null)
            {
                throw Abap("RECORD_NOT_INSERTED");
            }

            string[] row = audit.NewRow();
            foreach (DdicField field in audit.Fields)
            {
                audit.Set(row, field.Name, f.Exports.Contains(field.Name) ? In(f, field.Name) : string.Empty);
            }

            Out(f, "RETURN", 1);
        }

        /// <summary>
        /// The user's date and decimal formats as "DATFM: text" and "DCPFM: text" lines.
        /// </summary>
        private static void UserFormat(SapSession s, RFCFunction f)
        {
            string user = In(f, "USER_NAME").ToUpperInvariant();
            string[] defaults = s.UserRow("USR01", user.Length > 0 ? user : s.User);
            RFCTable lines = Tab(f, "USER_FORMAT");
            lines.Clear();
            if (defaults != null)
            {
                foreach (string field in new[] { "DATFM", "DCPFM" })
                {
                    string value = s.Data.Table("USR01").Value(defaults, field);
                    string[] text = s.Data.Table("DD07T").Find("DOMNAME", s.Data.Table("USR01").Field(field).Domain, "DDLANGUAGE", s.Language, "DOMVALUE_L", value);
                    Put(lines.AddRow(), "USER_FORMAT", field + ": " + (text == null ? value : s.Data.Table("DD07T").Value(text, "DDTEXT")));
                }
            }
        }

        /// <summary>
        /// Value help of a TABLE-FIELD: the fixed values of its domain with their texts, or null
        /// when the field is unknown.
        /// </summary>
        private static List<string[]> F4Values(SapSession s, string tableField)
        {
            string[] parts = tableField.Trim().ToUpperInvariant().Split('-');
            DdicTable table = parts.Length == 2 ? s.Data.Table(parts[0]) : null;
            DdicField field = table == null ? null : table.Field(parts[1]);
            if (field == null)
            {
                return null;
            }

            DdicTable dd07t = s.Data.Table("DD07T");
            return dd07t.Where("DOMNAME", field.Domain, "DDLANGUAGE", s.Language)
                .Select(r => new[] { dd07t.Value(r, "DOMVALUE_L"), dd07t.Value(r, "DDTEXT") }).ToList();
        }

        private static void F4Texts(SapSession s, RFCFunction f)
        {
            string tableField = In(f, "IV_DTEL_OR_FIELD"), search = In(f, "IV_SEARCH_NAME").Trim();
            List<string[]> values = F4Values(s, tableField);
            if (values == null)
            {
                Out(f, "EV_MAX_VALUE", 0);
                Out(f, "EV_RETCODE", 4);
                return;
            }

            bool part = In(f, "IV_MATCH_BY_PART").Equals("TRUE", StringComparison.OrdinalIgnoreCase);
            values = values.Where(v => search.Length == 0 || v.Any(x => part ? x.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0 : x.Equals(search, StringComparison.OrdinalIgnoreCase))).ToList();
            RFCTable texts = Tab(f, "ET_VALUES_TEXTS");
            foreach (string[] value in values)
            {
                RFCStructure row = texts.AddRow();
                Put(row, "VALUE", value[0]);
                Put(row, "TEXT", value[1]);
            }

            RFCStructure fieldRow = Tab(f, "ET_FIELDS").AddRow();
            Put(fieldRow, "TABNAME", tableField.Split('-')[0].ToUpperInvariant());
            Put(fieldRow, "FIELDNAME", tableField.Split('-')[1].ToUpperInvariant());
            Put(fieldRow, "DDLANGUAGE", s.Language);
            Out(f, "EV_MAX_VALUE", values.Count);
            Out(f, "EV_RETCODE", 0);
        }

        /// <summary>
        /// SAP's RHF4_RFC_FIELD_VALUE_REQUEST shows a value-help dialog in SAP GUI and returns the
        /// value the user picks. This stub shows no dialog and returns one RETURN_TAB row for each
        /// fixed value of the field's domain, numbered in RECORDPOS from 0001 upward.
        /// </summary>
        private static void F4Request(SapSession s, RFCFunction f)
        {
            string tableField = In(f, "TABNAME") + "-" + In(f, "FIELDNAME");
            List<string[]> values = F4Values(s, tableField);
            if (values == null)
            {
                throw Abap("FIELD_NOT_FOUND");
            }

            if (values.Count == 0)
            {
                throw Abap("NO_VALUES_FOUND");
            }

            string returnField = f.Exports.Contains("DYNPROFIELD") && In(f, "DYNPROFIELD").Length > 0 ? In(f, "DYNPROFIELD") : tableField.ToUpperInvariant();
            RFCTable result = Tab(f, "RETURN_TAB");
            for (int i = 0; i < values.Count; i++)
            {
                RFCStructure row = result.AddRow();
                Put(row, "FIELDNAME", In(f, "FIELDNAME").ToUpperInvariant());
                Put(row, "RECORDPOS", (i + 1).ToString("D4"));
                Put(row, "FIELDVAL", values[i][0]);
                Put(row, "RETFIELD", returnField);
            }
        }

        /// <summary>
        /// Stores a business document (its content lines up to COMP_SIZE) in BDSDOCS and gives
        /// the signature lines its new DOC_ID.
        /// </summary>
        private static void CreateDocument(SapSession s, RFCFunction f)
        {
            RFCTable components = Tab(f, "COMPONENTS"), content = Tab(f, "CONTENT"), signature = Tab(f, "SIGNATURE");
            DdicTable documents = s.Data.Table("BDSDOCS");
            if (In(f, "CLASSNAME").Length == 0 || components.RowCount == 0)
            {
                throw Abap("NOTHING_FOUND");
            }

            int size = Convert.ToInt32(components[0]["COMP_SIZE"], CultureInfo.InvariantCulture);
            int received = content.Rows.Cast<RFCStructure>().Sum(r => ((byte[])r["LINE"]).Length);
            if (received < size)
            {
                throw Abap("ERROR_KPRO");
            }

            string description = signature.Rows.Cast<RFCStructure>().Where(r => Get(r, "PROP_NAME") == "DESCRIPTION").Select(r => Get(r, "PROP_VALUE")).FirstOrDefault();
            string id = "BDS" + (documents.Rows.Count + 1).ToString("D8");
            documents.NewRow("CLASSNAME", In(f, "CLASSNAME"), "OBJECT_KEY", In(f, "OBJECT_KEY"), "DOC_ID", id, "COMP_ID", Get(components[0], "COMP_ID"),
                "MIMETYPE", Get(components[0], "MIMETYPE"), "COMP_SIZE", size.ToString(CultureInfo.InvariantCulture), "DESCRIPTION", description ?? string.Empty);
            foreach (RFCStructure row in signature.Rows)
            {
                Put(row, "DOC_ID", id);
            }
        }

        private static void Return(SapSession s, RFCStructure row, string type, string id, string number, params string[] v)
        {
            Put(row, "TYPE", type);
            Put(row, "ID", id);
            Put(row, "NUMBER", number);
            Put(row, "MESSAGE", s.Data.MessageText(s.Language, id, number, v));
            for (int i = 0; i < v.Length; i++)
            {
                Put(row, "MESSAGE_V" + (i + 1), v[i]);
            }
        }

        private static void UserGetDetail(SapSession s, RFCFunction f)
        {
            string user = In(f, "USERNAME").ToUpperInvariant();
            string[] account = s.UserRow("USR02", user);
            if (account == null)
            {
                Return(s, Tab(f, "RETURN").AddRow(), "E", "01", "124", user);
                return;
            }

            Fill(s, f.Imports["LOGONDATA"].ToStructure(), "USR02", user);
            Fill(s, f.Imports["DEFAULTS"].ToStructure(), "USR01", user);
            Fill(s, f.Imports["ADDRESS"].ToStructure(), "USER_ADDR", user);
        }

        /// <summary>
        /// Copies the user's row of a table into the structure's fields of the same name.
        /// </summary>
        private static void Fill(SapSession s, RFCStructure target, string table, string user)
        {
            string[] row = s.UserRow(table, user);
            foreach (RFCTableColumn column in target.Columns)
            {
                if (row != null && s.Data.Table(table).IndexOf(column.Name) >= 0)
                {
                    target[column.Name] = s.Data.Table(table).Value(row, column.Name);
                }
            }
        }

        /// <summary>
        /// Changes the user's defaults marked in DEFAULTSX at the session's next
        /// BAPI_TRANSACTION_COMMIT; a value outside the field's fixed values is refused.
        /// </summary>
        private static void UserChange(SapSession s, RFCFunction f)
        {
            string user = In(f, "USERNAME").ToUpperInvariant();
            string[] defaults = s.UserRow("USR01", user);
            RFCTable messages = Tab(f, "RETURN");
            if (defaults == null)
            {
                Return(s, messages.AddRow(), "E", "01", "124", user);
                return;
            }

            RFCStructure values = f.Exports["DEFAULTS"].ToStructure(), marks = f.Exports["DEFAULTSX"].ToStructure();
            DdicTable usr01 = s.Data.Table("USR01");
            foreach (RFCTableColumn column in marks.Columns)
            {
                if (Get(marks, column.Name) != "X" || usr01.IndexOf(column.Name) < 0)
                {
                    continue;
                }

                string value = Get(values, column.Name);
                List<string> allowed = Transactions.FixedValues(s, "USR01-" + column.Name);
                if (allowed != null && !allowed.Contains(value, StringComparer.OrdinalIgnoreCase))
                {
                    Return(s, messages.AddRow(), "E", "00", "058", value, "DEFAULTS-" + column.Name);
                    return;
                }

                s.Pending.Add(() => usr01.Set(defaults, column.Name, value));
            }

            Return(s, messages.AddRow(), "S", "01", "039", user);
        }
    }
}
