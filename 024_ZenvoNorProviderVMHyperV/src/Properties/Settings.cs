namespace ZenvoNor.Provider.VM.HyperV.Properties {
    /// <summary>
    /// The Hyper-V provider's settings (the application settings its designer class would hold):
    /// the MAC address pool the provider assigns from, as hexadecimal, by default Hyper-V's own
    /// range 00155D000000-00155DFFFFFF. A configuration file may set them in applicationSettings.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00155D000000")]
        public string StartMacAddress {
            get { return ((string)(this["StartMacAddress"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00155DFFFFFF")]
        public string EndMacAddress {
            get { return ((string)(this["EndMacAddress"])); }
        }
    }
}
