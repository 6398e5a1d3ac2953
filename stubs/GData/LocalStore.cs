// Stand-in for Google's spreadsheet and document servers: each document (spreadsheet, form or folder)
// is one XML file in a local folder, named by the appSetting or environment variable
// GDATA_STORE_FOLDER (default: GDataStore under the user's local application data). Google's feed
// addresses are kept; the key and worksheet id are read from them.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Google.GData.Client
{
    internal static class LocalStore
    {
        internal const string DocumentsBaseUri = "http://docs.google.com/feeds/default/private/full";
        private static readonly Regex FeedAddress = new Regex(@"/feeds/(worksheets|cells)/([^/]+)(?:/([^/]+))?/private/full", RegexOptions.IgnoreCase);
        private static readonly object fileLock = new object();

        internal static string Folder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["GDATA_STORE_FOLDER"];
                if (string.IsNullOrEmpty(folder))
                    folder = Environment.GetEnvironmentVariable("GDATA_STORE_FOLDER");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GDataStore");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string WorksheetsUri(string key) { return "https://spreadsheets.google.com/feeds/worksheets/" + key + "/private/full"; }

        internal static string CellsUri(string key, string worksheetId) { return "https://spreadsheets.google.com/feeds/cells/" + key + "/" + worksheetId + "/private/full"; }

        internal static string SelfUri(string kind, string key) { return DocumentsBaseUri + "/" + kind + "%3A" + key; }

        /// <summary>The key and worksheet id in a worksheets or cells feed address.</summary>
        internal static void ParseFeed(string uri, out string key, out string worksheetId)
        {
            Match match = FeedAddress.Match(Uri.UnescapeDataString(uri));
            if (!match.Success)
                throw new WebException("(404) Not Found: " + uri);
            key = match.Groups[2].Value;
            worksheetId = match.Groups[3].Value;
        }

        internal static string NewKey() { return Guid.NewGuid().ToString("N"); }

        internal static XElement Load(string key)
        {
            string path = Path.Combine(Folder, key + ".xml");
            lock (fileLock)
            {
                if (key.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(path))
                    throw new WebException("(404) Not Found: " + key);
                return XElement.Load(path);
            }
        }

        internal static void Save(XElement document)
        {
            document.SetAttributeValue("updated", DateTime.UtcNow.ToString("o"));
            lock (fileLock)
                document.Save(Path.Combine(Folder, (string)document.Attribute("key") + ".xml"));
        }

        internal static XElement[] All()
        {
            string[] files = Directory.GetFiles(Folder, "*.xml");
            XElement[] documents = new XElement[files.Length];
            lock (fileLock)
                for (int i = 0; i < files.Length; i++)
                    documents[i] = XElement.Load(files[i]);
            return documents;
        }

        internal static XElement Worksheet(XElement document, string worksheetId)
        {
            foreach (XElement sheet in document.Elements("worksheet"))
                if ((string)sheet.Attribute("id") == worksheetId)
                    return sheet;
            throw new WebException("(404) Not Found: worksheet " + worksheetId);
        }
    }
}
