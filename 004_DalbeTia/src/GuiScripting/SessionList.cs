/*
 * Shows a dialog that lets the user pick one session from a dictionary of session names. The
 * constructor builds the controls and then fills the drop-down. The check box switches between
 * listing every key and listing only keys whose value is true, and the list is refilled on each
 * change. OK extracts the session id from the chosen entry into SelectedSession, Cancel clears it,
 * and both close the form. The caller reads SelectedSession once the dialog has closed.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalbeTia.GuiScripting
{
    public class SessionList : Form
    {
        private static readonly ILog mobjLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Dictionary<string, bool> sapSessionList;
        private System.ComponentModel.IContainer components;
        internal Label SessionListLabel;
        internal Button CancelButon;
        internal Button OKButton;
        internal ComboBox SessionsComboBox;
        private CheckBox CBShowAllSessions;
        private string _selectedSession = string.Empty;

        public SessionList(Dictionary<string, bool> plstSession)
        {
            mobjLog.Debug("Constructor SessionList()");
            // Must run before FillSessionList, because it creates the combo box and check box that
            // FillSessionList reads.
            InitializeComponent();
            // Kept so the check box handler can rebuild the list from the same dictionary later.
            sapSessionList = plstSession;
            FillSessionList(sapSessionList);
            mobjLog.Debug("Constructor SessionList(): success");
        }

        public string SelectedSession
        {
            get
            {
                return _selectedSession;
            }

            set
            {
                _selectedSession = value;
            }
        }

        /// <summary>
        /// Entries appear in dictionary enumeration order. While the box is unchecked, only keys
        /// whose value is true are added. An empty result leaves SelectedIndex at -1.
        /// </summary>
        private void FillSessionList(Dictionary<string, bool> plstSession)
        {
            SessionsComboBox.Items.Clear();
            foreach (var entry in plstSession)
            {
                if (CBShowAllSessions.Checked)
                {
                    SessionsComboBox.Items.Add(entry.Key);
                }
                else
                {
                    if (entry.Value)
                        SessionsComboBox.Items.Add(entry.Key);
                }
            }

            // Setting SelectedIndex to 0 on an empty combo box throws. The guard also means a
            // non-empty list always starts with its first entry chosen.
            if (SessionsComboBox.Items.Count > 0)
            {
                SessionsComboBox.SelectedIndex = 0;
            }
        }

        private void OKButton_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (SessionsComboBox.SelectedIndex > -1)
                {
                    // Keeps the text after the last dash and its following character. For example,
                    // "Server - 12" has its last dash at index 7, so Substring(9) gives "12". Text
                    // with no dash gives LastIndexOf -1, so only the first character is dropped.
                    SelectedSession = SessionsComboBox.Text.Substring(SessionsComboBox.Text.LastIndexOf("-") + 2).Trim();
                }
                mobjLog.Debug("OKButton_Click, selected session: " + (SessionsComboBox.SelectedIndex > -1 ? SessionsComboBox.SelectedText : "None"));
            }
            finally
            {
                // Closing happens in finally, so the form closes even if the extraction throws.
                // Any exception still propagates to the caller.
                this.Close();
            }
        }

        private void CancelButton_Click(System.Object sender, System.EventArgs e)
        {
            mobjLog.Debug("Cancel button click, on session list dialog: ");
            // Clearing marks a cancelled choice for the caller, even if OK was not pressed
            // earlier.
            SelectedSession = string.Empty;
            this.Close();

        }

        private void CBShowAllSessions_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            FillSessionList(sapSessionList);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionList));
            this.SessionListLabel = new Label();
            this.CancelButon = new Button();
            this.OKButton = new Button();
            this.SessionsComboBox = new ComboBox();
            this.CBShowAllSessions = new CheckBox();
            this.SuspendLayout();
            // 
            // SessionListLabel
            // 
            resources.ApplyResources(this.SessionListLabel, "SessionListLabel");
            this.SessionListLabel.Name = "SessionListLabel";
            // 
            // CancelButon
            // 
            this.CancelButon.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.CancelButon, "CancelButon");
            this.CancelButon.Name = "CancelButon";
            this.CancelButon.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // SessionsComboBox
            // 
            this.SessionsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SessionsComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.SessionsComboBox, "SessionsComboBox");
            this.SessionsComboBox.Name = "SessionsComboBox";
            // 
            // CBShowAllSessions
            // 
            resources.ApplyResources(this.CBShowAllSessions, "CBShowAllSessions");
            this.CBShowAllSessions.Name = "CBShowAllSessions";
            this.CBShowAllSessions.UseVisualStyleBackColor = true;
            this.CBShowAllSessions.CheckedChanged += new System.EventHandler(this.CBShowAllSessions_CheckedChanged);
            // 
            // SessionList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.CBShowAllSessions);
            this.Controls.Add(this.SessionListLabel);
            this.Controls.Add(this.CancelButon);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.SessionsComboBox);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SessionList";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
