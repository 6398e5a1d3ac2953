/*
 * Holds an identifier text for a script line that begins with "&GSpreadSheetID:". Parse cuts off
 * that prefix and keeps the rest, and ToString puts it back in front. The Value setter marks the
 * shared script as changed when the text differs, while Parse writes the field directly and raises
 * no change flag.
 */
using System;
using System.Windows.Forms;

namespace ShuttleEngine.CommandManager
{
    [Serializable()]
    public sealed class GSpreadSheetIDCmd : ShuttleCommand
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Parse uses only this prefix's length, so the line must start with exactly this text; a
        /// shorter line makes Substring throw.
        /// </summary>
        private readonly string strCmdPrefix = "&GSpreadSheetID:";

        private string _value = string.Empty;
        public GSpreadSheetIDCmd()
        {
            objLog.Debug("Default Constructor Called");
        }
        public GSpreadSheetIDCmd(string pValue)
        {
            objLog.Debug("Loaded Constructor Called");
            this.Value = pValue;
        }
        public string Value
        {
            get { return _value; }
            set
            {                
                if (value != _value)
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                _value = value;
            }
        }

        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type are equal whatever their Value; a null argument
            // throws on GetType.
            return (pobjTemp.GetType() == this.GetType());
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            base.ErrorneousText[0] = string.Empty;
            // Skips as many characters as the prefix has without checking them:
            // "&GSpreadSheetID:abc" gives "abc".
            this._value = pstrCmd.Substring(strCmdPrefix.Length);
        }

        public override string ToString()
        {
            objLog.Debug("Getting command string");
            return strCmdPrefix + this._value;
        }
        protected override void EnableCmd(bool pblnValue)
        {
            this.Enable = pblnValue;
        }
    }
}
