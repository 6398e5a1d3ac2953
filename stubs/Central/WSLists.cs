// The central site stand-in's SharePoint Lists service (Lists.asmx) and its document libraries:
// the lists and the files of each site from the data; a file PUT into a library is stored there
// (kept in memory while the stand-in runs), is read back by GET, and is then an item of its list.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Central
{
    public partial class CentralSite
    {
        static readonly XNamespace ListsNs = "http://schemas.microsoft.com/sharepoint/soap/";
        static readonly XNamespace Rowset = "urn:schemas-microsoft-com:rowset";
        static readonly XNamespace Row = "#RowsetSchema";

        static Dictionary<string, Func<Call, object>> ListsMethods => new Dictionary<string, Func<Call, object>>
        {
            ["GetListCollection"] = call => new XElement(ListsNs + "Lists", SiteLists(call).Select(list => new XElement(ListsNs + "List",
                new XAttribute("Title", list["Title"]), new XAttribute("ID", list["ID"]), new XAttribute("DefaultViewUrl", LibraryPath(list) + "Forms/AllItems.aspx")))),
            ["GetListItems"] = GetListItems,
        };

        /// <summary>The lists of the site the call was made on.</summary>
        static IEnumerable<DataRow> SiteLists(Call call) =>
            call.Central.Data.Tables["List"].Rows.Cast<DataRow>().Where(list => string.Equals(list["SitePath"].ToString(), call.SitePath, StringComparison.OrdinalIgnoreCase));

        /// <summary>A library's server-relative folder, e.g. "/sites/finance/SolutionPackages/".</summary>
        static string LibraryPath(DataRow list) => list["SitePath"].ToString() + list["Folder"] + "/";

        DataTable Files => Table("File", "Library", "Name", "Modified", "Editor", "Content");

        IEnumerable<DataRow> LibraryFiles(DataRow list) => Files.Rows.Cast<DataRow>().Where(file => string.Equals(file["Library"].ToString(), list["ID"].ToString(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The items of the list with that ID or title, at most rowLimit of them, as SharePoint's rowset.
        /// </summary>
        static object GetListItems(Call call)
        {
            string name = call["listName"];
            DataRow list = SiteLists(call).FirstOrDefault(row => string.Equals(row["ID"].ToString(), name, StringComparison.OrdinalIgnoreCase) || string.Equals(row["Title"].ToString(), name, StringComparison.OrdinalIgnoreCase));
            if (list == null)
                throw new InvalidOperationException("List does not exist: " + name);
            int limit = int.TryParse(call["rowLimit"], out int rowLimit) && rowLimit > 0 ? rowLimit : int.MaxValue;
            List<XElement> rows;
            lock (call.Central.Data)
            {
                rows = call.Central.LibraryFiles(list).Take(limit).Select(file => new XElement(Row + "row", new XAttribute("ows_LinkFilename", file["Name"]),
                    new XAttribute("ows_Modified", file["Modified"]), new XAttribute("ows_Editor", file["Editor"]))).ToList();
            }
            return new XElement(ListsNs + "listitems", new XAttribute(XNamespace.Xmlns + "rs", Rowset), new XAttribute(XNamespace.Xmlns + "z", Row),
                new XElement(Rowset + "data", new XAttribute("ItemCount", rows.Count), rows));
        }

        /// <summary>
        /// GET returns a library file, PUT stores one (201 when new, 200 when it replaces one);
        /// 404 for a path that is no file of a library.
        /// </summary>
        void AnswerFile(HttpListenerContext context, DataRow user)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            string folder = path.Substring(0, path.LastIndexOf('/') + 1), name = path.Substring(folder.Length);
            HttpListenerResponse response = context.Response;
            lock (Data)
            {
                DataRow list = Data.Tables["List"].Rows.Cast<DataRow>().FirstOrDefault(row => string.Equals(LibraryPath(row), folder, StringComparison.OrdinalIgnoreCase));
                DataRow file = list == null ? null : LibraryFiles(list).FirstOrDefault(row => string.Equals(row["Name"].ToString(), name, StringComparison.OrdinalIgnoreCase));
                if (list == null || name.Length == 0 || (file == null && context.Request.HttpMethod == "GET"))
                {
                    response.StatusCode = 404;
                }
                else if (context.Request.HttpMethod == "GET")
                {
                    byte[] content = Convert.FromBase64String(file["Content"].ToString());
                    response.ContentType = "application/octet-stream";
                    response.OutputStream.Write(content, 0, content.Length);
                }
                else
                {
                    var content = new MemoryStream();
                    context.Request.InputStream.CopyTo(content);
                    response.StatusCode = file == null ? 201 : 200;
                    file = file ?? Files.Rows.Add();
                    file["Library"] = list["ID"];
                    file["Name"] = name;
                    file["Modified"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    file["Editor"] = user["Name"];
                    file["Content"] = Convert.ToBase64String(content.ToArray());
                }
            }
        }
    }
}
