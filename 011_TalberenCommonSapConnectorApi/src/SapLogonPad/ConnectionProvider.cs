using System.Windows.Forms;
using Talberen.Common.SapConnectorApi;

namespace Talberen.Common.SapLogonPad
{
    /// <summary>
    /// Logs on to SAP through the logon dialog.
    /// </summary>
    public static class ConnectionProvider
    {
        /// <summary>
        /// Shows the logon dialog, filled from the given connector, and hands back the open
        /// connector of the system chosen; a cancelled dialog hands back null.
        /// pblnEnableConnStateEvent: whether the connector reports its state (SAPConnectionState).
        /// </summary>
        public static void GetConnection(ref SapConnector pobjConnector, LogonParametersAppOptions pobjLogonParameters, bool pblnEnableConnStateEvent, Form pobjParentForm)
        {
            using (DlgSapLogon dialog = new DlgSapLogon(pobjConnector, pobjLogonParameters, pblnEnableConnStateEvent))
            {
                DialogResult result = pobjParentForm != null ? dialog.ShowDialog(pobjParentForm) : dialog.ShowDialog();
                pobjConnector = result == DialogResult.OK ? dialog.Connector : null;
            }
        }
    }
}
