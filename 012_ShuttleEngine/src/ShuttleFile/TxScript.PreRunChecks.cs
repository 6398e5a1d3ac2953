/*
 * Prepares and checks a run before it starts, either stopping it or leaving the data source, the
 * SAP session and the run command set ready. PreRunChecks first checks the web-service transaction
 * limit and builds the run command set. In enterprise mode it then logs on to SAP, runs the event
 * hooks and asks about the row limit. After that it configures and validates the data source, the
 * mapping syntax and the validate-run settings. It returns false when the user or a hook stops the
 * run, and it rethrows any error as a ShuttleFileException after marking the run StoppedOnError.
 * SetRunMode is a separate helper that switches run mode 0 to workflow mode.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using DalbeTia;
using DalbeTia.Common;
using MSScriptControl;
using Talberen;
using System.Diagnostics;
using System.Data.OleDb;
using System.Windows.Forms;
using System.ServiceModel;
using static ShuttleEngine.UtilityFiles.RalnedorEvents;
using ShuttleEngine.Resource;
using System.Threading;
using System.Diagnostics.Eventing;
using Talberen.GuiScriptingInterface;
using Microsoft.Win32;
using ShuttleEngine.AppOptions;
using System.Net.NetworkInformation;
using ShuttleEngine.DataSources;
using ShuttleEngine.UtilityFiles;
using log4net;
using ShuttleEngine.CommandManager;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Runtime.ExceptionServices;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region "Main logic for run"

        /// <summary>
        /// Validations before start a run - has event triggers, MsAccess, Excel, Database, Timer, Syntax error, web service call
        /// </summary>
        /// <param name="commandList"></param>
        /// <param name="blnGenerateScript"></param>
        /// <param name="runOption"></param>
        /// <returns>
        /// returns False if anyone of below conditions fails
        /// 1. web service call and transaction per run limit reached,
        /// start run for last MSAccess table (as event triggers are to be executed for all tables)
        /// event triggers execution failed and run is cancelled, table change event failed and run is cancelled, RunStarted event failed and run is cancelled;
        /// transaction per run limit exceeded, run is cancelled
        /// CheckIn check box selected in excel and chck/unchk failed for shuttle file:
        /// ValidataRun exceute for all field records at a time and checkbox checked is empty, the WF over written and uploads all, run cancelled;
        /// ValidateRun execute for all field records at a time and checkbox check succeeded for excel shuttle file, Opening excel workbook failed, run cancelled
        /// ValidateRun execute for all field records at a time and checkbox check succeeded for excel shuttle file, Opening excel workbook to check lock failed, run cancelled
        /// ValidateRun execute for all field records at a time succeeded for excel shuttle file, other wise returns.
        /// </returns>
        public bool PreRunChecks()
        {
            // A new log structure and run command holder are created on each call, and the steps
            // below pass them along by reference or value.
            objLogStruct = new LogStructure();
            objRunCmds = new RunCmds();
            mblnIsWebServiceCall = ApplicationOptions.Instance.IsWebServiceCall;
            bool blnTableChange = (_datasource is XmlForms);
            // These flags are captured before any step can change them so that the finally block
            // can restore both, whether the method returns or throws.
            bool blnisdata = _dataChanged;
            bool blnisMapperArray = _mapperDataChanged;

            try
            {
                // The transaction limit applies only to web-service calls that carry auto-post
                // properties.
                if (mblnIsWebServiceCall && _mobjServerInterface.AutoPostProperties != null)
                {
                    // When no StopAfterRow entry is found, lngIndex stays long.MaxValue, which
                    // means the run has no stop row.
                    int intIndex = _commandList.IndexOf(new StopAfterRow()); // Retrieving stop after row number
                    long lngIndex = long.MaxValue;
                    if (intIndex > -1)
                    {
                        lngIndex = (_commandList[intIndex] as StopAfterRow).Number; // Setting new value
                    }

                    // A TransactionPerRun of 0 means there is no limit. With a limit of 100, a
                    // stop row of 150, a stop row of 0 or a missing StopAfterRow (long.MaxValue)
                    // all throw, while a stop row of 80 passes.
                    if (_mobjServerInterface.AutoPostProperties.TransactionPerRun != 0)
                    {
                        // Compare actual stoprow and transaction value
                        if (lngIndex > _mobjServerInterface.AutoPostProperties.TransactionPerRun || lngIndex == 0)
                        {
                            // The catch block below logs this exception, marks the run
                            // StoppedOnError and rethrows it wrapped.
                            throw new Exception(string.Format(ShuttleResource.IDM_RalnedorLimit_Service, _mobjServerInterface.AutoPostProperties.TransactionPerRun));
                        }
                    }
                }

                // mintPreviousDS records 1 for an MsAccess data source and 0 for any other.
                mintPreviousDS = 0;
                if (_datasource is MsAccess)
                    mintPreviousDS = 1;


                objLog.Debug("run command set is created from commandlist");

                // Validate run reaches the run options only when it is requested and the source is
                // not XmlForms.
                _runOptions.ValidateRunData = (_validateRunData && !blnTableChange);
                // _dataChanged is saved here and put back right after GetRuncmdset, so whatever
                // building the command set does to it does not carry into the rest of the checks.
                bool blnDataChanged = _dataChanged;
                mobjCmdSet.MapperSheetType = _mapperSheetType;
                
                // Multiple-sheet mapping cannot be combined with validate run, and this is
                // rejected before any SAP logon.
                if (_mapperSheetType == MapperSheetType.Multiple && _validateRunData)
                {
                    throw new ShuttleFileException(ShuttleResource.IDM_NoValidation_MultiSheet);
                }
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                {
                    if (this._enuAssemblyType == AssemblyType._32_Bit || (GetScriptRecordingMode() != RecordingMode.Gui))
                    {
                        //Called RalnedorEvent here for GUI 64 Bit recording, since we cant call script editor directlry thru code TxScript_ExtActions
                        RalnedorEventForRunCmdSet(ref objRunCmds);
                    }
                }
              
                // The log structure, run commands, run options and data source are passed in to
                // build RunCommandArray, which the later checks read.
                mobjCmdSet.GetRuncmdset(objLogStruct, objRunCmds, _runOptions, _datasource);
                _dataChanged = blnDataChanged;
                // An empty command array aborts the run unless the file is a BAPI file. Data
                // source objects are released and SAP is logged off before the throw, so the catch
                // only has to report.
                if (mobjCmdSet.RunCommandArray.Count == 0 && !IsBapiShuttleFile)
                {
                    objLog.Error("Run command set has no row, so run is aborted and DataSource object is released.");

                    _datasource.ReleaseDSObjects(false);
                    Sap_Logoff();
                    throw new ShuttleFileException(ShuttleResource.IDM_NoMappingFound);
                }

                SetRunOptions(objRunCmds);
                // Status messages in this method are raised only for 32-bit assemblies or non-GUI
                // recording modes.
                if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp)
                {
                    if (_enuAssemblyType == AssemblyType._32_Bit || GetScriptRecordingMode() != RecordingMode.Gui)
                    {
                        OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_LoggingOnSAP));
                    }
                    // After SAP initialization, a connection that is not open ends the run with
                    // StoppedByUser and a false return instead of an exception.
                    SAPIntializationsForAlf(ref objRunCmds, ref objLogStruct);

                    if (IsSAPConnectionOpen == false)
                    {
                        _runExecutionStatus = RunExecution.StoppedByUser;
                        Sap_Logoff();
                        return false;
                    }
                    if (_enuAssemblyType == AssemblyType._32_Bit || GetScriptRecordingMode() != RecordingMode.Gui)
                    {
                        // The track event hook is skipped for MsAccess sources. A false result
                        // stops the run as a user stop and clears the status text with an empty
                        // message.
                        if (!(_datasource is MsAccess))
                        {
                            bool blnDo = ExecuteEhuttleEventForTrack();
                            if (!blnDo)
                            {
                                _runExecutionStatus = RunExecution.StoppedByUser;
                                Sap_Logoff();
                                OnRunStatus(this, new StatusMessageEventArgs(""));
                                return false;
                            }
                        }
                    }

                    if (dl != null)
                    {
                        // The run event hook applies only to Excel, XmlForms and MsAccess sources.
                        // It can change blnCheckinAtEnd, the row limit and blnCloseWorkbook
                        // through its ref parameters.
                        if (_datasource is ExcelDataSource || _datasource is XmlForms || _datasource is MsAccess)
                        {
                            if (_enuAssemblyType == AssemblyType._32_Bit || GetScriptRecordingMode() != RecordingMode.Gui)
                            {
                                bool blnDo = ExecuteEhuttleEventForRun(ref this.blnCheckinAtEnd, ref this._lngralneDorRowLimit, ref this.blnCloseWorkbook);
                                if (!blnDo)
                                {
                                    _runExecutionStatus = RunExecution.StoppedByUser;
                                    Sap_Logoff();
                                    OnRunStatus(this, new StatusMessageEventArgs(""));
                                    return false;
                                }
                            }

                            // The row-limit prompt is skipped when the command-line action is Run.
                            if (CommandLineParameterHandler.CommandCall_Action != CommandLineParameterHandler.ActionOnFile.Run)
                            {
                                // A row limit of 0 disables the check.
                                if (_lngralneDorRowLimit != 0)
                                {
                                    short intStartTransactionPerRow = (short)_commandList.IndexOf(new StartRow());
                                    short intIndex = (short)_commandList.IndexOf(new StopAfterRow());
                                    long lngStopTransactionPerRow = long.MaxValue;

                                    // The stop row is read only when both StartRow and
                                    // StopAfterRow are present. Otherwise it stays long.MaxValue
                                    // and so exceeds any nonzero limit. With a limit of 500, a
                                    // stop row of 200 passes, while a stop row of 0 or a missing
                                    // row triggers the prompt.
                                    if (intStartTransactionPerRow != -1 && intIndex != -1)
                                    {
                                        long lngStartTransactionPerRow = (_commandList[intStartTransactionPerRow] as StartRow).Number;
                                        lngStopTransactionPerRow = (_commandList[intIndex] as StopAfterRow).Number;
                                    }
                                    if ((lngStopTransactionPerRow > _lngralneDorRowLimit) || (lngStopTransactionPerRow == 0))
                                    {
                                        // Yes is the default, so web-service calls carry on past
                                        // the limit.
                                        DialogResult blnDo = DialogResult.Yes;
                                        if (!mblnIsWebServiceCall)//Web-services flow should continue without any user input.
                                            blnDo = MessageBox.Show(string.Format(ShuttleResource.IDM_RalnedorLimit, _lngralneDorRowLimit),
                                                ShuttleResource.IDC_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                        if (blnDo == DialogResult.No)
                                        {
                                            _runExecutionStatus = RunExecution.StoppedByUser;
                                            Sap_Logoff();
                                            // Declining the prompt also clears check-in at end
                                            // before the run stops.
                                            blnCheckinAtEnd = false;
                                            OnRunStatus(this, new StatusMessageEventArgs(""));
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The data source is initialized only after every SAP-side check has passed. Its
                // run-specific properties are set next, before Validate is called.
                InitDataSource(true);
                _datasource.CallinsideGui64bitSerVice = CallinsideGui64bitSerVice;
                _datasource.IfonWholeScript = SetIfPropertiesForRun();

                if (_datasource is ExcelDataSource)
                {
                    _datasource.DelayForCpuPerformance = runOptions.DelayForCpuPerformance;
                }

                // For web-service SpreadSheetGear runs, the uploaded file stream moves to the data
                // source and is cleared from the auto-post properties.
                if (ApplicationOptions.Instance.IsWebServiceCall && _datasource is SpreadSheetGear)
                {
                    _datasource.DataSourceStream = _mobjServerInterface.AutoPostProperties.DataSourceFile;
                    _mobjServerInterface.AutoPostProperties.DataSourceFile = null;
                }
                if (_datasource is MsAccess)
                {
                    // A password is assigned only when one was configured, so an empty value
                    // leaves the data source's password unchanged.
                    if (_accDbPassword.Length > 0)
                    {
                        _datasource.Password = _accDbPassword;
                    }
                }
                else if (_datasource is ExcelDataSource)
                {
                    _datasource.GetSetValues = objRunCmds.GetSetValue;
                }

                objLog.Debug("DataSource is initialized");

                if (_mapperSheetType == MapperSheetType.Multiple)
                {
                    // Google spreadsheets cannot be used with multiple-sheet mapping.
                    if (_datasource is GoogleSpreadSheet)
                    {
                        throw new ShuttleFileException(ShuttleResource.IDM_MultiNotAllowedGoogle);
                    }

                    // The header sheet from the MultipleSheetMapping entry becomes the row source
                    // sheet before Validate runs.
                    int intIndex = _commandList.IndexOf(new MultipleSheetMapping());
                    if (intIndex != -1)
                    {
                        MultipleSheetMapping objMultiSheetMapper = _commandList[intIndex] as MultipleSheetMapping;
                        _datasource.RowSource.SheetName = objMultiSheetMapper.HeaderSheet;
                    }
                }

                _datasource.ExcelVisible = _excelVisible;
                _datasource.Validate(ref objLogStruct);
                mobjCmdSet.ObjValidateRun.BlnValidate = (_validateRunData && !blnTableChange);
                mobjCmdSet.MappingPattern = mobjMappingPatternType;

                if (_mapperSheetType == MapperSheetType.Multiple)
                {
                    // A sheet name is rejected when it has '!' at any position after the first.
                    // "Sheet!1" gives index 5 and throws, while "!Sheet" gives index 0 and passes.
                    foreach (string sheetName in Datasource.XLSheetNames)
                    {
                        if (sheetName.IndexOfAny("!".ToCharArray()) > 0)
                        {
                            throw new ShuttleFileException(ShuttleResource.IDM_InValidSheetName);
                        }
                    }
                    // The run commands and the command set each get their own copy of the sheet
                    // name list.
                    objRunCmds.XLSheetList = new List<string>(Datasource.XLSheetNames);
                    mobjCmdSet.XLSheetList = new List<string>(Datasource.XLSheetNames);

                    int intIndex = _commandList.IndexOf(new MultipleSheetMapping());
                    if (intIndex != -1)
                    {
                        MultipleSheetMapping objMultiSheetMapper = _commandList[intIndex] as MultipleSheetMapping;
                        // The current sheet is set to the header sheet, and the data source is
                        // flagged as multi-sheet.
                        _datasource.SetCurrentXLSheet(objMultiSheetMapper.HeaderSheet);
                    }
                    _datasource.IsMultipleSheet = true;
                }

                // The syntax error list is the first element of the validation result. BAPI files
                // use the BAPI object validation instead of the command set validation.
                if (!IsBapiShuttleFile)
                    _syntaxError = mobjCmdSet.ValidateCmdSet(_datasource, _txRfilename, false)[0] as ArrayList;
                else
                    _syntaxError = mobjCmdSet.ValidateBapiObject(_datasource, _txRfilename, objRunCmds, true, false)[0] as ArrayList;

                // Outside web-service calls, any syntax error, whether from this validation or
                // from _syntaxError_Open, stops the run with false. Scheduled runs keep their data
                // source objects, and the first error is written to the scheduled-run log.
                if (!mblnIsWebServiceCall)//Web-services flow should continue without any user input.
                {
                    if (_syntaxError.Count > 0 || _syntaxError_Open.Count > 0)
                    {
                        if (!CommandLineParameterHandler.BlnScheduledRun)
                        {
                            _datasource.ReleaseDSObjects(false);
                        }
                        Sap_Logoff();
                        if (_syntaxError.Count > 0)
                        {
                            WriteLogScheduledRun(_syntaxError[0].ToString());
                        }
                        return false;
                    }
                }

                if (_datasource is MsAccess)
                {
                    bool blnSameTable = true;
                    // For MsAccess, every mapped command must use the row source table, or the run
                    // is aborted with an error.
                    CheckMultipleTablesUse(mobjCmdSet.RunCommandArray, new string[] { _datasource.RowSource.SheetName, string.Empty }, ref blnSameTable);
                    if (!blnSameTable)
                    {
                        _datasource.ReleaseDSObjects(false);
                        Sap_Logoff();
                        throw new ShuttleFileException(ShuttleResource.IDM_MutlipleTableMappingError);
                    }
                }

                mobjSapSystem.StopTimer();

                // Validate run needs the log and extended log columns resolved and passed to the
                // data source before the command-set restrictions below are checked.
                if (_validateRunData)
                {
                    if (!(_datasource is XmlForms))
                    {
                        //MsAccess field is set in Datasource.Validate above step
                        if (_datasource is ExcelDataSource)
                        {
                            // For Excel, the validate log field is used directly as the log column
                            // name.
                            objLogStruct.LogField = objLogStruct.ValidateLogField;
                            _datasource.LogCol.ColName = objLogStruct.LogField;
                        }
                        else if (_datasource is MsAccess)
                        {
                            // For MsAccess, a qualified name such as "Orders.Status" gives
                            // "Status". Only the second dot-separated part is kept, so "A.B.C"
                            // gives "B". A name whose first dot is at position 0 is left unsplit.
                            if (!string.IsNullOrEmpty(objLogStruct.ValidateLogField) && objLogStruct.ValidateLogField.IndexOf('.') > 0)
                            {
                                objLogStruct.LogField = objLogStruct.ValidateLogField.Split('.')[1];

                            }
                            //bizrule looptype
                            if (string.IsNullOrEmpty(objRunCmds.FirstLoopIdentifier))
                            {
                                // The log column is assigned only when no first loop identifier
                                // exists.
                                _datasource.LogCol.ColName = objLogStruct.LogField;
                            }
                        }

                        //Fix 50527 : MappingFile: Bape object GUI 64 bit: ValidateRun Not Working
                        if (!string.IsNullOrEmpty(_lineItemExtLogCol))
                        {
                            // A line-item extended log column, when set, overrides the extended
                            // log field.
                            objLogStruct.ExtLogField = _lineItemExtLogCol;
                        }
                    }
                    _datasource.ValidateLogCol = objLogStruct.LogField;
                    _datasource.ValidateExtLogCol = objLogStruct.ExtLogField;

                    if (!blnTableChange)
                    {
                        // The log and extended log columns must differ, ignoring case, so "Log"
                        // and "LOG" throw. The message names cells or columns depending on the
                        // mapping pattern.
                        if ((objLogStruct.LogField.Length > 0)
                                 && (objLogStruct.ExtLogField.Length > 0)
                                 && (objLogStruct.LogField.Equals(objLogStruct.ExtLogField, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            string strErrorMsg = string.Empty; //for Global Resource text Row or Column
                            if (mobjMappingPatternType == MappingPatternType.CellBased)
                            {
                                strErrorMsg = ShuttleResource.IDS_LogCell;
                            }
                            else
                            {
                                strErrorMsg = ShuttleResource.IDS_LogColumn;
                            }
                            throw new ShuttleFileException(String.Format(ShuttleResource.IDM_Log_ExtLogCol_diff, strErrorMsg,
                                strErrorMsg));

                        }
                    }
                    mobjCmdSet.ObjValidateRun.BlnDataChanged = _dataChanged;
                    bool blnCheckForValidateR3Import = false;
                    // Validate run is refused if the last screen has an upload field, if there is
                    // more than one save OK code, or if the commands have more than one loop,
                    // judged by matching DO-while indent levels.
                    if (CheckforUploadFieldsinLastScreen(mobjCmdSet.RunCommandArray, ref blnCheckForValidateR3Import))
                    {
                        objLog.Error("Last screen contains upload field, so validate run is aborted");
                        throw new ShuttleFileException(ShuttleResource.IDM_ErrValidateLastScreenUploadFld);
                    }
                    if (CheckForOKCode())
                    {
                        objLog.Error("ShuttleFile contains more than one save ok code so validate run is aborted");
                        throw new ShuttleFileException(ShuttleResource.IDM_Save_BDCOKCode);
                    }
                    int intErrorNum = -1;
                    bool blnSameDOIndent = mobjCmdSet.CheckForSameDoWhileIndentLevels(mobjCmdSet.RunCommandArray, ref intErrorNum);
                    if (blnSameDOIndent)
                    {
                        objLog.Error("Validation does not support multiple loops, so validate run is aborted");
                        throw new ShuttleFileException(ShuttleResource.IDM_ValidateMoreThanOneLoop);
                    }
                    objLog.Debug("Parameters are set for validate run");
                }

                // A BAPI file with no tables in either the structure data set or the command data
                // set cannot run.
                if (IsBapiShuttleFile && mobjCmdSet.DataSetForStructure.Tables.Count == 0 && mobjCmdSet.DSCommandSet.Tables.Count == 0)
                {
                    throw new Exception(ShuttleResource.IDS_DisabledFieldsInDirect);
                }

                // A false result from the Excel formatting warning stops the run here without any
                // logoff or release.
                if (!ShowWarningInExcelFormattingDisabled())
                {
                    return false;
                }

                // Read-from-SAP commands in run mode 1 prompt the user with No as the default
                // button, while web-service calls act as if Yes was chosen. Accepting sets
                // ReadFromSap_Ignore so this prompt is not shown again while that flag stays set.
                if (objRunCmds.ReadFromSAPExists && !objRunCmds.ReadFromSap_Ignore && 
                    (objRunCmds.RunMode == 1))
                {
                    WriteLogScheduledRun(ShuttleResource.IDM_ReadSAP_NotinBatchMode);
                    DialogResult lbln = DialogResult.Yes;
                    if (!mblnIsWebServiceCall) //Web-services flow should continue without any user input.
                        lbln = MessageBox.Show(ShuttleResource.IDM_ReadSAP_NotinBatchMode, ShuttleResource.IDC_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    if (lbln == DialogResult.No)
                    {
                        if (_enuAssemblyType == AssemblyType._32_Bit || GetScriptRecordingMode() != RecordingMode.Gui)
                        {
                            OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDM_ReadSAP_RemoveInMapper));
                        }
                        _datasource.ReleaseDSObjects(false);
                        Sap_Logoff();                    
                        return false;
                    }
                    objRunCmds.ReadFromSap_Ignore = true;
                }

                objLog.Debug("Log structure and DataSource are validated");
                if (_enuAssemblyType == AssemblyType._32_Bit || GetScriptRecordingMode() != RecordingMode.Gui)
                {
                    OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_ValidatingShuttleFile));
                }

                // Data validation runs for Excel, and for MsAccess only when validate run is off.
                if (_datasource is ExcelDataSource || (_datasource is MsAccess && !ValidateRunData))
                    Validate(objLogStruct, objRunCmds.FirstLoopIdentifier);
                if (_enuAssemblyType == AssemblyType._32_Bit || GetScriptRecordingMode() != RecordingMode.Gui)
                {
                    OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_ValidatingDS));
                }
            }
            catch (Exception ex)
            {
                // The status text is cleared, the run is marked StoppedOnError and the message is
                // logged. The exception is rethrown as a ShuttleFileException that keeps the
                // original as its inner exception.
                OnRunStatus(this, new StatusMessageEventArgs(""));
                RunExecutionStatus = RunExecution.StoppedOnError;
                WriteLogScheduledRun(ex.Message);
                objLog.Error("Exception found in Pre Run", ex);
                throw new ShuttleFileException(ex.Message, ex);
            }
            finally
            {
                // Both change flags are restored to their values on entry, whatever happened
                // during the checks.
                _dataChanged = blnisdata;
                _mapperDataChanged = blnisMapperArray;
            }
            return true;

        }
        /// <summary>
        /// Only run mode 0 is changed. When SetAvailableFunctionsWFM reports workflow functions on
        /// the current SAP connection, the mode becomes 4 and WfmMode is set.
        /// </summary>
        private void SetRunMode()
        {
            int intRunMode = objRunCmds.RunMode;

            if (intRunMode == 0)
            {
                bool blnIsWFAvailable = SAPUtility.SetAvailableFunctionsWFM(this.mobjSapSystem.Connector.SapConnectionObj, false);
                if (blnIsWFAvailable)
                {
                    objRunCmds.RunMode = 4; // NOBDC and NONBW are not using for web - Workflow so we are changing the run mode to WF
                    this.WfmMode = true;
                }
            }
        }
        #endregion
    }
}
