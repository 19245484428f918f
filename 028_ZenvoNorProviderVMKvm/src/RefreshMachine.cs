/*
 * Refreshes the stored information for a single machine and reports which information was
 * collected. A VM is found through SearchVM and converted from its domain; a physical host gets
 * its manager's connection and a host conversion. Each conversion and CMDB update runs under a
 * lock on the connection. reserveMachineRequest is passed through to the CMDB update, and
 * targetcompleted gains the collectable flags only if the whole refresh completes without
 * throwing.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// マシンを指定してのCollectを行うクラスです。
	/// </summary>
	internal class RefreshMachine : KvmMachineOperation, IRefreshMachine
	{
		/// <summary>
		/// 収集要求範囲
		/// </summary>
		private CollectTargetMap targetrequest;

		/// <summary>
		/// 収集作業範囲
		/// </summary>
		private CollectTargetMap targetcompleted;

		/// <summary>
		/// 収集したデータ構造体
		/// </summary>
		private MachineStructureBase structure;

		/// <summary>
		/// Managerの予約中に発行されたマシンの情報取得要求であり、
		/// 取得直前までにVMが移動している場合には操作の影響を受けて
		/// 失敗することを許容するため、エラーが発生してもそのまま終了し、
		/// 次回の定期取得時に解消する。
		/// </summary>
		private bool reserveMachineRequest;

		/// <summary>
		/// 収集を要求する対象範囲を取得または設定します。
		/// </summary>
		public CollectTargetMap CollectTargetRequest
		{
			get
			{
				return targetrequest;
			}
			set
			{
				targetrequest = value;
			}
		}

		/// <summary>
		/// 収集を完了した対象範囲を取得または設定します。
		/// </summary>
		public CollectTargetMap CollectTargetCompleted
		{
			get
			{
				return targetcompleted;
			}
			set
			{
				targetcompleted = value;
			}
		}

		/// <summary>
		/// 収集したデータ構造体を取得します
		/// </summary>
		public MachineStructureBase Structure
		{
			get { return structure; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="machine">対象マシン</param>
		/// <param name="collectTargetRequest">収集を行う対象の範囲</param>
		public RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
			: base(null, machine)
		{
			// targetcompleted is not set here and keeps its default value until WorkerImpl reaches
			// its end.
			targetrequest = collectTargetRequest;
			this.reserveMachineRequest = reserveMachineRequest;
		}

		/// <summary>
		/// 操作の実処理です。
		/// </summary>
		protected override void WorkerImpl()
		{
			if (IsVM())
			{
				// 対象マシンがVMの場合
				SearchVM(RequiredDomainInfo.Collect);
				// The domain lookup runs before the lock is taken; only the conversion and the
				// CMDB update are done under it.
				lock(Connection)
				{
					// Structureの更新
					structure = KvmVMMachine.Convert(Domain);
					ProgressPercentage = 50;
					// The host manager is looked up from the VM itself, and its Type is passed to
					// the CMDB update.
					var manager = DaoUtility.GetHostManagerByVM(machine);

					// CMDBの更新
					CmdbUtility.UpdateVM(machine, structure as VMStructure, manager, manager.Type, reserveMachineRequest, NotifyMessage);
				}
			}
			else
			{
				// 対象マシンが物理マシンの場合
				var manager = DaoUtility.GetHostManagerByHost(machine);
				// The base class received a null manager, so the host path obtains the connection
				// from the host's manager and stores it itself.
				Connection = GetConnection(manager);
				lock (Connection)
				{
					// Structureの更新
					var veMachine = KvmHostMachine.Convert(manager, Connection, machine, false);
          			ProgressPercentage = 50;
					// CMDBの更新
					CmdbUtility.UpdateVMServer(machine, veMachine, true, reserveMachineRequest, NotifyMessage);
           		}
			}
			// 作業完了時に要求範囲を作業範囲に格納
			targetcompleted |= KvmCollectOperation.CollectableInformation;
		}
    }
}
