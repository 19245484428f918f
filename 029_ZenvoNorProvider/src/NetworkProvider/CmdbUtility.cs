/*
 * Wraps the CMDB data-access objects taken from a Transaction to delete, query, create and relink
 * network inventory: managers, switches, load balancers, ports, VLANs, load balancer groups,
 * server definitions and NICs. Removal cascades downward, from manager to VLANs and devices and
 * from device to ports and groups, and a removed device's IP-keyed entry in
 * NetvisorProClientProtocol.LockObjects is dropped under its shared lock. Query methods copy DAO
 * enumerations into lists and filter them, and the Contains and Get helpers then search those
 * in-memory lists by name, address or settings. Reservations use a write-mode Reservation object
 * instead of a transaction, and delete-pending edits toggle a single flag bit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SystemProvisioning = ZenvoNor;
using Model = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.Net;
using PvmLogWrapper;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetvisorPro;

namespace ZenvoNor.Provider.NetworkProvider
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls. Every database step uses the
    /// Transaction the caller passes in, except the port lookups in ContainsDevicePort and
    /// GetDevicePort, which open and dispose their own through Cmdb.Default.
    /// </summary>
    public class CmdbUtility
    {
        /// <summary>
        /// 管理の削除
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        public void RemoveManager( Transaction session, Manager manager )
        {
            // DaoLayer
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            // All DAOs here come from the caller's session, so the VLAN, device and manager
            // deletions share that same session.
            Dao.NetworkDevice device = session.GetDao<Dao.NetworkDevice>();
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();

            // VLAN
            IEnumerable<DeviceVlan> vlans = vlanDao.Enumerate( manager );
            // VLANs tied to the manager are removed first. RemoveDeviceVlan also deletes their
            // manager relation rows before deleting each VLAN row.
            foreach( DeviceVlan vlan in vlans )
            {
                RemoveDeviceVlan( session, vlan );
            }

            // スイッチの削除

            IEnumerable<Model.NetworkDevice> devices = device.Enumerate( manager );
            // Each device of the manager is passed to RemoveNetworkDevice whatever its type,
            // switch or load balancer. That method removes its ports and load balancer groups and
            // drops its NetvisorPro lock entry. Only after this does the manager row itself go.
            foreach ( Model.NetworkDevice d in devices )
            {
                RemoveNetworkDevice( session, d );
            }

            // 管理を削除する
            managerDao.Delete( manager );

        }

        /// <summary>
        /// CMDB上からネットワーク機器を削除する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="NetworkDevice"></param>
        public void RemoveNetworkDevice( Transaction session, Model.NetworkDevice device )
        {
            // DaoLayer
            Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
            // Ports and load balancer groups are deleted before the device row itself, which is
            // the same children-first order RemoveManager follows one level up.
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
            Dao.LoadBalancerGroup groupDao = session.GetDao<Dao.LoadBalancerGroup>();

            // ポート
            IEnumerable<DevicePort> ports = portDao.Enumerate( device );
            // Each port is removed on its own through RemoveDevicePort. A device with no ports
            // simply skips this loop.
            foreach ( DevicePort port in ports )
            {
                RemoveDevicePort( session, port );
            }

            // ロードバランサグループ
            IEnumerable<LoadBalancerGroup> groups = groupDao.Enumerate( device );
            // Groups are deleted one by one. Their links to server definitions are not touched
            // here, only the group rows through the group DAO.
            foreach ( LoadBalancerGroup group in groups )
            {
                RemoveLoadBalancerGroup( session, group );
            }

            // 機器を削除する
            deviceDao.Delete( device );

            // remove a lock object of the netvisor pro object.
            lock (NetvisorProClientProtocol.lockObjectsTransaction)
            {
                // LockObjects is keyed by the string form of the device IP, so IpAddress must be
                // non-null here. The ContainsKey check turns removal into a no-op for devices that
                // never got an entry. Taking lockObjectsTransaction serialises this
                // check-and-remove with any other code that locks the same object.
                if (NetvisorProClientProtocol.LockObjects.ContainsKey(device.IpAddress.ToString()))
                    NetvisorProClientProtocol.LockObjects.Remove(device.IpAddress.ToString());
            }

        }

        /// <summary>
        /// VLANを削除する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        public void RemoveDeviceVlan( Transaction session, DeviceVlan vlan )
        {
            // DaoLayer
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
            // Manager relation rows that refer to the VLAN's Identifier are deleted before the
            // VLAN row, so no manager link outlives the VLAN.
            Dao.ManagerRelation relationDao = session.GetDao<Dao.ManagerRelation>();

            // VLANを削除する
            relationDao.DeleteRelated( vlan.Identifier );
            vlanDao.Delete( vlan );
        }

        /// <summary>
        /// ポートを削除する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="port"></param>
        public void RemoveDevicePort( Transaction session, DevicePort port )
        {
            // DaoLayer
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();

            // ポートを削除する
            portDao.Delete( port );
        }

        /// <summary>
        /// ロードバランサグループを削除する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="group"></param>
        public void RemoveLoadBalancerGroup( Transaction session, LoadBalancerGroup group )
        {
            // DaoLayer
            Dao.LoadBalancerGroup groupDao = session.GetDao<Dao.LoadBalancerGroup>();

            // ロードバランサグループを削除する
            groupDao.Delete( group );
        }

        /// <summary>
        /// 情報登録対象のモデル予約処理を行う
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="onwer"></param>
        /// <returns></returns>
        public bool ReserveModel( Guid identifier, string owner )
        {
            // The reservation pairs the model Guid with owner. UnreserveModel and UnreserveAll
            // later pick it out by that owner string.
            Model.Reservation request =
                new Model.Reservation( identifier, owner );
            // TryCreate takes an array, so the single request is wrapped in a one-element array.
            Model.Reservation[] requests = new Model.Reservation[] { request };
            // A fresh Reservation in MappedFileMode.Write is built on every call. It works apart
            // from any Transaction used elsewhere in this class.
            Reservation reservation =
                new Reservation( MappedFileMode.Write );
            // The TryCreate result is passed straight back: true when the reservation was made,
            // false when TryCreate refused the request.
            if ( reservation.TryCreate( requests ) )
            {
                // 予約成功
                return true;
            }
            else
            {
                // 予約失敗
                return false;
            }
        }

        /// <summary>
        /// 予約を全部削除する
        /// </summary>
        /// <param name="onwer"></param>
        public void UnreserveAll( string owner )
        {
            // Every reservation call in this class opens its own write-mode Reservation. No
            // instance is kept between calls.
            Reservation reservation =
                new Reservation( MappedFileMode.Write );
            // Removes every reservation held by owner in one step. Which entries match follows
            // Reservation.DeleteAll, since owner is passed through unchanged.
            reservation.DeleteAll( owner );
        }

        /// <summary>
        /// 予約をモデル単位で削除する
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="onwer"></param>
        public void UnreserveModel( Guid identifier, string owner )
        {
            Reservation reservation =
                new Reservation( MappedFileMode.Write );
            // Reads the current reservation for identifier. A null result means nothing is
            // reserved, and the method returns without change.
            Model.Reservation res = reservation.Read( identifier );
            // Owner is compared with ordinary string equality. A reservation held by another
            // owner, or by the same name in different letter case, is left in place.
            if ( res != null && res.Owner == owner )
            {
                // The reservation just read is handed back to Delete in a one-element array, since
                // Delete takes a collection of requests.
                Model.Reservation[] requests = new Model.Reservation[] { res };
                reservation.Delete( requests );
            }
        }

        #region "Get"

        /// <summary>
        /// 管理に登録されているスイッチを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<NetworkDevice> GetSwitchs( Transaction session, Manager manager )
        {
            // Works within the caller's session, so devices created or deleted earlier in the same
            // session are seen as that DAO presents them.
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();
            IEnumerable<NetworkDevice> squery = networkDao.Enumerate( manager );
            List<NetworkDevice> swlist = new List<NetworkDevice>( squery );
            // Keeps only Switch and VirtualSwitch devices, dropping load balancers and every other
            // type linked to the manager. An empty enumeration gives an empty list, never null.
            swlist.RemoveAll(
                delegate( NetworkDevice device )
                {
                    return device.Type != NetworkDeviceType.Switch &&
                           device.Type != NetworkDeviceType.VirtualSwitch;
                }
            );
            return swlist;
        }

        /// <summary>
        /// 管理に登録されていないスイッチを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public List<NetworkDevice> GetUnknownSwitchs( Transaction session )
        {
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            // Starts from every network device in the CMDB, not from one manager's devices.
            IEnumerable<NetworkDevice> squery = networkDao.Enumerate();
            List<NetworkDevice> swlist = new List<NetworkDevice>( squery );
            swlist.RemoveAll(
                delegate( NetworkDevice device )
                {
                    // One manager query runs per device inside the predicate. A device survives
                    // only when it is a Switch or VirtualSwitch and no manager at all is linked to
                    // it; a link to any manager excludes it.
                    List<Manager> mllist = new List<Manager>( managerDao.Enumerate( device ) );

                    // スイッチ以外またはすでに呼び出し元の管理に登録されている場合はリストから除外する
                    return (device.Type != NetworkDeviceType.Switch &&
                            device.Type != NetworkDeviceType.VirtualSwitch) || mllist.Count > 0;
                }
            );
            return swlist;
        }

        /// <summary>
        /// スイッチを取得する
        /// </summary>
        /// <param name="network"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public NetworkDevice GetSwitch( Transaction session, DevicePort port )
        {
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();
            // Looks up the device that owns port. The Contains and Get port helpers call this with
            // their own short-lived transactions to compare device IPs.
            NetworkDevice device = networkDao.Read( port );
            return device;
        }

        /// <summary>
        /// ポートリストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<DevicePort> GetDevicePorts( Transaction session, NetworkDevice device )
        {
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
            // The enumeration is copied into a new list, so callers can filter it or search it
            // with the helpers below without re-querying.
            IEnumerable<DevicePort> squery = portDao.Enumerate( device );
            List<DevicePort> portlist = new List<DevicePort>( squery );
            return portlist;
        }

        /// <summary>
        /// VLAN配下のポートリストを取得する。
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        /// <returns></returns>
        public List<DevicePort> GetDevicePorts( Transaction session, DeviceVlan vlan )
        {
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
            // Same as the device overload, but selects the ports attached to one VLAN.
            IEnumerable<DevicePort> squery = portDao.Enumerate( vlan );
            List<DevicePort> portlist = new List<DevicePort>( squery );
            return portlist;
        }

        /// <summary>
        /// 物理マシンを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machine"></param>
        /// <returns></returns>
        public Machine GetPhysicalMachine( Transaction session, Machine machine )
        {
            // Non-logical machines are returned as they are without touching the session. Only
            // logical ones are mapped to their physical host through ReadPhysical.
            if(!NetworkUtility.IsLogicalMachine(machine))
            {
                return machine;
            }

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Machine physicalMachine = machineDao.ReadPhysical( machine );

            return physicalMachine;

        }

        /// <summary>
        /// 物理サーバーのネットワークを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machine"></param>
        /// <returns></returns>
        public List<Parts> GetNICs( Transaction session, Machine machine )
        {
            Dao.Parts partsDao = session.GetDao<Dao.Parts>();
            // Reads every part of the machine, then keeps only PartsType.Nic entries. A machine
            // with no NICs yields an empty list.
            IEnumerable<Parts> squery = partsDao.Enumerate( machine );
            List<Parts> partsList = new List<Parts>( squery );
            partsList.RemoveAll(
                delegate( Parts parts )
                {
                    // NICパーツ以外は除外する
                    return parts.Type != PartsType.Nic;
                }
            );
            return partsList;
        }

        /// <summary>
        /// ポート配下のネットワークを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<Parts> GetNICs( Transaction session, DevicePort port )
        {
            Dao.Parts partsDao = session.GetDao<Dao.Parts>();
            // Same NIC filter as the machine overload, applied to the parts the DAO returns for
            // one device port.
            IEnumerable<Parts> squery = partsDao.Enumerate( port );
            List<Parts> partsList = new List<Parts>( squery );
            partsList.RemoveAll(
                delegate( Parts parts )
                {
                    // NICパーツ以外は除外する
                    return parts.Type != PartsType.Nic;
                }
            );
            return partsList;
        }
        /// <summary>
        /// 管理配下のネットワークを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<Parts> GetNICs( Transaction session )
        {
            Dao.Parts partsDao = session.GetDao<Dao.Parts>();
            // With no filter argument, this scans all parts in the CMDB before dropping the
            // non-NIC ones.
            IEnumerable<Parts> squery = partsDao.Enumerate();
            List<Parts> partsList = new List<Parts>( squery );
            partsList.RemoveAll(
                delegate( Parts parts )
                {
                    // NICパーツ以外は除外する
                    return parts.Type != PartsType.Nic;
                }
            );
            return partsList;
        }

        /// <summary>
        /// ネットワークリストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<DeviceVlan> GetDeviceVlans( Transaction session, Manager manager )
        {
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
            // Returns the VLANs linked to one manager, in DAO order, as a new list.
            IEnumerable<DeviceVlan> vlanQuery = vlanDao.Enumerate( manager );
            List<DeviceVlan> vlanList = new List<DeviceVlan>( vlanQuery );
            return vlanList;
        }
        /// <summary>
        /// ネットワークリストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<DeviceVlan> GetDeviceVlans( Transaction session, NetworkDevice device )
        {
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
            // Returns the VLANs linked to one network device. GetUnknownDeviceVlans calls this
            // once per switch.
            IEnumerable<DeviceVlan> vlanQuery = vlanDao.Enumerate( device );
            List<DeviceVlan> vlanList = new List<DeviceVlan>( vlanQuery );
            return vlanList;
        }

        /// <summary>
        /// 検出したType NICが割り当てられたネットワークを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<DeviceVlan> GetUnknownDeviceVlans( Transaction session, Manager manager )
        {
            // 登録されたスイッチの
            List<NetworkDevice> switchList = GetSwitchs( session, manager );

            // VLANs are gathered switch by switch for the manager. No de-duplication is done, so a
            // VLAN returned for two switches appears twice.
            List<DeviceVlan> deviceVlanList = new List<DeviceVlan>();
            foreach ( NetworkDevice swDevice in switchList )
            {
                // VLANを取得
                deviceVlanList.AddRange( GetDeviceVlans( session, swDevice ) );
            }

            // Vlan Daoを取得
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();

            // managerDaoを取得
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();

            // vlanから指定managerを除いたものを取得した登録済みの + VLANIDが0のものを除く
            deviceVlanList.RemoveAll(
                delegate( DeviceVlan vlan )
                {
                    // 登録済みの簡易NIC情報を取得
                    List<Manager> mllist = new List<Manager>( managerDao.Enumerate( vlan ) );
                    // A VLAN is kept only if its Type is Unknown and it either has no manager link
                    // or has VlanId 0. Example: an Unknown VLAN with id 10 linked to one manager
                    // is removed; the same VLAN with id 0 is kept; any VLAN whose Type is not
                    // Unknown is removed whatever its links.
                    return vlan.Type != VlanType.Unknown || (mllist.Count > 0 && vlan.VlanId != 0);
                }
            );

            // The survivors keep their switch-by-switch order from the gathering loop.
            return deviceVlanList;
        }


        /// <summary>
        /// IPアドレス定義リストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="server"></param>
        /// <returns></returns>
        public List<IpAddressDefinition> GetIpAddressDefinitions( Transaction session, ServerDefinition server )
        {
            Dao.IpAddressDefinition definitionDao = session.GetDao<Dao.IpAddressDefinition>();
            // Lists the IP address definitions of one server definition. Their ServerDefinitionId,
            // NicNumber and NicIndex are later read by the load balancer relation methods.
            IEnumerable<IpAddressDefinition> defQuery = definitionDao.Enumerate( server );
            List<IpAddressDefinition> defList = new List<IpAddressDefinition>( defQuery );
            return defList;
        }

        /// <summary>
        /// 管理に登録されているロードバランサを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<NetworkDevice> GetLoadBalancers( Transaction session, Manager manager )
        {
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();
            IEnumerable<NetworkDevice> squery = networkDao.Enumerate( manager );
            List<NetworkDevice> swlist = new List<NetworkDevice>( squery );
            // Unlike GetSwitchs, only the LoadBalancer type is kept, so switches of the same
            // manager are dropped.
            swlist.RemoveAll(
                delegate( NetworkDevice device )
                {
                    return device.Type != NetworkDeviceType.LoadBalancer;
                }
            );
            return swlist;
        }

        /// <summary>
        /// 管理に登録されていないロードバランサを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public List<NetworkDevice> GetUnknownLoadBalancers( Transaction session )
        {
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            IEnumerable<NetworkDevice> squery = networkDao.Enumerate();
            List<NetworkDevice> swlist = new List<NetworkDevice>( squery );
            swlist.RemoveAll(
                delegate( NetworkDevice device )
                {
                    // Mirrors GetUnknownSwitchs: a device is kept only when it is a LoadBalancer
                    // and no manager of any kind is linked to it.
                    List<Manager> mllist = new List<Manager>( managerDao.Enumerate( device ) );

                    // ロードバランサ以外またはすでに呼び出し元の管理に登録されている場合はリストから除外する
                    return device.Type != NetworkDeviceType.LoadBalancer || mllist.Count > 0;
                }
            );
            return swlist;
        }

        /// <summary>
        /// ロードバランサグループリストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public List<LoadBalancerGroup> GetLoadBalancerGroups( Transaction session, NetworkDevice device )
        {
            Dao.LoadBalancerGroup lbGroupDao = session.GetDao<Dao.LoadBalancerGroup>();
            // Returns every group attached to the device, named or not.
            // GetUnknownLoadBalancerGroups narrows the same enumeration.
            IEnumerable<LoadBalancerGroup> squery = lbGroupDao.Enumerate( device );
            List<LoadBalancerGroup> lbGroupList = new List<LoadBalancerGroup>( squery );
            return lbGroupList;
        }

        /// <summary>
        /// 未登録のロードバランサグループリストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public List<LoadBalancerGroup> GetUnknownLoadBalancerGroups( Transaction session, NetworkDevice device )
        {
            Dao.LoadBalancerGroup lbGroupDao = session.GetDao<Dao.LoadBalancerGroup>();
            IEnumerable<LoadBalancerGroup> squery = lbGroupDao.Enumerate( device );

            // 検出済みのリアルサーバをリストから除外する
            List<LoadBalancerGroup> lbGroupList
                = new List<LoadBalancerGroup>( squery ).FindAll(
                    delegate( LoadBalancerGroup lbGroup )
                    {
                        // Keeps groups whose Name is null or empty and discards every named one,
                        // so here a group counts as unregistered only by lacking a name.
                        return String.IsNullOrEmpty( lbGroup.Name );
                    }
                );

            return lbGroupList;
        }

        /// <summary>
        /// 管理のロードバランサ配下のロードバランサグループリストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public List<LoadBalancerGroup> GetLoadBalancerGroups( Transaction session, Manager manager )
        {
            List<LoadBalancerGroup> lbGroupList = new List<LoadBalancerGroup>();

            // GetLoadBalancers filters by type first, so switches of the manager never contribute
            // groups.
            List<NetworkDevice> lbList = GetLoadBalancers( session, manager );
            foreach ( NetworkDevice lbDevice in lbList )
            {
                // Groups of each load balancer are appended in device order. A manager with no
                // load balancers yields an empty list.
                lbGroupList.AddRange( GetLoadBalancerGroups( session, lbDevice ) );
            }
            return lbGroupList;
        }

        /// <summary>
        /// リアルサーバ定義リストを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public List<ServerDefinition> GetServerDefinitions( Transaction session, LoadBalancerGroup group )
        {
            Dao.ServerDefinition serverDao = session.GetDao<Dao.ServerDefinition>();
            // Returns the server definitions linked to one load balancer group as a new list.
            IEnumerable<ServerDefinition> squery = serverDao.Enumerate( group );
            List<ServerDefinition> serverList = new List<ServerDefinition>( squery );
            return serverList;
        }
        #endregion

        #region "Contains"
        /// <summary>
        /// スイッチが登録されているか
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="switchs"></param>
        /// <returns></returns>
        public bool ContainsNetworkDevice( string deviceName, IPAddress deviceIp, List<NetworkDevice> searchDevices )
        {
            return searchDevices.Exists(
                delegate( NetworkDevice device )
                {
                    // Both a case-insensitive name match and an equal IP are needed. Every listed
                    // device and deviceName must have non-null names, since both are upper-cased.
                    return ( device.Name.ToUpper() == deviceName.ToUpper() && device.IpAddress.Equals( deviceIp ) );
                }
            );
        }
        /// <summary>
        /// 管理に登録されているスイッチかどうか?
        /// </summary>
        /// <param name="deviceIp"></param>
        /// <param name="searchDevices"></param>
        /// <returns></returns>
        public bool ContainsNetworkDevice( IPAddress deviceIp, List<NetworkDevice> searchDevices )
        {
            return searchDevices.Exists(
                delegate( NetworkDevice device )
                {
                    // IPAddress.Equals compares address values, so different instances holding the
                    // same address still match. The name is ignored.
                    return ( device.IpAddress.Equals( deviceIp ) );
                }
            );
        }
        /// <summary>
        /// 検出したType NICが割り当てられたのスイッチ
        /// </summary>
        /// <param name="swName"></param>
        /// <param name="searchSwitch"></param>
        /// <returns></returns>
        public bool ContainsNetworkDevice( string deviceName, List<NetworkDevice> searchDevices )
        {
            return searchDevices.Exists(
                delegate( NetworkDevice device )
                {
                    // Name-only match, case-insensitive, so "SW01" and "sw01" count as the same
                    // device whatever their IPs.
                    return ( device.Name.ToUpper() == deviceName.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 登録されているポートかどうか?
        /// </summary>
        /// <param name="network"></param>
        /// <param name="switchs"></param>
        /// <returns></returns>
        public bool ContainsDevicePort( IPAddress deviceIp, string portName, List<DevicePort> searchPorts )
        {
            return searchPorts.Exists(
                delegate( DevicePort port )
                {
                    NetworkDevice device;
                    // Each candidate port gets its own transaction from Cmdb.Default just to read
                    // its owning device. using disposes it before the comparison runs. The cost is
                    // one lookup per port until a match is found.
                    using ( Transaction mySession = Cmdb.Default.GetTransaction() )
                    {
                        device = GetSwitch( mySession, port );
                    }

                    // A port whose owning device cannot be read is treated as no match rather than
                    // an error. The port name comparison ignores letter case.
                    return ( device != null && device.IpAddress.Equals( deviceIp ) &&
                             port.Name.ToUpper() == portName.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 検出したType NICが割り当てられたかどうか?
        /// </summary>
        /// <param name="network"></param>
        /// <param name="switchs"></param>
        /// <returns></returns>
        public bool ContainsUnkownDevicePort( string portName, List<DevicePort> searchPorts )
        {
            return searchPorts.Exists(
                delegate( DevicePort port )
                {
                    // Checks whether the stored port name is a case-insensitive suffix of
                    // portName. Example: portName "FastEthernet0/1" (15 chars) and port "0/1" (3
                    // chars) compare Substring(12, 3) = "0/1" and match. A port name longer than
                    // portName is rejected by the length test before Substring could throw.
                    return ( portName.Length >= port.Name.Length &&
                             portName.Substring( portName.Length - port.Name.Length, port.Name.Length ).ToUpper() == port.Name.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 管理に登録されているVLANかどうか?
        /// </summary>
        /// <param name="vlanName"></param>
        /// <param name="searchVlans"></param>
        /// <returns></returns>
        public bool ContainsDeviceVlan( string vlanName, int vlanId, VlanType vlanType, List<DeviceVlan> searchVlans )
        {
            return searchVlans.Exists(
                delegate( DeviceVlan serachVlan )
                {
                    // Name (case-insensitive), VlanId and Type must all agree. Example: "vlan10",
                    // 10, Unknown matches a stored "VLAN10", 10, Unknown but not "VLAN10", 20,
                    // Unknown.
                    return ( serachVlan.Name.ToUpper() == vlanName.ToUpper() &&
                             serachVlan.VlanId == vlanId && serachVlan.Type == vlanType );
                }
            );
        }

        /// <summary>
        /// 登録されているVLANかどうか?
        /// </summary>
        /// <param name="vlanName"></param>
        /// <param name="searchVlans"></param>
        /// <returns></returns>
        public bool ContainsDeviceVlan( string vlanName, List<DeviceVlan> searchVlans )
        {
            return searchVlans.Exists(
                delegate( DeviceVlan serachVlan )
                {
                    // Name-only variant. It ignores VlanId and Type, so VLANs with the same name
                    // but different ids count as present.
                    return ( serachVlan.Name.ToUpper() == vlanName.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 登録されているIPアドレスのリアルサーバかどうか?
        /// </summary>
        /// <param name="server"></param>
        /// <param name="searchServers"></param>
        /// <returns></returns>
        public bool ContainsIpAddressDefinition( IPAddress rsIpAddress, List<IpAddressDefinition> searchIpAddress )
        {
            return searchIpAddress.Exists(
                delegate( IpAddressDefinition searchIpAddres )
                {
                    // Only the address is compared. The NIC number and index of the definition
                    // play no part.
                    return (searchIpAddres.IpAddress.Equals(rsIpAddress));
                }
            );
        }

        /// <summary>
        /// 登録済みのロードバランサグループのリアルサーバかどうか?
        /// </summary>
        /// <param name="server"></param>
        /// <param name="searchServers"></param>
        /// <returns></returns>
        public bool ContainsLoadBalancerGroup( string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, SessionType sessionType, ProtocolType protocolType, List<LoadBalancerGroup> searchGroups )
        {
            return searchGroups.Exists(
                delegate( LoadBalancerGroup group )
                {
                    // All six fields must match. The name is case-insensitive, while VirtualPort
                    // is a string compared exactly, so "80" and "080" differ. Stored groups must
                    // have a non-null Name here.
                    return ( group.Name.ToUpper() == vsName.ToUpper() &&
                             group.VirtualIpAddress.Equals( vsIpAddress ) &&
                             group.VirtualPort == vsPort &&
                             group.LoadBalanceType == loadBalanceType &&
                             group.SessionType == sessionType &&
                            group.VirtualProtocol == protocolType );
                }
            );
        }

        /// <summary>
        /// 登録済みのロードバランサグループのリアルサーバかどうか?
        /// </summary>
        /// <param name="server"></param>
        /// <param name="searchServers"></param>
        /// <returns></returns>
        public bool ContainsLoadBalancerGroup( string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, SessionType sessionType, ProtocolType protocolType, IPAddress segment, int rsPort, int weight, List<LoadBalancerGroup> searchGroups )
        {
            return searchGroups.Exists(
                delegate( LoadBalancerGroup group )
                {
                    // A stored group with a null Name matches any vsName, unlike the six-argument
                    // overload. Segment and DefaultRealServerPort must also be equal in addition
                    // to the virtual settings.
                    if((group.Name == null || group.Name.ToUpper() == vsName.ToUpper()) &&
                        group.VirtualIpAddress.Equals( vsIpAddress ) &&
                        group.VirtualPort == vsPort &&
                        group.LoadBalanceType == loadBalanceType &&
                        group.SessionType == sessionType &&
                        group.Segment.Equals( segment ) &&
                        group.DefaultRealServerPort == rsPort &&
                        group.VirtualProtocol == protocolType)
                    {
                        // Weight matters only for WeightedRoundRobin groups. Example: such a group
                        // with capacity 5 matches weight 5 but not 3, while a group of any other
                        // balance type matches whatever weight is passed.
                        if(group.LoadBalanceType == LoadBalanceType.WeightedRoundRobin)
                        {
                            return group.DefaultRealServerCapacity == weight;
                        }else{
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            );
        }

        /// <summary>
        /// 検出したType NICが割り当てられたかどうか?
        /// </summary>
        /// <param name="searchServers"></param>
        /// <returns></returns>
        public bool ContainsUnkownLoadBalancerGroup( IPAddress vsIpAddress, string vsPort, List<LoadBalancerGroup> searchGroups )
        {
            return searchGroups.Exists(
                delegate( LoadBalancerGroup group )
                {
                    // Matches on virtual IP and virtual port string only, ignoring name, balance
                    // type, session type and protocol.
                    return ( group.VirtualIpAddress.Equals( vsIpAddress ) &&
                             group.VirtualPort == vsPort );
                }
            );
        }

        /// <summary>
        /// NICを取得する
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="parts"></param>
        /// <returns></returns>
        public bool ContainsNIC( string mac, List<Parts> searchNICs )
        {
            return searchNICs.Exists(
                delegate( Parts nic )
                {
                    // NICs with no Address are skipped. The compare ignores letter case but not
                    // separators, so upper- and lower-case hex forms match while colon and hyphen
                    // forms do not.
                    return nic.Address != null && nic.Address.ToUpper() == mac.ToUpper();
                }
            );
        }
        #endregion

        #region "Get"
        /// <summary>
        /// スイッチを取得する
        /// </summary>
        /// <param name="network"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public NetworkDevice GetNetworkDevice( string deviceName, IPAddress deviceIp, List<NetworkDevice> searchDevices )
        {
            // Same test as the matching ContainsNetworkDevice overload, but returns the first
            // match in list order, or null when nothing matches.
            return searchDevices.Find(
                delegate( NetworkDevice device )
                {
                    return ( device.Name.ToUpper() == deviceName.ToUpper() && device.IpAddress.Equals( deviceIp ) );
                }
            );
        }

        /// <summary>
        /// 登録されているスイッチを取得する
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="switchs"></param>
        /// <returns></returns>
        public NetworkDevice GetNetworkDevice( IPAddress deviceIp, List<NetworkDevice> searchDevices )
        {
            // Returns the first device with an equal IP, or null. When two devices share an IP,
            // list order decides.
            return searchDevices.Find(
                delegate( NetworkDevice device )
                {
                    return ( device.IpAddress.Equals( deviceIp ) );
                }
            );
        }

        /// <summary>
        /// 検出したType NICが割り当てられたスイッチを取得する
        /// </summary>
        /// <param name="swName"></param>
        /// <param name="searchSwitch"></param>
        /// <returns></returns>
        public NetworkDevice GetNetworkDevice( string deviceName, List<NetworkDevice> searchDevices )
        {
            // First case-insensitive name match, or null when none exists.
            return searchDevices.Find(
                delegate( NetworkDevice device )
                {
                    return ( device.Name.ToUpper() == deviceName.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 登録されているポートを取得する
        /// </summary>
        /// <param name="network"></param>
        /// <param name="switchs"></param>
        /// <returns></returns>
        public DevicePort GetDevicePort( IPAddress deviceIp, string portName, List<DevicePort> searchPorts )
        {
            return searchPorts.Find(
                delegate( DevicePort port )
                {
                    NetworkDevice device;
                    // Like ContainsDevicePort, each candidate opens and disposes its own
                    // transaction to find the owning device. The caller's session, if any, is not
                    // used.
                    using ( Transaction mySession = Cmdb.Default.GetTransaction() )
                    {
                        device = GetSwitch( mySession, port );
                    }

                    // Returns the first port on a device with the given IP whose name matches
                    // case-insensitively. Ports whose owner cannot be read are passed over.
                    return ( device != null && device.IpAddress.Equals( deviceIp ) &&
                             port.Name.ToUpper() == portName.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 検出したType NICが割り当てられたポートを取得する
        /// </summary>
        /// <param name="network"></param>
        /// <param name="switchs"></param>
        /// <returns></returns>
        public DevicePort GetUnkownDevicePort( string portName, List<DevicePort> searchPorts )
        {
            return searchPorts.Find(
                delegate( DevicePort port )
                {
                    // Returns the first port whose name is a case-insensitive suffix of portName,
                    // so list order decides between candidates. Example: ports "1" and "0/1" both
                    // end "Gi0/1", and whichever comes earlier is returned.
                    return ( portName.Length >= port.Name.Length &&
                             portName.Substring( portName.Length - port.Name.Length, port.Name.Length ).ToUpper() == port.Name.ToUpper() );
                }
            );
        }

        /// <summary>
        /// 管理に登録されているVLANを取得する
        /// </summary>
        /// <param name="vlanName"></param>
        /// <param name="searchVlans"></param>
        /// <returns></returns>
        public DeviceVlan GetDeviceVlan( string vlanName, int vlanId, VlanType vlanType, List<DeviceVlan> searchVlans )
        {
            return searchVlans.Find(
                delegate( DeviceVlan serachVlan )
                {
                    // Same three-field test as ContainsDeviceVlan, returning the VLAN object
                    // itself or null.
                    return ( serachVlan.Name.ToUpper() == vlanName.ToUpper() &&
                             serachVlan.VlanId == vlanId && serachVlan.Type == vlanType );
                }
            );
        }

        /// <summary>
        /// 登録されているVLANを取得する
        /// </summary>
        /// <param name="vlanName"></param>
        /// <param name="searchVlans"></param>
        /// <returns></returns>
        public DeviceVlan GetDeviceVlan( string vlanName, List<DeviceVlan> searchVlans )
        {
            return searchVlans.Find(
                delegate( DeviceVlan serachVlan )
                {
                    // First VLAN with the given name in any case, regardless of its id or type.
                    return ( serachVlan.Name.ToUpper() == vlanName.ToUpper() );
                }
            );
        }


        /// <summary>
        /// 登録されているIPアドレスのリアルサーバを取得する
        /// </summary>
        /// <param name="server"></param>
        /// <param name="searchServers"></param>
        /// <returns></returns>
        public IpAddressDefinition GetIpAddressDefinition( IPAddress rsIpAddress, List<IpAddressDefinition> searchIpAddress )
        {
            return searchIpAddress.Find(
                delegate( IpAddressDefinition searchIpAddres )
                {
                    // Returns the first definition with an equal address, or null, so duplicates
                    // later in the list are never reached.
                    return (searchIpAddres.IpAddress.Equals(rsIpAddress));
                }
            );
        }

        /// <summary>
        /// 登録済みのロードバランサグループのリアルサーバを取得する
        /// </summary>
        /// <param name="server"></param>
        /// <param name="searchServers"></param>
        /// <returns></returns>
        public LoadBalancerGroup GetLoadBalancerGroup(
            string vsName,
            IPAddress vsIpAddress,
            string vsPort,
            LoadBalanceType loadBalanceType,
            SessionType sessionType,
            ProtocolType protocolType,
            IPAddress segment,
            int rsPort,
            int weight,
            List<LoadBalancerGroup> searchGroups )
        {
            return searchGroups.Find(
                delegate( LoadBalancerGroup group )
                {
                    // Same test as the ten-argument ContainsLoadBalancerGroup, with the conditions
                    // in a different order. All are joined by &&, so the outcome is identical,
                    // including null Name acting as a wildcard.
                    if((group.Name == null || group.Name.ToUpper() == vsName.ToUpper()) &&
                        group.VirtualIpAddress.Equals( vsIpAddress ) &&
                        group.VirtualPort == vsPort &&
                        group.LoadBalanceType == loadBalanceType &&
                        group.SessionType == sessionType &&
                        group.VirtualProtocol == protocolType &&
                        group.Segment.Equals( segment ) &&
                        group.DefaultRealServerPort == rsPort
                        )
                    {
                        // As in the Contains form, the weight is compared with
                        // DefaultRealServerCapacity only for WeightedRoundRobin groups.
                        if(group.LoadBalanceType == LoadBalanceType.WeightedRoundRobin)
                        {
                            return group.DefaultRealServerCapacity == weight;
                        }else{
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            );

        }

        /// <summary>
        /// NICを取得する
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="parts"></param>
        /// <returns></returns>
        public Model.Parts GetNIC( string mac, List<Parts> searchNICs )
        {
            return searchNICs.Find(
                delegate( Parts nic )
                {
                    // Returns the first NIC whose non-null Address equals mac ignoring case, or
                    // null.
                    return nic.Address != null && nic.Address.ToUpper() == mac.ToUpper();
                }
            );
        }
        #endregion

        #region "資源の数をカウントする。"
        /// <summary>
        /// Typeが割り当てられたVLANの数を取得する
        /// </summary>
        /// <param name="vlanName"></param>
        /// <param name="searchVlans"></param>
        /// <returns></returns>
        public int GetDeviceVlanCount( string vlanName, int vlanId, VlanType vlanType, List<DeviceVlan> searchVlans )
        {
            int vlancount = 0;
            // Exists stops at the first match and the counter is bumped at most once, so the
            // result is only ever 0 or 1. Three matching VLANs still give 1.
            if ( searchVlans.Exists(
                delegate( DeviceVlan serachVlan )
                {
                    if ( serachVlan.Name.ToUpper() == vlanName.ToUpper() &&
                         serachVlan.VlanId == vlanId && serachVlan.Type == vlanType )
                        return true;
                    else
                        return false;
                }
                ) )
                vlancount++;
            return vlancount;
        }
        #endregion

        #region "関連付け"
        /// <summary>
        /// ポートVlan関連を新規作成する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        /// <param name="port"></param>
        /// <param name="status"></param>
        public void ConnectDeviceVlanRalation( Transaction session, DeviceVlan vlan, DevicePort port, BindStatus status )
        {
            // daoを取得
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
            // Both DAOs come from the caller's session: the relation DAO checks for a link, and
            // the port DAO creates it.
            Dao.DeviceVlanRelation vlanDao = session.GetDao<Dao.DeviceVlanRelation>();

            Model.DeviceVlanRelation dvRelation = null;

            // relationを取得する。
            dvRelation = vlanDao.Read( vlan.Identifier, port.Identifier );

            // An existing relation for this VLAN and port is left untouched, including its current
            // status. Only when Read returns null is a new link made with status, so repeated
            // calls do not create duplicates.
            if ( dvRelation == null )
            {
                // VLAN、ポートの紐付がない場合は、新規に紐付ける。
                portDao.Connect( vlan, port, status );
            }

        }

        /// <summary>
        /// ポートVlan関連を切断する。
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        /// <param name="port"></param>
        public void DisconnectDeviceVlanRalation( Transaction session, DeviceVlan vlan, DevicePort port )
        {
            // daoを取得
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
            // The relation is looked up by the VLAN and port identifiers before anything is
            // disconnected.
            Dao.DeviceVlanRelation vlanDao = session.GetDao<Dao.DeviceVlanRelation>();

            Model.DeviceVlanRelation dvRelation = null;

            // relationを取得する。
            dvRelation = vlanDao.Read( vlan.Identifier, port.Identifier );

            // Disconnect runs only when a relation exists, so calling this for an unlinked pair
            // does nothing.
            if ( dvRelation != null )
            {
                // ポートコレクションのインスタンスを新規作成する。
                DevicePortCollection portColl = new DevicePortCollection();
                // The port DAO's Disconnect takes a collection, so the single port is wrapped in a
                // one-element collection.
                portColl.Add( port );

                // VLAN、ポートの紐付がある場合は、関連を削除する。
                portDao.Disconnect( vlan, portColl );
            }
        }

        /// <summary>
        /// デバイスVlan関連を切断する。
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        /// <param name="port"></param>
        public void DisconnectDeviceVlanRalation( Transaction session, DeviceVlan vlan, NetworkDevice device )
        {
            // daoを取得
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
            // Two DAOs are used: the relation DAO for the existence check and the VLAN DAO for the
            // detach.
            Dao.DeviceVlanRelation vlanDao2 = session.GetDao<Dao.DeviceVlanRelation>();

            Model.DeviceVlanRelation dvRelation = null;

            // relationを取得する。
            dvRelation = vlanDao2.Read( vlan.Identifier, device.Identifier );

            // When a relation is found, the VLAN is detached from the device through the VLAN DAO,
            // wrapped in a one-element collection. Otherwise the call is a no-op.
            if ( dvRelation != null )
            {
                // VLANコレクションのインスタンスを新規作成する。
                DeviceVlanCollection vlanColl = new DeviceVlanCollection();
                vlanColl.Add( vlan );

                // VLAN、ポートの紐付がある場合は、関連を削除する。
                vlanDao.Disconnect( device, vlanColl );
            }
        }

        /// <summary>
        /// ポートモデルの接続情報を更新する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="port"></param>
        /// <param name="vlan"></param>
        public void UpdateBindStatus( Transaction session, DeviceVlan vlan, DevicePort port, BindStatus status )
        {
            // daoを取得
            Dao.DeviceVlanRelation vlanDao = session.GetDao<Dao.DeviceVlanRelation>();

            Model.DeviceVlanRelation dvRelation = null;

            // relationを取得する。\
            dvRelation = vlanDao.Read( vlan.Identifier, port.Identifier );

            // A missing relation means there is no row to update, and status is dropped without
            // error.
            if ( dvRelation != null )
            {
                // 接続ステータスを更新する。
                dvRelation.ConnectionStatus = status;
                // Only ConnectionStatus is changed on the relation read above before Update writes
                // it back. Other relation fields keep their stored values.
                vlanDao.Update( dvRelation );

            }
        }

        #endregion

        #region "作成"
        /// <summary>
        /// スイッチを作成する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <param name="device"></param>
        public void CreateSwitch( Transaction session, Manager manager, NetworkDevice device )
        {
            // daoを取得
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();

            // モデル自体を追加
            networkDao.Create( device );

            // 関連を接続
            networkDao.Connect( manager, device, "" );
        }

        /// <summary>
        /// ポートを作成する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="port"></param>
        /// <param name="nic"></param>
        public void CreateDevicePort( Transaction session, NetworkDevice device, DevicePort port )
        {
            // daoを取得
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();

            // スイッチのポートを追加
            port.ParentId = device.Identifier;
            // ParentId is set from the device before Create, so the new port is stored under that
            // device. Ports get no separate Connect call, and the caller's port object is
            // modified.
            portDao.Create( port );

        }

        /// <summary>
        /// Vlanモデルを作成する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="?"></param>
        public void CreateDeviceVlan( Transaction session, Manager manager, DeviceVlan vlan )
        {
            // 状態（計画中と実施中ステータス）を設定
            vlan.ManagedStatus = ManagedStatus.Change;
            // Both status fields are overwritten, replacing anything the caller set. The VLAN is
            // then created and linked to manager with an empty string as the third Connect
            // argument.
            vlan.ManagedSubStatus = ManagedSubStatus.Create;

            // daoを取得
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();

            // モデル自体を追加
            vlanDao.Create( vlan );

            // 関連を接続
            vlanDao.Connect( manager, vlan, "" );

        }

        /// <summary>
        /// ロードバランサを作成する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="manager"></param>
        /// <param name="device"></param>
        public void CreateLoadBalancer( Transaction session, Manager manager, NetworkDevice device )
        {
            // daoを取得
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();

            // モデル自体を追加
            networkDao.Create( device );

            // 関連を接続
            networkDao.Connect( manager, device, "" );
        }

        /// <summary>
        /// ロードバランサグループを追加する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="device"></param>
        /// <param name="lbGroup"></param>
        public void CreateLoadBalancerGroup( Transaction session, NetworkDevice device, LoadBalancerGroup lbGroup )
        {
            // 状態（実施中）ステータスを設定
            lbGroup.ManagedStatus = ManagedStatus.Change;
            // A new group gets the same Change and Create status as a new VLAN before it is
            // stored.
            lbGroup.ManagedSubStatus = ManagedSubStatus.Create;

            // daoを取得
            Dao.LoadBalancerGroup lbGroupDao = session.GetDao<Dao.LoadBalancerGroup>();

            // モデル自体を追加
            lbGroupDao.Create( lbGroup );

            // 関係付けをする
            LoadBalancerGroupCollection lbGroupColl = new LoadBalancerGroupCollection();
            // Connect takes a collection, so the single group is wrapped before it is linked to
            // device.
            lbGroupColl.Add(lbGroup);
            // Linking comes after Create, so the group row exists by the time the DAO attaches it
            // to the device.
            lbGroupDao.Connect( device, lbGroupColl );

        }

        /// <summary>
        /// ロードバランサグループの関係を登録する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="server"></param>
        /// <param name="lbGroup"></param>
        /// <param name="ip"></param>
        public void ConnectLoadBalancerGroupRelation( Transaction session, ServerDefinition server, LoadBalancerGroup lbGroup, IpAddressDefinition ip )
        {
            // daoを取得
            Dao.LoadBalancerGroupRelation lbGroupDao = session.GetDao<Dao.LoadBalancerGroupRelation>();

            // relationを取得する。
            Model.LoadBalancerGroupRelation lbGroupRelation = lbGroupDao.Read( lbGroup.Identifier, ip.ServerDefinitionId );
            // The relation is keyed by the group Identifier and ip.ServerDefinitionId. If it
            // already exists, the method returns and keeps its current port, capacity and NIC
            // values.
            if ( lbGroupRelation != null )
            {
                // 関連が存在したら返す
                return;
            }

            // リアルサーバ関連を生成する
            Model.LoadBalancerGroupRelation relation
                = new Model.LoadBalancerGroupRelation( lbGroup.Identifier, ip.ServerDefinitionId );

            // 全てのデフォルト値を設定する
            relation.RealServerPort = lbGroup.DefaultRealServerPort;
            // New relations copy the group defaults and the NIC position from ip. Example: a group
            // with DefaultRealServerPort 8080 and capacity 10, with ip NicNumber 1 and NicIndex 0,
            // gives RealServerPort 8080, Capacity 10, NicNumber 1, IpIndex 0.
            relation.Capacity = lbGroup.DefaultRealServerCapacity;
            relation.NicNumber = ip.NicNumber;
            relation.IpIndex = ip.NicIndex;

            // daoを取得
            Dao.ServerDefinition serverDao = session.GetDao<Dao.ServerDefinition>();
            // The existence check used ip.ServerDefinitionId while the link is made to server, so
            // the two refer to the same row only when ip belongs to server.
            serverDao.Connect( lbGroup, server, relation );
        }

        /// <summary>
        /// ロードバランサグループの関係を切断する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="server"></param>
        /// <param name="lbGroup"></param>
        /// <param name="ip"></param>
        public void DisconnectLoadBalancerGroupRelation( Transaction session, ServerDefinition server, LoadBalancerGroup lbGroup, IpAddressDefinition ip )
        {
            // daoを取得
            Dao.LoadBalancerGroupRelation lbGroupDao = session.GetDao<Dao.LoadBalancerGroupRelation>();

            // relationを取得する。
            Model.LoadBalancerGroupRelation lbGroupRelation
                = lbGroupDao.Read( lbGroup.Identifier, ip.ServerDefinitionId );

            // No relation means nothing to detach, so the method leaves without touching the DAO.
            if ( lbGroupRelation == null )
            {
                // 関連が存在するしない場合は抜ける
                return;
            }

            // リアルサーバグループをロードバランサグループから切断する。
            Dao.ServerDefinition serverDao = session.GetDao<Dao.ServerDefinition>();

            // サーバコレクションのインスタンスを新規作成。
            ServerDefinitionCollection serverColl = new ServerDefinitionCollection();
            // The whole server definition is detached from the group through a one-element
            // collection, not just the address given in ip.
            serverColl.Add( server );

            serverDao.Disconnect( lbGroup, serverColl );
        }

        #endregion

        #region "削除保留"
        /// <summary>
        /// デバイスの削除保留フラグを更新する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="device"></param>
        public void ChangeDeletePending( Transaction session, NetworkDevice device, bool setFlg )
        {
            // daoを取得
            Dao.NetworkDevice networkDao = session.GetDao<Dao.NetworkDevice>();

            // モデルの更新を行う。
            device.ManagedSubStatus = ChangeManagedSubStatus( device.ManagedSubStatus, setFlg );
            // Only the DeletePending bit of ManagedSubStatus changes. Other bits and ManagedStatus
            // keep their values when Update writes the device back.
            networkDao.Update( device );
        }

        /// <summary>
        /// ポートの削除保留フラグを更新する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="port"></param>
        public void ChangeDeletePending( Transaction session, DevicePort port, bool setFlg )
        {
            // daoを取得
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();

            // モデルの更新を行う。
            port.ManagedSubStatus = ChangeManagedSubStatus( port.ManagedSubStatus, setFlg );
            // Same flag toggle for a port, written back through the port DAO in the caller's
            // session.
            portDao.Update( port );
        }

        /// <summary>
        /// VLANの削除保留フラグを更新する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        public void ChangeDeletePending( Transaction session, DeviceVlan vlan, bool setFlg )
        {
            // daoを取得
            Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();

            // モデルの更新を行う。
            vlan.ManagedSubStatus = ChangeManagedSubStatus( vlan.ManagedSubStatus, setFlg );
            // Same flag toggle for a VLAN, so a VLAN created with Create status keeps that bit
            // while DeletePending is set or cleared.
            vlanDao.Update( vlan );
        }

        /// <summary>
        /// ロードバランサグループの削除保留フラグを更新する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="vlan"></param>
        public void ChangeDeletePending( Transaction session, LoadBalancerGroup lbGroup, bool setFlg )
        {
            // daoを取得
            Dao.LoadBalancerGroup lbGroupDao = session.GetDao<Dao.LoadBalancerGroup>();

            // モデルの更新を行う。
            lbGroup.ManagedSubStatus = ChangeManagedSubStatus( lbGroup.ManagedSubStatus, setFlg );
            // Same flag toggle for a load balancer group. Its Change and Create bits from
            // CreateLoadBalancerGroup are preserved.
            lbGroupDao.Update( lbGroup );
        }

        /// <summary>
        /// Sets or clears one flag bit and leaves the rest alone. Example: Create with setFlg true
        /// becomes Create | DeletePending, and with false returns to Create. Setting a bit already
        /// set, or clearing one already clear, returns status unchanged.
        /// </summary>
        private ManagedSubStatus ChangeManagedSubStatus( ManagedSubStatus status, bool setFlg )
        {
            if ( setFlg )
            {
                // Bitwise OR adds DeletePending to whatever bits are already present.
                status |= ManagedSubStatus.DeletePending;
            }
            else
            {
                // ANDing with the complement removes only DeletePending.
                status &= ~ManagedSubStatus.DeletePending;
            }

            return status;
        }
        #endregion
    }
}
