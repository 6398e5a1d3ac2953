/*
 * Uploads a PNG to FileUploader.ashx both as a multipart file and as a data URL, then fetches it
 * back through the getImage action. Each image is stored under an image key and named from the
 * control id plus the uploaded file's extension. The same getImage URL can be posted again to
 * reuse a stored file. The tests also check that names or keys leaving the images folder are
 * refused, and that ImageHandler.ashx turns a data URL back into image bytes.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Talberen.Composer.Tests
{
    /// <summary>
    /// FileUploader.ashx (images of a form's controls, kept per image key) and ImageHandler.ashx.
    /// </summary>
    [Collection("site")]
    public class FileUploaderTests
    {
        // a 1x1 PNG
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
        /// <summary>
        /// This is the same bytes as a data URL, the form the upload's imageData field and
        /// ImageHandler accept.
        /// </summary>
        static readonly string PngDataUrl = "data:image/png;base64," + Convert.ToBase64String(Png);
        readonly ComposerSite site;

        public FileUploaderTests(ComposerSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Both values are escaped, so slashes and dots arrive intact as query values and the
        /// handler sees them as given.
        /// </summary>
        HttpResponseMessage GetImage(string name, string imageKey)
        {
            return site.Send(new HttpRequestMessage(HttpMethod.Get, "FileUploader.ashx?action=getImage&name=" + Uri.EscapeDataString(name) + "&imageKey=" + Uri.EscapeDataString(imageKey)));
        }

        [Fact]
        public void MultipartUploadIsSavedUnderTheControlsNameAndFetchedBack()
        {
            // A new key per run keeps this image apart from others stored on the shared site.
            string key = Guid.NewGuid().ToString();
            var upload = new MultipartFormDataContent();
            upload.Add(new StringContent("upload"), "action");
            upload.Add(new StringContent("ctl1"), "controlId");
            upload.Add(new StringContent(key), "imageKey");
            var file = new ByteArrayContent(Png);
            file.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            // The stored name comes from controlId and this file's extension, which gives ctl1.png
            // and not photo.png.
            upload.Add(file, "file", "photo.png");
            JObject saved = ComposerSite.Json(site.Send(new HttpRequestMessage(HttpMethod.Post, "FileUploader.ashx") { Content = upload }));
            // imageUrl is relative; Send resolves it against the site's base address further down.
            Assert.Equal("FileUploader.ashx?action=getImage&name=ctl1.png&imageKey=" + key, (string)saved["imageUrl"]);
            Assert.Equal("photo.png", (string)saved["originalFileName"]);
            Assert.Equal(Png.Length, (int)saved["contentLength"]);

            HttpResponseMessage image = site.Send(new HttpRequestMessage(HttpMethod.Get, (string)saved["imageUrl"]));
            Assert.Equal("image/png", image.Content.Headers.ContentType.MediaType);
            Assert.Equal(Png, ComposerSite.Bytes(image));
        }

        [Fact]
        public void DataUrlUploadGetsANewKeyAndItsUrlReusesTheFile()
        {
            // No imageKey is sent, so the server issues one; the saved name keeps the extension's
            // case, giving ctl7.PNG.
            JObject saved = ComposerSite.Json(site.Post("FileUploader.ashx", "action", "upload", "controlId", "ctl7", "fileName", "photo.PNG", "fileType", "image/png",
                "fileSize", Png.Length.ToString(), "imageData", PngDataUrl));
            string key = (string)saved["imageKey"];
            Assert.Equal("ctl7.PNG", (string)saved["saveFileName"]);
            // The echoed imageData is plain base64 without the data-URL prefix.
            Assert.Equal(Convert.ToBase64String(Png), (string)saved["imageData"]);
            Assert.Equal(Png, ComposerSite.Bytes(GetImage("ctl7.PNG", key)));

            // Posting a getImage URL instead of image data returns that same URL, so no new file
            // is written for ctl8.
            JObject reused = ComposerSite.Json(site.Post("FileUploader.ashx", "action", "upload", "controlId", "ctl8", "imageKey", key, "imageData", (string)saved["imageUrl"]));
            Assert.Equal((string)saved["imageUrl"], (string)reused["imageUrl"]);

            // The URL names a file that does not exist under the key, so the upload fails.
            HttpResponseMessage missing = site.Post("FileUploader.ashx", "action", "upload", "controlId", "ctl8", "imageKey", key,
                "imageData", "FileUploader.ashx?action=getImage&name=none.png&imageKey=" + key);
            Assert.Contains("Image File not Found", missing.ReasonPhrase);
        }

        [Fact]
        public void GetImageRefusesPathsOutOfTheImagesFolder()
        {
            string key = (string)ComposerSite.Json(site.Post("FileUploader.ashx", "action", "upload", "controlId", "ctl1", "fileName", "a.png", "imageData", PngDataUrl))["imageKey"];
            // A name that climbs into another key's folder is refused, even though the key itself
            // is valid.
            HttpResponseMessage otherKey = GetImage("../" + key + "/ctl1.png", Guid.NewGuid().ToString());
            Assert.Equal(HttpStatusCode.InternalServerError, otherKey.StatusCode);
            Assert.Contains("Invalid file name", otherKey.ReasonPhrase);
            // A key made of "../.." is refused on its own.
            Assert.Contains("Invalid image key", GetImage("ctl1.png", "../..").ReasonPhrase);
            // A valid key with no such file still gives status 500.
            Assert.Equal(HttpStatusCode.InternalServerError, GetImage("none.png", key).StatusCode);
        }

        [Fact]
        public void ImageHandlerRendersABase64DataUrl()
        {
            HttpResponseMessage image = site.Post("ImageHandler.ashx", "base64img_data", PngDataUrl);
            Assert.Equal("image/png", image.Content.Headers.ContentType.MediaType);
            Assert.Equal(Png, ComposerSite.Bytes(image));

            // The prefix lacks "data:" and ";base64", so the handler answers 500 with an empty
            // body.
            HttpResponseMessage invalid = site.Post("ImageHandler.ashx", "base64img_data", "image/png," + Convert.ToBase64String(Png));
            Assert.Equal(HttpStatusCode.InternalServerError, invalid.StatusCode);
            Assert.Empty(ComposerSite.Bytes(invalid));
        }
    }
}
