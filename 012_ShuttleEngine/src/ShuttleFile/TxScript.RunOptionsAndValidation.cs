/*
 * Prepares and checks a TxScript run: it settles run options, walks the command set, fills the
 * control tables on the SAP transaction, opens the SAP connection and validates the log column and
 * datasource. Command sets are ArrayLists that hold FieldCmd, DoWhileCmd and nested ArrayLists, so
 * the walkers recurse into sub-lists. The methods share the instance state _commandList,
 * _runOptions, _datasource and mobjSapSystem. FillFixedControlData records command indexes on
 * RunCmds, and FillMappedControlData reads them, so the fixed pass has to run first. Sap_Logon
 * copies the user, system and release from the connector into fields once a fresh logon succeeds.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalbeTia;
using Microsoft.Win32;
using ERPConnect;
using log4net;
using ERPConnect.Utils;
using DalbeTia.Common;
using Talberen.Common;
using ShuttleEngine.UtilityFiles;
using System.Runtime.InteropServices;
using ShuttleEngine.Resource;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using ShuttleEngine.DataSources;
using System.ServiceModel;
using CoreCommon = DalbeTia.Common;
namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : Talberen.GuiScriptingInterface.IGuiScriptingRunstatusCallback
    {
        #region Private Methods

        /// <summary>
        /// Method to handle Validate Run
        /// </summary>
        /// <param name="pobjCmdSet"></param>
        /// <param name="pstrValue"></param>
        /// <returns></returns>
        private bool SetOkCodeForTestValidation(ArrayList pobjCmdSet, string pstrValue)
        {
            objLog.Debug("In case of validate run, changing the Ok code of last screen");

            // Stays false when the list is null or holds no BDC OK-code row, and callers read
            // false as "nothing replaced".
            bool blnOkCodeSet = false;
            if (pobjCmdSet != null)
            {
                // Walks backwards so the OK-code row nearest the end of the script is the one
                // replaced. For example, in [FieldA, [OkRow1], OkRow2] the loop meets OkRow2 at
                // index 2 first and stops before it reaches the nested OkRow1.
                for (int count = pobjCmdSet.Count - 1; count >= 0; count--)
                {
                    if (pobjCmdSet[count] is ArrayList)
                    {
                        // Recurses into a nested command list; a true result from the sub-list
                        // ends this loop through the check below.
                        blnOkCodeSet = SetOkCodeForTestValidation((ArrayList)pobjCmdSet[count], pstrValue);
                    }
                    else if (pobjCmdSet[count] is FieldCmd)
                    {
                        FieldCmd lobjField = ((FieldCmd)pobjCmdSet[count]);

                        if (lobjField.RowType == EnuRowType.BDCOKCODE_ROW)
                        {

                            // Keeps the replaced value in mstrOriginalOkCode so it can be read
                            // back after the validation run. Only the single row found is changed.
                            mstrOriginalOkCode = lobjField.MappedToValue;
                            lobjField.MappedToValue = pstrValue;
                            blnOkCodeSet = true;
                            // Leaves the loop over this list; the check after the branches then
                            // ends the loop of any calling level, because the result propagates
                            // up.
                            break;
                        }
                    }

                    if (blnOkCodeSet)
                        break;
                }
            }

            objLog.Debug("Ok code of last screen is cheanged (" + blnOkCodeSet.ToString() + ")");

            return blnOkCodeSet;
        }

        private void CheckMultipleTablesUse(ArrayList pobjCmdSet, string[] pstrHeaderTable, ref bool blnMultipleTablesValid)
        {
            objLog.Debug("Checking if Multiple Tables used in Mapping are valid for upload or download in case of MsAccess datasource");

            // Set when a field fails the check, or when a nested loop block reports invalid, so
            // that later commands are not inspected.
            bool blnExitLoop = false;
            // Element 0 is the header table name and element 1 is the line-item table name. Both
            // are upper-cased for a case-insensitive match.
            string HeaderTable = pstrHeaderTable[0].ToUpperInvariant();
            string LineItem = pstrHeaderTable[1].ToUpperInvariant();

            for (int count = 0; count < (pobjCmdSet.Count); count++)
            {
                // Uses an exact type comparison, so only commands whose runtime type is FieldCmd
                // itself are checked here.
                if (pobjCmdSet[count].GetType() == typeof(FieldCmd))
                {
                    FieldCmd objField = (FieldCmd)(pobjCmdSet[count]);

                    // Only upload and read-from-SAP rows take part. Each checked field overwrites
                    // the ref flag, so the flag ends true when every checked field passes. When no
                    // field is checked, it keeps the value the caller passed in.
                    if (objField.RowType == EnuRowType.UPLOAD_ROW || objField.RowType == EnuRowType.READFROMSAP_ROW)
                    {
                        // Matching is a case-insensitive substring test: with header table ORDERS,
                        // a non-looping field mapped to Orders.Id passes this branch.
                        if (objField.MappedToValue.ToUpperInvariant().Contains(HeaderTable) && !objField.Looping_Row)
                        {
                            blnMultipleTablesValid = true;
                        }
                        else if (objField.MappedToValue.ToUpperInvariant().Contains(LineItem) && objField.Looping_Row)
                        {
                            // A looping row has to come from the line-item table.
                            blnMultipleTablesValid = true;
                        }
                        //Handle header readfromsap fields in case of multiple tables
                        else if (objField.MappedToValue.ToUpperInvariant().Contains(LineItem) && !objField.Looping_Row && objField.MappingType == EnuMappingType.READFROMSAP)
                        {
                            // A read-from-SAP field outside the loop may still point to the
                            // line-item table.
                            blnMultipleTablesValid = true;
                        }
                        else
                        {
                            // Any other combination, such as a non-looping upload field mapped to
                            // the line-item table, fails the whole check and stops the scan.
                            blnMultipleTablesValid = false;
                            blnExitLoop = true;
                        }
                    }
                }
                else if (pobjCmdSet[count].GetType() == typeof(ArrayList))
                {
                    ArrayList ObjTemp = (ArrayList)pobjCmdSet[count];
                    // A nested list is checked only when it contains a DoWhileCmd. The first one
                    // found supplies a new header/line-item pair from its IDCol and HeaderRowId,
                    // which replaces the outer pair for that sub-list.
                    string[] pstrNewHeaderTable = null;
                    foreach (object obj in ObjTemp)
                    {
                        if (obj.GetType() == typeof(DoWhileCmd))
                        {
                            DoWhileCmd DoCmd = obj as DoWhileCmd;
                            pstrNewHeaderTable = new string[] { DoCmd.IDCol.ToString(), DoCmd.HeaderRowId.ToString() };
                            break;
                        }
                    }
                    if (pstrNewHeaderTable != null)
                    {
                        CheckMultipleTablesUse(ObjTemp, pstrNewHeaderTable, ref blnMultipleTablesValid);
                        // A failure inside the nested block ends the scan of the outer list as
                        // well.
                        if (!blnMultipleTablesValid)
                        {
                            blnExitLoop = true;
                        }
                    }
                }

                if (blnExitLoop)
                {
                    break;
                }
            }
            objLog.Debug("Return value blnMultipleTablesValid = " + blnMultipleTablesValid.ToString());
        }

        /// <summary>
        /// Method to set Runv options in case of run
        /// </summary>
        /// <param name="objRunCmds"></param>
        private void SetRunOptions(RunCmds pobjRunCmds)
        {
            objLog.Debug("Run options are set i.e. RunNotPosted, RunOnErrors, KeepConnectionAlive");

            this._runOptions.EmailAddresses = mstrEmailAddresses;

            // Connection keep-alive is taken from the script only when the current transaction
            // file is the first one in the run.
            if (_txRfilename == mstrFirstTxr)
            {
                this._runOptions.KeepConnAlive = this.objRunCmds.KeepConnectionAlive;
                this._runOptions.KeepConnExist = this.objRunCmds.KeepConnectionAlive;
            }

            // RunOnErrors takes priority over RunNotPosted. If both script flags are true, RunType
            // becomes RunOnErrors and RunNotPosted is cleared below, so the RunNotPosted branch no
            // longer applies.
            if (!(this._runOptions.RunType == RunType.RunOnErrors) && this.objRunCmds.RunOnErrors == true)
            {
                _runOptions.RunType = RunType.RunOnErrors;
            }
            // This also clears RunNotPosted when RunType was already RunOnErrors before this
            // method was called.
            if (_runOptions.RunType == RunType.RunOnErrors && this.objRunCmds.RunNotPosted == true)
            {
                this.objRunCmds.RunNotPosted = false;
            }

            if (this.objRunCmds.RunNotPosted == true)
            {
                _runOptions.RunType = RunType.RunNotPosted;
            }

            // In debug mode the connection is never kept alive, whatever the script requested
            // above.
            if (_runOptions.DebugFlag == true)
            {
                _runOptions.KeepConnAlive = false;
            }
            // A non-empty backup row source turns on the field-length check during backup, but
            // only when the transaction code is one the shuttle rules allow for backup.
            if (this.objRunCmds.BackupSAPData_Rowsource.Length > 0)
            {
                _runOptions.CheckForFieldLengthDuringBackup = ApplicationOptions.Instance.ShuttleRule.IsTcodeAvailableForBackUp((this.objRunCmds.TxnCode));
            }
        }

        /// <summary>
        /// Method to check if run is in debug mode or not
        /// </summary>
        /// <param name="lngResult"></param>
        /// <returns></returns>
        private bool CheckDebugAfterRun(long plngResult)
        {
            objLog.Debug("If run is in step-by-step mode then checking if exit or not");

            bool blnExitLoop = false;

            // Any non-zero result from the run ends the loop without consulting the debug options.
            if (!(plngResult == 0))
            {
                blnExitLoop = true;
            }
            else if (_runOptions.DebugExitOnFirst)
            {
                OnRunStatus(this, new UtilityFiles.StatusMessageEventArgs(ShuttleResource.IDS_StoppedAfterDebug));
                blnExitLoop = true;
            }
            else if (_runOptions.DebugPromptOnEach)
            {
                // Prompts the user in a modal Yes/No box after each successful step; Yes stops the
                // loop and No continues.
                DialogResult objResult = MessageBox.Show(ShuttleResource.IDS_StopDebugMode,
                    ShuttleResource.IDC_StopDebugMode,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (objResult == DialogResult.Yes)
                {
                    blnExitLoop = true;
                }
            }
            objLog.Debug("Return value = " + blnExitLoop.ToString());

            return blnExitLoop;
        }

        /// <summary>
        /// Method to fill control datatables in non-batch input - non-mapped
        /// </summary>
        /// <param name="pobjRunCmds"></param>
        private void FillFixedControlData(RunCmds pobjRunCmds)
        {
            objLog.Debug("Filling control datatables for Run in case of non-batch mode with control");

            int localTemp;
            // Saves the modified flag so that adding a missing counters table further down does
            // not leave the script marked as changed.
            bool localControlDataChanged = _dataChanged;
            CatVerbsTableCmd localCatVerbsTableCmd = null;

            // IndexOf compares each entry with Equals against a fresh instance to locate the
            // command of that kind; -1 means the script has none, and that table is then left
            // unset on the transaction.
            localTemp = _commandList.IndexOf(new CatBdcDataTableCmd());
            if (localTemp > -1)
            {
                CatBdcDataTableCmd localCatBdcDataTableCmd = (CatBdcDataTableCmd)_commandList[localTemp];
                // Each control table is built in the Unicode or non-Unicode layout that the open
                // connection reports.
                mobjSapSystem.Transaction.Data.CatBdcDataTable = localCatBdcDataTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }

            localTemp = _commandList.IndexOf(new CatParamsTableCmd());
            if (localTemp > -1)
            {
                CatParamsTableCmd localCatParamsTableCmd = (CatParamsTableCmd)_commandList[localTemp];
                mobjSapSystem.Transaction.Data.CatParamsTable = localCatParamsTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }

            localTemp = _commandList.IndexOf(new CatVerbsTableCmd());
            // The index is stored even when it is -1, because FillMappedControlData reads it to
            // fetch the verbs command.
            pobjRunCmds.CatVerbsTableCmdIndex = localTemp;

            if (localTemp > -1)
            {
                localCatVerbsTableCmd = (CatVerbsTableCmd)_commandList[localTemp];
                mobjSapSystem.Transaction.Data.CatVerbsTable = localCatVerbsTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }

            localTemp = (_commandList.IndexOf(new CatDpForTableCmd()));
            if (localTemp > -1)
            {
                CatDpForTableCmd localCatDpForTableCmd = (CatDpForTableCmd)_commandList[localTemp];
                mobjSapSystem.Transaction.Data.CatDpForTable = localCatDpForTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }
            localTemp = (_commandList.IndexOf(new CatVarsTableCmd()));
            // The stored index tells FillMappedControlData that the variables table still needs
            // mapping; it is reset to -1 below when no mapping is needed.
            pobjRunCmds.CatVarsTableCmdIndex = localTemp;

            if (localTemp > -1)
            {
                CatVarsTableCmd localCatVarsTableCmd = (CatVarsTableCmd)_commandList[localTemp];

                // Text without the ";+CVM," marker needs no datasource mapping. The table is
                // filled here from its fixed text, and the index is cleared so the mapped pass
                // skips it.
                if (!localCatVarsTableCmd.Text.Contains(";+CVM,"))
                {
                    pobjRunCmds.CatVarsTableCmdIndex = -1;
                    //get the counters table else add it
                    CatSVarsTableCmd aCatSVarsTableCmd = null;
                    int index = this._commandList.IndexOf(new CatSVarsTableCmd());
                    if (index > -1)
                    {
                        aCatSVarsTableCmd = (CatSVarsTableCmd)_commandList[index];

                    }
                    else
                    {
                        aCatSVarsTableCmd = new CatSVarsTableCmd();
                        // The new counters table is appended at the end of the list, so indexes
                        // already recorded on RunCmds stay valid.
                        this._commandList.Add(aCatSVarsTableCmd);
                        // Restores the flag saved at the start so that whatever the Add does to it
                        // is undone.
                        _dataChanged = localControlDataChanged;
                    }

                    mobjSapSystem.Transaction.Data.CatVarsTable = localCatVarsTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                    if (aCatSVarsTableCmd != null)
                        mobjSapSystem.Transaction.Data.CntsVarsStructureTable = aCatSVarsTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);

                }
            }

            localTemp = (_commandList.IndexOf(new CatDpFldTableCmd()));
            // The field-table index is kept for the mapped pass, which passes this command's text
            // to the table processing.
            pobjRunCmds.CatDpFldTableCmdIndex = localTemp;
            if (localTemp > -1)
            {
                CatDpFldTableCmd localCatDpFldTableCmd = (CatDpFldTableCmd)_commandList[localTemp];
                mobjSapSystem.Transaction.Data.CatDpFldTable = localCatDpFldTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }
            localTemp = (_commandList.IndexOf(new CatDpTabTableCmd()));
            pobjRunCmds.CatDpTabTableCmdIndex = localTemp;
            if (localTemp > -1)
            {
                CatDpTabTableCmd localCatDpTabTableCmd = (CatDpTabTableCmd)_commandList[localTemp];
                string strText = localCatDpTabTableCmd.Text;
                // Same rule as the variables table: without the ";+DTM," marker the table is
                // filled now and its index cleared. Otherwise it is left for
                // FillMappedControlData.
                if (!strText.Contains(";+DTM,"))
                {
                    mobjSapSystem.Transaction.Data.CatDpTabTable = localCatDpTabTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                    pobjRunCmds.CatDpTabTableCmdIndex = -1;
                }
            }
            objLog.Debug("Control datatable filled successfully");
        }

        /// <summary>
        /// Method to fill control datatables in non-batch input - mapped
        /// </summary>
        /// <param name="objRunCmds"></param>
        private void FillMappedControlData(RunCmds pbjRunCmds)
        {
            objLog.Debug("Filling control datatables for Run in case of non-batch mode with control");

            bool localControlDataChanged = _dataChanged;
            // Uses indexes recorded by FillFixedControlData; an index of -1 there means the table
            // was already filled or is absent.
            if (pbjRunCmds.CatVarsTableCmdIndex > -1)
            {
                CatVarsTableCmd localCatVarsTableCmd = (_commandList[pbjRunCmds.CatVarsTableCmdIndex] as CatVarsTableCmd);
                // The verbs command is looked up by its saved index and passed to the
                // variables-table processing.
                CatVerbsTableCmd localCatVerbsTableCmd = (_commandList[pbjRunCmds.CatVerbsTableCmdIndex] as CatVerbsTableCmd);
                string strText = localCatVarsTableCmd.Text;

                //get the counters table else add it
                CatSVarsTableCmd aCatSVarsTableCmd = null;
                int index = this._commandList.IndexOf(new CatSVarsTableCmd());
                if (index > -1)
                {
                    aCatSVarsTableCmd = (CatSVarsTableCmd)_commandList[index];
                }
                else
                {
                    // Added at the end of _commandList, so the saved indexes used in this method
                    // keep pointing to the same commands.
                    aCatSVarsTableCmd = new CatSVarsTableCmd();
                    this._commandList.Add(aCatSVarsTableCmd);
                    _dataChanged = localControlDataChanged;
                }

                //getting the cvms table data
                string[] strText2 = new string[strText.Split(';').Length];
                // The source indicator is the last ';'-separated segment of the command text. For
                // example, text "a;b;+CVM,x" yields "+CVM,x", and text ending in ';' yields an
                // empty string.
                strText2 = strText.Split(';');
                string strCntsVarsSourceIndicator = strText2[strText2.Length - 1];

                bool multiple = false;
                //setting the dataSource to sourceheader and prepare the cvm table with mapping
                if (_mapperSheetType == MapperSheetType.Multiple)
                {
                    // Multiple-sheet mapping is passed to Process as a flag so the variables table
                    // is built from several sheets.
                    multiple = true;
                }
                // Process fills the variables table and the counters table from the datasource.
                // Both tables are converted to SAP tables only afterwards, so the order of these
                // calls matters.
                localCatVarsTableCmd.Process(strCntsVarsSourceIndicator, localCatVerbsTableCmd, _datasource, aCatSVarsTableCmd, Convert.ToInt32(SAPUtility.GetKernelReleaseNumber(mobjSapSystem.KernelRelease)), pbjRunCmds.SkipFieldIndicator, multiple);

                mobjSapSystem.Transaction.Data.CatVarsTable = localCatVarsTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                if (aCatSVarsTableCmd != null)
                    mobjSapSystem.Transaction.Data.CntsVarsStructureTable = aCatSVarsTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }

            if (pbjRunCmds.CatDpTabTableCmdIndex > -1)
            {
                CatDpTabTableCmd localCatDpTabTableCmd = (_commandList[pbjRunCmds.CatDpTabTableCmdIndex] as CatDpTabTableCmd);
                string strCatDpFldTableCmdText = string.Empty;

                // With no field-table command, an empty string is passed to Process instead.
                if (pbjRunCmds.CatDpFldTableCmdIndex > -1)
                {
                    strCatDpFldTableCmdText = (_commandList[pbjRunCmds.CatDpFldTableCmdIndex] as CatDpFldTableCmd).Text;
                }

                string strText = localCatDpTabTableCmd.Text;
                string[] strText2 = new string[strText.Split(';').Length];
                strText2 = strText.Split(';');
                string strCntsVarsSourceIndicator = strText2[strText2.Length - 1];

                //setting the dataSource to sourceheader and prepare the cvm table with mapping
                localCatDpTabTableCmd.Process(strCntsVarsSourceIndicator, strCatDpFldTableCmdText, Datasource);

                // Replaces any fixed data-table content with the mapped result built by Process.
                mobjSapSystem.Transaction.Data.CatDpTabTable = localCatDpTabTableCmd.GetSapTable(mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            }
            objLog.Debug("Control datatable filled successfully");
        }

        /// <summary>
        /// To create headers for 'read from SAP' fields for backup
        /// </summary>
        /// <param name="pobjTempRunCmdset"></param>
        private void CreateBackupTableSchema(ArrayList pobjTempRunCmdset)
        {
            objLog.Debug("Creating headers for 'read from SAP' fields in datasource file");

            FieldCmd field;
            // Adds a backup column in the datasource for every read-from-SAP field, recursing into
            // nested command lists at any depth.
            foreach (object obj in pobjTempRunCmdset)
            {
                if (obj is FieldCmd)
                {
                    field = (FieldCmd)obj;
                    if (field.MappingType == EnuMappingType.READFROMSAP)
                    {
                        _datasource.CreateBackupTableSchema(field.MappedToValue);
                    }
                }
                else if (obj is ArrayList)
                {
                    // Reassigning the parameter does not disturb the running foreach, which keeps
                    // enumerating the outer list it started with.
                    pobjTempRunCmdset = (ArrayList)obj;
                    CreateBackupTableSchema(pobjTempRunCmdset);
                }
            }

            objLog.Debug("'Read from SAP' headers are created");
        }

        /// <summary>
        /// To log into SAP server
        /// </summary>
        /// <param name="pstrAlfFile"></param>
        /// <param name="pblnProdServerWarning"></param>
        /// <param name="pblnLaunchGuiInScript"></param>
        /// <param name="pblnLaunchGuiForDebug"></param>
        /// <param name="pstrTxnCode"></param>
        /// <returns></returns>
        private bool Sap_Logon(
            string pstrAlfFile, bool pblnProdServerWarning,
            bool pblnLaunchGuiInScript, bool pblnLaunchGuiForDebug, string pstrTxnCode, bool pblnLicSecure, bool pblnNoProdServerWarning)
        {
            objLog.Debug("Login into SAP and connection is established");

            // A non-empty pstrAlfFile means automatic logon; it may be a path ending in .alf or
            // the logon content itself.
            bool iAutoLogon = (pstrAlfFile.Length > 0) ? true : false;
            LaunchGui Launchgui = LaunchGui.No;
            bool bool_SustainLogon = false;

            // A sustained logon is requested only when the run is not reusing an existing
            // connection and the application default asks for it.
            if (!_runOptions.KeepConnExist &&
                ApplicationOptions.Instance.SapDefaults.SustainLogon)
            {
                objLog.Debug("Timer is started for sustain logon");
                bool_SustainLogon = true;
            }

            // In licence-secure mode automatic logon is turned off and the reuse check for an open
            // connection is skipped, so a fresh logon always follows.
            if (pblnLicSecure)
            {
                iAutoLogon = false;
            }
            else if (IsSAPConnectionOpen)
            {
                bool blnLaunchGuiSet = false;

                if (this.mobjSapSystem.Connector.AdvanceProperties.LaunchGui != LaunchGui.No)
                    blnLaunchGuiSet = true;

                // The two conditions together amount to pblnLaunchGuiInScript being false: an open
                // connection is reused as is unless the script asks for the SAP GUI.
                if ((blnLaunchGuiSet && pblnLaunchGuiInScript == false) ||
                    (!blnLaunchGuiSet && !pblnLaunchGuiInScript))
                {
                    return true;
                }
                objLog.Debug("PPE-4938 | Multiple RFC connection.");
                // When the GUI is requested over an open connection, that connection is closed and
                // reopened with the GUI in the foreground.
                Sap_Logoff(false);
                if (pblnLaunchGuiInScript)
                {
                    Launchgui = LaunchGui.InForeground;
                    this.mobjSapSystem.Connector.AdvanceProperties.LaunchGui = Launchgui;
                }

                this.mobjSapSystem.SapLogonIniFileName = ApplicationOptions.Instance.SapDefaults.File_SapLogonIni;
                this.mobjSapSystem.TraceDir = ApplicationOptions.Instance.PathDefaults.Folder_Log;

                //Setting the logon language
                if (string.IsNullOrEmpty(mobjSapSystem.Connector.Language))
                    mobjSapSystem.Connector.Language = ApplicationOptions.Instance.SapDefaults.DefLogonLanguage;

                //Opening the connection to SAP Server

                try
                {
                    mobjSapSystem.Connector.SncLibFileName = ApplicationOptions.Instance.SapDefaults.File_SSOConfig;
                    mobjSapSystem.Connector.OpenConnection();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                // A successful reopen returns here and skips the user, system and release capture
                // and the production-server warning further down. A failed reopen falls through to
                // the full logon.
                if (IsSAPConnectionOpen)
                {
                    mobjSapSystem.PostSapLogonTasks(pstrTxnCode, bool_SustainLogon);


                    return true;
                }
            }

            if (iAutoLogon && !pblnLicSecure)
            {
               objLog.Debug("For autologon, ALF file is read");

                string extension = Path.GetExtension(pstrAlfFile);
                var logon = new ALFManager();
                logon.SapConnector = this.mobjSapSystem.Connector;

                // Chooses between reading logon fields from an .alf file and parsing pstrAlfFile
                // as logon content, depending on its extension (case-insensitive).
                if (extension.Equals(".alf", StringComparison.InvariantCultureIgnoreCase))
                    logon.GetLogonFieldsFromALF(pstrAlfFile);
                else
                    logon.GetLogonFieldsFromALFString(pstrAlfFile);

                // The connector filled from the logon data replaces the current one before the
                // connection is opened.
                this.mobjSapSystem.Connector = logon.SapConnector;
            }

            Launchgui = LaunchGui.No;
            if (pblnLaunchGuiInScript)
            {
                Launchgui = LaunchGui.InForeground;
            }

            // Either the script or debug mode can request the GUI, and both give InForeground.
            if (pblnLaunchGuiForDebug)
            {
                Launchgui = LaunchGui.InForeground;
            }

            // The GUI setting is written to the connector only for automatic logon.
            if (iAutoLogon)
            {
                this.mobjSapSystem.Connector.AdvanceProperties.LaunchGui = Launchgui;
            }

            objLog.Debug("Logon method of DalbeTia is called");

            this.mobjSapSystem.SapLogonIniFileName = ApplicationOptions.Instance.SapDefaults.File_SapLogonIni;
            this.mobjSapSystem.TraceDir = ApplicationOptions.Instance.PathDefaults.Folder_Log;

            //Setting the logon language
            if (string.IsNullOrEmpty(mobjSapSystem.Connector.Language))
                mobjSapSystem.Connector.Language = ApplicationOptions.Instance.SapDefaults.DefLogonLanguage;
            //Opening the connection to SAP Server

            try
            {
                mobjSapSystem.Connector.SncLibFileName = ApplicationOptions.Instance.SapDefaults.File_SSOConfig;
                // OpenConnection is expected to throw on failure, and the exception is rethrown to
                // the caller. A connection that is still not open afterwards returns false.
                mobjSapSystem.Connector.OpenConnection();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (IsSAPConnectionOpen)
            {
                //Getting the SysInfoStru object to retreive several info at once
                mobjSapSystem.PostSapLogonTasks(pstrTxnCode, bool_SustainLogon);
            }
            else
            {
                objLog.Error("Connection with SAP server could not be established.");
                return false;
            }

            // Connection details are kept in fields so that later steps of the run can read them
            // without querying the connector.
            _sapUserName = mobjSapSystem.Connector.UserName;
            _sapSystemName = mobjSapSystem.Connector.SystemName;
            _sapRelease = mobjSapSystem.Connector.SapRelease;

            bool blnRetVal = true;

            // The production-server warning is skipped when running inside the 64-bit GUI service;
            // otherwise a false result from it aborts the logon.
            if (!CallinsideGui64bitSerVice)
            {
                blnRetVal = HandleProductionServerWarning(pblnProdServerWarning, pblnNoProdServerWarning);
                if (!blnRetVal)
                    return blnRetVal;
            }

            objLog.Debug("Login successful into SAP server and connection is established");

            return true;
        }


        /// <summary>
        /// Checking if log column defined by user is same with any mapped field column
        /// </summary>
        /// <param name="strLogField"></param>
        /// <returns></returns>
        private bool LogColOverWriteWarning(string pstrLogField, string pSheetName)
        {
            // Returns true when the log field does not collide with any mapped field and false
            // when it does, so callers raise their error on false.
            objLog.Debug("Checking if log column defined by user is same with any mapped field column");

            bool blnLogColOverwriteWarningResult = true;
            string strTemp = string.Empty;

            // An empty log field cannot collide with anything and counts as no conflict.
            if (string.IsNullOrEmpty(pstrLogField))
            {
                objLog.Error("Log column field is blank");
                return blnLogColOverwriteWarningResult;
            }

            if (_datasource is MsAccess)
            {
                string strMapField = string.Empty;
                foreach (ShuttleCommand command in _commandList)
                {
                    if (command is FieldCmd && command.Enable)
                    {

                        // Only enabled upload and read-from-SAP fields are compared.
                        if (command.RowType == EnuRowType.UPLOAD_ROW || command.RowType == EnuRowType.READFROMSAP_ROW)
                        {
                            strMapField = (command as FieldCmd).MappedToValue;

                            string SheetName = string.Empty;
                            var SheetColumnSplit = strMapField.Split('.');
                            // A mapped value of the form Sheet.Column is compared on both parts,
                            // against the row source sheet name. For example, mapped value
                            // "Orders.Status" with log field "status" and row source sheet
                            // "Orders" is a collision.
                            if (SheetColumnSplit.Length == 2)
                            {
                                pSheetName = Datasource.RowSource.SheetName;
                                SheetName = SheetColumnSplit[0];
                                strTemp = SheetColumnSplit[1];
                            }
                            else
                                strTemp = SheetColumnSplit[0];

                            //Checking the log field
                            if (!strTemp.Equals(pstrLogField, StringComparison.OrdinalIgnoreCase) || !pSheetName.Equals(SheetName, StringComparison.OrdinalIgnoreCase))
                                continue;
                            blnLogColOverwriteWarningResult = false;
                            break;
                        }
                    }

                    if (command is DoWhileCmd)
                    {
                        DoWhileCmd doWhile = command as DoWhileCmd;
                        // LineItemId has the form header=line. The header column is paired with
                        // IDCol and the line column with HeaderRowId, and either pair is compared
                        // with Sheet.LogField.
                        string strLoopHeaderSheetColumn = doWhile.IDCol + "." + doWhile.LineItemId.Substring(0, doWhile.LineItemId.IndexOf('='));
                        string strLoopLineSheetColumn = doWhile.HeaderRowId + "." + doWhile.LineItemId.Substring(doWhile.LineItemId.IndexOf('=') + 1);
                        if (strLoopHeaderSheetColumn.Equals(pSheetName + "." + pstrLogField, StringComparison.OrdinalIgnoreCase)
                            || strLoopLineSheetColumn.Equals(pSheetName + "." + pstrLogField, StringComparison.OrdinalIgnoreCase))
                        {
                            blnLogColOverwriteWarningResult = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (string item in mobjCmdSet.MappedFieldsArray)
                {
                    strTemp = item;

                    // With multiple-sheet mapping the log field has to be on the header sheet, so
                    // any other non-empty sheet name is rejected with an exception.
                    if (_mapperSheetType == MapperSheetType.Multiple)
                    {
                        if (!string.IsNullOrEmpty(pSheetName) && !pSheetName.Equals(GetHeaderSheet(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            throw new ShuttleFileException(ShuttleResource.IDM_Invalid_Log_Sheet);
                        }
                        try
                        {
                            // In this mode only Sheet.Column entries are compared, and only when
                            // the sheet equals the header sheet (case-sensitively). Entries
                            // without a dot are skipped.
                            if (item.IndexOf('.') != -1)
                            {
                                string[] sheetCol = item.Split('.');
                                strTemp = sheetCol[1];
                                if ((strTemp.Equals(pstrLogField, StringComparison.InvariantCultureIgnoreCase)) && (sheetCol[0] == GetHeaderSheet()))
                                {
                                    blnLogColOverwriteWarningResult = false;
                                    break;
                                }
                                else
                                    continue;
                            }
                            continue;
                        }
                        catch { }
                    }
                    //Checking the log field
                    if (strTemp.Equals(pstrLogField, StringComparison.InvariantCultureIgnoreCase))
                    {

                        blnLogColOverwriteWarningResult = false;
                        break;

                    }
                }
            }

            objLog.Debug("Log column field is same as any mapped field:- " + blnLogColOverwriteWarningResult.ToString());

            return blnLogColOverwriteWarningResult;
        }

        /// <summary>
        /// Method to get header sheet column
        /// </summary>
        /// <returns></returns>
        private string GetHeaderSheet()
        {
            string strHeader = string.Empty;
            // Returns an empty string when the script has no multiple-sheet mapping command.
            int intIndex = _commandList.IndexOf(new MultipleSheetMapping());
            if (intIndex != -1)
                strHeader = ((MultipleSheetMapping)_commandList[intIndex]).HeaderSheet;
            return strHeader;
        }

        /// <summary>
        /// Method to validate all log cells (if any)
        /// </summary>
        /// <param name="pstrFirstLoopIdentifier"></param>
        private void Validate(LogStructure pobjLogStruct, string pstrFirstLoopIdentifier)
        {
            objLog.Debug("Validating log structure");

            // The title names the log cell or column, and the validation variant of it, and is
            // inserted into every error message below.
            string strTitle = string.Empty;

            if (mobjMappingPatternType == CommandManager.MappingPatternType.CellBased)
            {
                strTitle = ValidateRunData ? ShuttleResource.IDS_ValidationLogCell : ShuttleResource.IDS_LogCell;
            }
            else
            {
                strTitle = ValidateRunData ? ShuttleResource.IDS_ValidationLogColumn : ShuttleResource.IDS_LogColumn;
            }


            // In column-based mapping, the log field is checked as a column. In cell-based mapping it
            // is checked as a cell, unless a validation run has a first loop identifier, in which
            // case it is checked as a column.
            if (mobjMappingPatternType != CommandManager.MappingPatternType.CellBased)
            {

                // The GoogleSpreadSheet datasource checks the column through GoogleUtils; every
                // other datasource checks it on the row source sheet.
                if (_datasource is GoogleSpreadSheet)
                {
                    //PPE-3255,PPE-3256
                    if (!GoogleUtils.ColumnExists(pobjLogStruct.LogField))
                    {
                        objLog.Error("Log column does not exist in the datasource");
                        throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, strTitle));
                    }
                }
                else if (!_datasource.FieldExists(pobjLogStruct.LogField, _datasource.RowSource.SheetName))
                {
                    objLog.Error("Log column does not exist in the datasource");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, strTitle));
                }

                // Column-based mapping passes the header sheet name, so a collision is detected
                // per sheet.
                if (!LogColOverWriteWarning(pobjLogStruct.LogField, pobjLogStruct.HeaderSheetName))
                {
                    objLog.Error("Log column is a mapped column, so it may contain data");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogColhasData, strTitle,
                        strTitle));
                }
            }
            else
            {
                if (_datasource is GoogleSpreadSheet)
                {
                    //PPE-3257
                    if (!ValidateRunData || ValidateRunData && string.IsNullOrEmpty(pstrFirstLoopIdentifier))
                    {
                        if (!GoogleUtils.CellExists(pobjLogStruct.LogField))
                        {
                            objLog.Error("Log column does not exist in the datasource");
                            throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, strTitle));
                        }
                    }else{
                        //PPE-3271
                        strTitle = ShuttleResource.IDS_LogColumn;
                        if (ValidateRunData)
                        {
                            strTitle = ShuttleResource.IDS_ValidationLogColumn;
                        }

                        if (!GoogleUtils.ColumnExists(pobjLogStruct.LogField))
                        {
                            objLog.Error("Log column does not exist in the datasource");
                            throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, strTitle));
                        }
                    }

                }
                else if (!ValidateRunData || ValidateRunData && string.IsNullOrEmpty(pstrFirstLoopIdentifier))
                {
                    if (!ExcelUtils.CellExists(pobjLogStruct.LogField, _datasource.strFullFilename))
                    {
                        objLog.Error("Log column does not exist in the datasource");
                        throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, strTitle));
                    }
                }
                else
                {
                    strTitle = ShuttleResource.IDS_LogColumn;
                    if (ValidateRunData)
                    {
                        strTitle = ShuttleResource.IDS_ValidationLogColumn;
                    }

                    if (!ExcelUtils.ColumnExists(pobjLogStruct.LogField, _datasource.strFullFilename))
                    {
                        objLog.Error("Log column does not exist in the datasource");
                        throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogCol_Invalid, strTitle));
                    }
                }
                // Cell-based mapping passes an empty sheet name to the collision check.
                if (!LogColOverWriteWarning(pobjLogStruct.LogField, string.Empty))
                {
                    objLog.Error("Log column is a mapped column, so it may contain data");
                    throw new ShuttleFileException(string.Format(ShuttleResource.IDM_LogColhasData, strTitle,
                        strTitle));
                }
            }

            // Run-on-errors and run-not-posted both need a log field. The error wording follows
            // the mapping pattern, cell or column.
            if (_runOptions.RunType == RunType.RunOnErrors || _runOptions.RunType == RunType.RunNotPosted)
            {
                if (pobjLogStruct.LogField.Length == 0)
                {
                    objLog.Error("No log column is set to run in 'Run on Errors' and 'Run not Posted' options");
                    if (mobjMappingPatternType == CommandManager.MappingPatternType.CellBased)
                    {
                        throw new ShuttleFileException(ShuttleResource.IDM_LogCell_NotSet);
                    }
                    throw new ShuttleFileException(ShuttleResource.IDM_LogCol_NotSet);
                }
            }

            //validate LineItem ExtendedLogColumn
            if ((!_validateRunData || (string.IsNullOrEmpty(_lineItemExtLogCol) && Datasource is ShuttleEngine.DataSources.ExcelDataSource)
                || (string.IsNullOrEmpty(_lineItemExtLogCol) && Datasource is MsAccess)))//PPE-5254 - For Excel and MsAccess, LineItem Extended Log Column is not mandatory
            {
                CheckExtendedLogField(pobjLogStruct, strTitle);
            }

            // The warning log column is checked only for the GoogleSpreadSheet datasource, when
            // warning logging is active and the application option is on.
            if (Datasource is GoogleSpreadSheet && pobjLogStruct.WarningLogActive && ApplicationOptions.Instance.DataSourceDefaults.ShowWarningColGoogle)
            {
                CheckWarningLogField(pobjLogStruct);
            }

            if (!_datasource.RowsourceNamingCheck())
            {
                // The message names a sheet for ExcelDataSource and a table for every other
                // datasource.
                if (_datasource is ExcelDataSource)
                {
                    objLog.Error("Invalid sheet name: it contains invalid characters");
                    throw new ShuttleFileException(ShuttleResource.IDS_InvalidSheetName);
                }
                else
                {
                    objLog.Error("Invalid table name: it contains invalid characters");
                    throw new ShuttleFileException(ShuttleResource.IDS_InvalidTableName);
                }
            }

            // File extension checking does not apply to the GoogleSpreadSheet datasource, which is
            // not file based.
            if (!(_datasource is GoogleSpreadSheet))
            {
                if (!_datasource.CheckExtension())
                {
                    objLog.Error("datasource extension is not valid");
                    throw new ShuttleFileException(ShuttleResource.IDM_DataFileName_Invalid);
                }
            }

            // The existence check comes last, so any earlier failure is reported first even when
            // the datasource is missing.
            if (!_datasource.DatasourceExists())
            {
                objLog.Error("Defined datasource does not exist");
                throw new ShuttleFileException(ShuttleResource.IDS_IncorrectDSPath);
            }

            objLog.Debug("Log structure validated successfully");
        }


        #endregion
    }
}
