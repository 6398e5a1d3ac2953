/*
 * Handles the SAP side of a TxScript: logging on and off, recording a transaction, looking up the
 * SAP data types of recorded fields, reading the user's date and decimal formats, checking WFM and
 * patch availability, and working out the next free datasource column for mapping. These methods
 * share the SAP connection held in mobjSapSystem, the command list (_commandList, also reached as
 * CommandList) and the log in objLog. RecordingLogon builds mobjRecorder, and RecordingStart calls
 * StartRecord on that recorder, so logon has to run before a recording starts. After recording,
 * GetFieldsDataType still needs the open connection, and RecordingStart closes it only after the
 * types have been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.Resource;
using ShuttleEngine.UtilityFiles;
using static ShuttleEngine.UtilityFiles.RalnedorEvents;

using DalbeTia;
using DalbeTia.Common;
using DalbeTia.SapTransaction;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Class represents TxR file which will contain ShuttleCmdSet
    /// </summary>
    /// <remarks>
    /// This class manages the entire TX Script process involving the XML commands.
    /// </remarks>
    public sealed partial class TxScript : Talberen.GuiScriptingInterface.IGuiScriptingRunstatusCallback
    {
        #region Private/Protected Methods

        /// <summary>
        /// Checks WFM Execution Authorization
        /// </summary>
        /// <remarks>
        /// Throws exception when WFM execution is not authorized by SAP
        /// </remarks>
        private void CheckWFMauthorization()
        {
            // IndexOf compares each entry with a new RunMode through Equals, so it finds the first
            // command that counts as equal to a RunMode; with no such command the WFM check is
            // skipped entirely.
            int runModeIndex = _commandList.IndexOf(new RunMode());
            if (runModeIndex != -1)
            {
                RunMode runModeCommand = (_commandList[runModeIndex] as RunMode);
                // The availability check runs only when the script's run mode is WFM; any other
                // mode returns without contacting SAP.
                if (runModeCommand.Value == (int)RunModeConstants.WFM)
                {
                    // Passing false here makes this the run-time check, whereas RecordWFMavaliable
                    // passes true during recording; a false result stops the run with the resource
                    // message.
                    bool wfmFMFound = SAPUtility.SetAvailableFunctionsWFM(mobjSapSystem.Connector.SapConnectionObj, false);
                    if (!wfmFMFound)
                    {
                        throw new Exception(ShuttleResource.IDM_WFMRunNotAvaliable);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the failure of a scheduled run and sends the notification mail
        /// </summary>
        /// <remarks>
        /// Only applies when the file is run from the command line
        /// </remarks>
        public void WriteLogScheduledRun(string strRunfailReason)
        {

            // Nothing is logged or mailed unless the program was started from the command line
            // with the Run action, so interactive runs that fail are not reported here.
            if (CommandLineParameterHandler.CommandCall_Action == CommandLineParameterHandler.ActionOnFile.Run)
            {
                TimeSpan TotalExecTime = new TimeSpan(0, 0, 0);
                DateTime StartExecTime = DateTime.Now;
                // Starting time and total time are both set to 'now' and zero, and the record and
                // error counts passed are zero, so the logged entry carries only the failure
                // reason.
                CalcTime(ref StartExecTime, 0, 0, 0, ref TotalExecTime, strRunfailReason);
                // A mail goes out only when at least one address is configured; the two counts
                // sent are zero, matching the log entry above.
                if (runOptions.EmailAddresses.Length > 0)
                {
                    objLog.Debug("Notification mail is sent for scheduled run");
                    SendNotificationMail(0, 0, runOptions.EmailAddresses, strRunfailReason);
                }
            }
        }

        #endregion       

        #region Public Methods

        /// <summary>
        /// Creation of read from SAP Header
        /// </summary>
        /// <returns>void</returns>
        /// <remarks>
        /// Headers are added for the fields with mapping type as 'READ FROM SAP'
        /// </remarks>
        /// 
        public void CreateReadFromSapHeader(ArrayList pobjTempRunCmdset)
        {
            objLog.Debug("Creating headers for 'read from SAP' fields in datasource file");
            // Items in the set are either commands or nested ArrayLists; the nested lists hold the
            // fields of table commands and are handled by recursion.
            foreach (object objCmd in pobjTempRunCmdset)
            {
                if (objCmd is FieldCmd)
                {
                    FieldCmd _cmdTempField;
                    _cmdTempField = (FieldCmd)objCmd;
                    // Only fields whose mapping type is READFROMSAP get a header; their
                    // MappedToValue gives the column, and the field name and description label it.
                    if (_cmdTempField.MappingType == EnuMappingType.READFROMSAP)
                    {
                        _datasource.WriteReadFromSAPHeader(_cmdTempField.MappedToValue,
                                                           _cmdTempField.FieldName, _cmdTempField.Description);
                    }
                }
                else if (objCmd is ArrayList)
                {
                    //Adding Read from sap headers for fields in tables in AT commands
                    pobjTempRunCmdset = (ArrayList)objCmd;
                    // The recursive call walks the nested list with the same rules, so fields at
                    // any depth of nesting get headers, and each level writes its own completion
                    // log line.
                    CreateReadFromSapHeader(pobjTempRunCmdset);
                }
            }
            objLog.Debug("'Read from SAP' headers are created");
        }

        /// <summary>
        /// Logoff from SAP session and close connection
        /// </summary>
        /// <returns>void</returns>
        /// <remarks>
        /// SAP logoff, with option of changing the logon status icon (camouflage mode)
        /// </remarks>
        ///
        public void Sap_Logoff(bool pblnChangeStatusIcon)
        {
            objLog.Debug("Log off from SAP session and connection is closed");
            // Closing is attempted only when a connector exists and the connection is still open,
            // so calling this twice or before logon does nothing beyond logging.
            if (mobjSapSystem.Connector != null && IsSAPConnectionOpen)
            {
                mobjSapSystem.CloseConnection(pblnChangeStatusIcon);
            }
            // This line is written even when no connection was open and nothing was closed.
            objLog.Debug("Connection is closed successfully and Status Icon changed(" + pblnChangeStatusIcon + ")");
        }

        public void Sap_Logoff()
        {
            objLog.Debug("Log off from SAP session and connection is closed");
            if (mobjSapSystem.Connector != null && IsSAPConnectionOpen)
            {
                // The parameterless overload always asks CloseConnection to change the status
                // icon, the same as calling Sap_Logoff(true).
                mobjSapSystem.CloseConnection(true);
            }
            objLog.Debug("Connection is closed successfully and Status Icon changed");
        }
        /// <summary>
        /// Changes the connection status icon, by calling the connection object's method
        /// </summary>
        /// <returns>void</returns>
        /// 
        public void ChangeStatusIcon()
        {
            objLog.Debug("Changing the logon status icon in mainform");
            // With no connector yet, such as before the first logon, the icon is left unchanged.
            if (mobjSapSystem.Connector != null)
            {
                mobjSapSystem.Connector.ChangeStatusIcon();
            }
        }

        /// <summary>
        /// Clears the logoninformation, so that next time logon window is shown to user
        /// </summary>
        /// <returns>void</returns>
        /// <remarks>
        /// </remarks>
        /// 
        public void ResetLogon()
        {
            objLog.Debug("Reset logon information, so that next time logon window is shown to user");
            // Unlike the logoff methods, this does not check the connector; it only clears the
            // stored logon data inside mobjSapSystem.
            mobjSapSystem.ResetLogon();
        }

        /// <summary>
        /// Shows the SAP logon dialog and obtain connection object
        /// </summary>
        /// <returns>boolean</returns>
        /// <remarks>
        /// </remarks>
        /// 
        public bool RecordingLogon(bool pblnLicSecure, Form pobjParentForm, string pstrTransactionCode)
        {
            objLog.Debug("SAP logon for recording");
            bool blnConnOpen = false;
            // A new Recorder is built on every logon; it gets the command set and the SAP system
            // by reference, so the connection it opens becomes visible through mobjSapSystem.
            mobjRecorder = new Recorder(ref mobjCmdSet, ApplicationOptions.Instance.ShuttleRule, ref mobjSapSystem, pblnLicSecure);
            try
            {
                mobjRecorder.SapLogon(pobjParentForm, pstrTransactionCode);
                if (mobjSapSystem.Connector != null)
                {
                    // User, system and release are copied only when the logon produced a
                    // connector; otherwise the earlier values are kept.
                    _sapUserName = mobjSapSystem.Connector.UserName;
                    _sapSystemName = mobjSapSystem.Connector.SystemName;
                    _sapRelease = mobjSapSystem.Connector.SapRelease;
                }

                // The logon result is the state of the connection; the handler step below can
                // still turn a true value into false.
                blnConnOpen = IsSAPConnectionOpen;
                //Code to notify Ralnedor to save to Ralnedor only
                if (dl != null)
                {
                    if (blnConnOpen)
                    {
                        // The handler receives a one-row input table with three columns: the
                        // action code, the SAP system name and the client of the new connection.
                        DataTable _seInputTable = new DataTable();
                        DataColumn _cExcAct = new DataColumn("ExecuteAction", Type.GetType("System.Int32"));
                        DataColumn _cSapsystem = new DataColumn("SapSystemName", Type.GetType("System.String"));
                        DataColumn _cClient = new DataColumn("SapClient", Type.GetType("System.String"));
                        _seInputTable.Columns.Add(_cExcAct);
                        _seInputTable.Columns.Add(_cSapsystem);
                        _seInputTable.Columns.Add(_cClient);
                        DataRow _drow = _seInputTable.NewRow();
                        _drow["ExecuteAction"] = (int)RalnedorEventType.SavetoRalnedor;
                        _drow["SapSystemName"] = mobjSapSystem.Connector.SystemName;
                        _drow["SapClient"] = mobjSapSystem.Connector.Client;
                        _seInputTable.Rows.Add(_drow);
                        // The output table is filled with ReturnValue false and an empty Error
                        // before the handler runs, so a handler that does not write a value
                        // refuses the logon.
                        DataTable _seOutputTable = new DataTable();
                        DataColumn _cReturnVal = new DataColumn("ReturnValue", Type.GetType("System.Boolean"));
                        DataColumn _cError = new DataColumn("Error", Type.GetType("System.String"));
                        _seOutputTable.Columns.Add(_cReturnVal);
                        _seOutputTable.Columns.Add(_cError);
                        DataRow _drowOut = _seOutputTable.NewRow();
                        _drowOut["ReturnValue"] = false;
                        _drowOut["Error"] = string.Empty;
                        _seOutputTable.Rows.Add(_drowOut);
                        RalneDorEventArgs seargs = new RalneDorEventArgs(_seInputTable, _seOutputTable);
                        // The event goes out only when a handler is attached and the connection is
                        // open; the handler's reply in the output table replaces the connection
                        // state.
                        dl(RalnedorEventType.Record, seargs);
                        // Example: if the connection is open but the handler leaves ReturnValue
                        // false, blnConnOpen becomes false and the finally block logs off.
                        blnConnOpen = Convert.ToBoolean(seargs.OutTable.Rows[0]["ReturnValue"].ToString());
                    }
                }

                objLog.Debug("SAP logon successful: " + blnConnOpen);
            }
            finally
            {
                // The finally block also runs when SapLogon throws; blnConnOpen is still false
                // then, so any half-open connection is closed before the exception propagates.
                if (!blnConnOpen)
                {
                    objLog.Error("SAP logon is failed while recording");
                    this.Sap_Logoff();
                }
            }
            return blnConnOpen;
        }

        /// <summary>
        /// Starts recording of the transaction, initializes the datasource
        /// and, when configured, extracts the data types of the recorded fields from SAP.
        /// </summary>
        /// <returns>void</returns>
        /// <remarks></remarks>
        /// 
        public void RecordingStart(string pstrTranasactionCode, short pshtRecordingMode, Form pobjParentForm)
        {
            objLog.Debug("Initializing recording");
            try
            {
                // The command list is cleared before recording so that recorded commands are not
                // added to those of an earlier script, and it is cleared again if recording fails.
                CommandList.Clear();
                //recording
                mobjRecorder.StartRecord(pstrTranasactionCode, pshtRecordingMode, pobjParentForm);
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while recording", ex);
                CommandList.Clear();
                throw ex;
            }
            // A fresh recording always starts as a native sheet type with the name Untitled.TxR in
            // the configured TxR folder, and gets a new datasource.
            _mapperSheetType = MapperSheetType.Native;
            _txRfilename = ApplicationOptions.Instance.PathDefaults.Folder_TxR +
                           "Untitled.TxR";
            InitDataSource(false);

            // Field types are read only when the option is set, and only in that case does this
            // method close the SAP connection and log completion.
            if (ApplicationOptions.Instance.SapDefaults.Extract_FieldType == true)
            {

                // Only enabled FieldCmd entries are passed on, so disabled fields keep whatever
                // DataType they had.
                var cmdFields = from cmd in CommandList.Cast<ShuttleCommand>() where cmd is FieldCmd && cmd.Enable == true select cmd;
                GetFieldsDataType(cmdFields);
                mobjSapSystem.CloseConnection(true);
                objLog.Debug("Recording completed successfully");
            }

        }

        public void GetFieldsDataType(IEnumerable<ShuttleCommand> objcommand)
        {
            string[] arrDataType;

            int index = 0;
            // objcommand may hold other command kinds; only FieldCmd entries are processed, and
            // the next loop casts each one to FieldCmd.
            var FieldsCommand = from cmd in objcommand.Cast<ShuttleCommand>() where cmd is FieldCmd select cmd;

            List<FieldCmd> objlist = new List<FieldCmd>();
            List<string> lstTablename = new List<string>();
            List<string> lstFieldname = new List<string>();
            int totalNumberofRecords = objcommand.Count();
            int totalNumberofFields = objcommand.Count();
            int nameSeperator;
            foreach (FieldCmd fcommand in FieldsCommand)
            {
                // A table and field can be read only from names of the form TABLE-FIELD; a name
                // without '-' gets a null DataType and is not sent to SAP.
                nameSeperator = fcommand.FieldName.IndexOf('-');

                if (nameSeperator != -1)
                {

                    string strFieldnames = fcommand.FieldName;

                    // In GUI scripting mode the recorded name is first reformatted, and the '-'
                    // test is repeated on the result because the new form may not contain it.
                    if (GetScriptRecordingMode() == RecordingMode.Gui)
                    {
                        strFieldnames = FormatGuiScriptingFieldName(strFieldnames);
                    }

                    nameSeperator = strFieldnames.IndexOf('-');
                    if (nameSeperator != -1)
                    {
                        // Anything from the first '(' onward is cut off. Example: 'TAB-FLD(2)'
                        // becomes 'TAB-FLD', which gives table 'TAB' and field 'FLD'.
                        int openFlower = strFieldnames.IndexOf('(');
                        if (openFlower > -1)
                        { strFieldnames = strFieldnames.Substring(0, openFlower); }

                        // objlist, lstTablename and lstFieldname always grow together, so position
                        // i in each list refers to the same field; the assignment loop below
                        // depends on this.
                        objlist.Add(fcommand);
                        lstTablename.Add((strFieldnames).Substring(0, nameSeperator));
                        lstFieldname.Add((strFieldnames).Substring(nameSeperator + 1));
                        index++;
                    }
                    else
                    { fcommand.DataType = null; }
                }
                else
                { fcommand.DataType = null; }

            }

            // When no field had a usable name, SAP is not called and the method returns without
            // changing any more commands.
            if (lstFieldname.Count == 0 || lstTablename.Count == 0)
            {
                return;
            }

            // One call fetches all types; the returned array is read by position, so its entries
            // must line up with the order of the lists passed in.
            arrDataType = TransactionData.RetriveDatTypes(mobjSapSystem.Connector, lstFieldname, lstTablename);
            index = 0;
            foreach (FieldCmd dtobject in objlist)
            {
                // The counter is reset so that the array and objlist are read in step. A null type
                // leaves UserDefinedFieldType empty, and any other type is mapped to a
                // user-defined type name.
                dtobject.DataType = arrDataType[index];
                if (arrDataType[index] != null)
                {
                    dtobject.UserDefinedFieldType = FindUserDefinedDataTypeforSapFieldType(dtobject.DataType);
                }
                else
                {
                    dtobject.UserDefinedFieldType = string.Empty;
                }
                index++;

            }
        }

        /// <summary>
        /// Find related user defined datatype for the field datatype recieved from sap 
        /// </summary>
        /// <returns>Related datatype based on the sap field data type</returns>
        public string FindUserDefinedDataTypeforSapFieldType(string strVal)
        {
            string checkString = string.Empty;
            // Each known SAP type code maps to a type name, for example DATS to Date, CURR to
            // Decimal and INT1 to Byte.
            switch (strVal)
            {
                case "INT2":
                case "PREC":
                    checkString = "Int16";
                    break;
                case "ACCP":
                case "INT4":
                    checkString = "Int32";
                    break;
                case "INT1":
                    checkString = "Byte";
                    break;
                case "CHAR":
                case "CLNT":
                case "CUKY":
                case "LANG":
                case "LCHR":
                case "RAW":
                case "RAWSTRING":
                case "SSTRING":
                case "STRING":
                case "VARC":
                case "UNIT":
                case "LRAW":
                    checkString = "String";
                    break;
                case "CURR":
                case "DEC":
                case "QUAN":
                    checkString = "Decimal";
                    break;
                case "FLTP":
                    checkString = "Double";
                    break;
                case "DATS":
                    checkString = "Date";
                    break;
                case "TIMS":
                    checkString = "Time";
                    break;
                // NUMC is listed separately but gets the same String result as the default.
                case "NUMC":
                    checkString = "String";
                    break;
                // Unknown codes fall here, and so does a null argument, because a switch on a null
                // string goes to default; the method therefore never returns null or an empty
                // name.
                default:
                    checkString = "String";
                    break;
            }

            return checkString;
        }

        /// <summary>
        /// Get the SAP date and decimal format
        /// </summary>
        public SapSourcedestDateDecformats GetSapDestDecimalDateformats()
        {
            objLog.Debug("Get user specific SAP date and decimal format: Start");
            SapSourcedestDateDecformats sourceDestFormats = null;
            try
            {
                // All the work is limited to web-service calls that use an XmlForms datasource; in
                // every other case the method returns null.
                if(ApplicationOptions.Instance.IsWebServiceCall && Datasource is XmlForms)
                {
                    objLog.Debug("It is a webservice call from xml data dource.");
                    TransactionFactory objTransFactory = new TransactionFactory();
                    // A BAPI-mode transaction object is created on every call, before the cache
                    // lookup, and replaces any transaction already held by mobjSapSystem.
                    mobjSapSystem.Transaction = objTransFactory.InitTransactionObject(mobjSapSystem.Connector, TransactionModes.BapiMode, string.Empty, false, null, false);
                    SystemUserDetails systemUserObject;
                    systemUserObject = new SystemUserDetails();
                    // The cache key is built from the client, system name and user name, so each
                    // user on each system and client has one cached format entry.
                    systemUserObject.ClientNo = mobjSapSystem.Connector.Client;
                    systemUserObject.SapSystemName = mobjSapSystem.Connector.SystemName;
                    systemUserObject.UserName = mobjSapSystem.Connector.UserName;
                    // A cache hit skips every SAP call and only builds a new result around the
                    // stored destination formats.
                    if (!UserSpecificDateDecimalFormats.ContainsKey(systemUserObject))
                    {
                        int sapSysKernelRelease;
                        int sapSysPartnerRelease;
                        // TryParse leaves the value at 0 when the release text cannot be parsed,
                        // and a 0 sends the call down the older path below.
                        int.TryParse(SAPUtility.GetKernelReleaseNumber(mobjSapSystem.Connector.SapConnectionObj.KernelRelease), out sapSysKernelRelease);
                        int.TryParse(SAPUtility.GetKernelReleaseNumber(mobjSapSystem.Connector.SapConnectionObj.PartnerRelease), out sapSysPartnerRelease);
                        objLog.Debug("Kernel Release: " + sapSysKernelRelease);
                        objLog.Debug("Partner/Basis Release: " + sapSysPartnerRelease);
                        string strDateFormat = string.Empty;
                        string[] strDecimalFormat = null;

                        // Both limits must be met. Example: kernel 720 with basis 731 takes this
                        // path, while kernel 720 with basis 730 takes the else path.
                        if (sapSysKernelRelease >= 720 && sapSysPartnerRelease >= 731)
                        {
                            objLog.Debug("Kernel version is 720 and Basis version is greater than 731");
                            InitWFMDateDecimalHashTables();
                            // On this path the date-format function module is required; without it
                            // a ShuttleFileException is thrown, which the first catch logs and
                            // rethrows.
                            if (SAPUtility.SetAvailableDateFM(mobjSapSystem.Connector.SapConnectionObj))
                            {
                                DataTable objDT= mobjSapSystem.Transaction.GetSAPUserSetting();
                                // The date is read only when at least one row comes back; with
                                // no rows strDateFormat stays empty, and the result is then
                                // neither cached nor returned.
                                if (objDT.Rows.Count > 0)
                                {
                                    objLog.Debug("Row 0" + objDT.Rows[0].ItemArray[0]);
                                    // The part of the first column of the first row from index 7
                                    // onward is the lookup key in the date table.
                                    strDateFormat = DateSAPHashValues[objDT.Rows[0].ItemArray[0].ToString().Substring(7)];
                                    objLog.Debug("strDateFormat =" + strDateFormat);
                                }
                                // On this path the decimal format is never read from SAP; it is
                                // always this fixed pair.
                                strDecimalFormat = new string[] { ",", "." };
                            }
                            else
                            {
                                objLog.Debug("Custom Date FM not installed on SAP system.");
                                throw new ShuttleFileException(ShuttleResource.IDM_DateFMRequired);
                            }
                        }
                        else
                        {
                            // The older path loads its own lookup tables and prepares the command
                            // set tables and the function list before running the user-settings
                            // query.
                            InitSapDateDecimalHashTables();
                            mobjCmdSet.InitializeTables(false, mobjSapSystem.Connector.SapConnectionObj.IsUnicode);
                            SAPUtility.SetAvailableFunctions(mobjSapSystem.Connector.SapConnectionObj);
                            mobjSapSystem.Transaction.Options.UseNonBatchInputCustomRFM = ApplicationOptions.Instance.SapDefaults.UseNonBatchInputCustomRFM;

                            objLog.Debug("getting user settings from SAP : Start");
                            // The query fills the transaction's download table, and its rows are
                            // then read by position: row 3 gives the date setting and row 2 the
                            // decimal setting.
                            mobjSapSystem.Transaction.RunforGetSAPUserSetting();
                            objLog.Debug("getting user settings from SAP : Finish");
                            if (mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows.Count > 0)
                            {
                                // A date format is taken only when the value in row 3 is not empty
                                // and is a key in the date table; otherwise strDateFormat stays
                                // empty.
                                if (!string.IsNullOrEmpty((mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows[3]["FVAL"]).ToString()) &&
                                    DateSAPHashValues.ContainsKey((mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows[3]["FVAL"]).ToString()))
                                {
                                    strDateFormat = DateSAPHashValues[(mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows[3]["FVAL"]).ToString()];
                                    objLog.Debug("SAP setting Date format is :" + strDateFormat);
                                }
                                // The decimal value is used only when it is a key in the decimal
                                // table; otherwise strDecimalFormat stays null.
                                if ((mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows[2]["FVAL"]) != null && DecimalSAPHashValues.ContainsKey((mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows[2]["FVAL"]).ToString()))
                                {
                                    strDecimalFormat = DecimalSAPHashValues[(mobjSapSystem.Transaction.Data.DownloadTable.Table.Rows[2]["FVAL"]).ToString()];
                                }
                            }
                        }
                        // A result is built and cached only when both formats were found; if
                        // either is missing the method returns null, and the next call asks SAP
                        // again.
                        if (strDecimalFormat != null && !string.IsNullOrEmpty(strDateFormat))
                        {
                            objLog.Debug("Add the Destination formats in HashTable for SAP formats");
                            sourceDestFormats = new SapSourcedestDateDecformats();
                            sourceDestFormats.DestDatedecimalformats = new SapDateDecimalFormats();
                            sourceDestFormats.DestDatedecimalformats.StrdateFormat = strDateFormat;
                            sourceDestFormats.DestDatedecimalformats.StrdecimalFormat = strDecimalFormat;
                            sourceDestFormats.SourceDatedecformats = new SapDateDecimalFormats();
                            // The source date format is fixed to yyyy-MM-dd, while the destination
                            // formats come from the user's SAP settings.
                            sourceDestFormats.SourceDatedecformats.StrdateFormat = "yyyy-MM-dd";
                            // Add is reached only when ContainsKey returned false above, so the
                            // same key is not added twice in one call.
                            UserSpecificDateDecimalFormats.Add(systemUserObject, sourceDestFormats.DestDatedecimalformats);
                        }
                    }
                    else
                    {
                        sourceDestFormats = new SapSourcedestDateDecformats();
                        sourceDestFormats.DestDatedecimalformats = UserSpecificDateDecimalFormats[systemUserObject];
                        sourceDestFormats.SourceDatedecformats = new SapDateDecimalFormats();
                        sourceDestFormats.SourceDatedecformats.StrdateFormat = "yyyy-MM-dd";
                    }
                }
            }
            catch (ShuttleFileException ex)
            {
                // Only the ShuttleFileException for a missing date function module reaches the
                // caller; it is logged as an error and rethrown.
                objLog.Error("Custom Date FM not installed on SAP system.", ex);
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure is logged at debug level and swallowed, so the caller gets
                // whatever result was built before the failure, usually null.
                objLog.Debug("Error occured while getting Sap datatype", ex);
            }
            objLog.Debug("Get user specific SAP date and decimal format: finish");

            // Callers must handle null: it comes back for calls that are not web-service calls,
            // when a format is missing, and after a swallowed error.
            return sourceDestFormats;
        }


        /// <summary>
        /// This function will used to check for WFM availablity in SAP system in Recording stage.
        /// </summary>
        /// <returns>boolean</returns>
        /// <remarks>
        /// </remarks>
        public bool RecordWFMavaliable()
        {
            bool blnWFMExists = false;
            //In Recording proceed even if WFM is not enabled. We can record BDC.
            blnWFMExists = SAPUtility.SetAvailableFunctionsWFM(mobjSapSystem.Connector.SapConnectionObj, true);
            // Returns the result of the WFM lookup run with its second argument set to true.
            return blnWFMExists;
        }
        /// <summary>
        /// This function will used to check for patch24 availablity in SAP system in Recording stage.
        /// </summary>
        /// <returns>boolean</returns>
        /// <remarks>
        /// </remarks>
        public bool Patch24Avaliable()
        {
            bool blnpatch24Exists =false;
            // Only reports whether CheckPatch24 succeeds on the current connection; nothing is
            // stored.
            blnpatch24Exists = SAPUtility.CheckPatch24(mobjSapSystem.Connector.SapConnectionObj);
            return blnpatch24Exists;
        }

        public string GetNextMapableColumn()
        {
            objLog.Debug("Getting next mapable column (i.e column that is not mapped with any field) for excel datasource");
            // Returns a column name one past the highest column used by any enabled command, with
            // '1' added for cell-based mapping and 'sheet:' added in front for multiple-sheet
            // mapping.
            string nextMappableCol = string.Empty;
            int nIndex = -1;
            short maxColumnNumber = 0;
            short columnNumber = 0;
            string sheetname = string.Empty;

            // In multiple-sheet mode only mappings on the header sheet are counted; if no
            // MultipleSheetMapping command exists, sheetname stays empty and every mapping is
            // counted.
            if (_mapperSheetType == MapperSheetType.Multiple)
            {
                nIndex = _commandList.IndexOf(new MultipleSheetMapping());
                if (nIndex > -1)
                {
                    sheetname = ((MultipleSheetMapping)_commandList[nIndex]).HeaderSheet;
                }
            }

            // Non-BAPI files scan the command list here; BAPI files use their own routine but get
            // the same suffix and prefix at the end.
            if (_isBapiShuttleFile == false)
            {
                // With an empty list nextMappableCol stays empty, so the result is just the
                // cell-based '1' and the sheet prefix, if they apply.
                if (_commandList.Count > 0)
                {
                    /* going through each command */
                    FieldCmd fieldCmd = null;
                    CatVarsTableCmd CatVarsTableCmd = null;
                    CatDpTabTableCmd CatDpTabTableCmd = null;
                    DoWhileCmd dowhileCmd = null;
                    LogCol logCmd = null;
                    DocumentUploadCmd DocumentUpload = null;
                    ValidateLogCol ValidateLogCol = null;
                    WarningLogCol WarningLogCol = null;
                    string columnName = string.Empty;
                    string[] columns = null;
                    string[] columnRefs = null;
                    string mappedToValue;
                    string[] newArray2 = null;
                    foreach (ShuttleCommand cmd in _commandList)
                    {
                        // Disabled commands are skipped, so a column used only by a disabled
                        // command counts as free.
                        if (cmd.Enable == false)
                        {
                            continue;
                        }
                        if (cmd is FieldCmd)
                        {
                            fieldCmd = cmd as FieldCmd;
                            // This relies on the enum order: values from UPLOADFROMDS upward are
                            // the mapping types that occupy a datasource column.
                            if (fieldCmd.MappingType >= EnuMappingType.UPLOADFROMDS)
                            {
                                columnName = fieldCmd.MappedToValue;
                                // With a sheet in use, a mapping looks like 'Sheet:Cell'. A
                                // mapping that does not split into exactly two parts keeps its
                                // full text as the column name.
                                if (!String.IsNullOrEmpty(sheetname))
                                {
                                    columns = columnName.Split(":".ToCharArray());
                                    if (columns != null && columns.Length == 2)
                                    {
                                        // The sheet names are compared without regard to case;
                                        // mappings on other sheets are skipped so they do not
                                        // raise the maximum.
                                        if (!sheetname.Equals(columns[0], StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            continue;
                                        }
                                        columnName = ExcelUtils.GetColumnNameFromCell(columns[1]);
                                    }
                                }
                                else
                                {
                                    columnName = ExcelUtils.GetColumnNameFromCell(fieldCmd.MappedToValue);
                                }

                                // The .xlsx files read through the spreadsheet component use their
                                // own column-number conversion; the end of the method uses the
                                // matching reverse conversion.
                                if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(columnName));
                                }
                                else
                                {
                                    columnNumber = ExcelUtils.GetColumnNumber(columnName);
                                }

                                // Only the highest number is kept, so the order of the commands
                                // does not change the result.
                                if (columnNumber > maxColumnNumber)
                                {
                                    maxColumnNumber = columnNumber;
                                }
                            }
                        }
                        else if (cmd is CatVarsTableCmd)
                        {
                            CatVarsTableCmd = cmd as CatVarsTableCmd;
                            // Only texts containing the ';+CVM,' marker hold column references;
                            // each comma-separated item in the last ';' segment after its first
                            // five characters is examined.
                            if (CatVarsTableCmd.Text.Contains(";+CVM,"))
                            {
                                columns = new string[CatVarsTableCmd.Text.Split(';').Length];
                                columns = CatVarsTableCmd.Text.Split(';');
                                columnRefs = columns[columns.Length - 1].Substring(5).Split(',');
                                foreach (string column in columnRefs)
                                {
                                    // An item counts only when its only '!' is its first
                                    // character; the '!' is removed and the rest is read as a cell
                                    // reference.
                                    if (column.LastIndexOf("!") == 0)
                                    {
                                        mappedToValue = column.Substring(1);
                                        mappedToValue = ExcelUtils.GetColumnNameFromCell(column.Substring(1));

                                        if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(mappedToValue));
                                        }
                                        else
                                        {
                                            columnNumber = ExcelUtils.GetColumnNumber(mappedToValue);
                                        }
                                        if (columnNumber > maxColumnNumber)
                                        {
                                            maxColumnNumber = columnNumber;
                                        }
                                    }
                                }
                            }
                        }
                        else if (cmd is CatDpTabTableCmd)
                        {
                            CatDpTabTableCmd = cmd as CatDpTabTableCmd;
                            if (CatDpTabTableCmd.Text.Contains(";+DTM,"))
                            {
                                columns = new string[CatDpTabTableCmd.Text.Split(';').Length];
                                columns = CatDpTabTableCmd.Text.Split(';');
                                // This is the same parsing as for CatVarsTableCmd, but with the
                                // ';+DTM,' marker: the last segment after five characters, split
                                // on commas.
                                columnRefs = columns[columns.Length - 1].Substring(5).Split(',');
                                foreach (string column in columnRefs)
                                {
                                    if (column.LastIndexOf("!") == 0)
                                    {
                                        mappedToValue = column.Substring(1);
                                        mappedToValue = ExcelUtils.GetColumnNameFromCell(column.Substring(1));

                                        if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(mappedToValue));
                                        }
                                        else
                                        {
                                            columnNumber = ExcelUtils.GetColumnNumber(mappedToValue);
                                        }
                                        if (columnNumber > maxColumnNumber)
                                        {
                                            maxColumnNumber = columnNumber;
                                        }
                                    }
                                }
                            }
                        }
                        else if (cmd is DoWhileCmd)
                        {
                            // A DoWhile command uses its parent column when a header sheet is set,
                            // and its ID column otherwise.
                            dowhileCmd = cmd as DoWhileCmd;

                            if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // When a sheet is set, loops whose parent sheet is a different
                                // sheet are skipped.
                                if (!string.IsNullOrEmpty(sheetname))
                                {
                                    if (!dowhileCmd.ParentSheetName.Equals(sheetname, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        continue;
                                    }
                                    columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(dowhileCmd.ParentColumName));
                                }
                                else
                                {
                                    columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(dowhileCmd.IDCol));
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(sheetname))
                                {
                                    if (!dowhileCmd.ParentSheetName.Equals(sheetname, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        continue;
                                    }
                                    columnNumber = ExcelUtils.GetColumnNumber(dowhileCmd.ParentColumName);
                                }
                                else
                                {
                                    columnNumber = ExcelUtils.GetColumnNumber(dowhileCmd.IDCol);
                                }
                            }


                            if (columnNumber > maxColumnNumber)
                            {
                                maxColumnNumber = columnNumber;
                            }
                        }
                        else if (cmd is LogCol)
                        {
                            // Log columns count no matter what their sheet is; the stored name is
                            // first reduced to a column name.
                            logCmd = cmd as LogCol;
                            columnName = logCmd.ColName;
                            columnName = ExcelUtils.GetColumnNameFromCell(columnName);

                            if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                            {
                                columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(columnName));

                            }
                            else
                            {
                                columnNumber = ExcelUtils.GetColumnNumber(columnName);
                            }


                            if (columnNumber > maxColumnNumber)
                            {
                                maxColumnNumber = columnNumber;
                            }
                        }
                        else if (cmd is DocumentUploadCmd)
                        {
                            DocumentUpload = cmd as DocumentUploadCmd;
                            // Each document field mapped with UPLOADFROMDS and a non-empty column
                            // counts; fields with other mapping types are ignored.
                            foreach (DocField field in DocumentUpload.DocUploadObject.ObjectFields)
                            {
                                if (field.MappingType == EnuMappingType.UPLOADFROMDS && !string.IsNullOrEmpty(field.MappedColName))
                                {
                                    mappedToValue = field.MappedColName;
                                    if (!String.IsNullOrEmpty(sheetname))
                                    {
                                        newArray2 = mappedToValue.Split(":".ToCharArray());
                                        if (newArray2 != null && newArray2.Length == 2)
                                        {
                                            if (!sheetname.Equals(newArray2[0], System.StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // This continue skips only the current document
                                                // field and moves on to the next field of the same
                                                // command.
                                                continue;
                                            }
                                            mappedToValue = ExcelUtils.GetColumnNameFromCell(newArray2[1]);
                                        }
                                    }
                                    else
                                    {
                                        mappedToValue = ExcelUtils.GetColumnNameFromCell(mappedToValue);
                                    }

                                    if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(mappedToValue));
                                    }
                                    else
                                    {
                                        columnNumber = ExcelUtils.GetColumnNumber(mappedToValue);
                                    }
                                    if (columnNumber > maxColumnNumber)
                                    {
                                        maxColumnNumber = columnNumber;
                                    }
                                }
                            }
                        }
                        else if (cmd is WarningLogCol)
                        {
                            WarningLogCol = cmd as WarningLogCol;
                            // A warning-log column counts only when the warning log is active,
                            // while validate-log and log columns count whenever the command is
                            // enabled.
                            if (WarningLogCol.Active)
                            {
                                mappedToValue = WarningLogCol.ColName;
                                mappedToValue = ExcelUtils.GetColumnNameFromCell(mappedToValue);
                                if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(mappedToValue));

                                }
                                else
                                {
                                    columnNumber = ExcelUtils.GetColumnNumber(mappedToValue);
                                }

                                if (columnNumber > maxColumnNumber)
                                {
                                    maxColumnNumber = columnNumber;
                                }
                            }
                        }
                        else if (cmd is ValidateLogCol)
                        {
                            ValidateLogCol = cmd as ValidateLogCol;
                            mappedToValue = ValidateLogCol.ColName;
                            mappedToValue = ExcelUtils.GetColumnNameFromCell(mappedToValue);
                            if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                            {
                                columnNumber = Convert.ToInt16(ExcelUtils.GetColumnNumberForSSG(mappedToValue));

                            }
                            else
                            {
                                columnNumber = ExcelUtils.GetColumnNumber(mappedToValue);
                            }

                            if (columnNumber > maxColumnNumber)
                            {
                                maxColumnNumber = columnNumber;
                            }

                        }
                    }
                    // The result is the first column after the highest one in use. Example: if the
                    // highest column number is 3, the name for 4 is returned; if nothing is
                    // mapped, 0 becomes 1.
                    maxColumnNumber++;
                    if ((ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet) && this.Datasource.strFullFilename.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                    {
                        nextMappableCol = ExcelUtils.GetColumnNameForSSG(maxColumnNumber);

                    }
                    else
                    {
                        // The plain Excel converter takes the number by reference.
                        nextMappableCol = ExcelUtils.GetColumnName(ref maxColumnNumber);
                    }
                }
            }
            else
            {/* bapi file */
              // For BAPI files the sheet name found above is passed on, so the header-sheet filter
              // still applies.
              nextMappableCol= GetNextMappableColumnForBapi(sheetname);
            }

            objLog.Debug("Next mappable column: " + nextMappableCol);
            // Cell-based mapping needs a full cell reference, so row 1 is added to the column
            // name.
            if (mobjMappingPatternType == MappingPatternType.CellBased)
            {
                nextMappableCol += "1";
            }

            // The sheet prefix is added last, so a cell-based result for multiple sheets has the
            // form 'Sheet:Column1', matching the 'Sheet:Cell' form parsed earlier.
            if (_mapperSheetType == MapperSheetType.Multiple)
            {
                nextMappableCol = sheetname + ":" + nextMappableCol;
            }
            return nextMappableCol;
        }

        #endregion
    }
}
