/*
 * Base class for network-provider operations. It gives derived classes one place for status
 * messages, model-to-text formatting and configuration-database access. Each instance owns a
 * CmdbUtility created in the constructor, and the database helpers forward to it with the caller's
 * Transaction without calling Commit themselves, so the session owner decides when work is
 * committed. The formatting helpers forward to ModelStringBuilder. The only method with its own
 * logic, updataManagerConnectionStatus, is static and opens, writes and commits a separate
 * transaction of its own. Fetch methods load lists inside a session, and the contains/get lookups
 * then search lists that the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.NetworkProvider
{
    public class NetworkOperationBase : OperationBase
    {
        /// <summary>
        /// Owner label shared by derived classes. Because it is a const, its value is compiled into
        /// every place that reads it, so changing it requires rebuilding those callers.
        /// </summary>
        protected const string OWNER = "NetworkProvider";

        /// <summary>
        /// Assigned only in the constructor, so every database helper of one instance goes through
        /// the same CmdbUtility object.
        /// </summary>
        private CmdbUtility dbUtility;

        public NetworkOperationBase(Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
            // Must be set before any helper runs, because every instance-level CMDB wrapper below
            // dereferences this field.
            this.dbUtility = new CmdbUtility();
        }

        #region メッセージ出力

        protected void notifyMessage(string message)
        {
            // Removes every curly brace rather than escaping it, so Name:{a} reaches NotifyMessage
            // as Name:a and the braces are lost from the message. A null message throws
            // NullReferenceException at Replace.
            base.NotifyMessage(message.Replace("{", "").Replace("}", ""));
        }

        protected void notifyMessage(ZenvoNor.EventHistoryLevel level, string message)
        {
            // Applies the same brace stripping as the single-argument overload and passes the
            // event level through unchanged.
            base.NotifyMessage(level, message.Replace("{", "").Replace("}", ""));
        }

        protected override void Worker()
        {
        }
        #endregion

        #region ModelStringクラス

        protected string getManagerString(Manager manager)
        {
            // Unlike most sibling wrappers this is an instance method, so static members such as
            // updataManagerConnectionStatus cannot call it. A null manager yields the text null.
            return ModelStringBuilder.getManagerString(manager);
        }

        protected static string getDeviceString(NetworkDevice device)
        {
            // Static wrappers like this one can also be used from static code in derived classes.
            // Output and null handling are exactly those of ModelStringBuilder.
            return ModelStringBuilder.getDeviceString(device);
        }

        protected static string getPortString(DevicePort port)
        {
            return ModelStringBuilder.getPortString(port);
        }

        protected static string getVlanString(DeviceVlan vlan)
        {
            return ModelStringBuilder.getVlanString(vlan);
        }

        protected static string getVsString(LoadBalancerGroup group)
        {
            return ModelStringBuilder.getVsString(group);
        }

        protected static string getRsString(LoadBalancerGroup group)
        {
            return ModelStringBuilder.getRsString(group);
        }

        protected static string getRsString(LoadBalancerGroup group, ServerDefinition server, IpAddressDefinition ip)
        {
            // When group is non-null, server and ip must both be non-null, because
            // ModelStringBuilder reads their members without checking them.
            return ModelStringBuilder.getRsString(group, server, ip);
        }


        protected string getNICString(Parts nic)
        {
            return ModelStringBuilder.getNICString(nic);
        }

        protected string getMachineString(Machine machine)
        {
            return ModelStringBuilder.getMachineString(machine);
        }
        #endregion

        #region CMDBアクセス

        protected void removeManager(Transaction session, Manager manager)
        {
            // This wrapper does not commit. Committing the removal is left to whoever owns the
            // session.
            dbUtility.RemoveManager(session, manager);
        }

        /// <summary>
        /// 予約の取得
        /// </summary>
        protected bool reserveModel(Guid identifier, string owner)
        {
            // Takes no Transaction, so the reservation is not tied to any session the caller
            // holds. The bool from CmdbUtility.ReserveModel is returned unchanged.
            return dbUtility.ReserveModel(identifier, owner);
        }

        /// <summary>
        /// 予約の解除
        /// </summary>
        protected void unreserveModel(Guid identifier, string owner)
        {
            // Also runs independently of any caller transaction. It returns nothing, so this layer
            // gives no sign of whether a reservation was actually released.
            dbUtility.UnreserveModel(identifier, owner);

        }

        protected void removeNetworkDevice(Transaction session, NetworkDevice device)
        {
            dbUtility.RemoveNetworkDevice(session, device);
        }

        protected void removeDeviceVlan(Transaction session, DeviceVlan vlan)
        {
            dbUtility.RemoveDeviceVlan(session, vlan);
        }

        protected void removeDevicePort(Transaction session, DevicePort port)
        {
            dbUtility.RemoveDevicePort(session, port);
        }

        protected void removeLoadBalancerGroup(Transaction session, LoadBalancerGroup group)
        {
            dbUtility.RemoveLoadBalancerGroup(session, group);
        }

        protected static void updataManagerConnectionStatus(Manager manager, ZenvoNor.ConnectionStatus status)
        {
            // コネクション状態に変更がない場合は更新しない
            if (manager == null || manager.Identifier == Guid.Empty || manager.ConnectionStatus == status)
            {
                // Also returns early for a null manager, or for one whose Identifier is Guid.Empty
                // and so cannot be read back. In every early-return case no transaction is opened.
                return;
            }

            // Opens its own transaction from Cmdb.Default instead of taking a caller's session, so
            // this commit is separate from any work the caller has in progress. The using block
            // disposes the session on every exit path.
            using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                // The stored record is read only to confirm it exists. Update then receives the
                // caller's manager object, not target, with all of that object's current field
                // values.
                Manager target = dao.Read(manager.Identifier);
                if (target != null)
                {
                    // The caller's object is changed only after the record is found. If the record
                    // is missing, the manager keeps its old status and nothing is committed.
                    manager.ConnectionStatus = status;
                    dao.Update(manager);
                    session.Commit();
                }
            }
        }

        /// <summary>
        /// スイッチを取得
        /// </summary>
        protected List<NetworkDevice> getSwitchs(Transaction session, Manager manager)
        {
            // Returns the list produced by CmdbUtility.GetSwitchs for this manager. The search
            // helpers further down take lists like this as input, since they take no session.
            return this.dbUtility.GetSwitchs(session, manager);
        }

        protected List<NetworkDevice> getUnknownSwitchs(Transaction session)
        {
            // Unlike getSwitchs this takes no manager, so only the session is passed on.
            return this.dbUtility.GetUnknownSwitchs(session);
        }

        /// <summary>
        /// スイッチを取得
        /// </summary>
        protected NetworkDevice getSwitch(Transaction session, DevicePort port)
        {
            // Returns a single device for the port rather than a list. What comes back when
            // nothing matches is decided by CmdbUtility.
            return this.dbUtility.GetSwitch(session, port);
        }

        /// <summary>
        /// ポートを取得
        /// </summary>
        protected List<DevicePort> getDevicePorts(Transaction session, NetworkDevice device)
        {
            return this.dbUtility.GetDevicePorts(session, device);
        }

        /// <summary>
        /// ポートを取得
        /// </summary>
        protected List<DevicePort> getDevicePorts(Transaction session, DeviceVlan vlan)
        {
            // Overloaded on the second argument: NetworkDevice above and DeviceVlan here. C#
            // resolves the overload by static type, so a bare null literal as that argument will
            // not compile as ambiguous.
            return this.dbUtility.GetDevicePorts(session, vlan);
        }

        /// <summary>
        /// サーバーを取得
        /// </summary>
        protected Machine getPhysicalMachine(Transaction session, Machine machine)
        {
            return this.dbUtility.GetPhysicalMachine(session, machine);
        }

        /// <summary>
        /// NICを取得
        /// </summary>
        protected List<Parts> getNICs(Transaction session, Machine machine)
        {
            return this.dbUtility.GetNICs(session, machine);
        }

        /// <summary>
        /// NICを取得
        /// </summary>
        protected List<Parts> getNICs(Transaction session, DevicePort port)
        {
            return this.dbUtility.GetNICs(session, port);
        }

        public List<Parts> getNICs(Transaction session)
        {
            // getNICs has three overloads: by machine, by port, and with only a session. This last
            // one is public while the other two are protected, so code outside derived classes can
            // call it.
            return this.dbUtility.GetNICs(session);
        }

        /// <summary>
        /// VLANを取得
        /// </summary>
        protected List<DeviceVlan> getDeviceVlans(Transaction session, Manager manager)
        {
            return this.dbUtility.GetDeviceVlans(session, manager);
        }

        protected List<DeviceVlan> getUnknownDeviceVlans(Transaction session, Manager manager)
        {
            // The unknown-VLAN fetch also takes the manager, whereas getUnknownSwitchs and
            // getUnknownLoadBalancers take only the session.
            return this.dbUtility.GetUnknownDeviceVlans(session, manager);
        }

        /// <summary>
        /// IPアドレス定義を取得
        /// </summary>
        protected List<IpAddressDefinition> getIpAddressDefinitions(Transaction session, ServerDefinition server)
        {
            return this.dbUtility.GetIpAddressDefinitions(session, server);
        }

        /// <summary>
        /// ロードバランサを取得
        /// </summary>
        protected List<NetworkDevice> getLoadBalancers(Transaction session, Manager manager)
        {
            return this.dbUtility.GetLoadBalancers(session, manager);
        }

        protected List<NetworkDevice> getUnknownLoadBalancers(Transaction session)
        {
            return this.dbUtility.GetUnknownLoadBalancers(session);
        }

        /// <summary>
        /// ロードバランサグループを取得
        /// </summary>
        protected List<LoadBalancerGroup> getLoadBalancerGroups(Transaction session, NetworkDevice device)
        {
            return this.dbUtility.GetLoadBalancerGroups(session, device);
        }

        protected List<LoadBalancerGroup> getUnknownLoadBalancerGroups(Transaction session, NetworkDevice device)
        {
            return this.dbUtility.GetUnknownLoadBalancerGroups(session, device);
        }

        /// <summary>
        /// ロードバランサグループを取得
        /// </summary>
        protected List<LoadBalancerGroup> getLoadBalancerGroups(Transaction session, Manager manager)
        {
            // Overloaded on NetworkDevice and Manager; as with getDevicePorts, a bare null second
            // argument is ambiguous between the two.
            return this.dbUtility.GetLoadBalancerGroups(session, manager);
        }

        /// <summary>
        /// サーバー定義を取得
        /// </summary>
        protected List<ServerDefinition> getServerDefinitions(Transaction session, LoadBalancerGroup group)
        {
            return this.dbUtility.GetServerDefinitions(session, group);
        }

        /// <summary>
        /// ネットワークデバイスの存在判定
        /// </summary>
        protected bool containsNetworkDevice(string deviceName, IPAddress deviceIp, List<NetworkDevice> searchDevices)
        {
            // The three containsNetworkDevice overloads differ only in key: name and address,
            // address only, or name only. None takes a session, so each works on a list the caller
            // has already loaded.
            return this.dbUtility.ContainsNetworkDevice(deviceName, deviceIp, searchDevices);
        }

        /// <summary>
        /// ネットワークデバイスの存在判定
        /// </summary>
        protected bool containsNetworkDevice(IPAddress deviceIp, List<NetworkDevice> searchDevices)
        {
            return this.dbUtility.ContainsNetworkDevice(deviceIp, searchDevices);
        }

        /// <summary>
        /// ネットワークデバイスの存在判定
        /// </summary>
        protected bool containsNetworkDevice(string deviceName, List<NetworkDevice> searchDevices)
        {
            // Because both the (string, List) and (IPAddress, List) overloads exist, a null first
            // argument must be cast to the intended type to compile.
            return this.dbUtility.ContainsNetworkDevice(deviceName, searchDevices);
        }

        /// <summary>
        /// NICの存在判定
        /// </summary>
        protected bool containsNIC(string mac, List<Parts> searchNICs)
        {
            return this.dbUtility.ContainsNIC(mac, searchNICs);
        }

        /// <summary>
        /// ポートの存在判定
        /// </summary>
        protected bool containsDevicePort(IPAddress deviceIp, string portName,
            List<DevicePort> searchPorts)
        {
            // Ports are keyed by the owning device's address plus the port name, while the Unkown
            // variant below matches by port name alone.
            return this.dbUtility.ContainsDevicePort(deviceIp, portName, searchPorts);
        }

        /// <summary>
        /// ポートの存在判定
        /// </summary>
        protected bool containsUnkownDevicePort(string portName, List<DevicePort> searchPorts)
        {
            return this.dbUtility.ContainsUnkownDevicePort(portName, searchPorts);
        }

        /// <summary>
        /// VLANの存在判定
        /// </summary>
        protected bool containsDeviceVlan(string vlanName, int vlanId,
            VlanType vlanType, List<DeviceVlan> searchVlans)
        {
            // Matches on name, id and type together, whereas the two-argument overload below takes
            // only the name.
            return this.dbUtility.ContainsDeviceVlan(vlanName, vlanId, vlanType, searchVlans);
        }

        /// <summary>
        /// VLANの存在判定
        /// </summary>
        protected bool containsDeviceVlan(string vlanName, List<DeviceVlan> searchVlans)
        {
            return this.dbUtility.ContainsDeviceVlan(vlanName, searchVlans);
        }

        /// <summary>
        /// IPAddressDefinitionの存在判定
        /// </summary>
        protected bool containsIpAddressDefinition(IPAddress rsIpAddress,
            List<IpAddressDefinition> searchIpAddress)
        {
            return this.dbUtility.ContainsIpAddressDefinition(rsIpAddress, searchIpAddress);
        }

        /// <summary>
        /// VSの存在判定
        /// </summary>
        protected bool containsLoadBalancerGroup(string vsName, IPAddress vsIpAddress,
            string vsPort, LoadBalanceType loadBalanceType, SessionType sessionType,
            ProtocolType protocolType, List<LoadBalancerGroup> searchGroups)
        {
            // vsPort is a string here, while rsPort in the longer overload is an int. Callers
            // therefore pass the virtual port as text and the real-server port as a number.
            return this.dbUtility.ContainsLoadBalancerGroup(vsName, vsIpAddress, vsPort,
                loadBalanceType, sessionType, protocolType, searchGroups);
        }

        /// <summary>
        /// RSの存在判定
        /// </summary>
        protected bool containsLoadBalancerGroup(string vsName, IPAddress vsIpAddress,
            string vsPort, LoadBalanceType loadBalanceType,
            SessionType sessionType, ProtocolType protocolType,
            IPAddress segment, int rsPort, int weight, List<LoadBalancerGroup> searchGroups)
        {
            // Adds segment, rsPort and weight to the seven virtual-server keys of the overload
            // above.
            return this.dbUtility.ContainsLoadBalancerGroup(vsName, vsIpAddress, vsPort,
                loadBalanceType, sessionType, protocolType, segment, rsPort, weight, searchGroups);
        }

        /// <summary>
        /// VSの存在判定
        /// </summary>
        protected bool containsUnkownLoadBalancerGroup(IPAddress vsIpAddress,
            string vsPort, List<LoadBalancerGroup> searchGroups)
        {
            // This Unkown variant is keyed only by virtual address and port.
            return this.dbUtility.ContainsUnkownLoadBalancerGroup(vsIpAddress, vsPort, searchGroups);
        }

        /// <summary>
        /// ネットワークデバイスの取得
        /// </summary>
        protected NetworkDevice getNetworkDevice(string deviceName, IPAddress deviceIp, List<NetworkDevice> searchDevices)
        {
            // Each lookup in this group mirrors a contains check with the same keys and returns
            // the matching object instead of a bool. What it returns when nothing matches is
            // decided by CmdbUtility.
            return this.dbUtility.GetNetworkDevice(deviceName, deviceIp, searchDevices);
        }

        /// <summary>
        /// ネットワークデバイスの取得
        /// </summary>
        protected NetworkDevice getNetworkDevice(IPAddress deviceIp, List<NetworkDevice> searchDevices)
        {
            return this.dbUtility.GetNetworkDevice(deviceIp, searchDevices);
        }

        /// <summary>
        /// ネットワークデバイスの取得
        /// </summary>
        protected NetworkDevice getNetworkDevice(string deviceName, List<NetworkDevice> searchDevices)
        {
            return this.dbUtility.GetNetworkDevice(deviceName, searchDevices);
        }

        /// <summary>
        /// ポートの取得
        /// </summary>
        protected DevicePort getDevicePort(IPAddress deviceIp, string portName,
            List<DevicePort> searchPorts)
        {
            return this.dbUtility.GetDevicePort(deviceIp, portName, searchPorts);
        }

        /// <summary>
        /// ポートの取得
        /// </summary>
        protected DevicePort getUnkownDevicePort(string portName, List<DevicePort> searchPorts)
        {
            return this.dbUtility.GetUnkownDevicePort(portName, searchPorts);
        }

        /// <summary>
        /// VLANの取得
        /// </summary>
        protected DeviceVlan getDeviceVlan(string vlanName, int vlanId,
            VlanType vlanType, List<DeviceVlan> searchVlans)
        {
            return this.dbUtility.GetDeviceVlan(vlanName, vlanId, vlanType, searchVlans);
        }

        /// <summary>
        /// VLANの取得
        /// </summary>
        protected DeviceVlan getDeviceVlan(string vlanName, List<DeviceVlan> searchVlans)
        {
            return this.dbUtility.GetDeviceVlan(vlanName, searchVlans);
        }

        /// <summary>
        /// IPAddressDefinitionの取得
        /// </summary>
        protected IpAddressDefinition getIpAddressDefinition(IPAddress rsIpAddress,
            List<IpAddressDefinition> searchIpAddress)
        {
            return this.dbUtility.GetIpAddressDefinition(rsIpAddress, searchIpAddress);
        }

        /// <summary>
        /// VSの取得
        /// </summary>
        protected LoadBalancerGroup getLoadBalancerGroup(string vsName, IPAddress vsIpAddress,
            string vsPort, LoadBalanceType loadBalanceType, SessionType sessionType,
            ProtocolType protocolType, IPAddress segment, int rsPort, int weight,
            List<LoadBalancerGroup> searchGroups)
        {
            // Only the ten-key form exists as a getter; there is no seven-key getLoadBalancerGroup
            // matching the shorter contains overload.
            return this.dbUtility.GetLoadBalancerGroup(vsName, vsIpAddress, vsPort,
                loadBalanceType, sessionType, protocolType, segment, rsPort, weight, searchGroups);
        }

        /// <summary>
        /// NICの取得
        /// </summary>
        protected Parts getNIC(string mac, List<Parts> searchNICs)
        {
            return this.dbUtility.GetNIC(mac, searchNICs);
        }

        /// <summary>
        /// Vlanのカウント取得
        /// </summary>
        protected int getDeviceVlanCount(string vlanName, int vlanId,
            VlanType vlanType, List<DeviceVlan> searchVlans)
        {
            // Returns a count rather than a bool, so a caller can tell a single match from several
            // with the same name, id and type.
            return this.dbUtility.GetDeviceVlanCount(vlanName, vlanId, vlanType, searchVlans);
        }

        /// <summary>
        /// Vlan紐付け
        /// </summary>
        protected void connectDeviceVlanRalation(Transaction session, DeviceVlan vlan, DevicePort port, BindStatus status)
        {
            // Pairs with updateBindStatus, which takes the same vlan and port plus a new
            // BindStatus, and with the disconnect overloads below.
            this.dbUtility.ConnectDeviceVlanRalation(session, vlan, port, status);
        }

        /// <summary>
        /// Vlan紐付け解除
        /// </summary>
        protected void disconnectDeviceVlanRalation(Transaction session, DeviceVlan vlan, DevicePort port)
        {
            this.dbUtility.DisconnectDeviceVlanRalation(session, vlan, port);
        }

        /// <summary>
        /// Vlan紐付け解除
        /// </summary>
        protected void disconnectDeviceVlanRalation(Transaction session, DeviceVlan vlan, NetworkDevice device)
        {
            // Takes a NetworkDevice instead of a port, so it is not limited to one specific port
            // link.
            this.dbUtility.DisconnectDeviceVlanRalation(session, vlan, device);
        }

        /// <summary>
        /// Vlan紐付け情報更新
        /// </summary>
        protected void updateBindStatus(Transaction session, DeviceVlan vlan, DevicePort port, BindStatus status)
        {
            this.dbUtility.UpdateBindStatus(session, vlan, port, status);
        }

        /// <summary>
        /// スイッチを作成
        /// </summary>
        public void createSwitch(Transaction session, Manager manager, NetworkDevice device)
        {
            // From here on, the create, connect, disconnect and changeDeletePending helpers are
            // public rather than protected, so code outside the class hierarchy can call them on
            // an instance. Like the others, they do not call Commit themselves.
            this.dbUtility.CreateSwitch(session, manager, device);
        }

        /// <summary>
        /// ポートを作成
        /// </summary>
        public void createDevicePort(Transaction session, NetworkDevice device, DevicePort port)
        {
            this.dbUtility.CreateDevicePort(session, device, port);
        }

        /// <summary>
        /// VLANを作成
        /// </summary>
        public void createDeviceVlan(Transaction session, Manager manager, DeviceVlan vlan)
        {
            this.dbUtility.CreateDeviceVlan(session, manager, vlan);
        }

        /// <summary>
        /// ロードバランサを作成
        /// </summary>
        public void createLoadBalancer(Transaction session, Manager manager, NetworkDevice device)
        {
            this.dbUtility.CreateLoadBalancer(session, manager, device);
        }

        /// <summary>
        /// ロードバランサグループを作成
        /// </summary>
        public void createLoadBalancerGroup(Transaction session, NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            this.dbUtility.CreateLoadBalancerGroup(session, device, lbGroup);
        }

        /// <summary>
        /// ロードバランサグループの間の関係を作成
        /// </summary>
        public void connectLoadBalancerGroupRelation(Transaction session,
            ServerDefinition server, LoadBalancerGroup lbGroup, IpAddressDefinition ip)
        {
            // Needs all three objects, the same set from which the three-argument getRsString
            // builds its text.
            this.dbUtility.ConnectLoadBalancerGroupRelation(session, server, lbGroup, ip);
        }

        /// <summary>
        /// ロードバランサグループの間の関係を解除
        /// </summary>
        public void disconnectLoadBalancerGroupRelation(Transaction session,
            ServerDefinition server, LoadBalancerGroup lbGroup, IpAddressDefinition ip)
        {
            this.dbUtility.DisconnectLoadBalancerGroupRelation(session, server, lbGroup, ip);
        }

        /// <summary>
        /// 削除予定状態の切り替え
        /// </summary>
        public void changeDeletePending(Transaction session, NetworkDevice device, bool setFlg)
        {
            // setFlg selects whether the pending-delete state is set or cleared. The four
            // overloads cover devices, ports, VLANs and load balancer groups.
            this.dbUtility.ChangeDeletePending(session, device, setFlg);
        }

        /// <summary>
        /// 削除予定状態の切り替え
        /// </summary>
        public void changeDeletePending(Transaction session, DevicePort port, bool setFlg)
        {
            this.dbUtility.ChangeDeletePending(session, port, setFlg);
        }

        /// <summary>
        /// 削除予定状態の切り替え
        /// </summary>
        public void changeDeletePending(Transaction session, DeviceVlan vlan, bool setFlg)
        {
            this.dbUtility.ChangeDeletePending(session, vlan, setFlg);
        }

        /// <summary>
        /// 削除予定状態の切り替え
        /// </summary>
        public void changeDeletePending(Transaction session, LoadBalancerGroup lbGroup, bool setFlg)
        {
            this.dbUtility.ChangeDeletePending(session, lbGroup, setFlg);
        }
        #endregion
    }
}
