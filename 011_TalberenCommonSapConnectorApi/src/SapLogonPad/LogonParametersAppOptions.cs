using Talberen.Common.SapConnectorApi;
using Talberen.ralneDor.Components;

namespace Talberen.Common.SapLogonPad
{
    /// <summary>
    /// The application's settings for the SAP logon dialog (ConnectionProvider.GetConnection).
    /// </summary>
    public class LogonParametersAppOptions
    {
        /// <summary>
        /// When set, the dialog offers the password of the connector it is given.
        /// </summary>
        public bool RememberLastPassword { get; set; }

        /// <summary>
        /// The language the dialog offers when the connector has none.
        /// </summary>
        public string DefaultLogonLanguage { get; set; }

        /// <summary>
        /// The saplogon.ini whose systems the dialog lists; empty uses the connector's search order.
        /// </summary>
        public string SapLogonIniFileName { get; set; }

        public string TraceDir { get; set; }

        public string SncLibFileName { get; set; }

        public LaunchGui LaunchGui { get; set; }

        /// <summary>
        /// The central site's SAP credentials of the signed-in user.
        /// </summary>
        public SapCredentialsRepository CentralSapCredentialsRepository { get; set; }
    }
}
