// Stand-in for the central site: the SharePoint site that hosts the product's web services, which
// can't be had here. A plain HttpListener that answers the SOAP 1.1 (document/literal) web methods
// the clients call, from the data in central.xml (users with passwords and products, sites, server
// version). Every request needs HTTP Basic credentials of a user in the data ("domain\user" is
// taken as "user"). Its licence service always refuses a checkout.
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
        /// element; null writes none (a void method).
        /// </summary>
        static readonly Dictionary<string, Func<Call, object>> Methods =
            new[] { LicenseMethods }.SelectMany(service => service).ToDictionary(method => method.Key, method => method.Value);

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
                DataRow user = Authenticate(context.Request.Headers["Authorization"]);
                if (user == null)
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"Central\"");
                    return;
                }
                XElement method = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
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
                        writer.WriteEndElement();
                    }
                    else
                    {
                        string ns = method.Name.NamespaceName;
                        writer.WriteStartElement(name + "Response", ns);
                        if (result != null)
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

        public string this[string argument] => method.Elements().FirstOrDefault(e => e.Name.LocalName == argument)?.Value;
    }
}
