/*
 * Registers a virtual machine with a manager as an action-sequence part. Lock adds an exclusive
 * lock on the machine's identifier before the base locking runs. Invoke rejects machines flagged
 * as lost virtual machines and ends normally for machines that are not virtual. For a virtual
 * machine it uses the Manager parameter or, when that is absent, the deployment manager whose IP
 * address matches the server group's registered one. With a manager in hand, it publishes it as a
 * return value and runs a create-machine operation through ProviderOperation; when no manager
 * matches, it ends without registering.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// 機器登録のクラスです。
	/// </summary>
	[Sci("ActionSequence.Parts.RegisterMachine", "FundamentalParts.dll")]
	public class RegisterMachine : PartBase
	{
		#region constant strings
		private const string MACHINE = "Machine";
		private const string SERVERGROUP = "Group";
		private const string ISALREADYPOWER = "IsAlreadyPower";
		private const string MANAGER = "Manager";
		#endregion // constant strings

		/// <summary>
		/// 機器登録のインスタンスを初期化します。
		/// </summary>
		public RegisterMachine()
		{
			this.PartsDescription = Resource.RegisterMachine_PartsDescription;

			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISALREADYPOWER, typeof(bool)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MANAGER, typeof(ZenvoNor.Model.Manager)));
		}

		public override void Lock()
		{
			var targetMachine = this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
			// Only a machine with a non-empty identifier gets an extra lock; otherwise only the
			// base locks apply.
			if (targetMachine != null && targetMachine.Identifier != Guid.Empty)
			{
				this.LockTarget.AddLockTargetId(targetMachine.Identifier, ZenvoNor.ActionSequence.ASLockManager.LockAction.Exclusive, true);
				this.Logger(DLevel.Trace, "AddLockTargetResource(machine({0})", targetMachine.Name);
			}

			base.Lock();
		}

		/// <summary>
		/// 機器登録を実行します。
		/// </summary>
		public override void Invoke()
		{
			var machine = this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
			if (machine == null)
			{
				this.ThrowArgumentNullException(MACHINE);
			}
			// Any overlap with the lostVMachine bits rejects the machine.
			if ((machine.Type & MachineType.lostVMachine) > 0)
			{
				this.ThrowFailOperationException(Resource.RegisterMachine_MachineTypeLostVM);
			}

			// Read by unboxing before the type check, so a missing or non-bool IsAlreadyPower
			// value fails even for machines that would otherwise end normally.
			bool bIsAlreadyPower = (bool)this.PartsParams[ISALREADYPOWER];
			
			// The machine is skipped only when none of the VMachine bits are set; any set bit lets
			// it continue.
			if ((machine.Type & MachineType.VMachine) == 0)
			{
				this.Logger(DLevel.Info, "Since the machine type is not VirtualMachine, a normal end is carried out.");
				return;
			}

			// An explicit Manager parameter bypasses the server-group lookup entirely.
			ZenvoNor.Model.Manager manager = this.PartsParams[MANAGER] as ZenvoNor.Model.Manager;
			if (manager == null)
			{
				ZenvoNor.Model.ServerGroup group = this.PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
				if (group == null)
				{
					this.ThrowArgumentNullException(SERVERGROUP);
				}
				IPAddress registeredDPM = GetRegisterDPMSetting(group);
				if (registeredDPM == null)
				{
					this.Logger(DLevel.Info, "Since the serverGroup DpmManagerIpAddress does not exist, a normal end is carried out.");
					return;
				}

				this.Logger(DLevel.Detail, string.Format("Registered serverGroup to Deployment manager IPAddress :{0}", registeredDPM));

				// Takes the first deployment manager whose IpAddress equals the registered
				// address; IPAddress.Equals compares address values, not references.
				foreach (var dpm in ZenvoNor.DataAccess.Manager.Enumerate(ManagerType.DeploymentManager))
				{
					this.Logger(DLevel.Detail, string.Format("Deployment manager is IPAddress :{0}", dpm.IpAddress));

					if (dpm.IpAddress.Equals(registeredDPM))
					{
						manager = dpm;
						break;
					}
				}
				if (manager == null)
				{
					this.Logger(DLevel.Info, "Not found Deployment Manager, a normal end is carried out.");
					return;
				}
			}

			// Published before the operation is created, so the return value is set even when
			// creation turns out to be unsupported.
			this.SetReturnValue(MANAGER, manager);

			this.Operation = OperationFactory.CreateMachine(manager, machine, bIsAlreadyPower);
			if (this.Operation == null)
			{
				this.ThrowNotSupportedException(Resource.CreateMachine_NotSupport);
			}

			{
				var operation = new ProviderOperation(this, true, true);
				// The cast requires the operation to implement ICreateMachine; otherwise it throws
				// InvalidCastException.
				operation.InvokeOperation((ICreateMachine)this.Operation);
			}
		}
	}
}
