/*
 * Distinguishes two SAP system types, CRM and ERP, with default values.
 */
namespace Talberen.Common.SapConnectorApi
{
    public enum SAPSystemTypes
    {
        CRM,
        ERP
    }
}
