/*
 * Removes a VM manager. Under the Cmdb lock it lists the manager's host managers, deletes the
 * manager from the CMDB, then drops the cached WMI scope of each listed host.
 */
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
	public class RemoveManager :
		HyperVManagerOperation,
		IRemoveManager
	{

		public RemoveManager(Manager manager) :
			base(manager)
		{
		}

		protected override void WorkerImpl()
		{
			HyperVWMI hvWMI = HyperVWMI.Instance;

            List<Manager> colNodeManagers = null;
            lock (HyperVMutex.Cmdb)
			{
				// The hosts are read before the delete, so they are still known once the manager
				// is gone.
				colNodeManagers = DaoUtility.GetHostManagers(Manager);

				CmdbUtility.DeleteVMManager(Manager, NotifyMessage);

				ProgressPercentage = 50;

				// WMI
				foreach (Manager nodemanager in colNodeManagers)
				{
					hvWMI.DeleteScope(nodemanager);
				}
			}
		}
	}
}
