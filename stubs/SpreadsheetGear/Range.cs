// Stand-in for SpreadsheetGear's ranges (values, text, formatting, find) over NPOI cells.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NFont = NPOI.SS.UserModel.IFont;
using NHAlign = NPOI.SS.UserModel.HorizontalAlignment;
using NVAlign = NPOI.SS.UserModel.VerticalAlignment;

namespace SpreadsheetGear
{
    /// <summary>
    /// Addresses a rectangle of one NPOI sheet by 0-based inclusive bounds, which are normalised so
    /// that the first row and column are the smaller. The indexers give new ranges relative to the
    /// top-left cell. Reads look at the top-left cell or at existing cells and create none. Writes
    /// create missing rows and cells, but a block larger than LargeBlock only changes the cells
    /// that exist. Formatting goes through the owning workbook's DeriveStyle and DeriveFont with a
    /// change key, and the object serves as its own interior, font and borders.
    /// </summary>
    internal sealed class Range : IRange, IInterior, IFont, IBorders
    {
        /// <summary>Blocks larger than this (whole rows, columns or sheets) only touch cells that exist.</summary>
        private const long LargeBlock = 65536;

        private static readonly Regex AddressPart = new Regex(@"^\$?([A-Za-z]*)\$?([0-9]*)$");

        private readonly Worksheet sheet;
        private readonly int row1, column1, row2, column2;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            this.sheet = sheet;
            this.row1 = Math.Min(row1, row2);
            this.row2 = Math.Max(row1, row2);
            this.column1 = Math.Min(column1, column2);
            this.column2 = Math.Max(column1, column2);
        }

        public IRange this[string address]
        {
            get
            {
                string[] parts = address.Split(':');
                int r1, c1, r2, c2;
                ParseAddressPart(parts[0], out r1, out c1, out r2, out c2);
                if (parts.Length == 2)
                {
                    int rr1, cc1;
                    ParseAddressPart(parts[1], out rr1, out cc1, out r2, out c2);
                }
                else if (parts.Length > 2)
                    throw new ArgumentException("Not a cell address: " + address);
                return new Range(sheet, row1 + r1, column1 + c1, row1 + r2, column1 + c2);
            }
        }

