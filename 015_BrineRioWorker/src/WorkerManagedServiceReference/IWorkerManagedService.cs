namespace BrineRio.Worker.WorkerManagedServiceReference {
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://talberen.com/server/", ConfigurationName="WorkerManagedServiceReference.IWorkerManagedService")]
    public interface IWorkerManagedService {
        
        [OperationContractAttribute(Action="http://talberen.com/server/IWorkerManagedService/RegisterWorker", ReplyAction="http://talberen.com/server/IWorkerManagedService/RegisterWorkerResponse")]
        RegisterReturnParams RegisterWorker(RegisterParameters registerParams);
        
        [OperationContractAttribute(Action="http://talberen.com/server/IWorkerManagedService/DeregisterWorker", ReplyAction="http://talberen.com/server/IWorkerManagedService/DeregisterWorkerResponse")]
        void DeregisterWorker(string consumerName);
    }
}
