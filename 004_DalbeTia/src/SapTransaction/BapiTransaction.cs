/*
 * Sends one SAP function call built from the upload data, then copies its results and return
 * messages back. Run fills the function's tables, table or structure exports and scalar exports
 * from Data.DataSetForUploadTables. It can lock an employee before the call and always tries to
 * unlock afterwards. It can run configured pre and post functions and a commit, fills
 * Data.DataSetForDownloadTables through CheckDownloadData, and records the SAP return messages in
 * Data.LogObject and Data.ExtendedLog. UploadDocument is a separate static path that stores a file
 * through BDS_BUSINESSDOCUMENT_CREA_TAB on a given connection.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using ERPConnect;
using log4net;
using DalbeTia.ResourceFiles;

namespace DalbeTia.SapTransaction
{
    /// <summary>
    /// Record for BAPI.
    /// </summary>
    public class BapiTransaction : Transaction
    {
        /// <summary>
        /// Function modules that LockUnlockTransaction calls to set and release the lock on an
        /// employee. The employee number goes in their NUMBER export.
        /// </summary>
        const string BAPIEmployeeENQUEUE = "BAPI_EMPLOYEE_ENQUEUE";
        const string BAPIEmployeeDEQUEUE = "BAPI_EMPLOYEE_DEQUEUE";
        /// <summary>
        /// Keys looked up in Data.BapiRuleProperties. Their values name functions that ExecuteBapi
        /// calls with no parameters, just before and just after the main call.
        /// </summary>
        const string PRE_BAPI = "PRE_BAPI";
        const string POST_BAPI = "POST_BAPI";

        /// <summary>
        /// Object for log4net
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// If record parameters are set in constructor
        /// </summary>
        /// <param name="pobjConnection">
        /// SapTransaction.SapConnector</param>
        public BapiTransaction(ref Talberen.Common.SapConnectorApi.SapConnector pobjConnection)
            : base(ref pobjConnection)
        { objLog.Debug("BapiTransactionConstructor called"); }
              
        /// <summary>
        /// Record for BAPI.
        /// </summary>
        public override void Record() { }

        /// <summary>
        /// Run for BAPI
        /// </summary>
        public override void Run()
        {
            // Run works in fixed stages: build parameters, lock, pre call, main call, post call,
            // commit, download, unlock, then read return messages. An exception from the main call
            // skips the stages after it, except the unlock.
            objLog.Debug("Initializing Run");
            // Cleared first so that a run which builds no extended log does not keep the text from
            // an earlier run on the same Data.
            Data.ExtendedLog = string.Empty;

            #region Declarations

            // returnMessageSection defaults to "RETURN". This name is used for the tables lookup
            // when a table with that name exists, and it is the fallback import name when no
            // BAPIRET2 parameter is found.
            string returnMessageId = string.Empty,
                returnNumber = string.Empty,
                returnMessage = string.Empty,
                returnMessageSection = "RETURN",
                messageV1 = string.Empty,
                messageV2 = string.Empty,
                messageV3 = string.Empty,
                messageV4 = string.Empty,
                employeeNumber = string.Empty;
            // Set when the return messages come from a TABLES parameter, not from an import. The
            // reading stage uses it to choose where to read them.
            bool isStructureInReturn = false;
            RFCFunction objRfcFunction = null;
            RFCFunction objRfcFunctionCommit = null;
            // True only after a successful enqueue. The finally block checks it so that a dequeue
            // is sent only for a lock that was actually set.
            bool locked = false;
            
            #endregion

            #region Run BAPI

            try
            {
                // Data.BapiFunctionModule names the function module. All parameters set below go
                // into this one function object before Execute.
                objRfcFunction = _connector.SapConnectionObj.CreateFunction(Data.BapiFunctionModule);
                objLog.Debug("Created Function Module : " + Data.BapiFunctionModule);

                // Set data in table and exports
                foreach (DataTable dt in Data.DataSetForUploadTables.Tables)
                {
                    // Index of the SAP row currently being filled. It starts at -1 so that the
                    // first Rows.Add makes it 0.
                    int rowNo = -1;
                    for (int jCount = 0; jCount < objRfcFunction.Tables.Count; jCount++)
                    {
                        // Upload tables are matched to TABLES parameters by name, ignoring case. A
                        // parameter named "return" is never filled from upload data.
                        if (objRfcFunction.Tables[jCount].Name.Equals(dt.TableName, StringComparison.InvariantCultureIgnoreCase)
                                && !objRfcFunction.Tables[jCount].Name.Equals("return", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Each upload row holds a field name in column 0, a value in column 1,
                            // and a PADDINGTYPE column. Several SAP rows are packed into one
                            // upload table, one field per row.
                            string key = string.Empty;
                            for (int rowCount = 0; rowCount < dt.Rows.Count; rowCount++)
                            {
                                // The first non-empty field name becomes the row key. Every later
                                // upload row with that same field name starts a new SAP row.
                                // Example: fields PERNR, NAME, PERNR, NAME give two SAP rows, one
                                // started at upload row 0 and one at row 2.
                                if (string.IsNullOrEmpty(key)) key = dt.Rows[rowCount][0].ToString();
                                if (key.Equals(dt.Rows[rowCount][0].ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    objRfcFunction.Tables[jCount].Rows.Add();
                                    rowNo++;
                                }

                                string strProperty = dt.Rows[rowCount][0].ToString();
                                if (!string.IsNullOrEmpty(strProperty))
                                {
                                    // The column's declared length sets the padding width. On a
                                    // Unicode connection the length is halved, so a length of 20
                                    // pads to 10 characters.
                                    RFCTableColumn c = objRfcFunction.Tables[jCount].Columns[strProperty];
                                    string value = string.Empty;
                                    value = dt.Rows[rowCount][1].ToString();
                                    var padType = dt.Rows[rowCount]["PADDINGTYPE"].ToString();
                                    var dataType = objRfcFunction.Tables[jCount].Columns[strProperty].Type.ToString();
                                    // An empty value is replaced by the DEFAULTVALUE entry
                                    // configured for the column's data type, if there is one.
                                    // Otherwise it stays empty and still goes through padding.
                                    if (string.IsNullOrEmpty(value) && Data.BapiDatatypeProperties.ContainsKey(dataType))
                                    {
                                        Hashtable bapidataRef = Data.BapiDatatypeProperties[dataType];
                                        if (bapidataRef.ContainsKey("DEFAULTVALUE"))
                                        {
                                            value = bapidataRef["DEFAULTVALUE"].ToString();
                                        }
                                    }
                                    //Check if the value needs to be padded and add it.
                                    if (!string.IsNullOrEmpty(padType))
                                    {
                                        int dummy;
                                        // "Zero (0)" pads only values that trim to "0" or parse to
                                        // a non-zero int. Example: "123" in a 10-character column
                                        // becomes "0000000123", while "AB12" is left as it is.
                                        if (padType.Equals("Zero (0)"))
                                        {
                                            int.TryParse(value, out dummy);
                                            if (value.Trim().Equals("0") || dummy != 0) value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), '0');
                                        }
                                        else if (padType.Equals("Space ( )") || padType.Equals("Spaces (Pre)"))
                                        {
                                            value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), ' ');
                                        }
                                        else if (padType.Equals("Spaces (Post)"))
                                        {
                                            value = value.PadRight(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), ' ');
                                        }
                                        padType = string.Empty;
                                    }
                                    else
                                    {
                                        // With no padding type, char, num and string columns still
                                        // get the same zero padding as "Zero (0)". Columns of
                                        // other types keep the raw value.
                                        var type = objRfcFunction.Tables[jCount].Columns[strProperty].Type.ToString();
                                        if ((type.Equals("char", StringComparison.InvariantCultureIgnoreCase) || type.Equals("num", StringComparison.InvariantCultureIgnoreCase) || type.Equals("string", StringComparison.InvariantCultureIgnoreCase)))
                                        {
                                            int dummy;
                                            int.TryParse(value, out dummy);
                                            if (value.Trim().Equals("0") || dummy != 0) value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), '0');
                                        }
                                    }
                                    objLog.Debug("Table Name : " + dt.TableName + ", Row no. : " + rowNo + ", Column Name : " + strProperty + ", Value : \"" + value + "\"");
                                    // Writes into the SAP row chosen by rowNo. Fields after the
                                    // key row fill the row opened most recently.
                                    objRfcFunction.Tables[jCount].Rows[rowNo][strProperty] = value;

                                    // Only an EMPLOYEENUMBER value is kept, and only when
                                    // Data.EnqueueRequired is set. If several rows carry it, the
                                    // last value written wins.
                                    if (strProperty.Equals("EMPLOYEENUMBER", StringComparison.InvariantCultureIgnoreCase) && Data.EnqueueRequired)
                                    {
                                        employeeNumber = value;
                                    }
                                }
                            }
                        }

                        // This check runs for every TABLES parameter on each pass over an upload
                        // table. A table named "return" keeps the default section name. Any other
                        // table whose structure is BAPIRET2 becomes the section to read messages
                        // from.
                        if (objRfcFunction.Tables[jCount].Name.Equals("return", StringComparison.InvariantCultureIgnoreCase))
                        {
                            isStructureInReturn = true;
                        }
                        else if (objRfcFunction.Tables[jCount].Columns.ABAPStructureName.Equals("BAPIRET2", StringComparison.InvariantCultureIgnoreCase))
                        {
                            isStructureInReturn = true;
                            returnMessageSection = objRfcFunction.Tables[jCount].Name;
                        }
                    }

                    // Upload tables named after an export parameter fill that parameter, either as
                    // a table or as a structure. The special name ExportOthers is handled by the
                    // branch further down.
                    for (int jCount = 0; jCount < objRfcFunction.Exports.Count; jCount++)
                    {
                        if (objRfcFunction.Exports[jCount].Name.Equals(dt.TableName, StringComparison.InvariantCultureIgnoreCase)
                                && !dt.TableName.Equals("ExportOthers", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A table-type export is filled with the same key-row grouping,
                            // defaults and padding as the TABLES branch above.
                            if (objRfcFunction.Exports[dt.TableName].IsTable())
                            {
                                string key = string.Empty;
                                for (int rowCount = 0; rowCount < dt.Rows.Count; rowCount++)
                                {
                                    // The export's table object is fetched again on every pass.
                                    // Rows added through one fetch are addressed by rowNo in the
                                    // next.
                                    RFCTable objTempRow = objRfcFunction.Exports[dt.TableName].ToTable();

                                    if (string.IsNullOrEmpty(key)) key = dt.Rows[rowCount][0].ToString();
                                    if (key.Equals(dt.Rows[rowCount][0].ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        objTempRow.Rows.Add();
                                        rowNo++;
                                    }

                                    string strProperty = dt.Rows[rowCount][0].ToString();
                                    if (!string.IsNullOrEmpty(strProperty))
                                    {
                                        RFCTableColumn c = objTempRow.Columns[strProperty];
                                        string value = string.Empty;
                                        value = dt.Rows[rowCount][1].ToString();
                                        var padType = dt.Rows[rowCount]["PADDINGTYPE"].ToString();
                                        var dataType = objTempRow.Columns[strProperty].Type.ToString();
                                        if (string.IsNullOrEmpty(value) && Data.BapiDatatypeProperties.ContainsKey(dataType))
                                        {
                                            Hashtable bapidataRef = Data.BapiDatatypeProperties[dataType];
                                            if (bapidataRef.ContainsKey("DEFAULTVALUE"))
                                            {
                                                value = bapidataRef["DEFAULTVALUE"].ToString();
                                            }
                                        }
                                        //Check if the value needs to be padded and add it.
                                        if (!string.IsNullOrEmpty(padType))
                                        {
                                            int dummy;
                                            if (padType.Equals("Zero (0)"))
                                            {
                                                int.TryParse(value, out dummy);
                                                if (value.Trim().Equals("0") || dummy != 0) value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), '0');
                                            }
                                            else if (padType.Equals("Space ( )") || padType.Equals("Spaces (Pre)"))
                                            {
                                                value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), ' ');
                                            }
                                            else if (padType.Equals("Spaces (Post)"))
                                            {
                                                value = value.PadRight(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), ' ');
                                            }
                                            padType = string.Empty;
                                        }
                                        else
                                        {
                                            var type = objTempRow.Columns[strProperty].Type.ToString();
                                            if ((type.Equals("char", StringComparison.InvariantCultureIgnoreCase) || type.Equals("num", StringComparison.InvariantCultureIgnoreCase) || type.Equals("string", StringComparison.InvariantCultureIgnoreCase)))
                                            {
                                                int dummy;
                                                int.TryParse(value, out dummy);
                                                if (value.Trim().Equals("0") || dummy != 0) value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), '0');
                                            }
                                        }
                                        objLog.Debug("Import Table Name : " + dt.TableName + ", Row no. : " + rowNo + ", Column Name : " + strProperty + ", Value : \"" + value + "\"");
                                        objTempRow.Rows[rowNo][strProperty] = value;

                                        if (strProperty.Equals("EMPLOYEENUMBER", StringComparison.InvariantCultureIgnoreCase) && Data.EnqueueRequired)
                                        {
                                            employeeNumber = value;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A structure export has a single record, so no rows are added.
                                // Each upload row sets one field, and a field name repeated later
                                // simply overwrites the earlier value.
                                for (int rowCount = 0; rowCount < dt.Rows.Count; rowCount++)
                                {
                                    string strProperty = dt.Rows[rowCount][0].ToString();
                                    if (!string.IsNullOrEmpty(strProperty))
                                    {
                                        // Column metadata comes from the structure, so the padding
                                        // width is that field's length, halved on Unicode
                                        // connections.
                                        RFCTableColumn c = objRfcFunction.Exports[dt.TableName].ToStructure().Columns[strProperty];
                                        string value = string.Empty;
                                        value = dt.Rows[rowCount][1].ToString();
                                        var padType = dt.Rows[rowCount]["PADDINGTYPE"].ToString();
                                        var dataType = objRfcFunction.Exports[dt.TableName].ToStructure().Columns[strProperty].Type.ToString();
                                        if (string.IsNullOrEmpty(value) && Data.BapiDatatypeProperties.ContainsKey(dataType))
                                        {
                                            Hashtable bapidataRef = Data.BapiDatatypeProperties[dataType];
                                            if (bapidataRef.ContainsKey("DEFAULTVALUE"))
                                            {
                                                value = bapidataRef["DEFAULTVALUE"].ToString();
                                            }
                                        }
                                        //Check if the value needs to be padded and add it.
                                        if (!string.IsNullOrEmpty(padType))
                                        {
                                            int dummy;
                                            if (padType.Equals("Zero (0)"))
                                            {
                                                int.TryParse(value, out dummy);
                                                if (value.Trim().Equals("0") || dummy != 0) value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), '0');
                                            }
                                            else if (padType.Equals("Space ( )") || padType.Equals("Spaces (Pre)"))
                                            {
                                                value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), ' ');
                                            }
                                            else if (padType.Equals("Spaces (Post)"))
                                            {
                                                value = value.PadRight(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), ' ');
                                            }
                                            padType = string.Empty;
                                        }
                                        else
                                        {
                                            var type = objRfcFunction.Exports[dt.TableName].ToStructure().Columns[strProperty].Type.ToString();
                                            if ((type.Equals("char", StringComparison.InvariantCultureIgnoreCase) || type.Equals("num", StringComparison.InvariantCultureIgnoreCase) || type.Equals("string", StringComparison.InvariantCultureIgnoreCase)))
                                            {
                                                int dummy;
                                                int.TryParse(value, out dummy);
                                                if (value.Trim().Equals("0") || dummy != 0) value = value.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (c.Length / 2) : c.Length), '0');
                                            }
                                        }
                                        objLog.Debug("Import Structure Name : " + dt.TableName + ", Column Name : " + strProperty + ", Value : \"" + value + "\"");
                                        // The value is written straight into the structure field,
                                        // after the same default and padding rules as the table
                                        // branches.
                                        objRfcFunction.Exports[dt.TableName].ToStructure()[strProperty] = value;

                                        if (strProperty.Equals("EMPLOYEENUMBER", StringComparison.InvariantCultureIgnoreCase) && Data.EnqueueRequired)
                                        {
                                            employeeNumber = value;
                                        }
                                    }
                                }
                            }
                        }

                        else if (dt.TableName.Equals("ExportOthers", StringComparison.InvariantCultureIgnoreCase)) // Handle data table (ExportOthers)
                        {
                            // In ExportOthers each upload row names a scalar export parameter in
                            // column 0 and holds its value in column 1. The padding width comes
                            // from the parameter's own Length.
                            for (int rowCount = 0; rowCount < dt.Rows.Count; rowCount++)
                            {
                                string strParamName = dt.Rows[rowCount][0].ToString();
                                if (!string.IsNullOrEmpty(strParamName))
                                {
                                    string strParamValue = string.Empty;
                                    strParamValue = dt.Rows[rowCount][1].ToString();
                                    var padType = dt.Rows[rowCount]["PADDINGTYPE"].ToString();
                                    var dataType = objRfcFunction.Exports[strParamName].Type.ToString();
                                    if (string.IsNullOrEmpty(strParamValue) && Data.BapiDatatypeProperties.ContainsKey(dataType))
                                    {
                                        Hashtable bapidataRef = Data.BapiDatatypeProperties[dataType];
                                        if (bapidataRef.ContainsKey("DEFAULTVALUE"))
                                        {
                                            strParamValue = bapidataRef["DEFAULTVALUE"].ToString();
                                        }
                                    }
                                    //Check if the value needs to be padded and add it.
                                    if (!string.IsNullOrEmpty(padType))
                                    {
                                        int dummy;
                                        if (padType.Equals("Zero (0)"))
                                        {
                                            int.TryParse(strParamValue, out dummy);
                                            if (strParamValue.Trim().Equals("0") || dummy != 0) strParamValue = strParamValue.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (objRfcFunction.Exports[strParamName].Length / 2) : objRfcFunction.Exports[strParamName].Length), '0');
                                        }
                                        else if (padType.Equals("Space ( )") || padType.Equals("Spaces (Pre)"))
                                        {
                                            strParamValue = strParamValue.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (objRfcFunction.Exports[strParamName].Length / 2) : objRfcFunction.Exports[strParamName].Length), ' ');
                                        }
                                        else if (padType.Equals("Spaces (Post)"))
                                        {
                                            strParamValue = strParamValue.PadRight(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (objRfcFunction.Exports[strParamName].Length / 2) : objRfcFunction.Exports[strParamName].Length), ' ');
                                        }
                                        padType = string.Empty;
                                    }
                                    else
                                    {
                                        var type = objRfcFunction.Exports[strParamName].Type.ToString();
                                        if ((type.Equals("char", StringComparison.InvariantCultureIgnoreCase) || type.Equals("num", StringComparison.InvariantCultureIgnoreCase) || type.Equals("string", StringComparison.InvariantCultureIgnoreCase)))
                                        {
                                            int dummy;
                                            int.TryParse(strParamValue, out dummy);
                                            if (strParamValue.Trim().Equals("0") || dummy != 0) strParamValue = strParamValue.PadLeft(Convert.ToInt32(_connector.SapConnectionObj.IsUnicode ? (objRfcFunction.Exports[strParamName].Length / 2) : objRfcFunction.Exports[strParamName].Length), '0');
                                        }
                                    }
                                    objLog.Debug("Import Others : Column Name : " + strParamName + ", Value : \"" + strParamValue + "\"");
                                    // ParamValue receives the padded string. It also counts as the
                                    // employee number when the parameter is named EMPLOYEENUMBER.
                                    objRfcFunction.Exports[strParamName].ParamValue = strParamValue;

                                    if (strParamName.Equals("EMPLOYEENUMBER", StringComparison.InvariantCultureIgnoreCase) && Data.EnqueueRequired)
                                    {
                                        employeeNumber = strParamValue;
                                    }
                                }
                            }
                        }
                    }
                }

                // The lock is requested only when enqueue is configured and some upload value
                // supplied an employee number. Otherwise locked stays false and no dequeue
                // follows.
                if (Data.EnqueueRequired && !string.IsNullOrEmpty(employeeNumber))
                {
                    locked = this.LockUnlockTransaction(true, employeeNumber);
                }

                // A failure in the pre function is logged inside ExecuteBapi and does not stop the
                // main call.
                objLog.Debug("Checking if Pre Bapi is required");
                if (Data.BapiRuleProperties != null)
                {
                    if (Data.BapiRuleProperties.ContainsKey(PRE_BAPI))
                    {
                        ExecuteBapi(Data.BapiRuleProperties[PRE_BAPI].ToString().Trim().ToUpperInvariant());
                    }
                }

                // Execute function
                objRfcFunction.Execute();
                // Reached only if Execute did not throw. The post function, the commit and the
                // download copy all depend on that.
                objLog.Debug("ERP Funtion Module Excuted Successfully");
                objLog.Debug("Checking if Post Bapi is required");
                if (Data.BapiRuleProperties != null)
                {
                    if (Data.BapiRuleProperties.ContainsKey(POST_BAPI))
                    {
                        ExecuteBapi(Data.BapiRuleProperties[POST_BAPI].ToString().Trim().ToUpperInvariant());
                    }
                }

                // BAPI_TRANSACTION_COMMIT runs with WAIT set to "X", after the post function and
                // before the results are copied out.
                if (Data.CommitRequired)
                {
                    objLog.Debug("Commit required is set to true.");
                    objRfcFunctionCommit = _connector.SapConnectionObj.CreateFunction("BAPI_TRANSACTION_COMMIT");
                    objRfcFunctionCommit.Exports["WAIT"].ParamValue = "X";
                    objRfcFunctionCommit.Execute();
                    // CheckDownloadData reads from the executed function object, so it must run
                    // after Execute and before objRfcFunction is cleared below.
                    objLog.Debug("Commit required BAPI_TRANSACTION_COMMIT called");
                }

                // Check download data
                this.CheckDownloadData(objRfcFunction);
            }
            catch (ERPException exERP)
            {
                // An ERPException is checked for its ABAP exception name before it is treated as a
                // failure.
                objLog.Error("ERP Exception occured in BAPI Run, ABAP message : " + exERP.ABAPException, exERP);
                string strAbapException = exERP.ABAPException;

                // USER_IS_AUTHORIZED is not rethrown. Its name becomes the message text with an
                // empty type, and Run goes on to read return messages. Commit and download stay
                // skipped because Execute threw.
                if (!string.IsNullOrEmpty(strAbapException) && strAbapException.Equals("USER_IS_AUTHORIZED", StringComparison.InvariantCultureIgnoreCase))
                {
                    Data.LogObject.MSGTX = strAbapException;
                    Data.LogObject.MSGTY = string.Empty;
                }
                else
                {
                    // For any other ERP error the ABAP exception name is preferred as message
                    // text, falling back to the exception message. The type is set to "E" before
                    // the rethrow.
                    Data.LogObject.MSGTX = !string.IsNullOrEmpty(strAbapException) ? strAbapException : exERP.Message;
                    Data.LogObject.MSGTY = "E";
                    throw exERP;
                }
            }
            catch (Exception ex)
            {
                // Exceptions other than ERPException also mark the log entry as an error "E" with
                // their message and are rethrown.
                objLog.Error("Error occured in BAPI Run", ex);
                Data.LogObject.MSGTX = ex.Message;
                Data.LogObject.MSGTY = "E";
                throw ex;
            }
            finally
            {
                // The unlock runs on success and on failure alike, but only when a lock was really
                // set for a known employee number.
                if (Data.EnqueueRequired)
                {
                    if (locked && !string.IsNullOrEmpty(employeeNumber))
                    {
                        this.LockUnlockTransaction(false, employeeNumber);
                    }
                }
            }

            #endregion
           
            // Special Handling for "RETURN" table/structure. Each SAP will have different structure name. Hence we are manually fetching it from function module.
            RFCStructureCollection objRow = null;
            // Reading return messages happens only when no exception escaped above: either after a
            // successful call or after a swallowed USER_IS_AUTHORIZED.
            RFCStructure objReturnMessageStructure = null;
            try
            {
                // When no TABLES parameter held the messages, the imports are searched for the
                // first table or structure whose ABAP structure is BAPIRET2, and its name is used.
                if (!isStructureInReturn)
                {
                    foreach (RFCParameter parameter in objRfcFunction.Imports)
                    {
                        if (parameter.IsTable())
                        {
                            // Import tables of other structure types are skipped, and the search
                            // goes on to the next parameter.
                            if (!parameter.ToTable().Columns.ABAPStructureName.Equals("BAPIRET2", StringComparison.InvariantCultureIgnoreCase)) continue;

                            returnMessageSection = parameter.Name;
                            break;
                        }
                        else if (parameter.IsStructure() && parameter.ToStructure().Columns.ABAPStructureName.Equals("BAPIRET2", StringComparison.InvariantCultureIgnoreCase))
                        {
                            returnMessageSection = parameter.Name;
                            break;
                        }
                    }
                }

                // Messages come from a table when the TABLES scan flagged one or when the import
                // found is a table. Otherwise they come from a single import structure.
                if (isStructureInReturn || objRfcFunction.Imports[returnMessageSection].IsTable())
                {
                    objRow = null;
                    if (isStructureInReturn)
                    {
                        objRow = objRfcFunction.Tables[returnMessageSection].Rows;
                    }
                    else
                    {
                        objRow = objRfcFunction.Imports[returnMessageSection].ToTable().Rows;
                    }
                    // For each message row, MESSAGE is appended after a space unless its text
                    // already appears in the collected text. Example: messages "A", "B", "A" give
                    // " A B". TYPE, ID and NUMBER are overwritten, so the last row's values
                    // remain. MESSAGE_V1 to MESSAGE_V4 are concatenated across all rows.
                    foreach (RFCStructure x in objRow)
                    {
                        //Record Error Message.
                        if (!returnMessage.Contains(x["MESSAGE"].ToString()))
                        {
                            returnMessage = returnMessage + " " + x["MESSAGE"].ToString();
                        }

                        Data.LogObject.MSGTY = x["TYPE"].ToString();
                        Data.LogObject.MSGID = x["ID"].ToString();
                        Data.LogObject.MSGNO = x["NUMBER"].ToString();
                        messageV1 += x["MESSAGE_V1"].ToString();
                        messageV2 += x["MESSAGE_V2"].ToString();
                        messageV3 += x["MESSAGE_V3"].ToString();
                        messageV4 += x["MESSAGE_V4"].ToString();
                    }

                    // The concatenated text replaces any message set earlier, including the
                    // USER_IS_AUTHORIZED text.
                    Data.LogObject.MSGTX = returnMessage;

                    // Data.FormatMessage builds the extended log from the last row's id, number
                    // and type, the combined text and the concatenated variables.
                    if (Options.GenerateExtendedLog)
                    {
                        Data.ExtendedLog = Data.FormatMessage(_connector, Data.LogObject.MSGID, Data.LogObject.MSGNO, Data.LogObject.MSGTX, messageV1, messageV2, messageV3, messageV4, Data.LogObject.MSGTY);
                    }
                }
                else
                {
                    // A single BAPIRET2 structure supplies the text, type and four variables
                    // directly. Its ID and NUMBER fields are not copied here.
                    objReturnMessageStructure = objRfcFunction.Imports[returnMessageSection].ToStructure();
                    Data.LogObject.MSGTX = objReturnMessageStructure["MESSAGE"].ToString();
                    Data.LogObject.MSGTY = objReturnMessageStructure["TYPE"].ToString();
                    messageV1 = objReturnMessageStructure["MESSAGE_V1"].ToString();
                    messageV2 = objReturnMessageStructure["MESSAGE_V2"].ToString();
                    messageV3 = objReturnMessageStructure["MESSAGE_V3"].ToString();
                    messageV4 = objReturnMessageStructure["MESSAGE_V4"].ToString();

                    if (Options.GenerateExtendedLog)
                    {
                        Data.ExtendedLog = Data.FormatMessage(_connector, returnMessageId, returnNumber, Data.LogObject.MSGTX, messageV1, messageV2, messageV3, messageV4, Data.LogObject.MSGTY);
                    }
                }

                // Logging uses the same Data fields that callers read after Run returns.
                objLog.Debug("Return Message : " + Data.LogObject.MSGTX);
                if (Options.GenerateExtendedLog)
                {
                    objLog.Debug("Extended Log Message : " + Data.ExtendedLog);
                }

                objLog.Debug("Return message achieved");
            }
            catch (Exception ex)
            {
                // Errors while reading messages are only logged and not rethrown, so Run returns
                // normally once the call itself has succeeded.
                objLog.Error("Error occured while reading Return Table/Structure for Log", ex);
            }
            finally
            {
                // Only the local references are cleared here. Results have already been copied
                // into Data.
                objRfcFunction = null;
                objRfcFunctionCommit = null;
            }
            objLog.Debug("Run completed in BAPI");
        }

        /// <summary>
        /// Upload file as business document using BAPIs
        /// </summary>
        /// <param name="pobjUploadInfo">Upload Details</param>
        /// <param name="connection">Object of R3Connection</param>
        public static void UploadDocument(SapDocumentUploadInfo pobjUploadInfo, R3Connection connection)
        {
            // UploadDocument creates one business document with a single component from
            // pobjUploadInfo. It validates the file first, then fills the CONTENT, COMPONENTS and
            // SIGNATURE tables and runs the function once.
            try
            {
                // The file must have a name and at least one byte. Otherwise a resource message is
                // thrown and then logged and rethrown by the catch below.
                objLog.Debug("Call received for uploading document[" + pobjUploadInfo.FileName + "]");
                // Validate values
                if (string.IsNullOrEmpty(pobjUploadInfo.FileName) || pobjUploadInfo.FileByteArray == null || pobjUploadInfo.FileByteArray.Length <= 0)
                {
                    throw new Exception(MyResource.IDM_InvalidFileDocUpload);
                }
                // The extension is uppercased and its leading dot dropped, so "report.pdf" gives
                // "PDF". That value drives both the MIME lookup and the document class.
                string strFileName = Path.GetFileName(pobjUploadInfo.FileName);
                string strFileExt = Path.GetExtension(pobjUploadInfo.FileName).ToUpperInvariant().Substring(1);
                string strMimeType = GetMimeTypeStringFromExtension(strFileExt);
                // Only extensions known to GetMimeTypeStringFromExtension are accepted, and
                // anything over 5 × 1024 × 1024 = 5,242,880 bytes is refused. Both checks happen
                // before any SAP call.
                if (string.IsNullOrEmpty(strMimeType)) throw new Exception(string.Format(MyResource.IDM_InvalidFileExtDocUpload, strFileExt));
                if (pobjUploadInfo.FileByteArray.Length > 5 * 1024 * 1024) throw new Exception(MyResource.IDM_FileSizeDocUpload);

                // Create Functions
                RFCFunction fncEpmDoc = connection.CreateFunction("BDS_BUSINESSDOCUMENT_CREA_TAB");
                // The three tables are fetched once and filled below, all before the single
                // Execute.
                RFCTable tblContent = fncEpmDoc.Tables["CONTENT"];
                RFCTable tblSignature = fncEpmDoc.Tables["SIGNATURE"];
                RFCTable tblComponents = fncEpmDoc.Tables["COMPONENTS"];

                // Set Exports
                fncEpmDoc.Exports["CLASSNAME"].ParamValue = pobjUploadInfo.ObjectName;
                // The document is attached to a business object of class pobjUploadInfo.ObjectName
                // with key ObjectKey. BINARY_FLAG "X" marks the content as binary.
                fncEpmDoc.Exports["CLASSTYPE"].ParamValue = "BO";
                fncEpmDoc.Exports["OBJECT_KEY"].ParamValue = pobjUploadInfo.ObjectKey;
                fncEpmDoc.Exports["BINARY_FLAG"].ParamValue = "X";

                // Loop through and insert file byte array
                RFCStructure objRow = new RFCStructure();
                byte[] fileByteArray = pobjUploadInfo.FileByteArray;
                // The file goes into CONTENT as LINE values of exactly 1022 bytes each. Example:
                // 2,500 bytes make three rows starting at offsets 0, 1022 and 2044. The last row
                // copies 456 bytes and leaves 566 zero bytes.
                for (int i = 0; i < fileByteArray.Length; i += 1022)
                {
                    byte[] singleByteArray = new byte[1022];
                    if (i + 1022 > fileByteArray.Length)
                    {
                        Array.Copy(fileByteArray, i, singleByteArray, 0, fileByteArray.Length - i);
                    }
                    else
                    {
                        Array.Copy(fileByteArray, i, singleByteArray, 0, 1022);
                    }
                    objRow = tblContent.AddRow();
                    objRow["LINE"] = singleByteArray;
                }

                //Add Information of Component
                RFCStructure objComponents = tblComponents.AddRow();
                objComponents["DOC_COUNT"] = 1;
                objComponents["COMP_COUNT"] = 1;
                objComponents["COMP_ID"] = strFileName;
                objComponents["MIMETYPE"] = strMimeType;
                // COMP_SIZE is the true byte count, 2,500 in the example above, not the padded 3 ×
                // 1022.
                objComponents["COMP_SIZE"] = fileByteArray.Length;

                // Set Properties
                RFCStructure objSignature = tblSignature.AddRow();
                // The three signature rows share document count 1, version 1, variant 1 with tag
                // "OR", and component 1. Only PROP_NAME and PROP_VALUE differ between them.
                objSignature["DOC_COUNT"] = 1;
                objSignature["DOC_ID"] = string.Empty;
                objSignature["DOC_VER_NO"] = 1;
                objSignature["DOC_VAR_ID"] = 1;
                objSignature["DOC_VAR_TG"] = "OR";
                objSignature["COMP_COUNT"] = 1;
                // XLS and XLSX files get the document type BDS_SHEET. Every other accepted
                // extension is stored as the document class, for example "PDF".
                if (strFileExt.StartsWith("XLS", StringComparison.InvariantCultureIgnoreCase))
                {
                    objSignature["PROP_NAME"] = "BDS_DOCUMENTTYPE";
                    objSignature["PROP_VALUE"] = "BDS_SHEET";
                }
                else
                {
                    objSignature["PROP_NAME"] = "BDS_DOCUMENTCLASS";
                    objSignature["PROP_VALUE"] = strFileExt;
                }

                objSignature = tblSignature.AddRow();
                objSignature["DOC_COUNT"] = 1;
                objSignature["DOC_ID"] = string.Empty;
                objSignature["DOC_VER_NO"] = 1;
                objSignature["DOC_VAR_ID"] = 1;
                objSignature["DOC_VAR_TG"] = "OR";
                objSignature["COMP_COUNT"] = 1;
                // The second property sets the description to the file name without its path.
                objSignature["PROP_NAME"] = "DESCRIPTION";
                objSignature["PROP_VALUE"] = strFileName;

                objSignature = tblSignature.AddRow();
                objSignature["DOC_COUNT"] = 1;
                objSignature["DOC_ID"] = string.Empty;
                objSignature["DOC_VER_NO"] = 1;
                objSignature["DOC_VAR_ID"] = 1;
                objSignature["DOC_VAR_TG"] = "OR";
                objSignature["COMP_COUNT"] = 1;
                // The third property fixes the language as "EN" for every upload.
                objSignature["PROP_NAME"] = "LANGUAGE";
                objSignature["PROP_VALUE"] = "EN";
                
                // Any failure from Execute or from the steps above goes to the catch, which logs
                // the file name and rethrows with the original stack.
                fncEpmDoc.Execute();
                objLog.Debug("Function for uploading document executed successfully");
            }
            catch (Exception ex)
            {
                objLog.Error("Error occurred in uploading document[" + pobjUploadInfo.FileName + "]", ex);
                throw;
            }
        }

        /// <summary>
        /// Check for any download data
        /// </summary>
        /// <param name="objRfcFunction">RFCFunction Object from where result has to be extracted</param>
        private void CheckDownloadData(RFCFunction objRfcFunction)
        {
            // CheckDownloadData copies results from the executed function into each download
            // DataTable whose name matches a TABLES parameter, an import table or structure, or
            // the special name importothers.
            objLog.Debug("CheckDownloadData() method called.");
            string value = string.Empty;
            for (int dtCount = 0; dtCount < Data.DataSetForDownloadTables.Tables.Count; dtCount++)
            {
                // TABLES
                for (int tableCount = 0; tableCount < objRfcFunction.Tables.Count; tableCount++)
                {
                    // TABLES results are matched by name, ignoring case. One DataTable row is
                    // added per SAP row, and the DataTable's own column names pick the SAP fields
                    // to copy.
                    if (objRfcFunction.Tables[tableCount].Name.Equals(Data.DataSetForDownloadTables.Tables[dtCount].TableName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        for (int rowCount = 0; rowCount < objRfcFunction.Tables[tableCount].Rows.Count; rowCount++)
                        {
                            // Rows[rowCount] refers to the row just added only when the DataTable
                            // starts with no rows.
                            Data.DataSetForDownloadTables.Tables[dtCount].Rows.Add();
                            for (int colCount = 0; colCount < Data.DataSetForDownloadTables.Tables[dtCount].Columns.Count; colCount++)
                            {
                                value = objRfcFunction.Tables[tableCount].Rows[rowCount][Data.DataSetForDownloadTables.Tables[dtCount].Columns[colCount].ColumnName].ToString();
                                // Byte-array fields are recognised by their ToString text and
                                // converted with GenerateByteString, because their default text
                                // would not carry the data.
                                if (value.Equals("System.Byte[]", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    value = GenerateByteString((byte[])objRfcFunction.Tables[tableCount].Rows[rowCount][Data.DataSetForDownloadTables.Tables[dtCount].Columns[colCount].ColumnName]);
                                }
                                Data.DataSetForDownloadTables.Tables[dtCount].Rows[rowCount][Data.DataSetForDownloadTables.Tables[dtCount].Columns[colCount].ColumnName] = value;
                            }
                        }
                    }
                }

                // IMPORTS
                // STRUCTURES
                for (int impCount = 0; impCount < objRfcFunction.Imports.Count; impCount++)
                {
                    // Import tables and structures are matched by name, except for the
                    // importothers DataTable, which is handled separately below.
                    if (!Data.DataSetForDownloadTables.Tables[dtCount].TableName.Equals("importothers", StringComparison.InvariantCultureIgnoreCase) && objRfcFunction.Imports[impCount].Name.Equals(Data.DataSetForDownloadTables.Tables[dtCount].TableName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (objRfcFunction.Imports[Data.DataSetForDownloadTables.Tables[dtCount].TableName].IsTable())
                        {
                            // Import tables are copied row by row and column by column, in the
                            // same way as the TABLES branch.
                            RFCTable rfcTable = objRfcFunction.Imports[Data.DataSetForDownloadTables.Tables[dtCount].TableName].ToTable();
                            for (int rowCount = 0; rowCount < rfcTable.Rows.Count; rowCount++)
                            {
                                Data.DataSetForDownloadTables.Tables[dtCount].Rows.Add();
                                for (int colCount = 0; colCount < Data.DataSetForDownloadTables.Tables[dtCount].Columns.Count; colCount++)
                                {
                                    value = rfcTable.Rows[rowCount][Data.DataSetForDownloadTables.Tables[dtCount].Columns[colCount].ColumnName].ToString();
                                    if (value.Equals("System.Byte[]", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        value = GenerateByteString((byte[])rfcTable.Rows[rowCount][Data.DataSetForDownloadTables.Tables[dtCount].Columns[colCount].ColumnName]);
                                    }
                                    Data.DataSetForDownloadTables.Tables[dtCount].Rows[rowCount][Data.DataSetForDownloadTables.Tables[dtCount].Columns[colCount].ColumnName] = value;
                                }
                            }
                        }
                        else
                        {
                            // For an import structure, the DataTable already lists field names in
                            // column 0, and each field's value is written into column 1 of the
                            // same row.
                            for (int rowCount = 0; rowCount < Data.DataSetForDownloadTables.Tables[dtCount].Rows.Count; rowCount++)
                            {
                                string strKey = Data.DataSetForDownloadTables.Tables[dtCount].Rows[rowCount][0].ToString();
                                value = objRfcFunction.Imports[Data.DataSetForDownloadTables.Tables[dtCount].TableName].ToStructure()[strKey].ToString();
                                if (value.Equals("System.Byte[]", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    value = GenerateByteString((byte[])objRfcFunction.Imports[Data.DataSetForDownloadTables.Tables[dtCount].TableName].ToStructure()[strKey]);
                                }
                                Data.DataSetForDownloadTables.Tables[dtCount].Rows[rowCount][1] = value;
                            }
                        }
                    }
                    // ETC Others
                    else if (Data.DataSetForDownloadTables.Tables[dtCount].TableName.Equals("importothers", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // In importothers each row names a scalar import parameter in column 0,
                        // and its ParamValue is written to column 1, converting byte arrays the
                        // same way.
                        for (int rowCount = 0; rowCount < Data.DataSetForDownloadTables.Tables[dtCount].Rows.Count; rowCount++)
                        {
                            string strKey = Data.DataSetForDownloadTables.Tables[dtCount].Rows[rowCount][0].ToString();
                            value = objRfcFunction.Imports[strKey].ParamValue.ToString();
                            if (value.Equals("System.Byte[]", StringComparison.InvariantCultureIgnoreCase))
                            {
                                value = GenerateByteString((byte[])objRfcFunction.Imports[strKey].ParamValue);
                            }
                            Data.DataSetForDownloadTables.Tables[dtCount].Rows[rowCount][1] = value;
                        }
                    }
                }
            }
            objLog.Debug("CheckDownloadData() method processes : Success");
        }

        /// <summary>
        /// Generates a string of the byte values from a byte array
        /// </summary>
        /// <param name="bytes">Byte array</param>
        /// <returns></returns>
        private string GenerateByteString(byte[] bytes)
        {
            // GenerateByteString joins the decimal values of the bytes with no separator. Example:
            // {1, 23, 255} gives "123255", and an empty array gives "".
            string strBytes = string.Empty;
            foreach (byte x in bytes)
            {
                strBytes = strBytes + x.ToString();
            }
            return strBytes;
        }

        /// <summary>
        /// Lock or Unlock the transaction during BAPI record
        /// </summary>
        /// <returns>True if executed successfully</returns>
        private bool LockUnlockTransaction(bool lockFlag, string employeeNumber)
        {
            // LockUnlockTransaction sends the enqueue or dequeue function for one employee number
            // and returns whether it executed without an exception.
            bool flag = false;
            RFCFunction objRfcFunctionENQUEUE = null;
            string strFunctionName = string.Empty;
            try
            {
                // lockFlag true picks BAPI_EMPLOYEE_ENQUEUE and false picks BAPI_EMPLOYEE_DEQUEUE.
                // Both take the employee number in their NUMBER export.
                strFunctionName = lockFlag ? BapiTransaction.BAPIEmployeeENQUEUE : BapiTransaction.BAPIEmployeeDEQUEUE;
                objRfcFunctionENQUEUE = _connector.SapConnectionObj.CreateFunction(strFunctionName);
                objRfcFunctionENQUEUE.Exports["NUMBER"].ParamValue = employeeNumber;
                objRfcFunctionENQUEUE.Execute();
                flag = true;
                // After a successful call the thread waits 2,000 milliseconds before returning.
                // Run pays this delay once for the lock and once for the unlock.
                System.Threading.Thread.Sleep(2000);
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false. Run then skips the unlock, because
                // locked stays false.
                flag = false;
                objLog.Error("Error while locking unlocking BAPI Transaction", ex);
            }
            finally
            {
                objRfcFunctionENQUEUE = null;
            }
            return flag;
        }

        /// <summary>
        /// Executes BAPI.
        /// </summary>
        /// <param name="pstrBapiFunctionModuleName">Name of the BAPI function Module</param>
        private void ExecuteBapi(string pstrBapiFunctionModuleName)
        {
            // ExecuteBapi runs a function by name with no parameters set. Its results are not
            // read, and any exception is only logged.
            RFCFunction objRfcFunction = null;
            objLog.Debug("Executing Bapi : " + pstrBapiFunctionModuleName);
            try
            {
                objRfcFunction = _connector.SapConnectionObj.CreateFunction(pstrBapiFunctionModuleName);
                objRfcFunction.Execute();
            }
            catch (Exception ex)
            {
                objLog.Error("Error while executing BAPI : " + pstrBapiFunctionModuleName, ex);
            }
            finally
            {
                objRfcFunction = null;
            }
        }

        /// <summary>
        /// Gets the corresponding MIME type from the file extension
        /// </summary>
        /// <param name="pstrFileExt">file extension</param>
        /// <returns>Mime type from file extension</returns>
        private static string GetMimeTypeStringFromExtension(string pstrFileExt)
        {
            // GetMimeTypeStringFromExtension compares the extension in upper case, so "pdf" and
            // "PDF" match. It returns an empty string for an unknown extension, and UploadDocument
            // treats that as invalid.
            switch (pstrFileExt.ToUpperInvariant())
            {
                // The two-letter and four-letter spellings of the same format share a result, as
                // XLS and XLSX, DOC and DOCX, TIF and TIFF, and JPG and JPEG do.
                case "XLS":
                case "XLSX":
                    return "application/vnd.ms-excel";
                case "TXT":
                    return "text/plain";
                case "DOC":
                case "DOCX":
                    return "application/msword";
                case "PDF":
                    return "application/pdf";
                case "TIFF":
                case "TIF":
                    return "image/tiff";
                case "JPEG":
                case "JPG":
                case "PNG":
                    return "image/jpeg";
                case "BMP":
                    return "image/bmp";
                case "GIF":
                    return "image/gif";
                // Any extension not listed, including an empty one, ends up here.
                default:
                    return string.Empty;
            }
        }
    }
}
