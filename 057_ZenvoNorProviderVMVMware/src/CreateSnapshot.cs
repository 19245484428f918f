/*
 * Creates a named snapshot of one virtual machine through the VimApi connection and then reports
 * the resulting state back. WorkerImpl validates the name, locates the VM, rejects a duplicate
 * name and waits for the create task. It then reads the new snapshot back by name into the
 * Snapshot property. Finally it refreshes the VM under the shared machine lock, pushes it to the
 * CMDB and replaces the VM property with the updated model.
 */
using System;
using System.Linq;
using System.Text;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CreateSnapshot : EntityOperation, ZenvoNor.Provider.ICreateSnapshot
    {
        public ZenvoNor.Model.Machine VM { get { return this.vm; } }
        ZenvoNor.Model.Machine vm;

        public ZenvoNor.Model.Snapshot Snapshot { get { return this.snapshot; } }
        ZenvoNor.Model.Snapshot snapshot;

        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public CreateSnapshot(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm, ZenvoNor.Model.Snapshot snapshot)
            : base(manager, VMwareOperation.GetTimeout("CreateSnapshot", 3600))
        {
            this.vm = vm;
            this.snapshot = snapshot;
        }


        protected override void WorkerImpl()
        {
            // The name is captured here because this.vm is replaced inside the lock below, so the
            // closing log line still reports the name the call started with.
            string machineName = this.VM.Name;
            VMwareOperation.Trace.Log("called : " + machineName);

            // Validation runs before any connection is opened, so a bad name fails without
            // contacting the server.
            this.ValidateParameters();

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
            // already exists check by snapshot name
            //------------------------------
            VirtualMachineSnapshotObject.CheckDuplicateName(connection, vm, this.Snapshot.Name);

            //------------------------------
            // create snapshot
            //------------------------------
            var task = vm.CreateSnapshot(this.Snapshot.Name, this.Snapshot.Description, true, true);
            WaitFor(task);

            // The snapshot data is refreshed after the task ends so FindByName can see the new
            // entry. The caller's Snapshot model is then replaced with the one built from the
            // server's object.
            vm.RefreshSnapshot();
            VirtualMachineSnapshotObject machineSnapshot = VirtualMachineSnapshotObject.FindByName(connection, vm, this.Snapshot.Name);
            VMwareVirtualMachineSnapshot snap = VMwareVirtualMachineSnapshot.Convert(this.VM, machineSnapshot);
            this.snapshot = snap.Model;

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

        private void ValidateParameters()
        {
            if (string.IsNullOrEmpty(this.Snapshot.Name))
            {
                throw new ZenvoNor.Provider.OperationException(Resource.SnapshotNameNotSpecified);
            }
            // Names containing %, / or \ are rejected. For example "daily/1" throws
            // SnapshotNameNotEscaped while "daily-1" passes. A null or empty name has already been
            // caught by the check above.
            if (this.Snapshot.Name.Contains("%") || this.Snapshot.Name.Contains("/") || this.Snapshot.Name.Contains("\\"))
            {
                throw new ZenvoNor.Provider.OperationException(Resource.SnapshotNameNotEscaped);
            }
        }

    }
}
