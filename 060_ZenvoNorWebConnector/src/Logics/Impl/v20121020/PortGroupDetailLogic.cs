/*
 * Builds port group responses from a VlanDetail in two forms. PortGroupDetail carries the device
 * VLAN's name, the switch name and the VLAN id. PortGroupDetail2 carries the same fields through
 * SetBasicProperties, plus the logical network's name and the group path of its tenant. The
 * transaction passed in is used only for the group lookup; both types are made through virtual
 * factories.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Models.Common.v20121020;

using VlanDetail = ZenvoNor.UniversalConnector.VlanDetail;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /{network-path}/port-groups/{name}に使用するビジネスロジック
	/// </summary>
	internal class PortGroupDetailLogic : LogicBase, ILogic
	{
		/// <summary>
		/// PortGroupDetailをCMDBモデルから生成する
		/// </summary>
		/// <param name="session"></param>
		/// <param name="vlan"></param>
		/// <returns></returns>
		public virtual PortGroupDetail CreatePortGroupDetailFromCmdbModel( Transaction session, VlanDetail vlan )
		{
			var r = CreatePortGroupDetail();

			// Detail and Detail2 share this step, so any change to the common fields belongs in
			// SetBasicProperties.
			SetBasicProperties( session, r, vlan );

			return r;
		}

		/// <summary>
		/// PortGroupDetail2をCMDBモデルから生成する
		/// </summary>
		/// <param name="session"></param>
		/// <param name="vlan"></param>
		/// <returns></returns>
		public virtual PortGroupDetail2 CreatePortGroupDetail2FromCmdbModel( Transaction session, VlanDetail vlan )
		{
			var r = CreatePortGroupDetail2();

			SetBasicProperties( session, r, vlan );

			// A VLAN without a network leaves LogicalNetwork and Group at their defaults.
			if ( vlan.Network != null )
			{
				IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
				r.LogicalNetwork = vlan.Network.Name;
				// The group path is resolved from the network's tenant id within the caller's
				// transaction.
				r.Group = groupLogic.GetGroupFullPathByTenantId( session, vlan.Network.TenantId );
			}

			return r;
		}

		/// <summary>
		/// PortGroupDetailの基本プロパティを設定する
		/// </summary>
		/// <param name="session"></param>
		/// <param name="r"></param>
		/// <param name="vlan"></param>
		internal virtual void SetBasicProperties( Transaction session, PortGroupDetail r, VlanDetail vlan )
		{
			INetworkLogic netLogic = LogicFactory.Get<INetworkLogic>();
			r.Name = vlan.DeviceVlan.Name;
			r.Switch = vlan.SwitchName;
			// The VLAN id is computed by the network logic from the device VLAN.
			r.VLANID = netLogic.GetVlanId( vlan.DeviceVlan );
		}

		/// <summary>
		/// PortGroupDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual PortGroupDetail CreatePortGroupDetail()
		{
			return new PortGroupDetail();
		}

		/// <summary>
		/// PortGroupDetail2を生成する
		/// </summary>
		/// <returns></returns>
		internal virtual PortGroupDetail2 CreatePortGroupDetail2()
		{
			return new PortGroupDetail2();
		}
	}
}
