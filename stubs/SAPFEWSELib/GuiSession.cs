// Stand-in for SAP GUI's scripting API (SAPFEWSELib): a session and its screen. The session is
// logged on to the SAP stand-in of stubs/ERPConnect and shows the current screen of a transaction of
// that system (see GuiTransaction): its components by id (plus the standard ok-code field, toolbar
// buttons and status bar). A dialog step (a virtual key or a button) works as follows, and its
// outcome goes to the status bar with the system's message:
//  - on the logon screen, Enter logs on with client, user, password and language (a second logon
//    of the same user to the same system first asks in a popup whether to end the other logons);
//  - an ok-code such as "/nSU3" (or "SU3") ends the transaction and starts the named one;
//  - Enter (0) goes to the transaction's next screen, Save (11) posts what was changed on the
//    screens, as batch input would, and starts the transaction again; each checks the entries
//    first (a value the field's fixed values lack stops it); Back (3) goes back, Cancel (12) and
//    Exit (15) end.
// While Record is set, user actions raise Change; SetFocus raises FocusChanged; an unknown
// transaction raises Error; closing the session raises Destroy.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ERPConnect;
using ERPConnect.StandIn;

namespace SAPFEWSELib
{
    public delegate void GuiSessionEvents_ChangeEventHandler(GuiSession Session, GuiComponent Component, object CommandArray);
    public delegate void GuiSessionEvents_DestroyEventHandler(GuiSession Session);
    public delegate void GuiSessionEvents_ErrorEventHandler(GuiSession Session, int ErrorId, string Desc1, string Desc2, string Desc3, string Desc4);
    public delegate void GuiSessionEvents_FocusChangedEventHandler(GuiSession Session, GuiVComponent NewFocus);

    public class GuiSession : GuiComponent
    {
        private const string MessageClass = "SG";
        private const string OkCodeId = "wnd[0]/tbar[0]/okcd";

        private static readonly GuiTransaction Logon = new GuiTransaction("S000",
            new GuiScreen("SAPMSYST", "Logon").Field("wnd[0]/usr/txtRSYST-MANDT").Field("wnd[0]/usr/txtRSYST-BNAME")
                .Field("wnd[0]/usr/pwdRSYST-BCODE").Field("wnd[0]/usr/txtRSYST-LANGU"));
        private static readonly GuiTransaction Menu = new GuiTransaction("SMEN", new GuiScreen("MENU", "Main menu"));
        private static readonly string[] StandardIds =
        {
            OkCodeId, "wnd[0]/tbar[0]/btn[0]", "wnd[0]/tbar[0]/btn[3]", "wnd[0]/tbar[0]/btn[11]",
            "wnd[0]/tbar[0]/btn[12]", "wnd[0]/tbar[0]/btn[15]", "wnd[0]/usr", "wnd[0]/sbar"
        };

        private readonly Dictionary<string, GuiComponent> screen = new Dictionary<string, GuiComponent>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> entered = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly GuiFrameWindow window;
        private readonly GuiStatusbar statusbar;
        private GuiTransaction transaction;
        private int screenIndex;
        private bool multiLogonAsked;
        private SapSession sap;

        internal GuiSession(GuiConnection pobjConnection, int pintNumber, GuiSession pobjFrom)
            : base("GuiSession", "ses[" + pintNumber + "]", pobjConnection.Id + "/ses[" + pintNumber + "]", pobjConnection)
        {
            this.Info = pobjFrom != null ? pobjFrom.Info.Copy() : GuiSessionInfo.FromConnectionString(pobjConnection.ConnectionString);
            this.sap = pobjFrom != null ? pobjFrom.sap : null;
            this.Info.SessionNumber = pintNumber + 1;
            this.window = (GuiFrameWindow)Create("wnd[0]", this, null);
            this.statusbar = (GuiStatusbar)Create("sbar", this.window, null);
            this.transaction = pobjFrom != null ? Menu : Logon;
            this.Show();
        }

