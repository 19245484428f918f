/*
 * Waits for the vSphere task behind a recorded job event on a machine. It finds the machine as a
 * VM or a host, refreshes its recent-task list and matches the event's task key against it. If the
 * event carries no task event or the task is not among the recent ones, it returns without
 * waiting; otherwise it waits on the task and reports 100 percent.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class WaitForJobComplete : EntityOperation, IWaitForJobComplete
    {
        public Machine Machine { get; private set; }
        public JobReference Reference { get; private set; }

        internal VMwareEvent Event
        {
            get { return Reference.Reference as VMwareEvent; }
        }

        public WaitForJobComplete(Manager manager, Machine machine, JobReference reference)
            : base(manager, VMwareOperation.GetTimeout("WaitForJobComplete", 3600))
        {
            Machine = machine;
            Reference = reference;
        }

        protected override void WorkerImpl()
        {
            Logger.Out.Trace1("called : {0} ({1})", Machine.Name, Event.Definition.Identifier);

            CheckManagerConnectionStatus();
            var conn = GetConnection(Manager);

            ManagedEntity me = null;
            if (DbUtil.IsVMwareVirtualMachine(Machine))
            {
                me = FindVirtualMachine(conn, Machine);
            }
            else
            {
                me = FindHostSystem(conn, Machine);
            }

            // Refreshing first makes the RecentTask list current before the key lookup below.
            me.RefreshRecentTask();

            var vsphereEvent = Event.RawData as TaskEvent;
            // Raw data that is not a TaskEvent gives null from the as cast, so there is nothing to
            // wait for.
            if (vsphereEvent.IsNull())
            {
                return;
            }

            Logger.Out.Trace1("wait for {0}({1})", vsphereEvent.info.descriptionId, vsphereEvent.info.key);

            // A task reference matches when its Value equals the key in the event's task info.
            var taskMor = me.RecentTask.FirstOrDefault(t => { return t.Value == vsphereEvent.info.key; });
            if (taskMor.IsNull())
            {
                return;
            }

            var task = new Task(conn, taskMor);
            WaitFor(task);

            // Reached only after WaitFor returns, so the early returns above leave progress
            // unchanged.
            ProgressPercentage = 100;
        }
    }
}
