/*
 * Maps the brineRioConfiguration section of web.config onto typed classes: the section holds one
 * attribute and five child elements. Each property reads its value from the base
 * ConfigurationElement indexer, using the attribute or element name given in its
 * ConfigurationProperty attribute. When an attribute is absent, the indexer yields the declared
 * DefaultValue. A value that cannot be converted to the property's type makes the configuration
 * system throw when the section loads, so a reader of these properties sees either the file's
 * value or the default.
 */
namespace BrineRio
{
    using System.ComponentModel;
    using System.Configuration;
    using BrineRio.ServerCache;

    /// <summary>
    /// The "brineRioConfiguration" section of the server's web.config, read by
    /// ServerInterface.RefreshConfiguration.
    /// </summary>
    internal class BrineRioConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Comma-separated Windows names (DOMAIN\user) that may call the restricted methods.
        /// </summary>
        [ConfigurationProperty("allowedIdentities", DefaultValue = "")]
        [TypeConverter(typeof(CommaDelimitedStringCollectionConverter))]
        public CommaDelimitedStringCollection AllowedIdentities
        {
            // The converter splits the attribute text at commas, so "DOM\a,DOM\b" gives two
            // entries and the empty default gives an empty collection.
            get { return (CommaDelimitedStringCollection)this["allowedIdentities"]; }
        }

        [ConfigurationProperty("enablePerfCounters")]
        public EnablePerfCountersElement EnablePerfCounters
        {
            // A child element left out of the file still comes back as an element object whose
            // properties hold their defaults, so callers need no null check before reading Value.
            get { return (EnablePerfCountersElement)this["enablePerfCounters"]; }
        }

        [ConfigurationProperty("integratedLogon")]
        public IntegratedLogonElement IntegratedLogon
        {
            get { return (IntegratedLogonElement)this["integratedLogon"]; }
        }

        [ConfigurationProperty("executionSettings")]
        public ExecutionSettingsElement ExecutionSettings
        {
            get { return (ExecutionSettingsElement)this["executionSettings"]; }
        }

        [ConfigurationProperty("serverQueueConfiguration")]
        public ServerQueueConfigurationElement ServerQueueConfiguration
        {
            get { return (ServerQueueConfigurationElement)this["serverQueueConfiguration"]; }
        }

