/*
 * Base class for Xen operations that are bound to one CMDB Machine and combine CMDB reads with
 * XenAPI calls. The CMDB helpers open one transaction per call and wrap any database exception in
 * CmdbOperationException. The XenAPI calls go through the shared Session, and the record and
 * allowed-operation reads are made under CancelLock. On top of these it offers allowed-operation
 * checks for VMs and hosts, reference, power-state and live-state lookups, host selection,
 * snapshot search by name, affinity setting and limits on NIC and disk counts. MaxNicNumber and
 * MaxDiskNumber start at 7 and are replaced from configuration only when GetMaxNicNumber or
 * GetMaxDiskNumber runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XenAPI;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using VM = XenAPI.VM;

    /// <summary>
    /// This is an base class that has a Machine.
    /// </summary>
    public abstract class XenMachineOperation : XenOperation
    {
        /// <summary>
        /// The machine property.
        /// </summary>
        private Machine machine;
        /// <summary>
        /// Gets a machine that is object inherit XenMachineOperation class.
        /// </summary>
        public Machine Machine
        {
            get { return this.machine; }
        }

        /// <summary>
        /// Initializes a new instance of the XenMachineOperation class.
        /// </summary>
        /// <param name="manager"> A manager instance.</param>
        /// <param name="timeout"> A time out value.</param>
        public XenMachineOperation(Manager manager, int timeout) : this(manager, null, timeout) { }

        /// <summary>
        /// Passed as the default to the XenVmNicMax lookup in GetMaxNicNumber.
        /// </summary>
        protected static readonly int DEFAULT_VM_NIC_MAX_NUMBER = 7;

        protected static readonly string XEN_VM_NIC_MAX = "XenVmNicMax";

        /// <summary>
        /// Current NIC limit; it stays 7 until GetMaxNicNumber replaces it.
        /// </summary>
        protected int MaxNicNumber = 7;

        protected static readonly int DEFAULT_VM_DISK_MAX_NUMBER = 7;

        protected static readonly string XEN_VM_DISK_MAX = "XenVmDiskMax";

        /// <summary>
        /// Current disk limit; AllowedMaxDiskNumber refreshes it on each call.
        /// </summary>
        protected int MaxDiskNumber = 7;

        /// <summary>
        /// Initializes a new instance of the XenMachineOperation class.
        /// </summary>
        /// <param name="manager"> A manager instance.</param>
        /// <param name="timeout"> A time out value.</param>
        /// <param name="machine"> A machine instance.</param>
        protected XenMachineOperation(Manager manager, Machine machine, int timeout) : base(manager, timeout)
        {
            this.machine = machine;
        }

        /// <summary>
        /// Same as the three-argument constructor, but it forwards the cancel-support flag to
        /// XenOperation.
        /// </summary>
        protected XenMachineOperation(Manager manager, Machine machine, int timeout, bool CancelSupport) : base(manager, timeout, CancelSupport)
        {
            this.machine = machine;
        }

        #region Method

        /// <summary>
        /// Determines wether vm operation is enabled or disabled. (for vm)
        /// </summary>
        /// <param name="target">The target vm.</param>
        /// <param name="operation">do an operation for the vm.</param>
        protected void CheckOperationEnable(XenRef<VM> target, vm_operations operation)
        {
            Trace.Log("start for vm.");

            try
            {
                List<vm_operations> allowedOperations = null;

                lock (CancelLock)
                {
                    // Update allowed operations
                    VM.update_allowed_operations(this.Session, (string)target);
                    allowedOperations = VM.get_allowed_operations(this.Session, (string)target);
                }

                // Check logic.
                this.CheckOperationEnable<vm_operations>(allowedOperations, operation);
            }
            catch (Failure failure)
            {
                string errorMessage = XenApiUtilities.CreateErrorMessage(failure);
                Error.Log(errorMessage);
                throw new OperationException(errorMessage, failure);
            }

            Trace.Log("end for vm.");
        }

        /// <summary>
        /// Determines wether vm operation is enabled or disabled. (for host)
        /// </summary>
        /// <param name="target">The target host.</param>
        /// <param name="operation">do an operation for the host.</param>
        protected void CheckOperationEnable(XenRef<Host> target, host_allowed_operations operation)
        {
            Trace.Log("start for host.");

            try
            {
                List<host_allowed_operations> allowedOperations = null;

                lock (CancelLock)
                {
                    // get allowed operation
                    allowedOperations = Host.get_allowed_operations(this.Session, (string)target);
                }

                // Check logic.
                this.CheckOperationEnable<host_allowed_operations>(allowedOperations, operation);
            }
            catch (Failure failure)
            {
                string errorMessage = XenApiUtilities.CreateErrorMessage(failure);
                Error.Log(errorMessage);
                throw new OperationException(errorMessage, failure);
            }

            Trace.Log("end for host.");
        }

        #region Protected Method

        protected bool IsVM()
        {
            if (this.Machine != null)
            {
                Trace.Log(string.Format("Machine Name:[{0}]", this.Machine.Name));
            }
            return this.IsVM(this.Machine);
        }

        protected bool IsVM(Machine machine)
        {
            // determine the type.
            return ((((int)machine.Type) & 2162688) == 2162688);
        }

        protected Manager GetManager(Machine machine)
        {
            Trace.Log("start.");
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // Any exception from the lookup is logged and wrapped in
                    // CmdbOperationException.
                    Manager manager = tx.GetDao<Dao.Manager>().Find(machine);

                    Trace.Log("end.");

                    return manager;
                }
                catch (Exception e)
                {
                    Error.Log("DB error.");
                    throw new CmdbOperationException(e);
                }
            }
        }

        protected List<Machine> GetMachines(Manager manager)
        {
            Trace.Log("start.");
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                List<Machine> machines = new List<Machine>();

                try
                {
                    // Builds the complete list inside the transaction, so the caller receives
                    // every machine already read before the transaction is disposed.
                    foreach (Machine machine in tx.GetDao<Dao.Machine>().Enumerate(manager))
                    {
                        machines.Add(machine);
                    }

                    Trace.Log("end.");

                    return machines;
                }
                catch (Exception e)
                {
                    Error.Log("DB error.");
                    throw new CmdbOperationException(e);
                }
            }
        }

        protected XenRef<T> GetReference<T>(Machine machine) where T : XenObject
        {
            // Uses the extended host UUID parameter as the lookup key when the machine has one,
            // and otherwise the machine's own UUID, to resolve the host or VM reference.
            string value = machine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID) ? machine.ExtendedParameters[Converter.EXTENDED_HOST_UUID] : machine.Uuid.ToString();

            // get host/vm reference.
            return XenApiWrapper.GetReference<T>(this.Session, value, this.CancelLock);
        }

        protected vm_power_state GetPowerState(XenRef<VM> target)
        {
            Trace.Log("start.");
            VM vm = XenApiWrapper.GetRecord<VM>(this.Session, target, this.CancelLock);
            // A missing record maps to unknown instead of throwing.
            if (vm == null)
            {
                return vm_power_state.unknown;
            }
            return vm.power_state;
        }

        protected bool GetHostLiveState(XenRef<Host> target)
        {
            Trace.Log("start.");
            Host thost = XenApiWrapper.GetRecord<Host>(this.Session, target, this.CancelLock);
            if (thost == null)
            {
                return false;
            }
            // The host counts as live only when both its record and its metrics record are found
            // and metrics.live is true; a missing record of either kind gives false.
            Host_metrics tmetrics = XenApiWrapper.GetRecord<Host_metrics>(this.Session, thost.metrics, this.CancelLock);

            Trace.Log(string.Format("end. -> Target:[{0}] Result:{1}", thost.hostname, tmetrics != null && tmetrics.live));

            return tmetrics != null && tmetrics.live;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Determines wether allowed operations contains the operation which you want to execute. 
        /// </summary>
        /// <typeparam name="T">Instance type.</typeparam>
        /// <param name="allowedOperations">The list of allowed operations.</param>
        /// <param name="targetOperation">You want to execute an operation.</param>
        private void CheckOperationEnable<T>(List<T> allowedOperations, T targetOperation)
        {
            // Throws OperationException naming the operation when it is not in the allowed list;
            // allowedOperations must not be null.
            if (!allowedOperations.Contains(targetOperation))
            {
                // warn: operation is disabled.
                string message = string.Format(Resources.OPERATION_NOT_ALLOWED + " operation:[{0}]", targetOperation.ToString());
                throw new OperationException(message);
            }
        }

        /// <summary>
        /// 仮想マシンが動作可能なホストをCMDBより選択する。
        /// </summary>
        /// <param name="machine">A instance.</param>
        /// <returns>Selected Host info.</returns>
        protected Machine SelectHost(Machine machine)
        {
            Trace.Log("start.");

            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                Manager vmsManager = null;
                Machine vmsMahcine = null;

                try
                {
                    // Takes the first manager of type XenManagerHOST among the managers enumerated
                    // for the machine and ignores any later ones.
                    foreach (Manager tmanager in tx.GetDao<Dao.Manager>().Enumerate(machine))
                    {
                        if (tmanager.Type == ManagerType.XenManagerHOST)
                        {
                            vmsManager = tmanager;
                            break;
                        }
                    }
                    // Signal error if the manager isn't find.
                    if (vmsManager == null)
                    {
                        Error.Log("Manager is not found.");
                        throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_MANAGER, this.Machine.Name));
                    }

                    // Reads the machine that the host manager is installed on; that machine is the
                    // result.
                    vmsMahcine = tx.GetDao<Dao.Machine>().Read(vmsManager.InstalledMachineId);
                    // Signal error if the host machine isn't find.
                    if (vmsMahcine == null)
                    {
                        Error.Log("Machine is not found.");
                        throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_MACHINE, this.Machine.Name));
                    }

                    Trace.Log("end.");

                    return vmsMahcine;
                }

                catch (OperationException e)
                {
                    Error.Log(e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    Error.Log("DB error.");
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// 対象の仮想マシンが動作可能なホストを選択する。
        /// </summary>
        /// <returns></returns>
        protected Machine SelectHost()
        {
            return this.SelectHost(this.Machine);
        }

        /// <summary>
        /// IsHostProductVersionBelow5
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected bool IsHostProductVersionBelow5(XenRef<Host> target)
        {
            Trace.Log("IsHostProductVersionBelow5 start.");

            Host host = XenApiWrapper.GetRecord<Host>(this.Session, target, this.CancelLock);

            string version = null;
            // Only the part of product_version before the first dot is compared with 5, and a
            // value below 5 returns true. A missing key or an empty value gives false, and a
            // non-numeric first part makes int.Parse throw.
            if (host.software_version.TryGetValue("product_version", out version))
            {
                if (string.IsNullOrEmpty(version))
                {
                    return false;
                }
                Trace.Log(string.Format("product_version:[{0}]", version));
                string[] versionArray = version.Split('.');
                int majorVersion = 5;
                if (versionArray.Length > 0)
                {
                    majorVersion = int.Parse(versionArray[0]);
                }
                if (majorVersion < 5)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Resolves the VM, lists its snapshots and keeps only those whose name label equals name
        /// exactly, with a case-sensitive comparison; the name label is fetched once per snapshot.
        /// No VM, no snapshots or no match throws a not-found OperationException, and two or more
        /// matches throw because the target cannot be decided.
        /// </summary>
        protected XenRef<VM> GetSnapShotByName(Machine vm, string name)
        {
            XenRef<VM> vmVmsReference = this.GetReference<VM>(vm);

            // check vms
            if (vmVmsReference == null || !XenApiUtility.IsNotEmptyReference(vmVmsReference))
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, vm.Name));
            }

            // search snapshot
            List<XenRef<VM>> list = VM.get_snapshots(this.Session, vmVmsReference);

            if (list == null || list.Count == 0)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_SNAPSHOT, name));
            }

            list.RemoveAll(delegate(XenRef<VM> snapshotReference)
            {
                string value = VM.get_name_label(this.Session, snapshotReference);
                if (value == null || value != name)
                {
                    return true;
                }
                return false;
            });

            if (list.Count == 0)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_SNAPSHOT, name));
            }
            else if (list.Count > 1)
            {
                throw new OperationException(string.Format(Resources.XEN_ERROR_CANNOT_DESIDE_TARGET_SNAPSHOT, name));
            }

            return list[0];

        }

        /// <summary>
        /// Host preferred placementの設定
        /// </summary>
        protected void SetAffinity(XenRef<VM> vmReference, Machine vmServerMachine)
        {
            // 帰属先vmsを求める
            XenRef<Host> hostReference = this.Factory.Host.GetReference(vmServerMachine);
            if (hostReference == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, vmServerMachine.Name));
            }

            Debug.Log(string.Format("Set affinitty. -> Target:[{0}]  Host:[{1}]", this.Machine.Name, vmServerMachine.Name));

            // Sets the VM's affinity, its preferred host for placement, to that host.
            VM.set_affinity(this.Session, vmReference, hostReference);

        }

        protected void GetMaxNicNumber()
        {
            // Reads the XenVmNicMax value through GetTimeout with 7 as the default and stores it
            // for CheckExistOverMaxNicRequest.
            MaxNicNumber = GetTimeout(XEN_VM_NIC_MAX, DEFAULT_VM_NIC_MAX_NUMBER);
        }

        /// <summary>
        /// プロファイルにMAX値を超えるNIC追加要求があるかチェック。ある場合は、ログを出力。
        /// </summary>
        /// <param name="machineProfile"></param>
        /// <returns></returns>
        protected void CheckExistOverMaxNicRequest(MachineProfile machineProfile)
        {
            // Uses MaxNicNumber as it stands, so the limit is 7 unless GetMaxNicNumber ran first;
            // an over-limit request is only logged and notified and does not fail.
            if (XenApiUtilities.CheckExistOverMaxNicRequest(machineProfile, MaxNicNumber))
            {
                Logger.Debug.Log(string.Format("VirtualNICs can be edited from #1 to #{0}.", MaxNicNumber));
                NotifyMessage(string.Format(Resources.XEN_CAN_MODIFY_MAX_NIC_NUMBER, MaxNicNumber));
            }
        }

        protected void GetMaxDiskNumber()
        {
            MaxDiskNumber = GetTimeout(XEN_VM_DISK_MAX, DEFAULT_VM_DISK_MAX_NUMBER);
        }

        /// <summary>
        /// Counts virtual-disk profiles as a net change: each Add adds 1, each Remove subtracts 1,
        /// and other types and requests are ignored. The sum is added to the VM's current disk-only
        /// VBD count and compared with the refreshed limit. For example, 5 disks with 3 adds and 1
        /// remove give 5 + 2 = 7, which is allowed under the default 7, while one more add gives 8
        /// and false.
        /// </summary>
        protected bool AllowedMaxDiskNumber(VM target, MachineProfile machineProfile, XenApiFactory factory)
        {
            GetMaxDiskNumber();
            int addAndRemoveCount = 0;

            foreach ( StorageProfile profile in machineProfile.StorageProfiles)
            {
                if (profile.Type == StorageType.VirtualDisk)
                {
                    if (profile.Request == ProfileRequest.Add)
                    {
                        addAndRemoveCount++;
                    }
                    else if (profile.Request == ProfileRequest.Remove)
                    {
                        addAndRemoveCount--;
                    }
                }
            }
            List<VBD> list = this.Factory.VBD.GetApiListOnlyDisk(target);

            if (list.Count + addAndRemoveCount > MaxDiskNumber)
            {
                return false;
            }

            return true;
        }

        #endregion

        #endregion

    }
}
