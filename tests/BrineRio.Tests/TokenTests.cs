using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using Xunit;

namespace BrineRio.Tests
{
    [ServiceContract(Namespace = "http://talberen.com/server")]
    public interface IPublishProbe
    {
        [OperationContract]
        string Publish();
    }

    /// <summary>
    /// Served in-process, so that the transaction service's publish check runs inside a real WCF
    /// request carrying the client's SOAP headers. TransactionService.Publish hands the caller's
    /// Windows identity to PublishTxR; Mono has none to give (ServiceSecurityContext.Current is
    /// never set), so the probe hands in an authenticated one.
    /// </summary>
    public class PublishProbe : IPublishProbe
    {
        public string Publish()
        {
            MethodInfo publishTxR = typeof(TransactionService).GetMethod("PublishTxR", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                publishTxR.Invoke(new TransactionService(), new object[] { new TransactionPublishParameters(), new GenericIdentity(@"DOMAIN\publisher", "Negotiate"), null, "http://localhost/?Orders.wsdl" });
                return "published";
            }
            catch (TargetInvocationException ex)
            {
                return ex.InnerException.Message;
            }
        }
    }

    public class TokenTests
    {
        /// <summary>
        /// The token a publishing client sends: the text encrypted the way the service decrypts
        /// it, with the same (placeholder) keys.
        /// </summary>
        internal static string Token(string text)
        {
            byte[] key = new PasswordDeriveBytes("<passphrase>", Encoding.ASCII.GetBytes("<salt-value>"), "SHA1", 2).GetBytes(32);
            using (var aes = new RijndaelManaged { Mode = CipherMode.CBC })
            using (var encryptor = aes.CreateEncryptor(key, Encoding.ASCII.GetBytes("<init-vector-16>")))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private static string PublishWithHeader(IPublishProbe probe, string token)
        {
            using (new OperationContextScope((IContextChannel)probe))
            {
                if (token != null)
                {
                    OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("CustomeHeader", "http://WinshutleServer", new Header { Value = token }));
                }

                return probe.Publish();
            }
        }

        [Fact]
        public void PublishIsRefusedWithoutTheRightTokenInTheSoapHeader()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = "http://localhost:" + port + "/probe";

            var host = new ServiceHost(typeof(PublishProbe));
            host.AddServiceEndpoint(typeof(IPublishProbe), new BasicHttpBinding(), address);
            host.Open();
            var factory = new ChannelFactory<IPublishProbe>(new BasicHttpBinding(), address);
            try
            {
                IPublishProbe probe = factory.CreateChannel();
                string invalidToken = ServerResources.ServerResources.IDS_InvalidToken;

                Assert.Equal(invalidToken, PublishWithHeader(probe, null));
                Assert.Equal(invalidToken, PublishWithHeader(probe, Token("SomeOtherProduct")));

                // The right token passes the check; the empty publish parameters are refused next.
                string answer = PublishWithHeader(probe, Token("TalberenTransaction"));
                Assert.NotEqual(invalidToken, answer);
                Assert.Contains(ServerResources.ServerResources.IDS_EmptyServiceName, answer);
            }
            finally
            {
                factory.Abort();
                host.Abort();
            }
        }
    }
}
