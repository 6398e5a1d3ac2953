namespace BrineRio.TalberenCentralService {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSServerRunnerSoap", Namespace="http://tempuri.org/")]
    public partial class WSServerRunner : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public WSServerRunner() {
            this.Url = global::BrineRio.Properties.Settings.Default.BrineRio_TalberenCentralService_WSServerRunner;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetRunnerDataForSystemWebServiceDev", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BrineRioTransaction GetRunnerDataForSystemWebServiceDev(string centralUrl, string userName, string sapUser, string sapServer, string sapClient) {
            object[] results = this.Invoke("GetRunnerDataForSystemWebServiceDev", new object[] {
                        centralUrl,
                        userName,
                        sapUser,
                        sapServer,
                        sapClient});
            return ((BrineRioTransaction)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetServerDetails", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SAPServerInfo GetServerDetails(string centralUrl, string userName, string sapServer, string sapClient, string sapUser) {
            object[] results = this.Invoke("GetServerDetails", new object[] {
                        centralUrl,
                        userName,
                        sapServer,
                        sapClient,
                        sapUser});
            return ((SAPServerInfo)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetRunnerDataForQuery", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BrineRioQuery GetRunnerDataForQuery(string centralUrl, string userName, string sapUser, string sapServer, string sapClient, string scriptUrl, string scriptVersion, string systemUsageLevel) {
            object[] results = this.Invoke("GetRunnerDataForQuery", new object[] {
                        centralUrl,
                        userName,
                        sapUser,
                        sapServer,
                        sapClient,
                        scriptUrl,
                        scriptVersion,
                        systemUsageLevel});
            return ((BrineRioQuery)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetServerDetailsWithQueryInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SAPServerInfoWithQueryInfo GetServerDetailsWithQueryInfo(string centralUrl, string userName, string sapServer, string sapClient, string scriptUrl, string scriptVersion, string systemUsageLevel, string sapUser) {
            object[] results = this.Invoke("GetServerDetailsWithQueryInfo", new object[] {
                        centralUrl,
                        userName,
                        sapServer,
                        sapClient,
                        scriptUrl,
                        scriptVersion,
                        systemUsageLevel,
                        sapUser});
            return ((SAPServerInfoWithQueryInfo)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CheckValidLicense", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckValidLicense(string centralUrl, string userName) {
            object[] results = this.Invoke("CheckValidLicense", new object[] {
                        centralUrl,
                        userName});
            return ((bool)(results[0]));
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class BrineRioTransaction {

        /// <remarks/>
        public bool IsAuthenticated { get; set; }

        /// <remarks/>
        public bool Success { get; set; }

        /// <remarks/>
        public string Error { get; set; }

        /// <remarks/>
        public string SAPCredentials { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class BrineRioQuery {

        /// <remarks/>
        public bool IsAuthenticated { get; set; }

        /// <remarks/>
        public bool Success { get; set; }

        /// <remarks/>
        public string Error { get; set; }

        /// <remarks/>
        public string SAPCredentials { get; set; }

        /// <remarks/>
        public QueryAuthorizationFields[] AuthorizationFieldsInfo { get; set; }

        /// <remarks/>
        public bool AllowUserToManageStringPadding { get; set; }

        /// <remarks/>
        public int TimeOut { get; set; }

        /// <remarks/>
        public int MaxRecordsToExtract { get; set; }

        /// <remarks/>
        public bool EnableAdaptiveQueryThrottling { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SAPServerInfo {

        /// <remarks/>
        public bool IsAuthenticated { get; set; }

        /// <remarks/>
        public bool Success { get; set; }

        /// <remarks/>
        public string Error { get; set; }

        /// <remarks/>
        public string SAPUserName { get; set; }

        /// <remarks/>
        public string ApplicationServerHost { get; set; }

        /// <remarks/>
        public string SystemNumber { get; set; }

        /// <remarks/>
        public string MessageServerHost { get; set; }

        /// <remarks/>
        public string LogonGroup { get; set; }

        /// <remarks/>
        public string SNCPartnerName { get; set; }

        /// <remarks/>
        public string SNCQop { get; set; }

        /// <remarks/>
        public string EPLogonUrl { get; set; }

        /// <remarks/>
        public string SNCMyName { get; set; }

        /// <remarks/>
        public string EPAuthScheme { get; set; }

        /// <remarks/>
        public string SMUrl { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SAPServerInfoWithQueryInfo : SAPServerInfo {

        /// <remarks/>
        public QueryAuthorizationFields[] AuthorizationFieldsInfo { get; set; }

        /// <remarks/>
        public bool AllowUserToManageStringPadding { get; set; }

        /// <remarks/>
        public int TimeOut { get; set; }

        /// <remarks/>
        public int MaxRecordsToExtract { get; set; }

        /// <remarks/>
        public bool EnableAdaptiveQueryThrottling { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class QueryAuthorizationFields {

        /// <remarks/>
        public string AuthorizationText { get; set; }

        /// <remarks/>
        public string FieldName { get; set; }

        /// <remarks/>
        public string FieldText { get; set; }

        /// <remarks/>
        public string ObjectName { get; set; }

        /// <remarks/>
        public string TableName { get; set; }
    }
}
