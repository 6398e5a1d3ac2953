/*
 * Consumes worker responses for queued executions and delivers them to the caller's callback web
 * service. HandleAutoPostResponse finds the Pending AutoPostData row for the execution id. A
 * progress response updates that row. A final response is sent to the callback URL, or stored in
 * the row when there is no URL or the call fails. A successful callback also starts
 * SendFailedCallbacks, which, under a database lock table, replays and deletes the stored results
 * for the same URL. A static set of handled ids, cleared by an hourly timer, keeps a repeated
 * response from being processed twice.
 */
using System;
using System.IO;
using System.Data;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using BrineRio.Common;
using BrineRio.DataAccess.Repositories;
using BrineRio.BusinessLogic.Common;
using BrineRio.DataAccess.DataInterface;
using BrineRio.CentralCallbackService;

namespace BrineRio.BusinessLogic
{
    public class AutoPostResponseHandler
    {
        /// <summary>
        /// Shared by all instances: it maps execution ids that are finished or abandoned to the
        /// time they were added, and entries are removed only all together by Timer_Tick.
        /// </summary>
        static Dictionary<string, DateTime> _completedIDs = new Dictionary<string, DateTime>();
        /// <summary>
        /// Due time and period are both 3600000 ms, so the set is emptied once an hour; a duplicate
        /// arriving after a clear is then stopped by the database status check instead.
        /// </summary>
        static Timer timer = new Timer(new TimerCallback(Timer_Tick), null, 3600000, 3600000);

