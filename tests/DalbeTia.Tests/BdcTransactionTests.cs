/*
 * Runs SU3 as batch input against a logged-on SAP system and checks its effect. LoggedOn opens a
 * connector and runs the post-logon tasks. The test builds the transaction through the factory,
 * fills its BDC data table with AddRow and starts it. It then checks the returned message and,
 * through DateFormat's RFC table read, the user's stored date format. The assembly attribute runs
 * test collections one after another; tests in every class change the same user's defaults and the
 * static fields of SAPUtility.
 */
using DalbeTia.Common;
using DalbeTia.Proxies;
using DalbeTia.SapTransaction;
using Talberen.Common.SapConnectorApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalbeTia.Tests
{
    public class BdcTransactionTests
    {
        /// <summary>
        /// A session logged on to the SAP stand-in as the engine leaves it after logon.
        /// </summary>
        internal static SapSystem LoggedOn(string pstrTxnCode)
        {
            SapSystem sapSystem = new SapSystem();
            sapSystem.Connector = new SapConnectorAppServer
            {
                AppServerAddress = "localhost", SystemNumber = "00", Client = "800", UserName = "DEVELOPER", Password = "Init1234",
                Language = "EN", EPAuthScheme = EPAuthScheme.Credentials
            };
            // The order follows an engine logon: the connection is opened first, then the
            // post-logon tasks run for the given transaction code.
            sapSystem.Connector.OpenConnection();
            sapSystem.PostSapLogonTasks(pstrTxnCode, false);
            return sapSystem;
        }

        /// <summary>
        /// Appends one BDCDATA row. A screen-start row carries PROGRAM, DYNPRO and DYNBEGIN "X"
        /// with an empty field. A field row leaves PROGRAM empty, uses DYNPRO "0000" and sets
        /// FNAM/FVAL, as the test's rows show.
        /// </summary>
        private static void AddRow(SAPContext.BDCDATATable pobjTable, string pstrProgram, string pstrDynpro, string pstrDynbegin, string pstrFnam, string pstrFval)
        {
            SAPContext.BDCDATAStructure row = pobjTable.AddRow();
            row.PROGRAM = pstrProgram;
            row.DYNPRO = pstrDynpro;
            row.DYNBEGIN = pstrDynbegin;
            row.FNAM = pstrFnam;
            row.FVAL = pstrFval;
        }

        /// <summary>The user's date format as SAP holds it (USR01, read through RFC_READ_TABLE).</summary>
        internal static string DateFormat(SapSystem pobjSapSystem)
        {
            // Only the DATFM column of the test user's USR01 entry is requested, so the result is
            // one row of one column.
            ERPConnect.Utils.ReadTable read = new ERPConnect.Utils.ReadTable(pobjSapSystem.Connector.SapConnectionObj) { TableName = "USR01", WhereClause = "BNAME = 'DEVELOPER'" };
            read.AddField("DATFM");
            read.Run();
            // Row 0, column 0 is the single requested field; with no matching user, Rows[0] throws
            // instead of returning a value.
            return read.Result.Rows[0][0].ToString();
        }

        [Fact]
        public void BatchInputRunThroughTheFactoryReturnsTheTransactionsMessageAndChangesTheUsersDateFormat()
        {
            SapSystem sapSystem = LoggedOn("SU3");
            // The test requires a result of 0 from the RFC authorization check for SU3 before any
            // run.
            Assert.Equal(0, new SapAuthorizations(sapSystem.Connector.SapConnectionObj).CheckRfcABAP4Authorization("SU3"));

            // Each pass creates a new transaction object, so its three rows go into that object's
            // table and not into the previous pass's.
            foreach (string dateFormat in new[] { "4", "1" })
            {
                // As the engine's run sets the transaction up (TxScript.SetTransactionOptions).
                sapSystem.Transaction = new TransactionFactory().InitTransactionObject(sapSystem.Connector, TransactionModes.BatchInput, "SU3", false, null, false);
                // Code and options are set again after the factory call, as the engine does.
                // Synchronous update lets the DateFormat read right after Start see the committed
                // change.
                sapSystem.Transaction.TransactionCode = "SU3";
                sapSystem.Transaction.Options.TransactionMode = TransactionModes.BatchInput;
                sapSystem.Transaction.Options.UpdateMode = TransactionUpdateModes.Synchronous;
                sapSystem.Transaction.Options.ProcessingMode = TransactionProcessingModes.Foreground;
                SAPContext.BDCDATATable bdc = sapSystem.Transaction.Data.BdcDataTable;
                // Screen 0100 of SAPLSUU5 begins, then the OK code =DEFA and the new date format
                // are given as field rows on that screen.
                AddRow(bdc, "SAPLSUU5", "0100", "X", string.Empty, string.Empty);
                AddRow(bdc, string.Empty, "0000", string.Empty, "BDC_OKCODE", "=DEFA");
                AddRow(bdc, string.Empty, "0000", string.Empty, "USDEFAULTS-DATFM", dateFormat);

                Assert.Equal(ShuttleConnectorResult.Successful, sapSystem.Transaction.Start(false));

                SAPContext.MESSGStructure message = sapSystem.Transaction.Data.LogObject;
                // Type, id and number are compared as one array, so a failure shows all three at
                // once.
                Assert.Equal(new[] { "S", "01", "040" }, new[] { message.MSGTY, message.MSGID, message.MSGNO });
                Assert.Equal("Transaction SU3 processed", message.MSGTX.Trim());
                // The run changed the user's defaults: a later read shows the new value (the second run sets it back).
                Assert.Equal(dateFormat, DateFormat(sapSystem));
            }
            sapSystem.CloseConnection(false);
        }
    }
}
