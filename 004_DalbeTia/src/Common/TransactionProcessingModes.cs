/*
 * Defines four screen-display levels, 0 to 3, and many alias names for them. WFMTransaction.Run
 * maps only DisplayScreens and DisplayScreensOnError to a MODE option, so the other two levels and
 * their aliases add no MODE line.
 */
namespace DalbeTia.Common
{
    public enum TransactionProcessingModes
    {
        DisplayScreens = 0,
        DisplayScreensOnError = 1,
        DoNotDisplayScreens = 2,
        DoNotDisplayScreensDebugPossible = 3,
        Foreground = DisplayScreens,
        ProcessingModeAll = DisplayScreens,
        Normal = DisplayScreens,
        StepByStep = DisplayScreens,
        StepByStepExecution = DisplayScreens,
        ForegroundDebug = DisplayScreensOnError,
        Auto = DisplayScreensOnError,
        Background = DoNotDisplayScreens,
        Batchinput = DoNotDisplayScreens,
        BackgroundDebug = DoNotDisplayScreensDebugPossible,
        Batchplusairlock = DoNotDisplayScreensDebugPossible
    }
}
