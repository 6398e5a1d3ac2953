/*
 * Holds the text of a +MDPC metadata line. Parse copies the text after the five-character prefix
 * and ToString restores it. Changing the value through Text marks the script as modified, while
 * parsing does not.
 */
using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    using ShuttleEngine.ShuttleFile;
    using log4net;

    [Serializable]
    public sealed class MetaData_PurposeForCreation : ShuttleCommand
    {
        private string _text;

        public MetaData_PurposeForCreation()
        {
            objLog.Debug("Default constructor called");
        }

        public MetaData_PurposeForCreation(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            Text = pstrText;
         }

        public String Text
        {
            get { return _text; }
            set
            {
                // TxScript.DataChanged is set only when the new value differs from the stored one,
                // so assigning the same text again leaves it untouched.
                if (_text != value)
                {
                    TxScript.DataChanged = true;
                }
                _text = value;
            }
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - +MDPC");
            // Writing the field directly keeps loading from marking the script as changed. The
            // remainder of the line is kept untrimmed.
            _text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Any two instances are equal regardless of their text, and the hash code is constant.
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
            objLog.Debug("Getting Command String - +MDPC");
            return "+MDPC" + _text;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
