/*
 * Registers a top-level Hyper-V manager in the CMDB while holding the shared Cmdb lock. After the
 * duplicate check it sets the manager's product name and version and marks it managed and
 * connected. It then attaches one new managed datacenter group, named "DefaultDataCenter", of type
 * ComputeServerCluster and with a fresh Guid.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
	public class AddManager :
		HyperVManagerOperation,
		IAddManager
	{
		public AddManager(Manager manager) :
			base(manager)
		{
		}

		protected override void WorkerImpl()
		{
			lock (HyperVMutex.Cmdb)
			{
				CheckNotAlreadyExists(this.Manager);
				this.ProgressPercentage = 30;
	
				base.Manager.ProductName = Converter.MANAGER_PRODUCT_NAME;
				base.Manager.Version = Converter.MANAGER_PRODUCT_VERSION;
	
				PhysicalGroup topGroup = new PhysicalGroup();
				topGroup.Name = "DefaultDataCenter";
				topGroup.Type = PhysicalGroupType.ComputeServerCluster;
				topGroup.Uuid = Guid.NewGuid();
				topGroup.ManagedStatus = ManagedStatus.Managed;
	
				Manager.ManagedStatus = ManagedStatus.Managed;
				Manager.ConnectionStatus = ConnectionStatus.On;
	
				VMManagerStructure vmManager = new VMManagerStructure(Manager);
				vmManager.DatacenterCollection.Add(new DatacenterStructure(topGroup));
	
				this.ProgressPercentage = 70;
	
				// The manager and its single datacenter are written in one call, with
				// NotifyMessage passed along.
				CmdbUtility.CreateVMManager(vmManager, NotifyMessage);
			}
		}
	}
}
