/*
 * Tags a connector's logon style; the ini and message-server connectors return SapIniLogon and
 * SapMsgServerLogon.
 */
namespace Talberen.Common.SapConnectorApi
{
    public enum SapLogonType
    {
        SapIniLogon,
        SapAppServerLogon,
        SapMsgServerLogon
    }
}
