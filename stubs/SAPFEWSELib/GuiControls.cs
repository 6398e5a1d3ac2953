// Stand-in for SAP GUI's scripting API (SAPFEWSELib): the screen controls the project drives -
// windows, buttons, check boxes, combo boxes, the status bar, context menus, table controls with
// their scrollbar and ALV grids. Plain replacements: they hold values and tell their session what
// was done to them; the session (GuiSession) decides what a key or button does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPFEWSELib
{
    /// <summary>A window (wnd[0] the main window, wnd[1] a popup); its text is the screen title.</summary>
    public class GuiFrameWindow : GuiVComponent
    {
        internal GuiFrameWindow(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
        }

        public void SendVKey(int vKey)
        {
            this.Recorded(new object[] { "M", "sendVKey", vKey });
            this.Session.Step(this, vKey);
        }

        public void Maximize()
        {
            this.Recorded(new object[] { "M", "maximize" });
        }
    }

    /// <summary>A push button: btn[n] of a window's toolbar acts as virtual key n, any other as Enter.</summary>
    public class GuiButton : GuiVComponent
    {
        internal GuiButton(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
        }

        public void Press()
        {
            this.Recorded(new object[] { "M", "press" });
            object objWindow = this.Parent;
            while (!(objWindow is GuiFrameWindow))
            {
                objWindow = ((GuiComponent)objWindow).Parent;
            }
            int intVKey = 0;
            string strSegment = this.Id.Substring(this.Id.LastIndexOf('/') + 1);
            if (((GuiComponent)this.Parent).Type == "GuiToolbar" && strSegment.StartsWith("btn["))
            {
                intVKey = int.Parse(strSegment.Substring(4, strSegment.Length - 5), CultureInfo.InvariantCulture);
            }
            this.Session.Step((GuiFrameWindow)objWindow, intVKey);
        }
    }

    /// <summary>A check box or radio button; selected is the value "X".</summary>
    public class GuiCheckBox : GuiVComponent
    {
        internal GuiCheckBox(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
        }

        public bool Selected
        {
            get { return this.Value == "X"; }
            set
            {
                this.Recorded(new object[] { "SP", "selected", value });
                this.SetSelected(value);
            }
        }

        // COM finds members whatever their case; the project reads this one by reflection as "selected".
        public bool selected
        {
            get { return this.Selected; }
            set { this.Selected = value; }
        }

        public void Select()
        {
            this.Recorded(new object[] { "M", "select" });
            this.SetSelected(true);
        }

        internal void SetSelected(bool pblnSelected)
        {
            // Selecting a radio button clears the others of its group (its parent).
            if (pblnSelected && this.Type == "GuiRadioButton" && this.Parent is GuiComponent)
            {
                foreach (GuiComponent objSibling in ((GuiComponent)this.Parent).Children)
                {
                    if (objSibling is GuiCheckBox && objSibling.Type == "GuiRadioButton")
                    {
                        ((GuiCheckBox)objSibling).Value = string.Empty;
                    }
                }
            }
            this.Value = pblnSelected ? "X" : string.Empty;
        }
    }

    /// <summary>A combo box; its key is its value.</summary>
    public class GuiComboBox : GuiVComponent
    {
        internal GuiComboBox(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
        }

        public string Key
        {
            get { return this.Value; }
            set
            {
                this.Recorded(new object[] { "SP", "key", value });
                this.Value = value;
            }
        }
    }

    /// <summary>The status bar: the message of the last dialog step.</summary>
    public class GuiStatusbar : GuiVComponent
    {
        internal GuiStatusbar(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
            this.Show(string.Empty, string.Empty, string.Empty, string.Empty);
        }

        public string MessageType { get; private set; }
        public string MessageId { get; private set; }
        public string MessageNumber { get; private set; }

        internal void Show(string pstrType, string pstrId, string pstrNumber, string pstrText)
        {
            this.MessageType = pstrType;
            this.MessageId = pstrId;
            this.MessageNumber = pstrNumber;
            this.Value = pstrText;
        }
    }

    /// <summary>A context menu or one of its entries (its children).</summary>
    public class GuiContextMenu : GuiVComponent
    {
        internal GuiContextMenu(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
        }

        public void Select()
        {
            this.Recorded(new object[] { "M", "select" });
        }
    }

    /// <summary>
    ///     A table control. Its cells are found by id as column id + "[column,screen row]"; the screen
    ///     rows show the table's rows from the scroll position on. Below its last filled row an entry
    ///     table always offers one page of empty rows.
    /// </summary>
    public class GuiTableControl : GuiVComponent
    {
        private readonly string[] columns;
        private readonly List<string[]> rows = new List<string[]>();
        private readonly HashSet<int> selectedRows = new HashSet<int>();

        internal GuiTableControl(string type, string name, string id, object parent, GuiScreen.Entry pobjEntry)
            : base(type, name, id, parent)
        {
            this.columns = pobjEntry != null ? pobjEntry.Columns.ToArray() : new string[0];
            this.VisibleRowCount = pobjEntry != null ? pobjEntry.VisibleRowCount : 0;
            if (pobjEntry != null)
            {
                foreach (string[] arrRow in pobjEntry.Rows)
                {
                    string[] arrCopy = (string[])arrRow.Clone();
                    Array.Resize(ref arrCopy, this.columns.Length);
                    this.rows.Add(arrCopy);
                }
            }
            this.VerticalScrollbar = new GuiScrollbar(this);
        }

        public int VisibleRowCount { get; private set; }

        public int RowCount
        {
            get
            {
                int intLast = this.rows.Count - 1;
                while (intLast >= 0 && Array.TrueForAll(this.rows[intLast], string.IsNullOrEmpty))
                {
                    intLast--;
                }
                return intLast + 1 + this.VisibleRowCount;
            }
        }

        public GuiScrollbar VerticalScrollbar { get; private set; }

        /// <summary>The table's rows, each with a value a column.</summary>
        internal List<string[]> Rows
        {
            get { return this.rows; }
        }

        public GuiTableRow GetAbsoluteRow(int index)
        {
            return new GuiTableRow(this, index);
        }

        internal bool IsSelected(int pintRow)
        {
            return this.selectedRows.Contains(pintRow);
        }

        internal void SetSelected(int pintRow, bool pblnSelected)
        {
            this.Recorded(new object[] { "M", "getAbsoluteRow", pintRow }, new object[] { "SP", "selected", pblnSelected });
            if (pblnSelected)
            {
                this.selectedRows.Add(pintRow);
            }
            else
            {
                this.selectedRows.Remove(pintRow);
            }
        }

        internal string GetValue(int pintColumn, int pintScreenRow)
        {
            int intRow = this.VerticalScrollbar.Position + pintScreenRow;
            return intRow < this.rows.Count && pintColumn < this.rows[intRow].Length ? this.rows[intRow][pintColumn] ?? string.Empty : string.Empty;
        }

        internal void SetValue(int pintColumn, int pintScreenRow, string pstrValue)
        {
            int intRow = this.VerticalScrollbar.Position + pintScreenRow;
            while (this.rows.Count <= intRow)
            {
                this.rows.Add(new string[this.columns.Length]);
            }
            this.rows[intRow][pintColumn] = pstrValue;
        }

        /// <summary>The cell that an id part such as "txtPOS-MATNR[0,3]" names, or null.</summary>
        internal GuiVComponent Cell(string pstrSegment)
        {
            int intOpen = pstrSegment.IndexOf('[');
            string[] arrIndex = intOpen > 0 && pstrSegment.EndsWith("]") ? pstrSegment.Substring(intOpen + 1, pstrSegment.Length - intOpen - 2).Split(',') : new string[0];
            int intColumn, intRow;
            if (arrIndex.Length != 2 || !int.TryParse(arrIndex[0], out intColumn) || !int.TryParse(arrIndex[1], out intRow)
                || intColumn < 0 || intColumn >= this.columns.Length || intRow < 0 || intRow >= this.VisibleRowCount
                || !this.columns[intColumn].Equals(pstrSegment.Substring(0, intOpen), StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            GuiVComponent objCell = (GuiVComponent)Create(pstrSegment, this, null);
            objCell.Table = this;
            objCell.Column = intColumn;
            objCell.ScreenRow = intRow;
            return objCell;
        }
    }

    /// <summary>The vertical scrollbar of a table control: its position is the first row shown.</summary>
    public class GuiScrollbar
    {
        private readonly GuiTableControl table;
        private int position;

        internal GuiScrollbar(GuiTableControl pobjTable)
        {
            this.table = pobjTable;
        }

        public int Minimum
        {
            get { return 0; }
        }

        public int Maximum
        {
            get { return this.table.RowCount - this.table.VisibleRowCount; }
        }

        /// <summary>Positions beyond the range stop at its ends.</summary>
        public int Position
        {
            get { return this.position; }
            set
            {
                this.table.Recorded(new object[] { "GP", "verticalScrollbar" }, new object[] { "SP", "position", value });
                this.position = Math.Max(this.Minimum, Math.Min(this.Maximum, value));
            }
        }
    }

    /// <summary>One row of a table control, by absolute index.</summary>
    public class GuiTableRow
    {
        private readonly GuiTableControl table;
        private readonly int index;

        internal GuiTableRow(GuiTableControl pobjTable, int pintIndex)
        {
            this.table = pobjTable;
            this.index = pintIndex;
        }

        public bool Selected
        {
            get { return this.table.IsSelected(this.index); }
            set { this.table.SetSelected(this.index, value); }
        }
    }

    /// <summary>An ALV grid (a shell of subtype GridView): rows of cells by column name.</summary>
    public class GuiGridView : GuiVComponent
    {
        private readonly List<string> columns;
        private readonly List<string[]> rows = new List<string[]>();

        internal GuiGridView(string type, string name, string id, object parent, GuiScreen.Entry pobjEntry)
            : base(type, name, id, parent)
        {
            this.columns = new List<string>(pobjEntry != null ? pobjEntry.Columns : new List<string>());
            if (pobjEntry != null)
            {
                foreach (string[] arrRow in pobjEntry.Rows)
                {
                    this.rows.Add((string[])arrRow.Clone());
                }
            }
            this.CurrentCellColumn = string.Empty;
        }

        public string SubType
        {
            get { return "GridView"; }
        }

        public int RowCount
        {
            get { return this.rows.Count; }
        }

        public int CurrentCellRow { get; set; }

        public string CurrentCellColumn { get; set; }

        public string GetCellValue(int row, string column)
        {
            return this.rows[this.CheckRow(row)][this.CheckColumn(column)] ?? string.Empty;
        }

        public void ModifyCell(int row, string column, string value)
        {
            this.Recorded(new object[] { "M", "modifyCell", row, column, value });
            this.rows[this.CheckRow(row)][this.CheckColumn(column)] = value;
        }

        public void ModifyCheckbox(int row, string column, bool isChecked)
        {
            this.Recorded(new object[] { "M", "modifyCheckbox", row, column, isChecked });
            this.rows[this.CheckRow(row)][this.CheckColumn(column)] = isChecked ? "X" : string.Empty;
        }

        /// <summary>Inserts an empty row before each of the comma-separated indexes (RowCount appends).</summary>
        public void InsertRows(string rows)
        {
            this.Recorded(new object[] { "M", "insertRows", rows });
            foreach (string strRow in rows.Split(','))
            {
                int intRow = int.Parse(strRow.Trim(), CultureInfo.InvariantCulture);
                this.rows.Insert(Math.Max(0, Math.Min(this.rows.Count, intRow)), new string[this.columns.Count]);
            }
        }

        public void SetCurrentCell(int row, string column)
        {
            this.Recorded(new object[] { "M", "setCurrentCell", row, column });
            this.CurrentCellRow = this.CheckRow(row);
            this.CurrentCellColumn = column;
        }

        // The grid's own toolbar: its buttons have no function in the stand-in beyond being recorded.
        public void PressToolbarButton(string id)
        {
            this.Recorded(new object[] { "M", "pressToolbarButton", id });
        }

        public void PressToolbarContextButton(string id)
        {
            this.Recorded(new object[] { "M", "pressToolbarContextButton", id });
        }

        public void SelectContextMenuItem(string id)
        {
            this.Recorded(new object[] { "M", "selectContextMenuItem", id });
        }

        private int CheckRow(int pintRow)
        {
            if (pintRow < 0 || pintRow >= this.rows.Count)
            {
                throw new COMException("Invalid row " + pintRow, unchecked((int)0x80070057));
            }
            return pintRow;
        }

        private int CheckColumn(string pstrColumn)
        {
            int intColumn = this.columns.FindIndex(c => c.Equals(pstrColumn, StringComparison.OrdinalIgnoreCase));
            if (intColumn < 0)
            {
                throw new COMException("Invalid column " + pstrColumn, unchecked((int)0x80070057));
            }
            return intColumn;
        }
    }
}
