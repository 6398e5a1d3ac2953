/*
 * Lists, reads, adds, replaces, deletes and runs VBA procedures in one workbook's macro module
 * through the VBE object model. Every method works from one shared workbook handle, given to the
 * constructor or to the WorkBook setter, and it must be set before any call. AddMacro first
 * expands the form declaration blocks in the incoming text. It then rejects the text if any
 * existing declaration line reappears in it. RunTCodeMacro and DeleteMacro both read the
 * RunMainForm procedure, so a macro whose name occurs inside it is run through it or deleted
 * together with it. Dispose releases the workbook reference.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml.Linq;

using Excel = Microsoft.Office.Interop.Excel;
using VBIDE = Microsoft.Vbe.Interop;

using ShuttleEngine.AppOptions;
using ShuttleEngine.UtilityFiles;
using ShuttleEngine.Resource;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// Reads and edits the VBA module "Talberen_Macros" in one workbook through the VBA
    /// Extensibility object model; the workbook must allow access to its VBA project, or these
    /// calls fail.
    /// </summary>
    public class TCodeMacroBase : ITCodeMacro, IDisposable
    {
	#region members
	/// <summary>
        /// Logger variable
        /// </summary>
        protected static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Name of the macro module
        /// </summary>
        private const string cMacroName = "Talberen_Macros";

        /// <summary>
        /// Excel workbook handler
        /// </summary>
        private Excel._Workbook wb;

        /// <summary>
        /// The setter is write-only. The default constructor leaves the handle null, so it must be
        /// assigned before any other member is used.
        /// </summary>
        public Excel._Workbook WorkBook
        {
            set { wb = value; }
        }

        #endregion

        #region constructor

        public TCodeMacroBase()
        {
        }

        /// <summary>
        /// Stores the caller's COM reference as given; Dispose later calls ReleaseComObject on this
        /// same reference.
        /// </summary>
        public TCodeMacroBase(Excel._Workbook pWorkBook)
        {
            wb = pWorkBook;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Get macro list
        /// </summary>
        public List<string> GetMacroList()
        {
            List<string> methodsList = new List<string>();
            VBIDE.CodeModule codeMod;
            string methodName = string.Empty;
            string previousMethodName = string.Empty;
            // VBE code module lines are numbered from 1.
            int lineNum = 1;
            int methodStartLine = -1;
            VBIDE.vbext_ProcKind kind = VBIDE.vbext_ProcKind.vbext_pk_Proc;
            try
            {
                VBIDE.VBComponent component = GetTalbeRenComponent();
                if (component != null)
                {
                    codeMod = component.CodeModule;

                    // Walks every line of the module. get_ProcOfLine names the procedure that owns
                    // each line, so consecutive lines of one procedure return the same name, and
                    // previousMethodName filters out the repeats.
                    while (lineNum <= codeMod.CountOfLines)
                    {
                        methodName = codeMod.get_ProcOfLine(lineNum, out kind);
                        lineNum++;
                        if (!string.IsNullOrEmpty(methodName) && !methodName.Equals(previousMethodName))
                        {
                            // get_ProcBodyLine gives the Sub or Function declaration line itself,
                            // skipping any comment lines above it that belong to the procedure.
                            methodStartLine = codeMod.get_ProcBodyLine(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                            string methodDef = codeMod.get_Lines(methodStartLine, 1).Trim();
                            // Takes the text from just after '(' up to and including ')', then
                            // trims leading whitespace, so only an empty parameter list leaves a
                            // lone ')' of length 1. For example, 'Public Sub Report()' yields ')'
                            // and is listed, while 'Sub Fill(x As Long)' yields 'x As Long)' and
                            // is skipped. The list therefore holds only procedures that take no
                            // arguments.
                            if (methodDef.Substring(methodDef.IndexOf("(") + 1, methodDef.IndexOf(")") - methodDef.IndexOf("(")).TrimStart(string.Empty.ToCharArray()).Length == 1) // method with parameter)
                            {
                                methodsList.Add(methodName);
                                // previousMethodName is set only when a name is listed, so a
                                // skipped procedure is fetched and tested again on each of its
                                // lines with the same result.
                                previousMethodName = methodName;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                objLog.Error("An error has occurred at GetMacroList", ex);
                throw ex;
            }
            // The list is empty when the macro module does not exist.
            return methodsList;
        }

        /// <summary>
        /// Run the particular macro
        /// </summary>
        public void RunTCodeMacro(string methodName)
        {
            // RunMainForm can only be found here when it takes no arguments, since the list holds
            // parameterless procedures only.
            List<string> methodsList = GetMacroList();

            IEnumerable<string> f1 = methodsList.Where(c => c.Equals("RunMainForm"));
            if (f1.Count() > 0)
            {
                string macroContent = GetMacroContent(f1.First());
                // This is a plain substring test on RunMainForm's whole text. If RunMainForm calls
                // 'Report', then asking to run 'Report' adds the forms reference and runs
                // RunMainForm instead. A name that appears inside a longer word also matches.
                if (macroContent.IndexOf(methodName) > -1)
                {
                    IncludeFormReference();
                    methodName = "RunMainForm";
                }
            }
            try
            {
                // Application.Run takes the macro name plus 30 optional arguments; Missing.Value
                // fills each one, so the macro receives none.
                wb.Application.Run(methodName,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                // Pumps pending Windows messages so the user interface catches up after the macro
                // returns.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                objLog.Error("An error has occurred at AddMacro", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Delete the macro of the method
        /// </summary>
        public bool DeleteMacro(string methodName, bool isLastMethod)
        {
            bool isMacroUpdated = false;
            VBIDE.CodeModule codeMod;
            int lineCount = -1;
            int methodStartLine = -1;

            // Set when the target's name occurs in RunMainForm's text; RunMainForm is then removed
            // too, because it mentions the procedure being deleted.
            bool runMainDeleted = false;
            try
            {
                VBIDE.VBComponent component = GetTalbeRenComponent();
                if (component != null)
                {
                    List<string> methodsList = GetMacroList();

                    IEnumerable<string> f1 = methodsList.Where(c => c.Equals("RunMainForm"));
                    if (f1.Count() > 0)
                    {
                        string macroContent = GetMacroContent(f1.First());
                        if (macroContent.IndexOf(methodName) > -1)
                        {
                            runMainDeleted = true;
                        }
                    }
                    // When the caller marks this as the last method, the whole module is removed
                    // instead of single procedures, and RunMainForm is not handled separately.
                    if (isLastMethod)
                    {
                        wb.VBProject.VBComponents.Remove(component);
                        isMacroUpdated = true;
                    }
                    else
                    {
                        codeMod = component.CodeModule;
                        // get_ProcStartLine includes the comment lines above the declaration, and
                        // get_ProcCountLines counts from that same line. The delete therefore
                        // takes the procedure together with its leading comments.
                        methodStartLine = codeMod.get_ProcStartLine(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                        if (methodStartLine > -1)
                        {
                            lineCount = codeMod.get_ProcCountLines(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                            codeMod.DeleteLines(methodStartLine, lineCount);
                            isMacroUpdated = true;
                        }
                        // This step is skipped when RunMainForm itself is the target, since its
                        // lines were just deleted.
                        if (runMainDeleted && !methodName.Equals("RunMainForm"))
                        {
                            methodStartLine = codeMod.get_ProcStartLine("RunMainForm", VBIDE.vbext_ProcKind.vbext_pk_Proc);
                            if (methodStartLine > -1)
                            {
                                lineCount = codeMod.get_ProcCountLines("RunMainForm", VBIDE.vbext_ProcKind.vbext_pk_Proc);
                                codeMod.DeleteLines(methodStartLine, lineCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error("An error has occurred at DeleteMacro", ex);
                throw ex;
            }

            // True only when the target procedure or the whole module was removed; removing
            // RunMainForm alongside it does not change the result. False when the module does not
            // exist.
            return isMacroUpdated;
        }

        /// <summary>
        /// Update the macro Content
        /// </summary>
        /// <param name="methodName">method Name</param>
        /// <param name="content">Method Content</param>
        public void UpdateMacro(string methodName, string content)
        {
            VBIDE.CodeModule codeMod;
            int lineCount = -1;
            int methodStartLine = -1;
            try
            {
                VBIDE.VBComponent component = GetTalbeRenComponent();
                if (component != null)
                {
                    codeMod = component.CodeModule;
                    // The replacement happens only when the named procedure exists; otherwise
                    // content is not added at all.
                    methodStartLine = codeMod.get_ProcStartLine(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                    if (methodStartLine > -1)
                    {
                        lineCount = codeMod.get_ProcCountLines(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                        codeMod.DeleteLines(methodStartLine, lineCount);
                        // AddFromString takes no line position, so the new text need not land
                        // where the old procedure stood. content may also hold several procedures
                        // or declarations.
                        component.CodeModule.AddFromString(content);
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error("An error has occurred at UpdateMacro", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Gets the macro content
        /// </summary>
        public string GetMacroContent(string methodName)
        {
            string content = string.Empty;
            VBIDE.CodeModule codeMod;
            int lineCount = -1;
            int methodStartLine = -1;
            try
            {
                VBIDE.VBComponent component = GetTalbeRenComponent();
                if (component != null)
                {
                    codeMod = component.CodeModule;
                    methodStartLine = codeMod.get_ProcStartLine(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                    // The returned text includes any leading comment lines and the End line. It is
                    // empty when the module or the procedure is missing.
                    if (methodStartLine > -1)
                    {
                        lineCount = codeMod.get_ProcCountLines(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                        content = codeMod.get_Lines(methodStartLine, lineCount);
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Error("An error has occurred at UpdateMacro", ex);
                throw ex;
            }
            return content;
        }

        /// <summary>
        /// Adds macro
        /// </summary>
        /// <param name="macroContent">Macro Content</param>
        public bool AddMacro(string macroContent,string createFormCodeText)
        {
            bool isMacroAdded = false;
            VBIDE.VBComponent component = null;
            try
            {
                // Form declaration blocks are expanded first, so the duplicate check also sees the
                // generated Public variables and form code.
                macroContent = CreateFormBuildCode(macroContent, createFormCodeText);
               
               // If any existing procedure's declaration line appears in the new text, the whole
               // add is blocked.
               List<string> methodList = CheckDuplicateMethods(macroContent);
                if (methodList.Count == 0)
                {
                    // Get the Talberen macro component 
                    component = GetTalbeRenComponent();
			// The module is created on first use as a standard module, under the same name
			// GetTalbeRenComponent looks for.
			if (component == null)
                    {
                        // If not available add it
                        component = wb.VBProject.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
                        component.Name = "Talberen_Macros";
                    }

                    // Add the macro Content
                    if (!string.IsNullOrEmpty(macroContent))
                    {
                        component.CodeModule.AddFromString(macroContent);              
                    }                    
	 	    isMacroAdded = true;
                }
                else
                {
			// Builds a numbered list for the message's placeholder, for example a line break, then
			// '1. Report', a line break, then '2. Fill' and a final line break.
			StringBuilder methodListTxt = new StringBuilder();
			methodListTxt.Append(Environment.NewLine);
			int i = 1;
			foreach (string methodName in methodList)
			{
				methodListTxt.Append(string.Format("{0}. {1}", i, methodName));
				methodListTxt.Append(Environment.NewLine);
				i++;
			}			
                    // Duplicates are reported to the user in a dialog and false is returned;
                    // nothing is written to the workbook.
                    MessageBox.Show(string.Format(ShuttleResource.IDC_MacroDuplicate, methodListTxt.ToString()), ShuttleResource.IDC_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                objLog.Error("An error has occurred at AddMacro", ex);
                throw ex;
            }
            return isMacroAdded;
        }

        /// <summary>
        /// Validate Form Build Code
        /// </summary>
        /// <param name="macroContent"></param>
        /// <param name="createFormCodeText"></param>
        public string ValidateFormBuildCode(string macroContent, string createFormCodeText)
        {
            // Runs the same expansion AddMacro uses without touching the workbook, so the
            // generated text can be inspected first.
            string generatedText = string.Empty;
            generatedText = CreateFormBuildCode(macroContent, createFormCodeText);
            return generatedText;
        }


        /// <summary>
        /// Include Form Reference
        /// </summary>
        public void IncludeFormReference()
        {
            // This is FM20.dll, the forms library used by VBA user forms, looked up in the Windows
            // system directory.
            string strFilePath = Environment.SystemDirectory + @"\FM20.dll";
            bool blnIncludeReference = true;
            try
            {
                // Full paths are compared ignoring case, so a reference already added from this
                // file is not added twice.
                foreach (VBIDE.Reference r in wb.VBProject.References)
                {
                    if (r.FullPath.Equals(strFilePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        blnIncludeReference = false;
                        break;
                    }
                }
                if (blnIncludeReference)
                {
                    objLog.Info("::MACRO:: Include Reference True");
                    // When the file is absent, nothing is added and no error is raised.
                    if (File.Exists(strFilePath))
                    {
                        wb.VBProject.References.AddFromFile(strFilePath);
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and swallowed, so RunTCodeMacro still goes on to run the
                // macro.
                objLog.Error("Error occured while adding form refrence", ex);
            }
        }

        /// <summary>
        /// Release the com objects
        /// </summary>
        public void Dispose()
        {
            if (objLog.IsDebugEnabled)
            {
                objLog.Debug("Releasing COM objects");
            }

            try
            {
                if (wb != null)
                {
                    // Drops this wrapper's hold on the workbook COM object; it does not close the
                    // workbook.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(wb);
                }
            }
            catch (Exception ex)
            {
                if (objLog.IsWarnEnabled)
                {
                    objLog.Warn(ex.Message, ex);
                }
            }
            finally
            {
                // The handle is cleared even if the release fails, so a second Dispose does
                // nothing, and any later call that needs the workbook hits the null handle.
                wb = null;
            }

            if (objLog.IsDebugEnabled)
            {
                objLog.Debug("COM objects are released");
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Get the talberen component
        /// </summary>
        private VBIDE.VBComponent GetTalbeRenComponent()
        {
            // Returns the first component whose name matches, ignoring case. Null means the module
            // does not exist yet. Every caller then does nothing, except AddMacro, which creates
            // the module.
            foreach (VBIDE.VBComponent add in wb.VBProject.VBComponents)
            {
                if (add.Name.Equals(cMacroName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return add;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks for duplicates methods in Macro Editor
        /// </summary>
        /// <param name="macroContent"></param>
        /// <returns>List of duplicate methods</returns>
        private List<string> CheckDuplicateMethods(string macroContent)
        {
           
            List<string> methodsList = new List<string>();
            VBIDE.CodeModule codeMod;
            string methodName = string.Empty;
            string previousMethodName = string.Empty;
            int lineNum = 1;
            int methodStartLine = 0;
            VBIDE.vbext_ProcKind kind = VBIDE.vbext_ProcKind.vbext_pk_Proc;
            try
            {
                VBIDE.VBComponent component = GetTalbeRenComponent();
                if (component != null)
                {
                    codeMod = component.CodeModule;

                    while (lineNum <= codeMod.CountOfLines)
                    {
                        methodName = codeMod.get_ProcOfLine(lineNum, out kind);
                        lineNum++;
                        if (!string.IsNullOrEmpty(methodName) && !methodName.Equals(previousMethodName))
                        {
                            methodStartLine = codeMod.get_ProcBodyLine(methodName, VBIDE.vbext_ProcKind.vbext_pk_Proc);
                            // Unlike GetMacroList, the declaration line is not trimmed, and
                            // procedures are checked whatever their parameters. The line must
                            // appear verbatim, ignoring case, inside the new text. A same-named
                            // procedure whose declaration is spelled or spaced differently is not
                            // reported.
                            string methodDef = codeMod.get_Lines(methodStartLine, 1);
                            if(macroContent.IndexOf(methodDef,StringComparison.InvariantCultureIgnoreCase) > -1)
                            {                                
                                    methodsList.Add(methodName);
                            }
                            // Updated for every new name, so each procedure is tested once.
                            previousMethodName = methodName;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here; the names found so far are returned, and AddMacro
                // proceeds on that list.
                objLog.Error("An error has occurred at GetMacroList", ex);
            }
            return methodsList;
	     }

        
        /// <summary>
        /// Replaces each &lt;WSM_Declaration&gt; block in initialContent with generated VBA. Each
        /// block adds one Public variable line and one control spec. When at least one block was
        /// found, the result is those variable lines, then createFormCodeText filled in, then the
        /// text left after the last block.
        /// </summary>
        private string CreateFormBuildCode(string initialContent, string createFormCodeText)
        {
            StringBuilder generatedClassVariable = new StringBuilder();
            StringBuilder generatedClassControl = new StringBuilder();
            bool hasFormInformation = false;
            string varName = string.Empty;
            string varLabel = string.Empty;
            string varDefault = string.Empty;
            string varType = string.Empty;
            string varParamName = string.Empty;

            string resultText = string.Empty;

            int startIndex = -1;
            int endIndex = -1;
            int length = 0;
            string tmpInitialContent = string.Empty;
           
            while(initialContent.IndexOf("<WSM_Declaration>")>-1)
            {
                hasFormInformation = true;
                startIndex = initialContent.IndexOf("<WSM_Declaration>");
                endIndex = initialContent.IndexOf("</WSM_Declaration>");
                // endIndex now points just past the closing tag, so the block's length is measured
                // from its opening tag through its closing tag.
                endIndex = endIndex + "</WSM_Declaration>".Length;
                length = endIndex - startIndex;
                tmpInitialContent = initialContent.Substring(startIndex, length);


                // Use XDocument instead of string manipulation so that it is tolerant of white space changes
                IEnumerable<XElement> childElList = from el in XElement.Parse(tmpInitialContent).Elements()
                    select el;
                // Element names are matched ignoring case, values are trimmed, and unknown
                // elements are ignored.
                foreach (XElement curPar in childElList)
                {
                    switch(curPar.Name.LocalName.ToUpper())
                    {
                        case "VN":
                            varName = curPar.Value.Trim();
                            break;
                        case "LT":
                            varLabel = curPar.Value.Trim();
                            break;
                        case "DV":
                            varDefault = curPar.Value.Trim();
                            break;
                        case "DT":
                            varType = curPar.Value.Trim();
                            break;
                        case "MN":
                            varParamName = curPar.Value.Trim();
                            break;
                        default:
                            break;
                    }
                }

                // For a block with VN 'Name', LT 'Your name', DV 'Bob' and DT 'String', this adds
                // 'Public Name As String' to the declarations and 'Name~Your name:Bob;' to the
                // control spec.
                generatedClassVariable.Append(string.Format("Public {0} As {1}", varName , varType));
                generatedClassVariable.Append(System.Environment.NewLine);
                generatedClassControl.Append(string.Format("{0}~{1}:{2};", varName , varLabel, varDefault));
                // Keeps only the text that follows the closing tag, skipping one extra character;
                // text before the block is not kept.
                initialContent = initialContent.Substring(endIndex + 1);
                
            }
            if (hasFormInformation)
            {
                // {0} receives all control specs joined together, and {1} receives the MN value of
                // the last block read. For blocks for Name and Age with MN 'Report', they are
                // 'Name~Your name:Bob;Age~Age:0;' and 'Report'.
                createFormCodeText = string.Format(createFormCodeText, generatedClassControl.ToString(), varParamName);
               resultText = generatedClassVariable.ToString() + createFormCodeText;                
            }
            // With no blocks at all, the input comes back unchanged and createFormCodeText is not
            // used.
            resultText += initialContent;
            
            return resultText;
        }
        #endregion
	 }
}
