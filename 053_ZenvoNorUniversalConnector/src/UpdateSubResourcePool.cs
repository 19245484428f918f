/*
 * Updates a sub resource pool, one that has a parent pool, and assigns it to a server group under
 * a process-wide type lock in one transaction. ValidateParameter requires a parent ID and a valid
 * name. UpdateAndAssignResourcePool loads the pool and its parent and copies name, description,
 * type and over-commit flag. When resource entries are given, it checks each against the parent's
 * ceiling and current consumption, then replaces the pool's resource list. InvokeImpl commits,
 * logs, and returns the pool mapped to its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
	internal class UpdateSubResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		private const string rpcParamKey = "ResourcePoolCompound";
		/// <summary>
		/// The caller's requested state; its ResourcePools entries are modified in place when a
		/// negative capacity is clamped to zero.
		/// </summary>
		private ResourcePoolCompound rpcNew = null;
		private Guid targetGroupId = Guid.Empty;

		/// <summary>
		/// 実行に必要な権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.System; }
		}

		/// <summary>
		/// サブリソースプールを更新します。
		/// </summary>
		/// <param name="rpcNew">更新するサブリソースプール情報</param>
		public UpdateSubResourcePool(ResourcePoolCompound rpcNew, Guid targetrGruopId)
		{
			ParameterList[rpcParamKey] = rpcNew;
			this.rpcNew = rpcNew;
			this.targetGroupId = targetrGruopId;
		}

		protected override void ValidateParameter()
		{
			base.ValidateParameter();
			// An empty ParentId is rejected before any database access.
			if (rpcNew.ParentId == Guid.Empty)
				throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, rpcNew.Name));

			if (!Utility.StringChecke(Utility.StringCheckType.ResourcePoolName, rpcNew.Name))
				throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong, string.IsNullOrEmpty(rpcNew.Name) ? "Name" : rpcNew.Name));
		}

		/// <summary>
		/// サブリソースプール情報を更新します。
		/// </summary>
		/// <returns>サブリソースプール情報</returns>
		protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
		{
			ResourcePoolCompound resourcepool;
			ServerGroup targetGroup;

			lock( typeof( UniversalConnectorServer ) ) {
				using (Transaction session = Cmdb.Default.GetTransaction())
				{
					// Both out values are set only when the helper returns normally; an exception
					// skips the commit and the logging.
					UpdateAndAssignResourcePool(session, out resourcepool, out targetGroup);
					session.Commit();
				}
			}

			InformationLog(EventHistoryLevel.Operation, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetResourcePool, rpcNew.Name, Resource.ActionUpdate));
			ResourcePoolUtility.ResourcePoolCompoundLogging(resourcepool, "Update");
			return new Dictionary<ResourcePoolCompound, ServerGroup>() { { resourcepool, targetGroup } };
		}

		/// <summary>
		/// リソースプールを更新します。
		/// </summary>
		/// <param name="session">セッション</param>
		/// <param name="rpc">更新するリソースプール</param>
		private void UpdateAndAssignResourcePool(Transaction session, 
				out ResourcePoolCompound rpc, out ServerGroup targetGroup)
		{
			Dao.ResourcePoolCompound context = session.GetDao<Dao.ResourcePoolCompound>();

			rpc = context.Read(rpcNew.Identifier);
			if (rpc == null)
				throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ResourcePool"));

			ResourcePoolCompound prpc = context.Read(rpcNew.ParentId);
            if (prpc == null)
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, rpcNew.Name + "'s Parent"));

            // The uniqueness check runs only on a rename, through
            // ResourcePoolUtility.ExistsResourcePoolName.
            if (rpc.Name != rpcNew.Name)
            {
                if (ResourcePoolUtility.ExistsResourcePoolName(rpcNew.Name, context))
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, rpcNew.Name));

                rpc.Name = rpcNew.Name;
            }
			rpc.Description = rpcNew.Description; // Empty is valid value
            rpc.ResourcePoolType = rpcNew.ResourcePoolType;
            rpc.OverCommit = rpcNew.OverCommit;

			// When ResourcePools is null or empty, the stored resource list is left untouched and
			// no capacity checks run; only the scalar fields change.
			if (rpcNew.ResourcePools != null && rpcNew.ResourcePools.Length > 0)
			{
				// subrespoolが空でない場合はリソース検査を行う
				Provider.ResourcePoolSummary summary = ResourceUtility.GetResourcePoolSummary( rpc, session );
                // MaxCapcities holds the per-resource ceiling computed from the parent pool and
                // this pool's summary; a submitted resource missing from it is rejected.
                ResourceSet MaxCapcities = ResourcePoolUtility.GetSubResourcePoolMaxCapacity(session, summary, prpc);

				// 更新でConsumedは変わらないため現在値を利用する
				ResourceSet consumed = summary.MergedConsumed;
				ResourceSet newResourcePool = new ResourceSet();
				HashSet<string> newResourcePoolNames = new HashSet<string>();

				// ResourcePoolを更新するためクリアする
				var pools = new List<Model.ResourcePool>();

				foreach (Model.ResourcePool resource in rpcNew.ResourcePools)
				{
					// Example: a capacity of -5 becomes 0. A capacity of 0 then passes the
					// consumption check below, which applies only above 0.
					if (resource.Capacity < 0)
						resource.Capacity = 0;

					// リソースがプール情報に存在するか確認する
					long maxCapacity = 0;
					if(!MaxCapcities.TryGetValue(resource, out maxCapacity))
						throw new ExecuteException(string.Format(Culture, Resource.ExecuteExceptionResourcePoolNotFoundResource, prpc.Name, ResourceSet.GetResourceName(resource)));

					// 更新対象がオーバーコミットを認めていないのに上限を超過していないか確認する
					if (!rpc.OverCommit && resource.Capacity > maxCapacity)
						throw new ExecuteException(string.Format(Culture, Resource.ExecuteExceptionResourcePoolOverLimitResource, ResourceSet.GetResourceName(resource),
							ResourcePoolUtility.GetDisplayValue(resource.Type, maxCapacity)));
                    
					// 容量が0より大きい場合は利用済みリソース量を下回っていないか確認する
					long consumedResource = consumed.GetResource(resource);
					// Example: with 30 already consumed, a capacity of 20 fails, while 30 or more
					// passes.
					if (resource.Capacity > 0 && resource.Capacity < consumedResource)
						throw new ExecuteException(string.Format(Culture, Resource.ExecuteExceptionResourcePoolUnderLimitResource, ResourceSet.GetResourceName(resource),
							ResourcePoolUtility.GetDisplayValue(resource.Type, consumedResource)));

					// 検査したプールを記録する
					pools.Add(resource);
					newResourcePool.AddResourcePool(resource, resource.Capacity);

					string resourceName = ResourceSet.GetResourceName(resource);
					newResourcePoolNames.Add(resourceName);
				}
				// The stored list is replaced by exactly the submitted entries, so any resource
				// not submitted is dropped unless the checks below reject the change.
				rpc.ResourcePools = pools.ToArray();

				// diffConsumed combines consumption adjusted to the new pool set with the reserved
				// amounts; it is the set of resources that must still appear in the new pool.
				ResourceSet diffConsumed = summary.GetAdjustedConsumed(summary.Consumed, newResourcePool);
				diffConsumed.Add(summary.Reserved);

				// The software product license count is left out of the check when neither the new
				// pools nor the reservations include it.
				if (!newResourcePool.Resources.ContainsKey(ResourceType.SoftwareProductLicenseCount) &&
						!summary.Reserved.Resources.ContainsKey(ResourceType.SoftwareProductLicenseCount))
				{
					diffConsumed.Resources.Remove(ResourceType.SoftwareProductLicenseCount);
				}

				if (diffConsumed.Luns.Count > 0)
				{
					// LunにはLunをサポートしていないHostがつなげる共有LUNも含まれている。
					// 利用したHostの共有LUN(host-LUN)はLun使用合計、Host合計の両方に1カウントされているため、
					// ここでDiffとしてLun使用合計に表示される場合があるので、Difference情報から削除しなければならない。

					List<string> removeKeys = new List<string>();
					// Keys are collected first and removed afterwards, so the LUN dictionary is
					// not changed while it is being enumerated.
					foreach (string key in diffConsumed.Luns.Keys)
					{
						// 新しいプール情報と予約中のLUN情報に無いことを確認
						if (newResourcePool.Luns.ContainsKey(key) == false
							&& summary.Reserved.Luns.ContainsKey(key) == false)
							removeKeys.Add(key);
					}

					// Differenceから存在しないLUN情報を削除する
					foreach (string key in removeKeys)
					{
						diffConsumed.Luns.Remove(key);
					}
				}

				// 利用済みリソースまたは予約済みリソースが、新しいプール情報から削除されていないか確認する。
				foreach (string newResourceName in diffConsumed.GetNameAndValues().Keys)
				{
					// Example: a resource that is still consumed or reserved but was left out of
					// the submission is missing from newResourcePoolNames, so the update fails
					// before the pool is stored.
					if (!newResourcePoolNames.Contains(newResourceName))
						throw new ExecuteException(string.Format(Culture, Resource.ExecuteExceptionResourcePoolCannotRemoveResource, newResourceName));
				}
			}

			// The pool is written only after all checks pass, and is then assigned together with
			// its parent to targetGroupId.
			context.Update(rpc);

			targetGroup =
				ResourcePoolUtility.AssignResourcePool(session, rpc, prpc, targetGroupId);
		}
	}
}
