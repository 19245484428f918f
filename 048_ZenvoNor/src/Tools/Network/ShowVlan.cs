/*
 * Prints one CSV line for each port of each VLAN on every general switch or switch blade, after a
 * single header line that starts with "#". Each field is quoted: switch name, IP address, VLAN id
 * and name, port name, and the names of the machines on that port. Every port needs its own server
 * call to list its machines.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    using Machine = ZenvoNor.Model.Machine;

    /// <summary>
    /// ShowVlan クラスです
    /// </summary>
    [Command("lsvlan", Alias = "show vlan")]
    [CommandConstants(MaxParamNumber = 0)]
    [Command("show vlan", Help = "COMMANDShowVlan", Description = "TargetShowVlan")]
    [Command("ls vlan", Alias = "show vlan")]
    [Command("showvlan", Alias = "show vlan")]
    internal class ShowVlan : CommandBase
    {
        #region コマンド処理
        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            Console.WriteLine("#{0},{1},{2},{3},{4},{5}", "SwitchName", IP_Address, "VlanID", "VlanName", "Port", "MachineName");

            foreach (NetworkDevice networkDevice in proxy.EnumerateNetworkDevice())
            {
                // Devices of any other type, such as load balancers, are skipped.
                if (networkDevice.Type != NetworkDeviceType.GeneralSwitch && networkDevice.Type != NetworkDeviceType.SwitchBlade)
                {
                    continue;
                }
                foreach (DeviceVlan vlan in proxy.EnumerateVLANBySwitchId(networkDevice.Identifier))
                {
                    foreach (DevicePort port in proxy.EnumerateDevicePortByVlanId(vlan.Identifier))
                    {
                        // A new list for each port; a port with no machines prints an empty quoted
                        // field.
                        List<string> machines = new List<string>();
                        foreach (Machine machine in proxy.EnumerateMachineByPortId(port.Identifier))
                        {
                            machines.Add(machine.Name);
                        }
                        // Machine names are joined with "," inside a single quoted field, e.g.
                        // "m1,m2", so a reader must respect the quotes when splitting columns.
                        Console.WriteLine("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\"", networkDevice.Name, networkDevice.IpAddress, vlan.VlanId, vlan.Name, port.Name, string.Join(",", machines.ToArray()));
                    }
                }
            }

            Logger.CompleteMessage();
            return null;
        }
        #endregion
    }
}