        public event GuiSessionEvents_ChangeEventHandler Change;
        public event GuiSessionEvents_DestroyEventHandler Destroy;
        public event GuiSessionEvents_ErrorEventHandler Error;
        public event GuiSessionEvents_FocusChangedEventHandler FocusChanged;

        public GuiSessionInfo Info { get; private set; }

        /// <summary>The stand-in works each request through before returning, so it is never busy.</summary>
        public bool Busy
        {
            get { return false; }
        }

        public bool Record { get; set; }

        public GuiFrameWindow ActiveWindow
        {
            get { return (GuiFrameWindow)(this.Find("wnd[1]") ?? this.window); }
        }

        /// <summary>
        ///     Finds a component by its id relative to the session ("wnd[0]/usr/txtA") or from /app; a
        ///     missing one fails with error 619, or gives null when raise is false.
        /// </summary>
        public GuiComponent FindById(string id, object raise = null)
        {
            string strPath = (id ?? string.Empty).Trim();
            if (strPath.StartsWith("/"))
            {
                int intSession = strPath.IndexOf("/ses[", StringComparison.OrdinalIgnoreCase);
                int intEnd = intSession < 0 ? -1 : strPath.IndexOf(']', intSession);
                strPath = intEnd < 0 ? "?" : strPath.Substring(Math.Min(strPath.Length, intEnd + 2));
                if (strPath.Length == 0)
                {
                    return this;
                }
            }
            GuiComponent objComponent = this.Find(strPath);
            if (objComponent == null && !(raise is bool && !(bool)raise))
            {
                throw new COMException("The control could not be found by id.", 619);
            }
            return objComponent;
        }

        public void StartTransaction(string transaction)
        {
            this.statusbar.Show(string.Empty, string.Empty, string.Empty, string.Empty);
            if (!this.LoggedOn)
            {
                this.statusbar.Show("E", MessageClass, "004", "Log on first");
                return;
            }
            TxResult objResult = new TxResult();
            GuiTransaction objTransaction;
            lock (this.sap.Data)
            {
                objTransaction = GuiTransaction.Open(this.sap, transaction.Trim(), objResult);
            }
            if (objTransaction == null)
            {
                string strText = this.Show(objResult.Last);
                if (objResult.Invalid && this.Error != null)
                {
                    this.Error(this, 3, strText, string.Empty, string.Empty, string.Empty);
                }
                return;
            }
            this.transaction = objTransaction;
            this.screenIndex = 0;
            this.entered.Clear();
            this.Show();
        }

