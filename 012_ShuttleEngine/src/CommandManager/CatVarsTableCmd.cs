using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using static DalbeTia.Proxies.SAPContext;
using ShuttleEngine.Resource;
using System.Windows.Forms;
using System.Text;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// This class defines methods / properties needed to handle +CVA command within the shuttle
    /// control tab.
    /// </summary>
    [Serializable]
    public sealed class CatVarsTableCmd : ShuttleCommand
    {
        #region Declarations

        // Log4Net declaration
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Rows split from the text in Parse and read by the mapper; null until a non-empty Parse.
        /// </summary>
        private string[] _strArrCtrlRows;

        // variable to hold sv datasource's value
        private string _sVarText = string.Empty;

        // To hold the complete command information
        private string _text = string.Empty;
        /// <summary>
        /// Set only through the seven-argument Process overload and kept for later calls, so a
        /// multi-sheet flag stays in effect until the next such call.
        /// </summary>
        private bool _isMultipleSheet = false;

        // variable to hold original command string
        private string strCVAText = string.Empty;

        #endregion Declarations

        #region Constructors / Destructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public CatVarsTableCmd()
        {
        }

        /// <summary>
        /// Creates the command with the supplied SAP table
        /// </summary>
        /// <param name="pobjData">SAP control data command table</param>
        public CatVarsTableCmd(CNTRLVARTable pobjData)
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");

            // Copy the command table elements into command text accordingly
            int intCounter;
            string strTemp = string.Empty;
            string strVal = string.Empty;
            // Zero rows give empty text; otherwise eleven comma-joined fields per row, rows joined
            // by semicolons.
            int number = pobjData.RowCount;
            if (number < 1)
            {
                _text = string.Empty;
                objLog.Debug("Text property is set with created control data");
                return;
            }

            CNTRLVARStructure row = null;
            for (intCounter = 0; intCounter < number; intCounter++)
            {
                row = pobjData.Rows[intCounter];
                // Values are passed through ReplaceControlCharacters so separators inside values
                // stay intact.
                strTemp = strTemp + ReplaceControlCharacters(row.ABLNR) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.COMMID) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.SUBID) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.CALLNO) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.VARNO) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.ELEMENT) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.TAB_INDEX) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.ELEMLENGTH) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.TYPE) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.VALUE1) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.CB_INDEX) + ",";
                // Removes the comma after the eleventh field.
                strTemp = strTemp.Substring(0, strTemp.Length - 1);
                strVal = strVal + strTemp + ";";
                strTemp = string.Empty;
            }
            // Removes the final semicolon; only reached with at least one row.
            strVal = strVal.Substring(0, strVal.Length - 1);
            _text = strVal;
            objLog.Debug("Text property is set with created control data");
        }

        #endregion Constructors / Destructors

        #region Properties

        /// <summary>
        /// This property has the called SVar's ctrl data
        /// </summary>
        public string SVarsText
        {
            get
            {
                return _sVarText;
            }
            set
            {
                _sVarText = value;
            }
        }

        /// <summary>
        /// Property to CVA Text
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // The change flags are raised only when the value actually differs, so assigning
                // the same text does not mark the script or the mapper as modified.
                if (_text != value)
                {
                    _text = value;
                    // To identify the data changed in Shuttle Control
                    ShuttleFile.TxScript.DataChanged = true;
                    ShuttleFile.TxScript.MapperDataChanged = true;
                }
            }
        }

        /// <summary>
        /// This property is used in Mapper to get the mapper rows
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return (_strArrCtrlRows);
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///  To check whether the passed Object equal or not to All properties of 
        ///  Current CatVarsTableCmd Object.
        /// </summary>
        /// <param name="pobjTemp">Input Object to compare.</param>
        /// <returns>returns True if pobjTemp equals to All properties of 
        /// Current CatVarsTableCmd Object else returns False.
        /// </returns>
        public override bool Equals(object pobjTemp)
        {
            // Equality depends on type alone, matching the constant hash code.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// To get the HashCode of the Object.
        /// </summary>
        /// <returns>The HashCode of Object.</returns>
        public override int GetHashCode()
        {
            return (0);
        }


        /// <summary>
        /// This method is used to create the command in serialize / deserialize environment
        /// </summary>
        /// <param name="pstrCmd">The command to be parsed</param>
        /// <param name="plngLineNo">The line number to be established on the command</param>
        /// <param name="pintIndentLevel">The identation level on the command</param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing control command");

            // Removes the command and trims and insert the string into the text variable
            _text = pstrCmd.Substring(4).Trim();
            //To assign the array of string from semicolon separated string
            if (_text.Length > 0)
            {
                // Left unchanged when the text is empty.
                StrArrCtrlRows = _text.Split(new char[] { ';' });

            }
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }


        /// <summary>
        /// This method is used to process the command in serialize / deserialize environment
        /// after getting called VBA Script's mapped data
        /// </summary>
        /// <param name="pstrCVMText">mapped +CVM data</param>
        /// <param name="pobjCatVerbsCommand">The + CVE table</param>
        /// <param name="pobjDataSource">associated data source</param>
        /// <param name="pobjCatSVarsTableCmd">SV Command Instance</param>
        /// <param name="intKernelRelease">current r3 system kernel release number</param>
        /// <param name="pstrSkipFieldIndicator">data in the mapped row</param>
        /// <param name="pIsMultipleSheet">true if the multi sheet data source is used</param>
        public void Process(string pstrCVMText, CatVerbsTableCmd pobjCatVerbsCommand, DataSources.IDataSourceManager pobjDataSource,
                 CatSVarsTableCmd pobjCatSVarsTableCmd, int intKernelRelease, string pstrSkipFieldIndicator, bool pIsMultipleSheet)
        {
            // The flag is stored before delegating because the other overload reads the field
            // rather than taking a parameter.
            _isMultipleSheet = pIsMultipleSheet;
            this.Process(pstrCVMText, pobjCatVerbsCommand, pobjDataSource, pobjCatSVarsTableCmd, intKernelRelease, pstrSkipFieldIndicator);
        }

        /// <summary>
        /// This method is used to process the command in serialize / deserialize environment
        /// after getting called VBA Script's mapped data
        /// </summary>
        /// <param name="pstrCVMText">mapped +CVM data</param>
        /// <param name="pobjCatVerbsCommand">The + CVE table</param>
        /// <param name="pobjDataSource">associated data source</param>
        /// <param name="pobjCatSVarsTableCmd">SV Command Instance</param>
        /// <param name="intKernelRelease">current r3 system kernel release number</param>
        /// <param name="pstrSkipFieldIndicator">data in the mapped row</param>
        public void Process(string pstrCVMText, CatVerbsTableCmd pobjCatVerbsCommand, DataSources.IDataSourceManager pobjDataSource, CatSVarsTableCmd pobjCatSVarsTableCmd, int intKernelRelease, string pstrSkipFieldIndicator)
        {
            // Walks the rows and copies mapped values into field 9 of the TextStream rows; rows
            // tagged "+CVM" pass through unchanged.
            objLog.Debug("Processing the +CVA command with the mapped text or fixed value");

            //CVE table value of commandtext
            string strCVE = ((CatVerbsTableCmd)pobjCatVerbsCommand).Text;

            //SB to set the command Text
            StringBuilder sb = new StringBuilder();

            //To get the Row count which has 'TextStream' in each Row
            ArrayList sTextStream = GetRowCount(strCVE);

            // To hold the CVM Text after processing with Language long text
            string[] strArryCVMText = pstrCVMText.Substring(5).Split(new char[] { ',' });

            //Checking CVA Text value not empty
            if (_text.Length > 0)
            {
                int i;
                // Position in the mapped values; it advances together with RefCount whenever a
                // value is used.
                short intEnRow = 0;
                string[] strArrNull;
                string[] strArrRows;
                int Refvalue;

                //RefCount is a variable declared to hold the count of total textstream
                int RefCount = 0;

                //Splitting CVA Text value using ';'
                strArrRows = _text.Split(new char[] { ';' });
                int longNumber = strArrRows.Length;

                //loop from no of Numbers of Ppoint
                for (i = 0; i < longNumber; i++)
                {
                    //To hold row values in CVA Command
                    StringBuilder value = new StringBuilder();

                    strArrNull = strArrRows[i].Split(new char[] { ',' });

                    //'If' condition to check CVA row contains command +CVM
                    if (!strArrNull[0].Contains("+CVM"))
                    {
                        // To identify the correct textstream row
                        int.TryParse(strArrNull[3], out Refvalue);

                        //'If' condition to check whether textstream row is longer than Refvalue
                        if (RefCount < sTextStream.Count && sTextStream.Count > 0)
                        {
                            //'If' condition to set command Text is either Result & textstream row
                            if (Refvalue == Convert.ToInt32(sTextStream[RefCount]) && (strArrNull[5] == "_RESULT" || strArrNull[5] == "_SRESULT") && intKernelRelease > 46)
                            {
                                // Identifying the space wildcard is present in the string or not
                                int slashPosition = strArryCVMText[intEnRow].LastIndexOf('!');
                                // A mapped value starting with '!' and having no other '!' names a
                                // cell to read the long text from; any other value is used as
                                // given.
                                if (strArryCVMText[intEnRow].Contains("!") && slashPosition == 0)
                                {

                                    // Fixing the special characters recived in source file
                                    strArryCVMText[intEnRow] = strArryCVMText[intEnRow].Replace(Convert.ToChar(3).ToString(), ",");
                                    strArryCVMText[intEnRow] = strArryCVMText[intEnRow].Replace(Convert.ToChar(4).ToString(), ";");

                                    string strLongText = string.Empty;
                                    // XML forms are read by position, e.g. the second text stream
                                    // reads "LongText-2".
                                    if (pobjDataSource is DataSources.XmlForms)
                                    {
                                        strLongText = pobjDataSource.Read("LongText-" + (RefCount + 1) +
                                            "");
                                    }
                                    else if (_isMultipleSheet) // If MultiSheet ADO implementation is used. 
                                    {
                                        // Multi-sheet references look like "!sheet:cell"; the part
                                        // after the first colon is read, and without a colon the
                                        // index throws.
                                        strLongText = pobjDataSource.Read(strArryCVMText[intEnRow].Substring(
                                            1).Split(":".ToCharArray())[1]);//Taking the sheetname as well
                                    }
                                    else
                                    {
                                        strLongText = pobjDataSource.Read(strArryCVMText[intEnRow].Substring(
                                        1));
                                    }
                                    // Replacing back the special characters.
                                    strLongText = strLongText.Replace(",", Convert.ToChar(3).ToString());
                                    strLongText = strLongText.Replace(";", Convert.ToChar(4).ToString());
                                    strLongText = strLongText.Replace("\r\n", Convert.ToChar(2).ToString());
                                    // When an SV command is present, the row becomes _SRESULT with
                                    // value "1" and the text itself is passed to that command
                                    // through Modify below.
                                    if (pobjCatSVarsTableCmd != null)
                                    {
                                        strArrNull[5] = "_SRESULT";
                                        strArrNull[9] = "1";
                                    }
                                    else
                                    {
                                        strArrNull[9] = strLongText;
                                    }

                                    strArryCVMText[intEnRow] = strLongText;
                                }
                                else
                                {
                                    if (pobjCatSVarsTableCmd != null)
                                    {
                                        strArrNull[5] = "_SRESULT";
                                        strArrNull[9] = "1";
                                    }
                                    else
                                    {
                                        strArrNull[9] = strArryCVMText[intEnRow].ToString();
                                    }
                                }
                                // Both counters advance only on a match, so a TextStream position
                                // with no matching +CVA row stops all later matching.
                                intEnRow++;
                                RefCount++;
                            }
                            else if (Refvalue == Convert.ToInt32(sTextStream[RefCount]) && strArrNull[5] == "_RESULT")
                            {
                                // Identifying the space wildcard is present in the string or not
                                int wildCharPosition = strArryCVMText[intEnRow].LastIndexOf('!');

                                if (strArryCVMText[intEnRow].Contains("!") && wildCharPosition == 0)
                                {

                                    // Fixing the special characters recived in source file
                                    strArryCVMText[intEnRow] = strArryCVMText[intEnRow].Replace(Convert.ToChar(3).ToString(), ",");
                                    strArryCVMText[intEnRow] = strArryCVMText[intEnRow].Replace(Convert.ToChar(4).ToString(), ";");

                                    // Get the longtext value with space prsent at first character
                                    string strLongText = string.Empty;
                                    if (pobjDataSource is DataSources.XmlForms)
                                    {
                                        strLongText = pobjDataSource.Read(
                                            "LongText-" + (RefCount + 1) + "");
                                    }
                                    else if (_isMultipleSheet) // If MultiSheet ADO implementation is used. 
                                    {
                                        strLongText = pobjDataSource.Read(strArryCVMText[intEnRow].Substring(
                                                    1).Split(":".ToCharArray())[1]);//Taking the sheetname as well
                                    }
                                    else
                                    {
                                        strLongText = pobjDataSource.Read(strArryCVMText[intEnRow].Substring(
                                        1));
                                    }
                                    // Replacing back the special characters.
                                    strLongText = strLongText.Replace(",", Convert.ToChar(3).ToString());
                                    strLongText = strLongText.Replace(";", Convert.ToChar(4).ToString());
                                    strLongText = strLongText.Replace("\r\n", Convert.ToChar(2).ToString());
                                    strArrNull[9] = strLongText;
                                }
                                else
                                {
                                    strArrNull[9] = strArryCVMText[intEnRow].ToString();
                                }
                                intEnRow++;
                                RefCount++;
                            }
                            else if (Refvalue == Convert.ToInt32(sTextStream[RefCount]) && strArrNull[5] == "_SRESULT" && intKernelRelease < 47)
                            {
                                //incrementing the number of texstreams count
                                RefCount++;
                            }
                        }
                    }

                    //To append array values into string value
                    for (long j = 0; j < strArrNull.Length; j++)
                    {
                        // Rebuilds the row from the possibly changed fields; the field count is
                        // unchanged.
                        value = value.Append(strArrNull[j] + ",");
                    }

                    //To remove the last comma in CVA command Text row
                    value.Remove(value.Length - 1, 1);

                    //To append data into string builder
                    sb.Append(value.ToString() + ";");
                }
                // To modify the string into CVA command Text
                sb.Remove(sb.Length - 1, 1);

                // The unmapped text is saved before it is overwritten so GetSapTable can put it
                // back after building the table.
                strCVAText = _text;
                _text = sb.ToString();

                //To identify enable / disable data on mapper activity in the +CVA command
                GetEnablePositions(pobjCatVerbsCommand.Text, pstrSkipFieldIndicator, strArryCVMText);
            }
            if (pobjCatSVarsTableCmd != null)
            {
                // Runs even when the text is empty, so the SV command always receives the
                // positions and mapped values.
                pobjCatSVarsTableCmd.Modify(sTextStream, strArryCVMText);
            }
            objLog.Debug("Text property is modified with the processed command and values");
        }

        /// <summary>
        /// Gets the SAP Table for command text
        /// </summary>
        /// <param name="pblnUnicode">bool to determine R3 system unicode</param>
        /// <returns>SAP CNTRLVAR</returns>
        public CNTRLVARTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +CVA command table");

            // Empty text gives an empty table.
            CNTRLVARTable objData = GetRfcObject<CNTRLVARTable>(pblnUnicode);
            // creates the control data table based the text passed
            if (_text.Length > 0)
            {
                long intRow;
                string[] strArrCmd, strArrTxt;
                strArrTxt = _text.Split(new char[] { ';' });
                int intRows = strArrTxt.Length;
                CNTRLVARStructure row = null;

                // running on each +CVA command text
                for (intRow = 0; intRow < intRows; intRow++)
                {
                    try
                    {
                        strArrCmd = strArrTxt[intRow].Split(new char[] { ',' });
                        // Loops through all items and bringing back replaceable items into normal one
                        ReplaceControlCharacters(ref strArrCmd);

                        // Adds data row
                        if (!strArrCmd[0].Equals("+CVM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            row = objData.AddRow();
                            // Needs at least eleven fields; fewer throws and is rewrapped as a
                            // ShuttleCommandException.
                            row.ABLNR = strArrCmd[0];
                            row.COMMID = strArrCmd[1];
                            row.SUBID = strArrCmd[2];
                            row.CALLNO = strArrCmd[3];
                            row.VARNO = strArrCmd[4];
                            row.ELEMENT = strArrCmd[5];
                            row.TAB_INDEX = strArrCmd[6];
                            row.ELEMLENGTH = strArrCmd[7];
                            row.TYPE = strArrCmd[8];
                            row.VALUE1 = strArrCmd[9];
                            row.CB_INDEX = strArrCmd[10];
                        }
                    }
                    catch (Exception ex)
                    {
                        objLog.Error("Exception found while creating control data from text", ex);
                        throw new ShuttleCommandException(
                            string.Format(ShuttleResource.IDS_ErrControlData_Run, GetType().Name), ex);
                    }
                }
            }
            //To assing the value back to CVA command
            if (strCVAText.Length != 0)
            {
                _text = strCVAText;
            }
            objLog.Debug("+CVA command table is created successfully");

            return objData;
        }

        /// <summary>
        /// Gets the mapper row created based on scriptkernel commands
        /// </summary>
        /// <param name="pshtCntDoWhile">Do-While loop count</param>
        /// <param name="pintDataSourceType">data source count</param>
        /// <param name="pintRecordNumber">longtext mapper count</param>
        /// <returns>The mapped row</returns>
        public DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, int pintRecordNumber)
        {
            objLog.Debug("Getting the Mapper row for long text mapping");
            DataGridViewRow objRow = new DataGridViewRow();
            // The new row created on the line above is discarded and replaced by the shared
            // mapping-row template.
            objRow = GetOneMappingRowForCtrls(pintDataSourceType);

            objRow.Cells[0].Value = string.Empty;
            objRow.Cells[1].Value = true;

            // Sets mapping type to FIXEDVALUEUPLOAD
            objRow.Cells[3].Value = EnuMappingType.FIXEDVALUEUPLOAD.ToString();

            // Clears the value columns of the mapping row
            objRow.Cells[4].Value = string.Empty;
            objRow.Cells[5].Value = string.Empty;
            // Label numbering follows the caller's record number, e.g. 3 gives "Long Text - 3".
            objRow.Cells[2].Value = "Long Text - " + pintRecordNumber;
            objRow.Cells[6].Value = "TEXTTYPE";

            // Set control columns to read only
            SetReadOnlyCellsInMapperRow(objRow);
            objLog.Debug("A mapper row for long text mapper is created");

            return objRow;
        }

        /// <summary>
        /// Sets the mapped value for long text mapper row.
        /// </summary>
        /// <param name="pobjRow">Mapper row to set</param>
        /// <param name="pstrMappedvalue">Mapped value based on scriptkernel commands</param>
        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrMappedvalue)
        {
            objLog.Debug("Mapped value is set for long text mapper row");
            // column index for sent value inside the mapper row
            pobjRow.Cells[4].Value = pstrMappedvalue;
        }

        /// <summary>
        /// Gets the string of Command Object
        /// </summary>
        /// <returns>The string of Command Object</returns>
        public override string ToString()
        {
            return ("+CVA" + _text);
        }

        /// <summary>
        /// Sets the given row's required cells readonly property
        /// </summary>
        /// <param name="pobjRow">Row to set</param>
        protected internal override void SetReadOnlyCellsInMapperRow(DataGridViewRow pobjRow)
        {
            // Columns 0, 2 and 5 are locked, so only the flag, type and value columns stay
            // editable.
            pobjRow.Cells[0].ReadOnly = true;
            pobjRow.Cells[2].ReadOnly = true;
            pobjRow.Cells[5].ReadOnly = true;
        }

        /// <summary>
        /// Handles CatVarsTableCmd objects's enable command based
        /// on the pblnValue value.In this function nothing happen.
        /// </summary>
        /// <param name="pblnValue">
        /// True to set current CatVarsTableCmd Object as Enabled else False.
        /// </param>
        protected override void EnableCmd(bool pblnValue)
        {
        }

        /// <summary>
        /// This function is used to get the exact postion in the Command table.
        /// If user disables the mapper row in the mappings tab, the command table
        /// will get updated.
        /// </summary>
        /// <param name="pstrCVEText">CVE text</param>
        /// <param name="pstrSkipFieldIndicator">data in the mapped row</param>
        /// <param name="pstrMappedData">VBA Script's mapped data</param>
        private void GetEnablePositions(string pstrCVEText, string pstrSkipFieldIndicator, string[] pstrMappedData)
        {
            objLog.Debug("Getting Exact position of the Text in the Command Table");

            //CVE table value of commandtext
            string strCVE = pstrCVEText;

            //To get the 'TextModified' value from CVE Command text
            ArrayList sTextStream = new ArrayList();

            // With no +CVE text, the +CVA text is left untouched.
            if (!string.IsNullOrEmpty(strCVE))
            {
                long longValue;
                int ncount;

                string[] strRows = strCVE.Split(new char[] { ';' });
                string[] strArrCommands;
                int longNumber;

                //Loop to run for no of rows
                for (longValue = 0; longValue < strRows.Length; longValue++)
                {
                    try
                    {
                        strArrCommands = strRows[longValue].Split(new char[] { ',' });
                        longNumber = strArrCommands.Length;
                        //Loop from no of PPOINT
                        for (ncount = 0; ncount < longNumber; ncount++)
                        {
                            string CheckArray = strArrCommands[ncount];
                            // Encoded separators are decoded and the text upper-cased so the
                            // TEXTMODIFIED check ignores case.
                            CheckArray = CheckArray.Replace(Convert.ToChar(3).ToString(), ",");
                            CheckArray = CheckArray.Replace(Convert.ToChar(4).ToString(), ";");
                            CheckArray = CheckArray.Replace(Convert.ToChar(2).ToString(), "\r\n");
                            CheckArray = CheckArray.ToUpperInvariant();
                            int strRef;

                            //'If' condition to check value has 'TextModified'
                            if (CheckArray.Contains("TEXTMODIFIED"))
                            {
                                // Field 3 is CALLNO; a value that does not parse is recorded as 0.
                                int.TryParse(strArrCommands[3], out strRef);
                                //To add value which has 'TextModified' Value 
                                sTextStream.Add(strRef);
                            }
                        }
                    }
                    catch
                    {
                        // A malformed row, for example one with fewer than four fields, is
                        // skipped, so its position is missing from the list.
                        objLog.Warn("Error occurred while getting Exact position of the Text in the Command Table");
                        continue;
                    }
                }

                //CVA table value of commandtext
                strRows = this._text.Split(new char[] { ';' });
                int _count = strRows.Length;
                int refrenceNumber = 0;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < _count; i++)
                {
                    strArrCommands = strRows[i].Split(new char[] { ',' });
                    // Rows after the first "+CVM" row are dropped from the rebuilt text.
                    if (strArrCommands[0].Contains("+CVM"))
                    {
                        break;
                    }
                    int intValue;
                    int.TryParse(strArrCommands[3], out intValue);

                    //'If' condition to identify the 'mappedData' has 'TextModified'
                    if (refrenceNumber < pstrMappedData.Length && refrenceNumber < sTextStream.Count && intValue == Convert.ToInt32(sTextStream[refrenceNumber]))
                    {
                        if (strArrCommands[5] == "_RESULT" || strArrCommands[5] == "_SRESULT")
                        {
                            // To compare whether the mappedata has skip value
                            if (!string.IsNullOrEmpty(pstrSkipFieldIndicator) && pstrSkipFieldIndicator.Equals(pstrMappedData[refrenceNumber]))
                            {
                                // Field 9 set to "0" disables the row when the mapped value equals
                                // the skip indicator; an empty indicator never disables anything.
                                strArrCommands[9] = "0";
                            }
                            //To increment the CValue until mapperdata has TextModified value
                            refrenceNumber++;
                        }
                    }
                    //To append array values into string value
                    for (int j = 0; j < strArrCommands.Length; j++)
                    {
                        sb = sb.Append(strArrCommands[j] + ",");
                    }
                    //To remove the last comma in CVA command Text row
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append(";");
                }
                //To modify the string into CVA command Text
                _text = sb.Remove(sb.Length - 1, 1).ToString();
                objLog.Debug("Updating CVA command on Enable/Disable of mapper row : Success");
            }
            objLog.Debug("Getting Exact position of the Text in the Command Table : Success");
        }

        /// <summary>
        /// Function to get the no of rows should be there to set the Rows with Default Command.
        /// </summary>
        /// <param name="pCVEText">command text</param>
        /// <returns>The positions of the text stream rows</returns>
        private ArrayList GetRowCount(string pCVEText)
        {
            objLog.Debug("Getting the text stream positions in +CVE command");

            //To get the 'TextStream' value from CVE Command text
            ArrayList sTextStream = new ArrayList();

            // Returns an empty list for empty text; callers pass the +CVE text, which must not be
            // null.
            if (pCVEText.Length > 0)
            {
                long intCount;
                int i;

                //CVE Row Text    
                string[] strArrRows = pCVEText.Split(new char[] { ';' });
                string[] strArrText;

                //CVE command row's count
                int longCount = strArrRows.Length;

                //Loop run in for Commands of CVE table
                for (intCount = 0; intCount < longCount; intCount++)
                {
                    try
                    {
                        //To identify the Commandtext's value in CVE - Split
                        strArrText = strArrRows[intCount].Split(new char[] { ',' });

                        //Count of command text which splited by comma
                        int longValue = strArrText.Length;

                        //Loop for each comandtext row which consists of parameters
                        for (i = 0; i < longValue; i++)
                        {
                            string strCheckValue = strArrText[i];
                            strCheckValue = strCheckValue.Replace(Convert.ToChar(3).ToString(), ",");
                            strCheckValue = strCheckValue.Replace(Convert.ToChar(4).ToString(), ";");
                            strCheckValue = strCheckValue.Replace(Convert.ToChar(2).ToString(), "\r\n");
                            int intValue;
                            //'If' condition to check value has 'TextStream'
                            if (strCheckValue.Contains("TextStream"))
                            {
                                // A row that mentions TextStream in more than one field is added
                                // once per such field.
                                int.TryParse(strArrText[3], out intValue);
                                //To add value which has 'TextStream' Value 
                                sTextStream.Add(intValue);
                            }
                        }
                    }
                    catch
                    {
                        objLog.Warn("exception found while getting the text stream positions in +CVE command text");
                        continue;
                    }
                }
            }
            objLog.Debug("Got the text stream positions in +CVE command text");
            return sTextStream;
        }

        #endregion Methods
    }
}
