using System;
using System.Net;
using System.Web;
using System.Web.Services;

namespace Talberen.Composer
{
    //
    // The Composer's start page
    //
    public class _default : System.Web.UI.Page
    {
        //
        // Returns the central site's WFServices proxy, signed in as the given user
        //
        public static WFServices.WFServices GetServicesObject(string domain, string user, string pw, string site, string app)
        {
            WFServices.WFServices services = new WFServices.WFServices();
            services.Url = site + "/_vti_bin/Talberen.ralneDor/WFServices.asmx";
            services.Credentials = new NetworkCredential(user, pw, domain);
            services.PreAuthenticate = true;
            return services;
        }

        //
        // Keeps the solution for its preview, viewForm.aspx?file=<solutionName>, with the central-site
        // sign-in that the preview fetches the solution's field packs with; returns the preview's address
        //
        [WebMethod(EnableSession = true)]
        public static string PreviewSolution(RetrieveSolutionDataRequest request, string solutionContent)
        {
            HttpContext.Current.Session["preview_" + request.solutionName] = solutionContent;
            HttpContext.Current.Session["domain"] = request.domain;
            HttpContext.Current.Session["user"] = request.user;
            HttpContext.Current.Session["pw"] = request.pw;
            HttpContext.Current.Session["spSiteUrl"] = request.site;
            HttpContext.Current.Session["appUrl"] = request.appUrl;
            return "viewForm.aspx?file=" + HttpUtility.UrlEncode(request.solutionName);
        }
    }
}
