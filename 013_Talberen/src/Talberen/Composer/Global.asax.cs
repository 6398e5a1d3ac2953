/*
 * ASP.NET application class; only Application_End does any work, removing the directory stored
 * under the importDirectory application key.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.SessionState;
using NLog;
using System.IO;

namespace Talberen.Composer {
	public class Global : System.Web.HttpApplication {
		private static readonly Logger log = LogManager.GetLogger("Talberen.Composer");
		protected void Application_Start(object sender, EventArgs e) {
		}

		protected void Session_Start(object sender, EventArgs e) {
		}

		protected void Application_BeginRequest(object sender, EventArgs e) {
		}

		protected void Application_AuthenticateRequest(object sender, EventArgs e) {
		}

		protected void Application_Error(object sender, EventArgs e) {
		}

		protected void Session_End(object sender, EventArgs e) {
		}

		protected void Application_End(object sender, EventArgs e) {
			log.Debug("received Application_End event, cleaning up temporary directories...");
			// Nothing happens if the key was never set. Otherwise the directory and its contents
			// are deleted, and Directory.Delete throws if the directory no longer exists.
			string importDir = (string)this.Application["importDirectory"];
			if (importDir != null) {
				log.Debug("Deleting directory: " + importDir);
				Directory.Delete(importDir, true);
			}
		}
	}
}
