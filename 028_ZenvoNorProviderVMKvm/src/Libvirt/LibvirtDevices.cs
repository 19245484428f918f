using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
	/// <summary>
	/// A disk or CD drive of a domain (a &lt;disk&gt; element of the domain XML), located by bus type
	/// and address: IDE by bus and unit, SCSI by controller, target and unit, virtio by PCI slot.
	/// </summary>
	internal class LibvirtVDisk : LibvirtWrapperBase
	{
		internal string BusType { get; private set; }
		internal int ControllerNum { get; private set; }
		internal int BusNum { get; private set; }
		internal int TargetNum { get; private set; }
		internal int UnitNum { get; private set; }
		internal int SlotNum { get; private set; }

		/// <summary>disk or cdrom.</summary>
		internal string DeviceType { get; private set; }

		/// <summary>Target device name, such as vda or hdc.</summary>
		internal string DeviceName { get; private set; }

		/// <summary>Path of the source image; null for an empty CD drive.</summary>
		internal string Path { get; private set; }

		/// <summary>Image format (driver type), such as qcow2 or raw.</summary>
		internal string FormatType { get; set; }

		/// <summary>Boot order; 0 when the disk has none.</summary>
		internal int Order { get; private set; }

		internal long TotalIops { get; set; }

		/// <summary>True for a CD or DVD drive (device='cdrom').</summary>
		internal bool IsOptical() { return DeviceType == "cdrom"; }

		internal bool IsSystem { get; set; }

		/// <summary>The image and its backing chain, top image first (filled by Update).</summary>
		internal List<LibvirtStorageVolume> VolumeList { get; private set; }

		/// <summary>A disk read from the domain definition.</summary>
		internal LibvirtVDisk(XElement disk)
		{
			XElement target = disk.Element(XML_DOMAIN_TARGET);
			if (target == null)
			{
				throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_DEVICE, disk));
			}
			DeviceType = ParseStringAttribute(disk, XML_DOMAIN_ATTRIBUTE_DEVICE);
			BusType = ParseStringAttribute(target, XML_DOMAIN_ATTRIBUTE_BUS);
			DeviceName = ParseStringAttribute(target, XML_DOMAIN_ATTRIBUTE_DEV);
			XElement source = disk.Element(XML_DOMAIN_SOURCE);
			Path = source == null ? null : (ParseStringAttribute(source, XML_DOMAIN_ATTRIBUTE_FILE) ?? ParseStringAttribute(source, "dev"));
			FormatType = ParseStringAttribute(disk.Element(XML_DOMAIN_DRIVER), XML_ATTRIBUTE_TYPE);
			Order = ParseIntAttribute(disk.Element(XML_DOMAIN_BOOT), XML_DOMAIN_ATTRIBUTE_ORDER);
			XElement iotune = disk.Element(XML_DOMAIN_IOTUNE);
			TotalIops = iotune == null ? 0 : ParseLongElement(iotune.Element(XML_DOMAIN_TOTAL_IOPS_SEC));

			XElement address = disk.Element(XML_DOMAIN_ATTRIBUTE_ADDRESS);
			if (ParseStringAttribute(address, XML_ATTRIBUTE_TYPE) == ADDRESSTYPE_PCI)
			{
				SlotNum = ParseHexAttribute(address, XML_DOMAIN_ATTRIBUTE_SLOT);
			}
			else
			{
				ControllerNum = ParseIntAttribute(address, "controller");
				BusNum = ParseIntAttribute(address, XML_DOMAIN_ATTRIBUTE_BUS);
				TargetNum = ParseIntAttribute(address, "target");
				UnitNum = ParseIntAttribute(address, XML_DOMAIN_ATTRIBUTE_UNIT);
			}
			VolumeList = new List<LibvirtStorageVolume>();
		}

		/// <summary>A disk location on a drive bus (ide or scsi).</summary>
		internal LibvirtVDisk(string busType, int controller, int bus, int target, int unit)
		{
			BusType = busType;
			ControllerNum = controller;
			BusNum = bus;
			TargetNum = target;
			UnitNum = unit;
			VolumeList = new List<LibvirtStorageVolume>();
		}

		/// <summary>A virtio disk location (PCI slot).</summary>
		internal LibvirtVDisk(int slot)
		{
			BusType = BUSTYPE_VIRTIO;
			SlotNum = slot;
			VolumeList = new List<LibvirtStorageVolume>();
		}

		/// <summary>Reads the image and its backing chain from the connection's volume list.</summary>
		internal void Update(LibvirtWrapper connection)
		{
			VolumeList = connection.GetVolumeList(Path);
		}

		/// <summary>Source path of the given disk element.</summary>
		internal string GetPath(XElement device)
		{
			XElement source = device == null ? null : device.Element(XML_DOMAIN_SOURCE);
			if (source == null)
			{
				return null;
			}
			return ParseStringAttribute(source, XML_DOMAIN_ATTRIBUTE_FILE) ?? ParseStringAttribute(source, "dev");
		}

		internal bool IsLocationEqual(LibvirtVDisk disk)
		{
			return disk != null && string.Equals(BusType, disk.BusType)
				&& ControllerNum == disk.ControllerNum && BusNum == disk.BusNum
				&& TargetNum == disk.TargetNum && UnitNum == disk.UnitNum && SlotNum == disk.SlotNum;
		}

		public override string ToString()
		{
			if (BUSTYPE_VIRTIO.Equals(BusType))
			{
				return string.Format("{0} slot:{1} {2}", BusType, SlotNum, Path);
			}
			return string.Format("{0} {1}:{2}:{3}:{4} {5}", BusType, ControllerNum, BusNum, TargetNum, UnitNum, Path);
		}
	}

	/// <summary>
	/// A network interface of a domain (an &lt;interface&gt; element of the domain XML).
	/// </summary>
	internal class LibvirtVNic : LibvirtWrapperBase
	{
		/// <summary>Interface type: network (a libvirt network) or bridge (a host bridge).</summary>
		internal string Type { get; private set; }

		/// <summary>MAC address.</summary>
		internal string Address { get; private set; }

		/// <summary>Network or bridge the interface is connected to.</summary>
		internal string Network { get; private set; }

		internal string PortGroup { get; private set; }

		internal string Model { get; private set; }

		/// <summary>Host side device (target dev), such as vnet0; null while the domain is off.</summary>
		internal string Path { get; private set; }

		internal bool IsDown { get; private set; }

		internal Bandwidth Inbound { get; private set; }

		internal Bandwidth Outbound { get; private set; }

		internal LibvirtVNic(XElement nic)
		{
			Type = ParseStringAttribute(nic, XML_ATTRIBUTE_TYPE);
			Address = ParseStringAttribute(nic.Element(XML_DOMAIN_MAC), XML_DOMAIN_ATTRIBUTE_ADDRESS);
			XElement source = nic.Element(XML_DOMAIN_SOURCE);
			Network = ParseStringAttribute(source, XML_DOMAIN_ATTRIBUTE_NETWORK) ?? ParseStringAttribute(source, "bridge");
			PortGroup = ParseStringAttribute(source, XML_DOMAIN_ATTRIBUTE_PORTGROUP);
			Model = ParseStringAttribute(nic.Element(XML_DOMAIN_MODEL), XML_ATTRIBUTE_TYPE);
			Path = ParseStringAttribute(nic.Element(XML_DOMAIN_TARGET), XML_DOMAIN_ATTRIBUTE_DEV);
			IsDown = ParseStringAttribute(nic.Element(XML_DOMAIN_LINK), XML_DOMAIN_ATTRIBUTE_STATE) == NIC_STATE_DOWN;
			XElement bandwidth = nic.Element(NIC_BANDWIDTH);
			if (bandwidth != null)
			{
				Inbound = Bandwidth.Parse(bandwidth.Element(NIC_BANDWIDTH_INBOUND), Bandwidth.Direction.In);
				Outbound = Bandwidth.Parse(bandwidth.Element(NIC_BANDWIDTH_OUTBOUND), Bandwidth.Direction.Out);
			}
		}

		public override string ToString()
		{
			return string.Format("{0} {1}/{2} model:{3} down:{4}", Address, Network, PortGroup, Model, IsDown);
		}
	}

	/// <summary>
	/// A graphics device of a domain (a &lt;graphics&gt; element of the domain XML).
	/// </summary>
	internal class LibvirtVGraphic : LibvirtWrapperBase
	{
		/// <summary>vnc, spice, ...</summary>
		internal string Type { get; private set; }

		internal int Port { get; private set; }

		/// <summary>Listen address; null when none is given.</summary>
		internal IPAddress Listen { get; private set; }

		/// <summary>True when libvirt picks the port (autoport='yes').</summary>
		internal bool AutoPort { get; private set; }

		/// <summary>Keyboard map; null when none is given.</summary>
		internal string Keymap { get; private set; }

		/// <summary>Console password (passwd); null when none is set.</summary>
		internal string Password { get; private set; }

		internal LibvirtVGraphic(XElement graphic)
		{
			Type = ParseStringAttribute(graphic, XML_ATTRIBUTE_TYPE);
			Port = ParseIntAttribute(graphic, "port");
			Listen = ParseIpAddressAttribute(graphic, "listen");
			AutoPort = ParseStringAttribute(graphic, "autoport") == "yes";
			Keymap = ParseStringAttribute(graphic, "keymap");
			Password = ParseStringAttribute(graphic, "passwd");
		}
	}

	/// <summary>
	/// Quality of service of one direction of a NIC (&lt;inbound&gt; or &lt;outbound&gt; in
	/// &lt;bandwidth&gt;): average and peak in kilobytes per second, burst in kilobytes.
	/// </summary>
	internal class Bandwidth
	{
		internal enum Direction
		{
			In,
			Out,
			INBOUND = In,
			OUTBOUND = Out,
		}

		internal uint average;
		internal uint peak;
		internal uint burst;
		internal Direction direction;

		internal Bandwidth(uint average, uint peak, uint burst, Direction direction)
		{
			this.average = average;
			this.peak = peak;
			this.burst = burst;
			this.direction = direction;
		}

		internal static Bandwidth Parse(XElement e, Direction direction)
		{
			if (e == null)
			{
				return null;
			}
			return new Bandwidth(ToUint(e, LibvirtWrapperBase.NIC_BANDWIDTH_AVERAGE), ToUint(e, LibvirtWrapperBase.NIC_BANDWIDTH_PEAK),
				ToUint(e, LibvirtWrapperBase.NIC_BANDWIDTH_BURST), direction);
		}

		private static uint ToUint(XElement e, string name)
		{
			uint v;
			return uint.TryParse((string)e.Attribute(name), out v) ? v : 0;
		}

		/// <summary>The inbound or outbound element; zero values are left out (libvirt clears them).</summary>
		internal XElement ToXml()
		{
			XElement e = new XElement(direction == Direction.In ? LibvirtWrapperBase.NIC_BANDWIDTH_INBOUND : LibvirtWrapperBase.NIC_BANDWIDTH_OUTBOUND);
			if (average != 0)
			{
				e.Add(new XAttribute(LibvirtWrapperBase.NIC_BANDWIDTH_AVERAGE, average));
			}
			if (peak != 0)
			{
				e.Add(new XAttribute(LibvirtWrapperBase.NIC_BANDWIDTH_PEAK, peak));
			}
			if (burst != 0)
			{
				e.Add(new XAttribute(LibvirtWrapperBase.NIC_BANDWIDTH_BURST, burst));
			}
			return e;
		}

		public override string ToString()
		{
			return string.Format("{0} average:{1} peak:{2} burst:{3}", direction, average, peak, burst);
		}
	}

	/// <summary>
	/// One sample of virDomainBlockStatsFlags for a disk.
	/// </summary>
	internal class BlockStats
	{
		internal string device;
		internal DateTime time;
		internal long TotalBytes { get; private set; }

		internal BlockStats(string device, VirTypedParameter[] parameters, DateTime time)
		{
			this.device = device;
			this.time = time;
			TotalBytes = parameters.Where(p => p.field == "rd_bytes" || p.field == "wr_bytes").Sum(p => p.value.l);
		}
	}

	/// <summary>
	/// Helpers over a domain for the provider's operations.
	/// </summary>
	internal static class LibvirtUtils
	{
		/// <summary>
		/// The domain's definition (XML) kept with a template; empty when the domain does not exist.
		/// </summary>
		internal static string GetExtraInfo(LibvirtDomain domain)
		{
			return domain == null ? string.Empty : domain.Xml;
		}
	}
}
