using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DalbeTia;
using Proxies = DalbeTia.Proxies;
using BDCDATATable = DalbeTia.Proxies.SAPContext.BDCDATATable;
using BDCDATAStructure = DalbeTia.Proxies.SAPContext.BDCDATAStructure;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using System.Reflection;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// This class is used in processing If on Sap field
    /// </summary>
    public sealed class ReadIfonSAP
    {
        #region Declarations
        private BDCDATATable mobjUploadTable;
        private BDCDATATable mobjDownloadTable;
        private BDCDATAStructure mobjUploadRow;
        private BDCDATAStructure mobjDownloadRow;
        private bool mblnInsideFirstLoop = false;
        private SapSystem mobjSapSystem;
        private System.Collections.ArrayList malstRunCmdSet;
        private System.Collections.ArrayList malstCommandList;
        private DataTable mobjRunData;
        private IDataSourceManager mobjDSObject;
        private bool mblnIsGuiScripting;
        private bool mblnCellBasedMapping = false;
        private System.Collections.ArrayList malstMappedFields;
        private bool _mapperDataChanged, _dataChanged;
        private Dictionary<string, string> mobjConditionDictionary;
        private Dictionary<string, string> mDowhileCommand = null;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string mstrCurrentOkCode = string.Empty;
        private string mstrOperand = string.Empty;
        private bool skipscreenField = false;
        private long dynbeginforSkipFieldRows = 0;
        #endregion

        #region Constructor

        public ReadIfonSAP(SapSystem pobjSapSystem, DataTable pdtblRunData, short pshtRunMode, System.Collections.ArrayList palstRunCmdSet, System.Collections.ArrayList palstCommandList, System.Collections.ArrayList palstMappedFields, IDataSourceManager pobjDSObject, MappingPatternType pobjCellBasedMapping)
        {
            mobjSapSystem = pobjSapSystem;
            // Copy of original run sheet is created
            mobjRunData = pdtblRunData.Copy();
            // Run mode 2 is GUI scripting
            mblnIsGuiScripting = (pshtRunMode == 2);
            malstRunCmdSet = palstRunCmdSet;
            malstCommandList = palstCommandList;
            mobjDSObject = pobjDSObject;
            mblnCellBasedMapping = pobjCellBasedMapping == MappingPatternType.CellBased;
            malstMappedFields = palstMappedFields;
            mobjConditionDictionary = new Dictionary<string, string>();
        }

        #endregion

        #region Public Functions
        public bool DataChanged
        {
            get { return _dataChanged; }
            set { _dataChanged = value; }
        }
        public bool MapperDataChanged
        {
            get { return _mapperDataChanged; }
            set { _mapperDataChanged = value; }
        }
        internal Dictionary<string, string> DowhileCommandDictionary { get { return mDowhileCommand; } set { mDowhileCommand = value; } }
        /// <summary>
        /// Check if Skip Screen field is avail in the current command
        /// </summary>
        public bool CheckForScreenExistence(System.Collections.ArrayList palstRunCmdSet, string pstrScreen)
        {
            objLog.Debug("Checking Skip screen, if find- remove it. Returns boolean");
            bool blnSuccess = false;
            bool blnSkipScreenFound = false;
            blnSuccess = RemoveSkipScreen(palstRunCmdSet, pstrScreen, ref blnSkipScreenFound);
            objLog.Debug("Skip Screen found: " + blnSuccess.ToString());
            return blnSuccess;
        }


        /// <summary>
        /// Adds or removes OkCode field in the Command Set
        /// </summary>
        public bool InsertRemoveOkCode(System.Collections.ArrayList palstRunCmdSet, bool pblnInsertOkCode)
        {
            objLog.Debug("In case of step-by-step mode run, adding or removing the exit ok code from command set");
            bool blnSuccess = false;
            // The set is walked from the end so that the last BDC_OKCODE is the one changed. The
            // search stops as soon as one is found, including inside nested lists.
            for (int i = palstRunCmdSet.Count - 1; i >= 0; i--)
            {
                if (palstRunCmdSet[i] is System.Collections.ArrayList)
                {
                    blnSuccess = InsertRemoveOkCode(palstRunCmdSet[i] as System.Collections.ArrayList, pblnInsertOkCode);
                }
                else
                {
                    if (palstRunCmdSet[i] is FieldCmd)
                    {
                        FieldCmd objTemp = palstRunCmdSet[i] as FieldCmd;
                        if (objTemp.FieldName.Equals("BDC_OKCODE", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (pblnInsertOkCode)
                            {
                                //get the ok code value from mappers and store it and insert new value.
                                mstrCurrentOkCode = objTemp.MappedToValue;
                                objTemp.MappedToValue = "/n";
                            }
                            else
                            {
                                //Remove the Ok Code value in script and restore the original value which is coming from the mapper.
                                objTemp.MappedToValue = mstrCurrentOkCode;
                            }
			    blnSuccess = true;
			}
                    }
                }
                if (blnSuccess)
                {
                    break;
                }
            }
            objLog.Debug("In case of step-by-step mode run, adding or removing the exit ok code from command set : Success");
            return blnSuccess;
        }

        /// <summary>
        /// On modification in the ROW COMMANDSET in local Copy of RunCmdSet, the Original RunCmdSet will never change
        /// Original Set : [IF] [FIELD1] [IF2] [FIELD2] [FIELD3]
        /// ReadIfsetItem for [IF2] [FIELD2] [FIELD3] which has 'IF' as its operand
        /// Local set is copied for modification. This has to be done by serialization, else local set will refer Original RunCmdSet
        /// </summary>
        public void CopyRunCmdSet(System.Collections.ArrayList palstSource, ref System.Collections.ArrayList palstDestination)
        {
            objLog.Debug("Creating the copy of the original CommandSet in memory stream");
            // The set is copied by BinaryFormatter, so every command in it must be serializable; a
            // failure is logged and rethrown as a general exception without the inner one.
            BinaryFormatter objBinForm = new BinaryFormatter();
            MemoryStream objMemoryStream = new MemoryStream();
            try
            {
                //Store the original RunCmdSet into stream
                objBinForm.Serialize(objMemoryStream, palstSource);
                objMemoryStream.Flush();
                objMemoryStream.Position = 0;
                //store the stream with destination obj
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                palstDestination = (ArrayList)objBinForm.Deserialize(objMemoryStream);
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }
            catch (Exception)
            {
                objLog.Error("An error occurred while serialization");
                throw new Exception("Exception occurred in Serialization.");
            }
            objLog.Debug("Creating the copy of the original CommandSet in memory stream : Success");
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// To get the value from SAP
        /// </summary>
        internal string ReadFromSAP(string pstrOperand, string pstrIfcmd, System.Collections.ArrayList parrMappedFields)
        {
            objLog.Debug("Connecting to SAP to get the value of required field for implementation IF");
            long localErrorCode = 0;
            string strOutput = string.Empty;
            // Hold the command set read from script, which will be manipulated as required.
            System.Collections.ArrayList altRunCmdSet = null;
            // The cache is keyed by the condition's string, so each condition reads SAP only once
            // per instance; a later call for the same condition returns the first value even if
            // the screen data has since changed.
            if (mobjConditionDictionary.ContainsKey(pstrIfcmd))
            {
                mobjConditionDictionary.TryGetValue(pstrIfcmd, out strOutput);
                return strOutput;
            }

            //The data used is only for placeholder highlighting so that when reading from sap the mapper data gets reset to blank and place holders are removed.
            //To avoid that the data falg is maintained to true.
            bool bdatachanged = TxScript.DataChanged;
            bool bmapperdatachanged=TxScript.MapperDataChanged;

            mstrOperand = pstrOperand;
            // Creates the copy of original CommandSet
            CopyRunCmdSet(malstRunCmdSet, ref altRunCmdSet);
            objLog.Debug("Copy of original Command set is created");
            //To create a LOCAL runcmdset for this IF operand only
            CreateStruct(altRunCmdSet, pstrIfcmd);
            //the field to be read from Sap will be inside loop always when this method is used
            //hence if-on-sap-field has to be inside a loop.
            //Insert the Exit Code, before this is done, local run command set is manipulated
            int nScreen;
            // In GUI scripting mode CreateStruct has already added an ok-code field and a sendVKey
            // step, so the exit code is only inserted for the batch-input path.
            if (!this.mblnIsGuiScripting)
            {
                // The screen counter starts at -1 because the first ScreenCmd raises it to 0,
                // which matches the zero-based occurrence inside the operand brackets.
                nScreen = -1;
                InsertExitCode(altRunCmdSet, ref nScreen);
            }
            short shtDoWhileCounter = 0;
            bool blnInnerMostLoop = true;
            //BDC Datatable for reading the SAP field
            mobjUploadTable = Proxies.SAPContext.GetRfcObject<BDCDATATable>(mblnIsGuiScripting, mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            mobjDownloadTable = Proxies.SAPContext.GetRfcObject<BDCDATATable>(mblnIsGuiScripting, mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
            long loopignlastrow = 1;
            int[] intIfIndexArray = null;
            int intLoopCounter = 0;
            int intDoWhileCounter = -1;
            long lngHeaderRow;

            // Each data source keeps its own cursor state. That state is saved, redirected for the
            // trimmed run and restored after Process, so the main run resumes where it was.
            if (mobjDSObject is ExcelDataSource)
            {
                intDoWhileCounter = (mobjDSObject as ExcelDataSource).DoWhileCounter;
                (mobjDSObject as ExcelDataSource).DoWhileCounter = -1;

                //Fetching header row for do-while loop containing if-on-sap-field to maintain header row for other rows with same indentation levels
                lngHeaderRow = mobjDSObject.GetHeaderRow();
                //Store value to retain
                loopignlastrow = mobjDSObject.GetCurrentRowNumber();
                // A header row of 0 means none is set, so the current row is kept.
                if (lngHeaderRow != 0)
                {
                    mobjDSObject.SetCurrentRowNumber(lngHeaderRow);
                }
            }
            else if (mobjDSObject is MsAccess)
            {
                intLoopCounter = mobjDSObject.GetTableCounter();
                int[] intIfArray = mobjDSObject.GetRowPosArray();


                // A clone is kept so the full row-position array can be restored; the source
                // receives a new array in which only the first position is kept and the rest are
                // zero.
                intIfIndexArray = (int[])intIfArray.Clone();

                intIfArray = new int[intIfIndexArray.Length];
                intIfArray[0] = intIfIndexArray[0];
                mobjDSObject.SetRowPosArray(intIfArray);
                // When the condition was found inside the first loop, the trimmed run starts at
                // table counter 1 instead of 0.
                if (intLoopCounter > 0 && mblnInsideFirstLoop == true)
                {
                    mobjDSObject.SetTableCounter(1);
                }
                else
                {
                    mobjDSObject.SetTableCounter(0);
                }
                mobjDSObject.mblnIfOnSapField = true;
            }
            else if (mobjDSObject is XmlForms)
            {
                mobjDSObject.SetControlData(true);
            }
            Process(altRunCmdSet, ref shtDoWhileCounter, ref blnInnerMostLoop, parrMappedFields);
            objLog.Debug("upload and download tables are created for reading SAP field");
            if (mobjDSObject is ExcelDataSource)
            {
                mobjDSObject.SetCurrentRowNumber(loopignlastrow);
                (mobjDSObject as ExcelDataSource).DoWhileCounter = intDoWhileCounter;
            }
            else if (mobjDSObject is MsAccess)
            {
                mobjDSObject.SetTableCounter(intLoopCounter);
                mobjDSObject.SetRowPosArray(intIfIndexArray);
                mobjDSObject.mblnIfOnSapField = false;
            }
            else if (mobjDSObject is XmlForms)
            {
                mobjDSObject.SetControlData(false);
            }
            // The transaction tables are replaced only when rows were built; otherwise any tables
            // already set on the transaction stay in place.
            if (mobjUploadTable.RowCount > 0)
            {
                mobjSapSystem.Transaction.Data.BdcDataTable = mobjUploadTable;
            }
            if (mobjDownloadTable.RowCount > 0)
            {
                mobjSapSystem.Transaction.Data.DownloadTable = mobjDownloadTable;
            }
            // The current processing mode is saved so it can be restored, because the read always
            // runs in background mode.
            DalbeTia.Common.TransactionProcessingModes tpmcurrent = mobjSapSystem.Transaction.Options.ProcessingMode;
            mobjSapSystem.Transaction.Options.ProcessingMode = DalbeTia.Common.TransactionProcessingModes.Background;
            objLog.Debug("Original Processing mode stored and transaction is called to read data from SAP");
            // Only a zero return is treated as success; on any other code strOutput stays empty
            // and nothing is cached, so the next call retries.
            localErrorCode = (int)mobjSapSystem.Transaction.Start(false);
            if (localErrorCode == 0)
            {
                //Logic to get the value of the SAP field from Download Table
                int intTotalRows = mobjSapSystem.Transaction.Data.DownloadTable.RowCount;
                if (intTotalRows > 0)
                {
                    for (int i = 0; i < intTotalRows; i++)
                    {
                        BDCDATAStructure objCurrentRow = mobjSapSystem.Transaction.Data.DownloadTable.Rows[i];
                        // The read value comes back on a row with screen number "0000" whose
                        // PROGRAM holds the "ShuttleColumn" marker set by CreateStruct. Only the
                        // first such row is taken.
                        if (objCurrentRow.DYNPRO != null && objCurrentRow.DYNPRO.Trim().Equals("0000", StringComparison.OrdinalIgnoreCase))
                        {
                            if (objCurrentRow.PROGRAM.Contains("ShuttleColumn"))
                            {
                                strOutput = objCurrentRow.FVAL;

                                // The key is checked again before Add so that a duplicate key
                                // cannot throw.
                                if (mobjConditionDictionary.ContainsKey(pstrIfcmd))
                                {
                                    break;
                                }
                                else
                                {
                                    mobjConditionDictionary.Add(pstrIfcmd, strOutput);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            objLog.Debug("Data has been read from SAP");

            //Reset the processingmode to background incase gui scripting connection fails due to try/catch in transaction.start method
            mobjSapSystem.Transaction.Options.ProcessingMode = tpmcurrent;

            //The data used is only for placeholder highlighting so that when reading from sap the mapper data gets reset to blank and place holders are removed.
            //To avoid that the data falg is maintained to true.
            TxScript.DataChanged = bdatachanged;
            TxScript.MapperDataChanged = bmapperdatachanged; 
            // Both tables are cleared after the read so their rows do not carry into the next
            // transaction run.
            mobjSapSystem.Transaction.Data.BdcDataTable.Clear();
            mobjSapSystem.Transaction.Data.DownloadTable.Clear();

            objLog.Debug("Connecting to SAP to get the value of required field for implementation IF : Success");
            return strOutput;
        }

        /// <summary>
        /// Add the Exit OkCode to the temporary CommandSet
        /// </summary>
        private bool InsertExitCode(System.Collections.ArrayList palstRunCmdSet, ref int pintScreen)
        {
            objLog.Debug("Inserting Exit code at last BDC ok code");
            bool blnInsert = false;
            int intCount = palstRunCmdSet.Count;
            // The operand is expected to end in "[n]", where n is the zero-based screen
            // occurrence; int.Parse throws if the brackets are missing or do not hold a number.
            int indBegin = this.mstrOperand.LastIndexOf('[');
            int indEnd = this.mstrOperand.LastIndexOf(']');
            int nDesiredOccurence = int.Parse(((string)this.mstrOperand.Substring(indBegin + 1, indEnd - indBegin - 1)));
            for (int i = 0; i < intCount; i++)
            {
                if (palstRunCmdSet[i] is System.Collections.ArrayList)
                {
                    blnInsert = InsertExitCode(palstRunCmdSet[i] as System.Collections.ArrayList, ref pintScreen);
                }
                else
                {
                    if (palstRunCmdSet[i] is ScreenCmd)
                    {
                        pintScreen = pintScreen + 1;
                    }
                    //Traverse through fields to find Okcode field and Insert EXIT code
                    else if (palstRunCmdSet[i] is FieldCmd && pintScreen == nDesiredOccurence)
                    {
                        FieldCmd objFldTemp = palstRunCmdSet[i] as FieldCmd;
                        if (objFldTemp.RowType == EnuRowType.BDCOKCODE_ROW)
                        {
                            objLog.Debug("Replaced Last Ok code in mapper");
                            objFldTemp.MappedToValue = "/n";
                            blnInsert = true;
                        }
                    }
                }
                if (blnInsert)
                {
                    break;
                }
            }

            objLog.Debug("Inserting Exit code at last BDC ok code : Success");
            return blnInsert;
        }

        /// <summary>
        /// Creates the Local range in stored RunCmdSet matching the operand variable
        /// </summary>
        private void CreateStruct(System.Collections.ArrayList palstCmdSet, string pstrIfCmd)
        {
            objLog.Debug("Creating run command set for If on SAP field");
            FieldCmd objOkFieldCmd = new FieldCmd();
            objOkFieldCmd.Description = "GuiOkCodeField";
            objOkFieldCmd.FieldName = "okcd.text";
            objOkFieldCmd.GuiScriptCommand = "(\"wnd[0]/tbar[0]/okcd\").text = \"_TxFValTx_\"";
            objOkFieldCmd.MappedToValue = "/n";

            FieldCmd objVkeyCmd = new FieldCmd();
            objVkeyCmd.FieldName = "MainWindow.sendVKey()";
            objVkeyCmd.GuiScriptCommand = "(\"wnd[0]\").sendVKey \"_TxFValTx_\"";
            objVkeyCmd.MappedToValue = "0";

            // Stack to hold next Command set details in case of nested ArrayList. 
            System.Collections.Generic.Stack<System.Collections.ArrayList> stkCmdSetList = new System.Collections.Generic.Stack<System.Collections.ArrayList>();
            // Stack to hold next Command set index in case of nested ArrayList. 
            System.Collections.Generic.Stack<int> stkIndex = new System.Collections.Generic.Stack<int>();

            objLog.Debug("Stack Initialized");
            //Locate the SAP field from operand
            string strOperandSapField = this.mstrOperand;
            int intLocation = -1;
            // Without a "[n]" suffix intLocation stays -1, so the first matching field on any
            // screen is used and its screen number is recorded.
            if (strOperandSapField.IndexOf('[') > -1)
            {
                int indBegin = strOperandSapField.LastIndexOf('[');
                int indEnd = strOperandSapField.LastIndexOf(']');
                //get the occurance of SAP field from operand
                intLocation = int.Parse(((string)strOperandSapField.Substring(indBegin + 1, indEnd - indBegin - 1)));
                strOperandSapField = strOperandSapField.Substring(0, indBegin);
            }

            objLog.Debug("SAP field extracted from operand");
            int intCount = 0;
            int intScreen = -1;
            bool blnOperandFound = false;
            bool blnInsideIf = false;
            bool blnelse = false;
            string strCmdSetvalue = string.Empty;
            string strCmdDetails = string.Empty;
            short shtLoop = 0;
            bool blninnermostloop = false;
            int intCmdCount = malstCommandList.Count;

            for (int i = 0; i < intCmdCount; i++)
            {
                // At the end of the current nested list the walk returns to the parent, just after
                // the nested entry. If the parent is also finished, the index is pulled back and
                // nesting is stopped.
                if (intCount == palstCmdSet.Count)
                {
                    if (stkCmdSetList.Count != 0)
                    {
                        palstCmdSet = stkCmdSetList.Pop();
                        intCount = stkIndex.Pop();
                        intCount++;
                    }
                    if (intCount == palstCmdSet.Count)
                    {
                        intCount--;
                        blnInsideIf = true;
                    }
                }

                objLog.Debug("Setting Differnt parameters as per command nature - field type/screen type/etc");
                if (palstCmdSet[intCount] is System.Collections.ArrayList && blnInsideIf == false)
                {
                    stkCmdSetList.Push(palstCmdSet);
                    palstCmdSet = palstCmdSet[intCount] as System.Collections.ArrayList;
                    stkIndex.Push(intCount);

                    intCount = 0;
                    // After an else branch the nested list is entered one past its first entry.
                    if (blnelse)
                    {
                        intCount = intCount + 1;
                        blnelse = false;
                    }
                }

                //When binding mapper data in listview, skipping the row contains BK() values
                if (palstCmdSet[intCount] is FieldCmd)
                {
                    FieldCmd objcmd = palstCmdSet[intCount] as FieldCmd;
                    // Read-from-SAP fields whose value holds "BK_" exist only in the run set, so
                    // they are skipped here to keep the two lists aligned.
                    if (objcmd.MappingType == EnuMappingType.READFROMSAP && objcmd.MappedToValue.Contains("BK_"))
                    {
                        intCount = intCount + 1;
                    }
                }
                //Scrren Command
                if (malstCommandList[i] is ScreenCmd && ((ShuttleCommand)malstCommandList[i]).Enable)
                {
                    intScreen = intScreen + 1;
                }
                //Field Command
                else if (malstCommandList[i] is FieldCmd)
                {
                    FieldCmd objFieldCmd = malstCommandList[i] as FieldCmd;

                    //if field contains the index of the desired set of arraylist, copy the setItem
                    if (objFieldCmd.FieldName.Equals(strOperandSapField, StringComparison.InvariantCultureIgnoreCase) && (intLocation == intScreen || intLocation == -1) && blnOperandFound == false)
                    {
                        if (intLocation == -1)
                        {
                            intLocation = intScreen;
                        }
                        FieldCmd objTempFldCmd = objFieldCmd.Clone();
                        objTempFldCmd.MappingType = EnuMappingType.READFROMSAP;
                        objTempFldCmd.MappedToValue = "ShuttleColumn";
                        objTempFldCmd.Enable = true;

                        // A match at position 0 of a nested list is inserted in the parent at the
                        // nested list's own index instead.
                        if (intCount == 0)
                        {
                            if (stkCmdSetList.Count != 0)
                            {
                                palstCmdSet = stkCmdSetList.Pop();
                                intCount = stkIndex.Pop();
                            }
                        }
                        palstCmdSet.Insert(intCount, objTempFldCmd);
                        //logic for DYNENG
                        if (mblnIsGuiScripting == true)
                        {
                            // The sendVKey is inserted first and the ok-code field second at the
                            // same index, so they end up as ok-code then sendVKey, two places
                            // after the read field.
                            palstCmdSet.Insert((intCount + 2), objVkeyCmd);
                            palstCmdSet.Insert((intCount + 2), objOkFieldCmd);
                            intCount = intCount + 2;
                        }
                        intCount = intCount + 1;
                        blnOperandFound = true;
                    }
                }
                //Do-While command
                else if (malstCommandList[i] is DoWhileCmd && ((ShuttleCommand)malstCommandList[i]).Enable)
                {
                    shtLoop++;
                }
                //Loop Command
                else if (malstCommandList[i] is LoopCmd && ((ShuttleCommand)malstCommandList[i]).Enable)
                {
                    if (shtLoop == 1 && blninnermostloop == false)
                    {
                        blninnermostloop = true;
                    }
                    shtLoop--;
                }
                else if (malstCommandList[i] is IfCmd)
                {
                    IfCmd objCurrentIfcmd = malstCommandList[i] as IfCmd;
                    //if condition[IF ON SAP FIELD] is same as outer/parent if, then copy this null scenario.
                    if (pstrIfCmd.Equals(objCurrentIfcmd.ToString(), StringComparison.InvariantCultureIgnoreCase) && blninnermostloop == false && objCurrentIfcmd.Enable && shtLoop > 0)
                    {
                        this.mblnInsideFirstLoop = true;
                    }

                    // The walk stops at the first IF after the operand was inserted, so later
                    // commands in the same nested list stay in the copy.
                    if (blnOperandFound == true)
                    {
                        break;
                    }
                }

                strCmdSetvalue = palstCmdSet[intCount].ToString();
                strCmdDetails = malstCommandList[i].ToString();

                // For form data sources the text from "*Fv!" onward is cut off before comparing,
                // because the two lists may differ in that part.
                if (strCmdSetvalue.Contains("*Fv!") && strCmdDetails.Contains("*Fv!") && mobjDSObject is XmlForms)
                {
                    strCmdSetvalue = strCmdSetvalue.Substring(0, strCmdSetvalue.IndexOf("*Fv!"));
                    strCmdDetails = strCmdDetails.Substring(0, strCmdDetails.IndexOf("*Fv!"));
                }
                //to sync the count
                if (strCmdSetvalue.Equals(strCmdDetails, StringComparison.InvariantCultureIgnoreCase) || ((malstCommandList[i] is ElseCmd) && ((ShuttleCommand)malstCommandList[i]).Enable))
                {
                    if (malstCommandList[i] is ElseCmd)
                        blnelse = true;

                    intCount = intCount + 1;
                }
            }
            // The operand is rebuilt with the resolved screen, e.g. "FIELD" found on screen 2
            // becomes "FIELD[2]", so InsertExitCode can parse it.
            this.mstrOperand = strOperandSapField + "[" + intLocation.ToString() + "]";
            objLog.Debug("Creating run command set for If on SAP field : Success");
        }

        /// <summary>
        /// Creates the BDC Datatable which is used to connect with SAP to get the value
        /// </summary>
        private void Process(ArrayList pobjTempRunCmdset, ref short pshtDoWhileCounter, ref bool pblnInnerMostLoop, System.Collections.ArrayList parrMappedFields)
        {
            objLog.Debug("Creating BDC Datatable according to the manipulated command list");
            // Fields mapped to a looping row read from the last data row; the others read from row
            // 0.
            DataRow objRow = mobjRunData.Rows[mobjRunData.Rows.Count - 1];
            int intCitizenCount = 0;
            bool blnAddToBdcTab = false;
            int intCurrenetCmd = pobjTempRunCmdset.Count;
            EnuRowType objRowType = EnuRowType.CMD_ROW;
            objLog.Debug("Reading the filtered commandset");
            for (int i = 0; i < intCurrenetCmd; i++)
            {
                blnAddToBdcTab = false;
                if (!(pobjTempRunCmdset[i] is ArrayList))
                {
                    objRowType = ((ShuttleCommand)pobjTempRunCmdset[i]).RowType;
                }
                mobjUploadRow = Proxies.SAPContext.GetRfcObject<BDCDATAStructure>(mblnIsGuiScripting, mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                mobjDownloadRow = Proxies.SAPContext.GetRfcObject<BDCDATAStructure>(mblnIsGuiScripting, mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                if (pobjTempRunCmdset[i] is ArrayList)
                {
                    // In cell-based mapping a non-ID do-while starts at its StartRowXL. The
                    // current row is set one lower, presumably so that the next GetNextRow moves
                    // onto it; an unparsable value gives 0 and so row -1.
                    if (mblnCellBasedMapping && (pobjTempRunCmdset[i] as ArrayList)[0] is DoWhileCmd)
                    {
                        DoWhileCmd objDowhile = (pobjTempRunCmdset[i] as ArrayList)[0] as DoWhileCmd;
                        if (!objDowhile.IdBased)
                        {
                            long fromRow = 0;
                            long.TryParse(objDowhile.StartRowXL, out fromRow);
                            mobjDSObject.DoWhileCounter += 1;
                            mobjDSObject.SetCurrentRowNumber(fromRow - 1);
                        }
                    }
                    Process(pobjTempRunCmdset[i] as ArrayList, ref pshtDoWhileCounter, ref pblnInnerMostLoop, parrMappedFields);
                }
                else if (objRowType == EnuRowType.CONDITIONAL_ROW)
                {
                    IfCmd objIf = pobjTempRunCmdset[i] as IfCmd;
                    bool blnWhileConditionPassed = true;
                    // Nested if-on-SAP-field conditions are not evaluated here and are treated as
                    // passed.
                    if (objIf.IfType != IfCmd.EnuIfType.IfOnSAPField)
                    {
                        if (objIf.IfType == IfCmd.EnuIfType.IfOnIndexField)
                        {
                            blnWhileConditionPassed = objIf.Process(mobjUploadRow, mobjDSObject, true, pblnInnerMostLoop, malstMappedFields);
                            blnAddToBdcTab = true;
                            intCitizenCount++;
                        }
                        else if (objIf.IfType == IfCmd.EnuIfType.VerifyText)
                        {
                            blnWhileConditionPassed = objIf.Process(mobjUploadRow, mobjDownloadRow, mobjDSObject, true, pblnInnerMostLoop, malstMappedFields);
                            blnAddToBdcTab = true;
                            intCitizenCount++;
                        }
                        else
                        {
                            blnWhileConditionPassed = objIf.Process(ref mobjDSObject, true, pblnInnerMostLoop, malstMappedFields, null);
                        }
                    }
                    // A failed condition ends this level at once, so the commands after it in this
                    // list add no rows.
                    if (blnWhileConditionPassed == false)
                    {
                        return;
                    }
                }
                //when first found a normal field
                else if (objRowType == EnuRowType.UPLOAD_ROW)
                {
                    FieldCmd objCmdItem = pobjTempRunCmdset[i] as FieldCmd;
                    if (objCmdItem.Looping_Row)
                    {
                        objCmdItem.Process(ref mobjUploadRow, objRow[objCmdItem.MappedToValue].ToString(), true);
                    }
                    else 
                    {
                        DataRow objFirstRow = mobjRunData.Rows[0];
                        objCmdItem.Process(ref mobjUploadRow, objFirstRow[objCmdItem.MappedToValue].ToString(), true);
                    }
                    mobjDownloadRow = null;
                    intCitizenCount++;
                    blnAddToBdcTab = true;
                }
                else if (objRowType == EnuRowType.READFROMSAP_ROW)
                {
                    FieldCmd objCmdItem = pobjTempRunCmdset[i] as FieldCmd;
                    objCmdItem.Process(ref mobjUploadRow, ref mobjDownloadRow, objCmdItem.MappedToValue + "." + mobjDSObject.GetCurrentRowNumber(), true);
                    intCitizenCount++;
                    blnAddToBdcTab = true;
                }
                //when buttom of the loop represented by BACKARROW
                else if (objRowType == EnuRowType.LOOP_ROW)
                {
                    // The loop end restarts this list from index 0 after dropping the last data
                    // row, and it repeats until the do-while runs out of rows and returns.
                    i = -1;
                    if (mobjDSObject is ExcelDataSource)
                    {
                        mobjDSObject.PopDoHeaderRow();
                        pblnInnerMostLoop = false;
                    }
                    else if (mobjDSObject is XmlForms)
                    {
                        mobjDSObject.SetTableCounter(true);
                    }

                    //Removing the current data row
                    mobjRunData.Rows.RemoveAt(mobjRunData.Rows.Count - 1);
                }
                else if (objRowType == EnuRowType.DOWHILE_ROW)
                {
                    DoWhileCmd objCmd = pobjTempRunCmdset[i] as DoWhileCmd;
                    pshtDoWhileCounter++;
                    // Header-row setup runs only for the first do-while reached in this run.
                    if (pshtDoWhileCounter == 1 && mobjDSObject is ExcelDataSource)
                    {
                        mobjDSObject.SetHeaderRowNumber();
                        mobjDSObject.PushDoHeaderRow(true);
                        if (mblnCellBasedMapping && objCmd.IdBased)
                        {
                            long l = 0;
                            l = mobjDSObject.FindRowNumber(objCmd.IDCol, objCmd.LineItemId);
                            if (l > 0)
                            {
                                mobjDSObject.SetCurrentRowNumber(l - 1);
                            }
                        }
                        mobjDSObject.SetHeaderRowNumber();
                        mobjDSObject.PushDoHeaderRow(true);

                        //on return the last loop row to do intended failsafe for empty rows in between:
                        if (mobjDSObject is ExcelDataSource)
                        {
                            this.ResetRowOnSameIndentatedLoops(mobjDSObject, objCmd);
                        }
                    }
                    if (mobjDSObject is XmlForms)
                    {
                        mobjDSObject.SetTableCounter(true);
                    }
                    //Select another row only if data remains
                    if (mobjDSObject.GetNextRow(ref mobjRunData, objCmd, TxScript.RunType.Run, parrMappedFields))
                    {
                        //when it finds the next data row it marks next header row and uses as headerrow.
                        if (mobjDSObject is ExcelDataSource)
                        {
                            mobjDSObject.PushDoHeaderRow(false);
                            pblnInnerMostLoop = true;
                        }
                        objRow = mobjRunData.Rows[mobjRunData.Rows.Count - 1];
                        //Add BDCADTA structure for loop command - used for  index based do-while
                        if (objCmd.IndexBasedLoop)
                        {
                            objCmd.Process(mobjUploadRow);
                            mobjDownloadRow = null;
                            blnAddToBdcTab = true;
                            intCitizenCount++;
                        }
                    }
                    else
                    {
                        //Add BDCADTA structure for loop command
                        if (objCmd.IndexBasedLoop)
                        {
                            LoopCmd localLoopCmd = (LoopCmd)pobjTempRunCmdset[pobjTempRunCmdset.Count - 1];
                            localLoopCmd.Process(mobjUploadRow);
                            AddRowsToBdcTables();
                        }
                        return;
                    }
                    //Leave the loop
                }
                else if (objRowType == EnuRowType.SCREEN_ROW)
                {
                    if (!this.mblnIsGuiScripting)
                    {
                        ScreenCmd objCmdItem = pobjTempRunCmdset[i] as ScreenCmd;
                        objCmdItem.Process(ref mobjUploadRow, ref mobjDownloadRow, true);
                        blnAddToBdcTab = true;
                        intCitizenCount++;
                    }
                    else
                    {
                        //Dyn-code : for skip screen in GuiScripting mode
                        ScreenCmd objCmdItem = pobjTempRunCmdset[i] as ScreenCmd;
                        // In GUI scripting mode screens add no rows. Each skip screen raises a
                        // counter, and the rows after it are tagged "skipscreen" plus that counter
                        // until a normal screen clears the tag.
                        if (objCmdItem.SkipScreen)
                        {
                            this.dynbeginforSkipFieldRows += 1;
                            skipscreenField = true;
                        }
                        else
                        {
                            skipscreenField = false;
                        }
                    }
                }
                else if (objRowType != EnuRowType.ENDIF_ROW)
                {
                    FieldCmd objCmdItem = pobjTempRunCmdset[i] as FieldCmd;
                    objCmdItem.Process(ref mobjUploadRow, ref mobjDownloadRow, string.Empty, true);
                    blnAddToBdcTab = true;
                    intCitizenCount++;
                }
                if (blnAddToBdcTab)
                {
                    //Dyn-code : for skip screen in GuiScripting mode
                    if (this.mblnIsGuiScripting)
                    {
                        if (this.skipscreenField)
                        {
                            if (this.mobjUploadRow != null)
                                this.mobjUploadRow.skipScreenField = "skipscreen" + this.dynbeginforSkipFieldRows.ToString();
                            if (this.mobjDownloadRow != null)
                                this.mobjDownloadRow.skipScreenField = "skipscreen" + this.dynbeginforSkipFieldRows.ToString();
                        }
                        else
                        {
                            if (this.mobjUploadRow != null)
                                this.mobjUploadRow.skipScreenField = string.Empty;
                            if (this.mobjDownloadRow != null)
                                this.mobjDownloadRow.skipScreenField = string.Empty;
                        }
                    }

                    AddRowsToBdcTables();
                }
            }
            objLog.Debug("Reading the filtered commandset : Success");
        }

        /// <summary>
        /// Add the BDCDATAStructure rows to corresponding tables
        /// </summary>
        private void AddRowsToBdcTables()
        {
            // Values are copied field by field into new rows of the run's tables. The extra GUI
            // scripting fields are copied only in that mode, and the download copy takes fewer of
            // them.
            if (mobjUploadRow != null)
            {
                BDCDATAStructure bdcData = mobjUploadTable.AddRow();
                bdcData.PROGRAM = mobjUploadRow.PROGRAM;
                bdcData.DYNPRO = mobjUploadRow.DYNPRO;
                bdcData.DYNBEGIN = mobjUploadRow.DYNBEGIN;
                bdcData.FNAM = mobjUploadRow.FNAM;
                bdcData.FVAL = mobjUploadRow.FVAL;
                if (mblnIsGuiScripting)
                {
                    bdcData.VbsCommand = mobjUploadRow.VbsCommand;
                    bdcData.IndexLoop = mobjUploadRow.IndexLoop;
                    bdcData.IndexLoopFieldname = mobjUploadRow.IndexLoopFieldname;
                    bdcData.IfOnIndexField = mobjUploadRow.IfOnIndexField;
                    bdcData.IfFindAll = mobjUploadRow.IfFindAll;
                    bdcData.Description = mobjUploadRow.Description;
                    bdcData.LhsOperand = mobjUploadRow.LhsOperand;
                    bdcData.IfRhsOperand1 = mobjUploadRow.IfRhsOperand1;
                    bdcData.IfRhsOperand2 = mobjUploadRow.IfRhsOperand2;
                    bdcData.IfOperator = mobjUploadRow.IfOperator;
                    bdcData.VerifyText = mobjUploadRow.VerifyText;
                    bdcData.skipScreenField = mobjUploadRow.skipScreenField;
                }
            }
            if (mobjDownloadRow != null)
            {
                BDCDATAStructure bdcData = mobjDownloadTable.AddRow();
                bdcData.PROGRAM = mobjDownloadRow.PROGRAM;
                bdcData.DYNPRO = mobjDownloadRow.DYNPRO;
                bdcData.DYNBEGIN = mobjDownloadRow.DYNBEGIN;
                bdcData.FNAM = mobjDownloadRow.FNAM;
                bdcData.FVAL = mobjDownloadRow.FVAL;
                if (mblnIsGuiScripting)
                {
                    bdcData.VbsCommand = mobjDownloadRow.VbsCommand;
                    bdcData.IndexLoop = mobjDownloadRow.IndexLoop;
                    bdcData.IndexLoopFieldname = mobjDownloadRow.IndexLoopFieldname;
                    bdcData.IfOnIndexField = mobjDownloadRow.IfOnIndexField;
                    bdcData.Description = mobjDownloadRow.Description;
                    bdcData.VerifyText = mobjDownloadRow.VerifyText;
                    bdcData.skipScreenField = mobjDownloadRow.skipScreenField;
                }
            }
        }

        ///<Summary>
        /// recursive method - to traverse through commands to find the current passed skip screen
        ///if found trace back from end point of screen command to skip screen command
        /// delete the traversed commands and return boolean if success
        /// consumed by case step-by-step mode
        ///</Summary>
        private bool RemoveSkipScreen(ArrayList palstRunCmdSet, string pstrScreen, ref bool pblnSkipScreenFound)
        {
            objLog.Debug("Removng skip screen");
            bool blnSuccess = false;
            int intPos;
            int intCount = palstRunCmdSet.Count;
            for (intPos = 0; intPos < intCount; intPos++)
            {
                if (palstRunCmdSet[intPos] is ArrayList)
                {
                    blnSuccess = RemoveSkipScreen(palstRunCmdSet[intPos] as ArrayList, pstrScreen, ref pblnSkipScreenFound);
                    // Done when the nested list's back-trace reached the skip screen.
                    if (blnSuccess && !pblnSkipScreenFound)
                    {
                        return blnSuccess;
                    }
                }
                else
                {
                    if (palstRunCmdSet[intPos] is ScreenCmd)
                    {
                        ScreenCmd tempScreenCmd = palstRunCmdSet[intPos] as ScreenCmd;
                        if (pblnSkipScreenFound)
                        {
                            // The screen parameter is expected as "name-number"; without a '-' the
                            // [1] index throws.
                            if (tempScreenCmd.ScreenName.Equals(pstrScreen.Split('-')[0], StringComparison.InvariantCultureIgnoreCase)
                                && tempScreenCmd.ScreenNumber.Equals(pstrScreen.Split('-')[1], StringComparison.InvariantCultureIgnoreCase))
                            {
                                blnSuccess = true;
                            }
                            else
                            {
                                pblnSkipScreenFound = false;
                            }
                        }
                        //if screen command is a skip screen, mark it as found
                        if (tempScreenCmd.SkipScreen)
                        {
                            pblnSkipScreenFound = true;
                        }
                    }
                }
                if (blnSuccess)
                {
                    break;
                }
            }

            if (blnSuccess)
            {
                objLog.Debug("Skip Screen Command found and is being removed by back tracing");
                //Integer value used to recursively remove the commands from stack suppose there are 'n' commands within skip screen
                int intStart = intPos - 1;
                bool blnFound = false;
                //when it reaches the top of stack it means that skip screen is removed
                while (intStart > 0 && !blnFound)
                {
                    //when encountering another skip screen return from this stack
                    if (palstRunCmdSet[intStart] is ScreenCmd
                        && (palstRunCmdSet[intStart] as ScreenCmd).SkipScreen)
                    {
                        blnFound = true;
                        pblnSkipScreenFound = false;
                    }
                    //remove the commands from stack once its traversed and found not to match with the skip screen.
                    palstRunCmdSet.RemoveAt(intStart--);
                }
            }

            objLog.Debug("Removng skip screen : Successful");
            return blnSuccess;
        }


        /// <summary>
        /// code to be excuted when the assembly resolver cannot found the shuttle assemblies
        /// Happens when two instance run simultaneouly and when running in where application end is not applied
        /// Example : Excel Add-in - consequtive runs retains the assemebly in memory - no explicit attempt is made
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            objLog.Debug("Loading ShuttleEngine assembly forcefully in case of Excel Addin");
            try
            {
                // If the load fails, the executing assembly is returned whatever name was asked
                // for.
                Assembly tempshuttle = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);
                if(tempshuttle!=null)
                    return tempshuttle;
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
            }
            objLog.Debug("Loading  ShuttleEngine assembly forcefully in case of Excel Addin : Success");
            return Assembly.GetExecutingAssembly();
        }


        /// <summary>
        /// Reset the rows to have the headerrow position intact. Sas-1567,1649
        /// this is required to have the same headerrow for other loop containg rows with same indentation levels. but it stops processing subsequent empty rows this fixes it. 
        /// the only encumberance is when the result of internal loop has empty loops in-between header and rows and then the row col and value has to be
        /// hard coded in the template else on running would miss those rows.
        /// </summary>
        private void ResetRowOnSameIndentatedLoops(IDataSourceManager objDS, DoWhileCmd objDoWhile)
        {
            string strCurrentVal=string.Empty;    
            long l = objDS.GetHeaderRow();
            // This runs only for top-level do-whiles whose key and ID column are not yet recorded,
            // so each is reset once.
            if ((this.mDowhileCommand != null) && objDoWhile.IndentLevel == 0
                && !this.mDowhileCommand.ContainsKey(objDoWhile.ToString())
                && !this.mDowhileCommand.ContainsValue(objDoWhile.IDCol))
            {
                this.mDowhileCommand.Add(objDoWhile.ToString(), objDoWhile.IDCol);
                if (!mblnCellBasedMapping)
                {
                    // The cell address is the ID column letters followed by the header row number,
                    // e.g. "A" and 5 give "A5".
                    strCurrentVal = objDS.Read(objDoWhile.IDCol + l.ToString());
                    if (strCurrentVal.Equals(objDoWhile.HeaderRowId))
                    {
                        objDS.SetCurrentRowNumber(l);
                        return;
                    }
                }
                else 
                {
                    if (mblnCellBasedMapping && objDoWhile.IdBased)
                    {
                        // The cell-based ID check looks at the row after the header row.
                        strCurrentVal = objDS.Read(objDoWhile.IDCol + (l + 1));
                        if (strCurrentVal.Equals(objDoWhile.LineItemId))
                        {
                            objDS.SetCurrentRowNumber(objDS.GetHeaderRow());
                            return;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
