// Settings of the cache manager, written from what CacheConfig reads (the designer file was not in
// the tree). The defaults are CacheConfig's own defaults; App.config may override them.
namespace ZenvoNor.Core.CacheManager.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:01:00")]
        public global::System.TimeSpan PurgeInterval {
            get { return ((global::System.TimeSpan)(this["PurgeInterval"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:03:00")]
        public global::System.TimeSpan Screenshot_MaxAge {
            get { return ((global::System.TimeSpan)(this["Screenshot_MaxAge"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int Screenshot_MaxCount {
            get { return ((int)(this["Screenshot_MaxCount"])); }
        }
    }
}
