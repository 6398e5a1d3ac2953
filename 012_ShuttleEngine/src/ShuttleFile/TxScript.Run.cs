using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ADOX;
using Google.GData.Spreadsheets;
using Microsoft.SqlServer.Server;
using DalbeTia.Common;
using DalbeTia.Proxies;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using DalbeTia;
using Talberen.Common.SapConnectorApi;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using Talberen.Common.SapConnectorApi.AutoLogon;
using System.ServiceModel;
using Talberen.GuiScriptingInterface;
using Application = System.Windows.Forms.Application;
using System.Threading;
using ShuttleEngine.AppOptions;
using ShuttleEngine;
using InteropVBIDE = Microsoft.Vbe.Interop;
using System.Security;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using SpreadsheetGear;
using System.ServiceModel.Channels;
using System.Windows;

namespace ShuttleEngine.ShuttleFile
{
    #region TxScript

    /// <summary>
    /// Represents the script object which does all Shuttle execution
    /// </summary>
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        public void Run(bool pblnNotifyIcon, object pobjParentForm)
        {
            objLog.Debug("Running in ShuttleEngine started");

            #region Local Variables

            Form form = pobjParentForm as Form;

            SyntaxError = new ArrayList();

            SkipScreenProperties skipProperties = null;

            //Variables to hold certain SAP transaction-specific information

            string strlog = string.Empty;
            long lngBdcRecordsCount = 0;

            ReadIfonSAP objReadIfonSAP = null;

            bool isXmlFormsDS = _datasource is XmlForms;

            /// To refresh the RTF text box
            Application.DoEvents();

            string strAllLogHeader = string.Empty;
            //['|xyz|,|DRW_DEL,0,,,,,|,|Transaction|,']
            string strReadFromSapColIgnore = ",";

            short subsequenceDocmdsresult = 0;
            bool validateDocmdResult = true;

            bool linkScriptOption = false;

            RunType SaveRunType_1 = runOptions.RunType;
            int intLoopCount = GetNoOfLoops();

            SapSourcedestDateDecformats sapdateformats = null;
            ObjRunLogStructure = new RunLogStructure();
            #endregion

            try
            {
                blnStopRun = false;
                objLog.Debug("DataSource is initializing");

                #region Run Mode Checks and Option Initializations

                //Build the command list to be executed.
                ArrayList aCIlist = mobjCmdSet.RunCommandArray;
                mobjCmdSet.ObjDtRunData = null;

                strlog = objLogStruct.LogField;

                if (_validateRunData)
                {
                    SetOkCodeForTestValidation(mobjCmdSet.RunCommandArray, "/n");
                }
                //Create DataTable object
                mobjCmdSet.CreateDataTable(aCIlist, _datasource is XmlForms, mobjMappingPatternType);
                mobjCmdSet.ScreenCountForLogViewer = 0;

                if (ApplicationOptions.Instance.LastRunAsAppType == 0 || ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)//32-bit or ConnectApp
                {
                    if (_enuAssemblyType == AssemblyType._32_Bit || this.GetScriptRecordingMode() != RecordingMode.Gui)
                    {
                        OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_LoggingOnSAP));
                    }

                    SAPIntializationsForAlf(ref objRunCmds, ref  objLogStruct);

                    if (IsSAPConnectionOpen == false)
                    {
                        _runExecutionStatus = RunExecution.StoppedByUser;

                        //Close Datasource
                        _datasource.ReleaseDSObjects(blnCheckinAtEnd);

                        Sap_Logoff();

                        return;
                    }
                    SetRunMode();
                    CheckWFMauthorization();
                    if (mobjMappingPatternType != MappingPatternType.CellBased)
                    {
                        SetLogHeader(objRunCmds, objLogStruct);
                        if (_datasource is ExcelDataSource)
                        {
                            short idxStRow = (short)_commandList.IndexOf(new ShuttleEngine.CommandManager.StartRow());
                            if (idxStRow > -1)
                            {
                                long stRowNo = ((ShuttleEngine.CommandManager.StartRow)(_commandList[idxStRow])).Number;
                                _datasource.SelectExcelCell(objLogStruct.LogField + stRowNo.ToString());
                            }
                        }
                    }
                }
                else // ApplicationOptions.RunAsAppType.EnterpriseApp
                {
                    SetRunMode();
                    CheckWFMauthorization();
                }
                #endregion

                if (_enuAssemblyType == AssemblyType._32_Bit || objRunCmds.GuiScriptingMode == false)
                {
                    #region 32-bit
                    if (CallinsideGui64bitSerVice)
                    {
                        //For 32-bit SAP Excel macro to Run/Run on Errors
                        if (Datasource is ExcelDataSource)
                        {
                            Datasource.ExcelEditingMode += new ExcelInEditingMode(Datasource_ExcelEditingMode);
                        }
                        blnProcessLinkedTxr = false;
                    }
                    else
                    {
                        blnProcessLinkedTxr = true;
                    }

                    //Set code page
                    if (!mobjSapSystem.Connector.SapConnectionObj.IsUnicode)
                    {
                        mobjCmdSet.SetCodePage(aCIlist,_datasource);
                    }
                    if (objLog.IsDebugEnabled)
                        objLog.Debug("SAP connection is initialized and connection is open");

                    #region for category B - 32-bit and iXn - 64-bit cases

                    if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp && mobjMappingPatternType != MappingPatternType.CellBased)
                    {
                        SetLogHeader(objRunCmds, objLogStruct);
                        if (_datasource is ExcelDataSource)
                        {
                            short idxStRow = (short)_commandList.IndexOf(new ShuttleEngine.CommandManager.StartRow());
                            if (idxStRow > -1)
                            {
                                long stRowNo = ((ShuttleEngine.CommandManager.StartRow)(_commandList[idxStRow])).Number;
                                _datasource.SelectExcelCell(objLogStruct.LogField + stRowNo.ToString());
                            }
                        }
                    }
                    #endregion
                    #endregion

