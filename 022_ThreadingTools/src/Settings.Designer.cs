using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace ThreadingTools
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("00:00:00")]
        public TimeSpan WatchdogPeriod
        {
            get { return (TimeSpan)this["WatchdogPeriod"]; }
            set { this["WatchdogPeriod"] = value; }
        }
    }
}
