/*
 * Decides whether a host machine has finished starting. Check answers false while the machine is
 * still registered as starting. After that it runs the status queries kept by the constructor in
 * order, and returns true at the first one that reports Operating without an exception.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    class StartupHostWatcher : WatcherBase
    {
        private Machine machine;
        private List<IGetOperatingSystemStatus> operations = new List<IGetOperatingSystemStatus>();

        public StartupHostWatcher(Machine machine, int timeout)
            : base(timeout)
        {
            this.machine = machine;

            IGetOperatingSystemStatus[] oss = OperationFactory.GetOperatingSystemStatus(machine);
            foreach (var os in oss)
            {
                // Queries whose manager is a hypervisor, host OS or VM server node manager are
                // left out, so only the other managers' views count.
                if (os.Manager.Type != ManagerType.Hypervisor &&
                    os.Manager.Type != ManagerType.HostOS &&
                    os.Manager.Type != ManagerType.VmServerNodeManager)
                {
                    operations.Add(os);
                }
            }
        }

        protected sealed override bool Check()
        {
            if (StartingHostRegistry.Instance.IsRegistered(machine)) return false;

            foreach (var op in operations)
            {
                op.Invoke();
                if (op.Exception == null &&
                    op.OperatingSystemStatus == OperatingSystemStatus.Operating)
                {
                    return true;
                }
            }
            // Reached when every kept query failed or reported another state, and also at once
            // when no query was kept.
            throw new OperationException(string.Format(
                Resource.WaitStartupHost_Failed, machine.Name));
        }

    }

}
