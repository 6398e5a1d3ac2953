/*
 * Turns a posted data URL into an image response. The base64img_data form field is converted to
 * bytes by Utils.getImageBytesFromDataURL and written inline, with the MIME type taken from the
 * URL's header. Any failure clears the output and returns 500 with the exception message as status
 * description.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Web;

namespace Talberen.Composer
{
    public class ImageHandler : ComposerHandler
    {
        public override void ProcessRequest(HttpContext context)
        {
            try
            {

                String imgStringURL = context.Request.Form["base64img_data"];

                byte[] imgBytes = Utils.getImageBytesFromDataURL(imgStringURL, new Size(0, 0));
                // A null result writes nothing, leaving the response empty.
                if (imgBytes != null)
                {
                    // write the image to the response
                    HttpResponse r = context.Response;
                    r.ClearContent();
                    r.AddHeader("Content-Disposition", "inline; filename=image.png");
                    r.AddHeader("Content-Length", imgBytes.Length.ToString());
                    // The content type comes from the data URL, independently of the image.png
                    // name in Content-Disposition.
                    r.ContentType = getMIMETypeFromDataURL(imgStringURL);
                    r.BinaryWrite(imgBytes);
                    r.Flush();
                }
            }
            catch (Exception e)
            {
                HttpResponse r = context.Response;
                // response cleanup for sure
                r.ClearContent();
                r.StatusDescription = e.Message;
                r.StatusCode = 500;
            }
        }

        /// <summary>
        /// Requires exactly one ';': "data:image/jpeg;base64,..." splits into "data:image/jpeg" and
        /// the payload, and ':' then yields "image/jpeg". A URL with extra parameters, or with
        /// none, throws.
        /// </summary>
        public static string getMIMETypeFromDataURL(String imgStringURL)
        {
            String dataURL = imgStringURL;
            String[] tokens = dataURL.Split(new char[] { ';' });
            if (tokens.Length == 2)
            {
                String[] semicolonTokens = tokens[0].Split(new char[] { ':' });
                if (semicolonTokens.Length == 2 && semicolonTokens[0].Equals("data"))
                {
                    return semicolonTokens[1];
                }
            }
            throw new Exception("Invalid imgStringURL: " + imgStringURL);
        }

    }
}
