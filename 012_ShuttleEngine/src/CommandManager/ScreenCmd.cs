/*
 * Holds one screen row of a transaction script. Parse reads tab-separated tokens (+SP or #SP, +SN,
 * -SP and quote-prefixed comments) into the screen name, number, description, free text and
 * comments, and ToString writes the same fields back as newline-delimited command lines. Process
 * copies name and number into BDCDATA rows that mark the start of a screen, and GetMapperRow and
 * WriteMapperRow show the fields in a 13-cell styled grid row and write edits back. Most setters
 * and the two-argument and three-argument constructors raise the shared static
 * TxScript.DataChanged and MapperDataChanged flags.
 */
using log4net;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SAP = DalbeTia.Proxies.SAPContext;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// RowType is fixed to SCREEN_ROW by every constructor and by Parse, while Enable separates
    /// active rows from rows commented out with a leading percent sign.
    /// </summary>
    [Serializable]
    public sealed class ScreenCmd : ShuttleCommand, ICloneable
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Parse sets this from #SP versus +SP, and ToString writes it back as the matching code.
        /// </summary>
        private bool _skipScreen = false;
        /// <summary>
        /// These start as empty strings, so a default-constructed instance passes the Length checks
        /// in ToString without a null string field.
        /// </summary>
        private string  _screenName = string.Empty,
                        _screenNumber = string.Empty,
                        _description = string.Empty,
                        _comment1 = string.Empty,
                        _comment2 = string.Empty; 


        #region Constructors

        /// <summary>
        /// Raises no change flags, unlike the other constructors, so it can be followed by Parse.
        /// </summary>
        public ScreenCmd()
        {
            objLog.Debug("Default constructor called");
            this.RowType = EnuRowType.SCREEN_ROW;
        }

        /// <summary>
        /// Assigns the fields directly, so no missing-name or missing-number text is recorded even
        /// for empty arguments; both change flags are raised unconditionally.
        /// </summary>
        public ScreenCmd(string pScreenName, string pScreenNumber)
        {
            objLog.Debug("Overloaded constructor called");
            this.RowType = EnuRowType.SCREEN_ROW;
            _screenName = pScreenName;
            _screenNumber = pScreenNumber;
            ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
            ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
        }


        /// <summary>
        /// Goes through the ScreenName and ScreenNumber setters, so their empty-value checks run
        /// here.
        /// </summary>
        public ScreenCmd(string pstrScreenName, string pstrScreenNumber, string pstrDescription)
        {
            objLog.Debug("Overloaded constructor called");
            this.RowType = EnuRowType.SCREEN_ROW;
            this.ScreenName = pstrScreenName;
            this.ScreenNumber = pstrScreenNumber;
            _description = pstrDescription;
            ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
            ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Change flags are raised only when the value differs, but the error text is cleared and
        /// re-checked on every set. An empty name stores the missing-name message in
        /// ErrorneousText[0], and a null value would throw at the Length check.
        /// </summary>
        public string ScreenName
        {
            get { return _screenName; }
            set
            {
                if (value != _screenName)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _screenName = value;

                ClearErrorneousText();
                if (_screenName.Length == 0)
                    this.ErrorneousText[0] = ShuttleEngine.Resource.ShuttleResource.IDS_SyntaxError_ScreenNameMissing;
            }
        }

        /// <summary>
        /// Same pattern as ScreenName: flags only on a real change, error text re-checked on every
        /// set, missing-number message for an empty value.
        /// </summary>
        public string ScreenNumber
        {
            get { return _screenNumber; }
            set
            {
                if (value != _screenNumber)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _screenNumber = value;

                ClearErrorneousText();
                if (_screenNumber.Length == 0)
                    this.ErrorneousText[0] = ShuttleEngine.Resource.ShuttleResource.IDS_SyntaxError_ScreenNoMissing;
            }
        }

        /// <summary>
        /// Not validated, and an empty description is allowed; ToString drops the -SP line only
        /// when the description and FreeText are both empty.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (value != _description)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _description = value;
            }
}

        /// <summary>
        /// This is used to skip the screen from processing, in case no actions to be carried out in this screen.
        /// </summary> 
        public bool SkipScreen
        {
            get { return _skipScreen; }
            set
            {
                // Parse assigns _skipScreen directly, so reading a script does not pass through
                // this change check.
                if (value != _skipScreen)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _skipScreen = value;
            }
        }

        /// <summary>
        /// Parse stores the first quote-prefixed token here, and ToString writes it on its own line
        /// right after the +SP line.
        /// </summary>
        public string Comment1
        {
            get { return _comment1; }
            set
            {
                if (value != _comment1)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _comment1 = value;
            }
        }


        /// <summary>
        /// Parse stores every later quote-prefixed token here, so only the last one is kept;
        /// ToString writes it after the +SN line.
        /// </summary>
        public string Comment2
        {
            get { return _comment2; }
            set
            {
                if (value != _comment2)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _comment2 = value;
            }


        }

        #endregion

        #region Object - Methods

        /// <summary>
        /// Returns the same value for every instance, so hash-based collections must rely on Equals
        /// to tell screens apart.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
        #endregion

        #region ShuttleCommand - Members

        /// <summary>
        /// Each tab-separated token starts with a three-character code and carries its value after
        /// it; tokens with codes not listed below are ignored.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing Screen Command: " + pstrCmd);
            Boolean blnCommentRow = false;
            short shtCntStartPnt;
            short shtCommentRow = 0;
            string strXXCM = string.Empty;
            string[] aptrCmdKeywords = pstrCmd.Split('\t');
            string strKeyword = string.Empty;

            // A leading percent sign on the first token marks the whole row as commented out.
            blnCommentRow = aptrCmdKeywords[0].StartsWith("%");
            // Values start after the code, and on a commented row also after the percent sign; for
            // example "%+SPZPROG" yields the value "ZPROG" from index 4.
            shtCntStartPnt = Convert.ToInt16(blnCommentRow ? 4 : 3);
            Enable = !blnCommentRow;

            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            this.RowType = EnuRowType.SCREEN_ROW;

            objLog.Debug("Reading splited array and filling  data in screen class properties");
            // extract words
            for (short ptrCnt = 0; ptrCnt < aptrCmdKeywords.Length; ptrCnt++)
            {
                strKeyword = aptrCmdKeywords[ptrCnt].Trim();
                if (strKeyword.Length == 0) continue;

                // Takes the code at offset 1 on commented rows and 0 otherwise; a trimmed token
                // shorter than the offset plus three characters makes Substring throw
                // ArgumentOutOfRangeException.
                strXXCM = (strKeyword.Substring((blnCommentRow ? 1 : 0), 3)).ToUpperInvariant();
                // A code starting with a quote marks a comment; the whole trimmed token, quote
                // included, is kept.
                if (strXXCM[0] == '\'')
                {
                    if (shtCommentRow == 0)
                    {
                        _comment1 = strKeyword;
                        shtCommentRow = 1;
                    }
                    else
                        _comment2 = strKeyword;
                }
                else
                {
                    switch (strXXCM)
                    {
                        case "+SP": // Define new screen by screen name
                            // Goes through the setter, so the empty-name check runs and the change
                            // flags may be raised while parsing.
                            ScreenName = (strKeyword.Substring(shtCntStartPnt)).Trim();
                            _skipScreen = false;
                            break;
                        case "#SP": // Define new screen by screen name, and skip this screen in processing
                            ScreenName = (strKeyword.Substring(shtCntStartPnt)).Trim();
                            _skipScreen = true;
                            break;
                        // For "-SPOrder entry&FTnote" the text is "Order entry&FTnote", "&FT" is
                        // found at index 11, FreeText becomes "note" and the description becomes
                        // "Order entry".
                        case "-SP": // End definition of screen
                            short shtPntFreeText = -1;
                            _description = (strKeyword.Substring(shtCntStartPnt)).Trim();
                            // The marker is matched case-insensitively, so "&ft" also splits off
                            // free text.
                            shtPntFreeText = (short)_description.IndexOf("&FT", StringComparison.OrdinalIgnoreCase);
                            // Reset first, so a -SP token without a marker clears free text left
                            // from an earlier parse.
                            FreeText = string.Empty;
                            if (shtPntFreeText < 0) break;

                            FreeText = _description.Substring(shtPntFreeText + 3);

                            // Negative indexes already left the switch above, so this branch
                            // covers a marker at index 0, where the whole text is free text and
                            // the description is empty.
                            if (shtPntFreeText <= 0)
                            {
                                _description = string.Empty;
                                break;
                            }

                            _description = _description.Substring(0, shtPntFreeText);
                            break;
                        case "+SN": // screen number
                            // Goes through the setter, so an empty value records the
                            // missing-number message.
                            ScreenNumber = (strKeyword.Substring(shtCntStartPnt)).Trim();
                            break;
                        default:
                            break;
                    }
                }
            }
            objLog.Debug("Parsing screen command: suceess");
        }


        /// <summary>
        /// generate Transaction Script command text for data (delimited by newline)
        /// </summary>
        public override string ToString()
        {
            // Lines are written in a fixed order: +SP or #SP, Comment1, +SN, Comment2, then -SP.
            // For example name "ZPROG", number "0100", description "Header" and free text "x" on
            // an enabled row give "+SPZPROG", "+SN0100" and "-SPHeader&FTx".
            objLog.Debug("Getting Command string - screen commands");
            string strCmd;
            // Commented rows get a percent sign on each command line, but comment lines are
            // written exactly as stored.
            string strCommentChar = (Enable ? string.Empty : "%");
            // Reverses the split done in Parse by putting FreeText back behind the "&FT" marker.
            string strScreenDescription = _description + (FreeText.Length > 0 ? "&FT" + FreeText : string.Empty);

            strCmd = strCommentChar + (_skipScreen ? "#SP" : "+SP") + _screenName;

            strCmd += _comment1.Length > 0
                ? Environment.NewLine + _comment1
                : string.Empty;

            strCmd +=  Environment.NewLine + strCommentChar + "+SN" + _screenNumber;

            strCmd += _comment2.Length > 0
                ? Environment.NewLine + _comment2
                : string.Empty;

            // Omitted when both parts are empty, so parsing this text back leaves the description
            // and FreeText as they were before the parse.
            strCmd += strScreenDescription.Length > 0
                ? Environment.NewLine + strCommentChar + "-SP" + strScreenDescription
                : string.Empty;

            return strCmd;

        }


        /// <summary>
        /// A DYNBEGIN of "X" marks a BDCDATA row as the start of a new screen given by PROGRAM and
        /// DYNPRO. FNAM stays empty because a screen row names no field, and SkipScreen is not
        /// consulted here.
        /// </summary>
        public void Process(ref SAP.BDCDATAStructure pobjUploadRow, ref SAP.BDCDATAStructure pobjDownloadRow, bool pblnReadFromSap)
        {
            // Initialize Screen Row
            pobjUploadRow.PROGRAM = this._screenName;
            pobjUploadRow.DYNPRO = this._screenNumber;
            pobjUploadRow.DYNBEGIN = "X";
            pobjUploadRow.FNAM = string.Empty;

            // When nothing is read from SAP, the download row is replaced with null, so the caller
            // gets no download row for this screen.
            if (pblnReadFromSap)
            {
                pobjDownloadRow.PROGRAM = this._screenName;
                pobjDownloadRow.DYNPRO = this._screenNumber;
                pobjDownloadRow.DYNBEGIN = "X";
                pobjDownloadRow.FNAM = string.Empty;
            }
            else
                pobjDownloadRow = null;
        }


        #endregion

        #region Clonable Imlementation
        object ICloneable.Clone()
        {
            return (Clone());
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; the fields declared here are strings and a bool,
        /// so nothing mutable from this class is shared. Cloning raises no change flags.
        /// </summary>
        public ScreenCmd Clone()
        {
            ScreenCmd newCmd = this.MemberwiseClone() as ScreenCmd;

            return newCmd;
        }
        #endregion

        #region Mapping

        /// <summary>
        /// Builds the styled row with ReadScreenRow and fills it using the column indexes that
        /// WriteMapperRow and SetReadOnlyCellsInMapperRow expect.
        /// </summary>
        public override DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Returns one mapper row, displaying screen name and number");
            DataGridViewRow mapperRow = new DataGridViewRow();
            mapperRow = ReadScreenRow();

            // Cell 12 holds a reference to this command, so the grid row carries its source
            // object.
            mapperRow.Cells[12].Value = this;
            mapperRow.Cells[10].Value = this.RowType;
            mapperRow.Cells[1].Value = this.Enable;
            // Cells 2 and 3 both show "name-number", the format WriteMapperRow splits again at the
            // first hyphen.
            mapperRow.Cells[2].Value = this._screenName + "-" + this._screenNumber;
            mapperRow.Cells[3].Value = this._screenName + "-" + this._screenNumber;
            mapperRow.Cells[5].Value = string.Empty;
            mapperRow.Cells[4].Value = this._description;
            mapperRow.Cells[9].Value = this.FreeText;
            mapperRow.Cells[6].Value = string.Empty;

            SetReadOnlyCellsInMapperRow(mapperRow);
            objLog.Debug("Returns mapper row : Success");
            return mapperRow;
        }

        /// <summary>
        /// Writes to the fields directly, so edits from the grid skip the setter checks and raise
        /// no change flags. Column numbers other than the ones listed are ignored.
        /// </summary>
        public override void WriteMapperRow(int pColName, Object pFormattedValue)
        {
            objLog.Debug("Updating screen command, when in mapper screenname and number are changed");
            string strSY_DY_SCREEN_NAME_AND_NUMBER;
            int intIndex;
            switch (pColName)
            {
                case 2:
                case 3:
                    strSY_DY_SCREEN_NAME_AND_NUMBER = pFormattedValue.ToString();
                    // Splits at the first hyphen: "ZPROG - 0100" gives name "ZPROG" and number
                    // "0100", and a name containing a hyphen would be cut at that hyphen.
                    intIndex = strSY_DY_SCREEN_NAME_AND_NUMBER.IndexOf('-');
                    if (intIndex != -1)
                    {
                        this._screenName = strSY_DY_SCREEN_NAME_AND_NUMBER.Substring(0, intIndex).Trim();
                        this._screenNumber = strSY_DY_SCREEN_NAME_AND_NUMBER.Substring(intIndex + 1).Trim();
                    }
                    else
                    {
                        // With no hyphen only the name is replaced, and the screen number keeps
                        // its old value.
                        this._screenName = strSY_DY_SCREEN_NAME_AND_NUMBER.Trim();
                    }
                    break;
                case 4:
                    this._description = pFormattedValue.ToString().Trim();
                    break;
                case 9:
                    this.FreeText = pFormattedValue.ToString().Trim();
                    break;
                case 1:
                    // Direct cast, so the formatted value from the check-box column must be a
                    // bool.
                    this.Enable = (bool)pFormattedValue;
                    break;
            }
            objLog.Debug("Updating screen command, when in mapper screenname and number are changed : Success");
        }



        #endregion

        /// <summary>
        /// The order in which cells are added fixes the indexes 0 to 12 used by GetMapperRow,
        /// WriteMapperRow and SetReadOnlyCellsInMapperRow, so reordering these calls shifts every
        /// column.
        /// </summary>
        public DataGridViewRow ReadScreenRow()
        {
            // Defining style
            objLog.Debug("Initializing Data Grid view row of mapper");
            DataGridViewRow dgvrRec = new DataGridViewRow();
            DataGridViewTextBoxCell dgvtFS_SELECT;
            DataGridViewTextBoxCell dgvtMX_FIELD_NAME;
            DataGridViewTextBoxCell dgvtMX_FIELD_LABEL;
            DataGridViewTextBoxCell dgvtMX_FIELD_DESCRIPTION;
            DataGridViewTextBoxCell dgvtMX_FIELD_TYPE;
            DataGridViewTextBoxCell dgvtMX_FS_DATA;
            DataGridViewTextBoxCell dgvtMX_FIELD_FIXED_VALUE;
            DataGridViewTextBoxCell dgvtMX_FILE_FIELD;
            DataGridViewTextBoxCell dgvtMX_FIELD_FREE_TEXT;
            DataGridViewTextBoxCell dgvtROW_TYPE;
            DataGridViewCheckBoxCell dgvtFIELD_SKIP;
            DataGridViewTextBoxCell dgvtCOMPULSORY;
            DataGridViewTextBoxCell dgvtCMD_REF;

            // One style object is shared by all text cells; cell 11 keeps the default style and
            // the check-box cell gets its own centered style.
            DataGridViewCellStyle dgcs = GetScreenCellStyle();

            dgvtFS_SELECT = new DataGridViewTextBoxCell();
            dgvtFS_SELECT.Style = dgcs;

            dgvtMX_FIELD_NAME = new DataGridViewTextBoxCell();
            dgvtMX_FIELD_NAME.Style = dgcs;

            dgvtMX_FIELD_LABEL = new DataGridViewTextBoxCell();
            dgvtMX_FIELD_LABEL.Style = dgcs;

            dgvtMX_FIELD_DESCRIPTION = new DataGridViewTextBoxCell();
            dgvtMX_FIELD_DESCRIPTION.Style = dgcs;

            dgvtMX_FIELD_TYPE = new DataGridViewTextBoxCell();
            dgvtMX_FIELD_TYPE.Style = dgcs;

            dgvtMX_FS_DATA = new DataGridViewTextBoxCell();
            dgvtMX_FS_DATA.Style = dgcs;

            dgvtMX_FIELD_FIXED_VALUE = new DataGridViewTextBoxCell();
            dgvtMX_FIELD_FIXED_VALUE.Style = dgcs;

            dgvtMX_FILE_FIELD = new DataGridViewTextBoxCell();
            dgvtMX_FILE_FIELD.Style = dgcs;

            dgvtMX_FIELD_FREE_TEXT = new DataGridViewTextBoxCell();
            dgvtMX_FIELD_FREE_TEXT.Style = dgcs;

            dgvtROW_TYPE = new DataGridViewTextBoxCell();
            dgvtROW_TYPE.Style = dgcs;

            dgvtFIELD_SKIP = new DataGridViewCheckBoxCell();
            dgvtFIELD_SKIP.Style = GetScreenCheckBoxCellStyle();

            dgvtCOMPULSORY = new DataGridViewTextBoxCell();

            dgvtCMD_REF = new DataGridViewTextBoxCell();
            dgvtCMD_REF.Style = dgcs;

            // Define Columns
            objLog.Debug("Initializing Data Grid view row of mapper : Success");
            dgvrRec.Cells.Add(dgvtFS_SELECT);    //0
            dgvrRec.Cells.Add(dgvtFIELD_SKIP);   //1
            dgvrRec.Cells.Add(dgvtMX_FIELD_NAME); //2
            dgvrRec.Cells.Add(dgvtMX_FIELD_LABEL); //3
            dgvrRec.Cells.Add(dgvtMX_FIELD_DESCRIPTION); //4
            dgvrRec.Cells.Add(dgvtMX_FIELD_TYPE); //5
            dgvrRec.Cells.Add(dgvtMX_FS_DATA); //6
            dgvrRec.Cells.Add(dgvtMX_FIELD_FIXED_VALUE); //7
            dgvrRec.Cells.Add(dgvtMX_FILE_FIELD); //8
            dgvrRec.Cells.Add(dgvtMX_FIELD_FREE_TEXT); //9
            dgvrRec.Cells.Add(dgvtROW_TYPE); //10
            dgvrRec.Cells.Add(dgvtCOMPULSORY); //11
            dgvrRec.Cells.Add(dgvtCMD_REF); //12
            dgvrRec.Height = 20;
            objLog.Debug("Returning Mapper Row : Success");
            return dgvrRec;
        }
        /// <summary>
        /// This function is to put read only cells in mapper row
        /// </summary>
        protected internal override void SetReadOnlyCellsInMapperRow(DataGridViewRow pobjRow)
        {
            objLog.Debug("Setting cells in mapper row as read only like field name, mappinf type etc");
            
            pobjRow.Cells[0].ReadOnly = true;
            pobjRow.Cells[5].ReadOnly = true;
            pobjRow.Cells[7].ReadOnly = true;
            pobjRow.Cells[8].ReadOnly = true;
            pobjRow.Cells[11].ReadOnly = true;

            pobjRow.Cells[6].ReadOnly = true;
            objLog.Debug("Setting cells in mapper row as read only : Success");
        }

        /// <summary>
        /// Sets Enable, which ToString uses to decide whether command lines get the percent prefix.
        /// </summary>
        protected override void EnableCmd(bool pblnValue)
        {
            this.Enable = pblnValue;
        }

        /// <summary>
        /// Each call creates a new style and a new Font, so rows built separately do not share one
        /// style object.
        /// </summary>
        private DataGridViewCellStyle GetScreenCellStyle()
        {
            objLog.Debug("Setting Data grid view cell style");
            DataGridViewCellStyle dgcs = new DataGridViewCellStyle();
            Font fontArialBold = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);

            dgcs.BackColor = Color.FromArgb(89, 129, 187);
            dgcs.SelectionBackColor = Color.FromArgb(0, 218, 237);
            dgcs.Font = fontArialBold;
            dgcs.ForeColor = Color.FromArgb(240, 240, 240);
            dgcs.SelectionForeColor = Color.FromArgb(0, 0, 0);
            objLog.Debug("Setting Data grid view cell style : Success");
            return dgcs;
        }

        /// <summary>
        /// Same colors and font as the text style, plus center alignment for the check box in cell
        /// 1.
        /// </summary>
        private DataGridViewCellStyle GetScreenCheckBoxCellStyle()
        {
            objLog.Debug("Setting Screen Check box cell style");
            DataGridViewCellStyle dgcs = new DataGridViewCellStyle();
            Font fontArialBold = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);

            dgcs.BackColor = Color.FromArgb(89, 129, 187);
            dgcs.SelectionBackColor = Color.FromArgb(0, 218, 237);
            dgcs.Font = fontArialBold;
            dgcs.ForeColor = Color.FromArgb(240, 240, 240);
            dgcs.SelectionForeColor = Color.FromArgb(0, 0, 0);
            dgcs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            objLog.Debug("Setting Screen Check box cell style : Success");
            return dgcs;
        }
    }
}
