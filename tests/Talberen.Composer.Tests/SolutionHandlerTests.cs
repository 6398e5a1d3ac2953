/*
 * Checks the three SolutionHandler.ashx actions. saveSolutionToDesktop returns the posted XML as
 * an attachment and refuses malformed XML. openSolutionFromDesktop reads a multipart upload and
 * returns its name and root element. exportScript sends script text inline as UTF-8 bytes.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace Talberen.Composer.Tests
{
    /// <summary>
    /// SolutionHandler.ashx: solutions to and from the user's desktop, and script export.
    /// </summary>
    [Collection("site")]
    public class SolutionHandlerTests
    {
        readonly ComposerSite site;

        public SolutionHandlerTests(ComposerSite site)
        {
            this.site = site;
        }

        [Fact]
        public void SaveSolutionToDesktopDownloadsThePostedSolutionWhole()
        {
            // The non-ASCII letters check that the download round-trips byte for byte once it is
            // decoded as UTF-8.
            string solution = "<?xml version=\"1.0\"?><Solution name=\"Kündigung\"><Form_JSON>{\"title\":\"Kündigung\"}</Form_JSON></Solution>";
            HttpResponseMessage download = site.Post("SolutionHandler.ashx", "action", "saveSolutionToDesktop", "solution_name", "K.wsslnc", "solution_content", solution);
            Assert.Equal(HttpStatusCode.OK, download.StatusCode);
            // The filename appears unquoted in the header.
            Assert.Equal("attachment; filename=K.wsslnc", download.Content.Headers.ContentDisposition.ToString());
            Assert.Equal(solution, Encoding.UTF8.GetString(ComposerSite.Bytes(download)));

            // An unclosed root element cannot be parsed, so the request fails with 500.
            HttpResponseMessage malformed = site.Post("SolutionHandler.ashx", "action", "saveSolutionToDesktop", "solution_name", "K.wsslnc", "solution_content", "<Solution>");
            Assert.Equal(HttpStatusCode.InternalServerError, malformed.StatusCode);
        }

        [Fact]
        public void OpenSolutionFromDesktopReturnsTheUploadedFilesRootElement()
        {
            var upload = new MultipartFormDataContent();
            upload.Add(new StringContent("openSolutionFromDesktop"), "action");
            // The XML declaration and the comment before the root are dropped from the reply, as
            // the check two lines below shows.
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>\n<!-- saved --><Solution name=\"B\"><Form_JSON>{}</Form_JSON></Solution>")), "file", "B.wsslnc");
            var opened = ComposerSite.Json(site.Send(new HttpRequestMessage(HttpMethod.Post, "SolutionHandler.ashx") { Content = upload }));
            Assert.Equal("B.wsslnc", (string)opened["solution_name"]);
            Assert.Equal("<Solution name=\"B\"><Form_JSON>{}</Form_JSON></Solution>", (string)opened["solution_content"]);

            // A plain form post carries no file part, so the handler reports that nothing was
            // uploaded.
            HttpResponseMessage noFile = site.Post("SolutionHandler.ashx", "action", "openSolutionFromDesktop");
            Assert.Equal(HttpStatusCode.InternalServerError, noFile.StatusCode);
            Assert.Contains("No file uploaded", noFile.ReasonPhrase);
        }

        [Fact]
        public void ExportScriptSendsTheScriptAsUtf8()
        {
            HttpResponseMessage script = site.Post("SolutionHandler.ashx", "action", "exportScript", "ScriptName", "Vendor.txr", "ScriptContent", "Straße 1");
            Assert.Equal("application/octet-stream", script.Content.Headers.ContentType.MediaType);
            Assert.Equal("inline; filename=Vendor.txr", script.Content.Headers.ContentDisposition.ToString());
            // "ß" takes two bytes in UTF-8, so comparing bytes confirms the encoding and not only
            // the text.
            Assert.Equal(Encoding.UTF8.GetBytes("Straße 1"), ComposerSite.Bytes(script));
        }
    }
}
