using ManagementObject = System.Management.ManagementObject;
using ManagementPath = System.Management.ManagementPath;

using Debug = PvmLogWrapper.Debug;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Snapshot = ZenvoNor.Model.Snapshot;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// CreateSnapshot
    /// </summary>
    internal class CreateSnapshot : HyperVMachineOperation, ICreateSnapshot
    {
        private static readonly string KEY_TIMEOUT = "CreateSnapshotTimeout";
        /// <summary>
        /// Timeout in seconds; 160 becomes 160,000 ms.
        /// </summary>
        private static readonly int defaultTimeout = 160;

        private Snapshot snapshot;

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
        /// <see cref="CreateSnapshot"/> class.
        /// </summary>
        /// <param name="manager">The Manager Model</param>
        /// <param name="vm">The VM model.</param>
        /// <param name="snapshot">Snapshot model with destroy target name on HyperV.</param>
        public CreateSnapshot(Manager manager, Machine vm, Snapshot snapshot)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.snapshot = snapshot;
        }

        /// <summary>
        /// Process Worker thread.
        /// </summary>
        protected override void WorkerImpl()
        {
            //Search Target VM
            HyperVVM vm = base.SearchVM(RequiredVMInfo.None);
            
            // Initial conditions
            base.ProgressPercentage = 10;
            Debug.Log("Target VM :{0}:", vm.Name);

            // The duplicate-name check, the create and the rename are all done under the scope
            // lock, so two creates cannot both pass the name check.
            lock (Scope)
            {
                //Check Duplicate Name
                using (ManagementObject ss = vm.GetSnapshotByName(snapshot.Name))
                {
                    if (ss != null)
                    {
                        throw new DuplicateNameException(string.Format(Resources.MSG_DUPLICATE_NAME, snapshot.Name));
                    }
                }

                // Search Status (Paused)
                base.ProgressPercentage = 30;
                // A paused state is 9 on WS2012R2 and later and 32768 on older hosts; creation is
                // refused while paused, except on WS2016 and later.
                if (((Scope.IsLaterWS2012R2 ? 9 : 32768) == vm.GetPowerStatusValue()) && !Scope.IsLaterWS2016)
                {
                    throw new DuplicateNameException(string.Format(Resources.MSG_VM_BAD_POWER_STATE, "Paused"));
                }
                
                ManagementPath snapshotPath = null;
                uint rStatus = vm.CreateSnapshot(out snapshotPath, out this.job);

                // Wait for job
                WaitForJobCompleted(rStatus);
                base.ProgressPercentage = 60;

                //After WS2012, if CreateSnapshot does not output Snapshot Path, get current snapshot and output its path.
                if(snapshotPath == null)
                {
                    using (ManagementObject currentSnapshot = vm.GetCurrentSnapshot())
                    {
                        if (currentSnapshot == null)
                        {
                            throw new OperationException(Resources.MSG_CREATE_SNAPSHOT_ERROR);
                        }

                        snapshotPath = currentSnapshot.Path;
                    }
                }

                base.ProgressPercentage = 80;
                // Set Snapshot Information
                rStatus = vm.ModifySnapshot(snapshotPath, snapshot, out this.job);

                // Wait for job
                WaitForJobCompleted(rStatus);
            }
        }
    }
}
