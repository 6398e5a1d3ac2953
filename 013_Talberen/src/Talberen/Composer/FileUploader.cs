/*
 * Stores images posted to an HTTP endpoint in a directory chosen by a key, and serves stored
 * images back. The action parameter picks the path. upload takes a posted file, base64 data or a
 * reference to an image already stored, saves or finds the file, and answers with JSON that holds
 * a getImage URL and the file's bytes in base64. getImage streams a stored file with a content
 * type taken from its extension. Every path goes through combineInDirectory, and any exception is
 * logged and passed to writeError.
 */
using System;
using System.Web;
using System.IO;
using System.Diagnostics;

namespace Talberen.Composer
{
    public class FileUploader : ComposerHandler
    {

        /// <summary>
        /// Only the upload and getImage actions write a response; any other action value leaves it
        /// untouched.
        /// </summary>
        public override void ProcessRequest(HttpContext context)
        {
            try
            {
                String action_param = context.Request.Params["action"];
                String lastImage = context.Request.Params["lastImage"];

                if (action_param.Equals("upload"))
                {
                    String originalFileName = "";
                    String mimeType = "";
                    int contentLength = -1;
                    String saveFileName = "";

                    // Initialize with new key; this may be overwritten below
                    String controlId = context.Request.Form["controlId"];
                    String imageKey = context.Request.Form["imageKey"];

                    // A missing or empty imageKey gets a fresh GUID, so a first upload gets its
                    // own directory; the key comes back in the JSON so later uploads can send it
                    // again.
                    if (string.IsNullOrEmpty(imageKey))
                        imageKey = Guid.NewGuid().ToString();

                    String destDir = Utils.getImagesDirectory(imageKey);

                    // New upload
                    if (context.Request.Files.Count == 0)
                    {
                        // With no posted file the image comes in imageData: either a getImage URL
                        // from an earlier upload, recognised by the substring FileUploader, or
                        // base64 data.
                        String imageData = context.Request.Params["imageData"];
                        if (imageData.Length > 0)
                        {
                            if (imageData.IndexOf("FileUploader") >= 0)
                            {
                                // ParseQueryString on the whole URL still yields name and
                                // imageKey, since only the first key takes in the path; e.g.
                                // "FileUploader.ashx?action=getImage&name=a.png&imageKey=k1" gives
                                // name a.png and imageKey k1.
                                saveFileName = HttpUtility.ParseQueryString(imageData).Get("name");
                                imageKey = HttpUtility.ParseQueryString(imageData).Get("imageKey");
                                // The referenced image is not copied. destDir moves to that key's
                                // directory, originalFileName and mimeType stay empty, and
                                // contentLength stays -1.
                                destDir = Utils.getImagesDirectory(imageKey);

                                if (!File.Exists(combineInDirectory(destDir, saveFileName)))
                                {
                                    throw new Exception("Image File not Found");
                                }
                            }
                            else
                            {
                                // Everything after the first comma is decoded, which drops a
                                // data-URL header such as "data:image/png;base64,"; with no comma
                                // IndexOf gives -1 and the whole string is decoded.
                                int index = imageData.IndexOf(',');
                                byte[] decodedImageData = Convert.FromBase64String(imageData.Substring(index + 1));
                                originalFileName = context.Request.Params["fileName"];
                                mimeType = context.Request.Params["fileType"];
                                // TryParse sets contentLength to 0 when fileSize is missing or not
                                // a number.
                                int.TryParse(context.Request.Params["fileSize"], out contentLength);

                                // The stored name is controlId with the client file's extension,
                                // e.g. controlId img1 and fileName photo.png give img1.png, so a
                                // new upload for the same control and extension replaces the
                                // earlier file.
                                saveFileName = Path.ChangeExtension(controlId, Path.GetExtension(originalFileName));
                                File.WriteAllBytes(combineInDirectory(destDir, saveFileName), decodedImageData);
                            }
                        }
                        else
                        {
                            throw new Exception("No files sent on upload request");
                        }
                    }
                    //Old upload
                    else
                    {
                        HttpPostedFile f = context.Request.Files[0];

                        originalFileName = f.FileName;
                        mimeType = f.ContentType;
                        contentLength = f.ContentLength;

                        log.Debug(originalFileName + ", " + mimeType + ", " + contentLength);
                        // For a browser reported as IE, only the segment after the last backslash
                        // of the posted name is kept.
                        if (HttpContext.Current.Request.Browser.Browser.ToUpper() == "IE")
                        {
                            String[] fileNameParts = f.FileName.Split('\\');
                            originalFileName = fileNameParts[fileNameParts.Length - 1];
                        }

                        saveFileName = Path.ChangeExtension(controlId, Path.GetExtension(originalFileName));
                        f.SaveAs(combineInDirectory(destDir, saveFileName));
                    }

                    // The client can fetch the stored file with this relative URL through the
                    // getImage branch below.
                    String imageUrl = "FileUploader.ashx?action=getImage&name=" + saveFileName + "&imageKey=" + imageKey;

                    // imageData re-reads the file from disk, so the JSON carries the stored bytes;
                    // in the referenced-image branch these are the existing file's bytes.
                    var result = new { success = "OK", imageUrl = imageUrl, lastImage = lastImage, originalFileName = originalFileName,
                        mimeType = mimeType, saveFileName = saveFileName, imageKey = imageKey, contentLength = contentLength, 
                        controlId = controlId,imageData = getImageData(combineInDirectory(destDir, saveFileName))};                   
                    context.Response.ContentType = "application/json";
                    context.Response.StatusCode = 200;
                    context.Response.Write(getSerializer().Serialize(result));                
                }
                else if (action_param.Equals("getImage"))
                {
                    String fileName = context.Request.Params["name"];
                    String imageKey = context.Request.Params["imageKey"];

                    String destDir = Utils.getImagesDirectory(imageKey);

                    // combineInDirectory throws for a name such as ..\other\x.png before any read
                    // takes place.
                    String fullPath = combineInDirectory(destDir, fileName);
                    byte[] imageData = File.ReadAllBytes(fullPath);

                    if (imageData != null)
                    {
                        HttpResponse response = context.Response;
                        response.ClearContent();
                        response.AddHeader("Content-Disposition", "inline; filename=" + fileName);
                        response.AddHeader("Content-Length", imageData.Length.ToString());
                        // The content type comes only from the extension, not from the file's
                        // bytes.
                        response.ContentType = getMIMETypeFromFileName(fullPath);
                        response.BinaryWrite(imageData);
                        response.Flush();
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorException("Uncaught exception in FileUploader!", e);
                writeError(context, e);
            }
        }
        /// <summary>
        /// Compares the lower-cased extension; an unlisted extension or none at all maps to
        /// application/octet-stream.
        /// </summary>
        private String getMIMETypeFromFileName(String fullPath)
        {
            String extension = Path.GetExtension(fullPath);
            if (String.IsNullOrEmpty(extension))
                return "application/octet-stream";

            if (extension.ToLower().Equals(".jpg") || extension.ToLower().Equals(".jpeg"))
                return "image/jpeg";
            else if (extension.ToLower().Equals(".png"))
                return "image/png";
            else if (extension.ToLower().Equals(".gif"))
                return "image/gif";
            else if (extension.ToLower().Equals(".tif") || extension.ToLower().Equals(".tiff"))
                return "image/tiff";
            else if (extension.ToLower().Equals(".bmp"))
                return "image/bmp";
            else
                return "application/octet-stream";
        }

        private String getImageData(String filePath)
        {
            return Convert.ToBase64String(File.ReadAllBytes(filePath));
        }

        /// <summary>
        /// Resolves name against baseDir and throws unless the result lies inside baseDir; the
        /// prefix test ignores case. The base gets exactly one trailing separator, so base
        /// C:\img\k1 does not accept C:\img\k10\a.png. A name of ..\k2\a.png resolves to
        /// C:\img\k2\a.png and is rejected. A rooted name replaces the base in Path.Combine and is
        /// rejected unless it points inside it.
        /// </summary>
        private static String combineInDirectory(String baseDir, String name)
        {
            String basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            String fullPath = Path.GetFullPath(Path.Combine(baseDir, name));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new Exception("Invalid file name");
            return fullPath;
        }
    }
}
