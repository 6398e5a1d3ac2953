namespace DalbeTia.GuiScripting
{
    partial class RecordingInProgress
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordingInProgress));
            this.RecInProgressLabel = new System.Windows.Forms.Label();
            this.chkReadDisabledFields = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // RecInProgressLabel
            // 
            resources.ApplyResources(this.RecInProgressLabel, "RecInProgressLabel");
            this.RecInProgressLabel.Name = "RecInProgressLabel";
            this.toolTip1.SetToolTip(this.RecInProgressLabel, resources.GetString("RecInProgressLabel.ToolTip"));
            // 
            // chkReadDisabledFields
            // 
            resources.ApplyResources(this.chkReadDisabledFields, "chkReadDisabledFields");
            this.chkReadDisabledFields.Name = "chkReadDisabledFields";
            this.toolTip1.SetToolTip(this.chkReadDisabledFields, resources.GetString("chkReadDisabledFields.ToolTip"));
            this.chkReadDisabledFields.UseVisualStyleBackColor = true;
            this.chkReadDisabledFields.CheckStateChanged += new System.EventHandler(this.CheckBox1_CheckStateChanged);
            // 
            // RecordingInProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.chkReadDisabledFields);
            this.Controls.Add(this.RecInProgressLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecordingInProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label RecInProgressLabel;
        private System.Windows.Forms.CheckBox chkReadDisabledFields;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
