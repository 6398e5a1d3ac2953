/*
 * Resends autopost responses that AutoPostExecution.SaveResponse stored after a failed send. Each
 * stored row is rebuilt into a ServerRunnerReturn, published under its id on the fixed response
 * queue, and then deleted.
 */
using System;
using System.Data;
using System.IO;
using BrineRio.Common;
using BrineRio.Worker.DataAccess;
using BrineRio.QueueManagement;

namespace BrineRio.Worker
{
    /// <summary>
    /// Provides methods to send failed but not sent responses
    /// </summary>
    class AutopostHelper
    {
        /// <summary>
        /// Fetches responses from db and transfers it.
        /// </summary>
        internal void SendFailedResponse()
        {
            IPublisher responsePublisher = null;
            // The same queue name that AutoPostExecution.SendResponse uses when passed false.
            string responseQName = "ws.alaps.rpq";
            responsePublisher = QueueManager.Instance.GetPublisher(new QueueInfo { QueueName = responseQName });
            AutopostDataDao dao = new AutopostDataDao();

            var ids = dao.GetAllIds();
            if (ids != null)
            {
                ServerRunnerReturn serResponse = null;
                AutopostData data = null;
                foreach (string id in ids)
                {
                    data = dao.GetData(id);
                    serResponse = new ServerRunnerReturn();
                    serResponse.DataSource = data.DataSource;
                    serResponse.ErrorMessage = data.ErrorMessage;
                    serResponse.RoiDetails = GetROIData(data.ROIData);
                    // Status is not stored, so it is derived here. A row with error message
                    // "timeout" comes back as Error; one with a null or empty message comes back
                    // as OK.
                    serResponse.StatusCode = (string.IsNullOrEmpty(data.ErrorMessage)) ? StatusCodes.OK : StatusCodes.Error;
                    // Publishing precedes deletion, so a publish failure keeps the row and ends
                    // the loop by exception.
                    responsePublisher.PublishRequest(id, serResponse);
                    dao.Delete(id);
                }
            }

        }

        /// <summary>
        /// Get datatable from ROI string data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private DataTable GetROIData(string data)
        {
            DataTable dt = null;
            try
            {
                // A null or empty string yields a null table, matching the empty string
                // AutoPostExecution writes for a null table.
                if (!string.IsNullOrEmpty(data))
                {
                    TextReader sr = new StringReader(data);
                    dt = new DataTable();
                    dt.ReadXml(sr);
                    sr.Close();
                }
            }
            catch (System.Exception exc)
            {
                // If ReadXml throws, the new table created just before it is still returned rather
                // than null.
                WorkerManager.Logger.Warn("Exception while generating ROI datatable.", exc);
            }
            return dt;
        }
    }
}
