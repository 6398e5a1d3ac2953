/*
 * Loads an XML configuration file from Configurationpath and maps a few of its settings onto the
 * designer's controls. PopulateControl reads the ServerDevTrace logger level, httpRuntime
 * maxRequestLength, the MetaService "basic" endpoint, the binding security settings and the
 * serviceMetadata HTTPS flag. SaveServerChanges reloads the file, writes the control values back
 * and saves over the same path. Each method loads the file itself and shares no state with the
 * other except the controls. Any missing element, attribute or combo selection throws, which shows
 * an error dialog and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BrineRio.ServerTools.Administration
{
    public partial class ServerDeployment : UserControl
    {
        public ServerDeployment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both methods trim this path and load from it, so it must be set before either is called.
        /// </summary>
        public String Configurationpath 
        {
            get;
            set;
        
        }

        public bool PopulateControl()
        {
            try
            {
                XDocument configxml = XDocument.Load(Configurationpath.Trim(), LoadOptions.PreserveWhitespace);

                // First() throws when no logger is named ServerDevTrace, and the catch block turns
                // that into the error dialog.
                XElement xelement = (from x in configxml.Root.Element("log4net").Elements("logger") where x.Attribute("name").Value == "ServerDevTrace" select x).First();
                this.cmbServerDevTrace.SelectedItem = xelement.Element("level").Attribute("value").Value;

                this.numMaxLength.Text = configxml.Root.Element("system.web").Element("httpRuntime").Attribute("maxRequestLength").Value;

                xelement = (from x in configxml.Root.Element("system.serviceModel").Element("services").Elements() where x.Attribute("name").Value == "BrineRio.MetaService" select x).First();
                // The checkbox is ticked when any MetaService child has the address "basic" in any
                // letter case; a child without an address attribute throws.
                xelement = (from x in xelement.Elements() where x.Attribute("address").Value.Equals("basic", StringComparison.InvariantCultureIgnoreCase) select x).FirstOrDefault();
                this.chkFormsBinding.Checked = (xelement == null ? false : true);

                xelement = configxml.Root.Element("system.serviceModel").Element("bindings").Element("webHttpBinding").Element("binding").Element("security");
                // Only the first webHttpBinding binding is read; any credential type other than
                // exactly "None" ticks the box.
                this.chkAuthenticatedWsdl.Checked = (xelement.Element("transport").Attribute("clientCredentialType").Value == "None" ? false : true);

                xelement = configxml.Root.Element("system.serviceModel").Element("bindings").Element("basicHttpBinding").Element("binding").Element("security");
                // This reads the first basicHttpBinding binding, while saving writes only the
                // Transaction_ and Query_ bindings, so the two can differ.
                this.cmbServiceAuthentication.SelectedItem = xelement.Element("transport").Attribute("clientCredentialType").Value;

                // The first serviceMetadata element anywhere in the file decides the protocol,
                // compared case-insensitively.
                if (configxml.XPathSelectElement("//serviceMetadata").Attribute("httpsGetEnabled").Value.ToLower() == "true")
                {
                    this.cmbProtocol.SelectedItem = "HTTPS";
                }
                else
                {
                    this.cmbProtocol.SelectedItem = "HTTP";
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(ResourceStrings.IDM_PopulatingHostingOptionsFailed, ex.Message), ResourceStrings.IDC_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public bool SaveServerChanges()
        {
            try
            {
                XDocument configxml = XDocument.Load(Configurationpath.Trim(), LoadOptions.PreserveWhitespace);

                // The sections are swapped only when the selection disagrees with the file,
                // compared case-sensitively. For example, HTTPS with httpsGetEnabled="false"
                // swaps, while a file value of "True" triggers neither branch.
                if ((this.cmbProtocol.SelectedItem.ToString() == "HTTPS" && configxml.XPathSelectElement("//serviceMetadata").Attribute("httpsGetEnabled").Value == "false")
                || (this.cmbProtocol.SelectedItem.ToString() == "HTTP" && configxml.XPathSelectElement("//serviceMetadata").Attribute("httpsGetEnabled").Value == "true"))
                {
                    XElement serviceModelElement = configxml.Root.Element("system.serviceModel");

                    // The comments are copied into an array first so that inserting and removing
                    // nodes in the loop does not disturb the query.
                    XNode[] commentNodes = (from x in configxml.Root.DescendantNodes()
                                            where x.NodeType == XmlNodeType.Comment
                                            select x).ToArray();

                    for (int i = 0; i < commentNodes.Length; i++)
                    {
                        string text = commentNodes[i].ToString();
                        if (text.StartsWith("<!--<system.serviceModel>", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Removing four characters from the front strips "<!--" and removing
                            // three from the end strips "-->", so "<!--<a/>-->" becomes "<a/>".
                            text = text.Substring(4);
                            text = text.Substring(0, text.Length - 3);
                            XElement el = XElement.Parse(text, LoadOptions.PreserveWhitespace);
                            commentNodes[i].AddAfterSelf(el);
                            commentNodes[i].Remove();

                            // The old section was captured before the loop, so it is the one
                            // commented out; its comment starts with the same prefix and lets a
                            // later save swap back.
                            XNode temp = new XComment((serviceModelElement.ToString()));
                            serviceModelElement.AddBeforeSelf(temp);
                            serviceModelElement.Remove();
                            // Only the first matching comment is used; with none, the section is
                            // left as it was.
                            break;
                        }
                    }

                }

                XElement xelement = (from x in configxml.Root.Element("log4net").Elements("logger") where x.Attribute("name").Value == "ServerDevTrace" select x).First();
                xelement.Element("level").Attribute("value").Value = this.cmbServerDevTrace.SelectedItem.ToString();

                configxml.Root.Element("system.web").Element("httpRuntime").Attribute("maxRequestLength").Value = this.numMaxLength.Text;

                // After a swap, this lookup finds the newly uncommented section, because the old
                // one has been removed.
                xelement = (from x in configxml.Root.Element("system.serviceModel").Element("services").Elements() where x.Attribute("name").Value == "BrineRio.MetaService" select x).First();
                var xforms = (from x in xelement.Elements() where x.Attribute("address").Value.Equals("basic", StringComparison.InvariantCultureIgnoreCase) select x).FirstOrDefault();
                // The endpoint is added only when it is missing and removed only when it is
                // present, so repeated saves do not duplicate it.
                if (this.chkFormsBinding.Checked && xforms == null)
                {
                    xforms = new XElement("endpoint", new XAttribute("address", "basic"), new XAttribute("binding", "basicHttpBinding"), new XAttribute("bindingConfiguration", "MetaService_basicBindingConfig"), new XAttribute("contract", "BrineRio.IMetaService"));
                    xelement.Add(xforms);
                }
                else if (!this.chkFormsBinding.Checked && xforms != null)
                {
                    xforms.Remove();
                }
                
                
                // Every webHttpBinding binding is updated. For HTTP the mode is
                // TransportCredentialOnly when the box is ticked and None when it is not; for
                // HTTPS it is Transport either way.
                var bindings = (from x in configxml.Root.Element("system.serviceModel").Element("bindings").Element("webHttpBinding").Elements("binding") select x);
                if (this.chkAuthenticatedWsdl.Checked)
                {
                    foreach (var element in bindings)
                    {
                        element.Element("security").Attribute("mode").Value = (this.cmbProtocol.SelectedItem.ToString() == "HTTP" ? "TransportCredentialOnly" : "Transport");
                        element.Element("security").Element("transport").Attribute("clientCredentialType").Value = "Windows";
                    }
                }
                else
                {
                    foreach (var element in bindings)
                    {
                        element.Element("security").Attribute("mode").Value = (this.cmbProtocol.SelectedItem.ToString() == "HTTP" ? "None" : "Transport");
                        element.Element("security").Element("transport").Attribute("clientCredentialType").Value = "None";
                    }
                }

                bindings = (from x in configxml.Root.Element("system.serviceModel").Element("bindings").Element("basicHttpBinding").Elements("binding") select x);
                foreach (var binding in bindings)
                {
                    // Binding names are matched case-insensitively; other bindings, including
                    // MetaService_basicBindingConfig, keep their settings.
                    if (binding.Attribute("name").Value.Equals("Transaction_basicBindingConfig", StringComparison.InvariantCultureIgnoreCase) ||
                         binding.Attribute("name").Value.Equals("Query_basicBindingConfig", StringComparison.InvariantCultureIgnoreCase))
                    {
                        binding.Element("security").Element("transport").Attribute("clientCredentialType").Value = this.cmbServiceAuthentication.SelectedItem.ToString();
                    }
                }

                // Saving comes last, so a failure in any earlier step leaves the file on disk
                // untouched.
                configxml.Save(Configurationpath.Trim());
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(ResourceStrings.IDM_SavingConfigFailed, ex.Message), ResourceStrings.IDC_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