        /// <summary>Leaves the transaction without saving, back to the main menu.</summary>
        public void EndTransaction()
        {
            if (this.LoggedOn)
            {
                this.transaction = Menu;
                this.screenIndex = 0;
                this.Show();
                this.statusbar.Show(string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>Opens another session of the connection, logged on as this one, at the main menu.</summary>
        public void CreateSession()
        {
            ((GuiConnection)this.Parent).AddSession(this);
        }

        private bool LoggedOn
        {
            get { return this.Info.User.Length > 0 && !this.multiLogonAsked; }
        }

        internal void OnChange(GuiComponent pobjComponent, object[][] pobjCommands)
        {
            if (this.Change != null)
            {
                this.Change(this, pobjComponent, pobjCommands);
            }
        }

        internal void OnFocus(GuiVComponent pobjComponent)
        {
            if (this.FocusChanged != null)
            {
                this.FocusChanged(this, pobjComponent);
            }
        }

        internal void OnDestroy()
        {
            if (this.Destroy != null)
            {
                this.Destroy(this);
            }
        }

        /// <summary>One dialog step: virtual key vKey in the window.</summary>
        internal void Step(GuiFrameWindow pobjWindow, int pintVKey)
        {
            this.statusbar.Show(string.Empty, string.Empty, string.Empty, string.Empty);
            if (pobjWindow != this.window)
            {
                if (this.multiLogonAsked)
                {
                    this.AnswerMultiLogon(pintVKey);
                }
                return;
            }
            GuiVComponent objOkCode = (GuiVComponent)this.Find(OkCodeId);
            string strCommand = objOkCode.Value.Trim();
            objOkCode.Value = string.Empty;
            if (this.transaction == Logon)
            {
                if (pintVKey == 0)
                {
                    this.LogOn();
                }
                return;
            }
            if (strCommand.Length > 0 && pintVKey == 0)
            {
                this.RunCommand(strCommand);
                return;
            }
            if (this.transaction == Menu)
            {
                return;
            }
            switch (pintVKey)
            {
                case 0:
                    if (this.Collect() && this.screenIndex < this.transaction.Screens.Count - 1)
                    {
                        this.screenIndex++;
                        this.Show();
                    }
                    break;
                case 11:
                    if (this.Collect())
                    {
                        this.Save();
                    }
                    break;
                case 3:
                    if (this.screenIndex > 0)
                    {
                        this.screenIndex--;
                        this.Show();
                    }
                    else
                    {
                        this.EndTransaction();
                    }
                    break;
                case 12:
                case 15:
                    this.EndTransaction();
                    break;
            }
        }

        private GuiComponent Find(string pstrPath)
        {
            GuiComponent objComponent;
            if (this.screen.TryGetValue(pstrPath, out objComponent))
            {
                return objComponent;
            }
            int intSlash = pstrPath.LastIndexOf('/');
            GuiTableControl objTable = intSlash > 0 ? this.Find(pstrPath.Substring(0, intSlash)) as GuiTableControl : null;
            return objTable != null ? objTable.Cell(pstrPath.Substring(intSlash + 1)) : null;
        }

        /// <summary>Builds the current screen of the transaction; the status bar stays.</summary>
        private void Show()
        {
            GuiScreen objScreen = this.transaction.Screens[this.screenIndex];
            this.Info.Transaction = this.transaction.Code;
            this.Info.Program = objScreen.Program;
            this.multiLogonAsked = false;
            this.screen.Clear();
            this.Children.Clear();
            this.window.Children.Clear();
            this.window.Value = objScreen.Title;
            this.Add("wnd[0]", null);
            foreach (string strId in StandardIds)
            {
                this.Add(strId, null);
            }
            foreach (GuiScreen.Entry objEntry in objScreen.Entries)
            {
                GuiVComponent objComponent = this.Add(objEntry.Id, objEntry) as GuiVComponent;
                if (objComponent != null && !(objComponent is GuiTableControl) && !(objComponent is GuiGridView))
                {
                    objComponent.Value = objEntry.Value;
                }
            }
        }

        private GuiComponent Add(string pstrPath, GuiScreen.Entry pobjEntry)
        {
            GuiComponent objComponent;
            if (this.screen.TryGetValue(pstrPath, out objComponent))
            {
                return objComponent;
            }
            int intSlash = pstrPath.LastIndexOf('/');
            GuiComponent objParent = intSlash < 0 ? this : this.Add(pstrPath.Substring(0, intSlash), null);
            string strSegment = pstrPath.Substring(intSlash + 1);
            objComponent = pstrPath == "wnd[0]" ? this.window : pstrPath == "wnd[0]/sbar" ? this.statusbar : Create(strSegment, objParent, pobjEntry);
            objParent.Children.Add(objComponent);
            this.screen[pstrPath] = objComponent;
            return objComponent;
        }

        /// <summary>
        ///     Keeps what was changed on the screen (a table control's cells as TABLE-FIELD(nn)); false,
        ///     with the error in the status bar, when a changed value is not one the field takes.
        /// </summary>
        private bool Collect()
        {
            foreach (GuiScreen.Entry objEntry in this.transaction.Screens[this.screenIndex].Entries)
            {
                GuiVComponent objField = this.Find(objEntry.Id) as GuiVComponent;
                GuiTableControl objTable = objField as GuiTableControl;
                for (int i = 0; objTable != null && i < objTable.Rows.Count; i++)
                {
                    for (int j = 0; j < objEntry.Columns.Count; j++)
                    {
                        string strValue = objTable.Rows[i][j] ?? string.Empty;
                        if (strValue != (i < objEntry.Rows.Count && j < objEntry.Rows[i].Length ? objEntry.Rows[i][j] ?? string.Empty : string.Empty))
                        {
                            this.entered[objEntry.ColumnFields[j] + "(" + (i + 1).ToString("D2") + ")"] = strValue;
                        }
                    }
                }
                if (objTable == null && objField != null && objEntry.Field.Length > 0 && objField.Value != objEntry.Value)
                {
                    TxResult objResult = new TxResult();
                    lock (this.sap.Data)
                    {
                        if (!Transactions.Check(this.sap, objEntry.Field, objField.Value, objResult))
                        {
                            this.Show(objResult.Last);
                            return false;
                        }
                    }
                    this.entered[objEntry.Field] = objField.Value;
                }
            }
            return true;
        }

        /// <summary>Posts the entries; a success starts the transaction again, showing the posted values.</summary>
        private void Save()
        {
            TxResult objResult;
            lock (this.sap.Data)
            {
                objResult = Transactions.Post(this.sap, this.transaction.Code, this.entered);
            }
            if (objResult.Last.Type == "S")
            {
                this.StartTransaction(this.transaction.Code);
            }
            this.Show(objResult.Last);
        }

        /// <summary>Shows the system's message in the status bar; its text.</summary>
        private string Show(TxMessage pobjMessage)
        {
            string strText = this.sap.Data.MessageText(this.sap.Language, pobjMessage.Id, pobjMessage.Number, pobjMessage.V);
            this.statusbar.Show(pobjMessage.Type, pobjMessage.Id, pobjMessage.Number, strText);
            return strText;
        }

        private void RunCommand(string pstrCommand)
        {
            string strCode = pstrCommand;
            if (strCode.StartsWith("/n", StringComparison.OrdinalIgnoreCase))
            {
                this.EndTransaction();
                strCode = strCode.Substring(2);
            }
            else if (strCode.StartsWith("/"))
            {
                this.statusbar.Show("E", MessageClass, "005", "Function code " + pstrCommand + " is not supported");
                return;
            }
            if (strCode.Length > 0)
            {
                this.StartTransaction(strCode);
            }
        }

        /// <summary>Logs on to the system of the connection; a refused logon stays on the logon screen with the reason.</summary>
        private void LogOn()
        {
            Dictionary<string, string> objSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "CLIENT", ((GuiVComponent)this.Find("wnd[0]/usr/txtRSYST-MANDT")).Value }, { "USER", ((GuiVComponent)this.Find("wnd[0]/usr/txtRSYST-BNAME")).Value },
                { "PASSWD", ((GuiVComponent)this.Find("wnd[0]/usr/pwdRSYST-BCODE")).Value }, { "LANG", ((GuiVComponent)this.Find("wnd[0]/usr/txtRSYST-LANGU")).Value }
            };
            if (this.Info.ApplicationServer.Length > 0)
            {
                objSettings["ASHOST"] = this.Info.ApplicationServer;
                objSettings["SYSNR"] = this.Info.SystemNumber.ToString("D2");
            }
            else
            {
                objSettings["MSHOST"] = this.Info.MessageServer;
                objSettings["R3NAME"] = this.Info.SystemName;
                objSettings["GROUP"] = this.Info.Group;
            }
            try
            {
                this.sap = SapStandIn.Logon(objSettings);
            }
            catch (ERPException ex)
            {
                this.statusbar.Show("E", MessageClass, "006", ex.Message);
                return;
            }
            this.Info.Client = this.sap.Client;
            this.Info.User = this.sap.User;
            this.Info.Language = this.sap.Language;
            this.Info.SystemName = this.sap.SystemValue("SID");
            if (this.OtherLogons().Count > 0)
            {
                ((GuiFrameWindow)this.Add("wnd[1]", null)).Value = "Multiple logon";
                ((GuiCheckBox)this.Add("wnd[1]/usr/radMULTI_LOGON_OPT1", null)).Value = "X";
                this.Add("wnd[1]/usr/radMULTI_LOGON_OPT2", null);
                this.Add("wnd[1]/tbar[0]/btn[0]", null);
                this.Add("wnd[1]/tbar[0]/btn[12]", null);
                this.multiLogonAsked = true;
                return;
            }
            this.transaction = Menu;
            this.Show();
        }

        /// <summary>Enter continues the logon (option 1 ends the user's other sessions), Cancel drops it.</summary>
        private void AnswerMultiLogon(int pintVKey)
        {
            if (pintVKey == 12)
            {
                this.Info.User = string.Empty;
                this.Show();
            }
            else if (pintVKey == 0)
            {
                if (((GuiCheckBox)this.Find("wnd[1]/usr/radMULTI_LOGON_OPT1")).Selected)
                {
                    foreach (GuiSession objOther in this.OtherLogons())
                    {
                        ((GuiConnection)objOther.Parent).CloseSession(objOther.Id);
                    }
                }
                this.transaction = Menu;
                this.Show();
            }
        }

        /// <summary>Logged-on sessions of other connections with this session's system, client and user.</summary>
        private List<GuiSession> OtherLogons()
        {
            List<GuiSession> objSessions = new List<GuiSession>();
            foreach (GuiConnection objConnection in ((GuiComponent)((GuiComponent)this.Parent).Parent).Children)
            {
                if (objConnection == this.Parent)
                {
                    continue;
                }
                foreach (GuiSession objOther in objConnection.Children)
                {
                    if (objOther.LoggedOn && objOther.Info.User == this.Info.User && objOther.Info.Client == this.Info.Client
                        && objOther.Info.SystemName.Equals(this.Info.SystemName, StringComparison.OrdinalIgnoreCase))
                    {
                        objSessions.Add(objOther);
                    }
                }
            }
            return objSessions;
        }
    }

