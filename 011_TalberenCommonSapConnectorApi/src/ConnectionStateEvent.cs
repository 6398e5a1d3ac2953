/*
 * Carries a connection change to event handlers: whether the connection is up, the system and user
 * names, and the connector object. The constructors fill different subsets, and every value stays
 * settable afterwards.
 */
using System;
using System.Reflection;

namespace Talberen.Common.SapConnectorApi
{
    public class ConnectionStateEvent : EventArgs
    {
        private static readonly log4net.ILog mobjLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Defaults that handlers see when a shorter constructor is used: no connector, not
        /// connected, and empty (not null) names.
        /// </summary>
        private SapConnector sapConnectionObj = null;
        private bool isConnected = false;
        private string systemName = string.Empty;
        private string userName = string.Empty;

        public ConnectionStateEvent()
        {
            mobjLog.Debug("ConnectionStateEvent contructor()");
        }

        public ConnectionStateEvent(bool pblnConnected)
        {
            mobjLog.Debug("Entering, ConnectionStateEvent contructor(pblnConnected)");
            isConnected = pblnConnected;
            mobjLog.Debug("Exiting, ConnectionStateEvent contructor(pblnConnected)");
        }

        /// <summary>
        /// Argument constructor with SAP connection
        /// </summary>
        public ConnectionStateEvent(bool pblnConnected, string strSysName, string strUserName, SapConnector pobjSapConnector)
        {
            mobjLog.Debug("Entering, ConnectionStateEvent contructor (pblnConnected, strSysName, strUserName, pobjSapConnector)");

            // Arguments are stored as given, so null names passed here replace the empty-string
            // defaults.
            isConnected = pblnConnected;
            systemName = strSysName;
            userName = strUserName;
            sapConnectionObj = pobjSapConnector;

            mobjLog.Debug("Exiting, ConnectionStateEvent contructor (pblnConnected, strSysName, strUserName, pobjSapConnector)");
        }

        /// <summary>
        /// Lets handlers reach the connector; it is null unless the four-argument constructor or
        /// the setter supplied one.
        /// </summary>
        public SapConnector SapConnectionObj
        {
            get { return sapConnectionObj; }
            set { sapConnectionObj = value; }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        public string SystemName
        {
            get { return systemName; }
            set { systemName = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

    }
}
