/*
 * Runs a mapped data file against a remote function module: it logs on for some application types,
 * then reads the data source row by row. For each row it turns the enabled fields of every
 * structure in the BAPI XML into per-structure input and output DataTables, and evaluates any
 * if-conditions per field along the way. It hands those tables, together with rule properties
 * computed once per run, to the SAP transaction, writes the returned message to the data source
 * log, and clears all per-row state before the next row. The command set, its DataSets, the
 * if-condition cache and the data source are shared by every step. A finally block always restores
 * the change flags and calls RunFinally.
 */
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Talberen.GuiScriptingInterface;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.DataSources;
using ShuttleEngine.AppOptions;
using ShuttleEngine.Resource;
using DalbeTia;
using Xml = System.Xml;
using System.ComponentModel;
using ShuttleEngine.CommandManager;

namespace ShuttleEngine.ShuttleFile
{
    public sealed partial class TxScript : IGuiScriptingRunstatusCallback
    {
        #region public methods
        /// <summary>
        /// pblnNotifyIcon only decides whether OnNotifyIconRun fires before the loop;
        /// pobjParentForm is passed on to SetTransactionOptions as a Form.
        /// </summary>
        public void RunBapi(bool pblnNotifyIcon, Object pobjParentForm)
        {
            objLog.Debug("Running in ShuttleEngine started");
            // The as cast gives null instead of throwing when the caller passes something that is
            // not a Form.
            var parentForm = pobjParentForm as Form;
            // Accumulates rows times columns of every structure and command table used by each
            // executed transaction; CalcTime receives the total at the end.
            var totalControlsCount = 0L;
            // Lets the message queue drain before the long-running work starts.
            Application.DoEvents();
            // Declared outside the try so the finally block can pass it to RunFinally even when
            // PostRun was never reached.
            bool isLinkedScriptFound = false;

            objLog.Debug("DataSource is initialized");

            
                // Both DataSets start empty for this run; each row adds its structure tables to
                // them and clears them again before the next row.
                this.mobjCmdSet.DataSetForUpload = new DataSet();
                this.mobjCmdSet.DataSetForDownload = new DataSet();

                // The flags are captured here and written back in finally, so whatever the run
                // changes in between does not survive the run.
                bool tempDataChanged = DataChanged;
                bool tempMapperChanged = MapperDataChanged;
                try
                {
                    mobjCmdSet.ScreenCountForLogViewer = 0;
                    objLog.Debug("SAP connection creation started.");
                    // Only the Custom and ConnectApp types log on in this block; EnterpriseApp
                    // skips it and gets its log header in the next block instead.
                    if ((ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.Custom) || (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.ConnectApp))
                    {
                        OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_LoggingOnSAP));
                        // Both arguments are passed by ref, so the run commands and log structure
                        // used from here on are whatever this initialisation leaves in them.
                        SAPIntializationsForAlf(ref objRunCmds, ref objLogStruct);

                        // This return is inside the try, so the finally block still restores the
                        // flags and calls RunFinally with the current blnCheckinAtEnd value.
                        if (!(IsSAPConnectionOpen))
                        {
                            _runExecutionStatus = RunExecution.StoppedByUser;
                            _datasource.ReleaseDSObjects(blnCheckinAtEnd);
                            Sap_Logoff();
                            return;
                        }
                        // Cell-based mappings write no log header and select no start cell.
                        if (mobjMappingPatternType != CommandManager.MappingPatternType.CellBased)
                        {
                            SetLogHeader(objRunCmds, objLogStruct);
                            if (_datasource is ExcelDataSource)
                            {
                                // The index comes from how the command list matches a fresh
                                // StartRow against its stored entries; -1 means no start row
                                // exists and nothing is selected.
                                Int16 intIndex = Convert.ToInt16(_commandList.IndexOf(new StartRow()));
                                if (intIndex > -1)
                                {
                                    long intLineNumber = ((StartRow)(_commandList[intIndex])).Number;
                                    // Combines the log column with the start row number, so a
                                    // LogField of "H" and a Number of 5 selects cell "H5".
                                    _datasource.SelectExcelCell(objLogStruct.LogField + intLineNumber);
                                }

                            }
                        }
                    }
                    objLog.Debug("SAP connection is initialized and connection is open");
                    // Repeats the header and start-cell step for EnterpriseApp, because that type
                    // never enters the logon block above.
                    if (ApplicationOptions.Instance.LastRunAsAppType == ApplicationOptions.RunAsAppType.EnterpriseApp && mobjMappingPatternType != CommandManager.MappingPatternType.CellBased)
                    {
                        SetLogHeader(objRunCmds, objLogStruct);
                        if (_datasource is ExcelDataSource)
                        {
                            Int16 intIndex = Convert.ToInt16(_commandList.IndexOf(new StartRow()));
                            if (intIndex > -1)
                            {
                                long intLineNumber = ((StartRow)(_commandList[intIndex])).Number;
                                _datasource.SelectExcelCell(objLogStruct.LogField + intLineNumber);
                            }

                        }
                    }
                    // Start time for CalcTime, which turns it and the counters into the run
                    // summary.
                    DateTime timeStamp = DateTime.Now;
                    // The loop checks this after each DoEvents call, and any value other than None
                    // makes it return early.
                    _runExecutionStatus = RunExecution.None;
                    long intRowCount = 0;
                    long intErrorCount = 0;
                    // Counts transactions since the last auto-save and is compared with
                    // SaveDSAfterInterval.
                    long intSaveCounter = 0;
                    bool isTransaction = true;
                    // Set to false when a SkipTransactionifEmpty field is empty, and possibly by
                    // Process through its ref argument; a false value discards the row without
                    // calling SAP.
                    bool isTransactionPass = true;
                    TimeSpan timeSpan = new TimeSpan(0, 0, 0);
                    // A value of zero or less means no limit, because the break check at the end
                    // of a transaction needs it to be positive.
                    int maxRecordstoRun = GetMaxRecordsToRun();
                    string strMessage = string.Empty,
                        strMessageType = string.Empty;

