/*
 * Watcher for a KVM manager; each check is handed to the injected helper, whose result it returns.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    class KvmWatcher : Provider.WatcherBase
    {
        IWatcherHelper helper;
        
        public KvmWatcher(IWatcherHelper helper, Model.Manager manager, int timeout)
          : base(manager, timeout)
        {
            this.helper = helper;
        }

        protected override bool Check()
        {
            return helper.Check();
        }
    }
}
