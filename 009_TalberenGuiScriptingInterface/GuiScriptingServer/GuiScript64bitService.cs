/*
 * Records and replays SAP GUI scripting work for a caller in another process, as a single service
 * instance that may serve several calls at once. Record parses the caller's logon string into a
 * connector, logs on, starts the transaction in SAP GUI mode, and returns the recorded field table
 * and error details; the connection is closed once recording ends. RunTxr takes the caller's
 * callback channel first, wires the script's status, notify and workbook events to it, swaps in
 * the caller's logon command, applies the run options, checks and runs the script, and sends back
 * any XML log. Both calls register the caller's GUID in a shared set, and CloseGuiChanel takes it
 * out and reports how many remain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using DalbeTia;
using DalbeTia.Common;
using DalbeTia.SapTransaction;
using ShuttleEngine;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Talberen.GuiScriptingInterface;

namespace Talberen.GuiScriptingServer
{
    /// <summary>
    /// Records and runs GUI scripting transactions for a caller in another process, with the
    /// engine's own recording and run; a run reports back through the caller's callbacks.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class GuiScript64bitService : IGuiScript64bitService
    {
        /// <summary>
        /// Caller GUIDs with an open channel. Because it is a set, opening twice counts once. It is
        /// locked on every access, since the service lets calls run concurrently.
        /// </summary>
        private readonly HashSet<string> mobjChannels = new HashSet<string>();

        /// <summary>
        /// Logs on with the caller's connection and records the transaction in SAP GUI, as the
        /// engine records in-process in the SAP GUI mode.
        /// </summary>
        public RecordingResult Record(RecordingParameters objRecordParams, string strAppGuid)
        {
            this.OpenChannel(strAppGuid);
            // Sets the caller's locale on this call's thread; CultureInfo throws for a null or
            // unknown name.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(objRecordParams.StrLocale);
            ALFManager objALF = new ALFManager();
            objALF.GetLogonFieldsFromALFString(objRecordParams.Connstring);
            SapSystem objSapSystem = new SapSystem();
            objSapSystem.Connector = objALF.SapConnector;
            objSapSystem.Connector.OpenConnection();
            objSapSystem.PostSapLogonTasks(objRecordParams.StrTcode, false);
            try
            {
                // The transaction is built on the connection opened above.
                DalbeTia.SapTransaction.Transaction objTransaction = new TransactionFactory().InitTransactionObject(objSapSystem.Connector, TransactionModes.SAPGui, objRecordParams.StrTcode, false, null, false);
                objTransaction.TransactionCode = objRecordParams.StrTcode;
                objTransaction.Options.ProcessingMode = TransactionProcessingModes.ProcessingModeAll;
                RecordingResult objResult = new RecordingResult();
                // Start's result is converted to an int for the caller; recording errors arrive
                // through ErrDesc rather than an exception.
                objResult.Result = Convert.ToInt32(objTransaction.Start(true));
                objResult.ErrNum = objTransaction.ErrDesc.ErrNum;
                objResult.ShortErrDesc = objTransaction.ErrDesc.ShortErrDesc;
                objResult.DetailErrDesc = objTransaction.ErrDesc.DetailErrDesc;
                objResult.RecordTable = objTransaction.Data.BdcDataDescTable;
                // A DataTable without a TableName cannot be serialized, and the table must cross
                // the service boundary.
                objResult.RecordTable.TableName = "BdcDataDesc";
                return objResult;
            }
            finally
            {
                // Runs whether recording returns or throws, so the SAP session is not left open.
                objSapSystem.CloseConnection(true);
            }
        }

        /// <summary>
        /// Runs the caller's script inside this service: its status, notifications and workbook
        /// closing go back to the caller.
        /// </summary>
        public void RunTxr(ServiceRunOptions objRunOptions, string strAppGuid)
        {
            this.OpenChannel(strAppGuid);
            // Read now, while OperationContext.Current is this call's; the event handlers below
            // use this captured reference when the script raises them later.
            IGuiScriptingRunstatusCallback objCallback = OperationContext.Current.GetCallbackChannel<IGuiScriptingRunstatusCallback>();
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(objRunOptions.StrCurCulture);
            TxScript objScript = new TxApp((TxApp.Edition)objRunOptions.ByteAppEdition).TxScript;
            objScript.CallinsideGui64bitSerVice = true;
            objScript.StatusChange += (sender, e) =>
            {
                UpdateStatusMessage objMessage = new UpdateStatusMessage { Message = e.Message };
                objCallback.UpdateStatusMsg(ref objMessage);
            };
            objScript.NotifyRun += (sender, e) =>
            {
                NotifyMessage objMessage = new NotifyMessage { Notify = e.IsNotifyIcon };
                objCallback.OnCallbackNotify(ref objMessage);
            };
            objScript.CloseWorkBook64bitGuiScriptingCallBackEvent += close => objCallback.CloseWorkBookAddin64bitGuiScripting();
            try
            {
                objScript.Open(objRunOptions.StrTxrFileName, objRunOptions.TxrCommandlist, string.Empty);
                // The caller's logon replaces the script's.
                int intAlf = objScript.CommandList.IndexOf(new ALF());
                // -1 means the script has no logon command, so nothing is removed; only the first
                // match goes.
                if (intAlf > -1)
                {
                    objScript.CommandList.RemoveAt(intAlf);
                }
                // Appended at the end of the command list.
                objScript.CommandList.Add(new ALF { ConnectionString = objRunOptions.StrConnectString });
                // Set on the type, so it applies to every script in this process, not just this
                // run.
                TxScript.MaxRowsToRun = objRunOptions.IntMaxNumberOfRecords;
                objScript.XmlDocument = objRunOptions.XmlDataSource;
                objScript.runOptions = new TxScript.RunOptions
                {
                    RunType = (TxScript.RunType)objRunOptions.IntRunOption, DebugFlag = objRunOptions.BlnDebugFlag, DebugType = objRunOptions.CharDebugType,
                    DebugExitOnFirst = objRunOptions.BlnDebugExitOnfirst, DebugPromptOnEach = objRunOptions.BlnDebugPromptEach, LicEval = objRunOptions.BlnLicEval,
                    LicSecure = objRunOptions.BlnLicSecure, AppName = objRunOptions.StrAppName, AppVersion = objRunOptions.StrAppVersion, EmailAddresses = objRunOptions.StrEmailAddress
                };
                if (!objScript.PreRunChecks())
                {
                    throw new ShuttleFileException(string.Join(Environment.NewLine, TxScript.SyntaxError.Cast<object>().Concat(TxScript.SyntaxError_Open.Cast<object>())
                        .Select(o => o is string[] ? string.Join(" ", (string[])o) : Convert.ToString(o))));
                }
                objScript.Run(false, null);
                // Sent only when the run left a non-empty XML document.
                if (!string.IsNullOrEmpty(objScript.XmlDocument))
                {
                    objCallback.SendLogForXmlForms(objScript.XmlDocument);
                }
            }
            catch (Exception ex)
            {
                // Mono's duplex channel does not hand a fault to the waiting caller, whose call
                // would then never return: the error goes back as the run's last status.
                UpdateStatusMessage objMessage = new UpdateStatusMessage { Message = ex.Message };
                objCallback.UpdateStatusMsg(ref objMessage);
            }
        }

        /// <summary>Closes the caller's channel and tells how many stay open.</summary>
        public int CloseGuiChanel(string strAppGuid)
        {
            // Same lock as OpenChannel. Removing a GUID that was never added changes nothing, and
            // the count is still returned.
            lock (this.mobjChannels)
            {
                this.mobjChannels.Remove(strAppGuid);
                return this.mobjChannels.Count;
            }
        }

        /// <summary>
        /// Does nothing; a call that returns shows the service is answering.
        /// </summary>
        public void Ping()
        {
        }

        private void OpenChannel(string strAppGuid)
        {
            lock (this.mobjChannels)
            {
                this.mobjChannels.Add(strAppGuid);
            }
        }
    }
}
