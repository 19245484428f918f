/*
 * Collects configuration data for one manager, choosing the path by its type: a KVM manager gets
 * its VM servers collected, while a VM server host is read through its own connection. The manager
 * path holds KvmMutex.Cmdb throughout, so it does not interleave with other code locking the same
 * mutex. It then removes garbage VMs, warns about VM UUIDs reported more than once, and stores the
 * current product version. The host path closes its connection in every case, including when
 * conversion or the CMDB update throws.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// コレクトを行うクラスです。
	/// </summary>
	internal class CollectManager : KvmCollectOperation, ICollectManager
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="manager">処理対象のマネージャ</param>
		public CollectManager(Manager manager)
			:base(manager)
		{
			// Do nothing.
		}

		/// <summary>
		/// コレクトの実処理を行います。
		/// </summary>
		protected override void WorkerImpl()
		{
			// Any other manager type falls through both branches, so nothing is collected and
			// progress is not advanced.
			if (Manager.Type == ManagerType.Kvm)
			{
				//マネージャ
				ManagerWorker();
			}
			else if (Manager.Type == ManagerType.VMServer)
			{
				//VMサーバ
				HostWorker();
			}
		}

		/// <summary>
		/// マネージャの場合のコレクトを行います。
		/// </summary>
		void ManagerWorker()
		{
			lock(KvmMutex.Cmdb)
			{
				KvmOperation.Debug.Log("Called for {0}", Manager.HostName);
				
				//配下のVMServer取得
				List<Manager> managerlist = DaoUtility.GetHostManagers(Manager);
				ProgressPercentage = 10;
				
				//VMServer数分処理を繰り返す。
				bool deleteFlag = InvokeCollectManagers(managerlist, 80, false);
				
				//ゴミVMの削除。〔VMServer毎の処理終了後に一回実行〕
				if (deleteFlag == true)
				{
					// Runs once after all VM servers are done, and only when InvokeCollectManagers
					// returned true.
					CmdbUtility.DeleteGarbageVM(Manager, NotifyMessage);
				}
				//ＣＭＤＢ更新処理終了
				
				var duplicated = ConnectionManager.Instance.CheckDuplicateUuid();
				foreach (var uuid in duplicated.Keys)
				{
					// Builds one line listing every VM sharing this UUID, e.g. vm1 on hostA and
					// vm1 on hostB gives "vm1(hostA) vm1(hostB) " with a trailing space.
					var vms = "";
					foreach (var domain in duplicated[uuid])
					{
						vms += string.Format("{0}({1}) ", domain.Name, domain.HostName);
					}
					KvmOperation.Warning.Log(Resources.MSG_DUPLICATE_VM_UUID, vms);
					// イベント通知
					NotifyMessage(EventHistoryLevel.WARNING, Resources.MSG_DUPLICATE_VM_UUID, vms);
				}
				// Version更新
				if (Manager.Version.Equals(Converter.MANAGER_PRODUCT_VERSION) == false)
				{
					// The manager is written back only when the stored version differs, so an
					// unchanged version costs no CMDB update.
					Manager.Version = Converter.MANAGER_PRODUCT_VERSION;
					CmdbUtility.UpdateManager(Manager, false);
				}
			}
		}

		/// <summary>
		/// ホストの場合のコレクトを行います。
		/// </summary>
		void HostWorker()
		{
			KvmOperation.Debug.Log("Called for {0}", Manager.HostName);
			KvmConnection con = null;

			try
			{
				// Assigned inside the try so that a throw here leaves con null and the finally
				// block skips Close.
				con = GetConnection(Manager);

				// Locking the connection object serializes this conversion and update with other
				// code that locks the same connection.
				lock (con)
				{
					// 実機情報収集
					KvmOperation.TraceAll.Log("Lock Host Start.");
					Machine machine = DaoUtility.FindById<Machine, ConfigurationManagement.Dao.Machine>(Manager.InstalledMachineId);
					VMServerMachineStructure veMachine = KvmHostMachine.Convert(Manager, con, machine, true);
					ProgressPercentage = 50;
					// CMDB更新
					KvmOperation.TraceAll.Log("Updating CMDB.");
					CmdbUtility.UpdateVMServer(machine, veMachine, NotifyMessage);
					KvmOperation.TraceAll.Log("Lock Host Ended.");
				}
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con = null;
				}
			}
		}
	}
}
