namespace Talberen.Transaction.MetaDataReader
{
    /// <summary>
    /// How a script records and runs its transaction, as ShuttleMetaData reads it from the
    /// script's RunMode command.
    /// </summary>
    public enum RecordingMode
    {
        None,
        Batch,
        NonBatch,
        NonBatchWithControls,
        GuiScripting,
        Bapi,
        WFM,
        EnhancedRecorder
    }
}
