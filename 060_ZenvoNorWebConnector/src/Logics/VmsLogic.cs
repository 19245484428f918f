/*
 * Looks up VM servers and their VMs and converts them into host-system responses for three API
 * versions. The version-specific public methods only choose which HostSystemDetailLogic to use,
 * and they share one generic path for a single server and one for the full list. Servers are found
 * through host logic, manager logic, the client or a CMDB transaction, and the VM's host details
 * come from IHostLogic. Migration checks need the source and destination to be the same
 * virtualization type and, except for VMware, the same datacenter.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics.Impl.v20121020;
using ZenvoNor.WebConnector.Logics.Impl.v20131013;
using ZenvoNor.WebConnector.Logics.Impl.v20140410;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// 仮想基盤管理サーバ ロジック
	/// </summary>
	public partial class VmsLogic : LogicBase, IVmsLogic
	{
		#region IVmsLogic

		/// <summary>
		/// ロジック
		/// </summary>
		/// <param name="hostSystem"></param>
		/// <returns></returns>
		public Machine GetVMServer(string hostSystem)
		{
			// A string that is a valid host designator is resolved through host logic; any other
			// string is treated as a manager name.
			if (HostDesignator.IsValid(hostSystem))
			{
				var logic = this.LogicFactory.Get<IHostLogic>();
				return logic.GetVMServerByHostDesignator(hostSystem).Machine;
			}

			var managerLogic = this.LogicFactory.Get<IManagerLogic>();
			return managerLogic.GetVMServerByManagerName(hostSystem).ToUcModel();
		}

		/// <summary>
		/// The VM server that holds the VM.
		/// </summary>
		public Machine GetVMServer(Machine vm)
		{
			// A missing server or a server without a machine is reported as host-not-found with
			// the VM's name, while GetVMServerModels reports the same case with a different
			// exception.
			var detail = Client.GetVMServerMachineByVMMachineId(vm.Identifier);
			if (detail == null || detail.Machine == null)
			{
				throw new HttpHostNotFoundException(vm.Name);
			}
			return detail.Machine;
		}

		/// <summary>
		/// The VM server that holds the VM, with its host.
		/// </summary>
		public HostModels GetVMServerModels(Machine vm)
		{
			var detail = Client.GetVMServerMachineByVMMachineId(vm.Identifier);
			if (detail == null || detail.Machine == null)
			{
				throw new HttpVMServerNotFoundException(vm);
			}
			// The server's machine is expanded into its host models, so the caller gets the host
			// definition too.
			return this.LogicFactory.Get<IHostLogic>().GetHostDetail(detail.Machine);
		}

		/// <summary>
		/// ホストシステム詳細を取得する
		/// </summary>
		/// <param name="hostSystem"></param>
		/// <returns></returns>
		public Models.Responses.v20121020.HostSystemDetail GetHostSystem(string hostSystem)
		{
			var logic = this.LogicFactory.Get<Impl.v20121020.HostSystemDetailLogic>();
			return this.GetHostSystem<Models.Responses.v20121020.HostSystemDetail>(hostSystem, logic);
		}

		/// <summary>
		/// ホストシステム詳細を取得する
		/// </summary>
		/// <param name="hostSystem"></param>
		/// <returns></returns>
		public Models.Responses.v20131013.HostSystemDetail GetHostSystem2(string hostSystem)
		{
			var logic = this.LogicFactory.Get<Impl.v20131013.HostSystemDetailLogic>();
			return this.GetHostSystem<Models.Responses.v20131013.HostSystemDetail>(hostSystem, logic);
		}

		/// <summary>
		/// ホストシステム詳細を取得する
		/// </summary>
		/// <param name="hostSystem"></param>
		/// <returns></returns>
		public Models.Responses.v20140410.HostSystemDetail GetHostSystem3(string hostSystem)
		{
			var logic = this.LogicFactory.Get<Impl.v20140410.HostSystemDetailLogic>();
			return this.GetHostSystem<Models.Responses.v20140410.HostSystemDetail>(hostSystem, logic);
		}

		/// <summary>
		/// The converter's output is cast to T, so the logic version passed in must produce T or a
		/// subtype; a mismatch throws an InvalidCastException.
		/// </summary>
		internal T GetHostSystem<T>(string hostSystem, Impl.v20121020.HostSystemDetailLogic conv) where T : HostSystemDetailBase
		{
			var hostLogic = this.LogicFactory.Get<IHostLogic>();
			var model = hostLogic.GetVMServerByHostDesignator(hostSystem);
			return (T)conv.CreateHostSystemDetailFromCmdbModel(model);
		}


		public HostSystemDetails EnumerateHostSystemList()
		{
			var logic = this.LogicFactory.Get<Impl.v20121020.HostSystemDetailLogic>();
			return this.EnumerateHostSystemList<HostSystemDetails, Models.Responses.v20121020.HostSystemDetail>(logic);
		}

		public Models.Responses.v20131013.HostSystemDetails EnumerateHostSystemList2()
		{
			var logic = this.LogicFactory.Get<Impl.v20131013.HostSystemDetailLogic>();
			return this.EnumerateHostSystemList<Models.Responses.v20131013.HostSystemDetails, Models.Responses.v20131013.HostSystemDetail>(logic);
		}

		public Models.Responses.v20140410.HostSystemDetails EnumerateHostSystemList3()
		{
			var logic = this.LogicFactory.Get<Impl.v20140410.HostSystemDetailLogic>();
			return this.EnumerateHostSystemList<Models.Responses.v20140410.HostSystemDetails, Models.Responses.v20140410.HostSystemDetail>(logic);
		}

		/// <summary>
		/// T is the list type the version returns, and E is the item type each converted detail is
		/// cast to.
		/// </summary>
		internal T EnumerateHostSystemList<T, E>(Impl.v20121020.HostSystemDetailLogic conv)
			where T : List<E>, new()
			where E : HostSystemDetailBase
		{
			// Servers are sorted by machine name before conversion, so the list order is the same
			// whichever version is asked for.
			return this.SearchVMServers()
				.OrderBy(e => e.Machine.Name)
				.Select(e => conv.CreateHostSystemDetailFromCmdbModel(e))
				.Cast<E>()
				.ToCollection<T>();
		}

		/// <summary>
		/// Every VM server in the CMDB with its host (if assigned).
		/// </summary>
		internal IEnumerable<HostModels> SearchVMServers()
		{
			var logic = this.LogicFactory.Get<IHostLogic>();
			// The machines are read and filtered to VM servers inside the transaction, and ToList
			// loads them before the transaction is disposed.
			using (var session = Cmdb.Default.GetTransaction())
			{
				var machines = session.GetDao<ConfigurationManagement.Dao.Machine>().Enumerate().Where(e => e.IsVMServer()).ToList();
				return logic.EnumerateHostDetail(machines);
			}
		}

		public IEnumerable<Machine> EnumerateVM(Machine vms)
		{
			// A null result from the client gives an empty list, and only the machine part of each
			// detail is kept.
			return (Client.EnumerateMachineDetailByVMServerMachineId(vms.Identifier) ?? new MachineDetailCollection())
				.Select(e => e.Machine).ToList();
		}

		public HostSystemSimples EnumerateHostSystemSimples(Model.ResourcePoolCompound pool)
		{
			var logic = this.LogicFactory.Get<IHostLogic>();
			// A null result from the client is replaced by an empty collection, so an empty pool
			// gives an empty response.
			var machines = Client.EnumerateVMServerByGroupInfo(Guid.Empty, Guid.Empty, pool.Identifier) ?? new MachineCollection();
			return logic.EnumerateHostDetail(machines)
				.OrderBy(e => e.Machine.Name)
				.Select(e => ConvertVMServerSimple(e))
				.ToCollection<HostSystemSimples>();
		}

		internal HostSystemSimple ConvertVMServerSimple(HostModels vms)
		{
			var logic = this.LogicFactory.Get<IHostLogic>();

			// Path, status and execute status all come from host logic or the machine, and the
			// UUID is written as text.
			return new HostSystemSimple
			{
				Path = logic.GetHostFullPath(vms.ServerDefinition),
				UUID = vms.Machine.Uuid.ToString(),
				Status = logic.GetHostStatus(vms.Machine),
				ExecuteStatus = vms.Machine.ExecuteStatus.ToLowerString(),
			};
		}

		/// <summary>
		/// VM詳細情報
		/// </summary>
		/// <param name="vms"></param>
		/// <returns></returns>
		public IEnumerable<HostModels> EnumerateVMDetail(Machine vms)
		{
			var logic = this.LogicFactory.Get<IHostLogic>();

			// The VMs are read first and then expanded into host details with their host
			// definitions.
			var vm = this.EnumerateVM(vms);
			return logic.EnumerateHostDetail(vm);
		}

		/// <summary>
		/// VM移動を検証する
		/// </summary>
		/// <param name="srcVms"></param>
		/// <param name="destVms"></param>
		public void ValidateVMMigration(Machine srcVms, Machine destVms)
		{
			// チェック
			var srcType = srcVms.Type.ToVirtualManagerType();
			// Both machine types are mapped to a virtual manager type before comparing them, so
			// different machine types can still count as the same manager.
			var dstType = destVms.Type.ToVirtualManagerType();

			// 種類確認
			if (srcType != dstType)
			{
				// Migration between different virtualization types is refused before any
				// datacenter lookup.
				throw new HttpInterVirtualManagerMigrationNotSupportedException(srcType, dstType);
			}

			// VMware servers skip the datacenter check entirely.
			if (srcType == MachineType.VMware)
			{
				return;
			}

			using (var trans = Cmdb.Default.GetTransaction())
			{
				var logic = this.LogicFactory.Get<IVirtualViewLogic>();

				var srcEdc = logic.GetDatacenter(trans, srcVms);
				var dstEdc = logic.GetDatacenter(trans, destVms);

				// Servers in the same datacenter pass; the virtual view paths are read only when
				// the datacenters differ.
				if (srcEdc.Identifier == dstEdc.Identifier)
				{
					return;
				}

				var srcEdcPath = logic.GetDatacenterVirtualViewPath(trans, srcEdc);
				var dstEdcPath = logic.GetDatacenterVirtualViewPath(trans, dstEdc);

				// Both datacenters are logged with path and id before the exception is thrown, so
				// the log shows which datacenters were involved.
				this.Logger.Error("Inter datacenter migration not supported");
				this.Logger.Error("  Source Datacenter:      {0} ({1})", srcEdcPath, srcEdc.Identifier);
				this.Logger.Error("  Destination Datacenter: {0} ({1})", dstEdcPath, dstEdc.Identifier);
				throw new Base.HttpInterDatacenterMigrationNotSupportedException(srcEdcPath, dstEdcPath);
			}
		}
		#endregion
	}
}
