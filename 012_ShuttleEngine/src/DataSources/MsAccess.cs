/*
 * Reads rows from a Microsoft Access database file through OLE DB, and writes values and log
 * messages back to it, for the engine's DataSource interface. Reading starts in GetNextRow. Its
 * first call fills one DataSet table from a query built of the mapped columns, then walks that
 * table with a per-table row position. The do-while overload adds line-item tables filtered by the
 * current header row, and tables are dropped again as they run out. mobjDataSet,
 * mobjDataAdapterSet, maintRowPos and mintTblCounter must stay index-aligned, because Read,
 * WriteLog, WriteValidatedLog and Write all reach the row just returned through them. Writes go
 * back through OleDbCommandBuilder updates, which need a primary key.
 */
#region Imports

using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;

using ShuttleEngine.CommandManager;
using ShuttleEngine.AppOptions;
using ADOX;
using ShuttleEngine.ShuttleFile;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ShuttleEngine.Resource;

#endregion

namespace ShuttleEngine.DataSources
{
    /// <summary>
    /// Ms Access data source
    /// </summary>
    public sealed class MsAccess : DataSource
    {
        //Constants
        private const short CShtDTWriteRow = 1;
        /// <summary>
        /// Returned by IndexOf and IndexOfAny lookups that find nothing, and marks mintTblCounter
        /// before any table is loaded. It is the same -1 as CintNoRecordFound, and the code
        /// compares the two interchangeably.
        /// </summary>
        private const int CintNoTableFound = -1;
        /// <summary>
        /// Row-position value meaning the table has no current row, either because it is exhausted
        /// or because it was never read. It is also the starting value of every slot in
        /// mintTempRowPosValidate.
        /// </summary>
        private const int CintNoRecordFound = -1;

        //Local Storage
        private bool mReadonly;
        /// <summary>
        /// Single connection shared by every query here. OpenConnection reopens it on demand
        /// through OpenDatasource, and LaunchApplication, GeneratePreview and the do-while overload
        /// close it.
        /// </summary>
        private OleDbConnection mobjConnection;
        /// <summary>
        /// Result buffer reused by GetTableList, GetFieldList and GetLogFieldList. Each call
        /// assigns a new array, and the array handed back is the very object this field holds until
        /// the next call replaces it.
        /// </summary>
        private string[] mstrArrReturnValue;
        private short mshtCounter;
        private object[] mobjArrRestriction;
        private DataTable mobjDataTable;
        /// <summary>
        /// Working set of loaded tables. Index 0 is the header table filled by the first GetNextRow
        /// call, and higher indexes are line-item tables added by the do-while overload.
        /// </summary>
        private DataSet mobjDataSet;
        private OleDbDataAdapter mobjDataAdapter;
        private OleDbCommandBuilder mobjCmdBuilder;
        /// <summary>
        /// Adapters kept at the same index as the dataset table each one filled. This lets
        /// UpdateDataSource, WriteLog and the validated-log writers push edits of table n back
        /// through adapter n.
        /// </summary>
        private ArrayList mobjDataAdapterSet;
        /// <summary>
        /// Per-table index of the next row GetNextRow will read. The row last handed out is
        /// therefore at position minus one, and CintNoRecordFound marks a finished table.
        /// </summary>
        private int[] maintRowPos;
        /// <summary>
        /// Saved row positions per table, set by StoreRowCounterForValidate and used by the
        /// three-argument Read. CintNoRecordFound in a slot means nothing has been saved for that
        /// table.
        /// </summary>
        private int[] mintTempRowPosValidate;
        /// <summary>
        /// Index of the active table in mobjDataSet. It stays at CintNoTableFound until the first
        /// GetNextRow, and drops back one level each time a table runs out.
        /// </summary>
        private int mintTblCounter;
        //Added for header and multiple line item recording
        private short mshtCreatedDataTable;

        /*Text fied is used as backup of SAP data when reading 
         * in the EXCELLL and MS ACCESS data source
         */
        private string pRIMARY_KEY = "PrimKey";  //key for Text field

        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);  //Debug Log


        /// <summary>
        /// Saved values of mintTblCounter, pushed by PushTableCounter and restored by
        /// PopTableCounter, so nested loops can return to the table that was active before them.
        /// </summary>
        private Stack _mobjStackTableCounter = new Stack();

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MsAccess class.
        /// </summary>
        public MsAccess(ref string pstrTxnFilename)
        {
            objLog.Debug("Initializing oledb Connection");
            TxrFilename = pstrTxnFilename;
            this.mobjConnection = new OleDbConnection();
            // Starting at CintNoTableFound makes the first GetNextRow call size the row-position
            // arrays and fill the header table.
            this.mintTblCounter = CintNoTableFound;
            objLog.Debug("Initializing oledb Connection : Success");
        }

        #endregion

        #region Properties

        public override bool Readonly
        {
            get { return this.mReadonly; }
            set { this.mReadonly = value; }
        }


        public Stack MobjStackTableCounter
        {
            get { return _mobjStackTableCounter; }
            set { _mobjStackTableCounter = value; }
        }

        #endregion


        /// <summary>
        /// Always returns false, so no looping category information is supplied by this data
        /// source.
        /// </summary>
        public override bool GetLoopInfoforCategory(string loopHeaderData, string loopingRows, string multiLoopInfo, ref int rowstart, string strJoinKeyHeaderRow, int maxDownloadCountForXML, string xmlLoopInfo)
        {
            return false;
        }


        #region Public Methods

        /// <summary>
        /// Checks the Ms Access file exists or not
        /// </summary>
        /// <returns></returns>
        public override bool DatasourceExists()
        {
            objLog.Debug("Checking if Access Data Source exists");
            // The checks run in a fixed order: empty name, extension, presence on disk, then the
            // remaining shape test. Any failure is logged and returns false without throwing.
            if (dataSourceName.Filename.Length == 0)
            {
                objLog.Error("File name length is zero");
                return false;
            }

            if (!this.CheckExtension())
            {
                objLog.Error("Extension is not correct");
                return false;
            }

            if (!File.Exists(dataSourceName.Filename))
            {
                objLog.Error("File doesn't exist");
                return false;
            }

            // Also rejects a name of exactly three characters and a path whose file-name part is
            // empty, even when the earlier checks passed.
            if ((dataSourceName.Filename.Length == 3) || (Path.GetFileName(dataSourceName.Filename).Length == 0))
            {
                return false;
            }
            objLog.Debug("File Exists");
            return true;
        }

        /// <summary>
        /// Open the Ms Access data sorce file
        /// </summary>
        public override void OpenDatasource()
        {
            objLog.Debug("Establishing Connection with Access Data source");
            // A missing file returns here without throwing, so the connection keeps whatever state
            // it already had.
            if (!DatasourceExists())
            {
                objLog.Error("Access file doesn't exist");
                return;
            }
            FileInfo objFile = new FileInfo(dataSourceName.Filename);

            try
            {
                // A read-only file is refused with a DataSourceException, since log messages and
                // values are later written back into the file.
                if (objFile.IsReadOnly)
                {
                    objLog.Error("Access file is read only");
                    throw new DataSourceException(ShuttleResource.IDM_DataFile_readOnly);
                }
                // ConnectionString cannot be changed on an open OleDbConnection, so an open
                // connection is closed before the new string is assigned.
                if (mobjConnection.State == ConnectionState.Open)
                {
                    objLog.Debug("Connection Object was open, so close it");
                    mobjConnection.Close();
                }

                mobjConnection.ConnectionString = this.GetConnectionstring(dataSourceName.Filename);
                try
                {
                    objLog.Debug("Opening Connection Object");

                    if (mobjConnection.State == ConnectionState.Closed || mobjConnection.State == ConnectionState.Broken)
                    {
                        mobjConnection.Open();

                    }
                }
                catch (OleDbException olex)
                {
                    objLog.Error("OleDb exception, opening connection failed", olex);
                    // Only this one provider error code is rethrown, with the code itself as the
                    // message. Any other OleDb error is logged and swallowed, which leaves the
                    // connection closed.
                    if (olex.ErrorCode == -2147217843)
                    {
                        throw new DataSourceException("-2147217843", olex);
                    }
                }
                catch (DataSourceException e)
                {
                    objLog.Error("DataSource Exception found", e);
                    // Placed before the general handler so a DataSourceException passes out
                    // unwrapped instead of gaining the open-error text.
                    throw e;
                }
                catch (Exception e)
                {
                    // Any other failure is wrapped in a DataSourceException that carries the
                    // open-error text followed by the original message.
                    objLog.Error("Error in opening file exception found", e);
                    throw new DataSourceException(ShuttleResource.IDM_ErrOpeningDB + "\n\n" + e.Message, e);
                }
            }
            finally
            {
                //Release file reference so as to become available for other applications
                objFile = null;
            }
            objLog.Debug("Establishing Connection with Access Data source : Success");
        }

        /// <summary>
        /// launch the application
        /// </summary>
        public override void LaunchApplication(string pstrFileName)
        {
            objLog.Debug("Launching Application");

            // The path is stored before the checks, so CheckExtension and DatasourceExists test
            // the file about to be launched. It stays set even when one of them throws.
            dataSourceName.Filename = pstrFileName;

            if (!this.CheckExtension())
            {
                objLog.Error("Extension is not valid");
                throw new DataSourceException(ShuttleResource.IDM_DataFileName_Invalid);
            }

            if (!this.DatasourceExists())
            {
                objLog.Error("File doesn't exist");
                throw new DataSourceException(ShuttleResource.IDS_IncorrectDSPath);
            }

            // The connection is closed first, so this object no longer holds the file when the new
            // process opens it.
            this.Close(true);
            objLog.Debug("Opening Data base in Ms Access application process");
            Process.Start(pstrFileName);
            objLog.Debug("Launching Application : Success");
        }



