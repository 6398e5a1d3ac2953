namespace ShuttleEngine.DataSources
{
  /// <summary>
  /// The kind of Google Docs listing used when saving.
  /// </summary>
  public enum SaveGoogleDocsType
  {
    /// <summary>
    /// The lower-case member names appear as written if converted with ToString.
    /// </summary>
    starred,
    ownedbyme
  }
}
