using System;

namespace ShuttleEngine
{
  /// <summary>
  /// The kind of document.
  /// </summary>
  public enum DocType
  {
    /// <summary>
    /// Numeric values follow declaration order.
    /// </summary>
    Spreadsheet,
    Form,
    Others
  }

  /// <summary>
  /// The data type of a field.
  /// </summary>
  public enum FieldDataType
  {
    Int16,
    Int32,
    Byte,
    String,
    Decimal,
    Double,
    Date,
    Time,
    ByteArray
  }
}
