// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): finds the data file
// and logs a connection string on to the system it names, resolving SAPLOGON_ID from saplogon.ini.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;

namespace ERPConnect.StandIn
{
    /// <summary>
    /// Logon to the in-process SAP stand-in. The data file is named by the environment variable
    /// SAP_STANDIN_DATA or the appSetting SapStandInData, else SapStandIn.dat beside the program.
    /// ASHOST (or MSHOST) must name this machine; SYSNR (or R3NAME) picks the system of the
    /// SYSTEMS table; CLIENT, USER and PASSWD must match T000 and USR02. A SAPLOGON_ID without
    /// ASHOST and MSHOST names the saplogon.ini entry that gives them.
    /// </summary>
    internal static class SapStandIn
    {
        internal static SapSession Logon(IDictionary<string, string> settings)
        {
            SapData data = SapData.Load(DataPath());
            if (Setting(settings, "SAPLOGON_ID").Length > 0 && Setting(settings, "ASHOST").Length == 0 && Setting(settings, "MSHOST").Length == 0)
            {
                settings = FromSapLogonIni(settings);
            }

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

        /// <summary>
        /// The settings with the host of the saplogon.ini entry whose description is SAPLOGON_ID:
        /// the file named by SAPLOGON_INI_FILE, else saplogon.ini (any case) in the current directory.
        /// </summary>
        private static IDictionary<string, string> FromSapLogonIni(IDictionary<string, string> settings)
        {
            string path = Environment.GetEnvironmentVariable("SAPLOGON_INI_FILE");
            if (string.IsNullOrEmpty(path))
            {
                path = Array.Find(Directory.GetFiles(Directory.GetCurrentDirectory()), f => Path.GetFileName(f).Equals("saplogon.ini", StringComparison.OrdinalIgnoreCase));
            }

            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new ERPException("File saplogon.ini not found");
            }

            Dictionary<string, Dictionary<string, string>> ini = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                if (text.StartsWith("[", StringComparison.Ordinal) && text.EndsWith("]", StringComparison.Ordinal))
                {
                    ini[text.Trim('[', ']')] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
                else if (section != null && text.IndexOf('=') > 0)
                {
                    section[text.Substring(0, text.IndexOf('=')).Trim()] = text.Substring(text.IndexOf('=') + 1).Trim();
                }
            }

            Func<string, string, string> value = (name, item) => ini.ContainsKey(name) && ini[name].ContainsKey(item) ? ini[name][item] : string.Empty;
            string id = Setting(settings, "SAPLOGON_ID");
            string key = ini.ContainsKey("Description") ? ini["Description"].Where(d => d.Value == id).Select(d => d.Key).FirstOrDefault() : null;
            if (key == null)
            {
                throw new ERPException("Entry '" + id + "' not found in saplogon.ini");
            }

            Dictionary<string, string> result = new Dictionary<string, string>(settings, StringComparer.OrdinalIgnoreCase);
            if (value("MSSrvName", key).Length > 0)
            {
                result["MSHOST"] = value("Router", key) + value("MSSrvName", key);
                result["R3NAME"] = value("MSSysName", key);
                result["GROUP"] = value("Server", key);
            }
            else
            {
                result["ASHOST"] = value("Router", key) + value("Server", key);
                result["SYSNR"] = value("Database", key);
            }

            return result;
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
