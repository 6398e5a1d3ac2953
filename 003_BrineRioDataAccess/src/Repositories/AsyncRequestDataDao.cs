/*
 * Adds a lookup of asynchronous request data by session id to the generic NHibernate data access
 * for that type.
 */
using log4net;
using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;


namespace BrineRio.DataAccess.Repositories
{
    public class AsyncRequestDataDao : AbstractNHibernateDao<AsyncRequestData, int>
    {
        public AsyncRequestData GetBySessionId(string sessionId)
        {
            AsyncRequestData entity = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                // UniqueResult gives null when no row has this session id and throws
                // NonUniqueResultException when more than one does.
                entity =
                      session.CreateCriteria(typeof(AsyncRequestData))
                        .Add(Restrictions.Eq("SessionId", sessionId))
                        .UniqueResult<AsyncRequestData>();
            }

            return entity;
        }
    }
}