        public IRange this[int row, int column]
        {
            get { return new Range(sheet, row1 + row, column1 + column, row1 + row, column1 + column); }
        }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return new Range(sheet, this.row1 + row1, this.column1 + column1, this.row1 + row2, this.column1 + column2); }
        }

        public IRange Cells { get { return this; } }

        public IRange Rows { get { return this; } }

        public IRange Columns { get { return this; } }

        public IRange EntireRow { get { return new Range(sheet, row1, 0, row2, sheet.LastColumn); } }

        public IRange EntireColumn { get { return new Range(sheet, 0, column1, sheet.LastRow, column2); } }

        public IWorksheet Worksheet { get { return sheet; } }

        public int Row { get { return row1; } }

        public int CellCount { get { return (int)Math.Min(int.MaxValue, Size); } }

        private long Size { get { return (long)(row2 - row1 + 1) * (column2 - column1 + 1); } }

        public string Address
        {
            get
            {
                string first = "$" + ColumnName(column1) + "$" + (row1 + 1);
                return Size == 1 ? first : first + ":$" + ColumnName(column2) + "$" + (row2 + 1);
            }
        }

        public object Value
        {
            get
            {
                if (Size == 1)
                    return GetCellValue(GetCell(row1, column1, false));
                object[,] values = new object[row2 - row1 + 1, column2 - column1 + 1];
                for (int r = row1; r <= row2; r++)
                    for (int c = column1; c <= column2; c++)
                        values[r - row1, c - column1] = GetCellValue(GetCell(r, c, false));
                return values;
            }
            set
            {
                object[,] values = value as object[,];
                if (values == null)
                {
                    foreach (ICell cell in CellsOf(true))
                        SetCellValue(cell, value);
                    return;
                }
                for (int r = 0; r < values.GetLength(0) && row1 + r <= row2; r++)
                    for (int c = 0; c < values.GetLength(1) && column1 + c <= column2; c++)
                        SetCellValue(GetCell(row1 + r, column1 + c, true), values[r, c]);
            }
        }

        public string Text
        {
            get
            {
                ICell cell = GetCell(row1, column1, false);
                if (cell == null)
                    return string.Empty;
                CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
                switch (type)
                {
                    case CellType.Numeric:
                        return new DataFormatter(CultureInfo.CurrentCulture).FormatRawCellContents(
                            cell.NumericCellValue, cell.CellStyle.DataFormat, cell.CellStyle.GetDataFormatString());
                    case CellType.Boolean:
                        return cell.BooleanCellValue ? "TRUE" : "FALSE";
                    default:
                        object value = GetCellValue(cell);
                        return value == null ? string.Empty : value.ToString();
                }
            }
        }

        public bool AllowEdit
        {
            get
            {
                if (!sheet.Sheet.Protect)
                    return true;
                // With the sheet protected, a block of more than LargeBlock cells reports false
                // without looking at its cells, whereas SpreadsheetGear's answer depends on
                // whether a cell of the block is locked.
                if (Size > LargeBlock)
                    return false;
                for (int r = row1; r <= row2; r++)
                    for (int c = column1; c <= column2; c++)
                    {
                        ICell cell = GetCell(r, c, false);
                        ICellStyle style = cell != null ? cell.CellStyle : sheet.Owner.Book.GetCellStyleAt(0);
                        if (style.IsLocked)
                            return false;
                    }
                return true;
            }
        }

        public IInterior Interior { get { return this; } }

        public IFont Font { get { return this; } }

        public IBorders Borders { get { return this; } }

        public HAlign HorizontalAlignment
        {
            get
            {
                switch (TopLeftStyle.Alignment)
                {
                    case NHAlign.Left: return HAlign.Left;
                    case NHAlign.Center: return HAlign.Center;
                    case NHAlign.Right: return HAlign.Right;
                    // Justify, fill, distributed and centre-across-selection read back as General
                    // here, unlike SpreadsheetGear, whose HAlign has its own value for each of
                    // them.
                    default: return HAlign.General;
                }
            }
            set
            {
                NHAlign alignment = value == HAlign.Left ? NHAlign.Left : value == HAlign.Center ? NHAlign.Center
                    : value == HAlign.Right ? NHAlign.Right : NHAlign.General;
                ChangeStyle("halign=" + alignment, s => s.Alignment = alignment);
            }
        }

        public VAlign VerticalAlignment
        {
            get
            {
                switch (TopLeftStyle.VerticalAlignment)
                {
                    case NVAlign.Top: return VAlign.Top;
                    case NVAlign.Center: return VAlign.Center;
                    // Justify and distributed read back as Bottom here, unlike SpreadsheetGear,
                    // whose VAlign has values of its own for them.
                    default: return VAlign.Bottom;
                }
            }
            set
            {
                NVAlign alignment = value == VAlign.Top ? NVAlign.Top : value == VAlign.Center ? NVAlign.Center : NVAlign.Bottom;
                ChangeStyle("valign=" + alignment, s => s.VerticalAlignment = alignment);
            }
        }

        public bool WrapText
        {
            get { return TopLeftStyle.WrapText; }
            set { ChangeStyle("wrap=" + value, s => s.WrapText = value); }
        }

        public double ColumnWidth
        {
            get { return sheet.Sheet.GetColumnWidth(column1) / 256.0; }
            set
            {
                int width = (int)Math.Min(255 * 256, Math.Max(0, value * 256));
                for (int c = column1; c <= column2; c++)
                    sheet.Sheet.SetColumnWidth(c, width);
            }
        }

        public double RowHeight
        {
            get
            {
                IRow row = sheet.Sheet.GetRow(row1);
                return row != null ? row.HeightInPoints : sheet.Sheet.DefaultRowHeightInPoints;
            }
            set
            {
                for (int r = row1; r <= row2; r++)
                {
                    IRow row = sheet.Sheet.GetRow(r);
                    if (row == null && Size <= LargeBlock)
                        row = sheet.Sheet.CreateRow(r);
                    if (row != null)
                        row.HeightInPoints = (float)value;
                }
            }
        }

        public void Clear()
        {
            foreach (ICell cell in CellsOf(false))
                cell.Row.RemoveCell(cell);
        }

        /// <summary>Widens the columns to their longest text and heightens the rows to their line count.</summary>
        public void AutoFit()
        {
            // Sizes from character counts rather than from text measured in its font, as
            // SpreadsheetGear does. Each column gets its longest line plus two characters, capped
            // at 255, and each row gets its line count times the default row height. A block
            // spanning whole rows leaves the widths alone, and one spanning whole columns leaves
            // the heights alone.
            bool wholeColumns = row1 == 0 && row2 == sheet.LastRow;
            bool wholeRows = column1 == 0 && column2 == sheet.LastColumn;
            Dictionary<int, int> widths = new Dictionary<int, int>();
            Dictionary<int, int> lines = new Dictionary<int, int>();
            foreach (ICell cell in CellsOf(false))
            {
                string[] text = new Range(sheet, cell.RowIndex, cell.ColumnIndex, cell.RowIndex, cell.ColumnIndex).Text.Split('\n');
                int longest = 0;
                foreach (string line in text)
                    longest = Math.Max(longest, line.Length);
                int known;
                widths[cell.ColumnIndex] = Math.Max(longest, widths.TryGetValue(cell.ColumnIndex, out known) ? known : 0);
                lines[cell.RowIndex] = Math.Max(text.Length, lines.TryGetValue(cell.RowIndex, out known) ? known : 0);
            }
            if (!wholeRows)
                foreach (KeyValuePair<int, int> width in widths)
                    sheet.Sheet.SetColumnWidth(width.Key, Math.Min(255, width.Value + 2) * 256);
            if (!wholeColumns)
                foreach (KeyValuePair<int, int> count in lines)
                    sheet.Sheet.GetRow(count.Key).HeightInPoints = count.Value * sheet.Sheet.DefaultRowHeightInPoints;
        }

        public void Activate()
        {
            sheet.Owner.Activate(sheet.Index);
            sheet.Sheet.ActiveCell = new NPOI.SS.Util.CellAddress(row1, column1);
        }

        public IRange Find(object what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase)
        {
            string wanted = Convert.ToString(what, CultureInfo.CurrentCulture) ?? string.Empty;
            StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            Range start = after as Range ?? new Range(sheet, row1, column1, row1, column1);
            List<ICell> cells = new List<ICell>(CellsOf(false));
            Comparison<ICell> order = searchOrder == SearchOrder.ByRows
                ? (Comparison<ICell>)((a, b) => a.RowIndex != b.RowIndex ? a.RowIndex.CompareTo(b.RowIndex) : a.ColumnIndex.CompareTo(b.ColumnIndex))
                : (a, b) => a.ColumnIndex != b.ColumnIndex ? a.ColumnIndex.CompareTo(b.ColumnIndex) : a.RowIndex.CompareTo(b.RowIndex);
            cells.Sort(order);
            if (searchDirection == SearchDirection.Previous)
                cells.Reverse();
            // Cells after the start cell come first, then the search wraps round to it.
            List<ICell> searched = new List<ICell>();
            List<ICell> wrapped = new List<ICell>();
            foreach (ICell cell in cells)
            {
                int position = searchOrder == SearchOrder.ByRows
                    ? (cell.RowIndex != start.row1 ? cell.RowIndex.CompareTo(start.row1) : cell.ColumnIndex.CompareTo(start.column1))
                    : (cell.ColumnIndex != start.column1 ? cell.ColumnIndex.CompareTo(start.column1) : cell.RowIndex.CompareTo(start.row1));
                bool isAfter = searchDirection == SearchDirection.Previous ? position < 0 : position > 0;
                (isAfter ? searched : wrapped).Add(cell);
            }
            searched.AddRange(wrapped);
            foreach (ICell cell in searched)
            {
                Range found = new Range(sheet, cell.RowIndex, cell.ColumnIndex, cell.RowIndex, cell.ColumnIndex);
                object value = found.Value;
                string text = lookIn == FindLookIn.Text ? found.Text
                    : lookIn == FindLookIn.Formulas && cell.CellType == CellType.Formula ? "=" + cell.CellFormula
                    : Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
                bool match = lookAt == LookAt.Whole ? string.Equals(text, wanted, comparison) : text.IndexOf(wanted, comparison) >= 0;
                if (match && (text.Length > 0 || wanted.Length == 0))
                    return found;
            }
            return null;
        }

        Color IInterior.Color
        {
            get { return CellFormat.GetFillColor(sheet.Owner, TopLeftStyle); }
            set
            {
                ChangeStyle("fill=" + value.ToArgb(), s => CellFormat.SetFillColor(sheet.Owner, s, value));
            }
        }

        int IInterior.PatternColorIndex
        {
            get { return TopLeftStyle.FillBackgroundColor; }
            set { ChangeStyle("pattern=" + value, s => s.FillBackgroundColor = (short)value); }
        }

        bool IFont.Bold
        {
            get { return TopLeftFont.IsBold; }
            set { ChangeFont("bold=" + value, f => f.IsBold = value); }
        }

        double IFont.Size
        {
            get { return TopLeftFont.FontHeightInPoints; }
            set { ChangeFont("size=" + value.ToString(CultureInfo.InvariantCulture), f => f.FontHeight = Math.Round(value * 20)); }
        }

        string IFont.Name
        {
            get { return TopLeftFont.FontName; }
            set { ChangeFont("name=" + value, f => f.FontName = value); }
        }

        Color IFont.Color
        {
            get { return CellFormat.GetFontColor(sheet.Owner, TopLeftFont); }
            set { ChangeFont("color=" + value.ToArgb(), f => CellFormat.SetFontColor(sheet.Owner, f, value)); }
        }

        LineStyle IBorders.LineStyle
        {
            get
            {
                BorderStyle border = TopLeftStyle.BorderTop;
                // Only the top border is read, and every NPOI style other than none and thick,
                // such as dashed, dotted or double, reads as Continuous. SpreadsheetGear's
                // LineStyle has values of its own for those.
                return border == BorderStyle.None ? LineStyle.None : border == BorderStyle.Thick ? LineStyle.ContinuousHeavy : LineStyle.Continuous;
            }
            set
            {
                BorderStyle border = value == LineStyle.None ? BorderStyle.None : value == LineStyle.ContinuousHeavy ? BorderStyle.Thick : BorderStyle.Thin;
                ChangeStyle("border=" + border, s => { s.BorderTop = border; s.BorderBottom = border; s.BorderLeft = border; s.BorderRight = border; });
            }
        }

        private ICellStyle TopLeftStyle
        {
            get
            {
                ICell cell = GetCell(row1, column1, false);
                return cell != null ? cell.CellStyle : sheet.Owner.Book.GetCellStyleAt(0);
            }
        }

        private NFont TopLeftFont { get { return TopLeftStyle.GetFont(sheet.Owner.Book); } }

        private void ChangeStyle(string change, Action<ICellStyle> apply)
        {
            foreach (ICell cell in CellsOf(true))
                cell.CellStyle = sheet.Owner.DeriveStyle(cell.CellStyle, change, apply);
        }

        private void ChangeFont(string change, Action<NFont> apply)
        {
            foreach (ICell cell in CellsOf(true))
            {
                NFont font = sheet.Owner.DeriveFont(cell.CellStyle.GetFont(sheet.Owner.Book), change, apply);
                cell.CellStyle = sheet.Owner.DeriveStyle(cell.CellStyle, "font=" + font.Index, s => s.SetFont(font));
            }
        }

        private ICell GetCell(int row, int column, bool create)
        {
            IRow sheetRow = sheet.Sheet.GetRow(row);
            if (sheetRow == null)
            {
                if (!create) return null;
                sheetRow = sheet.Sheet.CreateRow(row);
            }
            ICell cell = sheetRow.GetCell(column);
            return cell == null && create ? sheetRow.CreateCell(column) : cell;
        }

        /// <summary>The block's cells; a large block, or <paramref name="create"/> false, gives only the cells that exist.</summary>
        private IEnumerable<ICell> CellsOf(bool create)
        {
            // Formatting or filling a whole row, column or sheet here changes only cells that
            // already exist, so cells created later keep the default style. In SpreadsheetGear,
            // such formatting also covers the empty cells.
            if (create && Size <= LargeBlock)
            {
                for (int r = row1; r <= row2; r++)
                    for (int c = column1; c <= column2; c++)
                        yield return GetCell(r, c, true);
                yield break;
            }
            List<ICell> existing = new List<ICell>();
            foreach (IRow row in sheet.Sheet)
            {
                if (row.RowNum < row1 || row.RowNum > row2) continue;
                foreach (ICell cell in row)
                    if (cell.ColumnIndex >= column1 && cell.ColumnIndex <= column2)
                        existing.Add(cell);
            }
            foreach (ICell cell in existing)
                yield return cell;
        }

        internal static object GetCellValue(ICell cell)
        {
            if (cell == null)
                return null;
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                case CellType.Error: return NPOI.SS.UserModel.FormulaError.ForInt(cell.ErrorCellValue).String;
                default: return null;
            }
        }

        internal static void SetCellValue(ICell cell, object value)
        {
            if (value == null || (value is string && ((string)value).Length == 0))
                cell.SetBlank();
            else if (value is string)
            {
                string text = (string)value;
                cell.SetCellValue(text.StartsWith("'", StringComparison.Ordinal) ? text.Substring(1) : text);
            }
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else if (value is DateTime)
                cell.SetCellValue((DateTime)value);
            else if (value is double || value is float || value is int || value is long || value is short || value is decimal || value is byte)
                cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            else
                cell.SetCellValue(Convert.ToString(value, CultureInfo.CurrentCulture));
        }

        /// <summary>Parses A1, $B$2, C (a whole column) or 3 (a whole row) into 0-based bounds.</summary>
        private void ParseAddressPart(string part, out int r1, out int c1, out int r2, out int c2)
        {
            Match match = AddressPart.Match(part.Trim());
            if (!match.Success || (match.Groups[1].Length == 0 && match.Groups[2].Length == 0))
                throw new ArgumentException("Not a cell address: " + part);
            if (match.Groups[1].Length > 0)
                c1 = c2 = ColumnNumber(match.Groups[1].Value);
            else
            {
                c1 = 0;
                c2 = sheet.LastColumn;
            }
            if (match.Groups[2].Length > 0)
                r1 = r2 = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) - 1;
            else
            {
                r1 = 0;
                r2 = sheet.LastRow;
            }
            if (r1 < 0 || c1 > sheet.LastColumn || r1 > sheet.LastRow)
                throw new ArgumentException("Not a cell address: " + part);
        }

        private static int ColumnNumber(string letters)
        {
            int number = 0;
            foreach (char letter in letters.ToUpperInvariant())
                number = number * 26 + (letter - 'A' + 1);
            return number - 1;
        }

        internal static string ColumnName(int column)
        {
            StringBuilder name = new StringBuilder();
            for (int number = column + 1; number > 0; number = (number - 1) / 26)
                name.Insert(0, (char)('A' + (number - 1) % 26));
            return name.ToString();
        }
    }
}
