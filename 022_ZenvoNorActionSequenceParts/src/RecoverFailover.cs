/*
 * Runs a failover recovery for one machine as an action-sequence part. The constructor declares a
 * single SourceMachine parameter and an exclusive lock on that key. Invoke first validates the
 * parameter and reloads the machine from stored data into the sourceMachine field. It then rejects
 * machines without the VMware type flag, looks up the machine's manager, and hands a
 * recover-server operation for that manager to TryOperation. TryOperation runs the operation
 * through ProviderOperation; on any exception it logs the exception, sets a failure status text
 * and rethrows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Xml.XPath;

using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DLevel = ZenvoNor.DLevel;
using IOperation = ZenvoNor.Provider.IOperation;
using InformationCollectors = ZenvoNor.InformationCollect.InformationCollectors;
using ReturnEventLogEntryType = System.Diagnostics.EventLogEntryType;
using OperationFactory = ZenvoNor.Provider.OperationFactory;

namespace ZenvoNor.ActionSequence.Parts
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "NONE")]
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "NONE")]
	[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", Justification = "NONE")]
	[Sci("ActionSequence.Parts.RecoverFailover", "FundamentalParts.dll")]
	[AccessibleAttribute]
	public class RecoverFailover : PartBase
	{
		/// <summary>
		/// Parameter key under which the caller supplies the machine; the exclusive lock in the
		/// constructor is taken on this same key.
		/// </summary>
		public const string keySourceMachine = "SourceMachine";

		/// <summary>
		/// Set by ValidateParameter to the reloaded machine and read afterwards by Invoke and
		/// IsSupportParts, so ValidateParameter has to run before either of them.
		/// </summary>
		private ZenvoNor.Model.Machine sourceMachine;

		public RecoverFailover()
		{
			this.ParamKeyList.Add(new KeyValuePair<string,Type>(RecoverFailover.keySourceMachine, typeof(ZenvoNor.Model.Machine)));
            this.LockTarget.AddLockTargetKey(RecoverFailover.keySourceMachine, ZenvoNor.ActionSequence.ASLockManager.LockAction.Exclusive, true);

            this.PartsDescription = Resource.RecoverFailover_PartsDescription;

            this.EventStart = 3204;
            this.EventEnd = 3205;
            this.EventCancel = 3206;
            this.EventError = 3207;
        }

		public override void Invoke()
		{
			this.ValidateParameter();

			// For a machine that fails the type check, the error message is built from the
			// reloaded machine's name.
			if (!this.IsSupportParts(this.sourceMachine))
			{
				var msg = string.Format(CultureInfo.InvariantCulture, Resource.RecoverFailover_InvalidMachine, this.sourceMachine.Name);
				this.ThrowFailOperationException(msg);
			}

            // The manager lookup uses the reloaded machine, not the copy the caller passed in.
            var manager = ZenvoNor.DataAccess.Manager.Find(this.sourceMachine);
			if (manager == null)
			{
				this.ThrowFailOperationException(Resource.RecoverFailover_PartsDescription);
			}

			this.TryOperation(OperationFactory.RecoverVMServer(manager));
		}

		private void TryOperation(IOperation operation)
		{
			if (operation == null)
			{
				this.ThrowNotSupportedException(Resource.RecoverFailover_PartsDescription);
			}

			try
			{
                // The operation is stored on the part before a ProviderOperation is built from
                // this part and asked to invoke it.
                this.Operation = operation;
				var provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);
			}
			catch (Exception ex)
			{
				this.Logger(DLevel.Critical, ex.GetType().Name, ex.Message);
				this.StatusDescription = Resource.RecoverFailover_Failed;
				// A bare throw rethrows the same exception with its original stack trace, after
				// the Critical log entry and the failure status text are in place.
				throw;
			}
		}

		private void ValidateParameter()
		{
			// First check: the parameter must be a Machine with a non-empty identifier; a value of
			// any other type becomes null through the as cast.
			sourceMachine = this.PartsParams[keySourceMachine] as ZenvoNor.Model.Machine;
			// parameter validity check
			if (sourceMachine == null || sourceMachine.Identifier == Guid.Empty)
			{
				this.ThrowArgumentException(Resource.Part_MachineInfo);
			}

			// Reloads the machine from stored data; a null result or an empty identifier from the
			// reload is caught by the second check just below.
			sourceMachine = VMOperationUtil.RefreshModel<ZenvoNor.Model.Machine, Dao.Machine>(sourceMachine);
			// data validity check
			if (sourceMachine == null || sourceMachine.Identifier == Guid.Empty)
			{
				this.ThrowArgumentException(Resource.Part_MachineInfo);
			}
		}

		private bool IsSupportParts(ZenvoNor.Model.Machine machine)
		{
            // True only when every bit of MachineType.VMware is set in the machine's Type flags;
            // other flags may be set as well.
            return (machine.Type & MachineType.VMware) == MachineType.VMware;
		}
	}
}
