/*
 * Holds the text of a +MDSS metadata line. Parse takes everything after the five-character prefix
 * and ToString writes the prefix back in front of it. Neither the constructor nor the setter does
 * more than store the value.
 */
using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    using log4net;

    [Serializable]
    // ReSharper disable once InconsistentNaming
    public sealed class MetaData_SapSystem : ShuttleCommand
    {
        private string _text;

        public MetaData_SapSystem()
        {
            objLog.Debug("Default constructor called");
        }

        public MetaData_SapSystem(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            _text = pstrText;
        }

        public String Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDSS");
            // The rest of the line is stored untrimmed, so spacing after the prefix survives a
            // round trip.
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Equality ignores the text, so all MetaData_SapSystem objects compare equal, and the hash
        /// code is constant to match.
        /// </summary>
        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == this.GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command string - +MDSS");
            return "+MDSS" + _text;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
