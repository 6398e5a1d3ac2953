namespace BrineRio
{
    using System.ServiceModel;

    /// <summary>
    /// Exposes various functions of the web service
    /// </summary>
    [ServiceContract]
    public interface IAutoPostService
    {
        /// <summary>
        /// Checks the web service is running by using the ping function
        /// </summary>
        [OperationContract]
        void Ping();

        /// <summary>
        /// Executes the web service using provided parameters
        /// </summary>
        /// <param name="runParameters">Set of parameter values to use when executing service</param>
        /// <returns>String with the checkout id used to monitor execution</returns>
        [OperationContract]
        string Execute(ServerRunnerParameters runParameters);

        /// <summary>
        /// Executes the web service using provided parameters
        /// </summary>
        /// <param name="runParameters">Set of parameter values to use when executing service</param>
        /// <returns>String with the checkout id used to monitor execution</returns>
        [OperationContract]
        string ExecuteMultiple(Common.MultiExecutionParameters runParameters);

        /// <summary>
        /// Same as ExecuteMultiple, but runs with the SAP credentials passed in rather than the
        /// ones configured on the server.
        /// </summary>
        [OperationContract]
        string ExecuteMultipleWithSAPCreds(Common.MultiExecutionParameters runParameters, Common.SAPParameters sapParameters);

        /// <summary>
        /// Same as ExecuteMultiple, but authenticates through the single sign-on parameters.
        /// </summary>
        [OperationContract]
        string ExecuteMultipleWithSSO(Common.MultiExecutionParameters runParameters, SSOParameters ssoParameters);

        /// <summary>
        /// Checks the parameters without posting and returns a checkout id to be polled through
        /// CheckDataPosted.
        /// </summary>
        [OperationContract]
        string Validate(Common.MultiExecutionParameters runParameters);

        /// <summary>
        /// Validation variant that uses the supplied SAP credentials.
        /// </summary>
        [OperationContract]
        string ValidateWithSAPCreds(Common.MultiExecutionParameters runParameters, Common.SAPParameters sapParameters);

        /// <summary>
        /// Validation variant that uses single sign-on.
        /// </summary>
        [OperationContract]
        string ValidateWithSSO(Common.MultiExecutionParameters runParameters, SSOParameters ssoParameters);

        /// <summary>
        /// Used to retrieve the data Posted by the user
        /// </summary>
        /// <param name="guid">The checkout Guid returned by the Execute() or ExecuteMultiple function</param>
        /// <returns>Method return object containing transaction output</returns>
        [OperationContract]
        [FaultContract(typeof(BusinessLogic.Common.ServerFault), Namespace = "http://talberen.com/server/")]
        Common.ServerRunnerReturn CheckDataPosted(string guid);

        /// <summary>
        /// Get Published Methods and Services
        /// </summary>
        /// <returns>Data Table of Service_ Name and their description</returns>
        [OperationContract]
        System.Data.DataTable GetPublishedServices(string centralUrl);
    }
}
namespace BrineRio
{
    using System.ServiceModel;
    using System.Xml.Serialization;
    using WCFExtras.Soap;

    /// <summary>
    /// WCF Interface for the forms service
    /// </summary>
    [ServiceContract(Namespace = "http://ElvotraServer")]
    [SoapHeaders]
    public interface IFormsService
    {
        /// <summary>
        /// The header is declared InOut, so it is read from the request and written back on the
        /// reply.
        /// </summary>
        [OperationContract, SoapHeader("CustomeHeader", typeof(Header), Direction = SoapHeaderDirection.InOut)]
        [System.Obsolete]
        string Publish(System.Data.DataTable serviceParams);
    }
}
namespace BrineRio
{
    using System;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Interface for META Service
    /// </summary>
    [ServiceContract]
    public interface IMetaService
    {
        /// <summary>
        /// Returns whether the service can reach its backing store; Ping only shows that the
        /// endpoint answers.
        /// </summary>
        [OperationContract]
        bool TestConnection();

        [OperationContract]
        void Ping();

        /// <summary>
        /// Lists services filtered by product and by the user who created them.
        /// </summary>
        [OperationContract]
        PublishedServiceData[] GetPublishedServices(string centralUrl,ProductEnum productId, string serviceCreater);

        /// <summary>
        /// Same listing as GetPublishedServices, but takes its filters as one data contract.
        /// </summary>
        [OperationContract]
        PublishedServiceData[] GetPublishedServicesList(GetPublishedServiceData objGetPublishedServiceData);

        /// <summary>
        /// Returns one entry for each search criterion given.
        /// </summary>
        [OperationContract]
        PublishedServiceData[] GetSpecificServices(ServiceSearchInfo[] objServiceSearchInfo);

        /// <summary>
        /// Looks a service up by its identifier instead of by name.
        /// </summary>
        [OperationContract]
        PublishedServiceData GetSpecificService(Guid serviceId);

