/*
 * The PreviewSolution page method stores a solution in the session and returns the viewForm
 * address. The shared cookie container carries the session cookie, so later requests see what was
 * stored. Preview therefore has to run before viewForm.aspx or LoadForm is requested. The solution
 * names a field pack by guid and major version, and viewForm looks that pack up on the central
 * site.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Talberen.Composer.Tests
{
    /// <summary>
    /// viewForm.aspx previews a solution that the start page's PreviewSolution kept in the session.
    /// </summary>
    [Collection("site")]
    public class ViewFormTests
    {
        const string Solution = "<Solution name=\"Vendor\"><Form_JSON>{\"title\":\"Vendor\"}</Form_JSON><FieldPack guid=\"8d2f6c1a-4b7e-4f0a-9c3d-5e6f7a8b9c0d\" majorVersion=\"1\"/></Solution>";
        readonly ComposerSite site;
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test starts with its own empty
        /// session.
        /// </summary>
        readonly CookieContainer session = new CookieContainer();

        public ViewFormTests(ComposerSite site)
        {
            this.site = site;
        }

        string PageMethod(string path, JObject arguments)
        {
            var call = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(arguments.ToString(), Encoding.UTF8, "application/json") };
            HttpResponseMessage response = site.Send(call, session);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // ASP.NET page methods wrap their return value in a "d" property.
            return (string)JObject.Parse(ComposerSite.Text(response))["d"];
        }

        string Preview(string solution)
        {
            var request = new JObject { ["site"] = site.Finance, ["domain"] = "CORP", ["user"] = "jdoe", ["pw"] = "jdoe-pass", ["solutionName"] = "Vendor.wsslnc", ["appUrl"] = "" };
            return PageMethod("default.aspx/PreviewSolution", new JObject { ["request"] = request, ["solutionContent"] = solution });
        }

        [Fact]
        public void PreviewWritesTheSolutionsFieldPacksFromTheCentralSite()
        {
            // Preview returns the page address, which is fetched with the same session so the
            // stored solution is found.
            string page = ComposerSite.Text(site.Send(new HttpRequestMessage(HttpMethod.Get, Preview(Solution)), session));
            // The pack id is guid.majorVersion, and its HTML content is embedded as an escaped
            // JavaScript string.
            Assert.Contains("var $wsFieldPacks = [\n{ id: '8d2f6c1a-4b7e-4f0a-9c3d-5e6f7a8b9c0d.1', content: '\\u003cdiv class=\\\"address\\\"\\u003e", page);

            // a field pack the site doesn't have adds nothing
            Preview(Solution.Replace("majorVersion=\"1\"", "majorVersion=\"2\""));
            // Version 2 is not on the site, and the page is requested directly because this
            // Preview's result is not used.
            Assert.DoesNotContain("$wsFieldPacks", ComposerSite.Text(site.Send(new HttpRequestMessage(HttpMethod.Get, "viewForm.aspx?file=Vendor.wsslnc"), session)));
        }

        [Fact]
        public void LoadFormReturnsTheFormJson()
        {
            Preview(Solution);
            Assert.Equal("{\"title\":\"Vendor\"}", PageMethod("viewForm.aspx/LoadForm?file=Vendor.wsslnc", new JObject()));
            // A solution without Form_JSON makes LoadForm return an empty string.
            Preview("<Solution name=\"Vendor\"/>");
            Assert.Equal("", PageMethod("viewForm.aspx/LoadForm?file=Vendor.wsslnc", new JObject()));
        }
    }
}