        [ConfigurationProperty("serverCacheConfiguration")]
        public ServerCacheConfigurationElement ServerCacheConfiguration
        {
            get { return (ServerCacheConfigurationElement)this["serverCacheConfiguration"]; }
        }
    }

    /// <summary>
    /// Performance counters: "value" switches them on, "autopostTxrRun" also for auto-post runs.
    /// </summary>
    internal class EnablePerfCountersElement : ConfigurationElement
    {
        [ConfigurationProperty("value", DefaultValue = false)]
        public bool Value
        {
            get { return (bool)this["value"]; }
        }

        [ConfigurationProperty("autopostTxrRun", DefaultValue = false)]
        public bool AutopostTxrRun
        {
            get { return (bool)this["autopostTxrRun"]; }
        }
    }

    /// <summary>
    /// Integrated (Windows) logon to SAP, and whether it goes through X.509 single sign-on.
    /// </summary>
    internal class IntegratedLogonElement : ConfigurationElement
    {
        [ConfigurationProperty("value", DefaultValue = false)]
        public bool Value
        {
            get { return (bool)this["value"]; }
        }

        [ConfigurationProperty("x509SSO", DefaultValue = false)]
        public bool X509SSO
        {
            get { return (bool)this["x509SSO"]; }
        }
    }

    /// <summary>
    /// Time-outs are in minutes, DelayBeforeCallback in seconds.
    /// </summary>
    internal class ExecutionSettingsElement : ConfigurationElement
    {
        [ConfigurationProperty("transactionTimeOut", DefaultValue = 30)]
        public int TransactionTimeOut
        {
            // The cast works because the configuration system has already converted the attribute
            // to int; with no attribute the value is 30, read as thirty minutes.
            get { return (int)this["transactionTimeOut"]; }
        }

        [ConfigurationProperty("queryTimeOut", DefaultValue = 30)]
        public int QueryTimeOut
        {
            get { return (int)this["queryTimeOut"]; }
        }

        [ConfigurationProperty("delayBeforeCallback", DefaultValue = 0)]
        public int DelayBeforeCallback
        {
            // Zero, the default, means no wait before the callback; the unit here is seconds,
            // unlike the two time-outs.
            get { return (int)this["delayBeforeCallback"]; }
        }

        [ConfigurationProperty("delayForCpuPerformance", DefaultValue = 0)]
        public int DelayForCpuPerformance
        {
            get { return (int)this["delayForCpuPerformance"]; }
        }

        [ConfigurationProperty("transactionWFMTrace", DefaultValue = false)]
        public bool TransactionWFMTrace
        {
            get { return (bool)this["transactionWFMTrace"]; }
        }

        [ConfigurationProperty("queryWFMTrace", DefaultValue = false)]
        public bool QueryWFMTrace
        {
            get { return (bool)this["queryWFMTrace"]; }
        }

        [ConfigurationProperty("validateRequestSchema", DefaultValue = false)]
        public bool ValidateRequestSchema
        {
            get { return (bool)this["validateRequestSchema"]; }
        }
    }

    /// <summary>
    /// The queue broker: its hosts, the management (HTTP API) port and the time-out in seconds of
    /// a synchronous request to a worker.
    /// </summary>
    internal class ServerQueueConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("queueHosts")]
        [ConfigurationCollection(typeof(QueueHost))]
        public QueueHostCollection QueueHosts
        {
            // The ConfigurationCollection attribute makes the configuration system build QueueHost
            // entries from the add elements inside queueHosts.
            get { return (QueueHostCollection)this["queueHosts"]; }
        }

        [ConfigurationProperty("managementPort", DefaultValue = "15672")]
        public string ManagementPort
        {
            // Kept as a string with the default "15672", so callers get the text as written and no
            // range check is made here.
            get { return (string)this["managementPort"]; }
        }

        [ConfigurationProperty("syncRequestTimeout", DefaultValue = 60)]
        public int SyncRequestTimeout
        {
            // In seconds; 60 when the attribute is absent.
            get { return (int)this["syncRequestTimeout"]; }
        }
    }

    /// <summary>
    /// &lt;add host="..." /&gt; entries, one for each broker node.
    /// </summary>
    internal class QueueHostCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            // The configuration system calls this for each add element it reads.
            return new QueueHost();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The host string is the key, so two add entries naming the same host are rejected
            // when the section loads, and remove entries pick the entry to drop by host.
            return ((QueueHost)element).Host;
        }

        public string[] GetAllHosts()
        {
            // The array is sized from Count before the loop, so an empty collection gives an empty
            // array and the loop fills every slot exactly once.
            string[] hosts = new string[this.Count];
            int i = 0;
            foreach (QueueHost queueHost in this)
            {
                // Slots are filled in the collection's enumeration order, e.g. entries "q1" then
                // "q2" give { "q1", "q2" }.
                hosts[i++] = queueHost.Host;
            }

            return hosts;
        }
    }

    /// <summary>
    /// The response cache: off unless "enabled" is true; "type" picks the memory or the database
    /// cache, and the database cache reads its connection from the "databaseCache" element.
    /// </summary>
    internal class ServerCacheConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("enabled", DefaultValue = false)]
        public bool CacheEnabled
        {
            // The property name differs from the attribute name "enabled"; with the attribute
            // absent the cache stays off.
            get { return (bool)this["enabled"]; }
        }

        [ConfigurationProperty("type", DefaultValue = ServerCacheTypes.MEMORY)]
        public ServerCacheTypes ServerCacheType
        {
            // The attribute text is converted to the ServerCacheTypes enum by member name; with no
            // attribute the value is MEMORY.
            get { return (ServerCacheTypes)this["type"]; }
        }

        [ConfigurationProperty("memoryCache")]
        public MemoryCacheElement MemoryCache
        {
            get { return (MemoryCacheElement)this["memoryCache"]; }
        }

        [ConfigurationProperty("databaseCache")]
        public DatabaseCacheElement DatabaseCache
        {
            // Read for the database cache's connection; with the memory type it still returns an
            // element holding its defaults.
            get { return (DatabaseCacheElement)this["databaseCache"]; }
        }
    }
}
