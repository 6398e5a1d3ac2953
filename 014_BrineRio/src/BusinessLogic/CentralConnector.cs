/*
 * Asks a central web service, through a WSServerRunner proxy, for what a transaction or query run
 * needs to log on to an SAP system. Each public method takes one of two paths. When the request
 * carried no SAP credentials and single sign-on is off, the central service returns a connection
 * string, and that string is the result. On every other path the result is an empty string, and
 * the ref SapLogonProperties is filled instead from server details returned by the central
 * service, with the user coming from the request or from Windows. The query method also fills a
 * QueryUserInfo with limits and an authorized-fields table built by CreateAuthorizationTable.
 */
namespace BrineRio.BusinessLogic
{
    using BrineRio.BusinessLogic.Common;
    using BrineRio.Common;
    using BrineRio.DataAccess.DataInterface;
    using BrineRio.ServerResources;
    using BrineRio.TalberenCentralService;
    using System;
    using System.Data;
    using System.Net;

    /// <summary>
    /// Has no fields. Each method creates and disposes its own proxy, so calls share no state
    /// except the request objects passed in.
    /// </summary>
    public class CentralConnector
    {
        /// <summary>
        /// Get sap Credentials for Transaction
        /// </summary>
        /// <param name="pServiceEntity"></param>
        /// <param name="soapRequestToBL"></param>
        /// <param name="executionParams"></param>
        /// <param name="pSapLogonProperties"></param>
        /// <param name="pblnSsoLogon"></param>
        /// <returns></returns>
        internal string GetSapCredentialsForTransaction(ServiceData pServiceEntity, SoapRequestToBL soapRequestToBL, TxWsExecutionParameters executionParams, ref SapLogonProperties pSapLogonProperties, bool pblnSsoLogon)
        {
            // Stays empty on the logon-properties path, so an empty result means
            // pSapLogonProperties was filled instead.
            string strConnectionString = string.Empty;

            string strCentralUrl = pServiceEntity.CentralUrl;

            using (WSServerRunner proxy = new WSServerRunner())
            {
                // The endpoint is CentralUrl with a fixed service path appended by plain
                // concatenation, so CentralUrl is used exactly as stored.
                proxy.Url = strCentralUrl + "/_vti_bin/Talberen.ralneDor/WSServerRunner.asmx";
                // The central call authenticates as the current Windows security context, not as
                // the requesting user, whose names are passed as arguments instead.
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;


                ServerInterface.Logger.DebugFormat("{0}: Getting SAP information from central site '{1}'.", soapRequestToBL.RequestId, strCentralUrl);
                // The connection-string path is taken only when the request had no SAPCredentials
                // element and single sign-on is off. Every other combination, including SAP
                // credentials with single sign-on on, goes to the logon-properties path.
                if ((executionParams.SapLogonProperties == null) && !pblnSsoLogon)
                {
                    // A service-level SapUser overrides the caller. For example, an empty SapUser
                    // with caller 'ann' asks for the credentials of 'ann'.
                    string strSapUser = string.IsNullOrEmpty(pServiceEntity.SapUser) ? soapRequestToBL.UserName : pServiceEntity.SapUser;
                    
                    ServerInterface.Logger.DebugFormat("{0}: Checking license for user '{1}' and getting credentials for user '{2}'.", soapRequestToBL.RequestId, soapRequestToBL.UserName, strSapUser);
                    BrineRioTransaction transaction = null;
                    try
                    {
                        // Sends both the requesting user and strSapUser, the user whose
                        // credentials are wanted, together with the service's server and client.
                        transaction = proxy.GetRunnerDataForSystemWebServiceDev(strCentralUrl, soapRequestToBL.UserName, strSapUser, pServiceEntity.SapServer, pServiceEntity.SapClient);
                    }
                    catch (Exception ex)
                    {
                        // Any transport or service error is rethrown with a fixed prefix. Only its
                        // message is kept, not the inner exception.
                        throw new Exception("Error in connection with CENTRAL: " + ex.Message);
                    }

                    // The answer is usable only if it is authenticated, successful and holds
                    // non-empty credentials. Otherwise the central service's own error text is put
                    // into the resource message.
                    if (!transaction.IsAuthenticated || !transaction.Success || string.IsNullOrEmpty(transaction.SAPCredentials))
                    {
                        throw new Exception(string.Format(ServerResources.IDS_ErrFromCentral, transaction.Error));
                    }

                    strConnectionString = transaction.SAPCredentials;
                    transaction = null; //// Make this object available for GC.
                }
                else
                {
                    // With single sign-on, the domain-qualified Windows user replaces the caller
                    // name on the shared request object, so later code reading
                    // soapRequestToBL.UserName sees that name too.
                    soapRequestToBL.UserName = pblnSsoLogon ? executionParams.WindowsCreds.UserNameWithDomain : soapRequestToBL.UserName;
                    string strSapUser = string.IsNullOrEmpty(pServiceEntity.SapUser) ? soapRequestToBL.UserName : pServiceEntity.SapUser;
                    
                    ServerInterface.Logger.DebugFormat("{0}: get SAP server info with check license for user '{1}' and get SAP credentials for user '{2}'.", soapRequestToBL.RequestId, soapRequestToBL.UserName, strSapUser);

                    SAPServerInfo sapInfo = null;
                    try
                    {
                        // Returns server details rather than a connection string. Here the SAP
                        // user is the last argument.
                        sapInfo = proxy.GetServerDetails(strCentralUrl, soapRequestToBL.UserName, pServiceEntity.SapServer, pServiceEntity.SapClient, strSapUser);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error in connection with CENTRAL: " + ex.Message);
                    }

                    // No credential field is checked here, because the user and password come from
                    // the request or from Windows.
                    if (!sapInfo.IsAuthenticated || !sapInfo.Success)
                    {
                        throw new Exception(string.Format(ServerResources.IDS_ErrFromCentral, sapInfo.Error));
                    }

                    ServerInterface.Logger.Debug(string.Format("{0}: SAP credentials are being set with sap user '{1}'", soapRequestToBL.RequestId, sapInfo.SAPUserName));
                    // Stays empty without single sign-on, so a user placeholder in the SNC name is
                    // then replaced by an empty string.
                    string userToSignSnc = string.Empty;
                    // A new object replaces whatever the caller passed in by ref.
                    pSapLogonProperties = new SapLogonProperties();
                    if (pblnSsoLogon)
                    {
                        // Prefers the SAP user name mapped by the central service, and otherwise
                        // falls back to the Windows UserName rather than the domain-qualified form
                        // used above.
                        pSapLogonProperties.SAPUser = string.IsNullOrEmpty(sapInfo.SAPUserName) ? executionParams.WindowsCreds.UserName : sapInfo.SAPUserName;
                        userToSignSnc = executionParams.WindowsCreds.UserName;
                    }
                    else
                    {
                        // This branch runs only without single sign-on, which the path choice
                        // above allows only when the request carried SAPCredentials. So
                        // executionParams.SapLogonProperties is non-null here.
                        pSapLogonProperties.SAPUser = executionParams.SapLogonProperties.SAPUser;
                        pSapLogonProperties.SAPPassword = executionParams.SapLogonProperties.SAPPassword;
                    }

                    pSapLogonProperties.SAPSystem = pServiceEntity.SapServer;
                    pSapLogonProperties.SAPClient = pServiceEntity.SapClient;
                    pSapLogonProperties.ApplicatioServerHost = sapInfo.ApplicationServerHost;
                    pSapLogonProperties.SystemNumber = sapInfo.SystemNumber;
                    pSapLogonProperties.MessageServerHost = sapInfo.MessageServerHost;
                    pSapLogonProperties.MsgLogonGroup = sapInfo.LogonGroup;
                    // SNC is switched on exactly when the central service supplies a partner name.
                    pSapLogonProperties.UseSSO1 = !string.IsNullOrEmpty(sapInfo.SNCPartnerName);
                    pSapLogonProperties.SNCPartnerName = sapInfo.SNCPartnerName;
                    pSapLogonProperties.SNCQop = sapInfo.SNCQop;
                    pSapLogonProperties.EPLogonUrl = sapInfo.EPLogonUrl;
                    // For example, an SNC name containing the user placeholder, with Windows user
                    // 'ann', comes back with 'ann' in its place.
                    pSapLogonProperties.SNC_MyName = this.GetSncMyName(sapInfo.SNCMyName, userToSignSnc);
                    pSapLogonProperties.EPAuthScheme = sapInfo.EPAuthScheme;
                    pSapLogonProperties.SMUrl = sapInfo.SMUrl;
                }
            }

            return strConnectionString;
        }

