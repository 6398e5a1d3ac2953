/*
 * Both CheckAuthority overloads bind the connector on the base class and release it at once,
 * logging entry and exit but running no check. The list overload returns an empty list and the
 * array overload returns null. A private helper tests table access differently from the base
 * class: instead of AUTHORITY_CHECK, it calls RFC_READ_TABLE on the named table after reopening
 * the connection if a ping fails. It infers the result from whether SAP raises NOT_AUTHORIZED, and
 * returns the same resource messages and {Empty} text as the base wrappers.
 */
namespace Talberen.Common.SapConnectorApi
{
    using System;
    using System.Collections.Generic;
    using ERPConnect;
    using log4net;
    using System.Reflection;
    public class TsSapAuthorization: SapAuthorization
    {
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

         /// <summary>
        /// CheckAuthority
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <param name="pobjTcodes">List of tcodes.</param>
        /// <param name="pobjRunFUGR">List of Run FUGR.</param>
        /// <param name="pobjFMorBAPIFUGR">List of FUGR.</param>
        /// <param name="pobjTables">Table List.</param>
        public override List<string> CheckAuthority(SapConnector pobjSapConnector, List<string> pobjTcodes, List<string> pobjRunFUGR, List<string> pobjFMorBAPIFUGR, List<string> pobjTables)
        {
            mobjLog.Debug("Entering, CheckAuthority for TxShuttle.");
            List<string> strResult = new List<string>();
            // Binding creates a SAPContext on the connection and unbinding discards it; a null
            // connector simply leaves both base fields null.
            this.SapConnectorObj = pobjSapConnector;
            mobjLog.Debug("Exiting, CheckAuthority for TxShuttle.");
            this.SapConnectorObj = null;
            return strResult;
        }

        /// <summary>
        /// Like the list check, binds and releases the connector; returns null.
        /// </summary>
        public override string[] CheckAuthority(SapConnector pobjSapConnector)
        {
            mobjLog.Debug("Entering, CheckAuthority for TxShuttle.");
            string[] arrObjTSRead = null;
            this.SapConnectorObj = pobjSapConnector;
            mobjLog.Debug("Exiting, CheckAuthority for TxShuttle.");
            this.SapConnectorObj = null;
            return arrObjTSRead;
        }

        /// <summary>
        /// Check Authorization for tables
        /// </summary>
        private string _CheckAuthorization_UsingRfcReadTable (string strTableName)
        {
            // Starts at 1, so a call that completes counts as authorized; 2 marks an empty table
            // name and skips the call.
            int iResult = 1;
            string returnMessage = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(strTableName) )
                {
                    // Validate the SAP connection Object before taking an action.
                    if (! this.SapConnectorObj.SapConnectionObj.Ping())
                    {
                        this.SapConnectorObj.SapConnectionObj.Open();
                    }

                    ERPConnect.RFCFunction objRFFun = this.SapConnectorObj.SapConnectionObj.CreateFunction("RFC_READ_TABLE");
                    objRFFun.Exports["QUERY_TABLE"].ParamValue = strTableName;
                    objRFFun.Exports["DELIMITER"].ParamValue = "";
                    // NO_DATA, zero row skip and zero row count make the call a probe for read
                    // access; none of its returned tables are read here.
                    objRFFun.Exports["NO_DATA"].ParamValue = "X";
                    objRFFun.Exports["ROWSKIPS"].ParamValue = 0;
                    objRFFun.Exports["ROWCOUNT"].ParamValue = 0;
                    objRFFun.Execute();
                }
                else
                {
                    iResult = 2;
                }
            }
            catch (ERPException erpEx)
            {
                returnMessage = string.IsNullOrEmpty(erpEx.ABAPException) ? erpEx.Message : erpEx.ABAPException;
            }
            catch (Exception ex)
            {
                returnMessage = ex.Message;
            }

            // Only an exception whose ABAP name or message equals NOT_AUTHORIZED, ignoring case,
            // turns the result into 0.
            if (returnMessage.Equals("NOT_AUTHORIZED", StringComparison.InvariantCultureIgnoreCase))
            {
                iResult = 0;
            }    

            // returnMessage is reused: the SAP text is replaced by the user-facing message, so the
            // log line below shows the mapped text rather than the SAP result.
            returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsNotAuthorized;

            if (iResult == 1)
            {
                returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsAuthorized;
            }
            else if (iResult == 2)
            {
                returnMessage = "{Empty}";
            }
            mobjLog.Debug("Check RFC_READ_TABLE authorization for " + strTableName + " = " + returnMessage);
            return returnMessage;
        }
    }
}
