namespace BrineRio
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Web;
    using System.Xml;

    using BrineRio.BusinessLogic;
    using BrineRio.BusinessLogic.Common;
    using BrineRio.Common;
    using BrineRio.DataAccess.DataInterface;
    using BrineRio.DataAccess.Repositories;
    using BrineRio.QueueManagement;

    /// <summary>
    /// The query service.
    /// </summary>
    [RouteByBodyElementBehavior]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class QueryService : IQueryService
    {
        /// <summary>
        /// The get request status.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <returns>
        /// The <see cref="Message"/>.
        /// </returns>
        public Message GetRequestStatus(Message request)
        {
            // A fresh handler per call, matching the PerCall instance mode, so no state is shared
            // between concurrent requests.
            QueryServiceRequestHandler objQueryServiceRequestHandler = new QueryServiceRequestHandler();
            return objQueryServiceRequestHandler.GetRequestStatus(request);
        }

        /// <summary>
        /// This method is to process request for initial GET request to WSDL.
        /// </summary>
        /// <param name="objMessage">
        /// The obj Message.
        /// </param>
        /// <returns>
        /// The <see cref="Message"/>.
        /// </returns>
        public Message Process(Message objMessage)
        {
            // A POST runs the published service; the original message is returned unchanged
            // when anything below throws.
            Message returnMessage = objMessage;
            HttpRequestMessageProperty httpReq = null;
            try
            {
                httpReq = (HttpRequestMessageProperty)objMessage.Properties[HttpRequestMessageProperty.Name];
                if (httpReq.Method.Equals("Get", StringComparison.InvariantCultureIgnoreCase))
                {
                    ServerInterface.Logger.Debug("Getting the WSDL from the database.");
                    ServiceDataDao objServiceDao = new ServiceDataDao();
                    ServiceData objServiceData = null;

                    string strServiceURL = string.Empty;
                    string strWSDL = string.Empty;

                    string originalUrl = objMessage.Properties.Via.Query;
                    // Strips the leading '?' and the trailing ".wsdl" (5 chars).
                    // "?My+Service.wsdl" (length 16) gives Substring(1, 10) = "My+Service", which
                    // decodes to "My Service". A query shorter than 6 chars throws and ends in the
                    // catch below.
                    strServiceURL = originalUrl.Substring(1, originalUrl.Length - 6);
                    strServiceURL = HttpUtility.UrlDecode(strServiceURL, Encoding.UTF8);
                    objServiceData = objServiceDao.GetServiceData(strServiceURL, ProductEnum.QUERY.ToString());
                    string serverBaseUrl = string.Empty;
                    try
                    {
                        // When this property is absent or unusable, the To header supplies the
                        // request URI.
                        serverBaseUrl = ((Uri)objMessage.Properties["OriginalHttpRequestUri"]).AbsoluteUri;
                    }
                    catch
                    {
                        serverBaseUrl = objMessage.Headers.To.AbsoluteUri;
                    }

                    serverBaseUrl = serverBaseUrl.Replace(originalUrl, string.Empty).TrimEnd('/');

                    // The stored WSDL has its deployment placeholder replaced with this server's
                    // base URL, so its addresses point back here.
                    if (objServiceData != null)
                    {
                        strWSDL = objServiceData.WSDL;
                        strWSDL = strWSDL.Replace("{ElvotraServer_DeploymentPath}", serverBaseUrl);
                    }

                    // Crreate a reply message for current request with 
                    // message headers copied from current request headers.
                    returnMessage = Message.CreateMessage(
                        objMessage.Version, // MessageVersion
                        string.Empty,       // Action
                        XmlReader.Create(new StringReader(strWSDL)));

                    ServerInterface.Logger.Debug("WSDL is written in the response message successfully.");
                }
                else
                {
                    // A POST runs the published service that the URL names (?Name.wsdl).
                    string originalUrl = objMessage.Properties.Via.Query;
                    returnMessage = ServiceRequestHandler.HandleSoapRequest(objMessage, HttpUtility.UrlDecode(originalUrl.Substring(1, originalUrl.Length - 6), Encoding.UTF8), ProductEnum.QUERY);
                }
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Exception while processing WSDL request.", ex);
            }

            return returnMessage;
        }

        #region "Query Service methods"

        /// <summary>
        /// This method stores the script and its parameters in the database. 
        /// Returns the URL for accessing the DMA.
        /// </summary>
        /// <param name="publishParams">
        /// The publish Params.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string Publish(QueryPublishParameters publishParams)
        {
            // Validate Caller.
            if (ServerInterface.CallerIdentity == null)
            {
                // Rejects callers with no security context before any other work.
                throw new Exception(ServerResources.ServerResources.IDS_AnonymousCall);
            }

            string strServiceUrl = string.Empty;

            try
            {
                string strUserName = ServerInterface.CallerIdentity.Name;
                if (ServerInterface.CallerIdentity.IsAuthenticated)
                {
                    // Validation runs before the URL is built, because the URL uses ServiceName.
                    this.ValidatePublishParameters(publishParams);

                    ServerInterface.Logger.DebugFormat("{0}: publish is called by user {1}.", publishParams.ServiceName, strUserName);

                    // Get full the server url.
                    strServiceUrl = ServerInterface.GetServerUrl(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage) + "/?";

                    // Return the URL for script enabled web-service.
                    strServiceUrl = strServiceUrl + HttpUtility.UrlEncode(publishParams.ServiceName, Encoding.UTF8) + ".wsdl";

                    // Save script information.
                    PublishQuery objPublishManager = new PublishQuery();
                    // Publishing happens only after the URL is complete, since the URL is passed
                    // in and returned to the caller. "My Service" yields ".../?My+Service.wsdl",
                    // which Process decodes back to "My Service".
                    objPublishManager.Publish(publishParams, strServiceUrl);
                }
                else
                {
                    throw new Exception(string.Format(ServerResources.ServerResources.IDS_UnAuthenticatedUser, strUserName));
                }
            }
            catch (NHibernate.Exceptions.GenericADOException hex)
            {
                ServerInterface.Logger.Error("NHibernate exception occurred while publishing query service.", hex);
                // The caller receives the underlying ADO exception instead of the NHibernate
                // wrapper.
                throw hex.InnerException;
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Exception occurred while publishing query service", ex);
                // Rethrows with the original stack trace intact.
                throw;
            }

            ServerInterface.Logger.Debug(string.Format("{0}: service is created successfully with URL:- {1}", publishParams.ServiceName, strServiceUrl));
            return strServiceUrl;
        }

        /// <summary>
        /// This method queues a single query script for execution.
        /// Returns the GUID of the queued request.
        /// </summary>
        /// <param name="runParams">
        /// The run params.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string RunQuery(QueryRunnerParameters runParams)
        {
            ServerInterface.Logger.Debug("Request received.");

            // Step - 1: Convert from the old query parameters to the latest.
            ExecuteQueryParameters objExecuteQueryParameters = null;
            // A null runParams is passed on as null so the validation reports it.
            if (runParams != null)
            {
                objExecuteQueryParameters = new ExecuteQueryParameters();
                objExecuteQueryParameters.SapConnectionString = runParams.SapConnectionString;
                objExecuteQueryParameters.CallBackWebServiceUrl = runParams.CallBackWebServiceUrl;
                objExecuteQueryParameters.AuthorizationFields = runParams.AuthorizationFields;
                objExecuteQueryParameters.InputFiles = runParams.InputFiles;
                objExecuteQueryParameters.RunInfoXML = runParams.RunInfoXML;
                objExecuteQueryParameters.AllowUserToManageStringPadding = runParams.AllowUserToManageStringPadding;
                // The older single-script form maps onto a one-element QueryScripts array.
                // QueryScriptUrl becomes the script name, and the data source name is left empty.
                objExecuteQueryParameters.QueryScripts = new QueryScriptInfo[1];

                objExecuteQueryParameters.QueryScripts[0] = new QueryScriptInfo();
                objExecuteQueryParameters.QueryScripts[0].MaxRecordsToExtract = runParams.MaxRecordsToExtract;
                objExecuteQueryParameters.QueryScripts[0].QueryTimeOut = runParams.QueryTimeOut;
                objExecuteQueryParameters.QueryScripts[0].QueryScriptName = runParams.QueryScriptUrl;
                objExecuteQueryParameters.QueryScripts[0].QueryScript = runParams.QueryScript;
                objExecuteQueryParameters.QueryScripts[0].Datasource = runParams.DataFile;
                objExecuteQueryParameters.QueryScripts[0].DatasourceName = string.Empty;
            }

            return this.ExecuteScripts(objExecuteQueryParameters, new QueryAutoPostInfo());
        }

        /// <summary>
        /// Enhanced overload of RunQuery with common sets of parameters for multiple scripts.
        /// </summary>
        /// <param name="runParams">
        /// The run Params.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string ExecuteQuery(ExecuteQueryParameters runParams)
        {
            ServerInterface.Logger.Debug("Request received.");
            // No SAP or Windows credentials are attached to this request.
            return this.ExecuteScripts(runParams, new QueryAutoPostInfo());
        }

        /// <summary>
        /// The execute query with SAP creds.
        /// </summary>
        /// <param name="runParams">
        /// The run params.
        /// </param>
        /// <param name="sapParameters">
        /// The sap parameters.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string ExecuteQueryWithSAPCreds(ExecuteQueryParameters runParams, SAPParameters sapParameters)
        {
            ServerInterface.Logger.Debug("Request received.");
            // Only the SAP user name is required here; nothing else in SAPParameters is checked.
            if (sapParameters == null || string.IsNullOrEmpty(sapParameters.UserName))
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds);
            }

            QueryAutoPostInfo objAutoPostInfo = new QueryAutoPostInfo();
            objAutoPostInfo.SAPParameters = sapParameters;

            return this.ExecuteScripts(runParams, objAutoPostInfo);
        }

        /// <summary>
        /// The execute query with s s o.
        /// </summary>
        /// <param name="runParams">
        /// The run params.
        /// </param>
        /// <param name="ssoParameters">
        /// The s s o parameters.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string ExecuteQueryWithSSO(ExecuteQueryParameters runParams, SSOParameters ssoParameters)
        {
            ServerInterface.Logger.Debug("Request received.");
            if (ssoParameters == null || ssoParameters.SAPParameters == null)
            {
                throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds);
            }

            QueryAutoPostInfo objAutoPostInfo = new QueryAutoPostInfo();
            objAutoPostInfo.SAPParameters = ssoParameters.SAPParameters;

            // If X509SSO is not enabled, make sure we have windows username / passw.
            if (!ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO)
            {
                if (string.IsNullOrEmpty(ssoParameters.WindowsUserName) || string.IsNullOrEmpty(ssoParameters.WindowsPassword))
                {
                    throw new Exception(ServerResources.ServerResources.IDS_AutoPost_InvalidSsoParameters);
                }

                // Encrypt windows creds
                objAutoPostInfo.WindowsCreds = new WindowsCreds(ssoParameters.WindowsUserName, ssoParameters.WindowsPassword);
            }

            return this.ExecuteScripts(runParams, objAutoPostInfo);
        }

        /// <summary>
        /// The check data queried.
        /// </summary>
        /// <param name="guid">
        /// The guid.
        /// </param>
        /// <returns>
        /// The <see cref="QueryRunnerReturn"/>.
        /// </returns>
        public QueryRunnerReturn CheckDataQueried(string guid)
        {
            // Step-1: Validate caller identity.
            string strCaller = ServerInterface.ValidateAllowedIdentity();
            ServerInterface.Logger.DebugFormat("{0}: Checking whether query has been executed or not by user {1}.", guid, strCaller);
            try
            {
                // Step-3: Check for Data Posting Status.
                QueryAutoPostRequestHandler objQueryAutoPostRequestHandler = new QueryAutoPostRequestHandler();
                return objQueryAutoPostRequestHandler.CheckRequestStatus(guid);
            }
            catch (FaultException<ServerFault> fex)
            {
                ServerInterface.Logger.Error("FaultException occurred while checking Data Posted.", fex);
                // Fault exceptions pass through as they are. Any other exception is wrapped with
                // the generic error code and its stack trace as the detail.
                throw fex;
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Exception occurred while checking Data Posted.", ex);
                throw new FaultException<ServerFault>(
                    new ServerFault { ErrorCode = (int)ServerErrorCodeEnum.WIS_GenericErrorCode, DetailedError = ex.StackTrace }, 
                    ex.Message);
            }
        }
        #endregion

        #region "Helper Methods"

        /// <summary>
        /// This method queues the scripts for execution on the SAP server.
        /// </summary>
        /// <param name="objRunParameters">
        /// The obj Run Parameters.
        /// </param>
        /// <param name="objAutoPostInfo">
        /// The obj Auto Post Info.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string ExecuteScripts(ExecuteQueryParameters objRunParameters, QueryAutoPostInfo objAutoPostInfo)
        {
            // The GUID is created first so that every log line of this request carries it. It is
            // returned only if the request was enqueued.
            string strGuid = Guid.NewGuid().ToString();

            // step - 1: Validate the caller.
            try
            {
                string strCaller = ServerInterface.ValidateAllowedIdentity();
                ServerInterface.Logger.DebugFormat("{0}: Caller {1} successfully validated against the configured identities.", strGuid, strCaller);

                // step - 2: vasildatte the parameters.
                this.ValidateQueryRunParameters(objRunParameters);
                ServerInterface.Logger.Debug(strGuid + ": Autopost execution parameters were successfully validated.");

                // Both flags are set on every request from the current server configuration,
                // overwriting whatever the calling overload put there.
                objAutoPostInfo.IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO;
                objAutoPostInfo.CreateWFMTrace = ServerInterface.ServerConfiguration.ExecutionSettings.QueryWFMTrace;

                // step - 4: create entry for the autopost request.
                ServerInterface.Logger.Debug(strGuid + ": Create row in AutoPostData table.");
                QueryAutoPostRequestHandler objQueryAutoPostRequestHandler = new QueryAutoPostRequestHandler();
                objQueryAutoPostRequestHandler.EnqueueRequest(objRunParameters, objAutoPostInfo, strGuid);
            }
            catch (NHibernate.Exceptions.GenericADOException hex)
            {
                // The caller receives the underlying ADO exception instead of the NHibernate
                // wrapper.
                ServerInterface.Logger.Error("NHibernate exception occurred in Query autopost request.", hex);
                throw hex.InnerException;
            }
            catch (Exception ex)
            {
                // Log the exception.
                ServerInterface.Logger.Error("Exception occurred in Query autopost request.", ex);
                throw ex;
            }

            return strGuid;
        }

        /// <summary>
        /// The validate query run parameters.
        /// </summary>
        /// <param name="runParams">
        /// The run params.
        /// </param>
        /// <exception cref="Exception">
        /// Parameters are not valid.
        /// </exception>
        private void ValidateQueryRunParameters(ExecuteQueryParameters runParams)
        {
            // Errors are collected and thrown together in one exception, so the caller sees every
            // problem at once.
            StringBuilder sbErrors = new StringBuilder();
            if (runParams == null)
            {
                sbErrors.AppendLine("- Define Query run parameters.");
            }
            else
            {
                // Step 1: Define QueryRunner work instance information.
                for (int i = 0; i < runParams.QueryScripts.Length; i++)
                {
                    // The loop stops at the first malformed entry, so later entries are not
                    // checked.
                    if (runParams.QueryScripts[i] == null || string.IsNullOrEmpty(runParams.QueryScripts[i].QueryScriptName) || runParams.QueryScripts[i].QueryScript == null)
                    {
                        sbErrors.AppendLine("- Provide valid parameters in QueryScripts structure.");
                        break;
                    }

                    // Zero is accepted; only negative values are rejected.
                    if (runParams.QueryScripts[i].MaxRecordsToExtract < 0)
                    {
                        sbErrors.AppendLine("- Define valid number for MaxRecordsToExtract field.");
                    }

                    if (runParams.QueryScripts[i].QueryScript == null)
                    {
                        sbErrors.AppendLine("- Valid QUERY script is required to run query.");
                    }

                    if (runParams.QueryScripts[i].QueryTimeOut < 0)
                    {
                        sbErrors.AppendLine("- Define valid timeout value for the QueryTimeout.");
                    }

                    // A null DatasourceName is normalized to an empty string on the caller's
                    // object.
                    if (string.IsNullOrEmpty(runParams.QueryScripts[i].DatasourceName))
                    {
                        runParams.QueryScripts[i].DatasourceName = string.Empty;
                    }
                } // end of QueryScripts for

                // A null callback URL becomes an empty string, so later code never sees null.
                if (string.IsNullOrEmpty(runParams.CallBackWebServiceUrl))
                {
                    runParams.CallBackWebServiceUrl = string.Empty;
                }
            }

            if (sbErrors.Length > 0)
            {
                throw new Exception("Invalid execution parameters: " + System.Environment.NewLine + sbErrors.ToString());
            }
        }

        /// <summary>
        /// The validate publish parameters.
        /// </summary>
        /// <param name="publishParams">
        /// The publish params.
        /// </param>
        /// <exception cref="Exception">
        /// Publish parameters are not valid.
        /// </exception>
        private void ValidatePublishParameters(QueryPublishParameters publishParams)
        {
            StringBuilder sbErrors = new StringBuilder();
            if (publishParams == null)
            {
                // Thrown at once because every check below dereferences publishParams.
                throw new Exception(ServerResources.ServerResources.IDS_NullPublishParameter);
            }

            // Check for Service name.
            if (string.IsNullOrEmpty(publishParams.ServiceName))
            {
                sbErrors.AppendLine(ServerResources.ServerResources.IDS_EmptyServiceName);
            }

            // Check query script information
            if (publishParams.QueryStream == null)
            {
                sbErrors.AppendLine(ServerResources.ServerResources.IDS_NullScriptStream);
            }

            // Check for critical configuration information required for manager to run.
            if (string.IsNullOrEmpty(publishParams.CentralSiteUrl))
            {
                sbErrors.AppendLine(ServerResources.ServerResources.IDS_InvalidCentralUrl);
            }

            // Check for SAP system name and client.
            if (string.IsNullOrEmpty(publishParams.SapSystem) || string.IsNullOrEmpty(publishParams.SapClient))
            {
                sbErrors.AppendLine(ServerResources.ServerResources.IDS_BlankSapParams);
            }

            // Check for Script Url and version required for uniquely identifying a script.
            if (string.IsNullOrEmpty(publishParams.QueryScriptUrl) || string.IsNullOrEmpty(publishParams.QueryScriptVersion))
            {
                // Script URL and version are required only when SystemUsageLevel is empty.
                if (string.IsNullOrEmpty(publishParams.SystemUsageLevel))
                {
                    sbErrors.AppendLine(ServerResources.ServerResources.IDS_BlankScriptParams);
                }
            }

            // Check Response caching setting for valid timeout value in case of true.
            if (!publishParams.EnableCache)
            {
                publishParams.CacheTimeout = 0;
            }
            else if (publishParams.CacheTimeout < 60)
            {
                sbErrors.AppendLine(ServerResources.ServerResources.IDS_InvalidCacheTimeout);
            }

            // All collected messages are formatted into the one exception.
            if (sbErrors.Length > 0)
            {
                throw new Exception(string.Format(ServerResources.ServerResources.IDS_InvalidPublishParams, sbErrors.ToString()));
            }
        }
        #endregion
    }
}
