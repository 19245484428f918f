/*
 * Implements three Hyper-V provider operations; each does its work in an overridden WorkerImpl and
 * reports progress through ProgressPercentage. ModifyDatacenter validates the group's name and
 * updates it in the configuration database under the HyperVMutex.Cmdb lock. RemoveVMServer reads
 * the host's MAC addresses before deleting its database record and its scope, then releases those
 * addresses from preallocation. DeleteVM finds the VM on its host and checks its power state.
 * Then, holding the scope lock, it takes the VM out of the cluster if needed, deletes and
 * unregisters it, removes its database entry, and cleans up switch ports and, when asked, disk
 * files and directories.
 */
using System;
using System.Collections.Generic;
using System.Management;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Threading;
using System.Diagnostics;

namespace ZenvoNor.Provider.VM.HyperV {
	#region Operation Classes
	
	public class ModifyDatacenter: HyperVManagerOperation, IModifyDatacenter {
		public Model.PhysicalGroup Datacenter {
			get {
				return datacenter;
			}
		}

		public ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
			: base(manager) {
			this.datacenter = datacenter;
		}

		protected override void WorkerImpl() {
			// Holding HyperVMutex.Cmdb across both the existence check and the update stops any
			// other code that takes the same lock from writing the database between the two steps.
			lock (HyperVMutex.Cmdb) {
				PreCheck();
				CheckNotAlreadyExists(datacenter);
				ProgressPercentage = 30;
				CmdbUtility.UpdatePhysicalGroup(Datacenter);
				return;
			}
		}
        
