/*
 * Defines script commands that are each read from one line of script text and written back to that
 * form. Parse fills a command's fields and sets LineNo and IndentLevel. ToString rebuilds the
 * text, and most command types use a short marker at the start such as "+SR", "+SA", "+RL" or
 * "+TV". DoWhileCmd is the largest. It reads a loop in several forms (ID range, row range,
 * header/line columns, or an XML block for several sheets), builds its row in the mapper grid, and
 * takes edits from that grid back into the command. Most property setters raise
 * TxScript.DataChanged, and most also raise TxScript.MapperDataChanged, but only when the new
 * value differs from the stored one.
 */
using System;
using System.Linq;
using System.Text;
using ShuttleEngine.ShuttleFile;
using System.Windows.Forms;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.ExtendedControls;
using log4net;
using System.Xml.Linq;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    #region DoWhileCmd

    /// <summary>
    /// A loop command with three layouts. Column-based uses an ID column, a header row id and a
    /// line item id. Cell-based uses either an ID range or a start:end row range. The
    /// multiple-sheet layout uses sheet and column names kept as XML. _isMultipleSheet, _cellBased
    /// and _idBased choose which fields ToString writes.
    /// </summary>
    [Serializable]
    public sealed class DoWhileCmd : ShuttleCommand, ICloneable
    {
        // Member variables
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The defaults "A", "H" and "D" apply when a command is built with the default
        /// constructor, so its ToString gives "+DoWhile A,H,D".
        /// </summary>
        private string _iDCol = "A";
        private string _headerRowId = "H";
        private string _lineItemId = "D";
        /// <summary>
        /// The row bounds are used only by the cell-based form when it is not ID-based. In the
        /// mapper grid an end row of "0" is shown as "End of Col".
        /// </summary>
        private string _startRowXL = String.Empty;
        private string _endRowXL = String.Empty;
        /// <summary>
        /// When set, ToString appends ",#" and the index field to the column or cell form. Parse
        /// recognises that extra comma-separated part again.
        /// </summary>
        private bool _indexBasedLoop = false;
        private string _indexField = String.Empty;
        /// <summary>
        /// Both flags together pick the cell-based text. _cellBased with _idBased gives
        /// "IDCol:LineItemId", and _cellBased alone gives "StartRow:EndRow".
        /// </summary>
        private bool _idBased = false;
        private bool _cellBased = false;

        /// <summary>
        /// These names are used only when _isMultipleSheet is true. They are written into the XML
        /// and read back from it.
        /// </summary>
        private string _headerSheetName = String.Empty;
        private string _parentSheetName = String.Empty;
        private string _parentColumName = String.Empty;
        private string _currentSheetName = String.Empty;
        private string _currentColumnName = String.Empty;
        private bool _isMultipleSheet = false;

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DoWhileCmd()
            : base()
        {
            // RowType is set in every constructor and again in Parse, so the mapper always treats
            // this command as a do-while row.
            objLog.Debug("Default Constructor Called");
            RowType = EnuRowType.DOWHILE_ROW;
        }

        public DoWhileCmd(string pIDCol, string pHeaderRowId, string pLineItemId, bool pblnIndexBasedLoop, string pstrIndexField)
            : base()
        {
            // Builds the column-based form. _cellBased stays false, so ToString writes the comma
            // form "+DoWhile IDCol,HeaderRowId,LineItemId".
            objLog.Debug("OverLoaded Constructor Called");
            RowType = EnuRowType.DOWHILE_ROW;
            this._iDCol = pIDCol;
            this._headerRowId = pHeaderRowId;
            this._lineItemId = pLineItemId;
            this._indexBasedLoop = pblnIndexBasedLoop;
            this._indexField = pstrIndexField;
        }

        /// <summary>
        /// Builds the cell-based form. pblnIdBased decides what the two strings mean: they become
        /// either the ID column and line item id, or the start and end row text.
        /// </summary>
        public DoWhileCmd(string pstrStartRowXLorID, string pstrEndRowXLorLineID, bool pblnIndexBasedLoop, string pstrIndexField, bool pblnIdBased)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called for Cell based mapping.");
            RowType = EnuRowType.DOWHILE_ROW;
            this._indexField = pstrIndexField;
            this._idBased = pblnIdBased;
            this._cellBased = true;
            this._indexBasedLoop = pblnIndexBasedLoop;

            // The same two parameters land in different fields depending on the flag. For example,
            // ("5", "0", false, "", false) gives the row range 5 to end of column.
            if (pblnIdBased)
            {
                this._iDCol = pstrStartRowXLorID;
                this._lineItemId = pstrEndRowXLorLineID;
            }
            else
            {
                this._startRowXL = pstrStartRowXLorID;
                this._endRowXL = pstrEndRowXLorLineID;
            }
        }

        public DoWhileCmd(string pHeaderSheetName, string pParentSheetName, string pParentColumn, string pCurrentSheetName, string pCurrentColumnName)
            : base()
        {
            // Builds the multiple-sheet form. _isMultipleSheet is checked first in ToString, so
            // this form wins over any cell or column settings.
            objLog.Debug("OverLoaded Constructor for DoWhileCmd for Multiple Sheet");
            RowType = EnuRowType.DOWHILE_ROW;
            this._headerSheetName = pHeaderSheetName;
            this._parentSheetName = pParentSheetName;
            this._parentColumName = pParentColumn;
            this._currentSheetName = pCurrentSheetName;
            this._currentColumnName = pCurrentColumnName;
            this._isMultipleSheet = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// These two setters only assign the value. They do not touch the TxScript change flags.
        /// </summary>
        public Boolean CellBased
        {
            get
            {
                return _cellBased;
            }

            set
            {
                _cellBased = value;
            }
        }

        public Boolean IdBased
        {
            get
            {
                return _idBased;
            }

            set
            {
                _idBased = value;
            }
        }

        /// <summary>
        /// From here on, each setter raises both TxScript change flags only when the value actually
        /// changes. Assigning the value already held leaves the script unmarked.
        /// </summary>
        public String IDCol
        {
            get
            {
                return _iDCol;
            }

            set
            {
                if (value != _iDCol)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _iDCol = value;
            }
        }

        public String HeaderRowId
        {
            get
            {
                return _headerRowId;
            }

            set
            {
                if (value != _headerRowId)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _headerRowId = value;
            }
        }

        public String LineItemId
        {
            get
            {
                return _lineItemId;
            }

            set
            {
                if (value != _lineItemId)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _lineItemId = value;
            }
        }

        public String StartRowXL
        {
            get
            {
                return _startRowXL;
            }

            set
            {
                if (value != _startRowXL)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _startRowXL = value;
            }
        }

        public String EndRowXL
        {
            get
            {
                return _endRowXL;
            }

            set
            {
                if (value != _endRowXL)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _endRowXL = value;
            }
        }

        public Boolean IndexBasedLoop
        {
            get
            {
                return _indexBasedLoop;
            }

            set
            {
                if (value != _indexBasedLoop)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _indexBasedLoop = value;
            }
        }

        public String IndexField
        {
            get
            {
                return _indexField;
            }

            set
            {
                if (value != _indexField)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _indexField = value;
            }
        }

        public String HeaderSheetName
        {
            get
            {
                return _headerSheetName;
            }

            set
            {
                if (value != _headerSheetName)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _headerSheetName = value;
            }
        }

        public String ParentSheetName
        {
            get
            {
                return _parentSheetName;
            }

            set
            {
                if (value != _parentSheetName)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _parentSheetName = value;
            }
        }

        public String ParentColumName
        {
            get
            {
                return _parentColumName;
            }

            set
            {
                if (value != _parentColumName)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _parentColumName = value;
            }
        }

        public String CurrentSheetName
        {
            get
            {
                return _currentSheetName;
            }

            set
            {
                if (value != _currentSheetName)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _currentSheetName = value;
            }
        }

        public String CurrentColumnName
        {
            get
            {
                return _currentColumnName;
            }

            set
            {
                if (value != _currentColumnName)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _currentColumnName = value;
            }
        }

        /// <summary>
        /// Switching this flag changes which form ToString writes: the XML block or the cell/column
        /// syntax.
        /// </summary>
        public Boolean IsMultipleSheet
        {
            get
            {
                return _isMultipleSheet;
            }

            set
            {
                if (value != _isMultipleSheet)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _isMultipleSheet = value;
            }
        }

        #endregion

        #region Methods
        #region Public Methods
        /// <summary>
        /// A constant hash keeps every instance in one bucket. This is consistent with any equality
        /// the base class defines, at the cost of hashing speed.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /*
        * Method does following 
        * ---------------------
        * Sets hash table entry for header/tab selection 
        * Reads record no of header row cell 
        * forms command 
        * sets line no and indent 
        *  
        */

        // Following should be the syntax of Do while... 
        //  
        //  1  Cell Black - 
        //  +DoWhile   <myModel.Iview.Column. +  maxRow. +  minRow> 
        //  +DoWhile   <myModel.Iview.Column. +  maxRow. +  minRow> ,  <myModel.Iview.Column. +  maxRow. +  minRow> 
        //  +DoWhile   ZHEADR1:ZLINE1 for standard excel model 
        //  +DoWhile   ZHEADR1:ZLINE1 ,  <myModel.Iview.Column. +  maxRow. +  minRow> 
        //  
        //  2  ID based 
        //  +DoWhile   <Q> 
        //  +DoWhile   <QB> 
        //  +DoWhile   if ID is specified anywhere other than Column A  </pre> </p>  </td> 
        //  +DoWhile   ZHEADR1 ,  ZLINE01 
        //  +DoWhile   ZHEADR1 ,  ZLINEH1 ,  <myModel.Iview.Column. +  Index> </p>  </td> 
        //  ZZZ  ,  H or horizontal  ,  ZLINE01  ,  #I 

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            // Order of steps: record position, decide Enable from a leading "%", take the "+CN"
            // note, then parse the loop syntax. For example, "%+DoWhile A,H,D +CNitems" is
            // disabled and gets the note "items".
            objLog.Debug("Parsing Do-While Command");
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            RowType = EnuRowType.DOWHILE_ROW;

            if (pstrCmd.StartsWith("%"))
                Enable = false;
            else
                Enable = true;

            Int16 lngPlusCN = -1;
            // The search for "+CN" ignores case. Everything after those three characters,
            // including any leading space, becomes FreeText.
            lngPlusCN = ((Int16)pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase));
            if (lngPlusCN >= 0)
                FreeText = pstrCmd.Substring(lngPlusCN + 3);
            // The error slot is cleared first, so ErrorneousText[0] is set only if this parse
            // fails.
            ClearErrorneousText();
            // A syntax failure is reported through ErrorneousText rather than an exception. The
            // fields may still hold partly parsed values.
            if (!Parse_DoWhileLoop(pstrCmd))
                ErrorneousText[0] = Resource.ShuttleResource.IDS_SyntaxError_DoWhile;
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string of Do-While command");
            String strRetVar = string.Empty;
            // The "%" prefix for a disabled command is added in every branch. The "+CN" note is
            // not written here.
            if (_isMultipleSheet == false)
            {
                if (_cellBased == true)
                {
                    if (_idBased == true)
                        strRetVar = (Enable == true ? string.Empty : "%") + "+DoWhile " + _iDCol + ":" + _lineItemId;
                    else
                        strRetVar = (Enable == true ? string.Empty : "%") + "+DoWhile " + _startRowXL.ToString() + ":" + _endRowXL.ToString();
                }
                else
                    strRetVar = (Enable == true ? string.Empty : "%") + "+DoWhile " + _iDCol + "," + _headerRowId + "," + _lineItemId;
                // The ",#" suffix lets Parse_DoWhileLoop see one more comma part and drop the "#".
                // For example, "+DoWhile 5:20,#POS" reads back as a row range with index field
                // POS.
                strRetVar += _indexBasedLoop == true ? ",#" + _indexField : string.Empty;
            }
            else
            {
                // The XML starts with "<dw>" right after "+DoWhile ". That is the exact spot where
                // Parse_DoWhileLoop looks for it to choose the multiple-sheet parser.
                strRetVar = (Enable == true ? string.Empty : "%") + "+DoWhile " + CreateMultipleSheetXML();
            }

            return strRetVar;
        }

        /// <summary>
        /// Checks if pLineItemId is equal to _lineItemId.
        /// Called during Processing the download/upload data.
        /// </summary>
        /// <param name="pLineItemId"></param>
        /// <returns></returns>
        public Boolean Process(String pLineItemId)
        {
            // The match ignores case, so a data row whose id is "d" matches a line item id of "D".
            return _lineItemId.Equals(pLineItemId, StringComparison.OrdinalIgnoreCase);
        }

        // Used by Multi-repeat Loop only
        public void Process(DalbeTia.Proxies.SAPContext.BDCDATAStructure pobjUploadRow)
        {
            objLog.Debug("Setting upload and download row properties");
            // IndexLoop is always marked "X". The loop field name is copied only when an index
            // field has been set, so an empty field leaves the row's field name as it was.
            pobjUploadRow.IndexLoop = "X";
            if (_indexField.Length > 0)
            {
                pobjUploadRow.IndexLoopFieldname = IndexField;
            }
            objLog.Debug("Setting upload and download row properties : Success");
        }

        public DoWhileCmd Clone()
        {
            // MemberwiseClone copies fields one by one. The fields declared in this class are
            // strings and booleans, so the clone can change them without affecting the source.
            return MemberwiseClone() as DoWhileCmd;
        }

        public override DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Setting Mapper row properties and returns it");
            DataGridViewRow objRow = new DataGridViewRow();

            // The row starts from the base row layout. The cells below then overwrite what the
            // do-while row shows.
            objRow = GetOneMappingRow(pintDataSourceType, pshtRunMode);
            // Save this object in hidden column
            objRow.Cells[(int)MapperColName.ShtCmd].Value = this;
            objRow.Cells[(int)MapperColName.Enable].Value = Enable;
            objRow.Cells[(int)MapperColName.RowType].Value = RowType;
            objRow.Cells[(int)MapperColName.FldName].Value = string.Empty;
            
            // "DO" marks the loop in the Screen_Expert column. That cell's IndentLevel shows the
            // loop's nesting.
            objRow.Cells[(int)MapperColName.Screen_Expert].Value = "DO";
            objRow.Cells[(int)MapperColName.Notes].Value = FreeText;
            ((TextAndImageCell)objRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            if (_cellBased == true)
            {
                if (_idBased == true)
                    objRow.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty;
                else
                {
                    // For example, StartRowXL "5" and EndRowXL "0" show "Row Range 5:End of Col".
                    // The ID-based and column-based forms leave this cell empty.
                    String strEndxl = EndRowXL == "0" ? "End of Col" : EndRowXL;
                    objRow.Cells[(int)MapperColName.MappedToValue_txt].Value = "Row Range " + StartRowXL + ":" + strEndxl;
                }
            }
            else
                objRow.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty;

            //- set the readonly flag of celss
            SetReadOnlyCellsInMapperRow(objRow);
            // This runs after the general read-only pass, so the Enable cell stays locked on
            // do-while rows whatever that pass decided.
            objRow.Cells[(int)MapperColName.Enable].ReadOnly = true;
            objLog.Debug("Setting Mapper row properties and returns it : Success");
            return objRow;
        }

        //--- This is for accomodating multilpe do-while in
        //--- single row. e.g. ZIBPIN may have do while loop on
        //     items and bankl detailas row.

        /// <summary>
        /// Write the Mapper row 
        /// </summary>
        /// <param name="pobjRow"></param>
        /// <param name="blnIncIndentLevel"></param>
        /// <remarks>on do while command we need to increment/decrement indent level</remarks>
        public override void WriteMapperRow(DataGridViewRow pobjRow, Boolean blnIncIndentLevel)
        {
            objLog.Debug("Setting Indent Level");
            // Each call moves the indent by exactly one level, so callers must pair increments and
            // decrements to return to the starting level.
            if (blnIncIndentLevel == true)
                IndentLevel = IndentLevel + 1;
            else
                IndentLevel = IndentLevel - 1;

            ((TextAndImageCell)pobjRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent Level : Success");
        }

        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            // Only Enable and Notes edits are stored. Edits to any other column are ignored for
            // this command.
            switch (pColName)
            {
                case (int)MapperColName.Enable:
                    Enable = (Boolean)pFormattedValue;
                    break;
                case (int)MapperColName.Notes:
                    // Notes are trimmed before they are stored, so surrounding spaces are not
                    // carried into the "+CN" text.
                    FreeText = pFormattedValue.ToString().Trim();
                    break;
            }
        }

        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
            // This acts as a toggle: an empty Screen_Expert text becomes "DO", and any other text
            // is cleared.
            if (pstrScreenExpertText.Length == 0)
            {
                pstrScreenExpertText = "DO";
            }
            else
            {
                pstrScreenExpertText = string.Empty;
            }
            pobjRow.Cells[(int)MapperColName.Screen_Expert].Value = pstrScreenExpertText;
        }


        #endregion
        #endregion

        #region IClonable Members
        object ICloneable.Clone()
        {
            // Gives ICloneable callers the same shallow copy as the typed Clone.
            return Clone();
        }
        #endregion

        #region Private Methods
        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }
        /// <summary>
        /// Validate the 
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <remarks>     
        ///** Check input string  :  cell based or column based 
        ///***syntax Col Based ,  master  ,  torw ,  lineItem  ,  <Index> 
        ///Syntax Cell Based ,  < Start row.cell:endrow > ,  <index> </pre> 
        ///</p> 
        ///</td> 
        ///</tr>            
        ///</table>           
        /// </remarks>
        private Boolean Parse_DoWhileLoop(string pstrCmd)
        {
            objLog.Debug("Validating Dowhile command, returns true if OK");
            Int16 lngPlusCN = -1;
            // The note is cut off before parsing, so commas or colons inside note text cannot
            // change how many comma parts there are.
            lngPlusCN = ((Int16)pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase));
            if (lngPlusCN >= 0)
                pstrCmd = pstrCmd.Substring(0, lngPlusCN);
            int lngPlusDoWhile = -1;
            Boolean blnCommandOk = true;
            pstrCmd = pstrCmd.Trim();

            // The leading "%" has already been turned into Enable by Parse. It is removed here so
            // the prefix check starts at the command word.
            if (pstrCmd.StartsWith("%"))
                pstrCmd = pstrCmd.Substring(1);

            // lngPlusDoWhile is the offset just past the command word. It is 9 for the spaced
            // spelling and 8 for "+DOWHILE", and each later Substring is measured from it.
            if (pstrCmd.Substring(0, 9).Equals("+DO WHILE",StringComparison.InvariantCultureIgnoreCase))           
                lngPlusDoWhile = 9;          
            else if (pstrCmd.Substring(0, 8).Equals("+DOWHILE", StringComparison.InvariantCultureIgnoreCase))
                lngPlusDoWhile = 8;          

            // The check skips exactly one character after the command word before looking for
            // "<dw>". So "+DoWhile <dw>…" selects the multiple-sheet parser, and blnCommandOk
            // stays true afterwards.
            if (pstrCmd.Substring(lngPlusDoWhile).Length > 4 && pstrCmd.Substring(lngPlusDoWhile + 1, 4).Equals("<dw>", StringComparison.InvariantCultureIgnoreCase))
            {
                ParseMultipleSheetCommand(pstrCmd, lngPlusDoWhile);
            }
            else
            {
                // The split runs on the whole command, so the first part still starts with the
                // command word. That is why part 0 is always cut from lngPlusDoWhile.
                String[] strArrStrings = pstrCmd.Split(',');
                // Both flags are reset so that state from a previous parse of this object does not
                // survive into the new form.
                _indexBasedLoop = false;
                _isMultipleSheet = false;
                // A single part must contain a colon. The text before the colon decides between a
                // row range and an ID range.
                if (strArrStrings.Length == 1) // Cell Based processing
                {
                    _cellBased = true;
                    int lngColonPos = pstrCmd.IndexOf(':');
                    int lngStartRow = 0;
                    if (lngColonPos > -1)
                    {
                        // A positive number before the colon means rows. Anything that does not
                        // parse to a positive number, such as "Q", is taken as an ID. For example,
                        // "+DoWhile 5:0" gives start "5" and end "0", while "+DoWhile Q:D" gives
                        // IDCol "Q" and line item "D".
                        int.TryParse(pstrCmd.Substring(lngPlusDoWhile, lngColonPos - lngPlusDoWhile), out lngStartRow);
                        if (lngStartRow > 0)
                        {
                            _idBased = false;
                            _endRowXL = pstrCmd.Substring(lngColonPos + 1).Trim();
                            _startRowXL = pstrCmd.Substring(lngPlusDoWhile, lngColonPos - lngPlusDoWhile).Trim();
                        }
                        else
                        {
                            _idBased = true;
                            _lineItemId = pstrCmd.Substring(lngColonPos + 1).Trim();
                            _iDCol = pstrCmd.Substring(lngPlusDoWhile, lngColonPos - lngPlusDoWhile).Trim();
                        }
                    }
                    else
                    {
                        // Without a colon there is no range, so the command is rejected even
                        // though _cellBased has already been set.
                        blnCommandOk = false;
                    }
                }
                else if (strArrStrings.Length == 2) //Cell based processing where index fields is also mentioned
                {
                    int lngStartRow;
                    int lngColonPos = strArrStrings[0].IndexOf(':');
                    _cellBased = true;
                    _indexBasedLoop = true;
                    // The second part is the index field with its first character, the "#" written
                    // by ToString, removed. For example, " #POS" becomes "POS".
                    _indexField = strArrStrings[1].Trim().Substring(1);
                    if (lngColonPos > -1)
                    {
                        // The colon position is found in part 0 but used on the whole command.
                        // This works because part 0 is the start of pstrCmd.
                        int.TryParse(pstrCmd.Substring(lngPlusDoWhile, lngColonPos - lngPlusDoWhile), out lngStartRow);
                        if (lngStartRow > 0)
                        {
                            _idBased = false;
                            _endRowXL = strArrStrings[0].Substring(lngColonPos + 1).Trim();
                            _startRowXL = strArrStrings[0].Substring(lngPlusDoWhile, lngColonPos - lngPlusDoWhile).Trim();
                        }
                        else
                        {
                            _idBased = true;
                            _lineItemId = strArrStrings[0].Substring(lngColonPos + 1).Trim();
                            _iDCol = strArrStrings[0].Substring(lngPlusDoWhile, lngColonPos - lngPlusDoWhile).Trim();
                        }
                    }
                    else
                    {
                        blnCommandOk = false;
                    }
                }
                else if (strArrStrings.Length >= 3 && strArrStrings.Length <= 4)
                {
                    _cellBased = false;
                    _iDCol = strArrStrings[0].Substring(lngPlusDoWhile).Trim();
                    _headerRowId = strArrStrings[1].Trim();
                    _lineItemId = strArrStrings[2].Trim();
                    if (strArrStrings.Length == 4)
                    {
                        _indexBasedLoop = true;
                        // The first character, the "#" written by ToString, is dropped after
                        // trimming.
                        _indexField = strArrStrings[3].Trim().Substring(1);
                    }

                    // Equal header and line item ids would make header and detail rows impossible
                    // to tell apart. The column fields are blanked and the command is rejected.
                    if (_headerRowId == _lineItemId)
                    {
                        _iDCol = string.Empty;
                        _headerRowId = string.Empty;
                        _lineItemId = string.Empty;
                        _indexBasedLoop = false;
                        _indexField = string.Empty;
                        blnCommandOk = false;
                    }
                }
                else
                {
                    // Five or more comma parts match no form.
                    blnCommandOk = false;
                }
            }
            return blnCommandOk;
        }

        private void ParseMultipleSheetCommand(string pstrCmd, int pStartIndex)
        {
            try
            {
                // One separator character after the command word is skipped, so the XML text
                // starts at "<dw>".
                String cmd = pstrCmd.Substring(pStartIndex + 1);
                _isMultipleSheet = true;
                // Child elements of the root are matched by local name, in any order. Unknown
                // names are ignored, and a missing element leaves that field unchanged.
                var xml = from xmlData in XElement.Parse(cmd).Elements() select xmlData;
                foreach (var item in xml)
                {
                    switch (item.Name.LocalName)
                    {
                        case "hsn":
                            _headerSheetName = item.Value.Trim();
                            break;
                        case "psn":
                            _parentSheetName = item.Value.Trim();
                            break;
                        case "pcn":
                            _parentColumName = item.Value.Trim();
                            break;
                        case "csn":
                            _currentSheetName = item.Value.Trim();
                            break;
                        case "ccn":
                            _currentColumnName = item.Value.Trim();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error("Error occured during Multiple sheet parsing", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sheet and column names are XML-escaped, so ParseMultipleSheetCommand reads back a name
        /// containing "&lt;" or "&amp;".
        /// </summary>
        private string CreateMultipleSheetXML()
        {
            StringBuilder xmlString = new StringBuilder();
            try
            {
                xmlString.Append(string.Empty);
                // The elements are always written in the order hsn, psn, pcn, csn, ccn, each
                // holding one field. For example: "<dw><hsn>Sheet1</hsn>…<ccn>B</ccn></dw>".
                xmlString.Append("<dw>");
                xmlString.Append("<hsn>");
                xmlString.Append(System.Security.SecurityElement.Escape(_headerSheetName));
                xmlString.Append("</hsn>");
                xmlString.Append("<psn>");
                xmlString.Append(System.Security.SecurityElement.Escape(_parentSheetName));
                xmlString.Append("</psn>");
                xmlString.Append("<pcn>");
                xmlString.Append(System.Security.SecurityElement.Escape(_parentColumName));
                xmlString.Append("</pcn>");
                xmlString.Append("<csn>");
                xmlString.Append(System.Security.SecurityElement.Escape(_currentSheetName));
                xmlString.Append("</csn>");
                xmlString.Append("<ccn>");
                xmlString.Append(System.Security.SecurityElement.Escape(_currentColumnName));
                xmlString.Append("</ccn>");
                xmlString.Append("</dw>");
            }
            catch (Exception ex)
            {
                objLog.Error("Error occured during Multiple sheet XML creation for ToString.", ex);
                throw ex;
            }
            
            return xmlString.ToString();
        }

        #endregion
    }

    #endregion

    #region ConditionNote

    /// <summary>
    /// A command that only carries note text. It is parsed from and written as "+CN" followed by
    /// the note.
    /// </summary>
    [Serializable]
    public sealed class ConstructNote : ShuttleCommand
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public ConstructNote()
            : base()
        {
        }

        public ConstructNote(string pstrNewNoteValue)
            : base()
        {
            objLog.Info("Start ConditionNote Constructor");
            FreeText = pstrNewNoteValue;
            objLog.Info("End ConditionNote Constructor");
        }

        /// <summary>
        /// Only the text after "+CN" is read. LineNo, IndentLevel and Enable are not set here. If
        /// "+CN" is absent, FreeText is left as it was.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Info("Start ConditionNote Parse");
            Int16 lngPlusCN = -1;
            lngPlusCN = ((Int16)pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase));
            if (lngPlusCN >= 0)
                FreeText = pstrCmd.Substring(lngPlusCN + 3);

            objLog.Info("End ConditionNote Parse");
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string of ConditionNote command");
            String strRetVar = string.Empty;
            // For example, FreeText " check" gives "+CN check", matching what Parse read. An empty
            // note gives an empty string, so no line is written for it.
            strRetVar = FreeText.Length > 0 ? "+CN" + FreeText : string.Empty;
            return strRetVar;
        }
    }

    #endregion

    #region MappingPattern

    /// <summary>
    /// Script setting written as "&amp;MAPPINGPATTERN:" followed by the numeric value of
    /// MappingPatternType.
    /// </summary>
    [Serializable]
    public sealed class MappingPattern : ShuttleCommand
    {
        private MappingPatternType _pattern;

        public MappingPattern()
            : base()
        {

        }

        public MappingPattern(Int16 pshtValue)
            : base()
        {
            // The Int16 is cast straight to the enum with no range check, so any value is stored.
            _pattern = (MappingPatternType)pshtValue;
        }

        public MappingPatternType Pattern
        {
            get
            {
                return _pattern;
            }

            set
            {
                if (_pattern != value)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _pattern = value;
            }
        }

        /// <summary>
        /// Equality depends only on the runtime type, so any two MappingPattern objects are equal
        /// whatever their Pattern. The constant hash agrees with this.
        /// </summary>
        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            // Parse assigns through the Pattern property, so a parse that changes the stored value
            // also raises both change flags.
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            ErrorneousText[0] = String.Empty;
            Pattern = MappingPatternType.ColumnBased;
            // Only the part after the first ":" is looked at. "1" selects CellBased, and "0", a
            // missing value or any other text leaves ColumnBased.
            String[] pstrArrMappingPattern = pstrCmd.Trim().Split(':');

            if (pstrArrMappingPattern.Length > 1)
            {
                if (pstrArrMappingPattern[1].Equals("0", StringComparison.InvariantCultureIgnoreCase))
                {
                    Pattern = MappingPatternType.ColumnBased;
                }
                else if (pstrArrMappingPattern[1].Equals("1", StringComparison.InvariantCultureIgnoreCase))
                {
                    Pattern = MappingPatternType.CellBased;
                    return;
                }
            }
        }

        public override string ToString()
        {
            // The "d" format writes the enum's numeric value, which Parse then compares with "0"
            // and "1".
            return "&MAPPINGPATTERN:" + Pattern.ToString("d");
        }

        protected override void EnableCmd(Boolean pblnValue)
        {
            base.EnableCmd(pblnValue);
        }
    }

    #endregion

    #region MultipleSheetMapping

    /// <summary>
    /// Script setting for the sheet type and the name of the header sheet. It is written as an
    /// "&amp;" followed by a &lt;SHEETTYPE&gt; XML element.
    /// </summary>
    [Serializable]
    public sealed class MultipleSheetMapping : ShuttleCommand
    {
        private MapperSheetType _pattern;
        private String _headerSheet = string.Empty;
        public MultipleSheetMapping()
            : base()
        {

        }

        public MultipleSheetMapping(Int16 pshtValue)
            : base()
        {
            // This constructor also sets the header sheet to "sheet1". The default constructor
            // leaves it empty.
            _pattern = (MapperSheetType)pshtValue;
            _headerSheet = "sheet1";
        }
        public String HeaderSheet
        {
            get
            {
                return _headerSheet;
            }

            set
            {
                if (_headerSheet != value)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _headerSheet = value;
            }
        }

        public MapperSheetType SheetType
        {
            get
            {
                return _pattern;
            }

            set
            {
                if (_pattern != value)
                {
                    TxScript.DataChanged = true;
                    TxScript.MapperDataChanged = true;
                }
                _pattern = value;
            }
        }

        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Parse sets the fields directly, not through the properties, so loading a script never
        /// raises the change flags here.
        /// </summary>
        public override void Parse(string commandToParse, int plngLineNo, int pintIndentLevel)
        {
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            ErrorneousText[0] = String.Empty;
            // The sheet type falls back to Native when the XML has no TypeVal element. A missing
            // HeaderSheet keeps the previous value.
            _pattern = MapperSheetType.Native;
            try
            {
                // The first character, the "&" that ToString adds, is skipped so that the rest
                // parses as XML rooted at SHEETTYPE.
                var xml = from xmlData in XElement.Parse(commandToParse.Substring(1)).Elements() select xmlData;
                foreach (var item in xml)
                {
                    switch (item.Name.LocalName)
                    {
                        case "TypeVal":
                            // TypeVal holds the enum's numeric value. Text that is not a number
                            // makes Convert.ToInt16 throw, and the catch below rethrows it.
                            _pattern = (MapperSheetType)Convert.ToInt16(item.Value.Trim());
                            break;
                        case "HeaderSheet":
                            _headerSheet = item.Value.Trim();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override string ToString()
        {
            StringBuilder xmlString = new StringBuilder();
            try
            {
                xmlString.Append(string.Empty);
                // For example, the output looks like
                // "&<SHEETTYPE><TypeVal>n</TypeVal><HeaderSheet>sheet1</HeaderSheet></SHEETTYPE>".
                xmlString.Append("&<SHEETTYPE>");
                xmlString.Append("<TypeVal>");
                xmlString.Append(_pattern.ToString("d"));
                xmlString.Append("</TypeVal>");
                xmlString.Append("<HeaderSheet>");
                xmlString.Append(_headerSheet);
                xmlString.Append("</HeaderSheet>");
                xmlString.Append("</SHEETTYPE>");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return xmlString.ToString();
        }

        protected override void EnableCmd(Boolean pblnValue)
        {
            base.EnableCmd(pblnValue);
        }
    }

    #endregion

    #region StartRow

    /// <summary>
    /// Script setting for the first data row, written as "+SR" followed by the row number.
    /// </summary>
    [Serializable]
    public sealed class StartRow : ShuttleCommand
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The field stays 0 only after the default constructor. Both the setter and Parse clamp to
        /// at least 1.
        /// </summary>
        private long _number;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public StartRow()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        public StartRow(long pNumber)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called");
            this.Number = pNumber;
        }

        #region Properties
        public Int64 Number
        {
            get
            {
                return _number;
            }

            set
            {
                // Zero and negative values are raised to 1, so "+SR0" and "+SR-5" both load as row
                // 1.
                if (value <= 0)
                    value = 1;

                // Only the general DataChanged flag is raised here. MapperDataChanged is not
                // touched.
                if (value != _number)
                {
                    TxScript.DataChanged = true;
                }
                _number = value;
            }
        }

        #endregion

        #region Methods
        #region Public Methods
        //'Purpose: To parse the string read from the file;encode it into enu values in the object
        //'
        //'Entry conditions: pstrCmd holds the string
        //'Exit conditions: None
        //'Inputs: None
        //'Outputs: object properties set
        //'Error %/Warn #/Succ- Condition: None
        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - StartRow");
            // TryParse writes straight into the field. The assignment through Number afterwards
            // only changes anything when clamping applies. For example, "+SR7" leaves the script
            // unmarked, while "+SR0" becomes 1 and sets DataChanged.
            Int64.TryParse(pstrCmd.Substring(3), out _number); 
            Number = _number;
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string - StartRow");
            // A null result means the row was never set, which happens only after the default
            // constructor.
            if (_number == 0)
                return null;
            else
                return "+SR" + _number.ToString();
        }
        #endregion
        #endregion

        #region Private Methods
        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion
    }

    #endregion

    #region StopAfterRow
    /// <summary>
    /// Script setting for how many rows to process, written as "+SA" followed by the count.
    /// </summary>
    [Serializable]
    public sealed class StopAfterRow : ShuttleCommand
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private long _number;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public StopAfterRow()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        public StopAfterRow(long pNumber)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called");
            this.Number = pNumber;
        }

        #region Properties
        public Int64 Number
        {
            get
            {
                return this._number;
            }

            set
            {
                // Negative counts are raised to 0, so a value of 0 or below is stored as 0 and
                // written as "+SA0".
                if (value <= 0)
                    value = 0;

                if (value != _number)
                {
                    TxScript.DataChanged = true;
                }
                _number = value;
            }
        }

        #endregion

        #region Methods
        #region Public Methods
        //'Purpose: To parse the string read from the file to encode the stop after row command
        //'
        //'Entry conditions: pstrCmd holds the string
        //'Exit conditions: None
        //'Inputs: None
        //'Outputs: object properties set
        //'Error %/Warn #/Succ- Condition: None
        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - StopAfterRow");
            // This works the same way as StartRow.Parse. Text that is not a number leaves 0 and
            // makes no change, and a negative count is clamped to 0, which sets DataChanged.
            Int64.TryParse(pstrCmd.Substring(3), out _number);
            Number = _number;
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;

        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string - StopAfterRow");
            if (_number < 0)
                return null;
            else
                return "+SA" + _number.ToString();
        }
        #endregion
        #endregion
        #region Private Methods
        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion
    }

    #endregion

    #region StartStopRow
    /// <summary>
    /// Holds row ranges as text such as "5:14,20:0". It supports both a direct range string and one
    /// built from a start row and a count.
    /// </summary>
    [Serializable]
    public sealed class RangeOfRows : ShuttleCommand
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private String _range = string.Empty;


        public RangeOfRows()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        public RangeOfRows(String pstrRange)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called");
            this._range = pstrRange;
        }

        public RangeOfRows(long plngStartRow, long plngStopAfterRows)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called");
            // The end row is the last row included. For example, start 5 with count 10 gives
            // "5:14". A count of 0 or below gives "5:0", meaning open-ended.
            if (plngStopAfterRows > 0)
                this._range = plngStartRow.ToString() + ":" + Convert.ToString(plngStartRow + plngStopAfterRows - 1);
            else
                this._range = plngStartRow.ToString() + ":0";
        }

        #region Properties
        public String Range
        {
            get
            {
                return _range;
            }

            set
            {
                // Unlike the other setters in this file, assigning Range does not raise the change
                // flags.
                _range = value;
            }
        }

        #endregion
        #region Methods
        #region Public Methods
        // Purpose: To check the object equality
        // 
        // Entry conditions: None
        // Exit conditions: None
        // Inputs: None
        // Outputs: returns TRUE/FALSE
        // Error %/Warn #/Succ- Condition: None
        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
        }


        public override string ToString()
        {
            return null;
        }

        /// <summary>
        /// The ranges as [n, 2] start and end rows. Ranges are separated by commas; an end of 0
        /// means the end of the column.
        /// </summary>
        public long[,] GetRangeArray()
        {
            // Empty entries are dropped, so an empty range gives a zero-length array. Text such as
            // "5:14,,20" gives two ranges.
            string[] strRanges = _range.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            long[,] lngRangeArray = new long[strRanges.Length, 2];
            for (int intIndex = 0; intIndex < strRanges.Length; intIndex++)
            {
                string[] strRows = strRanges[intIndex].Split(':');
                // A non-numeric row makes Convert.ToInt64 throw FormatException, and no partial
                // array is returned.
                lngRangeArray[intIndex, 0] = Convert.ToInt64(strRows[0].Trim());
                // A range with no colon gets end 0. For example, "5:14,20" becomes
                // {{5,14},{20,0}}.
                lngRangeArray[intIndex, 1] = strRows.Length > 1 ? Convert.ToInt64(strRows[1].Trim()) : 0;
            }
            return lngRangeArray;
        }
        #endregion
        #endregion

        #region Private Methods
        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion
    }

    #endregion

    #region SAPGuiRelease
    /// <summary>
    /// Script setting for the release, written as "+RL" followed by its text. The text is kept as
    /// written, alongside a number produced from it by UtilityFunctions.GetVal.
    /// </summary>
    [Serializable]
    public sealed class SAPGuiRelease : ShuttleCommand
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Int32 _version;
        private String _versionString;

        public SAPGuiRelease()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        public SAPGuiRelease(String pstrText)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called");
            // The original text is kept so that ToString writes back exactly what was given,
            // whatever number GetVal produces.
            this._versionString = pstrText;
            this._version = UtilityFunctions.GetVal(pstrText);
        }

        #region Properties
        public Int32 Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public String VersionString
        {
            get
            {
                return _versionString;
            }
            set
            {
                _versionString = value;
            }
        }

        #endregion
        #region Methods
        #region Public Methods
        // Purpose: To check the object equality
        // 
        // Entry conditions: None
        // Exit conditions: None
        // Inputs: None
        // Outputs: returns TRUE/FALSE
        // Error %/Warn #/Succ- Condition: None
        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - SAP Gui release");
            // The three-character marker is removed and the rest is trimmed. That same trimmed
            // text is passed to GetVal.
            _versionString = pstrCmd.Substring(3).Trim();
            this._version = UtilityFunctions.GetVal(pstrCmd.Substring(3).Trim());
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string - SAP Gui release");
            return "+RL" + _versionString;
        }
        #endregion
        #endregion

        #region Private Methods
        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion
    }

    #endregion

    #region TxVersion
    /// <summary>
    /// Script setting for the tool version, written as "+TV" followed by its text.
    /// </summary>
    [Serializable]
    public sealed class TxVersion : ShuttleCommand
    {
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private String _text = string.Empty;


        public TxVersion()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        public TxVersion(String pText)
            : base()
        {
            objLog.Debug("OverLoaded Constructor Called");
            this._text = pText;
        }

        #region Properties
        public String Text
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

        #endregion
        #region Methods
        #region Public Methods
        //'Purpose: To check the object equality
        //'
        //'Entry conditions: None
        //'Exit conditions: None
        //'Inputs: None
        //'Outputs: returns TRUE/FALSE
        //'Error %/Warn #/Succ- Condition: None
        public override Boolean Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - Version of TxShuttle");
            // The text after the three-character marker is trimmed. An empty result is a syntax
            // error rather than an exception.
            _text = pstrCmd.Substring(3).Trim();
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            ClearErrorneousText();
            // The error message is formatted with the running application edition. _text is still
            // stored, so ToString writes just "+TV".
            if (_text.Length == 0)
                this.ErrorneousText[0] = String.Format(Resource.ShuttleResource.IDS_SyntaxError_TxVersion, TxApp.ApplicationEdition.ToString());
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string - Version of TxShuttle");
            return "+TV" + _text;
        }
        #endregion
        #endregion
        #region Private Methods
        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion
    }

    #endregion

}
