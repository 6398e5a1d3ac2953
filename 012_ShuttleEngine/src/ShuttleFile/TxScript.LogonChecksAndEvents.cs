/*
 * Runs the checks before and after an SAP logon for a transaction script run, reads a function's
 * parameter layout, hands 64-bit GUI runs to a separate scripting service, and writes downloaded
 * data back into the data source. Before logon, PreSapLogonChecks can wait and close a stale
 * connection. After logon, PostSapLogonChecks tests authorizations and whether step-by-step debug
 * is possible. HandleProductionServerWarning can close the connection and stop the run if the user
 * declines to continue on a production system. CallProcessAsynchGuiRun64bit connects over a named
 * pipe with retries and packs the run options for the service. WriteDownloadData pulls tables out
 * of the supplied DataSet category by category and fills loop rows through _datasource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Reflection;
using Microsoft.Win32;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using SpreadsheetGear.Configuration;
using ERPConnect;
using Excel = Microsoft.Office.Interop.Excel;
using log4net;
using DalbeTia;
using DalbeTia.Common;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using static ShuttleEngine.UtilityFiles.RalnedorEvents;
using ShuttleEngine.DataSources;
using DalbeTia.Proxies;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Talberen.GuiScriptingInterface;
using System.ServiceModel.Channels;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Net;
using System.Data.SqlClient;
using static ShuttleEngine.UtilityFiles.RalnedorEvents;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        /// <summary>
        /// Returns false only when the user answers No to a warning; the connection is closed
        /// before returning. Every other path returns true. Both flags are plain value parameters,
        /// so any override from the event response only affects this call. Enterprise runs return
        /// from their own branch and never reach the configured-list check below.
        /// </summary>
        public bool HandleProductionServerWarning(bool pblnProdServerWarning, bool pblnNoProdServerWarning)
        {
            objLog.Debug("Handles production server warning, if this notification is ON in AppOptions");

            // For enterprise runs, production status comes from the event handler's reply, not
            // from the local production server list.
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
            {
                // With no dl handler, or when the command-line action is Run, no check is made and
                // the method returns true.
                if (dl != null && CommandLineParameterHandler.CommandCall_Action != CommandLineParameterHandler.ActionOnFile.Run)
                {
                    // The request table carries a single row: the feature key plus the connected
                    // system name and client, so the handler can judge this exact system.
                    DataTable dtControlledFeatures = new DataTable();
                    dtControlledFeatures.Columns.Add(new DataColumn("FeatureKey", Type.GetType("System.String")));
                    dtControlledFeatures.Columns.Add(new DataColumn("SapSystemName", Type.GetType("System.String")));
                    dtControlledFeatures.Columns.Add(new DataColumn("SapClient", Type.GetType("System.String")));
                    DataRow drControlledFeatures = dtControlledFeatures.NewRow();
                    drControlledFeatures["FeatureKey"] = RalnedorFeatureKeyEnumerations.ProductionSystem_Option.ToString();
                    drControlledFeatures["SapSystemName"] = mobjSapSystem.Connector.SystemName;
                    drControlledFeatures["SapClient"] = mobjSapSystem.Connector.Client;
                    dtControlledFeatures.Rows.Add(drControlledFeatures);

                    // The reply table fixes the column names the handler must fill; only row 0 is
                    // read afterwards.
                    DataTable outIsEnabled = new DataTable();
                    outIsEnabled.Columns.Add(new DataColumn("ReturnValue", Type.GetType("System.Boolean")));
                    outIsEnabled.Columns.Add(new DataColumn("FeatureValue", Type.GetType("System.String")));
                    outIsEnabled.Columns.Add(new DataColumn("IsServerProduction", Type.GetType("System.Boolean")));

                    RalneDorEventArgs eventArgs = new RalneDorEventArgs(dtControlledFeatures, outIsEnabled);

                    // The handler is invoked synchronously and must leave at least one row in
                    // OutTable, since row 0 is indexed right after the call.
                    dl(RalnedorEventType.CheckControlledFeature, eventArgs);
                    // When the handler reports ReturnValue true, FeatureValue replaces both caller
                    // flags, which then always hold opposite values. When ReturnValue is false,
                    // the caller's flags stand.
                    if (Convert.ToBoolean(eventArgs.OutTable.Rows[0]["ReturnValue"]))
                    {
                        pblnNoProdServerWarning = !Convert.ToBoolean(eventArgs.OutTable.Rows[0]["FeatureValue"]);
                        pblnProdServerWarning = Convert.ToBoolean(eventArgs.OutTable.Rows[0]["FeatureValue"]);
                    }
                    if (pblnProdServerWarning)
                    {
                        // The prompt appears only when the warning is enabled and the handler
                        // marked the server as production.
                        bool blnIsServerProduction = Convert.ToBoolean(eventArgs.OutTable.Rows[0]["IsServerProduction"]);
                        if (blnIsServerProduction)
                        {
                            // Defaults to Yes so that web-service calls, which show no dialog,
                            // continue as if the user agreed.
                            DialogResult dlgResult = DialogResult.Yes;
                            if (!mblnIsWebServiceCall)
                            {
                                dlgResult = System.Windows.Forms.MessageBox.Show(ShuttleResource.IDM_ProdSvr_Warning,
                                                                        ShuttleResource.IDC_Warning,
                                                                        MessageBoxButtons.YesNo,
                                                                        MessageBoxIcon.Question);
                            }
                            if (dlgResult == DialogResult.No)
                            {
                                // Declining closes the SAP connection before aborting, so a
                                // stopped run leaves no open session.
                                mobjSapSystem.CloseConnection(true);
                                return false;
                            }
                        }
                    }                    
                }
                return true;
            }
            // Non-enterprise path: if pblnNoProdServerWarning is true, every check below is
            // skipped and the method returns true.
            if (pblnNoProdServerWarning == false)
            {
                //Production server warning is ON
                string prodServerList = ApplicationOptions.Instance.ProductionServerDefaults.ProdServerList.Trim();
                // Warning on but the list is empty after trimming. The user is asked whether to
                // continue even though no server can be matched.
                if (pblnProdServerWarning == true && prodServerList.Length == 0)
                {
                    objLog.Debug("Warning is ON but no production sever defined yet");
                    //List of  production servers is not yet defined
                    DialogResult dlgResult = DialogResult.Yes;
                    if (!mblnIsWebServiceCall)
                    {
                        dlgResult = System.Windows.Forms.MessageBox.Show(ShuttleResource.IDM_ProdSvr_NotDefined,
                                                                    ShuttleResource.IDC_Warning,
                                                                    MessageBoxButtons.YesNo,
                                                                    MessageBoxIcon.Question);
                    }
                    if (dlgResult == DialogResult.No)
                    {
                        mobjSapSystem.CloseConnection(true);
                        objLog.Debug("User does not want to continue with this production server, so Run is aborted");
                        return false;
                    }
                }
                else if (pblnProdServerWarning == true && ApplicationOptions.Instance.ProductionServerDefaults.ProdServerList.Length > 0)
                {
                    string[] arrProductionServers;
                    // Entries are separated by semicolons, e.g. "PRD;QAS" gives two names and
                    // "PRD" alone gives one. Entries are not trimmed, so a space after a semicolon
                    // becomes part of that name.
                    if (ApplicationOptions.Instance.ProductionServerDefaults.ProdServerList.IndexOf(';') >= 0)
                    {
                        arrProductionServers = prodServerList.Split(';');
                    }
                    else
                    {
                        arrProductionServers = new string[1];
                        arrProductionServers[0] = prodServerList;
                    }

                    bool blnIsProductionServer = false;
                    foreach (string strServerName in arrProductionServers)
                    {
                        // The comparison ignores case, so "prd" in the list matches a system named
                        // "PRD". The first hit ends the search.
                        if (strServerName.Equals(mobjSapSystem.Connector.SystemName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            blnIsProductionServer = true;
                            break;
                        }
                    }

                    if (blnIsProductionServer)
                    {
                        DialogResult dlgResult = DialogResult.Yes;
                        // This prompt is suppressed by the application-wide IsWebServiceCall
                        // option, while the two prompts above check the mblnIsWebServiceCall
                        // field.
                        if (!ApplicationOptions.Instance.IsWebServiceCall)
                        {
                            dlgResult = System.Windows.Forms.MessageBox.Show(ShuttleResource.IDM_ProdSvr_Warning,
                                                                    ShuttleResource.IDC_Warning,
                                                                    MessageBoxButtons.YesNo,
                                                                    MessageBoxIcon.Question);
                        }
                        if (dlgResult == DialogResult.No)
                        {
                            mobjSapSystem.CloseConnection(true);
                            objLog.Debug("User does not want to continue with this production server, so Run is aborted");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Prepares for a new logon. It optionally pauses the calling thread, may close a
        /// connection left open, syncs the GUI launch flag with debug mode, and clears the
        /// linked-script flag.
        /// </summary>
        public void PreSapLogonChecks(int pintDelayBeforeLogon, bool pblnKeepConnAlive)
        {
            objLog.Debug("Initializing the SAP connection");
            // The delay is in seconds. For example, 5 posts a status message and then blocks this
            // thread for 5000 ms.
            if (pintDelayBeforeLogon > 0)
            {
                objLog.Debug("'Delay before logon' property is set, so logon is paused for the defined seconds");
                OnRunStatus(this, new StatusMessageEventArgs(string.Format(ShuttleResource.IDS_PausingBefLogonforNSecs, pintDelayBeforeLogon.ToString())));
                // The property value is in seconds, so it is converted to milliseconds for Sleep.
                System.Threading.Thread.Sleep(pintDelayBeforeLogon * 1000);
            }
            // An existing connection is closed only when keep-alive is off, the current run is not
            // a linked script, and the SustainLogon option is off. The brace-less if nests the
            // open-connection test inside the linked/sustain test.
            if (!pblnKeepConnAlive)
            {
                if(!mblnCurTxRinLinkedTxr && !ApplicationOptions.Instance.SapDefaults.SustainLogon)
                if (IsSAPConnectionOpen)
                {
                    //Close connection if one is open
                    objLog.Info("Old connection is already open, so at first this connection is closed");
                    mobjSapSystem.CloseConnection(true);
                }
            }
            // gui 64bit - bug fix for not launching SAPGUI when TxScript is set for debug on A1S 
            if (runOptions != null && objRunCmds != null && _runOptions.DebugFlag)
                objRunCmds.LaunchGUI = _runOptions.DebugFlag;
            // The linked-script flag is cleared after the close decision, so it affects only the
            // one logon it was set for.
            mblnCurTxRinLinkedTxr = false; //Moved from Above to resolve invalid Conn issue at A1S
        }

        /// <summary>
        /// Returns a DataSet with one table per requested structure or table parameter. Each row
        /// describes one field: SELECT false, name, padding "None", type, length, offset and
        /// decimals. Returns null when the connection is closed, the ping fails or any exception
        /// occurs; exceptions are logged. The finally block closes the connector's connection on
        /// every path, success included, so callers must reconnect before further SAP calls.
        /// </summary>
        public DataSet GetBapiDetail(string bapiName, List<string> lstStructureNames, List<string> lstTableNames)
        {
            RFCFunction objRfcFunction = null;
            DataSet dsBapiDetail = new DataSet();
            objLog.Debug(string.Format("Getting BAPI detail for {0}", bapiName));

            try
            {
                if (mobjSapSystem.Connector.IsConnectionOpen)
                {
                    // The context wraps the already open connection. The ping confirms the server
                    // answers before the function metadata is requested.
                    SAPContext rfcConnection = new SAPContext(mobjSapSystem.Connector.SapConnectionObj);
                    if (rfcConnection != null && rfcConnection.Connection.Ping())
                    {
                        objLog.Info("Creating RFC function for selected BAPI");
                        // Creating the function object supplies the Exports, Imports and Tables
                        // collections walked below.
                        objRfcFunction = rfcConnection.Connection.CreateFunction(bapiName);

                        // Exports
                        DataTable dtExportOther = new DataTable("ExportOthers");
                        // Scalar export parameters are gathered here, one row each. Their offset
                        // is written as 0, since only structure and table columns supply one.
                        dtExportOther.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                        dtExportOther.Columns.Add("FIELDNAME");
                        dtExportOther.Columns.Add("PADDINGTYPE");
                        dtExportOther.Columns.Add("FIELDTYPE");
                        dtExportOther.Columns.Add("FIELDLENGTH");
                        dtExportOther.Columns.Add("FIELDOFFSET");
                        dtExportOther.Columns.Add("FIELDDECIMAL");
                        // Each export is sorted into structure, table or scalar. Structures and
                        // tables are expanded only when their name is in the matching request
                        // list; the rest are skipped.
                        foreach (RFCParameter objRfcExport in objRfcFunction.Exports)
                        {
                            if (objRfcExport.IsStructure())
                            {
                                if (lstStructureNames.Contains(objRfcExport.Name))
                                {
                                    // Tables are named after the parameter. A DataSet rejects two
                                    // tables with the same name, so an import and an export
                                    // sharing a requested name would throw here and the method
                                    // would return null.
                                    DataTable dtExportStructure = new DataTable(objRfcExport.Name);
                                    dtExportStructure.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                                    dtExportStructure.Columns.Add("FIELDNAME");
                                    dtExportStructure.Columns.Add("PADDINGTYPE");
                                    dtExportStructure.Columns.Add("FIELDTYPE");
                                    dtExportStructure.Columns.Add("FIELDLENGTH");
                                    dtExportStructure.Columns.Add("FIELDOFFSET");
                                    dtExportStructure.Columns.Add("FIELDDECIMAL");
                                    foreach (ERPConnect.RFCTableColumn objTableCols in objRfcExport.ToStructure().Columns)
                                    {
                                        dtExportStructure.Rows.Add(new object[] { false, objTableCols.Name, "None", objTableCols.Type, objTableCols.Length, objTableCols.Offset, objTableCols.Decimals });
                                    }
                                    dsBapiDetail.Tables.Add(dtExportStructure);
                                }
                            }
                            else if (objRfcExport.IsTable())
                            {
                                if (lstTableNames.Contains(objRfcExport.Name))
                                {
                                    DataTable dtExportTable = new DataTable(objRfcExport.Name);
                                    dtExportTable.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                                    dtExportTable.Columns.Add("FIELDNAME");
                                    dtExportTable.Columns.Add("PADDINGTYPE");
                                    dtExportTable.Columns.Add("FIELDTYPE");
                                    dtExportTable.Columns.Add("FIELDLENGTH");
                                    dtExportTable.Columns.Add("FIELDOFFSET");
                                    dtExportTable.Columns.Add("FIELDDECIMAL");
                                    foreach (ERPConnect.RFCTableColumn objTableCols in objRfcExport.ToTable().Columns)
                                    {
                                        dtExportTable.Rows.Add(new object[] { false, objTableCols.Name, "None", objTableCols.Type, objTableCols.Length, objTableCols.Offset, objTableCols.Decimals });
                                    }
                                    dsBapiDetail.Tables.Add(dtExportTable);
                                }
                            }
                            else
                            {
                                dtExportOther.Rows.Add(new object[] { false, objRfcExport.Name, "None", objRfcExport.Type, objRfcExport.Length, 0, objRfcExport.Decimals });
                            }
                        }

                        // Imports
                        DataTable dtImportOther = new DataTable("ImportOthers");
                        dtImportOther.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                        dtImportOther.Columns.Add("FIELDNAME");
                        dtImportOther.Columns.Add("PADDINGTYPE");
                        dtImportOther.Columns.Add("FIELDTYPE");
                        dtImportOther.Columns.Add("FIELDLENGTH");
                        dtImportOther.Columns.Add("FIELDOFFSET");
                        dtImportOther.Columns.Add("FIELDDECIMAL");
                        // Imports follow the same three-way split and the same naming as exports.
                        foreach (ERPConnect.RFCParameter objRfcImport in objRfcFunction.Imports)
                        {
                            if (objRfcImport.IsStructure())
                            {
                                if (lstStructureNames.Contains(objRfcImport.Name))
                                {
                                    DataTable dtImportStructure = new DataTable(objRfcImport.Name);
                                    dtImportStructure.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                                    dtImportStructure.Columns.Add("FIELDNAME");
                                    dtImportStructure.Columns.Add("PADDINGTYPE");
                                    dtImportStructure.Columns.Add("FIELDTYPE");
                                    dtImportStructure.Columns.Add("FIELDLENGTH");
                                    dtImportStructure.Columns.Add("FIELDOFFSET");
                                    dtImportStructure.Columns.Add("FIELDDECIMAL");
                                    foreach (ERPConnect.RFCTableColumn objTableCols in objRfcImport.ToStructure().Columns)
                                    {
                                        dtImportStructure.Rows.Add(new object[] { false, objTableCols.Name, "None", objTableCols.Type, objTableCols.Length, objTableCols.Offset, objTableCols.Decimals });
                                    }
                                    dsBapiDetail.Tables.Add(dtImportStructure);
                                }
                            }
                            else if (objRfcImport.IsTable())
                            {
                                if (lstTableNames.Contains(objRfcImport.Name))
                                {
                                    DataTable dtImportTable = new DataTable(objRfcImport.Name);
                                    dtImportTable.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                                    dtImportTable.Columns.Add("FIELDNAME");
                                    dtImportTable.Columns.Add("PADDINGTYPE");
                                    dtImportTable.Columns.Add("FIELDTYPE");
                                    dtImportTable.Columns.Add("FIELDLENGTH");
                                    dtImportTable.Columns.Add("FIELDOFFSET");
                                    dtImportTable.Columns.Add("FIELDDECIMAL");
                                    foreach (ERPConnect.RFCTableColumn objTableCols in objRfcImport.ToTable().Columns)
                                    {
                                        dtImportTable.Rows.Add(new object[] { false, objTableCols.Name, "None", objTableCols.Type, objTableCols.Length, objTableCols.Offset, objTableCols.Decimals });
                                    }
                                    dsBapiDetail.Tables.Add(dtImportTable);
                                }
                            }
                            else
                            {
                                dtImportOther.Rows.Add(new object[] { false, objRfcImport.Name, "None", objRfcImport.Type, objRfcImport.Length, 0, objRfcImport.Decimals });
                            }
                        }
                        // The two scalar tables are requested through the structure list, not the
                        // table list. For example, a structure list holding only "ExportOthers"
                        // adds just the scalar exports besides any requested tables.
                        if (lstStructureNames.Contains("ExportOthers")) dsBapiDetail.Tables.Add(dtExportOther);
                        if (lstStructureNames.Contains("ImportOthers")) dsBapiDetail.Tables.Add(dtImportOther);

                        // Tables
                        foreach (ERPConnect.RFCTable objRfcTable in objRfcFunction.Tables)
                        {
                            if (lstTableNames.Contains(objRfcTable.Name))
                            {
                                DataTable dtTable = new DataTable(objRfcTable.Name);
                                dtTable.Columns.Add("SELECT", Type.GetType("System.Boolean"));
                                dtTable.Columns.Add("FIELDNAME");
                                dtTable.Columns.Add("PADDINGTYPE");
                                dtTable.Columns.Add("FIELDTYPE");
                                dtTable.Columns.Add("FIELDLENGTH");
                                dtTable.Columns.Add("FIELDOFFSET");
                                dtTable.Columns.Add("FIELDDECIMAL");
                                foreach (ERPConnect.RFCTableColumn objTableCols in objRfcTable.Columns)
                                {
                                    dtTable.Rows.Add(new object[] { false, objTableCols.Name, "None", objTableCols.Type, objTableCols.Length, objTableCols.Offset, objTableCols.Decimals });
                                }
                                dsBapiDetail.Tables.Add(dtTable);
                            }
                        }

                        // Returning inside try still runs the finally block, so the connection is
                        // already closed when the caller receives the set.
                        return dsBapiDetail;
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error(ex);
            }
            finally
            {
                // duration remains overrall close connection
                mobjSapSystem.Connector.CloseConnection(true);
            }
            // Reached when the connection was not open, the ping failed, or an exception was
            // logged.
            return null;
        }

        /// <summary>
        /// Called after logon. It throws ShuttleFileException on any failed check, so a caller that
        /// completes it may run. Authorization checks apply only when no function module is set;
        /// the debug support check always applies.
        /// </summary>
        public void PostSapLogonChecks(short pshtRunMode, string pstrTxnCode)
        {
            if (string.IsNullOrEmpty(_functionModule))
            {
                //Do authorization test
                SapAuthorizations objSapAuthorization = new SapAuthorizations(mobjSapSystem.Connector.SapConnectionObj);
                // The RFC check is evaluated only in run mode 1 because of short-circuiting; a
                // nonzero result fails with the transaction's error text. In every other case,
                // including mode 1 with a zero result, the transaction authorization check
                // follows.
                if (pshtRunMode == 1 && objSapAuthorization.CheckRfcABAP4Authorization(pstrTxnCode) != 0)
                {
                    objSapAuthorization = null;
                    objLog.Error("RFC ABAP4 authorization is failed in non-batch mode");
                    throw new ShuttleFileException(ShuttleResource.IDS_Error +
                                                    mobjSapSystem.Transaction.ErrDesc.ShortErrDesc + " (" + mobjSapSystem.Transaction.ErrDesc.ErrNum + ")" +
                                                    Environment.NewLine + Environment.NewLine + mobjSapSystem.Transaction.ErrDesc.DetailErrDesc);
                }
                else if (objSapAuthorization.CheckTxnAuthorization(pstrTxnCode) == false)
                {
                    objSapAuthorization = null;
                    objLog.Error("Transaction authorization is failed");
                    throw new ShuttleFileException(String.Format(ShuttleResource.IDM_NotAuthForTxn, pstrTxnCode));
                }
                // The module access check runs only for standard and connect app types. It passes
                // "Debug" or "Run" according to the debug flag and treats any non-empty return
                // string as the error message.
                if (_runOptions != null)
                {
                    if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.StandardApp ||
                        ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)
                    {
                        OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_CheckUserAuth));
                        string s = SapFunctions.WAMAccessAuthorization(mobjSapSystem, pstrTxnCode,
                                                                       _runOptions.DebugFlag ? "Debug" : "Run");
                        if (s.Length > 0)
                        {
                            objLog.Error("TalbeRen Authorization Module access authorization is failed");
                            throw new ShuttleFileException(s);
                        }
                    }
                }
            }
            // Step-by-step debug is refused when the release value is below 45 and the system does
            // not report support for it. The debug flag is cleared before the throw so the run
            // options do not keep asking for it.
            if (_runOptions != null && _runOptions.DebugFlag == true)
            {
                if (UtilityFunctions.GetVal(mobjSapSystem.Connector.SapRelease.Trim()) < 45 && !mobjSapSystem.IsStepByStepSupported())
                {
                    _runOptions.DebugFlag = false;
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_StepByStepNotSupported, TxApp.ApplicationEdition.ToString()));
                }
            }
        }

        /// <summary>
        /// Only signals a stop by setting blnStopRun when a 64-bit proxy exists and recording is in
        /// GUI mode. Any exception, communication errors included, is logged at debug level and
        /// swallowed.
        /// </summary>
        public void CloseGuiCallonServer()
        {
            try
            {
                if (ObjGuiScriptingProxy != null && GetScriptRecordingMode() == RecordingMode.Gui && _enuAssemblyType == UtilityFiles.AssemblyType._64_Bit)
                    blnStopRun = true;
            }
            catch (CommunicationException excep)
            { objLog.Debug(excep.Message); }
            catch (Exception excep)
            { objLog.Debug(excep.Message); }
        }

        /// <summary>
        /// Counts enabled field commands on the OK-code row whose mapped value the Shuttle rule
        /// treats as a commit code. Returns true only when more than one is found. For example, two
        /// enabled save rows give true, while one or none logs the success message and returns
        /// false.
        /// </summary>
        internal bool CheckForOKCode()
        {
            objLog.Debug("Shuttle Rule helps in determining the SAVE OK Code in Run Command Set for Validation");
            var SaveokCodefield =
                _commandList.Cast<ShuttleCommand>().Where(
                    fcmd => fcmd is FieldCmd && fcmd.Enable == true &&
                             ((fcmd as FieldCmd).RowType) == EnuRowType.BDCOKCODE_ROW &&
                             ApplicationOptions.Instance.ShuttleRule.IsCommitCode((fcmd as FieldCmd).MappedToValue)).Select(fcmd => fcmd);
            // Count() runs the query here; Cast fails if any item in the command list is not a
            // ShuttleCommand.
            if (SaveokCodefield.Count() > 1)
            {
                return true;
            }
            else
            {
                objLog.Debug("Success: Shuttle Rule helps in determining the SAVE OK Code in Run Command Set for Validation");
                return false;
            }
        }

        #region " Run Methods "

        // 64 bit
        private void CallProcessAsynchGuiRun64bit(string strConnectionString, string strLocale)
        {          
            // A fresh session id per call ties RunTxr to the channel cleanup in finally, which
            // runs whatever the outcome.
            string sessionID = Guid.NewGuid().ToString(); 
            try
            {
                bool connected = false;
                // Starts the scripting server process, then polls until its endpoint accepts a
                // ping.
                GuiScriptingChannel.StartguiScriptingServer();
                objContext = null;
                ObjGuiScriptingProxy = null;
                // Post-increment means a timeout setting of 3 allows attempts with counter 1, 2
                // and 3. A setting of 0 allows none and goes straight to the failure below.
                int counter = 1;
                while (!connected && counter++ <= ApplicationOptions.Instance.GuiScriptingServerChannelTimeout)
                {
                    try
                    {
                        // This object, as the run-status callback, receives duplex calls from the
                        // service. A new context and client are built on each attempt because a
                        // failed client cannot be reused.
                        objContext = new InstanceContext(this);
                        var binding = new NetNamedPipeBinding();
                        // Long send and receive timeouts keep a long-running script from ending
                        // the channel by timeout. The operation timeout is raised further once
                        // connected.
                        binding.SendTimeout = TimeSpan.FromDays(1);
                        binding.ReceiveTimeout = TimeSpan.FromDays(2);

                        ObjGuiScriptingProxy = new GuiScripting64bitClient(objContext, binding, new EndpointAddress("net.pipe://localhost/GuiScripting64bitService"));
                        // Only a successful ping marks the connection. An
                        // EndpointNotFoundException waits one second and retries; any other
                        // exception leaves the loop and the method.
                        ObjGuiScriptingProxy.Ping();
                        connected = true;
                    }
                    catch (EndpointNotFoundException ex)
                    {
                        objLog.Error(ex.Message);
                        Thread.Sleep(1000);
                    }
                }
                if (!connected)
                {
                    Thread.Sleep(1000);
                    // This plain Exception is not matched by either catch below, so it reaches the
                    // caller unchanged after the finally cleanup.
                    throw new Exception("GuiScripting Server could not be started .");
                }

                ObjGuiScriptingProxy.InnerChannel.OperationTimeout = TimeSpan.FromDays(5);

                // The command list is turned into a string so it can cross the pipe inside the
                // options object.
                string txrCommandList = GetCommandsStringToEmbedScript(false);

                ServiceRunOptions objRunOptions = new ServiceRunOptions();

                // The options are copied field by field from runOptions, so runOptions must be set
                // before this call.
                objRunOptions.BlnDebugFlag = runOptions.DebugFlag;
                objRunOptions.CharDebugType = runOptions.DebugType;
                objRunOptions.BlnLicEval = runOptions.LicEval;
                objRunOptions.BlnLicSecure = runOptions.LicSecure;
                objRunOptions.IntMaxNumberOfRecords = MaxRowsToRun;
                objRunOptions.ByteAppEdition = Convert.ToByte(TxApp.ApplicationEdition);
                objRunOptions.StrAppVersion = runOptions.AppVersion;
                objRunOptions.TxrCommandlist = txrCommandList;
                objRunOptions.StrAppName = runOptions.AppName;
                objRunOptions.StrConnectString = strConnectionString;
                objRunOptions.BlnDebugExitOnfirst = runOptions.DebugExitOnFirst;
                objRunOptions.BlnDebugPromptEach = runOptions.DebugPromptOnEach;
                objRunOptions.StrCurCulture = strLocale;
                objRunOptions.IntRunOption = Convert.ToInt32(runOptions.RunType);
                objRunOptions.StrTxrFileName = TxRfilename;
                objRunOptions.AccessDb = _accDbPassword;
                //for email
                objRunOptions.StrEmailAddress = runOptions.EmailAddresses;

                //xml forms
                objRunOptions.XmlDataSource = _xmlDocument;
                objRunOptions.isWebServiceCall = ApplicationOptions.Instance.IsWebServiceCall;


                //For ExcelRange
                if(_datasource is ExcelDataSource)
                {
                    // Looks up the range command by equality with a new RangeOfRows. When none is
                    // found (-1), RangeArray stays unset.
                    int rangeIndex = _commandList.IndexOf(new RangeOfRows());
                    if (rangeIndex != -1)
                            objRunOptions.RangeArray = ((RangeOfRows)_commandList[rangeIndex]).Range;
                }

                //For Pmp
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                {
                    // Enterprise-only settings give the service the connection and central save
                    // details it needs.
                    objRunOptions.StrCallingAppNameforRalnedor = StrAppNameforRalnedor;
                    objRunOptions.StrRalnedorConnstring = RalnedorconnectionString;
                    objRunOptions.BlnSavetoCentral = ChkSaveToCentral;
                    objRunOptions.strHttpCentralPath = StrHttpTxrPath;
                }

                //for Google docs
                if(Datasource is GoogleSpreadSheet)
                {
                    // Spreadsheet account settings are passed only when the data source is a
                    // Google spreadsheet.
                    objRunOptions.GoogleDocUserName = ApplicationOptions.Instance.GoogledocSettingsobj.StrUserName;
                    objRunOptions.GoogleDocPassword = ApplicationOptions.Instance.GoogledocSettingsobj.StrPassword;
                }

                ObjGuiScriptingProxy.RunTxr(objRunOptions,sessionID);
            }
            catch (EndpointNotFoundException ex)
            {
                // Losing the endpoint mid-run drops the proxy, posts an empty status and rethrows
                // with the resource message.
                ObjGuiScriptingProxy = null;
                OnRunStatus(null, new StatusMessageEventArgs(string.Empty));
                objLog.Error(ex.Message);
                throw new Exception(ShuttleResource.IDS_GuiScriptingError);
            }
            catch (System.ServiceModel.FaultException<ShuttleException> ex)
            {
                // A fault from the service marks the run as stopped on error before it is rethrown
                // as ShuttleFileException with the fault text.
                objLog.Error("Exception occured in Guiscripting 64 bit service");
                objLog.Error(ex.Message);
                RunExecutionStatus = RunExecution.StoppedOnError;          
                OnRunStatus(null, new StatusMessageEventArgs(string.Empty));
                throw new ShuttleFileException(ex.Message);
            }
            finally
            {
                CloseGuiScriptingRecordChannel(sessionID);
            }
        }

        #endregion


        public void SendLogForXmlForms(string strXmlDocument)
        {
            // Stores the given XML text in the XmlDocument property.
            XmlDocument = strXmlDocument;
        }


        #region " Events Section "

        private void Datasource_ExcelEditingMode(string message)
        {
            // Passes the data source's message on to df as a status message with a null sender.
            df(null, new StatusMessageEventArgs(message));
        }

        /// <summary>
        /// Each helper below invokes its delegate only when it is not null, so raising an event
        /// with no subscriber does nothing.
        /// </summary>
        private void OnRunStatus(object sender, StatusMessageEventArgs e)
        {
            if (df != null)
            {
                df(sender, e);
            }
        }

        private void OnRunLinkedScript(object sender, RunLinkedScriptEventArgs e)
        {
            // Forwards linked-script requests to dg with the caller's sender and arguments.
            if (dg != null)
            {
                dg(sender, e);
            }
        }

        private void OnRunLinkScriptTopPanel(object sender, RunLinkedScriptEventArgs e)
        {
            // Same forwarding for the top-panel variant, through dh.
            if (dh != null)
            {
                dh(sender, e);
            }
        }

        private void OnNotifyRun(object sender, NotifyRunEventArgs e)
        {
            // Forwards run notifications to di.
            if (di != null)
            {
                di(sender, e);
            }
        }

        private void OnNotifyIconRun(object sender, NotifyRunEventArgs e)
        {
            // Forwards notify-icon run notifications to dk.
            if (dk != null)
            {
                dk(sender, e);
            }
        }

        #endregion

        #region " Write Download Data Methods "

        /// <summary>
        /// For each category of the BAPI XML definition, structures are written in one call and
        /// tables are written row by row into the data source's loop rows. The passed DataSet is
        /// consumed: structure tables are moved out and written table rows are removed.
        /// </summary>
        private void WriteDownloadData(DataSet downloaddataSet)
        {
            // Stays -1 unless this is a web-service call with XmlForms, in which case it takes the
            // server's download list count. The value is passed to GetLoopInfoforCategory.
            int numberofRowstoDownload=-1;
            if (ApplicationOptions.Instance.IsWebServiceCall && _datasource is XmlForms)
            {
                numberofRowstoDownload = _mobjServerInterface.DownloadListCount;
            }
            foreach (Category objCategory in mobjCmdSet.BapiXmlObject.Information.Category)
            {
                #region " Initialize the Look loop parameters "

                List<String> DownloadTableNames = new List<String>();
                int shtCurRow = -1;
                bool blnRows = false;
                // Exit loop if there are no more records to show and return to position of main sheet.
                int shtLoopEndRow = -1;
                string strParentSheetName = string.Empty;
                string strCurrentSheet = string.Empty;

                #endregion

                #region " Process Structures "

                DataSet dscategorystruc = new DataSet();
                foreach (Structure objStructure in objCategory.Structure)
                {
                    if (downloaddataSet.Tables.Contains(objStructure.Name))
                    {
                        if (downloaddataSet.Tables[objStructure.Name].Rows.Count > 0)
                        {
                            DataTable dTableStructure = downloaddataSet.Tables[objStructure.Name];
                            // The table is removed first because a DataTable can belong to only
                            // one DataSet; adding it while still attached would throw.
                            downloaddataSet.Tables.Remove(objStructure.Name);
                            dscategorystruc.Tables.Add(dTableStructure);
                        }
                    }
                }
                // Called for every category, even when no structure matched and the set is empty.
                _datasource.WriteDownloadData(dscategorystruc);
                #endregion

                #region " Process Tables "

                foreach (CommandManager.Table objTable in objCategory.Table)
                {
                    if (downloaddataSet.Tables.Contains(objTable.Name))
                    {
                        if (downloaddataSet.Tables[objTable.Name].Rows.Count > 0)
                        {
                            // The start row comes from the first column's StartRow extended
                            // property. With several non-empty tables, the last one read sets
                            // shtCurRow.
                            shtCurRow = Convert.ToInt16(downloaddataSet.Tables[objTable.Name].Columns[0].ExtendedProperties["StartRow"].ToString());
                            DownloadTableNames.Add(objTable.Name);
                            blnRows = true;
                        }
                    }
                }
                // For a multi-sheet loop, the row steps back by one and is kept as the end row to
                // restore later. The sheet is then switched, which may also move shtCurRow.
                if (blnRows && !string.IsNullOrEmpty(objCategory.MultiLoopInfo))
                {
                    DoWhileCmd ddNextCmd = new DoWhileCmd();
                    ddNextCmd.Parse(objCategory.MultiLoopInfo, 0 , 0);
                    shtCurRow--;
                    shtLoopEndRow = shtCurRow;
                    strParentSheetName = ddNextCmd.ParentSheetName;
                    strCurrentSheet = Datasource.SetCurrentSheetMultisheet(ddNextCmd.CurrentSheetName, ddNextCmd.CurrentColumnName, ddNextCmd.ParentSheetName, ddNextCmd.ParentColumName, ref shtCurRow);
                    if (strCurrentSheet == string.Empty || shtCurRow <= 0)
                    {
                        // This break leaves the category loop, so every remaining category is
                        // skipped, not just this one.
                        break;
                    }
                }
                if (blnRows)
                {
                    // The BAPI data is filtered before any row is written.
                    FilterBapiDataforWholeIfonSAP(DownloadTableNames,downloaddataSet);// Cascading operation required to modify the BAPI data before download

                    #region " Section to download data to loop file/excel "

                    // The number of rows to place is the largest row count among the download
                    // tables, e.g. tables of 3 and 5 rows give 5.
                    int tmpEndDwnRow = -1;
                    foreach (string tblName in DownloadTableNames)
                    {
                        if (downloaddataSet.Tables[tblName].Rows.Count > tmpEndDwnRow)
                            tmpEndDwnRow = downloaddataSet.Tables[tblName].Rows.Count;
                    }
                    long tmpSaveCur;
                    tmpSaveCur = -1;

                    // The current row is saved so single-sheet runs can return to it afterwards.
                    tmpSaveCur = _datasource.GetCurrentRowNumber();
                    // Runs while the data source reports another loop row; shtCurRow is passed by
                    // ref and may be moved by the data source.
                    while (_datasource.GetLoopInfoforCategory(objCategory.LoopHeaderData, objCategory.LoopingRows, objCategory.MultiLoopInfo, ref shtCurRow, strCurrentSheet, numberofRowstoDownload, objCategory.XmlLoopInformation))
                    {
                        _datasource.SetCurrentRowNumber(shtCurRow);
                        // Scans data rows from index 0 and writes only the first one whose
                        // evaluation gives mapped values. Then it breaks, so each sheet row
                        // receives at most one data row. For example, if row 0 yields values, it
                        // goes to the current sheet row and the next sheet row scans from 0 again
                        // over what remains.
                        for (int tmpIndx = 0; tmpIndx < tmpEndDwnRow ; tmpIndx++)
                        {
                            List<DataMappedvalue> dataMappedvalueStruct = EvaluateFinalIfconditionforBapi(downloaddataSet, DownloadTableNames, tmpIndx);
                            if (dataMappedvalueStruct.Count > 0)
                            {
                                foreach (DataMappedvalue IndividualMappedValue in dataMappedvalueStruct)
                                {
                                    string dwnMapval = IndividualMappedValue.MappedValue;
                                    if (!String.IsNullOrEmpty(strCurrentSheet))
                                    {
                                        // On a multi-sheet loop, the part up to the colon is
                                        // dropped, e.g. "Sheet2:B" becomes "B". Without a colon
                                        // IndexOf gives -1 and the whole value is kept.
                                        int indx = IndividualMappedValue.MappedValue.IndexOf(':');
                                        dwnMapval = dwnMapval.Substring(indx + 1);
                                    }
                                    if (_datasource is XmlForms)
                                    {
                                        ((XmlForms)_datasource).WriteDownloadData(objCategory.XmlLoopInformation, shtCurRow, IndividualMappedValue.MappedValue, IndividualMappedValue.Data);
                                    }
                                    else
                                    {
                                        // The address joins column and row, e.g. "B" and 12 give
                                        // "B12". The leading apostrophe makes a spreadsheet keep
                                        // the value as literal text. XmlForms instead receives the
                                        // unstripped mapped value.
                                        _datasource.WriteCell(dwnMapval + shtCurRow, "'" + IndividualMappedValue.Data);
                                    }
                                }
                                foreach (string tblName in DownloadTableNames)
                                {
                                    //removing download data to avoid duplication for the future read
                                    if (downloaddataSet.Tables[tblName].Rows.Count > tmpIndx)
                                    {
                                        // Removing the written row shifts later rows down, which
                                        // is why the next sheet row scans again from index 0.
                                        downloaddataSet.Tables[tblName].Rows.RemoveAt(tmpIndx);
                                    }
                                }
                                // One fewer row is left to place. If no index yields values, the
                                // count is unchanged and looping continues until the data source
                                // reports no further row.
                                tmpEndDwnRow -= 1;
                                break;
                            }
                        }
                        if (tmpEndDwnRow == 0)
                        {
                            break;
                        }
                        shtCurRow++;
                    }
                    #region "Restore the sheet"

                    // Multi-sheet loops return to the parent sheet at the remembered end row, one
                    // before the start row. Otherwise the saved row is restored.
                    if (!string.IsNullOrEmpty(objCategory.MultiLoopInfo))
                    {
                        _datasource.SetCurrentXLSheet(strParentSheetName);
                        _datasource.SetCurrentRowNumber(shtLoopEndRow);
                    }
                    else
                    {
                        _datasource.SetCurrentRowNumber(tmpSaveCur);
                    }

                    #endregion
                    #endregion

                }
                #endregion
            }
        }
        #endregion
    }
}
