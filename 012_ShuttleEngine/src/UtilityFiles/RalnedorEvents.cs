using System;
using System.Data;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// Event contract between the engine and its host. Both sides exchange DataTables whose columns
    /// are named by the constants below.
    /// </summary>
    public class RalnedorEvents
    {

        public RalnedorEvents()
        {
        }
        //Structures to hold the column names;
        public struct RalnedorEventArgsColumn
        {
            public const string ExecuteAction = "ExecuteAction"; //Launch Generator - GUI Scripting, Client Executer
            public const string SapSystemName = "SapSystemName"; //Launch Generator - GUI Scripting, Client Executer
            public const string SapClient = "SapClient";    //Launch Generator - GUI Scripting, Client Executer
            public const string XL_CheckIn = "XL_CheckIn";      //Launch Generator - Client Executer
            public const string XL_CheckedOut = "XL_CheckedOut"; //Launch Generator - Client Executer
            public const string FeatureKey = "FeatureKey"; //Generator
            public const string CanRunOnProduction = "CanRunOnProduction"; //Generator
            public const string LogActivityDateTime = "LogActivityDateTime"; //Generator
            public const string LogValue = "LogValue"; //Generator

            public const string RunError = "RunError";

            public const string ShuttleFileName = "ShuttleFileName";
            public const string ValidateRun = "ValidateRun";
            public const string IsScheduleRun = "IsScheduleRun";
        }
        //Structures to hold the column names;
        public struct RalnedorEventOutTableColumn
        {
            public const string ReturnValue = "ReturnValue";
            public const string Error = "Error";
            public const string TransactionPerJob = "TransactionPerJob";
            public const string XL_CheckinAtEnd = "XL_CheckinAtEnd";
            public const string FeatureValue = "FeatureValue";
            public const string ShuttleFileName = "ShuttleFileName";
            public const string FeatureKey = "FeatureKey"; //Generator

            public const string IsServerProduction = "IsServerProduction";
            public const string CloseWorkbook = "CloseWorkbook";

        }
        #region Delegate
        //Define a delegate for an event;
        public delegate void RalnedorEvent(object sender, RalneDorEventArgs e);
        #endregion
        #region ArgsEvent
        /// <summary>
        /// Args carries the request and OutTable receives the answer. The handler changes OutTable
        /// in place, so the caller keeps a reference to it and reads it after the event returns.
        /// </summary>
        public class RalneDorEventArgs : EventArgs
        {
            private DataTable _objArgs;
            private DataTable _objOutTable;
            public RalneDorEventArgs(DataTable pdtblArgs, DataTable pdtblOutTable)
            {
                _objArgs = pdtblArgs;
                _objOutTable = pdtblOutTable;
            }

            public DataTable Args
            {
                get { return _objArgs; }
                set { _objArgs = value; }
            }
            public DataTable OutTable
            {
                get { return _objOutTable; }
                set { _objOutTable = value; }

            }
        }

        #endregion
        #region Enum
        //this will coop with the ShuttleEventArgs enums defined in Generator
        public enum RalnedorEventType : int
        {
            Run,
            Record,
            AfterRun,
            SetReviewerAfterChekIn,
            CheckControlledFeature,
            ReadLog,
            WriteLog,
            CheckEvaluation,
            GetNextTxrName,
            CheckForTrack,
            SavetoRalnedor
        }

        // Keys of the centrally controlled features the engine asks about
        public enum RalnedorFeatureKeyEnumerations
        {
            ProductionSystem_Option
        }
        #endregion
    }
}
