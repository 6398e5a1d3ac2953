using NHibernate;
using NHibernate.Cfg;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Holds the session factory of the server database that every DAO opens its sessions from.
    /// </summary>
    public class NHibernateFactory
    {
        private static ISessionFactory sessionFactory;

        /// <summary>
        /// Builds the session factory from the hibernate-configuration section of the host's
        /// config file (or hibernate.cfg.xml beside it) and the mappings embedded in this assembly.
        /// </summary>
        public static void Initialize()
        {
            Configuration cfg = new Configuration().Configure().AddAssembly(typeof(NHibernateFactory).Assembly);
            sessionFactory = cfg.BuildSessionFactory();
        }

        /// <summary>
        /// Open db session; Initialize must have run first.
        /// </summary>
        public static ISession OpenSession()
        {
            return sessionFactory.OpenSession();
        }
    }
}
