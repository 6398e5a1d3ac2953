using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Web;
using System.Xml;
using Talberen.Composer.SharePointLists;

namespace Talberen.Composer
{
    /// <summary>
    /// One request's session with the central site: the user's credentials, the Solution Packages
    /// library found at login, and the SAP servers and SAP users the site keeps for the user.
    /// </summary>
    public class CentralWrapper
    {
        private readonly HttpContext context;
        private string siteUrl;
        private string userName;
        private string workflowDocLib;

        public CentralWrapper(HttpContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The credentials given to InitAuth; null after Logout.
        /// </summary>
        public ICredentials Credentials { get; private set; }

        public void InitAuth(string siteUrl, string userName, string password, string domain)
        {
            this.siteUrl = siteUrl;
            this.userName = userName;
            Credentials = new NetworkCredential(userName, password, domain);
        }

        /// <summary>
        /// Reads the site's lists with the credentials, so the site refuses a wrong password here,
        /// and keeps the address of the Solution Packages library if the site has one.
        /// </summary>
        public void Login()
        {
            Lists lists = new Lists();
            lists.Url = siteUrl + "/_vti_bin/Lists.asmx";
            lists.Credentials = Credentials;
            lists.PreAuthenticate = true;
            XmlElement list = (XmlElement)lists.GetListCollection().SelectSingleNode(string.Format("*[@Title='{0}']", CentralHandler.SOLUTION_DOCLIB));
            if (list != null)
            {
                // server-relative, e.g. /sites/central/SolutionPackages/Forms/AllItems.aspx
                string viewUrl = list.GetAttribute("DefaultViewUrl");
                int formsIndex = viewUrl.LastIndexOf("/Forms/", StringComparison.OrdinalIgnoreCase);
                if (formsIndex >= 0)
                {
                    workflowDocLib = new Uri(new Uri(siteUrl), viewUrl.Substring(0, formsIndex)).AbsoluteUri;
                }
            }
        }

        public void Logout()
        {
            Credentials = null;
            workflowDocLib = null;
        }

        /// <summary>
        /// The address of the Solution Packages library, or null when the site has none.
        /// </summary>
        public string GetWorkflowDocLib()
        {
            return workflowDocLib;
        }

        /// <summary>
        /// The user's SAP servers, each as "SystemName - Client" (Utils.parseSAPServer and
        /// parseSAPClient take them apart).
        /// </summary>
        public List<string> GetSAPServers()
        {
            List<string> servers = new List<string>();
            foreach (DataRow row in GetServerRunner().GetSAPServers(siteUrl, userName).Tables[0].Rows)
            {
                servers.Add(row["SystemName"] + " - " + row["Client"]);
            }
            return servers;
        }

        public List<string> GetSAPUserList(string sapServer, string sapClient)
        {
            return new List<string>(GetServerRunner().GetSAPUserList(siteUrl, userName, sapServer, sapClient));
        }

        private WSServerRunner GetServerRunner()
        {
            WSServerRunner runner = new WSServerRunner();
            runner.Url = siteUrl + "/_vti_bin/Talberen.ralneDor/WSServerRunner.asmx";
            runner.Credentials = Credentials;
            runner.PreAuthenticate = true;
            return runner;
        }

        /// <summary>
        /// Proxy of the central site's WSServerRunner web service, with the SAP server methods.
        /// </summary>
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Web.Services.WebServiceBindingAttribute(Name="WSServerRunnerSoap", Namespace="http://tempuri.org/")]
        private class WSServerRunner : System.Web.Services.Protocols.SoapHttpClientProtocol
        {
            /// <summary>
            /// One row a SAP server, with the columns SystemName and Client.
            /// </summary>
            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetSAPServers", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            public DataSet GetSAPServers(string centralUrl, string userName)
            {
                object[] results = this.Invoke("GetSAPServers", new object[] { centralUrl, userName });
                return ((DataSet)(results[0]));
            }

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetSAPUserList", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            public string[] GetSAPUserList(string centralUrl, string userName, string sapServer, string sapClient)
            {
                object[] results = this.Invoke("GetSAPUserList", new object[] { centralUrl, userName, sapServer, sapClient });
                return ((string[])(results[0]));
            }
        }
    }
}
