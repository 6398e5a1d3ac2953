/*
 * Drives an SAP GUI scripting session for both recording and replay. It obtains the scripting
 * engine from the running object table, or by creating one. It then opens or attaches to a
 * connection, picks a session, and keeps the application, connection and session in fields that
 * the other methods read. While recording, the session event handlers turn each user action into a
 * script statement stored in a SapGuiComponent, and focus changes on simple input controls produce
 * a property assignment. While replaying, statements run through a script control that retries
 * with an alternative control id on two COM error codes, and helpers find table or grid rows,
 * evaluate conditions and read status bar messages. A connection must exist before the
 * session-based methods run; ReleaseSapGuiObjects, reached from Dispose or CloseGuiConnection,
 * closes the session and releases the COM references.
 */
using System;
using System.Collections.Generic;
using System.Text;
using log4net;
using SAPFEWSELib;
using Talberen.Common.SapConnectorApi;
using System.Windows.Forms;
using DalbeTia.Common;
using DalbeTia.Proxies;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;

namespace DalbeTia.GuiScripting
{
    /// <summary>
    ///     SAP GUI automation class wrapper.
    /// </summary>
    public partial class SapGuiWrapper : IDisposable
    {
        #region Class level variables;
        /// <summary>
        /// One logger shared by every instance, named after the declaring type.
        /// </summary>
        private static readonly ILog mobjLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the last user-facing error text. AttachtoSapGui clears it on entry and fills it
        /// when no scripting engine is found. GetSessions sets it when nothing is listed and
        /// scripting was found disabled. A non-empty value makes AttachtoSapGui skip the session
        /// list.
        /// </summary>
        private string _errorString = string.Empty;
        /// <summary>
        /// Passed as the transaction to start in CreateGuiConnectionForEpLogon when the GUI is
        /// opened through the remote call.
        /// </summary>
        private string _transactionCode = string.Empty;
        /// <summary>
        /// Selects which status bar field GetMessageParameter reads; MessageText maps to the Text
        /// property and the others to the property of the same name.
        /// </summary>
        private enum StatusMsgParameter
        {
            MessageId,
            MessageNumber,
            MessageType,
            MessageText
        }
        #endregion

        #region Private Class Variables

        /// <summary>
        /// Created on first use by ReadDescription from the connector's connection, then kept until
        /// Dispose(true) disposes it.
        /// </summary>
        private SapDescriptions mobjSapDescriptions = null;
        /// <summary>
        /// Scripting engine root. It is reassigned by LaunchSapGui, CreateGuiConnectionForEpLogon,
        /// AttachtoSapGui and SetSessionById, and is released last in ReleaseSapGuiObjects.
        /// </summary>
        private GuiApplication mobjApp;
        /// <summary>
        /// Connection that owns mobjSession; IsSessionAlive and EndTransaction look at its session
        /// count before touching the session.
        /// </summary>
        private GuiConnection mobjCon;
        /// <summary>
        /// Session that every FindById lookup, MainScreenReached and EndTransaction work against.
        /// It is chosen as the last session of a connection, or by id in SetSessionById.
        /// </summary>
        private GuiSession mobjSession;
        /// <summary>
        /// Read field by field in GetMessageParameter and released before anything else in
        /// ReleaseSapGuiObjects.
        /// </summary>
        private GuiStatusbar mobjGuiStatusBar;
        /// <summary>
        /// Runs VBScript in ExecuteVbsCommand and ExecuteVbsCommandAsMethod. IsSessionAlive resets
        /// it when the session is gone, and Dispose(true) drops the reference.
        /// </summary>
        private MSScriptControl.ScriptControlClass mobjScriptControl;
        /// <summary>
        /// Last status bar text copied into a log object, so FillLogObject does not copy the same
        /// message twice in a row.
        /// </summary>
        private string mstrLastStatusBarMsg;
        /// <summary>
        /// Set once the first Dispose call has run, so later calls, including the finalizer, do
        /// nothing.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Connector behind the SapConnector property. CreateGuiConnectionForEpLogon may reopen it
        /// with USE_SAPGUI=1, and ReadDescription builds its description reader from its
        /// connection.
        /// </summary>
        private Talberen.Common.SapConnectorApi.SapConnector mobjConnector;
        #endregion

        #region Public Events

        /// <summary>
        /// Raised by OnSession_Error with the error id and four description strings.
        /// </summary>
        public event EventHandler<SessionErrorEventArgs> SessionError;
        /// <summary>
        /// Raised by Session_Change after _guiCtrl has been rebuilt, with this wrapper as sender
        /// and null arguments.
        /// </summary>
        public event EventHandler SessionChange;
        /// <summary>
        /// Raised with null sender and arguments, only when Session_FocusChanged recognised the
        /// newly focused control.
        /// </summary>
        public event EventHandler SessionFocusChanged;
        /// <summary>
        /// Raised by Session_Destroy with this wrapper as sender.
        /// </summary>
        public event EventHandler SessionDestroy;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets/Sets SAP Connector object
        /// </summary>
        public Talberen.Common.SapConnectorApi.SapConnector SapConnector
        {
            get
            {
                return this.mobjConnector;
            }
            set
            {
                this.mobjConnector = value;
            }
        }
        /// <summary>
        ///     Gets/Sets Error String
        /// </summary>
        public string ErrorString
        {
            get
            {
                return this._errorString;
            }
            set
            {
                _errorString = value;
            }
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Component most recently recorded. SetGuiComponentInfo reuses and overwrites it field by
        /// field, while IdentiyGuiComponentDuringRecording replaces it with a new instance.
        /// </summary>
        private SapGuiComponent _guiCtrl = null;
        internal SapGuiComponent GuiCtrl
        {
            get
            {
                return _guiCtrl;
            }
            set
            {
                _guiCtrl = value;
            }
        }

        /// <summary>
        /// Rows read by CheckAndReplaceControlId: column 1 holds an id fragment to look for and
        /// column 2 its replacement; the first row whose fragment occurs in the text wins.
        /// </summary>
        private DataRow[] _listOfAlternativeControlIds = null;
        internal DataRow[] ListOfAlternativeControlIds
        {
            get
            {
                return this._listOfAlternativeControlIds;
            }
            set
            {
                this._listOfAlternativeControlIds = value;
            }
        }
        /// <summary>
        ///     Gets/sets User selected Transaction code.
        /// </summary>
        internal string TransactionCode
        {
            get
            {
                return this._transactionCode;
            }
            set
            {
                this._transactionCode = value;
            }
        }

        /// <summary>
        /// When true, LaunchSapGui skips the direct SAP GUI start and goes through
        /// CreateGuiConnectionForEpLogon even for a SAPGUI logon.
        /// </summary>
        internal bool GUiScriptingwithAbap4Call { get; set; }

        #endregion

        #region Dispose class objects

        /// <summary>
        /// Finalizer path: managed helpers are left alone and only the SAP GUI COM objects are
        /// released.
        /// </summary>
        ~SapGuiWrapper()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            mobjLog.Debug("public Dispose()");
            Dispose(true);
            // After a full dispose the finalizer has nothing left to do, so it is suppressed.
            System.GC.SuppressFinalize(this);
            mobjLog.Debug("public Dispose(): success");
        }

