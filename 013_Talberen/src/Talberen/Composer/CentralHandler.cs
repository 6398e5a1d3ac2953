/*
 * Serves a JSON endpoint that dispatches on the posted "action" form field to list, check, open
 * and save solution packages held in SharePoint, and to query SAP servers and users. Each request
 * first builds a CentralWrapper from the posted username, password, domain and centralSite and
 * logs it in, and the finally block logs it out, so every action runs inside that one login.
 * Listing and existence checks read the library through the SharePoint Lists SOAP service, while
 * open and save go over HTTP to the URL returned by the wrapper's GetWorkflowDocLib. Each action
 * helper returns an anonymous object that ProcessRequest serializes, or writes a 500 error and
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Web;
using System.Xml;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Talberen.Composer.SharePointLists;
using Newtonsoft.Json;

namespace Talberen.Composer {
    /// <summary>
    /// IsReusable from the base is false, so each request gets its own instance; only the static
    /// namespace manager is shared between requests.
    /// </summary>
    public class CentralHandler : ComposerHandler
    {
        /// <summary>
        /// Title that listSolutions and solutionExists pass to getSolutions, which throws when no
        /// list on the site has exactly this title.
        /// </summary>
        public const string SOLUTION_DOCLIB = "Solution Packages";
        /// <summary>
        /// Backing field for NameSpaceMgr, created on first use and then reused by every instance.
        /// </summary>
        private static XmlNamespaceManager _nsmgr;

        /// <summary>
        /// An action that matches none of the branches leaves result null, so no body is written. A
        /// missing action field makes action.Equals throw, which the catch turns into a 500.
        /// </summary>
        public override void ProcessRequest(HttpContext context) {
            CentralWrapper wrapper = null;
            try
            {
                String action = context.Request.Form["action"];
                getCredentials(context);
                context.Response.ContentType = "application/json";
                object result = null;
                // Login happens before dispatch, so even checkAuth performs a real login: a failed
                // login throws into the catch and the client gets a 500 instead of status OK.
                wrapper = getCENTRALWrapper(context);

                if (action.Equals("checkAuth"))
                {
                    result = new { status = "OK" };
                }
                else if (action.Equals("listSolutions"))
                {
                    result = listSolutions(context);
                }
                else if (action.Equals("solutionExists"))
                {
                    result = solutionExists(context);
                }
                else if (action.Equals("openSolution"))
                {
                    result = openSolution(context, wrapper);
                }
                else if (action.Equals("saveSolution"))
                {
                    result = saveSolution(context, wrapper);
                }
                else if (action.Equals("getSAPServers"))
                {
                    result = getSAPServers(context, wrapper);
                }
                else if (action.Equals("getSAPUserList"))
                {
                    result = getSAPUserList(context, wrapper);
                }

                // Helpers that failed have already called writeError and returned null, so
                // skipping the write keeps the 500 status and empty body they set.
                if (result != null)
                {
                    context.Response.StatusCode = 200;
                    context.Response.Write(getSerializer().Serialize(result));
                }
            }
            catch (Exception e)
            {
                // Reached for failures outside the helpers, such as in login, since each helper
                // catches its own exceptions.
                log.ErrorException("Uncaught exception in CentralHandler!", e);
                writeError(context, e);
            }
            finally { 
                // wrapper stays null when getCENTRALWrapper threw before returning, in which case
                // there is no session to end.
                if(wrapper != null){
                    wrapper.Logout();
                }
            }
        }


		/// <summary>
		/// Creates a wrapper for the posted centralSite and account and logs it in. The caller owns
		/// the result and must call Logout, as ProcessRequest's finally does.
		/// </summary>
		private CentralWrapper getCENTRALWrapper(HttpContext context) {
            CentralWrapper wrapper = new CentralWrapper(context);
            // parse the request    
            String username = context.Request.Form["username"];
            String password = context.Request.Form["password"];
            String domain = context.Request.Form["domain"];
            String sourceSite = context.Request.Form["centralSite"];

            wrapper.InitAuth(sourceSite, username, password, domain);
            wrapper.Login();

            return wrapper;
        }

        /// <summary>
        /// Returns a NetworkCredential obj from the HttpContext obj 
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private ICredentials getCredentials(HttpContext context)
        {
            // Reads the same three form fields as getCENTRALWrapper, so the SOAP and HTTP calls
            // run as the account that logged the wrapper in.
            String username = context.Request.Form["username"];
            String password = context.Request.Form["password"];
            String domain = context.Request.Form["domain"];

            return new NetworkCredential(username, password, domain);
        }
		
        /// <summary>
        /// Returns the list of Solutions 
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object listSolutions(HttpContext context)
        {
            try
            {
                ICredentials creds = getCredentials(context);
                String sourceSite = context.Request.Form["centralSite"];

                List<String> errors = new List<String>();

                // get solutions from the solution library
                List<ComposerSolution> solutions = getSolutions(sourceSite, creds, SOLUTION_DOCLIB);
                // solutionNames carries ComposerSolution objects (name, modifiedDate, modifiedBy)
                // sorted by name, not plain strings.
                return new { status = "OK", solutionNames = solutions };
            }
            catch (Exception e)
            {
                log.ErrorException("Error during listSolutions!", e);
                writeError(context, e);
            }
            // Reached only after the catch has written the error; ProcessRequest treats null as
            // already answered.
            return null;
        }
              
        /// <summary>
        /// Downloads solution from the Solution library and returns its content
        /// </summary>
        /// <param name="context"></param>
        /// <param name="wrapper"></param>
        /// <returns></returns>
        private object openSolution(HttpContext context, CentralWrapper wrapper)
        {
            try
            {
                ICredentials creds = getCredentials(context);
                String sourceSite = context.Request.Form["centralSite"];
                String solutionName = context.Request.Form["solutionName"];

                // get original solution package
                Task<string> packageDlTask = getSolution(wrapper, creds, solutionName);
                // Reading Result blocks until the download finishes. An exception inside
                // getSolution then arrives wrapped in an AggregateException, and that wrapper's
                // message is what writeError reports.
                return new { status = "OK", solutionContent = packageDlTask.Result };
            }
            catch (Exception e)
            {
                log.ErrorException("Error during openSolution!", e);
                writeError(context, e);
            }
            return null;
        }

        /// <summary>
        /// Returns true if the requested solution already exists on CENTRAL
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object solutionExists(HttpContext context)
        {
            try
            {
                ICredentials creds = getCredentials(context);
                String sourceSite = context.Request.Form["centralSite"];
                String solutionName = context.Request.Form["solutionName"];

                // get solutions from the solution library
                List<ComposerSolution> solutions = getSolutions(sourceSite, creds, SOLUTION_DOCLIB);

                bool exists = false;
                
                // look for the requested solution
                foreach (ComposerSolution p in solutions)
                {

                    // Compares whole file names ignoring case, so "Orders.wsslnc" matches a
                    // request for "orders.WSSLNC". The request must include the .wsslnc extension,
                    // because getSolutions returns only such files. A null solutionName never
                    // matches, giving exists false.
                    if (p.name.Equals(solutionName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        exists = true;
                        break;
                    }
                }
                return new { status = "OK", exists = exists };
            }
            catch (Exception e)
            {
                log.ErrorException("Error during solutionExists!", e);
                writeError(context, e);
            }
            return null;
        }


        /// <summary>
        /// Stores the posted solution content
        /// </summary>
        /// <param name="context"></param>
        /// <param name="wrapper"></param>
        private object saveSolution(HttpContext context, CentralWrapper wrapper)
        {
            try
            {
                String sourceSite = context.Request.Form["centralSite"];
                String solutionName = context.Request.Form["solutionName"];
                String solutionContent = context.Request.Form["solutionContent"];
                // store the new package
				
                if (storeSolution(wrapper, solutionName, solutionContent))
                {
                    return new { status = "OK" };
                }
                return new { status = "Error", mesg = "Error storing solution to CENTRAL" };
            }
            catch (Exception e)
            {
                log.ErrorException("Error during saveSolution!", e);
                writeError(context, e);
            }
            return null;
        }

        /// <summary>
        /// Helper method that returns the solution packages found in the specified SharePoint list
        /// </summary>
        /// <param name="spSite">The SharePoint site</param>
        /// <param name="creds">The credentials used for the Lists web service</param>
        /// <param name="listName">The title of the list</param>
        /// <returns></returns>
        private List<ComposerSolution> getSolutions(String spSite, ICredentials creds, String listName)
        {
            try
            {
                // Targets the site's Lists.asmx SOAP service with the posted credentials, and
                // PreAuthenticate is enabled on the proxy.
                Talberen.Composer.SharePointLists.Lists l = new Talberen.Composer.SharePointLists.Lists();
                l.Url = spSite + "/_vti_bin/Lists.asmx";
                l.Credentials = creds;
                l.PreAuthenticate = true;

                List<ComposerSolution> packages = new List<ComposerSolution>();

                XmlNode node = l.GetListCollection();

                // output the list of collection
                XmlNodeList nodelist = node.SelectNodes("wss:List", NameSpaceMgr);
                // Logs each list title between bars, so leading or trailing spaces that would
                // defeat the exact title match below show in the log.
                for (int i = 0; i < nodelist.Count; i++)
                {
                    log.Info("Found List: |" + ((XmlElement)nodelist.Item(i)).GetAttribute("Title") + "|");
                }
                // The XPath title comparison is exact and case-sensitive, so the library must be
                // titled exactly as listName.
                XmlElement list = (XmlElement)node.SelectSingleNode(string.Format("wss:List[@Title='{0}']", listName),NameSpaceMgr);
                if (list == null)
                {
                    throw new Exception(string.Format("List Not Found List: {0}, Site: {1}", listName, l.Url));
                }
                
                string listId = list.GetAttribute("ID");

                XmlDocument xmlDoc = new XmlDocument();

                // The empty view name and null query, view fields and options select the list's
                // default view, and the row limit is "100". At most 100 items are examined, so a
                // solution beyond them is neither listed nor found by solutionExists.
                XmlNode ndListItems = l.GetListItems(listId, "", null, null, "100", null, null);
                // rs:data wraps the result rows; each z:row element carries the item fields as
                // attributes prefixed with ows_.
                XmlNode ndData = ndListItems.SelectSingleNode("rs:data", NameSpaceMgr);

                int itemCount = int.Parse(((XmlElement)ndData).GetAttribute("ItemCount"));
                XmlNodeList nlListItems = ndData.SelectNodes("z:row", NameSpaceMgr);
                for (int i = 0; i < nlListItems.Count; i++)
                {
                    XmlElement listItem = (XmlElement)nlListItems.Item(i);
                    string listItemName = listItem.GetAttribute("ows_LinkFilename");
                    // Only items whose file name ends in .wsslnc become solutions, and the check
                    // is case-sensitive; other documents in the library are skipped.
                    if (listItemName.EndsWith(".wsslnc")){
                        log.Info("Found solution: " + listItemName);

                        ComposerSolution package = new ComposerSolution();
                        package.name = listItemName;
                        package.modifiedDate = listItem.GetAttribute("ows_Modified");
                        package.modifiedBy = listItem.GetAttribute("ows_Editor");

                        packages.Add(package);

                    }

                }
                // Sort uses ComposerSolution.CompareTo, so the order is by name ignoring case.
                packages.Sort();
                return packages;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Helper method that returns a String representation of the specified solution package
        /// </summary>
        /// <remarks>
        /// The client object has to initialize the NetworkCredential object with proper username, password and domain for this method to work
        /// </remarks>

        private async Task<string> getSolution(CentralWrapper wrapper, ICredentials creds, String solutionName)
        {
            using (var httpClientHandler = new HttpClientHandler()
            {
                Credentials = creds
            })
            {
                // Download and upload both target GetWorkflowDocLib plus "/" plus the solution
                // name, so a file saved by storeSolution opens under the same name. A null library
                // URL is turned into an exception.
                string solnURL = wrapper.GetWorkflowDocLib();
                if (solnURL == null)
                {
                    throw new Exception("Cannot get relative URI of Workflow document library!");
                }
                solnURL = solnURL + "/" + solutionName;

                using (var client = new HttpClient(httpClientHandler))
                {
                    // GetAsync is waited on synchronously through Result, and only the body read
                    // is awaited. EnsureSuccessStatusCode turns a 401 or 404 into an
                    // HttpRequestException before any content is read.
                    HttpResponseMessage response = client.GetAsync(solnURL).Result;
                    response.EnsureSuccessStatusCode();
                    string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return responseBody;
                }
            }
            
        }

        /// <summary>
        /// Helper method that writes the solution content to a temporary file and stores it in the Workflow document library on CENTRAL
        /// </summary>

        private bool storeSolution(CentralWrapper wrapper, string solutionName, string contents)
        {
            // Each call works in its own temporary directory, which the finally block removes
            // whether the upload succeeds or fails.
            string tempDir = Utils.GetTemporaryDirectory();
            try
            {
                // write the file out to the temp directory
                string tempSolutionFilePath = Path.GetFullPath(Path.Combine(tempDir, solutionName));
                // The full path must start with the temp directory plus a trailing separator. With
                // tempDir C:\Temp\x1 and name ..\y.wsslnc, the path resolves to C:\Temp\y.wsslnc,
                // fails the test and throws. The separator also rejects a sibling path such as
                // C:\Temp\x1b\f.
                string tempDirRoot = Path.GetFullPath(tempDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (!tempSolutionFilePath.StartsWith(tempDirRoot, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("Invalid solution name: " + solutionName);
                }
                // The content is written as text and read back as bytes for the PUT, so the
                // uploaded bytes are File.WriteAllText's UTF-8 encoding without a byte order mark.
                File.WriteAllText( tempSolutionFilePath, contents);
                string solnURL = wrapper.GetWorkflowDocLib();
                if (solnURL == null)
                {
                    throw new Exception("Cannot get relative URI of Workflow document library!");
                }
                // The upload authenticates with wrapper.Credentials, whereas the download in
                // getSolution uses the getCredentials result.
                using (var httpClientHandler = new HttpClientHandler() { Credentials = wrapper.Credentials })
                using (var client = new HttpClient(httpClientHandler))
                {
                    // The PUT goes to the same URL that getSolution reads from; a non-success
                    // status throws before true is returned.
                    HttpResponseMessage response = client.PutAsync(solnURL + "/" + solutionName, new ByteArrayContent(File.ReadAllBytes(tempSolutionFilePath))).Result;
                    response.EnsureSuccessStatusCode();
                }
                return true;
            }
            catch
            {
                throw;
            }
            finally { 
                // The recursive delete also removes the temporary file, and it runs even when the
                // name check or the upload threw.
                Directory.Delete(tempDir, true);
            }
        }

		/// <summary>
		/// Returns the wrapper's SAP server list under servers. Like the other helpers, it writes a
		/// 500 and returns null on failure.
		/// </summary>
		private object getSAPServers(HttpContext context, CentralWrapper wrapper) {
			try {
				List<string> servers = wrapper.GetSAPServers();
				return new { status = "OK", servers = servers };
			}
			catch(Exception e) {
				log.ErrorException("Error during getSAPServers!", e);
				writeError(context, e);
			}
			return null;
		}

		/// <summary>
		/// Adds support for SAP-Server selection
		/// </summary>
		/// <param name="context"></param>
		/// <param name="wrapper"></param>
		/// <returns></returns>
		private object getSAPUserList(HttpContext context, CentralWrapper wrapper) {
			try {
				string sapServerTarget = context.Request.Form["sapServerValue"];
				

				string selectedUserOnLoad = context.Request.Form["selectedUser"];
                String selectedUser = string.Empty;

				List<string> userlist = new List<string>();

				// An empty sapServerValue skips the lookup and returns an empty userlist. A
				// missing field throws on Length and becomes a 500. Otherwise the value goes
				// through Utils.parseSAPServer and Utils.parseSAPClient, and both results are
				// passed to GetSAPUserList.
				if (sapServerTarget.Length > 0) {
					string _SAPHOST = Utils.parseSAPServer(sapServerTarget);
					string _SAPINST = Utils.parseSAPClient(sapServerTarget);

					userlist = wrapper.GetSAPUserList(_SAPHOST, _SAPINST);
				}
				return new { status = "OK", userlist = userlist };
			}
			catch(Exception e) {
				log.ErrorException("Error during getSAPUserList!", e);
				writeError(context, e);
			}
			return null;
		}

		/// <summary>
		/// Supplies the wss, rs and z prefixes used in getSolutions' XPath queries for the list
		/// collection, the data element and its rows.
		/// </summary>
		private static System.Xml.XmlNamespaceManager NameSpaceMgr
		{
			get
			{
				if (_nsmgr == null)
				{
					// setup namespace manager
					_nsmgr = new XmlNamespaceManager(new System.Xml.NameTable());
					_nsmgr.AddNamespace("wss", "http://schemas.microsoft.com/sharepoint/soap/");
					_nsmgr.AddNamespace("s", "uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882");
					_nsmgr.AddNamespace("dt", "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882");
					_nsmgr.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
					_nsmgr.AddNamespace("z", "#RowsetSchema");
				}
				return _nsmgr;
			}
		}
	}
}
