/*
 * Executes requests for published transaction services by sending ExecutionParameters to a worker
 * queue and turning the worker's XML output into a SOAP-style response. Synchronous calls wait for
 * the reply over RPC and convert it at once. Asynchronous calls return only a SessionId and store
 * a pending placeholder response plus context data in AsyncRequestData. They then publish to a
 * durable queue and write an AsyncRequestHistory row. HandleAsyncServiceResponse later rebuilds
 * the request state from that context, converts the reply the same way and marks both rows
 * finished. The tns field is shared state that every element name depends on, so each entry point
 * must set it before calling the XML helpers, which also read the inherited soapRequestToBL and
 * serviceEntity.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using BrineRio.BusinessLogic.Common;
using BrineRio.Common;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;
namespace BrineRio.BusinessLogic
{
    /// <summary>
    /// This handles the service requests which target for Transaction engine.
    /// </summary>
    internal class TxServiceRequestHandler : ServiceRequestHandler
    {
        /// <summary>
        /// The initial namespace is replaced in both entry points before any XML is built.
        /// </summary>
        XNamespace tns = "http://talberen.com/server/";

        /// <summary>
        /// Set by the caller before HandleRequest. ExecuteRequest fills in the remaining fields and
        /// sends the whole object to the worker.
        /// </summary>
        internal TxWsExecutionParameters ExecutionParameters { get; set; }

        /// <summary>
        /// Handles the service request.
        /// </summary>        
        /// <returns>Object containing service execution result.</returns>
        internal override XmlServicesResponse HandleRequest()
        {            
            XmlServicesResponse responseText = new XmlServicesResponse();
            
            // This must come first, because every element name built below and in the helpers is
            // qualified with tns.
            tns = ExecutionParameters.TargetNamespace;

            // The credential variants take the same path; credentials are resolved inside
            // ExecuteRequest.
            if (soapRequestToBL.ServiceMethod == ServiceMethod.SynchronousRequest || soapRequestToBL.ServiceMethod == ServiceMethod.SynchronousRequestWithCreds)
            {
                ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Executing a synchronous Transaction service request.");
                responseText = ExecuteRequest(false);                
            }
            else if (soapRequestToBL.ServiceMethod == ServiceMethod.AsynchronousRequest || soapRequestToBL.ServiceMethod == ServiceMethod.AsynchronousRequestWithCreds)
            {
                ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Executing an asynchronous Transaction service request.");
                
                // The immediate answer holds only SessionId, which equals the request id, inside
                // the expected response element.
                XElement objSessionId = new XElement(tns + soapRequestToBL.ResponseElement, new XElement(tns + "SessionId", soapRequestToBL.RequestId));
                responseText.XmlDatasource = objSessionId.ToString();

                // For async methods CreateResponseRoot produces a GetRequestStatusResponse holding
                // RequestPending and an empty ErrorMessage, stored as the placeholder result.
                var objResponseRoot = CreateResponseRoot(soapRequestToBL.ResponseElement, soapRequestToBL.ServiceMethod);
                // The context holds what HandleAsyncServiceResponse needs to rebuild the response
                // later, when the original request object is no longer available.
                XElement objContextData = new XElement("contextData",
                                            new XElement("responseElement", soapRequestToBL.ResponseElement),
                                            new XElement("serviceMethod", soapRequestToBL.ServiceMethod),
                                            new XElement("namespace", tns));
                                                                
                ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Created response for asynchronous request.");

                AsyncRequestDataDao objAsyncRequestDao = new AsyncRequestDataDao();
                // The row is saved before publishing so that a reply can find it by session id.
                objAsyncRequestDao.Save(new AsyncRequestData {
                                    SessionId = soapRequestToBL.RequestId, 
                                    ProductType = (int)ProductEnum.TRANSACTION,
                                    Status = "pending",                                     
                                    ResponseData= objResponseRoot.ToString(),
                                    ContextData = objContextData.ToString()});

                ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Created entry in AsyncRequestData table.");
                
                // call the RUN method.
                this.ExecuteRequest(true);

                AsyncRequestHistoryDao objAsyncRequestHistoryDao = new AsyncRequestHistoryDao();
                // FinishTime uses SqlDateTime.MinValue because DateTime.MinValue is outside the
                // SQL Server datetime range; the real time is written when the reply is handled.
                objAsyncRequestHistoryDao.SaveOrUpdate(new AsyncRequestHistory
                {
                    SessionId = soapRequestToBL.RequestId,
                    StartTime = DateTime.Now,
                    FinishTime = SqlDateTime.MinValue.Value,
                    ProductType = (int)ProductEnum.TRANSACTION,
                    Status = AsyncHistoryStatus.RequestPending.ToString(),
                    ExecutionError = string.Empty
                });

                ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Created entry in AsyncRequestHistory table.");
            }
            // For async calls this holds only the SessionId document; for any other ServiceMethod
            // it is an empty response object.
            return responseText;
        }

        /// <summary>
        /// Receives async service response from the FM/Director/WS worker host and updates AsyncRequestData table.
        /// </summary>
        /// <param name="pobjResponse">The service execution response object.</param>
        /// <param name="pstrResponseId">The session id or the response id for the service request.</param>
        internal void HandleAsyncServiceResponse(WsExecutionResponse pobjResponse, string pstrResponseId)
        {
            // Every failure, such as a missing row or malformed context, is caught and logged
            // below and never propagates to the caller.
            try
            {
                ServerInterface.Logger.Debug(pstrResponseId + ": Response received for async request.");

                XDocument objResponseDoc = null;
                AsyncRequestDataDao objAsyncRequestDao = new AsyncRequestDataDao();
                AsyncRequestData objAsyncRequestData = objAsyncRequestDao.GetBySessionId(pstrResponseId);

                // The context is the XML saved by HandleRequest and supplies the service method,
                // response element and namespace.
                XElement objContextData = XElement.Parse(objAsyncRequestData.ContextData);

                // This handler instance did not serve the original request, so the fields
                // HandleReply and CreateResponse read are restored here.
                soapRequestToBL = new SoapRequestToBL
                {
                    ServiceMethod = (ServiceMethod)Enum.Parse(typeof(ServiceMethod), objContextData.Element("serviceMethod").Value),
                    ResponseElement = objContextData.Element("responseElement").Value,
                    RequestId = pstrResponseId,
                    ServiceType = ProductEnum.TRANSACTION
                };

                // The string converts implicitly to an XNamespace, restoring the namespace the
                // request used.
                tns = objContextData.Element("namespace").Value;
                string pstrError = pobjResponse.ErrorMessage;
                // A worker error and a failure while converting the reply both end in the error
                // document built below.
                if (string.IsNullOrEmpty(pstrError))
                {
                    try
                    {
                        // HandleReply builds the document through CreateResponse with the async
                        // method, so its root already holds GetRequestStatusResult set to
                        // RequestPending, which the next lines replace.
                        XmlServicesResponse objXmlResponse = this.HandleReply(pobjResponse);

                        // create response xml which needs to be saved in AsyncRequestData table
                        objResponseDoc = XDocument.Parse(objXmlResponse.XmlDatasource);
                        objResponseDoc.Root.Element(tns + "GetRequestStatusResult").Value = "RequestCompleted";
                    }
                    catch (Exception ex)
                    {
                        // The conversion exception becomes the stored error message instead of
                        // escaping.
                        pstrError = "Error while handling async response: " + ex.Message;
                    }
                }
                if (!string.IsNullOrEmpty(pstrError))
                {
                    // An empty payload makes CreateResponseXml return null, so the error document
                    // carries only the status and ErrorMessage, without RunResult.
                    objResponseDoc = CreateResponse(string.Empty, soapRequestToBL.ResponseElement, soapRequestToBL.ServiceMethod);
                    objResponseDoc.Root.Element(tns + "GetRequestStatusResult").Value = "RequestCompletedWithError";
                    objResponseDoc.Root.Element(tns + "ErrorMessage").Value = pstrError;
                }

                // Save the response xml to "AsyncRequestData" table and update the status.
                objAsyncRequestData.ResponseData = objResponseDoc.ToString();
                // The row is marked completed on both success and error; the outcome is told apart
                // by GetRequestStatusResult inside ResponseData.
                objAsyncRequestData.Status = "completed";
                objAsyncRequestDao.SaveOrUpdate(objAsyncRequestData);

                ServerInterface.Logger.Debug(pstrResponseId + ": Response for async request is saved in database.");

                // update the status in AsyncRequestHistory table
                AsyncRequestHistoryDao objAsyncRequestHistory = new AsyncRequestHistoryDao();
                AsyncRequestHistory objAsyncHistory = objAsyncRequestHistory.GetBySessionId(pstrResponseId);
                objAsyncHistory.FinishTime = DateTime.Now;
                objAsyncHistory.Status = AsyncHistoryStatus.RequestCompleted.ToString();
                // History receives only the worker's error text, and its status is
                // RequestCompleted in both cases.
                objAsyncHistory.ExecutionError = pobjResponse.ErrorMessage;
                objAsyncRequestHistory.SaveOrUpdate(objAsyncHistory);
                ServerInterface.Logger.Debug(pstrResponseId + ": AsyncHistory table is updated.");
                
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(pstrResponseId + ": Error in handling async response.", ex);
            }
        }

        /// <summary>
        /// Executes a service request which is targeted to Transaction agaent.
        /// </summary>
        /// <param name="pblnAsyncRequest">The async request.</param>
        /// <returns>Object containing service execution response.</returns>
        private XmlServicesResponse ExecuteRequest(bool pblnAsyncRequest)
        {
            // This stays null on the async path, where no reply is awaited.
            XmlServicesResponse objResponse = null;
            
            ServerInterface.Logger.Debug(string.Format("{0}: Run method is called for service '{1}' and user '{2}'.", soapRequestToBL.RequestId, soapRequestToBL.ServiceName, soapRequestToBL.UserName));
            // Read IntegratedLogon value from Server configuration
            bool blnSSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.Value;
            try
            {
                // configure execution parameters
                CentralConnector objCentralClient = new CentralConnector();
                SapLogonProperties sapLogonProperties = null;
                // The logon properties come back through the ref argument and are copied onto
                // ExecutionParameters next.
                ExecutionParameters.SapCredentials = objCentralClient.GetSapCredentialsForTransaction(serviceEntity,
                                                                                                      soapRequestToBL,
                                                                                                      ExecutionParameters,
                                                                                                      ref sapLogonProperties,
                                                                                                      blnSSOLogon);
                ExecutionParameters.SapLogonProperties = sapLogonProperties;
                // RunParameter must exist, or this chained call throws and the catch rethrows.
                // RecordCount is moved out of the request document; a non-numeric value leaves 0,
                // because TryParse sets its output to 0 on failure.
                var recordCountForBapiElmnet = soapRequestToBL.RequestDocument.Root.Element(tns + "RunParameter").Element(tns + "RecordCount");
                if (recordCountForBapiElmnet != null)
                {
                    int recordCount = 0;
                    int.TryParse(recordCountForBapiElmnet.Value, out recordCount);
                    recordCountForBapiElmnet.Remove();
                    ExecutionParameters.RecordCountForBapi = recordCount;
                }

                var documentUploadListElement = soapRequestToBL.RequestDocument.Root.Element(tns + "RunParameter").Element(tns + "DocumentUploadList");
                if (documentUploadListElement != null)
                {
                    // The list is detached from the request so it stays out of the data source,
                    // but its subtree remains readable below.
                    documentUploadListElement.Remove();
                    var documentUploadElement = documentUploadListElement.Element(tns + "DocumentUpload");
                    if (documentUploadElement != null)
                    {
                        var fileBytesElement = documentUploadElement.Element(tns + "FILE_BYTES");
                        if (fileBytesElement != null)
                        {
                            //Remove FILE_BYTES element from DocumentUpload element and convert to byte array and add separately
                            fileBytesElement.Remove();
                            // Parameters holds the DocumentUpload XML without FILE_BYTES, and the
                            // file travels separately as bytes. Invalid base64 throws a
                            // FormatException that reaches the outer catch.
                            ExecutionParameters.DocumentUploadInfo = new DocumentUploadInfo 
                                                                {   Parameters = documentUploadElement.ToString(), 
                                                                    FileBlob = Convert.FromBase64String(fileBytesElement.Value),
                                                                    NameSpace = tns.NamespaceName
                                                                };
                        }
                        else
                        {
                            ServerInterface.Logger.Debug("FILE_BYTES element not found in DocumentUpload.");
                        }
                    }
                    else
                    {
                        ServerInterface.Logger.Debug("DocumentUpload element not found in DocumentUploadList.");
                    }
                }

                ExecutionParameters.DelayForCpuPerformance = ServerInterface.ServerConfiguration.ExecutionSettings.DelayForCpuPerformance;
                // A configured value of 0 is replaced with 100.
                if (ExecutionParameters.DelayForCpuPerformance == 0)
                {
                    ExecutionParameters.DelayForCpuPerformance = 100;
                }
                // This runs after the removals above, so the data source excludes RecordCount and
                // DocumentUploadList.
                ExecutionParameters.RequestDocument = this.ChangeWsdlDatasource(soapRequestToBL.RequestDocument.Root).ToString();
                ExecutionParameters.TargetNamespace = tns.NamespaceName;
                ExecutionParameters.ScriptBlob = serviceEntity.ScriptBlob;
                ExecutionParameters.ServiceName = serviceEntity.ServiceName;
                ExecutionParameters.IsSSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.Value;
                ExecutionParameters.IsAsyncRequest = pblnAsyncRequest;
                ExecutionParameters.IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO;
                ExecutionParameters.CreateWFMTrace = ServerInterface.ServerConfiguration.ExecutionSettings.TransactionWFMTrace;

                // GUI-enabled services go to a separate queue from the others.
                string queueName = serviceEntity.GuiEnabled ? "ws.txwsg.rqq" : "ws.txwss.rqq";
                
                if (pblnAsyncRequest)
                {
                    // The message TTL is 200000 for GUI-enabled services and 10000 otherwise, in
                    // the units QueueInfo uses; no timeout is set because no reply is awaited.
                    QueueInfo objQueueInfo = new QueueInfo { QueueName = queueName, IsRPCDurableQueue = true, MessageTTL = serviceEntity.GuiEnabled ? 200000 : 10000 };                    
                    var objClient = QueueManager.Instance.GetPublisher(objQueueInfo);

                    // Fire-and-forget: the request id goes with the message, and nothing is read
                    // back here.
                    objClient.PublishRequest(soapRequestToBL.RequestId, this.ExecutionParameters);

                    ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": AsyncRequest is published to the queue.");                    
                }
                else
                {
                    ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Sending transaction Service request to worker using RPC client.");
                    QueueInfo objQueueInfo = new QueueInfo { QueueName = queueName, IsRPCDurableQueue = true, Timeout = ServerInterface.ServerConfiguration.ServerQueueConfiguration.SyncRequestTimeout, MessageTTL = serviceEntity.GuiEnabled ? 200000:10000 };

                    IRpcHandler objClient = QueueManager.Instance.GetRpcHandler(objQueueInfo);
                    var response = objClient.Call<WsExecutionResponse>(soapRequestToBL.RequestId, this.ExecutionParameters);                    
                    // HandleReply throws on a null reply or a worker error, so failures reach the
                    // catch below.
                    objResponse = HandleReply(response);
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the request id and then rethrown, so HandleRequest's
                // caller still sees it.
                ServerInterface.Logger.Error(soapRequestToBL.RequestId + ": Exception occurred while executing transaction.", ex);
                throw ex;
            }

            ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": service execution is completed successfully.");
            return objResponse;
        }

        /// <summary>
        /// Creates the datasource xml document which is sent to the FM or the Director.
        /// </summary>
        /// <param name="pobjWsdlDocument">The wsdl document.</param>
        /// <returns>Object containing XML datasource.</returns>
        private XDocument ChangeWsdlDatasource(XElement pobjWsdlDocument)
        {
            XDocument objWebServiceExecutionBundle = null;
            XDocument objWsdlDoc = null;
            try
            {
                // Only RunParameter is copied into a separately parsed document, so the edits
                // below leave the request document unchanged.
                objWsdlDoc = XDocument.Parse(pobjWsdlDocument.Element(tns + "RunParameter").ToString());

                // To remove the comments added by SAP-R3 as comments are not allowed in .net web services
                var lstComments = objWsdlDoc.DescendantNodes().Where(x => x.NodeType == XmlNodeType.Comment).ToList();
                // ToList materialises the comments first, so removing nodes does not disturb the
                // enumeration.
                foreach (XNode node in lstComments)
                {
                    node.Remove();
                }
                //To deal with duplicate root elements structure
                bool hasElements = false;
                XElement objLineItemParent = null;
                var strLineItem = string.Empty;
                int lineItemNoIndex = 0;
                // For n = 1, 2, and so on, each LineItemsn nested directly in another LineItemsn
                // is moved up beside its parent, and the parent is dropped once empty. For
                // example, LineItems1/LineItems1/a plus LineItems1/b become two sibling LineItems1
                // elements. The loop stops at the first n with no nested pair.
                do
                {
                    hasElements = false;
                    lineItemNoIndex++;
                    strLineItem = "LineItems" + lineItemNoIndex;
                    XElement[] objLineItemElemnts = objWsdlDoc.Descendants().Where(x => x.Name == tns + strLineItem && x.Parent.Name == tns + strLineItem).ToArray();
                    foreach (XElement objLineItemElemnt in objLineItemElemnts)
                    {
                        hasElements = true;
                        objLineItemParent = objLineItemElemnt.Parent;
                        // Add copies an element that already has a parent, so the original is
                        // removed next.
                        objLineItemElemnt.Parent.Parent.Add(objLineItemElemnt);
                        objLineItemElemnt.Remove();
                        if (!objLineItemParent.HasElements)
                            objLineItemParent.Remove();
                    }
                } while (hasElements);
                // The RunParameter wrapper is dropped; its children become direct children of the
                // shuttlefile root.
                objWebServiceExecutionBundle = new XDocument(
                    new XElement("shuttlefile",
                        objWsdlDoc.Element(tns + "RunParameter").Elements()
                        )
                );
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Exception occurred while creating XmlForm datasource.", ex);
                throw ex;
            }
            ServerInterface.Logger.Debug("XmlForm Datasource is created successfully.");
            return objWebServiceExecutionBundle;
        }

        /// <summary>
        /// It creates the response based on the EC output.
        /// </summary>
        /// <param name="pexecuteResponse">Service execution response object.</param>
        /// <returns>Object containing the service execution result.</returns>
        private XmlServicesResponse HandleReply(WsExecutionResponse pexecuteResponse)
        {
            XmlServicesResponse objResponse = null;
            // A null reply is taken to mean no worker answered in time, and the message names the
            // worker kind by GuiEnabled.
            if (pexecuteResponse == null)
            {
                string workerType = serviceEntity.GuiEnabled ? "FormWorker instance" : "Worker service";
                throw new Exception(string.Format("Either no {0} is available to handle the request, or the request has timed out.", workerType));
            }

            if (!string.IsNullOrEmpty(pexecuteResponse.ErrorMessage))
            {
                throw new Exception(pexecuteResponse.ErrorMessage);
            }
            
            // A WSDL without RunWithSAPCredsResponse lacks that method, so the response falls back
            // to the RunResponse element name.
            if (soapRequestToBL.ServiceMethod == ServiceMethod.SynchronousRequestWithCreds
                && !serviceEntity.WSDL.Contains("RunWithSAPCredsResponse"))
            {
                // the service is generated by publishing using an earlier version. 
                // change the response element name as the service doesn't have the RunWithSAPCreds method.
                soapRequestToBL.ResponseElement = "RunResponse";
            }

            objResponse = new XmlServicesResponse();
            objResponse.XmlDatasource = CreateResponse(
                                            pexecuteResponse.XmlDatasource,
                                            soapRequestToBL.ResponseElement,
                                            soapRequestToBL.ServiceMethod).ToString();
            objResponse.EngineElapsedTime = pexecuteResponse.EngineElapsedTime;
            
            // Failures while saving ROI data are only logged, so a successful response is still
            // returned.
            try
            {
                ServerInterface.Logger.Debug(soapRequestToBL.RequestId + ": Updating TransactionRoiData table.");
                // Save ROI data received from agent to database
                if (pexecuteResponse.ROIData != null)
                {
                    TransactionRoiDataDao objTransactionRoiDao = new TransactionRoiDataDao();
                    objTransactionRoiDao.WriteLog(pexecuteResponse.ROIData);
                }                
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(soapRequestToBL.RequestId + ": Error occured while saving ROI data into database.", ex);
            }

            return objResponse;
        }

        /// <summary>
        /// Creates the response root.
        /// </summary>
        /// <param name="responseElement">The response element.</param>
        /// <param name="methodName">The method being called.</param>
        /// <returns>XML document object containing root elements for response</returns>
        private XDocument CreateResponseRoot(string responseElement, ServiceMethod methodName)
        {
            XElement[] objRoot = null;
            // For async methods the passed name is replaced with GetRequestStatusResponse plus
            // status children. Otherwise objRoot stays null and the root is an empty element with
            // the given name.
            if (methodName == ServiceMethod.AsynchronousRequest || methodName == ServiceMethod.AsynchronousRequestWithCreds)
            {
                responseElement = "GetRequestStatusResponse";
                objRoot = new XElement[]{
                    new XElement(tns + "GetRequestStatusResult", "RequestPending"),
                    new XElement(tns + "ErrorMessage")};
            }
            var objResponseRoot = new XDocument(new XElement(tns + responseElement, objRoot));
            return objResponseRoot;
        }

        /// <summary>
        /// Creates the response XML document.
        /// </summary>
        /// <param name="pstrXmlDocument">The XML document containing the response of the service.</param>
        /// <param name="responseElement">The service response name where the output XML document should be embedded in SOAP format.</param>
        /// <param name="methodName">The name of the method that needs to be executed.</param>
        /// <returns>XML document containing response in SOAP format for WS era.</returns>
        private XDocument CreateResponse(string pstrXmlDocument, string responseElement, ServiceMethod methodName)
        {
            ServerInterface.Logger.Debug("Creates the response XML document.");

            XDocument objOutputDocument = null;

            try
            {
                objOutputDocument = this.CreateResponseRoot(responseElement, methodName);

                // Null here means there was no payload, and the response then gets no RunResult.
                XElement objResult = this.CreateResponseXml(pstrXmlDocument);

                if (objResult != null)
                {
                    // RunResult takes the children of the converted root, not the root element
                    // itself.
                    objOutputDocument.Root.Add(
                        new XElement(tns + "RunResult",
                            objResult.Elements()
                        )
                    );
                }

            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Exception occurred while creating response", ex);
                throw ex;
            }

            ServerInterface.Logger.Debug("Response message is created successfully.");

            return objOutputDocument;
        }

        /// <summary>
        /// Creates the response SOAP xml.
        /// </summary>
        /// <param name="pstrXmlDocument">The XML document containing the response of the service.</param>
        /// <returns>Object of XmlNode class containing formatted response.</returns>
        private XElement CreateResponseXml(string pstrXmlDocument)
        {
            // Both null and empty input yield null, which CreateResponse treats as "no result".
            if (string.IsNullOrEmpty(pstrXmlDocument))
            {
                return null;
            }

            XDocument objWsdlResponseDoc = XDocument.Parse(pstrXmlDocument);

            // Upload fields are removed first. Loops left with no field descendants, including
            // loops that held only upload fields, are then dropped; any field lacking a fieldtype
            // attribute makes the filter throw.
            objWsdlResponseDoc.Descendants().Where(x => x.Name == "field" && x.Attribute("fieldtype").Value == "upload").Remove();
            objWsdlResponseDoc.Descendants().Where(x => x.Name == "loop" && x.Descendants("field").Count() == 0).Remove();

            XElement objLoopsParent = null;
            XElement objParent = null;
            int loopCount = 0;
            // Each loop with count='0' gathers every loop sharing its id under a new
            // LineResponsesN wrapper placed before the first one, and each member is renamed to
            // the same name with its attributes cleared. For example, two loops with id 7 become
            // LineResponses1 holding two LineResponses1 children.
            XElement[] loops = objWsdlResponseDoc.XPathSelectElements("//loop[@count='0']").ToArray();
            foreach (XElement loop in loops)
            {
                var loopsInArray = objWsdlResponseDoc.XPathSelectElements("//loop[@id='" + loop.Attribute("id").Value + "']").ToArray();
                if (loopsInArray.Length > 0)
                {
                    loopCount++;
                    string strLoopResponseElementName = "LineResponses" + loopCount;
                    objLoopsParent = new XElement(tns + strLoopResponseElementName);
                    loopsInArray[0].AddBeforeSelf(objLoopsParent);
                    foreach (XElement objLooElement in loopsInArray)
                    {
                        objLooElement.Name = tns + strLoopResponseElementName;
                        objLooElement.RemoveAttributes();
                        objLoopsParent.Add(objLooElement);
                        objLooElement.Remove();
                    }
                }
            }

            XElement[] objWsdlFieldElements = objWsdlResponseDoc.XPathSelectElements("//field").ToArray();

            // Each field takes its mappedname attribute as its name in tns, which is required, and
            // then loses all attributes.
            foreach (XElement objField in objWsdlFieldElements)
            {
                objField.Name = tns + objField.Attribute("mappedname").Value;
                objField.RemoveAttributes();
            }

            // Create the basic transaction log in the inptu WSDL document
            objParent = objWsdlResponseDoc.XPathSelectElement("//LogField");
            objParent.Name = tns + "LogField";
            objParent.Attribute("run").Remove();

            // Check whether the script value is present or not
            objParent = objWsdlResponseDoc.XPathSelectElement("//ExtendedLogField");
            // ExtendedLogField is optional and keeps its attributes when present.
            if (objParent != null)
            {
                objParent.Name = tns + "ExtendedLogField";
            }

            // Only the root's children are used by CreateResponse, which wraps them in RunResult.
            return objWsdlResponseDoc.Root;
        }
    }
}
