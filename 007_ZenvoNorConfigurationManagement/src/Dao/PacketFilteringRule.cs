/*
 * Reads packet filtering rules by network device or by network, links rules to a network device,
 * and deletes a rule after removing its device links. Each link is a NetworkDeviceRelation row
 * built from the device identifier and the rule identifier, written through that DAO from the same
 * session. Delete clears a rule's links before the inherited Delete removes the rule itself.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// ---------------------------------------------
    /// <summary>
    /// パケットフィルタリングプロファイル
    /// </summary>
    public class PacketFilteringRule : Element<Model.PacketFilteringRule>
    {
        internal PacketFilteringRule(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.PacketFilteringRuleTableAdapters.TBL_PacketFilteringRuleTableAdapter>();
        }

        /// <summary>
        /// 削除する（継承）
        /// </summary>
        public override void Delete(ZenvoNor.Model.PacketFilteringRule model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // The relation cleanup runs inside ModifyModel and base.Delete runs after it, so the
            // device links are gone before the rule row is deleted.
            ModifyModel(
                 () =>
                 {
                     // 指定のパケットフィルタリングプロファイル情報とネットワーク機器(スイッチ)との関連を消す。
                     DeleteNetworkDeviceRelation(model);
                 }
            );

            base.Delete(model);
        }

		/// <summary>
		/// パケットフィルタプロファイル情報一覧を取得する。
		/// ネットワーク機器(スイッチ)
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PacketFilteringRule> Enumerate(ZenvoNor.Model.NetworkDevice model)
		{
			return EnumerateModel<Model.PacketFilteringRule>(
				() =>
				{
					Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
					return ((Adapter.PacketFilteringRuleTableAdapters.TBL_PacketFilteringRuleTableAdapter)TableAdapter).Enumerate(model);
				});
		}
        /// <summary>
        /// パケットフィルタプロファイル情報一覧を取得する。
        /// </summary>
        public IEnumerable<ZenvoNor.Model.PacketFilteringRule> Enumerate(ZenvoNor.Model.Network model)
        {
            return EnumerateModel<Model.PacketFilteringRule>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((Adapter.PacketFilteringRuleTableAdapters.TBL_PacketFilteringRuleTableAdapter)TableAdapter).Enumerate(model);
                });
        }
        /// <summary>
        /// 指定のネットワーク機器(スイッチ)に指定のパケットフィルタリング情報の関連付けを登録する。
        /// </summary>
        public void Connect(ZenvoNor.Model.NetworkDevice model, IEnumerable<ZenvoNor.Model.PacketFilteringRule> list)
        {
            // Both arguments are checked inside the delegate, before any relation is created.
            ModifyModel(
                 () =>
                 {
                     Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                     Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                     CreateNetworkDeviceRelation(model, list);
                 }
            );
        }

        /// <summary>
        /// 指定のパケットフィルタリングプロファイル情報とネットワーク機器(スイッチ)との関連を登録する
        /// </summary>
        private void CreateNetworkDeviceRelation(Model.NetworkDevice model, IEnumerable<Model.PacketFilteringRule> list)
        {
            var dao_device_relation = Session.GetDao<NetworkDeviceRelation>();
            Model.NetworkDeviceRelation relation;
            // One relation is created for each rule in the list; an empty list creates nothing,
            // and the list is walked once.
            foreach (var item in list)
            {
                // The device identifier goes first and the rule identifier second; for example,
                // device D with rules R1 and R2 yields the pairs (D, R1) and (D, R2).
                relation = new Model.NetworkDeviceRelation(model.Identifier, item.Identifier);
                dao_device_relation.Create(relation);
            }
        }

        /// <summary>
        /// 指定のパケットフィルタリングプロファイル情報とネットワーク機器(スイッチ)との関連を消す
        /// </summary>
        private void DeleteNetworkDeviceRelation(Model.PacketFilteringRule model)
        {
            var dao_device_relation = Session.GetDao<NetworkDeviceRelation>();
            // Links are removed by the rule identifier alone; NetworkDeviceRelation.DeleteRelated
            // decides which rows match.
            dao_device_relation.DeleteRelated(model.Identifier);
        }
    }
}
