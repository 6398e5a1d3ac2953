// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement and the SAP GUI
// stand-in): runs and records transactions from batch-input (BDC) data or a GUI session's entries.
// Each transaction's screens and fields, with the value a user would enter, stand in the
// DYNPFIELDS table; TSTC names its success message. A run that succeeds posts its entries to the
// tables their usual values come from (@TABLE-FIELD), for the logged-on user.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERPConnect.StandIn
{
    /// <summary>
    /// One message of a transaction run (a line of BDCMSGCOLL).
    /// </summary>
    internal sealed class TxMessage
    {
        internal string Type, Id, Number, Program = string.Empty, Screen = string.Empty, Field = string.Empty;
        internal string[] V = new string[4];
    }

    /// <summary>
    /// The outcome of a transaction: its messages (the last one decides), whether the code was
    /// unknown or not allowed, and the final value of each screen field.
    /// </summary>
    internal sealed class TxResult
    {
        internal readonly List<TxMessage> Messages = new List<TxMessage>();
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The values the run was given (by BDC data or a user), which it posts when it succeeds.
        /// </summary>
        internal readonly Dictionary<string, string> Entered = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal bool Invalid;
        internal bool Denied;

        internal TxMessage Last
        {
            get { return this.Messages[this.Messages.Count - 1]; }
        }

        internal int Subrc
        {
            get { return this.Messages.Any(m => m.Type == "E" || m.Type == "A") ? 1001 : 0; }
        }

        internal void Add(string type, string id, string number, params string[] v)
        {
            TxMessage message = new TxMessage { Type = type, Id = id, Number = number };
            Array.Copy(v, message.V, Math.Min(4, v.Length));
            for (int i = 0; i < 4; i++)
            {
                message.V[i] = message.V[i] ?? string.Empty;
            }

            this.Messages.Add(message);
        }
    }

    internal static class Transactions
    {
        private static readonly string[] ControlFields = { "BDC_OKCODE", "BDC_CURSOR", "BDC_SUBSCR" };

        /// <summary>
        /// Runs the transaction with the BDC rows (PROGRAM, DYNPRO, DYNBEGIN, FNAM, FVAL; a recording's
        /// start row is passed over; an ok-code /n ends it unsaved): every
        /// screen must belong to the transaction, in its order from the first screen, every field
        /// to its screen, and a value of a field with fixed values must be one of them.
        /// </summary>
        internal static TxResult Run(SapSession session, string tcode, RFCTable bdc)
        {
            TxResult result = new TxResult();
            List<KeyValuePair<string, List<string[]>>> flow = Start(session, tcode, result);
            if (flow == null)
            {
                return result;
            }

            string program = null, screen = null;
            List<string[]> fields = null;
            int step = 0;
            foreach (RFCStructure row in bdc.Rows)
            {
                if (FunctionModules.Get(row, "DYNBEGIN") == "X")
                {
                    program = FunctionModules.Get(row, "PROGRAM").ToUpperInvariant();
                    screen = Dynpro(FunctionModules.Get(row, "DYNPRO"));
                    int found = flow.FindIndex(s => s.Key == program + " " + screen);
                    if (found < 0 || (step == 0 && found != 0))
                    {
                        result.Add("E", "00", "344", Split(flow[0].Key)[0], Split(flow[0].Key)[1]);
                        return result;
                    }

                    fields = flow[found].Value;
                    step++;
                    continue;
                }

                string name = FunctionModules.Get(row, "FNAM").ToUpperInvariant(), value = FunctionModules.Get(row, "FVAL");
                if (name == "BDC_OKCODE" && value.Trim().Equals("/n", StringComparison.OrdinalIgnoreCase))
                {
                    // The function code /n ends the transaction without saving: nothing is posted.
                    result.Add("S", "00", "359", tcode.Trim().ToUpperInvariant());
                    return result;
                }

                if (name.Length == 0 || ControlFields.Contains(name) || FunctionModules.Get(row, "DYNBEGIN") == "T")
                {
                    continue;
                }

                if (fields == null || FieldRow(session, fields, name) == null)
                {
                    result.Add("E", "00", "349", name, program, screen);
                    return result;
                }

                if (!Check(session, name, value, result))
                {
                    return result;
                }

                result.Values[name] = result.Entered[name] = value;
            }

            if (step == 0)
            {
                result.Add("E", "00", "344", Split(flow[0].Key)[0], Split(flow[0].Key)[1]);
                return result;
            }

            Post(session, tcode, flow, result);
            return result;
        }

        /// <summary>
        /// Posts a GUI session's entries (screen field names, table control cells as TABLE-FIELD(nn)),
        /// checked as batch input checks them.
        /// </summary>
        internal static TxResult Post(SapSession session, string tcode, IDictionary<string, string> entries)
        {
            TxResult result = new TxResult();
            List<KeyValuePair<string, List<string[]>>> flow = Start(session, tcode, result);
            if (flow == null)
            {
                return result;
            }

            foreach (KeyValuePair<string, string> entry in entries)
            {
                if (!Check(session, entry.Key, entry.Value, result))
                {
                    return result;
                }

                result.Values[entry.Key] = result.Entered[entry.Key] = entry.Value;
            }

            Post(session, tcode, flow, result);
            return result;
        }

        /// <summary>
        /// A value of a field with fixed values must be one of them, else the run ends with 00 058.
        /// </summary>
        internal static bool Check(SapSession session, string name, string value, TxResult result)
        {
            List<string> allowed = FixedValues(session, name);
            if (value.Trim().Length > 0 && allowed != null && !allowed.Contains(value.Trim(), StringComparer.OrdinalIgnoreCase))
            {
                result.Add("E", "00", "058", value.Trim(), name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The DYNPFIELDS row of a field among a screen's rows: a screen field by its name, a cell
        /// TABLE-FIELD(nn) by its table control's column CONTROL/TABLE-FIELD.
        /// </summary>
        internal static string[] FieldRow(SapSession session, IEnumerable<string[]> fields, string name)
        {
            DdicTable dynpfields = session.Data.Table("DYNPFIELDS");
            string column = name.Split('(')[0];
            return fields.FirstOrDefault(f => name.Contains("(") ? Column(dynpfields.Value(f, "FNAM")).Equals(column, StringComparison.OrdinalIgnoreCase)
                : dynpfields.Value(f, "FNAM").Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The TABLE-FIELD of a table control's column CONTROL/TABLE-FIELD; empty for a screen field.
        /// </summary>
        internal static string Column(string fnam)
        {
            return fnam.Contains("/") ? fnam.Substring(fnam.IndexOf('/') + 1) : string.Empty;
        }

        /// <summary>
        /// The success message, then the entries written to the logged-on user's rows of the tables
        /// their usual values come from: @TABLE-FIELD takes the value, @TABLE-FIELD=v takes v when
        /// the entry is X; a table control's row nn is the user's nn-th row of its table (a new one
        /// beyond the last).
        /// </summary>
        private static void Post(SapSession session, string tcode, List<KeyValuePair<string, List<string[]>>> flow, TxResult result)
        {
            Succeed(session, tcode, result);
            DdicTable dynpfields = session.Data.Table("DYNPFIELDS");
            List<string[]> fields = flow.SelectMany(screen => screen.Value).ToList();
            foreach (KeyValuePair<string, string> entry in result.Entered)
            {
                string[] field = FieldRow(session, fields, entry.Key);
                string fval = field == null ? string.Empty : dynpfields.Value(field, "FVAL");
                if (!fval.StartsWith("@", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] source = fval.Substring(1).Split('=');
                string[] parts = source[0].Split('-');
                DdicTable table = session.Data.Table(parts[0]);
                string[] row = session.UserRow(parts[0], session.User);
                if (entry.Key.Contains("("))
                {
                    int index = int.Parse(entry.Key.Split('(', ')')[1]) - 1;
                    List<string[]> rows = table.Where("MANDT", session.Client, "BNAME", session.User).ToList();
                    row = index < rows.Count ? rows[index] : entry.Value.Trim().Length > 0 ? table.NewRow("MANDT", session.Client, "BNAME", session.User) : null;
                }

                if (row != null && (source.Length == 1 || entry.Value == "X"))
                {
                    table.Set(row, parts[1], source.Length == 1 ? entry.Value.Trim() : source[1]);
                }
            }
        }

        /// <summary>
        /// Records the transaction as a user stepping through its screens with the usual entries,
        /// writing the BDC rows into the table after the transaction's start row (DYNBEGIN "T").
        /// </summary>
        internal static TxResult Record(SapSession session, string tcode, RFCTable bdc)
        {
            TxResult result = new TxResult();
            List<KeyValuePair<string, List<string[]>>> flow = Start(session, tcode, result);
            if (flow == null)
            {
                return result;
            }

            bdc.Clear();
            DdicTable dynpfields = session.Data.Table("DYNPFIELDS");
            RFCStructure start = bdc.AddRow();
            FunctionModules.Put(start, "DYNPRO", "0000");
            FunctionModules.Put(start, "DYNBEGIN", "T");
            FunctionModules.Put(start, "FNAM", tcode.Trim().ToUpperInvariant());
            foreach (KeyValuePair<string, List<string[]>> screen in flow)
            {
                RFCStructure row = bdc.AddRow();
                FunctionModules.Put(row, "PROGRAM", Split(screen.Key)[0]);
                FunctionModules.Put(row, "DYNPRO", Split(screen.Key)[1]);
                FunctionModules.Put(row, "DYNBEGIN", "X");
                foreach (string[] field in screen.Value)
                {
                    string fnam = dynpfields.Value(field, "FNAM"), column = Column(fnam);
                    foreach (string name in column.Length == 0 ? new[] { fnam } : result.Values.Keys.Where(k => k.StartsWith(column + "(", StringComparison.OrdinalIgnoreCase)).ToArray())
                    {
                        row = bdc.AddRow();
                        FunctionModules.Put(row, "DYNPRO", "0000");
                        FunctionModules.Put(row, "FNAM", name);
                        FunctionModules.Put(row, "FVAL", result.Values[name]);
                    }
                }
            }

            Succeed(session, tcode, result);
            return result;
        }

        /// <summary>
        /// The screens of the transaction ("PROGRAM DYNPRO" with their field rows), with every
        /// field's usual value in result.Values; null, with an error message, when the code is
        /// unknown or the user may not start it.
        /// </summary>
        internal static List<KeyValuePair<string, List<string[]>>> Start(SapSession session, string tcode, TxResult result)
        {
            tcode = tcode.Trim().ToUpperInvariant();
            if (session.Data.Table("TSTC").Find("TCODE", tcode) == null)
            {
                result.Invalid = true;
                result.Add("E", "00", "343", tcode);
                return null;
            }

            if (!session.Authorized(session.User, "S_TCODE", "TCD", tcode))
            {
                result.Denied = true;
                result.Add("E", "00", "172", tcode);
                return null;
            }

            DdicTable dynpfields = session.Data.Table("DYNPFIELDS");
            List<KeyValuePair<string, List<string[]>>> flow = new List<KeyValuePair<string, List<string[]>>>();
            foreach (string[] row in dynpfields.Where("TCODE", tcode))
            {
                string key = dynpfields.Value(row, "PROGRAM").ToUpperInvariant() + " " + Dynpro(dynpfields.Value(row, "DYNPRO"));
                if (flow.Count == 0 || flow[flow.Count - 1].Key != key)
                {
                    flow.Add(new KeyValuePair<string, List<string[]>>(key, new List<string[]>()));
                }

                string fnam = dynpfields.Value(row, "FNAM");
                if (fnam.Length > 0)
                {
                    flow[flow.Count - 1].Value.Add(row);
                    if (Column(fnam).Length == 0)
                    {
                        result.Values[fnam] = Usual(session, dynpfields.Value(row, "FVAL"));
                        continue;
                    }

                    // A column's usual values: the field of each of the user's rows of its table.
                    string[] parts = dynpfields.Value(row, "FVAL").TrimStart('@').Split('-');
                    DdicTable table = session.Data.Table(parts[0]);
                    List<string[]> rows = table.Where("MANDT", session.Client, "BNAME", session.User).ToList();
                    for (int i = 0; i < rows.Count; i++)
                    {
                        result.Values[Column(fnam) + "(" + (i + 1).ToString("D2") + ")"] = table.Value(rows[i], parts[1]);
                    }
                }
            }

            return flow;
        }

        /// <summary>
        /// The success message of TSTC; its first variable is the value of the field TSTC names,
        /// else the transaction code.
        /// </summary>
        private static void Succeed(SapSession session, string tcode, TxResult result)
        {
            DdicTable tstc = session.Data.Table("TSTC");
            string[] row = tstc.Find("TCODE", tcode.Trim());
            string field = tstc.Value(row, "MSGFLD");
            string v1 = field.Length > 0 && result.Values.ContainsKey(field) ? result.Values[field] : tcode.Trim().ToUpperInvariant();
            result.Add("S", tstc.Value(row, "ARBGB"), tstc.Value(row, "MSGNR"), v1);
        }

        /// <summary>
        /// A field's usual entry: a literal, or @TABLE-FIELD (the user's value in that table), or
        /// @TABLE-FIELD=v (X when the user's value is v, as for a radio button).
        /// </summary>
        private static string Usual(SapSession session, string fval)
        {
            if (!fval.StartsWith("@", StringComparison.Ordinal))
            {
                return fval;
            }

            string[] source = fval.Substring(1).Split('=');
            string[] parts = source[0].Split('-');
            string[] row = session.UserRow(parts[0], session.User);
            string value = row == null ? string.Empty : session.Data.Table(parts[0]).Value(row, parts[1]);
            return source.Length == 1 ? value : (value == source[1] ? "X" : string.Empty);
        }

        /// <summary>
        /// The fixed values of the domain of a TABLE-FIELD screen field, or null when it has none.
        /// </summary>
        internal static List<string> FixedValues(SapSession session, string screenField)
        {
            string[] parts = screenField.Split('(')[0].Split('-');
            DdicTable table = parts.Length == 2 ? session.Data.Table(parts[0]) : null;
            DdicField field = table == null ? null : table.Field(parts[1]);
            if (field == null || field.Domain.Length == 0)
            {
                return null;
            }

            DdicTable dd07t = session.Data.Table("DD07T");
            List<string> values = dd07t.Where("DOMNAME", field.Domain, "DDLANGUAGE", session.Language).Select(r => dd07t.Value(r, "DOMVALUE_L")).ToList();
            return values.Count > 0 ? values : null;
        }

        private static string Dynpro(string dynpro)
        {
            int number;
            return int.TryParse(dynpro, out number) ? number.ToString("D4") : dynpro.Trim();
        }

        private static string[] Split(string key)
        {
            return key.Split(' ');
        }
    }
}
