using System.Xml;

namespace WFDesigner
{
    public partial class InfoPathHelper
    {
        /// <summary>
        /// Like getViewFiles, but each entry gives the view's name and its mainpane transform file
        /// as "name|file", in manifest order.
        /// </summary>
        private string[] getViewNamesAndFiles(XmlDocument theXmlDocument, XmlNamespaceManager theXmlNamespaceManager)
        {
            XmlNodeList nodes = theXmlDocument.SelectNodes("//xsf:views/xsf:view", theXmlNamespaceManager);
            string[] views = new string[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode n1 = nodes[i].SelectSingleNode("xsf:mainpane/@transform", theXmlNamespaceManager);
                views[i] = nodes[i].Attributes["name"].Value + "|" + n1.Value;
            }
            return views;
        }
    }
}
