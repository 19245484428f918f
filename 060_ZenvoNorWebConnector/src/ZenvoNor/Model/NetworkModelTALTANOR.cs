/*
 * Defines serializable network-configuration records: firewall profiles and their packet-filtering
 * rules, IP address pools and ranges, routers and routes, tenant networks and bridges, VLAN and
 * overlay settings, logical devices and feature-support entries. Each class derives from ModelBase
 * and opts properties into data-contract serialization one by one with DataMember, so only marked
 * properties travel. Records link in two ways: a parent holds an array of children, and a child
 * carries the parent's Guid, as a filtering rule does with FirewallProfileId and a range does with
 * IpAddressPoolId. Nothing here checks that the two links agree, so whoever builds the objects
 * must keep them in step.
 */
using System;
using System.Runtime.Serialization;
using System.Net;
using ZenvoNor;

namespace ZenvoNor.Model
{
	#region 【TALTANOR-CMN-08】NetworkModel/Model/FirewallProfile

	/// <summary>
	/// Firewall profile that can be set in a system
	/// </summary>
	[DataContract]
	public class FirewallProfile : ModelBase
	{
		/// <summary>
		/// With no Name argument on DataMember, the serialized member name is the property name, so
		/// renaming any property in these classes changes the contract that existing peers read and
		/// write.
		/// </summary>
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public bool DirectFlag { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// An unset int serializes as 0, so a sender that never assigns Number still sends 0 rather
		/// than leaving the member out.
		/// </summary>
		[DataMember]
		public int Number { get; set; }
		/// <summary>
		/// Child rules of this profile. The array is null until assigned, which differs from an
		/// empty array, so readers must handle both; each rule points back here through its
		/// FirewallProfileId.
		/// </summary>
		[DataMember]
		public PacketFilteringProfile[] PacketFilteringProfiles { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-07】NetworkModel/Model/PacketFilteringProfile

	/// <summary>
	/// 【TALTANOR-CMN-07】
	/// NetworkModel/Model/PacketFilteringProfile
	/// 	協定/Parameter: Edit
	/// </summary>
	/// <remarks>
	/// Packet filtering rule of a firewall profile
	/// </remarks>
	[DataContract]
	public class PacketFilteringProfile : ModelBase
	{
		/// <summary>
		/// Source and destination addresses are plain strings, not IPAddress, so nothing parses or
		/// checks their format when they are set or serialized.
		/// </summary>
		[DataMember]
		public string DestinationIpAddress { get; set; }
		/// <summary>
		/// TCP and UDP ports run from 0 to 65535, so any real port fits in this int; the type
		/// itself puts no bound on the value.
		/// </summary>
		[DataMember]
		public int DestinationPort { get; set; }
		/// <summary>
		/// Back-link to the owning FirewallProfile's Identifier; it is Guid.Empty when never set.
		/// </summary>
		[DataMember]
		public Guid FirewallProfileId { get; set; }
		/// <summary>
		/// An unset enum property holds its zero value, which is what gets serialized if the sender
		/// skips it.
		/// </summary>
		[DataMember]
		public TrafficHandlingType Handling { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public IpVersionType IpVersion { get; set; }
		[DataMember]
		public int Number { get; set; }
		[DataMember]
		public ZenvoNor.ProtocolType Protocol { get; set; }
		[DataMember]
		public string SourceIpAddress { get; set; }
		[DataMember]
		public int SourcePort { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-06】NetworkModel/Model/Pool

	/// <summary>
	/// 【TALTANOR-CMN-06】
	/// NetworkModel/Model/Pool
	/// 	協定/Parameter: IpAddressPool
	/// </summary>
	/// <remarks>
	/// Ip address pool
	/// </remarks>
	[DataContract]
	public class IpAddressPool : ModelBase
	{
		[DataMember]
		public ResourceAssignment Assignment { get; set; }
		[DataMember]
		public System.Net.IPAddress Gateway { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		/// <summary>
		/// Ranges listed here carry this pool's Identifier in their IpAddressPoolId, which gives
		/// the same parent-child link from both sides.
		/// </summary>
		[DataMember]
		public IpAddressRange[] IpAddressRanges { get; set; }
		/// <summary>
		/// IPAddress values already carry an address family, and this version flag is stored apart
		/// from them, so the two can differ if filled inconsistently.
		/// </summary>
		[DataMember]
		public IpVersionType IpVersion { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Guid NetworkId { get; set; }
		[DataMember]
		public System.Net.IPAddress SubnetMask { get; set; }
		[DataMember]
		public int SubnetPrefixLength { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-05】NetworkModel/Model/IpRange

	/// <summary>
	/// 【TALTANOR-CMN-05】
	/// NetworkModel/Model/IpRange
	/// 	協定/Parameter: IpAddressRange
	/// </summary>
	/// <remarks>
	/// IP address range of IP address pool
	/// </remarks>
	[DataContract]
	public class IpAddressRange : ModelBase
	{
		[DataMember]
		public System.Net.IPAddress EndAddress { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public Guid IpAddressPoolId { get; set; }
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// A second address pair kept beside StartAddress and EndAddress; the class sets no
		/// relation between the two pairs.
		/// </summary>
		[DataMember]
		public System.Net.IPAddress PublicEndAddress { get; set; }
		[DataMember]
		public System.Net.IPAddress PublicStartAddress { get; set; }
		[DataMember]
		public System.Net.IPAddress StartAddress { get; set; }
		[DataMember]
		public IpAddressRangeType Type { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-22】NetworkModel/Model/Router

	/// <summary>
	/// Router information defined in the system
	/// </summary>
	[DataContract]
	public class RouterDefinition : ModelBase
	{
		[DataMember]
		public System.Net.IPAddress DefaultGateway { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		/// <summary>
		/// Interfaces are embedded as full NetworkProfile objects, so they serialize nested inside
		/// the router, not as references.
		/// </summary>
		[DataMember]
		public NetworkProfile[] InterfaceList { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Guid ParentId { get; set; }
		/// <summary>
		/// Each route in this list also carries a ParentId, which should match this router's
		/// Identifier to keep both links consistent.
		/// </summary>
		[DataMember]
		public RoutingDefinition[] RoutingList { get; set; }
	}
	#endregion


	#region 【TALTANOR_CMN_23】NetworkModel/Model/Routing

	/// <summary>
	/// Routing information defined in the system
	/// </summary>
	[DataContract]
	public class RoutingDefinition : ModelBase
	{
		[DataMember]
		public System.Net.IPAddress DestinationAddress { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public int Metric { get; set; }
		[DataMember]
		public System.Net.IPAddress Netmask { get; set; }
		[DataMember]
		public System.Net.IPAddress NextHopAddress { get; set; }
		[DataMember]
		public Guid ParentId { get; set; }
		[DataMember]
		public System.Net.IPAddress SourceAddress { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-12】NetworkModel/Model/Tenant

	/// <summary>
	/// 【TALTANOR-CMN-12】
	/// NetworkModel/Model/Tenant
	/// 	協定/Parameter: VirtualTenantNetworkSetting
	/// </summary>
	/// <remarks>
	/// Information of virtual tenant network established for virtual device Network
	/// </remarks>
	[DataContract]
	public class VirtualTenantNetworkSetting : ModelBase
	{
		/// <summary>
		/// ControllerId and ControllerName are stored side by side; nothing here keeps the name in
		/// step with the id.
		/// </summary>
		[DataMember]
		public Guid ControllerId { get; set; }
		[DataMember]
		public string ControllerName { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public Guid NetworkId { get; set; }
		/// <summary>
		/// Each bridge names its owner through VirtualTenantNetworkDefinitionId rather than a
		/// property called after this class.
		/// </summary>
		[DataMember]
		public VirtualBridgeDefinition[] VirtualBridgeDefinitions { get; set; }
		[DataMember]
		public string VirtualTenantNetworkName { get; set; }
	}
	#endregion



	#region 【TALTANOR-CMN-14】NetworkModel/Model/TenantNetwork

	/// <summary>
	/// 【TALTANOR-CMN-14】
	/// NetworkModel/Model/TenantNetwork
	/// 	協定/Parameter: VirtualBridgeDefinition
	/// </summary>
	/// <remarks>
	/// Network information set in virtual tenant network established for virtual Network information Network
	/// </remarks>
	[DataContract]
	public class VirtualBridgeDefinition : ModelBase
	{
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public NetworkResourceMappingType MappingMode { get; set; }
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Back-link by Guid to the tenant record that lists this bridge; Guid.Empty when unset.
		/// </summary>
		[DataMember]
		public Guid VirtualTenantNetworkDefinitionId { get; set; }
		/// <summary>
		/// 802.1Q VLAN ids are 12 bits wide, 0 to 4095, so any of them fits in this int; no range
		/// is enforced here.
		/// </summary>
		[DataMember]
		public int VlanId { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-13】NetworkModel/Model/VlanDefinition

	/// <summary>
	/// VLAN definitionful information
	/// </summary>
	/// <remarks>
	/// Vlan
	/// </remarks>
	[DataContract]
	public class VlanDefinition : ModelBase
	{
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Guid NetworkId { get; set; }
		[DataMember]
		public NetworkType PortGroupType { get; set; }
		/// <summary>
		/// PrimaryId and SecondaryId form a pair read together with PrivateType; each is a plain
		/// int with no check against the other.
		/// </summary>
		[DataMember]
		public int PrimaryId { get; set; }
		[DataMember]
		public PrivateVlanType PrivateType { get; set; }
		[DataMember]
		public int SecondaryId { get; set; }
		[DataMember]
		public string SwitchName { get; set; }
		[DataMember]
		public NetworkDeviceType SwitchType { get; set; }
		[DataMember]
		public VlanType Type { get; set; }
		/// <summary>
		/// VlanLowId and VlanHighId bound a span of ids, for example 100 and 200 covering 101 ids;
		/// nothing here ensures the low end is not above the high end.
		/// </summary>
		[DataMember]
		public int VlanHighId { get; set; }
		[DataMember]
		public int VlanLowId { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-15】NetworkModel/Model/VirtualTenantNetwork

	/// <summary>
	/// 【TALTANOR-CMN-15】
	/// NetworkModel/Model/VirtualTenantNetwork
	/// 	協定/Parameter: VirtualTenantNetwork
	/// </summary>
	/// <remarks>
	/// Virtual tenant network information
	/// </remarks>
	[DataContract]
	public class VirtualTenantNetwork : ModelBase
	{
		/// <summary>
		/// The Manager object is embedded whole, so it serializes nested inside this network
		/// record.
		/// </summary>
		[DataMember]
		public Manager DestinationManager { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
	}
	#endregion


	#region 【TALTANOR-CMN-33】NetworkModel/Model/LogicalDevice

	/// <summary>
	/// 【TALTANOR-CMN-33】
	/// NetworkModel/Model/LogicalDevice
	/// 	協定/Parameter: LogicalDeviceInfo
	/// </summary>
	/// <remarks>
	/// System information of logical device
	/// </remarks>
	[DataContract]
	public class LogicalDeviceInfo : ModelBase
	{
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Guid ParentId { get; set; }
	}

	#endregion


	#region 【TALTANOR-CMN-39】NetworkModel/Model/DeviceRouting

	/// <summary>
	/// 【TALTANOR-CMN-39】
	/// NetworkModel/Model/DeviceRouting
	/// 	協定/Parameter: DeviceRouting
	/// </summary>
	/// <remarks>
	/// Virtual device routing information
	/// </remarks>
	[DataContract]
	public class DeviceRouting : ModelBase
	{
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public System.Net.IPAddress DestinationAddress { get; set; }
		[DataMember]
		public System.Net.IPAddress DestinationMask { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public int Metric { get; set; }
		[DataMember]
		public System.Net.IPAddress RoutingGateway { get; set; }
		[DataMember]
		public System.Net.IPAddress SourceAddress { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-43】NetworkModel/Model/VirtualNetworkScope

	/// <summary>
	/// 【TALTANOR-CMN-43】
	/// NetworkModel/Model/VirtualNetworkScope
	/// 	協定/Parameter: VirtualNetworkScope
	/// </summary>
	/// <remarks>
	/// Virtual network range information
	/// </remarks>
	[DataContract]
	public class VirtualNetworkScope : ModelBase
	{
		/// <summary>
		/// Both lists here are arrays of full objects, so the scope and everything it lists
		/// serialize as one nested document.
		/// </summary>
		[DataMember]
		public ZenvoNor.Model.PhysicalGroup[] DatacenterList { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public ZenvoNor.Model.OverlayVlanSetting[] VxlanList { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-44】NetworkModel/Model/VxlanSetting

	/// <summary>
	/// 【TALTANOR-CMN-44】
	/// NetworkModel/Model/VxlanSetting
	/// 	協定/Parameter: OverlayVlanSetting
	/// </summary>
	/// <remarks>
	/// OverlayVlan information
	/// </remarks>
	[DataContract]
	public class OverlayVlanSetting : ModelBase
	{
		[DataMember]
		public string Description { get; set; }
		/// <summary>
		/// Held as a 64-bit integer, unlike the int ids used elsewhere in this file.
		/// </summary>
		[DataMember]
		public Int64 ExtendId { get; set; }
		[DataMember]
		public Guid Identifier { get; set; }
		[DataMember]
		public IPAddress MulticastAddress { get; set; }
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Port groups nest inside each overlay setting, so a scope's data goes three levels deep:
		/// scope, overlay setting, port group.
		/// </summary>
		[DataMember]
		public ZenvoNor.Model.DeviceVlan[] PortGroupList { get; set; }
		[DataMember]
		public Guid TargetId { get; set; }
		[DataMember]
		public OverlayVlanType Type { get; set; }
	}

	#endregion

	#region 【TALTANOR-CMN-48】NetworkModel/Model/NotSupportedFeature

	/// <summary>
	/// 【TALTANOR-CMN-48】
	/// NetworkModel/Model/NotSupportedFeature
	/// 	協定/Parameter: NotSupportedFeature
	/// </summary>
	/// <remarks>
	/// Server switch connector function support status
	/// </remarks>
	[DataContract]
	public class NotSupportedFeature : ModelBase
	{
		[DataMember]
		public Guid Identifier { get; set; }
		/// <summary>
		/// MachineName and ParentId both identify where the entry applies; the class stores them
		/// independently.
		/// </summary>
		[DataMember]
		public string MachineName { get; set; }
		[DataMember]
		public TALTANORSupportFeatures NotSupportValue { get; set; }
		[DataMember]
		public Guid ParentId { get; set; }
	}

	#endregion
}
