/*
 * Wraps any IWatcherHelper in a standalone watcher whose Check just returns the helper's Check,
 * with no shared super watcher.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class HyperVWatcher : WatcherBase
    {
        IWatcherHelper helper;

        public HyperVWatcher( IWatcherHelper helper, Manager manager, int timeout )
            : base( manager, timeout )
        {
            this.helper = helper;
        }

        protected override bool Check()
        {
            return helper.Check();
        }
    }
}
