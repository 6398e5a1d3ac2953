/*
 * Holds the mail host, port, address, a choice flag and an attachment size limit as plain get/set
 * properties with no validation. Constructing an instance only writes a debug log entry.
 */
namespace ShuttleEngine.AppOptions
{
    using log4net;
    using System.Reflection;

    public class InternalMailSettings
    {
        /// <summary>
        /// No initializer, so Port reads 0 until a caller assigns a value.
        /// </summary>
        private int _intPort;
        private string _strHost = string.Empty;
        private bool _blnUseTalberenEmail = true;
        private string _strEmailAddress = string.Empty;
        /// <summary>
        /// Defaults to 10. The unit is not fixed in this class, and the setter accepts any int,
        /// including zero or negatives.
        /// </summary>
        private int _attachmentSizeLimit = 10;

        private readonly static ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public InternalMailSettings()
        {
            objLog.Debug("Internal Mail Settings Intialized");
        }

        public string Host
        {
            get { return this._strHost; }
            set { this._strHost = value; }
        }

        public int Port
        {
            get { return this._intPort; }
            set { this._intPort = value; }
        }

        public bool UseTalberenEmail
        {
            get { return this._blnUseTalberenEmail; }
            set { this._blnUseTalberenEmail = value; }
        }

        public string EmailAddress
        {
            get { return this._strEmailAddress; }
            set { this._strEmailAddress = value; }
        }

        public int AttachmentSizeLimit
        {
            get { return this._attachmentSizeLimit; }
            set { this._attachmentSizeLimit = value; }
        }
    }
}
