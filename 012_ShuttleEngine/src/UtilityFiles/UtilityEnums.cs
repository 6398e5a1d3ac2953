namespace ShuttleEngine.UtilityFiles
{
  /// <summary>
  /// The processor architecture an assembly is built for.
  /// </summary>
  public enum AssemblyType
  {
    /// <summary>
    /// The leading underscores are needed because C# identifiers cannot start with a digit.
    /// </summary>
    _Any_Cpu,
    _32_Bit,
    _64_Bit
  }

  /// <summary>
  /// The modes in which a transaction can be recorded.
  /// </summary>
  public enum RecordingModes
  {
    /// <summary>
    /// Member order sets the numeric values, so reordering changes any stored numbers.
    /// </summary>
    BDC,
    CATTWITHCTRLS,
    CATTWITHOUTCTRLS,
    SAPGui,
    WFM
  }
}
