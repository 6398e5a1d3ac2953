/*
 * Wraps an ERPConnect SAP connection to run two remote operations on the SAP system: a per-user,
 * per-transaction access check and an audit-trail write. Each public method first asks the system
 * for the interface of the read-access module. It then calls the proxy method and maps the integer
 * return code or the ABAP exception name to a ShuttleConnectorResult. The access check also
 * records failures on the shared SapSystem's ErrDesc, while the audit write only returns its
 * result. Both methods turn the action letter into a description through GetActionDescription
 * before the call.
 */
using ERPConnect;
using log4net;
using DalbeTia.Proxies;
using DalbeTia.ResourceFiles;
using System;
using System.Reflection;



namespace DalbeTia.Common
{
    public class TalberenFnModules : IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call, so any later call, including the finalizer's, does
        /// nothing.
        /// </summary>
        bool disposed = false;
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private SAPContext mobjProxy;
        private SapSystem mobjSapSystem;

        /// <summary>
        /// Constructor
        /// Defaults to a Dialog RFC call
        /// </summary>
        /// <param name="pobjConnection"></param>
        public TalberenFnModules(R3Connection pobjConnection, SapSystem pobjSapSystem)
        {
            objLog.Debug("Talberen Function module constructor, initializing connection object");
            // Every RFC call in this class goes through this proxy; the SapSystem is kept only so
            // access-check errors can be written to its ErrDesc.
            mobjProxy = new SAPContext(pobjConnection);
            mobjSapSystem = pobjSapSystem;
        }

