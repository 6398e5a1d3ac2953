using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;
using System.Web.Services;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.ServiceModel.Activation;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;
using BrineRio.ServerResources;
using BrineRio.Properties;
using BrineRio;
using System.Diagnostics;

namespace BrineRio
{
    #region Model Classes

    /// <summary>
    /// This class is used as a model class to pass the parameters for publishing a transaction service.
    /// </summary>
    [DataContract]
    public class TransactionPublishParameters
    {
        /// <summary>
        /// Holds the name of the service to publish.
        /// </summary>
        [DataMember]
        public string ServiceName { get; set; }
        /// <summary>
        /// Holds the description of the service to publish.
        /// </summary>
        [DataMember]
        public string ServiceDescription { get; set; }
        /// <summary>
        /// Holds the T-code recording file name to publish.
        /// </summary>
        [DataMember]
        public byte[] TxRFile { get; set; }
        /// <summary>
        /// Holds the central site URL name where the service is going to be published.
        /// </summary>
        [DataMember]
        public string CentralUrl { get; set; }
        /// <summary>
        /// Holds the SAP system name of where the T-code is originally recorded.
        /// </summary>
        [DataMember]
        public string SapSystem { get; set; }
        /// <summary>
        /// Holds the SAP client number of where the T-code is originally recorded.
        /// </summary>
        [DataMember]
        public string SapClient { get; set; }
        /// <summary>
        /// Holds the SAP user name of where the T-code is originally recorded.
        /// </summary>
        [DataMember]
        public string SapUser { get; set; }
        /// <summary>
        /// Holds the name of the T-code being published to central.
        /// </summary>
        [DataMember]
        public string TxrScriptName { get; set; }
        /// <summary>
        /// Whether to generate async methods when the proxy is created or not.
        /// </summary>
        [DataMember]
        public bool GenerateAsyncMethods { get; set; }
        /// <summary>
        /// Whether overwriting is enabled or not.
        /// </summary>
        [DataMember]
        public bool OverwriteEnabled { get; set; }
    }

    /// <summary>
    /// This model will hold the values of F4 help SAP field.
    /// </summary>
    [DataContract(Namespace = "http://talberen.com/server")]
    public class F4HelpSearchParams
    {
        /// <summary>
        /// Holds the service URL.
        /// </summary>
        [DataMember]
        public string ServiceUrl { get; set; }
        /// <summary>
        /// Holds the SAP field name.
        /// </summary>
        [DataMember]
        public string SAPFieldName { get; set; }
        /// <summary>
        /// Holds the search term associated with this search result.
        /// </summary>
        [DataMember]
        public string SearchTerm { get; set; }
        /// <summary>
        /// Holds the chunk number to retrieve  F4 help data.
        /// </summary>
        [DataMember]
        public int ChunkNumber { get; set; }
        /// <summary>
        /// Holds the chunk size to retrieve F4 help data.
        /// </summary>
        [DataMember]
        public int ChunkSize { get; set; }
        /// <summary>
        /// Holds the SAP credentials to query SAP. If this is null, windows credentials will be used to access SAP.
        /// </summary>
        [DataMember]
        public SAPCredentials SAPCredentials { get; set; }
        /// <summary>
        /// Holds the Windows credentials to query SAP. If SAPCredentials is not null,
        /// this property will be ignored. If the ServiceUrl has user name and password coded, they take preference
        /// over values provided in this object.
        /// </summary>
        [DataMember]
        public WindowsCredentials WindowsCredentials { get; set; }
    }
    #endregion

    #region Service Class

