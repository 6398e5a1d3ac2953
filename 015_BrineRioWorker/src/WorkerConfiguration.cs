using System.Configuration;

namespace BrineRio.Worker
{
    /// <summary>
    /// The "workerConfiguration" section of the worker's config file (BrineRio.Worker.exe.config).
    /// </summary>
    internal class WorkerConfiguration : ConfigurationSection
    {
        /// <summary>
        /// The section as read from the config file.
        /// </summary>
        internal static WorkerConfiguration Configuration
        {
            get { return (WorkerConfiguration)ConfigurationManager.GetSection("workerConfiguration"); }
        }

        /// <summary>
        /// The name the worker registers with and shows the queue broker; empty means the machine name.
        /// </summary>
        [ConfigurationProperty("name", DefaultValue = "")]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        /// <summary>
        /// Semicolon-separated names of the queues (Queues members) the worker serves.
        /// </summary>
        [ConfigurationProperty("capabilities", DefaultValue = "TXAUTOPOST;QSAUTOPOST;TXSERVICES;QSSERVICES;TXF4HELP;TXAUTOPOSTGUI;TXSERVICESGUI;PUBLISH")]
        public string Capabilities
        {
            get { return (string)this["capabilities"]; }
        }

        [ConfigurationProperty("integratedLogon")]
        public IntegratedLogonElement IntegratedLogon
        {
            get { return (IntegratedLogonElement)this["integratedLogon"]; }
        }
    }

    /// <summary>
    /// Integrated logon to SAP: the SNC library the engine's SSO configuration points at.
    /// </summary>
    internal class IntegratedLogonElement : ConfigurationElement
    {
        [ConfigurationProperty("sncLibPath", DefaultValue = "")]
        public string SncLibPath
        {
            get { return (string)this["sncLibPath"]; }
        }
    }
}
