/*
 * Runs transaction objects against a logged-on SAP system. It records a transaction in BDC, CATT
 * (with and without controls) and WFM modes, replays the recording after editing its rows, runs
 * BAPIs with and without commit, and uploads documents. Init and Bapi build each Transaction from
 * TransactionFactory over the session's connector, and SetRecordingOptions is applied before
 * Start(true) records. Each recording test then edits rows of BdcDataTable found through Field and
 * switches the processing mode before replaying with Start(false). The outcome is read from
 * Data.LogObject rather than only from Start's return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DalbeTia.Common;
using DalbeTia.Proxies;
using DalbeTia.SapTransaction;
using Xunit;

namespace DalbeTia.Tests
{
    public class TransactionTests
    {
        /// <summary>
        /// Stores the new transaction on the SapSystem, so the system and the test work on one
        /// object. TransactionCode is set explicitly so that a test can later overwrite it, as the
        /// BDC test does with an unknown code.
        /// </summary>
        private static Transaction Init(SapSystem sapSystem, TransactionModes penuMode)
        {
            sapSystem.Transaction = new TransactionFactory().InitTransactionObject(sapSystem.Connector, penuMode, "SU3", false, null, false);
            sapSystem.Transaction.TransactionCode = "SU3";
            return sapSystem.Transaction;
        }

        /// <summary>
        /// The options the recorder sets before a recording (Recorder.StartRecord).
        /// </summary>
        private static void SetRecordingOptions(Transaction pobjTransaction)
        {
            // These options are applied before each Start(true). Later replays change only
            // ProcessingMode, GenerateExtendedLog or SapTrace, so the other recording options
            // carry over into the run.
            pobjTransaction.Options.AuthorityCheck = true;
            pobjTransaction.Options.ProcessingMode = TransactionProcessingModes.ProcessingModeAll;
            pobjTransaction.Options.UpdateMode = TransactionUpdateModes.UpdateModeSynchronous;
            pobjTransaction.Options.CattMode = TransactionCattModes.CattModeNoDisplay;
            pobjTransaction.Options.SapDefSize = "X";
            pobjTransaction.Options.SapNoBiend = "X";
        }

        private static SAPContext.BDCDATAStructure Field(SAPContext.BDCDATATable pobjTable, string pstrFnam)
        {
            // Matches on the trimmed field name because recorded names carry padding. First
            // returns the first match and throws InvalidOperationException when no row matches,
            // which fails the calling test. Tests assign FVAL or FNAM on the returned row before
            // the next Start.
            return Enumerable.Range(0, pobjTable.RowCount).Select(i => pobjTable.Rows[i]).First(r => r.FNAM.Trim() == pstrFnam);
        }

        /// <summary>
        /// A BAPI parameter's rows as the engine fills its upload tables: name, value, padding.
        /// </summary>
        private static DataTable Upload(string pstrName, params string[] pstrNameValues)
        {
            DataTable table = new DataTable(pstrName);
            table.Columns.Add("NAME");
            table.Columns.Add("VALUE");
            table.Columns.Add("PADDINGTYPE");
            // Reads the params as name/value pairs. For example, Upload("DEFAULTS", "DATFM", "6")
            // adds one row with NAME=DATFM, VALUE=6 and an empty PADDINGTYPE. An odd count indexes
            // past the end and throws IndexOutOfRangeException.
            for (int i = 0; i < pstrNameValues.Length; i += 2)
            {
                table.Rows.Add(pstrNameValues[i], pstrNameValues[i + 1], string.Empty);
            }

            return table;
        }

        private static Transaction Bapi(SapSystem sapSystem, string pstrFunction, bool pblnCommit, params DataTable[] pobjUploads)
        {
            // The transaction is created in BAPI mode with no transaction code. The function
            // module and the commit flag go on Data, and the datatype properties start empty.
            Transaction bapi = new TransactionFactory().InitTransactionObject(sapSystem.Connector, TransactionModes.BapiMode, string.Empty, false, null, false);
            bapi.Data.BapiFunctionModule = pstrFunction;
            bapi.Data.CommitRequired = pblnCommit;
            bapi.Data.BapiDatatypeProperties = new Dictionary<string, Hashtable>();
            bapi.Data.DataSetForUploadTables = new DataSet();
            // Each table becomes an upload parameter named by its TableName. A DataTable can
            // belong to only one DataSet, so every call needs fresh tables, which is why the tests
            // call Upload anew for each Bapi.
            bapi.Data.DataSetForUploadTables.Tables.AddRange(pobjUploads);
            // The download set starts empty; callers add the tables they want filled back after
            // Start.
            bapi.Data.DataSetForDownloadTables = new DataSet();
            bapi.Options.GenerateExtendedLog = true;
            return bapi;
        }

        [Fact]
        public void BdcRecordingHoldsTheScreensWithTheUsersEntriesAndRunsBackInBatchInput()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            Transaction bdc = Init(sapSystem, TransactionModes.BDC);
            SetRecordingOptions(bdc);

            Assert.Equal(ShuttleConnectorResult.Successful, bdc.Start(true));
            // Row 0 starts the transaction (DYNBEGIN "T" with the code in FNAM), and row 1 opens
            // the first recorded screen.
            SAPContext.BDCDATAStructure start = bdc.Data.BdcDataTable.Rows[0], first = bdc.Data.BdcDataTable.Rows[1];
            Assert.Equal(new[] { "T", "SU3" }, new[] { start.DYNBEGIN, start.FNAM.Trim() });
            Assert.Equal(new[] { "SAPLSUU5", "0100", "X" }, new[] { first.PROGRAM, first.DYNPRO, first.DYNBEGIN });
            Assert.True(bdc.Data.BdcDataTable.RowCount > 4);
            // The recorded date-format field must hold the user's current setting as read by
            // BdcTransactionTests.DateFormat.
            Assert.Equal(BdcTransactionTests.DateFormat(sapSystem), Field(bdc.Data.BdcDataTable, "USDEFAULTS-DATFM").FVAL.Trim());
            Assert.Equal("040", bdc.Data.BdcMsgCollTable.Rows[bdc.Data.BdcMsgCollTable.RowCount - 1].MSGNR);

            // The replay in batch input puts an invalid value into the recorded row. Start still
            // returns Successful, and the rejection appears only as an "E" message in LogObject.
            bdc.Options.ProcessingMode = TransactionProcessingModes.Batchinput;
            Field(bdc.Data.BdcDataTable, "USDEFAULTS-DATFM").FVAL = "9";
            Assert.Equal(ShuttleConnectorResult.Successful, bdc.Start(false));
            Assert.Equal(new[] { "E", "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)" }, new[] { bdc.Data.LogObject.MSGTY, bdc.Data.LogObject.MSGTX });

            // An unknown code on the same object makes Start(true) return Bdc_InvalidTransaction
            // and sets ErrDesc.ErrNum to 7.
            bdc.TransactionCode = "ZZ99";
            Assert.Equal(ShuttleConnectorResult.Bdc_InvalidTransaction, bdc.Start(true));
            Assert.Equal(7, bdc.ErrDesc.ErrNum);

            // As the recorder describes the recorded rows after logging off (Recorder).
            sapSystem.CloseConnection(true);
            // A return value of 0 is expected here. The descriptions land in BdcDataDescTable in
            // recorded-row order: transaction, screen, then the OK code.
            Assert.Equal(0, bdc.Data.ReadDescriptionAfterRecording(sapSystem.Connector, "SU3", "TXB"));
            DataTable described = bdc.Data.BdcDataDescTable;
            Assert.Equal(new[] { "Maintain Own User Data", "Maintain Own User Defaults", "OK Code for this screen" }, described.Rows.Cast<DataRow>().Take(3).Select(r => r["DESCRIPTION"].ToString()));
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void CattWithControlsRecordsAndRunsReturningTheDownloadedFieldAndExtendedLog()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            Transaction catt = Init(sapSystem, TransactionModes.CATTWITHCTRLS);
            SetRecordingOptions(catt);
            Assert.Equal(ShuttleConnectorResult.Successful, catt.Start(true));
            Assert.True(catt.Data.BdcDataTable.RowCount > 4);

            // Sets a new value that the Background run below must enter.
            Field(catt.Data.BdcDataTable, "USDEFAULTS-DATFM").FVAL = "4";
            // A DownloadTable row names a field to read back after the run. The PROGRAM, DYNPRO
            // and DYNBEGIN values are the fixed ones this test uses.
            SAPContext.BDCDATAStructure download = catt.Data.DownloadTable.AddRow();
            download.PROGRAM = "1";
            download.DYNPRO = "00000000";
            download.DYNBEGIN = "?";
            download.FNAM = "USDEFAULTS-DATFM";
            catt.Options.ProcessingMode = TransactionProcessingModes.Background;
            catt.Options.GenerateExtendedLog = true;
            Assert.Equal(ShuttleConnectorResult.Successful, catt.Start(false));

            Assert.Equal(new[] { "S", "Transaction SU3 processed" }, new[] { catt.Data.LogObject.MSGTY, catt.Data.LogObject.MSGTX });
            // After the run, the download row's FVAL holds the value entered on the screen.
            Assert.Equal("4", catt.Data.DownloadTable.Rows[0].FVAL.Trim());
            // The extended log is expected to be exactly one "- " prefixed line per message, each
            // ending in a newline.
            Assert.Equal("- Transaction SU3 processed" + Environment.NewLine, catt.Data.ExtendedLog);
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void CattWithoutControlsRecordsAndRunsAndReportsAFieldMissingFromTheScreen()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            Transaction catt = Init(sapSystem, TransactionModes.CATTWITHOUTCTRLS);
            SetRecordingOptions(catt);
            Assert.Equal(ShuttleConnectorResult.Successful, catt.Start(true));

            // The unchanged recording is replayed first, so the later error can come only from the
            // renamed field.
            catt.Options.ProcessingMode = TransactionProcessingModes.Background;
            Assert.Equal(ShuttleConnectorResult.Successful, catt.Start(false));
            Assert.Equal("Transaction SU3 processed", catt.Data.LogObject.MSGTX);

            // Renaming a recorded field to one that is not on the screen still lets Start return
            // Successful. The error is reported in LogObject as type E, number 349.
            Field(catt.Data.BdcDataTable, "USDEFAULTS-DATFM").FNAM = "USDEFAULTS-TZONE";
            Assert.Equal(ShuttleConnectorResult.Successful, catt.Start(false));
            Assert.Equal(new[] { "E", "349", "Field USDEFAULTS-TZONE does not exist in the screen SAPLSUU5 0100" },
                new[] { catt.Data.LogObject.MSGTY, catt.Data.LogObject.MSGNO, catt.Data.LogObject.MSGTX });
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void WfmRecordingAndRunAreTracedUnderTheRecordingsId()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            // WFM functions are switched on for the recording and off again before the run; both
            // calls must report true.
            Assert.True(SAPUtility.SetAvailableFunctionsWFM(sapSystem.Connector.SapConnectionObj, true));
            Transaction wfm = Init(sapSystem, TransactionModes.WFM);
            SetRecordingOptions(wfm);
            // Tracing is switched on so that both the recording and the run leave trace entries.
            wfm.Options.SapTrace = true;
            Assert.Equal(ShuttleConnectorResult.Successful, wfm.Start(true));
            Assert.Equal(BdcTransactionTests.DateFormat(sapSystem), Field(wfm.Data.BdcDataTable, "USDEFAULTS-DATFM").FVAL.Trim());

            Assert.True(SAPUtility.SetAvailableFunctionsWFM(sapSystem.Connector.SapConnectionObj, false));
            wfm.Options.ProcessingMode = TransactionProcessingModes.Background;
            Assert.Equal(ShuttleConnectorResult.Successful, wfm.Start(false));
            Assert.Equal(new[] { "S", "Transaction SU3 processed" }, new[] { wfm.Data.LogObject.MSGTY, wfm.Data.LogObject.MSGTX });

            // Both entries are found under the one Data.ObjGuid of this transaction. Splitting on
            // NewLine leaves a trailing empty string after the last line.
            string trace = SAPUtility.GetWFMTrace(sapSystem.Connector.SapConnectionObj, "N", "T", wfm.Data.ObjGuid);
            Assert.Equal(new[] { "RECORD SU3: Transaction SU3 processed", "RUN SU3: Transaction SU3 processed", string.Empty }, trace.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            // A GUID that was never used yields an empty trace.
            Assert.Equal(string.Empty, SAPUtility.GetWFMTrace(sapSystem.Connector.SapConnectionObj, "N", "T", Guid.NewGuid().ToString()));
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void BapiRunChangesOnlyWithCommitAndReportsTheReturnTable()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", string.Empty);
            // Each call runs a fresh BAPI_USER_GET_DETAIL with a DEFAULTS download table holding a
            // DATFM row. It returns column 1 (VALUE) of that row as filled by Start.
            Func<string> clerksDateFormat = () =>
            {
                Transaction detail = Bapi(sapSystem, "BAPI_USER_GET_DETAIL", false, Upload("ExportOthers", "USERNAME", "CLERK"));
                detail.Data.DataSetForDownloadTables.Tables.Add(Upload("DEFAULTS", "DATFM", string.Empty));
                Assert.Equal(ShuttleConnectorResult.Successful, detail.Start(false));
                return detail.Data.DataSetForDownloadTables.Tables[0].Rows[0][1].ToString();
            };
            string before = clerksDateFormat();

            // This change runs without commit; it reports success, but the value read afterwards
            // must be unchanged.
            Transaction change = Bapi(sapSystem, "BAPI_USER_CHANGE", false, Upload("ExportOthers", "USERNAME", "CLERK"), Upload("DEFAULTS", "DATFM", "6"), Upload("DEFAULTSX", "DATFM", "X"));
            Assert.Equal(ShuttleConnectorResult.Successful, change.Start(false));
            Assert.Equal(new[] { "S", "User CLERK has changed" }, new[] { change.Data.LogObject.MSGTY, change.Data.LogObject.MSGTX.Trim() });
            // The connection is closed with false and opened again, so the read below goes through
            // a new connection.
            sapSystem.Connector.CloseConnection(false);
            sapSystem.Connector.OpenConnection();
            Assert.Equal(before, clerksDateFormat());

            change = Bapi(sapSystem, "BAPI_USER_CHANGE", true, Upload("ExportOthers", "USERNAME", "CLERK"), Upload("DEFAULTS", "DATFM", "6"), Upload("DEFAULTSX", "DATFM", "X"));
            // A RETURN download table with TYPE and MESSAGE columns is filled by Start with the
            // BAPI's messages; the first row carries the success text.
            DataTable messages = new DataTable("RETURN");
            messages.Columns.Add("TYPE");
            messages.Columns.Add("MESSAGE");
            change.Data.DataSetForDownloadTables.Tables.Add(messages);
            Assert.Equal(ShuttleConnectorResult.Successful, change.Start(false));
            Assert.Equal("User CLERK has changed", messages.Rows[0]["MESSAGE"].ToString().Trim());
            Assert.Equal("6", clerksDateFormat());

            // With commit, an invalid value still lets Start return Successful. LogObject reports
            // E/00/058, and the stored value stays 6.
            change = Bapi(sapSystem, "BAPI_USER_CHANGE", true, Upload("ExportOthers", "USERNAME", "CLERK"), Upload("DEFAULTS", "DATFM", "9"), Upload("DEFAULTSX", "DATFM", "X"));
            Assert.Equal(ShuttleConnectorResult.Successful, change.Start(false));
            Assert.Equal(new[] { "E", "00", "058" }, new[] { change.Data.LogObject.MSGTY, change.Data.LogObject.MSGID, change.Data.LogObject.MSGNO });
            Assert.Equal("6", clerksDateFormat());

            // A BAPI run with no upload parameters returns UnknownError and logs an "E" message.
            Transaction missing = Bapi(sapSystem, "BAPI_USER_DELETE", true);
            Assert.Equal(ShuttleConnectorResult.UnknownError, missing.Start(false));
            Assert.Equal("E", missing.Data.LogObject.MSGTY);
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void UploadDocumentStoresTheFileAsABusinessDocumentAndRefusesOtherFiles()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", string.Empty);
            ERPConnect.R3Connection connection = sapSystem.Connector.SapConnectionObj;
            // A fresh eight-character hex suffix from Guid format "N" keeps the BDSDOCS lookups by
            // COMP_ID on this upload only.
            string name = "Offer" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf";
            // FileName carries a folder, while the lookups below use the bare name as COMP_ID.
            BapiTransaction.UploadDocument(new SapDocumentUploadInfo { FileName = "/tmp/in/" + name, FileByteArray = new byte[2500], ObjectName = "BUS2012", ObjectKey = "4500000001" }, connection);

            using (SapDescriptions descriptions = new SapDescriptions(connection))
            {
                // The MIME type follows the ".pdf" extension, and COMP_SIZE equals the 2500 bytes
                // uploaded.
                Assert.Equal("application/pdf", descriptions.ReadDescFromTable("MIMETYPE", "BDSDOCS", "COMP_ID = '" + name + "' AND CLASSNAME = 'BUS2012'").Trim());
                Assert.Equal("2500", descriptions.ReadDescFromTable("COMP_SIZE", "BDSDOCS", "COMP_ID = '" + name + "'").Trim());
            }

            // An ".exe" file is refused with a message naming EXE.
            Exception wrongType = Assert.ThrowsAny<Exception>(() => BapiTransaction.UploadDocument(new SapDocumentUploadInfo { FileName = "a.exe", FileByteArray = new byte[1] }, connection));
            Assert.Contains("EXE", wrongType.Message);
            // A file one byte over 5 MiB (5 × 1024 × 1024 + 1 = 5,242,881 bytes) is refused, as is
            // an empty byte array.
            Assert.ThrowsAny<Exception>(() => BapiTransaction.UploadDocument(new SapDocumentUploadInfo { FileName = "a.pdf", FileByteArray = new byte[5 * 1024 * 1024 + 1] }, connection));
            Assert.ThrowsAny<Exception>(() => BapiTransaction.UploadDocument(new SapDocumentUploadInfo { FileName = "a.pdf", FileByteArray = new byte[0] }, connection));
            sapSystem.CloseConnection(false);
        }
    }
}
