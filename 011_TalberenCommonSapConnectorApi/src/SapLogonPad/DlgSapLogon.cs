/*
 * Shows a logon dialog that lists the systems of a logon file, prefilled from an optional
 * connector and app options. On Log On, it reuses a passed SapConnectorIni or makes a new one,
 * fills it from the selected row and the text boxes, and opens the connection. A failed open shows
 * its message in the dialog, which stays open for another try. Only a successful open stores the
 * connector and closes the dialog with OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Talberen.Common.SapConnectorApi;
using Talberen.Common.SapConnectorApi.Resource;

namespace Talberen.Common.SapLogonPad
{
    /// <summary>
    /// SAP logon: lists the systems of saplogon.ini and logs on to the one chosen with client,
    /// user, password and language. A refused logon is shown in the dialog and the user may try
    /// again or cancel. Connector holds the open connector after OK.
    /// </summary>
    public class DlgSapLogon : Form
    {
        /// <summary>
        /// Never null: missing options are replaced with defaults.
        /// </summary>
        private readonly LogonParametersAppOptions mobjOptions;
        private readonly bool mblnEnableConnStateEvent;
        /// <summary>
        /// Chosen once in the constructor; it is used both for the list and for the connector.
        /// </summary>
        private readonly string mstrIniFileName;
        /// <summary>
        /// Starts as the passed connector and is replaced only after a successful logon. A passed
        /// SapConnectorIni is filled in place, so its fields change even when the logon fails.
        /// </summary>
        private SapConnector mobjConnector;
        private ListBox lstSystems;
        private Label lblClient;
        private TextBox txtClient;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblLanguage;
        private TextBox txtLanguage;
        private Label lblError;
        private Button btnLogon;
        private Button btnCancel;

        public DlgSapLogon(SapConnector pobjConnector, LogonParametersAppOptions pobjOptions, bool pblnEnableConnStateEvent)
        {
            mobjConnector = pobjConnector;
            mobjOptions = pobjOptions ?? new LogonParametersAppOptions();
            mblnEnableConnStateEvent = pblnEnableConnStateEvent;
            InitializeComponent();

            // The options' logon file wins; else the connector's, which falls back to the search order.
            mstrIniFileName = !string.IsNullOrEmpty(mobjOptions.SapLogonIniFileName) ? mobjOptions.SapLogonIniFileName
                : pobjConnector != null ? pobjConnector.SapLogonIniFileName : SapConnector.GetIniPathUsingSearchOrder();
            // DisplayMember is the description, so FindStringExact below matches SAPLogonId
            // against descriptions.
            lstSystems.DisplayMember = SapSystemTableFields.SystemDescription.ToString();
            // btnLogon_Click reads each item as a DataRowView, so the list is bound to table rows.
            lstSystems.DataSource = SapConnector.ReadSystemsListFromIniFile(mstrIniFileName);

            // The default language stands unless the connector brings a non-empty one.
            txtLanguage.Text = mobjOptions.DefaultLogonLanguage;
            if (pobjConnector != null)
            {
                txtClient.Text = pobjConnector.Client;
                txtUserName.Text = pobjConnector.UserName;
                if (pobjConnector.Language.Length > 0)
                    txtLanguage.Text = pobjConnector.Language;
                // The password is copied only when the options ask to remember it.
                if (mobjOptions.RememberLastPassword)
                    txtPassword.Text = pobjConnector.Password;
                // The connector's system stays chosen; else the first one.
                int index = pobjConnector is SapConnectorIni ? lstSystems.FindStringExact(((SapConnectorIni)pobjConnector).SAPLogonId) : -1;
                if (index >= 0)
                    lstSystems.SelectedIndex = index;
            }
        }

        /// <summary>
        /// The connector logged on by OK.
        /// </summary>
        public SapConnector Connector
        {
            get { return mobjConnector; }
        }

        private void btnLogon_Click(object sender, EventArgs e)
        {
            lblError.Text = string.Empty;
            DataRowView system = lstSystems.SelectedItem as DataRowView;
            // With no system selected, the dialog shows a message and stays open.
            if (system == null)
            {
                lblError.Text = SapConnectorResource.CC_IDM_SapLogonId;
                return;
            }

            // A logon file entry is logged on by its description; the connector reads host and
            // group from the same file.
            SapConnectorIni connector = mobjConnector as SapConnectorIni ?? new SapConnectorIni();
            // The description doubles as the logon id; the item number pins the exact entry.
            connector.SAPLogonId = system[SapSystemTableFields.SystemDescription.ToString()].ToString();
            connector.SapLogonIni_ItemNumber = system[SapSystemTableFields.ItemNumber.ToString()].ToString();
            connector.SapLogonIniFileName = mstrIniFileName;
            connector.Client = txtClient.Text;
            connector.UserName = txtUserName.Text;
            connector.Password = txtPassword.Text;
            connector.Language = txtLanguage.Text;
            // A null default language becomes empty.
            connector.DefaultLanguage = mobjOptions.DefaultLogonLanguage ?? string.Empty;
            connector.EPAuthScheme = EPAuthScheme.Credentials;
            connector.TraceDir = mobjOptions.TraceDir;
            connector.SncLibFileName = mobjOptions.SncLibFileName;
            connector.AdvanceProperties.LaunchGui = mobjOptions.LaunchGui;
            connector.IsEnableConnStateEvent = mblnEnableConnStateEvent;

            // The entry's SncChoice is the protection level, -1 when SNC is off.
            short qop;
            // An unparsable or empty value leaves qop at 0, so SNC is off. "9" turns SNC on with
            // qop 9, and "-1" leaves it off with qop -1.
            short.TryParse(system[SapSystemTableFields.SNCQOP.ToString()].ToString(), out qop);
            connector.SNCMode = qop > 0;
            connector.SNCQop = qop;
            connector.SNCPartnerName = system[SapSystemTableFields.SNCPartnerName.ToString()].ToString();

            // The finally restores the cursor on both success and failure.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                connector.OpenConnection();
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                // Returning keeps the dialog open so the user can correct the fields and retry.
                return;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

            mobjConnector = connector;
            // Setting DialogResult on a modal dialog ends it with OK, which ConnectionProvider
            // turns into the returned connector.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Enter triggers Log On through AcceptButton. Esc and Cancel close with
        /// DialogResult.Cancel, which ConnectionProvider turns into a null connector.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstSystems = new ListBox();
            this.lblClient = new Label();
            this.txtClient = new TextBox();
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblLanguage = new Label();
            this.txtLanguage = new TextBox();
            this.lblError = new Label();
            this.btnLogon = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lstSystems.Location = new Point(12, 12);
            this.lstSystems.Name = "lstSystems";
            this.lstSystems.Size = new Size(376, 108);
            this.lblClient.AutoSize = true;
            this.lblClient.Location = new Point(12, 133);
            this.lblClient.Name = "lblClient";
            this.lblClient.Text = "Client:";
            this.txtClient.Location = new Point(110, 130);
            this.txtClient.Name = "txtClient";
            this.txtClient.Size = new Size(60, 20);
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new Point(12, 159);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Text = "User:";
            this.txtUserName.Location = new Point(110, 156);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(278, 20);
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(12, 185);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password:";
            this.txtPassword.Location = new Point(110, 182);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(278, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new Point(12, 211);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Text = "Language:";
            this.txtLanguage.Location = new Point(110, 208);
            this.txtLanguage.Name = "txtLanguage";
            this.txtLanguage.Size = new Size(60, 20);
            this.lblError.ForeColor = Color.Firebrick;
            this.lblError.Location = new Point(12, 236);
            this.lblError.Name = "lblError";
            this.lblError.Size = new Size(376, 44);
            this.btnLogon.Location = new Point(232, 286);
            this.btnLogon.Name = "btnLogon";
            this.btnLogon.Size = new Size(75, 23);
            this.btnLogon.Text = "Log On";
            this.btnLogon.Click += new EventHandler(this.btnLogon_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(313, 286);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnLogon;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 321);
            this.Controls.AddRange(new Control[] { this.lstSystems, this.lblClient, this.txtClient, this.lblUserName, this.txtUserName,
                this.lblPassword, this.txtPassword, this.lblLanguage, this.txtLanguage, this.lblError, this.btnLogon, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSapLogon";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SAP Logon";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
