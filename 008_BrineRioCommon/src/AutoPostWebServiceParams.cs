/*
 * Holds the serializable request and response shapes for running a script through a web service.
 * WsExecutionParameters carries the script bytes, logon choice, user and SAP or Windows
 * credentials common to each run. TxWsExecutionParameters adds document upload and timing values,
 * and QWsExecutionParameters adds record limits and per-user query settings. WsExecutionResponse
 * returns the XML data source, an ROI table, elapsed engine time, query log entries, the fetched
 * count and any error text, and the remaining classes are payloads those properties refer to.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace BrineRio.Common
{
    /// <summary>
    /// Marked [Serializable] with auto-properties, so binary serialization stores each
    /// compiler-generated backing field under a name built from the property name; renaming a
    /// property here changes that stored name and earlier payloads no longer map onto it.
    /// </summary>
    [Serializable]
    public class WsExecutionParameters
    {
        public byte[] ScriptBlob { get; set; }

        public string SapCredentials { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// IsSSOLogon and IsX509SSOLogon are separate flags, and nothing here stops both being true
        /// at once.
        /// </summary>
        public bool IsSSOLogon { get; set; }

        public bool IsX509SSOLogon { get; set; }

        public bool IsAsyncRequest { get; set; }

        public string UserName { get; set; }

        public string TargetNamespace { get; set; }

        public String RequestDocument { get; set; }

        public SapLogonProperties SapLogonProperties { get; set; }

        public WindowsCreds WindowsCreds { get; set; }

        public bool CreateWFMTrace { get; set; }
    }

    [Serializable]
    public class TxWsExecutionParameters : WsExecutionParameters
    {
        public DocumentUploadInfo DocumentUploadInfo { get; set; }

        public bool IsValidatingScript { get; set; }

        /// <summary>
        /// In ms. It means the CPU load time.
        /// Also, the Async calls will wait Ms when start.
        /// </summary>
        public int DelayForCpuPerformance { get; set; }

        public int RecordCountForBapi { get; set; }
    }

    [Serializable]
    public class QWsExecutionParameters : WsExecutionParameters
    {
        /// <summary>
        /// Nullable, so "not set" (null) stays distinct from an explicit 0.
        /// </summary>
        public int? NumberOfRecordsToFetch { get; set; }

        public bool GetRecordsCountOnly { get; set; }

        public QueryUserInfo QueryUserInfo { get; set; }
    }

    [Serializable]
    public class WsExecutionResponse
    {
        public string XmlDatasource { get; set; }

        public DataTable ROIData { get; set; }

        public long EngineElapsedTime { get; set; }

        public List<RunLogInfoStruct> LogInfoForQuery { get; set; }

        public int FetchedRecordCount { get; set; }

        public String LogMessage { get; set; }

        public string ErrorMessage { get; set; }
    }

    [Serializable]
    public class SapLogonProperties
    {
        /// <summary>
        /// Keep this property name exactly as spelled, since the serializers key the stored value
        /// on it.
        /// </summary>
        public string ApplicatioServerHost { get; set; }

        public string MessageServerHost { get; set; }

        public string MsgLogonGroup { get; set; }

        public string SAPClient { get; set; }

        public string SAPLogonLanguage { get; set; }

        public string SAPPassword { get; set; }

        public string SAPRouterString { get; set; }

        public string SAPSystem { get; set; }

        public string SAPUser { get; set; }

        public string SNC_MyName { get; set; }

        public string SNCPartnerName { get; set; }

        public string SystemNumber { get; set; }

        public bool UseSSO1 { get; set; }

        public string SNCQop { get; set; }

        public string EPLogonUrl { get; set; }

        public string EPAuthScheme { get; set; }

        public string SMUrl { get; set; }
    }

    [Serializable]
    public class DocumentUploadInfo
    {
        public string Parameters { get; set; }

        public byte[] FileBlob { get; set; }

        public string NameSpace { get; set; }
    }

    [Serializable]
    public class QueryUserInfo
    {
        public DataTable FieldsAuthorizationTable { get; set; }

        public bool AllowUserToManageStringPadding { get; set; }

        public int QueryTimeOut { get; set; }

        public int MaxNoOfRecords { get; set; }

        public bool EnableAQT { get; set; }
    }

    [Serializable]
    public class RunLogInfoStruct
    {
        /// <summary>
        /// Client is an int here while SAPClient in SapLogonProperties is a string, so copying
        /// between them needs a conversion.
        /// </summary>
        public int Client { get; set; }

        public DateTime DateTimeOfRun { get; set; }

        public int ID { get; set; }

        public string Message { get; set; }

        public int NumberOfRecords { get; set; }

        public string OutputFields { get; set; }

        public string OutputFileName { get; set; }

        public string QueryFileName { get; set; }

        public string ReasonForRun { get; set; }

        public string SAPSystem { get; set; }

        public string SelectionFields { get; set; }

        public bool Status { get; set; }

        public string TablesUsed { get; set; }

        /// <summary>
        /// TimeToExecute is a TimeSpan, whereas WsExecutionResponse.EngineElapsedTime is a plain
        /// long.
        /// </summary>
        public TimeSpan TimeToExecute { get; set; }

        public string UserName { get; set; }
    }
}
