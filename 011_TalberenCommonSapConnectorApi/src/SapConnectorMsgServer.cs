using System;
using System.Text;
using log4net;
using System.Reflection;
using Talberen.Common.SapConnectorApi.Resource;

namespace Talberen.Common.SapConnectorApi
{

    /// <summary>
    /// Connects through a message server, using the system ID and logon group to pick an
    /// application server.
    /// </summary>
    public class SapConnectorMsgServer : SapConnector
    {

        #region Properties

        /// <summary>
        /// Gets and sets MsgServerAddress. MsgServerAddress is IP address or HostName of the SAP
        /// message server.
        /// </summary>
        private string msgServerAddress = string.Empty;
        public string MsgServerAddress
        {
            get
            {
                return msgServerAddress;
            }
            set
            {
                msgServerAddress = value;
            }
        }

        /// <summary>
        /// Gets and sets MsgServerSystemName. MsgServerSystemName is a three-digit system ID (SID) for the database containing 
        /// the message server port. The message server will then broadcast DB connections to an available app server only for the supplied SID.
        /// </summary>
        private string msgServerSystemName = string.Empty;
        public string MsgServerSystemName
        {
            get
            {
                return msgServerSystemName;
            }
            set
            {
                msgServerSystemName = value;
            }
        }

        /// <summary>
        /// Gets and sets a name for a logical group of application servers to connect the message server to. The chosen logon group must
        /// be configured with at least one application server within the specified SID.
        /// </summary>
        private string msgServerGroup = string.Empty;
        public string MsgServerGroup
        {
            get
            {
                return msgServerGroup;
            }
            set
            {
                msgServerGroup = value;
            }
        }

        #endregion Properties

        #region SapConnector Abstract Methods and Properties

        /// <summary>
        /// Open connection to SAP.
        /// </summary>
        /// <returns></returns>
        public override int OpenConnection()
        {
            mobjLog.Debug("Entering, MsgServer, OpenConnection()");
            
            int nStatus = 0;

            // The trimmed values are written back, so the properties read trimmed after a call.
            msgServerAddress = msgServerAddress.Trim();
            msgServerSystemName = msgServerSystemName.Trim();
            msgServerGroup = msgServerGroup.Trim();
            RouterString = RouterString.Trim();

            // Spaces inside the host or SID would split the key=value connection string, so they
            // are rejected; an empty value is also rejected.
            if (msgServerAddress.Trim().Length > 0)
            {
                if (msgServerAddress.Contains(" "))
                {
                    throw new SapConnectorException(SapConnectorResource.CC_IDM_MsgScerverAddressHavingSpace);
                }
            }
            else
            {
                throw new SapConnectorException(SapConnectorResource.CC_IDM_MsgServerHost);
            }

            if (msgServerSystemName.Length > 0)
            {
                if (msgServerSystemName.Contains(" "))
                {
                    throw new SapConnectorException(SapConnectorResource.CC_IDM_SystemNameHavingSpace);
                }
            }
            else
            {
                throw new SapConnectorException(SapConnectorResource.CC_IDM_SystemName);
            }

            // The group is only checked for being empty; it may contain spaces because it is
            // quoted in the connection string.
            if (msgServerGroup.Length == 0)
                throw new SapConnectorException(SapConnectorResource.CC_IDM_MsgServerGroup);

            // Retry is always 1 on this path, unlike the logon ID path, which starts at 0.
            Retry = 1;
            nStatus = OpenConnection(GetConnectionString());
            mobjLog.Debug("Exiting, MsgServer, open connection");
            return nStatus;
        }

        public override SapLogonType GetLogonType()
        {
            return SapLogonType.SapMsgServerLogon;
        }

        /// <summary>
        /// Returns connection string wrapping the group in double quotes
        /// MsgServer Connection String: |-- MSHOST=&lt;RouterString&gt;&lt;MsgServerAddress&gt; R3NAME=&lt;SystemName&gt; GROUP="&lt;Group&gt;"--|
        /// </summary>
        /// <returns></returns>
        private string GetConnectionString()
        {
            mobjLog.Debug("Entering, MsgServer, GetConnectionString()");
            StringBuilder rfcConnectionString = new StringBuilder();
            // Example: router "/H/r/S/3299/H/", host "ms1", SID "ABC" and group "PUBLIC" give
            // MSHOST=/H/r/S/3299/H/ms1 R3NAME=ABC GROUP="PUBLIC".
            rfcConnectionString.Append(" MSHOST=" + RouterString.Trim() + msgServerAddress + " R3NAME=" + msgServerSystemName.Trim() + " GROUP=\"" + msgServerGroup.Trim() + "\"");
            rfcConnectionString.Append(AppendSncProperties());
            mobjLog.Debug("Exiting, MsgServer, GetConnectionString()");
            return rfcConnectionString.ToString();
        }

        #endregion SapConnector Abstract Methods and Properties

        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
