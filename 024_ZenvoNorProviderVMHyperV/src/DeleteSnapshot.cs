using ManagementObject = System.Management.ManagementObject;
using ManagementPath = System.Management.ManagementPath;

using Debug = PvmLogWrapper.Debug;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Snapshot = ZenvoNor.Model.Snapshot;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Delete Snapshot operation
    /// </summary>
    internal class DeleteSnapshot : HyperVMachineOperation, IDeleteSnapshot
    {
        private static readonly string KEY_TIMEOUT = "DeleteSnapshotTimeout";
        private static readonly int defaultTimeout = 160;

        private Snapshot snapshot = null;

        /// <summary>
        /// Gets the VM model.
        /// </summary>
        /// <value>The VM model.</value>
        public Machine VM
        {
            get
            {
                return base.Machine;
            }
        }

        /// <summary>
        /// Gets the Snapshot model.
        /// </summary>
        /// <value>The Snapshot model.</value>
        public Snapshot Snapshot
        {
            get
            {
                return this.snapshot;
            }
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="DeleteSnapshot"/> class.
        /// </summary>
        /// <param name="manager">The Manager Model</param>
        /// <param name="vm">The VM model.</param>
        /// <param name="snapshot">Snapshot model with destroy target name on HyperV.</param>
        public DeleteSnapshot(Manager manager, Machine vm, Snapshot snapshot)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.snapshot = snapshot;
        }

        /// <summary>
        /// Process Worker thread.
        /// </summary>
        protected override void WorkerImpl()
        {
            // Search target VM
            HyperVVM vm = SearchVM(RequiredVMInfo.None);
            base.ProgressPercentage = 10;

            // Initial conditions.
            Debug.Log("Target VM: {0}({1})", vm.Name, vm.ElementName);
            Debug.Log("Target Snapshot: {0}", Snapshot.Name);

            //delete the snapshot and the vhd
            uint rStatus = vm.RemoveSnapshotByName(snapshot.Name, out this.job);
            //Wait for job completed
            WaitForJobCompleted(rStatus);
        }
    }
}
