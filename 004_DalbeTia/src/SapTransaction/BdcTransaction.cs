/*
 * Records and replays SAP transactions through remote function calls, in three ways, each a
 * Transaction subclass overriding Record and Run. Record builds an options structure, clears the
 * shared message table and calls BDC_RECORD_TRANSACTION, so the screen data ends up in
 * Data.BdcDataTable. Run sends that data back: the batch-input class calls ABAP4_CALL_TRANSACTION
 * or RFC_CALL_TRANSACTION, while the two CATT classes call either a custom Z function or
 * CAT_TCD_CAL. Each Run leaves its outcome in Data.LogObject, and several paths also set
 * Data.MsgV1 to MsgV4, so Data is the state shared by recording, running and the caller. The
 * control-based class also fetches control and data-provider tables after recording, and its Run
 * sends them back.
 */
namespace DalbeTia.SapTransaction
{
    using System;
    using System.Reflection;

    using global::DalbeTia.Common;
    using global::DalbeTia.Proxies;
    using global::DalbeTia.ResourceFiles;

    using log4net;

    using static global::DalbeTia.Proxies.SAPContext;

    /// <summary>
    /// Provides functionality for a BDC transaction operation.
    /// </summary>
    public class BdcTransaction : Transaction
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the <see cref="BdcTransaction"/> class.
        /// </summary>
        /// <param name="pobjConnection">
        /// <para>
        /// Type: <see cref="SapConnector"/>
        /// </para>
        /// <para>
        /// Sap connection.
        /// </para>
        /// </param>
        public BdcTransaction(ref global::Talberen.Common.SapConnectorApi.SapConnector pobjConnection)
            : base(ref pobjConnection)
        {
            objLog.Debug("Bdc Transaction Constructor called");
        }

