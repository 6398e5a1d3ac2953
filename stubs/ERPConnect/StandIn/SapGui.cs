// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): a connection opened
// with USE_SAPGUI=1 shows its dialog in SAP GUI, as the RFC library starts SAP GUI at logon. The
// running SAP GUI is found in the running object table (SapROTWr, entry "SAPGUI") and driven
// late-bound through its scripting API; a connection opened with no SAP GUI running gets none.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ERPConnect.StandIn
{
    internal static class SapGui
    {
        /// <summary>
        /// Opens a connection of the running SAP GUI to the system the settings name and logs its
        /// session on as the connection's user; the session, or null when no SAP GUI runs.
        /// </summary>
        internal static object Open(Dictionary<string, string> settings)
        {
            Type rot = Type.GetType("SapROTWr.SapROTWrapper, SapROTWr");
            dynamic entry = rot == null ? null : ((dynamic)Activator.CreateInstance(rot)).GetROTEntry("SAPGUI");
            if (entry == null)
            {
                return null;
            }

            Func<string, string> setting = key => settings.ContainsKey(key) ? settings[key] : string.Empty;
            string server = setting("ASHOST").Length > 0 ? "/H/" + setting("ASHOST") + "/S/32" + setting("SYSNR")
                : "/M/" + setting("MSHOST") + "/S/sapms" + setting("R3NAME") + "/G/" + setting("GROUP");
            dynamic connection = entry.GetScriptingEngine().OpenConnectionByConnectionString(server, null, null);
            dynamic session = connection.Sessions.Item(connection.Sessions.Count - 1);
            session.FindById("wnd[0]/usr/txtRSYST-MANDT").Text = setting("CLIENT");
            session.FindById("wnd[0]/usr/txtRSYST-BNAME").Text = setting("USER");
            session.FindById("wnd[0]/usr/pwdRSYST-BCODE").Text = setting("PASSWD");
            session.FindById("wnd[0]/usr/txtRSYST-LANGU").Text = setting("LANG");
            session.FindById("wnd[0]").SendVKey(0);
            return session;
        }

        /// <summary>Closes the session with the connection, unless SAP GUI's user or caller has closed it.</summary>
        internal static void Close(object session)
        {
            if (session == null)
            {
                return;
            }

            try
            {
                ((dynamic)session).Parent.CloseSession(((dynamic)session).Id);
            }
            catch (COMException)
            {
            }
        }
    }
}
