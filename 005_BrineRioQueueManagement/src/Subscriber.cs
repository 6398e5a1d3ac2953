/*
 * Consumes a durable queue with manual acknowledgements, passing each deserialized message and its
 * correlation id to RequestReceived handlers. Delivery tags are kept by correlation id so that a
 * handler can acknowledge later through SendAck on the same channel. Initialize must run before
 * the other methods. CheckSubscription rebuilds the connection, channel and consumer when the
 * consumer has stopped.
 */
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Collections.Generic;


namespace BrineRio.QueueManagement
{
    public class Subscriber : ISubscriber
    {
        IConnection connection;
        IModel channel;
        EventingBasicConsumer consumer;
        /// <summary>
        /// Maps each correlation id to its latest delivery tag; the tags are valid only on the
        /// current channel.
        /// </summary>
        Dictionary<string, ulong> dictDeliveryTags = new Dictionary<string, ulong>();

        internal Subscriber(QueueInfo queueInfo)
        {
            this.queueInfo = queueInfo;
        }

        public event RequestReceivedDelegate RequestReceived;

        void Consumer_Received(object sender, BasicDeliverEventArgs args)
        {
            object data = null;
            try
            {
                // Outside HA, a redelivered message is acknowledged and dropped without reaching
                // the handlers.
                if (!QueueConnectionFactory.Instance.IsHA && args.Redelivered)
                {
                    ((IBasicConsumer)sender).Model.BasicAck(args.DeliveryTag, false);
                    return;
                }

                // A second delivery with the same correlation id replaces the stored tag, so
                // SendAck acknowledges only the latest one. A null correlation id throws here and
                // is caught below.
                if (!dictDeliveryTags.ContainsKey(args.BasicProperties.CorrelationId))
                {
                    dictDeliveryTags.Add(args.BasicProperties.CorrelationId, args.DeliveryTag);
                }
                else
                {
                    dictDeliveryTags[args.BasicProperties.CorrelationId] = args.DeliveryTag;
                }
                data = QueueManager.Instance.Deserialize(args.Body.ToArray());
            }
            catch (Exception ex)
            {
                // The handlers then receive the exception message string in place of the data.
                data = ex.Message;
            }
            if (RequestReceived != null)
            {
                if (queueInfo.IsRPCDurableQueue)
                {
                    // For durable RPC queues the handler also gets a publisher aimed at the
                    // ReplyTo queue, which sends through the default exchange on a fresh
                    // connection.
                    IPublisher publisher = QueueManager.Instance.GetPublisher(new QueueInfo { QueueName = args.BasicProperties.ReplyTo, IsDynamicQueue = true });
                    RequestReceived(data, args.BasicProperties.CorrelationId, publisher);
                }
                else
                {
                    RequestReceived(data, args.BasicProperties.CorrelationId);
                }
            }
        }

        public void Initialize()
        {
            Dictionary<string, object> dictArgs = null;
            // A dead queue is declared without TTL or dead-letter arguments.
            if (queueInfo.IsRPCDurableQueue && !queueInfo.IsDeadQueue)
            {
                dictArgs = new Dictionary<string, object>();
                dictArgs.Add("x-message-ttl", queueInfo.MessageTTL);
                dictArgs.Add("x-dead-letter-exchange", "ws.deadletter");
                dictArgs.Add("x-dead-letter-routing-key", "ws.deadletter");
            }

            connection = QueueConnectionFactory.Instance.CreateConnection();
            channel = connection.CreateModel();
            channel.QueueDeclare(queueInfo.QueueName, true, false, false, dictArgs);
            if (queueInfo.Prefetch > 0)
            {
                // This limits unacknowledged deliveries for this consumer. The ushort cast wraps
                // values above 65535, so 70000 becomes 4464.
                channel.BasicQos(0, (ushort)queueInfo.Prefetch, false);
            }
            consumer = new EventingBasicConsumer(channel);
            consumer.Model = channel;
            consumer.Received += new EventHandler<BasicDeliverEventArgs>(Consumer_Received);
            // autoAck is false, so each message stays unacknowledged until SendAck or the
            // redelivery path acknowledges it.
            channel.BasicConsume(queueInfo.QueueName, false, consumer);
        }

        QueueInfo queueInfo;
        public void SendAck(string correlationId)
        {
            ulong deliveryTag;
            // An unknown or already acknowledged correlation id does nothing.
            if (dictDeliveryTags.TryGetValue(correlationId, out deliveryTag))
            {
                channel.BasicAck(deliveryTag, false);
                dictDeliveryTags.Remove(correlationId);
            }
        }

        public void CheckSubscription()
        {
            if (!consumer.IsRunning)
            {
                //Connection might be closed.
                UnSubscribe();
                // Tags from the old channel mean nothing on the new one, so they are dropped
                // before Initialize.
                dictDeliveryTags.Clear();
                Initialize();
            }
        }

        public void UnSubscribe()
        {
            // Each step has its own swallowed try, so a failure in one still lets the later steps
            // run.
            try
            {
                if (!string.IsNullOrEmpty(queueInfo.ExchangeName))
                {
                    channel.QueueUnbind(queueInfo.QueueName, queueInfo.ExchangeName, string.Empty, null);
                }
            }
            catch { }

            try
            {
                consumer.Received -= new EventHandler<BasicDeliverEventArgs>(Consumer_Received);
                channel.Close();
                channel.Dispose();
                channel = null;
            }
            catch { }

            try
            {

                connection.Close();
                connection.Dispose();
                connection = null;
            }
            catch { }
        }
    }
}
