/*
 * Powers a machine off through the operations from OperationFactory.PowerOff, ending the unit with
 * the exception if building or starting them throws. PostProcessOnSuccess sets the machine to
 * PowerOff with its OS NotActive, updates manager status and records a shutdown. PowerCycleUnit
 * uses this class, with history recording off, as the first step of its emulated cycle.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class PowerOffUnit : PowerOperationUnitBase
	{
        public PowerOffUnit(Machine machine, PowerControlTargetBase caller)
            : this(machine, caller, true) { }

        public PowerOffUnit(Machine machine, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory) { }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_PowerOff; } }
        protected sealed override bool ExecutableManagementServer { get { return false; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                TryPrimaryOperations(OperationFactory.PowerOff(Machine));
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        protected sealed override void PostProcessOnSuccess()
        {
            UpdateMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.NotActive);
            UpdateManagerStatus();
            RecordShutdown();
        }
    }
}
