// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): finds the data file
// and logs a connection string on to the system it names.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;

namespace ERPConnect.StandIn
{
    /// <summary>
    /// Logon to the in-process SAP stand-in. The data file is named by the environment variable
    /// SAP_STANDIN_DATA or the appSetting SapStandInData, else SapStandIn.dat beside the program.
    /// ASHOST (or MSHOST) must name this machine; SYSNR (or R3NAME) picks the system of the
    /// SYSTEMS table; CLIENT, USER and PASSWD must match T000 and USR02.
    /// </summary>
    internal static class SapStandIn
    {
        internal static SapSession Logon(IDictionary<string, string> settings)
        {
            SapData data = SapData.Load(DataPath());
            string host = Setting(settings, "ASHOST");
            string sysnr = Setting(settings, "SYSNR");
            string sid = null;
            if (host.Length == 0)
            {
                host = Setting(settings, "MSHOST");
                sid = Setting(settings, "R3NAME");
                if (host.Length == 0)
                {
                    throw new ERPException("Connection string names neither ASHOST nor MSHOST");
                }
            }

            // A router string comes first: the last /H/ hop is the target host.
            int hop = host.LastIndexOf("/H/", StringComparison.OrdinalIgnoreCase);
            host = hop < 0 ? host : host.Substring(hop + 3).Split('/')[0];
            DdicTable systems = data.Table("SYSTEMS");
            string[] system = sid != null ? systems.Find("SID", sid) : systems.Find("SYSNR", sysnr);
            if (system == null || !IsThisMachine(host))
            {
                throw new ERPException("partner '" + host + ":33" + sysnr + "' not reached");
            }

            string client = Setting(settings, "CLIENT");
            if (data.Table("T000").Find("MANDT", client) == null)
            {
                throw new ERPException("Client " + client + " is not available in this system");
            }

            string user = Setting(settings, "USER").ToUpperInvariant();
            if (user.Length == 0)
            {
                throw new ERPException("Logon tickets and SNC logon are not accepted by this system; give USER and PASSWD");
            }

            DdicTable usr02 = data.Table("USR02");
            string[] account = usr02.Find("MANDT", client, "BNAME", user);
            if (account == null || usr02.Value(account, "PASSCODE") != Setting(settings, "PASSWD"))
            {
                throw new ERPException("Name or password is incorrect (repeat logon)");
            }

            string language = Setting(settings, "LANG").ToUpperInvariant();
            if (language.Length == 0)
            {
                string[] defaults = data.Table("USR01").Find("MANDT", client, "BNAME", user);
                language = defaults != null && data.Table("USR01").Value(defaults, "LANGU").Length > 0
                    ? data.Table("USR01").Value(defaults, "LANGU") : systems.Value(system, "LANGU");
            }

            if (data.Table("T002").Find("SPRAS", language) == null)
            {
                throw new ERPException("Language " + language + " is not installed in this system");
            }

            return new SapSession(data, system, client, user, language);
        }

        private static string Setting(IDictionary<string, string> settings, string key)
        {
            string value;
            return settings.TryGetValue(key, out value) ? value.Trim() : string.Empty;
        }

        private static string DataPath()
        {
            string path = Environment.GetEnvironmentVariable("SAP_STANDIN_DATA");
            if (string.IsNullOrEmpty(path))
            {
                path = ConfigurationManager.AppSettings["SapStandInData"];
            }

            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SapStandIn.dat");
                if (!File.Exists(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(typeof(SapStandIn).Assembly.Location), "SapStandIn.dat");
                }
            }

            return Path.GetFullPath(path);
        }

        /// <summary>
        /// True when the host is a name or address of this machine.
        /// </summary>
        private static bool IsThisMachine(string host)
        {
            if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase) || host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || host.Equals(Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            try
            {
                List<IPAddress> local = new List<IPAddress>(Dns.GetHostAddresses(Dns.GetHostName()));
                foreach (IPAddress address in Dns.GetHostAddresses(host))
                {
                    if (IPAddress.IsLoopback(address) || local.Contains(address))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // An unknown host is not this machine.
            }

            return false;
        }
    }
}
