/*
 * Moves a VM to another host in two phases, dispatched by WorkerImpl(phase). Phase 1 finds the VM,
 * its host and its resource pool path, checks the target with DatastoreRecommender, and may
 * suspend a running VM. It then takes a slot from a static semaphore and starts either a
 * same-datacenter migrate task or a cross-datacenter relocate task. Phase 2 releases the slot,
 * checks the task result, resumes a suspended VM and updates the CMDB. CleanUpOperation undoes
 * whatever hasSemaphore, executeSuspend and updateEventPolicyStatus record, so each flag is set
 * right after its step and cleared once that step is undone.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// VM使用移動※サーバ管理移動
	/// </summary>
	public class MigrateVM : EntityOperation, IMigrateVM
	{
		/// <summary>
		/// MigrateSemaphoreTimeout キーが見つからない場合のデフォルト値(秒)
		/// </summary>
		private const int semaphoreDefaultTimeout = 1800;
		
		/// <summary>
		/// maxParallelMigration キーが見つからない場合のデフォルト値
		/// </summary>
		private const int maxParallelDefault = 5;
		
		/// <summary>
		/// 移動VM
		/// </summary>
		protected Machine vm;

		/// <summary>
		/// 移動先VMサーバ管理
		/// </summary>
		protected Manager vmServerManager;

		/// <summary>
		/// 移動先VM常駐サーバ
		/// </summary>
		protected Machine vmServerMachine;

		/// <summary>
		/// 強制休止フラグ
		/// </summary>
		private bool withSuspend;

		/// <summary>
		/// 文字列表記のパラメータ
		/// </summary>
		private String paramString;

		/// <summary>
		/// 検索した移動対象VM
		/// </summary>
		private VirtualMachine targetVM;

		/// <summary>
		/// 別Datacenter間移動の場合のタスクID
		/// </summary>
		private Task task;

		/// <summary>
		/// 最大同時移動数(Relocation Methodを同時に参照しない仕様上)
		/// </summary>
		private static Semaphore semaphore;

		/// <summary>
		/// セマフォのタイムアウト
		/// </summary>
		private static int semaphoreTimeout;

		/// <summary>
		/// セマフォの有無
		/// </summary>
		private volatile bool hasSemaphore;

		/// <summary>
		/// サスペンドOperation実施フラグ
		/// </summary>
		private bool executeSuspend;

		/// <summary>
		/// イベントポリシーステータスの更新有無
		/// </summary>
		private bool updateEventPolicyStatus;

		/// <summary>
		/// 移動VM
		/// </summary>
		public Machine VM
		{ 
			get { return vm; }
		}

		/// <summary>
		/// 移動先VMサーバ管理
		/// </summary>
		public Manager VMServerManager
		{ 
			get { return vmServerManager; }
		}

		/// <summary>
		/// 移動先VM常駐サーバ
		/// </summary>
		public Machine VMServerMachine
		{ 
			get { return vmServerMachine; }
		}

		/// <summary>
		/// 強制休止フラグ
		/// </summary>
		public bool WithSuspend
		{
			get { return withSuspend; }
		}

		/// <summary>
		/// 静的コンストラク
		/// </summary>
		static MigrateVM()
		{
			// The static constructor runs once, so the limit and timeout read here apply to every
			// later instance; later setting changes are not picked up.
			int maxParallel = VMwareOperation.GetMaxParallelMigration(maxParallelDefault);			
			// Initial and maximum counts are equal, so up to maxParallel migrations (default 5)
			// can hold a slot at the same time.
			semaphore = new Semaphore(maxParallel, maxParallel);
			// The value is stored in milliseconds for WaitOne; the default of 1800 seconds becomes
			// 1,800,000 ms.
			semaphoreTimeout = RegistryUtility.TryGetDword("MigrateSemaphoreTimeout", semaphoreDefaultTimeout) * 1000;
		}

		/// <summary>
		/// オブジェクトの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">移動VMの所属サーバ管理のパラメータ</param>
		/// <param name="vm">移動VM</param>
		/// <param name="vmServerMachine">移動先VM常駐サーバ</param>
		/// <param name="withSuspend">強制休止フラグ</param>
		public MigrateVM(Manager manager, Machine vm, Manager vmServerManager
					, Machine vmServerMachine
					, Boolean withSuspend) :
			base(manager, VMwareOperation.GetTimeout("Migrate", 600))
		{
			this.vm = vm;
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.withSuspend = withSuspend;
			// This log text is reused by every trace in both phases and on resume, and it includes
			// the semaphore timeout in ms.
			this.paramString 
				= vm.Name
				+ " --> "
				+ vmServerMachine.Name
				+ " : " + semaphoreTimeout.ToString();
		}

		/// <summary>
		/// 移動ワーカ
		/// </summary>
		protected override void WorkerImpl(int phase)
		{
			// Phase numbers other than 1 or 2 do nothing.
			switch (phase)
			{
				case 1:
					this.WorkerPhase1();
					break;
				case 2:
					this.WorkerPhase2();
					break;
				default:
					return;
			}
		}

		#region Phase1 2Worker
		/// <summary>
		/// フェーズ１仮想マシン
		/// </summary>
		private void WorkerPhase1()
		{
			VMwareOperation.Trace.Log("called : " + paramString);

			// ■First## vCenter server Conect
			Connection connection = GetConnection(Manager);

			ProgressPercentage = 5;

			// ■## Search vDevice Conditions.
			// Search Host System vSpehre Conditions.
			// Search ResourceTree vSpehre Conditions.
			this.targetVM = FindVirtualMachine(connection, this.vm);
			// Refreshing first makes the resource pool stack and the associated host reflect the
			// VM's current placement.
			this.targetVM.RefreshAll();// **important##
			Stack<ResourcePoolTreeElement> resourcePoolStack = targetVM.GetResourcePoolStack();
			HostSystem vmHostSystem = targetVM.GetAssociatedHost();
			CheckSourceHostConnection(vmHostSystem);

			ProgressPercentage = 10;

			CheckNoActiveTask(this.targetVM);

			ProgressPercentage = 15;

			// ■Seconds## move vDevice Conditions.
			// Serach Host System vSphere Conditions.
			HostSystem hostSystem = FindHostSystem(connection, VMServerMachine);
			hostSystem.RefreshName();
			DatastoreRecommender recommender = new DatastoreRecommender(VMServerMachine, hostSystem, targetVM, false, true);
			if (!recommender.Migratable)
			{
				var message = string.Format(Resource.CannotMigrate, vm.Name, vmServerMachine.Name);
				VMwareOperation.Trace.Log(message);
				throw new OperationException(message);
			}

			// Search Resource Tree vSphere Conditions.
			ComputeResource computeResource = FindComputeResource(connection, hostSystem);
			computeResource.RefreshRootPool();
			ResourcePool resourcePool=null;
			try
			{
				// Looks for a pool on the target compute resource whose name path matches the
				// source stack; on failure, the target's root pool is used.
				resourcePool = FindCorrespondByName(connection, computeResource, resourcePoolStack);
			}
			catch (OperationException)
			{
				// rootResourcePoolのみ対応する。
				resourcePool = new ResourcePool(connection, computeResource.RootPool);
			}

			ProgressPercentage = 20;

			// ■Sub## Suspend
			if (WithSuspend == true
				&& this.targetVM.PowerState == VirtualMachinePowerState.poweredOn)
			{
				// Suspending is refused for machines that CheckMachineSubTypeIsMgmt rejects,
				// before any state has changed.
				if (CheckMachineSubTypeIsMgmt(this.VM) == false)
				{
					throw new OperationException(
						string.Format(
							Resource.NotSuportVm
							, this.VM.Name
						));
				}

				ProgressLimit = 40;
				
				// イベント監視を抑止 
				DbUtil.UpdateEventPolicyStatus(this.VM, EventPolicyStatus.Effected, EventPolicyStatus.Ineffect);
				// Set right after event monitoring is switched to Ineffect, so cleanup restores
				// Effected even if the suspend below fails.
				updateEventPolicyStatus = true;

				WaitFor(this.targetVM.Suspend(), new Func<MethodFault, bool>(ExpectedSuspended));
				this.targetVM.RefreshPowerState();

				// Suspend中になれば、Suspend中に更新する
				DbUtil.UpdateMachineStatus(this.VM, PowerStatus.Suspend, OperatingSystemStatus.NotResponding);
				
				// Tells WorkerPhase2 and CleanUpOperation that the VM must be powered on again.
				this.executeSuspend = true;

				ProgressPercentage = 40;
			}
			// ステージング済ISOの対応。※強制サスペンドでは、先にサスペンドを実施しないといけないので。
			if (targetVM.PowerState == VirtualMachinePowerState.poweredOn)
			{
				// Runs after any suspend, so a suspended VM no longer passes this power-state
				// check and skips the ISO step.
				this.UnmountUnSharedIso(this.targetVM, hostSystem);
			}

			this.targetVM.RefreshAll();// **important##

			ProgressLimit = 80;

			// ■#4 Migrate.
			DateTime now = DateTime.Now;
			// WaitOne blocks for up to semaphoreTimeout ms. On timeout no slot is held, so
			// hasSemaphore stays false and nothing is released.
			if (semaphore.WaitOne(semaphoreTimeout, false) == false)
			{
				VMwareOperation.Error.Log("Semaphore timeout.");
				throw new TimeoutException(Resource.SemaphoreTimeout);
			}
			try
			{
				// From here the slot is held; the catch below releases it on any failure inside
				// this block.
				this.hasSemaphore = true;
				VMwareOperation.Verbose.Log("semaphore get");

				ExtendTimeout(now);

				// The same datacenter uses Migrate. Otherwise the version, clone and power-state
				// checks apply before Relocate.
				if (hostSystem.InSameDatacenter(this.targetVM))
				{
					// Same Datacenter
					this.task = targetVM.Migrate(resourcePool, hostSystem);
				}
				else
				{
					// Overtake Datacenters
					if (!connection.ValidateManagerVersion50Under(connection.ServiceContent.about) &&
					    		DbUtil.IsDiffVirtualMachine(this.VM)) 
					{
						//vSphere Storage Colaboration機能の関連VMは移動を許可しない
						throw new NotSupportedException(
							string.Format(
								Resource.TaltanorLinkedVM
							    , this.VM.Name
							));
					}
					// When ValidateManagerVersion50Under returns false, a VM for which
					// IsDiffVirtualMachine or IsDiffCloneReplica is true is refused. A powered-on
					// VM reaching this point is refused too.
					if (!connection.ValidateManagerVersion50Under(connection.ServiceContent.about) &&
					    		DbUtil.IsDiffCloneReplica(this.VM)) 
					{
						//vSphere Storage Collaboration機能のレプリカVMは移動を許可しない
						throw new NotSupportedException(
							string.Format(
								Resource.TaltanorReplicaVM
							    , this.VM.Name
							));
					}
					else if (this.targetVM.PowerState == VirtualMachinePowerState.poweredOn)
					{
						throw new OperationException(Resource.CanNotMoveOverDatacenterWithPowerOn);
					}

					// TALTANOR(vSphere5.0)未満
					if (connection.ValidateManagerVersion50Under(connection.ServiceContent.about))
					{
						// The RDM check applies only when ValidateManagerVersion50Under returns
						// true.
						CheckRdm(this.targetVM);
					}

					MigrateRelocateSpec Spec = new MigrateRelocateSpec(
							resourcePool, hostSystem, targetVM
					);

					VirtualMachineRelocateSpecBuilder vmRelocateSpecBuilder = new VirtualMachineRelocateSpecBuilder(Spec);
					this.task = this.targetVM.Relocate(vmRelocateSpecBuilder.Create());
				}

				// On success the slot stays held after this method returns; WorkerPhase2 or
				// CleanUpOperation releases it.
				SuspendUntil(task);
			}
			catch 
			{
				// The flag is cleared before Release, so CleanUpOperation does not release the
				// same slot a second time.
				this.hasSemaphore = false;
				VMwareOperation.Verbose.Log("semaphore release");
				semaphore.Release();
				throw;
			}

			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		/// <summary>
		/// フェーズ２仮想マシン
		/// </summary>
		private void WorkerPhase2()
		{
			try
			{
				VMwareOperation.Trace.Log("called : " + paramString);
			}
			finally
			{
				// Release sits in finally, so the slot is returned even if logging throws, and
				// before the task result is checked.
				this.hasSemaphore = false;
				VMwareOperation.Verbose.Log("semaphore release");
				semaphore.Release();
			}

			// ■#1 Check for failure.
			CheckTaskResult(task);

			ProgressPercentage = 80;

			if (this.executeSuspend == true)
			{
				ProgressLimit = 90;
				// ■#3 Resume
				WaitFor(this.targetVM.PowerOn(), new Func<MethodFault, bool>(ExpectedPowerOn));
				// The database status is set to running only after the guest reports running.
				WaitFor(this.targetVM, GuestState.running);

				// 実行中イベントで物理インベントリは更新されているが、画面起動時の一覧が実行中になる特性於き直しする
				DbUtil.UpdateMachineStatus(this.VM, PowerStatus.Start, OperatingSystemStatus.Running);
				this.executeSuspend = false;

				// Restores event monitoring that phase 1 suspended, and clears the flag so cleanup
				// does not repeat it.
				DbUtil.UpdateEventPolicyStatus(this.VM, EventPolicyStatus.Ineffect, EventPolicyStatus.Effected);
				updateEventPolicyStatus = false;

				ProgressPercentage = 90;
			}

			// ■Last## CMDB update.
			UpdateCmdb(this.targetVM, this.vm, this.vmServerManager, this.vm.PowerStatus, this.vm.OperatingSystemStatus);

			ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		/// <summary>
		/// Operation.WorkerImplをリトライする際のログ
		/// </summary>
		protected override void ResumeWorkerLog()
		{
			base.ResumeWorkerLog();
			VMwareOperation.Trace.Log(this.OperationName + " : " + paramString);
		}

		/// <summary>
		/// クリーンアップ処理
		/// </summary>
		protected override void CleanUpOperation()
		{
			ExtendTimeout(5 * 60);

			// The slot is released only while still held, so a slot already returned by phase 1's
			// catch or by phase 2 is not released twice.
			if (this.hasSemaphore == true)
			{
				this.hasSemaphore = false;
				VMwareOperation.Verbose.Log("semaphore release");
				semaphore.Release();
			}	

			// Resume failures are logged and swallowed, so the event-policy restore below still
			// runs.
			if (this.targetVM != null && this.executeSuspend == true)
			{
				try
				{
					WaitFor(this.targetVM.PowerOn(), new Func<MethodFault, bool>(ExpectedPowerOn));
					WaitFor(this.targetVM, GuestState.running);

					// 実行中イベントで物理インベントリは更新されているが、画面起動時の一覧が実行中になる特性於き直しする
					DbUtil.UpdateMachineStatus(this.VM, PowerStatus.Start, OperatingSystemStatus.Running);
					this.executeSuspend = false;
				}
				catch (Exception e)
				{
					// Resumまで失敗しても握りつぶす
					Logger.Out.Exception(e);
				}
			}
			
			// Event monitoring is restored whether or not the resume above succeeded.
			if (updateEventPolicyStatus == true)
			{
				DbUtil.UpdateEventPolicyStatus(this.VM, EventPolicyStatus.Ineffect, EventPolicyStatus.Effected);
				updateEventPolicyStatus = false;				
			}
		}
		#endregion
	}
}
