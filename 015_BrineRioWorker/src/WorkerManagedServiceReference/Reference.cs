/*
 * Data contracts and client for the server's worker registration. WorkerManager.Start sends
 * RegisterParameters through RegisterWorker and passes the returned queue hosts and queue
 * credentials to QueueManager.InitializeQueueManager. Stop calls DeregisterWorker with the same
 * worker name.
 */
namespace BrineRio.Worker.WorkerManagedServiceReference {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [DataContractAttribute(Name="RegisterParameters", Namespace="http://talberen.com/server/")]
    public partial class RegisterParameters {
        
        /// <summary>
        /// The configured name, or the machine name when that is empty; DeregisterWorker must
        /// receive the same value.
        /// </summary>
        [DataMemberAttribute()]
        public string WorkerName { get; set; }
        
        /// <summary>
        /// Semicolon-separated list of the queues (capabilities) this worker serves.
        /// </summary>
        [DataMemberAttribute()]
        public string WorkerCapabilities { get; set; }
        
        [DataMemberAttribute()]
        public string WorkerVersion { get; set; }
    }
    
    [DataContractAttribute(Name="RegisterReturnParams", Namespace="http://talberen.com/server/")]
    public partial class RegisterReturnParams {
        
        [DataMemberAttribute()]
        public string[] QueueHosts { get; set; }
        
        [DataMemberAttribute()]
        public string QueueUserCredentials { get; set; }
    }
    
    public partial class WorkerManagedServiceClient : ClientBase<IWorkerManagedService>, IWorkerManagedService {
        
        public WorkerManagedServiceClient() {
        }
        
        /// <summary>
        /// A failure here propagates out of WorkerManager.Start, which does not catch it; Stop, by
        /// contrast, logs a DeregisterWorker failure as a warning.
        /// </summary>
        public RegisterReturnParams RegisterWorker(RegisterParameters registerParams) {
            return base.Channel.RegisterWorker(registerParams);
        }
        
        public void DeregisterWorker(string consumerName) {
            base.Channel.DeregisterWorker(consumerName);
        }
    }
}
