/*
 * Keeps one process-wide login session to a remote site. It parses a delimited credential string,
 * builds either the process's default Windows credentials or a network credential, and asks a
 * license web service whether the site and user are valid. On success it checks out a product
 * license, then copies the attempt into the singleton's public properties and sets up a proxy and
 * role data. Control runs from Open through ReadConnectionString, LoginUsingConnection,
 * SetCredentials, LoginUsingCredentials, both ShuttleUserExists overloads and CheckOutLicense, to
 * PopulateConnectionData and InitializeProxyObject. MobjConnectionStructure holds the attempt in
 * progress and is replaced on each Open, while the private fields hold the accepted session that
 * Close and DisposeOffConnection clear. Most methods log and rethrow failures wrapped in
 * BubbleUiException, so one error may arrive nested several levels deep.
 */
#region NameSpaces.

using System;
using System.Net;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Talberen.ralneDor.Utilities;
using Talberen.ralneDor.Resources;
using System.Collections;
using Talberen.ralneDor.WebProxy;
using ICSharpCode.SharpZipLib.Zip;
using ralneDorResources = Talberen.ralneDor.Resources.ralneDorResources;

#endregion 

namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// Single shared session object: the constructor is private and callers reach it through
    /// Instance, so "this" and Instance are the same object inside these methods.
    /// </summary>
    public class Connection
    {
        #region Structure

        /// <summary>
        /// Text of the last authentication failure, set by ShuttleUserExists(string) just before it
        /// throws, from the service's "error" column or a resource string.
        /// </summary>
        private string mstrConnectionError = string.Empty;

        /// <summary>
        /// Working state of a single login attempt, filled step by step by ReadConnectionString,
        /// SetCredentials and the service queries. Because it is a struct held in a field, the code
        /// changes its members in place through the field and passes IsUserAuthenticated by ref;
        /// copying it into a local would change only the copy.
        /// </summary>
        internal struct ConnectionStructure
        {
            /// <summary>
            /// Taken verbatim from the connection string, so unlike the SiteUrl property no
            /// trailing slash is added here; PopulateConnectionData adds it when copying into
            /// SiteUrl.
            /// </summary>
            public string SiteURL;
            /// <summary>
            /// Only set when the service's SiteExists table has a SiteID column; otherwise stays
            /// Guid.Empty.
            /// </summary>
            public Guid SiteID;
            /// <summary>
            /// Becomes V14 or V15 only when the service reports a version text starting with "14"
            /// or "15"; otherwise it keeps the enum's default value from the new struct.
            /// </summary>
            public EnumSPVersion SPVersion;
            public string Username;
            public string Password;
            public string DomainName;
            /// <summary>
            /// Stays at the enum's default value unless ReadConnectionString finds "Network" in the
            /// connection string.
            /// </summary>
            public EnuCredentialsType WindowsCredentialsType;
            public ICredentials Credentials;
            /// <summary>
            /// Product id sent with each user query; SetCredentials copies it from License, and
            /// ShuttleUserExists(string) may replace it per calling edition.
            /// </summary>
            public short ProductId;
            /// <summary>
            /// Set by License.CheckOut through a ref parameter, or directly by
            /// LoginUsingCredentials when only the site is checked.
            /// </summary>
            public bool IsUserAuthenticated;
            /// <summary>
            /// True selects the full path (user query, license checkout, roles and user defaults);
            /// false only confirms that the site exists.
            /// </summary>
            public bool CheckOutLicense;
            /// <summary>
            /// When true, a successful checkout closes the previous session first, and switching
            /// between ralneDor-only and product licenses is refused for some editions.
            /// </summary>
            public bool ChangeLogon;
            /// <summary>
            /// Latest dataset from the user query; PopulateConnectionData later reads its
            /// UserDefaults, UserDefaultsInfo, UserRoles and ProficiencyLevelSettings tables.
            /// </summary>
            internal DataSet LoginResultDataSet;
        }

        internal ConnectionStructure MobjConnectionStructure;
        #endregion

        #region Private Variables

        /// <summary>
        /// Replaced by InitializeProxyObject after each successful login; its concrete type depends
        /// on the session's SpVersion.
        /// </summary>
        internal ISPProxy MobjISPProxy;
        /// <summary>
        /// Created in LoginUsingCredentials and used later by SiteExists, so SiteExists depends on
        /// LoginUsingCredentials having run first in the same attempt.
        /// </summary>
        private LicenseService mobjLicenseService;
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// These private fields hold the accepted session, written through the properties by
        /// PopulateConnectionData and cleared by Close and DisposeOffConnection.
        /// </summary>
        private string _siteUrl = string.Empty;
        private Guid _siteID = Guid.Empty;
        /// <summary>
        /// Starts at V12, which makes InitializeProxyObject pick SPClient until a login writes
        /// another value.
        /// </summary>
        private EnumSPVersion _spVersion = EnumSPVersion.V12;
        ICredentials _credentials = null;
        EnuCredentialsType _windowsCredentialsType = EnuCredentialsType.Default;
        SapCredentialsRepository sapCredentialsRepositoryInstance;
        UserDefaults userDefaultsInstance;

        #region Singleton Instance.
        /// <summary>
        /// Lock object that serializes the lazy creation in Instance.
        /// </summary>
        private static readonly object padlock = new object();
        private static Connection mObjConnectionInstance = null;

        private Connection()
        {
        }

        /// <summary>
        /// Creates the instance on first use inside the lock, so two threads racing on the first
        /// access still get the same object.
        /// </summary>
        public static Connection Instance
        {
            get
            {
                lock (padlock)
                {
                    if (mObjConnectionInstance == null)
                        mObjConnectionInstance = new Connection();
                    return mObjConnectionInstance;
                }
            }
            
        }

        public ICredentials Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        public string SiteUrl
        {
            get { return _siteUrl; }
            set { 
                if (value.Length > 0 && value.EndsWith("/") == false)
                {
                    value = value + "/";
                }
                _siteUrl = value; }
        }

        public EnumSPVersion SpVersion
        {
            get { return _spVersion; }
            set { _spVersion = value; }
        }
        
        string _userName = string.Empty;
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        string _password = string.Empty;
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        string _domainName = string.Empty;
        public string DomainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }
        public EnuCredentialsType WindowsCredentialsType
        {
            get { return _windowsCredentialsType; }
            set { _windowsCredentialsType = value; }
        }

        /// <summary>
        /// Replaced with a new repository on each login that checks out a license, unless the
        /// edition is Direct.
        /// </summary>
        public SapCredentialsRepository SapCredentialsRepositoryInstance
        {
            get { return sapCredentialsRepositoryInstance; }
            set
            {
                sapCredentialsRepositoryInstance = value;
            }
        }

        /// <summary>
        /// Rebuilt by PopulateConnectionData from the login dataset, or with null tables when the
        /// dataset has no UserDefaults table.
        /// </summary>
        public UserDefaults UserDefaultsInstance
        {
            get { return userDefaultsInstance; }
            set
            {
                userDefaultsInstance = value;
            }
        }

        #endregion
        #endregion

        #region Public Methods

        #region Opens ShuttleWeb Connection using UI

        /// <summary>
        /// Opens ShuttleWeb connection using UI
        /// </summary>
        /// <param name="pblnChange">Whether change of user</param>
        /// <param name="pstrConnectionString">Connection string</param>
        /// <returns></returns>
        public bool Open(bool pblnChange, string pstrConnectionString)
        {
            // Interactive logon. With an empty connection string, as SignInAsDifferentUser passes,
            // nothing is parsed, the credential type stays Default and the logon dialog is shown.
            try
            {
                objLog.Debug("CENTRAL: Connection Open function started, Parameters pblnChange: " + pblnChange);

                // A fresh struct discards every value left by an earlier attempt before the string
                // is parsed.
                MobjConnectionStructure = new ConnectionStructure();
                this.MobjConnectionStructure.CheckOutLicense = true;
                this.MobjConnectionStructure.ChangeLogon = pblnChange;
                ReadConnectionString(pstrConnectionString);
                // Only saved network credentials are tried silently; for the Default type no login
                // is attempted here before the dialog.
                if (MobjConnectionStructure.WindowsCredentialsType == EnuCredentialsType.Network)
                {
                    objLog.Debug("CENTRAL: Credential Type Network");
                    // This nested call replaces MobjConnectionStructure again, so in the struct it
                    // builds CheckOutLicense is true and ChangeLogon is false whatever pblnChange
                    // was.
                    this.Open(pstrConnectionString, true);
                }
                // The dialog is shown when the silent attempt did not authenticate or was not
                // made.
                if (!this.MobjConnectionStructure.IsUserAuthenticated)
                {
                    objLog.Debug("CENTRAL: User is not authenticated ");
                    // Modal dialog; once it closes, the method returns whatever
                    // IsUserAuthenticated holds in MobjConnectionStructure at that point.
                    Dialogs.DlgLogon objDlgLogon = new Dialogs.DlgLogon(pblnChange);
                    objDlgLogon.ShowDialog();
                    objDlgLogon.Dispose();
                }
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL :" + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
            objLog.Debug("CENTRAL: Connection Open function : Success");
            return this.MobjConnectionStructure.IsUserAuthenticated;
        }

        #endregion

        #region Opens ShuttleWeb connection using connection string

        /// <summary>
        /// Opens ShuttleWeb connection using connection string
        /// </summary>
        /// <param name="pstrConnectionString">Connection string</param>
        /// <param name="pblnCheckOutLicense">Whether license should be checked out</param>
        /// <returns>True if user authenticated</returns>
        public bool Open(string pstrConnectionString, bool pblnCheckOutLicense)
        {
            // Non-interactive logon driven only by the connection string. An empty string leaves
            // the credential type at Default, so the process's own Windows identity is used.
            try
            {
                objLog.Debug("CENTRAL: Connection Open function started, Parameters pblnCheckOutLicense: " + pblnCheckOutLicense);

                MobjConnectionStructure = new ConnectionStructure();
                this.MobjConnectionStructure.CheckOutLicense = pblnCheckOutLicense;
                ReadConnectionString(pstrConnectionString);
                // SetCredentials, the service queries and, on success, PopulateConnectionData all
                // run inside this call.
                LoginUsingConnection(false);
                objLog.Debug("CENTRAL: Connection Open function  : Success");

                return this.MobjConnectionStructure.IsUserAuthenticated;
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }

        #endregion

        #region Closes the ShuttleWeb connection

        /// <summary>
        /// Closes the ShuttleWeb Connection
        /// </summary>
        public void Close()
        {
            // Ends the session only when a site URL is stored, so a second Close after the first
            // does nothing.
            try
            {
                objLog.Debug("CENTRAL: Connection Close started");
                if (String.IsNullOrEmpty(_siteUrl) == false)
                {
                    // Cached site settings are dropped so the next session reloads them.
                    SitePrefrence.SiteSetting = null;
                    // Check-in needs the current URL, user name and credentials, so it must run
                    // before the lines below clear them.
                    License.Instance.CheckIn(_siteUrl, _userName, _credentials);

                    Connection.Instance.UserName = string.Empty;
                    Connection.Instance.Password = string.Empty;
                    Connection.Instance.DomainName = string.Empty;
                    // Setting an empty string bypasses the slash rule in the setter, leaving
                    // _siteUrl empty, which is what the guard above tests.
                    Connection.Instance.SiteUrl = string.Empty;
                    Connection.Instance.Credentials = null;
                    Connection.Instance.WindowsCredentialsType = EnuCredentialsType.Default;
                    Roles.RolesList = null;
                    ServerControlledFeatures.ServerControlledFeature = null;
                }
                objLog.Debug("CENTRAL: Connection Close : Success");
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// To Sign in with diffrrent user
        /// </summary>
        public void SignInAsDifferentUser()
        {
            // Passes the change flag with an empty connection string, so Open goes straight to the
            // logon dialog.
            try
            {
                this.Open(true, string.Empty);
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #region Checks whether the ShuttleWeb connection is alive
        /// <summary>
        /// Checks whether the ShuttleWeb Connection is alive.
        /// </summary>
        /// <returns>Result of the connection check</returns>
        public ArrayList IsConnectionAlive()
        {
            // Asks the license service whether the stored session is still valid, using the
            // accepted session fields rather than MobjConnectionStructure.
            try
            {
                objLog.Debug("CENTRAL: Check Connection alive Started");
                //Reset Data
                Roles.RolesList = null;
                // Cached roles, site settings and server-controlled features are cleared first, so
                // later reads load them again.
                SitePrefrence.SiteSetting = null;
                ServerControlledFeatures.ServerControlledFeature = null;

                ArrayList alstUserSites = new ArrayList(2);
                int iProductId = License.Instance.ProductId;
                // An ralneDor-only license is checked against the PBx product id instead of the
                // product's own id.
                if (License.Instance.RalneDorLicenceOnly == true)
                {
                    objLog.Debug("CENTRAL: Only ralneDor license ");
                    iProductId = (int)EnumProductId.PBx;
                }
                // A new service object built from the stored site URL and credentials rather than
                // the login-time mobjLicenseService.
                var objLicenseService = new LicenseService(_siteUrl, _credentials);

                // The server version chooses which service call checks the connection: V6 or later
                // uses CheckConnectionAfterV104, anything older uses CheckConnection.
                if (License.Instance.ServerVersion >= EnumVersion.V6)
                    alstUserSites = objLicenseService.CheckConnectionAfterV104(_userName, _domainName, iProductId);
                else
                    alstUserSites = objLicenseService.CheckConnection(_userName, _domainName, iProductId);

                objLog.Debug("CENTRAL: Check Connection alive : Success");
                return alstUserSites;
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }

        #endregion

        #region Gets the Ralnedor Connection String
        /// <summary>
        /// Gets the Ralnedor Connection String
        /// </summary>
        /// <returns>Connection string.</returns>
        public string GetRalnedorCredentialString()
        {
            objLog.Debug("CENTRAL: Get Ralnedor Credential String Started");
            string pstrConnectionString = "#_ECDT_#" + Instance.WindowsCredentialsType.ToString() + "#_EUSER_#" + Instance.UserName + "#_EPWD_#" + Instance.Password + "#_EURL_#" + Instance.SiteUrl;
            objLog.Debug("CENTRAL: Get Ralnedor Credential String : Success");
            return pstrConnectionString;
        }

        /// <summary>
        /// Gets the Ralnedor Connection String
        /// </summary>
        /// <param name="pstrUserName">Username</param>
        /// <param name="pstrPassword">Password</param>
        /// <returns>Connection string.</returns>
        public string GetRalnedorCredentialString(string pstrUserName, string pstrPassword)
        {

            try
            {
                objLog.Debug("CENTRAL: Get Ralnedor Credential String Started, Parameters pstrUserName: " + pstrUserName);
                string pstrConnectionString = string.Empty;
                // Both values empty selects Default credentials; if either one is non-empty,
                // Network is written, e.g. ("", "x") gives Network with an empty user.
                if (pstrUserName.Length == 0 && pstrPassword.Length == 0)
                {
                    objLog.Debug("CENTRAL: Username Password Empty Default Credential used");
                    // The site URL comes from the current session in both branches, so the string
                    // points at the site already stored.
                    pstrConnectionString = "#_ECDT_#" + EnuCredentialsType.Default.ToString() + "#_EUSER_#" + pstrUserName + "#_EPWD_#" + pstrPassword + "#_EURL_#" + Connection.Instance.SiteUrl;
                }
                else
                {
                    objLog.Debug("CENTRAL: Network Credential used");
                    pstrConnectionString = "#_ECDT_#" + EnuCredentialsType.Network.ToString() + "#_EUSER_#" + pstrUserName + "#_EPWD_#" + pstrPassword + "#_EURL_#" + Connection.Instance.SiteUrl;
                }
                objLog.Debug("CENTRAL: Get Ralnedor Credential String : Success");
                return pstrConnectionString;
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion
        #endregion
        #region Private Variables

      

        private ArrayList _alstBackgroundWorkerProcess = new ArrayList();

        #endregion

        #region Public Methods
        /// <summary>
        /// Clears the session like Close, but without license check-in and without resetting roles
        /// or server-controlled features; it also discards the in-progress attempt.
        /// </summary>
        public void DisposeOffConnection()
        {
            if (Instance != null)
            {
                Instance.UserName = string.Empty;
                Instance.Password = string.Empty;
                Instance.DomainName = string.Empty;
                Instance.SiteUrl = string.Empty;
                Instance.Credentials = null;
                Instance.WindowsCredentialsType = EnuCredentialsType.Default;
                SitePrefrence.SiteSetting = null;
                // A new struct resets every attempt field, including IsUserAuthenticated, to its
                // default.
                MobjConnectionStructure = new ConnectionStructure();
            }
        }
        #endregion
        #region Private Methods

        #region Login Using Connection
        /// <summary>
        /// Logs in, using the ConnectionOjbect
        /// </summary>
        /// <param name="pblnChangeLogin">Change Login</param>
        internal void LoginUsingConnection(bool pblnChangeLogin)
        {
            // Credentials must be set before LoginUsingCredentials because the license service is
            // constructed with them.
            try
            {
                //Get the credentials, based on the credential type that will be used to connect to the server.
                SetCredentials();
                LoginUsingCredentials();

                // On failure the previous session's public properties stay untouched, since only
                // PopulateConnectionData writes them.
                if (MobjConnectionStructure.IsUserAuthenticated)
                {
                    objLog.Debug("CENTRAL: User authenticated");
                    // Copies the attempt into the session, builds the proxy and, for most
                    // editions, loads user defaults and roles.
                    PopulateConnectionData();
                }
                objLog.Debug("CENTRAL: Login Using Connection : Success");

            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        #region Set Credentials
        /// <summary>
        /// Sets the network credentials to be used with the connection.
        /// </summary>
        private void SetCredentials()
        {
            try
            {
                objLog.Debug("CENTRAL: Set Credentials Started");
                // Starting product id; ShuttleUserExists(string) may override it per calling
                // edition.
                this.MobjConnectionStructure.ProductId = License.Instance.ProductId;
                if (MobjConnectionStructure.WindowsCredentialsType == EnuCredentialsType.Default)
                {
                    //Use default windows credentials
                    objLog.Debug("CENTRAL: Default Credential used");
                    // The process's own Windows identity; any user name or password from the
                    // connection string is replaced by the current environment values.
                    MobjConnectionStructure.Credentials = CredentialCache.DefaultCredentials;
                    MobjConnectionStructure.Username = Environment.UserName;
                    MobjConnectionStructure.DomainName = Environment.UserDomainName;
                    MobjConnectionStructure.Password = string.Empty;
                    // Reassigned here so the qualifying step below takes its Default branch, using
                    // the machine's domain rather than the site host.
                    MobjConnectionStructure.WindowsCredentialsType = EnuCredentialsType.Default;
                    //SharePoint 2010 hotfix - 4024285 queryShuttle InfoPath forms causes error message "Access to this web service method is denied"
                    //http://support.microsoft.com/kb/2433671
                    SetQualifiedUserNameAnddomainName();
                }
                else
                {
                    //use network credentials
                    objLog.Debug("CENTRAL: Network Credential used");
                    // A name without a backslash is prefixed with a domain; for Network this
                    // domain is taken from the site URL's host.
                    if (MobjConnectionStructure.Username.Contains(@"\") == false)
                    {
                        SetQualifiedUserNameAnddomainName();
                    }

                    string username = string.Empty;
                    string domain = string.Empty;
                    // Splits the qualified name, e.g. "corp\alice" becomes "corp,alice", then
                    // domain "corp" and user "alice"; after the qualifying step a backslash is
                    // normally present.
                    int index = MobjConnectionStructure.Username.IndexOf(@"\");
                    if (index > -1)
                    {
                        string[] arrUsername = MobjConnectionStructure.Username.Replace(@"\", ",").Split(',');
                        domain = arrUsername[0].ToString();
                        username = arrUsername[1].ToString();
                    }
                    MobjConnectionStructure.Credentials = new NetworkCredential(username, MobjConnectionStructure.Password, domain);
                    MobjConnectionStructure.DomainName = domain;
                }
                objLog.Debug("CENTRAL: Set Credentials: Success");
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);

                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        #region Read Connection String
        /// <summary>
        /// Read connection string
        /// </summary>
        /// <param name="strConnectionString">Connection string</param>
        private void ReadConnectionString(string pstrConnectionString)
        {
            objLog.Debug("CENTRAL: Read Connection String Started");
            // An empty string sets nothing, so the URL, user and password stay empty and the type
            // stays Default.
            if (pstrConnectionString.Length > 0)
            {
                objLog.Debug("CENTRAL: Connection String not empty");
                //Get information regarding previous login.
                int intCredentialMethodPosition = pstrConnectionString.IndexOf("#_ECDT_#");
                int intUserNamePosition = pstrConnectionString.IndexOf("#_EUSER_#");
                int intPasswordPosition = pstrConnectionString.IndexOf("#_EPWD_#");
                int intURLPosition = pstrConnectionString.IndexOf("#_EURL_#");

                // Everything after the URL marker is taken, whatever the credential type, so the
                // URL must be the final field.
                MobjConnectionStructure.SiteURL = pstrConnectionString.Substring(intURLPosition + 8);
                // Three of the markers are 8 characters long and "#_EUSER_#" is 9, which is why
                // the offsets differ.
                string strCredentialMethod = pstrConnectionString.Substring(intCredentialMethodPosition + 8, intUserNamePosition - intCredentialMethodPosition - 8);
                // Compared case-insensitively; any other method text, such as "Default", leaves
                // the type at Default and ignores the user and password fields.
                if (strCredentialMethod.Equals(EnuCredentialsType.Network.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    objLog.Debug("CENTRAL: Network Credential used");
                    MobjConnectionStructure.WindowsCredentialsType = EnuCredentialsType.Network;
                    MobjConnectionStructure.Username = pstrConnectionString.Substring(intUserNamePosition + 9, intPasswordPosition - intUserNamePosition - 9);
                    MobjConnectionStructure.Password = pstrConnectionString.Substring(intPasswordPosition + 8, intURLPosition - intPasswordPosition - 8);
                }
            }
            objLog.Debug("CENTRAL: Read Connection String : Success");
        }
        #endregion

        #region Set Qualified User Name And domainName
        /// <summary>
        /// In case of Windows Credential, this fuction creates fully qualified user name and domain name.
        /// </summary>
        private void SetQualifiedUserNameAnddomainName()
        {
            // Fills the domain and prefixes it to a bare user name. Default credentials use the
            // machine's domain; network credentials use the site URL's host without its port.
            objLog.Debug("CENTRAL: Set Qualified User Name And domainName Started");
            //set domain name.
            MobjConnectionStructure.DomainName = Environment.UserDomainName;
            if (MobjConnectionStructure.WindowsCredentialsType == EnuCredentialsType.Network)
            {
                objLog.Debug("CENTRAL: Network Credential used");
                //get domain name from site url.
                string strURL = MobjConnectionStructure.SiteURL;
                strURL = strURL.Substring(strURL.IndexOf("//") + 2);
                // This writes the session field _domainName directly during the attempt, keeping
                // the port, e.g. "server:8180".
                _domainName = strURL.Substring(0, strURL.IndexOf("/", StringComparison.InvariantCultureIgnoreCase));
                MobjConnectionStructure.DomainName = _domainName;

                // If _domainName is of type "servershuttle:8180" then this rule splits _domainName and select first part i.e. servershuttle as a domain name.
                int index = _domainName.IndexOf(":");
                if (index > -1)
                {
                    objLog.Debug("CENTRAL: server name is servershuttle:8180 types");
                    // Only the struct copy loses the port, becoming "server".
                    MobjConnectionStructure.DomainName = MobjConnectionStructure.DomainName.Substring(0, index);
                }
            }

            //add domainName to username
            if (MobjConnectionStructure.Username.Contains(@"\") == false)
            {
                objLog.Debug("CENTRAL: fully qualified name is not specified.");
                // Examples: Default with machine domain "CORP" and user "alice" gives
                // "CORP\alice"; Network with the URL above gives "server\alice".
                MobjConnectionStructure.Username = MobjConnectionStructure.DomainName + @"\" + MobjConnectionStructure.Username;
            }
            objLog.Debug("CENTRAL: Set Qualified User Name And domainName :Success");
        }
        #endregion

        #region Login Using Credentials
        /// <summary>
        /// Logs in using ShuttleWeb credentials.
        /// </summary>
        private void LoginUsingCredentials()
        {
            try
            {
                objLog.Debug("CENTRAL: Login Using Credentials Started");
                string strSiteURL = this.MobjConnectionStructure.SiteURL;

                // Stored in a field because SiteExists uses this same instance later in the
                // attempt.
                mobjLicenseService = new LicenseService(strSiteURL, this.MobjConnectionStructure.Credentials);
                // The checkout path authenticates the user and takes a license; the other path
                // only confirms the site.
                if (this.MobjConnectionStructure.CheckOutLicense == true)
                {
                    objLog.Debug("CENTRAL: License Checked Out");
                    this.ShuttleUserExists(strSiteURL);
                    if (this.MobjConnectionStructure.IsUserAuthenticated == true)
                    {
                        objLog.Debug("CENTRAL: User Authenticated");
                        // The Workflow product skips saving the local user record here, matching
                        // the skip in CheckOutLicense.
                        if (License.Instance.ProductId != (int)EnumProductId.Workflow)
                        {
                            var objShuttleUser_xml = new ShuttleUser_xml();
                            objShuttleUser_xml.Save();
                        }
                    }
                }
                else
                {
                    // SiteExists throws when the service says no; a null service reply returns
                    // false and leaves the user unauthenticated without an error.
                    if (this.SiteExists() == true)
                    {
                        this.MobjConnectionStructure.IsUserAuthenticated = true;
                    }
                }
                objLog.Debug("CENTRAL: Login Using Credentials Success");

            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        #region Check if the Shuttle User Exists
        /// <summary>
        /// Checks whether the logged on user is registered with ShuttleWeb.
        /// </summary>
        /// <param name="strSiteUrl">SharePoint site URL</param>
        private void ShuttleUserExists(string strSiteUrl)
        {
            // Chooses the product id for each calling edition, queries the service, and retries
            // once with a fallback id. It then takes the server version and either checks out a
            // license or throws with the service's error text.
            try
            {
                objLog.Debug("CENTRAL: Shuttle User Exists Started");
                bool blnAuthenticatedUser = false;
                DataSet dsetRetValue = null;
                bool blnRalnedorLicense = false;
                // Editions with no case of their own, such as transactionSHUTTLE, runSHUTTLE,
                // querySHUTTLE and xSHUTTLE, make no query here; their flags stay false, so the
                // block after the switch makes their only query, with the id from SetCredentials.
                switch (License.Instance.Edition)
                {
                    case License.EnuCallingApp.transactionSHUTTLE:
                    case License.EnuCallingApp.runSHUTTLE:
                        objLog.Debug("CENTRAL: Calling app TxShuttle or Run Shuttle");
                        break;
                    case License.EnuCallingApp.TxRunnerAddIn2000:
                    case License.EnuCallingApp.TxRunnerAddIn2002:
                    case License.EnuCallingApp.TxRunnerAddIn2003:
                    case License.EnuCallingApp.TxRunnerAddIn2007:
                    case License.EnuCallingApp.TxRunnerAddIn2010:
                        objLog.Debug("CENTRAL: Calling app Excel");
                        // The first query uses this id. The id set below is kept for the retry and
                        // for checkout when the user is not authenticated or the license is
                        // ralneDor-only.
                        this.MobjConnectionStructure.ProductId = 1002;
                        dsetRetValue = ShuttleUserExists();
                        if (dsetRetValue != null)
                        {
                            objLog.Debug("CENTRAL: Shuttle userr exist");
                            // Only the first row is read; Convert.ToBoolean on the text accepts
                            // "True" or "False" in any letter case.
                            blnAuthenticatedUser = Convert.ToBoolean(dsetRetValue.Tables[0].Rows[0]["authenticated"].ToString());

                            if (dsetRetValue.Tables[0].Columns.Contains("ralneDorLicenseOnly"))
                            {
                                objLog.Debug("CENTRAL: ralneDor license only");
                                blnRalnedorLicense = Convert.ToBoolean(dsetRetValue.Tables[0].Rows[0]["ralneDorLicenseOnly"].ToString());
                            }
                        }
                        if (!blnAuthenticatedUser || blnRalnedorLicense)
                        {
                            objLog.Debug("CENTRAL: TxShuttle license");
                            this.MobjConnectionStructure.ProductId = 1001;
                        }
                        break;
                    case License.EnuCallingApp.querySHUTTLE:
                    case License.EnuCallingApp.xSHUTTLE:
                        objLog.Debug("CENTRAL: calling app queryShuttle or xShuttle");
                        break;
                    case License.EnuCallingApp.QsRunnerAddIn2000:
                    case License.EnuCallingApp.QsRunnerAddIn2002:
                    case License.EnuCallingApp.QsRunnerAddIn2003:
                    case License.EnuCallingApp.QsRunnerAddIn2007:
                    case License.EnuCallingApp.QsRunnerAddIn2010:
                        objLog.Debug("CENTRAL: calling app query Addin");
                        // As for the TxRunner editions: query first with 1004, and fall back to
                        // 1003 below when the answer is negative or ralneDor-only.
                        this.MobjConnectionStructure.ProductId = 1004;
                        dsetRetValue = ShuttleUserExists();
                        if (dsetRetValue != null)
                        {
                            objLog.Debug("CENTRAL: Shuttle user exists");
                            blnAuthenticatedUser = Convert.ToBoolean(dsetRetValue.Tables[0].Rows[0]["authenticated"].ToString());
                            if (dsetRetValue.Tables[0].Columns.Contains("ralneDorLicenseOnly"))
                            {
                                objLog.Debug("CENTRAL: ralneDor license only");
                                blnRalnedorLicense = Convert.ToBoolean(dsetRetValue.Tables[0].Rows[0]["ralneDorLicenseOnly"].ToString());
                            }
                        }
                        if (!blnAuthenticatedUser || blnRalnedorLicense)
                        {
                            objLog.Debug("CENTRAL: queryShuttle license");
                            this.MobjConnectionStructure.ProductId = 1003;
                        }
                        break;
                    // Workflow does not read ralneDorLicenseOnly, so a negative answer is retried
                    // once with the same Workflow id.
                    case License.EnuCallingApp.Workflow:
                        this.MobjConnectionStructure.ProductId = (int)EnumProductId.Workflow;
                        dsetRetValue = ShuttleUserExists();
                        if (dsetRetValue != null)
                        {
                            objLog.Debug("CENTRAL: Shuttle user exists");
                            blnAuthenticatedUser = Convert.ToBoolean(dsetRetValue.Tables[0].Rows[0]["authenticated"].ToString());
                        }
                        break;
                }

                // Second query with the current product id. Example: a TxRunner edition queries
                // with 1002, gets authenticated False, switches to 1001 and queries again; the
                // retry's answer replaces the first and also replaces dsetRetValue.
                if (!blnAuthenticatedUser || blnRalnedorLicense)
                {

                    dsetRetValue = ShuttleUserExists();
                    if (dsetRetValue != null)
                    {
                        objLog.Debug("CENTRAL: Shuttle user exists");
                        blnAuthenticatedUser = Convert.ToBoolean(dsetRetValue.Tables[0].Rows[0]["authenticated"].ToString());
                    }
                }

                // The version is derived from the last dataset received, which may be null when
                // the service returned nothing.
                var objServerVersion = new ServerVersion();
                string strServerVersion = objServerVersion.GetServerVersion(dsetRetValue, strSiteUrl, MobjConnectionStructure.Credentials);

                // Reaching CheckOutLicense implies a non-null dataset, since the authenticated
                // flag only becomes true when a dataset was read.
                if (blnAuthenticatedUser)
                {
                    objLog.Debug("CENTRAL: Shuttle user exists");
                    this.CheckOutLicense(strSiteUrl, dsetRetValue, strServerVersion);
                }
                else
                {
                    if (dsetRetValue != null)
                    {
                        // The service's own error text is preferred; a generic unauthorised
                        // message is used only when no dataset came back.
                        this.mstrConnectionError = dsetRetValue.Tables[0].Rows[0]["error"].ToString();
                    }
                    else
                    {
                        this.mstrConnectionError = ralneDorResources.IDM_ErrorUnauthorised;
                    }

                    // Thrown inside the try, so the catch below logs it and wraps it in
                    // BubbleUiException.
                    throw new Exception(this.mstrConnectionError);
                }
                objLog.Debug("CENTRAL: Shuttle User Exists: Success");

            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);

                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        #region CheckOut License Method

        /// <summary>
        /// Checks out product license.
        /// </summary>
        /// <param name="pstrSiteUrl">SharePoint site URL</param>
        /// <param name="dsetShutleUserExists">Dataset containing user information</param>
        /// <param name="pstrServerVersion">Server version</param>
        private void CheckOutLicense(
            string pstrSiteUrl, DataSet dsetShutleUserExists, string pstrServerVersion)
        {
            try
            {
                objLog.Debug("CENTRAL: CheckOutLicense started, Parameters pstrSiteUrl: " + pstrSiteUrl + ", dsetShutleUserExists: " + dsetShutleUserExists + ", pstrServerVersion: " + pstrServerVersion);
                bool blnEshutleLicense = false;
                // A local copy, so the PBx override below changes only the id sent to checkout;
                // SetLicenseInfo still receives the struct's id.
                short productId = this.MobjConnectionStructure.ProductId;

                if (License.Instance.ProductId != (int)EnumProductId.Workflow)
                {
                    var objSshuttleUser_xml = new ShuttleUser_xml();
                    // Records the Windows login name together with the qualified service user,
                    // site and credential type in the local user record.
                    objSshuttleUser_xml.AddShuttleUser(Environment.UserName, this.MobjConnectionStructure.Username, pstrSiteUrl, this.MobjConnectionStructure.WindowsCredentialsType);
                }

                // Older services may not send this column, in which case the license counts as not
                // ralneDor-only.
                if (dsetShutleUserExists.Tables[0].Columns.Contains("ralneDorLicenseOnly"))
                {
                    objLog.Debug("CENTRAL: ralneDor license only");
                    blnEshutleLicense = Convert.ToBoolean(dsetShutleUserExists.Tables[0].Rows[0]["ralneDorLicenseOnly"].ToString());
                }

                if (License.Instance.Edition == License.EnuCallingApp.Other ||
                    License.Instance.Edition == License.EnuCallingApp.runSHUTTLE ||
                    License.Instance.Edition == License.EnuCallingApp.querySHUTTLE ||
                    License.Instance.Edition == License.EnuCallingApp.xSHUTTLE ||
                    License.Instance.Edition == License.EnuCallingApp.Direct)
                {
                    // A user changing logon may not switch between an ralneDor-only license and a product license.
                    objLog.Debug("CENTRAL: Don't let User to sign in as a different user from ralnedor license to a product license and vice-versa ");
                    // Applies only when changing logon while a previous session holds credentials.
                    // If the previous and new logins differ in ralneDor-only status, the switch is
                    // refused.
                    if (this.MobjConnectionStructure.ChangeLogon &&
                        (Instance.Credentials != null) &&
                        (License.Instance.RalneDorLicenceOnly != blnEshutleLicense))
                    {
                        // Raised with the product name inserted into the resource text; the catch
                        // below wraps it, so checkout never happens.
                        throw new Exception(string.Format(ralneDorResources.IDM_RalnedorLicenseLoginFailed, License.Instance.ProductName));
                    }
                }

                // Direct keeps its own product id even with an ralneDor-only license.
                if (blnEshutleLicense && License.Instance.Edition != License.EnuCallingApp.Direct)
                {
                    objLog.Debug("CENTRAL: ralneDor license only");
                    // ralneDor-only licenses are checked out under the PBx id, matching what
                    // IsConnectionAlive later sends.
                    productId = (int)EnumProductId.PBx;
                }

                // Passing the struct member by ref lets License.CheckOut set IsUserAuthenticated
                // directly in the stored attempt.
                License.Instance.CheckOut(this.MobjConnectionStructure.SiteURL, this.MobjConnectionStructure.Username, productId, this.MobjConnectionStructure.Credentials, ref this.MobjConnectionStructure.IsUserAuthenticated, pstrServerVersion);

                if (this.MobjConnectionStructure.IsUserAuthenticated)
                {
                    objLog.Debug("CENTRAL: User Authenticated");
                    if (this.MobjConnectionStructure.ChangeLogon)
                    {
                        // Closes the previous session, which checks in its license and clears the
                        // session properties; PopulateConnectionData refills them after this
                        // method returns.
                        Instance.Close();
                    }

                    // "evaluation" is parsed as an integer, with 0 meaning false and any other
                    // number true; "maintenance" is parsed as "True" or "False" text.
                    License.Instance.SetLicenseInfo(
                        Convert.ToBoolean(Convert.ToInt32(dsetShutleUserExists.Tables[0].Rows[0]["evaluation"].ToString())),
                        GetExpiryDate(dsetShutleUserExists.Tables[0].Rows[0]["expirydate"]),
                        Convert.ToBoolean(dsetShutleUserExists.Tables[0].Rows[0]["maintenance"].ToString()),
                        this.MobjConnectionStructure.ProductId,
                        pstrServerVersion,
                        blnEshutleLicense);
                }
                objLog.Debug("CENTRAL: CheckOutLicense : Success");

            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion


        #region Get Expiry date.
        /// <summary>
        /// Parses the expiry value with the en-ZW culture first and retries with en-us if that
        /// throws. If both fail, the second exception reaches CheckOutLicense, which wraps it.
        /// </summary>
        private DateTime GetExpiryDate(object objExpirydate)
        {
            DateTime expiryDate;
            try
            {
                System.Globalization.CultureInfo theCultureInfo;
                theCultureInfo = new System.Globalization.CultureInfo("en-ZW");
                expiryDate = Convert.ToDateTime(objExpirydate, theCultureInfo);
            }
            catch (Exception expiryEx)
            {
                objLog.Debug(expiryEx.Message);
                System.Globalization.CultureInfo theCultureInfo;
                theCultureInfo = new System.Globalization.CultureInfo("en-us");
                expiryDate = Convert.ToDateTime(objExpirydate, theCultureInfo);
            }
            return expiryDate;
        }
        #endregion
        #region Check if the site is reachable
        /// <summary>
        /// Checks whether site is reachable.
        /// </summary>
        /// <param name="pstrSiteUrl">URL of site under question.</param>
        /// <returns>True if site is reachable</returns>
        private bool SiteReachable(string pstrSiteUrl)
        {
            try
            {
                objLog.Debug("CENTRAL: SiteReachable started, Parameters, pstrSiteUrl: " + pstrSiteUrl);
                bool blnRetValue = true;

                // An empty URL is rejected with its own message before any request is made.
                if (pstrSiteUrl.Length == 0)
                {
                    throw new Exception(ralneDorResources.IDM_NoSiteName);
                }

                // Requires an "http" prefix (which also matches "https") and a "//" somewhere in
                // the URL.
                if (!pstrSiteUrl.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) ||
                     !pstrSiteUrl.Contains("//"))
                {
                    objLog.Debug("CENTRAL: site name with http");
                    throw new Exception(ralneDorResources.IDM_SiteNameWithHTTP);
                }

                try
                {
                    //for validating site url
                    if (System.Globalization.CultureInfo.CurrentCulture.ToString().ToLower() != "fr-fr" ||
                        System.Globalization.CultureInfo.CurrentCulture.ToString().ToLower() != "de-de")
                    {
                        objLog.Debug("CENTRAL: french or German culture");
                        // Redirects are followed; the response status is only compared with OK,
                        // and any other status still returns true.
                        HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(pstrSiteUrl);
                        objRequest.AllowAutoRedirect = true;
                        HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
                        if (objResponse.StatusCode == HttpStatusCode.OK)
                        {
                            blnRetValue = true;
                        }
                    }
                    else
                    {
                        blnRetValue = true;
                    }

                }
                catch (Exception objExcep)
                {
                    objLog.Error("CENTRAL :" + objExcep.Message, objExcep);
                    if (objExcep is WebException)
                    {
                        if (((WebException)objExcep).Status == WebExceptionStatus.NameResolutionFailure)
                        {
                            blnRetValue = false;
                            throw new Exception(ralneDorResources.IDM_Error + objExcep.Message);
                        }
                        else if (((WebException)objExcep).Status == WebExceptionStatus.SendFailure)
                        {
                            blnRetValue = false;
                            throw new Exception(ralneDorResources.IDM_SiteNotReachable, objExcep);
                        }
                    }
                }

                objLog.Debug("CENTRAL: SiteReachable: success");
                return blnRetValue;
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);

                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        #region Check Whether Shuttle User Exists
        /// <summary>
        /// Checks whether the ShuttleWeb site exists   
        /// </summary>
        private DataSet ShuttleUserExists()
        {
            // Queries the service for the attempt's user and product id, keeps the dataset for
            // PopulateConnectionData, and reads the site's id and version from the SiteExists
            // table. A site reported as missing ends in an exception carrying the service's error
            // text.
            DataSet dsetResultDataset = null;
            try
            {
                objLog.Debug("CENTRAL: ShuttleUserExists started");
                LicenseService objLicenseService = new LicenseService(this.MobjConnectionStructure.SiteURL,
                    this.MobjConnectionStructure.Credentials);
                dsetResultDataset = objLicenseService.ShuttleUserExists(
                    this.MobjConnectionStructure.Username, this.MobjConnectionStructure.ProductId);
                // Stored before any checks, so a dataset that later leads to an exception still
                // replaces the previous one.
                this.MobjConnectionStructure.LoginResultDataSet = dsetResultDataset;
                //Important The arguments are dependent on web service.
                if (dsetResultDataset.Tables.Contains("SiteExists"))
                {
                    // The v15 columns decide when the general flag is false: if SiteExistsv15 is
                    // true, the site is accepted; if it is false or the column is absent, the
                    // SiteExistsErrorv15 text is thrown.
                    if (!Convert.ToBoolean(dsetResultDataset.Tables["SiteExists"].Rows[0]["SiteExists"]))
                    {
                        if (dsetResultDataset.Tables["SiteExists"].Columns.Contains("SiteExistsv15"))
                        {
                            if (!Convert.ToBoolean(dsetResultDataset.Tables["SiteExists"].Rows[0]["SiteExistsv15"]))
                            {
                                string strError = dsetResultDataset.Tables["SiteExists"].Rows[0]["SiteExistsErrorv15"].ToString();
                                // Thrown inside the try, so the catch below wraps it in a second
                                // BubbleUiException.
                                throw new BubbleUiException(strError);
                            }
                            else
                            {
                                if (dsetResultDataset.Tables["SiteExists"].Columns.Contains("SiteID"))
                                {
                                    // The cell must hold a Guid value, since it is unboxed
                                    // directly.
                                    this.MobjConnectionStructure.SiteID = (Guid)dsetResultDataset.Tables["SiteExists"].Rows[0]["SiteID"];
                                }
                                if (dsetResultDataset.Tables["SiteExists"].Columns.Contains("SPVersion"))
                                {
                                    string strSPVersion = dsetResultDataset.Tables["SiteExists"].Rows[0]["SPVersion"].ToString();
                                    // Only the leading digits matter, e.g. "14.0.1" gives V14 and
                                    // "15.0.2" gives V15; any other text leaves SPVersion
                                    // unchanged.
                                    if (strSPVersion.StartsWith("14", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        this.MobjConnectionStructure.SPVersion = EnumSPVersion.V14;
                                    }
                                    if (strSPVersion.StartsWith("15", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        this.MobjConnectionStructure.SPVersion = EnumSPVersion.V15;
                                    }
                                }
                            }
                        }
                        else
                        {
                            string strError = dsetResultDataset.Tables["SiteExists"].Rows[0]["SiteExistsErrorv15"].ToString();
                            throw new BubbleUiException(strError);
                        }
                    }
                    else
                    {
                        if (dsetResultDataset.Tables["SiteExists"].Columns.Contains("SiteID"))
                        {
                            this.MobjConnectionStructure.SiteID = (Guid)dsetResultDataset.Tables["SiteExists"].Rows[0]["SiteID"];
                        }
                        if (dsetResultDataset.Tables["SiteExists"].Columns.Contains("SPVersion"))
                        {
                            string strSPVersion = dsetResultDataset.Tables["SiteExists"].Rows[0]["SPVersion"].ToString();
                            if (strSPVersion.StartsWith("14", StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.MobjConnectionStructure.SPVersion = EnumSPVersion.V14;
                            }
                            if (strSPVersion.StartsWith("15", StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.MobjConnectionStructure.SPVersion = EnumSPVersion.V15;
                            }
                        }
                    }
                }
                else
                {
                    // Without a SiteExists table the older site check runs through
                    // mobjLicenseService; its boolean result is not used, but it throws when the
                    // site is reported missing.
                    SiteExists();
                }
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL :" + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
            objLog.Debug("CENTRAL: ShuttleUserExists Successfull.");
            return dsetResultDataset;
        }
        #endregion

        #region Check if the Site Exists
        /// <summary>
        /// Checks whether the site is a valid Shuttle Portal site.
        /// </summary>
        /// <returns>True if Shuttle site exists</returns>
        private bool SiteExists()
        {
            try
            {
                objLog.Debug("CENTRAL: check Site Exists started");
                bool blnRetValue = false;
                ArrayList alstSiteExistsResult = null;
                // Expects element 0 to hold the existence flag and element 1 the error message
                // used when the flag is false.
                alstSiteExistsResult = mobjLicenseService.SiteExists();
                // A null result returns false without throwing and leaves IsUserAuthenticated as
                // it was.
                if (alstSiteExistsResult != null)
                {
                    blnRetValue = Convert.ToBoolean(alstSiteExistsResult[0]);
                    if (blnRetValue == false)
                    {
                        this.MobjConnectionStructure.IsUserAuthenticated = false;
                        throw new Exception(Convert.ToString(alstSiteExistsResult[1]));
                    }
                }
                objLog.Debug("CENTRAL: check Site Exists finish. blnRetValue" + blnRetValue.ToString());
                return blnRetValue;
            }
            catch (Exception ex)
            {
                objLog.Error("CENTRAL: " + ex.Message, ex);
                throw new BubbleUiException(ex.Message, ex);
            }
        }
        #endregion

        #region Populates the Connection data after a successful login
        /// <summary>
        /// Saves the connection information.
        /// </summary>
        private void PopulateConnectionData()
        {
            // Publishes a successful attempt as the current session; the SiteUrl setter adds the
            // trailing slash here.
            objLog.Debug("CENTRAL: Populate Connection Data started");
            Instance.UserName = this.MobjConnectionStructure.Username;
            Instance.Password = this.MobjConnectionStructure.Password;
            Instance.DomainName = this.MobjConnectionStructure.DomainName;
            Instance.SiteUrl = this.MobjConnectionStructure.SiteURL;
            Instance.Credentials = this.MobjConnectionStructure.Credentials;
            Instance.WindowsCredentialsType = this.MobjConnectionStructure.WindowsCredentialsType;
            // Site id and version have no setter path here, so the backing fields are written
            // directly.
            Instance._siteID = this.MobjConnectionStructure.SiteID;
            Instance._spVersion = this.MobjConnectionStructure.SPVersion;

            // Must come after the version is copied, because InitializeProxyObject chooses the
            // proxy from Instance.SpVersion.
            this.InitializeProxyObject();

            // The Direct edition loads neither user defaults nor roles.
            if (License.Instance.Edition != License.EnuCallingApp.Direct)
            {
                if (this.MobjConnectionStructure.CheckOutLicense == true)
                {
                    // LoginResultDataSet was set by the user query on this checkout path. The
                    // defaults object gets both tables, only the main one, or null for both,
                    // depending on which tables came back.
                    if (MobjConnectionStructure.LoginResultDataSet.Tables.Contains("UserDefaults") == true)
                    {
                        if (MobjConnectionStructure.LoginResultDataSet.Tables.Contains("UserDefaultsInfo") == true)
                        {
                            Instance.UserDefaultsInstance = new UserDefaults(MobjConnectionStructure.LoginResultDataSet.Tables["UserDefaults"], MobjConnectionStructure.LoginResultDataSet.Tables["UserDefaultsInfo"]);
                        }
                        else
                        {
                            Instance.UserDefaultsInstance = new UserDefaults(MobjConnectionStructure.LoginResultDataSet.Tables["UserDefaults"], null);
                        }
                    }
                    else
                    {
                        Instance.UserDefaultsInstance = new UserDefaults(null, null);
                    }

                    Instance.SapCredentialsRepositoryInstance = new SapCredentialsRepository();
                    // Cleared first so that a dataset without a UserRoles table leaves no roles
                    // from an earlier session.
                    Roles.RolesList = null;
                    DataTable dtblPLRange = null;
                    if (MobjConnectionStructure.LoginResultDataSet.Tables.Contains("UserRoles") == true)
                    {
                        Roles.RolesList = MobjConnectionStructure.LoginResultDataSet.Tables["UserRoles"];
                    }
                    if (MobjConnectionStructure.LoginResultDataSet.Tables.Contains("ProficiencyLevelSettings") == true)
                    {
                        dtblPLRange = MobjConnectionStructure.LoginResultDataSet.Tables["ProficiencyLevelSettings"];
                    }
                    // The proficiency table is passed as null when the dataset does not contain
                    // it.
                    Roles.FillUserRoles(dtblPLRange);
                }
                else
                {
                    // Without a license checkout there is no login dataset, so roles are filled
                    // through the parameterless overload.
                    Roles.RolesList = null;
                    Roles.FillUserRoles();
                }
            }

            objLog.Debug("CENTRAL: Populate Connection Data :Success");
        }
        #endregion

        #region Initialize the proxy object to communicate with shuttle portal web service
        /// <summary>
        /// Initializes the proxy object to communicate with ShuttleWeb web service.
        /// </summary>
        private void InitializeProxyObject()
        {
            // Depends on the enum's ordering: V12 and later versions get SPClient, while earlier
            // ones get SPRpc bound to the session's site URL.
            if (Instance.SpVersion >= EnumSPVersion.V12)
            {
                SPClient objSPClient = new SPClient();
                this.MobjISPProxy = objSPClient;
            }
            else
            {
                SPRpc objSPRpc = new SPRpc(Instance.SiteUrl);
                this.MobjISPProxy = objSPRpc;
            }
        }
        #endregion
        #endregion
    }

}
