/*
 * Builds virtual switches and their VLAN entries. A libvirt network becomes a switch with a
 * default VLAN built from the network itself plus one VLAN per port group; a bridge interface
 * becomes a switch with a single VLAN built from that interface. KvmDeviceVlan wraps the three
 * VLAN sources through Converter.ToDeviceVlan.
 */
using System;
using System.Text;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// 仮想スイッチクラス
    /// </summary>
    public class KvmVirtualSwitch : VirtualSwitchStructure
    {
        private KvmVirtualSwitch(Model.NetworkDevice model) : base(model) { }

        internal static KvmVirtualSwitch Convert(LibvirtNetwork vs)
        {
            Logger.TraceAll.Log("Virtual Switch: {0}", vs.Name);
            var obj = new KvmVirtualSwitch(Converter.ToNetworkDevice(vs));

            // default VLANの追加
            obj.DeviceVlanCollection.Add(KvmDeviceVlan.Convert(vs));

            // VLAN情報の追加
            if (vs.PortGroupList != null)
            {
                // A network whose PortGroupList is null keeps only its default VLAN.
                foreach (var p in vs.PortGroupList)
                {
                    obj.DeviceVlanCollection.Add(KvmDeviceVlan.Convert(p));
                }
            }
            return obj;
        }

        internal static KvmVirtualSwitch Convert(LibvirtInterface iface)
        {
            Logger.TraceAll.Log("Bridge: {0}", iface.Name);
            // The collection initializer adds to the existing DeviceVlanCollection rather than
            // replacing it.
            return new KvmVirtualSwitch(Converter.ToNetworkDevice(iface))
            {
                DeviceVlanCollection = { KvmDeviceVlan.Convert(iface) }
            };
        }
    }

    /// <summary>
    /// VLAN対応クラスです
    /// </summary>
    public class KvmDeviceVlan : DeviceVlanStructure
    {
        private KvmDeviceVlan(Model.DeviceVlan model) : base(model) { }

        internal static KvmDeviceVlan Convert(LibvirtNetwork vlan)
        {
            var obj = new KvmDeviceVlan(Converter.ToDeviceVlan(vlan));
            return obj;
        }

        internal static KvmDeviceVlan Convert(LibvirtPortGroup portgroup)
        {
            var obj = new KvmDeviceVlan(Converter.ToDeviceVlan(portgroup));
            return obj;
        }

        internal static KvmDeviceVlan Convert(LibvirtInterface vlan)
        {
            var obj = new KvmDeviceVlan(Converter.ToDeviceVlan(vlan));
            return obj;
        }
    }
}
