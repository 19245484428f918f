/*
 * Renames a virtual machine snapshot and replaces its description. The snapshot is identified by
 * the name in Snapshot, and the new values come from NewSnapshot. WorkerImpl settles the final
 * name and description first and only connects to the server when either one differs, ignoring
 * case, from the current values. On a change it checks that the new name is free, renames the
 * snapshot and waits until the VM shows it. It then replaces NewSnapshot with the model read back
 * from the server.
 */
using System;
using System.Linq;
using System.Text;


using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class ModifySnapshot : EntityOperation, IModifySnapshot
    {
        public ZenvoNor.Model.Machine VM { get { return this.vm; } }
        ZenvoNor.Model.Machine vm;

        public ZenvoNor.Model.Snapshot Snapshot { get { return this.snapshot; } }
        ZenvoNor.Model.Snapshot snapshot;

        public ZenvoNor.Model.Snapshot NewSnapshot { get { return this.newSnapshot; } }
        ZenvoNor.Model.Snapshot newSnapshot;

        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public ModifySnapshot(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm, ZenvoNor.Model.Snapshot snapshot, ZenvoNor.Model.Snapshot newSnapshot)
            : base(manager, VMwareOperation.GetTimeout("ModifySnapshot", 3600))
        {
            this.vm = vm;
            this.snapshot = snapshot;
            this.newSnapshot = newSnapshot;
        }

        protected override void WorkerImpl()
        {
            string machineName = this.VM.Name;
            VMwareOperation.Trace.Log("called : " + machineName);

            //------------------------------
            // parameters
            //------------------------------
            string newName = !string.IsNullOrEmpty(this.NewSnapshot.Name) ? this.NewSnapshot.Name : this.Snapshot.Name;
            this.ValidateParameters(newName);

            // 引数で説明文が渡されてこない場合、元々の説明文が設定されてしまうので、
            // 説明文の長さが0の場合説明文を空文字で上書きする
            string newDescription = !string.IsNullOrEmpty(this.NewSnapshot.Description) ? this.NewSnapshot.Description : "";

            // Both comparisons ignore case, so changing "Base" to "base" with the same description
            // counts as no change. In that case no connection is made, progress goes straight to
            // 100, and NewSnapshot keeps the values the caller passed in.
            if (String.Compare(newName, this.Snapshot.Name, true) != 0 || 
                String.Compare(newDescription, this.Snapshot.Description, true) != 0)
            {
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

                //------------------------------
                // validate
                //------------------------------
                if (String.Compare(newName, this.Snapshot.Name, true) != 0)
                {
                    // The duplicate check runs only when the name differs ignoring case, so an
                    // edit that changes only the description never checks names.
                    VirtualMachineSnapshotObject.CheckDuplicateName(connection, vm, newName);
                }

                //------------------------------
                // find snapshot, 存在確認
                //------------------------------
                VirtualMachineSnapshotObject machineSnapshot = VirtualMachineSnapshotObject.FindByName(connection, vm, this.Snapshot.Name);
                // This local shadows the snapshot field. this.Snapshot is still the caller's
                // model.
                VirtualMachineSnapshot snapshot = machineSnapshot.Snapshot;

                //------------------------------
                // modify snapshot
                //------------------------------
                snapshot.RenameSnapshot(newName, newDescription);

                // The caller's NewSnapshot is given the final name and description before the
                // wait, so WaitForVmHasSnapshot receives those values. RenameSnapshot's return
                // value is not used, and this wait follows it instead of WaitFor.
                NewSnapshot.Name = newName;
                NewSnapshot.Description = newDescription;
                WaitForVmHasSnapshot( vm, NewSnapshot );
                vm.RefreshAll();

                //------------------------------
                // get changed snapshot
                //------------------------------
                machineSnapshot = VirtualMachineSnapshotObject.FindByName(connection, vm, newName);
                // The local newSnapshot shadows the field. The next line assigns through this. so
                // the field is replaced by the model read back under the new name.
                VMwareVirtualMachineSnapshot newSnapshot = VMwareVirtualMachineSnapshot.Convert(this.VM, machineSnapshot);
                this.newSnapshot = newSnapshot.Model;
            }
            #region Progress
            this.ProgressPercentage = 100;
            #endregion
            VMwareOperation.Trace.Log("ok : " + machineName);
        }

        private void ValidateParameters(string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                throw new ZenvoNor.Provider.OperationException(Resource.SnapshotNameNotSpecified);
            }
            if (newName.Contains("%") || newName.Contains("/") || newName.Contains("\\"))
            {
                throw new ZenvoNor.Provider.OperationException(Resource.SnapshotNameNotEscaped);
            }
        }

    }
}
