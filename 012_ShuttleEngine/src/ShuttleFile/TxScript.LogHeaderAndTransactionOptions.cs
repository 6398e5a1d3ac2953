/*
 * Validates the log-column settings of a run, logs on to SAP, writes or extends the log header in
 * the data source, and configures the SAP transaction object from the script's run commands. Each
 * validation method throws a ShuttleFileException with a formatted resource message at the first
 * rule broken, so only one problem is reported per attempt. SetTransactionOptions builds the
 * transaction through TransactionFactory and then calls SetWfmMode, which writes to that new
 * transaction, so SetWfmMode only works after the transaction exists. The integer run mode picks
 * the behaviour: 1 batch input, 4 WFM batch input, 2 GUI scripting, 3 BAPI, and anything else
 * non-batch. When control data is present, non-batch with controls takes priority over 2 and 3.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DalbeTia;
using DalbeTia.Common;
using DalbeTia.SapTransaction;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.AppOptions;
using ShuttleEngine.UtilityFiles;
using log4net;
using System.Linq;
using System.ServiceModel;
using Talberen.GuiScriptingInterface;
using ShuttleEngine.Resource;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        /// <summary>
        /// Validates warning log structure
        /// </summary>
        /// <param name="pobjLogStruct"></param>
        private void CheckWarningLogField(LogStructure pobjLogStruct)
        {
            objLog.Debug("Warning Log structure validated : Start");
            string IDC_LogCol = string.Empty;
            string IDS_LogCol = string.Empty;
            bool blnColumnExists = false;

            // In cell-based mapping the warning field names a single cell, otherwise a whole
            // column; the label used in error messages follows the same choice. Existence is
            // checked through GoogleUtils whatever the data source.
            if (mobjMappingPatternType == CommandManager.MappingPatternType.CellBased)
            {
                IDS_LogCol = ShuttleResource.IDS_LogCell;
                IDC_LogCol = ShuttleResource.IDC_Warning + " " + ShuttleResource.IDS_LogCell;
                blnColumnExists = GoogleUtils.CellExists(pobjLogStruct.WarningLogField);
            }
            else
            {
                IDS_LogCol = ShuttleResource.IDS_LogColumn;
                IDC_LogCol = ShuttleResource.IDC_Warning + " " + ShuttleResource.IDS_LogColumn;
                blnColumnExists = GoogleUtils.ColumnExists(pobjLogStruct.WarningLogField);
            }

            // A blank field and a field that does not exist both fail with the same invalid-column
            // message.
            if (string.IsNullOrEmpty(pobjLogStruct.WarningLogField) || !blnColumnExists)
            {
                objLog.Error("Warning column field is blank");
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, IDC_LogCol));
            }
            // The warning column must differ from both the log column and the extended log column.
            // The comparison ignores case, so "c" and "C" count as the same column.
            if (pobjLogStruct.LogField.Equals(pobjLogStruct.WarningLogField, StringComparison.InvariantCultureIgnoreCase))
            {
                objLog.Error("Warning column field is equal to log col.");
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_Log_WarnLogCol_diff, IDC_LogCol, IDS_LogCol));
            }
            if (pobjLogStruct.ExtLogField.Equals(pobjLogStruct.WarningLogField, StringComparison.InvariantCultureIgnoreCase))
            {
                objLog.Error("Warning column field is equal to Ext log col.");
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_Log_ExtLogCol_diff, IDC_LogCol, IDS_LogCol));
            }

            objLog.Debug("Warning Log structure validated : Successfully");
        }
        /// <summary>
        /// Validates extended log structure
        /// </summary>
        /// <param name="pobjLogStruct"></param>
        /// <param name="strArg"></param>
        private void CheckExtendedLogField(LogStructure pobjLogStruct, string strArg)
        {
            // For commenting, a log column is required for reporting sap error messages in comments.
            if (pobjLogStruct.ExtLogType == ExtendedLogType.AsComment && pobjLogStruct.LogField.Length == 0)
            {
                objLog.Error("no log column is defined for extended log column feature");
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_forCommentWriting, strArg));
            }

            // With AsText the extended log goes to a column of its own. That column must be
            // non-blank, must exist, must not be a mapped column, and must differ from the log
            // column, checked in that order.
            if (pobjLogStruct.ExtLogType == ExtendedLogType.AsText)
            {
                bool columnExists = false;

                // Google sheets check for a cell or a column depending on the mapping pattern.
                // Other data sources ask for the field in the sheet of the current row source.
                if (_datasource is GoogleSpreadSheet)
                {
                    if (mobjMappingPatternType == CommandManager.MappingPatternType.CellBased)
                        columnExists = GoogleUtils.CellExists(pobjLogStruct.ExtLogField);
                    else
                        columnExists = GoogleUtils.ColumnExists(pobjLogStruct.ExtLogField);
                }
                else
                {
                    columnExists = _datasource.FieldExists(pobjLogStruct.ExtLogField, _datasource.RowSource.SheetName);
                }

                if (pobjLogStruct.ExtLogField.Trim().Length == 0)
                {
                    objLog.Error("Extended column field is blank");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ExtLogCol_Invalid, strArg));
                }

                if (!columnExists)
                {
                    objLog.Error("Extended log column does not exist in the datasource");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ExtLogCol_Invalid, strArg));
                }

                // A false result from LogColOverWriteWarning stops the run, because the column is
                // then treated as a mapped column that may already hold data.
                if (!LogColOverWriteWarning(pobjLogStruct.ExtLogField, string.Empty))
                {
                    objLog.Error("Exteneded log column is a mapped column, so it may contain data");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ExtLogColhasData, strArg, strArg));
                }

                // Unlike the warning checks, this comparison is case-sensitive, and it only
                // applies when both columns are named.
                if ((pobjLogStruct.LogField.Length > 0 && pobjLogStruct.ExtLogField.Length > 0) && pobjLogStruct.LogField.Equals(pobjLogStruct.ExtLogField))
                {
                    objLog.Error("Log column and extended log columns are same");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_Log_ExtLogCol_diff, strArg, strArg));
                }
            }
        }

        /// <summary>
        /// Sets SAP parameters
        /// </summary>
        /// <param name="pobjRunCmds"></param>
        /// <param name="pobjLogStruct"></param>
        private void SAPIntializationsForAlf(ref RunCmds pobjRunCmds, ref LogStructure pobjLogStruct)
        {
            //Use default system.
            if (!String.IsNullOrEmpty(pobjRunCmds.AlfFile) && !_runOptions.LicSecure)
            {
                // Logon happens only when an ALF file is given and LicSecure is off; otherwise the
                // method does nothing. The pre-logon checks receive the logon delay and the
                // keep-alive setting before the connection attempt.
                PreSapLogonChecks(pobjRunCmds.DelayBeforeLogon, _runOptions.KeepConnAlive);

                if (!Sap_Logon(pobjRunCmds.AlfFile,
                    ApplicationOptions.Instance.ProductionServerDefaults.EnableProdServerWarning,
                    pobjRunCmds.LaunchGUI,
                    _runOptions.DebugFlag,
                    pobjRunCmds.TxnCode,
                    _runOptions.LicSecure,
                    pobjRunCmds.NoProductionServerWarning))
                {
                    // On a failed or cancelled logon, the debug flag is cleared and a status
                    // message is raised. The method then returns without running the post-logon
                    // checks and throws no exception. Neither ref parameter is reassigned anywhere
                    // in this method.
                    _runOptions.DebugFlag = false;
                    OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDM_LogonFailedorCancel));
                    objLog.Error("SAP logon was failed");
                    return;
                }
                //Post connection checks
                PostSapLogonChecks(pobjRunCmds.RunMode, pobjRunCmds.TxnCode);
                objLog.Debug("SAP connection is initialized successfully");
            }
        }

        /// <summary>
        /// Appends log header
        /// </summary>
        /// <param name="pobjRunCmds"></param>
        /// <param name="pobjLogStruct"></param>
        /// <param name="plngErrors"></param>
        private void AppendLogHeader(RunCmds pobjRunCmds, LogStructure pobjLogStruct, long plngErrors)
        {
            objLog.Debug("Appending log header in excel datasource");
            // The text starts with a line break so the count lands under the existing header. For
            // example, 3 errors gives "\n" + label + " 3".
            string logHeader = "\n" + ShuttleResource.IDS_NumofErrors + " " + plngErrors;

            if (!string.IsNullOrEmpty(pobjLogStruct.LogField))
            {
                // The cell address is the column name with "1" appended, so "D" becomes "D1". The
                // current first-row header is read and the error count is added after it.
                string cellheaderValue = _datasource.ReadCell(pobjLogStruct.LogField + 1);
                _datasource.SetLogHeaderformat(pobjLogStruct.LogField, (cellheaderValue + logHeader));
            }

            // The extended log column gets the count only in run modes 0 and 4.
            if (pobjRunCmds.RunMode == 0 || pobjRunCmds.RunMode == 4)//Hybro, WFM mode
            {
                if (!string.IsNullOrEmpty(pobjLogStruct.ExtLogField))
                {
                    string ecellheaderValue = _datasource.ReadCell(pobjLogStruct.ExtLogField + 1);
                    _datasource.SetLogHeaderformat(pobjLogStruct.ExtLogField, (ecellheaderValue + logHeader));
                }
            }
            objLog.Debug("Appending Log header is set in excel datasource");
        }

        /// <summary>
        /// Sets log header
        /// </summary>
        /// <param name="pobjRunCmds"></param>
        /// <param name="pobjLogStruct"></param>
        private void SetLogHeader(RunCmds pobjRunCmds, LogStructure pobjLogStruct)
        {
            objLog.Debug("Setting log header in excel datasource");
            // The header is written only for an ExcelDataSource. The Google branch below therefore
            // runs only for a source that is both an ExcelDataSource and a GoogleSpreadSheet.
            if (_datasource is ExcelDataSource)
            {
                // The mode label uses the same precedence as SetTransactionOptions: 1 batch, 4
                // WFM, then controls-present, then 2 GUI scripting, 3 BAPI, and otherwise
                // non-batch without controls.
                string mode = ShuttleResource.IDS_Mode + " " + (pobjRunCmds.RunMode == 1 ? ShuttleResource.IDS_Mode_Batch :
                    pobjRunCmds.RunMode == 4 ? ShuttleResource.IDG_Mode_WFM :
                    (pobjRunCmds.ControlDataPresent ? ShuttleResource.IDS_Mode_NonBatchWithControls : pobjRunCmds.RunMode == 2 ? ShuttleResource.IDS_Mode_GuiScripting : pobjRunCmds.RunMode == 3 ? ShuttleResource.IDG_Mode_Bapi : ShuttleResource.IDS_Mode_NonBatchWithoutControls));
                string rows = string.Empty;
                if (ApplicationOptions.Instance.LogHeaderDetails.ShowStartEndRow)
                {
                    // Set row details                
                    int indexOfStartRow = _commandList.IndexOf(new CommandManager.StartRow());
                    int indexOfStopRow = _commandList.IndexOf(new CommandManager.StopAfterRow());

                    if (indexOfStartRow > -1 && indexOfStopRow > -1)
                    {
                        long startRow = ((StartRow)_commandList[indexOfStartRow]).Number;
                        long endRow = ((StopAfterRow)_commandList[indexOfStopRow]).Number;
                        // StopAfterRow holds a row count, so the last row is start + count − 1.
                        // For example, start 5 and count 10 give end 14. A count of zero or less
                        // shows end 0.
                        endRow = (endRow > 0) ? ((startRow + endRow) - 1) : 0;
                        rows = rows + ShuttleResource.IDS_StartRow + " " + startRow + "  " +
                            ShuttleResource.IDS_EndRow + " " + endRow;
                    }
                }

                // Each optional part is added only when its LogHeaderDetails flag is on, and each
                // ends in a line break; the row line comes last. The server part reads
                // mobjSapSystem.Connector, so the connector must be set before this call.
                string logHeadermessage = _runOptions.AppName + " " + UtilityFunctions.GetAppVersionFromMSI() + "\n" +
                    (ApplicationOptions.Instance.LogHeaderDetails.ShowShuttleFileName ? System.IO.Path.GetFileName(_txRfilename) + "\n" : string.Empty) +
                    (ApplicationOptions.Instance.LogHeaderDetails.ShowDateAndTime ? System.DateTime.Now + "\n" : string.Empty) +
                    (ApplicationOptions.Instance.LogHeaderDetails.ShowRecordingMode ? mode + "\n" : string.Empty) +
                    (ApplicationOptions.Instance.LogHeaderDetails.ShowServerAndUserName ? mobjSapSystem.Connector.SystemName + "-" + mobjSapSystem.Connector.Client + ", " + mobjSapSystem.Connector.UserName + "\n" : string.Empty) +
                    rows;

                if (_datasource is GoogleSpreadSheet)
                {
                    if (!string.IsNullOrEmpty(pobjLogStruct.LogField))
                    {
                        //Following will handle scenario for google spreadsheet, where we have two log column (Log and Extended Log)
                        if (!string.IsNullOrEmpty(pobjLogStruct.ExtLogField) && pobjRunCmds.RunMode == 0)
                        {
                            // With both log columns in run mode 0, the write order follows the
                            // culture-sensitive comparison of the column names. For "B" and "D",
                            // "B" sorts first, so D is written before B; otherwise the log column
                            // is written first.
                            if (pobjLogStruct.LogField.CompareTo(pobjLogStruct.ExtLogField) < 0)
                            {
                                _datasource.SetLogHeaderformat(pobjLogStruct.ExtLogField, ShuttleResource.IDS_ExtLog + " " + logHeadermessage);
                                _datasource.SetLogHeaderformat(pobjLogStruct.LogField, ShuttleResource.IDS_Log + " " + logHeadermessage);
                            }
                            else
                            {
                                _datasource.SetLogHeaderformat(pobjLogStruct.LogField, ShuttleResource.IDS_Log + " " + logHeadermessage);
                                _datasource.SetLogHeaderformat(pobjLogStruct.ExtLogField, ShuttleResource.IDS_ExtLog + " " + logHeadermessage);
                            }
                        }
                        else
                        {
                            _datasource.SetLogHeaderformat(pobjLogStruct.LogField, ShuttleResource.IDS_Log + " " + logHeadermessage);
                        }

                        // only for google spreadsheet, Warning Log Field is added separately
                        if (!string.IsNullOrEmpty(pobjLogStruct.WarningLogField) && pobjLogStruct.WarningLogActive && ApplicationOptions.Instance.DataSourceDefaults.ShowWarningColGoogle)
                        {
                            // The warning column gets only its label, not the header message. This
                            // requires the field to be set, warning logging to be active and
                            // ShowWarningColGoogle to be on. Because the check sits inside the
                            // LogField test, there is no warning header when the log column is
                            // blank.
                            _datasource.SetLogHeaderformat(pobjLogStruct.WarningLogField, ShuttleResource.IDS_WarningLogCol);
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(pobjLogStruct.LogField))
                    {
                        _datasource.SetLogHeaderformat(pobjLogStruct.LogField, ShuttleResource.IDS_Log + " " + logHeadermessage);
                    }

                    // Outside Google sheets the extended header is written in modes 0 and 4, while
                    // the Google branch above writes it only in mode 0.
                    if (pobjRunCmds.RunMode == 0 || pobjRunCmds.RunMode == 4)//HYBRID
                    {
                        if (!string.IsNullOrEmpty(pobjLogStruct.ExtLogField))
                        {
                            _datasource.SetLogHeaderformat(pobjLogStruct.ExtLogField, ShuttleResource.IDS_ExtLog + " " + logHeadermessage);
                        }
                    }
                }
            }
            objLog.Debug("Log header is set in excel datasource");
        }

        /// <summary>
        /// Returns true as soon as any enabled, selected and EnableDisable-flagged field of the
        /// script's BAPI maps as UPLOADFROMDS or READFROMSAP. Structure categories are searched
        /// before table categories. The command list is expected to hold a BapiCommand, since its
        /// index is used without a -1 check.
        /// </summary>
        private bool CheckMappingExists()
        {
            //Get Bapi Command
            int iLoc = CommandList.IndexOf(new BapiCommand());
            Bapi bapi = null;
            BapiCommand bCmd = null;
            bCmd = CommandList[iLoc] as BapiCommand;
            // The BAPI definition is stored as serialized text in the command and is rebuilt here
            // with Controller.DeserializeToObject.
            bapi = Controller.DeserializeToObject(bCmd.Text) as Bapi;
            IEnumerable<Category> categories = null;
            categories = UtilityFunctions.GetStructureCategory(bapi);
            IEnumerable<CommandManager.Fields> mappingFields;

            foreach (var objCategory in categories)
            {
                foreach (var objStructure in objCategory.Structure)
                {
                    // Convert.ToString on an enum value yields its member name, and the match
                    // ignores case, so "uploadfromds" would also count.
                    mappingFields = objStructure.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && (x.MappingType.Equals(Convert.ToString(EnuMappingType.UPLOADFROMDS), StringComparison.InvariantCultureIgnoreCase) || x.MappingType.Equals(Convert.ToString(EnuMappingType.READFROMSAP), StringComparison.InvariantCultureIgnoreCase)));
                    if (mappingFields.Count() > 0)
                        return true;
                }
            }
            categories = UtilityFunctions.GetTableCategories(bapi);

            foreach (var objCategory in categories)
            {
                foreach (var objtable in objCategory.Table)
                {
                    mappingFields = objtable.Fields.Where(x => x.Enable && x.Selected && x.EnableDisable && (x.MappingType.Equals(Convert.ToString(EnuMappingType.UPLOADFROMDS), StringComparison.InvariantCultureIgnoreCase) || x.MappingType.Equals(Convert.ToString(EnuMappingType.READFROMSAP), StringComparison.InvariantCultureIgnoreCase)));
                    if (mappingFields.Count() > 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets transaction object
        /// </summary>
        /// <param name="pobjRunCmds"></param>
        /// <param name="pobjLogStructure"></param>
        private void SetTransactionOptions(RunCmds pobjRunCmds, LogStructure pobjLogStructure, System.Windows.Forms.Form pobjParentForm)
        {
            objLog.Debug("Transaction options are set for Run using log structure and run commands");
            TransactionFactory objTransFactory = new TransactionFactory();
            // The same precedence as the header label applies. ControlDataPresent selects
            // NonBatchInputWithControls even when the run mode is 2 or 3, but not when it is 1 or
            // 4.
            TransactionModes mode = pobjRunCmds.RunMode == 1 ? TransactionModes.BatchInput :
                            (pobjRunCmds.RunMode == 4 ? TransactionModes.WFMBatchInput :
                            (pobjRunCmds.ControlDataPresent ? TransactionModes.NonBatchInputWithControls : pobjRunCmds.RunMode == 2 ? TransactionModes.GuiScripting : pobjRunCmds.RunMode == 3 ? TransactionModes.Bapi : TransactionModes.NonBatchInputWithoutControls));
            // Initialize the Transactin object
            bool useAbap4CallForGuiScripting = false;

            // The ABAP4 call setting is read from the defaults only in GUI scripting mode. A web
            // service call on an SNC connection forces it on in any mode.
            if (pobjRunCmds.RunMode == 2)
                useAbap4CallForGuiScripting = ApplicationOptions.Instance.SapDefaults.UseAbap4CallforGuiScripting;

            objLog.Debug("Websercice call : " + mblnIsWebServiceCall);
            objLog.Debug("SNC mode : " + mobjSapSystem.Connector.SNCMode);

            if (mblnIsWebServiceCall && mobjSapSystem.Connector.SNCMode)
            {
                objLog.Debug("Switch on ABAP4_CALL_TRANSACTION for SSO mode");
                useAbap4CallForGuiScripting = true;
            }

            // The new transaction replaces any earlier one on mobjSapSystem. Everything set below
            // applies to this object.
            mobjSapSystem.Transaction = objTransFactory.InitTransactionObject(
                mobjSapSystem.Connector,
                mode,
                pobjRunCmds.TxnCode,
                ApplicationOptions.Instance.SapDefaults.UseFireFighter,
                pobjParentForm,
                useAbap4CallForGuiScripting);

            //Check for WFM mode and set it back actual mode
            SetWfmMode(pobjRunCmds);
            objTransFactory = null;

            // Only a SapGuiTransaction receives the Excel read and write handlers and the
            // alternative control IDs configured for the transaction code.
            if (mobjSapSystem.Transaction is SapGuiTransaction)
            {
                ((SapGuiTransaction)mobjSapSystem.Transaction).ReadExcelValue += new SapGuiTransaction.ExcelReaderHandler(TxScript_GetExcelValue);
                ((SapGuiTransaction)mobjSapSystem.Transaction).WriteExcelValue += new SapGuiTransaction.ExcelWriterHandler(TxScript_WriteExcelValue);
                mobjSapSystem.Transaction.Options.ListOfAlternativeControlIds = ApplicationOptions.Instance.ShuttleRule.GetListOfAlternativeControlIds(pobjRunCmds.TxnCode);
            }
            objLog.Debug("Transaction object is initialized");
            // The transaction code and mode are assigned again after SetWfmMode has run.
            mobjSapSystem.Transaction.TransactionCode = pobjRunCmds.TxnCode;
            mobjSapSystem.Transaction.Options.TransactionMode = mode;
            // 'S' selects synchronous update, 'A' asynchronous, and any other character local
            // update.
            mobjSapSystem.Transaction.Options.UpdateMode = _sAPUpdateMode == 'S'
                              ? TransactionUpdateModes.Synchronous
                              : (_sAPUpdateMode == 'A'
                                     ? TransactionUpdateModes.Asynchronous
                                     : TransactionUpdateModes.Local);

            if (_runOptions.DebugFlag)
            {
                // Debug type 'E' gives foreground debugging; any other value gives background
                // debugging.
                mobjSapSystem.Transaction.Options.ProcessingMode = (_runOptions.DebugType == 'E' ? TransactionProcessingModes.ForegroundDebug : TransactionProcessingModes.BackgroundDebug);
            }
            else
            {
                mobjSapSystem.Transaction.Options.ProcessingMode = TransactionProcessingModes.Foreground;
            }

            //Always set the value of GenerateExtendedLog, if value is true then Extended log to be gnerated in all the modes
            mobjSapSystem.Transaction.Options.GenerateExtendedLog = pobjLogStructure.ExtLogType == ExtendedLogType.None ? false : true;
            // GenerateExtendedLog above is true for every extended log type except None, whatever
            // the run mode.
            mobjSapSystem.Transaction.Options.TransDebugMsg = _transDebugMsg;
            mobjSapSystem.Transaction.Options.UseNonBatchInputCustomRFM = ApplicationOptions.Instance.SapDefaults.UseNonBatchInputCustomRFM;

            objLog.Debug("Transaction options are set");
        }

        /// <summary>
        /// Sets the transaction's WFMmode from the script's RunMode command. A script whose RunMode
        /// value is 4 is handled as WFM: version 10.4 scripts get "141", and others map the
        /// RunMode's Mode field, where 0 gives "B", 1 gives "NB", other values give "NBC", and -1
        /// leaves it unset. It also copies the trace flag and the GUID.
        /// </summary>
        private void SetWfmMode(RunCmds pobjRunCmds)
        {
            objLog.Debug("Setting WFM mode value");
            int iLoc = 0;

            //Check for WFM mode and set it back actual mode
            iLoc = CommandList.IndexOf(new RunMode());

            // IndexOf returns -1 when the command list has no RunMode, and WFM mode setup is then
            // skipped.
            if (iLoc != -1)
                if ((CommandList[iLoc] as RunMode).Value == 4)//WFM mode
                {
                    objLog.Debug("Active script is a WFM mode script.");
                    iLoc = CommandList.IndexOf(new CommandManager.TxVersion());

                    // The version check is a plain prefix test, so any text starting with "10.4"
                    // selects "141". A missing TxVersion falls through to the Mode-based mapping.
                    if (iLoc != -1 && (CommandList[iLoc] as CommandManager.TxVersion).Text.StartsWith("10.4"))//10.4.1 version
                    {
                        objLog.Debug("Active script is a 10.4.1 version script.");
                        mobjSapSystem.Transaction.Options.WFMmode = "141";
                    }
                    else
                    {
                        objLog.Debug("Active script is a 10.5 version script.");
                        // The lookup is repeated because iLoc was reused for the TxVersion search.
                        iLoc = CommandList.IndexOf(new RunMode());
                        Int16 i = (CommandList[iLoc] as RunMode).Mode;
                        if (i != -1)
                        {
                            if (i == 0)
                            {
                                mobjSapSystem.Transaction.Options.WFMmode = "B";
                            }
                            else if (i == 1)
                            {
                                mobjSapSystem.Transaction.Options.WFMmode = "NB";
                            }
                            else
                            {
                                mobjSapSystem.Transaction.Options.WFMmode = "NBC";
                            }
                        }
                    }

                    // Web service calls take the trace flag from the server interface; other runs
                    // take it from the trace defaults.
                    if (mblnIsWebServiceCall)
                        mobjSapSystem.Transaction.Options.SapTrace = _mobjServerInterface.CreateSapTrace;
                    else
                        mobjSapSystem.Transaction.Options.SapTrace = ApplicationOptions.Instance.TraceDefaults.SapTraceOn;

                    // The script GUID is copied into the transaction data only when a TxGuid
                    // command exists.
                    iLoc = CommandList.IndexOf(new CommandManager.TxGuid());
                    if (iLoc != -1)
                        mobjSapSystem.Transaction.Data.ObjGuid = (CommandList[iLoc] as CommandManager.TxGuid).Value;
                }
                else if (pobjRunCmds.RunMode == 4)//NB/BATCH mode
                {
                    // Reached when the script's own RunMode is not 4 but the run commands ask for
                    // mode 4. The WFM mode is then derived from the script's value: 1 gives "B",
                    // otherwise "NBC" with control data or "NB" without. This mapping uses Value,
                    // unlike the Mode-based mapping above.
                    objLog.Debug("Active script is a NB/NBC/B mode script.");

                    // iLoc still points at the RunMode command here, since this branch is reached
                    // only when that lookup succeeded.
                    int runmode = (CommandList[iLoc] as RunMode).Value;
                    if (runmode == 1)//B
                    {
                        mobjSapSystem.Transaction.Options.WFMmode = "B";
                    }
                    else
                    {
                        if (pobjRunCmds.ControlDataPresent)
                        {
                            mobjSapSystem.Transaction.Options.WFMmode = "NBC";
                        }
                        else
                        {
                            mobjSapSystem.Transaction.Options.WFMmode = "NB";
                        }
                    }
                }
            objLog.Debug("Setting WFM mode value: done");
        }
    }
}
