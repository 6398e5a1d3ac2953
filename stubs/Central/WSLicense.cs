// The central site stand-in's licence service (WSLicense.asmx): site and user checks from the
// data; a licence checkout is always refused.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Central
{
    public partial class CentralSite
    {
        static Dictionary<string, Func<Call, object>> LicenseMethods => new Dictionary<string, Func<Call, object>>
        {
            ["SiteExists"] = SiteExists,
            ["CheckConnection"] = UserSites,
            ["CheckConnectionAfterV104"] = UserSites,
            ["ShuttleUserExists"] = ShuttleUserExists,
            ["GetServerVersion"] = call => call.Central.Data.Tables["Server"].Rows[0]["Version"].ToString(),
            ["CheckOutLicense"] = call => new object[] { false, "No licence for product " + call["productId"] + " can be checked out from this site." },
            ["CheckInLicense"] = call => null,
        };

        static string NotASite(Call call) => call.Root + call.SitePath + " is not a ralneDor site.";

        static object SiteExists(Call call) => call.Site != null ? new object[] { true, string.Empty } : new object[] { false, NotASite(call) };

        /// <summary>
        /// The addresses of the user's sites, when the user holds a licence for the product.
        /// </summary>
        static object UserSites(Call call)
        {
            DataRow user = call.Central.FindUser(call["userName"]);
            if (user == null || !Lists(user["Products"], call["productId"]))
                return new object[0];
            return user["Sites"].ToString().Split(';').Select(site => (object)(call.Root + site)).ToArray();
        }

        /// <summary>
        /// The login result: the user's licence terms, whether the user may use the product on
        /// this site (else why not), and the site's identity.
        /// </summary>
        static object ShuttleUserExists(Call call)
        {
            DataRow user = call.Central.FindUser(call["userName"]);
            string product = call["productId"];
            string error = user == null ? "User " + call["userName"] + " is not known to this site."
                : !Lists(user["Sites"], call.SitePath) ? "User " + call["userName"] + " is not a member of this site."
                : !Lists(user["Products"], product) ? "User " + call["userName"] + " holds no licence for product " + product + "."
                : string.Empty;
            var result = new DataSet("ShuttleUserExists");
            DataTable login = result.Tables.Add("ShuttleUser");
            foreach (string column in new[] { "authenticated", "error", "evaluation", "expirydate", "maintenance", "ralneDorLicenseOnly" })
                login.Columns.Add(column);
            login.Rows.Add(error.Length == 0, error, user?["Evaluation"], user?["ExpiryDate"], user?["Maintenance"], user?["RalneDorLicenseOnly"]);
            DataTable site = result.Tables.Add("SiteExists");
            site.Columns.Add("SiteExists", typeof(bool));
            site.Columns.Add("SiteExistsErrorv15");
            site.Columns.Add("SiteID", typeof(Guid));
            site.Columns.Add("SPVersion");
            site.Rows.Add(call.Site != null, call.Site == null ? NotASite(call) : string.Empty,
                call.Site == null ? (object)null : new Guid(call.Site["SiteID"].ToString()), call.Site?["SPVersion"]);
            return result;
        }
    }
}
