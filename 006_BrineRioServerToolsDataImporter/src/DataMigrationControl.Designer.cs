namespace BrineRio.ServerTools.DataImporter
{
    partial class DataMigrationControl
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
            this.NewServerUrlCheckBox = new System.Windows.Forms.CheckBox();
            this.NewServerUrlTextBox = new System.Windows.Forms.TextBox();
            this.CentralUrlCheckBox = new System.Windows.Forms.CheckBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.gbxServerUrl = new System.Windows.Forms.GroupBox();
            this.gbxCentralUrl = new System.Windows.Forms.GroupBox();
            this.OldUrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NewUrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.gbxServerUrl.SuspendLayout();
            this.gbxCentralUrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // NewServerUrlCheckBox
            // 
            this.NewServerUrlCheckBox.AutoSize = true;
            this.NewServerUrlCheckBox.Location = new System.Drawing.Point(6, 19);
            this.NewServerUrlCheckBox.Name = "NewServerUrlCheckBox";
            this.NewServerUrlCheckBox.Size = new System.Drawing.Size(319, 17);
            this.NewServerUrlCheckBox.TabIndex = 0;
            this.NewServerUrlCheckBox.Text = "Move all published services to new Talberen SERVER URL.";
            this.NewServerUrlCheckBox.UseVisualStyleBackColor = true;
            this.NewServerUrlCheckBox.CheckedChanged += new System.EventHandler(this.NewServerUrlCheckBox_CheckedChanged);
            // 
            // NewServerUrlTextBox
            // 
            this.NewServerUrlTextBox.Enabled = false;
            this.NewServerUrlTextBox.Location = new System.Drawing.Point(6, 42);
            this.NewServerUrlTextBox.Name = "NewServerUrlTextBox";
            this.NewServerUrlTextBox.Size = new System.Drawing.Size(479, 20);
            this.NewServerUrlTextBox.TabIndex = 1;
            // 
            // CentralUrlCheckBox
            // 
            this.CentralUrlCheckBox.AutoSize = true;
            this.CentralUrlCheckBox.Location = new System.Drawing.Point(6, 19);
            this.CentralUrlCheckBox.Name = "CentralUrlCheckBox";
            this.CentralUrlCheckBox.Size = new System.Drawing.Size(296, 17);
            this.CentralUrlCheckBox.TabIndex = 4;
            this.CentralUrlCheckBox.Text = "Migrate Talberen CENTRAL URL in published services.";
            this.CentralUrlCheckBox.UseVisualStyleBackColor = true;
            this.CentralUrlCheckBox.CheckedChanged += new System.EventHandler(this.CentralUrlCheckBox_CheckedChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OldUrl,
            this.NewUrl});
            this.dataGridView1.Enabled = false;
            this.dataGridView1.Location = new System.Drawing.Point(6, 42);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(479, 123);
            this.dataGridView1.TabIndex = 5;
            // 
            // InfoLabel
            // 
            this.InfoLabel.AutoSize = true;
            this.InfoLabel.Location = new System.Drawing.Point(3, 9);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(35, 13);
            this.InfoLabel.TabIndex = 6;
            this.InfoLabel.Text = "label1";
            // 
            // gbxServerUrl
            // 
            this.gbxServerUrl.Controls.Add(this.NewServerUrlCheckBox);
            this.gbxServerUrl.Controls.Add(this.NewServerUrlTextBox);
            this.gbxServerUrl.Location = new System.Drawing.Point(6, 25);
            this.gbxServerUrl.Name = "gbxServerUrl";
            this.gbxServerUrl.Size = new System.Drawing.Size(491, 74);
            this.gbxServerUrl.TabIndex = 7;
            this.gbxServerUrl.TabStop = false;
            // 
            // gbxCentralUrl
            // 
            this.gbxCentralUrl.Controls.Add(this.CentralUrlCheckBox);
            this.gbxCentralUrl.Controls.Add(this.dataGridView1);
            this.gbxCentralUrl.Location = new System.Drawing.Point(6, 105);
            this.gbxCentralUrl.Name = "gbxCentralUrl";
            this.gbxCentralUrl.Size = new System.Drawing.Size(491, 175);
            this.gbxCentralUrl.TabIndex = 8;
            this.gbxCentralUrl.TabStop = false;
            // 
            // OldUrl
            // 
            this.OldUrl.HeaderText = "Old URL";
            this.OldUrl.Name = "OldUrl";
            this.OldUrl.ReadOnly = true;
            this.OldUrl.Width = 220;
            // 
            // NewUrl
            // 
            this.NewUrl.HeaderText = "New URL";
            this.NewUrl.Name = "NewUrl";
            this.NewUrl.Width = 220;
            // 
            // DataMigrationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbxCentralUrl);
            this.Controls.Add(this.gbxServerUrl);
            this.Controls.Add(this.InfoLabel);
            this.Name = "DataMigrationControl";
            this.Size = new System.Drawing.Size(500, 325);
            this.Load += new System.EventHandler(this.DataMigrationControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.gbxServerUrl.ResumeLayout(false);
            this.gbxServerUrl.PerformLayout();
            this.gbxCentralUrl.ResumeLayout(false);
            this.gbxCentralUrl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox NewServerUrlCheckBox;
        private System.Windows.Forms.TextBox NewServerUrlTextBox;
        private System.Windows.Forms.CheckBox CentralUrlCheckBox;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.GroupBox gbxServerUrl;
        private System.Windows.Forms.GroupBox gbxCentralUrl;
        private System.Windows.Forms.DataGridViewTextBoxColumn OldUrl;
        private System.Windows.Forms.DataGridViewTextBoxColumn NewUrl;
    }
}
