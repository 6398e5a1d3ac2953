/*
 * Holds the "+TX" script command that names the SAP transaction to run. Parse takes everything
 * after the three-character prefix as the transaction name, records line number and indent level,
 * and stores a syntax error message when no name is left; ToString puts the prefix back in front
 * of the stored name. Setting Text does not mark the script as changed.
 */
using System;
using log4net;
using log4net.Config;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
	/// <summary>
	/// The Command syntax is as below:
	/// +TXSAP-transaction-Name (i.e +TXMM01)
	/// </summary>
    [Serializable]
	public sealed class SAPTxnName : ShuttleCommand
	{
        #region "Class Wide Members"

        private string _text = string.Empty;
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.
                                            GetCurrentMethod().DeclaringType);

        #endregion

        #region "Constructors"
        public SAPTxnName()
        {
            objLog.Debug("Default constructor called");
        }

        public SAPTxnName(string pText)  
        {
            objLog.Debug("Overloaded constructor called"); 
            _text = pText;
        }
                
        #endregion "Constructors"

        #region "Public Properties"

        public string Text
        {
            get{return _text;  }
            set{_text = value; }
        }

        #endregion "Public Properties"

        #region "Other Functions"
        public override bool Equals(Object pobjTemp) 
        {
            // Any two SAPTxnName objects count as equal whatever their Text, and GetHashCode
            // returns the constant 0 to match.
            return pobjTemp.GetType() == this.GetType();

        }

        public override int GetHashCode() 
        {
            return 0;

        }

        public override void Parse(string pstrCmd, int plngLineNo,int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - SAP transaction Name");

            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;

            // Called before the name check, so the error slot filled below reflects this line
            // only.
            ClearErrorneousText();

            // For "+TXMM01 " this yields "MM01"; the text must be at least three characters long,
            // and a line of just "+TX" or "+TX   " leaves an empty name.
            _text = pstrCmd.Substring(3).Trim();

            // An empty name puts the missing-transaction syntax message in the first error slot;
            // _text stays empty, so ToString gives back just "+TX".
            if (_text.Length == 0)
            {
                ErrorneousText[0] = Resource.ShuttleResource.IDS_SyntaxError_TxMissing;
            }
        }

        #endregion

        #region "Overidden Functions"

        public override string ToString()
        {
            objLog.Debug("Getting Command String - SAP transaction Name");

            return "+TX" + _text;
        }
        #endregion "Overidden Functions"


        #region "Client Functions"

        /**************************************************************************
         * Function: EnableCmd
         * 
         * This function makes the commands in script file either comments or 
         * re-enables them. 
         **************************************************************************/

        protected override void EnableCmd(Boolean pblnValue)
        {
            Enable = pblnValue;
        }


        #endregion "Client Functions"
	}
}
