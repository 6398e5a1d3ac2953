/*
 * Posts each CentralHandler.ashx action through the shared site fixture and parses the JSON reply.
 * CentralAction adds the configured user's credentials and the finance site, while Post sends raw
 * fields for the refusal cases. Failures come back as status 500 with the error carried in the
 * reason phrase, which the checks read. All classes in the "site" collection share one site, so
 * solutions saved here stay stored for later tests.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Talberen.Composer.Tests
{
    /// <summary>
    /// CentralHandler.ashx: each action signs in to the central site stand-in with the posted
    /// username, password, domain and centralSite.
    /// </summary>
    [Collection("site")]
    public class CentralHandlerTests
    {
        /// <summary>
        /// xUnit injects the collection fixture, so this is the same site object in every class of
        /// the collection.
        /// </summary>
        readonly ComposerSite site;

        public CentralHandlerTests(ComposerSite site)
        {
            this.site = site;
        }

        [Fact]
        public void CheckAuthAcceptsTheSitesUserAndRefusesAWrongPassword()
        {
            // Json asserts status 200 before it parses the body.
            Assert.Equal("OK", (string)ComposerSite.Json(site.CentralAction("checkAuth"))["status"]);

            // These are the same fields CentralAction sends, except the password.
            var refused = site.Post("CentralHandler.ashx", "action", "checkAuth", "username", "jdoe", "password", "nope", "domain", "CORP", "centralSite", site.Finance);
            Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
            // The reason phrase carries a JSON object whose first key is Exception.
            Assert.StartsWith("{\"Exception\":", refused.ReasonPhrase);
        }

        [Fact]
        public void ListSolutionsNamesTheLibrarysSolutionPackages()
        {
            JObject listed = ComposerSite.Json(site.CentralAction("listSolutions"));
            // Single fails if the package is listed zero times or more than once.
            JToken vendor = listed["solutionNames"].Single(s => (string)s["name"] == "Vendor.wsslnc");
            Assert.Equal("2024-05-02 09:30:00", (string)vendor["modifiedDate"]);
            Assert.Equal("jdoe", (string)vendor["modifiedBy"]);
        }

        [Fact]
        public void SolutionExistsIgnoresCase()
        {
            // The name is sent in different case and still matches.
            Assert.True((bool)ComposerSite.Json(site.CentralAction("solutionExists", "solutionName", "VENDOR.wsslnc"))["exists"]);
            Assert.False((bool)ComposerSite.Json(site.CentralAction("solutionExists", "solutionName", "Missing.wsslnc"))["exists"]);
        }

        [Fact]
        public void OpenSolutionReturnsTheStoredPackage()
        {
            string content = (string)ComposerSite.Json(site.CentralAction("openSolution", "solutionName", "Vendor.wsslnc"))["solutionContent"];
            Assert.StartsWith("<Solution name=\"Vendor\"><Form_JSON>{\"title\":\"Vendor\"}</Form_JSON>", content);

            // a site without a Solution Packages library
            var noLibrary = site.Post("CentralHandler.ashx", "action", "openSolution", "username", "jdoe", "password", "jdoe-pass", "domain", "CORP",
                "centralSite", site.Finance.Replace("finance", "sales"), "solutionName", "Vendor.wsslnc");
            Assert.Equal(HttpStatusCode.InternalServerError, noLibrary.StatusCode);
            Assert.Contains("Cannot get relative URI of Workflow document library!", noLibrary.ReasonPhrase);
        }

        [Fact]
        public void SaveSolutionStoresWhatOpenAndListReadBack()
        {
            // A GUID in the name keeps each run's saved solution apart, because the shared site
            // keeps what earlier runs stored.
            string name = "Saved" + Guid.NewGuid().ToString("N") + ".wsslnc";
            Assert.Equal("OK", (string)ComposerSite.Json(site.CentralAction("saveSolution", "solutionName", name, "solutionContent", "<Solution name=\"Saved\" />"))["status"]);
            Assert.Equal("<Solution name=\"Saved\" />", (string)ComposerSite.Json(site.CentralAction("openSolution", "solutionName", name))["solutionContent"]);
            Assert.Contains(ComposerSite.Json(site.CentralAction("listSolutions"))["solutionNames"], s => (string)s["name"] == name);

            // A name starting with "../" is rejected before anything is stored.
            var outside = site.CentralAction("saveSolution", "solutionName", "../" + name, "solutionContent", "<x/>");
            Assert.Equal(HttpStatusCode.InternalServerError, outside.StatusCode);
            Assert.Contains("Invalid solution name", outside.ReasonPhrase);
        }

        [Fact]
        public void GetSAPServersListsTheSitesServersAsSystemAndClient()
        {
            // Each server is listed as its system id, " - ", then its client.
            Assert.Equal(new[] { "NSP - 800", "S72 - 800" }, ComposerSite.Json(site.CentralAction("getSAPServers"))["servers"].Select(s => (string)s));
        }

        [Fact]
        public void GetSAPUserListListsTheUsersLogonsOnTheChosenServer()
        {
            Assert.Equal(new[] { "CLERK" }, ComposerSite.Json(site.CentralAction("getSAPUserList", "sapServerValue", "S72 - 800"))["userlist"].Select(u => (string)u));
            // An empty server value gives an empty list rather than an error.
            Assert.Empty(ComposerSite.Json(site.CentralAction("getSAPUserList", "sapServerValue", ""))["userlist"]);
        }
    }
}
