namespace ShuttleEngine.AppOptions
{
    using ShuttleEngine.ShuttleFile;

    /// <summary>
    /// The engine's options, one set per process. Each group keeps the defaults of its own class;
    /// TxApp fills the edition-dependent groups through SetObjects.
    /// </summary>
    public sealed class ApplicationOptions
    {
        /// <summary>
        /// The program the engine runs in. None (0) is the 32-bit client.
        /// </summary>
        public enum RunAsAppType
        {
            None,
            ShuttleApp,
            ExcelApp,
            ConnectApp,
            EnterpriseApp,
            DesktopApp,
            StandardApp,
            RalneDorApp,
            ShuttleAccess,
            Custom,
            Both
        }

        private static readonly ApplicationOptions _instance = new ApplicationOptions();

        private ApplicationOptions()
        {
            DataSourceDefaults = new DataSourceDefaults();
            SapDefaults = new SapDefaults();
            PathDefaults = new PathDefaults();
            TraceDefaults = new TraceDefaults();
            ProductionServerDefaults = new ProductionServerDefaults();
            LogHeaderDetails = new LogHeaderDetails();
            InternalMailSettings = new InternalMailSettings();
            GoogledocSettingsobj = new GoogleDocSettings();
            GuiScriptingServerChannelTimeout = 5;
        }

        public static ApplicationOptions Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Sets up the groups that depend on the edition of the calling tool.
        /// </summary>
        public void SetObjects(TxApp.Edition pEdition)
        {
            MsOfficeStructure = new MsOfficeStructure(pEdition);
            ShuttleRule = new ShuttleRule();
        }

        public bool IsWebServiceCall { get; set; }

        public RunAsAppType LastRunAsAppType { get; set; }

        /// <summary>
        /// Folder of BapiRule.xml; empty means beside the engine.
        /// </summary>
        public string XmlRulesFilePath { get; set; }

        /// <summary>
        /// Attempts, about a second apart, to reach the GUI scripting server.
        /// </summary>
        public int GuiScriptingServerChannelTimeout { get; set; }

        public DataSourceDefaults DataSourceDefaults { get; private set; }

        public SapDefaults SapDefaults { get; private set; }

        public PathDefaults PathDefaults { get; private set; }

        public TraceDefaults TraceDefaults { get; private set; }

        public MsOfficeStructure MsOfficeStructure { get; set; }

        public ProductionServerDefaults ProductionServerDefaults { get; private set; }

        public LogHeaderDetails LogHeaderDetails { get; private set; }

        public InternalMailSettings InternalMailSettings { get; private set; }

        public GoogleDocSettings GoogledocSettingsobj { get; private set; }

        public ShuttleRule ShuttleRule { get; private set; }
    }
}
