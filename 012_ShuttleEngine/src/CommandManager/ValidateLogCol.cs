/*
 * Keeps a validation-log command, written as "#L2", then 0 or 1, a colon and a column name, and
 * shows it as one mapping-grid row. Parse reads the active flag from the fourth character and the
 * name from the sixth onward, and ToString writes the same layout back. GetMapperRow fills fixed
 * cells of a row built by the base GetOneMappingRow and leaves cell 8 as the editable cell.
 * WriteMapperRow copies a cell-8 edit into ColName, derives Active from it, and copies a cell-9
 * edit into FreeText. The ColName and Active setters raise DataChanged and MapperDataChanged on
 * the shared script only when the value changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ShuttleEngine.CommandManager
{
    #region CommandClass - LogCol

    /// <summary>
    /// ValidateLogCol - Command Class for '#L2ColName'
    /// </summary>
    [Serializable()]
    public sealed class ValidateLogCol : ShuttleCommand
    {
        /// <summary>
        /// One logger per class, named after the declaring type and shared by all instances.
        /// </summary>
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #region Private Variables
        /// <summary>
        /// Column name; Parse and the loaded constructor store it directly, without raising change
        /// flags.
        /// </summary>
        private string _colName = string.Empty;
        /// <summary>
        /// Active flag; it is written as the digit after "#L2", and Parse keeps its old value when
        /// the line is too short to carry one.
        /// </summary>
        private bool _active = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ValidateLogCol()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Laoded construtor
        /// </summary>
        /// <param name="pColName"></param>
        public ValidateLogCol(string pColName) : this()
        {
            objLog.Debug("Overloaded Constructor Called");
            // RowType is set here and in Parse; the default constructor leaves whatever the base
            // constructor sets.
            base.RowType = EnuRowType.VALIDATE_LOG_ROW;
            this._colName = pColName;
        }
        #endregion

        #region Public Interfaces
        /// <summary>
        /// Column Name
        /// </summary>
        public string ColName
        {
            get { return _colName; }
            set
            {
                if (value != _colName)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _colName = value;
            }
        }
        /// <summary>
        /// Column active status
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                // Both flags are raised only on a real change, so repeating the same value leaves
                // the script unmodified.
                if (_active != value)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _active = value;
            }
        }


        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type are equal whatever their name or flag; a null
            // argument throws on GetType.
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A constant hash agrees with Equals, which ignores all fields.
            return 0;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="pintIndentLevel"></param>
        /// <param name="plngLineNo"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command -  #L2[0/1]:ColName");
            // Index 3 holds the flag: only "1" makes the command active, and any other character,
            // such as "0" or "x", clears it. A line of three characters or fewer keeps the
            // previous flag.
            if (pstrCmd.Length > 3)
            {
                if (pstrCmd.Substring(3, 1).Equals("1", StringComparison.InvariantCultureIgnoreCase))
                {
                    this._active = true;
                }
                else
                {
                    this._active = false;
                }
            }

            // Index 4 is skipped as the separator without checking that it is a colon. "#L21:Err"
            // gives active and "Err", while "#L21:" leaves the old name.
            if (pstrCmd.Length > 5)
            {
                this._colName = pstrCmd.Substring(5);
            }

            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            // RowType is set on every parse, whatever the line contained.
            base.RowType = EnuRowType.VALIDATE_LOG_ROW;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string - #L2");
            // Round trip: active with name "Err" gives "#L21:Err", which Parse reads back to the
            // same flag and name.
            return "#L2" + (this._active ? 1 : 0)   + ":" + this._colName;
        }

        /// <summary>
        /// GetMapperRow
        /// </summary>
        /// <param name="pshtCntDoWhile"></param>
        /// <param name="pintDataSourceType"></param>
        /// <param name="pshtRunMode"></param>
        /// <returns></returns>
        public override DataGridViewRow GetMapperRow(int pshtCntDoWhile, int pintDataSourceType, short pshtRunMode)
        {
            objLog.Debug("Setting Mapper row properties and returns mapper row");
            DataGridViewRow objRow = new DataGridViewRow();
            // The new row is replaced at once, so the base method decides the cell count; indexes
            // up to 12 must exist in its row.
            objRow = this.GetOneMappingRow(pintDataSourceType, pshtRunMode);
            objRow.Cells[12].Value = this;
            objRow.Cells[10].Value = EnuRowType.VALIDATE_LOG_ROW;
            // Shows Enable, but the cell is locked below; SetReadOnlyCellsInLogRow does not touch
            // cell 1.
            objRow.Cells[1].Value = this.Enable;
            objRow.Cells[8].Value = this._colName;
            objRow.Cells[5].Value = string.Empty;
            // Cell 4 gets its label from a resource string, and cell 5 is blanked just above.
            objRow.Cells[4].Value = ShuttleEngine.Resource.ShuttleResource.IDS_ValidateLogCol;
            objRow.Cells[9].Value = this.FreeText;
            this.SetReadOnlyCellsInLogRow(objRow);
            objRow.Cells[1].ReadOnly = true;
            objLog.Debug("Setting Mapper row properties and return mapper row : Success");
            return objRow;
        }

        /// <summary>
        /// WriteMapperRow
        /// </summary>
        /// <param name="pColName"></param>
        /// <param name="pFormattedValue"></param>
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            objLog.Debug("Update the changes made as per formatted value");
            // pColName is a grid column index: only 8 and 9 are handled, and any other index
            // changes nothing.
            switch (pColName)
            {
                // As in the #L3 row, editing the name sets Active from whether a name is given.
                case 8:
                    this.ColName = pFormattedValue.ToString().Trim();
                    // Reads the trimmed value set just above: an edit of "  " leaves ColName ""
                    // and Active false, so ToString then writes "#L20:".
                    this.Active = this.ColName.Length > 0;
                    break;
                case 9:
                    // Trimmed before storing; a null value throws on ToString.
                    this.FreeText = pFormattedValue.ToString().Trim();
                    break;
            }
            objLog.Debug("update the changes made as per formatted value : Success");
        }

        #endregion

        /// <summary>
        /// EnableCmd
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            this.Enable = pblnValue;
        }

        /// <summary>
        /// If any descendent of this dialog needs to have more
        ///  readonly cells, they should have a different version
        /// of this function.
        /// </summary>
        /// <param name="pobjRow"></param>
        private void SetReadOnlyCellsInLogRow(DataGridViewRow pobjRow)
        {
            objLog.Debug("disabling cells of construct rows in mapping grid");
            // Cells 1, 10 and 12 are not touched here, and cell 8 is the only one set editable.
            pobjRow.Cells[0].ReadOnly = true;
            pobjRow.Cells[2].ReadOnly = true;
            pobjRow.Cells[3].ReadOnly = true;
            pobjRow.Cells[5].ReadOnly = true;
            pobjRow.Cells[4].ReadOnly = true;
            pobjRow.Cells[7].ReadOnly = true;
            pobjRow.Cells[8].ReadOnly = false;
            pobjRow.Cells[11].ReadOnly = true;
            pobjRow.Cells[9].ReadOnly = true;
            pobjRow.Cells[6].ReadOnly = true;
        }
    }

    #endregion
}
