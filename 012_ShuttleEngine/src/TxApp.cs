/*
 * Creates the engine's top-level objects for one edition: the edition is handed to the shared
 * ApplicationOptions instance, then a SapSystem and a LogViewerManager are built and passed by
 * reference to a new TxScript. The edition is also kept in a static property, so every instance
 * sees the value set by the most recent construction.
 */
using log4net;
using DalbeTia;
using ShuttleEngine.AppOptions;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine
{
    public class TxApp
    {
        #region Enumerations

        // Edition of TxApp (the tools that works with this engine)
        public enum Edition : byte
        {
            transactionSHUTTLE = 0,
            runSHUTTLE = 1,
            TxRunnerAddIn2000 = 2,
            TxRunnerAddIn2002 = 3,
            TxRunnerAddIn2003 = 4,
            TxRunnerAddIn2007 = 5,
            TxRunnerAddIn2010 = 6,
			TxRunnerAddIn2013 = 7,
            others = 8,
            // Editions ranked from here up are checked with <= Premium and >= ProServer;
            // ProServer and Basic are the server editions.
            Premium = 9,
            ProServer = 10,
            Basic = 11
        }

        #endregion Enumerations

        #region Variables

        private TxScript _txScript;
        private LogViewerManager _logViewerManage;
        private static object mobjLock = new object();
        private SapSystem mobjSapSystem;

        #endregion Variables

        #region Constructors

        public TxApp(Edition pobjEdition)
        {

            // The lock object is static, so concurrent constructions apply their edition to the
            // shared options one at a time.
            lock (mobjLock)
            {
                ApplicationOptions.Instance.SetObjects(pobjEdition);
            }

            mobjSapSystem = new SapSystem();
            ApplicationEdition = pobjEdition;
            _logViewerManage = new LogViewerManager();
            // Both objects must exist before this call, since TxScript receives them by reference.
            _txScript = new TxScript(ref _logViewerManage, ref mobjSapSystem);
        }

        #endregion Constructors

        #region Properties

        public LogViewerManager LogViewerManage
        {
            get { return _logViewerManage; }
            set { _logViewerManage = value; }
        }

        public TxScript TxScript
        {
            get { return _txScript; }
            set { _txScript = value; }
        }

        public static Edition ApplicationEdition { get; set; }

        #endregion Properties
    }
}
