/*
 * Applies host restrictions by moving VMs: target, source and destination hosts are registered on
 * the strategy, and notifications report only moves.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    internal class Engine_ApplyRestriction<T> : Engine_ImmediateVMPlacement<T, IEngine_ApplyRestriction>, IEngine_ApplyRestriction where T : TaltanorDev.Strategy_ApplyRestriction, new()
    {
        public Engine_ApplyRestriction()
        {
            Strategy.Engine = this;
        }

        public IList<HostMachinePerformance> TargetHosts { get { return Strategy.TargetHosts; } }


        public void AddTarget(Machine host)
        {

            Strategy.AddTargetHost(host);
        }

        public void AddSource(Machine host)
        {
            Strategy.AddSourceHost(host, null);
        }

        public void AddDestination(Machine host)
        {
            Strategy.AddDestinationHost(host, null);
        }

        /// <summary>
        /// Allows power control for a VM that moved or that is inactive itself, in the CMDB or on
        /// its parent host, unless it is strictly dependent.
        /// </summary>
        protected override bool IsExecutablePowerControl(VirtualMachinePerformance vm)
        {
            return (vm.IsMoved || !vm.IsActive || !vm.IsActiveOnCmdb || !vm.Parent.IsActive) && !DependencyManager.IsDependentStrictly(vm.Machine);
        }

        protected override void NotifyHowToDo(VirtualMachinePerformance vm)
        {
            NotifyIfMove(vm);
        }
    }
}
