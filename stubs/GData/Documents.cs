// Stand-in for Google's documents list (Google.GData.Documents and Google.Documents): lists, creates
// and files spreadsheets, forms and folders in the local store (see LocalStore).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Google.GData.Client;
using Google.GData.Documents;
using Google.GData.Spreadsheets;

namespace Google.GData.Documents
{
    public class DocumentEntry : AtomEntry
    {
        private readonly List<AtomLink> parentFolders = new List<AtomLink>();

        public bool IsStarred { get; set; }

        /// <summary>Links to the folders that hold the document, titled with the folder's name.</summary>
        public List<AtomLink> ParentFolders { get { return parentFolders; } }
    }

    public static class DocumentsListQuery
    {
        public static string documentsBaseUri = LocalStore.DocumentsBaseUri;
    }
}

namespace Google.Documents
{
    public class Document
    {
        public enum DocumentType { Spreadsheet, Form, Folder }

        private readonly DocumentEntry documentEntry = new DocumentEntry();
        private readonly List<string> parentFolders = new List<string>();
        private readonly List<AtomCategory> categories = new List<AtomCategory>();

        public DocumentType Type { get; set; }

        public string Title
        {
            get { return documentEntry.Title.Text; }
            set { documentEntry.Title.Text = value; }
        }

        /// <summary>"spreadsheet:" (or "folder:") followed by the document's key.</summary>
        public string ResourceId { get; internal set; }

        public string Self { get; internal set; }

        public DateTime Updated { get { return documentEntry.Updated; } }

        public DocumentEntry DocumentEntry { get { return documentEntry; } }

        /// <summary>The addresses of the folders that hold the document.</summary>
        public List<string> ParentFolders { get { return parentFolders; } }

        /// <summary>"starred", "hidden" and "viewed" labels.</summary>
        public IEnumerable<AtomCategory> Categories { get { return categories; } }

        internal static Document FromStore(XElement stored, XElement[] all)
        {
            string key = (string)stored.Attribute("key");
            string kind = (string)stored.Attribute("kind");
            Document document = new Document();
            document.Type = kind == "form" ? DocumentType.Form : kind == "folder" ? DocumentType.Folder : DocumentType.Spreadsheet;
            document.Title = (string)stored.Attribute("title");
            document.ResourceId = (kind == "folder" ? "folder:" : "spreadsheet:") + key;
            document.Self = LocalStore.SelfUri(kind == "folder" ? "folder" : "spreadsheet", key);
            document.documentEntry.Updated = (DateTime?)stored.Attribute("updated") ?? DateTime.MinValue;
            document.documentEntry.IsStarred = (bool?)stored.Attribute("starred") ?? false;
            foreach (string label in new[] { "starred", "hidden", "viewed" })
                if ((bool?)stored.Attribute(label) ?? false)
                    document.categories.Add(new AtomCategory(label));
            if (kind != "folder")
                document.documentEntry.Links.Add(new AtomLink(GDataSpreadsheetsNameTable.WorksheetRel, "application/atom+xml", LocalStore.WorksheetsUri(key)));
            // Only the single stored parent key is read, so ParentFolders holds at most one folder
            // here, while Google's documents list let a document sit in several folders.
            XElement parent = all.FirstOrDefault(d => (string)d.Attribute("key") == (string)stored.Attribute("parent"));
            if (parent != null)
            {
                string parentSelf = LocalStore.SelfUri("folder", (string)parent.Attribute("key"));
                document.parentFolders.Add(parentSelf);
                document.documentEntry.ParentFolders.Add(new AtomLink("http://schemas.google.com/docs/2007#parent", "application/atom+xml", parentSelf) { Title = (string)parent.Attribute("title") });
            }
            return document;
        }
    }

    public class DocumentsRequest
    {
        public DocumentsRequest(RequestSettings settings) { Settings = settings; }

        /// <summary>
        /// The settings are kept but never read: AutoPaging and PageSize change nothing and every
        /// matching document comes back in one feed, while the real request returns one page at a
        /// time unless AutoPaging is set.
        /// </summary>
        public RequestSettings Settings { get; private set; }

        /// <summary>The documents a list address asks for: .../-/spreadsheet/mine, optionally /viewed, /starred or /hidden.</summary>
        public Feed<T> Get<T>(Uri uri) where T : Document
        {
            string address = uri.ToString();
            // Only the address's ending counts: an address without one of these endings lists
            // every non-folder document, whoever owns it, whereas the real request returns
            // whatever the server answers at that address.
            string label = address.EndsWith("/viewed") ? "viewed" : address.EndsWith("/starred") ? "starred" : address.EndsWith("/hidden") ? "hidden" : null;
            return new Feed<T>(List(null).Where(d => d.Type != Document.DocumentType.Folder
                && (label == null || d.Categories.Any(c => c.Label == label))).Cast<T>());
        }

        public Feed<Document> GetSpreadsheets() { return new Feed<Document>(List(Document.DocumentType.Spreadsheet)); }

        public Feed<Document> GetForms() { return new Feed<Document>(List(Document.DocumentType.Form)); }

        public Feed<Document> GetFolders() { return new Feed<Document>(List(Document.DocumentType.Folder)); }

        /// <summary>
        /// Creates the document in the store: at the top when <paramref name="uri"/> is the documents
        /// list, else in the folder the address names. A spreadsheet starts with one worksheet, Sheet1.
        /// </summary>
        public T Insert<T>(Uri uri, T entry) where T : Document
        {
            string key = LocalStore.NewKey();
            string kind = entry.Type == Document.DocumentType.Folder ? "folder" : entry.Type == Document.DocumentType.Form ? "form" : "spreadsheet";
            XElement stored = new XElement("document", new XAttribute("key", key), new XAttribute("kind", kind),
                new XAttribute("title", entry.Title ?? string.Empty), new XAttribute("starred", entry.DocumentEntry.IsStarred));
            string address = Uri.UnescapeDataString(uri.ToString());
            int folderAt = address.IndexOf("folder:", StringComparison.Ordinal);
            if (folderAt >= 0)
            {
                string folderKey = address.Substring(folderAt + "folder:".Length).Split('/')[0];
                if ((string)LocalStore.Load(folderKey).Attribute("kind") != "folder")
                    throw new System.Net.WebException("(404) Not Found: folder " + folderKey);
                stored.SetAttributeValue("parent", folderKey);
            }
            else if (!address.TrimEnd('/').Equals(LocalStore.DocumentsBaseUri, StringComparison.OrdinalIgnoreCase))
                throw new System.Net.WebException("(404) Not Found: " + address);
            if (kind != "folder")
                stored.Add(new XElement("worksheet", new XAttribute("id", "od6"), new XAttribute("title", "Sheet1"), new XAttribute("rows", 100), new XAttribute("cols", 20)));
            LocalStore.Save(stored);
            return (T)Document.FromStore(stored, LocalStore.All());
        }

        private static IEnumerable<Document> List(Document.DocumentType? type)
        {
            XElement[] all = LocalStore.All();
            return all.Select(d => Document.FromStore(d, all)).Where(d => type == null || d.Type == type).OrderByDescending(d => d.Updated).ToList();
        }
    }
}
