/*
 * Holds the option values used when reading and marking up data sources. Each value starts from
 * the default in its field initializer and is exposed through a property that reads or writes the
 * field directly, with no validation and no side effects. Nothing here is static except the
 * logger, and building an instance only writes a debug log entry. Callers fill the properties from
 * stored settings and read them back later; this class never interprets the values itself.
 */
namespace ShuttleEngine.AppOptions
{
    using log4net;
    using System.Reflection;

    public sealed class DataSourceDefaults
    {
        /// <summary>
        /// _useLogCol, _errMarkType and _excelComInBG have no initializer, so they start at false,
        /// 0 and false. Every other field below carries an explicit default.
        /// </summary>
        private bool _useLogCol;
        private short _errMarkType;
        private bool _excelComInBG;
        private bool _asDisplayed = true;
        private bool _trimData = true;
        private bool _excelviaSpreadsheet = true;
        /// <summary>
        /// Short-typed, so the threshold can hold anything from -32768 to 32767; nothing in this
        /// class rejects zero or negative values.
        /// </summary>
        private short _emtpyRowThreshold = 5;
        private string _defaultSheet = "Sheet1";
        private string _logCol = "E";
        /// <summary>
        /// Colour settings are kept as text holding three comma-separated numbers. This class never
        /// parses them, so a malformed string is stored as given and only fails wherever a caller
        /// converts it.
        /// </summary>
        private string _errColor = "255,153,0";
        /// <summary>
        /// Each prefix default ends in a space. The error and fix prefixes are held separately per
        /// target, so any one of them can be changed without affecting the others.
        /// </summary>
        private string _errPrefixTextForExcel = "Err: ";
        private string _fixColor = "204,255,204";
        private string _fixPrefixTextForExcel = "Fix: ";
        private string _errPrefixTextForAccess = "Err: ";
        private string _fixPrefixTextForAccess = "Fix: ";
        private bool _useSkipFieldIndicator = true;
        /// <summary>
        /// The C# literal "\\" is a single backslash character, so the indicator defaults to one
        /// character.
        /// </summary>
        private string _skipFieldIndicator = "\\";
        private string _errPrefixTextForGoogle = "Err: ";
        private string _fixPrefixTextForGoogle = "Fix: ";
        private bool _showWarningColGoogle = true;
        private string _warningTextForGoogle = "****WARNING****";

        /// <summary>
        /// One logger per class, named after the declaring type found through reflection. It is
        /// created once when the type is first used and shared by all instances.
        /// </summary>
        private readonly static ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DataSourceDefaults()
        {
            objLog.Debug("Data Source Defaults Intialized");
        }
        /// <summary>
        /// The setters here store whatever they are given, including null, and the getter returns
        /// it unchanged.
        /// </summary>
        public string DefaultSheet
        {
            get
            {
                return this._defaultSheet;
            }
            set
            {
                this._defaultSheet = value;
            }
        }

        public string LogCol
        {
            get
            {
                return this._logCol;
            }
            set
            {
                this._logCol = value;
            }
        }

        public bool UseLogCol
        {
            get
            {
                return this._useLogCol;
            }
            set
            {
                this._useLogCol = value;
            }
        }

        public bool AsDisplayed
        {
            get
            {
                return this._asDisplayed;
            }
            set
            {
                this._asDisplayed = value;
            }
        }

        public bool TrimData
        {
            get
            {
                return this._trimData;
            }
            set
            {
                this._trimData = value;
            }
        }

        /// <summary>
        /// Reads and writes the threshold field as it is, so the default of 5 holds until a caller
        /// assigns another value.
        /// </summary>
        public short EmtpyRow_Threshold
        {
            get
            {
                return this._emtpyRowThreshold;
            }
            set
            {
                this._emtpyRowThreshold = value;
            }
        }

        public short ErrMarkType
        {
            get
            {
                return this._errMarkType;
            }
            set
            {
                this._errMarkType = value;
            }
        }

        public string ErrColor
        {
            get
            {
                return this._errColor;
            }
            set
            {
                this._errColor = value;
            }
        }

        public string ErrPrefixTextForExcel
        {
            get
            {
                return this._errPrefixTextForExcel;
            }
            set
            {
                this._errPrefixTextForExcel = value;
            }
        }

        public string FixColor
        {
            get
            {
                return this._fixColor;
            }
            set
            {
                this._fixColor = value;
            }
        }

        public string FixPrefixTextForExcel
        {
            get
            {
                return this._fixPrefixTextForExcel;
            }
            set
            {
                this._fixPrefixTextForExcel = value;
            }
        }

        public string ErrPrefixTextForAccess
        {
            get
            {
                return this._errPrefixTextForAccess;
            }
            set
            {
                this._errPrefixTextForAccess = value;
            }
        }

        public string FixPrefixTextForAccess
        {
            get
            {
                return this._fixPrefixTextForAccess;
            }
            set
            {
                this._fixPrefixTextForAccess = value;
            }
        }

        public bool ExcelviaSpreadsheet
        {
            get
            {
                return this._excelviaSpreadsheet;
            }
            set
            {
                this._excelviaSpreadsheet = value;
            }
        }

        public bool UseSkipFieldIndicator
        {
            get
            {
                return this._useSkipFieldIndicator;
            }
            set
            {
                this._useSkipFieldIndicator = value;
            }
        }

        public string SkipFieldIndicator
        {
            get
            {
                return this._skipFieldIndicator;
            }
            set
            {
                this._skipFieldIndicator = value;
            }
        }

        public string ErrPrefixTextForGoogle
        {
            get
            {
                return this._errPrefixTextForGoogle;
            }
            set
            {
                this._errPrefixTextForGoogle = value;
            }
        }

        public string FixPrefixTextForGoogle
        {
            get
            {
                return this._fixPrefixTextForGoogle;
            }
            set
            {
                this._fixPrefixTextForGoogle = value;
            }
        }

        public bool ShowWarningColGoogle
        {
            get
            {
                return this._showWarningColGoogle;
            }
            set
            {
                this._showWarningColGoogle = value;
            }
        }

        /// <summary>
        /// The public name differs from its backing field _warningTextForGoogle, but both refer to
        /// the same value. Its default is WARNING framed by four asterisks on each side.
        /// </summary>
        public string WarningTextGoogle
        {
            get
            {
                return this._warningTextForGoogle;
            }
            set
            {
                this._warningTextForGoogle = value;
            }
        }

        /// <summary>
        /// Backed by a field with no initializer, so this reads false until it is set.
        /// </summary>
        public bool ExcelComInBG
        {
            get
            {
                return this._excelComInBG;
            }
            set
            {
                this._excelComInBG = value;
            }
        }
    }
}