        /// <summary>
        /// Releases session, connection and application without setting the disposed flag, so a
        /// later Dispose runs ReleaseSapGuiObjects again.
        /// </summary>
        public void CloseGuiConnection()
        {
            mobjLog.Debug("CloseGuiConnection()");
            this.ReleaseSapGuiObjects();
            mobjLog.Debug("CloseGuiConnection(): success");

        }
        #endregion
        /// <summary>
        /// Focus handler used while recording. SessionFocusChanged is raised only when
        /// IdentiyGuiComponentDuringRecording built an entry, which happens for text fields,
        /// labels, check boxes and combo boxes; focus on any other control type raises nothing.
        /// </summary>
        public void Session_FocusChanged(GuiSession session, GuiVComponent newFocusedControl)
        {
            bool blnRet = this.IdentiyGuiComponentDuringRecording(newFocusedControl);
            if (blnRet)
            {
                if (this.SessionFocusChanged != null)
                {
                    this.SessionFocusChanged(null, null);
                }
            }
        }
        /// <summary>
        ///     Executes the VBSCommand over the MSScriptControl.
        /// </summary>
        /// <param name="pstrVbsCommand">
        ///     String pass into the ScriptControl.
        /// </param>
        internal void ExecuteVbsCommand(string pstrVbsCommand)
        {
            try
            {
                mobjScriptControl.ExecuteStatement(pstrVbsCommand);
            }
            catch (COMException ex)
            {
                // For either of these two COM error codes, the statement is retried once with the
                // first matching alternative control id substituted into it. When no alternative
                // matches, or for any other error, the original exception is rethrown. The retry
                // call has no handler of its own, so a second failure propagates to the caller.
                if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
                {
                    string strNewCmd = CheckAndReplaceControlId(pstrVbsCommand);

                    if (strNewCmd.Length > 0)
                    {
                        mobjScriptControl.ExecuteStatement(strNewCmd);
                    }
                    else
                    {
                        throw ex;
                    }
                }
                else
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        ///     Executes the command as a function.
        /// </summary>
        /// <param name="pstrVbsCmd"></param>
        /// <returns></returns>
        internal string ExecuteVbsCommandAsMethod(string pstrVbsCmd)
        {
            string strRet = string.Empty;
            Object[] dynPara = null;
            Object oRet = null;
            try
            {
                // Wraps the expression in a one-parameter VBScript function so its value can be
                // returned. For example, the command session.findById("wnd[0]/sbar").Text becomes
                // the function body f1 = session.findById("wnd[0]/sbar").Text, and Run("f1")
                // yields that text.
                mobjScriptControl.AddCode("Function f1(p)" + Environment.NewLine +
                    "f1 = " + pstrVbsCmd + Environment.NewLine +
                    "End Function");

                dynPara = new Object[1];
                // The generated function declares one parameter, so Run is given exactly one
                // argument; the generated body never reads it.
                dynPara[0] = "123";
                oRet = mobjScriptControl.Run("f1", ref dynPara);
                // A null result leaves the empty string; any other result is converted with
                // ToString.
                if (oRet != null)
                {
                    strRet = oRet.ToString();
                }
            }
            finally
            {
                dynPara = null;
                oRet = null;
            }
            return strRet;
        }
        /// <summary>
        ///     Ends the current transaction.
        /// </summary>
        internal void EndTransaction()
        {
            mobjLog.Debug("End transaction");
            // The session is ended only while the connection still reports at least one session.
            if (mobjCon.Sessions.Count != 0)
            {
                mobjSession.EndTransaction();
            }
            mobjLog.Debug("End transaction: success");
        }
        /// <summary>
        ///     Fills the log object.
        /// </summary>
        /// <param name="pobjLogObject">SAPContext Log Object</param>
        /// <returns>Returns true if message found on login attempt</returns>
        internal bool FillLogObject(DalbeTia.Proxies.SAPContext.MESSGStructure pobjLogObject)
        {
            bool blnRet = true;
            mobjLog.Debug("Fill log object");
            string strMessageText = GetMessageParameter(StatusMsgParameter.MessageText);
            // Returns false only when the status bar text is empty. A non-empty text equal to the
            // last copied message still returns true but leaves the log object unchanged, so a
            // message is not logged twice in a row.
            if (!string.IsNullOrEmpty(strMessageText))
            {
                if (strMessageText != this.mstrLastStatusBarMsg)
                {
                    pobjLogObject.MSGTX = strMessageText;
                    // Type, id and number are read only once a new text is found, and each read
                    // goes through GetMessageParameter with its retry loop.
                    pobjLogObject.MSGTY = GetMessageParameter(StatusMsgParameter.MessageType);
                    pobjLogObject.MSGID = GetMessageParameter(StatusMsgParameter.MessageId);
                    pobjLogObject.MSGNO = GetMessageParameter(StatusMsgParameter.MessageNumber);
                    this.mstrLastStatusBarMsg = strMessageText;
                }
            }
            else
            {
                blnRet = false;
            }
            mobjLog.Debug("Fill log object: success");
            return blnRet;
        }

        /// <summary>
        ///     Sets the member <see cref="_guiCtrl"/>
        ///     based on params passed.
        /// </summary>
        /// <param name="pobjGuiComponent">Gui Component obj</param>
        /// <param name="pobjCommandArray">Commands are passed in params array</param>
        internal void SetGuiComponentInfo(GuiComponent pobjGuiComponent, object pobjCommandArray)
        {
            StringBuilder sb = null;
            string strCtrlValue = null;
            System.Array array = null;
            int intIndex;
            int intCollectionIndex = 0;
            int intCounter = 0;
            int intUbound;
            int intCommandArrayCounter = -1;
            int intCommandArrayUbound = 0;
            try
            {
                mobjLog.Debug("Set information of gui component recorded.");
                // pobjCommandArray is an array of command arrays. Each inner array holds a kind
                // code at its lower bound ("M" builds a call, "SP" an assignment, "GP" adds
                // nothing), the member name next, and its arguments after that.
                array = (System.Array)pobjCommandArray;
                intCommandArrayUbound = 0;
                // The upper bound marks the last command. Only the last command is written in
                // statement form, and only its final argument becomes FixedValue for "M".
                intCommandArrayUbound = array.GetUpperBound(0);
                sb = new StringBuilder();
                if (this._guiCtrl == null)
                {
                    this._guiCtrl = new SapGuiComponent();
                }
                // The name fields are cleared so nothing from the previously recorded component
                // survives into this one; identity fields are then taken from the component that
                // raised the event.
                this._guiCtrl.PropertyName = string.Empty;
                this._guiCtrl.MethodName = string.Empty;
                this._guiCtrl.FixedValue = string.Empty;

                this._guiCtrl.ID = pobjGuiComponent.Id;
                this._guiCtrl.Name = pobjGuiComponent.Name;
                this._guiCtrl.TypeName = pobjGuiComponent.Type;

                mobjLog.Debug("Generate VBS method call.");
                intCollectionIndex = 0;
                intCommandArrayCounter = -1;
                foreach (System.Array arrCommands in array)
                {
                    // The counter tells the last command apart from the earlier ones. Earlier
                    // commands get their arguments in parentheses, so they can be chained with
                    // dots.
                    intCommandArrayCounter++;
                    intIndex = arrCommands.GetLowerBound(0);

                    //Since there can be more than one such call, 
                    //We will be concatenating methods using dot. 
                    //ex: session.findbyid.selectcontext.select (3 methods)
                    if (sb.Length > 0)
                    {
                        sb.Append(".");
                    }
                    //Append method name now.
                    sb.Append(arrCommands.GetValue(intIndex + 1).ToString());
                    //Save method name only seperately.
                    this._guiCtrl.MethodName = sb.ToString();
                    // Reset for each command, so a command without arguments keeps no value from
                    // the previous one.
                    strCtrlValue = null;
                    intUbound = arrCommands.GetUpperBound(0);
                    // Arguments start two places after the lower bound. A command with no
                    // arguments skips this loop and is only chained by name: ["M","press"] gives
                    // press, adds no marker and leaves FixedValue empty.
                    for (intCounter = intIndex + 2; intCounter <= intUbound; intCounter++)
                    {
                        //Get the value of param
                        object objVal = arrCommands.GetValue(intCounter);
                        // Booleans become the quoted words True or False, so a false argument is
                        // written as "False" with its quotes.
                        if (objVal is bool)
                        {
                            if (Convert.ToBoolean(objVal))
                            {
                                strCtrlValue = "\"" + "True" + "\"";
                            }
                            else
                            {
                                strCtrlValue = "\"" + "False" + "\"";
                            }
                        }
                        else
                        {
                            if (objVal is System.Array)
                            {
                                // Array arguments are not inlined; they become numbered names
                                // counted across the whole command list, so the second array
                                // argument anywhere becomes coll2.
                                intCollectionIndex++;
                                //Avoid concurrency when params are arrays.
                                strCtrlValue = "coll" + Convert.ToString(intCollectionIndex);
                            }
                            else
                            {
                                //Treat parameter as a string and quote it.
                                strCtrlValue = "\"" + objVal.ToString() + "\"";
                            }
                        }
                        // The kind code is checked for every argument, so each argument appends
                        // its own separator and value to the statement being built.
                        switch (arrCommands.GetValue(intIndex).ToString())
                        {
                            case "GP":
                                {
                                    //Never occurs., SDK provides call by GP only for properties.
                                    break;
                                }
                            case "M":
                                //Retrnaval from the For loop not necessary.
                                if (intCounter == intIndex + 2)
                                {
                                    if (intCommandArrayCounter < intCommandArrayUbound)
                                    {
                                        sb.Append("(");
                                    }
                                    else
                                    {
                                        sb.Append(" ");
                                    }
                                }
                                else
                                {
                                    sb.Append(",");
                                }

                                if (intUbound == intCounter)
                                {
                                    // On the last argument, an earlier command closes its
                                    // parentheses. The last command instead keeps the value in
                                    // FixedValue, freezes MethodName (which ends with the space)
                                    // and appends the marker literal. In the trace this gives
                                    // setCurrentCell("2","COL").pressToolbarButton "_TxFValTx_"
                                    // with FixedValue "&SORT" in quotes.
                                    if (intCommandArrayCounter < intCommandArrayUbound)
                                    {
                                        sb.Append(strCtrlValue);
                                        sb.Append(")");
                                    }
                                    else
                                    {
                                        this._guiCtrl.FixedValue = strCtrlValue;
                                        this._guiCtrl.MethodName = sb.ToString();
                                        sb.Append("\"" + "_TxFValTx_" + "\"");

                                    }
                                }
                                else
                                {
                                    sb.Append(strCtrlValue);
                                }
                                break;
                            case "SP":
                                {
                                    //Save fixed value seperately.
                                    this._guiCtrl.FixedValue = strCtrlValue;
                                    //Save property name seperately
                                    this._guiCtrl.PropertyName = sb.ToString();                                    
                                    sb.Append(" = " + "\"" + "_TxFValTx_" + "\"");
                                    break;
                                }
                        }
                    }
                }
                //Add Session part.
                this._guiCtrl.CallString = GetCallPrefix(pobjGuiComponent) + sb.ToString();

                // Entries recorded from a change event are writable; those built from focus
                // changes are marked read-only.
                this._guiCtrl.ReadOnly = false;
                this.SetCompDescription(pobjGuiComponent);

                // SetScreenInfo derives the window from _guiCtrl.ID, which was set above, and
                // reads that window's title from the live session.
                this.SetScreenInfo();
            }
            finally
            {
                sb = null;
                strCtrlValue = null;
                array = null;
            }
        }
        /// <summary>
        ///     Checks whether SAP GUI session is alive or not.
        /// </summary>
        /// <returns>True if SAP Gui session is alive, otherwise false</returns>
        internal bool IsSessionAlive()
        {
            bool blnRetValue = true;
            // A connection without sessions counts as not alive even if mobjSession still holds a
            // reference.
            if (mobjCon.Sessions.Count == 0)
            {
                blnRetValue = false;
            }

            if (blnRetValue == true)
            {
                if (mobjSession != null)
                {
                    // Polls Busy with no delay or limit until the session finishes its current
                    // round trip, so a true result also means the session is idle at that moment.
                    do
                    {
                    } while (mobjSession.Busy);
                }
                else
                {
                    blnRetValue = false;
                }
            }
            if (blnRetValue == false)
            {
                // Resetting the script control clears the code and objects added to it, including
                // functions added by ExecuteVbsCommandAsMethod.
                mobjScriptControl.Reset();
            }
            return blnRetValue;

        }
        /// <summary>
        ///     Checks whether SAP is at main screen or not.
        /// </summary>
        /// <returns>True if main screen is reached</returns>
        internal bool MainScreenReached()
        {
            // The main screen is either transaction S000 in program SAPMSYST, or one of the three
            // menu transactions checked below; any other transaction returns false.
            if (mobjSession.Info.Transaction == "S000" && mobjSession.Info.Program == "SAPMSYST")
            {
                return true;
            }

            if (mobjSession.Info.Transaction == "SESSION_MANAGER"
                || mobjSession.Info.Transaction == "SMEN"
                || mobjSession.Info.Transaction == "/SAPAPO/SAPAPO")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        ///     Method executes while recording actions in SAP GUI during VBS 
        ///     command formation
        /// </summary>
        /// <param name="pobjSession">GUI Session object</param>
        /// <param name="pobjComponent">GUI Component object</param>
        /// <param name="pobjCommandArray">Command array passed in params</param>
        private void Session_Change(GuiSession pobjSession, GuiComponent pobjComponent, object pobjCommandArray)
        {
            // _guiCtrl is rebuilt before SessionChange is raised, so listeners read the component
            // that was just recorded.
            this.SetGuiComponentInfo(pobjComponent, pobjCommandArray);
            if (this.SessionChange != null)
            {
                this.SessionChange(this, null);
            }
        }

        /// <summary>
        /// Builds a read-only entry from a focused control of one of the five listed types. It
        /// returns false for other types, and also when any step throws; such failures are logged
        /// as errors instead of being propagated.
        /// </summary>
        private bool IdentiyGuiComponentDuringRecording(GuiVComponent newFocusedControl)
        {
            GuiComponent guiComp = newFocusedControl as GuiComponent;
            string strCompID = string.Empty, strMethodName = string.Empty, strFixedValue = string.Empty;
            int intPos = -1; bool blnRet = false;
            strCompID = newFocusedControl.Id;
            try
            {
                if (newFocusedControl.Type.Equals("GuiTextField", StringComparison.InvariantCultureIgnoreCase)
                    || newFocusedControl.Type.Equals("GuiCTextField", StringComparison.InvariantCultureIgnoreCase)
                    || newFocusedControl.Type.Equals("GuiLabel", StringComparison.InvariantCultureIgnoreCase)
                    || newFocusedControl.Type.Equals("GuiCheckBox", StringComparison.InvariantCultureIgnoreCase)
                    || newFocusedControl.Type.Equals("GuiComboBox", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Visualize is called with true to highlight the control in the GUI while
                    // recording.
                    newFocusedControl.Visualize(true, null);

                    // The recorded property depends on the type: text for fields and labels,
                    // selected for check boxes and key for combo boxes. The id is used in full as
                    // the control reports it; it is not shortened the way GetCallPrefix does.
                    strMethodName = "text";

                    if (newFocusedControl.Type.Equals("GuiCheckBox", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strMethodName = "selected";
                    }
                    else if (newFocusedControl.Type.Equals("GuiComboBox", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strMethodName = "key";
                    }
                    string strCodeString = "Session.FindByID(\"" + strCompID + "\")." + strMethodName
                        + " = \"" + "_TxFValTx_" + "\"";

                    // A fresh instance starts with a null Name, so the fallback below always runs:
                    // the control's own name, or else the last id segment.
                    this._guiCtrl = new SapGuiComponent();
                    this._guiCtrl.CallString = strCodeString;
                    this._guiCtrl.FixedValue = "\"\"";
                    this._guiCtrl.ID = strCompID;
                    this._guiCtrl.PropertyName = strMethodName;
                    this._guiCtrl.TypeName = newFocusedControl.Type;
                    this._guiCtrl.ScreenDescription = string.Empty;

                    if (string.IsNullOrEmpty(this.GuiCtrl.Name))
                    {
                        if (!string.IsNullOrEmpty(guiComp.Name))
                        {
                            this.GuiCtrl.Name = guiComp.Name;
                        }
                        else
                        {
                            // Without a control name the text after the last slash is used, so an
                            // id ending in /usr/ctxtRMMG1-MATNR gives the name ctxtRMMG1-MATNR.
                            intPos = this.GuiCtrl.ID.LastIndexOf("/");
                            this.GuiCtrl.Name = this.GuiCtrl.ID.Substring(intPos + 1);
                        }
                    }
                    // ReadDescription looks the name up as table-field; when it yields an empty
                    // text, GetDefaultDescription supplies one from the component.
                    string strDesc = ReadDescription();

                    if (string.IsNullOrEmpty(strDesc))
                    {
                        strDesc = GetDefaultDescription(guiComp);
                    }
                    this._guiCtrl.Description = strDesc;
                    this._guiCtrl.LastScreenDescription = string.Empty;
                    this._guiCtrl.ReadOnly = true;                 
                    blnRet = true;
                }
            }
            catch (Exception ex)
            {
                mobjLog.Error(ex.Message, ex);
                blnRet = false;
            }
            finally
            {
                strCompID = string.Empty;
                strMethodName = string.Empty;
                strFixedValue = string.Empty;
                guiComp = null;
            }
            return blnRet;
        }
        /// <summary>
        ///     Event executes while executing the VBS 
        ///     commands.
        /// </summary>
        /// <param name="pobjSession">GUI Session</param>
        /// <param name="pintErrorId">Error Id</param>
        /// <param name="pstrDesc1">Description 1</param>
        /// <param name="pstrDesc2">Description 2</param>
        /// <param name="pstrDesc3">Description 3</param>
        /// <param name="pstrDesc4">Description 4</param>
        private void OnSession_Error(GuiSession pobjSession, int pintErrorId, string pstrDesc1, string pstrDesc2, string pstrDesc3, string pstrDesc4)
        {
            // Nothing is raised without subscribers; the four description strings are passed
            // through unchanged.
            if (this.SessionError != null)
            {
                SessionErrorEventArgs objErrorArgs = new SessionErrorEventArgs(pintErrorId, pstrDesc1, pstrDesc2, pstrDesc3, pstrDesc4);
                this.SessionError(this, objErrorArgs);
            }
        }

        /// <summary>
        ///     Event raised while releasing the resources.
        /// </summary>
        /// <param name="pobjSession">GUI Session</param>
        private void Session_Destroy(GuiSession pobjSession)
        {
            if (this.SessionDestroy != null)
            {
                this.SessionDestroy(this, null);
            }

        }
        /// <summary>
        ///     Launch Sap Gui
        /// </summary>
        /// <param name="pobjConnector">SapConnector object</param>
        /// <returns>Returns true success false on failure</returns>
        private bool LaunchSapGui(Talberen.Common.SapConnectorApi.SapConnector pobjConnector)
        {
            bool blnRetValue = false;

            // The direct path runs only for a SAPGUI logon with the call-transaction mode off.
            // Every other case opens the GUI through the connector in
            // CreateGuiConnectionForEpLogon.
            if (pobjConnector.EPLogonUsing == EPLogonUsing.SAPGUI && !this.GUiScriptingwithAbap4Call)
            {
                // Mono has no COM registry: a ProgID is found as the class of that name in its assembly.
                Type objTypGuiROTEntry = System.Type.GetType("SapROTWr.SapROTWrapper, SapROTWr");
                if (objTypGuiROTEntry != null)
                {
                    object objGuiROTEntry = Activator.CreateInstance(objTypGuiROTEntry);
                    if (objGuiROTEntry != null)
                    {
                        mobjLog.Debug("SapROTWrapper object initialized.");
                        // First looks for a running SAP GUI registered as SAPGUI. InvokeMethod
                        // returns null instead of throwing, so every failure along this chain ends
                        // with mobjApp still null.
                        object SapGuiAuto = InvokeMethod<object>(objGuiROTEntry, "GetROTEntry", new object[] { "SAPGUI" });
                        if (SapGuiAuto != null)
                        {
                            mobjLog.Debug("SapGuiAuto object found from ROT.");
                            mobjApp = InvokeMethod<GuiApplication>(SapGuiAuto, "GetScriptingEngine", null);
                        }
                        else
                        { //if object is null then create GUI Application object.
                            // With no running instance, an object is created from the type named
                            // by GuiConstants.ProgIdSapGui and asked for its scripting engine.
                            Type SapGuiType = Type.GetType(GuiConstants.ProgIdSapGui);
                            if (SapGuiType != null)
                            {
                                Object obj = Activator.CreateInstance(SapGuiType);
                                if (obj != null)
                                {
                                    mobjApp = InvokeMethod<GuiApplication>(obj, "GetScriptingEngine", null);
                                }
                            }

                        }
                    }
                }
                // A null engine after both attempts is reported as scripting disabled, after
                // whatever was opened has been released.
                if (this.mobjApp == null) //scrpting not enabled
                {
                    CloseGuiConnection();
                    throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
                }
                // CreateGuiConnection sets mobjCon and mobjSession, or throws, before
                // FillCredentials and HandleMultipleLogon run.
                CreateGuiConnection(pobjConnector);
                FillCredentials(pobjConnector);
                try
                {
                    HandleMultipleLogon();
                }
                catch (COMException ex)
                {
                    // A COM failure while handling multiple logons drops the fresh connection and
                    // falls back to the connector-driven path instead of failing the launch.
                    mobjLog.Warn("Com exception found in HandleMultipleLogon, here session object may not be found. \n", ex);
                    CloseGuiConnection();
                    CreateGuiConnectionForEpLogon(pobjConnector);
                }
            }
            else
            { // when EP_LOGON_USING is not SAPGUI, or Ep Logon using SAPGUI, environment with connector Abap4CallTransaction
                CreateGuiConnectionForEpLogon(pobjConnector);
            }
            // The method returns true whenever it returns; every failure surfaces as an exception.
            blnRetValue = true;
            return blnRetValue;
        }

        private void CreateGuiConnection(Talberen.Common.SapConnectorApi.SapConnector pobjConnector)
        {
            // SNC settings are appended only in SNC mode. For example, partner p:CN=X with QOP 9
            // adds SNC_PARTNERNAME="p:CN=X" SNC_QOP=9 to every connection string built below.
            string strSnc = pobjConnector.SNCMode ? " SNC_PARTNERNAME=\"" + pobjConnector.SNCPartnerName + "\""
                + " SNC_QOP=" + pobjConnector.SNCQop.ToString() : string.Empty;

            if (pobjConnector is SapConnectorIni)
            {
                // An ini connector first opens its logon entry by id. Only error code 1000 leads
                // to the connection-string fallback; any other COM error is rethrown as is.
                try
                {
                    this.mobjCon = (GuiConnection)mobjApp.OpenConnection
                        (((SapConnectorIni)pobjConnector).SAPLogonId, null, null);
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == 1000)
                    { //logon entry could not be opened, connect by connection string instead.
                        if (string.IsNullOrEmpty(((SapConnectorIni)pobjConnector).MsgServerAddress)
                            && string.IsNullOrEmpty(((SapConnectorIni)pobjConnector).MsgServerGroup))
                        {
                            // Without message server data, an application server string is built.
                            // For example, host app1 with system number 00 gives /H/app1/S/3200.
                            this.mobjCon = (GuiConnection)mobjApp.OpenConnectionByConnectionString("/H/"
                                + ((SapConnectorIni)pobjConnector).AppServerAddress + "/S/32"
                                + ((SapConnectorIni)pobjConnector).SystemNumber + strSnc, null, null);
                        }
                        else
                        {
                            // Otherwise a message server string is built. For example, ms1, PRD
                            // and PUBLIC give /M/ms1/S/sapmsPRD/G/PUBLIC.
                            this.mobjCon = (GuiConnection)mobjApp.OpenConnectionByConnectionString("/M/"
                                + ((SapConnectorIni)pobjConnector).MsgServerAddress + "/S/sapms"
                                + ((SapConnectorIni)pobjConnector).MsgServerSystemName + "/G/"
                                + ((SapConnectorIni)pobjConnector).MsgServerGroup + strSnc, null, null);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            else if (pobjConnector is SapConnectorAppServer)//app server logon
            {
                this.mobjCon = (GuiConnection)mobjApp.OpenConnectionByConnectionString("/H/"
                    + ((SapConnectorAppServer)pobjConnector).AppServerAddress + "/S/32"
                    + ((SapConnectorAppServer)pobjConnector).SystemNumber + strSnc, null, null);
            }

            else//msg server logon
            {
                // Any connector that is neither an ini nor an app server connector is cast to the
                // message server type here.
                this.mobjCon = (GuiConnection)mobjApp.OpenConnectionByConnectionString("/M/"
                    + ((SapConnectorMsgServer)pobjConnector).MsgServerAddress + "/S/sapms"
                    + ((SapConnectorMsgServer)pobjConnector).MsgServerSystemName + "/G/"
                    + ((SapConnectorMsgServer)pobjConnector).MsgServerGroup + strSnc, null, null);
            }
            // Each check below releases what was opened before throwing the same
            // scripting-disabled message.
            if (mobjCon == null || mobjApp.Children.Count == 0)
            {
                CloseGuiConnection();
                throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
            }
            if (this.mobjCon.DisabledByServer || this.mobjCon.Sessions.Count == 0)
            {
                CloseGuiConnection();
                throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
            }
            // The last session of the connection, at index Count - 1, becomes the working session.
            this.mobjSession = (GuiSession)this.mobjCon.Sessions.Item(this.mobjCon.Sessions.Count - 1);

            if (this.mobjSession == null)
            {
                CloseGuiConnection();
                throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
            }
        }
        /// <summary>
        /// Creates gui connection when EP_LOGON_USING is specified as SAPGUI in R3conn_explicit.ini file 
        /// or when user wants to use Function Modules with Scripting too.
        /// </summary>
        /// <param name="pobjConnector"></param>
        /// <returns></returns>
        private bool CreateGuiConnectionForEpLogon(Talberen.Common.SapConnectorApi.SapConnector pobjConnector)
        {
            bool blnRet = false;
            SAPContext objSapCtxt = null;
            mobjLog.Debug("Attach to SapGui existing session.");
            try
            {
                // when EP_LOGON_USING is abap4calltransaction, open connector and use connector to launch a script able session
                int intReturn = 0;
                // The connection string comes from the SapConnector property, not from
                // pobjConnector.
                string sConnectionString = this.mobjConnector.ConnectionString;

                // When USE_SAPGUI=1 is missing, " USE_SAPGUI=2" is removed, " USE_SAPGUI=1" is
                // appended and the connector is closed and reopened. For example, "...
                // USE_SAPGUI=2" becomes "... USE_SAPGUI=1" before the transaction call.
                if (sConnectionString.IndexOf("USE_SAPGUI=1", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    sConnectionString = sConnectionString.Replace(" USE_SAPGUI=2", string.Empty);
                    sConnectionString += " USE_SAPGUI=1";
                    this.mobjConnector.CloseConnection(false);
                    this.mobjConnector.OpenConnection(sConnectionString);
                }
                
                objSapCtxt = new SAPContext(this.mobjConnector.SapConnectionObj);
                mobjLog.Debug("BeginABAP4_CALL_TRANSACTION start.");
                
                // Starts the transaction held in TransactionCode through the connector's
                // connection; the GUI opened by that call is then looked up below.
                objSapCtxt.BeginABAP4_CALL_TRANSACTION(out intReturn, "A", " ", this.TransactionCode, "A", null, null);
                mobjLog.Debug("BeginABAP4_CALL_TRANSACTION finish.");
                
                object objApp = null;
                // The client opened by the connector is reached through the "SAPGUI" moniker, with
                // one retry after 2 seconds.
                // Mono has no monikers: the "SAPGUI" entry is read from the running object table.
                objApp = InvokeMethod<object>(Activator.CreateInstance(Type.GetType("SapROTWr.SapROTWrapper, SapROTWr")), "GetROTEntry", new object[] { "SAPGUI" });

                if (objApp == null)
                {
                    //try to connect after sometimes
                    System.Threading.Thread.Sleep(2000);
                    objApp = InvokeMethod<object>(Activator.CreateInstance(Type.GetType("SapROTWr.SapROTWrapper, SapROTWr")), "GetROTEntry", new object[] { "SAPGUI" });
                }

                mobjLog.Debug("Bind to moniker done.");

                if (objApp == null) //scrpting not enabled
                {
                    CloseGuiConnection();
                    throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
                }

                // The scripting engine comes from the object found in the running object table; an
                // engine without any connection is treated as scripting disabled.
                this.mobjApp = InvokeMethod<GuiApplication>(objApp, "GetScriptingEngine", null);

                if (this.mobjApp == null || mobjApp.Children.Count == 0)
                {
                    CloseGuiConnection();
                    throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
                }

                // The engine's last connection is taken as the one just opened, and its last
                // session becomes the working session.
                this.mobjCon = mobjApp.Children.ElementAt(mobjApp.Children.Count - 1) as GuiConnection;

                mobjLog.Debug("this.mobjCon.Sessions.Count: " + this.mobjCon.Sessions.Count);

                if (this.mobjCon == null || this.mobjCon.DisabledByServer || this.mobjCon.Sessions.Count == 0)
                {
                    CloseGuiConnection();
                    throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
                }
                this.mobjSession = (GuiSession)this.mobjCon.Sessions.Item(this.mobjCon.Sessions.Count - 1);
                if (this.mobjSession == null)
                {
                    CloseGuiConnection();
                    throw new Exception(ResourceFiles.MyResource.IDS_ScriptingDisabled);
                }
                // blnRet turns true only after every check has passed. Because each failure
                // throws, a false value is only ever logged in the finally block and is never
                // returned.
                blnRet = true;
            }
            finally
            {
                mobjLog.Debug("Create Gui Connection for EpLogon, returns " + blnRet.ToString());
            }
            mobjLog.Debug("Return value: " + blnRet.ToString());
            return blnRet;
        }

        /// <summary>
        ///     Attached to SAPGUI.
        /// </summary>
        /// <param name="pobjConnector"></param>
        /// <returns></returns>
        private bool AttachtoSapGui(
            Talberen.Common.SapConnectorApi.SapConnector pobjConnector,
        System.Windows.Forms.Form pobjParentForm)
        {
            bool blnRetValue = false;
            // Cleared on entry so the checks below react only to errors from this call.
            _errorString = string.Empty;
            Type objGuiROTEntry = null;
            object objROTGuiApp = null;
            object objGuiApp = null;
            Dictionary<string, bool> objSessions = null;
            SessionList objSessList = null;            
            mobjLog.Debug("Attach to SapGui existing session.");
            try
            {
                //Now attach to running SapGui instance

                objGuiROTEntry = Type.GetType("SapROTWr.SapROTWrapper, SapROTWr");
                if (objGuiROTEntry != null)
                {
                    objROTGuiApp = Activator.CreateInstance(objGuiROTEntry);
                    if (objROTGuiApp != null)
                    {
                        mobjLog.Debug("SapROTWrapper object initialized.");
                        objGuiApp = InvokeMethod<object>(objROTGuiApp, "GetROTEntry", new object[] { "SAPGUI" });
                        if (objGuiApp != null)
                        {
                            mobjLog.Debug("SapGuiAuto object found from ROT.");
                            mobjApp = InvokeMethod<GuiApplication>(objGuiApp, "GetScriptingEngine", null);
                            // Success at this stage only means that a scripting engine was
                            // obtained from the running object table.
                            if (mobjApp != null && mobjApp.Children.Count >= 0)
                            {
                                mobjLog.Debug("Already opened connections found.");
                                blnRetValue = true;
                            }
                        }
                    }
                }

                // With no engine and no earlier error, the two-part user message is set, and that
                // message also skips the session listing below.
                if (blnRetValue == false && _errorString.Length == 0)
                {
                    _errorString = ResourceFiles.MyResource.IDS_ErrReadGuiSes + Environment.NewLine +
                    Environment.NewLine + ResourceFiles.MyResource.IDS_LaunchSesforFF;
                }
                if (_errorString.Length == 0)
                {
                    mobjLog.Debug("Get list of sessions.");
                    // GetSessions may set _errorString itself; an empty result returns false
                    // without showing the dialog.
                    objSessions = GetSessions(pobjConnector);
                    if (objSessions.Count == 0)
                    {
                        mobjLog.Debug("No session found.");
                        blnRetValue = false;
                    }
                    else
                    {
                        objSessList = new SessionList(objSessions);
                        objSessList.Owner = pobjParentForm;
                        // The list is shown modally, owned by the parent form; an empty
                        // SelectedSession means no session was chosen.
                        objSessList.ShowDialog();
                        if (objSessList.SelectedSession.Length > 0)
                        {
                            // SetSessionById throws when the chosen id is no longer found, and
                            // that exception leaves this method after the finally block has
                            // logged.
                            SetSessionById(objSessList.SelectedSession);
                            blnRetValue = true;
                            mobjLog.Debug("User selected a session.");
                        }
                        else
                        {
                            blnRetValue = false;
                            mobjLog.Debug("No session selected by user.");
                        }
                        objSessList = null;
                    }
                }
            }
            finally
            {
                objGuiROTEntry = null;
                objROTGuiApp = null;
                objGuiApp = null;
                objSessions = null;
                objSessList = null;
                mobjLog.Debug("Attach to SapGui existing session, returns " + blnRetValue.ToString());
            }
            return blnRetValue;
        }
        /// <summary>
        ///     Returns list of all the available GUI sessions.
        /// </summary>
        /// <param name="pobjConnector">Talberen connector object</param>
        private Dictionary<string, bool> GetSessions(Talberen.Common.SapConnectorApi.SapConnector pobjConnector)
        {
            bool blnDisabled = false;
            int intTotalGuiConnections = this.mobjApp.Children.Count;
            int intSessionCount, intSystemNumber;
            string strTemp = null;
            string strHost = null;
            string strSystem = null;
            string strClient = null;
            string strQueryMsgServerName = string.Empty;
            GuiConnection objGuiConnection = null;
            GuiSession objGuiSession = null;
            GuiSessionInfo objGuiSessionInfo = null;
            
            //Now store all the session info in a dictionary object.
            Dictionary<string, bool> objSessions = new Dictionary<string, bool>();
            //Now check how many session are opened in current GUI that match with Logon credentials.
            mobjLog.Debug("GetSessions list");
            try
            {
                strClient = pobjConnector.Client;
                strSystem = pobjConnector.SystemName;

                mobjLog.Info("-----------------------------------");
                mobjLog.Info("Information before opening Session list dialog...");
                mobjLog.Info("QueryClient = " + strClient);
                // strQueryMsgServerName is the host that sessions are matched against. It is the
                // message server address for message server logons and for ini logons without a
                // system number, and the system name otherwise.
                if (pobjConnector is SapConnectorMsgServer)
                {
                    strQueryMsgServerName = ((SapConnectorMsgServer)pobjConnector).MsgServerAddress;

                    mobjLog.Info("Msg server logon, SystemName = " + strSystem);
                }
                else if (pobjConnector is SapConnectorAppServer)
                {
                    strQueryMsgServerName = ((SapConnectorAppServer)pobjConnector).SystemName;
                    mobjLog.Info("App server logon, SystemName = " + strSystem);
                }
                else if (pobjConnector is SapConnectorIni)
                {
                    if (((SapConnectorIni)pobjConnector).SystemNumber.Length == 0)
                    {
                        strQueryMsgServerName = ((SapConnectorIni)pobjConnector).MsgServerAddress;
                        mobjLog.Info("Ini Logon > Msg server, SystemName = " + strSystem);
                    }
                    else
                    {
                        strQueryMsgServerName = ((SapConnectorIni)pobjConnector).SystemName;
                        mobjLog.Info("Ini Logon > app server, SystemName = " + strSystem);
                    }
                }
                mobjLog.Info("SapGui Application child count: " + intTotalGuiConnections.ToString());
                mobjLog.Info("---------------------------------");
                mobjLog.Info("Running Sessions List ");
                // Connections are visited in order and disabled ones are skipped. blnDisabled
                // keeps the state of the last connection visited, and only that state is used
                // after the loop.
                for (int intCounter = 1; intCounter <= intTotalGuiConnections; intCounter++)
                {
                    objGuiConnection = mobjApp.Children.ElementAt(intCounter - 1) as GuiConnection;
                    if (objGuiConnection != null)
                    {
                        blnDisabled = objGuiConnection.DisabledByServer;
                        if (blnDisabled == false)
                        {
                            intSessionCount = objGuiConnection.Children.Count;
                            if (intSessionCount == 0)
                            {
                                //Scripting is Disabled, without any opened session 
                                //SAP GUI will disable scripting engine.
                                blnDisabled = true;
                            }
                            else
                            {
                                // Only the first session's Busy flag and info decide whether the
                                // connection is listed at all. When the first session is busy,
                                // every session of that connection is left out.
                                objGuiSession = objGuiConnection.Children.Item(0) as GuiSession;
                                if (objGuiSession.Busy)
                                {
                                    mobjLog.Debug("Session is busy.");
                                }
                                else
                                {//user can only connect to non-busy sessions.
                                    objGuiSessionInfo = objGuiSession.Info;
                                    // A system number of -1 makes the message server the host to
                                    // compare; otherwise the system name is used. This host is
                                    // taken from the first session and applied to all its
                                    // siblings.
                                    intSystemNumber = (int)(objGuiSessionInfo.SystemNumber);
                                    //check there is change to not get "System Number" property successfully
                                    strHost = (intSystemNumber == -1) ? objGuiSessionInfo.MessageServer : objGuiSessionInfo.SystemName;

                                    mobjLog.Info("Session Info.System Number: "
                                        + intSystemNumber.ToString() + Environment.NewLine + "Session Info.Client: "
                                        + objGuiSessionInfo.Client + Environment.NewLine + "Session Info.SystemName: "
                                        + objGuiSessionInfo.SystemName + Environment.NewLine + "Session Info.Host: "
                                        + strHost + Environment.NewLine + Environment.NewLine);

                                    if (objGuiSessionInfo.Client.Equals(strClient, StringComparison.InvariantCultureIgnoreCase))
                                    {//only server with matching client will be displayed in the  list.
                                        //now add the first session details in the dictionary.
                                        //key is Server name + session number + client.
                                        strTemp = objGuiSessionInfo.SystemName + " (" + objGuiSessionInfo.SessionNumber.ToString()
                                            + ") (" + objGuiSessionInfo.Client + ") - " + objGuiSession.Id; //Format key

                                        // Every session of the connection is added, the first one
                                        // included. The value is true only when the system name
                                        // matches the logon and the host equals either the query
                                        // name or that session's message server. A key looks like
                                        // PRD (1) (100) - /app/con[0]/ses[0].
                                        for (int intCount = 1; intCount <= intSessionCount; intCount++)
                                        {
                                            objGuiSession = objGuiConnection.Children.Item(intCount - 1) as GuiSession;
                                            if (objGuiSession != null)
                                            {
                                                objGuiSessionInfo = objGuiSession.Info;
                                                strTemp = objGuiSessionInfo.SystemName + " (" + objGuiSessionInfo.SessionNumber.ToString()
                                                    + ") (" + objGuiSessionInfo.Client + ") - " + objGuiSession.Id; //Format key
                                                mobjLog.Debug("Add session " + strTemp + " to list");

                                                if (objGuiSessionInfo.SystemName.Equals(strSystem, StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    //Check if connected to correct Application Server.
                                                    if (strHost.Equals(strQueryMsgServerName, StringComparison.InvariantCultureIgnoreCase)
                                                        || strHost.Equals(objGuiSessionInfo.MessageServer, StringComparison.InvariantCultureIgnoreCase))
                                                    {
                                                        objSessions.Add(strTemp, true);
                                                    }
                                                    else
                                                    {
                                                        objSessions.Add(strTemp, false);
                                                    }
                                                }
                                                else
                                                {
                                                    objSessions.Add(strTemp, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The scripting-disabled message is set only when nothing was listed and the last
                // connection visited was disabled.
                if (objSessions.Count == 0)
                {
                    if (blnDisabled)
                    {
                        this._errorString = ResourceFiles.MyResource.IDS_ScriptingDisOnSrv;
                    }
                }
            }
            finally
            {
                objGuiSession = null;
                objGuiConnection = null;
                objGuiSessionInfo = null;
                strTemp = null;
                strHost = null;
                strClient = null;
                strSystem = null;
                strQueryMsgServerName = string.Empty;
            }
            if (objSessions != null)
            {
                mobjLog.Debug("GetSessions list, session count = " + objSessions.Count);
            }
            else
            {
                mobjLog.Debug("GetSessions list, session count = 0");
            }
            return objSessions;
        }
        /// <summary>
        ///     Sets the GuiSession object by GuiSession Id.
        /// </summary>
        /// <param name="strSessionID"></param>
        private void SetSessionById(string strSessionID)
        {
            GuiConnection objGuiCon = null;
            GuiSession objGuiSes = null;
            int conCount = 0; int sesCount = 0;
            try
            {
                mobjLog.Debug("Set GuiSession object based on GuiSessionId");
                //Clear Earlier sessions inforation
                mobjSession = null;
                conCount = mobjApp.Children.Count;

                for (int conCounter = 0; conCounter < conCount; conCounter++)
                {
                    objGuiCon = mobjApp.Children.ElementAt(conCounter) as GuiConnection;
                    if (objGuiCon != null && objGuiCon.DisabledByServer == false)
                    {
                        sesCount = objGuiCon.Children.Count;

                        for (int sesCounter = 0; sesCounter < sesCount; sesCounter++)
                        {
                            objGuiSes = objGuiCon.Children.Item(sesCounter) as GuiSession;

                            // The id match ignores case. On a match, the session, its connection
                            // and the connection's parent application replace the current fields.
                            if ((objGuiSes != null) && (objGuiSes.Id.Equals(strSessionID, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                mobjSession = objGuiSes;
                                mobjCon = objGuiCon;
                                mobjApp = (GuiApplication)(mobjCon.Parent);
                                break;
                            }
                        }

                        // Stops scanning connections at the first match.
                        if (mobjSession != null)
                        {
                            break;
                        }
                    }
                }
                // No match leaves mobjSession null, because it was cleared above, and the method
                // throws.
                if (mobjSession == null)
                {
                    mobjLog.Debug("Set GuiSession object, error: " + ResourceFiles.MyResource.IDS_ErrReadGuiSes);
                    //Throw exception
                    throw (new Exception(ResourceFiles.MyResource.IDS_ErrReadGuiSes));
                }
            }
            finally
            {
                strSessionID = null;
                objGuiSes = null;
                objGuiCon = null;
                mobjLog.Debug("Set GuiSession object based on GuiSessionId: success");
            }
        }
        /// <summary>
        ///     Prepares call prefix based on Child Id
        /// </summary>
        /// <param name="pobjGuiComponent">Gui Component</param>
        /// <returns>Prepared call prifix</returns>
        private static string GetCallPrefix(GuiComponent pobjGuiComponent)
        {
            string strRetcallPrefix = String.Empty;
            string strCompId = String.Empty;
            try
            {
                // A null component returns the empty string; a component without an id gives just
                // session. as the prefix.
                if (pobjGuiComponent != null)
                {
                    if (pobjGuiComponent != null && (string.IsNullOrEmpty(pobjGuiComponent.Id) == false))
                    {
                        strCompId = pobjGuiComponent.Id.ToString();
                    }
                    if (strCompId.Length > 0)
                    {
                        int pos = 0;
                        // For /app/con[0]/ses[0]/wnd[0]/usr/txtX, the next ] after ses[ closes it,
                        // and Substring(pos + 2) skips that bracket and the following slash. That
                        // leaves wnd[0]/usr/txtX. An id without ses[ is used whole.
                        pos = strCompId.IndexOf("ses[");
                        if (pos > -1)
                        {
                            pos = strCompId.IndexOf("]", pos);
                            if (pos > -1)
                            {
                                strCompId = strCompId.Substring(pos + 2);
                            }
                        }
                        strRetcallPrefix = "session" + ".findById(\"" + strCompId + "\").";
                    }
                    else
                    {
                        //This should not happen
                        strRetcallPrefix = "session" + ".";
                    }
                }
            }
            finally
            {
                strCompId = null;
            }
            return strRetcallPrefix;
        }

        /// <summary>
        ///     Reads the component description
        /// </summary>
        /// <returns>Returns prepared description</returns>
        private string ReadDescription()
        {
            string strRetValue = string.Empty;
            try
            {
                // The description reader is created once, from the connector's connection, and
                // reused for every later lookup.
                if (mobjSapDescriptions == null)
                {
                    this.mobjSapDescriptions = new SapDescriptions(this.mobjConnector.SapConnectionObj);
                }
                // Only names with a hyphen are looked up: text before the first hyphen is the
                // table and the rest the field, so RMMG1-MATNR gives RMMG1 and MATNR. Without a
                // hyphen, or when the lookup throws (logged as a warning), the empty string is
                // returned.
                int intPosition = this.GuiCtrl.Name.IndexOf("-");
                if (intPosition > -1)
                {
                    string strTable = null;
                    string strField = null;
                    strTable = this.GuiCtrl.Name.Substring(0, intPosition);
                    strField = this.GuiCtrl.Name.Substring(intPosition + 1);
                    strRetValue = this.mobjSapDescriptions.ReadDescForRecording(string.Empty, strTable, strField);
                }
            }
            catch (Exception ex)
            {
                mobjLog.Warn(ex.Message, ex);
            }
            return strRetValue;
        }

        /// <summary>
        ///     Sets ToolBar text.
        /// </summary>
        /// <param name="pobjContextMenu"></param>
        private void SetToolBarText(GuiContextMenu pobjContextMenu)
        {
            // Searches a context menu tree depth first for the leaf whose name, quoted, equals
            // FixedValue ignoring case. It copies that leaf's text into Description, or the
            // tooltip when the text is empty.
            GuiContextMenu objCtxMenu = null;
            mobjLog.Debug("Set field description for context menu controls, recursive method");
            try
            {
                for (int rowCounter = 0; rowCounter < pobjContextMenu.Children.Count; rowCounter++)
                {
                    objCtxMenu = (pobjContextMenu.Children.ElementAt(rowCounter)) as GuiContextMenu;
                    if (objCtxMenu != null)
                    {
                        if ((objCtxMenu.Children.Count) > 0)
                        {
                            // Submenus are searched recursively; a match found deeper fills
                            // Description, and the check below then ends each outer level.
                            SetToolBarText(objCtxMenu);
                        }
                        else if (objCtxMenu.Name != null &&
                            _guiCtrl.FixedValue.Equals("\"" + objCtxMenu.Name + "\"", StringComparison.InvariantCultureIgnoreCase))
                        {
                            //Look at tool tip field
                            _guiCtrl.Description = objCtxMenu.Text;
                            if (_guiCtrl.Description.Length == 0)
                            {
                                _guiCtrl.Description = objCtxMenu.Tooltip;
                            }
                            return;
                        }
                        // A non-empty Description stops this level. This also happens after the
                        // first item when Description was already non-empty on entry.
                        if ((_guiCtrl.Description.Length) > 0)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                mobjLog.Debug("Set field description for context menu controls, recursive method: success");
                objCtxMenu = null;
            }
        }

        private void SetScreenInfo()
        {
            string strRoot = null;
            int pos = 0; int pos1 = 0;
            _guiCtrl.ScreenDescription = string.Empty;

            mobjLog.Debug("Set recoreded screen description");

            // The window root is the id up to the slash after /wnd, matched ignoring case, so
            // /app/con[0]/ses[0]/wnd[0]/usr/txtX gives /app/con[0]/ses[0]/wnd[0]. An id without
            // /wnd leaves ScreenDescription empty.
            pos = _guiCtrl.ID.IndexOf("/WND", StringComparison.InvariantCultureIgnoreCase);
            if (pos > -1)
            {
                pos1 = _guiCtrl.ID.IndexOf("/", pos + 1, StringComparison.InvariantCultureIgnoreCase);
                if (pos1 == -1)
                {
                    strRoot = _guiCtrl.ID;
                }
                else
                {
                    strRoot = _guiCtrl.ID.Substring(0, pos1);
                }
                // A failed Text read yields null through the reflection helper and leaves
                // ScreenDescription empty.
                object oVal = GetPropertyValueUsingReflection<object>(mobjSession.FindById(strRoot, null),
                    "Text", null);
                if (oVal != null)
                {
                    _guiCtrl.ScreenDescription = oVal.ToString();
                }
            }
            mobjLog.Debug("Set recoreded screen description: success, " + _guiCtrl.ScreenDescription);

        }

        private string CheckAndReplaceControlId(string pstrControlId)
        {
            string strRetValue = string.Empty;
            // Returns the input with the first matching fragment replaced by its column 2 value,
            // or the empty string when nothing matches; callers take the empty string as the
            // signal to rethrow. The input may be a whole statement or just an id, since plain
            // substring replacement handles both.
            if (this._listOfAlternativeControlIds != null && this._listOfAlternativeControlIds.Length > 0)
            {
                for (int i = 0; i < this._listOfAlternativeControlIds.Length; i++ )
                {                   
                    if (pstrControlId.IndexOf(this._listOfAlternativeControlIds[i][1].ToString(), StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        strRetValue = pstrControlId.Replace(this._listOfAlternativeControlIds[i][1].ToString(), this._listOfAlternativeControlIds[i][2].ToString());
                        break;
                    }
                }                
            }
            return strRetValue;
        }
        private string GetMessageParameter(StatusMsgParameter objParameter)
        {
            string strRetVal = string.Empty;
            // Loops only to retry: a COM failure with the listed error code pumps window messages,
            // waits 200 ms and reads again, with no limit on attempts. Any other COM error ends
            // the loop with the empty string.
            while (true)
            {
                try
                {
                    //Most of the time Status Message Bar Message Type is not populasted, ejob Server need this value always.
                    if (objParameter == StatusMsgParameter.MessageType)
                    {
                        strRetVal = mobjGuiStatusBar.MessageType.Trim();

                    }
                    else if (objParameter == StatusMsgParameter.MessageId)
                    {
                        strRetVal = mobjGuiStatusBar.MessageId.Trim();
                    }
                    else if (objParameter == StatusMsgParameter.MessageNumber)
                    {
                        strRetVal = mobjGuiStatusBar.MessageNumber.Trim();
                    }
                    else if (objParameter == StatusMsgParameter.MessageText)
                    {
                        strRetVal = mobjGuiStatusBar.Text.Trim();
                    }
                }
                catch (COMException exc)
                {
                    if (exc.ErrorCode == -2147483638)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(200);
                    }
                    else
                    {
                        break;
                    }
                    continue;
                }
                break;
            }
            return strRetVal;
        }
        private void ReleaseSapGuiObjects()
        {
            mobjLog.Debug("Release Sap gui objects");

            try
            {
                // Each COM wrapper is released until its count reaches zero. ReleaseComObject
                // returns 0 for objects that are not COM objects, so these loops also end for
                // those.
                if (mobjGuiStatusBar != null)
                {
                    do
                    {
                    } while (ReleaseComObject(mobjGuiStatusBar) > 0);
                }
            }
            catch (System.Exception exc)
            {
                mobjLog.Warn("Exception while releasing statusbar object", exc);
            }
            try
            {
                // The session is closed only while the connection still has children; a failure is
                // logged as a warning and releasing continues.
                if (mobjCon != null && mobjCon.Children.Count > 0)
                {
                    mobjCon.CloseSession(mobjSession.Id);
                }
            }
            catch (System.Exception exc)
            {
                mobjLog.Warn("Exception while closing session", exc);
            }

            // Session, connection and application are released in that order, child before parent.
            // The fields keep their references after release.
            if (mobjSession != null)
            {
                do
                {
                } while (ReleaseComObject(mobjSession) > 0);
            }

            if (mobjCon != null)
            {
                do
                {
                } while (ReleaseComObject(mobjCon) > 0);
            }

            if (mobjApp != null)
            {
                do
                {
                } while (ReleaseComObject(mobjApp) > 0);

            }
            // Forces a collection and waits for finalizers, so wrappers released above are cleaned
            // up before the method returns.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            mobjLog.Debug("Release Sap gui objects: success");
        }
        /// <summary>
        ///     Invokes method using reflection
        /// </summary>
        /// <typeparam name="T">Type of return value</typeparam>
        /// <param name="pObject">GUI Object</param>
        /// <param name="pstrMethodName">GUI method name</param>
        /// <param name="pParameters">Parameters passed to GUI method</param>
        /// <returns></returns>
        private static T InvokeMethod<T>(Object pObject, string pstrMethodName, object[] pParameters)
        {
            mobjLog.Debug("InvokeMethod(): " + pstrMethodName);
            T objRetValue;
            objRetValue = default(T);
            try
            {
                // Late-bound call by name. Any exception, including a failed cast to T, is
                // swallowed and default(T) is returned, so callers test the result for null.
                objRetValue = (T)pObject.GetType().InvokeMember(pstrMethodName, BindingFlags.InvokeMethod, null, pObject, pParameters);
            }
            catch
            { }
            mobjLog.Debug("InvokeMethod(): success");
            return objRetValue;
        }
        /// <summary>
        ///     Releases a COM object; the managed objects that stand in for SAP GUI under Mono hold no
        ///     COM reference, and 0 is returned for them.
        /// </summary>
        private static int ReleaseComObject(object pobjComObject)
        {
            // Returns the remaining reference count, which the release loops use to stop.
            return Marshal.IsComObject(pobjComObject) ? Marshal.ReleaseComObject(pobjComObject) : 0;
        }
        /// <summary>
        ///     Gets a property value using reflection
        /// </summary>
        /// <typeparam name="T">Type of return value</typeparam>
        /// <param name="pObject">GUI Object</param>
        /// <param name="pstrPropName">GUI property name</param>
        /// <param name="pParameters">Parameters passed to GUI property</param>
        /// <returns></returns>
        private static T GetPropertyValueUsingReflection<T>(GuiComponent pObject, string pstrPropName, object[] pParameters)
        {
            mobjLog.Debug("GetPropertyValueUsingReflection, property: " + pstrPropName);
            T objRetValue;
            objRetValue = default(T);
            try
            {
                // Reads a property by name. Any error gives default(T), which is null for string
                // callers and false for bool callers.
                objRetValue = (T)((object)pObject).GetType().InvokeMember(pstrPropName, BindingFlags.GetProperty,
                    null, pObject, pParameters);
            }
            catch
            { }
            mobjLog.Debug("GetPropertyValueUsingReflection: success");
            return objRetValue;
        }
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Managed helpers are released only on the Dispose() path; both paths then release
                // the SAP GUI objects and set the flag.
                if (disposing)
                {
                    // Clear all property values that maybe have been set
                    // when the class was instantiated
                    this.mobjScriptControl = null;
                    if (this.mobjSapDescriptions != null)
                    {
                        this.mobjSapDescriptions.Dispose();
                        this.mobjSapDescriptions = null;
                        this._listOfAlternativeControlIds = null;
                    }
                }
                // Clean up unmanaged objects
                this.ReleaseSapGuiObjects();
                // Indicate that the instance has been disposed.
                disposed = true;
            }
        }
        /// <summary>
        /// Returns the next row to fill for a recorded table command, choosing the ALV grid logic
        /// or the table control logic.
        /// </summary>
        internal int GetNextRowOfGuiComponent(Stack pstkIndexedControl,
            int pintOldRowIndex, string pstrVbsCommand, string pstrIndexCtrlId)
        {
            mobjLog.Debug("Entering, get next available row of Gui component");
            int intRow = pstrVbsCommand.IndexOf("\")."); int intRetValue = -1;
            //Component Id alwase start with "Session. wherease pstrVbsCommand
            //starts with spaces.So GuiComponentId = starting from index 2 
            //untill Index pstrVbsCommand.Substring(2, intRow - 2);
            string strComponentId = pstrVbsCommand.Substring(2, intRow - 2).Trim();
            GuiComponent objGuiComponent = null;
            //Every loop starts at the bottom of the table.
            if (pstkIndexedControl.Count == 0)
            {
                // The component is looked up only while no row state is stacked. Otherwise
                // objGuiComponent stays null and the table control path is taken directly.
                try
                {
                    objGuiComponent = mobjSession.FindById(strComponentId, null);
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
                    {
                        string strNewCmd = CheckAndReplaceControlId(strComponentId);

                        if (strNewCmd.Length > 0)
                        {
                            objGuiComponent = mobjSession.FindById(strNewCmd, null);
                            strComponentId = strNewCmd;
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            if (objGuiComponent != null)
            {
                // A GuiShell is treated as an ALV grid, which gets a row inserted at its end
                // instead of reusing screen rows.
                if (objGuiComponent.Type.Equals("GuiShell"))
                {//this is ALV-Grid
                    //Grid do not have rows that can be reused
                    intRetValue = this.GetNextRowOfAlvGrid(strComponentId);
                    return intRetValue;
                }
            }
            intRetValue = this.GetNextRowOfTableControl(pstkIndexedControl,
                pintOldRowIndex, strComponentId, pstrIndexCtrlId);
            mobjLog.Debug("Exiting, get next available row of Gui component, returns " + intRetValue.ToString());
            return intRetValue;
        }

        internal int GetNextRowOfTableControl(Stack pstkIndexedControl, int pintOldRowIndex, string strComponentId, string pstrIndexCtrlId)
        {
            mobjLog.Debug("Get next available row of table or grid");
            // Each stack entry holds four values, written by the push below: the caller's old row
            // index, the row returned, the visible row count and the scroll position.
            int intRetValue = -1;
            ArrayList arrRowInfo = null;
            //AAP Array is >> 
            //(0) = Old Index,
            //(1) = New Index,
            //(2) = Visible Row Count,
            //(3) = Vertical Scroll Position
            //When index reaches the end of the table, an Enter will be done.
            //so at that time, oldindex(previous screen index) and 
            //newIndex(index after pressing enter)will be different.
            int intLocalOldIndex = -1; int intLocalNewIndex = -1;
            int intVisibleRowCount = 0; int intVerticalScrollPosLocal = 0;
            string strFindVal = string.Empty; GuiTableControl objTableControl = null;
            //Every loop starts at the bottom of the table. 
            if (pstkIndexedControl.Count == 0)
            {
                try
                {
                    objTableControl = ((GuiComponent)(this.mobjSession.FindById(strComponentId,
                           null))).Parent as GuiTableControl;
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
                    {
                        string strNewCmd = CheckAndReplaceControlId(strComponentId);

                        if (strNewCmd.Length > 0)
                        {
                            objTableControl = ((GuiComponent)(this.mobjSession.FindById(strNewCmd, null))).Parent as GuiTableControl; 
                            strComponentId = strNewCmd;
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
                // A component whose parent is not a table control returns -1 and pushes nothing.
                if (objTableControl != null)
                {//If the child control is table control
                    intVisibleRowCount = objTableControl.VisibleRowCount;
                    //This will start searching field fillable blank row in a table control 
                    //from the bottom and come up.
                    intRetValue = this.FindRowInTableControlFromBottom(strComponentId,
                        pstrIndexCtrlId, string.Empty, 0, ref intVerticalScrollPosLocal);
                }
                else
                {
                    return intRetValue;
                }
            }
            //If table control is indexed for the previous lines.
            else//Reuse objects.
            {
                try
                {
                    objTableControl = ((GuiComponent)(this.mobjSession.FindById(strComponentId, null))).Parent
                        as GuiTableControl;
                    if (objTableControl == null)
                    {
                        return intRetValue;
                    }
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
                    {
                        string strNewCmd = CheckAndReplaceControlId(strComponentId);

                        if (strNewCmd.Length > 0)
                        {
                            objTableControl = ((GuiComponent)(this.mobjSession.FindById(strNewCmd, null))).Parent as GuiTableControl; 
                            strComponentId = strNewCmd;
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
                // The entry's first value is read into intLocalNewIndex and its second into
                // intLocalOldIndex, following the push order below.
                arrRowInfo = (ArrayList)pstkIndexedControl.Peek();
                int.TryParse(arrRowInfo[0].ToString(), out intLocalNewIndex);
                int.TryParse(arrRowInfo[1].ToString(), out intLocalOldIndex);
                int.TryParse(arrRowInfo[2].ToString(), out intVisibleRowCount);
                int.TryParse(arrRowInfo[3].ToString(), out intVerticalScrollPosLocal);
                //If row index can be increamented
                if (pintOldRowIndex != intLocalNewIndex) //Current iteration still working with a data about the last row.
                {
                    //Later off. This row is exausted.
                    pstkIndexedControl.Pop();                    
                    // A different old row index means the stored row is used up: the entry is
                    // popped and the next row is returned. When the index is unchanged,
                    // intRetValue stays -1, which is returned with the stack untouched.
                    intRetValue = intLocalOldIndex + 1;
                }
            }

            if (pintOldRowIndex != intLocalNewIndex)//This time a manual enter is needed, because last blank row is reached.
            {
                // A row past the visible area scrolls the table down one line and returns the last
                // visible row. For example, with 10 visible rows and stored row 9, the new row 10
                // moves scroll position 3 to 4 and returns 9.
                if (intRetValue >= intVisibleRowCount)
                {
                    // previous method may not work any more because the table sometimes may exceeds maximum value of int.Browser Error
                    int intTmpId = strComponentId.LastIndexOf(',');

                    if (intTmpId > -1)
                    {
                        // The row part of the id is replaced by the last visible row, so
                        // txtF[1,12] with 10 visible rows becomes txtF[1,9] for the lookup.
                        strComponentId = strComponentId.Substring(0, intTmpId + 1) + (intVisibleRowCount - 1).ToString() + "]";
                    }

                    objTableControl = ((GuiComponent)(this.mobjSession.FindById(strComponentId, null))).Parent as GuiTableControl;

                    if (objTableControl != null)
                    {
                        objTableControl = this.mobjSession.FindById(objTableControl.Id, null) as GuiTableControl;

                        intVerticalScrollPosLocal = intVerticalScrollPosLocal + 1;
                        //Position of scrollbar will depend on the number of rows in the table control and 
                        //not number of rows visible.
                        objTableControl.VerticalScrollbar.Position = intVerticalScrollPosLocal;

                        intRetValue = intVisibleRowCount - 1; //At the top;
                    }
                }
            }
            else
            {//Make changes only on index remains same and index exceeds the bottom.
                //Error case: Index exceeds visible rows case.
                //Do not set scroll pos here.
                if (intRetValue >= intVisibleRowCount)
                {
                    // The result is clamped to the last visible row without scrolling.
                    intRetValue = intVisibleRowCount - 1; //At the bottom;
                }
            }

            // A new entry is pushed only when the stack is empty, either on the first call or
            // right after a pop.
            if (pstkIndexedControl.Count == 0)
            {
                arrRowInfo = new ArrayList();
                arrRowInfo.Add(pintOldRowIndex);
                arrRowInfo.Add(intRetValue);
                arrRowInfo.Add(intVisibleRowCount);
                arrRowInfo.Add(intVerticalScrollPosLocal);
                pstkIndexedControl.Push(arrRowInfo);
            }
            mobjLog.Debug("Get next available row of table or grid, row number, returns " + intRetValue.ToString());
            return intRetValue;
        }

        internal int GetNextRowOfAlvGrid(string strComponentId)
        {
            //This is a ALV grid case
            int intRetValue = -1;
            GuiGridView objGridControl = (((GuiComponent)(this.mobjSession.FindById(strComponentId,
                   null))) as GuiGridView);
            mobjLog.Debug("Found ALVGrid.");
            // The new row goes at index RowCount, so a grid with 5 rows inserts at 5 and returns
            // 5.
            intRetValue = objGridControl.RowCount;
            objGridControl.InsertRows(intRetValue.ToString());
            ReleaseComObject(objGridControl);
            mobjLog.Debug("Get next available row of table or grid, row number, returns " + intRetValue.ToString());
            return intRetValue;
        }
        internal int FindNextRowOfGuiComponent(string pstrFindInColumn,
            string strFindOperator, string strFindOperand1, string strFindOperand2,
            bool pblnFindAll, int pintStartRow, int pintOldRowIndex)
        {
            mobjLog.Debug("Entering, get next available row of Gui component");
            int intRetValue = -1;
            string strComponentId = null;
            //pstrFindOperand is showing the control id for which method should be executed.
            //control id will be prefixed by : caracter
            string[] arrFindIdArray = pstrFindInColumn.Split('|');
            strComponentId = arrFindIdArray[0];
            strComponentId = strComponentId.Substring(1, strComponentId.Length - 1).Trim(); //pstrFindOperand starts from :
            pstrFindInColumn = arrFindIdArray[1].Trim(); //Actual column id extracted.

            GuiComponent objGuiComponent = null;
            objGuiComponent = mobjSession.FindById(strComponentId, null);
            // GuiShell components are searched as ALV grids by column name. Anything else goes to
            // the table control search, which returns -1 unless the id names a table control.
            if (objGuiComponent != null && objGuiComponent.Type.Equals("GuiShell"))
            {//this is ALV-Grid
                //Grid do not have rows that can be reused
                intRetValue = this.FindRowInAlvGrid(strComponentId, pstrFindInColumn, strFindOperator,
                    strFindOperand1, strFindOperand2,
                    pintStartRow, pintOldRowIndex);
            }
            else
            {
                int intVScroll = -1;//No need for this parameter for this mode.
                intRetValue = this.FindRowInTableControl(strComponentId, pstrFindInColumn, strFindOperator,
                    strFindOperand1, strFindOperand2, pblnFindAll, pintStartRow, pintOldRowIndex, ref intVScroll);
            }
            mobjLog.Debug("Exiting, get next available row of Gui component, returns " + intRetValue.ToString());
            return intRetValue;

        }

        internal bool VerifyText(SAPContext.BDCDATAStructure pobjBDCDATAGsStructure)
        {
            bool blnRetValue = false;
            // Reads and trims the Text of the component named by LhsOperand, then tests it with
            // the structure's operator and operands. For example, text " 42 " with operator > and
            // operand 40 gives true.
            GuiComponent objGuiComponent = mobjSession.FindById(pobjBDCDATAGsStructure.LhsOperand, null);
            string strText = GetPropertyValueUsingReflection<string>(objGuiComponent,
                    "Text", null);
            strText = strText.Trim();
            blnRetValue = this.EvaluateCondition(pobjBDCDATAGsStructure.IfOperator, strText,
                pobjBDCDATAGsStructure.IfRhsOperand1, pobjBDCDATAGsStructure.IfRhsOperand2);
            return blnRetValue;
        }



        private int FindRowInTableControlFromBottom(string pstrComponentId, string pstrFindInColumn,
            string pstrFindWhat, int pintStartRow, ref int pintVScrollPos)
        {
            int intRow = pintStartRow; int intVisibleRowCount = 0; string strFindVal = string.Empty;
            GuiComponent objGuiComponent = mobjSession.FindById(pstrComponentId, null);
            GuiTableControl objTableControl = objGuiComponent as GuiTableControl;
            // Only a cell id is handled: when pstrComponentId names the table control itself,
            // nothing is scanned and pintStartRow is returned.
            if (objTableControl == null) //For following tables
            {
                objTableControl = ((GuiComponent)objGuiComponent).Parent as GuiTableControl;
                if (objTableControl != null)
                {
                    mobjLog.Debug("Found table control.");
                    objGuiComponent = null;
                    string strActualCtrlID = string.Empty;
                    pintVScrollPos = 0;
                    intVisibleRowCount = objTableControl.VisibleRowCount;
                    strActualCtrlID = objTableControl.Id;
                    //Start from the last screen row and come upward because the first blank row encountered
                    //from the bottom means that the name is the last name.
                    for (int intRowCount = objTableControl.RowCount; intRowCount >= 0; intRowCount--)
                    {
                        pintVScrollPos = intRowCount - intVisibleRowCount;
                        string strTemp = string.Empty;
                        try
                        {
                            if (pintVScrollPos >= 0) //pintVScrollPos = 0 case? means that vscrollposition = 0
                            {
                                objTableControl = mobjSession.FindById(strActualCtrlID, null) as GuiTableControl;
                                objTableControl.VerticalScrollbar.Position = pintVScrollPos;
                                strTemp = pstrFindInColumn +
                                    "," + (intVisibleRowCount - 1).ToString() + "]";
                                objGuiComponent = mobjSession.FindById(strTemp, null);
                            }
                            //if pintVScrollPos < 0 happens when intRowCount < visible rows
                            //othervise pintvScrollPos can not be less than 0 because of the loop condition
                            //means whenever a table control is smaller
                            else
                            {
                                // For a table shorter than the visible area no scrolling is done:
                                // with RowCount 5, rows 5 down to 0 are read directly. The first
                                // filled row 2 returns 3.
                                strTemp = pstrFindInColumn + "," + intRowCount.ToString() + "]";
                                objGuiComponent = mobjSession.FindById(pstrFindInColumn + "," + intRowCount.ToString() + "]", null);
                            }
                        }
                        catch (COMException ex)
                        {
                            if (ex.ErrorCode == -2146827669 || ex.ErrorCode == 619)
                            {
                                string strNewCmd = CheckAndReplaceControlId(strTemp);

                                if (strNewCmd.Length > 0)
                                {
                                    objGuiComponent = mobjSession.FindById(strNewCmd, null);
                                }
                                else
                                {
                                    throw ex;
                                }
                            }
                            else
                            {
                                throw ex;
                            }
                        }
                        strFindVal = GetPropertyValueUsingReflection<string>(objGuiComponent,
                        "Text", null);
                        // A cell made only of underscores counts as blank, because pstrFindWhat is
                        // empty once the underscores are replaced and the text trimmed.
                        pstrFindWhat = strFindVal.Replace('_', ' ').Trim();
                        strFindVal = strFindVal.Trim();
                        //Using _ on last  field avoids considering numbers in last row.
                        if (!(string.IsNullOrEmpty(strFindVal)) && !(string.IsNullOrEmpty(pstrFindWhat)))
                        {
                            if (pintVScrollPos >= 0)
                            {
                                objTableControl = mobjSession.FindById(strActualCtrlID, null) as GuiTableControl;
                                pintVScrollPos = objTableControl.VerticalScrollbar.Position + 1;
                                objTableControl.VerticalScrollbar.Position = pintVScrollPos;
                                intRow = intVisibleRowCount - 1;
                                break;
                            }
                            else
                            {
                                //does not visible rows yet.
                                //Avoid one row deusion
                                intRow = intRowCount + 1;
                                pintVScrollPos = 0;
                                break;
                            }
                        }
                        else
                        {
                            ReleaseComObject(objGuiComponent);
                            objGuiComponent = null;
                            if (objTableControl != null)
                            {
                                ReleaseComObject(objTableControl);
                                objTableControl = null;
                            }
                        }
                    }
                }
            }
            // When no filled row is found, intRow keeps pintStartRow; only a start of -1 is turned
            // into 0.
            if (intRow == -1)
            {
                intRow = 0;
            }
            return intRow;
        }
        private int FindRowInTableControl(string pstrTableId, string pstrFindInColumn,
            string strFindOperator, string strFindOperand1, string strFindOperand2,
            bool pblnFindAll, int pintStartRow, int pintOldRowIndex, ref int pintVScrollPos)
        {
            int intReturnvalue = -1; int intVisibleRowCount = 0; int intCounter = -1;
            string strValue = string.Empty; bool blnIsFound = false;
            GuiComponent objGuiComponent = mobjSession.FindById(pstrTableId, null);
            GuiTableControl objTableControl = objGuiComponent as GuiTableControl;
            // A pstrTableId that is not a table control skips the search and returns -1.
            if (objTableControl != null)
            {
                mobjLog.Debug("Found table control.");
                GuiComponent objCurrentChild = null;
                pintVScrollPos = 0;
                intVisibleRowCount = objTableControl.VisibleRowCount;
                string strActualCtrlID = objTableControl.Id;
                //Sometimes the index passed in find inColumn is out of bounds with the id
                //print this foemat ses[0]/wnd[0]/usr/tblSAPMZUPIEL/ctxtZTRIP_UPI_ELEMS-FROMNU[2,*]
                //That is why we remove the column part from the id
                pstrFindInColumn = pstrFindInColumn.Substring(0, pstrFindInColumn.IndexOf(','));

                int intNoOfRows = objTableControl.RowCount;
                // The screen row starts at pintStartRow modulo the visible count. A start of -1
                // gives -1 here, so it is reset to 0 just below.
                int intFirstVisibleRow = pintStartRow % intVisibleRowCount;                

                if (pintStartRow == -1)
                {
                    intFirstVisibleRow = 0;
                }
                
                if (pintStartRow >= intVisibleRowCount)//pintStartRow should also be the 
                {//case : pintStartRow >= intVisibleRowCount
                    if (objTableControl.VerticalScrollbar.Position == 0)
                    {
                        // if 0 <= pintStartRow <= majorStepI, i.e. 0 <= pintStartRow <= 4
                        // if 5 <= pintStartRow <= 9, i.e. round down to 0
                        // if 10 <= pintStartRow <= 14, i.e. round down to 10
                        objTableControl.VerticalScrollbar.Position = (pintStartRow / intVisibleRowCount) * intVisibleRowCount;
                    }
                    else
                    {
                        if ((objTableControl.VerticalScrollbar.Position + intVisibleRowCount) < (intNoOfRows - 1))
                        {
                            objTableControl.VerticalScrollbar.Position = objTableControl.VerticalScrollbar.Position + intVisibleRowCount;
                        }
                        else
                        {
                            objTableControl.VerticalScrollbar.Position = objTableControl.VerticalScrollbar.Position
                                + (intNoOfRows - (objTableControl.VerticalScrollbar.Position + intVisibleRowCount));
                        }
                        // After paging from a non-zero position, counting and reading restart at
                        // screen row 0, so the page-turn check below is relative to the new page.
                        pintStartRow = 0;
                        intFirstVisibleRow = 0;
                    }
                }
                if (pblnFindAll == false)
                {
                    // When pblnFindAll is false the scroll position returns to 0 after the paging
                    // above, while the counter and screen row keep the values derived from
                    // pintStartRow.
                    objTableControl.VerticalScrollbar.Position = 0;
                }

                //do search here.
                //Top - left 
                //Indexing of recordsets starts at 1.
                intCounter = pintStartRow; ;
                while (intCounter < intNoOfRows)
                {
                    objCurrentChild = mobjSession.FindById(pstrTableId + "/" + pstrFindInColumn + "," + intFirstVisibleRow.ToString() + "]", null);

                    // Check boxes are compared through their selected flag as the text True or
                    // False; other cells are compared through their trimmed Text.
                    if (objCurrentChild.Type.Equals("GuiCheckBox", StringComparison.InvariantCultureIgnoreCase))
                    {
                        bool bRet = GetPropertyValueUsingReflection<bool>(objCurrentChild,
                    "selected", null);
                        strValue = bRet.ToString();
                    }
                    else
                    {
                        strValue = GetPropertyValueUsingReflection<string>(objCurrentChild,
                    "Text", null);
                        strValue = strValue.Trim();
                    }
                    if (EvaluateCondition(strFindOperator, strValue, strFindOperand1, strFindOperand2))
                    {
                        // If we found the value, store the value at current screen scroll position
                        // to be captured in the excel log, and exit out of the for loop
                        intReturnvalue = intFirstVisibleRow;
                        blnIsFound = true;
                        break;
                    }

                    // When go to a new scroll screen, we need to refresh objTableControl
                    if (intCounter > 0 && intCounter % intVisibleRowCount == (intVisibleRowCount - 1))
                    {           
                        objTableControl = mobjSession.FindById(pstrTableId, null) as GuiTableControl;
                        int pintPreviousVerticalScrollPos = objTableControl.VerticalScrollbar.Position;

                        objTableControl.VerticalScrollbar.Position = objTableControl.VerticalScrollbar.Position
                               + intVisibleRowCount;
                        objTableControl = mobjSession.FindById(pstrTableId, null) as GuiTableControl;
                        if (objTableControl.VerticalScrollbar.Position == pintPreviousVerticalScrollPos)
                        {
                            // it is the last scroll screen
                            // Reset vertical scroll position back to 0, i.e. back to the first page of the grid
                            objTableControl.VerticalScrollbar.Position = 0;
                            break;
                        }
                        else
                        {
                            // Set to -1 so the increment below makes the next read start at screen
                            // row 0 of the new page.
                            intFirstVisibleRow = -1;                            
                        }
                    }
                    ReleaseComObject(objCurrentChild);
                    objCurrentChild = null;
                    if (objTableControl != null)
                    {
                        ReleaseComObject(objTableControl);
                        objTableControl = null;
                    }                    
                    intCounter = intCounter + 1;
                    intFirstVisibleRow = intFirstVisibleRow + 1;
                }

            }

            if (blnIsFound == false)
            {
                intReturnvalue = -1;
            }
            return intReturnvalue;
        }
        private int FindRowInAlvGrid(string pstrGridId,
            string pstrFindInColumn, string strFindOperator, string strFindOperand1,
            string strFindOperand2, int pintStartRow, int pintOldRowIndex)
        {
            mobjLog.Debug("Find in ALVGrid.");
            int intCounter = pintStartRow;
            GuiGridView objGridControl = (((GuiComponent)(this.mobjSession.FindById(pstrGridId,
                   null))) as GuiGridView);
            //Returns on rows that are not stale.
            int intNoOfRows = objGridControl.RowCount;
            string strColValue = null;
            // Returns the first row at or after pintStartRow whose cell in the given column meets
            // the condition. For example, 4 rows with a match at row 2 return 2; reaching the end,
            // or starting at or past RowCount, returns -1.
            for (; intCounter < intNoOfRows; intCounter++)
            {
                strColValue = objGridControl.GetCellValue(intCounter, pstrFindInColumn);
                if (this.EvaluateCondition(strFindOperator, strColValue,
                    strFindOperand1, strFindOperand2))
                {
                    break;
                }
            }
            ReleaseComObject(objGridControl);
            if (intCounter >= intNoOfRows)
            {//Blank row means no rows exists. count = 0 case.
                intCounter = -1;
            }
            mobjLog.Debug("Get next available row of table or grid, row number, returns " + intCounter.ToString());
            return intCounter;
        }



        private void AddRowInAlvGrid(int pintRetValue, string pstrComponentId)
        {
            // Inserts a row at the given index only when the component is a grid view; other
            // components are left unchanged.
            object objAlvGrid = mobjSession.FindById(pstrComponentId, null);
            if (objAlvGrid != null)
            {
                GuiGridView objGridView = objAlvGrid as GuiGridView;
                if (objGridView != null)
                {
                    objGridView.InsertRows(pintRetValue.ToString());
                    ReleaseComObject(objGridView);
                }
            }
        }
        private void AddRowInTableControl()
        {
            //There is no method to add row in the table control.
        }

        /// <summary>
        ///     Evaluates conditions
        /// </summary>
        /// <param name="pstrIfOperator">IfOperator</param>
        /// <param name="pstrLhsOperand">Lha Operand</param>
        /// <param name="pstrRhsOperand">Rha Operand1</param>
        /// <param name="pstrRhsOperand2">Rha Operand2</param>
        /// <returns>Returns result of evaluation</returns>
        private bool EvaluateCondition(string pstrIfOperator, string pstrLhsOperand, 
            string pstrRhsOperand, string pstrRhsOperand2)
        {
            bool blnFound = false;
            mobjLog.Debug("Evaluating operator in If condition");
            switch (pstrIfOperator)
            {
                case "=":
                case "<>":
                    {
                        //First try literal string comparison.
                        blnFound = pstrLhsOperand.Equals(pstrRhsOperand, StringComparison.OrdinalIgnoreCase);
                        if (blnFound == false)
                        {//Now, check if the values are numeric and compare.
                            double dblLhsOperand;
                            double dblRhsOperand;
                            double.TryParse(pstrLhsOperand, out dblLhsOperand);
                            double.TryParse(pstrRhsOperand, out dblRhsOperand);
                            if (dblLhsOperand != 0.0 && dblRhsOperand != 0.0)
                            {
                                blnFound = (dblLhsOperand == dblRhsOperand);
                            }
                        }
                        if (pstrIfOperator == "<>")
                        {
                            blnFound = !blnFound;
                        }
                        break;
                    }
                case ">":
                case ">=":
                case "<":
                case "<=":
                case "{BETWEEN}":
                case "{FROM_TO}":
                    {
                        try
                        {
                            double dblLhsOperand;
                            double dblRhsOperand;
                            double dblRhsOperandSecond;
                            // Both sides are parsed with Double.Parse in the current culture. Any
                            // parse failure, including a missing second operand for the range
                            // forms, is logged and leaves the result false.
                            dblLhsOperand = Double.Parse(pstrLhsOperand);
                            dblRhsOperand = Double.Parse(pstrRhsOperand);
                            switch (pstrIfOperator)
                            {
                                case ">":
                                    blnFound = dblLhsOperand > dblRhsOperand;
                                    break;
                                case ">=":
                                    blnFound = dblLhsOperand >= dblRhsOperand;
                                    break;
                                case "<":
                                    blnFound = dblLhsOperand < dblRhsOperand;
                                    break;
                                case "<=":
                                    blnFound = dblLhsOperand <= dblRhsOperand;
                                    break;
                                // BETWEEN excludes both bounds and FROM_TO includes them: for 10
                                // with bounds 10 and 20, BETWEEN gives false and FROM_TO gives
                                // true.
                                case "{BETWEEN}":
                                    dblRhsOperandSecond = Double.Parse(pstrRhsOperand2);
                                    blnFound = (dblLhsOperand > dblRhsOperand) && (dblLhsOperand < dblRhsOperandSecond);
                                    break;
                                case "{FROM_TO}":
                                    dblRhsOperandSecond = Double.Parse(pstrRhsOperand2);
                                    blnFound = dblLhsOperand >= dblRhsOperand && dblLhsOperand <= dblRhsOperandSecond;
                                    break;
                            }
                        }
                        catch
                        {
                            mobjLog.Warn("Exception found while manuplating operators and operands");
                        }
                        break;
                    }
                case "{BLANK}":
                    {
                        // Blank means length zero. Callers trim the values they read first, so a
                        // cell holding only spaces counts as blank.
                        blnFound = (pstrLhsOperand.Length == 0) ? true : false;
                        break;
                    }
                // This operator is matched without braces, unlike the other word operators.
                case "NOT_BLANK":
                    {
                        blnFound = (pstrLhsOperand.Length > 0) ? true : false;
                        break;
                    }
                case "{STARTS_WITH}":
                    {
                        blnFound = pstrLhsOperand.StartsWith(pstrRhsOperand, StringComparison.OrdinalIgnoreCase);
                        break;
                    }
                case "{CONTAINS}":
                    {

                        // An empty right operand matches any text, since IndexOf of an empty
                        // string returns 0.
                        blnFound = (pstrLhsOperand.IndexOf(pstrRhsOperand, StringComparison.OrdinalIgnoreCase) < 0) ? false : true;
                        break;
                    }
                case "{CONTAINS_SPACE}":
                    {
                        blnFound = pstrLhsOperand.Contains(" ");
                        break;
                    }
                case "{ENDS_WITH}":
                    {
                        blnFound = false;
                        if (pstrLhsOperand.EndsWith(pstrRhsOperand, StringComparison.OrdinalIgnoreCase))
                        {
                            // An empty left operand never matches, even against an empty right
                            // operand that EndsWith alone would accept.
                            if (pstrLhsOperand.Length > 0)
                            {
                                blnFound = true;
                            }
                        }
                        break;
                    }
                // The switch is case-sensitive, so unknown operators and case variants of the
                // known ones all evaluate to false.
                default:
                    {
                        blnFound = false;
                        break;
                    }
            }
            mobjLog.Debug("Evaluating If Condition : Success");
            return blnFound;
        }

        /// <summary>
        ///     Information about a recorded GUI component.
        /// </summary>
        internal class SapGuiComponent
        {
            /// <summary>
            /// Full control id: from the event component in SetGuiComponentInfo, or as reported by
            /// the focused control.
            /// </summary>
            private string _id;
            private string _description;
            private string _name;
            private string _typeName;
            /// <summary>
            /// Title of the window holding the control, filled by SetScreenInfo; focus-recorded
            /// entries leave it empty.
            /// </summary>
            private string _screenDescription;
            private string _lastScreenDescription;
            /// <summary>
            /// Recorded value with its quotes, for example "ABC" including the quote marks, or two
            /// quotes for focus-recorded entries.
            /// </summary>
            private string _fixedValue;
            /// <summary>
            /// Complete script statement, with the marker literal in the value position where a
            /// value was recorded.
            /// </summary>
            private string _callString;
            /// <summary>
            /// Chain built so far for an assignment, for example text; for focus-recorded entries
            /// just text, selected or key.
            /// </summary>
            private string _propertyName;
            /// <summary>
            /// Member chain up to the last call; for the last command it ends with a space before
            /// the marker.
            /// </summary>
            private string _methodName;
            /// <summary>
            /// True for entries built from focus changes and false for entries built from change
            /// events.
            /// </summary>
            private bool _readOnly;

            public string ID
            {
                get
                {
                    return _id;
                }
                set
                {
                    _id = value;
                }
            }
            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    _description = value;
                }
            }
            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }
            public string TypeName
            {
                get
                {
                    return _typeName;
                }
                set
                {
                    _typeName = value;
                }
            }
            public string ScreenDescription
            {
                get
                {
                    return _screenDescription;
                }
                set
                {
                    _screenDescription = value;
                }
            }
            public string LastScreenDescription
            {
                get
                {
                    return _lastScreenDescription;
                }
                set
                {
                    _lastScreenDescription = value;
                }
            }
            public string FixedValue
            {
                get
                {
                    return _fixedValue;
                }
                set
                {
                    _fixedValue = value;
                }
            }
            public string CallString
            {
                get
                {
                    return _callString;
                }
                set
                {
                    _callString = value;
                }
            }
            public string PropertyName
            {
                get
                {
                    return _propertyName;
                }
                set
                {
                    _propertyName = value;
                }
            }
            public string MethodName
            {
                get
                {
                    return _methodName;
                }
                set
                {
                    _methodName = value;
                }
            }
            public bool ReadOnly
            {
                get
                {
                    return _readOnly;
                }
                set
                {
                    _readOnly = value;
                }
            }
        }
    }
}
