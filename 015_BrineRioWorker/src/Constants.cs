namespace BrineRio.Worker
{
    /// <summary>
    /// Possible logon providers for impersonation
    /// </summary>
    enum LogonProviders : uint
    {
        /// <summary>
        /// Default logon provider
        /// </summary>
        Default = 0,
        /// <summary>
        /// Windows NT 3.5 logon provider
        /// </summary>
        WinNT35,
        /// <summary>
        /// Windows NT 4.0 logon provider
        /// </summary>
        WinNT40,
        /// <summary>
        /// Windows NT 5.0 logon provider
        /// </summary>
        WinNT50
    }

    /// <summary>
    /// Kinds of work a worker can perform. TRANSACTION is pinned to 1, so QUERY is 2; zero is not a
    /// named member, so a default-initialised value matches neither.
    /// </summary>
    enum ProductType
    {
        /// <summary>
        /// Pinned to 1 so QUERY follows as 2; changing it renumbers both members.
        /// </summary>
        TRANSACTION = 1,
        QUERY
    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order (TXAUTOPOST is 0, BROADCAST is 8).
    /// Inserting or reordering members shifts every later value, so any stored or exchanged number
    /// would then name a different queue.
    /// </summary>
    enum Queues
    {
        TXAUTOPOST,
        QSAUTOPOST,
        TXSERVICES,
        QSSERVICES,
        TXF4HELP,
        TXAUTOPOSTGUI,
        TXSERVICESGUI,
        PUBLISH,
        BROADCAST
    }

    /// <summary>
    /// Possible logon types
    /// </summary>
    enum LogonTypes : uint
    {
        /// <summary>
        /// Interactive logon
        /// </summary>
        Interactive = 2,
        /// <summary>
        /// Network logon
        /// </summary>
        Network,
        /// <summary>
        /// Batch logon
        /// </summary>
        Batch,
        /// <summary>
        /// Service logon
        /// </summary>
        Service,
        /// <summary>
        /// Clear text network logon
        /// </summary>
        NetworkCleartext = 8,
        /// <summary>
        /// New credential logon
        /// </summary>
        NewCredentials
    }
    /// <summary>
    /// Constants used by the Talberen Worker
    /// </summary>
    static class Constants
    {
        #region Client queues

        /// <summary>
        /// The queue name for autopost response for QueryServices, replaced by PUBLISH queue
        /// </summary>
        internal const string AutopostResponseQueue = "ws.alaps.rpq";
        /// <summary>
        /// The queue name for UC Response
        /// </summary>
        internal const string AutopostMessageQueue = "ws.alapm.rpq";
        /// <summary>
        /// The queue name for Response
        /// </summary>
        internal const string TxXmlAsyncResponseQueue = "ws.txwsa.rpq";
        /// <summary>
        /// The queue name for Query Response
        /// </summary>
        internal const string QyXmlAsyncResponseQueue = "ws.qywsa.rpq";

        #endregion

        #region Talberen Worker queues

        /// <summary>
        /// Autopost queue for TransactionServices
        /// </summary>
        internal const string TxAutopostQueue = "ws.txaps.rqq";
        /// <summary>
        /// Autopost queue for QueryServices, Note: QS autopost now only supports sync mode.
        /// </summary>
        internal const string QyAutoPostQueue = "ws.qyaps.rqq";
        /// <summary>
        /// The queue name for UC Script Request
        /// </summary>
        internal const string TxXmlRequestQueue = "ws.txwss.rqq";
        /// <summary>
        /// The queue name for UC F4 Help
        /// </summary>
        internal const string F4HelpRequestQueue = "ws.txwsf.rqq";
        /// <summary>
        /// The queue name for Query Request
        /// </summary>
        internal const string QyXmlRequestQueue = "ws.qywss.rqq";
        #endregion

        /// <summary>
        /// Request queue for the GUI form of TXSERVICES. Like the other request queue names, it
        /// ends in ".rqq", while the client reply queues end in ".rpq".
        /// </summary>
        internal const string TxXmlGuiRequestQueue = "ws.txwsg.rqq";
        /// <summary>
        /// Autopost request queue for the GUI variant, paired with TXAUTOPOSTGUI in Queues.
        /// </summary>
        internal const string TxAutopostGuiQueue = "ws.txapg.rqq";
        /// <summary>
        /// New generic Queue to post/get the autopost and webservice messages/responses. 
        /// </summary>
        internal const string PublishServiceQueue = "ws.alwsp.rqq";
        /// <summary>
        /// Fanout exchange that hands each handled request id to every worker; each worker's own
        /// broadcast queue is this name followed by "." and the worker name.
        /// </summary>
        internal const string BroadcastExchange = "ws.broadcast";

    }
}
