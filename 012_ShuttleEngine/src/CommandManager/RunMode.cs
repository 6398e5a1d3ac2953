/*
 * Holds the run-mode command of a transaction script, written as "+BI" and one digit, plus "|" and
 * a one-digit mode when the value is 4. Parse reads the digits from fixed character positions and
 * records line number and indent level, and ToString rebuilds the same text from the fields.
 * Setting Value through its property marks the shared ShuttleFile.TxScript as changed, but Parse
 * and the constructors write the fields directly and do not.
 */
using System;
using log4net;
using log4net.Config;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class RunMode : ShuttleCommand
    {
        #region "Class Wide Members"

        /// <summary>
        /// Defaults to 1, so a command built with the parameterless constructor prints as "+BI1".
        /// </summary>
        private short _value = 1;
        /// <summary>
        /// -1 means no mode was given; ToString appends the mode only when it differs from -1 and
        /// Value is 4.
        /// </summary>
        private short _mode = -1;
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.
                                            GetCurrentMethod().DeclaringType);
        #endregion

        #region "Constructors"
        public RunMode()
        {
            objLog.Debug("Default constructor called");
        }

        public RunMode(short pValue)
        {
            objLog.Debug("Overloaded constructor called");
            _value = pValue;
        }

        public RunMode(short pValue, short pMode)
        {
            objLog.Debug("Overloaded constructor called");
            _value = pValue;
            _mode = pMode;
        }
        #endregion "Constructors"

        #region "Public Properties"

        public short Value
        {
            get { return _value; }
            set { 
                  if (value != _value)
                  {
                      ShuttleFile.TxScript.DataChanged = true;
                  }
                  _value = value; 
                }
        }

        public short Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        #endregion "Public Properties"

        #region "Other Functions"
        public override bool Equals(Object pobjTemp)
        {
            return pobjTemp.GetType() == this.GetType();

        }

        public override int GetHashCode()
        {
            return 0;

        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - Mode in which transaction will Run");
			
            // Only the character at index 3 is read, so the text must be at least four characters
            // long; a non-digit there leaves Value at 0, because TryParse sets its result to zero
            // on failure.
            short.TryParse(pstrCmd.Substring(3, 1), out _value);

            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;

            if (_value == 4 && pstrCmd.Length > 4)
            {
                // For "+BI4|2" the mode digit sits at index 5, giving Mode 2; the separator at
                // index 4 is skipped, not checked.
                short.TryParse(pstrCmd.Substring(5, 1), out _mode);
            }
        }

        #endregion

        #region "Overidden Functions"

        public override string ToString()
        {
            objLog.Debug("Getting Command String - Mode in which transaction will Run");

            if (_value == 4 && _mode != -1)
            {
                return "+BI" + _value + "|" + _mode;
            }
            return "+BI" + _value;

        }
        #endregion "Overidden Functions"


        #region "Client Functions"

        /**************************************************************************
         * Function: EnableCmd
         * 
         * This function makes the commands in script file either comments or 
         * re-enables them. 
         **************************************************************************/

        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }


        #endregion "Client Functions"
    }
}
