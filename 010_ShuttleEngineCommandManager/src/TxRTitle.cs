/*
 * Holds the title text of the +HT command. Changes made through Text mark TxScript.DataChanged,
 * while the overloaded constructor and Parse write the field directly and leave that flag alone.
 */
using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    using ShuttleEngine.ShuttleFile;
    using log4net;

    [Serializable]
    public sealed class TxRTitle : ShuttleCommand
    {
        /// <summary>
        /// Starts empty, so ToString gives "+HT" before any value is set.
        /// </summary>
        private string _text = string.Empty;

        public TxRTitle()
        {
            objLog.Debug("Default constructor called");
        }

        public TxRTitle(string pText)
        {
            objLog.Debug("Overloaded constructor called");
            _text = pText;
        }

        public String Text
        {
            get { return _text; }
            set
            {
                // Assigning the current text again does not mark the script as changed.
                if (value != _text)
                {
                    TxScript.DataChanged = true;
                }
                _text = value;
            }
        }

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
            objLog.Debug("Parsing the command - +HT");
            // Keeps everything after "+HT" untrimmed. For example, "+HT My title" stores " My
            // title", which ToString returns unchanged as "+HT My title".
            _text = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        public override string ToString()
        {
            objLog.Debug("Getting Command String- +HT");
            return "+HT" + _text;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
