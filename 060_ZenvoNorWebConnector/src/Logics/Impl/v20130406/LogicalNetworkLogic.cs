/*
 * Extends the v20121020 logical-network logic for this version's response. SetData first runs the
 * base version, which sets Scope. Then, for this version's LogicalNetwork, it fills the port
 * group, the first IPv4 address pool and a firewall setting. The firewall setting is built from
 * the network's first FirewallSetting, with its rules flattened across profiles in Number order.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Logics.Impl.v20130406
{
	using FirewallSetting = ZenvoNor.WebConnector.Models.Common.v20130406.FirewallSetting;
	using PacketFilteringRule = ZenvoNor.WebConnector.Models.Common.v20130406.PacketFilteringRule;
	using PacketFilteringRules = ZenvoNor.WebConnector.Models.Common.v20130406.PacketFilteringRules;

	/// <summary>
	/// /{network-path}に使用するビジネスロジック
	/// </summary>
	public class LogicalNetworkLogic : v20121020.LogicalNetworkLogic
	{
		/// <summary>
		/// LogicalNetworkを生成する
		/// </summary>
		/// <returns></returns>
		internal override LogicalNetworkBase CreateLogicalNetwork()
		{
			return new Models.Responses.v20130406.LogicalNetwork();
		}

		/// <summary>
		/// This version's response adds the firewall setting.
		/// </summary>
		internal override void SetData( LogicalNetworkBase r )
		{
			// The base method sets Scope, and fills the port group and pool only for its own
			// LogicalNetwork type; the lines below fill them for this version's type.
			base.SetData( r );
			var x = r as Models.Responses.v20130406.LogicalNetwork;
			if ( x != null )
			{
				x.PortGroup = CreatePortGroupDetailFromCmdbModel();
				x.IPAddressPool = CreateIPAddressPoolFromCmdbModel( NetworkSetting.IpAddressPools.FirstOrDefault( e => e.IpVersion == IpVersionType.IPv4 ) );
				x.FirewallSetting = CreateFirewallSettingFromCmdbModel();
			}
		}

		/// <summary>
		/// The logical network's (first) firewall setting with its packet filtering rules; null when none.
		/// </summary>
		internal FirewallSetting CreateFirewallSettingFromCmdbModel()
		{
			// Only the first firewall setting is reported; with none, the response carries no
			// FirewallSetting.
			var setting = NetworkSetting.FirewallSettings.FirstOrDefault();
			if ( setting == null )
			{
				return null;
			}
			var rules = new PacketFilteringRules();
			// Profiles are sorted by Number ascending and their rules kept in stored order. For
			// example, profile 2 with rules a and b and profile 1 with rule c give the list c, a,
			// b.
			foreach ( var packet in setting.FirewallProfiles.OrderBy( e => e.Number ).SelectMany( e => e.PacketFilteringProfiles ) )
			{
				// Protocol and Action are sent as the names their values give through ToString.
				rules.Add( new PacketFilteringRule
				{
					Protocol = packet.Protocol.ToString(),
					SourceIPAddress = packet.SourceIpAddress,
					SourcePort = packet.SourcePort,
					DestinationIPAddress = packet.DestinationIpAddress,
					DestinationPort = packet.DestinationPort,
					Action = packet.Handling.ToString(),
				} );
			}
			return new FirewallSetting
			{
				Firewall = setting.FirewallName,
				AddressTranslation = setting.AddressTranslationFlag,
				PacketFilteringRules = rules,
			};
		}
	}
}
