// The shell's settings class (Settings.Designer.cs) was not in the tree: written from its callers
// (vmop show-rule and show resourcepool), with the settings they read. Both default to false and
// can be set in ssc.exe.config.
namespace ZenvoNor.Tools
{
    using System.Configuration;

    /// <summary>
    /// Application settings of ssc.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The one instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Gets the one instance.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Gets whether placement restrictions are shown in the older host-only form.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool LegacyVmop
        {
            get { return (bool)this["LegacyVmop"]; }
        }

        /// <summary>
        /// Gets whether resource pools are shown in the older format.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool LegacyResourcePoolFormat
        {
            get { return (bool)this["LegacyResourcePoolFormat"]; }
        }
    }
}
