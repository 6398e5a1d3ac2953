/*
 * Abstract base for running an autopost request and returning its result. ExecuteRequest unpacks
 * the incoming parameter array, records the request id in mstrRequestId, starts timing and hands
 * the request to the subclass's Execute. RunAndRespond runs a callback under the request's Windows
 * credentials and sends the resulting ServerRunnerReturn. If sending fails it stores the response
 * through SaveResponse, and in either case it then acks the request. SendResponse and SaveResponse
 * both key on mstrRequestId, so it must be set before they run, and one instance serves one
 * request at a time.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.IO;
using System.Collections.Generic;
using BrineRio.Common;
using System.Collections;
using ShuttleEngine;
using BrineRio.Worker.DataAccess;
using BrineRio.QueueManagement;

namespace BrineRio.Worker
{
    /// <summary>
    /// Represents base class for executing autopost requests.
    /// </summary>
    abstract class AutoPostExecution
    {
        #region Protected members
        /// <summary>
        /// Id of the current request; used as the message id for publishing, the database key for
        /// saved responses and the prefix of log lines.
        /// </summary>
        protected string mstrRequestId;
        protected Stopwatch mswRequest;
        /// <summary>
        /// Created only when the request enables performance counters, and not started here;
        /// otherwise it stays null.
        /// </summary>
        protected Stopwatch mswEngine;
        #endregion

        #region Abstract functions

        /// <summary>
        /// Abstract method for Autopost execution.
        /// </summary>
        /// <param name="autopostInfo"></param>
        /// <param name="runParameters"></param>
        internal abstract void Execute(AutoPostInfo autopostInfo, object runParameters);

        #endregion

        #region Internal Methods

        /// <summary>
        /// Method to handle autopost request.
        /// </summary>
        /// <param name="pobjParams"></param>
        internal void ExecuteRequest(Object pobjParams)
        {
            try
            {
                // Expected layout: index 0 holds the AutoPostRequestParameter, index 1 the request
                // id string. Anything thrown while unpacking is caught below and only logged.
                object[] param = pobjParams as object[];
                AutoPostRequestParameter autopostParams = param[0] as AutoPostRequestParameter;
                mstrRequestId = param[1] as String;
                // When index 0 is not an AutoPostRequestParameter, an error response naming index
                // 1 is sent at once, and no ack is sent here.
                if (autopostParams == null)
                {
                    ServerRunnerReturn objResponse = new ServerRunnerReturn();
                    objResponse.ErrorMessage = "Error while handling AutoPost request: " + param[1];
                    objResponse.StatusCode = StatusCodes.Error;
                    WorkerManager.Logger.Error(mstrRequestId + " : " + objResponse.ErrorMessage);
                    SendResponse(objResponse, false);
                    return;
                }
                this.mswRequest = new Stopwatch();
                this.mswRequest.Start();
                if (autopostParams.AutoPostInfo.EnablePerfCounters)
                {
                    this.mswEngine = new Stopwatch();
                }

                Execute(autopostParams.AutoPostInfo, autopostParams.RunParameter);
            }
            catch (Exception exc)
            {
                // This path only logs; it sends no response or ack of its own.
                WorkerManager.Logger.Error(mstrRequestId + ": Exception in handling autopost request.", exc);
            }
        }

        /// <summary>
        /// Publish Autopost Queue,s response.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="message"></param>
        internal void SendResponse(ServerRunnerReturn response, bool message)
        {
            // True selects the first queue name and false the second; every call in this file
            // passes false.
            string queueName = message ? "ws.alapm.rpq" : "ws.alaps.rpq";
            IPublisher responsePublisher = QueueManager.Instance.GetPublisher(new QueueInfo { QueueName = queueName });
            // A publish failure propagates to the caller; RunAndRespond catches it and stores the
            // response instead.
            responsePublisher.PublishRequest(mstrRequestId, response);
            WorkerManager.Logger.Debug(mstrRequestId + ": Response successfully sent to the autopostResponseQueue.");
        }

        /// <summary>
        /// Runs the request as its Windows user; then sends the response, with the error of a failed
        /// run (a response that can't be sent is saved), and acks the request.
        /// </summary>
        internal void RunAndRespond(AutoPostInfo autopostInfo, Queues queue, Action<ServerRunnerReturn> run)
        {
            // Starts as OK. The callback fills in this same object, so whatever it set is kept
            // even if it later throws.
            ServerRunnerReturn response = new ServerRunnerReturn { StatusCode = StatusCodes.OK };
            try
            {
                WorkerUtility.RunAs(autopostInfo.WindowsCreds, autopostInfo.IsX509SSOLogon, () => run(response));
                WorkerManager.Logger.Debug(mstrRequestId + ": Autopost request is executed.");
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Error(mstrRequestId + ": Exception while executing autopost request.", exc);
                // Only the status and message are overwritten; other fields the callback already
                // set stay in the response.
                response.StatusCode = StatusCodes.Error;
                response.ErrorMessage = exc.Message;
            }

            try
            {
                SendResponse(response, false);
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Warn(mstrRequestId + ": Autopost response could not be sent.", exc);
                // Stored rows are resent later by AutopostHelper.SendFailedResponse.
                SaveResponse(response);
            }
            // Acked whether the response was sent or stored, and also when storing failed, since
            // SaveResponse only logs its own errors.
            WorkerManager.QueueListeners[queue].SendAck(mstrRequestId);
        }

        /// <summary>
        /// Saves failed response to database for future transfer.
        /// </summary>
        /// <param name="response"></param>
        internal void SaveResponse(ServerRunnerReturn response)
        {
            try
            {
                AutopostDataDao dao = new AutopostDataDao();
                dao.Save(new AutopostData(mstrRequestId)
                {
                    DataSource = response.DataSource,
                    ErrorMessage = response.ErrorMessage,
                    ROIData = GetROIData(response.RoiDetails)
                });
                WorkerManager.Logger.Debug(mstrRequestId + ": Response is saved successfully in worker database.");
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Warn(mstrRequestId + ": Exception while saving failed response.", exc);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets string ROI data.
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string GetROIData(DataTable dt)
        {
            string sROIData = string.Empty;
            try
            {
                if (dt != null)
                {
                    StringWriter sw = new StringWriter();
                    // The schema is written with the data so AutopostHelper can rebuild the table
                    // with ReadXml. A null table, or a failure here, yields an empty string, which
                    // AutopostHelper turns back into a null table.
                    dt.WriteXml(sw, XmlWriteMode.WriteSchema, false);
                    sROIData = sw.ToString();
                    sw.Dispose();
                }
            }
            catch (System.Exception exc)
            {
                WorkerManager.Logger.Warn("Exception while generating ROI datatable.", exc);
            }
            return sROIData;
        }

        #endregion
    }
}
