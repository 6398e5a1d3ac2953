/*
 * Turns an incoming WCF SOAP message into a call on a service-specific handler, and turns its
 * result back into a reply. HandleSoapRequest wraps the body in a SoapRequestToBL with a new
 * request id and the caller's name. GetRequestHandler looks the service up by name and type and
 * can check the body against the schema in the service's stored WSDL. ValidateRequestDocument then
 * reads the method name, namespace and credential elements into execution parameters and strips
 * the remaining elements except RunParameter, before a transaction or query handler is built.
 * GetRequestStatus serves stored responses of asynchronous runs by session id, and errors end as a
 * SOAP fault at the top.
 */
namespace BrineRio.BusinessLogic
{
    using BrineRio.BusinessLogic.Common;
    using BrineRio.Common;
    using BrineRio.DataAccess.DataInterface;
    using BrineRio.DataAccess.Repositories;
    using BrineRio.ServerResources;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Subclasses get serviceEntity, soapRequestToBL and their execution parameters through object
    /// initializers in GetRequestHandler, so these are set before HandleRequest runs.
    /// </summary>
    internal abstract class ServiceRequestHandler
    {
        protected ServiceData serviceEntity;
        protected SoapRequestToBL soapRequestToBL;
        private XNamespace tns = "http://talberen.com/server/"; 

        /// <summary>
        /// Handles the request coming from SOAP Service and performs the actual execution of the service
        /// </summary>
        /// <returns></returns>
        internal abstract XmlServicesResponse HandleRequest();

        /// <summary>
        /// Gets the payload if an async request has been completed on the Server end
        /// </summary>
        /// <param name="request">WCF Message to be handled</param>
        /// <returns>WCF response</returns>
        internal virtual Message GetRequestStatus(Message request)
        {
            Message response = null;
            string session = string.Empty;
            try
            {
                response = Message.CreateMessage(request.Version, "http://talberen.com/server/CheckRequestStatusResponse");
                // The whole body is read into a document, and only a SessionId child of its root,
                // in the service namespace, is used.
                XDocument requestBody = XDocument.Parse(request.GetReaderAtBodyContents().ReadOuterXml());
                XNamespace ns = "http://talberen.com/server/";
                XElement element = requestBody.Root.Element(ns + "SessionId");
                if (element == null)
                {
                    throw new Exception(ServerResources.IDS_InvalidCheckRequestStatuscall);
                }

                // session is set here so the catch block's log line carries it. Before this point
                // it is empty.
                session = element.Value;
                AsyncRequestDataDao dao = new AsyncRequestDataDao();
                AsyncRequestData asyncRequest = dao.GetBySessionId(session);
                if (asyncRequest != null)
                {
                    // The stored ResponseData is the reply body as an XML string, handed to the
                    // message through a reader.
                    TextReader txtReader = new StringReader(asyncRequest.ResponseData);
                    XmlReader innerReader = XmlReader.Create(txtReader);
                    response = Message.CreateMessage(request.Version, "http://talberen.com/server/CheckRequestStatusResponse", innerReader);
                    // A record whose status is anything other than 'pending' is deleted after its
                    // reply is built, so a finished result is served once. Pending records stay
                    // and can be polled again.
                    if (asyncRequest.Status != "pending")
                    {
                        dao.Delete(asyncRequest);
                    }
                }
                else
                {
                    throw new Exception(session + ": Invalid SessionId");
                }
            }
            catch (Exception ex)
            {
                // Logs the error and rethrows it with its original stack, leaving the caller to
                // report it.
                ServerInterface.Logger.Error(session + ": Error while chcking async request status", ex);
                throw;
            }

            return response;
        }

