/*
 * Base class holding protected helpers for queued execution requests. EnqueueRequest records a
 * RequestPending history row and a Pending AutoPostData row keyed by the execution id, then
 * publishes the parameters to the queue named by the routing key. GetAutoPostStatus is the polling
 * side: it reads that row, logs a history entry, turns a stalled pending request into an error and
 * deletes the row once it returns a final state. GetRoiData rebuilds the ROI DataTable from its
 * stored XML string.
 */
using BrineRio.QueueManagement;
using BrineRio.Common;
using BrineRio.BusinessLogic.Common;
using System;
using System.Data;
using System.IO;
using System.ServiceModel;
using BrineRio.DataAccess.Repositories;
using BrineRio.DataAccess.DataInterface;

namespace BrineRio.BusinessLogic
{
    public class AutoPostRequestHandler
    {

        /// <summary>
        /// Both database rows are written before publishing, so a response handler or a status poll
        /// that looks up the execution id finds them. FinishTime and LastUpdatedDateTime start at
        /// SqlDateTime.MinValue, the earliest value a SQL Server datetime column accepts.
        /// </summary>
        protected void EnqueueRequest(object runParameters, AutoPostInfo objAutoPostInfo, string routingKey, int productType, string executionId, string pstrCallBackServiceUrl)
        {
            //create an entry in history table for this request.
            AutoPostHistory objHistory = new AutoPostHistory()
            {
                StartTime = DateTime.Now,
                FinishTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value,
                ProductType = productType,
                CallBackServiceUrl = pstrCallBackServiceUrl,
                SessionId = executionId,
                Status = AsyncHistoryStatus.RequestPending.ToString()
            };
            AutoPostHistoryDao.Update(objHistory);
            ServerInterface.Logger.Debug(executionId + ": Entry has been created in AutopostHistory table.");

            //insert a record in AutoPostData table for call back purposes
            AutoPostDataDao autoPostDao = new AutoPostDataDao();
            AutoPostData autoPostData = new AutoPostData()
            {
                StatusCode = StatusCodes.Pending.ToString(),
                CallBackServiceUrl = pstrCallBackServiceUrl,
                SessionId = executionId,
                ProductType = productType,
                LastUpdatedDateTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value
            };
            // The minimal LastUpdatedDateTime does not trigger the timeout in GetAutoPostStatus,
            // because that check also needs a non-empty CurrentStatus, which only a worker's
            // progress report sets.
            autoPostDao.SaveOrUpdate(autoPostData);
            ServerInterface.Logger.Debug(executionId + ": Entry has been created in AutopostData table.");

            //publish the request to queue
            AutoPostRequestParameter parameter = new AutoPostRequestParameter();
            parameter.RunParameter = runParameters;
            parameter.AutoPostInfo = objAutoPostInfo;

            // The routing key is used as the queue name, and the execution id is published
            // together with the parameter object so the response can be matched back to the stored
            // rows.
            QueueManager.Instance.GetPublisher(new QueueInfo
            {
                QueueName = routingKey
            }).PublishRequest(executionId, parameter);

            ServerInterface.Logger.Debug(executionId + ": Autopost request is published to the queue.");
        }

        /// <summary>
        /// timeout is in minutes and is measured from the row's LastUpdatedDateTime.
        /// </summary>
        protected AutoPostData GetAutoPostStatus(string guid, int timeout)
        {
            AutoPostDataDao autoPostDao = new AutoPostDataDao();

            // While the lock table created by the callback retry loop exists, status queries are
            // refused with an AutoPostLock fault.
            if (autoPostDao.IsLockTableExists())
            {
                throw new System.ServiceModel.FaultException<BrineRio.BusinessLogic.Common.ServerFault>(
                    new BrineRio.BusinessLogic.Common.ServerFault { ErrorCode = (int)ErrorCodes.AutoPostLock }, ServerResources.ServerResources.IDS_PendingCallbackJobs);
            }

            AutoPostData objAutoPostData = autoPostDao.GetBySessionId(guid);
            if (objAutoPostData != null)
            {
                // The stored status is compared with the Pending name ignoring case.
                bool bPending = objAutoPostData.StatusCode.Equals(StatusCodes.Pending.ToString(), StringComparison.InvariantCultureIgnoreCase);
                AutoPostHistory history = new AutoPostHistory()
                {
                    StartTime = DateTime.Now,
                    FinishTime = DateTime.Now,
                    ProductType = objAutoPostData.ProductType,
                    CallBackServiceUrl = objAutoPostData.CallBackServiceUrl,
                    SessionId = objAutoPostData.SessionId,
                    Status = bPending ? AsyncHistoryStatus.CheckStatusPending.ToString() : AsyncHistoryStatus.CheckStatusCompleted.ToString()
                };
                AutoPostHistoryDao.Update(history);
                ServerInterface.Logger.Debug(guid + "AutopostHistory table is updated.");

                // A pending request is declared failed only when a worker has reported a
                // CurrentStatus and the last update is more than timeout minutes old. For example,
                // with timeout 30 and a last update at 10:00, any check after 10:30 returns Error,
                // and the message includes the last reported status.
                if (bPending && !string.IsNullOrEmpty(objAutoPostData.CurrentStatus))
                {
                    if (DateTime.Now > objAutoPostData.LastUpdatedDateTime.AddMinutes(timeout))
                    {
                        bPending = false;
                        objAutoPostData.StatusCode = StatusCodes.Error.ToString();
                        objAutoPostData.ErrorMessage = string.Format(objAutoPostData.ProductType == (int)ProductEnum.TRANSACTION ?
                            ServerResources.ServerResources.IDS_FatalErrorInAutoPost : ServerResources.ServerResources.IDS_FatalErrorInQueryAutoPost, objAutoPostData.CurrentStatus);

                        ServerInterface.Logger.Warn(guid + "Autopost request was aborted by worker.");
                    }
                }

                // Once a non-pending result is returned, the row is deleted, so a later call with
                // the same guid gets null.
                if (!bPending)
                {
                    autoPostDao.Delete(objAutoPostData);
                    ServerInterface.Logger.Debug(guid + "Entry is deleted from AutoPostData table.");
                }

            }

            return objAutoPostData;
        }

        /// <summary>
        /// Returns null for empty input; XML that cannot be read is logged and yields the empty
        /// DataTable rather than null.
        /// </summary>
        protected DataTable GetRoiData(string roiData)
        {
            DataTable roiTable = null;
            if (!string.IsNullOrEmpty(roiData))
            {
                StringReader reader = new StringReader(roiData);
                try
                {
                    roiTable = new DataTable();
                    roiTable.ReadXml(reader);
                }
                catch (Exception ex)
                {
                    ServerInterface.Logger.Error("Exception while creating data table from ROI data.", ex);
                }
                finally
                {
                    reader.Dispose();
                }
            }
            return roiTable;
        }
            
    }
}
