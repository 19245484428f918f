/*
 * Power-cycles a machine. It first runs the operations from OperationFactory.PowerCycle. If those
 * fail with an exception outside a few known kinds, it emulates the cycle by running a
 * PowerOffUnit and then a PowerOnUnit. The child units are invoked with this unit's IsAsync and
 * report progress through UnitProgressChanged. Their completion events drive the chain:
 * AfterPowerCycleOperations, then CompletedPowerOff, then CompletedPowerOn. Each step either ends
 * in UnitCompleted or starts the next one.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class PowerCycleUnit : PowerOperationUnitBase
	{
        public PowerCycleUnit(Machine machine, PowerControlTargetBase caller)
            : this(machine, caller, true) { }

        public PowerCycleUnit(Machine machine, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory) { }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_PowerCycle; } }
        protected sealed override bool ExecutableManagementServer { get { return false; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                TryPrimaryOperations(OperationFactory.PowerCycle(Machine), new PrimaryOperationsCompletedDelegate(AfterPowerCycleOperations));
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        private void AfterPowerCycleOperations(bool canceled, Exception exception)
        {
            // Cancellation, success, and failures of type OperationException, TimeoutException or
            // CmdbOperationException end the unit with that outcome as it is. Any other exception
            // falls through to the off-then-on emulation.
            if (canceled || exception == null || (exception is OperationException) || (exception is System.TimeoutException) || (exception is CmdbOperationException))
            {
                UnitCompleted(canceled, exception);
                return;
            }

            // エミュレーション
            TryPowerOff();
        }

        private void TryPowerOff()
        {
            NotifyTrace(Resource.PowerCycleSimulateion_Started, Machine.Name);
            // The target is 50 while the power-off child runs, and TryPowerOn raises it to 100 for
            // the power-on child.
            TargetProgressPercentage = 50;

            // The child gets the same Machine and Caller with recordHistory false. Its handlers
            // are attached before Invoke, so a synchronous run still reaches CompletedPowerOff.
            powerOffUnit = new PowerOffUnit(Machine, Caller, false);
            powerOffUnit.OperationUnitCompleted += CompletedPowerOff;
            powerOffUnit.ProgressChanged += UnitProgressChanged;

            powerOffUnit.Invoke(IsAsync);
        }

        private void CompletedPowerOff(object sender, EventArgs args)
        {
            // 強制シャットダウンでCPUリセットボタンが押せなかったときなど電源操作自体が失敗した場合
            if (powerOffUnit.Canceled || (powerOffUnit.Exception != null))
            {
                NotifyTrace(Resource.PowerCycleSimulateion_Stoped, Machine.Name);
                UnitCompleted(powerOffUnit.Canceled, powerOffUnit.Exception);
                return;
            }

            TryPowerOn();
        }

        private void TryPowerOn()
        {
            NotifyTrace(Resource.PowerCycleSimulateion_Continue, Machine.Name);
            TargetProgressPercentage = 100;

            // The arguments are recordHistory false, with includeRequestOnly and
            // notifyIfRequestOnly true. This means the request-only power-on operations are tried
            // too, and their start is announced.
            powerOnUnit = new PowerOnUnit(Machine, Caller, false, true, true);
            powerOnUnit.OperationUnitCompleted += CompletedPowerOn;
            powerOnUnit.ProgressChanged += UnitProgressChanged;

            powerOnUnit.Invoke(IsAsync);
        }

        private void CompletedPowerOn(object sender, EventArgs args)
        {
            NotifyTrace(Resource.PowerCycleSimulateion_Finished, Machine.Name);
            // The cycle's outcome is exactly the power-on child's Canceled and Exception, whatever
            // they are.
            UnitCompleted(powerOnUnit.Canceled, powerOnUnit.Exception);
        }

        /// <summary>
        /// Each field is set only when its emulation step starts, so null means that step was never
        /// reached; Cancel relies on this.
        /// </summary>
        private PowerOffUnit powerOffUnit;
        private PowerOnUnit powerOnUnit;

        public sealed override void Cancel()
        {
            base.Cancel();
            if (powerOffUnit != null) { powerOffUnit.Cancel(); }
            if (powerOnUnit != null) { powerOnUnit.Cancel(); }
        }
    }
}
