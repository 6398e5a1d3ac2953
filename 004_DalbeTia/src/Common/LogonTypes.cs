/*
 * Numbers three logon choices, 0 to 2, for callers to select among.
 */
namespace DalbeTia.Common
{
    public enum LogonTypes
    {
        DialogLogon = 0,
        AutoLogonFile = 1,
        ConnectionString = 2
    }
}
