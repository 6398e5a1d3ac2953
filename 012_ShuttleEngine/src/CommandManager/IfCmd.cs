/*
 * Represents one IF row of a mapper script: it parses the row's text into a condition kind, an
 * operator and operands, writes them back in the same text form, shows them as a grid row and
 * evaluates them at run time. Parse hands the text to CheckConditionSyntax, which picks the
 * value-or-field marker and passes the rest to ExtractCondition, where the kind prefix, operator
 * and operands are split into the fields. ToString rebuilds the text from those fields. At run
 * time the internal Process reads the left operand from the data source or from SAP and ProcessIf
 * compares it, while the two public Process overloads copy the condition into BDC rows instead of
 * evaluating it. Every property setter marks the script data as changed when the value differs.
 */
#region IfCmd - Namespaces
using System;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Windows.Forms;
using log4net;
using static DalbeTia.Proxies.SAPContext;
using ShuttleEngine.DataSources;
using ShuttleEngine.Resource;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.ExtendedControls;
using ShuttleEngine.UtilityFiles;
#endregion

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// An IF row in the mapper. Its state is the fields below, filled either by Parse or through
    /// the properties, and it is read back by ToString, the Process overloads and ProcessIf.
    /// </summary>
    [Serializable()]
    public sealed class IfCmd : ShuttleCommand, ICloneable
    {
        #region Declaration
        /// <summary>
        /// One logger shared by all IfCmd instances, named after the declaring type.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// EnuIfType - Different Types of If condition
        /// </summary>
        public enum EnuIfType
        {
            /// <summary>
            /// How each kind is chosen in ExtractCondition: FIRST ROW and NOT FIRST ROW match the
            /// whole condition text, a leading "?" gives IfOnSAPField, "+" gives IfOnIndexField,
            /// "&amp;" gives VerifyText, and anything else stays IfRow. ToString writes the same
            /// prefixes back.
            /// </summary>
            FirstTransaction = 0,
            NotFirstTransaction,
            IfRow,
            IfOnSAPField,
            IfOnIndexField,
            VerifyText
        }

        /// <summary>
        /// Operator tokens as they appear in the row text. The symbol forms sit directly between
        /// the operands ("QTY&gt;=5"), while the braced forms are whole words written between the
        /// operands ("NAME{STARTS_WITH}AB"). ProcessIf matches _ifOperator against these exact
        /// upper-case strings, so the stored operator must be upper case.
        /// </summary>
        public struct Operators
        {
            public const string NotEqualTo = "<>";
            public const string GreaterThanEqualTo = ">=";
            public const string LessThanEqualTo = "<=";
            public const string GreaterThan = ">";
            public const string LessThan = "<";
            public const string EqualTo = "=";
            public const string StartsWith = "{STARTS_WITH}";
            public const string EndsWith = "{ENDS_WITH}";
            public const string Contains = "{CONTAINS}";
            public const string ContainsSpace = "{CONTAINS_SPACE}";
            public const string Blank = "{BLANK}";
            public const string NotBlank = "{NOT_BLANK}";
            /// <summary>
            /// Between and FromTo take a second right operand, written after "@" in the row text,
            /// as in "A{BETWEEN}1@9".
            /// </summary>
            public const string Between = "{BETWEEN}";
            public const string FromTo = "{FROM_TO}";
        }

        /// <summary>
        /// When true, ProcessIf returns the negation of the comparison result.
        /// </summary>
        private bool _isElse;

        /// <summary>
        /// True when the row uses "#" instead of "!", in which case the right operands are field
        /// names read from the data source rather than literal values.
        /// </summary>
        private bool _isFieldCompare;
        /// <summary>
        /// Set by a "*" after the "+" prefix of an index-field condition. It is copied to the
        /// upload row as IfFindAll and written back by ToString as "+*".
        /// </summary>
        private bool _findAll;
        private string _lhsOperand = string.Empty;
        /// <summary>
        /// A new condition compares with "=" until Parse or the setter replaces the operator.
        /// </summary>
        private string _ifOperator = Operators.EqualTo;
        private string _rhsOperand = String.Empty;
        private string _rhsOperand2 = string.Empty;
        /// <summary>
        /// Plain row comparison is the default kind until ExtractCondition detects a prefix.
        /// </summary>
        private EnuIfType _ifType = EnuIfType.IfRow;

        #endregion

        #region Constructors

        public IfCmd()
        {
            objLog.Debug("Default Constructor called");
            // The default constructor only tags the row as conditional; the condition itself comes
            // later from Parse or the properties.
            RowType = EnuRowType.CONDITIONAL_ROW;
        }

        /// <summary>
        /// Constructror for IfCmd
        /// </summary>
        /// <param name="pLhsOperand"></param>
        /// <param name="pIfOperator"></param>
        /// <param name="pRhsOperand"></param>
        public IfCmd(String pLhsOperand, string pIfOperator, string pRhsOperand)
        {
            objLog.Debug("Overloaded Constructor called");

            // The fields are assigned directly, so the operator is stored exactly as passed,
            // without the trimming and upper-casing that the IfOperator setter applies.
            _lhsOperand = pLhsOperand;
            _ifOperator = pIfOperator;
            _rhsOperand = pRhsOperand;
            // A command built with values counts as a change to both the script data and the
            // mapper data.
            TxScript.DataChanged = true;
            TxScript.MapperDataChanged = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// IsElse
        /// </summary>
        public bool IsElse
        {
            get
            {
                return _isElse;
            }
            set
            {
                // The change flags are raised only when the value actually differs, so assigning
                // the same value again leaves the script unmodified.
                if (value != _isElse)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _isElse = value;
            }
        }

        public string LhsOperand
        {
            get
            {
                return _lhsOperand;
            }
            set
            {
                if (value != _lhsOperand)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _lhsOperand = value;
            }
        }

        public string IfOperator
        {
            get
            {
                return _ifOperator;
            }
            set
            {
                // The change test uses the raw value, but the stored value is trimmed and
                // upper-cased, so "{between} " is kept as "{BETWEEN}" and then matches
                // Operators.Between in ProcessIf.
                if (value != _ifOperator)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                // Upper-casing is required because ProcessIf and both Process overloads compare
                // the operator with exact string equality.
                _ifOperator = value.Trim().ToUpperInvariant();
            }
        }

        /// <summary>
        /// Get/Set Rhs Operand
        /// </summary>
        public string RhsOperand
        {
            get
            {
                return _rhsOperand;
            }
            set
            {
                if (value != _rhsOperand)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _rhsOperand = value;
            }
        }

        /// <summary>
        /// Get/Set Rhs Operand2
        /// </summary>
        public string RhsOperand2
        {
            get
            {
                return _rhsOperand2;
            }
            set
            {
                if (value != _rhsOperand2)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _rhsOperand2 = value;
            }
        }
        /// <summary>
        /// Gets/Sets whether Condition is field compare
        /// </summary>
        public bool IsFieldCompare
        {
            get
            {
                return _isFieldCompare;
            }
            set
            {
                if (value != _isFieldCompare)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _isFieldCompare = value;
            }
        }

        public EnuIfType IfType
        {
            get
            {
                return _ifType;
            }
            set
            {
                if (value != _ifType)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _ifType = value;
            }
        }

        public bool FindAll
        {
            get
            {
                return _findAll;
            }
            set
            {
                if (value != _findAll)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _findAll = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Every instance returns the same hash code, so all IfCmd objects land in one bucket of a
        /// hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        

        /// <summary>
        /// Parses and initializes command data
        /// </summary>
        /// <param name="pstrCmd">String having data to parse</param>
        /// <param name="plngLineNo">Row Number in mapper from where command string is picked up</param>
        /// <param name="pintIndentLevel">Indent Level assigned to the command</param>
        public override void Parse(String pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing If Command");
            // The line number and indent level position the row in the mapper grid; the indent is
            // later adjusted by WriteMapperRow.
            LineNo = plngLineNo;
            base.IndentLevel = pintIndentLevel;
            RowType = EnuRowType.CONDITIONAL_ROW;
            // A leading "%" marks a disabled row. ToString writes the same "%" back when Enable is
            // false.
            Enable = !(pstrCmd.StartsWith("%"));
            Int16 intPos = -1;
            // Everything after "+CN" is the row's note text. CheckConditionSyntax cuts this part
            // off before parsing, so the note is never read as part of the condition.
            intPos = (Int16)(pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase));
            if (intPos >= 0)
            {
                FreeText = pstrCmd.Substring(intPos + 3);
            }
            // Errors from an earlier Parse are cleared first, so only problems in the current text
            // are reported.
            ClearErrorneousText();
            if (pstrCmd.Length == 0)
            {
                ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_IFPrmError;
            }
            else
            {
                // A condition that fails the syntax check is still kept as a row, but it carries
                // the IF parameter error text in its first error slot.
                if (!CheckConditionSyntax(pstrCmd))
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_IFPrmError;
            }
        }

        /// <summary>
        /// Gets the string to represent command
        /// </summary>
        /// <returns>String</returns>
        public override String ToString()
        {
            objLog.Debug("Getting Command string If command");
            String strRet = String.Empty;
            String strLhsRhs = String.Empty;
            // First-row kinds have fixed text. Every other kind is built from the marker, the
            // prefix, the operands and the operator, mirroring what ExtractCondition reads.
            switch (IfType)
            {
                case EnuIfType.FirstTransaction:
                    strLhsRhs = "+IF!FIRST ROW";
                    break;
                case EnuIfType.NotFirstTransaction:
                    strLhsRhs = "+IF!NOT FIRST ROW";
                    break;
                default:
                    // "#" marks a field compare and "!" a literal compare. Example: an index-field
                    // condition with FindAll set, left operand MATNR, operator {BETWEEN} and
                    // operands 1 and 9 gives "+IF!+*MATNR{BETWEEN}1@9".
                    strLhsRhs = _isFieldCompare ? "+IF#" : "+IF!";
                    if (IfType == EnuIfType.IfOnSAPField)
                        strLhsRhs += "?";
                    else if (_ifType == EnuIfType.IfOnIndexField)
                    {
                        strLhsRhs += "+";
                        if (_findAll)
                        {
                            strLhsRhs += "*";
                        }
                    }
                    else if (_ifType == EnuIfType.VerifyText)
                    {
                        strLhsRhs += "&";
                    }
                    // Only the two range operators carry a second right operand, joined with "@"
                    // so that ExtractCondition can split it back out.
                    if (_ifOperator.Equals(Operators.Between, StringComparison.InvariantCultureIgnoreCase)
                        || _ifOperator.Equals(Operators.FromTo, StringComparison.InvariantCultureIgnoreCase))
                    {
                        strLhsRhs = strLhsRhs + _lhsOperand + _ifOperator + _rhsOperand + "@" + _rhsOperand2;
                    }
                    else
                    {
                        strLhsRhs = strLhsRhs + _lhsOperand + _ifOperator + _rhsOperand;
                    }
                    break;
            }
            
            // FreeText is not part of the returned text; only the disable marker is prepended.
            strRet = (Enable ? String.Empty : "%") + strLhsRhs;
            return strRet;
        }

        /// <summary>
        /// Modifies Row to have command Data
        /// </summary>
        /// <param name="objUploadRow">Data Row to be modified</param>
        public bool Process(BDCDATAStructure objUploadRow, IDataSourceManager pobjDS, bool pblnTrimData, bool pblnInnerMostLoop, System.Collections.ArrayList mobjArrMappedFields)
        {
            objLog.Debug("Reading if condition");
            // The row is flagged as an index-field condition whatever IfType holds; FindAll is
            // added only when set.
            objUploadRow.IfOnIndexField = "X";
            if (_findAll)
            {
                objUploadRow.IfFindAll = "X";
            }
            objUploadRow.LhsOperand = _lhsOperand;
            objUploadRow.IfOperator = _ifOperator;
            // Blank, NotBlank and ContainsSpace take no right operand, so IfRhsOperand1 is left as
            // it was on the row. In field-compare mode the operand is a field name, and its
            // current value is read from the data source.
            if(_ifOperator != Operators.Blank && _ifOperator != Operators.NotBlank && _ifOperator != Operators.ContainsSpace)
                objUploadRow.IfRhsOperand1 = _isFieldCompare ? pobjDS.Read(_rhsOperand, this, pblnInnerMostLoop) : _rhsOperand;
            // The second operand is cleared first and filled only for the range operators, so
            // values from a previous condition never remain on the row.
            objUploadRow.IfRhsOperand2 = string.Empty;
            if (_ifOperator == Operators.Between || _ifOperator == Operators.FromTo)
                objUploadRow.IfRhsOperand2 = _isFieldCompare ? pobjDS.Read(_rhsOperand2) : _rhsOperand2;
            return true;
        }

        /// <summary>
        /// Modifies Row to have command Data
        /// This is overridden method for VerifyText
        /// </summary>
        public bool Process(BDCDATAStructure objUploadRow, BDCDATAStructure pobjDownloadRow, IDataSourceManager pobjDS, bool pblnTrimData, bool pblnInnerMostLoop, System.Collections.ArrayList mobjArrMappedFields)
        {
            objLog.Debug("Reading if condition");

            // The left operand may hold several "|" parts; only the first is used. Its first
            // character is dropped after trimming, so "*ABC | DEF" becomes "ABC".
            String[] strArr = LhsOperand.Split(new char[]{'|'});
            strArr[0] = strArr[0].Trim().Substring(1).Trim();

            objUploadRow.VerifyText = "X";
            // The right operand joined with the current row number tags both rows with the same
            // PROGRAM value, for example "CHK" at row 7 gives "CHK.7". This lets the upload row
            // and the download row be matched to each other.
            objUploadRow.PROGRAM = _rhsOperand + "." + pobjDS.GetCurrentRowNumber();
            objUploadRow.DYNBEGIN = "AsCommentInExcelColumn";
            objUploadRow.IfOperator = _ifOperator;
            objUploadRow.LhsOperand = strArr[0]; 
            
            // The download row gets the same VerifyText flag, PROGRAM and DYNBEGIN values, but no
            // operator or operands.
            pobjDownloadRow.VerifyText = "X";
            pobjDownloadRow.PROGRAM = objUploadRow.PROGRAM; 
            pobjDownloadRow.DYNBEGIN = "AsCommentInExcelColumn";
            
            // The right operands are filled by the same rules as in the other Process overload.
            if (_ifOperator != Operators.Blank && _ifOperator != Operators.NotBlank && _ifOperator != Operators.ContainsSpace)
                objUploadRow.IfRhsOperand1 = _isFieldCompare ? pobjDS.Read(_rhsOperand, this, pblnInnerMostLoop) : _rhsOperand;
            objUploadRow.IfRhsOperand2 = string.Empty;
            if (_ifOperator == Operators.Between || _ifOperator == Operators.FromTo)
                objUploadRow.IfRhsOperand2 = _isFieldCompare ? pobjDS.Read(_rhsOperand2) : _rhsOperand2;
            return true;
        }
        /// <summary>
        /// The ICloneable form returns the typed copy from Clone below.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Returns Copy of this object
        /// </summary>
        /// <returns>Copy of this IF object</returns>
        public IfCmd Clone()
        {
            // MemberwiseClone gives a shallow copy. The fields declared here are strings, bools
            // and an enum, so the copy shares no mutable state through them.
            IfCmd dup = this.MemberwiseClone() as IfCmd;
            return dup;
        }

        /// <summary>
        /// Sets cell properties for a row used to display current command
        /// </summary>
        /// <param name="pintDataSourceType">DataSource Type</param>
        /// <param name="pshtRunMode">Run mode - Normal, Single or Continuous</param>
        /// <returns>DataGridView Row</returns>
        public override DataGridViewRow GetMapperRow(Int32 pshtCntDoWhile, Int32 pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Setting Mapper row properties and returns mapper row");
            
            DataGridViewRow objRow = new DataGridViewRow();
            // The row created on the previous line is replaced by the base class's prepared
            // mapping row, so that row is not the one returned.
            objRow = GetOneMappingRow(pintDataSourceType, pshtRunMode);
            // The command object itself is stored in the grid row, so edits routed through
            // WriteMapperRow change this instance.
            objRow.Cells[(int)MapperColName.ShtCmd].Value = this;
            objRow.Cells[(int)MapperColName.RowType].Value = RowType;
            objRow.Cells[(int)MapperColName.Enable].Value = Enable;
            // The Screen_Expert column shows "IF", indented to this command's nesting level
            // through the TextAndImageCell.
            objRow.Cells[(int)MapperColName.Screen_Expert].Value = "IF";
            objRow.Cells[(int)MapperColName.FldName].Value = string.Empty;
            objRow.Cells[(int)MapperColName.Notes].Value = FreeText;
            ((TextAndImageCell)objRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            objRow.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty;
            objRow.Cells[(int)MapperColName.MappedToValue_txt].ReadOnly = true;
            // The base helper applies its read-only rules first; Enable is then locked on this row
            // regardless of those rules.
            SetReadOnlyCellsInMapperRow(objRow);

            objRow.Cells[(int)MapperColName.Enable].ReadOnly = true;
            objLog.Debug("Returns mapper row : Success");
            
            return objRow;
        }

        /// <summary>
        /// Increment or decrement Indent level 
        /// </summary>
        public override void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {
            objLog.Debug("Setting Indent level");
            // The indent changes by exactly one level per call, and the new level is mirrored into
            // the Screen_Expert cell so that the grid stays in step with the command.
            if (blnIncIndentLevel)
                IndentLevel++;
            else
                IndentLevel--;

            ((TextAndImageCell)(pobjRow.Cells[(int)MapperColName.Screen_Expert])).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent level : Success");
        }


        /// <summary>
        /// Sets cell properties for a row used to display current command
        /// </summary>
        ///<param name="pColName">ColIndex (With in DataGridViewRow mentioned explicitly)</param>
        ///<param name="pFormattedValue">New value of the cell</param>
        // Update Mapper row to either enable/disable or set freetext
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            // Only the Enable and Notes columns are written back to the command; edits to any
            // other column are ignored here.
            switch (pColName)
            {
                case (int)MapperColName.Enable:
                    Enable = (bool)pFormattedValue;
                    break;
                case (int)MapperColName.Notes:
                    // Note text is stored trimmed; ToString does not emit it.
                    FreeText = pFormattedValue.ToString().Trim();
                    break;
            }
        }

        /// <summary>
        /// Sets cell properties for a row used to display current command
        /// </summary>
        ///<param name="pobjRow">Contains ScreenField in specified Index</param>
        ///<param name="pstrScreenExpertText">Contains Screen Expert formatted text which user sees</param>
        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
            // Acts as a toggle: an empty cell text turns into "IF", and any other text clears the
            // cell.
            if (pstrScreenExpertText.Length == 0)
                pstrScreenExpertText = "IF";
            else
                pstrScreenExpertText = String.Empty;

            pobjRow.Cells[(int)MapperColName.Screen_Expert].Value = pstrScreenExpertText;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// This function is to process download data for all data sources except SAP traditional
        /// </summary>
        /// <param name="pblnTrimData">False for SAP traditional</param>
        /// <returns>Result of the condition</returns>
        internal bool Process(ref IDataSourceManager pobjDS, bool pblnTrimData, bool pblnInnerMostLoop, System.Collections.ArrayList pobjArrMappedFields, ReadIfonSAP pobjReadIfonSAP)
        {
            objLog.Debug("Evaluating If Condition");

            bool blnCompareResult = false;
            
            // The first-row kinds ask the data source directly and skip ProcessIf, so IsElse does
            // not invert their result.
            if (IfType == EnuIfType.FirstTransaction)
            {
                blnCompareResult = pobjDS.IsFirstTransaction();
            }
            else if (IfType == EnuIfType.NotFirstTransaction)
            {
                blnCompareResult = !pobjDS.IsFirstTransaction();
            }
            else
            {
                string tmpLhsOperand = string.Empty;
                string tmpRhsOperand = string.Empty;
                string tmpRhsOperand2 = string.Empty;

                objLog.Debug("Reading if condition");
                if (_ifType == EnuIfType.IfOnSAPField)
                {
                    // For SAP-field conditions the left value is read from SAP, with this
                    // command's text passed along as the condition.
                    tmpLhsOperand = pobjReadIfonSAP.ReadFromSAP(_lhsOperand, ToString(), pobjArrMappedFields);
                }
                else
                {
                    // Every other kind reads the left operand as a field of the current
                    // data-source row.
                    tmpLhsOperand = pobjDS.Read(_lhsOperand, this, pblnInnerMostLoop);
                }

                //Check result:
                objLog.Debug("Evaluating operator in If condition");
                // The right operands are passed in empty; ProcessIf reads or copies them itself
                // from the stored fields.
                return (ProcessIf(tmpLhsOperand, tmpRhsOperand, tmpRhsOperand2, pobjDS, pblnTrimData, pblnInnerMostLoop));
            }
            return blnCompareResult;
        }

        internal bool ProcessIf(String tmpLhsOperand, String tmpRhsOperand, String tmpRhsOperand2, IDataSourceManager pobjDS, bool pblnTrimData, bool pblnInnerMostLoop)
        {
            bool blnCompareResult = false;
            decimal decDecItemValue;
            decimal decVarValue;
            decimal decVarValue2;

            // For the operand-free operators the right operand stays as passed in, which is empty
            // when called from Process.
            if (_ifOperator != Operators.Blank && _ifOperator != Operators.NotBlank && _ifOperator != Operators.ContainsSpace)
            {
                tmpRhsOperand = _isFieldCompare ? pobjDS.Read(_rhsOperand, this, pblnInnerMostLoop) : _rhsOperand;
            }

            // Only the left value and the first right value are trimmed; the second right operand
            // of the range operators is used as read.
            if (pblnTrimData)
            {
                tmpLhsOperand = tmpLhsOperand.Trim();
            }
            if (pblnTrimData)
            {
                tmpRhsOperand = tmpRhsOperand.Trim();
            }
            switch (_ifOperator)
            {
                case Operators.EqualTo:
                case Operators.NotEqualTo:
                    // Equality first tries a case-insensitive text match, then a numeric match, so
                    // "1.0" equals "1". The numeric fallback applies only when both parsed values
                    // are nonzero, so "0" and "0.00" count as equal only if their text matches.
                    // NotEqualTo simply negates the equality result.
                    blnCompareResult = tmpLhsOperand.Equals(tmpRhsOperand, StringComparison.OrdinalIgnoreCase);
                    if (!blnCompareResult)
                    {
                        Decimal.TryParse(tmpLhsOperand, out decDecItemValue);
                        Decimal.TryParse(tmpRhsOperand, out decVarValue);
                        if (decDecItemValue != 0 && decVarValue != 0)
                        {
                            blnCompareResult = decDecItemValue == decVarValue;
                        }
                    }
                    if (_ifOperator == Operators.NotEqualTo)
                    {
                        blnCompareResult = !blnCompareResult;
                    }
                    break;

                case Operators.GreaterThan:
                case Operators.GreaterThanEqualTo:
                case Operators.LessThan:
                case Operators.LessThanEqualTo:
                case Operators.Between:
                case Operators.FromTo:
                    try
                    {
                        bool tmpFlag = false;
                        // Both operands must parse as decimals for a numeric comparison. If either
                        // fails, the comparison falls back to case-insensitive ordinal text order:
                        // "10" > "9" is true numerically, but "10A" > "9" is false because "1"
                        // sorts before "9".
                        tmpFlag = decimal.TryParse(tmpLhsOperand, out decDecItemValue);
                        tmpFlag &= decimal.TryParse(tmpRhsOperand, out decVarValue);

                        if (tmpFlag)
                        {
                            switch (_ifOperator)
                            {
                                case Operators.GreaterThan:
                                    blnCompareResult = decDecItemValue > decVarValue;
                                    break;
                                case Operators.GreaterThanEqualTo:
                                    blnCompareResult = decDecItemValue >= decVarValue;
                                    break;
                                case Operators.LessThan:
                                    blnCompareResult = decDecItemValue < decVarValue;
                                    break;
                                case Operators.LessThanEqualTo:
                                    blnCompareResult = decDecItemValue <= decVarValue;
                                    break;
                                case Operators.Between:
                                    // The second bound is read here, only when needed. XmlForms
                                    // sources get the read overload that also takes this command
                                    // and the innermost-loop flag, while other sources get the
                                    // name-only overload.
                                    tmpRhsOperand2 = pobjDS is XmlForms ?
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2, this, pblnInnerMostLoop) : _rhsOperand2)
                                                    :
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2) : _rhsOperand2);
                                    // When the second bound does not parse as a decimal,
                                    // Decimal.Parse throws; the catch below logs a warning and the
                                    // result stays false.
                                    decVarValue2 = Decimal.Parse(tmpRhsOperand2);
                                    // Between excludes both bounds, so 5 is not between 5 and 9.
                                    // FromTo below includes them.
                                    blnCompareResult = decDecItemValue > decVarValue && decDecItemValue < decVarValue2;
                                    break;
                                case Operators.FromTo:
                                    tmpRhsOperand2 = pobjDS is XmlForms ?
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2, this, pblnInnerMostLoop) : _rhsOperand2)
                                                    :
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2) : _rhsOperand2);
                                    decVarValue2 = Decimal.Parse(tmpRhsOperand2);
                                    blnCompareResult = decDecItemValue >= decVarValue && decDecItemValue <= decVarValue2;
                                    break;
                            }
                        }
                        else
                        {
                            switch (_ifOperator)
                            {
                                case Operators.GreaterThan:
                                    blnCompareResult = String.Compare(tmpLhsOperand, tmpRhsOperand, StringComparison.OrdinalIgnoreCase) > 0;
                                    break;
                                case Operators.GreaterThanEqualTo:
                                    blnCompareResult = String.Compare(tmpLhsOperand, tmpRhsOperand, StringComparison.OrdinalIgnoreCase) >= 0;
                                    break;
                                case Operators.LessThan:
                                    blnCompareResult = String.Compare(tmpLhsOperand, tmpRhsOperand, StringComparison.OrdinalIgnoreCase) < 0;
                                    break;
                                case Operators.LessThanEqualTo:
                                    blnCompareResult = String.Compare(tmpLhsOperand, tmpRhsOperand, StringComparison.OrdinalIgnoreCase) <= 0;
                                    break;
                                case Operators.Between:
                                    tmpRhsOperand2 = pobjDS is XmlForms ?
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2, this, pblnInnerMostLoop) : _rhsOperand2)
                                                    :
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2) : _rhsOperand2);
                                    // In text mode Between needs the left value to sort strictly
                                    // after the first bound and strictly before the second, for
                                    // example "B" lies between "A" and "C".
                                    blnCompareResult = String.Compare(tmpLhsOperand, tmpRhsOperand, StringComparison.OrdinalIgnoreCase) > 0
                                                         && String.Compare(tmpRhsOperand2, tmpLhsOperand, StringComparison.OrdinalIgnoreCase) > 0;
                                    break;
                                case Operators.FromTo:
                                    tmpRhsOperand2 = pobjDS is XmlForms ?
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2, this, pblnInnerMostLoop) : _rhsOperand2)
                                                    :
                                                    (_isFieldCompare ? pobjDS.Read(_rhsOperand2) : _rhsOperand2);
                                    blnCompareResult = String.Compare(tmpLhsOperand, tmpRhsOperand, StringComparison.OrdinalIgnoreCase) >= 0
                                                        && String.Compare(tmpRhsOperand2, tmpLhsOperand, StringComparison.OrdinalIgnoreCase) >= 0;
                                    break;
                            }
                        }
                    }
                    catch
                    {
                        // Any exception in the ordering comparisons is logged as a warning and the
                        // condition evaluates to false, before IsElse is applied.
                        objLog.Warn("Exception found while manuplating operators and operands");
                    }
                    break;

                case Operators.Blank:
                    // Blank is true only for an empty left value, which after trimming includes
                    // one made only of spaces.
                    blnCompareResult = tmpLhsOperand.Length == 0 ? true : false;
                    break;
                case Operators.NotBlank:
                    blnCompareResult = tmpLhsOperand.Length > 0 ? true : false;
                    break;
                case Operators.StartsWith:
                    // An empty right operand makes StartsWith and Contains true for any left
                    // value.
                    blnCompareResult = tmpLhsOperand.StartsWith(tmpRhsOperand, StringComparison.OrdinalIgnoreCase);
                    break;
                case Operators.Contains:
                    blnCompareResult = tmpLhsOperand.IndexOf(tmpRhsOperand, StringComparison.OrdinalIgnoreCase) >= 0 ? true : false;
                    break;
                case Operators.ContainsSpace:
                    // The test looks only for a plain space character; tabs and other whitespace
                    // do not count.
                    blnCompareResult = tmpLhsOperand.Contains(" ");
                    break;
                case Operators.EndsWith:
                    // The length check makes an empty left value fail EndsWith, even against an
                    // empty right operand.
                    blnCompareResult = tmpLhsOperand.EndsWith(tmpRhsOperand, StringComparison.OrdinalIgnoreCase) && tmpLhsOperand.Length > 0 ? true : false;
                    break;
                default:
                    // An operator that matches none of the tokens makes the condition false.
                    blnCompareResult = false;
                    break;
            }
            // The else flag inverts the final result of every comparison made in this method.
            if (_isElse)
                return !blnCompareResult;

            return blnCompareResult;
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Enable or disable the command
        /// </summary>
        /// <param name="pblnValue">True or False</param>
        protected override void EnableCmd(bool pblnValue)
        {
            // Routes the base class's enable request into the Enable property.
            this.Enable = pblnValue;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Validates the syntax of if row
        /// </summary>
        /// <param name="pstrCon">String having data to parse</param>
        /// <returns>returns true or false based on condition</returns>
        private Boolean CheckConditionSyntax(String pstrCon)
        {
            objLog.Debug("Checking Condition syntax, if OK returns true");
            Int16 intPos = -1;
            // The note part after "+CN" is removed before the syntax is checked.
            intPos = (Int16)(pstrCon.IndexOf("+CN", StringComparison.OrdinalIgnoreCase));
            if (intPos >= 0)
            {
                pstrCon = pstrCon.Substring(0, intPos);
            }
            // An empty condition text is rejected.
            if (pstrCon.Length == 0)
            {
                if ((pstrCon.IndexOf("!") == -1) || ((pstrCon.IndexOf("#") == -1)))
                {
                    return false;
                }
            }
            else
            {
                Int32 intIfPos = 0;
                // A "!" anywhere takes priority over "#". If neither is present, the search for
                // "#" returns -1, so the whole text is treated as the condition, in field-compare
                // mode.
                if (pstrCon.IndexOf("!") > -1)
                {
                    intIfPos = pstrCon.IndexOf("!");
                    _isFieldCompare = false;
                }
                else
                {
                    intIfPos = pstrCon.IndexOf("#");
                    _isFieldCompare = true;
                }

                // Only the text after the marker goes on to ExtractCondition, for example
                // "+IF#+*MATNR{BETWEEN}F1@F2" passes on "+*MATNR{BETWEEN}F1@F2".
                String strConSyntaxCheck = pstrCon.Substring(intIfPos + 1);
                objLog.Debug("Checking Condition syntax : Success");
                return (ExtractCondition(strConSyntaxCheck));
            }
            return false;

        }

        private Boolean ExtractCondition(String pstrCondition)
        {
            objLog.Debug("Getting out if condition, returns true if OK");
            String strOperator = String.Empty;
            String strLhsOperand = String.Empty;
            String strRhsOperand = String.Empty;
            Boolean blnRetVal = false;
            // The whole condition is trimmed before the FIRST ROW tests, so surrounding spaces do
            // not prevent a match.
            pstrCondition = pstrCondition.Trim();
            if (pstrCondition.Equals("FIRST ROW", StringComparison.InvariantCultureIgnoreCase))
            {
                IfType = EnuIfType.FirstTransaction;
                blnRetVal = true;
            }
            else if (pstrCondition.Equals("NOT FIRST ROW", StringComparison.InvariantCultureIgnoreCase))
            {
                IfType = EnuIfType.NotFirstTransaction;
                blnRetVal = true;
            }
            else
            {
                // The kind is reset to IfRow before prefixes are checked, so re-parsing a row does
                // not keep the kind from an earlier parse. Each prefix character is removed before
                // the operator is searched for.
                this.IfType = EnuIfType.IfRow;
                if (pstrCondition.StartsWith("?"))
                {
                    this.IfType = EnuIfType.IfOnSAPField;
                    pstrCondition = pstrCondition.Substring(1);
                }
                else if (pstrCondition.StartsWith("+"))
                {
                    this.IfType = EnuIfType.IfOnIndexField;
                    pstrCondition = pstrCondition.Substring(1);
                    // "*" counts only directly after "+". The "+*MATNR{BETWEEN}F1@F2" example
                    // leaves "MATNR{BETWEEN}F1@F2" with FindAll set.
                    if (pstrCondition.StartsWith("*"))
                    {
                        _findAll = true;
                        pstrCondition = pstrCondition.Substring(1);
                    }
                }
                else if (pstrCondition.StartsWith("&"))
                {
                    this.IfType = EnuIfType.VerifyText;
                    pstrCondition = pstrCondition.Substring(1);
                }

                String tmpStrComparisionOption = string.Empty;
                if (pstrCondition.Length > 0)
                {
                    objLog.Debug("Extracting Operator");
                    tmpStrComparisionOption = string.Empty;
                    // The search order matters: "<>", ">=" and "<=" are tried before "=", ">" and
                    // "<", so "QTY>=5" is split at ">=" rather than at "=". The symbol operators
                    // are also tried before every braced operator.
                    if (pstrCondition.IndexOf("<>") != -1)
                    {
                        strOperator = "<>";
                    }
                    else if (pstrCondition.IndexOf(">=") != -1)
                    {
                        strOperator = ">=";
                    }
                    else if (pstrCondition.IndexOf("<=") != -1)
                    {
                        strOperator = "<=";
                    }
                    else if (pstrCondition.IndexOf("=") != -1)
                    {
                        strOperator = "=";
                    }
                    else if (pstrCondition.IndexOf(">") != -1)
                    {
                        strOperator = ">";
                    }
                    else if (pstrCondition.IndexOf("<") != -1)
                    {
                        strOperator = "<";
                    }
                    else if (pstrCondition.IndexOf("{STARTS_WITH}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{STARTS_WITH}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{ENDS_WITH}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{ENDS_WITH}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{CONTAINS}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{CONTAINS}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{CONTAINS_SPACE}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{CONTAINS_SPACE}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{BLANK}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{BLANK}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{NOT_BLANK}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{NOT_BLANK}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{BETWEEN}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{BETWEEN}";
                        tmpStrComparisionOption = strOperator;
                    }
                    else if (pstrCondition.IndexOf("{FROM_TO}", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        strOperator = "{FROM_TO}";
                        tmpStrComparisionOption = strOperator;
                    }

                    if (strOperator.Length > 0)
                    {
                        if (tmpStrComparisionOption.Length > 0)
                        {
                            // Braced operators split at the first "{" and the first "}", so the
                            // left operand must not contain braces: "MATNR{BETWEEN}F1@F2" gives
                            // left "MATNR" and right "F1@F2".
                            strLhsOperand = pstrCondition.Substring(0, pstrCondition.IndexOf("{"));
                            strRhsOperand = pstrCondition.Substring(pstrCondition.IndexOf("}") + 1);
                            strOperator = tmpStrComparisionOption;
                        }
                        else
                        {
                            // Symbol operators split at their first occurrence: "QTY>=5" gives
                            // left "QTY" and right "5".
                            strLhsOperand = pstrCondition.Substring(0, pstrCondition.IndexOf(strOperator));
                            strRhsOperand = pstrCondition.Substring(pstrCondition.IndexOf(strOperator) + strOperator.Length);
                        }
                    }
                    // A right operand made only of spaces is rejected, except for the three
                    // operators that take no right operand. An empty right operand is accepted.
                    if (strRhsOperand.Trim().Length > 0 || strRhsOperand.Length == 0 || strOperator == "{BLANK}" || strOperator == "{NOT_BLANK}" || strOperator == "{CONTAINS_SPACE}")
                    {
                        _lhsOperand = strLhsOperand;
                        // Only the operator and the right operands are upper-cased; the left
                        // operand keeps its case because it names a field.
                        _ifOperator = strOperator.ToUpperInvariant();
                        if (_ifOperator == Operators.Between || _ifOperator == Operators.FromTo)
                        {
                            // Range operands are split at the first "@": "F1@F2" becomes "F1" and
                            // "F2".
                            strRhsOperand = strRhsOperand.ToUpperInvariant();
                            _rhsOperand = strRhsOperand.Substring(0, strRhsOperand.IndexOf('@'));
                            _rhsOperand2 = strRhsOperand.Substring(strRhsOperand.IndexOf('@') + 1);
                        }
                        else
                        {
                            _rhsOperand = strRhsOperand.ToUpperInvariant();
                        }
                        blnRetVal = true;
                    }
                }
            }
            objLog.Debug("Extracting Condition : Success");
            // The result is false when no operator is found, which leaves the fields from any
            // earlier parse unchanged; Parse then records the syntax error.
            return blnRetVal;
        }

        #endregion

    }
}
