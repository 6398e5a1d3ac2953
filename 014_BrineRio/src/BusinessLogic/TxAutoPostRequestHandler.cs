using BrineRio.Common;
using System;
using BrineRio.QueueManagement;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;

namespace BrineRio.BusinessLogic
{
    /// <summary>
    /// Chooses the queue for a transaction auto-post request from the scripts' metadata.
    /// </summary>
    internal class TxAutoPostRequestHandler : AutoPostRequestHandler
    {
        public void EnqueueRequest(MultiExecutionParameters runParameters, TransactionAutoPostInfo autoPostInfo, string executionId)
        {
            bool requiresGuiAutomation = false;
            // check GUIRecording flag in the script info to check if this script depends on gui
            Talberen.Transaction.MetaDataReader.ShuttleMetaData scriptData = null;
            // The scan stops at the first script that launches the GUI or uses enhanced recording.
            // That script sends the whole request to the GUI queue. With no scripts, the non-GUI
            // queue is used.
            for (int i = 0; i < runParameters.TransactionScripts.Length; i++)
            {
                scriptData = new Talberen.Transaction.MetaDataReader.ShuttleMetaData(runParameters.TransactionScripts[i].ScriptStream);
                // looking for GuiAutomation:True flag in script.
                if (scriptData.LaunchGui || scriptData.TxRecordingMode == ShuttleEngine.ShuttleFile.RecordingMode.Gui)
                {
                    ServerInterface.Logger.DebugFormat("{0}: GUI dependency found in script {1}.", executionId, runParameters.TransactionScripts[i].ScriptName);
                    requiresGuiAutomation = true; break;
                }
            }
            var queueName = requiresGuiAutomation ? "ws.txapg.rqq" : "ws.txaps.rqq";
            
            EnqueueRequest(runParameters, autoPostInfo, queueName, 1, executionId, runParameters.CallBackWebServiceUrl);
        }
                
        /// <summary>
        /// Returns null when no status data exists. The stored status string is parsed by enum
        /// name, so a value that is not a StatusCodes name throws. Result details are filled only
        /// once the status is no longer Pending.
        /// </summary>
        public ServerRunnerReturn CheckRequestStatus(string guid)
        {
            ServerRunnerReturn responseObj = null;
            AutoPostData responseData = GetAutoPostStatus(guid, ServerInterface.ServerConfiguration.ExecutionSettings.TransactionTimeOut);
            if (responseData != null)
            {
                responseObj = new ServerRunnerReturn();
                responseObj.StatusCode = (StatusCodes)Enum.Parse(typeof(StatusCodes), responseData.StatusCode);
                ServerInterface.Logger.DebugFormat("{0}: Current status is '{1}'.", guid, responseObj.StatusCode.ToString());
                if (responseObj.StatusCode != StatusCodes.Pending)
                {
                    responseObj.DataSource = responseData.DataSource;
                    responseObj.ErrorMessage = responseData.ErrorMessage;
                    responseObj.RoiDetails = GetRoiData(responseData.ROIData);
                }
            }
            return responseObj;
        }                
    }
    
}
