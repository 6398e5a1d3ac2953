/*
 * Base class for the Composer HTTP handlers. It supplies one shared NLog logger, one lazily
 * created JSON serializer, and error reporting through the status line. It also offers file-name
 * and file-reading helpers. writeError sets status 500 and puts a JSON object with the exception
 * message in the status description, not the body.
 */
using System;
using System.Web;
using System.IO;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using NLog;

namespace Talberen.Composer {
	public abstract class ComposerHandler:IHttpHandler {
		protected static readonly Logger log = LogManager.GetLogger("Talberen.Composer");
		private static JavaScriptSerializer jsSerializer = null;

		public abstract void ProcessRequest(HttpContext context);

		protected static JavaScriptSerializer getSerializer() {
			if (jsSerializer == null) {
				jsSerializer = new JavaScriptSerializer();
				// int.MaxValue lifts the serializer's default length limit, so large payloads such
				// as solution content can be serialized.
				jsSerializer.MaxJsonLength = int.MaxValue;
			}
			return jsSerializer;
		}

		public bool IsReusable {
			get {
				// False tells ASP.NET not to reuse this instance for another request.
				return false;
			}
		}

		protected void writeError(HttpContext context, Exception e) {
			context.Response.StatusCode = 500;
			context.Response.StatusDescription = getSerializer().Serialize(new {Exception = e.Message });
		}

		protected bool IsValidFilename(string testName) {
			// Returns false when testName contains any character from
			// Path.GetInvalidFileNameChars; Regex.Escape keeps characters such as \ literal inside
			// the class.
			Regex containsABadCharacter = new Regex("[" + Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars())) + "]");
			if (containsABadCharacter.IsMatch(testName))
			{
			    return false;
			};
			return true;
		}

		protected static string readFileContents(string path) {
			// The reader is opened outside the try, so a missing file throws to the caller; only
			// read errors are logged and yield "".
			StreamReader sr = new StreamReader(path);
			try {
				return sr.ReadToEnd();
			}
			catch(Exception e){
				log.ErrorException("Error reading contents of file: " + path, e);
			}
			finally {
				sr.Close();
			}
			return "";
		}
	}
}
