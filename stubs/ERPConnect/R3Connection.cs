// Stand-in for the ERPConnect library (SAP RFC client): the connection to an SAP system. It logs
// on to the in-process SAP stand-in (StandIn/), which plays the system the connection string
// names.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using ERPConnect.StandIn;

namespace ERPConnect
{
    /// <summary>
    /// An SAP connection from a connection string of KEY=value pairs, e.g.
    /// CLIENT=800 USER="U1" PASSWD="secret" LANG=EN ASHOST=localhost SYSNR=00.
    /// </summary>
    public class R3Connection : IDisposable
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private SapSession session;
        private object guiSession;

        public R3Connection(string connectionString)
        {
            foreach (Match pair in Regex.Matches(connectionString ?? string.Empty, "([A-Za-z0-9_]+)=(\"[^\"]*\"|\\S*)"))
            {
                this.settings[pair.Groups[1].Value] = pair.Groups[2].Value.Trim('"');
            }
        }

        public string Client
        {
            get { return this.Setting("CLIENT"); }
        }

        public string UserName
        {
            get { return this.Setting("USER").ToUpperInvariant(); }
        }

        /// <summary>
        /// The logon language; before logon the one the connection string asks for.
        /// </summary>
        public string Language
        {
            get { return this.session != null ? this.session.Language : this.Setting("LANG").ToUpperInvariant(); }
        }

        public string SID
        {
            get { return this.session != null ? this.session.SystemValue("SID") : this.Setting("R3NAME"); }
        }

        public string KernelRelease
        {
            get { return this.session != null ? this.session.SystemValue("KERNEL") : string.Empty; }
        }

        public string PartnerRelease
        {
            get { return this.session != null ? this.session.SystemValue("BASIS") : string.Empty; }
        }

        public bool IsUnicode
        {
            get { return this.session != null && this.session.Unicode; }
        }

        public bool MultithreadingEnvironment { get; set; }

        public bool CacheMetadata { get; set; }

        public Encoding Encoding { get; private set; }

        internal SapSession Session
        {
            get
            {
                if (this.session == null)
                {
                    throw new ERPException("ConnectionIsNotValid");
                }

                return this.session;
            }
        }

        /// <summary>
        /// Logs on; a wrong user or password is refused with an ERPException. With USE_SAPGUI=1 the
        /// session is shown in SAP GUI too.
        /// </summary>
        public void Open()
        {
            this.session = SapStandIn.Logon(this.settings);
            if (this.Setting("USE_SAPGUI") == "1" && this.guiSession == null)
            {
                this.guiSession = SapGui.Open(this.settings);
            }
        }

        public void Close()
        {
            this.session = null;
            SapGui.Close(this.guiSession);
            this.guiSession = null;
        }

        /// <summary>
        /// True while the connection is logged on.
        /// </summary>
        public bool Ping()
        {
            return this.session != null;
        }

        /// <summary>
        /// A function module with the interface the system reports; ERPException FU_NOT_FOUND
        /// when the system has no such module.
        /// </summary>
        public RFCFunction CreateFunction(string name)
        {
            return this.Session.CreateFunction(this, name);
        }

        /// <summary>
        /// Sets the code page of non-Unicode systems to the machine's default.
        /// </summary>
        public void SetEncoding()
        {
            this.SetEncoding(Encoding.Default);
        }

        public void SetEncoding(Encoding encoding)
        {
            this.Encoding = encoding;
        }

        public void Dispose()
        {
            this.Close();
        }

        private string Setting(string key)
        {
            string value;
            return this.settings.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
