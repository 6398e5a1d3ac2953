/*
 * Represents a &BAPI: line of a design script. Parse keeps the text after the six-character prefix
 * and records the line number and indent. ToString rebuilds the line, or returns null when no text
 * is held. GetOneMappingRowForBapi builds a styled 15-cell mapper row, most of whose cells are
 * read-only. Equality is by type alone with a constant hash code, so any two BapiCommand instances
 * compare equal, and a list search with a new instance finds the first BapiCommand present. All
 * instances log through one logger shared by the class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using log4net;
using System.Reflection;
using ShuttleEngine.ExtendedControls;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Manages a BAPI call
    /// </summary>
    [Serializable]
    public sealed class BapiCommand : ShuttleCommand
    {
        #region Member Variables

        /// <summary>
        /// Command text after the &amp;BAPI: prefix. It stays empty until set, and while it is
        /// empty ToString returns null.
        /// </summary>
        private String _text = String.Empty;
        /// <summary>
        /// One logger for the class, named after BapiCommand and shared by every instance.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors
        public BapiCommand()
        {
           objLog.Debug("Default constructor called");
        }

        /// <summary>
        /// Stores the text as given; unlike the Text setter, this constructor does not trim it.
        /// </summary>
        public BapiCommand(String strCommandText)
        {
            objLog.Debug("Overloaded constructor called");
            _text = strCommandText;
        }

        #endregion

        #region Properties

        public String Text
        {
            get { return _text; }
            // Trims surrounding spaces, so " ABC " is stored as "ABC". A null value makes Trim
            // throw NullReferenceException.
            set { _text = value.Trim(); }
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Any object of the same runtime type counts as equal, whatever its text. Calling GetType
        /// on a null argument throws NullReferenceException.
        /// </summary>
        public override bool Equals(Object objTemp)
        {
            if (objTemp.GetType() == this.GetType())
                return true;
            return false;
        }

        /// <summary>
        /// A constant hash keeps hash-based lookups consistent with the type-only Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Implementation method to Parse header text from design script
        /// </summary>
        /// <param name="strCommandd"></param>
        /// <param name="intLineNo"></param>
        /// <param name="intIndentLevel"></param>
        public override void Parse(string strCommandd, int intLineNo, int intIndentLevel)
        {
            objLog.Debug("Parsing the command - &BAPI:");
            // Skips the first six characters, the length of "&BAPI:", without checking them:
            // "&BAPI:ABC" stores "ABC". The rest is not trimmed, and a command shorter than six
            // characters makes Substring throw ArgumentOutOfRangeException.
            _text = strCommandd.Substring(6);
            LineNo = intLineNo;
            IndentLevel = intIndentLevel;
            objLog.Debug("Parsed the command - &BAPI:");
        }

        /// <summary>
        /// Builds the command string that is used in the File Content grid and in the mapping grid
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - &BAPI");
            // If there is no header, mare sure the command display is blank
            if (String.IsNullOrEmpty(_text))
                return null;

            // Restores the prefix that Parse removes, so parsing this result gives back the same
            // text.
            return "&BAPI:" + _text;
        }

        /// <summary>
        /// Builds one mapper row. blnScreenRow picks the screen or mapping style, and
        /// blnIndentRequired indents the command cell by one level. objDstype goes to the
        /// source-type combo, and blnMappingColumn decides whether the enable checkbox, the
        /// source-type cell and the data source cell can be edited. Only the two checkboxes and the
        /// combo's item list get values here.
        /// </summary>
        public DataGridViewRow GetOneMappingRowForBapi(int objDstype, bool blnMappingColumn, bool blnScreenRow, bool blnIndentRequired)
        {
            DataGridViewRow objDataRow = new DataGridViewRow();

            DataGridViewTextBoxCell cmdCell1;
            DataGridViewTextBoxCell cmdCell2;
            TextAndImageCell cmdCell;
            DataGridViewTextBoxCell destindicator;
            DataGridViewTextBoxCell descell;
            DataGridViewTextBoxCell fldnameCell;
            DataGridViewCheckBoxCell checkCell;
            DataGridViewTextBoxCell fldtypeCell;
            ImageComboBoxCell srcTypeCell;
            DataGridViewTextBoxCell srcTypeTextCell;
            DataGridViewTextBoxCell dataSourceCell;
            DataGridViewTextBoxCell freeTextCell;
            DataGridViewTextBoxCell textCell10;
            DataGridViewTextBoxCell textCell13;
            DataGridViewTextBoxCell textCell14;
            DataGridViewCellStyle cellStyle;
            try
            {
                objLog.Debug("Initializing Mapper datagridview cells");
                if (blnScreenRow)
                {
                    cellStyle = GetScreenCellStyle();
                }
                else
                {
                    cellStyle = GetMappingCellStyle();
                }

                cmdCell1 = new DataGridViewTextBoxCell();
                cmdCell1.Style = cellStyle;

                cmdCell2 = new DataGridViewTextBoxCell();
                cmdCell2.Style = cellStyle;

                cmdCell = new TextAndImageCell();
                cmdCell.Style = cellStyle;
                if (blnIndentRequired)
                    cmdCell.IndentLevel = 1;

                destindicator = new DataGridViewTextBoxCell();
                destindicator.Style = cellStyle;

                descell = new DataGridViewTextBoxCell();
                descell.Style = cellStyle;

                // fldnameCell, fldtypeCell, textCell13 and textCell14 get no style and keep the
                // grid's default.
                fldnameCell = new DataGridViewTextBoxCell();

                checkCell = new DataGridViewCheckBoxCell();
                checkCell.Style = cellStyle;
                checkCell.Value = false;

                fldtypeCell = new DataGridViewTextBoxCell();
                textCell13 = new DataGridViewTextBoxCell();
                textCell14 = new DataGridViewTextBoxCell();

                dataSourceCell = new DataGridViewTextBoxCell();
                dataSourceCell.Style = cellStyle;

                freeTextCell = new DataGridViewTextBoxCell();
                freeTextCell.Style = cellStyle;

                textCell10 = new DataGridViewTextBoxCell();
                textCell10.Style = cellStyle;


                // The adding order fixes each cell's index: 0 cmdCell1, 1 enable checkbox, 2
                // cmdCell2, 3 cmdCell, 4 destindicator, 5 descell, 6 fldnameCell, 7 source type, 8
                // dataSourceCell, 9 freeTextCell, 10 textCell10, 11 checkCell, 12 fldtypeCell, 13
                // textCell13, 14 textCell14.
                objDataRow.Cells.Add(cmdCell1);
                objLog.Debug("Initializing Mapper datagridview cells : Success");

                // Disable the enable checkbox in the Mapper for Conditional and Looping Rows
                objLog.Debug("Disable the enable checkbox in the Mapper for Conditional and Looping Rows");
                // Mapping rows get an ordinary checked checkbox. Other rows get a checked
                // DataGridViewDisableCheckBoxCell that is then made read-only.
                if (blnMappingColumn)
                {
                    DataGridViewCheckBoxCell checkCell2 = new DataGridViewCheckBoxCell();
                    checkCell2.Style = GetCheckBoxCellStyle();
                    checkCell2.Value = true;
                    objDataRow.Cells.Add(checkCell2);
                }
                else
                {
                    DataGridViewDisableCheckBoxCell checkCell2 = new DataGridViewDisableCheckBoxCell();
                    checkCell2.Style = GetCheckBoxCellStyle();
                    checkCell2.Value = true;
                    checkCell2.Enabled = true;
                    objDataRow.Cells.Add(checkCell2);
                    // The cell just added is the last one, index 1 at this point, so this locks
                    // the enable checkbox.
                    objDataRow.Cells[objDataRow.Cells.Count - 1].ReadOnly = true;
                }

                objDataRow.Cells.Add(cmdCell2);
                objDataRow.Cells.Add(cmdCell);
                objDataRow.Cells.Add(destindicator);
                objDataRow.Cells.Add(descell);
                objDataRow.Cells.Add(fldnameCell);
                //Enable the SRCTYPE only for Mapping and Exception Rows
                if (blnMappingColumn)
                {
                    // The combo lists the three mapping types by their enum names, in this order.
                    srcTypeCell = new ImageComboBoxCell();
                    srcTypeCell.DatasourceType = objDstype;
                    srcTypeCell.Style = cellStyle;
                    srcTypeCell.Items.Add(EnuMappingType.FIXEDVALUEUPLOAD.ToString());
                    srcTypeCell.Items.Add(EnuMappingType.UPLOADFROMDS.ToString());
                    srcTypeCell.Items.Add( EnuMappingType.READFROMSAP.ToString());//used while reading value from sap to write back to datasource
                    objDataRow.Cells.Add(srcTypeCell);
                }
                else // disable the control and dont accept any value
                {
                    // Non-mapping rows get a plain read-only text cell in the same column, so the
                    // row has 15 cells either way.
                    srcTypeTextCell = new DataGridViewTextBoxCell();
                    srcTypeTextCell.Style = cellStyle;
                    objDataRow.Cells.Add(srcTypeTextCell);
                    srcTypeTextCell.ReadOnly = true;
                }
                objDataRow.Cells.Add(dataSourceCell);
                objDataRow.Cells.Add(freeTextCell);
                objDataRow.Cells.Add(textCell10);
                objDataRow.Cells.Add(checkCell);
                objDataRow.Cells.Add(fldtypeCell);
                objDataRow.Cells.Add(textCell13);
                objDataRow.Cells.Add(textCell14);

                // The command, destination and description cells are always read-only. The data
                // source cell is editable only on mapping rows.
                cmdCell.ReadOnly = true;
                cmdCell1.ReadOnly = true;
                destindicator.ReadOnly = true;
                descell.ReadOnly = true;
                if (!blnMappingColumn)
                    dataSourceCell.ReadOnly = true;

                objDataRow.Height = 20;
                objDataRow.Visible = true;

                objLog.Debug("Getting Mapper Row : Success");
            }
            finally
            {
                // Clearing the locals does not affect the returned row, which still holds its
                // cells and styles.
                cmdCell1 = null;
                cmdCell2 = null;
                cmdCell = null;
                destindicator = null;
                descell = null;
                fldnameCell = null;
                checkCell = null;
                dataSourceCell = null;
                freeTextCell = null;
                textCell10 = null;
                textCell13 = null;
                textCell14 = null;
                cellStyle = null;

                fldtypeCell = null;
                srcTypeTextCell = null;
                srcTypeCell = null;
            }

            return objDataRow;
        }

        /// <summary>
        /// Styling for the row of mapper of Screens
        /// </summary>
        /// <returns></returns>
        private DataGridViewCellStyle GetScreenCellStyle()
        {
            objLog.Debug("Setting Data grid view cell style");
            // Builds a new style object with a new 11-pixel bold Tahoma font on every call, so
            // rows do not share one instance.
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            Font screenCellFont = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);
            cellStyle.BackColor = Color.FromArgb(89, 129, 187);
            cellStyle.SelectionBackColor = Color.FromArgb(0, 218, 237);
            cellStyle.Font = screenCellFont;
            cellStyle.ForeColor = Color.FromArgb(240, 240, 240);
            cellStyle.SelectionForeColor = Color.FromArgb(0, 0, 0);
            objLog.Debug("Setting Data grid view cell style : Success");
            return cellStyle;
        }
#endregion


    }
}
