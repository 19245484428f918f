using System;

using ManagementObject = System.Management.ManagementObject;

using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Snapshot = ZenvoNor.Model.Snapshot;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Modify Snapshot
    /// </summary>
    internal class ModifySnapshot : HyperVMachineOperation, IModifySnapshot
    {
        private static readonly string KEY_TIMEOUT = "ModifySnapshotTimeout";
        private static readonly int defaultTimeout = 160;
        
        private Snapshot snapshot;
        private Snapshot newSnapshot;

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
        /// Gets the new Snapshot model.
        /// </summary>
        /// <value>The new Snapshot model.</value>
        public Snapshot NewSnapshot
        {
            get
            {
                return this.newSnapshot;
            }
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ModifySnapshot"/> class.
        /// </summary>
        /// <param name="manager">The Manager Model</param>
        /// <param name="vm">The VM model.</param>
        /// <param name="snapshot">Snapshot model with destroy target name on HyperV.</param>
        /// <param name="newSnapshot">New Snapshot model.</param>
        public ModifySnapshot(Manager manager, Machine vm, Snapshot snapshot, Snapshot newSnapshot)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.snapshot = snapshot;
            this.newSnapshot = newSnapshot;
        }

        /// <summary>
        /// Process Worker thread.
        /// </summary>
        protected override void WorkerImpl()
        {
            HyperVVM vm = base.SearchVM(RequiredVMInfo.None);
            this.ProgressPercentage = 10;

            // The name lookup, the duplicate check and the modify are done under the scope lock,
            // so concurrent renames cannot collide.
            lock (Scope)
            {
                //Search target snapshot
                using (ManagementObject ss = vm.GetSnapshotByName(snapshot.Name))
                {
                    if (ss == null)
                    {
                        throw new OperationException(string.Format(Resources.MSG_SNAPSHOT_NOT_FOUND, snapshot.Name));
                    }

                    // Modify
                    this.ProgressPercentage = 40;
                    bool modified = false;
                    // An empty new name keeps the old one, so callers can change only the
                    // description.
                    if (string.IsNullOrEmpty(newSnapshot.Name))
                    {
                        newSnapshot.Name = snapshot.Name;
                    }
                    else if (!string.Equals(snapshot.Name.ToUpper(), newSnapshot.Name.ToUpper())) //case insensitive comparation
                    {
                        using (ManagementObject nss = vm.GetSnapshotByName(newSnapshot.Name))
                        {
                            if (nss != null)
                            {
                                throw new DuplicateNameException(string.Format(Resources.MSG_DUPLICATE_NAME, newSnapshot.Name));
                            }
                        }

                        modified = true;
                    }

                    // A description change alone is enough to trigger a modify; when nothing
                    // changed, no job is started.
                    if (string.Compare(snapshot.Description, newSnapshot.Description) != 0)
                    {
                        modified = true;
                    }

                    if (modified)
                    {
                        #region Progress
                        uint rStatus = vm.ModifySnapshot(ss.Path, this.newSnapshot, out this.job);
                        
                        // Wait for job
                        WaitForJobCompleted(rStatus);
                        #endregion
                    }
                }
            }
        }
    }
}
