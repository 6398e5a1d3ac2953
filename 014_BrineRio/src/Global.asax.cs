namespace BrineRio
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.Hosting;
    using System.Web.SessionState;
    using log4net;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Layout;
    using log4net.Repository;
    using log4net.Repository.Hierarchy;

    using BrineRio.BusinessLogic;
    using BrineRio.DataAccess.Repositories;

    /// <summary>
    /// Global.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// The application_ start.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public void Application_Start(object sender, EventArgs e)
        {
            // Loaded before anything else, since the logger and every
            // ServerInterface.ServerConfiguration read below depend on it.
            ServerInterface.RefreshConfiguration();

            // Initialize log4net with the settings in server.config
            XmlConfigurator.Configure();

            // Modification to log4net appender to identify log file name from AppDomain.
            ILoggerRepository rootRepository = LogManager.GetRepository();

            // GetAppenders is checked for null and for being empty before the loop, so a
            // configuration without appenders skips the redirect.
            if (rootRepository.GetAppenders() != null)
            {
                if (rootRepository.GetAppenders().Length > 0)
                {
                    // Get base directory
                    string baseDir = HostingEnvironment.ApplicationPhysicalPath;
                    // ApplicationPhysicalPath is empty when not running under ASP.NET hosting, so
                    // the folder of the executing assembly is used instead.
                    if (string.IsNullOrEmpty(baseDir))
                    {
                        baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    }

                    foreach (log4net.Appender.IAppender appender in rootRepository.GetAppenders())
                    {
                        // Only rolling file appenders are redirected; any other appender keeps the
                        // location from the configuration.
                        RollingFileAppender fileAppender = appender as RollingFileAppender;
                        if (fileAppender == null)
                        {
                            continue;
                        }

                        if (fileAppender.Name == "ServerDevAppender")
                        {
                            // log4net applies a changed File only on ActivateOptions, so both
                            // lines must stay together. With baseDir "C:\app" the file becomes
                            // "C:\app\Temp\ManagerDevTrace".
                            fileAppender.File = Path.Combine(baseDir + "\\Temp", "ManagerDevTrace");
                            fileAppender.ActivateOptions();
                        }
                        else if (fileAppender.Name == "ServerUserAppender")
                        {
                            fileAppender.File = Path.Combine(baseDir + "\\Temp", "ServerUserTrace");
                            fileAppender.ActivateOptions();
                        }
                    }
                }
            }

            ServerInterface.Logger.Debug("Log4Net section has been loaded.");

            // Initialize NHibernate session factory.
            NHibernateFactory.Initialize();

            // Remove all the entries in the lock table on server startup.
            AutoPostDataDao objDao = new AutoPostDataDao();
            // Clears locks left from a previous run before queue subscriptions start and could
            // need them.
            objDao.DeleteLockTable(false);

            // Get credentials from the database.
            string strCredentialsString = ServerInterface.GetCredentialsFromDB();

            // Get a list of server URLS from the config file.
            string[] hostEndPoints = ServerInterface.ServerConfiguration.ServerQueueConfiguration.QueueHosts.GetAllHosts();

            // start the queue management and add managed subscriptions
            BrineRio.QueueManagement.QueueManager.InitializeQueueManager(string.Empty, strCredentialsString, "server@talberen", hostEndPoints);

            // Needs the queue manager initialized on the line above.
            SubscriptionManager.ManageSubscriptions();

            ServerInterface.Logger.Debug("Queue subscriptions has been initialized.");

            // Start a timer that ticks every minute
            WorkerManagement objWorkerManager = new WorkerManagement();
            // First tick after 60000 ms, then every 60000 ms. The timer is kept in
            // ServerInterface.WorkerAliveTimer because a System.Threading.Timer with no live
            // reference can be garbage collected and stop firing.
            TimerCallback objTimerCallback = new TimerCallback(objWorkerManager.Timer_Elapsed);

            // Create the delegate that invokes methods for the timer.
            ServerInterface.WorkerAliveTimer = new System.Threading.Timer(objTimerCallback, null, 60000, 60000);

            // Registered only after every earlier step succeeds, so a failure earlier in startup
            // is not written by this handler.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.CurrentDomain_UnhandledException);

            ServerInterface.Logger.Debug("BrineRio application is started.");
        }

        /// <summary>
        /// The current domain_ unhandled exception.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Creating an event source needs administrative rights; this only creates it when it
            // is missing.
            if (!EventLog.SourceExists("BrineRio"))
            {
                EventLog.CreateEventSource("BrineRio", "Application");
            }

            // Write into the log file under "Application" log
            Exception ex = e.ExceptionObject as Exception;
            // ExceptionObject need not be an Exception, so anything else is written with ToString.
            if (ex != null)
            {
                EventLog.WriteEntry("BrineRio", ex.Message + System.Environment.NewLine + ex.StackTrace, EventLogEntryType.Error);
            }
            else
            {
                EventLog.WriteEntry("BrineRio", e.ExceptionObject.ToString(), EventLogEntryType.Error);
            }
        }
    }
}
