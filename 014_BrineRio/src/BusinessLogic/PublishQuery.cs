/*
 * Publishes a query service and records it in the database. It first looks up a stored service
 * with the same name and the QUERY product type. It refuses to continue unless overwriting is
 * allowed and the stored central URL, SAP server and SAP client match the request. It then sends
 * the query script to a worker over a synchronous RPC queue call. Only after a reply with no error
 * does it fill the service record from the request and the reply, and pass it to Update. A failed
 * publish therefore never writes to the database.
 */
namespace BrineRio.BusinessLogic
{
    using System;

    using BrineRio.Common;
    using BrineRio.DataAccess.DataInterface;
    using BrineRio.DataAccess.Repositories;
    using BrineRio.QueueManagement;
    using BrineRio.ServerResources;
    using BrineRio.TalberenCentralService;

    /// <summary>
    /// Publish query service class
    /// </summary>
    public class PublishQuery
    {
        /// <summary>
        /// Initializes a new instance of the PublishQuery class
        /// </summary>
        internal PublishQuery()
        {
        }

        /// <summary>
        /// Needs a CallerIdentity to be available, because the record's CreatedUser is read from it
        /// near the end; pstrServiceUrl is stored unchanged as the record's ServiceUrl.
        /// </summary>
        internal void Publish(QueryPublishParameters pobjPublishParams, string pstrServiceUrl)
        {
            ServerInterface.Logger.Debug("Checking database for the existence of service: " + pobjPublishParams.ServiceName);
            ServiceDataDao objServiceDataDao = new ServiceDataDao();
            AbstractNHibernateDao<ServiceStatus, int> objServiceStatus = new AbstractNHibernateDao<ServiceStatus, int>();
            AbstractNHibernateDao<ServiceType, int> objServiceType = new AbstractNHibernateDao<ServiceType, int>();

            ServiceType serviceType;
            ServiceStatus status;
            ServiceData objServiceData = null;
            // The lookup key is the service name together with the QUERY product name, so a
            // service of another product with the same name is not found here.
            objServiceData = objServiceDataDao.GetServiceData(pobjPublishParams.ServiceName, ProductEnum.QUERY.ToString());
            if (objServiceData != null)
            {
                // An existing service may be replaced only when overwrite is on and all three
                // identifying fields match, ignoring case. For example, with overwrite on and
                // matching URL and server but client "200" against a stored "100", the exception
                // is thrown and nothing is published.
                if (!pobjPublishParams.OverwriteEnabled || !objServiceData.CentralUrl.Equals(pobjPublishParams.CentralSiteUrl, StringComparison.InvariantCultureIgnoreCase) || !objServiceData.SapServer.Equals(pobjPublishParams.SapSystem, StringComparison.InvariantCultureIgnoreCase) || !objServiceData.SapClient.Equals(pobjPublishParams.SapClient, StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new Exception(string.Format(ServerResources.IDS_ExistingService, objServiceData.CentralUrl, objServiceData.SapServer, objServiceData.SapClient));
                }
            }
            else
            {
                // No stored service exists, so a new record is filled in below and handed to the
                // same Update call as an existing one.
                objServiceData = new ServiceData();
            }

            PublishQParameters publishParameters = new PublishQParameters()
            {
                ProductType = ProductEnum.QUERY.ToString(),
                ServiceName = pobjPublishParams.ServiceName,
                ScriptBlob = pobjPublishParams.QueryStream,
                IsGenerateAsyncMethods = pobjPublishParams.GenerateAsyncMethods,
                IsIntegratedLogon = ServerInterface.ServerConfiguration.IntegratedLogon.Value,
                IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO
            };

            // The fresh GUID identifies this RPC call and prefixes its log lines; it is not stored
            // with the service.
            string requestId = Guid.NewGuid().ToString();
            ServerInterface.Logger.Debug(requestId + ": Publishing Query Service using RPC client.");
            // The call blocks for at most the server's configured synchronous request timeout.
            IRpcHandler reqHandler = QueueManager.Instance.GetRpcHandler(new QueueInfo() { QueueName = "ws.alwsp.rqq", Timeout = ServerInterface.ServerConfiguration.ServerQueueConfiguration.SyncRequestTimeout });
            PublishQResponse publishResponse = reqHandler.Call<PublishQResponse>(requestId, publishParameters);
            // A non-empty ErrorMessage means the worker failed; throwing here, before any record
            // field is set, leaves an existing record untouched.
            if (!string.IsNullOrEmpty(publishResponse.ErrorMessage))
            {
                throw new Exception(publishResponse.ErrorMessage);
            }

            ServerInterface.Logger.Debug(pobjPublishParams.ServiceName + ": WSDL is created.");

            // Both lookups use fixed ids, so every published query gets the same status and
            // service type rows.
            status = objServiceStatus.GetById(1, false);
            serviceType = objServiceType.GetById(2, false);

            // The central URL is stored lower-cased; the check above compares without regard to
            // case, so a later republish still matches.
            objServiceData.CentralUrl = pobjPublishParams.CentralSiteUrl.ToLowerInvariant();
            // CreatedTime is reset to now even when an existing record is overwritten.
            objServiceData.CreatedTime = DateTime.Now;
            // Works only inside a WCF operation, which gives the caller's identity.
            objServiceData.CreatedUser = ServerInterface.CallerIdentity.Name;
            objServiceData.SapClient = pobjPublishParams.SapClient;
            objServiceData.SapServer = pobjPublishParams.SapSystem;
            objServiceData.ServiceDescription = pobjPublishParams.ServiceDescription;
            objServiceData.ServiceName = pobjPublishParams.ServiceName;
            objServiceData.ServiceUrl = pstrServiceUrl;
            objServiceData.ServiceStatus = status;
            // The stored script is the one returned by the worker, not the QueryStream that was
            // sent.
            objServiceData.ScriptBlob = publishResponse.ModifiedScriptBlob;
            objServiceData.ServiceType = serviceType;
            objServiceData.WSDL = publishResponse.GeneratedWsdl;
            objServiceData.SapUser = pobjPublishParams.SapUser;
            // Published query services always have the GUI turned off.
            objServiceData.GuiEnabled = false;
            objServiceData.EnableCache = pobjPublishParams.EnableCache;
            objServiceData.CacheTimeout = pobjPublishParams.CacheTimeout;
            objServiceData.ScriptUrl = pobjPublishParams.QueryScriptUrl;
            objServiceData.ScriptVersion = pobjPublishParams.QueryScriptVersion;
            objServiceData.SystemUsageLevel = pobjPublishParams.SystemUsageLevel;
            objServiceDataDao.Update(objServiceData);

            ServerInterface.Logger.Debug(pobjPublishParams.ServiceName + ": Service information is added in database.");
        }
    }
}
