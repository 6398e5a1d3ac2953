/*
 * Runs the queue manager against a live broker. A shared fixture initializes the manager once for
 * the test class, using encrypted credentials and a host read from app settings, and keeps a
 * subscriber on the dead-letter queue. Each test gets its subscriber or publisher for its own
 * queue name, publishes or makes an RPC call, and waits a bounded time for the outcome.
 * Subscribers are always unsubscribed in finally blocks, so a failed assertion does not leave a
 * consumer attached to the broker.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Threading;
using BrineRio.QueueManagement;
using Xunit;

namespace BrineRio.QueueManagement.Tests
{
    /// <summary>Initializes the queue manager from encrypted credentials and answers dead letters as the server does.</summary>
    public class BrokerFixture : IDisposable
    {
        public const string WorkerName = "test-worker";
        public ISubscriber DeadLetters;

        public BrokerFixture()
        {
            string creds = ConfigurationManager.AppSettings["QueueCredentials"];
            // The credentials are encrypted with the same password that is passed alongside them.
            // The round-trip test shows that Decrypt only succeeds with that password.
            QueueManager.InitializeQueueManager(WorkerName, Encryption.Encrypt(creds, "server@talberen"), "server@talberen",
                new[] { ConfigurationManager.AppSettings["QueueHost"] });
            DeadLetters = QueueManager.Instance.GetSubscriber(new QueueInfo { QueueName = "ws.deadletter", IsRPCDurableQueue = true, IsDeadQueue = true });
            // The handler's arguments are read as body at index 0, message id at index 1 and reply
            // publisher at index 2. A dead letter is answered with a null body under its own id
            // and then acked; the expiring-RPC test depends on this reply.
            DeadLetters.RequestReceived += p => { ((IPublisher)p[2]).PublishRequest((string)p[1], null); DeadLetters.SendAck((string)p[1]); };
            DeadLetters.Initialize();
        }

        public void Dispose()
        {
            // The subscriber is detached before the connections it uses are closed.
            DeadLetters.UnSubscribe();
            QueueManager.Instance.CloseAllStaticConnections();
        }
    }

    public class QueueManagerTests : IClassFixture<BrokerFixture>
    {
        [Fact]
        public void CredentialsRoundTripOnlyWithTheirPassword()
        {
            string encrypted = Encryption.Encrypt("guest;guest", "server@talberen");
            Assert.NotEqual("guest;guest", encrypted);
            Assert.Equal("guest;guest", Encryption.Decrypt(encrypted, "server@talberen"));
            Assert.ThrowsAny<CryptographicException>(() => Encryption.Decrypt(encrypted, "worker@talberen"));
        }

        [Fact]
        public void PublishedRequestReachesSubscriberAndIsAcked()
        {
            var queueInfo = new QueueInfo { QueueName = "test.pubsub" };
            ISubscriber subscriber = QueueManager.Instance.GetSubscriber(queueInfo);
            object[] received = null;
            var done = new ManualResetEventSlim();
            subscriber.RequestReceived += p =>
            {
                // Only this test's message id is handled. Anything else on the queue is left
                // unacknowledged and does not trip the event.
                if ((string)p[1] != "pubsub-1") return;
                subscriber.SendAck("pubsub-1");
                // received is assigned before done.Set, so it is already filled in when Wait
                // returns true.
                received = p;
                done.Set();
            };
            subscriber.Initialize();
            try
            {
                QueueManager.Instance.GetPublisher(queueInfo).PublishRequest("pubsub-1", new[] { "order", "42" });
                Assert.True(done.Wait(TimeSpan.FromSeconds(15)), "no message within 15 s");
                // The body arrives as the same string array, and on this non-RPC queue the handler
                // gets two arguments, with no reply publisher.
                Assert.Equal(new[] { "order", "42" }, (string[])received[0]);
                Assert.Equal(2, received.Length);
            }
            finally { subscriber.UnSubscribe(); }
        }

        [Serializable]
        public class Parcel
        {
            public string Content = "order 42";
        }

        [Fact]
        public void ABodyOfATypeThatNoMessageIsMadeOfArrivesAsItsRefusal()
        {
            var queueInfo = new QueueInfo { QueueName = "test.pubsub.refused" };
            ISubscriber subscriber = QueueManager.Instance.GetSubscriber(queueInfo);
            object received = null;
            var done = new ManualResetEventSlim();
            // Every message is acked whatever its id, so the first arrival decides the result.
            subscriber.RequestReceived += p => { subscriber.SendAck((string)p[1]); received = p[0]; done.Set(); };
            subscriber.Initialize();
            try
            {
                QueueManager.Instance.GetPublisher(queueInfo).PublishRequest("refused-1", new Parcel());
                Assert.True(done.Wait(TimeSpan.FromSeconds(15)), "no message within 15 s");
                // The body of a type not allowed in messages is replaced by this refusal text, and
                // the handler still fires.
                Assert.Equal("Type " + typeof(Parcel).FullName + " is not allowed in a queue message.", received);
            }
            finally { subscriber.UnSubscribe(); }
        }

        [Fact]
        public void RpcCallReturnsTheWorkersAnswer()
        {
            var queueInfo = new QueueInfo { QueueName = "test.rpc", IsRPCDurableQueue = true, Timeout = 15 };
            ISubscriber worker = QueueManager.Instance.GetSubscriber(queueInfo);
            // The worker answers through the reply publisher under the request's id, so the body
            // "ping" comes back as "pong:ping".
            worker.RequestReceived += p => { ((IPublisher)p[2]).PublishRequest((string)p[1], "pong:" + p[0]); worker.SendAck((string)p[1]); };
            worker.Initialize();
            try
            {
                // A fresh Guid as the call id keeps replies from separate runs apart.
                Assert.Equal("pong:ping", QueueManager.Instance.GetRpcHandler(queueInfo).Call<string>(Guid.NewGuid().ToString(), "ping"));
            }
            finally { worker.UnSubscribe(); }
        }

        [Fact]
        public void RpcCallTimesOutWhenNobodyAnswers()
        {
            var queueInfo = new QueueInfo { QueueName = "test.rpc.unanswered", IsRPCDurableQueue = true, Timeout = 1 };
            // With no subscriber and a Timeout of 1, Call gives up and throws a plain Exception
            // carrying the timeout text.
            var ex = Assert.Throws<Exception>(() => QueueManager.Instance.GetRpcHandler(queueInfo).Call<string>(Guid.NewGuid().ToString(), "ping"));
            Assert.Equal("Error: The request has timed out.", ex.Message);
        }

        [Fact]
        public void ExpiredRpcRequestIsDeadLetteredAndAnsweredAsNoWorker()
        {
            // With no worker on this queue, the request expires under MessageTTL and is
            // dead-lettered. The fixture then answers it, and the test expects Call to throw the
            // no-worker message well before Timeout runs out.
            var queueInfo = new QueueInfo { QueueName = "test.rpc.expiring", IsRPCDurableQueue = true, MessageTTL = 300, Timeout = 15 };
            var ex = Assert.Throws<Exception>(() => QueueManager.Instance.GetRpcHandler(queueInfo).Call<string>(Guid.NewGuid().ToString(), "ping"));
            Assert.Equal("Error: No worker is available to handle the request.", ex.Message);
        }

        [Fact]
        public void ConnectionListNamesTheConnectedWorker()
        {
            // The management API lists a new connection after its statistics arrive, so this polls for up to 30 s.
            var until = DateTime.UtcNow.AddSeconds(30);
            // GetConnectionList is queried through the management port from app settings. The loop
            // stops once the fixture's WorkerName appears in the list.
            while (!QueueManager.Instance.GetConnectionList(ConfigurationManager.AppSettings["ManagementPort"]).Contains(BrokerFixture.WorkerName))
            {
                Assert.True(DateTime.UtcNow < until, "worker not listed within 30 s");
                Thread.Sleep(500);
            }
        }
    }
}
