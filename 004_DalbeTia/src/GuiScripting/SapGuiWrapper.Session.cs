using System;
using System.Windows.Forms;
using SAPFEWSELib;
using Talberen.Common.SapConnectorApi;

namespace DalbeTia.GuiScripting
{
    /// <summary>
    ///     SAP GUI automation class wrapper: opening the GUI session, logon and starting the
    ///     transaction to record or to run.
    /// </summary>
    public partial class SapGuiWrapper
    {
        public SapGuiWrapper()
        {
            mobjLog.Debug("SapGuiWrapper()");
            // The recorded commands are VBScript statements that address the GUI as "session".
            this.mobjScriptControl = new MSScriptControl.ScriptControlClass();
            this.mobjScriptControl.Language = "VBScript";
            mobjLog.Debug("SapGuiWrapper(): success");
        }

        /// <summary>
        ///     Opens the GUI session: attaches to a session the user picks (fire fighter), or
        ///     launches SAP GUI and logs on with the connector's credentials.
        /// </summary>
        /// <returns>False when no session could be attached; ErrorString then tells why.</returns>
        internal bool OpenGuiConnection(bool pblnUseAttachToFireFighter, Form pobjParentForm)
        {
            bool blnRetValue = false;
            mobjLog.Debug("Open Gui connection");
            if (pblnUseAttachToFireFighter)
            {
                blnRetValue = this.AttachtoSapGui(this.mobjConnector, pobjParentForm);
            }
            else
            {
                blnRetValue = this.LaunchSapGui(this.mobjConnector);
            }
            if (blnRetValue)
            {
                this.mobjScriptControl.AddObject("session", this.mobjSession, false);
            }
            mobjLog.Debug("Open Gui connection, returns " + blnRetValue.ToString());
            return blnRetValue;
        }

        /// <summary>
        ///     Registers or unregisters the focus event that captures read-only fields while recording.
        /// </summary>
        internal void RegisterFocusEvent(bool pblnRegister)
        {
            if (this.mobjSession != null)
            {
                this.mobjSession.FocusChanged -= new GuiSessionEvents_FocusChangedEventHandler(this.Session_FocusChanged);
                if (pblnRegister)
                {
                    this.mobjSession.FocusChanged += new GuiSessionEvents_FocusChangedEventHandler(this.Session_FocusChanged);
                }
            }
        }

        /// <summary>
        ///     Registers the session events that report the recorded actions, errors and the end of the session.
        /// </summary>
        internal void InitGuiEventsForRecording()
        {
            mobjLog.Debug("Init gui events for recording");
            this.mobjSession.Change += new GuiSessionEvents_ChangeEventHandler(this.Session_Change);
            this.mobjSession.Error += new GuiSessionEvents_ErrorEventHandler(this.OnSession_Error);
            this.mobjSession.Destroy += new GuiSessionEvents_DestroyEventHandler(this.Session_Destroy);
        }

        /// <summary>
        ///     Starts the transaction and switches recording on, so the start itself is not recorded.
        /// </summary>
        internal void StartTransactionToRecording()
        {
            mobjLog.Debug("Start transaction to recording: " + this.TransactionCode);
            this.mobjSession.StartTransaction(this.TransactionCode);
            this.mobjSession.Record = true;
        }

        /// <summary>
        ///     Starts the transaction to replay the recorded commands.
        /// </summary>
        /// <returns>False when the session has ended.</returns>
        internal bool StartTransactionToRun()
        {
            mobjLog.Debug("Start transaction to run: " + this.TransactionCode);
            // Each run reports the status messages of its own steps.
            this.mstrLastStatusBarMsg = string.Empty;
            if (!this.IsSessionAlive())
            {
                return false;
            }
            this.mobjSession.StartTransaction(this.TransactionCode);
            this.mobjGuiStatusBar = (GuiStatusbar)this.mobjSession.FindById(GuiConstants.StatusBarId, null);
            return this.IsSessionAlive();
        }

