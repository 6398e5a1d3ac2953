using System;
using System.Net;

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
    }
}
