/*
 * Implements a spreadsheet data source backed by a Google Sheets spreadsheet, reached through the
 * GData spreadsheets and documents services rather than a local workbook. A1-style cell addresses
 * and column letters from the mapping become single-range cell-feed queries for reads, and each
 * written cell is one CellEntry insert, so nothing is buffered. The objGoogleDoc structure is the
 * shared state: it caches the worksheet list and holds the cells-feed link of the current sheet
 * and of a secondary sheet named in "Sheet!Cell" addresses. DatasourceExists loads the worksheet
 * list. RowsourceExists or OpenRowsource must run before any read or write, because they set the
 * current sheet link and copy its row and column counts into ApplicationOptions, which later range
 * queries and row limits use. The spreadsheet is identified by GSpreadsheetID, either as a bare id
 * or as id, '%' and title.
 */
using System;
using System.IO;
using log4net;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration;
using System.Security;

using ShuttleEngine.Resource;
using ShuttleEngine.AppOptions;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.CommandManager;
using static ShuttleEngine.ShuttleFile.TxScript;

using Google.GData.Spreadsheets;
using Google.GData.Client;
using Google.Documents;
using Google.GData.Documents;
using System.Linq;

namespace ShuttleEngine.DataSources
{
    #region GoogleSpreadSheets : ExcelDataSource

    /// <summary>
    /// Every read goes straight to the online sheet as a cell-feed query and every write as an
    /// insert, so Close and Open have nothing to flush or load.
    /// </summary>
    public sealed class GoogleSpreadSheet : ExcelDataSource
    {
        #region Private Vars

        private const short CShtDTWriteRow = 1;
        /// <summary>
        /// Per-instance connection and cached sheet state; because GSpreadSheet is a struct stored
        /// in this field, the methods below update its members in place.
        /// </summary>
        private GSpreadSheet objGoogleDoc;
        /// <summary>
        /// Wrapper passed to the two-argument constructor; only its MobjService is copied into
        /// objGoogleDoc.GoogleService for the feed calls.
        /// </summary>
        private GoogleService objGoogleServer;

        #endregion

        #region Public Vars and Enums

        public enum SheetType
        {
            Sheet_Exists,
            Sheet_New
        }

        /// <summary>
        /// Bundle of the GData service and cached feed state. WorkSheetAtom is the cells-feed link
        /// of the sheet being read and written; BackUpWorkSheetAtom is the same for a secondary
        /// sheet named in "Sheet!Cell" addresses. WorkSheetFeed and WorkSheetList are reloaded
        /// after every worksheet insert so that new sheets can be found by title.
        /// </summary>
        public struct GSpreadSheet
        {
            public SpreadsheetsService GoogleService;
            public AtomLink WorkBookAtom;
            public AtomLink WorkSheetAtom;
            public AtomLink BackUpWorkSheetAtom;
            public SpreadsheetFeed SpreadSheetFeed;
            public WorksheetFeed WorkSheetFeed;
            public AtomEntryCollection WorkSheetList;
            /// <summary>
            /// When set, RowsourceExists falls back to the first worksheet instead of failing on a
            /// missing name, and OpenRowsource does not throw for it; GeneratePreview sets it only
            /// for the duration of one preview.
            /// </summary>
            public bool ShowFirstSheet;
            /// <summary>
            /// When set, OpenRowsource creates the named sheet if it is missing; false after
            /// construction and set to true by SavePreview.
            /// </summary>
            public bool AddSheet;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only builds the row tracker and do-loop stack; no service is attached, so feed calls
        /// need the two-argument constructor or a struct assigned through ObjGoogleDoc first.
        /// </summary>
        public GoogleSpreadSheet()
            : base()
        {
            objLog.Debug("Initializing structure");
            InitStructures();
            objLog.Debug("Initializing structure: Success");
        }

        /// <summary>
        /// Chains to the default constructor first, so InitStructures runs before the service is
        /// copied into objGoogleDoc.
        /// </summary>
        public GoogleSpreadSheet(string pstrTxnFilename, GoogleService pobjGoogleService)
            : this()
        {
            TxrFilename = pstrTxnFilename;
            objGoogleServer = pobjGoogleService;
            objGoogleDoc.GoogleService = pobjGoogleService.MobjService;
        }

        #endregion

        #region Events and Event Handlers

        /// <summary>
        /// Raised by WriteMappingHeaders to ask whether a non-empty header row may be overwritten;
        /// the returned DialogResult decides whether headers are written. Raising an event with no
        /// subscriber throws NullReferenceException.
        /// </summary>
        public override event WriteHeadersHandler WriteHeaders;
        /// <summary>
        /// Raised with the mapped column names that GoogleUtils.ColumnExists rejects; any answer
        /// other than Yes cancels with "User_Cancelled".
        /// </summary>
        public override event WriteHeadersInvalidMappingHandler WriteHeadersInvalidMappingHandler;

        #endregion

        #region Public Functions

