/*
 * Brings a disconnected KVM VM server back under management by reconciling its libvirt domains
 * with same-UUID copies on other hosts in its datacenter. Under the CMDB lock, WorkerImpl runs a
 * fixed order of steps. CreateVMTable gathers the copies and the database machine lists. SelectVM
 * settles UUIDs that have a powered-on copy, then a suspended one. SelectVMbyDB settles the rest
 * by database ownership. DeleteVM removes every losing copy, kept copies are re-homed in the CMDB,
 * and the server is marked connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using SystemProvisioning = ZenvoNor;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// Current VMServerの切替
	/// </summary>
	public class RecoverVMServer
		: KvmOperation, IRecoverVMServer
	{
		#region Properties

		private Manager vmServerManager;
		public Manager VMServerManager { get { return vmServerManager; } }
		/// <summary>
		/// 切り離し操作によりリストアされたマシン情報。
		/// </summary>
		private Machine vmServerMachine;
		public Machine VMServerMachine { get { return vmServerMachine; } }

		#endregion

		public RecoverVMServer(
			Manager manager,
			Manager vmServerManager,
			Machine vmServerMachine)
			: base(manager)
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
		}

		#region Variables

		/// <summary>
		/// Connections to other hosts that share at least one UUID; kept open for DeleteVM and
		/// closed in WorkerImpl's finally.
		/// </summary>
		private List<KvmConnection> connList = new List<KvmConnection>();
		/// <summary>
		/// UUID to its copies on other hosts; SelectVM drops entries it settles, so SelectVMbyDB
		/// sees only the rest.
		/// </summary>
		private Dictionary<Guid, List<LibvirtDomain>> vmTable = new Dictionary<Guid, List<LibvirtDomain>>();
		/// <summary>
		/// Host name to that host's database machines, for the current server and each host in
		/// connList.
		/// </summary>
		private Dictionary<string, List<Machine>> dbVMList = new Dictionary<string, List<Machine>>();
		private List<LibvirtDomain> targetVMList;
		private List<Manager> hostManagers;
		/// <summary>
		/// Domains to delete, gathered by the selection steps and consumed by DeleteVM.
		/// </summary>
		private List<LibvirtDomain> removeList = new List<LibvirtDomain>();
		/// <summary>
		/// Database machine to the manager of the host whose copy is kept.
		/// </summary>
		private Dictionary<Machine, Manager> moveList = new Dictionary<Machine, Manager>();

		#endregion

		protected override void WorkerImpl()
		{
			Debug.Log("Called for {0}.", vmServerMachine.Name);

			// Only a disconnected server may be recovered; otherwise nothing is opened or changed.
			if (VMServerManager.ConnectionStatus != SystemProvisioning.ConnectionStatus.Disconnected)
				throw new Provider.OperationException(string.Format(Resources.MSG_VMS_NOT_DISCONNECTED, VMServerManager.HostName));

			lock(KvmMutex.Cmdb)
			{
				Connection = this.GetConnection(VMServerManager, true);
			
				// Current VMServerのVM一覧取得
				targetVMList = Connection.GetVMList();

				#region 初めはtry-finallyではなくusingで扱いたかったが、その対象となるKvmConnectionが管理するオブジェクトがWCF対象でないためにusingを使用すると後続の処理で例外が発生する。

				try
				{
					// Current VMServerと重複するUUIDを持つVMの一覧作成
					this.CreateVMTable();

					// Current VMServer上でPowerOn状態のVM一覧作成
					this.SelectVM(SystemProvisioning.PowerStatus.PoweredOn);

					// Current VMServer上でSuspend状態のVM一覧作成
					this.SelectVM(SystemProvisioning.PowerStatus.Suspended);

					// VMServerを管理対象に残すVM一覧作成
					this.SelectVMbyDB();

					// 削除対象VMを削除
					this.DeleteVM();

					// VMServerCmdbを移行対象VMServer上に移動
					foreach (var item in this.moveList)
					{
						// CMDB moves run only after every delete has succeeded, since DeleteVM
						// throws on its first failure.
						CmdbUtility.MoveVM(item.Key, item.Value, VMServerManager.Type);
					}

					// VMServer接続
					this.UpdateManagerConnectionStatus(vmServerManager, SystemProvisioning.ConnectionStatus.Connected, true);
				}
				finally
				{
					// 接続中のVMServerは後始末
					this.connList.ForEach(x => x.Close());
				}

				#endregion
			}
		}

		/// <summary>
		/// VMServerと重複するUUIDを持つVM一覧
		/// </summary>
		private void CreateVMTable()
		{
			#region 連接先VMServerに重複するUUIDのVMが存在するか。

			var dc = DaoUtility.GetDatacenterByMachine(vmServerMachine);
			hostManagers = DaoUtility.GetHostManagers(dc);

			foreach (var h in hostManagers)
			{
				KvmConnection conn = null;
				try
				{
					// The current server is skipped because its domains are already in
					// targetVMList.
					if (string.Equals(h.HostName, vmServerManager.HostName))
						continue;

					conn = this.GetConnection(h);
					var vmList = conn.GetVMList();
					bool ret = false;
					foreach (var vm in vmList)
					{
						if (targetVMList.Any(x => x.Uuid == vm.Uuid))
						{
							if (vmTable.ContainsKey(vm.Uuid))
							{
								vmTable[vm.Uuid].Add(vm);
							}
							else
							{
								vmTable.Add(vm.Uuid, new List<LibvirtDomain>() { vm });
							}

							ret = true;
						}
					}
					// Hosts with no shared UUID are closed at once; only hosts with a match stay
					// open.
					if (ret)
					{
						connList.Add(conn);
					}
					else
					{
						conn.Close();
					}
				}
				catch (Exception e)
				{
					// An unreachable host is logged and skipped, so its copies take no part in the
					// reconciliation.
					Warning.Log("Skip. VMServer({0}). {1}", h.HostName, e.Message);
					if (conn != null)
						conn.Close();
					continue;
				}
			}

			#endregion

			#region VMServerDBから重複するUUIDのVMを取得
			dbVMList = new Dictionary<string, List<Machine>>();
			connList.ForEach(conn =>
			{
				var manager = hostManagers.Find(x => string.Equals(x.HostName, conn.HostName));
				dbVMList.Add(manager.HostName, DaoUtility.GetMachines(manager));
			});
			this.dbVMList.Add(VMServerManager.HostName, DaoUtility.GetMachines(VMServerManager));
			#endregion
		}

		/// <summary>
		/// VMServer上のPoewrStatus状態のVM一覧作成
		/// </summary>
		/// <remarks>
		/// 属性値が同一の場合はVMServer一覧
		/// Poweron及びSuspendの場所が処理により変わるのでPoweron以外のSuspend,Poffも検索する。
		/// </remarks>
		private void SelectVM(SystemProvisioning.PowerStatus status)
		{
			Debug.Log("Search for {0}.", status);
			var removeUuids = new List<Guid>();
			foreach (var kvp in this.vmTable)
			{
				// vmList holds the other-host copies in the wanted state; vm is the current
				// server's copy, which exists because every key came from a targetVMList match.
				var vmList = kvp.Value.FindAll(x => x.PowerStatus == status);
				LibvirtDomain vm = targetVMList.Find(x => x.Uuid == kvp.Key);
				// No other copy is in the state: if the current copy is, it wins and every other
				// copy is deleted; if not, the UUID waits for a later pass.
				if (vmList.Count == 0)
				{
					if (vm.PowerStatus != status)
						continue;
					this.removeList.AddRange(kvp.Value);
					this.AddMoveList(vm);
				}
				else if (vmList.Count == 1)
				{
					// One other copy in the state beside the current one is a conflict. Example:
					// UUID U powered off here and powered on at host B means the copy here is
					// deleted, B's copy is kept, and U's record moves to B.
					if (vm.PowerStatus == status)
					{
						throw new Provider.OperationException(Resources.MSG_FAIL_SELECT_VMS + string.Format(Resources.MSG_DUPLICATE_UUID_POWERSTATUS,
							vm.Name, vm.Uuid, vm.HostName + " " + vmList[0].HostName, status));
					}
					this.removeList.Add(vm);
					this.removeList.AddRange(kvp.Value.FindAll(x => x.PowerStatus != status));
					this.AddMoveList(vmList[0]);
				}
				else
				{
					// Two or more other copies in the same state cannot be settled.
					throw new Provider.OperationException(Resources.MSG_FAIL_SELECT_VMS + string.Format(Resources.MSG_DUPLICATE_UUID_POWERSTATUS,
						vm.Name, vm.Uuid, String.Join(" ", vmList.Select(x => x.HostName)), status));
				}
				removeUuids.Add(kvp.Key);
			}
			// Removal waits until after the loop because the dictionary cannot change while it is
			// enumerated; calling PoweredOn before Suspended lets a running copy win over a
			// suspended one.
			removeUuids.ForEach(x => vmTable.Remove(x));
		}

		/// <summary>
		/// VMServerで管理するVM一覧作成
		/// </summary>
		private void SelectVMbyDB()
		{
			foreach (var kvp in this.vmTable)
			{
				// Remaining UUIDs have no running or suspended copy anywhere; the host whose
				// database lists the UUID keeps its copy, and a UUID in no database is an error.
				var kvp2 = dbVMList.FirstOrDefault(x => x.Value.Any(y => y.Uuid == kvp.Key));
				if (kvp2.Key == null)
				{
					throw new Provider.OperationException(Resources.MSG_FAIL_SELECT_VMS +
						string.Format(Resources.MSG_NO_VM_DB_ENTRY, kvp.Value[0].Name, kvp.Key));
				}
				Info.Log(string.Format(Resources.LOG_KEEP_VM, kvp.Value[0].Name, kvp2.Key, kvp.Key));
				// If the current server owns the UUID, every other-host copy is deleted; otherwise
				// only the owner's copy survives and the current server's copy is deleted too.
				if (string.Equals(kvp2.Key, VMServerManager.HostName))
				{
					this.removeList.AddRange(kvp.Value);
				}
				else
				{
					this.removeList.AddRange(kvp.Value.FindAll(x => x.HostName != kvp2.Key));
					this.removeList.Add(this.targetVMList.Find(x => x.Uuid == kvp.Key));
				}
			}
		}

		/// <summary>
		/// VM移動対象を追加
		/// </summary>
		/// <param name="vm"></param>
		private void AddMoveList(LibvirtDomain vm)
		{
			Info.Log(string.Format(Resources.LOG_KEEP_VM, vm.Name, vm.HostName, vm.Uuid));
			foreach (var item in this.dbVMList)
			{
				var machine = item.Value.FirstOrDefault(x => x.Uuid == vm.Uuid);
				if (machine == null)
					continue;

				// The machine is already recorded under the kept copy's host, so no CMDB move is
				// needed.
				if (string.Equals(vm.HostName, item.Key))
					return;
				Debug.Log("Move VM({0}) from {1} to {2}.", vm.Name, item.Key, vm.HostName);
				// The indexer lets a later match overwrite an earlier target instead of throwing
				// on a duplicate key.
				this.moveList[machine] = this.hostManagers.Find(x => string.Equals(x.HostName, vm.HostName));
			}
		}

		/// <summary>
		/// 移行先に存在しないVM削除
		/// </summary>
		private void DeleteVM()
		{
			foreach (var vm in this.removeList)
			{
				KvmConnection target = null;
				LibvirtDomain domain = null;
				try
				{
					Info.Log(string.Format(Resources.LOG_DELETE_VM, vm.Name, vm.HostName));
					// Each domain is fetched again through the connection for its own host: the
					// current server's connection or a kept one from connList.
					if (string.Equals(vm.HostName, VMServerManager.HostName))
					{
						target = Connection;
					}
					else
					{
						target = connList.Find(x => string.Equals(vm.HostName, x.HostName));
					}
					domain = target.GetDomain(vm.Uuid, RequiredDomainInfo.DomainInfo);
					// A domain that is not already powered off is powered off before the forced
					// delete.
					if (domain.PowerStatus != SystemProvisioning.PowerStatus.PoweredOff)
						domain.PowerOff();
					domain.DeleteForce(false);
				}
				catch (Exception e)
				{
					// The first failure aborts the whole recovery, leaving later domains undeleted
					// and no CMDB moves done.
					Error.Log("Delete error:{0}", e);
					throw new Provider.OperationException(string.Format(Resources.MSG_FAIL_DELETE_VM, vm.Name, vm.HostName));
				}
				finally
				{
					// The domain handle is freed whether the delete succeeded or failed.
					if (domain != null)
						domain.Free();
				}
			}
		}
	}
}
