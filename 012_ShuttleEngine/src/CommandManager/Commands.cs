/*
 * Defines the command classes for individual script rows. Each one turns a single script text line
 * into an object through Parse, which cuts off a fixed prefix such as "+ES", "+HT", "+MDSS" or
 * "#NT" and keeps the rest. ToString rebuilds the line, and some commands return null when there
 * is nothing to write. Most property setters raise the static TxScript.DataChanged flag only when
 * a value really changes, while many Parse methods write backing fields directly, so loading a
 * line does not mark the script as edited. The Else and EndIf rows also feed a DataGridView
 * mapper: GetMapperRow builds a grid row that holds the command object itself, and the
 * WriteMapperRow overloads push cell edits and indent changes back into the command. ExtLogCol and
 * LinkedScript report validation problems by writing ErrorneousText[0] after calling
 * ClearErrorneousText.
 */
using log4net;
using ShuttleEngine.ExtendedControls;
using ShuttleEngine.Resource;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.UtilityFiles;
using DalbeTia.Proxies;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Stores information about Else command row
    /// </summary>
    [Serializable]
    public sealed class ElseCmd : ShuttleCommand, ICloneable
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Creating an Else row counts as an edit, so both the script and the mapper change flags
        /// are raised at construction. RowType is fixed to ELSE_ROW here and set again in Parse.
        /// </summary>
        public ElseCmd()
        {
            objLog.Debug("Default Constructor called");
            RowType = EnuRowType.ELSE_ROW;
            //As this id created , set the data changed flag
            TxScript.DataChanged = true;
            TxScript.MapperDataChanged = true;
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }

        /// <summary>
        /// Fills line number, indent and enable state from the caller and the raw line. The only
        /// content read from the line is an optional "+CN" comment.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing Else command");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            RowType = EnuRowType.ELSE_ROW;
            // A leading "%" marks a disabled row. Any other first character enables it, so "%+ES"
            // is disabled and "+ES" is enabled.
            Enable = !pstrCmd.StartsWith("%");
            short iPos = -1;
            //For comment
            iPos = (short)pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase);
            // FreeText is everything after the three characters of "+CN". For example,
            // "+ES+CNcheck" gives iPos 3 and FreeText "check". Without "+CN" the current FreeText
            // is left unchanged.
            if (iPos >= 0)
            {
                FreeText = pstrCmd.Substring(iPos + 3);
            }
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string for Else command");
            string strCmd = string.Empty;
            // Only the enable marker and "+ES" are written. A disabled row gives "%+ES" and an
            // enabled one gives "+ES".
            strCmd = (Enable == true ? string.Empty : "%") + "+ES";
            return strCmd;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Delegates to the typed Clone, so both the interface call and the public call return
            // the same kind of copy.
            return this.Clone();
        }
        /// <summary>
        /// Creates a copy of oneself
        /// </summary>
        /// <returns>A copy of oneself</returns>
        public ElseCmd Clone()
        {
            // MemberwiseClone copies fields shallowly, so reference-typed fields inherited from
            // ShuttleCommand are shared between the original and the copy.
            ElseCmd objTemp = MemberwiseClone() as ElseCmd;
            return objTemp;
        }

        #endregion

        public override DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            // Builds the grid row for this command. The row stores the command object in its
            // ShtCmd cell, so later cell edits can be routed back through the WriteMapperRow
            // overloads.
            objLog.Debug("Setting Mapper row properties and returns mapper row");
            DataGridViewRow row = new DataGridViewRow();
            // The new row created just above is replaced by the one GetOneMappingRow returns,
            // which already carries the common cells. The MapperColName indexes used below assume
            // that row has a cell for each of those columns.
            row = GetOneMappingRow(pintDataSourceType, pshtRunMode);//Get a mapper row with common cells only.
            //TEXT CELLS//
            row.Cells[(int)MapperColName.ShtCmd].Value = this; // Populate order of sap command i.e. This. 
            row.Cells[(int)MapperColName.RowType].Value = RowType; // Populate commands identifier. 
            row.Cells[(int)MapperColName.Enable].Value = Enable; // Populate commands enable value 
            row.Cells[(int)MapperColName.Screen_Expert].Value = "ES"; // Population # ES text it does not have OS specific text. 
            row.Cells[(int)MapperColName.Notes].Value = FreeText; // +CN comment value.
            ((TextAndImageCell)row.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            // Else rows have no data destination, so the destination text is blanked.
            row.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty; // Populate DataDestination  as empty as it does not have DataDestination. 
            
            //Set the cells read only where we do not needed to collect any information for processing the commands.
            SetReadOnlyCellsInMapperRow(row);
            
            //Only Set Read only property for dgvScript cells.
            row.Cells[(int)MapperColName.Enable].ReadOnly = true;
            // These ReadOnly settings, together with the Enable cell just above, run after
            // SetReadOnlyCellsInMapperRow. Enable and the destination cell therefore end up locked
            // whatever that helper chose for them.
            row.Cells[(int)MapperColName.MappedToValue_txt].ReadOnly = true;
            row.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty;

            objLog.Debug("Returns mapper row : Success");
            return row;
        }

        /// <summary>
        /// Shifts the row by one indent step: true adds one and false subtracts one, so level 2
        /// becomes 3 or 1. The new level is copied into the Screen_Expert cell, so the drawn indent
        /// follows the stored value.
        /// </summary>
        public override void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {
            objLog.Debug("Setting Indent level");
            if (blnIncIndentLevel == true)
            {
                IndentLevel++;
            }
            else
            {
                IndentLevel--;
            }
            ((TextAndImageCell)pobjRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent level : Success");
        }

        /// <summary>
        /// Applies one edited grid cell back to the command. Only the Enable and Notes columns are
        /// handled, and any other column index is ignored.
        /// </summary>
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            switch (pColName)
            {
                // The Enable value must arrive as a boxed bool. Notes text is trimmed before it is
                // stored as FreeText.
                case (int)MapperColName.Enable: Enable = (bool)pFormattedValue; break;
                case (int)MapperColName.Notes: FreeText = pFormattedValue.ToString().Trim(); break;
            }
        }

        /// <summary>
        /// Writes the info in the passed mapper row
        /// </summary>
        /// <param name="pobjRow"></param>
        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
            // Works as a toggle on the Screen_Expert cell. Empty incoming text writes "ES" and any
            // non-empty text clears the cell, so calling it twice from an empty start returns to
            // "ES".
            if (pstrScreenExpertText.Length == 0)
            {
                pstrScreenExpertText = "ES";
            }
            else
            {
                pstrScreenExpertText = string.Empty;
            }
            pobjRow.Cells[(int)MapperColName.Screen_Expert].Value = pstrScreenExpertText;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    /// <summary>
    /// Stores information about EndIf command row
    /// </summary>
    [Serializable]
    public sealed class EndIfCmd : ShuttleCommand, ICloneable
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// As with ElseCmd, constructing an EndIf row raises both the script and the mapper change
        /// flags, and fixes RowType to ENDIF_ROW.
        /// </summary>
        public EndIfCmd()
        {
            objLog.Debug("Constructor Called");
            RowType = EnuRowType.ENDIF_ROW;
            //As this id created , set the data changed flag
            TxScript.DataChanged = true;
            TxScript.MapperDataChanged = true;
        }

        public override int GetHashCode()
        {
            return 0; //for compiler warning      
        }

        /// <summary>
        /// Same parsing rules as the Else row. The line number and indent come from the caller, and
        /// a "%" prefix disables the row.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing EndIf Comamnd");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            RowType = EnuRowType.ENDIF_ROW;
            Enable = !pstrCmd.StartsWith("%");
            short iPos = -1;
            iPos = (short)pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase);
            // An optional "+CN" comment is taken from three characters past its start. For
            // example, "+EI+CNdone" gives FreeText "done".
            if (iPos >= 0)
            {
                FreeText = pstrCmd.Substring(iPos + 3);
            }
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string of End IF");
            string strCmd = string.Empty;
            // Writes "%+EI" for a disabled row and "+EI" otherwise. FreeText is not part of the
            // written line.
            strCmd = (Enable == true ? string.Empty : "%") + "+EI";
            return strCmd;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Creates a copy of oneself
        /// </summary>
        /// <returns>A copy of oneself</returns>
        public EndIfCmd Clone()
        {
            // Shallow copy through MemberwiseClone, as in ElseCmd.
            EndIfCmd objTemp = MemberwiseClone() as EndIfCmd;
            return objTemp;
        }
        #endregion

        /// <summary>
        /// Marks the upload row as the end of the If block for gui scripting
        /// </summary>
        public void Process(SAPContext.BDCDATAStructure objUploadRow)
        {
            // Only the IfOnIndexField of the passed upload row changes. It receives the text
            // "END", which marks where the If block closes for gui scripting.
            objLog.Debug("Process: Endif for gui scripting");
            //For gui scripting.
            objUploadRow.IfOnIndexField = "END";
        }
        public override DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Setting Mapper row properties and returns mapper row");
            DataGridViewRow row = new DataGridViewRow();
            // GetOneMappingRow supplies the row with its common cells. The cells below are filled
            // by MapperColName index, with "EI" shown in the Screen_Expert column.
            row = GetOneMappingRow(pintDataSourceType, pshtRunMode);
            //TEXT CELLS
            row.Cells[(int)MapperColName.ShtCmd].Value = this; //Populate order of sap command i.e. this.
            row.Cells[(int)MapperColName.RowType].Value = RowType; //Populate commands identifier.
            row.Cells[(int)MapperColName.Enable].Value = Enable; //Populate commands enable value.
            row.Cells[(int)MapperColName.Screen_Expert].Value = "EI"; //Population # EI text it does not have OS specific text.
            row.Cells[(int)MapperColName.Notes].Value = FreeText; //+CN comment value.
            ((TextAndImageCell)row.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            row.Cells[(int)MapperColName.RowType].Value = RowType; //Populate commands identifier.
            row.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty; //Populate DataDestination  as empty as it does not have DataDestination.

            //Set the cells read only where we do not needed to collect any information for processing the commands.
            SetReadOnlyCellsInMapperRow(row);
            
            // Unlike the Else row, only the Enable cell is forced read-only after the shared
            // helper runs. The destination cell keeps whatever state SetReadOnlyCellsInMapperRow
            // gave it.
            row.Cells[(int)MapperColName.Enable].ReadOnly = true;
            objLog.Debug("Returns mapper row : Success");
            return row;
        }

        /// <summary>
        /// Adds or removes one indent level and mirrors it into the Screen_Expert cell, as the Else
        /// row does.
        /// </summary>
        public override void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {
            objLog.Debug("Setting Indent level");
            if (blnIncIndentLevel == true)
            {
                IndentLevel++;
            }
            else
            {
                IndentLevel--;
            }
            ((TextAndImageCell)pobjRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent level : Success");
        }

        /// <summary>
        /// Only Enable, which must be a boxed bool, and Notes, whose text is trimmed, are written
        /// back. Other columns are ignored.
        /// </summary>
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            switch (pColName)
            {
                case (int)MapperColName.Enable: Enable = (bool)pFormattedValue; break;
                case (int)MapperColName.Notes: FreeText = pFormattedValue.ToString().Trim(); break;
            }
        }

        /// <summary>
        /// Writes the info in the passed mapper row
        /// </summary>
        /// <param name="pobjRow"></param>
        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
            // Toggle on the cell: empty input shows "EI" and non-empty input blanks it.
            if (pstrScreenExpertText.Length == 0)
            {
                pstrScreenExpertText = "EI";
            }
            else
            {
                pstrScreenExpertText = string.Empty;
            }
            pobjRow.Cells[(int)MapperColName.Screen_Expert].Value = pstrScreenExpertText;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    /// <summary>
    /// Stores information about command which adds title to the row
    /// </summary>
    [Serializable]
    public sealed class TxRTitle : ShuttleCommand
    {
        private string _text = string.Empty;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public TxRTitle()
        {
            objLog.Debug("Default constructor called");
        }
        public TxRTitle(string pText)
        {
            objLog.Debug("Overloaded constructor called");
            // The constructor stores the text directly, so it does not raise DataChanged.
            _text = pText;
        }
        public string Text
        {
            get { return _text; }
            // DataChanged is raised only when the new text differs from the stored one.
            set
            {
                if (value != _text) TxScript.DataChanged = true;
                _text = value;
            }
        }
        /// <summary>
        /// Equality depends only on the runtime type, so any two title commands compare equal
        /// whatever their text. The constant GetHashCode below stays consistent with that.
        /// </summary>
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +HT");
            // The first three characters ("+HT") are dropped and the rest is kept as is, so
            // "+HTOrders" gives "Orders". Writing the field directly means parsing does not raise
            // DataChanged.
            _text = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String- +HT");
            // Rebuilds the line by putting "+HT" back in front of the stored text.
            return "+HT" + _text;
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    [Serializable]
    public sealed class LockTxR : ShuttleCommand
    {
        /// <summary>
        /// Holds the password only in its encrypted form, as produced by the TxrPasword setter.
        /// </summary>
        private string _txrPasword;
        /// <summary>
        /// The same constant is passed to EncryptString in the setter and to DecryptString in the
        /// getter, so values stored here decrypt with that constant.
        /// </summary>
        private const string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";//key to encode
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Constructor
        /// </summary>
        public LockTxR()
        {
            objLog.Debug("Default constructor called");
        }
        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="pstrValue"></param>
        public LockTxR(string pstrValue)
        {
            objLog.Debug("Overloaded constructor called");
            // Goes through the property, so the passed text is stored encrypted and raises
            // DataChanged when it differs.
            TxrPasword = pstrValue;
        }
        public string TxrPasword
        {
            get
            {
                // A non-empty stored value is decrypted before it is returned. An empty one is
                // returned as is, without calling DecryptString.
                if (_txrPasword.Length > 0)
                {
                    return EncryptionHandler.DecryptString(_txrPasword, EncryptKey);
                }
                else
                {
                    return _txrPasword;
                }
            }
            set
            {
                // The incoming plain text is encrypted first, so the change check below compares
                // encrypted forms.
                value = EncryptionHandler.EncryptString(value, EncryptKey);
                if (_txrPasword != value) TxScript.DataChanged = true;
                _txrPasword = value;
            }
        }

        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +NE");
            // Unlike most Parse methods this uses the property, so the text after "+NE" is
            // encrypted on the way in and parsing can raise DataChanged.
            TxrPasword = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +NE");
            // The getter decrypts, so the written line carries the plain text after "+NE".
            return "+NE" + TxrPasword;
        }
        
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    /// <summary>
    /// Stores information about MetaData SapSystem command
    /// </summary>
    [Serializable]
    public sealed class MetaData_SapSystem : ShuttleCommand
    {
        private string _text;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public MetaData_SapSystem()
        {
            objLog.Debug("Default constructor called");
        }
        public MetaData_SapSystem(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            _text = pstrText;
        }
        public string Text
        {
            get { return _text; }
            // This setter stores the value without raising DataChanged, unlike the
            // PurposeForCreation and Comment texts.
            set { _text = value; }
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDSS");
            // The five-character prefix "+MDSS" is cut off, so "+MDSSPRD" gives "PRD".
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command string - +MDSS");
            // Puts the five-character prefix back, so Parse and ToString round-trip the text
            // unchanged.
            return "+MDSS" + _text;
        }
    }

    /// <summary>
    /// Stores information about MetaData CreatedBy command
    /// </summary>
    [Serializable]
    public sealed class MetaData_CreatedBy : ShuttleCommand
    {
        private string _text;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public MetaData_CreatedBy()
        {
            objLog.Debug("Default constructor called");
        }
        public MetaData_CreatedBy(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            // Goes through the property, which for this class only stores the value and raises no
            // change flag.
            Text = pstrText;
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDCB");
            // "+MDCB" is five characters long, so the stored text starts at index 5.
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +MDCB");
            return "+MDCB" + _text;
        }
    }

    /// <summary>
    /// Stores information about MetaData createdOn command
    /// </summary>
    [Serializable]
    public sealed class MetaData_DateTime : ShuttleCommand
    {
        private string _text;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public MetaData_DateTime()
        {
            objLog.Debug("Default constructor called");
        }
        public MetaData_DateTime(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            Text = pstrText;
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDDT");
            // Same five-character cut as the other metadata commands, here for the "+MDDT" prefix.
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +MDDT");
            return "+MDDT" + _text;
        }
    }

    [Serializable]
    public sealed class MetaData_PurposeForCreation : ShuttleCommand
    {
        #region Declarations

        private string _text;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor/Destructor
        public MetaData_PurposeForCreation()
        {
            objLog.Debug("Default constructor called");
        }

        public MetaData_PurposeForCreation(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            Text = pstrText;
        }
        #endregion

        #region Properties

        public string Text
        {
            get { return _text; }
            // Flags DataChanged only when the text differs, then stores it. Parse bypasses this by
            // writing _text.
            set { if (_text != value) TxScript.DataChanged = true; _text = value; }
        }

        #endregion

        #region Public Methods and Functions

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDPC");
            // Cuts the five characters of "+MDPC" and keeps the rest untrimmed.
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command String - +MDPC");
            return "+MDPC" + _text;
        }
        #endregion
    }

    /// <summary>
    /// Stores information about MetaData Comment command
    /// </summary>
    [Serializable]
    public sealed class MetaData_Comment : ShuttleCommand
    {
        private string text;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public MetaData_Comment()
        {
            objLog.Debug("Default constructor called");
        }
        public MetaData_Comment(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            Text = pstrText;
        }
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Raises DataChanged only on a real change. The constructor goes through this
                // setter, so creating a comment with new text marks the script changed.
                if (text != value) TxScript.DataChanged = true;
                text = value;
            }
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - Comment");
            // Five characters are cut, matching the "+MDCM" prefix written back in ToString.
            text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - Comment");
            return "+MDCM" + this.text;
        }
    }

    /// <summary>
    /// Stores information about command which contains name of column in which values of extended log will go
    /// </summary>
    [Serializable]
    public sealed class ExtLogCol : ShuttleCommand
    {
        private TxScript.ExtendedLogType _extLogType;
        private string _colName = string.Empty;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public ExtLogCol()
        {
            objLog.Debug("Default constructor called - +EL");
        }
        public ExtLogCol(string pColName)
        {
            objLog.Debug("Overloaded constructor called - +EL");
            // The constructor stores the column name directly. The extended log type keeps its
            // default until it is set.
            _colName = pColName;
        }
        public string ColName
        {
            get { return _colName; }
            // The name is compared before assignment, so only a different name raises DataChanged.
            set { if (value != _colName) TxScript.DataChanged = true; _colName = value; }
        }
        public TxScript.ExtendedLogType ExtLogType
        {
            get { return _extLogType; }
            set
            {
                // Each assignment clears earlier error text first. An error is recorded only when
                // the new type is None and no column name is set.
                ClearErrorneousText();
                _extLogType = value;
                //Set error text
                if (_extLogType == TxScript.ExtendedLogType.None && _colName.Length == 0)
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_ELColErr;
                }
            }
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        /// <summary>
        /// Reads the extended log setting from the trimmed line. The type starts at None and is
        /// upgraded when the line is well formed.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +EL");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            //Clear error text first
            ClearErrorneousText();
            pstrCmd = pstrCmd.Trim();
            _extLogType = TxScript.ExtendedLogType.None;
            // A bare "+EL" (length 3) means the log goes as a comment.
            if (pstrCmd.Length == 3)
            {
                _extLogType = TxScript.ExtendedLogType.AsComment;
            }
            else if (pstrCmd.Length > 3)
            {
                // Anything after "+EL" must start with "!". For example, "+ELX" records a syntax
                // error and leaves the type at None.
                if (pstrCmd.Substring(3, 1) != "!")
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_ELColErr;//Error, exclamation not followed by column name
                }
                else
                {
                    // The column name is everything after "+EL!", so "+EL!Status" gives "Status".
                    _colName = pstrCmd.Substring(4);
                    // Assigned through the property so its error check runs with _colName already
                    // set. "+EL!" therefore yields AsText with an empty name and no error.
                    ExtLogType = TxScript.ExtendedLogType.AsText;
                }
            }
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +EL");
            //if extlog is none, then return null
            if (_extLogType <= TxScript.ExtendedLogType.None)
            {
                // Types at or below None produce null instead of a command line.
                return null;
            }
            // A name is written with "!", as in "+EL!Status". An empty name writes just "+EL",
            // which Parse reads back as AsComment.
            return "+EL" + (_colName.Length == 0 ? string.Empty : "!" + _colName);
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    /// <summary>
    /// Stores information about  Linked script to be run
    /// </summary>
    [Serializable]
    public sealed class LinkedScript : ShuttleCommand
    {
        /// <summary>
        /// Bit mask of carry-on flags: 2 is file, 4 is sheet, 8 is start row and 16 is end row.
        /// Parse reads it and ToString rebuilds it.
        /// </summary>
        private short shtCarryOnValue;
        private bool _carryOnStartRow;
        private bool _carryOnFile;
        private bool _carryOnSheet;
        private bool _carryOnEndRow;
        private string _filename = string.Empty;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public LinkedScript()
        {
            objLog.Debug("Default constructor called");
        }
        public LinkedScript(string pFilename, bool pCarryOnFile, bool pCarryOnSheet, bool pCarryOnStartRow, bool pCarryOnEndRow)
        {
            objLog.Debug("Overloaded constructor called");
            Filename = pFilename;
            _carryOnFile = pCarryOnFile;
            _carryOnSheet = pCarryOnSheet;
            _carryOnStartRow = pCarryOnStartRow;
            _carryOnEndRow = pCarryOnEndRow;
            // The constructor always marks the script changed, whatever values are passed.
            TxScript.DataChanged = true;
        }
        /// <summary>
        /// Gets or sets Script filename.
        /// </summary>
        public string Filename
        {
            get
            {
                // Every read trims the name and re-runs CheckFileExist unless the application last
                // ran as EnterpriseApp. Reading Filename can therefore replace the current
                // ErrorneousText.
                _filename = _filename.Trim();
                if (AppOptions.ApplicationOptions.Instance.LastRunAsAppType != AppOptions.ApplicationOptions.RunAsAppType.EnterpriseApp)
                    CheckFileExist(_filename);
                return _filename;
            }
            set
            {
                // The value is trimmed before validation and comparison. The file check runs only
                // when the last run type is None or ConnectApp.
                value = value.Trim();
                //Triming for Enterprise App not required as _pstrCurrentDirectory is not accessible,Enterprise App only accepts Absolute path.

                if (AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.None || AppOptions.ApplicationOptions.Instance.LastRunAsAppType == AppOptions.ApplicationOptions.RunAsAppType.ConnectApp)
                    CheckFileExist(value);
                if (value != _filename) TxScript.DataChanged = true;
                _filename = value;
            }
        }
        public bool CarryOnFile
        {
            get { return _carryOnFile; }
            set { if (value != _carryOnFile) TxScript.DataChanged = true; _carryOnFile = value; }
        }
        public bool CarryOnSheet
        {
            get { return _carryOnSheet; }
            set { if (value != _carryOnSheet) TxScript.DataChanged = true; _carryOnSheet = value; }
        }
        public bool CarryOnStartRow
        {
            get { return _carryOnStartRow; }
            set { if (value != _carryOnStartRow) TxScript.DataChanged = true; _carryOnStartRow = value; }
        }
        public bool CarryOnEndRow
        {
            get { return _carryOnEndRow; }
            set { if (value != _carryOnEndRow) TxScript.DataChanged = true; _carryOnEndRow = value; }
        }

        /// <summary>
        /// Determines whether the specified instance is equal to another object
        /// </summary>
        /// <param name="pobjTemp">The object to compare with the current instance</param>
        /// <returns>True, if pobjTemp is of the same type as this instance. False otherwise.</returns>
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - script chaining");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            int iPos = -1;
            // All four flags are reset first, so a line without a usable mask leaves them false.
            _carryOnFile = false;
            _carryOnSheet = false;
            _carryOnStartRow = false;
            _carryOnEndRow = false;
            // A leading "%" disables the row and is removed, so the filename still starts at
            // offset 3, right after "#NT".
            if (pstrCmd.StartsWith("%"))
            {
                Enable = false;
                pstrCmd = pstrCmd.Substring(1);
            }			
            //#NT filename, Extra value       
            iPos = pstrCmd.LastIndexOf(",");
            // Only the last comma counts, so commas inside a path stay part of the name when a
            // mask follows.
            if (iPos > -1)
            {
                short tShtValue;
                // A failed parse leaves tShtValue at 0, which falls through to the plain-filename
                // case below.
                short.TryParse(pstrCmd.Substring(iPos + 1).Trim(), out tShtValue);
                shtCarryOnValue = (short)tShtValue;
                if (shtCarryOnValue >= 1)
                {
                    // The filename is the text between "#NT" and the last comma, so
                    // "#NTC:\s.txr,6" gives "C:\s.txr" with file and sheet on (6 = 2|4).
                    _filename = pstrCmd.Substring(3, iPos - 3);
                    _carryOnFile = (shtCarryOnValue & 2) > 0 ? true : false;
                    _carryOnSheet = (shtCarryOnValue & 4) > 0 ? true : false;
                    // Bit 8 or bit 16 sets start row, so a mask of 18 (2|16) gives file, start row
                    // and end row on, with sheet off.
                    _carryOnStartRow = (shtCarryOnValue & 8) > 0 || (shtCarryOnValue & 16) > 0 ? true : false;
                    _carryOnEndRow = (shtCarryOnValue & 16) > 0 ? true : false;
                    return;
                }
            }
            // Reached when there is no comma or the mask is below 1. Any comma then stays in the
            // name, so "#NTa,b.txr" yields "a,b.txr".
            _filename = pstrCmd.Substring(3);
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - script chaining");
            // The mask is rebuilt from the four flags on every call. File plus end row gives 2|16
            // = 18.
            shtCarryOnValue = 0;
            //when Carry on file is true then set the value of shtCarryOnValue
            if (_carryOnFile == true)
            {
                shtCarryOnValue |= 2;
            }
            //when Carry on sheet is true then set the value of shtCarryOnValue
            if (_carryOnSheet == true)
            {
                shtCarryOnValue |= 4;
            }
            //when Carry on start row is true then set the value of shtCarryOnValue
            if (_carryOnStartRow == true)
            {
                shtCarryOnValue |= 8;
            }
            //when Carry on end row is true then set the value of shtCarryOnValue
            if (_carryOnEndRow == true)
            {
                shtCarryOnValue |= 16;
            }
            if (_filename.Length > 0)
            {
                // The mask is appended only when it is non-zero, so a script with no carry-on
                // flags writes just "#NT" and the name, with "%" first if disabled.
                return (Enable == true ? string.Empty : "%") + "#NT" + _filename + (shtCarryOnValue == 0 ? string.Empty : "," + shtCarryOnValue.ToString());
            }
            // Without a filename no line is produced.
            return null;
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        /// <summary>
        /// The checks run in order: blank name, missing file, then wrong extension. Only the first
        /// failing check is recorded in ErrorneousText[0], replacing any earlier error.
        /// </summary>
        void CheckFileExist(string pstrFilename)
        {
            //Clear the erroneous text as a result of previous error.
            ClearErrorneousText();
            if (pstrFilename.Length == 0)
            {
                ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_NTFile;//Error, Blank filename, Script Chaining requires a filename
            }
            else
            {
                if (!File.Exists(pstrFilename))
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_NTFilenotExist;//Error, file not found
                }
                else if (!pstrFilename.EndsWith(".Txr", StringComparison.InvariantCultureIgnoreCase))
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_NTFileInvalid;//Error, file to be chained is not a TxScript
                }
            }
        }
    }

    /// <summary>
    /// Stores information about +RS command which specifies that whether values need to be read if SAP field is not ready for input
    /// </summary>
    [Serializable]
    public sealed class ReadFromSap_Ignore : ShuttleCommand
    {
        private bool _value;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ReadFromSap_Ignore()
        {
            objLog.Debug("Default constructor called");
        }

        public ReadFromSap_Ignore(bool pValue)
        {
            objLog.Debug("Overloaded constructor called");
            // The constructor stores the flag directly without raising DataChanged.
            _value = pValue;
        }
        public bool Value
        {
            get { return _value; }
            set { if (value != _value) TxScript.DataChanged = true; _value = value; }
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +RS");
            short val;
            // Zero and unparsable text both leave val at 0 and give true. "+RS0" and "+RSx" are
            // true, while "+RS1" or any other non-zero number is false.
            short.TryParse(pstrCmd.Substring(3), out val);
            _value = val == 0 ? true : false;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +RS");
            // Inverse mapping: true is written as "0" and false as "1", matching what Parse
            // expects.
            return "+RS" + (_value == true ? "0" : "1");
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    /// <summary>
    /// Stores information about Test command reason, i.e. +RT command
    /// </summary>
    [Serializable]
    public sealed class ReasonForRun : ShuttleCommand
    {
        private string _text = string.Empty;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public ReasonForRun()
        {
            objLog.Debug("Default constructor called");
        }
        public ReasonForRun(string pText)
        {
            objLog.Debug("Overloaded constructor called");
            _text = pText;
        }
        public string Text
        {
            get { return _text; }
            // The change test compares the value before trimming, and the stored text is the
            // trimmed value.
            set { if (value != _text) TxScript.DataChanged = true; _text = value.Trim(); }
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +RT");
            // The text after "+RT" is kept untrimmed, and Parse does not raise DataChanged.
            _text = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +RT");
            // An empty reason yields null instead of a bare "+RT".
            if (_text.Length > 0)
            {
                return "+RT" + _text;
            }
            return null;
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    /// <summary>
    /// Stores information about Record command reason, i.e. +RC command
    /// </summary>
    [Serializable]
    public sealed class RecordTime : ShuttleCommand
    {
        private string _text = string.Empty;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public RecordTime()
        {
            objLog.Debug("Default constructor called");
        }
        public RecordTime(string pText)
        {
            objLog.Debug("Overloaded constructor called");
            _text = pText;
        }
        public string Text
        {
            get { return _text; }
            // Trims the value and never raises DataChanged.
            set { _text = value.Trim(); }
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - Record time for recording transaction");
            // Keeps everything after the three-character "+RC" prefix as the recorded time text.
            _text = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - Record time for recording transaction");
            return "+RC" + _text;
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }

    [Serializable]
    public sealed class AvgRecordTime : ShuttleCommand
    {
        /// <summary>
        /// Average seconds per record. 1 is the starting value and also what the Number setter
        /// falls back to.
        /// </summary>
        private double _number = 1;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public AvgRecordTime()
        {
            objLog.Debug("Default constructor called");
        }
        public AvgRecordTime(TimeSpan pobjTimeSpan, int pNumber)
        {
            objLog.Debug("Overloaded constructor called");
            // For example, 90 seconds over 3 records gives 30. A count of 0 or less keeps the
            // default 1 and skips the division.
            if (pNumber > 0)
                _number = pobjTimeSpan.TotalSeconds / pNumber;
        }
        public double Number
        {
            get { return _number; }
            // Zero or negative values are replaced by 1, so a stored average set through this
            // property stays positive.
            set { if (value <= 0) value = 1; _number = value; }
        }
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }
        public override int GetHashCode()
        {
            return 0; //for compiler warning
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - Average record time for recording transaction");
            // The prefix is skipped by its length, so "&AvgRecordTime:2.5" leaves "2.5".
            string strVal = pstrCmd.Substring("&AvgRecordTime:".Length);
            // A comma is treated as the decimal separator, so "1,5" becomes "1.5" before invariant
            // parsing.
            if (strVal.IndexOf(',') > -1)
            {
                //Convert to the invariant decimal separator.
                strVal = strVal.Replace(',', '.');
            }
            // TryParse writes 0 into _number on failure. The Number assignment on the next line
            // then turns that 0, or any negative result, into 1.
            double.TryParse(strVal, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out this._number);
            Number = _number;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }
        public override string ToString()
        {
            objLog.Debug("Getting Command String - Average record time for recording transaction");
            if (_number == 0)
            {
                return "1";
            }
            // Invariant formatting writes a dot, so 2.5 becomes "&AvgRecordTime:2.5", which Parse
            // reads back unchanged.
            return "&AvgRecordTime:" + _number.ToString(NumberFormatInfo.InvariantInfo);
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
    }
}
