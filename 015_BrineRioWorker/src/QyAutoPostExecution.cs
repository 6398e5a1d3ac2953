/*
 * Runs a query auto-post request inside the base class's RunAndRespond, which hands Run the
 * response to fill. Run resolves one SAP connection string and runs each script in order through
 * QyServiceRequest.RunQuery. Each script's rows go into the response as a QueryResult element
 * tagged with its name. All runs add their ROI entries to one shared log, which RoiTable turns
 * into the response's ROI table once every script has finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ShuttleEngine;
using BrineRio.Common;

namespace BrineRio.Worker
{
    /// <summary>
    /// Runs a query auto-post request: the query engine runs each of the request's scripts on the
    /// SAP connection; the rows of each (a QueryResult element a script) and the runs' ROI data go
    /// back to the server.
    /// </summary>
    class QyAutoPostExecution : AutoPostExecution
    {
        /// <summary>
        /// The queue this executor was created for; each request hands it on to RunAndRespond.
        /// </summary>
        private readonly Queues queue;

        internal QyAutoPostExecution(Queues queue)
        {
            this.queue = queue;
        }

        internal override void Execute(AutoPostInfo autopostInfo, object runParameters)
        {
            // Direct casts: a request of another auto-post kind routed here throws
            // InvalidCastException instead of running.
            QueryAutoPostInfo info = (QueryAutoPostInfo)autopostInfo;
            ExecuteQueryParameters parameters = (ExecuteQueryParameters)runParameters;
            RunAndRespond(info, queue, response => Run(info, parameters, response));
        }

        private void Run(QueryAutoPostInfo info, ExecuteQueryParameters parameters, ServerRunnerReturn response)
        {
            // Without the caller's own SAPParameters the request's connection string is used
            // unchanged; the new LogonDetailsForServer is filled only when they are given.
            string connection = TxAutoPostExecution.SapConnectionString(new LogonDetailsForServer(), parameters.SapConnectionString, info.SAPParameters);
            var log = new List<RunLogInfoStruct>();
            XElement results = new XElement("QueryResults");
            // An exception from any run leaves the later scripts unrun and DataSource and
            // RoiDetails unset.
            foreach (QueryScriptInfo script in parameters.QueryScripts)
            {
                SendResponse(new ServerRunnerReturn { StatusCode = StatusCodes.Pending, ErrorMessage = "Running " + script.QueryScriptName }, true);
                string message;
                DataTable rows = QyServiceRequest.RunQuery(script.QueryScript, script.QueryScriptName, connection, script.MaxRecordsToExtract, log, out message);
                XElement result = QyServiceRequest.ResultXml(rows);
                // A null script name is written as an empty attribute, since XAttribute rejects a
                // null value.
                result.Add(new XAttribute("QueryScriptName", script.QueryScriptName ?? string.Empty));
                results.Add(result);
            }

            // With scripts A and B the bytes hold one QueryResults root with two QueryResult
            // children, A's first, each carrying its script name.
            response.DataSource = Encoding.UTF8.GetBytes(results.ToString());
            response.RoiDetails = RoiTable(log);
        }

        /// <summary>
        /// The runs' ROI entries in the columns the server reads (QueryRoiColumns).
        /// </summary>
        private static DataTable RoiTable(List<RunLogInfoStruct> log)
        {
            var names = new QueryRoiColumns();
            DataTable roi = new DataTable("QueryRoiData");
            // Fifteen columns; Rows.Add below fills them by position, so both lists must keep the
            // same order.
            string[] columns = { names.QueryFileName, names.DateTimeOfRun, names.SAPSystem, names.SAPClient, names.SAPUser, names.NumberOfRecords, names.TimeToExecute,
                names.OutputFileName, names.ReasonForRun, names.TablesUsed, names.TalberenUserName, names.OutputFields, names.SelectionFields, names.UnattendedLogMessage, names.TimeOfOccurence };
            foreach (string column in columns)
            {
                roi.Columns.Add(column);
            }
            foreach (RunLogInfoStruct entry in log)
            {
                // The eleventh column gets an empty string, and DateTimeOfRun fills both the
                // run-time and occurrence columns in the sortable yyyy-MM-ddTHH:mm:ss pattern.
                roi.Rows.Add(entry.QueryFileName, entry.DateTimeOfRun.ToString("s"), entry.SAPSystem, entry.Client, entry.UserName, entry.NumberOfRecords, entry.TimeToExecute,
                    entry.OutputFileName, entry.ReasonForRun, entry.TablesUsed, string.Empty, entry.OutputFields, entry.SelectionFields, entry.Message, entry.DateTimeOfRun.ToString("s"));
            }
            return roi;
        }
    }
}
