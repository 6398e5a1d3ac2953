using System.Collections.Generic;

namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Represent autopost data in SQL
    /// </summary>
    class AutopostDataDao
    {
        /// <summary>
        /// Save or update data in db.
        /// </summary>
        /// <param name="data"></param>
        public void Save(AutopostData data)
        {
            // Each call opens and closes its own session, so nothing is cached between calls and
            // every call makes a new database round trip.
            using (var session = NHibernateHelper.OpenSession())
            {
                session.SaveOrUpdate(data);
                // Flush right away so the row is written before the session is disposed; there is
                // no transaction around it.
                session.Flush();
            }
        }

        /// <summary>
        /// Get data of given id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AutopostData GetData(string id)
        {
            AutopostData resData = null;
            using (var session = NHibernateHelper.OpenSession())
            {
                // Returns null when no row has this id; the callers that resend responses do not
                // check for null.
                resData = session.Get<AutopostData>(id);
            }
            return resData;
        }

        /// <summary>
        /// Get all AP response ids
        /// </summary>
        /// <returns></returns>
        public IList<string> GetAllIds()
        {
            IList<string> ids = null;
            using (var session = NHibernateHelper.OpenSession())
            {
                // Only the Id column is fetched, so the whole table is not loaded just to list the
                // pending responses.
                var iquery = (from m in session.QueryOver<AutopostData>() select m.Id);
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
                // Raw SQL delete, so a missing id just affects zero rows and does not throw; the
                // table name must match the mapping.
                var queryDelete = session.CreateSQLQuery("DELETE FROM AutopostData WHERE Id=:id");
                queryDelete.SetString("id", id);
                queryDelete.ExecuteUpdate();
            }
        }



    }
}
