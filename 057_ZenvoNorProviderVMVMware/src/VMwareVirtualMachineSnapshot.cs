/*
 * Copies a VM snapshot into a Snapshot model. The snapshot is linked to its owning machine by
 * ParentId, and its ID is taken from the snapshot's managed object reference value.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareVirtualMachineSnapshot
    {
        #region internal field
        internal Snapshot Model;
        #endregion

        #region private Constructor
        private VMwareVirtualMachineSnapshot(Machine vm, VirtualMachineSnapshotObject snaphot)
        {
            Model = new Snapshot();
            Model.CreateTime = snaphot.CreateTime;
            Model.Current = snaphot.Current;
            Model.Description = snaphot.Description;
            Model.Name = snaphot.Name;
            Model.ParentId = vm.Identifier;
            Model.Path = snaphot.Path;
            Model.SnapshotId = snaphot.Snapshot.Self.Value;
            // Every snapshot made here is flagged as both a VM snapshot and one held in the
            // virtual platform.
            Model.Type = SnapshotType.VM | SnapshotType.InVirtualPlatform;
        }
        #endregion

        #region public static Method
        internal static VMwareVirtualMachineSnapshot Convert(Machine vm, VirtualMachineSnapshotObject snaphot)
        {
            Logger.Information.Trace5("called : " + snaphot.Name);

            var cObj = new VMwareVirtualMachineSnapshot(vm, snaphot);

            return cObj;
        }
        #endregion
    }
}
