/*
 * Prefills the fields from Connection.Instance and copies the entries back into
 * MobjConnectionStructure on OK. It closes with OK only once LoginUsingConnection has returned
 * with IsUserAuthenticated set. The user name and password boxes are enabled only while the
 * network-credentials option is chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Talberen.ralneDor.Components;
using ralneDorResources = Talberen.ralneDor.Resources.ralneDorResources;

namespace Talberen.ralneDor.Dialogs
{
    /// <summary>
    /// Sign-in to the central site. OK logs in through the connection's current attempt
    /// (Connection.MobjConnectionStructure), so Connection.Open reads the outcome from there; a
    /// refusal is shown in the dialog and the user may try again or cancel.
    /// </summary>
    public class DlgLogon : Form
    {
        /// <summary>
        /// Passed unchanged to LoginUsingConnection on each OK; when true, the caption also asks
        /// for a different user.
        /// </summary>
        private readonly bool mblnChangeLogon;
        private Label lblSiteUrl;
        private TextBox txtSiteUrl;
        private RadioButton rdoDefaultCredentials;
        private RadioButton rdoNetworkCredentials;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblError;
        private Button btnOK;
        private Button btnCancel;

        public DlgLogon(bool pblnChangeLogon)
        {
            mblnChangeLogon = pblnChangeLogon;
            InitializeComponent();
            if (pblnChangeLogon)
                this.Text = "Sign in as a different user";
            txtSiteUrl.Text = Connection.Instance.SiteUrl;
            txtUserName.Text = Connection.Instance.UserName;
            rdoNetworkCredentials.Checked = Connection.Instance.WindowsCredentialsType == EnuCredentialsType.Network;
            rdoDefaultCredentials.Checked = !rdoNetworkCredentials.Checked;
            // Called directly because assigning Checked raises CheckedChanged only when the value
            // changes, so the boxes' enabled state could otherwise stay out of step with the
            // initial choice.
            rdoNetworkCredentials_CheckedChanged(this, EventArgs.Empty);
        }

        private void rdoNetworkCredentials_CheckedChanged(object sender, EventArgs e)
        {
            txtUserName.Enabled = rdoNetworkCredentials.Checked;
            txtPassword.Enabled = rdoNetworkCredentials.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Connection objConnection = Connection.Instance;
            objConnection.MobjConnectionStructure.SiteURL = txtSiteUrl.Text.Trim();
            objConnection.MobjConnectionStructure.WindowsCredentialsType = rdoNetworkCredentials.Checked ? EnuCredentialsType.Network : EnuCredentialsType.Default;
            objConnection.MobjConnectionStructure.Username = txtUserName.Text.Trim();
            // The password is kept exactly as typed, while the address and user name are trimmed.
            objConnection.MobjConnectionStructure.Password = txtPassword.Text;
            // Reset before each attempt so that a flag left true by an earlier login cannot close
            // the dialog after a failed one.
            objConnection.MobjConnectionStructure.IsUserAuthenticated = false;
            lblError.Text = string.Empty;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                objConnection.LoginUsingConnection(mblnChangeLogon);
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                // The dialog stays open for another attempt; the finally block still restores the
                // cursor.
                return;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            // A login that returns without throwing but leaves the flag false is reported as
            // unauthorised.
            if (objConnection.MobjConnectionStructure.IsUserAuthenticated)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                lblError.Text = ralneDorResources.IDM_ErrorUnauthorised;
            }
        }

        private void InitializeComponent()
        {
            this.lblSiteUrl = new Label();
            this.txtSiteUrl = new TextBox();
            this.rdoDefaultCredentials = new RadioButton();
            this.rdoNetworkCredentials = new RadioButton();
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblError = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblSiteUrl.AutoSize = true;
            this.lblSiteUrl.Location = new Point(12, 15);
            this.lblSiteUrl.Name = "lblSiteUrl";
            this.lblSiteUrl.Text = "Site address:";
            this.txtSiteUrl.Location = new Point(110, 12);
            this.txtSiteUrl.Name = "txtSiteUrl";
            this.txtSiteUrl.Size = new Size(278, 20);
            this.rdoDefaultCredentials.AutoSize = true;
            this.rdoDefaultCredentials.Location = new Point(12, 42);
            this.rdoDefaultCredentials.Name = "rdoDefaultCredentials";
            this.rdoDefaultCredentials.Text = "Sign in with my Windows account";
            this.rdoNetworkCredentials.AutoSize = true;
            this.rdoNetworkCredentials.Location = new Point(12, 66);
            this.rdoNetworkCredentials.Name = "rdoNetworkCredentials";
            this.rdoNetworkCredentials.Text = "Sign in with this user name and password";
            this.rdoNetworkCredentials.CheckedChanged += new EventHandler(this.rdoNetworkCredentials_CheckedChanged);
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new Point(30, 95);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Text = "User name:";
            this.txtUserName.Location = new Point(110, 92);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(278, 20);
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(30, 121);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password:";
            this.txtPassword.Location = new Point(110, 118);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(278, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.lblError.ForeColor = Color.Firebrick;
            this.lblError.Location = new Point(12, 146);
            this.lblError.Name = "lblError";
            this.lblError.Size = new Size(376, 44);
            this.btnOK.Location = new Point(232, 196);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(313, 196);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 231);
            this.Controls.AddRange(new Control[] { this.lblSiteUrl, this.txtSiteUrl, this.rdoDefaultCredentials, this.rdoNetworkCredentials,
                this.lblUserName, this.txtUserName, this.lblPassword, this.txtPassword, this.lblError, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgLogon";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sign in to the site";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
