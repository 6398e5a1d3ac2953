// Stand-in for SpreadsheetGear's workbook and worksheets: an NPOI workbook (HSSF for .xls, XSSF for
// .xlsx/.xlsm) behind the SpreadsheetGear interfaces the engine calls.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NFont = NPOI.SS.UserModel.IFont;
using NPOI.XSSF.UserModel;

namespace SpreadsheetGear
{
    /// <summary>
    /// Wraps an NPOI workbook behind the SpreadsheetGear workbook and sheet-collection interfaces.
    /// A Worksheet holds only its Workbook and a sheet position, and it reads the current NPOI book
    /// on every access, so it keeps working after saving replaces the book. Saving to a format the
    /// book is not in (.xls from an XSSF book, or .xlsx/.xlsm from an HSSF book) first copies
    /// sheets, values, sizes and formatting into a new book of that format. The copy runs through a
    /// temporary Workbook over the new book, and the style and font caches it builds then replace
    /// this one's. DeriveStyle and DeriveFont key each derived entry by base index and change. They
    /// also file the result under its own index with the same change, so applying that change again
    /// returns the same style or font instead of making another.
    /// </summary>
    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly Dictionary<string, short> derivedStyles = new Dictionary<string, short>();
        private readonly Dictionary<string, short> derivedFonts = new Dictionary<string, short>();

        internal Workbook(NPOI.SS.UserModel.IWorkbook book, string fullName)
        {
            Book = book;
            FullName = fullName;
        }

        internal NPOI.SS.UserModel.IWorkbook Book { get; private set; }

        public string FullName { get; set; }

        public IWorksheets Worksheets { get { return this; } }

        public IWorksheet ActiveWorksheet { get { return new Worksheet(this, Book.ActiveSheetIndex); } }

        internal void Activate(int index)
        {
            for (int i = 0; i < Book.NumberOfSheets; i++)
                Book.GetSheetAt(i).IsSelected = i == index;
            Book.SetActiveSheet(index);
        }

        public IWorksheet this[string name]
        {
            get
            {
                int index = -1;
                for (int i = 0; i < Book.NumberOfSheets && name != null; i++)
                    if (string.Equals(Book.GetSheetName(i), name, StringComparison.OrdinalIgnoreCase))
                        index = i;
                return index < 0 ? null : new Worksheet(this, index);
            }
        }

        public IWorksheet this[int index]
        {
            get
            {
                if (index < 0 || index >= Book.NumberOfSheets)
                    throw new ArgumentOutOfRangeException("index");
                return new Worksheet(this, index);
            }
        }

        public int Count { get { return Book.NumberOfSheets; } }

        public IWorksheet Add()
        {
            int number = Book.NumberOfSheets + 1;
            while (Book.GetSheetIndex("Sheet" + number) >= 0)
                number++;
            Book.CreateSheet("Sheet" + number);
            return new Worksheet(this, Book.NumberOfSheets - 1);
        }

        public void SaveAs(string fileName, FileFormat fileFormat)
        {
            byte[] data = SaveToMemory(fileFormat);
            File.WriteAllBytes(fileName, data);
            FullName = Path.GetFullPath(fileName);
        }

        public byte[] SaveToMemory(FileFormat fileFormat)
        {
            bool wantXls = fileFormat == FileFormat.Excel8;
            if (wantXls != (Book is HSSFWorkbook))
                ConvertTo(wantXls ? (NPOI.SS.UserModel.IWorkbook)new HSSFWorkbook() : new XSSFWorkbook());
            XSSFWorkbook xlsx = Book as XSSFWorkbook;
            if (xlsx != null)
                xlsx.WorkbookType = fileFormat == FileFormat.XLSM ? XSSFWorkbookType.XLSM : XSSFWorkbookType.XLSX;
            using (MemoryStream stream = new MemoryStream())
            {
                Book.Write(stream, true);
                return stream.ToArray();
            }
        }

        /// <summary>Copies sheets, values, widths, heights and the formatting the engine sets into a workbook of the other format.</summary>
        private void ConvertTo(NPOI.SS.UserModel.IWorkbook target)
        {
            NPOI.SS.UserModel.IWorkbook source = Book;
            Workbook converted = new Workbook(target, FullName);
            for (int i = 0; i < source.NumberOfSheets; i++)
            {
                ISheet from = source.GetSheetAt(i);
                ISheet to = target.CreateSheet(from.SheetName);
                if (source.IsSheetHidden(i))
                    target.SetSheetHidden(i, SheetState.Hidden);
                foreach (IRow fromRow in from)
                {
                    IRow toRow = to.CreateRow(fromRow.RowNum);
                    if (fromRow.IsFormatted || fromRow.Height != from.DefaultRowHeight)
                        toRow.Height = fromRow.Height;
                    foreach (ICell fromCell in fromRow)
                    {
                        ICell toCell = toRow.CreateCell(fromCell.ColumnIndex);
                        Range.SetCellValue(toCell, Range.GetCellValue(fromCell));
                        CellFormat.Copy(this, fromCell, converted, toCell);
                    }
                }
                int lastColumn = 0;
                foreach (IRow row in from)
                    lastColumn = Math.Max(lastColumn, row.LastCellNum);
                for (int c = 0; c < lastColumn; c++)
                    to.SetColumnWidth(c, from.GetColumnWidth(c));
            }
            target.SetActiveSheet(source.ActiveSheetIndex);
            Book = target;
            derivedStyles.Clear();
            derivedFonts.Clear();
            foreach (KeyValuePair<string, short> style in converted.derivedStyles)
                derivedStyles[style.Key] = style.Value;
            foreach (KeyValuePair<string, short> font in converted.derivedFonts)
                derivedFonts[font.Key] = font.Value;
        }

