/*
 * Removes every snapshot of one virtual machine and then refreshes that machine's CMDB record. If
 * the refreshed VM reports no snapshots, WorkerImpl returns at 100% without starting a task or
 * touching the CMDB. Otherwise it waits for the removal task and looks the VM up again. Then,
 * under the shared machine lock, it rescans and converts the VM so that the VM property holds the
 * updated model.
 */
using System;
using System.Text;


using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class DeleteAllSnapshots : EntityOperation, IDeleteAllSnapshots
    {
        public ZenvoNor.Model.Machine VM { get { return this.vm; } }
        ZenvoNor.Model.Machine vm;

        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public DeleteAllSnapshots(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm)
            : base(manager, VMwareOperation.GetTimeout("DeleteAllSnapshots", 3600))
        {
            this.vm = vm;
        }


        protected override void WorkerImpl()
        {
            string machineName = this.VM.Name;
            VMwareOperation.Trace.Log("called : " + machineName);

            //------------------------------
            // get ServiceContent
            //------------------------------
            Connection connection = this.GetConnection(this.Manager);
            #region Progress 0 - 5 [%]
            this.ProgressPercentage = 5;
            #endregion

            //------------------------------
            // find VM
            //------------------------------
            var vm = this.FindVirtualMachine(connection, this.VM);
            CheckNoActiveTask( vm );

            // Snapshot data is refreshed here so that IsSnapshoted is read from the server's
            // current state.
            vm.RefreshSnapshot();
            if (!vm.IsSnapshoted)
            {
                this.ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + machineName);
                return;
            }

            //------------------------------
            // remove snapshot
            //------------------------------
            // vm.RemoveAllSnapshots()
            var task = vm.RemoveAllSnapshots();
            WaitFor(task);

            // The VM object is fetched again after the task, so the refresh and conversion below
            // start from a new lookup rather than the object that issued the removal.
            vm = FindVirtualMachine( connection, this.VM );

            //------------------------------
            // update machine
            //------------------------------
            DateTime beginDate = DateTime.Now;
            lock (VMwareMutex.Machine)
            {
                ExtendTimeout(beginDate);
                vm.RefreshAll();
                vm.Scan();

                var new_VM = VMwareVirtualMachine.Convert(vm, true);
                CmdbUtility.UpdateVM(this.VM, new_VM, ManagerType.VC, this.NotifyMessage);
                this.vm = new_VM.Model;
            }
            #region Progress
            this.ProgressPercentage = 100;
            #endregion
            VMwareOperation.Trace.Log("ok : " + machineName);
        }
    }
}
