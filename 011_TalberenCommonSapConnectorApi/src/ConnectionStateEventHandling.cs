/*
 * Declares the handler signature for receiving a ConnectionStateEvent from a sender.
 */
namespace Talberen.Common.SapConnectorApi
{
    public delegate void ConnectionStateEventHandler(object sender, ConnectionStateEvent e);
}
