using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the multi byte column value
    /// </summary>
    [Serializable]
    public sealed class MultiByteColumn : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold the Value
        /// </summary>
        private int _text = -1;

        #endregion Private Fields

        #region Logger

        /// <summary>
        /// Logger
        /// </summary>
        static readonly log4net.ILog objLog =
            log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion Logger

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MultiByteColumn()
        {
            objLog.Debug("Default Constructor Called - +MB");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pText">Value</param>
        public MultiByteColumn(int pText)
        {
            objLog.Debug("OverLoaded Constructor Called - +MB");
            // The constructor skips change tracking. The field's initial value of -1 is what an
            // instance holds before anything is assigned or parsed.
            _text = pText;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the Value
        /// </summary>
        public int Text
        {
            get { return _text; }
            set {
                // The script is flagged only on a real change of the value.
                if (value != _text) ShuttleFile.TxScript.DataChanged = true;
                _text = value;
            }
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
            // Any two instances are equal by type alone. A null argument throws here.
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
            objLog.Debug("Parsing the Command - +MB");
            var tmpText = pstrCmd.Substring(3);
            int tmpIntText;
            // Unparsable text gives 0, so after a parse the -1 initial value is never kept.
            int.TryParse(tmpText, out tmpIntText);
            // The field is set directly, so loading does not mark the script as changed.
            _text = tmpIntText;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +MB");
            // The line is always written, even for 0 or -1. For example, 3 is written as "+MB3".
            return "+MB" + _text;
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
