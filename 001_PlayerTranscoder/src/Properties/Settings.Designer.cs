namespace PlayerTranscoder.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public double AgcLevel
        {
            get
            {
                return ((double)(this["AgcLevel"]));
            }
            set
            {
                this["AgcLevel"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double NoiseReductionGain
        {
            get
            {
                return ((double)(this["NoiseReductionGain"]));
            }
            set
            {
                this["NoiseReductionGain"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public double AgcLevelMin
        {
            get
            {
                return ((double)(this["AgcLevelMin"]));
            }
            set
            {
                this["AgcLevelMin"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("32767")]
        public double AgcLevelMax
        {
            get
            {
                return ((double)(this["AgcLevelMax"]));
            }
            set
            {
                this["AgcLevelMax"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double NoiseReductionGainMin
        {
            get
            {
                return ((double)(this["NoiseReductionGainMin"]));
            }
            set
            {
                this["NoiseReductionGainMin"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        public double NoiseReductionGainMax
        {
            get
            {
                return ((double)(this["NoiseReductionGainMax"]));
            }
            set
            {
                this["NoiseReductionGainMax"] = value;
            }
        }
    }
}
