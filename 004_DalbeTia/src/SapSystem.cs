/*
 * Wraps one SapConnector to log on to an SAP system and run a few RFC lookups over that
 * connection: F4 value help, field length, and checks for which functions exist. The constructor
 * builds an ini-based connector and reads the encoding flag once. The logon methods either reopen
 * the existing connector or fall back to ConnectionProvider.GetConnection. Afterwards they apply
 * Encoding.Default when the flag is set, and they clear SAPUtility.FirstLogon once a ping
 * succeeds. An optional Windows Forms timer, armed by StartTimer, calls ResetLogon on its tick, so
 * the next logon goes through ConnectionProvider.GetConnection again. The lookup methods expect a
 * logon to have already produced SapConnectionObj.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using log4net;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel.Design;
using ERPConnect;
using Talberen.ralneDor.Components;
using System.Security.AccessControl;
using DalbeTia.Common;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Talberen.Common.SapLogonPad;
using DalbeTia.SapTransaction;
using System.Configuration;

namespace DalbeTia
{
    public class SapSystem
    {

        /// <summary>
        /// Result of the F4-help SapLogon overload: Connected only when the connection answers a
        /// ping after logon, otherwise Disconnected.
        /// </summary>
        public enum F4HelpSapConnectionStatus { Connected, Disconnected, AlreadyConnected };
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        ErrorDescription _errDesc = new ErrorDescription();

        private Transaction _objTransaction;
        private string _strSapLogonIniFileName;
        private string _strTraceDir;
        private SapConnector _objConnector;
        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread. It is created by the timeout
        /// constructor or lazily by StartTimer and stays null otherwise, which is why StopTimer and
        /// ResetLogon check it first.
        /// </summary>
        private Timer objTimer;
        /// <summary>
        /// Four-slot cache filled by TransactionModeAvailable; slots that no kernel case writes
        /// stay 0.
        /// </summary>
        private short[] _srtTransactionModeAvailable;
        /// <summary>
        /// Read once in the constructor; when true, every connection opened through this class gets
        /// Encoding.Default applied before it is pinged.
        /// </summary>
        private bool useDefaultEncoding;

        public SapSystem()
        {
            // The default connector is ini-based; its ini file name seeds the field that the first
            // SapLogon overload passes on to the logon parameters.
            _objConnector = new SapConnectorIni();
            _strSapLogonIniFileName = _objConnector.SapLogonIniFileName;
            useDefaultEncoding = SetEncoding();
        }

        public SapSystem(UInt16 pshtTimeOut)
            : this()
        {
            //Timer object
            objTimer = new Timer();
            // The timeout is in minutes and the interval in milliseconds: a timeout of 5 gives
            // 300000 ms. The timer is not started here; StartTimer must be called.
            objTimer.Interval = 60000 * (int)pshtTimeOut;
            // Removing before adding keeps at most one ObjTimer_Tick subscription on this timer.
            objTimer.Tick -= new EventHandler(ObjTimer_Tick);
            objTimer.Tick += new EventHandler(ObjTimer_Tick);
        }

        // get the Kernel release number
        public string KernelRelease
        {
            get
            {
                // Before any logon there is no connection object, so the release reads as an empty
                // string.
                if (_objConnector.SapConnectionObj != null)
                {
                    return _objConnector.SapConnectionObj.KernelRelease;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public Transaction Transaction
        {
            get { return _objTransaction; }
            set { _objTransaction = value; }
        }
        // get/set Logon ini filename

        public string SapLogonIniFileName
        {
            get { return _strSapLogonIniFileName; }
            set
            {
                _strSapLogonIniFileName = value;
            }
        }

        // get/set Trace Directory

        public string TraceDir
        {
            get { return _strTraceDir; }
            set { _strTraceDir = value; }
        }

        public SapConnector Connector
        {
            get { return _objConnector; }
            set { _objConnector = value; }
        }

        public short[] TransactionModeAvailable
        {
            get
            {
                // The kernel release is parsed as an integer, and a non-numeric release makes
                // Convert.ToInt32 throw. Release 450 offers only BDC in slot 0, while 620 fills
                // all four modes. Any other release, or a failed ping, returns the cached array
                // unchanged, which is null if it was never filled.
                if ((_objConnector.SapConnectionObj.Ping()))
                {
                    Int32 mL = Convert.ToInt32(_objConnector.SapConnectionObj.KernelRelease);

                    switch (mL)
                    {
                        case 450:
                            // The array is reused rather than recreated, so a 450 result after an
                            // earlier 620 result keeps slots 1 to 3 from the 620 call.
                            if (_srtTransactionModeAvailable == null) _srtTransactionModeAvailable = new short[4];
                            _srtTransactionModeAvailable[0] = Convert.ToInt16(TransactionModes.BDC);
                            break;

                        case 620:
                            if (_srtTransactionModeAvailable == null) _srtTransactionModeAvailable = new short[4];
                            _srtTransactionModeAvailable[0] = Convert.ToInt16(TransactionModes.BDC);
                            _srtTransactionModeAvailable[1] = Convert.ToInt16(TransactionModes.CATTWITHCTRLS);
                            _srtTransactionModeAvailable[2] = Convert.ToInt16(TransactionModes.CATTWITHOUTCTRLS);
                            _srtTransactionModeAvailable[3] = Convert.ToInt16(TransactionModes.SAPGui);
                            break;
                    }

                }
                return _srtTransactionModeAvailable;
            }
        }

        public ErrorDescription ErrDesc
        {
            get { return _errDesc; }
            set { _errDesc = value; }
        }

        /// <summary>
        /// Looks in TFDIR for RFC_CALL_TRANSACTION2 registered as remote-enabled (FMODE = 'R').
        /// Step-by-step mode counts as supported when that row exists, and also when the lookup
        /// fails.
        /// </summary>
        public bool IsStepByStepSupported()
        {

            objLog.Debug("Checking if Step By Step mode is supported");
            bool isSupported = false;
            string modeRFC = null;

            SapDescriptions sapDescriptions = null;
            try
            {
                sapDescriptions = new SapDescriptions(_objConnector.SapConnectionObj);
                modeRFC = sapDescriptions.ReadDescFromTable("FUNCNAME", "TFDIR", "FUNCNAME = 'RFC_CALL_TRANSACTION2' AND FMODE = 'R'");
                objLog.Debug("Step By Step mode is supported" + !String.IsNullOrEmpty(modeRFC.Trim()));
                // A blank or whitespace-only result means the function is absent, so the mode is
                // not supported.
                isSupported = !(String.IsNullOrEmpty(modeRFC.Trim()));
            }
            catch (Exception)
            {
                objLog.Warn("Exception found while checking Step by Step mode, assuming it as True");
                // Any exception, including a null result reaching Trim, is treated as supported.
                isSupported = true;
            }
            finally
            {
                modeRFC = null;
                // The descriptions reader is disposed whether or not the lookup succeeded.
                if (sapDescriptions != null)
                    sapDescriptions.Dispose();
                sapDescriptions = null;
            }

            return isSupported;
        }

        /// <summary>
        /// There are two logon paths. The reuse path reopens the current connector with the new
        /// launch mode and SNC library. The other path hands the logon parameters to
        /// ConnectionProvider.GetConnection with the parent form as owner. Both paths end in
        /// PostSapLogonTasks, which sets encoding and the first-logon flag.
        /// </summary>
        public void SapLogon(Form pobjParentForm, bool pblnRememberLastPassword, String pstrDefLogonLanguage, String pstrTxnCode, LaunchGui penuLaunchGui, bool pblnStartTimer, bool pblnShowMsgBox, string pstrSSOConfigPath)
        {
            objLog.Debug("Logging to SAP");

            Talberen.Common.SapLogonPad.LogonParametersAppOptions logonParameters = new Talberen.Common.SapLogonPad.LogonParametersAppOptions();

            logonParameters.RememberLastPassword = pblnRememberLastPassword;
            logonParameters.DefaultLogonLanguage = pstrDefLogonLanguage;
            logonParameters.LaunchGui = penuLaunchGui;
            logonParameters.SapLogonIniFileName = _strSapLogonIniFileName;
            logonParameters.TraceDir = _strTraceDir;
            logonParameters.SncLibFileName = pstrSSOConfigPath;
            logonParameters.CentralSapCredentialsRepository = Connection.Instance.SapCredentialsRepositoryInstance;

            bool isLogonThroughSAPLogonCompleted = false;

            // The connector is reused only when a timed session is requested, a logon has already
            // succeeded since the last reset, and a connection object exists. After a ResetLogon,
            // FirstLogon is true and this path is skipped.
            if (pblnStartTimer && !SAPUtility.FirstLogon && _objConnector != null && _objConnector.SapConnectionObj != null)
            {
                _objConnector.AdvanceProperties.LaunchGui = penuLaunchGui;

                isLogonThroughSAPLogonCompleted = true;

                // Keeps the language from the earlier logon and uses the default only when none
                // was set.
                if (String.IsNullOrEmpty(_objConnector.Language))
                {
                    _objConnector.Language = pstrDefLogonLanguage;
                }

                try
                {
                    _objConnector.SncLibFileName = pstrSSOConfigPath;
                    _objConnector.OpenConnection();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            if (!isLogonThroughSAPLogonCompleted)
            {
                //if the initial call fails, the object won't be created.
                //this if statement ensures that if the object does exist, we will call the shared 
                //gui status changing function.
                if (_objConnector != null)
                    _objConnector.ChangeStatusIcon();

                // The connector is passed by ref so the provider can assign the field; the null
                // check below covers the case where no connector results.
                ConnectionProvider.GetConnection(ref _objConnector, logonParameters, true, pobjParentForm);
            }


            if (_objConnector != null)
            {
                PostSapLogonTasks(pstrTxnCode, pblnStartTimer);
            }

            objLog.Debug("Logging to SAP : Success");
        }

        /// <summary>
        /// Encoding is set before the ping. FirstLogon is cleared only when the ping succeeds for a
        /// timed logon, and that is what lets the next SapLogon take the reuse path.
        /// </summary>
        public void PostSapLogonTasks(string pstrTxnCode, bool pblnStartTimer)
        {
            if (_objConnector.SapConnectionObj != null)
            {
                if (useDefaultEncoding)
                    _objConnector.SapConnectionObj.SetEncoding(Encoding.Default);

                if (_objConnector.SapConnectionObj.Ping())
                {
                    if (pblnStartTimer)
                    {
                        SAPUtility.FirstLogon = false;
                    }
                }
            }

            // Any non-empty transaction code triggers SAPUtility.SetAvailableFunctions with the
            // current connection object, even when the ping above failed.
            if (pstrTxnCode.Length > 0)
                SAPUtility.SetAvailableFunctions(_objConnector.SapConnectionObj);
        }
        /// <summary>
        /// Stop then Start restarts the countdown, so each call extends the session. For example,
        /// StartTimer(10) called at minute 7 moves the next tick to minute 17.
        /// </summary>
        public void StartTimer(int pTimeout)
        {
            if (objTimer == null)
            {
                objTimer = new Timer();
                objTimer.Tick -= new EventHandler(ObjTimer_Tick);
                objTimer.Tick += new EventHandler(ObjTimer_Tick);
            }
            objTimer.Interval = 60000 * pTimeout;
            objTimer.Stop();
            objTimer.Start();
        }

        public void StopTimer()
        {
            if (objTimer != null)
            {
                objTimer.Stop();
            }
        }

        /// <summary>
        /// Closes the connection without touching the status icon, waits one second, and reopens
        /// the same connector. Transaction must already be set, because its proxy is rebound at the
        /// end.
        /// </summary>
        public void EndSession()
        {
            objLog.Debug("Ending Session");
            _objConnector.CloseConnection(false);
            System.Threading.Thread.Sleep(1000);
            _objConnector.OpenConnection();

            if (_objConnector.SapConnectionObj != null && useDefaultEncoding)
                _objConnector.SapConnectionObj.SetEncoding(Encoding.Default);

            // Rebinds the transaction proxy to the connection object that is current after the
            // reopen, so later transaction calls use it.
            Transaction.Proxy.Connection = _objConnector.SapConnectionObj;
            objLog.Debug("Ending Session : Success");
        }

        /// <summary>
        /// Does nothing when no connection object exists. The flag is forwarded to the connector to
        /// decide whether the status icon changes.
        /// </summary>
        public void CloseConnection(bool blnChangeStatusIcon)
        {
            objLog.Debug("Closing Connection");

            if (_objConnector != null && _objConnector.SapConnectionObj != null)
            {
                _objConnector.CloseConnection(blnChangeStatusIcon);
            }
            objLog.Debug("Closing Connection : Success");
        }

        /// <summary>
        /// Setting FirstLogon to true makes both SapLogon overloads skip the reuse path and go
        /// through ConnectionProvider.GetConnection. The timer stays stopped until StartTimer is
        /// called again.
        /// </summary>
        public void ResetLogon()
        {
            objLog.Debug("Reset Logon");
            DalbeTia.Common.SAPUtility.FirstLogon = true;
            if (objTimer != null)
            {
                objTimer.Stop();
            }
            objLog.Debug("Reset Logon : Success");
        }

        /// <summary>
        /// Calls RHF4_RFC_FIELD_VALUE_REQUEST for one field and keeps only the returned values
        /// whose RETFIELD matches the table-field token. The connection is always closed
        /// afterwards; pblnSustainLogon only decides whether the status icon changes on that close.
        /// </summary>
        public ArrayList GetF4Help(string pstrTableOrStructure, string pstrFieldName, string pstrScreenNumber, string pstrScreenName, bool pblnSustainLogon)
        {
            objLog.Debug("Getting F4 help of field");

            ArrayList arrValue = new ArrayList();

            DalbeTia.Proxies.SAPContext RFC = new DalbeTia.Proxies.SAPContext(_objConnector.SapConnectionObj);

            try
            {
                DalbeTia.Proxies.SAPContext.INTERFACETable1 INTERFACE = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.INTERFACETable1>(_objConnector.SapConnectionObj.IsUnicode);
                DalbeTia.Proxies.SAPContext.RETURN_TABTable RETURN_TAB = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.RETURN_TABTable>(_objConnector.SapConnectionObj.IsUnicode);

                // For table "MARA" and field "MATNR" the token is "MARA-MATNR". It is sent as the
                // field reference and then used to filter the returned rows.
                string tblToken = pstrTableOrStructure + "-" + pstrFieldName;

                RFC.RHF4_RFC_FIELD_VALUE_REQUEST(string.Empty,
                                                 string.Empty,
                                                 string.Empty,
                                                 string.Empty,
                                                 string.Empty,
                                                 string.Empty,
                                                 pstrScreenNumber,
                                                 pstrScreenName,
                                                 tblToken,
                                                 pstrFieldName,
                                                 "X",
                                                 string.Empty,
                                                 string.Empty,
                                                 string.Empty,
                                                 0,
                                                 string.Empty,
                                                 pstrTableOrStructure,
                                                 string.Empty,
                                                 INTERFACE,
                                                 RETURN_TAB);

                // Lets pending window messages run after the blocking RFC call before the results
                // are read.
                Application.DoEvents();
                if (RETURN_TAB.RowCount > 0)
                {
                    for (int i = 0; i < RETURN_TAB.RowCount; i++)
                    {
                        // The comparison ignores case, so a returned "mara-matnr" still matches
                        // "MARA-MATNR". Rows for other fields are dropped.
                        if (RETURN_TAB.Rows[i].RETFIELD.Equals(tblToken, StringComparison.InvariantCultureIgnoreCase))
                            arrValue.Add(RETURN_TAB.Rows[i].FIELDVAL);
                    }
                }
            }
            finally
            {
                CloseConnection(!pblnSustainLogon);
            }

            objLog.Debug("Getting F4 help of field : Success");

            return arrValue;
        }

        /// <summary>
        /// Logs on without any SAP GUI. A linked script is tried first, then the existing connector
        /// if a logon already succeeded. If neither applies or opening fails, the interactive
        /// provider runs. Returns Connected only when the resulting connection answers a ping.
        /// </summary>
        public F4HelpSapConnectionStatus SapLogon(Form pobjParentForm, string pstrSapLogonIniFileName, string pstrDefLogonLanguage, string pstrLinkedScript, string pstrSSOConfigPath)
        {
            objLog.Debug("Getting SAP connection status for F4 Help Sap Logon");

            F4HelpSapConnectionStatus sapConStatus = F4HelpSapConnectionStatus.Disconnected;
            bool isLogonThroughLinkedScriptCompleted = false;
            ALFManager alfMng = null;

            if (pstrLinkedScript != string.Empty)
            {
                alfMng = new ALFManager();
                alfMng.GetLogonFieldsFromALF(pstrLinkedScript);

                // The script's connector replaces the field, so every later method in this class
                // uses the connection described by the script.
                _objConnector = alfMng.SapConnector;

                _objConnector.AdvanceProperties.LaunchGui = LaunchGui.No;
                isLogonThroughLinkedScriptCompleted = true;
            }

            Talberen.Common.SapLogonPad.LogonParametersAppOptions logonParameters = new Talberen.Common.SapLogonPad.LogonParametersAppOptions();

            logonParameters.RememberLastPassword = false;
            logonParameters.DefaultLogonLanguage = pstrDefLogonLanguage;
            logonParameters.LaunchGui = LaunchGui.No;
            logonParameters.SapLogonIniFileName = pstrSapLogonIniFileName;
            logonParameters.SncLibFileName = pstrSSOConfigPath;
            logonParameters.CentralSapCredentialsRepository = Connection.Instance.SapCredentialsRepositoryInstance;

            // Even without a linked script, an existing connection is reopened silently when the
            // first logon already happened.
            if (!SAPUtility.FirstLogon && _objConnector != null && _objConnector.SapConnectionObj != null)
            {
                isLogonThroughLinkedScriptCompleted = true;
                _objConnector.AdvanceProperties.LaunchGui = LaunchGui.No;
            }

            if (isLogonThroughLinkedScriptCompleted)
            {
                if (String.IsNullOrEmpty(_objConnector.Language))
                {
                    _objConnector.Language = pstrDefLogonLanguage;
                }
                try
                {
                    _objConnector.OpenConnection();
                }
                catch (Exception ex)
                {
                    // On a failed open the error is shown, and the flag is reset so the provider
                    // below still gets a chance to log on.
                    MessageBox.Show(DalbeTia.ResourceFiles.MyResource.IDS_ErrConnectSAPalf + Environment.NewLine + Environment.NewLine + ex.Message, DalbeTia.ResourceFiles.MyResource.IDC_SAPLogon, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    isLogonThroughLinkedScriptCompleted = false;
                }
            }

            if (!isLogonThroughLinkedScriptCompleted)
            {
                ConnectionProvider.GetConnection(ref _objConnector, logonParameters, true, pobjParentForm);
            }

            if (_objConnector != null && _objConnector.SapConnectionObj != null)
            {
                if (useDefaultEncoding)
                    _objConnector.SapConnectionObj.SetEncoding(Encoding.Default);

                if (_objConnector.SapConnectionObj.Ping())
                {
                    sapConStatus = F4HelpSapConnectionStatus.Connected;
                    // Clearing FirstLogon lets the next call of either SapLogon overload reuse
                    // this connector.
                    SAPUtility.FirstLogon = false;
                }
            }

            objLog.Debug("SAP connection status for F4 Help Sap Logon: " + sapConStatus.ToString());

            return sapConStatus;
        }

        /// <summary>
        /// Fetches the interface of CAT_TCD_CAL without executing it and reports whether its export
        /// parameters include CNTSVARS, matched case-insensitively. Errors from CreateFunction
        /// propagate to the caller.
        /// </summary>
        public Boolean CheckForSvarsElement()
        {
            RFCFunction ObjFunc = null;
            bool isFieldAvailable = false;
            try
            {
                ObjFunc = _objConnector.SapConnectionObj.CreateFunction("CAT_TCD_CAL");
                foreach (RFCParameter objRFCParameter in ObjFunc.Exports)
                {
                    if (objRFCParameter.Name.Equals("CNTSVARS", StringComparison.InvariantCultureIgnoreCase))
                    {
                        isFieldAvailable = true;
                        break;
                    }
                }
            }
            finally
            {
                ObjFunc = null;
            }
            return isFieldAvailable;
        }

        /// <summary>
        /// Uses its own new connector, not the field, and logs on with no GUI and no parent form.
        /// The connection is closed and the connector is serialized by ALFManager into an encrypted
        /// string. Returns an empty string when no connector results.
        /// </summary>
        public String GetConnectionStringForWebService(string pstrDefaultLang, bool blnRememberPassword, string pstrIniFileName, string pstrSSOConfigPath)
        {
            String strConnectionString = string.Empty;

            SapConnector objSapConnector = new SapConnectorIni();
            ConnectionProvider.GetConnection(ref objSapConnector, new LogonParametersAppOptions()
                                                                     {
                                                                         DefaultLogonLanguage = pstrDefaultLang,
                                                                         LaunchGui = LaunchGui.No,
                                                                         RememberLastPassword = blnRememberPassword,
                                                                         SapLogonIniFileName = pstrIniFileName,
                                                                         SncLibFileName = pstrSSOConfigPath,
                                                                         CentralSapCredentialsRepository = Connection.Instance.SapCredentialsRepositoryInstance
                                                                     }, false, null);
            
            if (objSapConnector != null)
            {
                objSapConnector.CloseConnection(false);
                ALFManager alfManager = new ALFManager();
                alfManager.SapConnector = objSapConnector;
                strConnectionString = alfManager.GetEncryptedSaveStringV8();
            }

            return strConnectionString;
        }

        //Getting field length 

        public int GetFieldLength(string strFieldname)
        {
            // Splits the name at the first '-', so "MARA-MATNR" becomes table "MARA" and field
            // "MATNR", and calls RFC_GET_STRUCTURE_DEFINITION through the transaction proxy. That
            // proxy requires Transaction to be set. Any failure, including a name without '-'
            // (Substring with length -1), is logged and returns -1.
            objLog.Info("GetFieldLength method called with parameter 'strFieldname ' =" + strFieldname);
            int resp = -1;
            int fieldlength;
            DalbeTia.Proxies.SAPContext.FIELDSTable1 FIELDS1 = null;



            try
            {

                string strTblstrc = strFieldname.Substring(0, strFieldname.IndexOf("-"));
                string tfieldname = strFieldname.Substring(strFieldname.IndexOf("-") + 1); //getting the fieldname

                FIELDS1 = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.FIELDSTable1>(_objConnector.SapConnectionObj.IsUnicode);

                resp = Transaction.Proxy.RFC_GET_STRUCTURE_DEFINITION(FIELDS1, out fieldlength, strTblstrc, string.Empty, null, tfieldname);
            }

            catch (Exception ex)
            {

                objLog.Warn("Exception occured @GetFieldLength(string strFieldname) = " + ex.Message + ex.StackTrace);
            }
            finally
            {
                FIELDS1 = null;
            }
            objLog.Info("GetFieldLength method executed successfully");
            return resp;
        }

        //F4 help values for WFM
        /// <summary>
        /// Get F4 help values for the specifed field
        /// </summary>
        /// <param name="pstrFieldName">Field Name</param>
        /// <param name="pstrSearchName">Input string</param>
        /// <param name="pintNoOfRecords">Number of maximum records return</param>
        /// <returns>key value-pair collection</returns>
        public Dictionary<string, string> GetF4Help(string pstrFieldName, string pstrSearchName, int pintNoOfRecords)
        {
            objLog.Debug("Getting F4 help of field");
            Dictionary<String, String> dicValue = new Dictionary<string, string>();

            // The WFM value-help function must exist on the system; otherwise an exception with a
            // resource message is thrown before any table is created.
            if (!SAPUtility.SetAvailableF4WFM(_objConnector.SapConnectionObj))
            {
                throw new Exception(ResourceFiles.MyResource.IDM_WFM_F4Help);
            }

            DalbeTia.Proxies.SAPContext RFC = new DalbeTia.Proxies.SAPContext(_objConnector.SapConnectionObj);

            DalbeTia.Proxies.SAPContext.ET_FIELDSTable ET_FIELDS = null;
            DalbeTia.Proxies.SAPContext.ET_VALUES_TEXTSTable ET_VALUES_TEXT = null;
            DalbeTia.Proxies.SAPContext.ET_MESSAGE_LINESTable ET_MESSAGE_LINES = null;
            DalbeTia.Proxies.SAPContext.ET_MESSAGE_STRUCTTable ET_MESSAGE_STRUCT = null;

            try
            {
                // Normalizes screen-control style names to TABLE-FIELD and throws when the name
                // has no '-'.
                pstrFieldName = GetTableAndFieldName(pstrFieldName);


                ET_FIELDS = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.ET_FIELDSTable>(_objConnector.SapConnectionObj.IsUnicode);
                ET_MESSAGE_LINES = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.ET_MESSAGE_LINESTable>(_objConnector.SapConnectionObj.IsUnicode);
                ET_MESSAGE_STRUCT = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.ET_MESSAGE_STRUCTTable>(_objConnector.SapConnectionObj.IsUnicode);
                ET_VALUES_TEXT = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.ET_VALUES_TEXTSTable>(_objConnector.SapConnectionObj.IsUnicode);

                int R3ReturnValue;
                // Wildcard rules: a blank search becomes "" with wildcard TRUE. One leading and
                // one trailing '*' are stripped and set TRUE, so "*ABC*" becomes "ABC" and "**A"
                // becomes "*A". "AB" stays as is with FALSE.
                string strWildCard = "FALSE";
                if (String.IsNullOrEmpty(pstrSearchName.Trim()))
                {
                    pstrSearchName = pstrSearchName.Trim();
                    strWildCard = "TRUE";
                }
                else
                {
                    if (pstrSearchName.StartsWith("*"))
                    {
                        pstrSearchName = pstrSearchName.Substring(1);
                        strWildCard = "TRUE";
                    }
                    if ((pstrSearchName.EndsWith("*")))
                    {
                        pstrSearchName = pstrSearchName.Substring(0, pstrSearchName.Length - 1);
                        strWildCard = "TRUE";
                    }
                }
                RFC._WINSHTLQ_TRN_TX_F4_106(out R3ReturnValue, string.Empty, pstrFieldName, strWildCard, pstrSearchName, ET_FIELDS, ET_MESSAGE_LINES, ET_MESSAGE_STRUCT, ET_VALUES_TEXT);

                Application.DoEvents();
                if (ET_VALUES_TEXT.RowCount > 0)
                {
                    // A limit of 0 or less returns every row; otherwise the smaller of limit and
                    // row count is used. For example, 50 rows with limit 10 read 10 rows, and with
                    // limit 0 they read 50.
                    if (pintNoOfRecords <= 0) pintNoOfRecords = ET_VALUES_TEXT.RowCount;
                    else
                        pintNoOfRecords = ET_VALUES_TEXT.RowCount > pintNoOfRecords ? pintNoOfRecords : ET_VALUES_TEXT.RowCount;

                    for (int i = 0; i < pintNoOfRecords; i++)
                    {
                        // Duplicate keys keep the first text, so the dictionary can hold fewer
                        // entries than rows read.
                        if (!dicValue.ContainsKey(ET_VALUES_TEXT.Rows[i].VALUE1))
                        {
                            dicValue.Add(ET_VALUES_TEXT.Rows[i].VALUE1, ET_VALUES_TEXT.Rows[i].TEXT1);
                        }
                    }
                }
            }
            finally
            {
                ET_FIELDS = null;
                ET_VALUES_TEXT = null;
                ET_MESSAGE_LINES = null;
                ET_MESSAGE_STRUCT = null;
            }

            objLog.Debug("Getting F4 help of field : Success");

            return dicValue;
        }

        /// <summary>
        /// Reduces a control-style name to TABLE-FIELD. "txtMARA-MATNR.text" gives "MARA-MATNR",
        /// "cmbT001-BUKRS.key" gives "T001-BUKRS", and "VBAP-POSNR(3)" gives "VBAP-POSNR". Only the
        /// first two '-' parts are kept, so "A-B-C" gives "A-B". The ".text" and ".key" checks are
        /// case-sensitive.
        /// </summary>
        private string GetTableAndFieldName(string pstrTableFieldName)
        {
            objLog.Debug("Getting field Detail(Table Name and Field Name), Screen Details(Name and Number)");

            string strTableName = string.Empty;
            string strFieldName = string.Empty;

            if ((pstrTableFieldName.IndexOf('-') == -1))
            {
                throw new Exception(ResourceFiles.MyResource.IDM_F4_NoHelpAvail);
            }
            strTableName = pstrTableFieldName.Split('-')[0];
            strFieldName = pstrTableFieldName.Split('-')[1];

            //Identify only text or key if fieldname has .text or .key
            if ((strFieldName.IndexOf(".text") > -1))
            {
                // Drops everything up to and including the first "txt" in the table part, taken
                // only when the field ends in ".text".
                strTableName = strTableName.Substring(strTableName.IndexOf("txt") + 3);
                strFieldName = strFieldName.Substring(0, strFieldName.IndexOf(".text"));
            }
            else if ((strFieldName.IndexOf(".key") > -1))
            {
                strTableName = strTableName.Substring(strTableName.IndexOf("cmb") + 3);
                strFieldName = strFieldName.Substring(0, strFieldName.IndexOf(".key"));
            }

            //Identify only text or key if fieldname has () 
            if ((strFieldName.IndexOf("(") > -1))
            {
                // A '(' suffix is cut first and then a '[' suffix, so "F[1](2)" becomes "F[1]" and
                // then "F".
                strFieldName = strFieldName.Substring(0, strFieldName.IndexOf("("));
            }
            //Identify only text or key if fieldname has [] 
            if ((strFieldName.IndexOf("[") > -1))
            {
                strFieldName = strFieldName.Substring(0, strFieldName.IndexOf("["));
            }

            objLog.Debug("Getting field Detail(Table Name and Field Name), Screen Details(Name and Number) : success");

            return strTableName + "-" + strFieldName;
        }

        /// <summary>
        /// ResetLogon stops the timer, so each StartTimer yields at most one tick. After the tick,
        /// the next logon goes through the provider, and the status icon is refreshed if a
        /// connector exists.
        /// </summary>
        private void ObjTimer_Tick(object sender, EventArgs e)
        {
            objLog.Debug("Changing status icon");

            ResetLogon();
            //if the initial call fails, the object won't be created.
            //this if statement ensures that if the object does exist, we will call the shared 
            //gui status changing function.
            if (_objConnector != null)
                _objConnector.ChangeStatusIcon();

            objLog.Debug("Changing status icon : Success");
        }

        /// <summary>
        /// Get encoding type from config file - UseDefaultEncoding
        /// </summary>
        private bool SetEncoding()
        {
            ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
            // Settings come from a fixed config file beside the executing assembly, not from the
            // running application's own config.
            string exeAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\TxShuttle.exe.config";
            configFileMap.ExeConfigFilename = exeAssemblyPath;
            Configuration configFile = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            bool encoding = false;
            if (configFile != null)
            {
                if (configFile.AppSettings != null)
                {
                    if (configFile.AppSettings.Settings.Count > 0)
                    {
                        if (configFile.AppSettings.Settings["UseDefaultEncoding"] != null)
                        {
                            // bool.TryParse accepts "true" or "false" in any letter case; any
                            // other value leaves the flag false, as does a missing key.
                            bool.TryParse(configFile.AppSettings.Settings["UseDefaultEncoding"].Value.ToString(), out encoding);
                        }
                    }
                }
            }
            return encoding;
        }
    }
}
