/*
 * Runs SAP transactions over an ERPConnect connection and reads the logged-on user's decimal and
 * date format settings by replaying recorded screen input through a remote test function.
 * Subclasses override Record and Run, and Start calls one of them and turns any exception into a
 * ShuttleConnectorResult code that it also writes into ErrDesc. RunforGetSAPUserSetting fills the
 * screen-input table and the download table in Data, calls the remote function, and leaves the
 * settings in Data.DownloadTable. Older kernels use a different download layout, which is rebuilt
 * into the newer layout after the call. The SAPContext proxy, the connection and TransactionData
 * are shared state, created in the constructor and released by Dispose.
 */
using System;
using System.Data;
using System.Reflection;
using log4net;
using Talberen.Common.SapConnectorApi;
using ERPConnect;
using DalbeTia.Common;
using DalbeTia.Proxies;
namespace DalbeTia.SapTransaction
{
    /// <summary>
    /// Abstract base for a transaction on one SapConnector. It holds the proxy, options, data
    /// tables and error description that every subclass works through.
    /// </summary>
    public abstract class Transaction : IDisposable
    {
        /// <summary>
        /// Property to get the extended log
        /// </summary>
        /// <returns></returns>
        protected string GetExtendedLog()
        {
            // Builds one text block from every row of the BDC message table. Each row goes through
            // Data.FormatMessage and becomes a "- " line, so two messages A and B give "- A",
            // newline, "- B", newline. An empty table gives an empty string.
            objLog.Debug("Creating the extended log");
            string strError = string.Empty;
            // The row count is read once, before the loop starts.
            int intLangu = Data.BdcMsgCollTable.RowCount;
            SAPContext.MESSTABStructure objTemp = SAPContext.GetRfcObject<SAPContext.MESSTABStructure>(_connector.SapConnectionObj.IsUnicode);

            for (int intLang = 0; intLang < intLangu; intLang++)
            {
                objTemp = Data.BdcMsgCollTable.Rows[intLang];
                string message = Data.FormatMessage(this._connector, objTemp.MSGID, objTemp.MSGNR, string.Empty, objTemp.MSGV1, objTemp.MSGV2, objTemp.MSGV3, objTemp.MSGV4, objTemp.MSGTYP);
                // Each line ends with Environment.NewLine, so the result always ends with a line
                // break unless it is empty.
                strError = strError + "- " + message + Environment.NewLine;
            }



            objLog.Debug("Creating the extended log : Success");
            return strError;
        }

        /// <summary>
        /// RunforGetSAPUserSetting Method
        /// </summary>
        public void RunforGetSAPUserSetting()
        {
            // Reads the user's default settings. It clears the message table, fills
            // Data.BdcDataTable with the screen steps, fills Data.DownloadTable with the fields to
            // read back, calls the remote function, and for older kernels reshapes the result.
            objLog.Debug("Initializing Run");

            string strOpenFile = string.Empty;
            string strParamNames = string.Empty;
            string strParamTypes = string.Empty;
            string strParamId = string.Empty;
            string strOpenDataset = string.Empty;
            string strConstantData = string.Empty;
            string strOpenDatasetDlm = string.Empty;
            string strOpenDatasetId = string.Empty;

            int intSubScr = 0;

            // Clearing the message table first keeps messages from an earlier call out of
            // GetExtendedLog and TruncateExtraMessages.
            Data.BdcMsgCollTable.Table.Clear();

            // ProcessingMode must convert to 0 through 3 and UpdateMode to 0 through 2, or these
            // array lookups throw IndexOutOfRangeException before any remote call is made.
            string strMode = StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)];
            string strUpdate = StrTransactionUpdateModes[Convert.ToInt32(Options.UpdateMode)];