		/// <summary>
		/// Null is tested before empty so each case gets its own message. Both throw
		/// OperationException naming "Datacenter", before any database access.
		/// </summary>
		private void PreCheck() {
			if(datacenter.Name == null) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, "Datacenter"));
			}
			if(datacenter.Name == "") {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, "Datacenter"));
			}
		}

		private PhysicalGroup datacenter; // target datacenter
	} // class ModifyDatacenter

	public class RemoveVMServer: HyperVMachineOperation, IRemoveVMServer {
		public Manager VMServerManager {
			get { return vmServerManager; }
		}

		public Machine VMServerMachine {
			get { return vmServerMachine; }
		}

		public RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine) :
		base(manager) {
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
		}

		protected override void WorkerImpl() {
			Debug.Log("HostName: {0}", vmServerManager.HostName);

			// Delete the record of <Scope> from the table managed by provisioning manager
			HyperVWMI accessor = HyperVWMI.Instance;

			// Starts empty. If the address query below throws, the exception is swallowed and
			// RemovePreallocatedMacs later receives this empty list, so removing the host still
			// goes ahead.
			List<ulong> macAddressList = new List<ulong>();
			// Gets the used mac address list in host.
			try
			{
				if (DaoUtility.isEnableMACAddressRange())
				{
					// The addresses are read from the host's scope here, before DeleteScope is
					// called on that same manager further down.
					HyperVScope scope = HyperVWMI.Instance.GetScope(vmServerManager);
					macAddressList = scope.GetMacAddressList();
				}
			}
			catch (Exception)
			{
				//do nothing
			}

			// Only the database delete runs inside the Cmdb lock. DeleteScope and the MAC release
			// run outside it.
			lock(HyperVMutex.Cmdb) {
				CmdbUtility.DeleteVMServer(vmServerMachine, Manager, NotifyMessage);
			}

			ProgressPercentage = 50;
			accessor.DeleteScope(vmServerManager);
			
			// Clear the MAC Address of the deleted host
			if (DaoUtility.isEnableMACAddressRange())
			{
				AssignMacAddress assignMacAddress = AssignMacAddress.GetInstance();
				assignMacAddress.RemovePreallocatedMacs(macAddressList);
			}
		}

		private Manager vmServerManager; // target provisioning manager
		private Machine vmServerMachine; // target hardware entity
	} // class RemoveVMServer
	
	public class DeleteVM: HyperVMachineOperation, IDeleteVM {
		private static readonly string KEY_TIMEOUT = "DeleteTimeout";
		private static readonly int defaultTimeout = 180; // in seconds
		
		/// <summary>
		/// Returns the target virtual machine model.
		/// </summary>
		public Machine VM {
			get {
				return Machine;
			}
		}

		/// <summary>
		/// Returns the delete virtual hard disk flag.
		/// </summary>
		public bool DeleteVirtualDisk {
			get {
				return deleteVirtualDisk;
			}
		}

        /// <summary>
        /// Stays null unless CreateAvhdList finds a version for the VM; the cleanup code checks for
        /// null before using it.
        /// </summary>
        List<string> AvhdList;
        List<string> DeleteDirectoryList = new List<string>();

		/// <summary>
		/// Private member to save port list that should be deleted
		/// </summary>
		List<string> PortList = new List<string>();

		/// <summary>
		/// Creates a DeleteVM object.
		/// </summary>
		/// <param name="manager">Provisioning manager of provisioning server.</param>
		/// <param name="vm">Machine of destroy target virtual machine.</param>
		/// <param name="deleteVirtualDisk">Whether to destroy target virtual hard disk or not.</param>
		public DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk) :
		base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000) {
			this.deleteVirtualDisk = deleteVirtualDisk;
		}

		/// <summary>
		/// Same as the other constructor, but sets force, and the timeout default is 600 seconds
		/// instead of 180.
		/// </summary>
		public DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk, bool force) :
		base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000) {
			this.deleteVirtualDisk = deleteVirtualDisk;
			this.force = force;
		}

		protected override void WorkerImpl() {
			HyperVScope workItemScope = null;

			Debug.Log("Force?" + force);

			HyperVVM target = null;
			try {
				target = SearchVM(RequiredVMInfo.Setting | RequiredVMInfo.GlobalSetting | RequiredVMInfo.Disk | RequiredVMInfo.IsClustered);
			} catch(OperationException) {
				// When the lookup fails and force is off, the exception is rethrown. When force is
				// on, it is rethrown only if the host manager reports UserAuthError or
				// NetworkError. Otherwise, including when the host manager can't be found, only
				// the database entry is removed and the method returns at 80 percent.
				if (force) {
					Manager hostManager = null;
					try {
						hostManager = DaoUtility.GetHostManagerByVM(this.VM);
					} catch (OperationException e) {
						Debug.Log("GetHostManagerByVM failed." + e.Message);
					}

					if (hostManager != null) {
						if (hostManager.ConnectionStatus == ConnectionStatus.UserAuthError ||
							hostManager.ConnectionStatus == ConnectionStatus.NetworkError) {
							throw;
						}
					}

					Debug.Log("VM not found. Deleting DB entry only.");
					ProgressPercentage = 80;
					CmdbUtility.DeleteVM(this.VM, NotifyMessage);
					return;
				} else {
					throw;
				}
			}
			Debug.Log("Target VM: {0}({1})", target.Name, target.ElementName);
			ProgressPercentage = 20;

			PowerStatus status = target.GetPowerStatus();
			// With force, a running VM is accepted here and turned off later, either through the
			// cluster's TakeOffline or through PowerOff.
			if((!force) && (status != PowerStatus.Off)) { // The target VM must be powered off.
				throw new OperationException(string.Format(Resources.MSG_VM_BAD_POWER_STATE, status));
			}
			ProgressPercentage = 40;

			PreLock();
			// Every step from the disk checks to the final cleanup runs while holding the lock on
			// Scope, bracketed by PreLock and PostLock.
			lock (workItemScope = Scope) {
				PostLock();
				Trace.Log("Lock DeleteVM start");

				// CheckReferred throws if another VM uses a non-shared disk, so nothing has been
				// deleted yet when that happens.
				if (deleteVirtualDisk) {
					// Check the vhd of each target vm
					CheckReferred(Machine, target);
					//Get avhd list
					CreateAvhdList(target);
                }

                // Get the list which preallocated MAC address before deleted with GetPortList()
                string[] instanceIDList = target.GetSnapshotsInstanceID();
				List<ulong> macAddressList;
				// Ports and MACs are gathered before Scope.DeleteVM. The MACs are released right
				// away; PortList is used in the finally block below.
				PortList = target.GetPortList(out macAddressList);
				if (DaoUtility.isEnableMACAddressRange())
				{
					AssignMacAddress assignMacAddress = AssignMacAddress.GetInstance();
					assignMacAddress.RemovePreallocatedMacs(macAddressList);
				}
                

				ProgressPercentage = 50;

				string resourceName = null;
				// resourceName is registered as being deleted, and a running VM is taken offline
				// using the remaining time converted to seconds. Any failure is logged, the entry
				// is removed, and the deletion still continues.
				if (target.IsClustered) {
					try {
						resourceName = Scope.Cluster.GetResourceName(target.Name);
						Scope.Cluster.AddDeleteVMEntry(resourceName);

						if (status != PowerStatus.Off) {
							ManagementObject resource = Scope.Cluster.GetVMResourceSelected(target,null);
                            try
                            {
                                Scope.Cluster.TakeOffline(target, OfflineAction.TurnOff, resource, TimeLeft / 1000);
                            }
                            finally
                            {
                                // The cluster resource is disposed whether or not TakeOffline
                                // succeeds.
                                if (resource != null)
                                {
                                    resource.Dispose();
                                }
                            }
						}
						PreLock();
						Scope.Cluster.UnregisterVM(target);
						PostLock();
					} catch (Exception e) {
						Debug.Log("Failed to unregister vm from cluster.: {0}", e.ToString());
						Scope.Cluster.RemoveDeleteVMEntry(resourceName);
					}
				} else {
					if (status != PowerStatus.Off) {
						// PowerOff starts a job; WaitForJobCompleted waits on its return code
						// before the delete begins.
						uint res = target.PowerOff(out job);
						WaitForJobCompleted(res);
						Debug.Log("Power off the virtual machine ");
					}
				}

				// Progress is set to 60 while the delete job is still running, then the method
				// waits for it.
				uint res2 = Scope.DeleteVM(target, out job);
				ProgressPercentage = 60;
				WaitForJobCompleted(res2);

				Debug.Log("VM was deleted: {0}({1})", Machine.Uuid, Machine.Name);
				ProgressPercentage = 70;

				Scope.UnregisterVM(Machine.Uuid);
				// Runs whenever the scope has a cluster, even for a VM that isn't clustered, in
				// which case resourceName is still null.
				if (Scope.Cluster != null) {
					Scope.Cluster.DeleteVMCacheEntry(target.Name);
					Scope.Cluster.RemoveDeleteVMEntry(resourceName);
				}

				ProgressPercentage = 80;
				// The finally block deletes switch ports, disk files and directories even if the
				// database delete throws.
				try {
					CmdbUtility.DeleteVM(this.VM, NotifyMessage);
				} finally {
					foreach(string portId in PortList) {
						Scope.DeleteSwitchPort(portId);
					}
					
					if (deleteVirtualDisk) {
                        //Delete avhd
                        if (AvhdList != null && AvhdList.Count != 0)
                        {
                            foreach (string item in AvhdList)
                            {
                                Scope.DeleteFile(item);
                            }
                        }

						foreach(VMDisk vd in target.VMDiskList) {
							// A disk is deleted only if its Name matches the virtual-hard-disk
							// string for the host generation (the newer string on WS2012R2 and
							// later) and it isn't a shared VHD. IsDeleteVirtualDiskFile then
							// decides; if it refuses, a message reports that the file is still in
							// use.
							if(((Scope.IsLaterWS2012R2 ? vd.Name == "Microsoft:Hyper-V:Virtual Hard Disk" : vd.Name == "Microsoft Virtual Hard Disk")) && !HyperVVM.IsSharedVirtualDisk(Scope, vd.info.Path)) //without shared VHD
							{
                                if (Scope.IsDeleteVirtualDiskFile(vd.info.DataStorePath))
                                {
                                    Scope.DeleteFile(vd.info.Path);

                                    //delete the directory is no longer used.
                                    if (!DeleteDirectoryList.Contains(System.IO.Path.GetDirectoryName(vd.info.Path)))
                                    {
                                        DeleteDirectoryList.Add(System.IO.Path.GetDirectoryName(vd.info.Path));
                                    }
                                    Scope.DeleteDatastoreFile(vd.info.Path);
                                }
                                else
                                {
                                    NotifyMessage(EventHistoryLevel.Unknown, Resources.MSG_VIRTUAL_DISK_FILE_ALREADY_USED_IN_PROFILE, vd.info.Path);
                                }
							}
						}
					}
					else {
						// When disks are kept, each one is only logged as disconnected.
						foreach(VMDisk vd in target.VMDiskList) {
							HyperVOperation.Info.Log(Resources.MSG_DISCONNECT_DISK, target.ElementName, vd.info.DataStorePath);
						}
					}

                    target.RemoveVMDir(DeleteDirectoryList);

					Trace.Log("Lock DeleteVM end");
				}
			}
		}

		/// <summary>
		/// Finds the partitions behind each disk's datastore path and checks every other VM that
		/// uses them. Machines with the same Uuid or that aren't VMs are skipped. A non-shared disk
		/// in use by another VM throws. A shared one collects names instead, for example "vmA,
		/// vmB", and sends one notice per partition.
		/// </summary>
		private void CheckReferred(Machine machine, HyperVVM vm) {
			List<string> pathList = new List<string>();
			foreach(VMDisk vd in vm.VMDiskList) {
				pathList.Add(vd.info.DataStorePath);
			}

			List<DiskPartition> diskPartitions = DaoUtility.GetDiskPartitions(pathList);
			foreach(DiskPartition dp in diskPartitions) {
				bool isSharedVirtualDisk = false;
				if (HyperVVM.IsSharedVirtualDisk(vm.Scope, dp.DeviceFilePath)) {
					isSharedVirtualDisk = true;
				}

				List<Machine> machines = DaoUtility.GetMachines(dp);
				string machines2 = string.Empty;
				foreach(Machine machine2 in machines) {
                    if (machine.Uuid != machine2.Uuid && IsVM(machine2)) {
						Debug.Log("Matched: {0} - {1}", dp.Name, machine2.Name);
						if (isSharedVirtualDisk) {
							if (string.IsNullOrEmpty(machines2)) {
								machines2 += machine2.Name;
							}
							else {
								machines2 += ", " + machine2.Name;
							}
							continue;
						}
						else {
							throw new OperationException(string.Format(Resources.MSG_REFERENCED_VHD, dp.Name, machine2.Name));
						}
					}
				}
				if (!string.IsNullOrEmpty(machines2)) {
					NotifyMessage(EventHistoryLevel.Unknown, string.Format(Resources.MSG_VM_SHARED_DISK_DELETE, dp.DeviceFilePath, machine.Name, machines2));
				}
			}
		}

        /// <summary>
        /// これから削除する仮想マシンのAVHDリストを作成する
        /// </summary>
        private void CreateAvhdList(HyperVVM vm)
        {
            // AvhdList is left null when GetVersion returns null.
            if (deleteVirtualDisk)
            {
                string version = vm.GetVersion();
                if (version != null)
                {
                    //これから削除する仮想マシンのAVHDを取得
                    AvhdList = vm.GetAVHDList();
                }
            }
        }

		private bool deleteVirtualDisk; // whether to destroy target virtual hard disk or not
		private bool force; // whether to delete forcibly or not
	} // class DeleteVM

	#endregion

} // namespace ZenvoNor.Provider.VM.HyperV
