// The central site stand-in's server runner service (WSServerRunner.asmx): the SAP servers of a
// site, the SAP logons it stores for its users and its query settings, from the data. Its licence
// answer (CheckValidLicense) always refuses.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace Central
{
    public partial class CentralSite
    {
        static Dictionary<string, Func<Call, object>> ServerRunnerMethods => new Dictionary<string, Func<Call, object>>
        {
            ["GetSAPServers"] = GetSAPServers,
            ["GetSAPUserList"] = call => SAPLogons(call).Where(logon => Lists(logon["Users"], PlainName(call["userName"]))).Select(logon => logon["SAPUser"].ToString()).ToArray(),
            ["GetRunnerDataForSystemWebServiceDev"] = call => RunnerData(call, new BrineRioTransaction()),
            ["GetServerDetails"] = call => ServerDetails(call, new SAPServerInfo()),
            ["GetRunnerDataForQuery"] = call => QueryInfo(call, RunnerData(call, new BrineRioQuery())),
            ["GetServerDetailsWithQueryInfo"] = call => QueryInfo(call, ServerDetails(call, new SAPServerInfoWithQueryInfo())),
            ["CheckValidLicense"] = call => false, // the licence answer: refused
        };

        static bool Same(object value, string text) => string.Equals(value.ToString(), text, StringComparison.OrdinalIgnoreCase);

        static string PlainName(string name) => (name ?? string.Empty).Substring((name ?? string.Empty).LastIndexOf('\\') + 1);

        static IEnumerable<DataRow> SiteRows(Call call, string table) => call.Central.Data.Tables[table].Rows.Cast<DataRow>().Where(row => Same(row["SitePath"], call.SitePath));

        /// <summary>The site's stored SAP logons on the SAP server and client the call names.</summary>
        static IEnumerable<DataRow> SAPLogons(Call call) => SiteRows(call, "SAPLogon").Where(logon => Same(logon["SystemName"], call["sapServer"]) && Same(logon["Client"], call["sapClient"]));

        /// <summary>The logon of the SAP user the call names, else the first one its user (sapUser being a user of the site) may use.</summary>
        static DataRow SAPLogon(Call call) =>
            SAPLogons(call).FirstOrDefault(logon => Same(logon["SAPUser"], call["sapUser"])) ?? SAPLogons(call).FirstOrDefault(logon => Lists(logon["Users"], PlainName(call["sapUser"])));

        /// <summary>One table, SAPServer, of the site's SAP servers (SystemName, Client) when the user is a member of the site.</summary>
        static object GetSAPServers(Call call)
        {
            var result = new DataSet("SAPServers");
            DataTable servers = result.Tables.Add("SAPServer");
            servers.Columns.Add("SystemName");
            servers.Columns.Add("Client");
            DataRow user = call.Central.FindUser(call["userName"]);
            if (user != null && Lists(user["Sites"], call.SitePath))
                foreach (DataRow server in SiteRows(call, "SAPServer"))
                    servers.Rows.Add(server["SystemName"], server["Client"]);
            return result;
        }

        /// <summary>
        /// Whether the user is a member of the site and the site has the SAP server; the server's row, or null with Error set.
        /// </summary>
        static DataRow FindServer(Call call, RunnerResult result)
        {
            DataRow user = call.Central.FindUser(call["userName"]);
            DataRow server = SiteRows(call, "SAPServer").FirstOrDefault(row => Same(row["SystemName"], call["sapServer"]) && Same(row["Client"], call["sapClient"]));
            result.IsAuthenticated = user != null && Lists(user["Sites"], call.SitePath);
            result.Error = !result.IsAuthenticated ? "User " + call["userName"] + " is not a member of this site."
                : server == null ? "SAP server " + call["sapServer"] + " client " + call["sapClient"] + " is not known to this site." : null;
            result.Success = result.Error == null;
            return result.Success ? server : null;
        }

        /// <summary>The stored SAP logon (an encrypted logon string) of sapUser on the SAP server.</summary>
        static T RunnerData<T>(Call call, T result) where T : BrineRioTransaction
        {
            if (FindServer(call, result) != null)
            {
                result.SAPCredentials = SAPLogon(call)?["Credentials"].ToString();
                result.Success = result.SAPCredentials != null;
                result.Error = result.Success ? null : "No SAP logon of " + call["sapUser"] + " is stored for " + call["sapServer"] + " client " + call["sapClient"] + ".";
            }
            return result;
        }

        /// <summary>The SAP server's connection details (columns named as the fields) and the SAP user of sapUser's logon, if any.</summary>
        static T ServerDetails<T>(Call call, T result) where T : SAPServerInfo
        {
            DataRow server = FindServer(call, result);
            if (server != null)
            {
                result.SAPUserName = SAPLogon(call)?["SAPUser"].ToString();
                Fill(result, server);
            }
            return result;
        }

        /// <summary>The site's query settings and the user's authorization fields.</summary>
        static T QueryInfo<T>(Call call, T result) where T : IQueryInfo
        {
            DataRow settings = SiteRows(call, "QuerySettings").FirstOrDefault();
            if (result.Success && settings != null)
            {
                result.TimeOut = int.Parse(settings["TimeOut"].ToString());
                result.MaxRecordsToExtract = int.Parse(settings["MaxRecordsToExtract"].ToString());
                result.AllowUserToManageStringPadding = bool.Parse(settings["AllowUserToManageStringPadding"].ToString());
                result.EnableAdaptiveQueryThrottling = bool.Parse(settings["EnableAdaptiveQueryThrottling"].ToString());
                result.AuthorizationFieldsInfo = call.Central.Data.Tables["QueryAuthorization"].Rows.Cast<DataRow>()
                    .Where(row => Same(row["UserName"], PlainName(call["userName"]))).Select(row => Fill(new QueryAuthorizationFields(), row)).ToArray();
            }
            return result;
        }

        /// <summary>Sets each text property of the result that the row has a column for.</summary>
        static T Fill<T>(T result, DataRow row)
        {
            foreach (var property in typeof(T).GetProperties().Where(property => property.PropertyType == typeof(string) && row.Table.Columns.Contains(property.Name)))
                property.SetValue(result, row[property.Name].ToString());
            return result;
        }
    }

    // The results, in the shape of the server's WSServerRunner proxy.
    [XmlType(Namespace = "http://tempuri.org/")]
    public class RunnerResult
    {
        public bool IsAuthenticated { get; set; }
        public bool Success { get; set; }
        public string Error { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BrineRioTransaction : RunnerResult
    {
        public string SAPCredentials { get; set; }
    }

    public interface IQueryInfo
    {
        bool Success { get; }
        QueryAuthorizationFields[] AuthorizationFieldsInfo { get; set; }
        bool AllowUserToManageStringPadding { get; set; }
        int TimeOut { get; set; }
        int MaxRecordsToExtract { get; set; }
        bool EnableAdaptiveQueryThrottling { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BrineRioQuery : BrineRioTransaction, IQueryInfo
    {
        public QueryAuthorizationFields[] AuthorizationFieldsInfo { get; set; }
        public bool AllowUserToManageStringPadding { get; set; }
        public int TimeOut { get; set; }
        public int MaxRecordsToExtract { get; set; }
        public bool EnableAdaptiveQueryThrottling { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class SAPServerInfo : RunnerResult
    {
        public string SAPUserName { get; set; }
        public string ApplicationServerHost { get; set; }
        public string SystemNumber { get; set; }
        public string MessageServerHost { get; set; }
        public string LogonGroup { get; set; }
        public string SNCPartnerName { get; set; }
        public string SNCQop { get; set; }
        public string EPLogonUrl { get; set; }
        public string SNCMyName { get; set; }
        public string EPAuthScheme { get; set; }
        public string SMUrl { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class SAPServerInfoWithQueryInfo : SAPServerInfo, IQueryInfo
    {
        public QueryAuthorizationFields[] AuthorizationFieldsInfo { get; set; }
        public bool AllowUserToManageStringPadding { get; set; }
        public int TimeOut { get; set; }
        public int MaxRecordsToExtract { get; set; }
        public bool EnableAdaptiveQueryThrottling { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class QueryAuthorizationFields
    {
        public string AuthorizationText { get; set; }
        public string FieldName { get; set; }
        public string FieldText { get; set; }
        public string ObjectName { get; set; }
        public string TableName { get; set; }
    }
}
