using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the flag for TxGuid
    /// </summary>
    [Serializable]
    public sealed class TxGuid : ShuttleCommand
    {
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
        public TxGuid()
        {
            objLog.Debug("Default Constructor Called - &TxGuid");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pValue">String Value</param>
        public TxGuid(string pValue)
        {
            objLog.Debug("OverLoaded Constructor Called - &TxGuid");
            // Unlike the flag commands, this value is not change-tracked, so setting it never
            // marks the script as modified.
            Value = pValue;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// String Value
        /// </summary>
        public string Value { get; set; }

        #endregion Public Properties

        #region ShuttleCommand Methods

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object
        /// </summary>
        /// <param name="pobjTemp">Object to compare against</param>
        /// <returns>true - if the two object are same otherwise false</returns>
        public override bool Equals(object pobjTemp)
        {
            // All TxGuid instances compare equal by type alone. A null argument throws here.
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
            objLog.Debug("Parsing the Command - &TxGuid");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // The first eight characters are skipped, which is the length of "&TXGUID:" written by
            // ToString. For "&TXGUID:abc" the value is "abc". A shorter line throws.
            Value =  pstrCmd.Substring(8);
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - &TxGuid");
            // Unlike the flag commands, this line is always written, even when Value is empty or
            // null.
            return "&TXGUID:" + Value;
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
