/*
 * Holds a data-source kind as a small number from 0 to 3 and converts it to and from a script line
 * that starts with "#DS". Parse picks the number by searching the whole line, ignoring case, for
 * keywords in a fixed order, and stores -1 with an error text when none match. ToString maps the
 * number back to a display name that Parse recognises again. The Value setter keeps the number in
 * range and marks the shared script as changed, while Parse writes the field directly and raises
 * no change flag.
 */
using System;
using System.Windows.Forms;

namespace ShuttleEngine.CommandManager
{
    #region CommandClass - DataSourceType

    /// <summary>
    /// DataSourceType - Command Class for - #DSoption
    /// </summary>
    [Serializable()]
    public sealed class DataSourceType : ShuttleCommand
    {
        /// <summary>
        /// One logger per class, named after the declaring type and shared by all instances.
        /// </summary>
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #region Private Variables
        /// <summary>
        /// Source kind: 0 to 3 when set through Value, or -1 after Parse finds no known keyword.
        /// </summary>
        private Int16 _value;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public DataSourceType()
        {
            objLog.Debug("Default Constructor Called");
        }

        /// <summary>
        /// Constructor with parameter
        /// </summary>
        /// <param name="pValue"></param>
        public DataSourceType(Int16 pValue)
        {
            objLog.Debug("Loaded Constructor Called");
            this.Value = pValue;
        }
        #endregion

        #region Public Interfaces
        /// <summary>
        /// Value
        /// </summary>
        public Int16 Value
        {
            get { return _value; }
            set
            {
                // Out-of-range input becomes 0, so setting 7 or -1 stores 0; the change check
                // below compares this clamped value.
                if (value < 0 || value > 3)
                {
                    value = 0;
                }
                // DataChanged is raised only when the stored value really differs, so setting the
                // same value again leaves the script unmodified.
                if (value != _value)
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                _value = value;
            }
        }


        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type are equal whatever their Value; a null argument
            // throws, because GetType is called on it.
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A constant hash agrees with Equals, which ignores Value, so equal instances always
            // hash alike.
            return 0;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="pintIndentLevel"></param>
        /// <param name="plngLineNo"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command. MsExcel-0, MsAccess-1, DataForms-2");
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
            // Clears the previous error so a successful parse leaves no stale message.
            base.ErrorneousText[0] = string.Empty;

            // The first match wins in this order, and the search covers the whole line: a line
            // containing both "excel" and "access" yields 0.
            if (pstrCmd.IndexOf("excel", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                _value = 0;
            }
            else if (pstrCmd.IndexOf("access", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                _value = 1;
            }
            else if (pstrCmd.IndexOf("xmlforms", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                _value = 2;
            }
            else if (pstrCmd.IndexOf("google", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                _value = 3;
            }
            else
            {
                // Stored directly, bypassing the setter's clamp, so the failed state survives;
                // ToString then writes just "#DS".
                _value = -1;
                base.ErrorneousText[0] = ShuttleEngine.Resource.ShuttleResource.IDS_SyntaxError_DSInvalidType;
            }
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            objLog.Debug("Getting command string");
            string strTypeName = string.Empty;

            // Round trip: 0 gives "#DSMicrosoft Excel", which Parse maps back to 0 through
            // "excel"; 3 gives "#DSGoogleSpreadSheet", found again through "google".
            if (this._value == 0)
                strTypeName = "Microsoft Excel";
            else if (this._value == 1)
                strTypeName = "Microsoft Access";
            else if (this._value == 2)
                strTypeName = "xmlforms";
            else if (this._value == 3)
                strTypeName = "GoogleSpreadSheet";


            // Any value outside 0 to 3, such as -1 from a failed Parse, leaves the name empty.
            return "#DS" + strTypeName;
        }


        #endregion

        /// <summary>
        /// EnableCmd
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            this.Enable = pblnValue;
        }
    }

    #endregion
}
