using System;

namespace DalbeTia.GuiScripting
{
    // Constant definition class
    // Separate constants into groups in the
    // actual usage code for better readability

    struct GuiConstants
    {
        // Sap connectivity
        public static readonly String ProgIdSapGui = "SapGui.ScriptingCtrl.1"; // GUI basics
        public const String ProgIdSapRot = "SapROTWr.SapROTWrapper";
        public const String MainWindowId = "wnd[0]"; // Main ui containers

        public const String TypeMainWindow = "GuiMainWindow";
        public const String TypeShell = "Shell";   // UI element types

        public const String MsgIdFMBWB = "FMBWB";
        public const String Msgno027 = "027"; // messages for handling saving a transaction
        public const String MsgId5A = "5A";
        public const String Msgno530 = "530";
        public const String MsgId06 = "06";
        public const String Msgno684 = "684";
        public const String MsgIdNEW_FEBA = "NEW_FEBA";
        public const String Msgno001= "001";// messages for navigating to different windows with the load
        
        // Sap transaction codes
        public const String TCodeS000 = "S000"; // transaction codes
        /// <summary>
        /// This is a program name, not a transaction code, though grouped with them.
        /// </summary>
        public const String ProgramSapMSyst = "SAPMSYST";
        public const String TCodeSesMgr = "SESSION_MANAGER";
        public const String TCodeSMen = "SMEN";
        public const String TcodeApo = "/SAPAPO/SAPAPO";

        // control ids
        public const String ALVGrid = "ALVGrid";// control ids
        public const String TableControl = "TableControl";
        public const String OKCodeEnter = "/0";// Ok Code of the toolbar button "enter" (same for all SAP systems)

        // login fields and buttons
        public const String StatusBarId = "wnd[0]/sbar";// Login fields and buttons
        public const String FieldClient = "wnd[0]/usr/txtRSYST-MANDT";
        public const String FieldUser = "wnd[0]/usr/txtRSYST-BNAME";
        public const String FieldPassword = "wnd[0]/usr/pwdRSYST-BCODE";
        public const String FieldLanguage = "wnd[0]/usr/txtRSYST-LANGU";
        /// <summary>
        /// These address the second window, wnd[1], not the main window.
        /// </summary>
        public const String FieldMultiLogonOption2 = "wnd[1]/usr/radMULTI_LOGON_OPT2";
        public const String FieldMultiLogonTick = "wnd[1]/tbar[0]/btn[0]";

        // Defaults
        public const String DefaultFieldValue = "\"_TxFValTx_\"";

        // All functions   
        public const String FnGetAbsoluteRow = ".getAbsoluteRow";//All functions
        /// <summary>
        /// The leading dot lets these be appended straight after an element id.
        /// </summary>
        public const String FnHorizontalScrollbar = ".HorizontalScrollbar";
        public const String FnVerticalScrollbar = ".VerticalScrollbar";
        public const String FnpressToolbarButton = ".pressToolbarButton";
        public const String FnPressToolbarContextButton = ".PressToolbarContextButton";
        public const String FnselectContextMenuItem = ".selectContextMenuItem";
        /// <summary>
        /// The trailing space separates the method name from the arguments appended after it.
        /// Removing it would join them.
        /// </summary>
        public const String FnInsertRows = ".insertRows ";
        public const String FnModifyCell = ".modifyCell ";
        public const String FnModifyCheckBox = ".modifyCheckbox ";
        public const String FnSapEvent=".SapEvent";
    }
}
