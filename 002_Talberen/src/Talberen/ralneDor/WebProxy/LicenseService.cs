/*
 * Wraps the generated WSLicense web service client, pointing it at the licence endpoint under the
 * given site and attaching the given credentials once in the constructor. Every public method
 * forwards its arguments unchanged to that one client instance, so all calls share its URL and
 * credentials. Results that arrive as object arrays are returned as ArrayList through ToArrayList,
 * while the DataSet, string and void calls pass straight through.
 */
using System.Collections;
using System.Data;
using System.Net;

namespace Talberen.ralneDor.WebProxy
{
    /// <summary>
    /// The central site's licence web service (WSLicense.asmx under the site's _vti_bin), called
    /// with the connection's credentials. List results come back as ArrayList.
    /// </summary>
    public class LicenseService
    {
        private readonly WSLicense.WSLicense mobjService;

        public LicenseService(string pstrSiteUrl, ICredentials pobjCredentials)
        {
            mobjService = new WSLicense.WSLicense();
            mobjService.Url = pstrSiteUrl.TrimEnd('/') + "/_vti_bin/Talberen.ralneDor/WSLicense.asmx";
            mobjService.Credentials = pobjCredentials;
        }

        public ArrayList CheckConnection(string pstrUserName, string pstrDomainName, int pintProductId)
        {
            return ToArrayList(mobjService.CheckConnection(pstrUserName, pstrDomainName, pintProductId));
        }

        public ArrayList CheckConnectionAfterV104(string pstrUserName, string pstrDomainName, int pintProductId)
        {
            return ToArrayList(mobjService.CheckConnectionAfterV104(pstrUserName, pstrDomainName, pintProductId));
        }

        public DataSet ShuttleUserExists(string pstrUserName, short pshtProductId)
        {
            return mobjService.ShuttleUserExists(pstrUserName, pshtProductId);
        }

        public ArrayList SiteExists()
        {
            return ToArrayList(mobjService.SiteExists());
        }

        public string GetServerVersion()
        {
            return mobjService.GetServerVersion();
        }

        /// <summary>
        /// Asks the site for a licence: [0] whether it was granted, [1] the site's reason if not.
        /// </summary>
        public ArrayList CheckOutLicense(string pstrUserName, short pshtProductId, string pstrServerVersion)
        {
            return ToArrayList(mobjService.CheckOutLicense(pstrUserName, pshtProductId, pstrServerVersion));
        }

        public void CheckInLicense(string pstrUserName, short pshtProductId)
        {
            mobjService.CheckInLicense(pstrUserName, pshtProductId);
        }

        private static ArrayList ToArrayList(object[] parrResult)
        {
            // A null service result stays null rather than becoming an empty list, so callers must
            // test for null; otherwise the elements are copied into a new ArrayList in the same
            // order.
            return parrResult == null ? null : new ArrayList(parrResult);
        }
    }
}
