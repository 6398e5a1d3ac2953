/*
 * Holds the text of a +MDCB metadata line. Parse takes it verbatim after the five-character prefix
 * and ToString puts the prefix back. Its setter only stores the value and does not mark
 * TxScript.DataChanged.
 */
using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    using log4net;

    [Serializable]
    public sealed class MetaData_CreatedBy : ShuttleCommand
    {
        private string _text;

        public MetaData_CreatedBy()
        {
            objLog.Debug("Default constructor called");
         }
        public MetaData_CreatedBy(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            Text = pstrText;
        }

        public String Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDCB");
            // Drops "+MDCB" and keeps the rest unchanged, including leading spaces. For example,
            // "+MDCB admin" stores " admin" and renders back as "+MDCB admin".
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// All instances compare equal regardless of their text, and the hash code is constant to
        /// match.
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
            objLog.Debug("Getting Command String - +MDCB");
            return "+MDCB" + _text;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