                    SetTransactionOptions(objRunCmds, objLogStruct, parentForm);

                    if (pblnNotifyIcon == true)
                    {
                        OnNotifyIconRun(this, new NotifyRunEventArgs(false));
                    }


                    objLog.Debug("Transaction options are set and transaction are going to start");
                    _datasource.IsBapiShuttleFile = true;
                    // A non-Unicode connection needs the command set to set a code page on the
                    // data source before any values are read.
                    if (mobjSapSystem.Connector.SapConnectionObj.IsUnicode == false)
                    {
                        mobjCmdSet.SetCodePageForBapi(_datasource);
                    }
                    // The rule and data type properties depend only on the function module, so
                    // they are read once here and attached to every transaction in the loop.
                    BapiRule objBapiRule = new BapiRule();
                    Hashtable ruleProperties = objBapiRule.GetBapiRuleProperties(_functionModule);
                    Dictionary<string, Hashtable> dataTypePropertyCollection = objBapiRule.GetDataTypeProperties();

                    // Starts empty for the run and is cleared after each transaction.
                    mobjCmdSet.DowhileCommandDictionary = new Dictionary<string, string>();
                    // Each call fills DataSetForStructure with the next row's values, including
                    // the CombinedTable read below, and returns false when the data source has no
                    // more rows.
                    while (_datasource.GetNextRowForBapi(mobjCmdSet.DataSetForStructure, _runOptions.RunType, objRunCmds.FirstLoopIdentifier, mobjCmdSet.MappedFieldsArray))
                    {
                        // The structure list is read from the BAPI XML again for every row, and
                        // new tables are built from it each time.
                        var structures = UtilityFunctions.GetStructureCategory(this.mobjCmdSet.BapiXmlObject);
                        DataRow objRow = null;
                        DataTable objInputTable = null;
                        DataTable objOutputTable = null;
                        IfCmd ifCmd = null;
                        foreach (Category objCategory in structures)
                        {
                            foreach (Structure objStructure in objCategory.Structure)
                            {
                                // Both tables take the structure's name; the input table holds
                                // values to upload in column 1 and the output table holds fields
                                // to read back in column 2.
                                objInputTable = mobjCmdSet.CreateDataTableForBapi(objStructure.Name);
                                objOutputTable = mobjCmdSet.CreateDataTableForBapi(objStructure.Name);

                                foreach (var field in objStructure.Fields)
                                {
                                    // A field is processed only when all three flags are set;
                                    // otherwise it adds no row to either table.
                                    if (field.Enable && field.Selected && field.EnableDisable)
                                    {
                                        // At first this holds whether the condition is negated
                                        // with a leading "!", and later it holds the combined
                                        // result of all conditions.
                                        bool ifConditionPass;
                                        /* START  --  If condition Evaluation --*/
                                        for (int conditionIndex = 0; conditionIndex < field.IfCondition.Count; conditionIndex++)
                                        {
                                            ifCmd = new IfCmd();
                                            ifConditionPass = field.IfCondition[conditionIndex].IndexOf("!") == 0;
                                            // Each condition string is evaluated at most once
                                            // while the tables are built and is cached under its
                                            // full text, including any "!", so a condition shared
                                            // by several fields is evaluated only once.
                                            if (!mobjCmdSet.IfConditionDictionary.ContainsKey(field.IfCondition[conditionIndex]))
                                            {
                                                if (!ifConditionPass)
                                                {
                                                    ifCmd.Parse(field.IfCondition[conditionIndex], 0, 0);
                                                    // The condition is evaluated against the data
                                                    // source's current row, trimmed according to the
                                                    // TrimData default.
                                                    if (ifCmd.Process(ref _datasource, ApplicationOptions.Instance.DataSourceDefaults.TrimData, true, null, null))
                                                    {
                                                        if (!mobjCmdSet.IfConditionDictionary.ContainsKey(field.IfCondition[conditionIndex]))
                                                        {
                                                            mobjCmdSet.IfConditionDictionary.Add(field.IfCondition[conditionIndex], true);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (!mobjCmdSet.IfConditionDictionary.ContainsKey(field.IfCondition[conditionIndex]))
                                                        {
                                                            mobjCmdSet.IfConditionDictionary.Add(field.IfCondition[conditionIndex], false);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The "!" is stripped before parsing, the command is
                                                    // flagged IsElse, and the result is still stored
                                                    // under the original "!"-prefixed key that the
                                                    // lookup loop uses.
                                                    ifCmd.Parse(field.IfCondition[conditionIndex].Substring(1), 0, 0);
                                                    ifCmd.IsElse = true;
                                                    if (ifCmd.Process(ref _datasource, ApplicationOptions.Instance.DataSourceDefaults.TrimData, true, null, null))
                                                    {
                                                        if (!mobjCmdSet.IfConditionDictionary.ContainsKey(field.IfCondition[conditionIndex]))
                                                        {
                                                            mobjCmdSet.IfConditionDictionary.Add(field.IfCondition[conditionIndex], true);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (!mobjCmdSet.IfConditionDictionary.ContainsKey(field.IfCondition[conditionIndex]))
                                                        {
                                                            mobjCmdSet.IfConditionDictionary.Add(field.IfCondition[conditionIndex], false);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        /* END  --  If condition Evaluation --*/
                                        if (field.IfCondition.Count > 0)
                                        {
                                            // All cached results are combined with AND, so
                                            // conditions A true and !B false give false, and the
                                            // field then adds no row at all.
                                            ifConditionPass = true;
                                            for (int ifItr = 0; ifItr < field.IfCondition.Count; ifItr++)
                                            {
                                                ifConditionPass = ifConditionPass && Convert.ToBoolean(mobjCmdSet.IfConditionDictionary[field.IfCondition[ifItr]]);
                                            }

                                            if (ifConditionPass)
                                            {
                                                // Upload fields read their value from row 0 of
                                                // CombinedTable, in the column named FieldValue,
                                                // "<#>" and the field name; for example, "S1" and
                                                // "MATNR" give the column "S1<#>MATNR".
                                                if (field.MappingType.Equals("UPLOADFROMDS", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    string strValue = string.Empty;
                                                    strValue = this.mobjCmdSet.DataSetForStructure.Tables["CombinedTable"].Rows[0][field.FieldValue + "<#>" + field.Name].ToString();
                                                    // For web service calls with an XmlForms source, an
                                                    // empty value, or a date equal to SkipDateValue, is
                                                    // left out, so that field is not sent at all.
                                                    if (string.IsNullOrEmpty(strValue) && ApplicationOptions.Instance.IsWebServiceCall && _datasource is XmlForms)
                                                    {
                                                        //don't create a row in Dataset
                                                    }
                                                    else if (field.FieldType != null && field.FieldType.Equals("DATE", StringComparison.InvariantCultureIgnoreCase) &&
                                                        ApplicationOptions.Instance.IsWebServiceCall && _datasource is XmlForms &&
                                                        strValue.Equals(this.mobjCmdSet.SkipDateValue))
                                                    {
                                                        // don't create a row in dataset
                                                    }
                                                    else
                                                    {
                                                        // Add with no arguments appends a row with default
                                                        // values and returns it; column 0 always holds the
                                                        // field name.
                                                        objRow = objInputTable.Rows.Add();
                                                        objRow[0] = field.Name;

                                                        // PADDINGTYPE holds the field's padding type when
                                                        // padding is on, an empty string when no type is
                                                        // set, and "NA" when a type exists but padding is
                                                        // off.
                                                        if (field.IsPadding)
                                                        {
                                                            objRow["PADDINGTYPE"] = field.PaddingType;
                                                        }
                                                        else
                                                            if (String.IsNullOrEmpty(field.PaddingType))
                                                            {
                                                                objRow["PADDINGTYPE"] = String.Empty;
                                                            }
                                                            else
                                                            {
                                                                objRow["PADDINGTYPE"] = "NA";
                                                            }

                                                        // A code page of -1 or lower means the value is sent
                                                        // unconverted.
                                                        if (field.MultiByteCodePage > -1)
                                                        {
                                                            strValue = UtilityFunctions.ConvertToMbyteStr(field.MultiByteCodePage, strValue);
                                                        }
                                                        objRow[1] = strValue;
                                                        // An empty value in a SkipTransactionifEmpty field
                                                        // marks the whole row to be dropped after Process
                                                        // runs, not just this field.
                                                        if (field.SkipTransactionifEmpty && string.IsNullOrEmpty(objRow[1].ToString()))
                                                        {
                                                            isTransactionPass = false;
                                                        }
                                                        objLog.Info("UPLOADFROMDS -> Table Name = " + objInputTable.TableName + "Field Name = " + field.Name + "Field Value = " + objRow[1].ToString());
                                                    }
                                                }
                                                else if (field.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString(), StringComparison.InvariantCultureIgnoreCase) || field.MappingType.Equals("FIXEDVALUE", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    objRow = objInputTable.Rows.Add();
                                                    objRow[0] = field.Name;

                                                    if (field.IsPadding)
                                                    {
                                                        objRow["PADDINGTYPE"] = field.PaddingType;
                                                    }
                                                    else
                                                        if (String.IsNullOrEmpty(field.PaddingType))
                                                        {
                                                            objRow["PADDINGTYPE"] = String.Empty;
                                                        }
                                                        else
                                                        {
                                                            objRow["PADDINGTYPE"] = "NA";
                                                        }
                                                    objRow[1] = field.FieldValue;
                                                    objLog.Info("FIXEDVALUE -> Table Name = " + objInputTable.TableName + "Field Name = " + field.Name + "Field Value = " + field.FieldValue);
                                                }
                                                else
                                                {
                                                    // Every other mapping type is a read-back field; its
                                                    // FieldValue goes into column 2 of the output table,
                                                    // and the log line uses the input table's name,
                                                    // which is the same structure name.
                                                    objRow = objOutputTable.Rows.Add();
                                                    objRow[0] = field.Name;

                                                    if (field.IsPadding)
                                                    {
                                                        objRow["PADDINGTYPE"] = field.PaddingType;
                                                    }
                                                    else
                                                        if (String.IsNullOrEmpty(field.PaddingType))
                                                        {
                                                            objRow["PADDINGTYPE"] = String.Empty;
                                                        }
                                                        else
                                                        {
                                                            objRow["PADDINGTYPE"] = "NA";
                                                        }
                                                    objRow[2] = field.FieldValue;
                                                    objLog.Info("READFROMSAP -> Table Name = " + objInputTable.TableName + "Field Name = " + field.Name + "Field Value = " + field.FieldValue);
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // Without conditions, the same three mapping branches
                                            // apply directly to every enabled field.
                                            if (field.MappingType.Equals("UPLOADFROMDS", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                string strValue;
                                                strValue = this.mobjCmdSet.DataSetForStructure.Tables["CombinedTable"].Rows[0][field.FieldValue + "<#>" + field.Name].ToString();
                                                if (string.IsNullOrEmpty(strValue) && ApplicationOptions.Instance.IsWebServiceCall && _datasource is XmlForms)
                                                {
                                                    //don't create a row in Dataset
                                                }
                                                else if (field.FieldType != null && field.FieldType.Equals("DATE", StringComparison.InvariantCultureIgnoreCase) &&
                                                        ApplicationOptions.Instance.IsWebServiceCall && _datasource is XmlForms &&
                                                        strValue.Equals(this.mobjCmdSet.SkipDateValue))
                                                {
                                                    // don't create a row in dataset
                                                }
                                                else
                                                {
                                                    objRow = objInputTable.Rows.Add();
                                                    objRow[0] = field.Name;

                                                    if (field.IsPadding)
                                                    {
                                                        objRow["PADDINGTYPE"] = field.PaddingType;
                                                    }
                                                    else
                                                        if (String.IsNullOrEmpty(field.PaddingType))
                                                        {
                                                            objRow["PADDINGTYPE"] = String.Empty;
                                                        }
                                                        else
                                                        {
                                                            objRow["PADDINGTYPE"] = "NA";
                                                        }

                                                    if (field.MultiByteCodePage > -1)
                                                    {
                                                        strValue = UtilityFunctions.ConvertToMbyteStr(field.MultiByteCodePage, strValue);
                                                    }
                                                    objRow[1] = strValue;
                                                    objLog.Info("UPLOADFROMDS -> Table Name = " + objInputTable.TableName + "Field Name = " + field.Name + "Field Value = " + objRow[1].ToString());
                                                    if (field.SkipTransactionifEmpty && string.IsNullOrEmpty(objRow[1].ToString()))
                                                    {
                                                        isTransactionPass = false;
                                                    }
                                                }
                                            }
                                            else if (field.MappingType.Equals(EnuMappingType.FIXEDVALUEUPLOAD.ToString(), StringComparison.InvariantCultureIgnoreCase) || field.MappingType.Equals("FIXEDVALUE", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                objRow = objInputTable.Rows.Add();
                                                objRow[0] = field.Name;

                                                if (field.IsPadding)
                                                {
                                                    objRow["PADDINGTYPE"] = field.PaddingType;
                                                }
                                                else
                                                    if (String.IsNullOrEmpty(field.PaddingType))
                                                    {
                                                        objRow["PADDINGTYPE"] = String.Empty;
                                                    }
                                                    else
                                                    {
                                                        objRow["PADDINGTYPE"] = "NA";
                                                    }

                                                objRow[1] = field.FieldValue;
                                                objLog.Info("FIXEDVALUE -> Table Name = " + objInputTable.TableName + "Field Name = " + field.Name + "Field Value = " + field.FieldValue);
                                            }
                                            else
                                            {
                                                // Read-back fields without conditions leave column 1
                                                // empty and, except for XmlForms sources, fill
                                                // column 2 from CombinedTable.
                                                objRow = objOutputTable.Rows.Add();
                                                objRow[0] = field.Name;

                                                if (field.IsPadding)
                                                {
                                                    objRow["PADDINGTYPE"] = field.PaddingType;
                                                }
                                                else
                                                    if (String.IsNullOrEmpty(field.PaddingType))
                                                    {
                                                        objRow["PADDINGTYPE"] = String.Empty;
                                                    }
                                                    else
                                                    {
                                                        objRow["PADDINGTYPE"] = "NA";
                                                    }


                                                objRow[1] = string.Empty;
                                                if (!(_datasource is XmlForms))
                                                {
                                                    // The source column name has a "!" prefix, and the
                                                    // first character of the stored value is dropped
                                                    // before it is written.
                                                    objRow[2] = this.mobjCmdSet.DataSetForStructure.Tables["CombinedTable"].Rows[0]["!" + field.FieldValue + "<#>" + field.Name].ToString().Substring(1);
                                                }
                                                objLog.Info("READFROMSAP -> Table Name = " + objInputTable.TableName + "Field Name = " + field.Name + "Field Value = " + field.FieldValue);
                                            }
                                        }
                                    }
                                }

                                // Only tables that received rows are added, so structures with no
                                // active fields never reach the transaction.
                                if (objInputTable.Rows.Count > 0L)
                                {
                                    this.mobjCmdSet.DataSetForUpload.Tables.Add(objInputTable);
                                }

                                if (objOutputTable.Rows.Count > 0L)
                                {
                                    this.mobjCmdSet.DataSetForDownload.Tables.Add(objOutputTable);
                                }
                            }
                        }

                        // Raised for every row that reaches this point, before processing starts.
                        if (isTransaction)
                        {
                            OnNotifyRun(this, new NotifyRunEventArgs(true));
                            _isRun = true;
                        }

                        // Gives the UI a chance to request a stop; returning here skips PostRun
                        // and CalcTime, but the finally block still runs.
                        Application.DoEvents();
                        if (_runExecutionStatus != RunExecution.None)
                        {
                            return;
                        }

                        if (mobjMappingPatternType == CommandManager.MappingPatternType.CellBased)
                        {
                            OnRunStatus(this, new StatusMessageEventArgs(string.Format(ShuttleResource.IDS_ProcessingForm)));
                        }
                        else
                        {
                            // Row numbers shown to the user are 1-based, so the first row reads as
                            // 1 while intRowCount is still 0.
                            OnRunStatus(this, new StatusMessageEventArgs(string.Format(ShuttleResource.IDS_ProcessingRowN, intRowCount + 001)));
                        }
                        mobjCmdSet.ObjValidateRun.BlnValidate = false;
                        this.mobjCmdSet.MappingPattern = mobjMappingPatternType;
                        // The condition cache built while filling the tables is emptied, so
                        // Process starts with no cached results.
                        this.mobjCmdSet.IfConditionDictionary.Clear();
                        // Fills the command and structure data sets for the row, and may clear
                        // isTransactionPass through its ref argument.
                        this.mobjCmdSet.Process(ref this._datasource, isTransaction, objLogStruct, objRunCmds.ReadFromSAPExists, objRunCmds.SkipFieldIndicator, ref isTransactionPass, ApplicationOptions.Instance.DataSourceDefaults.TrimData);
                        objLog.Debug("commandlist is processed to fill bdc data");
                        if (_datasource is ExcelDataSource)
                        {
                            // Excel sources pop their header row after each processed row.
                            _datasource.PopDoHeaderRow();
                        }

                        // A failed row clears every per-row table, the upload and download sets,
                        // the condition cache and its log entry, and is not counted in
                        // intRowCount.
                        if (!(isTransactionPass))
                        {
                            isTransaction = true;
                            foreach (DataTable objDTable in this.mobjCmdSet.DataSetForStructure.Tables)
                            {
                                objDTable.Rows.Clear();
                            }

                            foreach (DataTable objDTable in this.mobjCmdSet.DSCommandSet.Tables)
                            {
                                objDTable.Rows.Clear();
                            }

                            this.mobjCmdSet.DataSetForUpload.Tables.Clear();
                            this.mobjCmdSet.DataSetForDownload.Tables.Clear();
                            this.mobjCmdSet.IfConditionDictionary.Clear();
                            _datasource.ClearLog(objLogStruct, false);
                            isTransactionPass = true;
                            // Only the default (zero) mapping pattern with a non-XmlForms source
                            // moves on to further rows; any other pattern, or an XmlForms source,
                            // ends the loop after the first failed row.
                            if (mobjMappingPatternType != default(CommandManager.MappingPatternType) || _datasource is XmlForms)
                            {
                                break;
                            }
                            continue;
                        }

                        // A row is sent only when it has upload tables, when read-from-SAP
                        // commands exist, or when the source is XmlForms; otherwise it is cleared
                        // silently.
                        if (mobjCmdSet.DataSetForUpload.Tables.Count > 0L || objRunCmds.ReadFromSAPExists || _datasource is XmlForms)
                        {
                            intRowCount++;
                            intSaveCounter++;
                            // Every per-row DataSet, the flags and the run-wide rule properties
                            // must be on the transaction data before Start, which reads them from
                            // there.
                            mobjSapSystem.Transaction.Data.DataSetForTables = this.mobjCmdSet.DSCommandSet;
                            mobjSapSystem.Transaction.Data.DataSetForStrucutres = this.mobjCmdSet.DataSetForStructure;
                            mobjSapSystem.Transaction.Data.CommitRequired = _commitRequired;
                            mobjSapSystem.Transaction.Data.EnqueueRequired = _enqueueRequired;
                            mobjSapSystem.Transaction.Data.BapiFunctionModule = _functionModule;
                            mobjSapSystem.Transaction.Data.BapiRuleProperties = ruleProperties;
                            mobjSapSystem.Transaction.Data.DataSetForUploadTables = this.mobjCmdSet.DataSetForUpload;
                            mobjSapSystem.Transaction.Data.DataSetForDownloadTables = this.mobjCmdSet.DataSetForDownload;
                            mobjSapSystem.Transaction.Data.BapiDatatypeProperties = dataTypePropertyCollection;
                            // A return code of 0 takes the full logging path below; any other code
                            // only writes the message and its type.
                            long SAPRetcode = (long)mobjSapSystem.Transaction.Start(false);
                            // Moves the data source's loop position on after each sent
                            // transaction, whatever the result.
                            Datasource.SetCurrentRowForLoop();

                            mobjCmdSet.DowhileCommandDictionary.Clear();

                            if (SAPRetcode == 0)
                            {
                                // Take a Ref of Log Message Type code into a Local Variable
                                // so for each log entry below it will be used and WON'T BE OVER WRITTEN
                                // With log Entry of Error.
                                strMessage = mobjSapSystem.Transaction.Data.LogObject.MSGTX.Trim();
                                strMessageType = mobjSapSystem.Transaction.Data.LogObject.MSGTY;

                                objLogStruct.LogFieldMsg = strMessage;
                                if (string.IsNullOrEmpty(objLogStruct.LogFieldMsg))
                                {
                                    objLogStruct.LogFieldMsg = ShuttleResource.IDM_NoMsgFromSAP;
                                }
                                // Only message type "E" counts as an error; other types, such as
                                // warnings, are logged as non-errors.
                                objLogStruct.LogError = strMessageType.Equals("E") ? true : false;
                                if (objLogStruct.ExtLogType != ExtendedLogType.None)
                                {
                                    objLogStruct.ExtLogFieldMsg = mobjSapSystem.Transaction.Data.ExtendedLog;
                                }
                                if (string.IsNullOrEmpty(objLogStruct.ExtLogFieldMsg))
                                {
                                    objLogStruct.ExtLogFieldMsg = ShuttleResource.IDM_NoMsgFromSAP;
                                }
                                // The counter rises only for non-error messages, so it ends up
                                // counting successful transactions; for example, 10 rows with 3
                                // "E" results give 7, and the header later receives 10 - 7 = 3.
                                intErrorCount++;
                                if (objLogStruct.LogError)
                                {
                                    intErrorCount--;
                                }
                                // The timestamp is appended after the message and its fallback are
                                // set, so even the no-message text gets a time.
                                if (objRunCmds.AppendTimeStampLog)
                                {
                                    objLogStruct.LogFieldMsg = objLogStruct.LogFieldMsg + "  @" + DateTime.Now;
                                }

                                objLogStruct.RunOnErrors = this._runOptions.RunType.Equals(RunType.RunOnErrors);
                                // Read-back values are written to the data source before the log
                                // entry for the same row.
                                WriteDownloadData(mobjSapSystem.Transaction.Data.DataSetForDownloadTables);
                                _datasource.WriteLog(objLogStruct);
                                // Auto-save is skipped for spreadsheet-based Excel access; with an
                                // interval of 50 it saves after the 50th, 100th and later
                                // transactions, and an interval of 0 never matches because the
                                // counter is at least 1 here.
                                if (!ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet)
                                {
                                    if (!this._runOptions.DebugFlag || objRunCmds.SaveDSAfterInterval > 0L)
                                    {
                                        if (intSaveCounter == objRunCmds.SaveDSAfterInterval)
                                        {
                                            intSaveCounter = 0;
                                            OnRunStatus(this, new StatusMessageEventArgs(ShuttleResource.IDS_AutoSavingDataFile));
                                            _datasource.Save();
                                        }

                                    }
                                }
                                // Thread.Sleep treats the delay as milliseconds and blocks this
                                // thread for that long after each successful call.
                                if (objRunCmds.DelayBetweenTxn > 0)
                                {
                                    OnRunStatus(this, new StatusMessageEventArgs(string.Format(ShuttleResource.IDS_PausingforNSecs, objRunCmds.DelayBetweenTxn.ToString())));
                                    Thread.Sleep(objRunCmds.DelayBetweenTxn);
                                }

                            }
                            else
                            {
                                // On a non-zero return code the message is not trimmed and gets no
                                // fallback text, no read-back data is written, and there is no
                                // auto-save, delay or change to the error counter.
                                objLogStruct.LogFieldMsg = mobjSapSystem.Transaction.Data.LogObject.MSGTX;
                                objLogStruct.LogError = mobjSapSystem.Transaction.Data.LogObject.MSGTY.Equals("E");
                                if (objLogStruct.ExtLogType != ExtendedLogType.None)
                                {
                                    objLogStruct.ExtLogFieldMsg = mobjSapSystem.Transaction.Data.ExtendedLog;
                                }
                                // When extended logging is off, ExtLogFieldMsg keeps whatever the
                                // log structure already held, and falls back only if that is
                                // empty.
                                if (string.IsNullOrEmpty(objLogStruct.ExtLogFieldMsg))
                                {
                                    objLogStruct.ExtLogFieldMsg = ShuttleResource.IDM_NoMsgFromSAP;
                                }
                                if (objRunCmds.AppendTimeStampLog)
                                {
                                    objLogStruct.LogFieldMsg = objLogStruct.LogFieldMsg + "  @" + DateTime.Now;
                                }
                                _datasource.WriteLog(objLogStruct);
                            }

                            if (_datasource is XmlForms)
                            {
                                // For XmlForms the data source's document is kept, so the result
                                // can be read after the run.
                                _xmlDocument = _datasource.XmlDocument;
                            }

                            // Each table is tallied for the run statistics before its rows are
                            // cleared; the tables stay in place for the next row.
                            foreach (DataTable objTable in this.mobjCmdSet.DataSetForStructure.Tables)
                            {
                                totalControlsCount += objTable.Rows.Count * objTable.Columns.Count;
                                objTable.Rows.Clear();
                            }

                            foreach (DataTable objTable in this.mobjCmdSet.DSCommandSet.Tables)
                            {
                                totalControlsCount += objTable.Rows.Count * objTable.Columns.Count;
                                objTable.Rows.Clear();
                            }

                            this.mobjCmdSet.DataSetForUpload.Tables.Clear();
                            this.mobjCmdSet.DataSetForDownload.Tables.Clear();
                            this.mobjCmdSet.IfConditionDictionary.Clear();

                            // Cell-based mappings and XmlForms sources send a single transaction
                            // per run, and the loop also ends when no line item was found and no
                            // structure tables remain.
                            if (mobjMappingPatternType == CommandManager.MappingPatternType.CellBased ||
                                _datasource is XmlForms ||
                                (mobjCmdSet.LineItemNotFound && mobjCmdSet.DataSetForStructure.Tables.Count == 0))
                            {
                                break;
                            }
                            else if (MapperSheetType.Equals(MapperSheetType.Multiple))
                            {
                                // With multiple mapper sheets the data source moves to the next
                                // sheet's values before the next row.
                                _datasource.PopSheetValues();
                            }
                            // With a maximum of 5, the check fails after rows 1 to 4 and breaks
                            // after the 5th, because 5 > 4.
                            if (maxRecordstoRun > 0 && intRowCount > maxRecordstoRun - 1)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // Rows that send nothing are cleared without being tallied or counted.
                            foreach (DataTable objTable in this.mobjCmdSet.DataSetForStructure.Tables)
                            {
                                objTable.Rows.Clear();
                            }

                            foreach (DataTable objTable in this.mobjCmdSet.DSCommandSet.Tables)
                            {
                                objTable.Rows.Clear();
                            }

                            this.mobjCmdSet.DataSetForUpload.Tables.Clear();
                            this.mobjCmdSet.DataSetForDownload.Tables.Clear();
                            this.mobjCmdSet.IfConditionDictionary.Clear();
                        }
                    } // end of While Loop
                    // Finished is set only if nothing else has set a status during the loop.
                    if (_runExecutionStatus == RunExecution.None)
                        _runExecutionStatus = RunExecution.Finished;

                    if (_datasource is ExcelDataSource && mobjMappingPatternType != CommandManager.MappingPatternType.CellBased
                        && ApplicationOptions.Instance.LogHeaderDetails.ShowNumberOfErrors)
                    {
                        // The header receives rows minus the successful-transaction counter, which
                        // is the number of rows not reported as successful.
                        AppendLogHeader(objRunCmds, objLogStruct, intRowCount - intErrorCount);
                    }
                    _attachedDataFile = _datasource.strFullFilename;
                    // timeStamp and timeSpan are passed by ref, so CalcTime can update them along
                    // with the counters.
                    CalcTime(ref timeStamp, intRowCount, intErrorCount, totalControlsCount, ref timeSpan, string.Empty);
                    objLog.Debug("Log data is written into logviewer");
                    // Set to true only when the loop ends normally; RunFinally receives it in
                    // finally, and it is reset afterwards so the next run starts with false.
                    blnCheckinAtEnd = true;
                    // PostRun reports whether a linked script follows, and that result both drives
                    // ProcessLinkedScript and reaches RunFinally.
                    isLinkedScriptFound = PostRun(intRowCount, intErrorCount);
                    ProcessLinkedScript(isLinkedScriptFound);
                }
                catch (Exception ex)
                {
                    // Logs off, clears the status text, records the stop through the
                    // RunExecutionStatus property and the scheduled-run log, then rethrows the
                    // error wrapped with the original as its inner exception.
                    Sap_Logoff();
                    OnRunStatus(this, new StatusMessageEventArgs(string.Empty));

                    RunExecutionStatus = RunExecution.StoppedOnError;
                    WriteLogScheduledRun(ex.Message);
                    objLog.Error("Exception found while Run", ex);
                    throw new ShuttleFileException(ex.Message, ex);
                }
                finally
                {
                    objLog.Debug("Run is completed and SAP session and datasource are closed");
                    // Runs on every exit, including the early returns and the rethrow, so the
                    // change flags always end as they were before the run.
                    DataChanged = tempDataChanged;
                    MapperDataChanged = tempMapperChanged;
                    RunFinally(blnCheckinAtEnd, isLinkedScriptFound);
                    blnCheckinAtEnd = false;
                }
            // Reached only when the try block ends normally; the early returns and the rethrow
            // skip this line.
            objLog.Debug("Run is completed successfully without any exception");
        }

        /// <summary>
        /// Builds the web service connection string from the stored SAP defaults: the logon
        /// language, the RemLastPassword setting, the logon ini file and the SSO config file.
        /// </summary>
        public string GetConnectionString()
        {
            return this.mobjSapSystem.GetConnectionStringForWebService(
                ApplicationOptions.Instance.SapDefaults.DefLogonLanguage,
                ApplicationOptions.Instance.SapDefaults.RemLastPassword,
                ApplicationOptions.Instance.SapDefaults.File_SapLogonIni,
                ApplicationOptions.Instance.SapDefaults.File_SSOConfig);
        }
        #endregion
    }
}
