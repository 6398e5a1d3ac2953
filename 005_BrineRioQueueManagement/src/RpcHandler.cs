using System;
using System.Collections.Generic;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using RabbitMQ.Client.Exceptions;

namespace BrineRio.QueueManagement
{
    public class RpcHandler : IRpcHandler
    {
        QueueInfo queueInfo;

        public RpcHandler(QueueInfo queueInfo)
        {
            this.queueInfo = queueInfo;
        }

        public T Call<T>(string correlationId, object data) where T : class
        {
            Exception ex = null;
            T response = default(T);
            string replyQueue = "talberen." + correlationId;

            try
            {
                using (IModel channel = QueueManager.Instance.GetConnectionForRoutingKey(queueInfo.QueueName).CreateModel())
                {
                    Dictionary<string, object> dictArgs = new Dictionary<string, object>();
                    dictArgs.Add("x-message-ttl", queueInfo.MessageTTL);
                    dictArgs.Add("x-dead-letter-exchange", "ws.deadletter");
                    dictArgs.Add("x-dead-letter-routing-key", "ws.deadletter");

                    channel.QueueDeclare(queueInfo.QueueName, true, false, false, dictArgs);
                    channel.ExchangeDeclare("ws.deadletter", "direct", true);
                    channel.QueueBind("ws.deadletter", "ws.deadletter", "ws.deadletter");
                    IBasicProperties properties = channel.CreateBasicProperties();
                    properties.ContentType = "multipart/mixed";
                    properties.DeliveryMode = 2;
                    properties.CorrelationId = correlationId;
                    properties.ReplyTo = replyQueue;

                    IConnection replyConnection = QueueConnectionFactory.Instance.CreateConnection();
                    try
                    {
                        using (IModel replyChannel = replyConnection.CreateModel())
                        {
                            replyChannel.QueueDeclare(replyQueue, false, false, true, null);
                            QueueingBasicConsumer replyConsumer = new QueueingBasicConsumer(replyChannel);
                            replyChannel.BasicConsume(replyQueue, true, replyConsumer);
                            channel.BasicPublish(string.Empty, queueInfo.QueueName, false, false, properties, QueueManager.Instance.Serialize(data));
                            BasicDeliverEventArgs deliveryArgs = null;
                            replyConsumer.Queue.Dequeue(queueInfo.Timeout * 1000, out deliveryArgs);

                            if (deliveryArgs != null)
                            {
                                response = QueueManager.Instance.Deserialize(deliveryArgs.Body) as T;
                                if (response == null)
                                {
                                    throw new Exception("Error: No worker is available to handle the request.");
                                }
                            }
                            else
                            {
                                throw new Exception("Error: The request has timed out.");
                            }
                        }
                    }
                    finally
                    {
                        try
                        {
                            replyConnection.Close();
                        }
                        catch { }
                    }
                }
            }
            catch (BrokerUnreachableException exc)
            {
                ex = exc;
            }
            catch (OperationInterruptedException exe)
            {
                ex = exe;
            }
            catch (UnexpectedMethodException uex)
            {
                ex = uex;
            }

            if (ex != null)
            {
                throw new Exception("Error from queue component: " + ex.Message, ex);
            }

            return response;
        }
    }
}