    /// <summary>
    ///     What a session is connected to and shows. The system's name, message server and number are
    ///     read from the connection string where it gives them, and can be set to name the system.
    /// </summary>
    public class GuiSessionInfo
    {
        internal GuiSessionInfo()
        {
            this.Transaction = this.Program = this.Client = this.User = this.Language = string.Empty;
            this.SystemName = this.MessageServer = this.ApplicationServer = this.Group = string.Empty;
            this.SystemNumber = -1;
        }

        public string Transaction { get; internal set; }
        public string Program { get; internal set; }
        public string Client { get; internal set; }
        public string User { get; internal set; }
        public string Language { get; internal set; }
        public int SessionNumber { get; internal set; }
        public string ApplicationServer { get; internal set; }
        public string Group { get; internal set; }
        public string SystemName { get; set; }
        public string MessageServer { get; set; }
        public int SystemNumber { get; set; }

        internal GuiSessionInfo Copy()
        {
            return (GuiSessionInfo)this.MemberwiseClone();
        }

        internal static GuiSessionInfo FromConnectionString(string pstrConnectionString)
        {
            GuiSessionInfo objInfo = new GuiSessionInfo();
            string[] arrParts = (pstrConnectionString ?? string.Empty).Split(' ')[0].Split('/');
            for (int i = 1; i + 1 < arrParts.Length; i += 2)
            {
                string strValue = arrParts[i + 1];
                switch (arrParts[i].ToUpperInvariant())
                {
                    case "H":
                        objInfo.ApplicationServer = strValue;
                        break;
                    case "M":
                        objInfo.MessageServer = strValue;
                        break;
                    case "G":
                        objInfo.Group = strValue;
                        break;
                    case "S":
                        int intNumber;
                        if (strValue.StartsWith("sapms", StringComparison.OrdinalIgnoreCase))
                        {
                            objInfo.SystemName = strValue.Substring(5);
                        }
                        else if (strValue.Length == 4 && int.TryParse(strValue.Substring(2), out intNumber))
                        {
                            objInfo.SystemNumber = intNumber;
                        }
                        break;
                }
            }
            return objInfo;
        }
    }
}
