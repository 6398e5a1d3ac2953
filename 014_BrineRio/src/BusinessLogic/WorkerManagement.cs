/*
 * Keeps the database's worker records in step with the workers actually connected to the queue
 * server. Timer_Elapsed first deletes the records of workers that are no longer connected and then
 * checks the subscriptions. Each step has its own try, so a failure in the first does not stop the
 * second. RegisterConsumer replaces a worker's record with the capabilities it announces and
 * subscribes to them through SubscriptionManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;

namespace BrineRio.BusinessLogic
{
    public class WorkerManagement
    {
        #region Internal methods

        internal void Timer_Elapsed(object sender)
        {
            try
            {
                ServerInterface.Logger.Debug("Timer job execution.");
                ConsumerInfoDao consumerDao = new ConsumerInfoDao();

                // Get the connected consumers from the queue manager
                List<string> consumerList = QueueManager.Instance.GetConnectionList(ServerInterface.ServerConfiguration.ServerQueueConfiguration.ManagementPort);
                // Get the consumers from database
                IList<String> localDBConsumerList = consumerDao.GetAllWorkers();

                // Check for consumers which are connected to server 
                foreach (string workerName in localDBConsumerList)
                {
                    // Names match exactly and case-sensitively against the connection list read
                    // from the management port; a database worker missing from it is deleted.
                    if (!consumerList.Contains(workerName))
                    {
                        // Remove the disconnected consumer from database
                        RemoveConsumerFromDb(workerName);
                    }
                }
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Warn("Error occurred during timer job", ex);
            }

            try
            {
                SubscriptionManager.CheckSubscriptions();
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error occurred during checking subscriptions", ex);
            }
        }

        internal void RegisterConsumer(RegisterParameters registerParams)
        {
            // Update the database with the consumer information
            ConsumerInfoDao consumerDao = new ConsumerInfoDao();
            ConsumerInfo consumerData = null;

            consumerData = consumerDao.GetByConsumerName(registerParams.WorkerName);
            // The old record is deleted first, so re-registration replaces the capabilities
            // instead of merging them.
            if (consumerData != null)
            {
                ServerInterface.Logger.DebugFormat("Worker '{0}' is already registered.", registerParams.WorkerName);
                consumerDao.DeleteConsumer(consumerData.ConsumerName);
            }

            consumerData = new ConsumerInfo();
            consumerData.ConsumerName = registerParams.WorkerName;
            consumerData.Capabilities = new List<WorkerCapabilities>();
            // Split keeps empty parts: "TXSERVICES;QSAUTOPOST;" stores three capabilities, the
            // last one empty, which AddSubscriptions ignores; WorkerCapabilities must not be null.
            string[] capabilities = registerParams.WorkerCapabilities.Split(';');
            foreach (string capability in capabilities)
            {
                consumerData.Capabilities.Add(new WorkerCapabilities() { ConsumerName = registerParams.WorkerName, CapabilityType = capability });
            }

            consumerDao.SaveOrUpdate(consumerData);
            // Subscriptions are added only after the save, so a failed save opens no new
            // subscription.
            SubscriptionManager.AddSubscriptions(registerParams.WorkerCapabilities.Split(';'));
            ServerInterface.Logger.Debug(registerParams.WorkerName + " has been registered in the Manager");
        }

        internal void RemoveConsumerFromDb(string consumerName)
        {
            ConsumerInfoDao consumerDao = new ConsumerInfoDao();
            consumerDao.DeleteConsumer(consumerName);
            ServerInterface.Logger.Debug(consumerName + " has been deleted from database.");
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns the names of all consumer records, in the order GetAll returns them.
        /// </summary>
        private List<string> GetConsumerNameFromDB()
        {
            ConsumerInfoDao consumerDao = new ConsumerInfoDao();

            // Get the list from database
            List<ConsumerInfo> _consumerList = consumerDao.GetAll();

            // Collect the consumer names
            List<string> consumerNameList = new List<string>();
            foreach (ConsumerInfo consumerData in _consumerList)
            {
                consumerNameList.Add(consumerData.ConsumerName);
            }
            return consumerNameList;
        }
        #endregion
    }
}
