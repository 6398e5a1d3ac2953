using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Central;
using Mono.Data.Sqlite;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// The server hosted by its start script (nginx + mono-fastcgi-server4, the broker on this
    /// machine), the central site stand-in and a worker (a copy of its build pointed at this
    /// server), each on a free port, for all the hosted tests. Users (host/htpasswd): publisher
    /// (publisher-pass), the allowed identity of the site's web.config, and jdoe (jdoe-pass).
    /// </summary>
    public class ServerSite : IDisposable
    {
        public static readonly string Root = FindRoot();
        static readonly string Host = Path.Combine(Root, "014_BrineRio", "host");
        public static readonly string DatabasePath = Path.Combine(Root, "014_BrineRio", "site", "App_Data", "BrineRioServer.db");
        readonly string port = FreePort().ToString();
        readonly string workerDir = Path.Combine(Path.GetTempPath(), "brinerio-worker." + Guid.NewGuid().ToString("N"));
        readonly CentralSite central;
        Process worker;

        public ServerSite()
        {
            string centralRoot = "http://127.0.0.1:" + FreePort();
            Finance = centralRoot + "/sites/finance";
            central = new CentralSite(centralRoot + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "central.xml"));
            central.Start();
            Url = "http://localhost:" + port + "/";
            try
            {
                if (Run("start.sh") != 0)
                    throw new InvalidOperationException("host/start.sh " + port + " failed");
                StartWorker();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>The server's address, e.g. http://localhost:8014/.</summary>
        public string Url { get; }

        /// <summary>A site of the central stand-in, as a service's central URL names it.</summary>
        public string Finance { get; }

        /// <summary>The central site stand-in (its data: the callbacks it got, what it refuses).</summary>
        public CentralSite Central => central;

        /// <summary>The name the worker registered under (its machine's).</summary>
        public string WorkerName => Environment.MachineName;

        public void Dispose()
        {
            if (worker != null)
            {
                using (Process kill = Process.Start("kill", "-TERM " + worker.Id))
                    kill.WaitForExit();
                if (!worker.WaitForExit(30000))
                    worker.Kill();
                worker.Dispose();
            }
            Run("stop.sh");
            central.Dispose();
            if (Directory.Exists(workerDir))
                Directory.Delete(workerDir, true);
        }

        /// <summary>
        /// Starts a copy of the worker's build whose configuration names this server, and waits
        /// until it has registered and subscribed.
        /// </summary>
        void StartWorker()
        {
            string build = Path.Combine(Root, "015_BrineRioWorker", "bin", "Debug", "net48");
            foreach (string file in Directory.GetFiles(build, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(workerDir, file.Substring(build.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string config = Path.Combine(workerDir, "BrineRio.Worker.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("http://localhost:8014/", Url));

            worker = Process.Start(new ProcessStartInfo("mono", "BrineRio.Worker.exe")
            {
                WorkingDirectory = workerDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            var started = new System.Threading.Tasks.TaskCompletionSource<bool>();
            worker.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("is running")) started.TrySetResult(true); };
            worker.BeginOutputReadLine();
            worker.BeginErrorReadLine();
            if (!started.Task.Wait(90000))
                throw new TimeoutException("The worker did not start within 90 seconds");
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

        /// <summary>
        /// A client of a service at a path of the site, as a user (nginx asks for a password) or
        /// anonymous (user null).
        /// </summary>
        public ChannelFactory<T> Client<T>(string path, string user = null)
        {
            var binding = new BasicHttpBinding(user == null ? BasicHttpSecurityMode.None : BasicHttpSecurityMode.TransportCredentialOnly) { SendTimeout = TimeSpan.FromMinutes(2) };
            var factory = new ChannelFactory<T>(binding, Url + path);
            if (user != null)
            {
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                factory.Credentials.UserName.UserName = user;
                factory.Credentials.UserName.Password = user + "-pass";
            }
            return factory;
        }

        /// <summary>Runs a statement on the server's database; its first value.</summary>
        public static object Execute(string sql, params object[] values)
        {
            using (var connection = new SqliteConnection("Data Source=" + DatabasePath + ";Version=3;"))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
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
            while (!Directory.Exists(Path.Combine(dir, "014_BrineRio")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerSite>
    {
    }
}
