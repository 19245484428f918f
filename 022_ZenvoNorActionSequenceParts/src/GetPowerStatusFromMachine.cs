/*
 * Reports through IsActive whether a machine is powered on. The machine is reloaded first, then
 * each available power-status operation is tried in order until one completes without an
 * exception. If none does, or none exists, the PowerStatus stored in the CMDB is used.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using aslm = ZenvoNor.ActionSequence.ASLockManager;

namespace ZenvoNor.ActionSequence.Parts
{
	public class GetPowerStatusFromMachine : PartBase
	{
		public const string MACHINE = "machine";
		public const string ISACTIVE = "IsActive";

		public GetPowerStatusFromMachine()
			: base()
		{
			PartsDescription = Resource.GetPowerStatusFromMachine_PartsDescription;
			ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(ISACTIVE, typeof(Boolean)));

			// The machine is held under a delete lock while its status is read.
			LockTarget.AddLockTargetKey(MACHINE, aslm.LockAction.DeleteLock, true);
		}

		public override void Invoke()
		{
			Machine machine = PartsParams[MACHINE] as Machine;
			if (machine == null)
			{
				ThrowArgumentNullException(MACHINE);
			}
			// MACHINE情報を最新にリロード
			Reload<Machine>(ref machine);

			// オペレーションが用意されていないマシンは、CMDB登録情報から取得
			IGetPowerStatus[] getPowerStatuses = OperationFactory.GetPowerStatus(machine);
			// With no operation available the part still succeeds: it sets a not-supported status
			// message and answers from the stored PowerStatus.
			if (getPowerStatuses == null || getPowerStatuses.Length == 0)
			{
				string message = string.Format(Resource.Part_NotSupportedException, Resource.VMOperationUtl_GetPowerStatus_NotSupport, "-");
				StatusDescription = message;
				SetReturnValue(ISACTIVE, (machine.PowerStatus == PowerStatus.Active ? true : false));
				return;
			}
			
			foreach (IGetPowerStatus getPowerStatusbase in getPowerStatuses)
			{
				try
				{
					getPowerStatusbase.Invoke();
					// A result counts only when the operation completed and raised no exception.
					// An operation that neither completed nor raised an exception is skipped with
					// no message.
					if (getPowerStatusbase.Completed && getPowerStatusbase.Exception == null)
					{
						SetReturnValue(ISACTIVE, (getPowerStatusbase.PowerStatus == PowerStatus.Active ? true : false));
						return;
					}
					if (getPowerStatusbase.Exception != null)
					{
						Logger(DLevel.WARNING, getPowerStatusbase.Exception.GetType().Name);
						Logger(DLevel.WARNING, getPowerStatusbase.Exception.Message);
						string info = string.Format(Resource.FailedExecuteOperation,
							this.GetType().Name, getPowerStatusbase.Exception.Message);
						StatusDescriptionWithLevel(this, new MessageEventArgs(info, EventHistoryLevel.Easy, Progress));
						continue;
					}
				}
				catch (Exception e)
				{
					// A thrown exception is logged and reported like a reported one, and the loop
					// moves on to the next operation.
					Logger(DLevel.WARNING, string.Format("GetPowerStatus Error:{0}", e.Message));
					if (e.StackTrace != null)
					{
						Logger(DLevel.WARNING, (e.StackTrace));
					}
					string info = string.Format(Resource.FailedExecuteOperation,
						this.GetType().Name, e.Message);
					StatusDescriptionWithLevel(this, new MessageEventArgs(info, EventHistoryLevel.Easy, Progress));
				}
			}
			// Reached when every operation failed or none completed. The reloaded CMDB PowerStatus
			// decides, and any status other than Active gives false.
			SetReturnValue(ISACTIVE, (machine.PowerStatus == PowerStatus.Active ? true : false));
			return;
		}
	}
}
