using System;
using NHibernate.Cfg;
using NHibernate.Cfg.Loquacious;
using ISession = NHibernate.ISession;
using ISessionFactory = NHibernate.ISessionFactory;

namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Class to provide db sesssions.
    /// </summary>
    class NHibernateHelper
    {
        #region Private Members

        private static ISessionFactory sessionFactory;

        #endregion


        /// <summary>
        /// Create session factory.
        /// </summary>
        public static void Initialize()
        {
            // The database file sits in App_Data next to the executing assembly, not in the
            // working directory, which differs when running as a Windows service.
            string connString = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "App_Data", "TalberenWorkerDB.db");
            // New=True lets SQLite create the file when it is missing; Version=3 selects the
            // SQLite 3 format.
            connString = string.Format("Data Source={0};Version=3;New=True;", connString);

            Action<IDbIntegrationConfigurationProperties> cfg = db =>
            {
                db.ConnectionString = connString;
                db.Dialect<NHibernate.Dialect.SQLiteDialect>();
                db.Driver<BrineRio.DataAccess.Repositories.MonoSqliteDriver>();
            };

            // Mappings are read from the embedded resources of the BrineRio.Worker assembly, so
            // renaming the assembly breaks every entity mapping.
            var hibernateConfig =
                  new NHibernate.Cfg.Configuration()
                  .DataBaseIntegration(cfg)
                  .AddAssembly("BrineRio.Worker");
            // Never true in practice, because the fluent calls return the configuration object;
            // failures surface as exceptions from those calls instead.
            if (hibernateConfig != null)
            {
                sessionFactory = hibernateConfig.BuildSessionFactory();
            }
            else
            {
                throw new Exception("NHibernate configuration could not be initialized.");
            }
        }

        /// <summary>
        /// Open db session.
        /// </summary>
        /// <returns></returns>
        public static ISession OpenSession()
        {
            // Initialize must run first; before it does, sessionFactory is null and this throws.
            return sessionFactory.OpenSession();
        }
    }
}
