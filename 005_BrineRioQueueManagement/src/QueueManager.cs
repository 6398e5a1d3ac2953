using System;
using System.Collections.Generic;
using System.IO;
using RabbitMQ.Client;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;
using System.Web.Script.Serialization;

namespace BrineRio.QueueManagement
{
    public class QueueManager : IQueueManager
    {
        static Dictionary<string, IConnection> mdictConnections = new Dictionary<string, IConnection>();
        static object syncObject = new object();

        /// <summary>
        /// Gets a value that specifies 
        /// whether or not we are running in an HA Configuration
        /// </summary>
        public bool IsHA
        {
            get { return QueueConnectionFactory.Instance.IsHA; }
        }

        static QueueManager _instance = null;

        /// <summary>
        /// Gets the current instance of the QueueManager
        /// </summary>
        public static QueueManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Initializes the queue manager
        /// </summary>
        /// <param name="clientName">The name of the client to set on the Client properties</param>
        /// <param name="encryptedCreds">the encrypted credentials</param>
        /// <param name="encryptionPassword">The password to decrypt the credentials</param>
        /// <param name="endpoints">The endpoints to connect to the queue manager</param>
        public static void InitializeQueueManager(string clientName, string encryptedCreds, string encryptionPassword, string[] endpoints)
        {
            _instance = new QueueManager();
            string credentials = Encryption.Decrypt(encryptedCreds, encryptionPassword);
            string[] arrCreds = credentials.Split(';');

            QueueConnectionFactory.Initialize(arrCreds[0], arrCreds[1], clientName, endpoints);
        }

        /// <summary>
        /// Gets a <see cref="IPublisher"/> for the provided <see cref="QueueInfo"/>
        /// </summary>
        /// <param name="queueInfo">The <see cref="QueueInfo"/></param>
        /// <returns>The <see cref="IPublisher"/></returns>
        public IPublisher GetPublisher(QueueInfo queueInfo)
        {
            return new Publisher(queueInfo);
        }

        /// <summary>
        /// Gets a <see cref="ISubscriber"/> for the provided <see cref="QueueInfo"/>
        /// </summary>
        /// <param name="queueInfo">The <see cref="QueueInfo"/></param>
        /// <returns>The <see cref="ISubscriber"/></returns>
        public ISubscriber GetSubscriber(QueueInfo queueInfo)
        {
            return new Subscriber(queueInfo);
        }

        /// <summary>
        /// Gets a <see cref="IRpcHandler"/> for the provided <see cref="QueueInfo"/>.
        /// </summary>
        /// <param name="queueInfo">The <see cref="QueueInfo"/></param>
        /// <returns>The <see cref="IRpcHandler"/></returns>
        public IRpcHandler GetRpcHandler(QueueInfo queueInfo)
        {
            return new RpcHandler(queueInfo);
        }

        /// <summary>
        /// Closes all the static connections that are cached in this queue manager instance.
        /// </summary>
        public void CloseAllStaticConnections()
        {
            foreach (var connection in mdictConnections.Values)
            {
                try
                {
                    connection.Close();
                }
                catch { }
            }
            mdictConnections.Clear();
        }

        /// <summary>
        /// Gets a list of connections for queue manager API.
        /// </summary>
        /// <param name="managementPort">The management port.</param>
        /// <returns>List of clients</returns>
        public List<string> GetConnectionList(string managementPort)
        {
            var list = new List<string>();
            HttpWebRequest httpWebRequest = null;
            httpWebRequest = (HttpWebRequest)WebRequest.Create(QueueConnectionFactory.Instance.GetManagementUrl(managementPort) + "/api/connections");
            httpWebRequest.Method = "GET";
            NetworkCredential credentials = new NetworkCredential(QueueConnectionFactory.Instance.UserName, QueueConnectionFactory.Instance.Password);
            httpWebRequest.Credentials = credentials;
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            Stream stream = httpWebResponse.GetResponseStream();
            StreamReader reader = new StreamReader(stream);
            string responseJSON = reader.ReadToEnd();
            var serializer = new JavaScriptSerializer();
            object[] connectionList = (object[])serializer.DeserializeObject(responseJSON);
            int totalCount = connectionList.Length;
            for (int n = 0; n < totalCount; n++)
            {
                var dictClientConnection = connectionList[n] as Dictionary<string, object>;
                var clientProperties = dictClientConnection["client_properties"] as Dictionary<string, object>;
                if(clientProperties.ContainsKey("TalberenWorkerName"))
                {
                    var workername = clientProperties["TalberenWorkerName"].ToString();
                    if(!list.Contains(workername))
                    {
                        list.Add(workername); 
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Binds the queue with fanout exchange with an empty routing key.
        /// </summary>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="exchangeName">Name of the exchange.</param>
        public void BindQueueWithExchange(string queueName, string exchangeName)
        {
            var connection = QueueConnectionFactory.Instance.CreateConnection();
            using (IModel channel = connection.CreateModel())
            {
                channel.ExchangeDeclare(exchangeName, "fanout", true);
                channel.QueueBind(queueName, exchangeName, string.Empty);
            }
            try
            {
                connection.Close();
            }
            catch { }
        }

        #region Internal Implementation
        internal IConnection GetConnectionForRoutingKey(string routingKey)
        {
            IConnection connection = null;
            lock (syncObject)
            {
                mdictConnections.TryGetValue(routingKey, out connection);
                if (connection == null)
                {
                    connection = QueueConnectionFactory.Instance.CreateConnection();
                    mdictConnections.Add(routingKey, connection);
                }
                else if (!connection.IsOpen)
                {
                    connection = QueueConnectionFactory.Instance.CreateConnection();
                    mdictConnections[routingKey] = connection;
                }
            }
            return connection;
        }

        internal byte[] Serialize(object data)
        {
            byte[] buffer = null;

            if (data != null)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream stream = new MemoryStream();
                formatter.Serialize(stream, data);
                buffer = stream.ToArray();
                stream.Close();
            }
            return buffer;
        }

        internal object Deserialize(byte[] message)
        {
            object data = null;

            if (message != null && message.Length > 0)
            {
                BinaryFormatter formatter = new BinaryFormatter { Binder = new MessageBinder() };
                MemoryStream stream = new MemoryStream(message);
                data = formatter.Deserialize(stream);
                stream.Close();
            }

            return data;
        }
        #endregion
    }
}
