/*
 * Stores, queries and links physical group records, with every query going through the
 * TBL_PhysicalGroupTableAdapter held in TableAdapter. Queries are wrapped in the base helpers
 * EnumerateModel, EnumerateType or GetType, and changes in ModifyModel, while the Transaction
 * session supplies sibling relation DAOs (ManagerRelation, GroupRelation, PhysicalGroupRelation,
 * CustomObjectRelation, VirtualNetworkScope). Each Connect or Disconnect overload turns every
 * element of its list into one relation model and creates or deletes it through the matching
 * relation DAO. Delete first clears the group's relations, dependent scopes and server group
 * references inside ModifyModel, and only then calls the base delete. Most null checks run inside
 * the delegate handed to a helper, but IsNotExistName, GetGroupIdByPath and
 * EnumerateSmartGroupPath check arguments and call the adapter directly.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 物理グループのDaoです。
    /// </summary>
    public class PhysicalGroup : Element<ZenvoNor.Model.PhysicalGroup>
    {
        /// <summary>
        /// 物理グループのDaoのインスタンスを初期化します。
        /// </summary>
        /// <param name="session"></param>
        internal PhysicalGroup(Transaction session)
            : base(session)
        {
            // Every method below casts TableAdapter to TBL_PhysicalGroupTableAdapter, so the
            // adapter fetched here must be that type or each cast throws InvalidCastException.
            TableAdapter = session.GetAdapter<TBL_PhysicalGroupTableAdapter>();
            // GetGroups reads this flag to decide whether the ExtendedParameter DAO is handed to
            // the model reader, so with it set each row read there gets that DAO rather than null.
            this.ExtendedParameterFlag = true;
        }


        #region 削除(餌食が出来ないため、以下を追加)

        /// <summary>
        /// 物理グループのDaoです。
        /// </summary>
        /// <param name="model"></param>
        public override void Delete(ZenvoNor.Model.PhysicalGroup model)
        {
            // The check runs before ModifyModel, so a null model throws before any relation or
            // reference is touched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // 1.0.0.1 紐づけの解除(リソース) <- 順番予備注意
            this.ModifyModel(delegate()
            {
                // 担当ページとの関連
                ManagerRelation managerRelationDao = this.Session.GetDao<ManagerRelation>();
                // Manager relations that hold this group's identifier are removed first.
                managerRelationDao.DeleteRelated(model.Identifier);

                // 物理グループ同士の関連
                PhysicalGroupRelation relationDao = this.Session.GetDao<PhysicalGroupRelation>();

                // 仮想ネットワークジョブで作成された、自動でスコープに物理グループと紐付く場合
                // 削除時に、VNSwitchの物理グループ参加は解除する必要がある、物理グループが削除されることにより、自動で関係は参照されなくなるが、スコープ作成時は関係削除されていない、削除時には解除する必要がある
                VirtualNetworkScope vnScopeDao = this.Session.GetDao<VirtualNetworkScope>();
                // Scopes linked to this group are listed and checked while the group's physical
                // group relations still exist, because relationDao.DeleteRelated is called only
                // after this loop.
                var scopeList = vnScopeDao.Enumerate(model);
                foreach (var scope in scopeList) 
                {
                    // 他の物理グループと関連があるかどうかをチェックする
                    var isRelatedOthers = vnScopeDao.IsRelatedOthers(scope, model);
                    // A scope is deleted only when no other physical group relates to it. For
                    // example, a scope linked to this group alone is deleted, while a scope linked
                    // to this group and one other group is kept with its other link intact.
                    if (!isRelatedOthers)
                    {
                        // 物理グループとVNの関連を削除するため、スコープを削除する
                        vnScopeDao.Delete(scope);
                    }
                }

                // PhysicalGroupRelation.DeleteRelated deletes rows where this identifier is the
                // physical group id and rows where it is the target id, so links in both
                // directions are cleared.
                relationDao.DeleteRelated(model.Identifier);

                // グループ同士の関連
                GroupRelation groupRelationDao = this.Session.GetDao<GroupRelation>();
                // Removes group relations keyed on this group, including server group links made
                // by Connect(ServerGroup, list).
                groupRelationDao.DeleteRelated(model.Identifier);

                // 物理グループを参照しているサーバグループのReferenceIDをクリアする
                // Guid.NewGuid()ではなく、Guid.Emptyにすること
                Utility.UpdateReferenceId(Session, "TBL_ServerGroup", "ResourceGroupId", model.Identifier, Guid.Empty);

                // カスタムオブジェクトとの関連を削除
                CustomObjectRelation customObjectDao = this.Session.GetDao<CustomObjectRelation>();
                // Custom object relations are the last dependent rows cleared before the record
                // itself is deleted.
                customObjectDao.DeleteRelated(model.Identifier);
            });

            // The base delete runs outside the ModifyModel delegate, after all dependent relations
            // and references have been handled above.
            base.Delete(model);
        }
        #endregion


        #region 列挙(餌食が出来ないため、以下を追加)

        /// <summary>
        /// 物理グループ種別で指定した物理グループを列挙します。
        /// </summary>
        /// <param name="physicalGroupType"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(PhysicalGroupType physicalGroupType)
        {
            // No null check is needed here because the argument is an enum value.
            return this.EnumerateModel(delegate()
            {
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByType(physicalGroupType);
            });
        }

        /// <summary>
        /// パーツグループで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.PartsGroup model)
        {
            return this.EnumerateModel(delegate()
            {
                // The null check sits inside the delegate, so it fires when EnumerateModel invokes
                // it and not on entry to this method.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the Guid reaches the adapter, so this overload and the Machine,
                // NetworkDevice and DiskArray overloads run the same EnumerateByTargetId query and
                // differ only in the model type they accept.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// パーツグループで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="physicalGroupType"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.PartsGroup model, PhysicalGroupType physicalGroupType)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same target-id query as above, narrowed by the adapter to the given physical
                // group type.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier, physicalGroupType);
            });
        }

        /// <summary>
        /// サーバグループで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.Machine model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Uses the same target-id lookup as the PartsGroup overload, keyed on the
                // machine's identifier.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// サーバグループで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="physicalGroupType"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.Machine model, PhysicalGroupType physicalGroupType)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier, physicalGroupType);
            });
        }

        /// <summary>
        /// 担当ページで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.Manager model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Passes the whole Manager model to the adapter overload instead of just its
                // identifier.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        #endregion


        #region 追加
        /// <summary>
        /// 担当ページと物理グループを接続します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="physicalGroupModel"></param>
        /// <param name="managementKey"></param>
        public void Connect(ZenvoNor.Model.Manager model, ZenvoNor.Model.PhysicalGroup physicalGroupModel, string managementKey)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), physicalGroupModel, "physicalGroupModel");
                // The management key is required here, unlike the list overload below, which
                // builds each relation without one.
                Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");

                // 担当ページと物理グループの関係
                ManagerRelation managerRelationDao = this.Session.GetDao<ManagerRelation>();
                // The three-argument constructor stores the caller's management key together with
                // the manager and group identifiers.
                ZenvoNor.Model.ManagerRelation managerRelation = new ZenvoNor.Model.ManagerRelation(model.Identifier, physicalGroupModel.Identifier, managementKey);
                managerRelationDao.Create(managerRelation);
            });
        }

        /// <summary>
        /// 担当ページと多数の物理グループを接続します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Connect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // 担当ページと物理グループの関係
                ManagerRelation managerRelationDao = this.Session.GetDao<ManagerRelation>();
                // Each list element produces one Create call. An empty list creates nothing, and a
                // group listed twice is passed to Create twice.
                foreach (var physicalGroup in list)
                {
                    // The two-argument ManagerRelation constructor is used here, so no management
                    // key is supplied for these links.
                    ZenvoNor.Model.ManagerRelation managerRelation = new ZenvoNor.Model.ManagerRelation(model.Identifier, physicalGroup.Identifier);
                    managerRelationDao.Create(managerRelation);
                }
            });
        }

        /// <summary>
        /// 担当ページと多数の物理グループを解離します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Disconnect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // 担当ページと物理グループの関係
                ManagerRelation managerRelationDao = this.Session.GetDao<ManagerRelation>();
                foreach (var physicalGroup in list)
                {
                    // The key is always an empty string here; the caller supplies only the manager
                    // and the groups whose relations are deleted.
                    ZenvoNor.Model.ManagerRelation managerRelation = new ZenvoNor.Model.ManagerRelation(model.Identifier, physicalGroup.Identifier, "");
                    managerRelationDao.Delete(managerRelation);
                }
            });
        }

        /// <summary>
        /// サーバグループと物理グループを接続します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Connect(ZenvoNor.Model.ServerGroup model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // サーバグループと物理グループの関係
                GroupRelation groupRelationDao = this.Session.GetDao<GroupRelation>();
                foreach (var physicalGroup in list)
                {
                    // Argument order is server group identifier first, physical group identifier
                    // second; Disconnect below builds its models in the same order so they match.
                    ZenvoNor.Model.GroupRelation groupRelation = new ZenvoNor.Model.GroupRelation(model.Identifier, physicalGroup.Identifier);
                    groupRelationDao.Create(groupRelation);
                }
            });
        }

        /// <summary>
        /// サーバグループと物理グループを解除します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Disconnect(ZenvoNor.Model.ServerGroup model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // サーバグループと物理グループの関係
                GroupRelation groupRelationDao = this.Session.GetDao<GroupRelation>();
                foreach (var physicalGroup in list)
                {
                    ZenvoNor.Model.GroupRelation groupRelation = new ZenvoNor.Model.GroupRelation(model.Identifier, physicalGroup.Identifier);
                    groupRelationDao.Delete(groupRelation);
                }
            });
        }

        /// <summary>
        /// 仮想ネットワークスコープと物理グループを接続します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Connect(ZenvoNor.Model.VirtualNetworkScope model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // スコープと物理グループの関係
                PhysicalGroupRelation groupRelationDao = this.Session.GetDao<PhysicalGroupRelation>();
                foreach (var physicalGroup in list)
                {
                    // For scope links the physical group identifier comes first and the scope
                    // identifier second, the reverse of the GroupRelation order used for server
                    // groups.
                    ZenvoNor.Model.PhysicalGroupRelation groupRelation = new ZenvoNor.Model.PhysicalGroupRelation(physicalGroup.Identifier, model.Identifier);
                    groupRelationDao.Create(groupRelation);
                }
            });
        }

        /// <summary>
        /// 仮想ネットワークスコープと物理グループを解除します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Disconnect(ZenvoNor.Model.VirtualNetworkScope model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // スコープと物理グループの関係
                PhysicalGroupRelation groupRelationDao = this.Session.GetDao<PhysicalGroupRelation>();
                foreach (var physicalGroup in list)
                {
                    ZenvoNor.Model.PhysicalGroupRelation groupRelation = new ZenvoNor.Model.PhysicalGroupRelation(physicalGroup.Identifier, model.Identifier);
                    // Plain Delete is used, so only the row in physical-group-then-scope order is
                    // targeted, matching how Connect created it.
                    groupRelationDao.Delete(groupRelation);
                }
            });
        }

        /// <summary>
        /// ネットワーク機器に属する物理グループの列挙
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.NetworkDevice model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Network devices use the same target-id query as other element types.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// ディスクアレイに属する物理グループの列挙
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.DiskArray model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Disk arrays use the same target-id query as other element types.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// 物理グループに関連する物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Finds physical groups related to the given group by passing the whole model to
                // the adapter.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 物理グループに関連する物理グループを種別で指定して列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model, PhysicalGroupType type)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same relation lookup as above, filtered by physical group type.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).Enumerate(model, type);
            });
        }
        #endregion


        #region 修正(餌食が出来ないため、以下を追加)

        /// <summary>
        /// 物理グループを接続します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Connect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                PhysicalGroupRelation groupRelationDao = this.Session.GetDao<PhysicalGroupRelation>();
                foreach (var physicalGroup in list)
                {
                    // Connect stores only model-to-item rows, with the given group first and each
                    // list item second.
                    ZenvoNor.Model.PhysicalGroupRelation groupRelation = new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, physicalGroup.Identifier);
                    groupRelationDao.Create(groupRelation);
                }
            });
        }

        /// <summary>
        /// 物理グループを解離します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Disconnect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.PhysicalGroup> list)
        {
            this.ModifyModel(delegate()
            {

                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                PhysicalGroupRelation groupRelationDao = this.Session.GetDao<PhysicalGroupRelation>();
                foreach (var physicalGroup in list)
                {
                    ZenvoNor.Model.PhysicalGroupRelation groupRelation = new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, physicalGroup.Identifier);
                    // Disconnect uses DeleteWithReverse, so both orientations are removed. For
                    // example, after Connect(A, [B]) creates the row (A, B), calling Disconnect(B,
                    // [A]) still removes it.
                    groupRelationDao.DeleteWithReverse(groupRelation);
                }
            });
        }

        /// <summary>
        /// 物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dependency"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model, Dependency dependency)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the group's identifier and the dependency value reach the adapter.
                return ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).EnumerateByDependency(model.Identifier, dependency);
            });
        }

        /// <summary>
        /// 物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="type"></param>
        /// <param name="dependency"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model, PhysicalGroupType type, Dependency dependency)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The adapter receives the type after the dependency, the reverse of this method's
                // parameter order.
                return ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).EnumerateByDependency(model.Identifier, dependency, type);
            });
        }

        /// <summary>
        /// トップページの物理グループを列挙します。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> EnumerateTop()
        {
            return this.EnumerateModel(delegate()
            {
                // Takes no argument, so there is nothing to null-check.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateTop();
            });
        }

        /// <summary>
        /// すべての関係を含む物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal IEnumerable<ZenvoNor.Model.PhysicalGroup> EnumerateAll(ZenvoNor.Model.PhysicalGroup model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Internal to the assembly; returns full models, while EnumerateAllIdentifier
                // below returns only identifiers.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateAll(model);
            });
        }

        /// <summary>
        /// すべての関係のIDを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal IEnumerable<Guid> EnumerateAllIdentifier(ZenvoNor.Model.PhysicalGroup model)
        {
            return this.EnumerateType(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // EnumerateType is used instead of EnumerateModel because the result is Guids, not
                // models.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).EnumerateAllIdentifier(model);
            });
        }

        /// <summary>
        /// 物理グループの階層にグループ名が存在しないことを確認する。
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="selfId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsNotExistName(Guid parentGroupId, Guid selfId, string name)
        {
            // The name is checked and the adapter is called directly, without going through a base
            // helper.
            Utility.ThrowNullException(Utility.GetMethodName(), name, "name");

            // The adapter counts rows with this name under parentGroupId and is also given selfId.
            // A count of 0 returns true; any other count, such as 1, returns false.
            int recordCount = ((TBL_PhysicalGroupTableAdapter)TableAdapter).GetSameNameCountInParent(parentGroupId, selfId, name);
            if (recordCount != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 物理グループの列挙
        /// </summary>
        /// <param name="physicalGroupId"></param>
        /// <returns></returns>
        public IEnumerable<string> EnumerateGroupNameInParent(Guid physicalGroupId)
        {
            return this.EnumerateType(delegate()
            {
                // Returns bare names as strings, not models.
                return ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).EnumerateGroupNameInParent(physicalGroupId);
            });
        }

        /// <summary>
        /// 親のグループ情報(GruopId)を取得します。
        /// </summary>
        /// <param name="physicalGroupId"></param>
        /// <returns></returns>
        public Guid GetParentGroupId(Guid physicalGroupId)
        {
            return this.GetType(delegate()
            {
                // A null result becomes Guid.Empty, so callers cannot tell a missing row from a
                // group whose parent id is empty.
                Guid? returnData = ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).GetParentGroupId(physicalGroupId);
                if (returnData == null)
                {
                    return Guid.Empty;
                }
                else
                {
                    return returnData.Value;
                }
            });
        }

        /// <summary>
        /// 全グループを取得します。
        /// </summary>
        /// <param name="parentGroupId">指定GroupID(Guid.EmptyだとTop配下)</param>
        /// <param name="maxHierarchyNo">最大階層No(nullだとMaxの値を適用)</param>
        /// <returns></returns>
        public IEnumerable<Guid> EnumerateAllGroupInParent(Guid parentGroupId, int? maxHierarchyNo)
        {
            // A null maxHierarchyNo becomes a cap of 99999, and any given value is passed as is.
            // For example, a value of 2 sends 2 to the adapter, while null sends 99999.
            int maxNo = maxHierarchyNo == null ? 99999 : maxHierarchyNo.Value;
            return this.EnumerateType(delegate()
            {
                // Per the parameter doc, passing Guid.Empty as parentGroupId starts the search
                // under the top level.
                return ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).EnumerateAllGroupInParent(parentGroupId, maxNo);
            });
        }

        /// <summary>
        /// スマートグループのグループ種別を取得する。
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public int GetGroupTypeForSmartGroup(Guid groupId)
        {
            return this.GetType(delegate()
            {
                // A null result becomes 0, which callers cannot distinguish from a stored value of
                // 0.
                int? returnData = ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).GetGroupTypeForSmartGroup(groupId);
                if (returnData == null)
                {
                    return 0;
                }
                else
                {
                    return returnData.Value;
                }
            });
        }
        #endregion


        #region 変更
        /// <summary>
        /// 担当ページで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="physicalGroupType"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.Manager model, PhysicalGroupType physicalGroupType)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same manager lookup as the single-argument overload, narrowed by type.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).Enumerate(model, physicalGroupType);
            });
        }

        /// <summary>
        /// サーバグループで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="physicalGroupType"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.ServerGroup model, PhysicalGroupType physicalGroupType)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Passes the whole ServerGroup model and the type to the adapter.
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).Enumerate(model, physicalGroupType);
            });
        }

        /// <summary>
        /// 仮想ネットワークスコープで指定した物理グループを列挙します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> Enumerate(ZenvoNor.Model.VirtualNetworkScope model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Finds the physical groups linked to the given scope, the counterpart of
                // Connect(VirtualNetworkScope, list).
                return ((TBL_PhysicalGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// グループパスよりグループIDを取得します。
        /// </summary>
        /// <param name="groupPath">グループパス</param>
        /// <returns>グループID</returns>
        public Guid GetGroupIdByPath(string groupPath)
        {
            // This method calls the adapter directly, outside any base helper.
            Utility.ThrowNullException(Utility.GetMethodName(), groupPath, "groupPath");

            Guid? returnData = ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).GetGroupIdByPath(groupPath);
            if (returnData != null)
            {
                // If no group matches the path, the else branch returns Guid.Empty.
                return (Guid)returnData;
            }
            else
            {
                return Guid.Empty;
            }

        }

        /// <summary>
        /// グループパスよりスマートグループを列挙します。
        /// </summary>
        /// <param name="groupPath">グループパス</param>
        /// <returns>グループIDおよびグループパス</returns>
        public Dictionary<Guid, string> EnumerateSmartGroupPath(string groupPath)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), groupPath, "groupPath");

            // The dictionary from the adapter is returned as is, with group identifiers as keys
            // and group paths as values.
            return ((TBL_PhysicalGroupTableAdapter)this.TableAdapter).EnumerateSmartGroupPath(groupPath);
        }
        #endregion


        #region GetGroupIds

        /// <summary>
        /// (未使用)物理グループのIDを取得します。
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public IEnumerable<Guid> GetGroupIds(GroupCondition condition)
        {
            var list = new List<Guid>();

            string groupQuery = @"
                SELECT phygrp.Identifier 
                FROM TBL_PhysicalGroup AS phygrp 
                WHERE phygrp.Identifier IN ( {0} ) 
            ";
            using (SqlDataReader reader = condition.ExecuteSql(this.Session, groupQuery, null))
            {
                // 取得したグループIDをリストに格納する。
                while (reader.Read())
                {
                    list.Add(reader.GetGuid(0));
                }
            }
            return list;
        }

        /// <summary>
        /// 物理グループを取得します。
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public IEnumerable<ZenvoNor.Model.PhysicalGroup> GetGroups(GroupCondition condition)
        {
            // Selects every column because ModelReader.PhysicalGroup builds full models from each
            // row. The {0} inside IN is left for the condition's GetSql to fill.
            string groupQuery = @"
                SELECT * 
                FROM TBL_PhysicalGroup AS phygrp 
                WHERE phygrp.Identifier IN ( {0} ) 
            ";
            return this.EnumerateModel(delegate()
            {
                // GetSql in the call below is evaluated only after this null check, so a null
                // condition throws here rather than inside GetSql.
                Utility.ThrowNullException(Utility.GetMethodName(), condition, "condition");
                return Utility.EnumerateModel(new Utility.ReadByReader<ZenvoNor.Model.PhysicalGroup>(delegate(SqlDataReader reader, ExtendedParameter epDao)
                    {
                        // Each row becomes a model through ModelReader.PhysicalGroup, which
                        // receives the ExtendedParameter DAO or null according to
                        // ExtendedParameterFlag.
                        return ModelReader.PhysicalGroup(reader, epDao);
                    }), condition.GetSql(this.Session, groupQuery, null),
                    this.ExtendedParameterFlag ? this.Session.GetDao<ExtendedParameter>() : null);
            });
        }

        #endregion
        
    }

}
