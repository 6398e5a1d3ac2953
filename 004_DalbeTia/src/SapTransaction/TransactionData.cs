/*
 * Holds the SAP-side data for one transaction run and turns SAP results into readable text. The
 * constructor fills each RFC proxy table and structure for the connection's Unicode setting, and
 * callers read or replace them through plain get/set properties. ReadDescriptionAfterRecording
 * reopens the connection and copies the BDC rows into an ADO table, adding a DESCRIPTION column
 * filled by SAP lookups. GetExtendedLog walks the collected batch-input messages and passes each
 * one to FormatMessage. FormatMessage reads the message text from table T100 and fills its
 * placeholders through ReplaceFirstOccurance. Dispose releases the datasets and clears the
 * references.
 */
using ERPConnect;
using log4net;
using log4net.Config;
using DalbeTia.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Security.Permissions;
using Talberen.Common.SapConnectorApi;

namespace DalbeTia.SapTransaction
{
    /// <summary>
    /// This class handles various data structures and tables received by SAP
    /// </summary>
    public class TransactionData : IDisposable
    {
        ///<summary>
        ///log4net initialization
        ///</summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        //Dataset for storing structures
        private DataSet _dataSetForStructures;

        //Dataset for storing tables
        private DataSet _dataSetForTables;

        //Dataset for storing temp. BDC tables
        private DataSet _dataSetForUploadTables;

        //Dataset for storing downloaded tables
        private DataSet _dataSetForDownloadTables;

        //Variables for Bapi
        private string _bapiFunctionModule = String.Empty;
        private bool _commitRequired;

        /// <summary>
        /// This method called to create a new SAP runtime object
        /// </summary>
        /// <param name="pobjConnection">R3Connection object</param>
        internal TransactionData(R3Connection pobjConnection)
        {
            // Every proxy object below is created with the connection's IsUnicode flag, so its
            // layout matches the connected system. RfcDbFldTable, RfcDbOptTable and
            // UsingERRORSTable are not created here and stay null until a caller assigns them.
            objLog.Debug("Initializing Transaction Data");

            //Object of RFC structure and table: BDCDATA
            _bdcDataTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.BDCDATATable>(false, pobjConnection.IsUnicode);
            _bdcDataTable1 = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.BDCDATATable>(false, pobjConnection.IsUnicode);

            _catBdcDataTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.BDCDATATable>(false, pobjConnection.IsUnicode);
            _downloadTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.BDCDATATable>(false, pobjConnection.IsUnicode);

            //Object of RFC structure and table: BDCMSGCOLL
            _bdcMsgCollTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.MESSTABTable>(pobjConnection.IsUnicode);

            //Object of RFC structure : BDCMSGCOLL
            _bdcMsgColl = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.BDCDATAStructure>(false, pobjConnection.IsUnicode);

            //Object of RFC table: CNTSVARSSTRUCTURE
            _cntsVarsStructureTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTSVARSStructureTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTRLVAR
            _catVarsTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTRLVARTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTRLVER
            _catVerbsTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTRLVERTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTDPFLD
            _catDpFldTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTDPFLDTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTDPFOR
            _catDpForTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTDPFORTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTDPPRO
            _catDpProTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTDPPROTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTDPTAB
            _catDpTabTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTDPTABTable>(pobjConnection.IsUnicode);

            //Object of RFC table: CNTRLPAR
            _catParamsTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTRLPARTable>(pobjConnection.IsUnicode);

            //Parameter and memory value table : SPAGPA_TAB
            _rfcSpaGpaTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.SPAGPA_TABTable>(pobjConnection.IsUnicode);

            //Messages object
            _logObject = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.MESSGStructure>(pobjConnection.IsUnicode);

            //TXT Data Object
            TxtDataTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.TXTDATATable>(pobjConnection.IsUnicode);

            //HEX Data Object
            HexDataTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.HEXDATATable>(pobjConnection.IsUnicode);

            //WinOptions Table Object
            WinOptionsTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.WINOPTIONSTable>(pobjConnection.IsUnicode);

            //CNTSVARS  Table Object
            CntsVarsStructureTable = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.CNTSVARSStructureTable>(pobjConnection.IsUnicode);
            // The public CntsVarsStructureTable field and the private _cntsVarsStructureTable each
            // get their own GetRfcObject call above.
            objLog.Debug("Initializing Transaction Data : Success");

        }

