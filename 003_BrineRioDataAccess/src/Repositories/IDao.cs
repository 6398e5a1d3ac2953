using System.Collections.Generic;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Basic data access of one entity type, implemented by AbstractNHibernateDao.
    /// </summary>
    public interface IDao<T, TIdT>
    {
        T GetById(TIdT id, bool shouldLock);
        List<T> GetAll();
        T Save(T entity);
        T SaveOrUpdate(T entity);
        void Delete(T entity);
    }
}
