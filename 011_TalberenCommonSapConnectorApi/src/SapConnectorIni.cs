using System;
using System.Data;
using System.Text;
using log4net;
using System.Reflection;
using Talberen.Common.SapConnectorApi.Resource;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// Connects through a saved logon entry by its ID, and falls back to the logon file's row for
    /// SapLogonIni_ItemNumber when the library reports a logon file error.
    /// </summary>
    public class SapConnectorIni : SapConnector
    {
        /// <summary>
        /// Saplogon ID properties
        /// </summary>
        #region Properties

        private string sAPLogonId = string.Empty;
        public string SAPLogonId
        {
            get
            {
                return sAPLogonId;
            }
            set
            {
                sAPLogonId = value;
            }
        }

        /// <summary>
        /// Item number used to look up the fallback row in the logon file; the row supplies host,
        /// system number, SID, group, router string and QOP.
        /// </summary>
        private string sapLogonIni_ItemNumber = "Item";
        public string SapLogonIni_ItemNumber
        {
            get
            {
                return sapLogonIni_ItemNumber;
            }
            set
            {
                sapLogonIni_ItemNumber = value;
            }
        }

        /// <summary>
        /// Gets and sets AppServerAddress. AppServerAddress is IP address or HostName of the SAP App Server.
        /// </summary>
        private string appServerAddress = string.Empty;
        public string AppServerAddress
        {
            get
            {
                return appServerAddress;
            }
            set
            {
                appServerAddress = value;
            }
        }

        /// <summary>
        /// Gets and sets SystemNumber. SystemNumber is SAP application server system number.
        /// </summary>
        private string systemNumber = string.Empty;
        public string SystemNumber
        {
            get
            {
                return systemNumber;
            }
            set
            {
                systemNumber = value;
            }
        }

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
        /// First connection uses the configured Saplogon ID.
        /// If that fails, the connection will then be retried by looking using the values for Logon Ini Item number to find
        /// the appserver host, system nr, sid, logon group, router string and SncQop (all from SapLogon.ini).
        /// </summary>
        /// <returns></returns>
        public override int OpenConnection()
        {
            mobjLog.Debug("Ini, open connection");
            int nStatus = 0;
            bool iniRetry = false;

            try
            {
                // Retry is 0 for the first attempt by logon ID and 1 for the fallback attempt from
                // the logon file.
                Retry = 0;
                nStatus = OpenConnection(GetConnectionString());
            }
            catch (Exception ex)
            {
                // Only an error whose message mentions saplogon.ini, in any case, triggers the
                // fallback; any other exception is rethrown.
                int idx = ex.Message.IndexOf("saplogon.ini", StringComparison.InvariantCultureIgnoreCase);

                if (idx > -1)
                {
                    mobjLog.Debug("Error handling when Saplogon ID not found in Ini file.");
                    Retry = 1;
                    
                    IniReader iniReader = new IniReader(SapLogonIniFileName);
                    DataRow iniRow = iniReader.GetSystemInfoBySapLogonIniItemNumber(sapLogonIni_ItemNumber);
                    mobjLog.Debug(">>> Ini, Saplogon ID > ItemNo: " + sapLogonIni_ItemNumber);
                    // Populate connection properties from Logon Ini file
                    if (iniRow != null)
                    {
                        // These fields are overwritten only when the row exists, so with no
                        // matching item the values set by the caller are used for the retry.
                        appServerAddress = iniRow[SapSystemTableFields.AppServerHost.ToString()].ToString();
                        systemNumber = iniRow[SapSystemTableFields.SystemNumber.ToString()].ToString();
                        msgServerAddress = iniRow[SapSystemTableFields.MsgServerHost.ToString()].ToString();
                        msgServerSystemName = iniRow[SapSystemTableFields.SAPSystemName.ToString()].ToString();
                        msgServerGroup = iniRow[SapSystemTableFields.LogonGroup.ToString()].ToString();
                        RouterString = iniRow[SapSystemTableFields.SAPRouterString.ToString()].ToString();

                        // An empty or non-numeric QOP value parses to 0, so SNCQop is reset to 0
                        // rather than keeping its earlier value.
                        short qopInShort = 0;
                        if (iniRow[SapSystemTableFields.SNCQOP.ToString()] != null)
                        {
                            String sncQOPFromSapLogoniniFile = iniRow[SapSystemTableFields.SNCQOP.ToString()].ToString();
                            short.TryParse(sncQOPFromSapLogoniniFile, out qopInShort);
                        }
                        SNCQop = qopInShort;
                    }

                    // Make connection with SID, Logon Group etc.
                    if ((msgServerAddress.Length > 0) && (msgServerGroup.Length > 0))
                    {
                        nStatus = OpenConnection(GetConnectionStringMsgServer());
                    }
                    // Make connection with AS Host and User Id
                    else
                    {
                        nStatus = OpenConnection(GetConnectionStringAppServer());
                    }
                    // Marks that the fallback ran, so the success branch below does not read the
                    // logon file a second time.
                    iniRetry = true;
                }
                else
                    throw ex;
            }

            //When successful connection with Default SaplogonId, get appserver host or message server info from saplogon.ini
            if ((iniRetry == false) &&  (nStatus == 1))	 //connection made with default parameter
            {
                IniReader iniReader = new IniReader(SapLogonIniFileName);
                DataRow iniRow = iniReader.GetSystemInfoBySapLogonIniItemNumber(sapLogonIni_ItemNumber);

                if (iniRow != null)
                {
                    appServerAddress = iniRow[SapSystemTableFields.AppServerHost.ToString()].ToString();
                    systemNumber = iniRow[SapSystemTableFields.SystemNumber.ToString()].ToString();
                    msgServerAddress = iniRow[SapSystemTableFields.MsgServerHost.ToString()].ToString();
                    msgServerSystemName = iniRow[SapSystemTableFields.SAPSystemName.ToString()].ToString();
                    msgServerGroup = iniRow[SapSystemTableFields.LogonGroup.ToString()].ToString();
                    RouterString = iniRow[SapSystemTableFields.SAPRouterString.ToString()].ToString();

                    short qopInShort = 0;
                    if (iniRow[SapSystemTableFields.SNCQOP.ToString()] != null)
                    {
                        String sncQOPFromSapLogoniniFile = iniRow[SapSystemTableFields.SNCQOP.ToString()].ToString();
                        short.TryParse(sncQOPFromSapLogoniniFile, out qopInShort);
                    }
                    SNCQop = qopInShort;
                }
            }
            mobjLog.Debug("Exiting, Ini, open connection");
            return nStatus;
        }

        public override SapLogonType GetLogonType()
        {
            return SapLogonType.SapIniLogon;
        }

        /// <summary>
        /// Returns connection string wrapping properties in double quotes
        /// SapConnectorIni Connection String:  |-- SAPLOGON_ID="&lt;SAPLogonId&gt;"--|
        /// </summary>
        /// <returns></returns>
        private string GetConnectionString()
        {
            mobjLog.Debug("Ini, get connection string");

            string rfcConnectionString = string.Empty;
            // Trimming is stored back, so SAPLogonId reads trimmed after a call; an ID of only
            // spaces counts as empty and throws.
            sAPLogonId = sAPLogonId.Trim();
            if (sAPLogonId.Length > 0)
            {
                rfcConnectionString = " SAPLOGON_ID=\"" + sAPLogonId + "\"";
                mobjLog.Debug(">>> Using SaplogonId: " + sAPLogonId);
                // SNC_LIB is added only in SNC mode and only when a library file name is set.
                if (this.SNCMode && (!string.IsNullOrEmpty(SncLibFileName)))
                {
                    rfcConnectionString += " SNC_LIB=\"" + SncLibFileName + "\"";
                }
            }
            else
                throw new SapConnectorException(SapConnectorResource.CC_IDM_SapLogonId);
            mobjLog.Debug("Exiting, Ini, get connection string");
            return rfcConnectionString;
        }

        private string GetConnectionStringAppServer()
        {
            mobjLog.Debug("Entering, AppServer, get connection string");
            StringBuilder rfcConnectionString = new StringBuilder();
            // The router string goes directly before the host with no separator, so any needed
            // delimiter must be part of RouterString itself.
            rfcConnectionString.Append(" ASHOST=" + RouterString + appServerAddress + " SYSNR=" + systemNumber);
            rfcConnectionString.Append(AppendSncProperties());
            mobjLog.Debug("Exiting, AppServer, get connection string");
            return rfcConnectionString.ToString();
        }

        private string GetConnectionStringMsgServer()
        {
            mobjLog.Debug("Entering, MsgServer, GetConnectionString()");
            StringBuilder rfcConnectionString = new StringBuilder();
            // Only the router string, SID and group are trimmed here; msgServerAddress is used as
            // read from the logon file.
            rfcConnectionString.Append(" MSHOST=" + RouterString.Trim() + msgServerAddress + " R3NAME=" + msgServerSystemName.Trim() + " GROUP=\"" + msgServerGroup.Trim() + "\"");
            rfcConnectionString.Append(AppendSncProperties());
            mobjLog.Debug("Exiting, MsgServer, GetConnectionString()");
            return rfcConnectionString.ToString();
        }

        #endregion SapConnector Abstract Methods and Properties

        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
