using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using log4net;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// Fetches an SAP logon ticket (the MYSAPSSO2 cookie) from an Enterprise Portal or a Siteminder
    /// protected logon page.
    /// </summary>
    internal class EPlogon
    {
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string McstrTicketCookie = "MYSAPSSO2";

        /// <summary>
        /// Logs on to the portal with the portal's logon form fields. Empty credentials log on
        /// with the Windows identity of the process (SPNego).
        /// </summary>
        public string GetTicket(string pstrUrl, string pstrUser, string pstrPassword)
        {
            mobjLog.Debug("Entering, EPlogon, GetTicket from " + pstrUrl);
            if (string.IsNullOrEmpty(pstrUser))
            {
                return RequestTicket(pstrUrl, null);
            }

            return RequestTicket(pstrUrl, "login_submit=on&login_do_redirect=1&j_user=" + HttpUtility.UrlEncode(pstrUser)
                + "&j_password=" + HttpUtility.UrlEncode(pstrPassword));
        }

        /// <summary>
        /// Logs on through the Siteminder logon page, which redirects to the portal that issues
        /// the ticket.
        /// </summary>
        public string GetTicket_Siteminder(string pstrUrl, string pstrUser, string pstrPassword)
        {
            mobjLog.Debug("Entering, EPlogon, GetTicket_Siteminder from " + pstrUrl);
            return RequestTicket(pstrUrl, "USER=" + HttpUtility.UrlEncode(pstrUser) + "&PASSWORD=" + HttpUtility.UrlEncode(pstrPassword)
                + "&TARGET=" + HttpUtility.UrlEncode(pstrUrl));
        }

        /// <summary>
        /// Sends the form (or a plain GET when there is none), follows redirects and returns the
        /// ticket cookie set on the way; empty when the server set none.
        /// </summary>
        private static string RequestTicket(string pstrUrl, string pstrForm)
        {
            CookieContainer cookies = new CookieContainer();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(pstrUrl);
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = true;
            request.UseDefaultCredentials = pstrForm == null;
            if (pstrForm != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(pstrForm);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Cookie ticket = response.Cookies[McstrTicketCookie] ?? cookies.GetCookies(response.ResponseUri)[McstrTicketCookie];
                return ticket == null ? string.Empty : ticket.Value;
            }
        }
    }
}
