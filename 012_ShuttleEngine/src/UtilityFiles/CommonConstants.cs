/*
 * String constants shared by the engine: a multi-sheet delimiter and join-key captions, macro
 * names, file paths and format templates, help keywords and the local named-pipe endpoint of the
 * 64-bit GUI scripting service.
 */
namespace ShuttleEngine.UtilityFiles
{
  /// <summary>
  /// Constants shared across the engine.
  /// </summary>
  public class CommonConstants
  {
    public const string MULTISHEET_DELIMITER = ":";
    public const string PARENT_JOIN_KEY = "Parent Join Key Column";
    public const string JOIN_KEY = "Join Key Column";
    public const string SKIPSCREEN_GUISCRIPTING = "skipscreen";
    public const string FB50AdinErrorCode = "FB50_67890";
    public const string FB50MacroMethod = "PromtUser";
    public const string MacroFile = "\\MacroFile.txt";
    public const string FB50TCodeName = "FB50";
    public const string TalberenModuleName = "Talberen_Macros";
    /// <summary>
    /// Takes two placeholders; formatting it with "x" and "String" gives "Public x As String".
    /// </summary>
    public const string MacroDeclaration = "Public {0} As {1}";
    public const string MacroStartXMLDeclaration = "<WSM_Declaration>";
    public const string MacroEndXMLDeclaration = "</WSM_Declaration>";
    /// <summary>
    /// Takes three placeholders; formatting it with "a", "b" and "c" gives "a~b:c;".
    /// </summary>
    public const string MacroStringDeclaration = "{0}~{1}:{2};";
    public const string MacroFormMethod = "RunMainForm";
    public const string FormReferencePath = "\\FM20.dll";
    public const string Gui64BitServerEndPoint = "net.pipe://localhost/GuiScripting64bitService";
    public const string TransactionHelpFileKeyWord = "Transaction";
    public const string RunnerHelpFileKeyWord = "TransactionRunner";
    public const string MacroFolderPath = "\\MacroFiles";
  }
}
