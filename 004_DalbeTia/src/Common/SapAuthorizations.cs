/*
 * Checks transaction authorizations through one SAPContext proxy built from the caller's
 * connection. CheckRfcABAP4Authorization tries to start a transaction through
 * ABAP4_CALL_TRANSACTION, returns a numeric code, and also writes the shared RfcABAP4Authorization
 * flag in SAPUtility. CheckTxnAuthorization runs AUTHORITY_CHECK only for CL02 and returns a
 * boolean. Both methods turn exceptions into results instead of throwing. Dispose only drops the
 * proxy reference, and the connection stays with the caller.
 */
using System;
using ERPConnect;

namespace DalbeTia.Common
{
    using System.Reflection;
    using log4net;
    using DalbeTia.Proxies;

    /// <summary>
    /// Implements SAP Authorization Checks
    /// </summary>
    public class SapAuthorizations : IDisposable
    {
        #region [ Class level variable ]

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The sap context
        /// </summary>
        private SAPContext mobjProxy;

        /// <summary>
        /// Set by the first Dispose call, so a repeated call or the finalizer does no further work.
        /// </summary>
        private bool disposed;
        #endregion

        #region [ Constructor Function ]
        /// <summary>
        /// Parameterised constructor accepts R3Connection object and Initialize sapcontext object
        /// </summary>
        /// <param name="pobjConnection">R3Connection object</param>
        public SapAuthorizations(R3Connection pobjConnection)
        {
            // The proxy is created once here and shared by both checks for the lifetime of the
            // instance.
            objLog.Debug(@"Constructor Sap Authorization called, initializing connection object");
            this.mobjProxy = new SAPContext(pobjConnection);
        }
        //---------------------------------- Constructor End------------------------------//

        #endregion

        #region [ Dispose ]

        /// <summary>
        /// Finalizes an instance of the <see cref="SapAuthorizations" /> class.
        /// Destructor for SapAuthorizations
        /// </summary>
        ~SapAuthorizations()
        {
            // The finalizer passes false, so it skips releasing the proxy reference and only marks
            // the instance as disposed.
            this.Dispose(false);
        }

        /// <summary>
        /// Disposes the instance of the <see cref="SapAuthorizations" /> class
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after an explicit Dispose avoids a second pass through
            // Dispose(false).
            GC.SuppressFinalize(this);
        }

        #endregion [ Dispose ]

        #region [ CheckRfcABAP4Authorization-TRFC ]

        /// <summary>
        /// To check the Rfc ABAP authorization
        /// </summary>
        public short CheckRfcABAP4Authorization(string strTxnCode)
        {
            objLog.Debug(@"Checking RFC abap authorization");
            // The return codes are 0 when the call raised nothing, 7 when the exception text is
            // TCODE_INVALID in any letter case, and 5 for any other failure.
            short sngABAP4Authorization = 0;
            string ERPException = string.Empty;

            SAPContext.BDCDATAStructure objStructure = SAPContext.GetRfcObject<SAPContext.BDCDATAStructure>(false, mobjProxy.Connection.IsUnicode);
            SAPContext.BDCDATATable tblBdcData = SAPContext.GetRfcObject<SAPContext.BDCDATATable>(false, mobjProxy.Connection.IsUnicode);
            SAPContext.MESSTABTable messtab = SAPContext.GetRfcObject<SAPContext.MESSTABTable>(mobjProxy.Connection.IsUnicode);
            SAPContext.SPAGPA_TABTable spagpaTab = SAPContext.GetRfcObject<SAPContext.SPAGPA_TABTable>(mobjProxy.Connection.IsUnicode);

            // The whole batch-input table sent to SAP is this one row, with DYNBEGIN set and no
            // program or screen filled in.
            objStructure = tblBdcData.AddRow();
            objStructure.DYNBEGIN = "X"; // Bdc dynpro

            try
            {
                int auth;
                // Mode N runs without displaying screens, and update mode S is synchronous. The
                // auth output is ignored: only whether an exception is raised decides the result.
                this.mobjProxy.ABAP4_CALL_TRANSACTION(
                    out auth,
                    "N",
                    " ",
                    strTxnCode,
                    "S",
                    messtab,
                    spagpaTab,
                    tblBdcData);
            }
            catch (ERPException ex)
            {
                objLog.Error("ERP exception found", ex);
                // The ABAP exception name is preferred over the message, because the check below
                // compares it against names such as TCODE_INVALID.
                ERPException = string.IsNullOrEmpty(ex.ABAPException) ? ex.Message : ex.ABAPException;
            }
            catch (Exception genEx)
            {
                objLog.Error("Exception found", genEx);
                ERPException = genEx.Message;
            }

            // Check ABAP authorization
            if (ERPException.ToUpperInvariant() == "TCODE_INVALID")
            {
                // The shared flag in SAPUtility is overwritten on every call, so the most recently
                // checked transaction decides its value.
                SAPUtility.RfcFunctionsAvailableObject.RfcABAP4Authorization = false;
                sngABAP4Authorization = 7;
            }
            else if (string.IsNullOrEmpty(ERPException))
            {
                SAPUtility.RfcFunctionsAvailableObject.RfcABAP4Authorization = true;
                sngABAP4Authorization = 0;
            }
            else
            {
                SAPUtility.RfcFunctionsAvailableObject.RfcABAP4Authorization = false;
                sngABAP4Authorization = 5;
            }

            objLog.Debug(@"RFC abap authorization: " + sngABAP4Authorization);
            return sngABAP4Authorization;
        }

