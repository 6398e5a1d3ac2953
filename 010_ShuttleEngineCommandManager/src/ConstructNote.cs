using System;
using System.Windows.Forms;
using log4net;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// ConditionNote is used to address the construct Note used in the MetaData
    /// </summary>
    /// 
    [Serializable]
    public sealed class ConstructNote : ShuttleCommand
    {
        #region Datamember Declarations
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ConstructNote()
        {

        }

        // New Constructor which takes the Note value as the parameter
        public ConstructNote(string pstrNewNoteValue)
        {
            objLog.Info("Start ConditionNote Constructor");
            this.FreeText = pstrNewNoteValue;            
            objLog.Info("End ConditionNote Constructor");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the text after "+CN" is kept. A line without the marker leaves FreeText unchanged,
        /// and LineNo and IndentLevel are not set here.
        /// </summary>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Info("Start ConditionNote Parse");
            #region Free Text
            Int16 sintPos = -1;
            sintPos = (Int16)pstrCmd.IndexOf("+CN",
               StringComparison.OrdinalIgnoreCase);

            // Serialize the freetext, if any
            if (sintPos >= 0)
            {
                FreeText = pstrCmd.Substring(sintPos + 3);
            }
            #endregion

            objLog.Info("End ConditionNote Parse");
        }
        
        /// <summary>
        /// Method to get the note command string
        /// </summary>
        /// <returns>Returns the Command string value of the note</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string of ConditionNote command");
            string strCmd = string.Empty;
            // An empty note produces an empty string rather than a bare "+CN".
            strCmd += (FreeText.Length > 0) ? "+CN" + FreeText : string.Empty;
            return strCmd;
        }        
        
        #endregion
    }
}
