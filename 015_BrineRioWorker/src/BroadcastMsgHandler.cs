/*
 * Tracks correlation ids in the worker database's RequestIDs table to decide whether a queued
 * request should be handled. HandleRequest adds or removes an id according to the incoming
 * RequestRecord. AlreadyProcessed reports whether an id is stored. ProcessRequest combines that
 * check with a stop flag and announces the outcome through WorkerManager.PublishGuid.
 */
using System;
using System.Linq;
using BrineRio.Common;
using BrineRio.QueueManagement;
using BrineRio.Worker.DataAccess;

namespace BrineRio.Worker
{
    /// <summary>
    /// Provides method for handling queue messages that is sent to all workers.
    /// </summary>
    class BroadcastMsgHandler
    {

        /// <summary>
        /// Saves/Removes correlation id.
        /// </summary>
        /// <param name="objparams"></param>
        internal void HandleRequest(Object objparams)
        {
            string correlationId = null;
            try
            {
                // Expected layout: index 0 a RequestRecord, index 1 the correlation id used for
                // logging. A missing record throws, and the exception is only logged.
                object[] param = objparams as object[];
                RequestRecord request = param[0] as RequestRecord;
                correlationId = param[1] as string;
                RequestIDsDao dao = new RequestIDsDao();
                if (request.IsRemove)
                {
                    dao.Delete(request.RequestId);
                    WorkerManager.Logger.Debug(correlationId + ": Guid is successfully removed from worker database.");
                }
                else
                {
                    dao.Save(new RequestIDs(request.RequestId));
                    WorkerManager.Logger.Debug(correlationId + ": Guid is successfully saved to worker database.");
                }
            }
            catch (Exception exc)
            {
                WorkerManager.Logger.Error(correlationId + ": Exception while updating message guid in worker database.", exc);
            }
        }

        /// <summary>
        /// Check if a request is already processed or not.
        /// </summary>
        /// <param name="correlationId"></param>
        /// <returns></returns>
        internal bool AlreadyProcessed(string correlationId)
        {
            bool isProcessed = false;
            try
            {
                RequestIDsDao dao = new RequestIDsDao();
                // Get returns null when no row has this id. Any exception is swallowed below, so a
                // database failure reads as not processed.
                isProcessed = (dao.GetData(correlationId) != null);
            }
            catch { }
            return isProcessed;
        }

        /// <summary>
        /// To process the queue message.
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="queue"></param>
        /// <returns></returns>
        internal bool ProcessRequest(object[] paramList, Queues queue)
        {
            string correlationId = paramList[1] as string;
            // Index 2 must hold a boxed bool; the cast throws otherwise.
            bool stop = (bool)paramList[2];

            bool sentMessage = false;
            // With the stop flag set, true is returned without consulting the database or
            // publishing anything.
            if (stop)
            {
                sentMessage = true;
            }
            else if (AlreadyProcessed(correlationId))
            {
                // A stored id is acked and announced with true, and false is returned.
                WorkerManager.QueueListeners[queue].SendAck(correlationId);
                WorkerManager.PublishGuid(correlationId, true);
            }
            else
            {
                // An unseen id is announced with false, and true is returned.
                WorkerManager.PublishGuid(correlationId, false);
                sentMessage = true;
            }
            return sentMessage;
        }
    }
}
