/*
 * Represents the +RP flag command. Parse turns the flag on and records the line number and indent
 * level, without reading any argument. ToString returns "+RP" while the flag is on, and null once
 * it is cleared.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class RunNotPosted : ShuttleCommand
    {

        private bool _value;

        public RunNotPosted()
        {
            objLog.Debug("Default Constructor Called");
        }

        public RunNotPosted(bool pValue)
        {
            objLog.Debug("OverLoaded Constructor Called");
            Value = pValue;
        }

        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Equality depends only on the runtime type, so any two RunNotPosted objects are equal,
        /// and the constant hash code agrees.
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
            objLog.Debug("Parsing the Command - +RP");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // The presence of the line alone enables the flag.
            _value = true;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +RP");
            // A false flag yields null instead of text.
            if (!_value)
                return null;
            else
                return "+RP";
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
