using System;
using System.Reflection;
using ShuttleEngine.Resource;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the Skip field indicator
    /// </summary>
    [Serializable]
    public sealed class SkipFldIndicator : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold Skip Field Indicator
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
        public SkipFldIndicator()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pText">Skip field indicator text</param>
        public SkipFldIndicator(string pText)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // Going through the property runs validation and the change check at construction.
            Text = pText;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the Skip field indicator text
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                ClearErrorneousText();
                // An empty value records an error but is still stored, so the command stays in the
                // script with an error.
                if (value.Length == 0) ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_SFPrmMissing;
                // Only a real change of the text marks the script as changed.
                if (value != _text) ShuttleFile.TxScript.DataChanged = true;
                _text = value;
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
            objLog.Debug("Parsing the Command - +SF");
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            ClearErrorneousText();
            // The field is set directly after trimming, so loading does not mark the script as
            // changed, unlike the setter.
            _text = pstrCmd.Substring(3).Trim();
            // This repeats the setter's empty check because the setter is bypassed on load.
            if (_text.Length == 0) ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_SFPrmMissing;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - +SF");
            // The line is written even when the text is empty, giving a bare "+SF".
            return "+SF" + _text;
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
