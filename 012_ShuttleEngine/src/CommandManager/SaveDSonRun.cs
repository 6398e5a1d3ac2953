using System;
using System.Reflection;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Class to save DataSheet
    /// </summary>
    [Serializable]
    public sealed class SaveDSonRun : ShuttleCommand
    {
        #region Private Fields

        /// <summary>
        /// Parameter
        /// </summary>
        private string _param1 = "0";

        /// <summary>
        /// Flag
        /// </summary>
        private bool _param2 = false;

        /// <summary>
        /// Time elapsed between which the data sheet will be saved
        /// </summary>
        private long _saveAfterInterval = 0;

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
        public SaveDSonRun()
        {
            objLog.Debug("Default Constructor Called - #XS");
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="pParam1">Parameter</param>
        /// <param name="pParam2">Flag</param>
        public SaveDSonRun(string pParam1, bool pParam2)
        {
            objLog.Debug("OverLoaded Constructor Called - #XS");
            // Param1 is assigned first; its setter also derives SaveAfterInterval, and both
            // property setters may mark the script as changed.
            Param1 = pParam1;
            Param2 = pParam2;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Specifies Parameter
        /// </summary>
        public string Param1
        {
            get
            {
                return _param1;
            }
            set
            {
                // _saveAfterInterval is overwritten by every Param1 assignment, so any value set
                // earlier through SaveAfterInterval is lost.
                if (value != _param1) ShuttleFile.TxScript.DataChanged = true;
                _param1 = value;
                long tmpParam;
                // A failed parse leaves tmpParam at 0, so "ABC" and "0" both give an interval of
                // 0, while "30" gives 30. Negative numbers pass through unchanged.
                long.TryParse(_param1, out tmpParam);
                if (tmpParam != 0)
                    _saveAfterInterval = tmpParam;
                else
                    _saveAfterInterval = 0;
            }
        }

        /// <summary>
        /// Specifies the Flag
        /// </summary>
        public bool Param2
        {
            get { return _param2; }
            set
            {
                if (value != _param2) ShuttleFile.TxScript.DataChanged = true;
                _param2 = value;
            }
        }

        /// <summary>
        /// Time elapsed between which the data sheet will be saved
        /// </summary>
        public long SaveAfterInterval
        {
            get { return _saveAfterInterval; }
            set
            {
                if (value != _saveAfterInterval) ShuttleFile.TxScript.DataChanged = true;
                // Setting the interval directly does not update Param1, so ToString keeps writing
                // the old Param1 text.
                _saveAfterInterval = value;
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
            objLog.Debug("Parsing the Command - #XS");
            string prm = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            // Param2 is reset before the scan, so a line with no comma always parses to false.
            _param2 = false;
            if (prm.IndexOf(",") != -1)
            {
                // Any comma turns the flag on, whatever follows it. "#XS10,ABC" gives Param1 "10"
                // and Param2 true, and it is written back as "#XS10,CLOSE".
                _param2 = true;
                // Param1 is upper-cased, so the line is not guaranteed to round-trip with its
                // original case.
                Param1 = prm.Substring(0, prm.IndexOf(",")).ToUpperInvariant();
            }
            else
                Param1 = prm.ToUpperInvariant();
        }

        /// <summary>
        /// Returns this instance as its Command string
        /// </summary>
        /// <returns>Command string</returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String - #XS");
            return "#XS" + _param1 + (_param2 == true ? ",CLOSE" : string.Empty);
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
