/*
 * Reports, one poll at a time, whether a virtual machine's guest OS is up. It also logs the thread
 * that created the watcher, for tracing.
 */
using Log = ZenvoNor.Provider.VM.VMware.VMwareLogger;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    public class OperatingSystemOnWatcher : IWatcherHelper
    {
        private VirtualMachine target;
        private string threadId = "No Thread ID";

        public OperatingSystemOnWatcher(VirtualMachine vm)
        {
            this.target = vm;
            this.threadId = "parent thread = " + Thread.CurrentThread.ManagedThreadId;
            Log.Trace1.Log("parent thread = " + this.threadId);
        }

        public bool Check(VMwareOperation op)
        {
            Log.Trace1.Log(this.threadId);
            // The two Refresh calls are arguments of this log call, so they run on every poll
            // before the tests below, whatever the trace level.
            Log.Trace5.Log(string.Format("guestState = {0} Heartbeat = {1} [{2}]", this.target.RefreshGuestState(), this.target.RefreshHeartbeatStatus(), this.threadId));
            Log.Trace5.Log(string.Format("goal = {0}, {1} [{2}]", "running", "green", this.threadId));
            // Either condition ends the wait: a guest state of running, or a green heartbeat.
            if (target.GuestState == GuestState.running)
            {
                return true;
            }

            if (target.HeartbeatStatus == VimApi.ManagedEntityStatus.green)
            {
                return true;
            }
            return false;
        }
    }
}