        /// <summary>
        /// Runs a SOAP request to a published service: the body's method element goes through the
        /// handler of the service, whose response is the reply's body; an error is the reply's fault.
        /// </summary>
        internal static Message HandleSoapRequest(Message request, string serviceName, ProductEnum serviceType)
        {
            try
            {
                // MoveToContent skips leading non-content nodes, so ReadOuterXml captures the
                // method element itself.
                XmlDictionaryReader body = request.GetReaderAtBodyContents();
                body.MoveToContent();
                // A missing caller identity gives an empty user name rather than an error.
                System.Security.Principal.IIdentity caller = ServerInterface.CallerIdentity;
                SoapRequestToBL soapRequest = new SoapRequestToBL
                {
                    RequestId = Guid.NewGuid().ToString(),
                    ServiceName = serviceName,
                    UserName = caller == null ? string.Empty : caller.Name,
                    RequestDocument = XDocument.Parse(body.ReadOuterXml()),
                    ServiceType = serviceType
                };
                // Service lookup, validation and execution all happen in this line. Any exception
                // from them becomes the fault reply below.
                XmlServicesResponse response = GetRequestHandler(soapRequest).HandleRequest();
                // The handler's XmlDatasource string becomes the reply body as it is.
                Message reply = Message.CreateMessage(request.Version, null, XmlReader.Create(new StringReader(response.XmlDatasource)));
                reply.Headers.Action = null;
                return reply;
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(serviceName + ": Error while handling the service request.", ex);
                // Every error, whatever its type, becomes a fault with the Server code in the SOAP
                // envelope namespace and only the exception message. Details stay in the log.
                return Message.CreateMessage(request.Version, MessageFault.CreateFault(new FaultCode("Server", "http://schemas.xmlsoap.org/soap/envelope/"), ex.Message), null);
            }
        }

        /// <summary>
        /// Gets Request Handler object based on Request Type
        /// </summary>
        /// <param name="pSoapRequestToBL">Request to be handled</param>
        /// <returns>Request Handler Object</returns>
        internal static ServiceRequestHandler GetRequestHandler(SoapRequestToBL pSoapRequestToBL)
        {
            ServiceRequestHandler reqHandler = null;
            ServiceDataDao svcDataDao = new ServiceDataDao();
            // Looks the service up by name and by the type's enum name, for example 'QUERY'. An
            // unknown service stops here before any validation.
            ServiceData svcEntity = svcDataDao.GetServiceData(pSoapRequestToBL.ServiceName, pSoapRequestToBL.ServiceType.ToString());
            if (svcEntity == null)
            {
                throw new Exception(string.Format(ServerResources.IDS_NonExistingService, pSoapRequestToBL.ServiceName));
            }

            // Schema validation is a server setting. When it is on, a body that breaks the WSDL
            // schema throws before the element checks run.
            if (ServerInterface.ServerConfiguration.ExecutionSettings.ValidateRequestSchema)
            {
                ValidateSoapRequest(svcEntity.WSDL, pSoapRequestToBL.RequestDocument.ToString());
            }

            // Also changes the request: it sets ServiceMethod and ResponseElement and removes the
            // non-RunParameter elements from its document.
            WsExecutionParameters executionParams = ValidateRequestDocument(pSoapRequestToBL);
            
            ServerInterface.Logger.Debug("Request message was validated successfully");

            // ValidateRequestDocument created the parameters with the same switch on ServiceType,
            // so each as-cast gets the matching type.
            switch (pSoapRequestToBL.ServiceType)
            {
                case ProductEnum.TRANSACTION:
                    reqHandler = new TxServiceRequestHandler
                    {
                        soapRequestToBL = pSoapRequestToBL,
                        ExecutionParameters = executionParams as TxWsExecutionParameters,
                        serviceEntity = svcEntity
                    };
                    break;
                case ProductEnum.QUERY:
                    reqHandler = new QueryServiceRequestHandler
                    {
                        soapRequestToBL = pSoapRequestToBL,
                        ExecutionParameters = executionParams as QWsExecutionParameters,
                        serviceEntity = svcEntity
                    };
                    break;
            }

            return reqHandler;
        }