            // These empty tables only fill the remote function's table parameters. The user
            // settings come back in Data.DownloadTable, and messages come back in
            // Data.BdcMsgCollTable.
            SAPContext.BDCDATATable objSelections = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(false, this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTDPFLDTable objDynp = SAPContext.GetRfcObject<SAPContext.CNTDPFLDTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTDPFORTable objForm = SAPContext.GetRfcObject<SAPContext.CNTDPFORTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTDPPROTable objProg = SAPContext.GetRfcObject<SAPContext.CNTDPPROTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTDPTABTable objTabl = SAPContext.GetRfcObject<SAPContext.CNTDPTABTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTRLPARTable objParm = SAPContext.GetRfcObject<SAPContext.CNTRLPARTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTRLVARTable objVarb = SAPContext.GetRfcObject<SAPContext.CNTRLVARTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTRLVERTable objVers = SAPContext.GetRfcObject<SAPContext.CNTRLVERTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.CNTSVARSStructureTable objVars = SAPContext.GetRfcObject<SAPContext.CNTSVARSStructureTable>(this._connector.SapConnectionObj.IsUnicode);
            SAPContext.FBPARTable objOpts = SAPContext.GetRfcObject<SAPContext.FBPARTable>(this._connector.SapConnectionObj.IsUnicode);

            // The screen-input table is rebuilt from empty on every call. The four rows below open
            // screen 0100 of SAPLSUU5, send "=DEFA", open the same screen again and send "/EN".
            this.Data.BdcDataTable.Clear();

            //Inserting initial rows in table using BDC_TABLE_ITEMS structure and calling CAT_TCD_CALL RFC with various paramaters values is the 
            //way through which user settings are fetched from SAP.

            SAPContext.BDCDATAStructure objRow = null;
            objRow = Data.BdcDataTable.AddRow();
            objRow.PROGRAM = "SAPLSUU5";
            objRow.DYNPRO = "0100";
            objRow.DYNBEGIN = "X";
            objRow.FNAM = string.Empty;
            objRow.FVAL = string.Empty;

            objRow = Data.BdcDataTable.AddRow();
            objRow.PROGRAM = string.Empty;
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = string.Empty;
            objRow.FNAM = "BDC_OKCODE";
            objRow.FVAL = "=DEFA";

            objRow = Data.BdcDataTable.AddRow();
            objRow.PROGRAM = "SAPLSUU5";
            objRow.DYNPRO = "0100";
            objRow.DYNBEGIN = "X";
            objRow.FNAM = string.Empty;
            objRow.FVAL = string.Empty;

            objRow = Data.BdcDataTable.AddRow();
            objRow.PROGRAM = string.Empty;
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = string.Empty;
            objRow.FNAM = "BDC_OKCODE";
            objRow.FVAL = "/EN";



            //  Get SAP version and subversion and fill table accordingly
            int intKernelRelease;
            // If the release text does not parse, TryParse leaves 0. That value takes the
            // 640-and-below path both here and after the call.
            int.TryParse(SAPUtility.GetKernelReleaseNumber(this._connector.SapConnectionObj.KernelRelease), out intKernelRelease);
            // A release of 700 builds the USDEFAULTS layout, and 640 or lower builds the
            // radio-button layout. Both branches leave the field rows from index 2 onward.
            if (intKernelRelease > 640)
            {
                this.CreateDownloadTable4SapReleaseGreater640();
            }
            else
            {
                this.CreateDownloadTable4SapReleaseless640();
            }

            // The custom function is used only when it is available on the system and the option
            // is also set. Otherwise the standard function is called with the same arguments.
            if (SAPUtility.RfcFunctionsAvailableObject.Z_WS_TX_FM_0001 && Options.UseNonBatchInputCustomRFM)
            {
                objLog.Debug("CAll custom Z fucntion as it is enabled and selected in options.");
                // The custom function returns the subscreen value as its result. The standard call
                // below returns it through an out parameter.
                intSubScr = Proxy.Z_WS_TX_FM_0001(out strOpenFile, out strParamNames, out strParamTypes, out strParamId,
                                                  out strOpenDataset, out strConstantData, out strOpenDatasetDlm,
                                                  out strOpenDatasetId, objVars, " ", " ", " ", " ", "CW ",
                                                  "N", "X", "SU3", "S", "0000", Data.BdcDataTable,
                                                  Data.BdcMsgCollTable, Data.DownloadTable, objDynp,
                                                  objForm, objProg, objTabl, objParm, objVarb, objVers, objOpts, objSelections);
            }
            else
            {
                objLog.Debug("Call RFC CAT_TCD_CAL as either Z fucntion is disabled or not opted.");
                // The literal arguments are the same in both branches. The function fills FVAL of
                // the DownloadTable rows and appends messages to BdcMsgCollTable.
                Proxy.CAT_TCD_CAL(out strOpenFile, out strParamNames, out strParamTypes, out strParamId,
                                  out strOpenDataset, out strConstantData, out strOpenDatasetDlm,
                                  out strOpenDatasetId, out intSubScr, objVars, " ", " ", " ", " ", "CW ",
                                  "N", "X", "SU3", "S", "0000", Data.BdcDataTable,
                                  Data.BdcMsgCollTable, Data.DownloadTable, objDynp,
                                  objForm, objProg, objTabl, objParm, objVarb, objVers, objOpts, objSelections);
            }

            //For kernel release 640 and below, reset the table to the expected layout.
            if (intKernelRelease <= 640)
            {
                // This uses the same release value as the branch above, so only a table built in
                // radio-button layout is converted. Callers get DCPFM at row 2 and DATFM at row 3
                // on every release.
                this.ConvertDownloadTable4Kernalrelease640andBelow();
            }
        }

