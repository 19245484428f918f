/*
 * Runs an ACPI shutdown of one machine as a power-operation unit. Execute passes the operations
 * from OperationFactory.AcpiShutdown to TryPrimaryOperations. PostProcessOnSuccess marks the
 * machine PowerOff with its OS NotActive, refreshes manager status and records a shutdown. An
 * exception while building or starting the operations ends the unit as not canceled, carrying that
 * exception.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class AcpiShutdownUnit : PowerOperationUnitBase
	{
        public AcpiShutdownUnit(Machine machine, PowerControlTargetBase caller)
            : this(machine, caller, true) { }

        public AcpiShutdownUnit(Machine machine, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory) { }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_AcpiShutdown; } }
        protected sealed override bool ExecutableManagementServer { get { return false; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                TryPrimaryOperations(OperationFactory.AcpiShutdown(Machine));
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

        /// <summary>
        /// Supplies the generic not-supported message for the base class's no-operations-on-VM
        /// case.
        /// </summary>
        protected sealed override string MessageNoOperationsVM()
        {
            return MessageNotSupported();
        }
    }
}
