/*
 * Runs SAP authority checks for a user by sending an AUTHORITY_CHECK call through a SAPContext
 * proxy. It covers transaction codes (S_TCODE), function groups (S_RFC) and table authorization
 * groups (S_TABU_DIS). Each check needs a bound connector: setting SapConnectorObj builds the
 * proxy from the connector's connection, and setting it to null discards both. The public
 * CheckAuthority_* methods bind the connector, run one private check, unbind it and return a
 * numeric code. The protected string versions expect a subclass to have bound the connector
 * already, and they turn the code into a resource message. The codes are 0 for not authorized or
 * failed, 1 for authorized and 2 for empty input.
 */
namespace Talberen.Common.SapConnectorApi
{
    using System;
    using System.Collections.Generic;
    using ERPConnect;
    using log4net;
    using System.Reflection;


    /// <summary>
    /// Base class for checking the authorizations of a SAP user.
    /// </summary>
    public abstract class SapAuthorization
    {        
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The proxy exists only while a connector is bound, and every private check calls through
        /// it.
        /// </summary>
        SAPContext proxy;
        private SapConnector sapConnectorObj;

        /// <summary>
        /// Gets or sets sapConnectorObj
        /// </summary>
        protected SapConnector SapConnectorObj
        {
            get
            {
                return sapConnectorObj;
            }
            
            set 
            {
                //if set on not null obj
                if (value != null)
                {
                    // A new SAPContext is built on every non-null assignment, even when the same
                    // connector is assigned again, so each bind gets its own context over that
                    // connector's connection.
                    this.sapConnectorObj = value;
                    this.proxy = new SAPContext(this.sapConnectorObj.SapConnectionObj); 
                  
                }
                //clear the proxy if new value is null
                else
                {
                    // Both fields are cleared together, so the stored proxy always belongs to the
                    // stored connector.
                    this.sapConnectorObj = null;
                    this.proxy = null; 
                    
                }
                
                
            }
        }

        #region Abstract Method
        /// <summary>
        /// CheckAuthority
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        public abstract string[] CheckAuthority(SapConnector pobjSapConnector);


        /// <summary>
        /// CheckAuthority
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <param name="pobjTcodes">List of tcodes.</param>
        /// <param name="pobjRunFUGR">List of Run FUGR.</param>
        /// <param name="pobjFMorBAPIFUGR">List of FUGR.</param>
        /// <param name="pobjTables">Table List.</param>
        public abstract List<string> CheckAuthority(SapConnector pobjSapConnector, List<string> pobjTcodes, List<string> pobjRunFUGR, List<string> pobjFMorBAPIFUGR, List<string> pobjTables);
        #endregion

        #region Public Method
        /// <summary>
        /// Check Authority of FUGR using SapConnection.
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <param name="pstrObjectToCheck">Object to check</param>
        public Int32 CheckAuthority_FUGR(SapConnector pobjSapConnector, string pstrObjectToCheck)
        {
            Int32 returnValue = 0;
            // The order is bind, check, unbind. The private check reads the proxy and the user
            // name from the bound connector, and unbinding afterwards leaves this instance with no
            // connector between calls.
            this.SapConnectorObj = pobjSapConnector;
            returnValue = this._CheckAuthorizationFUGR(pstrObjectToCheck);
            this.SapConnectorObj = null;
            return returnValue;
        }

        /// <summary>
        /// Check Authority of Tables using SapConnection.
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <param name="pstrDICBERCLS">Value of DICBERCLS</param>
        public Int32 CheckAuthority_Table(SapConnector pobjSapConnector, string pstrDICBERCLS)
        {
            Int32 returnValue = 0;
            // Same bind–check–unbind sequence as the function-group method; here the value is
            // checked against S_TABU_DIS.
            this.SapConnectorObj = pobjSapConnector;
            returnValue = this._CheckAuthorizationTables(pstrDICBERCLS);
            this.SapConnectorObj = null;
            return returnValue;
        }

        /// <summary>
        /// Check Authority of TCode using SapConnection.
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <param name="pstrTCode">Value of TCode</param>
        public Int32 CheckAuthority_TCode(SapConnector pobjSapConnector, string pstrTCode)
        {
            Int32 returnValue = 0;
            // Same sequence again; here the transaction code is checked against S_TCODE.
            this.SapConnectorObj = pobjSapConnector;
            returnValue = this._CheckAuthorizationTCode(pstrTCode);
            this.SapConnectorObj = null;
            return returnValue;
        }

        #endregion

        #region CheckAuthorization Using AUTHORITY_CHECK
        /// <summary>
        /// Check Authority of FUGR using SapConnection.
        /// </summary>     
        /// <param name="pstrObjectToCheck">Object to check</param>
        /// <returns>String of RFC result.</returns>
        protected string CheckAuthorizationFUGR(string pstrObjectToCheck)
        {

            // Defaulting to the not-authorized text means that code 0, and any code other than 1
            // or 2, maps to that message. For example, an empty object name gives 2 and the text
            // {Empty}.
            string returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsNotAuthorized;

            Int32 intOut = this._CheckAuthorizationFUGR(pstrObjectToCheck);
            if (intOut == 1)
            {
                returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsAuthorized;
            }
            else if (intOut == 2)
            {
                returnMessage = "{Empty}";
            }
            return returnMessage;
        }
       
        /// <summary>
        /// Check Authorization for tables
        /// </summary>
        protected string CheckAuthorizationTables(string pstrDICBERCLS)
        {

            // Same code-to-text mapping as for function groups. If no connector is bound, the
            // private check fails inside its try block, so the text falls back to not authorized.
            string returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsNotAuthorized;

            Int32 intOut = this._CheckAuthorizationTables(pstrDICBERCLS);
            if (intOut == 1)
            {
                returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsAuthorized;
            }
            else if (intOut == 2)
            {
                returnMessage = "{Empty}";
            }
            return returnMessage;
        }

