/*
 * Holds the parts of a notification e-mail and posts them as a form to an HTTP endpoint. Each
 * address, subject and body setter stores its value as UTF-8 bytes turned into Base64 and then
 * URL-encoded. Each getter reverses those steps, so callers read and write plain text while the
 * fields hold text ready for a form body. Send builds the body straight from these stored fields,
 * adds base64=true and posts it to EmailComponentURL. It returns the response text, or a resource
 * error string if anything throws.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Text;
using System.Web;

namespace ShuttleEngine
{
    internal sealed class NotificationMail
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These six fields hold the encoded form, never the plain value; an unset field is empty,
        /// and Decode turns empty back into an empty string.
        /// </summary>
        private string _toAddress = string.Empty;
        private string _fromAddress = string.Empty;
        private string _ccAddress = string.Empty;
        private string _bccAddress = string.Empty;
        private string _subject = string.Empty;
        private string _body = string.Empty;
        /// <summary>
        /// Stored as given, without encoding, because it is used directly as the request address.
        /// </summary>
        private string _emailComponentURL = string.Empty;

        public NotificationMail()
        {
            objLog.Debug("Constructor Called");
        }

        public string ToAddress
        {
            get { return Decode(_toAddress); }
            set { _toAddress = Encode(value); }
        }

        public string FromAddress
        {
            get { return Decode(_fromAddress); }
            set { _fromAddress = Encode(value); }
        }

        public string CCAddress
        {
            get { return Decode(_ccAddress); }
            set { _ccAddress = Encode(value); }
        }

        public string BCCAddress
        {
            get { return Decode(_bccAddress); }
            set { _bccAddress = Encode(value); }
        }

        public string Subject
        {
            get { return Decode(_subject); }
            set { _subject = Encode(value); }
        }

        public string Body
        {
            get { return Decode(_body); }
            set { _body = Encode(value); }
        }

        public string EmailComponentURL
        {
            get { return _emailComponentURL; }
            set { _emailComponentURL = value; }
        }

        /// <summary>
        /// Undoes Encode in reverse order: URL-decode, then Base64-decode, then read the bytes as
        /// UTF-8.
        /// </summary>
        private static string Decode(string encodedValue)
        {
            byte[] bytes = Convert.FromBase64String(HttpUtility.UrlDecode(encodedValue));
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Example: "Hi" gives UTF-8 bytes 0x48 0x69, Base64 "SGk=", and URL-encoding turns the '='
        /// into "%3d", so the stored text is "SGk%3d".
        /// </summary>
        private static string Encode(string plainValue)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(plainValue);
            string base64 = Convert.ToBase64String(bytes);
            return HttpUtility.UrlEncode(base64);
        }

        /// <summary>
        /// Returns the endpoint's response body on success; any exception, from an unusable URL to
        /// a failed request, is logged as a warning and replaced by the resource error text, so
        /// callers must inspect the returned string rather than catch.
        /// </summary>
        public string Send()
        {
            try
            {
                objLog.Debug("Sending Notification mail");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(EmailComponentURL);
                // Bypasses every cache so each call really reaches the endpoint.
                HttpRequestCachePolicy cachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                request.CachePolicy = cachePolicy;
                request.Method = "POST";
                request.KeepAlive = false;
                // The stored fields are already URL-encoded Base64, so they are concatenated as
                // they are, and the base64=true pair marks them as Base64.
                string postData = "to=" + _toAddress + "&from=" + _fromAddress + " &subject=" + _subject + "&body=" + _body + "&cc=" + _ccAddress + "&bcc=" + _bccAddress + "&base64=" + HttpUtility.UrlEncode("true");
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; InfoPath.2; .NET CLR 2.0.50727)";
                byte[] postBytes = Encoding.UTF8.GetBytes(postData);
                // ContentLength must equal the UTF-8 byte count of the body and be set before the
                // request stream is opened.
                request.ContentLength = postBytes.Length;
                request.Proxy = WebRequest.DefaultWebProxy;
                request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                // The request body is written and closed before GetResponse is called, so the
                // whole form is sent first.
                requestStream.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string result = reader.ReadToEnd();
                response.Close();
                objLog.Debug("Sending Notification mail : Success");
                return result;
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
                return ShuttleEngine.Resource.ShuttleResource.IDS_EmailSendErr;
            }
        }
    }
}
