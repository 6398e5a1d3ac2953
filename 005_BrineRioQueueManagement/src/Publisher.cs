/*
 * Sends one serialized object to a queue as a persistent message tagged with a correlation id.
 * Dynamic queues, such as reply queues, get a fresh connection on each call, which is closed
 * afterwards. Other queues reuse the connection QueueManager caches per queue name.
 */
using RabbitMQ.Client;
using System;
using System.Collections.Generic;

namespace BrineRio.QueueManagement
{
    public class Publisher : IPublisher
    {
        QueueInfo queueInfo;

        public Publisher(QueueInfo queueInfo)
        {
            this.queueInfo = queueInfo;
        }

        public void PublishRequest(string correlationId, object data)
        {
            try
            {
                IConnection connection = queueInfo.IsDynamicQueue
                    ? QueueConnectionFactory.Instance.CreateConnection()
                    : QueueManager.Instance.GetConnectionForRoutingKey(queueInfo.QueueName);

                using (IModel channel = connection.CreateModel())
                {
                    Dictionary<string, object> dictArgs = null;
                    // These arguments must match the ones Subscriber and RpcHandler declare the
                    // queue with, or the broker rejects the redeclaration and closes the channel.
                    if (queueInfo.IsRPCDurableQueue)
                    {
                        dictArgs = new Dictionary<string, object>();
                        dictArgs.Add("x-message-ttl", queueInfo.MessageTTL);
                        dictArgs.Add("x-dead-letter-exchange", "ws.deadletter");
                        dictArgs.Add("x-dead-letter-routing-key", "ws.deadletter");
                    }

                    // Dynamic queues are not declared here, because the requester declares its own
                    // reply queue before publishing.
                    if (!queueInfo.IsDynamicQueue)
                    {
                        channel.QueueDeclare(queueInfo.QueueName, true, false, false, dictArgs);
                    }

                    IBasicProperties properties = channel.CreateBasicProperties();
                    properties.ContentType = "multipart/mixed";
                    properties.DeliveryMode = 2;
                    properties.CorrelationId = correlationId;

                    // With QueueInfo's default empty ExchangeName, the default exchange delivers
                    // straight to the queue whose name equals the routing key.
                    channel.BasicPublish(queueInfo.ExchangeName, queueInfo.QueueName, false, properties, QueueManager.Instance.Serialize(data));
                }
                // 6.x has no AutoClose: a dynamic queue's own connection is closed with its channel.
                if (queueInfo.IsDynamicQueue) connection.Close();
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception with a prefixed message, keeping the
                // original as InnerException.
                throw new Exception("Error while publishing to queue: " + ex.Message, ex);
            }
        }
    }
}
