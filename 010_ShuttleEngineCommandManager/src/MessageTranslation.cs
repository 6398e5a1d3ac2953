/*
 * Models the +MT command, whose text has the form "ID-NO=translation". The Text setter checks that
 * form and puts a syntax error into ErrorneousText[0] in three cases: no "=", nothing before the
 * "=", or no "-" before the "=". On success it splits the text into MsgIdAndNo and the
 * translation, and ToString joins the two again with "=".
 */
using System;
using System.Reflection;
using Talberen.Transaction.MetaDataReader.Resource;
using log4net;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public sealed class MessageTranslation : ShuttleCommand
    {
        private string _msgIdAndNo = string.Empty;
        private string _text = string.Empty;

        public MessageTranslation()
        {
            objLog.Debug("Default Constructor Called");
        }

        public MessageTranslation(String pText)
        {
            objLog.Debug("OverLoaded Constructor Called");
            Text = pText;
        }

        public String MsgIdAndNo
        {
            get { return _msgIdAndNo; }
        }

        public String Text
        {
            get { return _text; }
            set
            {
                // The translation is cleared first, so a rejected value leaves Text empty, while
                // MsgIdAndNo keeps whatever it held before.
                _text = string.Empty;
                ClearErrorneousText();
                if (value.IndexOf("=") == -1)
                {
                    ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_MTSignMissing;
                }
                else if (value.IndexOf("=") == 0)
                {
                    ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_MTIdNoMissing;
                }
                else if (value.Substring(0, value.IndexOf("=")).IndexOf("-") == -1)
                {
                    ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_MTIdNoFormat;
                }
                else
                {
                    // For example, "msg-042 =Hallo" has its "=" at index 8, and its prefix
                    // "msg-042 " contains "-". MsgIdAndNo becomes "MSG-042" and Text becomes
                    // "Hallo", which ToString renders as "+MTMSG-042=Hallo".
                    _msgIdAndNo = value.Substring(0, value.IndexOf("=")).Trim().ToUpperInvariant();
                    _text = value.Substring(value.IndexOf("=") + 1);
                }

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
            objLog.Debug("Parsing the Command - +MT");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // The position data is set before validation, and the argument is trimmed before it
            // reaches the setter.
            Text = pstrCmd.Substring(3).Trim();
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - +MT");
            return "+MT" + _msgIdAndNo + "=" + _text;
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
