/*
 * Watches a failover by reporting whether the virtual machine now runs on the expected host. Each
 * Check call adds one to the operation's progress, reads the VM's current host, and traces both
 * host references tagged with the creating thread's id. It returns true only when both references
 * point to the same object.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    public class FailoverCompletionWatcher : IWatcherHelper
    {
        private HostSystem targetHost;
        private VirtualMachine targetVM;
        private string threadId = "No Thread ID";
        public FailoverCompletionWatcher(HostSystem host, VirtualMachine vm)
        {
            targetHost = host;
            targetVM = vm;
            threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
            VMwareLogger.Trace1.Log( threadId );
        }

        #region IWatcherHelper メンバ

        public bool Check( VMwareOperation op )
        {
            op.IncrementProgress( 1 );
            // オカレント：タスク監視に関するトレースの追加
            HostSystem host = targetVM.GetAssociatedHost();
            VMwareLogger.Trace1.Log(string.Format("target host = {0} [{1}]"
                , targetHost.Self.Value, threadId));
            VMwareLogger.Trace1.Log(string.Format("current host = {0} [{1}]"
                , host.Self.Value, threadId));
            return targetHost.MorEquals( host.Self );
        }

        #endregion
    }
}
