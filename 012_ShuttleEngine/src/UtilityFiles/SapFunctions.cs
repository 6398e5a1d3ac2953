/*
 * Wraps two SAP function-module calls made through TalberenFnModules and turns their result codes
 * into error text for the caller. Both methods follow the same steps. They build the module object
 * on the system's connection and call it with the trimmed transaction code and the upper-cased
 * last character of the action. They then map the result code and dispose the module in finally.
 * An empty string means success, and any other return is a message to show.
 */
using System;
using DalbeTia.Common;
using System.Windows.Forms;

namespace ShuttleEngine.UtilityFiles
{
  /// <summary>
  /// This class is used to add Sap specific fumctions
  /// </summary>
  public static class SapFunctions
  {
    /// <summary>
    /// The Log4Net log to use for logging.
    /// </summary>
    private static readonly log4net.ILog objLog =
                        log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


    /// <summary>
    /// Authorize the request
    /// </summary>
    /// <param name="pobjSapSystem"></param>
    /// <param name="pstrTxnCode"></param>
    /// <param name="pstrAction"></param>
    /// <returns></returns>
    internal static string WAMAccessAuthorization(DalbeTia.SapSystem pobjSapSystem, string pstrTxnCode, string pstrAction)
    {
      objLog.Debug("Checking Talberen Access module authorization");
      DalbeTia.Common.ShuttleConnectorResult intRetVal = 0;

      string strSapErr = string.Empty;
      DalbeTia.Common.TalberenFnModules objTalbeRenFnModules = null;

      try
      {
        objTalbeRenFnModules = new DalbeTia.Common.TalberenFnModules(pobjSapSystem.Connector.SapConnectionObj, pobjSapSystem);
        // Only the final character of pstrAction is sent, upper-cased, so an action "Run" sends
        // "N". An empty pstrAction makes Substring throw, and the catch below turns that into an
        // error message.
        intRetVal = objTalbeRenFnModules.CheckWSUserAccess(pstrTxnCode.Trim(), pstrAction.Substring(pstrAction.Length - 1).ToUpperInvariant());

        // An authorization failure gets its own message naming the user, action and transaction.
        // The three passing codes fall through to the success path, and any other code returns the
        // system's short and detailed error descriptions.
        switch (intRetVal)
        {
          case ShuttleConnectorResult.UserAuthorizationFailure:
            strSapErr = string.Format(Resource.ShuttleResource.IDS_TAM_AuthFailed, pobjSapSystem.Connector.UserName, pstrAction, pstrTxnCode);
            return strSapErr;
          case ShuttleConnectorResult.Success:
          case ShuttleConnectorResult.TAM_UserAccessPassed:
          case ShuttleConnectorResult.WAMAccessForceFullSessionEnd:
            // Proceed
            break;
          default:
            strSapErr = pobjSapSystem.ErrDesc.ShortErrDesc + "\n\n" + pobjSapSystem.ErrDesc.DetailErrDesc;
            return strSapErr;
        }
      }
      catch (Exception ex)
      {
        objLog.Error("Exception Thrown", ex);
        // Exceptions from the constructor or the call become a message built from the exception
        // text and the application edition, rather than propagating to the caller.
        strSapErr = Resource.ShuttleResource.IDM_Error + ex.Message + "\n\n" + string.Format(Resource.ShuttleResource.IDS_TAM_Error, TxApp.ApplicationEdition.ToString());
        return strSapErr;
      }
      finally
      {
        // Runs on every return path, so the module object is disposed whether the check passed,
        // failed or threw.
        if (objTalbeRenFnModules != null)
        {
          objTalbeRenFnModules.Dispose();
          objTalbeRenFnModules = null;
        }
      }

      objLog.Debug("Checking Talberen Access module authorization : Success");
      return strSapErr;
    }

    /// <summary>
    /// Write audit trail
    /// </summary>
    /// <param name="pobjSapSystem"></param>
    /// <param name="pstrTxnCode"></param>
    /// <param name="pstrAction"></param>
    /// <param name="lngTxnProcessed"></param>
    /// <returns></returns>
    internal static string WAMWriteAuditTrail(DalbeTia.SapSystem pobjSapSystem, string pstrTxnCode, string pstrAction, long lngTxnProcessed)
    {
      objLog.Debug("Writing Talberen Access Module Audit trail");
      DalbeTia.Common.ShuttleConnectorResult intRetVal = 0;

      string strSapErr = string.Empty;
      DalbeTia.Common.TalberenFnModules objTalbeRenFnModules = null;

      try
      {
        objTalbeRenFnModules = new DalbeTia.Common.TalberenFnModules(pobjSapSystem.Connector.SapConnectionObj, pobjSapSystem);
        // Convert.ToInt32 throws OverflowException when the count is outside the Int32 range, and
        // the catch below then reports it as an error.
        intRetVal = objTalbeRenFnModules.WriteWSAuditTrail(pstrTxnCode.Trim(),
                                                             pstrAction.Substring(pstrAction.Length - 1).ToUpperInvariant(),
                                                             Convert.ToInt32(lngTxnProcessed));

        switch (intRetVal)
        {
          case ShuttleConnectorResult.Success:
          case ShuttleConnectorResult.TAM_LogWritten:
          // A missing function module is treated as success here, so writing the audit trail does
          // not stop a run on a system without that module.
          case ShuttleConnectorResult.FunctionModuleNotFound:
            // Proceed
            break;
          default:
            // Unlike the authorization check, this reads the error text from the Transaction error
            // description of the system.
            strSapErr = pobjSapSystem.Transaction.ErrDesc.ShortErrDesc + "\n\n" + pobjSapSystem.Transaction.ErrDesc.DetailErrDesc;
            return strSapErr;
        }
      }
      catch (Exception ex)
      {
        objLog.Error("Exception Thrown", ex);
        strSapErr = Resource.ShuttleResource.IDM_Error + ex.Message + "\n\n" + string.Format(Resource.ShuttleResource.IDS_TAM_Error, TxApp.ApplicationEdition.ToString());
        return strSapErr;
      }
      finally
      {
        if (objTalbeRenFnModules != null)
        {
          objTalbeRenFnModules.Dispose();
        }

        objTalbeRenFnModules = null;
      }

      objLog.Debug("Writing Talberen Access Module Audit trail : Success");
      return strSapErr;
    }
  }
}