        /// <summary>
        /// Method to GetSAPUserSetting
        /// </summary>
        public DataTable GetSAPUserSetting()
        {
            // Reads the user's format settings through one proxy call, keyed by the connection's
            // user name, and returns them as an ADO.NET DataTable.
            objLog.Debug("Get user specific date format using SYDERENQ_TRN_USER_FORMAT : Start");

            SAPContext.USER_FORMATTable objFormat = SAPContext.GetRfcObject<SAPContext.USER_FORMATTable>(this._connector.SapConnectionObj.IsUnicode);
            this.Proxy.WINSHTLQ_TRN_USER_FORMAT(this._connector.SapConnectionObj.UserName, objFormat);
            objLog.Debug("Get user specific date format using SYDERENQ_TRN_USER_FORMAT: Finish");
            // ToADOTable turns the filled RFC table into a DataTable that callers can use without
            // the proxy types.
            return objFormat.Table.ToADOTable();
        }

        /// <summary>
        /// Created from the connection in the constructor and set to null by Dispose. Every remote
        /// call in this class goes through it.
        /// </summary>
        public DalbeTia.Proxies.SAPContext Proxy
        {
            get;
            set;
        }
        /// <summary>
        /// StartThread Method
        /// </summary>
        /// <param name="actionRecord">Endable for recording or running</param>
        public DalbeTia.Common.ShuttleConnectorResult Start(bool actionRecord)
        {
            // Runs Record when actionRecord is true, otherwise Run. Any exception becomes a result
            // code, and that code is also written into ErrDesc with a message. Exceptions are
            // never rethrown.
            objLog.Debug("Start or Complete transaction with sap server");
            // Starts as Successful, so a Record or Run that returns normally reports success.
            DalbeTia.Common.ShuttleConnectorResult lngValue = Common.ShuttleConnectorResult.Successful;

            try
            {

                if (actionRecord)
                {
                    Record();
                }
                else
                {
                    Run();
                }
                // Reached only when Record or Run finishes without throwing.
                lngValue = DalbeTia.Common.ShuttleConnectorResult.Successful;
            }
            catch (ERPConnect.ERPException Ex)
            {
                objLog.Error("ERP exception found", Ex);
                // The ABAP exception name is preferred. The general message is used only when no
                // ABAP name is set.
                string strErrorMessage = string.IsNullOrEmpty(Ex.ABAPException) ? Ex.Message : Ex.ABAPException;
                // Exact, case-sensitive match. Any other text, including an empty one, maps to
                // UnknownError.
                switch (strErrorMessage)
                {
                    case "CALL_TRANSACTION_DENIED":
                        lngValue = Common.ShuttleConnectorResult.AbapCallTransaction_CallTransactionDenied;
                        break;
                    case "TCODE_INVALID":
                        lngValue = Common.ShuttleConnectorResult.AbapCallTransaction_TcodeInvalid;
                        break;
                    case "INVALID_MODE":
                        lngValue = Common.ShuttleConnectorResult.Bdc_InvalidMode;
                        break;
                    case "INVALID_UPDATE":
                        lngValue = Common.ShuttleConnectorResult.Bdc_InvalidUpdate;
                        break;
                    case "INVALID_TRANSACTION":
                        lngValue = Common.ShuttleConnectorResult.Bdc_InvalidTransaction;
                        break;
                    case "SYSTEM_FAILURE":
                        lngValue = Common.ShuttleConnectorResult.Bdc_SystemFailure;
                        break;
                    case "RFC_ERROR_SYSTEM_FAILURE":
                        lngValue = Common.ShuttleConnectorResult.AuthorizationFailed;
                        break;
                    default:
                        lngValue = Common.ShuttleConnectorResult.UnknownError;
                        break;
                }

                // This check runs after the code has been chosen, so it changes only the message
                // text written, not the result code.
                if (strErrorMessage.IndexOf("CM_NO_DATA_RECEIVED", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    strErrorMessage = DalbeTia.ResourceFiles.MyResource.IDS_RecordingClosed;
                }

                // If both the ABAP name and the message are empty, the exception's own Message is
                // written instead.
                if (strErrorMessage.Length > 0)
                {
                    _errDesc.WriteError(Convert.ToInt16(lngValue), strErrorMessage);
                }
                else
                {
                    _errDesc.WriteError(Convert.ToInt16(lngValue), Ex.Message);
                }
                // Returns from inside the catch, so the success log line below is skipped.
                return lngValue;
            }
            catch (Exception Ex)
            {
                objLog.Error("Exception found", Ex);
                // For non-ERPConnect exceptions, the whole Message text has to equal one of the
                // names to get a specific code.
                switch (Ex.Message)
                {
                    case "CALL_TRANSACTION_DENIED":
                        lngValue = Common.ShuttleConnectorResult.AbapCallTransaction_CallTransactionDenied;
                        break;
                    case "TCODE_INVALID":
                        lngValue = Common.ShuttleConnectorResult.AbapCallTransaction_TcodeInvalid;
                        break;
                    case "INVALID_MODE":
                        lngValue = Common.ShuttleConnectorResult.Bdc_InvalidMode;
                        break;
                    case "INVALID_UPDATE":
                        lngValue = Common.ShuttleConnectorResult.Bdc_InvalidUpdate;
                        break;
                    case "INVALID_TRANSACTION":
                        lngValue = Common.ShuttleConnectorResult.Bdc_InvalidTransaction;
                        break;
                    case "SYSTEM_FAILURE":
                        lngValue = Common.ShuttleConnectorResult.Bdc_SystemFailure;
                        break;
                    case "RFC_ERROR_SYSTEM_FAILURE":
                        lngValue = Common.ShuttleConnectorResult.AuthorizationFailed;
                        break;
                    default:
                        lngValue = Common.ShuttleConnectorResult.UnknownError;
                        break;
                }
                // The exception message is written as it is, without the CM_NO_DATA_RECEIVED
                // replacement used for ERP exceptions.
                _errDesc.WriteError(Convert.ToInt16(lngValue), Ex.Message);
                return lngValue;
            }
            // Logged only on the success path, because both catch blocks return.
            objLog.Debug("Start or Complete transaction with sap server : Success");
            return lngValue;
        }



        /// <summary>
        /// subroutine CreateDownloadTable4SapRelease720
        /// </summary>
        private void CreateDownloadTable4SapRelease720()
        {
            // Builds a download table with the same shape as the USDEFAULTS layout. It uses two
            // SAPLSUID_MAINTENANCE screen rows and the SUID_ST_NODE_DEFAULTS field names, so DCPFM
            // sits at row 2 and DATFM at row 3.
            DalbeTia.Proxies.SAPContext.BDCDATAStructure objRow = null;
            this.Data.DownloadTable.Clear();
            this.AddOkcodeinDownloadTable720(objRow);
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "1";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "SUID_ST_NODE_DEFAULTS-DCPFM";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "2";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "SUID_ST_NODE_DEFAULTS-DATFM";
            objRow.FVAL = string.Empty;
            
        }
        /// <summary>
        /// Subroutine: AddOkcodeinDownloadTable720
        /// </summary>
        /// <param name="objRow"></param>
        private void AddOkcodeinDownloadTable720(DalbeTia.Proxies.SAPContext.BDCDATAStructure objRow)
        {
            // Clears the table and adds two screen-start rows for screen 1100. The objRow argument
            // is passed by value, so the caller's variable stays null.
            this.Data.DownloadTable.Clear();
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "SAPLSUID_MAINTENANCE";
            objRow.DYNPRO = "1100";
            objRow.DYNBEGIN = "X";
            objRow.FNAM = string.Empty;
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "SAPLSUID_MAINTENANCE";
            objRow.DYNPRO = "1100";
            objRow.DYNBEGIN = "X";
            objRow.FNAM = string.Empty;
            objRow.FVAL = string.Empty;
        }
        /// <summary>
        /// subroutine CreateDownloadTable4SapReleaseGreater640
        /// </summary>
        private void CreateDownloadTable4SapReleaseGreater640()
        {
            // Two SAPLSUU5 screen rows, then DCPFM at row 2 and DATFM at row 3. PROGRAM carries a
            // sequence number, and FVAL starts empty for the remote call to fill.
            DalbeTia.Proxies.SAPContext.BDCDATAStructure objRow = null;
            this.Data.DownloadTable.Clear();
            // AddOkcodeinDownloadTable clears the table again, so it holds exactly four rows after
            // this method.
            this.AddOkcodeinDownloadTable(objRow);
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "1";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "USDEFAULTS-DCPFM";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "2";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "USDEFAULTS-DATFM";
            objRow.FVAL = string.Empty; 
        }
        /// <summary>
        /// subroutine ConvertDownloadTable4Kernalrelease640andBelow
        /// </summary>
        private void ConvertDownloadTable4Kernalrelease640andBelow()
        {
            string strDcpfm = string.Empty;
            string strDatfm = string.Empty;
            DalbeTia.Proxies.SAPContext.BDCDATAStructure objRow = null;
            // Reads the selected radio buttons from the old layout. Rows 2 to 4 are the three
            // decimal-format buttons and rows 5 to 10 are the six date-format buttons. Rows 0 and
            // 1 are screen rows and are skipped.
            for (int intRow = 2; intRow < this.Data.DownloadTable.Table.Rows.Count; intRow++)
            {
                if (intRow < 5)
                {
                    // A cell is selected only when FVAL equals "X". A DBNull or any other value
                    // compares unequal and is skipped.
                    if (this.Data.DownloadTable.Table.Rows[intRow]["FVAL"].Equals("X"))
                    {
                        // Row 2 maps to empty, row 3 to "X" and row 4 to "Y". There is no break
                        // here, so if several are marked, the last one wins.
                        strDcpfm = intRow == 2 ? string.Empty : intRow == 3 ? "X" : "Y";
                    }
                }
                else if (intRow >= 5 && intRow < this.Data.DownloadTable.Table.Rows.Count)
                {
                    if (this.Data.DownloadTable.Table.Rows[intRow]["FVAL"].Equals("X"))
                    {
                        // The date format is the button's position. Row 5 gives "1" and row 7
                        // gives "3". The break makes the first marked button win, and if none is
                        // marked, strDatfm stays empty.
                        strDatfm = (intRow - 4).ToString();
                        break;
                    }
                }
            }
            // The old rows are dropped only after both values have been read from them.
            this.Data.DownloadTable.Table.Rows.Clear();
            // Two default rows stand in for the screen rows, so the two format rows land at
            // indexes 2 and 3, as in the newer layout.
            this.Data.DownloadTable.Table.Rows.Add();
            this.Data.DownloadTable.Table.Rows.Add();
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "1";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "USDEFAULTS-DCPFM";
            objRow.FVAL = strDcpfm;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "2";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "USDEFAULTS-DATFM";
            objRow.FVAL = strDatfm;
        }
        /// <summary>
        /// Subroutine: AddOkcodeinDownloadTable
        /// </summary>
        /// <param name="objRow"></param>
        private void AddOkcodeinDownloadTable(DalbeTia.Proxies.SAPContext.BDCDATAStructure objRow)
        {
            // Clears the table, so any earlier content is gone even when the caller did not clear
            // it. It then adds two screen-start rows for screen 0100 of SAPLSUU5.
            this.Data.DownloadTable.Clear();
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "SAPLSUU5";
            objRow.DYNPRO = "0100";
            objRow.DYNBEGIN = "X";
            objRow.FNAM = string.Empty;
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "SAPLSUU5";
            objRow.DYNPRO = "0100";
            objRow.DYNBEGIN = "X";
            objRow.FNAM = string.Empty;
            objRow.FVAL = string.Empty;
        }
        /// <summary>
        /// subroutine CreateDownloadTable4SapReleaseless640
        /// </summary>
        private void CreateDownloadTable4SapReleaseless640()
        {
            DalbeTia.Proxies.SAPContext.BDCDATAStructure objRow = null;

            // No Clear is needed before this call, because AddOkcodeinDownloadTable clears the
            // table itself.
            this.AddOkcodeinDownloadTable(objRow);
            // Nine radio-button rows follow the two screen rows. DCPFM1 to DCPFM3 go at rows 2 to
            // 4 and DATFM1 to DATFM6 at rows 5 to 10, the indexes that
            // ConvertDownloadTable4Kernalrelease640andBelow reads.
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "1";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DCPFM1";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "2";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DCPFM2";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "3";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DCPFM3";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "4";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DATFM1";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "5";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DATFM2";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "6";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DATFM3";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "7";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DATFM4";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "8";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DATFM5";
            objRow.FVAL = string.Empty;
            objRow = this.Data.DownloadTable.AddRow();
            objRow.PROGRAM = "9";
            objRow.DYNPRO = "00000000";
            objRow.DYNBEGIN = "?";
            objRow.FNAM = "RADIO_DATFM6";
            objRow.FVAL = string.Empty; 
        }
        /// <summary>
        /// Conver Value true to X or empty
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        protected string GetPropertyValue(bool prop)
        {
            // false becomes a single space, not an empty string, and true becomes "X".
            if (!prop)
            {
                return (" ");
            }
            return ("X");
        }
        /// <summary>
        /// Truncates the last messages from the given messages.
        /// </summary>
        /// <param name="msgv1">Variable to return the truncated messagev1.</param>
        /// <param name="msgv2">Variable to return the truncated messagev2.</param>
        /// <param name="msgv3">Variable to return the truncated messagev3.</param>
        /// <param name="msgv4">Variable to return the truncated messagev4.</param>
        protected void TruncateExtraMessages(ref string msgv1, ref string msgv2, ref string msgv3, ref string msgv4)
        {
            // Acts only when the log object holds message TT 377. Any other message leaves the log
            // object and the four ref values unchanged.
            objLog.Debug("Truncating Extra Messages");

            // if GTS2 message indicates there were transaction messages, update LogObject
            // with a later message from the BDC message table in order to pass the appropriate
            // message ID and message number back to the caller of CAT_TCD_CALL
            if (Data.LogObject.MSGID == "TT" && Data.LogObject.MSGNO == "377")
            {
                // With at least two messages, the second-to-last row is copied. With three rows,
                // that is index 1.
                if (Data.BdcMsgCollTable.RowCount > 1)
                {
                    SAPContext.MESSTABStructure temp = SAPContext.GetRfcObject<SAPContext.MESSTABStructure>(_connector.SapConnectionObj.IsUnicode);
                    // This copies the ID, type and number into the log object and the four
                    // variables into the ref parameters.
                    temp = Data.BdcMsgCollTable.Rows[Data.BdcMsgCollTable.RowCount - 2];
                    Data.LogObject.MSGID = temp.MSGID;
                    Data.LogObject.MSGTY = temp.MSGTYP;
                    Data.LogObject.MSGNO = temp.MSGNR;
                    msgv1 = temp.MSGV1;
                    msgv2 = temp.MSGV2;
                    msgv3 = temp.MSGV3;
                    msgv4 = temp.MSGV4;
                }
                else
                {
                    // With zero or one message, the ID is cleared and the number becomes "000".
                    // The ref values stay as the caller passed them.
                    Data.LogObject.MSGID = string.Empty;
                    Data.LogObject.MSGNO = "000";
                }
                // The text is cleared in both branches, so it has to be rebuilt from the new ID,
                // number and variables.
                Data.LogObject.MSGTX = string.Empty;
            }
            
            objLog.Debug("Truncating Extra Messages : Success");
        }
        #region IDisposable Members
        /// <summary>
        /// Call close
        /// </summary>
        public void Dispose()
        {
            // Releases managed members once. Because of SuppressFinalize, the finalizer will not
            // run Dispose again.
            Dispose(true);
            GC.SuppressFinalize(this);
            // Forces a garbage collection after every explicit Dispose.
            GC.Collect();
        }

        #endregion
        #region Virtual
        /// <summary>
        /// Virtual Method MethodInfo
        /// </summary>
        public virtual void Record()
        {
        }
        /// <summary>
        /// virtual method for each transactions
        /// </summary>
        public virtual void Run()
        {
        }
        #endregion

        #region Instance Constructor

        /// <summary>
        /// Transaction Constructor
        /// </summary>
        public Transaction(ref SapConnector pobjConnector)
        {
            // The ref connector is stored as it is, so this transaction shares its connection
            // object with the caller.
            objLog.Debug("Initializing Transaction parameters");
            _connector = pobjConnector;
            // Read once here. Later code reads IsUnicode from the connector directly, not from
            // this property.
            MblnUnicode = pobjConnector.SapConnectionObj.IsUnicode;
            ObjR3Connection = pobjConnector.SapConnectionObj;
            // The proxy is built on the connector's own R3Connection, not on a new connection.
            Proxy = new Proxies.SAPContext(ObjR3Connection);
            // The logon language is trimmed and upper-cased with the invariant culture.
            StrLang = ObjR3Connection.Language.Trim().ToUpperInvariant();
            Options = new TransactionOptions();
            Data = new TransactionData(_connector.SapConnectionObj);
            objLog.Debug("Initializing Transaction parameters : Success");
        }
        #endregion

        /// <summary>
        /// Specifies if Unicode SAP system (True) or not-Unicode SAP System (False)
        /// </summary>
        public bool MblnUnicode
        {
            // Copied from the connection's IsUnicode in the constructor. It is not updated
            // afterwards.
            get;
            set;
        }
        #region Declarations

        /// <summary>
        /// GetCurrentMethod runs in the static initializer of Transaction, so every subclass logs
        /// under the Transaction logger name.
        /// </summary>
        private readonly static ILog objLog =
                   LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// R3Connection
        /// </summary>
        protected ERPConnect.R3Connection ObjR3Connection
        {
            get;
            set;
        }
        /// <summary>
        /// SAP Logon Language
        /// </summary>
        protected string StrLang { get; set; }
        /// <summary>
        /// Indexed by the integer value of Options.ProcessingMode, so its order must match that
        /// option's values.
        /// </summary>
        private string[] _strTransactionProcessingModes = { "A", "E", "N", "P" };
        /// <summary>
        /// TransactionProcessingModes
        /// </summary>
        protected string[] StrTransactionProcessingModes
        {
            get { return _strTransactionProcessingModes; }
            set { _strTransactionProcessingModes = value; }
        }

        /// <summary>
        /// Indexed by the integer value of Options.UpdateMode, with positions 0 to 2.
        /// </summary>
        private string[] _strTransactionUpdateModes = { "A", "S", "L" };
        /// <summary>
        /// TransactionUpdateModes
        /// </summary>
        protected string[] StrTransactionUpdateModes
        {
            get { return _strTransactionUpdateModes; }
            set { _strTransactionUpdateModes = value; }
        }
        /// <summary>
        /// The first entry is a single space, not an empty string.
        /// </summary>
        private string[] _strTransactionCattModes = { " ", "N", "A" };
        /// <summary>
        /// TransactionCattModes
        /// </summary>
        protected string[] StrTransactionCattModes
        {
            get { return _strTransactionCattModes; }
            set { _strTransactionCattModes = value; }
        }
        /// <summary>
        /// disposed is false by default
        /// </summary>
        private bool disposed;
        /// <summary>
        /// The connector created by shell
        /// </summary>
        protected SapConnector _connector
        {
            // The connector passed to the constructor. Dispose sets it to null but does not
            // dispose it.
            get;
            set;
        }
        /// <summary>
        /// objTransactionOptions
        /// </summary>
        public TransactionOptions Options
        {
            get;
            set;
        }
        /// <summary>
        /// objTransactionData
        /// </summary>
        public TransactionData Data
        {
            get;
            set;
        }
        /// <summary>
        /// ErrDesc controls the status when Actions are atart or complete
        /// User can find the enumeration returned by start or complete synchronization
        /// at errdesc.errnumber
        /// </summary>
        public ErrorDescription ErrDesc
        {
            // Start writes the result code and message here. A caller can read them after Start
            // returns, or swap in its own instance.
            get { return _errDesc; }
            set { _errDesc = value; }
        }

        public string TransactionCode
        {
            get;
            set;
        }
        /// <summary>
        /// Created with the object, so Start can write to it before anyone assigns one.
        /// </summary>
        private ErrorDescription _errDesc = new ErrorDescription();

        #endregion
        /// <summary>
        /// this was disposed
        /// </summary>
        ~Transaction()
        {
            // The finalizer passes false, so managed members are never touched from the finalizer
            // thread.
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose do nothing.
            if (!disposed)
            {
                // Managed members are released only on an explicit Dispose, and all of them are
                // set to null afterwards.
                if (disposing)
                {
                    Options = null;
                    if (Data != null)
                    {
                        // Data is disposed only if it is still set.
                        Data.Dispose();
                    }
                    Data = null;
                    TransactionCode = null;
                    Proxy = null;
                    if (ObjR3Connection != null)
                    {
                        // This is the connector's own connection, so disposing a transaction also
                        // disposes the connection that the connector and any other user of it
                        // hold.
                        ObjR3Connection.Dispose();
                    }
                    ObjR3Connection = null;
                    _connector = null;
                }
                // Set on both paths, so a later explicit Dispose after the finalizer ran does
                // nothing.
                disposed = true;
            }
        }
    }
}
