namespace DalbeTia.ResourceFiles {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MyResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MyResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalbeTia.ResourceFiles.MyResource", typeof(MyResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string IDC_Error {
            get {
                return ResourceManager.GetString("IDC_Error", resourceCulture);
            }
        }
        
        internal static string IDC_GuiScripting {
            get {
                return ResourceManager.GetString("IDC_GuiScripting", resourceCulture);
            }
        }
        
        internal static string IDC_InvalidInput {
            get {
                return ResourceManager.GetString("IDC_InvalidInput", resourceCulture);
            }
        }
        
        internal static string IDC_InvalidTxn {
            get {
                return ResourceManager.GetString("IDC_InvalidTxn", resourceCulture);
            }
        }
        
        internal static string IDC_NotAuthorized {
            get {
                return ResourceManager.GetString("IDC_NotAuthorized", resourceCulture);
            }
        }
        
        internal static string IDC_SAPLogon {
            get {
                return ResourceManager.GetString("IDC_SAPLogon", resourceCulture);
            }
        }
        
        internal static string IDC_SAPLogonAt {
            get {
                return ResourceManager.GetString("IDC_SAPLogonAt", resourceCulture);
            }
        }
        
        internal static string IDC_SAPLogonTicket {
            get {
                return ResourceManager.GetString("IDC_SAPLogonTicket", resourceCulture);
            }
        }
        
        internal static string IDC_SAPlogonTicket1 {
            get {
                return ResourceManager.GetString("IDC_SAPlogonTicket1", resourceCulture);
            }
        }
        
        internal static string IDC_ScriptingDisbyUser {
            get {
                return ResourceManager.GetString("IDC_ScriptingDisbyUser", resourceCulture);
            }
        }
        
        internal static string IDC_StepByStep {
            get {
                return ResourceManager.GetString("IDC_StepByStep", resourceCulture);
            }
        }
        
        internal static string IDM_ErrLaunchingSapGui {
            get {
                return ResourceManager.GetString("IDM_ErrLaunchingSapGui", resourceCulture);
            }
        }
        
        internal static string IDM_F4_NoHelpAvail {
            get {
                return ResourceManager.GetString("IDM_F4_NoHelpAvail", resourceCulture);
            }
        }
        
        internal static string IDM_FileSizeDocUpload {
            get {
                return ResourceManager.GetString("IDM_FileSizeDocUpload", resourceCulture);
            }
        }
        
        internal static string IDM_InvalidFileDocUpload {
            get {
                return ResourceManager.GetString("IDM_InvalidFileDocUpload", resourceCulture);
            }
        }
        
        internal static string IDM_InvalidFileExtDocUpload {
            get {
                return ResourceManager.GetString("IDM_InvalidFileExtDocUpload", resourceCulture);
            }
        }
        
        internal static string IDM_WAM_Error {
            get {
                return ResourceManager.GetString("IDM_WAM_Error", resourceCulture);
            }
        }
        
        internal static string IDM_WFM_F4Help {
            get {
                return ResourceManager.GetString("IDM_WFM_F4Help", resourceCulture);
            }
        }
        
        internal static string IDS_AbapCallTransaction_CallTransactionDenied {
            get {
                return ResourceManager.GetString("IDS_AbapCallTransaction_CallTransactionDenied", resourceCulture);
            }
        }
        
        internal static string IDS_AbapCallTransaction_TcodeInvalid {
            get {
                return ResourceManager.GetString("IDS_AbapCallTransaction_TcodeInvalid", resourceCulture);
            }
        }
        
        internal static string IDS_AddOrInsertRow {
            get {
                return ResourceManager.GetString("IDS_AddOrInsertRow", resourceCulture);
            }
        }
        
        internal static string IDS_AuthMissingToT100 {
            get {
                return ResourceManager.GetString("IDS_AuthMissingToT100", resourceCulture);
            }
        }
        
        internal static string IDS_AuthorizationFailed {
            get {
                return ResourceManager.GetString("IDS_AuthorizationFailed", resourceCulture);
            }
        }
        
        internal static string IDS_Bdc_InvalidMode {
            get {
                return ResourceManager.GetString("IDS_Bdc_InvalidMode", resourceCulture);
            }
        }
        
        internal static string IDS_Bdc_InvalidTransaction {
            get {
                return ResourceManager.GetString("IDS_Bdc_InvalidTransaction", resourceCulture);
            }
        }
        
        internal static string IDS_Bdc_InvalidUpdate {
            get {
                return ResourceManager.GetString("IDS_Bdc_InvalidUpdate", resourceCulture);
            }
        }
        
        internal static string IDS_Bdc_SystemFailure {
            get {
                return ResourceManager.GetString("IDS_Bdc_SystemFailure", resourceCulture);
            }
        }
        
        internal static string IDS_Calendar {
            get {
                return ResourceManager.GetString("IDS_Calendar", resourceCulture);
            }
        }
        
        internal static string IDS_ComboBox {
            get {
                return ResourceManager.GetString("IDS_ComboBox", resourceCulture);
            }
        }
        
        internal static string IDS_ConnectionIsNotOpen {
            get {
                return ResourceManager.GetString("IDS_ConnectionIsNotOpen", resourceCulture);
            }
        }
        
        internal static string IDS_Desc {
            get {
                return ResourceManager.GetString("IDS_Desc", resourceCulture);
            }
        }
        
        internal static string IDS_EnableMT {
            get {
                return ResourceManager.GetString("IDS_EnableMT", resourceCulture);
            }
        }
        
        internal static string IDS_EnterValidQop {
            get {
                return ResourceManager.GetString("IDS_EnterValidQop", resourceCulture);
            }
        }
        
        internal static string IDS_EnterValidSysNo {
            get {
                return ResourceManager.GetString("IDS_EnterValidSysNo", resourceCulture);
            }
        }
        
        internal static string IDS_ErrConnectSAPalf {
            get {
                return ResourceManager.GetString("IDS_ErrConnectSAPalf", resourceCulture);
            }
        }
        
        internal static string IDS_ErrConnectSAPSvr {
            get {
                return ResourceManager.GetString("IDS_ErrConnectSAPSvr", resourceCulture);
            }
        }
        
        internal static string IDS_ErrGS_CtrlIDNotFound {
            get {
                return ResourceManager.GetString("IDS_ErrGS_CtrlIDNotFound", resourceCulture);
            }
        }
        
        internal static string IDS_ErrGS_Enum {
            get {
                return ResourceManager.GetString("IDS_ErrGS_Enum", resourceCulture);
            }
        }
        
        internal static string IDS_ErrGS_InvalidArg {
            get {
                return ResourceManager.GetString("IDS_ErrGS_InvalidArg", resourceCulture);
            }
        }
        
        internal static string IDS_Error {
            get {
                return ResourceManager.GetString("IDS_Error", resourceCulture);
            }
        }
        
        internal static string IDS_ErrReadFromSapOnGrid {
            get {
                return ResourceManager.GetString("IDS_ErrReadFromSapOnGrid", resourceCulture);
            }
        }
        
        internal static string IDS_ErrReadGuiSes {
            get {
                return ResourceManager.GetString("IDS_ErrReadGuiSes", resourceCulture);
            }
        }
        
        internal static string IDS_ErrRunningScriptingEngine {
            get {
                return ResourceManager.GetString("IDS_ErrRunningScriptingEngine", resourceCulture);
            }
        }
        
        internal static string IDS_ErrTicketRecieved {
            get {
                return ResourceManager.GetString("IDS_ErrTicketRecieved", resourceCulture);
            }
        }
        
        internal static string IDS_GetTicketExcep {
            get {
                return ResourceManager.GetString("IDS_GetTicketExcep", resourceCulture);
            }
        }
        
        internal static string IDS_GetTicketFailed {
            get {
                return ResourceManager.GetString("IDS_GetTicketFailed", resourceCulture);
            }
        }
        
        internal static string IDS_GridCommand {
            get {
                return ResourceManager.GetString("IDS_GridCommand", resourceCulture);
            }
        }
        
        internal static string IDS_HtmlLink {
            get {
                return ResourceManager.GetString("IDS_HtmlLink", resourceCulture);
            }
        }
        
        internal static string IDS_IdentifyOff {
            get {
                return ResourceManager.GetString("IDS_IdentifyOff", resourceCulture);
            }
        }
        
        internal static string IDS_IdentifyOn {
            get {
                return ResourceManager.GetString("IDS_IdentifyOn", resourceCulture);
            }
        }
        
        internal static string IDS_IncompleteLogonData {
            get {
                return ResourceManager.GetString("IDS_IncompleteLogonData", resourceCulture);
            }
        }
        
        internal static string IDS_IndexOutOfBounds {
            get {
                return ResourceManager.GetString("IDS_IndexOutOfBounds", resourceCulture);
            }
        }
        
        internal static string IDS_InvalidTCode {
            get {
                return ResourceManager.GetString("IDS_InvalidTCode", resourceCulture);
            }
        }
        
        internal static string IDS_InvalidTransactionCode {
            get {
                return ResourceManager.GetString("IDS_InvalidTransactionCode", resourceCulture);
            }
        }
        
        internal static string IDS_LaunchSesforFF {
            get {
                return ResourceManager.GetString("IDS_LaunchSesforFF", resourceCulture);
            }
        }
        
        internal static string IDS_LongText {
            get {
                return ResourceManager.GetString("IDS_LongText", resourceCulture);
            }
        }
        
        internal static string IDS_NBIM_Error {
            get {
                return ResourceManager.GetString("IDS_NBIM_Error", resourceCulture);
            }
        }
        
        internal static string IDS_NoMsgRetFromSAP {
            get {
                return ResourceManager.GetString("IDS_NoMsgRetFromSAP", resourceCulture);
            }
        }
        
        internal static string IDS_NotAuthToTxN {
            get {
                return ResourceManager.GetString("IDS_NotAuthToTxN", resourceCulture);
            }
        }
        
        internal static string IDS_ObjectRequired {
            get {
                return ResourceManager.GetString("IDS_ObjectRequired", resourceCulture);
            }
        }
        
        internal static string IDS_PressOKtoContinue {
            get {
                return ResourceManager.GetString("IDS_PressOKtoContinue", resourceCulture);
            }
        }
        
        internal static string IDS_ReadTable_DataBufferExceeded {
            get {
                return ResourceManager.GetString("IDS_ReadTable_DataBufferExceeded", resourceCulture);
            }
        }
        
        internal static string IDS_ReadTable_FieldNotValid {
            get {
                return ResourceManager.GetString("IDS_ReadTable_FieldNotValid", resourceCulture);
            }
        }
        
        internal static string IDS_ReadTable_NotAuthorized {
            get {
                return ResourceManager.GetString("IDS_ReadTable_NotAuthorized", resourceCulture);
            }
        }
        
        internal static string IDS_ReadTable_OptionNotValid {
            get {
                return ResourceManager.GetString("IDS_ReadTable_OptionNotValid", resourceCulture);
            }
        }
        
        internal static string IDS_ReadTable_TableNotAvailable {
            get {
                return ResourceManager.GetString("IDS_ReadTable_TableNotAvailable", resourceCulture);
            }
        }
        
        internal static string IDS_ReadTable_TableWithoutData {
            get {
                return ResourceManager.GetString("IDS_ReadTable_TableWithoutData", resourceCulture);
            }
        }
        
        internal static string IDS_RecorderFailed {
            get {
                return ResourceManager.GetString("IDS_RecorderFailed", resourceCulture);
            }
        }
        
        internal static string IDS_RecordingClosed {
            get {
                return ResourceManager.GetString("IDS_RecordingClosed", resourceCulture);
            }
        }
        
        internal static string IDS_RunnerFailed {
            get {
                return ResourceManager.GetString("IDS_RunnerFailed", resourceCulture);
            }
        }
        
        internal static string IDS_ScriptingDisabled {
            get {
                return ResourceManager.GetString("IDS_ScriptingDisabled", resourceCulture);
            }
        }
        
        internal static string IDS_ScriptingDisOnSrv {
            get {
                return ResourceManager.GetString("IDS_ScriptingDisOnSrv", resourceCulture);
            }
        }
        
        internal static string IDS_SelectRow {
            get {
                return ResourceManager.GetString("IDS_SelectRow", resourceCulture);
            }
        }
        
        internal static string IDS_SpecifyConStr {
            get {
                return ResourceManager.GetString("IDS_SpecifyConStr", resourceCulture);
            }
        }
        
        internal static string IDS_Successful {
            get {
                return ResourceManager.GetString("IDS_Successful", resourceCulture);
            }
        }
        
        internal static string IDS_SyntaxError {
            get {
                return ResourceManager.GetString("IDS_SyntaxError", resourceCulture);
            }
        }
        
        internal static string IDS_TableCommand {
            get {
                return ResourceManager.GetString("IDS_TableCommand", resourceCulture);
            }
        }
        
        internal static string IDS_TableRow {
            get {
                return ResourceManager.GetString("IDS_TableRow", resourceCulture);
            }
        }
        
        internal static string IDS_TableScroll {
            get {
                return ResourceManager.GetString("IDS_TableScroll", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_LogWriteFailed {
            get {
                return ResourceManager.GetString("IDS_TAM_LogWriteFailed", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_LogWritten {
            get {
                return ResourceManager.GetString("IDS_TAM_LogWritten", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_NotAuthorized {
            get {
                return ResourceManager.GetString("IDS_TAM_NotAuthorized", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_NotAvailable {
            get {
                return ResourceManager.GetString("IDS_TAM_NotAvailable", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_UnknownError {
            get {
                return ResourceManager.GetString("IDS_TAM_UnknownError", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_UserAccessFailed {
            get {
                return ResourceManager.GetString("IDS_TAM_UserAccessFailed", resourceCulture);
            }
        }
        
        internal static string IDS_TAM_UserAccessPassed {
            get {
                return ResourceManager.GetString("IDS_TAM_UserAccessPassed", resourceCulture);
            }
        }
        
        internal static string IDS_TicketNotRecieved {
            get {
                return ResourceManager.GetString("IDS_TicketNotRecieved", resourceCulture);
            }
        }
        
        internal static string IDS_TicketRecieved {
            get {
                return ResourceManager.GetString("IDS_TicketRecieved", resourceCulture);
            }
        }
        
        internal static string IDS_Toolbar {
            get {
                return ResourceManager.GetString("IDS_Toolbar", resourceCulture);
            }
        }
        
        internal static string IDS_UnknownError {
            get {
                return ResourceManager.GetString("IDS_UnknownError", resourceCulture);
            }
        }
    }
}
