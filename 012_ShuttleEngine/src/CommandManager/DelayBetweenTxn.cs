using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold Delay between transaction
    /// </summary>
    [Serializable]
    public sealed class DelayBetweenTxn : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Time in Milliseconds to pause between Transaction 
        /// </summary>
        private int _value = 0;

        #endregion Private Fields

        #region Logger

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog objLog =
            log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion  Logger

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DelayBetweenTxn()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pintValue">Time in Milliseconds to pause between Transaction</param>
        public DelayBetweenTxn(int pintValue)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // The constructor bypasses the property, so construction does not mark the script as
            // changed.
            _value = pintValue;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies Time in Milliseconds to pause between Transaction
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                // Only a real change of the delay flags the script as modified.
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
            objLog.Debug("Parsing the Command - +DL");
            // This strips the three-character "+DL" tag; a shorter line throws.
            var tmpParam = pstrCmd.Substring(3);
            int intParam;
            // Non-numeric text, or a number beyond the int range, makes TryParse fail and gives 0,
            // which means no delay.
            int.TryParse(tmpParam, out intParam);
            // The field is set directly, so loading a script does not mark it as changed.
            _value = intParam;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +DL");
            // A delay of zero or less is not written. For example, 250 is written as "+DL250".
            return (_value > 0) ? "+DL" + _value : null;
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
