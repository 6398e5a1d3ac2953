using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Query ROI rows; a reporting session takes rows not yet handed out and deletes them after.
    /// </summary>
    public class QueryRoiDataDao : AbstractNHibernateDao<QueryRoiData, int>
    {
        /// <summary>
        /// At most rowCount rows that carry no session id yet.
        /// </summary>
        public List<QueryRoiData> GetTopRows(int rowCount)
        {
            return GetTopRows(rowCount, Restrictions.Or(Restrictions.IsNull("SessionId"), Restrictions.Eq("SessionId", string.Empty)));
        }

        /// <summary>
        /// Deletes the rows handed out to the session; returns their count.
        /// </summary>
        public override int DeleteRows(string sessionId)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                return session.CreateQuery("DELETE FROM QueryRoiData WHERE SessionId = :sessionId")
                    .SetString("sessionId", sessionId).ExecuteUpdate();
            }
        }
    }
}
