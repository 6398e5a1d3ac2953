/*
 * Generates a WSDL for a publish request and returns it on the given publisher. The request's
 * script and options go into a WsdlInfo, and the product type picks the transaction or query
 * generator. Results are then read back from WsdlInfo into a PublishQResponse. The inner try turns
 * any failure into the response's ErrorMessage, so a response is published and the PUBLISH queue
 * acked even on error. The outer try only logs failures of unpacking, publishing or acking.
 */
using System;
using System.Xml.Linq;
using BrineRio.Common;
using BrineRio.QueueManagement;
using BrineRio.Worker.DataAccess;

namespace BrineRio.Worker
{
    /// <summary>
    /// Provides methods to handle publish service request.
    /// </summary>
    class PublishServiceRequest
    {
        /// <summary>
        /// Start service publish call in another thread.
        /// </summary>
        /// <param name="objParams"></param>
        internal void HandleRequest(Object objParams)
        {
            try
            {
                object[] oIpParams = objParams as object[];
                // Expected layout: index 0 the PublishQParameters, index 1 the request id, index 2
                // the Publisher.
                PublishQParameters param = oIpParams[0] as PublishQParameters;
                Publisher publisher = oIpParams[2] as Publisher;
                string requestId = oIpParams[1] as string;

                var response = new PublishQResponse();
                try
                {
                    if (param == null)
                    {
                        // A non-parameter value at index 0 is used as the error text and ends up
                        // in ErrorMessage.
                        throw new Exception(oIpParams[0] as string);
                    }

                    var wsdlInfo = new Description.WsdlInfo();
                    wsdlInfo.ServiceName = param.ServiceName;
                    wsdlInfo.ScriptBlob = param.ScriptBlob;
                    wsdlInfo.IsGenerateAsyncMethods = param.IsGenerateAsyncMethods;
                    wsdlInfo.IsIntegratedLogon = param.IsIntegratedLogon;
                    wsdlInfo.IsCertSSO = param.IsX509SSOLogon;

                    Description.ServiceDescription wsdlGenerator = new Description.ServiceDescription();
                    // Product types compare case-sensitively. A value other than TRANSACTION or
                    // QUERY generates no WSDL and raises no error.
                    if (param.ProductType == "TRANSACTION")
                    {
                        response.GeneratedWsdl = wsdlGenerator.CreateTransactionWsdl(wsdlInfo);
                        response.IsGuiEnabled = wsdlInfo.IsGuiEnabled;
                        // The mapping is built from wsdlInfo.ScriptBlob as it stands after
                        // generation.
                        response.FieldsMappingXml = GetFieldsMappingsXml(wsdlInfo.ScriptBlob);
                    }
                    if (param.ProductType == "QUERY")
                    {
                        response.GeneratedWsdl = wsdlGenerator.CreateQueryWsdl(wsdlInfo);
                    }
                    // Set for every product type, including one that generated nothing.
                    response.ModifiedScriptBlob = wsdlInfo.ScriptBlob;

                    WorkerManager.Logger.Debug(param.ServiceName + ": WSDL is created successfully.");
                }
                catch (Exception exc)
                {
                    WorkerManager.Logger.Error("Error occurred while publishing service.", exc);
                    response.ErrorMessage = exc.Message;
                }
                publisher.PublishRequest(requestId, response);
                WorkerManager.QueueListeners[Queues.PUBLISH].SendAck(requestId);
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Error("PublishServiceRequest error.", exc);
            }
        }

        /// <summary>
        /// Gets fields names from transaction script.
        /// </summary>
        /// <param name="txrBlob"></param>
        /// <returns></returns>
        private string GetFieldsMappingsXml(byte[] txrBlob)
        {
            ShuttleEngine.TxApp objTxApp = new ShuttleEngine.TxApp(ShuttleEngine.TxApp.Edition.Basic);
            var fieldMappingDic = objTxApp.TxScript.ServerInterfaceObject.GetMappedFieldsNameInfo(txrBlob);
            objTxApp = null;

            // Builds the same mappings XML as ExecuteF4Help, one mapping element per entry keyed
            // by its name.
            XElement xmlDoc = new XElement("mappings");
            foreach (var item in fieldMappingDic.Keys)
            {
                xmlDoc.Add(new XElement("mapping", new XAttribute("key", item), fieldMappingDic[item]));
            }
            return xmlDoc.ToString();
        }
    }
}
