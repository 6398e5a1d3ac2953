using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace ShuttleEngine.UtilityFiles
{
  /// <summary>
  /// Manages the transaction code macros held in a workbook.
  /// </summary>
  public interface ITCodeMacro : IDisposable
  {
    /// <summary>
    /// Sets the workbook holding the macros.
    /// </summary>
    Excel._Workbook WorkBook { set; }

    /// <summary>
    /// Runs the named macro.
    /// </summary>
    /// <param name="methodName"></param>
    void RunTCodeMacro(string methodName);

    /// <summary>
    /// Deletes the named macro.
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="isLastMethod"></param>
    /// <returns></returns>
    bool DeleteMacro(string methodName, bool isLastMethod);

    /// <summary>
    /// Replaces the content of the named macro.
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="content"></param>
    void UpdateMacro(string methodName, string content);

    /// <summary>
    /// Adds a macro along with the code that builds its form.
    /// </summary>
    /// <param name="macroContent"></param>
    /// <param name="createFormCodeText"></param>
    /// <returns></returns>
    bool AddMacro(string macroContent, string createFormCodeText);

    /// <summary>
    /// Validates the code that builds the form of a macro.
    /// </summary>
    /// <param name="macroContent"></param>
    /// <param name="createFormCodeText"></param>
    /// <returns></returns>
    string ValidateFormBuildCode(string macroContent, string createFormCodeText);

    /// <summary>
    /// Gets the names of the macros.
    /// </summary>
    /// <returns></returns>
    List<string> GetMacroList();

    /// <summary>
    /// Gets the content of the named macro.
    /// </summary>
    /// <param name="methodName"></param>
    /// <returns></returns>
    string GetMacroContent(string methodName);

    /// <summary>
    /// Adds the forms library reference to the workbook project.
    /// </summary>
    void IncludeFormReference();
  }
}
