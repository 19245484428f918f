/*
 * Stores resource pool compounds together with their setting and member pools, deletes them along
 * with everything that points at them, and computes resource and LUN usage summaries that drive
 * capacity checks and machine-count estimates. Writes run inside ModifyModel delegates, and reads
 * inside ReadModel or EnumerateModel delegates, all supplied by the Element base class. Other DAOs
 * are taken from the same Session, so all of them work in one transaction. Summaries are built in
 * two steps: the code first gathers machine or server-group identifiers, then hands them to
 * table-adapter methods that fill a ResourceSummary or a LunSummary list. The confirm methods
 * compare those figures with each pool's capacity and throw ResourceConsumeException when
 * consumption exceeds it. LUN summaries are grouped into GB bands for a root compound (ParentId
 * empty) and kept at exact sizes for a sub compound.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolCompoundTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// This class provides interface for 'ResourecePoolCompound'.
    /// </summary>
    public class ResourcePoolCompound : Element<Model.ResourcePoolCompound>
    {
        #region Construction

        /// <summary>
        /// Do not call this constructor directly.
        /// </summary>  
        internal ResourcePoolCompound(Transaction session) : base(session)
        {
            // The adapter comes from the session, so its queries share the session's connection
            // and transaction. Later methods cast TableAdapter back to this type to reach the
            // compound-specific queries.
            this.TableAdapter = session.GetAdapter<TBL_ResourcePoolCompoundTableAdapter>();
        }

        #endregion

        #region Element members

        /// <summary>
        /// Do not use this method directly, for it creates a resourecepool record.
        /// </summary>    
        public override void Create(Model.ResourcePoolCompound model)
        {
            // The null check runs before base.Create, so a null model fails without any row being
            // inserted.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // The compound row must be written before the ModifyModel block below, because the
            // setting and pool rows take the compound's Identifier as their foreign key.
            base.Create(model);
            // The setting and all pools are written in one delegate, so they share one ModifyModel
            // scope.
            this.ModifyModel(delegate()
            {
                //--ResourcePoolSetting
                ResourcePoolSetting daoSetting = Session.GetDao<ResourcePoolSetting>();
                // The setting and every pool are given model.Identifier after the compound row is
                // created, so they point to it. A sub pool comes without a setting (no caller gives
                // one; only a root pool's is read) and may come without resources.
                if (model.ResourcePoolSetting != null)
                {
                    model.ResourcePoolSetting.ResourcePoolCompoundId = model.Identifier;
                    daoSetting.Create(model.ResourcePoolSetting);
                }
                //--ResourcePool
                ResourcePool daoResourcePool = Session.GetDao<ResourcePool>();
                // A null ResourcePools is treated as an empty array. Such a compound is stored
                // with only its own row and, if present, its setting.
                foreach (Model.ResourcePool rp in model.ResourcePools ?? new Model.ResourcePool[0])
                {
                    rp.ResourcePoolCompoundId = model.Identifier;
                    daoResourcePool.Create(rp);
                }
            });
        }

        /// <summary>
        /// Update resource pool.
        /// </summary>     
        public override void Update(Model.ResourcePoolCompound model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            this.ModifyModel(delegate()
            {
                //--ResourcePoolSetting
                ResourcePoolSetting daoSetting = Session.GetDao<ResourcePoolSetting>();
                // A sub pool has no setting, as in Create.
                if (model.ResourcePoolSetting != null)
                {
                    model.ResourcePoolSetting.ResourcePoolCompoundId = model.Identifier;
                    daoSetting.Update(model.ResourcePoolSetting);
                }
                //--ResourcePool
                ResourcePool daoResourcePool = Session.GetDao<ResourcePool>();
                // This is a snapshot of the pools currently stored for the compound, copied into a
                // List so that matched entries can be removed from it. Whatever is left after the
                // loop no longer appears in the incoming model.
                List<Model.ResourcePool> exRp = new List<Model.ResourcePool>(daoResourcePool.Enumerate(model));
                //既存の見つからない物だけ登録、見つかった物、残りは削除へ
                Boolean found = false;
                // Pools are matched by Identifier. For example, stored {A,B,C} and incoming {A,D}:
                // A is updated, D is created, and B and C are deleted by the loop below.
                foreach (Model.ResourcePool rp in model.ResourcePools ?? new Model.ResourcePool[0])
                {
                    found = false;
                    foreach (Model.ResourcePool item in exRp)
                    {
                        // Only Identifier is compared. An incoming pool that carries a new or
                        // unknown Identifier is created, not updated.
                        if (item.Identifier == rp.Identifier)
                        {
                            rp.ResourcePoolCompoundId = model.Identifier;
                            daoResourcePool.Update(rp);
                            // The entry is removed from exRp and the inner foreach is left at
                            // once. Continuing to enumerate a List after changing it would throw
                            // InvalidOperationException.
                            exRp.Remove(item);
                            found = true;
                            break;
                        }
                    }
                    // No stored pool had this Identifier, so this pool is inserted under the
                    // compound.
                    if (!found)
                    {
                        rp.ResourcePoolCompoundId = model.Identifier;
                        daoResourcePool.Create(rp);
                    }
                }
                //残りの削除
                foreach (Model.ResourcePool rp in exRp)
                {
                    // These are stored pools absent from the model. If ResourcePools is null,
                    // every stored pool of the compound is deleted here.
                    daoResourcePool.Delete(rp);
                }
                // the compound's own columns: its model (001's data contract) records no change for the diff below
                ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).Update(model);
            });
            // This runs after the ModifyModel block has finished, as a separate step from the pool
            // and setting writes.
            this.UpdateWithExtendedParameterFlag(model);
        }

        /// <summary>
        /// Delete resource pool.
        /// </summary>   
        public override void Delete(Model.ResourcePoolCompound model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            this.ModifyModel(delegate()
            {
                //--ResourcePoolRelation
                ResourcePoolRelation daoResourcePoolRelation = Session.GetDao<ResourcePoolRelation>();
                // Rows that reference the compound are removed first: server-group relations, then
                // assignment relations, then consumption relations, each found by
                // model.Identifier.
                daoResourcePoolRelation.DeleteRelated(model.Identifier);
                //--ResourceAssignmentRelation
                ResourceAssignmentRelation daoResourceAssignmentRelation = Session.GetDao<ResourceAssignmentRelation>();
                daoResourceAssignmentRelation.DeleteRelated(model.Identifier);
                //--ResourceConsumptionRelation
                ResourceConsumptionRelation daoResourceConsumptionRelation = Session.GetDao<ResourceConsumptionRelation>();
                daoResourceConsumptionRelation.DeleteRelated(model.Identifier);
                //--ResourcePoolSetting
                ResourcePoolSetting daoResourceSetting = Session.GetDao<ResourcePoolSetting>();
                // The setting is read from the store rather than taken from the model, so it is
                // found even when the caller's model was loaded without a setting. Without a
                // stored setting, the delete is skipped.
                Model.ResourcePoolSetting resourceSetting = daoResourceSetting.Read(model);
                if (resourceSetting != null) daoResourceSetting.Delete(resourceSetting);
                //--ResourcePool
                ResourcePool daoResourcePool = Session.GetDao<ResourcePool>();
                // Pools are also enumerated from the store, not from model.ResourcePools, so every
                // stored pool is removed whatever the caller's copy holds.
                foreach (Model.ResourcePool rp in daoResourcePool.Enumerate(model)) daoResourcePool.Delete(rp);
                //--ResourcePoolCompound
                ResourcePoolCompound daoCompound = Session.GetDao<ResourcePoolCompound>();
                // Each compound returned by Enumerate(model) is passed back into this same Delete.
                // The whole cascade therefore repeats for it, and finishes, before this compound's
                // own row is removed.
                foreach (Model.ResourcePoolCompound rp in daoCompound.Enumerate(model)) Delete(rp);
                //--ServerGroup ReferenceId:Set Null
                Utility.UpdateReferenceId(Session, "TBL_ServerGroup", "ResourceGroupId", model.Identifier, Guid.Empty);
            });
            // The compound row is deleted last, after every dependent row inside ModifyModel is
            // gone.
            base.Delete(model);
        }

        #endregion

        #region ResourcePoolCompound specific

        /// <summary>
        /// Enumerate model assigned to server group.
        /// </summary>   
        public IEnumerable<Model.ResourcePoolCompound> Enumerate(Model.ResourcePoolCompound model)
        {
            // The null check is inside the delegate, so any exception it raises goes through
            // whatever handling EnumerateModel applies.
            return EnumerateModel<Model.ResourcePoolCompound>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).Enumerate(model);
            }
            );
        }

        /// <summary>
        /// リソースプールの情報を一覧で返します。
        /// </summary>
        /// <param name="model">サーバグループ情報</param>
        /// <returns>リソースプールモデルのIEnumerable</returns>
        [Obsolete("EnumerateAssigned()を使用してください")]
        public IEnumerable<Model.ResourcePoolCompound> Enumerate(Model.ServerGroup model)
        {
            // This overload passes the whole ServerGroup model to the adapter, while
            // EnumerateAssigned below passes only its identifier.
            return EnumerateModel<Model.ResourcePoolCompound>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).Enumerate(model);
            }
            );
        }
        /// <summary>
        /// リソースプールの情報を一覧で返します。
        /// </summary>
        /// <param name="model">サーバグループ情報</param>
        /// <returns>リソースプールモデルのIEnumerable</returns>
        public IEnumerable<Model.ResourcePoolCompound> EnumerateAssigned(Model.ServerGroup model)
        {
            return EnumerateModel<Model.ResourcePoolCompound>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the group's Identifier reaches the adapter query.
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).EnumerateAssigned(model.Identifier);
            }
            );
        }

        /// <summary>
        /// Create connection between group and resouce.
        /// </summary>   
        [Obsolete("Dao.ServerGroup.Attach()を使用してください")]
        public void Connect(Model.ServerGroup group, Model.ResourcePoolCompound resource)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                Utility.ThrowNullException(Utility.GetMethodName(), resource, "resource");
                // The relation is keyed by the group and compound identifiers. Disconnect builds
                // the same pair so the relation DAO can find the row to delete.
                Model.ResourcePoolRelation model = new Model.ResourcePoolRelation(group.Identifier, resource.Identifier);
                ResourcePoolRelation daoRelation = Session.GetDao<ResourcePoolRelation>();
                daoRelation.Create(model);
            });
        }

        /// <summary>
        /// Delete connection between group and resource.
        /// </summary>   
        [Obsolete("Dao.ServerGroup.Detach()を使用してください")]
        public void Disconnect(Model.ServerGroup group, Model.ResourcePoolCompound resource)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                Utility.ThrowNullException(Utility.GetMethodName(), resource, "resource");
                // This pair matches the one Connect creates for the same group and compound.
                Model.ResourcePoolRelation model = new Model.ResourcePoolRelation(group.Identifier, resource.Identifier);
                ResourcePoolRelation daoRelation = Session.GetDao<ResourcePoolRelation>();
                daoRelation.Delete(model);
            });
        }

        #endregion

        #region GetParent

        /// <summary>
        /// Reads the parent compound by ParentId inside ReadModel. A root compound (ParentId equal
        /// to Guid.Empty) returns null without any query. A null model is rejected inside the
        /// delegate.
        /// </summary>
        public Model.ResourcePoolCompound GetParent(Model.ResourcePoolCompound model)
        {
            return this.ReadModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                //ParentId.Emptyなら何もしない
                if(model.ParentId == Guid.Empty) return null;
                return this.Read(model.ParentId);
            }
            );
        }

        #endregion

        #region SetReservedCapacity

        /// <summary>
        /// Set reserved capacity.
        /// </summary>   
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public void SetReservedCapacity(Model.ResourcePoolCompound model)
        {
            // Copies the reserved amount for each resource type from GetReservedCapacity onto the
            // matching pools of the caller's model. Only the in-memory pools change here.
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                ResourcePool daoPool = Session.GetDao<ResourcePool>();
                Dictionary<ResourceType, Int64> cap = daoPool.GetReservedCapacity(model.Identifier);
                Int64 val = 0;
                // ResourcePools must be non-null here, unlike in Create. A pool whose type has no
                // entry in cap keeps its current Reserved value.
                foreach (Model.ResourcePool r in model.ResourcePools)
                {
                    if (cap.TryGetValue(r.Type, out val)) r.Reserved = val;
                }
            });
        }

        #endregion

        #region SetTotalConsumed

        /// <summary>
        /// Set total consumed.
        /// </summary>   
        [Obsolete("GetResourceSummary()を使用してください。")]
        public void SetTotalConsumed(Model.ResourcePoolCompound rpc)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), rpc, "rpc");
                //--Get
                ResourceSummary consumed = this.GetResourceSummary(rpc.Identifier, SummaryType.Consumed);
                if (consumed == null) return;
                //--Set
                foreach (Model.ResourcePool item in rpc.ResourcePools)
                {
                    // Because && short-circuits, ResourcePoolSetting is read only for Vcpu pools.
                    // A Vcpu pool under Fixed allocation keeps its existing CurrentlyConsumed.
                    if (item.Type == ResourceType.Vcpu && rpc.ResourcePoolSetting.Type == VcpuAllocationType.Fixed)
                    {
                        //skip
                    }
                    else
                    {
                        // GetSummaryValue maps each type to a summary field. Types it does not
                        // list get 0.
                        item.CurrentlyConsumed = this.GetSummaryValue(consumed, item.Type);
                    }
                }
            });
            
        }

        #endregion

        #region ConnectConsume

        /// <summary>
        /// Create connection between rpc and consumed.
        /// </summary>   
        public void ConnectConsume(Model.ResourcePoolCompound rpc, Guid resourceId)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), rpc, "rpc");
                ResourceConsumptionRelation daoRelation = Session.GetDao<ResourceConsumptionRelation>();
                // The consumption relation links the compound's Identifier to resourceId.
                // DisconnectConsume builds the identical pair to remove it.
                Model.ResourceConsumptionRelation rel = new Model.ResourceConsumptionRelation(rpc.Identifier, resourceId);
                daoRelation.Create(rel);
            });
        }

        #endregion

        #region DisconnectConsume

        /// <summary>
        /// Delete connection between rpc and consumed.
        /// </summary>   
        public void DisconnectConsume(Model.ResourcePoolCompound rpc, Guid resourceId)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), rpc, "rpc");
                ResourceConsumptionRelation daoRelation = Session.GetDao<ResourceConsumptionRelation>();
                // This pair must equal the one ConnectConsume created for the delete to match a
                // row.
                Model.ResourceConsumptionRelation rel = new Model.ResourceConsumptionRelation(rpc.Identifier, resourceId);
                daoRelation.Delete(rel);
            });
        }

        #endregion

        #region EnumerateConsumed

        /// <summary>
        /// Enumerate rpc connect consume.
        /// </summary>   
        public IEnumerable<Model.ResourcePoolCompound> EnumerateConsumed(Model.ServerDefinition sdef)
        {
            return EnumerateModel<Model.ResourcePoolCompound>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                // The whole ServerDefinition model is passed to the adapter, which selects the
                // compounds linked to it.
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).EnumerateConsumed(sdef);
            }
            );
        }

        /// <summary>
        /// Enumerate rpc connect consume.
        /// </summary>   
        public IEnumerable<Model.ResourcePoolCompound> EnumerateConsumed(Model.Machine machine)
        {
            return EnumerateModel<Model.ResourcePoolCompound>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                // This is the same lookup as the overload above, but keyed by a Machine model.
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).EnumerateConsumed(machine);
            }
            );
        }

        #endregion

        #region GetResourceSummary

        /// <summary>
        /// Get resource summary.
        /// </summary>   
        public ResourceSummary GetResourceSummary(Guid resourcePoolCompoundId, SummaryType type)
        {
            // One of three summaries is filled, chosen by type. Total covers the Normal server
            // groups under the compound. Consumed and Used cover the machines consumed by the
            // compound.
            try
            {
                ServerDefinition daoDef = Session.GetDao<ServerDefinition>();
                DatastoreSetting daoStorage = Session.GetDao<DatastoreSetting>();
                List<String> dsNameLists = new List<string>();

                // Despite its name, this list holds server-group identifiers in Total mode but
                // machine identifiers in Consumed and Used modes.
                List<Guid> exServerGroupIds = new List<Guid>();
                // An empty ResourceSummary is returned when the compound is missing or type
                // matches none of the three branches, so the result is never null.
                ResourceSummary summary = new ResourceSummary();
                //配下の装置
                if (type == SummaryType.Total)
                {
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).GetModelGroupIds(resourcePoolCompoundId, ServerGroupType.Normal, exServerGroupIds);
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmsResourceSummary(summary, exServerGroupIds);
                    // Datastore names from every running definition in those groups are collected
                    // without duplicates. For example, two definitions that both sit on one
                    // datastore add its name once, so the partition summary receives each name
                    // once.
                    foreach (Model.ServerDefinition def in daoDef.EnumerateRunningDefinition(exServerGroupIds))
                    {
                        foreach (string datastoreName in daoStorage.EnumerateDatastoreNames(def))
                        {
                            if (!this.IsContainDatastoreName(datastoreName, dsNameLists))
                            {
                                dsNameLists.Add(datastoreName);
                            }
                        }
                    }
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmsPartitionSummary(summary, exServerGroupIds, dsNameLists);
                }
                //この装置
                else if (type == SummaryType.Consumed)
                {
                    // Consumed mode needs the compound to exist. If Read returns null, the summary
                    // stays empty.
                    Model.ResourcePoolCompound rpc = this.Read(resourcePoolCompoundId);
                    if (rpc != null)
                    {
                        Machine daoMachine = Session.GetDao<Machine>();
                        // These are the machines linked to the compound through consumption
                        // relations. Their identifiers feed the resource, storage and capacity
                        // queries below.
                        foreach (Model.Machine machine in daoMachine.EnumerateConsumed(rpc)) exServerGroupIds.Add(machine.Identifier);
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmResourceSummary(summary, exServerGroupIds);
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmStorageSummary(summary, exServerGroupIds);
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmCapacitySummary(summary, exServerGroupIds);
                    }
                }
                //この仮想マシンが使用しているriver
                else if (type == SummaryType.Used)
                {
                    // Used mode gathers the same machine list as Consumed, but fills the summary
                    // through the Used-specific adapter queries.
                    Model.ResourcePoolCompound rpc = this.Read(resourcePoolCompoundId);
                    if (rpc != null)
                    {
                        Machine daoMachine = Session.GetDao<Machine>();
                        foreach (Model.Machine machine in daoMachine.EnumerateConsumed(rpc))
                            exServerGroupIds.Add(machine.Identifier);
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalUsedVmResourceSummary(summary, exServerGroupIds);
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalUsedVmCapacitySummary(summary, exServerGroupIds);
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalUsedVmStorageSummary(summary, exServerGroupIds);
                    }
                }
                return summary;
            }
            catch (SqlException ex)
            {
                // Only SqlException is wrapped into DataAccessException, keeping its number and
                // message. Any other exception passes through unchanged.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// 同じディスクかチェックします
        /// </summary>
        /// <param name="dataStoreName">ディスク名</param>
        /// <param name="datastoreNameLists">重複のないディスク名</param>
        /// <returns>trueなら同じディスク、falseなら違うディスク</returns>
        private bool IsContainDatastoreName(string dataStoreName, List<string> datastoreNameLists)
        {
            // This is a linear, case-sensitive ordinal comparison, the same test List.Contains
            // makes with the default string comparer.
            foreach(string eachName in datastoreNameLists)
            {
                if (dataStoreName == eachName) return true;
            }
            return false;
        }
        #endregion

        #region ConfirmConsumed

        /// <summary>
        /// Confirm resourece consume.
        /// </summary>	
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public void ConfirmConsumed(Model.ResourcePoolCompound rpc)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), rpc, "rpc");
                //--Get
                ResourceSummary consumed = this.GetResourceSummary(rpc.Identifier, SummaryType.Consumed);
                if (consumed == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "consumed");
                    return;
                }
                //--Get　LunSummary
                List<LunSummary> consumedLunSummaryList = new List<LunSummary>();
                // The LUN summaries are materialised into a list, but only the sub-compound branch
                // uses them.
                foreach (LunSummary summary in this.EnumerateLunSummary(rpc.Identifier))
                {
                    consumedLunSummaryList.Add(summary);
                }

				//--Confirm
				if (rpc.ParentId == Guid.Empty)
				{
                    // A root compound is checked against the Total summary of the groups beneath
                    // it, not against each pool's own Capacity.
                    ResourceSummary total = this.GetResourceSummary(rpc.Identifier, SummaryType.Total);
					this.ConfirmTopConsumed(rpc, total, consumed);
				}
                else
                {
                    // A sub compound is checked against each pool's Capacity. Non-disk pools are
                    // checked first, so an overrun there throws before any LUN check runs.
                    this.ConfirmSubConsumed(rpc, consumed);
                    this.ConfirmSubLunConsumed(rpc, consumedLunSummaryList);
                }
			});
				
        }

        /// <summary>
		/// VcpuCountを考慮してサマリーの値を返す
		/// </summary>
		internal long GetSummaryValue(ResourceSummary summary, ResourceType type)
		{
			// Both Vcpu and MaxCpuQuantity read CpuQuantity. Any type not listed, such as
			// PhysicalDisk, yields 0, so a capacity check on that type compares the capacity with
			// 0.
			switch (type)
			{
				case ResourceType.Vcpu:
					return summary.CpuQuantity;

				case ResourceType.GuestMemory:
					return summary.MemoryQuantity;

				case ResourceType.MaxCpuQuantity:
					return summary.CpuQuantity;

                case ResourceType.Machine:
                    return summary.MachineCapacity;

                case ResourceType.DiskForInternal:
					return summary.StorageSize;
					
				case ResourceType.MachineNumber:
					return summary.MachineNumber;

				default:
					return 0;
			}
		}

        /// <summary>
        /// Confirm top consumed.
        /// </summary>	
        internal void ConfirmTopConsumed(Model.ResourcePoolCompound rpc, ResourceSummary capacitySummary, ResourceSummary consumedSummary)
        {
            // For a root compound, the limit comes from the Total summary, not from item.Capacity.
            // The pool only decides which figure is compared and supplies the units for the
            // message.
            foreach (Model.ResourcePool item in rpc.ResourcePools)
            {
                //配分先が、除外資源プールであればチェックしない
                if (item.Excluded == true ) continue;

                //ResourcePool.Vcpuコア固定であればチェックは行わない
                if (item.Type == ResourceType.Vcpu && rpc.ResourcePoolSetting.Type == VcpuAllocationType.Fixed)
                {
                    // Vcpu pools under Fixed allocation are never checked. The setting is read
                    // only for Vcpu pools, because && short-circuits.
                    continue;
                }

                // For example, a GuestMemory pool compares the Total MemoryQuantity, say 65536,
                // with the Consumed MemoryQuantity, say 70000. Because 65536 < 70000, the check
                // throws.
                Int64 Capacity = this.GetSummaryValue(capacitySummary, item.Type);
                Int64 Consumed = this.GetSummaryValue(consumedSummary, item.Type);
                String resourceName = Utility.GetResourceName(item.Type);
                this.CheckResourceConsumeException(Utility.GetMethodName(),
                            resourceName,
                            Capacity,
                            Consumed,
                            item.AllocationUnits);
            }
        }

        /// <summary>
        /// Confirm sub consumed.
        /// </summary>	
        internal void ConfirmSubConsumed(Model.ResourcePoolCompound rpc, ResourceSummary summary)
        {
            foreach (Model.ResourcePool item in rpc.ResourcePools)
            {
                //ExistSubResourceフラグが、trueは除外資源配分先があります。処理しない。
                if (item.Excluded == true) continue;

                // Consumed stays 0 for types not listed in the switch, and for Vcpu when
                // allocation is not Ratio. Those pools pass the check whenever Capacity is 0 or
                // more.
                Int64 Consumed = 0;
                // A sub compound's limit is the pool's own Capacity, unlike the root case, which
                // uses the Total summary.
                Int64 Capacity = item.Capacity;
                String type = Utility.GetResourceName(item.Type);
                switch (item.Type)
                {
                    case ResourceType.Vcpu:
                        if (rpc.ResourcePoolSetting.Type == VcpuAllocationType.Ratio)
                        {
                            // For example, a VcpuAllocationValue of 2 with a CpuQuantity of 8
                            // gives a Consumed of 16, which is then compared with the Vcpu pool's
                            // Capacity.
                            Consumed = rpc.ResourcePoolSetting.VcpuAllocationValue * summary.CpuQuantity;//総和ではなく、コア数*VcpuCount
                        }
                        else
                        {
                            //チェックは行わない
                            break;
                        }
                        break;
                    case ResourceType.GuestMemory:
                        Consumed = summary.MemoryQuantity;
                        break;
                    case ResourceType.MaxCpuQuantity:
                        Consumed = summary.CpuQuantity;
                        break;
                    case ResourceType.Machine:
                        Consumed = summary.MachineCapacity;
                        break;
                    case ResourceType.DiskForInternal:
                        Consumed = summary.StorageSize;
                        break;
                    case ResourceType.MachineNumber:
                        Consumed = summary.MachineNumber;
                        break;
                }
                // The resource name, not the raw enum value, goes into the exception message
                // together with the pool's AllocationUnits.
                this.CheckResourceConsumeException(Utility.GetMethodName(),
                    type,
                    Capacity,
                    Consumed,
                    item.AllocationUnits);
            }
        }

        /// <summary>
        /// Check resource consume exception.
        /// </summary>	
        internal void CheckResourceConsumeException(string methodName, string resourceName, long capacity, long consumed, string units)
        {
            // Only strictly greater consumption throws. For example, 10 consumed against a
            // capacity of 10 passes, while 11 throws. A null units value is passed on as an empty
            // string.
            if (capacity < consumed)
            {
                throw new ResourceConsumeException(
                    methodName,
                    Resource.IDM_ERROR_CONSUME_RESOURCE,
                    resourceName,
                    capacity,
                    consumed,
                    units != null ? units : ""
                    );
            }
        }

        #endregion

        #region EnumerateEstimatedAllocation

        /// <summary>
		/// Enumerate estimated allocation.
		/// </summary>   
		public IList<EstimatedAllocation> EnumerateEstimatedAllocation(Model.ResourcePoolCompound rpc)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), rpc, "rpc");

                //標準テンプレートを取得する。
                List<EstimatedAllocation> list = new List<EstimatedAllocation>();
                MachineProfile daoMachineProfile = Session.GetDao<MachineProfile>();
                // One entry is produced per name in FixedValue.CustomMachineProfileNames, in that
                // order. A name with no stored profile gets a machine count of -1.
                foreach (String name in FixedValue.CustomMachineProfileNames)
                {
                    Model.MachineProfile profile = daoMachineProfile.Find(name);
                    if (profile == null)
                    {
                        list.Add(new EstimatedAllocation(name, -1));
                    }
                    else
                    {
                        // The estimate uses the CurrentlyConsumed values already held on the
                        // pools. Nothing here refreshes them from the store.
                        list.Add(this.GetEstimatedAllocation(rpc, profile));
                    }
                }
                return list;
            }
            catch (SqlException sqlEx)
            {
                // The SqlException is wrapped the same way as in GetResourceSummary. Other
                // exceptions from the profile lookup pass through.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, sqlEx, sqlEx.Number, sqlEx.Message);
            }
        }
		
		/// <summary>
		/// Get the instance of estimated allocation.
		/// </summary>   
		public EstimatedAllocation GetEstimatedAllocation(Model.ResourcePoolCompound rpc, Model.MachineProfile profile)
		{
			// These null checks sit outside the try, so their exceptions are not logged by the
			// catch below.
			Utility.ThrowNullException(Utility.GetMethodName(), rpc, "rpc");
			Utility.ThrowNullException(Utility.GetMethodName(), profile, "profile");
			try
			{
				// A value of -1 means no pool has limited the count yet. It is returned when every
				// pool is excluded, is of another type, or needs an amount of 0.
				int machine = -1;
				int machineNew = 0;
				foreach (Model.ResourcePool pool in rpc.ResourcePools)
				{
                    if (pool.Excluded == true) continue;

					//--Calcute machine_new
					int amount = 0;
					switch (pool.Type)
					{
						case ResourceType.GuestMemory:
							// A continue inside the switch continues the foreach, so a profile
							// without memory skips this pool entirely.
							if (profile.MemoryProfile == null) continue;
							amount = profile.MemoryProfile.VirtualQuantity;
							break;
						case ResourceType.DiskForInternal:
                            // The disk amount is the total size of the storage profiles whose
                            // DiskType has no RawDiskMask bit set, so raw disks do not count
                            // toward the disk pool.
                            if (profile.StorageProfiles.Count == 0) continue;
                            foreach (ZenvoNor.Model.StorageProfile sp in profile.StorageProfiles)
                            {   //RawDisk以外
                                if ((sp.DiskType & DiskType.RawDiskMask) <= 0)
                                {
                                    amount = amount + sp.Size;
                                }
                            }
                            break;
						case ResourceType.MaxCpuQuantity:
							if (profile.CpuProfile == null) continue;
							amount = profile.CpuProfile.VirtualQuantity;
							break;
						default:
							continue;
					}
					if (amount != 0)
					{
						// The division is done on whole numbers before the cast to decimal, so the
						// quotient is truncated. For example, Capacity 100, CurrentlyConsumed 30
						// and amount 16 give 70/16 = 4.
						machineNew = (int)Math.Floor((decimal)((pool.Capacity - pool.CurrentlyConsumed) / amount));
						// A negative remainder is clamped to 0, so an over-consumed pool limits
						// the estimate to zero machines.
						if (machineNew < 0) machineNew = 0;
						// The result is the minimum across pools. For example, memory allowing 4,
						// disk 2 and CPU 7 gives 2.
						if (machine == -1 || machineNew < machine) machine = machineNew;
					}
				}

				return new EstimatedAllocation(profile.ProfileName, machine);
			}
			catch (Exception ex)
			{
                // The exception is logged with the caller's and this method's names, then
                // rethrown.
                LogWriter.Exception(Utility.GetCallerMethodName(),Utility.GetMethodName(), ex);
				throw ex;
			}
		}
		
        #endregion

        #region GetResourceCapacity

        /// <summary>
        /// 指定したグループに配分されている情報を取得する。
        /// </summary>
        /// <param name="model">サーバグループ情報</param>
        /// <returns>リソースプールモデル</returns>
        public Model.ResourcePoolCompound GetResourceCapacity(Model.ServerGroup model)
        {
            return this.ReadModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The adapter reads the compound allocated to the group by its identifier inside
                // ReadModel.
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).GetResourceCapacity(model.Identifier);
            }
            );
        }

        #endregion

        #region GetTopResourcePool
        /// <summary>
        /// リソースプールチェーンの一番上を取得する
        /// </summary>
        /// <param name="resourcePoolCompound">リソースプールチェーンのメンバーであるリソースプールコンパウンド</param>
        /// <returns>リソースプールチェーンの一番上にあるリソースプールコンパウンド</returns>
        public Model.ResourcePoolCompound ReadTop(Model.ResourcePoolCompound resourcePoolCompound)
        {
            return this.ReadModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), resourcePoolCompound, "resourcePoolCompound");
                // The adapter walks the chain from the given compound's Identifier and returns the
                // compound at its top.
                return ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).ReadTop(resourcePoolCompound.Identifier);
            }
            );
        }
        #endregion

        #region  ConfirmMachineProfile
        /// <summary>
		/// Confirm the instance of machine profile.
		/// </summary>
		internal void ConfirmMachineProfile(Model.ResourcePoolCompound rpc, Model.MachineProfile profile)
		{
			// A null rpc fails here on rpc.Identifier, because no null check comes first.
			ResourceSummary consumed = this.GetResourceSummary(rpc.Identifier, SummaryType.Consumed);
			
			// CurrentlyConsumed is refreshed on every pool, including excluded ones, from the
			// Consumed summary. Types that GetSummaryValue does not map are set to 0. The caller's
			// model is changed in place.
			foreach (Model.ResourcePool pool in rpc.ResourcePools)
			{
				//CurrentallyConsumedは五つのリソースプールに設定
				pool.CurrentlyConsumed = this.GetSummaryValue(consumed,pool.Type);
			}

			foreach (Model.ResourcePool pool in rpc.ResourcePools)
			{
                if (pool.Excluded == true) continue;

				//--Calcute machine_new
				int amount = 0;
				switch (pool.Type)
				{
					case ResourceType.GuestMemory:
						if (profile.MemoryProfile == null) continue;
						amount = profile.MemoryProfile.VirtualQuantity;
						break;
					case ResourceType.DiskForInternal:
                        //※Diskは標準ディスクのみ考慮。
                        if (profile.StorageProfiles.Count == 0) 
                        {
                            LogWriter.Information(Utility.GetMethodName(), "profile.StorageProfiles.Count = 0");
                            continue;
                        }
                        foreach (ZenvoNor.Model.StorageProfile sp in profile.StorageProfiles)
                        {   //RawDisk以外
                            if ((sp.DiskType & DiskType.RawDiskMask) <= 0)
                            {
                                amount = amount + sp.Size;
                            }
                        }
                        break;
					case ResourceType.MaxCpuQuantity:
						if (profile.CpuProfile == null) continue;
						amount = profile.CpuProfile.VirtualQuantity;
						break;
					default:
						continue;
				}
				{
					if (amount != 0)
					{
						// Here the remainder is cast to decimal before dividing, so Floor acts on
						// the true quotient. For example, Capacity 100, consumed 90 and amount 16
						// give 10/16 = 0.625, which floors to 0 and throws.
						int machineNew = (int)(Math.Floor((decimal)(pool.Capacity - pool.CurrentlyConsumed) / amount));
						// A result of 0 or less means one more machine of this profile does not
						// fit. The exception also carries the per-machine amount.
						if (machineNew <= 0)
						{
							string pn = Utility.GetResourceName(pool.Type);
							throw new ResourceConsumeException(Utility.GetMethodName(),
								Resource.IDM_ERROR__RECONSTRUCT_CONSUME_RESOURCE,
								pn, pool.Capacity,
								pool.CurrentlyConsumed,
								pool.AllocationUnits != null ? pool.AllocationUnits : "", amount);
						}
					}
				}
			}
		}
        #endregion

        #region GetResourceSummary

        /// <summary>
        /// Get resource summary.
        /// </summary>   
        public ResourceSummary GetResourceSummary(Guid resourcePoolCompoundId, SummaryType type, bool isNotUse)
        {
            try
            {
                // Only a Consumed request with isNotUse set takes the storage-free path. Every
                // other combination falls through to the two-argument overload.
                if (type == SummaryType.Consumed)//この仮想マシンのみ
                {
                    if (isNotUse)
                    {
                        return this.GetResourceSummaryNoStorage(resourcePoolCompoundId, type);
                    }
                }

                return this.GetResourceSummary(resourcePoolCompoundId, type);
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// Fills a Consumed summary like the two-argument GetResourceSummary, but skips
        /// SetTotalVmStorageSummary, so the storage fields keep the defaults of a new
        /// ResourceSummary. Any other type, or a missing compound, returns an empty summary.
        /// </summary>
        private ResourceSummary GetResourceSummaryNoStorage(Guid resourcePoolCompoundId, SummaryType type) 
        {
            List<Guid> exServerGroupIds = new List<Guid>();
            ResourceSummary summary = new ResourceSummary();
            //この装置
            if (type == SummaryType.Consumed)
            {
                Model.ResourcePoolCompound rpc = this.Read(resourcePoolCompoundId);
                if (rpc != null)
                {
                    Machine daoMachine = Session.GetDao<Machine>();
                    foreach (Model.Machine machine in daoMachine.EnumerateConsumed(rpc)) exServerGroupIds.Add(machine.Identifier);
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmResourceSummary(summary, exServerGroupIds);
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmCapacitySummary(summary, exServerGroupIds);
                }
            }
            return summary;
        }
        #endregion

        #region EnumerateLunSummarry

        /// <summary>
        /// Builds the LUN summary lines for one compound. It reads the LunSizeRange parameter for
        /// the GB band width, which defaults to 10. It then collects raw LUN lines along the root
        /// path or the sub path, and merges them through SetSummaryList into the returned,
        /// size-sorted list.
        /// </summary>
        public IEnumerable<LunSummary> EnumerateLunSummary(Guid resourcePoolCompoundId)
        {
            try
            {
                int LunSizeRange = 10; //[Default 10]
                GeneralParameter daoGeneralParameter = Session.GetDao<GeneralParameter>();
                Model.GeneralParameter generalParameter = daoGeneralParameter.Read("LunSizeRange");
                if (generalParameter != null)
                {
                    // TryParse writes 0 into LunSizeRange when it fails, so the ternary puts the
                    // default back. For example, "abc" gives 10 and "5" gives 5.
                    LunSizeRange = int.TryParse(generalParameter.Value, out LunSizeRange) ? LunSizeRange : 10;
                }
                //partitionLocation true =　rogtop / false = rpg not top
                bool partitionLocation = true;
                List<LunSummary> lunSummaryList = new List<LunSummary>();
                List<LunSummary> reservedLunSummaryList = new List<LunSummary>();
                ResourcePoolCompound daoRpc = Session.GetDao<ResourcePoolCompound>();
                Model.ResourcePoolCompound rpc = daoRpc.Read(resourcePoolCompoundId);
                // A missing compound is logged and yields an empty list rather than an exception.
                if (rpc == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "rpc");
                    return new List<LunSummary>();
                }

                //各集計（lun Sizeごと）を取得
                //RPG TOP 総集計 list<LunSummary>
                //RPG NOT TOP カウント一つのみ
                if (rpc.ParentId == Guid.Empty)
                {
                    // The casts hold because both helper methods build and return a
                    // List<LunSummary>.
                    lunSummaryList = (List<LunSummary>)EnumerateLunSummaryByRPCId(resourcePoolCompoundId);
                    // Reserved counts are gathered only for a root compound. On the sub path the
                    // reserved list stays empty, so SetSubReservedSummary changes nothing.
                    reservedLunSummaryList = this.EnumerateSubResourceLunReserved(rpc);
                }
                else
                {
                    lunSummaryList = (List<LunSummary>)EnumerateLunSummaryBySubRPCId(resourcePoolCompoundId);
                    // false makes SetSummaryList keep exact LUN sizes instead of grouping them
                    // into GB bands.
                    partitionLocation = false;
                }

                List<LunSummary> summaryList = new List<LunSummary>();
                this.SetSummaryList(summaryList, lunSummaryList, reservedLunSummaryList, partitionLocation, LunSizeRange);
                return summaryList;
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it, so ids already in the list stay
        /// there alongside the Normal server groups of the compound.
        /// </summary>
        internal void GetModelGroupIds(Guid resourcePoolCompoundId, List<Guid> ids)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");
            ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).GetModelGroupIds(resourcePoolCompoundId, ServerGroupType.Normal, ids);
        }

        /// <summary>
        /// EnumerateLunSummary rpc how to do
        /// </summary>
        /// <param name="resourcePoolCompoundId"></param>
        /// <returns></returns>
        private IEnumerable<LunSummary> EnumerateLunSummaryByRPCId(Guid resourcePoolCompoundId)
        {
             // Capacity, consumed and used lines all go into one list. SetSummaryList later tells
             // them apart by whether Capacity is greater than 0.
             ServerDefinition daoDef = Session.GetDao<ServerDefinition>();
             DatastoreSetting daoStorage = Session.GetDao<DatastoreSetting>();

             List<Guid> exServerGroupIds = new List<Guid>();
             List<LunSummary> lunSummaryList = new List<LunSummary>();


             ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).GetModelGroupIds(resourcePoolCompoundId, ServerGroupType.Normal, exServerGroupIds);
             //SummaryType:rpgの総集計、partitionの総集計,rpgの仮想マシン集計
             foreach (SummaryType type in Enum.GetValues(typeof(SummaryType)))
             {
                 //RPGに属する仮想マシンの総資源数
                 if (type == SummaryType.Total)
                 {
                     ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmsLunSummary(lunSummaryList, exServerGroupIds);
                 }           
                 //属するRPGの総Lun数
                 else if (type == SummaryType.Consumed)
                 {
                     ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTopTotalVmLunSummary(lunSummaryList, exServerGroupIds, type);
                 }            
                 //属するRPGの仮想マシンのLun数
                 else if (type == SummaryType.Used)
                 {
                     ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTopTotalVmLunSummary(lunSummaryList, exServerGroupIds, type);
                 }
             }
             // The lines are added in the numeric order of SummaryType's values, because
             // Enum.GetValues returns them sorted.
             return lunSummaryList;
        }

        /// <summary>
        /// LunSummaryListの中に含まれている物があるか。
        /// </summary>
        /// <param name="size">探す値</param>
        /// <param name="list">集計リスト</param>
        /// <returns>もし存在するなら対応するindex、なければ-1</returns>
        private int IsContainLunSize(Int64 size, List<LunSummary> list) 
        {
            // Returns the position of the first entry with exactly this LunSize, or -1 when none
            // matches. The band summaries use it to find an existing band.
            int index = 0;
            foreach (LunSummary summary in list)
            {
                if (summary.LunSize == size) return index;
                index++;
            }
            return -1;
                
        }

        /// <summary>
        /// EnumerateLunSummary rpc not top how to do
        ///  rpcが属する仮想マシンでLunのカウント集計
        /// </summary>
        /// <param name="resourcePoolCompoundId"></param>
        /// <returns></returns>
        private IEnumerable<LunSummary> EnumerateLunSummaryBySubRPCId(Guid resourcePoolCompoundId)
        {
            // If the compound is missing, the machine list stays empty and only the capacity lines
            // from SetSubResourceLunCapacity are produced.
            ServerDefinition daoDef = Session.GetDao<ServerDefinition>();

            List<Guid> exServerGroupIds = new List<Guid>();
            List<LunSummary> lunSummaryList = new List<LunSummary>();
            Model.ResourcePoolCompound rpc = this.Read(resourcePoolCompoundId);
            if (rpc != null)
            {
                Machine daoMachine = Session.GetDao<Machine>();
                foreach (Model.Machine machine in daoMachine.EnumerateConsumed(rpc))
                {
                    exServerGroupIds.Add(machine.Identifier);
                }
            }

            //SummaryType:旧資源プールのRPS、rpgの総集計
            foreach (SummaryType type in Enum.GetValues(typeof(SummaryType)))
            {
                //旧資源プールのRPS
                if (type == SummaryType.Total)
                {
                    // Capacity lines come from the compound's own PhysicalDisk pools, at the size
                    // given by their AllocationUnits.
                    this.SetSubResourceLunCapacity(resourcePoolCompoundId, lunSummaryList);
                }
                //属するRPGのLun数
                else if (type == SummaryType.Consumed)
                {
                    // The consumed and used lines need the compound to exist and use the machine
                    // identifiers gathered above.
                    if (rpc != null)
                    {
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetSubTotalVmLunSummary(lunSummaryList, exServerGroupIds, type);
                    }
                }
                //属するRPGの仮想マシンのLun数
                else if (type == SummaryType.Used)
                {
                    if (rpc != null)
                    {
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetSubTotalVmLunSummary(lunSummaryList, exServerGroupIds, type);
                    }
                }
            }
            return lunSummaryList;
        }

        /// <summary>
        /// 資源の音の割当量のカウントを付ける（資源プール全体のサマリ）
        /// </summary>
        /// <param name="resourcePoolCompoundId"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private void SetSubResourceLunCapacity(Guid resourcePoolCompoundId, List<LunSummary> list)
        {
            // The compound is read again by id, because callers pass only the identifier.
            ResourcePoolCompound daoRpc = Session.GetDao<ResourcePoolCompound>();
            ResourcePool daoRp = Session.GetDao<ResourcePool>();
            Model.ResourcePoolCompound model = daoRpc.Read(resourcePoolCompoundId);
            //Lun
            foreach (Model.ResourcePool resourcePool in daoRp.Enumerate(model))
            {
                // Only PhysicalDisk pools without an AllocationCondition produce a line. Every
                // other pool is ignored.
                if (string.IsNullOrEmpty(resourcePool.AllocationCondition))
                {
                    if (ResourceType.PhysicalDisk == resourcePool.Type)
                    {
                        LunSummary lunSummary = new LunSummary();
                        // AllocationUnits is parsed as the LUN size, and non-numeric text becomes
                        // 0. For example, "500" with a Capacity of 4 gives LunSize 500, LunCount 4
                        // and Capacity 4.
                        Int64 lunUnit = long.TryParse(resourcePool.AllocationUnits, out lunUnit) ? lunUnit : 0;
                        lunSummary.LunSize = lunUnit;
                        lunSummary.LunCount = (int)resourcePool.Capacity;
                        lunSummary.Capacity = lunSummary.LunCount;
                        list.Add(lunSummary);
                    }
                }
            }
        }

        /// <summary>
        /// Rpc not Topの資源割当済み設定
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private List<LunSummary> EnumerateSubResourceLunReserved(Model.ResourcePoolCompound model)
        {
            // Collects the PhysicalDisk capacity lines of each compound returned by
            // Enumerate(model). It then merges them into one entry per LunSize, whose Reserved is
            // increased by the Capacity of every line of that size.
            ResourcePoolCompound daoRpc = Session.GetDao<ResourcePoolCompound>();
            List<LunSummary> lunSummaryList = new List<LunSummary>();
            List<LunSummary> unSortedList = new List<LunSummary>();
            //RPGの直下のリソースプールコンパウンド全て（RPS）を活きなければいけない
            foreach (Model.ResourcePoolCompound rpg in daoRpc.Enumerate(model))
            {
                this.SetSubResourceLunCapacity(rpg.Identifier,unSortedList);
            }
            // Sorting by LunSize first means the merged list is built in ascending size order.
            unSortedList.Sort(delegate (LunSummary lunSize1, LunSummary lunSize2)
            {
                return lunSize1.LunSize.CompareTo(lunSize2.LunSize);
            }
            );

            // The index tracks the position in lunSummaryList. When no size matches, it ends equal
            // to the list's length, which is where the new line lands.
            int index = 0;
            Boolean existFlag = false;
            foreach (LunSummary tempLun in unSortedList)
            {
                index = 0;
                foreach (LunSummary lun in lunSummaryList)
                {
                    if (tempLun.LunSize == lun.LunSize)
                    {
                        // LunSummary is a class, so this changes the shared object in place.
                        lunSummaryList[index].Reserved += tempLun.Capacity;//カウント
                        existFlag = true;
                        break;
                    }
                    index++;
                }
                if (!existFlag)
                {
                    // The line object itself is appended and then reassigned to the same slot. Its
                    // Reserved then grows by its own Capacity. For example, lines (500, capacity
                    // 2), (500, capacity 3) and (1000, capacity 1) add 5 to the 500 entry and 1 to
                    // the 1000 entry.
                    lunSummaryList.Add(tempLun);
                    lunSummaryList[index] = tempLun;
                    lunSummaryList[index].Reserved += tempLun.Capacity;

                }
                // The flag is reset for the next line.
                existFlag = false;
            }
            unSortedList.Sort(delegate (LunSummary lunSize1, LunSummary lunSize2)
            {
                return lunSize1.LunSize.CompareTo(lunSize2.LunSize);
            }
            );
            return lunSummaryList;
        }

        /// <summary>
        /// Confirm sub lun consumed.
        /// </summary>	
        internal void ConfirmSubLunConsumed(Model.ResourcePoolCompound rpc, List<LunSummary> lists)
        {
            // Only PhysicalDisk pools that are not excluded are checked here. The other types were
            // handled by ConfirmSubConsumed.
            foreach (Model.ResourcePool item in rpc.ResourcePools)
            {
                //ExistSubResourceフラグが、trueは除外資源配分先があります。処理しない。
                if (item.Excluded == true) continue;

                Int64 Consumed = 0;
                Int64 Capacity = item.Capacity;
                String type = Utility.GetResourceName(item.Type);
                if (item.Type == ResourceType.PhysicalDisk)
                {
                    foreach (LunSummary lunInfo in lists)
                    {
                        // AllocationUnits is parsed to an integer, with 0 on failure, and compared
                        // with each line's exact LunSize. The first match supplies Consumed. With
                        // no match, Consumed stays 0.
                        Int32 value = int.TryParse(item.AllocationUnits, out value) ? value : 0;
                        if (lunInfo.LunSize == value)
                        {
                            Consumed = lunInfo.CurrentlyConsumed;
                            break;
                        }
                    }
                    // The label combines the resource name with its units in GB. null units are
                    // passed, so the message's units field becomes empty.
                    String temp = string.Format("{0}({1}GB)", type, item.AllocationUnits);
                    this.CheckResourceConsumeException(Utility.GetMethodName(),
                        temp,
                        Capacity,
                        Consumed,
                        null);
                }
            }
        }

        #endregion

        #region GetResourceSummary

        /// <summary>
        /// 指定した仮想マシン以外のリソースサマリー取得
        /// </summary>
        /// <param name="resourcePoolCompoundId">リソースプールコンパウンドID</param>
        /// <param name="serverDefinitionIds">除外する仮想マシンID</param>
        /// <returns>指定した仮想マシン以外で使用しているリソース集計</returns>
        public ResourceSummary GetResourceSummary(Guid resourcePoolCompoundId, System.Collections.Generic.ICollection<Guid> serverDefinitionIds)
        {
            try
            {
                // A null collection is rejected. An empty collection excludes nothing, so the
                // result equals the Consumed summary.
                Utility.ThrowNullException(Utility.GetMethodName(), serverDefinitionIds, "serverDefinitionIds");

                Machine daoMachine = Session.GetDao<Machine>();
                ServerDefinition daoDef = Session.GetDao<ServerDefinition>();
                List<Guid> exServerGroupIds = new List<Guid>();
                List<Guid> excludeMachineIds = new List<Guid>();
                ResourceSummary summary = new ResourceSummary();
                Model.ResourcePoolCompound rpc = this.Read(resourcePoolCompoundId);
                if (rpc != null)
                {
                    Machine daoMach = Session.GetDao<Machine>();
                    // These are all machines consumed by the compound. The matching ones are
                    // removed below.
                    foreach (Model.Machine machine in daoMach.EnumerateConsumed(rpc))
                        exServerGroupIds.Add(machine.Identifier);

                    if (serverDefinitionIds.Count > 0)
                    {
                        //指定した仮想マシンを除外するためのマシンID一覧を取得する
                        foreach (ZenvoNor.Model.ServerDefinition sdef in daoDef.Enumerate(serverDefinitionIds))
                        {
                            // Each server definition is mapped to its MachineId, so the exclusion
                            // is done by machine.
                            excludeMachineIds.Add(sdef.MachineId);
                        }

                        //マシンID一覧から実際のMachine情報を取得し、除外するマシンIDを決定する。
                        if( excludeMachineIds.Count > 0 )
                        {
                            foreach (ZenvoNor.Model.Machine m in daoMachine.Enumerate(excludeMachineIds))
                            {
                                // Only machines consumed by this compound are removed. For
                                // example, consumed {M1,M2,M3} with definitions mapping to M2 and
                                // M9 leaves M1 and M3 to be summed.
                                if ( (m != null) && (exServerGroupIds.Contains(m.Identifier))) exServerGroupIds.Remove(m.Identifier);
                            }
                        }
                    }
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmResourceSummary(summary, exServerGroupIds);
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmStorageSummary(summary, exServerGroupIds);
                    ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetTotalVmCapacitySummary(summary, exServerGroupIds);
                }
                // A missing compound returns an empty summary, as in the other overload.
                return summary;
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }
        #endregion


        #region Lunの集計
        /// <summary>
        /// rpc/全クラSVRId一覧に含まれているLuｎのる集計を取得の集計
        /// </summary>
        /// <param name="resourcePoolCompoundId">リソースプールコンパウンド</param>
        /// <param name="serverDefinitionIds">サーバ定義</param>
        /// <returns>サーバ定義に含まれていののLun</returns>
        public IEnumerable<LunSummary> EnumerateLunSummary(Guid resourcePoolCompoundId, ICollection<Guid> serverDefinitionIds)
        {
            try
            {
                // This works like the single-argument EnumerateLunSummary. The difference is that
                // on the sub path the given definitions' machines are left out of the consumed
                // lines.
                Utility.ThrowNullException(Utility.GetMethodName(), serverDefinitionIds, "serverDefinitionIds");

                int LunSizeRange = 10; //[Default 10]
                GeneralParameter daoGeneralParameter = Session.GetDao<GeneralParameter>();
                Model.GeneralParameter generalParameter = daoGeneralParameter.Read("LunSizeRange");
                if (generalParameter != null)
                {
                    LunSizeRange = int.TryParse(generalParameter.Value, out LunSizeRange) ? LunSizeRange : 10;
                }
                //partitionLocationRpgの判断
                bool partitionLocation = true;
                List<LunSummary> lunSummaryList = new List<LunSummary>();
                List<LunSummary> reservedLunSummaryList = new List<LunSummary>();
                ResourcePoolCompound daoRpc = Session.GetDao<ResourcePoolCompound>();
                Model.ResourcePoolCompound rpc = daoRpc.Read(resourcePoolCompoundId);
                if (rpc == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "rpc");
                    return new List<LunSummary>();
                }

                //各集計（lun Sizeごと）を取得
                //RPG TOP 総集計 list<LunSummary>
                //RPG NOT TOP カウント一つのみ
                if (rpc.ParentId == Guid.Empty)//ParentId
                {
                    lunSummaryList = (List<LunSummary>)EnumerateLunSummaryByRPCId(resourcePoolCompoundId);
                    reservedLunSummaryList = this.EnumerateSubResourceLunReserved(rpc);
                }//Not Top rpgのrpc
                else
                {
                    // This sub-path helper takes the definitions to exclude. The root path ignores
                    // them.
                    lunSummaryList = (List<LunSummary>)EnumerateLunConsumedSummaryBySubRPCId(resourcePoolCompoundId, serverDefinitionIds);
                    partitionLocation = false;
                }

                //summaryList集計
                List<LunSummary> summaryList = new List<LunSummary>();
                this.SetSummaryList(summaryList, lunSummaryList, reservedLunSummaryList, partitionLocation, LunSizeRange);

                return summaryList;
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// AllSvrログイン
        /// </summary>
        /// <param name="resourcePoolCompoundId">リソースプールコンパウンドID</param>
        /// <param name="serverDefinitionIds">除外する仮想マシンID</param>
        /// <returns>指定した仮想マシン以外で使用しているLun集計</returns>
        private IEnumerable<LunSummary> EnumerateLunConsumedSummaryBySubRPCId(Guid resourcePoolCompoundId, ICollection<Guid> serverDefinitionIds)
        {
            // Gives a sub compound's LUN lines in which the consumed count leaves out the machines
            // of the given definitions, while the used count still covers every machine the
            // compound consumes.
            Machine daoMachine = Session.GetDao<Machine>();
            ServerDefinition daoDef = Session.GetDao<ServerDefinition>();

            List<Guid> exServerGroupIds = new List<Guid>();
            List<Guid> excludeMachineIds = new List<Guid>();
            List<Guid> temporaryMachineIds = new List<Guid>();
            List<LunSummary> lunSummaryList = new List<LunSummary>();
            Model.ResourcePoolCompound rpc = this.Read(resourcePoolCompoundId);
            if (rpc != null)
            {
                Machine daoMach = Session.GetDao<Machine>();
                //マシンIDを取得
                foreach (Model.Machine machine in daoMach.EnumerateConsumed(rpc))
                    exServerGroupIds.Add(machine.Identifier);

                //仮置きのマシン帰ということがわかる
                //マシンIDがちのｄリストへ格納
                foreach (Guid mc in exServerGroupIds) temporaryMachineIds.Add(mc);

                // Only temporaryMachineIds is filtered. exServerGroupIds stays whole, so the Used
                // lines below still include the excluded machines.
                if (serverDefinitionIds.Count > 0)
                {
                    //指定した仮想マシンを除外するためのマシンID一覧を取得する
                    foreach (ZenvoNor.Model.ServerDefinition sdef in daoDef.Enumerate(serverDefinitionIds))
                    {
                        excludeMachineIds.Add(sdef.MachineId);
                    }

                    //マシンID一覧から実際のMachine情報を取得し、除外するマシンIDを決定する。
                    if (excludeMachineIds.Count > 0)
                    {
                        foreach (ZenvoNor.Model.Machine m in daoMachine.Enumerate(excludeMachineIds))
                        {
                            // For example, consumed {M1,M2} and a definition on M2 leave {M1} for
                            // the Consumed lines.
                            if ((m != null) && (temporaryMachineIds.Contains(m.Identifier))) temporaryMachineIds.Remove(m.Identifier);
                        }
                    }
                }

            }

            //SummaryType:旧資源プールのRPS、rpgの総集計
            //パーティションの集計
            foreach (SummaryType type in Enum.GetValues(typeof(SummaryType)))
                //RPGに属する仮想マシンの総資源数
                if (type == SummaryType.Total)
                {
                    // The foreach has no braces, so its body is this if/else chain alone.
                    this.SetSubResourceLunCapacity(resourcePoolCompoundId, lunSummaryList);
                }
                //属するRPGのLun数
                else if (type == SummaryType.Consumed)
                {
                    // The Consumed lines use the filtered machine list.
                    if (rpc != null)
                    {
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetSubTotalVmLunSummary(lunSummaryList, temporaryMachineIds, type);
                    }
                }
                //属するRPGの仮想マシンのLun数
                else if (type == SummaryType.Used)
                {
                    // The Used lines use the unfiltered list.
                    if (rpc != null)
                    {
                        ((TBL_ResourcePoolCompoundTableAdapter)TableAdapter).SetSubTotalVmLunSummary(lunSummaryList, exServerGroupIds, type);
                    }
                }

            // The list mixes capacity lines with consumed and used lines, which SetSummaryList
            // separates by Capacity.
            return lunSummaryList;
        }
        #endregion

        #region LunSummaryList Setter

        /// <summary>
        /// lunSummaryListのセッター
        /// </summary>
        /// <param name="summaryList">サマリーリスト</param>
        /// <param name="list">リスト</param>
        /// <param name="reservedList">予約済みのリスト</param>
        /// <param name="rpcLocation">ルルートに位置しているフラグ</param>
        /// <param name="range">LunSizeの範囲</param>
        private void SetSummaryList(List<LunSummary> summaryList, List<LunSummary> list, List<LunSummary> reservedList, bool rpcLocation, int range)
        {
            // The span starts inverted. With no line of positive Capacity, mini stays
            // long.MaxValue and maxi stays 0, so the band loops later run zero times.
            long mini = long.MaxValue;
            long maxi = 0;
            Int64 unitGb = 1024;

            //minSize, maxSizeを探す
            foreach (LunSummary entityGroupSummary in list)
            {
                // Only lines with positive Capacity set the size span. Lines with Capacity of 0 or
                // less are counted later as consumed or used.
                if (entityGroupSummary.Capacity <= 0) continue;
                if (mini >= entityGroupSummary.LunSize) mini = entityGroupSummary.LunSize;
                if (maxi <= entityGroupSummary.LunSize) maxi = entityGroupSummary.LunSize;
            }

            // A root compound divides the sizes by 1024 with whole-number division. For example,
            // 20480 becomes 20, and SetTopTotalSummary groups the lines into bands of range width.
            if (rpcLocation)
            {
                //１行目の集計
                mini = mini / unitGb;
                maxi = maxi / unitGb;
                this.SetTopTotalSummary(summaryList, list, mini, maxi, range, unitGb);
            }
            else
            {
                // A sub compound copies its capacity lines at their exact sizes, with no banding.
                this.SetSubTotalSummary(summaryList, list);
            }
            //２行目以降の集計
            this.SetConsumedAndUsedSummary(summaryList, list, mini, maxi, range, unitGb);

            // Sorting ascending by LunSize comes before the reserved counts are applied, and gives
            // callers the lines in size order.
            summaryList.Sort(delegate (LunSummary lunSize1, LunSummary lunSize2)
            {
                return lunSize1.LunSize.CompareTo(lunSize2.LunSize);
            }
            );

            //割当量のカウント付け 
            this.SetSubReservedSummary(summaryList, reservedList);
        }

        /// <summary>
        /// Adds 1 to LunCount and Capacity of the band that holds each positive-capacity line,
        /// whatever that line's own counts are. For example, with range 10, min 12 and max 47, the
        /// bands start at 10, 20, 30 and 40, and a 25600 line (25 GB) falls in band 20. Sizes in
        /// the band below range are dropped.
        /// </summary>
        private void SetTopTotalSummary(List<LunSummary> summaryList, List<LunSummary> list, long minSize, long maxSize, int range, long unitGb)
        {
            foreach (LunSummary entityGroupSummary in list)
            {
                if (entityGroupSummary.Capacity > 0)
                {
                    // A fresh object is created per line, but it is added only when the band does
                    // not exist yet.
                    LunSummary summary = new LunSummary();
                    //TOP group
                    for (long count = minSize - minSize % range; count <= maxSize; count = count + range)
                    {
                        if (entityGroupSummary.LunSize / unitGb >= count && entityGroupSummary.LunSize / unitGb < count + range)
                        {
                            // The band below range (starting at 0) is never recorded.
                            if (count < range) break;
                            int index = this.IsContainLunSize(count, summaryList);
                            if (index > -1)
                            {
                                summaryList[index].LunCount += 1;
                                summaryList[index].Capacity += 1;
                            }
                            else
                            {
                                // The new band's LunSize is its lower bound in GB, not a byte
                                // size.
                                summary.LunSize = count; //TOP line not byte size
                                summary.LunCount += 1;
                                summary.Capacity += 1;
                                summaryList.Add(summary);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each positive-capacity line into a new object, so later counts added to
        /// summaryList leave the input lines unchanged.
        /// </summary>
        private void SetSubTotalSummary(List<LunSummary> summaryList, List<LunSummary> list) 
        {
            foreach (LunSummary lunSummary in list)
            {
                if (lunSummary.Capacity > 0)
                {
                    LunSummary summary = new LunSummary();
                    summary.LunSize = lunSummary.LunSize;
                    summary.LunCount = lunSummary.LunCount;
                    summary.Capacity = lunSummary.Capacity;
                    summaryList.Add(summary);
                }
            }
        }

        /// <summary>
        /// For each line with Capacity of 0 or less, finds its GB band the same way as
        /// SetTopTotalSummary and adds 1 to that band's consumed or used count. A band with no
        /// capacity entry in summaryList receives nothing.
        /// </summary>
        private void SetConsumedAndUsedSummary(List<LunSummary> summaryList, List<LunSummary> list,long minSize, long maxSize, int range, long unitGb) 
        {
            foreach (LunSummary entityGroupSummary in list)
            {
                if (entityGroupSummary.Capacity <= 0)
                {
                    LunSummary summary = new LunSummary();
                    for (long count = minSize - minSize % range; count <= maxSize; count = count + range)
                    {
                        if (entityGroupSummary.LunSize / unitGb >= count
                            && entityGroupSummary.LunSize / unitGb < count + range)
                        {
                            if (count < range) break;
                            int index = this.IsContainLunSize(count, summaryList);
                            if (index > -1)
                            {
                                // Consumed takes precedence. A line with both counts above 0
                                // raises only CurrentlyConsumed.
                                if (entityGroupSummary.CurrentlyConsumed > 0)
                                {
                                    summaryList[index].CurrentlyConsumed += 1;
                                }
                                else if (entityGroupSummary.Used > 0)
                                {
                                    summaryList[index].Used += 1;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies, rather than adds, each reserved entry's Reserved onto the summary entry with the
        /// same LunSize. Reserved sizes that have no summary entry are ignored.
        /// </summary>
        private void SetSubReservedSummary(List<LunSummary> summaryList, List<LunSummary> reservedList) 
        {
            int index = 0;
            foreach (LunSummary tempLun in reservedList)
            {
                index = 0;
                foreach (LunSummary lun in summaryList)
                {
                    if (lun.LunSize == tempLun.LunSize)
                    {
                        summaryList[index].Reserved = tempLun.Reserved;
                        break;
                    }
                    index++;
                }
            }
        }
        #endregion

    }
}