        /// <summary>
        ///     Fills client, user, password and language on the logon screen and confirms it.
        /// </summary>
        private void FillCredentials(Talberen.Common.SapConnectorApi.SapConnector pobjConnector)
        {
            // A single sign-on logon does not stop at the logon screen.
            if (this.mobjSession.Info.Transaction != GuiConstants.TCodeS000 || this.mobjSession.Info.Program != GuiConstants.ProgramSapMSyst)
            {
                return;
            }
            mobjLog.Debug("Fill credentials on logon screen");
            ((GuiVComponent)this.mobjSession.FindById(GuiConstants.FieldClient, null)).Text = pobjConnector.Client;
            ((GuiVComponent)this.mobjSession.FindById(GuiConstants.FieldUser, null)).Text = pobjConnector.UserName;
            ((GuiVComponent)this.mobjSession.FindById(GuiConstants.FieldPassword, null)).Text = pobjConnector.Password;
            if (!string.IsNullOrEmpty(pobjConnector.Language))
            {
                ((GuiVComponent)this.mobjSession.FindById(GuiConstants.FieldLanguage, null)).Text = pobjConnector.Language;
            }
            ((GuiFrameWindow)this.mobjSession.FindById(GuiConstants.MainWindowId, null)).SendVKey(0);

            // A refused logon stays at the logon screen with an error in the status bar.
            GuiStatusbar objStatusBar = (GuiStatusbar)this.mobjSession.FindById(GuiConstants.StatusBarId, null);
            if (objStatusBar.MessageType == "E" && this.mobjSession.Info.Transaction == GuiConstants.TCodeS000)
            {
                string strError = objStatusBar.Text;
                CloseGuiConnection();
                throw new Exception(strError);
            }
        }

        /// <summary>
        ///     Answers the multiple logon popup by continuing without ending the other logons.
        /// </summary>
        private void HandleMultipleLogon()
        {
            GuiComponent objOption = this.mobjSession.FindById(GuiConstants.FieldMultiLogonOption2, false);
            if (objOption != null)
            {
                mobjLog.Debug("Multiple logon popup found, continue with this logon.");
                InvokeMethod<object>(objOption, "Select", null);
                InvokeMethod<object>(this.mobjSession.FindById(GuiConstants.FieldMultiLogonTick, null), "Press", null);
            }
        }

        /// <summary>
        ///     Sets the description of the recorded component: the text of the chosen context menu
        ///     entry, the dictionary description of the field, or a default one.
        /// </summary>
        private void SetCompDescription(GuiComponent pobjGuiComponent)
        {
            this._guiCtrl.Description = string.Empty;
            GuiContextMenu objContextMenu = pobjGuiComponent as GuiContextMenu;
            if (objContextMenu != null)
            {
                this.SetToolBarText(objContextMenu);
            }
            else
            {
                this._guiCtrl.Description = this.ReadDescription();
            }
            if (string.IsNullOrEmpty(this._guiCtrl.Description))
            {
                this._guiCtrl.Description = this.GetDefaultDescription(pobjGuiComponent);
            }
        }

        /// <summary>
        ///     Gives a description from the component itself: its tooltip, or what kind of control
        ///     or command it is.
        /// </summary>
        private string GetDefaultDescription(GuiComponent pobjGuiComponent)
        {
            string strRetValue = string.Empty;
            string strCall = this._guiCtrl.CallString ?? string.Empty;
            if (pobjGuiComponent == null)
            {
                return strRetValue;
            }
            switch (pobjGuiComponent.Type)
            {
                case "GuiComboBox":
                    strRetValue = ResourceFiles.MyResource.IDS_ComboBox;
                    break;
                case "GuiToolbar":
                    strRetValue = ResourceFiles.MyResource.IDS_Toolbar;
                    break;
                case "GuiTableControl":
                    if (strCall.IndexOf(GuiConstants.FnVerticalScrollbar, StringComparison.InvariantCultureIgnoreCase) > -1
                        || strCall.IndexOf(GuiConstants.FnHorizontalScrollbar, StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_TableScroll;
                    }
                    else if (strCall.IndexOf(GuiConstants.FnGetAbsoluteRow, StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_SelectRow;
                    }
                    else
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_TableCommand;
                    }
                    break;
                case "GuiShell":
                    string strSubType = GetPropertyValueUsingReflection<string>(pobjGuiComponent, "SubType", null) ?? string.Empty;
                    if (strSubType.Equals("GridView", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strRetValue = strCall.IndexOf(GuiConstants.FnInsertRows, StringComparison.InvariantCultureIgnoreCase) > -1
                            ? ResourceFiles.MyResource.IDS_AddOrInsertRow : ResourceFiles.MyResource.IDS_GridCommand;
                    }
                    else if (strSubType.Equals("Toolbar", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_Toolbar;
                    }
                    else if (strSubType.Equals("HTMLViewer", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_HtmlLink;
                    }
                    else if (strSubType.Equals("Calendar", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_Calendar;
                    }
                    else if (strSubType.Equals("TextEdit", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_LongText;
                    }
                    break;
                default:
                    strRetValue = GetPropertyValueUsingReflection<string>(pobjGuiComponent, "Tooltip", null) ?? string.Empty;
                    // A table cell is named by its column and row, e.g. "[1,3]".
                    if (strRetValue.Length == 0 && pobjGuiComponent.Id.EndsWith("]") && pobjGuiComponent.Id.IndexOf(",") > -1)
                    {
                        strRetValue = ResourceFiles.MyResource.IDS_TableRow;
                    }
                    break;
            }
            return strRetValue;
        }
    }
}
