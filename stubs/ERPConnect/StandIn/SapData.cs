// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): the tables of the
// stand-in system, read from its data file (SapStandIn.dat, format described at its top).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ERPConnect.StandIn
{
    /// <summary>
    /// A dictionary field: ABAP type letter (C, N, D, T, I, s, b, P, F, X, g), length in
    /// characters (bytes for P and X), decimals and the domain whose fixed values it takes.
    /// </summary>
    internal sealed class DdicField
    {
        internal string Name;
        internal char Type;
        internal int Length;
        internal int Decimals;
        internal string Domain = string.Empty;

        internal int ByteLength(bool unicode)
        {
            switch (this.Type)
            {
                case 'C': case 'N': case 'D': case 'T': return this.Length * (unicode ? 2 : 1);
                case 'I': return 4;
                case 's': return 2;
                case 'b': return 1;
                case 'F': case 'g': return 8;
                default: return this.Length;
            }
        }

        /// <summary>
        /// Width of the field in a line of RFC_READ_TABLE, in characters.
        /// </summary>
        internal int OutLength
        {
            get
            {
                switch (this.Type)
                {
                    case 'C': case 'N': case 'D': case 'T': return this.Length;
                    case 'I': return 11;
                    case 's': return 6;
                    case 'b': return 3;
                    case 'g': return 255;
                    default: return this.Length * 2 + 1;
                }
            }
        }

        internal RFCTYPE RfcType
        {
            get
            {
                switch (this.Type)
                {
                    case 'N': return RFCTYPE.NUM;
                    case 'D': return RFCTYPE.DATE;
                    case 'T': return RFCTYPE.TIME;
                    case 'I': return RFCTYPE.INT;
                    case 's': return RFCTYPE.INT2;
                    case 'b': return RFCTYPE.INT1;
                    case 'P': return RFCTYPE.BCD;
                    case 'F': return RFCTYPE.FLOAT;
                    case 'X': return RFCTYPE.BYTE;
                    case 'g': return RFCTYPE.STRING;
                    default: return RFCTYPE.CHAR;
                }
            }
        }

        internal string DataType
        {
            get
            {
                string types = " C:CHAR N:NUMC D:DATS T:TIMS I:INT4 s:INT2 b:INT1 P:DEC  F:FLTP X:RAW  g:STRG";
                int i = types.IndexOf(" " + this.Type + ":", StringComparison.Ordinal);
                return i < 0 ? "CHAR" : types.Substring(i + 3, 4).Trim();
            }
        }

        /// <summary>
        /// Parses "NAME:TYPELEN[.DEC][:DOMAIN]", e.g. "DATFM:C1:XUDATFM" or "WRBTR:P7.2".
        /// </summary>
        internal static DdicField Parse(string spec)
        {
            string[] parts = spec.Split(':');
            DdicField field = new DdicField { Name = parts[0].ToUpperInvariant(), Type = parts[1][0] };
            string size = parts[1].Substring(1);
            if (size.Contains("."))
            {
                field.Decimals = int.Parse(size.Substring(size.IndexOf('.') + 1), CultureInfo.InvariantCulture);
                size = size.Substring(0, size.IndexOf('.'));
            }

            field.Length = size.Length > 0 ? int.Parse(size, CultureInfo.InvariantCulture) : (field.Type == 'D' ? 8 : field.Type == 'T' ? 6 : 0);
            if (parts.Length > 2)
            {
                field.Domain = parts[2].ToUpperInvariant();
            }

            return field;
        }
    }

    /// <summary>
    /// A table or structure of the stand-in dictionary with its rows (all values as text).
    /// </summary>
    internal sealed class DdicTable
    {
        internal string Name;
        internal readonly List<DdicField> Fields = new List<DdicField>();
        internal readonly List<string[]> Rows = new List<string[]>();

        internal int IndexOf(string field)
        {
            return this.Fields.FindIndex(f => f.Name.Equals(field, StringComparison.OrdinalIgnoreCase));
        }

        internal DdicField Field(string field)
        {
            int i = this.IndexOf(field);
            return i < 0 ? null : this.Fields[i];
        }

        internal string Value(string[] row, string field)
        {
            int i = this.IndexOf(field);
            return i < 0 ? string.Empty : row[i];
        }

        internal void Set(string[] row, string field, string value)
        {
            row[this.IndexOf(field)] = value ?? string.Empty;
        }

        /// <summary>
        /// Rows whose fields equal the given values, given as name, value, name, value, ...
        /// </summary>
        internal IEnumerable<string[]> Where(params string[] fieldValues)
        {
            return this.Rows.Where(row =>
            {
                for (int i = 0; i < fieldValues.Length; i += 2)
                {
                    if (!string.Equals(this.Value(row, fieldValues[i]), fieldValues[i + 1], StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }

                return true;
            });
        }

        internal string[] Find(params string[] fieldValues)
        {
            return this.Where(fieldValues).FirstOrDefault();
        }

        internal string[] NewRow(params string[] fieldValues)
        {
            string[] row = Enumerable.Repeat(string.Empty, this.Fields.Count).ToArray();
            for (int i = 0; i < fieldValues.Length; i += 2)
            {
                this.Set(row, fieldValues[i], fieldValues[i + 1]);
            }

            this.Rows.Add(row);
            return row;
        }
    }

    /// <summary>
    /// All tables of one data file. Rows written by calls (audit, documents, user changes) stay in
    /// memory for the life of the process.
    /// </summary>
    internal sealed class SapData
    {
        private static readonly Dictionary<string, SapData> Loaded = new Dictionary<string, SapData>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DdicTable> tables = new Dictionary<string, DdicTable>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// WFM recordings and their trace lines, by recording id.
        /// </summary>
        internal readonly Dictionary<string, List<string>> Traces = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        internal static SapData Load(string path)
        {
            lock (Loaded)
            {
                SapData data;
                if (!Loaded.TryGetValue(path, out data))
                {
                    if (!File.Exists(path))
                    {
                        throw new ERPException("SAP stand-in data file not found: " + path);
                    }

                    data = new SapData();
                    data.Read(File.ReadAllLines(path));
                    Loaded[path] = data;
                }

                return data;
            }
        }

        internal DdicTable Table(string name)
        {
            DdicTable table;
            return this.tables.TryGetValue(name ?? string.Empty, out table) ? table : null;
        }

        /// <summary>
        /// Text of a message in the language, with &amp;1..&amp;4 (and plain &amp;) replaced.
        /// </summary>
        internal string MessageText(string language, string id, string number, params string[] v)
        {
            string[] row = this.Table("T100").Find("SPRSL", language, "ARBGB", id, "MSGNR", number);
            string text = row == null ? id + " " + number : this.Table("T100").Value(row, "TEXT");
            bool numbered = text.Contains("&1") || text.Contains("&2") || text.Contains("&3") || text.Contains("&4");
            for (int i = 0; i < 4; i++)
            {
                string value = i < v.Length ? (v[i] ?? string.Empty).Trim() : string.Empty;
                int plain = text.IndexOf('&');
                if (numbered)
                {
                    text = text.Replace("&" + (i + 1), value);
                }
                else if (plain >= 0)
                {
                    text = text.Substring(0, plain) + value + text.Substring(plain + 1);
                }
            }

            return text;
        }

        private void Read(string[] lines)
        {
            DdicTable current = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                if (line.StartsWith("[", StringComparison.Ordinal))
                {
                    string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    current = new DdicTable { Name = words[0].Trim('[', ']').ToUpperInvariant() };
                    current.Fields.AddRange(words.Skip(1).Select(DdicField.Parse));
                    this.tables[current.Name] = current;
                    continue;
                }

                string[] values = line.Split('|').Select(v => v.Trim()).ToArray();
                Array.Resize(ref values, current.Fields.Count);
                current.Rows.Add(values.Select(v => v ?? string.Empty).ToArray());
            }

            if (this.Table("TFDIR") == null)
            {
                this.AddFunctionDirectory();
            }

            if (this.Table("DD03L") == null)
            {
                this.AddFieldDirectory();
            }
        }

        /// <summary>
        /// Builds TFDIR, the function directory, from the modules of FUPARAREF, all of them
        /// remote-enabled (FMODE R).
        /// </summary>
        private void AddFunctionDirectory()
        {
            DdicTable tfdir = new DdicTable { Name = "TFDIR" };
            tfdir.Fields.Add(DdicField.Parse("FUNCNAME:C30"));
            tfdir.Fields.Add(DdicField.Parse("FMODE:C1"));
            DdicTable fupararef = this.Table("FUPARAREF");
            foreach (string function in fupararef.Rows.Select(r => fupararef.Value(r, "FUNCNAME")).Distinct())
            {
                // In an SAP system TFDIR gives FMODE R only to remote-enabled modules; this stub
                // gives it to each distinct module name in FUPARAREF, so any module with
                // parameters listed there counts as callable over RFC.
                tfdir.NewRow("FUNCNAME", function, "FMODE", "R");
            }

            this.tables[tfdir.Name] = tfdir;
        }

        /// <summary>
        /// Builds DD03L, the field directory, from the fields of every table and structure.
        /// </summary>
        private void AddFieldDirectory()
        {
            DdicTable dd03l = new DdicTable { Name = "DD03L" };
            foreach (string spec in new[] { "TABNAME:C30", "FIELDNAME:C30", "POSITION:N4", "DOMNAME:C30", "DATATYPE:C4", "LENG:N6", "DECIMALS:N6", "INTTYPE:C1" })
            {
                dd03l.Fields.Add(DdicField.Parse(spec));
            }

            foreach (DdicTable table in this.tables.Values.ToList())
            {
                for (int i = 0; i < table.Fields.Count; i++)
                {
                    DdicField f = table.Fields[i];
                    dd03l.NewRow("TABNAME", table.Name, "FIELDNAME", f.Name, "POSITION", (i + 1).ToString("D4"), "DOMNAME", f.Domain,
                        "DATATYPE", f.DataType, "LENG", f.Length.ToString("D6"), "DECIMALS", f.Decimals.ToString("D6"), "INTTYPE", f.Type.ToString());
                }
            }

            this.tables[dd03l.Name] = dd03l;
        }
    }
}
