/*
 * Manages network definitions and the records that depend on them. Delete removes, in order, the
 * network's group relations, VLAN definitions, IP address pools, resource assignment relations,
 * firewall settings, virtual tenant network setting and router definitions, and only then the
 * network row. Connect and Disconnect create or remove GroupRelation rows that tie a server group
 * to a network, either for one NIC or for a list of networks. The Enumerate methods are
 * null-checked calls into the table adapter. They list networks by group, by direct flag, by
 * tenant and pool type, by public system pool resources, by name or by device VLAN.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.NetworkTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
	/// <summary>
	/// ネットワーク定義情報をサポートする。
	/// </summary>
	public class Network : Element<ZenvoNor.Model.Network> {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="session"></param>
		internal Network(Transaction session) : base(session) {

			TableAdapter = session.GetAdapter<TBL_NetworkTableAdapter>();
		}

		/// <summary>
		/// オブジェクトの削除を行う。
		/// </summary>
		/// <param name="model"></param>
		public override void Delete(ZenvoNor.Model.Network model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			// Every dependent record is cleared inside this block before base.Delete removes the
			// network row.
			ModifyModel(delegate() {

				//
				//	グループとの接続定義情報をクリアする
				//
				GroupRelation relation = Session.GetDao<GroupRelation>();
				// Group relations are cleared by the network's Identifier alone, with no group
				// given.
				relation.DeleteRelated(model.Identifier);

				//
				//	VLAN定義情報をクリアする
				//
				VlanDefinition vlanManager = Session.GetDao<VlanDefinition>();
				IEnumerable<ZenvoNor.Model.VlanDefinition> vlanlist = vlanManager.Enumerate(model);
				// Each VLAN definition listed for the network is deleted through the VLAN DAO.
				foreach (ZenvoNor.Model.VlanDefinition def in vlanlist) {

					vlanManager.Delete(def);
				}

				//
				//	アドレスプール定義情報をクリアする
				//
				IpAddressPool ipManager = Session.GetDao<IpAddressPool>();
				foreach (ZenvoNor.Model.IpAddressPool pool in ipManager.Enumerate(model)) {

					ipManager.Delete(pool);
				}

				//
				//	リソース割当情報（用途）をクリアする
				//
				ResourceAssignmentRelation resourceRelation = Session.GetDao<ResourceAssignmentRelation>();
				// Resource assignment relations are also cleared by the network's Identifier
				// alone.
				resourceRelation.DeleteRelated(model.Identifier);

				// FW設定の削除
				DeleteFirewallSetting(model);

				// 仮想テナントネットワーク設定の削除
				DeleteVirtualTenantNetworkSetting(model);

				// ルータ定義情報の削除
				DeleteRouterDefinition(model);
			});

			//
			//	ネットワーク定義情報をクリアする
			//
			base.Delete(model);
		}

		/// <summary>
		/// サーバグループのネットワークリストを取得する。
		/// </summary>
		/// <param name="model">検索条件</param>
		/// <returns>取得結果一覧</returns>
		public IEnumerable<ZenvoNor.Model.Network> Enumerate(ZenvoNor.Model.ServerGroup model) {

			return this.EnumerateModel<ZenvoNor.Model.Network>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				return ((TBL_NetworkTableAdapter)TableAdapter).Enumerate(model);
			});
		}

		/// <summary>
		/// 直接接続しているネットワークを一覧で取得する。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.Network> EnumerateSpecifiedVlan(ZenvoNor.Model.ServerGroup model) {

			return this.EnumerateModel<ZenvoNor.Model.Network>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// Unlike Enumerate, this uses the adapter's EnumerateByDirectFlag query.
				return ((TBL_NetworkTableAdapter)TableAdapter).EnumerateByDirectFlag(model);
			});
		}

		/// <summary>
		/// 仮想ルータの網切断を行う。
		/// </summary>
		/// <param name="model"></param>
		public void Disconnect(ZenvoNor.Model.ServerGroup model, IEnumerable<ZenvoNor.Model.Network> list) {

			ModifyModel(delegate() {

				// The null checks run inside the delegate passed to ModifyModel, not before it.
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				GroupRelation dao = Session.GetDao<GroupRelation>();
				foreach (ZenvoNor.Model.Network network in list) {
					// The relation is built from the group and network ids only, with no NIC
					// number, unlike the per-NIC overload.
					ZenvoNor.Model.GroupRelation relation = new ZenvoNor.Model.GroupRelation(model.Identifier, network.Identifier);
					dao.Delete(relation);
				}
			});
		}

		/// <summary>
		/// 仮想ルータの網切断を行う。
		/// </summary>
		/// <param name="group"></param>
		/// <param name="network"></param>
		public void Disconnect(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.Network network, int nicNumber) {

			ModifyModel(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
				Utility.ThrowNullException(Utility.GetMethodName(), network, "network");

				GroupRelation dao = Session.GetDao<GroupRelation>();
				// The delete names the group, the network and one NIC number.
				dao.Delete(group.Identifier, network.Identifier, nicNumber);
			});
		}

		/// <summary>
		/// 仮想ルータの網接続を行う。
		/// </summary>
		/// <param name="group"></param>
		/// <param name="network"></param>
		public void Connect(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.Network network, int nicNumber, Boolean tagType) {

			ModifyModel(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
				Utility.ThrowNullException(Utility.GetMethodName(), network, "network");

				GroupRelation dao = Session.GetDao<GroupRelation>();
				// The new relation records group, network, NIC number and tag type; nothing here
				// checks for an existing relation with the same values.
				ZenvoNor.Model.GroupRelation relation = new ZenvoNor.Model.GroupRelation(group.Identifier, network.Identifier, nicNumber, tagType);
				dao.Create(relation);
			});
		}

		/// <summary>
		/// テナントネットワークリストを取得する。
		/// </summary>
		/// <param name="tenant">検索条件</param>
		/// <returns>取得結果一覧</returns>
		public IEnumerable<ZenvoNor.Model.Network> EnumerateInTenant(ZenvoNor.Model.ServerGroup tenant, ResourcePoolType type) {

			return this.EnumerateModel<ZenvoNor.Model.Network>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), tenant, "tenant");
				// The tenant is null-checked, but the pool type is passed through as given.
				return ((TBL_NetworkTableAdapter)TableAdapter).EnumerateInTenant(tenant, type);
			});
		}

		/// <summary>
		/// システムプールの公開リソースリストを取得する。
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.Network> EnumeratePublicResource() {
			return this.EnumerateModel<ZenvoNor.Model.Network>(delegate() {
				// This takes no argument, so there is nothing to null-check.
				return ((TBL_NetworkTableAdapter)TableAdapter).EnumeratePublicResource();
			});
		}

		internal IEnumerable<ZenvoNor.Model.Network> EnumerateByName(string name) {
			return this.EnumerateModel<ZenvoNor.Model.Network>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), name, "name");
				return ((TBL_NetworkTableAdapter)TableAdapter).EnumerateByName(name);
			});
		}

		internal IEnumerable<ZenvoNor.Model.Network> EnumerateByDeviceVlan(ZenvoNor.Model.DeviceVlan model) {

			return this.EnumerateModel<ZenvoNor.Model.Network>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// The whole device VLAN model is handed to the adapter.
				return ((TBL_NetworkTableAdapter)TableAdapter).EnumerateByDeviceVlan(model);
			});
		}

		/// <summary>
		/// FW設定の削除を行う。
		/// </summary>
		/// <param name="model"></param>
		private void DeleteFirewallSetting(ZenvoNor.Model.Network model)
		{
			FirewallSetting dao = Session.GetDao<FirewallSetting>();
			// Every firewall setting the DAO lists for the network is deleted one by one.
			foreach (ZenvoNor.Model.FirewallSetting def in dao.Enumerate(model))
			{
				dao.Delete(def);
			}
		}

		/// <summary>
		/// 仮想テナントネットワーク設定の削除を行う。
		/// </summary>
		/// <param name="model"></param>
		private void DeleteVirtualTenantNetworkSetting(ZenvoNor.Model.Network model)
		{
			VirtualTenantNetworkSetting dao = Session.GetDao<VirtualTenantNetworkSetting>();
			// One virtual tenant network setting is read for the network; a null result means
			// there is nothing to delete.
			ZenvoNor.Model.VirtualTenantNetworkSetting setting = dao.Read(model);
			if (setting != null)
			{
				dao.Delete(setting);
			}
		}

		/// <summary>
		/// ルータ定義情報の削除を行う。
		/// </summary>
		/// <param name="model"></param>
		private void DeleteRouterDefinition(ZenvoNor.Model.Network model)
		{
			RouterDefinition dao = Session.GetDao<RouterDefinition>();
			// Router definitions are found by the network's Identifier used as their parent id.
			foreach (ZenvoNor.Model.RouterDefinition routerDefinition in dao.EnumerateByParentId(model.Identifier))
			{
				dao.Delete(routerDefinition);
			}
		}
	}
}
