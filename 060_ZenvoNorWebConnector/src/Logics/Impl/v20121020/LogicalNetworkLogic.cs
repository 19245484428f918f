/*
 * Extends the v20120304 logical-network logic to build this version's response.
 * CreateLogicalNetwork supplies the new response type. SetData sets Scope on any v20121020
 * response and, when the object is the v20121020 LogicalNetwork, adds a port group built from the
 * inherited VlanDefinition and the first IPv4 address pool from NetworkSetting.
 * SetPortGroupDetailData and SetIPAddressPoolData are empty hooks that run after the common
 * fields, so a later version can add its own values.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Logics.Impl.v20120304;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Base;
using ZenvoNor.WebConnector.Models.Common.v20120304;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using LogicalNetworkBase = ZenvoNor.WebConnector.Models.Responses.v20120304.LogicalNetworkBase;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /{network-path}に使用するビジネスロジック
	/// </summary>
	public class LogicalNetworkLogic : v20120304.LogicalNetworkLogic
	{
		/// <summary>
		/// LogicalNetworkを生成する
		/// </summary>
		/// <returns></returns>
		internal override LogicalNetworkBase CreateLogicalNetwork()
		{
			// SetData's type check matches this type, so the port group and address pool are
			// filled only for objects created here or derived from it.
			return new Models.Responses.v20121020.LogicalNetwork();
		}

		/// <summary>
		/// The scope, the port group of the VLAN definition and the IPv4 address pool.
		/// </summary>
		internal override void SetData( LogicalNetworkBase r )
		{
			( (Models.Responses.v20121020.LogicalNetworkBase)r ).Scope = ( (WebLogicalNetworkScope)NetworkSetting.Network.ResourcePoolType ).ToString();
			// The as-check lets a response that derives only from the base class still receive its
			// Scope while skipping the extra fields.
			var x = r as Models.Responses.v20121020.LogicalNetwork;
			if ( x != null )
			{
				x.PortGroup = CreatePortGroupDetailFromCmdbModel();
				// Only the first IPv4 pool is used; when no pool has IPv4, null is passed and
				// IPAddressPool ends up null.
				x.IPAddressPool = CreateIPAddressPoolFromCmdbModel( NetworkSetting.IpAddressPools.FirstOrDefault( e => e.IpVersion == IpVersionType.IPv4 ) );
			}
		}

		/// <summary>
		/// The port group of the logical network's VLAN definition; null when it has none.
		/// </summary>
		internal PortGroupDetail CreatePortGroupDetailFromCmdbModel()
		{
			// A logical network without a VLAN definition has no port group in the response.
			if ( VlanDefinition == null )
			{
				return null;
			}
			var r = CreatePortGroupDetail();
			r.Name = VlanDefinition.Name;
			r.Switch = VlanDefinition.SwitchName;
			// The VLAN id is computed by NetworkLogic from the definition, not copied from a
			// field.
			r.VLANID = NetworkLogic.GetVlanId( VlanDefinition );
			SetPortGroupDetailData( r, VlanDefinition );
			return r;
		}

		internal IPAddressPool CreateIPAddressPoolFromCmdbModel( IpAddressPool pool )
		{
			// A missing pool yields no IPAddressPool object at all.
			if ( pool == null )
			{
				return null;
			}
			var r = CreateIPAddressPool();
			r.SubnetMask = pool.SubnetMask.SafeToString();
			r.DefaultGateway = pool.Gateway.SafeToString();
			// The collection is always created, so a pool without ranges gives an empty Ranges
			// rather than null.
			r.Ranges = new IPAddressRanges();
			foreach ( var range in pool.IpAddressRanges.AsSafeEnumerable() )
			{
				// ExcludedAddress is true only when the range type is exactly None, and
				// ManagementLan when the Monitoring flag is set. For example, a Monitoring range
				// gives false and true, and a None range gives true and false.
				r.Ranges.Add( new IPAddressRange
				{
					Name = range.Name,
					StartAddress = range.StartAddress.SafeToString(),
					EndAddress = range.EndAddress.SafeToString(),
					PublicStartAddress = range.PublicStartAddress.SafeToString(),
					PublicEndAddress = range.PublicEndAddress.SafeToString(),
					ExcludedAddress = range.Type == IpAddressRangeType.None,
					ManagementLan = range.Type.IsSet( IpAddressRangeType.Monitoring ),
				} );
			}
			// The version hook runs after the ranges are filled.
			SetIPAddressPoolData( r, pool );
			return r;
		}

		/// <summary>
		/// IPAddressPool固有の値を設定する
		/// </summary>
		internal virtual void SetIPAddressPoolData( IPAddressPool r, IpAddressPool pool )
		{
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
		/// PortGroupDetail固有の値を設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vlan"></param>
		internal virtual void SetPortGroupDetailData( PortGroupDetail r, VlanDefinition vlan )
		{
		}

		/// <summary>
		/// IPAddressPoolを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual IPAddressPool CreateIPAddressPool()
		{
			return new IPAddressPool();
		}
	}
}
