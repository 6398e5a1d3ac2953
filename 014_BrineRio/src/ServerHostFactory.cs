using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace BrineRio
{
    /// <summary>
    /// Makes the hosts of the .svc files (their Factory). Mono's WCF leaves out three things that the
    /// services rest on for a published service's URL (.../formsservice.svc/?Name.wsdl), which the
    /// host adds here: the address filter mode of a service's ServiceBehavior (with
    /// AddressFilterMode.Any its endpoints take a message to any address), the query in a
    /// request's Via (.NET gives the request's URL, as the message's To has it), and the reply to a
    /// GET: Mono gives a GET no SOAP version, and its encoder takes only messages of the binding's
    /// version, so a reply without one (the WSDL) is sent as the plain document under it.
    /// </summary>
    public class ServerHostFactory : ServiceHostFactory
    {
        /// <summary>
        /// The host of the service that the .svc file names (its Service attribute).
        /// </summary>
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            ServiceHost host = new ServiceHost(typeof(ServerHostFactory).Assembly.GetType(constructorString, true), baseAddresses);
            host.Description.Behaviors.Add(new RequestAddressBehavior());
            return host;
        }

        private class RequestAddressBehavior : IServiceBehavior, IDispatchMessageInspector
        {
            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                ServiceBehaviorAttribute behavior = serviceDescription.Behaviors.Find<ServiceBehaviorAttribute>();
                if (behavior == null || behavior.AddressFilterMode != AddressFilterMode.Any)
                {
                    return;
                }

                foreach (EndpointDispatcher endpointDispatcher in serviceHostBase.ChannelDispatchers.OfType<ChannelDispatcher>().SelectMany(channelDispatcher => channelDispatcher.Endpoints))
                {
                    if (serviceDescription.Endpoints.Any(endpoint => endpoint.Contract.Name == endpointDispatcher.ContractName && endpoint.Contract.Namespace == endpointDispatcher.ContractNamespace))
                    {
                        endpointDispatcher.AddressFilter = new MatchAllMessageFilter();
                        endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                    }
                }
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }

            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                if (request.Headers.To != null)
                {
                    request.Properties.Via = request.Headers.To;
                }

                return OperationContext.Current.EndpointDispatcher.ChannelDispatcher.MessageVersion;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
                if (reply != null && reply.Version == MessageVersion.None && !MessageVersion.None.Equals(correlationState))
                {
                    reply = new DocumentMessage(reply, (MessageVersion)correlationState);
                }
            }
        }

        /// <summary>
        /// A message of a SOAP version that is written as its body alone.
        /// </summary>
        private class DocumentMessage : Message
        {
            private readonly Message document;
            private readonly MessageHeaders headers;

            public DocumentMessage(Message document, MessageVersion version)
            {
                this.document = document;
                headers = new MessageHeaders(version);
            }

            public override MessageHeaders Headers => headers;

            public override MessageProperties Properties => document.Properties;

            public override MessageVersion Version => headers.MessageVersion;

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer) => document.WriteBodyContents(writer);

            protected override void OnWriteMessage(XmlDictionaryWriter writer) => document.WriteBodyContents(writer);
        }
    }
}
