// Part of the SAP GUI scripting stand-in (SAPFEWSELib), with no SAP counterpart: a transaction's
// screens as the session shows them, built from the transaction data of the SAP system the session
// is logged on to (the SAP stand-in of stubs/ERPConnect: DYNPFIELDS, D020T). A field with fixed
// values shows as a ctxt field, one of a choice (@TABLE-FIELD=v) as a radio button, others as txt
// fields; the columns CONTROL/TABLE-FIELD of a screen form its table control tbl<PROGRAM><CONTROL>.
using System;
using System.Collections.Generic;
using System.Linq;
using ERPConnect.StandIn;

namespace SAPFEWSELib
{
    /// <summary>A transaction: screens shown one after the other on Enter.</summary>
    internal class GuiTransaction
    {
        /// <summary>Rows a table control shows at a time.</summary>
        private const int TableRows = 5;

        internal GuiTransaction(string code, params GuiScreen[] screens)
        {
            this.Code = code.ToUpperInvariant();
            this.Screens = new List<GuiScreen>(screens);
        }

        internal string Code { get; private set; }
        internal IList<GuiScreen> Screens { get; private set; }

        /// <summary>
        ///     The transaction of the logged-on system with the user's usual entries; null when the
        ///     code is unknown or not allowed (result holds the message).
        /// </summary>
        internal static GuiTransaction Open(SapSession pobjSap, string pstrCode, TxResult pobjResult)
        {
            List<KeyValuePair<string, List<string[]>>> objFlow = Transactions.Start(pobjSap, pstrCode, pobjResult);
            if (objFlow == null)
            {
                return null;
            }
            DdicTable objFields = pobjSap.Data.Table("DYNPFIELDS"), objTitles = pobjSap.Data.Table("D020T");
            List<GuiScreen> objScreens = new List<GuiScreen>();
            foreach (KeyValuePair<string, List<string[]>> objStep in objFlow)
            {
                string[] arrKey = objStep.Key.Split(' ');
                string[] arrTitle = objTitles.Find("PROG", arrKey[0], "DYNR", arrKey[1], "LANG", pobjSap.Language);
                GuiScreen objScreen = new GuiScreen(arrKey[0], arrTitle == null ? pstrCode.ToUpperInvariant() : objTitles.Value(arrTitle, "DTXT"));
                foreach (string[] arrField in objStep.Value)
                {
                    string strName = objFields.Value(arrField, "FNAM"), strColumn = Transactions.Column(strName);
                    if (strColumn.Length > 0)
                    {
                        objScreen.Column("wnd[0]/usr/tbl" + arrKey[0] + strName.Split('/')[0], TableRows, Prefix(pobjSap, strColumn, string.Empty) + strColumn, strColumn,
                            pobjResult.Values.Where(v => v.Key.StartsWith(strColumn + "(", StringComparison.OrdinalIgnoreCase)).Select(v => v.Value));
                    }
                    else if (!strName.StartsWith("BDC_", StringComparison.OrdinalIgnoreCase))
                    {
                        objScreen.Field("wnd[0]/usr/" + Prefix(pobjSap, strName, objFields.Value(arrField, "FVAL")) + strName, pobjResult.Values[strName], strName);
                    }
                }
                objScreens.Add(objScreen);
            }
            return new GuiTransaction(pstrCode, objScreens.ToArray());
        }

        private static string Prefix(SapSession pobjSap, string pstrName, string pstrUsual)
        {
            return pstrUsual.StartsWith("@") && pstrUsual.Contains("=") ? "rad" : Transactions.FixedValues(pobjSap, pstrName) != null ? "ctxt" : "txt";
        }
    }

    /// <summary>One screen: its program, title and components by id, e.g. "wnd[0]/usr/txtKNA1-NAME1".</summary>
    internal class GuiScreen
    {
        internal GuiScreen(string program, string title)
        {
            this.Program = program;
            this.Title = title;
            this.Entries = new List<Entry>();
        }

        internal string Program { get; private set; }
        internal string Title { get; private set; }
        internal List<Entry> Entries { get; private set; }

        /// <summary>A component by id (type from the id's prefix) showing the field's value; a check box or radio button is selected by "X".</summary>
        internal GuiScreen Field(string id, string value = "", string field = "")
        {
            this.Entries.Add(new Entry { Id = id, Value = value, Field = field });
            return this;
        }

        /// <summary>A column (cell id without index, e.g. "txtPOS-MATNR") of a table control, with its values by row.</summary>
        internal void Column(string id, int visibleRowCount, string column, string field, IEnumerable<string> values)
        {
            Entry objTable = this.Entries.FirstOrDefault(e => e.Id == id);
            if (objTable == null)
            {
                this.Entries.Add(objTable = new Entry { Id = id, VisibleRowCount = visibleRowCount });
            }
            objTable.Columns.Add(column);
            objTable.ColumnFields.Add(field);
            string[] arrValues = values.ToArray();
            for (int i = 0; i < arrValues.Length; i++)
            {
                if (objTable.Rows.Count <= i)
                {
                    objTable.Rows.Add(new string[0]);
                }
                string[] arrRow = objTable.Rows[i];
                Array.Resize(ref arrRow, objTable.Columns.Count);
                arrRow[objTable.Columns.Count - 1] = arrValues[i];
                objTable.Rows[i] = arrRow;
            }
        }

        internal class Entry
        {
            public string Id;
            public string Value = string.Empty;
            /// <summary>The field's name in the SAP system (batch input's FNAM); for a table control, its columns'.</summary>
            public string Field = string.Empty;
            public int VisibleRowCount;
            public List<string> Columns = new List<string>();
            public List<string> ColumnFields = new List<string>();
            public List<string[]> Rows = new List<string[]>();
        }
    }
}