        /// <summary>
        /// The style that is <paramref name="baseStyle"/> with one change, made once per base style
        /// and change so that a long run does not use up the file's style table.
        /// </summary>
        internal ICellStyle DeriveStyle(ICellStyle baseStyle, string change, Action<ICellStyle> apply)
        {
            string key = baseStyle.Index + "|" + change;
            short index;
            if (derivedStyles.TryGetValue(key, out index))
                return Book.GetCellStyleAt(index);
            ICellStyle style = Book.CreateCellStyle();
            style.CloneStyleFrom(baseStyle);
            apply(style);
            derivedStyles[key] = style.Index;
            derivedStyles[style.Index + "|" + change] = style.Index;
            return style;
        }

        /// <summary>The font that is <paramref name="baseFont"/> with one change.</summary>
        internal NFont DeriveFont(NFont baseFont, string change, Action<NFont> apply)
        {
            string key = baseFont.Index + "|" + change;
            short index;
            if (derivedFonts.TryGetValue(key, out index))
                return Book.GetFontAt(index);
            NFont font = Book.CreateFont();
            font.IsBold = baseFont.IsBold;
            font.IsItalic = baseFont.IsItalic;
            font.IsStrikeout = baseFont.IsStrikeout;
            font.Underline = baseFont.Underline;
            font.TypeOffset = baseFont.TypeOffset;
            font.FontHeight = baseFont.FontHeight;
            font.FontName = baseFont.FontName;
            Color color = CellFormat.GetFontColor(this, baseFont);
            if (!color.IsEmpty)
                CellFormat.SetFontColor(this, font, color);
            apply(font);
            derivedFonts[key] = font.Index;
            derivedFonts[font.Index + "|" + change] = font.Index;
            return font;
        }
    }

    internal sealed class Worksheet : IWorksheet
    {
        private readonly Workbook workbook;
        private readonly int index;

        internal Worksheet(Workbook workbook, int index)
        {
            this.workbook = workbook;
            this.index = index;
        }

        internal Workbook Owner { get { return workbook; } }

        internal int Index { get { return index; } }

        internal ISheet Sheet { get { return workbook.Book.GetSheetAt(index); } }

        internal int LastRow { get { return workbook.Book.SpreadsheetVersion.LastRowIndex; } }

        internal int LastColumn { get { return workbook.Book.SpreadsheetVersion.LastColumnIndex; } }

        public IWorkbook Workbook { get { return workbook; } }

        public string Name
        {
            get { return workbook.Book.GetSheetName(index); }
            set { workbook.Book.SetSheetName(index, value); }
        }

        public IRange Cells { get { return new Range(this, 0, 0, LastRow, LastColumn); } }

        public IRange Range { get { return Cells; } }

        public IRange UsedRange
        {
            get
            {
                int firstRow = -1, lastRow = -1, firstColumn = int.MaxValue, lastColumn = -1;
                foreach (IRow row in Sheet)
                {
                    foreach (ICell cell in row)
                    {
                        if (firstRow < 0) firstRow = row.RowNum;
                        lastRow = row.RowNum;
                        firstColumn = Math.Min(firstColumn, cell.ColumnIndex);
                        lastColumn = Math.Max(lastColumn, cell.ColumnIndex);
                    }
                }
                return firstRow < 0 ? new Range(this, 0, 0, 0, 0) : new Range(this, firstRow, firstColumn, lastRow, lastColumn);
            }
        }

        public bool ProtectContents { get { return Sheet.Protect; } }

        public SheetVisibility Visible
        {
            get
            {
                if (workbook.Book.IsSheetVeryHidden(index)) return SheetVisibility.VeryHidden;
                return workbook.Book.IsSheetHidden(index) ? SheetVisibility.Hidden : SheetVisibility.Visible;
            }
            set
            {
                workbook.Book.SetSheetHidden(index, value == SheetVisibility.Visible ? SheetState.Visible
                    : value == SheetVisibility.Hidden ? SheetState.Hidden : SheetState.VeryHidden);
            }
        }
    }
}