                    #region 32-bit or store Recorded Mode

                    //Begin run!
                    DateTime stime = DateTime.Now;
                    _runExecutionStatus = RunExecution.None;

                    if (objRunCmds.ReadFromSAPExists) //Number of columns can't change
                    {
                        aCIlist = mobjCmdSet.RunCommandArray;

#if !SapDotNet
                        if (UtilityFunctions.GetVal(mobjSapSystem.Connector.SapRelease.Trim()) <= 45 ||
                            objRunCmds.ReadFromSap_Ignore == true||
                            objRunCmds.RunMode == 1)
                        {
                            //This message should be of the following types
                            //    (D) – This warning should only show in circumstances where user do not set  the Read from  Sap feature to [ON] and not the Debug mode.
                            //    [ICON_WARNING] Debug or Run set the option 'Read from SAP' to [OFF]. Please read the manual for more information of this warning

                            //    (C,R) – This warning should only show in circumstances where the user do not set the Read from SAP feature to [ON],
                            //    [ICON_WARNING] Debug or Run set the option 'Read from SAP' to [OFF]. Please read the manual for more information of this warning

                            if (!_runOptions.Command_Call && !_runOptions.DebugFlag && objRunCmds.RunMode != 1)//WFM Compatibility------Done
                            {
                                throw new ShuttleFileException(String.Format(ShuttleResource.IDM_ReadSAP_Warning, TxApp.ApplicationEdition.ToString()));
                            }

                            objRunCmds.ReadFromSAPExists = false;

                            mobjCmdSet.RemoveReadFromSapFields(aCIlist);
                        }

                        else if (mobjMappingPatternType != MappingPatternType.CellBased)
#endif
                        {
                            if (_datasource is MsAccess)
                            {
                                CreateBackupTableSchema(aCIlist);
                            }
                            else
                            {
                                CreateReadFromSapHeader(aCIlist);
                            }
                        }
                    }

                    long lngIntervalRecords = 0;
                    long lngRecordsTotal = 0;
                    long lngRunTime = 0;
                    long lngReturnCode = 0;
                    bool blnAttributePresent = true;
                    bool blnTransactionCallReturn = true;
                    TimeSpan interval = new TimeSpan(0, 0, 0);
                    int intMaxRecords = GetMaxRecordsToRun();
                    string strAllExtendedLogmessage = string.Empty;
                    char chEOLI = '\n';

                    string strMsgV1 = string.Empty;
                    string strMsgV2 = string.Empty;
                    string strMsgV3 = string.Empty;
                    string strMsgV4 = string.Empty;

                    if (mobjCmdSet.UploadTable != null)
                    {
                        mobjCmdSet.UploadTable.Clear();
                    }

                    if (mobjCmdSet.DownloadTable != null)
                    {
                        mobjCmdSet.DownloadTable.Clear();
                    }

                    if (pblnNotifyIcon)
                    {
                        OnNotifyIconRun(this, new NotifyRunEventArgs(false));
                    }

                    var dateColumns = from date in _commandList.Cast<ShuttleCommand>()
                                      where (date is FieldCmd)
                                      && (date as FieldCmd).Enable
                                      && (date as FieldCmd).MappingType != EnuMappingType.READFROMSAP
                                      && string.Compare((date as FieldCmd).UserDefinedFieldType, "DATE", StringComparison.InvariantCultureIgnoreCase) == 0
                                      select date;

