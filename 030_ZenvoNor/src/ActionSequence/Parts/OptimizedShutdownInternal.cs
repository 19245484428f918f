/*
 * Internal shutdown part that turns machines into shutdown activities carrying the IsSafe flag.
 * Both scheduling methods register the activity with the workflow and return it to the caller.
 */
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    public class OptimizedShutdownInternal : OptimizedPowerControlDownInternal
    {
        public bool IsSafe
        {
            get;
            set;
        }

        public OptimizedShutdownInternal()
        {
            PartsDescription = Resource.PartsDescription_Shutdown;
        }

        protected override string ActionType
        {
            get { return Resource.Action_Type_Shutdown; }
        }

        protected override Activity SchedulePowerControlMachines(Workflow workflow, params Machine[] machines)
        {
            // All given machines share one shutdown activity, using the IsSafe value set by the
            // owning part.
            var shutdownMAct = ActivityMaker.Shutdown(this.IsSafe, machines);
            this.ScheduleMachineActivity<ShutdownActivity>(workflow, shutdownMAct);
            return shutdownMAct;
        }

        protected override Activity SchedulePowerControlAutoTarget(Workflow workflow, Machine machine)
        {
            // Auto targets are scheduled one machine per call, with an extra true argument after
            // IsSafe.
            var shutdownMAct = ActivityMaker.Shutdown(this.IsSafe, true, machine);
            this.ScheduleMachineActivity<ShutdownActivity>(workflow, shutdownMAct);
            return shutdownMAct;
        }
    }
}
