// Stand-in for the SpreadsheetGear library (workbook sets, workbooks, worksheets and ranges), which no
// registry serves. Written from the engine's calls only; the files themselves are read and written by
// NPOI, so .xls (Excel8) and .xlsx/.xlsm (OpenXMLWorkbook/XLSM) are real Excel files.
using System;
using System.IO;

namespace SpreadsheetGear
{
    /// <summary>File formats a workbook is saved in.</summary>
    public enum FileFormat { Excel8, OpenXMLWorkbook, XLSM }

    public enum HAlign { General, Left, Center, Right }

    public enum VAlign { Top, Center, Bottom }

    public enum LineStyle { None, Continuous, ContinuousHeavy }

    public enum FindLookIn { Formulas, Values, Text }

    public enum LookAt { Whole, Part }

    public enum SearchOrder { ByRows, ByColumns }

    public enum SearchDirection { Next, Previous }

    public enum SheetVisibility { Visible, Hidden, VeryHidden }

    /// <summary>An ARGB colour; alpha 0 (as from an empty System.Drawing colour) means no colour.</summary>
    public struct Color
    {
        private readonly int argb;

        private Color(int argb) { this.argb = argb; }

        internal byte R { get { return (byte)(argb >> 16); } }
        internal byte G { get { return (byte)(argb >> 8); } }
        internal byte B { get { return (byte)argb; } }
        internal bool IsEmpty { get { return (argb >> 24) == 0; } }

        public static Color FromArgb(int argb) { return new Color(argb); }

        public static Color FromArgb(int red, int green, int blue)
        {
            return new Color(unchecked((int)0xFF000000) | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
        }

        public int ToArgb() { return argb; }
    }

    /// <summary>Creates workbook sets and opens workbooks.</summary>
    public static class Factory
    {
        public static IWorkbookSet GetWorkbookSet() { return new WorkbookSet(); }

        public static IWorkbook GetWorkbook(string fileName) { return GetWorkbookSet().Workbooks.Open(fileName); }
    }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        /// <summary>A new workbook with one sheet, Sheet1.</summary>
        IWorkbook Add();
        IWorkbook Open(string fileName);
        IWorkbook OpenFromMemory(byte[] data);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        IWorksheet ActiveWorksheet { get; }
        string FullName { get; set; }
        void SaveAs(string fileName, FileFormat fileFormat);
        byte[] SaveToMemory(FileFormat fileFormat);
    }

    public interface IWorksheets
    {
        /// <summary>The sheet of that name (case-insensitive), or null.</summary>
        IWorksheet this[string name] { get; }
        IWorksheet this[int index] { get; }
        int Count { get; }
        /// <summary>Adds a sheet after the last one.</summary>
        IWorksheet Add();
    }

    public interface IWorksheet
    {
        IWorkbook Workbook { get; }
        string Name { get; set; }
        /// <summary>All cells of the sheet.</summary>
        IRange Cells { get; }
        /// <summary>All cells of the sheet.</summary>
        IRange Range { get; }
        /// <summary>From the first to the last cell that holds something; A1 on an empty sheet.</summary>
        IRange UsedRange { get; }
        bool ProtectContents { get; }
        SheetVisibility Visible { get; set; }
    }

    /// <summary>
    /// A block of cells. Indexers are relative to the block's top-left cell; rows and columns are
    /// 0-based.
    /// </summary>
    public interface IRange
    {
        IRange this[string address] { get; }
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        IRange Cells { get; }
        IRange Rows { get; }
        IRange Columns { get; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        IWorksheet Worksheet { get; }
        int Row { get; }
        int CellCount { get; }
        /// <summary>Absolute address, such as $A$1 or $A$1:$C$4.</summary>
        string Address { get; }
        /// <summary>
        /// The top-left cell's value (double, string, bool or null), or object[,] for a block. A string
        /// is stored as text, without a leading apostrophe.
        /// </summary>
        object Value { get; set; }
        /// <summary>The top-left cell's value as displayed.</summary>
        string Text { get; }
        /// <summary>False when the sheet is protected and a cell of the block is locked.</summary>
        bool AllowEdit { get; }
        IInterior Interior { get; }
        IFont Font { get; }
        IBorders Borders { get; }
        HAlign HorizontalAlignment { get; set; }
        VAlign VerticalAlignment { get; set; }
        bool WrapText { get; set; }
        /// <summary>Width in characters.</summary>
        double ColumnWidth { get; set; }
        /// <summary>Height in points.</summary>
        double RowHeight { get; set; }
        void Clear();
        void AutoFit();
        void Activate();
        /// <summary>The first cell after <paramref name="after"/> whose value matches, or null.</summary>
        IRange Find(object what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase);
    }

    public interface IInterior
    {
        Color Color { get; set; }
        int PatternColorIndex { get; set; }
    }

    public interface IFont
    {
        bool Bold { get; set; }
        double Size { get; set; }
        string Name { get; set; }
        Color Color { get; set; }
    }

    public interface IBorders
    {
        LineStyle LineStyle { get; set; }
    }

    internal sealed class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        public IWorkbooks Workbooks { get { return this; } }

        public IWorkbook Add()
        {
            Workbook book = new Workbook(new NPOI.XSSF.UserModel.XSSFWorkbook(), string.Empty);
            book.Book.CreateSheet("Sheet1");
            return book;
        }

        public IWorkbook Open(string fileName)
        {
            byte[] data;
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                data = new byte[stream.Length];
                int read = 0;
                while (read < data.Length)
                    read += stream.Read(data, read, data.Length - read);
            }
            Workbook book = (Workbook)OpenFromMemory(data);
            book.FullName = Path.GetFullPath(fileName);
            return book;
        }

        public IWorkbook OpenFromMemory(byte[] data)
        {
            return new Workbook(NPOI.SS.UserModel.WorkbookFactory.Create(new MemoryStream(data)), string.Empty);
        }
    }
}

// 012 imports these namespaces without using a type from them; the markers let the imports resolve.
namespace SpreadsheetGear.Data { internal static class NamespaceMarker { } }
namespace SpreadsheetGear.Configuration { internal static class NamespaceMarker { } }
namespace SpreadsheetGear.Windows.Controls { internal static class NamespaceMarker { } }
