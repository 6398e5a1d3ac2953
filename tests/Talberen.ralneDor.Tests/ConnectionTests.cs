/*
 * Drives the Connection and License singletons against a local central site built from
 * central.xml, which listens on a port picked afresh for each test. xUnit builds a new class
 * instance per test, so the constructor resets the licence edition and product. Dispose closes and
 * disposes the connection and stops the site, so no session, role list or edition carries into the
 * next test. Most tests sign in through Login, which points the connection at a site and builds
 * the credential string that Open parses. Open's second argument decides whether a licence
 * checkout is tried.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Central;
using Talberen.ralneDor.Components;
using Talberen.ralneDor.Dialogs;
using Talberen.ralneDor.Utilities;
using Xunit;

namespace Talberen.ralneDor.Tests
{
    /// <summary>
    /// Connection.Instance against the central site stand-in, started on a free port of this machine
    /// for each test. Its data (central.xml): jdoe holds products 1001 and 1003 on /sites/finance/ and
    /// /sites/hr/; asmith holds 1001, 1002 and 1005 on /sites/finance/ with a ralneDor-only licence.
    /// </summary>
    public class ConnectionTests : IDisposable
    {
        readonly CentralSite central;
        readonly string root;
        readonly string finance;

        public ConnectionTests()
        {
            // Binding to port 0 lets the system choose a free port. The listener is stopped at
            // once so that CentralSite can bind that port instead.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // root has no trailing slash, so site paths such as /sites/finance/ append directly to
            // it. CentralSite receives it with the slash added.
            root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            finance = root + "/sites/finance/";
            central = new CentralSite(root + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "central.xml"));
            central.Start();
            // What the program that loads the library sets: the transactionSHUTTLE product.
            License.Instance.Edition = License.EnuCallingApp.transactionSHUTTLE;
            // 1001 is the product the licence tests expect by default. Tests that change the
            // edition or product rely on this reset before the next test.
            License.Instance.ProductId = 1001;
        }

        public void Dispose()
        {
            // The singleton outlives this test instance, so its session is closed and its
            // connection disposed here, before the site it talks to is stopped.
            Connection.Instance.Close();
            Connection.Instance.DisposeOffConnection();
            central.Dispose();
        }

        static string Login(string site, string user, string password)
        {
            Connection.Instance.SiteUrl = site;
            return Connection.Instance.GetRalnedorCredentialString(user, password);
        }

        [Fact]
        public void OpenSignsInTheSitesUserAndIsConnectionAliveListsTheUsersSites()
        {
            // Passing false opens without a licence checkout, which is why this call succeeds
            // while the same login with true is refused in LicenceCheckoutIsRefusedAndReported.
            Assert.True(Connection.Instance.Open(Login(finance, "jdoe", "jdoe-pass"), false));
            Assert.Equal(@"127.0.0.1\jdoe", Connection.Instance.UserName);
            Assert.Equal("127.0.0.1", Connection.Instance.DomainName);
            Assert.Equal(finance, Connection.Instance.SiteUrl);
            // Without a licence checkout the user holds no role.
            Assert.Empty(Roles.RolesList.Rows);
            // IsConnectionAlive returns every site the user holds, finance and then hr, and not
            // only the site that was opened.
            Assert.Equal(new object[] { finance, root + "/sites/hr/" }, Connection.Instance.IsConnectionAlive().ToArray());
        }

        [Fact]
        public void WrongPasswordOrSiteWithoutTheServicesIsRefused()
        {
            var wrongPassword = Assert.Throws<BubbleUiException>(() => Connection.Instance.Open(Login(finance, "jdoe", "nope"), false));
            // The failure arrives wrapped in BubbleUiException. Walking to the innermost exception
            // reaches the WebException that carries the 401 status the site returned.
            Exception cause = wrongPassword;
            while (cause.InnerException != null)
                cause = cause.InnerException;
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)((WebException)cause).Response).StatusCode);
            // A refused sign-in leaves no credentials behind.
            Assert.Null(Connection.Instance.Credentials);

            var noSite = Assert.Throws<BubbleUiException>(() => Connection.Instance.Open(Login(root + "/sites/sales/", "jdoe", "jdoe-pass"), false));
            // A site path the central data does not list is refused with its URL in the message
            // rather than with an HTTP status.
            Assert.Equal(root + "/sites/sales/ is not a ralneDor site.", noSite.Message);
        }

        [Fact]
        public void LicenceCheckoutIsRefusedAndReported()
        {
            // With checkout requested, the site accepts the user but refuses product 1001, so Open
            // throws instead of returning false.
            var refused = Assert.Throws<BubbleUiException>(() => Connection.Instance.Open(Login(finance, "jdoe", "jdoe-pass"), true));
            Assert.Equal("No licence for product 1001 can be checked out from this site.", refused.Message);
            // A failed checkout rolls the session back, emptying the user name and clearing the
            // credentials, even though the sign-in itself succeeded.
            Assert.Equal(string.Empty, Connection.Instance.UserName);
            Assert.Null(Connection.Instance.Credentials);
        }

        [Fact]
        public void UserWithoutTheProductsLicenceGetsTheSitesError()
        {
            // The user holds 1001 and 1003 but not 1004, so this refusal comes from the user's
            // licence rather than from the site.
            License.Instance.ProductId = 1004;
            var refused = Assert.Throws<BubbleUiException>(() => Connection.Instance.Open(Login(finance, "jdoe", "jdoe-pass"), true));
            Assert.Equal(@"User 127.0.0.1\jdoe holds no licence for product 1004.", refused.Message);
        }

        /// <summary>
        /// The Excel add-in asks for its own product (1002) first: without it the user falls back to
        /// transactionSHUTTLE (1001); a ralneDor-only licence checks out the PBx product (1005).
        /// </summary>
        [Theory]
        [InlineData("jdoe", 1001)]
        [InlineData("asmith", 1005)]
        public void AddInChecksOutTheProductTheUsersLicenceGives(string user, int product)
        {
            License.Instance.Edition = License.EnuCallingApp.TxRunnerAddIn2010;
            // Every checkout on this site is refused, so the refusal message names the product
            // that the add-in edition chose for the user.
            var refused = Assert.Throws<BubbleUiException>(() => Connection.Instance.Open(Login(finance, user, user + "-pass"), true));
            Assert.Equal("No licence for product " + product + " can be checked out from this site.", refused.Message);
        }

        [Fact]
        public void CredentialStringIsWhatOpenReadsBack()
        {
            // An empty user and password give the Default credential type with empty fields, while
            // a user name and password give Network.
            Assert.Equal("#_ECDT_#Default#_EUSER_##_EPWD_##_EURL_#" + finance, Login(finance, "", ""));
            string login = Login(finance, "jdoe", "jdoe-pass");
            Assert.Equal("#_ECDT_#Network#_EUSER_#jdoe#_EPWD_#jdoe-pass#_EURL_#" + finance, login);
            Assert.True(Connection.Instance.Open(login, false));

            // After Open, the parameterless overload writes back the domain-qualified user name.
            // Feeding that string to Open again yields the same UserName without adding a second
            // domain prefix.
            string saved = Connection.Instance.GetRalnedorCredentialString();
            Assert.Equal(@"#_ECDT_#Network#_EUSER_#127.0.0.1\jdoe#_EPWD_#jdoe-pass#_EURL_#" + finance, saved);
            Connection.Instance.Close();
            Assert.True(Connection.Instance.Open(saved, false));
            Assert.Equal(@"127.0.0.1\jdoe", Connection.Instance.UserName);
        }

        [Fact]
        public void CloseClearsTheSession()
        {
            Assert.True(Connection.Instance.Open(Login(finance, "jdoe", "jdoe-pass"), false));
            Connection.Instance.Close();
            // Close resets the strings to empty rather than null, while Credentials and the role
            // list become null. An open session has an empty role table instead.
            Assert.Equal(string.Empty, Connection.Instance.UserName);
            Assert.Equal(string.Empty, Connection.Instance.Password);
            Assert.Equal(string.Empty, Connection.Instance.SiteUrl);
            Assert.Null(Connection.Instance.Credentials);
            Assert.Null(Roles.RolesList);
        }

        [Fact]
        public void InteractiveOpenShowsTheLogonDialogAndTheRefusedLicence()
        {
            string shown = null;
            // A Windows Forms timer ticks on this thread's message loop, which keeps running while
            // Open shows the logon dialog, so the callback can fill in and drive the dialog.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.OfType<DlgLogon>().FirstOrDefault();
                // Ticks that fire before the dialog appears do nothing.
                if (dialog == null)
                    return;
                // Looks only among the dialog's direct children, and indexing [0] throws if no
                // control has that name.
                Control Find(string name) => dialog.Controls.Find(name, false)[0];
                // shown doubles as the step marker. Null means the form has not been filled in
                // yet, and empty means OK was pressed, so the next tick should read the error.
                if (shown == null)
                {
                    shown = string.Empty;
                    Find("txtSiteUrl").Text = finance;
                    ((RadioButton)Find("rdoNetworkCredentials")).Checked = true;
                    Find("txtUserName").Text = "jdoe";
                    Find("txtPassword").Text = "jdoe-pass";
                    ((Button)Find("btnOK")).PerformClick();
                }
                else
                {
                    // The dialog is still open after OK because the licence was refused. The timer
                    // is stopped before the error label is read and Cancel is pressed, so no later
                    // tick acts on a closed dialog.
                    timer.Stop();
                    shown = Find("lblError").Text;
                    ((Button)Find("btnCancel")).PerformClick();
                }
            };
            timer.Start();
            // Cancel makes the interactive Open return false instead of throwing.
            Assert.False(Connection.Instance.Open(false, string.Empty));
            Assert.Equal("No licence for product 1001 can be checked out from this site.", shown);
        }

        [Fact]
        public void ExpiredEvaluationOrLicenceOutOfMaintenanceIsRefused()
        {
            DateTime yesterday = DateTime.Today.AddDays(-1);
            // With the first and third flags set and yesterday's date, SetLicenseInfo reports an
            // expired evaluation. With both flags cleared, it reports a licence out of
            // maintenance.
            Assert.Equal("Your evaluation licence has expired.",
                Assert.Throws<BubbleUiException>(() => License.Instance.SetLicenseInfo(true, yesterday, true, 1001, "10.6.1", false)).Message);
            Assert.Equal("Your licence has expired and is no longer under maintenance.",
                Assert.Throws<BubbleUiException>(() => License.Instance.SetLicenseInfo(false, yesterday, false, 1001, "10.6.1", false)).Message);
        }
    }
}
