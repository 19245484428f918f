// Settings of the placement workflow, written from what Workflow reads (the designer file was not
// in the tree). WaitOfLock: seconds a workflow keeps trying to lock its activities' targets.
// Failover_NotifyMode: how a failover that leaves machines behind is told (0 none, 1 warning,
// 2 error). UseOwner: the recommendation locks and registers the owner group, not the running one.
namespace ZenvoNor.OptimalPlacement {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int WaitOfLock {
            get { return ((int)(this["WaitOfLock"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Failover_NotifyMode {
            get { return ((int)(this["Failover_NotifyMode"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseOwner {
            get { return ((bool)(this["UseOwner"])); }
        }
    }
}
