/*
 * Opens app-server, message-server and ini-entry connectors against a system on localhost and
 * checks their state events. It also covers logon refusals and how the logon ini file is found and
 * read. The static constructor points SAPLOGON_INI_FILE at the copied ini file before any lookup
 * runs. Because that variable and the connection-state event are static, the assembly attribute
 * turns off parallel test runs. Logon fills the shared credentials, and AppServer and Connector
 * build each connector kind on top of it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Talberen.Common.SapConnectorApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talberen.Common.SapConnectorApi.Tests
{
    public class SapConnectorTests
    {
        /// <summary>
        /// LogonDialogTests also reads this path, which runs the static constructor below for that
        /// class as well.
        /// </summary>
        internal static readonly string IniFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "saplogon.ini");

        /// <summary>
        /// A static constructor runs before the class is first used, so the variable is set before
        /// any search for the ini file.
        /// </summary>
        static SapConnectorTests()
        {
            Environment.SetEnvironmentVariable("SAPLOGON_INI_FILE", IniFile);
        }

        /// <summary>
        /// Logon returns the same connector typed as T, so callers can wrap an object initializer
        /// in it.
        /// </summary>
        internal static T Logon<T>(T connector, string user, string password) where T : SapConnector
        {
            connector.Client = "800";
            connector.UserName = user;
            connector.Password = password;
            connector.Language = "EN";
            connector.EPAuthScheme = EPAuthScheme.Credentials;
            return connector;
        }

        internal static SapConnectorAppServer AppServer(string user, string password)
        {
            return Logon(new SapConnectorAppServer { AppServerAddress = "localhost", SystemNumber = "00" }, user, password);
        }

        /// <summary>
        /// "ini" and "msg" pick those kinds; any other value, such as "app", gives the app-server
        /// connector.
        /// </summary>
        private static SapConnector Connector(string kind)
        {
            switch (kind)
            {
                case "ini": return Logon(new SapConnectorIni { SAPLogonId = "NSP Development", SapLogonIni_ItemNumber = "Item1" }, "DEVELOPER", "Init1234");
                case "msg": return Logon(new SapConnectorMsgServer { MsgServerAddress = "localhost", MsgServerSystemName = "S72", MsgServerGroup = "PUBLIC" }, "DEVELOPER", "Init1234");
                default: return AppServer("DEVELOPER", "Init1234");
            }
        }

        [Theory]
        [InlineData("ini", "NSP")]
        [InlineData("app", "NSP")]
        [InlineData("msg", "S72")]
        public void ConnectorOpensOnTheSapSystemAndReportsItsState(string kind, string sid)
        {
            SapConnector connector = Connector(kind);
            List<ConnectionStateEvent> states = new List<ConnectionStateEvent>();
            // The event is static and shared by all connectors, so the handler keeps only events
            // sent by this connector.
            ConnectionStateEventHandler handler = (sender, e) => { if (sender == connector) states.Add(e); };
            SapConnector.SAPConnectionState += handler;
            try
            {
                // A successful open returns 1.
                Assert.Equal(1, connector.OpenConnection());
                Assert.True(connector.SapConnectionObj.Ping());
                connector.CloseConnection(true);
            }
            finally
            {
                // The handler is removed in finally, so a failing assertion does not leave it
                // attached to the static event.
                SapConnector.SAPConnectionState -= handler;
            }

            // Exactly two events are expected: connected on open, then disconnected on close.
            Assert.Equal(new[] { true, false }, states.Select(e => e.IsConnected));
            Assert.Equal(sid, states[0].SystemName);
            Assert.Equal("DEVELOPER", states[0].UserName);
            Assert.False(connector.IsConnectionOpen);
        }

        [Fact]
        public void IniConnectorFallsBackToTheItemNumberWhenTheLogonIdIsUnknown()
        {
            // The logon id matches no entry, so Item2 is used, and that entry's message-server
            // system S72 with group PUBLIC is what opens.
            SapConnectorIni connector = Logon(new SapConnectorIni { SAPLogonId = "No such entry", SapLogonIni_ItemNumber = "Item2" }, "DEVELOPER", "Init1234");

            Assert.Equal(1, connector.OpenConnection());

            Assert.Equal("S72", connector.SystemName);
            Assert.Equal("PUBLIC", connector.MsgServerGroup);
            connector.CloseConnection(false);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            SapConnectorAppServer connector = AppServer("DEVELOPER", "wrong");

            SapConnectorException ex = Assert.Throws<SapConnectorException>(() => connector.OpenConnection());

            Assert.Contains("password", ex.Message, StringComparison.OrdinalIgnoreCase);
            Assert.False(connector.IsConnectionOpen);
        }

        [Fact]
        public void MissingClientIsReportedBeforeLogon()
        {
            SapConnectorAppServer connector = AppServer("DEVELOPER", "Init1234");
            // A client made only of whitespace counts as missing.
            connector.Client = " ";

            SapConnectorException ex = Assert.Throws<SapConnectorException>(() => connector.OpenConnection());

            Assert.Equal("Enter the client.", ex.Message);
            // The check fails before any connection object is created, so SapConnectionObj stays
            // null.
            Assert.Null(connector.SapConnectionObj);
        }

        [Fact]
        public void SearchOrderFindsTheIniFileNamedByTheEnvironment()
        {
            // The static search and a new connector's default file name both resolve to the path
            // set in the environment.
            Assert.Equal(IniFile, SapConnector.GetIniPathUsingSearchOrder());
            Assert.Equal(IniFile, new SapConnectorIni().SapLogonIniFileName);
        }

        [Fact]
        public void SystemsListIsReadFromTheIniFile()
        {
            // The file has one app-server entry and one message-server entry; columns that do not
            // apply to an entry read as empty strings.
            DataTable systems = SapConnector.ReadSystemsListFromIniFile(IniFile);

            Assert.Equal(2, systems.Rows.Count);
            DataRow app = systems.Rows[0], msg = systems.Rows[1];
            Assert.Equal(new object[] { "NSP Development", "NSP", "localhost", "00", "", "", "Item1" },
                new[] { "SystemDescription", "SAPSystemName", "AppServerHost", "SystemNumber", "MsgServerHost", "LogonGroup", "ItemNumber" }.Select(c => app[c]));
            Assert.Equal(new object[] { "S72 Quality", "S72", "", "", "localhost", "PUBLIC", "Item2" },
                new[] { "SystemDescription", "SAPSystemName", "AppServerHost", "SystemNumber", "MsgServerHost", "LogonGroup", "ItemNumber" }.Select(c => msg[c]));
        }
    }
}
