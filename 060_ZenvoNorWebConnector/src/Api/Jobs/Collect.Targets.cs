namespace ZenvoNor.WebConnector.Api.Jobs
{
	using System.Collections.Generic;
	using System.Linq;

	using ZenvoNor.ConfigurationManagement;
	using ZenvoNor.DataAccess;
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Base.ModelExtensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Validator;

	using Manager = ZenvoNor.Model.Manager;

	/// <summary>
	/// The collect types that name their targets: groups (paths), managers (host names or addresses),
	/// datacenters (virtual view paths) and VM servers (host designators).
	/// </summary>
	partial class Collect
	{
		internal string CollectGroup()
		{
			BaseValidator.ValidateNotEmpty(this.Request.Targets, "Targets");
			var target = (CollectTargetMap)this.Request.CollectTarget.ToEnum<WebCollectTarget>("CollectTarget");
			var priority = (CollectPriority)this.Request.Priority.ToEnum<WebCollectPriority>("Priority");

			var groupLogic = LogicFactory.Get<IGroupLogic>();
			var items = this.Request.Targets.Select(path =>
			{
				var group = groupLogic.GetServerGroup(path);
				return new TreeNodeItem(group.ParentGroupId, group.Name, group.Identifier, group.Description, group.Type, group.SubType, null);
			}).ToArray();

			Logger.Info("CollectGroup: target={0}, priority={1}, groups=[{2}]", target, priority, this.Request.Targets.Join(", "));
			return Client.CollectGroup(items, target, priority);
		}

		internal string CollectVirtualManager()
		{
			return this.CollectManager(e => e.Type.IsVirtualManager());
		}

		internal string CollectDeploymentManager()
		{
			return this.CollectManager(e => e.Type.IsDpmManager());
		}

		/// <summary>
		/// The managers of the kind named by the targets (every one of the kind without targets).
		/// </summary>
		internal string CollectManager(System.Func<Manager, bool> kind)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				var managers = session.GetDao<ConfigurationManagement.Dao.Manager>().Enumerate().Where(kind).ToList();
				if (this.Request.Targets.IsNotEmpty())
				{
					foreach (var name in this.Request.Targets.Where(name => !managers.Any(e => IsManagerNamed(e, name))))
					{
						throw new HttpSubsystemNotFoundException(new Models.ManagerDesignator(default(ManagerType), name));
					}
					managers = managers.Where(e => this.Request.Targets.Any(name => IsManagerNamed(e, name))).ToList();
				}
				Logger.Info("CollectManager: [{0}]", managers.Select(e => e.HostName).Join(", "));
				return Client.CollectManager(managers.Select(e => e.Identifier).ToArray());
			}
		}

		internal static bool IsManagerNamed(Manager manager, string name)
		{
			return string.Equals(manager.HostName, name, System.StringComparison.OrdinalIgnoreCase) ||
				manager.IpAddress.SafeToString() == name ||
				manager.Url.SafeToString() == name;
		}

		internal string CollectDatacenter()
		{
			BaseValidator.ValidateNotEmpty(this.Request.Targets, "Targets");
			var viewLogic = LogicFactory.Get<IVirtualViewLogic>();
			var items = new List<TreeNodeItem>();
			using (var session = Cmdb.Default.GetTransaction())
			{
				// A datacenter is found through one of its VM servers' paths or by its own path.
				var datacenters = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>().Enumerate(PhysicalGroupType.Datacenter).ToList();
				foreach (var path in this.Request.Targets)
				{
					var dc = datacenters.FirstOrDefault(e => viewLogic.GetDatacenterVirtualViewPath(session, e) == path);
					if (dc == null)
					{
						throw new HttpDatacenterNotFoundException(path);
					}
					items.Add(new TreeNodeItem(System.Guid.Empty, dc.Name, dc.Identifier, dc.Description, dc.Type, null));
				}
			}
			Logger.Info("CollectDatacenter: [{0}]", this.Request.Targets.Join(", "));
			return Client.CollectResource(items.ToArray());
		}

		internal string CollectVMServer()
		{
			BaseValidator.ValidateNotEmpty(this.Request.Targets, "Targets");
			var hostLogic = LogicFactory.Get<IHostLogic>();
			var hosts = hostLogic.EnumerateHostDetailByHostDesignator(this.Request.Targets, MachineType.VMServer, true, false);
			var items = hosts.Select(e => new TreeNodeItem(System.Guid.Empty, e.Machine.Name, e.MachineId, e.Machine.Description, e.Machine.Type, e.Machine.MachineSubType, e.Machine.SummaryStatus)).ToArray();
			Logger.Info("CollectVMServer: [{0}]", hosts.Select(e => e.MachineName).Join(", "));
			return Client.CollectResource(items);
		}
	}
}
