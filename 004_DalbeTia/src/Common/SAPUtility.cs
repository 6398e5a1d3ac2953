/*
 * Checks which remote function modules an SAP system offers over an ERPConnect connection and
 * records the results in shared static state: flags on RfcFunctionsAvailableObject and the chosen
 * module names in SAPContext's static name fields. Each check asks RFC_GET_FUNCTION_INTERFACE for
 * a module's interface and treats any exception as the module being absent, so callers get
 * booleans rather than errors. The WFM checks try a /WINSHTLQ/ module first and fall back to the
 * /WINSHTL/ one. Helper methods build a numeric client version from the assembly file version,
 * reduce a kernel release string to its digits, fetch a recording trace, and test the patch level
 * through CAT_TCD_CAL.
 */
using ERPConnect;
using System;
using System.Reflection;
using System.Text;

namespace DalbeTia.Common
{
    using log4net;
    using DalbeTia.Proxies;

    /// <summary>
    /// Implements SAP utility functionalities
    /// </summary>
    public class SAPUtility
    {
        #region [ Variable Declaration ]

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region [ Public Properties ]

        #region RfcFunctionsAvailableObject
        /// <summary>
        /// It is used to identify whether the RFC function modules are in available
        /// </summary>
        public static RfcFunctionsAvailable RfcFunctionsAvailableObject;
        #endregion

        /// <summary>
        /// Gets or sets LogonError
        /// </summary>
        public string LogonError { get; set; }

        #region [ FirstLogon ]
        /// <summary>
        /// Backing field for FirstLogon. Because it is static it is shared by the whole process,
        /// and it starts as true until a caller sets it.
        /// </summary>
        private static bool _firstLogon = true;

        /// <summary>
        /// Gets or sets FirstLogon
        /// </summary>
        public static bool FirstLogon
        {
            get
            {
                return _firstLogon;
            }

            set
            {
                _firstLogon = value;
            }
        }
        #endregion

        #endregion

        #region [ Methods ]

        #region [ Set Available Function Modules ]