        /// <summary>
        /// Checks the given table is present in the database
        /// </summary>
        /// <param name="pstrTableName"></param>
        /// <returns></returns>
        public override bool RowsourceExists(string pstrTableName)
        {
            objLog.Debug("Checking existence of Table in MsAccess datasource");
            bool blnValidTable = false;
            // Restriction array for the Tables schema. The fourth slot filters on TABLE_TYPE, so
            // only entries of type TABLE come back.
            this.mobjArrRestriction = new object[4] { null, null, null, "TABLE" };
            this.OpenConnection();
            mobjDataTable = mobjConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, mobjArrRestriction);
            string strSelectedTable = rowSource.SheetName;
            string strSelectDT = string.Empty;
            // Each listed name is compared case-insensitively with rowSource.SheetName, and the
            // loop stops at the first match.
            foreach (DataRow dr in mobjDataTable.Rows)
            {
                strSelectDT = dr["TABLE_NAME"].ToString();
                if (strSelectDT.Equals(strSelectedTable, StringComparison.InvariantCultureIgnoreCase))
                {
                    objLog.Debug("Table found");
                    blnValidTable = true;
                    break;
                }
            }
            objLog.Debug("Checking existence of Table : Success");

            return blnValidTable;
        }

        /// <summary>
        /// Checks Table Naming Convention
        /// </summary>
        /// <returns></returns>
        public override bool RowsourceNamingCheck()
        {
            objLog.Debug("Validating Table name");
            bool blnIsValid = true;
            // Valid names are 1 to 65 characters long. The character check below runs only when
            // the length test has passed.
            if ((rowSource.SheetName.Length > 65) || (rowSource.SheetName.Length == 0))
            {
                objLog.Error("Table name length is not valid");
                blnIsValid = false;
            }

            if (blnIsValid == true)
            {
                // A name containing any of these five characters fails, for example "Ord.ers" or
                // "Cost[1]".
                char[] chArrInvalidChars = new char[] { '.', '!', '\'', '[', ']' };
                if (rowSource.SheetName.IndexOfAny(chArrInvalidChars) != CintNoTableFound)
                {
                    objLog.Error("Table name contains unrequired characers");
                    blnIsValid = false;
                }
            }
            objLog.Debug("Validating Table name : Success");

            return blnIsValid;
        }

        /// <summary>
        /// Check if the extension match.
        /// </summary>
        /// <returns>To test extension of file.</returns>
        public override bool CheckExtension()
        {
            objLog.Debug("Checking Access file extension");
            bool retValue = false;

            // The name is trimmed and upper-cased, so " data.Mdb " and "DATA.MDB" are treated
            // alike. The accepted endings are MDB, MDW, MDA and ACCDB.
            string strFileName = dataSourceName.Filename.Trim().ToUpperInvariant();

            if (strFileName.EndsWith(".MDB")
                || strFileName.EndsWith("\\.MDB")
                || strFileName.EndsWith(".MDW")
                || strFileName.EndsWith("\\.MDW")
                || strFileName.EndsWith(".MDA")
                || strFileName.EndsWith("\\.MDA"))
            {
                retValue = true;
            }
            else if (strFileName.EndsWith(".ACCDB")
                || strFileName.EndsWith("\\.ACCDB"))
            {
                retValue = true;
            }

            objLog.Debug("Access file extension is valid: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Checks the field name exists in the table
        /// </summary>
        /// <param name="pstrFieldname"></param>
        /// <param name="pstrTableName"></param>
        /// <returns>Success or failure in validation of the field.</returns>
        public override bool FieldExists(string pstrFieldname, string pstrTableName)
        {
            objLog.Debug("Checking Table field name");
            // Compares ordinally and ignoring case against the column list from GetFieldList, so
            // "name" matches a column called "Name".
            string[] strArrFields = GetFieldList(pstrTableName);
            foreach (string strFieldName in strArrFields)
            {
                if (strFieldName.Equals(pstrFieldname, StringComparison.OrdinalIgnoreCase))
                {
                    objLog.Debug("Filed Exists");
                    return true;
                }
            }
            objLog.Debug("Field does not exist");
            return false;
        }

        /// <summary>
        /// get the nextrow from the ms access format
        /// </summary>
        /// <param name="pobjDataTable"></param>
        public override bool GetNextRow(ref DataTable pobjDataTable, ShuttleFile.TxScript.RunType pRunType, string pstrDoWhileIdCheck, ArrayList parrMappedFields)
        {
            objLog.Debug("Reading next row form Table");
            bool retValue = false;
            //If Connection is not open then open it
            OpenConnection();
            // First call of a run: the position arrays are sized to the number of tables in the
            // file, and the header table is loaded.
            if (mintTblCounter == CintNoTableFound)
            {
                int intTotTables = GetTableList().Length;
                objLog.Debug("Initializing current row pointer for all tables");
                maintRowPos = new int[intTotTables];
                mintTempRowPosValidate = new int[intTotTables];
                for (int i = 0; i < intTotTables; i++)
                {
                    mintTempRowPosValidate[i] = CintNoRecordFound;
                }

                mobjDataAdapterSet = new ArrayList();
                // Selects only the mapped columns of the row source plus its key and log columns,
                // as built by GetSelectSQLQuery.
                string strSQL = this.GetSelectSQLQuery(parrMappedFields, this.RowSource.SheetName, true);

                // Create a new data adapter using our connection object and the select query string from above.
                mobjDataAdapter = new OleDbDataAdapter(strSQL, mobjConnection);

                if (mobjDataSet == null)
                {
                    objLog.Debug("Initializing Data set");
                    mobjDataSet = new DataSet();
                }

                try
                {
                    objLog.Debug("Adding primary key information at the time of filling dataset");
                    // AddWithKey brings the table's primary key into the DataSet. The
                    // command-builder updates in WriteLog and UpdateDataSource need that key to
                    // locate rows.
                    mobjDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    mobjDataAdapter.Fill(mobjDataSet, RowSource.SheetName);
                    // Moves the counter from CintNoTableFound to 0, so the header table, its row
                    // position and its adapter all sit at index 0.
                    mintTblCounter++;
                    maintRowPos[mintTblCounter] = 0;
                    mobjDataAdapterSet.Insert(mintTblCounter, mobjDataAdapter);
                }
                catch (Exception e)
                {
                    objLog.Error("Exception found", e);
                    // A failed fill is raised, so the run does not end as if the table had no rows.
                    throw new DataSourceException(ShuttleResource.IDM_ErrReadingDatafromDB + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, e.Message), e);
                }
            }
            // Reads forward until a row is accepted or the table runs out. Rejected rows are
            // passed over because the position still advances.
            do
            {
                //If not last row
                if ((maintRowPos[mintTblCounter] != CintNoRecordFound) && (maintRowPos[mintTblCounter] < mobjDataSet.Tables[mintTblCounter].Rows.Count))
                {
                    objLog.Debug("Getting current data row from table");
                    DataRow objSelRowFromDt = mobjDataSet.Tables[mintTblCounter].Rows[maintRowPos[mintTblCounter]];
                    DataRow objRow = pobjDataTable.NewRow();

                    //Check if row has been posted or not
                    String logData = string.Empty;
                    // The log column is read only when the loaded columns include it. Otherwise
                    // logData stays empty, which the RunNotPosted filter counts as not posted.
                    if (mobjDataSet.Tables[mintTblCounter].Columns.IndexOf(this.LogCol.ColName) != CintNoTableFound)
                    {
                        logData = objSelRowFromDt[LogCol.ColName].ToString();
                    }

                    //As only mapped fields are sent 
                    //Go with caption of the columns to get mapped Col name
                    //Strip off "SheetName."
                    string strFieldCaption = string.Empty;

                    objLog.Debug("Filling the mapped columns data in datarow");

                    foreach (DataColumn CurrColumn in pobjDataTable.Columns)
                    {
                        // Captions look like "Orders.Qty", and the part after the first dot,
                        // "Qty", names the column in the loaded table. A caption without a dot is
                        // used whole, since IndexOf returns -1 and -1 + 1 is 0.
                        strFieldCaption = CurrColumn.Caption.Substring(CurrColumn.Caption.IndexOf('.') + 1);

                        int intColindex = mobjDataSet.Tables[mintTblCounter].Columns.IndexOf(strFieldCaption);
                        // Columns missing from the loaded table are skipped. The row counts as
                        // found only when at least one mapped column was copied.
                        if (intColindex > -1)
                        {
                            objRow[CurrColumn.ColumnName] = objSelRowFromDt[intColindex];
                            retValue = true;
                        }
                    }
                    // Advances before the filters run, so a skipped row is not read again. The
                    // position then points one past the row last handed out.
                    maintRowPos[mintTblCounter]++;

                    // RunOnErrors keeps only rows whose log starts with the error prefix, and
                    // RunNotPosted keeps only rows with an empty log. Both overwrite the
                    // column-match result. Any other run type keeps every row that had at least
                    // one mapped column.
                    if (pRunType == ShuttleFile.TxScript.RunType.RunOnErrors)
                    {
                        retValue = logData.StartsWith(ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForAccess);
                    }
                    else if (pRunType == ShuttleFile.TxScript.RunType.RunNotPosted)
                    {
                        retValue = logData.Length == 0;
                    }

                    if (retValue)
                    {
                        pobjDataTable.Rows.Add(objRow);
                    }
                }
                else
                {
                    // End of the table: the table is marked finished, line-item tables are
                    // dropped, and the counter steps back so the enclosing loop resumes on the
                    // parent table.
                    objLog.Debug("Initializing Current Row position");
                    maintRowPos[mintTblCounter] = CintNoRecordFound;
                    if (mintTblCounter != CintNoTableFound)
                    {
                        // The table is removed when mblnIfOnSapField is off, or while tables
                        // created under that flag are still counted. Otherwise it stays in the
                        // dataset.
                        if (!mblnIfOnSapField || mshtCreatedDataTable > 0)
                        {
                            objLog.Debug("Removing table from dataset and decreasing table counter");
                            this.mobjDataSet.Tables.Remove(mobjDataSet.Tables[mintTblCounter].TableName);
                            if (mshtCreatedDataTable > 0)
                            {
                                mshtCreatedDataTable--;
                            }
                        }
                        // Decrementing from 0 returns the counter to CintNoTableFound, so the next
                        // call takes the first-call path again.
                        mintTblCounter--;
                    }

                    // Returns false and adds no row to pobjDataTable for the finished table.
                    retValue = false;
                    break;
                }
            }
            while (!retValue);

            objLog.Debug("Next row form Table is read: " + retValue.ToString());

            return retValue;
        }

        /// <summary>
        /// get the next row from the ms access format for Bapi command
        /// </summary>
        /// <param name="objRunDataSet"></param>
        /// <param name="runType"> </param> 
        /// <returns></returns>
        public override bool GetNextRowForBapi(DataSet objRunDataSet, ShuttleFile.TxScript.RunType runType, string strDoWhile, ArrayList parrMappedFields)
        {
            // Always returns false, so this data source supplies no rows for that command type.
            return false;
        }

        /// <summary>
        /// Clears every saved validation position and starts a new, empty table-counter stack. The
        /// live row positions are left as they are. GetTableList may open the connection.
        /// </summary>
        public void ResetStackPositionCounters()
        {
            int intTotTables = GetTableList().Length;
            mintTempRowPosValidate = new int[intTotTables];
            for (int i = 0; i < intTotTables; i++)
            {
                mintTempRowPosValidate[i] = CintNoRecordFound;
            }
            MobjStackTableCounter = new Stack();
        }

        /// <summary>
        /// Fill data to data table
        /// </summary>
        /// <param name="pobjDataTable"></param>
        /// <param name="pobjDoWhile"></param>
        /// <param name="pRunType"></param>
        /// <returns></returns>
        public override bool GetNextRow(ref DataTable pobjDataTable, DoWhileCmd pobjDoWhile, ShuttleFile.TxScript.RunType pRunType, ArrayList parrMappedFields)
        {
            objLog.Debug("Overloaded function, Reading next row for do while command");
            // The line-item table is loaded only once. While a table with this name is already in
            // the dataset, the call just reads its next row.
            if (mobjDataSet.Tables.IndexOf(pobjDoWhile.HeaderRowId) == CintNoTableFound)
            {
                // LineItemId has the form "HeaderColumn=LineItemColumn". For example,
                // "OrderNo=OrderRef" gives "OrderNo" and "OrderRef". It must contain an '='.
                string strmatchColName = pobjDoWhile.LineItemId.Substring(0, pobjDoWhile.LineItemId.IndexOf('='));
                string strmatchLineItemColName = pobjDoWhile.LineItemId.Substring(pobjDoWhile.LineItemId.IndexOf('=') + 1);

                // The match value comes from the header row GetNextRow handed out last, one before
                // the current position of the active table.
                object objMatchValue = this.mobjDataSet.Tables[mintTblCounter].Rows[maintRowPos[mintTblCounter] - 1][strmatchColName];
                string strmatchValue = objMatchValue.ToString();
                string delimiter = GetColumnDelimiter(pobjDoWhile.HeaderRowId, strmatchLineItemColName);

                string strSQL = this.GetSelectSQLQuery(parrMappedFields, pobjDoWhile.HeaderRowId, false);
                // The filter is parameterised. OLE DB uses positional '?' markers, so the name
                // given to the parameter below is only a label.
                strSQL += " WHERE [" + strmatchLineItemColName + "] = ?";
                objLog.Debug("Final Query for line item table = " + strSQL);

                this.OpenConnection();
                // Create a new data adapter using our connection object and the select query string from above.
                mobjDataAdapter = new OleDbDataAdapter(strSQL, mobjConnection);
                // A text column gets the value in its string form. Any other column type gets the
                // original object, which keeps numbers and dates typed.
                mobjDataAdapter.SelectCommand.Parameters.AddWithValue("@MatchValue", delimiter == "'" ? (object)strmatchValue : objMatchValue);
                try
                {
                    mobjDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    mobjDataAdapter.Fill(mobjDataSet, pobjDoWhile.HeaderRowId);
                    // The new table's dataset index becomes the active one, and its position and
                    // adapter are stored at that same index to keep the three lists aligned.
                    mintTblCounter = this.mobjDataSet.Tables.IndexOf(pobjDoWhile.HeaderRowId);
                    maintRowPos[mintTblCounter] = 0;
                    mobjDataAdapterSet.Insert(mintTblCounter, mobjDataAdapter);

                    if (mblnIfOnSapField)
                    {
                        // Counted so that GetNextRow removes this table again when it runs out,
                        // even while mblnIfOnSapField is set.
                        mshtCreatedDataTable++;
                    }
                }
                catch (Exception e)
                {
                    objLog.Error("Exception found while reading Do-While command row", e);
                    throw new DataSourceException(ShuttleResource.IDM_ErrReadingDatafromDB + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, e.Message), e);
                }
                finally
                {
                    // The connection is closed after loading, and the delegated GetNextRow reopens
                    // it through OpenConnection.
                    this.mobjConnection.Close();
                }
            }
            objLog.Debug("Overloaded function, Reading next row for do while command : Success");

            // Delegates to the basic overload, which reads from whichever table is now active: the
            // new line-item table, or the existing one on later calls.
            return this.GetNextRow(ref pobjDataTable, pRunType, string.Empty, parrMappedFields);
        }


        /// <summary>
        /// Write the given details into Ms Access
        /// </summary>
        /// <param name="pastrReadFromSAP"></param>
        /// <param name="pblnValidate"></param>
        public override void Write(string[,] pastrReadFromSAP, bool pblnValidate)
        {
            objLog.Debug("Writing data in table in case of Read From SAP");
            bool invalidRowNumber = true, temp;
            int intStri, intEndi, intRowNumber;
            string strColName = string.Empty;
            string strSheetname = string.Empty;
            string strTable = string.Empty;
            // Each row of the two-column array is an address/value pair, so half the element count
            // is the number of pairs. Pairs with a null in either column are skipped.
            int intSize = pastrReadFromSAP.Length / 2;
            long rowID = 0;

            DataSet ldsReadFromSAP = null;
            OleDbDataAdapter ldaReadFromSAP = null;
            DataSet ldsTargetTable = null;
            OleDbDataAdapter ldaTargetTable = null;

            // The first dataset table is the starting target for dotted addresses. It is also the
            // table the source-sheet placeholder reads its value from.
            strTable = mobjDataSet.Tables[0].TableName;

            for (int i = 0; i < intSize; i++)
            {
                if (pastrReadFromSAP[i, 0] != null && pastrReadFromSAP[i, 1] != null)
                {
                    // An address containing '!' targets a separate table in the file and is
                    // written directly. An address without one goes into a table already loaded in
                    // the dataset.
                    int intCharIndex = pastrReadFromSAP[i, 0].IndexOf('!');
                    if (intCharIndex > CintNoTableFound)
                    {
                        // For "Backup!Src.Field.3" this gives table "Backup", column "Field" (the
                        // text between the first and last dot) and row index 3.
                        strSheetname = pastrReadFromSAP[i, 0].Substring(0, intCharIndex).Trim();
                        intStri = pastrReadFromSAP[i, 0].IndexOf('.');
                        intEndi = pastrReadFromSAP[i, 0].LastIndexOf('.');
                        strColName = pastrReadFromSAP[i, 0].Substring(intStri + 1, intEndi - (intStri + 1));
                        intRowNumber = Convert.ToInt32(pastrReadFromSAP[i, 0].Substring(intEndi + 1));
                        //ADD CONDITION TO GET THE COLUMN VALUE
                        string strFieldvalue = pastrReadFromSAP[i, 1];
                        // This placeholder value is replaced by the cell at the same row and
                        // column of strTable, re-read from the file. If that row does not exist,
                        // the placeholder text itself is written.
                        if (strFieldvalue.Equals("_InputField_ReadFromSourceSheet_"))
                        {
                            try
                            {
                                ldsReadFromSAP = new DataSet();
                                string lstrSqlSelectReadFromSAP = "SELECT * FROM [" + strTable.ToUpperInvariant() + "]";
                                ldaReadFromSAP = new OleDbDataAdapter(lstrSqlSelectReadFromSAP, this.mobjConnection);
                                ldaReadFromSAP.Fill(ldsReadFromSAP, strTable);
                                if (ldsReadFromSAP.Tables[0].Rows.Count > intRowNumber)
                                {
                                    strFieldvalue = ldsReadFromSAP.Tables[0].Rows[intRowNumber][strColName].ToString();
                                }
                            }
                            catch (Exception FieldnameRedingExcepn)
                            {
                                throw FieldnameRedingExcepn;
                            }
                            finally
                            {
                                if (ldsReadFromSAP != null)
                                {
                                    ldsReadFromSAP.Dispose();
                                }
                                if (ldaReadFromSAP != null)
                                {
                                    ldaReadFromSAP.Dispose();
                                }
                            }
                        }
                        try
                        {
                            ldsTargetTable = new DataSet();
                            string lstrSqlSelect = "SELECT * FROM [" + strSheetname.ToUpperInvariant() + "]";
                            ldaTargetTable = new OleDbDataAdapter(lstrSqlSelect, this.mobjConnection);
                            ldaTargetTable.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                            // FillSchema plus AddWithKey gives the local table its key, so the
                            // command builder can generate the statement for the changed or added
                            // row.
                            ldaTargetTable.FillSchema(ldsTargetTable, SchemaType.Source, strSheetname);
                            ldaTargetTable.Fill(ldsTargetTable, strSheetname);

                            DataRow drTargetTable = null;

                            // Finds the first row from intRowNumber whose cell is empty. Asking
                            // for row 2 in a 4-row table whose rows 2 and 3 hold values moves the
                            // index to 4, which is past the end, so a new row is added with
                            // PrimKey "5".
                            while (invalidRowNumber)
                            {
                                if (ldsTargetTable.Tables[strSheetname].Rows.Count >= intRowNumber + 1)
                                {
                                    if (string.IsNullOrEmpty(ldsTargetTable.Tables[strSheetname].Rows[intRowNumber][strColName].ToString()))
                                    {
                                        ldsTargetTable.Tables[strSheetname].Rows[intRowNumber][strColName] = strFieldvalue;
                                        invalidRowNumber = false;
                                    }
                                    else
                                    {
                                        intRowNumber = intRowNumber + 1;
                                    }
                                }
                                else
                                {
                                    drTargetTable = ldsTargetTable.Tables[strSheetname].NewRow();
                                    drTargetTable[strColName] = strFieldvalue;
                                    // The key of an added row is the zero-based row index plus
                                    // one, written as text.
                                    rowID = 1 + intRowNumber;
                                    drTargetTable[pRIMARY_KEY] = rowID.ToString();
                                    ldsTargetTable.Tables[strSheetname].Rows.Add(drTargetTable);
                                    invalidRowNumber = false;
                                }
                            }
                            // Reset for the next pair, because the flag is shared by the whole
                            // loop.
                            invalidRowNumber = true;
                            // The builder attaches to the adapter and supplies its insert and
                            // update commands. The brackets quote table and column names that
                            // contain spaces.
                            OleDbCommandBuilder odcb = new OleDbCommandBuilder(ldaTargetTable);
                            odcb.QuotePrefix = "[";
                            odcb.QuoteSuffix = "]";
                            ldaTargetTable.Update(ldsTargetTable, strSheetname);
                        }
                        catch (Exception FieldExcep)
                        {
                            throw FieldExcep;
                        }
                        finally
                        {
                            if (ldsTargetTable != null)
                            {
                                ldsTargetTable.Dispose();
                            }
                            if (ldaTargetTable != null)
                            {
                                ldaTargetTable.Dispose();
                            }
                        }
                    }
                    else
                    {

                        // Without '!', the address has the form "Table.Column.Row", for example
                        // "Orders.Qty.0".
                        intStri = pastrReadFromSAP[i, 0].IndexOf('.');
                        strSheetname = pastrReadFromSAP[i, 0].Substring(0, intStri);
                        // Switching tables: pending edits of the previous table are saved first,
                        // then the new table is filled into the dataset.
                        if (strTable != strSheetname)
                        {
                            //Update data to source
                            this.UpdateDataSource(strTable);
                            strTable = strSheetname;
                            //Get reference to currently required table
                            mobjDataAdapter = mobjDataAdapterSet[1] as OleDbDataAdapter;
                            mobjDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                            mobjDataAdapter.Fill(mobjDataSet, strSheetname);
                        }

                        intEndi = pastrReadFromSAP[i, 0].LastIndexOf('.');
                        strColName = pastrReadFromSAP[i, 0].Substring(intStri + 1, intEndi - (intStri + 1));
                        intRowNumber = Convert.ToInt32(pastrReadFromSAP[i, 0].Substring(intEndi + 1));

                        // With TrimData on, the value is also trimmed in the caller's array,
                        // because the array is written back in place.
                        if (ApplicationOptions.Instance.DataSourceDefaults.TrimData)
                        {
                            pastrReadFromSAP[i, 1] = pastrReadFromSAP[i, 1].Trim();
                        }

                        // Sets the cell in the dataset only. The file is written when the table
                        // switches or after the loop.
                        mobjDataSet.Tables[strSheetname].Rows[intRowNumber][strColName] = pastrReadFromSAP[i, 1];
                    }
                }
            }

            // Saves the last dataset table touched. strTable is the last table switched to.
            UpdateDataSource(strTable);
            objLog.Debug("Data souce updated");
            // Without validation, the line-item table at index 1 and its adapter are dropped
            // together, which keeps the two lists aligned.
            if (!pblnValidate)
            {
                objLog.Debug("Removing line item table from dataset as well as data adapter set array list due to read from sap");
                if (mobjDataSet.Tables.Count > 1)
                {
                    mobjDataSet.Tables.Remove(mobjDataSet.Tables[1]);
                }
                if (mobjDataAdapterSet.Count > 1)
                {
                    mobjDataAdapterSet.RemoveAt(1);
                }
            }
            objLog.Debug("Writing data in table in case of Read From SAP : Success");
        }

        /// <summary>
        /// Update Log for Ms Access tables
        /// </summary>
        /// <param name="pstructLog"></param>
        public override void WriteLog(ShuttleFile.TxScript.LogStructure pstructLog)
        {
            objLog.Debug("Writing log at the end of transaction");
            // Does nothing when the active table has no current row.
            if (maintRowPos[mintTblCounter] != CintNoRecordFound)
            {
                //If conn. is not open then open it
                OpenConnection();

                #region Primary key check
                // Add this check for missing primary key
                if (!HasPrimaryKeys(mobjDataSet.Tables[mintTblCounter]))
                {
                    objLog.Error("Primary key missing");
                    throw new DataSourceException(string.Format(ShuttleResource.IDS_PrimaryKey_Missing, mobjDataSet.Tables[mintTblCounter].TableName));
                }
                #endregion
                //Log write logic
                string strErrorPrefix = string.Empty;
                // Error runs prefix the message with the error text, and reruns of errors use the
                // fix text; other runs add no prefix. RunOnErrors later selects rows by that error
                // prefix.
                if (pstructLog.LogError)
                {
                    strErrorPrefix = ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForAccess;
                }
                else if (pstructLog.RunOnErrors)
                {
                    strErrorPrefix = ApplicationOptions.Instance.DataSourceDefaults.FixPrefixTextForAccess;
                }

                // Position minus one is the row GetNextRow returned last, which is the row this
                // log belongs to.
                DataRow objDataRow = this.mobjDataSet.Tables[mintTblCounter].Rows[maintRowPos[mintTblCounter] - 1];
                objLog.Debug("Writing Log message to Log field");
                objDataRow[pstructLog.LogField] = strErrorPrefix + pstructLog.LogFieldMsg;
                // The extended log is written only when both a field name and a message are given.
                if ((pstructLog.ExtLogField.Length > 0) && (pstructLog.ExtLogFieldMsg.Length > 0))
                {
                    objLog.Debug("Writing Extended log message");
                    objDataRow[pstructLog.ExtLogField] = pstructLog.ExtLogFieldMsg;
                }

                // The adapter at the active table's index writes that table back. GetUpdateCommand
                // builds the command before Update sends the changed row.
                mobjDataAdapter = mobjDataAdapterSet[mintTblCounter] as OleDbDataAdapter;
                mobjCmdBuilder = new OleDbCommandBuilder();
                mobjCmdBuilder.QuotePrefix = "[";
                mobjCmdBuilder.QuoteSuffix = "]";
                mobjCmdBuilder.DataAdapter = mobjDataAdapter;
                mobjCmdBuilder.GetUpdateCommand();
                mobjDataAdapter.Update(this.mobjDataSet, this.mobjDataSet.Tables[mintTblCounter].TableName);
            }
            objLog.Debug("Writing log at the end of transaction : Success");
        }

        /// <summary>
        /// Close Ms Access session
        /// </summary>
        public override void Close(bool pblnCloseApplicationinEnd)
        {
            // Closes and disposes the shared connection only when it is not already closed.
            if (mobjConnection.State != ConnectionState.Closed)
            {
                mobjConnection.Close();
                mobjConnection.Dispose();
            }
        }

        /// <summary>
        /// Performs validation of the Ms Access data file and the selected table.
        /// </summary>
        /// <exception cref="DataSourceException">
        /// If the file does not exist or the table has no primary key, throws an exception 
        /// </exception>
        public override void Validate(ref ShuttleFile.TxScript.LogStructure pobjLogStruct)
        {
            // The order matters. A missing file throws, a missing table returns without error, and
            // only an existing table is checked for a primary key.
            FileInfo objFileinfo = new FileInfo(strFullFilename);
            if (!objFileinfo.Exists)
            {
                objLog.Error("Access file is does not exist.");
                throw new DataSourceException(string.Format(ShuttleResource.IDS_DataFilenotExist, strFullFilename));
            }

            if (!RowsourceExists(rowSource.SheetName))
            {
                return;
            }

            // This overload refills mobjDataSet and then sets it and mobjDataAdapter to null, so
            // GetNextRow later starts with a new DataSet.
            if (!HasPrimaryKeys(rowSource.SheetName))
            {
                throw new DataSourceException(string.Format(ShuttleResource.IDS_PrimaryKey_Missing, rowSource.SheetName));
            }
        }

        /// <summary>
        /// Read the Value of the Field passed
        /// </summary>
        /// <param name="pstrCellAddress"></param>
        /// <returns></returns>
        public override string Read(string pstrCellAddress)
        {
            objLog.Debug("Getting Value of field: " + pstrCellAddress);
            string retValue = string.Empty;

            // Returns an empty string before any table is loaded.
            if (mintTblCounter != CintNoTableFound)
            {
                // "Orders.Qty" reads column "Qty" of the row last handed out. An address without a
                // dot is used whole as the column name.
                int intIndexOfFirstDot = pstrCellAddress.IndexOf(".");
                string strColumnName = pstrCellAddress.Substring(intIndexOfFirstDot + 1);
                retValue = mobjDataSet.Tables[mintTblCounter].Rows[maintRowPos[mintTblCounter] - 1][strColumnName].ToString();
            }
            objLog.Debug("Getting Field Value : Success");
            return retValue;
        }

        /// <summary>
        /// READ DATA FOR REQUESTED COLUMN FROM CERTAIN ROW AS SPECIFIED
        /// </summary>
        /// <param name="pstrCellAddress"></param>
        /// <param name="pobjIfCmd"></param>
        /// <param name="pblnInnerMostLoop"></param>
        /// <returns></returns>
        public override string Read(string pstrCellAddress, IfCmd pobjIfCmd, bool pblnInnerMostLoop)
        {
            // The saved validation position is swapped in for the lookup, and the live position is
            // restored afterwards, so this read never moves the cursor.
            int intTemppMaintRowPos = maintRowPos[mintTblCounter];
            if (mintTempRowPosValidate[mintTblCounter] != CintNoTableFound)
            {
                maintRowPos[mintTblCounter] = mintTempRowPosValidate[mintTblCounter];
            }
            string strReadValue = this.Read(pstrCellAddress);
            maintRowPos[mintTblCounter] = intTemppMaintRowPos;
            return strReadValue;
        }

        /// <summary>
        /// Generate the Preview of the given Sheet
        /// </summary>
        /// <param name="pdgvPreview"></param>
        /// <param name="blnIsUntitled"></param>
        public override void GeneratePreview(DataGridView pdgvPreview, bool blnIsUntitled)
        {
            objLog.Debug("Generating Preview");
            try
            {
                // For an existing file that has tables, the grid shows the first ten rows of the
                // row source.
                if (File.Exists(this.dataSourceName.Filename))
                {
                    objLog.Debug("File Exists");
                    if (GetTableList().Length > 0)
                    {
                        objLog.Debug("Selected Database contains tables, getting table name");
                        //If Connection is not open then open it
                        OpenConnection();
                        //Build the SQL Select query to fill the dataset
                        string strSQL = "SELECT TOP 10 * FROM [" + this.RowSource.SheetName + "]";
                        DataTable objdt = new DataTable();
                        // Create a new data adapter using our connection object and the select query string from above.
                        mobjDataAdapter = new OleDbDataAdapter(strSQL, mobjConnection);
                        mobjDataAdapter.Fill(objdt);
                        objdt.TableName = this.RowSource.SheetName;
                        pdgvPreview.DataSource = objdt;
                    }
                }
                else
                {
                    objLog.Debug("File doesn't exist, create new Data table");
                    // A missing file gives an empty Table1 marked CaseSensitive. SavePreview uses
                    // that flag to pick the tables it creates.
                    DataTable objDataTable = new DataTable("Table1"); // as Default
                    objDataTable.CaseSensitive = true;
                    pdgvPreview.DataSource = objDataTable;
                }
                objLog.Debug("Setting Column header of preview grid");
                this.GridColumnHeaderStyle(pdgvPreview);
            }
            catch (Exception e)
            {
                objLog.Error("Data Source Exception, Error in reading data", e);
                throw new DataSourceException(ShuttleResource.IDM_ErrReadingDatafromDB + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, e.Message), e);
            }
            finally
            {
                //Close the Data source so as to release the file handle
                this.Close(false);
            }
            objLog.Debug("Generating Preview : Success");
        }

        /// <summary>
        /// Returns the table list from ms access database
        /// </summary>
        /// <returns>Array of string containing table names.</returns>
        public override string[] GetTableList()
        {
            objLog.Debug("Getting table list from from datasource");
            try
            {
                short shtTotalRows = 0;
                // For an existing file the names come from the OLE DB schema. Otherwise they are
                // taken from the tables held in dataStructure.
                if (File.Exists(this.dataSourceName.Filename))
                {
                    objLog.Debug("File exists");
                    mshtCounter = 0;
                    OpenConnection();
                    this.mobjArrRestriction = new object[4];

                    mobjDataTable = mobjConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, mobjArrRestriction);

                    // Linked and pass-through tables are listed along with local ones.
                    DataRow[] objRows = mobjDataTable.Select("TABLE_TYPE='TABLE' or TABLE_TYPE='LINK' or TABLE_TYPE='PASS-THROUGH'");
                    shtTotalRows = Convert.ToInt16(objRows.Length);

                    if (objRows.Length > 0)
                    {
                        mstrArrReturnValue = new string[objRows.Length];
                        foreach (DataRow objDataRow in objRows)
                        {
                            mstrArrReturnValue[mshtCounter] = objDataRow["TABLE_NAME"].ToString();
                            mshtCounter++;
                        }
                    }
                }
                else
                {
                    objLog.Debug("File doesn't exist");
                    shtTotalRows = Convert.ToInt16(this.dataStructure.Tables.Count);
                    if (shtTotalRows > 0)
                    {
                        mstrArrReturnValue = new string[this.dataStructure.Tables.Count];
                        int cntComp = this.dataStructure.Tables.Count;
                        for (int i = 0; i < cntComp; i++)
                        {
                            mstrArrReturnValue[i] = this.dataStructure.Tables[i].TableName;
                        }

                    }
                }
                // When no tables are found, the name "Untitled.mdb" gets a default Table1 that is
                // added to dataStructure and selected as row source. Any other file gives an empty
                // list and clears the row-source name.
                if (shtTotalRows <= 0)
                {
                    objLog.Debug("No Table found in database or Database is New");
                    if (dataSourceName.Filename == "Untitled.mdb")
                    //'Untitled.mdb' (Adding new tables as Table1 to data structure )
                    {
                        objLog.Debug("Adding new tables as Table1 to data structure");
                        mstrArrReturnValue = new string[1];
                        mstrArrReturnValue[0] = "Table1";
                        rowSource.SheetName = "Table1";
                        if (!this.dataStructure.Tables.Contains("Table1"))
                        {
                            this.dataStructure.Tables.Add("Table1");
                            this.dataStructure.Tables["Table1"].CaseSensitive = true;
                        }
                    }
                    else
                    {
                        objLog.Debug("Data base contains no table");
                        mstrArrReturnValue = new string[0];
                        rowSource.SheetName = string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                objLog.Error("Data Source Exception, Error in receiving teble list", e);
                // Any failure, including the schema call, is wrapped with the table-list error
                // text followed by the original message.
                throw new DataSourceException(ShuttleResource.IDM_ErrReceivingTabList + e.Message, e);
            }
            objLog.Debug("Getting table list from from datasource : Success");
            return mstrArrReturnValue;
        }

        /// <summary>
        /// Returns the current row number of the table
        /// </summary>
        /// <returns>Row number opening a row value of zero</returns>
        public override long GetCurrentRowNumber()
        {
            // Returns -1 before any reading. Otherwise it returns the zero-based index of the row
            // last handed out, for example 0 right after the first row of a table is read.
            if (maintRowPos == null)
            {
                return -1;
            }
            return Convert.ToInt64(maintRowPos[mintTblCounter] - 1);
        }

        /// <summary>
        /// Get the Header Row number
        /// </summary>
        /// <returns></returns>
        public override long GetHeaderRowNumber()
        {
            if (maintRowPos == null)
            {
                return -1;
            }
            // Gives the header table's position without the minus one, so while table 0 is active
            // it is one higher than GetCurrentRowNumber.
            return Convert.ToInt64(maintRowPos[0]);
        }

        /// <summary>
        /// First run switch Flag for Trial
        /// </summary>
        /// <returns></returns>
        public override bool IsFirstTransaction()
        {
            // True only while the row last read is row 0 of the active table.
            return this.GetCurrentRowNumber() == 0;
        }

        /// <summary>
        /// Store the preview
        /// </summary>
        /// <param name="pstrFileName"></param>
        /// <param name="pstrSheetName"></param>
        /// <param name="pDGV"></param>
        public override void SavePreview(string pstrFileName, string pstrSheetName, DataGridView pDGV)
        {
            objLog.Debug("Saving Preview");
            try
            {
                // The file is created first when it is missing, so CreateTable has a database to
                // open.
                CreateDatabase(pstrFileName);

                // The grid may hold a DataSet or a single DataTable. Only tables flagged as new through
                // CaseSensitive are created, and tables already in the file are left as they are.
                DataSet tmpDataSet = pDGV.DataSource as DataSet;
                List<DataTable> tmpTables = new List<DataTable>();
                if (tmpDataSet != null)
                {
                    foreach (DataTable dtSet in tmpDataSet.Tables)
                    {
                        tmpTables.Add(dtSet);
                    }
                }
                else if (pDGV.DataSource is DataTable)
                {
                    tmpTables.Add((DataTable)pDGV.DataSource);
                }
                objLog.Debug("Processing through each data table, if new then save it");
                foreach (DataTable dt in tmpTables)
                {
                    if (dt.CaseSensitive)
                    {
                        CreateTable(dt, pstrFileName);
                    }
                }
            }
            catch (Exception e)
            {
                objLog.Error("Data Source Exception, Error in saving file");
                throw new DataSourceException(ShuttleResource.IDM_ErrSavingTbl + "\n\n" + string.Format(ShuttleResource.IDM_ErrMsg, e.Message), e);
            }
        }

        /// <summary>
        /// Return the field list of the table
        /// </summary>
        /// <param name="pstrTablename"></param>
        /// <returns></returns>
        public override string[] GetFieldList(string pstrTablename)
        {
            objLog.Debug("Getting field list from table");
            // A new database has no file to query, so the column names come from dataStructure. An
            // unknown table gives an empty array.
            if (this.IsNewDatabase)
            {
                objLog.Debug("Data base is new");
                int intLength = 0;

                if (this.dataStructure.Tables.IndexOf(pstrTablename) != CintNoTableFound)
                {
                    intLength = this.dataStructure.Tables[pstrTablename].Columns.Count;
                }
                mstrArrReturnValue = new string[intLength];
                for (int i = 0; i < intLength; i++)
                {
                    mstrArrReturnValue[i] = this.dataStructure.Tables[pstrTablename].Columns[i].ColumnName;
                }
            }
            else
            {
                objLog.Debug("Data base is not new, selecting just TABLE in the Object array of restrictions");
                mshtCounter = 0;
                // The third restriction of the Columns schema is the table name, so only that
                // table's columns come back.
                this.mobjArrRestriction = new object[4] { null, null, (string.Empty + pstrTablename + string.Empty), null };
                this.OpenConnection();

                // If OpenConnection could not open the file, an empty list is returned instead of
                // an error.
                if (mobjConnection.State == ConnectionState.Open)
                {
                    objLog.Debug("Connection is open, Listing the schema information of selected table");
                    mobjDataTable = mobjConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, mobjArrRestriction);
                    mstrArrReturnValue = new string[mobjDataTable.Rows.Count];
                    foreach (DataRow rowVar in mobjDataTable.Rows)
                    {
                        mstrArrReturnValue[mshtCounter] = rowVar["COLUMN_NAME"].ToString();
                        mshtCounter++;
                    }
                }
                else
                {
                    mstrArrReturnValue = new string[0];
                }
            }
            objLog.Debug("Getting field list from table : Success");
            return mstrArrReturnValue;
        }

        /// <summary>
        /// Return the log field list of the table
        /// </summary>
        /// <param name="pstrTablename"></param>
        /// <returns></returns>
        public override string[] GetLogFieldList(string pstrTablename)
        {
            objLog.Debug("Getting log field list from table");
            // Lists only the columns whose OLE DB data type passes the check below, as candidates
            // for a log field.
            mshtCounter = 0;
            this.mobjArrRestriction = new object[4] { null, null, (string.Empty + pstrTablename + string.Empty), null };
            this.OpenConnection();

            if (mobjConnection.State == ConnectionState.Open)
            {
                objLog.Debug("Connection is open, Adding column which data type is either text or memo");
                mobjDataTable = mobjConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, mobjArrRestriction);
                mstrArrReturnValue = new string[mobjDataTable.Rows.Count];
                foreach (DataRow rowVar in mobjDataTable.Rows)
                {
                    if ((int)rowVar["DATA_TYPE"] == 130) // Either Text or memo type only so check for DataType = 130
                    {
                        mstrArrReturnValue[mshtCounter] = rowVar["COLUMN_NAME"].ToString();
                        mshtCounter++;
                    }
                }
            }
            else
            {
                mstrArrReturnValue = new string[0];
            }
            objLog.Debug("Getting log field list from table : Success");
            return mstrArrReturnValue;
        }

        /// <summary>
        /// Manually set the Table Counter
        /// </summary>
        /// <param name="pintCurrentRow"></param>
        public override void SetTableCounter(int pintCurrentRow)
        {
            // Sets the active table index without checking it against the loaded tables.
            mintTblCounter = pintCurrentRow;
        }

        /// <summary>
        /// Manually set the row pos value
        /// </summary>
        /// <param name="pintCounter"></param>
        /// <param name="pblnIncrement"></param>
        public override void SetTableCounter(int pintCounter, bool pblnIncrement)
        {
            // Moves that table's position by one. Decrementing, for example, makes the next
            // GetNextRow return the last row again.
            if (pblnIncrement)
            {
                maintRowPos[pintCounter]++;
            }
            else
            {
                maintRowPos[pintCounter]--;
            }
        }

        /// <summary>
        /// Get the Table Counter
        /// </summary>
        /// <returns></returns>
        public override int GetTableCounter()
        {
            return mintTblCounter;
        }

        public override int[] GetRowPosArray()
        {
            // Returns the live array, so a caller that changes it changes this object's positions.
            return this.maintRowPos;
        }

        public override void SetRowPosArray(int[] paintRowPos)
        {
            // Copies into the existing array element by element. paintRowPos must have at least as
            // many entries as maintRowPos.
            for (int index = 0; index < this.maintRowPos.Length; index++)
            {
                this.maintRowPos[index] = paintRowPos[index];
            }
        }

        /// <summary>
        /// Update Log for Ms Access tables
        /// </summary>
        /// <param name="pstructLog"></param>
        /// <param name="pintTblCounter"></param>
        public override void WriteValidatedLog(ShuttleFile.TxScript.LogStructure pstructLog, int pintTblCounter)
        {
            objLog.Debug("Writing Validated Log");
            // The header table sits at index 0.
            const int mintCurrTblCounter = 0;
            if (maintRowPos[pintTblCounter] != CintNoRecordFound)
            {
                //If conn. is not open then open it
                OpenConnection();
                string strErrorPrefix = string.Empty;


                //Primary key check
                if (!HasPrimaryKeys(mobjDataSet.Tables[pintTblCounter]))
                {
                    throw new DataSourceException(string.Format(ShuttleResource.IDS_PrimaryKey_Missing, mobjDataSet.Tables[pintTblCounter].TableName));
                }
                if (pstructLog.LogError)
                {
                    strErrorPrefix = ApplicationOptions.Instance.DataSourceDefaults.ErrPrefixTextForAccess;
                }
                else if (pstructLog.RunOnErrors)
                {
                    strErrorPrefix = ApplicationOptions.Instance.DataSourceDefaults.FixPrefixTextForAccess;
                }
                //Get details of column name

                int intIndexOfFirstDot = pstructLog.ValidateLogField.IndexOf(".");
                // ValidateLogField has the form "Table.Column". The part before the first dot must
                // name table pintTblCounter for that table's current row to be written.
                string strLoopTableName = pstructLog.ValidateLogField.Substring(0, intIndexOfFirstDot);
                DataRow objDataRow = null;

                if (strLoopTableName.Equals(mobjDataSet.Tables[pintTblCounter].TableName, StringComparison.InvariantCultureIgnoreCase))
                {
                    objDataRow = this.mobjDataSet.Tables[pintTblCounter].Rows[maintRowPos[pintTblCounter] - 1];
                    objDataRow[pstructLog.LogField] = strErrorPrefix + pstructLog.LogFieldMsg;
                    if ((pstructLog.ExtLogField.Length > 0) && (pstructLog.ExtLogFieldMsg.Length > 0))
                    {
                        objDataRow[pstructLog.ExtLogField] = pstructLog.ExtLogFieldMsg;
                    }

                    mobjDataAdapter = mobjDataAdapterSet[pintTblCounter] as OleDbDataAdapter;
                    mobjCmdBuilder = new OleDbCommandBuilder();
                    mobjCmdBuilder.QuotePrefix = "[";
                    mobjCmdBuilder.QuoteSuffix = "]";
                    mobjCmdBuilder.DataAdapter = mobjDataAdapter;
                    mobjCmdBuilder.GetUpdateCommand();
                    objLog.Debug("Writing data from dataset into table");
                    mobjDataAdapter.Update(this.mobjDataSet, this.mobjDataSet.Tables[pintTblCounter].TableName);
                }
                // An error on a line-item table is also copied into the header table's log column,
                // at index maintRowPos[0]. A failure in this step is logged and not raised.
                if (pstructLog.LogError && !mobjDataSet.Tables[mintCurrTblCounter].TableName.Equals(mobjDataSet.Tables[pintTblCounter].TableName))
                {
                    try
                    {
                        objDataRow = this.mobjDataSet.Tables[mintCurrTblCounter].Rows[maintRowPos[mintCurrTblCounter]];
                        objDataRow[logCol.ColName] = strErrorPrefix + pstructLog.LogFieldMsg;
                        mobjDataAdapter = mobjDataAdapterSet[mintCurrTblCounter] as OleDbDataAdapter;
                        mobjCmdBuilder = new OleDbCommandBuilder();
                        mobjCmdBuilder.QuotePrefix = "[";
                        mobjCmdBuilder.QuoteSuffix = "]";
                        mobjCmdBuilder.DataAdapter = mobjDataAdapter;
                        mobjCmdBuilder.GetUpdateCommand();
                        objLog.Debug("Writing data from dataset into table");
                        mobjDataAdapter.Update(this.mobjDataSet, this.mobjDataSet.Tables[mintCurrTblCounter].TableName);
                    }
                    catch (Exception fail)
                    {
                        objLog.Error(fail);
                    }
                }
            }
            objLog.Debug("Writing Validated Log : Success");
        }

        /// <summary>
        /// clear the  log message with Validation configuration
        /// </summary>
        /// <param name="pobjLogStruct"></param>
        /// <param name="lngRowNumer"></param>
        public override void ClearLogForValidation(ShuttleFile.TxScript.LogStructure pobjLogStruct, long lngRowNumer)
        {
            objLog.Debug("Writing Validated Log");
            int mintCurrTblCounter = 0;
            // Clears the header table's log, and its extended log when both are given, at index
            // maintRowPos[0], then saves the change. A failure is logged as a warning and not
            // raised.
            if (maintRowPos[mintCurrTblCounter] != CintNoRecordFound)
            {
                //If conn. is not open then open it
                OpenConnection();

                try
                {
                    DataRow objDataRow = this.mobjDataSet.Tables[mintCurrTblCounter].Rows[maintRowPos[mintCurrTblCounter]];
                    objDataRow[logCol.ColName] = string.Empty;
                    if ((pobjLogStruct.ExtLogField.Length > 0) && (pobjLogStruct.ExtLogFieldMsg.Length > 0))
                    {
                        objDataRow[ExtLogCol.ColName] = string.Empty;
                    }
                    
                    mobjDataAdapter = mobjDataAdapterSet[mintCurrTblCounter] as OleDbDataAdapter;
                    mobjCmdBuilder = new OleDbCommandBuilder();
                    mobjCmdBuilder.QuotePrefix = "[";
                    mobjCmdBuilder.QuoteSuffix = "]";
                    mobjCmdBuilder.DataAdapter = mobjDataAdapter;
                    mobjCmdBuilder.GetUpdateCommand();
                    objLog.Debug("Writing data from dataset into table");
                    mobjDataAdapter.Update(this.mobjDataSet, this.mobjDataSet.Tables[mintCurrTblCounter].TableName);
                }
                catch (Exception fail)
                {
                    objLog.Warn(fail);
                }
            }
        }

        /// <summary>
        /// Write colname at first row from where all r/sap would read 
        /// </summary>
        /// <param name="pstrColAddress"></param>
        public override void CreateBackupTableSchema(string pstrColAddress)
        {
            objLog.Debug("Writing Header for Read from SAP rows");
            try
            {
                string strColumnName = string.Empty;
                string strTableName = string.Empty;
                // "Backup!Src.Field" gives table "Backup" and column "Field", the second
                // dot-separated part after the '!'. An address without '!' does nothing.
                int intCharIndex = pstrColAddress.IndexOf('!');

                if (intCharIndex > -1)
                {
                    // Open Ado.net
                    this.OpenConnection();
                    objLog.Debug("Writing in backup table");
                    strTableName = pstrColAddress.Substring(0, intCharIndex).Trim();
                    strColumnName = pstrColAddress.Substring(intCharIndex + 1).Split('.')[1];
                    // Backup Or Restore data table
                    CreateBackupTable(strTableName, strColumnName);
                }
            }
            catch (Exception e)
            {
                objLog.Error("Data Source Exception, error in writing header for Read fron SAP", e);
                throw new DataSourceException(ShuttleResource.IDM_ErrrWriteHdrReadSAP + "\n\n" + e.Message, e);
            }
            objLog.Debug("Writing Header for Read from SAP rows : Success");
        }

        public void StoreRowCounterForValidate(int mintTable)
        {
            // Saves this table's current position for the three-argument Read to use later.
            mintTempRowPosValidate[mintTable] = maintRowPos[mintTable];
        }



        public void PushTableCounter()
        {
            _mobjStackTableCounter.Push(mintTblCounter); //Add the counter to the stack
        }


        public void PopTableCounter()
        {
            // Stack.Pop throws InvalidOperationException when nothing has been pushed.
            mintTblCounter = (int)_mobjStackTableCounter.Pop(); //Retrieve the counter from the stack
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Build the query for the select statement
        /// </summary>
        /// <returns></returns>
        private string GetSelectSQLQuery(ArrayList parrMappedFields, string pstrTableName, bool pblnHeaderTable)
        {
            objLog.Debug("Generating Select SQL Query for Tables with Mapped Field names only");
            string strColumnName = string.Empty;
            string strColString = string.Empty;
            string strColumnName2 = string.Empty;
            string strLogCol = string.Empty;

            // Mapped fields have the form "Table.Column". Only those whose table part matches
            // pstrTableName, ignoring case, are kept.
            foreach (string item in parrMappedFields)
            {
                string strSheetName = item.ToUpperInvariant();
                int intIndexOfFirstDot = strSheetName.IndexOf('.');
                if (intIndexOfFirstDot > CintNoTableFound)
                {
                    strSheetName = strSheetName.Substring(0, intIndexOfFirstDot);
                    if (strSheetName.Equals(pstrTableName.ToUpperInvariant(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        //Add each column name to query

                        //If column name contains means "Entry!Flig.Sheetname" then split at dot and
                        //retrieve the column name
                        strColumnName2 = "[" + item.Substring(intIndexOfFirstDot + 1) + "]";
                        strColumnName2 = strColumnName2.ToUpperInvariant();
                        // Each bracketed, upper-cased name is checked against the list built so
                        // far, so every column appears once.
                        if (!strColString.ToUpperInvariant().Contains(strColumnName2))
                        {
                            strColString = strColString + strColumnName2 + ",";
                        }
                    }
                }
            }

            if (strColString.Length > 0)
            {
                strColString = strColString.Substring(0, strColString.Length - 1);
            }

            // The primary key is added only when at least one mapped column was found, so that
            // later updates can locate rows.
            if (strColString.Length > 0)
            {
                strColumnName = string.Empty;
                strColumnName = GetPrimaryKeyFieldName(pstrTableName);
                if (strColumnName.Length > 0)
                {
                    strColumnName2 = "[" + strColumnName.ToUpperInvariant() + "]";
                    if (!strColString.ToUpperInvariant().Contains(strColumnName2))
                    {
                        strColString = strColString + "," + strColumnName2;
                    }
                }
            }

            objLog.Debug("Checking if Log column is present in statement");
            // Header tables use LogCol, and line-item tables use ValidateLogCol. For a
            // "Table.Column" value only the column part is kept.
            strLogCol = pblnHeaderTable ? LogCol.ColName : (string.IsNullOrEmpty(ValidateLogCol) ? string.Empty : ValidateLogCol);
            if (strLogCol.Length > 0 && !strColString.ToUpperInvariant().Contains("[" + strLogCol.ToUpperInvariant() + "]"))
            {
                //Check if Log field also has a "." like Entry!Flig.Sheetname
                if (strLogCol.IndexOf(".", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    strColString = strColString + ",[" + strLogCol.Split('.')[1].ToUpperInvariant() + "] ";
                }
                else
                {
                    strColString = strColString + ",[" + strLogCol.ToUpperInvariant() + "] ";
                }
            }

            objLog.Debug("Checking if Extended log column is provided for validation");
            // For line-item tables the extended log column comes from validateExtLogCol. The
            // header table gets ExtLogCol in the next block.
            strLogCol = pblnHeaderTable ? string.Empty : (ExtLogCol == null ? string.Empty : validateExtLogCol);
            if (strLogCol.Length > 0 && !strColString.ToUpperInvariant().Contains("[" + strLogCol.ToUpperInvariant() + "]"))
            {
                strColString = strColString + ",[" + strLogCol.ToUpperInvariant() + "] ";
            }

            // bug correction of adding extended log when not exist in query
            if (ExtLogCol != null)
            {
                strLogCol = pblnHeaderTable ? ExtLogCol.ColName : string.Empty;
                strLogCol = strLogCol.ToUpperInvariant();

                if (strLogCol.Length > 0 && !strColString.ToUpperInvariant().Contains("[" + strLogCol + "]"))
                {
                    strColString = strColString + ",[" + strLogCol + "] ";
                }
            }

            // Construct the query 
            strColString = "SELECT " + strColString + " FROM [" + pstrTableName.ToUpperInvariant() + "]";
            objLog.Debug("Generating Select SQL Query for Tables : Success");
            return strColString;
        }

        /// <summary>
        /// Returns the primary key for the given table
        /// </summary>
        /// <param name="pstrTableName"></param>
        /// <returns></returns>
        private string GetPrimaryKeyFieldName(string pstrTableName)
        {
            objLog.Debug("Getting Primary Key Field name from the Table");
            this.OpenConnection();
            string strSQLQuery = "SELECT * FROM [" + pstrTableName + "]";
            DataSet objDataSet = new DataSet();
            OleDbDataAdapter objDataAdapter = new OleDbDataAdapter(strSQLQuery, mobjConnection);
            // The whole table is filled with AddWithKey only to read its key. For a composite key
            // just the first column's name is returned, and an empty string when there is no key.
            objDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            objDataAdapter.Fill(objDataSet, pstrTableName);
            DataColumn[] primaryKeys = objDataSet.Tables[0].PrimaryKey;
            objDataSet = null;
            objDataAdapter = null;
            objLog.Debug("Getting Primary Key Field name from the Table : Success");
            if (primaryKeys.Length > 0)
            {
                return primaryKeys[0].ToString();
            }
            return string.Empty;
        }

        private string GetColumnDelimiter(string pstrTableName, string pstrColumnName)
        {
            objLog.Debug("Getting column delimiter for where clause");
            string strColumnDelimiter = string.Empty;
            this.OpenConnection();

            OleDbCommand objOleDbCmd = new OleDbCommand("SELECT * FROM  [" + pstrTableName + "]", this.mobjConnection);
            // KeyInfo makes the reader's schema table carry full column metadata, including
            // DataType.
            OleDbDataReader objOleDBReader = objOleDbCmd.ExecuteReader(CommandBehavior.KeyInfo);
            DataTable objSchemaTable = objOleDBReader.GetSchemaTable();

            string strColumnDataType = "System.String";
            // Each schema row describes one column of the table. When no row matches, the type
            // stays String and the value is bound as text.
            foreach (DataRow objSchemaRow in objSchemaTable.Rows)
            {
                if (objSchemaRow["ColumnName"].ToString().Equals(pstrColumnName, StringComparison.OrdinalIgnoreCase))
                {
                    strColumnDataType = objSchemaRow["DataType"].ToString();
                    break;
                }
            }
            // Text gives "'", DateTime gives "#", and any other type gives an empty string. The
            // do-while overload uses the result only to decide how to bind its parameter.
            if (strColumnDataType.Equals("System.String"))
            {
                strColumnDelimiter = "'";
            }
            else if (strColumnDataType.Equals("System.DateTime"))
            {
                strColumnDelimiter = "#";
            }
            objLog.Debug("Got the column delimiter for where clause:" + strColumnDelimiter.ToString());
            return strColumnDelimiter;
        }




        /// <summary>
        /// Update the data from the dataset to the actual datasource
        /// </summary>
        /// <param name="strTableName"></param>
        private void UpdateDataSource(string strTableName)
        {
            objLog.Debug("Updating values back to datasource");
            int intTableIndex = this.mobjDataSet.Tables.IndexOf(strTableName);

            // A table name that is not in the dataset is skipped without error.
            if (intTableIndex != CintNoTableFound)
            {
                if (!this.HasPrimaryKeys(this.mobjDataSet.Tables[intTableIndex]))
                {
                    objLog.Error("Primary Key missing, throw shuttle file exception");
                    throw new DataSourceException(string.Format(ShuttleResource.IDS_PrimaryKey_Missing, this.mobjDataSet.Tables[intTableIndex].TableName));
                }

                // The adapter at the table's own index writes it back, using insert and update
                // commands the builder derives from the adapter's select.
                mobjDataAdapter = mobjDataAdapterSet[intTableIndex] as OleDbDataAdapter;
                mobjCmdBuilder = new OleDbCommandBuilder();
                mobjCmdBuilder.QuotePrefix = "[";
                mobjCmdBuilder.QuoteSuffix = "]";
                mobjCmdBuilder.DataAdapter = mobjDataAdapter;
                mobjCmdBuilder.GetUpdateCommand();
                mobjDataAdapter.Update(this.mobjDataSet, strTableName);
            }
        }

        /// <summary>
        /// Returns if the table has key
        /// </summary>
        /// <param name="pstrTableName"></param>
        /// <returns></returns>
        private bool HasPrimaryKeys(string pstrTableName)
        {
            objLog.Debug("Checking if Table has primary key");
            bool blnHaKeys = false;

            this.OpenConnection();
            // The query reads RowSource.SheetName and fills it under pstrTableName. The key is
            // then taken from the first table of the dataset.
            string strSQLQuery = "SELECT * FROM [" + this.RowSource.SheetName + "]";
            mobjDataAdapter = new OleDbDataAdapter(strSQLQuery, mobjConnection);

            if (mobjDataSet == null)
            {
                mobjDataSet = new DataSet();
            }

            mobjDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            mobjDataAdapter.Fill(mobjDataSet, pstrTableName);
            DataColumn[] primaryKeys = mobjDataSet.Tables[0].PrimaryKey;
            // Both fields are left null afterwards, so callers that reuse them must fill again
            // first. GetNextRow creates a new DataSet when it finds null.
            mobjDataSet = null;
            mobjDataAdapter = null;

            blnHaKeys = (primaryKeys.Length > 0);
            objLog.Debug("Table has primary key: " + blnHaKeys.ToString());
            return blnHaKeys;
        }

        private bool HasPrimaryKeys(DataTable table)
        {
            // Relies on the key that an AddWithKey fill loaded into the table, and makes no
            // database call.
            DataColumn[] primaryKeys = table.PrimaryKey;
            return (primaryKeys.Length > 0);
        }

        /// <summary>
        /// Open the connection
        /// </summary>
        private void OpenConnection()
        {
            //If already opened then do not open
            if ((mobjConnection.State == ConnectionState.Closed) || (mobjConnection.State == ConnectionState.Broken))
            {
                // Reopening goes through OpenDatasource, which repeats the existence and read-only
                // checks each time.
                this.OpenDatasource();
            }
        }

        /// <summary>
        /// Setup the Headerstyle of the preview sheet
        /// </summary>
        /// <param name="pdgvPreview"></param>
        private void GridColumnHeaderStyle(DataGridView pdgvPreview)
        {
            objLog.Debug("Setting Headerstyle for the Preview");
            DataGridViewCellStyle objDataGridViewCellStyle = new DataGridViewCellStyle();
            // The new style object replaces the default header style as a whole, so only the back
            // color differs from default settings.
            objDataGridViewCellStyle.BackColor = Color.FromArgb(153, 204, 255);
            pdgvPreview.ColumnHeadersDefaultCellStyle = objDataGridViewCellStyle;
            objLog.Debug("Setting Headerstyle for the Preview : Success");
        }

        /// <summary>
        /// This function will build a Ms Access connectionstring based on the available file format - MDB{2007/below} or ACCDB{2010/above}
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private string GetConnectionstring(string strFileName)
        {
            objLog.Debug("Getting connection String based on the file type - 2007/below)");
            StringBuilder objConnectionString = new StringBuilder();

            // The extension picks the provider: Jet 4.0 for .mdb, .mdw and .mda, and ACE 12.0 for
            // .accdb. Any other extension adds no provider.
            switch (Path.GetExtension(strFileName).ToLowerInvariant())
            {
                case ".mdb":
                case ".mdw":
                case ".mda":
                    objConnectionString.Append("Provider=Microsoft.Jet.OLEDB.4.0;");
                    break;
                case ".accdb":
                    objConnectionString.Append("Provider=Microsoft.ACE.OLEDB.12.0;");
                    break;
            }

            objConnectionString.Append("Data Source=" + strFileName);

            //Added password authorization.  Check if the static string is empty - then go on!
            if (dsPassword.Length > 0)
            {
                // When a database password is set, it is passed in the Jet database-password
                // property. Otherwise default user settings are appended.
                objConnectionString.Append(";Jet OLEDB:Database Password=" + dsPassword + ";");
            }
            else
            {
                objConnectionString.Append(";User Id=admin;Password=;");
            }

            objLog.Debug("Getting connection String based on the file type - 2007/below) : Success");
            return objConnectionString.ToString();
        }


        /// <summary>
        /// Create Ms Access Database, if not present
        /// </summary>
        /// <param name="pstrFileName"></param>
        private void CreateDatabase(string pstrFileName)
        {
            if (!File.Exists(pstrFileName))
            {
                objLog.Debug("Creating Data base");
                // ADOX creates an empty database file from the connection string. An existing file
                // is left untouched.
                ADOX.Catalog tmpCat = new ADOX.CatalogClass();
                string connectionString = GetConnectionstring(pstrFileName);
                tmpCat.Create(connectionString);
                tmpCat = null;
                objLog.Debug("Creating Data base : Success");
            }
        }

        /// <summary>
        /// Updates the access database, adds new tables or update tables with columns
        /// </summary>
        /// <param name="pdtblNew"></param>
        /// <param name="pstrFileName"></param>
        private void CreateTable(DataTable pdtblNew, string pstrFileName)
        {
            objLog.Debug("Updates access database, adds new tables with columns");
            string strNewTable = string.Empty;
            OleDbConnection tmpNewConnection;
            OleDbCommand tmpNewCommand;
            // A table with no columns is skipped. The statement runs on its own connection to the
            // given file, not on the shared one.
            if (pdtblNew.Columns.Count > 0)
            {
                strNewTable = GetColumns(pdtblNew); //Create Table
                strNewTable = "CREATE " + strNewTable;
                string connectionString = GetConnectionstring(pstrFileName);

                objLog.Debug("Initializing Olebd connection object and adding table to data base");
                tmpNewConnection = new OleDbConnection(connectionString);
                tmpNewCommand = new OleDbCommand(strNewTable, tmpNewConnection);
                tmpNewConnection.Open();
                tmpNewCommand.ExecuteNonQuery();
                tmpNewConnection.Close();
            }
            objLog.Debug("Updates access database, adds new tables with columns : Success");
        }

        /// <summary>
        /// Updates the access database, adds new tables or update tables with columns
        /// </summary>
        /// <param name="pdtblNew"></param>
        private void CreateTable(DataTable pdtblNew)
        {
            objLog.Debug("Updates access database, adds new tables with columns");
            OleDbCommand tmpNewCommand;
            // Runs on the shared connection, so the table is created in the file currently opened
            // by this object.
            this.OpenConnection();
            string strNewTable = string.Empty;

            if (pdtblNew.Columns.Count > 0)
            {
                strNewTable = GetColumns(pdtblNew); //Create Table
                strNewTable = "CREATE " + strNewTable;

                tmpNewCommand = new OleDbCommand(strNewTable, mobjConnection);
                tmpNewCommand.ExecuteNonQuery();
            }
            objLog.Debug("Updates access database, adds new tables with columns : Success");
        }


        /// <summary>
        /// Get the data columns to embed in the SQL query to create a new table
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string GetColumns(DataTable dt)
        {
            objLog.Debug("Getting data columns to embed in SQL query");
            StringBuilder strBuilder = new StringBuilder();
            string strTable = string.Empty;
            string strColName;

            foreach (DataColumn columnVar in dt.Columns)
            {
                strColName = columnVar.ColumnName;
                //Modify for column type
                if (columnVar.Caption.StartsWith("N_"))
                {
                    strTable = strTable + "[" + strColName + "] VARCHAR(100), ";
                }
            }

            if (strTable.Length > 0)
            {
                strBuilder.Append("TABLE [" + dt.TableName + "] (");
                strBuilder.Append(strTable);
                // Removes the comma of the final ", ", giving for example "TABLE [Backup]
                // ([PrimKey] VARCHAR(100), [Field] VARCHAR(100) );".
                strBuilder.Remove(strBuilder.Length - 2, 1);
                strBuilder.Append(");");
            }

            objLog.Debug("Getting data columns to embed in SQL query : Success");
            return strBuilder.ToString();
        }

        /// <summary>
        /// Create SAP backup table
        /// </summary>
        /// <param name="pNewBackupTable"></param>
        /// <param name="pColumnName"></param>
        /// <returns></returns>
        private bool CreateBackupTable(string pNewBackupTable, string pColumnName)
        {
            bool retValue = false;
            bool blnIsTableExist = false;
            StringBuilder lobjQueryBuilder = new StringBuilder();
            try
            {
                string[] strArrTableNames = GetTableList();

                foreach (string strTableName in strArrTableNames)
                {
                    // Table names are compared with the file's table list ignoring case.
                    if (strTableName.Equals(pNewBackupTable, StringComparison.InvariantCultureIgnoreCase))
                    {
                        blnIsTableExist = true;
                        break;
                    }
                }
                if (!blnIsTableExist)
                {
                    // A new backup table gets the key column and the value column, both captioned
                    // "N_" so that GetColumns includes them.
                    DataTable objDataTable = new DataTable(pNewBackupTable);
                    //Add Auto Number columns to get reference to row containing reference of all the record fed to r/sap
                    //then make it as primary key
                    objDataTable.Columns.Add(new DataColumn(this.pRIMARY_KEY, Type.GetType("System.Int32")));
                    objDataTable.Columns.Add(new DataColumn(pColumnName, Type.GetType("System.String")));
                    objDataTable.Columns[pColumnName].Caption = "N_" + pColumnName;
                    objDataTable.Columns[this.pRIMARY_KEY].Caption = "N_" + this.pRIMARY_KEY;
                    this.CreateTable(objDataTable);

                    lobjQueryBuilder.Append("ALTER TABLE ");
                    lobjQueryBuilder.Append("[" + pNewBackupTable + "] ");
                    // The key constraint is added in a separate statement because GetColumns emits
                    // no key clause. Write needs the key to update rows of this table.
                    lobjQueryBuilder.Append("ADD PRIMARY KEY (" + pRIMARY_KEY + ")");

                    this.RunQuery(lobjQueryBuilder.ToString());
                    retValue = true;
                }
                else
                {
                    // An existing table only gains the new value column as VARCHAR(100).
                    lobjQueryBuilder.Append("ALTER TABLE ");
                    lobjQueryBuilder.Append("[" + pNewBackupTable + "] ");
                    lobjQueryBuilder.Append("ADD [" + pColumnName + "] VARCHAR(100)");

                    this.RunQuery(lobjQueryBuilder.ToString());
                    retValue = true;
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return retValue;
        }

        private void RunQuery(string pSQLQuery)
        {
            // Executes on the shared connection, opening it first if needed. No result is read.
            this.OpenConnection();
            OleDbCommand tmpNewCommand = new OleDbCommand(pSQLQuery, mobjConnection);
            tmpNewCommand.ExecuteNonQuery();
        }

        #endregion
    }
}
