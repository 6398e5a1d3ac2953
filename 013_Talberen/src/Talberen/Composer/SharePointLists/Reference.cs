/*
 * Calls the SharePoint Lists SOAP service through SoapHttpClientProtocol.Invoke, which posts to
 * whatever Url the caller has set. CentralWrapper.Login sets Url, Credentials and PreAuthenticate
 * on a new instance, calls GetListCollection, then searches the returned node for the library by
 * its Title attribute. Each method returns the response's XML node as the service sent it, with no
 * parsing here.
 */
namespace Talberen.Composer.SharePointLists {

    /// <summary>
    /// Proxy of the SharePoint Lists web service (_vti_bin/Lists.asmx), with the two methods the
    /// Composer calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ListsSoap", Namespace="http://schemas.microsoft.com/sharepoint/soap/")]
    public partial class Lists : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/sharepoint/soap/GetListCollection", RequestNamespace="http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace="http://schemas.microsoft.com/sharepoint/soap/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetListCollection() {
            // Invoke finds the operation through this method's name and its SOAP attribute;
            // GetListCollection takes no arguments, so the argument array is empty.
            object[] results = this.Invoke("GetListCollection", new object[0]);
            return ((System.Xml.XmlNode)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/sharepoint/soap/GetListItems", RequestNamespace="http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace="http://schemas.microsoft.com/sharepoint/soap/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetListItems(string listName, string viewName, System.Xml.XmlNode query, System.Xml.XmlNode viewFields, string rowLimit, System.Xml.XmlNode queryOptions, string webID) {
            // The values must stay in this order, because Invoke pairs them with the method's
            // parameters by position.
            object[] results = this.Invoke("GetListItems", new object[] {
                        listName,
                        viewName,
                        query,
                        viewFields,
                        rowLimit,
                        queryOptions,
                        webID});
            // The first element of Invoke's result is the operation's return value.
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
