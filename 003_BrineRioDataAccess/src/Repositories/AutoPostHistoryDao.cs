/*
 * Offers static save and lookup methods for auto-post history rows, so they can be called without
 * a DAO instance.
 */
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using NHibernate.Exceptions;

namespace BrineRio.DataAccess.Repositories
{
    public class AutoPostHistoryDao : AbstractNHibernateDao<AutoPostHistory, int>
    {        
        public static void Update(AutoPostHistory entity)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // Works like the inherited SaveOrUpdate but is static and returns nothing; Flush
                // sends the write before the session is disposed.
                session.SaveOrUpdate(entity);
                session.Flush();
            }
        }

        public static AutoPostHistory GetBySessionId(string sessionId, string status)
        {
            AutoPostHistory entity = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                // SessionId and Status must both match exactly. More than one such row makes
                // UniqueResult throw, and none returns null.
                entity =
                      session.CreateCriteria(typeof(AutoPostHistory))
                        .Add(Restrictions.Eq("SessionId", sessionId))
                        .Add(Restrictions.Eq("Status", status))
                        .UniqueResult<AutoPostHistory>();
            }

            return entity;
        }
    }
}
