using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Key/value settings of the server.
    /// </summary>
    public class ManagerInfoDao : AbstractNHibernateDao<ManagerInfo, int>
    {
        /// <summary>
        /// The value stored under the key, or null when the key is missing.
        /// </summary>
        public string GetByKeyName(string keyName)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                ManagerInfo entity = session.CreateCriteria(typeof(ManagerInfo))
                    .Add(Restrictions.Eq("InfoKey", keyName))
                    .UniqueResult<ManagerInfo>();
                return entity == null ? null : entity.Value;
            }
        }
    }
}
