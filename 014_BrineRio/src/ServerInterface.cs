/*
 * Holds the process-wide logger, configuration and cache, plus helpers for endpoint URLs, caller
 * checks and queue credentials. RefreshConfiguration is the only place that sets
 * ServerConfiguration, so it must run before anything reads it. It also resets the performance
 * counters and chooses the cache implementation. ValidateAllowedIdentity reads CallerIdentity and
 * turns each rejection into a FaultException that carries a ServerFault error code.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;
using System.Security.Principal;
using System.ServiceModel.Channels;
using System.Threading;
using log4net;
using BrineRio.BusinessLogic.Common;
using BrineRio.ServerCache;
using BrineRio.ServerResources;
using BrineRio.DataAccess.Repositories;
using BrineRio.QueueManagement;

namespace BrineRio
{
    class ServerInterface
    {
        #region Static Properties

        /// <summary>
        /// A single logger named "ServerDevTrace", exposed through Logger and used for logging
        /// across the server.
        /// </summary>
        private static ILog mlogger = LogManager.GetLogger("ServerDevTrace");

        internal static ILog Logger { get { return mlogger; } }

        internal static BrineRioConfiguration ServerConfiguration { get; private set; }
        internal static IServerCache ServerCache { get; set; }

        internal static System.Threading.Timer WorkerAliveTimer { get; set; }

        internal static bool IsServerHostDeployed { get; set; }

        internal static bool PerfCountersInstalled { get; set; }
        #endregion

        /// <summary>
        /// Refresh the server configuration
        /// </summary>
        internal static void RefreshConfiguration()
        {
            Logger.Debug("Initializibng SERVER configuration.");
            try
            {
                ServerConfiguration = (BrineRioConfiguration)ConfigurationManager.GetSection("brineRioConfiguration");
                // Counters are reset only when EnablePerfCounters is present and true and the
                // "BrineRio" category exists; ReadOnly must be cleared before RawValue can be
                // written.
                if (ServerConfiguration.EnablePerfCounters != null && ServerConfiguration.EnablePerfCounters.Value)
                {
                    PerfCountersInstalled = PerformanceCounterCategory.Exists("BrineRio");
                    if (PerfCountersInstalled)
                    {
                        PerformanceCounterCategory perfCat = new PerformanceCounterCategory("BrineRio");
                        foreach (PerformanceCounter perfCounter in perfCat.GetCounters())
                        {
                            perfCounter.ReadOnly = false;
                            perfCounter.RawValue = 0;
                        }
                    }
                }

                // Initialize the cache
                if (ServerConfiguration.ServerCacheConfiguration.CacheEnabled)
                {
                    // With caching disabled, ServerCache keeps its previous value; only DATABASE
                    // gives a DatabaseCache, and MEMORY or any other value gives a MemoryCache.
                    switch (ServerConfiguration.ServerCacheConfiguration.ServerCacheType)
                    {
                        case ServerCacheTypes.DATABASE:
                            ServerCache = new DatabaseCache();
                            break;
                        case ServerCacheTypes.MEMORY:
                        default:
                            ServerCache = new MemoryCache();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while loading server configuration.", ex);
                // The error is logged and rethrown; ServerConfiguration may already hold the newly
                // loaded section at that point.
                throw;
            }
        }

        internal static string GetServerUrl(Message request)
        {
            string serverUrl = string.Empty;
            try
            {
                // Any exception here, including one caused by the property being absent, falls
                // back to the To header.
                serverUrl = ((Uri)request.Properties["OriginalHttpRequestUri"]).AbsoluteUri;
            }
            catch { serverUrl = request.Headers.To.AbsoluteUri; }

            // Example: ".../TxService.svc/basic?wsdl" loses "?wsdl", is lowercased, then loses
            // "basic" and the trailing '/', giving ".../txservice.svc"; lowercasing first lets the
            // suffix checks match any case.
            serverUrl = string.IsNullOrEmpty(request.Properties.Via.Query) ?
                serverUrl : serverUrl.Substring(0, serverUrl.IndexOf(request.Properties.Via.Query));
            serverUrl = serverUrl.ToLowerInvariant();
            serverUrl = serverUrl.EndsWith("basic") ? serverUrl.Substring(0, serverUrl.LastIndexOf("basic")) : serverUrl;
            serverUrl = serverUrl.EndsWith("soap") ? serverUrl.Substring(0, serverUrl.LastIndexOf("soap")) : serverUrl;
            serverUrl = serverUrl.TrimEnd('/');

            return serverUrl;
        }

        internal static string ValidateAllowedIdentity()
        {
            IIdentity caller = CallerIdentity;
            // Checks run in order: no identity gives ANONYMOUS_CALL, an unauthenticated one
            // UNAUTHENTICATED, and a name that AllowedIdentities does not contain
            // NOT_AN_ALLOWED_IDENTITY; the accepted name is returned.
            if (caller == null)
            {
                throw new FaultException<ServerFault>(new ServerFault() { ErrorCode = (int)ErrorCodes.ANONYMOUS_CALL }, ServerResources.ServerResources.IDS_AnonymousCall);
            }

            string uName = caller.Name;
            if (caller.IsAuthenticated)
            {
                if (!ServerInterface.ServerConfiguration.AllowedIdentities.Contains(uName))
                {
                    throw new FaultException<ServerFault>(new ServerFault() { ErrorCode = (int)ErrorCodes.NOT_AN_ALLOWED_IDENTITY },
                        string.Format(ServerResources.ServerResources.IDS_InvalidUserIdentity, uName));
                }
            }
            else
            {
                throw new FaultException<ServerFault>(new ServerFault() { ErrorCode = (int)ErrorCodes.UNAUTHENTICATED },
                    string.Format(ServerResources.ServerResources.IDS_UnAuthenticatedUser, uName));
            }
            return uName;
        }
        
        /// <summary>
        /// The caller's identity as the transport gives it: the Windows identity where WCF
        /// authenticates the caller, else the user that the web server in front of the site (nginx
        /// auth_basic) authenticated and names in the X-Remote-User header; null for an anonymous
        /// call.
        /// </summary>
        internal static IIdentity CallerIdentity
        {
            get
            {
                // When a security context exists, its WindowsIdentity is returned and the header
                // is not consulted.
                if (ServiceSecurityContext.Current != null)
                {
                    return ServiceSecurityContext.Current.WindowsIdentity;
                }

                object property;
                string userName = null;
                if (OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties.TryGetValue(HttpRequestMessageProperty.Name, out property))
                {
                    userName = ((HttpRequestMessageProperty)property).Headers["X-Remote-User"];
                }

                // A GenericIdentity with a non-empty name reports IsAuthenticated as true, so
                // ValidateAllowedIdentity sends a header-supplied name straight to the
                // AllowedIdentities check.
                return string.IsNullOrEmpty(userName) ? null : new GenericIdentity(userName, "Basic");
            }
        }

        internal static string GetCredentialsFromDB()
        {
            ManagerInfoDao manDao = new ManagerInfoDao();
            string strCredentials = manDao.GetByKeyName("QueueCredentials");
            // A missing or empty "QueueCredentials" entry raises an exception instead of returning
            // an empty value.
            if (string.IsNullOrEmpty(strCredentials))
                throw new Exception(ServerResources.ServerResources.IDS_NoUserCredsInDB);

            return strCredentials;
        }
    }
}
