/*
 * Shows a fixed dialog with no control box while recording. Its one checkbox switches whether the
 * given SapGuiTransaction reads disabled fields, and it updates the checkbox colour and tooltip to
 * match.
 */
using log4net;
using DalbeTia.ResourceFiles;
using DalbeTia.SapTransaction;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace DalbeTia.GuiScripting
{
    public partial class RecordingInProgress : Form
    {
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private SapGuiTransaction mobjTransaction;

        public RecordingInProgress(SapGuiTransaction objTransaction)
        {
            InitializeComponent();
            mobjTransaction = objTransaction;
            // Replaces the designer's tooltip with the resource text for the starting state.
            toolTip1.SetToolTip(chkReadDisabledFields, MyResource.IDS_IdentifyOn);
            mobjLog.Debug("RecordingInProgress dailog, Constructor()");
        }

        private void CheckBox1_CheckStateChanged(object sender, EventArgs e)
        {
            // The colour and tooltip are picked from the flag's old value, read before it is
            // overwritten below, so this relies on the flag and checkbox starting in step.
            if (!mobjTransaction.ReadDisabledFields)
            {
                chkReadDisabledFields.BackColor = System.Drawing.SystemColors.ActiveBorder;
                toolTip1.SetToolTip(chkReadDisabledFields, MyResource.IDS_IdentifyOff);
            }
            else
            {
                chkReadDisabledFields.BackColor = System.Drawing.SystemColors.Control;
                toolTip1.SetToolTip(chkReadDisabledFields, MyResource.IDS_IdentifyOn);
            }

            mobjTransaction.ReadDisabledFields = chkReadDisabledFields.Checked;
        }
    }
}
