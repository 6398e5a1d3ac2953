/*
 * Copies a server's stored service definitions, their history, auto-post records and two ROI logs
 * from an older database into a newer one, through two DataAccess objects built in the
 * constructor. A caller first runs SetVersionString to read both schema versions, because every
 * migration step branches on OldDbVersion. The caller may also set NewServerUrl and
 * NewCentralUrls, which the Modify helpers apply to each copied ServiceData row. MigrateData then
 * runs the table copies in a fixed order and reports progress on the MainForm it is given. In
 * create mode the class instead builds an empty database from a DDL script that sits beside the
 * executable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BrineRio.ServerTools.DataImporter.DBAccess;
using BrineRio.ServerTools.DataImporter.ResourceStrings;

namespace BrineRio.ServerTools.DataImporter
{
    /// <summary>
    /// Imports/Migrates data from an older version of WSPD/WSQD DB to a newer version WSPD/WSQD DB.
    /// </summary>
    public class DataImporter
    {
        #region Variables
        /// <summary>
        /// Instance of WSPD DAO.
        /// </summary>
        private DataAccess mobjOldDao;

        /// <summary>
        /// Instance of WSPD DAO.
        /// </summary>
        private DataAccess mobjNewDao;

        /// <summary>
        /// Reference to MainForm
        /// </summary>
        private MainForm mobjMainForm;
        #endregion

        /// <summary>
        /// Initializes a new instance of the DataImporter class./>
        /// </summary>
        public DataImporter(string pstrOldDbConString, string pstrNewDbConString, DataBaseType oldDbType, DataBaseType newDbType, bool blnIsCreateDbEnabled)
        {
            // In create mode only the new-database object is built. Methods that use mobjOldDao,
            // such as SetVersionString, GetCentralUrlsList and the migrations, need an instance
            // made with this flag false.
            if (blnIsCreateDbEnabled)
            {
                this.mobjNewDao = DataAccess.GetDataAccessObject(newDbType, pstrNewDbConString);
            }
            else
            {
                // Both objects exist in import mode, one per connection string, and each can be a
                // different database type.
                this.mobjOldDao = DataAccess.GetDataAccessObject(oldDbType, pstrOldDbConString);
                this.mobjNewDao = DataAccess.GetDataAccessObject(newDbType, pstrNewDbConString);
            }
        }

        #region properties
        /// <summary>
        /// Gets or sets the server version of old (10.x) database.
        /// </summary>
        public Version OldDbVersion { get; set; }

        /// <summary>
        /// Gets or sets the server version of the new database.
        /// </summary>
        public Version NewDbVersion { get; set; }

        /// <summary>
        /// Gets or sets the server url for the new Server, in case the end-point url has changed.
        /// </summary>
        public string NewServerUrl { get; set; }

        /// <summary>
        /// Gets or sets persistent Central Administrator urls and their persistent replacements
        /// </summary>
        public System.Collections.Specialized.StringDictionary NewCentralUrls { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Hands the question to the existence check of the old or the new DataAccess object,
        /// chosen by the flag. The old side needs an instance built outside create mode.
        /// </summary>
        public bool ChkIfDBExists(bool pblnIsOld)
        {
            bool blnIsExists = false;

            if (pblnIsOld)
            {
                blnIsExists = this.mobjOldDao.CheckIfDBExists();
            }
            else
            {
                blnIsExists = this.mobjNewDao.CheckIfDBExists();
            }
            return blnIsExists;
        }

        /// <summary>
        /// Answers whether the target database already holds data, looking only at the new
        /// connection.
        /// </summary>
        public bool ChkIfDataExistsInDB()
        {
            bool blnIsData = false;

            // Adds the row counts of five tables into one Total_Rows value, so a single query
            // answers the question. For example, counts of 3, 0, 10, 0 and 0 give 13 and a true
            // result.
            const string tstrQry = "SELECT (SELECT COUNT(*) FROM ServiceData) + (SELECT COUNT(*) FROM ServiceDataHistory) + (SELECT COUNT(*) FROM TransactionRoiData) + (SELECT COUNT(*) FROM QueryRoiData) + (SELECT COUNT(*) FROM AutoPostHistory) AS Total_Rows";
            DataTable tDTResult = new DataTable();

            tDTResult = this.mobjNewDao.FillDataTable(tstrQry);
            // An empty result table and a zero sum both leave the answer false.
            if (tDTResult.Rows.Count > 0 && Convert.ToInt32(tDTResult.Rows[0]["Total_Rows"]) > 0)
            {
                blnIsData = true;
            }
            return blnIsData;
        }

        /// <summary>
        /// Runs the DDL script that sits next to the running assembly against the new database and
        /// returns whether the script was run.
        /// </summary>
        public bool CreateNewDatabase(DataBaseType createDbType)
        {
            string tstrSQLFile = string.Empty;
            string tstrExistingColumns = string.Empty;
            bool blnDBExists = false, blnCreateDB = false;

            if (createDbType == DataBaseType.SQLITE)
            {
                // SQLite gets its own script file and is always created, with no existence check
                // beforehand.
                tstrSQLFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ServerDDL.sqlite.sql");
                tstrExistingColumns = File.ReadAllText(tstrSQLFile);
                // The whole script text is passed in one call to the new DataAccess object.
                this.mobjNewDao.CreateData(tstrExistingColumns);

                blnCreateDB = true;
            }
            else
            {
                tstrSQLFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ServerDDL.sql");
                // For other engines the database name is checked first.
                blnDBExists = this.mobjNewDao.CheckDatabaseName();
                tstrExistingColumns = File.ReadAllText(tstrSQLFile);

                // If the database already exists, the user sees an error box and the method
                // returns false without running the script.
                if (blnDBExists)
                {
                    MessageBox.Show(ResourceStrings.ResourceStrings.IDM_DBExists, ResourceStrings.ResourceStrings.IDC_Failure, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    this.mobjNewDao.CreateData(tstrExistingColumns);
                    blnCreateDB = true;
                }
            }
            return blnCreateDB;
        }

        /// <summary>
        /// Set the Server version strings to the respective properties.
        /// </summary>
        public void SetVersionString()
        {
            // This call is made on the old database before its version is read; the new database
            // gets no such call.
            this.mobjOldDao.RemovePasswordIfAny();
            // A null version from either side counts as a corrupt database and stops the import
            // with an exception that carries the matching resource message. Both properties must
            // be set before MigrateData runs, because every migration step compares against
            // OldDbVersion.
            this.OldDbVersion = this.mobjOldDao.SetVersionString();
            if (this.OldDbVersion == null)
            {
                throw new Exception(ResourceStrings.ResourceStrings.IDS_CorruptOldDb);
            }

            this.NewDbVersion = this.mobjNewDao.SetVersionString();
            if (this.NewDbVersion == null)
            {
                throw new Exception(ResourceStrings.ResourceStrings.IDS_CorruptNewDb);
            }
        }

        /// <summary>
        /// Gets the Central Administrator urls, which will be used for remapping FPUrls.
        /// </summary>
        public List<string> GetCentralUrlsList()
        {
            // Returns each distinct central url from the old ServiceData table, lowercased and
            // without trailing slashes. This is the same normalized form that ModifyCentralUrl and
            // ModifyScriptUrl use when they look up NewCentralUrls.
            var collectionCentralUrls = new List<string>();

            const string tstrQry = "SELECT distinct CentralUrl FROM ServiceData";
            DataTable tDTResult = new DataTable();

            // Get the list of central urls in from old database that needs to be migrated
            tDTResult = this.mobjOldDao.FillDataTable(tstrQry);
            // A null or empty result gives an empty list.
            if (tDTResult != null && tDTResult.Rows.Count > 0)
            {
                string tstrCurrentUrl = string.Empty;
                for (int i = 0; i < tDTResult.Rows.Count; i++)
                {
                    tstrCurrentUrl = tDTResult.Rows[i][0].ToString();
                    // The SQL DISTINCT can still return urls that differ only in case or a
                    // trailing slash. For example, 'A/' and 'a' both become 'a', so the Contains
                    // check below drops the second one.
                    tstrCurrentUrl = tstrCurrentUrl.ToLowerInvariant().TrimEnd('/');

                    if (!collectionCentralUrls.Contains(tstrCurrentUrl))
                    {
                        collectionCentralUrls.Add(tstrCurrentUrl);
                    }
                }
            }
            return collectionCentralUrls;
        }

        public void MigrateData(MainForm objMainForm)
        {
            // DateTime.Parse and ToString on row values both follow the thread culture. Fixing it
            // to en-US, with user overrides turned off, makes every date conversion in the
            // migration use one format whatever the machine's regional settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
            // The form is kept in a field because each private step writes its status text and
            // progress bar.
            this.mobjMainForm = objMainForm;
            // ServiceData goes first because, for old versions below 10.2,
            // MigrateServiceDataHistory reads the rows just written to the new database's
            // ServiceData rather than the old one.
            this.MigrateServiceData();
            this.MigrateServiceDataHistory();
            this.MigrateAutoPostData();
            this.MigrateTransactionRoiData();
            this.MigrateQueryRoiData();
            this.MigrateAutoPostHistory();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the whole old ServiceData table at once and inserts each row into the new table.
        /// Columns missing from older schemas get defaults, and the service url, WSDL, central url
        /// and script url are rewritten through the Modify helpers.
        /// </summary>
        private void MigrateServiceData()
        {
            this.mobjMainForm.StatusText = ResourceStrings.ResourceStrings.IDS_Migrate_ServiceData;
            this.mobjMainForm.FormProgressBar.Value = 0;

            DataTable tDTResult = new DataTable();
            var strQuery = "SELECT * FROM ServiceData";
            tDTResult = this.mobjOldDao.FillDataTable(strQuery);

            strQuery = @"INSERT INTO ServiceData(Id, ServiceName, ServiceDescription, ServiceUrl, ScriptBlob, WSDL, CentralUrl, 
                        SapServer, SapClient, SapUser, CreatedTime, CreatedUser, ScriptUrl, ScriptVersion, SystemUsageLevel, FieldMappings, GuiEnabled, EnableCache, CacheTimeout, ServiceType, ServiceStatus) 
                        VALUES(@Id, @ServiceName, @ServiceDescription, @ServiceUrl, @ScriptBlob, @WSDL, @CentralUrl, @SapServer, @SapClient, 
                        @SapUser, @CreatedTime, @CreatedUser, @ScriptUrl, @ScriptVersion, @SystemUsageLevel, @FieldMappings, @GuiEnabled, @EnableCache, @CacheTimeout, @ServiceType, @ServiceStatus)";

            var strServerUrl = string.Empty;
            // The bar's maximum is the row count of this one table; each step resets it.
            this.mobjMainForm.FormProgressBar.Maximum = tDTResult.Rows.Count;
            // One parameter dictionary is reused for every row. It is cleared at the start of each
            // pass because Add throws on a key that is already present.
            Dictionary<string, object> dictParameters = new Dictionary<string, object>();
            int intServiceType = 0;
            for (int i = 0; i < tDTResult.Rows.Count; i++)
            {
                strServerUrl = tDTResult.Rows[i]["ServiceUrl"].ToString();
                dictParameters.Clear();

                // Schemas older than 10.2 get a fresh GUID per service instead of their stored Id.
                // Only major version 10 is tested in these checks, so any other major version
                // takes the branches that read every column.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 2)
                {
                    dictParameters.Add("@Id", Guid.NewGuid().ToString());
                }
                else
                {
                    dictParameters.Add("@Id", tDTResult.Rows[i]["Id"]);
                }

                string tstrCentralUrl = tDTResult.Rows[i]["CentralUrl"].ToString();
                // Version 10.0 rows have no script or audit columns. The script comes from the
                // TxrFile column, creation is stamped with a fixed early date, and both service
                // type and status are forced to 1, which also sends ModifyServerUrl to its type-1
                // branch.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor == 0)
                {
                    dictParameters.Add("@ScriptBlob", tDTResult.Rows[i]["TxrFile"]);
                    dictParameters.Add("@SapUser", string.Empty);
                    dictParameters.Add("@CreatedTime", new DateTime(1901, 1, 1));
                    dictParameters.Add("@CreatedUser", string.Empty);
                    dictParameters.Add("@ScriptUrl", string.Empty);
                    dictParameters.Add("@ScriptVersion", string.Empty);
                    dictParameters.Add("@ServiceType", 1);
                    dictParameters.Add("@ServiceStatus", 1);
                    intServiceType = 1;
                }
                else
                {
                    dictParameters.Add("@ScriptBlob", tDTResult.Rows[i]["ScriptBlob"]);
                    dictParameters.Add("@SapUser", tDTResult.Rows[i]["SapUser"]);
                    // CreatedTime is turned to text and parsed back under the en-US culture set in
                    // MigrateData.
                    dictParameters.Add("@CreatedTime", DateTime.Parse(tDTResult.Rows[i]["CreatedTime"].ToString()));
                    dictParameters.Add("@CreatedUser", tDTResult.Rows[i]["CreatedUser"]);
                    // The raw central url is passed here; ModifyScriptUrl normalizes it itself.
                    dictParameters.Add("@ScriptUrl", this.ModifyScriptUrl(tstrCentralUrl, tDTResult.Rows[i]["ScriptUrl"].ToString()));
                    dictParameters.Add("@ScriptVersion", tDTResult.Rows[i]["ScriptVersion"]);
                    dictParameters.Add("@ServiceType", tDTResult.Rows[i]["ServiceType"]);
                    dictParameters.Add("@ServiceStatus", tDTResult.Rows[i]["ServiceStatus"]);
                    // The parsed type decides which endpoint ModifyServerUrl rebuilds. A
                    // non-numeric value throws here and stops the migration.
                    intServiceType = int.Parse(tDTResult.Rows[i]["ServiceType"].ToString());
                }

                dictParameters.Add("@ServiceName", tDTResult.Rows[i]["ServiceName"]);
                dictParameters.Add("@ServiceDescription", tDTResult.Rows[i]["ServiceDescription"]);
                // The url read at the top of the loop is rewritten only when NewServerUrl is set.
                dictParameters.Add("@ServiceUrl", this.ModifyServerUrl(strServerUrl, intServiceType));
                dictParameters.Add("@WSDL", this.ModifyWsdl(tDTResult.Rows[i]["WSDL"].ToString()));
                // The central url is remapped through NewCentralUrls only after the original text
                // has been used for the script url above.
                dictParameters.Add("@CentralUrl", this.ModifyCentralUrl(tstrCentralUrl));
                dictParameters.Add("@SAPServer", tDTResult.Rows[i]["SAPServer"]);
                dictParameters.Add("@SAPClient", tDTResult.Rows[i]["SAPClient"]);

                // Caching and GUI flags arrived in 10.3, so earlier rows get '0' for all three.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 3)
                {
                    dictParameters.Add("@GuiEnabled", "0");
                    dictParameters.Add("@EnableCache", "0");
                    dictParameters.Add("@CacheTimeout", "0");
                }
                else
                {
                    dictParameters.Add("@GuiEnabled", tDTResult.Rows[i]["GuiEnabled"]);
                    dictParameters.Add("@EnableCache", tDTResult.Rows[i]["EnableCache"]);
                    dictParameters.Add("@CacheTimeout", tDTResult.Rows[i]["CacheTimeout"]);
                }

                // Before 10.4 the usage level and field mappings are left empty.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 4)
                {
                    dictParameters.Add("@SystemUsageLevel", string.Empty);
                    dictParameters.Add("@FieldMappings", string.Empty);
                }
                else
                {
                    dictParameters.Add("@SystemUsageLevel", tDTResult.Rows[i]["SystemUsageLevel"]);
                    dictParameters.Add("@FieldMappings", tDTResult.Rows[i]["FieldMappings"]);
                }

                this.mobjNewDao.InsertData(strQuery, dictParameters);
                // After each insert the bar shows the index of that row. DoEvents pumps the form's
                // messages between inserts so the status stays visible while the loop runs.
                this.mobjMainForm.FormProgressBar.Value = i;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Fills the new ServiceDataHistory table. From 10.2 on, the old history table is copied
        /// row for row. Before 10.2 one history row per service is built from the ServiceData rows
        /// already inserted into the new database, so their ServiceId matches the fresh ids given
        /// there.
        /// </summary>
        private void MigrateServiceDataHistory()
        {
            this.mobjMainForm.StatusText = ResourceStrings.ResourceStrings.IDS_Migrate_ServiceDataHistory;
            this.mobjMainForm.FormProgressBar.Value = 0;

            DataTable tDTResult = new DataTable();
            var strQuery = string.Empty;

            bool blnIsCopiedFromServiceHistory = false;
            if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 2)
            {
                strQuery = "SELECT * FROM ServiceData";
                // This reads the new database on purpose; it depends on MigrateServiceData having
                // run first.
                tDTResult = this.mobjNewDao.FillDataTable(strQuery);
            }
            else
            {
                strQuery = "SELECT * FROM ServiceDataHistory";
                tDTResult = this.mobjOldDao.FillDataTable(strQuery);
                blnIsCopiedFromServiceHistory = true;
            }

            strQuery = @"INSERT INTO ServiceDataHistory(ServiceId, ServiceName, LastUpdatedTime, LastUpdatedUser, ServiceType, ServiceStatus) 
                                VALUES(@ServiceId, @ServiceName, @LastUpdatedTime, @LastUpdatedUser, @ServiceType, @ServiceStatus)";

            this.mobjMainForm.FormProgressBar.Maximum = tDTResult.Rows.Count;
            Dictionary<string, object> dictParameters = new Dictionary<string, object>();

            for (int i = 0; i < tDTResult.Rows.Count; i++)
            {
                dictParameters.Clear();

                // The flag records which source was read, because the two sources name the id,
                // time and user columns differently.
                if (blnIsCopiedFromServiceHistory)
                {
                    dictParameters.Add("@ServiceId", tDTResult.Rows[i]["ServiceId"]);

                    dictParameters.Add("@LastUpdatedTime", DateTime.Parse(tDTResult.Rows[i]["LastUpdatedTime"].ToString()));
                    dictParameters.Add("@LastUpdatedUser", tDTResult.Rows[i]["LastUpdatedUser"]);
                    dictParameters.Add("@ServiceStatus", tDTResult.Rows[i]["ServiceStatus"]);
                }
                else
                {
                    dictParameters.Add("@ServiceId", tDTResult.Rows[i]["Id"]);

                    // Derived rows use the service's creation time and user as the last update and
                    // get status 1.
                    dictParameters.Add("@LastUpdatedTime", DateTime.Parse(tDTResult.Rows[i]["CreatedTime"].ToString()));
                    dictParameters.Add("@LastUpdatedUser", tDTResult.Rows[i]["CreatedUser"]);
                    dictParameters.Add("@ServiceStatus", 1);
                }

                // Name and type have the same column names in both sources.
                dictParameters.Add("@ServiceName", tDTResult.Rows[i]["ServiceName"]);
                dictParameters.Add("@ServiceType", tDTResult.Rows[i]["ServiceType"]);
                this.mobjNewDao.InsertData(strQuery, dictParameters);

                this.mobjMainForm.FormProgressBar.Value = i;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Copies AutoPostHistory only from old databases at 10.3.1 or later; for earlier ones the
        /// method shows its status text and copies nothing.
        /// </summary>
        private void MigrateAutoPostHistory()
        {
            this.mobjMainForm.StatusText = ResourceStrings.ResourceStrings.IDS_Migrate_AutoPostHistory;
            this.mobjMainForm.FormProgressBar.Value = 0;

            DataTable tDTResult = new DataTable();
            var strQuery = string.Empty;

            // Version comparison treats an undefined build number as lower than any defined one.
            // So a two-part version such as 10.3 counts as below 10.3.1 and is skipped too.
            if (this.OldDbVersion >= new Version("10.3.1"))
            {
                strQuery = "SELECT * FROM AutoPostHistory";
                tDTResult = this.mobjOldDao.FillDataTable(strQuery);

                strQuery = @"INSERT INTO AutoPostHistory(SessionId, StartTime, FinishTime, ProductType, CallBackServiceUrl, Status, ExecutionError, CallBackError) 
                                VALUES(@SessionId, @StartTime, @FinishTime, @ProductType, @CallBackServiceUrl, @Status, @ExecutionError, @CallBackError)";

                this.mobjMainForm.FormProgressBar.Maximum = tDTResult.Rows.Count;
                Dictionary<string, object> dictParameters = new Dictionary<string, object>();

                for (int i = 0; i < tDTResult.Rows.Count; i++)
                {
                    dictParameters.Clear();

                    dictParameters.Add("@SessionId", tDTResult.Rows[i]["SessionId"]);

                    // Both timestamps pass through text under the en-US culture, like the other
                    // date columns.
                    dictParameters.Add("@StartTime", DateTime.Parse(tDTResult.Rows[i]["StartTime"].ToString()));
                    dictParameters.Add("@FinishTime", DateTime.Parse(tDTResult.Rows[i]["FinishTime"].ToString()));
                    dictParameters.Add("@ProductType", tDTResult.Rows[i]["ProductType"]);
                    dictParameters.Add("@CallBackServiceUrl", tDTResult.Rows[i]["CallBackServiceUrl"]);
                    dictParameters.Add("@Status", tDTResult.Rows[i]["Status"]);
                    dictParameters.Add("@ExecutionError", tDTResult.Rows[i]["ExecutionError"]);
                    dictParameters.Add("@CallBackError", tDTResult.Rows[i]["CallBackError"]);

                    this.mobjNewDao.InsertData(strQuery, dictParameters);
                    this.mobjMainForm.FormProgressBar.Value = i;
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Copies AutoPostData row by row. The session key column name, the set of inserted columns
        /// and the defaults for newer columns all depend on the old version.
        /// </summary>
        private void MigrateAutoPostData()
        {
            this.mobjMainForm.StatusText = ResourceStrings.ResourceStrings.IDS_Migrate_AutoPostData;
            this.mobjMainForm.FormProgressBar.Value = 0;

            DataTable tDTResult = new DataTable();
            var strQuery = "SELECT * FROM AutoPostData";
            // The whole table is loaded in one query; only the two ROI logs are paged.
            tDTResult = this.mobjOldDao.FillDataTable(strQuery);

            this.mobjMainForm.FormProgressBar.Maximum = tDTResult.Rows.Count;
            Dictionary<string, object> dictParameters = new Dictionary<string, object>();

            for (int i = 0; i < tDTResult.Rows.Count; i++)
            {
                dictParameters.Clear();
                // The session key column was named GUID in 10.0, Id in 10.1 and SessionId from
                // 10.2 on. Any other major version reads SessionId.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 2)
                {
                    if (this.OldDbVersion.Minor == 0)
                    {
                        dictParameters.Add("@SessionId", tDTResult.Rows[i]["GUID"]);
                    }
                    else if (this.OldDbVersion.Minor == 1)
                    {
                        dictParameters.Add("@SessionId", tDTResult.Rows[i]["Id"]);
                    }
                }
                else
                {
                    dictParameters.Add("@SessionId", tDTResult.Rows[i]["SessionId"]);
                }

                // A DBNull value prints as an empty string, so null and empty DataSource values
                // both take this path. The column is then left out of the insert. Because the
                // statement can change row by row, strQuery is reassigned on every pass.
                if (string.IsNullOrEmpty(tDTResult.Rows[i]["DataSource"].ToString()))
                {
                    strQuery = @"INSERT INTO AutoPostData(SessionId, StatusCode, ErrorMessage, CallBackServiceUrl, ProductType, CurrentStatus, WorkerId, LastUpdatedDateTime) VALUES(@SessionId, @StatusCode, @ErrorMessage, @CallBackServiceUrl , @ProductType, @CurrentStatus, @WorkerId, @LastUpdatedDateTime)";
                }
                else
                {
                    strQuery = @"INSERT INTO AutoPostData(SessionId, DataSource, StatusCode, ErrorMessage, CallBackServiceUrl, ProductType, CurrentStatus, WorkerId, LastUpdatedDateTime) VALUES(@SessionId, @DataSource, @StatusCode, @ErrorMessage, @CallBackServiceUrl , @ProductType, @CurrentStatus, @WorkerId, @LastUpdatedDateTime)";
                    dictParameters.Add("@DataSource", tDTResult.Rows[i]["DataSource"]);
                }

                dictParameters.Add("@StatusCode", tDTResult.Rows[i]["StatusCode"]);
                dictParameters.Add("@ErrorMessage", tDTResult.Rows[i]["ErrorMessage"]);

                // Up to and including 10.2 there is no callback url or product type, so they
                // become an empty string and 1.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor <= 2)
                {
                    dictParameters.Add("@CallBackServiceUrl", string.Empty);
                    dictParameters.Add("@ProductType", 1);
                }
                else
                {
                    dictParameters.Add("@CallBackServiceUrl", tDTResult.Rows[i]["CallBackServiceUrl"]);
                    dictParameters.Add("@ProductType", tDTResult.Rows[i]["ProductType"]);
                }

                // Worker tracking columns start at 10.5. Earlier rows get an empty status and
                // worker and the same fixed early date used for ServiceData.
                if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 5)
                {
                    dictParameters.Add("@CurrentStatus", string.Empty);
                    dictParameters.Add("@WorkerId", string.Empty);
                    dictParameters.Add("@LastUpdatedDateTime", new DateTime(1901, 1, 1));
                }
                else
                {
                    dictParameters.Add("@CurrentStatus", tDTResult.Rows[i]["CurrentStatus"]);
                    dictParameters.Add("@WorkerId", tDTResult.Rows[i]["WorkerId"]);
                    dictParameters.Add("@LastUpdatedDateTime", tDTResult.Rows[i]["LastUpdatedDateTime"]);
                }

                this.mobjNewDao.InsertData(strQuery, dictParameters);
                this.mobjMainForm.FormProgressBar.Value = i;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Copies the transaction ROI log in pages of 500 rows, fetching each page by offset from
        /// the old database until a page returns fewer than 500. For 1,200 rows the pages hold 500,
        /// 500 and 200, and the loop stops after the third. For exactly 1,000 rows a third, empty
        /// page is fetched and ends it.
        /// </summary>
        private void MigrateTransactionRoiData()
        {
            int intCount = 0, intOffset = 0;
            do
            {
                // The status shows the one-based page number, and the progress bar restarts for
                // every page.
                this.mobjMainForm.StatusText = string.Format(ResourceStrings.ResourceStrings.IDS_Migrate_TransactionRoiData, intOffset + 1);
                this.mobjMainForm.FormProgressBar.Value = 0;

                DataSet tDSResult = new DataSet();
                // In 10.0 the same data lives in a table named LogViewer. That name is used both
                // for the query and for finding the table in the returned DataSet.
                string tstrRoiDataTable = ((this.OldDbVersion.Major == 10) && (this.OldDbVersion.Minor == 0)) ? "LogViewer" : "TransactionRoiData";

                var strQuery = "SELECT * FROM " + tstrRoiDataTable;

                // The offset grows by 500 per page because intOffset counts pages, not rows.
                tDSResult = this.mobjOldDao.FillDataTable(strQuery, intOffset * 500, 500, tstrRoiDataTable);
                strQuery = @"INSERT INTO TransactionRoiData(TxRTitle, DataFile, ActivityDateTime, SAPSystem, SAPUser, SAPClient, 
                            RecordsUploaded, RunErrors, ReasonForRun, ManualUploadTime, ShuttleUploadTime, TimeSaved, 
                            TotalTimeSaved, RecordingMode, SAPTCode, RunFailReason, SessionId) 
                            VALUES(@TxRTitle, @DataFile, @ActivityDateTime, @SAPSystem, @SAPUser, @SAPClient, 
                            @RecordsUploaded, @RunErrors, @ReasonForRun, @ManualUploadTime, @ShuttleUploadTime, @TimeSaved, 
                            @TotalTimeSaved, @RecordingMode, @SAPTCode, @RunFailReason, @SessionId)";

                DataTable tDTResult = tDSResult.Tables[tstrRoiDataTable];
                // The page counter moves on before the rows are inserted; the next pass reads the
                // following page.
                intOffset++;
                // This count is what the loop condition tests, so a full page always triggers
                // another fetch.
                intCount = tDTResult.Rows.Count;
                this.mobjMainForm.FormProgressBar.Maximum = intCount;

                Dictionary<string, object> dictParameters = new Dictionary<string, object>();
                for (int i = 0; i < tDTResult.Rows.Count; i++)
                {
                    dictParameters.Clear();
                    dictParameters.Add("@TxrTitle", tDTResult.Rows[i]["TxrTitle"]);
                    dictParameters.Add("@DataFile", tDTResult.Rows[i]["DataFile"]);
                    dictParameters.Add("@ActivityDateTime", DateTime.Parse(tDTResult.Rows[i]["ActivityDateTime"].ToString()));
                    dictParameters.Add("@SAPSystem", tDTResult.Rows[i]["SAPSystem"]);
                    dictParameters.Add("@SAPUser", tDTResult.Rows[i]["SAPUser"]);
                    dictParameters.Add("@SAPClient", tDTResult.Rows[i]["SAPClient"]);
                    dictParameters.Add("@RecordsUploaded", tDTResult.Rows[i]["RecordsUploaded"]);
                    dictParameters.Add("@RunErrors", tDTResult.Rows[i]["RunErrors"]);
                    dictParameters.Add("@ReasonForRun", tDTResult.Rows[i]["ReasonForRun"]);
                    dictParameters.Add("@RecordingMode", tDTResult.Rows[i]["RecordingMode"]);
                    dictParameters.Add("@SAPTCode", tDTResult.Rows[i]["SAPTCode"]);
                    dictParameters.Add("@RunfailReason", tDTResult.Rows[i]["RunfailReason"]);
                    // 10.0 has no SessionId column, so an empty string is stored.
                    dictParameters.Add("@SessionId", (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor == 0) ? string.Empty : tDTResult.Rows[i]["SessionId"]);

                    // Only 10.1 stores these durations as raw tick counts. They are converted to
                    // TimeSpan text by GetCorrectTimeSpanFor102, while other versions are copied
                    // as they are.
                    if ((this.OldDbVersion.Major == 10) && (this.OldDbVersion.Minor == 1))
                    {
                        dictParameters.Add("@ManualUploadTime", this.GetCorrectTimeSpanFor102(tDTResult.Rows[i]["ManualUploadTime"]));
                        dictParameters.Add("@ShuttleUploadTime", this.GetCorrectTimeSpanFor102(tDTResult.Rows[i]["ShuttleUploadTime"]));
                        dictParameters.Add("@TimeSaved", this.GetCorrectTimeSpanFor102(tDTResult.Rows[i]["TimeSaved"]));
                        dictParameters.Add("@TotalTimeSaved", this.GetCorrectTimeSpanFor102(tDTResult.Rows[i]["TotalTimeSaved"]));
                    }
                    else
                    {
                        dictParameters.Add("@ManualUploadTime", tDTResult.Rows[i]["ManualUploadTime"]);
                        dictParameters.Add("@ShuttleUploadTime", tDTResult.Rows[i]["ShuttleUploadTime"]);
                        dictParameters.Add("@TimeSaved", tDTResult.Rows[i]["TimeSaved"]);
                        dictParameters.Add("@TotalTimeSaved", tDTResult.Rows[i]["TotalTimeSaved"]);
                    }

                    this.mobjNewDao.InsertData(strQuery, dictParameters);
                    this.mobjMainForm.FormProgressBar.Value = i;
                    Application.DoEvents();
                }
            } while (intCount == 500);
        }

        /// <summary>
        /// Uses the same paging scheme as MigrateTransactionRoiData, but over QueryRoiData.
        /// </summary>
        private void MigrateQueryRoiData()
        {
            // 10.0 has no QueryRoiData table, so nothing is done for it, not even a status update.
            if ((this.OldDbVersion.Major == 10) && (this.OldDbVersion.Minor == 0))
            {
                return;
            }

            int intCount = 0, intOffset = 0;
            do
            {
                this.mobjMainForm.FormProgressBar.Value = 0;
                this.mobjMainForm.StatusText = string.Format(ResourceStrings.ResourceStrings.IDS_Migrate_QueryRoidata, intOffset + 1);

                DataSet tDSResult = new DataSet();
                const string tstrRoiDataTable = "QueryRoiData";
                var strQuery = "SELECT * FROM " + tstrRoiDataTable;

                // Pages of 500 rows are read by offset, and the returned DataSet table carries the
                // name given in the last argument.
                tDSResult = this.mobjOldDao.FillDataTable(strQuery, intOffset * 500, 500, tstrRoiDataTable);
                strQuery = @"INSERT INTO QueryRoiData(QueryFileName, OutputFileName, SAPSystem, SAPUser, SAPClient, TalberenUserName, 
                              DateTimeOfRun, TimeToExecute, NumberOfRecords, ReasonForRun, TablesUsed, SessionId) 
                              VALUES(@QueryFileName, @OutputFileName, @SAPSystem, @SAPUser, @SAPClient, @TalberenUserName, @DateTimeOfRun, 
                              @TimeToExecute, @NumberOfRecords, @ReasonForRun, @TablesUsed, @SessionId)";

                DataTable tDTResult = tDSResult.Tables[tstrRoiDataTable];
                intOffset++;
                intCount = tDTResult.Rows.Count;
                this.mobjMainForm.FormProgressBar.Maximum = intCount;

                Dictionary<string, object> dictParameters = new Dictionary<string, object>();
                for (int i = 0; i < tDTResult.Rows.Count; i++)
                {
                    dictParameters.Clear();
                    dictParameters.Add("@QueryFileName", tDTResult.Rows[i]["QueryFileName"]);
                    dictParameters.Add("@OutputFileName", tDTResult.Rows[i]["OutputFileName"]);
                    dictParameters.Add("@SAPsystem", tDTResult.Rows[i]["SAPsystem"]);
                    dictParameters.Add("@SAPUser", tDTResult.Rows[i]["SAPUser"]);
                    dictParameters.Add("@SAPClient", tDTResult.Rows[i]["SAPClient"]);
                    dictParameters.Add("@TalberenUserName", tDTResult.Rows[i]["TalberenUserName"]);
                    // The run time passes through text under the en-US culture like the other
                    // dates.
                    dictParameters.Add("@DateTimeOfRun", DateTime.Parse(tDTResult.Rows[i]["DateTimeOfRun"].ToString()));
                    dictParameters.Add("@NumberOfRecords", tDTResult.Rows[i]["NumberOfRecords"]);
                    dictParameters.Add("@ReasonForRun", tDTResult.Rows[i]["ReasonForRun"]);
                    dictParameters.Add("@TablesUsed", tDTResult.Rows[i]["TablesUsed"]);
                    dictParameters.Add("@SessionId", tDTResult.Rows[i]["SessionId"]);

                    // As in the transaction log, only 10.1 keeps the execution time as ticks.
                    if ((this.OldDbVersion.Major == 10) && (this.OldDbVersion.Minor == 1))
                    {
                        dictParameters.Add("@TimeToExecute", this.GetCorrectTimeSpanFor102(tDTResult.Rows[i]["TimeToExecute"]));
                    }
                    else
                    {
                        dictParameters.Add("@TimeToExecute", tDTResult.Rows[i]["TimeToExecute"]);
                    }

                    this.mobjNewDao.InsertData(strQuery, dictParameters);
                    this.mobjMainForm.FormProgressBar.Value = i;
                    Application.DoEvents();
                }
            }
            while (intCount == 500);
        }

        /// <summary>
        /// Updates ServerUrl value based on any ServerUrl changes.
        /// </summary>
        private string ModifyServerUrl(string pstrOldServerUrl, int pintServiceType)
        {
            // Without a NewServerUrl the stored url is returned unchanged. Otherwise the base and
            // service path are replaced and everything from the first '/?' onward is kept. With
            // NewServerUrl N and an old url ending in '/?x=1', a type-1 service becomes N +
            // '/formsservice.svc/?x=1'.
            var tstrServerUrl = pstrOldServerUrl;

            if (!(string.IsNullOrEmpty(this.NewServerUrl)))
            {
                if (pintServiceType == 1)
                {
                    tstrServerUrl = this.NewServerUrl + "/formsservice.svc" + pstrOldServerUrl.Substring(pstrOldServerUrl.IndexOf("/?"));
                }
                else if (pintServiceType == 2)
                {
                    tstrServerUrl = this.NewServerUrl + "/queryservice.svc" + pstrOldServerUrl.Substring(pstrOldServerUrl.IndexOf("/?"));
                }
            }

            return tstrServerUrl;
        }

        /// <summary>
        /// Updates CentralAdminUrl value based on any CentralAdminUrl changes.
        /// </summary>
        private string ModifyCentralUrl(string pstrOldUrl)
        {
            // The value returned when nothing is remapped is the original text, not the normalized
            // key.
            string tstrCentralUrl = pstrOldUrl;

            if (this.NewCentralUrls != null)
            {
                // The lookup key is normalized the same way as in GetCentralUrlsList: lowercase,
                // with trailing slashes removed.
                pstrOldUrl = pstrOldUrl.ToLowerInvariant().TrimEnd('/');
                // An entry that maps a url to itself counts as no change.
                if (this.NewCentralUrls.ContainsKey(pstrOldUrl) && this.NewCentralUrls[pstrOldUrl] != pstrOldUrl)
                {
                    tstrCentralUrl = this.NewCentralUrls[pstrOldUrl];
                }
            }

            return tstrCentralUrl;
        }

        /// <summary>
        /// Updates ScriptUrl value based on any CentralAdminUrl changes.
        /// </summary>
        private string ModifyScriptUrl(string pstrOldUrl, string pstrOldScriptUrl)
        {
            // An empty script url or a missing map returns the input unchanged.
            string tstrScriptUrl = pstrOldScriptUrl;

            if (!string.IsNullOrEmpty(pstrOldScriptUrl) && this.NewCentralUrls != null)
            {
                pstrOldUrl = pstrOldUrl.ToLowerInvariant().TrimEnd('/');
                if (this.NewCentralUrls.ContainsKey(pstrOldUrl) && this.NewCentralUrls[pstrOldUrl] != pstrOldUrl)
                {
                    // Finds the normalized central url inside the script url, ignoring case, keeps
                    // only what follows it, and puts the new central url without its trailing
                    // slash in front. With central 'A/' mapped to 'B/' and script url 'A/s/f', the
                    // key is 'a', the match is at 0, the tail is '/s/f', and the result is
                    // 'B/s/f'.
                    int tintStartIndex = pstrOldScriptUrl.IndexOf(pstrOldUrl, StringComparison.InvariantCultureIgnoreCase);
                    // If the central url does not occur in the script url, the script url is
                    // returned unchanged.
                    if (tintStartIndex > -1)
                    {
                        tstrScriptUrl = pstrOldScriptUrl.Substring(tintStartIndex + pstrOldUrl.Length);
                        tstrScriptUrl = this.NewCentralUrls[pstrOldUrl].TrimEnd('/') + tstrScriptUrl;
                    }
                }
            }

            return tstrScriptUrl;
        }

        /// <summary>
        /// Update WSDL content endpoint url to match the new deployment base url.
        /// </summary>
        private string ModifyWsdl(string strWsdl)
        {
            // Only WSDL from versions below 10.2 is rewritten. The location attribute of the SOAP
            // address is replaced with a token naming the deployment path, and newer WSDL text is
            // returned as stored.
            if (this.OldDbVersion.Major == 10 && this.OldDbVersion.Minor < 2)
            {
                // Any failure while parsing or walking the document, such as an empty string or a
                // missing element, leaves the WSDL text as it came in.
                try
                {
                    XDocument xDoc = XDocument.Parse(strWsdl);
                    XNamespace ns = "http://schemas.xmlsoap.org/wsdl/";
                    XNamespace ns1 = "http://schemas.xmlsoap.org/wsdl/soap/";
                    // Element returns only the first matching child at each level, so in a WSDL
                    // with several services or ports only the first address is changed.
                    var serviceAddress = xDoc.Root.Element(ns + "service").Element(ns + "port").Element(ns1 + "address");
                    serviceAddress.Attribute("location").Value = "{WinshutleServer_DeploymentPath}/basic";
                    
                    // The modified document is written back as text, so the stored WSDL is
                    // reformatted by XDocument.
                    strWsdl = xDoc.ToString();
                }
                catch
                {
                }
            }

            return strWsdl;
        }

        /// <summary>
        /// Gets the ticks value which can be stored in new DB's TimeSpan record.
        /// </summary>
        /// <param name="objValue">Total ticks value</param>
        /// <returns>String version of Timespan object</returns>
        private string GetCorrectTimeSpanFor102(object objValue)
        {
            // Turns a stored tick count into TimeSpan text. For example, 600000000 ticks, which is
            // 60 seconds at 10,000,000 ticks per second, gives '00:01:00'.
            string tstrTimeSpan = string.Empty;
            if (objValue != null)
            {
                tstrTimeSpan = objValue.ToString();
                long tTotalTicks = 0;
                // A null, a DBNull (which prints as empty), a non-numeric value or zero all give
                // an empty string, because a failed TryParse leaves the count at 0.
                long.TryParse(tstrTimeSpan, out tTotalTicks);
                tstrTimeSpan = tTotalTicks == 0 ? string.Empty : new TimeSpan(tTotalTicks).ToString();
            }

            return tstrTimeSpan;
        }
        #endregion
    }
}
