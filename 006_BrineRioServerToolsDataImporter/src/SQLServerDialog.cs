/*
 * Builds a fixed-size dialog in code that collects server, database and logon details and turns
 * them into a SQL Server connection string with SqlConnectionStringBuilder. ConnectionString is
 * recomputed from the current control values on every read, so Test and OK both use whatever is
 * entered at that moment. Test only tries to open a connection and reports the outcome. OK hands
 * the string to the owning UserSelectionControl and closes with DialogResult.OK, while Cancel
 * closes without calling the owner.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace BrineRio.ServerTools.DataImporter
{
    /// <summary>
    /// Asks for the SQL Server, the logon and the database name, and hands the resulting
    /// connection string to the selection control's browse target.
    /// </summary>
    public class SQLServerDialog : Form
    {
        private readonly UserSelectionControl mucOwner;
        private readonly TextBox ServerTextBox = new TextBox();
        private readonly TextBox DatabaseTextBox = new TextBox();
        /// <summary>
        /// Windows authentication starts checked, so the user and password boxes below must start
        /// disabled too; the CheckedChanged handler only runs on a change and would not correct a
        /// mismatched initial state.
        /// </summary>
        private readonly CheckBox WindowsAuthCheckBox = new CheckBox { Text = "Windows authentication", Checked = true };
        private readonly TextBox UserTextBox = new TextBox { Enabled = false };
        private readonly TextBox PasswordTextBox = new TextBox { Enabled = false, UseSystemPasswordChar = true };
        private readonly Button TestButton = new Button { Text = "Test" };
        private readonly Button OkButton = new Button { Text = "OK" };
        /// <summary>
        /// Setting DialogResult on the Cancel button closes the dialog by itself, with no click
        /// handler, and leaves the owner untouched.
        /// </summary>
        private readonly Button CancelDialogButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public SQLServerDialog(UserSelectionControl pucOwner)
        {
            this.mucOwner = pucOwner;
            this.Text = "SQL Server";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, 200);
            this.AcceptButton = this.OkButton;
            this.CancelButton = this.CancelDialogButton;

            // Rows sit 30 pixels apart, with labels at x 10 and inputs at x 110 and 240 wide, so
            // every input ends at x 350 inside the 360-wide client area.
            this.AddRow("Server:", this.ServerTextBox, 10);
            this.AddRow("Database:", this.DatabaseTextBox, 40);
            this.WindowsAuthCheckBox.SetBounds(110, 70, 240, 20);
            this.Controls.Add(this.WindowsAuthCheckBox);
            this.AddRow("User:", this.UserTextBox, 100);
            this.AddRow("Password:", this.PasswordTextBox, 130);
            this.TestButton.SetBounds(110, 165, 75, 23);
            this.OkButton.SetBounds(192, 165, 75, 23);
            this.CancelDialogButton.SetBounds(274, 165, 75, 23);
            this.Controls.AddRange(new Control[] { this.TestButton, this.OkButton, this.CancelDialogButton });

            // Text typed into the boxes is kept when they are disabled, but ConnectionString
            // ignores it while Windows authentication is checked.
            this.WindowsAuthCheckBox.CheckedChanged += (sender, e) =>
                this.UserTextBox.Enabled = this.PasswordTextBox.Enabled = !this.WindowsAuthCheckBox.Checked;
            this.TestButton.Click += this.TestButton_Click;
            this.OkButton.Click += this.OkButton_Click;
        }

        /// <summary>
        /// The connection string of the entered values.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = this.ServerTextBox.Text.Trim(),
                    InitialCatalog = this.DatabaseTextBox.Text.Trim(),
                    IntegratedSecurity = this.WindowsAuthCheckBox.Checked
                };
                // With integrated security the user and password are left unset; the password is
                // taken as typed, without trimming.
                if (!this.WindowsAuthCheckBox.Checked)
                {
                    builder.UserID = this.UserTextBox.Text.Trim();
                    builder.Password = this.PasswordTextBox.Text;
                }

                return builder.ConnectionString;
            }
        }

        private void AddRow(string pstrLabel, TextBox ptxtBox, int pintTop)
        {
            var label = new Label { Text = pstrLabel };
            label.SetBounds(10, pintTop + 3, 95, 20);
            ptxtBox.SetBounds(110, pintTop, 240, 20);
            this.Controls.Add(label);
            this.Controls.Add(ptxtBox);
        }

        /// <summary>
        /// Connects to the server's master database, so the database itself need not exist yet.
        /// </summary>
        private void TestButton_Click(object sender, EventArgs e)
        {
            // For example, server "db1" and database "Sales" are tested as server "db1" with
            // database "master", keeping the entered logon.
            var builder = new SqlConnectionStringBuilder(this.ConnectionString) { InitialCatalog = "master" };
            try
            {
                using (var connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                }

                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_TestSuccessful, ResourceStrings.ResourceStrings.IDC_Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                // Any failure, such as a bad server name or a rejected logon, shows the same
                // message without the exception's details.
                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_TestUnsuccessful, ResourceStrings.ResourceStrings.IDC_Failure, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // The owner receives the string before the dialog closes, and setting DialogResult to
            // OK makes ShowDialog report OK.
            this.mucOwner.SetConnectionString(this.ConnectionString);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
