/*
 * Numbers three update modes, 0 to 2. The other names are aliases, so UpdateModeSynchronousDebug
 * equals SynchronousUpdate and is not a separate mode.
 */
namespace DalbeTia.Common
{
    public enum TransactionUpdateModes
    {
        AsynchronousUpdate = 0,
        SynchronousUpdate = 1,
        LocalUpdate = 2,
        Asynchronous = AsynchronousUpdate,
        UpdateModeAsynchronous = AsynchronousUpdate,
        Synchronous = SynchronousUpdate,
        UpdateModeSynchronous = SynchronousUpdate,
        UpdateModeSynchronousDebug = SynchronousUpdate,
        Local = LocalUpdate
    }
}
