/*
 * Declares the WCF data contracts for multi-script transaction runs. MultiExecutionParameters
 * sends ScriptInfo entries with script and data source bytes, a connection string, a per-run
 * transaction count and a callback URL. SAPParameters carries logon fields, ServerRunnerReturn
 * brings back data, an ROI table, a status and error text, and ServiceMethod lists call names.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

#region Multi run

namespace BrineRio.Common
{
    /// <summary>
    /// With [DataContract] present, DataContractSerializer writes only members marked [DataMember]
    /// and uses the namespace as part of each contract's XML name, so changing it stops the two
    /// ends from matching.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class MultiExecutionParameters
    {
        [DataMember]
        public ScriptInfo[] TransactionScripts { get; set; }

        [DataMember]
        public string SAPConnectionString { get; set; }

        [DataMember]
        public long TransactionsPerRun { get; set; }

        [DataMember]
        public string CallBackWebServiceUrl { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class ScriptInfo
    {
        [DataMember]
        public string ScriptName { get; set; }

        [DataMember]
        public byte[] ScriptStream { get; set; }

        [DataMember]
        public string DataSourceName { get; set; }

        [DataMember]
        public byte[] DataSourceStream { get; set; }

        [DataMember]
        public string SheetName { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class SAPParameters
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public string SAPSystem { get; set; }

        [DataMember]
        public string SAPClient { get; set; }

        [DataMember]
        public string ApplicationServerHost { get; set; }

        [DataMember]
        public string SystemNumber { get; set; }

        [DataMember]
        public string MessageServerHost { get; set; }

        [DataMember]
        public string LogonGroup { get; set; }

        [DataMember]
        public string SNCPartnerName { get; set; }

        /// <summary>
        /// SNCQop is an Int32 here but a string in SapLogonProperties, so values moved between the
        /// two need a conversion.
        /// </summary>
        [DataMember]
        public Int32 SNCQop { get; set; }

        [DataMember]
        public string EPLogonUrl { get; set; }

        [DataMember]
        public string SNCMyName { get; set; }
    }

    /// <summary>
    /// Service return parameters
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Talberen.TransactionServer")]
    public class ServerRunnerReturn
    {
        /// <summary>
        /// ServerRunnerReturn uses a contract namespace different from the other classes here, so
        /// its XML elements are qualified differently.
        /// </summary>
        [DataMember]
        public byte[] DataSource { get; set; }

        [DataMember]
        public DataTable RoiDetails { get; set; }

        /// <summary>
        /// IsRequired makes DataContractSerializer throw on deserialization when StatusCode is
        /// absent, instead of leaving it at OK, the zero value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public StatusCodes StatusCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Service call method name
    /// </summary>
    public enum ServiceMethod
    {
        Run,

        RunAsync,

        RunWithSAPCreds,

        RunWithSAPCredsAsync,

        CheckStatus,

        // Other names the server's handlers use for the same methods.
        GetRequestStatus = CheckStatus,

        /// <summary>
        /// Each alias shares its target's number, e.g. SynchronousRequestWithCreds and
        /// RunWithSAPCreds are both 2, so they compare equal, a switch cannot list both, and
        /// ToString of 2 may give either name.
        /// </summary>
        SynchronousRequest = Run,

        SynchronousRequestWithCreds = RunWithSAPCreds,

        AsynchronousRequest = RunAsync,

        AsynchronousRequestWithCreds = RunWithSAPCredsAsync,

        Call = Run,

        CallAsync = RunAsync
    }

    #endregion Multi run
}
