/*
 * Deletes one snapshot from a virtual machine, identified by the name in the Snapshot model, and
 * then refreshes the machine in the CMDB. WorkerImpl looks the snapshot up by name and waits for
 * its removal task. It then fetches the VM again and, holding the shared machine lock, rescans and
 * converts it so the VM property is replaced by the updated model. The Snapshot property keeps the
 * model the caller passed in.
 */
using System;
using System.Text;


using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class DeleteSnapshot : EntityOperation, IDeleteSnapshot
    {
        public ZenvoNor.Model.Machine VM { get { return this.vm; } }
        ZenvoNor.Model.Machine vm;

        public ZenvoNor.Model.Snapshot Snapshot { get { return this.snapshot; } }
        ZenvoNor.Model.Snapshot snapshot;

        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public DeleteSnapshot(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm, ZenvoNor.Model.Snapshot snapshot)
            : base(manager, VMwareOperation.GetTimeout("DeleteSnapshot", 3600))
        {
            this.vm = vm;
            this.snapshot = snapshot;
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
            CheckNoActiveTask(vm);

            //------------------------------
            // find snapshot, 存在確認
            //------------------------------
            VirtualMachineSnapshotObject machineSnapshot = VirtualMachineSnapshotObject.FindByName(connection, vm, this.Snapshot.Name);
            // This local shadows the snapshot field. From here on, snapshot means the server-side
            // object, while this.Snapshot still holds the caller's model.
            VirtualMachineSnapshot snapshot = machineSnapshot.Snapshot;

            //------------------------------
            // remove snapshot
            //------------------------------
            var task = snapshot.RemoveSnapshot(false);
            WaitFor(task);

            // The VM is looked up again after the removal so the refresh below starts from a new
            // object rather than the one used before the task.
            vm = this.FindVirtualMachine(connection, this.VM);

            //------------------------------
            // update machine
            //------------------------------
            DateTime beginDate = DateTime.Now;
            lock(VMwareMutex.Machine)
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
