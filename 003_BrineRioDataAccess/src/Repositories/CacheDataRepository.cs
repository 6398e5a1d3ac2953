/*
 * Persists a key/value cache with expiry times, using its own session factory rather than the
 * NHibernateFactory the other repositories use. InitializeSessionFactory must run before any
 * instance method, because every instance opens sessions from the one static factory it builds.
 * Until then, those calls throw NullReferenceException.
 */
using System;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Cfg.Loquacious;
using NHibernate.Criterion;
using BrineRio.DataAccess.CacheInterface;

namespace BrineRio.DataAccess.Repositories
{
    public class CacheDataRepository
    {
        static ISessionFactory sessionFactory = null;
        /// <summary>
        /// Configures the database connection for the cache table and builds the session factory.
        /// </summary>
        public static void InitializeSessionFactory(string dbType, string connectionString)
        {
            Configuration cfg = new Configuration()
                                    .DataBaseIntegration(db =>
            {
                db.ConnectionString = connectionString;
                // Only SQLITE, MSSQL2005 and MSSQL2008 set a dialect and driver. Any other dbType,
                // including a different letter case, leaves both unset.
                switch (dbType)
                {
                    case "SQLITE":
                        db.Dialect<NHibernate.Dialect.SQLiteDialect>();
                        db.Driver<MonoSqliteDriver>();
                        break;
                    case "MSSQL2005":
                        db.Dialect<NHibernate.Dialect.MsSql2005Dialect>();
                        db.Driver<NHibernate.Driver.SqlClientDriver>();
                        break;
                    case "MSSQL2008":
                        db.Dialect<NHibernate.Dialect.MsSql2008Dialect>();
                        db.Driver<NHibernate.Driver.SqlClientDriver>();
                        break;
                }
            }).AddResource("BrineRio.DataAccess.Mappings.ServerDbCache.hbm.xml", System.Reflection.Assembly.GetExecutingAssembly());

            // Validation compares the mapping with the live schema and throws on a mismatch before
            // the factory is built, so a failed call leaves the earlier factory in place.
            NHibernate.Tool.hbm2ddl.SchemaValidator sv = new NHibernate.Tool.hbm2ddl.SchemaValidator(cfg);
            sv.Validate();

            sessionFactory = cfg.BuildSessionFactory();
        }

        public void Add(string key, string value, DateTime timeout)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                ServerDbCache entity = new ServerDbCache();
                entity.CacheKey = key;
                entity.CacheData = value;
                entity.CacheTimeout = timeout;
                
                // A new object is built for each call and saved under the given key; Flush pushes
                // the write before the session is disposed.
                session.SaveOrUpdate(entity);
                session.Flush();
            }
        }

        public ServerDbCache GetData(string key)
        {
            ServerDbCache entity = null;
            using (ISession session = sessionFactory.OpenSession())
            {
                ICriteria criteria = session.CreateCriteria<ServerDbCache>().Add(Restrictions.Eq("CacheKey", key));
                // Returns null when the key is absent. CacheTimeout is not compared here, so an
                // expired entry is still returned.
                entity = criteria.UniqueResult<ServerDbCache>();
            }
            return entity;
        }

        public bool DeleteData(string serviceName)
        {
            bool status = false;
            using (ISession session = sessionFactory.OpenSession())
            {
                String deleteQuery = "DELETE FROM ServerDbCache WHERE CacheKey LIKE :keyPattern";
                // Deletes every entry whose key starts with the lower-cased name followed by a
                // bar. For Orders, the pattern is orders|%, which matches orders|42 but not
                // ordersx|1. A null name throws, and % or _ in the name act as wildcards.
                session.CreateQuery(deleteQuery).SetString("keyPattern", serviceName.ToLowerInvariant() + "|%").ExecuteUpdate();
            }
            // Returns false on every path, even after rows are deleted.
            return status;
        }

        public bool DeleteData(ServerDbCache entity)
        {
            bool status = false;
            using (ISession session = sessionFactory.OpenSession())
            {
                session.Delete(entity);
                session.Flush();
                // Becomes true only once the delete and the flush finish without throwing.
                status = true;
            }
            return status;
        }
    }
}
