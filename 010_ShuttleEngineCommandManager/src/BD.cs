/*
 * Represents the #BD flag command. Parsing switches the flag on and stores the position data.
 * ToString returns "#BD" while the flag is on and null once it is cleared, for example after
 * constructing with false.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class BD : ShuttleCommand
    {
        private bool _value;

        public BD()
        {
            objLog.Debug("Default Constructor Called - #BD");
        }

        public BD(bool pValue)
        {
            objLog.Debug("OverLoaded Constructor Called - #BD");
            Value = pValue;
        }

        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Equality depends only on the runtime type, never on Value, and the hash code is a
        /// constant to match.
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
            objLog.Debug("Parsing the Command - #BD");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // Nothing after the prefix is read, so "#BD" and "#BDxyz" parse identically.
            _value = true;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - #BD");
            if (!_value)
                return null;
            else
                return "#BD";
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        /// <summary>
        /// Logger named after this class, shared by all instances.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
