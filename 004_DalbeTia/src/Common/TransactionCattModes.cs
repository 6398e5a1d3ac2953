/*
 * Gives three CATT modes the values 0 to 2, with three more names aliasing them one to one.
 */
namespace DalbeTia.Common
{
    public enum TransactionCattModes
    {
        NoCatt = 0,
        CattWithSingleScreen = 1,
        CattWithoutSingleScreen = 2,
        CattModeDisplayVisible = NoCatt,
        CattModeNoDisplay = CattWithSingleScreen,
        CattModeDisplayManual = CattWithoutSingleScreen
    }
}
