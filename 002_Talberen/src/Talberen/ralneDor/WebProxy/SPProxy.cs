namespace Talberen.ralneDor.WebProxy
{
    /// <summary>
    /// The way the connection talks to the site's libraries: SPClient (web services) for
    /// SharePoint V12 and later, SPRpc (FrontPage RPC on the site URL) for older sites.
    /// </summary>
    public interface ISPProxy
    {
    }

    public class SPClient : ISPProxy
    {
    }

    public class SPRpc : ISPProxy
    {
        public SPRpc(string pstrSiteUrl)
        {
            SiteUrl = pstrSiteUrl;
        }

        public string SiteUrl { get; }
    }
}
