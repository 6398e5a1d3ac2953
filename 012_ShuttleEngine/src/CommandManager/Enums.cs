using System;

namespace ShuttleEngine.CommandManager
{
  /// <summary>
  /// The category of a data structure.
  /// </summary>
  public enum CateGoryType
  {
    Tables,
    InputStructures,
    OutputStructures,
    InputTables,
    OutputTables
  }

  /// <summary>
  /// The kind of data source.
  /// </summary>
  [Serializable]
  internal enum EnuDataSourceType
  {
    /// <summary>
    /// Marked [Serializable]; renaming or reordering members changes what serialized data maps to.
    /// </summary>
    MsExcel,
    MSAccess,
    XmlForms,
    GoogleSheet,
    BW
  }

  /// <summary>
  /// The values of the RunMode command.
  /// </summary>
  public enum RunModeConstants
  {
    NonBatch,
    Batch,
    GUIScripting,
    Bapi,
    WFM
  }

  /// <summary>
  /// The run modes of a converted DataLoader file, as RunMode values.
  /// </summary>
  public enum EnuRunMode
  {
    Step = RunModeConstants.NonBatch,
    Show = RunModeConstants.Batch
  }

  /// <summary>
  /// The kind of mapping for a field.
  /// </summary>
  public enum EnuMappingType
  {
    /// <summary>
    /// Numeric values follow declaration order.
    /// </summary>
    FIXEDVALUEUPLOAD,
    UPLOADFROMDS,
    READFROMSAP,
    SKIP
  }

  /// <summary>
  /// The kind of a row.
  /// </summary>
  public enum EnuRowType
  {
    /// <summary>
    /// Members before LOG_ROW take 0 to 12, so 13 is unused.
    /// </summary>
    TEXT_ROW,
    CMD_ROW,
    SCREEN_ROW,
    DOWHILE_ROW,
    LOOP_ROW,
    BDCCURSOR_ROW,
    BDCOKCODE_ROW,
    FIXEDVALUE_ROW,
    UPLOAD_ROW,
    READFROMSAP_ROW,
    CONDITIONAL_ROW,
    ELSE_ROW,
    ENDIF_ROW,
    /// <summary>
    /// Pinned to 14; the members after it continue as 15 to 18. Inserting a member above this line
    /// does not shift these later values but can collide with 14.
    /// </summary>
    LOG_ROW = 14,
    VALIDATE_LOG_ROW,
    WARNING_LOG_ROW,
    DOCUMENT_UPLOAD,
    DOC_UPLOAD_HEADER
  }

  /// <summary>
  /// The sheet layout of the mapper.
  /// </summary>
  public enum MapperSheetType
  {
    Native,
    Single,
    Multiple,
    None
  }

  /// <summary>
  /// The pattern used for mapping.
  /// </summary>
  public enum MappingPatternType
  {
    ColumnBased,
    CellBased,
    RowBased,
    // The column-based pattern under the name the command set checks it by.
    RangeBased = ColumnBased,
    PostBlock = 4
  }
}
