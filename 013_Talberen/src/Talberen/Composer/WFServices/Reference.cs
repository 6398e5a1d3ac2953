namespace Talberen.Composer.WFServices {

    /// <summary>
    /// Proxy of the central site's WFServices web service, with the method the preview page calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WFServicesSoap", Namespace="http://tempuri.org/")]
    public partial class WFServices : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The field pack of that guid and major version as JSON (a FieldPack), or null if the
        /// site has none.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getFieldPack", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getFieldPack(string guid, int majorVersion) {
            object[] results = this.Invoke("getFieldPack", new object[] {
                        guid,
                        majorVersion});
            return ((string)(results[0]));
        }
    }
}
