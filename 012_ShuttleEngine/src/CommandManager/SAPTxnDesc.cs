using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the description of SAP Transaction
    /// </summary>
    [Serializable]
    public sealed class SAPTxnDesc : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold type of text SAPTxnDesc
        /// </summary>
        private string _text = string.Empty;

        #endregion Private Fields

        #region Logger

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog objLog =
            log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion Logger

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SAPTxnDesc()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pText">SAP Transaction</param>
        public SAPTxnDesc(string pText)
        {
            objLog.Debug("OverLoaded Constructor Called");
            // The text is stored as given; ToString adds the "+TT" prefix, so a value that already
            // starts with "+TT" is written out with it twice.
            _text = pText;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the Description of SAP Transaction
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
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
            // Any two SAPTxnDesc instances compare equal whatever their text, so a script holds at
            // most one of them under this equality. A null argument throws here.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// Returns the hash code for this class
        /// </summary>
        /// <returns>Zero - Currently not in use</returns>
        public override int GetHashCode()
        {
            // A constant hash keeps hashing consistent with the type-only Equals, so every
            // instance falls in the same bucket.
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
            objLog.Debug("Parsing the Command - Description of SAP Transaction");
            // This drops the three-character tag ("+TT") and keeps the rest of the line untrimmed;
            // a line shorter than three characters throws.
            _text = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string - Description of SAP Transaction");
            // The line is written back as the tag followed by the stored text, so Parse followed
            // by ToString returns the input line unchanged.
            return "+TT" + _text;
        }

        #endregion ShuttleCommand Methods

        #region Protected Method to Override

        /// <summary>
        ///  Change the Enable/Disable state of this instance
        /// </summary>
        /// <param name="pblnValue">Specifies whether to enable or disable</param>
        protected override void EnableCmd(bool pblnValue)
        {
            // This changes only the Enable flag and leaves the text as it is.
            Enable = pblnValue;
        }

        #endregion Protected Method to Override
    }
}