        /// <summary>
        /// Searches one column in blocks of up to 50 rows, one cell-range query per block, and
        /// returns the row of the first cell whose value equals strIDValue, or 0 if nothing
        /// matches. The search stops at mrows.MaxRowCount.
        /// </summary>
        public override long FindRowNumber(string strColumn, string strIDValue)
        {
            long iMaxRows = mrows.MaxRowCount;
            bool bLastDashesQueryDone = false;
            // Block size is 50, or the whole row count when it is smaller, so a short sheet is
            // searched with a single query.
            long iIncrement = iMaxRows > 50 ? 50 : iMaxRows;
            long i = 0;
            long lngEnd = 0;
            CellQuery query = null;
            CellFeed feed = null;
            long lRow = 0;
            string strRange = string.Empty;
            string strRange1 = string.Empty;
            try
            {
                query = new CellQuery(objGoogleDoc.WorkSheetAtom.HRef.ToString());
                // Trace with MaxRowCount 120: ranges X1:X50 and X51:X100, then lngEnd would be
                // 150, is clamped to 120 and the flag is set, so X71:X120 is queried last and the
                // loop breaks. With MaxRowCount 100 the clamp queries X51:X100 once more before
                // stopping.
                for (lngEnd = iIncrement; lngEnd <= iMaxRows; )
                {
                    lRow = lngEnd - iIncrement + 1;
                    strRange = strColumn + lRow.ToString();
                    lRow = lngEnd;
                    strRange1 = strColumn + lRow.ToString();
                    query.Range = strRange + ":" + strRange1;

                    feed = objGoogleDoc.GoogleService.Query(query);
                    if (feed.Entries.Count > 0)
                    {
                        AtomEntryCollection cells = feed.Entries;
                        // Only cells returned by the feed are compared, and String.Equals makes
                        // the match exact, including case and whitespace.
                        IEnumerable<AtomEntry> cellsEnum = cells.Where(c => ((CellEntry)c).Value.Equals(strIDValue));
                        if (cellsEnum.Count() > 0)
                        {
                            CellEntry item = cellsEnum.First() as CellEntry;
                            i = item.Row;
                            break;
                        }
                    }

                    if (bLastDashesQueryDone)
                    {
                        break;
                    }

                    lngEnd = lngEnd + iIncrement;
                    if (lngEnd > iMaxRows)
                    {
                        lngEnd = iMaxRows;
                        bLastDashesQueryDone = true;
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Exception at FindRowNumber: Google", ex);
                // Logged and rethrown so callers still see the failure.
                throw ex;
            }
            finally
            {
                query = null;
                feed = null;
            }
            return i;
        }

        /// <summary>
        /// Fills an 8-row preview grid with the first rows of the selected worksheet. Order
        /// matters: DatasourceExists caches the worksheet list, GetTableList reuses it, and
        /// RowsourceExists sets WorkSheetAtom, which ShowExcelFile queries. When the spreadsheet or
        /// sheet is missing, the grid gets headers only and IsNewDatabase is set.
        /// </summary>
        public override void GeneratePreview(DataGridView pdgvPreview, bool blnIsUntitled, bool pblnChangingSheet, ref string[] pastrRowsources, bool pblnShowFirstSheet, float pfltDPIy)
        {
            objLog.Debug("Generating Preview");

            bool blnNewPreview = false;
            // The grid starts with one column; GridColumnHeader renames it and adds the rest,
            // ending with 256 columns A to IV.
            pdgvPreview.RowCount = 8;
            pdgvPreview.ColumnCount = 1;

            if (blnIsUntitled == false)
            {
                objLog.Debug("File is not new");
                mOpeningXLFrom = OpeningXLFrom.Preview;
                try
                {
                    // Lets RowsourceExists fall back to the first worksheet, so a preview shows
                    // data even when the stored sheet name does not exist; reset in the finally
                    // block.
                    objGoogleDoc.ShowFirstSheet = pblnShowFirstSheet;

                    Open();
                    if (DatasourceExists() == true)
                    {
                        OpenDatasource();
                    }
                    else
                    {
                        objLog.Debug("File doesn't exist, take it as new preview");
                        blnNewPreview = true;
                    }
                    if (pblnChangingSheet == false)
                    {
                        // The sheet list is refreshed only when the user is not just switching
                        // sheets; otherwise pastrRowsources is left untouched.
                        pastrRowsources = GetTableList();
                    }
                    // DatasourceExists runs again here, which re-queries the service and reloads
                    // the cached worksheet feed before the sheet is looked up.
                    if (DatasourceExists() && RowsourceExists(rowSource.SheetName))
                    {
                        OpenRowsource();
                        IsNewDatabase = false;
                    }
                    else
                    {
                        IsNewDatabase = true;
                        blnNewPreview = true;
                    }
                    GridColumnHeader(pdgvPreview, blnNewPreview, pfltDPIy);
                    if (blnNewPreview == false)
                    {
                        ShowExcelFile(pdgvPreview, pfltDPIy);
                    }
                }
                finally
                {
                    // Runs even on failure so the instance is not left in preview mode, where
                    // OpenRowsource skips its existence check.
                    ReleaseDSObjects();
                    mOpeningXLFrom = OpeningXLFrom.None;
                    objGoogleDoc.ShowFirstSheet = false;
                }
            }
            else
            {
                objLog.Debug("file is untitled, Setting Header column for Grid control");
                GridColumnHeader(pdgvPreview, blnIsUntitled, pfltDPIy);
            }

            objLog.Debug("Generating Preview : Success");
        }

        /// <summary>
        /// Returns worksheet titles, putting a configured sheet name that is not in the spreadsheet
        /// first so that the caller's selection stays available. Example: with sheets Data and Log
        /// and configured name New the result is New, Data, Log; with configured name Log it is
        /// Data, Log. An empty configured name is replaced by the first title.
        /// </summary>
        public override string[] GetTableList()
        {
            WorksheetQuery worksheetQuery = null;
            WorksheetFeed worksheetFeed = null;
            // DatasourceExists also fills WorkSheetFeed and WorkSheetList as a side effect, so the
            // reload below is normally skipped.
            if ((DatasourceExists()))
            {
                try
                {
                    string[] strRetSheetNames;
                    int index = 0;
                    if (objGoogleDoc.WorkSheetFeed == null)
                    {
                        // Only the part of GSpreadsheetID before '%' is the spreadsheet id used in
                        // the feed URL; without '%' the whole value is used.
                        int pops = GSpreadsheetID.Value.IndexOf("%");
                        pops = pops == -1 ? GSpreadsheetID.Value.Length : pops;
                        worksheetQuery = new WorksheetQuery(GetFileURL(GSpreadsheetID.Value.Substring(0, pops)));
                        worksheetFeed = objGoogleDoc.GoogleService.Query(worksheetQuery);
                        objGoogleDoc.WorkSheetList = worksheetFeed.Entries;
                    }

                    // RowsourceExists also points WorkSheetAtom at the matching sheet and copies
                    // its size into ApplicationOptions.
                    if (!RowsourceExists(rowSource.SheetName))
                    {
                        if (rowSource.SheetName.Length > 0)
                        {
                            // Slot 0 holds the missing name, so titles are copied from index 1
                            // into an array one longer than the list.
                            index = 1;
                            strRetSheetNames = new string[objGoogleDoc.WorkSheetList.Count + 1];
                            strRetSheetNames[0] = rowSource.SheetName;
                        }
                        else
                        {
                            index = 0;
                            strRetSheetNames = new string[objGoogleDoc.WorkSheetList.Count];
                        }
                    }
                    else
                    {
                        strRetSheetNames = new string[objGoogleDoc.WorkSheetList.Count];
                    }

                    for (int ilocSheetNum = 0; ilocSheetNum < objGoogleDoc.WorkSheetList.Count; ilocSheetNum++)
                    {
                        strRetSheetNames[index++] = objGoogleDoc.WorkSheetList[ilocSheetNum].Title.Text;
                    }

                    if (rowSource.SheetName.Length == 0)
                    {
                        rowSource.SheetName = strRetSheetNames[0];
                    }

                    return strRetSheetNames;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    worksheetQuery = null;
                    worksheetFeed = null;
                }
            }
            else if (rowSource.SheetName.Length > 0)
            {
                return new string[] { rowSource.SheetName };
            }
            else
            {
                return new string[] { "Sheet1" };
            }
        }

        /// <summary>
        /// Writes the header rows from the preview grid into a Google spreadsheet, creating the
        /// spreadsheet when it does not exist and the worksheet when it is missing. The current id,
        /// file name and sheet name are saved first so that a failure can restore them before
        /// rethrowing.
        /// </summary>
        public override void SavePreview(string pstrFileName, string pstrSheetName, DataGridView pDGV)
        {
            objLog.Info("Saving preview");
            // With AddSheet set, OpenRowsource inserts the worksheet named in rowSource if it is
            // missing instead of throwing.
            objGoogleDoc.AddSheet = true;

            string strCurrentGSpreadsheetID = GSpreadsheetID.Value;
            string strCurrentDSSheetName = dataSourceName.Filename;
            string strCurrentRSSheetName = rowSource.SheetName;
            bool blnSheetExists = false;
            try
            {
                // Clearing the cached list forces OpenRowsource to reload the worksheets from the
                // service.
                objGoogleDoc.WorkBookAtom = null;
                objGoogleDoc.WorkSheetList = null;
                Open();
                // Mode None makes OpenRowsource check the sheet with RowsourceExists instead of
                // assuming it exists as in preview mode.
                mOpeningXLFrom = OpeningXLFrom.None;

                blnSheetExists = DatasourceExists();
                if (!blnSheetExists)
                {
                    dataSourceName.Filename = pstrFileName;
                    // Creates a new spreadsheet titled pstrFileName, stores its id in
                    // GSpreadsheetID and renames its first worksheet to the default sheet name.
                    SavePreview();
                }
                OpenRowsource();

                // Defaults: all 256 grid columns (indexes 0 to 255), and 3 header rows for
                // column-based mapping; cell-based mapping copies all 8 preview rows.
                int intColCount = 255;
                int intRow = 3;
                if (MappingPatternType == MappingPatternType.CellBased)
                    intRow = 8;
                else
                {
                    // For column-based mapping, finds the last column with text in either of the
                    // first two grid rows. Example: text in columns 0 to 4 and 7 gives intColCount
                    // 7. Any exception, such as running past the grid's columns or a null
                    // second-row value, ends the scan with the last column found; if none had
                    // text, 255 remains.
                    for (int ilocColNum = 0; ilocColNum <= 255; ilocColNum++)
                    {
                        try
                        {
                            if (pDGV.Rows[0].Cells[ilocColNum].Value != null)
                            {
                                if (pDGV.Rows[0].Cells[ilocColNum].Value.ToString().Length > 0 ||
                                    pDGV.Rows[1].Cells[ilocColNum].Value.ToString().Length > 0)
                                {
                                    intColCount = ilocColNum;
                                }
                            }
                        }
                        catch
                        {
                            break;
                        }
                    }
                }

                // Grid indexes are zero-based and sheet cells one-based, hence the +1. Null grid
                // cells are skipped, so sheet content at those positions is kept. Each cell is a
                // separate insert call.
                for (int intIndex = 0; intIndex < intRow; intIndex++)
                {
                    for (int intCol = 0; intCol <= intColCount; intCol++)
                    {
                        if (pDGV.Rows[intIndex].Cells[intCol].Value != null)
                        {
                            Write(intIndex + 1, intCol + 1, pDGV.Rows[intIndex].Cells[intCol].Value.ToString());
                        }
                    }
                }
                IsNewDatabase = false;
            }
            catch (Exception ex)
            {
                // Restores the names and id saved on entry before the exception propagates.
                dataSourceName.Filename = strCurrentDSSheetName;
                rowSource.SheetName = strCurrentRSSheetName;
                GSpreadsheetID.Value = strCurrentGSpreadsheetID;
                throw ex;
            }
            finally
            {
                // For an existing spreadsheet, the names passed in become the current ones. In
                // every case the save path and save type are reset to empty and ownedbyme for the
                // next new spreadsheet.
                if (blnSheetExists)
                {
                    dataSourceName.Filename = pstrFileName;
                    rowSource.SheetName = pstrSheetName;
                }
                GoogleDocsSaveFilePath = string.Empty;
                ObjSaveGoogleDocsType = SaveGoogleDocsType.ownedbyme;
                objGoogleDoc.AddSheet = true;

            }
            objLog.Info("Saving preview: Success");
        }

        /// <summary>
        /// Splits an A1-style address into row and column numbers with the ExcelUtils helpers and
        /// writes to WorkSheetAtom, never to the secondary sheet.
        /// </summary>
        public override void WriteCell(string pstrCellAddress, string pstrValue)
        {
            int intRow = Convert.ToInt32(ExcelUtils.GetRowNumberFromCell(pstrCellAddress).ToString());
            int intCol = Convert.ToInt32(ExcelUtils.GetColumnNumber(ExcelUtils.GetColumnNameFromCell(pstrCellAddress)));
            Write(intRow, intCol, pstrValue);
        }

        /// <summary>
        /// Builds an address from a column index and a row number and reads it. If the index does
        /// not fit a short, TryParse leaves 0, and that value is passed to GetColumnName.
        /// </summary>
        public override string Read(long plngRowNumber, int pintColumnIndex)
        {
            short sintColumnIndex = -1;
            short.TryParse(pintColumnIndex.ToString(), out sintColumnIndex);
            string strCellNav = ExcelUtils.GetColumnName(ref sintColumnIndex) + plngRowNumber.ToString();
            return ReadCell(strCellNav);
        }

        /// <summary>
        /// Queries a single-cell range of the current worksheet and returns its value, or an empty
        /// string when the feed has no entry for the cell. Addresses containing '!' name another
        /// sheet; they are not queried and also yield an empty string.
        /// </summary>
        public override string ReadCell(string pstrCellAddress)
        {
            objLog.Debug("Getting a particular cell value from excel sheet");

            string strCellValue = string.Empty;

            if (pstrCellAddress.IndexOf('!') > -1)
            {
                objLog.Debug("It's back up sheet, Doesn't read data from this sheet");
                return strCellValue;
            }

            CellQuery query = null;
            CellFeed feed = null;
            try
            {
                query = new CellQuery(objGoogleDoc.WorkSheetAtom.HRef.ToString());
                query.Range = pstrCellAddress;
                feed = objGoogleDoc.GoogleService.Query(query);
                if (feed.Entries.Count > 0)
                {
                    strCellValue = (feed.Entries[0] as CellEntry).Value;
                }
            }
            finally
            {
                query = null;
                feed = null;
            }
            objLog.Debug("Getting a particular cell value from excel sheet : Success");

            return strCellValue;
        }

        /// <summary>
        /// Accepts either a full address or column letters alone; letters get the current row
        /// appended, so "D" with CurrentRow 7 reads D7. An empty address throws, because
        /// Char.IsDigit is given index -1.
        /// </summary>
        public override string Read(string pstrCellAddress)
        {
            objLog.Debug("Getting a particular cell value from excel sheet");
            string strCellValue = string.Empty;

            if (!Char.IsDigit(pstrCellAddress, pstrCellAddress.Length - 1))
            {
                pstrCellAddress += mrows.CurrentRow.ToString();
            }
            strCellValue = ReadCell(pstrCellAddress);
            objLog.Debug("Getting a particular cell value from excel sheet : Success");

            return strCellValue;
        }

        /// <summary>
        /// Targets row 1 of the given column, so "F" becomes F1.
        /// </summary>
        public override void SetLogHeaderformat(string pstrColumnName, string pstrValue)
        {
            WriteCell(pstrColumnName + 1, pstrValue);
        }

        /// <summary>
        /// Writes a two-line header, description then field name, into row 1 of a column. An
        /// address like "Backup!C" writes to column C of the sheet Backup, creating that sheet if
        /// needed; a plain column goes to the current worksheet. Any failure is rethrown as
        /// DataSourceException carrying the header error text.
        /// </summary>
        public override void WriteReadFromSAPHeader(string pstrColAddress, string pstrNameField, string pstrDescField)
        {
            objLog.Debug("Writing Header for Read from SAP rows");
            try
            {
                int pintColNo = 0;
                string strSheet = string.Empty;
                int intIndexOf = pstrColAddress.IndexOf('!');
                if (intIndexOf > -1)
                {
                    objLog.Debug("Writing in backup sheet");
                    strSheet = pstrColAddress.Substring(0, intIndexOf).Trim();
                    pintColNo = Convert.ToInt32(ExcelUtils.GetColumnNumber(pstrColAddress.Substring(intIndexOf + 1)));
                }
                else
                {
                    pintColNo = Convert.ToInt32(ExcelUtils.GetColumnNumber(pstrColAddress));
                }

                if (!String.IsNullOrEmpty(strSheet))
                {
                    // Sets BackUpWorkSheetAtom, which the four-argument Write then targets.
                    GetWorkSheetObjFromArr(strSheet);
                    Write(1, pintColNo, pstrDescField + "\n" + pstrNameField, objGoogleDoc.BackUpWorkSheetAtom);
                }
                else
                {
                    Write(1, pintColNo, pstrDescField + "\n" + pstrNameField);
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception, error in writing header for Read fron SAP", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrrWriteHdrReadSAP + "\n\n" + ex.Message, ex);
            }
            objLog.Debug("Writing Header for Read from SAP rows : Success");
        }

        /// <summary>
        /// Writes header captions for the mapped columns into the current worksheet after checking
        /// that the spreadsheet and sheet exist. intUserResult decides whether anything is written:
        /// it starts as Yes only when blnRalnedorOverwriteHeaders is true, and the overwrite prompt
        /// can change it. With the flag false, headers are written only when the prompt is shown
        /// and answered Yes.
        /// </summary>
        public override void WriteMappingHeaders(ArrayList pCommandList, string pstrExcelFilename, string pstrSheetName, bool pblnAddSheet, bool blnRalnedorOverwriteHeaders)
        {
            string pstrHeaderRow = string.Empty;
            DialogResult intUserResult = DialogResult.Yes;

            try
            {
                objLog.Debug("Writing Headers for Google Spread Sheet");
                if (blnRalnedorOverwriteHeaders)
                {
                    intUserResult = DialogResult.Yes;
                }
                else
                {
                    intUserResult = DialogResult.No;
                }
                if (DatasourceExists() == false)
                {
                    throw new DataSourceException(string.Format(ShuttleResource.IDS_DataFilenotExist, strFullFilename));
                }
                if (RowsourceExists(pstrSheetName) == false)
                {
                    throw new DataSourceException(string.Format(ShuttleResource.IDM_SheetNotFoundinFile, pstrSheetName, strFullFilename));
                }
                string[] astrMappedColumns = GetMappedColumnList(pCommandList);
                // Cell-based mappings are converted to header-cell entries and skip both the
                // validity check and the overwrite prompt.
                if (MappingPatternType == MappingPatternType.CellBased)
                {
                    astrMappedColumns = ConvertMappedCellsToHeaderCells(astrMappedColumns, pstrExcelFilename);
                }
                else
                {
                    ArrayList objInvalidMappedColList = CheckForValidMapping(astrMappedColumns);
                    if (objInvalidMappedColList.Count > 0)
                    {
                        DialogResult lblnResult = WriteHeadersInvalidMappingHandler(this, new UtilityFiles.ExportWriteHeaders(objInvalidMappedColList));
                        if (lblnResult != DialogResult.Yes)
                            throw new DataSourceException("User_Cancelled");
                    }

                    // The prompt appears only for these two run-as types, only for column-based
                    // mapping and only when row 1 already has content; a No answer aborts with
                    // "Sheet_Contains_Data".
                    if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.RalneDorApp ||
                        ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
                    {
                        if (MappingPatternType == MappingPatternType.ColumnBased && IsHeaderRowEmpty() == false)
                        {
                            intUserResult = WriteHeaders(this, new UtilityFiles.ExportEventArgs(ShuttleResource.IDM_headerrowData, false));
                            if (intUserResult == DialogResult.No)
                            {
                                throw new DataSourceException("Sheet_Contains_Data");
                            }
                        }
                    }
                }
                if (intUserResult == DialogResult.Yes)
                {
                    ExportDataColumns(astrMappedColumns);
                }
                objLog.Debug("Writing Headers for Google Spread Sheet : Success");
            }
            catch (DataSourceException ex)
            {
                // Both branches rethrow; the message check only adds a log entry for the two named
                // cases.
                if (ex.Message == "Excel_Cells_Protected" ||
                    ex.Message == "Sheet_Contains_Data")
                {
                    objLog.Error("Data Source Exception, either Excel Cells Protected or Sheet Contains Data");
                    throw ex;
                }
                else
                    throw ex;
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw ex;
            }
            objLog.Debug("Generating Published File : Success");
        }

        /// <summary>
        /// strTableName is not used; the answer depends only on the mapping type and the field
        /// text.
        /// </summary>
        public override bool FieldExists(string strFieldname, string strTableName)
        {
            if (MappingPatternType == MappingPatternType.CellBased)
            {
                return GoogleUtils.CellExists(strFieldname);
            }
            else
            {
                return GoogleUtils.ColumnExists(strFieldname);
            }
        }

        /// <summary>
        /// Writes the status message for the current row into the log column, an optional warning
        /// column and an optional extended-log column. For column-based mapping the row comes from
        /// HeaderRow while a do-while log is pending and from CurrentRow otherwise; cell-based log
        /// fields are used as full addresses.
        /// </summary>
        public override void WriteLog(LogStructure pstructLog)
        {
            string strColumn = string.Empty;
            string strWarningColumn = string.Empty;
            if (pstructLog.LogField.Length > 0)
            {
                strColumn = pstructLog.LogField;
                strWarningColumn = pstructLog.WarningLogField;
                string strLogFormat = pstructLog.LogFieldMsg;
                string strWarningLogFormat = string.Empty;

                if (MappingPatternType == MappingPatternType.ColumnBased)
                {
                    if (mblnWriteLog4DoWhile)
                    {
                        strColumn += mrows.HeaderRow.ToString();
                        strWarningColumn += mrows.HeaderRow.ToString();
                    }
                    else
                    {
                        strColumn += mrows.CurrentRow.ToString();
                        strWarningColumn += mrows.CurrentRow.ToString();
                    }
                }
                // Errors get the configured error prefix plus the warning text; rows run only
                // because of RunOnErrors get the fix prefix and an empty warning. Example: a
                // prefix of "E: " and the message "failed" write "E: failed".
                if (pstructLog.LogError || pstructLog.RunOnErrors)
                {
                    objLog.Debug("Marking Log field with Color/Prefix Text");
                    string prefixText = string.Empty;
                    if (pstructLog.LogError)
                    {
                        prefixText = ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForGoogle;
                        strWarningLogFormat = ApplicationOptions.Instance.DataSourceDefaults.WarningTextGoogle;
                    }
                    else
                    {
                        prefixText = ApplicationOptions.Instance.DataSourceDefaults.FixPrefixTextForGoogle;
                        strWarningLogFormat = string.Empty;
                    }
                    strLogFormat = prefixText + pstructLog.LogFieldMsg;
                }
                WriteCell(strColumn, strLogFormat);
                // When neither flag is set, strWarningLogFormat is still empty, so writing the
                // warning column clears it.
                if (pstructLog.WarningLogActive && ApplicationOptions.Instance.DataSourceDefaults.ShowWarningColGoogle
                    && !string.IsNullOrEmpty(ApplicationOptions.Instance.DataSourceDefaults.WarningTextGoogle))
                {
                    WriteCell(strWarningColumn, strWarningLogFormat);
                }
            }
            if (pstructLog.ExtLogType == ExtendedLogType.AsText)
            {
                strColumn = pstructLog.ExtLogField;
                if (MappingPatternType == MappingPatternType.ColumnBased)
                {
                    strColumn = pstructLog.ExtLogField + mrows.CurrentRow.ToString();
                }
                // The leading apostrophe makes the spreadsheet keep the message as literal text
                // rather than parse it as a number or formula.
                WriteCell(strColumn, "'" + pstructLog.ExtLogFieldMsg);
            }
            // While a do-while log is pending, the first pass writes at HeaderRow. The flag is
            // cleared before the recursive call, so exactly one more pass writes the same message
            // at CurrentRow. The extended log uses CurrentRow in both passes.
            if (MappingPatternType == MappingPatternType.ColumnBased)
            {
                if (mblnWriteLog4DoWhile)
                {
                    objLog.Debug("Writing log at the endrow incase of Dowhile");
                    mblnWriteLog4DoWhile = false;
                    WriteLog(pstructLog);
                }
            }
        }

        /// <summary>
        /// Reads a cell for loop and If evaluation. A bare column, or any address under
        /// column-based mapping, gets CurrentRow inside the innermost loop and otherwise the row on
        /// top of StkDoHeaderRows, which Peek leaves on the stack. Failures, including Peek on an
        /// empty stack, surface as DataSourceException.
        /// </summary>
        public override string Read(string pstrCellAddress, IfCmd pobjIfCmd, bool pblnInnerMostLoop)
        {
            objLog.Debug("Getting a particular cell value from excel sheet, Loop and If condition");
            string pstrCellValue = string.Empty;
            try
            {
                if (pstrCellAddress.IndexOf('!') > -1)
                {
                    objLog.Debug("It's back up sheet, Doesn't read data from this sheet");
                    return pstrCellValue;
                }

                // Under column-based mapping the row is appended even when the address already
                // ends in a digit.
                if (MappingPatternType == MappingPatternType.ColumnBased ||
                    !Char.IsDigit(pstrCellAddress, pstrCellAddress.Length - 1))
                {
                    if (pblnInnerMostLoop)
                    {
                        pstrCellAddress += mrows.CurrentRow.ToString();
                    }
                    else
                    {
                        pstrCellAddress += mrows.StkDoHeaderRows.Peek().ToString();
                    }
                }
                pstrCellValue = ReadCell(pstrCellAddress);
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDataFromFile + "\n\n" + ex.Message, ex);
            }
            return pstrCellValue;
        }

        /// <summary>
        /// Blanks the log cell of the given row and, when configured, the extended-log cell. A log
        /// field that GoogleUtils.CellExists accepts is used as is; otherwise the row number is
        /// appended, so "H" and row 12 give H12. The extended field always gets the row appended.
        /// </summary>
        public override void ClearLogForValidation(LogStructure pobjLogStruct, long lngRowNumer)
        {
            objLog.Debug("Clearing Log for Validation");
            string Query = pobjLogStruct.LogField;
            try
            {
                if (!GoogleUtils.CellExists(pobjLogStruct.LogField))
                {
                    Query = pobjLogStruct.LogField + lngRowNumer.ToString();
                }
                WriteCell(Query, string.Empty);
                if (pobjLogStruct.ExtLogField.Length > 0)
                {
                    Query = pobjLogStruct.ExtLogField + lngRowNumer.ToString();
                    WriteCell(Query, string.Empty);
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrWriteLog + "\n\n" + ex.Message, ex);
            }
            objLog.Debug("Clearing Log for Validation : Success");
        }

        /// <summary>
        /// Writes a line-item status into the row given as text, with the same prefix rules as
        /// WriteLog. strColumn holds the prefix text; with neither LogError nor RunOnErrors set it
        /// stays empty, and the bare message is written. Every exception is logged as a warning and
        /// swallowed, so the caller continues even when the write did not happen.
        /// </summary>
        public override void WriteLineItemLog(LogStructure pstructLog, string pstrRowNumber)
        {
            objLog.Debug("Writing Line Item Log");
            string strColumn = string.Empty;
            string strExceptionMessage = pstructLog.LogField;
            string strWarningAddress = pstructLog.WarningLogField;
            string strWarningMsg = string.Empty;

            try
            {
                // A log field that is not a full cell address is treated as column letters, and
                // the warning column gets the same row.
                if (!GoogleUtils.CellExists(strExceptionMessage))
                {
                    strWarningAddress += pstrRowNumber;
                    strExceptionMessage += pstrRowNumber;
                }
                if (pstructLog.LogError || pstructLog.RunOnErrors)
                {
                    if (pstructLog.LogError)
                    {
                        strColumn = ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForGoogle;
                        strWarningMsg = ApplicationOptions.Instance.DataSourceDefaults.WarningTextGoogle;
                    }
                    else
                    {
                        strColumn = ApplicationOptions.Instance.DataSourceDefaults.FixPrefixTextForGoogle;
                        strWarningMsg = String.Empty;
                    }

                    //when do while is true write the error message to the header row where log field is available.
                    if (mblnWriteLog4DoWhile && pstructLog.LogError == true)
                    {
                        WriteCell(pstructLog.LogField + mrows.HeaderRow, strColumn + pstructLog.LogFieldMsg);
                    }
                }
                WriteCell(strExceptionMessage, strColumn + pstructLog.LogFieldMsg);
                if (pstructLog.WarningLogActive && ApplicationOptions.Instance.DataSourceDefaults.ShowWarningColGoogle
                    && !string.IsNullOrEmpty(ApplicationOptions.Instance.DataSourceDefaults.WarningTextGoogle))
                {
                    WriteCell(strWarningAddress, strWarningMsg);
                }
                // Unlike WriteLog, the extended message here carries the prefix and no apostrophe.
                if (pstructLog.ExtLogType == ExtendedLogType.AsText)
                {
                    strExceptionMessage = pstructLog.ExtLogField + pstrRowNumber;
                    WriteCell(strExceptionMessage, strColumn + pstructLog.ExtLogFieldMsg);
                }
            }
            catch
            {
                objLog.Warn("Error has occured while writing line item log");
            }
            finally
            {
                objLog.Debug("Writing Line Item Log : Success");
            }
        }

        /// <summary>
        /// Writes values returned from a read into mapped cells. Each row of the n-by-2 array is an
        /// address and a value; Length/2 gives n, since a 5-by-2 array has Length 10. Rows with a
        /// null address or value are skipped. Row limits are checked first: past MaxRowCount always
        /// fails, and past EndRow fails except for cell-based mapping.
        /// </summary>
        public override void Write(string[,] pastrReadFromSAP, bool pblnValidate)
        {
            objLog.Debug("Writing data in rowsource in case of Read From SAP");

            string pstrCellAddress = string.Empty;

            if (mrows.CurrentRow > mrows.MaxRowCount)
            {
                throw new DataSourceException(ShuttleResource.IDM_RowstoRunExceeding_ErrWrite);
            }
            if (MappingPatternType != MappingPatternType.CellBased)
            {
                if (mrows.CurrentRow > mrows.EndRow)
                {
                    throw new DataSourceException(ShuttleResource.IDM_RowstoRunExceeding_ErrWrite);
                }
            }

            int intFindDot = 0;
            try
            {
                string pstrStructField = string.Empty;
                int intRows = pastrReadFromSAP.Length / 2;
                string pstrSheet = string.Empty;
                objLog.Debug("Iterating through each row, For loop");
                for (int intRow = 0; intRow < intRows; intRow++)
                {
                    if (pastrReadFromSAP[intRow, 0] != null && pastrReadFromSAP[intRow, 1] != null)
                    {
                        pstrSheet = string.Empty;
                        // intFindDot holds the position of '!', which marks a secondary sheet; it
                        // is -1 for plain addresses and later chooses the target worksheet.
                        intFindDot = pastrReadFromSAP[intRow, 0].IndexOf('!');
                        if (intFindDot > -1)
                        {
                            objLog.Debug("Writing to back up sheet");
                            pstrSheet = pastrReadFromSAP[intRow, 0].Substring(0, intFindDot).Trim();

                            // Column-based addresses carry a '.' between column and row, so
                            // "Backup!C.5" becomes C5 on the sheet Backup. An address without '.'
                            // makes Substring throw, and that is wrapped below.
                            if (MappingPatternType == MappingPatternType.ColumnBased)
                            {
                                int intIndex = pastrReadFromSAP[intRow, 0].IndexOf('.');
                                pstrCellAddress = pastrReadFromSAP[intRow, 0].Substring(intFindDot + 1, (intIndex - (intFindDot + 1))) + pastrReadFromSAP[intRow, 0].Substring(intIndex + 1);
                            }
                            else
                            {
                                pstrCellAddress = pastrReadFromSAP[intRow, 0].Substring(intFindDot + 1);
                            }
                        }
                        else
                        {
                            // The same join without a sheet: "C.5" becomes C5.
                            if (MappingPatternType == MappingPatternType.ColumnBased)
                            {
                                int intIndex = pastrReadFromSAP[intRow, 0].IndexOf('.');
                                pstrCellAddress = pastrReadFromSAP[intRow, 0].Substring(0, intIndex) + pastrReadFromSAP[intRow, 0].Substring(intIndex + 1);
                            }
                            else
                            {
                                pstrCellAddress = pastrReadFromSAP[intRow, 0];
                            }
                        }

                        if (!String.IsNullOrEmpty(pstrSheet))
                        {
                            GetWorkSheetObjFromArr(pstrSheet);
                            // The marker value is replaced by what ReadCell returns for the same
                            // address. ReadCell queries WorkSheetAtom, so the value comes from the
                            // current worksheet and is then written to the secondary sheet.
                            if (pastrReadFromSAP[intRow, 1] == "_InputField_ReadFromSourceSheet_")
                            {
                                pastrReadFromSAP[intRow, 1] = ReadCell(pstrCellAddress);
                            }
                        }

                        // Trimming is applied after any source-sheet read, so read values are
                        // trimmed too.
                        if (ApplicationOptions.Instance.DataSourceDefaults.TrimData)
                        {
                            pastrReadFromSAP[intRow, 1] = pastrReadFromSAP[intRow, 1].Trim();
                        }
                        // Secondary-sheet values go through the four-argument Write using the link
                        // set by GetWorkSheetObjFromArr; all other values go to the current
                        // worksheet.
                        if (intFindDot > -1)
                        {
                            int rowNum = Convert.ToInt32(ExcelUtils.GetRowNumberFromCell(pstrCellAddress));
                            int colNum = Convert.ToInt32(ExcelUtils.GetColumnNumber(ExcelUtils.GetColumnNameFromCell(pstrCellAddress)));
                            Write(rowNum, colNum, pastrReadFromSAP[intRow, 1], objGoogleDoc.BackUpWorkSheetAtom);
                        }
                        else
                        {
                            WriteCell(pstrCellAddress, pastrReadFromSAP[intRow, 1]);
                        }
                    }
                }
                objLog.Debug("Iterating through each row, For loop : Success");
            }

            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrWhileWritingExcel + "\n" + ex.Message, ex);
            }
            objLog.Debug("Writing data in rowsource in case of Read From SAP : Success");
        }

