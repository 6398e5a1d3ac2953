namespace Talberen.ralneDor.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ralneDorResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ralneDorResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Talberen.ralneDor.Resources.ralneDorResources", typeof(ralneDorResources).Assembly);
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
        
        internal static string IDM_Error {
            get {
                return ResourceManager.GetString("IDM_Error", resourceCulture);
            }
        }
        
        internal static string IDM_ErrorUnauthorised {
            get {
                return ResourceManager.GetString("IDM_ErrorUnauthorised", resourceCulture);
            }
        }
        
        internal static string IDM_EvaluationExpired {
            get {
                return ResourceManager.GetString("IDM_EvaluationExpired", resourceCulture);
            }
        }
        
        internal static string IDM_LicenseExpired {
            get {
                return ResourceManager.GetString("IDM_LicenseExpired", resourceCulture);
            }
        }
        
        internal static string IDM_LicenseRefused {
            get {
                return ResourceManager.GetString("IDM_LicenseRefused", resourceCulture);
            }
        }
        
        internal static string IDM_NoSiteName {
            get {
                return ResourceManager.GetString("IDM_NoSiteName", resourceCulture);
            }
        }
        
        internal static string IDM_RalnedorLicenseLoginFailed {
            get {
                return ResourceManager.GetString("IDM_RalnedorLicenseLoginFailed", resourceCulture);
            }
        }
        
        internal static string IDM_SiteNameWithHTTP {
            get {
                return ResourceManager.GetString("IDM_SiteNameWithHTTP", resourceCulture);
            }
        }
        
        internal static string IDM_SiteNotReachable {
            get {
                return ResourceManager.GetString("IDM_SiteNotReachable", resourceCulture);
            }
        }
    }
}
