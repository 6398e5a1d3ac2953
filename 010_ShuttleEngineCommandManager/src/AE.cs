/*
 * Represents the #AE flag command of a script. Parse marks the flag present and records the line
 * number and indent level, and ToString writes "#AE" back only while the flag is set. The flag can
 * also be set through the overloaded constructor or through Value, without parsing.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class AE : ShuttleCommand
    {
        private bool _value;

        public AE()
        {
            objLog.Debug("Default Constructor Called - #AE");
        }

        public AE(bool pblnValue)
        {
            objLog.Debug("OverLoaded Constructor Called - #AE");
            Value = pblnValue;
        }


        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Any two AE instances compare equal whatever their flags, and GetHashCode returns a
        /// constant so hashing agrees with that rule.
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
            // The command text is not inspected: reaching Parse at all is what turns the flag on.
            objLog.Debug("Parsing the Command - #AE");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            _value = true;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - #AE");
            // A cleared flag yields null instead of command text, so a default-constructed AE
            // renders nothing.
            if (!_value)
                return null;
            else
                return "#AE";
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
