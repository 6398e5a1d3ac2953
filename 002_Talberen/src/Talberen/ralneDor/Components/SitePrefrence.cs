using System.Data;

namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// The site's preferences for the signed-in session, keyed by the SitePrefrences names. It is
    /// cleared whenever the connection is closed, reset or checked again.
    /// </summary>
    public static class SitePrefrence
    {
        public static DataTable SiteSetting { get; set; }
    }
}
