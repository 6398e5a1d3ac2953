/*
 * Keeps a log-column command, written as "#L1" followed by a column name, and shows it as one row
 * of the mapping grid. GetMapperRow starts from the base GetOneMappingRow and fills fixed cell
 * indexes: 12 holds this command, 10 the row type, 8 the column name and 9 FreeText. It then makes
 * cells 0 to 7, 9 and 11 read-only, leaving cell 8 as the editable cell. WriteMapperRow carries
 * edits of cells 8 and 9 back into the command. A ColName change raises both DataChanged and
 * MapperDataChanged on the shared script.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ShuttleEngine.CommandManager
{
    #region CommandClass - LogCol

    /// <summary>
    /// LogCol - Command Class for '#L1ColName'
    /// </summary>
    [Serializable()]
    public sealed class LogCol : ShuttleCommand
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
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public LogCol()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Laoded construtor
        /// </summary>
        /// <param name="pColName"></param>
        public LogCol(string pColName) : this()
        {
            objLog.Debug("Overloaded Constructor Called");
            // RowType is set here and in Parse; the default constructor leaves whatever the base
            // constructor sets.
            base.RowType = EnuRowType.LOG_ROW;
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
                // Both flags are raised only when the name actually changes.
                if (value != _colName)
                {
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                    ShuttleEngine.ShuttleFile.TxScript.MapperDataChanged = true;
                }
                _colName = value;
            }
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type are equal whatever their column name; a null argument
            // throws on GetType.
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A constant hash agrees with Equals, which ignores the column name.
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
            objLog.Debug("Parsing the command - #L1");
            // "#L1Status" gives "Status"; a line shorter than three characters makes Substring
            // throw.
            this._colName = pstrCmd.Substring(3);
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            base.RowType = EnuRowType.LOG_ROW;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string - #L1");
            // Round trip: name "Status" gives "#L1Status", which Parse reads back to the same
            // name.
            return "#L1" + this._colName;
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
            // The row created above is replaced at once, so the base method decides the cell
            // count; indexes up to 12 must exist in its row.
            objRow = this.GetOneMappingRow(pintDataSourceType, pshtRunMode);
            // Cell 12 holds a reference to this command object itself.
            objRow.Cells[12].Value = this;
            objRow.Cells[10].Value = EnuRowType.LOG_ROW;
            // Shows Enable, but the cell is locked below; SetReadOnlyCellsInLogRow does not touch
            // cell 1.
            objRow.Cells[1].Value = this.Enable;
            objRow.Cells[8].Value = this._colName;
            // Cell 5 is blanked, and cell 4 gets a fixed label instead of a resource string.
            objRow.Cells[5].Value = string.Empty;
            objRow.Cells[4].Value = "Log Column/Cell";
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
            // pColName is a grid column index, not a name: 8 updates ColName, 9 updates FreeText,
            // and any other index is ignored. Values are trimmed, and a null value throws on
            // ToString.
            switch (pColName)
            {
                case 8:
                    this.ColName = pFormattedValue.ToString().Trim();
                    break;
                case 9:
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
