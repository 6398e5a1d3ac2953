namespace BrineRio.ServerTools.DataImporter
{
    partial class UserSelectionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CreateRadioButton = new System.Windows.Forms.RadioButton();
            this.MigrateRadioButton = new System.Windows.Forms.RadioButton();
            this.CreatedDbTextBox = new System.Windows.Forms.TextBox();
            this.CreatedDbBrowseButton = new System.Windows.Forms.Button();
            this.CreateLabel = new System.Windows.Forms.Label();
            this.OldDbLabel = new System.Windows.Forms.Label();
            this.OldDbBrowseButton = new System.Windows.Forms.Button();
            this.OldDbTextBox = new System.Windows.Forms.TextBox();
            this.gbxCreate = new System.Windows.Forms.GroupBox();
            this.rbtnCreateSql = new System.Windows.Forms.RadioButton();
            this.rbtnCreateSqlite = new System.Windows.Forms.RadioButton();
            this.gbxOldDB = new System.Windows.Forms.GroupBox();
            this.rbtnOldSql = new System.Windows.Forms.RadioButton();
            this.rbtnOldSqlite = new System.Windows.Forms.RadioButton();
            this.gbxNewDB = new System.Windows.Forms.GroupBox();
            this.rbtnNewSql = new System.Windows.Forms.RadioButton();
            this.rbtnNewSqlite = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.NewDbTextBox = new System.Windows.Forms.TextBox();
            this.NewDbBrowseButton = new System.Windows.Forms.Button();
            this.gbxCreate.SuspendLayout();
            this.gbxOldDB.SuspendLayout();
            this.gbxNewDB.SuspendLayout();
            this.SuspendLayout();
            // 
            // CreateRadioButton
            // 
            this.CreateRadioButton.AutoSize = true;
            this.CreateRadioButton.Location = new System.Drawing.Point(9, 11);
            this.CreateRadioButton.Name = "CreateRadioButton";
            this.CreateRadioButton.Size = new System.Drawing.Size(154, 17);
            this.CreateRadioButton.TabIndex = 0;
            this.CreateRadioButton.Text = "Create  a new database file";
            this.CreateRadioButton.UseVisualStyleBackColor = true;
            this.CreateRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // MigrateRadioButton
            // 
            this.MigrateRadioButton.AutoSize = true;
            this.MigrateRadioButton.Location = new System.Drawing.Point(9, 129);
            this.MigrateRadioButton.Name = "MigrateRadioButton";
            this.MigrateRadioButton.Size = new System.Drawing.Size(253, 17);
            this.MigrateRadioButton.TabIndex = 1;
            this.MigrateRadioButton.Text = "Migrate data from old database to new database";
            this.MigrateRadioButton.UseVisualStyleBackColor = true;
            this.MigrateRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // CreatedDbTextBox
            // 
            this.CreatedDbTextBox.Location = new System.Drawing.Point(6, 58);
            this.CreatedDbTextBox.Name = "CreatedDbTextBox";
            this.CreatedDbTextBox.Size = new System.Drawing.Size(448, 20);
            this.CreatedDbTextBox.TabIndex = 2;
            // 
            // CreatedDbBrowseButton
            // 
            this.CreatedDbBrowseButton.Location = new System.Drawing.Point(460, 56);
            this.CreatedDbBrowseButton.Name = "CreatedDbBrowseButton";
            this.CreatedDbBrowseButton.Size = new System.Drawing.Size(28, 23);
            this.CreatedDbBrowseButton.TabIndex = 3;
            this.CreatedDbBrowseButton.Text = "...";
            this.CreatedDbBrowseButton.UseVisualStyleBackColor = true;
            this.CreatedDbBrowseButton.Click += new System.EventHandler(this.CreatedDbBrowseButton_Click);
            // 
            // CreateLabel
            // 
            this.CreateLabel.AutoSize = true;
            this.CreateLabel.Location = new System.Drawing.Point(3, 42);
            this.CreateLabel.Name = "CreateLabel";
            this.CreateLabel.Size = new System.Drawing.Size(169, 13);
            this.CreateLabel.TabIndex = 5;
            this.CreateLabel.Text = "Select new SQLite database path:";
            // 
            // OldDbLabel
            // 
            this.OldDbLabel.AutoSize = true;
            this.OldDbLabel.Location = new System.Drawing.Point(3, 35);
            this.OldDbLabel.Name = "OldDbLabel";
            this.OldDbLabel.Size = new System.Drawing.Size(128, 13);
            this.OldDbLabel.TabIndex = 11;
            this.OldDbLabel.Text = "Select old database path:";
            // 
            // OldDbBrowseButton
            // 
            this.OldDbBrowseButton.Location = new System.Drawing.Point(460, 49);
            this.OldDbBrowseButton.Name = "OldDbBrowseButton";
            this.OldDbBrowseButton.Size = new System.Drawing.Size(28, 23);
            this.OldDbBrowseButton.TabIndex = 10;
            this.OldDbBrowseButton.Text = "...";
            this.OldDbBrowseButton.UseVisualStyleBackColor = true;
            this.OldDbBrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // OldDbTextBox
            // 
            this.OldDbTextBox.Location = new System.Drawing.Point(6, 51);
            this.OldDbTextBox.Name = "OldDbTextBox";
            this.OldDbTextBox.Size = new System.Drawing.Size(448, 20);
            this.OldDbTextBox.TabIndex = 9;
            // 
            // gbxCreate
            // 
            this.gbxCreate.Controls.Add(this.rbtnCreateSql);
            this.gbxCreate.Controls.Add(this.rbtnCreateSqlite);
            this.gbxCreate.Controls.Add(this.CreateLabel);
            this.gbxCreate.Controls.Add(this.CreatedDbTextBox);
            this.gbxCreate.Controls.Add(this.CreatedDbBrowseButton);
            this.gbxCreate.Location = new System.Drawing.Point(3, 26);
            this.gbxCreate.Name = "gbxCreate";
            this.gbxCreate.Size = new System.Drawing.Size(494, 89);
            this.gbxCreate.TabIndex = 13;
            this.gbxCreate.TabStop = false;
            // 
            // rbtnCreateSql
            // 
            this.rbtnCreateSql.AutoSize = true;
            this.rbtnCreateSql.Location = new System.Drawing.Point(148, 19);
            this.rbtnCreateSql.Name = "rbtnCreateSql";
            this.rbtnCreateSql.Size = new System.Drawing.Size(80, 17);
            this.rbtnCreateSql.TabIndex = 15;
            this.rbtnCreateSql.Text = "SQL Server";
            this.rbtnCreateSql.UseVisualStyleBackColor = true;
            this.rbtnCreateSql.CheckedChanged += new System.EventHandler(this.RbtnCreateSqlite_CheckedChanged);
            // 
            // rbtnCreateSqlite
            // 
            this.rbtnCreateSqlite.AutoSize = true;
            this.rbtnCreateSqlite.Checked = true;
            this.rbtnCreateSqlite.Location = new System.Drawing.Point(6, 19);
            this.rbtnCreateSqlite.Name = "rbtnCreateSqlite";
            this.rbtnCreateSqlite.Size = new System.Drawing.Size(57, 17);
            this.rbtnCreateSqlite.TabIndex = 14;
            this.rbtnCreateSqlite.TabStop = true;
            this.rbtnCreateSqlite.Text = "SQLite";
            this.rbtnCreateSqlite.UseVisualStyleBackColor = true;
            this.rbtnCreateSqlite.CheckedChanged += new System.EventHandler(this.RbtnCreateSqlite_CheckedChanged);
            // 
            // gbxOldDB
            // 
            this.gbxOldDB.Controls.Add(this.rbtnOldSql);
            this.gbxOldDB.Controls.Add(this.rbtnOldSqlite);
            this.gbxOldDB.Controls.Add(this.OldDbLabel);
            this.gbxOldDB.Controls.Add(this.OldDbTextBox);
            this.gbxOldDB.Controls.Add(this.OldDbBrowseButton);
            this.gbxOldDB.Location = new System.Drawing.Point(3, 144);
            this.gbxOldDB.Name = "gbxOldDB";
            this.gbxOldDB.Size = new System.Drawing.Size(494, 82);
            this.gbxOldDB.TabIndex = 14;
            this.gbxOldDB.TabStop = false;
            // 
            // rbtnOldSql
            // 
            this.rbtnOldSql.AutoSize = true;
            this.rbtnOldSql.Location = new System.Drawing.Point(148, 16);
            this.rbtnOldSql.Name = "rbtnOldSql";
            this.rbtnOldSql.Size = new System.Drawing.Size(80, 17);
            this.rbtnOldSql.TabIndex = 13;
            this.rbtnOldSql.TabStop = true;
            this.rbtnOldSql.Text = "SQL Server";
            this.rbtnOldSql.UseVisualStyleBackColor = true;
            this.rbtnOldSql.CheckedChanged += new System.EventHandler(this.RbtnOldSqlite_CheckedChanged);
            // 
            // rbtnOldSqlite
            // 
            this.rbtnOldSqlite.AutoSize = true;
            this.rbtnOldSqlite.Location = new System.Drawing.Point(9, 16);
            this.rbtnOldSqlite.Name = "rbtnOldSqlite";
            this.rbtnOldSqlite.Size = new System.Drawing.Size(57, 17);
            this.rbtnOldSqlite.TabIndex = 12;
            this.rbtnOldSqlite.TabStop = true;
            this.rbtnOldSqlite.Text = "SQLite";
            this.rbtnOldSqlite.UseVisualStyleBackColor = true;
            this.rbtnOldSqlite.CheckedChanged += new System.EventHandler(this.RbtnOldSqlite_CheckedChanged);
            // 
            // gbxNewDB
            // 
            this.gbxNewDB.Controls.Add(this.rbtnNewSql);
            this.gbxNewDB.Controls.Add(this.rbtnNewSqlite);
            this.gbxNewDB.Controls.Add(this.label2);
            this.gbxNewDB.Controls.Add(this.NewDbTextBox);
            this.gbxNewDB.Controls.Add(this.NewDbBrowseButton);
            this.gbxNewDB.Location = new System.Drawing.Point(3, 232);
            this.gbxNewDB.Name = "gbxNewDB";
            this.gbxNewDB.Size = new System.Drawing.Size(494, 86);
            this.gbxNewDB.TabIndex = 15;
            this.gbxNewDB.TabStop = false;
            // 
            // rbtnNewSql
            // 
            this.rbtnNewSql.AutoSize = true;
            this.rbtnNewSql.Location = new System.Drawing.Point(148, 19);
            this.rbtnNewSql.Name = "rbtnNewSql";
            this.rbtnNewSql.Size = new System.Drawing.Size(80, 17);
            this.rbtnNewSql.TabIndex = 15;
            this.rbtnNewSql.TabStop = true;
            this.rbtnNewSql.Text = "SQL Server";
            this.rbtnNewSql.UseVisualStyleBackColor = true;
            this.rbtnNewSql.CheckedChanged += new System.EventHandler(this.RbtnNewSqlite_CheckedChanged);
            // 
            // rbtnNewSqlite
            // 
            this.rbtnNewSqlite.AutoSize = true;
            this.rbtnNewSqlite.Location = new System.Drawing.Point(9, 19);
            this.rbtnNewSqlite.Name = "rbtnNewSqlite";
            this.rbtnNewSqlite.Size = new System.Drawing.Size(57, 17);
            this.rbtnNewSqlite.TabIndex = 14;
            this.rbtnNewSqlite.TabStop = true;
            this.rbtnNewSqlite.Text = "SQLite";
            this.rbtnNewSqlite.UseVisualStyleBackColor = true;
            this.rbtnNewSqlite.CheckedChanged += new System.EventHandler(this.RbtnNewSqlite_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Select new database path:";
            // 
            // NewDbTextBox
            // 
            this.NewDbTextBox.Location = new System.Drawing.Point(6, 54);
            this.NewDbTextBox.Name = "NewDbTextBox";
            this.NewDbTextBox.Size = new System.Drawing.Size(448, 20);
            this.NewDbTextBox.TabIndex = 9;
            // 
            // NewDbBrowseButton
            // 
            this.NewDbBrowseButton.Location = new System.Drawing.Point(460, 52);
            this.NewDbBrowseButton.Name = "NewDbBrowseButton";
            this.NewDbBrowseButton.Size = new System.Drawing.Size(28, 23);
            this.NewDbBrowseButton.TabIndex = 10;
            this.NewDbBrowseButton.Text = "...";
            this.NewDbBrowseButton.UseVisualStyleBackColor = true;
            this.NewDbBrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // UserSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbxNewDB);
            this.Controls.Add(this.gbxOldDB);
            this.Controls.Add(this.gbxCreate);
            this.Controls.Add(this.MigrateRadioButton);
            this.Controls.Add(this.CreateRadioButton);
            this.Name = "UserSelectionControl";
            this.Size = new System.Drawing.Size(500, 325);
            this.Load += new System.EventHandler(this.UserSelectionControl_Load);
            this.gbxCreate.ResumeLayout(false);
            this.gbxCreate.PerformLayout();
            this.gbxOldDB.ResumeLayout(false);
            this.gbxOldDB.PerformLayout();
            this.gbxNewDB.ResumeLayout(false);
            this.gbxNewDB.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton CreateRadioButton;
        private System.Windows.Forms.RadioButton MigrateRadioButton;
        private System.Windows.Forms.TextBox CreatedDbTextBox;
        private System.Windows.Forms.Button CreatedDbBrowseButton;
        private System.Windows.Forms.Label CreateLabel;
        private System.Windows.Forms.Label OldDbLabel;
        private System.Windows.Forms.Button OldDbBrowseButton;
        private System.Windows.Forms.TextBox OldDbTextBox;
        private System.Windows.Forms.GroupBox gbxCreate;
        private System.Windows.Forms.GroupBox gbxOldDB;
        private System.Windows.Forms.RadioButton rbtnOldSql;
        private System.Windows.Forms.RadioButton rbtnOldSqlite;
        private System.Windows.Forms.GroupBox gbxNewDB;
        private System.Windows.Forms.RadioButton rbtnNewSql;
        private System.Windows.Forms.RadioButton rbtnNewSqlite;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox NewDbTextBox;
        private System.Windows.Forms.Button NewDbBrowseButton;
        private System.Windows.Forms.RadioButton rbtnCreateSql;
        private System.Windows.Forms.RadioButton rbtnCreateSqlite;
    }
}
