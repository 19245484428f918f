/*
 * Deletes one virtual machine through the provider, then removes the edge cache replica linked to
 * it unless other machines still share that replica. Invoke validates the parameters, reloads the
 * machine from the CMDB, and stops quietly if the machine is flagged as lost. Before the provider
 * call it refuses master VMs, master replica VMs, management or component manager subtypes, and
 * running machines. Failures from validation, the unsupported case and the checks or deletion are
 * written to the event log under one fixed ID before being rethrown. Edge cache deletion runs only
 * after the main deletion succeeds, and its errors are logged only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// 仮想マシンを削除するパーツです。
	/// </summary>
	public class DeleteVirtualMachine : PartBase
	{
		/// <summary>
		/// パラメーター VM
		/// </summary>
		public const string TARGET_VM = "target_vm";

		/// <summary>
		/// パラメーター isDeleteDisk
		/// 「true」：仮想マシンと共に、データストア上のディスクファイルも削除する
		/// 「false」：仮想マシンのみを削除し、データストア上のディスクは削除しない
		/// </summary>
		public const string ISDELETEDISK = "isDeleteDisk";

		/// <summary>
		/// パラメーター IsForceDelete
		/// 「false」：通常削除
		/// 「true」：強制削除
		/// 強制削除は物理的な削除を行わず、レコードを削除する。
		/// </summary>
		public const string ISFORCEDELETE = "IsForceDelete";

		#region イベントIDの定義
		/// <summary>
		/// IDが 2903であることを示します。
		/// </summary>
		private const int DELETEVM_EVENTID = 2903;
		#endregion

		/// <summary>
		/// Taken from the parameter and then replaced by the reloaded model in RefreshVMModel.
		/// </summary>
		private Model.Machine vm;

		private bool deleteVirtualDisk;

		/// <summary>
		/// Passed to the provider's delete operation together with deleteVirtualDisk.
		/// </summary>
		private bool isForceDelete = false;

		/// <summary>
		/// Looked up in ValidateParameter before the VM is deleted and used only after the main
		/// deletion.
		/// </summary>
		private Model.Machine edgeCacheReplica;

		/// <summary>
		/// Kept as a field so Cancel can reach a running edge cache deletion.
		/// </summary>
		private DeleteEdgeCacheReplicaUnit deleteEdgeCacheUnit;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public DeleteVirtualMachine()
		{
			ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VM, typeof(Model.Machine)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(ISDELETEDISK, typeof(bool)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCEDELETE, typeof(bool)));

			// Locks the object given under the target_vm key for deletion.
			LockTarget.AddLockTargetKey(TARGET_VM, ASLockManager.LockAction.Delete);
			PartsDescription = Resource.DeleteVirtualMachine_PartsDescription;
		}

		#region プロテクトメソッド オーバーライド

		/// <summary>
		/// 仮想マシンを削除します。
		/// </summary>
		public override void Invoke()
		{
			// Reads all three parameters; a missing VM or a non-bool flag throws after an event
			// log entry.
			ValidateParameter();

			RefreshVMModel();
			// A lost machine ends Invoke without error, so no provider call and no edge cache
			// deletion happen.
			if (IsLostVirtualMachine())
			{
				Logger(DLevel.INFO, string.Format("The machine({0}) has already been deleted.", vm.Name));
				return;
			}

			// Built before the checks; a null result writes the event log here because this throw
			// is outside the try below and would otherwise not be logged.
			Operation = Provider.OperationFactory.DeleteVM(vm, deleteVirtualDisk, isForceDelete);
			if (Operation == null)
			{
				EventLogWriter(string.Format(Resource.AS_EVLOG_DeleteVirtualMachine_FAILED, Resource.NotSupport_forEventlog));
				ThrowNotSupportedException(Resource.DeleteVirtualMachine_NotSupport);
			}

			try
			{
				// Every check throws from inside the try, so each refusal gets both a status text
				// and an event log entry.
				CheckVmMachineType();
				CheckVmMachineSubType();

				CheckVmRunningStatus();

				ProviderOperation proOperation = new ProviderOperation(this);
				proOperation.InvokeOperation<Provider.IOperation>(Operation);
			}
			catch (Exception ex)
			{
				Logger(DLevel.ERROR, "{0} :{1}", ex.GetType().Name, ex.Message);
				StatusDescription = string.Format(Resource.DeleteVirtualMachine_Fail, vm.Name);

				EventLogWriter(string.Format(Resource.AS_EVLOG_DeleteVirtualMachine_FAILED, ex.Message));
				throw;
			}

			// Reached only when the deletion above returned, since the catch always rethrows.
			if (edgeCacheReplica != null)
			{
				DeleteEdgeCacheVM();
			}
		}

		private void RefreshVMModel()
		{
			// Reloads the machine so the checks below use current CMDB data; null means it is no
			// longer recorded.
			vm = VMOperationUtil.RefreshModel<Model.Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(vm);
			if (vm == null)
			{
				ThrowFailOperationException("A virtual machine doesn't exist.");
			}
		}

		#endregion

		#region プライベート メソッド

		/// <summary>
		/// 各パラメータのチェック
		/// </summary>
		private void ValidateParameter()
		{
			try
			{
				vm = PartsParams[TARGET_VM] as Model.Machine;
				if (vm == null)
					ThrowArgumentException(Resource.Part_MachineInfo);

				// Unboxing throws if the value is missing or not a bool; the catch below logs and
				// rethrows it.
				deleteVirtualDisk = (bool)PartsParams[ISDELETEDISK];
				isForceDelete = (bool)PartsParams[ISFORCEDELETE];

				Logger(DLevel.INFO, "VM[{0}]DeleteDisk[{1}]Force[{2}]",
					vm.Name, deleteVirtualDisk, isForceDelete);
			}
			catch
			{
				EventLogWriter(string.Format(Resource.AS_EVLOG_DeleteVirtualMachine_FAILED, Resource.InvalidParameter_forEventlog));
				throw;
			}

			//edgeCashの削除はメイン処理の最後に行うため、先にCMDBから関連を検索しておく。
			edgeCacheReplica = VMOperationUtil.GetRelatedEdgeCacheVM(vm);
		}
		/// <summary>
		/// 仮想マシンの起動状態のチェック
		/// </summary>
		private void CheckVmRunningStatus()
		{
			if (DataAccess.Machine.IsRunning(vm))
			{
				string message = string.Format(Resource.DeleteVirtualMachine_InvalidMachine, vm.Name);
				ThrowFailOperationException(message);
			}
		}

		/// <summary>
		/// 削除対象の型をチェック
		/// </summary>
		private void CheckVmMachineType()
		{
			Model.Scenario scenario;
			if (VMOperationUtil.IsMasterVM(vm, out scenario))
			{
				string message = string.Format(Resource.DeleteVirtualMachine_CannotDeleteMasterVM, vm.Name, scenario.ManagedName);
				ThrowFailOperationException(message);
			}

			Model.ScenarioImage image;
			if (VMOperationUtil.IsMasterReplicaVM(vm, out image))
			{
				string message = string.Format(Resource.DeleteVirtualMachine_CannotDeleteMasterReplicaVM, vm.Name, image.Name);
				ThrowFailOperationException(message);
			}
		}

		/// <summary>
		/// 削除対象のサブタイプをチェックする
		/// </summary>
		private void CheckVmMachineSubType()
		{
			// Example: a subtype holding Management gives a non-zero masked value and is refused;
			// a subtype holding neither flag gives zero and passes.
			MachineSubType notDeleteMachineType = ZenvoNor.MachineSubType.Management | ZenvoNor.MachineSubType.ComponentManager;
			MachineSubType notDeleteTypeFlag = vm.MachineSubType & notDeleteMachineType;

			if (notDeleteTypeFlag != 0)
			{
				// Turns the masked flags into their names, splits on commas, trims them and drops
				// any named Unknown, so only real flag names reach the message.
				var damedType = notDeleteTypeFlag.ToString().Split(',').Select(t => t.Trim()).Where(t => t != "Unknown").ToArray();

				string message = string.Format(
					Resource.DeleteVirtualMachine_CannotDeleteMgmtVM,
					vm.Name, string.Join(",", damedType));
				ThrowFailOperationException(message);
			}
		}

		/// <summary>
		/// 仮想マシン削除に失敗した場合に、イベントログに内容を残す
		/// </summary>
		/// <param name="message">ログに記録するメッセージ</param>
		private void EventLogWriter(string message)
		{
			// Every failure entry from this part uses the same event ID and the Error type.
			PartsLog.PutEventLog(message, EventLogEntryType.Error, DELETEVM_EVENTID);
		}

		/// <summary>
		/// IVDRのLOSTVMに登録されている場合はTrueを返す。
		/// </summary>
		private bool IsLostVirtualMachine()
		{
			// True only when every bit of LostVirtualMachine is set in the machine's type.
			return (((int)vm.Type & (int)ZenvoNor.MachineType.LostVirtualMachine) == (int)ZenvoNor.MachineType.LostVirtualMachine);
		}


		/// <summary>
		/// EdgeCacheVMを削除する。
		/// </summary>
		private void DeleteEdgeCacheVM()
		{
			// Reloads the replica, because the main deletion may have changed its record; null or
			// an empty identifier counts as gone.
			edgeCacheReplica = VMOperationUtil.RefreshModel<Model.Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(edgeCacheReplica);
			if (edgeCacheReplica == null || edgeCacheReplica.Identifier == Guid.Empty)
			{
				Logger(DLevel.INFO, "EdgeCacheVM does not exist.");
				return;
			}

			// １つでも他のマシンが参照している場合は削除しない
			if (VMOperationUtil.GetSharedVMs(edgeCacheReplica).Count > 0)
			{
				// Another machine still shares the replica, so it is left in place without a log
				// entry.
				return;
			}

			try
			{
				// The replica deletion runs synchronously inside this part's Invoke.
				deleteEdgeCacheUnit = new DeleteEdgeCacheReplicaUnit(this, edgeCacheReplica, int.MaxValue);
				deleteEdgeCacheUnit.Invoke();
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so a failed cache cleanup never fails the VM
				// deletion that already succeeded.
				Logger(DLevel.ERROR, "{0} :{1}", ex.GetType().Name, ex.Message);
			}
		}

		/// <summary>
		/// Cancels the base part first, then any edge cache deletion that was started.
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();

			if (deleteEdgeCacheUnit != null)
				deleteEdgeCacheUnit.Cancel();
		}

		#endregion
	}
}
