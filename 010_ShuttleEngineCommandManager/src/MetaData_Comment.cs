/*
 * Holds the free comment text of a +MDCM metadata line. The text is taken verbatim after the
 * five-character prefix and written back the same way, and edits made through Text mark the script
 * as changed.
 */
using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    using ShuttleEngine.ShuttleFile;
    using log4net;

    [Serializable]
    public sealed class MetaData_Comment : ShuttleCommand
    {
        private string text;

        public MetaData_Comment()
        {
            objLog.Debug("Default constructor called");
        }

        public MetaData_Comment(string pstrText)
        {
            objLog.Debug("Overloaded constructor called");
            Text = pstrText;
        }

        public String Text
        {
            get { return text; }
            set
            {
                // Only a value that differs from the current one sets TxScript.DataChanged.
                if (text != value)
                {
                    TxScript.DataChanged = true;
                }
                text = value;
            }
        }


        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - Comment");
            // Parse assigns the field directly rather than going through Text, so loading a script
            // leaves TxScript.DataChanged alone. The text is not trimmed.
            text = pstrCmd.Substring(5);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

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
            objLog.Debug("Getting Command String - Comment");
            // A null text, as after the default constructor, concatenates as empty and yields just
            // "+MDCM".
            return "+MDCM" + text;
        }

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
