/*
 * Runs SOAP requests against a published query service. Call and Run go through ExecuteRequest,
 * which sends the parameters to a worker over a synchronous RPC queue and turns the reply into
 * response XML in HandleReply. HandleReply also caches the result and saves ROI log rows.
 * CallAsync and RunAsync reply at once with the session id, store a pending response and some
 * context data, publish the request to the same queue and write a history row.
 * HandleAsyncServiceResponse later rebuilds the request state from that context, stores the final
 * or error XML and marks both rows completed. The methods share soapRequestToBL, serviceEntity,
 * ExecutionParameters and tns; ExecutionParameters must be set before HandleRequest runs.
 */
namespace BrineRio.BusinessLogic
{
    using System;
    using System.Data.SqlTypes;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Linq;

    using BrineRio.BusinessLogic.Common;
    using BrineRio.Common;
    using BrineRio.DataAccess.DataInterface;
    using BrineRio.DataAccess.Repositories;
    using BrineRio.QueueManagement;
    using BrineRio.ServerResources;
    using BrineRio.TalberenCentralService;

    /// <summary>
    /// Request handler class for query service request
    /// </summary>
    internal class QueryServiceRequestHandler : ServiceRequestHandler
    {
        /// <summary>
        /// XML namespace for every response element built here; HandleAsyncServiceResponse replaces
        /// it with the value saved in the context data.
        /// </summary>
        XNamespace tns = @"http://talberen.com/server/";

        /// <summary>
        /// Gets or sets the ExecutionParameters
        /// </summary>
        internal QWsExecutionParameters ExecutionParameters
        {
            get;
            set;
        }

        /// <summary>
        /// Handles the request
        /// </summary>
        internal override XmlServicesResponse HandleRequest()
        {
            XmlServicesResponse response = new XmlServicesResponse();
            // Any other service method gets back an empty XmlServicesResponse without running
            // anything.
            if (this.soapRequestToBL.ServiceMethod == ServiceMethod.Call || this.soapRequestToBL.ServiceMethod == ServiceMethod.Run)
            {
                ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": Executing a synchronous Query service request.");
                // A synchronous result is returned as is; exceptions from ExecuteRequest reach the
                // caller.
                response = this.ExecuteRequest(false);
            }
            else if (this.soapRequestToBL.ServiceMethod == ServiceMethod.CallAsync || this.soapRequestToBL.ServiceMethod == ServiceMethod.RunAsync)
            {
                ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": Executing an asynchronous Query service request.");
                // The caller's immediate reply holds only the request id as SessionId under the
                // response element.
                XDocument responseSessionXml = new XDocument(new XElement(this.tns + this.soapRequestToBL.ResponseElement, new XElement(this.tns + "SessionId", this.soapRequestToBL.RequestId)));
                response.XmlDatasource = responseSessionXml.ToString();

                // For async methods this builds a GetRequestStatusResponse with status
                // "RequestPending" and an empty ErrorMessage, stored until the reply arrives.
                XDocument responsedoc = this.CreateResponseRoot(this.soapRequestToBL.ResponseElement, this.soapRequestToBL.ServiceMethod);
                // The context records everything HandleAsyncServiceResponse needs to rebuild
                // soapRequestToBL and the namespace. With integrated logon, the user saved is the
                // Windows user with domain.
                XElement contextData = new XElement(
                        "contextData",
                        new XElement("responseElement", this.soapRequestToBL.ResponseElement),
                        new XElement("serviceMethod", this.soapRequestToBL.ServiceMethod),
                        new XElement("namespace", this.tns),
                        new XElement("queryScriptName", this.serviceEntity.ScriptUrl),
                        new XElement("userName", ServerInterface.ServerConfiguration.IntegratedLogon.Value ? this.ExecutionParameters.WindowsCreds.UserNameWithDomain : this.soapRequestToBL.UserName));

                ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": Created response for asynchronous request.");
                AsyncRequestDataDao asyncReqDao = new AsyncRequestDataDao();
                AsyncRequestData requestData = new AsyncRequestData()
                {
                    SessionId = this.soapRequestToBL.RequestId,
                    ProductType = (int)ProductEnum.QUERY,
                    Status = "pending",
                    ResponseData = responsedoc.ToString(),
                    ContextData = contextData.ToString()
                };

