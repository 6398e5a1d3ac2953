using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the flag value for Update In Background
    /// </summary>
    [Serializable]
    public sealed class AE : ShuttleCommand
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
        public AE()
        {
            objLog.Debug("Default Constructor Called - #AE");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pblnValue">Flag</param>
        public AE(bool pblnValue)
        {
            objLog.Debug("OverLoaded Constructor Called - #AE");
            // This goes through the property, so passing true marks the script as changed, while
            // passing false leaves the flag as it was.
            Value = pblnValue;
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
                // The script is flagged only on a real change, so writing the same value again
                // leaves it unmodified.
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
            // Two AE instances are equal by type alone, whatever their flag. A null argument
            // throws here.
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
            objLog.Debug("Parsing the Command - #AE");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // The mere presence of the tag means the flag is on. Any text after "#AE" is ignored,
            // and the assignment skips the DataChanged check because loading is not an edit.
            _value = true;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - #AE");
            // A null return means an unset flag produces no line at all when the script is
            // written.
            return (_value == true) ? "#AE" : null;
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
