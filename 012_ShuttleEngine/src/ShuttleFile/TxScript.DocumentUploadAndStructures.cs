/*
 * Chains one script run into the next on a server run, uploads an attached document to SAP, and
 * defines the option and log holder types that a run reads and fills. Feature-control and
 * next-file lookups pass a request table and a response table to dl inside a RalneDorEventArgs,
 * then read the response back by row position. RunNextScriptServerRunner builds a comma-separated
 * parameter string and calls Open with it. It then starts Run or RunBapi, but only after
 * PreRunChecks passes. ProcessDocumentUpload gathers the file, key and object name and uploads
 * them through BapiTransaction. It then appends the outcome to the shared objLogStruct and writes
 * that to the data source.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.ServiceModel;
using System.Xml;
using System.Windows.Forms;

using Talberen.GuiScriptingInterface;
using DalbeTia;
using DalbeTia.SapTransaction;

using ICSharpCode.SharpZipLib.Zip;
using log4net;
using SpreadsheetGear;

using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region ENUM
        public enum RunType
        {
            Debug,
            RunOnErrors,
            RunNotPosted,
            Run
        }
        public enum RunExecution
        {
            None,
            StoppedByUser,
            StoppedOnError,
            Finished
        }
        public enum ExtendedLogType
        {
            None,
            AsComment,
            AsText
        }
        #endregion ENUM
        /// <summary>
        /// One logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Declarations

        private static bool _googleLicenceTicket = false;

        public static string StrDelimiter = "@*#&";
        public string StrHttpTxrPath { get; set; }
        /// <summary>
        /// Static, so every TxScript instance shares it; being a dictionary, it keeps one set of
        /// date and decimal formats per system user key.
        /// </summary>
        public static Dictionary<SystemUserDetails, SapDateDecimalFormats> UserSpecificDateDecimalFormats = new Dictionary<SystemUserDetails, SapDateDecimalFormats>();
        #endregion Declarations

        #region Methods
        /// <summary>
        /// RalnedorEvent handler. This method communicate with outside wihle invoking the eshident stuff to fire events in ralnedor
        /// </summary>
        private void RalnedorEventForRunCmdSet(ref RunCmds pobjRunCmds)
        {
            // When dl is null nothing is requested and pobjRunCmds keeps all its current values.
            if (dl != null)
            {
                //CYCLE 1 -> checck control over feature key.
                DataTable dtblfetName = new DataTable();
                // The request lists the keys in a fixed order, and the response rows below are
                // read by position 0, 1 and 2, so the answers must come back in that same order.
                dtblfetName.Columns.Add(new DataColumn("FeatureKey", System.Type.GetType("System.String")));

                DataRow tblArgsrw_c = dtblfetName.NewRow();
                tblArgsrw_c["FeatureKey"] = "c";//SecureServerRunNotPosted
                dtblfetName.Rows.Add(tblArgsrw_c);


                DataRow tblArgsrw_b = dtblfetName.NewRow();
                tblArgsrw_b["FeatureKey"] = "b";//SecureServerBackupSAPData
                dtblfetName.Rows.Add(tblArgsrw_b);

                DataRow tblArgsrw_e = dtblfetName.NewRow();
                tblArgsrw_e["FeatureKey"] = "e";//SecureServerNoProdSvrWarning
                dtblfetName.Rows.Add(tblArgsrw_e);


                // Response table to be filled: a true ReturnValue marks the feature as
                // server-controlled, and FeatureValue carries its setting as text that is
                // converted to Boolean.
                DataTable dtblReturnValue = new DataTable();
                dtblReturnValue.Columns.Add(new DataColumn("ReturnValue", System.Type.GetType("System.Boolean")));
                dtblReturnValue.Columns.Add(new DataColumn("FeatureValue", System.Type.GetType("System.String")));
                dtblReturnValue.Columns.Add(new DataColumn("FeatureKey", System.Type.GetType("System.String")));
                RalnedorEvents.RalneDorEventArgs evtt = new RalnedorEvents.RalneDorEventArgs(dtblfetName, dtblReturnValue);






                dl(RalnedorEvents.RalnedorEventType.CheckControlledFeature, evtt);


                DataRow dr1 = evtt.OutTable.Rows[0];
                if (Convert.ToBoolean(dr1["ReturnValue"]))
                {
                    // FeatureValue must be convertible to Boolean, such as True or False, or
                    // Convert throws.
                    pobjRunCmds.ServerValueOfRunNotPosted = System.Convert.ToBoolean(dr1["FeatureValue"]);

                    pobjRunCmds.ServerControlsRunNotPosted = true;
                }



                DataRow dr2 = evtt.OutTable.Rows[1];
                if (Convert.ToBoolean(dr2["ReturnValue"]))
                {
                    string stBk = string.Empty;
                    if (Convert.ToBoolean(dr2["FeatureValue"]))
                    {
                        // An enabled backup gets a row source named BK_ plus the current local
                        // time as yyyyMMdd_HHmmss; a controlled but disabled backup still sets the
                        // control flag, with an empty row source.
                        stBk = "BK_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
                    }
                    // Only Excel and Access data sources take the backup settings; for any other
                    // source row 1 is read but changes nothing.
                    if (this._datasource is ExcelDataSource || this._datasource is MsAccess)
                    {
                        //If validate run is false then backup run data.
                        if (!this._validateRunData)
                        {
                            pobjRunCmds.ServerControlsBackupSAPData = true;
                            pobjRunCmds.BackupSAPData_Rowsource = stBk;
                        }
                    }


                }

                // A command-line Run always suppresses the production-server warning and returns
                // before row 2 is read, so the server's answer for the third key has no effect
                // there.
                if (CommandLineParameterHandler.CommandCall_Action == CommandLineParameterHandler.ActionOnFile.Run)
                {
                    pobjRunCmds.NoProductionServerWarning = true;
                    return;
                }

                DataRow dr3 = evtt.OutTable.Rows[2];
                if (Convert.ToBoolean(dr3["ReturnValue"]))
                {
                    pobjRunCmds.ServerControlsNoProdSvrWarning = true;
                    // Stored inverted: a FeatureValue of true gives false here, and false gives
                    // true.
                    pobjRunCmds.ServerValueOfNoProdSvrWarning = (!System.Convert.ToBoolean(dr3["FeatureValue"]));
                }
            }
        }

        /// <summary>
        /// Asks dl for the next shuttle file name. The table is pre-filled with ReturnValue false
        /// and an empty name, so the caller gets that default if nothing is written. The row is
        /// read from the local table rather than evtt.OutTable, so the answer has to be written
        /// into the table passed in, not into a replacement table.
        /// </summary>
        private DataRow GetNextTxrName_ralnedor()
        {
            DataTable dtblRetLocValue = new DataTable();
            dtblRetLocValue.Columns.Add("ReturnValue", System.Type.GetType("System.Boolean"));
            dtblRetLocValue.Columns.Add("ShuttleFileName", System.Type.GetType("System.String"));

            DataRow tblArgsrw_f = dtblRetLocValue.NewRow();
            tblArgsrw_f["ReturnValue"] = false;
            tblArgsrw_f["ShuttleFileName"] = string.Empty;
            dtblRetLocValue.Rows.Add(tblArgsrw_f);

            RalnedorEvents.RalneDorEventArgs evtt = new RalnedorEvents.RalneDorEventArgs(null, dtblRetLocValue);
            dl(RalnedorEvents.RalnedorEventType.GetNextTxrName, evtt);

            DataRow dr1 = dtblRetLocValue.Rows[0];

            return dr1;
        }


        /// <summary>
        /// The first table received is adopted as the ROI table itself; each later call copies only
        /// its first row into it, so a later table with no rows throws on Rows[0].
        /// </summary>
        private void LogViewerMgr_TalberenServiceEvent(DataTable dtLogViewer)
        {
            if (_mobjServerInterface != null)
            {
                if (_mobjServerInterface.ROIDataTable == null)
                {
                    _mobjServerInterface.ROIDataTable = dtLogViewer;
                }
                else
                {
                    _mobjServerInterface.ROIDataTable.ImportRow(dtLogViewer.Rows[0]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the command set's tables for the current scripting mode and the connection's
        /// Unicode setting, then empties the run data and clears UploadVariableFound, so a new pass
        /// starts without rows or flags left from the previous one.
        /// </summary>
        private void InitializeTablesAgain(RunCmds objRunCmds)
        {
            this.mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode, this.mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            this.mobjCmdSet.ObjDtRunData.Clear();
            this.mobjCmdSet.UploadVariableFound = false;
        }

        /// <summary>
        /// Returns true only when a command group headed by an IfCmd appears before the first field
        /// that uploads from the data source; reaching that field returns false and stops the scan.
        /// Example: [If group, upload field] gives false, [upload field, If group] gives false, and
        /// [If group, other field] gives true.
        /// </summary>
        private bool SetIfPropertiesForRun()
        {
            bool blnRetVal = false;
            foreach (object cmd in mobjCmdSet.RunCommandArray)
            {
                if (cmd is ArrayList)
                {
                    // Only the first element of a group is checked, so a group not headed by IfCmd
                    // counts for nothing.
                    if (((ArrayList)cmd)[0] is IfCmd)
                    {
                        blnRetVal = true;
                    }
                }
                else if ((cmd is FieldCmd) && ((FieldCmd)cmd).MappingType == EnuMappingType.UPLOADFROMDS)
                {
                    blnRetVal = false;
                    break;

                }
            }
            return blnRetVal;
        }

        /// <summary>
        /// Reduces a GUI scripting id to a bare field name. It keeps the text before the first dot,
        /// strips a ctxt, txt, cmb, btn or chk prefix in any case, and cuts at the first '['.
        /// Example: 'txtFIELD[1].text' becomes 'txtFIELD[1]', then 'FIELD[1]', then 'FIELD'. The
        /// input must contain a dot, since IndexOf returning -1 makes Substring throw.
        /// </summary>
        private string FormatGuiScriptingFieldName(string tabFieldName)
        {
            int i = -1;

            i = tabFieldName.IndexOf(".");
            tabFieldName = tabFieldName.Substring(0, i);

            if ((tabFieldName.Contains("()")))
            {
                // A name containing '()' is blanked, matches no prefix below, and comes back as an
                // empty string.
                tabFieldName = string.Empty;
            }

            if ((tabFieldName.StartsWith("ctxt", StringComparison.InvariantCultureIgnoreCase) == true))
            {
                tabFieldName = tabFieldName.Substring(4);
                int strinx = tabFieldName.IndexOf('[');
                if (strinx != -1)
                {
                    tabFieldName = tabFieldName.Substring(0, strinx);
                }
            }
            else if ((tabFieldName.StartsWith("txt", StringComparison.InvariantCultureIgnoreCase) == true)
                    || (tabFieldName.StartsWith("cmb", StringComparison.InvariantCultureIgnoreCase) == true)
                    || (tabFieldName.StartsWith("btn", StringComparison.InvariantCultureIgnoreCase) == true)
                    || (tabFieldName.StartsWith("chk", StringComparison.InvariantCultureIgnoreCase) == true))
            {
                tabFieldName = tabFieldName.Substring(3);
                int strinx = tabFieldName.IndexOf('[');
                if (strinx != -1)
                {
                    tabFieldName = tabFieldName.Substring(0, strinx);
                }
            }
            return tabFieldName;
        }

        /// <summary>
        /// Chains the next script of a server run: it reads carry-on settings from this script,
        /// builds the parameter string for the next one, opens it and runs it.
        /// </summary>
        private void RunNextScriptServerRunner()
        {
            long lngStartRow = 0;
            long lngTotalCount = 0;
            string strNextScriptFileName = string.Empty;
            string strDataFileName = string.Empty;
            string strSheetName = string.Empty;
            bool blnCarryOnSheet = false;
            try
            {
                // A linked-script command in the current list supplies the carry-on flags and is
                // removed from the list before the next script is opened.
                int intIndex = this.CommandList.IndexOf(new LinkedScript());
                if (intIndex > -1)
                {
                    if (((LinkedScript)this.CommandList[intIndex]).CarryOnStartRow == true)
                    {
                        // RangeArray[0,0] is the first row of the current range, and the count is
                        // last minus first plus one; rows 5 to 14 give start 5 and count 10.
                        lngStartRow = this.Datasource.RangeArray[0, 0];
                        lngTotalCount = (this.Datasource.RangeArray[0, 1] - this.Datasource.RangeArray[0, 0] + 1);

                    }
                    blnCarryOnSheet = ((LinkedScript)this.CommandList[intIndex]).CarryOnSheet;
                    this.CommandList.RemoveAt(intIndex);
                }
                // A missing entry at CurrScriptIndex ends the chain without running anything.
                if (ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[ServerInterfaceObject.CurrScriptIndex] == null)
                    return;
                if (!String.IsNullOrEmpty(ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[ServerInterfaceObject.CurrScriptIndex].ScriptName))
                    strNextScriptFileName = ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[ServerInterfaceObject.CurrScriptIndex].ScriptName;
                // The data file and sheet always come from entry 0, while the script name and
                // stream come from the current index.
                strDataFileName = ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[0].DataSourceName;
                if (!blnCarryOnSheet)
                {
                    strSheetName = string.Empty;
                }
                else
                {
                    strSheetName = ",#S1" + ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[0].SheetName;
                }
                // Example with script A.txr, data file D.xlsx, connection C and no sheet carry-on:
                // 'A.txr,#F1D.xlsx,#ALC,#XSCLOSE,END'.
                string sbldrCLParm = strNextScriptFileName + ",#F1" + strDataFileName
                    + ",#AL" + ServerInterfaceObject.SAPConnectionString + strSheetName + ",#XSCLOSE,END";
                // A start row of 0 means no row was carried, so no range is appended; start 5 with
                // count 10 appends ',+SR5,+SA10'.
                if (lngStartRow != 0)
                {
                    sbldrCLParm = sbldrCLParm + ",+SR" + lngStartRow + ",+SA" + lngTotalCount;
                }
                this.Open(ServerInterfaceObject.AutoPostProperties.ObjScriptInfo[ServerInterfaceObject.CurrScriptIndex].ScriptStream, string.Empty, sbldrCLParm);


                this.TxRfilename = strNextScriptFileName;
                // Nothing runs unless PreRunChecks passes.
                if (this.PreRunChecks())
                {
                    // For a BAPI script, the function module and commit flag are taken from its
                    // Bapi command before RunBapi is called; without one, the current values stay.
                    if (this.IsBapiShuttleFile)
                    {
                        int i = this.CommandList.IndexOf(new Bapi());
                        if (i > -1)
                        {
                            Bapi objBapi = this.CommandList[i] as Bapi;
                            FunctionModule = objBapi.Information.FunctionModuleName;
                            CommitRequired = objBapi.Information.CommitRequired;

                        }
                        RunBapi(false/*Supporting Server Activator*/, null);
                    }
                    else
                    {
                        Run(false/*Supporting Server Activator*/, null);
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure while chaining is only written at debug level, so the next script
                // does not run and no error reaches the caller.
                objLog.Debug(e.Message);
            }
        }
        /// <summary>
        /// This method process the documents uploaded by the user
        /// </summary>
        private void ProcessDocumentUpload()
        {

            // Outcome text appended to the log after the upload; the early returns below leave the
            // method with nothing logged.
            String logContent = string.Empty;
            try
            {

                if (ApplicationOptions.Instance.IsWebServiceCall == false && this._datasource is XmlForms)
                    return; //If it is not a webservice call and it is Xml from fill, do nothing
                // check if Document Upload is configured for the shuttle file
                int intIndex = this._commandList.IndexOf(new DocumentUploadCmd());
                if (intIndex > -1)
                {
                    SapDocumentUploadInfo objDocumentUploadInfo = new SapDocumentUploadInfo();



                    DocumentUploadCmd objDocumentUploadCmd = (DocumentUploadCmd)_commandList[intIndex];
                    // Fixed-value fields hold their constant in MappedColName, so it is copied
                    // into Value before the row is read and the object key is built.
                    var fields = objDocumentUploadCmd.DocUploadObject.ObjectFields.Where(x => x.MappingType == EnuMappingType.FIXEDVALUEUPLOAD).ToList();
                    fields.ForEach(x => x.Value = x.MappedColName);
                    // get the name of the upload file
                    if (this._datasource is ExcelDataSource)
                    {
                        ((ExcelDataSource)_datasource).GetDocumentUploadRow(objDocumentUploadCmd.DocUploadObject, this.objRunCmds.FirstLoopIdentifier);

                        if (ApplicationOptions.Instance.DataSourceDefaults.TrimData)
                        {

                            objDocumentUploadCmd.DocUploadObject.ObjectFields.ForEach(x =>
                                                                                {
                                                                                    if (!string.IsNullOrEmpty(x.Value)) x.Value = x.Value.Trim();
                                                                                });

                        }


                        // The path comes from the DOC-ATCH_FILE field; if no field has that name,
                        // First throws. The whole file is then read into memory, and a missing
                        // file also throws; both are logged as failures.
                        objDocumentUploadInfo.FileName = objDocumentUploadCmd.DocUploadObject.ObjectFields.Where(x => x.Name.Equals("DOC-ATCH_FILE", StringComparison.InvariantCultureIgnoreCase)).First().Value;
                        //init the file bytes
                        objDocumentUploadInfo.FileByteArray = File.ReadAllBytes(objDocumentUploadInfo.FileName);
                        //get the key value
                        objDocumentUploadInfo.ObjectKey = DocumentUploadManager.Instance.GetObjectKeyFromValues(objDocumentUploadCmd.DocUploadObject);
                        intIndex = _commandList.IndexOf(new SAPTxnName());
                        // The upload object is looked up by the transaction code held in the
                        // SAPTxnName command, so the script has to contain one.
                        objDocumentUploadInfo.ObjectName = ApplicationOptions.Instance.ShuttleRule.GetDocumentUploadObjectForTCode(((SAPTxnName)_commandList[intIndex]).Text).ObjectName;


                    }
                    else if (ApplicationOptions.Instance.IsWebServiceCall == true && this._datasource is XmlForms)
                    {
                        // For XML forms called as a web service, the upload details come ready
                        // from the server interface and may be null.
                        objDocumentUploadInfo = _mobjServerInterface.DocumentUploadInfo;
                    }

                    // A null info returns before anything is written to the log.
                    if (objDocumentUploadInfo == null)
                        return;


                    //write the attachment
                    BapiTransaction.UploadDocument(objDocumentUploadInfo, this.mobjSapSystem.Connector.SapConnectionObj);
                    logContent = ShuttleResource.IDM_DocUploadSuccess;


                }
                else
                {
                    return;
                }
            }
            catch (Exception exSupport)
            {
                // Any exception, whether from a missing field, a missing file or a failed upload,
                // becomes a failure message with its text and sets LogError.
                logContent +=
                    ShuttleResource.IDM_DocUploadFailure + ":" + exSupport.Message;
                objLogStruct.LogError = true;
            }

            // The document row is written only inside a loop run, marked by a non-empty
            // FirstLoopIdentifier; the flag is reset after the write so later log writes do not
            // carry it.
            if (!string.IsNullOrEmpty(this.objRunCmds.FirstLoopIdentifier))
                this.objLogStruct.WriteDocumentRow = true;

            // The outcome is appended on a new line after any message already held in LogFieldMsg.
            this.objLogStruct.LogFieldMsg = this.objLogStruct.LogFieldMsg + "\n" + logContent;
            this._datasource.WriteLog(objLogStruct);
            if (_datasource is XmlForms)
            {
                // XML form sources hold their own document, so it is copied back after the log is
                // written.
                _xmlDocument = _datasource.XmlDocument;
            }
            this.objLogStruct.WriteDocumentRow = false;
        }

        /// <summary>
        /// True only for an enabled FieldCmd whose user-defined type is DATE in any case and whose
        /// mapping does not read from SAP; any other command gives false.
        /// </summary>
        private static bool IsEnabledDateUploadField(ShuttleCommand cmd)
        {
            FieldCmd fieldCmd = cmd as FieldCmd;
            return fieldCmd != null
                && fieldCmd.Enable
                && fieldCmd.MappingType != EnuMappingType.READFROMSAP
                && string.Compare(fieldCmd.UserDefinedFieldType, "DATE", StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        #endregion Methods

        #region Structure

        /// <summary>
        /// State kept while skipping screens: LngExcelRow starts at -1 before any row is set, the
        /// mode starts as Normal, and AlstOriginalCommandSet is null until assigned.
        /// </summary>
        private class SkipScreenProperties
        {
            public System.Collections.ArrayList AlstOriginalCommandSet = null;
            public long LngExcelRow { get; set; }
            public bool BlnFirstRun { get; set; }
            public ReadIfonSAP ObjReadIfonSAP { get; set; }
            public DalbeTia.Common.TransactionProcessingModes ObjOriginalMode { get; set; }
            public SkipScreenProperties()
            {
                LngExcelRow = -1;
                ObjOriginalMode = DalbeTia.Common.TransactionProcessingModes.Normal;

            }
        }

        /// <summary>
        /// Log settings handed to the data source's WriteLog. Strings start empty and
        /// LineItemPresent starts true, while LogError and RunOnErrors start false by default.
        /// </summary>
        public class LogStructure
        {
            public LogStructure()
            {
                ExtLogField = string.Empty;
                ExtLogType = ExtendedLogType.None;
                ExtLogFieldMsg = string.Empty;
                ValidateLogField = string.Empty;
                WarningLogField = string.Empty;
                WarningLogActive = false;
                LogField = string.Empty;
                LogFieldMsg = string.Empty;
                HeaderSheetName = string.Empty;
                LineItemPresent = true;
                WriteDocumentRow = false;
            }
            public string LogField { get; set; }
            public string ValidateLogField { get; set; }
            public string WarningLogField { get; set; }
            public bool WarningLogActive { get; set; }
            public string LogFieldMsg { get; set; }
            public string ExtLogField { get; set; }
            public ExtendedLogType ExtLogType { get; set; }
            public string ExtLogFieldMsg { get; set; }
            public bool LogError { get; set; }
            public bool RunOnErrors { get; set; }
            public string HeaderSheetName { get; set; }
            public bool LineItemPresent { get; set; }
            public bool WriteDocumentRow { get; set; }
        }
        /// <summary>
        /// Settings filled before a run; each ServerControls and ServerValueOf pair records whether
        /// the server decided a setting and what it decided.
        /// </summary>
        public class RunCmds
        {
            public RunCmds()
            {
                // Forty translation slots, all null after the clear.
                MessageTranslationArray = new string[40];
                Array.Clear(MessageTranslationArray, 0, MessageTranslationArray.Length);
                AlfFile = string.Empty;
                NextTxrName = string.Empty;
                // The skip indicator is taken from the options only when its use is switched on;
                // otherwise it is empty.
                if (ApplicationOptions.Instance.DataSourceDefaults.UseSkipFieldIndicator)
                {
                    SkipFieldIndicator = ApplicationOptions.Instance.DataSourceDefaults.SkipFieldIndicator;
                }
                else
                {
                    SkipFieldIndicator = string.Empty;
                }
                TxnCode = string.Empty;
                BackupSAPData_Rowsource = string.Empty;
                FirstLoopIdentifier = string.Empty;
                MapperSheetType = MapperSheetType.Native;
                LoopCount = 0;
                LoopKeyValue = string.Empty;
            }
            public bool LaunchGUI { get; set; }
            public bool ControlDataPresent { get; set; }
            public string NextTxrName { get; set; }
            public string AlfFile { get; set; }
            public string TxnCode { get; set; }
            public int DelayBeforeLogon { get; set; }
            public int DelayBetweenTxn { get; set; }
            public short RunMode { get; set; }
            public bool ReadFromSAPExists { get; set; }
            public bool IfOnSapField { get; set; }
            public bool IfOnSapScreen { get; set; }
            public bool ReadFromSap_Ignore { get; set; }
            public string[] MessageTranslationArray { get; set; }
            public bool RunOnErrors { get; set; }
            public bool RunNotPosted { get; set; }
            public bool GuiScriptingMode { get; set; }

            public bool ServerControlsRunNotPosted { get; set; }
            public bool ServerValueOfRunNotPosted { get; set; }
            public bool ServerControlsBackupSAPData { get; set; }
            public string ServerValueOfBackupSAPData { get; set; }
            public bool ServerControlsNoProdSvrWarning { get; set; }
            public bool ServerValueOfNoProdSvrWarning { get; set; }


            public bool KeepConnectionAlive { get; set; }
            public bool NoProductionServerWarning { get; set; }
            //ExtendedLog Messages
            public bool ExtendedMessage { get; set; }

            public long SaveDSAfterInterval { get; set; }
            public bool CloseDSAfterRun { get; set; }

            public bool CloseAppAfterRun { get; set; }
            public bool IfOrDoExists { get; set; }
            public string SkipFieldIndicator { get; set; }
            public string BackupSAPData_Rowsource { get; set; }
            public int EndSessionValue { get; set; }
            public bool GetSetValue { get; set; }
            public int CatVerbsTableCmdIndex { get; set; }
            public int CatVarsTableCmdIndex { get; set; }
            public int CatDpFldTableCmdIndex { get; set; }
            public int CatDpTabTableCmdIndex { get; set; }
            public string FirstLoopIdentifier { get; set; }
            public MapperSheetType MapperSheetType { get; set; }
            /// <summary>
            /// Not set by the constructor, so it is null until assigned.
            /// </summary>
            public List<string> XLSheetList { get; set; }
            public int LoopCount { get; set; }
            public string LoopKeyValue { get; set; }
            public bool AppendTimeStampLog { get; set; }

        }
        /// <summary>
        /// Options for a run; the three string options start empty.
        /// </summary>
        public class RunOptions
        {
            private int _delayForCpuPerformance;
            public RunOptions()
            {
                EmailAddresses = string.Empty;
                AppVersion = string.Empty;
                AppName = string.Empty;
            }
            public string AppVersion { get; set; }
            public string AppName { get; set; }
            public char DebugType { get; set; }
            public bool DebugFlag { get; set; }
            public bool DebugExitOnFirst { get; set; }
            public bool DebugPromptOnEach { get; set; }
            public bool KeepConnAlive { get; set; }
            public bool KeepConnExist { get; set; }
            public bool Command_Call { get; set; }
            public RunType RunType { get; set; }
            public bool LicEval { get; set; }
            public bool LicSecure { get; set; }
            public string EmailAddresses { get; set; }
            public bool IsWebServiceCall { get; set; }
            public bool ValidateRunData { get; set; }
            public bool CheckForFieldLengthDuringBackup { get; set; }
            /// <summary>
            /// Values outside 50 to 300 are replaced by 100: 49 and 301 become 100, while 50 and
            /// 300 are kept. Before any set, the value is 0.
            /// </summary>
            public int DelayForCpuPerformance
            {
                get
                {
                    return _delayForCpuPerformance;
                }
                set
                {
                    _delayForCpuPerformance = value;

                    if (_delayForCpuPerformance < 50 || _delayForCpuPerformance > 300)
                        _delayForCpuPerformance = 100;
                }

            }
        }

        private enum FurtherOperation
        {
            Proceed,
            Stop,
            None
        }

        internal class DataMappedvalue
        {
            public string MappedValue { get; set; }
            public string Data { get; set; }

        }
        public enum MailSendingState
        {
            SendComplete,
            Sending,
            Failed,
            NotSent
        }

        #endregion Structure

        private static int maxRowsToRun = 25;

    }

    /// <summary>
    /// Serializable pair holding the date and decimal formats of a source and of a destination.
    /// </summary>
    [Serializable]
    public class SapSourcedestDateDecformats
    {
        public SapDateDecimalFormats SourceDatedecformats;
        public SapDateDecimalFormats DestDatedecimalformats;

    }
}
