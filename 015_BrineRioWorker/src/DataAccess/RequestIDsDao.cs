using System.Collections.Generic;

namespace BrineRio.Worker.DataAccess
{
    /// <summary>
    /// Provides operation on RequestIDs table
    /// </summary>
    class RequestIDsDao
    {
        /// <summary>
        /// Save or update in table.
        /// </summary>
        /// <param name="guids"></param>
        public void Save(RequestIDs guids)
        {
            // Saving an id that already exists updates the row instead of adding a duplicate.
            using (var session = NHibernateHelper.OpenSession())
            {
                session.SaveOrUpdate(guids);
                session.Flush();
            }
        }

        /// <summary>
        /// Get data with given id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RequestIDs GetData(string id)
        {
            RequestIDs resData = null;
            using (var session = NHibernateHelper.OpenSession())
            {
                // Returns null when the id was never recorded; AlreadyProcessed depends on exactly
                // this.
                resData = session.Get<RequestIDs>(id);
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
                // Gives every recorded id; the list is empty, not null, when the table has no
                // rows.
                var iquery = (from m in session.QueryOver<RequestIDs>() select m.Id);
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
                // Removing an id that is not there affects no rows and does not throw.
                var queryDelete = session.CreateSQLQuery("DELETE FROM RequestIDs WHERE Id=:id");
                queryDelete.SetString("id", id);
                queryDelete.ExecuteUpdate();
            }
        }
    }
}
