namespace BrineRio.Queue.QueueDeployment
{
    partial class MainForm
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.scntnrMain = new System.Windows.Forms.SplitContainer();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ConfigureButton = new System.Windows.Forms.Button();
            this.HostNameTextBox = new System.Windows.Forms.TextBox();
            this.HostNameLabel = new System.Windows.Forms.Label();
            this.rbtnCluster = new System.Windows.Forms.RadioButton();
            this.rbtnStandAlone = new System.Windows.Forms.RadioButton();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.PathTextBox = new System.Windows.Forms.TextBox();
            this.PathLabel = new System.Windows.Forms.Label();
            this.OutputTextBox = new System.Windows.Forms.TextBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.scntnrMain.Panel1.SuspendLayout();
            this.scntnrMain.Panel2.SuspendLayout();
            this.scntnrMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // scntnrMain
            // 
            this.scntnrMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scntnrMain.Location = new System.Drawing.Point(0, 0);
            this.scntnrMain.Name = "scntnrMain";
            this.scntnrMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scntnrMain.Panel1
            // 
            this.scntnrMain.Panel1.AutoScroll = true;
            this.scntnrMain.Panel1.Controls.Add(this.CloseButton);
            this.scntnrMain.Panel1.Controls.Add(this.ConfigureButton);
            this.scntnrMain.Panel1.Controls.Add(this.HostNameTextBox);
            this.scntnrMain.Panel1.Controls.Add(this.HostNameLabel);
            this.scntnrMain.Panel1.Controls.Add(this.rbtnCluster);
            this.scntnrMain.Panel1.Controls.Add(this.rbtnStandAlone);
            this.scntnrMain.Panel1.Controls.Add(this.BrowseButton);
            this.scntnrMain.Panel1.Controls.Add(this.PathTextBox);
            this.scntnrMain.Panel1.Controls.Add(this.PathLabel);
            this.scntnrMain.Panel1MinSize = 0;
            // 
            // scntnrMain.Panel2
            // 
            this.scntnrMain.Panel2.Controls.Add(this.OutputTextBox);
            this.scntnrMain.Panel2MinSize = 0;
            this.scntnrMain.Size = new System.Drawing.Size(543, 267);
            this.scntnrMain.SplitterDistance = 266;
            this.scntnrMain.SplitterWidth = 1;
            this.scntnrMain.TabIndex = 0;
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(443, 224);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ConfigureButton
            // 
            this.ConfigureButton.Location = new System.Drawing.Point(362, 224);
            this.ConfigureButton.Name = "ConfigureButton";
            this.ConfigureButton.Size = new System.Drawing.Size(75, 23);
            this.ConfigureButton.TabIndex = 5;
            this.ConfigureButton.Text = "Configure";
            this.ConfigureButton.UseVisualStyleBackColor = true;
            this.ConfigureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            // 
            // HostNameTextBox
            // 
            this.HostNameTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.HostNameTextBox.Enabled = false;
            this.HostNameTextBox.Location = new System.Drawing.Point(64, 181);
            this.HostNameTextBox.Name = "HostNameTextBox";
            this.HostNameTextBox.Size = new System.Drawing.Size(238, 20);
            this.HostNameTextBox.TabIndex = 4;
            // 
            // HostNameLabel
            // 
            this.HostNameLabel.AutoSize = true;
            this.HostNameLabel.Location = new System.Drawing.Point(61, 165);
            this.HostNameLabel.Name = "HostNameLabel";
            this.HostNameLabel.Size = new System.Drawing.Size(150, 13);
            this.HostNameLabel.TabIndex = 5;
            this.HostNameLabel.Text = "Enter Node of Existing Cluster:";
            // 
            // rbtnCluster
            // 
            this.rbtnCluster.AutoSize = true;
            this.rbtnCluster.Location = new System.Drawing.Point(24, 125);
            this.rbtnCluster.Name = "rbtnCluster";
            this.rbtnCluster.Size = new System.Drawing.Size(118, 17);
            this.rbtnCluster.TabIndex = 3;
            this.rbtnCluster.TabStop = true;
            this.rbtnCluster.Text = "Join Existing Cluster";
            this.rbtnCluster.UseVisualStyleBackColor = true;
            this.rbtnCluster.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // rbtnStandAlone
            // 
            this.rbtnStandAlone.AutoSize = true;
            this.rbtnStandAlone.Checked = true;
            this.rbtnStandAlone.Location = new System.Drawing.Point(24, 99);
            this.rbtnStandAlone.Name = "rbtnStandAlone";
            this.rbtnStandAlone.Size = new System.Drawing.Size(118, 17);
            this.rbtnStandAlone.TabIndex = 2;
            this.rbtnStandAlone.TabStop = true;
            this.rbtnStandAlone.Text = "Stand-Alone Cluster";
            this.rbtnStandAlone.UseVisualStyleBackColor = true;
            this.rbtnStandAlone.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // BrowseButton
            // 
            this.BrowseButton.Location = new System.Drawing.Point(443, 57);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(75, 23);
            this.BrowseButton.TabIndex = 1;
            this.BrowseButton.Text = "Browse";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // PathTextBox
            // 
            this.PathTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.PathTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.PathTextBox.Location = new System.Drawing.Point(24, 59);
            this.PathTextBox.Name = "PathTextBox";
            this.PathTextBox.Size = new System.Drawing.Size(400, 20);
            this.PathTextBox.TabIndex = 0;
            this.PathTextBox.Text = "C:\\Program Files (x86)\\RabbitMQ Server\\rabbitmq_server-3.2.2\\sbin";
            // 
            // PathLabel
            // 
            this.PathLabel.AutoSize = true;
            this.PathLabel.Location = new System.Drawing.Point(21, 20);
            this.PathLabel.Name = "PathLabel";
            this.PathLabel.Size = new System.Drawing.Size(340, 26);
            this.PathLabel.TabIndex = 0;
            this.PathLabel.Text = "Enter the complete sbin path of Rabbitmq\nFor Example:  [RabbitMQ installation fo" +
    "lder]\\rabbitmq_server-3.2.2\\sbin";
            // 
            // OutputTextBox
            // 
            this.OutputTextBox.BackColor = System.Drawing.Color.White;
            this.OutputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OutputTextBox.Location = new System.Drawing.Point(0, 0);
            this.OutputTextBox.Multiline = true;
            this.OutputTextBox.Name = "OutputTextBox";
            this.OutputTextBox.ReadOnly = true;
            this.OutputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.OutputTextBox.Size = new System.Drawing.Size(543, 0);
            this.OutputTextBox.TabIndex = 0;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AcceptButton = this.ConfigureButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(543, 267);
            this.Controls.Add(this.scntnrMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Queue Deployment Utility";
            this.scntnrMain.Panel1.ResumeLayout(false);
            this.scntnrMain.Panel1.PerformLayout();
            this.scntnrMain.Panel2.ResumeLayout(false);
            this.scntnrMain.Panel2.PerformLayout();
            this.scntnrMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer scntnrMain;        
        private System.Windows.Forms.Button ConfigureButton;       
        private System.Windows.Forms.TextBox HostNameTextBox;
        private System.Windows.Forms.Label HostNameLabel;
        private System.Windows.Forms.RadioButton rbtnCluster;
        private System.Windows.Forms.RadioButton rbtnStandAlone;
        private System.Windows.Forms.Button BrowseButton;
        private System.Windows.Forms.TextBox PathTextBox;
        private System.Windows.Forms.Label PathLabel;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.TextBox OutputTextBox;
    }
}
