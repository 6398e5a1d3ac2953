using System;
using log4net;
using System.Reflection;
using static DalbeTia.Proxies.SAPContext;
using ShuttleEngine.Resource;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// This class defines methods / properties needed to handle +CBD command within the shuttle
    /// control tab.
    /// </summary>
    [Serializable]
    public sealed class CatBdcDataTableCmd : ShuttleCommand
    {
        #region Declarations

        // Log4Net declaration
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // String value of other commands in the shuttle control tab - splits at Points defined
        private string[] _strArrCtrlRows;

        // To hold the complete command information
        private string _text = string.Empty;

        #endregion Declarations

        #region Constructors / Destructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public CatBdcDataTableCmd()
        {
        }

        /// <summary>
        /// Creates the command with the supplied SAP table
        /// </summary>
        /// <param name="pobjData">SAP control data command table</param>
        public CatBdcDataTableCmd(BDCDATATable pobjData)
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");

            // Copy the command table elements into command text accordingly
            int intCounter;
            string strTemp = string.Empty;
            string strVal = string.Empty;
            // Zero rows give empty text; otherwise each row becomes five comma-joined fields and
            // rows are joined by semicolons, e.g. two rows give "P1,D1,X,F1,V1;P2,D2,,F2,V2".
            int number = pobjData.RowCount;
            if (number < 1)
            {
                _text = string.Empty;
                objLog.Debug("Text property is set with created control data");
                return;
            }
            BDCDATAStructure row = null;
            for (intCounter = 0; intCounter < number; intCounter++)
            {
                row = pobjData.Rows[intCounter];
                // Field values are passed through ReplaceControlCharacters first so a comma or
                // semicolon inside a value cannot break the row and field separators.
                strTemp = strTemp + ReplaceControlCharacters(row.PROGRAM) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.DYNPRO) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.DYNBEGIN) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.FNAM) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.FVAL) + ",";
                // Drops the trailing comma added after the last field of the row.
                strTemp = strTemp.Substring(0, strTemp.Length - 1);
                strVal = strVal + strTemp + ";";
                strTemp = string.Empty;
            }
            // Drops the trailing semicolon after the last row; this is reached only when at least
            // one row was written, so the string is never empty here.
            strVal = strVal.Substring(0, strVal.Length - 1);
            _text = strVal;
            objLog.Debug("Text property is set with created control data");
        }

        #endregion Constructors / Destructors

        #region Properties

        /// <summary>
        /// Raw row text without the four-character command prefix; ToString puts the prefix back.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// This property is used in Mapper to get the mapper rows
        /// </summary>
        public string[] StrArrCtrlRows
        {
            get
            {
                return (_strArrCtrlRows);
            }
            set
            {
                _strArrCtrlRows = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///  To check whether the passed Object equal or not to All properties of 
        ///  Current CatBdcDataTableCmd Object.
        /// </summary>
        /// <param name="pobjTemp">Input Object to compare.</param>
        /// <returns>returns True if pobjTemp equals to All properties of 
        /// Current CatBdcDataTableCmd Object else returns False.
        /// </returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type compare equal whatever their text, which matches the
            // constant hash code below.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// To get the HashCode of the Object.
        /// </summary>
        /// <returns>The HashCode of Object.</returns>
        public override int GetHashCode()
        {
            // Constant hash, consistent with the type-only Equals above.
            return (0);
        }


        /// <summary>
        /// This method is used to create the command in serialize / deserialize environment
        /// </summary>
        /// <param name="pstrCmd">The command to be parsed</param>
        /// <param name="plngLineNo">The line number to be established on the command</param>
        /// <param name="pintIndentLevel">The identation level on the command</param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            // The first four characters are taken as the "+CBD" tag, so pstrCmd must be at least
            // four characters long or Substring throws.
            objLog.Debug("Parsing control command");

            // Removes the command and trims and insert the string into the text variable
            _text = pstrCmd.Substring(4).Trim();
            //To assign the array of string from semicolon separated string
            if (_text.Length > 0)
            {
                // StrArrCtrlRows is set only when there is text; for an empty command it keeps its
                // previous value, which may be null.
                StrArrCtrlRows = _text.Split(new char[] { ';' });

            }
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Gets the SAP Table for command text
        /// </summary>
        /// <param name="mblnUnicode">bool to determine R3 system unicode</param>
        /// <returns>SAP BDCDATA table</returns>
        public BDCDATATable GetSapTable(bool mblnUnicode)
        {
            objLog.Debug("Converting text into +CBD command table");

            // Returns an empty table when the text is empty.
            BDCDATATable objData = GetRfcObject<BDCDATATable>(false, mblnUnicode);
            // creates the control data table based the text passed
            if (_text.Length > 0)
            {
                long intRow;
                string[] strArrCmd, strArrData;
                string[] strArrTxt = _text.Split(new char[] { ';' });
                int intRows = strArrTxt.Length;
                //For BDCData table data
                BDCDATAStructure row = null;
                // running on each +CBD command text
                for (intRow = 0; intRow < intRows; intRow++)
                {
                    try
                    {
                        // Each row must split into at least five fields; fewer makes the index
                        // below throw, which is rethrown as a ShuttleCommandException naming this
                        // type.
                        strArrCmd = strArrTxt[intRow].Split(new char[] { ',' });
                        // Loops through all items and bringing back replaceable items into normal one
                        ReplaceControlCharacters(ref strArrCmd);

                        // Adds data row
                        row = objData.AddRow();
                        // Field order must match the order the constructor writes, or a round trip
                        // would swap columns.
                        row.PROGRAM = strArrCmd[0];
                        row.DYNPRO = strArrCmd[1];
                        row.DYNBEGIN = strArrCmd[2];
                        row.FNAM = strArrCmd[3];
                        row.FVAL = strArrCmd[4];
                    }
                    catch (Exception ex)
                    {
                        objLog.Error("Exception found while creating control data from text", ex);
                        throw new ShuttleCommandException(
                            string.Format(ShuttleResource.IDS_ErrControlData_Run, GetType().Name), ex);
                    }
                }
            }
            objLog.Debug("+CBD command table created successfully");

            return objData;
        }

        /// <summary>
        /// Gets the string of Command Object
        /// </summary>
        /// <returns>The string of Command Object</returns>
        public override string ToString()
        {
            // No separator is added between the tag and the text, which fits Parse taking the text
            // from character four.
            return ("+CBD" + _text);
        }

        /// <summary>
        /// Handles CatBdcDataTableCmd objects's enable command based
        /// on the pblnValue value.
        /// </summary>
        /// <param name="pblnValue">
        /// True to set current CatBdcDataTableCmd Object as Enabled else False.
        /// </param>
        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        #endregion Methods
    }
}
