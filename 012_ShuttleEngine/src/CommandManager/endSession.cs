using System;
using log4net;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// This class defines methods / properties needed to handle &EndSession command within the shuttle
    /// control tab.
    /// </summary>
    [Serializable]
    public sealed class EndSession:ShuttleCommand
    {
        #region Declarations
        // Log4Net declaration
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        // Holds the Number value with default value
        private int _number = 1;
        #endregion Declarations

        #region Constructors / Destructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public EndSession()
        {
            objLog.Debug("Default Constructor Called");
        }
        /// <summary>
        /// OverLoaded Constructor
        /// </summary>
        /// <param name="pNumber">
        /// The value of EndSession Number</param>
        public EndSession(int pNumber)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // Goes through the property, so values of zero or below become 1.
            Number = pNumber;
        }
        #endregion Constructors / Destructors
        #region Properties
        /// <summary>
        /// Gets / Sets the Number of EndSession command
        /// </summary>
        public int Number
        {
            get
            {
                return (_number);
            }
            set
            {
                // Zero or negative values are stored as 1, e.g. -5 becomes 1.
                if (value <= 0)
                {
                    value = 1;
                }
                // The script is marked changed only when the stored number actually changes.
                if (value != _number)
                {
                    // To set data changed as true in shuttle command
                    // Identifies data change
                    ShuttleFile.TxScript.DataChanged = true;
                }
                _number = value;
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        ///  To check whether the passed Object equal or not to All properties of 
        ///  Current EndSession Object.
        /// </summary>
        /// <param name="pobjTemp">Input Object to compare.</param>
        /// <returns>returns True if pobjTemp equals to All properties of 
        /// Current EndSession Object else returns False.
        /// </returns>
        public override bool Equals(object pobjTemp)
        {
            // Equality depends on type alone, matching the constant hash code.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// To get the HashCode of the Object.
        /// </summary>
        /// <returns>The HashCode of Object.</returns>
        public override int GetHashCode()
        {
            return (0);
        }

        /// <summary>
        /// Parses in serialize/desrialize environment
        /// </summary>
        /// <param name="pstrCmd">
        /// Command read from file</param>
        /// <param name="plngLineNo">
        /// Line number in text file</param>
        /// <param name="pintIndentLevel">
        /// Identation level</param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - &EndSession");
            // Skips the twelve characters of "&EndSession:"; text that does not parse sets 0,
            // which the setter then raises to 1.
            int.TryParse(pstrCmd.Substring(12), out _number);
            // Assigning through the property applies the minimum of 1, but the field was already
            // overwritten by TryParse, so the change check compares the value with itself.
            Number = _number;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Gets the string value of EndSession command
        /// </summary>
        /// <returns>
        /// Command string forEndSession</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - &EndSession");
            // Zero cannot come through the setter; this branch covers the field being written
            // directly, as TryParse does.
            if (_number == 0)
            {
                return ("1");
            }
            return ("&EndSession:" + _number.ToString());
        }
        /// <summary>
        /// Handles EndSession objects's enable command based
        ///     on the pblnValue value.
        /// </summary>
        /// <param name="pblnValue">
        /// True to set current EndSession Object as Enabled else False.
        /// </param>
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion Methods
    }
}
