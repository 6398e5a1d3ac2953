using SpreadsheetGear;

namespace ShuttleEngine.Tests
{
    /// <summary>Small workbooks for the tests, written through the SpreadsheetGear replacement.</summary>
    internal static class Books
    {
        /// <summary>Writes a workbook whose first sheet holds the rows given (row 1 first).</summary>
        internal static void Write(string path, string sheetName, params string[][] rows)
        {
            IWorkbook book = Factory.GetWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Name = sheetName;
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    sheet.Cells[r, c].Value = rows[r][c];
            book.SaveAs(path, path.EndsWith(".xls") ? FileFormat.Excel8 : FileFormat.OpenXMLWorkbook);
        }

        /// <summary>The data file of Orders.TxR: sheet Sheet1, a header row and one order.</summary>
        internal static void Orders(string path)
        {
            Write(path, "Sheet1", new[] { "Order", "Item" }, new[] { "4711", "10" });
        }
    }
}
