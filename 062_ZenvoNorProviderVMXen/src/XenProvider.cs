/*
 * Builds the operation objects that the provisioning core runs against managers of type
 * ManagerType.XenServer. The core first asks IsResponsible whether this provider handles a
 * manager, then calls one factory method per operation and receives a new object bound to the
 * arguments it passed. Most methods simply forward their arguments to a constructor. Several first
 * check the machine's type flags through IsVM or IsVMServer, or check the requested flags, and
 * return null when the request does not apply, so every caller has to handle null. Some operations
 * share a class: InitialStartupVM uses PowerOn, SafeShutdown uses Shutdown, and ForceDeleteVM uses
 * DeleteVM, each with an extra constructor argument.
 */
using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace ZenvoNor.Provider.VM.Xen
{
	[Module(name: "XenProvider", RequiredLicenses = OptionLicenses.VMScenarioProvisioning)]
	public partial class XenProvider : ProviderBase,
		IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory, IInitializeVMServerFactory,
		IPowerOnFactory, IPowerOffFactory, IResetFactory, IShutdownFactory, IForceDeleteVMFactory,
		IRebootFactory, ISuspendFactory,
		ICollectAllFactory, ICollectGroupFactory, ICollectManagerFactory,
		IGetPowerStatusFactory, IGetOperatingSystemStatusFactory, IGetMachineStatusFactory,
		ISafeShutdownFactory,
		IRefreshAllFactory, IRefreshMachineFactory, ICollectOperationFactory,
		ICloneVMFactory, IDeleteVMFactory, IMigrateVMFactory, IFailoverVMFactory, ILinkedCloneVMFactory,
		IAddVMServerFactory, IRemoveVMServerFactory, ICreateTemplateFactory, IDeleteTemplateFactory,
		IModifyDatacenterFactory, IModifyVMFactory, IInitialStartupVMFactory, IFullCloneVMFactory, IReconstructVMFactory,
		IDisableVMServerFactory, IReplaceVMServerFactory, ICreateSnapshotFactory, IDeleteSnapshotFactory,
		IInvestigateMachineFactory, IGetSnapshotsFactory, IModifySnapshotFactory, ICreateReplicaVMFactory, ICopyVMFactory,
		IGetMachineSummaryFactory, IRevertVMFactory, IGetConsoleInfoFactory, IGetConsoleThumbnailImageFactory, 
		IAliveMonitoringMachinesFactory, IOperationFactory
	{
		#region  IProvider メンバ

		/// <summary>
		/// プロバイダが収集可能な機器情報を返します.
		/// </summary>
		public CollectTargetMap CollectableInformation { get { return CollectTargetMap.Server; } }

		/// <summary>
		/// 対象管理対象が対応可能かを返す.
		/// 「VMプロビジョニングコア」から本プロバイダを利用できるか確認するために
		/// 呼び出されるインターフェイス.
		/// 各プロバイダで機能無効化設定の場合には、trueを返さないこと
		/// </summary>
		/// <param name="manager">チェック対象となる管理対象</param>
		/// <returns>対象管理対象が対応可能な場合はtrueを返す</returns>
		public override bool IsResponsible(Model.Manager manager)
		{
			// Only the manager's Type is compared; no other manager property affects the answer,
			// so any manager whose Type equals ManagerType.XenServer is claimed and every other
			// type yields false.
			return manager.Type == ManagerType.XenServer;
		}
		#endregion

		
		#region  IAddManagerFactory メンバ

		/// <summary>
		/// 監視対象登録プロセスへの準備を行います
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <returns>生成物を返します</returns>
		public IAddManager AddManager(Manager manager)
		{
			// No validation happens here; the manager is handed to the AddManager constructor as
			// given, and a new object is built on every call.
			return new AddManager(manager);
		}

		#endregion

		#region  IRemoveManagerFactory メンバ

		/// <summary>
		/// 監視対象解除プロセスへの準備を行います
		/// </summary>
		/// <param name="manager">削除する対象</param>
		/// <returns>生成物を返します</returns>
		public IRemoveManager RemoveManager(Manager manager)
		{
			// Like AddManager, this passes the manager through unchanged and never returns null.
			return new RemoveManager(manager);
		}

		#endregion

		#region  IModifyManagerFactory メンバ

		/// <summary>
		/// 管理対象変更プロセスへの準備を行います。
		/// </summary>
		/// <param name="manager">対象とする管理対象情報</param>
		/// <param name="updatePassword">パスワード更新要否フラグ</param>
		/// <returns>生成物を返します</returns>
		public IModifyManager ModifyManager(Manager manager, bool updatePassword)
		{
			// The updatePassword flag is forwarded as given; whether the stored password changes
			// is decided by ModifyManager, not by this factory.
			return new ModifyManager(manager, updatePassword);
		}

		#endregion

			#region  IPowerOnFactory メンバ
			/// <summary>
			/// 電源オンプロセスへの準備を行います
			/// </summary>
			/// <param name="manager"></param>
			/// <param name="machine"></param>
			/// <returns></returns>
			public IPowerOn PowerOn(Manager manager, Machine machine)
			{
				// Non-VM machines get null instead of an operation. For example, a machine whose
				// Type has NormalUser and VMServer but not VM fails IsVM, so no PowerOn object is
				// created for it.
				if (!IsVM(machine))
				{
					return null;
				}
				return new PowerOn(manager, machine);
			}
			#endregion

			#region  IPowerOffFactory メンバ
			/// <summary>
			/// 電源オフプロセスへの準備を行います
			/// </summary>
			/// <param name="manager"></param>
			/// <param name="machine"></param>
			/// <returns></returns>
			public IPowerOff PowerOff(Manager manager, Machine machine)
			{
				// Same gate as PowerOn: power-off is offered only when both the NormalUser and VM
				// bits are set.
				if (!IsVM(machine))
				{
					return null;
				}
				return new PowerOff(manager, machine);
			}
			#endregion


			#region  IRebootFactory メンバ
			/// <summary>
			/// 再起動プロセスへの準備を行います
			/// </summary>
			/// <param name="manager"></param>
			/// <param name="machine"></param>
			/// <returns></returns>
			public IReboot Reboot(Manager manager, Machine machine)
			{
				// Unlike PowerOn, PowerOff, Reset and Suspend, there is no IsVM check here, so a
				// Reboot object is built for any machine type passed in.
				return new Reboot(manager, machine);
			}
			#endregion

			#region  IResetFactory メンバ
			/// <summary>
			/// リセットプロセスへの準備を行います
			/// </summary>
			/// <param name="manager"></param>
			/// <param name="machine"></param>
			/// <returns></returns>
			public IReset Reset(Manager manager, Machine machine)
			{
				// Reset follows the same IsVM gate and returns null for machines that are not user
				// VMs.
				if (!IsVM(machine))
				{
					return null;
				}
				return new Reset(manager, machine);
			}
			#endregion

			#region  IShutdownFactory メンバ
			/// <summary>
			/// シャットダウンプロセスへの準備を行います
			/// </summary>
			/// <param name="manager"></param>
			/// <param name="machine"></param>
			/// <returns></returns>
			public IShutdown Shutdown(Manager manager, Machine machine)
			{
				// No IsVM check is made, and the two-argument constructor is used; SafeShutdown
				// builds the same class with an extra true argument.
				return new Shutdown(manager, machine);
			}
			#endregion
			
			#region  ISuspendFactory メンバ
				/// <summary>
				/// サスペンドプロセスへの準備を行います
				/// </summary>
				/// <param name="manager"></param>
				/// <param name="machine"></param>
				/// <returns></returns>
				public ISuspend Suspend(Manager manager, Machine machine)
				{
					// Suspend is offered only for user VMs; any other machine type yields null.
					if (!IsVM(machine))
					{
						return null;
					}
					return new Suspend(manager, machine);
				}
			#endregion


		#region  ICollectAllFactory メンバ

		/// <summary>
		/// 資源情報の全体収集プロセスへの準備を行います.
		/// </summary>
		/// <returns>生成物を返します.</returns>
		public ICollectAll CollectAll()
		{
			// No manager or machine is passed, so the scope of the collection is decided entirely
			// inside CollectAll.
			return new CollectAll();
		}

		#endregion

		#region  ICollectGroupFactory メンバ

		/// <summary>
		/// 資源情報の物理グループ単位収集プロセスへの準備を行います
		/// </summary>
		/// <param name="manager">収集対象装置（論理情報）</param>
		/// <param name="physicalGroup">[通常はnullを指定する（使用しない）]</param>
		/// <returns>生成物を返します</returns>
		public ICollectGroup CollectGroup(Manager manager, PhysicalGroup physicalGroup)
		{
			// physicalGroup is passed through as given, including null, which the parameter
			// documentation names as the usual value.
			return new CollectGroup(manager, physicalGroup);
		}

		#endregion

		#region  ICollectManagerFactory メンバ

		/// <summary>
		/// 資源情報の管理対象単位収集プロセスへの準備を行います
		/// </summary>
		/// <param name="manager">収集対象装置（論理情報）.</param>
		/// <returns>生成物を返します</returns>
		public ICollectManager CollectManager(Manager manager)
		{
			// Collection for a single manager; the manager is forwarded unchanged.
			return new CollectManager(manager);
		}

		#endregion

		#region  IRefreshAllFactory メンバ

		/// <summary>
		/// 物理マシンの全体再評価プロセスへの準備を行います
		/// </summary>
		/// <returns></returns>
		public IRefreshAll RefreshAll()
		{
			// Takes no arguments and always returns a new RefreshAll.
			return new RefreshAll();
		}

		#endregion

		#region  IRefreshMachineFactory メンバ

		/// <summary>
		/// 物理機器の再評価プロセスへの準備を行います.
		/// </summary>
		/// <param name="machine">再評価対象装置（物理）.</param>
		/// <param name="collectTargetRequest">再評価に利用する収集要求.</param>
		/// <param name="reserveMachineRequest">予備機への要求を反映するか.</param>
		/// <returns>生成物を返します</returns>
		public IRefreshMachine RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest,
											bool reserveMachineRequest)
		{
			// The provider's own CollectableInformation is appended, so RefreshMachine always
			// receives CollectTargetMap.Server as the fourth argument alongside the caller's
			// request.
			return new RefreshMachine(machine, collectTargetRequest, reserveMachineRequest, this.CollectableInformation);
		}

		#endregion

		#region  IGetPowerStatusFactory メンバ

		/// <summary>
		/// 電源状態を取得します
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="machine"></param>
		/// <returns></returns>
		public IGetPowerStatus GetPowerStatus(Manager manager, Machine machine)
		{
			// Power status is available only for user VMs; any machine that fails IsVM gets null
			// rather than a status query.
			if (!IsVM(machine))
			{
				return null;
			}
			return new GetPowerStatus(manager, machine);
		}

		#endregion

		#region  ICloneVMFactory メンバ

		/// <summary>
		/// VM クローンプロセスへの準備を行います
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="template"></param>
		/// <param name="machineProfile"></param>
		/// <param name="vmServerManager"></param>
		/// <param name="vmServerMachine"></param>
		/// <param name="datastore"></param>
		/// <returns></returns>
		public ICloneVM CloneVM(Manager manager, Machine vm, Scenario template, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// All seven arguments are forwarded in the same order, with no type checks on vm or
			// the target server.
			return new CloneVM(manager, vm, template, machineProfile, vmServerManager, vmServerMachine, datastore);
		}
		#endregion

		#region  IDeleteVMFactory メンバ

		/// <summary>
		/// VM 削除プロセスへの準備を行います
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="deleteVirtualDisk"></param>
		/// <returns></returns>
		public IDeleteVM DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
		{
			// The plain delete uses the three-argument constructor; ForceDeleteVM builds the same
			// class with a fourth argument of true.
			return new DeleteVM(manager, vm, deleteVirtualDisk);
		}
		#endregion

		#region  IMigrateVMFactory メンバ
		/// <summary>
		/// VMマイグレートプロセスの準備を行います.
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <param name="vm">移動対象の仮想マシン.</param>
		/// <param name="vmServerManager">移動先となる仮想化サーバ.</param>
		/// <param name="vmServerMachine">移動先となる仮想化サーバー情報.</param>
		/// <param name="withSuspend">仮想マシンを一時停止して移動させるか.</param>
		/// <returns>生成物を返します.</returns>
		public IMigrateVM MigrateVM(Manager manager, Machine vm,
			Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
		{
			// Suspended migration is not offered: withSuspend true yields null, so when the
			// constructor below is reached withSuspend is always false.
			if (withSuspend) return null;

			return new MigrateVM(manager, vm, vmServerManager, vmServerMachine, withSuspend);
		}
		#endregion

		#region  IFailoverVMFactory メンバ
		/// <summary>
		/// VMフェイルオーバプロセスの準備を行います.
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <param name="vm">移動対象の仮想マシン.</param>
		/// <param name="vmServerManager">移動先となる仮想化サーバ.</param>
		/// <param name="vmServerMachine">移動先となる仮想化サーバー情報.</param>
		/// <returns>生成物を返します.</returns>
		public IFailoverVM FailoverVM(Manager manager, Machine vm,
			Manager vmServerManager, Machine vmServerMachine)
		{
			// Failover forwards the VM and the destination server pair without checks.
			return new FailoverVM(manager, vm, vmServerManager, vmServerMachine);
		}
		#endregion

		#region  IAddVMServerFactory メンバ
		/// <summary>
		/// 仮想化サーバ、データセンタ登録への準備を行います.
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <param name="vmServerManager">仮想化サーバ.</param>
		/// <param name="vmServerMachine">仮想化サーバー関連情報.</param>
		/// <param name="datacenter">登録先のデータセンタ情報.</param>
		/// <returns>生成物を返します.</returns>
		public IAddVMServer AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			// The datacenter is passed through as the registration target together with the
			// server's manager and machine.
			return new AddVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}
		#endregion

		#region  IRemoveVMServerFactory メンバ
		/// <summary>
		/// 仮想化サーバの削除プロセスへの準備を行います
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <param name="vmServerManager">仮想化サーバ.仮想化サーバ配下のVMを自動収集から除外するのにも使用する.</param>
		/// <param name="vmServerMachine">仮想化サーバー関連情報</param>
		/// <returns>生成物を返します.</returns>
		public IRemoveVMServer RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// Pass-through; the vmServerManager argument is also the one its documentation names
			// for excluding the server's VMs from automatic collection.
			return new RemoveVMServer(manager, vmServerManager, vmServerMachine);
		}
		#endregion

		#region  ICreateTemplateFactory メンバ
		/// <summary>
		/// テンプレート登録プロセスへの準備を行います。
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <param name="template">登録対象のテンプレート.</param>
		/// <param name="customProfile">カスタムプロファイル情報.</param>
		/// <param name="sourceVM">テンプレート登録元となる機器情報.</param>
		/// <param name="vmServerManager">登録対象の仮想サーバ.</param>
		/// <param name="vmServerMachine">仮想サーバの機器情報.</param>
		/// <param name="datastore">使用するデータストア.</param>
		/// <returns>生成物を返します</returns>
		public ICreateTemplate CreateTemplate(Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// The class is chosen from the scenario flags. A type with the Server or Work bit set
			// takes the first branch, even if other bits such as MasterVM are also set. Only a
			// type exactly equal to MasterVM reaches CreateTemplate. Any other value, for example
			// one with none of these bits, yields null.
			if (((template.Type & ScenarioType.Server) == ScenarioType.Server)
				|| ((template.Type & ScenarioType.Work) == ScenarioType.Work)
				)
			{
				// Server and Work scenarios are handled by CreateVMScenario, which receives the
				// same seven arguments as CreateTemplate.
				return new CreateVMScenario(manager, template, customProfile, sourceVM, vmServerManager, vmServerMachine, datastore);

			}
			else if (template.Type == ScenarioType.MasterVM)
			{
				// Equality, not a bit test, is used here, so MasterVM combined with any other flag
				// does not take this branch.
				return new CreateTemplate(manager, template, customProfile, sourceVM, vmServerManager, vmServerMachine, datastore);
			}
			// Reached only when the type has neither the Server nor the Work bit and is not
			// exactly MasterVM.
			return null;
		}
		#endregion

		#region  IDeleteTemplateFactory メンバ
		/// <summary>
		/// テンプレート削除プロセスへの準備を行います
		/// </summary>
		/// <param name="manager">管理対象装置（物理情報）.</param>
		/// <param name="template">消去対象のテンプレート.</param>
		/// <returns>生成物を返します</returns>
		public IDeleteTemplate DeleteTemplate(Manager manager, Scenario template)
		{
			// A bit test on CreatingVM picks DeleteVMScenario; every other scenario falls through
			// to DeleteTemplate, so this method never returns null.
			if ((template.Type & ScenarioType.CreatingVM) == ScenarioType.CreatingVM)
			{
				return new DeleteVMScenario(manager, template);
			}
			return new DeleteTemplate(manager, template);
		}
		#endregion

		#region  IModifyDatacenterFactory メンバ
		/// <summary>
		/// データセンタ変更プロセスへの準備を行います。
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="datacenter"></param>
		/// <returns></returns>
		public IModifyDatacenter ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			// Pass-through of the manager and the datacenter group to be changed.
			return new ModifyDatacenter(manager, datacenter);
		}
		#endregion

		#region  IModifyVMFactory メンバ
		/// <summary>
		/// VM 変更プロセスへの準備を行います
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="machineProfile"></param>
		/// <returns></returns>
		public IModifyVM ModifyVM(Manager manager, Machine vm, MachineProfile machineProfile)
		{
			// The machine profile carrying the requested changes is forwarded with the VM.
			return new ModifyVM(manager, vm, machineProfile);
		}
		#endregion

		#region IGetOperatingSystemStatusFactory メンバ
		/// <summary>
		/// OSの情報を取得する
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="machine"></param>
		/// <returns></returns>
		public IGetOperatingSystemStatus GetOperatingSystemStatus(Manager manager, Machine machine)
		{
			// No IsVM gate is applied, so an OS status object is built for any machine type.
			return new GetOperatingSystemStatus(manager, machine);
		}
		#endregion

		#region IGetMachineStatusFactory メンバ
		/// <summary>
		///  マシンの情報を取得する
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="scope"></param>
		/// <param name="machines"></param>
		/// <returns></returns>
		public IGetMachineStatus GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
		{
			// scope and the machine collection are forwarded unchanged; an empty collection is
			// passed on as is.
			return new GetMachineStatus(manager, scope, machines);
		}
		#endregion

		#region IInitialStartupVMFactory メンバ

		/// <summary>
		/// VM初期起動プロセスへの準備を行います
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="customProfile"></param>
		/// <returns></returns>
		public IInitialStartupVM InitialStartupVM(Manager manager, Machine vm, CustomProfile customProfile)
		{
			// Initial startup is served by the PowerOn class through its three-argument
			// constructor that takes the custom profile, and, unlike the PowerOn factory, it skips
			// the IsVM check.
			return new PowerOn(manager, vm, customProfile);
		}
		#endregion

		#region IFullCloneVMFactory メンバ

		/// <summary>
		/// VM フルクローン作成プロセスへの準備を行います
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="template"></param>
		/// <param name="sourceVM"></param>
		/// <param name="customProfile"></param>
		/// <param name="machineProfile"></param>
		/// <param name="vmServerManager"></param>
		/// <param name="vmServerMachine"></param>
		/// <param name="datastore"></param>
		/// <returns></returns>
		public IFullCloneVM FullCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, 
			CustomProfile customProfile, MachineProfile machineProfile, 
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// All nine arguments are forwarded in declaration order to FullCloneVM.
			return new FullCloneVM(manager, vm, template, sourceVM, customProfile, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		#endregion

		#region ISafeShutdownFactory メンバ
		/// <summary>
		/// 仮想マシンのシャットダウンを行う
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="machine"></param>
		/// <returns></returns>
		public IShutdown SafeShutdown(Manager manager, Machine machine)
		{
			// The third argument true is the only difference from the Shutdown factory; both
			// return the same class.
			return new Shutdown(manager, machine, true);
		}
		#endregion

		#region IProvider メンバ

		/// <summary>
		/// 仮想マシンの機器タイプか判定する
		/// </summary>
		/// <param name="machine"></param>
		/// <returns></returns>
		private bool IsVM(Machine machine)
		{
			// Both flags must be present. For example, a Type with VM but without NormalUser
			// returns false, and so does one with NormalUser and VMServer but not VM.
			return ((machine.Type & MachineType.NormalUser) == MachineType.NormalUser 
					&& (machine.Type & MachineType.VM) == MachineType.VM);
		}

		/// <summary>
		///	仮想サーバかどうか判定する
		/// </summary>
		/// <param name="machine"></param>
		/// <returns></returns>
		private bool IsVMServer(Machine machine)
		{
			// Same pattern as IsVM, with VMServer in place of VM; AliveMonitoringMachines uses it
			// to filter its input.
			return ((machine.Type & MachineType.NormalUser) == MachineType.NormalUser
					&& (machine.Type & MachineType.VMServer) == MachineType.VMServer);
		}

		/// <summary>
		/// データセンタの入れ替えプロセスへの準備を行う
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vmServerManager"></param>
		/// <param name="vmServerMachine"></param>
		/// <param name="destinationVMServerManager"></param>
		/// <param name="destinationVMServerMachine"></param>
		/// <returns></returns>
		public IReplaceVMServer ReplaceVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, Manager destinationVMServerManager, Machine destinationVMServerMachine)
		{
			// Source and destination server pairs are forwarded in the order given; no IsVMServer
			// check is made on either.
			return new ReplaceVMServer(manager, vmServerManager, vmServerMachine, destinationVMServerManager, destinationVMServerMachine);
		}

		/// <summary>
		/// 仮想サーバの無効化プロセスへの準備を行う
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vmServerManager"></param>
		/// <param name="vmServerMachine"></param>
		/// <returns></returns>
		public IDisableVMServer DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// Pass-through of the server pair to be disabled.
			return new DisableVMServer(manager, vmServerManager, vmServerMachine);
		}

		/// <summary>
		/// 機器の生死監視実行プロセスへの準備を行う
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="machine"></param>
		/// <param name="targetType"></param>
		/// <param name="investigateParam"></param>
		/// <returns></returns>
		public IInvestigateMachine InvestigateMachine(Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
		{
			// User VMs are never investigated here: any machine that passes IsVM returns null
			// before targetType is checked.
			if(IsVM(machine))
			{
				return null;
			}

			// At least one of the VM, Hostagent, HostagentPort or OSService bits must be set. For
			// example, a targetType with only HostagentPort passes, while one carrying none of the
			// four returns null. The investigateParam values are not forwarded to the constructor.
			if(((targetType & InvestigateTargetType.VM) != InvestigateTargetType.VM) 
				&& ((targetType & InvestigateTargetType.Hostagent) != InvestigateTargetType.Hostagent)
				&& ((targetType & InvestigateTargetType.HostagentPort) != InvestigateTargetType.HostagentPort)
				&& ((targetType & InvestigateTargetType.OSService) != InvestigateTargetType.OSService)
				)
			{
				return null;
			}
			// The full targetType, including any bits beyond the four tested, is passed to
			// InvestigateVMServerMachine.
			return new InvestigateVMServerMachine(manager, machine, targetType);
		}
		
		/// <summary>
		/// Builds a snapshot creation for the given VM and snapshot description, with no type
		/// checks.
		/// </summary>
		public ICreateSnapshot CreateSnapshot(Manager manager, Machine vm, Snapshot snapshot)
		{
			return new CreateSnapshot(manager, vm, snapshot);
		}

		/// <summary>
		/// The snapshot argument identifies which snapshot of vm is deleted; it is forwarded
		/// unchanged.
		/// </summary>
		public IDeleteSnapshot DeleteSnapshot(Manager manager, Machine vm, Snapshot snapshot)
		{
			return new DeleteSnapshot(manager, vm, snapshot);
		}

		/// <summary>
		/// チェックポイント情報の取得プロセス準備を行う
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <returns></returns>
		public IGetSnapshots GetSnapshots(Manager manager, Machine vm)
		{
			// Reads the snapshot list of one VM; no IsVM gate is applied.
			return new GetSnapshots(manager, vm);
		}

		/// <summary>
		/// チェックポイント情報の変更プロセス準備を行う
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="snapshot"></param>
		/// <param name="newSnapshot"></param>
		/// <returns></returns>
		public IModifySnapshot ModifySnapshot(Manager manager, Machine vm, Snapshot snapshot, Snapshot newSnapshot)
		{
			// Both the current snapshot and newSnapshot are passed so the operation has the old
			// and the new values.
			return new ModifySnapshot(manager, vm, snapshot, newSnapshot);
		}

		/// <summary>
		/// Forwards the master VM and its snapshot along with the target server and datastore for
		/// the replica.
		/// </summary>
		public ICreateReplicaVM CreateReplicaVM(Manager manager, Machine vm, Machine masterVM, Snapshot snapshot, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new CreateReplicaVM(manager, vm, masterVM, snapshot, vmServerManager, vmServerMachine, datastore);
		}


		public ICopyVM CopyVM(Manager manager, Machine vm, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool isReplica)
		{
			// null is passed as the constructor's fourth argument, between sourceVM and
			// vmServerManager, and isReplica is forwarded last.
			return new CopyVM(manager, vm, sourceVM, null, vmServerManager, vmServerMachine, datastore, isReplica);
		}

		public ILinkedCloneVM LinkedCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, 
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// Linked clones are built by the DifferentialCloneVM class, which receives the same
			// eight arguments in the same order.
			return new DifferentialCloneVM(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		public IReconstructVM ReconstructVM(Manager manager, Machine vm, Machine replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template)
		{
			// The replica VM, profiles and template are forwarded unchanged for rebuilding vm.
			return new ReconstructVM(manager, vm, replicaVM, customProfile, machineProfile, template);
		}

		public IInitializeVMServer InitializeVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, ServerDefinition serverDefinition, CustomProfile customProfile)
		{
			// The server definition and custom profile are passed through together with the server
			// pair.
			return new InitializeVMServer(manager, vmServerManager, vmServerMachine, serverDefinition, customProfile);
		}

		public IDeleteVM ForceDeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
		{
			// Same class as DeleteVM, with a fourth argument of true; the deleteVirtualDisk flag
			// is forwarded as given.
			return new DeleteVM(manager, vm, deleteVirtualDisk, true);
		}

		public IGetDatastoreFiles GetDatastoreFiles(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath)
		{
			// folderPath is forwarded unchanged; no path checks happen in this method.
			return new GetDatastoreFiles(manager, vmServer, datastore, folderPath);
		}

		public IDeleteDatastoreFile DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file)
		{
			// The file to delete is identified by datastore, folderPath and file, all passed
			// through as given.
			return new DeleteDatastoreFile(manager, vmServer, datastore, folderPath, file);
		}

		public IAliveMonitoringMachines AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
		{
			//XenProviderのAgentに監視機能なし
			if ((targetType & AliveMonitoringTargetType.VMServerAgent) != AliveMonitoringTargetType.VMServerAgent)
			{
				// Without the VMServerAgent bit nothing can be monitored, so null is returned
				// before any machine is examined.
				return null;
			}

			// Collects only the machines that pass IsVMServer, keeping their input order.
			List<Machine> vmServerMachines = new List<Machine>();
			foreach(var machine in machines)
			{
				if (this.IsVMServer(machine))
				{
					vmServerMachines.Add(machine);
				}
			}

			//仮想サーバ以外をタゲったら終了する
			if (vmServerMachines.Count == 0)
			{
				// If no input machine is a VM server, including an empty machines array, null is
				// returned. For example, three machines of which one is a VM server produce a
				// one-element array below.
				return null;
			}
			//VMServerAgentを生成する
			return new AliveMonitoringMachines(vmServerMachines.ToArray(), targetType);
		}

		public IGetMachineSummary GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
		{
			// The machines and the summary scope are forwarded with no filtering.
			return new GetMachineSummary(manager, machines, scope);
		}

		public IRevertVM RevertVM(Manager manager, Machine vm, Snapshot snapshot)
		{
			// Reverts vm to the given snapshot; arguments pass through unchanged.
			return new RevertVM(manager, vm, snapshot);
		}

		public IGetConsoleInfo GetConsoleInfo(Manager manager, Machine machine)
		{
			// Console information is offered only for user VMs; other machine types get null.
			if(!IsVM(machine))
			{
				return null;
			}

			return new GetConsoleInfo(manager, machine);
		}

		public IGetConsoleThumbnailImage GetConsoleThumbnailImage(Manager manager, Machine machine, int width, int height, ImageFormat imageFormat)
		{
			// Same IsVM gate as GetConsoleInfo. width, height and imageFormat are forwarded
			// without range checks, so zero or negative sizes reach the constructor as given.
			if (!IsVM(machine))
			{
				return null;
			}
			return new GetConsoleThumbnailImage(manager, machine, width, height, imageFormat);
		}
		#endregion
	}
}
