// Stand-in for the VBA editor's object model (Microsoft.Vbe.Interop). The VBA editor is part of the
// Excel host and is not rebuilt: a project holds components whose code modules are plain lists of
// code lines, with procedures found by their Sub/Function/Property and End lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Vbe.Interop
{
    public enum vbext_ProcKind { vbext_pk_Proc = 0, vbext_pk_Let = 1, vbext_pk_Set = 2, vbext_pk_Get = 3 }

    public enum vbext_ComponentType { vbext_ct_StdModule = 1, vbext_ct_ClassModule = 2, vbext_ct_MSForm = 3, vbext_ct_Document = 100 }

    public class VBProject
    {
        private readonly VBComponents components = new VBComponents();
        private readonly References references = new References();

        public VBComponents VBComponents { get { return components; } }

        public References References { get { return references; } }
    }

    public class VBComponents : IEnumerable
    {
        private readonly List<VBComponent> components = new List<VBComponent>();

        /// <summary>Adds an empty component named Module1, Module2, ... (Class1, ... for classes).</summary>
        public VBComponent Add(vbext_ComponentType ComponentType)
        {
            string prefix = ComponentType == vbext_ComponentType.vbext_ct_ClassModule ? "Class"
                : ComponentType == vbext_ComponentType.vbext_ct_MSForm ? "UserForm" : "Module";
            int number = 1;
            while (components.Exists(c => c.Name.Equals(prefix + number, StringComparison.OrdinalIgnoreCase)))
                number++;
            VBComponent component = new VBComponent(prefix + number);
            components.Add(component);
            return component;
        }

        public void Remove(VBComponent VBComponent)
        {
            components.Remove(VBComponent);
        }

        public IEnumerator GetEnumerator() { return components.ToArray().GetEnumerator(); }
    }

    public class VBComponent
    {
        private readonly CodeModule codeModule = new CodeModule();

        internal VBComponent(string name) { Name = name; }

        public string Name { get; set; }

        public CodeModule CodeModule { get { return codeModule; } }
    }

    /// <summary>
    /// A module's code lines, numbered from 1. A procedure's lines run from the comments and blank
    /// lines just above its declaration to its End line (and, for the last procedure, the blank lines
    /// after it). A procedure that is not there has start line -1.
    /// </summary>
    public class CodeModule
    {
        private static readonly Regex Declaration = new Regex(
            @"^\s*(?:(?:Public|Private|Friend)\s+)?(?:Static\s+)?(Sub|Function|Property\s+(Get|Let|Set))\s+([A-Za-z_][A-Za-z0-9_]*)", RegexOptions.IgnoreCase);
        private static readonly Regex EndLine = new Regex(@"^\s*End\s+(Sub|Function|Property)\b", RegexOptions.IgnoreCase);
        private readonly List<string> lines = new List<string>();

        public int CountOfLines { get { return lines.Count; } }

        /// <summary>Appends the code at the end of the module.</summary>
        public void AddFromString(string String)
        {
            // Text always goes after the last line here, where the VBA editor puts it just above
            // the module's first procedure when there is one.
            string text = String.Replace("\r\n", "\n");
            lines.AddRange((text.EndsWith("\n") ? text.Substring(0, text.Length - 1) : text).Split('\n'));
        }

        public string get_Lines(int StartLine, int Count)
        {
            return string.Join("\r\n", lines.GetRange(StartLine - 1, Count).ToArray());
        }

        public void DeleteLines(int StartLine, int Count = 1)
        {
            lines.RemoveRange(StartLine - 1, Count);
        }

        public int get_ProcBodyLine(string ProcName, vbext_ProcKind ProcKind)
        {
            Procedure procedure = Find(ProcName, ProcKind);
            // A missing procedure gives -1 here, as from get_ProcStartLine, and 0 lines from
            // get_ProcCountLines, where the VBA editor raises an error instead.
            return procedure == null ? -1 : procedure.Body;
        }

        public int get_ProcStartLine(string ProcName, vbext_ProcKind ProcKind)
        {
            Procedure procedure = Find(ProcName, ProcKind);
            return procedure == null ? -1 : procedure.Start;
        }

        public int get_ProcCountLines(string ProcName, vbext_ProcKind ProcKind)
        {
            Procedure procedure = Find(ProcName, ProcKind);
            return procedure == null ? 0 : procedure.End - procedure.Start + 1;
        }

        /// <summary>The name of the procedure the line belongs to; empty in the declarations.</summary>
        public string get_ProcOfLine(int Line, out vbext_ProcKind ProcKind)
        {
            ProcKind = vbext_ProcKind.vbext_pk_Proc;
            foreach (Procedure procedure in Procedures())
            {
                if (Line >= procedure.Start && Line <= procedure.End)
                {
                    ProcKind = procedure.Kind;
                    return procedure.Name;
                }
            }
            return string.Empty;
        }

        private Procedure Find(string name, vbext_ProcKind kind)
        {
            foreach (Procedure procedure in Procedures())
                if (procedure.Kind == kind && procedure.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return procedure;
            return null;
        }

        private List<Procedure> Procedures()
        {
            List<Procedure> procedures = new List<Procedure>();
            int previousEnd = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                Match declaration = Declaration.Match(lines[i]);
                if (!declaration.Success)
                    continue;
                Procedure procedure = new Procedure { Name = declaration.Groups[3].Value, Body = i + 1 };
                string kind = declaration.Groups[2].Value.ToUpperInvariant();
                procedure.Kind = kind == "GET" ? vbext_ProcKind.vbext_pk_Get : kind == "LET" ? vbext_ProcKind.vbext_pk_Let
                    : kind == "SET" ? vbext_ProcKind.vbext_pk_Set : vbext_ProcKind.vbext_pk_Proc;
                procedure.Start = procedure.Body;
                while (procedure.Start - 1 > previousEnd && IsBlankOrComment(lines[procedure.Start - 2]))
                    procedure.Start--;
                int end = i;
                while (end < lines.Count - 1 && !EndLine.IsMatch(lines[end]))
                    end++;
                procedure.End = end + 1;
                procedures.Add(procedure);
                previousEnd = procedure.End;
                i = end;
            }
            if (procedures.Count > 0)
            {
                Procedure last = procedures[procedures.Count - 1];
                while (last.End < lines.Count && lines[last.End].Trim().Length == 0)
                    last.End++;
            }
            return procedures;
        }

        private static bool IsBlankOrComment(string line)
        {
            string text = line.Trim();
            return text.Length == 0 || text.StartsWith("'") || text.StartsWith("Rem ", StringComparison.OrdinalIgnoreCase);
        }

        private sealed class Procedure
        {
            public string Name;
            public vbext_ProcKind Kind;
            public int Start;
            public int Body;
            public int End;
        }
    }

    public class References : IEnumerable
    {
        private readonly List<Reference> references = new List<Reference>();

        public Reference AddFromFile(string FileName)
        {
            // Only the full path is kept. No type library is loaded or checked, so a missing or
            // invalid file is added without error, where the VBA editor fails.
            Reference reference = new Reference(System.IO.Path.GetFullPath(FileName));
            references.Add(reference);
            return reference;
        }

        public IEnumerator GetEnumerator() { return references.GetEnumerator(); }
    }

    public class Reference
    {
        internal Reference(string fullPath) { FullPath = fullPath; }

        public string FullPath { get; private set; }
    }
}
