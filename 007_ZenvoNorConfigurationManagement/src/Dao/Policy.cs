/*
 * Policy data access. It reads policies by name or by the identifier of the object they are
 * attached to, attaches and detaches policies through PolicyRelation rows, and deletes a policy
 * together with the rows that depend on it. Each attachment is one relation per policy and target
 * identifier, and it carries a sequence number that records the order of the list passed to
 * Connect. Deleting a policy runs down a chain of DAOs taken from the same Session: PolicyRelation
 * first, then PolicySetting, whose Delete removes its PolicyAction rows, whose Delete in turn
 * removes their PolicyParameters. Only after that does the inherited Delete remove the policy
 * itself.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PolicyTableAdapters;
using System.Data.SqlClient;
using System.IO;
using ZenvoNor.Model;

/**
 * @file   Policy.cs
 *
 * @brief  Policy クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     * @brief  ポリシーの管理機能を提供します。
     */
    public class Policy : Element<ZenvoNor.Model.Policy> {

        /**
         *  @brief  Transaction を保持するインスタンスを初期化します。
         *
         *  @param[in]  session  Transaction インスタンス
         */
        internal Policy(Transaction session) :
            base(session)
        {
            // This is set before any method can run, since every command below casts TableAdapter
            // to TBL_PolicyTableAdapter.
            TableAdapter =
                session.GetAdapter<TBL_PolicyTableAdapter>();

            // ポリシーに紐づく情報は存在しているかどうかの
            // フラグを立てます。
            ExtendedParameterFlag = true;
        }

        /// <summary>
        /// Delete is overridden so that a policy row is removed only after its dependents. The
        /// dependents go in one ModifyModel command, and the policy row goes in the base call that
        /// follows, as a second, separate step.
        /// </summary>
        public override void Delete(ZenvoNor.Model.Policy model)
        {
            // This check runs outside the command, unlike most checks in this class, so a null
            // model is caught before any dependent row is touched and before base.Delete is
            // reached.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(new ModifyCommand(
                () =>
                {
                    // ポリシー紐づけ情報を削除する
                    Dao.PolicyRelation r = Session.GetDao<Dao.PolicyRelation>();
                    // The same identifier is used as both the policy id and the target id, so
                    // relations where this policy is attached and any where it is the target are
                    // both removed.
                    r.DeleteRelated(model.Identifier);

                    // ポリシー設定削除処理
                    Dao.PolicySetting settingdao = Session.GetDao<Dao.PolicySetting>();
                    // Each setting is deleted through PolicySetting.Delete rather than by a bulk
                    // query, so its override also removes the setting's actions and, through
                    // PolicyAction.Delete, their parameters. Each of those deletes opens its own
                    // ModifyModel command nested inside this one.
                    foreach (ZenvoNor.Model.PolicySetting setting in
                        settingdao.Enumerate(model))
                    {
                        settingdao.Delete(setting);
                    }
                }
            ));

            // This runs after the dependent cleanup command returns. If that command throws, this
            // line is not reached and the policy row stays in place.
            base.Delete(model);
        }

        /**
         *  @brief  対象グループに紐づくポリシーのすべてを取得します。
         *
         *  @param[in]  model  対象グループ
         *
         *  @return  ポリシーの列挙。
         */
        public IEnumerable<ZenvoNor.Model.Policy> Enumerate(
            ZenvoNor.Model.ServerGroup model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Policy>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Every kind of target shares one query keyed only by identifier. The overload
                    // chosen here depends only on which model type the caller holds; the lookup
                    // itself is the same.
                    return ((TBL_PolicyTableAdapter) TableAdapter).EnumerateByTargetId(model.Identifier);
                }
            ));
        }

        /**
         *  @brief  ポリシーを名称から取得します。
         *
         *  @param[in]  policyName  ポリシー名称
         *
         *  @return  ポリシー。
         */
        public ZenvoNor.Model.Policy GetPolicy(string policyName)
        {
            return ReadModel(new ReadCommand<ZenvoNor.Model.Policy>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), policyName, "policyName");
                    // The lookup is by name only. What comes back when no policy matches, or when
                    // several do, depends on ReadByPolicyName and ReadModel.
                    return ((TBL_PolicyTableAdapter)TableAdapter).ReadByPolicyName(policyName);
                }
            ));
        }

        /**
         *  @brief  対象グループにポリシーを接続します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Connect(
            ZenvoNor.Model.ServerGroup model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    // Both checks run inside the command before any relation is created, so a null
                    // model or list leads to no Create call.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    // Sequence numbers start at 1 and follow the enumeration order. For a list [A,
                    // B, C] the relations are (A, group, 1), (B, group, 2) and (C, group, 3). An
                    // empty list creates no relation at all.
                    int seq = 1;
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier, seq);
                        // This only creates relations. Relations the group already has are neither
                        // removed nor renumbered, and a policy listed twice gets two Create calls
                        // with different sequence numbers.
                        dao.Create(relation);
                        seq++;
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループからポリシーを切り離します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Disconnect(
            ZenvoNor.Model.ServerGroup model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    // The checks run inside the command, so a null argument stops the command
                    // before any relation is deleted.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        // The two-argument constructor leaves out the sequence number, so the
                        // relation passed to Delete carries only the policy and target
                        // identifiers. The order of the list therefore has no effect here.
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier);
                        // There is one Delete call per listed policy. A policy that is not
                        // attached still gets its call, and the outcome is left to PolicyRelation.
                        dao.Delete(relation);
                    }
                }
            ));
        }

        /**
        *  @brief  対象グループに紐づくポリシーのすべてを取得します。
        *
        *  @param[in]  model  対象グループ
        *
        *  @return  ポリシーの列挙。
        */
        public IEnumerable<ZenvoNor.Model.Policy> Enumerate(
            ZenvoNor.Model.Manager model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Policy>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // This is the same identifier-keyed query as the server group overload; only
                    // the parameter type differs.
                    return ((TBL_PolicyTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                }
            ));
        }

        /**
         *  @brief  対象グループにポリシーを接続します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Connect(
            ZenvoNor.Model.Manager model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    // Numbering restarts at 1 on every call, so a second Connect for the same
                    // manager numbers its list from 1 again rather than continuing after relations
                    // already stored.
                    int seq = 1;
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier, seq);
                        dao.Create(relation);
                        seq++;
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループからポリシーを切り離します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Disconnect(
            ZenvoNor.Model.Manager model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        // As in the other Disconnect overloads, no sequence number is given, and
                        // each listed policy produces one Delete against this manager's
                        // identifier.
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier);
                        dao.Delete(relation);
                    }
                }
            ));
        }

        /**
        *  @brief  対象グループに紐づくポリシーのすべてを取得します。
        *
        *  @param[in]  model  対象グループ
        *
        *  @return  ポリシーの列挙。
        */
        public IEnumerable<ZenvoNor.Model.Policy> Enumerate(
            ZenvoNor.Model.DiskArray model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Policy>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Disk arrays use the shared EnumerateByTargetId query, keyed by
                    // model.Identifier.
                    return ((TBL_PolicyTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                }
            ));
        }

        /**
         *  @brief  対象グループにポリシーを接続します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Connect(
            ZenvoNor.Model.DiskArray model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    // The sequence counter is local to this call: for two policies it yields 1 and
                    // 2, one Create each, in the order the list enumerates.
                    int seq = 1;
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier, seq);
                        dao.Create(relation);
                        seq++;
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループからポリシーを切り離します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Disconnect(
            ZenvoNor.Model.DiskArray model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        // Each relation is built from the policy identifier and the disk array
                        // identifier alone, and then passed to Delete.
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier);
                        dao.Delete(relation);
                    }
                }
            ));
        }

        /**
        *  @brief  対象グループに紐づくポリシーのすべてを取得します。
        *
        *  @param[in]  model  対象グループ
        *
        *  @return  ポリシーの列挙。
        */
        public IEnumerable<ZenvoNor.Model.Policy> Enumerate(
            ZenvoNor.Model.NetworkDevice model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Policy>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Network devices also go through EnumerateByTargetId. Enumerate(CustomObject)
                    // delegates here for custom objects of type NetworkDevice.
                    return ((TBL_PolicyTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                }
            ));
        }

        /**
         *  @brief  対象グループにポリシーを接続します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Connect(
            ZenvoNor.Model.NetworkDevice model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    // The numbering matches the other Connect overloads: it starts at 1 and
                    // increases by one per element, so the stored sequence mirrors the order of
                    // list.
                    int seq = 1;
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier, seq);
                        dao.Create(relation);
                        seq++;
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループからポリシーを切り離します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Disconnect(
            ZenvoNor.Model.NetworkDevice model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        // One Delete is made per policy, keyed by the policy and network device
                        // identifiers, with no sequence number.
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier);
                        dao.Delete(relation);
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループに紐づくポリシーのすべてを取得します。
         *
         *  @param[in]  model  対象グループ
         *
         *  @return  ポリシーの列挙。
         */
        public IEnumerable<ZenvoNor.Model.Policy> Enumerate(
            ZenvoNor.Model.CustomObject model)
        {
            // This check runs before the branch and outside any command, because the branch itself
            // reads model.IsXMLCreate and model.Type.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Objects with IsXMLCreate set are queried directly by their own identifier. All other
            // objects are looked up through the SrcDiskArray or SrcNetworkDevice they reference.
            if (model.IsXMLCreate)
            {
                return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Policy>(
                    () =>
                    {
                        return ((TBL_PolicyTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                    }
                ));
            }
            else
            {
                // The branch is chosen by Type. DiskArray delegates to Enumerate(SrcDiskArray) and
                // NetworkDevice to Enumerate(SrcNetworkDevice), while any other type returns null
                // instead of an empty sequence, so callers must test for null. A null source
                // object is caught by the delegated overload's own check.
                if (model.Type == IntegratedTopologyNodeType.DiskArray)
                    return this.Enumerate(model.SrcDiskArray);
                else if (model.Type == IntegratedTopologyNodeType.NetworkDevice)
                    return this.Enumerate(model.SrcNetworkDevice);
                else
                    return null;
            }
        }

        /**
         *  @brief  対象グループにポリシーを接続します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Connect(
            ZenvoNor.Model.CustomObject model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    // Relations are keyed by model.Identifier whatever the value of IsXMLCreate.
                    // Enumerate(CustomObject), however, reads by that identifier only when
                    // IsXMLCreate is true, and otherwise reads through the source object.
                    int seq = 1;
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier, seq);
                        dao.Create(relation);
                        seq++;
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループからポリシーを切り離します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Disconnect(
            ZenvoNor.Model.CustomObject model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        // Relations are deleted by the custom object's own identifier, again
                        // without regard to IsXMLCreate or Type.
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier);
                        dao.Delete(relation);
                    }
                }
            ));
        }


        /**
        *  @brief  対象グループに紐づくポリシーのすべてを取得します。
        *
        *  @param[in]  model  対象グループ
        *
        *  @return  ポリシーの列挙。
        */
        public IEnumerable<ZenvoNor.Model.Policy> Enumerate(
            ZenvoNor.Model.CustomObjectNode model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Policy>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Custom object nodes have no IsXMLCreate branch; they always query by their
                    // own identifier.
                    return ((TBL_PolicyTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                }
            ));
        }

        /**
         *  @brief  対象グループにポリシーを接続します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Connect(
            ZenvoNor.Model.CustomObjectNode model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    // Each call creates one relation per listed policy, numbered from 1 in list
                    // order, against the node's identifier.
                    int seq = 1;
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier, seq);
                        dao.Create(relation);
                        seq++;
                    }
                }
            ));
        }

        /**
         *  @brief  対象グループからポリシーを切り離します。
         *
         *  @param[in]  model  対象グループ
         *  @param[in]  list  ポリシーの列挙。
         */
        public void Disconnect(
            ZenvoNor.Model.CustomObjectNode model,
            IEnumerable<ZenvoNor.Model.Policy> list)
        {
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                    Dao.PolicyRelation dao = Session.GetDao<Dao.PolicyRelation>();
                    foreach (ZenvoNor.Model.Policy element in list)
                    {
                        // The relation carries only the two identifiers, so the sequence numbers
                        // stored by Connect play no part in finding what to delete.
                        ZenvoNor.Model.PolicyRelation relation = new ZenvoNor.Model.PolicyRelation(
                            element.Identifier, model.Identifier);
                        dao.Delete(relation);
                    }
                }
            ));
        }
    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
