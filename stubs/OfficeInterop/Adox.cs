// Stand-in for ADOX (Microsoft ADO Ext. for DDL and Security). The Jet/ACE database engine is a
// Windows host component that is not rebuilt: Create makes the database file named by the
// connection string's Data Source, empty, for the provider to open where one is installed.
using System;
using System.Data.Common;
using System.IO;

namespace ADOX
{
    public interface Catalog
    {
        object Create(string ConnectString);
    }

    public class CatalogClass : Catalog
    {
        /// <summary>Makes the database file; fails like ADOX when it is already there. No connection is opened, so none is returned.</summary>
        public object Create(string ConnectString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnectString };
            object source;
            if (!builder.TryGetValue("Data Source", out source) || string.IsNullOrEmpty(Convert.ToString(source)))
                throw new ArgumentException("The connection string names no Data Source.", "ConnectString");
            string path = Convert.ToString(source);
            if (File.Exists(path))
                throw new IOException("Database already exists: " + path);
            File.WriteAllBytes(path, new byte[0]);
            return null;
        }
    }
}
