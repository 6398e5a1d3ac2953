using System;
using System.Reflection;
using ShuttleEngine.Resource;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to hold the ALF File information
    /// </summary>
    [Serializable]
    public sealed class ALF : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Member to hold the path of a Applying Logical Formula File
        /// </summary>
        string _filename = string.Empty;

        /// <summary>
        /// Connection string for table
        /// </summary>
        string _connectionString = string.Empty;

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
        public ALF()
        {
            objLog.Debug("Default Constructor Called - #AL");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pFilename">Path to ALF File</param>
        public ALF(string pFilename)
        {
            objLog.Debug("OverLoaded Constructor Called - #AL");
            // The ".alf" suffix test, ignoring case, is the only thing that separates a formula
            // file from a connection string; any other text is treated as a connection.
            if (pFilename.EndsWith(".alf", StringComparison.OrdinalIgnoreCase))
            {
                // Filename must be set before _connectionString is cleared, because its setter
                // also clears it.
                Filename = pFilename.Trim();
                _connectionString = string.Empty;
                
            }
            else
            {
                Filename = String.Empty;
                _connectionString = pFilename.Trim();
            }
            // The script is marked as changed unconditionally, even when the value matches the
            // current one.
            ShuttleFile.TxScript.DataChanged = true;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies the path to ALF File
        /// </summary>
        public string Filename
        {
            get
            {
                // The getter trims the stored field and refreshes the error text as a side effect,
                // so reading the property can change ErrorneousText[0].
                _filename = _filename.Trim();
                if (_connectionString.Length == 0)
                {
                    CheckFileExist(_filename);
                }
                else
                {
                    ErrorneousText[0] = string.Empty;
                }
                return _filename;
            }
            set
            {
                value = value.Trim();

                // The change check runs after trimming, so a value differing only in whitespace
                // does not count as an edit.
                if (value != _filename) ShuttleFile.TxScript.DataChanged = true;

                _filename = value;

                // An empty name skips the existence check, so setting an empty Filename leaves the
                // previous error text in place.
                if (_filename.Length > 0)
                {
                    CheckFileExist(_filename);
                }

                // A file and a connection are mutually exclusive, so assigning a file always drops
                // the connection.
                _connectionString = string.Empty;
            }
        }

        /// <summary>
        /// Specifies the connection string to the table
        /// </summary>
        public string ConnectionString
        {
            get
            {
                _connectionString = _connectionString.Trim();
                return _connectionString;
            }
            set
            {
                value = value.Trim();
                {
                    // Assigning a connection never marks the script as changed, unlike assigning
                    // Filename.
                    _connectionString = value;
                    _filename = string.Empty;
                    ErrorneousText[0] = string.Empty;
                }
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
            // Equality is by type alone. A null argument throws here.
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
            objLog.Debug("Parsing the Command - #AL");
            // The "#AL" tag is dropped, but trimming waits until after the suffix test, so "x.alf
            // " with trailing space is taken as a connection.
            var commandString = pstrCmd.Substring(3);
            ErrorneousText[0] = string.Empty;
            if (commandString.EndsWith(".alf", StringComparison.OrdinalIgnoreCase))
            {
                // This goes through the property, so parsing a file line marks the script as
                // changed.
                Filename = commandString.Trim();
                CheckFileExist(_filename);
                _connectionString = string.Empty;

            }
            else
            {
                _connectionString = commandString.Trim();
                _filename = String.Empty;
                ErrorneousText[0] = string.Empty;
            }
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command string - #AL");
            // Only the file form is written. A connection string produces no line, so it is not
            // kept when the script is saved.
            return _filename.Length > 0 ? "#AL" + _filename : null;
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

        #region Private Functions

        /// <summary>
        /// Checks whether ALF file specified in the card do exist or not
        /// </summary>
        /// <param name="pstrFilename">Path to ALF File</param>
        void CheckFileExist(string pstrFilename)
        {
            ErrorneousText[0] = string.Empty;
            // No error is reported while a connection string is set, because the file is unused
            // then.
            if (_connectionString.Length == 0)
            {
                if (pstrFilename.Length == 0)
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_ALFFile;
                else if (!System.IO.File.Exists(pstrFilename))
                    ErrorneousText[0] = ShuttleResource.IDS_SyntaxError_ALFFilenotExist;
            }
            
        }

        #endregion Private Functions
    }
}
