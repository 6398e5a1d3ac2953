using System;
using System.Drawing;
using System.IO;
using System.Web;
using System.Xml;

namespace Talberen.Composer
{
    /// <summary>
    /// Helpers of the Composer's handlers and pages.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Creates a new, empty directory below the system's temporary path and returns it.
        /// </summary>
        public static string GetTemporaryDirectory()
        {
            string tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempDir);
            return tempDir;
        }

        /// <summary>
        /// The directory of one image key, made when missing. All keys lie directly below the
        /// application's import directory, made on first use and kept in Application["importDirectory"], which
        /// Global.Application_End deletes.
        /// </summary>
        public static string getImagesDirectory(string imageKey)
        {
            HttpApplicationState application = HttpContext.Current.Application;
            string importDir;
            application.Lock();
            try
            {
                importDir = (string)application["importDirectory"];
                if (importDir == null)
                {
                    importDir = GetTemporaryDirectory();
                    application["importDirectory"] = importDir;
                }
            }
            finally
            {
                application.UnLock();
            }
            // Like the handlers' file names, a key may not lead out of the import directory.
            string imagesDir = Path.GetFullPath(Path.Combine(importDir, imageKey));
            if (Path.GetDirectoryName(imagesDir) != Path.GetFullPath(importDir))
            {
                throw new Exception("Invalid image key");
            }
            Directory.CreateDirectory(imagesDir);
            return imagesDir;
        }

        /// <summary>
        /// The SAP server of a server entry as CentralWrapper.GetSAPServers lists it
        /// ("SystemName - Client"): the text before the last " - ".
        /// </summary>
        public static string parseSAPServer(string sapServerValue)
        {
            int index = sapServerValue.LastIndexOf(" - ");
            return index < 0 ? sapServerValue : sapServerValue.Substring(0, index);
        }

        /// <summary>
        /// The SAP client of such an entry: the text after the last " - ", else empty.
        /// </summary>
        public static string parseSAPClient(string sapServerValue)
        {
            int index = sapServerValue.LastIndexOf(" - ");
            return index < 0 ? "" : sapServerValue.Substring(index + 3);
        }

        /// <summary>
        /// Parses a solution file's text and returns its root element's XML, without the
        /// declaration or anything around the root.
        /// </summary>
        public static string fixXMLContent(string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(content);
            return doc.DocumentElement.OuterXml;
        }

        /// <summary>
        /// Decodes the base64 data after the first comma of a data URL, or null when there is no
        /// data URL. An empty size keeps the image as it is; any other scales it to that size.
        /// </summary>
        public static byte[] getImageBytesFromDataURL(string dataURL, Size size)
        {
            if (string.IsNullOrEmpty(dataURL))
            {
                return null;
            }
            byte[] imageBytes = Convert.FromBase64String(dataURL.Substring(dataURL.IndexOf(',') + 1));
            if (size.IsEmpty)
            {
                return imageBytes;
            }
            using (Image image = Image.FromStream(new MemoryStream(imageBytes)))
            using (Bitmap scaled = new Bitmap(image, size))
            using (MemoryStream output = new MemoryStream())
            {
                scaled.Save(output, image.RawFormat);
                return output.ToArray();
            }
        }

        /// <summary>
        /// The text escaped for a quoted JavaScript string literal.
        /// </summary>
        public static string safeJSONString(string text)
        {
            return HttpUtility.JavaScriptStringEncode(text);
        }
    }
}