        public void HandleAutoPostResponse(object responseData, string executionId)
        {
            try
            {
                // Anything that is not a ServerRunnerReturn, including null, becomes an exception
                // that the outer catch only logs.
                ServerRunnerReturn objReturn = responseData as ServerRunnerReturn;
                if (objReturn == null)
                {
                    throw new Exception("No data returned in response queue.");
                }

                // if received response is processed already then the ID will be in the memory.
                // processing the response again leads to many issues.
                // hence no need to handle this response
                if (_completedIDs.ContainsKey(executionId))
                {
                    return;
                }


                AutoPostDataDao autoPostDao = new AutoPostDataDao();
                AutoPostData autoPostData = autoPostDao.GetBySessionId(executionId);

                // if the callback already timed out then response handling should be stopped.
                if (autoPostData == null || autoPostData.StatusCode != "Pending")
                {
                    // The id is remembered so later duplicates return before any database lookup;
                    // note that the status is compared here with the exact string "Pending",
                    // including case.
                    _completedIDs.Add(executionId, DateTime.Now);
                    return;
                }

                // Progress responses carry their text in ErrorMessage. It is stored as
                // CurrentStatus with a fresh timestamp, which GetAutoPostStatus measures its
                // timeout from, and the id is not marked as completed.
                if (objReturn.StatusCode == StatusCodes.Pending)
                {
                    autoPostData.CurrentStatus = objReturn.ErrorMessage;
                    autoPostData.LastUpdatedDateTime = DateTime.Now;
                    autoPostDao.SaveOrUpdate(autoPostData);
                    return;
                }
                
                // add the exection id in completed id list so as to ignore response handling if called again.
                try
                {
                    // Add throws if the id is already present, for example when two responses for
                    // one id both pass the earlier check; that exception is swallowed so handling
                    // continues.
                    _completedIDs.Add(executionId, DateTime.Now);
                }
                catch { };

                String strCallbackError = string.Empty;
                // With these defaults, the result is saved into the row and kept, which is the
                // outcome when there is no callback URL or the callback fails. Only a successful
                // callback sets bDeleteEntry false, so the row is deleted, and enables the flush
                // of older stored results.
                bool bDeleteEntry = true;
                bool bSendFailedCallbacks = false;

                if (!string.IsNullOrEmpty(autoPostData.CallBackServiceUrl))
                {
                    try
                    {
                        AutoPostReturn objAutoPostReturn = new AutoPostReturn();
                        objAutoPostReturn.DataSource = objReturn.DataSource;
                        objAutoPostReturn.RoiDetails = objReturn.RoiDetails;
                        // AutoPostSuccess is true only for StatusCodes.OK; every other final
                        // status is reported to the callback as a failure.
                        objAutoPostReturn.AutoPostSuccess = (objReturn.StatusCode.Equals(StatusCodes.OK) ? true : false);
                        objAutoPostReturn.ErrorMessage = objReturn.ErrorMessage;
                        objAutoPostReturn.Guid = executionId;

                        WSAutoPost objAutoPost = new WSAutoPost();
                        objAutoPost.Url = autoPostData.CallBackServiceUrl;
                        objAutoPost.Credentials = CredentialCache.DefaultCredentials;

                        // If the row was updated less than DelayBeforeCallback seconds ago, the
                        // thread sleeps for the full delay, not just the remainder. With a delay
                        // of 5 and a last update 2 seconds ago, it still sleeps 5 seconds; a row
                        // never updated by progress is not delayed.
                        if (DateTime.Now < autoPostData.LastUpdatedDateTime.AddSeconds(ServerInterface.ServerConfiguration.ExecutionSettings.DelayBeforeCallback))
                        {
                            ServerInterface.Logger.Debug(string.Format("{0}: pause before sending callback.", executionId));
                            System.Threading.Thread.Sleep(ServerInterface.ServerConfiguration.ExecutionSettings.DelayBeforeCallback * 1000);
                        }

                        ServerInterface.Logger.Debug(string.Format("{0}: Callback service is called for url: {1}.", executionId, autoPostData.CallBackServiceUrl));
                        objAutoPost.AutoPostCallback(objAutoPostReturn);
                        ServerInterface.Logger.Debug(executionId + ": Callback execution is completed successfully.");

                        bDeleteEntry = false;
                        bSendFailedCallbacks = true;
                    }
                    catch (System.InvalidOperationException invalidOpException)
                    {
                        // An InvalidOperationException is recorded as a network error and any
                        // other exception as a central error. In both cases the flags keep their
                        // defaults, so the result is stored for a later retry.
                        ServerInterface.Logger.Error(executionId + ": Network error found while returning back data to callback service.", invalidOpException);
                        strCallbackError = "NetworkError: " + invalidOpException.Message;
                    }
                    catch (Exception ex)
                    {
                        ServerInterface.Logger.Error(executionId + ": Error found while returning back data to callback service.", ex);
                        strCallbackError = "CentralError: " + ex.Message;
                    }
                }
                else
                {
                    bDeleteEntry = true;
                }


                //delete or update the database record as the callback is executed
                if (bDeleteEntry)
                {
                    ServerInterface.Logger.Debug(string.Format("{0}: Modifying database after run.", executionId));
                    // The row keeps the full result so SendFailedCallbacks can rebuild the
                    // AutoPostReturn later; its StatusCode leaves Pending, so repeated responses
                    // for this id stop at the earlier status check.
                    autoPostData.DataSource = objReturn.DataSource;
                    autoPostData.StatusCode = objReturn.StatusCode.ToString();
                    autoPostData.ErrorMessage = objReturn.ErrorMessage;
                    autoPostData.CurrentStatus = "Execution Completed.";
                    autoPostData.LastUpdatedDateTime = DateTime.Now;
                    if (objReturn.RoiDetails != null)
                    {
                        // store the ROI details table as string
                        StringWriter sw = new StringWriter();
                        // ROI details are written with their schema so that DataTable.ReadXml in
                        // GetRoiData can rebuild the columns and their types.
                        objReturn.RoiDetails.WriteXml(sw, XmlWriteMode.WriteSchema, false);
                        autoPostData.ROIData = sw.ToString();
                        sw.Dispose();
                    }
                    autoPostDao.SaveOrUpdate(autoPostData);
                }
                else
                {
                    // After a delivered callback, nothing is kept in AutoPostData for this id.
                    autoPostDao.Delete(autoPostData);
                }

                // Picks the history row written at enqueue time, found by its RequestPending
                // status, and marks it completed with any callback and execution errors.
                AutoPostHistory objHistory = AutoPostHistoryDao.GetBySessionId(executionId, AsyncHistoryStatus.RequestPending.ToString());
                objHistory.Status = AsyncHistoryStatus.RequestCompleted.ToString();
                objHistory.CallBackError = strCallbackError;
                objHistory.ExecutionError = objReturn.ErrorMessage;
                objHistory.FinishTime = DateTime.Now;
                AutoPostHistoryDao.Update(objHistory);
                ServerInterface.Logger.Debug(executionId + ": AutoPostHistory table has been modified.");

                // The flush runs on the thread handling this response, only after this callback
                // succeeded, and only for the same URL.
                if (bSendFailedCallbacks)
                {
                    SendFailedCallbacks(autoPostData.CallBackServiceUrl);
                }

            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error(executionId + ": Error in handling autopost response.", ex);
            }
        }

