/*
 * Unpacks a form template file into a working directory with the extrac32 tool found by
 * WFUtility.GetCabTool, inspects the extracted manifest.xsf and view files, and can pack files
 * again with MAKECAB. Callers give the template path and optionally the directory, then call
 * extract before any inspecting member; those members read files under expandDir and throw when
 * manifest.xsf or a view file is absent. checkUnsupportedFeatures gathers every unsupported
 * construct it finds into one exception message, and getNameControls lists the distinct template
 * names referenced by object controls across all views.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

namespace WFDesigner
{
    public partial class InfoPathHelper
    {
        private string templateFile;
        /// <summary>
        /// File names are appended to this string directly, so it must end with a directory
        /// separator; the default set in extract does, while a constructor argument is used as
        /// given.
        /// </summary>
        private string expandDir;
        /// <summary>
        /// Leaves both fields null, so extract throws at once because File.Exists returns false for
        /// a null path.
        /// </summary>
        public InfoPathHelper()
        {
        }
        public InfoPathHelper(string file)
        {
            templateFile = file;
            expandDir = null;
        }

        public InfoPathHelper(string file, string theExpansionDirectory)
        {
            templateFile = file;
            expandDir = theExpansionDirectory;
        }

        public void Create(string theOptionsDirectory)
        {
            string ddfFile = Talberen.Composer.WFUtility.MakeDDFFile(theOptionsDirectory, expandDir, Path.GetFileName(templateFile));

            Process makecab = new Process();
            // MAKECAB takes its file list and options from the DDF built by WFUtility.MakeDDFFile;
            // expandDir is passed as it stands, so with the one-argument constructor it is null
            // unless extract ran first.
            makecab.StartInfo = new ProcessStartInfo(Talberen.Composer.WFUtility.GetCabTool("MAKECAB.EXE"), "/F \"" + ddfFile + "\"");
            makecab.StartInfo.CreateNoWindow = true;
            makecab.StartInfo.UseShellExecute = false;
            // Relative paths in the DDF resolve against the options directory, and WaitForExit has
            // no timeout, so Create blocks until MAKECAB ends.
            makecab.StartInfo.WorkingDirectory = theOptionsDirectory;
            makecab.Start();
            makecab.WaitForExit();
        }

        public string ExpandDir
        {
            get { return expandDir; }
        }

        /// <summary>
        /// Errors up to and including starting the extractor are passed on to the caller. A failed
        /// extraction after that shows only when manifest.xsf is missing and Views or
        /// checkUnsupportedFeatures throws.
        /// </summary>
        public void extract()
        {
            try
            {
                if (!(File.Exists(templateFile)))
                    throw new Exception("The InfoPath Form file(.xsn) doesn't exist");

                if (expandDir == null)
                {
                    // The default is a fixed InfoTemp folder under the temp path, shared by every
                    // instance that falls back to it.
                    string t = Path.GetTempPath();
                    expandDir = t + "InfoTemp" + Path.DirectorySeparatorChar;
                }

                if (!Directory.Exists(expandDir))
                {
                    Directory.CreateDirectory(expandDir);
                }
                // Old copies of these two files are deleted first, so a failed extraction leaves
                // them missing rather than stale, and later File.Exists checks turn that into an
                // error.
                if (File.Exists(expandDir + "manifest.xsf"))
                    File.Delete(expandDir + "manifest.xsf");
                if (File.Exists(expandDir + "template.xml"))
                    File.Delete(expandDir + "template.xml");
                string args = "/y /e /l  \"" + expandDir + "\"  \"" + templateFile+"\"";
                Process extracting;
                extracting = Process.Start(Talberen.Composer.WFUtility.GetCabTool("extrac32"), args);
                // Waits at most 60 seconds (60 * 1000 ms); a slower extraction keeps running while
                // the caller goes on, and the exit code is not read.
                extracting.WaitForExit(60 * 1000);


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns each view's transform file name, in the order the views appear in the manifest.
        /// </summary>
        public string[] Views
        {
            get
            {
                ArrayList views = new ArrayList();
                XmlDocument manifest = new XmlDocument();

                string absoluteManifestPath = expandDir + "manifest.xsf";

                if (!File.Exists(absoluteManifestPath))
                    throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

                manifest.Load(absoluteManifestPath);
                XmlNamespaceManager nsmanager = LoadXmlNamespace(manifest);
                return getViewFiles(manifest, nsmanager);
            }
        }

        /// <summary>
        /// Loads and checks the manifest as Views does, then returns getViewNamesAndFiles's result.
        /// </summary>
        public string[] NamedViews
        {
            get
            {
                ArrayList views = new ArrayList();
                XmlDocument manifest = new XmlDocument();

                string absoluteManifestPath = expandDir + "manifest.xsf";

                if (!File.Exists(absoluteManifestPath))
                    throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

                manifest.Load(absoluteManifestPath);
                XmlNamespaceManager nsmanager = LoadXmlNamespace(manifest);
                return getViewNamesAndFiles(manifest, nsmanager);
            }
        }

        public void checkUnsupportedFeatures()
        {
            ArrayList result = new ArrayList();

            XmlDocument manifest;

            XmlNodeList nodelist;
            XmlNode node;
            XmlNamespaceManager manager;
            String absoluteManifestPath = expandDir + "manifest.xsf";

            if (!File.Exists(absoluteManifestPath))
                throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

            manifest = new XmlDocument();
            manifest.Load(absoluteManifestPath);
            manager = LoadXmlNamespace(manifest);
            node = manifest.SelectSingleNode("//xsf:customValidation", manager);
            if ((node != null) && (node.ChildNodes.Count > 0))
                result.Add("Template contains custom validations");
            // Each child element of a rule other than xsf:assignmentAction adds a message, so one
            // rule with two such elements reports twice.
            nodelist = manifest.SelectNodes("//xsf:rule", manager);
            foreach (XmlNode nvalue in nodelist)
                foreach (XmlNode nvalue1 in nvalue.ChildNodes)
                    if ((nvalue1.NodeType == XmlNodeType.Element) && (nvalue1.Name != "xsf:assignmentAction"))
                        result.Add("Template contains rules");

            nodelist = manifest.SelectNodes("//xsf:domEventHandler", manager);
            foreach (XmlNode nvalue in nodelist)
            {
                // A handler passes only when every child is an xsf:ruleSetAction; any other child
                // node makes the two counts differ.
                XmlNodeList childnodes = nvalue.SelectNodes("./xsf:ruleSetAction", manager);
                if (childnodes.Count != nvalue.ChildNodes.Count)
                {
                    result.Add("Template contains Event Handler");
                }
            }
            {
                // Every view file is loaded once for each of the three checks below, and each
                // matching view adds its own message.
                string[] viewfiles = getViewFiles(manifest, manager);
                // look for masterDetail in the view xml
                foreach (string viewfile in viewfiles)
                    if (xdMasterFound(viewfile))
                        result.Add("Template contains MasterDetail control");
                
                // look for form buttons in the view xml
                foreach (string viewfile in viewfiles)
                    if (buttonFound(viewfile))
                        result.Add("Template contains Button control");

                // look for Expression Box in the view xml
                foreach (string viewfile in viewfiles)
                    if (xdExpressionBox(viewfile))
                        result.Add("Template contains ExpressionBox control");

                // Messages are joined as "- message" plus "\n\r", e.g. two findings give "-
                // Template contains rules\n\r- Template contains Button control\n\r"; with no
                // findings the method returns normally.
                if (result.Count > 0)
                {
                    String errorString="";
                    foreach (string errorvalue in result)
                        errorString = errorString + "- " + errorvalue + "\n\r";
                    throw new Exception(errorString);
                }
            }
        }

        private bool buttonFound(string view)
        {
            XmlNodeList nodeList;
            String absoluteviewPath = expandDir + view;

            if (!File.Exists(absoluteviewPath))
                throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

            XmlDocument viewDoc = new XmlDocument();
            viewDoc.Load(absoluteviewPath);
            XmlNamespaceManager manager = LoadXmlNamespace(viewDoc);
            // The path has no prefix, so under XPath it matches only input elements in no
            // namespace; the //table and //span queries below follow the same rule.
            nodeList = viewDoc.SelectNodes("//input[@type='button']", manager);
            return nodeList.Count > 0;
        }

        /// <summary>
        /// The first pass counts the element children of xsf:views, skipping other node types, to
        /// size the array; the second fills it with each view's xsf:mainpane transform. The
        /// manifest must have an xsf:views node, and each view a name attribute and a mainpane
        /// transform, or a NullReferenceException is thrown.
        /// </summary>
        private string[] getViewFiles(XmlDocument theXmlDocument, XmlNamespaceManager theXmlNamespaceManager)
        {
            string[] views = new string[0];
            XmlNode node = theXmlDocument.SelectSingleNode("//xsf:views", theXmlNamespaceManager);

            int x = 0;
            foreach (XmlNode n in node.ChildNodes)
                if (n.NodeType == XmlNodeType.Element)
                    x++;
            views = new string[x];
            int i = 0;
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n.NodeType == XmlNodeType.Element)
                {
                    views[i] = n.Attributes["name"].Value;
                    XmlNode n1 = n.SelectSingleNode("xsf:mainpane/@transform", theXmlNamespaceManager);
                    views[i] = n1.Value;
                    i++;
                }
            }
            return views;
        }


        /// <summary>
        /// Deletes expandDir recursively and swallows any error, including a null or missing
        /// directory.
        /// </summary>
        public void DeleteDirectory()
        {
            try
            {
                Directory.Delete(expandDir, true);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// <para>verify if view contains 
        /// the string class="xdMaster"
        /// </para>
        /// </summary>
        /// <param name="view">view.xml string</param>
        /// <returns>Returns the validation result</returns>
        private bool xdMasterFound(string view)
        {
            string absoluteviewPath = expandDir + view;

            if (!File.Exists(absoluteviewPath))
                throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

            XmlDocument viewDoc = new XmlDocument();
            viewDoc.Load(absoluteviewPath);
            XmlNamespaceManager nsmanager = LoadXmlNamespace(viewDoc);
            XmlNodeList tablenodes = viewDoc.SelectNodes("//table", nsmanager);
            foreach (XmlNode tableNode in tablenodes)
            {
                // Tables without a class attribute are skipped; the test is a substring match, so
                // any class value containing xdMaster counts.
                if (tableNode.Attributes["class"] == null)
                    continue;
                string classValue = tableNode.Attributes["class"].Value;
                if (classValue.IndexOf("xdMaster") >= 0)
                    return true;
            }
            return false;
        }
        private bool xdExpressionBox(string view)
        {
            string absoluteviewPath = expandDir + view;

            if (!File.Exists(absoluteviewPath))
                throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

            XmlDocument viewDoc = new XmlDocument();
            viewDoc.Load(absoluteviewPath);
            XmlNamespaceManager nsmanager = LoadXmlNamespace(viewDoc); 
            XmlNodeList divnodes = viewDoc.SelectNodes("//span", nsmanager);
            foreach (XmlNode divNode in divnodes)
            {
                // As in xdMasterFound, a span counts when its class value contains xdExpressionBox
                // anywhere.
                if (divNode.Attributes["class"] != null)
                {
                    string classValue = divNode.Attributes["class"].Value;
                    if (classValue.IndexOf("xdExpressionBox") >= 0)
                        return true;
                }
            }
            return false;
        }



        /// <summary>
        /// <para>fetch control name list from form definition</para>
        /// <para>It inspect manifest.xsf file.</para>
        /// </summary>
        /// <returns>Selected control name</returns>
        public string[] getNameControls()
        {
            string absoluteManifestPath = expandDir + "manifest.xsf";

            if (!File.Exists(absoluteManifestPath))
                throw new Exception("The definition file(manifest.xsf) doesn't exist, please extract InfoPath form(.xsn) before call this method");

            XmlDocument manifest = new XmlDocument();
            manifest.Load(absoluteManifestPath);
            XmlNamespaceManager nsmanager = LoadXmlNamespace(manifest);
            string[] viewfiles = getViewFiles(manifest, nsmanager);

            // The Hashtable removes duplicate names across views; the result's order follows the
            // table's enumeration, not the order of the views.
            Hashtable projects = new Hashtable();
            for (int i = 0; i < viewfiles.Length; i++)
            {
                string[] projectNames = getNameControl(viewfiles[i]);
                for (int j = 0; j < projectNames.Length; j++)
                {
                    // Null entries come from getNameControl, whose array is sized for every
                    // matching object even when some lack a TemplateName param.
                    if (projectNames[j] != null && !projects.ContainsKey(projectNames[j]))
                    {
                        projects.Add(projectNames[j], projectNames[j]);
                    }
                }
            }

            String[] result = new string[projects.Count];
            int count = 0;
            foreach (string key in projects.Keys)
            {
                result[count++] = key;
            }
            return result;
        }

        private string[] getNameControl(String viewFile)
        {
            string[] names = new string[0];

            string absoluteviewPath = expandDir + viewFile;

            if (!File.Exists(absoluteviewPath))
                throw new Exception("The definition file(view.xsl) doesn't exist, please extract InfoPath form(.xsn) before call this method");

            XmlDocument viewView = new XmlDocument();
            viewView.Load(absoluteviewPath);
            XmlNamespaceManager manager = LoadXmlNamespace(viewView);
            // Matches object elements with exactly this classid string; the param lookup uses the
            // attribute names NAME and VALUE as written, because XPath and attribute lookups are
            // case-sensitive.
            XmlNodeList nodeList = viewView.SelectNodes("//object[@classid='clsid:e847430b-82cd-4881-b1c7-1bddcfd603f1']", manager);
            // Slots are filled from the front only for objects with a TemplateName param, e.g.
            // three matching objects of which two have one give [a, b, null].
            names = new string[nodeList.Count];
            int i = 0;
            foreach (XmlNode node in nodeList)
            {
                XmlNode nodeValue = node.SelectSingleNode("param[@NAME='TemplateName']", manager);
                if (nodeValue != null)
                {
                    string val = nodeValue.Attributes["VALUE"].Value;
                    if (val != null)
                        names[i++] = val;
                }
            }
            return names;
        }

        /// <summary>
        /// Every xsf-prefixed query depends on the manager that WFUtility.LoadXmlNamespace returns,
        /// because XPath throws on an unregistered prefix.
        /// </summary>
        private XmlNamespaceManager LoadXmlNamespace(XmlDocument xmlDoc)
        {
            return Talberen.Composer.WFUtility.LoadXmlNamespace(xmlDoc);
        }
    }
}