        /// <summary>
        /// Dispose Instantiated objects
        /// </summary>
        ~TalberenFnModules()
        {
            // The finalizer passes false, so it only marks the object disposed and leaves the
            // references alone.
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Once the references are released here the finalizer has nothing left to do, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// CheckWSUserAccess - Check if user has authentication on a talberen function modules
        /// </summary>
        /// <returns></returns>
        public ShuttleConnectorResult CheckWSUserAccess(string strTransactionCode, string strAction)
        {
            objLog.Debug("Checking User Authentication on talberen function modules");
            ShuttleConnectorResult pEnmResult = ShuttleConnectorResult.Successful;
            int accessResult = 0;
            try
            {
                // Fetching the interface acts as an existence probe: it fails before the real call
                // if the access module is not on the system.
                mobjProxy.RFC_GET_FUNCTION_INTERFACE("/SYDEREN/TXA_RFC_READ_ACCESS", mobjProxy.Connection.Language, " ",
                    SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(mobjProxy.Connection.IsUnicode));
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found in getting talberen rfc read access");
                // Without the access module on the system there is no access to check.
                ERPException e1 = ex as ERPException;
                // Only an ERPException carrying FU_NOT_FOUND counts as a missing module and lets
                // the user through; any other failure, ERP or not, is reported as an access
                // failure.
                if (e1 != null && e1.ABAPException == "FU_NOT_FOUND")
                {
                    return ShuttleConnectorResult.TAM_UserAccessPassed;
                }
                pEnmResult = ShuttleConnectorResult.TAM_UserAccessFailed;
                mobjSapSystem.ErrDesc.WriteError(Convert.ToInt16(pEnmResult), ex.Message);
                return pEnmResult;
            }
            

            string accessType;
            try
            {
                accessType = GetActionDescription(strAction);
                // The user name and transaction code are upper-cased before sending, so a code
                // typed as va01 is checked as VA01.
                mobjProxy._WINSHTL_TXA_RFC_READ_ACCESS(out accessResult, mobjProxy.Connection.Client, strAction, accessType, mobjProxy.Connection.UserName.ToUpperInvariant(), strTransactionCode.ToUpperInvariant());

            }
            catch (Exception ex)
            {
                objLog.Error("Exception found in talberen rfc read access call", ex);
                string strErrorCode = ex.Message;
                ERPException e2 = ex as ERPException;
                if (e2 != null)
                {
                    // The ABAP exception name is preferred for the switch below; when it is empty
                    // the message is used instead, and for a non-ERP exception the message is all
                    // there is.
                    strErrorCode = string.IsNullOrEmpty(e2.ABAPException)
                        ? e2.Message
                        : e2.ABAPException;
                }
                switch (strErrorCode)
                {
                    case "ACCESS_NOT_ALLOWED":
                        pEnmResult = ShuttleConnectorResult.TAM_UserAccessFailed;
                        break;
                    case "INVALID_TCODE":
                        pEnmResult = ShuttleConnectorResult.Bdc_InvalidTransaction;
                        break;
                    default:
                        // Authorisation failures on the function group carry no matching exception
                        // name, so they are recognised by a case-insensitive search of the message
                        // text.
                        if (ex.Message.IndexOf("no RFC authorization for function group /SYDEREN/TXAFUGR", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            pEnmResult = ShuttleConnectorResult.TAM_NotAuthorized;
                        }
                        else
                        {
                            pEnmResult = ShuttleConnectorResult.TAM_UnknownError;
                        }
                        break;
                }
                string errorMessage = null;
                // An invalid transaction gets a localised message naming the upper-cased code, and
                // other known results pass the raw message through. Unknown errors, or any result
                // whose message is empty, fall back to the generic resource text.
                if ((ex.Message.Length > 0) && pEnmResult == ShuttleConnectorResult.Bdc_InvalidTransaction)
                {
                    errorMessage = string.Format(MyResource.IDS_InvalidTransactionCode, strTransactionCode.ToUpperInvariant());
                }
                else if ((ex.Message.Length > 0) && pEnmResult != ShuttleConnectorResult.TAM_UnknownError)
                {
                    errorMessage = ex.Message;
                }
                else
                {
                    errorMessage = MyResource.IDM_WAM_Error;
                }
                mobjSapSystem.ErrDesc.WriteError(Convert.ToInt16(pEnmResult), errorMessage);

                return pEnmResult;
            }

            // Check if the return code is more than zero.
            // 1 indicates no access
            // 0 indicates okay to run the transaction

            pEnmResult = (accessResult == 1)               //ACCESS NOT ALLOWED
                ? ShuttleConnectorResult.TAM_UserAccessFailed
                : ShuttleConnectorResult.TAM_UserAccessPassed;


            // Only a return code of exactly 1 denies access; 0 and any other value, such as 2, are
            // treated as passed.
            objLog.Debug("Checking User Authentication: " + pEnmResult);
            return pEnmResult;

        }

        /// <summary>
        /// WriteWSAuditTrail - Write audit trail for the transaction
        /// </summary>
        /// <returns></returns>
        public ShuttleConnectorResult WriteWSAuditTrail(string strTxnCode, string strAction, int intNumberOfTransactions)
        {
            objLog.Debug("Writing Talberen Audit trail");
            ShuttleConnectorResult pEnmResult = ShuttleConnectorResult.Successful;
            int accessResult = 0;
            try
            {
                // Same existence probe on the read-access module as in the access check, here with
                // the language trimmed and upper-cased.
                mobjProxy.RFC_GET_FUNCTION_INTERFACE("/SYDEREN/TXA_RFC_READ_ACCESS", mobjProxy.Connection.Language.Trim().ToUpperInvariant(),
                    " ", SAPContext.GetRfcObject<SAPContext.GETINTERFACEPARAMSTable>(mobjProxy.Connection.IsUnicode));
            }
            catch
            {
                objLog.Error("Exception found in getting talberen read access");
                // Unlike CheckWSUserAccess, a failed probe is never treated as a pass and nothing
                // is written to ErrDesc; the caller only gets LogWriteFailed.
                pEnmResult = ShuttleConnectorResult.TAM_LogWriteFailed;
                return pEnmResult;
            }

            try
            {
                // Date and time are sent as yyyyMMdd and HH:mm:ss strings read from the local
                // clock, and the transaction count as its decimal string.
                mobjProxy._WINSHTL_TXU_RFC_WRITE_AUDIT(out accessResult, string.Format("{0:yyyyMMdd}", DateTime.Now), string.Format("{0:HH:mm:ss}", DateTime.Now), mobjProxy.Connection.Client,
               strAction, GetActionDescription(strAction), mobjProxy.Connection.UserName.ToUpperInvariant(), intNumberOfTransactions.ToString(), strTxnCode);
            }
            catch (Exception ex)
            {
                objLog.Error("Exception found while writing audit", ex);
                string strErrorCode = ex.Message;
                ERPException e2 = ex as ERPException;
                if (e2 != null)
                {
                    strErrorCode = string.IsNullOrEmpty(e2.ABAPException) ? e2.Message : e2.ABAPException;
                }
                // Errors here are only mapped to a result and returned; none is written to
                // ErrDesc.
                switch (strErrorCode)
                {
                    case "RECORD_NOT_INSERTED":
                        pEnmResult = ShuttleConnectorResult.TAM_LogWriteFailed;
                        break;
                    default:
                        if (ex.Message.IndexOf("no RFC authorization for function group /SYDEREN/TXUFUGR", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            pEnmResult = ShuttleConnectorResult.TAM_NotAuthorized;

                        }
                        else
                        {
                            pEnmResult = ShuttleConnectorResult.TAM_UnknownError;
                        }
                        break;
                }
                return pEnmResult;

            }

            // Check if the return code is more than zero.
            // 0 indicates Write DOES NOT Pass
            // 1 indicates write DOES  Pass


            pEnmResult = (accessResult == 1) //RECORD INSERTED
                ? ShuttleConnectorResult.TAM_LogWritten
                : ShuttleConnectorResult.TAM_LogWriteFailed;


            // Only a return code of exactly 1 counts as written; 0 or any other value yields
            // LogWriteFailed.
            objLog.Debug("Writing Talberen Audit trail: " + pEnmResult);
            return pEnmResult;

        }


        /// <summary>
        /// Get action description from action type id
        /// </summary>
        /// <param name="pstrActionName"></param>
        /// <returns></returns>
        private string GetActionDescription(string pstrActionName)
        {
            objLog.Debug("Getting Action Description");
            string strActionDescription = string.Empty;
            // The comparison is exact and case-sensitive, so a lower-case n, an empty string or
            // null all map to ALL.
            if (pstrActionName == "N")
            {
                strActionDescription = "RUN";
            }
            else if (pstrActionName == "D")
            {
                strActionDescription = "RECORD";
            }
            else if (pstrActionName == "G")
            {
                strActionDescription = "DEBUG";
            }
            else
            {
                strActionDescription = "ALL";
            }
            objLog.Debug("Action Description: " + strActionDescription);
            return strActionDescription;
        }

        /// <summary>
        /// Dispose method implemented by the IDispose Interface
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {

            // Releasing only drops the references; the connection passed to the constructor is not
            // closed here.
            if (!this.disposed)
            {
                if (disposing)
                {
                    //Free up the memory
                    mobjProxy = null;
                    mobjSapSystem = null;
                }
                disposed = true;
            }
        }
    }
}
