/*
 * Converts between Excel column letters, column numbers and cell addresses, checks whether a cell
 * or column reference fits a workbook's sheet limits, and turns a run-log DataTable into the
 * object array used for export. The limits depend only on the file name: a name ending in .xls
 * gets 256 columns and 65536 rows, and any other name gets 16384 columns and 1048576 rows. Column
 * letters are read as bijective base 26, where A=1, Z=26 and AA=27. The sheet-qualified
 * ColumnExists hands off to the plain overload, and GetRowNumberFromCell relies on
 * GetColumnNameFromCell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace ShuttleEngine.UtilityFiles
{
    public class ExcelUtils
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Accepts only letters followed by digits, such as AB12, and checks the column and row
        /// against the limits for the file type. Upper-casing runs before the try, so a null name
        /// throws to the caller; other failures, such as a row too large for a long, are logged and
        /// give false.
        /// </summary>
        public static bool CellExists(string pstrFieldname, string pstrFileName)
        {
            int columnNumber = 0;
            int rowStart = 0;
            int letterCount = 0;
            pstrFieldname = pstrFieldname.ToUpper();
            try
            {
                if (string.IsNullOrEmpty(pstrFieldname))
                {
                    return false;
                }
                // Scans right to left so each letter's place value is 26 raised to the number of
                // letters already seen. Trace for AB12: '2' then '1' set rowStart to 3 then 2, 'B'
                // adds 2, 'A' adds 1*26, giving column 28 and row 12.
                for (int index = pstrFieldname.Length - 1; index >= 0; index--)
                {
                    char current = pstrFieldname[index];
                    bool isLetter = current >= 'A' && current <= 'Z';
                    bool isDigit = current >= '0' && current <= '9';
                    if (!isLetter && !isDigit)
                    {
                        return false;
                    }
                    if (isDigit)
                    {
                        // Reading right to left, a digit seen after a letter means a digit sits to
                        // the left of a letter, as in A1B, so the address is rejected.
                        if (letterCount > 0)
                        {
                            return false;
                        }
                        rowStart = index;
                    }
                    else
                    {
                        columnNumber += Convert.ToInt32((current - 64) * Math.Pow(26d, letterCount));
                        letterCount++;
                    }
                }
                // rowStart stays 0 when there are no digits, and columnNumber stays 0 when there
                // are no letters; either case is not a letters-then-digits address.
                if (rowStart == 0 || columnNumber == 0)
                {
                    return false;
                }
                long rowNumber = Convert.ToInt64(pstrFieldname.Substring(rowStart));
                if (pstrFileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                {
                    // Row 0, as in A0, fails the rowNumber > 0 test and falls through to false.
                    if (columnNumber <= 256 && columnNumber > 0 && rowNumber <= 65536L && rowNumber > 0L)
                    {
                        return true;
                    }
                }
                else if (columnNumber <= 16384 && columnNumber > 0 && rowNumber <= 1048576L && rowNumber > 0L)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// Expects sheet:column, such as Sheet1:AB; any other number of colons gives false. The
        /// sheet part must match one of the given names ignoring case, and then the column part is
        /// checked by the two-argument overload. A null name or a null list throws inside the try
        /// and gives false.
        /// </summary>
        public static bool ColumnExists(string pstrFieldname, string pstrFileName, List<string> pXLSheetNames)
        {
            bool exists = false;
            string sheetName = string.Empty;
            string columnName = string.Empty;
            string separator = ":";
            try
            {
                string[] parts = pstrFieldname.Split(separator.ToCharArray());
                if (parts != null && parts.Length == 2)
                {
                    sheetName = parts[0];
                    columnName = parts[1];
                    IEnumerable<string> matchingSheets = pXLSheetNames.Where(name => name.Equals(sheetName, StringComparison.InvariantCultureIgnoreCase));
                    if (matchingSheets.Count() > 0)
                    {
                        exists = ColumnExists(columnName, pstrFileName);
                    }
                }
                else
                {
                    exists = false;
                }
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
                exists = false;
            }
            return exists;
        }

        /// <summary>
        /// Accepts letters only; any other character, digits included, gives false. Example: XFD is
        /// 24*676 + 6*26 + 4 = 16384, the last column allowed for a non-.xls file, while IV = 9*26
        /// + 22 = 256 is the last for .xls. A name long enough to overflow Convert.ToInt32 is
        /// caught and gives false.
        /// </summary>
        public static bool ColumnExists(string pstrFieldname, string pstrFileName)
        {
            int columnNumber = 0;
            int position = 0;
            pstrFieldname = pstrFieldname.ToUpper();
            try
            {
                if (string.IsNullOrEmpty(pstrFieldname))
                {
                    return false;
                }
                for (int index = pstrFieldname.Length - 1; index >= 0; index--)
                {
                    if (pstrFieldname[index] < 'A' || pstrFieldname[index] > 'Z')
                    {
                        return false;
                    }
                    columnNumber += Convert.ToInt32((pstrFieldname[index] - 64) * Math.Pow(26d, position));
                    position++;
                }
                if (pstrFileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                {
                    if (columnNumber <= 256)
                    {
                        return true;
                    }
                }
                else if (columnNumber <= 16384)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// Builds the letters from the right; subtracting 1 before each step turns bijective base
        /// 26 into ordinary base 26. Trace for 28: 27 % 26 = 1 gives B and 27 / 26 = 1; then 0
        /// gives A, so the result is AB. Zero or a negative number gives an empty string.
        /// </summary>
        public static string GetColumnNameForSSG(short intCol)
        {
            string columnName = string.Empty;
            for (int remaining = Convert.ToInt32(intCol); remaining > 0; remaining /= 26)
            {
                remaining--;
                columnName = string.Concat(Convert.ToChar(65 + remaining % 26), columnName);
            }
            return columnName;
        }

        /// <summary>
        /// Returns the column number for one to three letters, or -1 for other lengths, any
        /// non-letter, or a result above 16384. Empty or blank input passes the regex test but
        /// matches no case, so it also gives -1.
        /// </summary>
        public static int GetColumnNumberForSSG(string strMappedColumn)
        {
            objLog.Debug("Getting integer number of Excel column");
            char firstChar = ' ';
            char secondChar = ' ';
            char thirdChar = ' ';
            int columnNumber = -1;
            // length comes from the trimmed text, the same text the switch reads, so surrounding
            // spaces do not affect the result.
            int length = strMappedColumn.Trim().Length;
            strMappedColumn = strMappedColumn.Trim().ToUpperInvariant();
            Regex nonLetters = new Regex("[^A-Z]");
            if (!nonLetters.IsMatch(strMappedColumn))
            {
                switch (length)
                {
                    case 1:
                        firstChar = Convert.ToChar(strMappedColumn.Substring(0, 1));
                        columnNumber = (short)(firstChar - 64);
                        break;
                    case 2:
                        firstChar = Convert.ToChar(strMappedColumn.Substring(0, 1));
                        secondChar = Convert.ToChar(strMappedColumn.Substring(1, 1));
                        columnNumber = (short)(firstChar - 64);
                        columnNumber = (short)(columnNumber * 26 + (secondChar - 64));
                        break;
                    case 3:
                        firstChar = Convert.ToChar(strMappedColumn.Substring(0, 1));
                        secondChar = Convert.ToChar(strMappedColumn.Substring(1, 1));
                        thirdChar = Convert.ToChar(strMappedColumn.Substring(2, 1));
                        columnNumber = firstChar - 64;
                        columnNumber = columnNumber * 26 + (secondChar - 64);
                        columnNumber = columnNumber * 26 + (thirdChar - 64);
                        break;
                }
            }
            // Three letters reach as far as ZZZ = 18278, so any value beyond XFD (16384) is turned
            // back into -1.
            if (columnNumber != -1 && columnNumber > 16384)
            {
                columnNumber = -1;
            }
            objLog.Debug("Getting integer number of Excel column : Success");
            return columnNumber;
        }

        /// <summary>
        /// Fills the caller's array row by row with 17 columns in a fixed order and returns that
        /// same array, which must already have at least as many rows as the table and 17 columns.
        /// Source columns are found by caption: a caption that is absent leaves its index at 0, so
        /// that output column repeats the table's first column, and when captions repeat, the last
        /// match wins.
        /// </summary>
        public static object[,] GetDataToExport(DataTable pdtExport, ref object[,] astrLogToExport)
        {
            objLog.Debug("Returns a 2-D array that needs to be Exported to Excel file");
            int shuttleFileIndex = 0;
            int modeIndex = 0;
            int dataFileIndex = 0;
            int uploadDateIndex = 0;
            int systemIndex = 0;
            int userIndex = 0;
            int clientIndex = 0;
            int recordsIndex = 0;
            int errorsIndex = 0;
            int runReasonIndex = 0;
            int manualUploadTimeIndex = 0;
            int txUploadTimeIndex = 0;
            int timeSavedPerRecordIndex = 0;
            int timeSavedTotalIndex = 0;
            int runFailReasonIndex = 0;
            int sapTcodeIndex = 0;
            int runTimeIndex = 0;
            int columnCount = pdtExport.Columns.Count;
            int rowCount = pdtExport.Rows.Count;
            string caption = string.Empty;
            objLog.Debug("Iterating through each column, based on column caption setting parameters");
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                caption = pdtExport.Columns[columnIndex].Caption;
                if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_SHUTTLEfile)
                {
                    shuttleFileIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_Mode)
                {
                    modeIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_Datafile)
                {
                    dataFileIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_UploadDate)
                {
                    uploadDateIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_System)
                {
                    systemIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_User)
                {
                    userIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_Client)
                {
                    clientIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_Records)
                {
                    recordsIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_Errors)
                {
                    errorsIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_RunReason)
                {
                    runReasonIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_ManualUploadTime)
                {
                    manualUploadTimeIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_TxUploadTime)
                {
                    txUploadTimeIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_TimeSavedPerRecord)
                {
                    timeSavedPerRecordIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_TimeSavedTotal)
                {
                    timeSavedTotalIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_RunFailReason)
                {
                    runFailReasonIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_SAPTcode)
                {
                    sapTcodeIndex = columnIndex;
                }
                else if (caption == ShuttleEngine.Resource.ShuttleResource.IDG_RunTime)
                {
                    runTimeIndex = columnIndex;
                }
            }
            DataRow row = null;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                row = pdtExport.Rows[rowIndex];
                // The " @@@ " separator in the file column is shown as " - " in the export.
                if (row.ItemArray[shuttleFileIndex].ToString().Contains(" @@@ "))
                {
                    astrLogToExport[rowIndex, 0] = row.ItemArray[shuttleFileIndex].ToString().Replace(" @@@ ", " - ");
                }
                else
                {
                    astrLogToExport[rowIndex, 0] = row.ItemArray[shuttleFileIndex].ToString();
                }
                astrLogToExport[rowIndex, 1] = row.ItemArray[modeIndex].ToString();
                astrLogToExport[rowIndex, 2] = row.ItemArray[dataFileIndex].ToString();
                // A leading apostrophe makes Excel keep the upload date and the client as text
                // instead of converting them.
                astrLogToExport[rowIndex, 3] = "'" + row.ItemArray[uploadDateIndex].ToString();
                astrLogToExport[rowIndex, 4] = row.ItemArray[systemIndex].ToString();
                astrLogToExport[rowIndex, 5] = row.ItemArray[userIndex].ToString();
                astrLogToExport[rowIndex, 6] = "'" + row.ItemArray[clientIndex].ToString();
                astrLogToExport[rowIndex, 7] = row.ItemArray[recordsIndex].ToString();
                astrLogToExport[rowIndex, 8] = row.ItemArray[errorsIndex].ToString();
                astrLogToExport[rowIndex, 9] = row.ItemArray[runReasonIndex].ToString();
                // Durations are exported as seconds, so 00:01:30 becomes 90. An empty or
                // unparsable value here makes TimeSpan.Parse throw FormatException, which is not
                // caught.
                astrLogToExport[rowIndex, 10] = TimeSpan.Parse(row.ItemArray[manualUploadTimeIndex].ToString()).TotalSeconds;
                astrLogToExport[rowIndex, 11] = TimeSpan.Parse(row.ItemArray[txUploadTimeIndex].ToString()).TotalSeconds;
                astrLogToExport[rowIndex, 12] = TimeSpan.Parse(row.ItemArray[timeSavedPerRecordIndex].ToString()).TotalSeconds;
                astrLogToExport[rowIndex, 13] = TimeSpan.Parse(row.ItemArray[timeSavedTotalIndex].ToString()).TotalSeconds;
                astrLogToExport[rowIndex, 14] = row.ItemArray[runFailReasonIndex].ToString();
                astrLogToExport[rowIndex, 15] = row.ItemArray[sapTcodeIndex].ToString();
                // DBNull prints as an empty string, so a missing run time exports as an empty cell
                // instead of reaching TimeSpan.Parse.
                if (row.ItemArray[runTimeIndex] != null && !string.IsNullOrEmpty(row.ItemArray[runTimeIndex].ToString()))
                {
                    astrLogToExport[rowIndex, 16] = TimeSpan.Parse(row.ItemArray[runTimeIndex].ToString()).TotalSeconds;
                }
                else
                {
                    astrLogToExport[rowIndex, 16] = string.Empty;
                }
            }
            objLog.Debug("Returns a 2-D array that needs to be Exported to Excel file : Success");
            return astrLogToExport;
        }

        /// <summary>
        /// Hours come from TotalHours, so they do not wrap at a day: 1 day 1:02:03.045 gives
        /// 25:02:03.45. Milliseconds are not zero-padded.
        /// </summary>
        public static string FormatDisplayTime(TimeSpan tsTime)
        {
            objLog.Debug("Displaying Time in HH:MM:SS");
            int hours = Convert.ToInt32(Math.Truncate(tsTime.TotalHours));
            return hours.ToString("00") + ":" + tsTime.Minutes.ToString("00") + ":" + tsTime.Seconds.ToString("00") + "." + tsTime.Milliseconds.ToString();
        }

        /// <summary>
        /// Covers columns 1 to 256 only; zero, negative or larger values give an empty string. The
        /// argument is passed by ref but never changed.
        /// </summary>
        public static string GetColumnName(ref short pshtColumnIndex)
        {
            objLog.Debug("Getting string name of Excel column");
            short firstCode = 0;
            short secondCode = 0;
            string columnName = string.Empty;
            if (pshtColumnIndex <= 0)
            {
                columnName = string.Empty;
            }
            else if (pshtColumnIndex <= 26)
            {
                firstCode = Convert.ToInt16(pshtColumnIndex + 64);
                char letter = (char)firstCode;
                columnName = letter.ToString();
            }
            else if (pshtColumnIndex <= 256)
            {
                // For two letters the first is index / 26 and the second is index % 26. Example
                // 28: 28 / 26 = 1 gives A and 28 % 26 = 2 gives B, so the result is AB.
                firstCode = Convert.ToInt16(pshtColumnIndex / 26 + 64);
                secondCode = Convert.ToInt16(pshtColumnIndex % 26 + 64);
                // A multiple of 26 leaves remainder 0, so the name must end in Z and borrow one
                // from the first letter: 52 gives AZ, and 26*9 + 22 = 256 still gives IV through
                // the normal path.
                if (pshtColumnIndex % 26 == 0)
                {
                    firstCode--;
                    secondCode = 90;
                }
                char firstLetter = (char)firstCode;
                columnName = string.Concat(firstLetter.ToString(), ((char)secondCode).ToString());
            }
            objLog.Debug("Getting string name of Excel column : Success");
            return columnName;
        }

        /// <summary>
        /// Returns the run of A-Z letters at the start of the upper-cased address, such as AB for
        /// ab12, or an empty string when the address starts with anything else.
        /// </summary>
        public static string GetColumnNameFromCell(string pstrCellAdress)
        {
            objLog.Debug("Getting string name of Excel column");
            pstrCellAdress = pstrCellAdress.ToUpperInvariant();
            short letterCount = 0;
            string columnName = string.Empty;
            for (; letterCount < pstrCellAdress.Length; letterCount++)
            {
                if (pstrCellAdress[letterCount] < 'A' || pstrCellAdress[letterCount] > 'Z')
                {
                    break;
                }
            }
            if (letterCount > 0)
            {
                columnName = pstrCellAdress.Substring(0, letterCount);
            }
            return columnName;
        }

        /// <summary>
        /// Returns -1 when the address has no leading letters. Otherwise the column letters are
        /// removed and the rest is parsed; TryParse leaves 0 when parsing fails, so A alone gives 0
        /// while B7 gives 7.
        /// </summary>
        public static long GetRowNumberFromCell(string pstrCellAdress)
        {
            pstrCellAdress = pstrCellAdress.ToUpperInvariant();
            long rowNumber = -1L;
            string columnName = GetColumnNameFromCell(pstrCellAdress);
            if (!string.IsNullOrEmpty(columnName))
            {
                pstrCellAdress = pstrCellAdress.Replace(columnName, string.Empty);
                long.TryParse(pstrCellAdress, out rowNumber);
            }
            return rowNumber;
        }

        /// <summary>
        /// Works like GetColumnNumberForSSG but is limited to one or two letters and to the .xls
        /// limit of 256: IV gives 256, IW gives 257 and so -1, and any three-letter name gives -1.
        /// </summary>
        public static short GetColumnNumber(string colCharIndex)
        {
            objLog.Debug("Getting integer number of Excel column");
            char firstChar = ' ';
            char secondChar = ' ';
            short columnNumber = -1;
            int length = colCharIndex.Trim().Length;
            colCharIndex = colCharIndex.Trim().ToUpperInvariant();
            Regex nonLetters = new Regex("[^A-Z]");
            if (!nonLetters.IsMatch(colCharIndex))
            {
                switch (length)
                {
                    case 1:
                        firstChar = Convert.ToChar(colCharIndex.Substring(0, 1));
                        columnNumber = (short)(firstChar - 64);
                        break;
                    case 2:
                        firstChar = Convert.ToChar(colCharIndex.Substring(0, 1));
                        secondChar = Convert.ToChar(colCharIndex.Substring(1, 1));
                        columnNumber = (short)(firstChar - 64);
                        columnNumber = (short)(columnNumber * 26 + (secondChar - 64));
                        break;
                }
            }
            if (columnNumber != -1 && columnNumber > 256)
            {
                columnNumber = -1;
            }
            objLog.Debug("Getting integer number of Excel column : Success");
            return columnNumber;
        }
    }
}
