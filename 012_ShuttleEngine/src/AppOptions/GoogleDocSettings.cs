/*
 * Holds a user name, password and stay-signed-in flag for Google document access as plain get/set
 * properties. Both strings start empty and the flag starts true, and creating an instance writes
 * one info-level log entry.
 */
namespace ShuttleEngine.AppOptions
{
    using log4net;
    using System.Reflection;

    public class GoogleDocSettings
    {
        /// <summary>
        /// Both strings default to empty rather than null, so Length can be read without a null
        /// check until someone assigns null.
        /// </summary>
        private string strUserName = string.Empty;
        private string strPassword = string.Empty;
        private bool blnStaysignedin = true;

        private readonly static ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public GoogleDocSettings()
        {
            objLog.Info("Google document settings object created successfully");
        }

        public string StrUserName
        {
            get { return this.strUserName; }
            set { this.strUserName = value; }
        }

        public string StrPassword
        {
            get { return this.strPassword; }
            set { this.strPassword = value; }
        }

        public bool BlnStaySignedin
        {
            get { return this.blnStaysignedin; }
            set { this.blnStaysignedin = value; }
        }
    }

}
