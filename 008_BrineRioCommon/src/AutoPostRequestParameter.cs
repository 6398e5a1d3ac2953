/*
 * Wraps one auto-post request: RunParameter is typed as object, so readers must cast it, and the
 * shared AutoPostInfo sits beside it.
 */
using System;

namespace BrineRio.Common
{
    [Serializable]
    public class AutoPostRequestParameter
    {
        /// <summary>
        /// TxWsExecutionParameters or QWsExecutionParameters
        /// </summary>
        public object RunParameter { get; set; }

        public AutoPostInfo AutoPostInfo { get; set; }
    }
}
