/*
 * Keeps one message-queue subscriber per capability in a shared static dictionary and routes each
 * incoming queue message to the handler for that capability. AddSubscriptions turns capability
 * names into subscriptions on fixed queue names and creates each one at most once. Those names
 * come from the database through ManageSubscriptions or from a registering worker, and every call
 * includes the dead-letter queue. Each handler processes its message and then acknowledges it
 * through the same dictionary entry. CheckSubscriptions and RemoveSubscriptions walk that
 * dictionary, and RemoveSubscriptions drops any capability the database no longer lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;

namespace BrineRio.BusinessLogic
{
    public class SubscriptionManager
    {
        /// <summary>
        /// One key per queue subscription, so several capability strings can share a key;
        /// RemoveSubscriptions passes these enum names, such as "AUTOPOST", to the database check.
        /// </summary>
        private enum Capability
        {
            AUTOPOST,
            TXSERVICES,
            QSSERVICES,
            DEADLETTER,
            AUTOPOSTMESSAGE
        }

        /// <summary>
        /// Holds the initialized subscriber for each capability; the handlers also read it to
        /// acknowledge their messages.
        /// </summary>
        private static Dictionary<Capability, ISubscriber> lstListeners = new Dictionary<Capability, ISubscriber>();

        public static void AddSubscriptions(IList<string> capabilities)
        {
            ServerInterface.Logger.Debug("Adding subscriptions.");
            ISubscriber subObj = null;

            // add subscription for dead queue
            if (!lstListeners.ContainsKey(Capability.DEADLETTER))
            {
                // The dead-letter subscription comes first on every call, even with an empty list,
                // and is the only one flagged as a durable RPC queue and a dead queue.
                QueueInfo queueInfo = new QueueInfo() { QueueName = "ws.deadletter", IsRPCDurableQueue = true, IsDeadQueue = true };
                subObj = QueueManager.Instance.GetSubscriber(queueInfo);
                // The entry is added only after Initialize returns, so if GetSubscriber or
                // Initialize throws, the exception reaches the caller, nothing is stored and a
                // later call tries again.
                subObj.RequestReceived += Listener_RequestReceived;
                subObj.Initialize();
                lstListeners.Add(Capability.DEADLETTER, subObj);
            }

            // add subscriptions for other capabilities
            foreach (string capability in capabilities)
            {
                // Matching is exact and case-sensitive; unknown names, including an empty string,
                // open no subscription.
                switch (capability)
                {
                    // Any of these three names opens both the response and the message queue; with
                    // "TXAUTOPOST" and "QSAUTOPOST" in one list, the first creates both and the
                    // ContainsKey checks make the second a no-op.
                    case "TXAUTOPOST":
                    case "TXAUTOPOSTGUI":
                    case "QSAUTOPOST":
                        if (!lstListeners.ContainsKey(Capability.AUTOPOST))
                        {
                            QueueInfo queueInfo = new QueueInfo() { QueueName = "ws.alaps.rpq" };
                            subObj = QueueManager.Instance.GetSubscriber(queueInfo);
                            subObj.RequestReceived += AutoPost_RequestReceived;
                            subObj.Initialize();
                            lstListeners.Add(Capability.AUTOPOST, subObj);
                        }
                        if (!lstListeners.ContainsKey(Capability.AUTOPOSTMESSAGE))
                        {
                            QueueInfo queueInfo = new QueueInfo() { QueueName = "ws.alapm.rpq" };
                            subObj = QueueManager.Instance.GetSubscriber(queueInfo);
                            subObj.RequestReceived += AutopostMessage_RequestReceived;
                            subObj.Initialize();
                            lstListeners.Add(Capability.AUTOPOSTMESSAGE, subObj);
                        }
                        break;

                    case "TXSERVICES":
                    case "TXSERVICESGUI":
                        if (!lstListeners.ContainsKey(Capability.TXSERVICES))
                        {
                            QueueInfo queueInfo = new QueueInfo() { QueueName = "ws.txwsa.rpq" };
                            subObj = QueueManager.Instance.GetSubscriber(queueInfo);
                            subObj.RequestReceived += TxAsyncServiceListener_RequestReceived;
                            subObj.Initialize();
                            lstListeners.Add(Capability.TXSERVICES, subObj);
                        }
                        break;

                    case "QSSERVICES":
                        if (!lstListeners.ContainsKey(Capability.QSSERVICES))
                        {
                            QueueInfo queueInfo = new QueueInfo() { QueueName = "ws.qywsa.rpq" };
                            subObj = QueueManager.Instance.GetSubscriber(queueInfo);
                            subObj.RequestReceived += QueryAsyncServiceListener_RequestReceived;
                            subObj.Initialize();
                            lstListeners.Add(Capability.QSSERVICES, subObj);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// An exception from one subscriber stops the loop and reaches the caller.
        /// </summary>
        public static void CheckSubscriptions()
        {
            foreach (Capability key in lstListeners.Keys)
            {
                lstListeners[key].CheckSubscription();
            }
        }


        public static void RemoveSubscriptions()
        {
            var consumerDao = new ConsumerInfoDao();
            var caps = new Capability[lstListeners.Keys.Count];
            // Keys are copied first because removing from a Dictionary while enumerating its Keys
            // throws InvalidOperationException.
            lstListeners.Keys.CopyTo(caps, 0);
            for (int i = 0; i < caps.Length; i++)
            {
                // The subscriber is unsubscribed before its entry is removed; a later message for
                // it would fail the handler's dictionary lookup, which the handler catches and
                // logs.
                if (!consumerDao.HasCapability(caps[i].ToString()))
                {
                    lstListeners[caps[i]].UnSubscribe();
                    lstListeners.Remove(caps[i]);
                }
            }
        }

        #region Internal methods

        /// <summary>
        /// Any failure, from the database or from a subscriber, is logged and swallowed, leaving
        /// whatever subscriptions were created before it.
        /// </summary>
        internal static void ManageSubscriptions()
        {
            try
            {
                // Get the capabilities from database for each consumer and initialize the subscriptions for this capability
                ConsumerInfoDao consumerDao = new ConsumerInfoDao();
                IList<string> capabilities = consumerDao.GetAllCapabilites();
                AddSubscriptions(capabilities);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error while initializing subscriptions at application start-up", ex);
            }
        }
        #endregion

        #region Private methods

        //Dead letter queue
        private static void Listener_RequestReceived(params object[] paramList)
        {
            // paramList layout: [0] payload, [1] message id, [2] the publisher; the id is
            // republished with a null payload and acknowledged only if that succeeds.
            try
            {
                string messageId = paramList[1] as string;
                IPublisher publisher = paramList[2] as IPublisher;
                publisher.PublishRequest(messageId, null);

                lstListeners[Capability.DEADLETTER].SendAck(messageId);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error in sending acknowledgement to response queue.", ex);
            }
        }

        //AP Response queue
        private static void AutoPost_RequestReceived(params object[] paramList)
        {
            try
            {
                // The payload is cast with as, so a payload of another type reaches the handler as
                // null.
                string messageId = paramList[1] as string;
                var autoPostHandler = new AutoPostResponseHandler();
                autoPostHandler.HandleAutoPostResponse(paramList[0] as BrineRio.Common.ServerRunnerReturn, messageId);
                // Acknowledgement follows handling, so a message whose handling throws is logged
                // and never acknowledged here.
                lstListeners[Capability.AUTOPOST].SendAck(messageId);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error in sending acknowledgement to response queue.", ex);
            }
        }

        //AP Message queue
        private static void AutopostMessage_RequestReceived(params object[] paramList)
        {
            try
            {
                string messageId = paramList[1] as string;
                var autoPostHandler = new AutoPostResponseHandler();
                // Same handling as the response queue; only the subscriber that acknowledges
                // differs.
                autoPostHandler.HandleAutoPostResponse(paramList[0] as BrineRio.Common.ServerRunnerReturn, messageId);
                lstListeners[Capability.AUTOPOSTMESSAGE].SendAck(messageId);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error in sending acknowledgement to message queue.", ex);
            }
        }

        //Tx Async services response queue
        private static void TxAsyncServiceListener_RequestReceived(params object[] paramList)
        {
            try
            {
                string messageId = paramList[1] as string;

                var serviceHandler = new TxServiceRequestHandler();
                serviceHandler.HandleAsyncServiceResponse(paramList[0] as BrineRio.Common.WsExecutionResponse, messageId);

                lstListeners[Capability.TXSERVICES].SendAck(messageId);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error in sending acknowledgement to response queue.", ex);
            }
        }

        /// <summary>
        /// Mirrors the transaction handler, using the query handler and the QSSERVICES subscriber.
        /// </summary>
        private static void QueryAsyncServiceListener_RequestReceived(params object[] paramList)
        {
            try
            {
                string messageId = paramList[1] as string;

                var serviceHandler = new QueryServiceRequestHandler();
                serviceHandler.HandleAsyncServiceResponse(paramList[0] as BrineRio.Common.WsExecutionResponse, messageId);

                lstListeners[Capability.QSSERVICES].SendAck(messageId);
            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Error in sending acknowledgement to response queue.", ex);
            }
        }
        #endregion
    }
}
