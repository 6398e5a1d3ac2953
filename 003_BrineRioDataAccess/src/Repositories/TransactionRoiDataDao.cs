using System;
using System.Collections.Generic;
using System.Data;
using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Transaction ROI rows; a reporting session takes rows not yet handed out and deletes them after.
    /// </summary>
    public class TransactionRoiDataDao : AbstractNHibernateDao<TransactionRoiData, int>
    {
        /// <summary>
        /// At most rowCount rows that carry no session id yet.
        /// </summary>
        public List<TransactionRoiData> GetTopRows(int rowCount)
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
                return session.CreateQuery("DELETE FROM TransactionRoiData WHERE SessionId = :sessionId")
                    .SetString("sessionId", sessionId).ExecuteUpdate();
            }
        }

        /// <summary>
        /// Saves one row per row of the engine's log table (columns named as in its log viewer).
        /// </summary>
        public void WriteLog(DataTable roiData)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                foreach (DataRow row in roiData.Rows)
                {
                    session.Save(new TransactionRoiData
                    {
                        TxRTitle = Convert.ToString(row["TxrTitle"]),
                        DataFile = Convert.ToString(row["DataFile"]),
                        ActivityDateTime = Convert.ToDateTime(row["ActivityDateTime"]),
                        SAPSystem = Convert.ToString(row["SAPSystem"]),
                        SAPUser = Convert.ToString(row["SAPUser"]),
                        SAPClient = Convert.ToString(row["SAPClient"]),
                        RecordsUploaded = Convert.ToInt32(row["RecordsUploaded"]),
                        RunErrors = Convert.ToInt32(row["RunErrors"]),
                        ReasonForRun = Convert.ToString(row["ReasonForRun"]),
                        ManualUploadTime = Convert.ToString(row["ManualUploadTime"]),
                        ShuttleUploadTime = Convert.ToString(row["ShuttleUploadTime"]),
                        TimeSaved = Convert.ToString(row["TimeSaved"]),
                        TotalTimeSaved = Convert.ToString(row["TotalTimeSaved"]),
                        RecordingMode = Convert.ToString(row["RecordingMode"]),
                        SAPTCode = Convert.ToString(row["SAPTCode"]),
                        RunFailReason = Convert.ToString(row["RunfailReason"])
                    });
                }
                transaction.Commit();
            }
        }
    }
}
