/*
 * Builds an RFC connection string for an SAP system from client, logon, language and option
 * settings, opens an ERPConnect R3Connection with it, and reports opening and closing through a
 * static event shared by all instances. A concrete subclass supplies its own OpenConnection, which
 * checks its fields and passes its part of the string to OpenConnection(string). That method puts
 * the common part from GetConnectionString in front, moves the process current directory, opens
 * the connection and reads the system ID and kernel release back. Once a connection is open,
 * FillQueryShuttleProperties checks for a remote function module, reads the system type from
 * CVERS_TXT and negotiates a client version, closing the connection on failure. The saplogon.ini
 * location is searched for each new instance and again whenever the stored path is blank, with the
 * SAP GUI version check cached in static flags for the process.
 */
using System;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Web;
using System.Text;
using System.IO;
using Microsoft.Win32;
using ERPConnect;
using ERPConnect.Utils;
using log4net;
using Talberen.Common.SapConnectorApi.Resource;
using Talberen.Common.SapConnectorApi.UtilityFiles;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// Provides Sap connection class
    /// </summary>
    public abstract class SapConnector
    {
        #region "Static declarations "

        /// <summary>
        /// Compared, after Trim and ToUpper, with the ABAP exception text or message from RFC
        /// calls. A match means the function module is missing and is handled as a known case
        /// rather than as a general failure.
        /// </summary>
        private const string McstrFMNotFound = "FU_NOT_FOUND";
        //// Variables to find sap connection through locating path 
        private const string McstrEnvVarIniFile = "SAPLOGON_INI_FILE";
        /// <summary>
        /// Used twice: as the last folder tried in GetIniPathUsingSearchOrder, and in
        /// SetCurrentDirectoryForLogonAndTrace as the ini folder for which the current directory is
        /// not moved there.
        /// </summary>
        private const string McstrEnvVarWindows = "WINDIR";
        private const string McstrEnvVarUserProfile = "USERPROFILE";
        private const string McstrIniFileName = "Saplogon.ini";
        /// <summary>
        /// Relative to USERPROFILE. Checked before the roaming copy, and only when UAC is reported
        /// enabled.
        /// </summary>
        private const string McstrVirtStorePathLocal = "AppData\\Local\\VirtualStore\\Windows\\Saplogon.ini";
        private const string McstrVirtStorePathRoaming = "AppData\\Roaming\\VirtualStore\\Windows\\Saplogon.ini";

        // If SapGui Version is 7.20 or above then the path of the saplogon.ini will be in below path
        private const string McstrSapCommon = "Sap\\Common\\Saplogon.ini";
        /// <summary>
        /// HKLM key whose SAPDestDir value gives the SAP install folder. The version of
        /// SapGui\SapGui.exe under that folder decides the GUI 7.20 check.
        /// </summary>
        private const string McstrSapShared = "SOFTWARE\\SAP\\SAP Shared";
        private const string McstrSapDestDir = @"SAPDestDir";
        /// <summary>
        /// Read first under HKCU, then under HKLM, by ReadGui720AndAboveLogonIniPath. Its
        /// ConnectionConfigFile value is used only if that file exists.
        /// </summary>
        private const string McstrGui720RegKey = "SOFTWARE\\SAP\\SAPLogon\\ConfigFilesLastUsed";
        private const string McstrGui720RegSubKey = @"ConnectionConfigFile";
        /// <summary>
        /// APPDATA plus Sap\Common\Saplogon.ini is the fallback when the registry entry is missing
        /// or names a file that does not exist.
        /// </summary>
        private const string McstrEnvVarAppData = "APPDATA";

        //add the log4net code into the project:
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // To obtain sapgui 720 and above path from registry
        private static bool mblnFindSapGui720andAbove = false;
        /// <summary>
        /// Static, so shared by all instances in the process. SapGui720Exists sets this when the
        /// found SapGui.exe has FileMajorPart 7200 or more. It sets the flag above only when the
        /// check ran without an exception, so a failed check is repeated on the next search while a
        /// completed one is not.
        /// </summary>
        private static bool mblnSapGui720andAbove = false;
        #endregion

        #region "Member variables "

        /// <summary>
        /// Replaced by the SID the server reports after a successful open, so any value set
        /// beforehand is overwritten.
        /// </summary>
        private string systemName = string.Empty; 
        private string routerString = string.Empty;
        private string client = string.Empty;
        private string userName = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// Stored as given. The Language getter returns it upper-cased, but GetConnectionString and
        /// SetSAPSystemType use the stored text, trimmed. Setting "en" gives Language == "EN" while
        /// the string gets LANG=en.
        /// </summary>
        private string language = string.Empty;
        /// <summary>
        /// Used for LANG and for the CVERS_TXT filter only when language is empty after trimming.
        /// </summary>
        private string defaultLanguage = string.Empty;
        /// <summary>
        /// Reset and rebuilt by GetConnectionString on every open. OpenConnection then replaces it
        /// with the full string, which includes the concrete connector's part.
        /// </summary>
        private string connectionString = string.Empty;
        private string ePUrl = string.Empty;
        private string sMUrl = string.Empty;
        private string sMUser = string.Empty;
        private string sMPwd = string.Empty;
        /// <summary>
        /// Defaults to EnterprisePortal. Unless it is changed, GetConnectionString takes the ticket
        /// branch and sends no USER or PASSWD.
        /// </summary>
        private EPAuthScheme ePAuthScheme = EPAuthScheme.EnterprisePortal;
        /// <summary>
        /// When non-empty it is sent as MYSAPSSO2 instead of fetching a ticket, and it is the value
        /// SetUserNameFromTicket decodes.
        /// </summary>
        private string sapLogonTicket = string.Empty;
        private EPLogonUsing ePLogonUsing;
        /// <summary>
        /// Set true only after R3Connection.Open returns, and false by CloseConnection. The public
        /// setter can change it without touching the connection.
        /// </summary>
        private bool isConnectionOpen; // Check whether connection already open or not
        private bool sNCMode;
        private string sNCPartnerName = string.Empty;
        private string sNCLib = string.Empty;
        private string sNCMyName = string.Empty;
        private short sNCQop;
        /// <summary>
        /// Field initializer, so the full ini search runs for every new instance, before the
        /// constructor body.
        /// </summary>
        private string sapLogonIniFileName = GetIniPathUsingSearchOrder();
        /// <summary>
        /// Used only by SetTraceDirectory, and only when tracing is on and RFC_TRACE_DIR is not
        /// defined.
        /// </summary>
        private string traceDir = string.Empty;
        private string sncLibFileName = string.Empty;
        private string sapRelease = string.Empty;

        /// <summary>
        /// Gates only the event raised after a successful open. CloseConnection is gated by its own
        /// argument instead.
        /// </summary>
        private bool isEnableConnStateEvent = true;
        private R3Connection sapConnectionObj;
        private string sAPSystemType = string.Empty;
        /// <summary>
        /// Set only by CheckWFMPresence. FillQueryShuttleProperties reads it to choose between
        /// asking the server for a version and keeping the caller's version.
        /// </summary>
        private bool fMExistence;
        private int expectedClientVersion;
        /// <summary>
        /// Created per instance. Its LaunchGui, ABAPDebugOn and TraceOn values feed
        /// GetConnectionString, and TraceOn is also read by SetTraceDirectory.
        /// </summary>
        private AdvanceProperties advanceProperties = new AdvanceProperties();
        /// <summary>
        /// Read only by SetCurrentDirectoryForLogonAndTrace, where 0 is required for the ini-folder
        /// branch. SapConnectorAppServer sets it to 1 before opening.
        /// </summary>
        private int _retry;

        #endregion

        #region "EventHandler"

        /// <summary>
        /// Static, so a handler added once receives open and close notifications from every
        /// connector instance in the process. OnSAPConnection raises it synchronously on the
        /// calling thread.
        /// </summary>
        public static event ConnectionStateEventHandler SAPConnectionState;
        
        #endregion

        #region "Constructor"
        /// <summary>
        /// Constructs SapConnector
        /// </summary>
        public SapConnector()
        {
            mobjLog.Debug("Entering, SapConnector constructor");

          // Runs on every construction, so it has already run before OpenConnection creates any
          // R3Connection.
          LIC.SetLic("YOUR-ERPCONNECT-LICENSE-KEY");

            mobjLog.Debug("Exiting, SapConnector constructor");
        }
        #endregion

        #region "Property"
        /// <summary>
        /// Property for Names of the Product
        /// </summary>
        public CallingProduct enuCallingProduct { get; set; }

        /// <summary>
        /// Property for Client
        /// </summary>
        public string Client
        {
            get
            {
                return this.client;
            }

            set
            {
                this.client = value;
            }
        }

        /// <summary>
        /// Property for username
        /// </summary>
        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.userName = value;
            }
        }

        /// <summary>
        /// Property for password
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                this.password = value;
            }
        }

        /// <summary>
        /// Property for language
        /// </summary>
        public string Language
        {
            get
            {
                // Only the returned copy is upper-cased and the field keeps the text as it was
                // set. A null set here makes this getter throw.
                return this.language.ToUpperInvariant();
            }

            set
            {
                this.language = value;
            }
        }

        /// <summary>
        /// Property for language
        /// </summary>
        public string DefaultLanguage
        {
            get
            {
                // As with Language, only the returned copy is upper-cased.
                return this.defaultLanguage.ToUpperInvariant();
            }

            set
            {
                this.defaultLanguage = value;
            }
        }

        /// <summary>
        /// Property for system
        /// </summary>
        public string SystemName
        {
            get
            {
                return this.systemName;
            }

            set
            {
                this.systemName = value;
            }
        }

        /// <summary>
        /// Property for router string
        /// </summary>
        public string RouterString
        {
            get
            {
                return this.routerString;
            }

            set
            {
                this.routerString = value;
            }
        }

        /// <summary>
        /// Property for connection string
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }

            set
            {
                this.connectionString = value;
            }
        }
        #endregion

        #region "Enterprise Portal and Siteminder Property"

        /// <summary>
        /// Property for Enterprise Portal Url
        /// </summary>
        public string EPUrl
        {
            get
            {
                return this.ePUrl;
            }

            set
            {
                this.ePUrl = value;
            }
        }

        /// <summary>
        /// Property for Siteminder Url
        /// </summary>
        public string SMUrl
        {
            get
            {
                return this.sMUrl;
            }

            set
            {
                this.sMUrl = value;
            }
        }

        /// <summary>
        /// Property for Siteminder user name
        /// </summary>
        public string SMUser
        {
            get
            {
                return this.sMUser;
            }

            set
            {
                this.sMUser = value;
            }
        }

        /// <summary>
        /// Property for Siteminder password
        /// </summary>
        public string SMPwd
        {
            get
            {
                return this.sMPwd;
            }

            set
            {
                this.sMPwd = value;
            }
        }

        /// <summary>
        /// Property for enterprise portal authentication scheme
        /// </summary>
        public EPAuthScheme EPAuthScheme
        {
            get
            {
                return this.ePAuthScheme;
            }

            set
            {
                this.ePAuthScheme = value;
            }
        }

        /// <summary>
        /// Property for enterprise portal logon mechanism
        /// </summary>
        public EPLogonUsing EPLogonUsing
        {
            get
            {
                return this.ePLogonUsing;
            }

            set
            {
                this.ePLogonUsing = value;
            }
        }

        /// <summary>
        /// Property for enterprise portal sap logon ticket
        /// </summary>
        public string SapLogonTicket
        {
            get
            {
                return this.sapLogonTicket;
            }

            set
            {
                this.sapLogonTicket = value;
            }
        }
        #endregion

        #region "SAP SNC properties"

        /// <summary>
        /// Property for SNCMode
        /// </summary>
        public bool SNCMode
        {
            get
            {
                return this.sNCMode;
            }

            set
            {
                this.sNCMode = value;
            }
        }

        /// <summary>
        /// Property for SNCPartnerName
        /// </summary>
        public string SNCPartnerName
        {
            get
            {
                return this.sNCPartnerName;
            }

            set
            {
                this.sNCPartnerName = value;
            }
        }

        /// <summary>
        /// Property for SNCLib
        /// </summary>
        public string SNCLib
        {
            get
            {
                return this.sNCLib;
            }

            set
            {
                this.sNCLib = value;
            }
        }

        /// <summary>
        /// Property for SNCMyName
        /// </summary>
        public string SNCMyName
        {
            get
            {
                return this.sNCMyName;
            }

            set
            {
                this.sNCMyName = value;
            }
        }

        /// <summary> 
        /// Property for SNCQop
        /// </summary>
        public short SNCQop
        {
            get
            {
                return this.sNCQop;
            }

            set
            {
                this.sNCQop = value;
            }
        }
        #endregion

        #region "Connection status properties "

        /// <summary>
        /// This property set and get the flag: IsConnectionOpen
        /// </summary>
        public bool IsConnectionOpen
        {
            get
            {
                return this.isConnectionOpen;
            }

            set
            {
                this.isConnectionOpen = value;
            }
        }

        /// <summary>
        /// This property get the value of EnableConnStateEvent flag:
        /// </summary>
        public bool IsEnableConnStateEvent
        {
            get
            {
                return this.isEnableConnStateEvent;
            }

            set
            {
                this.isEnableConnStateEvent = value;
            }
        }

        /// <summary>
        /// This property get the R3 connnection
        /// </summary>
        public R3Connection SapConnectionObj
        {
            get
            {
                return this.sapConnectionObj;
            }

            set
            {
                this.sapConnectionObj = value;
            }
        }

        public string SAPSystemType
        {
            get
            {
                return this.sAPSystemType;
            }

            set
            {
                this.sAPSystemType = value;
            }
        }

        public bool FMExistence
        {
            get
            {
                return this.fMExistence;
            }

            set
            {
                this.fMExistence = value;
            }
        }

        public int ExpectedClientVersion
        {
            get
            {
                return this.expectedClientVersion;
            }

            set
            {
                this.expectedClientVersion = value;
            }
        }

        public AdvanceProperties AdvanceProperties
        {
            get
            {
                return this.advanceProperties;
            }

            set
            {
                this.advanceProperties = value;
            }
        }

        #endregion

        #region RFC Configuration

        /// <summary>
        /// Property to get path of sapLogon.ini file
        /// </summary>
        public string SapLogonIniFileName
        {
            get
            {
                // Trims the stored path in place. A blank value starts a new search, and a
                // non-blank result is kept, so later reads return it without searching again.
                sapLogonIniFileName = sapLogonIniFileName.Trim();
                if (string.IsNullOrEmpty(sapLogonIniFileName))
                {
                    sapLogonIniFileName = GetIniPathUsingSearchOrder();
                }

                return sapLogonIniFileName;
            }

            set
            {
                // Not trimmed or checked here. SetCurrentDirectoryForLogonAndTrace reads the field
                // directly, so surrounding spaces reach that method unless the getter was read
                // first.
                sapLogonIniFileName = value;
            }
        }

        public string TraceDir
        {
            get { return traceDir; }
            set { traceDir = value; }
        }

        public string SncLibFileName
        {
            get
            {
                return sncLibFileName;
            }

            set
            {
                sncLibFileName = value;
            }
        }

        public string SapRelease
        {
            get { return sapRelease; }
            set { sapRelease = value; }
        }

        public int Retry
        {
            get
            {
                return _retry;
            }
            set
            {
                _retry = value;
            }
        }

        #endregion

        #region "Abstract methods"

        /// <summary>
        /// Opens the connection of the concrete connector
        /// </summary>
        public abstract int OpenConnection();

        /// <summary>
        /// Gets the logon type of the concrete connector
        /// </summary>
        public abstract SapLogonType GetLogonType();

        #endregion

        #region "Public methods"

        /// <summary>
        /// This method close connection.
        /// </summary>
        public void CloseConnection(bool blnChangeStatusIcon)
        {
            mobjLog.Debug("Entering, Close connection");
            try
            {
                // The R3Connection is closed but kept in the field, so SapConnectionObj still
                // returns it afterwards.
                if (this.sapConnectionObj != null)
                {
                    this.sapConnectionObj.Close();
                }

                // Cleared even when no connection object exists. On a connector that was never
                // opened, this call only resets the flag and, if asked, raises the event.
                this.isConnectionOpen = false;
                if (blnChangeStatusIcon)
                {
                    // Raised after the flag is cleared, so handlers see IsConnectionOpen as false.
                    // The event carries the current system and user name.
                    this.OnSAPConnection(this, new ConnectionStateEvent(false, this.systemName, this.userName, this));
                }
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in close connection: ", ex);
                // Rethrown as a plain Exception that carries only the message. The original type
                // and stack trace are kept only in the log entry above.
                throw new Exception(ex.Message);
            }

            mobjLog.Debug("Exiting, Close connection");
        }

        /// <summary>
        /// This method changes sapconnection icon state when connection close method invoke.
        /// </summary>
        public void ChangeStatusIcon()
        {
            // Raises the same closed notification as CloseConnection(true), but does not close
            // anything or change IsConnectionOpen.
            this.OnSAPConnection(this, new ConnectionStateEvent(false, this.systemName, this.userName, this));
        }

        /// <summary>
        /// This method Get Datatable containing sapystem entries from sapLogon.ini file
        /// </summary>
        /// <returns>datatable</returns>
        public static System.Data.DataTable ReadSystemsListFromIniFile(string pstrSapLogonIniFileName)
        {
            mobjLog.Debug("Entering, Read SapLogon.ini file and create datatable from its entries of sap systems");

            // Reads whatever path is passed in. It does not use SapLogonIniFileName and does not
            // search for the file.
            IniReader objIniReader = new IniReader(pstrSapLogonIniFileName);
            ////return dt which contain list of sap systems information
            System.Data.DataTable dt = objIniReader.ReadSystemsListFromIniFile();

            mobjLog.Debug("Exiting, Read SapLogon.ini file");
            return dt;
        }

        /// <summary>
        /// To open Connection
        /// </summary>
        /// <param name="pstrConnnectionString">Connection string part of the concrete connector</param>
        /// <returns>return an integer
        /// return 1, indicates success
        /// </returns>
        public int OpenConnection(string pstrConnnectionString)
        {
            mobjLog.Debug("Entering, SapConnector base, open SAP connnection.");

            int intConnection = 0;

            try
            {
                // The common part comes first, then the concrete connector's part. For example, "
                // CLIENT=100 USER="u1" PASSWD="p" LANG=EN" is followed by " ASHOST=host SYSNR=00".
                string connstr = GetConnectionString() + pstrConnnectionString;

                try
                {
                    // Builds a copy for the debug log with the password and ticket cut out. The
                    // connection itself uses connstr unchanged.
                    string clonestr = connstr;
                    // The search is case-insensitive, and everything from PASSWD= up to LANG= is
                    // replaced by one space. With ' USER="u1" PASSWD="p" LANG=EN ASHOST=h' the
                    // copy becomes ' USER="u1"  LANG=EN ASHOST=h'. Without LANG= the copy is cut
                    // at PASSWD=, dropping everything after it.
                    int pwjindex = clonestr.IndexOf("PASSWD=", StringComparison.InvariantCultureIgnoreCase);
                    int endindex = clonestr.IndexOf("LANG=", StringComparison.InvariantCultureIgnoreCase);
                    if (pwjindex > -1 && endindex > -1)
                        clonestr = clonestr.Substring(0, pwjindex) + " " + clonestr.Substring(endindex);
                    else if (pwjindex > -1)
                        clonestr = clonestr.Substring(0, pwjindex);

                    // This search is case-sensitive. The ticket is removed from MYSAPSSO2= through
                    // its closing quote; adding 11 steps past the 10 characters of MYSAPSSO2= and
                    // the opening quote. If no closing quote follows, the rest of the copy is
                    // dropped.
                    endindex = clonestr.IndexOf("MYSAPSSO2=");
                    if (endindex > -1)
                    {
                        int ticketEnd = clonestr.IndexOf('"', endindex + 11);
                        clonestr = clonestr.Substring(0, endindex) + (ticketEnd > -1 ? clonestr.Substring(ticketEnd + 1) : string.Empty);
                    }

                    mobjLog.Debug("RFC Connection String: " + clonestr);
                }
                catch
                {
                    // A failure while building the log copy only logs this message and never stops
                    // the open.
                    mobjLog.Debug("Error printing rfc connection string");
                }

                // The field is replaced before Open, so if Open throws it still holds the new,
                // unopened object.
                this.sapConnectionObj = new R3Connection(connstr);
                this.sapConnectionObj.MultithreadingEnvironment = true;
                // Runs before Open, so the connection opens with the process current directory
                // already moved to the ini folder or the trace folder. The change is process-wide
                // and is not restored.
                SetCurrentDirectoryForLogonAndTrace();
                // Stores the full string, the concrete part included, overwriting what
                // GetConnectionString left in the field.
                this.connectionString = connstr;
                this.sapConnectionObj.Open();
                // Set only after Open returns, and any failure goes to the catch below. The method
                // therefore returns 1 whenever it returns at all.
                intConnection = 1;
                this.isConnectionOpen = true;
                
                // this cachemetadata don't relate to trace property. so no issue
                this.sapConnectionObj.CacheMetadata = true;

                // Release and SID are read from the live connection, so SapRelease and SystemName
                // reflect the server after each open.
                sapRelease = sapConnectionObj.KernelRelease;
                
                this.systemName = this.sapConnectionObj.SID.ToString();

                if (this.isEnableConnStateEvent)
                {
                    // Raise Event to Change Icon status
                    this.OnSAPConnection(this, new ConnectionStateEvent(true, this.systemName, this.userName, this));
                }

                // The user name is taken from the ticket only when none was given and the string
                // carries a ticket; the leading space is part of the match. The name is decoded
                // from the sapLogonTicket field.
                if (string.IsNullOrEmpty(userName) &&
                        connstr.IndexOf(" MYSAPSSO2=", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    SetUserNameFromTicket();                    
                }
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in open SAP connnection", ex);
                // Every failure is rethrown as SapConnectorException with its message only,
                // including the missing-client and missing-user checks in GetConnectionString.
                throw new SapConnectorException(ex.Message);
            }

            mobjLog.Debug("Exiting, SapConnector base, open SAP connnection");
            return intConnection;
        }

        /// <summary>
        /// Search order: the SAPLOGON_INI_FILE user variable, then the machine variable, then the
        /// process variable, then the
        /// SAP GUI 7.20+ registry and APPDATA locations, then the UAC VirtualStore copies (local,
        /// then roaming), then WINDIR. A path from a variable is checked for existence only when
        /// GUI 7.20 or later was found.
        /// </summary>
        public static string GetIniPathUsingSearchOrder()
        {       
            mobjLog.Debug("Entering, Get ini path using search order");

            string iniPath = string.Empty;
            
            // Check whether sapgui 720 and above is installed or not, if it is installed then it will find path of sapgui720 or else
            // it will not find again
            if (mblnFindSapGui720andAbove == false)
            {
                // The GUI version check runs until it completes once without an exception. Its
                // result decides below whether a path taken from the variable must exist.
                SapGui720Exists();
            }

            // If environment variable user defined the saplogon.ini path then it is highest order to find saplogon.ini
            try
            {
                // Failures reading the user or machine scope are ignored, and the next scope is
                // tried.
                iniPath = Environment.GetEnvironmentVariable(McstrEnvVarIniFile, EnvironmentVariableTarget.User);
            }
            catch
            {
            }

            try
            {
                if (string.IsNullOrEmpty(iniPath))
                {
                    iniPath = Environment.GetEnvironmentVariable(McstrEnvVarIniFile, EnvironmentVariableTarget.Machine);
                }
            }
            catch
            {
            }

            // Then the variable as this process sees it; outside Windows it exists only there.
            if (string.IsNullOrEmpty(iniPath))
            {
                iniPath = Environment.GetEnvironmentVariable(McstrEnvVarIniFile);
            }

            if (string.IsNullOrEmpty(iniPath) == false)
            {
                iniPath = iniPath.Trim();
                // With GUI 7.20 or later, a variable path that does not exist falls through to the
                // registry lookup. Otherwise the trimmed path is returned unchecked, whether it
                // exists or not.
                if (mblnSapGui720andAbove == true)
                {
                    if (System.IO.File.Exists(iniPath) == true)
                    {
                        return iniPath.Trim();
                    }
                }
                else
                {
                    return iniPath.Trim();
                }
            }

            // If the user has SapGui 720 and above installed then we need to set the path of
            // saplogon.ini
            iniPath = ReadGui720AndAboveLogonIniPath();
            
            // ReadGui720AndAboveLogonIniPath returns null unless GUI 7.20 or later was found and
            // the file exists.
            if (string.IsNullOrEmpty(iniPath) == false)
            {
                return iniPath; 
            }

            try
            {
                try
                {
                    iniPath = string.Empty;
                    // SystemInfo.IsUACEnabled decides whether the VirtualStore copies under
                    // USERPROFILE are checked at all.
                    if (SystemInfo.IsUACEnabled())
                    {
                        string userPath = Environment.GetEnvironmentVariable(McstrEnvVarUserProfile);
                        iniPath = Path.Combine(userPath, McstrVirtStorePathLocal);
                        if (System.IO.File.Exists(iniPath))
                        {
                            // A return here still runs the finally below. That block leaves the
                            // path as found, because it is not empty.
                            return iniPath;
                        }

                        iniPath = Path.Combine(userPath, McstrVirtStorePathRoaming);
                        if (System.IO.File.Exists(iniPath))
                        {
                            return iniPath;
                        }

                        iniPath = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    mobjLog.Warn("Error in Get ini path using search order:", ex);
                }
            }
            finally
            {
                // The WINDIR path is used only when iniPath is still empty here, that is when UAC
                // is off, no VirtualStore copy exists, or the lookup threw before a path was built.
                if (string.IsNullOrEmpty(iniPath))
                {
                    // If WINDIR is unset, the result is just the bare file name, which is relative
                    // to the current directory.
                    iniPath = Path.Combine(Environment.GetEnvironmentVariable(McstrEnvVarWindows) ?? string.Empty, McstrIniFileName);
                }
            }

            // Only this path reaches the exit log; the earlier returns skip it.
            mobjLog.Debug("Exiting, Get Ini path(" + iniPath + ")");
            return iniPath;
        }

        /// <summary>
        /// Needs an open connection in sapConnectionObj. The order matters: CheckWFMPresence sets
        /// fMExistence, which picks the branch below, and SetSAPSystemType runs in between in every
        /// case.
        /// </summary>
        public void FillQueryShuttleProperties(int pintExpectedClientVersion)
        {
            // wfm query related code
            mobjLog.Debug("Entering, fill query properties");

            // Leaves fMExistence unchanged when there is no connection or Ping fails, so a value
            // from an earlier call can decide the branch.
            CheckWFMPresence("/ELVITRO/QRE_RFC_SELECT");
            this.SetSAPSystemType();
            if (this.fMExistence)
            {
                // The server version replaces the argument. When the module is absent the caller's
                // version is kept, so an argument of 2100 gives ExpectedClientVersion 2100.
                this.GetExpectedClientVersion(pintExpectedClientVersion);
            }
            else
            {
                this.expectedClientVersion = pintExpectedClientVersion;
            }

            mobjLog.Debug("Exiting, fill query properties");        
        }

        /// <summary>
        /// This function raise event to change status icon on sap connection
        /// </summary>
        protected void OnSAPConnection(object sender, ConnectionStateEvent e)
        {
            // Handlers run synchronously; with none attached, nothing happens.
            if (SAPConnectionState != null)
            {
                SAPConnectionState(sender, e);
            }
        }

        #endregion

        #region Private Methods

        private void SetCurrentDirectoryForLogonAndTrace()
        {
            mobjLog.Debug("Entering, Set current directory for logon  and trace");

            // Only a SapConnectorIni instance with Retry 0 can move the current directory to the
            // ini folder. If its ini file is exactly WINDIR plus \SapLogon.ini in any case, such
            // as C:\Windows\Saplogon.ini with WINDIR C:\Windows, only the trace folder is set.
            // Every other connector takes the trace branch, including SapConnectorAppServer, since
            // it sets Retry to 1.
            if (this is SapConnectorIni && Retry == 0
                && sapLogonIniFileName.Equals(System.Environment.GetEnvironmentVariable(McstrEnvVarWindows) + @"\SapLogon.ini",
                                                StringComparison.InvariantCultureIgnoreCase))
            {
                mobjLog.Debug("Setting current directory(1) for trace only, with Saplogon.ini in folder WinDir = true");
                SetTraceDirectory();
            }
            else if (this is SapConnectorIni && Retry == 0)
            {
                // Assumes the path holds a directory separator. LastIndexOf returning -1 would
                // make Substring throw and stop the open.
                string directory = sapLogonIniFileName.Substring(0, sapLogonIniFileName.LastIndexOf(Path.DirectorySeparatorChar));
                mobjLog.Debug("Setting current directory for logon only, SetCurrentDirectory : " + directory
                                + ", with saplogon.ini in folder = " + sapLogonIniFileName);
                // A process-wide change that affects every thread and every later relative path in
                // the process.
                Directory.SetCurrentDirectory(directory);
            }
            else
            {
                mobjLog.Debug("Setting current directory(2) for trace only");
                SetTraceDirectory(); 
            }

            mobjLog.Debug("Exiting, Set current directory for logon  and trace");
        }

        private void SetTraceDirectory()
        {
            mobjLog.Debug("Entering, SetTraceDirectory()");

            // Nothing happens unless tracing is on.
            if(AdvanceProperties.TraceOn)
            {
                object traceDirFromEnvVar = null;

                try
                {
                    traceDirFromEnvVar = Environment.GetEnvironmentVariable("RFC_TRACE_DIR"); 
                }
                catch
                { }

                // A defined RFC_TRACE_DIR keeps the current directory unchanged. Otherwise
                // traceDir is used only if it exists, so an empty or missing TraceDir also leaves
                // the directory unchanged.
                if (traceDirFromEnvVar == null)
                {
                    if (Directory.Exists(this.traceDir))
                    {
                        mobjLog.Debug("Setting current directory for Trace, SetCurrentDirectory : " + this.traceDir);
                        Directory.SetCurrentDirectory(this.traceDir);
                    }
                }
            }

            mobjLog.Debug("Exiting, SetTraceDirectory()");
        }

        // This method checks whether user has sapgui 720 and above; the result decides whether the path is read
        // from registry by ReadGui720AndAboveLogonIniPath().
        private static void SapGui720Exists()
        {
            RegistryHandler objRegistryHandler = null;
            //// Version of the sap gui exe
            FileVersionInfo fileVersion = null;
            string sapDestDir = null;
            string sapGuiPath = null;

            try
            {
                objRegistryHandler = new RegistryHandler();
                ////Get the Destination directory(eg: C:\Program Files\SAP)
                sapDestDir = objRegistryHandler.GetKeyValueString(McstrSapShared, McstrSapDestDir, Registry.LocalMachine);
                sapGuiPath = Path.Combine(sapDestDir, "SapGui\\SapGui.exe");

                if (File.Exists(sapGuiPath) == true)
                {
                    fileVersion = FileVersionInfo.GetVersionInfo(sapGuiPath);
                    // Compare Sapgui version with 7.20; For SAP GUI 7.20 the FileMajorPart will be 7200
                    if (fileVersion.FileMajorPart >= 7200)
                    {
                        mblnSapGui720andAbove = true;
                    }
                }

                mblnFindSapGui720andAbove = true;
            }
            catch
            {
            }
            finally
            {
                fileVersion = null;
                objRegistryHandler = null;
            }
        }

        // This method will find path of sapgui 720 and above from registry, it will check whether is
        // sapgui is configured for single GUI or not
        private static string ReadGui720AndAboveLogonIniPath()
        {
            string result = null;
            string regPath = null;
            string sapCommonPath = null;
            RegistryHandler objRegistryHandler = null;
            bool pathExist = false;

            try
            {
                // Without GUI 7.20 or later nothing is read and null is returned, which sends the
                // search on to the VirtualStore and WINDIR steps.
                if (mblnSapGui720andAbove)
                {
                    objRegistryHandler = new RegistryHandler();
                    // Read sapgui 720 and above path from registry
                    regPath = objRegistryHandler.GetKeyValueString(McstrGui720RegKey, McstrGui720RegSubKey, Registry.CurrentUser);

                    // The per-user value takes precedence. The machine value is read only when the
                    // user value is empty.
                    if (string.IsNullOrEmpty(regPath))
                    {
                        regPath = objRegistryHandler.GetKeyValueString(McstrGui720RegKey, McstrGui720RegSubKey, Registry.LocalMachine);
                    }

                    // A configured file that does not exist is ignored, and the APPDATA location
                    // is tried instead.
                    if (!string.IsNullOrEmpty(regPath) && System.IO.File.Exists(regPath))
                    {
                        result = regPath;
                    }

                    if (result == null)
                    {
                        String envVarAppdata = Environment.GetEnvironmentVariable(McstrEnvVarAppData);
                        // Path.Combine throws if APPDATA is unset. The catch below then logs a
                        // warning and null is returned.
                        sapCommonPath = Path.Combine(envVarAppdata, McstrSapCommon);
                        pathExist = File.Exists(sapCommonPath);
                        if (pathExist == true)
                        {
                            result = sapCommonPath;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                mobjLog.Warn("An error occured while reading path from registry \n" + ex.Message + "\n" + ex.StackTrace);
            }
            finally 
            {
                objRegistryHandler = null;
            }

            return result;
        }

        private string GetConnectionString()
        {
            mobjLog.Debug("Entering, SapConnector, Get connection string");
            // Trims the stored user, client and language in place, so the properties return
            // trimmed values after an open attempt. A null in any of them throws here and reaches
            // the caller as SapConnectorException from OpenConnection.
            this.userName = this.userName.Trim();
            this.client = this.client.Trim();
            this.language = this.language.Trim();
            this.connectionString = string.Empty;
            
            // Only sncLibFileName is guarded against null before trimming.
            if (this.sncLibFileName == null)
                this.sncLibFileName = string.Empty;
            this.sncLibFileName = this.sncLibFileName.Trim();

            /////First Check for Client
            if (this.client.Length > 0)
            {
                // CLIENT is required and always comes first. An empty client throws before any
                // ticket is fetched.
                connectionString += " CLIENT=" + this.client;
            }
            else
            {
                throw new SapConnectorException(SapConnectorResource.CC_IDM_Client);
            }

            ////Second: Check for the Authentication.
            if (this.ePAuthScheme == EPAuthScheme.Credentials && this.EPUrl.Length == 0)
            {
                // For Normal Authentication we need User Name and password
                if (this.userName.Length > 0)
                {
                    // User and password are sent only for the Credentials scheme with no EPUrl;
                    // Credentials with an EPUrl set goes to the ticket branch below. Both values
                    // are wrapped in double quotes as they are.
                    this.connectionString += " USER=\"" + this.userName + "\"";
                }
                else
                {
                    throw new SapConnectorException(SapConnectorResource.CC_IDM_UserName);
                }

                if (string.IsNullOrEmpty(password) && SNCMode)
                {
                    // With SNC on and no password, this fixed value is sent as PASSWD instead of
                    // an empty one.
                    password = "$1$1$1$1";
                }
                this.connectionString += " PASSWD=\"" + this.password + "\"";
            }
            else
            {
                // For EP or Siteminder we need ticket, EPUrl to get the ticket, SMUrl, SMUser, SMUser, SMPwd to get the
                // ticket value
                EPlogon epLogon = new EPlogon();
                string epTicket = string.Empty;
                // A non-empty SapLogonTicket always wins over fetching. Otherwise Credentials
                // logon fetches from EPUrl with the user and password, and SPNego fetches with
                // empty credentials. Any other EPLogonUsing sends SapLogonTicket as it is, even if
                // empty. A fetched ticket is only placed in the string and is not stored.
                if (this.EPAuthScheme == EPAuthScheme.EnterprisePortal ||
                    this.EPAuthScheme == EPAuthScheme.Credentials)
                {
                    if (ePLogonUsing == EPLogonUsing.Credentials)
                    {
                        if (sapLogonTicket.Length == 0)
                        {
                            epTicket = epLogon.GetTicket(ePUrl, userName, password);
                            this.connectionString += " MYSAPSSO2=\"" + epTicket + "\"";
                        }
                        else
                            this.connectionString += " MYSAPSSO2=\"" + sapLogonTicket + "\"";
                    }
                    else if (ePLogonUsing == EPLogonUsing.SPNego)
                    {
                        if (sapLogonTicket.Length == 0)
                        {
                            epTicket = epLogon.GetTicket(ePUrl, string.Empty, string.Empty);
                            this.connectionString += " MYSAPSSO2=\"" + epTicket + "\"";
                        }
                        else
                            this.connectionString += " MYSAPSSO2=\"" + sapLogonTicket + "\"";
                    }
                    else
                        this.connectionString += " MYSAPSSO2=\"" + sapLogonTicket + "\"";
                }
                else if (this.EPAuthScheme == EPAuthScheme.Siteminder)
                {
                    // Siteminder fetches with SMUrl, SMUser and SMPwd unless a ticket is already
                    // set. A scheme other than EnterprisePortal, Credentials and Siteminder adds
                    // no logon parameter at all.
                    if (sapLogonTicket.Length == 0)
                    {
                        epTicket = epLogon.GetTicket_Siteminder(sMUrl, sMUser, sMPwd);
                        this.connectionString += " MYSAPSSO2=\"" + epTicket + "\"";
                    }
                    else
                        this.connectionString += " MYSAPSSO2=\"" + sapLogonTicket + "\"";
                }
            }

            ////Third: Language
            if (this.language.Length > 0)
            {
                // The set language wins, and the default is used only when it is empty. With both
                // empty, no LANG is sent.
                this.connectionString += " LANG=" + this.language;
            }
            else if (defaultLanguage.Length > 0)
            {
                connectionString += " LANG=" + defaultLanguage;
            }

            // InForeground gives USE_SAPGUI=1 and InBackground gives USE_SAPGUI=2; any other value
            // adds nothing.
            if (AdvanceProperties.LaunchGui == LaunchGui.InForeground)
            {
                connectionString += " USE_SAPGUI=1";
            }

            if (AdvanceProperties.LaunchGui == LaunchGui.InBackground)
            {
                connectionString += " USE_SAPGUI=2";
            }

            if (AdvanceProperties.ABAPDebugOn)
            {
                connectionString += " ABAP_DEBUG=1";
            }

            if (AdvanceProperties.TraceOn)
            {
                connectionString += " TRACE=1";
            }

            mobjLog.Debug("Exiting, SapConnector, Get connection string");

            // Example: client 100, Credentials with user u1 and password p, language EN and trace
            // on give ' CLIENT=100 USER="u1" PASSWD="p" LANG=EN TRACE=1'. Each parameter starts
            // with a space, so the concrete part can be appended directly.
            return this.connectionString;
        }

        private void SetSAPSystemType()
        {
            mobjLog.Debug("Entering, Set SAP System type, getting system is CRM or ERP.");
            // Uses the open connection. The type is set to ERP before the query, so any failure
            // below leaves ERP.
            ReadTable rd = new ReadTable(sapConnectionObj);
            rd.TableName = "CVERS_TXT";
            rd.Delimiter = "\u00A0"; //this should be rare character
            sAPSystemType = SAPSystemTypes.ERP.ToString();
                    
            if (language.Length > 0)
            {
                // Single quotes are doubled before the language is placed in the WHERE clause. The
                // stored language is used as GetConnectionString trimmed it, not upper-cased.
                rd.WhereClause = "CVERS_TXT~LANGU = '" + language.Replace("'", "''") + "'";
            }
            else
            {
                rd.WhereClause = "CVERS_TXT~LANGU = '" + defaultLanguage.Replace("'", "''") + "'";
            }
                    
            try
            {
                rd.RetrieveAllFieldsOfTable();
                rd.Run();
                // Only the first returned row is checked. If its second column contains CRM
                // (case-sensitive), the type becomes CRM. No rows, a null result or an exception
                // leave ERP.
                if (rd.Result != null && rd.Result.Rows.Count > 0 &&
                    rd.Result.Rows[0][1].ToString().Contains(SAPSystemTypes.CRM.ToString()) == true)
                {
                    sAPSystemType = SAPSystemTypes.CRM.ToString();
                }
            }
            catch (Exception ex)
            {
                mobjLog.Warn(ex.Message, ex);
            }

            mobjLog.Debug("Exiting, Set SAP System type");
        }

        private void GetExpectedClientVersion(int pintExpectedClientVersion)
        {
            mobjLog.Debug("Entering, Get expected client version");

            SAPContext sAPContext = new SAPContext(this.sapConnectionObj);
            int serverVersion;

            try
            {
                // The server's version replaces the stored value before the comparison, so
                // ExpectedClientVersion holds the server value even when the method then throws.
                serverVersion = sAPContext._ELVITRO_QRE_RFC_GETVER(pintExpectedClientVersion);
                this.expectedClientVersion = serverVersion;
                // A server version above the client's closes the connection and throws. The
                // message shows the client version divided by 1000, so a client of 2100 against a
                // server of 2200 reports 2.1. Equal or lower server versions pass.
                if (this.expectedClientVersion > pintExpectedClientVersion)
                {
                    this.CloseConnection(true);
                    // This Exception is caught by the general handler below, which closes the
                    // connection again, raising the closed event a second time, and rethrows with
                    // the same message.
                    throw new Exception(string.Format(
                                            SapConnectorResource.IDM_OldClient,
                                            (pintExpectedClientVersion / 1000.0).ToString(),
                                            "[" + systemName + "]"));
                }
            }
            catch (ERPException ex)
            {
                string strExceptionMsg = string.Empty;
                // The ABAP exception name is used in place of the message when it is not blank.
                if (ex.ABAPException.Trim().Length > 0)
                {
                    strExceptionMsg = ex.ABAPException;
                }
                else
                {
                    strExceptionMsg = ex.Message;
                }

                // FU_NOT_FOUND is replaced by the IDM_OldWFM resource message naming the system;
                // any other text passes through. In every case the connection is closed and a
                // plain Exception is thrown.
                if (strExceptionMsg.Trim().ToUpper() == McstrFMNotFound)
                {
                    strExceptionMsg = string.Format(SapConnectorResource.IDM_OldWFM, "[" + systemName + "]");
                }

                // close the connection if exception encounters
                this.CloseConnection(true);
                mobjLog.Error("Error in getting expected client version: " + strExceptionMsg);
                throw new Exception(strExceptionMsg);
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in getting expected client version: ", ex);

                // close the connection if exception encounters
                CloseConnection(true);
                throw new Exception(ex.Message);
            }

            mobjLog.Debug("Exiting, Get expected client version");
        }

        private void CheckWFMPresence(string pstrFMName)
        {
            mobjLog.Debug("Entering, Checking the presnece of WFM");
            // Does nothing without a connection object or when Ping fails, which leaves
            // fMExistence as it was.
            if (this.sapConnectionObj != null)
            {
                if (this.sapConnectionObj.Ping())
                {
                    try
                    {
                        SAPContext objSapContext = new SAPContext(this.sapConnectionObj);

                        // Asking the server for the module's interface is the existence test: a
                        // normal return means the module is present.
                        objSapContext.RFC_GET_FUNCTION_INTERFACE(pstrFMName, language, " ");
                        this.fMExistence = true;
                    }
                    catch (ERPException ex)
                    {
                        string strExceptionMsg = string.Empty;
                        if (ex.ABAPException.Trim().Length > 0)
                        {
                            strExceptionMsg = ex.ABAPException;
                        }
                        else
                        {
                            strExceptionMsg = ex.Message;
                        }

                        // FU_NOT_FOUND means the module is absent and is not an error. Any other
                        // ERPException closes the connection and rethrows its text.
                        if (strExceptionMsg.Trim().ToUpper() == McstrFMNotFound)
                        {
                            this.fMExistence = false;
                        }
                        else
                        {
                            this.CloseConnection(true);
                            throw new Exception(strExceptionMsg);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions that are not ERPException get the same test on their message.
                        if (ex.Message.Trim().ToUpper() == McstrFMNotFound)
                        {
                            this.fMExistence = false;
                        }
                        else
                        {
                            this.CloseConnection(true);
                            throw new Exception(ex.Message);
                        }
                    }
                }
            }

            mobjLog.Debug("Exiting, Checking the presence of WFM");
        }

        #endregion

        #region "Base 64 code"

        internal void SetUserNameFromTicket()
        {
            // Cleared first through the property, so on any decoding or parsing failure the user
            // name stays empty.
            UserName = string.Empty;

            try
            {
                // base64Decode returns an empty string on failure. The IndexOf below then throws
                // on the index of -1, and the catch logs it.
                string loadString = base64Decode(sapLogonTicket);
                int indexer = loadString.IndexOf("portal:");
                char temp = 'þ';
                // The name ends at the first þ character after portal:, or at the first NUL
                // character if there is no þ.
                int separator = loadString.IndexOf(temp, indexer);
                if (separator == -1)
                    separator = loadString.IndexOf("\0", indexer);

                if (indexer > -1 && separator > -1)
                {
                    // 7 is the length of "portal:". For example, portal: at index 10 and a
                    // separator at 19 give start 17 and length 2, which takes the two characters
                    // between them.
                    int length = separator - indexer - 7;
                    int startIndex = indexer + 7;
                    if (indexer > -1 && separator > indexer)
                        userName = loadString.Substring(startIndex, length);
                }
            }
            catch (Exception ex)
            {
                mobjLog.Debug("Exception in GetUserNameFromTicket: " + ex.Message);
            }
        }

        private string base64Decode(string data)
        {
            string result = string.Empty;

            try
            {
                // URL-decodes first, maps -, _, ., : and ! to /, then decodes base64 and reads the
                // bytes as UTF-8. Any failure, such as invalid base64 characters or length, is
                // logged and gives an empty string.
                data = HttpUtility.UrlDecode(data);

                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                data = data.Replace('-', '/');
                data = data.Replace('_', '/');
                data = data.Replace('.', '/');
                data = data.Replace(':', '/');
                data = data.Replace('!', '/');
                byte[] todecodeByte = Convert.FromBase64String(data);

                int charCount = utf8Decode.GetCharCount(todecodeByte, 0, todecodeByte.Length);

                char[] decodedChar = new char[charCount];

                utf8Decode.GetChars(todecodeByte, 0, todecodeByte.Length, decodedChar, 0);
                result = new String(decodedChar);
            }
            catch (Exception ex)
            {
                mobjLog.Debug("Error in base64Decode" + ex.Message);
            }

            return result;
        }

        #endregion

        #region "SNC related code "

        protected string AppendSncProperties()
        {
            string result = string.Empty;
            // Returns an empty string when SNC is off, so callers can append the result in every
            // case, as SapConnectorAppServer does.
            if (this.SNCMode)
            {
                StringBuilder sb = new StringBuilder();
                // The partner name is trimmed and quoted. SNC_MYNAME is added only for a non-empty
                // SNCMyName, formatted by FormatSNC_MyName, and SNC_LIB only for a non-empty
                // SncLibFileName.
                sb.Append(" SNC_Mode=1 SNC_PARTNERNAME=\"" + this.SNCPartnerName.Trim() + "\"");

                if (!string.IsNullOrEmpty(SNCMyName))
                {
                    sb.Append(" SNC_MYNAME=\"" + this.FormatSNC_MyName(SNCPartnerName, SNCMyName) + "\"");
                }

                if (!string.IsNullOrEmpty(SncLibFileName))
                {
                    sb.Append(" SNC_LIB=\"" + SncLibFileName + "\"");
                }

                result = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// To format SNC_MyName parameter
        /// </summary>
        /// <param name="strSNCName">SNC Partner Name</param>
        /// <param name="strSNCMyName">SNC My Name</param>
        /// <returns>return SNC_MyName</returns>
        protected string FormatSNC_MyName(string strSNCName, string strSNCMyName)
        {
            // The prefix follows the partner name: s: if it starts with s: in any case, otherwise
            // p:.
            string prefix = "p:";

            strSNCMyName = strSNCMyName.Trim();
            strSNCName = strSNCName.Trim();

            if (strSNCName.IndexOf("s:", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                prefix = "s:";
            }

            // The prefix is added only when it appears nowhere in the name, not merely when it is
            // missing at the start. For example, partner "s:X" and my name "{USER}@D" give
            // "s:{USER}@D".
            if (strSNCMyName.IndexOf(prefix, StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                strSNCMyName = prefix + strSNCMyName;
            }

            const string userPart = "{User}";
            // The first {User}, matched in any case, is replaced by Environment.UserName.
            // Continuing the example, "s:{USER}@D" becomes s: followed by the current OS user name
            // and @D.
            int i = strSNCMyName.IndexOf(userPart, StringComparison.InvariantCultureIgnoreCase);
            if (i != -1)
            {
                if (i == 0)
                {
                    strSNCMyName = Environment.UserName + strSNCMyName.Substring(userPart.Length);
                }
                else
                {
                    strSNCMyName = strSNCMyName.Substring(0, i) + Environment.UserName + strSNCMyName.Substring(i + userPart.Length);
                }
            }

            return strSNCMyName;
        }
        #endregion
    }
}
