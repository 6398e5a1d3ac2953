/*
 * Generates form templates from operations of Orders.wsdl and checks what lands in the packed
 * .xsn: schema types and repeats, sample-data paths, the manifest namespace and publish path, view
 * bindings and field mappings. Configure parses an operation into a generator config that names
 * the output file. Generate runs the generator while a timer dismisses any form it shows. Unpack
 * and Load then open the result for XPath checks. Each test instance works in its own temporary
 * directory, which is created in the constructor and deleted with its contents in Dispose.
 * Generating twice to one path extends the existing form rather than starting a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using SVRemotable;
using Talberen.Composer;
using Talberen.WSDLParsingEngine;
using Xunit;

namespace WFDesigner.Tests
{
    public class InfoPathGeneratorTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps this directory apart from that of every other test instance, since xUnit
        /// creates one instance per test.
        /// </summary>
        readonly string strDir = Path.Combine(Path.GetTempPath(), "WFDesignerTests_" + Guid.NewGuid().ToString("N"));

        public InfoPathGeneratorTests()
        {
            Directory.CreateDirectory(strDir);
        }

        public void Dispose()
        {
            // Deletes recursively, including every directory Unpack extracted into.
            Directory.Delete(strDir, true);
        }

        static InfoPathGeneratorConfig Configure(string pstrOperation, bool pblnRepeating, string pstrXsn)
        {
            XmlDocument objWSDL = new XmlDocument();
            // The WSDL document is loaded on each call and passed both to the parser and to the
            // config processor.
            objWSDL.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.wsdl"));
            // IsRepeating puts all fields under one repeating group, as
            // RepeatingFormHoldsEveryFieldInOneRepeatingGroupThatMayRun checks.
            TalberenWebServiceData objData = new TalberenWebServiceData { GroupName = "Orders", IsRepeating = pblnRepeating, IsThirdPartyWSDL = true };
            // ParseWSDL turns the named operation into the element list that the processor
            // arranges into the config's Root tree.
            List<InfopathElementDetails> lstElements = new WSDLParser(objWSDL, true).ParseWSDL(pstrOperation);
            return new InfoPathGeneratorConfigProcessor(objWSDL, objData, pstrXsn, lstElements).Process();
        }

        /// <summary>
        /// Generate reports failures in a MessageBox that nobody under Xvfb clicks: a timer on the
        /// test thread closes every open form and keeps its caption.
        /// </summary>
        static bool Generate(InfoPathGeneratorConfig objConfig, bool pblnReuse, List<string> lstShown)
        {
            Timer objTimer = new Timer { Interval = 100 };
            objTimer.Tick += (s, e) =>
            {
                // The forms are copied to a list first because closing one changes
                // Application.OpenForms while it is being enumerated.
                foreach (Form objForm in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Captions are kept so that a test can assert which message was shown, or that
                    // none was.
                    lstShown.Add(objForm.Text);
                    objForm.Close();
                }
            };
            objTimer.Start();
            try
            {
                // Generate returns false when the form could not be written, and that result is
                // passed straight back.
                return new InfoPathGenerator(objConfig, null, pblnReuse).Generate(null, false);
            }
            finally
            {
                // Disposing in finally stops the timer even when generation throws, so it cannot
                // close the forms of a later test.
                objTimer.Dispose();
            }
        }

        string Unpack(string pstrXsn, out InfoPathHelper objHelper)
        {
            // A fresh subdirectory per call lets a test unpack the same .xsn twice, before and
            // after a second generation. The trailing separator lets callers append file names
            // directly.
            string strExpand = Path.Combine(strDir, Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            objHelper = new InfoPathHelper(pstrXsn, strExpand);
            objHelper.extract();
            return strExpand;
        }

        static XmlDocument Load(string pstrFile, out XmlNamespaceManager objManager)
        {
            XmlDocument objDoc = new XmlDocument();
            objDoc.Load(pstrFile);
            // The manager comes from WFUtility so that the my and xsd prefixes in the XPath
            // queries resolve against the document's namespaces.
            objManager = WFUtility.LoadXmlNamespace(objDoc);
            return objDoc;
        }

        [Fact]
        public void GeneratesFormFromOperationWithItsFieldsInSchemaSampleAndView()
        {
            string strXsn = Path.Combine(strDir, "Orders.xsn");
            InfoPathGeneratorConfig objConfig = Configure("CreateOrder", false, strXsn);
            List<string> lstShown = new List<string>();
            Assert.True(Generate(objConfig, false, lstShown));
            // No form was shown, so generation reported nothing.
            Assert.Empty(lstShown);

            InfoPathHelper objHelper;
            string strExpand = Unpack(strXsn, out objHelper);
            // The ordinal sort makes the comparison independent of the order in which the
            // directory lists its files.
            Assert.Equal(new[] { "manifest.xsf", "myschema.xsd", "sampledata.xml", "template.xml", "view1.xsl" },
                         Directory.GetFiles(strExpand).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray());
            Assert.All(Directory.GetFiles(strExpand), f => Assert.DoesNotContain("Date}", File.ReadAllText(f)));

            XmlNamespaceManager objNm;
            XmlDocument objSchema = Load(strExpand + "myschema.xsd", out objNm);
            Assert.Equal("xsd:integer", objSchema.SelectSingleNode("/xsd:schema/xsd:element[@name='Quantity']/@type", objNm).Value);
            // Item repeats without bound inside the input group.
            Assert.Equal("unbounded", objSchema.SelectSingleNode("//xsd:element[@name='Orders_Input']//xsd:element[@ref='my:Item']/@maxOccurs", objNm).Value);
            // The enumeration values keep their WSDL order.
            Assert.Equal(new[] { "Low", "High" }, objSchema.SelectNodes("//xsd:simpleType[@name='Priority']//xsd:enumeration/@value", objNm).Cast<XmlNode>().Select(n => n.Value).ToArray());

            // The output's Customer clashes with the input's and is renamed.
            XmlDocument objSample = Load(strExpand + "sampledata.xml", out objNm);
            Assert.NotNull(objSample.SelectSingleNode("/my:myFields/my:Orders/my:Orders_Input/my:Item/my:Quantity", objNm));
            Assert.NotNull(objSample.SelectSingleNode("/my:myFields/my:Orders/my:Orders_Output/my:Customer_1", objNm));
            XmlDocument objManifest = Load(strExpand + "manifest.xsf", out objNm);
            // The manifest's my prefix has to name the same URI as the schema's target namespace.
            Assert.Equal(objSchema.DocumentElement.GetAttribute("targetNamespace"), objManifest.DocumentElement.GetAttribute("xmlns:my"));
            // publishUrl holds the path the config was built with.
            Assert.Equal(strXsn, objManifest.DocumentElement.GetAttribute("publishUrl"));

            XslCompiledTransform objView = new XslCompiledTransform();
            objView.Load(strExpand + "view1.xsl");
            StringWriter objHtml = new StringWriter();
            // Rendering the sample data through the view exposes which fields its controls are
            // bound to, including the renamed Customer_1.
            objView.Transform(objSample, null, objHtml);
            Assert.Contains("xd:binding=\"my:Customer_1\"", objHtml.ToString());
            Assert.Contains("xd:binding=\"my:Quantity\"", objHtml.ToString());

            Assert.Equal(new[] { "view1.xsl" }, objHelper.Views);
            Assert.Equal(new[] { "View 1|view1.xsl" }, objHelper.NamedViews);
            // This call throws when the form uses a feature the helper rejects, so reaching the
            // next line means the generated form uses none.
            objHelper.checkUnsupportedFeatures();

            TalberenMappingDataCollection objMappings = new TalberenMappingDataCollection();
            // Visiting the config's Root fills the mapping collection. Renamed fields still map to
            // their web service names, so Customer_1 maps back to Customer.
            objConfig.Root.Visit(new InfoPathElementVisitorContext(), new InfoPathElementVisitorMappingDataImpl(objMappings));
            TalberenMappingData objQuantity = objMappings.Single(m => m.InfoPathFieldName == "Quantity");
            Assert.True(objQuantity.Repeating);
            Assert.Equal("Customer", objMappings.Single(m => m.InfoPathFieldName == "Customer_1").WebServiceFieldName);
        }
    
        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void ExistingFormGetsTheNewOperationsFieldsAndKeepsItsNamespace(bool pblnReuse, int pintRenamed)
        {
            string strXsn = Path.Combine(strDir, "Orders.xsn");
            List<string> lstShown = new List<string>();
            Assert.True(Generate(Configure("CreateOrder", false, strXsn), false, lstShown));
            InfoPathHelper objHelper;
            // The first schema's text is kept to check that the second generation keeps its
            // namespace.
            string strFirstNamespace = File.ReadAllText(Unpack(strXsn, out objHelper) + "myschema.xsd");

            // GetStatus sends an OrderNumber, a name the form already holds as an output field:
            // it is added under a new name, or reused when asked.
            Assert.True(Generate(Configure("GetStatus", false, strXsn), pblnReuse, lstShown));
            XmlNamespaceManager objNm;
            XmlDocument objSample = Load(Unpack(strXsn, out objHelper) + "sampledata.xml", out objNm);
            // The sample's namespace URI has to occur in the first schema, which shows that
            // regeneration did not switch to a new namespace.
            Assert.Contains(objSample.DocumentElement.NamespaceURI, strFirstNamespace);
            Assert.NotNull(objSample.SelectSingleNode("/my:myFields/my:Orders/my:Orders_Input/my:Item/my:Quantity", objNm));
            Assert.NotNull(objSample.SelectSingleNode("/my:myFields/my:Orders/my:Orders_Output/my:Status", objNm));
            Assert.Equal(1, objSample.SelectNodes("//my:OrderNumber", objNm).Count);
            Assert.Equal(pintRenamed, objSample.SelectNodes("/my:myFields/my:Orders/my:Orders_Input/my:OrderNumber_1", objNm).Count);
            // lstShown collected captions across both generations, so neither generation showed a
            // message.
            Assert.Empty(lstShown);
        }

        [Fact]
        public void RepeatingFormHoldsEveryFieldInOneRepeatingGroupThatMayRun()
        {
            string strXsn = Path.Combine(strDir, "Orders.xsn");
            Assert.True(Generate(Configure("CreateOrder", true, strXsn), false, new List<string>()));
            InfoPathHelper objHelper;
            string strExpand = Unpack(strXsn, out objHelper);
            XmlNamespaceManager objNm;
            XmlDocument objSchema = Load(strExpand + "myschema.xsd", out objNm);
            // The whole Orders group repeats through Orders_Repeat.
            Assert.Equal("unbounded", objSchema.SelectSingleNode("//xsd:element[@name='Orders']//xsd:element[@ref='my:Orders_Repeat']/@maxOccurs", objNm).Value);
            XmlDocument objSample = Load(strExpand + "sampledata.xml", out objNm);
            // In the sample data, each repeated entry carries an allowRun flag set to true.
            Assert.Equal("true", objSample.SelectSingleNode("/my:myFields/my:Orders/my:Orders_Repeat/my:Orders_allowRun", objNm).InnerText);
            // Field renaming still applies inside the repeating group.
            Assert.NotNull(objSample.SelectSingleNode("/my:myFields/my:Orders/my:Orders_Repeat/my:Customer_1", objNm));
        }

        [Fact]
        public void FormThatCannotBeWrittenIsReportedAndNotGenerated()
        {
            // The missing directory is never created, so writing the .xsn fails.
            string strXsn = Path.Combine(strDir, "missing", "Orders.xsn");
            List<string> lstShown = new List<string>();
            Assert.False(Generate(Configure("CreateOrder", false, strXsn), false, lstShown));
            // Exactly one form, captioned Info, reports the failure.
            Assert.Equal(new[] { "Info" }, lstShown);
            Assert.False(File.Exists(strXsn));
        }
    }
}
