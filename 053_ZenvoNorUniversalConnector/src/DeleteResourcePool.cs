/*
 * Deletes a list of resource pools in one Cmdb transaction, under the same lock used by
 * CreateSubResourcePool. Each id must exist, have no child pools and have no machine consuming it.
 * The first id that fails any check throws before Commit. On success the names of the deleted
 * pools are written to the event history, and null is returned.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using Machine = ZenvoNor.Model.Machine;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.UniversalConnector
{
	internal class DeleteResourcePool : OperationContract<Object>
	{
		private const string rpcIdKey = "ResourcePoolCompoundIdList";

		protected override UserAccountType Authority { get { return UserAccountType.Operators; } }
		protected override bool UseEvent { get { return true; } }

		private List<Guid> rpcIds;

		public DeleteResourcePool(List<Guid> rpcIds)
		{
			this.ParameterList[rpcIdKey] = rpcIds;
			this.rpcIds = rpcIds;
		}

		protected override Object InvokeImpl()
		{
			List<String> deletedNames;
			lock (typeof(UniversalConnectorServer))
			{
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				DeleteResourcePools(session, out deletedNames);
				session.Commit();
			}
			}
			
			this.InformationLog(EventHistoryLevel.Standard, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetResourcePool, ActionLog.GetTargets(deletedNames), Resource.ActionDelete));
			// The operation's result type is Object but carries no data; callers get only success
			// or an exception.
			return null;
		}

		/// <summary>
		/// Ids are handled in list order, and each pool is logged right after its Delete call,
		/// still inside the transaction. An empty list deletes nothing and still commits.
		/// </summary>
		private void DeleteResourcePools(Transaction session, out List<string> deletedNames)
		{
			ResourcePoolCompoundDao daoRPC = session.GetDao<ResourcePoolCompoundDao>();
			MachineDao daoMachine = session.GetDao<MachineDao>();
			deletedNames = new List<string>();
			foreach (Guid rpcid in this.rpcIds)
			{
				ResourcePoolCompound rpc = daoRPC.Read(rpcid);
				if (rpc == null)
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ResourcePool"));
				}
				// These loops never iterate twice: the first child found throws, naming both the
				// pool and that child.
				foreach (ResourcePoolCompound child in daoRPC.Enumerate(rpc))
				{
					throw new ExecuteException(String.Format(Culture, Resource.ExecuteExceptionResourcePoolNotDeletableForChild, rpc.Name, child.Name));
				}
				// The same pattern applies to consumers: the first consuming machine blocks the
				// deletion and is named in the message.
				foreach (Machine machine in daoMachine.EnumerateConsumed(rpc))
				{
					throw new ExecuteException(String.Format(Culture, Resource.ExecuteExceptionResourcePoolNotDeletableForConsumed, rpc.Name, machine.Name));
				}
				daoRPC.Delete(rpc);
				deletedNames.Add(rpc.Name);
				ResourcePoolUtility.ResourcePoolCompoundLogging(rpc, "Delete");
			}
		}
	}
}