        /// <summary>
        /// Check Authorization for TCode
        /// </summary>
        protected string CheckAuthorizationTCode(string pstrTCode)
        {
            // Same mapping again; a subclass must have set SapConnectorObj beforehand, as the list
            // report does.
            string returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsNotAuthorized;
            Int32 intOut = this._CheckAuthorizationTCode(pstrTCode);
            if (intOut == 1)
            {
                returnMessage = Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDM_UserIsAuthorized;
            }
            else if (intOut == 2)
            {
                returnMessage = "{Empty}";
            }
            return returnMessage;
        }
        #endregion

        #region Check Authorization Using SapConnection ( Called from Public Method )
        /// <summary>
        /// Check Authority of FUGR using SapConnection.
        /// </summary>     
        /// <param name="pstrObjectToCheck">Object to check</param>
        /// <returns>Result code of the check.</returns>
        private Int32 _CheckAuthorizationFUGR(string pstrObjectToCheck)
        {
            // Starts at 0, so a failed or refused check reports not authorized unless the
            // exception text says otherwise.
            Int32 returnValue = 0;
            string returnMessage = string.Empty;

            try
            {
                // A null or empty name is never sent to SAP and yields 2.
                if (!string.IsNullOrEmpty(pstrObjectToCheck))
                {
                    // Field names fill the first positional slots, and their values follow the
                    // authorization object and the upper-cased user in the same order. Here
                    // RFC_TYPE pairs with FUGR, ACTVT with 16 and RFC_NAME with the object name;
                    // all unused slots are empty strings.
                    this.proxy.AUTHORITY_CHECK("RFC_TYPE", "ACTVT", "RFC_NAME",
                        string.Empty, string.Empty, string.Empty, 
                        string.Empty, string.Empty, string.Empty, string.Empty, 
                        "S_RFC", this.sapConnectorObj.UserName.ToUpperInvariant(), "FUGR", "16", pstrObjectToCheck, 
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);    

                }
                else
                {
                    returnValue = 2;
                }
            }
            catch (ERPException erpEx)
            {
                // The outcome is read from the exception text: the ABAP exception name when SAP
                // supplies one, otherwise the exception message.
                returnMessage = string.IsNullOrEmpty(erpEx.ABAPException) ? erpEx.Message : erpEx.ABAPException;
            }
            catch (Exception ex)
            {
                returnMessage = ex.Message;
            }
            // Only a raised exception named USER_IS_AUTHORIZED, ignoring case, produces 1. A call
            // that returns without an exception leaves returnMessage empty and the code at 0.
            if (returnMessage.Equals("USER_IS_AUTHORIZED", StringComparison.InvariantCultureIgnoreCase))
            {
                returnValue = 1 ;
            }

            // The log records the raw result text from SAP, not the mapped code.
            mobjLog.Debug("Check Authorization of FUGR " + pstrObjectToCheck + " = " + returnMessage);
            return returnValue;
            
        }

        /// <summary>
        /// Check Authorization for tables. It should be call from Public method.
        /// </summary>
        private Int32 _CheckAuthorizationTables(string pstrDICBERCLS)
        {
            Int32 returnValue = 0;
            string returnMessage = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(pstrDICBERCLS) )
                {
                    // DICBERCLS pairs with the given authorization group and ACTVT pairs with 03.
                    // The group is also passed a second time, in the third value slot, whose field
                    // name is empty.
                    this.proxy.AUTHORITY_CHECK("DICBERCLS", "ACTVT", string.Empty, string.Empty, string.Empty, string.Empty, 
                        string.Empty, string.Empty, string.Empty, string.Empty, "S_TABU_DIS", this.SapConnectorObj.UserName.ToUpperInvariant(), 
                        pstrDICBERCLS, "03", pstrDICBERCLS
                        , string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                else
                {
                    returnValue = 2;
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

            // As for function groups, 1 comes only from a USER_IS_AUTHORIZED exception; an empty
            // group stays at 2.
            if (returnMessage.Equals("USER_IS_AUTHORIZED", StringComparison.InvariantCultureIgnoreCase))
            {
                returnValue = 1;
            }
            mobjLog.Debug("Check S_TABU_DIS authorization for " + pstrDICBERCLS + " = " + returnMessage);
            return returnValue;
        }
        
        /// <summary>
        /// Check Authorization for TCode
        /// </summary>
        private Int32 _CheckAuthorizationTCode(string pstrTCode)
        {
            Int32 returnValue = 0;
            string returnMessage = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(pstrTCode))
                {
                    // Only the TCD field is named and paired with the transaction code; every
                    // other field and value slot is empty.
                    this.proxy.AUTHORITY_CHECK("TCD"
                        , string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
                        , string.Empty, string.Empty, string.Empty, "S_TCODE", this.sapConnectorObj.UserName.ToUpperInvariant()
                        , pstrTCode, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
                        , string.Empty, string.Empty, string.Empty);
                }
                else
                {
                    returnValue = 2;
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

            // Same rule: a normal return leaves 0, and only the USER_IS_AUTHORIZED exception gives
            // 1.
            if (returnMessage.Equals("USER_IS_AUTHORIZED", StringComparison.InvariantCultureIgnoreCase))
            {
                returnValue = 1;
            }
            mobjLog.Debug("Check authorization for TCode: " + pstrTCode + " = " + returnMessage);
            return returnValue;
        }

        #endregion
    }
}
