/*
 * Updates a top-level resource pool's name, type, pool setting, vCPU allocation value and
 * description, then assigns it to a server group and returns the stored pool mapped to that group.
 * ValidateParameter reads the compound back from ParameterList and checks its name with
 * Utility.StringChecke. InvokeImpl holds a lock on the UniversalConnectorServer type while it
 * reads the stored pool, checks for a clashing name, copies changed fields, reinitialises, updates
 * and assigns the pool in one committed transaction. Logging runs after the lock is released.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
	internal class UpdateResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		private const string ResourcePoolCompoundKey = "ResourcePoolCompound";
		/// <summary>
		/// Set only in ValidateParameter, from ParameterList, so InvokeImpl needs validation to
		/// have run first.
		/// </summary>
		private ResourcePoolCompound resourcePoolCompound = null;
		/// <summary>
		/// Server group ID passed to ResourcePoolUtility.AssignResourcePool.
		/// </summary>
		private Guid connectGroupId = Guid.Empty;

		protected override UserAccountType Authority
		{
			get { return UserAccountType.System; }
		}

		protected override bool UseEvent
		{
			get { return true; }
		}

		public UpdateResourcePool(ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId)
		{
			ParameterList[ResourcePoolCompoundKey] = resourcePoolCompound;
			this.connectGroupId = resourceGroupId;
		}

		protected override void ValidateParameter()
		{
			base.ValidateParameter();
			this.resourcePoolCompound = ParameterList[ResourcePoolCompoundKey] as ResourcePoolCompound;

			// A failing name check reports the name itself, or the literal "Name" when the name is
			// null or empty.
			if (!Utility.StringChecke(Utility.StringCheckType.ResourcePoolName, this.resourcePoolCompound.Name))
				throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong,
					string.IsNullOrEmpty(this.resourcePoolCompound.Name) ? "Name" : this.resourcePoolCompound.Name));
		}

		protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
		{
			ResourcePoolCompound resourcepool;
			ServerGroup targetGroup = null;
			// Locking the type serialises this block with any other code in the process that locks
			// the same type, so the name check and the write happen together.
			lock( typeof( UniversalConnectorServer ) ) {
				using (Transaction session = Cmdb.Default.GetTransaction())
				{
					Dao.ResourcePoolCompound rpccontext = session.GetDao<Dao.ResourcePoolCompound>();
					Dao.ServerGroup sgcontext = session.GetDao<Dao.ServerGroup>();

					// ResourcePool存在チェック
					resourcepool = rpccontext.Read( resourcePoolCompound.Identifier ); //Gets targeting resource pool.
					if (resourcepool == null)
						throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ResourcePool"));

					// ResourceName重複チェック
					if (resourcepool.Name != resourcePoolCompound.Name)
					{
						// ResourceNameに差分がある場合のみ、重複チェック
						foreach (var rpcinfo in rpccontext.Enumerate())
						{
							// Names are compared case-insensitively via ToUpper, and only when the
							// name changes. Example: renaming to "POOL2" fails if a pool named
							// "pool2" already exists.
							if (resourcePoolCompound.Name.ToUpper() == rpcinfo.Name.ToUpper())
								throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, resourcePoolCompound.Name));
						}

						// ResourceNameを更新する
						resourcepool.Name = resourcePoolCompound.Name;
					}

					// ResourcePool Typeを更新する
					if (resourcepool.ResourcePoolType != resourcePoolCompound.ResourcePoolType)
					{
						resourcepool.ResourcePoolType = resourcePoolCompound.ResourcePoolType;
					}

					// ResourcePool Type、ResourcePoolSettingを更新する
					if (resourcepool.ResourcePoolSetting.Type != resourcePoolCompound.ResourcePoolSetting.Type)
					{
						resourcepool.ResourcePoolSetting.Type = resourcePoolCompound.ResourcePoolSetting.Type;
					}

					if (resourcepool.ResourcePoolSetting.VcpuAllocationValue != resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue)
					{
						resourcepool.ResourcePoolSetting.VcpuAllocationValue = resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue;
					}

					// ResourcePool Descriptionを更新する
					if (resourcepool.Description != resourcePoolCompound.Description)
					{
						resourcepool.Description = resourcePoolCompound.Description;
					}

					// All fields are copied before GenerateInitResourcePool runs. The pool is
					// stored before AssignResourcePool, which is given no parent (null).
					ResourcePoolUtility.GenerateInitResourcePool(resourcepool);

					rpccontext.Update(resourcepool);
					targetGroup = ResourcePoolUtility.AssignResourcePool(session, resourcepool, null, connectGroupId);

					session.Commit();
				}
			}

			// The dictionary holds exactly one entry: the stored pool keyed to the assigned group.
			Dictionary<ResourcePoolCompound, ServerGroup> resourcePoolGroup = new Dictionary<ResourcePoolCompound, ServerGroup>();
			resourcePoolGroup.Add(resourcepool, targetGroup);

			ResourcePoolUtility.ResourcePoolCompoundLogging(resourcepool, "Update");

			InformationLog(EventHistoryLevel.Operation, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetResourcePool, 
				resourcePoolCompound.Name != null ? resourcePoolCompound.Name : "", Resource.ActionEdit));

			return resourcePoolGroup;
		}
	}
}
