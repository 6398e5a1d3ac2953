using System.ServiceModel;
using BrineRio.BusinessLogic;

namespace BrineRio
{
    /// <summary>
    /// Registers the workers: a worker's record and the subscriptions its capabilities need, and
    /// the queue hosts and (encrypted) queue credentials it connects with.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class WorkerManagedService : IWorkerManagedService
    {
        public RegisterReturnParams RegisterWorker(RegisterParameters registerParams)
        {
            new WorkerManagement().RegisterConsumer(registerParams);
            return new RegisterReturnParams
            {
                QueueHosts = ServerInterface.ServerConfiguration.ServerQueueConfiguration.QueueHosts.GetAllHosts(),
                QueueUserCredentials = ServerInterface.GetCredentialsFromDB()
            };
        }

        public void DeregisterWorker(string consumerName)
        {
            new WorkerManagement().RemoveConsumerFromDb(consumerName);
        }
    }
}
