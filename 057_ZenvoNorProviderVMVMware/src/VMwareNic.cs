/*
 * Builds network interface parts for a virtual machine's virtual Ethernet cards or a host's
 * physical NICs and turns them into network profiles. Each interface gets a one-based index,
 * stored as text in Location, that counts only the interfaces actually produced. For virtual cards
 * the connected network name comes from the card's backing, and for distributed switch ports the
 * traffic shaping settings are copied from the matching switch port. Host NICs are sorted before
 * they are numbered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using VimApi;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// class VMwareNic
    /// </summary>
    public class VMwareNic : PartsStructure
    {
        #region public
        /// <summary>
        /// プロファイルネットワークの作成
        /// </summary>
        /// <returns></returns>
        internal NetworkProfile CreateNetworkProfile()
        {
            NetworkProfile network = new NetworkProfile();

            network.Type = NetworkType.Virtual;
            network.ResourceType = ResourceType.EthernetAdapter;
            network.Name = this.Model.Name;
            // Location holds the index written by the constructors, e.g. "3" becomes IndexId 3.
            int index = 0;
            int.TryParse(this.Model.Location, out index);
            network.IndexId = index;
            network.Address = this.Model.Address;
            network.ConnectedDevice = this.Model.ConnectedDevice;
            // A disabled interface gives an inactive profile.
            network.ActiveState = !this.Model.Disabled;

            return network;
        }
        #endregion

        #region private
        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareNic" /> class.
        /// </summary>
        /// <param name="nic">The nic.</param>
        /// <param name="nicIndex">Index of the nic.</param>
        private VMwareNic(
            VirtualEthernetCard nic,
            int nicIndex,
            NetworkBase[] networks,
            VirtualMachinePowerState powerStatus)
        {

            this.Model.Uuid = Guid.Empty;
            this.Model.Name = nic.deviceInfo.label;
            this.Model.Product = "VMware Virtual NIC";
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            this.Model.Type = PartsType.Nic;
            this.Model.Spec = 0;
            // Index as text; CreateNetworkProfile parses it back.
            this.Model.Location = nicIndex.ToString();
            // nic.macAddress が null の場合、ToUpper は NullReferenceException
            this.Model.Address = (nic.macAddress != null ? nic.macAddress.ToUpper() : null);
            // Name of the standard network or distributed port group the card is attached to, or
            // null.
            this.Model.ConnectedDevice = ConvertNetworkName(nic, networks);
            // Disabled when the card is neither connected nor set to connect automatically, as
            // judged together with the machine's power state.
            this.Model.Disabled = !VirtualEthernetCardObject.IsConnectedOrAutoConnected(nic, powerStatus);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareNic" /> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="pnic">The pnic.</param>
        /// <param name="nicIndex">Index of the nic.</param>
        private VMwareNic(HostSystem host, PhysicalNic pnic, int nicIndex)
        {
            this.Model.Uuid = Guid.Empty;
            this.Model.Name = pnic.device;
            this.Model.Product = string.Empty;
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            this.Model.Type = PartsType.Nic;
            this.Model.Spec = 0;
            this.Model.Location = nicIndex.ToString();
            // MAC address upper-cased, null when the NIC reports none.
            this.Model.Address = (pnic.mac != null ? pnic.mac.ToUpper() : null);
        }

        /// <summary>
        /// 接続先デバイス判定
        /// </summary>
        /// <param name="nic"></param>
        /// <returns></returns>
        private static string ConvertNetworkName(VirtualEthernetCard nic, NetworkBase[] networks)
        {
            // A standard device backing names its network directly.
            VirtualDeviceDeviceBackingInfo standard
                = nic.backing as VirtualDeviceDeviceBackingInfo;
            if (standard != null)
            {
                return standard.deviceName;
            }
            // A distributed port backing carries only a port group key; it is looked up among the
            // machine's networks, and null is returned when the port, or a group with that key, is
            // missing.
            VirtualEthernetCardDistributedVirtualPortBackingInfo dvBacking
                = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
            if (dvBacking != null && dvBacking.port != null)
            {
#pragma warning disable 0612
                DistributedVirtualPortgroup dvPortgroup = DistributedVirtualPortgroup
                    .FindByKey(networks, dvBacking.port.portgroupKey);
#pragma warning restore 0612
                if (dvPortgroup != null)
                {
                    return dvPortgroup.Name;
                }
            }

            return null;
        }
        /// <summary>
        /// Find the DvPort by portKey of the target VirtualNetworkCard in the DistributedVirtualSwitch.
        /// </summary>
        /// <param name="nic"></param>
        /// <returns></returns>
        private static DistributedVirtualPort FindDvPortKey(VirtualEthernetCard nic, DistributedVirtualSwitchBase[] dvSwitches)
        {
            // Cards without a distributed port backing have no switch port to find.
            VirtualEthernetCardDistributedVirtualPortBackingInfo info
                = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
            if (info.IsNull() || info.port.IsNull())
            {
                return null;
            }
            // A missing switch list ends the search after logging the port key and switch uuid.
            if (dvSwitches.IsNull())
            {
                Logger.Information.Trace1("{0} can not found ({1})", info.port.portKey, info.port.switchUuid);
                return null;
            }
            // The port is matched by both the switch UUID and the port key across all switches.
            DistributedVirtualPort result
                = dvSwitches
                .SelectMany(d => d.DvPortObjects)
                .FirstOrDefault(p => p.dvsUuid == info.port.switchUuid && p.key == info.port.portKey);
            // A port not found is logged and null returned; the caller then adds no traffic
            // shaping policies.
            if (result.IsNull())
            {
                Logger.Information.Trace1("{0} can not found ({1})", info.port.portKey, info.port.switchUuid);
            }
            return result;
        }
        #endregion
        #region convert
        /// <summary>
        /// VirtualMachineオブジェクトからネットワーク情報に変換
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        internal static VMwareNic[] Convert(VirtualMachine vm, DistributedVirtualSwitchBase[] dvSwitches)
        {
            Logger.Information.Trace5("called : " + vm.Name);
            List<VMwareNic> networkInterfaceCollection = new List<VMwareNic>();
            try
            {
                // Numbering starts at 1 and advances only when a card converts, so if the second
                // of three cards fails the other two get 1 and 2.
                int index = 1;
                // Non-Ethernet devices are ignored; an exception outside the per-card conversion
                // stops the loop and the cards gathered so far are returned.
                foreach (VirtualDevice device in vm.Device)
                {
                    VirtualEthernetCard card = device as VirtualEthernetCard;
                    if (card != null)
                    {
                        VMwareNic tmpNic = VMwareNic.Convert(vm, card, index, dvSwitches);
                        if (tmpNic != null)
                        {
                            networkInterfaceCollection.Add(tmpNic);
                            index++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }

            return networkInterfaceCollection.ToArray();
        }

        /// <summary>
        /// VirtualMachineオブジェクトからネットワーク情報に変換
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private static VMwareNic Convert(VirtualMachine vm,
            VirtualEthernetCard vnic,
            int nicIndex,
            DistributedVirtualSwitchBase[] dvSwitches)
        {
            try
            {
                // Uses the machine's networks for port group names and its power state for the
                // disabled flag.
                VMwareNic network = new VMwareNic(vnic, nicIndex, vm.NetworkObjects, vm.PowerState);
                Logger.Information.Trace5("created : " + network.Model.Address);
                // Null for cards not on a distributed switch or whose port was not found; only a
                // found port with a config adds policies.
                DistributedVirtualPort dvPort = FindDvPortKey(vnic, dvSwitches);
                if (dvPort.IsNotNull() && dvPort.config.IsNotNull())
                {
                    // Each policy converted from the port's settings is appended to the card's
                    // collection.
                    foreach (VMwareTrafficShapingPolicy stp in VMwareTrafficShapingPolicy.Convert(dvPort.config.setting, true))
                    {
                        network.TrafficShapingPolicyCollection.Add(stp);
                    }
                }
                network.DevicePort = VMwareDevicePort.Convert(vnic);

                return network;
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }

            // Null tells the caller to skip this card without using up an index.
            return null;
        }

        /// <summary>
        /// HostSystemオブジェクトからネットワーク情報に変換
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        internal static VMwareNic[] Convert(HostSystem host)
        {
            Logger.Information.Trace5("called : " + host.Name);
            List<VMwareNic> networkInterfaceCollection = new List<VMwareNic>();
            try
            {
                int index = 1;
                // A host without network info throws here, which is logged and gives an empty
                // array.
                PhysicalNic[] pnics = host.NetworkInfo.pnic;
                // Array.Sort reorders the host's own array in place by PhysicalNicObject.Compare,
                // so indexes follow that order rather than the reported one.
                Array.Sort(pnics, PhysicalNicObject.Compare);
                foreach (PhysicalNic pnic in pnics)
                {
                    VMwareNic tmpNic = VMwareNic.Convert(host, pnic, index);
                    if (tmpNic != null)
                    {
                        networkInterfaceCollection.Add(tmpNic);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }

            return networkInterfaceCollection.ToArray();
        }

        /// <summary>
        /// HostSystemオブジェクトからネットワーク情報に変換
        /// </summary>
        /// <param name="host"></param>
        /// <param name="pnic"></param>
        /// <param name="nicIndex"></param>
        /// <returns></returns>
        private static VMwareNic Convert(HostSystem host, PhysicalNic pnic, int nicIndex)
        {
            try
            {
                VMwareNic network = new VMwareNic(host, pnic, nicIndex);
                Logger.Information.Trace1("created : " + network.Model.Address);

                // The device port is built from the physical NIC after the part itself, so a
                // failure here also drops the NIC.
                network.DevicePort = VMwareDevicePort.Convert(pnic);

                return network;
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }

            // Null on failure; the host loop then keeps the index for the next NIC.
            return null;
        }
        #endregion
    }
}
