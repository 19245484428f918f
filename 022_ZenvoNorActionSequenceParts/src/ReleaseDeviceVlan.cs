/*
 * Removes VLAN bindings from network device ports for a machine in a server group. Lock validates
 * the parameters, skips virtual machines, asks VLANOperationUtil for the Remove bindings and
 * warnings, and locks each port and VLAN. Invoke relies on the list and warnings that Lock stored
 * in fields, so Lock must run first. It emits the warnings, then reloads each VLAN and runs one
 * DeleteVLANBind per binding that still exists, writing an event log entry after each. Cancel and
 * ProgressChanged act on the current operation and on the shared counters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using L = ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// VLAN解放パーツ
    /// 処理：ネットワーク機器のVLAN解放処理を行う。
	/// </summary>
	[Accessible]
	public class ReleaseDeviceVlan : PartBase
	{
		private const string KeyMachine = "Machine";
		private const string KeyServerGroup = "ServerGroup";

		/// <summary>
		/// These are set by ValidateParameter and shared by Lock and Invoke.
		/// </summary>
		private Machine machine;
		private ServerGroup modelGroup;
		/// <summary>
		/// Filled only in Lock and read in Invoke, so Invoke needs Lock to have run on the same
		/// instance.
		/// </summary>
		private List<VLANOperationUtil.OperationParameter> operationParameterList;
		/// <summary>
		/// Warnings gathered in Lock are emitted as status messages in Invoke.
		/// </summary>
		private List<String> warningMessageList = new List<String>();
		/// <summary>
		/// Holds the operation currently running so that Cancel can reach it.
		/// </summary>
		private IDeleteVLANBind deleteVLANBind;

		/// <summary>
		/// Counters behind the overall progress ratio in ProgressChanged.
		/// </summary>
		private int operationCount;
		private int completeCount;

		/// <summary>
		/// コンストラクタ
        /// ネットワーク機器　VLAN解放パーツ
		/// </summary>
		public ReleaseDeviceVlan()
		{
			this.PartsDescription = Resource.ReleaseDeviceVlan_PartsDescription;

			this.PartsParamsDescription.Add(KeyMachine, new ParamsDescription(Resource.ReleaseDeviceVlan_ParamDescription_Machine, true));
			this.PartsParamsDescription.Add(KeyServerGroup, new ParamsDescription(Resource.ReleaseDeviceVlan_ParamDescription_ServerGroup, true));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMachine, typeof(Model.Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyServerGroup, typeof(Model.ServerGroup)));

			// The machine is write-locked at construction; port and VLAN locks are added in Lock
			// once the bindings are known.
			base.LockTarget.AddLockTargetKey(KeyMachine, L.ASLockManager.LockAction.Write, true);

			this.EventStart = 3232;
			this.EventEnd = 3233;
			this.EventCancel = 3234;
			this.EventError = 3235;
		}

		/// <summary>
		/// リソース集約のロック処理を行ないます。
		/// </summary>
		public override void Lock()
		{
			ValidateParameter();

			// This needs every VirtualMachine bit to be set. The early return leaves the list
			// unset, and Invoke returns on the same test before it reads the list.
			if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
			{
				Logger(DLevel.WARNING, "Since the machine type is VirtualMachine, a normal end is carried out.");
				return;
			}

			// The utility adds any warnings to warningMessageList through ref.
			this.operationParameterList = VLANOperationUtil.GetVLANBindList(machine, modelGroup, VLANOperationUtil.OperationType.Remove, ref this.warningMessageList);

			foreach (VLANOperationUtil.OperationParameter operationParameter in operationParameterList)
			{
				// Each port is locked for Write and each device VLAN for ReadWrite.
				base.LockTarget.AddLockTargetId(operationParameter.devicePort.Identifier, L.ASLockManager.LockAction.Write, true);
				base.LockTarget.AddLockTargetId(operationParameter.deviceVlan.Identifier, L.ASLockManager.LockAction.ReadWrite, true);
			}

			base.Lock();
		}

		/// <summary>
		/// 処理を実行します
		/// </summary>
		public override void Invoke()
		{
			ValidateParameter();

			if ((this.machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
			{
				Logger(DLevel.WARNING, "Since the machine type is VirtualMachine, a normal end is carried out.");
				return;
			}

			foreach (String warningMessage in this.warningMessageList)
			{
				StatusDescriptionWithLevel(this, new MessageEventArgs(warningMessage, EventHistoryLevel.Warning, Progress));
			}

			if (this.operationParameterList.Count == 0)
			{
				Logger(DLevel.DEBUG, String.Format(CultureInfo.InvariantCulture, "operationParameterList count :{0}", this.operationParameterList.Count));
				return;
			}

			// Holds the number of bindings, used as the divisor of the progress ratio.
			this.operationCount = operationParameterList.Count;

			foreach (VLANOperationUtil.OperationParameter operationParameter in operationParameterList)
			{
				if (operationParameter.networkDevice != null)
				{
					Logger(DLevel.INFO, "DeleteVLANBind(Device:{0}/Vlan:{1}/Port:{2}]", operationParameter.networkDevice.Name, operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
				}
				else
				{
					Logger(DLevel.INFO, "DeleteVLANBind(Device:{0}/Vlan:{1}/Port:{2}]", "networkDevice is null", operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
				}

                // 処理開始直前に削除されていないか確認する
                if (Reload<DeviceVlan>(ref operationParameter.deviceVlan))
                {

                    // This runs only when the VLAN reload succeeds. A binding whose VLAN is gone
                    // is skipped without raising completeCount.
                    deleteVLANBind = OperationFactory.DeleteVLANBind(operationParameter.networkDevice.Identifier, operationParameter.deviceVlan.Identifier, operationParameter.devicePort.Identifier);

                    String eventLogText = "";
                    if (operationParameter.networkDevice != null)
                    {
                        eventLogText = string.Format(Resource.EventLog_2659_Error_UnregisterPortToVLAN, operationParameter.networkDevice.Name, operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
                    }
                    else
                    {
                        eventLogText = string.Format(Resource.EventLog_2659_Error_UnregisterPortToVLAN, "networkDevice is null", operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
                    }

                    // When no provider supports the delete, the 2659 error text is logged and
                    // written to the event log before NotSupported is thrown.
                    if (deleteVLANBind == null)
                    {
                        PartsLog.Logger(DLevel.WARNING, eventLogText);
                        PartsLog.PutEventLog(eventLogText, EventLogEntryType.Error, 2659);
                        ThrowNotSupportedException(Resource.DeleteVLANBind_NotSupport);
                    }

                    // The 2659 error text is registered through SetFailReturnEventLog before the
                    // operation runs. On success the 2671 information entry is written below.
                    SetFailReturnEventLog(eventLogText, EventLogEntryType.Error, 2659);

                    ProviderOperation opearation = new ProviderOperation(this, false, true);
                    // This subscription drives the progress updates while the delete runs.
                    deleteVLANBind.ProgressChanged += ProgressChanged;
                    opearation.InvokeOperation<IDeleteVLANBind>(deleteVLANBind, this);

                    if (operationParameter.networkDevice != null)
                    {
                        eventLogText = string.Format(Resource.EventLog_2671_Info_UnregisterPortToVLAN, operationParameter.networkDevice.Name, operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
                    }
                    else
                    {
                        eventLogText = string.Format(Resource.EventLog_2671_Info_UnregisterPortToVLAN, "networkDevice is null", operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
                    }
                    PartsLog.Logger(DLevel.WARNING, eventLogText);
                    PartsLog.PutEventLog(eventLogText, EventLogEntryType.Information, 2671);

                    // Counted only after InvokeOperation returns, so ProgressChanged sees the
                    // bindings already finished.
                    this.completeCount++;
                }
			}
		}

		/// <summary>
		/// 処理を中断します。
		/// </summary>
		public override void Cancel()
		{
			// Base cancellation comes first. The running delete is cancelled only if it exists,
			// supports cancel and is busy.
			base.Cancel();

			if ((deleteVLANBind != null)
				&& deleteVLANBind.CancelSupported
				&& deleteVLANBind.IsBusy)
			{
				deleteVLANBind.Cancel();
			}
		}

		/// <summary>
		/// <para>解放進捗状況を取得します。</para>
		/// <para>解放進捗状況を取得後以下の処理を行います。</para>
		/// <para>　取得した進捗状況の通知</para>
		/// </summary>
		/// <param name="source">イベントを発生させたオブジェクト（IDeleteVLANBind）</param>
		/// <param name="args">イベントデータ</param>
		private void ProgressChanged(object source, System.EventArgs args)
		{
			// Events from other sources are ignored.
			if (!(source is IDeleteVLANBind))
			{
				return;
			}

			IDeleteVLANBind operation = source as IDeleteVLANBind;

			PartsLog.Logger(this.JobId, DLevel.DEBUG, "completeCount = {0} ,operationCount = {1}", completeCount.ToString(), operationCount.ToString());
			// Integer math. With completeCount 1, operationCount 4 and 50% on the current delete,
			// (100 + 50) / 4 gives 37.
			var ratio = (completeCount * 100 + operation.ProgressPercentage) / operationCount;
			// A value of 100 is shown as 99.
			base.Progress = ratio == 100 ? 99 : ratio;	
		}

        /// <summary>
        /// パラメーターの情報をチェックします
        /// </summary>
		private void ValidateParameter()
		{
			// Stores both parameters in fields and throws ArgumentNull if either is missing or of
			// the wrong type.
			machine = PartsParams[KeyMachine] as Machine;
			if (machine == null)
			{
				ThrowArgumentNullException(KeyMachine);
			}

			this.modelGroup = PartsParams[KeyServerGroup] as ServerGroup;
			if (modelGroup == null)
			{
				ThrowArgumentNullException(KeyServerGroup);
			}
		}
	}
}
