namespace DalbeTia.Common
{
    /// <summary>
    /// Records which remote function modules answered when probed, one flag per module.
    /// </summary>
    public struct RfcFunctionsAvailable
    {
        /// <summary>
        /// value true in variable indicates that clients can successfully invoke
        /// this remote function module and get a valid response
        /// </summary>
        public bool TxRfcReadTable;

        /// <summary>
        /// value true in variable indicates that clients can successfully invoke
        /// this remote function module and get a valid response
        /// </summary>
        public bool RfcCallTransaction;

        /// <summary>
        /// value true in variable indicates that clients can successfully invoke
        /// this remote function module and get a valid response
        /// </summary>
        public bool RfcCallTransaction_using;

        /// <summary>
        /// value true in variable indicates that clients can successfully invoke
        /// this remote function module and get a valid response
        /// </summary>
        public bool Z_WS_TX_FM_0001;

        /// <summary>
        /// value true in variable indicates that clients can successfully invoke
        /// this remote function module and get a valid response
        /// </summary>
        public bool RfcABAP4Authorization;

        /// <summary>
        /// Tells whether the WFM recording function module can be called.
        /// </summary>
        public bool WFMforRecord;
        /// <summary>
        /// Tells whether the WFM replay function module can be called.
        /// </summary>
        public bool WFMforRun;
    }
}
