/*
 * Declares WCF data contracts for query runs. QueryRunnerParameters describes one query with its
 * script, data file, limits and callback. ExecuteQueryParameters describes several, moving the
 * timeout and record limit into each QueryScriptInfo and adding UserCredentials. Both use
 * QueryAuthorizationField and QueryInputParameters arrays. QueryRunnerReturn brings back data
 * source bytes, a status, error text and ROI details, both as one QueryRoiDetails and as an array.
 */
using System;
using System.Runtime.Serialization;

#region Query run

namespace BrineRio.Common
{
    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class QueryRunnerParameters
    {
        [DataMember]
        public byte[] QueryScript { get; set; }

        [DataMember]
        public byte[] DataFile { get; set; }

        [DataMember]
        public string QueryScriptUrl { get; set; }

        [DataMember]
        public string SapConnectionString { get; set; }

        [DataMember]
        public QueryAuthorizationField[] AuthorizationFields { get; set; }

        [DataMember]
        public QueryInputParameters[] InputFiles { get; set; }

        /// <summary>
        /// An int member missing from the message keeps its default, so an omitted timeout arrives
        /// as 0.
        /// </summary>
        [DataMember]
        public int QueryTimeOut { get; set; }

        [DataMember]
        public int MaxRecordsToExtract { get; set; }

        [DataMember]
        public bool EnableAdaptiveQueryThrottling { get; set; }

        [DataMember]
        public string RunInfoXML { get; set; }

        [DataMember]
        public string CallBackWebServiceUrl { get; set; }

        /// <summary>
        /// This value for user to control the ExtractionResult Matrix
        /// </summary>
        [DataMember]
        public bool AllowUserToManageStringPadding { get; set; }
    }

    #region Multi Query

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class ExecuteQueryParameters
    {
        /// <summary>
        /// Unlike QueryRunnerParameters, the timeout and record limit live in each QueryScriptInfo,
        /// so every script in the array carries its own values.
        /// </summary>
        [DataMember]
        public QueryScriptInfo[] QueryScripts { get; set; }

        [DataMember]
        public string SapConnectionString { get; set; }

        [DataMember]
        public QueryAuthorizationField[] AuthorizationFields { get; set; }

        [DataMember]
        public QueryInputParameters[] InputFiles { get; set; }

        [DataMember]
        public bool EnableAdaptiveQueryThrottling { get; set; }

        [DataMember]
        public string RunInfoXML { get; set; }

        [DataMember]
        public string CallBackWebServiceUrl { get; set; }

        /// <summary>
        /// This value for user to control the ExtractionResult Matrix
        /// </summary>
        [DataMember]
        public bool AllowUserToManageStringPadding { get; set; }

        /// <summary>
        /// Only the multi-query contract has UserCredentials; QueryRunnerParameters relies on its
        /// connection string alone.
        /// </summary>
        [DataMember]
        public UserCredentials UserCredentials { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class UserCredentials
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class QueryScriptInfo
    {
        [DataMember]
        public byte[] QueryScript { get; set; }

        [DataMember]
        public string QueryScriptName { get; set; }

        [DataMember]
        public byte[] Datasource { get; set; }

        [DataMember]
        public string DatasourceName { get; set; }

        [DataMember]
        public int QueryTimeOut { get; set; }

        [DataMember]
        public int MaxRecordsToExtract { get; set; }
    }

    #endregion Multi Query

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class QueryAuthorizationField
    {
        /// <summary>
        /// These five property names equal the column names held by AuthorizationFieldColumns.
        /// </summary>
        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public string ObjectName { get; set; }

        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public string FieldText { get; set; }

        [DataMember]
        public string AuthorizationText { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class QueryInputParameters
    {
        [DataMember]
        public byte[] InputFile { get; set; }

        [DataMember]
        public string InputFileName { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class QueryRunnerReturn
    {
        /// <summary>
        /// ExecutionId has no [DataMember], so DataContractSerializer leaves it out and it arrives
        /// null at the other end, while binary serialization under [Serializable] still stores it.
        /// </summary>
        public string ExecutionId { get; set; }

        [DataMember]
        public byte[] DataSource { get; set; }

        [DataMember]
        public QueryRoiDetails RoiDetails { get; set; }

        /// <summary>
        /// Unlike ServerRunnerReturn this is not IsRequired, so a message without it deserializes
        /// as OK, the zero value of StatusCodes.
        /// </summary>
        [DataMember]
        public StatusCodes StatusCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// RoiData is an array of the same type as RoiDetails, so a return can carry one record,
        /// several, or both.
        /// </summary>
        [DataMember]
        public QueryRoiDetails[] RoiData { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://contracts.example/server/")]
    public class QueryRoiDetails
    {
        [DataMember]
        public string QueryFileName { get; set; }

        [DataMember]
        public DateTime DateTimeOfRun { get; set; }

        [DataMember]
        public string SAPSystem { get; set; }

        [DataMember]
        public string SAPClient { get; set; }

        [DataMember]
        public string SAPUser { get; set; }

        [DataMember]
        public int NumberOfRecords { get; set; }

        [DataMember]
        public string TalberenUserName { get; set; }

        /// <summary>
        /// DataContractSerializer writes TimeSpan as an XML duration, e.g. 90 seconds becomes
        /// PT1M30S.
        /// </summary>
        [DataMember]
        public TimeSpan TimeToExecute { get; set; }

        [DataMember]
        public string OutputFileName { get; set; }

        [DataMember]
        public string ReasonForRun { get; set; }

        [DataMember]
        public string TablesUsed { get; set; }

        [DataMember]
        public string OutputFields { get; set; }

        [DataMember]
        public string SelectionFields { get; set; }

        [DataMember]
        public string UnattendedLogMessage { get; set; }

        /// <summary>
        /// The spelling matches QueryRoiColumns.TimeOfOccurence, so the two names stay equal.
        /// </summary>
        [DataMember]
        public DateTime TimeOfOccurence { get; set; }
    }
}

#endregion Query run
