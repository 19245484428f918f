// Settings of the universal connector, written from what UniversalConnectorServer reads (the designer file
// was not in the tree). IsDebugLog turns on the detailed API logging, IsSoftwareNameCheck the check that a
// renamed software does not take another one's name; the service's App.config may override them.
namespace ZenvoNor.UniversalConnector.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsDebugLog {
            get { return ((bool)(this["IsDebugLog"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsSoftwareNameCheck {
            get { return ((bool)(this["IsSoftwareNameCheck"])); }
        }
    }
}
