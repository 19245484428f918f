/*
 * Refreshes the stored state of one SwitchBlade network device from the live device. Worker reads
 * the managers linked to the device and uses the first one of switch type to open a protocol and
 * run collectNetworkDevice. That method matches the reported switch against the devices stored for
 * the manager, creates or refreshes the record, and reconciles its ports through
 * collectDevicePort. For each NIC port, collectNIC then reconciles the bound parts. Records the
 * device no longer reports are marked unmanaged, removed, deleted or disconnected.
 * collectDevicePort and collectNIC write inside their caller's transaction, so that caller's
 * Commit makes their changes durable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.ConfigurationManagement;

using DaoManager = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DaoNetworkDevice = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using DaoDevicePort = ZenvoNor.ConfigurationManagement.Dao.DevicePort;
using DaoParts = ZenvoNor.ConfigurationManagement.Dao.Parts;
using DaoPortRelation = ZenvoNor.ConfigurationManagement.Dao.PortRelation;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// SwitchBlade機器の稼働状況を更新する。
    /// </summary>
    public class RefreshHardware : SwitchBladeOperationBase, IRefreshHardware
    {
        #region 生成
        /// <summary>
        /// 新しいRefreshHardwareオブジェクトを作成する。
        /// </summary>
        /// <param name="device">取得対象機器</param>
        public RefreshHardware(ModelBase device)
            : base(null)
        {
            // The base gets a null manager because managers are looked up from the database in
            // Worker. device must be a NetworkDevice, since Worker casts it.
            this.device = device;
        }
        #endregion

        #region オーバーライド
        /// <summary>
        /// 0．トレース出力（開始）
        /// 1．進捗記録
        /// 2．マネージャ取得
        /// 3．プロトコル作成
        /// 3-1．装置情報収集
        /// 3-2．プロトコル削除
        /// 4．進捗記録
        /// 5．トレース出力（終了）
        /// </summary>
        protected override void Worker()
        {
            SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.INFO,
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceRefreshHardware,
                    Resources.Start,
                    getDeviceString((NetworkDevice)device))); //0

            SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 10); //1

            List<Manager> managers = null;
            // Managers are copied into a list inside a short transaction that is not committed, so
            // the enumeration is finished before any device is contacted.
            using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                DaoManager mgrDao = t.GetDao<DaoManager>();
                managers = new List<Manager>(mgrDao.Enumerate((NetworkDevice)device)); //2
            }

            foreach (Manager manager in managers)
            {
                // Only Switch managers are used. If the device has none, nothing is collected, but
                // Worker still reports 100 percent and logs its end.
                if (manager.Type == ManagerType.Switch)
                {
                    CreateProtocol(manager); //3
                    try
                    {
                        collectNetworkDevice(manager); //3-1

                        // The break leaves the loop after the first Switch manager whose
                        // collection succeeds, and the finally still deletes the protocol. If
                        // collection throws, the exception leaves Worker and later managers are
                        // not tried.
                        break;
                    }
                    finally
                    {
                        DeleteProtocol(); //3-2
                    }
                }

            }

            SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100); //4

            SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.INFO,
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceRefreshHardware,
                Resources.End,
                getDeviceString((NetworkDevice)device))); //5
        }
        #endregion

        #region 非公開
        /// <summary>
        /// 装置情報の収集処理を行う。
        /// </summary>
        private void collectNetworkDevice(Manager manager)
        {
            // The reported switch's Name, together with the manager's IP address, is what
            // identifies the matching stored NetworkDevice below.
            SwitchBladeInfo switchblade = protocol.GetSwitchBlade(); //1

            List<NetworkDevice> switchs = null; //2
            using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // Stored devices for this manager are read in their own transaction. The list
                // later doubles as the set of stored devices the switch did not report.
                switchs = getSwitchs(session, manager);
            }

            // No match means the device record is created, connected to the manager and given its
            // ports in one transaction, and Commit is reached only after port collection finishes.
            if (!containsNetworkDevice(switchblade.Name, manager.IpAddress, switchs)) //3
            {
                using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    DaoNetworkDevice netdeviceDao = session.GetDao<DaoNetworkDevice>();
                    NetworkDevice networkDevice = ConvertNetworkDevice(switchblade);
                    netdeviceDao.Create(networkDevice);
                    netdeviceDao.Connect(manager, networkDevice, ""); //3-1

                    collectDevicePort(session, networkDevice); //4

                    session.Commit();
                }
            }
            else //4
            {
                // On a match the existing record's ports are refreshed, and the record is then
                // removed from switchs so it is not treated as stale below.
                NetworkDevice networkDevice = getNetworkDevice(switchblade.Name, manager.IpAddress, switchs);
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    collectDevicePort(session, networkDevice);
                    session.Commit();
                }

                switchs.Remove(networkDevice);
            }

            // Every device still in switchs was stored for this manager but not matched. For
            // example, with stored A (Managed) and B (Transition) and a reported A, A's ports are
            // refreshed and B is removed. The create branch removes nothing from the list, so
            // there every stored device for the manager goes through this loop. Each stale device
            // gets its own transaction.
            foreach (NetworkDevice networkDevice in switchs) //5
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    DaoNetworkDevice netDeviceDao = session.GetDao<DaoNetworkDevice>();
                    SwitchBladeProviderLog.NetDebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.TRACE,
                        string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.WarningCollect,
                        typeof(NetworkDevice).Name,
                        getDeviceString(networkDevice)));

                    // Managed devices are kept but set to Unmanaged without a password update.
                    // Transition devices are removed. Any other status is only logged.
                    if (networkDevice.ManagedStatus == ManagedStatus.Managed) //5-1
                    {
                        networkDevice.ManagedStatus = ManagedStatus.Unmanaged;
                        netDeviceDao.Update(networkDevice, false);
                    }
                    else if (networkDevice.ManagedStatus == ManagedStatus.Transition)
                    {
                        removeNetworkDevice(session, networkDevice); //5-2
                    }

                    session.Commit();
                }
            }

        }
        /// <summary>
        /// 装置内ポート情報の収集の処理を行う。
        /// </summary>
        /// <param name="session">データベース接続クラス</param>
        /// <param name="device">装置情報</param>
        private void collectDevicePort(Transaction session, NetworkDevice device)
        {
            // Stored ports are matched to the reported endpoints by the device's IP address and
            // the port name.
            List<LANEndPoint> lanEndPoints = protocol.GetLANEndPoint(); //1

            List<DevicePort> devicePorts = getDevicePorts(session, device); //2

            foreach (LANEndPoint lanEndPoint in lanEndPoints) //3
            {
                // An unmatched endpoint becomes a new port record owned by the device through
                // ParentId. A matched record goes through the else branch and leaves devicePorts.
                // In both cases a NIC port then has its bound parts collected.
                if (!containsDevicePort(device.IpAddress, lanEndPoint.PortName, devicePorts)) //3-1
                {
                    DevicePort port = null;
                    DaoDevicePort devicePortDao = session.GetDao<DaoDevicePort>();
                    port = ConvertDevicePort(lanEndPoint);
                    port.ParentId = device.Identifier;
                    devicePortDao.Create(port);

                    if (port.Type == PortType.NIC)
                    {
                        collectNIC(session, port);
                    }
                }
                else //3-2
                {
                    DevicePort port = getDevicePort(device.IpAddress, lanEndPoint.PortName, devicePorts);
                    if (port.Type == PortType.NIC)
                    {
                        collectNIC(session, port);
                    }

                    devicePorts.Remove(port);
                }
            }

            // Ports still listed were stored for the device but not reported. They are deleted
            // inside the caller's transaction.
            foreach (DevicePort devicePort in devicePorts) //4
            {
                DaoDevicePort devicePortDao = session.GetDao<DaoDevicePort>();
                SwitchBladeProviderLog.NetDebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE,
                    string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.WarningCollect,
                    typeof(DevicePort).Name,
                    getPortString(devicePort)));
                devicePortDao.Delete(devicePort);
            }
        }
        /// <summary>
        /// NIC情報の収集の処理を行う。
        /// </summary>
        /// <param name="session">データベース接続クラス</param>
        /// <param name="port">装置内ポート情報</param>
        private void collectNIC(Transaction session, DevicePort port)
        {
            // nics starts as the parts bound to this port and shrinks as MAC entries confirm them.
            // Whatever remains at the end is disconnected.
            List<Parts> nics = getNICs(session, port);
            PortRelation relation = null;
            // The address table is read again for every NIC port, so the device is queried once
            // per port. Only the entries learned on this port are bound to it.
            List<MacTable> macTable = protocol.GetMacTable(); //1

            DaoNetworkDevice netDeviceDao = session.GetDao<DaoNetworkDevice>();
            DaoPortRelation portRelationDao = session.GetDao<DaoPortRelation>();
            DaoDevicePort devicePortDao = session.GetDao<DaoDevicePort>();

            netDeviceDao.Read(port);
            foreach (MacTable macTableEntry in macTable) //2
            {
                // Port names are compared with string.Equals, which is ordinal and case-sensitive.
                // MAC addresses below are trimmed before every lookup, so surrounding whitespace
                // in the table does not stop a match.
                if (!macTableEntry.PortName.Equals(port.Name))
                {
                    continue;
                }

                // A MAC not yet bound to this port is looked up among all NICs, and a MAC unknown
                // there is ignored. A binding is made only when no port relation exists yet, and
                // making it also sets the port to Managed.
                if (!containsNIC(macTableEntry.MacAddress.Trim(), nics)) //2-1
                {
                    List<Parts> allnics = getNICs(session);
                    DaoParts partsDao = session.GetDao<DaoParts>();

                    if (containsNIC(macTableEntry.MacAddress.Trim(), allnics)) //2-1-1
                    {
                        Parts nic = getNIC(macTableEntry.MacAddress.Trim(), allnics);

                        relation = portRelationDao.Read(port.Identifier, nic.Identifier);
                        if (relation == null)
                        {
                            PartsCollection partsCollection = new PartsCollection();
                            Parts parts = getNIC(macTableEntry.MacAddress.Trim(), allnics);
                            partsCollection.Add(parts);
                            partsDao.Connect(port, partsCollection);

                            port.ManagedStatus = ManagedStatus.Managed;
                            devicePortDao.Update(port);

                            SwitchBladeProviderLog.NetDebugLog(
                            MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.INFO,
                            string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.TraceCreateBind,
                            typeof(DevicePort).Name,
                            getPortString(port),
                            typeof(Parts).Name,
                            getNICString(nic)));
                        }
                    }
                }
                else //2-2
                {
                    // A confirmed NIC is removed from nics, so the final loop keeps its binding.
                    Parts nic = getNIC(macTableEntry.MacAddress.Trim(), nics);
                    nics.Remove(nic);
                }
            }

            // Bound NICs whose MAC was not seen on this port are disconnected from it one at a
            // time.
            foreach (Parts nic in nics) //3
            {
                DaoParts partsDao = session.GetDao<DaoParts>();
                SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.TRACE,
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.WarningCollect,
                typeof(Parts).Name,
                getNICString(nic)));
                PartsCollection partsCollection = new PartsCollection();
                partsCollection.Add(nic);
                partsDao.Disconnect(port, partsCollection);
            }
        }

        /// <summary>
        /// 稼働状況を更新する機器を取得する。
        /// </summary>
        public ModelBase HardwareDevice { get { return device; } }

        private ModelBase device;
        #endregion
    }
}
