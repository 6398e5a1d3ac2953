/*
 * Puts the engine's Excel data source onto an in-memory SpreadsheetGear workbook, either loaded
 * from disk or from DataSourceStream on web service calls, or created new. The engine runs the
 * data source in a fixed order: Validate marks the source as opened for a run, checks the row
 * limits and the sheet, and opens the workbook. Then Read, Write, WriteLog and IsErrorRow work on
 * the sheet named by rowSource.SheetName, at rows that mrows tracks, and Save writes the workbook
 * back in the format its extension implies. The publish, auto-map, export and preview paths reopen
 * the source with mOpeningXLFrom set differently, so missing workbooks and sheets are created
 * instead of reported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Spreadsheet = SpreadsheetGear;

using ShuttleEngine.CommandManager;

using ShuttleEngine;
using ShuttleEngine.AppOptions;
using ShuttleEngine.ShuttleFile;
using static ShuttleEngine.ShuttleFile.TxScript;
using ShuttleEngine.UtilityFiles;

using SpreadsheetGear;

using ArrayList = System.Collections.ArrayList;

namespace ShuttleEngine.DataSources
{
    /// <summary>
    /// The SpreadSheetGear class provides the functionalities to perform on MS Excel workbook.
    /// This class derives from the base class DataSource.
    /// </summary>
    public sealed class SpreadSheetGear : ExcelDataSource
    {
        #region private data members

        /// <summary>
        /// Object of MsExcel Workbook
        /// </summary>
        private IWorkbook mobjWorkbook;

        /// <summary>
        /// set of the workbook
        /// </summary>
        private IWorkbookSet mobjWorkbookSet;

        /// <summary>
        /// List Of worksheet names used in the excel file
        /// </summary>
        private List<string> _workSheets;

        /// <summary>
        /// Stored reference of spreadsheet control
        /// </summary>
        private Spreadsheet.IRange mrange;

        /// <summary>
        /// Raised to ask the user how to proceed while exporting.
        /// </summary>
        private event PublishEventyHandler Export;

        /// <summary>
        /// Used only by ReadXLobjectFromROT to list the monikers of documents that running programs
        /// have registered. The return value is an HRESULT, and anything other than 0 makes the
        /// caller give up without an error.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "GetRunningObjectTable")]
        private static extern int GetRunningObjectTable(uint reserved, out IRunningObjectTable pprot);

        /// <summary>
        /// IMoniker.GetDisplayName needs a bind context, so one is created for each moniker and
        /// released right after its name is read.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CreateBindCtx")]
        private static extern int CreateBindCtx(uint reserved, out IBindCtx pctx);

        #endregion

        #region public constructors, destructors

        /// <summary>
        /// Default public constructor of the SpreadSheetGear class.
        /// </summary>
        public SpreadSheetGear()
        {
            // InitStructures must run before any other member, because Read, Write and the log
            // methods all dereference mrows and _sheetTracker.
            objLog.Debug("Workbook constructor called.");
            InitStructures();
            objLog.Debug("Workbook constructor called : Success");
        }

        /// <summary>
        /// Constructor of SpreadsheetGear class which takes TXR filename to work with this TXR file.
        /// </summary>
        /// <param name="strTxnFilename">
        /// Name of the TXR file to process.
        /// </param>
        public SpreadSheetGear(string strTxnFilename)
            : this()
        {
            // Chained to the default constructor, so the row trackers already exist when the
            // script file name is stored.
            this.TxrFilename = strTxnFilename;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the array of worksheet names used in the excel file
        /// </summary>
        /// <returns>The worksheet names .</returns>
        public override List<string> XLSheetNames
        {
            get
            {
                // A list that was never filled (before OpenDatasource) and an empty list both come
                // back as null, so callers must test for null rather than for Count.
                if (this._workSheets != null && this._workSheets.Count > 0)
                {
                    return this._workSheets;
                }

                return null;
            }
        }

        #endregion
        
        /// <summary>
        /// This function opens the datasource if it has already been created.
        /// </summary>
        public override void Open()
        {
            objLog.Debug("Calls opendatasource to open Excel file.");
            OpenDatasource();
            objLog.Debug("Calling to Opendatasource : Success");
        }

        /// <summary>
        /// This function opens the excel workbook with the specified filename 
        /// and creates a new excel workbook with the filename, if the file does not exist.
        /// </summary>
        public override void OpenDatasource()
        {
            objLog.Debug("Opening Excel workbook with the specified filename");
            // When this becomes true, the read-only and marked-as-final checks below are skipped
            // for the file.
            bool blnIsChckedOut = false;

            if (DatasourceExists())
            {
                objLog.Debug("Get excel workbook object");
                GetExcelBook();
                objLog.Debug("Excel workbook object initialized");

                // Read-only status comes from whether the active sheet's cells allow editing, not
                // from the file's attributes. A protected active sheet therefore makes the whole
                // source read-only.
                mReadonly = !mobjWorkbook.ActiveWorksheet.Cells.AllowEdit;
                // For the Enterprise app type, an .xls path that PathFunctions.IsServerFile
                // accepts is treated as checked out, and the two checks that would otherwise throw
                // are skipped.
                if (AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.EnterpriseApp)
                {
                    string str = Path.GetExtension(strFullFilename);
                    if (str.Equals(".XLS", StringComparison.InvariantCultureIgnoreCase))
                    {
                            if (PathFunctions.IsServerFile(this.strFullFilename))
                            {
                                blnIsChckedOut = true;
                            }
                    }
                }


                if (!blnIsChckedOut)
                {
                    // On web service calls a read-only workbook is still used, because the result
                    // goes back through DataSourceStream rather than to the file.
                    if (this.mReadonly && !AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
                    {
                        throw new DataSourceException(Resource.ShuttleResource.IDM_FileReadOnlyorOpen);
                    }

                    if (WorkBookMarkedAsFinal())
                    {
                        throw new DataSourceException(Resource.ShuttleResource.IDM_FileMarkedAsFinal);
                    }
                }
            }
            else if (mOpeningXLFrom != OpeningXLFrom.Run)
            {
                // This branch is reached only when mOpeningXLFrom is not Run. During a run a
                // missing file is not created, and mobjWorkbook keeps whatever it held before.
                objLog.Debug("Datasource does not exist, so creating new excel workbook");

                //create a new workbook of excel
                mobjWorkbookSet = Spreadsheet.Factory.GetWorkbookSet();
                // The new workbook exists only in memory until Save is called.
                mobjWorkbook    = mobjWorkbookSet.Workbooks.Add();
                // FullName is set so that Save later chooses the file format from this file name's
                // extension.
                mobjWorkbook.FullName = this.dataSourceName.Filename;
                objLog.Debug("creating new excel workbook");
            }

            // Sheet names are refreshed after both branches, so XLSheetNames reflects the workbook
            // that was just loaded or created.
            this.SetXLSheetNames();

            objLog.Debug("Excel workbook is opened successfully");
        }

        /// <summary>
        /// This function opens the sheet in the workbook. If does not exist, a new sheet is created.
        /// </summary>
        public override void OpenRowsource()
        {
            objLog.Debug("OpenRowsource called to open sheet in Excel file");
            IWorksheet objWorkBookSheet = null;
            try
            {
                // During a run a missing sheet is not added, so Validate can report it; other
                // callers get a new sheet named after the row source.
                if (!this.RowsourceExists(rowSource.SheetName) && this.mOpeningXLFrom != OpeningXLFrom.Run)
                {
                    objLog.Debug("Sheet does not exists in Excel file.");
                    objWorkBookSheet = mobjWorkbook.Worksheets.Add();
                    objWorkBookSheet.Name = rowSource.SheetName;
                }
            }
            finally
            {
                objWorkBookSheet = null;
            }
            objLog.Debug("Sheet exists in Excel file");
        }

        public override void Save()
        {
            objLog.Debug("Saves excel workbook object.");
            if (mobjWorkbook != null)
            {
                if (AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
                {
                    //Save to memory
                    if (mobjWorkbook.FullName.EndsWith(".xls", StringComparison.InvariantCultureIgnoreCase))
                    {
                        DataSourceStream = mobjWorkbook.SaveToMemory(Spreadsheet.FileFormat.Excel8);
                    }
                    else if (mobjWorkbook.FullName.EndsWith(".xlsm", StringComparison.InvariantCultureIgnoreCase))
                    {
                        DataSourceStream = mobjWorkbook.SaveToMemory(Spreadsheet.FileFormat.XLSM);
                    }
                    else
                    {
                        DataSourceStream = mobjWorkbook.SaveToMemory(Spreadsheet.FileFormat.OpenXMLWorkbook);
                    }
                }
                else
                {
                    //Workbook is saved differently with xls and xlsx extension since SAVEAS does not
                    //conver workbooks properly from xlsx to xls and save
                    if (mobjWorkbook.FullName.EndsWith(".xls", StringComparison.InvariantCultureIgnoreCase))
                    {
                        mobjWorkbook.SaveAs(mobjWorkbook.FullName, FileFormat.Excel8);
                    }
                    else
                    {
                        mobjWorkbook.SaveAs(mobjWorkbook.FullName, FileFormat.OpenXMLWorkbook);
                    }
                }
                objLog.Debug("Excel file saved and updated with data");
            }
        }

        /// <summary>
        /// This function checks whether the given rowsource exists in the datasource.
        /// </summary>
        /// <param name="strRowSourceName">Name of the rowsource whose existence is to be checked.</param>
        /// <returns>True, if rowsource exists. False, otherwise.</returns>
        public override bool RowsourceExists(string strRowSourceName)
        {
            objLog.Debug("Checking the Rowsource existence.");
            bool blnReturnVal = false;
            IWorksheet objexcelSht = null;
            try
            {
                if (mobjWorkbook != null)
                {
                    // A missing sheet makes the indexer return null, which leaves the result
                    // false.
                    objexcelSht = mobjWorkbook.Worksheets[strRowSourceName];

                    if (objexcelSht != null)
                    {
                        blnReturnVal = true;
                        // Besides answering, a hit caches the range of the current row source's
                        // sheet in mrange. IsErrorRow later searches that cached range for the
                        // error prefix text.
                        mrange = mobjWorkbook.Worksheets[rowSource.SheetName].Range;
                    }
                }
                objLog.Debug("Checked the Rowsource existence.");
            }
            finally
            {
                objexcelSht = null;
            }
            return blnReturnVal;
        }

        /// <summary>
        /// This function validates the MsExcel file extension.
        /// MsExcel workbook must have xls extension.
        /// </summary>
        /// <returns>true, if the extension is valid else false.</returns>
        public override bool CheckExtension()
        {
            objLog.Debug("Checking excel file extension");
            string strExtCheck;
            bool blnReturnVal = false;
            // The name is trimmed and upper-cased so that each comparison below ignores case and
            // outer spaces.
            strExtCheck = dataSourceName.Filename.Trim().ToUpperInvariant();

            // Three conditions make an .xls name valid: it ends in ".XLS", it is not just that
            // extension after a backslash, and it is not only the extension. "C:\DATA\BOOK.XLS"
            // passes; "C:\DATA\.XLS" and ".XLS" fail.
            if (strExtCheck.EndsWith(".XLS") && !strExtCheck.EndsWith(@"\.XLS") && strExtCheck.Length != 4)
            {
                blnReturnVal = true;
            }
            else if ((int)ApplicationOptions.Instance.MsOfficeStructure.Version >= 12)
            {
                // The length test compares against 5, the length of ".XLSX", so a name made only
                // of the extension is rejected. The same test is repeated for .XLSM and .XLSB.
                if (strExtCheck.EndsWith(".XLSX") && !strExtCheck.EndsWith(@"\.XLSX") && strExtCheck.Length != 5)
                {
                    blnReturnVal = true;
                }
                else if (strExtCheck.EndsWith(".XLSM") && !strExtCheck.EndsWith(@"\.XLSM") && strExtCheck.Length != 5)
                {
                    blnReturnVal = true;
                }
                else if (strExtCheck.EndsWith(".XLSB") && !strExtCheck.EndsWith(@"\.XLSB") && strExtCheck.Length != 5)
                {
                    blnReturnVal = true;
                }
            }

            objLog.Debug("Excel datasource file extension is valid: " + blnReturnVal.ToString());
            return blnReturnVal;
        }

        /// <summary>
        /// This function writes the log to the tx log cell reference for each row.
        /// </summary>
        /// <param name="structLog">Struct containing the log message.</param>
        public override void WriteLineItemLog(ShuttleEngine.ShuttleFile.TxScript.LogStructure structLog, string strRowNumber)
        {
            objLog.Debug("Writing line item log.");
            string strLogCellRef = string.Empty;
            string strExtLogCellRef = string.Empty;
            string strLogMessagePrefix = string.Empty;

            // Nothing is written to a protected sheet, so both the log and the extended log cell
            // keep their old contents.
            if (!this.mobjWorkbook.Worksheets[rowSource.SheetName].ProtectContents)
            {
                // A log field that ExcelUtils.CellExists does not accept as a cell gets the row
                // number appended. Log field "H" with row "7" gives "H7"; a field it accepts is
                // used as it stands.
                if (!ExcelUtils.CellExists(structLog.LogField, dataSourceName.Filename))
                    strLogCellRef = structLog.LogField + strRowNumber;
                else
                    strLogCellRef = structLog.LogField;

                // The log cell is cleared first so a previous message and error colour do not
                // stay. Every write in this method is skipped when the cell does not allow
                // editing.
                if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellRef].AllowEdit)
                    mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellRef].Clear();

                if (!string.IsNullOrEmpty(structLog.ExtLogField))
                {
                    // The extended log field always gets the row number appended, unlike the main
                    // log field.
                    strExtLogCellRef = structLog.ExtLogField + strRowNumber;

                    if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCellRef].AllowEdit)
                        mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCellRef].Clear();
                }

                if (structLog.LogError == true)
                {
                    if (mshtErrMarkType == 0)
                    {
                        // ErrColor holds "red,green,blue" as decimal numbers, for example
                        // "255,0,0", and the three parts become the fill colour. A value with
                        // fewer than three parts throws here.
                        string[] arrErrClr = ApplicationOptions.Instance.DataSourceDefaults.ErrColor.Split(new[] { ',' });
                        if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellRef].AllowEdit)
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellRef].Interior.Color =
                                    Spreadsheet.Color.FromArgb(Convert.ToInt32(arrErrClr[0]), Convert.ToInt32(arrErrClr[1]), Convert.ToInt32(arrErrClr[2]));
                        if (!string.IsNullOrEmpty(strExtLogCellRef))
                        {
                            if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCellRef].AllowEdit)
                                mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCellRef].Interior.Color =
                                    Spreadsheet.Color.FromArgb(Convert.ToInt32(arrErrClr[0]), Convert.ToInt32(arrErrClr[1]), Convert.ToInt32(arrErrClr[2]));
                        }
                    }
                    else
                        strLogMessagePrefix = mstrErrPrefixTextForExcel;
                }

                if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellRef].AllowEdit)
                    mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellRef].Value =
                        strLogMessagePrefix + structLog.LogFieldMsg;

                if (!string.IsNullOrEmpty(strExtLogCellRef))
                {
                    if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCellRef].AllowEdit)
                        mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCellRef].Value =
                            strLogMessagePrefix + structLog.ExtLogFieldMsg;
                }
                objLog.Debug("Sheet contents are protected");
            }
            objLog.Debug("Line item log written : Success");
        }

        /// <summary>
        /// This function validates various things in Ms excel datasource before running.
        /// </summary>
        public override void Validate(ref LogStructure pobjLogStruct)
        {
            objLog.Debug("Validating MsExcel datasource information before running");
            // Setting Run before Open is what stops OpenDatasource from creating a missing
            // workbook and OpenRowsource from adding a missing sheet.
            mOpeningXLFrom = OpeningXLFrom.Run;

            if (!AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
            {
                this.CheckReadonlyAttrib();
                mOpeningXLFrom = OpeningXLFrom.Run;
            }

            // The row limit starts at the .xls maximum and is raised only for newer file types on
            // MsOfficeStructure.Version 12 or more. With Version 12, "a.xlsx" gets 1048576 rows,
            // while "a.xls" keeps 65536.
            AppOptions.ApplicationOptions.Instance.MsOfficeStructure.RowCount = 65536;

            if ((int)ApplicationOptions.Instance.MsOfficeStructure.Version >= 12)
            {
                if (!dataSourceName.Filename.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                {
                    AppOptions.ApplicationOptions.Instance.MsOfficeStructure.RowCount = 1048576;
                }
            }

            // The limit is copied into the row tracker before InitRowNumbers runs, so the start
            // and end rows are computed against this sheet size.
            mrows.MaxRowCount = AppOptions.ApplicationOptions.Instance.MsOfficeStructure.RowCount;

            InitRowNumbers(true);

            // A start row beyond the sheet's last row stops the run before the workbook is opened.
            // Starting at row 70000 in an .xls file fails here with the limit 65536 in the
            // message.
            if (mrows.CurrentRow > AppOptions.ApplicationOptions.Instance.MsOfficeStructure.RowCount)
            {
                objLog.Debug("Row doesn't exist in sheet");
                throw new DataSourceException(string.Format(Resource.ShuttleResource.IDM_StartRowExceeded,
                    AppOptions.ApplicationOptions.Instance.MsOfficeStructure.RowCount.ToString()));
            }

            Open();

            // Because mOpeningXLFrom is Run, OpenRowsource would not have added the sheet, so a
            // missing sheet is reported with its name and the file.
            if (!this.RowsourceExists(rowSource.SheetName) && this.mOpeningXLFrom == OpeningXLFrom.Run )
            {
                objLog.Debug("Sheet name doesn't exist");
                throw new DataSourceException(string.Format(Resource.ShuttleResource.IDM_SheetNotFoundinFile, rowSource.SheetName, dataSourceName.FullFilename));
            }

            // A read-only workbook returns here without the protection prompt, and the run goes on
            // with a workbook whose cells the write methods skip.
            if (this.mReadonly && !AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
            {
                objLog.Debug("Data source is already open, so it's read only");
                return;
            }

            DialogResult result;

            if (mobjWorkbook.Worksheets[rowSource.SheetName].ProtectContents)
            {
                objLog.Debug("work Sheet is Protected");

                // Web service calls cannot show a dialog, so a protected sheet is accepted as if
                // the user had answered Yes.
                result = DialogResult.Yes;

                if (!AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
                {
                    result = MessageBox.Show(Resource.ShuttleResource.IDM_SheetProtectedWarning,
                                             Resource.ShuttleResource.IDC_Warning, MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Warning);
                }

                if (result == DialogResult.No)
                {
                    // Answering No stops the run with a ShuttleFileException whose message is
                    // "Protected" rather than a DataSourceException.
                    throw new ShuttleFileException("Protected");
                }
            }
            objLog.Debug("Validating MsExcel datasource information before running : Success");
        }

        /// <summary>
        /// This function writes the given value into the specified cell of the rowsource.
        /// </summary>
        /// <param name="strField">Cell reference where the value is to be written</param>
        /// <param name="strValue">Value to write</param>
        public override void Write(string strField, string strValue)
        {
            objLog.Debug("Write Read from sap value in Cell");
            // The field is a column letter, and the current row completes the address: field "D"
            // on row 5 writes D5. A locked cell is skipped without an error.
            string strCellAddress = strField + mrows.CurrentRow.ToString();
            if (mobjWorkbook.Worksheets[rowSource.SheetName].Range[strCellAddress].AllowEdit)
            {
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[strCellAddress].Value = strValue;
                objLog.Debug("Write Read from sap value in Cell : Success");
            }
        }

        public override void WriteCell(string pstrCellAddress, string pstrValue)
        {
            objLog.Debug("Writing data to excel sheet");
            try
            {
                // Unlike Write, the address is used exactly as given. Any failure, for example an
                // address the sheet cannot parse, is wrapped in a DataSourceException with the
                // original message added.
                if (mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrCellAddress].AllowEdit)
                {
                    mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrCellAddress].Value = pstrValue;
                    objLog.Debug("Write Read from sap value in Cell : Success");
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(Resource.ShuttleResource.IDM_ErrWhileWritingExcel + "\n" + ex.Message, ex);
            }
            objLog.Debug("Writing data to excel sheet : Success");
        }

        public override void SetLogHeaderformat(string pstrColumnName, string pstrValue)
        {
            if (!mobjWorkbook.Worksheets[rowSource.SheetName].ProtectContents)
            {
                objLog.Debug("SetLogHeaderformat called to write log cell data");
                // The header always goes to row 1 of the log column, so column "H" writes H1.
                pstrColumnName = pstrColumnName + "1";
                // Rows[0, 1] is zero-based, so this sets the height of sheet row 1 to make room
                // for the wrapped header.
                mobjWorkbook.Worksheets[rowSource.SheetName].Range.Rows[0, 1].RowHeight = 65;
                mobjWorkbook.Worksheets[rowSource.SheetName].Range.Columns[pstrColumnName].ColumnWidth = 45;
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Value = pstrValue;
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Interior.Color = Spreadsheet.Color.FromArgb(255, 204, 0);
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Font.Bold = true;
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Font.Size = 8.43;
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Font.Name = "Tahoma";
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Font.Color = Spreadsheet.Color.FromArgb(0, 0, 255);
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Interior.PatternColorIndex = 44;
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumnName].Borders.LineStyle = LineStyle.ContinuousHeavy;
                objLog.Debug("Log cell written with header data : Success");
            }
        }

        /// <summary>
        /// This function opens the data source and writes down the values, that have been
        /// read from SAP into the excel cell.
        /// </summary>
        /// <param name="strReadFromSAP">Array containing the values that are to be
        /// written in the rowsource.</param>
        public override void Write(string[,] strReadFromSAP, bool blnValidate)
        {
            objLog.Debug("Writing data in rowsource in case of Read From SAP");
            string strWriteToBackUpSheet = string.Empty;
            // Rows past the sheet limit or past the run's end row are refused before anything is
            // written.
            if (mrows.CurrentRow > AppOptions.ApplicationOptions.Instance.MsOfficeStructure.RowCount || 
                mrows.CurrentRow > mrows.EndRow)
            {
                objLog.Error("Doesn't satisfy max/end row condition");
                throw new DataSourceException(Resource.ShuttleResource.IDM_RowstoRunExceeding_ErrWrite);
            }

            int intPos = 0;
            try
            {
                string strWriteCellAddress = string.Empty;
                int intDotPos;
                // The array has two columns, an address and a value, so half of its Length is the
                // number of pairs. A 6-element array gives 3 pairs.
                int intNoOfRows = strReadFromSAP.Length / 2;
                string strOrigSheet = string.Empty;
                objLog.Debug("Iterating through each row, For loop");
                for (int intCount = 0; intCount < intNoOfRows; intCount++)
                {
                    // Pairs with a null address or null value are skipped, so callers can leave
                    // unused slots in the array.
                    if (strReadFromSAP[intCount, 0] != null && strReadFromSAP[intCount, 1] != null)
                    {
                        strOrigSheet = string.Empty;
                        // A '!' marks a back-up sheet entry of the form "Backup!D.5". The text
                        // before '!' names the sheet, and the rest is the cell address.
                        intPos = strReadFromSAP[intCount, 0].IndexOf('!');
                        if (intPos > -1)//Back up sheet
                        {
                            objLog.Debug("Writing to back up sheet");
                            strOrigSheet = strReadFromSAP[intCount, 0].Substring(0, intPos).Trim();
                            if (this._isMultipleSheet)
                                strWriteToBackUpSheet = _sheetTracker.CurrentSheet;
                            // For mapping patterns other than CellBased the address carries a dot
                            // between column and row, which is removed: "Backup!D.5" gives sheet
                            // "Backup" and cell "D5". CellBased addresses are taken as written
                            // after '!'.
                            if (this._mappingPatternType != MappingPatternType.CellBased)
                            {
                                intDotPos = strReadFromSAP[intCount, 0].IndexOf('.');
                                strWriteCellAddress = strReadFromSAP[intCount, 0].Substring(intPos + 1, intDotPos - (intPos + 1)) +
                                                      strReadFromSAP[intCount, 0].Substring(intDotPos + 1);
                            }
                            else
                                strWriteCellAddress = strReadFromSAP[intCount, 0].Substring(intPos + 1);
                        }
                        else
                        {
                            // The same dot removal applies without a back-up sheet: "D.12" becomes
                            // "D12", while a CellBased "D12" is used as is.
                            if (this._mappingPatternType != MappingPatternType.CellBased)
                            {
                                intDotPos = strReadFromSAP[intCount, 0].IndexOf('.');
                                strWriteCellAddress = strReadFromSAP[intCount, 0].Substring(0, intDotPos) +
                                                      strReadFromSAP[intCount, 0].Substring(intDotPos + 1);
                            }
                            else
                                strWriteCellAddress = strReadFromSAP[intCount, 0];
                        }
                        objLog.Debug("Writing the value from the specified cell");

                        if (!string.IsNullOrEmpty(strOrigSheet))
                        {
                            // This marker value means "copy the value of the same cell from the
                            // row source sheet". The value of D5 on the row source sheet is then
                            // written to D5 on the back-up sheet.
                            if (strReadFromSAP[intCount, 1] == "_InputField_ReadFromSourceSheet_")
                            {
                                objLog.Debug("Reading value data from source sheet if field is input filed \"?\"");
                                strReadFromSAP[intCount, 1] = mobjWorkbook.Worksheets[rowSource.SheetName].Range.Cells[strWriteCellAddress].Value != null ? mobjWorkbook.Worksheets[rowSource.SheetName].Range.Cells[strWriteCellAddress].Value.ToString() : string.Empty;
                            }
                            if (mobjWorkbook.Worksheets[strOrigSheet].Range.Cells[strWriteCellAddress].AllowEdit)
                                mobjWorkbook.Worksheets[strOrigSheet].Range.Cells[strWriteCellAddress].Value = strReadFromSAP[intCount, 1];
                        }
                        else if (mobjWorkbook.Worksheets[rowSource.SheetName].Range.Cells[strWriteCellAddress].AllowEdit)
                            mobjWorkbook.Worksheets[rowSource.SheetName].Range.Cells[strWriteCellAddress].Value =
                                strReadFromSAP[intCount, 1];
                    }
                }
                objLog.Debug("Iterating through each row, For loop : Success");
            }
            catch (Exception ex)
            {
                // Any failure while writing, including a back-up sheet name that does not exist,
                // is wrapped in a DataSourceException that carries the original message.
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(Resource.ShuttleResource.IDM_ErrWhileWritingExcel + "\n" + ex.Message, ex);
            }
            finally
            {
                // Runs also after a failure, so with multiple sheets the row source is switched to
                // the sheet _sheetTracker recorded before the loop.
                SetCurrentXLSheet(strWriteToBackUpSheet);
            }
            objLog.Debug("Writing data in rowsource in case of Read From SAP : Success");
        }

        /// <summary>
        /// This function writes the log significant information into the row, specified by the log column.
        /// </summary>
        public override void WriteLog(LogStructure structLog)
        {
            objLog.Debug("WriteLog called to write log for transaction");
            // With multiple sheets, the current row becomes the header row and the row source is
            // switched to the sheet the tracker holds, so the log lands on the sheet being
            // processed.
            if (this._isMultipleSheet)
            {
                this.mrows.HeaderRow = this.mrows.CurrentRow;
                SetCurrentXLSheet(_sheetTracker.CurrentSheet);
            }
            string strExtLogCell = string.Empty;
            string strLogCell = string.Empty;
            string[] arrbuf;
            string strLogField = structLog.LogField;
            // For mapping patterns other than CellBased the log field is a column that needs a
            // row. A pending do-while log goes to the header row, and any other log to the current
            // row: column "H" with header row 3 gives "H3".
            if (this._mappingPatternType != MappingPatternType.CellBased)
            {
                if (mblnWriteLog4DoWhile)
                    strLogField = structLog.LogField + this.mrows.HeaderRow.ToString();
                else
                    strLogField = structLog.LogField + mrows.CurrentRow.ToString();
            }
            objLog.Debug("Cell address calculated strCellAddress = " + strLogField);

            if (!string.IsNullOrEmpty(structLog.ExtLogField))
            {
                strExtLogCell = structLog.ExtLogField;
                if (this._mappingPatternType != MappingPatternType.CellBased)
                    strExtLogCell += mrows.CurrentRow.ToString();

                if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCell].AllowEdit)
                    mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCell].Clear();
            }

            // The block end is the row before the current one, but never above the header row.
            // With header row 3 and current row 9 it is 8; with current row 3 it stays 3.
            long lngHeaderRow = this.mrows.CurrentRow - 1 < this.mrows.HeaderRow ? this.mrows.HeaderRow : this.mrows.CurrentRow - 1;


            Spreadsheet.IInterior objCellInt;
            string strLogCell1 = strLogField;
            // For a PostBlock do-while log the colour is applied to the whole block, for example
            // "H3:H8", while the message still goes only into the first cell.
            if (this.MappingPatternType == MappingPatternType.PostBlock && mblnWriteLog4DoWhile)
                strLogCell1 = strLogCell1 + ":" + structLog.LogField + lngHeaderRow.ToString();
            if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCell1].AllowEdit)
            {
                objCellInt = mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCell1].Interior;
                System.Drawing.Color objColor = System.Drawing.Color.Empty;
                // Colour.Empty has ARGB 0, so any previous error colour on the target cells is
                // removed before a new one is applied.
                objCellInt.Color = Spreadsheet.Color.FromArgb(objColor.ToArgb());
            }
            if (structLog.LogError == true)
            {
                objLog.Error("Error found in log message");
                if (mshtErrMarkType == 0)
                {
                    objLog.Debug("Write error as color");
                    // mstrErrColor holds "red,green,blue", for example "255,0,0", and its three
                    // parts become the error fill of the log cell or block.
                    arrbuf = mstrErrColor.Split(new[] { ',' });
                    if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCell1].AllowEdit)
                        mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCell1].Interior.Color =
                            Spreadsheet.Color.FromArgb(Convert.ToInt32(arrbuf[0]), Convert.ToInt32(arrbuf[1]), Convert.ToInt32(arrbuf[2]));
                }
                else
                {
                    objLog.Debug("Write error as prefix");
                    // With a non-zero mark type the prefix text is put in front of the message
                    // instead of colouring the cell.
                    strLogCell = mstrErrPrefixTextForExcel;
                }
            }
            if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogField].AllowEdit)
                mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogField].Value = strLogCell + structLog.LogFieldMsg;
            if (!string.IsNullOrEmpty(strExtLogCell) && mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCell].AllowEdit)
                mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strExtLogCell].Value = structLog.ExtLogFieldMsg;

            // A do-while log is written twice. The flag is cleared first so the second call, at
            // the current row, does not recurse again. Header row 3 and current row 9 give a
            // message in H3 with H3:H8 coloured, and then a message in H9.
            if (mblnWriteLog4DoWhile)
            {
                objLog.Debug("Writing log at the endrow incase of Dowhile");
                this.mblnWriteLog4DoWhile = false;
                this.WriteLog(structLog);
            }
            objLog.Debug("Writelog call : Success");
        }

        public override void ClearLog(LogStructure structLog, bool blnClearColor)
        {
        }


        /// <summary>
        /// This function clears the log cells specified by the log columns.
        /// </summary>
        /// <param name="objLogStruct">Structure holding the log and extended log fields.</param>
        /// <param name="lngRowNumber">Row number of the log cells.</param>
        public override void ClearLogForValidation(LogStructure objLogStruct, long lngRowNumber)
        {
            objLog.Debug("Clearing Log for Validation");
            string strLogCellAddress = objLogStruct.LogField;
            try
            {
                // Log cells are cleared only while a do-while log is pending; otherwise this
                // method changes nothing.
                if (mblnWriteLog4DoWhile)
                {
                    objLog.Debug("Work sheet is not protected, clearing Log");
                    // As in WriteLineItemLog, a field that ExcelUtils.CellExists does not accept
                    // gets the row number appended: "H" with row 12 clears H12.
                    if (!ExcelUtils.CellExists(strLogCellAddress, dataSourceName.Filename))
                        strLogCellAddress = strLogCellAddress + lngRowNumber.ToString();
                    mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellAddress].Clear();
                }

                if (objLogStruct.ExtLogField.Length > 0 && mblnWriteLog4DoWhile)
                {
                    strLogCellAddress = objLogStruct.ExtLogField;

                    if (!ExcelUtils.CellExists(strLogCellAddress, dataSourceName.Filename))
                        strLogCellAddress = objLogStruct.ExtLogField + lngRowNumber.ToString();
                    objLog.Debug("Work sheet is not protected, clearing Extended Log");
                    mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strLogCellAddress].Clear();
                }
            }
            catch (Exception ex)
            {
                // Any failure while clearing is reported as a write-log DataSourceException that
                // carries the original message.
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(Resource.ShuttleResource.IDM_ErrWriteLog + "\n\n" + ex.Message, ex);
            }
            objLog.Debug("Clearing Log for Validation : Success");
        }


        /// <summary>
        /// This function writes the header containing field name and description in the specified column.
        /// </summary>
        /// <param name="strColAddress">Name of the cell where the field name is supposed to be written.</param>
        /// <param name="strNameField">Contains the name of the field.</param>
        /// <param name="strDescField">Contains the description of the field.</param>
        public override void WriteReadFromSAPHeader(string strColAddress, string strNameField, string strDescField)
        {
            objLog.Debug("Read from SAP header writing started");
            string strSheetName = string.Empty;
            string strCurCell = string.Empty;

            // Only addresses naming a back-up sheet get a header; other addresses and CellBased
            // mappings write nothing.
            int intPos = strColAddress.IndexOf('!');
            if (intPos > -1)//Back up sheet
            {
                strSheetName = strColAddress.Substring(0, intPos);
                // The back-up sheet is created on first use, so later Write calls to it find the
                // sheet.
                AddSheetinWorkbook(strSheetName);
                if (this._mappingPatternType != MappingPatternType.CellBased)
                {
                    // With multiple sheets, the part after '!' holds another colon-separated part,
                    // and the header column is the text after the colon. "Backup!X:D" puts the
                    // header in D1; without multiple sheets "Backup!D" does the same.
                    if (this._isMultipleSheet)
                        strCurCell = strColAddress.Substring(intPos + 1).Split(":".ToCharArray())[1] + "1";
                    else
                        strCurCell = strColAddress.Substring(intPos + 1) + "1";
                    // Description and field name are stacked in one cell, separated by a line
                    // break.
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].Value = strDescField + "\n" + strNameField;
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].Font.Bold = true;
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].Font.Size = 8.43;
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].Font.Name = "Tahoma";
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].Interior.Color = Spreadsheet.Color.FromArgb(153, 153, 255);
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].VerticalAlignment = VAlign.Top;
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].HorizontalAlignment = HAlign.Center;
                    mobjWorkbook.Worksheets[strSheetName].Range.Cells[strCurCell].Borders.LineStyle = LineStyle.ContinuousHeavy;
                }
            }
            objLog.Debug("Read from SAP header written : Success");
        }


        /// <summary>
        /// This function closes the workbook.
        /// </summary>
        /// <param name="blnCloseApplicationinEnd"></param>
        public override void Close(bool blnCloseApplicationinEnd)
        {
            objLog.Debug("Close workbook");
            objLog.Debug("Close workbook : Success");
        }

        /// <summary>
        /// This function reads the value of the specified cell from the Excel sheet.
        /// </summary>
        /// <param name="strCellAddress">Cell address of the value to be read.</param>
        public override string Read(string strCellAddress)
        {
            objLog.Debug("reading cell value from Excel");
            string strReturnVal      = string.Empty;
            string strCellAddress1      = strCellAddress;
            // A column-only address gets the current row appended: "C" on row 4 reads C4, while
            // "C4" is read as given.
            if (!Char.IsDigit(strCellAddress1, strCellAddress1.Length - 1))
                strCellAddress1 = strCellAddress1 + (mrows.CurrentRow).ToString();

            IRange mobjRangeTmp = null;
            try
            {
                // Addresses that name another sheet with '!' are not read, and an empty string is
                // returned.
                if (strCellAddress.IndexOf("!") == -1)
                {
                    mobjRangeTmp = mobjWorkbook.Worksheets[rowSource.SheetName].Range;
                    // AsDisplayed chooses between the cell's raw value and its formatted text. A
                    // date cell gives the value's ToString in one mode and the text shown in the
                    // sheet in the other; an empty cell gives "" in both.
                    if (!AppOptions.ApplicationOptions.Instance.DataSourceDefaults.AsDisplayed)
                    {
                        if (mobjRangeTmp.Cells[strCellAddress1].Value != null)
                            strReturnVal = mobjRangeTmp.Cells[strCellAddress1].Value.ToString();
                    }
                    else
                        strReturnVal = mobjRangeTmp.Cells[strCellAddress1].Text;

                    if (AppOptions.ApplicationOptions.Instance.DataSourceDefaults.TrimData)
                        strReturnVal = strReturnVal.Trim();
                }
            }
            finally
            {
                mobjRangeTmp = null;
            }
            objLog.Debug("Cell value from Excel read : Success");
            return strReturnVal;
        }

        /// <summary>
        /// Reads the text of a cell of the row source by its row and column number (both from 1).
        /// </summary>
        public override string Read(long plngRowNumber, int pintColumnIndex)
        {
            // Callers pass one-based numbers and SpreadsheetGear indexes from zero, so row 1 and
            // column 1 read cell A1 (Cells[0, 0]).
            return mobjWorkbook.Worksheets[rowSource.SheetName].Cells[(int)plngRowNumber - 1, pintColumnIndex - 1].Text;
        }

        /// <summary>
        /// This function reads the value of the specified cell for loop and if conditions.
        /// </summary>
        /// <param name="strCellAddress">Cell address of the value to be read.</param>
        /// <param name="objIfCmd">The condition command.</param>
        /// <param name="blnInnerMostLoop">Whether the current row or the header row of the loop is used.</param>
        public override string Read(string strCellAddress, IfCmd objIfCmd, bool blnInnerMostLoop)
        {
            objLog.Debug("Getting a particular cell value from excel sheet, Loop and If condition");
            string returnVal = string.Empty;

            // Back-up sheet addresses are never read for loop or If conditions, so such a
            // condition always sees an empty string.
            if (strCellAddress.IndexOf('!') > -1)
            {
                objLog.Debug("It's back up sheet, Doesn't read data from this sheet");
                return returnVal;
            }

            // PostBlock mappings and column-only addresses get a row. The innermost loop uses the
            // current row; an outer loop uses the header row on top of StkDoHeaderRows. "E" with
            // stack top 3 reads E3.
            if (this._mappingPatternType == MappingPatternType.PostBlock || !Char.IsDigit(strCellAddress, strCellAddress.Length - 1))
            {
                if (blnInnerMostLoop)
                    strCellAddress = strCellAddress + mrows.CurrentRow.ToString();
                else
                    strCellAddress = strCellAddress + mrows.StkDoHeaderRows.Peek();
            }
            objLog.Debug("Reading the value from the specified cell");
            if (!AppOptions.ApplicationOptions.Instance.DataSourceDefaults.AsDisplayed)
            {
                if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strCellAddress].Value != null)
                    returnVal = mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strCellAddress].Value.ToString();
            }
            else
                returnVal = mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strCellAddress].Text;

            // Trimming follows the same setting as the other Read overloads, so conditions compare
            // the same text the mapping would read.
            if (AppOptions.ApplicationOptions.Instance.DataSourceDefaults.TrimData)
                returnVal = returnVal.Trim();

            objLog.Debug("Getting a particular cell value from excel sheet : Success");
            return returnVal;
        }

        public override void GeneratePreview(DataGridView dgvExcelGrid, bool blnIsUntitled)
        {
        }

        public override void GeneratePreview(DataGridView dgvExcelGrid, bool blnIsUntitled, bool pblnChangingSheet, ref string[] strRowsources, bool blnShowFirstSheet, float fltDPIy)
        {
        }

        /// <summary>
        /// This function gets names of all the tables in a workbook.
        /// </summary>
        /// <returns>string array containing the worksheet names.</returns>
        public override string[] GetTableList()
        {
            objLog.Debug("Getting no. of sheets present in Excel workbook");
            // Names come back in the workbook's sheet order, hidden sheets included.
            int intNoOfSheets      = mobjWorkbook.Worksheets.Count;
            string[] strTableNames = new string[intNoOfSheets];

            for(int intCnt = 0; intCnt < intNoOfSheets; intCnt++)
            {
                strTableNames[intCnt] = mobjWorkbook.Worksheets[intCnt].Name;
            }

            return strTableNames;
        }

        public override void SavePreview(string strFileName, string strSheetName, DataGridView dgvPreviewGrid)
        {
        }
        /// <summary>
        /// This function saves the Execl Wwokbook to the specified file
        /// and also clears the lock in the opened workbook.
        /// </summary>
        /// <param name="strFileName">Name of the file to Save</param>
        /// <param name="strSheetName">Name of the Sheet/table to Save</param>
        /// <param name="workBookview">Workbookview to Save the Preview.</param>
        public override void SavePreview(string strFileName, string strSheetName, Spreadsheet.Windows.Forms.WorkbookView workBookview)
        {
            objLog.Debug("Saving Excel preview");
            try
            {
                // The view is locked while its workbook is used from this thread, and the lock is
                // released in finally even when SaveAs fails.
                workBookview.GetLock();
                // From here on this data source works on the workbook shown in the view.
                this.mobjWorkbook = workBookview.ActiveWorkbook;
                // Only names ending in .xlsx are saved as Open XML; any other name is saved in the
                // Excel8 format.
                if (strFileName.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                {
                    mobjWorkbook.SaveAs(strFileName, Spreadsheet.FileFormat.OpenXMLWorkbook);
                }
                else
                {
                    mobjWorkbook.SaveAs(strFileName, Spreadsheet.FileFormat.Excel8);
                }
            }
            finally
            {
                // The sheet list is rebuilt in finally, so XLSheetNames matches the view's
                // workbook even after a failed save.
                SetXLSheetNames();
                workBookview.ReleaseLock();
            }
            objLog.Debug("Excel preview save : Success");
        }

        public override void ReleaseDSObjects()
        {
        }

        public override void ReleaseDSObjects(bool blnCheckInAtEnd)
        {
        }

        public override void LaunchApplication(string strFileName)
        {
            objLog.Debug("Launching Excel file");
            // The file is opened with the program Windows associates with its extension.
            Process.Start(strFileName);
            objLog.Debug("Excel file launched : Success");
        }

        public override void ExportLogDataTable(DataTable dtExportDataTable, string strTotalTime, string strTotalRecords, string strFileName, string strAppName)
        {
            objLog.Debug("Export Log Data Table to Excel file");
            this.DataSourceName = new DatasourceNameCmd(strFileName);
            this.strFullFilename = strFileName;
            IRange objRange;

            // The sheet name carries the time to the second, formatted with the invariant culture,
            // so each export writes a new sheet that OpenRowsource adds.
            this.RowSource = new RowSourceCmd("Log_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture));
            this.Open();
            this.OpenRowsource();

            int intTotalCols = dtExportDataTable.Columns.Count;
            // Rows.Count - 1 is the index of the last data row. The target range runs from
            // zero-based row 2 to intTotalRows + 2, which is exactly Rows.Count rows.
            int intTotalRows = dtExportDataTable.Rows.Count - 1;

            this.ExportDataColumns(GetColumnsName(strAppName, intTotalCols));

            objLog.Debug("Writing log to Excel file");
            short intCalCol = ExcelUtils.GetColumnNumber("O");// Change this to add new columns at last.
            // Cells takes zero-based indexes, so the data starts at sheet row 3, under the column
            // headers, and spans the columns up to the one ExcelUtils.GetColumnNumber returns for
            // "O".
            objRange = mobjWorkbook.Worksheets[rowSource.SheetName].Cells[2, 0, intTotalRows + 2, Convert.ToInt32(intCalCol)];
            object[,] arrExportData = new object[dtExportDataTable.Rows.Count, intTotalCols];
            ExcelUtils.GetDataToExport(dtExportDataTable, ref arrExportData);
            objRange.Value = arrExportData;
            // ExportDataItem takes one-based row numbers, so with 10 data rows (intTotalRows 9)
            // the total time goes to A16 and the record count to A17, a few rows below the data.
            this.ExportDataItem(strTotalTime, Convert.ToInt32(intTotalRows + 7), 0, true);
            this.ExportDataItem(strTotalRecords, Convert.ToInt32(intTotalRows + 8), 0, true);
            this.AutoFitExcelColumns(intTotalCols, false);
            // The workbook is saved before it is launched, so the program that opens it shows the
            // exported sheet.
            this.Save();
            this.LaunchApplication(this.dataSourceName.Filename);
            objLog.Debug("Export Log Data Table to Excel file : Success");
        }

        public override void SelectExcelCell(string strCellAddress)
        {
            objLog.Debug("First transaction log cell activated");
            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strCellAddress].Activate();
        }

        public override void GenerateAutoMapFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName)
        {
            objLog.Debug("GenerateAutoMapFile called");
            // None lets Open create a missing workbook and OpenRowsource add a missing sheet,
            // unlike a run.
            mOpeningXLFrom = OpeningXLFrom.None;
            this.DataSourceName = new DatasourceNameCmd(strExcelFilename);
            this.strFullFilename = strExcelFilename;
            this.RowSource = new RowSourceCmd(strSheetName);
            this.Open();
            this.OpenRowsource();
            if (!this.IsSheetEmpty(strSheetName))
            {
                objLog.Debug("Sheet is not empty, contains data.");
                DialogResult result = MessageBox.Show(Resource.ShuttleResource.IDM_SheetContainsData
                                     , Resource.ShuttleResource.IDC_AutoMap, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                // Answering No leaves the sheet unchanged and ends the call with a
                // DataSourceException whose message is "Sheet_Contains_Data".
                if (result == DialogResult.No)
                {
                    throw new DataSourceException("Sheet_Contains_Data");
                }
            }
            this.AutoMap(alstCommandList);
            string[] strMappedcolList = GetMappedColumnList(alstCommandList);
            this.ExportDataColumns(strMappedcolList);
            // Auto-map mode wraps the header columns instead of auto-fitting them.
            AutoFitExcelColumns(strMappedcolList.Length, true);
            this.Save();
            objLog.Debug("AutoMapped File save : Success");
            objLog.Debug("GenerateAutoMapFile called : Success");
        }

        public override void GeneratePublishedFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName, ArrayList alstFileStream
            , ArrayList alstCarryOnStartRow, ArrayList alstCarryOnStopAfterRows, string strEmbeddedObjectName, ArrayList alstTxRfilename, string strScriptFileName, string strScriptVersion)
        {
            try
            {
                objLog.Debug("GeneratePublishedFile called to publish shuttlefile in Excel.");
                mOpeningXLFrom = OpeningXLFrom.None;
                this.DataSourceName = new DatasourceNameCmd(strExcelFilename);
                this.strFullFilename = strExcelFilename;
                this.RowSource = new RowSourceCmd(strSheetName);
                this.Open();
                this.OpenRowsource();

                // Only ShuttleApp and ConnectApp ask before publishing into a sheet that holds
                // data; other app types write into it without asking.
                if (AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ShuttleApp || 
                    AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ConnectApp)
                {
                    if (!this.IsSheetEmpty(strSheetName))
                    {
                        objLog.Debug("Sheet contains data.");
                        // The question goes through the Export event, and the handler's
                        // DialogResult decides whether publishing goes on.
                        DialogResult result = this.Export(this, new ExportEventArgs(Resource.ShuttleResource.IDM_SheetContainsData, false));

                        if (result == DialogResult.No)
                        {
                            throw new DataSourceException("Sheet_Contains_Data");
                        }
                    }
                }

                // Only the PostBlock mapping pattern gets column headers written into the row
                // source sheet.
                if (this._mappingPatternType == MappingPatternType.PostBlock)
                {
                    string[] strMappedcolList = GetMappedColumnList(alstCommandList);
                    this.ExportDataColumns(strMappedcolList);
                }
                EmbedTxRObject(strSheetName, alstFileStream, alstCarryOnStartRow, alstCarryOnStopAfterRows, strEmbeddedObjectName, alstTxRfilename, strScriptFileName, strScriptVersion);
                objLog.Debug("Shuttlefile embedded : Success");
                this.Save();
                objLog.Debug("Published file saved : Success");
            }
            catch (DataSourceException ex)
            {
                objLog.Error("Exception Found", ex);
                // EmbedTxRObject reports a duplicate title with this fixed message, and it is
                // replaced here by the resource text. Any other DataSourceException reaches the
                // caller as it was.
                if (ex.Message == "Title_Already_Exists")
                {
                    throw new DataSourceException(Resource.ShuttleResource.IDS_Title_Already_Exists);
                }
                else
                {
                    throw ex;
                }
            }
        }

        public override void GenerateExcelFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName)
        {
            // None lets Open create a missing workbook and OpenRowsource add a missing sheet.
            mOpeningXLFrom = OpeningXLFrom.None;
            this.DataSourceName = new DatasourceNameCmd(strExcelFilename);
            this.strFullFilename = strExcelFilename;
            this.RowSource = new RowSourceCmd(strSheetName);
            this.Open();
            this.OpenRowsource();
            if (this._mappingPatternType == MappingPatternType.PostBlock)
            {
                string[] strMappedcolList = GetMappedColumnList(alstCommandList);
                this.ExportDataColumns(strMappedcolList);
            }
            this.Save();
        }

        public override string AddExtension(string strFilename, ExcelDataSource.FileType fileType)
        {

            objLog.Debug("Adding appropriate extension to Excel file name");
            ExcelDataSource.FileType type = fileType;
            switch (type)
            {
                case ExcelDataSource.FileType.Workbook:
                case ExcelDataSource.FileType.TemplateOrWorkBook:
                    // Unlike CheckExtension, only .xls and .xlsx are recognised here. With
                    // MsOfficeStructure.Version 12 or more, "book" becomes "book.xlsx", "book.xls"
                    // stays as it is, and "book.xlsm" becomes "book.xlsm.xlsx".
                    if ((int)AppOptions.ApplicationOptions.Instance.MsOfficeStructure.Version >= 12)
                    {
                        if (!strFilename.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!strFilename.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                                strFilename += ".xlsx";
                        }
                    }
                    else
                    {
                        // Below Version 12 anything not ending in .xls gets ".xls" added, so
                        // "book.xlsx" becomes "book.xlsx.xls". File types other than the two
                        // workbook types are returned unchanged.
                        if (!strFilename.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                            strFilename += ".xls";
                    }
                    break;
            }
            objLog.Debug("Appropriate extension is added to excel file name");
            return strFilename;
        }


        public override void GeneratePreview(Spreadsheet.Windows.Forms.WorkbookView workbookview, bool blnIsUntitled, ref string[] pastrRowsources, bool blnShowFirstSheet, bool blnChangingSheet)
        {
            objLog.Debug("Generating preview of Excelf file.");
            bool blnIsNewfile = false;
            if (!blnIsUntitled)
            {
                // Preview mode lets OpenDatasource create what is missing; it is reset to None in
                // finally.
                this.mOpeningXLFrom = OpeningXLFrom.Preview;
                int intTemp = 0;
                try
                {
                    if (this.DatasourceExists())
                    {
                        try
                        {
                            this.OpenDatasource();
                        }
                        catch (DataSourceException ex)
                        {
                            // Read-only or similar DataSourceExceptions only prevent editing, so
                            // the preview still shows the file and the exception is logged as a
                            // warning.
                            objLog.Warn(ex.Message);
                        }
                        if (!string.IsNullOrEmpty(this.rowSource.SheetName))
                        {
                            if (!this.RowsourceExists(this.rowSource.SheetName))
                            {
                                // A configured sheet that is missing from the file is listed
                                // first, ahead of the workbook's own sheets. For sheet "Data" and
                                // a workbook with Sheet1 and Sheet2 the list is Data, Sheet1,
                                // Sheet2.
                                pastrRowsources = new string[this.mobjWorkbook.Worksheets.Count + 1];
                                pastrRowsources[0] = this.rowSource.SheetName;
                                intTemp = 1;
                            }
                            else
                                pastrRowsources = new string[this.mobjWorkbook.Worksheets.Count];
                        }
                        else
                            pastrRowsources = new string[this.mobjWorkbook.Worksheets.Count];
                        objLog.Debug("No. of sheets counted.");
                        for (int intCnt = 0; intCnt < this.mobjWorkbook.Worksheets.Count; intCnt++)
                        {
                            pastrRowsources[intTemp++] = this.mobjWorkbook.Worksheets[intCnt].Name;
                        }
                    }
                    else
                    {
                        // A file that does not exist yet lists one sheet: the configured name, or
                        // "Sheet1" when none is set.
                        pastrRowsources = new string[1];
                        if (this.rowSource.SheetName.Length > 0)
                            pastrRowsources[0] = this.rowSource.SheetName;
                        else
                            pastrRowsources[0] = "Sheet1";
                        blnIsNewfile = true;
                    }
                    // With no configured sheet, the first entry of the list becomes the row source
                    // sheet.
                    if (string.IsNullOrEmpty(this.rowSource.SheetName))
                        this.rowSource.SheetName = pastrRowsources[0];

                    // IsNewDatabase tells whether the row source sheet still has to be created.
                    if (this.RowsourceExists(this.rowSource.SheetName))
                    {
                        this.OpenRowsource();
                        this.IsNewDatabase = false;
                    }
                    else
                        this.IsNewDatabase = true;

                    // Only a file that already exists is loaded into the view.
                    if (!blnIsNewfile) /*if Old file show Preview.*/
                    {
                        objLog.Debug("Show preview only if old file.");
                        this.ShowExcelFile(workbookview, this.IsNewDatabase);
                    }
                    workbookview.Name = this.rowSource.SheetName;
                }
                catch (DataSourceException ex)
                {
                    objLog.Error("Exception Found", ex);
                    throw ex;
                }
                catch (Exception ex)
                {
                    objLog.Error("Exception Found", ex);
                    throw ex;
                }
                finally
                {
                    this.mOpeningXLFrom = OpeningXLFrom.None;
                }
            }
            // The view is locked while the active sheet is chosen. The row source sheet is
            // selected when it exists; otherwise the active sheet is renamed to it.
            workbookview.GetLock();
            try
            {
                if (workbookview.ActiveWorkbook.Worksheets[this.rowSource.SheetName] != null)
                    workbookview.ActiveWorksheet = workbookview.ActiveWorkbook.Worksheets[this.rowSource.SheetName];
                else
                    workbookview.ActiveWorkbook.ActiveWorksheet.Name = this.rowSource.SheetName;
            }
            finally
            {
                workbookview.ReleaseLock();
            }
            objLog.Debug("Genertae preview : Success");
        }

        public override void WriteDownloadData(DataSet pdtDownloadTableSet)
        {
            objLog.Debug("Writing data into Excel Cell for BAPI");
            Spreadsheet.IRange objCell = null;
            string strSheetName = string.Empty;
            string strCellRef = string.Empty;
            foreach (DataTable dt in pdtDownloadTableSet.Tables)
            {
                strSheetName = this.rowSource.SheetName;
                for (int intRCnt = 0; intRCnt < dt.Rows.Count; intRCnt++)
                {
                    // Each row holds the value in column 1 and the target cell in column 2; rows
                    // with an empty cell reference are skipped.
                    strCellRef = dt.Rows[intRCnt][2].ToString();
                    if (!string.IsNullOrEmpty(strCellRef))
                    {
                        // With multiple sheets the reference has the form "Sheet:Cell", so
                        // "Data:B4" writes to B4 on the sheet named Data.
                        if (this._isMultipleSheet)
                        {
                            strSheetName = strCellRef.Split(":".ToCharArray())[0];
                            strCellRef = strCellRef.Split(":".ToCharArray())[1];
                        }
                        objCell = mobjWorkbook.Worksheets[strSheetName].Range[strCellRef];
                        objCell.Value = dt.Rows[intRCnt][1].ToString();
                    }
                }
            }
            objLog.Debug("Writing data into Excel Cell for BAPI : Success");
        }

        /// <summary>
        /// This function finds the specified line item id(ID) in the log column in the sheet provided.
        /// </summary>
        /// <param name="pstrColumn">Column array</param>
        /// <param name="pstrIDValue">ID of the line item to find.</param>
        /// <returns>Line item ID and thus can be used to map back the result in excel.</returns>
        public override long FindRowNumber(string pstrColumn, string pstrIDValue)
        {
            objLog.Info("Finds the line item ID in ID column of Excel sheet.");
            objLog.Debug("ID column = " + pstrColumn + ", ID value = " + pstrIDValue);
            long lngRowNumberOut = 0;
            Spreadsheet.IRange objRange = null;
            Spreadsheet.IRange objAfter = null;
            long rowcount = this.mrows.MaxRowCount;
            try
            {
                if (_isMultipleSheet)
                {
                    // The search covers the ID column from row 1 down to the end row, or down to
                    // the sheet's maximum row count when multiple sheets are used.
                    objRange = this.mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumn + "1:" + pstrColumn + rowcount];
                }
                else
                {
                    objRange = this.mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumn + "1:" + pstrColumn + this.mrows.EndRow];
                }
                objAfter = this.mobjWorkbook.Worksheets[rowSource.SheetName].Range[pstrColumn + "1"];
                // Only whole-cell matches of cell values count, and the search starts after the
                // cell in row 1 of the column.
                objRange = objRange.Find(pstrIDValue, objAfter, FindLookIn.Values, LookAt.Whole,
                                       SearchOrder.ByRows, SearchDirection.Next, false);
                // Row is zero-based, so a match in sheet row 7 (Row 6) returns 7.
                lngRowNumberOut = objRange.Row + 1;// this position is zero based, here plus 1
            }
            catch (Exception ex)
            {
                // Any exception during the search is logged as a warning only and leaves the
                // result at 0.
                objLog.Warn("Exception while finding line item id.", ex);
            }
            finally
            {
                objRange = null;
                objAfter = null;
            }
            objLog.Info("Line item id is found");
            return lngRowNumberOut;
        }

        public override void ReadXLobjectFromROT(string strFilename)
        {
            objLog.Debug("Getting Excel object from ROT of system");
            IRunningObjectTable objROT = null;
            IEnumMoniker objEnumMoniker = null;
            // Names in the running object table are compared with the UNC form of the path, and
            // for the Enterprise app type with the URI form that PathFunctions.GetUri gives.
            string strExcelSheetMonikerName = PathFunctions.GetUNCPath(strFilename);

            // Fetch Moniker Name according to RunAsApp 
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
            {
                strExcelSheetMonikerName = PathFunctions.GetUri(strExcelSheetMonikerName);
            }

            try
            {
                IntPtr pNumFetched          = System.IntPtr.Zero;
                IMoniker[] arrMonikerList   = new IMoniker[1];

                // A failed HRESULT or a missing table returns without an error, which the caller
                // sees the same as "not open".
                if (GetRunningObjectTable(0, out objROT) != 0)
                    return;
                if (objROT == null)
                    return;

                objROT.EnumRunning(out objEnumMoniker);
                objEnumMoniker.Reset();

                while (objEnumMoniker.Next(1, arrMonikerList, pNumFetched) == 0)
                {
                    IBindCtx objCTX;
                    string strBufferMonikerName;

                    CreateBindCtx(0, out objCTX);
                    arrMonikerList[0].GetDisplayName(objCTX, null, out strBufferMonikerName);
                    Marshal.ReleaseComObject(objCTX);

                    // Display names are compared without regard to case. A match means another
                    // program has the workbook open, and the run is stopped with a request to
                    // close it.
                    if (string.Compare(strBufferMonikerName, strExcelSheetMonikerName, true) == 0)
                    {
                        object objInstanceOfExcel;
                        objROT.GetObject(arrMonikerList[0], out objInstanceOfExcel);
                        throw new DataSourceException("Please close excel file [" + this.strFullFilename + "] before run");
                    }
                }
            }
            catch (DataSourceException ex)
            {
                objLog.Error("DataSource exception found while getting excel object from ROT", ex);
                // Only a DataSourceException that wraps an ExternalException with this exact error
                // code, raised while the file is opened for LaunchApplication, is turned into the
                // edit-mode message. Everything else is rethrown.
                if (ex.InnerException != null && ex.InnerException is System.Runtime.InteropServices.ExternalException &&
                    ((System.Runtime.InteropServices.ExternalException)ex.InnerException).ErrorCode == -2147418111 &&
                    this.mOpeningXLFrom == OpeningXLFrom.LaunchApplication)
                {
                    //This exception will be thrown only when the excel file is opened from the Shuttle/Connect
                    throw new DataSourceException(Resource.ShuttleResource.IDM_Excel_EditMode);
                }
                else
                {
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while getting excel object from ROT", ex);
                if(ex.InnerException != null && ex.InnerException is System.Runtime.InteropServices.ExternalException &&
                    ((System.Runtime.InteropServices.ExternalException)ex.InnerException).ErrorCode == -2147418111 &&
                    this.mOpeningXLFrom == OpeningXLFrom.LaunchApplication)
                {
                    //This exception will be thrown only when the excel file is opened from the Shuttle/Connect
                    throw new DataSourceException(Resource.ShuttleResource.IDM_Excel_EditMode);
                }
                // Other failures, for example from the COM calls, are logged, and the method
                // returns as if the file were not open, unless the same inner error code and
                // LaunchApplication mode apply.
                return;
            }
            finally
            {
                // Both COM objects are released in finally, so a throw from inside the loop does
                // not leave them to the garbage collector.
                if (objROT != null)
                    Marshal.ReleaseComObject(objROT);
                if (objEnumMoniker != null)
                    Marshal.ReleaseComObject(objEnumMoniker);
            }
            objLog.Debug("Got the excel object from ROT");
        }

        public override bool SetCurrentXLSheet(string pSheetName)
        {
            bool result = false;
            try
            {
                // The same sheet, ignoring case, returns true at once and does not update
                // _currentWorkingSheet.
                if (this.RowSource.SheetName.Equals(pSheetName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
                else if (this.RowsourceExists(pSheetName))
                {
                    this.rowSource.SheetName = pSheetName;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while opening excel worksheet", ex);
                throw ex;
            }
            objLog.Info("Excel worksheet selected successfully");
            // _currentWorkingSheet changes only when an existing sheet was selected. A missing
            // sheet returns false and leaves the row source on its old sheet.
            if (result)
                this._currentWorkingSheet = pSheetName;
            return result;
        }
        #region private functions

        /// <summary>
        /// This function checks whether the data in the log field is repostable.
        /// </summary>
        /// <returns>true if data is repostable.</returns>
        protected override bool IsRepostableRow()
        {
            objLog.Debug("Checking if Current Row is repostable");
            bool blnReturnVal = false;
            string strCellAddress = string.Empty;

            // With multiple sheets the log column is written as "Sheet:Column", and only the
            // column is used: "Data:H" on row 9 checks H9.
            if (this._isMultipleSheet)
                strCellAddress = LogCol.ColName.Split(":".ToCharArray())[1] + mrows.CurrentRow;
            else
                strCellAddress = LogCol.ColName + mrows.CurrentRow;

            // A log cell that is empty or null means the row has no result yet, so it may be
            // posted again.
            if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strCellAddress].Value == null)
            {
                objLog.Debug("Excel cell is null");
                blnReturnVal = true;
            }
            else if (mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strCellAddress].Value.ToString().Length == 0)
            {
                objLog.Debug("Excel cell is blank");
                blnReturnVal = true;
            }
            objLog.Debug("Checking if Current Row is repostable : Success");
            return blnReturnVal;
        }

        /// <summary>
        /// This function checks whether the data in the log field is Error.
        /// </summary>
        /// <returns>true if Row contains errors else false</returns>
        protected override bool IsErrorRow()
        {
            objLog.Debug("Checking if current row is Error row");
            bool blnReturnVal = false;
            string strCellAddress = string.Empty;
            string[] arrbuf = null;
            Spreadsheet.IRange objRange = null;
            Spreadsheet.IRange objTemp;

            try
            {
                // blnReturnVal is always false on entry, so this block always runs. It finds the
                // next error row after the current row and moves the row tracker there.
                if (!blnReturnVal)
                {
                    if (mshtErrMarkType == 0) //Find By Color.
                    {
                        objLog.Debug("Finding Color format code");
                        arrbuf = mstrErrColor.Split(new[] { ',' });
                        Spreadsheet.Color objColor = Spreadsheet.Color.FromArgb(Convert.ToInt32(arrbuf[0]), Convert.ToInt32(arrbuf[1]), Convert.ToInt32(arrbuf[2]));
                        objLog.Debug("Finding next row number with the error color");
                        objTemp = mobjWorkbook.Worksheets[rowSource.SheetName].Range;
                        // Colour mode scans the log column cell by cell from the row after the
                        // current one down to the end row, comparing fill colours by ARGB. From
                        // current row 5 with a red fill at H9, the loop stops at H9.
                        for (long lngCurrentRow = mrows.CurrentRow + 1; lngCurrentRow <= mrows.EndRow; lngCurrentRow++)
                        {
                            if ((objTemp[LogCol.ColName + lngCurrentRow].Interior.Color.ToArgb()) == objColor.ToArgb())
                            {
                                objRange = objTemp[LogCol.ColName + lngCurrentRow];
                                break;
                            }
                        }
                        if (objRange != null)
                        {
                            // Row is zero-based, so the match at H9 gives 9.
                            int intCalcRow = objRange.Row + 1;
                            // Finding the same row as last time means no later error row exists.
                            // The run either stops, once the last range in rangeArray is reached,
                            // or moves one row on and reports no error.
                            if (mlngLastRow == Convert.ToInt64(intCalcRow))
                            {
                                if (mintRngCounter > rangeArray.GetUpperBound(0) - 1)
                                {
                                    objLog.Debug("Range has been processed, stop Run");
                                    mblnStopRun = true;
                                }
                                else
                                {
                                    mrows.CurrentRow++;
                                    mlngLastRow = mrows.CurrentRow;
                                }
                                blnReturnVal = false;
                            }
                            else
                            {
                                // A new error row becomes the current row and is remembered, so
                                // the next call searches beyond it; true tells the caller to
                                // process this row.
                                mrows.CurrentRow = Convert.ToInt64(intCalcRow);
                                mlngLastRow = mrows.CurrentRow;
                                blnReturnVal = true; //Yield true.
                            }
                        }
                        else
                        {
                            // Without any error row the run stops when the last range has been
                            // processed; otherwise it steps to the next row.
                            if (mintRngCounter > rangeArray.GetUpperBound(0) - 1)
                            {
                                mblnStopRun = true;
                            }
                            else
                            {
                                mrows.CurrentRow++;
                                mlngLastRow = mrows.CurrentRow;
                            }
                            blnReturnVal = false; //Yield false
                        }
                    }
                    else
                    {
                        objLog.Debug("Text is given as Error mark");
                        string strErrText = AppOptions.ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForExcel;
                        objLog.Debug("Finding next row number with the error prefix text");
                        // Text mode searches the range that RowsourceExists cached, looking for
                        // the prefix as part of the displayed text.
                        objRange = mrange.Find(strErrText, mrange, FindLookIn.Text, LookAt.Part, SearchOrder.ByRows, SearchDirection.Next, true);

                        if (objRange != null)
                        {
                            strCellAddress = (objRange.Cells.Address).ToString();
                            // The address has the form "$H$12", so the text after the last '$' is
                            // the row number, 12.
                            strCellAddress = strCellAddress.Substring(strCellAddress.LastIndexOf("$") + 1);
                            long lngRowNumber = Convert.ToInt64(strCellAddress);
                            objLog.Debug("Text in the cell starts with the errorneous text");

                            // The same row as last time is treated exactly as in colour mode: stop
                            // after the last range, or step one row on.
                            if (mlngLastRow == lngRowNumber)
                            {
                                if (mintRngCounter > rangeArray.GetUpperBound(0) - 1)
                                {
                                    objLog.Debug("Range has been processed, stop run");
                                    mblnStopRun = true;
                                }
                                else
                                {
                                    mrows.CurrentRow++;
                                    mlngLastRow = mrows.CurrentRow;
                                }
                                blnReturnVal = false;
                            }
                            else
                            {
                                objLog.Debug("Processing Row");
                                mrows.CurrentRow = lngRowNumber;
                                mlngLastRow = mrows.CurrentRow;
                                blnReturnVal = true;
                            }
                        }
                        else	//Error not found. Return blnReturnVal.
                        {
                            objLog.Debug("Range is null");
                            if (mintRngCounter > rangeArray.GetUpperBound(0) - 1)
                            {
                                objLog.Debug("Range has been processed, stop run");
                                mblnStopRun = true;
                            }
                            else
                            {
                                objLog.Debug("Continuing with row increment");
                                mrows.CurrentRow++;
                                mlngLastRow = mrows.CurrentRow;
                            }
                            blnReturnVal = false;
                        }
                    }
                }

            }
            finally
            {
                objRange = null;
            }
            objLog.Debug("Checking if current row is Error row : Success");
            return blnReturnVal;
        }

        private void ShowExcelFile(Spreadsheet.Windows.Forms.WorkbookView excelWorkbookView, bool pblnNewSheet)
        {
            objLog.Debug("Show excel file in preview");

            this.mobjWorkbook = null;
            Spreadsheet.IWorksheet objWorkSheet = null;
            try
            {
                // The view gets a fresh workbook loaded directly from the file, which replaces the
                // one OpenDatasource loaded.
                this.mobjWorkbook = Spreadsheet.Factory.GetWorkbook(this.strFullFilename);
                // For a sheet that does not exist yet, the new sheet is added only to the workbook
                // used in the view.
                if (pblnNewSheet)                                                                 
                {
                        objWorkSheet = this.mobjWorkbook.Worksheets.Add();
                        objWorkSheet.Name = this.rowSource.SheetName;
                }
                excelWorkbookView.RangeSelection = this.mobjWorkbook.Worksheets[this.rowSource.SheetName].Cells[0, 0];
                // The preview is read-only: cell A1 is selected, and the view's edit commands are
                // turned off.
                excelWorkbookView.AllowEditCommands = false;
            }
            finally
            {
                objWorkSheet = null;
            }
        }

        private void AutoFitExcelColumns(int intTotalColumns, bool blnAutomap)
        {
            objLog.Debug("Autofit Excel columns from 0 to intTotalCols");
            string strRange = string.Empty;
            for (int i = 0; i < intTotalColumns; i++)
            {
                // Columns are passed one-based to ExcelUtils.GetColumnName, so loop index 0 names
                // the first column, and row 1 completes the address.
                short j = (short)i;
                j++;
                strRange = ExcelUtils.GetColumnName(ref j) + (1).ToString();
                // In auto-map mode the header columns get wrapped text unless the sheet is
                // protected; the log export auto-fits instead.
                if (blnAutomap)
                {
                    if (!mobjWorkbook.Worksheets[rowSource.SheetName].ProtectContents)
                    {
                        mobjWorkbook.Worksheets[rowSource.SheetName].Range[strRange].EntireColumn.WrapText = true;
                    }
                }
                else
                {
                    mobjWorkbook.Worksheets[rowSource.SheetName].Range[strRange].EntireColumn.AutoFit();
                }
            }
            objLog.Debug("Autofit Excel columns from 0 to intTotalCols : Success");
        }

        private void ExportDataItem(object objData, int intRow, int intCol, bool blnTotalTimeSaved)
        {
            objLog.Debug("Reading the Data Item from rows");
            string strData = string.Empty;
            string strCellAddress = string.Empty;
            short c = (short)intCol;
            // intCol is zero-based, so 0 becomes the first column. Row 16 with column 0 gives the
            // address of the first column in row 16.
            c++;
            strCellAddress = ExcelUtils.GetColumnName(ref c) + intRow.ToString();

            if (blnTotalTimeSaved)
                mobjWorkbook.Worksheets[rowSource.SheetName].Range[strCellAddress].Font.Bold = true;

            mobjWorkbook.Worksheets[rowSource.SheetName].Range[strCellAddress].HorizontalAlignment = HAlign.General;
            mobjWorkbook.Worksheets[rowSource.SheetName].Range[strCellAddress].VerticalAlignment = VAlign.Center;

            if (objData != null)
            {
                // TimeSpan and DateTime values get a leading apostrophe so the sheet keeps them as
                // text instead of converting them to numbers or dates.
                if (objData.GetType() == typeof(TimeSpan))
                    strData = "'" + ExcelUtils.FormatDisplayTime((TimeSpan)objData);
                else if (objData.GetType() == typeof(DateTime))
                    strData = "'" + objData.ToString();
                else
                    if (objData.ToString().Contains(" @@@ "))
                        strData = objData.ToString().Replace(" @@@ ", " - ");
                    else
                        strData = objData.ToString();
            }

            mobjWorkbook.Worksheets[rowSource.SheetName].Range[strCellAddress].Value = strData;
            objLog.Debug("Reading the Data Item from rows : Success");
        }

        private bool IsSheetEmpty(string strSheetname)
        {
            objLog.Debug("Checking sheet if it contains data");
            bool blnEmpty = false;
            string strCellValue = string.Empty;
            IWorksheet objWS = null;
            IRange objTemp = null;

            try
            {
                objWS = mobjWorkbook.Worksheets[strSheetname];
                if (objWS != null)
                {
                    objTemp = mobjWorkbook.Worksheets[strSheetname].UsedRange;
                    // Only a used range of a single cell is looked at; that cell must hold no
                    // value for the sheet to count as empty.
                    if (objTemp != null && objTemp.CellCount == 1)
                    {
                        strCellValue = objTemp.Value != null ? objTemp.Value.ToString() : string.Empty;
                    }

                    if (string.IsNullOrEmpty(strCellValue))
                    {
                        blnEmpty = true;
                    }
                }
                else
                {
                    objLog.Debug("Sheet not found in Excel workbook");
                    // A missing sheet is added and counts as empty, so callers can write into it
                    // at once.
                    objWS = mobjWorkbook.Worksheets.Add();
                    objWS.Name = strSheetname;
                    objLog.Debug("Sheet name pstrSheetname = " + strSheetname);
                    blnEmpty = true;
                }
            }
            finally
            {
                objTemp = null;
            }
            objLog.Debug("Sheet empty check : Success");
            return blnEmpty;
        }

        private void AddSheetinWorkbook(string strSheetname)
        {
            objLog.Debug("Add sheet in workbook");
            IWorksheet objWorkBookSheet = mobjWorkbook.Worksheets[strSheetname];

            if (objWorkBookSheet == null)
            {
                IWorksheet objWS = mobjWorkbook.Worksheets.Add();
                objWS.Name = strSheetname;
            }
        }
        /// <summary>
        /// This function initializes the structure variables.
        /// </summary>
        private void InitStructures()
        {
            this.mrows = new RowsTracker();
            // Row 1 holds the column headers, so data processing starts on row 2.
            mrows.CurrentRow = 2;
            mrows.EmptyRowsCount = 0;
            mrows.EndRow = 0;
            mrows.HeaderRow = 0;
            // Stacks for the header rows of nested do loops and for previously used sheets; Read
            // takes the header row of the enclosing loop from the top of the first.
            mrows.StkDoHeaderRows = new System.Collections.Stack();
            _sheetTracker = new MultiSheetTracker();
            _sheetTracker.PreviousSheetsStack = new Stack<string>();
        }

        private bool WorkBookMarkedAsFinal()
        {
            objLog.Debug("Checked if workbook is marked as final or not");
            bool blnIsMarkedAsFinal = false;
            int intExcelVersion = (int)AppOptions.ApplicationOptions.Instance.MsOfficeStructure.Version;

            objLog.Debug("Workbook is marked as Final: " + blnIsMarkedAsFinal.ToString());
            return blnIsMarkedAsFinal;
        }

        /// <summary>
        /// This function opens the workbook from the file, or from memory in case of a web service call.
        /// </summary>
        private void GetExcelBook()
        {
            objLog.Debug("Excel workbook object initialising");

            // This is applicable for spreadsheetgear
            mobjWorkbookSet = Spreadsheet.Factory.GetWorkbookSet();
            if (AppOptions.ApplicationOptions.Instance.IsWebServiceCall)
            {
                // A web service call reads the workbook from DataSourceStream. FullName is set
                // from the data source name so that Save can choose the output format by
                // extension.
                this.mobjWorkbook = mobjWorkbookSet.Workbooks.OpenFromMemory(DataSourceStream);
                this.mobjWorkbook.FullName = this.dataSourceName.Filename;
            }
            else
            {
                this.mobjWorkbook = mobjWorkbookSet.Workbooks.Open(strFullFilename);
            }

            objLog.Debug("Excel workbook object initialised");
        }

        private void ExportDataColumns(string[] strMappedCols)
        {
            objLog.Debug("Export mapped column to excel sheet");
            int intMappedColCnt = strMappedCols.Length;
            short intCurCol = 0;
            bool blnXLMapped = false;
            bool blnLocked = false;
            bool blnIsNewSheet = true;
            string strValue = string.Empty;
            string strColName = string.Empty;

            if (strMappedCols != null && strMappedCols.Length > 0)
            {
                // A leading '!' or '?' marks names that carry their own column, for example
                // "!D!MATNR". Plain names are laid out one per column from A.
                if (strMappedCols[0].StartsWith("!") || strMappedCols[0].StartsWith("?"))
                {
                    blnXLMapped = true;
                    blnIsNewSheet = true;
                }
            }
            else
                blnIsNewSheet = false;
            try
            {
                if (blnIsNewSheet)
                {
                    strValue = string.Empty;
                    Spreadsheet.Color objcolor = Spreadsheet.Color.FromArgb(153, 204, 255);
                    for (int value = 0; value < intMappedColCnt; value++)
                    {
                        strColName = string.Empty;
                        strValue = string.Empty;
                        if (blnXLMapped)
                        {
                            objcolor = Spreadsheet.Color.FromArgb(153, 204, 255);
                            // '?' entries get a purple header fill, and '!' entries keep the blue
                            // fill.
                            if (strMappedCols[value].Substring(0, 1) == "?")
                            {
                                objcolor = Spreadsheet.Color.FromArgb(204, 153, 255);
                            }
                            strValue = strMappedCols[value].Substring(1);
                            // For "!D!MATNR" the column "D" is checked, and the header cell
                            // becomes D1; columns that ExcelUtils.ColumnExists rejects are
                            // skipped.
                            if (ExcelUtils.ColumnExists(strValue.Substring(0, strValue.IndexOf("!")), dataSourceName.FullFilename))
                            {
                                objLog.Debug("Field name exists");
                                strValue = strMappedCols[value].Substring(1, strValue.IndexOf("!")) + "1";
                            }
                            else
                            {
                                objLog.Debug("Field name does not exist");
                                continue;
                            }
                            // The header text is whatever follows the last '!', so "!D!MATNR"
                            // writes "MATNR".
                            strColName = strMappedCols[value].Substring(strMappedCols[value].LastIndexOf("!") + 1);
                        }
                        else
                        {
                            // Plain names go to row 1 of consecutive columns: the first name to
                            // the first column, the second to the next.
                            intCurCol = (short)(value + 1);
                            strValue = ExcelUtils.GetColumnName(ref intCurCol) + "1"; //D1
                            strColName = strMappedCols[value];
                        }

                        // Headers are written only on an unprotected sheet; on a protected sheet
                        // the column is skipped.
                        if (!mobjWorkbook.Worksheets[rowSource.SheetName].ProtectContents)
                        {
                            objLog.Debug("Sheet not protected");
                            blnLocked = false;

                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].Interior.Color = objcolor;
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].Font.Name = "Tahoma";
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].Font.Bold = true;
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].Font.Size = 8.43f;
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].VerticalAlignment = VAlign.Top;
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].HorizontalAlignment = HAlign.Center;
                            mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].WrapText = true;
                            // Names that IsNumeric accepts get a leading "@" so the sheet keeps
                            // them as header text.
                            if (IsNumeric(strColName))
                                mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].Value = "@" + strColName;
                            else
                                mobjWorkbook.Worksheets[rowSource.SheetName].Cells[strValue].Value = strColName;
                        }
                    }

                    // Handling for TransactionShuttle only
                    if (AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ShuttleApp ||
                        AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ConnectApp)
                    {
                        if (blnLocked)
                        {
                            objLog.Debug("Sheet protected show message for protection");
                            DialogResult userResult = this.Export(this, new ExportEventArgs(Resource.ShuttleResource.IDM_HeadersProtected, false));

                            if (userResult == DialogResult.No)
                            {
                                throw new DataSourceException("Excel_Cells_Protected");
                            }
                        }
                    }
                    // Row 1 is auto-fitted after all headers are written, so the wrapped header
                    // text is fully visible.
                    mobjWorkbook.Worksheets[rowSource.SheetName].Cells["A1"].EntireRow.AutoFit();
                }
            }
            catch (DataSourceException ex)
            {
                objLog.Error(ex.Message, ex);
                // Only the protected-cells refusal reaches the caller; any other
                // DataSourceException from writing headers is logged and ignored.
                if (ex.Message == "Excel_Cells_Protected")
                {
                    objLog.Error("Exception Found", ex);
                    throw ex;
                }
            }
        }

        private void EmbedTxRObject(string strSheetName, ArrayList alstShuttlefileStream, ArrayList alstCarryStartRow, ArrayList alstCarryStopAfterRows
                                    , string strEmbeddedObjectName, ArrayList alstTxRfilename, string strScriptFileName, string strScriptVersion)
        {
            bool blnUseEmptyCell = false;
            string strCellRef = string.Empty, strValue = string.Empty;

            // Embedded scripts live on a hidden sheet that is added on first publish and reused
            // after that.
            this.OpenAdditonalRowsource("_EmbeddedSHUTTLEfiles");

            strCellRef = "B2";
            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "Please donot modify the content of this Sheet.";

            // Row 4 holds the column headers, and rows 5 to 256 hold one entry each.
            WriteHeader();

            for (short intRow = 5; intRow <= 256; intRow++)
            {
                strCellRef = "A" + intRow.ToString();
                strValue = mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value == null ? string.Empty : mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value.ToString();
                blnUseEmptyCell = false;
                // The first row with an empty title in column A takes the new entry. Before that
                // row is reached, ShuttleApp and ConnectApp compare each existing title, ignoring
                // case, and refuse a duplicate.
                if (string.IsNullOrEmpty(strValue))
                {
                    blnUseEmptyCell = true;
                }
                else
                {
                    if (AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ShuttleApp ||
                        AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ConnectApp)
                    {
                        if (strValue.ToString().ToUpperInvariant() == strEmbeddedObjectName.ToUpperInvariant())
                        {
                            throw new DataSourceException("Title_Already_Exists");
                        }
                    }
                }

                if (blnUseEmptyCell == true)
                {
                    // Cell text is limited to 32,767 characters in Excel, so each script is cut
                    // into pieces of 32700 characters.
                    int intChunkSize = 32700;
                    for (int i = 0; i < alstShuttlefileStream.Count; i++)
                    {
                        strCellRef = "A" + intRow.ToString();
                        // Each script of the publish takes one row, starting at the free row. The
                        // apostrophe keeps the title as text.
                        mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "'" + strEmbeddedObjectName;
                        string tempstr = alstShuttlefileStream[i].ToString();
                        if (tempstr.Length <= intChunkSize)
                        {
                            strCellRef = "B" + intRow.ToString();
                            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "'" + "' Embedded TRANSACTION script \n" + tempstr;
                        }
                        else
                        {
                            strCellRef = "B" + intRow.ToString();
                            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "'" + "' Embedded TRANSACTION script \n" + tempstr.Substring(0, intChunkSize);
                            // L is the number of pieces: 70000 characters give 2 full pieces plus
                            // a remainder of 4600, so L is 3. Piece 0 goes to column B after the
                            // fixed header text.
                            int L = alstShuttlefileStream[i].ToString().Length / intChunkSize + ((tempstr.Length % intChunkSize) > 0 ? 1 : 0);
                            for (int j = 1; j < L; j++)
                            {
                                // Piece j goes to column number 20 + j, and that column gets the
                                // header "Embedded Script Block" j in row 4. The last piece takes
                                // everything from 32700 × j to the end, 4600 characters in the
                                // example.
                                short index = Convert.ToInt16(20 + j);
                                strCellRef = ExcelUtils.GetColumnName(ref index) + intRow;
                                if (j == L - 1)
                                {

                                    mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "'" + tempstr.Substring(intChunkSize * j);
                                }
                                else
                                {
                                    mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "'" + tempstr.Substring(intChunkSize * j, intChunkSize);
                                }
                                strCellRef = ExcelUtils.GetColumnName(ref index) + "4";
                                mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "Embedded Script Block" + j;
                                mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].ColumnWidth = 25;
                            }
                        }
                        strCellRef = "F" + intRow.ToString();
                        mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = strSheetName;

                        // Every script except the last is marked LINK, with its carry-on start and
                        // stop flags in columns D and E.
                        if ((alstShuttlefileStream.Count > 1) && (i < (alstShuttlefileStream.Count - 1)))
                        {
                            strCellRef = "C" + intRow.ToString();
                            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = "LINK";

                            strCellRef = "D" + intRow.ToString();
                            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = Convert.ToBoolean(alstCarryStartRow[i]);

                            strCellRef = "E" + intRow.ToString();
                            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = Convert.ToBoolean(alstCarryStopAfterRows[i]);
                        }
                        if (i < alstShuttlefileStream.Count)
                        {
                            strCellRef = "G" + intRow.ToString();
                            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = alstTxRfilename[i].ToString();
                        }

                        strCellRef = "K" + intRow.ToString();
                        mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = strScriptFileName;

                        strCellRef = "L" + intRow.ToString();
                        mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].Value = strScriptVersion;

                        // The row height is fixed so rows holding long script text stay compact.
                        mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellRef].RowHeight = 12;

                        intRow++;
                    }
                    // All scripts are written from the first free row on, and the scan then ends.
                    break;
                }
            }
        }
        /// <summary>
        /// This funtion adds additional sheet to the workbook
        /// </summary>
        /// <param name="strSheetName">Sheet Name to Add</param>
        private void OpenAdditonalRowsource(string strSheetName)
        {
            objLog.Debug("Opening additional excel sheet");
            IWorksheet objWorkBookSheet = null;
            try
            {
                if (this.mobjWorkbook.Worksheets[strSheetName] == null)
                {
                    objLog.Debug("Adding additional sheet in Excel workbook");
                    objWorkBookSheet = mobjWorkbook.Worksheets.Add();
                    objWorkBookSheet.Name = strSheetName;
                    
                    // The sheet is hidden so users do not edit the stored scripts by accident.
                    objWorkBookSheet.Visible = SheetVisibility.Hidden;
                }
            }
            finally
            {
                objWorkBookSheet = null;
            }
        }

        /// <summary>
        /// This function writes the header information into _EmbeddedSHUTTLEfiles sheet.
        /// </summary>
        private void WriteHeader()
        {
            objLog.Debug("Write EmbeddedShuttlefile with Header data");
            // Each header cell also sets its column width, so the title column is wider than the
            // others.
            Write("A4", "TRANSACTION script Title", 40);
            Write("B4", "Embedded Script", 16);
            Write("C4", "Linked Script", 16);
            Write("D4", "Carryon Start Row", 16);
            Write("E4", "Carryon End Row", 16);
            Write("F4", "Bind to Sheet", 16);
            Write("G4", "TxR FileName", 16);
            Write("K4", "TXR_ServerPath", 16);
            Write("L4", "TXR_Version", 16);
            objLog.Debug("Write EmbeddedShuttlefile with Header data : Success");
        }

        private void Write(string strCellAddress, string strCellData, short intColumnWidth)
        {
            objLog.Debug("Write EmbeddedShuttlefile with data");
            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellAddress].Value = strCellData;
            mobjWorkbook.Worksheets["_EmbeddedSHUTTLEfiles"].Range[strCellAddress].ColumnWidth = intColumnWidth;
            objLog.Debug("Write EmbeddedShuttlefile with data : Success");
        }	

        /// <summary>
        /// This function sets the sheetnames in a array
        /// </summary>
        private void SetXLSheetNames()
        {
            // The list is rebuilt on every call, so a workbook that was loaded or saved again
            // never keeps stale names.
            this._workSheets    = new List<string>();
            if (mobjWorkbook.Worksheets.Count > 0)
            {
                for (int intCount = 0; intCount < mobjWorkbook.Worksheets.Count; intCount++)
                {
                    this._workSheets.Add(mobjWorkbook.Worksheets[intCount].Name);
                }
            }
        }

        /// <summary>
        /// Handlers answer with a DialogResult; No makes the publish and header paths stop with a
        /// DataSourceException.
        /// </summary>
        private delegate DialogResult PublishEventyHandler(object sender, ExportEventArgs e);
        
        #endregion
    }
}
