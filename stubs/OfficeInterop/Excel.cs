// Stand-in for Excel's automation interface (Microsoft.Office.Interop.Excel). Excel is a host program
// that is not rebuilt here: a workbook holds only its VBA project (see Vbe.cs), and Application.Run
// checks that the macro exists but cannot execute VBA.
using System;
using System.Runtime.InteropServices;
using Microsoft.Vbe.Interop;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Workbook
    {
        VBProject VBProject { get; }
        Application Application { get; }
    }

    public interface Application
    {
        /// <summary>Runs a macro of the workbook's VBA project by name (Proc, Module.Proc or 'Book'!Proc).</summary>
        object Run(object Macro, object Arg1 = null, object Arg2 = null, object Arg3 = null, object Arg4 = null, object Arg5 = null,
            object Arg6 = null, object Arg7 = null, object Arg8 = null, object Arg9 = null, object Arg10 = null,
            object Arg11 = null, object Arg12 = null, object Arg13 = null, object Arg14 = null, object Arg15 = null,
            object Arg16 = null, object Arg17 = null, object Arg18 = null, object Arg19 = null, object Arg20 = null,
            object Arg21 = null, object Arg22 = null, object Arg23 = null, object Arg24 = null, object Arg25 = null,
            object Arg26 = null, object Arg27 = null, object Arg28 = null, object Arg29 = null, object Arg30 = null);
    }

    /// <summary>A workbook with an empty VBA project.</summary>
    public class WorkbookClass : _Workbook, Application
    {
        private readonly VBProject project = new VBProject();

        public VBProject VBProject { get { return project; } }

        public Application Application { get { return this; } }

        /// <summary>
        /// Finds the macro in the VBA project; there is no VBA engine to run it, so it returns null
        /// once found and fails like Excel when it is not there.
        /// </summary>
        public object Run(object Macro, object Arg1 = null, object Arg2 = null, object Arg3 = null, object Arg4 = null, object Arg5 = null,
            object Arg6 = null, object Arg7 = null, object Arg8 = null, object Arg9 = null, object Arg10 = null,
            object Arg11 = null, object Arg12 = null, object Arg13 = null, object Arg14 = null, object Arg15 = null,
            object Arg16 = null, object Arg17 = null, object Arg18 = null, object Arg19 = null, object Arg20 = null,
            object Arg21 = null, object Arg22 = null, object Arg23 = null, object Arg24 = null, object Arg25 = null,
            object Arg26 = null, object Arg27 = null, object Arg28 = null, object Arg29 = null, object Arg30 = null)
        {
            string name = Convert.ToString(Macro);
            name = name.Substring(name.LastIndexOf('!') + 1);
            string module = name.Contains(".") ? name.Substring(0, name.LastIndexOf('.')) : null;
            name = name.Substring(name.LastIndexOf('.') + 1);
            foreach (VBComponent component in project.VBComponents)
                if ((module == null || component.Name.Equals(module, StringComparison.OrdinalIgnoreCase))
                    && component.CodeModule.get_ProcBodyLine(name, vbext_ProcKind.vbext_pk_Proc) > 0)
                    return null;
            throw new COMException("Cannot run the macro '" + Macro + "'. The macro may not be available in this workbook.");
        }
    }
}
