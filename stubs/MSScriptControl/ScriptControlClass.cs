// Stand-in for the Microsoft Script Control (MSScriptControl.ScriptControlClass), which runs VBScript
// through Windows' script engine. Mono has neither, so this plain interpreter runs the part of
// VBScript that the project hands it: Function and Sub definitions, Dim, Set and plain assignments,
// calls with or without parentheses, string and number literals, "&", "+", "-", the vbCrLf/vbCr/vbLf/
// vbTab constants and CreateObject. Objects added with AddObject are reached by name and their
// members are found whatever their case, as through COM. Errors come out as COMExceptions with
// VBScript's codes (0x800A0000 + number); an error number a host object raises is passed on so.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace MSScriptControl
{
    public class ScriptControlClass
    {
        private readonly Dictionary<string, object> namedObjects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
        private readonly Frame globals = new Frame(null);

        public ScriptControlClass()
        {
            this.Language = "VBScript";
        }

        /// <summary>
        /// Language is never read, so setting it to JScript still runs the code through this
        /// VBScript reader, where the real control switches engines.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Setting this has no effect in this stub; the real control then allows scripts only
        /// objects marked safe for scripting.
        /// </summary>
        public bool UseSafeSubset { get; set; }

        /// <summary>Makes the object reachable from scripts under the name.</summary>
        public void AddObject(string Name, object Object, bool AddMembers = false)
        {
            // AddMembers is ignored. With it true, the real control also lets scripts use the
            // object's members without its name, which this stub never does.
            this.namedObjects[Name] = Object;
        }

        /// <summary>Adds the procedures the code defines and runs its other statements.</summary>
        public void AddCode(string Code)
        {
            List<string> lstLines = SplitLines(Code);
            for (int i = 0; i < lstLines.Count; i++)
            {
                Parser objParser = new Parser(lstLines[i]);
                objParser.Keyword("Public");
                objParser.Keyword("Private");
                bool blnFunction = objParser.Keyword("Function");
                if (blnFunction || objParser.Keyword("Sub"))
                {
                    Procedure objProcedure = new Procedure { Name = objParser.Identifier(), IsFunction = blnFunction };
                    if (objParser.Symbol("(") && !objParser.Symbol(")"))
                    {
                        do
                        {
                            if (!objParser.Keyword("ByVal"))
                            {
                                // ByVal and ByRef are read and dropped. Every parameter is a local
                                // copy, so assigning to it never reaches the caller's variable,
                                // unlike VBScript, where ByRef, the default, writes back.
                                objParser.Keyword("ByRef");
                            }
                            objProcedure.Parameters.Add(objParser.Identifier());
                        }
                        while (objParser.Symbol(","));
                        objParser.Expect(")");
                    }
                    objParser.ExpectEnd();
                    for (i++; i < lstLines.Count; i++)
                    {
                        Parser objEnd = new Parser(lstLines[i]);
                        if (objEnd.Keyword("End") && objEnd.Keyword(blnFunction ? "Function" : "Sub"))
                        {
                            break;
                        }
                        objProcedure.Body.Add(lstLines[i]);
                    }
                    if (i == lstLines.Count)
                    {
                        throw ScriptError(1010, "Expected 'End'");
                    }
                    this.procedures[objProcedure.Name] = objProcedure;
                }
                else
                {
                    this.Execute(lstLines[i], this.globals);
                }
            }
        }

        public void ExecuteStatement(string Statement)
        {
            foreach (string strLine in SplitLines(Statement))
            {
                this.Execute(strLine, this.globals);
            }
        }

        /// <summary>Calls a procedure of the added code with the parameters and returns a function's result.</summary>
        public object Run(string ProcedureName, ref object[] Parameters)
        {
            Procedure objProcedure;
            if (!this.procedures.TryGetValue(ProcedureName, out objProcedure))
            {
                throw ScriptError(35, "Sub or Function not defined: '" + ProcedureName + "'");
            }
            return this.CallProcedure(objProcedure, Parameters ?? new object[0]);
        }

        /// <summary>Discards all added code, variables and objects.</summary>
        public void Reset()
        {
            this.namedObjects.Clear();
            this.procedures.Clear();
            this.globals.Variables.Clear();
        }

        private static List<string> SplitLines(string pstrCode)
        {
            List<string> lstLines = new List<string>();
            StringBuilder sbLine = new StringBuilder();
            foreach (string strLine in (pstrCode ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                string strTrimmed = strLine.TrimEnd();
                // A line ending in " _" goes on in the next one.
                if (strTrimmed.EndsWith(" _"))
                {
                    sbLine.Append(strTrimmed, 0, strTrimmed.Length - 1);
                    continue;
                }
                lstLines.Add(sbLine.Append(strTrimmed).ToString());
                sbLine.Length = 0;
            }
            return lstLines;
        }

        /// <summary>
        /// Only Dim, Set, Call, assignments and calls are known. If, For, Do, Select, With, Exit
        /// and On Error lines are read as calls and end in a script error, where VBScript runs
        /// them.
        /// </summary>
        private void Execute(string pstrLine, Frame pobjFrame)
        {
            Parser objParser = new Parser(pstrLine);
            // Option lines are skipped, so Option Explicit has no effect and an undeclared name
            // reads as empty, where VBScript raises error 500.
            if (objParser.AtEnd || objParser.Keyword("Rem") || objParser.Keyword("Option"))
            {
                return;
            }
            if (objParser.Keyword("Dim"))
            {
                do
                {
                    pobjFrame.Variables[objParser.Identifier()] = null;
                }
                while (objParser.Symbol(","));
                objParser.ExpectEnd();
                return;
            }
            bool blnSet = objParser.Keyword("Set");
            bool blnCall = !blnSet && objParser.Keyword("Call");
            Node objTarget = objParser.Postfix();
            if (!blnCall && objParser.Symbol("="))
            {
                object objValue = this.Evaluate(objParser.Expression(), pobjFrame);
                objParser.ExpectEnd();
                this.Assign(objTarget, objValue, pobjFrame);
                return;
            }
            if (blnSet)
            {
                throw ScriptError(1011, "Expected '='");
            }
            // A call statement takes its arguments without parentheses: obj.method "a", 1
            List<Node> lstArguments = objParser.AtEnd ? null : objParser.Arguments();
            objParser.ExpectEnd();
            if (lstArguments != null && objTarget.Arguments != null)
            {
                throw ScriptError(1002, "Syntax error");
            }
            this.Call(objTarget, lstArguments ?? objTarget.Arguments ?? new List<Node>(), pobjFrame);
        }

        private void Call(Node pobjTarget, List<Node> plstArguments, Frame pobjFrame)
        {
            object[] arrValues = this.EvaluateAll(plstArguments, pobjFrame);
            if (pobjTarget.Kind == NodeKind.Member)
            {
                Host.Get(this.EvaluateObject(pobjTarget.Target, pobjFrame), pobjTarget.Name, arrValues);
            }
            else if (pobjTarget.Kind == NodeKind.Name)
            {
                this.CallNamed(pobjTarget.Name, arrValues);
            }
            else
            {
                throw ScriptError(1002, "Syntax error");
            }
        }

        private void Assign(Node pobjTarget, object pobjValue, Frame pobjFrame)
        {
            if (pobjTarget.Kind == NodeKind.Member)
            {
                Host.Set(this.EvaluateObject(pobjTarget.Target, pobjFrame), pobjTarget.Name, this.EvaluateAll(pobjTarget.Arguments, pobjFrame), pobjValue);
            }
            else if (pobjTarget.Kind == NodeKind.Name && pobjTarget.Arguments == null)
            {
                // Inside a function, assigning to its name sets its result.
                if (pobjFrame.Function != null && pobjFrame.Function.Equals(pobjTarget.Name, StringComparison.OrdinalIgnoreCase))
                {
                    pobjFrame.Result = pobjValue;
                }
                else if (pobjFrame.Variables.ContainsKey(pobjTarget.Name) || !this.globals.Variables.ContainsKey(pobjTarget.Name))
                {
                    pobjFrame.Variables[pobjTarget.Name] = pobjValue;
                }
                else
                {
                    this.globals.Variables[pobjTarget.Name] = pobjValue;
                }
            }
            else
            {
                throw ScriptError(1002, "Syntax error");
            }
        }

        private object Evaluate(Node pobjNode, Frame pobjFrame)
        {
            switch (pobjNode.Kind)
            {
                case NodeKind.Literal:
                    return pobjNode.Value;
                case NodeKind.Member:
                    return Host.Get(this.EvaluateObject(pobjNode.Target, pobjFrame), pobjNode.Name, this.EvaluateAll(pobjNode.Arguments, pobjFrame));
                case NodeKind.Negate:
                    return -ToNumber(this.Evaluate(pobjNode.Target, pobjFrame));
                case NodeKind.Binary:
                    object objLeft = this.Evaluate(pobjNode.Target, pobjFrame);
                    object objRight = this.Evaluate(pobjNode.Right, pobjFrame);
                    if (pobjNode.Name == "&" || (pobjNode.Name == "+" && objLeft is string && objRight is string))
                    {
                        return ToText(objLeft) + ToText(objRight);
                    }
                    // Sums and differences are always doubles here, so 1 + 2 gives 3.0, where
                    // VBScript keeps a whole-number subtype such as Integer.
                    return pobjNode.Name == "+" ? ToNumber(objLeft) + ToNumber(objRight) : ToNumber(objLeft) - ToNumber(objRight);
            }
            object objValue;
            if (pobjNode.Arguments == null)
            {
                if (pobjFrame.Variables.TryGetValue(pobjNode.Name, out objValue) || this.globals.Variables.TryGetValue(pobjNode.Name, out objValue)
                    || this.namedObjects.TryGetValue(pobjNode.Name, out objValue))
                {
                    return objValue;
                }
                // Only these constants are known. Other VBScript constants such as vbNewLine, and
                // built-in functions such as Len or Mid, read as empty without parentheses and
                // fail with error 13 with them.
                switch (pobjNode.Name.ToLowerInvariant())
                {
                    case "vbcrlf":
                        return "\r\n";
                    case "vbcr":
                        return "\r";
                    case "vblf":
                        return "\n";
                    case "vbtab":
                        return "\t";
                    case "true":
                        return true;
                    case "false":
                        return false;
                    case "nothing":
                    case "empty":
                        return null;
                }
                // A function is called without parentheses too; an unknown name is an empty variable.
                return this.procedures.ContainsKey(pobjNode.Name) || pobjNode.Name.Equals("CreateObject", StringComparison.OrdinalIgnoreCase)
                    ? this.CallNamed(pobjNode.Name, new object[0]) : null;
            }
            return this.CallNamed(pobjNode.Name, this.EvaluateAll(pobjNode.Arguments, pobjFrame));
        }

        private object EvaluateObject(Node pobjNode, Frame pobjFrame)
        {
            object objValue = this.Evaluate(pobjNode, pobjFrame);
            if (objValue == null || objValue is string || objValue.GetType().IsPrimitive)
            {
                throw ScriptError(424, "Object required");
            }
            return objValue;
        }

        private object[] EvaluateAll(List<Node> plstNodes, Frame pobjFrame)
        {
            List<object> lstValues = new List<object>();
            foreach (Node objNode in plstNodes ?? new List<Node>())
            {
                lstValues.Add(this.Evaluate(objNode, pobjFrame));
            }
            return lstValues.ToArray();
        }

        private object CallNamed(string pstrName, object[] parrArguments)
        {
            Procedure objProcedure;
            if (this.procedures.TryGetValue(pstrName, out objProcedure))
            {
                return this.CallProcedure(objProcedure, parrArguments);
            }
            if (pstrName.Equals("CreateObject", StringComparison.OrdinalIgnoreCase) && parrArguments.Length == 1)
            {
                return CreateObject(ToText(parrArguments[0]));
            }
            throw ScriptError(13, "Type mismatch: '" + pstrName + "'");
        }

        private object CallProcedure(Procedure pobjProcedure, object[] parrArguments)
        {
            if (parrArguments.Length != pobjProcedure.Parameters.Count)
            {
                throw ScriptError(450, "Wrong number of arguments or invalid property assignment: '" + pobjProcedure.Name + "'");
            }
            Frame objFrame = new Frame(pobjProcedure.IsFunction ? pobjProcedure.Name : null);
            for (int i = 0; i < parrArguments.Length; i++)
            {
                objFrame.Variables[pobjProcedure.Parameters[i]] = parrArguments[i];
            }
            foreach (string strLine in pobjProcedure.Body)
            {
                this.Execute(strLine, objFrame);
            }
            return objFrame.Result;
        }

        /// <summary>A COM class by ProgID, where the platform has a COM registry.</summary>
        private static object CreateObject(string pstrProgId)
        {
            Type objType = null;
            try
            {
                objType = Type.GetTypeFromProgID(pstrProgId);
            }
            catch (NotImplementedException)
            {
                // Mono has no COM registry.
            }
            if (objType == null)
            {
                throw ScriptError(429, "ActiveX component can't create object: '" + pstrProgId + "'");
            }
            return Activator.CreateInstance(objType);
        }

        internal static string ToText(object pobjValue)
        {
            return pobjValue == null ? string.Empty : Convert.ToString(pobjValue, CultureInfo.InvariantCulture);
        }

        private static double ToNumber(object pobjValue)
        {
            try
            {
                return pobjValue == null ? 0 : Convert.ToDouble(pobjValue, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                throw ScriptError(13, "Type mismatch");
            }
        }

        internal static COMException ScriptError(int pintNumber, string pstrDescription)
        {
            return new COMException(pstrDescription, unchecked((int)0x800A0000) | pintNumber);
        }

        private class Procedure
        {
            public string Name;
            public bool IsFunction;
            public readonly List<string> Parameters = new List<string>();
            public readonly List<string> Body = new List<string>();
        }

        private class Frame
        {
            public readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            public readonly string Function;
            public object Result;

            public Frame(string pstrFunction)
            {
                this.Function = pstrFunction;
            }
        }
    }
}
