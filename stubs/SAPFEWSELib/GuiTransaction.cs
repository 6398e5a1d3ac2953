// Part of the SAP GUI scripting stand-in (SAPFEWSELib), with no SAP counterpart: the transactions of
// the simulated SAP system behind the GUI. A test (or a program's setup) adds them to the
// GuiApplication; a session shows their screens and posts what was entered on them.
using System.Collections.Generic;

namespace SAPFEWSELib
{
    /// <summary>
    ///     A transaction: screens shown one after the other on Enter, and the status message of a save
    ///     (virtual key 11), in which "{#}" stands for the document number and "{NAME}" for the value
    ///     entered in the field of that name.
    /// </summary>
    public class GuiTransaction
    {
        public GuiTransaction(string code, string program, string saveMessage, params GuiScreen[] screens)
        {
            this.Code = code.ToUpperInvariant();
            this.Program = program;
            this.SaveMessage = saveMessage ?? "Document {#} saved";
            this.Screens = new List<GuiScreen>(screens);
            this.Documents = new List<Dictionary<string, string>>();
        }

        public string Code { get; private set; }
        public string Program { get; private set; }
        public string SaveMessage { get; private set; }
        public IList<GuiScreen> Screens { get; private set; }

        /// <summary>Each save posts the entered field values (by field name) as the next document.</summary>
        public IList<Dictionary<string, string>> Documents { get; private set; }
    }

    /// <summary>One screen: its title and its components by id, e.g. "wnd[0]/usr/txtKNA1-NAME1".</summary>
    public class GuiScreen
    {
        public GuiScreen(string title)
        {
            this.Title = title;
            this.Entries = new List<Entry>();
        }

        public string Title { get; private set; }
        internal List<Entry> Entries { get; private set; }

        /// <summary>Any component by id (type from the id's prefix); a check box or radio button is selected by "X".</summary>
        public GuiScreen Field(string id, string value = "", bool required = false)
        {
            this.Entries.Add(new Entry { Id = id, Value = value, Required = required });
            return this;
        }

        /// <summary>A table control whose columns are cell ids without index, e.g. "txtPOS-MATNR".</summary>
        public GuiScreen Table(string id, int visibleRowCount, string[] columns, params string[][] rows)
        {
            this.Entries.Add(new Entry { Id = id, VisibleRowCount = visibleRowCount, Columns = columns, Rows = rows });
            return this;
        }

        /// <summary>An ALV grid (an id ending in "shell") with its column names.</summary>
        public GuiScreen Grid(string id, string[] columns, params string[][] rows)
        {
            this.Entries.Add(new Entry { Id = id, Columns = columns, Rows = rows });
            return this;
        }

        internal class Entry
        {
            public string Id;
            public string Value = string.Empty;
            public bool Required;
            public int VisibleRowCount;
            public string[] Columns;
            public string[][] Rows = new string[0][];
        }
    }
}