        #region SetAvailableFunctions
        /// <summary>
        /// Checks for the available function modules for Shuttle Connector
        /// </summary>
        /// <param name="pobjConnection">The R3Connection object</param>
        public static void SetAvailableFunctions(R3Connection pobjConnection)
        {
            // Runs four independent checks in a fixed order. Each one writes only its own flag on
            // the shared RfcFunctionsAvailableObject, so a missing module clears its own flag and
            // the remaining modules are still checked.
            objLog.Debug(@"Checking for available Function modules");
            SAPContext objProxy = null;
            string strLanguage = null;

            // Check for Talberen's RFC_READ_TABLE
            #region [ WINSHTL_RFC_READ_TABLE ]

            try
            {
                // to check the function modules. it is called while login.
                strLanguage = pobjConnection.Language.Trim().ToUpperInvariant();
                // One proxy over the caller's connection serves all four checks. The language
                // passed to each lookup is the connection's language trimmed and upper-cased, so
                // "en" becomes "EN".
                objProxy = new SAPContext(pobjConnection);

                // Only whether the interface lookup succeeds matters, and the returned parameter
                // table is discarded. Any exception, whether the module is missing or the call
                // fails, is caught below and sets the flag to false.
                objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTL/TXC_RFC_READ_TABLE", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                RfcFunctionsAvailableObject.TxRfcReadTable = true;
            }
            catch
            {
                objLog.Warn("Talberen rfc read table function module is not available");
                RfcFunctionsAvailableObject.TxRfcReadTable = false;
            }
            #endregion

            // Check for RFC_CALL_TRANSACTION
            #region [ RFC_CALL_TRANSACTION ]
            try
            {
                // This check and the ones after it reuse the objProxy and strLanguage set in the
                // first try block.
                objProxy.RFC_GET_FUNCTION_INTERFACE("RFC_CALL_TRANSACTION", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                RfcFunctionsAvailableObject.RfcCallTransaction = true;
            }
            catch
            {
                objLog.Warn("rfc call transaction function module is not available");
                RfcFunctionsAvailableObject.RfcCallTransaction = false;
            }
            #endregion

            #region [ RFC_CALL_TRANSACTION_USING ]

            try
            {
                // This module is checked separately from RFC_CALL_TRANSACTION, so either flag can
                // be true without the other.
                objProxy.RFC_GET_FUNCTION_INTERFACE("RFC_CALL_TRANSACTION_USING", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                RfcFunctionsAvailableObject.RfcCallTransaction_using = true;
            }
            catch
            {
                objLog.Warn("rfc call transaction function module is not available");
                RfcFunctionsAvailableObject.RfcCallTransaction_using = false;
            }
            #endregion

            // The inner catch handles the lookup failure. The outer try only exists so that the
            // finally clears the locals after this last check.
            try
            {
                #region Check for Talberen's Function Module - 0001
                try
                {
                    objProxy.RFC_GET_FUNCTION_INTERFACE("Z_WS_TX_FM_0001", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                    RfcFunctionsAvailableObject.Z_WS_TX_FM_0001 = true;
                }
                catch
                {
                    objLog.Warn("rfc call transaction function module is not available");
                    RfcFunctionsAvailableObject.Z_WS_TX_FM_0001 = false;
                }
                #endregion
            }
            finally
            {
                // Clearing these locals only drops references and does not close the R3Connection,
                // which stays with the caller.
                objProxy = null;
                strLanguage = null;
            }

            // This is logged as success even when every check failed, because failures are
            // recorded in the flags rather than thrown.
            objLog.Debug(@"Checking for available Function modules : Success");
        }
        #endregion

        #region SetAvailableFunctionsWFM
        /// <summary>
        /// Determines whether FM is available or not
        /// </summary>
        /// <param name="pobjConnection">an R3connection object</param>
        /// <param name="blnRecord">flag that indicates whether the wfm is record or not</param>
        /// <returns>true if FM is available, false if FM is unavailable.</returns>
        public static bool SetAvailableFunctionsWFM(R3Connection pobjConnection, bool blnRecord)
        {
            // blnRecord selects which module family is checked. With true, the method looks for
            // TRC_TX_RECORD and stores the name it finds in SAPContext.strRecordWFM. With false,
            // it looks for TRN_TX_RUN and stores the name in SAPContext.strRunWFM.
            objLog.Debug(@"Checking for available Function modules");
            string strLanguage = null;
            bool blnRetValue = false;
            SAPContext objProxy = null;

            // This try has only a finally, so exceptions from reading the language or building the
            // proxy reach the caller. Only the version call and the interface lookups are caught
            // inside.
            try
            {
                if (blnRecord)
                {
                    strLanguage = pobjConnection.Language.Trim().ToUpperInvariant();
                    objProxy = new SAPContext(pobjConnection);

                    #region [ WINSHTLQ_QRE_RFC_GETVER ]
                    try
                    {
                        // The version handshake sends the value from GetClientVersion, for example
                        // 3524. The patch level it returns is not used, and a failure here is only
                        // logged, so the lookup below still runs.
                        int iClientVersion = SAPUtility.GetClientVersion();
                        int iSAPPatchLevel;
                        objProxy._SYDERENQ_QRE_RFC_GETVER(out iSAPPatchLevel, iClientVersion);
                    }
                    catch
                    {
                        objLog.Warn(@"WINSHTLQ_QRE_RFC_GETVER not avaialble on server");
                    }
                    #endregion

                    try
                    {
                        // The /WINSHTLQ/ module is tried first. Its name is stored only after the
                        // lookup succeeds, so a failed lookup leaves strRecordWFM unchanged.
                        objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTLQ/TRC_TX_RECORD", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                        SAPContext.strRecordWFM = "/WINSHTLQ/TRC_TX_RECORD";
                        blnRetValue = true;
                    }
                    catch
                    {
                        try
                        {
                            // This is the fallback to the /WINSHTL/ variant. If both lookups
                            // throw, the method returns false and strRecordWFM keeps its earlier
                            // value.
                            objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTL/TRC_TX_RECORD", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                            SAPContext.strRecordWFM = "/WINSHTL/TRC_TX_RECORD";
                            blnRetValue = true;
                        }
                        catch
                        {
                            objLog.Warn(@"rfc call transaction function module is not available");
                            blnRetValue = false;
                        }
                    }
                }
                else
                {
                    // This branch follows the same order as the record branch: language, proxy,
                    // version handshake, then the two lookups. It applies that order to the run
                    // module.
                    strLanguage = pobjConnection.Language.Trim().ToUpperInvariant();
                    objProxy = new SAPContext(pobjConnection);

                    #region [ WINSHTLQ_QRE_RFC_GETVER ]
                    try
                    {
                        int iClientVersion = SAPUtility.GetClientVersion();
                        int iSAPPatchLevel;
                        objProxy._SYDERENQ_QRE_RFC_GETVER(out iSAPPatchLevel, iClientVersion);
                    }
                    catch
                    {
                        objLog.Warn(@"WINSHTLQ_QRE_RFC_GETVER not avaialble on server");
                    }
                    #endregion

                    // Check /WINSHTLQ/TRN_TX_RUN
                    try
                    {
                        // The /WINSHTLQ/ run module is preferred. strRunWFM is written only when
                        // this lookup succeeds, so it records which variant was found.
                        objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTLQ/TRN_TX_RUN", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                        SAPContext.strRunWFM = "/WINSHTLQ/TRN_TX_RUN";
                        blnRetValue = true;
                    }
                    catch
                    {
                        try
                        {
                            // This is the fallback to the /WINSHTL/ run module, which is reached
                            // only when the /WINSHTLQ/ lookup threw.
                            objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTL/TRN_TX_RUN", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                            SAPContext.strRunWFM = "/WINSHTL/TRN_TX_RUN";
                            blnRetValue = true;
                        }
                        catch
                        {
                            objLog.Warn(@"rfc call transaction function module is not available");
                            blnRetValue = false;
                        }
                    }
                }
            }
            finally
            {
                objProxy = null;
                strLanguage = null;
            }

            // The result is true when either variant of the selected module was found, and false
            // when both lookups failed.
            return blnRetValue;
        }
        #endregion

        /// <summary>
        /// To check whether the available function returns require data
        /// </summary>
        /// <param name="pobjConnection">an R3Connection object</param>
        /// <returns>true if the FM is available, otherwise it returns false</returns>
        public static bool SetAvailableF4WFM(R3Connection pobjConnection)
        {
            // Unlike SetAvailableFunctionsWFM, the whole body sits in one try with a catch. A
            // failure to read the language or to build the proxy therefore also returns false
            // instead of propagating.
            objLog.Debug(@"Checking for available Function modules");
            string strLanguage = null;
            bool blnRetValue = false;
            SAPContext objProxy = null;

            try
            {
                strLanguage = pobjConnection.Language.Trim().ToUpperInvariant();
                objProxy = new SAPContext(pobjConnection);

                #region [ WINSHTLQ_QRE_RFC_GETVER ]
                try
                {
                    int iClientVersion = SAPUtility.GetClientVersion();
                    int iSAPPatchLevel;
                    // A failure in the version handshake is swallowed here, so it cannot make the
                    // F4 check fail.
                    objProxy._SYDERENQ_QRE_RFC_GETVER(out iSAPPatchLevel, iClientVersion);
                }
                catch
                {
                    objLog.Warn(@"WINSHTLQ_QRE_RFC_GETVER not avaialble on server");
                }
                #endregion

                // Check TRN_TX_F4_106
                objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTLQ/TRN_TX_F4_106", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                // This line is reached only if the /WINSHTLQ/TRN_TX_F4_106 lookup did not throw.
                // There is no /WINSHTL/ fallback for this module and no name is stored.
                blnRetValue = true;
            }
            catch
            {
                objLog.Warn(@"rfc call transaction function module is not available");
                blnRetValue = false;
            }
            finally
            {
                objProxy = null;
                strLanguage = null;
            }

            return blnRetValue;
        }

        /// <summary>
        /// Sets the available date FM.
        /// </summary>
        /// <param name="pobjConnection">an R3connection object</param>
        /// <returns>true if it the connection details are obtained, otheriwse false</returns>
        public static bool SetAvailableDateFM(R3Connection pobjConnection)
        {
            // This method checks only /WINSHTLQ/TRN_USER_FORMAT, with no version handshake and no
            // fallback. Any exception, including one from reading the language, returns false.
            objLog.Debug(@"Checking for available Function modules");
            string strLanguage = null;
            bool blnRetVal = false;
            SAPContext objProxy = null;
            
            try
            {
                strLanguage = pobjConnection.Language.Trim().ToUpperInvariant();
                objProxy = new SAPContext(pobjConnection);

                // Check /WINSHTLQ/TRN_USER_FORMAT
                objProxy.RFC_GET_FUNCTION_INTERFACE("/WINSHTLQ/TRN_USER_FORMAT", strLanguage, " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(pobjConnection.IsUnicode));
                blnRetVal = true;
            }
            catch
            {
                objLog.Warn(@"rfc call transaction function module is not available");
                blnRetVal = false;
            }
            finally
            {
                objProxy = null;
                strLanguage = null;
            }

            return blnRetVal;
        }
        #endregion

        /// <summary>
        /// Calculates the client version from the assembly file version:
        /// the first part, the second part and the first two digits of the third part.
        /// </summary>
        /// <returns>client version as an integer</returns>
        public static int GetClientVersion()
        {
            int iClientVersion;
            // The indexer [0] requires the executing assembly to carry an AssemblyFileVersion
            // attribute; without one it throws an IndexOutOfRangeException.
            string strVersion = ((AssemblyFileVersionAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0]).Version;
            if (!string.IsNullOrEmpty(strVersion))
            {
                // The version must have at least three dot-separated parts, and the third part
                // must have at least two characters. Otherwise the indexing or Substring below
                // throws.
                string[] strSplitVersion = strVersion.Split('.');

                int iProductVersion;
                // If TryParse fails, the value stays 0, which still adds the digit 0 to the
                // concatenation.
                int.TryParse(strSplitVersion[0], out iProductVersion);

                int iMajorVersion;
                int.TryParse(strSplitVersion[1], out iMajorVersion);

                // The parts are joined as text and then parsed. "3.5.2401.0" gives "3" + "5" +
                // "24" = "3524", so the result is 3524. A two-digit middle part, as in
                // "3.12.2401.0", gives 31224.
                int.TryParse(iProductVersion.ToString() + iMajorVersion.ToString() + strSplitVersion[2].Substring(0, 2), out iClientVersion);
            }
            else
            {
                // An empty version string yields 0 rather than an exception.
                return iClientVersion = 0;
            }

            return iClientVersion;
        }

        /// <summary>
        /// Gets the kernel release number of the sap gui.
        /// </summary>
        /// <param name="pstrKernelRelease">is the transaction kernel release</param>
        /// <returns>Returns the sap gui version.</returns>
        public static string GetKernelReleaseNumber(string pstrKernelRelease)
        {
            // Keeps only the characters 0 to 9, in their original order, so "7.40 SP 2" becomes
            // "7402". Input with no digits gives an empty string, and a null argument throws in
            // the foreach.
            objLog.Debug(@"Getting the kernel release of the SAP gui");
            string strSapGuiVersion = string.Empty;
            foreach (char c in pstrKernelRelease)
            {
                if (c >= '0' && c <= '9')
                    strSapGuiVersion += c;
            }
            objLog.Debug(@"Kernel release of the SAP gui: " + strSapGuiVersion);
            return strSapGuiVersion;
        }

        /// <summary>
        /// Gets the Trace for the specified txr.
        /// </summary>
        /// <param name="objConn">a connection object which is used for connection to SAP</param>
        /// <param name="strType">the type of trace required</param>
        /// <param name="strPurpose">the purpose of the trace</param>
        /// <param name="strTxrID">the transaction recording id</param>
        /// <returns>the received trace for the specified txr</returns>
        public static string GetWFMTrace(R3Connection objConn, string strType, string strPurpose, string strTxrID)
        {
            // Any failure, including in the fallback attempt, is caught below and only logged, so
            // the caller receives an empty string rather than an exception.
            StringBuilder strBuildTrace = new StringBuilder();
            try
            {
                SAPContext objProxy = new SAPContext(objConn);
                SAPContext.DATA4010Table retTrace = new SAPContext.DATA4010Table();
                try
                {
                    // The shared SAPContext.strTraceWFM is set before each attempt, so afterwards
                    // it holds the name of the variant tried last, whether or not that call
                    // succeeded.
                    SAPContext.strTraceWFM = "/WINSHTLQ/TRN_TX_TRACE_EXTRACT";
                    // The recording id is upper-cased before it is sent. retTrace is filled in
                    // place by the call.
                    objProxy._SYDEREN_TRN_TX_TRACE_EXTRACT(strPurpose, strType, strTxrID.ToUpper(), retTrace);
                }
                catch
                {
                    // This fallback runs only when the /WINSHTLQ/ call throws. An exception here
                    // goes to the outer catch.
                    SAPContext.strTraceWFM = "/WINSHTL/TRN_TX_TRACE_EXTRACT";
                    objProxy._SYDEREN_TRN_TX_TRACE_EXTRACT(strPurpose, strType, strTxrID.ToUpper(), retTrace);
                }

                if (retTrace.RowCount > 0)
                {
                    for (int intRecordCnt = 0; intRecordCnt < retTrace.RowCount; intRecordCnt++)
                    {
                        // Each returned row's WA text becomes one line, so three rows give three
                        // lines, each ended by a line break.
                        strBuildTrace.AppendLine(retTrace.Rows[intRecordCnt].WA);
                    }
                }
            }
            catch(Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                objLog.Warn(ex.StackTrace);
            }

            return strBuildTrace.ToString();
        }

        /// <summary>
        /// To check whether Patch 24 is installed or not.
        /// </summary>
        /// <param name="objConn">an R3 object</param>
        /// <returns>True - If patch 24 is installed.</returns>
        public static bool CheckPatch24(R3Connection objConn)
        {
            // Calls CAT_TCD_CAL in test mode with empty input tables. The result counts as patched
            // only when the write-trace and important-warning outputs are blank and the version
            // output is exactly "000". Any exception returns false.
            objLog.Debug(@"Check if Patch 24 installed or not.");
            bool updated = false;

            try
            {
                objLog.Debug(@"Initializing CheckPatch24");

                // pstrVersion is a string because pintVersion returns a Dezimalin the ZCAT_TCD_CAL function.
                string pstrWriteTrace = string.Empty;
                // The version is compared below as text with Equals, which is ordinal and exact,
                // so "0" or "000 " would not match "000".
                string pstrVersion = string.Empty;
                string pstrImportantWarn = string.Empty;
                string pstrRelNotes = string.Empty;
                string pstrWarnings = string.Empty;
                string pstrErrors = string.Empty;
                string pstrReserve = string.Empty;
                string pstrMessage = string.Empty;
                int pintSapPatch = 0;
                string pstrCtrlF = " ";
                string pstrCommit = "N";
                string pstrStat = "S";
                SAPContext objProxy = new SAPContext(objConn);
                // Every table is created for the connection's Unicode mode. The BDCDATA tables use
                // the GetRfcObject overload that takes an extra leading false.
                SAPContext.BDCDATATable tblBdcData1 = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(false, objConn.IsUnicode);
                SAPContext.BDCDATATable tblBdcData2 = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(false, objConn.IsUnicode);
                SAPContext.MESSTABTable messtab = SAPContext.GetRfcObject<SAPContext.MESSTABTable>(objConn.IsUnicode);
                SAPContext.BDCDATATable tblBdcCDHDRTable = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(false, objConn.IsUnicode);
                SAPContext.CNTDPFLDTable tblDpFields = SAPContext.GetRfcObject<SAPContext.CNTDPFLDTable>(objConn.IsUnicode);
                SAPContext.CNTDPFORTable tblDpForms = SAPContext.GetRfcObject<SAPContext.CNTDPFORTable>(objConn.IsUnicode);
                SAPContext.CNTDPPROTable tblDpProtocol = SAPContext.GetRfcObject<SAPContext.CNTDPPROTable>(objConn.IsUnicode);
                SAPContext.CNTDPTABTable tblDpTablesIn = SAPContext.GetRfcObject<SAPContext.CNTDPTABTable>(objConn.IsUnicode);
                SAPContext.CNTRLPARTable cntrlParam = SAPContext.GetRfcObject<SAPContext.CNTRLPARTable>(objConn.IsUnicode);
                SAPContext.CNTRLVARTable cntrlVars = SAPContext.GetRfcObject<SAPContext.CNTRLVARTable>(objConn.IsUnicode);
                SAPContext.CNTRLVERTable cntrlVersVar = SAPContext.GetRfcObject<SAPContext.CNTRLVERTable>(objConn.IsUnicode);
                SAPContext.CNTSVARSStructureTable cntrlVarSym = SAPContext.GetRfcObject<SAPContext.CNTSVARSStructureTable>(objConn.IsUnicode);
                SAPContext.FBPARTable tblOptionBdc = SAPContext.GetRfcObject<SAPContext.FBPARTable>(objConn.IsUnicode);

                #region [ ZCAT_TCD_CAL ]   // Check for patch level
                // Arguments are positional, so their order must match the proxy's signature. A new
                // GUID string is passed on every call, and all the out parameters are overwritten
                // by the call.
                objProxy.CAT_TCD_CAL(
                    out pstrWriteTrace,
                    out pstrVersion,
                    out pstrImportantWarn,
                    out pstrRelNotes,
                    out pstrWarnings,
                    out pstrErrors,
                    out pstrReserve,
                    out pstrMessage,
                    out pintSapPatch,
                    cntrlVarSym,
                    " ",
                    " ",
                    " ",
                    " ",
                    pstrCtrlF,
                    pstrCommit,
                    "X",   // Testmode
                    Guid.NewGuid().ToString(),
                    pstrStat,
                    "0000",
                    tblBdcData2,
                    messtab,
                    tblBdcData1,
                    tblDpFields,
                    tblDpForms,
                    tblDpProtocol,
                    tblDpTablesIn,
                    cntrlParam,
                    cntrlVars,
                    cntrlVersVar,
                    tblOptionBdc,
                    tblBdcCDHDRTable);
                #endregion

                // For example, a blank trace, a blank warning and version "000" give true, while
                // version "001" gives false. Trim on a null output would throw and fall into the
                // catch, which also gives false.
                if (string.IsNullOrEmpty(pstrWriteTrace.Trim()) && string.IsNullOrEmpty(pstrImportantWarn.Trim()) && pstrVersion.Equals("000"))
                {
                    updated = true;
                }
            }
            catch (Exception geEx)
            {
                updated = false;
                objLog.Warn(geEx.StackTrace);
            }


            // This line is reached both after success and after a caught exception, so the finish
            // message alone does not show which happened.
            objLog.Debug(@"Check if Patch 24 installed or not: finish");
            return updated;
        }

        #endregion

    }
}
