/*
 * Records one SAP transaction and turns the recording into commands appended to a caller-supplied
 * command set. SapLogon logs on with application-option defaults. StartRecord then copies the
 * options, runs the RFC, transaction and (for some app types) WAM authorization checks, and
 * records. It records either through a locally created transaction object or, for WAM mode in a
 * non-32-bit assembly, through a named-pipe service invoked on a delegate. If the error number is
 * zero and enough rows came back, the text, mapper and control writers append commands in that
 * order, followed by an average-time command. The error number, enabled-field count and recording
 * options are state shared across these steps, and the finally block always releases the
 * authorization object, the service channel and the transaction.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using Talberen.Common.SapConnectorApi.AutoLogon;
using DalbeTia;
using DalbeTia.Common;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using Talberen.Common.SapConnectorApi;
using Talberen.GuiScriptingInterface;
using System.Windows.Forms;
using System.Data;
using log4net;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Passes itself as the callback object of the service's InstanceContext; every callback member
    /// below has an empty body, so notifications from the service process are accepted and ignored.
    /// </summary>
    internal sealed class Recorder : IGuiScriptingRunstatusCallback
    {
        #region "Declaration"
        /// <summary>
        /// Evaluated once per instance; StartRecord uses it to choose between the local transaction
        /// path and the 64-bit service path for WAM recordings.
        /// </summary>
        private AssemblyType _enuAssemblyType = ShuttleEngine.UtilityFiles.UtilityFunctions.GetAssemblyType();
        /// <summary>
        /// Held by reference from the caller, so the commands the writers append here are what the
        /// caller sees after StartRecord returns.
        /// </summary>
        private ShuttleCmdSet mobjCommandSet;
        private SapSystem mobjSapSystem;
        /// <summary>
        /// Error number of the last recording or description read; StartRecord writes commands only
        /// when it is zero. It is reset to zero by SapLogon, StartRecord and
        /// ReadDescriptionsAfterRecording.
        /// </summary>
        private long mlngErrNum;
        /// <summary>
        /// Formatted message for a failed RFC authorization check; ReadDescriptionsAfterRecording
        /// clears it.
        /// </summary>
        private string mstrRecordMessage;
        private ShuttleRule mobjShuttleRule;
        /// <summary>
        /// Counts screen commands plus editable field commands written by the mapper writer;
        /// StartRecord passes the total to AvgRecordTime.
        /// </summary>
        private int mintEnabledFields;
        /// <summary>
        /// Created in the constructor with only LicSecure set; SetRecordingOptions fills the rest
        /// at the start of each StartRecord.
        /// </summary>
        private RecordingOptions mobjRecordingOption;

        /// <summary>
        /// Both stay null on the local recording path; a non-null proxy is what makes
        /// CloseGuiScriptingRecordChannel contact the service.
        /// </summary>
        private InstanceContext objGuiCallbackContext;
        private GuiScripting64bitClient objGui64bitClientProxy;

        private static readonly ILog objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Matches GuiScriptingRecordService64bit so StartRecord can run it with
        /// BeginInvoke/EndInvoke and receive the recording start time.
        /// </summary>
        private delegate DateTime GuiScriptingRecordCall(string tcode, string AppGuid);
        #endregion
        #region "Constructor"
        /// <summary>
        /// Only stores the references and the license flag; nothing touches SAP here, and the
        /// remaining options are loaded later by SetRecordingOptions.
        /// </summary>
        internal Recorder(ref ShuttleCmdSet pobjCmdSet, ShuttleRule pobjShuttleRule, ref SapSystem pobjSapSystem, bool pblnLicSecure)
        {
            objLog.Debug("Intializing Local Command set and sap system objects");
            mobjCommandSet = pobjCmdSet;
            mobjShuttleRule = pobjShuttleRule;
            mobjSapSystem = pobjSapSystem;
            mobjRecordingOption = new RecordingOptions();
            mobjRecordingOption.LicSecure = pblnLicSecure;
            objLog.Debug("Intializing Local Command set and sap system objects : Success");
        }
        #endregion
        #region "Recording"
        /// <summary>
        /// Records the transaction through the 64 bit GUI scripting service.
        /// </summary>
        /// <param name="pstrTranasactionCode">Transaction code.</param>
        /// <param name="strAppGuid">Application guid.</param>
        private DateTime GuiScriptingRecordService64bit(string pstrTranasactionCode, string strAppGuid)
        {
            // Start time of the service recording, returned to StartRecord to compute the elapsed
            // recording time.
            DateTime objStartTime;

            bool conn = false;
            //Start Named pipe server for Lic process
            GuiScriptingChannel.StartguiScriptingServer();
            // Builds an encrypted connection string from the current connector and sends it in
            // RecordingParameters, so the service process can connect with the same logon.
            ALFManager objALF = new ALFManager();
            objALF.SapConnector = mobjSapSystem.Connector;
            string strConnstring = objALF.GetEncryptedSaveStringV8();
            // Cleared before connecting so a failed attempt leaves no proxy from an earlier call
            // behind.
            this.objGuiCallbackContext = null;
            this.objGui64bitClientProxy = null;
            // Retries until Ping returns. Each EndpointNotFoundException is logged and followed by
            // a one-second sleep; any other exception leaves the method and reaches StartRecord
            // through EndInvoke.
            while (!conn)
            {
                try
                {
                    // A new callback context and proxy are built on every attempt, and each
                    // references this instance as the callback target.
                    this.objGuiCallbackContext = new InstanceContext(this);
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();
                    // Timeouts of one to two days keep the pipe from timing out while the user
                    // records interactively.
                    binding.SendTimeout = TimeSpan.FromDays(1);
                    binding.ReceiveTimeout = TimeSpan.FromDays(2);
                    binding.CloseTimeout = TimeSpan.FromDays(1);
                    binding.OpenTimeout = TimeSpan.FromDays(2);
                    this.objGui64bitClientProxy = new GuiScripting64bitClient(this.objGuiCallbackContext, binding, new EndpointAddress("net.pipe://localhost/GuiScripting64bitService"));
                    // Ping proves the endpoint is listening; conn becomes true only after it
                    // returns.
                    this.objGui64bitClientProxy.Ping();
                    conn = true;
                }
                catch (EndpointNotFoundException epx)
                {
                    objLog.Error(epx.Message);
                    System.Threading.Thread.Sleep(1000);
                }
            }

            // Record blocks until the user finishes, so the operation timeout is raised to five
            // days.
            this.objGui64bitClientProxy.InnerChannel.OperationTimeout = System.TimeSpan.FromDays(5);
            RecordingParameters recParams = new RecordingParameters();
            recParams.Connstring = strConnstring;
            // Sends the current UI culture name (for example "de-DE") so the service works in the
            // same locale as this process.
            recParams.StrLocale = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            recParams.StrTcode = pstrTranasactionCode;

            // Taken just before Record, so connection retries are excluded from the measured
            // recording time.
            objStartTime = DateTime.Now;
            RecordingResult vk = this.objGui64bitClientProxy.Record(recParams, strAppGuid);

            // A fresh transaction object receives the service results. The code after the
            // recording then reads BdcDataDescTable and ErrDesc from it exactly as on the local
            // path.
            mobjSapSystem.Transaction = new DalbeTia.SapTransaction.SapGuiTransaction(mobjSapSystem.Connector);
            // The service's result code becomes mlngErrNum; StartRecord treats any nonzero value
            // as a failed recording.
            mlngErrNum = vk.Result;
            mobjSapSystem.Transaction.Data.BdcDataDescTable = vk.RecordTable;
            mobjSapSystem.Transaction.ErrDesc = new ErrorDescription();
            // Copies the service's error number and short text into ErrDesc, which StartRecord
            // uses to build its error message.
            mobjSapSystem.Transaction.ErrDesc.WriteError(vk.ErrNum, vk.ShortErrDesc);
            return objStartTime;
        }

        /// <summary>
        /// Logs on to SAP for a later StartRecord call and stores the transaction code in the
        /// recording options. Any failure is rethrown as a ShuttleFileException combining the
        /// logon-failed text with the inner message, and the original exception is kept as the
        /// inner exception.
        /// </summary>
        internal void SapLogon(Form pobjParentForm, string pstrTransactionCode)
        {
            mlngErrNum = 0;
            objLog.Debug("Logging to SAP");
            try
            {
                bool blnMSOption = false;
                // The remember-last-password default applies only when LicSecure is false; with
                // LicSecure set, the option passed to logon stays false.
                if (!mobjRecordingOption.LicSecure)
                {
                    blnMSOption = ApplicationOptions.Instance.SapDefaults.RemLastPassword;
                }

                mobjRecordingOption.TxnName = pstrTransactionCode;

                objLog.Debug("Setting parameters like Default Language, Inifile name, Trace Directory etc");
                mobjRecordingOption.DefaultLogonLanguage = ApplicationOptions.Instance.SapDefaults.DefLogonLanguage;

                // The logon always launches the GUI in the foreground.
                LaunchGui pobjLaunchGui = LaunchGui.InForeground;

                // The logon ini file and trace folder come from application options and are set on
                // the system object before logon.
                mobjSapSystem.SapLogonIniFileName = ApplicationOptions.Instance.SapDefaults.File_SapLogonIni;
                mobjSapSystem.TraceDir = ApplicationOptions.Instance.PathDefaults.Folder_Log;
                objLog.Debug("Calling Sap Logon method");
                // Passes the parent form, password option, default language, transaction code,
                // launch mode, two fixed flags and the SSO config file from application options.
                mobjSapSystem.SapLogon(pobjParentForm, blnMSOption, mobjRecordingOption.DefaultLogonLanguage, mobjRecordingOption.TxnName, pobjLaunchGui, false, true, ApplicationOptions.Instance.SapDefaults.File_SSOConfig);
                objLog.Debug("Calling Sap Logon method : Success");
            }
            catch (Exception ex)
            {
                objLog.Error("Shuttle File Exception found", ex);
                throw new ShuttleFileException(ShuttleResource.IDM_LogonFailed + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, ex.Message), ex);
            }
        }

        /// <summary>
        /// Records pstrTranasactionCode in the given mode (a TransactionMode value cast to short)
        /// and appends the resulting commands to the command set. Every failure, including
        /// authorization refusals, leaves as a ShuttleFileException, and the finally block always
        /// closes the connection and sets the transaction to null.
        /// </summary>
        internal void StartRecord(string pstrTranasactionCode, short pshtRecordingMode, Form pobjParentForm)
        {
            objLog.Debug("Start Recording");
            DateTime mdtStartTimeForRecord, mdtEndTimeForRecord;
            // Declared outside the try so the finally block can dispose it even when a check
            // throws.
            DalbeTia.Common.SapAuthorizations remSapAuthorization = null;
            // Stays empty on the local path; the 64-bit path sets it to a new GUID that the
            // finally block uses to close the service channel.
            string strAppGuid = string.Empty;
            mlngErrNum = 0;
            try
            {
                // Runs first because every check below reads TxnName and TxnMode from the options
                // it fills.
                SetRecordingOptions(pstrTranasactionCode, pshtRecordingMode);
                remSapAuthorization = new DalbeTia.Common.SapAuthorizations(mobjSapSystem.Connector.SapConnectionObj);
                objLog.Debug("Authorization Checked for SAP server");

                //Shuttle Authorization Check
                short intRetcode = 0;
                string rfcABAP4AuthorizationStr = string.Empty;
                bool wfmFF = false;
                // In WAM mode with the fire-fighter option on, the RFC authorization check is
                // skipped, so intRetcode stays 0 and the message string stays empty.
                if (pshtRecordingMode == (short)TransactionMode.WAM)
                {
                    if (ApplicationOptions.Instance.SapDefaults.UseFireFighter)
                    {
                        wfmFF = true;
                    }
                }
                if (!wfmFF)
                {
                    // Return code 7 produces the invalid-transaction message; any other nonzero
                    // code produces the not-authorized message. Both throw, and the general catch
                    // below rewraps them.
                    intRetcode = remSapAuthorization.CheckRfcABAP4Authorization(mobjRecordingOption.TxnName);
                    if (intRetcode != 0)
                    {
                        if (intRetcode == 7)
                        {
                            mstrRecordMessage = String.Format(ShuttleResource.IDM_Invalid_Transaction, mobjRecordingOption.TxnName);
                            rfcABAP4AuthorizationStr = ShuttleResource.IDM_Invalid_Transaction;
                            throw new ShuttleFileException(mstrRecordMessage);
                        }
                        else
                        {
                            mstrRecordMessage = String.Format(ShuttleResource.IDM_NotAuthtoRecord, mobjRecordingOption.TxnName);
                            rfcABAP4AuthorizationStr = ShuttleResource.IDM_NotAuthtoRecord;
                            throw new ShuttleFileException(mstrRecordMessage);
                        }
                    }
                }

                objLog.Debug("Checking Authorization at Transaction Level");
                // A second, transaction-level authorization check runs in every mode, including
                // when the RFC check was skipped.
                if (!remSapAuthorization.CheckTxnAuthorization(mobjRecordingOption.TxnName))
                {
                    objLog.Debug("Not Authorized at Transaction Level");
                    throw new ShuttleFileException(String.Format(ShuttleResource.IDM_NotAuthForTxn, mobjRecordingOption.TxnName));
                }

                // The WAM authorization check runs only for these two app types; an empty returned
                // message means allowed, and any other message is thrown as it stands.
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ShuttleAccess
                    || ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
                {
                    //Connect WAM Authorization Check
                    string strSapWamAuthorizationMsg = SapFunctions.WAMAccessAuthorization(mobjSapSystem, mobjRecordingOption.TxnName, "Record");

                    if (strSapWamAuthorizationMsg.Length > 0)
                    {
                        objLog.Debug("Doesn't have WAM authorization");
                        throw new ShuttleFileException(strSapWamAuthorizationMsg);
                    }
                }

                // The local transaction object is used for a 32-bit assembly or for any non-WAM
                // mode. Only WAM mode in a non-32-bit assembly goes to the service; for example, a
                // 64-bit build recording in SAPGui mode still takes this branch.
                if (_enuAssemblyType == AssemblyType._32_Bit || pshtRecordingMode != (short)TransactionMode.WAM)
                {
                    DalbeTia.SapTransaction.TransactionFactory mobjTxnfactory = new DalbeTia.SapTransaction.TransactionFactory();
                    // The ABAP4-call option is read only in WAM mode and is false for every other
                    // mode.
                    bool usingABAP4CallForGuiScripting = false;
                    if (pshtRecordingMode == (short)TransactionMode.WAM)
                    {
                        usingABAP4CallForGuiScripting = ApplicationOptions.Instance.SapDefaults.UseAbap4CallforGuiScripting;
                    }
                    // The transaction code is uppercased with the invariant culture, so "va01" is
                    // recorded as "VA01".
                    mobjSapSystem.Transaction = mobjTxnfactory.InitTransactionObject(mobjSapSystem.Connector, (DalbeTia.Common.TransactionModes)mobjRecordingOption.TxnMode, mobjRecordingOption.TxnName.ToUpperInvariant(), ApplicationOptions.Instance.SapDefaults.UseFireFighter, pobjParentForm, usingABAP4CallForGuiScripting);
                    // The WFM mode comes from the rule for this transaction;
                    // WriteTextCommandsToCommandSet later reads it to choose the run-mode variant
                    // for WAMGuiScripting.
                    mobjSapSystem.Transaction.Options.WFMmode = mobjShuttleRule.WfmRecordingMode(pstrTranasactionCode);
                    mobjSapSystem.Transaction.Options.SapTrace = ApplicationOptions.Instance.TraceDefaults.SapTraceOn;

                    mobjTxnfactory = null;
                    objLog.Debug("Creation and Initialization of Transaction object : Success");


                    // Copies the RFC check result into ErrDesc; any nonzero code has already
                    // thrown, so at this point it is 0 with an empty string.
                    mobjSapSystem.Transaction.ErrDesc.WriteError(intRetcode, rfcABAP4AuthorizationStr);
                    mobjSapSystem.Transaction.TransactionCode = mobjRecordingOption.TxnName.ToUpperInvariant();
                    mobjSapSystem.Transaction.Options.AuthorityCheck = true;
                    mobjSapSystem.Transaction.Options.ProcessingMode = DalbeTia.Common.TransactionProcessingModes.ProcessingModeAll;

                    objLog.Debug("Setting Update mode as A/Synchronous as per Sap update mode");
                    // Maps the update-mode character: 'S' gives synchronous debug, 'A' gives
                    // asynchronous, and any other value gives synchronous.
                    mobjSapSystem.Transaction.Options.UpdateMode = (mobjRecordingOption.SAPUpdateMode == 'S' ? DalbeTia.Common.TransactionUpdateModes.UpdateModeSynchronousDebug : (mobjRecordingOption.SAPUpdateMode == 'A' ? DalbeTia.Common.TransactionUpdateModes.UpdateModeAsynchronous : DalbeTia.Common.TransactionUpdateModes.UpdateModeSynchronous));

                    objLog.Debug("Setting Catt mode as with/out individual screen control");
                    // Maps the read-mode character: 'N' gives no display, 'A' gives manual
                    // display, and any other value gives visible display.
                    mobjSapSystem.Transaction.Options.CattMode = mobjRecordingOption.SAPReadMode == 'N' ? DalbeTia.Common.TransactionCattModes.CattModeNoDisplay : (mobjRecordingOption.SAPReadMode == 'A' ? DalbeTia.Common.TransactionCattModes.CattModeDisplayManual : DalbeTia.Common.TransactionCattModes.CattModeDisplayVisible);
                    mobjSapSystem.Transaction.Options.UseDefaultWindowSize = mobjRecordingOption.UseDefaultWindowSize;
                    // Both flags default to "X" and become a single space unless the option equals
                    // "X" ignoring case; for example, "x" keeps "X" and an empty option gives " ".
                    mobjSapSystem.Transaction.Options.SapDefSize = "X";
                    mobjSapSystem.Transaction.Options.SapNoBiend = "X";
                    if (!ApplicationOptions.Instance.SapDefaults.SapDefSize.Equals("X", StringComparison.InvariantCultureIgnoreCase))
                    {
                        mobjSapSystem.Transaction.Options.SapDefSize = " ";
                    }
                    if (!ApplicationOptions.Instance.SapDefaults.SapNoBiend.Equals("X", StringComparison.InvariantCultureIgnoreCase))
                    {
                        mobjSapSystem.Transaction.Options.SapNoBiend = " ";
                    }

                    // Start time is taken just before Start(true), whose return value becomes the
                    // long error number checked after logoff.
                    mdtStartTimeForRecord = DateTime.Now;
                    objLog.Debug("Recording Starts");
                    mlngErrNum = Convert.ToInt64(mobjSapSystem.Transaction.Start(true));
                }
                else
                {
                    // A new GUID identifies this recording's channel to the service; the same
                    // string is passed to CloseGuiChanel in the finally block.
                    Guid guid = Guid.NewGuid();
                    strAppGuid = guid.ToString();

                    // Run 64 bit Application
                    GuiScriptingRecordCall objAccessCall = new GuiScriptingRecordCall(this.GuiScriptingRecordService64bit);

                    // BeginInvoke runs the service method on another thread and the loop polls
                    // until it completes. EndInvoke then returns the start time, or rethrows the
                    // method's exception so the catches below handle it.
                    IAsyncResult iftAR = objAccessCall.BeginInvoke(pstrTranasactionCode, strAppGuid, null, null);

                    // Wait for the asynchronous call to complete,
                    // then call EndInvoke to retrieve the results.
                    while (!iftAR.IsCompleted)
                    {
                    }
                    mdtStartTimeForRecord = objAccessCall.EndInvoke(iftAR);
                }

                // The connection closes before the results are read; the recorded tables stay on
                // the transaction object. The finally block closes it again.
                mobjSapSystem.CloseConnection(true);
                objLog.Debug("Logged off SAP");
                // End time is taken after logoff, so the elapsed value passed to AvgRecordTime
                // includes closing the connection.
                mdtEndTimeForRecord = DateTime.Now;
                if (mlngErrNum == 0) //When No Error
                {
                    objLog.Debug("There is no Error in Recording");
                    // WAM mode counts rows of the description table and needs more than 0. Other
                    // modes count BdcDataTable rows and need more than 4, so 4 rows throw the
                    // cancelled-or-error message and 5 rows proceed.
                    int intMinimumCount = 0;
                    mobjRecordingOption.RecordedRowCount = mobjSapSystem.Transaction.Data.BdcDataDescTable.Rows.Count;

                    if (mobjRecordingOption.TxnMode != (int)TransactionMode.WAM)
                    {
                        intMinimumCount = 4;
                        mobjRecordingOption.RecordedRowCount = mobjSapSystem.Transaction.Data.BdcDataTable.RowCount;
                    }

                    if (mobjRecordingOption.RecordedRowCount > intMinimumCount)
                    {
                        // Order matters: the mapper writer reads descriptions, decrements
                        // RecordedRowCount and computes mintEnabledFields, which AvgRecordTime
                        // uses afterwards.
                        WriteTextCommandsToCommandSet();
                        WriteMapperCommandsToCommandSet();
                        WriteControlCommandsToCommandSet();
                        objLog.Debug("Text,Mapper and control commands are written to commandset");
                        // Appended last, with the elapsed time and the enabled-field count from
                        // the mapper writer.
                        mobjCommandSet.AddCommand(new AvgRecordTime(mdtEndTimeForRecord - mdtStartTimeForRecord, mintEnabledFields));
                    }
                    else
                    {
                        throw new ShuttleFileException(ShuttleResource.IDM_RecCancelorErr);
                    }
                }
                else
                {
                    // A nonzero error number is reported with the error number and short text from
                    // ErrDesc.
                    throw new ShuttleFileException(ShuttleResource.IDM_ErrNo + mobjSapSystem.Transaction.ErrDesc.ErrNum + " - " + mobjSapSystem.Transaction.ErrDesc.ShortErrDesc);
                }
            }
            catch (System.ServiceModel.EndpointNotFoundException epx)
            {
                // The proxy is cleared so the finally block does not call CloseGuiChanel on a
                // service that could not be reached.
                this.objGui64bitClientProxy = null;
                objLog.Error("Exception found while recording from 64 bit GuiRecord service: " + epx);
                throw new ShuttleFileException(ShuttleResource.IDS_GuiScriptingError);
            }
            catch (FaultException<ShuttleException> fe)
            {
                // Faults from the service keep only their message; no inner exception is attached.
                objLog.Error("Exception found while recording from 64 bit GuiRecord service: " + fe);
                throw new ShuttleFileException(fe.Message);
            }
            catch (Exception ex)
            {
                // Every other exception, including the ShuttleFileExceptions thrown above, is
                // rewrapped in the IDM_ErrMsg format with the original kept as the inner
                // exception.
                objLog.Error("Exception found while recording: " + ex);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrMsg, ex.Message), ex);
            }
            finally
            {
                //To display WFM trace if available 
                if (ApplicationOptions.Instance.TraceDefaults.SapTraceOn && mobjRecordingOption.TxnMode == (int)TransactionMode.WAMGuiScripting && mobjSapSystem.Transaction != null)
                {
                    // The WFM trace is saved only when SAP tracing is on, the mode is
                    // WAMGuiScripting and a transaction exists, using that transaction's object
                    // GUID.
                    UtilityFunctions.SaveWFMTrace(SAPUtility.GetWFMTrace(mobjSapSystem.Connector.SapConnectionObj, "D", "T", mobjSapSystem.Transaction.Data.ObjGuid));
                }

                // Disposed whether or not the checks succeeded, then cleared.
                if (remSapAuthorization != null)
                {
                    remSapAuthorization.Dispose();
                    remSapAuthorization = null;
                }

                // Has no effect on the local path, where the proxy is null.
                this.CloseGuiScriptingRecordChannel(strAppGuid);

                mobjSapSystem.CloseConnection(true);
                // After StartRecord returns or throws, the system object never holds a
                // transaction.
                mobjSapSystem.Transaction = null;
            }
        }

        /// <summary>
        /// Tells the service to close the channel for this GUID. When the returned count is 0, the
        /// license pipe server is stopped too. Clearing the proxy makes a second call do nothing.
        /// </summary>
        private void CloseGuiScriptingRecordChannel(string strAppGuid)
        {
            if (objGui64bitClientProxy != null)
            {
                int intCount = objGui64bitClientProxy.CloseGuiChanel(strAppGuid);
                if (intCount == 0)
                {
                    GuiScriptingChannel.StopLicServer();
                }
                objGui64bitClientProxy = null;
            }
        }

        /// <summary>
        /// Status messages from the service are ignored.
        /// </summary>
        public void UpdateStatusMsg(ref UpdateStatusMessage message)
        {
        }

        /// <summary>
        /// Sets the recording options.
        /// </summary>
        /// <param name="pstrTranasactionCode">The PSTR tranasaction code.</param>
        /// <param name="pshtRecordingMode">The recording mode.</param>
        private void SetRecordingOptions(string pstrTranasactionCode, short pshtRecordingMode)
        {
            // Copies the mode and the defaults from application options into the recording
            // options; StartRecord and the writers read them only from here.
            objLog.Debug("Setting object value of Record");

            // The executing assembly's version becomes the first command the text writer appends.
            mobjRecordingOption.AppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            mobjRecordingOption.TxnMode = pshtRecordingMode;
            // The update and read mode characters are mapped to transaction options in
            // StartRecord.
            mobjRecordingOption.SAPUpdateMode = ApplicationOptions.Instance.SapDefaults.UpdateModeForRun;
            mobjRecordingOption.SAPReadMode = ApplicationOptions.Instance.SapDefaults.READModeForRun;
            mobjRecordingOption.UseDefaultWindowSize = ApplicationOptions.Instance.SapDefaults.DefScreenSizeForRecord;
            mobjRecordingOption.DefaultLogonLanguage = ApplicationOptions.Instance.SapDefaults.DefLogonLanguage;
            mobjRecordingOption.RowSource = ApplicationOptions.Instance.DataSourceDefaults.DefaultSheet;
            mobjRecordingOption.DefLogCol = ApplicationOptions.Instance.DataSourceDefaults.LogCol;

            objLog.Debug("Extracting Screen Descriptions settings");
            // The five extraction flags control the description pattern built in
            // ReadDescriptionsAfterRecording and which descriptions the mapper writer attaches.
            mobjRecordingOption.Extract_ScreenDesc = ApplicationOptions.Instance.SapDefaults.Extract_ScreenDesc;
            mobjRecordingOption.Extract_FieldDesc = ApplicationOptions.Instance.SapDefaults.Extract_FieldDesc;
            mobjRecordingOption.Extract_SkipDisabledDesc = ApplicationOptions.Instance.SapDefaults.Extract_SkipDisabledDesc;
            mobjRecordingOption.Extract_SkipReadOnlyDesc = ApplicationOptions.Instance.SapDefaults.Extract_SkipReadOnlyDesc;
            mobjRecordingOption.Extract_DisableReadOnly = ApplicationOptions.Instance.SapDefaults.Extract_DisableReadOnly;
        }

        /// <summary>
        /// Writes the text commands to command set.
        /// </summary>
        private void WriteTextCommandsToCommandSet()
        {
            // Appends the fixed header commands, launch and run-mode commands, and the transaction
            // name, ahead of the screen and field commands.
            objLog.Debug("Adding text commands to CommandSet");
            mobjCommandSet.AddCommand(new TxVersion(mobjRecordingOption.AppVersion));
            mobjCommandSet.AddCommand(new SaveDSonRun("0", false));
            mobjCommandSet.AddCommand(new DataSourceType(0));
            // Creates the Office structure on first use so the version test below always has an
            // object.
            if (ApplicationOptions.Instance.MsOfficeStructure == null)
            { ApplicationOptions.Instance.MsOfficeStructure = new MsOfficeStructure(TxApp.ApplicationEdition); }
            // Excel 2007 or later gets the default name "Untitled.xlsx"; older versions get
            // "Untitled.xls".
            if (ApplicationOptions.Instance.MsOfficeStructure.Version >= MsOfficeStructure.XLVersion.XL2007)
            {
                mobjCommandSet.AddCommand(new DatasourceNameCmd("Untitled.xlsx"));
            }
            else
            {
                mobjCommandSet.AddCommand(new DatasourceNameCmd("Untitled.xls"));
            }

            mobjCommandSet.AddCommand(new GSpreadSheetIDCmd(string.Empty));
            mobjCommandSet.AddCommand(new RowSourceCmd(mobjRecordingOption.RowSource));
            // New command sets start at spreadsheet row 2 and stop after row 10.
            mobjCommandSet.AddCommand(new StartRow(2));
            mobjCommandSet.AddCommand(new StopAfterRow(10));
            mobjCommandSet.AddCommand(new MappingPattern(0));
            mobjCommandSet.AddCommand(new MultipleSheetMapping(0));
            mobjCommandSet.AddCommand(new LogCol(""));
            mobjCommandSet.AddCommand(new WarningLogCol(""));
            mobjCommandSet.AddCommand(new ValidateLogCol(""));

            // Write LaunchGUI class only when recording is done using WFM mode
            if (mobjShuttleRule.LaunchGUI)
            {
                //Based on LaunchGUI WFM parameter sets LaunchGUI method
                mobjCommandSet.AddCommand(new LaunchGUI(mobjShuttleRule.LaunchGUI));
            }
            else
            {
                // When the rule does not request a GUI launch, only call-transaction mode still
                // gets LaunchGUI(true); other modes get no launch command here.
                if (mobjRecordingOption.TxnMode == (int)TransactionMode.CallTransaction)
                {
                    mobjCommandSet.AddCommand(new LaunchGUI(true));
                }
            }

            objLog.Debug("Getting Release Value of SAP");
            //Adding SAP System Release value for Batch Support
            int intVal = UtilityFunctions.GetVal(mobjSapSystem.Connector.SapRelease.Trim());
            mobjCommandSet.AddCommand(new SAPGuiRelease(mobjSapSystem.Connector.SapRelease.Trim()));
            if (intVal > 45.0)
            {
                // SAPGui gives RunMode(1) with ignore true, WAM gives RunMode(2), WAMGuiScripting
                // gives RunMode(4) with a variant, and any other mode gives RunMode(0).
                switch ((TransactionMode)mobjRecordingOption.TxnMode)
                {
                    case TransactionMode.SAPGui:
                        mobjCommandSet.AddCommand(new RunMode(1));
                        mobjCommandSet.AddCommand(new ReadFromSap_Ignore(true));
                        break;
                    case TransactionMode.WAM:
                        mobjCommandSet.AddCommand(new RunMode(2));
                        mobjCommandSet.AddCommand(new ReadFromSap_Ignore(false));
                        break;
                    case TransactionMode.WAMGuiScripting:
                        // For WAMGuiScripting, an empty WFM mode gives RunMode(4) plus a launch,
                        // "B" gives variant 0, "NB" gives variant 1, and any other text gives
                        // variant 2 plus a launch; the comparisons ignore case.
                        if (string.IsNullOrEmpty(mobjSapSystem.Transaction.Options.WFMmode))
                        {
                            mobjCommandSet.AddCommand(new RunMode(4));
                            mobjCommandSet.AddCommand(new LaunchGUI(true));
                        }
                        else
                        {
                            if (mobjSapSystem.Transaction.Options.WFMmode.Equals("B", StringComparison.InvariantCultureIgnoreCase))
                            {
                                mobjCommandSet.AddCommand(new RunMode(4, 0));
                            }
                            else if (mobjSapSystem.Transaction.Options.WFMmode.Equals("NB", StringComparison.InvariantCultureIgnoreCase))
                            {
                                mobjCommandSet.AddCommand(new RunMode(4, 1));
                            }
                            else
                            {
                                mobjCommandSet.AddCommand(new RunMode(4, 2));
                                mobjCommandSet.AddCommand(new LaunchGUI(true));
                            }
                        }
                        // The transaction GUID is written when its text form is not empty.
                        if (!string.IsNullOrEmpty(mobjSapSystem.Transaction.Data.ObjGuid.ToString()))
                        {
                            mobjCommandSet.AddCommand(new TxGuid(mobjSapSystem.Transaction.Data.ObjGuid));
                        }
                        mobjCommandSet.AddCommand(new ReadFromSap_Ignore(false));
                        break;
                    default:
                        mobjCommandSet.AddCommand(new RunMode(0));
                        mobjCommandSet.AddCommand(new ReadFromSap_Ignore(false));
                        break;
                }
            }
            else
            {
                mobjCommandSet.AddCommand(new RunMode(1));
                mobjCommandSet.AddCommand(new ReadFromSap_Ignore(false));
            }

            // A separator row and the trimmed transaction name close the header section.
            mobjCommandSet.AddCommand(new TextRow("'----------------------------------------------------------------------------"));
            mobjCommandSet.AddCommand(new SAPTxnName(mobjRecordingOption.TxnName.Trim().ToString()));
            objLog.Debug("Adding text commands to CommandSet : Success");

        }

        /// <summary>
        /// Writes the mapper commands to command set.
        /// </summary>
        private void WriteMapperCommandsToCommandSet()
        {
            // Walks the recorded description table and appends one screen command per screen-start
            // row and one field command per field row. It also counts screens and editable fields
            // into mintEnabledFields, starting from zero on each call.
            objLog.Debug("Adding mapper commands to CommandSet");
            mintEnabledFields = 0;
            ShuttleEngine.CommandManager.EnuMappingType enuMappingType;
            string strDesc;
            string arrFieldValuePair;
            bool blnIsEditable;
            string strFieldValue;
            string strScreenName;
            bool blnSapReadOnly;
            // Number of the default log column, or 0 when it is not found (-1). Each key column
            // below increments it first, so with a log column number of 3 the first key field is
            // given column 4.
            short intLogColumnNum = ExcelUtils.GetColumnNumber(mobjRecordingOption.DefLogCol);
            if (intLogColumnNum == -1)
            {
                intLogColumnNum = 0;
            }

            // Runs first so the DESCRIPTION column is filled before it is read; an unexpected
            // error number throws from here.
            ReadDescriptionsAfterRecording();
            DataTable objDtbRecord = mobjSapSystem.Transaction.Data.BdcDataDescTable;
            if (mobjRecordingOption.Extract_ScreenDesc)
            {
                // Row 0 holds the transaction description and is used only when screen
                // descriptions are extracted; the loop starts at row 1.
                mobjCommandSet.AddCommand(new SAPTxnDesc(objDtbRecord.Rows[0]["DESCRIPTION"].ToString()));
            }
            mobjCommandSet.AddCommand(new TextRow("'----------------------------------------------------------------------------"));

            // Reduced by one so the inclusive loop ends at the last row; for example, 6 rows give
            // a count of 5 and indexes 1 to 5.
            mobjRecordingOption.RecordedRowCount = mobjRecordingOption.RecordedRowCount - 1;
            string strScreenNo = string.Empty;
            string strStartNew = string.Empty;
            string strScreenProg = string.Empty;
            string strFieldName = string.Empty;
            string strFieldValue1 = string.Empty;
            string strFieldDesc = string.Empty;
            bool blnReadOnlyFlag = false;
            for (int iIndex = 1; iIndex <= mobjRecordingOption.RecordedRowCount; iIndex++)
            {
                blnReadOnlyFlag = false;
                blnSapReadOnly = false;
                strScreenProg = objDtbRecord.Rows[iIndex]["PROGRAM"].ToString().Trim();
                strScreenNo = objDtbRecord.Rows[iIndex]["DYNPRO"].ToString().Trim();
                strStartNew = objDtbRecord.Rows[iIndex]["DYNBEGIN"].ToString().Trim();
                strFieldName = objDtbRecord.Rows[iIndex]["FNAM"].ToString().Trim();
                strFieldValue1 = objDtbRecord.Rows[iIndex]["FVAL"].ToString();
                strFieldDesc = objDtbRecord.Rows[iIndex]["DESCRIPTION"].ToString().Trim();

                // DYNBEGIN "X" marks a screen-start row; every other row is a field row for the
                // current screen.
                if (strStartNew == "X")
                {
                    //Sub-Screen not to be considered
                    if (strScreenProg == "SAPLGRAP" && strScreenNo == "0100")
                    {
                        iIndex++;
                        //Do Nothing
                    }
                    else
                    {
                        // The screen description is attached only when extraction is on and the
                        // description is not empty.
                        if (mobjRecordingOption.Extract_ScreenDesc && strFieldDesc.Length > 0)
                        {
                            mobjCommandSet.AddCommand(new ScreenCmd(strScreenProg, strScreenNo, strFieldDesc));
                        }
                        else
                        {
                            mobjCommandSet.AddCommand(new ScreenCmd(strScreenProg, strScreenNo));
                        }
                        // Each written screen command adds one to the enabled count.
                        mintEnabledFields = mintEnabledFields + 1;
                    }
                }
                else
                {
                    blnReadOnlyFlag = false;
                    // Field defaults: fixed-value upload, editable, a single-space value, and
                    // empty description and program.
                    enuMappingType = ShuttleEngine.CommandManager.EnuMappingType.FIXEDVALUEUPLOAD;
                    strDesc = string.Empty;
                    blnIsEditable = true;
                    strScreenName = " ";
                    arrFieldValuePair = string.Empty;
                    strFieldValue = strFieldName;

                    // FVAL becomes the field's value; WAM mode keeps it untrimmed and other modes
                    // trim it, while an empty FVAL leaves the single space.
                    if (strFieldValue1.Length > 0)
                    {
                        //Triming of Text Field Values
                        if (mobjRecordingOption.TxnMode == (int)TransactionMode.WAM)
                        {
                            strScreenName = strFieldValue1;
                        }
                        else
                        {
                            strScreenName = strFieldValue1.Trim();
                        }
                    }

                    if (strScreenProg.Length > 0)
                    {
                        // The screen program is passed to FieldCmd in this variable.
                        arrFieldValuePair = strScreenProg;
                    }

                    blnIsEditable = true;

                    // Editability rules: BDC_CURSOR is editable unless Comment_BDC_CURSOR is set,
                    // OK-code and Event rows are always editable, DYNBEGIN "I" rows are not
                    // editable, and "O" rows are marked read-only and are editable unless
                    // CommentREADOnly is set.
                    if (strFieldValue == "BDC_CURSOR")
                    {
                        if (mobjRecordingOption.Comment_BDC_CURSOR)
                        {
                            blnIsEditable = false;
                        }
                        else
                        {
                            blnIsEditable = true;
                        }
                    }
                    else if (strFieldValue == "BDC_OKCODE" || strFieldValue == "Event")
                    {
                        blnIsEditable = true;
                    }
                    else if (strStartNew == "I")
                    {
                        blnIsEditable = false;
                    }
                    else if (strStartNew == "O")
                    {
                        if (mobjRecordingOption.CommentREADOnly)
                        {
                            blnIsEditable = false;
                        }
                        else
                        {
                            blnIsEditable = true;
                        }
                        blnReadOnlyFlag = true;
                    }

                    // BDC_SUBSCR rows produce no command and are not counted.
                    if (strFieldValue != "BDC_SUBSCR")
                    {
                        // With field-description extraction off, the description stays empty and
                        // the key-column step below is skipped, so every field keeps the
                        // fixed-value upload mapping.
                        if (mobjRecordingOption.Extract_FieldDesc)
                        {
                            // OK-code and Event rows get the OK-code text and BDC_CURSOR gets the
                            // cursor text. Names without "-" get the description only in WAM mode.
                            // Read-only rows get it unless read-only descriptions are skipped or
                            // it is empty. Remaining rows get it when editable, when disabled
                            // descriptions are skipped, or when it is not empty.
                            if ((strFieldValue == "BDC_OKCODE" || strFieldValue == "Event"))
                            {
                                strDesc = ShuttleResource.IDS_OKCode;
                            }
                            else if ((strFieldValue == "BDC_CURSOR"))
                            {
                                strDesc = ShuttleResource.IDS_BDCCursor;
                            }
                            else if (strFieldValue.IndexOf("-") == -1)
                            {
                                //If the recording is not done using WAM then the individual field 
                                //description is not avaliable
                                if (mobjRecordingOption.TxnMode == (int)TransactionMode.WAM)
                                {
                                    strDesc = strFieldDesc;
                                }

                            }
                            else if (blnReadOnlyFlag)
                            {
                                if (!mobjRecordingOption.Extract_SkipReadOnlyDesc && strFieldDesc.Length > 0)
                                {
                                    strDesc = strFieldDesc;
                                }
                            }
                            else if ((mobjRecordingOption.Extract_SkipDisabledDesc || blnIsEditable))
                            {
                                strDesc = strFieldDesc;
                            }
                            else if (!mobjRecordingOption.Extract_SkipDisabledDesc && strFieldDesc.Length > 0)
                            {
                                strDesc = strFieldDesc;
                            }
                            // In WAM mode a non-null READONLY value of true marks the field as
                            // read-only in SAP.
                            if (mobjRecordingOption.TxnMode == (int)TransactionMode.WAM && (objDtbRecord.Rows[iIndex]["READONLY"] != DBNull.Value))
                            {
                                if (Convert.ToBoolean(objDtbRecord.Rows[iIndex]["READONLY"]).Equals(true))
                                {
                                    blnSapReadOnly = true;
                                }
                            }

                            //Setting key columns
                            if (blnReadOnlyFlag || blnSapReadOnly)
                            {
                                //Bug_Fix_161(5833) - Unable to disable readonly field when key column selected
                                intLogColumnNum = (short)(intLogColumnNum + 1);
                                if (!blnSapReadOnly)
                                {
                                    strScreenName = ExcelUtils.GetColumnName(ref intLogColumnNum);
                                }
                                blnReadOnlyFlag = true;
                                enuMappingType = ShuttleEngine.CommandManager.EnuMappingType.READFROMSAP;
                            }

                        }
                        // The read-only flag is reset after each command, and only editable fields
                        // add to the enabled count.
                        mobjCommandSet.AddCommand(new FieldCmd(strFieldValue, strDesc, enuMappingType, strScreenName, arrFieldValuePair, blnReadOnlyFlag, blnIsEditable, blnSapReadOnly));
                        blnReadOnlyFlag = false;
                        if (blnIsEditable)
                        {
                            mintEnabledFields = mintEnabledFields + 1;
                        }
                    }
                }
            }
            objLog.Debug("Adding mapper commands to CommandSet : Success");

        }

        /// <summary>
        /// Writes the control commands to command set.
        /// </summary>
        private void WriteControlCommandsToCommandSet()
        {
            // Only call-transaction and WAMGuiScripting modes append the nine CAT table commands
            // taken from the transaction data; other modes append nothing here.
            objLog.Debug("Adding control commands to CommandSet");
            if (mobjRecordingOption.TxnMode == (int)TransactionMode.CallTransaction || mobjRecordingOption.TxnMode == (int)TransactionMode.WAMGuiScripting)
            {
                mobjCommandSet.AddCommand(new CatBdcDataTableCmd(mobjSapSystem.Transaction.Data.CatBdcDataTable));
                mobjCommandSet.AddCommand(new CatParamsTableCmd(mobjSapSystem.Transaction.Data.CatParamsTable));
                mobjCommandSet.AddCommand(new CatVarsTableCmd(mobjSapSystem.Transaction.Data.CatVarsTable));
                mobjCommandSet.AddCommand(new CatSVarsTableCmd(mobjSapSystem.Transaction.Data.SVarsString));
                mobjCommandSet.AddCommand(new CatVerbsTableCmd(mobjSapSystem.Transaction.Data.CatVerbsTable));
                // The connection's Unicode flag is passed along with the field table.
                mobjCommandSet.AddCommand(new CatDpFldTableCmd(mobjSapSystem.Transaction.Data.CatDpFldTable, mobjSapSystem.Connector.SapConnectionObj.IsUnicode));
                mobjCommandSet.AddCommand(new CatDpForTableCmd(mobjSapSystem.Transaction.Data.CatDpForTable));
                mobjCommandSet.AddCommand(new CatDpProTableCmd(mobjSapSystem.Transaction.Data.CatDpProTable));
                mobjCommandSet.AddCommand(new CatDpTabTableCmd(mobjSapSystem.Transaction.Data.CatDpTabTable));
            }
            objLog.Debug("Adding control commands to CommandSet : Success");
        }

        /// <summary>
        /// Reads the descriptions after recording.
        /// </summary>
        private void ReadDescriptionsAfterRecording()
        {
            // Builds a pattern string from the extraction flags and, in non-WAM modes, asks the
            // transaction data to fill descriptions into the recorded table.
            objLog.Debug("Reading fields description from Sap");
            string strPattern = string.Empty;
            mlngErrNum = 0;
            mstrRecordMessage = string.Empty;

            // Pattern letters are added in a fixed order: "TX" for screens, "B" for fields, "O"
            // unless read-only descriptions are skipped, "I" unless disabled descriptions are
            // skipped. With screens and fields on and both skips off, the pattern is "TXBOI".
            if (mobjRecordingOption.Extract_ScreenDesc == true)
            {
                strPattern = "TX";
            }

            if (mobjRecordingOption.Extract_FieldDesc == true)
            {
                strPattern = strPattern + "B";
            }

            if (mobjRecordingOption.Extract_SkipReadOnlyDesc == false)
            {
                strPattern = strPattern + "O";
            }

            if (mobjRecordingOption.Extract_SkipDisabledDesc == false)
            {
                strPattern = strPattern + "I";
            }

            // WAM mode makes no call here and uses the DESCRIPTION values already in the table.
            if (mobjRecordingOption.TxnMode != (int)TransactionMode.WAM)
            {
                objLog.Debug("When Transaction mode is not SAP Gui, Read Description and check for error");
                mlngErrNum = mobjSapSystem.Transaction.Data.ReadDescriptionAfterRecording(mobjSapSystem.Connector, mobjSapSystem.Transaction.TransactionCode, strPattern);
                // Error numbers 0, 12 and 5 let recording continue; any other number throws with
                // the short text, detail text and number from ErrDesc.
                if (mlngErrNum != 0 && mlngErrNum != 12 && mlngErrNum != 5)
                {
                    objLog.Debug("Authorization Failed - Throwing Shuttle File Exception");
                    throw new ShuttleFileException(mobjSapSystem.Transaction.ErrDesc.ShortErrDesc + " - " + mobjSapSystem.Transaction.ErrDesc.DetailErrDesc + " (" + mobjSapSystem.Transaction.ErrDesc.ErrNum + ")");
                }
            }
            objLog.Debug("Reading fields description from Sap : Success");
        }
        #endregion

        #region IGuiScriptingRunstatusCallback Members

        /// <summary>
        /// Notifications from the service have no effect.
        /// </summary>
        public void OnCallbackNotify(ref NotifyMessage msg)
        {
        }

        #endregion

        #region IGuiScriptingRunstatusCallback Members


        /// <summary>
        /// The service may call this; it does nothing here.
        /// </summary>
        public void CloseWorkBookAddin64bitGuiScripting()
        {

        }
        #endregion

        #region IGuiScriptingRunstatusCallback Members


        /// <summary>
        /// Log tables sent by the service are discarded.
        /// </summary>
        public void SendConnectLog64bitGuiScripting(System.Data.DataTable objtable)
        {
        }

        #endregion

        #region IGuiScriptingRunstatusCallback Members


        /// <summary>
        /// XML log documents sent by the service are discarded.
        /// </summary>
        public void SendLogForXmlForms(string strXmlDocument)
        {
        }

        #endregion
    }
}
