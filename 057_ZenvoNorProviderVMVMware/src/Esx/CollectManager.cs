/*
 * Refreshes the configuration database record for one ESX host. WorkerImpl loads the host's
 * machine record and chooses a connection: through an associated VirtualCenter 2.0 manager if
 * there is one, otherwise through the ESX manager itself. It then rescans the distributed virtual
 * switches and the host system, converts the results together with the stored manager data, and
 * writes them back. All of this runs while holding the datacenter, machine and template locks,
 * with progress reported at 10, 50 and 100 percent.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware.Esx
{
	/// <summary>
	/// CollectManagerクラス
	/// CMDB情報更新の管理を提供します。
	/// </summary>
	public class CollectManager : EntityOperation, ICollectManager
	{
		/// <summary>
		/// CollectManager のコンストラクタです。
		/// </summary>
		/// <param name="manager">マネージャ情報</param>
		public CollectManager(Manager manager)
			: base(manager, 180)
		{
			this.Logger = Logger.Information;
		}

		/// <summary>
		/// ワーカースレッドのメイン処理を実装します。
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + this.GetType().ToString() + " : " + ManagerString);

			Machine esxMachine = GetEsxMachine(this.Manager);

			// パスレベルがデータセンターの更新処理時も、Hostシステムの更新処理時も、ここで待機
			// 上記以外の処理は楽観排他ビットで制御するので、ここでの処理対象外
			lock (VMwareMutex.Datacenter)
			lock (VMwareMutex.Machine)
			lock (VMwareMutex.Template)
			{
				Connection connection = GetAssociatedManagerConnection(esxMachine);

				// ネットワーク更新
				this.ProgressPercentage = 10;
				// The switch array is passed to HostSystemCollectData below, so the conversion
				// uses the same switches that were just refreshed.
				DistributedVirtualSwitchBase[] dvsManagedObjects = DistributedVirtualSwitchBase.FindAll(connection);
				foreach (DistributedVirtualSwitchBase dvsManagedObject in dvsManagedObjects)
				{
					dvsManagedObject.RefreshAll();
					dvsManagedObject.Scan();
				}

				// ESXリソース更新
				HostSystem hostSystem = FindHostSystem(connection, this.Manager);
				hostSystem.RefreshAll();
				hostSystem.Scan();

				// CMDB管理用DBの情報をもとにCMDBの情報を更新
				Manager manager = DbUtil.ReadManager(this.Manager.Identifier);
				// The manager is read again from the database rather than reusing this.Manager; if
				// its record is gone, the update stops with an internal error.
				if (manager == null)
					throw new CmdbOperationException(Resource.CmdbInternalError);

				VMServerMachineStructure structure =
					VMwareHostMachine.Convert(hostSystem, manager, new HostSystemCollectData(dvsManagedObjects));

				this.ProgressPercentage = 50;
				CmdbUtility.UpdateVMServer(esxMachine, structure, new NotifyMessageDelegate(this.NotifyMessage));
			}

			this.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + this.GetType().ToString() + " : " + ManagerString);
		}

		private Machine GetEsxMachine(Manager esxManager)
		{
			// A ThreadAbortException or OperationException is rethrown unchanged, and any other
			// failure is wrapped in a CmdbOperationException.
			try
			{
				using (Transaction tx = Cmdb.Default.GetTransaction())
				{
					Machine machine = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().Read(esxManager.InstalledMachineId);

					if (machine == null)
					{
						throw new OperationException(
							string.Format("Machine information of ESX server \"{0}\" does not exist.", esxManager.HostName));
					}

					return machine;
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (OperationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CmdbOperationException(ex);
			}
		}

		private Connection GetAssociatedManagerConnection(Machine esxMachine)
		{
			Manager associatedManager = DbUtil.GetVirtualCenterManaer(esxMachine);
			// Any other associated manager type, or none at all, falls back to the ESX manager's
			// own connection.
			if (associatedManager != null && associatedManager.Type == ManagerType.VirtualCenter20)
			{
				VMwareOperation.Trace.Log("Using the VC connection.");
				CheckManagerConnectionStatus(associatedManager);
				return this.GetConnection(associatedManager);
			}
			else
			{
				VMwareOperation.Trace.Log("Using the ESX connection.");
				CheckManagerConnectionStatus(this.Manager);
				return this.GetConnection(this.Manager);
			}
		}
	}
}
