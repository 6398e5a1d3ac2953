/*
 * Runs a transaction auto-post request. Execute sends a Pending status naming the first script,
 * and then Run fills the response inside RunAndRespond. Run builds a Basic-edition engine and
 * loads its server interface with the SAP logon, the CPU delay and auto-post properties listing
 * every script. It then opens the first script and runs it as a server script. The data source
 * file and ROI table are read back from that interface.
 */
using System;
using System.Linq;
using ShuttleEngine;
using ShuttleEngine.AppOptions;
using BrineRio.Common;

namespace BrineRio.Worker
{
    /// <summary>
    /// Runs a transaction auto-post request: the scripts, linked one after another, post the rows
    /// of the first script's workbook to SAP; the posted workbook and the run's ROI data go back
    /// to the server.
    /// </summary>
    class TxAutoPostExecution : AutoPostExecution
    {
        private readonly Queues queue;

        internal TxAutoPostExecution(Queues queue)
        {
            this.queue = queue;
        }

        internal override void Execute(AutoPostInfo autopostInfo, object runParameters)
        {
            TransactionAutoPostInfo info = (TransactionAutoPostInfo)autopostInfo;
            MultiExecutionParameters parameters = (MultiExecutionParameters)runParameters;
            RunAndRespond(info, queue, response =>
            {
                // An empty script list throws here, before Run and any engine work start.
                SendResponse(new ServerRunnerReturn { StatusCode = StatusCodes.Pending, ErrorMessage = "Running " + parameters.TransactionScripts[0].ScriptName }, true);
                Run(info, parameters, response);
            });
        }

        private void Run(TransactionAutoPostInfo info, MultiExecutionParameters parameters, ServerRunnerReturn response)
        {
            // A process-wide option, set before the engine objects are built; nothing here resets
            // it.
            ApplicationOptions.Instance.IsWebServiceCall = true;
            TxApp app = new TxApp(TxApp.Edition.Basic);
            BrineRioInterface server = app.TxScript.ServerInterfaceObject;
            // Fills server.SapLogonData in place when the caller gives its own SAP logon.
            server.SAPConnectionString = SapConnectionString(server.SapLogonData, parameters.SAPConnectionString, info.SAPParameters);
            server.ObjRunOptions = new RunoptionsServer { IntDelayPerformance = info.DelayForCpuPerformance };
            // Every script is copied in order with its data source and sheet; only the first is
            // opened below, so the others reach the engine only through these properties.
            server.AutoPostProperties = new AutoPostServicePorperties
            {
                TransactionPerRun = parameters.TransactionsPerRun,
                ObjScriptInfo = parameters.TransactionScripts.Select(script => new TxScriptInfo
                {
                    ScriptName = script.ScriptName, ScriptStream = script.ScriptStream, DataSourceName = script.DataSourceName,
                    DataSourceStream = script.DataSourceStream, SheetName = script.SheetName
                }).ToArray()
            };

            app.TxScript.Open(parameters.TransactionScripts[0].ScriptStream, string.Empty, string.Empty);
            app.TxScript.ValidateRunData = info.ValidateScripts;
            app.TxScript.RunServerScript();

            // Read back from the AutoPostProperties object assigned above, after RunServerScript
            // returns.
            response.DataSource = server.AutoPostProperties.DataSourceFile;
            response.RoiDetails = server.ROIDataTable;
        }

        /// <summary>
        /// The request's SAP logon string, or the caller's own SAP logon (sap) when it gives one.
        /// </summary>
        internal static string SapConnectionString(LogonDetailsForServer logon, string connectionString, SAPParameters sap)
        {
            // SNCQop becomes a string here and LogonData parses it back: 9 becomes "9" and then
            // SNC_QOP 9. A non-empty SNCPartnerName also sets UseSSO1, and the given logon object
            // is changed in place.
            if (sap == null)
            {
                return connectionString;
            }
            return TxServiceRequest.LogonData(logon, new SapLogonProperties
            {
                SAPUser = sap.UserName, SAPPassword = sap.Password, SAPLogonLanguage = sap.Language, SAPSystem = sap.SAPSystem, SAPClient = sap.SAPClient,
                ApplicatioServerHost = sap.ApplicationServerHost, SystemNumber = sap.SystemNumber, MessageServerHost = sap.MessageServerHost, MsgLogonGroup = sap.LogonGroup,
                SNCPartnerName = sap.SNCPartnerName, SNC_MyName = sap.SNCMyName, SNCQop = sap.SNCQop.ToString(), EPLogonUrl = sap.EPLogonUrl
            }).GetConnectionString();
        }
    }
}
