/*
 * Reverts a Hyper-V virtual machine to a named snapshot as a timed power operation run by
 * WorkerImpl. The machine is located first, then powered off if it is running (through the cluster
 * when it is clustered), and then reverted while the scope lock is held. Afterward its recorded
 * power state and NIC data are updated.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class RevertVM : HyperVPowerOperation, IRevertVM
    {
        public Machine VM
        {
            get { return Machine; }
        }

        private Snapshot snapshot;

        public Snapshot Snapshot { get { return snapshot; } }

        /// <summary>
        /// The timeout is the value configured under KEY_TIMEOUT, or defaultTimeout if none is set,
        /// multiplied by 1000, so the default of 160 gives 160000.
        /// </summary>
        public RevertVM(Manager manager, Machine vm, Snapshot snapshot)
            : base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.snapshot = snapshot;
        }

        protected override void WorkerImpl()
        {
            HyperVScope scope = null;
            HyperVVM hyperVvm = SearchVM(RequiredVMInfo.NIC | RequiredVMInfo.IsClustered);
            ProgressPercentage = 10;

            #region snapshot
            // A missing snapshot ends the operation before any lock is taken or any power change
            // is made.
            using (System.Management.ManagementObject snap = hyperVvm.GetSnapshotByName(snapshot.Name))
            {
                if (snap == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SNAPSHOT, snapshot.Name));
                }

                try
                {
                    // scope is assigned inside the Enter call, so finally releases only a lock
                    // that was actually reached; if reading Scope throws, scope stays null.
                    System.Threading.Monitor.Enter(scope = this.Scope);

                    #region power off
                    // Powers off when the status reads On, or when the raw status value equals the
                    // number chosen by IsLaterWS2012R2.
                    if (hyperVvm.TryGetPowerStatus() == PowerStatus.On || 
                        (this.Scope.IsLaterWS2012R2 ? 9 : 32768) == hyperVvm.GetPowerStatusValue())
                    {
                        if (hyperVvm.IsClustered)
                        {
                            cluster = GetCluster(Manager);
                            using (System.Management.ManagementObject rd = cluster.GetVMResourceSelected(hyperVvm, null))
                                TakeVMOffline(hyperVvm, OfflineAction.TurnOff, rd);
                        }
                        else
                        {
                            uint ret = hyperVvm.PowerOff(out job);
                            WaitForJobCompleted(ret);
                        }

                        CheckPowerState(hyperVvm, PowerStatus.Off);
                        HyperVOperation.Trace.Log("Power off the virtual machine.");
                    }
                    #endregion power off
                    ProgressPercentage = 50;
                    HyperVOperation.Debug.Log("Target VM: {0}({1})", hyperVvm.Name, hyperVvm.ElementName);
                    HyperVOperation.Debug.Log("Target Snapshot: {0}", Snapshot.Name);
                    uint snapRet = hyperVvm.RevertVM(snap, out job);
                    WaitForJobCompleted(snapRet);
                    // The power state is read after the revert rather than assumed, so the
                    // recorded status follows the machine's actual state.
                    PowerStatus powerStatus = hyperVvm.TryGetPowerStatus();
                    UpdateCmdbMachineStatus(powerStatus);
                    UpdateUnassignedNic(hyperVvm);
                }
                finally
                {
                    if (scope != null) System.Threading.Monitor.Exit(scope); 
                }
            }
            #endregion snapshot
        }
        private static readonly string KEY_TIMEOUT = "ReverVMTimeout";
        private static readonly int defaultTimeout = 160;
    }
}
