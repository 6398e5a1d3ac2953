/*
 * Holds a sheet or table name for a script line that starts with "#S1", plus a SheetObject slot of
 * any type. Parse keeps the text after the three-character prefix. ToString rebuilds the line, but
 * returns null instead of a bare prefix when the name is empty. SheetName raises the shared
 * script's DataChanged flag on change; SheetObject never does.
 */
using System;
using System.Windows.Forms;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.CommandManager
{
    #region CommandClass - RowSource
    /// <summary>
    /// RowSourceCmd - Command Class for  #S1SheetName
    /// </summary>
    [Serializable()]
    public sealed class RowSourceCmd : ShuttleCommand
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Private variables
        /// <summary>
        /// Sheet or table name; Parse and the loaded constructor store it directly, without raising
        /// DataChanged.
        /// </summary>
        string _sheetName = string.Empty;
        /// <summary>
        /// Untyped slot that starts as an empty string, not null; assigning it never marks the
        /// script changed.
        /// </summary>
        object _sheetObject = string.Empty;
        #endregion


        #region Contructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RowSourceCmd()
            : base()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Loaded Constructor
        /// </summary>
        /// <param name="pstrSheetName"></param>
        public RowSourceCmd(string pstrSheetName)
            : base()
        {
            objLog.Debug("Overloaded Constructor Called");
            this._sheetName = pstrSheetName;
        }
        #endregion


        #region Public Interface
        /// <summary>
        /// sheetname
        /// </summary>
        public string SheetName
        {
            get { return _sheetName; }
            set
            {
                if (value != _sheetName)
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                _sheetName = value;
            }
        }

        /// <summary>
        /// sheetobject
        /// </summary>
        public object SheetObject
        {
            get { return _sheetObject; }
            set
            {
                    _sheetObject = value;
            }
        }
        
        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type are equal whatever their sheet name; a null argument
            // throws on GetType.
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
            objLog.Debug("Parsing the Command - Rowsource can be Worksheet/DatabaseTable");
            // "#S1Sheet1" gives "Sheet1"; a line shorter than three characters makes Substring
            // throw.
            this._sheetName = pstrCmd.Substring(3);
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string - Rowsource can be Worksheet/DatabaseTable");
            // An empty name yields null rather than "#S1", so callers must handle a null line.
            if (_sheetName.Length > 0)
                return "#S1" + this._sheetName;
            else
                return null;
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
    }
    #endregion

}
