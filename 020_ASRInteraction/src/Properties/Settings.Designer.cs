namespace ASRInteraction.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0" +
        ".0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int VNWebPingInterval {
            get {
                return ((int)(this["VNWebPingInterval"]));
            }
            set {
                this["VNWebPingInterval"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("..\\..\\sox-14.4.1\\sox.exe")]
        public string SoXPath {
            get {
                return ((string)(this["SoXPath"]));
            }
            set {
                this["SoXPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int ReconnectTrialsCount {
            get {
                return ((int)(this["ReconnectTrialsCount"]));
            }
            set {
                this["ReconnectTrialsCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.xml")]
        public string ThemeProfilesPath {
            get {
                return ((string)(this["ThemeProfilesPath"]));
            }
            set {
                this["ThemeProfilesPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RegisterThemesPath {
            get {
                return ((string)(this["RegisterThemesPath"]));
            }
            set {
                this["RegisterThemesPath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Transcriber\\ASRRecognize.exe")]
        public string ASRRecognizePath {
            get {
                return ((string)(this["ASRRecognizePath"]));
            }
            set {
                this["ASRRecognizePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int StateTimeOutMs {
            get {
                return ((int)(this["StateTimeOutMs"]));
            }
            set {
                this["StateTimeOutMs"] = value;
            }
        }
    }
}
