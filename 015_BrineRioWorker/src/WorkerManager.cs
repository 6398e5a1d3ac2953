using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using BrineRio.Common;
using BrineRio.QueueManagement;
using BrineRio.Worker.DataAccess;
using BrineRio.Worker.WorkerManagedServiceReference;

namespace BrineRio.Worker
{
    /// <summary>
    /// Starts and stops the worker: its database, its registration with the server, the queue
    /// connection and the subscriptions that hand each request to its handler.
    /// </summary>
    static class WorkerManager
    {
        /// <summary>
        /// Password the server's queue credentials are encrypted with.
        /// </summary>
        private const string CredentialsPassword = "server@talberen";

        internal static readonly ILog Logger = LogManager.GetLogger("BrineRio.Worker");

        /// <summary>
        /// The subscription of each queue the worker serves; handlers ack through it.
        /// </summary>
        internal static Dictionary<Queues, ISubscriber> QueueListeners = new Dictionary<Queues, ISubscriber>();

        private static string workerName;
        private static IPublisher broadcastPublisher;
        private static Timer timer;

        /// <summary>
        /// Reads the configuration, opens the database, registers with the server, connects to the
        /// queue broker, subscribes the handlers and sends the responses stored by an earlier run.
        /// </summary>
        public static void Start()
        {
            WorkerConfiguration config = WorkerConfiguration.Configuration;
            workerName = string.IsNullOrEmpty(config.Name) ? Environment.MachineName : config.Name;

            NHibernateHelper.Initialize();
            Logger.Debug("Worker database is initialized.");

            // Only the queues that have a handler are served; every worker gets the broadcasts.
            List<Queues> queues = config.Capabilities.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => (Queues)Enum.Parse(typeof(Queues), name.Trim(), true))
                .Where(queue => CreateHandler(queue) != null).Distinct().ToList();

            RegisterReturnParams registration;
            using (var client = new WorkerManagedServiceClient())
            {
                registration = client.RegisterWorker(new RegisterParameters
                {
                    WorkerName = workerName,
                    WorkerCapabilities = string.Join(";", queues),
                    WorkerVersion = typeof(WorkerManager).Assembly.GetName().Version.ToString()
                });
            }
            Logger.Debug(workerName + " is registered with the server.");

            QueueManager.InitializeQueueManager(workerName, registration.QueueUserCredentials, CredentialsPassword, registration.QueueHosts);

            Subscribe(Queues.BROADCAST);
            QueueManager.Instance.BindQueueWithExchange(GetQueueInfo(Queues.BROADCAST).QueueName, Constants.BroadcastExchange);
            broadcastPublisher = QueueManager.Instance.GetPublisher(GetQueueInfo(Queues.BROADCAST));
            foreach (Queues queue in queues)
            {
                Subscribe(queue);
            }
            Logger.Debug("Queue subscriptions are initialized.");

            SendStoredResponses();
            timer = new Timer(Timer_Elapsed, null, 60000, 60000);
            Logger.Debug("BrineRio worker is started.");
        }

        /// <summary>
        /// Ends the subscriptions, deregisters from the server and closes the queue connections.
        /// </summary>
        public static void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            foreach (ISubscriber listener in QueueListeners.Values)
            {
                listener.UnSubscribe();
            }
            QueueListeners.Clear();

            try
            {
                using (var client = new WorkerManagedServiceClient())
                {
                    client.DeregisterWorker(workerName);
                }
            }
            catch (Exception exc)
            {
                Logger.Warn("Worker could not deregister from the server.", exc);
            }

