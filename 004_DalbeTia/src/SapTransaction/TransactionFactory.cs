using log4net;
using log4net.Config;
using System;
using System.Reflection;
using Talberen.Common.SapConnectorApi;

namespace DalbeTia.SapTransaction
{
    /// <summary>
    /// This class initializes different transaction types
    /// </summary>
    public class TransactionFactory
    {
        ///<summary>
        ///log4net initialization
        ///</summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This method initializes the appropriate transaction object based on Transaction mode
        /// </summary>
        /// <param name="pobjConnector">SAP Connector object </param>
        /// <param name="penuTransactionModes">Transaction mode enum data type </param>
        /// <param name="pstrTxnCode">SAP transaction code </param>
        /// <param name="blnUseAttachToFireFighter">Debug flag </param>
        /// <param name="pobjParentForm">Parent form object </param>
        /// <returns>Transaction object </returns>
        public Transaction InitTransactionObject(SapConnector pobjConnector, DalbeTia.Common.TransactionModes penuTransactionModes, 
            string pstrTxnCode, bool blnUseAttachToFireFighter, System.Windows.Forms.Form pobjParentForm,bool  guiScriptingwithAbap4Call)
        {
            objLog.Debug("Initializing Transaction Object");

            // Stays null when the mode matches none of the cases, so an unhandled mode gives the
            // caller null rather than an exception.
            Transaction enuTemptxn = null;

            switch (penuTransactionModes)
            {
                #region Switch cases for different Transaction Modes

                case DalbeTia.Common.TransactionModes.BDC:

                    // The connector is passed by reference, but the constructor can only reassign
                    // this method's parameter; the caller's own variable is not affected.
                    enuTemptxn = new SapTransaction.BdcTransaction(ref pobjConnector);

                    break;

                case DalbeTia.Common.TransactionModes.CATTWITHCTRLS:

                    enuTemptxn = new SapTransaction.CattTransactionWithCtrls(ref pobjConnector);

                    break;

                case DalbeTia.Common.TransactionModes.CATTWITHOUTCTRLS:

                    enuTemptxn = new SapTransaction.CattTransactionWithoutCtrls(ref pobjConnector);

                    break;

                case DalbeTia.Common.TransactionModes.SAPGui:
                    // Only the SAP GUI runner receives the transaction code, the debug flag, the
                    // parent form and the scripting flag; the other modes ignore them.
                    enuTemptxn = new SapTransaction.SapGuiTransaction(pobjConnector, pstrTxnCode, blnUseAttachToFireFighter, pobjParentForm,guiScriptingwithAbap4Call);
                    break;

                case DalbeTia.Common.TransactionModes.BAPI:

                    enuTemptxn = new SapTransaction.BapiTransaction(ref pobjConnector);

                    break;

                case DalbeTia.Common.TransactionModes.WFM:

                    enuTemptxn = new SapTransaction.WFMTransaction(ref pobjConnector);

                    break;

                    #endregion
            }
            // Logged after the switch even when no case matched and the result is null.
            objLog.Debug("Initializing Transaction Object : Success");

            return enuTemptxn;
        }
    }
}
