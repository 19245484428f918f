/*
 * Rebuilds a virtual server from a replica machine through the flow in ReconstructBase, supplying
 * the connection, the machine lookups and extra post-processing. Two connections are opened, one
 * through the managing server and one to the VM server, and both must pass the version check.
 * After the base post-processing, guest customization runs only when the scenario's extended
 * parameters contain the VMwareCustomize key. Its task is checked for a pending-customization
 * fault before the general result check.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
	public class ReconstructVM : ReconstructBase
	{
		private CustomizationSpecBuilder csMaker;

		public ReconstructVM(Model.Manager manager, // VMServerを管理するマネージャ
				Model.Manager vmServerManager, // 展開するVMServerのマネージャ
				Model.Machine vm, // 作成する仮想サーバー
				Model.Machine replicaVM, // 複写元仮想マシン
				Model.MachineProfile machineProfile,  // 仮想サーバー作成情報
				Model.CustomProfile customProfile, // カスタマイズ情報
				Model.Scenario template)   // シナリオ
			: base(manager, vmServerManager, vm, replicaVM, machineProfile, customProfile, template)
		{
			// The builder is made once here and shared by Validate and PostProcess.
			csMaker = new CustomizationSpecBuilder(this.CustomProfile, "changeSIDforReconstruct");
		}


		// 入力値チェック
		protected override void Validate()
		{
			base.Validate();
			csMaker.ValidateParameters();
		}


		// vCenter と ESXにConnection
		protected override void GetConnection()
		{
			this.procConn = base.GetConnection(base.Manager);
			if (this.procConn.ValidateManagerVersion40Under(this.procConn.ServiceContent.about))
			{
				throw new NotSupportedException(
					string.Format(Resource.NotSuportVersion, this.procConn.ServiceContent.about.version));
			}

			// The VM server connection uses the default credentials rather than the manager's own.
			this.destroyConn = TryGetConnection(this.vmServerManager, null, DEFAULT_USER, DEFAULT_PASSWD);
			if (this.destroyConn.ValidateManagerVersion40Under(this.destroyConn.ServiceContent.about))
			{
				throw new NotSupportedException(
					string.Format(Resource.NotSuportVersion, this.destroyConn.ServiceContent.about.version));
			}
		}

		// 複写元/複写先 仮想マシンの検索
		protected override VirtualMachine FindReplicaVirtualMachine()
		{
			// Both lookups use the managing-server connection, not the VM server connection.
			return FindVirtualMachine(this.procConn, this.ReplicaVM);
		}

		protected override VirtualMachine FindTargetVirtualMachine()
		{
			return FindVirtualMachine(this.procConn, this.VM);
		}

		// リコンストラクト後処理
		protected override void PostProcess()
		{
			base.PostProcess();

			// シナリオの拡張パラメータに"VMwareCustomize"キーが設定されていない場合は、SYSPREP処理を行いません
			if (Template.ExtendedParameters == null
				|| Template.ExtendedParameters.ContainsKey("VMwareCustomize") == false)
			{
				return;
			}

			// SYSPREPタイミングのコマンドを流すため
			WaitForPreBootBeforeSysprep(this.Target.Vm, this.MachineProfile, this.CustomProfile);

			// sysprep
			string message = string.Format(Resource.SysprepStartMessage, this.VM.Name);
			NotifyMessage(message);
			VMwareOperation.Trace.Log(message);

			// カスタマイズ仕様書を作成して、カスタマイズを実施する

			task = WaitForTask(this.Target.Vm.Customize(this.csMaker.Output(this.Target.Vm, NetworkProfileModel.GetInvalidNicIndexes())));

			CheckIsCustomizeGuestOs(task);
			this.Target.Vm.RefreshAll();
		}

		private void CheckIsCustomizeGuestOs(Task task)
		{
			// A pending-customization fault gets its own message and exception; any other outcome,
			// success included, goes to CheckTaskResult.
			if (task.State != VimApi.TaskInfoState.success
				&& task.Fault != null
				&& task.Fault.fault is VimApi.CustomizationPending)
			{
				// カスタマイズがエラー
				string message = string.Format(Resource.CustomizationPending, this.VM.Name);
				VMwareOperation.Trace.Log(message);
				throw new OperationException(message);
			}

			CheckTaskResult(task);
		}
	}
}
