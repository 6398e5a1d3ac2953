/*
 * Holds the on/off switches for the items a log header can include. Each switch is read or written
 * directly through its property with no other effect. Constructing an instance only writes a debug
 * log entry, so the defaults come solely from the field initializers.
 */
namespace ShuttleEngine.AppOptions
{
    using log4net;
    using System.Reflection;

    public sealed class LogHeaderDetails
    {
        /// <summary>
        /// The start/end-row and error-count switches have no initializer and start false, while
        /// the four switches below start true. A fresh instance therefore has exactly four switches
        /// on.
        /// </summary>
        private bool _showStartEndRow;
        private bool _showNumberOfErrors;
        private bool _showShuttleFileName = true;
        private bool _showDateAndTime = true;
        private bool _showRecordingMode = true;
        private bool _showServerAndUserName = true;

        private readonly static ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// There is no setup beyond the log call. Creating many instances writes one debug entry
        /// for each.
        /// </summary>
        public LogHeaderDetails()
        {
            objLog.Debug("LogHeader Details Intialized");
        }
        public bool ShowShuttleFileName
        {
            get
            {
                return this._showShuttleFileName;
            }
            set
            {
                this._showShuttleFileName = value;
            }
        }

        public bool ShowDateAndTime
        {
            get
            {
                return this._showDateAndTime;
            }
            set
            {
                this._showDateAndTime = value;
            }
        }

        public bool ShowRecordingMode
        {
            get
            {
                return this._showRecordingMode;
            }
            set
            {
                this._showRecordingMode = value;
            }
        }

        public bool ShowServerAndUserName
        {
            get
            {
                return this._showServerAndUserName;
            }
            set
            {
                this._showServerAndUserName = value;
            }
        }

        public bool ShowStartEndRow
        {
            get
            {
                return this._showStartEndRow;
            }
            set
            {
                this._showStartEndRow = value;
            }
        }

        public bool ShowNumberOfErrors
        {
            get
            {
                return this._showNumberOfErrors;
            }
            set
            {
                this._showNumberOfErrors = value;
            }
        }
    }
}