        /// <summary>
        /// Get sap Credentials for Query
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="soapRequestToBL"></param>
        /// <param name="executionParams"></param>
        /// <param name="sapLogonProperties"></param>
        /// <param name="queueUserInfo"></param>
        /// <param name="blnSsoLogon"></param>
        /// <returns></returns>
        internal string GetSapCredentialsForQuery(ServiceData entity, SoapRequestToBL soapRequestToBL, QWsExecutionParameters executionParams, ref SapLogonProperties sapLogonProperties, ref QueryUserInfo queueUserInfo, bool blnSsoLogon)
        {
            string strCentralUrl = entity.CentralUrl;
            string strConnectionString = string.Empty;

            using (WSServerRunner proxy = new WSServerRunner())
            {
                // Created before any call, so the caller's ref variable is replaced even if an
                // exception follows. It then holds an empty object.
                queueUserInfo = new QueryUserInfo();

                proxy.Url = strCentralUrl + "/_vti_bin/Talberen.ralneDor/WSServerRunner.asmx";
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                ServerInterface.Logger.Debug(string.Format("{0}: getting SAP information from central site: {1}.", soapRequestToBL.RequestId, strCentralUrl));

                // Uses the same path choice as GetSapCredentialsForTransaction: the
                // connection-string path only without request SAP credentials and without single
                // sign-on.
                if ((executionParams.SapLogonProperties == null) && !blnSsoLogon)
                {
                    string strSapUser = string.IsNullOrEmpty(entity.SapUser) ? soapRequestToBL.UserName : entity.SapUser;
                    
                    ServerInterface.Logger.DebugFormat("{0}: Checking license for user '{1}' and getting credentials for user '{2}'.", soapRequestToBL.RequestId, soapRequestToBL.UserName, strSapUser);

                    BrineRioQuery query = null;
                    try
                    {
                        // Besides server and client, this sends the query's script URL, version
                        // and usage level. The answer carries query limits and authorized fields
                        // along with the credentials.
                        query = proxy.GetRunnerDataForQuery(strCentralUrl, soapRequestToBL.UserName, strSapUser, entity.SapServer, entity.SapClient, entity.ScriptUrl, entity.ScriptVersion, entity.SystemUsageLevel);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error in connection with CENTRAL: " + ex.Message);
                    }

                    //// If entity is null then return error.
                    if (query == null || !query.IsAuthenticated || !query.Success || string.IsNullOrEmpty(query.SAPCredentials))
                    {
                        // A null answer is also an error here, and the error text passed to the
                        // message is then null.
                        throw new Exception(string.Format(ServerResources.IDS_ErrFromCentral, query != null ? query.Error : null));
                    }

                    // Both paths copy the same five query settings, so QueryUserInfo is fully set
                    // whichever path runs.
                    queueUserInfo.FieldsAuthorizationTable = this.CreateAuthorizationTable(query.AuthorizationFieldsInfo);
                    queueUserInfo.AllowUserToManageStringPadding = query.AllowUserToManageStringPadding;
                    queueUserInfo.QueryTimeOut = query.TimeOut;
                    queueUserInfo.MaxNoOfRecords = query.MaxRecordsToExtract;
                    queueUserInfo.EnableAQT = query.EnableAdaptiveQueryThrottling;

                    strConnectionString = query.SAPCredentials;
                }
                else
                {
                    // As in the transaction method, single sign-on rewrites UserName on the shared
                    // request object before the SAP user is chosen.
                    soapRequestToBL.UserName = blnSsoLogon ? executionParams.WindowsCreds.UserNameWithDomain : soapRequestToBL.UserName;
                    string strSapUser = string.IsNullOrEmpty(entity.SapUser) ? soapRequestToBL.UserName : entity.SapUser;
                  
                    ServerInterface.Logger.DebugFormat("{0}: get SAP server info with check license for user '{1}' and get SAP credentials for user '{2}'.", soapRequestToBL.RequestId, soapRequestToBL.UserName, strSapUser);
                    SAPServerInfoWithQueryInfo sapQueryInfo = null;
                    try
                    {
                        // Sends the same query details as the other path, with the SAP user last.
                        sapQueryInfo = proxy.GetServerDetailsWithQueryInfo(strCentralUrl, soapRequestToBL.UserName, entity.SapServer, entity.SapClient, entity.ScriptUrl, entity.ScriptVersion, entity.SystemUsageLevel, strSapUser);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error in connection with CENTRAL: " + ex.Message);
                    }

                    // Unlike the connection-string path, no credential string is required, only an
                    // authenticated and successful answer.
                    if (sapQueryInfo == null || !sapQueryInfo.IsAuthenticated || !sapQueryInfo.Success)
                    {
                        throw new Exception(string.Format(ServerResources.IDS_ErrFromCentral, sapQueryInfo != null ? sapQueryInfo.Error : null));
                    }

                    ServerInterface.Logger.Debug(string.Format("{0}: SAP credentials are being set with sap user '{1}'", soapRequestToBL.RequestId, sapQueryInfo.SAPUserName));
                    string userToSignSnc = string.Empty;
                    sapLogonProperties = new SapLogonProperties();

                    if (blnSsoLogon)
                    {
                        // Prefers the mapped SAP user name and falls back to the Windows UserName
                        // without domain.
                        sapLogonProperties.SAPUser = string.IsNullOrEmpty(sapQueryInfo.SAPUserName) ? executionParams.WindowsCreds.UserName : sapQueryInfo.SAPUserName;
                        userToSignSnc = executionParams.WindowsCreds.UserName;
                    }
                    else
                    {
                        // Reached only when the request carried SAPCredentials, so these values
                        // are non-null objects from the request body.
                        sapLogonProperties.SAPUser = executionParams.SapLogonProperties.SAPUser;
                        sapLogonProperties.SAPPassword = executionParams.SapLogonProperties.SAPPassword;
                    }
                    
                    sapLogonProperties.SAPSystem = entity.SapServer;
                    sapLogonProperties.SAPClient = entity.SapClient;
                    sapLogonProperties.ApplicatioServerHost = sapQueryInfo.ApplicationServerHost;
                    sapLogonProperties.SystemNumber = sapQueryInfo.SystemNumber;
                    sapLogonProperties.MessageServerHost = sapQueryInfo.MessageServerHost;
                    sapLogonProperties.MsgLogonGroup = sapQueryInfo.LogonGroup;
                    // SNC is on exactly when a partner name is supplied.
                    sapLogonProperties.UseSSO1 = !string.IsNullOrEmpty(sapQueryInfo.SNCPartnerName);
                    sapLogonProperties.SNCPartnerName = sapQueryInfo.SNCPartnerName;
                    sapLogonProperties.SNCQop = sapQueryInfo.SNCQop;
                    sapLogonProperties.EPLogonUrl = sapQueryInfo.EPLogonUrl;
                    sapLogonProperties.SNC_MyName = this.GetSncMyName(sapQueryInfo.SNCMyName, userToSignSnc);
                    sapLogonProperties.EPAuthScheme = sapQueryInfo.EPAuthScheme;
                    sapLogonProperties.SMUrl = sapQueryInfo.SMUrl;
                    // These are the same settings as in the first path, but taken from the
                    // server-details answer.
                    queueUserInfo.FieldsAuthorizationTable = this.CreateAuthorizationTable(sapQueryInfo.AuthorizationFieldsInfo);
                    queueUserInfo.AllowUserToManageStringPadding = sapQueryInfo.AllowUserToManageStringPadding;
                    queueUserInfo.QueryTimeOut = sapQueryInfo.TimeOut;
                    queueUserInfo.MaxNoOfRecords = sapQueryInfo.MaxRecordsToExtract;
                    queueUserInfo.EnableAQT = sapQueryInfo.EnableAdaptiveQueryThrottling;
                }
            }

            return strConnectionString;
        }

