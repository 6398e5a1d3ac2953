using System;
using System.Collections;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.ExtendedControls;
using ShuttleEngine.Resource;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// This class is the base class for all SHUTDLL commands
    /// Shuttle commands inherit from this base class
    /// </summary>
    [Serializable]
    public abstract class ShuttleCommand
    {
        #region"Fields"

        /// <summary>
        /// This field holds the logger 
        /// </summary>
        private static readonly ILog objLog = log4net.LogManager.GetLogger(
                       System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This field holds the Hash table that has the Command name as the key and 
        /// Type of Object as the value for this command.
        /// </summary>
        private static Hashtable cmdHashTable = new Hashtable();

        /// <summary>
        /// This object is used for locking, so that only one thread can initiate Hash Table 
        /// </summary>
        private static object mobjLock = new object();

        /// <summary>
        /// This field holds the free text that follows the command string
        /// </summary>
        private string _freeText = String.Empty;

        /// <summary>
        /// This field holds a value that indicates whether this command is enabled
        /// </summary>
        private bool _enable = true;

        private int _indentLevel = 0;

        /// <summary>
        /// This field holds the command text that is erroneous
        /// </summary>
        private string _errorneousCmd = System.String.Empty;

        /// <summary>
        /// This field holds the portion of the erroneous command that is wrong (to be 
        /// highlighted in red)
        /// </summary>
        private string[] _errorneousText = new String[2];

        /// <summary>
        /// This field holds the line no of the command
        /// </summary>
        private int _lineNo;

        /// <summary>
        /// To identify the type of rows
        /// </summary>
        private EnuRowType _rowType = EnuRowType.CMD_ROW;

        /// <summary>
        /// To keep the row in read only mode
        /// </summary>
        private bool readOnly_GuiMode;

        #endregion

        #region"Properties"

        /// <summary>
        /// Gets or sets the ErrorneousText
        /// </summary>
        public string[] ErrorneousText
        {
            get { return _errorneousText; }
            set { _errorneousText = value; }
        }

        /// <summary>
        /// Gets or sets the indent level for the Command line
        /// </summary>
        public int IndentLevel
        {
            get { return _indentLevel; }
            set
            {
                _indentLevel = value;
                if (_indentLevel <= -1) _indentLevel = 0;
            }
        }

        /// <summary>
        /// To set whether the row is in read only mode
        /// </summary>
        public bool ReadonlyMode_Gui
        {
            get { return readOnly_GuiMode; }
            set { readOnly_GuiMode = value; }
        }

        /// <summary>
        /// Gets or sets the value of the field _enable
        /// </summary>
        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                if (value != _enable) TxScript.DataChanged = true;
                _enable = value;
            }
        }

        /// <summary>
        /// Gets or sets a value of the field _freeText
        /// </summary>
        public string FreeText
        {
            get
            {
                return _freeText;
            }
            set
            {
                if (value != _freeText) TxScript.DataChanged = true;
                _freeText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value of the field _rowType
        /// </summary>
        public EnuRowType RowType
        {
            get { return _rowType; }
            set
            {
                if (value != _rowType) TxScript.DataChanged = true;
                _rowType = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the field _errorneousCmd
        /// </summary>
        protected string ErrorneousCmd
        {
            get
            {
                return _errorneousCmd;
            }
            set
            {
                _errorneousCmd = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the field _lineNo
        /// </summary>
        protected int LineNo
        {
            get
            {
                return _lineNo;
            }
            set
            {
                _lineNo = value;
            }
        }

        #endregion

        #region"Methods"

        #region "Static"

        /// <summary>
        /// This method generates the ShuttleCommand object depending on the command given.
        /// </summary>
        /// <param name="pstrCommand">The command string for any ShuttleCommand</param>
        /// <param name="pintLineNo">The line no of the command in the TX File</param>
        /// <param name="pintIndentLevel">The indent level of the Command line in the TX File</param>
        /// <param name="pintDoIndentLevel">The indent level of the "+DO" wrt "+DO" "+LO" </param>
        public static ShuttleCommand GetCommandObject(string pstrCommand, int pintLineNo, int pintIndentLevel, int pintDoIndentLevel)
        {
            objLog.Debug("Getting Shuttle Command object");

            string strCmdName = string.Empty;
            string strCmdOper = string.Empty;
            // Appending " | " marks where the command text ends inside the syntax-error messages
            // built below.
            string strCmdPos = pstrCommand + " | ";
            bool blnFlagCheck = false;

            // The table is filled lazily on first use. The count is read outside the lock, so two
            // threads can both reach PopulateHashTbl; each call assigns a fresh Hashtable, so the
            // last one wins.
            if (cmdHashTable.Count == 0)
            {
                lock (mobjLock)
                {
                    PopulateHashTbl();
                }
                objLog.Debug("Hash Table Populated");
            }

            // The name is taken from the trimmed text, but the operator and two-letter code in the
            // else branch are taken from the untrimmed text, so leading blanks shift those
            // positions.
            strCmdName = ShuttleCommand.GetCmdName(pstrCommand.Trim());

            ShuttleCommand shCmdObject;

            //Changed for right handling of all '+' and '#' named commands
            if (cmdHashTable.ContainsKey(strCmdName))
            {
                objLog.Debug("Command Found in Hash Table,creating object of type specified in hashtable");
                // Every type in the table needs a public parameterless constructor; without one,
                // GetConstructor returns null and this line throws.
                shCmdObject = (cmdHashTable[strCmdName] as Type).GetConstructor(Type.EmptyTypes).Invoke(null) as ShuttleCommand;
            }
            else
            {
                objLog.Debug("Command not found in hash table, creating obj of Text Row type");

                // Any line whose name is not in the table becomes a TextRow. The checks below only
                // add messages to SyntaxError_Open and never stop the row from being created.
                shCmdObject = new TextRow();
                //Identify Operator
                strCmdOper = pstrCommand.Substring(0, 1).ToUpperInvariant();

                // An unknown command shorter than three characters (for example "X") gives a
                // shorter code. An empty or quoted line never reaches this point, because it maps
                // to "TEXTROW", which is in the table.
                strCmdName = pstrCommand.Substring(1, Math.Min(2, pstrCommand.Length - 1)).ToUpperInvariant();


                // Descriptive commands must use "&". The matching is case-insensitive and checks
                // how the line starts, so text that begins with one of these words and has no
                // operator is reported here. For example, "VALIDATERUN" gives operator "V", which
                // is not "&".
                if (pstrCommand.StartsWith("NOPRODUCTIONSERVERWARNING", StringComparison.InvariantCultureIgnoreCase) ||
                  pstrCommand.StartsWith("VALIDATERUN", StringComparison.InvariantCultureIgnoreCase) ||
                    pstrCommand.StartsWith("ENDSESSION", StringComparison.InvariantCultureIgnoreCase) ||
                      pstrCommand.StartsWith("AVGRECORDTIME", StringComparison.InvariantCultureIgnoreCase) ||
                        pstrCommand.StartsWith("MAPPINGPATTERN", StringComparison.InvariantCultureIgnoreCase) ||
                            pstrCommand.StartsWith("GSPREADSHEETID", StringComparison.InvariantCultureIgnoreCase)
                    )
                {
                    objLog.Debug("Checking syntax error for descriptive commands names");

                    if (strCmdOper != "&")
                    {
                        TxScript.SyntaxError_Open.Add(
                             String.Format(ShuttleResource.IDM_SyntaxError_UseOperator, strCmdPos, "&", pstrCommand, strCmdOper));
                        // Once the "&" error has been reported, the two-letter check is skipped so
                        // the same line does not get two operator messages. The unknown-operator
                        // check below still runs.
                        blnFlagCheck = true;
                    }
                }
                if (!blnFlagCheck)
                {
                    objLog.Debug("Checking syntax error for command names having length 2");

                    // Characters 2 and 3 of the line are treated as the command code. For example,
                    // "#TX:..." gives code "TX", which belongs to the "+" group, so the message
                    // suggests "+" in place of "#".
                    switch (strCmdName)
                    {
                        case "DL":
                        case "DB":
                        case "EL":
                        case "EM":
                        case "RL":
                        case "SR":
                        case "SA":
                        case "LG":
                        case "NE":
                        case "TX":
                        case "HT":
                        case "KC":
                            if (strCmdOper != "+")
                            {
                                TxScript.SyntaxError_Open.Add(
                                  String.Format(ShuttleResource.IDM_SyntaxError_UseOperator, strCmdPos, "+", strCmdName, strCmdOper));
                            }
                            break;
                        case "NT":
                        case "XS":
                        case "AR":
                        case "AE":
                        case "F1":
                        case "S1":
                        case "L1":
                        case "L2":
                        case "AL":
                            if (strCmdOper != "#")
                            {
                                TxScript.SyntaxError_Open.Add(
                                    String.Format(ShuttleResource.IDM_SyntaxError_UseOperator, strCmdPos, "#", strCmdName, strCmdOper));
                            }
                            break;
                        default: break;
                    }

                }
                // This is the full set of operators the parser accepts. A line starting with
                // anything else gets a cannot-interpret message, which can come in addition to the
                // operator messages above.
                if (strCmdOper != "+" && strCmdOper != "*" && strCmdOper != "#" && strCmdOper != "-" &&
                      strCmdOper != "@" && strCmdOper != "?" && strCmdOper != "&")
                {
                    TxScript.SyntaxError_Open.Add(
                      String.Format(ShuttleResource.IDM_CannotInterpret, strCmdPos, pstrCommand));
                }
            }

            // Only FieldCmd takes the indent level of the enclosing "+DO" block; all other
            // commands use the three-argument Parse.
            if (shCmdObject is FieldCmd)
                shCmdObject.Parse(pstrCommand, pintLineNo, pintIndentLevel, pintDoIndentLevel);
            else
                shCmdObject.Parse(pstrCommand, pintLineNo, pintIndentLevel);

            objLog.Debug("Getting Shuttle Command object : Success");

            return shCmdObject;
        }

        #endregion

        /// <summary>
        /// This is the base class method that has to be overriden in the child
        /// classes of this base class ShuttleCommand.
        /// This method help to parse the given command and set the value in the local fields of the object.
        /// </summary>
        /// <param name="pstrCmd">The command string</param>
        /// <param name="plngLineNo">The line no of the command in the TX File</param>
        /// <param name="pintIndentLevel">The indent level of the Command line in the TX File</param>
        public virtual void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
        }

        public virtual void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel, int pintDoIndentLevel)
        {
        }

        /// <summary>
        /// This method will return a one row for Mapper Grid and also, do the following things
        /// * Populates the width of each columns
        /// * Check the command object type and enables or disables column cells accordingly
        /// </summary>
        /// <param name="pshtCntDoWhile">To track the cnt of Do-While</param>
        /// <param name="pintDataSourceType">Datasource Type</param>
        /// <returns>
        /// DataGridViewRow object.
        /// </returns>
        public virtual DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Getting Mapper row by reading a command");

            DataGridViewRow objRow = new DataGridViewRow();

            objRow = GetOneMappingRow(pintDataSourceType, pshtRunMode);

            // GetOneMappingRow adds 13 cells (0 to 12), so indexes 1, 4, 10 and 12 always exist.
            // Cell 12 is the comment column here and holds the command object itself, which links
            // the row back to the command.
            objRow.Cells[12].Value = this;
            // The base row is always tagged TEXT_ROW and hidden; derived commands override this
            // method to show their own rows.
            objRow.Cells[10].Value = EnuRowType.TEXT_ROW;
            objRow.Cells[1].Value = _enable;
            objRow.Cells[4].Value = this.ToString();
            objRow.Visible = false;

            objLog.Debug("Getting Mapper row by reading a command : Success");

            return objRow;
        }

        /// <summary>
        /// This method write the value in the local fields available in the Mapper row
        /// </summary>
        public virtual void WriteMapperRow(int pColName, object pFormattedValue)
        {
        }

        /// <summary>
        /// This methods writes the value in the local fields available in the Mapper row.
        /// (Additionally this sets the indent level of the command in the Mapper.
        /// </summary>
        public virtual void WriteMapperRow(System.Windows.Forms.DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {
            if (blnIncIndentLevel)
            {
                // This writes the field directly and skips the IndentLevel setter, so a decrement
                // can leave _indentLevel at -1 instead of clamping it to 0.
                _indentLevel += 1;
            }
            else
            {
                _indentLevel -= 1;
            }
        }

        public virtual void WriteMapperRow(System.Windows.Forms.DataGridViewRow pobjRow, bool blnIncIndentLevel, bool blnIncDoIndentLevel)
        {
        }

        public virtual void WriteMapperRow(System.Windows.Forms.DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
        }

        /// <summary>
        /// This method clears the ErrorneousText important for displaying the error text in red,
        /// in the immediate window.
        /// </summary>
        public void ClearErrorneousText()
        {
            // The array must have at least two elements. The default does, but the ErrorneousText
            // setter can replace it with a shorter array.
            _errorneousText[0] = String.Empty;
            _errorneousText[1] = String.Empty;
        }

        /// <summary>
        /// This method has the CheckBox cell style  
        /// </summary>
        public DataGridViewCellStyle GetCheckBoxCellStyle()
        {
            objLog.Debug("Getting CheckBox cell style");

            DataGridViewCellStyle CheckboxCellstyle = new DataGridViewCellStyle();
            // A new Font is created on every call, and the caller never disposes it.
            Font c_objCelFont = new Font("Tahoma", 11F, FontStyle.Bold, GraphicsUnit.Pixel);

            CheckboxCellstyle.BackColor = Color.FromArgb(255, 255, 255);
            CheckboxCellstyle.SelectionBackColor = Color.FromArgb(246, 207, 133);
            CheckboxCellstyle.Font = c_objCelFont;
            CheckboxCellstyle.ForeColor = Color.FromArgb(0, 0, 0);
            CheckboxCellstyle.SelectionForeColor = Color.FromArgb(0, 0, 0);
            CheckboxCellstyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            objLog.Debug("Getting CheckBox cell style : Success");

            return CheckboxCellstyle;
        }

        /// <summary>
        /// This method create and returns one row for Mapping Grid.
        /// </summary>
        /// <param name="pintDataSourceType"></param>
        /// <returns>
        /// DataGridViewRow object.
        /// </returns>
        public DataGridViewRow GetOneMappingRow(int pintDataSourceType, short pshtRunMode)
        {
            // The order of the cells is the column order of the mapper grid. Other code reads them
            // by index: 1 is the enable checkbox, 4 the mask text, 6 the mapping type, 10 the
            // masking checkbox and 12 the comment.
            DataGridViewRow objRow = new DataGridViewRow();

            objLog.Debug("Initializing Mapper datagridview cells");

            DataGridViewTextBoxCell objGvTxtCommand;
            DataGridViewTextBoxCell objGvTxtRawText;
            TextAndImageCell objDgvTxtTargetVal;
            DataGridViewTextBoxCell objDgvTxtConstant;
            DataGridViewTextBoxCell objDgvTxtConvExit;
            DataGridViewTextBoxCell objDgvTxtMapping;
            DataGridViewTextBoxCell objDgvTxtBapiFld;
            DataGridViewTextBoxCell objDgvTxtBapiTbl;
            DataGridViewCheckBoxCell objDgvChbox;
            DataGridViewTextBoxCell objGvMaskCell;
            DataGridViewTextBoxCell objDgvTxtComment;

            DataGridViewCellStyle c_objRowStyle = GetMappingCellStyle();

            #region "Create the Cells"

            objGvTxtCommand = new DataGridViewTextBoxCell();
            objGvTxtCommand.Style = c_objRowStyle;

            objGvTxtRawText = new DataGridViewTextBoxCell();
            objGvTxtRawText.Style = c_objRowStyle;

            objDgvTxtTargetVal = new TextAndImageCell();
            // The target-value cell gets its own style instance rather than the shared one, so
            // changing its style does not affect the other cells in the row.
            objDgvTxtTargetVal.Style = GetMappingCellStyle();

            objDgvTxtConstant = new DataGridViewTextBoxCell();
            objDgvTxtConstant.Style = c_objRowStyle;

            objDgvTxtConvExit = new DataGridViewTextBoxCell();
            objDgvTxtConvExit.Style = c_objRowStyle;

            objDgvTxtMapping = new DataGridViewTextBoxCell();
            objDgvTxtMapping.Style = c_objRowStyle;

            objDgvTxtBapiFld = new DataGridViewTextBoxCell();
            objDgvTxtBapiFld.Style = c_objRowStyle;

            objDgvTxtBapiTbl = new DataGridViewTextBoxCell();
            objDgvTxtBapiTbl.Style = c_objRowStyle;

            #endregion

            #region "Create check box Cells for Mask Password "

            objDgvChbox = new DataGridViewCheckBoxCell();
            objDgvChbox.Style = c_objRowStyle;
            objDgvChbox.Value = false;

            #endregion

            objGvMaskCell = new DataGridViewTextBoxCell();
            objGvMaskCell.Style = c_objRowStyle;
            objGvMaskCell.Value = String.Empty;

            #region "Comment Cell"

            objDgvTxtComment = new DataGridViewTextBoxCell();

            #endregion

            #region "1st Column : Create a Cell for the command"

            objRow.Cells.Add(objGvTxtCommand);

            #endregion

            objLog.Debug("Initializing Mapper datagridview cells : Success");

            #region "2nd Column : Create check box Cells for Indicator column used to hide or view particular cell row"

            objLog.Debug("Disable the enable checkbox in the Mapper for Conditional and Looping Rows");

            // Construct and log rows get a checkbox cell type that can be disabled. Enabled starts
            // as true here, so disabling it is left to later code.
            if (_rowType == EnuRowType.CONDITIONAL_ROW || _rowType == EnuRowType.DOWHILE_ROW ||
              _rowType == EnuRowType.ELSE_ROW || _rowType == EnuRowType.ENDIF_ROW ||
                _rowType == EnuRowType.LOOP_ROW || _rowType == EnuRowType.LOG_ROW ||
                    _rowType == EnuRowType.VALIDATE_LOG_ROW || _rowType == EnuRowType.WARNING_LOG_ROW ||
                        _rowType == EnuRowType.DOCUMENT_UPLOAD)
            {
                DataGridViewDisableCheckBoxCell objGvCheckCellAdv = new DataGridViewDisableCheckBoxCell();
                objGvCheckCellAdv.Style = GetCheckBoxCellStyle();
                objGvCheckCellAdv.Value = false;
                objGvCheckCellAdv.Enabled = true;

                objRow.Cells.Add(objGvCheckCellAdv);
            }
            else
            {
                DataGridViewCheckBoxCell objGvCheckCellAdv = new DataGridViewCheckBoxCell();
                objGvCheckCellAdv.Style = GetCheckBoxCellStyle();
                objGvCheckCellAdv.Value = false;

                objRow.Cells.Add(objGvCheckCellAdv);
            }

            #endregion

            objRow.Cells.Add(objGvTxtRawText);
            objRow.Cells.Add(objDgvTxtTargetVal);
            objRow.Cells.Add(objDgvTxtConstant);
            objRow.Cells.Add(objDgvTxtConvExit);
            objRow.Cells.Add(objGvMaskCell);

            // This range comparison depends on the numeric order of EnuRowType. Moving an enum
            // member changes which rows get the mapping-type drop-down.
            if ((_rowType >= EnuRowType.TEXT_ROW && _rowType <= EnuRowType.READFROMSAP_ROW) || _rowType == EnuRowType.DOCUMENT_UPLOAD)
            {
                ImageComboBoxCell objDgvCmbTargetType = new ImageComboBoxCell();
                objDgvCmbTargetType.DatasourceType = pintDataSourceType;

                objDgvCmbTargetType.Style = c_objRowStyle;
                objDgvCmbTargetType.Items.Add(EnuMappingType.FIXEDVALUEUPLOAD.ToString());
                objDgvCmbTargetType.Items.Add(EnuMappingType.UPLOADFROMDS.ToString());

                // In run mode 1, "read from SAP" is offered only for rows that are already
                // READFROMSAP_ROW. In every other mode it is always offered.
                if (pshtRunMode != 1 || (pshtRunMode == 1 && this.RowType == EnuRowType.READFROMSAP_ROW))
                {
                    objDgvCmbTargetType.Items.Add(EnuMappingType.READFROMSAP.ToString());
                }

                objRow.Cells.Add(objDgvCmbTargetType);

                // Read-only is set after the cell is added to the row. It applies only in run mode
                // 2 when the row is flagged ReadonlyMode_Gui.
                if (pshtRunMode == 2 && readOnly_GuiMode)
                {
                    objDgvCmbTargetType.ReadOnly = true;
                }
            }
            else
            {
                // Rows outside that range keep a plain text cell at index 6, so the column count
                // stays at 13.
                DataGridViewTextBoxCell objDgvTxtTargetType = new DataGridViewTextBoxCell();
                objDgvTxtTargetType.Style = c_objRowStyle;
                objRow.Cells.Add(objDgvTxtTargetType);
            }

            objRow.Cells.Add(objDgvTxtMapping);
            objRow.Cells.Add(objDgvTxtBapiFld);
            objRow.Cells.Add(objDgvTxtBapiTbl);
            objRow.Cells.Add(objDgvChbox);
            objRow.Cells.Add(objDgvTxtComment);

            // The target value can only be shown in the grid, never edited there.
            objDgvTxtTargetVal.ReadOnly = true;
            objRow.Height = 20;
            objRow.Visible = true;

            objLog.Debug("Getting Mapper Row : Success");

            return objRow;
        }

        /// <summary>
        /// This method create and returns one row for Mapping Grid for controls.
        /// </summary>
        /// <param name="pintDataSourceType"></param>
        /// <returns>
        /// DataGridViewRow object.
        /// </returns>
        public DataGridViewRow GetOneMappingRowForCtrls(int pintDataSourceType)
        {
            // This layout has 7 cells in a different order from GetOneMappingRow, so the column
            // indexes used by the other methods do not apply to it.
            objLog.Debug("Initializing Mapper datagridview Cells");

            DataGridViewRow objRow = new DataGridViewRow();
            DataGridViewTextBoxCell objGvTxtCommand;
            DataGridViewTextBoxCell objDgvTxtConstant;
            DataGridViewTextBoxCell objDgvTxtTargetVal;
            DataGridViewTextBoxCell objDgvTxtMapping;
            DataGridViewTextBoxCell objGvNameCell;
            DataGridViewCheckBoxCell objGvCheckboxMask;

            DataGridViewCellStyle objRowStyle = GetMappingCellStyle();

            objGvNameCell = new DataGridViewTextBoxCell();
            objGvNameCell.Style = objRowStyle;

            #region "2nd Column : Raw Text"
            objGvTxtCommand = new DataGridViewTextBoxCell();
            objGvTxtCommand.Style = objRowStyle;
            #endregion

            #region "4th Column : Mapping"
            objDgvTxtMapping = new DataGridViewTextBoxCell();
            objDgvTxtMapping.Style = objRowStyle;
            #endregion

            #region "51th Column : Constant"
            objDgvTxtConstant = new DataGridViewTextBoxCell();
            objDgvTxtConstant.Style = objRowStyle;
            #endregion

            #region "2nd Column : Target Value (From CExpert)"
            objDgvTxtTargetVal = new DataGridViewTextBoxCell();
            objDgvTxtTargetVal.Style = objRowStyle;
            #endregion

            #region "Create check box Cells for Mask the text "
            objGvCheckboxMask = new DataGridViewCheckBoxCell();
            objGvCheckboxMask.Style = GetCheckBoxCellStyle();
            #endregion

            #region "CExpert Field Mapping Cell"
            ImageComboBoxCell objDgvCmbTargetType;
            objDgvCmbTargetType = new ImageComboBoxCell();

            objLog.Debug("Initializing Mapper datagridview Cells : Success");

            objDgvCmbTargetType.Items.Add(EnuMappingType.FIXEDVALUEUPLOAD.ToString());
            objDgvCmbTargetType.Items.Add(EnuMappingType.UPLOADFROMDS.ToString());
            objDgvCmbTargetType.DatasourceType = pintDataSourceType;
            objDgvCmbTargetType.Style = objRowStyle;
            #endregion

            objRow.Cells.Add(objGvTxtCommand);
            objRow.Cells.Add(objGvCheckboxMask);
            objRow.Cells.Add(objGvNameCell);
            objRow.Cells.Add(objDgvCmbTargetType);
            objRow.Cells.Add(objDgvTxtMapping);
            objRow.Cells.Add(objDgvTxtConstant);
            objRow.Cells.Add(objDgvTxtTargetVal);

            objRow.Height = 20;
            objRow.Visible = true;

            objLog.Debug("Get one mapping row for controls : Success");

            return objRow;
        }

        /// <summary>
        /// This method sets the ReadOnly for those cells of a Construct row, 
        /// which are for informational purpose only.
        /// </summary>
        /// <param name="pobjRow">Cells of which has to be set ReadOnly to true</param>
        protected internal virtual void SetReadOnlyCellsInMapperRow(DataGridViewRow pobjRow)
        {
            objLog.Debug("disabling cells of construct rows in mapping grid");
            // Cells 1, 9, 10 and 12 (the enable flag, BAPI table, masking checkbox and comment)
            // stay editable.
            pobjRow.Cells[0].ReadOnly = true;
            pobjRow.Cells[2].ReadOnly = true;
            pobjRow.Cells[3].ReadOnly = true;
            pobjRow.Cells[5].ReadOnly = true;
            pobjRow.Cells[4].ReadOnly = true;
            pobjRow.Cells[7].ReadOnly = true;
            pobjRow.Cells[8].ReadOnly = true;
            pobjRow.Cells[11].ReadOnly = true;
            pobjRow.Cells[6].ReadOnly = true;
        }

        /// <summary>
        /// This reverses the string overload below: characters 3, 4 and 2 go back to ",", ";" and
        /// CRLF. The array is changed in place.
        /// </summary>
        protected internal void ReplaceControlCharacters(ref string[] pastrData)
        {

            int l_cnt = pastrData.Length;
            string l_pstrData = string.Empty;

            for (int i = 0; i < l_cnt; i++)
            {
                l_pstrData = pastrData[i];
                l_pstrData = l_pstrData.Replace(Convert.ToChar(3).ToString(), ",");
                l_pstrData = l_pstrData.Replace(Convert.ToChar(4).ToString(), ";");
                l_pstrData = l_pstrData.Replace(Convert.ToChar(2).ToString(), "\r\n");
                pastrData[i] = l_pstrData;
            }
        }


        protected internal string ReplaceControlCharacters(string pstrData)
        {
            // Commas, semicolons and CRLF are replaced with control characters so they cannot
            // clash with the script's separators. For example, "a,b;c" becomes "a\x03b\x04c". A
            // lone "\n" or "\r" is not converted.
            pstrData = pstrData.Replace(",", Convert.ToChar(3).ToString());
            pstrData = pstrData.Replace(";", Convert.ToChar(4).ToString());
            pstrData = pstrData.Replace("\r\n", Convert.ToChar(2).ToString());

            return pstrData;
        }

        protected DataGridViewCellStyle GetMappingCellStyle()
        {
            objLog.Debug("Getting MAPPING cell style");

            DataGridViewCellStyle c_objRowStyle = new DataGridViewCellStyle();
            Font l_objCelFont = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);

            c_objRowStyle.BackColor = Color.FromArgb(255, 255, 255);
            c_objRowStyle.SelectionBackColor = Color.FromArgb(246, 207, 133);
            c_objRowStyle.Font = l_objCelFont;
            c_objRowStyle.ForeColor = Color.FromArgb(0, 0, 0);
            c_objRowStyle.SelectionForeColor = Color.FromArgb(0, 0, 0);

            objLog.Debug("Getting MAPPING cell style : Success");

            return c_objRowStyle;
        }

        protected virtual void EnableCmd(bool pblnValue)
        {

        }

        #region"Private Methods"

        #region "Static"

        /// <summary>
        /// Keys must be unique, because Hashtable.Add throws on a duplicate. "+FC", "+FN" and "?FN"
        /// all map to FieldCmd, and "+SP" and "#SP" both map to ScreenCmd.
        /// </summary>
        private static void PopulateHashTbl()
        {
            objLog.Debug("Populating Hash Table, add command as key and value as typeof class");

            cmdHashTable = new Hashtable();

            cmdHashTable.Add("#AE", typeof(AE));
            cmdHashTable.Add("#AR", typeof(AR));
            cmdHashTable.Add("#BD", typeof(BD));
            cmdHashTable.Add("#F1", typeof(DatasourceNameCmd));
            cmdHashTable.Add("#L1", typeof(LogCol));
            cmdHashTable.Add("#L2", typeof(ValidateLogCol));
            cmdHashTable.Add("#L3", typeof(WarningLogCol));
            cmdHashTable.Add("#S1", typeof(RowSourceCmd));
            cmdHashTable.Add("#NT", typeof(LinkedScript));
            cmdHashTable.Add("#XS", typeof(SaveDSonRun));
            cmdHashTable.Add("+FC", typeof(FieldCmd));
            cmdHashTable.Add("+FN", typeof(FieldCmd));
            cmdHashTable.Add("?FN", typeof(FieldCmd));
            cmdHashTable.Add("#AL", typeof(ALF));
            cmdHashTable.Add("+KC", typeof(KC));
            cmdHashTable.Add("+BI", typeof(RunMode));
            cmdHashTable.Add("+DL", typeof(DelayBetweenTxn));
            cmdHashTable.Add("+DB", typeof(DelayBeforeLogon));
            cmdHashTable.Add("#DS", typeof(DataSourceType));
            cmdHashTable.Add("+EL", typeof(ExtLogCol));
            cmdHashTable.Add("+EM", typeof(ExtendedMessage));
            cmdHashTable.Add("+HT", typeof(TxRTitle));
            cmdHashTable.Add("+IF", typeof(IfCmd));
            cmdHashTable.Add("+ES", typeof(ElseCmd));
            cmdHashTable.Add("+EI", typeof(EndIfCmd));
            cmdHashTable.Add("+DO", typeof(DoWhileCmd));
            cmdHashTable.Add("+LO", typeof(LoopCmd));
            cmdHashTable.Add("+LG", typeof(LaunchGUI));
            cmdHashTable.Add("+MB", typeof(MultiByteColumn));
            cmdHashTable.Add("+MT", typeof(MessageTranslation));
            cmdHashTable.Add("+NE", typeof(LockTxR));
            cmdHashTable.Add("+RE", typeof(RunOnErrorsCmd));
            cmdHashTable.Add("+RP", typeof(RunNotPosted));
            cmdHashTable.Add("+RL", typeof(SAPGuiRelease));
            cmdHashTable.Add("+RS", typeof(ReadFromSap_Ignore));
            cmdHashTable.Add("+RT", typeof(ReasonForRun));
            cmdHashTable.Add("+RC", typeof(RecordTime));
            cmdHashTable.Add("+SA", typeof(StopAfterRow));
            cmdHashTable.Add("+SF", typeof(SkipFldIndicator));
            cmdHashTable.Add("+SP", typeof(ScreenCmd));
            cmdHashTable.Add("#SP", typeof(ScreenCmd));
            cmdHashTable.Add("+SR", typeof(StartRow));
            cmdHashTable.Add("+TX", typeof(SAPTxnName));
            cmdHashTable.Add("+TT", typeof(SAPTxnDesc));
            cmdHashTable.Add("+TV", typeof(TxVersion));
            // This key matches the upper-cased "TextRow" that GetCmdName returns for empty and
            // quoted lines.
            cmdHashTable.Add("TEXTROW", typeof(TextRow));
            cmdHashTable.Add("+CBD", typeof(CatBdcDataTableCmd));
            cmdHashTable.Add("+CPA", typeof(CatParamsTableCmd));
            cmdHashTable.Add("+CVA", typeof(CatVarsTableCmd));
            cmdHashTable.Add("+CVS", typeof(CatSVarsTableCmd));
            cmdHashTable.Add("+CVE", typeof(CatVerbsTableCmd));
            cmdHashTable.Add("+DFL", typeof(CatDpFldTableCmd));
            cmdHashTable.Add("+DFO", typeof(CatDpForTableCmd));
            cmdHashTable.Add("+DPR", typeof(CatDpProTableCmd));
            cmdHashTable.Add("+DTA", typeof(CatDpTabTableCmd));
            cmdHashTable.Add("+MDCM", typeof(MetaData_Comment));
            cmdHashTable.Add("+MDCB", typeof(MetaData_CreatedBy));
            cmdHashTable.Add("+MDDT", typeof(MetaData_DateTime));
            cmdHashTable.Add("+MDPC", typeof(MetaData_PurposeForCreation));
            cmdHashTable.Add("+MDSS", typeof(MetaData_SapSystem));
            cmdHashTable.Add("&TXGUID", typeof(TxGuid));
            cmdHashTable.Add("&NOPRODUCTIONSERVERWARNING", typeof(NoProdServerWarning));
            cmdHashTable.Add("&VALIDATERUN", typeof(ValidateRun));
            cmdHashTable.Add("&ENDSESSION", typeof(EndSession));
            cmdHashTable.Add("&AVGRECORDTIME", typeof(AvgRecordTime));
            cmdHashTable.Add("&MAPPINGPATTERN", typeof(MappingPattern));
            cmdHashTable.Add("&BAPI", typeof(BapiCommand));
            cmdHashTable.Add("+CN", typeof(ConstructNote));
            cmdHashTable.Add("&GSPREADSHEETID", typeof(GSpreadSheetIDCmd));
            cmdHashTable.Add("&<SHEETTYPE>", typeof(MultipleSheetMapping));
            cmdHashTable.Add("&TIMESTAMPLOG", typeof(TimeStampLog));
            cmdHashTable.Add("&<DOCUPLOAD>", typeof(DocumentUploadCmd));
            objLog.Debug("Populating Hash Table : Success");
        }

        /// <summary>
        /// This method extracts the words for command strings and return the 
        /// command name
        /// </summary>
        /// <param name="pstrCmd">Command string</param>
        /// <returns>
        /// String name value
        /// </returns>
        private static string GetCmdName(string pstrCmd)
        {
            objLog.Debug("Getting command name from command string");

            string l_strCmdName = string.Empty;

            // Empty lines and lines starting with a quote count as text rows.
            if (pstrCmd.Length == 0)
            {
                l_strCmdName = "TextRow";
            }
            else if (pstrCmd[0] == '\'')
            {
                l_strCmdName = "TextRow";
            }
            else if (pstrCmd[0] == '&')
            {
                int l_intPos = pstrCmd.IndexOf(":");

                // For "&" commands the name ends before the first ":", except for "&<DOCUPLOAD>".
                // Lines containing "<" are cut after the first ">", for example "&<SHEETTYPE>x"
                // becomes "&<SHEETTYPE>". Otherwise the whole line is the name.
                if (l_intPos > -1 && !(pstrCmd.StartsWith("&<DOCUPLOAD>")))
                {
                    l_strCmdName = pstrCmd.Substring(0, l_intPos);
                }
                else if (pstrCmd.IndexOf("<") != -1)
                {
                    // If there is a "<" but no ">", IndexOf returns -1, so this gives an empty
                    // name.
                    l_strCmdName = pstrCmd.Substring(0, pstrCmd.IndexOf(">") + 1);
                }
                else
                {
                    l_strCmdName = pstrCmd;
                }
            }
            else
            {
                if (pstrCmd[0] == '%')
                {
                    // A leading "%" is skipped. Lines shorter than 3 characters (or 4 with "%")
                    // give a shorter name.
                    l_strCmdName = pstrCmd.Substring(1, Math.Min(3, pstrCmd.Length - 1));
                }
                else
                {
                    l_strCmdName = pstrCmd.Substring(0, Math.Min(3, pstrCmd.Length));
                }

                // A +CB, +CP, +CV, +DF, +DP 0r +DT command
                if (l_strCmdName.Equals("+CB", StringComparison.OrdinalIgnoreCase) ||
                    l_strCmdName.Equals("+CP", StringComparison.OrdinalIgnoreCase) ||
                    l_strCmdName.Equals("+CV", StringComparison.OrdinalIgnoreCase) ||
                    l_strCmdName.Equals("+DF", StringComparison.OrdinalIgnoreCase) ||
                    l_strCmdName.Equals("+DP", StringComparison.OrdinalIgnoreCase) ||
                    l_strCmdName.Equals("+DT", StringComparison.OrdinalIgnoreCase))
                {
                    // These prefixes take four characters, for example "+CBD". This assumes the
                    // line has at least four characters.
                    l_strCmdName = pstrCmd.Substring(0, 4);
                }

                // A +MD command
                if (pstrCmd.StartsWith("+MD", StringComparison.OrdinalIgnoreCase))
                {
                    // "+MD" names take five characters, for example "+MDCB". A shorter line throws
                    // here.
                    l_strCmdName = pstrCmd.Substring(0, 5);
                }
            }

            // The table keys are upper case, so the lookup is case-insensitive.
            l_strCmdName = l_strCmdName.ToUpperInvariant();

            objLog.Debug("Getting command name from command string : Success");

            return l_strCmdName;
        }

        #endregion

        #endregion

        #endregion
    }
}