                    if(dateColumns.Count() > 0)
                    {
                        sapdateformats = GetSapDestDecimalDateformats();
                    }
                    SetTransactionOptions(objRunCmds, objLogStruct, form);
                    mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode,
                                                mobjSapSystem.Connector.SapConnectionObj.IsUnicode);

                    if (_datasource is MsAccess)
                    {
                        objRunCmds.FirstLoopIdentifier = string.Empty;
                    }

                    if (objLog.IsDebugEnabled)
                    {
                        objLog.Debug("Transaction options are set and transaction are going to start");
                    }

                    if (objRunCmds.IfOnSapScreen && objRunCmds.RunMode != 2)
                    {
                        skipProperties = new SkipScreenProperties();
                        skipProperties.ObjReadIfonSAP = new ReadIfonSAP(this.mobjSapSystem,
                                                                        this.mobjCmdSet.ObjDtRunData,
                                                                        this.objRunCmds.RunMode,
                                                                        aCIlist,
                                                                        mobjCmdSet.CommandArray,
                                                                        mobjCmdSet.MappedFieldsArray,
                                                                        _datasource,
                                                                        mobjCmdSet.MappingPattern);

                        skipProperties.ObjReadIfonSAP.DataChanged = _dataChanged;
                        skipProperties.ObjReadIfonSAP.MapperDataChanged = _mapperDataChanged;
                        skipProperties.ObjReadIfonSAP.CopyRunCmdSet(aCIlist, ref skipProperties.AlstOriginalCommandSet);
                        skipProperties.ObjOriginalMode = mobjSapSystem.Transaction.Options.ProcessingMode;

                        if (objLog.IsDebugEnabled)
                        {
                            objLog.Debug("Properties are set for Skip Screen");
                        }
                    }

                    if (objRunCmds.ControlDataPresent)
                    {
                        FillFixedControlData(objRunCmds);
                    }
                    mobjCmdSet.DowhileCommandDictionary = new Dictionary<string, string>();
                    mobjCmdSet.ObjInvalidDataLog = new Dictionary<string, string>();
                    while (_datasource.GetNextRow(ref mobjCmdSet.ObjDtRunData,
                                                  _runOptions.RunType,
                                                  objRunCmds.FirstLoopIdentifier,
                                                  mobjCmdSet.MappedFieldsArray))
                    {
                        if (blnAttributePresent)
                        {
                            OnNotifyRun(this, new NotifyRunEventArgs(true));
                            _isRun = true;
                        }

                        //Refresh Excel i.e. make multiple run animation
                        Application.DoEvents();

                        if (_runExecutionStatus != RunExecution.None)
                        {
                            break;
                        }

                        if (_validateRunData)
                        {
                            if (mobjMappingPatternType == MappingPatternType.CellBased)
                            {
                                OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_ValidatingForm));
                            }
                            else
                            {
                                OnRunStatus(this, new StatusMessageEventArgs(string.Format(ShuttleResource.IDS_Validate_ProcessingRowN, (lngRecordsTotal + 1))));
                            }
                        }
                        else
                        {
                            if (mobjMappingPatternType == MappingPatternType.CellBased)
                            {
                                OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_ProcessingForm));
                            }
                            else
                            {
                                OnRunStatus(this, new StatusMessageEventArgs(string.Format(ShuttleResource.IDS_ProcessingRowN, (lngRecordsTotal + 1))));
                            }
                        }

                        blnTransactionCallReturn = true;

                        if (objRunCmds.ControlDataPresent)
                        {
                            FillMappedControlData(objRunCmds);
                        }

                        if (objRunCmds.IfOnSapScreen && objRunCmds.RunMode != 2)
                        {
                            if (mobjSapSystem.Transaction.Options.ProcessingMode == TransactionProcessingModes.Auto
                                || mobjSapSystem.Transaction.Options.ProcessingMode == TransactionProcessingModes.Background)
                            {
                                skipProperties.ObjReadIfonSAP.InsertRemoveOkCode(aCIlist, true);

                                skipProperties.BlnFirstRun = true;
                                mobjSapSystem.Transaction.Options.ProcessingMode = TransactionProcessingModes.StepByStep;

                                if (objLog.IsDebugEnabled)
                                {
                                    objLog.Debug("Properties are set and command list is modified for step-by-step mode run with skip screen");
                                }
                            }
                            if (_datasource is ExcelDataSource)
                            {
                                skipProperties.LngExcelRow = _datasource.GetCurrentRowNumber();
                            }
                        }

                        for (; ; )
                        {
                            if (objRunCmds.IfOnSapField)
                            {
                                objReadIfonSAP = new ReadIfonSAP(this.mobjSapSystem,
                                                                 this.mobjCmdSet.ObjDtRunData,
                                                                 this.objRunCmds.RunMode,
                                                                 aCIlist,
                                                                 mobjCmdSet.CommandArray,
                                                                 mobjCmdSet.MappedFieldsArray,
                                                                 _datasource,
                                                                 mobjCmdSet.MappingPattern);
                                objReadIfonSAP.DowhileCommandDictionary = new Dictionary<string, string>();
                            }

                            _datasource.DoWhileCounter = -1;

                            mobjCmdSet.Process
                                (ref _datasource,
                                blnAttributePresent,
                                aCIlist,
                                objLogStruct,
                                objReadIfonSAP,
                                objRunCmds.ReadFromSAPExists,
                                objRunCmds.SkipFieldIndicator,
                                ref blnTransactionCallReturn,
                                ApplicationOptions.Instance.DataSourceDefaults.TrimData,
                                mobjSapSystem.Connector.SapConnectionObj.IsUnicode,
                                ref subsequenceDocmdsresult,
                                ref validateDocmdResult,
                                objRunCmds.GuiScriptingMode,
                                sapdateformats);
                            if (_datasource.IfonWholeScript && _datasource is ExcelDataSource)
                            {
                                switch (ValidateIfOnWholeScript(objRunCmds, ref blnAttributePresent))
                                {
                                    case FurtherOperation.Proceed: 
                                        goto CheckNextRow; //ValidateIfOnWholeScript returns Proceed in case of error and row should be skipped
                                    case FurtherOperation.Stop: 
                                        goto CheckNextSheet;
                                }
                            }

                            mobjCmdSet.UploadVariableFound = false;

                            if (objLog.IsDebugEnabled)
                            {
                                objLog.Debug("commandlist is processed to fill bdc data");
                            }
                            //Reset the coditions for Validate run
                            if (_validateRunData)
                            {
                                if ((_datasource is MsAccess && mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate[intLoopCount] == 1) || (_datasource is ExcelDataSource && mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate[0] == -1))
                                {
                                    _datasource.ClearLogForValidation(objLogStruct, _datasource.GetHeaderRowNumber());
                                }
                            }

                            if (runOptions.RunType == RunType.RunOnErrors && _validateRunData == true && isXmlFormsDS == false)
                            {
                                runOptions.RunType = RunType.Run;
                                if ((_datasource is MsAccess && mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate[intLoopCount] == 1) || _datasource is ExcelDataSource)
                                {
                                    _datasource.ClearLogForValidation(objLogStruct, _datasource.GetHeaderRowNumber());
                                }
                            }

                            if (_validateRunData && SaveRunType_1 == RunType.RunOnErrors && mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate[0] == 0 && isXmlFormsDS == false)
                            {
                                if (_datasource is ExcelDataSource || (_datasource is MsAccess && (mobjCmdSet.ObjValidateRun.AintSkipRowsOnValidate[intLoopCount] == 0)))
                                {
                                    runOptions.RunType = RunType.RunOnErrors;
                                }
                            }
                            if (_validateRunData && _datasource is MsAccess)
                            {
                                _datasource.SetTableCounter(0);
                                mobjCmdSet.ObjValidateRun.BlnFirstAccessData = true;
                                ((MsAccess)Datasource).ResetStackPositionCounters();
                            }

                            if (mobjCmdSet.ObjInvalidDataLog.Count != 0 && !mblnIsWebServiceCall)
                            {
                                goto WriteInvalidDataLog;
                            }

                            //if there aren't any columns specified in CommandList,
                            //then just go to next record/row
                            if (mobjCmdSet.UploadTable.RowCount == 0 || mobjCmdSet.ObjValidateRun.BlnEndOfLineItem)
                            {
                                mobjCmdSet.ObjDtRunData.Clear();
                                subsequenceDocmdsresult = 0;

                                if (_validateRunData && mobjCmdSet.ObjValidateRun.BlnEndOfLineItem && isXmlFormsDS == false)
                                {
                                    mobjCmdSet.UploadTable.Clear();

                                    if (mobjCmdSet.DownloadTable != null)
                                    {
                                        mobjCmdSet.DownloadTable.Clear();
                                    }

                                    if (_datasource is ExcelDataSource && mobjCmdSet.ObjValidateRun.BlnLineItemPresent == false)
                                    {
                                        objLogStruct.LogFieldMsg = ShuttleResource.IDM_ValidateNOLineItemsFound;
                                        objLogStruct.ExtLogFieldMsg = ShuttleResource.IDM_ValidateNOLineItemsFound;
                                        objLogStruct.LogError = true;
                                        if (mobjMappingPatternType == MappingPatternType.CellBased)
                                        {
                                            objLogStruct.LineItemPresent = false;
                                            string tmpLogfield = string.Join(null, Regex.Split(strlog, "[^\\d]"));
                                            _datasource.WriteLineItemLog(objLogStruct, tmpLogfield);
                                            objLogStruct.LineItemPresent = true;
                                        }
                                        else
                                        {
                                            _datasource.WriteLineItemLog(objLogStruct, mobjCmdSet.ObjValidateRun.StrLineNumberForLog);
                                        }
                                        objLogStruct.LogError = false;
                                        objLogStruct.LogFieldMsg = string.Empty;
                                    }

                                }

                                if (mobjMappingPatternType == MappingPatternType.CellBased && ValidateRunData && isXmlFormsDS == false)
                                {
                                    if (objRunCmds.FirstLoopIdentifier.Length > 0 && LoopProcessed())
                                    {
                                        goto CheckNextSheet;
                                    }
                                    else
                                    {
                                        _datasource.HeaderRow = true;
                                    }
                                }
                                if (objLog.IsInfoEnabled)
                                {
                                    objLog.Info("No data found in the bdc table so continue to read next Excel or Access row");
                                }
                                goto CheckNextRow;
                            }

                            #region for category B handling

                            if (_datasource is ExcelDataSource)
                            {
                                if (_mapperSheetType == MapperSheetType.Multiple)
                                {
                                    _datasource.PopSheetValues();
                                }
                                else
                                {
                                    _datasource.PopDoHeaderRow();
                                }

                                subsequenceDocmdsresult = 0;
                                validateDocmdResult = true;
                            }
                            #endregion

                            if (!blnTransactionCallReturn)
                            {
                                blnAttributePresent = true;
                                mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode, mobjSapSystem.Connector.SapConnectionObj.IsUnicode);

                                mobjCmdSet.ObjDtRunData.Clear();

                                _datasource.ClearLog(objLogStruct, false);
                                if (mobjMappingPatternType == MappingPatternType.CellBased)
                                {
                                    goto CheckNextSheet;
                                }
                                else
                                {
                                    goto CheckNextRow;
                                }
                            }

                            //Add rows to transaction table.
                            if (mobjCmdSet.UploadTable.RowCount > 0)
                            {
                                mobjSapSystem.Transaction.Data.BdcDataTable = mobjCmdSet.UploadTable;
                                lngBdcRecordsCount += mobjCmdSet.UploadTable.RowCount;
                            }

                            if (objRunCmds.ReadFromSAPExists && (mobjCmdSet.DownloadTable.RowCount > 0))
                            {
                                mobjSapSystem.Transaction.Data.DownloadTable = mobjCmdSet.DownloadTable;
                                lngBdcRecordsCount += mobjCmdSet.DownloadTable.RowCount - mobjCmdSet.ScreenCountForLogViewer;
                            }

                            lngRecordsTotal++;
                            lngIntervalRecords++;

                            //Pass (false) in Start() function for Recording to be on.
                            lngReturnCode = (long)mobjSapSystem.Transaction.Start(false);

                            if (!_validateRunData && _mapperSheetType != MapperSheetType.Multiple)
                            {
                                _datasource.SetCurrentRowForLoop();
                            }

                            mobjCmdSet.DowhileCommandDictionary.Clear();

                            if (lngReturnCode != 0)
                            {
                                goto TransactionFailed;
                            }

                            if (objLog.IsDebugEnabled)
                            {
                                objLog.Debug("transaction is processed successfully");
                            }

                            lngRunTime++;

                            strAllExtendedLogmessage = string.Empty;
                            //Write log.

                            if (objLogStruct.ExtLogType != ExtendedLogType.None)
                            {
                                strAllExtendedLogmessage = mobjSapSystem.Transaction.Data.ExtendedLog;
                                //Remove last 2 characters added extra, "\n"
                                if (strAllExtendedLogmessage.EndsWith(chEOLI.ToString()))
                                {
                                    strAllExtendedLogmessage = strAllExtendedLogmessage.Substring(0, strAllExtendedLogmessage.Length - 2);
                                }

                                objLogStruct.ExtLogFieldMsg = strAllExtendedLogmessage;
                            }


                            strMsgV1 = mobjSapSystem.Transaction.Data.LogObject.MSGID;
                            strMsgV2 = mobjSapSystem.Transaction.Data.LogObject.MSGNO;
                            strMsgV3 = mobjSapSystem.Transaction.Data.LogObject.MSGTX;
                            strMsgV4 = mobjSapSystem.Transaction.Data.LogObject.MSGTY;

                            ObjRunLogStructure.MsgID = mobjSapSystem.Transaction.Data.MsgId;
                            ObjRunLogStructure.MsgNo = mobjSapSystem.Transaction.Data.MsgNo;
                            ObjRunLogStructure.MsgV1 = mobjSapSystem.Transaction.Data.MsgV1;
                            ObjRunLogStructure.MsgV2 = mobjSapSystem.Transaction.Data.MsgV2;
                            ObjRunLogStructure.MsgV3 = mobjSapSystem.Transaction.Data.MsgV3;
                            ObjRunLogStructure.MsgV4 = mobjSapSystem.Transaction.Data.MsgV4;
                            ObjRunLogStructure.MsgTX = mobjSapSystem.Transaction.Data.LogObject.MSGTX;
                            ObjRunLogStructure.MsgTY = mobjSapSystem.Transaction.Data.LogObject.MSGTY;

                            if (objRunCmds.IfOnSapScreen && objRunCmds.RunMode != 2)
                            {
                                if (strMsgV1.Equals("00", StringComparison.InvariantCultureIgnoreCase)
                                    && (strMsgV2.Equals("344", StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    string strScreenNumber = mobjSapSystem.Transaction.Data.MsgV1 + "-" + mobjSapSystem.Transaction.Data.MsgV2;
                                    bool ifScreen = skipProperties.ObjReadIfonSAP.CheckForScreenExistence(aCIlist, strScreenNumber);

                                    if (ifScreen)
                                    {
                                        blnAttributePresent = true;

                                        mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode,
                                                                    mobjSapSystem.Connector.SapConnectionObj.IsUnicode);//CF.3

                                        lngRunTime--;
                                        lngRecordsTotal--;

                                        if (_datasource is ExcelDataSource)
                                        {
                                            _datasource.SetCurrentRowNumber(skipProperties.LngExcelRow);
                                        }

                                        mobjCmdSet.ObjValidateRun.BlnRunAgain = (ValidateRunData && isXmlFormsDS == false);

                                        continue;
                                    }
                                }
                                if ((skipProperties.ObjOriginalMode == TransactionProcessingModes.Auto
                                    || skipProperties.ObjOriginalMode == TransactionProcessingModes.Background)
                                    && skipProperties.BlnFirstRun == true)
                                {
                                    skipProperties.BlnFirstRun = false;
                                    skipProperties.ObjReadIfonSAP.InsertRemoveOkCode(aCIlist, false);
                                    mobjSapSystem.Transaction.Options.ProcessingMode = skipProperties.ObjOriginalMode;

                                    blnAttributePresent = true;
                                    //Reinitialize the uploadtable,etc...
                                    mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode,
                                                                mobjSapSystem.Connector.SapConnectionObj.IsUnicode);

                                    lngRunTime--;
                                    lngRecordsTotal--;

                                    if (_datasource is ExcelDataSource)
                                    {
                                        _datasource.SetCurrentRowNumber(skipProperties.LngExcelRow);
                                    }

                                    mobjCmdSet.ObjValidateRun.BlnRunAgain = (ValidateRunData && isXmlFormsDS == false);

                                    continue;
                                }

                                skipProperties.ObjReadIfonSAP.CopyRunCmdSet(skipProperties.AlstOriginalCommandSet,
                                                                            ref aCIlist);
                                _dataChanged = skipProperties.ObjReadIfonSAP.DataChanged;
                                _mapperDataChanged = skipProperties.ObjReadIfonSAP.MapperDataChanged;
                            }
                            break;
                        }

                        mobjCmdSet.ObjValidateRun.BlnRunAgain = false;

                        if (objRunCmds.MessageTranslationArray.Length > 0)
                        {
                            string strTranslationKey = strMsgV1 + "-" + strMsgV2;

                            strTranslationKey = strTranslationKey.Trim().ToUpperInvariant();

                            for (int i = 0; i < objRunCmds.MessageTranslationArray.Length; i += 2)
                            {
                                if (objRunCmds.MessageTranslationArray[i] == null)
                                {
                                    break;
                                }
                                if (strTranslationKey.Equals(objRunCmds.MessageTranslationArray[i]))
                                {
                                    strMsgV3 = objRunCmds.MessageTranslationArray[i + 1];
                                    break;
                                }

                                if (objLog.IsDebugEnabled)
                                {
                                    objLog.Debug("SAP message is translated into custom message");
                                }
                            }
                        }

                        objLogStruct.LogFieldMsg = ((objRunCmds.ExtendedMessage) ? strMsgV4 + ":" + strMsgV1 + "-" + strMsgV2 + "-" : string.Empty) + ((strMsgV2 == "004" && strMsgV1 == "CH" && objRunCmds.MessageTranslationArray[0] == null) ? ShuttleResource.IDM_NoMsgFromSAP : strMsgV3);

                        if (objLogStruct.LogFieldMsg != null)
                        {
                            objLogStruct.LogFieldMsg = objLogStruct.LogFieldMsg.Trim();

                            //Message 00-359 in a validate run means the record has been validated
                            if (strMsgV1.Equals("00") && strMsgV2.Equals("359") && _validateRunData == true)
                            {
                                objLogStruct.LogFieldMsg = ShuttleResource.IDM_ValidatedRecordSuccess;
                                objLogStruct.ExtLogFieldMsg = ShuttleResource.IDM_ValidatedRecordSuccess;
                                strMsgV4 = string.Empty;
                            }
                        }
                        if (objRunCmds.RunMode == 2 || objRunCmds.RunMode == 1)
                        {
                            if (string.IsNullOrEmpty(objLogStruct.LogFieldMsg))
                            {
                                objLogStruct.LogFieldMsg = ShuttleResource.IDM_NoMsgFromSAP;
                            }
                        }
                        if (_runOptions.RunType == RunType.RunOnErrors || SaveRunType_1 == RunType.RunOnErrors)
                        {
                            objLogStruct.RunOnErrors = true;
                        }
                        else
                        {
                            objLogStruct.RunOnErrors = false;
                        }
                        if (objLogStruct.RunOnErrors == false)
                        {
                            objLogStruct.RunOnErrors = objRunCmds.RunOnErrors;
                        }

                        objLogStruct.LogError = false;
                        if (ApplicationOptions.Instance.ShuttleRule.IsError(strMsgV1 + strMsgV2))
                        {
                            objLogStruct.LogError = true;
                        }
                        if (objLogStruct.LogError == false)
                        {
                            if (strMsgV4 == "E" || strMsgV4 == "A")
                            {
                                objLogStruct.LogError = true;
                            }
                        }

                        if (strMsgV1 == "CH" && strMsgV2 == "004")
                        {
                            objLogStruct.LogError = false;
                        }

                        if (objLogStruct.LogError)
                        {
                            lngRunTime--;
                        }
                        if (objRunCmds.ReadFromSAPExists == true)
                        {
                            string[,] fieldDataDowload = new string[mobjSapSystem.Transaction.Data.DownloadTable.RowCount, 2];

                            if (mobjSapSystem.Transaction.Data.DownloadTable.RowCount > 0)
                            {
                                int intDotPosn = -1;
                                int intRecordedFieldNo = 0;
                                string strRecordedField = string.Empty;
                                bool blnResult = false;

                                for (int i = 0; i < mobjSapSystem.Transaction.Data.DownloadTable.RowCount; i++)
                                {
                                    SAPContext.BDCDATAStructure downLoadtable = mobjSapSystem.Transaction.Data.DownloadTable[i];

                                    blnResult = Int32.TryParse(downLoadtable.PROGRAM, out intRecordedFieldNo);

                                    if (blnResult)
                                    {
                                        mobjCmdSet.BackupList.TryGetValue(intRecordedFieldNo, out strRecordedField);
                                    }
                                    else
                                    {
                                        strRecordedField = downLoadtable.PROGRAM;
                                    }

                                    if (downLoadtable.DYNPRO != null)
                                    {
                                        if (downLoadtable.DYNPRO.Trim().Equals("0000", StringComparison.OrdinalIgnoreCase))
                                        {
                                            fieldDataDowload[i, 0] = strRecordedField;
                                            fieldDataDowload[i, 1] = downLoadtable.FVAL;
                                        }
                                        else if (downLoadtable.DYNPRO.Trim().Equals("WriteAsCommentInExcel", StringComparison.OrdinalIgnoreCase))
                                        {
                                            fieldDataDowload[i, 0] = strRecordedField;
                                            fieldDataDowload[i, 1] = "_VerifyTextComment_" + downLoadtable.FVAL;
                                        }
                                    }

                                    string strExpectedField = string.Empty;//strUploadTableFieldName stores the field name, strResult changed from int to string

                                    if (mobjMappingPatternType == MappingPatternType.CellBased)
                                    {
                                        strExpectedField = "," + downLoadtable.FNAM + strRecordedField;
                                    }
                                    else
                                    {
                                        intDotPosn = strRecordedField.IndexOf('.');
                                        if (intDotPosn > -1)
                                        {
                                            strExpectedField = "," + downLoadtable.FNAM + strRecordedField.Substring(0, intDotPosn);
                                        }
                                    }
                                    //First check in upload table, if not found then proceed
                                    if (!string.IsNullOrEmpty(strExpectedField))
                                    {
                                        //added in upload table?
                                        if (strReadFromSapColIgnore.IndexOf(strExpectedField + ",", StringComparison.CurrentCultureIgnoreCase) > -1)
                                        {
                                            fieldDataDowload[i, 1] = "_InputField_ReadFromSourceSheet_";
                                        }
                                        else if (downLoadtable.FVAL == "?")
                                        {
                                            strReadFromSapColIgnore += strExpectedField;
                                            fieldDataDowload[i, 1] = "_InputField_ReadFromSourceSheet_";
                                        }
                                    }
                                }
                                strReadFromSapColIgnore += ",";
                            }
                            _datasource.Write(fieldDataDowload, _validateRunData);
                            if (_datasource is XmlForms)
                            {
                                _xmlDocument = _datasource.XmlDocument;
                            }
                            if (objLog.IsDebugEnabled)
                            {
                                objLog.Debug("Read from SAP data and backup SAP data is written into Excel or Access file");
                            }
                        }



                        if (string.IsNullOrEmpty(objLogStruct.ExtLogFieldMsg))
                        {
                            objLogStruct.ExtLogFieldMsg = ShuttleResource.IDM_NoMsgFromSAP;
                        }

                        if (_validateRunData && isXmlFormsDS == false)
                        {
                            if (_datasource is ExcelDataSource)
                            {
                                if (objRunCmds.FirstLoopIdentifier.Length > 0)
                                {
                                    strAllLogHeader = string.Empty;
                                    _datasource.WriteLineItemLog(objLogStruct, mobjCmdSet.ObjValidateRun.StrLineNumberForLog);
                                }
                                else
                                {
                                    _datasource.WriteLog(objLogStruct);
                                }
                            }
                            else if (_datasource is MsAccess)
                            {
                                _datasource.WriteValidatedLog(objLogStruct, mobjCmdSet.ObjValidateRun.AintLogLineItem[1]);
                            }
                        }
                        else
                        {
                            if (objRunCmds.AppendTimeStampLog)
                            {
                                objLogStruct.LogFieldMsg = objLogStruct.LogFieldMsg + " @ " + DateTime.Now;
                            }
                            _datasource.WriteLog(objLogStruct);
                            if (_datasource is XmlForms)
                            {
                                _xmlDocument = _datasource.XmlDocument;
                            }
                        }

                        if (objLog.IsDebugEnabled)
                        {
                            objLog.Debug("One transaction completed successfully and its log has been written into Datasource file");
                        }
                        goto ParseNextRow;

                    TransactionFailed:
                        if (objLog.IsDebugEnabled)
                        {
                            objLog.Debug("Run call of transaction failed");
                        }

                        if (_runOptions.DebugFlag)
                        {
                            OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDM_DebugFailedCheckAuth));
                            break;
                        }

                        OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDM_TxnCallFailed));
                        //In validate run, write the error message into validate log and proceed with next validate run
                        // in case of errors.
                        if (_validateRunData && isXmlFormsDS == false)
                        {
                            objLogStruct.LogFieldMsg = mobjSapSystem.Transaction.ErrDesc.DetailErrDesc + " - " + mobjSapSystem.Transaction.ErrDesc.ShortErrDesc + @" (" + mobjSapSystem.Transaction.ErrDesc.ErrNum + ")";

                            if (_datasource is ExcelDataSource)
                            {
                                if (objRunCmds.FirstLoopIdentifier.Length > 0)
                                {
                                    strAllLogHeader = string.Empty;
                                    _datasource.WriteLineItemLog(objLogStruct, mobjCmdSet.ObjValidateRun.StrLineNumberForLog);
                                }
                                else
                                {
                                    _datasource.Write(objLogStruct.LogField,
                                                      mobjSapSystem.Transaction.ErrDesc.DetailErrDesc + " - " + mobjSapSystem.Transaction.ErrDesc.ShortErrDesc + @" (" + mobjSapSystem.Transaction.ErrDesc.ErrNum + ")");
                                }
                            }
                            else if (_datasource is MsAccess)
                            {
                                _datasource.WriteValidatedLog(objLogStruct, mobjCmdSet.ObjValidateRun.AintLogLineItem[1]);
                            }

                            goto ParseNextRow;
                        }

                        if (objLogStruct.LogField.Length > 0)
                        {
                            if (objRunCmds.AppendTimeStampLog)
                            {
                                objLogStruct.LogFieldMsg = objLogStruct.LogFieldMsg + " @ " + DateTime.Now;
                            }
                            _datasource.Write(objLogStruct.LogField,mobjSapSystem.Transaction.ErrDesc.DetailErrDesc + " - " + mobjSapSystem.Transaction.ErrDesc.ShortErrDesc + @" (" + mobjSapSystem.Transaction.ErrDesc.ErrNum + ")");
                        }
                        goto ParseNextRow;

                    WriteInvalidDataLog:
                        if (mobjMappingPatternType == MappingPatternType.CellBased && ValidateRunData && isXmlFormsDS == false)
                        {
                            if (objRunCmds.FirstLoopIdentifier.Length > 0 && LoopProcessed())
                            {
                                goto CheckNextSheet;
                            }
                            else
                            {
                                _datasource.HeaderRow = true;
                            }
                        }
                        WriteValidateListLog(ref strAllLogHeader, isXmlFormsDS, ref subsequenceDocmdsresult, ref validateDocmdResult, objLogStruct, objRunCmds);
                        blnAttributePresent = true;
                        lngIntervalRecords++;
                        lngRecordsTotal++;
                        lngReturnCode = 0;

                        if (mobjMappingPatternType == MappingPatternType.CellBased)
                        {
                            mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode,
                                                        mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                            mobjCmdSet.ObjDtRunData.Clear();
                        }
                        else if (objRunCmds.FirstLoopIdentifier.Length > 0 && ValidateRunData)
                        {
                            mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode,
                                                        mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                            mobjCmdSet.ObjDtRunData.Clear();
                        }
                        else
                        {
                            mobjCmdSet.InitializeTables(objRunCmds.GuiScriptingMode,
                                                        mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                            mobjCmdSet.ObjInvalidDataLog.Clear();
                            goto CheckNextSheet;
                        }

                    ParseNextRow:
                        if (!_runOptions.DebugFlag || objRunCmds.SaveDSAfterInterval > 0)
                        {
                            if (lngIntervalRecords == objRunCmds.SaveDSAfterInterval)
                            {
                                lngIntervalRecords = 0;
                                OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_AutoSavingDataFile));
                                _datasource.Save();
                            }
                        }

                        if ((_lngralneDorRowLimit != 0 && lngRecordsTotal >= _lngralneDorRowLimit) || (intMaxRecords > 0 && lngRecordsTotal > intMaxRecords - 1))
                        {
                            break;
                        }

                        if (objRunCmds.EndSessionValue > 0)
                        {
                            if ((lngRecordsTotal % objRunCmds.EndSessionValue) == 0)
                            {
                                mobjSapSystem.EndSession();
                                if (objLog.IsDebugEnabled)
                                {
                                    objLog.Debug("Session is ended and built again for End Session command");
                                }
                            }
                        }

                        if (_runOptions.DebugFlag)
                        {
                            if (CheckDebugAfterRun(lngReturnCode))
                            {
                                break;
                            }
                        }

                        if (objRunCmds.DelayBetweenTxn > 0)
                        {
                            OnRunStatus(this, new StatusMessageEventArgs(String.Format(ShuttleResource.IDS_PausingforNSecs, objRunCmds.DelayBetweenTxn.ToString())));
                            Thread.Sleep(objRunCmds.DelayBetweenTxn);
                        }
                        if (objRunCmds.ReadFromSAPExists || objRunCmds.SkipFieldIndicator.Length > 0 ||
                            objRunCmds.IfOrDoExists == true || objRunCmds.IfOnSapScreen == true || mobjCmdSet.ObjInvalidDataLog.Count > 0)
                        {
                            blnAttributePresent = true;//CF.2

                            //Initialize data tables. Which will create new tables.
                            mobjCmdSet.UploadTable.Clear();
                            //Clearing of InvalidDataLogDictionary
                            mobjCmdSet.ObjInvalidDataLog.Clear();

                            mobjSapSystem.Transaction.Data.BdcDataTable.Clear();

                            if (objRunCmds.ReadFromSAPExists)
                            {
                                mobjCmdSet.DownloadTable.Clear();
                                mobjSapSystem.Transaction.Data.DownloadTable.Clear();
                            }
                            mobjCmdSet.ScreenCountForLogViewer = 0;
                        }
                        else
                        {
                            blnAttributePresent = false;
                        }
                        mobjCmdSet.ObjDtRunData.Rows.Clear();

                        //If not validating and no error in BDC
                        //then document can be uploaded
                        if (!ValidateRunData && !objLogStruct.LogError && lngReturnCode == 0)
                        {
                            ProcessDocumentUpload();
                        }


                        if (mobjMappingPatternType == MappingPatternType.CellBased && isXmlFormsDS == false)
                        {
                            if (ValidateRunData == false || (ValidateRunData && objRunCmds.FirstLoopIdentifier.Length == 0))
                            {
                                break;
                            }
                            else
                            {
                                _datasource.HeaderRow = true;
                            }
                        }
                    CheckNextRow:
                        continue;
                    }
                CheckNextSheet:
                    if (_runExecutionStatus == RunExecution.None)
                        _runExecutionStatus = RunExecution.Finished;


                    if (_datasource is ExcelDataSource && mobjMappingPatternType != MappingPatternType.CellBased)
                    {
                        if (ApplicationOptions.Instance.LogHeaderDetails.ShowNumberOfErrors)
                        {
                            AppendLogHeader(objRunCmds, objLogStruct, lngRecordsTotal - lngRunTime);
                        }
                    }

                    _attachedDataFile = _datasource.strFullFilename;

                    CalcTime(ref stime, lngRecordsTotal, lngRunTime, lngBdcRecordsCount, ref interval, string.Empty);

                    if (objLog.IsDebugEnabled)
                    {
                        objLog.Debug("Log data is written into logviewer");
                    }

                    if (ApplicationOptions.Instance.LastRunAsAppType == 0 || ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp)//32-bit
                    {
                        if (lngRecordsTotal > 0)
                        {
                            SapFunctions.WAMWriteAuditTrail(this.mobjSapSystem,
                                                            objRunCmds.TxnCode,
                                                            (_runOptions.DebugFlag) ? "Debug" : "Run",
                                                            lngRunTime);
                        }
                    }

                    linkScriptOption = PostRun(lngRecordsTotal, lngRunTime);
                    #endregion end of 32-bit or store Recorded Mode
                }
                #region 64-bit
                else
                {
                    if (Datasource is ExcelDataSource)
                    {
                        Datasource.ExcelEditingMode += new ExcelInEditingMode(Datasource_ExcelEditingMode);
                    }

                    ALFManager alfManager = new ALFManager();
                    alfManager.SapConnector = mobjSapSystem.Connector;
                    string alfInfo = alfManager.GetEncryptedSaveStringV8();
                    _runExecutionStatus = RunExecution.None;

                    blnProcessLinkedTxr = true;
                    _isRun = true;

                    AsynchGuiCall dlgt = new AsynchGuiCall(CallProcessAsynchGuiRun64bit);
                    //for local process call this method directly.
                    IAsyncResult ar = dlgt.BeginInvoke(alfInfo, Thread.CurrentThread.CurrentUICulture.Name, null, null);
                    while (ar.IsCompleted == false)
                    {
                        Application.DoEvents();
                    }
                    dlgt.EndInvoke(ar);
                }
                #endregion

                if ((ApplicationOptions.Instance.TraceDefaults.SapTraceOn && objRunCmds.RunMode == 4) || (mblnIsWebServiceCall && _mobjServerInterface.CreateSapTrace))
                {
                    SapTraceLog += SAPUtility.GetWFMTrace(mobjSapSystem.Connector.SapConnectionObj, "N", "T", mobjSapSystem.Transaction.Data.ObjGuid);
                }
                ProcessLinkedScript(linkScriptOption);
            }//Main Try
            catch (System.ServiceModel.CommunicationException commEx)
            {

                objLog.Debug(commEx.Message);
            }
            catch (Exception ex)
            {
                //Complete 32-bit, handles 64-bit exception as well
                if (CallinsideGui64bitSerVice == false) //passed back to Run method
                {
                    Sap_Logoff();

                    blnCheckinAtEnd = false;

                    OnRunStatus(this, new StatusMessageEventArgs(string.Empty));
                    RunExecutionStatus = RunExecution.StoppedOnError;

                    if (objLog.IsErrorEnabled)
                    {
                        objLog.Error("Exception found while Run", ex);
                    }

                    WriteLogScheduledRun(ex.Message);
                }
                throw new ShuttleFileException(ex.Message, ex);
            }
            finally
            {
                objLog.Debug("Run is completed and SAP session and datasource are closed");

                if (mblnIsWebServiceCall)
                {
                    //Add Sap Trace to list
                    if (_mobjServerInterface.CreateSapTrace)
                    {
                        _mobjServerInterface.SapTrace = SapTraceLog;
                    }
                }
                else
                {
                    UtilityFunctions.SaveWFMTrace(SapTraceLog);
                }
                SapTraceLog = string.Empty;

                WfmMode = false;
                objReadIfonSAP = null;

                if (_validateRunData == true && strAllLogHeader.Length > 0)
                {
                    objLogStruct.LogField = strAllLogHeader;
                }
                RunFinally(blnCheckinAtEnd, linkScriptOption);
                blnCheckinAtEnd = false;
            } //Finally
            objLog.Debug("Run is completed successfully without any exception");
        }
    }
    #endregion
}
