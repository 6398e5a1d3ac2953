/*
 * Builds a preview page for a solution whose XML is kept in session under "preview_" plus the
 * "file" query value. Page_Load reads that XML and, when it has FieldPack elements, fetches each
 * pack through a services object built from session values, then turns the packs into a JavaScript
 * array string for the page. LoadForm, a static web method, loads the same session XML again and
 * returns the text of its Form_JSON element. makeXPath finds or creates elements along a slash
 * path.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Diagnostics;
using Talberen.Composer.WFServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Talberen.Composer
{
    //
    // This page is used for previewing a solution automation
    //
    public class viewForm : System.Web.UI.Page
    {
        protected string generatedJavascriptFunctions = "";
        /// <summary>
        /// Page_Load leaves this either empty or set to a "var $wsFieldPacks = [...]" declaration,
        /// with one entry per fetched pack.
        /// </summary>
        protected string fpJS = ""; // Field Pack JS.

        protected void Page_Load(object sender, EventArgs e)
        {
            string fn = HttpContext.Current.Request.QueryString["file"];
            if (fn != null)
            {
                XmlDocument doc = new XmlDocument();
                // With a null resolver, the parser does not fetch external entities or DTDs while
                // loading the session content.
                doc.XmlResolver = null;
                doc.LoadXml((string)HttpContext.Current.Session["preview_" + fn]);
                XmlElement rootXML = doc.DocumentElement;

                XmlNodeList xNodeListJSON = doc.SelectNodes("//Form_JSON");
                // Only exactly one Form_JSON element counts as the form; zero or several go to the
                // else branch.
                if (xNodeListJSON.Count == 1)
                {
                    XmlNode xnJSON = xNodeListJSON.Item(0);
                    // The JSON is the value of the element's first child node, such as its text or
                    // CDATA node.
                    string formJSON = xnJSON.FirstChild.Value;
                    FormModel fm = JsonConvert.DeserializeObject<FormModel>(formJSON);
                }
                else
                {
                    generatedJavascriptFunctions = "";
                }

                XmlNodeList xNodeListFieldPackReferences = doc.SelectNodes("//FieldPack");
                fpJS = "";
                if (xNodeListFieldPackReferences.Count > 0)
                {
                    string domain = (string)HttpContext.Current.Session["domain"];
                    string user = (string)HttpContext.Current.Session["user"];
                    string pw = (string)HttpContext.Current.Session["pw"];
                    string site = (string)HttpContext.Current.Session["spSiteUrl"];
                    string app = (string)HttpContext.Current.Session["appUrl"];
                    WFServices.WFServices services = _default.GetServicesObject(domain, user, pw, site, app);
                    try
                    {
                        // Each FieldPack needs guid and majorVersion attributes. A missing
                        // attribute or a non-integer version throws, and the catch ends the loop
                        // while keeping entries already added.
                        for (int i = 0; i < xNodeListFieldPackReferences.Count; i++)
                        {
                            string fpGUID = xNodeListFieldPackReferences[i].Attributes["guid"].Value;
                            int fpMajorVersion = int.Parse(xNodeListFieldPackReferences[i].Attributes["majorVersion"].Value);
                            string result = services.getFieldPack(fpGUID, fpMajorVersion);
                            if (result != null)
                            {
                                FieldPack fp = JsonConvert.DeserializeObject<FieldPack>(result);
                                // A separator goes before every entry except the first, so two
                                // packs give "{...}\n, {...}\n".
                                if (fpJS.Length > 0)
                                {
                                    fpJS += ", ";
                                }
                                // Doubled braces produce literal braces. For guid "abc" and
                                // majorVersion 2, the id is 'abc.2'. The content passes through
                                // Utils.safeJSONString before it is placed in single quotes.
                                fpJS = $"{fpJS}{{ id: '{fp.guid}.{fp.majorVersion}', content: '{Utils.safeJSONString(fp.content)}' }}\n";
                            }
                        }
                    }
                    catch (Exception xe)
                    {
                        System.Diagnostics.Trace.Write(xe);
                        // OK. just continue.
                    }
                    // The array is wrapped only when at least one pack was added, so with no
                    // results the page gets an empty string.
                    if (fpJS.Length > 0)
                    {
                        fpJS = "var $wsFieldPacks = [\n" + fpJS + "\n];\n";
                    }
                }
            }
            else
            {
                generatedJavascriptFunctions = "";
            }
        }

        //
        // This method extracts the form from XML file and returns for binding to the html
        //
        [WebMethod]
        public static string LoadForm()
        {
            try
            {
                // This reads the same query key and session entry as Page_Load, so it must run in
                // the session that stored the preview.
                string fn = HttpContext.Current.Request.QueryString["file"];
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml((string)HttpContext.Current.Session["preview_" + fn]);
                XmlElement rootXML = doc.DocumentElement;

                XmlNodeList xNodeListJSON = doc.SelectNodes("//Form_JSON");
                if (xNodeListJSON.Count == 1)
                {
                    XmlNode xnJSON = xNodeListJSON.Item(0);
                    return xnJSON.ChildNodes.Item(0).Value;
                }
                else
                {
                    // For any count other than one, it only writes a trace and returns the empty
                    // string below.
                    System.Diagnostics.Trace.Write("malformed XML solution, Form_JSON element count=" + xNodeListJSON.Count);
                }
            }
            catch (XmlException xe)
            {
                System.Diagnostics.Trace.Write(xe);
                // XML parse errors are rethrown wrapped in a general message; other exception
                // types are not caught here.
                throw new Exception("An error occurred processing the solution file", xe);
            }
            return "";
        }

        //
        // Assemble any missing nodes for the given xpath
        //

        private static XmlNode makeXPath(XmlDocument doc, string xpath)
        {
            return makeXPath(doc, doc, xpath);
        }

        /// <summary>
        /// Each call takes the first segment, reuses or appends a child with that name, then
        /// recurses on the rest. For "/a/b" on an empty parent, it creates a, then b under it, and
        /// the empty remainder returns b.
        /// </summary>
        private static XmlNode makeXPath(XmlDocument doc, XmlNode parent, string xpath)
        {
            var names = xpath.Trim('/').Split('/');
            string name = Enumerable.First(names);
            if (string.IsNullOrEmpty(name))
                return parent;

            // The segment is evaluated as an XPath relative to parent, so the first matching child
            // is the one reused.
            XmlNode child = parent.SelectSingleNode(name);
            if (child == null)
                child = parent.AppendChild(doc.CreateElement(name));

            string newXPath = string.Join("/", Enumerable.ToArray<string>(Enumerable.Skip(names, 1)));
            return makeXPath(doc, child, newXPath);
        }
    }
}
