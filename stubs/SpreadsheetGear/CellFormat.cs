// Stand-in helper for SpreadsheetGear's colours: reads and sets fill and font colours on NPOI styles
// (RGB colours in .xlsx, the workbook's palette in .xls) and copies formatting between formats.
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using HSSFColor = NPOI.HSSF.Util.HSSFColor;
using NFont = NPOI.SS.UserModel.IFont;

namespace SpreadsheetGear
{
    internal static class CellFormat
    {
        internal static Color GetFillColor(Workbook book, ICellStyle style)
        {
            if (style.FillPattern == FillPattern.NoFill)
                return Color.FromArgb(0);
            XSSFCellStyle xlsx = style as XSSFCellStyle;
            if (xlsx != null)
                return FromRgb(xlsx.FillForegroundXSSFColor == null ? null : xlsx.FillForegroundXSSFColor.RGB);
            return FromPalette(book, style.FillForegroundColor);
        }

        internal static void SetFillColor(Workbook book, ICellStyle style, Color color)
        {
            if (color.IsEmpty)
            {
                style.FillPattern = FillPattern.NoFill;
                return;
            }
            XSSFCellStyle xlsx = style as XSSFCellStyle;
            if (xlsx != null)
                xlsx.SetFillForegroundColor(new XSSFColor(new[] { color.R, color.G, color.B }));
            else
                style.FillForegroundColor = PaletteIndex(book, color);
            style.FillPattern = FillPattern.SolidForeground;
        }

        internal static Color GetFontColor(Workbook book, NFont font)
        {
            XSSFFont xlsx = font as XSSFFont;
            if (xlsx != null)
                return xlsx.GetXSSFColor() == null ? Color.FromArgb(0) : FromRgb(xlsx.GetXSSFColor().RGB);
            return font.Color == HSSFColor.COLOR_NORMAL ? Color.FromArgb(0) : FromPalette(book, font.Color);
        }

        internal static void SetFontColor(Workbook book, NFont font, Color color)
        {
            XSSFFont xlsx = font as XSSFFont;
            if (xlsx != null)
                xlsx.SetColor(new XSSFColor(new[] { color.R, color.G, color.B }));
            else
                font.Color = color.IsEmpty ? HSSFColor.COLOR_NORMAL : PaletteIndex(book, color);
        }

        /// <summary>Copies the formatting the engine sets (alignment, wrap, borders, lock, fill, font) to a cell of another workbook.</summary>
        internal static void Copy(Workbook fromBook, ICell from, Workbook toBook, ICell to)
        {
            ICellStyle style = from.CellStyle;
            ICellStyle result = toBook.Book.GetCellStyleAt(0);
            NFont font = style.GetFont(fromBook.Book);
            NFont toFont = toBook.Book.GetFontAt(result.FontIndex);
            Color fontColor = GetFontColor(fromBook, font);
            toFont = toBook.DeriveFont(toFont, "copy=" + font.IsBold + font.FontHeight + font.FontName + font.IsItalic + fontColor.ToArgb(), f =>
            {
                f.IsBold = font.IsBold;
                f.IsItalic = font.IsItalic;
                f.FontHeight = font.FontHeight;
                f.FontName = font.FontName;
                if (!fontColor.IsEmpty)
                    SetFontColor(toBook, f, fontColor);
            });
            Color fill = GetFillColor(fromBook, style);
            string format = style.GetDataFormatString();
            string key = "copy=" + style.Alignment + style.VerticalAlignment + style.WrapText + style.BorderTop + style.IsLocked + fill.ToArgb() + toFont.Index + format;
            to.CellStyle = toBook.DeriveStyle(result, key, s =>
            {
                s.Alignment = style.Alignment;
                s.VerticalAlignment = style.VerticalAlignment;
                s.WrapText = style.WrapText;
                s.BorderTop = s.BorderBottom = s.BorderLeft = s.BorderRight = style.BorderTop;
                s.IsLocked = style.IsLocked;
                SetFillColor(toBook, s, fill);
                s.SetFont(toFont);
                s.DataFormat = toBook.Book.CreateDataFormat().GetFormat(format);
            });
        }

        private static Color FromRgb(byte[] rgb)
        {
            return rgb == null || rgb.Length < 3 ? Color.FromArgb(0) : Color.FromArgb(rgb[rgb.Length - 3], rgb[rgb.Length - 2], rgb[rgb.Length - 1]);
        }

        private static Color FromPalette(Workbook book, short index)
        {
            HSSFColor color = ((HSSFWorkbook)book.Book).GetCustomPalette().GetColor(index);
            return color == null ? Color.FromArgb(0) : FromRgb(color.GetTriplet());
        }

        /// <summary>The palette entry of exactly that colour, added to the .xls palette if missing (the nearest one once the palette is full).</summary>
        private static short PaletteIndex(Workbook book, Color color)
        {
            HSSFPalette palette = ((HSSFWorkbook)book.Book).GetCustomPalette();
            HSSFColor found = palette.FindColor(color.R, color.G, color.B);
            if (found == null)
            {
                try
                {
                    found = palette.AddColor(color.R, color.G, color.B);
                }
                catch (System.Exception)
                {
                    found = palette.FindSimilarColor(color.R, color.G, color.B);
                }
            }
            return found.Indexed;
        }
    }
}
