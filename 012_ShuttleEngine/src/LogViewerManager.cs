namespace ShuttleEngine
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using System.Windows.Forms;
    using System.Xml.Schema;
    using System.Globalization;
    using System.Runtime.Remoting.Contexts;
    using System.ServiceModel;
    using System.Web.Security;
    using System.Web.Services;
    using System.Reflection;
    using ShuttleEngine.Resource;
    using log4net;
    using ShuttleEngine.DataSources;
	using ShuttleEngine.UtilityFiles;
	using ShuttleEngine.AppOptions;
    using System.Windows.Forms.VisualStyles;
    
using static ShuttleEngine.UtilityFiles.RalnedorEvents;
	    /// <summary>
	    /// LogViewerManager Class is used to export, read or write date from .xml file. 
	    /// </summary>
	    public sealed class LogViewerManager
	    {
	        /// <summary>
	        /// Localized captions for the log columns: InitColCaptions fills one instance in the
	        /// constructor, and CreateDataColumns copies each string onto the matching
	        /// DataColumn.Caption. There is no UploadTime member, so that column always gets an
	        /// empty caption.
	        /// </summary>
	        private struct ColDesc
	        {
	            public string TxrTitle;
	            public string DataFile;
	            public string ActivityDateTime;
	            public string SAPSystem;
	            public string SAPUser;
	            public string SAPClient;
	            public string RecordsUploaded;
	            public string RunErrors;
	            public string ReasonForRun;
	            public string ManualUploadTime;
	            public string ShuttleUploadTime;
	            public string TimeSaved;
	            public string TotalTimeSaved;
	            public string RecordingMode;
	            public string SAPTCode;
	            public string RunFailreason;
	            public string RunTime;
	            public string ScheduledTask;
	        }

	        /// <summary>
	        /// Type names that AddColumn and Save_WebService resolve with Type.GetType to type the
	        /// log columns. They only decide the type of a column that is being added; a column
	        /// already read from a file keeps the type it was read with.
	        /// </summary>
	        private struct ColumnTypes
	        {
	            public const string TxrTitleType = "System.String";
	            public const string DataFileType = "System.String";
	            public const string ActivityDateTimeType = "System.DateTime";
	            public const string SAPSystemType = "System.String";
	            public const string SAPUserType = "System.String";
	            public const string SAPClientType = "System.String";
	            public const string RecordsUploadedType = "System.Int64";
	            public const string RunErrorsType = "System.Int64";
	            public const string UploadTimeType = "System.DateTime";
	            public const string ReasonForRunType = "System.String";
	            public const string ManualUploadTimeType = "System.TimeSpan";
	            public const string ShuttleUploadTimeType = "System.TimeSpan";
	            public const string TimeSavedType = "System.TimeSpan";
	            public const string TotalTimeSavedType = "System.TimeSpan";
	            public const string RecordingModeType = "System.String";
	            public const string SAPTCodeType = "System.String";
	            public const string RunFailReason = "System.String";
	            public const string RunTime = "System.TimeSpan";
	            public const string ScheduledTask = "System.String";
	        }

	        /// <summary>
	        /// Public column-name constants. The RunFailReason value is spelled RunfailReason,
	        /// which is the exact name used by each row indexer in this class that writes that
	        /// column, so the constant and those literals must change together. SiteUrl, PID and
	        /// ShuttleUserName appear only in the table built by Save_Ralnedor, not in the file
	        /// table that CreateDataColumns builds.
	        /// </summary>
	        public struct Columns
	        {
				public const string SiteUrl = "SiteUrl";
				public const string PID = "PID";
	            public const string ShuttleUserName = "ShuttleUserName";
	            public const string TxrTitle = "TxrTitle";
	            public const string DataFile = "DataFile";
	            public const string ActivityDateTime = "ActivityDateTime";
	            public const string SAPSystem = "SAPSystem";
	            public const string SAPUser = "SAPUser";
	            public const string SAPClient = "SAPClient";
	            public const string RecordsUploaded = "RecordsUploaded";
	            public const string RunErrors = "RunErrors";
	            public const string UploadTime = "UploadTime";
	            public const string ReasonForRun = "ReasonForRun";
	            public const string ManualUploadTime = "ManualUploadTime";
	            public const string ShuttleUploadTime = "ShuttleUploadTime";
	            public const string TimeSaved = "TimeSaved";
	            public const string TotalTimeSaved = "TotalTimeSaved";
	            public const string RecordingMode = "RecordingMode";
	            public const string SAPTCode = "SAPTCode";
	            public const string RunFailReason = "RunfailReason";
	            public const string RunTime = "RunTime";
	            public const string ScheduledTask = "ScheduledTask";
	        }

	        /// <summary>
	        /// Table name given to the file-backed table in ReadXMLFile, to the cache table read
	        /// during a sync and to the table sent by Save_WebService.
	        /// </summary>
	        public const string McstrLogViewer = "LogViewer";
	        /// <summary>
	        /// The in-memory log. It stays null until ReadXMLFile (through LoadXMLFile) or
	        /// SetLogTable_ralneDor assigns it, so Save, Export and the desktop save path need one
	        /// of those calls first. Each load replaces it with a new table.
	        /// </summary>
	        private DataTable mdtblLogViewer = null;
	        /// <summary>
	        /// Holds the folder being resolved during LoadXMLFile and, once that method finishes,
	        /// the full path of SHUTTLElog.xml that Save, Save_Desktop, WriteLogWithSchema and the
	        /// enterprise fallback write to. The sync methods overwrite it with the configured log
	        /// folder before loading, and LocalPath always tests this field, not a parameter.
	        /// </summary>
	        private string mstrFileName = string.Empty;
	        /// <summary>
	        /// Fallback folder: the application options path with a trailing backslash. When it is
	        /// passed to LoadXMLFile and does not start with \\, the user name is appended, so the
	        /// cache file becomes &lt;options path&gt;\&lt;user name&gt;\SHUTTLElog.xml, which is
	        /// the same file the sync methods read as strOldFileName.
	        /// </summary>
	        private string mstrLocalCachePath = UtilityFunctions.AppOptionsPath + @"\";
	        /// <summary>
	        /// Static, so a Corrective run on one instance changes the next Save_Desktop on any
	        /// instance: while it is true, Save_Desktop skips its normal write and goes straight to
	        /// WriteLogWithSchema, which clears it after a successful write.
	        /// </summary>
	        private static bool mblnCorrectLog = false;

	        /// <summary>
	        /// Set when the last enterprise save could not hand the entry to the host.
	        /// </summary>
	        private bool mblnRalnedorSaveFailed = false;

	        /// <summary>
	        /// Static log4net logger named after this class; every debug, warning and error trace
	        /// here goes through it.
	        /// </summary>
	        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

	        /// <summary>
	        /// Per-entry values. They are set through the properties or by a sync replaying a
	        /// cached row, and each save path copies them into a new row. Nothing resets them after
	        /// a save, so a value not set again for the next entry carries over from the previous
	        /// one.
	        /// </summary>
	        private DateTime _activityDateTime = new DateTime();
	        private string _sapUser;
	        private string _sapClient;
	        private string _reasonForRun;
	        private string _recordingMode= string.Empty;
	        private long _recordsUploaded= 0;
	        private long _runErrors = 0;
	        private DateTime _uploadTime = new DateTime();
	        private string _txrTitle= string.Empty;
	        private string _dataFile= string.Empty;
	        private string _sapSystem= string.Empty;
	        private TimeSpan _runTime = new TimeSpan();
	        /// <summary>
	        /// Write-only from outside through ScheduledTask. SyncLogFromLocaleCache nulls it for
	        /// the length of a sync and then restores the caller's value.
	        /// </summary>
	        private string _scheduledTask = null;
	        private TimeSpan _manualUploadTime = new TimeSpan();
	        private TimeSpan _shuttleUploadTime = new TimeSpan();
	        private string _runFailReason;
	        /// <summary>
	        /// Computed rather than set: GetROIDetails stores ManualUploadTime minus
	        /// ShuttleUploadTime here before each save that builds a row.
	        /// </summary>
	        private TimeSpan _timeSaved = new TimeSpan();
	        /// <summary>
	        /// Also computed by GetROIDetails, as this entry's per-record saving multiplied by its
	        /// RecordsUploaded; it is not added up across entries.
	        /// </summary>
	        private TimeSpan _totalTimeSaved = new TimeSpan();
	        private string _sapTCode;

	        /// <summary>
	        /// Captions captured once by the constructor and reused by every CreateDataColumns call
	        /// on this instance.
	        /// </summary>
	        private ColDesc _colDesc = new ColDesc();

	        /// <summary>
	        /// Instance-level subscribers to TalberenServiceEvent. Save_WebService is the only
	        /// place that invokes it, and it skips the call when nothing is subscribed.
	        /// </summary>
	        private TalberenServiceDelegate _serviceLogHandler;
	       
	        /// <summary>
	        /// Receives the one-row table built by Save_WebService; the table is local to that call
	        /// and this class keeps no reference to it.
	        /// </summary>
	        public delegate void TalberenServiceDelegate(DataTable dtLogViewer);

	        public event TalberenServiceDelegate TalberenServiceEvent
	        {
	            add { _serviceLogHandler += value; }
	            remove { _serviceLogHandler -= value; }
	        }

	        /// <summary>
	        /// Static, so subscribers receive rows from every instance. Save_Desktop raises it in
	        /// ConnectApp mode, and SendLogToConnect64bitGuiScripting forwards tables to it.
	        /// </summary>
	        private static ConnectEventHandler _connectLogHandler;
	        /// <summary>
	        /// The sender is the LogViewerManager instance that produced the table.
	        /// </summary>
	        public delegate void ConnectEventHandler(object sender, DataTable dtLogViewer);

	        public static event ConnectEventHandler SendLogtoConnect
	        {
	            add { _connectLogHandler += value; }
	            remove { _connectLogHandler -= value; }
	        }

	      
	        /// <summary>
	        /// Static handler that Save_Desktop uses only when no connect handler is subscribed; if
	        /// both are subscribed, only the connect handler receives the row.
	        /// </summary>
	        private static SendConnectLog64bitGuiScripting _guiScriptingLogHandler;

	        public delegate void SendConnectLog64bitGuiScripting(DataTable objLogTable);

	        public static event SendConnectLog64bitGuiScripting SendLogto64bitGuiClient
	        {
	            add { _guiScriptingLogHandler += value; }
	            remove { _guiScriptingLogHandler -= value; }
	        }

	       

	        /// <summary>
	        /// Constructor
	        /// </summary>
	        public LogViewerManager()
	        {
	            objLog.Debug("Initializing Log Viewer Manager");

	            // Captions must be ready before any table is built, because CreateDataColumns
	            // copies them onto the columns. The constructor loads no table; LoadXMLFile or
	            // SetLogTable_ralneDor has to follow before saving.
	            InitColCaptions();

	            objLog.Debug("Initializing Log Viewer Manager : Success");
	        }

	        #region Public Properties

	        /// <summary>
	        /// This holds the Recording Mode value for Log
	        /// </summary>
	        public string RecordingMode
	        {
	            get { return _recordingMode; }
	            set { _recordingMode = value; }
	        }

	        /// <summary>
	        /// This holds the title value for Log
	        /// </summary>
	        public string TxrTitle
	        {
	            get { return _txrTitle; }
	            set { _txrTitle = value; }
	        }

	        /// <summary>
	        /// This holds the value for DataFile column
	        /// </summary>
	        public string DataFile
	        {
	            get { return _dataFile; }
	            set { _dataFile = value; }
	        }

	        /// <summary>
	        /// This holds the value for ActivityDateTime column
	        /// </summary>
	        public DateTime ActivityDateTime
	        {
				get { return _activityDateTime; }
				set { _activityDateTime = value; }
	        }

	        /// <summary>
	        /// This holds the value for SAPSystem column
	        /// </summary>
	        public string SAPSystem
	        {
	            get { return _sapSystem; }
	            set { _sapSystem = value; }
	        }

	        /// <summary>
	        /// This holds the value for SAPUser column
	        /// </summary>
	        public string SAPUser
	        {
	            get { return _sapUser; }
	            set { _sapUser = value; }
	        }

	        /// <summary>
	        /// This holds the value for SAPClient column
	        /// </summary>
	        public string SAPClient
	        {
	            get { return _sapClient; }
	            set { _sapClient = value; }
	        }

	        /// <summary>
	        /// This holds the value for ReasonForRun
	        /// </summary>
	        public string ReasonForRun
	        {
	            get { return _reasonForRun; }
	            set { _reasonForRun = value; }
	        }

	        /// <summary>
	        /// This holds the value for RecordsUploaded
	        /// </summary>
	        public long RecordsUploaded
	        {
	            get { return _recordsUploaded; }
	            set { _recordsUploaded = value; }
	        }

	        /// <summary>
	        /// This holds the value for RunErrors
	        /// </summary>
	        public long RunErrors
	        {
	            get { return _runErrors; }
	            set { _runErrors = value; }
	        }

	        /// <summary>
	        /// Read / Write - Uploaded Time
	        /// </summary>
	        public DateTime UploadTime
	        {
	            get { return _uploadTime; }
	            set { _uploadTime = value; }
	        }

	        /// <summary>
	        /// This holds the value for ManualUploadTime
	        /// </summary>
	        public TimeSpan ManualUploadTime
	        {
	            get { return _manualUploadTime; }
	            set { _manualUploadTime = value; }
	        }

	        /// <summary>
	        /// This holds the value for ShuttleUploadTime
	        /// </summary>
	        public TimeSpan ShuttleUploadTime
	        {
	            get { return _shuttleUploadTime; }
	            set { _shuttleUploadTime = value; }
	        }

	        /// <summary>
	        /// Read / Write - RunTime
	        /// </summary>
	        public TimeSpan RunTime
	        {
	            get { return _runTime; }
	            set { _runTime = value; }
	        }

	        /// <summary>
	        /// This holds the value for RunFailReason
	        /// </summary>
	        public string RunFailReason
	        {
	            get { return _runFailReason; }
	            set { _runFailReason = value; }
	        }

	        /// <summary>
	        /// Hold the value of ScheduledTask
	        /// </summary>
	        public string ScheduledTask
	        {
	            set { _scheduledTask = value; }
	        }


	        /// <summary>
	        /// This property returns the LogViewer data table
	        /// </summary>
	        public DataTable LogViewerDataTable
	        {
	            get { return mdtblLogViewer; }
	        }

	        /// <summary>
	        /// This property returns the time saved by the upload
	        /// </summary>
	        /// <remarks>
	        /// You must set both ManualUploadTime and ShuttleUploadTime before accessing TimeSaved property
	        /// </remarks>
	        public TimeSpan TimeSaved
	        {
	            // Set by GetROIDetails during a save; during a sync it briefly holds a cached
	            // row's value until that row's save recomputes it.
	            get { return _timeSaved; }
	        }

	        /// <summary>
	        /// This property returns total time saved by all the uploads run till date
	        /// </summary>
	        public TimeSpan TotalTimeSaved
	        {
	            // Same lifecycle as TimeSaved: GetROIDetails recomputes it for each entry from the
	            // per-record saving and the record count.
	            get { return _totalTimeSaved; }
	        }

	        /// <summary>
	        /// Read / Write - SAPTCode
	        /// </summary>
	        public string SAPTCode
	        {
	            get { return _sapTCode; }
	            set { _sapTCode = value; }
	        }

	        /// <summary>
	        /// Callback that Save_Ralnedor invokes with RalnedorEventType.WriteLog and a one-row
	        /// table for each new enterprise entry.
	        /// </summary>
	        public RalnedorEvent RalnedorEvent { get; set; }

	       
	        #endregion

	        #region Public Methods



	        /// <summary>
	        /// Exports the Log viewer data into an excel file
	        /// </summary>
	        /// <remarks>
	        /// Exporting does not save the data into XML file. You must call
	        /// Save method to save all the values into XML file
	        /// </remarks>
	        public void Export(string strTotalTimeSaved, string strTotalRecUploaded,
	            string strFileName, string strAppName)
	        {
	            objLog.Debug("Exporting Data table");

	            // The data source lives only for this call; the finally block drops the reference
	            // whether or not the export throws.
	            ExcelDataSource mdsExcel = null;

	            try
	            {
	                //	Create excel datasource
	                mdsExcel = new SpreadSheetGear();
	                // Passes mdtblLogViewer as it currently stands in memory, together with the
	                // caller's totals, target file name and application name.
	                mdsExcel.ExportLogDataTable(mdtblLogViewer, strTotalTimeSaved,
	                    strTotalRecUploaded, strFileName, strAppName);
	            }
	            finally
	            {
	                mdsExcel = null;
	            }

	            objLog.Debug("Exporting Data table : Success");
	        }

	        /// <summary>
	        /// This sync the LocaleCache to one-in-all area.
	        /// </summary>
	        public void SyncLogFromLocaleCache()
	        {
	            // Each replayed row sets _scheduledTask only when its cached value is not DBNull,
	            // so the field is cleared first; without this, a cached row without a scheduled
	            // task would be saved with the caller's current value.
	            var tempScheduledTask = _scheduledTask;
	            _scheduledTask = null;
                // The variant depends on the mode the application last ran in. The enterprise
                // variant stops at the first row the host does not accept; the desktop variant
                // does not check that flag.
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                    SyncLogFromLocaleCache_Ralnedor();
                else SyncLogFromLocaleCache_Desktop();
	            // Restores only the caller's scheduled task. The other per-entry fields keep the
	            // values of the last cached row that was replayed.
	            _scheduledTask = tempScheduledTask;
	        }

	       

	        /// <summary>
	        /// loads the log file, deletes the invalid records
	        /// </summary>
	        /// <param name="pstrFileName">Name of the XML file</param>
	        public void LoadXMLFile(string pstrFileName, bool pblnSaveLocal)
	        {
	            objLog.Debug("Loading XML file into Data table");
	            // The field, not the parameter, is what LocalPath tests below, so it must be
	            // assigned before that check.
	            mstrFileName = pstrFileName;

	            // An empty path is rejected before any file access; a null path throws earlier, on
	            // Length.
	            if (mstrFileName.Length == 0)
	            {
	                throw new Exception(ShuttleResource.IDC_InvalidPath);
	            }

	            // Adds a per-user folder unless the path starts with \\ and LocalPath does not
	            // report it as a fixed local drive. For example, C:\Logs\ on a fixed disk becomes
	            // C:\Logs\<user name>\, while a path starting with \\ is left unchanged. A
	            // separator is added only after the user name, so the incoming path needs its own
	            // trailing backslash.
	            if (((!mstrFileName.StartsWith(@"\\")) || (LocalPath())))
	            {
	                mstrFileName = mstrFileName + Environment.UserName + Path.DirectorySeparatorChar;
	            }

	            if ((!Directory.Exists(mstrFileName)))
	                //Creates the directory, if it doesnot exists
	            {
	                try
	                {
	                    // Creates the whole folder chain in one call.
	                    Directory.CreateDirectory(mstrFileName);
	                }
	                catch (Exception ex)
	                {
                       
	                    // The original error is logged before anyone decides whether to fall back
	                    // or rethrow.
	                    objLog.Error(ex.Message, ex);
	                    // Fallback happens only when the caller allows it and the target is
	                    // remote. The load is repeated against the local cache with fallback
	                    // turned off, so a failing cache folder throws instead of recursing again,
	                    // and mstrFileName ends up pointing at the cache file for later saves.
	                    if (pblnSaveLocal == true)
	                    {
	                        if ((mstrFileName.StartsWith(@"\\")) || (!LocalPath()))
	                        {
	                            LoadXMLFile(mstrLocalCachePath, false);
	                            return;
	                        }
	                    }
	                    // Local targets, and calls with pblnSaveLocal false, report the failure as
	                    // one exception combining the load error text with the original message.
	                    throw new Exception(ShuttleResource.IDM_ErrLoadLogViewer + "\n" +
	                                        string.Format(ShuttleResource.IDM_ErrMsg, ex.Message));
	                }
	            }

	            //	Appends the xml file name after the path name
	            mstrFileName = Path.Combine(mstrFileName, "SHUTTLElog.xml");

	            // A missing file is not an error: ReadXMLFile leaves an empty table with all
	            // columns, and the first save creates the file.
	            ReadXMLFile();

	            objLog.Debug("Loading XML file into Data table : Success");
	        }

	        /// <summary>
	        /// This saves the values in the DataTable to the XML file. 
	        /// The value will not be reflected in the XML file until you call Save.
	        /// </summary>
	        public void Save()
	        {
	            // Writes the whole table with its inline schema, replacing the file. The schema
	            // keeps the column types, so the next ReadXml gets back typed DateTime, Int64 and
	            // TimeSpan columns instead of plain text.
	            mdtblLogViewer.WriteXml(mstrFileName, XmlWriteMode.WriteSchema);
	        }


	        public void SetLogTable_ralneDor(DataTable pdtblLog)
	        {
	            // Takes the caller's table by reference, so the columns and captions added next
	            // change that same table. mstrFileName is left as it is, so a later Save writes to
	            // whatever path is already set.
	            mdtblLogViewer = pdtblLog;
	            CreateDataColumns();
	        }

	        /// <summary>
	        /// Saves the log file, For each upload operation add a new row and saves a single row if 
	        /// if pblnAddNewRow is false, to override last row with updated information.
	        /// </summary>
	        /// <param name="pblnAddNewRow">identifies whether the new row should be added to the log file</param>
	        public void Save(bool pblnAddNewRow)
	        {
                // The order of checks matters: enterprise mode takes priority over a web-service
                // call, and the XML file is written only when neither applies. With pblnAddNewRow
                // false, the enterprise and desktop paths add nothing, while Save_WebService
                // ignores the flag and still sends its row.
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                    Save_Ralnedor(pblnAddNewRow);
                else if (ApplicationOptions.Instance.IsWebServiceCall)
	            {
	                Save_WebService();
	            }
	            else
	            {
	                Save_Desktop(pblnAddNewRow);
	            }
	        }

	        /// <summary>
	        /// Forwards a log table received from the 64 bit Gui Scripting client to the connect handler
	        /// </summary>
	        public void SendLogToConnect64bitGuiScripting(DataTable objTable)
	        {
	            // Raises the static connect event with this instance as sender and passes the
	            // table on unchanged.
	            _connectLogHandler(this, objTable);
	        }

	        #endregion

	        #region Private members

	        /// <summary>
	        /// Initializes the localized column captions to the local variables
	        /// </summary>
	        private void InitColCaptions()
	        {
	            // Each caption is read from ShuttleResource once here; tables built later on this
	            // instance reuse these strings.
	            _colDesc.TxrTitle = ShuttleResource.IDG_SHUTTLEfile;
	            _colDesc.DataFile = ShuttleResource.IDG_Datafile;
	            _colDesc.ActivityDateTime = ShuttleResource.IDG_UploadDate;
	            _colDesc.SAPSystem = ShuttleResource.IDG_System;
	            _colDesc.SAPUser = ShuttleResource.IDG_User;
	            _colDesc.SAPClient = ShuttleResource.IDG_Client;
	            _colDesc.RecordsUploaded = ShuttleResource.IDG_Records;
	            _colDesc.RunErrors = ShuttleResource.IDG_Errors;
	            _colDesc.ReasonForRun = ShuttleResource.IDG_RunReason;
	            _colDesc.ManualUploadTime = ShuttleResource.IDG_ManualUploadTime;
	            _colDesc.ShuttleUploadTime = ShuttleResource.IDG_TxUploadTime;
	            _colDesc.TimeSaved = ShuttleResource.IDG_TimeSavedPerRecord;
	            _colDesc.TotalTimeSaved = ShuttleResource.IDG_TimeSavedTotal;
	            _colDesc.RecordingMode = ShuttleResource.IDG_Mode;
	            _colDesc.SAPTCode = ShuttleResource.IDG_SAPTcode;
	            _colDesc.RunFailreason = ShuttleResource.IDG_RunFailReason;
	            _colDesc.RunTime = ShuttleResource.IDG_RunTime;
	            _colDesc.ScheduledTask = ShuttleResource.IDG_ScheduledTask;
	        }
            #region Ralnedor

            /// <summary>
            /// Sends one entry to the host through RalnedorEvent; if that fails for any reason, the
            /// entry is written to the local cache file and the failure flag is set for the sync
            /// loop.
            /// </summary>
            private void Save_Ralnedor(bool pblnAddNewRow)
            {
                //Get the ROI and related details

                System.Data.DataRow objRow = null;
                System.Data.DataTable dtAddRowValues=null;
                // Cleared first so the flag describes only this call.
                mblnRalnedorSaveFailed = false;
                try
                {
                    // With pblnAddNewRow false, nothing is sent and nothing is written.
                    if (pblnAddNewRow)
                    {
                        
                      
                            // Fills _timeSaved and _totalTimeSaved before they are copied into the
                            // row.
                            GetROIDetails();

                            // A temporary 22-column table for the host only. Unlike the file
                            // table, every column except ActivityDateTime is a string column, so
                            // the long and TimeSpan values assigned below go into string columns.
                            // SiteUrl, PID and ShuttleUserName are never assigned here and stay
                            // DBNull.
                            dtAddRowValues = new System.Data.DataTable();
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("SiteUrl", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("PID", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("ShuttleUserName", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("TxrTitle", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("DataFile", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("ActivityDateTime", System.Type.GetType("System.DateTime")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("SAPSystem", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("SAPUser", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("SAPClient", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("SAPTCode", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("RecordsUploaded", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("RunErrors", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("UploadTime", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("ReasonForRun", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("ManualUploadTime", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("ShuttleUploadTime", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("TimeSaved", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("TotalTimeSaved", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("RecordingMode", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("RunfailReason", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("RunTime", System.Type.GetType("System.String")));
                            dtAddRowValues.Columns.Add(new System.Data.DataColumn("ScheduledTask", System.Type.GetType("System.String")));

                            objRow = dtAddRowValues.NewRow();
                            objRow["TxrTitle"] = _txrTitle;
                            objRow["DataFile"] = _dataFile;
                            objRow["ActivityDateTime"] = _activityDateTime;
                            // UploadTime is sent empty in this mode, while the local fallback
                            // below stores the formatted upload time.
                            objRow["UploadTime"] = string.Empty;
                            objRow["SAPSystem"] = _sapSystem;
                            objRow["SAPUser"] = _sapUser;
                            objRow["SAPClient"] = _sapClient;
                            objRow["RecordsUploaded"] = _recordsUploaded;
                            objRow["RunErrors"] = _runErrors;
                            objRow["ReasonForRun"] = _reasonForRun;
                            objRow["ManualUploadTime"] = _manualUploadTime;
                            objRow["ShuttleUploadTime"] = _shuttleUploadTime;
                            objRow["TimeSaved"] = _timeSaved;
                            objRow["TotalTimeSaved"] = _totalTimeSaved;
                            objRow["RecordingMode"] = _recordingMode;
                            objRow["SAPTCode"] = _sapTCode;
                            objRow["RunfailReason"] = _runFailReason;
                            objRow["RunTime"] = _runTime;
                            objRow["ScheduledTask"] = _scheduledTask;

                            dtAddRowValues.Rows.Add(objRow);

                            // The host receives the one-row table; the second constructor argument
                            // is null here.
                            var ralnedorArgs = new
                                RalneDorEventArgs(dtAddRowValues
                                , null);
                            // RalnedorEvent must be assigned before saving in this mode. If it is
                            // null, the call throws, and the catch below writes the row to the
                            // local cache instead.
                            RalnedorEvent(RalnedorEventType.WriteLog, ralnedorArgs);
                            dtAddRowValues = null;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the try block, including one raised by the handler, ends up
                    // here. It is logged as a warning and not rethrown, and the entry goes to the
                    // local cache instead.
                    objLog.Warn(ex.Message,ex);
                    // Set before the fallback write, so the sync loop stops even if that write
                    // succeeds.
                    mblnRalnedorSaveFailed = true;

                    // Replaces mdtblLogViewer and mstrFileName with the local cache file. Errors
                    // from this load or from the write below are not caught and propagate to the
                    // caller.
                    LoadXMLFile(mstrLocalCachePath, false);
                    // Running it again gives the same figures, because they depend only on the two
                    // upload times and the record count.
                    GetROIDetails();

                    // This row goes into the typed file table rather than the host table. The
                    // dates are assigned as UTC text in the sortable yyyy-MM-ddTHH:mm:ss pattern
                    // followed by Z.
                    objRow = mdtblLogViewer.NewRow();
                    objRow["TxrTitle"] = _txrTitle;
                    objRow["DataFile"] = _dataFile;
                    // For example, on a machine at UTC+2, a local time of 14:30:00 is stored with
                    // the time part T12:30:00Z.
                    objRow["ActivityDateTime"] = _activityDateTime.ToUniversalTime().ToString("s", DateTimeFormatInfo.InvariantInfo) + "Z";
                    objRow["SAPSystem"] = _sapSystem;
                    objRow["SAPUser"] = _sapUser;
                    objRow["SAPClient"] = _sapClient;
                    objRow["SAPTCode"] = _sapTCode;
                    objRow["RecordsUploaded"] = _recordsUploaded;
                    objRow["RunErrors"] = _runErrors;
                    objRow["UploadTime"] = _uploadTime.ToUniversalTime().ToString("s", DateTimeFormatInfo.InvariantInfo) + "Z";
                    objRow["ReasonForRun"] = _reasonForRun;
                    objRow["ManualUploadTime"] = _manualUploadTime;
                    objRow["ShuttleUploadTime"] = _shuttleUploadTime;
                    objRow["TimeSaved"] = _timeSaved;
                    objRow["TotalTimeSaved"] = _totalTimeSaved;
                    objRow["RunTime"] = _runTime;
                    objRow["ScheduledTask"] = _scheduledTask;

                    mdtblLogViewer.Rows.Add(objRow);
                    // Rewrites the whole cache file, including the rows it already held.
                    mdtblLogViewer.WriteXml(mstrFileName, XmlWriteMode.WriteSchema);
                }
            }

            #endregion Ralnedor

	        #region Sync from local cache

	        /// <summary>
	        /// Synchronizes the local system TEMP\UserName\filename.ext to
	        /// Server\Log\filename.ext.
	        /// </summary>
	        private void SyncLogFromLocaleCache_Desktop()
	        {
	            // Replays entries from the per-user cache file into the remote log folder through
	            // the normal save path and removes the rows that were saved.
	            objLog.Debug("Synchronizing local log with the network log");

	            string strOldFileName = string.Empty;

	            // Starts from the configured log folder; LoadXMLFile below turns it into the full
	            // file path.
	            mstrFileName = ApplicationOptions.Instance.PathDefaults.Folder_Log;

	            //	Sync data from Log files
	            if ((mstrFileName.StartsWith(@"\\")) || (!LocalPath()))
	            {
	                // Fallback is allowed here, so if the remote folder cannot be created, the
	                // load switches to the local cache file.
	                LoadXMLFile(mstrFileName, true);
	                objLog.Debug("Xml File loaded");
	                // The same file that LoadXMLFile builds from mstrLocalCachePath when that path
	                // does not start with \\.
	                strOldFileName = mstrLocalCachePath + Environment.UserName + @"\" + "SHUTTLElog.xml";
	                if (File.Exists(strOldFileName))
	                {
	                    // A separate table, so reading the cache does not disturb mdtblLogViewer,
	                    // which each replayed Save(true) appends to.
	                    var outdtblLogViewer = new DataTable(McstrLogViewer);
	                    outdtblLogViewer.ReadXml(strOldFileName);

	                    // One mark per cached row; a 1 means that row has been saved.
	                    int[] arrRow = new int[outdtblLogViewer.Rows.Count];
	                    int intRow = 0;
	                    int j = 0;

	                    try
	                    {
	                        objLog.Debug("Processing rows of LogViewer, setting field values of data table");
	                        // Each row overwrites only the fields whose cached value is not
	                        // DBNull; a null column leaves the value from the previous row, or
	                        // from the caller, in place. The typed casts rely on the cache having
	                        // been written with its schema, as every WriteXml in this class does.
	                        foreach (DataRow orow in outdtblLogViewer.Rows)
	                        {
	                            if (orow["TxrTitle"] != DBNull.Value)
	                            {
	                                _txrTitle = (string) orow["TxrTitle"];
	                            }
	                            if (orow["DataFile"] != DBNull.Value)
	                            {
	                                _dataFile = (string) orow["DataFile"];
	                            }
	                            if (orow["ActivityDateTime"] != DBNull.Value)
	                            {
	                                _activityDateTime = (DateTime) orow["ActivityDateTime"];
	                            }
	                            if (orow["SAPSystem"] != DBNull.Value)
	                            {
	                                _sapSystem = (string) orow["SAPSystem"];
	                            }
	                            if (orow["SAPUser"] != DBNull.Value)
	                            {
	                                _sapUser = (string) orow["SAPUser"];
	                            }
	                            if (orow["SAPClient"] != DBNull.Value)
	                            {
	                                // Read with ToString, so any stored type is accepted for
	                                // SAPClient.
	                                _sapClient = orow["SAPClient"].ToString();
	                            }
	                            //	Datatype Mismatch handling.
	                            if (orow["RecordsUploaded"] != DBNull.Value)
	                            {
	                                // The cast expects the column to come back as Int64; any other
	                                // stored type throws, and the catch below reports it as a
	                                // write-file error.
	                                _recordsUploaded = (long) orow["RecordsUploaded"];
	                            }
	                            if (orow["RunErrors"] != DBNull.Value)
	                            {
	                                _runErrors = (long) orow["RunErrors"];
	                            }
	                            if (orow["UploadTime"] != DBNull.Value)
	                            {
	                                _uploadTime = (DateTime) orow["UploadTime"];
	                            }
	                            if (orow["ReasonForRun"] != DBNull.Value)
	                            {
	                                _reasonForRun = (string) orow["ReasonForRun"];
	                            }
	                            if (orow["ManualUploadTime"] != DBNull.Value)
	                            {
	                                _manualUploadTime = (TimeSpan) orow["ManualUploadTime"];
	                            }
	                            if (orow["ShuttleUploadTime"] != DBNull.Value)
	                            {
	                                _shuttleUploadTime = (TimeSpan) orow["ShuttleUploadTime"];
	                            }
	                            if (orow["TimeSaved"] != DBNull.Value)
	                            {
	                                // Overwritten again by GetROIDetails inside the Save(true)
	                                // call below, so the cached time-saved figures are recomputed,
	                                // not kept.
	                                _timeSaved = (TimeSpan) orow["TimeSaved"];
	                            }
	                            if (orow["TotalTimeSaved"] != DBNull.Value)
	                            {
	                                _totalTimeSaved = (TimeSpan) orow["TotalTimeSaved"];
	                            }
	                            if (orow["RecordingMode"] != DBNull.Value)
	                            {
	                                _recordingMode = (string) orow["RecordingMode"];
	                            }
	                            if (orow["SAPTCode"] != DBNull.Value)
	                            {
	                                _sapTCode = (string) orow["SAPTCode"];
	                            }
	                            if (orow["RunTime"] != DBNull.Value)
	                            {
	                                _runTime = (TimeSpan) orow["RunTime"];
	                            }
	                            if (orow["ScheduledTask"] != DBNull.Value)
	                            {
	                                // Left as null for rows without a value, because
	                                // SyncLogFromLocaleCache cleared the field before the sync
	                                // started.
	                                _scheduledTask = (string) orow["ScheduledTask"];
	                            }

	                            //Save log
	                            Save(true);

	                            //	Set TRUE to the array index of a row
	                            //	has in the log viewer
	                            intRow++;
	                            // Rows are handled in order, so the marks always form a prefix of
	                            // the array, and intRow counts them.
	                            arrRow[j] = 1;
	                            j++;
	                        } //For each orow in DataTable
	                    }
	                    catch (Exception ex)
	                    {
	                        // A failure stops the loop at the current row. Earlier rows are still
	                        // removed by the finally block, and the failing row plus all rows
	                        // after it stay in the cache file. The message names mstrFileName,
	                        // which at this point is the remote log file or the cache file.
	                        objLog.Error("Exception Thrown, Error in writing file", ex);
	                        throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, mstrFileName) + "\n\n" +
	                                            ShuttleResource.IDM_Error +
	                                            string.Format(ShuttleResource.IDM_ErrMsg, ex.Message));
	                    }
	                    finally
	                    {
	                        //this loops removes all rows that have a corresponding entry in the viewer on success
	                        objLog.Debug("Deleting Rows from local log file");
	                        // Walks from the last marked index down to zero, so RemoveAt never
	                        // shifts a row that has not been visited yet. Example: with three
	                        // cached rows and a failure on the third, intRow is 2, indexes 1 and 0
	                        // are removed, and one row is written back.
	                        j = intRow - 1;

	                        for (; j >= 0; j--)
	                        {
	                            //	confirm if a row is written the log view	
	                            if (arrRow[j] == 1)
	                            {
	                                outdtblLogViewer.Rows.RemoveAt(j);
	                            }
	                        }

	                        //If the table is empty, delete the file
	                        if (outdtblLogViewer.Rows.Count == 0)
	                        {
	                            try
	                            {
	                                // An empty cache is deleted rather than rewritten.
	                                File.Delete(strOldFileName);
	                            }
	                            catch (Exception exc)
	                            {
	                                objLog.Error("Exception Thrown, Error in writing file", exc);
	                                // An exception thrown from this finally block replaces any
	                                // exception already leaving the catch block above.
	                                throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, strOldFileName) +
	                                                    "\n\n" +
	                                                    ShuttleResource.IDM_Error +
	                                                    string.Format(ShuttleResource.IDM_ErrMsg, exc.Message));
	                            }
	                        }
	                        else
	                        {
	                            //Write to the local XYZ\Temp\LoginName\SHUTTLElog.xml
	                            try
	                            {
	                                // The remaining rows are written back with their schema, so
	                                // the next sync reads them typed.
	                                outdtblLogViewer.WriteXml(strOldFileName, XmlWriteMode.WriteSchema);
	                            }
	                            catch (Exception objException)
	                            {
	                                objLog.Error("Exception Thrown, Error in writing file", objException);
	                                throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, mstrFileName) +
	                                                    "\n\n" +
	                                                    ShuttleResource.IDM_Error +
	                                                    string.Format(ShuttleResource.IDM_ErrMsg, objException.Message));
	                            }
	                        }
	                    }
	                }
	            }

	            objLog.Debug("Synchronizing local log with the network log : Success");
	        }

	        /// <summary>
	        /// Synchronizes the local system TEMP\UserName\filename.ext to
	        /// Server\Log\filename.ext.
	        /// </summary>
	        private void SyncLogFromLocaleCache_Ralnedor()
	        {
	            // Enterprise counterpart of the desktop sync: each cached row goes through
	            // Save(true), which in this mode hands it to the host, and the loop stops at the
	            // first row the host does not accept.
	            string strOldFileName = string.Empty;

	            mstrFileName = ApplicationOptions.Instance.PathDefaults.Folder_Log;

	            //	Sync data from Log files
	            if ((mstrFileName.StartsWith(@"\\")) || (!LocalPath()))
	            {
	                
	                    // No fallback here: if the remote folder cannot be created, LoadXMLFile
	                    // throws to the caller.
	                    LoadXMLFile(mstrFileName,false);
	                    strOldFileName = mstrLocalCachePath + Environment.UserName + @"\" + "SHUTTLElog.xml";
	                
	            }
	            else
	            {
	                // A local log folder ends the sync without touching the cache file.
	                return;
	            }

	            if (File.Exists(strOldFileName))
	            {
	                var outdtblLogViewer = new DataTable(McstrLogViewer);
	                outdtblLogViewer.ReadXml(strOldFileName);

	                var arrRow = new int[outdtblLogViewer.Rows.Count];
	                int intRow = 0;
	                int j = 0;

	                try
	                {
	                    // Same field-by-field copy as the desktop variant; here DataFile,
	                    // TxrTitle, SAPClient and SAPTCode are read with ToString.
	                    foreach (DataRow orow in outdtblLogViewer.Rows)
	                    {
	                        if (orow["DataFile"] != DBNull.Value)
	                        {
	                            _dataFile = orow["DataFile"].ToString();
	                        }
	                        if (orow["TxrTitle"] != DBNull.Value)
	                        {
	                            _txrTitle = orow["TxrTitle"].ToString();
	                        }
	                        if (orow["ActivityDateTime"] != DBNull.Value)
	                        {
	                            _activityDateTime = (DateTime) orow["ActivityDateTime"];
	                        }
	                        if (orow["SAPSystem"] != DBNull.Value)
	                        {
	                            _sapSystem = (string) orow["SAPSystem"];
	                        }
	                        if (orow["SAPUser"] != DBNull.Value)
	                        {
	                            _sapUser = (string) orow["SAPUser"];
	                        }
	                        if (orow["SAPClient"] != DBNull.Value)
	                        {
	                            _sapClient = orow["SAPClient"].ToString();
	                        }
	                        //	Datatype Mismatch handling.
	                        if (orow["RecordsUploaded"] != DBNull.Value)
	                        {
	                            _recordsUploaded = (long) orow["RecordsUploaded"];
	                        }
	                        if (orow["RunErrors"] != DBNull.Value)
	                        {
	                            _runErrors = (long) orow["RunErrors"];
	                        }
	                        if (orow["UploadTime"] != DBNull.Value)
	                        {
	                            _uploadTime = (DateTime) orow["UploadTime"];
	                        }
	                        if (orow["ReasonForRun"] != DBNull.Value)
	                        {
	                            _reasonForRun = (string) orow["ReasonForRun"];
	                        }
	                        if (orow["ManualUploadTime"] != DBNull.Value)
	                        {
	                            _manualUploadTime = (TimeSpan) orow["ManualUploadTime"];
	                        }
	                        if (orow["ShuttleUploadTime"] != DBNull.Value)
	                        {
	                            _shuttleUploadTime = (TimeSpan) orow["ShuttleUploadTime"];
	                        }
	                        if (orow["TimeSaved"] != DBNull.Value)
	                        {
	                            _timeSaved = (TimeSpan) orow["TimeSaved"];
	                        }
	                        if (orow["TotalTimeSaved"] != DBNull.Value)
	                        {
	                            _totalTimeSaved = (TimeSpan) orow["TotalTimeSaved"];
	                        }
	                        if (orow["SAPTCode"] != DBNull.Value)
	                        {
	                            _sapTCode = orow["SAPTCode"].ToString();
	                        }

	                        if (orow["RunTime"] != DBNull.Value)
	                        {
	                            _runTime = (TimeSpan) orow["RunTime"];
	                        }
	                        if (orow["ScheduledTask"] != DBNull.Value)
	                        {
	                            _scheduledTask = (string) orow["ScheduledTask"];
	                        }

	                        //Save log
	                        Save(true);
	                        // In enterprise mode, Save(true) runs Save_Ralnedor, which reports a
	                        // host failure through this flag instead of throwing. Breaking leaves
	                        // the current row unmarked. Example: with four cached rows and a
	                        // failure on the second, only index 0 is removed and three rows are
	                        // written back.
	                        if (mblnRalnedorSaveFailed)
	                        {
	                            // The row stays in the cache for the next sync.
	                            break;
	                        }

	                        //	Set TRUE to the array index of a row
	                        //	has in the log viewer
	                        intRow++;
	                        // Marks are set only after a confirmed save, so an unmarked row is
	                        // always kept.
	                        arrRow[j] = 1;
	                        j++;
	                    } //For each orow in DataTable
	                }
	                catch (Exception ex)
	                {
	                    // Exceptions that do escape, such as a failed cast or a failing fallback
	                    // write, are wrapped with the target file name after the finally block has
	                    // already trimmed the saved rows.
	                    objLog.Error(ex.Message, ex);
	                    throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, mstrFileName) + "\n\n" +
	                                        ShuttleResource.IDM_Error +
	                                        string.Format(ShuttleResource.IDM_ErrMsg, ex.Message));
	                }
	                finally
	                {
	                    //this loops removes all rows that have a corresponding entry in the viewer on success
	                    j = intRow - 1;

	                    // Same backward removal as the desktop variant, so the indexes of rows not
	                    // yet visited stay valid.
	                    for (; j >= 0; j--)
	                    {
	                        //	confirm if a row is written the log view	
	                        if (arrRow[j] == 1)
	                        {
	                            outdtblLogViewer.Rows.RemoveAt(j);
	                        }
	                    }

	                    //If the table is empty, delete the file
	                    if (outdtblLogViewer.Rows.Count == 0)
	                    {
	                        try
	                        {
	                            // Deleting an empty cache means the next sync finds no file and
	                            // does nothing.
	                            File.Delete(strOldFileName);
	                        }
	                        catch (Exception exc)
	                        {
	                            objLog.Error(exc.Message, exc);
	                            throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, strOldFileName) +
	                                                "\n\n" +
	                                                ShuttleResource.IDM_Error +
	                                                string.Format(ShuttleResource.IDM_ErrMsg, exc.Message));
	                        }
	                    }
	                    else
	                    {
	                        //Write to the local XYZ\Temp\LoginName\SHUTTLElog.xml
	                        try
	                        {
	                            // Any rows left, including the one the host did not accept, are
	                            // kept for the next sync.
	                            outdtblLogViewer.WriteXml(strOldFileName, XmlWriteMode.WriteSchema);
	                        }
	                        catch (Exception objException)
	                        {
	                            objLog.Error(objException.Message, objException);
	                            throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, mstrFileName) +
	                                                "\n\n" +
	                                                ShuttleResource.IDM_Error +
	                                                string.Format(ShuttleResource.IDM_ErrMsg, objException.Message));
	                        }
	                    }
	                }
	            }
	        }
	        #endregion

	        #region Saving

	        /// <summary>
	        /// Appends one entry to the XML log file; in ConnectApp mode it also forwards a copy of
	        /// the row, and it retries through WriteLogWithSchema when the normal write fails or a
	        /// repair is pending.
	        /// </summary>
	        private void Save_Desktop(bool pblnAddNewRow)
	        {
	            objLog.Debug("Saving values to XML file");

	            // With pblnAddNewRow false, this method only logs; no row is written.
	            if (pblnAddNewRow)
	            {
	                //Get the ROI and related details
	                GetROIDetails();

	                // After Corrective has rewritten a damaged file, the entry goes through
	                // WriteLogWithSchema, which has its own fallback to the local cache.
	                if (!mblnCorrectLog)
	                {
	                    objLog.Debug("Log is valid");
	                    //Open and Save - as per plain old file
	                    try
	                    {
	                        //Creates new row for logging new access

	                        DataRow objRow = mdtblLogViewer.NewRow();
	                        objRow["TxrTitle"] = _txrTitle;
	                        objRow["DataFile"] = _dataFile;
	                        // Local times are converted to UTC and formatted as
	                        // yyyy-MM-ddTHH:mm:ss followed by Z before they are assigned; for
	                        // example, 09:15:00 local at UTC+1 is stored with the time part
	                        // T08:15:00Z.
	                        objRow["ActivityDateTime"] = _activityDateTime.ToUniversalTime().ToString("s", DateTimeFormatInfo.InvariantInfo) + "Z";
	                        objRow["SAPSystem"] = _sapSystem;
	                        objRow["SAPUser"] = _sapUser;
	                        objRow["SAPClient"] = _sapClient;
	                        objRow["RecordsUploaded"] = _recordsUploaded;
	                        objRow["RunErrors"] = _runErrors;
	                        objRow["UploadTime"] = _uploadTime.ToUniversalTime().ToString("s", DateTimeFormatInfo.InvariantInfo) + "Z";
	                        objRow["ReasonForRun"] = _reasonForRun;
	                        objRow["ManualUploadTime"] = _manualUploadTime;
	                        objRow["ShuttleUploadTime"] = _shuttleUploadTime;
	                        objRow["TimeSaved"] = _timeSaved;
	                        objRow["TotalTimeSaved"] = _totalTimeSaved;
	                        objRow["RecordingMode"] = _recordingMode;
	                        objRow["SAPTCode"] = _sapTCode;
	                        objRow["RunfailReason"] = _runFailReason;
	                        objRow["RunTime"] = _runTime;
	                        objRow["ScheduledTask"] = _scheduledTask;

	                        

	                        mdtblLogViewer.Rows.Add(objRow);
	                        // The whole table is rewritten for each entry, so after a successful
	                        // write the file matches mdtblLogViewer.
	                        mdtblLogViewer.WriteXml(mstrFileName, XmlWriteMode.WriteSchema);

	                        #region LTA_Connect_logs
	                        
	                        // In ConnectApp mode, the new row is also sent out as a one-row copy.
	                        if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
	                        {
	                            // Clone copies the schema without rows, which is why the column
	                            // types can still be changed on the next lines.
	                            DataTable dtCopy = mdtblLogViewer.Clone();
	                            dtCopy.Columns["ActivityDateTime"].DateTimeMode = DataSetDateTime.Unspecified;
	                            // The five TimeSpan columns become strings in the copy, so the
	                            // ItemArray assignment below puts those TimeSpan values into
	                            // string columns.
	                            dtCopy.Columns["ManualUploadTime"].DataType = typeof(string);
	                            dtCopy.Columns["ShuttleUploadTime"].DataType = typeof(string);
	                            dtCopy.Columns["TimeSaved"].DataType = typeof(string);
	                            dtCopy.Columns["TotalTimeSaved"].DataType = typeof(string);
	                            dtCopy.Columns["RunTime"].DataType = typeof(string);

	                            DataRow objCopyRow = dtCopy.NewRow();
	                            // Copies values by position, which works because Clone keeps the
	                            // column order of the source table.
	                            objCopyRow.ItemArray = objRow.ItemArray;

	                            dtCopy.Rows.Add(objCopyRow);

	                            // The type check skips a DBNull ActivityDateTime; otherwise the
	                            // stored value is passed through ToUniversalTime before it is
	                            // sent.
	                            if (dtCopy.Rows[0]["ActivityDateTime"] is DateTime)
	                            {
	                                DateTime dt = (DateTime) dtCopy.Rows[0]["ActivityDateTime"];
	                                dtCopy.Rows[0]["ActivityDateTime"] = dt.ToUniversalTime();
	                            }
	                            // Only one receiver: the connect handler if one is subscribed,
	                            // otherwise the 64-bit GUI scripting handler, otherwise nobody.
	                            if (_connectLogHandler != null)
	                            {
	                                _connectLogHandler(this, dtCopy);
	                            }

	                            #region 64 bit Gui Scripting
	                            else if (_guiScriptingLogHandler != null)
	                            {
	                                _guiScriptingLogHandler(dtCopy);
	                            }
	                            #endregion
	                        }     
	                        #endregion
	                        mblnCorrectLog = false;
	                    }
	                    catch 
	                    {
	                        //Possibly the first run, when there is no Shuttlelog.xml file
	                        objLog.Debug("Exception thrown, First run, when there is no Shuttlelog.xml file");
	                        // Any failure in the try block, whether in the write or in forwarding,
	                        // sends the entry through WriteLogWithSchema, which builds and adds
	                        // its own row.
	                        WriteLogWithSchema();
	                    }
	                }
	                else
	                {
	                    WriteLogWithSchema();
	                }
	            }

	            objLog.Debug("Saving values to XML file : Success");
	        }

	        /// <summary>
	        /// Builds a one-row table for TalberenServiceEvent subscribers; nothing is written to
	        /// disk in this mode.
	        /// </summary>
	        private void Save_WebService()
	        {
	            // Runs on every call, because this path does not look at pblnAddNewRow.
	            GetROIDetails();
	            // A new 18-column table typed from ColumnTypes. It has no UploadTime column, and
	            // unlike the file table it carries no captions.
	            DataTable mdtblLogViewerWs = new DataTable(McstrLogViewer);
	            mdtblLogViewerWs.Columns.Add("TxrTitle", System.Type.GetType(ColumnTypes.TxrTitleType));
	            mdtblLogViewerWs.Columns.Add("DataFile", System.Type.GetType(ColumnTypes.DataFileType));
	            mdtblLogViewerWs.Columns.Add("ActivityDateTime", System.Type.GetType(ColumnTypes.ActivityDateTimeType));
	            mdtblLogViewerWs.Columns.Add("SAPSystem", System.Type.GetType(ColumnTypes.SAPSystemType));
	            mdtblLogViewerWs.Columns.Add("SAPUser", System.Type.GetType(ColumnTypes.SAPUserType));
	            mdtblLogViewerWs.Columns.Add("SAPClient", System.Type.GetType(ColumnTypes.SAPClientType));
	            mdtblLogViewerWs.Columns.Add("RecordsUploaded", System.Type.GetType(ColumnTypes.RecordsUploadedType));
	            mdtblLogViewerWs.Columns.Add("RunErrors", System.Type.GetType(ColumnTypes.RunErrorsType));
	            mdtblLogViewerWs.Columns.Add("ReasonForRun", System.Type.GetType(ColumnTypes.ReasonForRunType));
	            mdtblLogViewerWs.Columns.Add("ManualUploadTime", System.Type.GetType(ColumnTypes.ManualUploadTimeType));
	            mdtblLogViewerWs.Columns.Add("ShuttleUploadTime", System.Type.GetType(ColumnTypes.ShuttleUploadTimeType));
	            mdtblLogViewerWs.Columns.Add("TimeSaved", System.Type.GetType(ColumnTypes.TimeSavedType));
	            mdtblLogViewerWs.Columns.Add("TotalTimeSaved", System.Type.GetType(ColumnTypes.TotalTimeSavedType));
	            mdtblLogViewerWs.Columns.Add("RecordingMode", System.Type.GetType(ColumnTypes.RecordingModeType));
	            mdtblLogViewerWs.Columns.Add("SAPTCode", System.Type.GetType(ColumnTypes.SAPTCodeType));
	            mdtblLogViewerWs.Columns.Add("RunfailReason", System.Type.GetType(ColumnTypes.RunFailReason));
	            mdtblLogViewerWs.Columns.Add("RunTime", System.Type.GetType(ColumnTypes.RunTime));
	            mdtblLogViewerWs.Columns.Add("ScheduledTask", System.Type.GetType(ColumnTypes.ScheduledTask));

	            DataRow objRow = mdtblLogViewerWs.NewRow();
	            objRow["TxrTitle"] = _txrTitle;
	            objRow["DataFile"] = _dataFile;
	            // Values are assigned raw here, without the UTC text formatting used for the file.
	            objRow["ActivityDateTime"] = _activityDateTime;
	            objRow["SAPSystem"] = _sapSystem;
	            objRow["SAPUser"] = _sapUser;
	            objRow["SAPClient"] = _sapClient;
	            objRow["RecordsUploaded"] = _recordsUploaded;
	            objRow["RunErrors"] = _runErrors;
	            objRow["ReasonForRun"] = _reasonForRun;
	            objRow["ManualUploadTime"] = _manualUploadTime;
	            objRow["ShuttleUploadTime"] = _shuttleUploadTime;
	            objRow["TimeSaved"] = _timeSaved;
	            objRow["TotalTimeSaved"] = _totalTimeSaved;
	            objRow["RecordingMode"] = _recordingMode;
	            objRow["SAPTCode"] = _sapTCode;
	            objRow["RunfailReason"] = _runFailReason;
	            objRow["RunTime"] = _runTime;
	            objRow["ScheduledTask"] = _scheduledTask;

	            mdtblLogViewerWs.Rows.Add(objRow);

	            // If nothing is subscribed, the row is dropped.
	            if (_serviceLogHandler != null)
	                _serviceLogHandler(mdtblLogViewerWs);
	        }

	        /// <summary>
	        /// Adds the entry to mdtblLogViewer and rewrites mstrFileName like the normal desktop
	        /// save, but without Connect forwarding. A remote target that fails is redirected to
	        /// the local cache.
	        /// </summary>
	        private void WriteLogWithSchema()
	        {
	            objLog.Debug("Writing Log : Assigning values to row");
	            try
	            {
	                // Builds a fresh row from the current fields, the same way Save_Desktop does.
	                DataRow objRow = mdtblLogViewer.NewRow();
	                objRow["TxrTitle"] = _txrTitle;
	                objRow["DataFile"] = _dataFile;
	                objRow["ActivityDateTime"] = _activityDateTime.ToUniversalTime().ToString("s", DateTimeFormatInfo.InvariantInfo) + "Z";
	                objRow["SAPSystem"] = _sapSystem;
	                objRow["SAPUser"] = _sapUser;
	                objRow["SAPClient"] = _sapClient;
	                objRow["RecordsUploaded"] = _recordsUploaded;
	                objRow["RunErrors"] = _runErrors;
	                objRow["UploadTime"] = _uploadTime.ToUniversalTime().ToString("s", DateTimeFormatInfo.InvariantInfo) + "Z";
	                objRow["ReasonForRun"] = _reasonForRun;
	                objRow["ManualUploadTime"] = _manualUploadTime;
	                objRow["ShuttleUploadTime"] = _shuttleUploadTime;
	                objRow["TimeSaved"] = _timeSaved;
	                objRow["TotalTimeSaved"] = _totalTimeSaved;
	                objRow["RecordingMode"] = _recordingMode;
	                objRow["SAPTCode"] = _sapTCode;
	                objRow["RunfailReason"] = _runFailReason;
	                objRow["RunTime"] = _runTime;
	                objRow["ScheduledTask"] = _scheduledTask;

	                
	                mdtblLogViewer.Rows.Add(objRow);
	                mdtblLogViewer.WriteXml(mstrFileName, XmlWriteMode.WriteSchema);
	                
	                // Clears the repair flag, so the next Save_Desktop uses the normal path again.
	                mblnCorrectLog = false;
	            }
	            catch (System.Security.SecurityException exc)
	            {
	                objLog.Error("Security Exception Thrown");
	                throw new Exception(string.Format(ShuttleResource.IDM_SecurityExpOnWriteFile, mstrFileName) +
	                                    "\n\n" +
	                                    string.Format(ShuttleResource.IDM_ErrMsg, exc.Message));
	            }
	            catch (Exception ex)
	            {
	                objLog.Error(ex.Message, ex);
	                // Other failures on a remote log switch to the local cache and save again
	                // through Save(true), which dispatches by the current mode. If the cache is on
	                // a fixed local drive and that write also fails, the inner call ends in the
	                // else branch below and throws instead of recursing further.
	                if ((mstrFileName.StartsWith(@"\\")) || (!LocalPath()))
	                {
	                    LoadXMLFile(mstrLocalCachePath, false);
	                    Save(true);
	                }
	                else
	                {
	                    objLog.Error("Exception : Error in writing file");
	                    throw new Exception(string.Format(ShuttleResource.IDM_ErrWriteFile, mstrFileName) +
	                                        "\n\n" +
	                                        string.Format(ShuttleResource.IDM_ErrMsg, ex.Message));
	                }
	            }

	            objLog.Debug("Writing Log : Success");
	        }
	        #endregion Saving

	        #region Supporting methods

	        /// <summary>
	        /// Reads XML File into Datatable
	        /// </summary>
	        private void ReadXMLFile()
	        {
	            objLog.Debug("Populating datatable by reading the xml file");
	            // Each load starts from a new table, so rows from a previously loaded file do not
	            // carry over.
	            mdtblLogViewer = new DataTable(McstrLogViewer);
	            // Drops cached culture data, so the table locale reflects the current regional
	            // settings.
	            CultureInfo.CurrentCulture.ClearCachedData();
	            mdtblLogViewer.Locale = CultureInfo.CurrentCulture;

	            objLog.Debug("Locale set as current culture");
	            try
	            {
	                if ((File.Exists(mstrFileName)))
	                {
	                    // ReadXml uses the inline schema when the file has one, so columns come
	                    // back with their stored types.
	                    mdtblLogViewer.ReadXml(mstrFileName);
	                }
	            }
	            catch
	            {
	                objLog.Error("Exception : Record is not completely written");
	                // Any read failure is treated as a damaged file.
	                Corrective();
	            }
	            finally
	            {
	                // Runs whether the read succeeded, failed or found no file, so every expected
	                // column exists once this method returns.
	                CreateDataColumns();
	                objLog.Debug("Populating datatable by reading the xml file : Success");
	            }
	        }

	        /// <summary>
	        /// Corrects the Log, in case of Errors in Data
	        /// </summary>
	        private void Corrective()
	        {
	            objLog.Debug("Making a copy of the damaged log file and name it SHUTTLEfile[timestamp].xml");
	            try
	            {
	                // Opens the damaged file without sharing and copies its text to a sibling
	                // file. The name is built by dropping the last four characters (.xml) and
	                // adding a yyyyMMdd_HHmmss local timestamp plus .xml, so SHUTTLElog.xml
	                // becomes SHUTTLElog followed by the timestamp and .xml.
	                var oFSourceStream = new FileStream(mstrFileName, FileMode.Open, FileAccess.Read, FileShare.None);
	                var oFDestinationStream = new FileStream(mstrFileName.Substring(0, mstrFileName.Length - 4) +
	                                                         DateTime.Now.ToString("yyyyMMdd_HHmmss",
	                                                             CultureInfo.InvariantCulture) + ".xml",
	                    FileMode.Create, FileAccess.Write, FileShare.None);
	                var srcSR = new StreamReader(oFSourceStream);
	                var destSW = new StreamWriter(oFDestinationStream);
	                destSW.Write(srcSR.ReadToEnd());
	                destSW.Close();
	                srcSR.Close();
	                oFDestinationStream.Close();
	                oFSourceStream.Close();
	            }
	            catch
	            {
	                // A failed copy is only logged; the repair still goes ahead.
	                objLog.Warn("Exception Thrown");
	            }

	            // Set before the save, so the next Save_Desktop goes through WriteLogWithSchema.
	            mblnCorrectLog = true;
	            // Overwrites the damaged file with whatever the table holds at this point.
	            // CreateDataColumns has not run yet, because the caller's finally block runs only
	            // after this method returns.
	            Save();
	            objLog.Debug("Making a copy of the damaged log file and name it SHUTTLEfile[timestamp].xml : Success");
	        }

	        /// <summary>
	        /// Checks whether the path is local or not
	        /// </summary>
	        /// <returns>Returns True if the path is local, otherwise false</returns>
	        private bool LocalPath()
	        {
	            objLog.Debug("Finding whether the path is local or not, returns boolean");

	            // Examples: with C: a fixed disk, C:\Logs\ is local; a path starting with \\
	            // matches no drive name; a mapped network drive has DriveType.Network and is not
	            // local.
	            DriveInfo[] di = DriveInfo.GetDrives();

	                foreach (DriveInfo drive in di)
	                {
	                    string strDriveName = drive.Name;

	                    // A path counts as local only when it begins with the root name of a fixed
	                    // drive; removable, optical and network drives do not count.
	                    if ((mstrFileName.StartsWith(strDriveName))
	                        && (drive.DriveType == DriveType.Fixed))
	                    {
	                        objLog.Debug("Path is Local");
	                        return true;
	                    }
	                }
	            
	            objLog.Debug("Finding whether the path is local or not : Success");

	            return false;
	        }

	        /// <summary>
	        /// Creates columns for Data Table
	        /// </summary>
	        private void CreateDataColumns()
	        {
	            objLog.Debug("Creating Data Columns");
	            // Adds the 19 file columns in this order when they are missing and refreshes every
	            // caption; calling it again on a table that already has them only updates the
	            // captions.
	            AddColumn(Columns.TxrTitle, ColumnTypes.TxrTitleType, _colDesc.TxrTitle);
	            AddColumn(Columns.DataFile, ColumnTypes.DataFileType, _colDesc.DataFile);
	            AddColumn(Columns.ActivityDateTime, ColumnTypes.ActivityDateTimeType, _colDesc.ActivityDateTime);
	            AddColumn(Columns.SAPSystem, ColumnTypes.SAPSystemType, _colDesc.SAPSystem);
	            AddColumn(Columns.SAPUser, ColumnTypes.SAPUserType, _colDesc.SAPUser);
	            AddColumn(Columns.SAPClient, ColumnTypes.SAPClientType, _colDesc.SAPClient);
	            AddColumn(Columns.RecordsUploaded, ColumnTypes.RecordsUploadedType, _colDesc.RecordsUploaded);
	            AddColumn(Columns.RunErrors, ColumnTypes.RunErrorsType, _colDesc.RunErrors);
			    // UploadTime has no localized caption, so it gets an empty one.
			    AddColumn(Columns.UploadTime, ColumnTypes.UploadTimeType, String.Empty);
	            AddColumn(Columns.ReasonForRun, ColumnTypes.ReasonForRunType, _colDesc.ReasonForRun);
	            AddColumn(Columns.ManualUploadTime, ColumnTypes.ManualUploadTimeType, _colDesc.ManualUploadTime);
	            AddColumn(Columns.ShuttleUploadTime, ColumnTypes.ShuttleUploadTimeType, _colDesc.ShuttleUploadTime);
	            AddColumn(Columns.TimeSaved, ColumnTypes.TimeSavedType, _colDesc.TimeSaved);
	            AddColumn(Columns.TotalTimeSaved, ColumnTypes.TotalTimeSavedType, _colDesc.TotalTimeSaved);
	            AddColumn(Columns.RecordingMode, ColumnTypes.RecordingModeType, _colDesc.RecordingMode);
	            AddColumn(Columns.SAPTCode, ColumnTypes.SAPTCodeType, _colDesc.SAPTCode);
                AddColumn(Columns.RunFailReason, ColumnTypes.RunFailReason, _colDesc.RunFailreason);
                AddColumn(Columns.RunTime, ColumnTypes.RunTime, _colDesc.RunTime);
                AddColumn(Columns.ScheduledTask, ColumnTypes.ScheduledTask, _colDesc.ScheduledTask);
                    
	                objLog.Debug("Creating Data Columns : Success");
	            }

	        /// <summary>
	        /// Adds a column to Data Table
	        /// </summary>
	        /// <param name="pstrColumnName">Column Name</param>
	        /// <param name="pstrType">Type of the Column in the form of string</param>
	        private void AddColumn(string pstrColumnName, string pstrType, string pstrCaption)
	        {
	            objLog.Debug("Adding Column to Datatable");
	            // Columns read from a file keep their stored type; only missing columns get the
	            // type named by pstrType.
	            if (!mdtblLogViewer.Columns.Contains(pstrColumnName))
	            {
	                mdtblLogViewer.Columns.Add(new DataColumn(pstrColumnName, System.Type.GetType(pstrType)));
	            }
	            // The caption is set in both cases, so captions always follow _colDesc.
	            mdtblLogViewer.Columns[pstrColumnName].Caption = pstrCaption;

	            objLog.Debug("Adding Column to Datatable : Success");
	        }

	        /// <summary>
	        /// Calculates the ROI details based on the property values
	        /// </summary>
	        private void GetROIDetails()
	        {
	            // Each save path that builds a row calls this first, because the row copies
	            // _timeSaved and _totalTimeSaved.
	            objLog.Debug("Calculating ROI Details");
	            //Time Saved per record
	            _timeSaved = _manualUploadTime - _shuttleUploadTime;

	            //Calculate the total time saved
	            int hh = _timeSaved.Hours;
	            int mm = _timeSaved.Minutes;
	            int ss = _timeSaved.Seconds;
	            int ms = _timeSaved.Milliseconds;

	            int hh1, mm1, ss1;

	            // Only the hour, minute, second and millisecond parts of the per-record saving are
	            // multiplied, each carrying into the next unit; the days part is not used.
	            // Example: a manual time of 5.5 s and a shuttle time of 2.25 s give 3.25 s per
	            // record. With 10 records, ms becomes 2500, which carries 2 seconds and leaves
	            // 500. Seconds become 3×10+2 = 32, with no minutes or hours, so the total is
	            // 00:00:32. The 500 leftover milliseconds are not passed to the TimeSpan.
	            int intRecordsUploaded = (int) _recordsUploaded;
	            //Get the Total milliseconds spent
	            ms = ms*intRecordsUploaded;
	            //Recalculate based on total milliseconds
	            ss1 = ms/1000;
	            ms = ms - (ss1*1000);
	            ss = ss*intRecordsUploaded;
	            ss = ss + ss1;
	            mm1 = ss/60;
	            ss = ss - (mm1*60);
	            mm = mm*intRecordsUploaded;
	            mm = mm + mm1;
	            hh1 = mm/60;
	            mm = mm - (hh1*60);
	            hh = hh*intRecordsUploaded;
	            hh = hh + hh1;

	            // The hour count may be above 23; the TimeSpan constructor folds the extra hours
	            // into days, so 30 hours gives 1.06:00:00.
	            _totalTimeSaved = new TimeSpan(hh, mm, ss);
	            objLog.Debug("ROI details : Success");
	        }
	        #endregion
	        #endregion
	    }
}
