/*
 * Reads and writes one do-while loop command line in one of three shapes. The column shape carries
 * an id column, a header row id and a line item id. The cell shape carries either start and end
 * rows or an id column and a line id, split by a colon, and both of these shapes can take an
 * optional index field after "#". The multi-sheet shape carries an XML payload in a <dw> element.
 * Parse takes the "+CN" comment text and reads the "%" disable marker, then Parse_DoWhileLoop
 * picks the shape and fills the fields. ToString rebuilds the line from the same _isMultipleSheet,
 * _cellBased and _idBased flags, so those flags decide which fields are in use.
 */
using System;
using System.Windows.Forms;
using log4net;
using System.Reflection;
using System.Xml.Linq;
using Talberen.Transaction.MetaDataReader.Resource;
using System.Linq;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class DoWhileCmd : ShuttleCommand, ICloneable
    {
        #region Datamember Declarations
        /// <summary>
        /// One logger is shared by every instance and is tagged with this class's type.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The defaults "A", "H" and "D" stay in effect for the default constructor until Parse or
        /// a setter replaces them, and the column shape of ToString prints them.
        /// </summary>
        private string _iDCol = "A";
        private string _headerRowId = "H";
        private string _lineItemId = "D";
        /// <summary>
        /// When true, ToString appends ",#" and the index field; Parse sets it only when an extra
        /// comma part is present.
        /// </summary>
        private bool _indexBasedLoop;
        private string _startRowXL = string.Empty;
        private string _endRowXL = string.Empty;
        private string _indexField = string.Empty;
        /// <summary>
        /// These two flags are only read when _isMultipleSheet is false, and _idBased only matters
        /// when _cellBased is true.
        /// </summary>
        private bool _idBased;
        private bool _cellBased;

        // For Multiple sheet mapping
        private bool _isMultipleSheet;
        /// <summary>
        /// In the multi-sheet shape these five values travel as the child elements hsn, psn, pcn,
        /// csn and ccn of the &lt;dw&gt; payload.
        /// </summary>
        private string _headerSheetName = string.Empty;
        private string _parentSheetName = string.Empty;
        private string _parentColumName = string.Empty;
        private string _currentSheetName = string.Empty;
        private string _currentColumnName = string.Empty;
        #endregion

        #region Properties
        /*  retun true if the current do while mapping type is CELL. */
        public bool CellBased { get { return _cellBased; } set { _cellBased = value; } }
        /*  return true if the current do while mapping type is ID */
        public bool IdBased { get { return _idBased; } set { _idBased = value; } }
        public string IDCol { get { return _iDCol; } set { _iDCol = value; } }
        public string HeaderRowId { get { return _headerRowId; } set { _headerRowId = value; } }
        public string LineItemId { get { return _lineItemId; } set { _lineItemId = value; } }

        /// <summary>
        /// StartRowXL and EndRowXL are only written by ToString when the command is cell based and
        /// not id based.
        /// </summary>
        public string StartRowXL { get { return _startRowXL; } set { _startRowXL = value; } }
        public string EndRowXL { get { return _endRowXL; } set { _endRowXL = value; } }
        public bool IndexBasedLoop { get { return _indexBasedLoop; } set { _indexBasedLoop = value; } }

        public string IndexField { get { return _indexField; } set { _indexField = value; } }

        // For Multiple sheet mapping
        public string HeaderSheetName { get { return _headerSheetName; } set { _headerSheetName = value; } }
        public string ParentSheetName { get { return _parentSheetName; } set { _parentSheetName = value; } }
        public string ParentColumName { get { return _parentColumName; } set { _parentColumName = value; } }
        public string CurrentSheetName { get { return _currentSheetName; } set { _currentSheetName = value; } }
        public string CurrentColumnName { get { return _currentColumnName; } set { _currentColumnName = value; } }
        public bool IsMultipleSheet { get { return _isMultipleSheet; } set { _isMultipleSheet = value; } }
        #endregion

        #region Constructor

        /// <summary>
        /// Every constructor marks the row as a do-while row, and Parse sets it again.
        /// </summary>
        public DoWhileCmd()
        {
            objLog.Debug("Default Constructor Called");
            RowType = EnuRowType.DOWHILE_ROW;
        }

        // For Column mapping.
        public DoWhileCmd(string pIDCol, string pHeaderRowId, string pLineItemId, bool pblnIndexBasedLoop, string pstrIndexField)
        {
            // The column-mapping constructor leaves _cellBased false, so ToString emits the comma
            // form "id,header,line".
            objLog.Debug("OverLoaded Constructor Called");
            RowType = EnuRowType.DOWHILE_ROW;
            _iDCol = pIDCol;
            _headerRowId = pHeaderRowId;
            _lineItemId = pLineItemId;
            _indexBasedLoop = pblnIndexBasedLoop;
            _indexField = pstrIndexField;
        }

        // For Cell mapping.
        public DoWhileCmd(string pstrStartRowXLorID, string pstrEndRowXLorLineID, bool pblnIndexBasedLoop, string pstrIndexField, bool pblnIdBased)
        {
            objLog.Debug("OverLoaded Constructor Called for Cell based mapping.");
            RowType = EnuRowType.DOWHILE_ROW;
            _indexField = pstrIndexField;
            _idBased = pblnIdBased;
            _cellBased = true;
            _indexBasedLoop = pblnIndexBasedLoop;
            // The two leading strings go into the id column and line id fields when id based, and
            // into the start and end row fields otherwise.
            if (pblnIdBased)
            {
                _iDCol = pstrStartRowXLorID;
                _lineItemId = pstrEndRowXLorLineID;
            }
            else
            {
                _startRowXL = pstrStartRowXLorID;
                _endRowXL = pstrEndRowXLorLineID;
            }
        }

        // For Multiple sheet mapping.
        public DoWhileCmd(string pHeaderSheetName, string pParentSheetName, string pParentColumn, string pCurrentSheetName, string pCurrentColumnName)
        {
            // Setting _isMultipleSheet makes ToString emit the XML payload and ignore the cell and
            // column fields.
            objLog.Debug("OverLoaded Constructor for DoWhileCmd for Multiple Sheet");
            RowType = EnuRowType.DOWHILE_ROW;
            _headerSheetName = pHeaderSheetName;
            _parentSheetName = pParentSheetName;
            _parentColumName = pParentColumn;
            _currentSheetName = pCurrentSheetName;
            _currentColumnName = pCurrentColumnName;
            _isMultipleSheet = true;
        }        
        #endregion

        #region Methods

        // 200707 upgrade: single function for cell and old column based
        // parsing logic to generate from string to object members.
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing Do-While Command");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            RowType = EnuRowType.DOWHILE_ROW;

            // Initialize the command as Enable or Disable at run time.
            // replaced "txtdoctime" with "%" to support WS and SS file behaviour.

            Enable = (pstrCmd.StartsWith("%") ? false : true);

            #region Free Text
            // Everything after the first "+CN", matched ignoring case, becomes FreeText. For
            // "+DoWhile A:D+CN note" that is " note", with its leading space kept.
            Int16 sintPos = -1;
            sintPos = (Int16)pstrCmd.IndexOf("+CN",
               StringComparison.OrdinalIgnoreCase);

            // Serialize the freetext, if any
            if (sintPos >= 0)
            {
                FreeText = pstrCmd.Substring(sintPos + 3);
            }
            #endregion Free Text

            // Errors are cleared before validation, so a line that parses cleanly leaves no stale
            // message; on failure, slot 0 gets the do-while syntax error.
            ClearErrorneousText();
            if (!Parse_DoWhileLoop(pstrCmd))
            {
                ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_DoWhile;
            }
        }

        /// <summary>
        /// In the example with Enable false, cell and id based, _iDCol "A", _lineItemId "D" and
        /// index "X", the result is "%+DoWhile A:D,#X". In the column shape with defaults, it is
        /// "+DoWhile A,H,D". Parse reads both forms back.
        /// </summary>
        public override string ToString()
        {
            objLog.Debug("Getting Command string of Do-While command");
            string strCmd = string.Empty;
            if (!_isMultipleSheet)
            {
                if (_cellBased)
                {
                    // CELLID ID
                    if (_idBased)
                    {
                        strCmd = ((Enable) ? string.Empty : "%") + "+DoWhile " + _iDCol +
                            ":" + _lineItemId;
                    }
                    // CELL
                    else
                    {
                        strCmd = ((Enable) ? string.Empty : "%") + "+DoWhile " + _startRowXL.ToString()
                            + ":" + _endRowXL.ToString();
                    }
                }
                else
                {
                    // Old COLUMN BASED
                    strCmd = ((Enable) ? string.Empty : "%") + "+DoWhile " + _iDCol + "," +
                        _headerRowId + "," + _lineItemId;
                }

                //Index Check
                strCmd += (_indexBasedLoop) ? ",#" + _indexField : string.Empty;
            }
            else
            {
                strCmd = ((Enable) ? string.Empty : "%") + "+DoWhile " + CreateMultipleSheetXML();
            }
            return strCmd;
        }

        // return true if lineitemId matches for Process method
        public bool Process(string pLineItemId)
        {
            // The loop matches a line when its id equals the stored line item id, ignoring case.
            return _lineItemId.Equals(pLineItemId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy of every field, base class fields included.
        /// </summary>
        public DoWhileCmd Clone()
        {
           return (this.MemberwiseClone() as DoWhileCmd);
        }

        /// <summary>
        /// Write loop data to DataGridView
        /// </summary>
        /// <param name="pColName"></param>
        /// <param name="pFormattedValue"></param>
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            // Only the toggle and comment columns are handled, and any other column index is
            // ignored. The toggle value is cast straight to Boolean.
            var colIndex = pColName;
            switch (colIndex)
            {
                case ((int)MapperColumns.ToggleExecution):
                    Enable = (Boolean)pFormattedValue;
                    break;
                case ((int)MapperColumns.Comment):
                    FreeText = pFormattedValue.ToString().Trim();
                    break;
            }
        }

        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
            // An empty incoming text writes "DO" into the SAP cell, and any non-empty text clears
            // it.
            if (pstrScreenExpertText.Length == 0)
            {
                pstrScreenExpertText = "DO";
            }
            else
            {
                pstrScreenExpertText = string.Empty;
            }
            pobjRow.Cells[(int)MapperColumns.SAP].Value = pstrScreenExpertText;
        }

        /// <summary>
        /// The explicit ICloneable member hands back the typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        protected override void EnableCmd(Boolean pblnValue)
        {
            this.Enable = pblnValue;
        }

        private bool Parse_DoWhileLoop(string pstrCmd)
        {
            objLog.Debug("Validating Dowhile command, returns true if OK");
            #region Free Text
            // Parse passes the whole line, so the "+CN" comment is cut off again here before the
            // loop syntax is read.
            Int16 sintPos = -1;
            // For Serializing the freetext, if any
            sintPos = (Int16)pstrCmd.IndexOf("+CN",
               StringComparison.OrdinalIgnoreCase);

            // Strip the freetext, if any
            if (sintPos >= 0)
            {
                pstrCmd = pstrCmd.Substring(0, sintPos);
            }
            #endregion Free Text

            #region Variables
            int intStartPos = -1;
            bool blnRetVal = true;
            #endregion

            #region Remove Indent/deatched text
            // Indentation and the leading "%" disable marker are removed so the keyword starts at
            // index 0.
            pstrCmd = pstrCmd.Trim();
            if (pstrCmd.StartsWith("%"))
            {
                pstrCmd = pstrCmd.Substring(1);
            }
            #endregion

            #region Command check +doWhile/+do while
            // The spaced and unspaced keywords differ in length, so intStartPos points just past
            // whichever one matched, at 9 or at 8.
            if (pstrCmd.Substring(0, 9).Equals("+DO WHILE", StringComparison.InvariantCultureIgnoreCase))
            {
                intStartPos = 9;
            }
            else if (pstrCmd.Substring(0, 8).Equals("+DOWHILE", StringComparison.InvariantCultureIgnoreCase))
            {
                intStartPos = 8;
            }
            #endregion

            // One separator character after the keyword is skipped before "<dw>" is checked. For
            // "+DoWhile <dw>…", intStartPos is 8, and Substring(9, 4) is "<dw>".
            if (pstrCmd.Substring(intStartPos).Length > 4 && pstrCmd.Substring(intStartPos + 1, 4).Equals("<dw>", StringComparison.InvariantCultureIgnoreCase))
            {
                ParseMultipleSheetCommand(pstrCmd, intStartPos);
            }
            else
            {
                #region Split commands
                // The number of comma parts picks the shape: one part for cell without index, two
                // for cell with index, three or four for column. Any other count fails.
                string[] arrParts = pstrCmd.Split(new char[] { ',' });
                #endregion

                // The index and multi-sheet flags are reset here so that a line without them does
                // not keep a value from an earlier parse.
                _indexBasedLoop = false;
                _isMultipleSheet = false;
                // cell ID based. 
                if (arrParts.Length == 1)
                {
                    _cellBased = true;

                    // The text between the keyword and the colon is tried as an integer. A
                    // positive number means start and end rows, while zero or non-numeric text
                    // means an id column and line id. For "+DoWhile 5:20" the left side " 5"
                    // parses to 5, so the start is "5" and the end is "20". For "+DoWhile A:D" it
                    // fails, so the id column is "A" and the line id is "D".
                    var lngSplitPos = pstrCmd.IndexOf(':');
                    if (lngSplitPos > -1)
                    {
                        int idInt;
                        int.TryParse(pstrCmd.Substring(intStartPos, lngSplitPos - intStartPos), out idInt);
                        if (idInt > 0)// if passing cell numeric id
                        {
                            _idBased = false;
                            _endRowXL = pstrCmd.Substring(lngSplitPos + 1).Trim();
                            _startRowXL = pstrCmd.Substring(intStartPos, lngSplitPos - intStartPos).Trim();
                        }
                        else
                        {
                            _idBased = true;
                            _lineItemId = pstrCmd.Substring(lngSplitPos + 1).Trim();
                            _iDCol = pstrCmd.Substring(intStartPos, lngSplitPos - intStartPos).Trim();
                        }
                    }
                    else
                    {
                        blnRetVal = false;
                    }
                }
                else if (arrParts.Length == 2)
                {
                    // arrParts[0] still begins with the keyword, so colon positions and
                    // intStartPos line up with the full command. For "+DoWhile A:D,#X" the index
                    // field is "X", since the first character, "#", is dropped.
                    var lngSplitPos = arrParts[0].IndexOf(':');
                    _cellBased = true;
                    _indexBasedLoop = true;
                    _indexField = arrParts[1].Trim().Substring(1);
                    if (lngSplitPos > -1)
                    {
                        int idInt;
                        int.TryParse(pstrCmd.Substring(intStartPos, lngSplitPos - intStartPos), out idInt);
                        if (idInt > 0) // if passing cell numeric id
                        {
                            _idBased = false;
                            _endRowXL = arrParts[0].Substring(lngSplitPos + 1).Trim();
                            _startRowXL = arrParts[0].Substring(intStartPos, lngSplitPos - intStartPos).Trim();
                        }
                        else
                        {
                            _idBased = true;
                            _lineItemId = arrParts[0].Substring(lngSplitPos + 1).Trim();
                            _iDCol = arrParts[0].Substring(intStartPos, lngSplitPos - intStartPos).Trim();
                        }
                    }
                    else
                    {
                        blnRetVal = false;
                    }
                }
                // old column mapping
                else if (arrParts.Length >= 3 && arrParts.Length <= 4)
                {
                    _cellBased = false;
                    // The column shape takes the id column from the first part after the keyword.
                    // For "+DoWhile A,H,D,#I" the id column is "A", the header id is "H", the line
                    // id is "D" and the index is "I".
                    _iDCol = arrParts[0].Substring(intStartPos).Trim();
                    _headerRowId = arrParts[1].Trim();
                    _lineItemId = arrParts[2].Trim();
                    if (arrParts.Length == 4)
                    {
                        _indexBasedLoop = true;
                        _indexField = arrParts[3].Trim().Substring(1);
                    }

                    // A header id equal to the line id, compared case-sensitively, can't tell
                    // header rows from line rows. So the column fields are blanked and the line is
                    // reported as invalid.
                    if (_headerRowId == _lineItemId)
                    {
                        _iDCol = string.Empty;
                        _headerRowId = string.Empty;
                        _lineItemId = string.Empty;
                        _indexBasedLoop = false;
                        _indexField = string.Empty;
                        blnRetVal = false;
                    }
                }
                else
                {
                    // With zero or more than four comma parts, the line can't be read in any
                    // shape.
                    blnRetVal = false;
                }
            }

            return blnRetVal;
        }

        /// <summary>
        /// The XML starts one character after the keyword. Child elements are matched by local
        /// name: unknown ones are ignored, and missing ones keep their earlier values. Any parse
        /// error is logged and thrown on to the caller.
        /// </summary>
        private void ParseMultipleSheetCommand(string pstrCmd, int pStartIndex)
        {
            try
            {
                string xmlString = pstrCmd.Substring(pStartIndex + 1);
                _isMultipleSheet = true;
                var lstArrangements = XElement.Parse(xmlString).Elements().Select(c => c);
                foreach (XElement item in lstArrangements)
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
            catch (Exception e)
            {
                objLog.Error("Error occured during Multiple sheet parsing", e);
                throw e;
            }
        }

        /// <summary>
        /// Each value is escaped with SecurityElement.Escape so characters such as "&lt;" or
        /// "&amp;" in sheet names stay valid XML. All five elements are always written, in a fixed
        /// order, and ParseMultipleSheetCommand reads that order back.
        /// </summary>
        private string CreateMultipleSheetXML()
        {
            System.Text.StringBuilder strBuild = new System.Text.StringBuilder();
            try
            {
                strBuild.Append(string.Empty);
                strBuild.Append("<dw>");
                strBuild.Append("<hsn>");
                strBuild.Append(System.Security.SecurityElement.Escape(_headerSheetName));
                strBuild.Append("</hsn>");
                strBuild.Append("<psn>");
                strBuild.Append(System.Security.SecurityElement.Escape(_parentSheetName));
                strBuild.Append("</psn>");
                strBuild.Append("<pcn>");
                strBuild.Append(System.Security.SecurityElement.Escape(_parentColumName));
                strBuild.Append("</pcn>");
                strBuild.Append("<csn>");
                strBuild.Append(System.Security.SecurityElement.Escape(_currentSheetName));
                strBuild.Append("</csn>");
                strBuild.Append("<ccn>");
                strBuild.Append(System.Security.SecurityElement.Escape(_currentColumnName));
                strBuild.Append("</ccn>");
                strBuild.Append("</dw>");
            }
            catch (Exception e)
            {
                objLog.Error("Error occured during Multiple sheet XML creation for ToString.", e);
                throw e;
            }
            return strBuild.ToString();
        }
        #endregion

        #region Standard Overrides
        /// <summary>
        /// Every instance hashes to 0, so hashed collections still work but place all these
        /// commands in one bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
        #endregion
    }
}
