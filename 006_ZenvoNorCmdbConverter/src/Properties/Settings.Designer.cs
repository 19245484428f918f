// Settings of the CMDB converter, written from what Converter, UpdateConverter and Transfer read
// (the designer file was not in the tree). StartVersion/EndVersion bound the DBVersion<n>.sql
// step scripts; CmdbConverter.exe.config may override them.
namespace ZenvoNor.CmdbConverter.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int StartVersion {
            get { return ((int)(this["StartVersion"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("33")]
        public int EndVersion {
            get { return ((int)(this["EndVersion"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int BulkCopyTimeout {
            get { return ((int)(this["BulkCopyTimeout"])); }
        }
    }
}
