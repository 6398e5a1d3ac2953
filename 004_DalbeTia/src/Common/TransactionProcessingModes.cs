namespace DalbeTia.Common
{
    /// <summary>
    /// Only the first two values add a MODE option at run time; the others send none.
    /// </summary>
    public enum TransactionProcessingModes
    {
        DisplayScreens = 0,
        DisplayScreensOnError = 1,
        DoNotDisplayScreens = 2,
        DoNotDisplayScreensDebugPossible = 3
    }
}
