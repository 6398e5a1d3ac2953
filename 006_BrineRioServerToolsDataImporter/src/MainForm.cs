/*
 * Runs a two-step wizard driven by the static ApplicationStatus. On load it shows a selection
 * control. In the Selection step, the Next button turns the chosen paths into connection strings
 * and builds a DataImporter. It then either checks both databases and overlays a
 * DataMigrationControl, switching the status to Migration, or creates a new database. In the
 * Migration step the same button collects the migration settings and runs the migration. Any
 * exception from either step ends in one error message box.
 */
using System;
using System.IO;
using System.Windows.Forms;

using BrineRio.ServerTools.DataImporter.ResourceStrings;

namespace BrineRio.ServerTools.DataImporter
{
    /// <summary>
    /// MainForm class
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Created in MainForm_Load, so it exists before the first Next click, which reads its
        /// paths and flags.
        /// </summary>
        private UserSelectionControl mucSelectionControl;
        /// <summary>
        /// Stays null until a Selection step with data migration passes every check; the Migration
        /// branch dereferences it, which is safe only because the status changes at that same
        /// point.
        /// </summary>
        private DataMigrationControl mucMigrationControl;
        /// <summary>
        /// Rebuilt on every Selection-step click and handed to the migration control, so both work
        /// on the same importer instance.
        /// </summary>
        private DataImporter mobjDataImporter;

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public MainForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or Sets the Application status
        /// </summary>
        public static Status ApplicationStatus { get; set; }

        /// <summary>
        /// Gets the Form status progress bar
        /// </summary>
        public ToolStripProgressBar FormProgressBar
        {
            get
            {
                // NextButton_Click resets this bar's Value to 0 after every migration attempt.
                return this.toolStripProgressBar1;
            }
        }

        /// <summary>
        /// Gets/Sets the status description text
        /// </summary>
        public string StatusText
        {
            get
            {
                return this.toolStripStatusLabel1.Text;
            }

            set
            {
                // NextButton_Click also writes this label directly and clears it once a migration
                // attempt ends.
                this.toolStripStatusLabel1.Text = value;
            }
        }

        /// <summary>
        /// called from the load event of the main form
        /// </summary>
        /// <param name="sender">firing object</param>
        /// <param name="e">event argument</param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            this.mucSelectionControl = new UserSelectionControl();
            this.Controls.Add(this.mucSelectionControl);

