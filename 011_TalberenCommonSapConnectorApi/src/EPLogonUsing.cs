/*
 * Enumerates logon methods with explicit values zero to four, None being zero.
 */
namespace Talberen.Common.SapConnectorApi
{
    public enum EPLogonUsing
    {
        None = 0,
        Credentials = 1,
        SPNego = 2,
        Browser = 3,
        SAPGUI = 4
    }    
}
