/*
 * Finishes and chains script runs against SAP. It filters and evaluates downloaded BAPI tables by
 * their IFCONDITION lists, and ends a run by logging off, closing the GUI connection, saving the
 * data source and sending notification mail. It also follows a linked next script, later reopens
 * the first one, and tears down per-run state. PostRun decides whether the SAP log should be
 * closed, ProcessLinkedScript opens the next script through GetCommandLineParameter and Open, and
 * RunFinally resets the shared fields objRunCmds, objLogStruct, blnCloseWorkbook and
 * blnProcessLinkedTxr. mblnLinkedTxr ties them together: once set by ProcessLinkedScript, it makes
 * PostRun return false and makes RunFinally or ProcessLinkedScript reopen the parent script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using DalbeTia;
using DalbeTia.Common;
using DalbeTia.SapTransaction;
using Talberen.GuiScriptingInterface;
using DocsEntry = Google.GData.Documents.DocumentEntry;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Google.GData.Client;
using Google.GData.Documents;
using Google.GData.Spreadsheets;
using SpreadsheetGear;
using ShuttleEngine.CommandManager;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.DataSources;
using ShuttleEngine.AppOptions;
using ShuttleEngine.Resource;
using log4net;


namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Class to run a script against a live SAP system
    /// </summary>
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region Filter Dataset for Ifon SAP

        /// <summary>
        /// Removes rows from a downloaded BAPI dataset using IfOnSAP conditions shared by every
        /// column of every listed table. The tables are treated as parallel: row j of each table
        /// belongs to the same record, so a failing row is removed at the same index in all of
        /// them. Nothing is filtered unless every column has a non-empty IFCONDITION list and at
        /// least one condition is common to all of them.
        /// </summary>
        private void FilterBapiDataforWholeIfonSAP(List<string> listtablesinDataSet, DataSet downloaddataSet)
        {
            List<string> filteredifOnSAPconditions = new List<string>();
            // Candidate conditions come only from the first column of the first listed table. The
            // list of names must not be empty, because indexing element 0 of an empty List throws.
            // If that column has no IFCONDITION, the candidate list stays empty and the table loop
            // below exits at once.
            if (downloaddataSet.Tables[listtablesinDataSet[0]].Columns[0].ExtendedProperties.Contains("IFCONDITION"))
            {
                IfCmd ifcondition = null;
                List<string> condition = (List<string>)downloaddataSet.Tables[listtablesinDataSet[0]].Columns[0].ExtendedProperties["IFCONDITION"];
                foreach (string conditionvalue in condition)
                {
                    ifcondition = new IfCmd();
                    ifcondition.Parse(conditionvalue, 0, 0);
                    // Only IfOnSAPField conditions that compare with a value, not with another
                    // field, become candidates, because the row check below compares one cell with
                    // the parsed right-hand operands.
                    if (ifcondition.IfType == IfCmd.EnuIfType.IfOnSAPField)
                    {
                        if (!ifcondition.IsFieldCompare)
                            filteredifOnSAPconditions.Add(conditionvalue);
                    }
                }
                // This returns early only when the first column's list is empty. A non-empty list
                // with no qualifying conditions falls through, but the next loop then breaks on
                // its first pass.
                if (condition.Count == 0)
                    return;
            }

            foreach (string tablename in listtablesinDataSet)
            {
                // Stops scanning once the candidate set is empty, or once a column has set it to
                // null to cancel whole-set filtering.
                if (filteredifOnSAPconditions == null || filteredifOnSAPconditions.Count == 0)
                    break;

                DataTable dt = downloaddataSet.Tables[tablename];
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ExtendedProperties.Contains("IFCONDITION"))
                    {
                        List<string> condition = (List<string>)dc.ExtendedProperties["IFCONDITION"];
                        if (condition.Count == 0)
                        {
                            filteredifOnSAPconditions = null;
                            break;
                        }

                        // Intersects the candidates with this column's conditions. i and length
                        // are stepped back after RemoveAt because the next element shifts into
                        // slot i. Example: candidates [A,B,C] and column [B]: A is removed (i back
                        // to 0, length 2), B is kept, C is removed, leaving [B].
                        int length = filteredifOnSAPconditions.Count;
                        for (int i = 0; i < length; i++)
                        {
                            if (!condition.Contains(filteredifOnSAPconditions[i]))
                            {
                                filteredifOnSAPconditions.RemoveAt(i);
                                i--;
                                length--;
                            }
                        }
                        dc.ExtendedProperties["IFCONDITION"] = condition;
                    }
                    else
                    {
                        // A column without IFCONDITION means not every field is conditioned, so
                        // filtering of the whole set is dropped.
                        filteredifOnSAPconditions = null;
                        break;
                    }
                }
            }
            if (filteredifOnSAPconditions != null && filteredifOnSAPconditions.Count > 0)
            {
                IfCmd ifcondition;
                foreach (string fifOnsapcondition in filteredifOnSAPconditions)
                {
                    ifcondition = new IfCmd();
                    ifcondition.Parse(fifOnsapcondition, 0, 0);
                    // LhsOperand is read as Table-Column. Element 0 names the table whose rows
                    // drive the loop, and element 1 names the column read from each row.
                    string[] lhsiddetails = ifcondition.LhsOperand.Split('-');
                    int ecount = downloaddataSet.Tables[lhsiddetails[0]].Rows.Count;
                    for (int j = 0; j < ecount; j++)
                    {
                        // The cell text is the left value and the parsed right-hand operands are
                        // the comparison; no data source is passed in this call.
                        if (ifcondition.ProcessIf(downloaddataSet.Tables[lhsiddetails[0]].Rows[j][lhsiddetails[1]].ToString(),
                                          ifcondition.RhsOperand, ifcondition.RhsOperand2, null, ApplicationOptions.Instance.DataSourceDefaults.TrimData, true) == false)
                        {
                            // A failing row is removed at index j from every listed table that is
                            // long enough, which keeps the tables aligned by index. j and ecount
                            // are stepped back so that the row which moved into j is checked next.
                            // Example: 4 rows and row 1 fails, so 3 rows remain, j returns to 1
                            // and the former row 2 is tested.
                            foreach (string tablename in listtablesinDataSet)
                            {
                                DataTable dt = downloaddataSet.Tables[tablename];
                                if (dt.Rows.Count > j)
                                {
                                    dt.Rows.RemoveAt(j);
                                }
                            }
                            j--;
                            ecount--;
                        }
                    }
                }
            }
        }
        #endregion
        #region Evaluate Ifondatasource for BAPI

        /// <summary>
        /// For BAPI expand column, Evaluate the correct IFCONDITION value for each datafield.
        /// </summary>
        /// <param name="objDownloadDataSet">downloaded dataset</param>
        /// <param name="arrTableNames">table name</param>
        /// <param name="intDataTableRowIndex">current row of table</param>
        private List<DataMappedvalue> EvaluateFinalIfconditionforBapi(DataSet objDownloadDataSet, List<string> arrTableNames, int intDataTableRowIndex)
        {
            // Collects, for row intDataTableRowIndex, one Data/MappedValue pair for each column
            // that has no IFCONDITION or passes all of its conditions. Tables shorter than the
            // index are skipped. applicableIfcondition holds the condition that last failed and
            // keeps its value across columns and tables.
            string applicableIfcondition = string.Empty;
            string mappedtoValue = string.Empty;
            string data = string.Empty;
            List<DataMappedvalue> validExpandedIfons = new List<DataMappedvalue>();
            try
            {
                foreach (string tableName in arrTableNames)
                {
                    DataTable dataSource = objDownloadDataSet.Tables[tableName];
                    if (dataSource.Rows.Count > intDataTableRowIndex)
                    {
                        foreach (DataColumn dataField in dataSource.Columns)
                        {
                            // When expand for multiple element for a BAPI(XML) datasource is implemented, 
                            // Mapped is the colName and the data corresponding to the Index is Mapper field Value
                            if (_datasource is XmlForms)
                            {
                                // For an XmlForms data source the column name is itself the mapped
                                // field; otherwise the column's MAPPEDTOVALUE extended property
                                // supplies it.
                                mappedtoValue = dataField.ColumnName;
                            }
                            else if (dataField.ExtendedProperties.Contains("MAPPEDTOVALUE"))
                            {
                                mappedtoValue = dataField.ExtendedProperties["MAPPEDTOVALUE"].ToString();
                            }
                            bool blnisconditionsatisfied = true;

                            // Evaluate the IFCondition
                            if (dataField.ExtendedProperties.Contains("IFCONDITION"))
                            {
                                List<string> ifContionalDataField = (List<string>)dataField.ExtendedProperties["IFCONDITION"];
                                // This condition checks if the resultant condition is the same,
                                // as opposed to going through all the conditions again and again
                                if (ifContionalDataField.Contains(applicableIfcondition))
                                    continue;
                                // Conditions are evaluated in list order and evaluation stops at
                                // the first failure. That failure is stored in
                                // applicableIfcondition, so a later column sharing it is skipped
                                // by the check above and gets no pair.
                                foreach (string ifCondition in ifContionalDataField)
                                {
                                    IfCmd ifConditionObj = new IfCmd();
                                    ifConditionObj.Parse(ifCondition, 0, 0);
                                    // Conditions that are not on SAP fields are checked against
                                    // the current data source through Process, not against the
                                    // downloaded tables.
                                    if (ifConditionObj.IfType != IfCmd.EnuIfType.IfOnSAPField)
                                    {
                                        //return true as extended is not necessary.
                                        if (ifConditionObj.Process(ref _datasource, ApplicationOptions.Instance.DataSourceDefaults.TrimData, true, null, null))
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            applicableIfcondition = ifCondition;
                                            blnisconditionsatisfied = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // LhsOperand is split at the first '-' only: the text
                                        // before it names the table and everything after it names
                                        // the column. The cell is read from the same row index as
                                        // the current table.
                                        int tableNameIndex = ifConditionObj.LhsOperand.IndexOf('-');
                                        string value = string.Empty;
                                        if (objDownloadDataSet.Tables[ifConditionObj.LhsOperand.Substring(0, tableNameIndex)].Rows.Count > intDataTableRowIndex)
                                        {
                                            value = objDownloadDataSet.Tables[ifConditionObj.LhsOperand.Substring(0, tableNameIndex)].Rows[intDataTableRowIndex][ifConditionObj.LhsOperand.Substring(tableNameIndex + 1)].ToString();
                                            blnisconditionsatisfied = ifConditionObj.ProcessIf(value, ifConditionObj.RhsOperand, ifConditionObj.RhsOperand2, _datasource, ApplicationOptions.Instance.DataSourceDefaults.TrimData, true);
                                            if (blnisconditionsatisfied)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                applicableIfcondition = ifCondition;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // If the referenced table has no row at this index,
                                            // the condition counts as failed.
                                            applicableIfcondition = ifCondition;
                                            blnisconditionsatisfied = false;
                                            break;
                                        }
                                    }
                                }
                                // After a fully satisfied list the remembered failure is cleared,
                                // so following columns are evaluated afresh.
                                if (blnisconditionsatisfied)
                                    applicableIfcondition = string.Empty;
                            }

                            // Columns without IFCONDITION keep the initial true value and are
                            // always added.
                            if (blnisconditionsatisfied)
                            {
                                // Add validexpandedifons for data from the datatable with the corresponding MappedField value
                                DataMappedvalue objqb = new DataMappedvalue();
                                objqb.Data = dataSource.Rows[intDataTableRowIndex][dataField].ToString();
                                objqb.MappedValue = mappedtoValue;
                                validExpandedIfons.Add(objqb);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged at debug level, and the pairs collected before it
                // are still returned.
                objLog.Debug(ex.Message);
            }
            return validExpandedIfons;
        }

        #endregion
        #region PostRun

        /// <summary>
        /// This function executes statements which are to be executed after the execution is over
        /// such as email notification and updating the UI.
        /// </summary>
        private bool PostRun(long lngTotalProcessed, long lngTotalSuccess)
        {
            // Returns true only for a non-validation Enterprise run in which at least one
            // processed row did not succeed and the current script is not running as a linked
            // script. Example: 10 processed and 8 successful gives 2 > 0, so the result is true
            // unless mblnLinkedTxr is set.
            bool blnCloseSapLogOnExcel = false;
            if (!_validateRunData && ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
            {
                if (!blnCloseSapLogOnExcel)
                    blnCloseSapLogOnExcel = (lngTotalProcessed - lngTotalSuccess > 0);

                if (mblnLinkedTxr)
                    blnCloseSapLogOnExcel = false;
            }

            // The SAP session is logged off when the connection is not kept alive and no next
            // script is linked, or whenever LicSecure is set. The argument passed is the negation
            // of SustainLogon.
            if ((!_runOptions.KeepConnAlive && objRunCmds.NextTxrName.Length == 0) || (_runOptions.LicSecure))
            {
                Sap_Logoff(!ApplicationOptions.Instance.SapDefaults.SustainLogon);
            }

            // This check does not look at NextTxrName, so with SustainLogon the timer is started
            // whenever keep-alive is off, even when a next script is linked.
            if (!_runOptions.KeepConnAlive)
            {
                if (ApplicationOptions.Instance.SapDefaults.SustainLogon)
                    mobjSapSystem.StartTimer(ApplicationOptions.Instance.SapDefaults.SustainLogonTimeout);
            }

            // Only GUI-mode transactions are cast to SapGuiTransaction and closed; transactions in
            // other modes are left as they are here.
            if (mobjSapSystem.Transaction != null)
            {
                if (mobjSapSystem.Transaction.Options.TransactionMode == TransactionModes.Gui)
                {
                    ((SapGuiTransaction)mobjSapSystem.Transaction).CloseGuiConnection();
                }
            }

            if (!_validateRunData)
            {
                // Notification mail is skipped for validation runs and when no address is
                // configured.
                if (runOptions.EmailAddresses.Length > 0)
                {
                    objLog.Debug("Notification mail is sent for scheduled run");
                    // For a scheduled run that attaches the result file, the data source is saved
                    // first with _isConsoleScheduled forced to true, and the flag's previous value
                    // is restored afterwards.
                    if (CommandLineParameterHandler.BlnScheduledRun && _attachResultFile)
                    {
                        //Save the resulted worksheet.
                        bool temp = _isConsoleScheduled;
                        _isConsoleScheduled = true;
                        SaveAndCloseAtEndOfRun(true, true, false, true);
                        _isConsoleScheduled = temp;

                        //save the results into the access data source before the notification mail is sent.
                        if (_datasource is MsAccess && mobjSapSystem.Transaction != null)
                        {
                            // For MS Access the transaction is disposed and cleared before the
                            // mail goes out, with a one-second pause between message pumps.
                            // RunFinally then finds a null Transaction and skips its own dispose.
                            Application.DoEvents();
                            mobjSapSystem.Transaction.Dispose();
                            mobjSapSystem.Transaction = null;
                            System.Threading.Thread.Sleep(1000);
                            Application.DoEvents();
                        }
                    }

                    Application.DoEvents();
                    SendNotificationMail(lngTotalProcessed, lngTotalSuccess, runOptions.EmailAddresses, string.Empty); 

                    WaitForMailSend();
                }
            }

            return blnCloseSapLogOnExcel;
        }

        #endregion

        #region Run Next
        private void ProcessLinkedScript(bool blnRunHasError)
        {
            // The workbook flag, log structure and run commands are backed up here. Both branches
            // below restore them at the end, so the caller gets back the values it had, whatever
            // opening another script did to them.
            bool blnBackBlnCloseWorkbook = blnCloseWorkbook;
            LogStructure objBackLogStruct = objLogStruct;
            RunCmds objBackRunCms = objRunCmds;

            // for Run As Service,callNextshuttle method call to execute next script
            if (ApplicationOptions.Instance.IsWebServiceCall)
            {
                // Service runs chain scripts through the server interface instead of Open. The
                // data source is saved, its stream is handed to AutoPostProperties, and the next
                // ObjScriptInfo entry runs if one remains. Example: 3 scripts and CurrScriptIndex
                // 1 gives 1 < 2, so the index becomes 2 and the third script runs; at index 2
                // nothing more runs.
                if (_mobjServerInterface.AutoPostProperties != null)
                {
                    SaveAndCloseAtEndOfRun(objRunCmds.CloseDSAfterRun, true, blnRunHasError, blnCloseWorkbook);
                    _mobjServerInterface.AutoPostProperties.DataSourceFile = _datasource.DataSourceStream;

                    //runnext script functionality 
                    if (_mobjServerInterface.AutoPostProperties.ObjScriptInfo != null)
                    {
                        if (_mobjServerInterface.CurrScriptIndex < ServerInterfaceObject.AutoPostProperties.ObjScriptInfo.Length - 1)
                        {
                            _mobjServerInterface.CurrScriptIndex++;

                            RunNextScriptServerRunner();
                        }
                    }
                    // Clearing blnProcessLinkedTxr sends the method to the restore-only else
                    // branch below; RunFinally sets it back to true.
                    blnProcessLinkedTxr = false;
                }
            }

            if (blnProcessLinkedTxr)
            {
                // Linked scripts are followed only for editions ordered at or below Premium in the
                // Edition enum, and only after the current script finished normally.
                if (TxApp.ApplicationEdition <= TxApp.Edition.Premium)
                {
                    if (objRunCmds.NextTxrName.Length > 0 && (_runExecutionStatus == RunExecution.Finished))
                    {
                        objLog.Debug("Linked script found, current file name is saved and Run of next script is called");
                        string strNextTerr = objRunCmds.NextTxrName;

                        if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                        {
                            // In Enterprise mode the name of the next script can come from a data
                            // row. Its ShuttleFileName replaces the recorded name only when
                            // ReturnValue converts to true; Convert.ToBoolean throws on text other
                            // than true or false.
                            DataRow dsRow = GetNextTxrName_ralnedor();
                            if (Convert.ToBoolean(dsRow["ReturnValue"].ToString()))
                            {
                                strNextTerr = dsRow["ShuttleFileName"].ToString();
                            }
                        }

                        // The name is first prefixed with the current script's folder if required,
                        // using the TxR folder option, and then made absolute relative to
                        // TxRfilename. If no file exists at that path, nothing is chained.
                        strNextTerr = PathFunctions.AddCurrentTxRPathIfRequired(TxRfilename, strNextTerr,
                                                                                ApplicationOptions.Instance.PathDefaults.
                                                                                    Folder_TxR);
                        strNextTerr = PathFunctions.GetAbsolutePath(TxRfilename, strNextTerr);

                        if (File.Exists(strNextTerr))
                        {
                            // Console-scheduled runs and background Excel COM always save and
                            // close with fixed arguments; other runs use the script's
                            // CloseDSAfterRun setting and the error flag.
                            if (IsConsoleScheduled || ApplicationOptions.Instance.DataSourceDefaults.ExcelComInBG)
                                SaveAndCloseAtEndOfRun(true, true, false, true);
                            else
                                SaveAndCloseAtEndOfRun(objRunCmds.CloseDSAfterRun, true, blnRunHasError, blnCloseWorkbook);
                            // The carry-over parameter is built from the current _commandList and
                            // data source before Open is called. Setting mblnLinkedTxr makes
                            // PostRun return false and lets RunFinally reopen the first script.
                            string parameter = GetCommandLineParameter();
                            mblnLinkedTxr = true;

                            // CommandCall_Action is saved before Open and restored after it, so
                            // opening the linked script leaves the command-line action as it was.
                            CommandLineParameterHandler.ActionOnFile currAction = CommandLineParameterHandler.CommandCall_Action;
                            Open(strNextTerr, parameter);
                            CommandLineParameterHandler.CommandCall_Action = currAction;

                            // The stored file name is the resolved path in Enterprise mode, but
                            // the name as written in the script otherwise.
                            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                                _txRfilename = strNextTerr;
                            else
                                _txRfilename = objRunCmds.NextTxrName;

                            mblnCurTxRinLinkedTxr = true;
                            OnRunLinkScriptTopPanel(this, new RunLinkedScriptEventArgs(true));

                            // For a validation run on MS Access, the validation state is reset to
                            // fresh arrays (ten skip-row slots, two log-line slots) before the
                            // linked script starts. RunFinally performs the same reset.
                            if (_validateRunData)
                            {
                                if (_datasource is MsAccess)
                                {
                                    mobjCmdSet.ObjValidateRun.StrLineNumberForLog = string.Empty;
                                    mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate = new int[10];
                                    mobjCmdSet.ObjValidateRun.AintLogLineItem = new int[2];
                                    mobjCmdSet.ObjValidateRun.BlnFirstAccessData = false;
                                }
                            }

                            OnRunLinkedScript(this, new RunLinkedScriptEventArgs(true));
                        }
                    }
                }
                // Returning to the parent script happens only for runs that are not
                // console-scheduled and that ended with Finished status.
                if (mblnLinkedTxr && _runExecutionStatus == RunExecution.Finished && !IsConsoleScheduled)
                {
                    objLog.Debug("After run as linked script, open the parent SHUTTLEfile again");
                    if (IsConsoleScheduled || ApplicationOptions.Instance.DataSourceDefaults.ExcelComInBG)
                        SaveAndCloseAtEndOfRun(true, true, false, true);
                    else
                        SaveAndCloseAtEndOfRun(objRunCmds.CloseDSAfterRun, true, false, blnCloseWorkbook);

                    // XmlForms data sources do not reopen the parent script, but the linked flag
                    // is still cleared.
                    if (!(_datasource is XmlForms))
                    {
                        Open(mstrFirstTxr, string.Empty);

                        if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp && mstrFirstTxrServerPath.Trim().Length > 0)
                            _txRfilename = mstrFirstTxrServerPath;

                        OnRunLinkScriptTopPanel(this, new RunLinkedScriptEventArgs(true));
                        OnRunLinkedScript(this, new RunLinkedScriptEventArgs(false));
                    }
                    mblnLinkedTxr = false;
                }
                blnCloseWorkbook = blnBackBlnCloseWorkbook;
                objRunCmds = objBackRunCms;
                objLogStruct = objBackLogStruct;

                // Any status other than StoppedByUser is set to Finished once linked processing is
                // done.
                if (_runExecutionStatus != RunExecution.StoppedByUser)
                {
                    _runExecutionStatus = RunExecution.Finished;
                }
            }
            else
            {
                blnCloseWorkbook = blnBackBlnCloseWorkbook;
                objLogStruct = objBackLogStruct;
                objRunCmds = objBackRunCms;
            }
        }

        #endregion

        #region RunFinally
        /// <summary>
        /// This function executes statements after the run is over such as releasing objects etc.
        /// </summary>
        private void RunFinally(bool blnCheckinAtEnd, bool blnRunHasError)
        {
            // Tears down after a run: logs off, closes the GUI connection, saves and releases the
            // data source, removes a recorded ALF command, restores validation state and disposes
            // the transaction. It then reopens the parent of a linked chain and resets the per-run
            // fields to their starting values.
            _isRun = false;
            _lineItemExtLogCol = string.Empty;
            if (!_runOptions.KeepConnAlive)
            {
                Sap_Logoff(!ApplicationOptions.Instance.SapDefaults.SustainLogon);
            }
            if (!_runOptions.KeepConnAlive)
            {
                // Unlike PostRun, this starts the timer only when a Connector exists.
                if (ApplicationOptions.Instance.SapDefaults.SustainLogon && mobjSapSystem.Connector != null)
                    mobjSapSystem.StartTimer(ApplicationOptions.Instance.SapDefaults.SustainLogonTimeout);
            }
            if (mobjSapSystem.Transaction != null)
            {
                if (mobjSapSystem.Transaction.Options.TransactionMode == TransactionModes.Gui)
                {
                    ((SapGuiTransaction)mobjSapSystem.Transaction).CloseGuiConnection();
                    mobjSapSystem.Transaction.Options.ListOfAlternativeControlIds = null;
                }
            }

            // && binds tighter than ||, so this is true in two cases. The first is outside the
            // 64-bit GUI service with at least one of: a 32-bit assembly, a non-GUI recording
            // mode, or a non-Enterprise app type. The second is inside that service with the
            // Enterprise app type. Example: outside the service, 64-bit, GUI recording and
            // Enterprise gives false, so the data source is not saved here.
            bool bln32BitProcessStatus = !CallinsideGui64bitSerVice && (_enuAssemblyType == AssemblyType._32_Bit ||
                    GetScriptRecordingMode() != RecordingMode.Gui || ApplicationOptions.Instance.LastRunAsAppType != ApplicationOptions.RunAsAppType.EnterpriseApp) ||
                    CallinsideGui64bitSerVice && ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp;

            if (bln32BitProcessStatus)
            {
                // do not close ralnedor and validate workbook
                if (IsConsoleScheduled || (ApplicationOptions.Instance.DataSourceDefaults.ExcelComInBG && TxApp.ApplicationEdition <= TxApp.Edition.Premium))
                    SaveAndCloseAtEndOfRun(true, true, false, true);
                else
                    SaveAndCloseAtEndOfRun(objRunCmds.CloseDSAfterRun, blnCheckinAtEnd, blnRunHasError, blnCloseWorkbook);
            }

            // For a service run on SpreadsheetGear, the stream is handed to AutoPostProperties and
            // detached from the data source before ReleaseDSObjects runs.
            if (ApplicationOptions.Instance.IsWebServiceCall && _datasource is SpreadSheetGear)
            {
                _mobjServerInterface.AutoPostProperties.DataSourceFile = _datasource.DataSourceStream;
                _datasource.DataSourceStream = null;
            }
            OnNotifyRun(this, new NotifyRunEventArgs(false));

            _datasource.ReleaseDSObjects(false);

            mstrEmailAddresses = string.Empty;

            // delete the ALF object so that next run does not trap the previously
            // recorded object
            int alfIndex = _commandList.IndexOf(new ALF());
            if (alfIndex > -1)
            {
                ALF alf = (ALF)_commandList[alfIndex];
                if (alf.ConnectionString.Length > 0)
                {
                    _commandList.RemoveAt(alfIndex);
                }
            }

            if (_validateRunData)
            {
                // The OK code saved in mstrOriginalOkCode is written back into the run commands
                // only when one was saved.
                if (mstrOriginalOkCode.Length > 0)
                {
                    //Assign the original value to OkCode
                    SetOkCodeForTestValidation(mobjCmdSet.RunCommandArray, mstrOriginalOkCode);
                }
                //For validate run, This flag is required to command colouring
                _dataChanged = mobjCmdSet.ObjValidateRun.BlnDataChanged;
                // The validation state is reset to the same fresh arrays used in
                // ProcessLinkedScript, which is also the state LoopProcessed reports as true.
                mobjCmdSet.ObjValidateRun.StrLineNumberForLog = string.Empty;
                mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate = new int[10];
                mobjCmdSet.ObjValidateRun.AintLogLineItem = new int[2];
                mobjCmdSet.ObjValidateRun.BlnFirstAccessData = false;
            }

            // Disposal is skipped here if PostRun already disposed and cleared the transaction
            // before sending mail for MS Access.
            if (mobjSapSystem.Transaction != null)
            {
                mobjSapSystem.Transaction.Dispose();
                mobjSapSystem.Transaction = null;
            }
            mobjCmdSet.ReleaseObjectsAfterRun();

            // A linked chain returns to its first script here as well, except for
            // console-scheduled runs.
            if (mblnLinkedTxr)
            {
                if (!IsConsoleScheduled)
                    OpenFirstFileinLinkedStatus(blnCloseWorkbook, objRunCmds);
            }
            // The per-run fields are reset. blnProcessLinkedTxr goes back to true so the next run
            // can follow linked scripts again.
            objRunCmds = null;
            objLogStruct = null;
            blnCloseWorkbook = false;
            blnProcessLinkedTxr = true;

            Application.EnableVisualStyles();
            Application.DoEvents();
            Application.VisualStyleState = System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled;
            Application.EnableVisualStyles();
            Application.DoEvents();
        }
        
        #endregion

        #region Get Max Records

        private int GetMaxRecordsToRun()
        {
            // Returns -1 unless a row limit applies, in which case it returns MaxRowsToRun. A
            // limit always applies for ConnectApp, applies for Both only when the LicEval run
            // option is set, and applies for Enterprise only when the license check reports an
            // evaluation. Any other app type gets -1.
            int maxrows = -1;
            switch (ApplicationOptions.Instance.LastRunAsAppType)
            {
                case ApplicationOptions.RunAsAppType.EnterpriseApp:
                    if (IsLicenseEvaluation_Ralnedor())
                        maxrows = MaxRowsToRun;
                    break;
                case ApplicationOptions.RunAsAppType.Both:
                    if (_runOptions.LicEval)
                        maxrows = MaxRowsToRun;
                    break;
                case ApplicationOptions.RunAsAppType.ConnectApp:
                    maxrows = MaxRowsToRun;
                    break;
                default:
                    break;
            }
            return maxrows;
        }
        #endregion

        #region Close GuiScripting Channel

        private void CloseGuiScriptingRecordChannel(string strAppGuid)
        {
            // Does nothing when no proxy exists. The license server channel is stopped only when
            // CloseGuiChanel returns 0, and the proxy reference is dropped either way, so a second
            // call does nothing.
            if (ObjGuiScriptingProxy != null)
            {
                //close app guid
                int intResult = ObjGuiScriptingProxy.CloseGuiChanel(strAppGuid);

                //stop TCP Channel for lisence server 
                if (intResult == 0)
                {
                    GuiScriptingChannel.StopLicServer();
                }
                ObjGuiScriptingProxy = null;
            }
        }
        #endregion
        #region Validate Ifon Script

        /// <summary>
        /// For Application Expand Fuctionality.
        /// If there is no rows on current row in the second table, the loop will restart iteratuion from the first table again.
        /// </summary>
        private FurtherOperation ValidateIfOnWholeScript(RunCmds objRunCmds, ref bool blnFirstTime)
        {
            // Without upload variables, blnFirstTime is set and the tables are reinitialised.
            // Column-based mappings then return Proceed unless an empty row has reached the
            // threshold (Stop); other mappings return Stop. With upload variables, an empty row
            // gives Stop, except for column-based mappings under the threshold, which reinitialise
            // and Proceed. No empty row gives None.
            if (!mobjCmdSet.UploadVariableFound)
            {
                //No variable found is done. Because,
                //Variable may not exists if there is no row. To handle this case, we are initializing at initial run.
                blnFirstTime = true;
                InitializeTablesAgain(this.objRunCmds);

                //For single row mapper, this condition is not required.
                if (mobjMappingPatternType == MappingPatternType.ColumnBased)
                {
                    //if there is not data for current tablename, then return from current iteration and will continue with the next iteration.
                    //If row found is false still so no need to add rows to table.
                    if (_datasource.EmptyRowFound)
                    {
                        if (_datasource.EmptyThresholdLimitReached(true))
                        {
                            _datasource.EmptyRowFound = false;

                            return FurtherOperation.Stop;
                        }
                    }
                    else
                    {
                        // EmptyThresholdLimitReached is called with false when no empty row was
                        // seen, and its result is ignored.
                        _datasource.EmptyThresholdLimitReached(false);
                    }
                    return FurtherOperation.Proceed;
                }

                return FurtherOperation.Stop;
            }
            else if (mobjCmdSet.UploadVariableFound)
            {
                if (_datasource.EmptyRowFound)
                {
                    if (mobjMappingPatternType == MappingPatternType.ColumnBased)
                    {
                        if (_datasource.EmptyThresholdLimitReached(true))
                        {
                            _datasource.EmptyRowFound = false;
                            return FurtherOperation.Stop;
                        }
                        else
                        {
                            //Asttribute for updating rowstatus in the special case where second table does not correspond to first table.
                            blnFirstTime = true;
                            InitializeTablesAgain(this.objRunCmds);
                            return FurtherOperation.Proceed;
                        }
                    }
                    return FurtherOperation.Stop;
                }
                else
                {
                    _datasource.EmptyThresholdLimitReached(false);
                }
            }
            return FurtherOperation.None;
        }
        #endregion
        #region GetNoOfLoops

        /// <summary>
        /// This function calculates the total number of loops in the script.
        /// </summary>
        private int GetNoOfLoops()
        {
            // Counts the DoWhileCmd entries in _commandList. The typed range variable casts every
            // element to ShuttleCommand, so an element of another type throws InvalidCastException
            // during Count. A LINQ query object is not null, so the result is that count, which is
            // zero when there is no loop.
            int noOfLoops = -1;
            var doWhileCmds = from ShuttleCommand object1 in _commandList
                              where (object1 is DoWhileCmd)
                              select object1;
            if (doWhileCmds != null)
            {
                noOfLoops = doWhileCmds.Count();
            }

            return noOfLoops;
        }
        #endregion
        #region GetCommandLinePara

        /// <summary>
        /// Generate command line parameter from script objects.
        /// </summary>
        private string GetCommandLineParameter()
        {
            // Builds the carry-over string passed to Open for a linked script. It joins with
            // commas the tokens #F1 file name, #S1 sheet name, +SR start row and +SA row count,
            // then an optional reason for run. Example: file a.xlsx, RangeArray row 0 = (5, 12),
            // with file and start-row carry on, gives "#F1a.xlsx,+SR5,+SA8".
            objLog.Debug("Populating commandline parameter for linked script carry settings");
            // The LinkedScript command is found by equality with a new instance, and its carry
            // flags decide which tokens appear. In Enterprise mode CarryOnFile is set to true on
            // that stored command itself.
            int i = _commandList.IndexOf(new LinkedScript());
            LinkedScript ls = (LinkedScript)_commandList[i];

            //To populate all 3 carry attributes for run connect.
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                ls.CarryOnFile = true;

            StringBuilder s = new StringBuilder();

            if (ls.CarryOnFile)
            {
                s.Append("#F1" + _datasource.DataSourceName.Filename);
            }

            if (ls.CarryOnSheet)
            {
                if (s.Length > 0)
                {
                    s.Append(",");
                }
                s.Append("#S1" + _datasource.RowSource.SheetName);
            }

            if (ls.CarryOnStartRow)
            {
                if (s.Length > 0)
                {
                    s.Append(",");
                }
                s.Append("+SR" + _datasource.RangeArray[0, 0]);
            }

            // The row-count token is also controlled by CarryOnStartRow. The count is end minus
            // start plus one, so both boundary rows are included.
            if (ls.CarryOnStartRow)
            {
                if (s.Length > 0)
                {
                    s.Append(",");
                }
                s.Append("+SA" + (_datasource.RangeArray[0, 1] - _datasource.RangeArray[0, 0] + 1));
            }

            //Reason for run is required???? Only for Run Connect.
            if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp && blnRunReasonRequired)
            {
                if (s.Length > 0)
                {
                    s.Append(",");
                }
                i = _commandList.IndexOf(new ReasonForRun());
                s.Append(((ReasonForRun)_commandList[i]).ToString());
            }
            objLog.Debug("commandline paramters:- " + s.ToString());
            return s.ToString();
        }

        #endregion

        #region Deserialize command
        /// <summary>
        /// Deserialize a list of commands which is in Memory Stream
        /// </summary>
        private ArrayList DeserializeCommandList()
        {
            // Rebuilds the command list from memRecordingBackupStream with BinaryFormatter,
            // reading from the stream's current position. A ShuttleFileException is wrapped in a
            // new one whose message uses the IDM_ErrMsg format; any other exception is logged and
            // rethrown.
            objLog.Debug("Deserializing the command list from memory stream");
            BinaryFormatter objBinaryFormatter = new BinaryFormatter();

            //this variable is used to deserialize the command list
            ArrayList alstCommand = new ArrayList();

            try
            {
                alstCommand = (ArrayList)objBinaryFormatter.Deserialize(memRecordingBackupStream);
            }
            catch (ShuttleFileException ex)
            {
                objLog.Error("ShuttleFileException found while deserialization.", ex);
                throw new ShuttleFileException(string.Format(ShuttleResource.IDM_ErrMsg, ex.Message), ex);
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while deserialization.", ex);
                throw ex;
            }
            objLog.Debug("Deserialization completed successfully");
            return alstCommand;
        }
        #endregion

        #region Write ValidateList Log

        /// <summary>
        /// Define Not Validate Data log column.
        /// </summary>
        /// <param name="strLogField">Group of Not valid datas</param>
        /// <param name="blnIsXmlDataSource">Default false.</param>
        /// <param name="shtDoWhileCounter">Multi Datasource Loop counter if exist</param>
        /// <param name="blnInnerMostLoop">Default false.</param>
        private void WriteValidateListLog(ref string strLogField, bool blnIsXmlDataSource, ref short shtDoWhileCounter, ref bool blnInnerMostLoop, LogStructure objLogStruct, RunCmds objRunCmds)
        {
            // For Excel, sheet values or the header row are popped depending on whether mapper
            // sheets are multiple. The caller's loop counter and innermost-loop flag are then
            // reset through the ref parameters.
            if (_datasource is ExcelDataSource)
            {
                if (_mapperSheetType == MapperSheetType.Multiple)
                    _datasource.PopSheetValues();
                else
                    _datasource.PopDoHeaderRow();
                shtDoWhileCounter = 0;
                blnInnerMostLoop = true;
            }
            // The message is built from mobjCmdSet.ObjInvalidDataLog. For normal runs and XML
            // sources it is the prefix followed by the keys: keys A and B give prefix + "A, B".
            // For validation of other sources it is the values, then the IDT_ValidateInvalidLog
            // text, then the keys: entries (A,u1) and (B,u2) give "u1, u2" + text + "A, B". With
            // no entries the plain prefix is logged.
            string invalidField = blnIsXmlDataSource ? ShuttleResource.IDT_InvalidLogFields : ShuttleResource.IDT_InvalidLogColumns;
            string invalidLogField = invalidField;
            string userString = string.Empty;
            string userName = string.Empty;

            foreach (KeyValuePair<string, string> item in mobjCmdSet.ObjInvalidDataLog)
            {
                if (!ValidateRunData || blnIsXmlDataSource)
                {
                    if (invalidLogField.Equals(invalidField))
                        invalidLogField += item.Key;
                    else
                        invalidLogField += ", " + item.Key;
                }
                else
                {
                    invalidLogField = ShuttleResource.IDT_ValidateInvalidLog;
                    if (userString.Length == 0)
                        userString += item.Key;
                    else
                        userString += ", " + item.Key;

                    if (userName.Length == 0)
                        userName += item.Value;
                    else
                        userName += ", " + item.Value;

                    invalidLogField = userName + invalidLogField + userString;
                }
            }
            // The message is stored on the objLogStruct field, not on the parameter of the same
            // name, and the entry is marked as an error.
            this.objLogStruct.LogFieldMsg = invalidLogField;
            this.objLogStruct.ExtLogFieldMsg = invalidLogField;
            this.objLogStruct.LogError = true;

            // In validation runs, Excel entries are written as line items when the run has a first
            // loop identifier, which also clears the caller's strLogField. MS Access entries are
            // written at AintLogLineItem[1], and other source types write nothing. Other runs and
            // XML sources use WriteLog, and XmlForms copies the updated document back into
            // _xmlDocument.
            if (_validateRunData && !blnIsXmlDataSource)
            {
                if ((_datasource is ExcelDataSource))
                {
                    if (this.objRunCmds.FirstLoopIdentifier.Length > 0)
                    {
                        strLogField = string.Empty;
                        _datasource.WriteLineItemLog(this.objLogStruct, mobjCmdSet.ObjValidateRun.StrLineNumberForLog);
                    }
                    else
                        _datasource.WriteLog(this.objLogStruct);
                }
                else if (_datasource is MsAccess)
                    _datasource.WriteValidatedLog(this.objLogStruct, mobjCmdSet.ObjValidateRun.AintLogLineItem[1]);
            }
            else
            {
                _datasource.WriteLog(this.objLogStruct);
                if (_datasource is XmlForms)
                    _xmlDocument = _datasource.XmlDocument;
            }
        }
        #endregion

        #region Open First parent TXR file

        /// <summary>
        /// Open the First parent TXR script
        /// </summary>
        private void OpenFirstFileinLinkedStatus(bool blnCloseWorkbook, RunCmds objRunCmds)
        {
            // Reopens mstrFirstTxr with an empty parameter, restores the server path in Enterprise
            // mode, and raises the same two events as the return step in ProcessLinkedScript. The
            // linked flag is cleared even for XmlForms sources, which are not reopened.
            objLog.Debug("After run as linked script, open the parent SHUTTLEfile again");
            if (!(_datasource is XmlForms))
            {
                Open(mstrFirstTxr, string.Empty);

                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp && mstrFirstTxrServerPath.Trim().Length > 0)
                    _txRfilename = mstrFirstTxrServerPath;

                OnRunLinkScriptTopPanel(this, new RunLinkedScriptEventArgs(true));
                OnRunLinkedScript(this, new RunLinkedScriptEventArgs(false));
            }
            mblnLinkedTxr = false;
        }
        #endregion

        #region Loop Proccesed

        private bool LoopProcessed()
        {
            // Returns true only when every slot of AintSkipRowsOnValidate is zero or less, so a
            // freshly reset new int[10] reports true and any positive slot gives false.
            for (int i = 0; i < mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate.Length; i++)
            {
                if (mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate[i] > 0)
                    return false;
            }
            return true;
        }
        #endregion
        #region Check for Upload fields in last screen

        /// <summary>
        /// Check for Upload fields in last screen.
        /// </summary>
        private bool CheckforUploadFieldsinLastScreen(ArrayList pobjRunCommandSet,ref bool pblnScreenFound)
        {
            // Walks the command set backwards, descending into nested ArrayLists, and reports
            // whether an upload-row FieldCmd comes after the last ScreenCmd. pblnScreenFound is
            // shared through ref across the recursion and should start false; the walk stops at
            // the first screen. Example: [Screen, Field(UPLOAD)] gives true; [Field(UPLOAD),
            // Screen] gives false.
            objLog.Debug("In case of validate run, checking if last screen contains any upload field or not");
            bool blnUploadRowFound = false;
            for (int lop = pobjRunCommandSet.Count - 1; lop >= 0; lop--)
            {
                if (pobjRunCommandSet[lop] is ArrayList)
                {
                    // A nested list's result replaces the current one. The check at the bottom of
                    // the loop then ends this level if the nested walk found an upload field or a
                    // screen.
                    blnUploadRowFound = CheckforUploadFieldsinLastScreen(pobjRunCommandSet[lop] as ArrayList, ref pblnScreenFound);
                }
                else if (pobjRunCommandSet[lop] is FieldCmd)
                {
                    FieldCmd objField = (pobjRunCommandSet[lop] as FieldCmd);
                    if (objField.RowType == EnuRowType.UPLOAD_ROW)
                    {
                        if (pblnScreenFound)
                            break;

                        blnUploadRowFound = true;
                        break;
                    }
                }
                else if (pobjRunCommandSet[lop] is ScreenCmd)
                {
                    pblnScreenFound = true;
                    break;
                }

                if (blnUploadRowFound || pblnScreenFound)
                    break;
            }
            return blnUploadRowFound;
        }
        #endregion
    }
}