        /// <summary>
        /// Method for recording the transaction with all options set.
        /// </summary>
        public override void Record()
        {
            objLog.Debug("Initializing Recording");
            // Each Options enum is converted to its integer value and used as an index into the
            // matching string array, so an enum value outside that array's range throws
            // IndexOutOfRangeException here, before any remote call is made.
            var strCattMode = StrTransactionCattModes[Convert.ToInt32(Options.CattMode)];
            var strUpdateMode = StrTransactionUpdateModes[Convert.ToInt32(Options.UpdateMode)];
            var strProcessingMode = StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)];

            // The structure is built for the connection's Unicode setting; DISMODE, NOBINPT and
            // RACOMMIT are fixed literals, while CATTMODE, UPDMODE, DEFSIZE and NOBIEND come from
            // Options.
            var optionsStructure = SAPContext.GetRfcObject<OPTIONSStructure>(_connector.SapConnectionObj.IsUnicode);
            optionsStructure.CATTMODE = strCattMode;
            optionsStructure.DEFSIZE = Options.SapDefSize;
            optionsStructure.DISMODE = "A";
            optionsStructure.NOBIEND = Options.SapNoBiend;
            optionsStructure.NOBINPT = " ";
            optionsStructure.RACOMMIT = " ";
            optionsStructure.UPDMODE = strUpdateMode;

            // Cleared before recording so that, afterwards, the message table holds only this
            // recording's messages and none left by an earlier Record or Run on the same Data.
            Data.BdcMsgCollTable.Table.Clear();
            // GetPropertyValue turns the authority-check option into the parameter value, and the
            // transaction code is upper-cased with the invariant culture so the result does not
            // depend on the current culture; the screen data and messages travel through
            // Data.BdcDataTable and Data.BdcMsgCollTable, which Run later passes on.
            Proxy.BDC_RECORD_TRANSACTION(
                this.GetPropertyValue(Options.AuthorityCheck),
                strProcessingMode,
                optionsStructure,
                TransactionCode.ToUpperInvariant(),
                strUpdateMode,
                Data.BdcDataTable,
                Data.BdcMsgCollTable);
            objLog.Debug("Recording completed in Batch mode");
        }

        /// <summary>
        /// Method for running the transaction. No options need to be set.
        /// </summary>
        public override void Run()
        {
            objLog.Debug("Initializing Run");

            /* use standard RFM when in batch processing mode */
            if (Options.ProcessingMode == TransactionProcessingModes.Batchplusairlock || Options.ProcessingMode == TransactionProcessingModes.Batchinput)
            {
                // ABAP4_CALL_TRANSACTION is only called when the kernel release number is 45 or
                // higher. The message table is cleared first either way, so an older kernel reports
                // no message rather than an earlier run's.
                Data.BdcMsgCollTable.Table.Clear();
                if (Convert.ToInt32(SAPUtility.GetKernelReleaseNumber(ObjR3Connection.KernelRelease)) >= 45)
                {
                    int intCount = 0;
                    // The processing-mode string comes from the same enum-indexed array as in
                    // Record, and the call's messages land in Data.BdcMsgCollTable, which was
                    // cleared just above.
                    Proxy.ABAP4_CALL_TRANSACTION(
                        out intCount,
                        StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)],
                        " ",
                        TransactionCode,
                        "S",
                        Data.BdcMsgCollTable,
                        Data.RfcSpaGpaTable,
                        Data.BdcDataTable);
                }

                // Only the last message row is used: with three rows, for example, the row at
                // index 2 fills LogObject and MsgV1 to MsgV4, and the earlier rows stay in the
                // table but are not copied.
                if (Data.BdcMsgCollTable.RowCount > 0)
                {
                    var objRow = SAPContext.GetRfcObject<MESSTABStructure>(_connector.SapConnectionObj.IsUnicode);
                    objRow = Data.BdcMsgCollTable.Rows[Data.BdcMsgCollTable.RowCount - 1];
                    // The field names of the message row differ from LogObject's: MSGNR is copied
                    // to MSGNO and MSGTYP to MSGTY.
                    Data.LogObject.MSGID = objRow.MSGID;
                    Data.LogObject.MSGNO = objRow.MSGNR;
                    Data.LogObject.MSGTY = objRow.MSGTYP;
                    Data.MsgV1 = objRow.MSGV1;
                    Data.MsgV2 = objRow.MSGV2;
                    Data.MsgV3 = objRow.MSGV3;
                    Data.MsgV4 = objRow.MSGV4;
                    // FormatMessage builds the text from the ID, number, type and four variables;
                    // here the literal "Debug" goes in the position where the CATT Run methods
                    // pass the returned message text and ABAP4Call passes an empty string.
                    Data.LogObject.MSGTX = Data.FormatMessage(
                        _connector,
                        objRow.MSGID,
                        objRow.MSGNR,
                        "Debug",
                        objRow.MSGV1,
                        objRow.MSGV2,
                        objRow.MSGV3,
                        objRow.MSGV4,
                        objRow.MSGTYP);
                }
                else
                {
                    // With no rows, the log fields are emptied so that values from an earlier run
                    // are not reported as this run's result.
                    this.ClearLogData();
                }
            }
            else
            {
                // Outside batch mode the path depends on flags in
                // SAPUtility.RfcFunctionsAvailableObject; without the ABAP4 authorization flag no
                // remote call is made at all.
                if (SAPUtility.RfcFunctionsAvailableObject.RfcABAP4Authorization)
                {
                    if (SAPUtility.RfcFunctionsAvailableObject.RfcCallTransaction)
                    {
                        objLog.Debug("RFC_CALL_TRANSACTION is enabled for current user.");
                        var objRow = SAPContext.GetRfcObject<MESSGStructure>(_connector.SapConnectionObj.IsUnicode);
                        // RFC_CALL_TRANSACTION fills one message structure by reference, which
                        // then replaces Data.LogObject as a whole; MsgV1 to MsgV4 are not set on
                        // this path, so they keep whatever an earlier run left.
                        Proxy.RFC_CALL_TRANSACTION(ref objRow, TransactionCode, "S", Data.BdcDataTable);
                        Data.LogObject = objRow;
                    }
                    else
                    {
                        objLog.Debug("RFC_CALL_TRANSACTION is not abled for current user so call ABAP4Call.");
                        // Falls back to ABAP4_CALL_TRANSACTION on the message table, like the
                        // batch branch but without the kernel release check.
                        this.ABAP4Call();
                    }
                }
                else
                {
                    // Without authorization a fixed error message is built locally, its text taken
                    // from the IDS_NotAuthToTxN resource formatted with the transaction code;
                    // MsgV1 to MsgV4 are left unchanged.
                    Data.LogObject.MSGID = "S#";
                    Data.LogObject.MSGTY = "E";
                    Data.LogObject.MSGNO = "077";
                    Data.LogObject.MSGTX = string.Format(MyResource.IDS_NotAuthToTxN, TransactionCode);
                }
            }

            objLog.Debug("Run completed in Batch mode");
        }

        /// <summary>
        /// Method to clear the log data in case run is not working.
        /// </summary>
        private void ClearLogData()
        {
            // Resets every field that Run and ABAP4Call fill from a message row, so LogObject and
            // MsgV1 to MsgV4 all read as empty strings after a call that returned no messages.
            Data.LogObject.MSGID = string.Empty;
            Data.LogObject.MSGNO = string.Empty;
            Data.LogObject.MSGTY = string.Empty;
            Data.MsgV1 = string.Empty;
            Data.MsgV2 = string.Empty;
            Data.MsgV3 = string.Empty;
            Data.MsgV4 = string.Empty;
            Data.LogObject.MSGTX = string.Empty;
        }

        /// <summary>
        /// Method to process the ABAP4 call.
        /// </summary>
        private void ABAP4Call()
        {
            int intCount;
            // The message table is cleared first so that the last row read below belongs to this
            // call and not to an earlier one.
            var strProcessingMode = StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)];
            Data.BdcMsgCollTable.Table.Clear();
            Proxy.ABAP4_CALL_TRANSACTION(out intCount, strProcessingMode, " ", TransactionCode, "S", Data.BdcMsgCollTable, Data.RfcSpaGpaTable, Data.BdcDataTable);

            // As in the batch branch of Run, only the last message row is copied.
            if (Data.BdcMsgCollTable.RowCount > 0)
            {
                var objRow = SAPContext.GetRfcObject<MESSTABStructure>(_connector.SapConnectionObj.IsUnicode);
                objRow = Data.BdcMsgCollTable.Rows[Data.BdcMsgCollTable.RowCount - 1];
                Data.LogObject.MSGID = objRow.MSGID;
                Data.LogObject.MSGNO = objRow.MSGNR;
                Data.LogObject.MSGTY = objRow.MSGTYP;
                Data.MsgV1 = objRow.MSGV1;
                Data.MsgV2 = objRow.MSGV2;
                Data.MsgV3 = objRow.MSGV3;
                Data.MsgV4 = objRow.MSGV4;
                // Unlike the batch branch, an empty string is passed in the text position of
                // FormatMessage.
                Data.LogObject.MSGTX = Data.FormatMessage(
                    _connector,
                    objRow.MSGID,
                    objRow.MSGNR,
                    string.Empty,
                    objRow.MSGV1,
                    objRow.MSGV2,
                    objRow.MSGV3,
                    objRow.MSGV4,
                    objRow.MSGTYP);
            }
            else
            {
                // Same reset as the batch branch when the call returns no messages.
                this.ClearLogData();
            }
        }
    }

    /// <summary>
    /// Provides functionality for CATT with controls operations.
    /// </summary>
    public class CattTransactionWithCtrls : Transaction
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the <see cref="CattTransactionWithCtrls"/> class.
        /// </summary>
        /// <param name="pobjConnection">
        /// <para>
        /// Type: <see cref="SapConnector"/>
        /// </para>
        /// <para>
        /// Sap connection.
        /// </para>
        /// </param>
        public CattTransactionWithCtrls(ref global::Talberen.Common.SapConnectorApi.SapConnector pobjConnection)
            : base(ref pobjConnection)
        {
            objLog.Debug("Catt Transaction With Controls Constructor called");
        }

        /// <summary>
        /// Method for recording the transaction with all options set.
        /// </summary>
        public override void Record()
        {
            objLog.Debug("Initializing Recording");
            // The calls run in a fixed order: CATT is switched on and the controls and
            // data-provider buffers are initialised with the same fixed arguments, then the
            // transaction is recorded, and only afterwards is their data read back into Data.
            Proxy.CAT_SET_CATTAKTIV("X");
            Proxy.CAT_CONTROLS_INIT(
                "TXSHUTTLE", "00000001", "R", "00000001", Data.CntsVarsStructureTable, Data.CatBdcDataTable, Data.CatParamsTable, Data.CatVarsTable, Data.CatVerbsTable);
            Proxy.CAT_DATAPROV_INIT("TXSHUTTLE", "00000001", "R", "00000001", Data.CatDpFldTable, Data.CatDpForTable, Data.CatDpProTable, Data.CatDpTabTable);

            // Every option here is a fixed literal, and the authority check, processing mode and
            // update mode passed to BDC_RECORD_TRANSACTION are fixed too, so Options has no effect
            // on this recording; the structure is built with MblnUnicode.
            var optionsStructure = SAPContext.GetRfcObject<OPTIONSStructure>(this.MblnUnicode);
            optionsStructure.DISMODE = "A";
            optionsStructure.UPDMODE = "L";
            optionsStructure.CATTMODE = "N";
            optionsStructure.DEFSIZE = "X";
            optionsStructure.RACOMMIT = "X";
            optionsStructure.NOBINPT = "X";
            optionsStructure.NOBIEND = " ";

            // start recorfing BDC
            Data.BdcMsgCollTable.Table.Clear();
            // The message table was cleared just before, so it holds only this recording's
            // messages; the transaction code is upper-cased with the invariant culture.
            Proxy.BDC_RECORD_TRANSACTION("X", "A", optionsStructure, this.TransactionCode.ToUpperInvariant(), "L", Data.BdcDataTable, Data.BdcMsgCollTable);
            // A property cannot be passed by ref in C#, so SVarsString is copied to a local,
            // updated by CAT_CONTROLS_GET_DATA and written back.
            string variables = Data.SVarsString;
            Proxy.CAT_CONTROLS_GET_DATA(ref variables, Data.CatBdcDataTable, Data.CatParamsTable, Data.CatVarsTable, Data.CatVerbsTable);
            Data.SVarsString = variables;
            // The data-provider tables filled here are the same Data tables that Run later sends
            // to the server.
            Proxy.CAT_DATAPROV_GET_DATA(Data.CatDpFldTable, Data.CatDpForTable, Data.CatDpProTable, Data.CatDpTabTable);
            objLog.Debug("Recording completed in Non-batch with control mode");
        }

        /// <summary>
        /// Method for running the transaction. No options need to be set.
        /// </summary>
        public override void Run()
        {
            objLog.Debug("Initializing Run");
            string strMessage = string.Empty;
            string strMsgNo = string.Empty;
            string strMsgTx = string.Empty;
            string strMsgTy = string.Empty;
            string strMsgVar1 = string.Empty;
            string strMsgVar2 = string.Empty;
            string strMsgVar3 = string.Empty;
            string strMsgVar4 = string.Empty;
            int intRows = 0;
            string cstrRetSpec;
            // The return spec depends on whether anything is to be downloaded: an empty
            // Data.DownloadTable sends a single blank, otherwise "CW " is sent; a table with two
            // rows, for example, sends "CW ".
            if (Data.DownloadTable.RowCount == 0)
            {
                cstrRetSpec = " ";
            }
            else
            {
                cstrRetSpec = "CW ";
            }

            Data.BdcMsgCollTable.Table.Clear();
            // A separate BDCDATA table is created for the call's last argument, distinct from the
            // recorded Data.BdcDataTable that is passed earlier in the list.
            var bdcDataTable = SAPContext.GetRfcObject<BDCDATATable>(false, this._connector.SapConnectionObj.IsUnicode);
            // The custom Z function is used only when the server reports it as available and the
            // caller opted in through UseNonBatchInputCustomRFM; otherwise CAT_TCD_CAL is called
            // with the same arguments in the same order.
            if (SAPUtility.RfcFunctionsAvailableObject.Z_WS_TX_FM_0001 && Options.UseNonBatchInputCustomRFM)
            {
                objLog.Debug("CAll custom Z fucntion as it is enabled and selected in options.");
                // The Z function returns its row count as the return value, whereas CAT_TCD_CAL
                // yields it as an out parameter; both receive the control and data-provider tables
                // that Record filled in Data.
                intRows = Proxy.Z_WS_TX_FM_0001(
                    out strMessage,
                    out strMsgNo,
                    out strMsgTx,
                    out strMsgTy,
                    out strMsgVar1,
                    out strMsgVar2,
                    out strMsgVar3,
                    out strMsgVar4,
                    Data.CntsVarsStructureTable,
                    " ", " ", " ", " ",
                    cstrRetSpec,
                    StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)], "X", this.TransactionCode.ToUpperInvariant(),
                    StrTransactionUpdateModes[Convert.ToInt32(Options.UpdateMode)], "0000",
                    Data.BdcDataTable,
                    Data.BdcMsgCollTable,
                    Data.DownloadTable,
                    Data.CatDpFldTable,
                    Data.CatDpForTable,
                    Data.CatDpProTable,
                    Data.CatDpTabTable,
                    Data.CatParamsTable,
                    Data.CatVarsTable,
                    Data.CatVerbsTable,
                    SAPContext.GetRfcObject<FBPARTable>(this._connector.SapConnectionObj.IsUnicode),
                    bdcDataTable);
            }
            else
            {
                objLog.Debug("Call RFC CAT_TCD_CAL as either Z fucntion is disabled or not opted.");
                Proxy.CAT_TCD_CAL(
                    out strMessage,
                    out strMsgNo,
                    out strMsgTx,
                    out strMsgTy,
                    out strMsgVar1,
                    out strMsgVar2,
                    out strMsgVar3,
                    out strMsgVar4,
                    out intRows,
                    Data.CntsVarsStructureTable,
                    " ", " ", " ", " ",
                    cstrRetSpec,
                    StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)], "X", this.TransactionCode.ToUpperInvariant(),
                    StrTransactionUpdateModes[Convert.ToInt32(Options.UpdateMode)], "0000",
                    Data.BdcDataTable,
                    Data.BdcMsgCollTable,
                    Data.DownloadTable,
                    Data.CatDpFldTable,
                    Data.CatDpForTable,
                    Data.CatDpProTable,
                    Data.CatDpTabTable,
                    Data.CatParamsTable,
                    Data.CatVarsTable,
                    Data.CatVerbsTable,
                    SAPContext.GetRfcObject<FBPARTable>(this._connector.SapConnectionObj.IsUnicode),
                    bdcDataTable);
            }

            /* put the result in Data over from Functionreturns */
            Data.LogObject.MSGID = strMessage.Trim();
            // Each returned field is trimmed before it is stored; strMessage carries the message
            // ID.
            Data.LogObject.MSGNO = strMsgNo.Trim();
            Data.LogObject.MSGTX = strMsgTx.Trim();
            Data.LogObject.MSGTY = strMsgTy.Trim();
            // TruncateExtraMessages runs on the four variables before they are trimmed and stored,
            // and FormatMessage below receives these truncated but untrimmed values.
            this.TruncateExtraMessages(ref strMsgVar1, ref strMsgVar2, ref strMsgVar3, ref strMsgVar4);
            Data.MsgV1 = strMsgVar1.Trim();
            Data.MsgV2 = strMsgVar2.Trim();
            Data.MsgV3 = strMsgVar3.Trim();
            Data.MsgV4 = strMsgVar4.Trim();

            // The text is rebuilt from the stored ID, number, returned text and variables,
            // overwriting the trimmed MSGTX set above.
            Data.LogObject.MSGTX = Data.FormatMessage(_connector, Data.LogObject.MSGID, Data.LogObject.MSGNO, Data.LogObject.MSGTX, strMsgVar1, strMsgVar2, strMsgVar3, strMsgVar4, Data.LogObject.MSGTY);

            // The extended log is built only when GenerateExtendedLog is set; otherwise
            // ExtendedLog keeps its previous value.
            if (Options.GenerateExtendedLog)
            {
                // Emptied first so that, if GetExtendedLog throws, the property holds no text from
                // an earlier run.
                Data.ExtendedLog = string.Empty;
                Data.ExtendedLog = Data.GetExtendedLog(this._connector);
            }

            objLog.Debug("Run completed in Non-batch with control mode");
        }
    }

    /// <summary>
    /// Provides functionality for CATT without controls operations.
    /// </summary>
    public class CattTransactionWithoutCtrls : Transaction
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the <see cref="CattTransactionWithoutCtrls"/> class.
        /// </summary>
        /// <param name="pobjConnection">
        /// <para>
        /// Type: <see cref="SapConnector"/>
        /// </para>
        /// <para>
        /// Sap connection.
        /// </para>
        /// </param>
        public CattTransactionWithoutCtrls(ref global::Talberen.Common.SapConnectorApi.SapConnector pobjConnection)
            : base(ref pobjConnection)
        {
            objLog.Debug("Catt Transaction Without Controls Constructor called");
        }

        /// <summary>
        /// Method for recording the transaction with all options set.
        /// </summary>
        public override void Record()
        {
            objLog.Debug("Initializing Recording");
            // Options are mapped to strings as in BdcTransaction.Record, but below NOBINPT and
            // RACOMMIT are set to "X" instead of a blank.
            var strCattMode = StrTransactionCattModes[Convert.ToInt32(Options.CattMode)];
            var strUpdateMode = StrTransactionUpdateModes[Convert.ToInt32(Options.UpdateMode)];

            var strProcessingMode = StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)];

            // start recorfing BDC
            var optionsStructure = SAPContext.GetRfcObject<OPTIONSStructure>(this.MblnUnicode);
            optionsStructure.CATTMODE = strCattMode;
            optionsStructure.DEFSIZE = Options.SapDefSize;
            optionsStructure.DISMODE = "A";
            optionsStructure.NOBIEND = Options.SapNoBiend;
            optionsStructure.NOBINPT = "X";
            optionsStructure.RACOMMIT = "X";
            optionsStructure.UPDMODE = strUpdateMode;

            Data.BdcMsgCollTable.Table.Clear();
            // No CATT control or data-provider calls surround this recording, so only
            // Data.BdcDataTable and the message table come back from it.
            Proxy.BDC_RECORD_TRANSACTION(
                this.GetPropertyValue(Options.AuthorityCheck),
                strProcessingMode,
                optionsStructure,
                this.TransactionCode.ToUpperInvariant(),
                strUpdateMode,
                Data.BdcDataTable,
                Data.BdcMsgCollTable);
            objLog.Debug("Recording completed in Non-batch without control mode");
        }

        /// <summary>
        /// Method for running the transaction. No options need to be set.
        /// </summary>
        public override void Run()
        {
            objLog.Debug("Initializing Run");
            string strMessage = string.Empty;
            string strMsgNo = string.Empty;
            string strMsgTx = string.Empty;
            string strMsgTy = string.Empty;
            string strMsgVar1 = string.Empty;
            string strMsgVar2 = string.Empty;
            string strMsgVar3 = string.Empty;
            string strMsgVar4 = string.Empty;
            int intCount = 0;
            string cstrRetSpec;
            // The processing and update modes are looked up once and reused by whichever of the
            // two calls runs.
            var strProc = StrTransactionProcessingModes[Convert.ToInt32(Options.ProcessingMode)];
            var strUpdateMode = StrTransactionUpdateModes[Convert.ToInt32(Options.UpdateMode)];
            // Same return-spec rule as the control-based Run: a blank when there are no download
            // rows, "CW " otherwise.
            if (Data.DownloadTable.RowCount == 0)
            {
                cstrRetSpec = " ";
            }
            else
            {
                cstrRetSpec = "CW ";
            }

            // Fresh tables are created for the control and data-provider arguments, so, unlike the
            // control-based class, nothing in Data's CATT tables is sent with this run.
            var cntdpfld = SAPContext.GetRfcObject<CNTDPFLDTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntdpfor = SAPContext.GetRfcObject<CNTDPFORTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntdppro = SAPContext.GetRfcObject<CNTDPPROTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntdptab = SAPContext.GetRfcObject<CNTDPTABTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntrlpar = SAPContext.GetRfcObject<CNTRLPARTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntrlvar = SAPContext.GetRfcObject<CNTRLVARTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntrlver = SAPContext.GetRfcObject<CNTRLVERTable>(this._connector.SapConnectionObj.IsUnicode);
            var cntsVarsStructure = SAPContext.GetRfcObject<CNTSVARSStructureTable>(this._connector.SapConnectionObj.IsUnicode);
            var fbpartable = SAPContext.GetRfcObject<FBPARTable>(this._connector.SapConnectionObj.IsUnicode);

            Data.BdcMsgCollTable.Table.Clear();
            var bdcDataTable = SAPContext.GetRfcObject<BDCDATATable>(false, this._connector.SapConnectionObj.IsUnicode);
            // Same choice between the custom Z function and CAT_TCD_CAL as in the control-based
            // Run; both get identical arguments apart from how the row count is returned.
            if (SAPUtility.RfcFunctionsAvailableObject.Z_WS_TX_FM_0001 && Options.UseNonBatchInputCustomRFM)
            {
                objLog.Debug("CAll custom Z fucntion as it is enabled and selected in options.");
                intCount = Proxy.Z_WS_TX_FM_0001(
                    out strMessage,
                    out strMsgNo,
                    out strMsgTx,
                    out strMsgTy,
                    out strMsgVar1,
                    out strMsgVar2,
                    out strMsgVar3,
                    out strMsgVar4,
                    cntsVarsStructure,
                    " ",
                    " ",
                    " ",
                    " ",
                    cstrRetSpec,
                    strProc,
                    "X",
                    this.TransactionCode.ToUpperInvariant(),
                    strUpdateMode,
                    "0000",
                    Data.BdcDataTable,
                    Data.BdcMsgCollTable,
                    Data.DownloadTable,
                    cntdpfld,
                    cntdpfor,
                    cntdppro,
                    cntdptab,
                    cntrlpar,
                    cntrlvar,
                    cntrlver,
                    fbpartable,
                    bdcDataTable);
            }
            else
            {
                objLog.Debug("Call RFC CAT_TCD_CAL as either Z fucntion is disabled or not opted.");
                Proxy.CAT_TCD_CAL(
                    out strMessage,
                    out strMsgNo,
                    out strMsgTx,
                    out strMsgTy,
                    out strMsgVar1,
                    out strMsgVar2,
                    out strMsgVar3,
                    out strMsgVar4,
                    out intCount,
                    cntsVarsStructure,
                    " ",
                    " ",
                    " ",
                    " ",
                    cstrRetSpec,
                    strProc,
                    "X",
                    this.TransactionCode.ToUpperInvariant(),
                    strUpdateMode,
                    "0000",
                    Data.BdcDataTable,
                    Data.BdcMsgCollTable,
                    Data.DownloadTable,
                    cntdpfld,
                    cntdpfor,
                    cntdppro,
                    cntdptab,
                    cntrlpar,
                    cntrlvar,
                    cntrlver,
                    fbpartable,
                    bdcDataTable);
            }

            /* put the result in Data over from Functionreturns */
            Data.LogObject.MSGID = strMessage.Trim();
            // From here on the result handling matches CattTransactionWithCtrls.Run: trim the
            // fields, truncate the variables, format the text, then optionally rebuild the
            // extended log.
            Data.LogObject.MSGNO = strMsgNo.Trim();
            Data.LogObject.MSGTX = strMsgTx.Trim();
            Data.LogObject.MSGTY = strMsgTy.Trim();
            this.TruncateExtraMessages(ref strMsgVar1, ref strMsgVar2, ref strMsgVar3, ref strMsgVar4);
            Data.MsgV1 = strMsgVar1.Trim();
            Data.MsgV2 = strMsgVar2.Trim();
            Data.MsgV3 = strMsgVar3.Trim();
            Data.MsgV4 = strMsgVar4.Trim();

            Data.LogObject.MSGTX = Data.FormatMessage(_connector, Data.LogObject.MSGID, Data.LogObject.MSGNO, Data.LogObject.MSGTX, strMsgVar1, strMsgVar2, strMsgVar3, strMsgVar4, Data.LogObject.MSGTY);

            // The extended log is emptied and rebuilt only when GenerateExtendedLog is set;
            // otherwise it keeps its previous value.
            if (Options.GenerateExtendedLog)
            {
                Data.ExtendedLog = string.Empty;
                Data.ExtendedLog = Data.GetExtendedLog(this._connector);
            }

            objLog.Debug("Run completed in Non-batch without control mode");
        }
    }
}
