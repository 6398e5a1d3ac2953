using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ShuttleEngine;
using ShuttleEngine.AppOptions;
using ShuttleEngine.ShuttleFile;
using BrineRio.Common;
using BrineRio.QueueManagement;
using BrineRio.Worker.DataAccess;

namespace BrineRio.Worker
{
    /// <summary>
    /// Runs a request to a published transaction service: the request's RunParameter becomes the
    /// script's XML forms data source, the engine runs it against SAP and the filled data source
    /// goes back, to the caller's reply queue (sync) or to the server's async response queue.
    /// </summary>
    class TxServiceRequest
    {
        private readonly Queues queue;

        internal TxServiceRequest(Queues queue)
        {
            this.queue = queue;
        }

        /// <summary>
        /// Handles a request of the shape [TxWsExecutionParameters or an error string, request id, Publisher].
        /// </summary>
        internal void HandleRequest(object objParams)
        {
            Handle<TxWsExecutionParameters>(objParams, queue, Execute, ProductType.TRANSACTION, Constants.TxXmlAsyncResponseQueue);
        }

        /// <summary>
        /// Handles a service request of the shape [T or an error string, request id, Publisher]: runs
        /// it as the request's Windows user and sends the response, with the error of a failed run,
        /// to the caller (sync) or to the server's async response queue; then acks the request.
        /// </summary>
        internal static void Handle<T>(object objParams, Queues queue, Func<T, WsExecutionResponse> execute, ProductType product, string asyncResponseQueue)
            where T : WsExecutionParameters
        {
            string requestId = null;
            try
            {
                object[] paramList = objParams as object[];
                T parameters = paramList[0] as T;
                requestId = paramList[1] as string;
                WsExecutionResponse response = new WsExecutionResponse();
                try
                {
                    if (parameters == null)
                    {
                        throw new Exception(paramList[0] as string);
                    }
                    WorkerUtility.RunAs(parameters.WindowsCreds, parameters.IsX509SSOLogon, () => response = execute(parameters));
                    WorkerManager.Logger.Debug(requestId + ": " + product + " service request is executed.");
                }
                catch (Exception exc)
                {
                    WorkerManager.Logger.Error(requestId + ": Exception while executing " + product + " service request.", exc);
                    response.ErrorMessage = exc.Message;
                }

                if (parameters != null && parameters.IsAsyncRequest)
                {
                    SendAsyncResponse(requestId, response, (int)product, asyncResponseQueue);
                }
                else
                {
                    (paramList[2] as Publisher).PublishRequest(requestId, response);
                }
                WorkerManager.QueueListeners[queue].SendAck(requestId);
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Error(requestId + ": " + product + " service request error.", exc);
            }
        }

        /// <summary>
        /// Sends an async response to the server's queue; one that can't be sent is stored for
        /// AsyncServiceHelper to send later.
        /// </summary>
        internal static void SendAsyncResponse(string requestId, WsExecutionResponse response, int productId, string queueName)
        {
            try
            {
                QueueManager.Instance.GetPublisher(new QueueInfo { QueueName = queueName }).PublishRequest(requestId, response);
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Warn(requestId + ": Async response could not be sent; it is stored.", exc);
                StringWriter writer = new StringWriter();
                new XmlSerializer(typeof(WsExecutionResponse)).Serialize(writer, response);
                new AsyncServiceDataDao().Save(new AsyncServiceData(requestId) { Response = writer.ToString(), ProductId = productId });
            }
        }

        /// <summary>
        /// Runs the script on the request's data with the engine.
        /// </summary>
        private WsExecutionResponse Execute(TxWsExecutionParameters parameters)
        {
            ApplicationOptions.Instance.IsWebServiceCall = true;
            // Only the engine editions below the server ones map scripts to XML forms.
            TxScript script = new TxApp(TxApp.Edition.transactionSHUTTLE).TxScript;
            BrineRioInterface server = script.ServerInterfaceObject;
            string connection = parameters.SapCredentials;
            if (parameters.SapLogonProperties != null)
            {
                connection = LogonData(server.SapLogonData, parameters.SapLogonProperties).GetConnectionString();
            }

            script.Open(parameters.ScriptBlob, string.Empty, "Untitled.TxR,#DSXmlForms,#AL" + connection);
            script.ValidateRunData = parameters.IsValidatingScript;
            server.ObjRunOptions = new RunoptionsServer { IntDelayPerformance = parameters.DelayForCpuPerformance };
            server.DownloadListCount = parameters.RecordCountForBapi;

            XmlDocument dataSource = new XmlDocument();
            dataSource.LoadXml(parameters.RequestDocument);
            XmlNamespaceManager ns = new XmlNamespaceManager(dataSource.NameTable);
            ns.AddNamespace("tns", parameters.TargetNamespace);
            if (script.IsBapiShuttleFile)
            {
                server.CreateDataSourceForBapi(dataSource, ns);
            }
            else
            {
                server.CreateDataSource(dataSource, ns);
            }
            if (parameters.DocumentUploadInfo != null)
            {
                server.SetDocumentUploadInfo(parameters.DocumentUploadInfo.Parameters, parameters.DocumentUploadInfo.FileBlob, parameters.DocumentUploadInfo.NameSpace);
            }
            script.XmlDocument = dataSource.OuterXml;
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run, DelayForCpuPerformance = parameters.DelayForCpuPerformance, AppName = "TRANSACTION" };

            Stopwatch engine = Stopwatch.StartNew();
            if (script.PreRunChecks())
            {
                if (script.IsBapiShuttleFile)
                {
                    script.RunBapi(false, null);
                }
                else
                {
                    script.Run(false, null);
                }
            }
            return new WsExecutionResponse { XmlDatasource = script.XmlDocument, ROIData = server.ROIDataTable, EngineElapsedTime = engine.ElapsedMilliseconds };
        }

        /// <summary>
        /// Copies the request's SAP logon into the engine's logon data.
        /// </summary>
        internal static LogonDetailsForServer LogonData(LogonDetailsForServer logon, SapLogonProperties properties)
        {
            logon.SAPUser = properties.SAPUser;
            logon.SAPPassword = properties.SAPPassword;
            logon.SAPLogonLanguage = properties.SAPLogonLanguage;
            logon.SAPSystem = properties.SAPSystem;
            logon.SAPClient = properties.SAPClient;
            logon.ApplicatioServerHost = properties.ApplicatioServerHost;
            logon.SystemNumber = properties.SystemNumber;
            logon.MessageServerHost = properties.MessageServerHost;
            logon.MsgLogonGroup = properties.MsgLogonGroup;
            logon.UseSSO1 = !string.IsNullOrEmpty(properties.SNCPartnerName);
            logon.SNCPartnerName = properties.SNCPartnerName;
            logon.SNC_MyName = properties.SNC_MyName;
            logon.EPUrl = properties.EPLogonUrl;
            int qop;
            if (int.TryParse(properties.SNCQop, out qop)) logon.SNC_QOP = qop;
            return logon;
        }
    }
}
