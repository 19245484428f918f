/*
 * Exposes network-device queries and VLAN creation as service operations. Each public method
 * passes its work as a delegate to TryInvokeUsers or TryInvokeAdministrators and casts the
 * returned object back to its declared type. Most queries validate the identifier, read the parent
 * object, enumerate the related devices, log the collection and return it. Several of them do the
 * reads inside one Cmdb transaction obtained from Cmdb.Default. CreateVLAN validates the target
 * switch, the VLAN name and the ports inside a transaction, then builds a job outside it and
 * returns that job's ID.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Linq;
using System.Globalization;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.ServiceModel.Web;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZenvoNor.UniversalConnector {
    using DevicePort = ZenvoNor.Model.DevicePort;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
    using Manager = ZenvoNor.Model.Manager;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    /// <summary>ユニバーサルコネクター サーバーサービスクラスです。</summary>
    public partial class UniversalConnectorServer {
        /// <summary>指定したネットワークデバイスの情報をコレクションで返します。</summary>
        /// <param name="networkDeviceIdentifierList">Guid配列（NetworkDevice）</param>
        /// <returns>NetworkDeviceCollection</returns>
        public NetworkDeviceCollection QueryNetworkDevice(Guid[] networkDeviceIdentifierList) {
            // The body runs as a delegate, and its untyped result is cast back with "as
            // NetworkDeviceCollection".
            return TryInvokeUsers(delegate() {
                if (networkDeviceIdentifierList == null) {
                    // A null array is rejected, but an empty array passes and yields an empty
                    // collection.
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkDevice"));
                }

                // Business groups carrying this extended-parameter key are skipped when the
                // data-center name is resolved.
                var isVirtualClusterPropertyName = "IsVMwareCluster";
                var networkDeviceCollection = new NetworkDeviceCollection();
                // All DAOs come from one transaction, so every device in the list is read through
                // the same transaction.
                using (var transaction = Cmdb.Default.GetTransaction()) {
                    var networkDaoBase = transaction.GetDao<Dao.NetworkDevice>();
                    var manaDaoBase = transaction.GetDao<Dao.Manager>();
                    var machDaoBase = transaction.GetDao<Dao.Machine>();
                    var physicalDaoBase = transaction.GetDao<Dao.PhysicalGroup>();
                    foreach (var networkDeviceIdentifier in networkDeviceIdentifierList) {
                        // NetworkDeviceの取得
                        var networkDevice = networkDaoBase.Read(networkDeviceIdentifier);
                        if (networkDevice == null) {
                            // Any unknown identifier aborts the whole call, so no partial
                            // collection is returned.
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkDevice"));
                        }

                        // Only VirtualPortSwitch devices get the extra DataCenter parameter; every
                        // other type is added as read.
                        if (networkDevice.Type != NetworkDeviceType.VirtualPortSwitch) {
                            networkDeviceCollection.Add(networkDevice);
                            continue;
                        }

                        //業務グループとマネージャを取得
                        Manager manager = null;
                        string businessGroupName = "";
                        // Only the first business group without the cluster key is used, and the
                        // break on 65 stops the scan there.
                        foreach (var businessGroup in physicalDaoBase.Enumerate(networkDevice)) {
                            if (businessGroup.Type == PhysicalGroupType.BusinessGroup && !businessGroup.ExtendedParameters.ContainsKey(isVirtualClusterPropertyName)) {
                                businessGroupName = businessGroup.Name;
                                // Takes the first manager of that group for which IsVirtualManager
                                // is true; if none qualifies, manager stays null and managerName
                                // stays empty.
                                foreach (var mgr in manaDaoBase.Enumerate(businessGroup)) {
                                    if (ManagerUtility.IsVirtualManager(mgr)) {
                                        manager = mgr;
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        var managerName = "";
                        if (manager != null) {
                            managerName = ManagerUtility.GetManagerNameInternal(manager);
                        }

                        // Both parts empty give "". Otherwise they are joined with " / ", so
                        // manager "mgrA" and group "BG1" give "mgrA / BG1". Manager "" and group
                        // "BG1" give " / BG1".
                        var dataCenterName = string.IsNullOrEmpty(managerName) && string.IsNullOrEmpty(businessGroupName) ? "" : managerName + " / " + businessGroupName;
                        networkDevice.ExtendedParameters.Add("DataCenter", dataCenterName); // データセンター名= vCenterマネージャ名 + 業務グループ名

                        networkDeviceCollection.Add(networkDevice);
                    }
                }

                // The collection is logged only after the whole list has been resolved without
                // error.
                Logger.NetworkDeviceCollectionLogging(networkDeviceCollection);
                return networkDeviceCollection;
            }) as NetworkDeviceCollection;
        }

        /// <summary> データベースに登録されているNetworkDeviceを全て返します。
        /// UniversalConnector内部でデバイス種別がソフトウェアスイッチのものは除きます。</summary>
        /// <returns>NetworkDeviceの配列</returns>
        public NetworkDeviceCollection EnumerateNetworkDevice() {
            return TryInvokeUsers(delegate() {
                var result = new NetworkDeviceCollection();
                // Reads through DataAccess directly, without an explicit transaction, and filters
                // in memory.
                foreach (var networkDevice in DataAccess.NetworkDevice.Enumerate()) {
                    // 他I/O経由で登録されたVlanを取得する要件のため、ソフトウェアスイッチだけを登録対象から外す
                    if (networkDevice.Type != NetworkDeviceType.SoftwareSwitch) {
                        result.Add(networkDevice);
                    }
                }

                Logger.NetworkDeviceCollectionLogging(result);
                return result;
            }) as NetworkDeviceCollection;
        }

        /// <summary>指定したマネージャの情報をコレクションで返します。</summary>
        /// <param name="managerIdentifier">Guid（Manager）</param>
        /// <returns>NetworkDeviceCollection</returns>
        public NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(Guid managerIdentifier) {
            return TryInvokeUsers(delegate() {
                // 引数チェック
                if (managerIdentifier == Guid.Empty) {
                    throw new ArgumentNullException("managerIdentifier");
                }

                using (var transaction = Cmdb.Default.GetTransaction()) {
                    var manaDaoBase = transaction.GetDao<Dao.Manager>();
                    var netwDaoBase = transaction.GetDao<Dao.NetworkDevice>();

                    // Managerの取得
                    var manager = manaDaoBase.Read(managerIdentifier);
                    if (manager == null) {
                        // The "B" format puts the GUID in braces in the message, e.g.
                        // {00000000-...}.
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, managerIdentifier.ToString("B")));
                    }

                    // 返却用NetworkDeviceCollectionの作成
                    var networkDeviceCollection = new NetworkDeviceCollection();
                    foreach (var networkDevice in netwDaoBase.Enumerate(manager)) {
                        networkDeviceCollection.Add(networkDevice);
                    }

                    Logger.NetworkDeviceCollectionLogging(networkDeviceCollection);
                    // Returning inside the using block disposes the transaction after the
                    // collection has been filled.
                    return networkDeviceCollection;
                }
            }) as NetworkDeviceCollection;
        }

        /// <summary>指定したマシンの情報をコレクションで返します。</summary>
        /// <param name="machineIdentifier">Guid（Machine）</param>
        /// <returns>NetworkDeviceCollection</returns>
        public NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(Guid machineIdentifier) {
            return TryInvokeUsers(delegate() {
                // 引数のチェック
                if (machineIdentifier == Guid.Empty) {
                    throw new ArgumentNullException("machineIdentifier");
                }

                // 要素のEnumerate
                var networkDeviceCollection = new NetworkDeviceCollection();
                using (var transaction = Cmdb.Default.GetTransaction()) {
                    var machineDao = transaction.GetDao<Dao.Machine>();
                    var networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();
                    var managerDaoBase = transaction.GetDao<Dao.Manager>();

                    // Machineの取得
                    var machine = machineDao.Read(machineIdentifier);
                    if (machine == null) {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, machineIdentifier.ToString("B")));
                    }

                    // マネージャの取得
                    var manager = managerDaoBase.Find(machine);
                    if (manager == null) {
                        // A machine that exists but has no manager is rejected, and the message
                        // uses the machine name instead of its GUID.
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed, machine.Name));
                    }

                    // NetworkDeviceの取得
                    foreach (var networkDevice in networkDeviceDao.Enumerate(manager)) {
                        networkDeviceCollection.Add(networkDevice);
                    }
                    Logger.NetworkDeviceCollectionLogging(networkDeviceCollection);
                }

                return networkDeviceCollection;
            }) as NetworkDeviceCollection;
        }

        /// <summary>指定したロードバランサグループの情報をコレクションで返します。</summary>
        /// <param name="loadBalancerGroupIdentifier">Guid（LoadBalancerGroup）</param>
        /// <returns>NetworkDeviceCollection</returns>
        public NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid loadBalancerGroupIdentifier) {
            return TryInvokeUsers(delegate() {
                if (loadBalancerGroupIdentifier == Guid.Empty) {
                    throw new ArgumentNullException("loadBalancerGroupIdentifier");
                }

                // Reads through DataAccess without an explicit transaction, unlike the manager and
                // machine lookups.
                var loadBalancerGroup = DataAccess.LoadBalancerGroup.Read(loadBalancerGroupIdentifier);
                if (loadBalancerGroup == null) {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, loadBalancerGroupIdentifier.ToString("B")));
                }
                // The enumeration result is logged and returned directly, without copying into a
                // new collection.
                var networkDeviceCollection = DataAccess.NetworkDevice.Enumerate(loadBalancerGroup);
                Logger.NetworkDeviceCollectionLogging(networkDeviceCollection);
                return networkDeviceCollection;

            }) as NetworkDeviceCollection;
        }

        /// <summary>指定したマシンおよびネットワークデバイス種別が所属する情報をコレクションで返します。</summary>
        /// <param name="machineIdentifier">Guid（Machine）</param>
        /// <param name="networkDeviceType">NetworkDeviceType</param>
        /// <returns>NetworkDeviceCollection</returns>
        public NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(Guid machineIdentifier, NetworkDeviceType networkDeviceType) {
            return TryInvokeUsers(delegate() {
                // 引数のチェック
                if (machineIdentifier == Guid.Empty) {
                    throw new ArgumentNullException("machineIdentifier");
                }

                // 要素のEnumerate
                var networkDeviceCollection = new NetworkDeviceCollection();
                using (var transaction = Cmdb.Default.GetTransaction()) {
                    var networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();
                    var machineDao = transaction.GetDao<Dao.Machine>();

                    // Machineの取得
                    var machine = machineDao.Read(machineIdentifier);
                    if (machine == null) {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, machineIdentifier.ToString("B")));
                    }

                    // NetworkDeviceの取得
                    foreach (var networkDevice in networkDeviceDao.Enumerate(machine, networkDeviceType)) {
                        networkDeviceCollection.Add(networkDevice);
                    }
                    Logger.NetworkDeviceCollectionLogging(networkDeviceCollection);
                }

                return networkDeviceCollection;
            }) as NetworkDeviceCollection;
        }

        /// <summary>VLANを作成します。</summary>
        /// <param name="deviceVlan">DeviceVlan</param>
        /// <param name="portList">DevicePort配列</param>
        /// <param name="switchIdentifier">Guid（NetworkDevice）</param>
        /// <returns>ジョブID</returns>
        [API(Outline = "CreateVLAN")]
        public string CreateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier) {
            // Unlike the queries above, this runs under TryInvokeAdministrators and returns a job
            // ID string.
            return TryInvokeAdministrators(delegate() {
                // 引数のチェック
                if (deviceVlan == null) {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan"));
                }
                if (portList == null) {
                    // A null port list is treated as empty, so a VLAN can be requested without
                    // ports.
                    portList = new List<DevicePort>().ToArray();
                }

                // Bit mask tested against ManagedSubStatus. For example, status 9 (binary 1001)
                // AND 8 gives 8 and is rejected, while status 4 AND 8 gives 0 and passes.
                const int lostOrDeletePendingFlag = 8;
                // Looks up the event stored under the current managed thread ID, so this must run
                // on the thread that entry was stored for.
                var universalConnectorEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                var events = new EventBase[] { universalConnectorEvent };
                var targetPorts = new List<DevicePort>();
                NetworkDevice networkDevice = null;
                // Holds the switch's own port IDs so each requested port can be checked for
                // membership below.
                var switchPortIdentifiers = new List<Guid>();
                using (var transaction = Cmdb.Default.GetTransaction()) {
                    var deviceVlanDao = transaction.GetDao<Dao.DeviceVlan>();
                    var devicePortDao = transaction.GetDao<Dao.DevicePort>();
                    var networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();
                    var managerDao = transaction.GetDao<Dao.Manager>();

                    // With an empty switch ID there is no switch lookup and networkDevice stays
                    // null. In that case the ports are not checked against a switch, and the job
                    // is built through the non-virtual branch.
                    if (switchIdentifier != Guid.Empty) {
                        // スイッチの取得
                        networkDevice = networkDeviceDao.Read(switchIdentifier);
                        if (networkDevice == null) {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, "NetworkDevice"));
                        }
                        if (((int)networkDevice.ManagedSubStatus & lostOrDeletePendingFlag) == lostOrDeletePendingFlag) {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, networkDevice.Name));
                        }

                        // Collects the switch's port IDs before the virtual-switch checks, so they
                        // are available for the port loop later in the same transaction.
                        foreach (var switchPort in devicePortDao.Enumerate(networkDevice)) {
                            switchPortIdentifiers.Add(switchPort.Identifier);
                        }

                        // 仮想スイッチの場合はVLAN名の重複を確認
                        if (networkDevice.Type == NetworkDeviceType.VirtualPortSwitch || networkDevice.Type == NetworkDeviceType.SoftwareSwitch) {
                            // On virtual and software switches a VLAN name is required, because it
                            // serves as the port-group name.
                            if (string.IsNullOrEmpty(deviceVlan.Name)) {
                                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "VlanName"));
                            }
                            foreach (var registeredVlan in deviceVlanDao.Enumerate(networkDevice)) {
                                // The comparison is case-insensitive through ToLower, so "Prod"
                                // collides with an existing "prod". Registered VLANs with empty
                                // names are ignored.
                                if (!string.IsNullOrEmpty(registeredVlan.Name) && registeredVlan.Name.ToLower() == deviceVlan.Name.ToLower()) {
                                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, deviceVlan.Name));
                                }
                            }
                            if (deviceVlan.Type == VlanType.DistributedPortGroup && networkDevice.Type == NetworkDeviceType.VirtualPortSwitch) {
                                // Extra port-group ID validation applies only to a
                                // DistributedPortGroup on a VirtualPortSwitch, and it uses the
                                // same transaction.
                                NetworkUtility.CheckVirutualPortGroupId(transaction, networkDevice, deviceVlan.VlanId);
                            }
                        }
                    }

                    // VLAN名の書式チェック
                    if (!string.IsNullOrEmpty(deviceVlan.Name)) {
                        var propertyName = "VlanName";
                        Regex namePattern;
                        if (networkDevice != null && (networkDevice.Type == NetworkDeviceType.VirtualPortSwitch || networkDevice.Type == NetworkDeviceType.SoftwareSwitch)) {
                            // Port-group names allow 1 to 100 characters and exclude backslash, /,
                            // :, ., ;, *, ?, <, > and |.
                            namePattern = new Regex("^[^\\\\/:.;*?<>|]{1,100}$");
                            propertyName = "PortGroupName";
                        } else {
                            // Other VLAN names allow 1 to 256 characters and exclude backslash, /,
                            // :, *, ?, <, >, |, the single quote and the double quote; the dot is
                            // allowed here.
                            namePattern = new Regex("^[^\\\\/:*?<>|'\"]{1,256}$");
                        }
                        if (!namePattern.Match(deviceVlan.Name).Success) {
                            // A forbidden character and an excessive length both fail the same
                            // pattern, so both are reported with this one message.
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, propertyName));
                        }
                    }

                    // ポートの取得
                    foreach (var port in portList) {
                        // Falls back to "Port" for error messages when the caller gave no port
                        // name.
                        var portName = string.IsNullOrEmpty(port.Name) ? "Port" : port.Name;
                        if (port.Identifier == Guid.Empty) {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, portName));
                        }
                        // Ports are re-read from the database, and only TagType is taken from the
                        // caller's object.
                        var registeredPort = devicePortDao.Read(port.Identifier);
                        if (registeredPort == null) {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, portName));
                        }
                        registeredPort.TagType = port.TagType;
                        targetPorts.Add(registeredPort);
                        // Membership is checked only when a switch was given. For example, a port
                        // belonging to another switch is rejected here, after its lookup succeeds.
                        if (switchIdentifier != Guid.Empty && !switchPortIdentifiers.Contains(registeredPort.Identifier)) {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, portName));
                        }
                    }
                }

                // The display strings are built after the transaction closes, from values already
                // read.
                var deviceName = "";
                if (networkDevice != null) {
                    deviceName = string.IsNullOrEmpty(networkDevice.Name) ? "" : networkDevice.Name;
                }
                var vlanName = string.IsNullOrEmpty(deviceVlan.Name) ? "" : deviceVlan.Name;
                // A nonzero SecondaryId is appended to the ID, so VlanId 100 with SecondaryId 200
                // gives "100, 200", and SecondaryId 0 gives "100".
                var vlanIdText = deviceVlan.SecondaryId != 0
                    ? deviceVlan.VlanId.ToString() + ", " + deviceVlan.SecondaryId.ToString()
                    : deviceVlan.VlanId.ToString();
                var target = String.Format(CultureInfo.CurrentCulture, "Device : {0}, Vlan : {1}", deviceName, vlanName);
                // Appends the device and VLAN target to the event's history message, or to "" when
                // the event has no history.
                ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Normal, String.Format(CultureInfo.CurrentCulture, "{0} ({1})", universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "", target));

                // ジョブの作成
                ZenvoNor.Core.Job job = null;
                // Virtual and software switches use the virtual-switch job, which receives no port
                // list and a null private VLAN.
                if (networkDevice != null && (networkDevice.Type == NetworkDeviceType.VirtualPortSwitch || networkDevice.Type == NetworkDeviceType.SoftwareSwitch)) {
                    PrivateVlan privateVlan = null;
                    job = ActionOrder.CreateVirtualSwitchVLAN(Guid.Empty, events, false, networkDevice, deviceVlan, privateVlan);
                    Logger.DebugLogging(DLevel.Information, String.Format(CultureInfo.CurrentCulture, "ActionOrder.CreateVirtualSwitchVLAN: VLAN is {0}", vlanName));
                } else {
                    // Overwrites the caller's VLAN type with Port before the job is created, so
                    // any type supplied for a non-virtual VLAN is discarded.
                    deviceVlan.Type = VlanType.Port;
                    job = ActionOrder.CreateVLAN(Guid.Empty, events, false, networkDevice, deviceVlan, targetPorts.ToArray());
                    Logger.DebugLogging(DLevel.Information, String.Format(CultureInfo.CurrentCulture, "ActionOrder.CreateVlan: VLAN is {0}", vlanName));
                }
                // Logs the target, the composed VLAN ID text and the VLAN type after the branch,
                // so the type shown is the one the job received.
                Logger.DebugLogging(DLevel.Information, String.Format(CultureInfo.CurrentCulture, "{0}, ID=({1}), Type=({2})", target, vlanIdText, deviceVlan.Type));
                if (job != null) {
                    Logger.DebugLogging(DLevel.Information, "JobId : " + job.JobId);
                }
                return job.JobId;
            }) as string;
        }

    }
}
