/*
 * Represents the +LG flag command. Parse turns the flag on and stores the position data, and
 * ToString gives "+LG" only while the flag is set. The flag can also be set through the overloaded
 * constructor or Value.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class LaunchGUI : ShuttleCommand
    {
        private bool _value;

        public LaunchGUI()
        {
            objLog.Debug("Default Constructor Called");
        }

        public LaunchGUI(bool pValue)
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
        /// Any LaunchGUI is equal to any other regardless of Value, and the constant hash code
        /// keeps hashing consistent.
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
            objLog.Debug("Parsing the Command - +LG");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // No argument is read, so "+LG" with or without trailing text parses the same way.
            _value = true;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +LG");
            // A false flag returns null rather than "+LG".
            return _value == false ? null : "+LG";
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
