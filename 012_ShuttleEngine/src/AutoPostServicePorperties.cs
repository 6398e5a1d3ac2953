/*
 * Holds the input for an automated posting run and the logon settings for a server, and turns
 * those settings into one encrypted connection string. GetConnectionString joins the logon fields
 * with "<>" separators in a fixed order and picks an application-server or message-server layout.
 * It then appends single sign-on fields, the authentication scheme and an optional Siteminder
 * segment, and passes the whole text to ALFManager for encryption. Along the way it writes
 * defaults back into some properties, so later calls and readers see the filled-in values.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using Talberen.Common.SapConnectorApi.AutoLogon;
using log4net;

namespace ShuttleEngine
{
    /// <summary>
    /// AutoPost ServiceType. contains the input about the Scriptname and some contextual information.
    /// </summary>
    public class AutoPostServicePorperties
    {
        public AutoPostServicePorperties()
        {
            // TransactionPerRun starts at zero, while the array properties stay null until a
            // caller sets them.
            this.TransactionPerRun = 0;
        }

        /// <summary>
        /// property to hold back group info (total transaction / max records per page)
        /// </summary>
        public long TransactionPerRun { get; set; }
        
        public byte[] DataSourceFile { get; set; }
        public TxScriptInfo[] ObjScriptInfo { get; set; }
        
    }

    public class LogonDetailsForServer
    {
        /// <summary>
        /// One logger, named after the declaring type, is shared by all instances.
        /// </summary>
        private static readonly ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public string SAPUser { get; set; }
        public string SAPPassword { get; set; }
        public string SAPLogonLanguage { get; set; }
        public string SAPClient { get; set; }
        public string SAPSystem { get; set; }
        public string ApplicatioServerHost { get; set; }
        public string SystemNumber { get; set; }
        public string MessageServerHost { get; set; }
        public string MsgLogonGroup { get; set; }
        public string SAPRouterString { get; set; }
        public bool UseSSO1 { get; set; }
        public string SNCPartnerName { get; set; }
        public string SNC_MyName { get; set; }
        public int SNC_QOP { get; set; }
        public string EPUrl { get; set; }
        public int EPAuthScheme { get; set; }
        public string SMUrl { get; set; }
        public string SMUser { get; set; }
        public string SMPwd { get; set; }

        /// <summary>
        /// Returns the encrypted text, or an empty string if building or encrypting throws.
        /// </summary>
        public string GetConnectionString()
        {
            objLog.Debug("Getting encrypted connection string for server");
            string ConnectionString = string.Empty;
            // The "EN" default is stored on the object itself, so the property stays set after the
            // call.
            if (string.IsNullOrEmpty(SAPLogonLanguage))
            {
                SAPLogonLanguage = "EN";
            }
            ALFManager objAlfManager = new ALFManager();

            try
            {
                // With single sign-on on and no password, a fixed placeholder is written into
                // SAPPassword so the password field is never empty in that case.
                if ((this.UseSSO1) && (string.IsNullOrEmpty(this.SAPPassword)))
                {
                    this.SAPPassword = "$1$1$1$1";
                }
                // A non-empty ApplicatioServerHost selects the twelve-field layout ending in
                // "App", with host and system number filled and the group and message-server
                // fields empty. Otherwise the twelve-field "Msg" layout is used, which swaps which
                // of those fields are empty.
                if (!string.IsNullOrEmpty(this.ApplicatioServerHost))
                {
                    ConnectionString = this.SAPSystem + "<>" + this.SAPLogonLanguage + "<>" + this.ApplicatioServerHost + "<>" + this.SAPClient + "<>" + this.SAPUser + "<>" + this.SAPPassword + "<>" + this.SystemNumber + "<>" + string.Empty + "<>" + string.Empty + "<>" + this.EPUrl + "<>" + this.GetSchemeString() + "<>App";
                }
                else
                {
                    ConnectionString = this.SAPSystem + "<>" + this.SAPLogonLanguage + "<>" + string.Empty + "<>" + this.SAPClient + "<>" + this.SAPUser + "<>" + this.SAPPassword + "<>" + string.Empty + "<>" + this.MsgLogonGroup + "<>" + this.MessageServerHost + "<>" + this.EPUrl + "<>" + this.GetSchemeString() + "<>Msg";
                }
                // Only a value of zero or below is replaced: 0 with UseSSO1 becomes 9, -1 without
                // it becomes 0, and a positive value such as 3 is kept. This has to run before the
                // next line appends SNC_QOP.
                if (SNC_QOP <= 0)
                {
                    if (this.UseSSO1)
                    {
                        this.SNC_QOP = 9;
                    }
                    else
                    {
                        this.SNC_QOP = 0;
                    }
                }
                // Appends five fields: the UseSSO1 flag as "True" or "False", the partner name
                // only under single sign-on, an empty field, SNC_MyName only under single sign-on
                // when it is set, and the protection number.
                ConnectionString += "<>" + this.UseSSO1 + "<>" + ((this.UseSSO1) ? this.SNCPartnerName : string.Empty) + "<>" + string.Empty + "<>" + ((this.UseSSO1 && !string.IsNullOrEmpty(this.SNC_MyName)) ? this.SNC_MyName : string.Empty) + "<>" + this.SNC_QOP.ToString();
                // A literal label field comes before the scheme's integer value.
                ConnectionString += "<>" + "EPAuthScheme" + "<>" + this.EPAuthScheme.ToString();
                // The segment starts with its own "<>" separator, so it attaches directly to the
                // preceding fields.
                if (EPAuthScheme == (int)Talberen.Common.SapConnectorApi.EPAuthScheme.Siteminder)
                {
                    ConnectionString += CreateSiteMinderString(this.SMUrl, this.SMUser, this.SMPwd);
                }
                // Encryption runs last, over the fully assembled text.
                ConnectionString = objAlfManager.GetEncryptedSaveStringV8(ConnectionString);
            }
            catch(Exception ex)
            {
                // On any failure the error is only logged; the method returns an empty string
                // so that no unencrypted value is handed out.
                objLog.Error(ex);
                ConnectionString = string.Empty;
            }
            objLog.Debug("Encrypted connection string formed : Success");
            return ConnectionString ;
        }

        private string CreateSiteMinderString(string pstrUrl, string pstrUser, string pstrPwd)
        {
            return "<><Siteminder><SMURL>" + pstrUrl + "</SMURL><SMUSER>" + pstrUser + "</SMUSER><SMPWD>" + pstrPwd + "</SMPWD></Siteminder>";
        }

        /// <summary>
        /// "EP" or "SITEMINDER" are returned for those enum values, and "Normal" for any other
        /// number, including zero.
        /// </summary>
        private string GetSchemeString()
        {
            string strScheme = "Normal";
            if (EPAuthScheme == (int)Talberen.Common.SapConnectorApi.EPAuthScheme.EnterprisePortal)
            {
                strScheme = "EP";
            }
            else if (EPAuthScheme == (Int32)Talberen.Common.SapConnectorApi.EPAuthScheme.Siteminder)
            {
                strScheme = "SITEMINDER";
            }
            return strScheme;
        }
    }
}
