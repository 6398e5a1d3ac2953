/*
 * Models the +SF command, which needs a non-empty parameter. Both the Text setter and Parse clear
 * the earlier errors, put a syntax error into ErrorneousText[0] when the parameter is empty, and
 * still store the value. ToString writes "+SF" followed by whatever text is held.
 */
using System;
using System.Reflection;
using Talberen.Transaction.MetaDataReader.Resource;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class SkipFldIndicator : ShuttleCommand
    {
        private string _text = string.Empty;
        public SkipFldIndicator()
        {
            objLog.Debug("Default Constructor Called");
        }

        public SkipFldIndicator(string pText)
        {
            objLog.Debug("OverLoaded Constructor Called");
            Text = pText;
        }

        public String Text
        {
            get { return _text; }
            set
            {
                ClearErrorneousText();
                // The setter checks the value as given, without trimming. So " " passes here,
                // although Parse would reject it after its trim.
                if (value.Length == 0)
                {
                    ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_SFPrmMissing;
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
            objLog.Debug("Parsing the Command - +SF");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            ClearErrorneousText();
            // The text after the three-character prefix is trimmed, so "+SF  X " stores "X".
            _text = pstrCmd.Substring(3).Trim();
            if (_text.Length == 0)
            {
                ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_SFPrmMissing;
            }
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +SF");
            return "+SF" + _text;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
