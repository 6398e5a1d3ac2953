using NHibernate.Driver;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// NHibernate driver for Mono's own SQLite provider (Mono.Data.Sqlite in the GAC, over the
    /// system's libsqlite3), which loads on every architecture Mono runs on.
    /// </summary>
    public class MonoSqliteDriver : ReflectionBasedDriver
    {
        public MonoSqliteDriver()
            : base("Mono.Data.Sqlite",
                   "Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756",
                   "Mono.Data.Sqlite.SqliteConnection",
                   "Mono.Data.Sqlite.SqliteCommand")
        {
        }

        public override bool UseNamedPrefixInSql => true;

        public override bool UseNamedPrefixInParameter => true;

        public override string NamedPrefix => "@";

        public override bool SupportsMultipleOpenReaders => false;
    }
}
