using System;
using System.Reflection;
using ShuttleEngine.Resource;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold Mesaage ID and Result Code
    /// </summary>
    [Serializable]
    public sealed class MessageTranslation : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold the ID and No of the Message
        /// </summary>
        string _msgIdAndNo = string.Empty;
        
        /// <summary>
        /// Member to hold the Message
        /// </summary>
        string _text = string.Empty;

        #endregion Private Fields

        #region Logger

        /// <summary>
        /// Logger
        /// </summary>
        static readonly log4net.ILog objLog =
            log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion Logger

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MessageTranslation()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pText">String (ID - No = Message)</param>
        public MessageTranslation(string pText)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // The parsing in the Text setter runs here, so an invalid string leaves the error text
            // set and the message empty.
            Text = pText;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the ID and No of the Message
        /// </summary>
        public string MsgIdAndNo { get { return _msgIdAndNo; } }

        /// <summary>
        /// Specifies Message
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                // The message is cleared before validation, so a rejected value leaves Text empty
                // while the previous MsgIdAndNo is kept.
                _text = string.Empty;
                ClearErrorneousText();
                // The value is split at the first "="; a line without one is rejected.
                if (value.IndexOf("=") == (-1))
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_MTSignMissing;
                    return;
                }

                // This test repeats the one above, so it is never true once that one has passed.
                if (value.IndexOf("=") == (-1))
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_MTIdNoMissing;
                    return;
                }

                // The ID part before "=" must contain "-". "ABC-001=Done" passes, while
                // "ABC001=Done" is rejected.
                if (value.Substring(0, value.IndexOf("=")).IndexOf("-") == (-1))
                {
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_MTIdNoFormat;
                    return;
                }

                // The key is trimmed and upper-cased, so "abc-001 =x" gives "ABC-001". The message
                // after "=" is kept as is, and any further "=" signs stay in it.
                _msgIdAndNo = value.Substring(0, value.IndexOf("=")).Trim().ToUpperInvariant();
                _text = (value.Substring(value.IndexOf("=") + 1));
            }
        }
        #endregion Public Properties

        #region ShuttleCommand Methods

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object
        /// </summary>
        /// <param name="pobjTemp">Object to compare against</param>
        /// <returns>true - if the two object are same otherwise false</returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances are equal by type alone. A null argument throws here.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// Returns the hash code for this class
        /// </summary>
        /// <returns>Zero - Currently not in use</returns>
        public override int GetHashCode()
        {
            // A constant hash stays consistent with the type-only Equals.
            return (0);
        }

        /// <summary>
        /// Parses the specified command
        /// </summary>
        /// <param name="pstrCmd">Command to parse</param>
        /// <param name="plngLineNo">Line Number</param>
        /// <param name="pintIndentLevel">Indentation level</param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - +MT");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // Trimming the whole remainder also removes spaces at the end of the message text.
            Text = pstrCmd.Substring(3).Trim();
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +MT");
            // The line is rebuilt from the normalized key, so "+MTabc-1 = hi" is written as
            // "+MTABC-1= hi".
            return "+MT" + _msgIdAndNo + "=" + _text;
        }

        #endregion ShuttleCommand Methods

        #region Protected Method to Override

        /// <summary>
        ///  Change the Enable/Disable state of this instance
        /// </summary>
        /// <param name="pblnValue">Specifies whether to enable or disable</param>
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }

        #endregion Protected Method to Override
    }
}
