/*
 * Answers F4 help requests by looking up value lists through ShuttleEngine and publishing the
 * result. HandleRequest unpacks the parameter array and gets a response from F4HelpCall, or an
 * error response when the parameters are missing. It then publishes the response and acks the
 * TXF4HELP queue. F4HelpCall creates the TxApp kept in mobjTxAppObject, builds SAP connection
 * details, derives and narrows the field mapping, and then calls ExecutionCall. ExecutionCall uses
 * that same TxApp, so F4HelpCall must run first; it runs GetF4Help either under the process
 * identity or while impersonating a Windows logon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using ShuttleEngine;
using System.Xml.Linq;
using BrineRio.Common;
using BrineRio.QueueManagement;

namespace BrineRio.Worker
{
    /// <summary>
    /// Provides methods to execute f4 help call.
    /// </summary>
    class ExecuteF4Help
    {
        #region Private Members

        /// <summary>
        /// Id of the current call, set per request and used for publishing, acking and logging.
        /// </summary>
        private string mstrCallId = string.Empty;
        /// <summary>
        /// Created in F4HelpCall and read by ExecutionCall; replaced on each call.
        /// </summary>
        private TxApp mobjTxAppObject;

        #endregion

        #region Public Methods

        /// <summary>
        /// Handler for F4 help calls
        /// </summary>
        /// <param name="objparams"></param>
        public void HandleRequest(object objparams)
        {
            try
            {
                object[] paramList = objparams as object[];
                // Expected layout: index 0 the F4HelpExecutionParams, index 1 the call id, index 2
                // the Publisher.
                F4HelpExecutionParams parameters = paramList[0] as F4HelpExecutionParams;
                Publisher publisher = paramList[2] as Publisher;
                mstrCallId = paramList[1] as string;

                F4HelpExecutionResponse response = null;

                if (parameters == null)
                {
                    // When index 0 is not F4HelpExecutionParams, its value as a string becomes the
                    // error message; a non-string gives null.
                    response = new F4HelpExecutionResponse { ErrorMessage = paramList[0] as string };
                }
                else
                {
                    response = F4HelpCall(parameters);
                }

                // If publishing throws, no ack is sent and the error is only logged.
                publisher.PublishRequest(mstrCallId, response);
                WorkerManager.QueueListeners[Queues.TXF4HELP].SendAck(mstrCallId);
                WorkerManager.Logger.Debug(mstrCallId + ": F4 Help response has been returned.");
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Error("GetF4Help error.", exc);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Call GetF4Help function of shuttle engine.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private F4HelpExecutionResponse F4HelpCall(F4HelpExecutionParams parameters)
        {
            WorkerManager.Logger.DebugFormat("F4 help request recived with for SAP field '{0}' with search condition '{1}' and count={2}.",
                parameters.SAPFieldName, parameters.SearchTerm, parameters.RecordCount);

            F4HelpExecutionResponse result = new F4HelpExecutionResponse();
            try
            {
                // These settings go on the ApplicationOptions.Instance object rather than on the
                // new TxApp.
                ShuttleEngine.AppOptions.ApplicationOptions.Instance.IsWebServiceCall = true;
                mobjTxAppObject = new TxApp(TxApp.Edition.Basic);
                ShuttleEngine.AppOptions.ApplicationOptions.Instance.SapDefaults.File_SSOConfig = WorkerConfiguration.Configuration.IntegratedLogon.SncLibPath;

                //Create SAP credentials.
                if (parameters.SapLogonProperties != null)
                {
                    ShuttleEngine.LogonDetailsForServer objLogonParam = mobjTxAppObject.TxScript.ServerInterfaceObject.SapLogonData;
                    objLogonParam.SAPUser = parameters.SapLogonProperties.SAPUser;
                    objLogonParam.SAPPassword = parameters.SapLogonProperties.SAPPassword;
                    objLogonParam.SAPSystem = parameters.SapLogonProperties.SAPSystem;
                    objLogonParam.SAPClient = parameters.SapLogonProperties.SAPClient;
                    objLogonParam.ApplicatioServerHost = parameters.SapLogonProperties.ApplicatioServerHost;
                    objLogonParam.SystemNumber = parameters.SapLogonProperties.SystemNumber;
                    objLogonParam.MessageServerHost = parameters.SapLogonProperties.MessageServerHost;
                    objLogonParam.MsgLogonGroup = parameters.SapLogonProperties.MsgLogonGroup;
                    // SSO is enabled only when an SNC partner name is given.
                    objLogonParam.UseSSO1 = !string.IsNullOrEmpty(parameters.SapLogonProperties.SNCPartnerName);
                    objLogonParam.SNCPartnerName = parameters.SapLogonProperties.SNCPartnerName;
                    objLogonParam.SNC_MyName = parameters.SapLogonProperties.SNC_MyName;
                    objLogonParam.EPUrl = parameters.SapLogonProperties.EPLogonUrl;
                    // A numeric SNCQop such as "3" sets SNC_QOP to 3; null or non-numeric text
                    // leaves it unchanged.
                    int iQop; if (int.TryParse(parameters.SapLogonProperties.SNCQop, out iQop)) objLogonParam.SNC_QOP = iQop;

                    // The connection string built here replaces any SapCredentials that came with
                    // the request. Without logon properties, the given SapCredentials are used as
                    // is.
                    parameters.SapCredentials = objLogonParam.GetConnectionString();
                    WorkerManager.Logger.Debug(mstrCallId + ": SAP credentials has been created from SAP parameters.");
                }

                if (string.IsNullOrEmpty(parameters.FieldMapping))
                {
                    WorkerManager.Logger.Debug(mstrCallId + ": Creating field mapping.");
                    // Only a mapping generated here is returned in FieldMappingXml; a mapping
                    // supplied by the request is not echoed back.
                    parameters.FieldMapping = GetFieldsMappingsXml(parameters.ScriptBlob);
                    result.FieldMappingXml = parameters.FieldMapping;
                }

                XElement mappingXml = XElement.Parse(parameters.FieldMapping);
                // Picks the first mapping whose key equals SAPFieldName ignoring case; for
                // example, key "FIELD1" matches "field1". No match leaves DictFieldValues null
                // without an error.
                mappingXml = mappingXml.Elements("mapping").FirstOrDefault(
                    x => x.Attribute("key").Value.Equals(parameters.SAPFieldName, StringComparison.InvariantCultureIgnoreCase));
                if (mappingXml != null)
                {
                    // FieldMapping now holds only that element's text, which is what ExecutionCall
                    // passes to GetF4Help.
                    parameters.FieldMapping = mappingXml.Value;
                    result.DictFieldValues = ExecutionCall(parameters);
                }
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Error(mstrCallId + ": Exception occurred while executing F4 Help.", exc);
                // The message is returned in the response, so HandleRequest still publishes and
                // acks.
                result.ErrorMessage = exc.Message;
            }
            return result;
        }

        /// <summary>
        /// Runs GetF4Help function by impersonating.
        /// </summary>
        /// <param name="objF4HelpParams"></param>
        /// <returns></returns>
        private Dictionary<string, string> ExecutionCall(F4HelpExecutionParams objF4HelpParams)
        {
            Dictionary<string, string> lstProperties = null;
            WindowsCreds objCreds = objF4HelpParams.WindowsCreds;
            // Without Windows credentials, or for X509 SSO logon, GetF4Help runs under the current
            // process identity.
            if (objCreds == null || objF4HelpParams.IsX509SSOLogon)
            {
                lstProperties = mobjTxAppObject.TxScript.GetF4Help(objF4HelpParams.FieldMapping,
                    objF4HelpParams.SearchTerm, objF4HelpParams.RecordCount, objF4HelpParams.SapCredentials);
            }
            else
            {
                IntPtr token = new IntPtr(0);
                var retVal = WorkerUtility.LogonUser(objCreds.UserName, objCreds.Domain, objCreds.Password, LogonTypes.Interactive, LogonProviders.Default, out token);

                if (retVal == true)
                {
                    try
                    {
                        // Impersonation lasts only for this using block.
                        using (WindowsIdentity.Impersonate(token))
                        {
                            lstProperties = mobjTxAppObject.TxScript.GetF4Help(objF4HelpParams.FieldMapping,
                                objF4HelpParams.SearchTerm, objF4HelpParams.RecordCount, objF4HelpParams.SapCredentials);
                        }
                    }
                    finally
                    {
                        // The token is closed even if GetF4Help throws.
                        WorkerUtility.CloseHandle(token);
                    }
                }
                else
                {
                    WorkerManager.Logger.Error(mstrCallId + ": " + WorkerResources.IDS_TokenNotReceived);
                    // The Win32 error propagates to F4HelpCall, which puts its message into the
                    // response.
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }

            WorkerManager.Logger.Debug(mstrCallId + ": F4 Help execution is completed successfully.");
            return lstProperties;
        }

        /// <summary>
        /// Gets fields names from transaction script.
        /// </summary>
        /// <param name="txrBlob"></param>
        /// <returns></returns>
        private string GetFieldsMappingsXml(byte[] txrBlob)
        {
            ShuttleEngine.TxApp objTxApp = new TxApp(TxApp.Edition.Basic);
            var fieldMappingDic = objTxApp.TxScript.ServerInterfaceObject.GetMappedFieldsNameInfo(txrBlob);
            objTxApp = null;

            // Builds a mappings element with one mapping element per entry, carrying the entry key
            // as its key attribute and the entry value as its text. This is the format F4HelpCall
            // searches; key A with value x becomes a mapping keyed A whose text is x. A separate
            // TxApp is used, not mobjTxAppObject.
            XElement xmlDoc = new XElement("mappings");
            foreach (var item in fieldMappingDic.Keys)
            {
                xmlDoc.Add(new XElement("mapping", new XAttribute("key", item), fieldMappingDic[item]));
            }
            return xmlDoc.ToString();
        }

        #endregion
    }
}
