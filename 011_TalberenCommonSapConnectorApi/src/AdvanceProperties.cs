namespace Talberen.Common.SapConnectorApi
{
    using System;

    /// <summary>
    /// AdvanceProperties
    /// </summary>
    [Serializable]
    public class AdvanceProperties
    {
        /// <summary>
        /// Gets or sets a value indicating whether to TraceOn
        /// </summary>
        public bool TraceOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to ABAPDebugOn
        /// </summary>
        public bool ABAPDebugOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to LaunchGui
        /// </summary>
        public LaunchGui LaunchGui { get; set; }
    }
}
