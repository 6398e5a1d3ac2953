/*
 * Models the +DB command, which carries one integer. Parse reads the number that follows the
 * prefix, and ToString writes it back only when it is positive.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class DelayBeforeLogon : ShuttleCommand
    {
        private int _value;

        public DelayBeforeLogon()
        {
            objLog.Debug("Default Constructor Called");
        }

        public DelayBeforeLogon(int pintValue)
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
        /// Any two DelayBeforeLogon objects are equal whatever their values, and the hash code is a
        /// constant to agree.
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
            objLog.Debug("Parsing the Command - +DB");
            // int.TryParse leaves 0 in _value when the text is not a number. For example, "+DB15"
            // gives 15, while "+DBx" or "+DB" gives 0.
            int.TryParse(pstrCmd.Substring(3), out _value);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +DB");
            // A value of zero or below yields null, so "+DB0" is never produced; 15 renders as
            // "+DB15".
            return _value > 0 ? "+DB" + _value : null;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        private static readonly log4net.ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
