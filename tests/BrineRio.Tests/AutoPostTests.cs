/*
 * Each test calls the auto-post service through a "publisher" client from the shared ServerSite,
 * starts work that runs in the background, and polls until that work ends: through CheckDataPosted
 * in Result, or by reading the server database or the central site's tables in Wait. Requests
 * carry a script and a workbook built in memory with SpreadsheetGear, and outcomes are read from
 * the log column of the returned workbook. Every test aborts its channel factory in finally.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using BrineRio.Common;
using ShuttleEngine;
using SpreadsheetGear;
using Xunit;

namespace BrineRio.Tests
{
    /// <summary>
    /// Auto-posting a workbook: the server queues the request (ws.txaps.rqq), the worker's engine
    /// posts each row to the SAP stand-in, and its response (ws.alaps.rpq) is kept for
    /// CheckDataPosted or handed to the central site's callback, a refused callback being
    /// retried with the next one to the same site.
    /// </summary>
    [Collection("server")]
    public class AutoPostTests
    {
        readonly ServerSite site;

        public AutoPostTests(ServerSite site)
        {
            this.site = site;
            ServerFixture.Ensure();
        }

        /// <summary>The workbook of DateFormat.TxR: date formats in column A, the log in B.</summary>
        static byte[] Book(params string[] dateFormats) => Book(new[] { "Date format", "Log" }, dateFormats.Select(d => new[] { d }).ToArray());

        /// <summary>A workbook of a header row and rows of values.</summary>
        static byte[] Book(string[] header, params string[][] rows)
        {
            // The workbook is saved as an Excel 97-2003 .xls file under a unique temp name, read
            // back as bytes, and the file is deleted.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            IWorkbook book = Factory.GetWorkbookSet().Workbooks.Add();
            book.Worksheets[0].Name = "Sheet1";
            // The header becomes row 0 and each value row follows it; rows may differ in length.
            string[][] lines = new[] { header }.Concat(rows).ToArray();
            for (int r = 0; r < lines.Length; r++)
                for (int c = 0; c < lines[r].Length; c++)
                    book.Worksheets[0].Cells[r, c].Value = lines[r][c];
            book.SaveAs(path, FileFormat.Excel8);
            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }

        /// <summary>Column B (the log) of the rows of a posted workbook.</summary>
        static string[] Log(byte[] workbook, int rows)
        {
            IWorksheet sheet = Sheet(workbook);
            // Row 0 is the header, so rows 1 through rows are read from column index 1, which is
            // column B.
            return Enumerable.Range(1, rows).Select(r => sheet.Cells[r, 1].Text).ToArray();
        }

        static IWorksheet Sheet(byte[] workbook)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            File.WriteAllBytes(path, workbook);
            // The temp file is deleted once the workbook has been opened from it; callers only
            // read the returned sheet.
            IWorksheet sheet = Factory.GetWorkbook(path).Worksheets[0];
            File.Delete(path);
            return sheet;
        }

        /// <summary>The encrypted logon string of DEVELOPER on NSP 800 with the password.</summary>
        internal static string Connection(string password) => new LogonDetailsForServer { SAPSystem = "NSP", ApplicatioServerHost = "localhost", SystemNumber = "00", SAPClient = "800", SAPUser = "DEVELOPER", SAPPassword = password }.GetConnectionString();

        /// <summary>The caller's own SAP logon of DEVELOPER on NSP 800.</summary>
        internal static SAPParameters Logon(string password) => new SAPParameters { UserName = "DEVELOPER", Password = password, SAPSystem = "NSP", SAPClient = "800", ApplicationServerHost = "localhost", SystemNumber = "00" };

        /// <summary>
        /// Builds the DateFormat.TxR script with a one-column workbook of the given formats, logged
        /// on with the working password; a callback of null leaves the result for CheckDataPosted.
        /// </summary>
        static MultiExecutionParameters Request(string callback, params string[] dateFormats) => new MultiExecutionParameters
        {
            SAPConnectionString = Connection("Init1234"),
            CallBackWebServiceUrl = callback,
            TransactionScripts = new[] { new ScriptInfo { ScriptName = "DateFormat.TxR", ScriptStream = TransactionServiceTests.Script(), DataSourceName = "DateFormat.xls", DataSourceStream = Book(dateFormats), SheetName = "Sheet1" } }
        };

        [Fact]
        public void ExecutePostsTheWorkbookWhoseLogCheckDataPostedReturnsOnce()
        {
            var factory = site.Client<IAutoPostService>("autopostservice.svc", "publisher");
            try
            {
                IAutoPostService service = factory.CreateChannel();
                // The reply is the new request's GUID, which CheckDataPosted takes.
                string guid = service.ExecuteMultiple(Request(null, "4", "9"));
                Assert.True(Guid.TryParse(guid, out _));

                ServerRunnerReturn result = null;
                // Polls once a second, for up to 90 s, while no result or only a Pending one comes
                // back.
                for (int i = 0; i < 90 && (result == null || result.StatusCode == StatusCodes.Pending); i++)
                {
                    Thread.Sleep(1000);
                    result = service.CheckDataPosted(guid);
                }
                Assert.Null(result.ErrorMessage);
                Assert.Equal(StatusCodes.OK, result.StatusCode);
                // Each row gets its own log line: format 4 is processed, and format 9 is rejected
                // as missing from USDEFAULTS-DATFM.
                Assert.Equal(new[] { "Transaction SU3 processed", "Entry 9 does not exist in USDEFAULTS-DATFM (check entry)" }, Log(result.DataSource, 2));
                // A second check returns null, so a kept result is handed out only once.
                Assert.Null(service.CheckDataPosted(guid));
            }
            finally
            {
                // Abort closes the factory without waiting on the server, and also runs after a
                // failed assertion.
                factory.Abort();
            }
        }

        [Fact]
        public void ARefusedCallbackIsSentAgainAfterTheNextOneToTheSameSite()
        {
            string callback = site.Finance + "/_vti_bin/Talberen.ralneDor/WSAutoPost.asmx";
            // Results that the central site accepted are read from this table.
            DataTable returns = site.Central.Table("AutoPostReturn", "Guid", "AutoPostSuccess", "ErrorMessage", "DataSource", "RoiDetails", "Received");
            var factory = site.Client<IAutoPostService>("autopostservice.svc", "publisher");
            try
            {
                // The central site's data is only touched under its lock; here the test sets it to
                // refuse callbacks.
                lock (site.Central.Data)
                    site.Central.Data.Tables["Server"].Rows[0]["RefuseCallbacks"] = 1;
                IAutoPostService service = factory.CreateChannel();
                string refused = service.ExecuteMultiple(Request(callback, "4"));
                // The refusal is recorded on the request's history row once that row reaches
                // RequestCompleted.
                Assert.True(Wait(() => ServerSite.Execute("SELECT CallBackError FROM AutoPostHistory WHERE SessionId = @p0 AND Status = 'RequestCompleted'", refused) is string error && error.Length > 0));
                Assert.Contains("was refused", (string)ServerSite.Execute("SELECT CallBackError FROM AutoPostHistory WHERE SessionId = @p0 AND Status = 'RequestCompleted'", refused));

                // A second request to the same callback URL is what carries the refused result
                // through again.
                string next = service.ExecuteMultiple(Request(callback, "5"));
                // Length == 1 checks that the refused result arrived, and arrived only once.
                Assert.True(Wait(() => { lock (site.Central.Data) return returns.Select("Guid = '" + refused + "'").Length == 1; }));
                DataRow row;
                lock (site.Central.Data)
                    row = returns.Select("Guid = '" + next + "'").Single();
                // AutoPostSuccess is stored as the string true, and DataSource as the Base64 of
                // the posted workbook.
                Assert.Equal("true", row["AutoPostSuccess"]);
                Assert.Equal(new[] { "Transaction SU3 processed" }, Log(Convert.FromBase64String((string)row["DataSource"]), 1));
                // Both results were handed over, so the server keeps neither.
                Assert.Equal(0L, ServerSite.Execute("SELECT COUNT(*) FROM AutoPostData WHERE SessionId IN (@p0, @p1)", refused, next));
            }
            finally
            {
                factory.Abort();
                // The flag goes back to 0 even when an assertion fails.
                lock (site.Central.Data)
                    site.Central.Data.Tables["Server"].Rows[0]["RefuseCallbacks"] = 0;
            }
        }

        [Fact]
        public void TheCallersSapLogonReplacesTheRequestsAndValidatingRunsTheEnginesValidation()
        {
            var factory = site.Client<IAutoPostService>("autopostservice.svc", "publisher");
            try
            {
                IAutoPostService service = factory.CreateChannel();
                // An empty SAPParameters is refused at once with a fault carrying the
                // invalid-credentials text; ThrowsAny also accepts FaultException subclasses.
                Assert.Equal(ServerResources.ServerResources.IDS_AutoPost_InvalidSapCreds,
                    Assert.ThrowsAny<System.ServiceModel.FaultException>(() => service.ExecuteMultipleWithSAPCreds(Request(null, "4"), new SAPParameters())).Message);

                // A wrong password is still accepted as a request; the logon failure shows up only
                // in the polled result, as an Error with a message.
                ServerRunnerReturn refused = Result(service, service.ExecuteMultipleWithSAPCreds(Request(null, "4"), Logon("wrong")));
                Assert.Equal(StatusCodes.Error, refused.StatusCode);
                Assert.NotEmpty(refused.ErrorMessage);

                // Validating reaches the engine, which validates no script whose last screen takes uploaded values.
                ServerRunnerReturn validated = Result(service, service.ValidateWithSAPCreds(Request(null, "4"), Logon("Init1234")));
                Assert.Equal(StatusCodes.Error, validated.StatusCode);
                Assert.Equal("ERROR: The Last Screen modify in the Session does not have any transaction with last screen upload fields", validated.ErrorMessage);
            }
            finally
            {
                factory.Abort();
            }
        }

        [Fact]
        public void ValidatingATwoScreenScriptWhoseLastScreenOnlySavesPasses()
        {
            var factory = site.Client<IAutoPostService>("autopostservice.svc", "publisher");
            try
            {
                IAutoPostService service = factory.CreateChannel();
                MultiExecutionParameters request = Request(null);
                // ChangeName.TxR is read from the test output folder; its workbook has one data
                // row, with the Log and Validation columns left empty.
                request.TransactionScripts = new[] { new ScriptInfo { ScriptName = "ChangeName.TxR", ScriptStream = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChangeName.TxR")),
                    DataSourceName = "ChangeName.xls", DataSourceStream = Book(new[] { "First name", "Last name", "Log", "Validation" }, new[] { "Dana", "Dev" }), SheetName = "Sheet1" } };

                // The engine ends the last screen with /n instead of its save: SAP checks the entries and posts nothing.
                ServerRunnerReturn validated = Result(service, service.Validate(request));
                Assert.Equal(StatusCodes.OK, validated.StatusCode);
                // Cells[1, 3] is the first data row under the Validation header, in column D.
                Assert.Equal("The record has been validated successfully.", Sheet(validated.DataSource).Cells[1, 3].Text);
            }
            finally
            {
                factory.Abort();
            }
        }

        static ServerRunnerReturn Result(IAutoPostService service, string guid)
        {
            ServerRunnerReturn result = null;
            // Tries up to 90 times, one second apart; a result that is still Pending or null after
            // that goes back to the caller's assertions.
            for (int i = 0; i < 90 && (result == null || result.StatusCode == StatusCodes.Pending); i++)
            {
                Thread.Sleep(1000);
                result = service.CheckDataPosted(guid);
            }
            return result;
        }

        static bool Wait(Func<bool> done)
        {
            // Checks before sleeping, so a condition that is already true returns at once; returns
            // false after about 90 s.
            for (int i = 0; i < 90; i++)
            {
                if (done())
                    return true;
                Thread.Sleep(1000);
            }
            return false;
        }
    }
}
