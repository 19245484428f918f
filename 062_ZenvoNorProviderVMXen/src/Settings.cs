namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// The Xen provider's settings (its Settings.Designer.cs is not in the tree): written from the
    /// callers, with the defaults they fall back to.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Whether a VM that is powered on moves to the VM server it starts on.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PowerOnWithMove
        {
            get { return ((bool)(this["PowerOnWithMove"])); }
        }

        /// <summary>Highest XenAPI version accepted (XenManagerOperation never takes less than 1.3).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.3")]
        public string ApiVersionMax
        {
            get { return ((string)(this["ApiVersionMax"])); }
        }

        /// <summary>Lowest XenAPI version accepted.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.1")]
        public string ApiVersionMin
        {
            get { return ((string)(this["ApiVersionMin"])); }
        }

        /// <summary>The API vendor a pool master must report.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("XenSource")]
        public string ApiVersionVendor
        {
            get { return ((string)(this["ApiVersionVendor"])); }
        }

        /// <summary>Whether XML-RPC requests go through the system's proxy.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseProxy
        {
            get { return ((bool)(this["UseProxy"])); }
        }

        /// <summary>Seconds a session is trusted without asking the server again.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public double SessionSurvivalTime
        {
            get { return ((double)(this["SessionSurvivalTime"])); }
        }
    }
}
