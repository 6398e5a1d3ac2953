/*
 * Publishes a TXR transaction script as a service and records it in the database. It first looks
 * up a stored service with the same name and the transaction product type. A match blocks the
 * publish unless overwrite is enabled and the stored central URL, SapServer and SapClient all
 * equal the request, ignoring case. The script then goes to a worker over a queue RPC call. Only
 * after a reply with no error are the worker's results written back through a single Update call.
 * That call both creates a new record and overwrites an existing one, and a failed call leaves the
 * database untouched by this method.
 */
using System;

using System.ServiceModel;
using BrineRio.Common;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;

namespace BrineRio.BusinessLogic
{
    /// <summary>
    /// Handles publish request for TXR files. Checks the database for an existing service with the same name. Raises exception if one is found that cannot be overwritten.
    /// </summary>
    internal class PublishTxR
    {
        internal PublishTxR()
        {
        }

        /// <summary>
        /// Publishes the service.
        /// </summary>        
        /// <param name="pobjPublishParams">Object of TransactionPublishParameters class containing publish request parameters.</param>  
        /// <param name="pstrServiceUrl">Service end point URL.</param>
        internal void Publish(TransactionPublishParameters pobjPublishParams,string pstrServiceUrl)
        {
            ServerInterface.Logger.Debug("Checking database for the existence of service: " + pobjPublishParams.ServiceName);

            // The status and type data-access objects are used only at the end, to load the lookup
            // rows attached to the record.
            ServiceDataDao objServiceDao = new ServiceDataDao();
            AbstractNHibernateDao<ServiceStatus, int> objStatusDao = new AbstractNHibernateDao<ServiceStatus, int>();
            AbstractNHibernateDao<ServiceType, int> objServiceTypeDao = new AbstractNHibernateDao<ServiceType, int>();          
                        
            //Get existing service with same name which is published in specified SAP system with same client and the specified central.
            ServiceData objServiceData = null;
            // The lookup passes the service name together with the name of the transaction product
            // enum value; null means there is nothing to overwrite.
            objServiceData = objServiceDao.GetServiceData(pobjPublishParams.ServiceName, ProductEnum.TRANSACTION.ToString());
            if (objServiceData != null)
            {
                // Any single mismatch throws. For example, with overwrite enabled and the same
                // central URL and SapServer but a different SapClient, the publish is refused and
                // nothing is sent to the worker.
                if (!pobjPublishParams.OverwriteEnabled ||     
                    !objServiceData.CentralUrl.Equals(pobjPublishParams.CentralUrl, StringComparison.InvariantCultureIgnoreCase) ||
                    !objServiceData.SapServer.Equals(pobjPublishParams.SapSystem, StringComparison.InvariantCultureIgnoreCase) ||
                    !objServiceData.SapClient.Equals(pobjPublishParams.SapClient, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The message is filled with the stored record's values, not the requested
                    // ones, so the caller sees where the existing service lives.
                    throw new Exception(string.Format(ServerResources.ServerResources.IDS_ExistingService, objServiceData.CentralUrl, objServiceData.SapServer, objServiceData.SapClient));
                }
            }
            else
            {
                // A fresh entity; every field the service needs is assigned below before Update.
                objServiceData = new ServiceData();
            }

            //Create publish request parameters.
            PublishQParameters publshParams = new PublishQParameters()
            {
                ProductType = ProductEnum.TRANSACTION.ToString(),
                ServiceName = pobjPublishParams.ServiceName,
                ScriptBlob = pobjPublishParams.TxRFile,
                IsGenerateAsyncMethods = pobjPublishParams.GenerateAsyncMethods,
                IsIntegratedLogon = ServerInterface.ServerConfiguration.IntegratedLogon.Value,
                IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO
            };

            // A new GUID per publish correlates the RPC call with the log lines that follow.
            string requestId = Guid.NewGuid().ToString();

            ServerInterface.Logger.Debug(requestId + ": Publishing Transaction Service using RPC client.");
            // The call blocks until a reply arrives or the configured synchronous timeout passes.
            var queueInfo = new QueueInfo { QueueName = "ws.alwsp.rqq", Timeout = ServerInterface.ServerConfiguration.ServerQueueConfiguration.SyncRequestTimeout };
            IRpcHandler rpcClient = QueueManager.Instance.GetRpcHandler(queueInfo);
            var resposne = rpcClient.Call<PublishQResponse>(requestId, publshParams);

            // A non-empty worker error aborts before any database write, so an existing record
            // stays as it was.
            if (!string.IsNullOrEmpty(resposne.ErrorMessage))
            {
                throw new Exception(resposne.ErrorMessage);
            }

            // Both lookup rows are fetched by casting enum values to int, which relies on those
            // values matching the stored ids.
            ServiceStatus objServiceActiveStatus = objStatusDao.GetById((int)ServiceStatusEnum.Active, false);
            ServiceType objServiceType = objServiceTypeDao.GetById((int)ProductEnum.TRANSACTION, false);

            // The central URL is stored lower-cased, and the overwrite check at the top compares
            // it case-insensitively.
            objServiceData.CentralUrl = pobjPublishParams.CentralUrl.ToLowerInvariant();
            // On overwrite, creation time and user are replaced. The user comes from the caller's
            // identity as the transport gives it (ServerInterface.CallerIdentity).
            objServiceData.CreatedTime = DateTime.Now;
            objServiceData.CreatedUser = ServerInterface.CallerIdentity.Name;
            objServiceData.SapClient = pobjPublishParams.SapClient;
            objServiceData.SapServer = pobjPublishParams.SapSystem;
            objServiceData.SapUser = pobjPublishParams.SapUser;
            objServiceData.ServiceDescription = pobjPublishParams.ServiceDescription;
            objServiceData.ServiceName = pobjPublishParams.ServiceName;
            // The endpoint URL comes from the method argument, not from the publish parameters.
            objServiceData.ServiceUrl = pstrServiceUrl;
            objServiceData.GuiEnabled = resposne.IsGuiEnabled;
            objServiceData.ServiceStatus = objServiceActiveStatus;
            // The stored script, WSDL and field mappings are the worker's generated output, not
            // the uploaded TxRFile.
            objServiceData.ScriptBlob = resposne.ModifiedScriptBlob;
            objServiceData.ServiceType = objServiceType;
            objServiceData.WSDL = resposne.GeneratedWsdl;
            objServiceData.ScriptUrl = pobjPublishParams.TxrScriptName;
            objServiceData.FieldMappings = resposne.FieldsMappingXml;

            objServiceDao.Update(objServiceData);

            ServerInterface.Logger.Debug(pobjPublishParams.ServiceName + ": Service information is added in database.");
        }
    }
}
