/*
 * Represents the +EM flag command. Parse sets the flag and records the line number and indent,
 * without reading any argument. ToString returns "+EM" while the flag is on, and null otherwise.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class ExtendedMessage : ShuttleCommand
    {
        private bool _value;

        public ExtendedMessage()
        {
            objLog.Debug("Default Constructor Called");
        }

        public ExtendedMessage(bool pValue)
        {
            objLog.Debug("OverLoaded Constructor Called");
            _value = pValue;
        }

        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Two ExtendedMessage objects compare equal even when their flags differ, and GetHashCode
        /// returns a constant to agree.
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
            objLog.Debug("Parsing the Command - +EM");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // The presence of the line alone enables the flag.
            _value = true;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +EM");
            // A cleared flag yields null instead of text, so an instance built with false renders
            // nothing.
            if (!_value)
                return null;
            else
                return "+EM";
        }
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
