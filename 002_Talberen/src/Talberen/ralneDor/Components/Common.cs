using System;
using System.Data.SqlClient;
using System.ComponentModel;


namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// These are the destination names for transaction files. The query destinations in the next
    /// set use different spellings ("Excel" against "MSExcel"), so neither set can be used to look
    /// up the other.
    /// </summary>
    public struct DestinationType
    {
        public const string MSExcel = "MSExcel";
        public const string MSAccess = "MSAccess";
        /// <summary>
        /// The value's casing ("XMLForms") differs from the member name. Comparisons against it
        /// must use the value, not the member name.
        /// </summary>
        public const string XMLforms = "XMLForms";
    }

    public struct QueryDestinationType
    {
        public const string Excel = "Excel";
        public const string Access = "Access";
        public const string XML = "XML";
        public const string Text = "Text";
        public const string SQL = "SQL";
    }

    /// <summary>
    /// These are column names of the login result table. The two v15 variants live beside the base
    /// columns and do not replace them.
    /// </summary>
    internal struct LoginColumns
    {
        public const string SiteExists = "SiteExists";
        public const string SiteExistsError = "SiteExistsError";
        public const string SiteExistsv15 = "SiteExistsv15";
        public const string SiteExistsErrorv15 = "SiteExistsErrorv15";
        public const string SPVersion = "SPVersion";
        public const string SiteID = "SiteID";
        public const string RalneDorLicenseOnly = "ralneDorLicenseOnly";
        public const string Authenticated = "authenticated";
    }

    internal struct LoginTableNames
    {
        public const string SiteExists = "SiteExists";
        public const string UserDefaults = "UserDefaults";
        public const string UserDefaultsInfo = "UserDefaultsInfo";
        public const string UserRoles = "UserRoles";
        public const string ProficiencyLevelSettings = "ProficiencyLevelSettings";
    }


    /// <summary>
    /// File types
    /// </summary>
    public struct FileTypes
    {
        public const string ShuttleFiles = "ShuttleFiles";
        public const string DataFiles = "DataFiles";
        public const string DataTemplates = "DataTemplates";
        public const string QueryFiles = "QueryFiles";
        public const string QueryTemplates = "QueryTemplates";
        /// <summary>
        /// This value differs from the member name. A lookup keyed on "SupportingFiles" will not
        /// match it.
        /// </summary>
        public const string SupportingFiles = "SupportingDocs"; // For shuttle files, it is 'Supporting Doc' for queries 'Supporting File' need to compare the same
        public const string QueryInputFiles = "QueryInputFiles";
        /// <summary>
        /// This value differs from the member name. A lookup keyed on "WorkflowPackages" will not
        /// match it.
        /// </summary>
        public const string WorkflowPackages = "SolutionPackages";
    }

    /// <summary>
    /// Controls the calling of the Submit wizard
    /// SO we have 4 forms with a left hand navigation for the wizard
    /// </summary>
    public enum CallingSubmitWizard
    {
        /// <summary>
        /// These are plain values 1 to 4, not bit flags. Combining them with | gives another member
        /// or a value that is not defined.
        /// </summary>
        ShuttleWizard = 0x0001,
        DataWizard = 0x0002,
        QueryWizard = 0x0003,
        ShuttleRepublishWizard = 0x0004
    }

    /// <summary>
    /// Document Library Titles
    /// </summary>
    internal struct DoclibTitles
    {
        /// <summary>
        /// These are display titles of the libraries. They are separate from the URL names in
        /// DoclibURLs, and for the same member the two often differ in casing and wording.
        /// </summary>
        public const string ShuttleFiles = "TRANSACTION Scripts";
        public const string DataFiles = "Data Files";
        public const string QueryFiles = "QUERY scripts";
        public const string QueryTemplates = "Query Templates";
        public const string SupportingFiles = "Supporting Files";
        public const string QueryInputFiles = "Query Input Files";
        public const string RunCompletedDataFiles = "Completed Data Files";
        public const string MultiplralneDorFiles = "Multiple TRANSACTION Scripts";
        public const string CentralZipFiles = "Central Zip Files";
        public const string DataDictionaries = "Data Dictionaries";
        public const string MultipleQUERYScripts = "Multiple QUERY Scripts";
        public const string QUERYDataFiles = "QUERY Data Files";
        public const string DataTemplate = "Data Templates";
        public const string WorkflowPackages = "Solution Packages";
    }

    /// <summary>
    /// Document Library Urls
    /// </summary>
    internal struct DoclibURLs
    {
        /// <summary>
        /// These are the URL names of the libraries. Several differ from their titles, such as
        /// CENTRALZipFiles against "Central Zip Files". Build paths from this set and not from the
        /// titles.
        /// </summary>
        public const string CentralZipFiles = "CENTRALZipFiles";
        public const string RunCompletedDataFiles = "RunCompletedDataFiles";
        public const string DataDictionaries = "DataDictionaries";
        public const string DataFiles = "DataFiles";
        public const string MultipleQUERYScripts = "MultipleQueryFiles";
        public const string MultiplralneDorFiles = "MultiplralneDorFiles";
        public const string QUERYDataFiles = "QueryDataFiles";
        public const string QueryInputFiles = "QueryInputFiles";
        public const string QueryFiles = "QueryFiles";
        public const string QueryTemplates = "QueryTemplates";
        public const string SupportingFiles = "SupportingFiles";
        public const string ShuttleFiles = "ShuttleFiles";
        /// <summary>
        /// Unlike the other URL values, this one keeps the space from its title.
        /// </summary>
        public const string DataTemplate = "Data Templates";
        public const string WorkflowPackages = "SolutionPackages";
    }

    /// <summary>
    /// SharePoint Versions
    /// </summary>
    public enum EnumSPVersion
    {
        /// <summary>
        /// The version string is kept in the Description attribute and read from there. Numbering
        /// starts at 1, so default(EnumSPVersion) is 0 and matches no member.
        /// </summary>
        [Description("12.0.0.0")]
        V12 = 1,

        [Description("14.0.0.0")]
        V14 = 2,

        [Description("15.0.0.0")]
        V15 = 3
    }

    public enum EnumServerVersion
    {
        /// <summary>
        /// The numeric values rise in release order, so comparing members with &lt; or &gt; follows
        /// release order. Put a new release after V1061 with the next number instead of inserting
        /// it in the middle.
        /// </summary>
        [Description("10.0")]
        V100 = 1,

        [Description("10.1")]
        V101 = 2,

        [Description("10.2")]
        V102 = 3,

        [Description("10.3")]
        V103 = 4,

        /// <summary>
        /// Dotted releases like 10.3.1 get their own member. The member name drops the dots, and
        /// only the Description gives the real version text.
        /// </summary>
        [Description("10.3.1")]
        V1031 = 5,

        [Description("10.4")]
        V104 = 6,

        [Description("10.5")]
        V105 = 7,

        [Description("10.6")]
        V106 = 8,

        [Description("10.6.1")]
        V1061 = 9,
    }

    /// <summary>
    /// This holds only one member, and it starts at 1. An unset value (0) matches nothing.
    /// </summary>
    public enum EnumzalteViaVersion
    {
        [Description("10.6")]
        V106 = 1,
    }

    /// <summary>
    /// XML Columns
    /// </summary>
    public struct XMLColumns
    {
        public const string FilePath = "FilePath";
        public const string FileVersion = "FileVersion";
        public const string FileName = "FileName";
        public const string LinkFileName = "LinkFileName";
        public const string TCode = "TCode";
        public const string DataReviewProcess = "DataReviewProcess";
        public const string LocalPath = "LocalPath";
        public const string InputFiles = "InputFiles";
        public const string TablesUsed = "TablesUsed";
        public const string RecordingMode = "RecordingMode";
        public const string IsDocumentUploadType = "IsDocumentUploadType";
    }

    /// <summary>
    /// Notify Action columns For Shuttle Files
    /// </summary>
    public struct NotifyActionEventArgsColumn
    {
        public const string ShuttleFileVersion = "ShuttleFileVersion";
        public const string ShuttleFileTitle = "ShuttleFileTitle";
        public const string XL_FileName = "XL_FileName";
        public const string XL_SheetName = "XL_SheetName";
        public const string ReturnValue = "ReturnValue";
        public const string LinkedShuttleFile = "LinkedShuttleFile";
        public const string SheetName = "SheetName";
        public const string SAPObject = "SAPObject";
        public const string RecordingMode = "RecordingMode";
        public const string ShuttleFileDescription = "ShuttleFileDescription";
        public const string ShuttleFileName = "ShuttleFileName";
        public const string ShuttleFileServerPath = "ShuttleFileServerPath";
        public const string Exception = "Exception";
        public const string WriteHeaders = "WriteHeaders";
        public const string IsMultiSheetfile = "IsMultiSheetfile";
        public const string IsDocumentUploadType = "IsDocumentUploadType";
    }

    /// <summary>
    /// Notify Action columns For Query Files 
    /// </summary>
    public struct NotifyActionEventArgsColumn_QS
    {
        public const string QueryFileVersion = "QueryFileVersion";
        public const string QueryFileTitle = "QueryFileTitle";
        public const string XL_FileName = "XL_FileName";
        public const string XL_SheetName = "XL_SheetName";
        public const string ReturnValue = "ReturnValue";
        public const string SheetName = "SheetName";
        public const string QueryFileDescription = "QueryFileDescription";
        public const string QueryFileName = "QueryFileName";
        public const string QueryFileServerPath = "QueryFileServerPath";
    }

    /// <summary>
    /// These are preference keys. Some are mixed case and some are all capitals, so a lookup that
    /// is case-sensitive must use the values exactly as written here.
    /// </summary>
    public struct SitePrefrences
    {
        public const string AllowSelfApproval = "AllowSelfApproval";
        public const string CollaborationMode = "CollaborationMode";
        public const string ShuttleFileApproval = "ShuttleFileApproval";
        public const string DomainGroup = "DomainGroup";
        public const string TrackNoDataReviewProcess = "TrackNoDataReviewProcess";
        public const string ArchiveDataFile = "ArchiveDataFile";
        public const string RunOnErrors = "RunOnErrors";
        public const string RunReasonRequired = "RunReasonRequired";
        public const string ReviewProcessId = "ReviewProcessId";
        public const string CentralizedDataDictionaryAdmin = "CentralizedDataDictionaryAdmin";
        public const string EnableAdaptiveQueryThrottling = "EnableAdaptiveQueryThrottling";
        /// <summary>
        /// This member name does not match its upper-case value. Search for the value when tracing
        /// where the key is used.
        /// </summary>
        public const string QueryFileApproval = "QUERYFILEAPPROVAL";
        public const string AutoPost = "ALLOWAUTOPOST";
        public const string AllowDesktopScheduling = "ALLOWDESKTOPSCHEDULING";
        public const string AllowDesktopScheduling_Excel = "AllowDesktopScheduling_Excel";
        public const string AllowDesktopScheduling_Xml = "AllowDesktopScheduling_Xml";
        public const string AllowDesktopScheduling_Access = "AllowDesktopScheduling_Access";
        public const string AllowDesktopScheduling_Text = "AllowDesktopScheduling_Text";
        public const string ManageStringPadding = "ManageStringPadding";
        public const string AllowRevisionOfFiles = "AllowRevisionOfFiles";



    }

    /// <summary>
    /// Server rinner tabel colums
    /// </summary>
    public struct ServerRunnerTableColumn
    {
        public const string ProductID = "ProductID";
        public const string SERVERRUNNERURL = "SERVERRUNNERURL";
    }

    #region Query Scripts

    /// <summary>
    /// Every field defaults to false or 0 in an unset instance. That includes MaxTablesInQB, so a
    /// table limit of 0 is what a default instance carries.
    /// </summary>
    public struct QsDeveloperMetaData
    {
        // 'qsDeveloper Project Specific
        public bool IsDDA;

        public bool IsSystemPostDesignerQuery;

        //'Designer QBD Specific
        public bool JoinCreationDeletionAllowed;
        public bool ClusterPoolJoinsAllowed;
        /// <summary>
        /// This is the largest number of tables in the query builder. It is 0 until it is set.
        /// </summary>
        public int MaxTablesInQB;
        public bool EnableQueryCreationOnInfoset;
        public bool EnableLeftOuterJoin;
        public bool AllowManualJoinMismatchField;
    }

    /// <summary>
    /// Query server path table columns
    /// </summary>
    public struct Qs_ServerPathTableColumn
    {
        public const string LocalPath = "LocalPath";
        public const string ServerPath = "ServerPath";
        public const string QueryFileName = "QueryFileName";
    }

    /// <summary>
    /// Passed from Ralnedor to query scripts 
    /// </summary>
    public struct Qs_RalnedorEventOutTableColumn
    {

        public const string ReturnValue = "ReturnValue";
        public const string Error = "Error";
        public const string MaxResultRows = "MaxResultRows";
        public const string TimeOut = "TimeOut";
        public const string Exception = "Exception";
        public const string DataSourceName = "DataSourceName";
        public const string SAPServerType = "SAPServerType";

    }

    #endregion

    internal struct UserDefaultsColumns
    {
        public const string Type = "Type";
        public const string ParentLibTitle = "ParentLibTitle";
        public const string ParentLibId = "ParentLibId";
    }

    /// <summary>
    /// These are column names of the query run log. They are internal to this assembly.
    /// </summary>
    internal struct QS_LogColumns
    {
        /// <summary>
        /// The name of the QueryFile 
        /// </summary>
        public const string QueryFileName = "QueryFileName";

        /// <summary>
        /// SAP User under whose ID the scenario was run
        /// </summary>
        public const string SAPUser = "SAPUser";

        /// <summary>
        /// DateTime of Run
        /// </summary>
        public const string DateTimeOfRun = "DateTimeOfRun";

        /// <summary>
        /// The server on which the SAP Business system resides
        /// </summary>
        public const string SAPSystem = "SAPSystem";

        /// <summary>
        /// Number of Records extracted
        /// </summary>
        public const string NumberOfRecords = "NumberOfRecords";

        /// <summary>
        /// Time to extract data
        /// </summary>
        public const string TimeToExecute = "TimeToExecute";

        /// <summary>
        /// Where is the file stored
        /// </summary>
        public const string ResultFileName = "ResultFileName";

        /// <summary>
        /// for 'Reason for Run'
        /// </summary>
        public const string ReasonForRun = "ReasonForRun";

        /// <summary>
        /// SAP client on which the scenario was run
        /// </summary>
        public const string SAPClient = "SAPClient";

        /// <summary>
        /// Sits primary id column in Site Config_S table
        /// </summary>
        public const string SiteConfigId = "SiteConfigId";

        /// <summary>
        /// Report ID
        /// </summary>
        public const string ReportID = "ReportID";

        /// <summary>
        /// The Name of the Shuttle User
        /// </summary>
        public const string ShuttleUserName = "ShuttleUserName";

        /// <summary>
        /// The IP address of the ralneDor user
        /// </summary>
        public const string SQLShuttleIP = "SQLShuttleIP";

        /// <summary>
        /// The System Usage Level For the Run
        /// </summary>
        public const string SystemUsageLevel = "SystemUsageLevel";

        /// <summary>
        /// The Unattended Run Log ID     
        /// </summary>
        public const string UnAttendedLogID = "UnAttendedLogID";

        /// <summary>
        /// The same name appears in RalnedorEventOutTableColumn_QS and XMLColumns.
        /// </summary>
        public const string TablesUsed = "TablesUsed";
    }
    /// <summary>
    /// These are column names of the SAP server configuration table. They include UserName and
    /// Password, so rows read with these columns can carry credentials.
    /// </summary>
    public struct SAPServersConfigurationColumns
    {
        public const string SAPServerConfigId = "SAPServerConfigId";
        public const string ID = "ID";
        public const string SiteConfigId = "SiteConfigId";
        public const string ServerTypeId = "ServerTypeId";
        public const string SAPServerConfigurationDetailsID = "SAPServerConfigurationDetailsID";
        public const string Description = "Description";
        public const string SystemId = "SystemId";
        public const string Client = "Client";
        public const string SystemName = "SystemName";
        public const string LogonType = "LogonType";
        public const string AppServerAddress = "AppServerAddress";
        public const string SystemNumber = "SystemNumber";
        public const string MsgServerGroup = "MsgServerGroup";
        public const string MsgServerAddress = "MsgServerAddress";
        public const string RouterString = "RouterString";
        public const string EPUrl = "EPUrl";
        public const string EPLogonUsing = "EPLogonUsing";
        public const string SNCMode = "SNCMode";
        public const string SNCPartnerName = "SNCPartnerName";
        public const string SNCLib = "SNCLib";
        public const string SNCMyName = "SNCMyName";
        public const string SNCQop = "SNCQop";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string Language = "Language";
    }

    // These strings match the property names in the server control features.WSC
    public struct ServerControlledFeturesKey
    {
        /// <summary>
        /// The one-letter values must stay exactly as they are, because the existing comment ties
        /// them to server property names. The order here does not follow the letter order.
        /// </summary>
        public const string BackupSAPData = "b";
        public const string RunNotPosted = "c";
        public const string AutoUpdate = "d";
        public const string ProductionServerWarning = "e";
        public const string DefaultSAPLogonLangauge = "f";
        public const string RememberLastLogonPassword = "a";
    }

    /// <summary>
    /// None is 1, not 0. default(SAPServer) is therefore 0, which is not a member, and needs its
    /// own handling.
    /// </summary>
    public enum SAPServer
    {
        None = 1,
        Production = 2,
        NonProduction = 3,
    }

    /// <summary>
    /// These are upper-case string forms of the server kinds. They are kept apart from the
    /// SAPServer enum, and the shown code does not map one to the other.
    /// </summary>
    public struct SAPServerType
    {
        public const string Production = "PRODUCTION";
        public const string NonProduction = "NONPRODUCTION";
    }


    /// <summary>
    /// Product ids sent to the central site. The editions' own ids 1001 to 1004 are set as
    /// numbers in Connection; these two follow them.
    /// </summary>
    public enum EnumProductId
    {
        PBx = 1005,
        Workflow = 1006,
    }

    /// <summary>
    /// The central site's server release, numbered as in EnumServerVersion (V6 is 10.4), compared
    /// with &gt;= to pick a web method.
    /// </summary>
    public enum EnumVersion
    {
        V6 = 6,
    }

    /// <summary>
    /// How the connection authenticates. Default (0) uses the logged-on Windows account; Network
    /// uses the user name and password given. The names are written into the connection string.
    /// </summary>
    public enum EnuCredentialsType
    {
        Default = 0,
        Network = 1,
    }

}
