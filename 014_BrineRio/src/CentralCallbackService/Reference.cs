namespace BrineRio.CentralCallbackService {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSAutoPostSoap", Namespace="http://tempuri.org/")]
    public partial class WSAutoPost : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public WSAutoPost() {
            this.Url = global::BrineRio.Properties.Settings.Default.BrineRio_CentralCallbackService_WSAutoPost;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AutoPostCallback", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AutoPostCallback(AutoPostReturn autoPostReturn) {
            this.Invoke("AutoPostCallback", new object[] {
                        autoPostReturn});
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class AutoPostReturn {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] DataSource { get; set; }

        /// <remarks/>
        public System.Data.DataTable RoiDetails { get; set; }

        /// <remarks/>
        public bool AutoPostSuccess { get; set; }

        /// <remarks/>
        public string ErrorMessage { get; set; }

        /// <remarks/>
        public string Guid { get; set; }
    }
}
