/*
 * Names DataRow columns for SAP systems; SapConnectorIni looks columns up by member name, so
 * renames break reads.
 */
namespace Talberen.Common.SapConnectorApi
{
    public enum SapSystemTableFields
    {
        SAPSystemName,
        AppServerHost,
        SystemNumber,
        SAPRouterString,
        MsgServerHost,
        LogonGroup,
        SystemDescription,
        SNCMode,
        SNCPartnerName,
        SNCLib,
        SNCMyName,
        /// <summary>
        /// A value that does not parse as a short leaves SNCQop at zero.
        /// </summary>
        SNCQOP,
        ItemNumber
    }
}
