/*
 * Represents the "+RE" script command, a flag with no arguments that turns on running on errors.
 * Parse ignores the command text, switches the flag on and records line number and indent level,
 * and ToString writes "+RE" only while the flag is set. Setting Value through its property marks
 * the shared ShuttleFile.TxScript as changed.
 */
using System;
using log4net;
using log4net.Config;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
	/// <summary>
	/// The Command syntax is as below:
	/// +RE
	/// </summary>
    [Serializable]
	public sealed class RunOnErrorsCmd : ShuttleCommand
	{
        #region "Class Wide Members"

        private Boolean _value = false;
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.
                                            GetCurrentMethod().DeclaringType);

        #endregion

        #region "Constructors"
        public RunOnErrorsCmd()
        {
            objLog.Debug("Default constructor called");    
        }

        public RunOnErrorsCmd(Boolean pValue)  
        {
            objLog.Debug("Overloaded constructor called");
            _value = pValue;
        }
                
        #endregion "Constructors"

        #region "Public Properties"

        public Boolean Value
        {
            get{return _value;  }
            set
            {
                if (value != _value)
                {
                    ShuttleFile.TxScript.DataChanged = true;
                }
                _value = value;
            }
        }

        #endregion "Public Properties"

        #region "Other Functions"
        public override bool Equals(Object pobjTemp) 
        {
            // Any two RunOnErrorsCmd objects count as equal whatever their Value, and GetHashCode
            // returns the constant 0 to match.
            return pobjTemp.GetType() == this.GetType();

        }

        public override int GetHashCode() 
        {
            return 0;

        }

        public override void Parse(string pstrCmd, int plngLineNo,int  pintIndentLevel)
        {
            objLog.Debug("Parsing the command - Run on Errors");
			
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;

            // Only the presence of the command matters, so any text passed in sets the flag and
            // nothing is read from pstrCmd.
            _value = true;
        }

        #endregion

        #region "Overidden Functions"

        public override string ToString()
        {
            objLog.Debug("Getting Command String - Run on Errors");
			
            // With the flag off there is no command to write, and callers get null rather than an
            // empty string.
            if (!_value)
            {
                return null;
            }
            return "+RE";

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
