/*
 * Removes a virtualization host by running the provider's RemoveVMServer operation on its manager.
 * Lock carries out the safety checks and widens the lock: unless the host belongs to more than one
 * cluster group, it refuses a running host, any running or already locked VM under the manager,
 * and templates tied to server groups, definitions or a managed master VM. It then locks every
 * stopped VM and every template under that manager. Invoke validates the parameters again, reloads
 * the manager, and runs the operation. The running-state check on the host can be skipped through
 * the IgnoreRunningStatus parameter.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// 仮想化基盤情報を削除するパーツです。
	/// </summary>
	[Accessible]
	public class DeleteVirtualMachineServer : PartBase
	{
		/// <summary>
		/// パラメータ「対象ノードネットマネージャ情報」を取得するためのキーを表します。
		/// </summary>
		public const string VMSERVERMANAGER = "vmServerManager";
		
		/// <summary>
		/// パラメータ「対象ノードサーバー情報」を取得するためのキーを表します。
		/// </summary>
		public const string VMSERVERMACHINE = "vmServerMachine";

		/// <summary>
		/// 稼働状態チェックを無視するパラメータのキーを表します。
		/// </summary>
		public const string keyIgnoreRunningStatus = "IgnoreRunningStatus";

		/// <summary>
		/// Both fields come from the parameters in ValidateParameter; the machine is used only for
		/// the checks in Lock and in messages.
		/// </summary>
		private Manager vmServerManager;
		private Machine vmServerMachine;

		#region プロパティ

		/// <summary>
		/// Holds the value last read by IsIgnoreRunningStatus; no other code reads it.
		/// </summary>
		private bool isIgnoreRunningStatus;
		
		#endregion プロパティ
		#region コンストラクタ

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public DeleteVirtualMachineServer()
		{
			PartsParamsDescription.Add(VMSERVERMANAGER, new ParamsDescription(Resource.DeleteVirtualMachineServer_Param_VMSERVERMANAGER));
			PartsParamsDescription.Add(VMSERVERMACHINE, new ParamsDescription(Resource.DeleteVirtualMachineServer_Param_VMSERVERMACHINE, true));

			ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(VMSERVERMANAGER, typeof(Manager)));
			ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(VMSERVERMACHINE, typeof(Machine)));

			LockTarget.AddLockTargetKey(VMSERVERMANAGER, ASLockManager.LockAction.Delete);
			LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.Delete);

			PartsDescription = Resource.DeleteVirtualMachineServer_PartsDescription;

			EventStart = 3136;
			EventEnd = 3137;
			EventCancel = 3138;
			EventError = 3139;
		}
		#endregion コンストラクタ
		#region プロテクトメソッド オーバーライド
		/// <summary>
		/// 仮想化基盤を削除します。
		/// </summary>
		public override void Invoke()
		{
			ValidateParameter();

			// Reload refreshes the manager in place; false means it could not be reloaded and is
			// reported like a missing manager.
			if (!Reload<Manager>(ref vmServerManager))
			{
				ThrowArgumentException(Resource.Part_ManagerInfo);
			}

			// A null operation means the provider cannot remove this kind of host.
			Operation = Provider.OperationFactory.RemoveVMServer(vmServerManager);
			if (Operation == null)
			{
				ThrowNotSupportedException(Resource.DeleteVirtualMachineServer_NotSupport);
			}

			try
			{
				ProviderOperation proOperation = new ProviderOperation(this);
				proOperation.InvokeOperation<Provider.IOperation>(Operation);
			}
			catch (Exception ex)
			{
				Logger(DLevel.ERROR, ex.GetType().Name);
				Logger(DLevel.ERROR, ex.Message);
				// The status names the host through the reloaded manager, and the exception is
				// then rethrown unchanged.
				StatusDescription = string.Format(Resource.DeleteVirtualMachineServer_Fail, VMOperationUtil.GetHostName(vmServerManager));
				throw;
			}
		}

		private void ValidateParameter()
		{
			vmServerManager = PartsParams[VMSERVERMANAGER] as Manager;
			if (vmServerManager == null)
				ThrowArgumentException(Resource.Part_ManagerInfo);

			vmServerMachine = PartsParams[VMSERVERMACHINE] as Machine;
			if (vmServerMachine == null)
			{
				ThrowArgumentException(Resource.Part_MachineInfo);
			}
		}

		/// <summary>
		/// 仮想化基盤配下に仮想マシンが存在する場合は削除できない。
		/// </summary>
		public override void Lock()
		{
			// Lock does not depend on Invoke, so it reads the parameters itself before using
			// either field.
			ValidateParameter();

			var list = ZenvoNor.DataAccess.PhysicalGroup.Enumerate(vmServerMachine, PhysicalGroupType.Cluster);
			// Example: a list of two cluster groups skips every check and locks only the parameter
			// keys; a null list or a single group goes on to the checks.
			if (list != null && list.Count > 1)
			{
				// 対象ノードが複数の物理グループに所属している場合は、対象ノードの稼働状態の確認はしない。
				base.Lock();
				return;
			}
			// The running host is refused only when the ignore flag is false or cannot be read.
			if (!IsIgnoreRunningStatus() && vmServerMachine.RunningStatus == RunningStatus.Running)
			{
				string message = string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_VMSRunning, vmServerMachine.Name);
				ThrowFailOperationException(message);
			}

			var lockManager = ASLockManager.GetInstance();

			foreach (var vm in ZenvoNor.DataAccess.Machine.Enumerate(vmServerManager))
			{
				// The first running VM ends the loop with an error, and VMs already added stay in
				// the lock list.
				if (vm.RunningStatus == RunningStatus.Running)
				{
					ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_VMExist, vm.Name, vmServerMachine.Name));
				}
				else if (lockManager.LockCheck(JobId, vm.Identifier) == ASLockManager.LockReturn.NotLocked)
				{
					// Stopped VMs that this job can still lock are added, so they cannot change
					// while the host is removed.
					LockTarget.AddLockTargetId(vm.Identifier, ASLockManager.LockAction.Delete);
				}
				else
				{
					// A VM locked by another job blocks the removal.
					ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_VMLock, vm.Name, vmServerMachine.Name));
				}
			}

			// Only scenarios of type Template are checked and locked; other scenarios under the
			// manager are skipped.
			foreach (var scenario in ZenvoNor.DataAccess.Scenario.Enumerate(vmServerManager))
			{
				// テンプレートの確認
				if ((scenario.Type & ScenarioType.Template) == ScenarioType.Template)
				{
					// ユーザが登録した異常処理レブロー対象テンプレートの確認
					if (VMOperationUtil.IsScenarioReleatedServerGroup(scenario))
					{
						ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_TemplateExist,
							scenario.ManagedName, vmServerMachine.Name)
						);
					}

					// ユーザが登録した定義ファイル配信ルールのテンプレートの確認
					if (VMOperationUtil.IsScenarioReleatedServerDefiniton(scenario))
					{
						ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_TemplateExist,
							scenario.ManagedName, vmServerMachine.Name)
						);
					}

					// Throws when the template's master VM is still managed; otherwise the
					// template gets locked below.
					VMScenarioCheck(scenario);
					
					if (lockManager.LockCheck(JobId, scenario.Identifier) == ASLockManager.LockReturn.NotLocked)
					{
						LockTarget.AddLockTargetId(scenario.Identifier, ASLockManager.LockAction.Delete);
					}
					else
					{
						ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_TemplateLock, scenario.ManagedName, vmServerMachine.Name));
					}
				}
			}

			// Reached only when no check threw, so the base lock covers the parameter keys and
			// every added ID.
			base.Lock();
		}

		private void VMScenarioCheck(Model.Scenario template)
		{
			// Templates without this bit in their type skip the master VM check.
			if ( ((int)template.Type & 0x00010000) != 0x00010000 )
			{
				return;
			}

			using (Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.Machine machineDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
				
				Model.Machine masterVM = machineDao.GetMasterMachine(template);
				// No master VM means nothing can block the removal, so the template passes.
				if ( masterVM == null )
				{
					Logger(DLevel.INFO, "MasterVM does not exist.");
					return;
				}
				
				// Only a managed master VM blocks; any other managed status passes.
				if ( masterVM.ManagedStatus == ManagedStatus.Managed )
				{			
					string message = string.Format(
						Resource.DeleteVirtualMachineServer_CannotDelete_MasterVMManaged, 
						vmServerMachine.Name, template.ManagedName);
					ThrowFailOperationException(message);
				}
			}
		}
		
		/// <summary>
		/// キー名:IgnoreRunningStatusの値を元に稼働状態チェックを無視するかを判断し値を返す。
		/// </summary>
		/// <returns>稼働状態チェック無視・・・true、稼働状態チェック不要・・・false。</returns>
		private bool IsIgnoreRunningStatus()
		{
			try
			{
				// Any exception from reading or unboxing the value, such as a missing key or a
				// non-bool value, is caught and turned into false.
				isIgnoreRunningStatus = (bool)PartsParams[keyIgnoreRunningStatus];
				return isIgnoreRunningStatus;
			}
			catch
			{
				// 無視してFalseを返す
			}

			return false;
		}
		#endregion プロテクトメソッド オーバーライド
	}
}
