/*
 * Exercises InfoPathHelper on form definitions written by hand into a fresh temporary directory.
 * The tests pack a definition into an .xsn and extract it again, list its views and named
 * controls, and check that unsupported features are rejected. WriteForm builds the manifest and
 * view files that both tests feed to the helper. Control builds the markup whose TemplateName
 * value the helper reports as a control name.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace WFDesigner.Tests
{
    public class InfoPathHelperTests : IDisposable
    {
        const string Xsf = "http://schemas.microsoft.com/office/infopath/2003/solutionDefinition";
        /// <summary>
        /// Ends with a separator because file names are appended to it by plain concatenation.
        /// </summary>
        readonly string strDir = Path.Combine(Path.GetTempPath(), "WFDesignerHelper_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public InfoPathHelperTests()
        {
            Directory.CreateDirectory(strDir);
        }

        public void Dispose()
        {
            Directory.Delete(strDir, true);
        }

        /// <summary>
        /// Writes a form definition with the given manifest content and one view per body.
        /// </summary>
        void WriteForm(string pstrManifestExtra, params string[] pstrViewBodies)
        {
            // Each body becomes a view named by its position from 1, so the second body yields
            // View 2 with view2.xsl as its transform.
            string strViews = string.Concat(pstrViewBodies.Select((v, i) =>
                "<xsf:view name=\"View " + (i + 1) + "\"><xsf:mainpane transform=\"view" + (i + 1) + ".xsl\"/></xsf:view>"));
            // The extra manifest content goes after the views element, inside the root.
            File.WriteAllText(strDir + "manifest.xsf",
                "<xsf:xDocumentClass xmlns:xsf=\"" + Xsf + "\"><xsf:views>" + strViews + "</xsf:views>" + pstrManifestExtra + "</xsf:xDocumentClass>");
            for (int i = 0; i < pstrViewBodies.Length; i++)
            {
                File.WriteAllText(strDir + "view" + (i + 1) + ".xsl",
                    "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:template match=\"/\"><html><body>"
                    + pstrViewBodies[i] + "</body></html></xsl:template></xsl:stylesheet>");
            }
        }

        static string Control(string pstrName)
        {
            return "<object classid=\"clsid:e847430b-82cd-4881-b1c7-1bddcfd603f1\"><param NAME=\"TemplateName\" VALUE=\"" + pstrName + "\"/></object>";
        }

        [Fact]
        public void PacksFormAndListsViewsAndControlsOfTheUnpackedCopy()
        {
            // Address appears in both views but is expected only once, so duplicate control names
            // collapse. The names are sorted because the test does not assert their order.
            WriteForm("", "<div>" + Control("Address") + "</div>", Control("Address") + Control("Contact"));
            string strOptions = Path.Combine(strDir, "options");
            Directory.CreateDirectory(strOptions);
            // The files in strDir are packed into Contacts.xsn under options, which is where the
            // next helper opens it.
            new InfoPathHelper(Path.Combine(strDir, "Contacts.xsn"), strDir).Create(strOptions);

            // Without a directory argument, the helper chooses its own extraction directory, which
            // DeleteDirectory removes in the finally block.
            InfoPathHelper objHelper = new InfoPathHelper(Path.Combine(strOptions, "Contacts.xsn"));
            objHelper.extract();
            try
            {
                Assert.Equal(new[] { "view1.xsl", "view2.xsl" }, objHelper.Views);
                Assert.Equal(new[] { "View 1|view1.xsl", "View 2|view2.xsl" }, objHelper.NamedViews);
                Assert.Equal(new[] { "Address", "Contact" }, objHelper.getNameControls().OrderBy(n => n).ToArray());
            }
            finally
            {
                objHelper.DeleteDirectory();
            }
        }

        [Fact]
        public void FormWithUnsupportedFeaturesIsRejectedListingEachOne()
        {
            WriteForm("<xsf:ruleSets><xsf:ruleSet name=\"r\"><xsf:rule caption=\"c\"><xsf:assignmentAction targetField=\"a\"/><xsf:dialogBoxMessageAction>x</xsf:dialogBoxMessageAction></xsf:rule></xsf:ruleSet></xsf:ruleSets>",
                      "<table class=\"xdMasterDetail\"/>", "<input type=\"button\"/><span class=\"xdExpressionBox\"/>");

            Exception objError = Assert.Throws<Exception>(() => new InfoPathHelper("Unused.xsn", strDir).checkUnsupportedFeatures());
            // Each finding becomes one line ending in \n\r: the manifest's rules come first, then
            // the controls in view order. Assert.Throws requires the thrown type to be exactly
            // System.Exception.
            Assert.Equal("- Template contains rules\n\r- Template contains MasterDetail control\n\r- Template contains Button control\n\r- Template contains ExpressionBox control\n\r",
                         objError.Message);
        }
    }
}
