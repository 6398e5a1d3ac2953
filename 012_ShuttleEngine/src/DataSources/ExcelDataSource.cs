/*
 * Reads a spreadsheet one row at a time into a DataTable row for a script run, using shared state
 * in mrows (current, end and header rows, blank-row count) and _sheetTracker (active sheet, join
 * key, saved sheet positions). GetNextRow picks the path: cell-based mappings go to the
 * GetNextRowCellBased readers, error and not-posted reruns go to GetNextErrRow and
 * GetNextRepostableRow, and other rows are read column by column through Read. A blank row makes
 * the reader call itself for the next row until the configured blank-row threshold is reached.
 * SetRanges and InitRowNumbers step through the row ranges to run. Do-while loops save and restore
 * header rows and sheet positions through stacks. At this level, cell access members such as Read,
 * ReadCell, SetCurrentXLSheet, FindRowNumber and HasFormula return empty or default values, so
 * real cell values come only from overrides of these members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.Resource;
using static ShuttleEngine.ShuttleFile.TxScript;
using ShuttleEngine.UtilityFiles;

using log4net;

using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

namespace ShuttleEngine.DataSources
{
    /// <summary>
    /// Row-reading base for spreadsheet sources. Every reader raises mrows.CurrentRow before it
    /// reads a row. A reader that only peeks at the next row lowers CurrentRow again before it
    /// hands off, so the next reader's own increment lands on that same row.
    /// </summary>
    public class ExcelDataSource : DataSource
    {
        /// <summary>
        /// Records which action opened the workbook. mOpeningXLFrom holds the value and starts at
        /// None.
        /// </summary>
        public enum OpeningXLFrom
        {
            None,
            Run,
            Preview,
            LaunchApplication,
            Publish_ralneDor
        }

        /// <summary>
        /// Passed to AddExtension to say what kind of file name the extension is for.
        /// </summary>
        public enum FileType
        {
            Workbook,
            Template,
            TemplateOrWorkBook
        }

        /// <summary>
        /// Marker at the start of a column name for a fixed value that is never read from the
        /// sheet. BAPI readers count such columns as empty and skip them. In multi-sheet reads such
        /// names are not split at ':'. GetNextRowForBapi treats a table made only of such columns
        /// as a token-only table.
        /// </summary>
        protected const string FixedValue = "<#FIXED#>";

        protected static readonly ILog objLog =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Row position saved and restored by GetNextRowForBapi. For RunOnErrors, that method sets
        /// CurrentRow to this value before it returns.
        /// </summary>
        protected long mlngLastRow = -1;
        /// <summary>
        /// RowsTracker is a struct held in a field, so statements such as mrows.CurrentRow++ change
        /// the field in place. Copying mrows into a local and changing the copy would leave the
        /// tracker unchanged. StkDoHeaderRows is null in a default struct and must be assigned
        /// before the push, pop and peek methods run.
        /// </summary>
        protected RowsTracker mrows;
        protected bool mReadonly;
        /// <summary>
        /// Index of the row in rangeArray that is being read. It is -1 before the first
        /// InitRowNumbers call, which raises it to 0.
        /// </summary>
        protected int mintRngCounter = -1;
        /// <summary>
        /// Highest row recorded by PushDoHeaderRow. SetCurrentRowForLoop moves CurrentRow forward
        /// to this row so that rows already consumed inside a loop are not read again.
        /// </summary>
        protected long mlngRowTobeProcessed = -1;

        /// <summary>
        /// Result of the most recent row read. It is shared by the recursive readers: each sets it
        /// and returns it, and GetNextRowForBapi reads it after a nested call.
        /// </summary>
        protected bool mblnValue;
        /// <summary>
        /// True while a do-while reader calls a plain reader. It stops that reader from counting
        /// blank rows and from recursing past a blank row.
        /// </summary>
        protected bool mblnDoWhile;
        /// <summary>
        /// When set, GetNextErrRow stops at the first row that is not an error row instead of
        /// searching further.
        /// </summary>
        protected bool mblnStopRun;
        protected bool mblnWriteLog4DoWhile;
        protected OpeningXLFrom mOpeningXLFrom = OpeningXLFrom.None;
        /// <summary>
        /// Number of line-item columns found in a cell-based row. GetNextRowCellBased and
        /// GetNextRowCellBasedBapi reset it on each call. GetNextRowCellBasedForBapi adds to it
        /// only until mblnLineItemCounted is set.
        /// </summary>
        protected int mintLineItemCount;
        protected int mintReadFromSAPCount;
        /// <summary>
        /// Once true, GetNextRowCellBasedForBapi stops adding to mintLineItemCount, so the
        /// line-item total is counted from the first row it reads.
        /// </summary>
        protected bool mblnLineItemCounted;
        /// <summary>
        /// Last row for cell-based do-while reads, set from the do-while's EndRowXL. A value of 0
        /// means the cell-based readers apply no end-row limit.
        /// </summary>
        protected long mlngEndRow;

        protected MultiSheetTracker _sheetTracker;
        /// <summary>
        /// Set through IsMultipleSheet. When true, mapped column names have the form sheet:address,
        /// and a leading '!' on the sheet part is moved onto the address part.
        /// </summary>
        protected bool _isMultipleSheet;
        protected string _currentWorkingSheet = string.Empty;
        /// <summary>
        /// Sheet named by the do-while id check. Readers move on to the next row range only while
        /// the current sheet is this sheet.
        /// </summary>
        protected string _masterSheet = string.Empty;

        public override event ExcelInEditingMode ExcelEditingMode;

        public override event WriteHeadersHandler WriteHeaders;

        public override event WriteHeadersInvalidMappingHandler WriteHeadersInvalidMappingHandler;

        public ExcelDataSource()
        {
            // Each event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot turn into a null invocation.
            var handler = WriteHeaders;
            if (handler != null) handler(this, null);

            var handler2 = WriteHeadersInvalidMappingHandler;
            if (handler2 != null) handler2(this, null);

            var handler1 = ExcelEditingMode;
            if (handler1 != null) handler1(null);

        }

        public ExcelDataSource(ref string pstrTxnFilename)
            : this()
        {
            // The file name is received by ref, but this constructor only copies it into
            // TxrFilename and never assigns it back.
            TxrFilename = pstrTxnFilename;
        }

        /// <summary>
        ///     Rows are marked by colour (error mark type 0) rather than by prefix text only.
        /// </summary>
        public bool XLFormatingEnabled()
        {
            return mshtErrMarkType == 0;
        }

        #region abstract overrise or implment

        public override bool Readonly
        {
            get { return mReadonly; }
            set { mReadonly = value; }
        }

        /// <summary>
        /// No sheet list is available at this level.
        /// </summary>
        public override List<string> XLSheetNames => null;

        public override bool IsMultipleSheet
        {
            set { _isMultipleSheet = value; }
        }

        public override bool ExcelVisible { get; set; }

        /// <summary>
        /// Called with true for a blank row and false for a filled one. A filled row resets the
        /// blank count and returns true. A blank row returns true once the count already stands at
        /// threshold minus one; otherwise it adds one and returns false. With a threshold of 3, the
        /// first two blank rows return false and the third returns true, and the count is not
        /// raised on that third call.
        /// </summary>
        public override bool EmptyThresholdLimitReached(bool blnValue)
        {
            if (blnValue)
            {
                if (mrows.EmptyRowsCount ==
                    ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold - 1)
                    return true;
                mrows.EmptyRowsCount++;
                return false;
            }

            mrows.EmptyRowsCount = 0;
            return true;
        }

        /// <summary>
        /// Decides whether currentrow still belongs to a loop category, using whichever loop
        /// description is filled in. Each branch returns false once currentrow is past
        /// mrows.EndRow.
        /// </summary>
        public override bool GetLoopInfoforCategory(string strLoopHeaderInfo, string strLoopIngRows,
            string multiLoopInfo, ref int currentrow, string strJoinKeyHeaderRow,
            int maxDownloadCountForXML, string xmlLoopInfo)
        {
            string[] loopVal = strLoopHeaderInfo.Split(',');

            if (string.IsNullOrEmpty(multiLoopInfo))
            {
                // Form with three comma-separated parts. The second part is a column and the third
                // is the value that marks the loop. For "x,B,Q" at row 5, the method returns
                // whether cell B5 reads "Q", ignoring case.
                if (loopVal.Length == 3)
                {
                    string s = loopVal[1] + currentrow;
                    if (currentrow > mrows.EndRow)
                        return false;
                    else
                        return Read(s).Equals(loopVal[2], StringComparison.InvariantCultureIgnoreCase);
                }
                else if (strLoopIngRows.Length > 0)
                {
                    long i = -1;
                    // The looping-rows text is split at ':'. When the part after the colon parses
                    // to a non-zero number, rows strictly below that number belong to the loop.
                    // Failed parsing leaves i at 0 and leads to the value-compare branch.
                    Int64.TryParse(strLoopIngRows.Split(':')[1].ToString(), out i);
                    if (i != 0)
                    {
                        if (currentrow > mrows.EndRow)
                            return false;
                        else
                            return currentrow < Convert.ToInt64(strLoopIngRows.Split(':')[1]);
                    }
                    else
                    {
                        // The first 9 characters of the part before the colon are dropped, and the
                        // rest is used as the column. The cell at that column and currentrow must
                        // equal the text after the colon, ignoring case.
                        string s = strLoopIngRows.Split(':')[0].ToString().Substring(9) + currentrow;
                        if (currentrow > mrows.EndRow)
                            return false;
                        else
                            return Read(s).Equals(strLoopIngRows.Split(':')[1].ToString(), StringComparison.InvariantCultureIgnoreCase);
                    }
                }
            }
            else
            {
                // Multi-sheet loop: the loop text is parsed into a DoWhileCmd. The row belongs to
                // the loop when that command's column at currentrow holds the join key passed in
                // strJoinKeyHeaderRow.
                DoWhileCmd doWhileCmd = new DoWhileCmd();

                doWhileCmd.Parse(multiLoopInfo, 0, 0);
                string s = Read(doWhileCmd.CurrentColumnName + currentrow);
                if (s.Equals(strJoinKeyHeaderRow, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        public override bool DatasourceExists()
        {
            objLog.Debug("Checking the datasource existence");
            // Web service runs skip the file check, and so do enterprise runs whose file is on the
            // server.
            if (ApplicationOptions.Instance.IsWebServiceCall)
                return true;
            bool blnDatasourceExists = true;
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp &&
                PathFunctions.IsServerFile(strFullFilename))
                return true;
            if (string.IsNullOrEmpty(strFullFilename))
            {
                blnDatasourceExists = false;
            }

            // The file must exist locally. A three-character path such as a drive root, or a path
            // with no file name part, is also rejected. An empty name fails the File.Exists test.
            if (!File.Exists(strFullFilename))
            {
                blnDatasourceExists = false;
            }
            else if (strFullFilename.Length == 3 || Path.GetFileName(strFullFilename).Length == 0)
            {
                blnDatasourceExists = false;
            }
            objLog.Debug("Checked the datasource existence.");
            return blnDatasourceExists;
        }

        public override bool FieldExists(string strFieldname, string strTableName)
        {
            objLog.Debug("Checking if column name is valid - A to IV  - 97 - 2003 format else A-XFD for 2007 format.");
            bool blnFound = false;
            // Cell-based mappings are checked as cell addresses and other mappings as column
            // names, both against the data source file.
            if (_mappingPatternType == MappingPatternType.CellBased)
                blnFound = ExcelUtils.CellExists(strFieldname, dataSourceName.Filename);
            else
                blnFound = ExcelUtils.ColumnExists(strFieldname, dataSourceName.Filename);
            objLog.Debug("Column or cell address Checked");
            return blnFound;
        }

        public override long GetCurrentRowNumber()
        {
            objLog.Debug("Getting current row position of datasource");
            return mrows.CurrentRow;
        }

        public override void WriteMappingHeaders(ArrayList pCommandList, string pstrFilename,
            string pstrSheet,
            bool pblnAddSheet, bool blnRalnedorOverwriteHeaders)
        {
            objLog.Debug("Write headers for Current Shuttlefile");
        }

        public override long GetHeaderRow()
        {
            objLog.Debug("Getting Header row");
            // A header row of 0 means none was recorded, and row 1 is reported instead.
            if (mrows.HeaderRow == 0)
                return 1;
            else
                return mrows.HeaderRow;
        }

        /// <summary>
        /// Fills Value on each document-upload field that is mapped to an upload-from-datasource
        /// column, reading from the current or header row.
        /// </summary>
        public void GetDocumentUploadRow(ShuttleFile.DocumentUploadObject pobjDocUpload, string pstrDoWhileIdCheck)
        {
            objLog.Debug("Entered GetDocumentUploadRow method.");
            string col = string.Empty;
            string sname = string.Empty;
            foreach (var field in pobjDocUpload.ObjectFields)
            {
                if (!String.IsNullOrEmpty(field.MappedColName) &&
                    field.MappingType == EnuMappingType.UPLOADFROMDS)
                {
                    // With a do-while check of the form "sheet@column" on a multi-sheet source,
                    // that sheet becomes the current and master sheet, and its join key is read
                    // before the fields are.
                    if (pstrDoWhileIdCheck.Length > 0 && _isMultipleSheet)
                    {
                        _sheetTracker.CurrentSheet = pstrDoWhileIdCheck.Split('@')[0];
                        _masterSheet = _sheetTracker.CurrentSheet;
                        SetCurrentXLSheet(_sheetTracker.CurrentSheet);
                        _sheetTracker.NextJoinKey = Read(pstrDoWhileIdCheck.Split('@')[1]);
                    }

                    if (_isMultipleSheet)
                    {
                        // Multi-sheet mapping "sheet:col" is split into its two parts. For
                        // "!S1:D", the '!' moves to the column part, giving sheet "S1" and column
                        // "!D".
                        col = field.MappedColName.Split(":".ToCharArray())[1];
                        sname = field.MappedColName.Split(":".ToCharArray())[0];
                        if (sname.StartsWith("!"))
                        {
                            col = "!" + col;
                            sname = sname.Substring(1);
                        }
                    }
                    else
                        col = field.MappedColName;

                    // Cell-based mappings get a row number appended. Inside a do-while the header
                    // row is used, so with column "C" and header row 4 the address is "C4".
                    // Otherwise the current row is used.
                    if (_mappingPatternType == MappingPatternType.CellBased)
                    {
                        if (pstrDoWhileIdCheck.Length > 0)
                            field.Value = Read(col + mrows.HeaderRow);
                        else
                            field.Value = Read(col + mrows.CurrentRow);
                    }
                    else
                    {
                        // Other mappings pass the mapped column as it stands.
                        field.Value = Read(col);
                    }
                }
            }
            objLog.Debug("Exiting from GetDocumentUploadRow method");
        }

        public override bool GetNextRow(ref DataTable pobjDataTable, RunType pRunType, string pstrDoWhileIdCheck,
            ArrayList parrMappedFields)
        {
            objLog.Debug("Reading next row from Row source");
            string tempCol = string.Empty;
            // Cell-based mappings read while _headerRow is set use the cell-based reader. The
            // do-while overload clears _headerRow so that its nested call stays on this
            // column-wise path.
            if (_mappingPatternType == MappingPatternType.CellBased && _headerRow)
                return GetNextRowCellBased(ref pobjDataTable, pRunType, pstrDoWhileIdCheck, parrMappedFields);
            objLog.Debug("Reading next row from Row source");

            #region Multisheet and multiscript and do while stuff

            // For reruns on a multi-sheet source with a do-while id, CurrentRow is raised by one
            // around the join-key read and then lowered again. The row position is therefore
            // unchanged when GetNextErrRow or GetNextRepostableRow takes over.
            if (pRunType == RunType.RunOnErrors || pRunType == RunType.RunNotPosted)
            {
                if (pstrDoWhileIdCheck.Length > 0 && _isMultipleSheet)
                {
                    mrows.CurrentRow++;
                    _sheetTracker.CurrentSheet = pstrDoWhileIdCheck.Split('@')[0];
                    SetCurrentXLSheet(_sheetTracker.CurrentSheet);
                    _sheetTracker.NextJoinKey = Read(pstrDoWhileIdCheck.Split('@')[1]);
                    mrows.CurrentRow--;
                }
            }
            if (pRunType == RunType.RunOnErrors)
            {
                return GetNextErrRow(pobjDataTable);
            }
            if (pRunType == RunType.RunNotPosted)
            {
                return GetNextRepostableRow(pobjDataTable);
            }

            #endregion //Multisheet and multiscript and do while stuff

            // Counts the columns that end up blank. When it equals the column count, the whole row
            // is treated as empty.
            int emptyfound = 0;
            DataRow objDataRow = pobjDataTable.NewRow();
            try
            {
                // At the end of the current range or the row limit, the reader moves on to the
                // next range. On a multi-sheet source this happens only while the master sheet is
                // active, so child-sheet loops do not consume ranges.
                if (mrows.CurrentRow >= mrows.MaxRowCount || mrows.CurrentRow >= mrows.EndRow)
                {
                    bool blnProceed = false;
                    if (!_isMultipleSheet)
                        blnProceed = true;
                    else if (_isMultipleSheet && _sheetTracker.CurrentSheet == _masterSheet)
                        blnProceed = true;

                    if (blnProceed)
                    {
                        // The counter has reached the last range. With 3 ranges the upper bound is
                        // 2: a counter of 2 stops the read because 2 > 1, while a counter of 1
                        // still advances to range 2.
                        if (mintRngCounter > RangeArray.GetUpperBound(0) - 1)
                        {
                            mblnValue = false; //No more usable rows
                            return false;
                        }
                        // InitRowNumbers sets CurrentRow one before the next range's start, so the
                        // increment that follows lands on the start row.
                        InitRowNumbers(false);
                    }
                }

                mrows.CurrentRow++;

                bool blnCheck = true;

                // The do-while check string has the form "a@b", and its meaning depends on the
                // source. On multi-sheet sources, a is the sheet name and b is the join-key
                // column. Otherwise a is the expected value and b is the ID column.
                if (pstrDoWhileIdCheck.Length > 0)
                {
                    if (_isMultipleSheet)
                    {
                        _sheetTracker.CurrentSheet = pstrDoWhileIdCheck.Split('@')[0];
                        _masterSheet = _sheetTracker.CurrentSheet;
                        SetCurrentXLSheet(_sheetTracker.CurrentSheet);
                        _sheetTracker.NextJoinKey = Read(pstrDoWhileIdCheck.Split('@')[1]);
                    }
                    else
                    {
                        // Single sheet: if the ID column on this row does not equal the expected
                        // value (compared after trimming, ignoring case), the row is not read and
                        // counts as fully empty.
                        var doWhileComparison = Read(pstrDoWhileIdCheck.Split('@')[1]).Trim();

                        if (!doWhileComparison.Equals(pstrDoWhileIdCheck.Split('@')[0],
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            blnCheck = false;
                        }
                    }
                }

                #region Multisheet stuff logic and get data for downloaded file

                var totalColumns = pobjDataTable.Columns.Count;
                // IfonWholeScript forces the columns to be read even when the do-while check
                // failed.
                if (blnCheck || IfonWholeScript)
                {
                    for (var index = 0; index < totalColumns; index++)
                    {
                        var shtName = string.Empty;
                        // Multi-sheet column names "sheet:address" are split. The address goes to
                        // shtName and the sheet to tempCol, with any leading '!' moved from the
                        // sheet part to the address part.
                        if (_isMultipleSheet && !pobjDataTable.Columns[index].ColumnName.StartsWith(FixedValue))
                        {
                            shtName = pobjDataTable.Columns[index].ColumnName.Split(":".ToCharArray())[1];
                            tempCol = pobjDataTable.Columns[index].ColumnName.Split(":".ToCharArray())[0];
                            if (tempCol.StartsWith("!"))
                            {
                                shtName = "!" + shtName;
                                tempCol = tempCol.Substring(1);
                            }
                        }
                        else
                        {
                            shtName = pobjDataTable.Columns[index].ColumnName;
                        }

                        //checking if it is bapi with multisheet
                        if (IsBapiShuttleFile)
                        {
                            // BAPI column names may carry a "<#>" suffix, and only the text before
                            // it is the cell address. Fixed-value columns count as empty and are
                            // not read.
                            if (shtName.IndexOf("<#>") > -1 && !shtName.StartsWith(FixedValue))
                            {
                                shtName = shtName.Substring(0, shtName.IndexOf("<#>"));
                            }
                            else if (shtName.StartsWith(FixedValue))
                            {
                                emptyfound++;
                                continue;
                            }
                        }

                        // Multi-sheet non-BAPI columns that belong to another sheet are left blank
                        // and counted as empty, so only the active sheet's cells fill the row.
                        if (_isMultipleSheet && !IsBapiShuttleFile &&
                            !pobjDataTable.Columns[index].ColumnName.Split(":".ToCharArray())[0].Equals(
                                _sheetTracker.CurrentSheet, StringComparison.InvariantCultureIgnoreCase))
                        {
                            objDataRow[index] = string.Empty;
                            emptyfound++;
                            continue;
                        }
                        var strSSGData = Read(shtName);

                        // BAPI date columns, marked by a "Date" extended property, are parsed with
                        // the installed UI culture and rewritten as yyyyMMdd. Text that does not
                        // parse stays as read.
                        if (IsBapiShuttleFile && pobjDataTable.Columns[index].ExtendedProperties.ContainsValue("Date"))
                        {
                            var dateEnUS = new CultureInfo(CultureInfo.InstalledUICulture.Name);
                            DateTime dtEnUS;
                            bool isDate = DateTime.TryParse(strSSGData, dateEnUS, DateTimeStyles.None, out dtEnUS);
                            if (isDate)
                            {
                                strSSGData = dtEnUS.ToString("yyyyMMdd");
                            }
                        }


                        // A blank BAPI cell whose address contains '!' gets a placeholder made of
                        // '!', an optional "sheet:" part, the address without its first character,
                        // and the row number. For "!D" on row 7 the placeholder is "!D7".
                        // Addresses containing "!LOOP!" are left unset. The column counts as empty
                        // in both cases.
                        if (IsBapiShuttleFile && string.IsNullOrEmpty(strSSGData) && shtName.IndexOf("!") > -1)
                        {
                            if (!shtName.ToUpperInvariant().Contains("!LOOP!"))
                            {
                                emptyfound++;
                                objDataRow[index] = "!" + (_isMultipleSheet ? tempCol + ":" : string.Empty) +
                                             shtName.Substring(1) + mrows.CurrentRow;
                            }
                        }
                        else if (!string.IsNullOrEmpty(strSSGData))
                        {
                            // When get/set values are on and HasFormula returns an address for the
                            // cell, the row stores "_GetSetAddress_" plus that address instead of
                            // the cell value. At this level HasFormula returns an empty string.
                            if (mblnGetSetValues)
                            {
                                string strAddress = HasFormula(shtName);
                                if (strAddress.Length > 0)
                                    objDataRow[index] = "_GetSetAddress_" + strAddress;
                                else
                                    objDataRow[index] = strSSGData;
                            }
                            else
                                objDataRow[index] = strSSGData;
                        }
                        else
                        {
                            objDataRow[index] = string.Empty;
                            emptyfound++;
                        }
                    }
                }
                else
                    emptyfound = totalColumns;

                #endregion //Multisheet stuff logic and get data for downloaded file

                // EmptyRowFound is true only when every column was blank and no do-while is
                // reading.
                EmptyRowFound = false;
                if (emptyfound == totalColumns && mblnDoWhile == false)
                    EmptyRowFound = true;

                if (pobjDataTable.Columns.Count == emptyfound && mblnDoWhile == false)
                {
                    // A blank row outside a whole-script IF raises the blank count. At the
                    // threshold the read stops with false; below it, the method calls itself for
                    // the next row. The recursion can therefore go as deep as the threshold, and
                    // the mapped-field list is passed as null from then on.
                    if (IfonWholeScript == false)
                    {
                        mrows.EmptyRowsCount++;
                        if (ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold == mrows.EmptyRowsCount)
                            mblnValue = false;
                        else
                            mblnValue = GetNextRow(ref pobjDataTable, pRunType, pstrDoWhileIdCheck, null);
                    }
                    else
                    {
                        // Under a whole-script IF the blank row is still added to the table and
                        // reported as read.
                        pobjDataTable.Rows.Add(objDataRow);
                        mblnValue = true;
                        if (IfonWholeScript == false)
                            mrows.EmptyRowsCount = 0;
                    }
                }
                else
                {
                    // A row with at least one value is added and resets the run of blank rows.
                    pobjDataTable.Rows.Add(objDataRow);
                    mblnValue = true;
                    mrows.EmptyRowsCount = 0;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found",ex);
                // Any failure is logged and rethrown as a DataSourceException whose message is the
                // resource text followed by the inner message.
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message, ex);
            }

            objLog.Debug("Reading next row from Row source : Success");
            return mblnValue;
        }

        /// <summary>
        /// Reads the next row of a do-while loop. It returns true only when the row belongs to the
        /// loop, and delegates the actual column reading to the column-wise GetNextRow.
        /// </summary>
        public override bool GetNextRow(ref DataTable pobjDataTable, DoWhileCmd pobjDoWhile, RunType pRunType,
            ArrayList parrMappedFields)
        {
            // Cell-based loops that are not ID-based are read by the cell-based do-while reader.
            if (_mappingPatternType == MappingPatternType.CellBased && !pobjDoWhile.IdBased)
                return GetNextRowCellBased(ref pobjDataTable, pobjDoWhile, pRunType, parrMappedFields);
            _headerRow = false;
            objLog.Debug("Getting next row for do while command");
            var blnProceed = false;
            long excelrowno = 0;
            DataRow objDataRow = pobjDataTable.NewRow();

            // This overload moves to the next range only once CurrentRow has passed EndRow, and
            // returns false without setting mblnValue when no range is left.
            if (mrows.CurrentRow >= mrows.MaxRowCount || mrows.CurrentRow > mrows.EndRow)
            {
                objLog.Debug("Excel threshold row and end row condition satisfied");
                bool blnCheck = false;
                if (!_isMultipleSheet)
                    blnCheck = true;
                else if (_isMultipleSheet && _sheetTracker.CurrentSheet == _masterSheet)
                    blnCheck = true;
                if (blnCheck)
                {
                    if (mintRngCounter > RangeArray.GetUpperBound(0) - 1)
                        return false;
                    InitRowNumbers(false);
                }
            }

            try
            {
                if (_isMultipleSheet)
                {
                    // On entering a child sheet, the parent sheet is selected and the join key is
                    // read at the row last saved for it. The child sheet is then searched for the
                    // first row with that key, and CurrentRow is placed one before it. An empty
                    // key or a row number of 0 or less ends the loop. At this level FindRowNumber
                    // returns 0.
                    if (!_sheetTracker.CurrentSheet.Equals(pobjDoWhile.CurrentSheetName,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        SetCurrentXLSheet(pobjDoWhile.ParentSheetName);
                        _sheetTracker.NextJoinKey = GetJoinKeyForSheet(pobjDoWhile.ParentSheetName,
                            pobjDoWhile.ParentColumName);
                        if (String.IsNullOrEmpty(_sheetTracker.NextJoinKey))
                            return blnProceed;
                        //Find the where to start
                        SetCurrentXLSheet(pobjDoWhile.CurrentSheetName);
                        excelrowno = FindRowNumber(pobjDoWhile.CurrentColumnName, _sheetTracker.NextJoinKey);
                        if (excelrowno <= 0)
                            return blnProceed;
                        mrows.CurrentRow = excelrowno - 1;
                        _sheetTracker.CurrentSheet = pobjDoWhile.CurrentSheetName;
                    }

                    // The next row's join key is checked on the child sheet. On a match,
                    // CurrentRow steps back so the nested GetNextRow's own increment reads that
                    // same row.
                    mrows.CurrentRow++;
                    SetCurrentXLSheet(_sheetTracker.CurrentSheet);
                    var joinKey = Read(pobjDoWhile.CurrentColumnName);
                    if (joinKey.Equals(_sheetTracker.NextJoinKey))
                    {
                        mrows.CurrentRow--;
                        mblnDoWhile = true; //To avoid EmptyRowsCount increment
                        blnProceed = GetNextRow(ref pobjDataTable, pRunType, string.Empty, null);
                        mblnDoWhile = false; //To avoid EmptyRowsCount increment
                    }
                }
                else
                {
                    mrows.CurrentRow++;
                    // Rows whose ID column holds "#" are skipped. If rows 5 and 6 hold "#" and row
                    // 7 holds "A", CurrentRow ends at 7. Skipped rows stay consumed even when
                    // Process rejects the row that follows.
                    var strColValue = Read(pobjDoWhile.IDCol).Trim();
                    while (strColValue == "#")
                    {
                        mrows.CurrentRow++;
                        strColValue = Read(pobjDoWhile.IDCol).Trim();
                    }

                    // The DoWhileCmd decides whether this ID value continues the loop. In either
                    // case CurrentRow steps back one: on a match so the nested read lands on the
                    // row, and otherwise so the row is left for the next caller.
                    bool blnFound = pobjDoWhile.Process(strColValue);

                    if (blnFound)
                    {
                        mrows.CurrentRow--;
                        mblnDoWhile = true; //To avoid EmptyRowsCount increment
                        blnProceed = GetNextRow(ref pobjDataTable, pRunType, string.Empty, null);
                        mblnDoWhile = false; //To avoid EmptyRowsCount increment
                    }
                    else
                        mrows.CurrentRow--;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDoDataFromFile + "\n\n" + ex.Message, ex);
            }

            objLog.Debug("Getting next row for do while command : Success");
            return blnProceed;
        }

        /// <summary>
        /// BAPI variant that reads into the data set's "CombinedTable".
        /// </summary>
        public override bool GetNextRowForBapi(DataSet objRunDataSet, RunType runType, string strDoWhile,
            ArrayList parrMappedFields)
        {
            objLog.Debug("Reading next row from Row source");
            bool blnresult = false;
            int emptyfoundTokenCheck = 0, emptyfoundTokenCount = 0;

            // "CombinedTable" must already exist in the data set. Tables.Count is checked, but the
            // lookup by name is not.
            DataTable objDataTable = objRunDataSet.Tables["CombinedTable"];

            if (_mappingPatternType == MappingPatternType.CellBased)
            {
                blnresult = GetNextRowCellBasedForBapi(objDataTable, runType, strDoWhile, parrMappedFields);
                if (blnresult)
                    mblnValue = true;
                // When the cell-based read fails and the table already holds rows, the last row of
                // the table is removed.
                if (!blnresult && objDataTable.Rows.Count > 0)
                    objDataTable.Rows.RemoveAt(objDataTable.Rows.Count - 1);
            }
            else
            {
                // The start row and the last-row marker are saved so they can be restored after
                // the read.
                long ltemprowholder = mrows.CurrentRow;
                long ltempLastRowHolder = mlngLastRow;
                int tokenCount = 0;

                if (objRunDataSet.Tables.Count > 0)
                {
                    // Lists the columns whose names start with FixedValue.
                    var emptyTokenCheck = from DataColumn col in objDataTable.Columns
                                          where col.ColumnName.StartsWith(FixedValue)
                                          select col;

                    tokenCount++;
                    emptyfoundTokenCount = emptyfoundTokenCount + objDataTable.Columns.Count;

                    // When every column is fixed, the fixed count equals the column count, and the
                    // token-only branch below runs instead of a cell read. With 4 columns and 1
                    // fixed, the counts are 4 and 0, so GetNextRow reads the row. A table with no
                    // columns gives 0 and 0 and also takes the token-only branch.
                    if (emptyTokenCheck.Count() > 0 && (emptyTokenCheck.Count() == objDataTable.Columns.Count))
                    {
                        emptyfoundTokenCheck = emptyfoundTokenCheck + emptyTokenCheck.Count();
                        ltemprowholder = mrows.CurrentRow;
                    }
                    if (emptyfoundTokenCount >= 0 && emptyfoundTokenCount == emptyfoundTokenCheck)
                    {
                        bool blnTokenproceed = false;
                        // Token-only row: no cell values are read; the only question is whether
                        // the next row starts the do-while. On a multi-sheet source the answer is
                        // yes when that row has a non-empty join key. On a single sheet it is yes
                        // when the ID column equals the expected value. The result goes into
                        // mblnValue.
                        mrows.CurrentRow++;
                        if (_isMultipleSheet)
                        {
                            _sheetTracker.CurrentSheet = strDoWhile.Split('@')[0];
                            SetCurrentXLSheet(_sheetTracker.CurrentSheet);
                            _sheetTracker.NextJoinKey = Read(strDoWhile.Split('@')[1]);
                            if (!string.IsNullOrEmpty(_sheetTracker.NextJoinKey))
                                blnTokenproceed = true;
                        }
                        else if (strDoWhile.Length > 0)
                        {
                            var doWhileComparison = Read(strDoWhile.Split('@')[1]).Trim();
                            if (doWhileComparison.Equals(strDoWhile.Split('@')[0],
                                StringComparison.InvariantCultureIgnoreCase))
                            {
                                blnTokenproceed = true;
                            }
                        }

                        mblnValue = blnTokenproceed;
                    }
                    else
                    {
                        blnresult = GetNextRow(ref objDataTable, runType, strDoWhile, parrMappedFields);
                    }
                    // The table is taken out of the set and added back, so the set holds the table
                    // that objDataTable refers to after the read.
                    if (objRunDataSet.Tables.Contains("CombinedTable"))
                        objRunDataSet.Tables.Remove(objRunDataSet.Tables["CombinedTable"]);
                    objRunDataSet.Tables.Add(objDataTable);

                    if (blnresult)
                        mblnValue = true;
                    // In the token-only branch blnresult stays false, so this removal also runs
                    // there whenever the table has rows.
                    if (!blnresult && objDataTable.Rows.Count > 0)
                        objDataTable.Rows.RemoveAt(objDataTable.Rows.Count - 1);
                    // Captures mlngLastRow after the read; the captured value is written back at
                    // the end of this block.
                    ltempLastRowHolder = mlngLastRow;

                    // Once the blank-row threshold is reached, the method returns false at once
                    // and skips the RunOnErrors row reset at the end.
                    if (mrows.EmptyRowsCount == ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold)
                    {
                        mblnValue = false;
                        return mblnValue;
                    }
                    else
                    {
                        // If nothing was read, reading resumes one row after the saved start, and
                        // the blank count is reset. A read that began at row 10 and ran through
                        // blank rows continues from row 11.
                        if (!mblnValue)
                        {
                            mrows.CurrentRow = ltemprowholder + 1;
                            mrows.EmptyRowsCount = 0;
                        }
                        else
                        {
                            if (runType == RunType.RunOnErrors)
                                mlngLastRow = 0;
                        }
                    }
                    mlngLastRow = ltempLastRowHolder;
                }
                else mblnValue = false;
            }
            // For error reruns, the row position is set back to the saved last-row marker.
            if (runType == RunType.RunOnErrors)
                mrows.CurrentRow = mlngLastRow;

            objLog.Debug("Reading next row from Row source : Success");
            return mblnValue;
        }

        public override bool IsFirstTransaction()
        {
            objLog.Debug("Checking if Current row of Data source is first transaction Row");
            // The current row is the first transaction when it equals the start row of the first
            // range, rangeArray[0, 0].
            return rangeArray[0, 0] == GetCurrentRowNumber();
        }

        public override void PopDoHeaderRow()
        {
            objLog.Debug("Pop up HeaderRow stack");
            // Popping an empty stack is skipped, so extra pops do nothing.
            if (mrows.StkDoHeaderRows.Count > 0)
                mrows.StkDoHeaderRows.Pop();
        }

        public override void PushDoHeaderRow(bool blnClearStack)
        {
            objLog.Debug("Push current row into HeaderRow stack");
            // The stack can be cleared first so that the pushed row becomes the only header row.
            if (blnClearStack)
                mrows.StkDoHeaderRows.Clear();
            mrows.StkDoHeaderRows.Push(mrows.CurrentRow);
            // Records the highest row pushed so far for SetCurrentRowForLoop.
            if (mrows.CurrentRow > mlngRowTobeProcessed)
                mlngRowTobeProcessed = mrows.CurrentRow;
        }

        public override long GetHeaderRowNumber()
        {
            long intRetVal;
            // With no header row on the stack, the current row is returned. Otherwise the top
            // entry is converted to text and parsed, and a failed parse returns 0.
            if (mrows.StkDoHeaderRows.Count == 0)
                intRetVal = mrows.CurrentRow;
            else
                long.TryParse(mrows.StkDoHeaderRows.Peek().ToString(), out intRetVal);
            return intRetVal;
        }

        public override void ReadXLobjectFromROT(string strFilename)
        {
        }

        public override bool RowsourceNamingCheck()
        {
            objLog.Debug("Validating the sheet name for invalid characters");
            //[]*:/\? not allowed
            bool blnValidName = true;
            // Sheet names must be 1 to 31 characters long and contain none of ? * [ ] / \ :, which
            // matches Excel's sheet-name rules.
            if (rowSource.SheetName.Length > 31 || rowSource.SheetName.Length == 0)
                blnValidName = false;

            const string invalidchars = "?*[]/\\:";
            for (int index = 0; index < rowSource.SheetName.Length; index++)
            {
                // Each character of the name is looked up in the invalid-character list.
                if (invalidchars.IndexOf(rowSource.SheetName[index]) != -1)
                    blnValidName = false;
            }
            objLog.Debug("Sheet name validated for invalid characters");
            return blnValidName;
        }

        public override void SetCurrentRowNumber(long lngCurrentRow)
        {
            objLog.Debug("Set current row number");
            mrows.CurrentRow = lngCurrentRow;
            objLog.Debug("Current row number set");
        }

        public override void SetHeaderRowNumber()
        {
            objLog.Debug("Storing Header row number in dowhile command for log writing");
            // The current row becomes the header row used when do-while log lines are written.
            mrows.HeaderRow = mrows.CurrentRow;
            mblnWriteLog4DoWhile = true;
            objLog.Debug("Storing Header row number in dowhile command for log writing : Success");
        }

        public override void SetRanges(long[,] lngRangeArray)
        {
            objLog.Debug("Setting range array");
            // Each row of the range array holds a start row and an end row. InitRowNumbers(true)
            // resets the range counter and positions on the first range. For {{5,20},{30,0}},
            // CurrentRow becomes 4 and EndRow becomes 20.
            rangeArray = lngRangeArray;
            InitRowNumbers(true);
            objLog.Debug("Range array set");
        }

        public override void SetCurrentRowForLoop()
        {
            // Only moves forward, so rows at or past the recorded row are never moved back.
            if (mrows.CurrentRow < mlngRowTobeProcessed)
                mrows.CurrentRow = mlngRowTobeProcessed;
        }

        public override void PopSheetValues()
        {
            // Restores the row, sheet and join key from the most recent PushSheetValues entry.
            // Unknown elements are ignored, and an empty stack leaves the state unchanged.
            if (_sheetTracker.PreviousSheetsStack.Count > 0)
            {
                var item = _sheetTracker.PreviousSheetsStack.Pop();
                try
                {
                    var foundSheet = XElement.Parse(item).Elements().Select(c => c);

                    foreach (var element in foundSheet)
                    {
                        var currentElement = element;
                        switch (currentElement.Name.LocalName)
                        {
                            case "RowNumber":
                                // The row is converted with Convert.ToInt32, so a stored row
                                // outside the int range throws, and the error is logged and
                                // rethrown.
                                mrows.CurrentRow = Convert.ToInt32(currentElement.Value.Trim());
                                break;
                            case "SheetName":
                                _sheetTracker.CurrentSheet = currentElement.Value.Trim();
                                break;
                            case "NextJoinKey":
                                _sheetTracker.NextJoinKey = currentElement.Value.Trim();
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    objLog.Error("Error occured during PushSheetValues",ex);
                    throw ex;
                }
            }
            objLog.Info("PopSheetValues :: Success");
        }

        public override string SetCurrentSheetMultisheet(string strCurrentSheetName, string strCurrentColumnName,
            string parentSheet, string parentCol, ref int excelRowNo)
        {
            string strCurrentJoinKey = string.Empty;
            // Reads the parent's join key at excelRowNo on the parent sheet, then switches to the
            // current sheet and sets excelRowNo to the first row holding that key. The current
            // sheet stays selected afterwards. Without multi-sheet mode, excelRowNo is left
            // unchanged and an empty key is returned.
            if (_isMultipleSheet)
            {
                SetCurrentXLSheet(parentSheet);
                strCurrentJoinKey = Read(parentCol + excelRowNo);
                SetCurrentXLSheet(strCurrentSheetName);
                // The row found in the current sheet is converted to an int.
                excelRowNo = Convert.ToInt32(FindRowNumber(strCurrentColumnName, strCurrentJoinKey));
                return strCurrentJoinKey;
            }
            return string.Empty;
        }

        public override void PushSheetValues()
        {
            // Saves the row, join key and sheet as one small XML string on the sheet stack for
            // PopSheetValues and GetLastRowNumberForSheet. Values are appended as raw text, so an
            // entry parses back only when the sheet name and key contain no XML markup characters.
            var sbSheetValues = new System.Text.StringBuilder();
            try
            {
                sbSheetValues.Append("<MultiSheet>");
                sbSheetValues.Append("<RowNumber>");
                sbSheetValues.Append(mrows.CurrentRow.ToString());
                sbSheetValues.Append("</RowNumber>");
                sbSheetValues.Append("<NextJoinKey>");
                sbSheetValues.Append(_sheetTracker.NextJoinKey);
                sbSheetValues.Append("</NextJoinKey>");
                sbSheetValues.Append("<SheetName>");
                sbSheetValues.Append(_sheetTracker.CurrentSheet);
                sbSheetValues.Append("</SheetName>");
                sbSheetValues.Append("</MultiSheet>");
                _sheetTracker.PreviousSheetsStack.Push(sbSheetValues.ToString());

            }
            catch (Exception ex)
            {
                objLog.Error("Error occured during PushSheetValues",ex);
                throw ex;
            }

            objLog.Info("PushSheetValues :: Success");
        }

        public override long GetLastRowNumberForSheet(string pSheetName)
        {
            // Returns 1 when no saved entry names the sheet. GetJoinKeyForSheet uses the result as
            // the row at which to read the parent join key.
            long rowLocated = 1;
            if (_sheetTracker.PreviousSheetsStack.Count > 0)
            {
                // Entries are matched by their whole SheetName element, ignoring case. The most
                // recently pushed match wins.
                var collectionOfSheets =
                    _sheetTracker.PreviousSheetsStack.Where(
                        c => c.IndexOf("<SheetName>" + pSheetName + "</SheetName>",
                            StringComparison.InvariantCultureIgnoreCase) >= 0);

                if (collectionOfSheets.Count() > 0)
                {
                    var foundSheet =
                        XElement.Parse(collectionOfSheets.ElementAt(0)).Elements().Where(
                            c => c.Name.LocalName.Equals("RowNumber", StringComparison.InvariantCultureIgnoreCase));

                    // Takes the RowNumber element of the matching entry. Its text must be a whole
                    // number, or Convert.ToInt64 throws.
                    rowLocated = Convert.ToInt64(foundSheet.ElementAt(0).Value);
                }
            }

            objLog.Info("GetLastRowNumberForSheet :: Success");
            return rowLocated;
        }

        public override void Open()
        {
        }

        public override void OpenDatasource()
        {
        }

        public override void OpenRowsource()
        {
        }

        public override void Save()
        {
        }

        public override bool RowsourceExists(string strRowSourceName)
        {
            // At this level no row source is reported as existing.
            return false;
        }

        public override bool CheckExtension()
        {
            return false;
        }

        public override void WriteLineItemLog(LogStructure structLog, string strRowNumber)
        {
        }

        public override void Validate(ref LogStructure pobjLogStruct)
        {
        }

        public override void Write(string strField, string strValue)
        {
        }

        public override void SetLogHeaderformat(string pstrColumnName, string pstrValue)
        {
        }

        public override void Write(string[,] strReadFromSAP, bool blnValidate)
        {
        }

        public override void WriteLog(LogStructure structLog)
        {
        }

        public override void ClearLog(LogStructure structLog, bool blnClearColor)
        {
        }

        public override void ClearLogForValidation(LogStructure objLogStruct, long lngRowNumber)
        {
        }

        public override void WriteReadFromSAPHeader(string strColAddress, string strNameField, string strDescField)
        {
        }

        public override void Close(bool blnCloseApplicationinEnd)
        {
        }

        public override string Read(string strCellAddress)
        {
            // Returns an empty string at this level. Every row reader in this class gets cell
            // values only through Read, so with this body every mapped cell reads as blank.
            return string.Empty;
        }

        public override string Read(string strCellAddress, IfCmd objIfCmd, bool blnInnerMostLoop)
        {
            return string.Empty;
        }

        public override void GeneratePreview(DataGridView dgvExcelGrid, bool blnIsUntitled)
        {
        }

        public override void GeneratePreview(DataGridView dgvExcelGrid, bool blnIsUntitled, bool pblnChangingSheet,
            ref string[] strRowsources, bool blnShowFirstSheet, float fltDPIy)
        {
        }

        public override string[] GetTableList()
        {
            // No table list is available at this level.
            return null;
        }

        public override void SavePreview(string strFileName, string strSheetName, DataGridView dgvPreviewGrid)
        {
        }

        public override void SavePreview(string strFileName, string strSheetName, WorkbookView workBookview)
        {
        }

        public override void ReleaseDSObjects()
        {
        }

        public override void ReleaseDSObjects(bool blnCheckInAtEnd)
        {
        }

        public override void LaunchApplication(string strFileName)
        {
        }

        public override void SelectExcelCell(string strCellAddress)
        {
        }

        public override void GeneratePreview(WorkbookView workbookview, bool blnIsUntitled, ref string[] pastrRowsources,
            bool blnShowFirstSheet, bool blnChangingSheet)
        {
        }

        #endregion //abstract overrise or implment

        #region Methods

        public override void ExportLogDataTable(DataTable pdtExport, string pstrTotalTime, string pstrTotalRecords,
            string pstrFileName, string pstrAppName)
        {
        }

        public override void GenerateAutoMapFile(ArrayList alstCommandList, string strExcelFilename,
            string strSheetName)
        {
        }

        public override void GenerateExcelFile(ArrayList alstCommandList, string strExcelFilename,
            string strSheetName)
        {
        }

        public override string AddExtension(string strFilename, ExcelDataSource.FileType fileType)
        {
            return string.Empty;
        }

        public override void GeneratePublishedFile(ArrayList alstCommandList, string strExcelFilename,
            string strSheetName, ArrayList alstFileStream, ArrayList alstCarryOnStartRow,
            ArrayList alstCarryOnStopAfterRows,
            string strEmbeddedObjectName, ArrayList alstTxRfilename, string strScriptFileName,
            string strScriptVersion)
        {
        }

        /// <summary>
        ///     Specifies wheather the tool puclish in protected mode
        ///     True - all the cells will b unlocked except the range mentioned in cell tracking field.
        ///     Two new columns will be added in protected mode (start row, stop after row)
        ///     False - all the cells will b locked except the range mentioned in cell tracking field.
        /// </summary>
        /// <param name="pCommandList">Command list</param>
        /// <param name="pstrExcelFilename">Name of excel file to be published.</param>
        /// <param name="pstrSheetName">Name of sheet name to be published.</param>
        /// <param name="pblnLockSheet">
        ///     Specifies wheather the tool puclish in protected mode
        ///     True - all the cells will b unlocked except the range mentioned in cell tracking field.
        ///     Two new columns will be added in protected mode (start row, stop after row)
        ///     False - all the cells will b locked except the range mentioned in cell tracking field.
        /// </param>
        /// <param name="pstrStream">Stream string</param>
        /// <param name="pblnCarryOnStartRow">Carry on start row</param>
        /// <param name="pblnCarryOnStopAfterRows">Carry on stop after rows</param>
        /// <param name="pstrEmbeddedObjectName">EMbedded object name</param>
        /// <param name="parrstrTxRfilename">rrstr Tx rfilename</param>
        /// <param name="pstrScriptFileName">script file name</param>
        /// <param name="pstrScriptVersion">script version</param>
        public override void GeneratePublishedFile(ArrayList pCommandList, string pstrExcelFilename,
            string pstrSheetName,
            bool pblnLockSheet, ArrayList pstrStream, ArrayList pblnCarryOnStartRow, ArrayList pblnCarryOnStopAfterRows,
            string pstrEmbeddedObjectName, ArrayList parrstrTxRfilename, string pstrScriptFileName,
            string pstrScriptVersion)
        {
        }

        public override void WriteDownloadData(DataSet pdtDownloadTableSet)
        {
        }

        public override long FindRowNumber(string pstrColumn, string pstrIDValue)
        {
            // Returns 0 at this level, which the multi-sheet do-while reader treats as "no
            // matching row".
            return 0;
        }

        public override string ReadCell(string pstrCellAddress)
        {
            // Returns an empty string at this level, so the not-posted log-cell checks in the
            // cell-based readers always pass.
            return string.Empty;
        }

        public override void WriteCell(string pstrCellAddress, string pstrValue)
        {
        }

        public override bool CanPublishInSheet(string pstrExcelFilename, string pstrSheetName)
        {
            return false;
        }

        public override bool CheckIfSheetExists(string pstrFileName, string pstrSheetName)
        {
            return false;
        }

        public override bool CheckIfDescriptionExists(string pstrFileName, string strEmbeddedObjectName)
        {
            return false;
        }

        public override string ReadEmbeddedFile(string pstrFilename, string pstrCellAddress)
        {
            return string.Empty;
        }

        public override bool CheckExtension_Template()
        {
            return false;
        }

        public override void CloseBook(bool pblnSaveChanges, string pstrFilename)
        {
        }

        public override void GenerateSecureTemplate(ArrayList pCommandList, string pstrExcelFilename,
            string pstrSheetName,
            ArrayList pstrStream,
            ArrayList pblnCarrySettings, string pstrEmbeddedObjectName, ArrayList parrstrTxRfilename,
            string pstrMD5Hash, string pstrUserInfo, string pstrTCodes)
        {
        }

        public override bool SetCurrentXLSheet(string pSheetName)
        {
            // Returns false at this level, and the readers ignore the result of this call.
            return false;
        }

        public override void AddNewSheet()
        {
        }

        /// <summary>
        /// Reads the next cell-based row. Each column name is a cell address, and a row counts as
        /// blank only when all of its do-while line-item columns are blank.
        /// </summary>
        protected bool GetNextRowCellBased(ref DataTable pobjDataTable, RunType pRunType, string pstrDoWhileIdCheck,
            ArrayList parrMappedFields)
        {
            objLog.Debug("Reading next row from Row source");
            var blnProceed = false;
            int emptyfound = 0;
            DataRow objDataRow = pobjDataTable.NewRow();
            // Both counters are per row and restart on each call, including recursive calls.
            mintLineItemCount = 0;
            mintReadFromSAPCount = 0;
            try
            {
                if (mrows.CurrentRow >= mrows.MaxRowCount)
                {
                    return false;
                }
                // An mlngEndRow of 0 means no end limit; otherwise reading stops once CurrentRow
                // reaches it.
                if (mlngEndRow != 0 && mrows.CurrentRow >= mlngEndRow)
                {
                    return false;
                }
                // A not-posted rerun stops at the first row whose log cell already holds text.
                if (pRunType == RunType.RunNotPosted)
                {
                    if (!String.IsNullOrEmpty(ReadCell(LogCol.ColName).Trim()))
                        return false;
                }

                mrows.CurrentRow++;
                int totalColumns = pobjDataTable.Columns.Count;
                string strData = string.Empty;
                for (int index = 0; index < totalColumns; index++)
                {
                    blnProceed = false;
                    strData = pobjDataTable.Columns[index].ColumnName;
                    //get if cell mapping contains Linitem data. when doesn't have then populate into do while (ID Column)

                    if (IsBapiShuttleFile)
                    {
                        // For BAPI files, the text before "<#>" is the address; fixed-value
                        // columns count as empty and are skipped.
                        if (pobjDataTable.Columns[index].ColumnName.Contains("<#>") &&
                            !pobjDataTable.Columns[index].ColumnName.StartsWith(FixedValue,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            strData =
                                pobjDataTable.Columns[index].ColumnName.Substring(0,
                                    pobjDataTable.Columns[index].ColumnName.IndexOf("<#>"));
                        }
                        else if (pobjDataTable.Columns[index].ColumnName.StartsWith(FixedValue,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            emptyfound++;
                            continue;
                        }
                    }

                    // A cell-based name with no '!' that ExcelUtils.CellExists rejects counts as a
                    // line item when it appears in the current do-while's column list.
                    if (_mappingPatternType == MappingPatternType.CellBased &&
                        pobjDataTable.Columns[index].ColumnName.IndexOf('!') == -1)
                    {
                        if (!ExcelUtils.CellExists(pobjDataTable.Columns[index].ColumnName, dataSourceName.Filename))
                        {
                            if ((_doWhileCounter > -1 && _doWhileArray != null) &&
                                (_doWhileArray[_doWhileCounter] != null) &&
                                ((ArrayList) _doWhileArray[_doWhileCounter]).Contains(
                                    pobjDataTable.Columns[index].ColumnName))
                            {
                                // Set to the size of that do-while's column list rather than
                                // increased, so every matching column gives it the same value.
                                mintLineItemCount = ((ArrayList) _doWhileArray[_doWhileCounter]).Count;
                                if (
                                    pobjDataTable.Columns[index].Caption.Equals(
                                        EnuMappingType.READFROMSAP.ToString()))
                                {
                                    mintReadFromSAPCount++;
                                }
                                blnProceed = true;
                            }
                        }
                    }

                    var strSSGData = Read(strData);
                    // A blank BAPI cell with '!' in its address gets the address followed by the
                    // row number, for example "!D" on row 7 gives "!D7". This reader keeps the
                    // '!', while GetNextRow drops the first character. Addresses containing
                    // "!LOOP!" are left unset.
                    if (string.IsNullOrEmpty(strSSGData) && IsBapiShuttleFile && strData.IndexOf("!") > -1)
                    {
                        if (!strData.Contains("!LOOP!"))
                        {
                            objDataRow[index] = strData + mrows.CurrentRow.ToString();
                        }
                    }
                    else if (string.IsNullOrEmpty(strSSGData))
                    {
                        if ((_doWhileCounter > -1 && _doWhileArray != null) &&
                            (_doWhileArray[_doWhileCounter] != null) &&
                            ((ArrayList) _doWhileArray[_doWhileCounter]).Contains(pobjDataTable.Columns[index].ColumnName))
                        {
                            // A blank line-item column adds to emptyfound unless it is a
                            // read-from-SAP column. Read-from-SAP columns are added back through
                            // mintReadFromSAPCount in the test below.
                            if (blnProceed &&
                                !pobjDataTable.Columns[index].Caption.Equals(EnuMappingType.READFROMSAP.ToString()))
                                emptyfound++;
                        }
                        objDataRow[index] = string.Empty;
                    }
                    else
                        objDataRow[index] = strSSGData;
                }
                // The row is empty only when every line-item column was blank, counting
                // read-from-SAP columns as blank. mintReadFromSAPCount is reset at the start of
                // each call.
                if (mintLineItemCount > 0 && emptyfound > 0 && string.IsNullOrEmpty(pstrDoWhileIdCheck) &&
                    mintLineItemCount == (emptyfound + mintReadFromSAPCount))
                {
                    // A blank row raises the blank count and either stops at the threshold or
                    // recurses to the next row, passing the mapped-field list as null.
                    mrows.EmptyRowsCount++;
                    if (ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold == mrows.EmptyRowsCount)
                        mblnValue = false;
                    else
                        mblnValue = GetNextRowCellBased(ref pobjDataTable, pRunType, pstrDoWhileIdCheck,
                            null);
                }
                else
                {
                    // The row is kept and the run of blank rows ends.
                    pobjDataTable.Rows.Add(objDataRow);
                    mblnValue = true;
                    mrows.EmptyRowsCount = 0;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found",ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message, ex);
            }

            objLog.Debug("Reading next row from Row source : Success");
            return mblnValue;
        }

        /// <summary>
        /// Cell-based do-while reader: it sets mlngEndRow from the loop and reads one row, using
        /// the BAPI or non-BAPI cell-based reader.
        /// </summary>
        protected bool GetNextRowCellBased(ref DataTable pobjDataTable, DoWhileCmd pobjDoWhile,
            RunType prunType, ArrayList alstMappedFields)
        {
            bool blnRetVal = false;
            DataRow objDataRow = pobjDataTable.NewRow();
            // An EndRowXL of "0" means the loop runs to the sheet's row count. Any other value
            // must be numeric, or Convert.ToInt64 throws.
            if (pobjDoWhile.EndRowXL.Equals("0", StringComparison.InvariantCultureIgnoreCase))
                mlngEndRow = ApplicationOptions.Instance.MsOfficeStructure.RowCount;
            else
                mlngEndRow = Convert.ToInt64(pobjDoWhile.EndRowXL);
            if (mrows.CurrentRow >= mrows.MaxRowCount || mrows.CurrentRow > mlngEndRow)
                return false;

            try
            {
                // The increment and decrement amount to testing CurrentRow + 1 <= mlngEndRow
                // without moving. With an end row of 20, a CurrentRow of 19 reads row 20, while a
                // CurrentRow of 20 reads nothing.
                mrows.CurrentRow++;
                if (mrows.CurrentRow <= mlngEndRow)
                {
                    mrows.CurrentRow--;

                    // mblnDoWhile is set around the nested read so that a blank row inside the
                    // loop does not count toward the blank-row threshold.
                    mblnDoWhile = true; //To avoid EmptyRowsCount increment
                    if (IsBapiShuttleFile)
                        blnRetVal = GetNextRowCellBasedBapi(ref pobjDataTable, prunType, string.Empty, null);
                    else
                        blnRetVal = GetNextRowCellBased(ref pobjDataTable, prunType, string.Empty, null);
                    mblnDoWhile = false; //To avoid EmptyRowsCount increment
                }
                else
                {
                    mrows.CurrentRow--;
                }
            }
            catch (DataSourceException ex)
            {
                objLog.Error(ex.Message,ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDoDataFromFile + "\n\n" + ex.Message, ex);
            }
            catch (Exception ex)
            {
                objLog.Error(ex.Message,ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDoDataFromFile + "\n\n" + ex.Message, ex);
            }

            return blnRetVal;
        }

        /// <summary>
        /// Cell-based BAPI reader. It counts line items once and judges a row empty by comparing
        /// that count with the number of blank line-item cells.
        /// </summary>
        protected bool GetNextRowCellBasedForBapi(DataTable objDataTable, RunType runType,
            string strDoWhileIdCheck,
            ArrayList arrMappedFields)
        {
            objLog.Debug("Reading next row from Row source");
            var blnProceed = false;
            // Starts at -1, so a row counts as empty only when the blank line-item and fixed
            // columns together number one more than mintLineItemCount. With 2 line items, both
            // blank, plus one fixed column, the count reaches 2 and the row is blank. Without the
            // fixed column it reaches 1 and the row is kept.
            int emptyfound = -1;
            DataRow objDataRow = objDataTable.NewRow();
            try
            {
                // The limit here is the sheet's row count, not mrows.MaxRowCount.
                if (mrows.CurrentRow >= ApplicationOptions.Instance.MsOfficeStructure.RowCount)
                    return false;

                if (runType == RunType.RunNotPosted)
                {
                    if (!String.IsNullOrEmpty(ReadCell(LogCol.ColName).Trim()))
                        return false;
                }


                mrows.CurrentRow++;

                int totalColumns = objDataTable.Columns.Count;
                string strData = string.Empty;
                for (int index = 0; index < totalColumns; index++)
                {
                    blnProceed = false;
                    //get if cell mapping contains Linitem data. when doesn't have then populate into do while (ID Column)
                    if (IsBapiShuttleFile)
                    {
                        // strData is assigned only inside this BAPI block, so outside BAPI files
                        // it keeps its previous value.
                        if (objDataTable.Columns[index].ColumnName.Contains("<#>") &&
                            !objDataTable.Columns[index].ColumnName.StartsWith(FixedValue,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            strData =
                                objDataTable.Columns[index].ColumnName.Substring(0,
                                    objDataTable.Columns[index].ColumnName.IndexOf("<#>"));
                        }
                        else if (objDataTable.Columns[index].ColumnName.StartsWith(FixedValue,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            emptyfound++;
                            continue;
                        }
                        else
                            strData = objDataTable.Columns[index].ColumnName;
                    }

                    // Any address that ExcelUtils.CellExists rejects is a line item. It is counted
                    // only on the first call because of mblnLineItemCounted, and it is counted
                    // whether or not the cell is blank.
                    if (_mappingPatternType == MappingPatternType.CellBased &&
                        !ExcelUtils.CellExists(strData, dataSourceName.Filename))
                    {
                        if (!mblnLineItemCounted)
                            mintLineItemCount++;
                        blnProceed = true;
                    }

                    var strSSGData = Read(strData);

                    if (IsBapiShuttleFile && objDataTable.Columns[index].ExtendedProperties.ContainsValue("Date"))
                    {
                        var dateEnUS = new CultureInfo(CultureInfo.InstalledUICulture.Name);
                        DateTime dtEnUS;
                        bool isDate = DateTime.TryParse(strSSGData, dateEnUS, DateTimeStyles.None, out dtEnUS);
                        if (isDate)
                        {
                            strSSGData = dtEnUS.ToString("yyyyMMdd");
                        }
                    }

                    if (IsBapiShuttleFile && string.IsNullOrEmpty(strSSGData) && strData.IndexOf("!") > -1)
                    {
                        // A blank '!' address is stored as its own text with no row number, and
                        // only the exact address !LOOP! is left unset.
                        if (!strData.Equals("!LOOP!", StringComparison.InvariantCultureIgnoreCase))
                        {
                            objDataRow[index] = strData;
                        }
                    }
                    else if (string.IsNullOrEmpty(strSSGData))
                    {
                        if (blnProceed)
                            emptyfound++;
                        objDataRow[index] = string.Empty;
                    }
                    else
                        objDataRow[index] = strSSGData;
                }

                // From now on mintLineItemCount keeps the total taken from this first row.
                mblnLineItemCounted = true;
                if (mintLineItemCount > -1 && mintLineItemCount == emptyfound)
                {
                    // A blank row raises the blank count. Below the threshold, the next row is
                    // read through the column-wise GetNextRow rather than by this method.
                    mrows.EmptyRowsCount++;
                    if (ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold == mrows.EmptyRowsCount)
                        mblnValue = false;
                    else
                        mblnValue = GetNextRow(ref objDataTable, runType, strDoWhileIdCheck,
                            null);
                }
                else
                {
                    objDataTable.Rows.Add(objDataRow);
                    mblnValue = true;
                    mrows.EmptyRowsCount = 0;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found",ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message, ex);
            }

            objLog.Debug("Reading next row from Row source : Success");
            return mblnValue;
        }

        /// <summary>
        /// Cell-based BAPI reader used by do-while loops. A row is blank only when every column
        /// counts as empty.
        /// </summary>
        protected bool GetNextRowCellBasedBapi(ref DataTable pobjDataTable, RunType pRunType, string pstrDoWhileIdCheck,
            ArrayList parrMappedFields)
        {
            objLog.Debug("Reading next row from Row source");
            int emptyfound = 0;
            DataRow objDataRow = pobjDataTable.NewRow();
            mintLineItemCount = 0;
            try
            {
                // The sheet's row count is the limit here, and mlngEndRow applies only when it is
                // non-zero.
                if (mrows.CurrentRow >= ApplicationOptions.Instance.MsOfficeStructure.RowCount)
                    return false;
                if (mlngEndRow != 0 && mrows.CurrentRow >= mlngEndRow)
                    return false;

                mrows.CurrentRow++;

                int totalColumns = pobjDataTable.Columns.Count;
                string strData = string.Empty;
                for (int index = 0; index < totalColumns; index++)
                {
                    strData = pobjDataTable.Columns[index].ColumnName;

                    //identifying multiscript scenario
                    if (IsBapiShuttleFile)
                    {
                        if (pobjDataTable.Columns[index].ColumnName.Contains("<#>") &&
                            !pobjDataTable.Columns[index].ColumnName.StartsWith(FixedValue,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            strData =
                                pobjDataTable.Columns[index].ColumnName.Substring(0,
                                    pobjDataTable.Columns[index].ColumnName.IndexOf("<#>"));
                        }
                        else if (pobjDataTable.Columns[index].ColumnName.StartsWith(FixedValue,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            emptyfound++;
                            continue;
                        }
                    }

                    // Read-from-SAP line-item columns add to mintReadFromSAPCount, which this
                    // method does not reset.
                    if (_mappingPatternType == MappingPatternType.CellBased &&
                        pobjDataTable.Columns[index].ColumnName.IndexOf('!') == -1 &&
                        !ExcelUtils.CellExists(pobjDataTable.Columns[index].ColumnName, dataSourceName.Filename))
                    {
                        if (pobjDataTable.Columns[index].Caption.Equals(EnuMappingType.READFROMSAP.ToString()))
                        {
                            mintReadFromSAPCount++;
                        }
                    }

                    var strSSGData = Read(strData);

                    // Blank '!' addresses get the address plus the row number, except those
                    // containing "!LOOP!", and neither case counts as empty.
                    if (string.IsNullOrEmpty(strSSGData) && IsBapiShuttleFile && strData.IndexOf("!") > -1)
                    {
                        if (!strData.Contains("!LOOP!"))
                        {
                            objDataRow[index] = strData + mrows.CurrentRow.ToString();
                        }
                    }
                    else if (string.IsNullOrEmpty(strSSGData))
                    {
                        // A blank column that is not read-from-SAP counts as empty and stays
                        // unset. A blank read-from-SAP column is set to an empty string and not
                        // counted. As a result, a table with any read-from-SAP or '!' placeholder
                        // column is never judged blank here.
                        if (!pobjDataTable.Columns[index].Caption.Equals(EnuMappingType.READFROMSAP.ToString()))
                            emptyfound++;
                        else
                        {
                            objDataRow[index] = string.Empty;
                        }
                    }
                    else
                        objDataRow[index] = strSSGData;
                }

                // All columns empty: the blank count rises, and the method recurses until the
                // threshold is reached.
                if (totalColumns == emptyfound)
                {
                    mrows.EmptyRowsCount++;
                    if (ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold == mrows.EmptyRowsCount)
                        mblnValue = false;
                    else
                        mblnValue = GetNextRowCellBasedBapi(ref pobjDataTable, pRunType, pstrDoWhileIdCheck,
                            null);
                }
                else
                {
                    pobjDataTable.Rows.Add(objDataRow);
                    mblnValue = true;
                    mrows.EmptyRowsCount = 0;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found",ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message, ex);
            }

            objLog.Debug("Reading next row from Row source : Success");
            return mblnValue;
        }

        /// <summary>
        /// Moves to the next entry of rangeArray, or to the first one when blnResetCounter is true.
        /// It sets CurrentRow one before the range start and sets EndRow. When the counter goes
        /// past the last range, only the counter changes.
        /// </summary>
        protected void InitRowNumbers(bool blnResetCounter)
        {
            objLog.Debug("Initializing Row number : Getting rows count to be run");
            if (rangeArray == null)
            {
                objLog.Debug("Range of array is null, returns");
                return;
            }
            if (blnResetCounter)
            {
                objLog.Debug("Reset counter is true, resetting");
                mintRngCounter = -1;
            }
            // The counter rises on every call, even past the upper bound, and the readers use this
            // to detect that no range is left.
            mintRngCounter++;
            if (mintRngCounter <= rangeArray.GetUpperBound(0))
            {
                if (mintRngCounter == 0)
                {
                    objLog.Debug("There is one range only");
                    // Start row minus one, so the caller's increment reads the start row. A range
                    // starting at 5 sets CurrentRow to 4.
                    mrows.CurrentRow = rangeArray[mintRngCounter, 0] - 1;
                }
                else
                {
                    objLog.Debug("There is more than one range");
                    mrows.CurrentRow = rangeArray[mintRngCounter, 0] - 1;
                }
                // An end of 0, or any cell-based mapping, runs to the sheet end. With a sheet row
                // count of N, EndRow becomes N - 1 and the array's end cell is overwritten with N.
                if (rangeArray[mintRngCounter, 1] == 0 || MappingPatternType == MappingPatternType.CellBased)
                {
                    objLog.Debug("End row is zero, running till end of sheet");
                    mrows.EndRow = ApplicationOptions.Instance.MsOfficeStructure.RowCount - 1;
                    rangeArray[mintRngCounter, 1] = ApplicationOptions.Instance.MsOfficeStructure.RowCount;
                }
                else
                {
                    // An explicit end row is capped at the sheet's row count.
                    mrows.EndRow = rangeArray[mintRngCounter, 1];
                    if (mrows.EndRow > ApplicationOptions.Instance.MsOfficeStructure.RowCount)
                        mrows.EndRow = ApplicationOptions.Instance.MsOfficeStructure.RowCount;
                }
            }
            objLog.Debug("Initializing Row number : Success");
        }

        protected string[] GetColumnsName(string strAppName, int intTotalCols)
        {
            objLog.Debug("Returns exported log comun names");
            // Fills 17 fixed header captions for the exported log. intTotalCols must be at least
            // 17, or the assignments throw IndexOutOfRangeException; extra slots stay null.
            var strColumns = new string[intTotalCols];
            strColumns[0] = ShuttleResource.IDG_SHUTTLEfile;
            strColumns[1] = ShuttleResource.IDG_Mode;
            strColumns[2] = ShuttleResource.IDG_Datafile;
            strColumns[3] = ShuttleResource.IDG_UploadDateTime;
            strColumns[4] = ShuttleResource.IDG_System;
            strColumns[5] = ShuttleResource.IDG_User;
            strColumns[6] = ShuttleResource.IDG_Client;
            strColumns[7] = ShuttleResource.IDG_Records;
            strColumns[8] = ShuttleResource.IDG_Errors;
            strColumns[9] = ShuttleResource.IDG_RunReason;
            strColumns[10] = ShuttleResource.IDG_ManualUploadTime;
            // This caption includes the application name through string.Format.
            strColumns[11] = string.Format(ShuttleResource.IDG_TxUploadTime, strAppName);
            strColumns[12] = ShuttleResource.IDG_TimeSavedPerRecord;
            strColumns[13] = ShuttleResource.IDG_TimeSavedTotal;
            strColumns[14] = ShuttleResource.IDG_RunFailReason;
            strColumns[15] = ShuttleResource.IDG_SAPTcode;
            strColumns[16] = ShuttleResource.IDG_RunTime;
            objLog.Debug("Returns exported log comun names : Success");
            return strColumns;
        }

        #region Structures

        /// <summary>
        /// Row position state shared by every reader. As a struct it must be changed through the
        /// mrows field, never through a copy.
        /// </summary>
        protected struct RowsTracker
        {
            public long MaxRowCount;
            public long CurrentRow;
            public long EmptyRowsCount;
            public long HeaderRow;
            public Stack StkDoHeaderRows;
            public long EndRow;
        }

        /// <summary>
        /// Multi-sheet position. PreviousSheetsStack holds the XML strings written by
        /// PushSheetValues, with the most recent entry on top.
        /// </summary>
        protected struct MultiSheetTracker // common structure for settingvalues for multisheet functionality
        {
            public string NextJoinKey;
            public string CurrentSheet;
            public string CurrentColumn;
            public Stack<string> PreviousSheetsStack;
        }

        #endregion //Structures

        /// <summary>
        /// Assigns consecutive sheet columns to the enabled field rows, then to the log column and
        /// the validation log column. For each one it writes the old mapping value under the new
        /// column name and remaps the command to that column.
        /// </summary>
        protected void AutoMap(ArrayList alstCommandList)
        {
            objLog.Debug("Auto mapping enabled rows");
            EnuRowType enuRowtype = EnuRowType.TEXT_ROW;
            short colNo = 0;
            string colName = string.Empty;

            // Positions on row 2 with end row 2, so later Write calls target a single row.
            mrows.CurrentRow = 2;
            mrows.EndRow = 2;

            objLog.Debug("Processing through each row in list");
            foreach (ShuttleCommand objBase in alstCommandList)
            {
                enuRowtype = objBase.RowType;
                // Field rows from BDCCURSOR_ROW through READFROMSAP_ROW are mapped unless their
                // description is "CHECKBOX", compared after trimming, ignoring case.
                if (objBase.Enable && enuRowtype >= EnuRowType.BDCCURSOR_ROW && enuRowtype <= EnuRowType.READFROMSAP_ROW)
                {
                    var objField = (FieldCmd) objBase;
                    if (objField.Description.ToUpperInvariant().Trim() != "CHECKBOX")
                    {
                        colNo++;
                        colName = ExcelUtils.GetColumnName(ref colNo);
                        Write(colName, objField.MappedToValue);
                        // The command is rewritten to point at its new column and is marked as
                        // upload-from-datasource, after its old mapped value has been written as
                        // the column's text.
                        objField.MappedToValue = colName;
                        objField.MappingType = EnuMappingType.UPLOADFROMDS;
                    }
                }
            }

            //Add log column also to the current excel file
            int pos = alstCommandList.IndexOf(new LogCol());
            // ArrayList.IndexOf finds the log column entry through the entry's Equals method. The
            // log column takes the next free column after the fields.
            if (pos > -1)
            {
                var objLogCol = alstCommandList[pos] as LogCol;
                colNo++;
                colName = ExcelUtils.GetColumnName(ref colNo);
                Write(colName, objLogCol.ColName);
                objLogCol.ColName = colName;
            }

            pos = alstCommandList.IndexOf(new ValidateLogCol());
            if (pos > -1)
            {
                var validateLogCol = alstCommandList[pos] as ValidateLogCol;
                colNo++;
                colName = ExcelUtils.GetColumnName(ref colNo);
                Write(colName, validateLogCol.ColName);
                validateLogCol.ColName = colName;
            }
            objLog.Debug("Auto mapping enabled rows : Success");
        }

        protected void CheckReadonlyAttrib()
        {
            objLog.Debug("Checking the readonly attribute of the file before opening");
            // Server files skip the check. A local file that does not exist, or that has the
            // read-only attribute, stops the open with a DataSourceException.
            if (!PathFunctions.IsServerFile(strFullFilename))
            {
                var myfile = new FileInfo(strFullFilename);
                if (!myfile.Exists)
                {
                    objLog.Error("Excel file is does not exist.");
                    throw new DataSourceException(string.Format(ShuttleResource.IDS_DataFilenotExist, strFullFilename));
                }

                if ((myfile.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    objLog.Error("Excel file is readonly");
                    throw new DataSourceException(ShuttleResource.IDM_FileReadOnlyorOpen);
                }
            }
        }

        protected bool IsNumeric(string strDataValue)
        {
            objLog.Debug("Checking if the String is numeric or not");
            bool blnRetVal = false;
            // Null is not numeric. Other text is trimmed and parsed with NumberStyles.Any in the
            // current culture, so separators, currency symbols, parentheses and exponents are
            // accepted. In en-US, "1,234.5" is numeric.
            if (strDataValue == null)
            {
                blnRetVal = false;
            }
            else
            {
                try
                {
                    double doubleData;
                    blnRetVal = Double.TryParse(strDataValue.Trim(),
                        NumberStyles.Any,
                        CultureInfo.CurrentCulture,
                        out doubleData
                    );
                }
                catch
                {
                    objLog.Error("Exception thrown during conversion, returns false");
                    blnRetVal = false;
                }
            }
            return blnRetVal;
        }

        /// <summary>
        /// Turns mapped-field header entries of the form marker, address, '!', description into
        /// header-cell entries. Entries without a '!' after the marker, or whose new address fails
        /// ExcelUtils.CellExists, are dropped, so the result can be shorter than the input.
        /// </summary>
        protected string[] ConvertMappedCellsToHeaderCells(string[] mappedColumns, string fileName)
        {
            var strMappedColumns = new List<string>();
            objLog.Debug("Converting mapped Values to header cells for Cell based Write Headers");
            for (var index = 0; index < mappedColumns.Length; index++)
            {
                // The first character is the '!' or '?' marker, and it is re-added unchanged to
                // the output.
                string strTemp = mappedColumns[index].Substring(1);

                var intIndexFilterInfo = strTemp.IndexOf("!");

                if (intIndexFilterInfo >= 0)
                {
                    strTemp = strTemp.Substring(0, intIndexFilterInfo);
                    // The form "column_row" names a row-offset cell, and the header cell is one
                    // row above it. "!B_5!Qty" becomes "!B4!Qty". Entries with more than one '_'
                    // or a non-numeric row are dropped.
                    var intStartRowMarker = strTemp.IndexOf('_');
                    if (intStartRowMarker > 0)
                    {
                        var arrayFields = strTemp.Split('_');
                        if (arrayFields.Length == 2)
                        {
                            long l;
                            var x = arrayFields[0];
                            if (long.TryParse(arrayFields[1], out l))
                            {
                                l = l - 1;
                                strTemp = string.Concat(x, l);
                                if (ExcelUtils.CellExists(strTemp, fileName))
                                {
                                    strMappedColumns.Add(string.Concat(mappedColumns[index][0], strTemp,
                                        mappedColumns[index].Substring(intIndexFilterInfo + 1)));
                                }
                            }
                        }
                    }
                    else if (ExcelUtils.CellExists(strTemp, fileName))
                    {
                        // For a plain cell, the column index from GetColumnNumberForSSG is reduced
                        // by one and converted back to a name, keeping the row number.
                        var colNameExcelApplication = ExcelUtils.GetColumnNameFromCell(strTemp);
                        var rowNoExceptApplication = ExcelUtils.GetRowNumberFromCell(strTemp);
                        var colNo = (short) (ExcelUtils.GetColumnNumberForSSG(colNameExcelApplication) - 1);
                        colNameExcelApplication = ExcelUtils.GetColumnNameForSSG(colNo);
                        strTemp = string.Concat(colNameExcelApplication, rowNoExceptApplication);
                        if (ExcelUtils.CellExists(strTemp, fileName))
                        {
                            strMappedColumns.Add(string.Concat(mappedColumns[index][0], strTemp,
                                mappedColumns[index].Substring(intIndexFilterInfo + 1)));
                        }
                    }
                }
            }
            objLog.Debug("Converting mapped Values to header cells for Cell based Write Headers : Success");
            return strMappedColumns.ToArray();
        }

        /// <summary>
        /// Builds header entries for every mapped field, each made of a marker ('!' upload, '?'
        /// read-from-SAP), an address, '!', a description and, for fields, a newline and the field
        /// name. Scripts with a BapiCommand take their fields from the BAPI definition; other
        /// scripts walk the enabled commands. Log, long-text and validation columns are added at
        /// the end.
        /// </summary>
        protected string[] GetMappedColumnList(ArrayList alstCommandList)
        {
            objLog.Debug("Getting mapped fields list");

            FieldCmd objField = null;
            int catVarsTablecmdIndexPos = -1, posLogCol = -1;
            int posBapi = alstCommandList.IndexOf(new BapiCommand());
            var alstFileds = new ArrayList();
            bool blnIsDoWhile = false;
            Stack<int> rowStack = null;
            // For cell-based mappings, a stack holds the start row of each open do-while. Fields
            // inside a loop get "_row" added to their address.
            if (_mappingPatternType == MappingPatternType.CellBased)
                rowStack = new Stack<int>();

            catVarsTablecmdIndexPos =
                alstCommandList.IndexOf(new CatVarsTableCmd());

            objLog.Debug("Iterating Commandlist to get mapped fields");
            if (posBapi < 0)
            {
                foreach (
                    var objBaseCmd in
                    alstCommandList.OfType<ShuttleCommand>()
                        .Where(objBaseCmd => objBaseCmd != null)
                        .Where(objBaseCmd => objBaseCmd.Enable))
                {
                    // Field rows strictly after BDCCURSOR_ROW, up to READFROMSAP_ROW, are taken;
                    // null or disabled commands are already filtered out.
                    if (objBaseCmd.RowType > EnuRowType.BDCCURSOR_ROW &&
                        objBaseCmd.RowType <= EnuRowType.READFROMSAP_ROW)
                    {
                        objField = (FieldCmd) objBaseCmd;
                        if (objField.MappedToValue != null)
                        {
                            var strMappedField = objField.MappedToValue;
                            // Inside a cell-based loop that starts at row 5, a field mapped to "C"
                            // becomes "C_5", giving "!C_5!Desc" followed by a newline and the
                            // field name.
                            if (_mappingPatternType == MappingPatternType.CellBased && rowStack.Count > 0)
                                strMappedField = string.Concat(strMappedField, "_",
                                    rowStack.Peek());
                            if (objField.MappingType == EnuMappingType.READFROMSAP)
                            {
                                objLog.Debug("Mapped field is Read from SAP");
                                alstFileds.Add("?" + strMappedField + "!" +
                                               objField.Description + "\n" + objField.FieldName);
                            }
                                
                            else if (objField.MappingType == EnuMappingType.UPLOADFROMDS)
                            {
                                objLog.Debug("Mapped field is Upload field");
                                alstFileds.Add("!" + strMappedField + "!" +
                                    objField.Description + "\n" + objField.FieldName);
                            }
                        }
                    }
                    else
                    {
                        if (objBaseCmd.RowType == EnuRowType.DOCUMENT_UPLOAD)
                        {
                            var objDocUpload = (DocumentUploadCmd) objBaseCmd;

                            // Document-upload fields contribute only when they are mapped to an
                            // upload column.
                            foreach (var field in objDocUpload.DocUploadObject.ObjectFields)
                            {
                                if (!String.IsNullOrEmpty(field.MappedColName) &&
                                    field.MappingType == EnuMappingType.UPLOADFROMDS)
                                {
                                    alstFileds.Add("!" + field.MappedColName + "!" +
                                                   field.Description + "\n" + field.Name);
                                }
                            }
                           
                        }
                        else if (objBaseCmd.RowType == EnuRowType.DOWHILE_ROW)
                        {
                            objLog.Debug("Mapped field is Do while field");
                            blnIsDoWhile = true;
                            var doWhileCmd = (DoWhileCmd) objBaseCmd;
                            if (_isMultipleSheet)
                            {
                                // Multi-sheet loops add two join-key header entries, one for the
                                // loop's own sheet and column and one for the parent sheet and
                                // column.
                                alstFileds.Add("!" + doWhileCmd.CurrentSheetName +
                                               ":" + doWhileCmd.CurrentColumnName + "!Parent Join Key Column");
                                alstFileds.Add("!" + doWhileCmd.ParentSheetName +
                                               ":" + doWhileCmd.ParentColumName + "!Join Key Column");
                            }
                            else if (_mappingPatternType == MappingPatternType.CellBased)
                            {
                                if (doWhileCmd.IdBased)
                                {
                                    // ID-based cell loops start at row 2, and the ID column itself
                                    // becomes a header entry at that row. Other cell loops push
                                    // their StartRowXL without an entry.
                                    rowStack.Push(2);
                                    alstFileds.Add("!" + doWhileCmd.IDCol + "_" +
                                                   rowStack.Peek() + "!ID Column");
                                }
                                else
                                    rowStack.Push(Convert.ToInt32(doWhileCmd.StartRowXL));
                            }
                            else
                            {
                                alstFileds.Add("!" + doWhileCmd.IDCol +
                                               "!ID Column");
                            }
                        }
                        else if (objBaseCmd.RowType == EnuRowType.LOOP_ROW &&
                            _mappingPatternType == MappingPatternType.CellBased)
                        {
                            // Closes the innermost cell-based loop. Each LOOP_ROW must follow a
                            // matching DOWHILE_ROW, because popping an empty stack throws.
                            rowStack.Pop();
                        }
                    }
                }
            }
            else
            {
                Bapi bapia = null;
                BapiCommand objBapiCmd = null;
                try
                {
                    // Only the first BapiCommand is used; its text is deserialized into a Bapi
                    // object and its mapped fields are added.
                    objBapiCmd = alstCommandList[posBapi] as BapiCommand;
                    bapia = Controller.DeserializeToObject(objBapiCmd.Text) as Bapi;
                    GetMappedColumnsFromBapi(alstFileds, bapia);
                }
                finally
                {
                    bapia = null;
                    objBapiCmd = null;
                }
            }

            //Get mapped fields from CatVarsTableCmd command
            if (catVarsTablecmdIndexPos > -1)
            {
                // Long-text fields come from the text after the first ";+CVM," marker. Items
                // starting with '!' are labelled with their position in the split list, which
                // counts the marker itself as 0. For ";+CVM,!A,B,!C" this gives "!A!Long Text - 1"
                // and "!C!Long Text - 3".
                var text = ((CatVarsTableCmd) alstCommandList[catVarsTablecmdIndexPos]).Text.ToString();

                if (text.IndexOf(";+CVM,", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    short blnLongTextIndex = 0;
                    string[] strMultipleFields =
                        text.Substring(text.IndexOf(";+CVM,", StringComparison.InvariantCultureIgnoreCase)).Split(',');
                    foreach (string strItemValue in strMultipleFields)
                    {
                        if (strItemValue.IndexOf("!") == 0)
                        {
                            objLog.Debug("Mapped field is Long Text control field");
                            alstFileds.Add("!" + strItemValue.Substring(1) + "!Long Text - " + blnLongTextIndex);
                        }

                        blnLongTextIndex++;
                    }
                }
            }

            posLogCol = alstCommandList.IndexOf(new LogCol());
            if (posLogCol > -1)
            {
                // On a multi-sheet source a log column without "sheet:" is prefixed with the
                // header sheet from MultipleSheetMapping, and it is not added when no such command
                // exists. Cell-based mappings use the log-cell caption.
                var strColName = ((LogCol) (alstCommandList[posLogCol])).ColName;

                if (_isMultipleSheet && !strColName.Contains(":"))
                {
                    int index = alstCommandList.IndexOf(new MultipleSheetMapping());
                    if (index > -1)
                    {
                        var xlSheet = ((MultipleSheetMapping) (alstCommandList[index])).HeaderSheet;
                        alstFileds.Add("!" + xlSheet + ":" + strColName + "!" + ShuttleResource.IDS_LogColumn);
                    }
                }
                else if (_mappingPatternType == MappingPatternType.CellBased)
                    alstFileds.Add("!" + strColName + "!" + ShuttleResource.IDS_LogCell);
                else
                    alstFileds.Add("!" + strColName + "!" + ShuttleResource.IDS_LogColumn);
            }

            posLogCol = alstCommandList.IndexOf(new ExtLogCol());
            if (posLogCol > -1)
            {
                var extLogcol = ((ExtLogCol) (alstCommandList[posLogCol]));
                // The extended log becomes a column only when it is written as text.
                if (extLogcol.ExtLogType == ExtendedLogType.AsText)
                {
                    var strColName = extLogcol.ColName;

                    if (_isMultipleSheet && !strColName.Contains(":"))
                    {
                        int index = alstCommandList.IndexOf(new MultipleSheetMapping());
                        if (index > -1)
                        {
                            var xlSheet = ((MultipleSheetMapping) (alstCommandList[index])).HeaderSheet;
                            alstFileds.Add("!" + xlSheet + ":" + strColName + "!" + ShuttleResource.IDS_ExtLog);
                        }
                    }
                    else
                        alstFileds.Add("!" + strColName + "!" + ShuttleResource.IDS_ExtLog);
                }
            }

            posLogCol = alstCommandList.IndexOf(new ValidateLogCol());
            // The validation log column is added only on single-sheet sources, when it has a name
            // and is active. Cell-based scripts with a do-while place it at row 2.
            if (posLogCol > -1 && !_isMultipleSheet && !string.IsNullOrEmpty(((ValidateLogCol) (alstCommandList[posLogCol])).ColName) && ((ValidateLogCol)(alstCommandList[posLogCol])).Active)
            {
                if (_mappingPatternType == MappingPatternType.CellBased && blnIsDoWhile != false)
                    alstFileds.Add("!" + ((ValidateLogCol) (alstCommandList[posLogCol])).ColName + "_" + 2 + "!" +
                                   ShuttleResource.IDS_ValidationLogColumn);
                else
                    alstFileds.Add("!" + ((ValidateLogCol) (alstCommandList[posLogCol])).ColName + "!" +
                                   ShuttleResource.IDS_ValidationLogColumn);
            }


            //Setup of the warning log for Google
            if (this is GoogleSpreadSheet)
            {
                // The warning log column is added only for GoogleSpreadSheet sources, when it has
                // a name and is active.
                posLogCol = alstCommandList.IndexOf(new WarningLogCol());
                if (posLogCol > -1 && !string.IsNullOrEmpty(((WarningLogCol)(alstCommandList[posLogCol])).ColName) && ((WarningLogCol)(alstCommandList[posLogCol])).Active)
                {
                    if (_mappingPatternType == MappingPatternType.CellBased)
                        alstFileds.Add("!" + ((WarningLogCol)(alstCommandList[posLogCol])).ColName + "!" +
                                       ShuttleResource.IDS_WarningLogCell);
                    else
                        alstFileds.Add("!" + ((WarningLogCol)(alstCommandList[posLogCol])).ColName + "!" +
                                       ShuttleResource.IDS_WarningLogCol);
                }
            }

            objLog.Debug("Mapped field list found");
            // Every entry added above is a string, so the typed array conversion holds.
            return (string[])alstFileds.ToArray(typeof(string));
        }

        /// <summary>
        /// Adds BAPI header entries: first structure fields, then table fields with the loop key
        /// columns of each table category. A field is taken only when it is enabled, selected,
        /// EnableDisable is set, and its mapping type matches by name, ignoring case.
        /// </summary>
        protected void GetMappedColumnsFromBapi(ArrayList objColumns, Bapi pobjBapiXmlObject)
        {
            IEnumerable<Category> enumCats = null;

            enumCats = GetStructureCategories(pobjBapiXmlObject);

            foreach (var objCat in enumCats)
            {
                foreach (var objStr in objCat.Structure)
                {
                    var enumFieldsUploadEnable = from c in objStr.Fields
                                                 where
                                                     c.Enable && c.Selected && c.EnableDisable &&
                                                     c.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                                 select c;

                    if (enumFieldsUploadEnable.Count() > 0)
                    {
                        foreach (var objBapiField in enumFieldsUploadEnable)
                        {
                            // Structure entries have the form "!value!description", a newline,
                            // then "base-name". Read-from-SAP fields use '?' instead of '!'.
                            objColumns.Add("!" + objBapiField.FieldValue + "!" + objBapiField.FieldDescription +
                                           "\n" + objBapiField.BaseName + "-" + objBapiField.Name);
                        }
                    }

                    var enumFieldsSAP = from c in objStr.Fields
                                        where
                                            c.Enable && c.Selected && c.EnableDisable &&
                                            c.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                        select c;

                    if (enumFieldsSAP.Count() > 0)
                    {
                        foreach (var objBapiField in enumFieldsSAP)
                        {
                            objColumns.Add("?" + objBapiField.FieldValue + "!" + objBapiField.FieldDescription +
                                           "\n" + objBapiField.BaseName + "-" + objBapiField.Name);
                        }
                    }
                }
            }

            enumCats = GetTableCategories(pobjBapiXmlObject);

            foreach (var objCat in enumCats)
            {
                long firstRow = 0;
                // Cell-based tables add "_row" to their field addresses. ID-based loops use row 2;
                // other loops use the loop's start row, and a category whose start row is not
                // numeric is skipped.
                if (_mappingPatternType == MappingPatternType.CellBased)
                {
                    DoWhileCmd loopingRow = new DoWhileCmd();
                    loopingRow.Parse(objCat.LoopingRows, 0, 0);
                    if (loopingRow.IdBased)
                    {
                        firstRow = 2;
                    }
                    else
                    {
                        firstRow = Convert.ToInt32(loopingRow.StartRowXL);
                        if (!long.TryParse(loopingRow.StartRowXL, out firstRow))
                            continue;
                    }
                }
                else if (_isMultipleSheet && !string.IsNullOrEmpty(objCat.MultiLoopInfo))
                {
                    // Multi-sheet categories with loop info add the same two join-key header
                    // entries as multi-sheet do-whiles.
                    var doWhileMulti = new DoWhileCmd();
                    doWhileMulti.Parse(objCat.MultiLoopInfo, 0, 0);
                    objColumns.Add("!" + doWhileMulti.CurrentSheetName + ":" +
                                   doWhileMulti.CurrentColumnName + "!Parent Join Key Column");
                    objColumns.Add("!" + doWhileMulti.ParentSheetName + ":" +
                                   doWhileMulti.ParentColumName + "!Join Key Column");

                }
                else if (!string.IsNullOrEmpty(objCat.LoopHeaderData))
                    objColumns.Add("!" + objCat.LoopHeaderData.Split(',')[1] +
                                   "!ID Column");

                foreach (var objTable in objCat.Table)
                {
                    var enumTableFieldsUploadEnable = from c in objTable.Fields
                                                      where
                                                          c.Enable && c.Selected && c.EnableDisable &&
                                                          c.MappingType.Equals(EnuMappingType.UPLOADFROMDS.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                                      select c;

                    if (enumTableFieldsUploadEnable.Count() > 0)
                    {
                        foreach (var objBapiField in enumTableFieldsUploadEnable)
                        {
                            if (_mappingPatternType == MappingPatternType.CellBased)
                            {
                                // With a first row of 5, value "D" becomes "!D_5!" followed by the
                                // description.
                                objColumns.Add("!" + objBapiField.FieldValue + "_" + firstRow + "!" +
                                               objBapiField.FieldDescription + "\n" + objBapiField.BaseName +
                                               "-" + objBapiField.Name);
                            }
                            else
                                objColumns.Add("!" + objBapiField.FieldValue + "!" +
                                               objBapiField.FieldDescription +
                                               "\n" + objBapiField.BaseName + "-" + objBapiField.Name);
                        }
                    }

                    var enumTableFieldsSAP = from c in objTable.Fields
                                             where
                                                 c.Enable && c.Selected && c.EnableDisable &&
                                                 c.MappingType.Equals(EnuMappingType.READFROMSAP.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                             select c;

                    if (enumTableFieldsSAP.Count() > 0)
                    {
                        foreach (var objBapiField in enumTableFieldsSAP)
                        {
                            if (_mappingPatternType == MappingPatternType.CellBased)
                            {
                                objColumns.Add("?" + objBapiField.FieldValue + "_" + firstRow + "!" +
                                               objBapiField.FieldDescription + "\n" + objBapiField.BaseName +
                                               "-" + objBapiField.Name);
                            }
                            else
                                objColumns.Add("?" + objBapiField.FieldValue + "!" + objBapiField.FieldDescription +
                                               "\n" + objBapiField.BaseName + "-" + objBapiField.Name);
                        }
                    }
                }
            }
        }

        protected IEnumerable<Category> GetTableCategories(Bapi pobjBapiXmlObject)
        {
            // Categories with at least one table. A category that also has structures appears in
            // both this list and the structure list.
            return from c in pobjBapiXmlObject.Information.Category
                   where c.Table.Count > 0
                   select c;
        }

        protected IEnumerable<Category> GetStructureCategories(Bapi pobjBapiXmlObject)
        {
            return from c in pobjBapiXmlObject.Information.Category
                   where c.Structure.Count > 0
                   select c;
        }

        protected virtual bool IsRepostableRow()
        {
            // GetNextRepostableRow keeps only rows for which this returns true; at this level no
            // row qualifies.
            return false;
        }

        protected virtual bool IsErrorRow()
        {
            // GetNextErrRow keeps only rows for which this returns true; at this level no row
            // qualifies.
            return false;
        }

        protected virtual string HasFormula(string pstrCellAddress)
        {
            // An empty string means the cell is read as a value rather than as a get/set address.
            return string.Empty;
        }

        protected string GetJoinKeyForSheet(string pSheetName, string pColumnName)
        {
            string joinKey = string.Empty;
            try
            {
                // Moves CurrentRow to the last saved row for the sheet (1 if none) and reads the
                // column there. The caller must already have selected that sheet, and CurrentRow
                // stays moved afterwards.
                mrows.CurrentRow = GetLastRowNumberForSheet(pSheetName);
                joinKey = Read(pColumnName);
            }
            catch (Exception ex)
            {
                objLog.Error("Error ocuured at GetJoinKeyForSheet",ex);
                throw ex;
            }

            objLog.Info("GetJoinKeyForSheet :: Success");
            return joinKey;
        }

        /// <summary>
        ///     Works like GetNextRow, but only keeps rows that are marked as repostable.
        /// </summary>
        protected bool GetNextRepostableRow(DataTable pobjDataTable)
        {
            // The range check uses the sheet's row count and the range end row, and moves to the
            // next range exactly as GetNextRow does.
            objLog.Debug("Getting next Repostable row");
            var emptyfound = 0;
            DataRow objDataRow = pobjDataTable.NewRow();
            try
            {
                if (mrows.CurrentRow >= ApplicationOptions.Instance.MsOfficeStructure.RowCount ||
                    mrows.CurrentRow >= mrows.EndRow)
                {
                    if (mintRngCounter > RangeArray.GetUpperBound(0) - 1)
                        return false;

                    InitRowNumbers(false);
                }
                int totalColumns = pobjDataTable.Columns.Count;
                // The row is advanced before IsRepostableRow is asked, so the check concerns the
                // new row.
                mrows.CurrentRow++;

                var blnPostable = IsRepostableRow();

                if (blnPostable)
                {
                    objLog.Debug("Row is Postable, fill Data row Object");
                    string strData = string.Empty;
                    for (int index = 0; index < totalColumns; index++)
                    {
                        // Multi-sheet names are reduced to the address after ':', and no filter by
                        // sheet is applied here.
                        if (_isMultipleSheet)
                            strData = pobjDataTable.Columns[index].ColumnName.Split(":".ToCharArray())[1];
                        else
                            strData = pobjDataTable.Columns[index].ColumnName;


                        if (IsBapiShuttleFile)
                        {
                            if (strData.IndexOf("<#>") > -1 && !strData.StartsWith(FixedValue))
                            {
                                strData = strData.Substring(0, strData.IndexOf("<#>"));
                            }
                            else if (strData.StartsWith(FixedValue))
                            {
                                emptyfound++;
                                continue;
                            }
                        }

                        var strSSGData = Read(strData);

                        if (IsBapiShuttleFile && string.IsNullOrEmpty(strSSGData) && strData.IndexOf("!") > -1)
                        {
                            if (!strData.Contains("!LOOP!"))
                            {
                                objDataRow[index] = strData + mrows.CurrentRow.ToString();
                            }
                        }
                        else if (!string.IsNullOrEmpty(strSSGData))
                        {
                            if (mblnGetSetValues)
                            {
                                string strAddress = HasFormula(strData);
                                if (strAddress.Length > 0)
                                    objDataRow[index] = "_GetSetAddress_" + strAddress;
                                else
                                    objDataRow[index] = strSSGData;
                            }
                            else
                                objDataRow[index] = strSSGData;
                        }
                        else
                        {
                            objDataRow[index] = string.Empty;
                            emptyfound++;
                        }
                    }
                }
                if (blnPostable)
                {
                    objLog.Debug("Row is Repostable");
                    if (totalColumns == emptyfound)
                    {
                        // Inside a do-while an empty repostable row ends the loop with false and
                        // leaves mblnValue unchanged.
                        if (mblnDoWhile)
                            return false;

                        mrows.EmptyRowsCount++;
                        if (ApplicationOptions.Instance.DataSourceDefaults.EmtpyRow_Threshold ==
                            mrows.EmptyRowsCount)
                            mblnValue = false;
                        else
                            mblnValue = GetNextRepostableRow(pobjDataTable);
                    }
                    else
                    {
                        pobjDataTable.Rows.Add(objDataRow);
                        mblnValue = true;
                        mrows.EmptyRowsCount = 0;
                    }
                }
                else
                {
                    // A row that is not repostable is skipped without counting as blank, so each
                    // skipped row adds one level of recursion.
                    mblnValue = GetNextRepostableRow(pobjDataTable);
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message, ex);
            }

            objLog.Debug("Getting next Repostable row : Success");
            return mblnValue;
        }

        /// <summary>
        ///     Works like GetNextRow, but only keeps rows that are marked as error rows.
        /// </summary>
        protected bool GetNextErrRow(DataTable pobjDataTable)
        {
            // Unlike GetNextRepostableRow, this method does not advance CurrentRow before calling
            // IsErrorRow. Only InitRowNumbers moves the position here.
            objLog.Debug("Getting Next Error Row");
            var emptyfound = 0;
            DataRow objDataRow = pobjDataTable.NewRow();
            try
            {
                if (mrows.CurrentRow >= ApplicationOptions.Instance.MsOfficeStructure.RowCount ||
                    mrows.CurrentRow >= mrows.EndRow)
                {
                    if (mintRngCounter > RangeArray.GetUpperBound(0) - 1)
                    {
                        mblnValue = false;
                        return false;
                    }
                    InitRowNumbers(false);
                }

                int totalColumns = pobjDataTable.Columns.Count;
                if (IsErrorRow())
                {
                    objLog.Debug("It's Error Row, filling Data row object, used to Run data table later on");
                    string strData = string.Empty;
                    for (int index = 0; index < totalColumns; index++)
                    {
                        if (_isMultipleSheet)
                            strData = pobjDataTable.Columns[index].ColumnName.Split(":".ToCharArray())[1];
                        else
                            strData = pobjDataTable.Columns[index].ColumnName;

                        if (IsBapiShuttleFile)
                        {
                            if (strData.IndexOf("<#>") > -1 && !strData.StartsWith(FixedValue))
                            {
                                strData = strData.Substring(0, strData.IndexOf("<#>"));
                            }
                            else if (strData.StartsWith(FixedValue))
                            {
                                emptyfound++;
                                continue;
                            }
                        }

                        var strSSGData = Read(strData);

                        // BAPI date columns are converted to yyyyMMdd as in GetNextRow; text that
                        // does not parse is kept.
                        if (IsBapiShuttleFile &&
                            pobjDataTable.Columns[index].ExtendedProperties.ContainsValue("Date"))
                        {
                            var dateEnUS = new CultureInfo(CultureInfo.InstalledUICulture.Name);
                            DateTime dtEnUS;
                            bool isDate = DateTime.TryParse(strSSGData, dateEnUS, DateTimeStyles.None,
                                out dtEnUS);
                            if (isDate)
                            {
                                strSSGData = dtEnUS.ToString("yyyyMMdd");
                            }
                        }

                        if (IsBapiShuttleFile && string.IsNullOrEmpty(strSSGData) && strData.IndexOf("!") > -1)
                        {
                            if (!strData.Contains("!LOOP!"))
                            {
                                objDataRow[index] = strData + mrows.CurrentRow.ToString();
                            }
                        }
                        else if (!string.IsNullOrEmpty(strSSGData))
                        {
                            if (mblnGetSetValues)
                            {
                                string strAddress = HasFormula(strData);
                                if (strAddress.Length > 0)
                                    objDataRow[index] = "_GetSetAddress_" + strAddress;
                                else
                                    objDataRow[index] = strSSGData;
                            }
                            else
                                objDataRow[index] = strSSGData;
                        }
                        else
                        {
                            objDataRow[index] = string.Empty;
                            emptyfound++;
                        }
                    }
                }
                else
                {
                    // For a non-error row, mblnStopRun ends the search at once; otherwise the row
                    // counts as fully empty.
                    if (mblnStopRun)
                    {
                        mblnValue = false;
                        return false;
                    }
                    emptyfound = pobjDataTable.Columns.Count;
                }
                // No blank-row threshold is checked here; a run of non-error rows keeps recursing.
                // Inside a do-while an all-empty row is still added.
                if (totalColumns == emptyfound && mblnDoWhile == false)
                {
                    mrows.EmptyRowsCount++;
                    mblnValue = GetNextErrRow(pobjDataTable);
                }
                else
                {
                    pobjDataTable.Rows.Add(objDataRow);
                    mblnValue = true;
                    mrows.EmptyRowsCount = 0;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                // The wrapped message also carries the inner exception's stack trace.
                throw new DataSourceException(
                    ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message + "\n\n" + ex.StackTrace, ex);
            }

            objLog.Debug("Getting Next Error Row : Success");
            return mblnValue;
        }

        #endregion //Methods
    }
}
