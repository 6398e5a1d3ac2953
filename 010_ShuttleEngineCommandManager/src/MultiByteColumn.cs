/*
 * Models the +MB command, which carries one integer stored in Text. Parse reads the number after
 * the three-character prefix, and ToString always writes the current value, so the default of -1
 * renders as "+MB-1".
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class MultiByteColumn : ShuttleCommand
    {
        /// <summary>
        /// Stays -1 until it is set or parsed.
        /// </summary>
        private int _text = -1;

        public MultiByteColumn()
        {
            objLog.Debug("Default Constructor Called - +MB");
        }

        public MultiByteColumn(Int32 pText)
        {
            objLog.Debug("OverLoaded Constructor Called - +MB");
            _text = pText;
        }

        public int Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// All MultiByteColumn instances are equal whatever their number, and the hash code is
        /// constant.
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
            objLog.Debug("Parsing the Command - +MB");
            int pintTemp;
            // When the text is not numeric, TryParse yields 0. So "+MBx" comes back out as "+MB0",
            // while "+MB3" round-trips unchanged.
            int.TryParse(pstrCmd.Substring(3), out pintTemp);
            _text = pintTemp;
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +MB");
            return "+MB" + _text;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
