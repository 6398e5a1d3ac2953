/*
 * Runs the worker in-process against RabbitMQ on localhost and the registration service that
 * WorkerFixture hosts over WCF. WorkerManager.Start calls RegisterWorker, whose answer gives the
 * queue hosts and the encrypted queue credentials. The tests then send RPC requests on
 * ws.txwsf.rqq through QueueManager, check the stored request ids and responses through the DAOs,
 * and read the queues' consumer and message counts. Every test pairs Start with Stop in a finally
 * block, so one test's consumers do not carry over into the next. The single RegistrationService
 * instance records the last registration and deregistration.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;
using BrineRio.Common;
using BrineRio.QueueManagement;
using BrineRio.Worker.DataAccess;
using BrineRio.Worker.WorkerManagedServiceReference;
using RabbitMQ.Client;
using Xunit;

namespace BrineRio.Worker.Tests
{
    /// <summary>
    /// Answers registration as the server does: the broker on this machine, named twice so the
    /// queue manager runs as HA (the worker then checks duplicates), and the queue credentials
    /// encrypted with the server's password.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class RegistrationService : IWorkerManagedService
    {
        /// <summary>
        /// The parameters of the last registration.
        /// </summary>
        public RegisterParameters Registered;
        public string Deregistered;

        public RegisterReturnParams RegisterWorker(RegisterParameters registerParams)
        {
            Registered = registerParams;
            // Cleared on each registration, so a test only sees the deregistration that follows
            // its own Start.
            Deregistered = null;
            // The Encryption type is found by name in the QueueManager assembly and its static
            // Encrypt is called through reflection.
            var encrypt = typeof(QueueManager).Assembly.GetType("BrineRio.QueueManagement.Encryption").GetMethod("Encrypt");
            return new RegisterReturnParams
            {
                QueueHosts = new[] { "localhost", "localhost" },
                QueueUserCredentials = (string)encrypt.Invoke(null, new object[] { "guest;guest", "server@talberen" })
            };
        }

        public void DeregisterWorker(string consumerName)
        {
            Deregistered = consumerName;
        }
    }

    /// <summary>Hosts the registration service at the address of the test's App.config.</summary>
    public class WorkerFixture : IDisposable
    {
        /// <summary>
        /// One instance serves every call; passing an instance to ServiceHost requires the
        /// InstanceContextMode.Single set on the class.
        /// </summary>
        public readonly RegistrationService Server = new RegistrationService();
        readonly ServiceHost host;

        public WorkerFixture()
        {
            host = new ServiceHost(Server, new Uri("http://localhost:8731/WorkerManagedService.svc"));
            host.AddServiceEndpoint(typeof(IWorkerManagedService), new BasicHttpBinding(), "");
            // Mono's ServiceHost.Open leaves an ambient transaction on its thread, which SQLite
            // connections opened there would enlist in and lock the database: a thread of its own.
            var opener = new Thread(() => host.Open());
            opener.Start();
            opener.Join();
            // RPC calls bind the dead-letter queue, which the server declares.
            using (IConnection connection = new ConnectionFactory { HostName = "localhost" }.CreateConnection())
            using (IModel channel = connection.CreateModel())
            {
                // The arguments are durable, not exclusive and not auto-deleted. RabbitMQ refuses
                // to redeclare an existing queue with different arguments, so they must match the
                // existing declaration.
                channel.QueueDeclare("ws.deadletter", true, false, false, null);
            }
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    /// <summary>
    /// One WorkerFixture, and so one host and one RegistrationService, is shared by all tests of
    /// this class.
    /// </summary>
    public class WorkerTests : IClassFixture<WorkerFixture>
    {
        readonly RegistrationService server;

        public WorkerTests(WorkerFixture fixture)
        {
            server = fixture.Server;
        }

        [Fact]
        public void WorkerRegistersAnswersOnItsQueueAndStops()
        {
            // The assertions right after Start expect the registration to have happened before
            // Start returns.
            WorkerManager.Start();
            string id = Guid.NewGuid().ToString();
            try
            {
                Assert.Equal("test-worker", server.Registered.WorkerName);
                Assert.Equal("TXF4HELP", server.Registered.WorkerCapabilities);

                // A request the handler cannot read is answered with its text as the error.
                F4HelpExecutionResponse response = F4Help(id, "not F4 parameters", 20);
                Assert.Equal("not F4 parameters", response.ErrorMessage);
                // Its id was broadcast to every worker as handled.
                Assert.True(WaitFor(() => new RequestIDsDao().GetData(id) != null));
            }
            finally
            {
                WorkerManager.Stop();
            }
            Assert.Equal("test-worker", server.Deregistered);
            // QueueDeclarePassive throws if a queue is missing, so these checks also require both
            // queues to outlive Stop with no consumers.
            Assert.Equal(0u, ConsumerCount("ws.txwsf.rqq"));
            Assert.Equal(0u, ConsumerCount("ws.broadcast.test-worker"));
        }

        [Fact]
        public void RequestAlreadyHandledByAWorkerIsDropped()
        {
            WorkerManager.Start();
            try
            {
                string id = Guid.NewGuid().ToString();
                // With the id stored beforehand, the worker treats the request as a duplicate and
                // never replies, so the call times out after the short timeout of 3.
                new RequestIDsDao().Save(new RequestIDs(id));

                var exc = Assert.Throws<Exception>(() => F4Help(id, "not F4 parameters", 3));
                Assert.Contains("timed out", exc.Message);
                // The duplicate is acked, and its id is broadcast for removal.
                Assert.True(WaitFor(() => new RequestIDsDao().GetData(id) == null));
                // Zero messages left shows that the duplicate was acked, not requeued.
                Assert.Equal(0u, MessageCount("ws.txwsf.rqq"));
            }
            finally
            {
                WorkerManager.Stop();
            }
        }

        [Fact]
        public void StoredResponsesAreResentAtStart()
        {
            // Called here because the DAOs are used before WorkerManager.Start.
            NHibernateHelper.Initialize();
            string autopostId = Guid.NewGuid().ToString(), asyncId = Guid.NewGuid().ToString();
            new AutopostDataDao().Save(new AutopostData(autopostId) { ErrorMessage = "SAP system is down" });
            var xml = new StringWriter();
            // The response is kept as its XML serialization, the text AsyncServiceData.Response
            // holds.
            new XmlSerializer(typeof(WsExecutionResponse)).Serialize(xml, new WsExecutionResponse { XmlDatasource = "<data/>" });
            new AsyncServiceDataDao().Save(new AsyncServiceData(asyncId) { ProductId = (int)ProductType.TRANSACTION, Response = xml.ToString() });

            WorkerManager.Start();
            try
            {
                var autopost = Receive("ws.alaps.rpq", autopostId) as ServerRunnerReturn;
                Assert.Equal(StatusCodes.Error, autopost.StatusCode);
                Assert.Equal("SAP system is down", autopost.ErrorMessage);
                var async = Receive("ws.txwsa.rpq", asyncId) as WsExecutionResponse;
                Assert.Equal("<data/>", async.XmlDatasource);
                // The stored records are deleted once they have been resent.
                Assert.Null(new AutopostDataDao().GetData(autopostId));
                Assert.Null(new AsyncServiceDataDao().GetData(asyncId));
            }
            finally
            {
                WorkerManager.Stop();
            }
        }

        static F4HelpExecutionResponse F4Help(string id, object request, int timeout)
        {
            return QueueManager.Instance.GetRpcHandler(new QueueInfo { QueueName = "ws.txwsf.rqq", Timeout = timeout })
                .Call<F4HelpExecutionResponse>(id, request);
        }

        /// <summary>The message with the given correlation id on a queue, as the server's subscriptions get it.</summary>
        static object Receive(string queueName, string correlationId)
        {
            // The handler runs on the subscriber's thread. It keeps and acks only the message with
            // this correlation id and ignores the others.
            object data = null;
            var received = new ManualResetEventSlim();
            ISubscriber subscriber = QueueManager.Instance.GetSubscriber(new QueueInfo { QueueName = queueName });
            subscriber.RequestReceived += p =>
            {
                if ((string)p[1] != correlationId) return;
                data = p[0];
                subscriber.SendAck(correlationId);
                received.Set();
            };
            subscriber.Initialize();
            try
            {
                // Waits up to 10 seconds. UnSubscribe then runs whether or not the message came,
                // so no consumer is left on the queue.
                Assert.True(received.Wait(10000), "No message " + correlationId + " on " + queueName);
            }
            finally
            {
                subscriber.UnSubscribe();
            }
            // The caller casts the result with as, so a message of another type gives null and
            // fails at the next assertion.
            return data;
        }

        /// <summary>
        /// Checks up to 100 times, 100 ms apart (about 10 seconds), and returns the outcome of one
        /// last check.
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        static uint ConsumerCount(string queueName)
        {
            return Passive(queueName).ConsumerCount;
        }

        static uint MessageCount(string queueName)
        {
            return Passive(queueName).MessageCount;
        }

        /// <summary>
        /// Opens a new connection for each call. The passive declare reads the counts without
        /// creating the queue.
        /// </summary>
        static QueueDeclareOk Passive(string queueName)
        {
            using (IConnection connection = new ConnectionFactory { HostName = "localhost" }.CreateConnection())
            using (IModel channel = connection.CreateModel())
            {
                return channel.QueueDeclarePassive(queueName);
            }
        }
    }
}