        /// <summary>
        /// Handle the {user} placeholder in SNC name and replace it with Windows userName
        /// </summary>
        /// <param name="sncString"></param>
        /// <param name="windowsUser"></param>
        /// <returns></returns>
        private string GetSncMyName(string sncString, string windowsUser)
        {
            // Returns the input unchanged when it is null, empty or lacks the placeholder.
            string new_sncString = sncString;

            if (!string.IsNullOrEmpty(sncString))
            {
                // The match is case-insensitive, so '{USER}' matches too. Only the first
                // occurrence is replaced.
                int asterikIndex = sncString.IndexOf("{user}", StringComparison.InvariantCultureIgnoreCase);
                if (asterikIndex > -1)
                {
                    // 6 is the length of '{user}'. For example, 'p:CN={user}, O=x' with 'ann'
                    // gives 'p:CN=ann, O=x'.
                    new_sncString = sncString.Substring(0, asterikIndex) + windowsUser + sncString.Substring(asterikIndex + 6);
                }
            }

            return new_sncString;
        }

        /// <summary>
        /// Create table of authorized fields
        /// </summary>
        /// <param name="pobjAuthorizationFieldsInfo"></param>
        /// <returns></returns>
        private DataTable CreateAuthorizationTable(QueryAuthorizationFields[] pobjAuthorizationFieldsInfo)
        {
            // The same column-name object is used for adding columns and setting cells, so the
            // names always match.
            AuthorizationFieldColumns columns = new AuthorizationFieldColumns();
            DataTable dtbl = new DataTable("AuthorizationFields");
            dtbl.Columns.Add(columns.AuthorizationText);
            dtbl.Columns.Add(columns.FieldName);
            dtbl.Columns.Add(columns.FieldText);
            dtbl.Columns.Add(columns.ObjectName);
            dtbl.Columns.Add(columns.TableName);

            // A null array yields the empty five-column table, not null, so callers always get a
            // table.
            if (pobjAuthorizationFieldsInfo != null)
            {
                System.Data.DataRow tmpRow = null;
                // Adds one row per entry, in array order, and keeps duplicates.
                for (int j = 0; j < pobjAuthorizationFieldsInfo.Length; j++)
                {
                    tmpRow = dtbl.NewRow();
                    tmpRow[columns.AuthorizationText] = pobjAuthorizationFieldsInfo[j].AuthorizationText;
                    tmpRow[columns.FieldName] = pobjAuthorizationFieldsInfo[j].FieldName;
                    tmpRow[columns.FieldText] = pobjAuthorizationFieldsInfo[j].FieldText;
                    tmpRow[columns.ObjectName] = pobjAuthorizationFieldsInfo[j].ObjectName;
                    tmpRow[columns.TableName] = pobjAuthorizationFieldsInfo[j].TableName;
                    dtbl.Rows.Add(tmpRow);
                }
            }

            return dtbl;
        }
    }
}
