// Stand-in for SpreadsheetGear's WinForms WorkbookView: a control that draws the active worksheet of
// its workbook as a grid (column letters, row numbers, cell text and fill colours).
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
    /// <summary>
    /// Paints the workbook's active sheet as a read-only grid. The grid has a header row of column
    /// letters, a header column of 1-based row numbers, and each cell's displayed text. A cell is
    /// filled only when its fill colour has non-zero alpha. Column pixel width is the NPOI width
    /// (in 1/256 of a character) times 7/256, with at least 8 pixels. Rows are a fixed 20 pixels.
    /// Painting stops at the control's edge, and changing the workbook or sheet drops the
    /// selection.
    /// </summary>
    public class WorkbookView : Control
    {
        private const int HeaderWidth = 40;
        private const int RowHeightPixels = 20;
        private readonly object viewLock = new object();
        private IWorkbook activeWorkbook;
        private IRange rangeSelection;

        /// <summary>Starts with a new workbook of one sheet, Sheet1.</summary>
        public WorkbookView()
        {
            DoubleBuffered = true;
            BackColor = System.Drawing.Color.White;
            activeWorkbook = Factory.GetWorkbookSet().Workbooks.Add();
        }

        /// <summary>Whether the user may edit cells through the view; the view shows cells read-only.</summary>
        public bool AllowEditCommands { get; set; }

        public IWorkbook ActiveWorkbook
        {
            get { return activeWorkbook; }
            set
            {
                activeWorkbook = value;
                rangeSelection = null;
                Invalidate();
            }
        }

        /// <summary>The shown sheet; setting a sheet of another workbook shows that workbook.</summary>
        public IWorksheet ActiveWorksheet
        {
            get { return activeWorkbook.ActiveWorksheet; }
            set
            {
                activeWorkbook = value.Workbook;
                ((Worksheet)value).Owner.Activate(((Worksheet)value).Index);
                rangeSelection = null;
                Invalidate();
            }
        }

        /// <summary>The selected cells; setting them shows their sheet.</summary>
        public IRange RangeSelection
        {
            get { return rangeSelection ?? ActiveWorksheet.Cells[0, 0]; }
            set
            {
                ActiveWorksheet = value.Worksheet;
                rangeSelection = value;
                Invalidate();
            }
        }

        /// <summary>Takes the view's lock, as a caller must before changing its workbook from code.</summary>
        public void GetLock() { Monitor.Enter(viewLock); }

        public void ReleaseLock()
        {
            Monitor.Exit(viewLock);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Worksheet sheet = activeWorkbook == null ? null : (Worksheet)activeWorkbook.ActiveWorksheet;
            if (sheet == null)
                return;
            Graphics g = e.Graphics;
            using (Pen grid = new Pen(System.Drawing.Color.LightGray))
            using (SolidBrush header = new SolidBrush(SystemColors.Control))
            {
                int x = HeaderWidth;
                for (int column = 0; x < Width && column <= sheet.LastColumn; column++)
                {
                    int width = Math.Max(8, (int)(sheet.Sheet.GetColumnWidth(column) * 7 / 256));
                    Rectangle title = new Rectangle(x, 0, width, RowHeightPixels);
                    g.FillRectangle(header, title);
                    g.DrawRectangle(grid, title);
                    TextRenderer.DrawText(g, Range.ColumnName(column), Font, title, ForeColor);
                    int y = RowHeightPixels;
                    for (int row = 0; y < Height && row <= sheet.LastRow; row++)
                    {
                        Rectangle cell = new Rectangle(x, y, width, RowHeightPixels);
                        IRange range = sheet.Cells[row, column];
                        SpreadsheetGear.Color fill = range.Interior.Color;
                        if ((fill.ToArgb() >> 24) != 0)
                            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(fill.R, fill.G, fill.B)))
                                g.FillRectangle(brush, cell);
                        g.DrawRectangle(grid, cell);
                        TextRenderer.DrawText(g, range.Text, Font, cell, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                        y += RowHeightPixels;
                    }
                    x += width;
                }
                int rowTop = RowHeightPixels;
                for (int row = 0; rowTop < Height && row <= sheet.LastRow; row++)
                {
                    Rectangle title = new Rectangle(0, rowTop, HeaderWidth, RowHeightPixels);
                    g.FillRectangle(header, title);
                    g.DrawRectangle(grid, title);
                    TextRenderer.DrawText(g, (row + 1).ToString(), Font, title, ForeColor);
                    rowTop += RowHeightPixels;
                }
            }
        }
    }
}
