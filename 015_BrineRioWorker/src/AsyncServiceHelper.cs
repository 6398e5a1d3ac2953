/*
 * Resends async service responses stored in the worker database. Each stored XML response is
 * deserialized back into a WsExecutionResponse and published under its id on a response queue
 * chosen by product id. Its row is then deleted.
 */
using System.IO;
using System.Xml.Serialization;
using BrineRio.Common;
using BrineRio.Worker.DataAccess;
using BrineRio.QueueManagement;

namespace BrineRio.Worker
{
    /// <summary>
    /// Provides method to send async service responses.
    /// </summary>
    class AsyncServiceHelper
    {
        /// <summary>
        /// Sends failed but not sent async service responses.
        /// </summary>
        internal void SendFailedResponse()
        {
            IPublisher responsePublisher = null;
            string responseQName = string.Empty;
            AsyncServiceDataDao dao = new AsyncServiceDataDao();

            var ids = dao.GetAllIds();
            if (ids != null)
            {
                object serResponse = null;
                AsyncServiceData data = null;
                foreach (string id in ids)
                {
                    data = dao.GetData(id);
                    // Product id 1 selects the first queue name; any other value, including 0,
                    // selects the second.
                    responseQName = (data.ProductId == 1) ? "ws.txwsa.rpq" : "ws.qywsa.rpq";
                    responsePublisher = QueueManager.Instance.GetPublisher(new QueueInfo { QueueName = responseQName });

                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(WsExecutionResponse));
                    using (TextReader textReader = new StringReader(data.Response))
                        serResponse = xmlSerializer.Deserialize(textReader);

                    // Publishing comes before deleting. If publishing throws, that row stays
                    // stored and the exception ends the loop, so later rows are left for the next
                    // call.
                    responsePublisher.PublishRequest(id, serResponse);
                    dao.Delete(id);
                }
            }
        }
    }
}
