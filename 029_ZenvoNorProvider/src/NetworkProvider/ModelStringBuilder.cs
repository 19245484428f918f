/*
 * Turns network-provider model objects (managers, devices, ports, VLANs, load balancer groups,
 * NICs and machines) into single-line label:value text such as Name:x ID:y Type:z. All methods are
 * static and the class holds no state. Each one formats chosen properties with string.Format under
 * the current culture, or returns the literal text null when the main object passed in is null.
 * NetworkOperationBase exposes each of them through a same-named wrapper.
 */
using System;
using System.Globalization;
using System.Net;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetworkProvider
{
    /// <summary>
    /// Modelクラスの文字列型生成クラス
    /// </summary>
    public class ModelStringBuilder
    {
        /// <summary>
        /// Managerの情報を表す文字列を取得します
        /// </summary>
        /// <param name="manager">対象Managerオブジェクト</param>
        /// <returns>Managerの実装情報</returns>
        public static string getManagerString(Manager manager)
        {
            // Properties are passed to string.Format as they are. A null property shows as an
            // empty field, and the other values are printed through ToString. CurrentCulture
            // governs culture-sensitive values such as PortNo or Version, so output can differ
            // between machines with different locale settings.
            if (manager != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "HostName:{0} IP:{1} Port:{2} Type:{3} ProductName:{4} Ver:{5}",
                    manager.HostName,
                    manager.IpAddress,
                    manager.PortNo,
                    manager.Type,
                    manager.ProductName,
                    manager.Version);
            }
            // Returns the four-letter text null, not a null reference, so callers can concatenate
            // the result into log messages without a check.
            return "null";
        }

        /// <summary>
        /// Deviceの情報を表す文字列を取得します
        /// </summary>
        /// <returns>Deviceの実装情報</returns>
        public static string getDeviceString(NetworkDevice device)
        {
            if (device != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} IP:{1} Type:{2}",
                    device.Name,
                    device.IpAddress,
                    device.Type);
            }
            return "null";
        }

        /// <summary>
        /// Portの情報を表す文字列を取得します
        /// </summary>
        /// <returns>Portの実装情報</returns> 
        public static string getPortString(DevicePort port)
        {
            // TagType is printed under the short label Tag, giving text of the form Name:<name>
            // Type:<type> Tag:<tag type>.
            if (port != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} Type:{1} Tag:{2}",
                    port.Name,
                    port.Type,
                    port.TagType);
            }
            return "null";
        }

        /// <summary>
        /// Vlanの情報を表す文字列を取得します
        /// </summary>
        /// <returns>Vlanの実装情報</returns>
        public static string getVlanString(DeviceVlan vlan)
        {
            if (vlan != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} ID:{1} Type:{2}",
                    vlan.Name,
                    vlan.VlanId,
                    vlan.Type);
            }
            return "null";
        }

        /// <summary>
        /// VirtualServerの情報を表す文字列を取得します
        /// </summary>
        /// <returns>VirtualServerの実装情報</returns>
        public static string getVsString(LoadBalancerGroup group)
        {
            // Describes the virtual-server side of the group: VirtualIpAddress and VirtualPort
            // appear under the IP and Port labels. Cookie is printed as it is, and is empty when
            // it is null.
            if (group != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} IP:{1} Port:{2} LoadBalanceType:{3} SessionType:{4} Cookie:{5} Protocol:{6}",
                    group.Name,
                    group.VirtualIpAddress,
                    group.VirtualPort,
                    group.LoadBalanceType,
                    group.SessionType,
                    group.Cookie,
                    group.VirtualProtocol);
            }
            return "null";
        }

        /// <summary>
        /// RealServerの情報を表す文字列を取得します
        /// </summary>
        /// <returns>RealServerの実装情報</returns>
        public static string getRsString(LoadBalancerGroup group)
        {
            // This single-argument form has no specific server, so it reports the group's
            // defaults. Segment is printed under the IP label, next to DefaultRealServerPort and
            // DefaultRealServerCapacity.
            if (group != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "IP:{0} Port:{1} Capacity:{2}",
                    group.Segment,
                    group.DefaultRealServerPort,
                    group.DefaultRealServerCapacity);
            }
            return "null";
        }

        /// <summary>
        /// RealServerの情報を表す文字列を取得します
        /// </summary>
        /// <returns>RealServerの実装情報</returns>
        public static string getRsString(LoadBalancerGroup group, ServerDefinition server, IpAddressDefinition ip)
        {
            // Only group is tested here, but the members of server and ip are read without a
            // check. Callers must therefore pass non-null values for both whenever group is
            // non-null. The name and address come from server and ip, while port and capacity
            // still come from the group defaults.
            if (group != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} IP:{1} Port:{2} Capacity:{3}",
                    server.HostName,
                    ip.IpAddress,
                    group.DefaultRealServerPort,
                    group.DefaultRealServerCapacity);
            }
            return "null";
        }

        /// <summary>
        /// NICの情報を表す文字列を取得します
        /// </summary>
        /// <returns>NICの実装情報</returns>
        public static string getNICString(Parts nic)
        {
            // The part is not checked for being a network card: any Parts object prints its Name,
            // Type and Address.
            if (nic != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} Type:{1} Address:{2}",
                    nic.Name,
                    nic.Type,
                    nic.Address);
            }
            return "null";
        }

        /// <summary>
        /// Machineの情報を表す文字列を取得します
        /// </summary>
        /// <returns>Machineの実装情報</returns>
        public static string getMachineString(Machine machine)
        {
            if (machine != null)
            {
                return string.Format(
                    CultureInfo.CurrentCulture,
                    "Name:{0} Type:{1} Uuid:{2}",
                    machine.Name,
                    machine.Type,
                    machine.Uuid);
            }
            return "null";
        }
    }
}
