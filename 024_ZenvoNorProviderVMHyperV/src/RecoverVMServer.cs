/*
 * Recovers a disconnected VM server by deciding, for VMs registered on more than one host of its
 * datacenter, which host keeps each one and removing the others. WorkerImpl marks the server
 * connected and then, under the CMDB lock, gathers host specs and VM lists through the shared
 * SelectAndUnregister object. It chooses a primary host per VM, moves the CMDB record to that host
 * and deletes the other copies. A recount after unregistering must find no duplicates left, or the
 * operation fails. Warnings gathered by the helpers in WarningMessages are sent and cleared after
 * each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class RecoverVMServer : HyperVMachineOperation, IRecoverVMServer
    {
        private static readonly string KEY_TIMEOUT = "RecoverVMServerTimeout";
        private static readonly int defaultTimeout = 3600;

        private Manager vmServerManager;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        private Machine vmServerMachine;

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        /// <summary>
        /// Filled by GetVirtualMachines and UnregisterVirtualMachine. It is cleared after each
        /// flush so that each warning is notified only once.
        /// </summary>
        private List<String> WarningMessages = new List<string>();
        /// <summary>
        /// Created in WorkerImpl and read by GetVirtualMachines. GetHostSystemSpec must run first
        /// so that HostInfo is populated.
        /// </summary>
        private SelectAndUnregister sau;

        public RecoverVMServer(Manager manager, Manager VMServerManager, Machine VMServerMachine)
            : base(manager, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.vmServerManager = VMServerManager;
            this.vmServerMachine = VMServerMachine;
        }

        protected override void WorkerImpl()
        {
            // Recovery is refused unless the server is currently Disconnected.
            if (ConnectionStatus.Disconnected != VMServerManager.ConnectionStatus)
            {
                throw new OperationException(string.Format(Resources.MSG_VMS_NOT_DISCONNECTED_STATE, VMServerManager.HostName));
            }

            base.ProgressPercentage = 5;

            Scope = GetScope(VMServerManager, true);

            HyperVOperation.Debug.Log("Change the connect status of special VM server({0}).", VMServerManager.HostName);
            // The server is marked Connected in the database before any duplicate checks run.
            DaoUtility.UpdateManagerConnection(VMServerManager, ConnectionStatus.Connected, true);

            base.ProgressPercentage = 15;
            // Host discovery, selection, unregistering and the final recount all run while holding
            // this lock.
            lock (HyperVMutex.Cmdb)
            {
                PhysicalGroup datacenter = DaoUtility.GetDatacenterByMachine(vmServerMachine);

                sau = new SelectAndUnregister(datacenter);
                sau.GetHostSystemSpec();

                base.ProgressPercentage = 20;
                sau.VirtualMachineDict = GetVirtualMachines();
                foreach (string warn in WarningMessages)
                {
                    NotifyMessage(EventHistoryLevel.WARNING, warn);
                }
                WarningMessages.Clear();

                base.ProgressPercentage = 50;
                sau.CreateSelectManagerSpec();
                sau.DecideSelectManagerSpec();

                base.ProgressPercentage = 70;
                UnregisterVirtualMachine(sau.VmInfo);
                foreach (string warn in WarningMessages)
                {
                    NotifyMessage(EventHistoryLevel.WARNING, warn);
                }
                WarningMessages.Clear();

                base.ProgressPercentage = 90;
                // Remaining selection entries trigger a fresh scan. The operation fails if that
                // scan still finds duplicated VMs.
                if (sau.VmInfo.Length > 0)
                {
                    if (!Confirm(sau))
                    {
                        throw new OperationException(Resources.MSG_VM_REMAIN_DUPLICATED);
                    }
                }

                base.ProgressPercentage = 100;
            }
        }

        /// <summary>
        /// Builds a dictionary from each reachable host's manager to its VM status list.
        /// Disconnected hosts add a warning. Hosts that throw are only logged, and hosts with no
        /// VMs are left out.
        /// </summary>
        private Dictionary<Manager, VirtualMachineStatus[]> GetVirtualMachines()
        {
            Dictionary<Manager, VirtualMachineStatus[]> virtualMachines = new Dictionary<Manager, VirtualMachineStatus[]>();

            foreach (HostSystemSpec hostInfo in sau.HostInfo)
            {
                if (hostInfo.Manager.ConnectionStatus == ConnectionStatus.Disconnected)
                {
                    WarningMessages.Add(string.Format(Resources.MSG_VMS_DISCONNECTED, hostInfo.Machine.Name));
                    Logger.Debug.Log(Resources.MSG_VMS_DISCONNECTED, hostInfo.Machine.Name);
                    continue;
                }
                try
                {
                    HyperVScope vmServer = GetScope(hostInfo.Manager);
                    VirtualMachineStatus[] vmStatuses = vmServer.GetVirtualMachineStatus();
                    if (vmStatuses.Length != 0)
                    {
                        HyperVOperation.Debug.Log("The VM count of VM server({0}) : {1}", hostInfo.Machine.Name, vmStatuses.Length);
                        virtualMachines.Add(hostInfo.Manager, vmStatuses);
                    }
                }
                catch
                {
                    HyperVOperation.Debug.Log("Can not connect to VM server({0}).", hostInfo.Manager.HostName);
                }
            }

            return virtualMachines;
        }

        private void UnregisterVirtualMachine(SelectManagerSpecList[] SelectManagerSpecsList)
        {
            foreach (SelectManagerSpecList SelectManagerSpecs in SelectManagerSpecsList)
            {
                // A group without a chosen primary host gets a warning, and none of its copies are
                // touched.
                if (SelectManagerSpecs.PrimarySpec == null)
                {
                    WarningMessages.Add(string.Format(Resources.MSG_VMS_NOT_SELECTED, SelectManagerSpecs.ElementName));
                    continue;
                }
                foreach (SelectManagerSpec SelectManagerSpec in SelectManagerSpecs.TotalSpecList)
                {
                    VirtualMachineStatus vmStatus = SelectManagerSpec.VirtualMachine;
                    Machine vm = SelectManagerSpec.Machine;
                    if (vm == null)
                    {
                        vm = SelectManagerSpecs.FindVmMachine(SelectManagerSpecs.Name);
                    }

                    // For the primary copy only the CMDB record is moved to its host; nothing is
                    // deleted. If the VM has no CMDB machine, a warning is added and break skips
                    // the rest of this group. Entries listed before the primary have already been
                    // processed by then.
                    if (SelectManagerSpecs.PrimarySpec == SelectManagerSpec)
                    {
                        if (null == vm)
                        {
                            WarningMessages.Add(string.Format(Resources.MSG_VM_NOT_MANAGED, SelectManagerSpecs.ElementName));
                            Logger.Debug.Log(SelectManagerSpecs.Name + " is not managed by TALTANOR.");
                            break;
                        }
                        Logger.Debug.Log("Move the VM '{0}' to the VM server '{1}' in CMBD.", vmStatus.ElementName, SelectManagerSpec.HostSpec.Machine.Name);
                        CmdbUtility.MoveVM(vm, SelectManagerSpec.HostSpec.Manager, SelectManagerSpec.HostSpec.Manager.Type);
                        continue;
                    }
                    // A failed unregister becomes a warning, and the loop continues with the next
                    // copy.
                    try
                    {
                        Logger.Debug.Log(vmStatus.ElementName + " unregistered from " + SelectManagerSpec.HostSpec.Manager.HostName);
                        UnregisterVM(vm, vmStatus, SelectManagerSpec);
                    }
                    catch (Exception e)
                    {
                        string warning = string.Format(Resources.MSG_VM_UNREGISTER_FAILED, SelectManagerSpecs.ElementName, SelectManagerSpec.HostSpec.Machine.Name, e.Message);
                        WarningMessages.Add(warning);
                        Logger.Debug.Log(warning);
                    }
                }
            }
        }

        private void UnregisterVM(Machine vm, VirtualMachineStatus vmStatus, SelectManagerSpec spec)
        {
            // The configuration file path comes from the machine's configuration entry named by
            // ConfigurationFilePath. The file is opened for reading and held open until the
            // finally block; a missing file throws before the host is touched.
            String vmDataPath = DaoUtility.EnumerateMachineConfiguration(vm).Find(item => item.Name.Equals(HyperVWMIBase.ConfigurationFilePath)).Data;

            FileStream vmDataFile = new FileStream(vmDataPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite,1);

            try
            {
                HyperVScope LocalScope = GetScope(spec.HostSpec.Manager);
                // If no VM with that element name exists on the host, nothing is changed.
                // Otherwise a running VM is powered off and waited on before deletion, and its
                // record is then unregistered through the recovered server's scope.
                lock (LocalScope)
                {
                    HyperVVM hvvm = LocalScope.GetVMByElementName(vmStatus.ElementName);
                    if (hvvm != null)
                    {
                        if (hvvm.PowerStatus != PowerStatus.Off)
                        {
                            uint result = hvvm.PowerOff(out job);
                            WaitForJobCompleted(result);
                        }
                        uint jobResult = LocalScope.DeleteVM(vmStatus.CSPath, out job);
                        WaitForJobCompleted(jobResult);
                        Scope.UnregisterVM(vm.Uuid);
                    }
                }

                Thread.Sleep(1000);
            }
            finally
            {
                vmDataFile.Dispose();
            }
        }

        /// <summary>
        /// Clears and re-collects the VM lists, then rebuilds the selection specs. Returns true
        /// only when no duplicated VM remains.
        /// </summary>
        private bool Confirm(SelectAndUnregister sau)
        {
            sau.VirtualMachineDict.Clear();
            sau.VirtualMachineDict = GetVirtualMachines();
            sau.CreateSelectManagerSpec();
            HyperVOperation.Debug.Log("Duplicate virtual machine count : " + sau.VmInfo.Length);
            return sau.VmInfo.Length == 0;
        }
    }
}
