/*
 * Adds auto-post lookups by session id, product type and callback URL to the generic data access.
 * It also has helpers that create, probe and drop a one-column table named LockTable using raw
 * SQL. Each method opens its own session and disposes it before returning, so returned entities
 * are detached. The lock helpers turn a GenericADOException into a false result or a log entry,
 * while other exceptions propagate.
 */
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using NHibernate.Exceptions;

namespace BrineRio.DataAccess.Repositories
{
    public class AutoPostDataDao : AbstractNHibernateDao<AutoPostData, int>
    {        
        public AutoPostData GetBySessionId(string sessionId)
        {
            AutoPostData entity = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                // UniqueResult returns null if no row has this session id and throws if two or
                // more do.
                entity =
                      session.CreateCriteria(typeof(AutoPostData))
                        .Add(Restrictions.Eq("SessionId", sessionId))
                        .UniqueResult<AutoPostData>();
            }

            return entity;
        }

        public AutoPostData GetByProductId(int productId)
        {
            AutoPostData entity = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                // SetMaxResults(1) caps the query at one row, so several rows with this product
                // type never make UniqueResult throw. With no ordering, which row comes back is
                // left to the database.
                entity =
                      session.CreateCriteria(typeof(AutoPostData))
                        .Add(Restrictions.Eq("ProductType", productId))
                        .SetMaxResults(1)
                        .UniqueResult<AutoPostData>();
            }

            return entity;
        }        

        public AutoPostData GetByCallbackUrl(string callbackService)
        {
            AutoPostData entity = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                // callbackService is used as a LIKE pattern, so any % or _ in it acts as a
                // wildcard. Rows whose StatusCode is like Pending are skipped. A null StatusCode
                // also fails the NOT LIKE test under SQL's three-valued logic, so those rows are
                // skipped too.
                entity = session.CreateCriteria(typeof(AutoPostData)).Add(Restrictions.And(
                            Restrictions.Like("CallBackServiceUrl", callbackService),
                            Restrictions.Not(Restrictions.Like("StatusCode", "Pending"))))
                        .SetMaxResults(1)
                        .UniqueResult<AutoPostData>();
            }

            return entity;
        }

        private static readonly ILog mobjLog = LogManager.GetLogger("ServerDevTrace");

        public bool CreateLockTable()
        {
            bool status = false;
            try
            {
                using (ISession session = NHibernateFactory.OpenSession())
                {
                    // If the table already exists, the statement fails and false is returned, so a
                    // true result means this call created the table.
                    session.CreateSQLQuery("CREATE TABLE LockTable (Id INTEGER)").ExecuteUpdate();
                    status = true;
                }
            }
            catch (GenericADOException ex)
            {
                mobjLog.Error("Error while creating lock table.", ex.InnerException);
            }
            return status;
        }

        public void DeleteLockTable(bool logWarning)
        {
            try
            {
                using (ISession session = NHibernateFactory.OpenSession())
                {
                    session.CreateSQLQuery("DROP TABLE LockTable").ExecuteUpdate();                    
                }
            }
            catch (GenericADOException ex)
            {
                // Passing false means a failed drop, such as when no table exists, leaves no log
                // entry.
                if (logWarning)
                {
                    mobjLog.Warn("Error while deleting lock table.", ex.InnerException);
                }
            }
        }

        public bool IsLockTableExists()
        {
            bool status = false;
            try
            {
                using (ISession session = NHibernateFactory.OpenSession())
                {
                    // Whether the statement runs, not how many rows it touches, decides the
                    // result; an empty table still yields true.
                    session.CreateSQLQuery("SELECT * FROM LockTable").ExecuteUpdate();
                    status = true;
                }
            }
            catch (GenericADOException)
            {
            }
            return status;
        }
    }
}
