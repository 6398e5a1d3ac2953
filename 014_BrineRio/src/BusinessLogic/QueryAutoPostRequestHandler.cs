/*
 * Adds query-specific behaviour to AutoPostRequestHandler. EnqueueRequest places a query run on a
 * fixed request queue, tagged with the QUERY product code and the caller's callback URL.
 * CheckRequestStatus reads the stored auto-post record for a request id and turns it into a
 * QueryRunnerReturn. For a run that is no longer pending, it also parses the stored ROI table into
 * one QueryRoiDetails object per row.
 */
namespace BrineRio.BusinessLogic
{
    using System;
    using System.Data;

    using BrineRio.Common;
    using BrineRio.DataAccess.DataInterface;

    public class QueryAutoPostRequestHandler : AutoPostRequestHandler
    {
        /// <summary>
        /// Enques the request in to message queue
        /// </summary>
        /// <param name="runParameters">Run parameters</param>
        /// <param name="autoPostInfo">queue info</param>
        public void EnqueueRequest(ExecuteQueryParameters runParameters, QueryAutoPostInfo autoPostInfo, string executionId)
        {
            // The queue name, the product code as an int and the callback URL taken from
            // runParameters are fixed for query runs; executionId is passed through unchanged.
            this.EnqueueRequest(runParameters, autoPostInfo, "ws.qyaps.rqq", (int)ProductEnum.QUERY, executionId, runParameters.CallBackWebServiceUrl);
        }

        /// <summary>
        /// Check request status
        /// </summary>
        /// <param name="guid">request id</param>
        public QueryRunnerReturn CheckRequestStatus(string guid)
        {
            QueryRunnerReturn parameters = null;
            // The lookup is given the configured query timeout; when it yields null, the method
            // returns null.
            AutoPostData data = this.GetAutoPostStatus(guid, ServerInterface.ServerConfiguration.ExecutionSettings.QueryTimeOut);

            if (data != null)
            {
                parameters = new QueryRunnerReturn();
                // The stored status text must be a StatusCodes member name, or Enum.Parse throws
                // and no result is returned.
                parameters.StatusCode = (StatusCodes)Enum.Parse(typeof(StatusCodes), data.StatusCode);
                ServerInterface.Logger.DebugFormat("{0}: Current status is '{1}'.", guid, parameters.StatusCode.ToString());

                // A pending run returns only its status. Data, error and ROI are filled in once it
                // leaves Pending.
                if (parameters.StatusCode != StatusCodes.Pending)
                {
                    parameters.DataSource = data.DataSource;
                    parameters.ErrorMessage = data.ErrorMessage;
                    // When GetRoiData gives null or an empty table, RoiData stays null and
                    // RoiDetails is not set.
                    DataTable roiData = this.GetRoiData(data.ROIData);
                    if (roiData != null && roiData.Rows.Count > 0)
                    {
                        int i = 0;
                        QueryRoiColumns queryRoiColumns = new QueryRoiColumns();
                        ServerInterface.Logger.Debug(guid + ": ROI data is available.");

                        // The array has one slot per ROI row. RoiDetails starts as an empty
                        // object, so it is not null even if parsing fails below.
                        parameters.RoiData = new QueryRoiDetails[roiData.Rows.Count];
                        parameters.RoiDetails = new QueryRoiDetails();
                        try
                        {
                            // A parse error in any row leaves the loop. Rows before it stay
                            // filled, later slots stay null, and RoiDetails keeps the empty object
                            // because the copy after the loop is skipped.
                            for (; i < roiData.Rows.Count; i++)
                            {
                                parameters.RoiData[i] = new QueryRoiDetails();
                                // DateTime.Parse, int.Parse and TimeSpan.Parse read the cell text
                                // using the current culture's formats.
                                parameters.RoiData[i].DateTimeOfRun = DateTime.Parse(roiData.Rows[i][queryRoiColumns.DateTimeOfRun].ToString());
                                parameters.RoiData[i].NumberOfRecords = int.Parse(roiData.Rows[i][queryRoiColumns.NumberOfRecords].ToString());
                                parameters.RoiData[i].OutputFileName = roiData.Rows[i][queryRoiColumns.OutputFileName].ToString();
                                parameters.RoiData[i].QueryFileName = roiData.Rows[i][queryRoiColumns.QueryFileName].ToString();
                                parameters.RoiData[i].ReasonForRun = roiData.Rows[i][queryRoiColumns.ReasonForRun].ToString();
                                parameters.RoiData[i].SAPClient = roiData.Rows[i][queryRoiColumns.SAPClient].ToString();
                                parameters.RoiData[i].SAPSystem = roiData.Rows[i][queryRoiColumns.SAPSystem].ToString();
                                parameters.RoiData[i].SAPUser = roiData.Rows[i][queryRoiColumns.SAPUser].ToString();
                                parameters.RoiData[i].TablesUsed = roiData.Rows[i][queryRoiColumns.TablesUsed].ToString();
                                parameters.RoiData[i].TimeToExecute = TimeSpan.Parse(roiData.Rows[i][queryRoiColumns.TimeToExecute].ToString());
                                // The user name is always empty in results built here.
                                parameters.RoiData[i].TalberenUserName = string.Empty;
                                parameters.RoiData[i].OutputFields = roiData.Rows[i][queryRoiColumns.OutputFields].ToString();
                                parameters.RoiData[i].SelectionFields = roiData.Rows[i][queryRoiColumns.SelectionFields].ToString();
                                parameters.RoiData[i].UnattendedLogMessage = roiData.Rows[i][queryRoiColumns.UnattendedLogMessage].ToString();
                                // When the cell object is null, DateTime.MinValue is used;
                                // otherwise its text is parsed like the run date.
                                parameters.RoiData[i].TimeOfOccurence = roiData.Rows[i][queryRoiColumns.TimeOfOccurence] == null ? DateTime.MinValue : DateTime.Parse(roiData.Rows[i][queryRoiColumns.TimeOfOccurence].ToString());
                            }

                            // The first ROI row is also exposed on its own as RoiDetails.
                            parameters.RoiDetails = parameters.RoiData[0];
                        }
                        catch (Exception ex)
                        {
                            // We don't break as ROI is not mandatory
                            ServerInterface.Logger.Error("Exception while creating ROI structure from ROI data table.", ex);
                        }
                    }
                }
            }

            // Null when no auto-post record was found; otherwise status only while pending, or
            // status, data, error and any ROI details once finished.
            return parameters;
        }
    }
}
