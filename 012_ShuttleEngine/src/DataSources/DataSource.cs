/*
 * Provides the abstract base for data sources that implement IDataSourceManager, holding the
 * per-run settings the engine reads and writes through properties: the header-row flag, the
 * do-while counter and array, the log columns, error and fix marking, the password and the file
 * names. Every virtual method here is either empty or returns a fixed value, so a subclass
 * overrides just the operations its storage supports. The abstract members (open, row iteration,
 * read, write, log, validate, close, preview) must be supplied by each subclass. The
 * DataSourceName setter holds the main logic: it resolves the full path from the script file name
 * and checks the file, so TxrFilename must be assigned before it. The ErrColor and FixColor
 * setters turn the application-wide color defaults into numeric values that are kept beside the
 * assigned strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using static ShuttleEngine.ShuttleFile.TxScript;
using SpreadsheetGear.Windows.Forms;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.DataSources
{
    /// <summary>
    /// The class is abstract, so it is created through a subclass. The virtual defaults below let
    /// that subclass skip any operation it does not support.
    /// </summary>
    public abstract class DataSource : IDataSourceManager
    {
        #region Protected Members

        /// <summary>
        /// Starts as an empty DataSet, so it is non-null until the DataStructure setter assigns
        /// null.
        /// </summary>
        protected DataSet dataStructure = new DataSet();
        /// <summary>
        /// A header row is assumed by default and can be changed through HeaderRow.
        /// </summary>
        protected bool _headerRow = true;
        /// <summary>
        /// Starts at -1, below any zero-based position. The base class only stores it and leaves
        /// its meaning to subclasses and callers.
        /// </summary>
        protected int _doWhileCounter = -1;
        /// <summary>
        /// Stays null until DoWhileArray is assigned, so readers must handle null.
        /// </summary>
        protected ArrayList _doWhileArray;
        /// <summary>
        /// Normally set through the DataSourceName property. Writing this field directly skips path
        /// resolution and the file existence check.
        /// </summary>
        protected DatasourceNameCmd dataSourceName;
        protected RowSourceCmd rowSource;
        /// <summary>
        /// Backs the GoogleSpreadsheetID property.
        /// </summary>
        protected GSpreadSheetIDCmd GSpreadsheetID;
        protected LogCol logCol;
        protected ExtLogCol extLogCol;

        /// <summary>
        /// Backs the virtual IsExcelBusy property. An override may report busy state from somewhere
        /// else.
        /// </summary>
        protected bool isExcelBusy;

        protected string validateLogCol = string.Empty;
        protected string validateExtLogCol = string.Empty;

        protected string sapDateFormat = string.Empty;
        protected string dsPassword = string.Empty;
        protected string dsXmlDocument = string.Empty;
        /// <summary>
        /// Holds the enum's default value until MappingPatternType is assigned.
        /// </summary>
        protected MappingPatternType _mappingPatternType;

        // Will pass to the preview file only those cells which has been earlier read or written
        protected long[,] rangeArray;

        // Reduce the Excel reading by using this value
        protected bool mblnGetSetValues = false;

        /// <summary>
        /// Backs the ReadAsDisplayed property.
        /// </summary>
        protected bool mblnReadAsDisplayed = false;

        protected string mstrErrPrefixTextForExcel = string.Empty;
        protected string mstrFixPrefixTextForExcel = string.Empty;
        /// <summary>
        /// Starts at 0 and is exposed through ErrMarkType.
        /// </summary>
        protected short mshtErrMarkType = 0;
        protected bool mblnIsWebServiceCall = false;
        protected string mstrErrColor = string.Empty;
        protected string mstrFixColor = string.Empty;
        /// <summary>
        /// Numeric ARGB form of the error color. It stays 0 until the ErrColor setter runs.
        /// </summary>
        protected double mdblErrColor = 0;
        /// <summary>
        /// Numeric ARGB form of the fix color. It stays 0 until the FixColor setter runs.
        /// </summary>
        protected double mdblFixColor = 0;
        /// <summary>
        /// Defaults to 100 and is read or changed through DelayForCpuPerformance.
        /// </summary>
        protected int mintDelayForCpuPerformance = 100;
        protected bool _ifOnWholeScript = false;
        /// <summary>
        /// Backs EmptyRowFound. The virtual EmptyThresholdLimitReached does not consult it in the
        /// base class.
        /// </summary>
        protected bool _emptyThresholdLimit = false;
        #endregion
        #region Private Members
        /// <summary>
        /// Script file name that the DataSourceName setter uses as the base for resolving a
        /// relative data source path.
        /// </summary>
        private string txrFilename = string.Empty;
        /// <summary>
        /// Resolved full path of the data source. It is written by the DataSourceName setter or
        /// directly through strFullFilename.
        /// </summary>
        private string _strFullFilename = string.Empty;
        private bool isNewDatabase = false;

        private bool _isBapiShuttleFile = false;// Added BapiShuttleFlow
        private bool _mblnIfOnSapField = false;

        /// <summary>
        /// Private delegate fields that back the three custom events declared further down.
        /// </summary>
        private ExcelInEditingMode _excelEditingMode;
        private WriteHeadersHandler _writeHeaders;
        private WriteHeadersInvalidMappingHandler _writeHeadersInvalidMapping;
        #endregion
        public DataSource()
        {
            // Both handler fields are null here, and no subscriber can exist during construction,
            // so the guarded invocations below are skipped.
            _writeHeaders = null;
            _writeHeadersInvalidMapping = null;
            if (_writeHeaders != null)
                _writeHeaders(this, null);
            _excelEditingMode = null;
            if (_writeHeadersInvalidMapping != null)
                _writeHeadersInvalidMapping(this, null);
            if (_excelEditingMode != null)
                _excelEditingMode(null);
        }

        #region Public Properties 
        public int DelayForCpuPerformance
        {
            get { return mintDelayForCpuPerformance; }
            set { mintDelayForCpuPerformance = value; }
        }
        /// <summary>
        /// Exposes the private _mblnIfOnSapField flag. The base class stores it and does nothing
        /// else with it.
        /// </summary>
        public bool mblnIfOnSapField
        {
            get
            {
                return _mblnIfOnSapField;
            }
            set
            {
                _mblnIfOnSapField = value;
            }
        }
        public bool ReadAsDisplayed
        {
            get { return mblnReadAsDisplayed; }
            set { mblnReadAsDisplayed = value; }
        }
        public short ErrMarkType
        {
            get { return mshtErrMarkType; }
            set { mshtErrMarkType = value; }
        }
        /// <summary>
        /// Returns the string last assigned. The setter also recomputes mdblErrColor.
        /// </summary>
        public string ErrColor
        {
            get { return mstrErrColor; }
            set
            {
                // The assigned string is stored as given. The numeric color below is built from
                // the application-wide default ErrColor option, not from this value.
                mstrErrColor = value;
                // Splits the option on commas. Fewer than three parts throws
                // IndexOutOfRangeException, and a non-numeric part throws FormatException in the
                // next step.
                string[] arrRedColor = ApplicationOptions.Instance.DataSourceDefaults.ErrColor.Split(Convert.ToChar(","));
                // Parts are taken in reverse order as red, green and blue. For example, "0,0,255"
                // gives FromArgb(255, 0, 0), which is opaque red.
                Color objErrColor = Color.FromArgb(Convert.ToInt32(arrRedColor[2]), Convert.ToInt32(arrRedColor[1]), Convert.ToInt32(arrRedColor[0]));
                // ToArgb includes full alpha, so opaque red becomes 0xFFFF0000. As a signed int
                // that is -65536, which is stored as -65536.0.
                mdblErrColor = Convert.ToDouble(objErrColor.ToArgb());
            }
        }
        /// <summary>
        /// Mirrors ErrColor: stores the string and derives mdblFixColor from the application
        /// default FixColor option.
        /// </summary>
        public string FixColor
        {
            get { return mstrFixColor; }
            set
            {
                mstrFixColor = value;
                // Same comma split as the error color. A missing third part or a non-numeric part
                // throws.
                string[] arrGreenColor = ApplicationOptions.Instance.DataSourceDefaults.FixColor.Split(Convert.ToChar(","));
                // Reversed order again, so "0,255,0" gives FromArgb(0, 255, 0), opaque green. Its
                // ARGB value is 0xFF00FF00, which is -16711936 as a signed int.
                Color objFixColor = Color.FromArgb(Convert.ToInt32(arrGreenColor[2]), Convert.ToInt32(arrGreenColor[1]), Convert.ToInt32(arrGreenColor[0]));
                mdblFixColor = Convert.ToDouble(objFixColor.ToArgb());
            }
        }
        public bool IsWebServiceCall
        {
            get { return mblnIsWebServiceCall; }
            set { mblnIsWebServiceCall = value; }
        }
        public string ErrPrefixTextForExcel
        {
            get { return mstrErrPrefixTextForExcel; }
            set { mstrErrPrefixTextForExcel = value; }
        }
        public string FixPrefixTextForExcel
        {
            get { return mstrFixPrefixTextForExcel; }
            set { mstrFixPrefixTextForExcel = value; }
        }
        /// <summary>
        /// Holds XML as a string, not as a document object.
        /// </summary>
        public string XmlDocument
        {
            get { return dsXmlDocument; }
            set { dsXmlDocument = value; }
        }

        /// <summary>
        /// The setter replaces the whole DataSet and accepts null.
        /// </summary>
        public DataSet DataStructure
        {
            get { return dataStructure; }
            set { dataStructure = value; }
        }

        public string Password
        {
            get { return dsPassword; }
            set { dsPassword = value; }
        }

        /// <summary>
        /// Auto-property with its own hidden storage. Nothing else in the base class reads it.
        /// </summary>
        public byte[] DataSourceStream { get; set; }

        public bool GetSetValues
        {
            get { return mblnGetSetValues; }
            set { mblnGetSetValues = value; }
        }

        /// <summary>
        /// Returns the same array reference held in rangeArray. The base SetRanges leaves that
        /// field untouched.
        /// </summary>
        public long[,] RangeArray
        {
            get { return rangeArray; }
            set { rangeArray = value; }
        }

        public bool HeaderRow
        {
            get { return _headerRow; }
            set { _headerRow = value; }
        }

        public int DoWhileCounter
        {
            get { return _doWhileCounter; }
            set { _doWhileCounter = value; }
        }
        public ArrayList DoWhileArray
        {
            get { return _doWhileArray; }
            set { _doWhileArray = value; }
        }
        public bool IsNewDatabase
        {
            get { return isNewDatabase; }
            set { isNewDatabase = value; }
        }

        /// <summary>
        /// The public setter lets callers overwrite the resolved path without the resolution and
        /// file check done by DataSourceName.
        /// </summary>
        public string strFullFilename
        {
            get { return _strFullFilename; }
            set { _strFullFilename = value; }
        }
        public string TxrFilename
        {
            get { return txrFilename; }
            set { txrFilename = value; }
        }

        // Added BapiShuttleFlow
        public bool IsBapiShuttleFile
        {
            get { return _isBapiShuttleFile; }
            set { _isBapiShuttleFile = value; }
        }
        /// <summary>
        /// Assigning this property stores the command and then derives strFullFilename from its
        /// Filename.
        /// </summary>
        public DatasourceNameCmd DataSourceName
        {
            get { return dataSourceName; }
            set
            {
                // The value is stored before it is used. Assigning null therefore leaves the field
                // null and then throws NullReferenceException on the Filename access below.
                dataSourceName = value;
                // A null or empty Filename skips resolution and the file check, so strFullFilename
                // keeps whatever it held before.
                if (dataSourceName.Filename != null && dataSourceName.Filename.Length > 0)
                {
                    // A path is resolved against the script when all three hold: it is not a
                    // server file, the app is not running as a web service call, and this instance
                    // is not a GoogleSpreadSheet.
                    if ((!PathFunctions.IsServerFile(dataSourceName.Filename)) && (!(ApplicationOptions.Instance.IsWebServiceCall)) && !(this is GoogleSpreadSheet))
                    {
                        // Both helpers take txrFilename as the base, so TxrFilename must be set
                        // before this property.
                        strFullFilename = PathFunctions.GetAbsolutePath(txrFilename, dataSourceName.Filename);
                        // This second assignment decides the stored value: the current script path
                        // is added, with the default data source folder option, where the helper
                        // finds it necessary.
                        strFullFilename = PathFunctions.AddCurrentTxRPathIfRequired(txrFilename, dataSourceName.Filename, ApplicationOptions.Instance.PathDefaults.Folder_Datasource);
                    }
                    else
                    {
                        // Server files, web service runs and Google spreadsheets keep the Filename
                        // exactly as given.
                        strFullFilename = dataSourceName.Filename;
                    }

                    // Google spreadsheets are not local files, so the existence check is replaced
                    // by clearing both error text slots.
                    if (this is GoogleSpreadSheet)
                    {
                        dataSourceName.ErrorneousText[0] = string.Empty;
                        dataSourceName.ErrorneousText[1] = string.Empty;
                    }
                    else
                    {
                        // Other sources check the resolved full path. The check relies on
                        // ErrorneousText, the same array the Google branch clears.
                        dataSourceName.CheckFileExist(strFullFilename);
                    }
                }
            }
        }

        public GSpreadSheetIDCmd GoogleSpreadsheetID
        {
            get { return GSpreadsheetID; }
            set { GSpreadsheetID = value; }
        }
        public RowSourceCmd RowSource
        {
            get { return rowSource; }
            set { rowSource = value; }
        }
        public LogCol LogCol
        {
            get { return logCol; }
            set { logCol = value; }
        }

        public ExtLogCol ExtLogCol
        {
            get { return extLogCol; }
            set { extLogCol = value; }
        }

        public string ValidateLogCol
        {
            get { return validateLogCol; }
            set { validateLogCol = value; }
        }

        public string ValidateExtLogCol
        {
            get { return validateExtLogCol; }
            set { validateExtLogCol = value; }
        }

        public string SAPDateFormat
        {
            get { return sapDateFormat; }
            set { sapDateFormat = value; }
        }

        public MappingPatternType MappingPatternType
        {
            get { return _mappingPatternType; }
            set { _mappingPatternType = value; }
        }

        /// <summary>
        /// Virtual, so a subclass can compute busy state instead of using the stored flag.
        /// </summary>
        public virtual bool IsExcelBusy
        {
            get { return isExcelBusy; }
            set { isExcelBusy = value; }
        }


        /// <summary>
        /// The base returns null, so callers must handle null for sources without sheets.
        /// </summary>
        public virtual List<string> XLSheetNames
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set-only, and the base setter discards the value.
        /// </summary>
        public virtual bool IsMultipleSheet
        {
            set
            {

            }
        }

        public string GoogleDocsSaveFilePath { get; set; }

        public SaveGoogleDocsType ObjSaveGoogleDocsType { get; set; }

        /// <summary>
        /// Virtual auto-property. The base stores the value and does nothing else with it.
        /// </summary>
        public virtual bool ExcelVisible { get; set; }

        public bool IfonWholeScript
        {
            get
            {
                return _ifOnWholeScript;
            }
            set
            {
                _ifOnWholeScript = value;
            }
        }

        /// <summary>
        /// Custom accessors combine handlers into the private _excelEditingMode delegate. Being
        /// virtual, a subclass may route subscriptions elsewhere.
        /// </summary>
        public virtual event ExcelInEditingMode ExcelEditingMode
        {
            add
            {
                _excelEditingMode += value;
            }
            remove
            {
                _excelEditingMode -= value;
            }
        }

        /// <summary>
        /// Subscriptions accumulate in _writeHeaders. Adding the same handler twice makes it run
        /// twice per invocation, and removing it once removes one copy.
        /// </summary>
        public virtual event WriteHeadersHandler WriteHeaders
        {
            add
            {
                _writeHeaders += value;
            }
            remove
            {
                _writeHeaders -= value;
            }
        }

        /// <summary>
        /// The event has the same name as its delegate type. Handlers accumulate in
        /// _writeHeadersInvalidMapping.
        /// </summary>
        public virtual event WriteHeadersInvalidMappingHandler WriteHeadersInvalidMappingHandler
        {
            add
            {
                _writeHeadersInvalidMapping += value;
            }
            remove
            {
                _writeHeadersInvalidMapping -= value;
            }
        }

        /// <summary>
        /// Stores a flag set by callers or subclasses. EmptyThresholdLimitReached does not read it
        /// in the base class.
        /// </summary>
        public bool EmptyRowFound
        {
            get
            {
                return _emptyThresholdLimit;
            }
            set
            {
                _emptyThresholdLimit = value;
            }
        }

        public bool CallinsideGui64bitSerVice
        {
            get;
            set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Base preview does nothing. Grid-based sources override this overload or the abstract
        /// two-argument one.
        /// </summary>
        public virtual void GeneratePreview(DataGridView mDGV, bool blnIsUntitled, bool pblnChangingSheet, ref string[] pastrRowsources, bool pblnShowFirstSheet, float pfltDPIy)
        {
        }


        public virtual void ReleaseDSObjects()
        {
        }

        //B3+ changes for release DataSource objects
        public virtual void ReleaseDSObjects(bool pblnCheckInAtEnd)
        {
        }
        public virtual void Write(string pstrField, string pstrValue)
        {
        }

        public virtual void ClearLog(LogStructure pstructLog, bool pblnClearColor)
        {
        }

        public virtual void ClearLogForValidation(LogStructure pobjLogStruct, long lngRowNumber)
        {
        }

        public virtual void WriteReadFromSAPHeader(string pstrColAddress, string pstrNameField, string pstrDescField)
        {
        }

        public virtual void CreateBackupTableSchema(string pstrColAddress)
        {
        }

        public virtual void Open()
        {
        }

        public virtual void OpenRowsource()
        {
        }

        public virtual void Save()
        {
        }

        public virtual void SetHeaderRowNumber()
        {
        }

        public virtual void PushDoHeaderRow(bool blnValue)
        {
        }

        /// <summary>
        /// Defaults to 1. GetHeaderRow below defaults to -1, so the two defaults differ.
        /// </summary>
        public virtual long GetHeaderRowNumber()
        {
            return 1;
        }

        public virtual void SetCurrentRowNumber(long lngValue)
        {
        }

        public virtual void SetRanges(long[,] plngRangeArray)
        {
        }
        /// <summary>
        /// The base ignores the argument and always returns false, so a loop relying on it never
        /// stops at an empty threshold unless a subclass overrides it.
        /// </summary>
        public virtual bool EmptyThresholdLimitReached(bool blnValue)
        {
            return false;
        }

        /// <summary>
        /// Returns -1 by default, which can act as a "no header row" value for callers that check
        /// it.
        /// </summary>
        public virtual long GetHeaderRow()
        {
            return -1;
        }

        public virtual void PopDoHeaderRow()
        {
        }

        public virtual void SelectExcelCell(string pstrCellAddress)
        {
        }

        public virtual void WriteLineItemLog(LogStructure pstructLog, string pstrRowNumber)
        {

        }

        public virtual void SetLogHeaderformat(string p, string p_2)
        {

        }

        public virtual void GeneratePreview(WorkbookView workbookGrid, bool blnIsUntitled, ref string[] astrRowsources, bool blnShowFirstSheet, bool blnChangingSheet)
        {
        }
        /// <summary>
        /// This is common for all the types of datasources and is loads the appropriate datasource on the spreadsheet
        /// </summary>
        /// <param name="pstrFileName"></param>
        /// <param name="pstrSheetName"></param>
        /// <param name="workBookGrid"></param>
        public virtual void SavePreview(string pstrFileName, string pstrSheetName, WorkbookView workBookGrid)
        {
        }

        public virtual void ExportLogDataTable(DataTable pdtExport, string pstrTotalTime, string pstrTotalRecords, string pstrFileName, string pstrAppName)
        {
            //Exports only Excel format for the Log file
        }

        public virtual void GenerateAutoMapFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName)
        {
        }

        public virtual void GenerateExcelFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName)
        {
        }

        /// <summary>
        /// Returns an empty string, not the input name, when a subclass does not override it.
        /// </summary>
        public virtual string AddExtension(string strFilename, ExcelDataSource.FileType fileType)
        {
            return string.Empty;
        }

        /// <summary>
        /// Publish In New Excel File or into a new WorkSheet of an Opended file(Supported for MsExcel)
        /// </summary>
        /// <param name="alstCommandList">Command Lists</param>
        /// <param name="strExcelFilename">Published FileName</param>
        /// <param name="strSheetName">Worksheet Name</param>
        /// <param name="alstFileStream">Tx Stream To Be Embedded Into The Sheet</param>
        /// <param name="alstCarryOptions">Carry Settings</param>
        public virtual void GeneratePublishedFile(ArrayList alstCommandList, string strExcelFilename, string strSheetName, ArrayList alstFileStream, ArrayList alstCarryOnStartRow, ArrayList alstCarryOnStopAfterRows, string strEmbeddedObjectName, ArrayList alstTxRfilename, string strScriptFileName, string strScriptVersion)
        {
        }

        //FR-1359_Save logic change - overloading function for checkin
        public virtual void GeneratePublishedFile(ArrayList pCommandList, string pstrExcelFilename, string pstrSheetName, bool pblnLockSheet, ArrayList pstrStream, ArrayList pblnCarryOnStartRow, ArrayList pblnCarryOnStopAfterRows, string pstrEmbeddedObjectName, ArrayList parrstrTxRfilename, string pstrScriptFileName, string pstrScriptVersion)
        {
        }

        public virtual void WriteDownloadData(DataSet pdtDownloadTableSet)
        {
            //This function is used for writing the extracted data for the Datasource types that does not shows the row by row preview of download data.
        }

        /// <summary>
        /// Returns 0 when not overridden. This is not a valid row if rows are counted from 1, as
        /// the GetHeaderRowNumber default suggests.
        /// </summary>
        public virtual long FindRowNumber(string pstrColumn, string pstrIDValue)
        {
            return 0;
        }

        public virtual void ReadXLobjectFromROT(string strFilename)
        {
        }

        /// <summary>
        /// Returns an empty string, so callers cannot tell an empty cell from an unsupported read.
        /// </summary>
        public virtual string ReadCell(string pstrCellAddress)
        {
            return string.Empty;
        }

        public virtual string Read(long plngRowNumber, int pintColumnIndex)
        {
            return string.Empty;
        }

        public virtual void WriteCell(string pstrCellAddress, string pstrValue)
        {
        }

        /// <summary>
        /// Publishing, sheet and description checks all answer false by default.
        /// </summary>
        public virtual bool CanPublishInSheet(string pstrExcelFilename, string pstrSheetName)
        {
            return false;
        }

        public virtual bool CheckIfSheetExists(string pstrFileName, string pstrSheetName)
        {
            return false;
        }

        public virtual bool CheckIfDescriptionExists(string pstrFileName, string strEmbeddedObjectName)
        {
            return false;
        }

        public virtual string ReadEmbeddedFile(string pstrFilename, string pstrCellAddress)
        {
            return string.Empty;
        }

        public virtual bool CheckExtension_Template()
        {
            return false;
        }

        public virtual void CloseBook(bool pblnSaveChanges, string pstrFilename)
        {
        }

        public virtual void GenerateSecureTemplate(ArrayList pCommandList, string pstrExcelFilename, string pstrSheetName, ArrayList pstrStream, ArrayList pblnCarrySettings, string pstrEmbeddedObjectName, ArrayList parrstrTxRfilename, string pstrMD5Hash, string pstrUserInfo, string pstrTCodes)
        {
        }

        /// <summary>
        /// Returns null, not an empty array, when a source exposes no field list.
        /// </summary>
        public virtual string[] GetFieldList(string pstrTablename)
        {
            return null;
        }

        public virtual string[] GetLogFieldList(string pstrTablename)
        {
            return null;
        }

        public virtual void SetTableCounter(int pintCurrentRow)
        {

        }

        public virtual void SetTableCounter(int pintCounter, bool pblnIncrement)
        {

        }

        /// <summary>
        /// Table counter accessors are empty or return 0 in the base class. Counter state lives in
        /// the subclasses.
        /// </summary>
        public virtual int GetTableCounter()
        {
            return 0;
        }

        public virtual int[] GetRowPosArray()
        {
            return null;
        }

        public virtual void SetRowPosArray(int[] paintRowPos)
        {

        }

        public virtual void WriteValidatedLog(LogStructure pstructLog, int pintTblCounter)
        {
        }

        public virtual int GetDownloadFieldCounter(string pstrFieldName)
        {
            return 0;
        }

        public virtual void SetTableCounter(bool pblnIncrement)
        {

        }

        // Added BapiShuttleFlow
        public virtual void SetControlData(bool pblnCreateBackup)
        {

        }

        // Added BapiShuttleFlow
        public virtual void SetCurrentRowForLoop()
        {

        }
        public virtual void WriteMappingHeaders(ArrayList pCommandList, string pstrFilename, string pstrSheet, bool pblnAddSheet, bool blnRalnedorOverwriteHeaders)
        {

        }
        #endregion

        /// <summary>
        /// Each subclass decides how the read-only state is stored and applied.
        /// </summary>
        public abstract bool Readonly { get; set; }

        #region Abstract Functions
        /// <summary>
        /// The core lifecycle that every subclass must implement: open, existence and naming
        /// checks, row iteration, read, write, log, validate and close.
        /// </summary>
        public abstract void OpenDatasource();
        public abstract bool DatasourceExists();

        public abstract bool RowsourceExists(string pstrRowSourceName);

        public abstract bool RowsourceNamingCheck();

        public abstract bool GetLoopInfoforCategory(string loopHeaderData, string loopingRows, string multiLoopInfo, ref int rowstart, string strJoinKeyHeaderRow, int maxDownloadCountForXML, string xmlLoopInfo);

        public abstract bool CheckExtension();

        public abstract bool FieldExists(string pstrFieldname, string pstrTableName);

        /// <summary>
        /// Both GetNextRow overloads fill the DataTable passed by ref. The second takes a
        /// DoWhileCmd instead of a do-while id string.
        /// </summary>
        public abstract bool GetNextRow(ref DataTable pobjDataTable, RunType pRunType, string pstrDoWhileIdCheck, ArrayList parrMappedFields);

        public abstract bool GetNextRow(ref DataTable pobjDataTable, DoWhileCmd pobjDoWhile, RunType pRunType, ArrayList parrMappedFields);

        /// <summary>
        /// Fills an existing DataSet rather than a DataTable passed by ref.
        /// </summary>
        public abstract bool GetNextRowForBapi(DataSet objRunDataSet, RunType runType, string strDoWhile, ArrayList parrMappedFields);

        public abstract void Validate(ref LogStructure pobjLogStruct);

        public abstract void Write(string[,] pastrReadFromSAP, bool pblnValidate);

        public abstract void WriteLog(LogStructure pstructLog);

        public abstract void Close(bool pblnCloseApplicationinEnd);

        public abstract string Read(string pstrCellAddress);

        public abstract string Read(string pstrCellAddress, IfCmd pobjIfCmd, bool pblnInnerMostLoop);

        public abstract bool IsFirstTransaction();

        public abstract long GetCurrentRowNumber();

        public abstract void GeneratePreview(DataGridView mDGV, bool blnIsUntitled);

        public abstract string[] GetTableList();

        public abstract void SavePreview(string pstrFileName, string pstrSheetName, DataGridView pDGV);

        public abstract void LaunchApplication(string pstrFileName);

        /// <summary>
        /// Multisheet positioning returns an empty sheet name and leaves excelRowNo unchanged by
        /// default.
        /// </summary>
        public virtual string SetCurrentSheetMultisheet(string currentSheetName, string currentColumnName, string parentSheet, string parentCol, ref int excelRowNo)
        {
            return string.Empty;
        }

        public virtual int GetTableCounterToSet()
        {
            return 0;
        }

        public virtual void SetTableCounter(int pintCounter, bool pblnIncrement, bool blnDoWhile)
        {
        }

        /// <summary>
        /// Returns false by default, meaning the sheet could not be selected.
        /// </summary>
        public virtual bool SetCurrentXLSheet(string pSheetName)
        {
            return false;
        }

        public virtual void AddNewSheet()
        {
        }

        /// <summary>
        /// Returns 0 by default, whatever sheet name is given.
        /// </summary>
        public virtual long GetLastRowNumberForSheet(string pSheetName)
        {
            return 0;
        }

        public virtual void SyncBackupDataSource()
        {
        }

        public virtual void PushSheetValues()
        {
        }

        public virtual void PopSheetValues()
        {
        }
        #endregion
    }
}
