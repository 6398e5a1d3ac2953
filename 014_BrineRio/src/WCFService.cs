/*
 * Declares the WCF data contracts the server's operations exchange: worker registration and its
 * reply, service publishing and lookup, runner parameters and SSO credentials. Only members marked
 * DataMember are serialized. The contract namespace and the member names together define the XML a
 * client must send, so renaming either one breaks existing callers.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BrineRio.Common;
using System.Runtime.Serialization;

namespace BrineRio
{
    /// <summary>
    /// With an explicit Namespace, the XML uses it regardless of the CLR namespace the class sits
    /// in.
    /// </summary>
    [DataContract(Namespace = @"http://talberen.com/server/")]
    public class SSOParameters
    {
        [DataMember] public string WindowsUserName { get; set; }
        [DataMember] public string WindowsPassword { get; set; }
        [DataMember] public SAPParameters SAPParameters { get; set; }
    }

    /// <summary>
    /// This contract declares a namespace different from the other explicit ones here, and clients
    /// must use exactly that one.
    /// </summary>
    [DataContract(Namespace = @"http://schemas.datacontract.org/2004/07/Talberen.TransactionServer")]
    public class ServerRunnerParameters
    {
        #region Public parameters

        [DataMember] public byte[] TxRFile { get; set; }
        [DataMember] public byte[] DataSource { get; set; }
        [DataMember] public string ScriptName { get; set; }
        [DataMember] public string DataSourceName { get; set; }
        [DataMember] public string SheetName { get; set; }

        // CONNECTION STRING [EXCEL FILE NAME]
        [DataMember] public string ConnectionString { get; set; }

        [DataMember]
        public long TransactionPerRun { get; set; }

        [DataMember]
        public String CallBackWebServiceUrl { get; set; }

        #endregion
    }

    /// <summary>
    /// With no Namespace given, the default datacontract.org namespace derived from the CLR
    /// namespace BrineRio applies, so moving the class changes its wire format.
    /// </summary>
    [DataContract]
    public class PublishedServiceData
    {
        [DataMember]
        public Guid ServiceId { get; set; }
        [DataMember]
        public string ServiceName { get; set; }
        [DataMember]
        public string ServiceDescription { get; set; }
        [DataMember]
        public string ServiceUrl { get; set; }
        [DataMember]
        public string ServicePublisher { get; set; }
        [DataMember]
        public string SapServer { get; set; }
        [DataMember]
        public string SapClient { get; set; }
        // Adhoc - Caching options
        [DataMember]
        public bool CachingEnabled { get; set; }
        [DataMember]
        public int CacheTimeout { get; set; }
        /// <summary>
        /// IsRequired makes deserialization fail when ProductId is absent; the other members just
        /// keep their defaults.
        /// </summary>
        [DataMember(IsRequired = true)]
        public ProductEnum ProductId { get; set; }

        // Added for CS
        [DataMember]
        public string SystemPostUser { get; set; }

        // added for script zip upload
        [DataMember]
        public string ScriptName { get; set; }
    }

    [DataContract(Namespace = @"http://talberen.com/server/")]
    public class GetPublishedServiceData
    {
        [DataMember]
        public string CentralUrl { get; set; }
        [DataMember]
        public ProductEnum ProductId { get; set; }
        [DataMember]
        public string CreatedUser { get; set; }
        [DataMember]
        public string ServiceName { get; set; }
    }

    [DataContract(Namespace = @"http://talberen.com/server/")]
    public class ServiceSearchInfo
    {
        [DataMember]
        public string ServiceName { get; set; }
        [DataMember]
        public ProductEnum ProductId { get; set; }
    }

    /// <summary>
    /// Uses the same derived default namespace as PublishedServiceData.
    /// </summary>
    [DataContract]
    public class QueryPublishParameters
    {
        // General information
        [DataMember]
        public string ServiceName { get; set; }
        [DataMember]
        public string ServiceDescription { get; set; }

        // Query specific information
        [DataMember]
        public byte[] QueryStream { get; set; }
        [DataMember]
        public string SapSystem { get; set; }
        [DataMember]
        public string SapClient { get; set; }
        [DataMember]
        public string SapUser { get; set; }
        [DataMember]
        public string CentralSiteUrl { get; set; }
        [DataMember]
        public string QueryScriptUrl { get; set; }
        [DataMember]
        public string QueryScriptVersion { get; set; }

        // Server-side options
        [DataMember]
        public bool EnableCache { get; set; }
        [DataMember]
        public int CacheTimeout { get; set; }
        [DataMember]
        public bool OverwriteEnabled { get; set; }
        [DataMember]
        public bool GenerateAsyncMethods { get; set; }
        [DataMember]
        public string SystemUsageLevel { get; set; }

    }

    [DataContract(Namespace = @"http://talberen.com/server/")]
    public class RegisterParameters
    {
        [DataMember]
        public string WorkerName { get; set; }
        /// <summary>
        /// A ';'-separated list; RegisterConsumer splits it to store each capability and to pass
        /// the names to AddSubscriptions, where only known names open queue subscriptions.
        /// </summary>
        [DataMember]
        public string WorkerCapabilities { get; set; }
        [DataMember]
        public string WorkerVersion { get; set; }

    }

    [DataContract(Namespace = @"http://talberen.com/server/")]
    public class RegisterReturnParams
    {
        [DataMember]
        public string[] QueueHosts { get; set; }
        [DataMember]
        public string QueueUserCredentials { get; set; }
    }
}
