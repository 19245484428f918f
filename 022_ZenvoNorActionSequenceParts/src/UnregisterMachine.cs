/*
 * Deletes a virtual machine through a provider delete operation when a Deployment manager is
 * associated with it. Invoke ends normally without deleting in three cases: the machine is not
 * virtual, it has no Deployment manager, or, when IsFollowSetting is true, it is not running in a
 * server group or its group gives no address from GetRegisterDPMSetting.
 */
using System;
using System.Collections.Generic;
using System.Net;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;

using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
	public class UnregisterMachine : PartBase
	{
		private const string MACHINE = "Machine";
		private const string ISFOLLOWSETTING = "IsFollowSetting";

		public UnregisterMachine()
		{
			this.PartsDescription = Resource.UnregisterMachine_PartsDescription;
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISFOLLOWSETTING, typeof(bool)));

			// The machine is locked with the delete action while the part runs.
			LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Delete, true);
		}

		public override void Invoke()
		{
			Machine machine = this.PartsParams[MACHINE] as Machine;
			if (machine == null)
			{
				this.ThrowArgumentNullException(MACHINE);
			}

			//仮想サーバではなければ終了する
			if ((machine.Type & MachineType.VirtualMachine) == MachineType.None)
			{
				// The type is a flag set, and only machines with the VirtualMachine bit go
				// further.
				Logger(DLevel.Event, "Since the machine type is not VirtualMachine, a normal end is carried out.");
				return;
			}

			bool isFollowSetting = (bool)PartsParams[ISFOLLOWSETTING];

			//機器削除はセットで削除処理を行うための確認
			if (isFollowSetting)
			{
				// When following the setting, deletion goes ahead only for a machine running in a
				// group that has a deployment manager address.
				ServerGroup serverGroup = DataAccess.ServerGroup.GetRunning(machine);
				if (serverGroup == null)
				{
					Logger(DLevel.Event, "Since the machine is not running on any model group, a normal end is carried out.");
					return;
				}
				IPAddress dpmip = GetRegisterDPMSetting(serverGroup);
				if (dpmip == null)
				{
					Logger(DLevel.Event, "Since the serverGroup DpmManagerIpAddress does not exist, a normal end is carried out.");
					return;
				}
			}

			ManagerCollection managers = DataAccess.Manager.Enumerate(machine, ManagerType.Deployment);
			if (managers.Count < 1)
			{
				Logger(DLevel.Event, "Not found Deployment Manager, a normal end is carried out.");
				return;
			}

			// A null operation means no provider can delete this machine; unlike the earlier
			// checks, this is an error and not a normal end.
			this.Operation = OperationFactory.DeleteMachine(machine);
			if (this.Operation == null)
			{
				this.ThrowNotSupportedException(Resource.DeleteMachine_NotSupport);
			}

			ProviderOperation providerOperation = new ProviderOperation(this, true, true);
			providerOperation.InvokeOperation((IDeleteMachine)this.Operation);
		}
	}
}
