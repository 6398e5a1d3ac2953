// Stand-in for SAP GUI's scripting API (SAPFEWSELib): the scripting engine of a running SAP GUI and
// its connections. Creating a GuiApplication starts the stand-in SAP GUI: it registers itself in the
// running object table (SapROTWr) as "SAPGUI", where the project's code finds it. Connections are
// opened to the SAP stand-in of stubs/ERPConnect, whose own transactions the sessions run.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SAPFEWSELib
{
    public class GuiApplication : GuiComponent
    {
        private int connectionCount;

        public GuiApplication()
            : base("GuiApplication", "app", "/app", null)
        {
            this.LogonEntries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            SapROTWr.SapROTWrapper.Register("SAPGUI", this);
        }

        /// <summary>The SAP Logon entries (description to connection string) that OpenConnection knows.</summary>
        public IDictionary<string, string> LogonEntries { get; private set; }

        /// <summary>What the running object table's "SAPGUI" entry answers: this engine.</summary>
        public GuiApplication GetScriptingEngine()
        {
            return this;
        }

        /// <summary>Opens a SAP Logon entry; an unknown entry fails with error 1000.</summary>
        public GuiConnection OpenConnection(string description, object sync = null, object raise = null)
        {
            string strConnectionString;
            if (description == null || !this.LogonEntries.TryGetValue(description, out strConnectionString))
            {
                throw new COMException("SAP Logon entry '" + description + "' not found", 1000);
            }
            return this.Open(description, strConnectionString);
        }

        /// <summary>Opens "/H/host/S/32nn" (application server) or "/M/host/S/sapmsSID/G/group" (message server).</summary>
        public GuiConnection OpenConnectionByConnectionString(string connectionString, object sync = null, object raise = null)
        {
            return this.Open(connectionString, connectionString);
        }

        private GuiConnection Open(string pstrDescription, string pstrConnectionString)
        {
            GuiConnection objConnection = new GuiConnection(this, this.connectionCount++, pstrDescription, pstrConnectionString);
            this.Children.Add(objConnection);
            objConnection.AddSession(null);
            return objConnection;
        }
    }

    /// <summary>A connection to the SAP system; its children are its sessions.</summary>
    public class GuiConnection : GuiComponent
    {
        private int sessionCount;

        internal GuiConnection(GuiApplication pobjApp, int pintNumber, string pstrDescription, string pstrConnectionString)
            : base("GuiConnection", "con[" + pintNumber + "]", "/app/con[" + pintNumber + "]", pobjApp)
        {
            this.Description = pstrDescription;
            this.ConnectionString = pstrConnectionString;
        }

        public string Description { get; private set; }
        public string ConnectionString { get; private set; }
        public bool DisabledByServer { get; set; }

        public GuiComponentCollection Sessions
        {
            get { return this.Children; }
        }

        /// <summary>Closes the session; closing the last one closes the connection.</summary>
        public void CloseSession(string sessionId)
        {
            foreach (GuiSession objSession in this.Children)
            {
                if (objSession.Id.Equals(sessionId, StringComparison.OrdinalIgnoreCase))
                {
                    this.Children.Remove(objSession);
                    if (this.Children.Count == 0)
                    {
                        ((GuiApplication)this.Parent).Children.Remove(this);
                    }
                    objSession.OnDestroy();
                    return;
                }
            }
            throw new COMException("The session could not be found by id.", 619);
        }

        /// <summary>A new session: at the logon screen, or logged on like the session it is opened from.</summary>
        internal GuiSession AddSession(GuiSession pobjFrom)
        {
            GuiSession objSession = new GuiSession(this, this.sessionCount++, pobjFrom);
            this.Children.Add(objSession);
            return objSession;
        }
    }
}
