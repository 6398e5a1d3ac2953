using RabbitMQ.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrineRio.QueueManagement
{
    /// <summary>
    /// Process-wide holder of broker settings. Initialize must run first, because until then
    /// Instance is null.
    /// </summary>
    internal class QueueConnectionFactory
    {
        // RabbitMQ.Client 6.x seals ConnectionFactory: this class holds one and hands on to it.
        readonly ConnectionFactory factory = new ConnectionFactory();
        public string UserName { get { return factory.UserName; } set { factory.UserName = value; } }
        public string Password { get { return factory.Password; } set { factory.Password = value; } }
        static QueueConnectionFactory _instance;
        static AmqpTcpEndpoint[] _endpoints;

        public static QueueConnectionFactory Instance { get { return _instance; } }

        /// <summary>
        /// True for any endpoint count other than one, including zero; false before Initialize.
        /// </summary>
        internal bool IsHA
        {
            get
            {
                var isHA = false;

                if (_endpoints != null && _endpoints.Length != 1)
                {
                    isHA = true;
                }

                return isHA;
            }
        }

        /// <summary>
        /// A repeat call replaces both the endpoint list and the instance; connections created
        /// earlier keep the old settings. Each string becomes one endpoint, in the given order.
        /// </summary>
        public static void Initialize(string username, string password, string clientName, string[] endpoints)
        {
            _endpoints = new AmqpTcpEndpoint[endpoints.Length];            
            for (int i = 0; i < endpoints.Length; i++)
            {
                _endpoints[i] = new AmqpTcpEndpoint(endpoints[i]);
            }

            _instance = new QueueConnectionFactory();
            _instance.UserName = username;
            _instance.Password = password;
            // A 60-second heartbeat lets a dead TCP link be noticed without waiting for traffic.
            _instance.factory.RequestedHeartbeat = TimeSpan.FromSeconds(60);

            if (!string.IsNullOrEmpty(clientName))
            {
                // GetConnectionList reads the worker name back from the broker under this same
                // key, so the two strings must stay identical.
                _instance.factory.ClientProperties.Add("TalberenWorkerName", clientName);
            }
        }

        public string GetManagementUrl(string port)
        {
            var url = string.Empty;
            var connection = CreateConnection();
            var protocol = connection.Endpoint.Ssl.Enabled ? "https://" : "http://";

            url = protocol + connection.Endpoint.HostName + ":" + port;
            connection.Close();
            return url;
        }

        #region Overriden RabbitMQ methods for HA
        /// <summary>
        ///     <para>
        ///         Method to put the logic for creating a <see cref="IConnection"/>
        ///         with our specified endpoints.
        ///     </para>
        ///     <para>
        ///         The behavior is to try to create a connection to one of our
        ///         endpoints and if it fails, try another. If none of them work
        ///         then we throw an exception.
        ///     </para>
        /// </summary>
        /// <returns>Instance of <see cref="IConnection"/></returns>
        public IConnection CreateConnection()
        {
            var attemptedEndpoints = new Dictionary<AmqpTcpEndpoint, Exception>();

            var connection = this.CreateConnection(maxRedirects: 4,
                                                connectionAttempts: new Dictionary
                                                                        <AmqpTcpEndpoint, int>(),
                                                connectionErrors: attemptedEndpoints,
                                                endpoints: _endpoints);

            // If no connection came back, the last recorded endpoint error is rethrown; failing
            // that, a generic error is thrown.
            if (connection == null)
            {
                if (attemptedEndpoints.Count > 0)
                {
                    throw attemptedEndpoints.Values.Last();
                }
                throw new Exception("Connection could not be created. Check the queue hosts.");
            }
            return connection;
        }

        /// <summary>
        ///     Creates the underlying <see cref="IConnection"/>.
        /// </summary>
        /// <param name="maxRedirects">The max number of times to redirect</param>
        /// <param name="connectionAttempts">
        ///     Contains all the endpoints attempted and the connections established to date.
        /// </param>
        /// <param name="connectionErrors">
        ///     Contains all the endpoints attempted to date and the exception
        ///     thrown from the last attempt.
        /// </param>
        /// <param name="endpoints">The potential endpoints you can connect to.</param>
        /// <returns>Our <see cref="IConnection"/></returns>
        protected IConnection CreateConnection(int maxRedirects,
                                                        IDictionary<AmqpTcpEndpoint, int> connectionAttempts,
                                                        IDictionary<AmqpTcpEndpoint, Exception> connectionErrors,
                                                        params AmqpTcpEndpoint[] endpoints)
        {

            // The library tries the endpoints in order and throws BrokerUnreachableException when
            // none of them accepts.
            return factory.CreateConnection(endpoints);

        }
        #endregion
    }
}
