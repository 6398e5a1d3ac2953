using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the comment/remarks row text
    /// </summary>
    [Serializable]
    public sealed class TextRow : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold type of text TextRow
        /// </summary>
        private string _text = string.Empty;

        #endregion Private Fields

        #region Logger

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog objLog =
            log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion Logger

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TextRow()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pText">Comment/Remarks</param>
        public TextRow(string pText)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // A leading apostrophe is added here because Parse keeps the whole line, marker
            // included, and ToString writes _text unchanged. For example, "note" is stored and
            // written back as "'note".
            _text = "'" + pText;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the comment/remarks text
        /// </summary>
        public string Text
        {
            get { return _text; }
            // The setter neither adds the apostrophe nor marks the script as changed, so callers
            // must supply the full line.
            set { _text = value; }
        }

        #endregion Public Properties

        #region ShuttleCommand Methods

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object
        /// </summary>
        /// <param name="pobjTemp">Object to compare against</param>
        /// <returns>true - if the two object are same otherwise false</returns>
        public override bool Equals(object pobjTemp)
        {
            // All TextRow instances compare equal whatever their text. A null argument throws
            // here.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// Returns the hash code for this class
        /// </summary>
        /// <returns>Zero - Currently not in use</returns>
        public override int GetHashCode()
        {
            // A constant hash stays consistent with the type-only Equals.
            return (0);
        }

        /// <summary>
        /// Parses the specified command
        /// </summary>
        /// <param name="pstrCmd">Command to parse</param>
        /// <param name="plngLineNo">Line Number</param>
        /// <param name="pintIndentLevel">Indentation level</param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - TextRow is a comment/remarks row");
            // The whole line is kept with no prefix stripped, so it round-trips exactly through
            // ToString.
            _text = pstrCmd;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // Only this command sets RowType here, which tells comment rows apart from command
            // rows.
            RowType = EnuRowType.TEXT_ROW;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string - TextRow is a comment/remarks row");
            return _text;
        }

        #endregion ShuttleCommand Methods

        #region Protected Method to Override

        /// <summary>
        ///  Change the Enable/Disable state of this instance
        /// </summary>
        /// <param name="pblnValue">Specifies whether to enable or disable</param>
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        #endregion Protected Method to Override
    }
}
