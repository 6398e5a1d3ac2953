using log4net;
using log4net.Config;
using System.Data;

namespace DalbeTia.SapTransaction
{
    /// <summary>
    /// Settings holder with no checks of its own. Each member keeps the C# default until set: enum
    /// modes take their zero value, flags are false, and strings and the row array are null.
    /// </summary>
    public class TransactionOptions
    {
        /// <summary>
        /// A free string, unlike the enum-typed modes; no value is checked here.
        /// </summary>
        public string WFMmode { get; set; }

        private DalbeTia.Common.TransactionProcessingModes processingMode;

        private DalbeTia.Common.TransactionUpdateModes updateMode;

        private DalbeTia.Common.TransactionCattModes cattMode;

        private bool useDefaultWindowSize;

        private bool authorityCheck;

        private bool generateExtendedLog;

        private bool transDebugMsg;

        /// <summary>
        /// TransactionFactory takes the mode as a separate argument and does not read this
        /// property.
        /// </summary>
        private DalbeTia.Common.TransactionModes transactionMode;

        /// <summary>
        /// The setter keeps the caller's array reference, so later changes to that array show
        /// through here.
        /// </summary>
        private System.Data.DataRow[] listOfAlternativeControlIds;

        public bool SapTrace { get; set; }

        /// <summary>
        /// Gets or sets ProcessingMode property of the Transaction.
        /// </summary>
        public DalbeTia.Common.TransactionProcessingModes ProcessingMode
        {
            get
            {
                return processingMode;
            }
            set
            {
                processingMode = value;
            }
        }

        /// <summary>
        /// Gets or sets UpdateMode property of the Transaction.
        /// </summary>
        public DalbeTia.Common.TransactionUpdateModes UpdateMode
        {
            get
            {
                return updateMode;
            }
            set
            {
                updateMode = value;
            }
        }

        /// <summary>
        /// Gets or sets CattMode property of the Transaction.
        /// </summary>
        public DalbeTia.Common.TransactionCattModes CattMode
        {
            get
            {
                return cattMode;
            }
            set
            {
                cattMode = value;
            }
        }

        /// <summary>
        /// Gets or sets UseDefaultWindowSize property of the Transaction.
        /// </summary>
        public bool UseDefaultWindowSize
        {
            get
            {
                return useDefaultWindowSize;
            }
            set
            {
                useDefaultWindowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets AuthorityCheck property of the Transaction.
        /// </summary>
        public bool AuthorityCheck
        {
            get
            {
                return authorityCheck;
            }
            set
            {
                authorityCheck = value;
            }
        }

        /// <summary>
        /// Gets or sets GenerateExtendedLog property of the Transaction.
        /// </summary>
        public bool GenerateExtendedLog
        {
            get
            {
                return generateExtendedLog;
            }
            set
            {
                generateExtendedLog = value;
            }
        }

        /// <summary>
        /// Gets or sets TransDebugMsg property of the Transaction.
        /// </summary>
        public bool TransDebugMsg
        {
            get
            {
                return transDebugMsg;
            }
            set
            {
                transDebugMsg = value;
            }
        }

        /// <summary>
        /// Gets or sets TransactionMode property of the Transaction.
        /// </summary>
        public DalbeTia.Common.TransactionModes TransactionMode
        {
            get
            {
                return transactionMode;
            }
            set
            {
                transactionMode = value;
            }
        }

        /// <summary>
        /// Gets or sets ListOfAlternativeControlIds property of the Transaction.
        /// </summary>
        public DataRow[] ListOfAlternativeControlIds
        {
            get
            {
                return listOfAlternativeControlIds;
            }
            set
            {
                listOfAlternativeControlIds = value;
            }
        }

        public bool UseNonBatchInputCustomRFM { get; set; }

        /// <summary>
        /// This and SapNoBiend are stored as plain strings with no parsing or checks here.
        /// </summary>
        public string SapDefSize { get; set; }

        public string SapNoBiend { get; set; }
    }
}
