/*
 * Defines configuration elements for System.Configuration: a queue host element with a string
 * "host" attribute, an empty memory cache element, and a database cache element with a connection
 * string and a database type. Each property reads and writes through the element's indexer, keyed
 * by the attribute name, and casts the stored object back to the property's type.
 */
namespace BrineRio
{
    using System.Configuration;

    internal class QueueHost : ConfigurationElement
    {
        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>The host.</value>
        [ConfigurationProperty("host")]
        public string Host
        {
            get
            {
                // The key must match the name in the ConfigurationProperty attribute above.
                return (string)this["host"];
            }

            set
            {
                this["host"] = value;
            }
        }
    }
}
namespace BrineRio
{
    using System.Configuration;

    /// <summary>
    /// Defines and Manages a Memory Cache Configuration
    /// </summary>
    internal class MemoryCacheElement : ConfigurationElement
    {
    }
}
namespace BrineRio
{
    using System.Configuration;

    internal class DatabaseCacheElement : ConfigurationElement
    {
        [ConfigurationProperty("connectionString")]
        public string ConnectionString
        {
            get
            {
                return (string)this["connectionString"];
            }

            set
            {
                this["connectionString"] = value;
            }
        }

        [ConfigurationProperty("type")]
        public DatabaseTypes DatabaseType
        {
            get
            {
                // The indexer returns an object, so it is cast to the enum.
                return (DatabaseTypes)this["type"];
            }

            set
            {
                this["type"] = value;
            }
        }
    }

    /// <summary>
    /// Values that the "type" attribute of a database cache element can take.
    /// </summary>
    internal enum DatabaseTypes
    {
        SQLITE,
        MSSQL2005,
        MSSQL2008
    }
}
