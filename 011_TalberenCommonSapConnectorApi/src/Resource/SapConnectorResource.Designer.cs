namespace Talberen.Common.SapConnectorApi.Resource {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SapConnectorResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SapConnectorResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Talberen.Common.SapConnectorApi.Resource.SapConnectorResource", typeof(SapConnectorResource).Assembly);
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
        
        internal static string CC_IDM_AppServerAddressHavingSpace {
            get {
                return ResourceManager.GetString("CC_IDM_AppServerAddressHavingSpace", resourceCulture);
            }
        }
        
        internal static string CC_IDM_AppServerHost {
            get {
                return ResourceManager.GetString("CC_IDM_AppServerHost", resourceCulture);
            }
        }
        
        internal static string CC_IDM_Client {
            get {
                return ResourceManager.GetString("CC_IDM_Client", resourceCulture);
            }
        }
        
        internal static string CC_IDM_MsgScerverAddressHavingSpace {
            get {
                return ResourceManager.GetString("CC_IDM_MsgScerverAddressHavingSpace", resourceCulture);
            }
        }
        
        internal static string CC_IDM_MsgServerGroup {
            get {
                return ResourceManager.GetString("CC_IDM_MsgServerGroup", resourceCulture);
            }
        }
        
        internal static string CC_IDM_MsgServerHost {
            get {
                return ResourceManager.GetString("CC_IDM_MsgServerHost", resourceCulture);
            }
        }
        
        internal static string CC_IDM_SapLogonId {
            get {
                return ResourceManager.GetString("CC_IDM_SapLogonId", resourceCulture);
            }
        }
        
        internal static string CC_IDM_SystemName {
            get {
                return ResourceManager.GetString("CC_IDM_SystemName", resourceCulture);
            }
        }
        
        internal static string CC_IDM_SystemNameHavingSpace {
            get {
                return ResourceManager.GetString("CC_IDM_SystemNameHavingSpace", resourceCulture);
            }
        }
        
        internal static string CC_IDM_SystemNumber {
            get {
                return ResourceManager.GetString("CC_IDM_SystemNumber", resourceCulture);
            }
        }
        
        internal static string CC_IDM_UserName {
            get {
                return ResourceManager.GetString("CC_IDM_UserName", resourceCulture);
            }
        }
        
        internal static string IDM_Corrupt_ALF {
            get {
                return ResourceManager.GetString("IDM_Corrupt_ALF", resourceCulture);
            }
        }
        
        internal static string IDM_ErrEncryptLogon {
            get {
                return ResourceManager.GetString("IDM_ErrEncryptLogon", resourceCulture);
            }
        }
        
        internal static string IDM_ErrMsg {
            get {
                return ResourceManager.GetString("IDM_ErrMsg", resourceCulture);
            }
        }
        
        internal static string IDM_ErrOpeningAlf {
            get {
                return ResourceManager.GetString("IDM_ErrOpeningAlf", resourceCulture);
            }
        }
        
        internal static string IDM_ErrReadingAlf {
            get {
                return ResourceManager.GetString("IDM_ErrReadingAlf", resourceCulture);
            }
        }
        
        internal static string IDM_ErrSaveLogon {
            get {
                return ResourceManager.GetString("IDM_ErrSaveLogon", resourceCulture);
            }
        }
        
        internal static string IDM_ErrSavingAlftoPath {
            get {
                return ResourceManager.GetString("IDM_ErrSavingAlftoPath", resourceCulture);
            }
        }
        
        internal static string IDM_OldClient {
            get {
                return ResourceManager.GetString("IDM_OldClient", resourceCulture);
            }
        }
        
        internal static string IDM_OldWFM {
            get {
                return ResourceManager.GetString("IDM_OldWFM", resourceCulture);
            }
        }
        
        internal static string IDM_UserIsAuthorized {
            get {
                return ResourceManager.GetString("IDM_UserIsAuthorized", resourceCulture);
            }
        }
        
        internal static string IDM_UserIsNotAuthorized {
            get {
                return ResourceManager.GetString("IDM_UserIsNotAuthorized", resourceCulture);
            }
        }
        
        internal static string IDS_FM_BAPIAuth {
            get {
                return ResourceManager.GetString("IDS_FM_BAPIAuth", resourceCulture);
            }
        }
        
        internal static string IDS_InvalidData {
            get {
                return ResourceManager.GetString("IDS_InvalidData", resourceCulture);
            }
        }
        
        internal static string IDS_ObjectsAuthForRun {
            get {
                return ResourceManager.GetString("IDS_ObjectsAuthForRun", resourceCulture);
            }
        }
        
        internal static string IDS_S_Tabu_Dis_AuthForTables {
            get {
                return ResourceManager.GetString("IDS_S_Tabu_Dis_AuthForTables", resourceCulture);
            }
        }
        
        internal static string IDS_TcodesAuth {
            get {
                return ResourceManager.GetString("IDS_TcodesAuth", resourceCulture);
            }
        }
    }
}
