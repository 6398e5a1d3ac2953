using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Talberen.Common.SapConnectorApi.AutoLogon;
using Xunit;

namespace Talberen.Common.SapConnectorApi.Tests
{
    public class AuthorizationAndAutoLogonTests
    {
        [Fact]
        public void ProductCheckReportsTheMissingAuthorization()
        {
            SapConnectorAppServer connector = SapConnectorTests.AppServer("CLERK", "Clerk#01");
            // CheckAuthority works on an open connection, so the connection is opened first and
            // closed right after the report is built.
            connector.OpenConnection();

            List<string> report = new JESSapAuthorization().CheckAuthority(connector, new List<string> { "SU3", "SE38" }, null, null, new List<string> { "&NC&" });
            connector.CloseConnection(false);

            Assert.Equal("SAP System: NSP, User: CLERK", report[0]);
            Assert.Equal(new[] { "\nSU3\t\tAuthorized", "\nSE38\t\tNot authorized" }, report.GetRange(2, 2));
            Assert.Equal("\n&NC&\t\tAuthorized", report[5]);
            Assert.Equal(6, report.Count);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void AutoLogonFileIsSavedAndReadBackForLogon(short version)
        {
            // A GUID makes the file name unique for each run. The finally block deletes the file
            // even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".alf");
            SapConnectorAppServer saved = SapConnectorTests.AppServer("DEVELOPER", "Init1234");
            saved.SystemName = "NSP";
            // With scheme None, only the plain SAP logon fields are saved.
            saved.EPAuthScheme = EPAuthScheme.None;
            try
            {
                // The manager that saves and the manager that reads are separate, so every value
                // checked below comes from the file.
                new ALFManager { SapConnector = saved }.Save(file, version);
                ALFManager alf = new ALFManager();
                alf.GetLogonFieldsFromALF(file);

                SapConnectorAppServer loaded = Assert.IsType<SapConnectorAppServer>(alf.SapConnector);
                Assert.Equal(new[] { "NSP", "localhost", "00", "800", "DEVELOPER", "Init1234", "EN" },
                    new[] { loaded.SystemName, loaded.AppServerAddress, loaded.SystemNumber, loaded.Client, loaded.UserName, loaded.Password, loaded.Language });
                // OpenConnection returns 1 here, so the password read back from the file actually
                // logs on.
                Assert.Equal(1, loaded.OpenConnection());
                loaded.CloseConnection(false);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AutoLogonStringOfAMessageServerGivesAMessageServerConnector()
        {
            SapConnectorMsgServer saved = SapConnectorTests.Logon(new SapConnectorMsgServer { MsgServerAddress = "localhost", MsgServerSystemName = "S72", MsgServerGroup = "PUBLIC" }, "DEVELOPER", "Init1234");
            saved.EPAuthScheme = EPAuthScheme.None;
            ALFManager alf = new ALFManager();

            // No file is involved here: the connection string goes straight back in. The test
            // expects a message-server connector to come back, not an application-server one.
            alf.GetLogonFieldsFromALFString(new ALFManager { SapConnector = saved }.GetConnectionString());

            SapConnectorMsgServer loaded = Assert.IsType<SapConnectorMsgServer>(alf.SapConnector);
            Assert.Equal(new[] { "localhost", "S72", "PUBLIC" }, new[] { loaded.MsgServerAddress, loaded.MsgServerSystemName, loaded.MsgServerGroup });
        }

        [Fact]
        public void SiteminderLogonIsReadBackWithItsOwnUserIntoAConnectorAndIntoATable()
        {
            SapConnectorAppServer saved = SapConnectorTests.AppServer("DEVELOPER", "Init1234");
            saved.EPAuthScheme = EPAuthScheme.Siteminder;
            saved.SMUrl = "http://127.0.0.1/siteminder";
            saved.SMUser = "jdoe";
            saved.SMPwd = "jdoe-pass";
            string alf = new ALFManager { SapConnector = saved }.GetConnectionString();

            ALFManager loaded = new ALFManager();
            loaded.GetLogonFieldsFromALFString(alf);
            // The SAP user name and the Siteminder user are read back separately.
            Assert.Equal(new[] { "DEVELOPER", "jdoe", "jdoe-pass" }, new[] { loaded.SapConnector.UserName, loaded.SapConnector.SMUser, loaded.SapConnector.SMPwd });

            // A manager without a connector fills the row of a logon table.
            DataTable table = new DataTable();
            foreach (string column in new[] { "LogonType", "SystemId", "SystemName", "AppServerAddress", "SystemNumber", "MsgServerGroup", "MsgServerAddress", "Language", "Client",
                "UserName", "Password", "EPLogonUsing", "EPUrl", "SNCMode", "SNCPartnerName", "SNCLib", "SNCMyName", "SNCQop", "EPAuthScheme", "SMURL", "SMUser", "SMPWD" })
            {
                table.Columns.Add(column);
            }
            // The table gets its 22 columns first, named as the fields are looked up below (SMURL,
            // SMUser and SMPWD for the Siteminder ones). This overload fills row 0 of that table.
            new ALFManager().GetLogonFieldsFromALFString(alf, table);
            Assert.Equal(new object[] { "DEVELOPER", "jdoe", "jdoe-pass" }, new[] { table.Rows[0]["UserName"], table.Rows[0]["SMUser"], table.Rows[0]["SMPWD"] });
        }

        [Fact]
        public void EncryptedStringDecryptsToTheOriginal()
        {
            // Angle brackets and a non-ASCII letter in the text test markup characters and UTF-8
            // in the round trip.
            string encrypted = EncryptionHandler.EncryptString("user<>pässword", "a secret key");

            Assert.NotEqual("user<>pässword", encrypted);
            Assert.Equal("user<>pässword", EncryptionHandler.DecryptString(encrypted, "a secret key"));
        }

        [Fact]
        public void DesTextOfOlderVersionsStillDecrypts()
        {
            byte[] plain = Encoding.UTF8.GetBytes("old password");
            // DES takes an 8-byte key. "a secret" is the first eight characters of the key string
            // that DecryptString is given below.
            ICryptoTransform des = new DESCryptoServiceProvider().CreateEncryptor(Encoding.UTF8.GetBytes("a secret"), new byte[8]);
            string encrypted = Convert.ToBase64String(des.TransformFinalBlock(plain, 0, plain.Length));

            Assert.Equal("old password", EncryptionHandler.DecryptString(encrypted, "a secret key"));
        }
    }
}
