/*
 * Holds the state and entry points of one script: a command list, the command set that works on
 * that same list, and run settings exposed as properties that the rest of the partial class reads
 * and writes. The constructors create the command list and give it to the command set by
 * reference. The full constructor also takes a SAP system and a log viewer manager and, for
 * web-service calls, creates a server interface and attaches a log-forwarding handler.
 * InitDataSource reads data-source commands from the list, so the list must already be loaded. It
 * adds default commands for any settings that are missing and binds them to the data source
 * object. GetSnapShot8 and GetMD5Hash share the snapshot field, so the hash always reflects the
 * last snapshot taken.
 */
using System;
using System.Collections;
using System.IO;

using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Text;

using log4net;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using ShuttleEngine.AppOptions;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Security.Policy;
using DalbeTia;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.Resource;
using Talberen.GuiScriptingInterface;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        /// <summary>
        /// One cryptor instance serves both ReadSettings, which decrypts, and GetSnapShot8, which
        /// encrypts.
        /// </summary>
        private Cryptor objCryptor = new Cryptor();

        private String _runReason = string.Empty;
        private String strLastFileName = string.Empty;
        /// <summary>
        /// Plain-text snapshot left by the last GetSnapShot8 call; GetMD5Hash hashes this value, so
        /// it stays empty until a snapshot is taken.
        /// </summary>
        private String strSnapShot8 = string.Empty;

        private int mintPreviousDS = -1;

        /// <summary>
        /// Local path of the first script, written by the TxRfilename setter.
        /// </summary>
        private string mstrFirstTxr = string.Empty;

        private string mstrEmailAddresses = string.Empty;

        private string mstrOriginalOkCode = string.Empty;
        private bool _excelVisible = true;
        private String _sapUserName = string.Empty;
        private String _sapSystemName = string.Empty;
        private string _sapRelease = string.Empty;
        private String _txRfilename = string.Empty;
        /// <summary>
        /// Server path of the first script; the TxRfilename setter fills it only in enterprise app
        /// mode for server files and clears it for local files.
        /// </summary>
        private string mstrFirstTxrServerPath = string.Empty;
        private string _accDbPassword = string.Empty;
        private char _sAPUpdateMode = 'S';
        private bool _transDebugMsg = true;
        private String _lineItemExtLogCol = string.Empty;
        private String _xmlDocument = string.Empty;
        private String _functionModule = string.Empty;
        private String _macroText = string.Empty;
        /// <summary>
        /// Evaluated once per instance, when the object is created.
        /// </summary>
        private AssemblyType _enuAssemblyType = UtilityFunctions.GetAssemblyType();
        private bool blnProcessLinkedTxr = true;

        /// <summary>
        /// Every public event here forwards add and remove to a private backing delegate field.
        /// MethodImplOptions.Synchronized makes each accessor lock the instance, so concurrent
        /// subscriptions do not overwrite each other.
        /// </summary>
        public event StatusMessageEventHandler StatusChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { df += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { df -= value; }
        }

        public event RunLinkedScriptEventHandler ActionOnLinkedScript
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { dg += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { dg -= value; }
        }

        public event RunLinkedScriptEventHandler ActionOnLinkedScriptTopPanel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { dh += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { dh -= value; }
        }

        public event NotifyRunEventHandler NotifyRun
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { di += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { di -= value; }
        }

        /// <summary>
        /// The backing delegate of this event is invoked with false by the explicit
        /// CloseWorkBookAddin64bitGuiScripting implementation below.
        /// </summary>
        public event SendEventForClosingWorkBook64bitGui CloseWorkBook64bitGuiScriptingCallBackEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { dj += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { dj -= value; }
        }

        public event NotifyRunEventHandler NotifyIconRun
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { dk += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { dk -= value; }
        }

        public event UtilityFiles.RalnedorEvents.RalnedorEvent RalnedorEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { dl += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { dl -= value; }
        }

        public string SapTraceLog { get; set; }

        public RunLogStructure ObjRunLogStructure { get; set; }

        /// <summary>
        /// Static, so one value is shared by every TxScript instance.
        /// </summary>
        public static int MaxRowsToRun
        {
            get { return maxRowsToRun; }
            set { maxRowsToRun = value; }
        }

        public DataSet MdsBapiStructureTables { get; set; }

        /// <summary>
        /// Write-only; the value is kept in mstrEmailAddresses for use elsewhere in the class.
        /// </summary>
        public string MstrEmailAddresses
        {
            set { mstrEmailAddresses = value; }
        }

        public bool CallinsideGui64bitSerVice { get; set; }

        public string MacroText
        {
            get { return _macroText; }
            set { _macroText = value; }
        }

        public bool IsConsoleScheduled
        {
            get { return _isConsoleScheduled; }
            set { _isConsoleScheduled = value; }
        }

        public bool ExcelVisible
        {
            get { return _excelVisible; }
            set { _excelVisible = value; }
        }
        /// <summary>
        /// Reads and writes the GoogleService singleton rather than an instance field, so setting
        /// it through one script changes it for all scripts.
        /// </summary>
        public GoogleService ObjGoogleService
        {
            get { return GoogleService.Instance; }
            set { GoogleService.Instance = value; }
        }

        public BrineRioInterface ServerInterfaceObject
        {
            get { return _mobjServerInterface; }
            set { _mobjServerInterface = value; }
        }

        /// <summary>
        /// Write-only; stored in blnRunReasonRequired.
        /// </summary>
        public bool BlnRunReasonRequired
        {
            set { blnRunReasonRequired = value; }
        }

        public short SHUTTLEfileVersion
        {
            get { return _sHUTTLEfileVersion; }
            set { _sHUTTLEfileVersion = value; }
        }

        /// <summary>
        /// Static flag shared by all instances, as is MapperDataChanged.
        /// </summary>
        public static bool DataChanged
        {
            get { return _dataChanged; }
            set { _dataChanged = value; }
        }

        public bool IsLinkedTxr
        {
            get { return mblnLinkedTxr; }
            set { mblnLinkedTxr = value; }
        }
        
        public static bool MapperDataChanged
        {
            get { return _mapperDataChanged; }
            set { _mapperDataChanged = value; }
        }

        public String SHUTTLEfilePassword
        {
            get { return _sHUTTLEfilePassword; }
            set { _sHUTTLEfilePassword = value; }
        }

        public bool IsSHUTTLEfileLocked
        {
            get { return _isSHUTTLEfileLocked; }
            set { _isSHUTTLEfileLocked = value; }
        }

        /// <summary>
        /// Both syntax error lists are static, and the full constructor replaces them with new
        /// empty lists, so creating a script discards errors collected by earlier instances.
        /// </summary>
        public static ArrayList SyntaxError
        {
            get { return _syntaxError; }
            set { _syntaxError = value; }
        }

        public static ArrayList SyntaxError_Open
        {
            get { return _syntaxError_Open; }
            set { _syntaxError_Open = value; }
        }

        public bool IsRun
        {
            get { return _isRun; }
            set { _isRun = value; }
        }

        public RunExecution RunExecutionStatus
        {
            get { return _runExecutionStatus; }
            set { _runExecutionStatus = value; }
        }

        /// <summary>
        /// The setter also hands the new list to the command set, so both keep referring to the
        /// same ArrayList; assigning only the field would leave the command set working on the old
        /// list.
        /// </summary>
        public ArrayList CommandList
        {
            get { return _commandList; }
            set
            {
                _commandList = value;
                mobjCmdSet.CommandArray = _commandList;
            }
        }

        /// <summary>
        /// Reports false when no connector exists yet, rather than reading a property of a null
        /// connector.
        /// </summary>
        public bool IsSAPConnectionOpen { get { return mobjSapSystem.Connector != null && mobjSapSystem.Connector.IsConnectionOpen; } }

        public String SapUserName
        {
            get { return _sapUserName; }
            set { _sapUserName = value; }
        }

        public String SapSystemName
        {
            get { return _sapSystemName; }
            set { _sapSystemName = value; }
        }

        public String StrAppNameforRalnedor { get; set; }

        public string SapRelease
        {
            get { return _sapRelease; }
            set { _sapRelease = value; }
        }

        public String RalnedorconnectionString { get; set; }

        /// Gets or sets ChkSaveToCentral
        public bool ChkSaveToCentral { get; set; }

        /// <summary>
        /// The setter records the first script path. In enterprise app mode, a server path goes to
        /// mstrFirstTxrServerPath and leaves mstrFirstTxr untouched, while a local path clears the
        /// server path and sets mstrFirstTxr. In other modes only mstrFirstTxr changes. Example: in
        /// enterprise mode, setting a server file and then a local file leaves the server path
        /// empty and mstrFirstTxr holding the local file.
        /// </summary>
        public String TxRfilename
        {
            get { return _txRfilename; }
            set
            {
                _txRfilename = value;
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                {
                    if (PathFunctions.IsServerFile(_txRfilename))
                    {
                        mstrFirstTxrServerPath = _txRfilename;
                    }
                    else
                    {
                        mstrFirstTxrServerPath = string.Empty;
                        mstrFirstTxr = _txRfilename;
                    }
                }
                else
                {
                    mstrFirstTxr = _txRfilename;
                }
            }
        }

        public bool IsAutoRun
        {
            get { return _isAutoRun; }
            set { _isAutoRun = value; }
        }

        public string AccDbPassword
        {
            get { return _accDbPassword; }
            set { _accDbPassword = value; }
        }

        public RunOptions runOptions
        {
            get { return _runOptions; }
            set { _runOptions = value; }
        }

        public IDataSourceManager Datasource
        {
            get { return _datasource; }
            set { _datasource = value; }
        }

        public char SAPUpdateMode
        {
            get { return _sAPUpdateMode; }
            set { _sAPUpdateMode = value; }
        }

        public bool TransDebugMsg
        {

            get { return _transDebugMsg; }
            set { _transDebugMsg = value; }
        }

        /// Gets or sets VaildateRunData
        public bool ValidateRunData
        {
            get { return _validateRunData; }
            set { _validateRunData = value; }
        }

        public String LineItemExtLogCol
        {

            get { return _lineItemExtLogCol; }
            set { _lineItemExtLogCol = value; }
        }

        public String XmlDocument
        {
            get { return _xmlDocument; }
            set { _xmlDocument = value; }
        }

        public String FunctionModule
        {
            get { return _functionModule; }
            set { _functionModule = value; }
        }

        public bool CommitRequired
        {
            get { return _commitRequired; }
            set { _commitRequired = value; }
        }

        /// Gets or sets EnqueueRequired
        public bool EnqueueRequired
        {
            get { return _enqueueRequired; }
            set { _enqueueRequired = value; }
        }
             
        public bool IsBapiShuttleFile
        {
            get { return _isBapiShuttleFile; }
            set { _isBapiShuttleFile = value; }
        }

        public GuiScripting64bitClient ObjGuiScriptingProxy { get; set; }

        /// <summary>
        /// Pushes the new value to the command set when one exists, keeping the two in step.
        /// </summary>
        public MapperSheetType MapperSheetType
        {
            get { return _mapperSheetType; }
            set
            {
                _mapperSheetType = value;

                if (mobjCmdSet != null) mobjCmdSet.MapperSheetType = value;
            }
        }

        /// <summary>
        /// GUI scripting callback: passes the notification text on through OnNotifyRun, then writes
        /// blnStopRun into the ref message so the caller learns whether a stop was requested.
        /// </summary>
        public void OnCallbackNotify(ref NotifyMessage msg)
        {
            OnNotifyRun(null, new NotifyRunEventArgs(msg.Notify));
            msg.Close = blnStopRun;
        }

        /// <summary>
        /// Same pattern for status text: it is forwarded through OnRunStatus, and the stop flag is
        /// returned through the ref message.
        /// </summary>
        public void UpdateStatusMsg(ref UpdateStatusMessage message)
        {
            OnRunStatus(null, new StatusMessageEventArgs(message.Message));
            message.Close = blnStopRun;
        }

        public void SendConnectLog64bitGuiScripting(DataTable objtable)
        {
            mobjLogViewerMgr.SendLogToConnect64bitGuiScripting(objtable);
        }

        /// <summary>
        /// Explicit interface member; the close-workbook handlers run with false only when at least
        /// one is attached.
        /// </summary>
        void IGuiScriptingRunstatusCallback.CloseWorkBookAddin64bitGuiScripting()
        {
            if (dj != null)
                dj.Invoke(false);
        }

        /// <summary>
        /// Full constructor. The command set is built over _commandList by reference, so commands
        /// added through either one are seen by both.
        /// </summary>
        public TxScript(ref LogViewerManager pobjLogViewerMgr, ref SapSystem pobjSapSystem)
        {
            _commandList = new ArrayList();
            mobjSapSystem = pobjSapSystem;
            mobjCmdSet = new ShuttleCmdSet(ref _commandList);
            mobjLogViewerMgr = pobjLogViewerMgr;
            if (ApplicationOptions.Instance.IsWebServiceCall)
            {
                _mobjServerInterface = new BrineRioInterface(_commandList);

                /* AddHandler for sending LogDetails back from server to client */
                mobjLogViewerMgr.TalberenServiceEvent -= LogViewerMgr_TalberenServiceEvent;
                mobjLogViewerMgr.TalberenServiceEvent += LogViewerMgr_TalberenServiceEvent;
            }

            mobjNotificationMail = new NotificationMail();

            // Resets the static syntax error lists shared by all scripts.
            _syntaxError_Open = new ArrayList();
            _syntaxError = new ArrayList();
        }

        /// <summary>
        /// Light constructor: it sets up only the command list and command set, without a SAP
        /// system, log viewer manager or notification mail, so members that use those need the
        /// other constructor.
        /// </summary>
        public TxScript()
        {
            _commandList = new ArrayList();
            mobjCmdSet = new ShuttleCmdSet(ref _commandList);
         
        }

        /// <summary>
        /// Decrypts the settings string and splits it on StrDelimiter. Any failure is logged and
        /// replaced by a generic corrupt-template exception, so callers see that message instead of
        /// the original error.
        /// </summary>
        public string[] ReadSettings(String pstrSettings)
        {
            objLog.Debug("Decrypting and reading setting from secured Excel file");

            try
            {
                // StringSplitOptions.None keeps empty entries, so each setting keeps its position.
                // For example, a value, an empty value and a third value joined by the delimiter
                // still give three entries.
                string[] pstrArgs = objCryptor.Decrypt(pstrSettings, true).Split(new[] { StrDelimiter }, StringSplitOptions.None);

                objLog.Debug("Settings are read from template");

                return pstrArgs;

            }
            catch (Exception ex)
            {
                objLog.Error(ex.Message, ex);
                throw new Exception("Shuttle template is corrupt");
            }
        }

        /// <summary>
        /// Builds one line per command from ToString, each ending in CRLF, and skips null strings.
        /// Linked scripts are skipped unless blnIncludeLinkedScript is set, and disabled commands
        /// unless pblnIncludeDisabledFields is set. The plain text stays in strSnapShot8 for
        /// GetMD5Hash; the encrypted form is returned. Example: an enabled command A, a linked
        /// script and a disabled command B, with both flags false, give just A's text followed by
        /// CRLF.
        /// </summary>
        public string GetSnapShot8(bool blnIncludeLinkedScript, bool pblnIncludeDisabledFields)
        {
            objLog.Debug("Creating snapshot of current command list into a string");
            strSnapShot8 = string.Empty;
            ShuttleCommand tx_nxtCmd;

            int intTotalCmds = _commandList.Count;
            string objCmdString;
            for (int intCmdIndex = 0; intCmdIndex < intTotalCmds; intCmdIndex++)
            {
                // Each entry is cast directly to ShuttleCommand, so the list must hold only
                // commands here; GetCommandsStringToEmbedScript instead skips entries that are not
                // commands.
                tx_nxtCmd = (ShuttleCommand)_commandList[intCmdIndex];

                if (blnIncludeLinkedScript || !(tx_nxtCmd is LinkedScript))
                // If we are not including the linked script
                {
                    if (pblnIncludeDisabledFields || tx_nxtCmd.Enable)
                    // If we are not including the disabled script 
                    {
                        objCmdString = tx_nxtCmd.ToString();

                        if (objCmdString != null)
                            strSnapShot8 = strSnapShot8 + objCmdString + "\r\n";
                    }
                }
            }
            objLog.Debug("Snapshot of current command list is taken and encrypted");
            return objCryptor.Encrypt(strSnapShot8, true);

        }

        /// <summary>
        /// Hashes the plain snapshot from the last GetSnapShot8 call, so call that method first or
        /// the hash covers an empty or stale string.
        /// </summary>
        public string GetMD5Hash()
        {
            objLog.Debug("Getting Hash code of created snapshot");
            return GetMd5Hash(strSnapShot8, true);
        }

        /// <summary>
        /// Retrieves the values from Picklist from a given SAP system. This method is called from gui
        /// </summary>
        /// <param name="pstrFieldName">Name of the field for which the picklist has to be obtained.</param>
        /// <param name="pstrSearchName">The search string for the picklist, pattern etc</param>
        /// <param name="pintNoOfRecords">Count used to restrict the records to be searched in picklist.</param>
        /// <param name="pstrConnString"> Connection String.</param>
        /// <returns>Dictionary with the PickList values.</returns>
        public Dictionary<string, string> GetF4Help(string pstrFieldName, string pstrSearchName, int pintNoOfRecords, String pstrConnString)
        {
            Dictionary<string, string> dictPickListValue = null;
            try
            {
                dictPickListValue = new Dictionary<string, string>();
                // Replaces the current run options with defaults before logon, so a picklist
                // lookup discards run options set earlier.
                _runOptions = new RunOptions();
                // When logon returns false, no lookup happens and the empty dictionary created
                // above is returned.
                if (Sap_Logon(pstrConnString, false, false, false, string.Empty, false, false))
                    dictPickListValue = mobjSapSystem.GetF4Help(pstrFieldName, pstrSearchName, pintNoOfRecords);
            }
            catch (Exception ex)
            {
                objLog.Warn(ex);
                throw ex;
            }
            finally
            {
                // Runs whether the lookup succeeded, threw, or logon returned false, so no
                // connection is left open by a picklist request.
                if(mobjSapSystem.Connector.IsConnectionOpen)
                    mobjSapSystem.Connector.CloseConnection(false);
            }
            return dictPickListValue;
        }

       
        /// <summary>
        /// Maps the RunMode command's value to display text. The lookup uses a fresh RunMode as the
        /// probe for IndexOf, so it depends on how that command type defines equality. With no
        /// RunMode in the list, the result is an empty string.
        /// </summary>
        public String GetRecordingMode()
        {
            objLog.Debug("Getting the recording mode of the SHUTTLEfile.");
            String strRecordingMode = String.Empty;
            int intIndex = Convert.ToInt32(_commandList.IndexOf(new RunMode()));

            if (intIndex > -1)
            {
                int intValue = ((RunMode)_commandList[intIndex]).Value;
                           switch (intValue)
                {
                    // Value 0 splits on whether a CatBdcDataTableCmd is present; for example,
                    // value 0 with no such command gives the non-batch-without-control text.
                    case 0:
                        intIndex = Convert.ToInt32(_commandList.IndexOf(new CatBdcDataTableCmd()));
                        strRecordingMode = intIndex == (-1) ? ShuttleResource.IDG_Mode_Nonbatch_WithoutControl : ShuttleResource.IDG_Mode_Nonbatch_WithControl;
                        break;

                    case 1:
                        strRecordingMode = ShuttleResource.IDG_Mode_Batch;
                        break;

                    case 2:
                        strRecordingMode = ShuttleResource.IDG_Mode_Gui;
                        break;

                    case 3:
                        strRecordingMode = ShuttleResource.IDG_Mode_Bapi;
                        break;
                    case 4:
                        strRecordingMode = ShuttleResource.IDG_Mode_WFM;
                        break;
                    default:
                        strRecordingMode = ShuttleResource.IDG_Mode_Batch;
                        break;
                }
            }
            objLog.Debug("Recording mode :- " + strRecordingMode);
            return strRecordingMode;
        }

        /// <summary>
        /// Same mapping as GetRecordingMode, returned as an enum. Here value 4 falls to the default
        /// Batch, and a missing RunMode also gives Batch rather than an empty result.
        /// </summary>
        public RecordingMode GetScriptRecordingMode()
        {
            objLog.Debug("Getting the recording mode of the SHUTTLEfile.");
            RecordingMode enmRecordingMode = RecordingMode.Batch;
            int intIndex = Convert.ToInt32(_commandList.IndexOf(new RunMode()));

            if (intIndex > -1)
            {
                int intValue = ((RunMode)_commandList[intIndex]).Value;
                switch (intValue)
                {
                    case 0:
                        intIndex = Convert.ToInt32(_commandList.IndexOf(new CatBdcDataTableCmd()));
                        enmRecordingMode = intIndex == (-1) ? RecordingMode.Nonbatch_WithoutControl : RecordingMode.Nonbatch_WithControl;
                        break;
                    case 1:
                        enmRecordingMode = RecordingMode.Batch;
                        break;
                    case 2:
                        enmRecordingMode = RecordingMode.Gui;
                        break;
                    case 3:
                        enmRecordingMode = RecordingMode.Bapi;
                        break;
                    default:
                        enmRecordingMode = RecordingMode.Batch;
                        break;
                }
            }
            objLog.Debug("Recording mode :- " + enmRecordingMode);
            return enmRecordingMode;
        }

        /// <summary>
        /// Builds the data source from the DataSourceType command, falling back to Excel when there
        /// is none. It then binds each related setting command to the data source, adding a default
        /// command when one is missing. Later snapshots and embedded strings include any commands
        /// added here.
        /// </summary>
        public void InitDataSource(bool pblnUseComObjectOnly)
        {
            DataSourceType objDataSourceType = null;
            int intIndex = (Int16)_commandList.IndexOf(new DataSourceType());

            if (intIndex > -1)
            {
                objDataSourceType = (DataSourceType)_commandList[intIndex];
            }

            objLog.Debug("DataSource initialization started");

            // The Office structure is created only once, and only for sources other than Access;
            // it is then kept in the application options singleton.
            if (objDataSourceType.Value != (int)CommandManager.EnuDataSourceType.MSAccess
                && ApplicationOptions.Instance.MsOfficeStructure == null)
            {
                objLog.Debug("MsOfficeStructure is being initialized");
                ApplicationOptions.Instance.MsOfficeStructure = new MsOfficeStructure(TxApp.ApplicationEdition);
                objLog.Debug("MsOfficeStructure initialized successfully");
            }

            objLog.Debug("DataSource object is initialized");

            if (intIndex > -1)
            {
                // An existing Access source is closed before it is replaced.
                if (_datasource != null && _datasource is MsAccess)
                {
                    _datasource.Close(true);
                }
                // Only Google Sheet sources receive the Google service; every other type gets
                // null.
                if (objDataSourceType.Value == (int)CommandManager.EnuDataSourceType.GoogleSheet)
                {
                    _datasource = DataSourceFactory.GetDataSourceObject(objDataSourceType.Value, pblnUseComObjectOnly, _txRfilename, ObjGoogleService);
                }
                else
                {
                     _datasource = DataSourceFactory.GetDataSourceObject(objDataSourceType.Value, pblnUseComObjectOnly, _txRfilename, null);
                }
               
            }
            else
            {
                _datasource = new ExcelDataSource(ref _txRfilename);
            }

            // Writes the Excel type back into the DataSourceType command so the list matches the
            // source actually in use.
            if (_datasource is ExcelDataSource)
            {
                objDataSourceType.Value = (int)CommandManager.EnuDataSourceType.MsExcel;
            }

            if (_datasource is XmlForms)
            {
                _datasource.XmlDocument = _xmlDocument;
            }

            intIndex = _commandList.IndexOf(new CommandManager.MappingPattern());

            if (intIndex == -1)
            {
                // ArrayList.Add returns the index of the new item, so intIndex points at the added
                // default and the cast below succeeds; the steps that follow use the same pattern.
                intIndex = _commandList.Add(new CommandManager.MappingPattern(0));
            }

            _datasource.MappingPatternType = ((CommandManager.MappingPattern)_commandList[intIndex]).Pattern;
            mobjMappingPatternType = ((CommandManager.MappingPattern)_commandList[intIndex]).Pattern;

            if (_datasource is ExcelDataSource)
            {
                objLog.Debug("Start and Stop row counts are set for MsExcelDatasource");
                _datasource.ReadAsDisplayed = ApplicationOptions.Instance.DataSourceDefaults.AsDisplayed;
                _datasource.IsWebServiceCall = ApplicationOptions.Instance.IsWebServiceCall;
                _datasource.ErrMarkType = ApplicationOptions.Instance.DataSourceDefaults.ErrMarkType;
                _datasource.ErrPrefixTextForExcel = ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForExcel;
                _datasource.FixPrefixTextForExcel = ApplicationOptions.Instance.DataSourceDefaults.FixPrefixTextForExcel;
                _datasource.ErrColor = ApplicationOptions.Instance.DataSourceDefaults.ErrColor;
                _datasource.FixColor = ApplicationOptions.Instance.DataSourceDefaults.FixColor;
                // An explicit RangeOfRows command takes precedence. Otherwise both StartRow and
                // StopAfterRow must exist to build a range; if either is missing, no ranges are
                // set.
                short intRangeCmdIndex = (short)_commandList.IndexOf(new RangeOfRows());

                if (intRangeCmdIndex == -1)
                {
                    short intStartRowIndex = (short)_commandList.IndexOf(new StartRow());
                    short intStopRowIndex = (short)_commandList.IndexOf(new StopAfterRow());

                    if (intStartRowIndex != -1 && intStopRowIndex != -1)
                    {
                        // Example: StartRow 2 and StopAfterRow 10 give a RangeOfRows from 2 to 10,
                        // whose range array goes to the data source.
                        RangeOfRows objCmdRangeofRows = new RangeOfRows(((StartRow)_commandList[intStartRowIndex]).Number, ((StopAfterRow)_commandList[intStopRowIndex]).Number);
                        _datasource.SetRanges(objCmdRangeofRows.GetRangeArray());
                    }
                }
                else
                {
                    RangeOfRows objCmdRangeofRows = (RangeOfRows)_commandList[intRangeCmdIndex];
                    _datasource.SetRanges(objCmdRangeofRows.GetRangeArray());
                }
            }

            intIndex = _commandList.IndexOf(new GSpreadSheetIDCmd());

            if (intIndex == -1)
            {
                intIndex = _commandList.Add(new GSpreadSheetIDCmd(string.Empty));
            }

            _datasource.GoogleSpreadsheetID = (GSpreadSheetIDCmd)_commandList[intIndex];

            intIndex = _commandList.IndexOf(new DatasourceNameCmd());

            if (intIndex == -1)
            {
                intIndex = _commandList.Add(new DatasourceNameCmd());
            }

            _datasource.DataSourceName = (DatasourceNameCmd)_commandList[intIndex];


            intIndex = _commandList.IndexOf(new RowSourceCmd());

            if (intIndex == -1)
            {
                intIndex = _commandList.Add(new RowSourceCmd(ApplicationOptions.Instance.DataSourceDefaults.DefaultSheet));
            }

            _datasource.RowSource = (RowSourceCmd)_commandList[intIndex];

            intIndex = _commandList.IndexOf(new LogCol());

            if (intIndex == -1)
            {
                intIndex = _commandList.Add(new LogCol(ApplicationOptions.Instance.DataSourceDefaults.LogCol));
            }

            _datasource.LogCol = (LogCol)_commandList[intIndex];

            intIndex = _commandList.IndexOf(new WarningLogCol());

            if (intIndex == -1)
            {
                //Default - append W after E column.
                intIndex = _commandList.IndexOf(new LogCol()) + 1;
                _commandList.Insert(intIndex, new WarningLogCol(""));
            }

            //For ValidateLogCol
            if (!IsBapiShuttleFile && _validateRunData)
            {
                intIndex = _commandList.IndexOf(new ValidateLogCol());

                if (intIndex == -1)
                {
                    //Default - append ErrDesc after Warning column result
                    intIndex = _commandList.IndexOf(new WarningLogCol()) + 1;
                    _commandList.Insert(intIndex, new ValidateLogCol(""));
                }

                _datasource.ValidateLogCol = ((_commandList[intIndex]) as ValidateLogCol).ColName;


            }

            // ExtLogCol is optional: it is bound only when present, and no default is added.
            intIndex = _commandList.IndexOf(new ExtLogCol());

            if (intIndex > -1)
            {
                _datasource.ExtLogCol = (ExtLogCol)_commandList[intIndex];
            }

            objLog.Debug("DataSource initialization completed");

        }

        public void AddRangeCommand(string pstrRange)
        {
            mobjCmdSet.AddRangeCommand(pstrRange);
        }

        /// <summary>
        /// Serializes the whole command list into a new memory stream, replacing any earlier one,
        /// and rewinds the stream to position 0 so a later read starts at the beginning. Failures
        /// are logged and rethrown as a ShuttleFileException carrying the Save error text.
        /// </summary>
        public void SerializeCommandList()
        {
            objLog.Debug("Serializing the commandlist into memory stream");
            var formatter = new BinaryFormatter();

            memRecordingBackupStream = new MemoryStream();
            try
            {
                formatter.Serialize(memRecordingBackupStream, _commandList);
                memRecordingBackupStream.Flush();
                memRecordingBackupStream.Position = 0;

            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while serialization.", ex);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrInMethod, "'Save'") + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, ex.Message), ex);
            }
            objLog.Debug("Serialization completed successfully");
        }


        /// <summary>
        /// Produces one line per command, ending in a newline, for storage in a spreadsheet cell.
        /// Entries that are not commands, and null strings, are skipped.
        /// </summary>
        public string GetCommandsStringToEmbedScript(bool blnIncludeLinkedScript)
        {
            objLog.Debug("Getting the commands string of command list for embedding in excel cell");
            var objString = new StringBuilder();
            int intCount = _commandList.Count;
            ShuttleCommand objCmd = null;
            string strCmd = string.Empty;
            for (int intIndex = 0; intIndex < intCount; intIndex++)
            {
                objCmd = _commandList[intIndex] as ShuttleCommand;

                if (objCmd != null)
                {
                    strCmd = objCmd.ToString();

                    if (strCmd != null)
                    {
                        if (blnIncludeLinkedScript || objCmd.GetType() != typeof(LinkedScript))
                        //Append all commands other than linkedscript for script name back stroring
                        {
                            // Inside a command, line feeds become carriage returns so they cannot
                            // be read as command separators, and NUL characters are written as a
                            // literal backslash and zero. Example: a command text A, LF, B becomes
                            // A, CR, B followed by a newline.
                            strCmd = strCmd.Replace('\n', '\r');
                            strCmd = strCmd.Replace("\0", "\\0");
                            objString.Append(strCmd + '\n');
                        }

                    }

                }
            }

            objLog.Debug("Replacement of newline characters is completed");

            return objString.ToString();

        }

        /// <summary>
        /// Shows an error box and returns false only when the source is Excel, its formatting is
        /// disabled, and the error or fix prefix text is empty; in every other case it returns
        /// true. Example: formatting disabled with an empty fix prefix gives false.
        /// </summary>
        public bool ShowWarningInExcelFormattingDisabled()
        {
            if ((Datasource is ExcelDataSource) && !((ExcelDataSource)Datasource).XLFormatingEnabled())
            {
                if ((string.IsNullOrEmpty(_datasource.ErrPrefixTextForExcel) || string.IsNullOrEmpty(_datasource.FixPrefixTextForExcel)))
                {
                    MessageBox.Show(ShuttleResource.IDM_ErrorForFormatingExcel, ShuttleResource.IDC_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                   return false;
                }
            }
            return true;
        }
    }
}