        /// <summary>
        /// The finalizer calls Dispose(false), which only sets the disposed flag, because managed
        /// members are released only when disposing is true.
        /// </summary>
        ~TransactionData()
        {
            Dispose(false);
        }

        public string ObjGuid { get; set; }      

        public DalbeTia.Proxies.SAPContext.L_ERRORSTable UsingERRORSTable
        {
            get { return _usingERRORSTable; }
            set { _usingERRORSTable = value; }
        }

        /// <summary>
        /// Not created by the constructor; null until assigned through UsingERRORSTable.
        /// </summary>
        private DalbeTia.Proxies.SAPContext.L_ERRORSTable _usingERRORSTable;

        /// <summary>
        /// The rows of this table are the source that ReadDescriptionAfterRecording copies and
        /// annotates.
        /// </summary>
        public DalbeTia.Proxies.SAPContext.BDCDATATable BdcDataTable
        {
            get { return _bdcDataTable; }
            set { _bdcDataTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.BDCDATATable BdcDataTable1
        {
            get { return _bdcDataTable1; }
            set { _bdcDataTable1 = value; }
        }

        public DalbeTia.Proxies.SAPContext.BDCDATATable CatBdcDataTable
        {
            get { return _catBdcDataTable; }
            set { _catBdcDataTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.BDCDATATable DownloadTable
        {
            get { return _downloadTable; }
            set { _downloadTable = value; }
        }

        public string SVarsString
        {
            get { return _sVarsString; }
            set { _sVarsString = value; }
        }

        private string _sVarsString = String.Empty;

        /// <summary>
        /// Null until a caller assigns it; the constructor does not create this table.
        /// </summary>
        public DalbeTia.Proxies.SAPContext.FIELDSTable RfcDbFldTable
        {
            get { return _rfcDbFldTable; }
            set { _rfcDbFldTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.WHERECLAUSETable RfcDbOptTable
        {
            get { return _rfcDbOptTable; }
            set { _rfcDbOptTable = value; }
        }

        /// <summary>
        /// None of the four datasets is created in this class; each stays null until set. Dispose
        /// disposes the structures, upload and download datasets when they are non-null.
        /// </summary>
        public DataSet DataSetForStrucutres
        {
            get { return _dataSetForStructures; }
            set { _dataSetForStructures = value; }
        }

        public DataSet DataSetForTables
        {
            get { return _dataSetForTables; }
            set { _dataSetForTables = value; }
        }

        public DataSet DataSetForUploadTables
        {
            get { return _dataSetForUploadTables; }
            set { _dataSetForUploadTables = value; }
        }

        public DataSet DataSetForDownloadTables
        {
            get { return _dataSetForDownloadTables; }
            set { _dataSetForDownloadTables = value; }
        }

        public string BapiFunctionModule
        {
            get { return _bapiFunctionModule; }
            set { _bapiFunctionModule = value; }
        }

        public bool CommitRequired
        {
            get { return _commitRequired; }
            set { _commitRequired = value; }
        }

        public bool EnqueueRequired
        {
            get
            {
                return mblnEnqueueRequired;
            }
            set
            {
                mblnEnqueueRequired = value;
            }
        }

        private bool mblnEnqueueRequired;

        public Hashtable BapiRuleProperties { get; set; }
        public Dictionary<string, Hashtable> BapiDatatypeProperties { get; set; } 

        private DalbeTia.Proxies.SAPContext.BDCDATATable _bdcDataTable;
        private DalbeTia.Proxies.SAPContext.BDCDATATable _bdcDataTable1;
        private DalbeTia.Proxies.SAPContext.BDCDATATable _catBdcDataTable;
        private DalbeTia.Proxies.SAPContext.BDCDATATable _downloadTable;

        /// <summary>
        /// Starts as an empty DataTable. ReadDescriptionAfterRecording replaces it with a copy of
        /// BdcDataTable that has an added DESCRIPTION column.
        /// </summary>
        public System.Data.DataTable BdcDataDescTable
        {
            get { return _bdcDataDescTable; }
            set { _bdcDataDescTable = value; }
        }
        private System.Data.DataTable _bdcDataDescTable = new System.Data.DataTable();        

        public DalbeTia.Proxies.SAPContext.BDCDATAStructure BdcMsgColl
        {
            get { return _bdcMsgColl; }
            set { _bdcMsgColl = value; }
        }

        /// <summary>
        /// GetExtendedLog reads its rows, one formatted log line per row.
        /// </summary>
        public DalbeTia.Proxies.SAPContext.MESSTABTable BdcMsgCollTable
        {
            get { return _bdcMsgCollTable; }
            set { _bdcMsgCollTable = value; }
        }


        public DalbeTia.Proxies.SAPContext.CNTDPFLDTable CatDpFldTable
        {
            get { return _catDpFldTable; }
            set { _catDpFldTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.CNTDPFORTable CatDpForTable
        {
            get { return _catDpForTable; }
            set { _catDpForTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.CNTDPPROTable CatDpProTable
        {
            get { return _catDpProTable; }
            set { _catDpProTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.CNTDPTABTable CatDpTabTable
        {
            get { return _catDpTabTable; }
            set { _catDpTabTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.CNTRLPARTable CatParamsTable
        {
            get { return _catParamsTable; }
            set { _catParamsTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.CNTRLVARTable CatVarsTable
        {
            get { return _catVarsTable; }
            set { _catVarsTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.CNTRLVERTable CatVerbsTable
        {
            get { return _catVerbsTable; }
            set { _catVerbsTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.SPAGPA_TABTable RfcSpaGpaTable
        {
            get { return _rfcSpaGpaTable; }
            set { _rfcSpaGpaTable = value; }
        }

        public DalbeTia.Proxies.SAPContext.MESSGStructure LogObject
        {
            get { return _logObject; }
            set { _logObject = value; }
        }

        public DalbeTia.Proxies.SAPContext.TXTDATATable TxtDataTable;
        public DalbeTia.Proxies.SAPContext.HEXDATATable HexDataTable;
        public DalbeTia.Proxies.SAPContext.WINOPTIONSTable WinOptionsTable;
        public DalbeTia.Proxies.SAPContext.CNTSVARSStructureTable CntsVarsStructureTable;
        /// <summary>
        /// Only the constructor and Dispose touch this field; no property exposes it.
        /// </summary>
        private DalbeTia.Proxies.SAPContext.CNTSVARSStructureTable _cntsVarsStructureTable;


        private DalbeTia.Proxies.SAPContext.BDCDATAStructure _bdcMsgColl;
        private DalbeTia.Proxies.SAPContext.MESSTABTable _bdcMsgCollTable;
        private DalbeTia.Proxies.SAPContext.CNTDPFLDTable _catDpFldTable;
        private DalbeTia.Proxies.SAPContext.CNTDPFORTable _catDpForTable;
        private DalbeTia.Proxies.SAPContext.CNTDPPROTable _catDpProTable;
        private DalbeTia.Proxies.SAPContext.CNTDPTABTable _catDpTabTable;
        private DalbeTia.Proxies.SAPContext.CNTRLPARTable _catParamsTable;
        private DalbeTia.Proxies.SAPContext.CNTRLVARTable _catVarsTable;
        private DalbeTia.Proxies.SAPContext.CNTRLVERTable _catVerbsTable;
        private DalbeTia.Proxies.SAPContext.SPAGPA_TABTable _rfcSpaGpaTable;
        private DalbeTia.Proxies.SAPContext.MESSGStructure _logObject;

        /// <summary>
        /// Dispose nulls the fields behind MsgId, MsgV1, MsgNo and MsgV2. The auto-properties MsgV3
        /// and MsgV4 keep their values.
        /// </summary>
        public string MsgId
        {
            get { return _msgId; }
            set { _msgId = value; }
        }
        public string MsgV1
        {
            get { return _msgV1; }
            set { _msgV1 = value; }
        }
        public string MsgNo
        {
            get { return _msgNo; }
            set { _msgNo = value; }
        }
        public string MsgV2
        {
            get { return _msgV2; }
            set { _msgV2 = value; }
        }

        public string MsgV3
        { get; set; }

        public string MsgV4
        { get; set; }

        public string Log
        {
            get { return _log; }
            set { _log = value; }
        }

        public string ExtendedLog
        {
            get { return _extendedLog; }
            set { _extendedLog = value; }
        }

        private string _msgId;
        private string _msgV1;
        private string _msgNo;
        private string _msgV2;
        private string _log;
        private string _extendedLog;

        private DalbeTia.Proxies.SAPContext.WHERECLAUSETable _rfcDbOptTable;
        private DalbeTia.Proxies.SAPContext.FIELDSTable _rfcDbFldTable;


        /// <summary>
        /// This SAP RFC reads the description of an SAP screen using the specified field, table or program name
        /// </summary>
        /// <param name="pstrTxnCode">Field/Table/Program name used for searching</param>
        /// <param name="pstrFieldType">Field/Table/Program identifier</param>
        /// <returns></returns>
        public long ReadDescriptionAfterRecording(SapConnector pobjConnector, string pstrTxnCode, string pstrFieldType)
        {
            // The connection is closed and reopened without a GUI before any lookup. pstrFieldType
            // is a string of DYNBEGIN codes, and a row is looked up only if its code appears in
            // it. The method always returns 0; its result is the rebuilt BdcDataDescTable.
            objLog.Debug("Reading Description After Recording");

            string strFieldType = string.Empty;

            //Refresh the connection 
            pobjConnector.SapConnectionObj.Close();
            // A one-second pause separates closing the connection from reopening it.
            System.Threading.Thread.Sleep(1000);

            // LaunchGui is set to No before OpenConnection so that the reopened connection starts
            // no SAP GUI.
            pobjConnector.AdvanceProperties.LaunchGui = LaunchGui.No;
            pobjConnector.OpenConnection();

            //RFC's constructor was modified to accept a connection object in 3.0
            SapDescriptions enuSapDescriptions = new SapDescriptions(pobjConnector.SapConnectionObj);

            // The copy keeps the row order of _bdcDataTable, so row intCounter here matches BDC
            // row intCounter. DESCRIPTION is added last, which the fallback write further down
            // relies on.
            _bdcDataDescTable = _bdcDataTable.Table.ToADOTable();
            _bdcDataDescTable.Columns.Add("DESCRIPTION", typeof(String));

            int intbdcDataTableCount = _bdcDataDescTable.Rows.Count;
            string strDynpro = string.Empty;
            string strDynBegin = string.Empty;
            string strProgram = string.Empty;
            string strFnam = string.Empty;
            string strFval = string.Empty;
            string strFieldDesc = string.Empty;

            for (int intCounter = 0; intCounter < intbdcDataTableCount; intCounter++)
            {
                try
                {
                    strProgram = _bdcDataDescTable.Rows[intCounter]["PROGRAM"].ToString().Trim();
                    strDynpro = _bdcDataDescTable.Rows[intCounter]["DYNPRO"].ToString().Trim();
                    strDynBegin =  _bdcDataDescTable.Rows[intCounter]["DYNBEGIN"].ToString().Trim();
                    
                    strFnam = _bdcDataDescTable.Rows[intCounter]["FNAM"].ToString().Trim();
                    strFval = _bdcDataDescTable.Rows[intCounter]["FVAL"].ToString().Trim();
                    strFieldDesc = String.Empty;

                    // A blank DYNBEGIN counts as "B" only for the filter check. strDynBegin itself
                    // stays blank and is what the lookups receive.
                    strFieldType = strDynBegin;

                    if (strFieldType.Length == 0)
                    {
                        strFieldType = "B";
                    }

                    // This is a substring test. With pstrFieldType "TXB", codes T, X and B (blank)
                    // pass, and any other code leaves the row without a description.
                    int IntResult = pstrFieldType.IndexOf(strFieldType);

                    strFieldDesc = string.Empty;
                    if (IntResult > -1)
                    {

                        // A "T" row is looked up by the transaction code passed in, not by the
                        // row's program or screen.
                        if (strDynBegin == "T")
                        {
                            strFieldDesc = enuSapDescriptions.ReadDescForRecording(strDynBegin, pstrTxnCode.Trim(), string.Empty);      
                        }
                        else if (strDynBegin == "X")
                        {
                            // Screen 0100 of program SAPLGRAP is the one X row that gets no
                            // lookup.
                            if (!(strProgram == "SAPLGRAP" && strDynpro == "0100"))
                            {
                                strFieldDesc = enuSapDescriptions.ReadDescForRecording(strDynBegin, strProgram, strDynpro);  
                            }
                        }
                        else if (strFnam == "BDC_OKCODE")
                        {
                            strFieldDesc = "OK Code for this screen";
                        }
                        else if (strFnam == "BDC_SUBSCR")
                        {
                            strFieldDesc = string.Empty;
                        }
                        else if (strFnam == "BDC_CURSOR")
                        {
                            strFieldDesc = string.Empty;
                        }
                        else
                            if (strFnam.IndexOf("-") > -1)
                            {
                                // A field name is split at its first hyphen into table and field.
                                // For example, "RF02D-KUNNR" gives table "RF02D" and field
                                // "KUNNR". A name without a hyphen gets no description.
                                string inputFnam = string.Empty;
                                string inputTable = string.Empty;
                                inputTable = strFnam.Substring(0, strFnam.IndexOf("-"));
                                inputFnam = strFnam.Substring((strFnam.IndexOf("-") + 1));
                                strFieldDesc = enuSapDescriptions.ReadDescForRecording(strDynBegin, inputTable, inputFnam);  
                            }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one row is logged as a warning, and the loop goes on to the
                    // next row.
                    objLog.Warn(ex.Message, ex);
                }

                // Ampersands are removed and the result trimmed. If nothing is left, DESCRIPTION
                // stays empty (DBNull) for this row.
                strFieldDesc = strFieldDesc.Replace("&", string.Empty);
                strFieldDesc = strFieldDesc.Trim();

                if (strFieldDesc.Length > 0)
                {
                    try
                    {
                        _bdcDataDescTable.Rows[intCounter]["DESCRIPTION"] = strFieldDesc;
                    }
                    catch
                    {
                        // If writing by column name fails, the last column is used instead, which
                        // is DESCRIPTION because it was added last.
                        _bdcDataDescTable.Rows[intCounter][_bdcDataDescTable.Columns.Count - 1] = strFieldDesc;
                    }
                }
            }
            objLog.Debug("Reading Description After Recording : Success");
            return 0;
        }

        private bool disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes any later call a no-op. Only the first call with disposing true
        /// releases anything.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (_dataSetForStructures != null) _dataSetForStructures.Dispose();
                    _dataSetForStructures = null;

                    if (_dataSetForUploadTables != null) _dataSetForUploadTables.Dispose();
                    _dataSetForUploadTables = null;

                    if (_dataSetForDownloadTables != null) _dataSetForDownloadTables.Dispose();
                    _dataSetForDownloadTables = null;

                    // DoEvents processes pending Windows Forms messages here, so other UI event
                    // handlers can run partway through disposal. Each of these points then waits
                    // 50 ms.
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);

                    _bdcDataTable = null;

                    _bdcDataTable1 = null;

                    _catBdcDataTable = null;

                    _downloadTable = null;

                    // The description table is disposed first and only set to null after the next
                    // message pump.
                    if (_bdcDataDescTable != null) _bdcDataDescTable.Dispose();

                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);

                    _bdcDataDescTable = null;

                    _bdcMsgColl = null;

                    _bdcMsgCollTable = null;

                    _cntsVarsStructureTable = null;

                    _catDpFldTable = null;

                    _catDpForTable = null;

                    _catDpProTable = null;

                    _catDpTabTable = null;

                    _catParamsTable = null;

                    _catVarsTable = null;

                    _catVerbsTable = null;

                    _rfcSpaGpaTable = null;

                    _logObject = null;

                    _msgId = null;

                    _msgV1 = null;

                    _msgNo = null;

                    _msgV2 = null;

                    _log = null;

                    _extendedLog = null;

                    _sVarsString = null;

                    _rfcDbOptTable = null;

                    _rfcDbFldTable = null;

                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                disposed = true;
            }
        }

        /// <summary>
        /// This method parses and retrieves the extended log string that is generated by SAP
        /// </summary>
        /// <returns>Extended log string</returns>
        internal string GetExtendedLog(SapConnector pobjConnector)
        {
            objLog.Debug("Creating the extended log");

            string strLog = string.Empty;

            // Runs from row 0 to RowCount - 1, so an empty message table yields an empty string.
            for (int i = 0; i <= _bdcMsgCollTable.RowCount - 1; i++)
            {
                DalbeTia.Proxies.SAPContext.MESSTABStructure bdcMsg = DalbeTia.Proxies.SAPContext.GetRfcObject<DalbeTia.Proxies.SAPContext.MESSTABStructure>(pobjConnector.SapConnectionObj.IsUnicode);
                bdcMsg = _bdcMsgCollTable[i];

                // An empty text argument makes FormatMessage look up each message's text in T100
                // instead of using a supplied text.
                string strmsg = FormatMessage(pobjConnector, bdcMsg.MSGID, bdcMsg.MSGNR, String.Empty, bdcMsg.MSGV1, bdcMsg.MSGV2, bdcMsg.MSGV3, bdcMsg.MSGV4, bdcMsg.MSGTYP);

                // Each message becomes one line of the form "- text" followed by
                // Environment.NewLine.
                strLog += "- " + strmsg + Environment.NewLine;
            }
            objLog.Debug("Creating the extended log : Success");
            return strLog;
        }

        /// <summary>
        /// Static; it reconnects in the same way as ReadDescriptionAfterRecording: close, wait one
        /// second, reopen with no GUI. Both lists are passed unchanged to ReadDataType, and its
        /// array is returned as is.
        /// </summary>
        public static string[] RetriveDatTypes(SapConnector pobjConnector, List<string> strFnam, List<string> strTable)
        {

            //Refresh the connection 
            pobjConnector.SapConnectionObj.Close();
            System.Threading.Thread.Sleep(1000);

            pobjConnector.AdvanceProperties.LaunchGui = LaunchGui.No;
            pobjConnector.OpenConnection();

            //RFC's constructor was modified to accept a connection object in 3.0
            SapDescriptions enuSapDescriptions = new SapDescriptions(pobjConnector.SapConnectionObj);

            string[] dic;
            dic = enuSapDescriptions.ReadDataType(strFnam, strTable);
            return dic;
        }

        /// <summary>
        /// This function parses and replaces &1, &2, &3 and &4 fields of an SAP text message before sending it to the C# application
        /// </summary>
        /// <param name="pobjSapConnector">R3Connection Object</param>
        /// <param name="msgid">SAP message id</param>
        /// <param name="msgno">SAP message no</param>
        /// <param name="strMsgtx">SAP message text</param>
        /// <param name="msgv1">SAP message variable 1</param>
        /// <param name="msgv2">SAP message variable 2</param>
        /// <param name="msgv3">SAP message variable 3</param>
        /// <param name="msgv4">SAP message variable 4</param>
        /// <param name="msgtyp">SAP message type</param>
        /// <returns>Formatted SAP text message</returns>
        internal string FormatMessage(SapConnector pobjSapConnector, string msgid, string msgno, string strMsgtx, string msgv1, string msgv2, string msgv3, string msgv4, string msgtyp)
        {
            // The steps run in order. An empty text, which includes the "Debug" case since that
            // branch ends by clearing the text, is read from T100 or replaced by a fallback. Then
            // &1 to &4 are filled, and then any bare & is filled in order from msgv1 to msgv4.
            objLog.Debug("Formatting the message for debug mode or batch input mode");
            string strLang = string.Empty;

            SapDescriptions enuDescription = null;

            try
            {
                strLang = pobjSapConnector.SapConnectionObj.Language;
                // The language is upper-cased before it goes into the SPRSL condition of the T100
                // query.
                strLang = strLang.ToUpperInvariant();

                if (strMsgtx == "Debug")
                {
                    //If BAPI Param is debug flag
                    strMsgtx = msgtyp + ":" + msgid + "-" + msgno + " (" + msgv1.Trim() + ", " + msgv2.Trim() + ", " + msgv3.Trim() + ", " + msgv4.Trim() + ")." + DalbeTia.ResourceFiles.MyResource.IDS_EnableMT;
                    strMsgtx = String.Empty;

                }

                if (String.IsNullOrEmpty(strMsgtx))
                {
                    if (String.IsNullOrEmpty(msgid.Trim()))
                    {
                        // A blank message id together with number "000" or a blank number returns
                        // the resource text at once, skipping the lookup and the placeholder
                        // filling.
                        if (msgno == "000" || String.IsNullOrEmpty(msgno.Trim()))
                        {
                            strMsgtx = DalbeTia.ResourceFiles.MyResource.IDS_NoMsgRetFromSAP;
                            return strMsgtx;
                        }
                    }

                    string wc;

                    try
                    {
                        // Single quotes in each value are doubled as in an SQL string literal, so
                        // that an id such as O'K becomes 'O''K' and stays one literal inside the
                        // condition.
                        wc = "SPRSL = '" + strLang.Replace("'", "''") + "'" + " AND ARBGB = '" + msgid.Replace("'", "''") + "'" + " AND MSGNR = '" + msgno.Replace("'", "''") + "'";

                        //RFC's constructor was modified to accept a connection object in 3.0
                        enuDescription = new SapDescriptions(pobjSapConnector.SapConnectionObj);

                        // Reads the TEXT column of table T100 for the given language, message
                        // class and number.
                        strMsgtx = enuDescription.ReadDescFromTable("TEXT", "T100", wc);

                        if (String.IsNullOrEmpty(strMsgtx))
                        {
                            // An empty result is replaced by the resource text followed by
                            // id-number and the four variables. For example: id "V1", number
                            // "045", variables "10","","","" gives "... V1-045 (10, , , )".
                            strMsgtx = DalbeTia.ResourceFiles.MyResource.IDS_AuthMissingToT100 + " " + msgid + "-" + msgno + " (" + msgv1.Trim() + ", " + msgv2.Trim() + ", " + msgv3.Trim() + ", " + msgv4.Trim() + ")";
                        }
                    }
                    catch
                    {
                        // A failed lookup produces the same fallback text as an empty result and
                        // is logged as an error instead of being thrown.
                        strMsgtx = DalbeTia.ResourceFiles.MyResource.IDS_AuthMissingToT100 + " " + msgid + "-" + msgno + " (" + msgv1.Trim() + ", " + msgv2.Trim() + ", " + msgv3.Trim() + ", " + msgv4.Trim() + ")";
                        objLog.Error("Exception found" + strMsgtx);
                    }
                }

                //Replace &1, &2, &3 and &4 with msgv1, msgv2, msgv3 and msgv4 respectively
                if (strMsgtx.IndexOf("&1") > -1 || strMsgtx.IndexOf("&2") > -1 || strMsgtx.IndexOf("&3") > -1 || strMsgtx.IndexOf("&4") > -1)
                {
                    // Only the first occurrence of each numbered placeholder is replaced. For
                    // example, "Order &1 saved in &2" with msgv1 "4711" and msgv2 "X" becomes
                    // "Order 4711 saved in X".
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&1", msgv1.Trim());
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&2", msgv2.Trim());
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&3", msgv3.Trim());
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&4", msgv4.Trim());

                    //For msgid = PG and msgno = 126, the version info also uses $1, $2 and $3
                    if (msgid.Equals("PG", StringComparison.InvariantCultureIgnoreCase) && msgno.Equals("126", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The $1 to $3 markers are filled only for message PG 126, and only inside
                        // this block, that is when the text also held a numbered & placeholder.
                        strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "$1", msgv1.Trim());
                        strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "$2", msgv2.Trim());
                        strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "$3", msgv3.Trim());
                    }
                }

                if (strMsgtx.IndexOf("&") > -1)
                {
                    // Any remaining bare & is filled by position, one variable per &. For example,
                    // "& of &" with msgv1 "3" and msgv2 "5" becomes "3 of 5". After the numbered
                    // pass above, msgv1 can therefore appear twice.
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&", msgv1.Trim());
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&", msgv2.Trim());
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&", msgv3.Trim());
                    strMsgtx = this.ReplaceFirstOccurance(strMsgtx, "&", msgv4.Trim());

                }

                objLog.Debug("Formatting the message for debug mode or batch input mode : Success");

            }
            finally
            {
                // The SapDescriptions object is created only for a T100 lookup and is disposed
                // here on every exit path, early return included.
                if (enuDescription != null)
                {
                    enuDescription.Dispose();
                    enuDescription = null;
                }
                strLang = null;
            }
            return strMsgtx;

        }
        /// <summary>
        /// This function replaces a string inside of a larger string 
        /// </summary>
        /// <param name="pstrBase">Base string</param>
        /// <param name="strOld">String to be searched and replaced</param>
        /// <param name="strNew">String which replaces the searched string</param>
        /// <returns>Modified string</returns>
        private string ReplaceFirstOccurance(string pstrBase, string strOld, string strNew)
        {
            // Replaces only the first match, using remove then insert at the same index. For
            // example, ("a&b&", "&", "X") gives "aXb&". If there is no match, the string is
            // returned unchanged.
            int intStart = -1;
            intStart = pstrBase.IndexOf(strOld);

            if (intStart > -1)
            {
                pstrBase = pstrBase.Remove(intStart, strOld.Length);
                pstrBase = pstrBase.Insert(intStart, strNew);
            }
            return pstrBase;
        }
    }
}
