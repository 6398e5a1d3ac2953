using System;
using log4net;
using System.Reflection;
using static DalbeTia.Proxies.SAPContext;
using ShuttleEngine.Resource;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// This class defines methods / properties needed to handle +CVE command within the shuttle
    /// control tab.
    /// </summary>
    [Serializable]
    public sealed class CatVerbsTableCmd : ShuttleCommand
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
        public CatVerbsTableCmd()
        {
        }

        /// <summary>
        /// Creates the command with the supplied SAP table
        /// </summary>
        /// <param name="pobjData">SAP control data command table</param>
        public CatVerbsTableCmd(CNTRLVERTable pobjData)
        {
            objLog.Debug("Constructor called. Control data is created after replacing control characters");

            // Copy the command table elements into command text accordingly
            int intCounter;
            string strTemp = string.Empty;
            string strVal = string.Empty;
            // Zero rows give empty text; otherwise nine comma-joined fields per row, rows joined
            // by semicolons.
            int number = pobjData.RowCount;
            if (number < 1)
            {
                _text = string.Empty;
                objLog.Debug("Text property is set with created control data");
                return;
            }

            CNTRLVERStructure row = null;
            for (intCounter = 0; intCounter < number; intCounter++)
            {
                row = pobjData.Rows[intCounter];
                // Values are passed through ReplaceControlCharacters so separators inside values
                // stay intact.
                strTemp = strTemp + ReplaceControlCharacters(row.ABLNR) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.COMMID) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.SUBID) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.CALLNO) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.VERBNO) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.OBJHD) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.NAME) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.ID) + ",";
                strTemp = strTemp + ReplaceControlCharacters(row.TYP) + ",";
                // Removes the comma after the ninth field.
                strTemp = strTemp.Substring(0, strTemp.Length - 1);
                strVal = strVal + strTemp + ";";
                strTemp = string.Empty;
            }
            // Removes the final semicolon; only reached with at least one row.
            strVal = strVal.Substring(0, strVal.Length - 1);
            _text = strVal;
            objLog.Debug("Text property is set with created control data");
        }

        #endregion Constructors / Destructors

        #region Properties

        /// <summary>
        /// Raw row text without the "+CVE" tag; CatVarsTableCmd scans it for TextStream and
        /// TEXTMODIFIED rows.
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
        ///  Current CatVerbsTableCmd Object.
        /// </summary>
        /// <param name="pobjTemp">Input Object to compare.</param>
        /// <returns>returns True if pobjTemp equals to All properties of 
        /// Current CatVerbsTableCmd Object else returns False.
        /// </returns>
        public override bool Equals(object pobjTemp)
        {
            // Equality depends on type alone, matching the constant hash code.
            return (pobjTemp.GetType() == GetType());
        }

        /// <summary>
        /// To get the HashCode of the Object.
        /// </summary>
        /// <returns>The HashCode of Object.</returns>
        public override int GetHashCode()
        {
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
            objLog.Debug("Parsing control command");

            // Removes the command and trims and insert the string into the text variable
            _text = pstrCmd.Substring(4).Trim();
            //To assign the array of string from semicolon separated string
            if (_text.Length > 0)
            {
                // Left unchanged when the text is empty.
                StrArrCtrlRows = _text.Split(new char[] { ';' });
            }
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            objLog.Debug("Command is parsed and 'Text' property is set");
        }

        /// <summary>
        /// Gets the SAP Table for command text
        /// </summary>
        /// <param name="pblnUnicode">bool to determine R3 system unicode</param>
        /// <returns>SAP CNTRLVER</returns>
        public CNTRLVERTable GetSapTable(bool pblnUnicode)
        {
            objLog.Debug("Converting text back into +CVE command table");

            // Empty text gives an empty table.
            CNTRLVERTable objData = GetRfcObject<CNTRLVERTable>(pblnUnicode);
            // creates the control data table based the text passed
            if (_text.Length > 0)
            {
                long intRow;
                string[] strArrCmd, strArrTxt;
                strArrTxt = _text.Split(new char[] { ';' });
                int intRows = strArrTxt.Length;
                CNTRLVERStructure row = null;
                // running on each +CVE command text
                for (intRow = 0; intRow < intRows; intRow++)
                {
                    try
                    {
                        // Needs at least nine fields; fewer throws and is rewrapped as a
                        // ShuttleCommandException.
                        strArrCmd = strArrTxt[intRow].Split(new char[] { ',' });
                        // Loops through all items and bringing back replaceable items into normal one
                        ReplaceControlCharacters(ref strArrCmd);

                        // Adds data row
                        row = objData.AddRow();
                        // Index order mirrors the constructor's write order.
                        row.ABLNR = strArrCmd[0];
                        row.COMMID = strArrCmd[1];
                        row.SUBID = strArrCmd[2];
                        row.CALLNO = strArrCmd[3];
                        row.VERBNO = strArrCmd[4];
                        row.OBJHD = strArrCmd[5];
                        row.NAME = strArrCmd[6];
                        row.ID = strArrCmd[7];
                        row.TYP = strArrCmd[8];
                    }
                    catch (Exception ex)
                    {
                        objLog.Error("Exception found while creating control data from text", ex);
                        throw new ShuttleCommandException(
                            string.Format(ShuttleResource.IDS_ErrControlData_Run, GetType().Name), ex);
                    }
                }
            }

            return objData;
        }

        /// <summary>
        /// Gets the string of Command Object
        /// </summary>
        /// <returns>The string of Command Object</returns>
        public override string ToString()
        {
            // Tag and text are joined directly, with no separator.
            return ("+CVE" + _text);
        }

        /// <summary>
        /// Handles CatVerbsTableCmd objects's enable command based
        /// on the pblnValue value.In this function nothing happen.
        /// </summary>
        /// <param name="pblnValue">
        /// True to set current CatVerbsTableCmd Object as Enabled else False.
        /// </param>
        protected override void EnableCmd(bool pblnValue)
        {
        }

        #endregion Methods
    }
}
