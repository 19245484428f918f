/*
 * Adds a standalone Hyper-V host under a datacenter. With the Cmdb lock held it checks
 * credentials, hostname and duplicates, then gets the shared WMI scope for the host. Under the
 * scope's own lock it refreshes the scope, reads the VM list and converts the host and its VMs
 * into one structure that is written to the CMDB. Cluster nodes and duplicate machines are
 * rejected, and the cached scope is dropped on that path and on cancel.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
	public class AddVMServer :
		HyperVMachineOperation,
		IAddVMServer
	{
		public Manager VMServerManager
		{
			get { return vmServerManager; }
		}

		public Machine VMServerMachine
		{
			get { return vmServerMachine; }
		}

		public PhysicalGroup Datacenter
		{
			get { return datacenter; }
		}

		public AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter) :
			base(manager)
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.datacenter = datacenter;
		}

		protected override void WorkerImpl()
		{
			lock (HyperVMutex.Cmdb)
			{
				CheckIDPW(this.vmServerManager);
				CheckHostname(this.vmServerManager, "HostName");

				string userId = HyperVScope.GetUserID( vmServerManager );

				Debug.Log("Hostname: {0}", vmServerManager.HostName);
				Debug.Log("IP Address: {0}", vmServerManager.IpAddress);
				Debug.Log("User Name: {0} ({1})", vmServerManager.UserId, userId);

				// The type is set before the duplicate check, so the check runs against the
				// WMIHost form of this manager.
				vmServerManager.Type = ManagerType.WMIHost;
				CheckNotAlreadyExists(this.vmServerManager);
				ProgressPercentage = 20;
				
				Scope = HyperVWMI.Instance.GetScope(this.vmServerManager);

				lock (this.Scope)
				{
					Scope.update();
					
					Dictionary<Guid, HyperVVM> vms = Scope.GetVMList(RequiredVMInfo.Collect);
					if (DaoUtility.isEnableMACAddressRange())
						UpdateMacAddressSetting(vms, datacenter.ManagedStatus);

					VMServerMachineStructure vmServerMachineStructure = HyperVHostMachine.Convert
					(
						this.vmServerManager,
						this.Scope,
						vms
					);

					// The host machine itself is stored unmanaged, while its own manager entry is
					// marked managed.
					vmServerMachineStructure.Model.ManagedStatus = ManagedStatus.Unmanaged;
					if (vmServerMachineStructure.VMServerManager != null)
					{
						vmServerMachineStructure.VMServerManager.Model.ManagedStatus = ManagedStatus.Managed;
					}

					// Cluster
					try
					{
						if (Scope.IsClusterNode())
						{
							throw new AddressConflictException(string.Format(Resources.MSG_NOT_STANDALONE_HOST, Scope.Hostname));
						}
						CheckNotAlreadyExists(vmServerMachineStructure.Model);
					}
					catch (AddressConflictException)
					{
						// Only an AddressConflictException releases the scope here, and it is
						// rethrown unchanged.
						HyperVWMI.Instance.DeleteScope(vmServerManager);
						throw;
					}

					ProgressPercentage = 60;

					CmdbUtility.CreateVMServer(vmServerMachineStructure, Manager, datacenter, NotifyMessage);

					CheckScope();
					// After creation the fields are replaced with the models held by the
					// structure, so the public properties return what was written.
					vmServerMachine = vmServerMachineStructure.Model;
					vmServerManager = vmServerMachineStructure.VMServerManager.Model;
				}
			}
		}

		protected override void CancelProcessImpl()
		{
			CancelJob();
			HyperVWMI.Instance.DeleteScope(vmServerManager);
		}

		private Manager vmServerManager;
		private Machine vmServerMachine;
		private PhysicalGroup datacenter;
	}
}
