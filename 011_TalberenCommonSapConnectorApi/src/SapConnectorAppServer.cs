using System;
using System.Text;
using System.Reflection;
using ERPConnect;
using log4net;
using Talberen.Common.SapConnectorApi.Resource;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// Provides Application Server connection through sap class
    /// </summary>
    public class SapConnectorAppServer : SapConnector
    {
        /// <summary>
        /// A separate logger for this type, so its entries are tagged SapConnectorAppServer.
        /// </summary>
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string appServerAddress = string.Empty;
        private string systemNumber = string.Empty;

        /// <summary>
        /// Property for application server address
        /// </summary>
        public string AppServerAddress
        {
            get
            {
                return this.appServerAddress;
            }

            set
            {
                this.appServerAddress = value;
            }
        }

        /// <summary>
        /// Property for system number
        /// </summary>
        public string SystemNumber
        {
            get
            {
                return this.systemNumber;
            }

            set
            {
                this.systemNumber = value;
            }
        }

        #region "Public methods"

        /// <summary>
        /// This method use to open Application server connection through Sap.
        /// </summary>
        /// <returns>Returns integer.
        /// returns 0 if failed
        /// return 1  if successful
        /// </returns>
        public override int OpenConnection()
        {
            mobjLog.Debug("Entering, AppServer, open connection");

            int connection = 0;

            ////To remove any space exprienced while coping AppServerAddress.
            this.appServerAddress = this.appServerAddress.Trim();

            ////Trim the System number    
            this.systemNumber = this.systemNumber.Trim();

            this.RouterString = this.RouterString.Trim();

            ////If the login type is “Application Server connection” then “Server” should not be blank. Popup error message
            if (this.appServerAddress.Length > 0)
            {
                // Checked after trimming, so only inner spaces are rejected. A space would split
                // the ASHOST value in the connection string.
                if (this.appServerAddress.Contains(" "))
                {
                    throw new SapConnectorException(SapConnectorResource.CC_IDM_AppServerAddressHavingSpace);
                }
            }
            else
            {
                throw new SapConnectorException(SapConnectorResource.CC_IDM_AppServerHost);
            }

            ////Check for System number
            if (this.systemNumber.Length == 0)
            {
                throw new SapConnectorException(SapConnectorResource.CC_IDM_SystemNumber);
            }

            // Any non-zero Retry makes the base skip changing to the logon file's folder. Only the
            // trace directory is applied.
            Retry = 1;
            // Calls this class's own GetConnectionString. The base adds its client and credential
            // part in front of it.
            connection = this.OpenConnection(GetConnectionString());

            mobjLog.Debug("Exiting, AppServer, open connection");
            return connection;
        }

        public override SapLogonType GetLogonType()
        {
            return SapLogonType.SapAppServerLogon;
        }

        #endregion

        #region "Private Method"

        private string GetConnectionString()
        {
            mobjLog.Debug("Entering, AppServer, get connection string");
            StringBuilder connstr = new StringBuilder();

            // The router string is prepended as is, with no separator added. Example: RouterString
            // "/H/gw/H/" and address "app01" give " ASHOST=/H/gw/H/app01 SYSNR=00".
            connstr.Append(" ASHOST=" + RouterString + appServerAddress + " SYSNR=" + systemNumber);

            connstr.Append(AppendSncProperties());
        
            mobjLog.Debug("Exiting, AppServer, get connection string");
            return connstr.ToString();
        }

        #endregion
    }
}
