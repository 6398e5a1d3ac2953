using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using ShuttleEngine;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.AutoLogon;
using BrineRio.Common;

namespace BrineRio.Worker
{
    /// <summary>
    /// Runs a request to a published query service: the query engine runs the service's script on
    /// the SAP connection, and its rows go back as ResultData elements, to the caller's reply queue
    /// (sync) or to the server's async response queue.
    /// </summary>
    class QyServiceRequest
    {
        private readonly Queues queue;

        internal QyServiceRequest(Queues queue)
        {
            this.queue = queue;
        }

        /// <summary>
        /// Handles a request of the shape [QWsExecutionParameters or an error string, request id, Publisher].
        /// </summary>
        internal void HandleRequest(object objParams)
        {
            TxServiceRequest.Handle<QWsExecutionParameters>(objParams, queue, Execute, ProductType.QUERY, Constants.QyXmlAsyncResponseQueue);
        }

        /// <summary>
        /// Runs the script with the request's record limit; a count-only request returns the count.
        /// </summary>
        private WsExecutionResponse Execute(QWsExecutionParameters parameters)
        {
            string connection = parameters.SapCredentials;
            if (parameters.SapLogonProperties != null)
            {
                connection = TxServiceRequest.LogonData(new LogonDetailsForServer(), parameters.SapLogonProperties).GetConnectionString();
            }

            var log = new List<RunLogInfoStruct>();
            Stopwatch engine = Stopwatch.StartNew();
            string message;
            DataTable rows = RunQuery(parameters.ScriptBlob, parameters.ServiceName, connection, parameters.NumberOfRecordsToFetch ?? 0, log, out message);
            return new WsExecutionResponse
            {
                XmlDatasource = parameters.GetRecordsCountOnly ? null : ResultXml(rows).ToString(),
                FetchedRecordCount = parameters.GetRecordsCountOnly ? rows.Rows.Count : -1,
                LogMessage = message,
                LogInfoForQuery = log,
                EngineElapsedTime = engine.ElapsedMilliseconds
            };
        }

        /// <summary>
        /// Opens the SAP connection from the logon string as the engine does (011's ALFManager), runs
        /// the script with the query engine and adds the run's ROI entry to the log.
        /// </summary>
        internal static DataTable RunQuery(byte[] script, string scriptName, string connectionString, int rowCount, List<RunLogInfoStruct> log, out string message)
        {
            var logon = new ALFManager();
            logon.GetLogonFieldsFromALFString(connectionString);
            SapConnector connector = logon.SapConnector;
            connector.OpenConnection();
            try
            {
                DateTime start = DateTime.Now;
                var runner = new QueryEngine.QueryRunner(connector.SapConnectionObj);
                DataTable rows = runner.Run(script, rowCount);
                message = runner.Log;
                log.Add(new RunLogInfoStruct
                {
                    QueryFileName = scriptName, DateTimeOfRun = start, TimeToExecute = DateTime.Now - start, Status = true, NumberOfRecords = rows.Rows.Count,
                    SAPSystem = connector.SystemName, Client = int.Parse(connector.Client), UserName = connector.UserName, TablesUsed = rows.TableName,
                    OutputFields = string.Join(",", rows.Columns.Cast<DataColumn>().Select(column => column.ColumnName)), Message = message
                });
                return rows;
            }
            finally
            {
                connector.CloseConnection(false);
            }
        }

        /// <summary>
        /// The rows as the server reads a query's result: a ResultData element a row, holding an
        /// element a field.
        /// </summary>
        internal static XElement ResultXml(DataTable rows)
        {
            return new XElement("QueryResult", rows.Rows.Cast<DataRow>().Select(row =>
                new XElement("ResultData", rows.Columns.Cast<DataColumn>().Select(column => new XElement(column.ColumnName, row[column])))));
        }
    }
}
