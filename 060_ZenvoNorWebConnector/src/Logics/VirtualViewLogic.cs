/*
 * Maps VM servers and VMs to virtual view paths of the form
 * virtual:/manager/datacenter/server[/vm] and resolves such a path back to a VM server. A
 * machine's datacenter is the nearest Datacenter group above it, found through
 * IPhysicalGroupLogic. The manager segment is the manager's host name, else its IP address, else
 * its URL, else empty, and a blank datacenter name is shown as "Default Name". The lookup by path
 * compares names by these same rules. The overloads that take no session open their own CMDB
 * transaction.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using System.ServiceModel;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.WebConnector.Logics
{
	public partial class VirtualViewLogic : LogicBase, IVirtualViewLogic
	{
		/// <summary>
		/// Resolves the server by path, then hands it to IHostLogic for its details; an unknown
		/// path throws before any detail lookup.
		/// </summary>
		public HostModels GetVMServerDetailByVirtualViewPath(HostDesignator virtualViewPath)
		{
			var hsvc = LogicFactory.Get<IHostLogic>();

			var vms = GetVMServerByVirtualViewPath(virtualViewPath);
			return hsvc.GetHostDetail(vms);
		}

		public Machine GetVMServerByVirtualViewPath(HostDesignator virtualViewPath)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				return GetVMServerByVirtualViewPath(session, virtualViewPath);
			}
		}

		/// <summary>
		/// Throwing form of FindDatacenter, used where a path must be built.
		/// </summary>
		public PhysicalGroup GetDatacenter(Transaction session, Machine vms)
		{
			var r = FindDatacenter(session, vms);
			if (r == null)
			{
				throw new HttpDatacenterNotFoundException(vms);
			}
			return r;
		}

		public PhysicalGroup FindDatacenter(Transaction session, Machine vms)
		{
			var svc = LogicFactory.Get<IPhysicalGroupLogic>();
			var r = svc.FindParentDatacenter(session, vms.Identifier);
			return r;
		}

		/// <summary>
		/// Returns null for a null machine or for one that is neither a VM server nor a VM. A VM's
		/// path is its server's path plus the VM name, for example virtual:/mgr/dc1/srv1/vm1.
		/// </summary>
		public string GetMachineVirtualViewPath(Transaction session, Machine machine)
		{
			if (machine == null || (!machine.IsVMServer() && !machine.IsVM()))
			{
				return null;
			}
			if (machine.IsVMServer())
				return GetVMServerVirtualViewPath(session, machine);
			else
				return GetVMVirtualViewPath(session, machine);
		}

		private string GetVMServerVirtualViewPath(Transaction session, Machine vms)
		{
			var dc = GetDatacenter(session, vms);
			return string.Format("{0}/{1}", GetDatacenterVirtualViewPath(session, dc), vms.Name);
		}

		private string GetVMVirtualViewPath(Transaction session, Machine vm)
		{
			var vms = LogicFactory.Get<IVmsLogic>().GetVMServer(vm);
			return string.Format("{0}/{1}", GetVMServerVirtualViewPath(session, vms), vm.Name);
		}

		/// <summary>
		/// Unlike GetDatacenter, this logs a warning and returns null when the server has no
		/// datacenter.
		/// </summary>
		public string GetDatacenterVirtualViewPath(Transaction session, Machine vms)
		{
			var dc = FindDatacenter(session, vms);
			if (dc == null)
			{
				Logger.Warn("Datacenter not found: vms={0} ({1})", vms.Name, vms.Identifier);
				return null;
			}
			return GetDatacenterVirtualViewPath(session, dc);
		}

		public string GetDatacenterVirtualViewPath(Transaction session, PhysicalGroup datacenter)
		{
			var vmgr = GetVirtualManager(session, datacenter);
			return string.Format("virtual:/{0}/{1}", GetManagerNameInternal(vmgr),
				datacenter.Name.IsBlank() ? "Default Name" : datacenter.Name);
		}

		/// <summary>
		/// The path of the manager's (first) datacenter; with none, the manager's own level.
		/// </summary>
		public string GetDatacenterVirtualViewPath(Transaction session, Manager manager)
		{
			var dc = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>().Enumerate(manager)
				.FirstOrDefault(e => e.Type == PhysicalGroupType.Datacenter);
			if (dc == null)
			{
				return string.Format("virtual:/{0}", GetManagerNameInternal(manager));
			}
			return GetDatacenterVirtualViewPath(session, dc);
		}

		/// <summary>
		/// The VM server named by a virtual view path "virtual:/manager/datacenter/server".
		/// </summary>
		public Machine GetVMServerByVirtualViewPath(Transaction session, HostDesignator virtualViewPath)
		{
			var managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
			var groupDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
			var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
			var relations = CmdbCache.Of<Cache.PhysicalGroupRelation>().GetList(session);

			// Searches every manager whose name matches, then each of its datacenters whose
			// displayed name matches, then each machine related to that datacenter; the first VM
			// server with exactly the given name wins. Only machines directly related to the
			// datacenter are checked, not those in groups below it.
			foreach (var manager in managerDao.Enumerate().Where(e => GetManagerNameInternal(e) == virtualViewPath.VirtualManagerName))
			{
				foreach (var dc in groupDao.Enumerate(manager).Where(e => e.Type == PhysicalGroupType.Datacenter &&
					(e.Name.IsBlank() ? "Default Name" : e.Name) == virtualViewPath.DatacenterName))
				{
					foreach (var relation in relations.Where(e => e.PhysicalGroupId == dc.Identifier))
					{
						var machine = machineDao.Read(relation.TargetId);
						if (machine != null && machine.IsVMServer() && machine.Name == virtualViewPath.VMServerName)
						{
							return machine;
						}
					}
				}
			}
			// No match at any level ends in a not-found error that carries the original
			// designator.
			throw new HttpHostNotFoundException(virtualViewPath.Designator);
		}

		/// <summary>
		/// The virtual manager that manages the datacenter (null when none).
		/// </summary>
		private Manager GetVirtualManager(Transaction session, PhysicalGroup datacenter)
		{
			return session.GetDao<ConfigurationManagement.Dao.Manager>().Enumerate(datacenter).FirstOrDefault();
		}

		/// <summary>
		/// A manager with no host name but with an IP address is named by that address's string
		/// form; a null manager gets an empty name.
		/// </summary>
		private string GetManagerNameInternal(Manager manager)
		{
			if (manager == null)
			{
				return "";
			}
			if (manager.HostName.IsNotBlank())
			{
				return manager.HostName;
			}
			if (manager.IpAddress != null)
			{
				return manager.IpAddress.ToString();
			}
			if (manager.Url != null)
			{
				return manager.Url.ToString();
			}

			return "";
		}

	}
}
