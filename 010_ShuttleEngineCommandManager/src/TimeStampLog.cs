/*
 * Represents the &TIMESTAMPLOG flag command. Parse ignores the text, sets the flag and stores the
 * line number and indent. ToString returns the keyword only while the flag is on, so an instance
 * built with false, or never parsed, renders as null.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class TimeStampLog : ShuttleCommand
    {
        private bool _value;

        public TimeStampLog()
        {
            objLog.Debug("Default Constructor Called - &TIMESTAMPLOG");
        }

        public TimeStampLog(bool pValue)
        {
            objLog.Debug("OverLoaded Constructor Called - &TIMESTAMPLOG");
            Value = pValue;
        }


        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// All TimeStampLog instances are equal regardless of Value, and GetHashCode returns a
        /// constant to stay consistent with that.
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
            objLog.Debug("Parsing the Command - &TIMESTAMPLOG");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // Nothing after the keyword is examined; reaching Parse is what enables the flag.
            _value = true;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - &TIMESTAMPLOG");
            // A cleared flag produces null rather than command text.
            if (!_value)
                return null;
            else
                return "&TIMESTAMPLOG";
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
