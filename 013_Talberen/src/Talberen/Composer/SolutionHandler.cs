/*
 * Handles three form actions that move solution XML and scripts between the browser and the user's
 * machine. saveSolutionToDesktop checks that the posted XML parses and echoes it back as a UTF-8
 * attachment. openSolutionFromDesktop saves one uploaded file to a new temporary directory, reads
 * it back through readFileContents and Utils.fixXMLContent, and returns it in JSON. exportScript
 * returns posted text as UTF-8 bytes. Errors are logged and passed to writeError, and the finally
 * block removes the temporary directory whether or not the request succeeded.
 */
using System;
using System.Web;
using System.IO;
using Talberen.Solution;
using System.Xml;
using System.Security.Policy;
using System.Data;
using Talberen;

namespace Talberen.Composer
{
    public class SolutionHandler : ComposerHandler
    {

        public override void ProcessRequest(HttpContext context)
        {
            // Set only by openSolutionFromDesktop; null tells the finally block there is nothing
            // to delete.
            String tempDir = null;
            try
            {
                HttpPostedFile file = null;
                // A file is taken only when exactly one was posted; with two or more, file stays
                // null and openSolutionFromDesktop throws "No file uploaded".
                if (context.Request.Files != null && context.Request.Files.Count == 1)
                {
                    file = context.Request.Files[0];
                }

                String action_param = context.Request.Form["action"];

                if (action_param.Equals("saveSolutionToDesktop"))
                {                    String solutionName = context.Request.Form["solution_name"];
                    log.Debug("Handling saveSolutionToDesktop request: " + solutionName);
                    String solutionContent = context.Request.Form["solution_content"];
                    // The parsed document is not used again; LoadXml throws on malformed XML, so
                    // bad content goes to writeError before any download headers are set.
                    XmlDocument solutionDoc = new XmlDocument();
                    solutionDoc.LoadXml(solutionContent);

                    context.Response.Cache.SetCacheability(HttpCacheability.Private);
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=" + solutionName);
                    // Content-Length counts UTF-8 bytes to match the UTF-8 ContentEncoding set
                    // below; a character count would be too small for non-ASCII text.
                    context.Response.AddHeader("Content-Length", System.Text.Encoding.UTF8.GetByteCount(solutionContent).ToString());
                    context.Response.ContentType = "text/xml";
                    context.Response.ContentEncoding = System.Text.Encoding.UTF8;
                    context.Response.Expires = -1;
                    context.Response.Cache.SetAllowResponseInBrowserHistory(true);

                    context.Response.Write(solutionContent);
                    context.Response.Flush();
                    // CompleteRequest skips the remaining pipeline stages once the body has been
                    // flushed.
                    context.ApplicationInstance.CompleteRequest();
                }                else if (action_param.Equals("openSolutionFromDesktop"))
                {                    if (file == null)                    {                        throw new Exception("No file uploaded");                    }                    FileInfo fi = new FileInfo(file.FileName);
                    // FileInfo.Name keeps only the last segment of the client's file name, so the
                    // saved copy sits directly inside tempDir.
                    String solutionName = fi.Name;
                    log.Debug("Handling openSolutionFromDesktop request: " + solutionName);

                    // A GUID-named directory keeps concurrent requests from writing to the same
                    // path.
                    tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    Directory.CreateDirectory(tempDir);                    String tempFilePath = Path.Combine(tempDir, solutionName);
                    file.SaveAs(tempFilePath);
                    FileInfo fileInfo = new FileInfo(tempFilePath);

                    var result = new { 
                            success="OK", 
                            solution_name = solutionName,
                            solution_content = Utils.fixXMLContent(readFileContents(tempFilePath))
                    };

                    context.Response.StatusCode = 200;
                    context.Response.Write(getSerializer().Serialize(result));                
                }
                else if (action_param.Equals("exportScript"))
                {                    String scriptName = context.Request.Form["ScriptName"];
                    String scriptContent = context.Request.Form["ScriptContent"];

                    HttpResponse response = context.Response;
                    response.ClearContent();
                    response.AddHeader("Content-Disposition", "inline; filename=" + scriptName);
                    // The script is sent inline as generic bytes, with Content-Length set to its
                    // UTF-8 byte count.
                    byte[] scriptData = System.Text.Encoding.UTF8.GetBytes(scriptContent);
                    response.AddHeader("Content-Length", scriptData.Length.ToString());
                    response.ContentType = "application/octet-stream";
                    response.BinaryWrite(scriptData);
                    response.Flush();
                    context.ApplicationInstance.CompleteRequest();
                }
            }
            catch (Exception e)
            {
                log.ErrorException("Exception in SolutionHandler.ashx", e);
                writeError(context, e);
            }
            finally
            {
                // Runs after every action and after errors; the recursive delete removes the saved
                // upload together with its directory.
                if (tempDir != null && Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
            }        
        }    }
}
