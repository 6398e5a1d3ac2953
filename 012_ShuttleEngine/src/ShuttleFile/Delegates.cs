using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.ShuttleFile
{
  /// <summary>
  /// Delegate types shared by the shuttle-file events and the asynchronous GUI call.
  /// </summary>
  public delegate void AsynchGuiCall(string strConnectionString, string locale);

  public delegate void NotifyRunEventHandler(object sender, NotifyRunEventArgs e);

  public delegate void RunLinkedScriptEventHandler(object sender, RunLinkedScriptEventArgs e);

  public delegate void SAPConnectionEventHandler(object sender, SapLogonEventArgs e);

  /// <summary>
  /// The bool tells the handler whether to close the workbook.
  /// </summary>
  public delegate void SendEventForClosingWorkBook64bitGui(bool close);

  public delegate void StatusMessageEventHandler(object sender, StatusMessageEventArgs e);

  /// <summary>
  /// The mode in which a transaction is recorded.
  /// </summary>
  public enum RecordingMode
  {
    /// <summary>
    /// Numeric values follow declaration order.
    /// </summary>
    Nonbatch_WithoutControl,
    Nonbatch_WithControl,
    Batch,
    Gui,
    Bapi
  }
}