            // The status is static, so it is shared by every MainForm instance, not kept per form.
            MainForm.ApplicationStatus = Status.Selection;
        }

        /// <summary>
        /// called on the click of the next button
        /// </summary>
        /// <param name="sender">firing object</param>
        /// <param name="e">event argument</param>
        private void NextButton_Click(object sender, EventArgs e)
        {
            // Every exception lands in the single catch below, including the empty-path check and
            // an invalid server URL from FillMigrationProperties; the wizard stays in its current
            // step.
            try
            {
                // For SQL these raw values are used as they stand; only SQLite choices rewrite
                // them below.
                string oldDbPath = this.mucSelectionControl.OldDbPath;
                string newDbPath = this.mucSelectionControl.NewDbPath;

                DataBaseType oldDBType = DataBaseType.SQL;
                DataBaseType newDBType = DataBaseType.SQL;

                if (MainForm.ApplicationStatus == Status.Selection)
                {
                    // The emptiness test uses the raw path, before any SQLite wrapping.
                    if (this.mucSelectionControl.IsCreateDbEnabled && string.IsNullOrEmpty(this.mucSelectionControl.NewDbPath))
                    {
                        throw new Exception(ResourceStrings.ResourceStrings.IDM_DatabasePathEmpty);
                    }

                    if (this.mucSelectionControl.IsOldDbTypeSqlite)
                    {
                        // Example: C:\data\old.db becomes "Data Source=C:\data\old.db;Version=3;".
                        oldDbPath = "Data Source=" + this.mucSelectionControl.OldDbPath + ";Version=3;";
                        oldDBType = DataBaseType.SQLITE;
                    }

                    if (this.mucSelectionControl.IsNewDbTypeSqlite)
                    {
                        newDbPath = "Data Source=" + this.mucSelectionControl.NewDbPath + ";Version=3;";
                        newDBType = DataBaseType.SQLITE;
                    }

                    // When creating a database, the create-type choice overrides whatever
                    // IsNewDbTypeSqlite set, in either direction.
                    if (this.mucSelectionControl.IsCreateDbEnabled)
                    {
                        if (this.mucSelectionControl.IsCreateDbTypeSqlite)
                        {
                            newDbPath = "Data Source=" + this.mucSelectionControl.NewDbPath + ";Version=3;";
                            newDBType = DataBaseType.SQLITE;
                        }
                        else
                        {
                            newDbPath = this.mucSelectionControl.NewDbPath;
                            newDBType = DataBaseType.SQL;
                        }
                    }

                    // The importer receives the possibly rewritten strings, while the File.Exists
                    // checks below still test the raw paths.
                    this.mobjDataImporter = new DataImporter(oldDbPath, newDbPath, oldDBType, newDBType, this.mucSelectionControl.IsCreateDbEnabled);

                    if (this.mucSelectionControl.IsDataMigration)
                    {
                        // A missing file rejects a SQLite source at once; for SQL the raw value
                        // need not be a file, so the importer is asked instead. It is called with
                        // true here and with false for the new database.
                        if (!File.Exists(this.mucSelectionControl.OldDbPath))
                        {
                            if (this.mucSelectionControl.IsOldDbTypeSqlite)
                            {
                                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_InvalidOutputFile, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else if (!this.mobjDataImporter.ChkIfDBExists(true))
                            {
                                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_InvalidOutputFile, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }

                        if (!File.Exists(this.mucSelectionControl.NewDbPath))
                        {
                            if (this.mucSelectionControl.IsNewDbTypeSqlite)
                            {
                                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_InvalidOutputFile, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else if (!this.mobjDataImporter.ChkIfDBExists(false))
                            {
                                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_InvalidOutputFile, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }

                        // The comparison ignores case, so the same path typed in different casing
                        // is still refused.
                        if (this.mucSelectionControl.OldDbPath.Equals(this.mucSelectionControl.NewDbPath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            MessageBox.Show(ResourceStrings.ResourceStrings.IDM_SameDbPaths, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        if (this.mobjDataImporter.ChkIfDataExistsInDB())
                        {
                            MessageBox.Show(ResourceStrings.ResourceStrings.IDM_DataAlreadyExistsInDB, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // This must run before the control is built. Its Load handler reads the
                        // importer's OldDbVersion and NewDbVersion, and throws unless NewDbVersion
                        // matches this tool's product version.
                        this.mobjDataImporter.SetVersionString();

                        this.mucMigrationControl = new DataMigrationControl(this.mobjDataImporter);

                        this.Controls.Add(this.mucMigrationControl);
                        // The selection control stays in Controls; this only places the migration
                        // control above it.
                        this.mucMigrationControl.BringToFront();

                        // From here every Next click takes the Migration branch; nothing sets the
                        // status back to Selection.
                        MainForm.ApplicationStatus = Status.Migration;

                        this.NextButton.Text = "Migrate Data";
                        this.toolStripStatusLabel1.Text = ResourceStrings.ResourceStrings.IDS_ReadyForMigration;
                    }
                    else
                    {
                        // Any existing file at the target path is deleted before creation. A SQL
                        // value that is not a file path fails File.Exists and is left alone.
                        if (File.Exists(this.mucSelectionControl.NewDbPath))
                        {
                            File.Delete(this.mucSelectionControl.NewDbPath);
                        }

                        // A false result shows no message.
                        if (this.mobjDataImporter.CreateNewDatabase(newDBType))
                        {
                            if (newDBType.Equals(DataBaseType.SQLITE))
                            {
                                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_SQLiteCreationSuccess, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                MessageBox.Show(ResourceStrings.ResourceStrings.IDM_SQLCreationSuccess, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
                else
                {
                    // The finally block restores the controls whether or not migration throws; the
                    // exception still reaches the outer catch.
                    try
                    {
                        // Runs before anything is disabled, so an invalid server URL leaves the
                        // form fully usable.
                        this.mucMigrationControl.FillMigrationProperties();

                        this.mucMigrationControl.Enabled = false;

                        this.NextButton.Enabled = false;

                        this.CloseButton.Enabled = false;

                        // Passes the form itself, whose FormProgressBar and StatusText are public.
                        this.mobjDataImporter.MigrateData(this);

                        this.toolStripStatusLabel1.Text = ResourceStrings.ResourceStrings.IDS_MigrationCompleted;

                        MessageBox.Show(ResourceStrings.ResourceStrings.IDM_MigrationSuccess, ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    finally
                    {
                        // NextButton is not re-enabled here, so after any attempt, successful or
                        // not, only Close remains usable.
                        this.mucMigrationControl.Enabled = true;
                        this.CloseButton.Enabled = true;
                        // The completed text therefore stays visible only while the modal success
                        // box is open.
                        this.toolStripStatusLabel1.Text = string.Empty;
                        this.toolStripProgressBar1.Value = 0;
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception message is formatted into IDM_ErrorInTransfer.
                MessageBox.Show(string.Format(ResourceStrings.ResourceStrings.IDM_ErrorInTransfer, exception.Message), ResourceStrings.ResourceStrings.IDC_DataMigration, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Called on the Close Button click
        /// </summary>
        /// <param name="sender">firing object</param>
        /// <param name="e">event argument</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // The designer also sets this button as CancelButton with DialogResult.Cancel, so
            // pressing Escape reaches it too.
            this.Close();
        }
    }
}