            if (QueueManager.Instance != null)
            {
                QueueManager.Instance.CloseAllStaticConnections();
            }
            Logger.Debug("BrineRio worker is stopped.");
        }

        /// <summary>
        /// Tells every worker that a request is being handled (isRemove false) or that its id can
        /// be forgotten (isRemove true).
        /// </summary>
        internal static void PublishGuid(string correlationId, bool isRemove)
        {
            broadcastPublisher.PublishRequest(correlationId, new RequestRecord { RequestId = correlationId, IsRemove = isRemove });
        }

        #region Private methods

        /// <summary>
        /// The handler of a queue, a new one for each message; null when the worker has none.
        /// </summary>
        private static ParameterizedThreadStart CreateHandler(Queues queue)
        {
            switch (queue)
            {
                case Queues.TXAUTOPOST:
                case Queues.TXAUTOPOSTGUI:
                    return new TxAutoPostExecution(queue).ExecuteRequest;
                case Queues.TXSERVICES:
                case Queues.TXSERVICESGUI:
                    return new TxServiceRequest(queue).HandleRequest;
                case Queues.QSAUTOPOST:
                    return new QyAutoPostExecution(queue).ExecuteRequest;
                case Queues.QSSERVICES:
                    return new QyServiceRequest(queue).HandleRequest;
                case Queues.TXF4HELP:
                    return new ExecuteF4Help().HandleRequest;
                case Queues.PUBLISH:
                    return new PublishServiceRequest().HandleRequest;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each queue as the server's publishers declare it.
        /// </summary>
        private static QueueInfo GetQueueInfo(Queues queue)
        {
            switch (queue)
            {
                case Queues.TXAUTOPOST:
                    return new QueueInfo { QueueName = Constants.TxAutopostQueue };
                case Queues.QSAUTOPOST:
                    return new QueueInfo { QueueName = Constants.QyAutoPostQueue };
                case Queues.TXAUTOPOSTGUI:
                    return new QueueInfo { QueueName = Constants.TxAutopostGuiQueue };
                case Queues.TXSERVICES:
                    return new QueueInfo { QueueName = Constants.TxXmlRequestQueue, IsRPCDurableQueue = true };
                case Queues.TXSERVICESGUI:
                    return new QueueInfo { QueueName = Constants.TxXmlGuiRequestQueue, IsRPCDurableQueue = true, MessageTTL = 200000 };
                case Queues.QSSERVICES:
                    return new QueueInfo { QueueName = Constants.QyXmlRequestQueue, IsRPCDurableQueue = true };
                case Queues.TXF4HELP:
                    return new QueueInfo { QueueName = Constants.F4HelpRequestQueue, IsRPCDurableQueue = true };
                case Queues.PUBLISH:
                    return new QueueInfo { QueueName = Constants.PublishServiceQueue, IsRPCDurableQueue = true };
                default:
                    return new QueueInfo { QueueName = Constants.BroadcastExchange + "." + workerName, ExchangeName = Constants.BroadcastExchange };
            }
        }

        private static void Subscribe(Queues queue)
        {
            ISubscriber listener = QueueManager.Instance.GetSubscriber(GetQueueInfo(queue));
            listener.RequestReceived += paramList => RequestReceived(queue, paramList);
            // Stored first, so a handler that acks at once finds its subscription.
            QueueListeners[queue] = listener;
            listener.Initialize();
        }

        /// <summary>
        /// A broadcast is recorded at once. A request is handed to its handler on a thread of its
        /// own unless another worker has handled it already, which is checked only with several
        /// queue hosts: with one, the subscriber itself drops redelivered messages.
        /// </summary>
        private static void RequestReceived(Queues queue, object[] paramList)
        {
            if (queue == Queues.BROADCAST)
            {
                new BroadcastMsgHandler().HandleRequest(paramList);
                QueueListeners[queue].SendAck(paramList[1] as string);
            }
            else if (new BroadcastMsgHandler().ProcessRequest(new object[] { paramList[0], paramList[1], !QueueManager.Instance.IsHA }, queue))
            {
                new Thread(CreateHandler(queue)).Start(paramList);
            }
        }

        /// <summary>
        /// Renews lost subscriptions and sends the stored responses.
        /// </summary>
        private static void Timer_Elapsed(object state)
        {
            try
            {
                foreach (ISubscriber listener in QueueListeners.Values)
                {
                    listener.CheckSubscription();
                }
                // A renewed broadcast subscription has lost its binding.
                QueueManager.Instance.BindQueueWithExchange(GetQueueInfo(Queues.BROADCAST).QueueName, Constants.BroadcastExchange);
            }
            catch (Exception exc)
            {
                Logger.Error("Error occurred during checking subscriptions.", exc);
            }
            SendStoredResponses();
        }

        /// <summary>
        /// Sends the responses that could not be sent when their requests ran.
        /// </summary>
        private static void SendStoredResponses()
        {
            try
            {
                new AutopostHelper().SendFailedResponse();
            }
            catch (Exception exc)
            {
                Logger.Warn("Stored autopost responses could not be sent.", exc);
            }
            try
            {
                new AsyncServiceHelper().SendFailedResponse();
            }
            catch (Exception exc)
            {
                Logger.Warn("Stored async service responses could not be sent.", exc);
            }
        }

        #endregion
    }
}
