namespace BrineRio.ServerTools.Administration
{
    partial class ServerDeployment
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.gbxServiceModel = new System.Windows.Forms.GroupBox();
            this.lblProtocol = new System.Windows.Forms.Label();
            this.cmbProtocol = new System.Windows.Forms.ComboBox();
            this.lblAuthentication = new System.Windows.Forms.Label();
            this.cmbServiceAuthentication = new System.Windows.Forms.ComboBox();
            this.chkAuthenticatedWsdl = new System.Windows.Forms.CheckBox();
            this.chkFormsBinding = new System.Windows.Forms.CheckBox();
            this.gbxSystemWeb = new System.Windows.Forms.GroupBox();
            this.numMaxLength = new System.Windows.Forms.NumericUpDown();
            this.lblMaxRequestLength = new System.Windows.Forms.Label();
            this.gbxLog4Net = new System.Windows.Forms.GroupBox();
            this.lblServerDevtrace = new System.Windows.Forms.Label();
            this.cmbServerDevTrace = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1.SuspendLayout();
            this.gbxServiceModel.SuspendLayout();
            this.gbxSystemWeb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxLength)).BeginInit();
            this.gbxLog4Net.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.gbxServiceModel);
            this.tabPage1.Controls.Add(this.gbxSystemWeb);
            this.tabPage1.Controls.Add(this.gbxLog4Net);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(392, 474);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "SERVER Hosting Environment";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // gbxServiceModel
            // 
            this.gbxServiceModel.Controls.Add(this.lblProtocol);
            this.gbxServiceModel.Controls.Add(this.cmbProtocol);
            this.gbxServiceModel.Controls.Add(this.lblAuthentication);
            this.gbxServiceModel.Controls.Add(this.cmbServiceAuthentication);
            this.gbxServiceModel.Controls.Add(this.chkAuthenticatedWsdl);
            this.gbxServiceModel.Controls.Add(this.chkFormsBinding);
            this.gbxServiceModel.Location = new System.Drawing.Point(2, 63);
            this.gbxServiceModel.Name = "gbxServiceModel";
            this.gbxServiceModel.Size = new System.Drawing.Size(380, 125);
            this.gbxServiceModel.TabIndex = 16;
            this.gbxServiceModel.TabStop = false;
            this.gbxServiceModel.Text = "System.ServiceModel Section";
            // 
            // lblProtocol
            // 
            this.lblProtocol.AutoSize = true;
            this.lblProtocol.Location = new System.Drawing.Point(6, 97);
            this.lblProtocol.Name = "lblProtocol";
            this.lblProtocol.Size = new System.Drawing.Size(236, 13);
            this.lblProtocol.TabIndex = 14;
            this.lblProtocol.Text = "Protocol Used To Connect Talberen SERVER:";
            // 
            // cmbProtocol
            // 
            this.cmbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProtocol.FormattingEnabled = true;
            this.cmbProtocol.Items.AddRange(new object[] {
            "HTTP",
            "HTTPS"});
            this.cmbProtocol.Location = new System.Drawing.Point(272, 94);
            this.cmbProtocol.Name = "cmbProtocol";
            this.cmbProtocol.Size = new System.Drawing.Size(102, 21);
            this.cmbProtocol.TabIndex = 15;
            // 
            // lblAuthentication
            // 
            this.lblAuthentication.AutoSize = true;
            this.lblAuthentication.Location = new System.Drawing.Point(6, 70);
            this.lblAuthentication.Name = "lblAuthentication";
            this.lblAuthentication.Size = new System.Drawing.Size(260, 13);
            this.lblAuthentication.TabIndex = 12;
            this.lblAuthentication.Text = "Client Authentication Scheme For Published Services:";
            // 
            // cmbServiceAuthentication
            // 
            this.cmbServiceAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServiceAuthentication.FormattingEnabled = true;
            this.cmbServiceAuthentication.Items.AddRange(new object[] {
            "Windows",
            "Basic",
            "None"});
            this.cmbServiceAuthentication.Location = new System.Drawing.Point(272, 67);
            this.cmbServiceAuthentication.Name = "cmbServiceAuthentication";
            this.cmbServiceAuthentication.Size = new System.Drawing.Size(102, 21);
            this.cmbServiceAuthentication.TabIndex = 13;
            // 
            // chkAuthenticatedWsdl
            // 
            this.chkAuthenticatedWsdl.AutoSize = true;
            this.chkAuthenticatedWsdl.Location = new System.Drawing.Point(6, 42);
            this.chkAuthenticatedWsdl.Name = "chkAuthenticatedWsdl";
            this.chkAuthenticatedWsdl.Size = new System.Drawing.Size(185, 17);
            this.chkAuthenticatedWsdl.TabIndex = 1;
            this.chkAuthenticatedWsdl.Text = "Authenticated WSDL Get Binding";
            this.chkAuthenticatedWsdl.UseVisualStyleBackColor = true;
            // 
            // chkFormsBinding
            // 
            this.chkFormsBinding.AutoSize = true;
            this.chkFormsBinding.Location = new System.Drawing.Point(6, 19);
            this.chkFormsBinding.Name = "chkFormsBinding";
            this.chkFormsBinding.Size = new System.Drawing.Size(279, 17);
            this.chkFormsBinding.TabIndex = 0;
            this.chkFormsBinding.Text = "Separate MetaService Binding for Talberen FORMS";
            this.chkFormsBinding.UseVisualStyleBackColor = true;
            // 
            // gbxSystemWeb
            // 
            this.gbxSystemWeb.Controls.Add(this.numMaxLength);
            this.gbxSystemWeb.Controls.Add(this.lblMaxRequestLength);
            this.gbxSystemWeb.Location = new System.Drawing.Point(2, 194);
            this.gbxSystemWeb.Name = "gbxSystemWeb";
            this.gbxSystemWeb.Size = new System.Drawing.Size(380, 47);
            this.gbxSystemWeb.TabIndex = 15;
            this.gbxSystemWeb.TabStop = false;
            this.gbxSystemWeb.Text = "System.Web Section";
            // 
            // numMaxLength
            // 
            this.numMaxLength.Location = new System.Drawing.Point(272, 19);
            this.numMaxLength.Maximum = new decimal(new int[] {
            102400,
            0,
            0,
            0});
            this.numMaxLength.Minimum = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.numMaxLength.Name = "numMaxLength";
            this.numMaxLength.Size = new System.Drawing.Size(102, 20);
            this.numMaxLength.TabIndex = 39;
            this.numMaxLength.Value = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            // 
            // lblMaxRequestLength
            // 
            this.lblMaxRequestLength.AutoSize = true;
            this.lblMaxRequestLength.Location = new System.Drawing.Point(6, 21);
            this.lblMaxRequestLength.Name = "lblMaxRequestLength";
            this.lblMaxRequestLength.Size = new System.Drawing.Size(207, 13);
            this.lblMaxRequestLength.TabIndex = 10;
            this.lblMaxRequestLength.Text = "HTTP Runtime Maximum Request Length:";
            // 
            // gbxLog4Net
            // 
            this.gbxLog4Net.Controls.Add(this.lblServerDevtrace);
            this.gbxLog4Net.Controls.Add(this.cmbServerDevTrace);
            this.gbxLog4Net.Location = new System.Drawing.Point(2, 6);
            this.gbxLog4Net.Name = "gbxLog4Net";
            this.gbxLog4Net.Size = new System.Drawing.Size(380, 51);
            this.gbxLog4Net.TabIndex = 14;
            this.gbxLog4Net.TabStop = false;
            this.gbxLog4Net.Text = "Log4Net Section";
            // 
            // lblServerDevtrace
            // 
            this.lblServerDevtrace.AutoSize = true;
            this.lblServerDevtrace.Location = new System.Drawing.Point(6, 22);
            this.lblServerDevtrace.Name = "lblServerDevtrace";
            this.lblServerDevtrace.Size = new System.Drawing.Size(188, 13);
            this.lblServerDevtrace.TabIndex = 10;
            this.lblServerDevtrace.Text = "Talberen SERVER Developer Logs: ";
            // 
            // cmbServerDevTrace
            // 
            this.cmbServerDevTrace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServerDevTrace.FormattingEnabled = true;
            this.cmbServerDevTrace.Items.AddRange(new object[] {
            "OFF",
            "ERROR",
            "ALL"});
            this.cmbServerDevTrace.Location = new System.Drawing.Point(272, 19);
            this.cmbServerDevTrace.Name = "cmbServerDevTrace";
            this.cmbServerDevTrace.Size = new System.Drawing.Size(102, 21);
            this.cmbServerDevTrace.TabIndex = 11;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(400, 500);
            this.tabControl1.TabIndex = 0;
            // 
            // ServerDeployment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "ServerDeployment";
            this.Size = new System.Drawing.Size(400, 500);
            this.tabPage1.ResumeLayout(false);
            this.gbxServiceModel.ResumeLayout(false);
            this.gbxServiceModel.PerformLayout();
            this.gbxSystemWeb.ResumeLayout(false);
            this.gbxSystemWeb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxLength)).EndInit();
            this.gbxLog4Net.ResumeLayout(false);
            this.gbxLog4Net.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ComboBox cmbServerDevTrace;
        private System.Windows.Forms.Label lblServerDevtrace;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.GroupBox gbxLog4Net;
        private System.Windows.Forms.GroupBox gbxSystemWeb;
        private System.Windows.Forms.Label lblMaxRequestLength;
        private System.Windows.Forms.GroupBox gbxServiceModel;
        private System.Windows.Forms.CheckBox chkFormsBinding;
        private System.Windows.Forms.CheckBox chkAuthenticatedWsdl;
        private System.Windows.Forms.Label lblAuthentication;
        private System.Windows.Forms.ComboBox cmbServiceAuthentication;
        private System.Windows.Forms.Label lblProtocol;
        private System.Windows.Forms.ComboBox cmbProtocol;
        private System.Windows.Forms.NumericUpDown numMaxLength;
    }
}
