/*
 * Removes every snapshot tree of a Hyper-V VM. The worker finds the VM, fetches its root
 * snapshots, and for each root calls RemoveSnapshotStree and waits for that job to finish before
 * starting the next one; the roots collection is disposed at the end. The timeout is read from
 * configuration, with a default in seconds, and the constructor converts it to milliseconds.
 */
using System;

using ManagementObject = System.Management.ManagementObject;
using ManagementObjectCollection = System.Management.ManagementObjectCollection;

using Debug = PvmLogWrapper.Debug;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Delete All Snapshots
    /// </summary>
    internal class DeleteAllSnapshots : HyperVMachineOperation, IDeleteAllSnapshots
    {

        /// <summary>
        /// Configuration key passed to GetTimeout; its value is in seconds and is multiplied by
        /// 1000 in the constructor.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "DeleteAllSnapshotTimeout";
        /// <summary>
        /// Fallback in seconds when the key is absent, giving 160000 ms.
        /// </summary>
        private static readonly int defaultTimeout = 160;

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
        /// Initializes a new instance of the 
        /// <see cref="DeleteAllSnapshots"/> class.
        /// </summary>
        /// <param name="manager">The Manager Model</param>
        /// <param name="vm">The VM model.</param>
        public DeleteAllSnapshots(Manager manager, Machine vm)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
        }

        /// <summary>
        /// Process Worker thread.
        /// </summary>
        protected override void WorkerImpl()
        {
            //Search Target VM
            HyperVVM vm = base.SearchVM(RequiredVMInfo.None);
            Debug.Log("Target VM :{0}:", vm.Name);
            base.ProgressPercentage = 10;
            
            // Returns null when the VM has no snapshots, so the result is checked before use.
            ManagementObjectCollection roots = vm.GetAllRootSnapshot();
            try
            {
                base.ProgressPercentage = 30;
                // Null means there is nothing to delete; the early return still runs the finally
                // block, which skips disposal for null.
                if (roots == null)
                {
                    Debug.Log("VM{0}has no snapshot", vm.ElementName);
                    return;
                }

                foreach (ManagementObject root in roots)
                {
                    // Each root is disposed as soon as its removal job has finished.
                    using (root)
                    {
                        //delete the snapshot tree
                        uint rStatus = vm.RemoveSnapshotStree(root, out this.job);
                        #region Progress
                        // Waiting here keeps deletions one at a time, because each removal call
                        // overwrites the shared job field.
                        WaitForJobCompleted(rStatus);
                        #endregion
                    }
                }
            }
            finally
            {
                // Null guard for the early-return path.
                if (roots != null)
                {
                    roots.Dispose();
                }
            }
        }
    }
}
