/*
 * Polling conditions used while waiting on VMware operations; each Check returns true when waiting
 * can stop. TaskCompletionWatcher waits until an entity has no active task. TaskWatcher waits
 * until a VimApi task leaves the queued and running states. VmHasSnapshotWatcher waits until a
 * snapshot with the given name and description appears. The two IWatcherHelper types add one to
 * the operation's progress on every poll.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class TaskCompletionWatcher : IWatcherHelper
    {
        private ManagedEntity target;

        public TaskCompletionWatcher(ManagedEntity entity)
        {
            target = entity;
        }

        public bool Check(VMwareOperation op)
        {
            op.IncrementProgress(1);

            target.RefreshRecentTask();

            var active = target.IsActiveTask();

            if (active)
            {
                VMwareLogger.Trace5.Log("another task is active : " + target.Name);
                return false;
            }
            else
            {
                // Returns true once the refreshed recent-task list shows nothing active on the
                // entity.
                return true;
            }
        }
    }

    /// <summary>
    /// VimApi.Taskを監視する動作を定義する。
    /// </summary>
    public class TaskWatcher : WatcherBase
    {
        private VMwareOperation operation;

        private Task task;

        //timeout 時間(s)
        public TaskWatcher(VMwareOperation op, Task task, int timeout)
            : base(timeout * 1000)
        {
            operation = op;
            this.task = task;
        }

        protected override bool Check()
        {
            var state = task.RefreshState();
            switch (state)
            {
                case TaskInfoState.queued:
                    break;
                case TaskInfoState.running:
                    task.RefreshProgress();
                    break;
                // Any state other than queued or running ends the wait; this check does not tell
                // success from error.
                default:
                    return true;
            }
            return false;
        }
    }

    public class VmHasSnapshotWatcher:IWatcherHelper
    {
        private VirtualMachine vm;
        private ZenvoNor.Model.Snapshot snapshot;

        public VmHasSnapshotWatcher(VirtualMachine vm, ZenvoNor.Model.Snapshot snapshot)
        {
            this.vm = vm;
            this.snapshot = snapshot;
        }

        public bool Check(VMwareOperation op)
        {
            op.IncrementProgress(1);
            vm.RefreshSnapshot();
            VirtualMachineSnapshotObject so = null;
            try
            {
                so = VirtualMachineSnapshotObject.FindByName(vm.Conn, vm, snapshot.Name);
            }
            catch (Exception ex)
            {
                VMwareLogger.Trace5.Log(ex.Message);
                return false;//スナップショットが見つからない場合は、falseを返す。
            }

            // スナップショットの名称と、スナップショットの説明が同じであるかを判定する。
            if (string.Compare(snapshot.Description, so.Description, true) == 0
                || string.IsNullOrEmpty(snapshot.Description) && string.IsNullOrEmpty(so.Description))
            {
                return true;
            }
            else
            {
                VMwareLogger.Trace5.Log("Not Match Description.");
                return false;
            }

            
        }
    }
}
