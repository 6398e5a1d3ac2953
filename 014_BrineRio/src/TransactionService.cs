/*
 * Serves the transaction product's WCF endpoint. A GET returns the stored WSDL of the service
 * named in the URL query, any other method hands the SOAP message to ServiceRequestHandler, and
 * Publish stores a new service and returns its WSDL address. Both Publish overloads build that
 * address and then call PublishTxR, which needs an authenticated caller and a CustomeHeader whose
 * Value decrypts to TOKENCODE before it validates the parameters and passes them on. GetF4Help
 * settles the user name from configuration, the caller identity or a userIdentity header,
 * validates the search and queries TransactionF4Help. Service names travel in the query as
 * ?Name.wsdl and are read by GetServiceNameFromUrl.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.Text;
using System.Web;
using System.Xml;
using NHibernate.Exceptions;
using WCFExtras.Soap;
using BrineRio.BusinessLogic;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;
using System.Text.RegularExpressions;
using PublishTxR = BrineRio.BusinessLogic.PublishTxR;

namespace BrineRio
{
    /// <summary>
    /// This class will act as entry point for all the request coming from Desktop to execute/publish services.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [RouteByBodyElementBehavior]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class TransactionService : ITransactionService, IFormsService
    {
        #region Constants

        /// <summary>
        /// The plaintext that the decrypted CustomeHeader value must equal exactly for PublishTxR
        /// to accept a publish call.
        /// </summary>
        private const string TOKENCODE = "TalberenTransaction";

        #endregion

        #region IFormsService Members

        /// <summary>
        /// Gets the job status for the given message id.
        /// </summary>
        /// <param name="request">Message request which contains job id as query param.</param>
        /// <returns>Message containing the xml of job status.</returns>
        public Message GetRequestStatus(Message request)
        {
            return new TxServiceRequestHandler().GetRequestStatus(request);
        }

        #endregion

        #region ITransactionService Members

        /// <summary>
        /// Generic method to handle GET and POST requests.
        /// For GET request it will just return WSDL contents.
        /// Any other request runs the published service through its request handler.
        /// </summary>
        /// <param name="request">WCF Message containing HTTP reuqest and stream.</param>
        /// <returns>Message containing the response.</returns>
        public Message Process(Message request)
        {
            // retMsg starts as the incoming message, so if an exception is thrown before it is
            // reassigned, the error is only logged and that same message is returned.
            Message retMsg = request;

            HttpRequestMessageProperty requestProperty = null;

            try
            {
                ServerInterface.Logger.Debug("Inside process method");
                requestProperty = (HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name];
                // The HTTP verb is compared without regard to case, so "GET" and "get" both return
                // WSDL, while POST and every other verb take the SOAP path below.
                if (requestProperty.Method.Equals("Get", StringComparison.InvariantCultureIgnoreCase))
                {
                    string returnString = Get(request);
                    // The WSDL text from Get is wrapped as the body of a new message with an empty
                    // action and the request's message version.
                    retMsg = Message.CreateMessage(request.Version, string.Empty, XmlReader.Create(new System.IO.StringReader(returnString)));
                }
                else
                {
                    // A POST runs the published service that the URL names (?Name.wsdl).
                    retMsg = ServiceRequestHandler.HandleSoapRequest(request, GetServiceNameFromUrl(request.Properties.Via), ProductEnum.TRANSACTION);
                }

                ServerInterface.Logger.Debug("End of process method");
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(ex.Message, ex);
            }

            return retMsg;
        }

        /// <summary>
        /// Method to publish the Tx request.
        /// </summary>
        /// <param name="serviceParameters">DataTable that contains TxRequest as byte stream</param>
        /// <returns>Tx service link</returns>
        public string Publish(DataTable serviceParameters)
        {
            ServerInterface.Logger.Debug("Publish Request Received.");

            Header soapHeader = SoapHeaderHelper<Header>.GetInputHeader("CustomeHeader");

            string serviceUri = string.Empty;

            // A missing or empty table is rejected before the try block, so this error is thrown
            // without the "Error occured while publishing" log entry.
            if (serviceParameters == null || serviceParameters.Rows.Count == 0)
            {
                ServerInterface.Logger.Error("Service parameters are not defined", null);
                throw new Exception(ServerResources.ServerResources.IDS_NullPublishParameter);
            }

            try
            {
                //Convert the data table and assign it to publishparameters class.

                TransactionPublishParameters parameters = new TransactionPublishParameters();
                // Only the first row is read, and the columns SERVICENAME, SERVICEDESC, TXRFILE,
                // CENTRALURL and SAPSYSTEM must all exist; TXRFILE must hold a byte array or the
                // cast throws.
                parameters.ServiceName = serviceParameters.Rows[0]["SERVICENAME"].ToString();
                parameters.ServiceDescription = serviceParameters.Rows[0]["SERVICEDESC"].ToString();
                parameters.TxRFile = (byte[])serviceParameters.Rows[0]["TXRFILE"];
                parameters.CentralUrl = serviceParameters.Rows[0]["CENTRALURL"].ToString();
                string system = serviceParameters.Rows[0]["SAPSYSTEM"].ToString();
                // SAPSYSTEM is split at its last dash: "PRD-100" gives SapSystem "PRD" and
                // SapClient "100", and "A-B-100" gives "A-B" and "100". A value with no dash makes
                // LastIndexOf return -1, Substring throws, and the error is logged and rethrown.
                parameters.SapSystem = system.Substring(0, system.LastIndexOf("-"));
                parameters.SapClient = system.Substring(system.LastIndexOf("-") + 1);

                // The address is lowercased and a trailing "basic" endpoint segment is removed.
                // For example, an address ending in /tx.svc/basic becomes /tx.svc/, and the name
                // "My Svc" then yields /tx.svc/?My+Svc.wsdl, which GetServiceNameFromUrl can
                // decode back to "My Svc".
                serviceUri = HttpContext.Current.Request.Url.AbsoluteUri.ToLowerInvariant();
                serviceUri = serviceUri.EndsWith("basic") ? serviceUri.Substring(0, serviceUri.LastIndexOf("basic")) : serviceUri;
                serviceUri = serviceUri + "?" + HttpUtility.UrlEncode(parameters.ServiceName, Encoding.UTF8) + ".wsdl";

                ServerInterface.Logger.Debug("Publish parameters are filled from data table.");

                PublishTxR(parameters, ServerInterface.CallerIdentity, soapHeader, serviceUri);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error occured while publishing.", ex);
                throw ex;
            }
            finally
            {
                soapHeader = null;
            }

            return serviceUri;
        }

        /// <summary>
        /// Method to publish Tx request.
        /// It builds the service URL and delegates the functionality
        /// to the private 'PublishTxR' method.
        /// </summary>
        /// <param name="serviceParameters">Parameters of the service to publish.</param>
        /// <returns>Service URL</returns>
        public string Publish(TransactionPublishParameters serviceParameters)
        {
            ServerInterface.Logger.DebugFormat("Publish request received.");

            Header soapHeader = SoapHeaderHelper<Header>.GetInputHeader("CustomeHeader");
            string serviceUri = string.Empty;

            try
            {
                // Unlike the DataTable overload, this one builds the address from
                // ServerInterface.GetServerUrl with "/?" appended rather than from the HTTP
                // request URL.
                serviceUri = ServerInterface.GetServerUrl(OperationContext.Current.RequestContext.RequestMessage) + "/?";
                serviceUri = serviceUri + HttpUtility.UrlEncode(serviceParameters.ServiceName, Encoding.UTF8) + ".wsdl";
                PublishTxR(serviceParameters, ServerInterface.CallerIdentity, soapHeader, serviceUri);
                ServerInterface.Logger.Debug("Service is published with URL:" + serviceUri);
            }
            catch (GenericADOException ex)
            {
                ServerInterface.Logger.Error("Database error occured while publishing.", ex);
                throw ex.InnerException;
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error occured while publishing.", ex);
                throw ex;
            }
            finally
            {
                soapHeader = null;
            }

            return serviceUri;
        }

        public F4HelpResult[] GetF4Help(F4HelpSearchParams searchParams)
        {
            // Anonymous mode means integrated logon is on without X509 single sign-on. Outside
            // that mode a caller identity is required, and its name becomes the default user name.
            bool anonymousMode = ServerInterface.ServerConfiguration.IntegratedLogon.Value && !ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO;
            if (!anonymousMode && ServerInterface.CallerIdentity == null)
            {
                throw new Exception(ServerResources.ServerResources.IDS_AnonymousCall);
            }

            string userName = anonymousMode ? string.Empty : ServerInterface.CallerIdentity.Name;

            //Check the header for userIdentity
            MessageHeaders messageHeaders = OperationContext.Current.IncomingMessageHeaders;
            // A userIdentity header in the server namespace overrides the user name.
            // ValidateAllowedIdentity runs first, and any exception it throws stops the call
            // before the header is read.
            int headerPos = messageHeaders.FindHeader("userIdentity", "http://talberen.com/server/");

            //If it has Userid header, then it is guest call, else its authenticated call.
            if (headerPos > -1)
            {
                ServerInterface.ValidateAllowedIdentity();
                //The header found, means that this is anonymous call
                userName = messageHeaders.GetHeader<string>(headerPos);
                ServerInterface.Logger.Debug("Identity header found with value: " + userName);
            }


            //Validate the search parameters
            ValidateF4Parameters(searchParams, userName);

            //Get the F4 help data now

            TransactionF4Help f4 = new TransactionF4Help();
            // The target service is the name parsed from the ?Name.wsdl query of
            // searchParams.ServiceUrl.
            return f4.GetF4Help(searchParams, GetServiceNameFromUrl(new System.Uri(searchParams.ServiceUrl)), userName);
        }

        #endregion

        #region Private methods

        /// <summary>
        ///  Method to publish Tx request
        /// </summary>
        /// <param name="serviceParameters">Parameters of the service to publish.</param>
        /// <param name="pobjUserIdentity">Identity of the calling user.</param>
        /// <param name="pobjSoapHeader">SOAP header carrying the token.</param>
        /// <param name="pstrServiceUrl">URL of the published service.</param>
        private void PublishTxR(TransactionPublishParameters serviceParameters, System.Security.Principal.IIdentity pobjUserIdentity, Header pobjSoapHeader, string pstrServiceUrl)
        {
            // The checks run in a fixed order: authentication, then the token, then parameter
            // validation. An unauthenticated or tokenless call therefore gets its error before any
            // parameter errors are reported.
            ServerInterface.Logger.Debug("Transaction service publish request recieved by user " + pobjUserIdentity.Name);
            if (pobjUserIdentity.IsAuthenticated)
            {
                // The header is read again from the current operation context, so the value passed
                // in by the caller is replaced before it is checked.
                pobjSoapHeader = SoapHeaderHelper<Header>.GetInputHeader("CustomeHeader");
                // The header value must be Base64 ciphertext whose decryption equals TOKENCODE
                // exactly, with case and length both counting. A null header fails here, and
                // malformed Base64 makes Decrypt throw.
                if (pobjSoapHeader != null && Decrypt(pobjSoapHeader.Value).Equals(TOKENCODE))
                {
                    ValidatePublishParameters(serviceParameters);

                    ServerInterface.Logger.DebugFormat("{0}: publish is called by user {1}.", serviceParameters.ServiceName, pobjUserIdentity.Name);

                    PublishTxR objTxrPuub = new PublishTxR();

                    objTxrPuub.Publish(serviceParameters, pstrServiceUrl);
                }
                else
                {
                    throw new Exception(ServerResources.ServerResources.IDS_InvalidToken);
                }
            }
            else
            {
                throw new Exception(string.Format(ServerResources.ServerResources.IDS_UnAuthenticatedUser, pobjUserIdentity.Name));
            }
        }

        /// <summary>
        /// Every failed check is collected, and one exception lists them all, so a caller sees each
        /// problem at once. Only a null argument throws immediately.
        /// </summary>
        private void ValidatePublishParameters(TransactionPublishParameters publishParams)
        {
            StringBuilder sb = new StringBuilder();

            if (publishParams == null)
            {
                throw new Exception(ServerResources.ServerResources.IDS_NullPublishParameter);
            }

            if (String.IsNullOrEmpty(publishParams.ServiceName))
            {
                sb.AppendLine(ServerResources.ServerResources.IDS_EmptyServiceName);
            }
            if (String.IsNullOrEmpty(publishParams.CentralUrl))
            {
                sb.AppendLine(ServerResources.ServerResources.IDS_InvalidCentralUrl);
            }
            if (publishParams.TxRFile == null)
            {
                sb.AppendLine(ServerResources.ServerResources.IDS_NullScriptStream);
            }
            // Both halves of the split SAPSYSTEM value are needed; "PRD-" would leave SapClient
            // empty and fail here.
            if (String.IsNullOrEmpty(publishParams.SapSystem) || String.IsNullOrEmpty(publishParams.SapClient))
            {
                sb.AppendLine(ServerResources.ServerResources.IDS_BlankSapParams);
            }

            if (sb.Length > 0)
            {
                throw new Exception(String.Format(ServerResources.ServerResources.IDS_InvalidPublishParams, sb.ToString()));
            }
        }

        /// <summary>
        /// Like ValidatePublishParameters, this collects every message and throws once at the end.
        /// In X509 single sign-on mode it also replaces the caller's WindowsCredentials, which
        /// changes the object that GetF4Help then passes on.
        /// </summary>
        private void ValidateF4Parameters(F4HelpSearchParams searchParams, string userName)
        {
            StringBuilder sb = new StringBuilder();

            if (searchParams == null)
            {
                sb.AppendLine(ServerResources.ServerResources.IDS_InvalidF4Param_Null);
            }
            else
            {
                if (String.IsNullOrEmpty(searchParams.SAPFieldName))
                {
                    sb.AppendLine(ServerResources.ServerResources.IDS_InvalidF4Param_FieldName);
                }
                // Chunk numbering starts at 1, so ChunkNumber and ChunkSize must each be at least
                // 1; zero or a negative value is reported.
                if (searchParams.ChunkNumber < 1)
                {
                    sb.AppendLine(ServerResources.ServerResources.IDS_InvalidF4Param_ChunkNumber);
                }
                if (searchParams.ChunkSize < 1)
                {
                    sb.AppendLine(ServerResources.ServerResources.IDS_InvalidF4Param_ChunkSize);
                }
                // Credentials are optional, but when an object is given its SAPUser must be
                // non-empty.
                if (searchParams.SAPCredentials != null)
                {
                    if (String.IsNullOrEmpty(searchParams.SAPCredentials.SAPUser))
                    {
                        sb.AppendLine(ServerResources.ServerResources.IDS_InvalidF4Param_SapCreds);
                    }
                }

                if (ServerInterface.ServerConfiguration.IntegratedLogon.Value)
                {
                    if (ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO)
                    {
                        //Override the windows credentials with user credentials
                        searchParams.WindowsCredentials = new WindowsCredentials() { WindowsUserName = userName };
                    }
                    else if (searchParams.WindowsCredentials == null)
                    {
                        sb.AppendLine(ServerResources.ServerResources.IDS_MissingWindowsCreds);
                    }
                    else if (string.IsNullOrEmpty(searchParams.WindowsCredentials.WindowsUserName) || string.IsNullOrEmpty(searchParams.WindowsCredentials.WindowsPassword))
                    {
                        sb.AppendLine(ServerResources.ServerResources.IDS_InvalidF4Param_WindowsCreds);
                    }
                }
            }

            if (sb.Length > 0)
            {
                throw new Exception(String.Format(ServerResources.ServerResources.IDS_InvalidF4Params, sb.ToString()));
            }
        }

        private string Decrypt(string cipherText)
        {
            // The pass phrase, salt, hash name and IV are fixed here, so a token decrypts
            // correctly only if it was encrypted with these same values and the same derivation.
            string passPhrase = "<passphrase>";
            string saltValue = "<salt-value>";
            string hashAlgorithm = "SHA1";
            string initVector = "<init-vector-16>";

            byte[] initVectorBytes = null;
            byte[] saltValueBytes = null;
            byte[] cipherTextBytes = null;
            PasswordDeriveBytes password = null;
            byte[] keyBytes = null;
            RijndaelManaged symmetricKey = null;

            try
            {
                initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
                cipherTextBytes = Convert.FromBase64String(cipherText);
                password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, 2);
                // PasswordDeriveBytes with SHA1 and 2 iterations derives 256 / 8 = 32 key bytes, a
                // 256-bit key. The IV is the ASCII bytes of initVector.
                keyBytes = password.GetBytes(256 / 8);
                symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                byte[] plainTextBytes = null;
                int decryptedByteCount;

                using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                {
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(cipherTextBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            // The buffer is sized to the ciphertext length because CBC padding
                            // means the plaintext is never longer than the ciphertext.
                            // decryptedByteCount then limits the UTF-8 decoding to the bytes that
                            // were read.
                            plainTextBytes = new byte[cipherTextBytes.Length];
                            decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                        }
                    }
                }

                string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

                return plainText;
            }
            finally
            {
                initVectorBytes = null;
                saltValueBytes = null;
                password = null;
                keyBytes = null;
                symmetricKey = null;
            }
        }

        private string Get(Message request)
        {
            ServiceData serviceData = null;
            BrineRio.DataAccess.Repositories.ServiceDataDao serviceDataDao = new ServiceDataDao();
            string serviceName = GetServiceNameFromUrl(request.Properties.Via);
            string soapWsdl = string.Empty;

            // A name with no stored service data of the TRANSACTION product leaves soapWsdl empty,
            // and that empty string is returned.
            serviceData = serviceDataDao.GetServiceData(serviceName, ProductEnum.TRANSACTION.ToString());

            string serverUrl = string.Empty;
            serverUrl = ServerInterface.GetServerUrl(request);
            // The request's query, such as "?My+Svc.wsdl", is cut from the server URL and any
            // trailing slashes are trimmed. The result replaces the deployment-path placeholder in
            // the stored WSDL.
            serverUrl = serverUrl.Replace(request.Properties.Via.Query, string.Empty).TrimEnd(new char[] { '/' });

            if (serviceData != null)
            {
                soapWsdl = serviceData.WSDL;
                soapWsdl = soapWsdl.Replace("{WinshutleServer_DeploymentPath}", serverUrl);
            }

            return soapWsdl;
        }

        private string GetServiceNameFromUrl(Uri serviceUri)
        {
            string serviceName = string.Empty;
            string query = serviceUri.Query;
            // The pattern captures everything between the leading "?" and a trailing ".wsdl",
            // ignoring case. For "?My+Svc.wsdl" the group is "My+Svc", which UrlDecode turns into
            // "My Svc".
            string regEx = @"^\?(.+)\.wsdl$";

            Match match = Regex.Match(query, regEx, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            if (match.Groups.Count != 2)
            {
                throw new Exception("Invalid web service URL");
            }

            serviceName = match.Groups[1].Value;

            serviceName = HttpUtility.UrlDecode(serviceName, Encoding.UTF8);

            return serviceName;
        }

        #endregion
    }

    /// <summary>
    /// Data contract for the CustomeHeader SOAP header read by both Publish overloads and
    /// PublishTxR.
    /// </summary>
    [DataContract(Namespace = "http://WinshutleServer")]
    public class Header
    {
        /// <summary>
        /// Holds the Base64 ciphertext that Decrypt must turn into TOKENCODE.
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