        #endregion

        #region [ CheckTxnAuthorization ]

        /// <summary>
        /// To check the transaction authorization
        /// </summary>
        public bool CheckTxnAuthorization(string strTxnCode)
        {
            // The result starts as authorized. Only CL02 is actually checked, so any other
            // transaction code returns true without a call to SAP.
            objLog.Debug(@"Checking transaction authorization");
            bool preturn = false;
            string ERPException = string.Empty;

            // initializing
            preturn = true;

            // Transaction CL02 Authorization for Change backup classification
            // ACTVT - Activity, value 02.
            // BGRKP - Object class of backup copies
            // "C_KLAH_BKP" for Batch classification
            // USER - Person responsible for change, Login User Name
            // AUTHORITY_CHECK only for CL02
            try
            {
                // A null strTxnCode throws here and is caught by the general catch, which makes
                // the result false.
                if (strTxnCode.ToUpperInvariant() == "CL02")
                {
                    // The user passed to the check is the connection's user name, upper-cased.
                    this.mobjProxy.AUTHORITY_CHECK(
                        "BGRKP",
                        "ACTVT",
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        "C_KLAH_BKP",
                        this.mobjProxy.Connection.UserName.ToUpperInvariant(),
                        string.Empty,
                        "02",
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty);
                }
            }
            catch (ERPException ex)
            {
                objLog.Error("ERP exception found", ex);
                ERPException = string.IsNullOrEmpty(ex.ABAPException) ? ex.Message : ex.ABAPException;
            }
            catch (Exception genEx)
            {
                objLog.Error("Exception found", genEx);
                ERPException = genEx.Message;
            }
            finally
            {
                // This runs after either catch. Any exception text other than USER_IS_AUTHORIZED,
                // compared case-insensitively, denies access, while a call that returns normally
                // keeps the result true.
                if (!string.IsNullOrEmpty(ERPException) && ERPException.ToUpperInvariant() != "USER_IS_AUTHORIZED")
                {
                    preturn = false;
                }
                ERPException = null;
            }

            objLog.Debug(@"Checking transaction authorization: " + preturn);
            return preturn;
        }

        #endregion

        /// <summary>
        /// Dispose method for SapAuthorizations
        /// </summary>
        /// <param name="disposing">To determine whether the call is from dispose method or destructor</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Only the Dispose() path drops the proxy reference. The connection itself is not
                // closed here.
                if (disposing)
                {
                    // Dispose managed resources
                    this.mobjProxy = null;
                }

                this.disposed = true;
            }
        }
    }
}
