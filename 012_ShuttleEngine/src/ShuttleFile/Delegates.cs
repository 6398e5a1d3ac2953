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
    Bapi,
    None,
    WFM
  }

  /// <summary>
  /// The format a script is saved in, as its open methods number it: C is schema 11 (Unicode),
  /// E schema 10 (ANSI), D version 7.
  /// </summary>
  public enum ShuttleFileVersion : short
  {
    C = 1,
    E = 2,
    D = 3
  }

  /// <summary>
  /// The format a script is saved in for each kind of caller.
  /// </summary>
  public enum EnuSavingFor : short
  {
    Converter = ShuttleFileVersion.C
  }

  /// <summary>
  /// The recording modes of RecordingOptions.TxnMode, valued as the transaction modes they are
  /// recorded with: BDC, CATT with controls, GUI scripting and WFM.
  /// </summary>
  public enum TransactionMode : short
  {
    SAPGui = DalbeTia.Common.TransactionModes.BDC,
    CallTransaction = DalbeTia.Common.TransactionModes.CATTWITHCTRLS,
    WAM = DalbeTia.Common.TransactionModes.SAPGui,
    WAMGuiScripting = DalbeTia.Common.TransactionModes.WFM
  }
}
