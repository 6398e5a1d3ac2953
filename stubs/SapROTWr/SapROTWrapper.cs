// Stand-in for SAP's ROT wrapper (ProgID "SapROTWr.SapROTWrapper"), which reads the Windows Running
// Object Table where a running SAP GUI registers itself as "SAPGUI". Mono has neither COM nor a ROT:
// this process-wide table takes its place, and the SAP GUI stand-in (SAPFEWSELib.GuiApplication)
// registers itself in it when it starts. Callers find this class late-bound, by the type of the
// ProgID's name in the assembly SapROTWr.
using System;
using System.Collections.Generic;

namespace SapROTWr
{
    public class SapROTWrapper
    {
        private static readonly Dictionary<string, object> RunningObjects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The object registered under the name, or null when no such program runs.</summary>
        public object GetROTEntry(string name)
        {
            lock (RunningObjects)
            {
                object entry;
                return RunningObjects.TryGetValue(name, out entry) ? entry : null;
            }
        }

        /// <summary>Called by a starting program; a later registration under the same name replaces the earlier one.</summary>
        public static void Register(string name, object entry)
        {
            lock (RunningObjects)
            {
                RunningObjects[name] = entry;
            }
        }
    }
}
