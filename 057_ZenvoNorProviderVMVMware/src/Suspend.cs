/*
 * Suspends one virtual machine and records it in the CMDB as suspended and offline. After checking
 * the manager connection and the associated ESX state, WorkerImpl starts a suspend task only when
 * the VM is not already suspended. It waits on that task with ExpectedSuspended. The CMDB status
 * update runs in both cases, so an already suspended VM is still recorded.
 */
using System;


using Vim = VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class Suspend : PowerOperation, ISuspend
    {
        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public Suspend(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine machine)
            : base(manager, machine, VMwareOperation.GetTimeout("Suspend", 320))
        { }


        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            CheckManagerConnectionStatus();

            // GetServiceContent
            var connection = this.GetConnection(this.Manager);

            var vm = this.FindVirtualMachine(connection, this.Machine);

            // All properties are refreshed here so that CheckAssociatedEsxState and the
            // power-state test below read current values.
            vm.RefreshAll();
            CheckAssociatedEsxState( vm );

            if (vm.PowerState != Vim.VirtualMachinePowerState.suspended)
            {
              CheckNoActiveTask(vm);

              #region Progress 0 - 20 [%]
              this.ProgressPercentage = 20;
              #endregion

              // vm.Suspend()
              var task = vm.Suspend();
              // Progress moves to 20 only on this path. An already suspended VM jumps straight
              // from 0 to 100.
              WaitFor(task, this.ExpectedSuspended);
            }

            // update associted CMDB Server's machine status
            this.UpdateCmdbMachineStatus( PowerStatus.Suspended, OperatingSystemStatus.Offline );

            #region Progress
            this.ProgressPercentage = 100;
            #endregion
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
    }
}