        /// <summary>
        /// Acts only while a do-while log is pending and a log field is set. It blanks the log cell
        /// in the header row for column-based mapping, or the log field as a full address
        /// otherwise. Write failures are wrapped as DataSourceException.
        /// </summary>
        public override void ClearLog(LogStructure pstructLog, bool pblnClearColor)
        {
            objLog.Debug("Clearing Log at the end of transaction");
            try
            {
                if (pstructLog.LogField.Length > 0)
                {
                    objLog.Debug("Writing Log Message in Log Field");
                    if (mblnWriteLog4DoWhile)
                    {
                        string at = pstructLog.LogField;
                        string bt = pstructLog.LogField;
                        if (MappingPatternType == MappingPatternType.ColumnBased)
                        {
                            at += mrows.HeaderRow.ToString();
                            bt += mrows.CurrentRow.ToString();
                        }
                        WriteCell(at, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataSourceException(ShuttleResource.IDM_ErrWriteLog + "\n\n" + ex.Message, ex);
            }
            objLog.Debug("Clearing Log at the end of transaction : Success");
        }

        /// <summary>
        /// Prepares a run: sets run mode, requires the spreadsheet to exist, calls
        /// InitRowNumbers(true), then opens the row source, which selects WorkSheetAtom and copies
        /// the sheet's size into ApplicationOptions. MaxRowCount is then taken from that row count,
        /// so a start row beyond the sheet's rows fails here. The checks after that only log and
        /// return.
        /// </summary>
        public override void Validate(ref LogStructure pobjLogStruct)
        {
            objLog.Debug("Validating MsExcel datasource information before running");

            mOpeningXLFrom = OpeningXLFrom.Run;
            if (DatasourceExists() == false)
            {
                throw new DataSourceException(string.Format(ShuttleResource.IDS_DataFilenotExist, strFullFilename));
            }

            InitRowNumbers(true);
            Open();
            OpenDatasource();
            // Throws if the sheet is missing, unless AddSheet or ShowFirstSheet is set.
            OpenRowsource();
            mrows.MaxRowCount = ApplicationOptions.Instance.MsOfficeStructure.RowCount;
            if (mrows.CurrentRow > mrows.MaxRowCount)
            {
                objLog.Error("Row doesn't exist in sheet");
                throw new DataSourceException(string.Format(ShuttleResource.IDM_StartRowExceeded, ApplicationOptions.Instance.MsOfficeStructure.RowCount.ToString()));
            }
            if (RowsourceExists(rowSource.SheetName) == false)
            {
                objLog.Debug("Sheet name doesn't exist");
                return;
            }
            if (mReadonly)
            {
                objLog.Debug("Data source is already open, so it's read only");
                return;
            }
            objLog.Debug("Validating MsExcel datasource information before running : Success");
        }

        /// <summary>
        /// Writes to column pstrField in the current row, so "B" at row 4 writes B4, after refusing
        /// rows beyond the sheet's row count or EndRow.
        /// </summary>
        public override void Write(string pstrField, string pstrValue)
        {
            objLog.Debug("Writing data to excel sheet");
            string strCell = string.Empty;
            if (mrows.CurrentRow > ApplicationOptions.Instance.MsOfficeStructure.RowCount || mrows.CurrentRow > mrows.EndRow)
            {
                objLog.Error("Doesn't satisfy maximun row/end row condition");
                throw new DataSourceException(ShuttleResource.IDM_RowstoRunExceeding_ErrWrite);
            }

            try
            {
                strCell = pstrField + mrows.CurrentRow.ToString();
                WriteCell(strCell, pstrValue);
            }
            catch (Exception ex)
            {
                objLog.Error("Data Source Exception", ex);
                throw new DataSourceException(ShuttleResource.IDM_ErrWhileWritingExcel + "\n" + ex.Message, ex);
            }
            objLog.Debug("Writing data to excel sheet : Success");
        }

        /// <summary>
        /// For every table, each row whose third column names a cell has its second column written
        /// there; rows with an empty address are skipped. All tables write to the current
        /// worksheet.
        /// </summary>
        public override void WriteDownloadData(System.Data.DataSet pdtDownloadTableSet)
        {
            objLog.Debug("Writing data into Excel Cell for BAPI");
            string strworksheetName = string.Empty;
            string strMappedCell = string.Empty;
            foreach (System.Data.DataTable dtDownloadTable in pdtDownloadTableSet.Tables)
            {
                strworksheetName = rowSource.SheetName;
                for (int i = 0; i < dtDownloadTable.Rows.Count; i++)
                {
                    strMappedCell = dtDownloadTable.Rows[i][2].ToString();
                    if (!string.IsNullOrEmpty(strMappedCell))
                    {
                        WriteCell(strMappedCell, dtDownloadTable.Rows[i][1].ToString());
                    }
                }
            }
            objLog.Debug("Writing data into Excel Cell for BAPI : Success");
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// A row counts as repostable when its log cell in the current row is empty or returns no
        /// feed entry.
        /// </summary>
        protected override bool IsRepostableRow()
        {
            objLog.Debug("Checking if Current Row is repostable");

            bool blnRepostable = false;

            //If log column is null, the current row is repostable
            string strColCaption = ReadCell(LogCol.ColName + mrows.CurrentRow.ToString());
            if (String.IsNullOrEmpty(strColCaption))
            {
                objLog.Debug("Excel cell is null");
                blnRepostable = true;
            }

            objLog.Debug("Checking if Current Row is repostable : Success");
            return blnRepostable;
        }

        /// <summary>
        /// Moves CurrentRow forward one row first, then scans, one query per row, up to the sheet's
        /// row count or EndRow for a log cell that starts with the error prefix, ignoring case. On
        /// a match it returns true with CurrentRow at that row; otherwise CurrentRow ends one past
        /// the limit. Example: CurrentRow 4 and error text in row 7 end with CurrentRow 7.
        /// </summary>
        protected override bool IsErrorRow()
        {
            objLog.Debug("Checking if current row is Error row");

            bool blnExecuted = false;

            string pstrLogMsg;
            string pstrMsg = ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForGoogle;

            mrows.CurrentRow++;
            while (mrows.CurrentRow <= ApplicationOptions.Instance.MsOfficeStructure.RowCount && mrows.CurrentRow <= mrows.EndRow)
            {
                pstrLogMsg = ReadCell(LogCol.ColName + mrows.CurrentRow.ToString());
                if (pstrLogMsg.StartsWith(pstrMsg, StringComparison.InvariantCultureIgnoreCase))
                {
                    objLog.Debug("Excel cell is null");
                    blnExecuted = true;
                    break;
                }
                mrows.CurrentRow++;
            }

            objLog.Debug("Checking if current row is Error row : Success");
            return blnExecuted;
        }

        /// <summary>
        /// Called from the default constructor, which every constructor reaches, so mrows and its
        /// do-loop stack exist before any read or write.
        /// </summary>
        private void InitStructures()
        {
            mrows = new RowsTracker();
            mrows.StkDoHeaderRows = new Stack();
            objGoogleDoc.AddSheet = false;
        }

        /// <summary>
        /// Gives the preview grid spreadsheet-style headers A to IV, 256 columns in all: column 0
        /// is renamed A, B to Z are added from character codes 66 to 90, then two-letter names from
        /// AA up to IV. Widths and heights scale with pfltDPIy.
        /// </summary>
        private void GridColumnHeader(DataGridView pExcelGridView, bool pblnNewPreview, float pfltDPIy)
        {
            string strHeader = string.Empty;
            string strchar1 = string.Empty;

            var columnHeaderStyle = pExcelGridView.ColumnHeadersDefaultCellStyle;

            // A new preview styles the first grid row with a fixed background color and a bold
            // font and sets the row template height.
            if (pblnNewPreview)
            {
                DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
                dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
                dataGridViewCellStyle8.Font = new System.Drawing.Font("Tahoma", 8.43F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                pExcelGridView.Rows[0].DefaultCellStyle = dataGridViewCellStyle8;
                pExcelGridView.RowTemplate.Height = Convert.ToInt32(20 * pfltDPIy); ;
            }

            pExcelGridView.Columns[0].HeaderText = "A";
            pExcelGridView.Columns[0].MinimumWidth = Convert.ToInt32(100 * pfltDPIy);
            for (int ilocColHeader = 66; ilocColHeader < 91; ilocColHeader++)
            {
                char charnum1 = ((char)ilocColHeader);
                strchar1 = charnum1.ToString();
                pExcelGridView.Columns.Add(strchar1, strchar1);

                pExcelGridView.Columns[strchar1].MinimumWidth = Convert.ToInt32(100 * pfltDPIy);
            }
            #region OutsideColumns
            for (int intChar1 = 65; intChar1 < 74; intChar1++)
            {
                for (int intChar2 = 65; intChar2 < 91; intChar2++)
                {
                    char charnum1 = (char)intChar1;
                    char charnum2 = (char)intChar2;
                    strHeader = charnum1.ToString() + charnum2.ToString();
                    pExcelGridView.Columns.Add(strHeader.ToString(), strHeader.ToString());

                    pExcelGridView.Columns[strHeader.ToString()].MinimumWidth = Convert.ToInt32(100 * pfltDPIy);
                    if (intChar1 == 73 && intChar2 == 86)
                    {
                        break;
                    }
                }
            }
            #endregion OutsideColumns

            // The first row is drawn at 45 units times pfltDPIy, more than twice the 20-unit
            // template height.
            pExcelGridView.Rows[0].Height = Convert.ToInt32(45 * pfltDPIy);

            pExcelGridView.EnableHeadersVisualStyles = false;
            pExcelGridView.RowHeadersDefaultCellStyle = pExcelGridView.ColumnHeadersDefaultCellStyle;

            columnHeaderStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(232)))), ((int)(((byte)(241)))));
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            pExcelGridView.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
        }

        /// <summary>
        /// Copies rows 1 to 8 of the current worksheet, up to the sheet's column count, into the
        /// grid. Each feed entry carries its own row and column, so cells land at their positions
        /// even when blank cells are absent from the feed. Any exception stops the fill and is
        /// swallowed, leaving whatever was already copied.
        /// </summary>
        private void ShowExcelFile(DataGridView pExcelGridView, float pfltDPIy)
        {
            int intColCount = 0;
            int intColumnIndex = 0;
            int intRowIndex = 0;
            CellEntry cell = null;
            CellQuery query = null;
            CellFeed feed = null;
            try
            {
                intColCount = int.Parse(ApplicationOptions.Instance.MsOfficeStructure.Column.ToString());
                query = new CellQuery(objGoogleDoc.WorkSheetAtom.HRef.ToString());
                // Example: a sheet with 26 columns queries A1:Z8.
                query.Range = "A1:" + GetColumnName(intColCount) + "8";
                feed = objGoogleDoc.GoogleService.Query(query);
                // From here intColCount counts feed entries, not columns.
                intColCount = feed.Entries.Count;
                for (int iloc = 0; iloc < intColCount; iloc++)
                {
                    cell = feed.Entries[iloc] as CellEntry;
                    intRowIndex = int.Parse(cell.Row.ToString()) - 1;
                    intColumnIndex = int.Parse(cell.Column.ToString()) - 1;
                    pExcelGridView.Rows[intRowIndex].Cells[intColumnIndex].Value = cell.Value;
                    pExcelGridView.Columns[intColumnIndex].MinimumWidth = Convert.ToInt32(100 * pfltDPIy);
                }
            }
            catch
            {
            }
            finally
            {
                cell = null;
                query = null;
                feed = null;
            }
        }

        /// <summary>
        /// Converts a 1-based column number into letters for 1 to 256: 3 gives C, and 28 gives
        /// 28/26 = 1 → A and 28%26 = 2 → B, so AB. A multiple of 26 borrows one: 52 gives B and 0,
        /// adjusted to A and Z, so AZ; 256 gives IV. Zero, negatives and anything above 256 give an
        /// empty string.
        /// </summary>
        private string GetColumnName(int pintColumnIndex)
        {
            int intTemp1 = 0;
            int intTemp2 = 0;
            string strColumnName = string.Empty;
            if (pintColumnIndex <= 0)
            {
                strColumnName = string.Empty;
            }
            else if (pintColumnIndex <= 26)
            {
                intTemp1 = Convert.ToInt16(pintColumnIndex + 64);
                char chrColumnName = (char)intTemp1;
                strColumnName = chrColumnName.ToString();
            }
            else if (pintColumnIndex <= 256)
            {
                intTemp1 = Convert.ToInt16((pintColumnIndex / 26) + 64);
                intTemp2 = Convert.ToInt16((pintColumnIndex % 26) + 64);
                if ((pintColumnIndex % 26) == 0)
                {
                    intTemp1 = intTemp1 - 1;
                    intTemp2 = 90;
                }
                char chrColumnName1 = (char)intTemp1;
                char chrColumnName2 = (char)intTemp2;
                strColumnName = chrColumnName1.ToString() + chrColumnName2.ToString();
            }
            return strColumnName;
        }

        /// <summary>
        /// Writes one value into the current worksheet by inserting a CellEntry at the 1-based row
        /// and column into its cells feed. A negative row or column makes Convert.ToUInt32 throw
        /// OverflowException.
        /// </summary>
        private void Write(int pintRow, int pintCol, string pstrValue)
        {
            objLog.Debug("Write data: Col: " + pintCol + "Row: " + pintRow + " Value: " + pstrValue);
            CellEntry entry = null;
            try
            {
                entry = new CellEntry(Convert.ToUInt32(pintRow), Convert.ToUInt32(pintCol), pstrValue);
                objGoogleDoc.GoogleService.Insert(new Uri(objGoogleDoc.WorkSheetAtom.HRef.Content), entry);
            }
            finally
            {
                entry = null;
            }
            objLog.Debug("Write data: Success");
        }

        /// <summary>
        /// Same as the three-argument Write but into the given worksheet link, which callers pass
        /// as BackUpWorkSheetAtom for secondary sheets.
        /// </summary>
        private void Write(int pintRow, int pintCol, string pstrValue, AtomLink pWorkSheetAtom)
        {
            objLog.Debug("Write data: Col: " + pintCol + "Row: " + pintRow + " Value: " + pstrValue);
            CellEntry entry = null;
            try
            {
                entry = new CellEntry(Convert.ToUInt32(pintRow), Convert.ToUInt32(pintCol), pstrValue);
                objGoogleDoc.GoogleService.Insert(new Uri(pWorkSheetAtom.HRef.Content), entry);
            }
            finally
            {
                entry = null;
            }
            objLog.Debug("Write data: Success");
        }

        /// <summary>
        /// Worksheets feed URL with the private/full projection; strID must already exclude the '%'
        /// and title part.
        /// </summary>
        private string GetFileURL(string strID)
        {
            return "https://spreadsheets.google.com/feeds/worksheets/" + strID + "/private/full";
        }

        /// <summary>
        /// Writes header captions from mapped-column entries. When the first entry starts with '!'
        /// or '?', each entry is read as marker, address, '!', caption: "!C!Material" writes
        /// Material to C1 for column-based mapping, and "!B4!Qty" writes Qty to B4 for cell-based
        /// mapping only when B4 is empty. Entries whose address fails FieldExists are skipped. A
        /// null array writes nothing.
        /// </summary>
        private void ExportDataColumns(string[] pstrCols)
        {
            objLog.Debug("Reading Data Columns into excel file");

            short shtColumnCount;
            bool blnHeaderInfoFlag = false;
            string strCellAddress = string.Empty;
            string strColName = string.Empty;

            if (pstrCols == null) return;
            shtColumnCount = (short)pstrCols.Length;

            if (pstrCols.Length > 0)
            {
                // Only the first entry decides the format for the whole array.
                if (pstrCols[0].StartsWith("!") || pstrCols[0].StartsWith("?"))
                {
                    blnHeaderInfoFlag = true;
                }
            }

            string strColumnName = string.Empty;
            string strcolval = string.Empty;
            for (int iLoc = 0; iLoc < shtColumnCount; iLoc++)
            {
                strColumnName = string.Empty;
                strcolval = string.Empty;
                if (blnHeaderInfoFlag)
                {
                    strcolval = pstrCols[iLoc].Substring(1);
                    if (!FieldExists(strcolval.Substring(0, strcolval.IndexOf("!")), string.Empty))
                    {
                        continue;
                    }
                    if (MappingPatternType == MappingPatternType.CellBased)
                    {
                        strCellAddress = strcolval.Substring(0, strcolval.IndexOf("!"));
                    }
                    else
                    {
                        strCellAddress = strcolval.Substring(0, strcolval.IndexOf("!")) + "1";
                    }
                    strColumnName = strcolval.Substring(strcolval.IndexOf("!") + 1);
                }
                else
                {
                    strColumnName = pstrCols[iLoc];
                }

                if (MappingPatternType != MappingPatternType.CellBased || IsCellEmpty(strCellAddress))
                {
                    WriteCell(strCellAddress, strColumnName);
                }
            }
            objLog.Debug("Reading Data Columns into excel file : Success");
        }

        /// <summary>
        /// Row 1 of the current worksheet, up to the sheet's column count, counts as empty when the
        /// cell feed returns no entries for it.
        /// </summary>
        private bool IsHeaderRowEmpty()
        {
            //first row (i.e.row no is 1,will always be assumed to  be a Header row

            int intColCount;
            CellQuery query = null;
            CellFeed feed = null;
            try
            {
                intColCount = int.Parse(ApplicationOptions.Instance.MsOfficeStructure.Column.ToString());
                int intRowIndex = int.Parse(ApplicationOptions.Instance.MsOfficeStructure.RowCount.ToString());
                query = new CellQuery(objGoogleDoc.WorkSheetAtom.HRef.ToString());
                query.Range = "A1:" + GetColumnName(intColCount) + "1";
                feed = objGoogleDoc.GoogleService.Query(query);
                if (feed.Entries.Count == 0)
                {
                    return true;
                }
            }
            finally
            {
                query = null;
                feed = null;
            }
            return false;
        }

        /// <summary>
        /// A cell counts as empty when its one-cell query returns no entry; ExportDataColumns uses
        /// this so cell-based headers do not overwrite existing content.
        /// </summary>
        private bool IsCellEmpty(string pstrCellAddress)
        {
            CellQuery query = null;
            CellFeed feed = null;
            try
            {
                objLog.Debug("Checking if the " + pstrCellAddress + " is empty or not");
                query = new CellQuery(objGoogleDoc.WorkSheetAtom.HRef.ToString());
                query.Range = pstrCellAddress;
                feed = objGoogleDoc.GoogleService.Query(query);
                objLog.Debug("Checking if the " + pstrCellAddress + " is empty or not : Success");
                if (feed.Entries.Count == 0)
                {
                    return true;
                }
            }
            finally
            {
                query = null;
                feed = null;
            }

            return false;
        }

        /// <summary>
        /// Same empty test over the whole sheet area given by the stored row and column counts.
        /// </summary>
        private bool IsSheetEmpty()
        {
            int intColCount;
            int intRowCount;
            CellQuery query = null;
            CellFeed feed = null;
            try
            {
                intColCount = int.Parse(ApplicationOptions.Instance.MsOfficeStructure.Column.ToString());
                intRowCount = int.Parse(ApplicationOptions.Instance.MsOfficeStructure.RowCount.ToString());
                query = new CellQuery(objGoogleDoc.WorkSheetAtom.HRef.ToString());
                query.Range = "A1:" + GetColumnName(intColCount) + intRowCount;
                feed = objGoogleDoc.GoogleService.Query(query);
                if (feed.Entries.Count == 0)
                {
                    return true;
                }
            }
            finally
            {
                query = null;
                feed = null;
            }
            return false;
        }

        /// <summary>
        /// Each entry loses its first character and is cut at the first '!', so "!C!Material"
        /// yields C. Non-empty names that GoogleUtils.ColumnExists rejects are collected; an empty
        /// list means every mapping passed.
        /// </summary>
        private ArrayList CheckForValidMapping(string[] astrMappedCols)
        {
            objLog.Debug("Checking for Valid Mapped Cols");
            ArrayList objInvalidMappedColList = new ArrayList();
            string strCellValue = string.Empty;
            string strHeaderName = string.Empty;
            for (int ilocHdrCols = 0; ilocHdrCols < astrMappedCols.Length; ilocHdrCols++)
            {
                strCellValue = astrMappedCols[ilocHdrCols].Substring(1);
                strHeaderName = strCellValue.Substring(0, strCellValue.IndexOf("!"));
                if (!string.IsNullOrEmpty(strHeaderName) && !GoogleUtils.ColumnExists(strHeaderName))
                {
                    objInvalidMappedColList.Add(strHeaderName);
                }
            }
            objLog.Debug("Checking for Valid Mapped Cols : Success");
            return objInvalidMappedColList;
        }

        #endregion

        #region Properties
        //To maintain one instance of properties throughout the class 
        public GSpreadSheet ObjGoogleDoc
        {
            // GSpreadSheet is a struct, so the getter returns a copy; changes take effect only
            // when a whole struct is assigned back through the setter.
            get { return objGoogleDoc; }
            set { objGoogleDoc = value; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Decides whether the spreadsheet in GSpreadsheetID exists and, as a side effect, caches
        /// its worksheet feed and list. In the id-and-title form, the id and title must match one
        /// of the user's spreadsheets or forms. The worksheets feed for the id must then list at
        /// least one sheet. Any exception, such as an unknown id, counts as not existing.
        /// </summary>
        public override bool DatasourceExists()
        {
            objLog.Info("Check data source exists");
            bool dataSourceExists = false;
            if (strFullFilename.Length == 0)
            {
                objLog.Info("File name not specified.");
                return false;
            }

            WorksheetQuery query = null;
            bool isSpreadSheetPresent = false;
            DocumentsRequest gdRequest = null;
            RequestSettings gdrsSetting = null;
            Feed<Document> spreadsheetfeed = null;
            Feed<Document> formsFeedMy = null;
            try
            {
                gdrsSetting = new RequestSettings("GoogleDocumentsSample", objGoogleDoc.GoogleService.Credentials);
                // AutoPaging makes the request fetch every page, so spreadsheets beyond the first
                // page can also match.
                gdrsSetting.AutoPaging = true;
                gdRequest = new DocumentsRequest(gdrsSetting);
                spreadsheetfeed = gdRequest.GetSpreadsheets();
                // Example: "abc%Budget" gives index 3, id abc and title Budget. Without '%' the
                // listing check is skipped and only the worksheets query decides.
                int index = GSpreadsheetID.Value.IndexOf('%');
                if (index > -1)
                {
                    isSpreadSheetPresent = FileExist(spreadsheetfeed, index);
                    if (isSpreadSheetPresent == false)
                    {
                        // A document found only in the forms feed is accepted the same way.
                        formsFeedMy = gdRequest.GetForms();
                        isSpreadSheetPresent = FileExist(formsFeedMy, index);
                    }
                    if (isSpreadSheetPresent == false)
                    {
                        objLog.Info("File name does not exists.");
                        return false;
                    }
                }
                index = index == -1 ? GSpreadsheetID.Value.Length : index;
                query = new WorksheetQuery(GetFileURL(GSpreadsheetID.Value.Substring(0, index)));
                objGoogleDoc.WorkSheetFeed = objGoogleDoc.GoogleService.Query(query);
                objGoogleDoc.WorkSheetList = objGoogleDoc.WorkSheetFeed.Entries;

                dataSourceExists = objGoogleDoc.WorkSheetFeed.Entries.Count > 0;
                objLog.Info("Data source exists.");
            }
            catch
            {
                objLog.Info("Data source does not exists.");
            }
            finally
            {
                query = null;
                gdRequest = null;
                gdrsSetting = null;
                spreadsheetfeed = null;
                formsFeedMy = null;
            }
            objLog.Info("Check data source exists: Success");
            return dataSourceExists;
        }

        /// <summary>
        /// Finds a worksheet by title, ignoring case, and selects it: WorkSheetAtom becomes its
        /// cells-feed link, and its row and column counts are stored in ApplicationOptions, where
        /// later range queries, row limits and new sheets read them. The worksheet list is loaded
        /// first if no feed is cached.
        /// </summary>
        public override bool RowsourceExists(string pstrSheetName)
        {
            bool rowsourceExists = false;
            if (objGoogleDoc.WorkSheetFeed == null)
            {
                int index = GSpreadsheetID.Value.IndexOf("%");
                index = index == -1 ? GSpreadsheetID.Value.Length : index;
                WorksheetQuery query = new WorksheetQuery(GetFileURL(GSpreadsheetID.Value.Substring(0, index)));
                objGoogleDoc.WorkSheetFeed = objGoogleDoc.GoogleService.Query(query);
                objGoogleDoc.WorkSheetList = objGoogleDoc.WorkSheetFeed.Entries;
            }

            foreach (AtomEntry entry in objGoogleDoc.WorkSheetList)
            {

                if (entry.Title.Text.Equals(pstrSheetName, StringComparison.InvariantCultureIgnoreCase))
                {
                    objGoogleDoc.WorkSheetAtom = entry.Links.FindService("http://schemas.google.com/spreadsheets/2006#cellsfeed", "application/atom+xml");
                    ApplicationOptions.Instance.MsOfficeStructure.RowCount = (entry as WorksheetEntry).RowCount.Count;
                    ApplicationOptions.Instance.MsOfficeStructure.Column = (entry as WorksheetEntry).ColCount.Count;
                    rowsourceExists = true;
                    break;
                }
            }
            // Preview fallback: the first worksheet is selected and its title replaces the sheet
            // name. The sheet size in ApplicationOptions is not updated on this path.
            if (!rowsourceExists && objGoogleDoc.ShowFirstSheet)
            {
                objGoogleDoc.WorkSheetAtom = objGoogleDoc.WorkSheetList[0].Links.FindService("http://schemas.google.com/spreadsheets/2006#cellsfeed", "application/atom+xml");
                RowSource.SheetName = objGoogleDoc.WorkSheetList[0].Title.Text;
                rowsourceExists = true;
            }
            return rowsourceExists;
        }

        /// <summary>
        /// No-op: the spreadsheet is reached through service queries, so there is no file to open.
        /// </summary>
        public override void Open()
        {
        }

        /// <summary>
        /// No-op for the same reason; existence checks and sheet selection happen in
        /// DatasourceExists and OpenRowsource.
        /// </summary>
        public override void OpenDatasource()
        {
        }

        /// <summary>
        /// Selects the worksheet named in rowSource as WorkSheetAtom, first creating it when
        /// AddSheet is set and it is missing. In preview mode the sheet is taken as existing, since
        /// GeneratePreview calls this only after RowsourceExists succeeded. Every failure,
        /// including a missing sheet, is rethrown wrapped with the open-sheet error text.
        /// </summary>
        public override void OpenRowsource()
        {
            WorksheetEntry entry = null;
            WorksheetQuery query = null;
            try
            {
                bool blnSheetExists = false;
                if (mOpeningXLFrom == OpeningXLFrom.Preview)
                {
                    blnSheetExists = true;
                }
                else
                {
                    blnSheetExists = RowsourceExists(rowSource.SheetName);
                }

                if (objGoogleDoc.WorkSheetList == null)
                {
                    int index = GSpreadsheetID.Value.IndexOf('%');
                    index = index == -1 ? GSpreadsheetID.Value.Length : index;
                    query = new WorksheetQuery(GetFileURL(GSpreadsheetID.Value.Substring(0, index)));
                    objGoogleDoc.WorkSheetFeed = objGoogleDoc.GoogleService.Query(query);
                    objGoogleDoc.WorkSheetList = objGoogleDoc.WorkSheetFeed.Entries;
                }
                if (objGoogleDoc.AddSheet && !blnSheetExists)
                {
                    // New sheets get 200 rows and 255 columns; the list is then reloaded so the
                    // loop below can find the new title.
                    entry = new WorksheetEntry(200, 255, rowSource.SheetName);
                    entry = objGoogleDoc.GoogleService.Insert(objGoogleDoc.WorkSheetFeed, entry);
                    int index = GSpreadsheetID.Value.IndexOf('%');
                    index = index == -1 ? GSpreadsheetID.Value.Length : index;
                    query = new WorksheetQuery(GetFileURL(GSpreadsheetID.Value.Substring(0, index)));
                    objGoogleDoc.WorkSheetFeed = objGoogleDoc.GoogleService.Query(query);
                    objGoogleDoc.WorkSheetList = objGoogleDoc.WorkSheetFeed.Entries;
                    blnSheetExists = true;
                }
                // Missing sheet without a fallback: the service reference is cleared before
                // throwing, so this instance makes no further queries until a service is assigned
                // again.
                if (blnSheetExists == false && !objGoogleDoc.ShowFirstSheet)
                {
                    objGoogleDoc.WorkBookAtom = null;
                    objGoogleDoc.GoogleService = null;
                    throw new DataSourceException(string.Format(ShuttleResource.IDM_SheetNotFoundinFile, rowSource.SheetName, strFullFilename));
                }

                // When ShowFirstSheet let a missing name through, no title matches and
                // WorkSheetAtom keeps the link chosen by RowsourceExists.
                foreach (AtomEntry entry1 in objGoogleDoc.WorkSheetList)
                {
                    if (entry1.Title.Text.Equals(rowSource.SheetName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        objGoogleDoc.WorkSheetAtom = entry1.Links.FindService("http://schemas.google.com/spreadsheets/2006#cellsfeed", "application/atom+xml");
                        ApplicationOptions.Instance.MsOfficeStructure.RowCount = (entry1 as WorksheetEntry).RowCount.Count;
                        ApplicationOptions.Instance.MsOfficeStructure.Column = (entry1 as WorksheetEntry).ColCount.Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataSourceException(ShuttleResource.IDM_ErrOpeningSheet + "\n\n" + ex.Message, ex);
            }
            finally
            {
                query = null;
                entry = null;
            }
        }

        /// <summary>
        /// No-op: writes are sent as they happen, so nothing is left to save or release.
        /// </summary>
        public override void Close(bool pblnCloseApplicationinEnd)
        {
        }

        /// <summary>
        /// Creates a new Google spreadsheet named after dataSourceName.Filename at the URI in
        /// GoogleDocsSaveFilePath, or in the default documents feed when that is empty, starred if
        /// so chosen. The resource id without the "spreadsheet:" prefix, '%' and the title become
        /// GSpreadsheetID, the form DatasourceExists checks. The first worksheet is renamed to the
        /// default sheet name, widened to 255 columns and chosen as the row source.
        /// </summary>
        private void SavePreview()
        {
            RequestSettings editSetting = null;
            DocumentsRequest drRequest = null;
            Document newEntry = null;
            WorksheetQuery query = null;
            try
            {
                editSetting = new RequestSettings("GoogleDocumentsSample", objGoogleDoc.GoogleService.Credentials);
                if (editSetting != null)
                {
                    drRequest = new DocumentsRequest(editSetting);
                    newEntry = new Document();
                    newEntry.Type = Document.DocumentType.Spreadsheet;
                    newEntry.Title = dataSourceName.Filename;
                    if (string.IsNullOrEmpty(GoogleDocsSaveFilePath))
                    {
                        if (ObjSaveGoogleDocsType == SaveGoogleDocsType.starred)
                        {
                            newEntry.DocumentEntry.IsStarred = true;
                        }
                        newEntry = drRequest.Insert<Document>(new Uri(DocumentsListQuery.documentsBaseUri), newEntry);
                    }
                    else
                    {
                        newEntry = drRequest.Insert<Document>(new Uri(GoogleDocsSaveFilePath), newEntry);
                    }

                    if (newEntry != null)
                    {
                        // Example: resource id "spreadsheet:abc" with title Budget stores
                        // abc%Budget.
                        if (string.IsNullOrEmpty(newEntry.ResourceId) == false && newEntry.ResourceId.Length > "spreadsheet:".Length)
                        {
                            GSpreadsheetID.Value = newEntry.ResourceId.Substring("spreadsheet:".Length) + "%" + newEntry.Title;
                        }
                    }

                    // Without a worksheets link on the new document, the sheet is not renamed and
                    // rowSource keeps its name.
                    AtomLink atomLink = newEntry.DocumentEntry.Links.FindService(GDataSpreadsheetsNameTable.WorksheetRel, null);
                    if (atomLink != null)
                    {
                        query = new WorksheetQuery(atomLink.HRef.ToString());
                        objGoogleDoc.WorkSheetFeed = objGoogleDoc.GoogleService.Query(query);
                        // The first worksheet is renamed and resized, Update sends the change, and
                        // rowSource then reads the new title back.
                        objGoogleDoc.WorkSheetList = objGoogleDoc.WorkSheetFeed.Entries;
                        (objGoogleDoc.WorkSheetList[0] as WorksheetEntry).Title.Text = ApplicationOptions.Instance.DataSourceDefaults.DefaultSheet;
                        (objGoogleDoc.WorkSheetList[0] as WorksheetEntry).Cols = 255;
                        (objGoogleDoc.WorkSheetList[0] as WorksheetEntry).Update();
                        rowSource.SheetName = objGoogleDoc.WorkSheetList[0].Title.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataSourceException(ShuttleResource.IDM_ErrSavingDataFile + "\n\n" + ex.Message, ex);
            }
            finally
            {
                editSetting = null;
                drRequest = null;
                newEntry = null;
                query = null;
            }
        }

        /// <summary>
        /// Looks for a document whose resource id, without its first 12 characters (the length of
        /// the "spreadsheet:" prefix), equals the id part of GSpreadsheetID. The first such
        /// document decides: true only if its title equals the part after '%'.
        /// </summary>
        private bool FileExist(Feed<Document> spreadsheetfeed, int pintIndex)
        {
            foreach (Document spreadsheetEntry in spreadsheetfeed.Entries)
            {
                if (spreadsheetEntry.ResourceId.Substring(12).Equals((GSpreadsheetID.Value.Substring(0, pintIndex))))
                {
                    if (spreadsheetEntry.Title.Equals(GSpreadsheetID.Value.Substring(pintIndex + 1)) == false)
                    {
                        objLog.Info("File name not specified.");
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Points BackUpWorkSheetAtom at the worksheet with the given title, ignoring case, and
        /// appends a new worksheet when none matches. WorkSheetList must already be loaded.
        /// </summary>
        private void GetWorkSheetObjFromArr(string strSheet)
        {
            objLog.Debug("Finding the sheet in ArrayList, ArrayList contains the collection of addtional sheets used");
            bool blnSheetFound = false;
            for (int itrIndex = 0; itrIndex < objGoogleDoc.WorkSheetList.Count; itrIndex++)
            {
                if (strSheet.Equals(objGoogleDoc.WorkSheetList[itrIndex].Title.Text, StringComparison.InvariantCultureIgnoreCase))
                {
                    objGoogleDoc.BackUpWorkSheetAtom = objGoogleDoc.WorkSheetList[itrIndex].Links.FindService("http://schemas.google.com/spreadsheets/2006#cellsfeed", "application/atom+xml");
                    blnSheetFound = true;
                    break;
                }
            }
            if (!blnSheetFound)
            {
                AddWorkSheet(strSheet);
            }
            objLog.Debug("Finding the sheet in ArrayList : Success");
        }

        /// <summary>
        /// Appends a worksheet sized from the current ApplicationOptions row and column counts,
        /// reloads the list and takes the last entry as the new sheet's link, so the service is
        /// expected to list new sheets last.
        /// </summary>
        private void AddWorkSheet(string pstrSheetName)
        {
            objLog.Debug("Adding worksheet at the end of the workbook");
            WorksheetEntry entry = null;
            WorksheetQuery query = null;
            try
            {
                uint rowCount = Convert.ToUInt32(ApplicationOptions.Instance.MsOfficeStructure.RowCount);
                uint colCount = Convert.ToUInt32(ApplicationOptions.Instance.MsOfficeStructure.Column);
                entry = new WorksheetEntry(rowCount, colCount, pstrSheetName);
                entry = objGoogleDoc.GoogleService.Insert(objGoogleDoc.WorkSheetFeed, entry);
                int index = GSpreadsheetID.Value.IndexOf("%");
                index = index == -1 ? GSpreadsheetID.Value.Length : index;
                query = new WorksheetQuery(GetFileURL(GSpreadsheetID.Value.Substring(0, index)));
                objGoogleDoc.WorkSheetFeed = objGoogleDoc.GoogleService.Query(query);
                objGoogleDoc.WorkSheetList = objGoogleDoc.WorkSheetFeed.Entries;

                objGoogleDoc.BackUpWorkSheetAtom = objGoogleDoc.WorkSheetList[(objGoogleDoc.WorkSheetList.Count - 1)].Links.FindService("http://schemas.google.com/spreadsheets/2006#cellsfeed", "application/atom+xml");
            }
            finally
            {
                entry = null;
                query = null;
            }
            objLog.Debug("New worksheet is added into current workbook");
        }

        #endregion

    }
    #endregion

}
