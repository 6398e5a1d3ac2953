/*
 * Installs a body-based operation selector on each endpoint dispatcher whose contract matches one
 * of the service's endpoints. Each selector builds its lookup tables once, from that endpoint's
 * contract. For each message, it takes the name of the body's first element from a buffered copy
 * and replaces the caller's message with an unread copy. The selector then looks that name up, and
 * falls back to the action table or the catch-all name.
 */
namespace BrineRio
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.Xml;

    /// <summary>
    /// Service behavior that selects the operation by the first element of the request body (the
    /// operation's wrapper element), whatever the SOAP action says. A request whose body matches
    /// no operation goes by its action as usual, and else to the catch-all ("*") operation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RouteByBodyElementBehaviorAttribute : Attribute, IServiceBehavior
    {
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // The host's list can also hold dispatcher bases that are not ChannelDispatcher;
                // they have no Endpoints to set, so they are skipped.
                ChannelDispatcher channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                {
                    continue;
                }

                foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                {
                    foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
                    {
                        // A dispatcher is matched to its contract by both name and namespace, and
                        // the break stops at the first match, so each endpoint dispatcher gets one
                        // selector.
                        if (endpoint.Contract.Name == endpointDispatcher.ContractName && endpoint.Contract.Namespace == endpointDispatcher.ContractNamespace)
                        {
                            endpointDispatcher.DispatchRuntime.OperationSelector = new BodyElementOperationSelector(endpoint.Contract);
                            break;
                        }
                    }
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        private class BodyElementOperationSelector : IDispatchOperationSelector
        {
            private readonly Dictionary<XmlQualifiedName, string> operationsByBodyElement = new Dictionary<XmlQualifiedName, string>();
            private readonly Dictionary<string, string> operationsByAction = new Dictionary<string, string>();
            /// <summary>
            /// Stays empty when the contract has no "*" operation, so SelectOperation then returns
            /// string.Empty for a message that matches no table.
            /// </summary>
            private readonly string catchAllOperation = string.Empty;

            internal BodyElementOperationSelector(ContractDescription contract)
            {
                foreach (OperationDescription operation in contract.Operations)
                {
                    // In WCF an operation's first message is its request (input) message, which is
                    // the one the selector has to match.
                    MessageDescription request = operation.Messages[0];
                    if (request.Action == "*")
                    {
                        this.catchAllOperation = operation.Name;
                    }
                    else if (request.Action != null)
                    {
                        // Indexer assignment overwrites, so when two operations share an action or
                        // body element, the later one wins and no exception is thrown.
                        this.operationsByAction[request.Action] = operation.Name;
                    }

                    if (request.Body.WrapperName != null)
                    {
                        this.operationsByBodyElement[new XmlQualifiedName(request.Body.WrapperName, request.Body.WrapperNamespace)] = operation.Name;
                    }
                    else if (request.Body.Parts.Count > 0)
                    {
                        this.operationsByBodyElement[new XmlQualifiedName(request.Body.Parts[0].Name, request.Body.Parts[0].Namespace)] = operation.Name;
                    }
                }
            }

            public string SelectOperation(ref Message message)
            {
                string operation;
                // This call may replace message, so the reference passed in is updated before the
                // method returns.
                XmlQualifiedName bodyElement = ReadBodyElement(ref message);
                if (bodyElement != null && this.operationsByBodyElement.TryGetValue(bodyElement, out operation))
                {
                    return operation;
                }

                string action = message.Headers.Action;
                // The null check is needed because Dictionary.TryGetValue throws on a null key.
                if (action != null && this.operationsByAction.TryGetValue(action, out operation))
                {
                    return operation;
                }

                return this.catchAllOperation;
            }
        }

        /// <summary>
        /// Returns the name of the body's first element, or null for an empty body. Reading the
        /// body consumes a message, so a copy is read and an unread one is handed on.
        /// </summary>
        private static XmlQualifiedName ReadBodyElement(ref Message message)
        {
            if (message.IsEmpty)
            {
                return null;
            }

            // CreateBufferedCopy consumes the original message and holds the whole body in memory,
            // with int.MaxValue as the only size limit.
            MessageBuffer buffer = message.CreateBufferedCopy(int.MaxValue);
            // The caller gets a fresh, unread message, because the original can no longer be read
            // or forwarded.
            message = buffer.CreateMessage();
            using (Message copy = buffer.CreateMessage())
            using (XmlDictionaryReader reader = copy.GetReaderAtBodyContents())
            {
                // GetReaderAtBodyContents places the reader on the body's first child element, so
                // its local name and namespace form the key.
                return new XmlQualifiedName(reader.LocalName, reader.NamespaceURI);
            }
        }
    }
}
