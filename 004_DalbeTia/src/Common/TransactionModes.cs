namespace DalbeTia.Common
{
    /// <summary>
    /// Order is significant: values 1 and 2 line up with the CATT modes.
    /// </summary>
    public enum TransactionModes
    {
        BDC = 0,
        CATTWITHCTRLS = 1,
        CATTWITHOUTCTRLS = 2,
        SAPGui = 3,
        BAPI = 4,
        WFM = 5
    }
}
