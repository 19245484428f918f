/*
 * Ties one Hyper-V wait to the super watcher its scope shares. The constructor links the helper
 * back to this object, then looks up or creates that scope's HyperVSuperWatcher under a lock on
 * the scope, so every sub-watcher for the same scope shares one. Check only reads the helper's
 * Check, which judges whatever result the super watcher last stored in the helper.
 */
using System.Threading;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVSubWatcher : SubWatcherBase
    {
        HyperVSuperWatcher superWatcher;
        SubWatcherHelper helper;
        HyperVScope scope;

        public override ISuperWatcher SuperWatcher
        {
            get
            {
                return superWatcher;
            }
        }

        public SubWatcherHelper Helper
        {
            get { return helper; }
        }

        internal HyperVSubWatcher(HyperVScope scope, SubWatcherHelper helper, Manager manager, int timeout)
            : base(manager, timeout)
        {
            this.scope = scope;
            this.helper = helper;
            // The back-reference is set before the super watcher exists, because
            // HyperVSuperWatcher reaches a sub-watcher through its helper when it must remove and
            // end that watch.
            helper.SubWatcher = this;
            SetSuperWatcher();
        }

        private void SetSuperWatcher()
        {
            bool lockTaken = false;
            HyperVScope lockObject = null;
            try
            {
                // The lock on the scope makes check-then-create atomic, so two sub-watchers built
                // at once cannot each make their own super watcher. The lockTaken flag makes the
                // finally block exit only if the lock was actually acquired.
                System.Threading.Monitor.Enter(lockObject = scope, ref lockTaken);

                if (scope.SuperWatcher != null)
                {
                    superWatcher = scope.SuperWatcher;
                }
                else
                {
                    superWatcher = new HyperVSuperWatcher(Manager, scope);
                    scope.SuperWatcher = superWatcher;
                    Logger.Trace.Log("New Super Watcher created for {0}", scope.Hostname);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        protected override bool Check()
        {
            return helper.Check();
        }

        /// <summary>
        /// Passes straight to WatchFinished, so HyperVSuperWatcher can end this watch with an error
        /// from outside.
        /// </summary>
        public void FinishWatchWithException( bool aborted, System.Exception exception )
        {
            WatchFinished( aborted, exception );
        }
    }
}
