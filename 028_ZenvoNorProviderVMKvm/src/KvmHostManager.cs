/*
 * Builds the host manager structure for a connection: it starts from Converter.ToManager, overlays
 * connection settings from the stored manager, then collects virtual switches and, when requested,
 * the host's VMs. Switches come from libvirt networks and from plain bridge interfaces, while VLAN
 * bridge interfaces become extra VLANs on the switch whose ConnectedAddress matches their MAC. A
 * VM that fails to convert is logged and skipped so the remaining VMs are still collected.
 */
using System;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// VMホスト管理情報クラスです
    /// </summary>
    public class KvmHostManager : VMServerManagerStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmHostManager(Model.Manager model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="connection">コネクション</param>
        /// <param name="vmServerManager">VMホスト管理情報</param>
        /// <param name="updateVM">VM情報更新フラグ</param>
        /// <returns>VMホスト管理情報</returns>
        internal static KvmHostManager Convert(KvmConnection connection, Manager vmServerManager, bool updateVM)
        {
            Logger.TraceAll.Log("start");
            var obj = new KvmHostManager(Converter.ToManager(connection, vmServerManager.HostName));
            // Copying after construction lets the stored values override what Converter.ToManager
            // produced.
            obj.CopyProperties(vmServerManager);
            return Setup(connection, obj, updateVM);
        }

        private void CopyProperties(Manager manager)
        {
            // A null IpAddress or a null or empty HostName keeps the converted value, while
            // PortNo, UserId, Password and Description are copied even when null.
            if (manager.IpAddress != null)
            {
                Model.IpAddress = manager.IpAddress;
            }
            if (manager.HostName != null && manager.HostName != string.Empty)
            {
                Model.HostName = manager.HostName;
            }
            Model.PortNo = manager.PortNo;
            Model.UserId = manager.UserId;
            Model.Password = manager.Password;
            Model.Description = manager.Description;
        }

        /// <summary>
        /// 可変情報の取得
        /// </summary>
        /// <param name="connection">コネクション</param>
        /// <param name="self">VMホスト管理情報</param>
        /// <param name="updateVM">VM情報更新フラグ</param>
        /// <returns>VMホスト管理情報</returns>
        private static KvmHostManager Setup(
            KvmConnection connection, KvmHostManager self, bool updateVM)
        {
            //仮想ネットワーク情報
            foreach (var vn in connection.GetNetworkList())
            {
                self.VirtualSwitchCollection.Add(KvmVirtualSwitch.Convert(vn));
            }

            //バックボーン情報
            var ifaces = connection.GetInterfaceList();
            // VLAN bridges are excluded here so each becomes a VLAN entry below rather than a
            // switch of its own.
            foreach (var iface in ifaces.FindAll(x => x.IsBridge() && !x.IsVlanBridge()))
            {
                self.VirtualSwitchCollection.Add(KvmVirtualSwitch.Convert(iface));
            }

            // Runs after both switch loops so a VLAN bridge can match a switch built from a
            // network or from a plain bridge.
            foreach (var iface in ifaces.FindAll(x => x.IsVlanBridge()))
            {
                var vlan = KvmDeviceVlan.Convert(iface);
                var s = self.VirtualSwitchCollection.FirstOrDefault(x => iface.MacEquals(x.Model.ConnectedAddress));
                // A VLAN bridge with no matching switch is dropped without a log entry.
                if (s != null)
                {
                    s.DeviceVlanCollection.Add(vlan);
                }
            }

            if (updateVM)
            {
                //VM情報
                var vms = connection.GetVMList();
                foreach (var vm in vms)
                {
                    try
                    {
                        self.VMCollection.Add(KvmVMMachine.Convert(vm));
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // Rethrown ahead of the general catch so an aborted thread is not logged
                        // as a failed VM conversion.
                        throw;
                    }
                    catch (Exception e)
                    {
                        Logger.Warning.Log("VM({0}) not converted: {1}", vm.Name, e.Message);
                    }
                }
                Logger.Debug.Log("count:" + self.VMCollection.Count);
            }

            return self;
        }
    }
}
