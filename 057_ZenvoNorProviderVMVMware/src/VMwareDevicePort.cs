/*
 * Builds Ethernet port models from VMware objects: standard port-group ports, physical NICs,
 * distributed port keys and virtual Ethernet cards. Each one goes through a single constructor
 * that uppercases the MAC and sets the IP address to IPAddress.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using ZenvoNor.Model;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwareDevicePort : DevicePortStructure
	{
		VMwareDevicePort(string name, string mac)
		{
			Model.Name = name;
			Model.Type = PortType.Ethernet;
			Model.MacAddress = (mac != null) ? mac.ToUpper() : null;
			Model.IpAddress = IPAddress.None;
			Model.ManagedStatus = ManagedStatus.Unmanaged;
		}

		internal static VMwareDevicePort[] Convert(HostPortGroupPort port)
		{
			List<VMwareDevicePort> result = new List<VMwareDevicePort>();
			if (port.mac != null)
			{
				Logger.Information.Trace5("called : " + port.mac);
				// Creates one port per MAC, and each port's name is its MAC. A null MAC array
				// gives an empty result.
				foreach (string mac in port.mac)
				{
					result.Add(new VMwareDevicePort(mac, mac));
				}
			}
			return (result.ToArray());
		}

		internal static VMwareDevicePort Convert(PhysicalNic pnic)
		{
			Logger.Information.Trace5("called : " + pnic.device);

			VMwareDevicePort result = new VMwareDevicePort(pnic.device, pnic.mac);

			return (result);
		}

		/// <summary>
		/// Gives a port with a name and no MAC. Distributed port keys are turned into ports this
		/// way.
		/// </summary>
		internal static VMwareDevicePort Convert(string name)
		{
			VMwareDevicePort result = new VMwareDevicePort(name, null);

			return (result);
		}

		internal static VMwareDevicePort Convert(VirtualEthernetCard vnic)
		{
			Logger.Information.Trace5("called : " + vnic.macAddress);

			VMwareDevicePort result = new VMwareDevicePort(
				vnic.macAddress, vnic.macAddress);

			return (result);
		}
	}
}