                // Saving before publishing means the row already exists when the reply handler
                // looks it up by session id.
                asyncReqDao.Save(requestData);
                ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": Created entry in AsyncRequestData table.");

                // The returned response is ignored; the caller gets the session-id reply built
                // above.
                this.ExecuteRequest(true);

                AsyncRequestHistoryDao asyncHistDao = new AsyncRequestHistoryDao();
                // FinishTime starts at SqlDateTime.MinValue, the smallest value a SQL datetime
                // holds, and is set to the real finish time in HandleAsyncServiceResponse.
                asyncHistDao.SaveOrUpdate(new AsyncRequestHistory()
                {
                    SessionId = this.soapRequestToBL.RequestId,
                    StartTime = DateTime.Now,
                    FinishTime = SqlDateTime.MinValue.Value,
                    ProductType = (int)ProductEnum.QUERY,
                    Status = AsyncHistoryStatus.RequestPending.ToString(),
                    ExecutionError = string.Empty
                });

                ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": Created entry in AsyncRequestHistory table.");
            }

            return response;
        }

        /// <summary>
        /// Completes an async request when the worker's reply arrives, on an instance that did not
        /// handle the original request.
        /// </summary>
        internal void HandleAsyncServiceResponse(WsExecutionResponse response, string responseId)
        {
            // Any failure, such as a missing row or unreadable context XML, is only logged, and
            // both rows stay pending.
            try
            {
                ServerInterface.Logger.Debug(responseId + ": Response received for async request.");
                XDocument responsedoc = null;
                string error = response.ErrorMessage;
                AsyncRequestDataDao asyncReqDao = new AsyncRequestDataDao();
                AsyncRequestData asyncReqData = asyncReqDao.GetBySessionId(responseId);
                XElement contextData = XElement.Parse(asyncReqData.ContextData);

                // soapRequestToBL is rebuilt because HandleReply and CreateOutputWsdl read the
                // response element, method and user from it.
                this.soapRequestToBL = new SoapRequestToBL()
                {
                    ServiceMethod = (ServiceMethod)Enum.Parse(typeof(ServiceMethod), contextData.Element("serviceMethod").Value),
                    ResponseElement = contextData.Element("responseElement").Value,
                    RequestId = responseId,
                    ServiceType = ProductEnum.QUERY,
                    UserName = contextData.Element("userName").Value
                };

                string scriptName = contextData.Element("queryScriptName").Value;
                this.tns = contextData.Element("namespace").Value;
                if (string.IsNullOrEmpty(error))
                {
                    try
                    {
                        // An empty cache key is passed for async replies.
                        XmlServicesResponse servicesResponse = this.HandleReply(response, string.Empty, scriptName);
                        responsedoc = XDocument.Parse(servicesResponse.XmlDatasource);
                        // Because the method is async, CreateResponseRoot gave the document a
                        // GetRequestStatusResponse root, and its status is switched to completed.
                        responsedoc.Root.Element(this.tns + "GetRequestStatusResult").Value = "RequestCompleted";
                    }
                    catch (Exception ex)
                    {
                        // A failure while building the reply is turned into error text so the
                        // error branch below still stores a response.
                        error = "Error while handling async response: " + ex.Message;
                    }
                }

                if (!string.IsNullOrEmpty(error))
                {
                    // The error document has no output data and an empty log field, only the error
                    // status and message.
                    responsedoc = XDocument.Parse(this.CreateOutputWsdl(null, this.soapRequestToBL.ResponseElement, string.Empty, this.soapRequestToBL.ServiceMethod));
                    responsedoc.Root.Element(this.tns + "GetRequestStatusResult").Value = "RequestCompletedWithError";
                    responsedoc.Root.Element(this.tns + "ErrorMessage").Value = error;
                }

                asyncReqData.ResponseData = responsedoc.ToString();
                // The row is marked "completed" whether the run succeeded or failed; the
                // difference is only in ResponseData.
                asyncReqData.Status = "completed";
                asyncReqDao.SaveOrUpdate(asyncReqData);
                ServerInterface.Logger.Debug(responseId + ": Response for async request is saved in database.");

                AsyncRequestHistoryDao asyncHistDao = new AsyncRequestHistoryDao();
                AsyncRequestHistory asyncHistEntry = asyncHistDao.GetBySessionId(responseId);
                asyncHistEntry.FinishTime = DateTime.Now;
                // History also says RequestCompleted in both cases; ExecutionError holds the error
                // text, or whatever ErrorMessage the reply carried.
                asyncHistEntry.Status = AsyncHistoryStatus.RequestCompleted.ToString();
                asyncHistEntry.ExecutionError = error;
                asyncHistDao.SaveOrUpdate(asyncHistEntry);
                ServerInterface.Logger.Debug(responseId + ": AsyncHistory table is updated.");
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(responseId + ": Error in handling async response.", ex);
            }
        }

        /// <summary>
        /// On a cache hit it returns the cached XML after a license check. Otherwise it collects
        /// SAP credentials, fills ExecutionParameters, and either publishes the request (async) or
        /// waits for the worker's reply (sync).
        /// </summary>
        XmlServicesResponse ExecuteRequest(bool pblnAsyncRequest)
        {
            // The check avoids building the formatted message when debug logging is off.
            if (ServerInterface.Logger.IsDebugEnabled)
            {
                ServerInterface.Logger.Debug(string.Format("{0}: Run method is called for service '{1}' and for user '{2}'.", this.soapRequestToBL.RequestId, this.soapRequestToBL.ServiceName, this.soapRequestToBL.UserName));
            }

            XmlServicesResponse externalResponse = new XmlServicesResponse();
            try
            {
                bool integratedLogon = ServerInterface.ServerConfiguration.IntegratedLogon.Value;
                // With integrated logon, the Windows user with domain replaces the SOAP user name.
                // This later name is used in the cache key, the license check and the ROI log.
                this.soapRequestToBL.UserName = integratedLogon ? this.ExecutionParameters.WindowsCreds.UserNameWithDomain : this.soapRequestToBL.UserName;
                // A SAP user fixed on the service takes precedence over the caller.
                string sapUser = string.IsNullOrEmpty(this.serviceEntity.SapUser) ? this.soapRequestToBL.UserName : this.serviceEntity.SapUser;

                // Example: service "Sales", SAP user "JDoe" and 100 records give "sales|jdoe|100|"
                // followed by the 64-hex-digit SHA-256 of the request document. Only the first
                // part is lower-cased.
                string cacheKey = this.soapRequestToBL.ServiceName + "|" + sapUser + "|" + this.ExecutionParameters.NumberOfRecordsToFetch;
                cacheKey = cacheKey.ToLowerInvariant() + "|" + this.GetHashCode(this.soapRequestToBL.RequestDocument.ToString());

                // The cache is skipped for count-only requests and needs both the server-wide and
                // the per-service setting enabled.
                if (!this.ExecutionParameters.GetRecordsCountOnly && ServerInterface.ServerConfiguration.ServerCacheConfiguration.CacheEnabled && this.serviceEntity.EnableCache)
                {
                    string cache = ServerInterface.ServerCache.GetCache<string>(cacheKey);
                    if (!string.IsNullOrEmpty(cache))
                    {
                        bool validCentralUser = false;
                        // Even a cache hit needs a successful license check for the user at the
                        // service's central site; the using block disposes the proxy.
                        using (WSServerRunner svc = new WSServerRunner())
                        {
                            svc.Url = this.serviceEntity.CentralUrl + "/_vti_bin/Talberen.ralneDor/WSServerRunner.asmx";
                            // The license check runs with the process's default network
                            // credentials, not the caller's.
                            svc.Credentials = CredentialCache.DefaultNetworkCredentials;
                            validCentralUser = svc.CheckValidLicense(this.serviceEntity.CentralUrl, this.soapRequestToBL.UserName);
                        }

                        if (validCentralUser)
                        {
                            externalResponse.XmlDatasource = cache;
                            return externalResponse;
                        }
                        else
                        {
                            // An unlicensed user gets an exception, which the catch below logs and
                            // rethrows.
                            throw new Exception(string.Format(ServerResources.IDS_InvalidCentralUser, this.soapRequestToBL.UserName));
                        }
                    }
                }

                CentralConnector cCon = new CentralConnector();
                SapLogonProperties logonProperties = null;
                QueryUserInfo quserInfo = null;
                // CentralConnector returns the SAP credentials and also fills logonProperties and
                // quserInfo through the ref arguments.
                this.ExecutionParameters.SapCredentials = cCon.GetSapCredentialsForQuery(this.serviceEntity, this.soapRequestToBL, this.ExecutionParameters, ref logonProperties, ref quserInfo, integratedLogon);
                this.ExecutionParameters.RequestDocument = this.soapRequestToBL.RequestDocument.ToString();
                this.ExecutionParameters.SapLogonProperties = logonProperties;
                this.ExecutionParameters.QueryUserInfo = quserInfo;
                this.ExecutionParameters.IsSSOLogon = integratedLogon;
                this.ExecutionParameters.ScriptBlob = this.serviceEntity.ScriptBlob;
                this.ExecutionParameters.IsAsyncRequest = pblnAsyncRequest;
                this.ExecutionParameters.ServiceName = this.serviceEntity.ServiceName;
                this.ExecutionParameters.IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO;
                this.ExecutionParameters.CreateWFMTrace = ServerInterface.ServerConfiguration.ExecutionSettings.QueryWFMTrace;

                // Async requests are published to the durable queue without waiting, so
                // externalResponse stays empty.
                if (pblnAsyncRequest)
                {
                    IPublisher reqPublisher = QueueManager.Instance.GetPublisher(new QueueInfo() { QueueName = "ws.qywss.rqq", IsRPCDurableQueue = true });
                    reqPublisher.PublishRequest(this.soapRequestToBL.RequestId, this.ExecutionParameters);
                    ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": AsyncRequest is published to the queue.");
                }
                else
                {
                    ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": Sending query Service request to worker using RPC client.");

                    // A sync request waits on the same queue for at most the configured
                    // synchronous request timeout.
                    IRpcHandler reqHandler = QueueManager.Instance.GetRpcHandler(new QueueInfo() { QueueName = "ws.qywss.rqq", IsRPCDurableQueue = true, Timeout = ServerInterface.ServerConfiguration.ServerQueueConfiguration.SyncRequestTimeout });
                    WsExecutionResponse queryServiceExecuteResponse = reqHandler.Call<WsExecutionResponse>(this.soapRequestToBL.RequestId, this.ExecutionParameters);
                    // The cache key is passed on so that HandleReply can store this result.
                    externalResponse = this.HandleReply(queryServiceExecuteResponse, cacheKey, this.serviceEntity.ScriptUrl);
                }
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(this.soapRequestToBL.RequestId + ": Exception while executing query.", ex);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }

            ServerInterface.Logger.Debug(this.soapRequestToBL.RequestId + ": service execution is completed successfully.");

            return externalResponse;
        }

        /// <summary>
        /// Only builds the ROI record from one run-log entry; HandleReply saves it. The SAP client
        /// and execution time are stored as text.
        /// </summary>
        private QueryRoiData WriteLog(RunLogInfoStruct pobjRunLogInfo, string pstrQueryFile, string pstrTalberenUser)
        {
            QueryRoiData objRunLogInfo = new QueryRoiData();

            objRunLogInfo.QueryFileName = pstrQueryFile;
            objRunLogInfo.DateTimeOfRun = pobjRunLogInfo.DateTimeOfRun;
            objRunLogInfo.SAPSystem = pobjRunLogInfo.SAPSystem;
            objRunLogInfo.SAPClient = pobjRunLogInfo.Client.ToString();
            objRunLogInfo.SAPUser = pobjRunLogInfo.UserName;
            objRunLogInfo.NumberOfRecords = pobjRunLogInfo.NumberOfRecords;
            objRunLogInfo.TalberenUserName = pstrTalberenUser;
            objRunLogInfo.TimeToExecute = pobjRunLogInfo.TimeToExecute.ToString();
            objRunLogInfo.OutputFileName = pobjRunLogInfo.OutputFileName;
            objRunLogInfo.ReasonForRun = pobjRunLogInfo.ReasonForRun;
            objRunLogInfo.OutputFields = pobjRunLogInfo.OutputFields;
            objRunLogInfo.SelectionFields = pobjRunLogInfo.SelectionFields;
            objRunLogInfo.TablesUsed = pobjRunLogInfo.TablesUsed;

            return objRunLogInfo;
        }

        /// <summary>
        /// For async methods the given element name is ignored and the root becomes
        /// GetRequestStatusResponse with a pending status and an empty ErrorMessage. Otherwise the
        /// root is just the given element with no children.
        /// </summary>
        private XDocument CreateResponseRoot(string responseElement, ServiceMethod methodName)
        {
            XElement[] responseBodyElements = null;
            if (methodName == ServiceMethod.CallAsync || methodName == ServiceMethod.RunAsync)
            {
                responseElement = "GetRequestStatusResponse";
                responseBodyElements = new XElement[] { new XElement(this.tns + "GetRequestStatusResult", "RequestPending"), new XElement(this.tns + "ErrorMessage") };
            }

            XDocument responsedoc = new XDocument(new XElement(this.tns + responseElement, responseBodyElements));
            return responsedoc;
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as 64 lower-case hex digits; each byte is written
        /// with two digits, so 10 becomes "0a".
        /// </summary>
        private string GetHashCode(string pstrParameters)
        {
            StringBuilder Sb = new StringBuilder();
            SHA256 hashObj = SHA256.Create();

            //Computes the hash value of the specified byte array
            byte[] bArrHash = hashObj.ComputeHash(UTF8Encoding.UTF8.GetBytes(pstrParameters));

            for (int i = 0; i < bArrHash.Length; i++)
            {
                Sb.Append(bArrHash[i].ToString("x2"));
            }

            return Sb.ToString();
        }

        /// <summary>
        /// Each ResultData element under the input's root becomes an OutputData element, with its
        /// children copied by local name into tns. For example, ResultData with A=1 and B=2 gives
        /// OutputData with A=1 and B=2. Each child keeps only its text, so attributes and nested
        /// structure are lost.
        /// </summary>
        private string CreateOutputWsdl(string psbResultXml, string responseElement, string pstrRunLog, ServiceMethod methodName)
        {
            XDocument documentroot = null;
            XElement Datasource = new XElement("OutData");
            try
            {
                if (!string.IsNullOrEmpty(psbResultXml))
                {
                    documentroot = XDocument.Parse(psbResultXml.ToString());
                    XElement data = null;
                    foreach (XElement ele in documentroot.Root.Elements("ResultData"))
                    {
                        data = new XElement(this.tns + "OutputData");
                        Datasource.Add(data);
                        foreach (XElement childele in ele.Elements())
                        {
                            data.Add(new XElement(this.tns + childele.Name.LocalName, childele.Value));
                        }
                    }
                }

                // documentroot is replaced by the response root; with null or empty input,
                // RunResult holds only the LogField.
                documentroot = this.CreateResponseRoot(responseElement, methodName);
                documentroot.Root.Add(new XElement(tns + "RunResult", new XElement(tns + "LogField", pstrRunLog), Datasource.Elements()));
            }
            finally
            {
                Datasource = null;
            }

            return documentroot.ToString();
        }

        /// <summary>
        /// Throws the worker's error message when there is one; otherwise it builds the response
        /// XML, then caches it and saves ROI rows.
        /// </summary>
        XmlServicesResponse HandleReply(WsExecutionResponse pexecuteResponse, string strCacheKey, string pscriptName)
        {
            XmlServicesResponse externalResponse = null;
            if (!string.IsNullOrEmpty(pexecuteResponse.ErrorMessage))
            {
                throw new Exception(pexecuteResponse.ErrorMessage);
            }
            else
            {
                externalResponse = new XmlServicesResponse();
                // A record count of 0 or more becomes the log text, for example 42 gives "42".
                // When the count is -1, the worker's log message is used instead.
                string log = pexecuteResponse.FetchedRecordCount > -1 ? pexecuteResponse.FetchedRecordCount.ToString() : pexecuteResponse.LogMessage;
                externalResponse.XmlDatasource = this.CreateOutputWsdl(pexecuteResponse.XmlDatasource, this.soapRequestToBL.ResponseElement, log, this.soapRequestToBL.ServiceMethod);
                QueryRoiDataDao queryRoiDataDao;
                int i;
                try
                {
                    // Only full results, marked by a count of -1, are cached, and only when both
                    // cache settings are on, for the service's own timeout.
                    if (pexecuteResponse.FetchedRecordCount == -1 && ServerInterface.ServerConfiguration.ServerCacheConfiguration.CacheEnabled && this.serviceEntity.EnableCache)
                    {
                        ServerInterface.ServerCache.PushCache(strCacheKey, externalResponse.XmlDatasource, this.serviceEntity.CacheTimeout);
                    }

                    if (pexecuteResponse.LogInfoForQuery != null)
                    {
                        queryRoiDataDao = new QueryRoiDataDao();
                        for (i = 0; i < pexecuteResponse.LogInfoForQuery.Count; i++)
                        {
                            // Each run-log entry is saved as a separate ROI row with the script
                            // name and current user.
                            queryRoiDataDao.SaveOrUpdate(this.WriteLog(pexecuteResponse.LogInfoForQuery[i], pscriptName, this.soapRequestToBL.UserName));
                        }
                    }

                    // Set inside the try, so a cache or ROI failure leaves the elapsed time unset
                    // while the response is still returned.
                    externalResponse.EngineElapsedTime = pexecuteResponse.EngineElapsedTime;
                }
                catch (Exception ex)
                {
                    // We don't want to break processing here: So just logging
                    ServerInterface.Logger.Error(this.soapRequestToBL.RequestId + ": Exception while writing query ROI data into database.", ex);
                }
            }

            return externalResponse;
        }
    }
}
