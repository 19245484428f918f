/*
 * Stores Acls and the links between an Acl and the network elements it applies to. Listing goes
 * through TBL_AclTableAdapter by target id, the same way for network devices, ports, VLANs and
 * link aggregations. Connect and Disconnect for each of these target kinds funnel into ConnectAcl
 * or DisconnectAcl, which add or remove one AclRelation row per Acl through the session's
 * AclRelation DAO. Delete first clears the relations and access controls that refer to the Acl,
 * and only then removes the Acl row through the base class.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.AclRelationTableAdapters;
using ZenvoNor.ConfigurationManagement.Adapter.AclTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Acl のデータアクセスを行うクラスです
    /// </summary>
    public class Acl : Element<ZenvoNor.Model.Acl>
    {
        #region Constructor & Initialize
        internal Acl(Transaction session)
            : base(session)
        {
            // Later queries cast TableAdapter back to TBL_AclTableAdapter to reach its target-id
            // query.
            TableAdapter = session.GetAdapter<TBL_AclTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// 永続化要素から削除します
        /// </summary>
        /// <param name="model">削除するオブジェクト</param>
        public override void Delete(ZenvoNor.Model.Acl model)
        {
            // The model is checked before the cleanup delegate starts, because the delegate reads
            // model.Identifier.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // 参照の削除を行う
            ModifyModel(delegate()
            {
                // AclRelation.DeleteRelated deletes by Acl id and by target id with the same
                // value, so every link row naming this Acl's Identifier on either side goes.
                AclRelation aclRelationDao = this.Session.GetDao<AclRelation>();
                aclRelationDao.DeleteRelated(model.Identifier);

                AccessControl accessControlDao = this.Session.GetDao<AccessControl>();
                // Each access control is deleted one by one through its own DAO, so Element.Delete
                // also clears its extended parameters, custom properties, tags and role
                // references; an Acl without access controls skips the loop.
                foreach (ZenvoNor.Model.AccessControl accessControlModel in accessControlDao.Enumerate(model))
                {
                    accessControlDao.Delete(accessControlModel);
                }
            });
            // The Acl row itself is removed last, after its dependents, and Element.Delete then
            // clears the Acl's own extended parameters, custom properties, tags and role
            // references.
            base.Delete(model);
        }

        /// <summary>
        /// networkDeviceIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.Acl> Enumerate(ZenvoNor.Model.NetworkDevice model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the device's Identifier is passed, matched against the target-id column.
                return ((TBL_AclTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// portIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.Acl> Enumerate(ZenvoNor.Model.DevicePort model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The port's Identifier goes to the same target-id query, so the four Enumerate
                // overloads differ only in the model type they accept.
                return ((TBL_AclTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// vlanPortIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.Acl> Enumerate(ZenvoNor.Model.DeviceVlan model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same target-id lookup, keyed on the VLAN's Identifier.
                return ((TBL_AclTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// lagPortIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.Acl> Enumerate(ZenvoNor.Model.LinkAggregation model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same target-id lookup, keyed on the link aggregation's Identifier.
                return ((TBL_AclTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclを結び付けます
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Connect(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            // Each typed Connect and Disconnect overload just forwards to the generic helper, so
            // the overloads only limit which model types can be linked.
            ConnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclの結び付きを解除します
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Disconnect(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            DisconnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclを結び付けます
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Connect(ZenvoNor.Model.DevicePort model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            ConnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclの結び付きを解除します
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Disconnect(ZenvoNor.Model.DevicePort model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            DisconnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclを結び付けます
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Connect(ZenvoNor.Model.DeviceVlan model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            ConnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclの結び付きを解除します
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Disconnect(ZenvoNor.Model.DeviceVlan model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            DisconnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclを結び付けます
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Connect(ZenvoNor.Model.LinkAggregation model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            ConnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 Aclの結び付きを解除します
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Disconnect(ZenvoNor.Model.LinkAggregation model, IEnumerable<ZenvoNor.Model.Acl> list)
        {
            DisconnectAcl(model, list);
        }

        /// <summary>
        /// 指定したオブジェクトに、Aclを結びつけます
        /// </summary>
        /// <typeparam name="T">ConfigurationManagement.Model.ModelBaseを継承する型</typeparam>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        private void ConnectAcl<T>(T model, IEnumerable<ZenvoNor.Model.Acl> list)
            where T : ModelBase
        {
            // The null checks, DAO lookup and all relation inserts run inside one delegate handed
            // to ModifyModel.
            ModifyModel(delegate()
            {
                // Both arguments are checked inside the delegate, so nulls are reported when
                // ModifyModel invokes it, before any row is created.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                AclRelation aclRelationDao = this.Session.GetDao<AclRelation>();
                // Every relation row pairs an Acl's Identifier with this single target ElementId.
                System.Guid targetId = model.ElementId;
                // Example: connecting a port with three Acls creates three AclRelation rows, each
                // (aclIdentifier, portElementId); an empty list creates none.
                foreach (ZenvoNor.Model.Acl aclModel in list)
                {
                    ZenvoNor.Model.AclRelation aclRelationModel = new ZenvoNor.Model.AclRelation(aclModel.Identifier, targetId);
                    aclRelationDao.Create(aclRelationModel);
                }
            });
        }

        /// <summary>
        /// 指定したオブジェクトの、Aclの結びつきを解除します
        /// </summary>
        /// <typeparam name="T">ConfigurationManagement.Model.ModelBaseを継承する型</typeparam>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        private void DisconnectAcl<T>(T model, IEnumerable<ZenvoNor.Model.Acl> list)
            where T : ModelBase
        {
            // Mirrors ConnectAcl: the same checks run inside ModifyModel, and the same key pair is
            // built for each Acl so that the matching row can be deleted.
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                AclRelation aclRelationDao = this.Session.GetDao<AclRelation>();
                System.Guid targetId = model.ElementId;
                foreach (ZenvoNor.Model.Acl aclModel in list)
                {
                    // This relation object serves only as a key; Relation.Delete passes it to the
                    // adapter to remove the row with the same Acl and target pair.
                    ZenvoNor.Model.AclRelation aclRelationModel = new ZenvoNor.Model.AclRelation(aclModel.Identifier, targetId);
                    aclRelationDao.Delete(aclRelationModel);
                }
            });
        }
        #endregion
    }
}
