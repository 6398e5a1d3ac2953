using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the flag for Extended Message
    /// </summary>
    [Serializable]
    public sealed class ExtendedMessage : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold the Flag
        /// </summary>
        private bool _value = false;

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
        public ExtendedMessage()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pValue">Flag</param>
        public ExtendedMessage(bool pValue)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // The constructor writes the field directly, so it does not mark the script as
            // changed, unlike LaunchGUI and the other flag classes.
            _value = pValue;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the Flag
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set
            {
                // The script is flagged only on an actual change of the flag.
                if (value != _value) ShuttleFile.TxScript.DataChanged = true;
                _value = value;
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
            objLog.Debug("Parsing the Command - +EM");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // Presence of the "+EM" line turns the flag on, and trailing text is ignored. The
            // assignment does not mark the script as changed.
            _value = true;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +EM");
            // A null return means no line is written when the flag is off.
            return (_value == true) ? "+EM" : null;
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
