/*
 * Adds a lookup of asynchronous request history by session id to the generic NHibernate data
 * access for that type.
 */
using log4net;
using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;


namespace BrineRio.DataAccess.Repositories
{
    public class AsyncRequestHistoryDao : AbstractNHibernateDao<AsyncRequestHistory, int>
    {
        public AsyncRequestHistory GetBySessionId(string sessionId)
        {
            AsyncRequestHistory entity = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                // UniqueResult gives null when no row matches and throws NonUniqueResultException
                // when several rows share the session id.
                entity =
                      session.CreateCriteria(typeof(AsyncRequestHistory))
                        .Add(Restrictions.Eq("SessionId", sessionId))
                        .UniqueResult<AsyncRequestHistory>();
            }

            return entity;
        }
    }
}
