// Stand-in for the central site: the SharePoint site that hosts the product's web services, which
// can't be had here. A plain HttpListener that answers the SOAP 1.1 (document/literal) web methods
// the clients call, from the data in central.xml (users with passwords and products, sites, server
// version, lists and library files, SAP servers and logons), and GET/PUT of files in a site's
// document libraries. Every request needs HTTP Basic credentials of a user in the data
// ("domain\user" is taken as "user"); a web method that a ServiceAccount row names is also
// answered without credentials from that account's addresses (the 014 server's proxies send the
// process's Windows identity, which Mono can't). Its licence answers always refuse.
// Start: mono Central.exe [prefix]; the prefix (e.g. http://127.0.0.1:8480/) comes from the
// argument or the CENTRAL_URL environment variable. A site is the URL path before "_vti_bin/".
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Central
{
    public partial class CentralSite : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// The web methods by name, each service's table joined (a service's file holds its table
        /// and handlers). A handler's result is written with XmlSerializer as the method's Result
        /// element (an XElement goes inside it as it is); null writes none (a void method or null).
        /// </summary>
        static readonly Dictionary<string, Func<Call, object>> Methods =
            new[] { LicenseMethods, ListsMethods, ServerRunnerMethods, AutoPostMethods, WFServicesMethods }.SelectMany(service => service).ToDictionary(method => method.Key, method => method.Value);

        readonly HttpListener listener = new HttpListener();

        public DataSet Data { get; } = new DataSet();

        public CentralSite(string prefix, string dataFile)
        {
            Data.ReadXml(dataFile);
            listener.Prefixes.Add(prefix);
        }

        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CENTRAL_URL") ?? "http://127.0.0.1:8480/";
            using (var site = new CentralSite(prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "central.xml")))
            {
                site.Start();
                Console.WriteLine("Central site stand-in at " + prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // stopped
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                // GET and PUT are a library's files; anything else is a SOAP call.
                bool file = context.Request.HttpMethod == "GET" || context.Request.HttpMethod == "PUT";
                XElement method = file ? null : XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                string header = context.Request.Headers["Authorization"];
                DataRow user = header == null && !file ? ServiceAccount(context.Request.RemoteEndPoint.Address.ToString(), method.Name.LocalName) : Authenticate(header);
                if (user == null)
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"Central\"");
                    return;
                }
                if (file)
                {
                    AnswerFile(context, user);
                    return;
                }
                string name = method.Name.LocalName, fault = null;
                object result = null;
                try
                {
                    if (!Methods.TryGetValue(name, out Func<Call, object> handler))
                        throw new InvalidOperationException("Server did not recognize the value of HTTP Header SOAPAction: " + context.Request.Headers["SOAPAction"] + ".");
                    result = handler(new Call(this, context.Request.Url, user, method));
                }
                catch (Exception ex) { fault = ex.Message; }
                response.StatusCode = fault == null ? 200 : 500;
                response.ContentType = "text/xml; charset=utf-8";
                using (XmlWriter writer = XmlWriter.Create(response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartElement("soap", "Envelope", Soap.NamespaceName);
                    writer.WriteStartElement("soap", "Body", Soap.NamespaceName);
                    if (fault != null)
                    {
                        writer.WriteStartElement("soap", "Fault", Soap.NamespaceName);
                        writer.WriteElementString("faultcode", "soap:Server");
                        writer.WriteElementString("faultstring", fault);
                        writer.WriteElementString("detail", string.Empty); // a fault of the body, not of a header
                        writer.WriteEndElement();
                    }
                    else
                    {
                        string ns = method.Name.NamespaceName;
                        writer.WriteStartElement(name + "Response", ns);
                        if (result is XElement node) // XML content, as SharePoint's XmlNode results
                            new XElement(XName.Get(name + "Result", ns), node).WriteTo(writer);
                        else if (result != null)
                            new XmlSerializer(result.GetType(), new XmlRootAttribute(name + "Result") { Namespace = ns }).Serialize(writer, result);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                response.StatusCode = 400;
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// The user whose name and password the Basic header carries, else null.
        /// </summary>
        DataRow Authenticate(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string[] login = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(new[] { ':' }, 2);
            DataRow user = FindUser(login[0]);
            return user != null && login.Length == 2 && user["Password"].ToString() == login[1] ? user : null;
        }

        /// <summary>
        /// The service account that calls the web method from that address, else null.
        /// </summary>
        DataRow ServiceAccount(string address, string method)
        {
            return Data.Tables["ServiceAccount"].Rows.Cast<DataRow>().FirstOrDefault(row => Lists(row["Addresses"], address) && Lists(row["Methods"], method));
        }

        /// <summary>
        /// The table of that name, made with these (text) columns when the data has none yet.
        /// </summary>
        public DataTable Table(string name, params string[] columns)
        {
            lock (Data)
            {
                DataTable table = Data.Tables[name] ?? Data.Tables.Add(name);
                foreach (string column in columns.Where(column => !table.Columns.Contains(column)))
                    table.Columns.Add(column);
                return table;
            }
        }

        /// <summary>
        /// The user of that name, a "domain\" before it left aside, or null.
        /// </summary>
        public DataRow FindUser(string name)
        {
            name = name ?? string.Empty;
            name = name.Substring(name.LastIndexOf('\\') + 1);
            return Data.Tables["User"].Rows.Cast<DataRow>().FirstOrDefault(row => string.Equals(row["Name"].ToString(), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether a ";"-separated list in the data holds the value.
        /// </summary>
        public static bool Lists(object list, string value)
        {
            return list.ToString().Split(';').Contains(value, StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// One web-method call: its arguments by name, the signed-in user, and the site it was made on.
    /// </summary>
    public class Call
    {
        readonly XElement method;

        public Call(CentralSite central, Uri url, DataRow user, XElement method)
        {
            this.method = method;
            Central = central;
            User = user;
            string path = url.AbsolutePath;
            int services = path.IndexOf("_vti_bin/", StringComparison.OrdinalIgnoreCase);
            SitePath = services < 0 ? "/" : path.Substring(0, services);
            Root = url.GetLeftPart(UriPartial.Authority);
            Site = central.Data.Tables["Site"].Rows.Cast<DataRow>().FirstOrDefault(row => string.Equals(row["Path"].ToString(), SitePath, StringComparison.OrdinalIgnoreCase));
        }

        public CentralSite Central { get; }

        public DataRow User { get; }

        /// <summary>The site's path, e.g. "/sites/finance/".</summary>
        public string SitePath { get; }

        /// <summary>Scheme, host and port the call came to, e.g. "http://127.0.0.1:8480".</summary>
        public string Root { get; }

        /// <summary>The site's row in the data, or null when no site is there.</summary>
        public DataRow Site { get; }

        public string this[string argument] => Element(argument)?.Value;

        /// <summary>The argument's element, for an argument of a complex type.</summary>
        public XElement Element(string argument) => method.Elements().FirstOrDefault(e => e.Name.LocalName == argument);
    }
}