        /// <summary>
        /// Validates all the nodes of request document
        /// </summary>
        /// <param name="pSoapRequestToBL">Request to be validated</param>
        /// <returns>Wssl Execution Parameters filled as per the Query request values</returns>
        private static WsExecutionParameters ValidateRequestDocument(SoapRequestToBL pSoapRequestToBL)
        {
            WsExecutionParameters executionParams = null;
            switch (pSoapRequestToBL.ServiceType)
            {
                case ProductEnum.TRANSACTION:
                    executionParams = new TxWsExecutionParameters();
                    break;
                case ProductEnum.QUERY:
                    executionParams = new QWsExecutionParameters();
                    break;
            }

            XNamespace tns = "http://talberen.com/server/"; 
            // Problems are collected instead of thrown one at a time, so the single exception at
            // the end lists all of them, one per line.
            StringBuilder errSoapErrorMessages = new StringBuilder();

            //// Validate the method name
            switch (pSoapRequestToBL.RequestDocument.Root.Name.LocalName.ToLowerInvariant())
            {
                // The root's local name is matched in lower case. For example, 'RunAsync' and
                // 'runasync' both select RunAsync with response element RunAsyncResponse.
                case "run":
                    pSoapRequestToBL.ServiceMethod = ServiceMethod.Run;
                    pSoapRequestToBL.ResponseElement = "RunResponse";
                    break;
                case "runasync":
                    pSoapRequestToBL.ServiceMethod = ServiceMethod.RunAsync;
                    pSoapRequestToBL.ResponseElement = "RunAsyncResponse";
                    break;
                case "runwithsapcreds":
                    pSoapRequestToBL.ServiceMethod = ServiceMethod.RunWithSAPCreds;
                    pSoapRequestToBL.ResponseElement = "RunWithSAPCredsResponse";
                    break;
                case "runwithsapcredsasync":
                    pSoapRequestToBL.ServiceMethod = ServiceMethod.RunWithSAPCredsAsync;
                    pSoapRequestToBL.ResponseElement = "RunWithSAPCredsAsyncResponse";
                    break;
                case "getrequeststatus":
                    pSoapRequestToBL.ServiceMethod = ServiceMethod.GetRequestStatus;
                    pSoapRequestToBL.ResponseElement = "GetRequestStatusResponse";
                    break;
                // An unknown method is recorded, but checking goes on so later problems are
                // reported too.
                default:
                    errSoapErrorMessages.AppendLine(string.Format(BrineRio.ServerResources.ServerResources.IDS_InvalidMethod, pSoapRequestToBL.RequestDocument.Root.Name.LocalName));
                    break;
            }

            //// Validate the namespace of the request document
            XAttribute xmlns = pSoapRequestToBL.RequestDocument.Root.Attributes().FirstOrDefault(x => x.IsNamespaceDeclaration
                && (x.Value.Equals(tns.NamespaceName, StringComparison.InvariantCultureIgnoreCase) || x.Value.Equals("http://tempuri.org/", StringComparison.InvariantCultureIgnoreCase)));
            // The first namespace declaration on the root that names the service namespace or the
            // alternative one is taken. The alternative namespace is accepted, then used for all
            // child lookups and returned as TargetNamespace. Without either, it is an error.
            if (xmlns == null || !xmlns.Value.Equals(tns.NamespaceName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (xmlns != null && xmlns.Value.Equals("http://tempuri.org/", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Switching tns here makes the child lookups below, the element removal and
                    // TargetNamespace all use the alternative namespace.
                    tns = xmlns.Value;
                }
                else
                {
                    errSoapErrorMessages.AppendLine(BrineRio.ServerResources.ServerResources.IDS_InvalidNamespace);
                }
            }

            //// Iterate through all the elements in the request document
            foreach (XElement element in pSoapRequestToBL.RequestDocument.Root.Elements())
            {
                // Each element is checked in its own try, so one bad element adds its message and
                // the loop moves on.
                try
                {
                    // Elements are matched by local name in any namespace, while their children
                    // are looked up only in tns.
                    switch (element.Name.LocalName)
                    {
                        case "SAPCredentials":
                            XElement sapUserElement = element.Element(tns + "SAPUser");
                            XElement sapPwdElement = element.Element(tns + "SAPPassword");
                            if (sapUserElement == null || sapPwdElement == null)
                            {
                                throw new Exception(BrineRio.ServerResources.ServerResources.IDS_InvalidSapCredsElement);
                            }

                            // Each SAPCredentials element creates a new object, so if the element
                            // repeats, the last one wins.
                            executionParams.SapLogonProperties = new SapLogonProperties();
                            executionParams.SapLogonProperties.SAPUser = sapUserElement.Value;
                            executionParams.SapLogonProperties.SAPPassword = sapPwdElement.Value;
                            break;
                        case "WindowsCredentials":
                            // Under X509 single sign-on, WindowsCredentials in the body are
                            // ignored. The caller identity is used after the loop instead.
                            if (ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO)
                            {
                                break;
                            }

                            sapUserElement = element.Element(tns + "WindowsUserName");
                            sapPwdElement = element.Element(tns + "WindowsPassword");
                            if ( sapUserElement == null || sapPwdElement == null)
                            {
                                throw new Exception(BrineRio.ServerResources.ServerResources.IDS_InvalidWindowsCredsElement);
                            }

                            // WindowsUserName sets both the credentials and the plain UserName of
                            // the parameters.
                            executionParams.WindowsCreds = new WindowsCreds(sapUserElement.Value, sapPwdElement.Value);
                            executionParams.UserName = sapUserElement.Value;
                            break;
                        case "Validate":
                            bool isValidating = false;
                            // bool.TryParse accepts 'true' or 'false' in any case. Any other text
                            // leaves false without an error.
                            bool.TryParse(element.Value, out isValidating);
                            ((TxWsExecutionParameters)executionParams).IsValidatingScript = isValidating; 
                            break;
                        case "QueryParameter":
                            XElement queParam = element.Element(tns + "RecordCount");
                            ((QWsExecutionParameters)executionParams).NumberOfRecordsToFetch = null;
                            if (queParam != null)
                            {
                                if (!string.IsNullOrEmpty(queParam.Value))
                                {
                                    int totalRecords;
                                    // Text that is not a number, or is out of int range, makes
                                    // TryParse give 0, which passes the check below. So 'abc' sets
                                    // 0, and only negative values such as '-5' are errors.
                                    int.TryParse(queParam.Value, out totalRecords);
                                    if (totalRecords >= 0)
                                    {
                                        ((QWsExecutionParameters)executionParams).NumberOfRecordsToFetch = totalRecords;
                                    }
                                    else
                                    {
                                        throw new Exception(BrineRio.ServerResources.ServerResources.IDS_InvalidRecordCount);
                                    }
                                }
                            }

                            // GetRecordsCountOnly is parsed like Validate: anything other than a
                            // valid boolean gives false.
                            queParam = element.Element(tns + "GetRecordsCountOnly");
                            if (queParam != null)
                            {
                                bool runResultInCount = false;
                                bool.TryParse(queParam.Value, out runResultInCount);
                                ((QWsExecutionParameters)executionParams).GetRecordsCountOnly = runResultInCount; 
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The message of any exception from this element, including a failed cast,
                    // joins the collected errors.
                    errSoapErrorMessages.AppendLine(ex.Message);
                }
            }

            //// Check that the required credentials are present
            if (pSoapRequestToBL.ServiceMethod != ServiceMethod.GetRequestStatus)
            {
                // Status polling needs no credentials. Other methods under integrated logon need
                // Windows credentials; with X509 single sign-on these are made from the caller
                // name with an empty password.
                if (ServerInterface.ServerConfiguration.IntegratedLogon.Value && executionParams.WindowsCreds == null)
                {
                    if (ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO)
                    {
                        executionParams.WindowsCreds = new WindowsCreds(pSoapRequestToBL.UserName, string.Empty);
                    }
                    else
                    {
                        errSoapErrorMessages.AppendLine(BrineRio.ServerResources.ServerResources.IDS_MissingWindowsCreds);
                    }
                }

                // The SAP-credentials methods must carry a SAPCredentials element, whatever
                // integrated logon is set to.
                if ((pSoapRequestToBL.ServiceMethod == ServiceMethod.RunWithSAPCreds || pSoapRequestToBL.ServiceMethod == ServiceMethod.RunWithSAPCredsAsync) && executionParams.SapLogonProperties == null)
                {
                    errSoapErrorMessages.AppendLine(BrineRio.ServerResources.ServerResources.IDS_MissingSapCreds);
                }
            }

            //// Remove extra execution elements in the request.
            pSoapRequestToBL.RequestDocument.Root.Elements().Where(x => x.Name != tns + "RunParameter").Remove();

            // All collected messages are logged and thrown together, so parameters are returned
            // only when none were found.
            if (errSoapErrorMessages.Length > 0)
            {
                ServerInterface.Logger.Error("Exception occurred while Validating Request Document - " + errSoapErrorMessages.ToString());
                throw new Exception(errSoapErrorMessages.ToString());
            }

            // Returns the namespace the request was found to use, either the service namespace or
            // the alternative one.
            executionParams.TargetNamespace =  tns.NamespaceName;
            return executionParams;
        }

        /// <summary>
        /// Validates SOAP Request for correct XML format against the WSDL Definition
        /// </summary>
        /// <param name="wsdlDoc">Wsdl definition for the submitted service</param>
        /// <param name="request">Contents of the SOAP Request</param>
        /// <returns>True if all the validation pass else exception is thrown is returned</returns>
        private static bool ValidateSoapRequest(string wsdlDoc, string request)
        {
            XmlReader xVer = null;
            StringReader sReader = null;
            XmlTextReader xmlTextReader = null;
            XDocument ralnedorXsd = null;

            try
            {
                XNamespace wsdl = "http://schemas.xmlsoap.org/wsdl/";
                XNamespace w3 = "http://www.w3.org/2001/XMLSchema";
                // Parses the stored WSDL text and takes the schema element under its types
                // element.
                ralnedorXsd = XDocument.Parse(wsdlDoc);
                XElement schema = ralnedorXsd.Root.Element(wsdl + "types").Element(w3 + "schema");
                // Declares the tns and s prefixes on the schema element, so prefixed type
                // references inside it resolve when the schema is read on its own outside the
                // WSDL.
                schema.Add(
                    new XAttribute(XNamespace.Xmlns + "tns", schema.Attribute("targetNamespace").Value),
                    new XAttribute(XNamespace.Xmlns + "s", "http://www.w3.org/2001/XMLSchema"));

                sReader = new StringReader(schema.ToString());
                xmlTextReader = new XmlTextReader(sReader);
                System.Xml.Schema.XmlSchemaSet schemaSet = new System.Xml.Schema.XmlSchemaSet();
                // Registers the schema under its own targetNamespace, so the request's elements
                // must be in that namespace to be validated against it.
                schemaSet.Add(schema.Attribute("targetNamespace").Value, xmlTextReader);

                XmlReaderSettings vas = new XmlReaderSettings();
                // No validation handler is attached, so schema errors surface as exceptions thrown
                // from Read.
                vas.ValidationType = ValidationType.Schema;
                vas.Schemas = schemaSet;

                sReader = new StringReader(request);
                xVer = XmlReader.Create(sReader, vas);
                
                // Reading to the end is what runs the validation. The content itself is discarded.
                while (xVer.Read())
                {
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (xVer != null)
                {
                    sReader.Close();
                    xmlTextReader.Close();
                    xVer.Close();
                }
            }

            // Reached only when the whole request validated. Any failure leaves by exception
            // instead.
            return true;
        }
    }
}
