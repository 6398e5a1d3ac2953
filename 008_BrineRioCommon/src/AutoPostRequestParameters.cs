/*
 * AutoPostInfo carries Windows and SAP credentials plus flags for performance counters, X.509
 * single sign-on and trace creation. TransactionAutoPostInfo adds a host address, a
 * script-validation flag and a CPU delay, while QueryAutoPostInfo adds no members and only marks a
 * query request.
 */
using System;

namespace BrineRio.Common
{
    [Serializable]
    public class AutoPostInfo
    {
        public WindowsCreds WindowsCreds { get; set; }

        public SAPParameters SAPParameters { get; set; }

        public bool EnablePerfCounters { get; set; }

        public bool IsX509SSOLogon { get; set; }

        public bool CreateWFMTrace { get; set; }
    }

    [Serializable]
    public class TransactionAutoPostInfo : AutoPostInfo
    {
        public string UserHostAddress { get; set; }

        public bool ValidateScripts { get; set; }

        public int DelayForCpuPerformance { get; set; }
    }

    [Serializable]
    public class QueryAutoPostInfo : AutoPostInfo
    {
    }
}
