/*
 * Lists four kinds of calling product: transaction, query, server, other.
 */
namespace Talberen.Common.SapConnectorApi
{
    public enum CallingProduct
    {
        TRANSACTION,
        QUERY,
        SERVER,
        OTHER
    }
}
