/*
 * Records a snapshot for a KVM machine in its CMDB record. Only the replica snapshot name is
 * accepted. The domain's boot settings are adjusted, and the name is kept in the machine's
 * extended parameters and saved to the CMDB.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {

    /// <summary>
    /// Create snapshot process
    /// </summary>
    internal class CreateSnapshot : KvmSnapshotOperation, ICreateSnapshot {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="vm">VM</param>
        /// <param name="snapshot">Snapshot</param>
        public CreateSnapshot(Manager manager, Machine vm, Snapshot snapshot)
            : base(manager, vm, snapshot) {}

        /// <summary>
        /// Creates the snapshot
        /// </summary>
        protected override void WorkerImpl() {
            CheckPreCondition();
            // Any other name throws NotSupportedException before the domain or the machine record
            // is touched.
            if (!snapshot.Name.Equals(REPLICA_SNAPSHOT_NAME)) {
                throw new NotSupportedException (Resources.MSG_SNAPSHOT_NOT_SUPPORT_VM);
            }

            if (!Domain.IsDiskBootEnabled()) {
                Domain.EnableDiskBoot();
            }

            Domain.DisableBoot();
            // GetSnapshots reads this same key to report the snapshot.
            Machine.ExtendedParameters[KEY_SNAPSHOT] = snapshot.Name;
            CmdbUtility.UpdateMachine(Machine);
        }
    }
}