        /// <summary>
        /// Loop: fetch a stored row for the URL, send it, write a CallbackRetried history row,
        /// delete the stored row, then fetch the next, until none remains or a network error stops
        /// it.
        /// </summary>
        private void SendFailedCallbacks(string pstrCallbackServiceUrl)
        {

            // pstrCallbackServiceUrl can be null if the sync execution is done and hence no need to proceed further
            if (string.IsNullOrEmpty(pstrCallbackServiceUrl)) return;

            AutoPostDataDao objAutoPostDao = new AutoPostDataDao();
            AutoPostData autoPostData = null;

            string strExecutionId = string.Empty;

            autoPostData = objAutoPostDao.GetByCallbackUrl(pstrCallbackServiceUrl);

            //if the latest entry doesn't exist then no need to proceed further or else create a lock table and proceed.
            if (autoPostData == null || !objAutoPostDao.CreateLockTable())
                return;

            try
            {
                // The URL is lower-cased before the lookups inside the loop, while the first
                // lookup above used it as given.
                pstrCallbackServiceUrl = pstrCallbackServiceUrl.ToLowerInvariant();
                ServerInterface.Logger.Debug("Callback retry process is started for central url: " + pstrCallbackServiceUrl);

                while (autoPostData != null)
                {
                    strExecutionId = autoPostData.SessionId;

                    AutoPostReturn objAutoPostReturn = new AutoPostReturn();
                    objAutoPostReturn.DataSource = autoPostData.DataSource;
                    objAutoPostReturn.RoiDetails = GetRoiData(autoPostData.ROIData);
                    // Success is read back from the stored StatusCode string by comparing it with
                    // "ok" ignoring case.
                    objAutoPostReturn.AutoPostSuccess = autoPostData.StatusCode.Equals("ok", StringComparison.InvariantCultureIgnoreCase);
                    objAutoPostReturn.ErrorMessage = autoPostData.ErrorMessage;
                    objAutoPostReturn.Guid = strExecutionId;

                    WSAutoPost objAutoPost = new WSAutoPost();
                    objAutoPost.Url = autoPostData.CallBackServiceUrl;
                    objAutoPost.Credentials = CredentialCache.DefaultCredentials;

                    string strCallbackError = string.Empty;
                    try
                    {
                        objAutoPost.AutoPostCallback(objAutoPostReturn);
                        ServerInterface.Logger.Debug(strExecutionId + ": Callback retry successful.");
                    }
                    catch (System.InvalidOperationException invalidOpException)
                    {
                        ServerInterface.Logger.Error(strExecutionId + ": Network error in callback retry.", invalidOpException);
                        strCallbackError = "NetworkError: " + invalidOpException.Message;
                        // A network error ends the whole loop and leaves the current row in place
                        // for a later retry; other errors are recorded, and the loop deletes that
                        // row and moves on.
                        break;
                    }
                    catch (Exception ex)
                    {
                        ServerInterface.Logger.Error(strExecutionId + ": Error in callback retry.", ex);
                        strCallbackError = "CentralError: " + ex.Message;
                    }
                    finally
                    {
                        //insert a record in autopost history table
                        AutoPostHistory objHistory = new AutoPostHistory()
                        {

                            StartTime = DateTime.Now,
                            FinishTime = DateTime.Now,
                            ProductType = autoPostData.ProductType,
                            CallBackServiceUrl = autoPostData.CallBackServiceUrl,
                            SessionId = autoPostData.SessionId,
                            Status = AsyncHistoryStatus.CallbackRetried.ToString(),
                            CallBackError = strCallbackError
                        };
                        // The finally block writes a CallbackRetried history row for every
                        // attempt, including the one whose network error ends the loop.
                        AutoPostHistoryDao.Update(objHistory);
                    }

                    // delete the entry
                    objAutoPostDao.Delete(autoPostData);

                    // get the next entry if exists
                    autoPostData = objAutoPostDao.GetByCallbackUrl(pstrCallbackServiceUrl);


                }

            }
            catch (Exception ex)
            {
                ServerInterface.Logger.Error("Exception while sending failed query callbacks", ex);
            }
            finally
            {
                // irrespective of status, delete the lock table
                objAutoPostDao.DeleteLockTable(true);
                ServerInterface.Logger.Debug("Callback retry process is completed.");
            }

        }

        /// <summary>
        /// Same as the request handler's GetRoiData: null for empty input, and an empty DataTable
        /// if the XML cannot be read.
        /// </summary>
        private DataTable GetRoiData(string roiData)
        {
            DataTable dtRoi = null;
            if (!string.IsNullOrEmpty(roiData))
            {
                StringReader strReader = new StringReader(roiData);
                try
                {
                    dtRoi = new DataTable();
                    dtRoi.ReadXml(strReader);
                }
                catch (Exception ex)
                {
                    ServerInterface.Logger.Error("Exception while creating data table from ROI data.", ex);
                }
                finally
                {
                    strReader.Dispose();
                    strReader = null;
                }
            }
            return dtRoi;
        }

        private static void Timer_Tick(Object obj)
        {
            try
            {
                // Clearing everything at once also forgets responses handled just before the tick,
                // and for those ids only the database status check then prevents reprocessing.
                _completedIDs.Clear();
            }
            catch { }
        }
    }
}
