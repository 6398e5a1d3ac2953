using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Central;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Talberen.Composer.Tests
{
    /// <summary>
    /// The Composer site hosted by its start script (nginx + mono-fastcgi-server4) and the central
    /// site stand-in, each on a free port of this machine, for all the tests. Central's data
    /// (central.xml): jdoe (jdoe-pass) on /sites/finance/, whose Solution Packages library holds
    /// Vendor.wsslnc, with SAP servers NSP and S72 (client 800) and field pack 8d2f6c1a-... version 1.
    /// </summary>
    public class ComposerSite : IDisposable
    {
        static readonly string Host = Path.Combine(FindRoot(), "013_Talberen", "src", "Talberen", "host");
        readonly CentralSite central;
        readonly string port = FreePort().ToString();

        public ComposerSite()
        {
            string centralRoot = "http://127.0.0.1:" + FreePort();
            Finance = centralRoot + "/sites/finance";
            central = new CentralSite(centralRoot + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "central.xml"));
            central.Start();
            Url = "http://127.0.0.1:" + port + "/";
            if (Run("start.sh") != 0)
            {
                Dispose();
                throw new InvalidOperationException("host/start.sh " + port + " failed");
            }
        }

        /// <summary>The site's address, e.g. http://127.0.0.1:8013/.</summary>
        public string Url { get; }

        /// <summary>The central site as the Composer's forms name it (no trailing slash).</summary>
        public string Finance { get; }

        public void Dispose()
        {
            Run("stop.sh");
            central.Dispose();
        }

        int Run(string script)
        {
            using (Process process = Process.Start(new ProcessStartInfo("sh", "\"" + Path.Combine(Host, script) + "\" " + port) { UseShellExecute = false }))
            {
                if (!process.WaitForExit(180000))
                    throw new TimeoutException(script + " did not end within 3 minutes");
                return process.ExitCode;
            }
        }

        /// <summary>A POST of form fields, given as name, value, name, value, ...</summary>
        public HttpResponseMessage Post(string page, params string[] fields)
        {
            var form = Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1]));
            return Send(new HttpRequestMessage(HttpMethod.Post, page) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>A CentralHandler action as jdoe on the finance site.</summary>
        public HttpResponseMessage CentralAction(string action, params string[] fields)
        {
            return Post("CentralHandler.ashx", new[] { "action", action, "username", "jdoe", "password", "jdoe-pass", "domain", "CORP", "centralSite", Finance }.Concat(fields).ToArray());
        }

        public HttpResponseMessage Send(HttpRequestMessage request, CookieContainer cookies = null)
        {
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = cookies ?? new CookieContainer() }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(2) })
                return client.SendAsync(request).Result;
        }

        public static JObject Json(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(Text(response));
        }

        public static string Text(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public static byte[] Bytes(HttpResponseMessage response)
        {
            return response.Content.ReadAsByteArrayAsync().Result;
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "013_Talberen")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<ComposerSite>
    {
    }
}
