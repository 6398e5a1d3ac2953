using System.Collections.Generic;

namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Represent Async service data in SQL
    /// </summary>
    class AsyncServiceDataDao
    {
        /// <summary>
        /// Save or update in db.
        /// </summary>
        /// <param name="data"></param>
        public void Save(AsyncServiceData data)
        {
            // A new session for each call, flushed at once because it is disposed when the block
            // ends.
            using (var session = NHibernateHelper.OpenSession())
            {
                session.SaveOrUpdate(data);
                session.Flush();
            }
        }

        /// <summary>
        /// Get data with given id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AsyncServiceData GetData(string id)
        {
            AsyncServiceData resData = null;
            using (var session = NHibernateHelper.OpenSession())
            {
                // Null when the id is not there, for example when it was deleted between GetAllIds
                // and this call.
                resData = session.Get<AsyncServiceData>(id);
            }
            return resData;
        }

        /// <summary>
        /// Get all ids from table.
        /// </summary>
        /// <returns></returns>
        public IList<string> GetAllIds()
        {
            IList<string> ids = null;
            using (var session = NHibernateHelper.OpenSession())
            {
                // Projects only the ids; the full rows are then loaded one at a time by the
                // caller.
                var iquery = (from m in session.QueryOver<AsyncServiceData>() select m.Id);
                ids = iquery.List<string>();
            }
            return ids;
        }

        /// <summary>
        /// Delete data with specific id.
        /// </summary>
        /// <param name="id"></param>
        public void Delete(string id)
        {
            using (var session = NHibernateHelper.OpenSession())
            {
                // A delete with no matching row does nothing and does not throw.
                var queryDelete = session.
                    CreateSQLQuery("DELETE FROM AsyncServiceData WHERE Id=:id");
                queryDelete.SetString("id", id);
                queryDelete.ExecuteUpdate();
            }
        }



    }
}
