/*
 * Models the +DL command, which carries one integer. Parse reads the digits after the prefix, and
 * ToString emits the command only while the number is above zero.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class DelayBetweenTxn : ShuttleCommand
    {
        private int _value;

        public DelayBetweenTxn()
        {
            objLog.Debug("Default Constructor Called");
        }

        public DelayBetweenTxn(int pintValue)
        {
            objLog.Debug("OverLoaded Constructor Called");
            _value = pintValue;
        }

        public Int32 Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Equality ignores the delay: every DelayBetweenTxn equals every other, with a constant
        /// hash code to match.
        /// </summary>
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == this.GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - +DL");
            // When the text after "+DL" is not numeric, TryParse stores 0. For example, "+DL250"
            // yields 250, while "+DL" alone yields 0.
            int.TryParse(pstrCmd.Substring(3), out _value);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +DL");
            // A non-positive value, such as 0 from a failed parse or a negative Value, returns
            // null rather than command text.
            return _value > 0 ? "+DL" + _value : null;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        private static readonly log4net.ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
