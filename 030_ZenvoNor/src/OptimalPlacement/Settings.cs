// Settings of the placement workflow, written from what Workflow reads (the designer file was not
// in the tree). WaitOfLock: seconds a workflow keeps trying to lock its activities' targets.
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
    }
}
