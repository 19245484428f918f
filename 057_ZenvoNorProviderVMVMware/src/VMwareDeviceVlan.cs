/*
 * Converts a standard port group, or a distributed port group, into a VLAN model with a type, VLAN
 * ID and network-role flags, and gathers the group's ports. Convert builds the object, adds its
 * ports through AddPort, which links each port back to the VLAN, and adds traffic shaping
 * policies. AddToSwitch then copies the VLAN and its ports onto a switch. Distributed port groups
 * cache their VLAN in group.StructureObject, so seeing the same group again only merges more
 * network-type flags into the existing object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

using ZenvoNor.Model;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwareDeviceVlan : DeviceVlanStructure
	{
		/// <summary>
		/// Holds the ports gathered by AddPort until AddToSwitch hands them to a switch.
		/// </summary>
		List<VMwareDevicePort> ports = new List<VMwareDevicePort>();

		VMwareDeviceVlan(HostPortGroup group)
		{
			Model.Name = group.spec.name;
			Model.Type = VlanType.PortGroup;
			Model.VlanId = 0;

			// A vlanId of 0 leaves the type as PortGroup with ID 0. A vlanId of 4095 becomes
			// Trunk, and any other value, such as 100, becomes ExplicitTag with that ID.
			if (group.spec.vlanId != 0)
			{
				Model.Type = group.spec.vlanId == 4095
					? VlanType.Trunk
					: VlanType.ExplicitTag;
				Model.VlanId = group.spec.vlanId;
			}

			Model.IpAddress = IPAddress.None;
			Model.NetMask = IPAddress.None;
			Model.ManagedStatus = ManagedStatus.Unmanaged;
			// The Physical flag is always ORed with the role flags taken from the group's ports.
			Model.PortGroupType = NetworkType.Physical | ConvertNetworkType(group);

		}
		VMwareDeviceVlan(DistributedVirtualPortgroup group,
			HostVirtualNic[] consoleVnics, HostVirtualNic[] vnics,
			VMwareDVSPvlanMapEntry[] pVlanId, DistributedVirtualSwitchBase dvSwitch)
		{
			Model.Name = group.Name;
			Model.Type = VlanType.PortGroup;
			Model.VlanId = 0;

			if (!group.IsEmptyVlanId)
			{
				VmwareDistributedVirtualSwitchVlanSpec vlan = group.PortSetting.vlan;
				SettingTypeAndId(Model, vlan, pVlanId);
			}

			Model.ExternalId = group.Self.Value;
			Model.IpAddress = IPAddress.None;
			Model.NetMask = IPAddress.None;
			Model.ManagedStatus = ManagedStatus.Unmanaged;
			Model.PortGroupType = NetworkType.Physical | ConvertNetworkType(group, consoleVnics, vnics, dvSwitch);
		}

		/// <summary>
		/// ORs together the role of every port in the group. Host ports add VMotion,
		/// system-management ports add Management, and virtual-machine ports add nothing. A null
		/// group, or one without ports, gives Unknown.
		/// </summary>
		internal static NetworkType ConvertNetworkType(
			HostPortGroup group)
		{
			if (group == null || group.port == null || group.port.Length == 0)
			{
				return NetworkType.Unknown;
			}

			NetworkType result = new NetworkType();
			foreach (HostPortGroupPort port in group.port)
			{
				result |= ConvertNetworkType(VMwareEnum.ConvertToPortGroupConnecteeType(port.type));
			}

			return result;
		}

		internal static NetworkType ConvertNetworkType(
			DistributedVirtualPortgroup group, HostVirtualNic[] consoleVnics,
			HostVirtualNic[] vnics, DistributedVirtualSwitchBase dvSwitch)
		{
			if (group == null)
			{
				return NetworkType.Unknown;
			}

			// An uplink port group returns TeamingUplink at once, without checking the vnic lists.
			if (DistributedVirtualSwitchBase.HasUplinkPortgroup(dvSwitch, group))
			{
				return NetworkType.TeamingUplink;
			}

			NetworkType result = NetworkType.Unknown;

			// Console vnics on this group add Management and the other vnics add VMotion, so a
			// group that carries both kinds of vnic gets both flags.
			if (consoleVnics != null && consoleVnics.Length != 0)
			{
				foreach (HostVirtualNic vnic in consoleVnics)
				{
					if (HostVirtualNicObject.HasVirtualNic(group, vnic))
					{
						result |= NetworkType.Management;
					}
				}
			}

			if (vnics != null && vnics.Length != 0)
			{
				foreach (HostVirtualNic vnic in vnics)
				{
					if (HostVirtualNicObject.HasVirtualNic(group, vnic))
					{
						result |= NetworkType.VMotion;
					}
				}
			}

			return result;
		}

		private static NetworkType ConvertNetworkType(PortGroupConnecteeType type)
		{
			if (type.Equals(PortGroupConnecteeType.host))
			{
				return NetworkType.VMotion;
			}
			if (type.Equals(PortGroupConnecteeType.systemManagement))
			{
				return NetworkType.Management;
			}
			if (type.Equals(PortGroupConnecteeType.virtualMachine))
			{
				return NetworkType.Unknown;
			}
			return NetworkType.Unknown;
		}

		/// <summary>
		/// The spec's runtime type decides which branch applies. A plain VLAN ID spec with ID 0
		/// leaves the PortGroup type set by the constructor.
		/// </summary>
		void SettingTypeAndId(DeviceVlan model, VmwareDistributedVirtualSwitchVlanSpec vlan, VMwareDVSPvlanMapEntry[] pVlanId)
		{
			VmwareDistributedVirtualSwitchVlanIdSpec vlanId = vlan as VmwareDistributedVirtualSwitchVlanIdSpec;
			if (vlanId != null && vlanId.vlanId != 0)
			{
				Model.Type = VlanType.ExplicitTag;
				Model.VlanId = vlanId.vlanId;
			}
			VmwareDistributedVirtualSwitchTrunkVlanSpec trunkVlan = vlan as VmwareDistributedVirtualSwitchTrunkVlanSpec;
			if (trunkVlan != null)
			{
				Model.Type = VlanType.Trunk;
			}
			VmwareDistributedVirtualSwitchPvlanSpec pVlan = vlan as VmwareDistributedVirtualSwitchPvlanSpec;
			if (pVlan != null && pVlanId != null && pVlanId.Length != 0)
			{
				// The type is set to private before the map lookup. If no map entry matches the
				// secondary ID, VlanId stays 0 and SecondaryId is not set.
				Model.Type = VlanType.PrivateExplicitTag;
				VMwareDVSPvlanMapEntry entries = FindVMwareDVSPvlanMapEntryBySecondary(pVlanId, pVlan.pvlanId);
				if (entries == null)
				{
					return;
				}
				Model.VlanId = entries.primaryVlanId;
				Model.SecondaryId = entries.secondaryVlanId;
			}
		}

		/// <summary>
		/// Returns the first entry whose secondary ID matches, so later duplicates are ignored. It
		/// returns null when nothing matches.
		/// </summary>
		VMwareDVSPvlanMapEntry FindVMwareDVSPvlanMapEntryBySecondary(VMwareDVSPvlanMapEntry[] pVlanIds, Int32 id)
		{
			foreach (VMwareDVSPvlanMapEntry pVlanId in pVlanIds)
			{
				if (pVlanId.secondaryVlanId == id)
				{
					return (pVlanId);
				}

			}
			return (null);
		}

		void AddPort(VMwareDevicePort port)
		{
			// The back reference is set before the port is stored, so every port in the list
			// points to this VLAN.
			port.DeviceVlan = this;
			ports.Add(port);
		}

		void AddPort(HostPortGroupPort port)
		{
			Array.ForEach(VMwareDevicePort.Convert(port), this.AddPort);
		}
		void AddPort(string port)
		{
			AddPort(VMwareDevicePort.Convert(port));
		}

		internal static VMwareDeviceVlan Convert(
			HostVirtualSwitch vSwitch, HostPortGroup group)
		{
			Logger.Information.Trace1("called : "
				+ group.spec.name);
			try
			{
				VMwareDeviceVlan result = new VMwareDeviceVlan(group);
				if (group.port != null)
				{
					Array.ForEach(group.port, result.AddPort);
				}
				// The shaping policies combine the switch-level policy with the port group's own
				// policy.
				Array.ForEach(VMwareTrafficShapingPolicy.Convert(
					vSwitch.spec.policy, group.spec.policy),
					result.TrafficShapingPolicyCollection.Add);
				return (result);
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
			}
			return (null);
		}

		internal static VMwareDeviceVlan Convert(
			DistributedVirtualPortgroup group, HostVirtualNic[] consoleVnics,
			HostVirtualNic[] vnics, VMwareDVSPvlanMapEntry[] pVlanId, DistributedVirtualSwitchBase dvSwitch)
		{
			Logger.Information.Trace1("called : " + group.Name);

			// The group was already converted through another host or switch. The new network-type
			// flags are ORed into the cached VLAN, which is returned without adding its ports or
			// policies again.
			if (group.StructureObject != null)
			{
				((VMwareDeviceVlan)group.StructureObject).Model.PortGroupType |= ConvertNetworkType(group, consoleVnics, vnics, dvSwitch);
				return ((VMwareDeviceVlan)group.StructureObject);
			}

			try
			{
				VMwareDeviceVlan result = new VMwareDeviceVlan(group, consoleVnics, vnics, pVlanId, dvSwitch);
				Logger.Information.Trace5("created : " + group.Config.key);
				// The cache is set before ports and policies are added, so if a later step throws,
				// the partly built VLAN stays cached even though this call returns null.
				group.StructureObject = result;
				if (group.PortKeys != null && group.PortKeys.Length != 0)
				{
					Array.ForEach(group.PortKeys, result.AddPort);
				}
				Array.ForEach(VMwareTrafficShapingPolicy.Convert(group.PortSetting, false),
					result.TrafficShapingPolicyCollection.Add);
				return (result);
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
			}
			return (null);
		}

		/// <summary>
		/// Adds the VLAN, then each of its gathered ports, to the switch. Calling it twice adds
		/// duplicates.
		/// </summary>
		internal void AddToSwitch(VMwareSwitch vsw)
		{
			Logger.Information.Trace5("vsw=" + vsw.Model.Name);
			Logger.Information.Trace5("vlan.Name=" + Model.Name);
			Logger.Information.Trace5("vlan.vlanId=" + Model.VlanId);

			vsw.DeviceVlanCollection.Add(this);
			ports.ForEach(vsw.DevicePortCollection.Add);
		}
	}
}
