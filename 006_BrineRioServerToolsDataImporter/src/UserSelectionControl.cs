/*
 * A user control where the user either creates a new database or migrates data from an old
 * database to a new one. Each database can be a SQLite file, picked with a file dialog, or SQL
 * Server, handled through SQLServerDialog. The mode radio buttons enable one set of group boxes
 * and disable the others. Callers read the choices through the read-only properties. mstrBtnName
 * records which browse button opened SQLServerDialog, so SetConnectionString can write into the
 * matching text box.
 */
using System;
using System.Windows.Forms;

namespace BrineRio.ServerTools.DataImporter
{
    public partial class UserSelectionControl : UserControl
    {
        /// <summary>
        /// Name of the browse button that last opened SQLServerDialog. It stays empty until one
        /// does.
        /// </summary>
        string mstrBtnName;
        /// <summary>
        /// True while create mode is selected. The load handler and the mode radio handler set it,
        /// and BrowseButton_Click clears it.
        /// </summary>
        bool _mIsCreateDbEnabled;

        public UserSelectionControl()
        {
            InitializeComponent();
            mstrBtnName = string.Empty;
        }

        public bool IsDataMigration
        {
            get
            {
                return MigrateRadioButton.Checked;
            }
        }

        public string OldDbPath
        {
            get
            {
                return OldDbTextBox.Text.Trim();
            }
        }

        /// <summary>
        /// In migration mode this returns the new-database box, otherwise the create box, trimmed
        /// either way.
        /// </summary>
        public string NewDbPath
        {
            get
            {
                if (MigrateRadioButton.Checked)
                {
                    return NewDbTextBox.Text.Trim();
                }
                else
                {
                    return CreatedDbTextBox.Text.Trim();
                }
            }
        }
        
        public bool IsCreateDbEnabled
        {
            get
            {
                return _mIsCreateDbEnabled;
            }
        }

        public bool IsCreateDbTypeSqlite
        {
            get
            {
                return rbtnCreateSqlite.Checked;
            }
        }

        public bool IsOldDbTypeSqlite
        {
            get
            {
                return rbtnOldSqlite.Checked;
            }
        }
        
        public bool IsNewDbTypeSqlite
        {
            get
            {
                return rbtnNewSqlite.Checked;
            }
        }

        /// <summary>
        /// Writes the value into the box of the button stored in mstrBtnName. With an empty or
        /// unknown name nothing changes.
        /// </summary>
        public void SetConnectionString(string pstrConnectionString)
        {
            switch (mstrBtnName)
            {
                case "CreatedDbBrowseButton":
                    CreatedDbTextBox.Text = pstrConnectionString;
                    break;
                case "OldDbBrowseButton":
                    OldDbTextBox.Text = pstrConnectionString;
                    break;
                case "NewDbBrowseButton":
                    NewDbTextBox.Text = pstrConnectionString;
                    break;
            }
        }

        private void UserSelectionControl_Load(object sender, EventArgs e)
        {
            // Checking this raises RadioButton_CheckedChanged, which enables the create group and
            // disables the old and new groups.
            CreateRadioButton.Checked = true;
            _mIsCreateDbEnabled = true;
        }

        /// <summary>
        /// Both mode buttons share this handler, so one switch raises it twice. It reads
        /// CreateRadioButton rather than sender, so both calls end in the same state. Changing the
        /// SQLite radios here also raises their handlers, which empty the old and new path boxes.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (CreateRadioButton.Checked)
            {
                _mIsCreateDbEnabled = true;
                gbxCreate.Enabled = true;
                gbxOldDB.Enabled = false;
                gbxNewDB.Enabled = false;
                rbtnOldSqlite.Checked = false;
                rbtnNewSqlite.Checked = false;
                
            }               
            else
            {
                _mIsCreateDbEnabled = false;               
                gbxCreate.Enabled = false;
                gbxOldDB.Enabled = true;
                gbxNewDB.Enabled = true;
                rbtnOldSqlite.Checked = true;
                rbtnNewSqlite.Checked = true;
            }
        }
        private void CreatedDbBrowseButton_Click(object sender, EventArgs e)
        {            
            // SQLite picks a file to save with a .db filter. Any other choice opens
            // SQLServerDialog for a connection string.
            if (rbtnCreateSqlite.Checked)
            {
                SaveFileDialog lobjSaveFileDialog = new SaveFileDialog();
                lobjSaveFileDialog.Filter = "Database files(*.db)|*.db";
                if (lobjSaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    CreatedDbTextBox.Text = lobjSaveFileDialog.FileName;
                }
            }
            else
            {
                SQLServerDialog lobjSQL = new SQLServerDialog(this);
                // Set before ShowDialog so that a SetConnectionString call made while the modal
                // dialog is open targets CreatedDbTextBox.
                mstrBtnName = ((Button)sender).Name;
                lobjSQL.ShowDialog();
            }
        }

        /// <summary>
        /// Shared by the old and new browse buttons and told apart by the sender's Name.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // Makes each SQLite radio the inverse of its SQL Server radio. If neither was checked,
            // SQLite becomes checked, which may raise the handler that clears that group's box.
            rbtnOldSqlite.Checked = !rbtnOldSql.Checked;
            rbtnNewSqlite.Checked = !rbtnNewSql.Checked;
            string strBtnName = ((Button)sender).Name;
            _mIsCreateDbEnabled = false;
            // Uses a file dialog only when the clicked button's own group is SQLite. For example,
            // OldDbBrowseButton with rbtnOldSql checked leaves rbtnOldSqlite false and goes to
            // SQLServerDialog.
            if ((rbtnOldSqlite.Checked && strBtnName == "OldDbBrowseButton") || (rbtnNewSqlite.Checked && strBtnName == "NewDbBrowseButton"))
            {
                OpenFileDialog lobjOpenFileDialog = new OpenFileDialog();
                lobjOpenFileDialog.Filter = "Database files(*.db)|*.db| All Files(*.*)| *.*";
                if (lobjOpenFileDialog.ShowDialog() == DialogResult.OK)
                {

                    switch (strBtnName)
                    {
                        case "OldDbBrowseButton":
                            OldDbTextBox.Text = lobjOpenFileDialog.FileName;
                            break;
                        case "NewDbBrowseButton":
                            NewDbTextBox.Text = lobjOpenFileDialog.FileName;
                            break;
                    }
                }
            }
            else
            {
                SQLServerDialog lobjSQL = new SQLServerDialog(this);
                mstrBtnName = strBtnName;
                lobjSQL.ShowDialog();
            }
        }

        /// <summary>
        /// Raised by both radios of the old group, so any type change empties the old path box.
        /// </summary>
        private void RbtnOldSqlite_CheckedChanged(object sender, EventArgs e)
        {
            OldDbTextBox.Enabled = true;
            OldDbTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Raised by both radios of the new group, so any type change empties the new path box.
        /// </summary>
        private void RbtnNewSqlite_CheckedChanged(object sender, EventArgs e)
        {
            NewDbTextBox.Enabled = true;
            NewDbTextBox.Text = string.Empty;
        }

        /// <summary>
        /// The label follows the chosen kind. The box is emptied so a file path or connection
        /// string entered for one kind is not kept for the other.
        /// </summary>
        private void RbtnCreateSqlite_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnCreateSqlite.Checked)
            {
                CreateLabel.Text = "Select new SQLite database path:";
            }
            else
            {
                CreateLabel.Text = "SQL database connection string:";
            }
            CreatedDbTextBox.Text = string.Empty;
            CreatedDbTextBox.Enabled = true;
        }
    }
}