    /// <summary>
    /// This class will implement all the meta service methods.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class MetaService : IMetaService
    {
        #region Public methods

        /// <summary>
        /// This is a stub method to test the connectivity. Returns true for all
        /// connection requests.
        /// </summary>
        /// <returns>Return always true.</returns>
        public bool TestConnection()
        {
            // Unlike Ping, this performs no identity check, so any caller that can reach the
            // endpoint gets true.
            return true;
        }

        /// <summary>
        /// This method is used to ping the service to check whether it is alive or not. Services is alive, if this
        /// method does not throw any exception. This is used by central site while publishing services to manage site
        /// with the rest of the published servers.
        /// </summary>
        public void Ping()
        {
            ServerInterface.Logger.Debug("Ping method is called");
            // Ping counts as alive only if no exception escapes, so any failure of the identity
            // check is logged and rethrown.
            try
            {
                ServerInterface.ValidateAllowedIdentity();
            }
            catch (Exception exc)
            {
                ServerInterface.Logger.Error("Exception occurred in ping method.", exc);
                throw;
            }
        }

        /// <summary>
        /// Gets the published services form the database based on given search criteria.
        /// </summary>
        /// <param name="centralUrl">The URL for central site.</param>
        /// <param name="penuProduct">Product Identifier for the service.</param>
        /// <param name="createdUser">User who published the services.</param>
        /// <returns>
        /// An array of published service data.
        /// </returns>
        public PublishedServiceData[] GetPublishedServices(String centralUrl, ProductEnum penuProduct, string createdUser)
        {
            // Only central URL, product and user narrow this search; the service name is left
            // empty.
            GetPublishedServiceData objGetPublishedServiceData = new GetPublishedServiceData();
            objGetPublishedServiceData.ServiceName = string.Empty;
            objGetPublishedServiceData.CentralUrl = centralUrl;
            objGetPublishedServiceData.CreatedUser = createdUser;
            objGetPublishedServiceData.ProductId = penuProduct;

            return GetPublishedServicesList(objGetPublishedServiceData);
        }
        
        /// <summary>
        /// GetPublishedServices List
        /// </summary>
        /// <param name="objGetPublishedServiceData">Passed service data</param>
        /// <returns>Returns PublishedServiceData</returns>
        public PublishedServiceData[] GetPublishedServicesList(GetPublishedServiceData objGetPublishedServiceData)
        {
            ServerInterface.Logger.Debug("Gets the published services from the database for central site: " + objGetPublishedServiceData.CentralUrl);
            PublishedServiceData[] publishedServices = null;

            if (objGetPublishedServiceData == null || string.IsNullOrEmpty(objGetPublishedServiceData.CentralUrl))
            {
                throw new Exception("Central URL is a required field.");
            }

            try
            {
                ServiceDataDao serviceDao = new ServiceDataDao();

                // The lookup uses the lowercased central URL, and the caller's object is changed
                // as well.
                objGetPublishedServiceData.CentralUrl = objGetPublishedServiceData.CentralUrl.ToLowerInvariant();
                // The product is turned into its enum name, so the data layer gets text, for
                // example "QUERY", rather than a number.
                List<ServiceData> serviceList = serviceDao.GetServiceList
                    (objGetPublishedServiceData.CentralUrl, 
                    (Enum.Parse(typeof(ProductEnum), objGetPublishedServiceData.ProductId.ToString()).ToString()), 
                    objGetPublishedServiceData.CreatedUser,
                    objGetPublishedServiceData.ServiceName);

                // A null list from the data layer makes this method return null, not an empty
                // array.
                if (serviceList != null)
                {
                    // The array keeps the list's size and positions, so a null entry in the list
                    // leaves a null slot at the same index.
                    publishedServices = new PublishedServiceData[serviceList.Count];

                    for (int i = 0; i < serviceList.Count; i++)
                    {
                        ServiceData serviceData = serviceList[i];

                        if (serviceData != null)
                        {
                            // The stored Id has to be in a form Guid's constructor accepts;
                            // otherwise the constructor throws, and the error is logged and
                            // rethrown below.
                            publishedServices[i] = new PublishedServiceData
                            {
                                ServiceId = new Guid(serviceData.Id),
                                ProductId = (ProductEnum)Enum.Parse(typeof(ProductEnum), serviceData.ServiceType.Type.ToString()),
                                SapClient = serviceData.SapClient,
                                SapServer = serviceData.SapServer,
                                ServiceUrl = serviceData.ServiceUrl,
                                ServiceDescription = serviceData.ServiceDescription,
                                ServiceName = serviceData.ServiceName,
                                ServicePublisher = serviceData.CreatedUser,
                                CachingEnabled = serviceData.EnableCache,
                                CacheTimeout = serviceData.CacheTimeout,
                                SystemPostUser = serviceData.SapUser,
                                ScriptName = serviceData.ScriptUrl
                            };
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ServerInterface.Logger.Error("Exception occurred while getting published services.", exc);
                throw;
            }
            ServerInterface.Logger.Debug("Returning the list of published services");
            return publishedServices;
        }
        
        /// <summary>
        /// Gets the required published services from the database
        /// by given required service info.
        /// </summary>
        /// <param name="objServiceSearchInfo">Search data</param>
        /// <returns>Returns PublishedServiceData</returns>
        public PublishedServiceData[] GetSpecificServices(ServiceSearchInfo[] objServiceSearchInfo)
        {
            ServerInterface.Logger.Debug("Gets the required published services from the database");
            List<PublishedServiceData> lstPublishedServices = new List<PublishedServiceData>();

            try
            {
                ServiceDataDao serviceDao = new ServiceDataDao();

                // Entries with no matching record are skipped, so the result can be shorter than
                // the input. Found services keep the input order.
                for (int i = 0; i < objServiceSearchInfo.Length; i++)
                {
                    ServiceData serviceData = serviceDao.GetServiceData(objServiceSearchInfo[i].ServiceName, 
                        objServiceSearchInfo[i].ProductId.ToString());

                    if (serviceData != null)
                    {
                        lstPublishedServices.Add(new PublishedServiceData
                        {
                            ServiceId = new Guid(serviceData.Id),
                            ProductId = (ProductEnum)Enum.Parse(typeof(ProductEnum), serviceData.ServiceType.Type.ToString()),
                            SapClient = serviceData.SapClient,
                            SapServer = serviceData.SapServer,
                            ServiceUrl = serviceData.ServiceUrl,
                            ServiceDescription = serviceData.ServiceDescription,
                            ServiceName = serviceData.ServiceName,
                            ServicePublisher = serviceData.CreatedUser,
                            CachingEnabled = serviceData.EnableCache,
                            CacheTimeout = serviceData.CacheTimeout,
                            SystemPostUser = serviceData.SapUser,
                            ScriptName = serviceData.ScriptUrl
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                ServerInterface.Logger.Error("Exception occurred while getting published services.", exc);
                throw;
            }
            ServerInterface.Logger.Debug("Returning the list of published services");
            return lstPublishedServices.ToArray();
        }

        /// <summary>
        /// Gets the published service from database, by given service id.
        /// </summary>
        /// <param name="serviceId">Service Id.</param>
        /// <returns>Returns PublishedServiceData</returns>
        public PublishedServiceData GetSpecificService(Guid serviceId)
        {
            ServerInterface.Logger.Debug("Gets the published service from the database with id: " + serviceId);
            PublishedServiceData serviceData = null;

            try
            {
                // The identity check runs inside the try, so a rejected caller is logged like any
                // other failure.
                ServerInterface.ValidateAllowedIdentity();

                ServiceDataDao serviceDao = new ServiceDataDao();
                ServiceData objServiceData = serviceDao.GetServiceData(serviceId);

                // When no record has this id, the method returns null.
                if (objServiceData != null)
                {
                    serviceData = new PublishedServiceData
                    {
                        ProductId = (ProductEnum)Enum.Parse(typeof(ProductEnum), objServiceData.ServiceType.Type.ToString()),
                        SapClient = objServiceData.SapClient,
                        SapServer = objServiceData.SapServer,
                        ServiceDescription = objServiceData.ServiceDescription,
                        ServiceId = new Guid(objServiceData.Id),
                        ServiceName = objServiceData.ServiceName,
                        ServiceUrl = objServiceData.ServiceUrl,
                        ServicePublisher = objServiceData.CreatedUser,
                        CachingEnabled = objServiceData.EnableCache,
                        CacheTimeout = objServiceData.CacheTimeout,
                        SystemPostUser = objServiceData.SapUser,
                        ScriptName = objServiceData.ScriptUrl
                    };
                }
            }
            catch (Exception exc)
            {
                ServerInterface.Logger.Error("Error while getting specific service from database.", exc);
                throw;
            }
            return serviceData;
        }        

        /// <summary>
        /// This method is used to retrieve the ROI data for reporting.
        /// </summary>
        /// <param name="batchSize">Batch size to retrive.</param>
        /// <param name="productID">Product ID to retrieve ROI data.</param>
        /// <param name="sessionID">Session ID of the ROI data to fetch.</param>
        /// <returns>Ros data as XML string.</returns>
        /// <exception cref="Exception">Thrown when an error occurs in retrieval of the data.</exception>
        public string GetROIData(int batchSize, ProductEnum productID, Guid sessionID)
        {
            ServerInterface.Logger.Debug(
                string.Format("Getting ROI data with batch size {0}, for product {1} and with sessionID {2}.",
                              batchSize, productID, sessionID));
            // The identity check comes before parameter validation, so a rejected caller never
            // reaches the data layer.
            ServerInterface.ValidateAllowedIdentity();
            // A batch size of 0 or less, an UNKNOWN product or an empty session id is rejected
            // before any row is read or changed.
            if (batchSize < 1 || productID == ProductEnum.UNKNOWN || sessionID == Guid.Empty)
            {
                throw new Exception(ServerResources.ServerResources.IDS_InvalidGetRoiDataParameters);
            }

            XDocument xdResult = null;
            XmlSerializer xmlSerializer = null;
            using (StringWriter stringWriter = new StringWriter())
            {
                string strSessionID = sessionID.ToString();
                try
                {
                    switch (productID)
                    {
                        case ProductEnum.TRANSACTION:
                            TransactionRoiDataDao txRoiDataDao = new TransactionRoiDataDao();
                            List<TransactionRoiData> lstTransactionRoiData = txRoiDataDao.GetTopRows(batchSize);
                            // Each fetched row is stamped with the session id and saved, so
                            // DeleteRoiData can later remove exactly this batch by session.
                            for (int i = 0; i < lstTransactionRoiData.Count; i++)
                            {
                                lstTransactionRoiData[i].SessionId = strSessionID;
                                txRoiDataDao.SaveOrUpdate(lstTransactionRoiData[i]);
                            }
                            xmlSerializer = new XmlSerializer(typeof(List<TransactionRoiData>));
                            xmlSerializer.Serialize(stringWriter, lstTransactionRoiData);
                            break;
                        case ProductEnum.QUERY:
                            QueryRoiDataDao qryRoiDataDao = new QueryRoiDataDao();
                            List<QueryRoiData> lstQryRoiData = qryRoiDataDao.GetTopRows(batchSize);
                            for (int i = 0; i < lstQryRoiData.Count; i++)
                            {
                                lstQryRoiData[i].SessionId = strSessionID;
                                qryRoiDataDao.SaveOrUpdate(lstQryRoiData[i]);
                            }
                            xmlSerializer = new XmlSerializer(typeof(List<QueryRoiData>));
                            xmlSerializer.Serialize(stringWriter, lstQryRoiData);
                            break;
                    }

                    // The serializer's root children are moved under a single "brineRio" element,
                    // so both products return the same root name.
                    xdResult = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                                             new XElement("brineRio", XDocument.Parse(stringWriter.ToString()).Root.Elements()));
                }
                catch (Exception exc)
                {
                    ServerInterface.Logger.Error("Error occurred while gettig ROI data.", exc);
                    throw;
                }
            }
            ServerInterface.Logger.Debug("Returning ROI data XML.");
            // XDocument.ToString leaves out the declaration, so it is added in front by hand.
            return xdResult.Declaration.ToString() + xdResult.ToString();
        }

        /// <summary>
        /// Deletes the ROI records by session ID.
        /// </summary>
        /// <param name="productID">Product ID.</param>
        /// <param name="sessionID">Session ID.</param>
        public void DeleteRoiData(ProductEnum productID, Guid sessionID)
        {
            ServerInterface.Logger.Debug(string.Format("Deleting ROI data for product {0} and session id {1}.", productID.ToString(), sessionID.ToString()));
            try
            {
                // A validation failure is not a GenericADOException, so it propagates as is. Only
                // data-layer errors are unwrapped below.
                ServerInterface.ValidateAllowedIdentity();

                if (productID == ProductEnum.UNKNOWN || sessionID == Guid.Empty)
                {
                    throw new Exception(ServerResources.ServerResources.IDS_InvalidDeleteRoiDataParameters);
                }

                // Products other than TRANSACTION and QUERY pass validation but delete nothing.
                switch (productID)
                {
                    case ProductEnum.TRANSACTION:
                        TransactionRoiDataDao txRoiDataDao = new TransactionRoiDataDao();
                        txRoiDataDao.DeleteRows(sessionID.ToString());
                        break;
                    case ProductEnum.QUERY:
                        QueryRoiDataDao qryRoiDataDao = new QueryRoiDataDao();
                        qryRoiDataDao.DeleteRows(sessionID.ToString());
                        break;
                }
            }
            catch (NHibernate.Exceptions.GenericADOException nhExc)
            {
                ServerInterface.Logger.Error("NHibernate exception occured while deleting ROI data.", nhExc);
                // Callers get the underlying database error instead of the NHibernate wrapper.
                throw (nhExc.InnerException);
            }
            ServerInterface.Logger.Debug("ROI data is deleted successfully.");
        }

        /// <summary>
        /// This method is used to delete the published service on server.
        /// </summary>
        /// <param name="serviceName">Name of the service to delete.</param>
        /// <param name="productID">Product ID of the service to delete.</param>
        /// <returns>Returns true when service is deleted successfully.</returns>
        public bool DeletePublishedService(string serviceName, ProductEnum productID, string userName)
        {
            ServerInterface.Logger.Debug(string.Format("Deleting service {0} for product {1}", serviceName, productID.ToString()));
            bool isDeleted = false;
            try
            {
                // The identity returned by the check, not the userName argument, is the user
                // handed to the delete.
                string caller = ServerInterface.ValidateAllowedIdentity();

                ServiceDataDao serviceDao = new ServiceDataDao();
                isDeleted = serviceDao.DeleteService(serviceName, (int)productID, caller);
                // The cache entry is dropped only after the database delete reports success, and
                // only when server caching is on.
                if (isDeleted
                    && ServerInterface.ServerConfiguration.ServerCacheConfiguration.CacheEnabled)
                {
                    ServerInterface.ServerCache.DeleteCache(serviceName);
                }
            }
            catch (NHibernate.Exceptions.GenericADOException nhExc)
            {
                ServerInterface.Logger.Error("NHibernate exception occured while deleting web service.", nhExc);
                throw (nhExc.InnerException);
            }
            ServerInterface.Logger.Debug("Service is deleted successfully: " + isDeleted);
            return isDeleted;
        }

        /// <summary>
        /// Updates the cache status in database.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="enableCache">Enable or disable cache.</param>
        /// <param name="cacheTimeout">The new cache timeout.</param>
        /// <returns>True if status is updated, false otherwise.</returns>
        public bool UpdateCacheStatus(string serviceName, bool enableCache, int cacheTimeout)
        {
            ServerInterface.Logger.Debug(string.Format("Changing service '{0}' cache status to {1}.", serviceName, enableCache));
            bool success = false;
            try
            {
                ServerInterface.ValidateAllowedIdentity();

                // Disabling stores a timeout of 0 and evicts any cached entry. Enabling needs a
                // timeout of at least 60. For example, 30 with caching enabled throws, while 30
                // with caching disabled is stored as 0.
                if (!enableCache)
                {
                    cacheTimeout = 0;
                    // The eviction happens before the database update, so it stays in effect even
                    // if the update then fails.
                    if (ServerInterface.ServerConfiguration.ServerCacheConfiguration.CacheEnabled)
                    {
                        ServerInterface.ServerCache.DeleteCache(serviceName);
                    }
                }
                else if (cacheTimeout < 60)
                {
                    throw new Exception(ServerResources.ServerResources.IDS_InvalidCacheTimeout);
                }

                ServiceDataDao serviceDao = new ServiceDataDao();
                // The update is recorded against the caller's identity, not against any value
                // passed in.
                success = serviceDao.UpdateCacheStatus(serviceName, enableCache, cacheTimeout,
                                                        ServerInterface.CallerIdentity.Name);
            }
            catch (NHibernate.Exceptions.GenericADOException nHibernateExc)
            {
                ServerInterface.Logger.Error("NHibernate exception occured while changing cache status.", nHibernateExc);
                throw (nHibernateExc.InnerException);
            }
            return success;
        }

        /// <summary>
        /// Gets the SERVER version.
        /// </summary>
        public string GetServerVersion()
        {
            ServerInterface.Logger.Debug("Getting SERVER version");
            // The product version comes from the file attributes of the running assembly, not from
            // its assembly version.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            
            // ProductVersion has to parse as a Version. A string Version cannot read makes this
            // constructor throw.
            var version = new Version(fvi.ProductVersion);
           
            var serverVersion = version.ToString(3);
            ServerInterface.Logger.Debug("SERVER version: " + serverVersion);
            return serverVersion;
        }

        #endregion
    }
    #endregion
}
