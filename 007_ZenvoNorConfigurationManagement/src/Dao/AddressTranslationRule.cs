/*
 * Stores address translation rules and their links to network devices. Rules are listed by network
 * device or by network, and the adapter receives the whole model. Connect adds one
 * NetworkDeviceRelation row per rule for a device. Delete removes every NetworkDeviceRelation row
 * referring to the rule before the rule row is deleted through Element.Delete. Relation work goes
 * through the session's NetworkDeviceRelation DAO, fetched again on each call.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.AddressTranslationRuleTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// アドレス変換ルール のデータアクセスを行うクラスです
    /// </summary>
    public class AddressTranslationRule : Element<ZenvoNor.Model.AddressTranslationRule>
    {
        #region Constructor & Initialize
        internal AddressTranslationRule(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_AddressTranslationRuleTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// 永続化要素から削除します
        /// </summary>
        /// <param name="model">削除するオブジェクト</param>
        public override void Delete(ZenvoNor.Model.AddressTranslationRule model)
        {
            // The model is checked before the cleanup, because the delegate reads
            // model.Identifier.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(delegate()
            {
                // ネットワークデバイスの参照を削除するので最初に削除する
                DeleteNetworkDeviceRelation(model);
            });

            // The rule row, its extended parameters, custom properties, tags and role references
            // are removed by Element.Delete only after its device links are gone.
            base.Delete(model);
        }

        /// <summary>
        /// networkDeviceIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.AddressTranslationRule> Enumerate(ZenvoNor.Model.NetworkDevice model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The whole device model is passed; which adapter query runs is chosen by the
                // overload for the model's type.
                return ((TBL_AddressTranslationRuleTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// networkIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.AddressTranslationRule> Enumerate(ZenvoNor.Model.Network model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same as the device overload, but with the network model, so the adapter's
                // network overload is taken.
                return ((TBL_AddressTranslationRuleTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 指定したオブジェクトに対して、 アドレス変換ルールを結び付けます
        /// </summary>
        /// <param name="model">対象のオブジェクト</param>
        /// <param name="list">一緒に操作するオブジェクトのリスト</param>
        public void Connect(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.AddressTranslationRule> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                // Both arguments are checked inside the delegate, so a null fails when ModifyModel
                // runs it, before any relation is created.
                CreateNetworkDeviceRelation(model, list);
            }); 
        }

        /// <summary>
        /// Creates one relation per rule, pairing the device's Identifier with the rule's
        /// Identifier. For example, two rules give (device, rule1) and (device, rule2), and an
        /// empty list creates none. There are no null checks here, so a caller must check first, as
        /// Connect does.
        /// </summary>
        private void CreateNetworkDeviceRelation(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.AddressTranslationRule> list)
        {
            NetworkDeviceRelation networkRelationDao = Session.GetDao<NetworkDeviceRelation>();
            foreach (var item in list)
            {
                var relation = new ZenvoNor.Model.NetworkDeviceRelation(model.Identifier, item.Identifier);
                networkRelationDao.Create(relation);
            }
        }

        /// <summary>
        /// DeleteRelated receives the rule's Identifier, so every device link that refers to this
        /// rule is removed.
        /// </summary>
        private void DeleteNetworkDeviceRelation(ZenvoNor.Model.AddressTranslationRule model)
        {
            NetworkDeviceRelation networkRelationDao = Session.GetDao<NetworkDeviceRelation>();
            networkRelationDao.DeleteRelated(model.Identifier);
        }
        #endregion
    }
}
