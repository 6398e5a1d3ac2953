/*
 * Displays a borderless wait dialog with no taskbar entry: a white bordered panel holding two
 * labels and an image, with every control showing the wait cursor.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Talberen.ralneDor.ExtendedControls;
using Talberen.ralneDor.Properties;

namespace Talberen.ralneDor.Dialogs
{
    public class DlgPublishInProgress : Form
    {
        private IContainer components;
        private NonFlickerPanel pnlProgressBar;
        private PictureBox picProgressBar;
        private Label lblPublishInProgress;
        private Label lblSubmitDescription;

        public DlgPublishInProgress()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the form's resources, and layout stays suspended
        /// until all are applied, then runs once.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgPublishInProgress));
            this.pnlProgressBar = new NonFlickerPanel();
            this.lblSubmitDescription = new Label();
            this.lblPublishInProgress = new Label();
            this.picProgressBar = new PictureBox();
            this.pnlProgressBar.SuspendLayout();
            ((ISupportInitialize)(this.picProgressBar)).BeginInit();
            base.SuspendLayout();
            this.pnlProgressBar.BackColor = System.Drawing.Color.White;
            this.pnlProgressBar.BorderStyle = BorderStyle.FixedSingle;
            this.pnlProgressBar.Controls.Add(this.lblSubmitDescription);
            this.pnlProgressBar.Controls.Add(this.lblPublishInProgress);
            this.pnlProgressBar.Controls.Add(this.picProgressBar);
            resources.ApplyResources(this.pnlProgressBar, "pnlProgressBar");
            this.pnlProgressBar.Name = "pnlProgressBar";
            this.pnlProgressBar.UseWaitCursor = true;
            resources.ApplyResources(this.lblSubmitDescription, "lblSubmitDescription");
            this.lblSubmitDescription.Name = "lblSubmitDescription";
            this.lblSubmitDescription.UseWaitCursor = true;
            resources.ApplyResources(this.lblPublishInProgress, "lblPublishInProgress");
            this.lblPublishInProgress.Name = "lblPublishInProgress";
            this.lblPublishInProgress.UseWaitCursor = true;
            this.picProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.picProgressBar.Image = Properties.Resources.progbar;
            resources.ApplyResources(this.picProgressBar, "picProgressBar");
            this.picProgressBar.Name = "picProgressBar";
            this.picProgressBar.TabStop = false;
            this.picProgressBar.UseWaitCursor = true;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            base.Controls.Add(this.pnlProgressBar);
            base.Cursor = Cursors.WaitCursor;
            base.FormBorderStyle = FormBorderStyle.None;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DlgPublishInProgress";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.UseWaitCursor = true;
            this.pnlProgressBar.ResumeLayout(false);
            this.pnlProgressBar.PerformLayout();
            ((ISupportInitialize)(this.picProgressBar)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
