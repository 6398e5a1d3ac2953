/*
 * Numbers six transaction modes, 0 to 5. The remaining names are aliases, so Gui, GuiScripting and
 * SAPGui all equal 3.
 */
namespace DalbeTia.Common
{
    public enum TransactionModes
    {
        BDC = 0,
        CATTWITHCTRLS = 1,
        CATTWITHOUTCTRLS = 2,
        SAPGui = 3,
        BAPI = 4,
        WFM = 5,
        BatchInput = BDC,
        NonBatchInputWithControls = CATTWITHCTRLS,
        NonBatchInputWithoutControls = CATTWITHOUTCTRLS,
        Gui = SAPGui,
        GuiScripting = SAPGui,
        Bapi = BAPI,
        BapiMode = BAPI,
        WFMBatchInput = WFM
    }
}