        /// <summary>
        /// Deletion is keyed by name and product, so a name alone may be ambiguous across products.
        /// </summary>
        [OperationContract]
        bool DeletePublishedService(string serviceName, ProductEnum productID, string userName);

        /// <summary>
        /// Returns ROI data for the session, at most batchSize records in each call.
        /// </summary>
        [OperationContract]
        string GetROIData(int batchSize, ProductEnum productID, Guid sessionID);

        /// <summary>
        /// Removes the ROI data stored for the session once it has been read.
        /// </summary>
        [OperationContract]
        void DeleteRoiData(ProductEnum productID, Guid sessionID);

        /// <summary>
        /// cacheTimeout only has an effect when enableCache is true.
        /// </summary>
        [OperationContract]
        bool UpdateCacheStatus(string serviceName, bool enableCache, int cacheTimeout);

        /// <summary>
        /// Version string of the running server, for client compatibility checks.
        /// </summary>
        [OperationContract]
        string GetServerVersion();

    }
}
namespace BrineRio
{
    using System;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Exposes various functions of the web service
    /// </summary>
    [ServiceContract]
    public interface IQueryService
    {

        /// <summary>
        /// Publishes the specified query.
        /// </summary>
        /// <param name="publishParams">Query Publish Parameters.</param>
        [OperationContract]
        string Publish(QueryPublishParameters publishParams);

        /// <summary>
        /// Processes the specified MSG.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Process(Message msg);

        /// <summary>
        /// The explicit Action routes status requests here; every other action falls through to the
        /// "*" handler Process.
        /// </summary>
        [OperationContract(Action = "http://talberen.com/server/GetRequestStatus", ReplyAction = "*")]
        Message GetRequestStatus(Message msg);

        /// <summary>
        /// Used to call a Query
        /// </summary>
        [OperationContract]
        string RunQuery(Common.QueryRunnerParameters runParams);


        /// <summary>
        /// Executes the query
        /// </summary>
        /// <param name="runParams">The run parameters.</param>
        [OperationContract]
        string ExecuteQuery(Common.ExecuteQueryParameters runParams);

        /// <summary>
        /// Query execution using the supplied SAP credentials.
        /// </summary>
        [OperationContract]
        string ExecuteQueryWithSAPCreds(Common.ExecuteQueryParameters runParams, Common.SAPParameters sapParameters);


        /// <summary>
        /// Query execution using single sign-on.
        /// </summary>
        [OperationContract]
        string ExecuteQueryWithSSO(Common.ExecuteQueryParameters runParams, SSOParameters ssoParameters);

        /// <summary>
        /// Used to retrieve the data Posted by the user
        /// </summary>
        /// <param name="guid">The checkout Guid returned by the Execute() function</param>
        /// <returns>Method return containing the transaction output</returns>
        [OperationContract]
        [FaultContract(typeof(BusinessLogic.Common.ServerFault), Namespace = "http://talberen.com/server/")]
        Common.QueryRunnerReturn CheckDataQueried(string guid); 

    }
}
namespace BrineRio
{
    using BusinessLogic.Common;
    using System;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System.ServiceModel.Channels;
    using WCFExtras.Soap;

    /// <summary>
    /// Exposes various functions of the web service
    /// </summary>
    [ServiceContract(Namespace = "http://talberen.com/server")]
    [SoapHeaders]
    public interface ITransactionService
    {
        /// <summary>
        /// Publishes the specified service params.
        /// </summary>
        /// <param name="serviceParams">The service params.</param>
        [OperationContract, SoapHeader("CustomeHeader", typeof(Header), Direction = SoapHeaderDirection.InOut)]
        string Publish(TransactionPublishParameters serviceParams);

        /// <summary>
        /// Processes the specified MSG.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Process(Message msg);

        /// <summary>
        /// The explicit Action takes priority over the "*" wildcard on Process, so status requests
        /// never reach Process.
        /// </summary>
        [OperationContract(Action = "http://talberen.com/server/GetRequestStatus", ReplyAction = "*")]
        Message GetRequestStatus(Message msg);

        /// <summary>
        /// Gets the F4 help.
        /// </summary>
        /// <param name="searchParams">The search params.</param>
        [OperationContract]
        F4HelpResult[] GetF4Help(F4HelpSearchParams searchParams);
    }
}
namespace BrineRio
{
    using System;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using WCFExtras.Soap;

    /// <summary>
    /// WCF Interface for the Worker Managed service
    /// </summary>
    [ServiceContract(Namespace = "http://talberen.com/server/")]
    public interface IWorkerManagedService
    {
        /// <summary>
        /// Lets a worker register with the Central COmmunicator
        /// </summary>
        /// <param name="registerParams">Set of parameters defining the service being worked with</param>
        [OperationContract]
        RegisterReturnParams RegisterWorker(RegisterParameters registerParams);

        /// <summary>
        /// Lets a worker deregister from the Central Communicator
        /// </summary>
        /// <param name="consumerName">URI of the consumer to deregister</param>
        [OperationContract]
        void DeregisterWorker(string consumerName);
    }
}
