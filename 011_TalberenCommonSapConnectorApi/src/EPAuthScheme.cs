namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// The values are explicit, and Custom is 20, not the next number.
    /// </summary>
    public enum EPAuthScheme
    {
        None = 0,
        // Plain user and password logon is the scheme without a portal: ALF files store it as None.
        Credentials = 0,
        EnterprisePortal = 1,
        Siteminder = 2,
        Custom = 20
    }
}
