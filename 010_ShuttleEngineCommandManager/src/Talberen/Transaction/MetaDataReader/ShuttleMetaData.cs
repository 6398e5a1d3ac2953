/*
 * Reads run settings out of a serialized transaction script. The constructor parses the bytes with
 * TxScript, then searches the parsed command list for each known metadata command and copies that
 * command's flag, text or number into a property with a private setter. A command that is absent
 * leaves its property at its default value. The run mode command supplies two integers, and the
 * two private helpers turn them into RecordingMode values using two different numbering schemes.
 * All reading happens once, in the constructor.
 */
namespace Talberen.Transaction.MetaDataReader
{
    using ShuttleEngine.CommandManager;
    using ShuttleEngine.ShuttleFile;
    using System;

    public class ShuttleMetaData
    {
        #region Constructor
        /// <summary>
        /// The script bytes must be parseable: any exception from Open or from a lookup propagates
        /// out of the constructor, so no partially filled object is returned.
        /// </summary>
        public ShuttleMetaData(byte[] pbyteScriptData)
        {
            TxScript objTxScript = new TxScript();

            try
            {
                // The script has to be opened before CommandList is read, because every lookup
                // below searches the list that Open fills.
                objTxScript.Open(pbyteScriptData, string.Empty, string.Empty);

                // read launch gui state
                int indxObjLaunchGui = objTxScript.CommandList.IndexOf(new LaunchGUI());
                // IndexOf returns the position of the first entry equal to the freshly created
                // instance, or -1 if none matches. Only that first match is read, and the property
                // is left untouched on -1.
                if (indxObjLaunchGui != -1)
                {
                    LaunchGui = (objTxScript.CommandList[indxObjLaunchGui] as LaunchGUI).Enable;
                }

                // read backup SAP data state
                int indxObjBackup = objTxScript.CommandList.IndexOf(new BD());
                if (indxObjBackup != -1)
                {
                    BackUpSapData = (objTxScript.CommandList[indxObjBackup] as BD).Enable;
                }

                // read MetaData_CreatedBy (Run By)
                int indxObjCreatedBy = objTxScript.CommandList.IndexOf(new MetaData_CreatedBy());
                if (indxObjCreatedBy != -1)
                {
                    CreatedBy = (objTxScript.CommandList[indxObjCreatedBy] as MetaData_CreatedBy).Text;
                }

                // read reason to Run
                int indxObjReasonForRun = objTxScript.CommandList.IndexOf(new ReasonForRun());
                if (indxObjReasonForRun != -1)
                {
                    RunReason = (objTxScript.CommandList[indxObjReasonForRun] as ReasonForRun).Text;
                }

                // read window title
                int indxObjWindowTitle = objTxScript.CommandList.IndexOf(new TxRTitle());
                if (indxObjWindowTitle != -1)
                {
                    TxrTitle = (objTxScript.CommandList[indxObjWindowTitle] as TxRTitle).Text;
                }


                // delay before login
                int intDelay = objTxScript.CommandList.IndexOf(new DelayBeforeLogon());
                if (intDelay != -1)
                {
                    LogonDelay = (objTxScript.CommandList[intDelay] as DelayBeforeLogon).Value;
                }

                // delay between transactions
                int intDelBtTxn = objTxScript.CommandList.IndexOf(new DelayBetweenTxn());
                if (intDelBtTxn != -1)
                {
                    TxnDelay = (objTxScript.CommandList[intDelBtTxn]as DelayBetweenTxn).Value;
                }

                // average record time
                int indxAvgRecTime = objTxScript.CommandList.IndexOf(new AvgRecordTime());
                if (indxAvgRecTime != -1)
                {
                    AvgRecordTime = (objTxScript.CommandList[indxAvgRecTime] as AvgRecordTime).Number;
                }

                // sap system
                int indxSAPSystem = objTxScript.CommandList.IndexOf(new MetaData_SapSystem());
                if (indxSAPSystem != -1)
                {
                    SAPSystem = (objTxScript.CommandList[indxSAPSystem] as MetaData_SapSystem).Text;
                }
                // Create tx's recording mode
                int mode = -1, wfmMode = -1;
                // mode and wfmMode start at -1, so a script without a RunMode command still
                // produces both modes through the helpers' fallback paths.
                int recMode = objTxScript.CommandList.IndexOf(new RunMode());
                if (recMode != -1)
                {
                    mode = (objTxScript.CommandList[recMode] as RunMode).Value;
                    wfmMode = (objTxScript.CommandList[recMode] as RunMode).Mode;
                }
                // With no RunMode, -1 matches no case and the result is Batch. A stored Value of 3
                // gives Bapi.
                TxRecordingMode = GetRecordingMode(mode);
                // Here the numbers mean something else. With no RunMode, -1 falls to the default
                // and gives None. A stored Mode of 0 gives Batch, whereas 0 means non-batch in
                // GetRecordingMode.
                TxWfmMode = GetWfmMode(wfmMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Create Tx RecordAndRun Mode based on the input executed mode
        /// </summary>
        /// <param name="intMode">input executed mode, 0 for Non-BATCH, 1 for BATCH, 2 for GUI scripting, 3 for BAPI, 4 for WFM</param>
        private RecordingMode GetRecordingMode(int intMode)
        {
            // Batch is the initial value, and because the switch has no default it is also the
            // result for any number outside 0 to 4, including -1.
            RecordingMode recordingMode = RecordingMode.Batch;
            switch (intMode)
            {
                case 0:
                    recordingMode = RecordingMode.Nonbatch_WithoutControl;
                    break;
                case 1:
                    recordingMode = RecordingMode.Batch;
                    break;
                case 2:
                    recordingMode = RecordingMode.Gui;
                    break;
                case 3:
                    recordingMode = RecordingMode.Bapi;
                    break;
                case 4:
                    recordingMode = RecordingMode.WFM;
                    break;
            }
            return recordingMode;
        }

        /// <summary>
        /// Create Tx WFM Mode based on the input executed mode, Batch, Non-Batch and Non-Batch with control.
        /// </summary>
        /// <param name="intMode">input executed mode, 0 for BATCH, 1 for Non-BATCH, 2 for Non-BATCH with controls</param>
        private RecordingMode GetWfmMode(int intMode)
        {
            // This initial value is always overwritten, since the default branch below covers
            // every number not listed.
            RecordingMode recordingMode = RecordingMode.Batch;
            switch (intMode)
            {
                case 0:
                    recordingMode = RecordingMode.Batch;
                    break;
                case 1:
                    recordingMode = RecordingMode.Nonbatch_WithoutControl;
                    break;
                case 2:
                    recordingMode = RecordingMode.Nonbatch_WithControl;
                    break;
                // Unlike GetRecordingMode, unknown numbers map to None rather than Batch, so
                // callers can tell when no WFM mode was given.
                default:
                    recordingMode = RecordingMode.None;
                    break;
            }
            return recordingMode;
        }
        #endregion

        #region MetaData Accessor
        /// <summary>
        /// When their commands are missing, the flags stay false, the text properties stay null and
        /// the numeric properties stay 0.
        /// </summary>
        public bool LaunchGui { get; private set; }
        public bool BackUpSapData { get; private set; }
        public string RunReason { get; private set; }
        public string CreatedBy { get; private set; }
        public string SAPSystem { get; private set; }

        public string TxrTitle { get; private set; }
        public int LogonDelay { get; private set; }
        public int TxnDelay { get; private set; }
        public double AvgRecordTime { get; private set; }
        /// <summary>
        /// Nothing in the constructor assigns this property, so it keeps its default value of null.
        /// </summary>
        public string DataSourceName { get; private set; }
        /// <summary>
        /// TxRecordingMode and TxWfmMode both come from the same RunMode command, read from its
        /// Value and its Mode respectively.
        /// </summary>
        public RecordingMode TxRecordingMode { get; private set; }
        public RecordingMode TxWfmMode { get; private set; }

        #endregion
    }
}
