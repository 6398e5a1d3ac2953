/*
 * Answers an F4 value-help lookup for a published transaction service by sending a request over a
 * message queue and returning one page of value/description pairs. It loads the stored service
 * data and resolves SAP credentials through CentralConnector from the caller's SAP and Windows
 * credentials. It then fills the execution parameters with the field name, search term, stored
 * field mapping and script. When the service has no field mapping yet, the mapping from the reply
 * is saved, so later requests send it back. An unknown service, an error message in the reply or a
 * reply with no values raises an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineRio.BusinessLogic.Common;
using BrineRio.Common;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;
using BrineRio.ServerResources;

namespace BrineRio.BusinessLogic
{
    public class TransactionF4Help
    {
        #region Public methods

        public F4HelpResult[] GetF4Help(F4HelpSearchParams searchParams, string serviceName, string userName)
        {
            ServerInterface.Logger.DebugFormat("F4 help request received for service '{0}' from user '{1}'.", serviceName, userName);
            F4HelpResult[] helpArray = null;

            // Create execution parameters
            F4HelpExecutionParams runParams = new F4HelpExecutionParams();
            // A fresh GUID per call is both the RPC correlation id and the log prefix.
            SoapRequestToBL request = new SoapRequestToBL() { RequestId = Guid.NewGuid().ToString(), UserName = userName };

            // Credentials are copied only when supplied; otherwise the properties stay null.
            TxWsExecutionParameters taServiceExecParams = new TxWsExecutionParameters
            {
                UserName = userName,
                SapLogonProperties = (searchParams.SAPCredentials == null ? null : new SapLogonProperties { SAPUser = searchParams.SAPCredentials.SAPUser, SAPPassword = searchParams.SAPCredentials.SAPPassword }),
                WindowsCreds = (searchParams.WindowsCredentials == null ? null : new WindowsCreds(searchParams.WindowsCredentials.WindowsUserName, searchParams.WindowsCredentials.WindowsPassword))
            };

            // Find sap credentials based on service name and user name (DATA MAESTRO).
            ServiceDataDao sDataDao = new ServiceDataDao();
            ServiceData serviceData = sDataDao.GetServiceData(serviceName, ProductEnum.TRANSACTION.ToString());
            if (serviceData == null)
            {
                throw new Exception(String.Format(ServerResources.ServerResources.IDS_NonExistingService, serviceName));
            }
                        
            CentralConnector connector = new CentralConnector();
            SapLogonProperties sapLogonProps = null;
            // sapLogonProps is filled through ref alongside the returned credentials, and both go
            // into runParams.
            runParams.SapCredentials = connector.GetSapCredentialsForTransaction(serviceData, request, taServiceExecParams, ref sapLogonProps, ServerInterface.ServerConfiguration.IntegratedLogon.Value);
            runParams.SapLogonProperties = sapLogonProps;

            runParams.SAPFieldName = searchParams.SAPFieldName;
            runParams.FieldMapping = serviceData.FieldMappings;

            // Chunks are numbered from 1: ChunkNumber 3 and ChunkSize 10 give minCount 20 and
            // maxCount 30, so the worker is asked for the first 30 records.
            int maxCount = searchParams.ChunkNumber * searchParams.ChunkSize;
            int minCount = (searchParams.ChunkNumber - 1) * searchParams.ChunkSize;
            runParams.WindowsCreds = taServiceExecParams.WindowsCreds;
            runParams.SearchTerm = searchParams.SearchTerm;
            runParams.RecordCount = maxCount;
            runParams.ScriptBlob = serviceData.ScriptBlob;
            runParams.IsX509SSOLogon = ServerInterface.ServerConfiguration.IntegratedLogon.X509SSO;

            ServerInterface.Logger.Debug(request.RequestId + ": Sending F4 help request using RPC client.");
            // Create F4 Help queue client
            var qReq = new QueueInfo()
            {
                QueueName = "ws.txwsf.rqq",
                Timeout = ServerInterface.ServerConfiguration.ServerQueueConfiguration.SyncRequestTimeout
            };
            IRpcHandler qClient = QueueManager.Instance.GetRpcHandler(qReq);
            // The queue's Timeout is the configured synchronous request timeout, and Call returns
            // the typed reply.
            F4HelpExecutionResponse responseObj = qClient.Call<F4HelpExecutionResponse>(request.RequestId, runParams);

            if (!String.IsNullOrEmpty(responseObj.ErrorMessage))
            {
                throw new Exception(responseObj.ErrorMessage);
            }
            Dictionary<string, string> dictFields = responseObj.DictFieldValues;

            // Update the field mapping in the database
            if (String.IsNullOrEmpty(serviceData.FieldMappings))
            {
                serviceData.FieldMappings = responseObj.FieldMappingXml;
                sDataDao.SaveOrUpdate(serviceData);
            }

            // Build the requested chunk of results
            if (dictFields != null)
            {
                // With 25 values returned and minCount 20, the array holds the 5 keys at positions
                // 20 to 24 in key order; with 20 or fewer, no array is built and null is returned.
                maxCount = dictFields.Keys.Count;
                if (maxCount > minCount)
                {
                    var fieldList = dictFields.Keys.ToList();
                    helpArray = new F4HelpResult[maxCount - minCount];

                    for (int i = minCount; i < maxCount; i++)
                    {
                        helpArray[i - minCount] = new F4HelpResult()
                        {
                            Value = fieldList[i],
                            Description = dictFields[fieldList[i]]
                        };
                    }
                }
            }
            else
            {
                throw new Exception(String.Format(ServerResources.ServerResources.IDS_F4Help_InvalidSapField, searchParams.SAPFieldName, serviceName));
            }
            return helpArray;
        }
        #endregion
    }
}
