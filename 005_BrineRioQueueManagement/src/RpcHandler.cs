/*
 * Performs a blocking request-reply over RabbitMQ. The request goes to the durable work queue with
 * a ReplyTo naming a per-call reply queue, and the caller then waits up to Timeout seconds for one
 * reply. The request uses the cached per-queue connection, while the reply queue lives on its own
 * connection that is closed at the end of each call. Three kinds of broker failure are wrapped,
 * while timeouts and empty replies throw their own errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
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
            // Subscriber publishes its reply to this name through ReplyTo, treating it as a
            // dynamic queue.
            string replyQueue = "talberen." + correlationId;

            try
            {
                using (IModel channel = QueueManager.Instance.GetConnectionForRoutingKey(queueInfo.QueueName).CreateModel())
                {
                    Dictionary<string, object> dictArgs = new Dictionary<string, object>();
                    dictArgs.Add("x-message-ttl", queueInfo.MessageTTL);
                    dictArgs.Add("x-dead-letter-exchange", "ws.deadletter");
                    dictArgs.Add("x-dead-letter-routing-key", "ws.deadletter");

                    // The queue is declared with the same TTL and dead-letter arguments that
                    // Publisher and Subscriber use; differing arguments make the broker close the
                    // channel.
                    channel.QueueDeclare(queueInfo.QueueName, true, false, false, dictArgs);
                    channel.ExchangeDeclare("ws.deadletter", "direct", true);
                    // Binding requires a queue named ws.deadletter to exist already, since binding
                    // an undeclared queue raises a channel error.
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
                            // The reply queue is non-durable, non-exclusive and auto-delete, so
                            // the broker removes it once its consumer is cancelled.
                            replyChannel.QueueDeclare(replyQueue, false, false, true, null);
                            // 6.x has no QueueingBasicConsumer; the body is copied because 6.x reuses its buffer after the handler.
                            var replies = new BlockingCollection<BasicDeliverEventArgs>();
                            EventingBasicConsumer replyConsumer = new EventingBasicConsumer(replyChannel);
                            replyConsumer.Received += (s, a) => { a.Body = a.Body.ToArray(); replies.Add(a); };
                            replyChannel.BasicConsume(replyQueue, true, replyConsumer);
                            // Publishing only after the consumer is registered means a fast reply
                            // cannot arrive before anyone is listening.
                            channel.BasicPublish(string.Empty, queueInfo.QueueName, false, properties, QueueManager.Instance.Serialize(data));
                            BasicDeliverEventArgs deliveryArgs = null;
                            // Timeout is in seconds but TryTake wants milliseconds: 30 waits 30000
                            // ms, and 0 returns at once. A miss leaves deliveryArgs null.
                            replies.TryTake(out deliveryArgs, queueInfo.Timeout * 1000);

                            if (deliveryArgs != null)
                            {
                                response = QueueManager.Instance.Deserialize(deliveryArgs.Body.ToArray()) as T;
                                // A null body, a null deserialization result, or a reply of a type
                                // other than T all end up here, since "as T" yields null.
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
                // Only these three RabbitMQ exception types are wrapped below; the timeout and
                // no-worker exceptions thrown above pass out unchanged.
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
