/*
 * Exposes two application-scoped web service endpoint URLs through one shared settings object.
 * Default returns a single synchronized instance, and each property looks up its value by key in
 * the settings store, falling back to the URL in its default attribute when configuration supplies
 * none.
 */
namespace BrineRio.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once when the type initializes and wrapped by Synchronized, so every caller of
        /// Default shares this one instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped, so it has only a getter and can't be changed or saved at run time.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://sharepoint01.example/_vti_bin/Talberen.ralneDor/WSAutoPost.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string BrineRio_CentralCallbackService_WSAutoPost {
            get {
                // The key must match the property name exactly, or the lookup fails.
                return ((string)(this["BrineRio_CentralCallbackService_WSAutoPost"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://sharepoint02.example/_vti_bin/talberen.ralnedor/WSServerRunner.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string BrineRio_TalberenCentralService_WSServerRunner {
            get {
                // Same lookup as above, under this property's own key.
                return ((string)(this["BrineRio_TalberenCentralService_WSServerRunner"]));
            }
        }
    }
}
