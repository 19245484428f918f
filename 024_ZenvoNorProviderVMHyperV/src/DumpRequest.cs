/*
 * Triggers a crash dump in a running Hyper-V VM by injecting a non-maskable interrupt through the
 * host. The host must be Windows Server 2012 R2 or later and the VM must be powered on; otherwise
 * an OperationException is thrown before anything is sent. The resulting job is then waited on
 * until it completes.
 */
using System;

namespace ZenvoNor.Provider.VM.HyperV
{
    class DumpRequest : HyperVMachineOperation, IDumpRequest
    {
        private ZenvoNor.Model.Manager vmServerManager;
        private ZenvoNor.Model.Machine vm;

        public DumpRequest(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm)
            :base(manager, vm)
        {
            this.vmServerManager = manager;
            this.vm = vm;
        }

        protected override void WorkerImpl()
        {
            HyperVVM hvvm = SearchVM(RequiredVMInfo.PowerStatus);

            if (!Scope.IsLaterWS2012R2)
            {
                throw new OperationException(string.Format(Resources.MSG_OPERATION_NOT_SUPPORTED_PRE_WS2012R2, Scope.Hostname));
            }
            if (!PowerStatus.On.Equals(hvvm.GetPowerStatus()))
            {
                throw new OperationException(string.Format(Resources.MSG_VM_NOT_ON, vm.Name));
            }

            uint result = Scope.InjectNonMaskableInterrupt(hvvm.Name, hvvm.ElementName, out job);
            WaitForJob(result);
        }
        /// <summary>
        /// Waits for the injection job. If the wait fails and the start result was the
        /// access-denied code, an extra error naming the VM is logged before the original exception
        /// is rethrown.
        /// </summary>
        private void WaitForJob(uint result)
        {
            try
            {
                WaitForJobCompleted(result);
            }
            catch (Exception ex)
            {
                if (result == HyperVWMIBase.JOB_ACCESS_DENIED)
                {
                    HyperVOperation.Error.Log(Resources.MSG_ACCESS_DENIED, vm.Name);
                }

                throw ex;
            }
        }
    }
}
