/*
 * Checks one machine's health in up to three areas and combines them into a single pass or fail.
 * Unless only hardware parts are to be checked, Invoke runs every provider operation the factory
 * returns for the VMS target and then for the sensor target. It keeps one failure flag per area
 * and goes on past failures. It then checks the stored hardware part states with a strict or a
 * lenient rule. In Recover mode a failed result rolls the machine's statuses back and throws; in
 * Gui mode the result is returned in the Result parameter.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;

using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
	/// <summary>
	/// サーバ構成情報の総合点検の結果を返却します。
	/// </summary>
	[Accessible]
	public class TotalInvestigation : PartBase
	{
		private const string MACHINE = "Machine";
		private const string INVESTIGATEACTION = "ActionType";
		private const string INVESTIGATEPARAMETER = "InvestigateParameter";
		private const string ISHWPARTSSTATUSCHECKONLY = "IsHWPartsStatusCheckOnly";
		private const string ISPERFECTHWPARTSSTATUSCHECK = "IsPerfectHWPartsStatusCheck";
		private const string RESULT = "Result";

		/// <summary>
		/// Created once per instance and reused for every VMS and sensor operation that Invoke
		/// runs.
		/// </summary>
		ProviderOperation providerOperation;

		/// <summary>
		/// TotalInvestigationクラスのインスタンスを初期化します。
		/// </summary>
		public TotalInvestigation()
		{
			providerOperation = new ProviderOperation(this);

			this.PartsDescription = Resource.TotalInvestigation_PartsDescription;

			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(INVESTIGATEACTION, typeof(InvestigateActionType)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(INVESTIGATEPARAMETER, typeof(object[])));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISHWPARTSSTATUSCHECKONLY, typeof(bool)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISPERFECTHWPARTSSTATUSCHECK, typeof(bool)));

			this.ParamKeyList.Add(new KeyValuePair<string, Type>(RESULT, typeof(bool)));

			base.PartsParamsDescription.Add(MACHINE, new PartBase.ParamsDescription(Resource.TotalInvestigation_ParamDescription_Machine));
			base.PartsParamsDescription.Add(INVESTIGATEACTION, new PartBase.ParamsDescription(Resource.TotalInvestigation_ParamDescription_ActionType));
			base.PartsParamsDescription.Add(INVESTIGATEPARAMETER, new PartBase.ParamsDescription(Resource.TotalInvestigation_ParamDescription_InvestigateParameter));
			base.PartsParamsDescription.Add(ISHWPARTSSTATUSCHECKONLY, new PartBase.ParamsDescription(Resource.TotalInvestigation_ParamDescription_HWPartsStatusCheckOnly));
			base.PartsParamsDescription.Add(ISPERFECTHWPARTSSTATUSCHECK, new PartBase.ParamsDescription(Resource.TotalInvestigation_ParamDescription_PerfectHWPartsStatusCheck));

			base.PartsParamsDescription.Add(RESULT, new PartBase.ParamsDescription(Resource.TotalInvestigation_ParamDescription_Result));

			// The target machine is locked for update while the check runs.
			this.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Update, true);

			this.EventStart = 3280;
			this.EventEnd = 3281;
			this.EventCancel = 3282;
			this.EventError = 3283;
		}

		/// <summary>
		/// サーバ構成情報の総合点検を実行し、結果を返却します。
		/// </summary>
		public override void Invoke()
		{
			//返却値
			bool result_manager = true;
			// Each area starts as passed, so an area with no provider operations or no hardware
			// entries counts as healthy.
			bool result_sensor = true;
			bool result_hwparts = true;

			//対象サーバ
			Machine machine = this.PartsParams[MACHINE] as Machine;
			if (machine == null)
			{
				this.ThrowArgumentNullException(MACHINE);
			}
			// The machine is re-read by identifier, so the checks and the later update use the
			// stored record and not the object passed in; the fresh record is also returned as the
			// Machine parameter.
			machine = DataAccess.Machine.Read(machine.Identifier);
			if (machine == null)
			{
				this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
			}
			this.SetReturnValue(MACHINE, machine);

			//パラメータ取得
			bool isHWPartsStatusCheckOnly = (bool)this.PartsParams[ISHWPARTSSTATUSCHECKONLY];
			// Both flags are cast directly, so missing values throw.
			bool isPerfectHWPartsStatusCheck = (bool)this.PartsParams[ISPERFECTHWPARTSSTATUSCHECK];

			// The action type is validated only when the VMS and sensor checks run. With the
			// hardware-only flag any value is accepted, and a type other than Recover or Gui
			// leaves Result at false.
			InvestigateActionType actionType = (InvestigateActionType)this.PartsParams[INVESTIGATEACTION];

			//結果は既定値としてfalseを設定
			this.SetReturnValue(RESULT, false);

			//VMS点検
			if (isHWPartsStatusCheckOnly == false)
			{
				if (actionType != InvestigateActionType.Recover && actionType != InvestigateActionType.Gui)
				{
					this.ThrowNotSupportedException(base.PartsDescription, INVESTIGATEACTION);
				}

				// No extra parameters are passed to the factory for either target.
				object[] param = null;

				// 1.通報対象：VMS
				IInvestigateMachine[] providerOperations_manager = OperationFactory.InvestigateMachine
				    (machine, InvestigateTargetType.Vms, param);

				// A null or empty array means no VMS check runs, and the VMS area stays passed.
				if (providerOperations_manager != null && providerOperations_manager.Length > 0)
				{
					foreach (IInvestigateMachine operation_manager in providerOperations_manager)
					{
						//キャンセルされているか？
						checkCancelAndTrowException(machine);
						
						this.Operation = operation_manager;
	
						try
						{
							// An exception from one operation is logged and marks the area failed,
							// but the remaining operations still run.
							providerOperation.InvokeOperation(operation_manager, this);
						}
						catch (Exception ex)
						{
							Logger(ZenvoNor.DLevel.Info, "InvestigateMachine(VMS) invoke error. {0}", ex.ToString());
							result_manager = false;
							continue;
						}

						if(operation_manager.Result == null){
							Logger(DLevel.Info, "InvestigateMachine(VMS) result is null.");
							result_manager = false;
							continue;
						}

						//キャンセルされているか？
						checkCancelAndTrowException(machine);

						Logger(ZenvoNor.DLevel.Info, "InvestigateMachine(VMS) Result = Manager={0}, OS={1}, Disk={2}.",
							operation_manager.Result.IsManagerAvailable, operation_manager.Result.OSStatusResult, operation_manager.Result.DiskResult);

						// A VMS operation passes only when the manager is available and both the
						// OS connection and disk access are Ok; otherwise its error message is
						// reported at debug level and the area fails.
						if(operation_manager.Result.IsManagerAvailable == true 
							&& operation_manager.Result.OSStatusResult == ConnectionStatus.Ok 
							&& operation_manager.Result.DiskResult == DiskAccessStatus.Ok)
						{
							StatusDescription = string.Format(Resource.TotalInvestigation_ResultDetail, "VMS", "Normal", machine.Name);
						}
						else
						{
							StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.TotalInvestigation_ResultDetail, "VMS"
								, operation_manager.Result.ErrorMessage, machine.Name), EventHistoryLevel.Debug, Progress));
							result_manager = false;
							continue;
						}
					}
				}

				// 2.通報対象：センサ
				IInvestigateMachine[] providerOperations_sensor = OperationFactory.InvestigateMachine
				    (machine, InvestigateTargetType.Sensor, param);

				if (providerOperations_sensor != null && providerOperations_sensor.Length > 0)
				{
					//キャンセルされているか？
					foreach (IInvestigateMachine operation_sensor in providerOperations_sensor)
					{
						checkCancelAndTrowException(machine);
						
						this.Operation = operation_sensor;
	
						try
						{
							providerOperation.InvokeOperation(operation_sensor, this);
						}
						catch (Exception ex)
						{
							Logger(ZenvoNor.DLevel.Info, "InvestigateMachine(Sensor) invoke error. {0}", ex.ToString());
							result_sensor = false;
							continue;
						}

						if(operation_sensor.Result == null){
							Logger(DLevel.Info, "InvestigateMachine(Sensor) result is null.");
							result_sensor = false;
							continue;
						}

						//キャンセルされているか？
						checkCancelAndTrowException(machine);

						// Builds the text from the sensor status, followed by a colon and the
						// error message when one exists, for use in both the log and the status
						// report.
						string str = operation_sensor.Result.SensorResult.ToString()
							+ (string.IsNullOrEmpty(operation_sensor.Result.ErrorMessage) ? "" : ":" + operation_sensor.Result.ErrorMessage);
						Logger(ZenvoNor.DLevel.Info, "InvestigateMachine(Sensor) Result = {0}.", str);

						// Only a Normal sensor status passes.
						if(operation_sensor.Result.SensorResult == SensorStatus.Normal)
						{
							StatusDescription = string.Format(Resource.TotalInvestigation_ResultDetail, "Sensor", "Normal", machine.Name);
						}
						else
						{
							StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.TotalInvestigation_ResultDetail, 
							   "Sensor", str, machine.Name), EventHistoryLevel.Debug, Progress));
							result_sensor = false;
							continue;
						}
					}
				}

			}

			// 3.通報対象：ハードウェアパーツ
			IList<HardwarePartsStatus> list = 
			HardwarePartsStatusSetting.EnumerateHardwarePartsStatus(machine.Identifier);

			// The pass rule is chosen once. The perfect check accepts only Normal and NotMount,
			// while the default also accepts Unknown, so a part in Unknown state fails only in
			// perfect mode.
			Func<HardwarePartsStatus, bool> doHardwarePartsStatusCheck;
			if (isPerfectHWPartsStatusCheck)
			{
				doHardwarePartsStatusCheck = (item) =>
				{
					if (item.PartsState == HardwarePartsState.Normal
							  || item.PartsState == HardwarePartsState.NotMount)
					{
						return true;
					}
					return false;
				};
			}
			else
			{
				doHardwarePartsStatusCheck = (item) =>
				{
					if (item.PartsState == HardwarePartsState.Normal
							  || item.PartsState == HardwarePartsState.NotMount
							  || item.PartsState == HardwarePartsState.Unknown)
					{
						return true;
					}
					return false;
				};
			}

			// Parts are logged in list order up to the first failing one, which is reported and
			// ends the loop, so later parts are never logged.
			foreach (HardwarePartsStatus item in list)
			{
				Logger(DLevel.Info, "InvestigateMachine(HWPartsStatus) {0}:{1}.", item.HardwarePartsDisplayName, item.PartsStateDisplayName);

				if (!doHardwarePartsStatusCheck(item))
				{
					StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.TotalInvestigation_ResultDetail,
						"HWPartsStatus", string.Format("{0}:{1}", item.HardwarePartsDisplayName, item.PartsStateDisplayName), machine.Name), EventHistoryLevel.Debug, Progress));
					result_hwparts = false;
					break;
				}
			}

			// Any one failing area fails the whole check.
			bool result = result_manager && result_sensor && result_hwparts;

			if (actionType == InvestigateActionType.Recover)
			{
				// 復旧可能性確認
				if (result == false)
				{
					// ExecuteStatusを戻す
					machine.ExecuteStatus = ExecuteStatus.Normal;
					// On a failed recovery check the machine's execute status is set back to
					// Normal and saved, and an Error log target is created for it.
					DataAccess.Machine.Update(machine);
					MachineLogTargetEventArgs eventArgs = new MachineLogTargetEventArgs(machine, StatusType.Error);
					this.CreateDescriptionLogTarget(this, eventArgs);

					// リクエスト状態も完了に戻す
					ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(machine);
					// The request status is reset to Completed only when a server definition
					// exists for the machine.
					if (serverDefinition != null)
					{
						serverDefinition.RequestStatus = RequestStatus.Completed;
						PartsLog.Logger(JobId, DLevel.Event, "changed RequestStatus Completed");
						DataAccess.ServerDefinition.Update(serverDefinition);
					}

					PartsLog.Logger(JobId, DLevel.Event, 2,
						string.Format(Resource.TotalInvestigation_RecoverCheckNotRecover, machine.Name));

					// The failure ends the part with a DiagException whose Source is this part's
					// name; Result stays false.
					throw new DiagException(string.Format(Resource.TotalInvestigation_RecoverCheckNotRecover, machine.Name))
					{
						Source = base.PartsName
					};
				}
				else
				{
					// 復旧可能性確認　正常処理
					StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(
						Resource.TotalInvestigation_RecoverCheckRecover, machine.Name), EventHistoryLevel.Information, Progress));
					// In Recover mode, this is the only place Result becomes true.
					this.SetReturnValue(RESULT, true);
					return;						
				}
			}
			else if (actionType == InvestigateActionType.Gui)
			{
				// 総合点検
				if (result)
				{
					//正常処理
					StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(
						Resource.TotalInvestigation_GUICheckRecover, machine.Name), EventHistoryLevel.Information, Progress));
				}
				else
				{
					//異常処理
					StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(
						Resource.TotalInvestigation_GUICheckNotRecover, machine.Name), EventHistoryLevel.Debug, Progress));
				}
				// In Gui mode a failed check raises no exception; it is reported and returned as
				// false.
				this.SetReturnValue(RESULT, result);
			}
		}

		/// <summary>
		/// キャンセルされているか？
		/// </summary>
		/// <param name="mac"></param>
		private void checkCancelAndTrowException(Machine mac)
		{
			// Raises the cancel exception when a cancel was requested; Invoke calls this before
			// each provider operation and again once that operation has a result.
			if (this.IsCanceled == true)
			{
				this.ThrowCancelException();
			}
		}
	}
}
