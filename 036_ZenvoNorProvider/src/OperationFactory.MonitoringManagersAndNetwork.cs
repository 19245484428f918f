/*
 * Builds provider-backed operation objects for server monitoring, manager registration and
 * network-device configuration. Each public method checks its arguments and works out which
 * managers apply, either from a machine, a network device, a datacenter or a manager passed in
 * directly. It then hands a delegate to CreateOperation or CreateOperations, which calls the
 * matching factory interface. The provider list and three priority tables are built on first use
 * and cached in static fields shared by every call. The network-device methods read their records
 * from the configuration database inside a transaction, and that transaction is closed before any
 * operation is built.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// IOperationFactory から IOperation を作成するメソッドをまとめたクラスです。
    /// </summary>
    public static partial class OperationFactory
    {
        /// <summary>
        /// システムに登録されているプロバイダのリストです。
        /// </summary>
        private static List<IProvider> ProviderList
        {
            // On first access this asks ComponentManager for every IProvider module and copies the
            // result into a new list kept in the static field. Later calls return that same list,
            // so a provider registered after the first access is never seen by SupportFunctions or
            // by PrioritiesManagerBasedFirst.
            get
            {
                if (providerList == null)
                {
                    providerList = new List<IProvider>(ComponentManager.Instance.GetModules<IProvider>());
                }
                return providerList;
            }
        }

        /// <summary>
        /// 管理者ベース優先の優先度テーブルです。
        /// </summary>
        private static PriorityTable PrioritiesManagerBasedFirst
        {
            // Unlike the other two tables, this one is keyed by provider instance rather than by
            // ManagerType. Its first access enumerates ProviderList, so provider discovery happens
            // here if it has not happened already. The finished table is cached for later calls.
            get
            {
                if (prioritiesManagerBasedFirst == null)
                {
                    var priorities = new PriorityTable();
                    foreach (IProvider provider in ProviderList)
                    {
                        // Only manager-based providers get an entry, each with the same value of
                        // 10. Providers that are not manager-based are left out of the table
                        // entirely rather than given a lower number.
                        if (provider.IsManagerBased) priorities[provider] = 10;
                    }
                    prioritiesManagerBasedFirst = priorities;
                }
                return prioritiesManagerBasedFirst;
            }
        }

        /// <summary>
        /// 仮想資源優先の優先度テーブルです。
        /// </summary>
        private static PriorityTable PrioritiesVirtualFirst
        {
            get
            {
                if (prioritiesVirtualFirst == null)
                {
                    var priorities = new PriorityTable();
                    // In this table the hypervisor and VM-manager types get the largest values.
                    // VMware, vCenter, SCVMM, Hyper_V and SapporoVM share 22, and BrowserVM gets
                    // 21.
                    priorities[ManagerType.VMware] = 22;
                    priorities[ManagerType.vCenter] = 22;
                    priorities[ManagerType.SCVMM] = 22;
                    priorities[ManagerType.Hyper_V] = 22;
                    priorities[ManagerType.SapporoVM] = 22;
                    priorities[ManagerType.BrowserVM] = 21;
                    // The Ldap variants of the VM managers sit just below the direct ones, at 20
                    // against 22.
                    priorities[ManagerType.vCenterLdap] = 20;
                    priorities[ManagerType.SCVMMLdap] = 20;
                    priorities[ManagerType.Hyper_V_Ldap] = 20;
                    priorities[ManagerType.SapporoVM_Ldap] = 20;
                    // The physical-management types share 10 here, below every VM-related entry.
                    // EsmPro_v3_2_0_000 has no entry in this table at all.
                    priorities[ManagerType.BladeEnclosure] = 10;
                    priorities[ManagerType.TALTANOR] = 10;
                    priorities[ManagerType.EsmPro] = 10;
                    // BrowserBMC and BrowserIMM get the lowest values in this table. In the
                    // physical-first table they get the highest.
                    priorities[ManagerType.BrowserBMC] = 8;
                    priorities[ManagerType.BrowserIMM] = 8;

                    prioritiesVirtualFirst = priorities;
                }
                return prioritiesVirtualFirst;
            }
        }

        /// <summary>
        /// 物理リソース優先の優先度テーブルです。
        /// </summary>
        private static PriorityTable PrioritiesPhysicalFirst
        {
            get
            {
                if (prioritiesPhysicalFirst == null)
                {
                    var priorities = new PriorityTable();
                    // This table reverses the virtual-first ordering. BrowserBMC and BrowserIMM
                    // move from 8 up to 40, while VMware and the other hypervisors drop from 22
                    // down to 12.
                    priorities[ManagerType.BrowserBMC] = 40;
                    priorities[ManagerType.BrowserIMM] = 40;
                    // EsmPro_v3_2_0_000 appears only in this table, with 30. That places it
                    // between the BMC/IMM entries and plain EsmPro.
                    priorities[ManagerType.EsmPro_v3_2_0_000] = 30;
                    priorities[ManagerType.BladeEnclosure] = 20;
                    priorities[ManagerType.TALTANOR] = 20;
                    priorities[ManagerType.EsmPro] = 20;
                    // The VM-related entries keep the same spacing as in the virtual-first table,
                    // 12, 11 and 10 here against 22, 21 and 20 there, but are shifted below all
                    // the physical types.
                    priorities[ManagerType.VMware] = 12;
                    priorities[ManagerType.vCenter] = 12;
                    priorities[ManagerType.SCVMM] = 12;
                    priorities[ManagerType.Hyper_V] = 12;
                    priorities[ManagerType.SapporoVM] = 12;
                    priorities[ManagerType.BrowserVM] = 11;
                    priorities[ManagerType.vCenterLdap] = 10;
                    priorities[ManagerType.SCVMMLdap] = 10;
                    priorities[ManagerType.Hyper_V_Ldap] = 10;
                    priorities[ManagerType.SapporoVM_Ldap] = 10;

                    // The table is stored only after every entry has been added, and later
                    // accesses reuse it unchanged.
                    prioritiesPhysicalFirst = priorities;
                }
                return prioritiesPhysicalFirst;
            }
        }

        /// <summary>
        /// 未登録サーバの情報を取得するコマンド群を作成します。
        /// </summary>
        /// <param name="machine">未登録サーバ</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="protocol">取得する未登録サーバ情報のプロトコル種別</param>
        /// <returns>CheckProtocolのコマンド群</returns>
        public static ICheckProtocol[] CheckProtocol(Machine machine, MachineAccount account, Protocol protocol)
        {
            // All three arguments must be non-null, even though only the factory makes use of
            // them.
            CheckArgumentIsNotNull(machine, "machine");
            CheckArgumentIsNotNull(account, "account");
            CheckArgumentIsNotNull(protocol, "protocol");
            // This CreateOperations overload takes neither a manager list nor a priority table.
            // Every factory is therefore called without a manager.
            return CreateOperations<ICheckProtocolFactory, ICheckProtocol>(delegate(ICheckProtocolFactory factory)
            {
                // Null is passed as the manager, so the operation is built for a server that has
                // no registered manager to go through.
                return factory.CheckProtocol(null, machine, account, protocol);
            });
        }

        /// <summary>
        /// サーバ調査コマンド群を作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <param name="targetType">調査対象</param>
        /// <param name="investigateParam">パラメータ</param>
        /// <returns>サーバ調査コマンド群</returns>
        public static IInvestigateMachine[] InvestigateMachine(Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // The virtual-first table is used whatever the machine's type. The LED methods below,
            // by contrast, choose their table with IsVM.
            return CreateOperations<IInvestigateMachineFactory, IInvestigateMachine>(GetManagerList(machine), PrioritiesVirtualFirst, delegate(IInvestigateMachineFactory factory, Manager manager)
            {
                return factory.InvestigateMachine(manager, machine, targetType, investigateParam);
            });
        }

        /// <summary>
        /// UID LED点灯要求のコマンド群を作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <returns>UID LED点灯要求のコマンド群</returns>
        public static ILEDTurnOnRequest[] LEDTurnOnRequest(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // A machine that IsVM reports as virtual gets PrioritiesVirtualFirst. Any other
            // machine gets PrioritiesPhysicalFirst, so BMC or IMM managers rank above hypervisors
            // for it.
            return CreateOperations<ILEDTurnOnRequestFactory, ILEDTurnOnRequest>(GetManagerList(machine), IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst, delegate(ILEDTurnOnRequestFactory factory, Manager manager)
            {
                return factory.LEDTurnOnRequest(manager, machine);
            });
        }

        /// <summary>
        /// UID LED消灯要求のコマンド群を作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <returns>UID LED消灯要求のコマンド群</returns>
        public static ILEDTurnOffRequest[] LEDTurnOffRequest(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // Table selection matches LEDTurnOnRequest, so the turn-on and turn-off requests for
            // one machine are built against the same priority table.
            return CreateOperations<ILEDTurnOffRequestFactory, ILEDTurnOffRequest>(GetManagerList(machine), IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst, delegate(ILEDTurnOffRequestFactory factory, Manager manager)
            {
                return factory.LEDTurnOffRequest(manager, machine);
            });
        }

        /// <summary>
        /// SEL情報の取得要求コマンドを作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <returns>SEL情報の取得要求コマンド</returns>
        public static IGetSELInformation GetSELInformation(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // This returns one operation, not an array. The two-argument CreateOperation overload
            // used here falls through to PrioritiesManagerBasedFirst, as the private overload at
            // the end of the class shows.
            return CreateOperation<IGetSELInformationFactory, IGetSELInformation>(GetManagerList(machine), delegate(IGetSELInformationFactory factory, Manager manager)
            {
                return factory.GetSELInformation(manager, machine);
            });
        }

        /// <summary>
        /// SEL情報の消去要求コマンドを作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <returns>SEL情報の消去要求コマンド</returns>
        public static IClearSELRecord ClearSELRecord(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperation<IClearSELRecordFactory, IClearSELRecord>(GetManagerList(machine), delegate(IClearSELRecordFactory factory, Manager manager)
            {
                return factory.ClearSELRecord(manager, machine);
            });
        }

        /// <summary>
        /// サーバサマリ要求コマンド群を作成します。
        /// </summary>
        /// <param name="machines">サーバ</param>
        /// <param name="scope">取得範囲</param>
        /// <returns>GetMachineSummaryのコマンド群</returns>
        public static IGetMachineSummary[] GetMachineSummary(ICollection<Machine> machines, MachineSummaryScope scope)
        {
            // Only the collection itself is checked, and individual machines inside it are not
            // tested for null here.
            CheckArgumentIsNotNull(machines, "machines");
            // GetManagerList is passed as a method group, so managers are resolved per machine
            // inside CreateOperations rather than once up front. The delegate receives a machine
            // collection alongside each manager instead of a single machine.
            return CreateOperations<IGetMachineSummaryFactory, IGetMachineSummary, Machine>(machines, PrioritiesVMDefault, GetManagerList, delegate(IGetMachineSummaryFactory factory, Manager manager, ICollection<Machine> machineCollection)
            {
                // The scope is captured and passed unchanged to every factory call.
                return factory.GetMachineSummary(manager, machineCollection, scope);
            });
        }

        /// <summary>
        /// 消費電力値の取得要求コマンドを作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <returns>消費電力値の取得要求コマンド</returns>
        public static IGetWattage GetWattage(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // Like the SEL methods, this takes the default manager-based-first priority through
            // the two-argument overload.
            return CreateOperation<IGetWattageFactory, IGetWattage>(GetManagerList(machine), delegate(IGetWattageFactory factory, Manager manager)
            {
                return factory.GetWattage(manager, machine);
            });
        }

        /// <summary>
        /// 死活監視要求コマンド群を作成します。
        /// </summary>
        /// <param name="machines">サーバ</param>
        /// <param name="targetType">対象</param>
        /// <returns>AliveMonitoringMachinesのコマンド群</returns>
        public static IAliveMonitoringMachines[] AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
        {
            CheckArgumentIsNotNull(machines, "machines");
            // No manager list is built here. Each factory receives the whole machine array, and
            // the physical-first table is used whatever targetType is.
            return CreateOperations<IAliveMonitoringMachinesFactory, IAliveMonitoringMachines>(PrioritiesPhysicalFirst, delegate(IAliveMonitoringMachinesFactory factory)
            {
                return factory.AliveMonitoringMachines(machines, targetType);
            });
        }
        /// <summary>
        /// BMC死活監視要求のコマンド群を作成します。
        /// </summary>
        /// <param name="machines">サーバ</param>
        /// <param name="targetType">対象</param>
        /// <returns>BmcAliveMonitoringMachinesのコマンド群</returns>
        public static IBmcAliveMonitoringMachines[] BmcAliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
        {
            CheckArgumentIsNotNull(machines, "machines");
            // This follows the same path as AliveMonitoringMachines, differing only in the factory
            // interface, so both monitoring kinds share one priority table.
            return CreateOperations<IBmcAliveMonitoringMachinesFactory, IBmcAliveMonitoringMachines>(PrioritiesPhysicalFirst, delegate(IBmcAliveMonitoringMachinesFactory factory)
            {
                return factory.BmcAliveMonitoringMachines(machines, targetType);
            });
        }
        /// <summary>
        /// メンテナンスステータス設定要求コマンドを作成します。
        /// </summary>
        /// <param name="machine">サーバ情報</param>
        /// <param name="maintenanceOwner">メンテナンスオーナー情報</param>
        /// <param name="diskMoveOption">ディスク移設オプション</param>
        /// <returns>メンテナンスステータス設定要求コマンド</returns>
        public static ISetMaintenanceStatus SetMaintenanceStatus(Machine machine, MaintenanceOwner maintenanceOwner, DiskMoveOption diskMoveOption)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // Among the single-operation methods over a machine's managers, this is the only one
            // here that passes an explicit table, PrioritiesVMDefault, instead of the
            // manager-based-first default.
            return CreateOperation<ISetMaintenanceStatusFactory, ISetMaintenanceStatus>(GetManagerList(machine), PrioritiesVMDefault, delegate(ISetMaintenanceStatusFactory factory, Manager manager)
            {
                return factory.SetMaintenanceStatus(manager, machine, maintenanceOwner, diskMoveOption);
            });
        }

        /// <summary>
        /// 管理者情報登録要求コマンドを作成します。
        /// </summary>
        /// <param name="manager">管理者情報</param>
        /// <returns>管理者情報登録要求コマンド</returns>
        public static IAddManager AddManager(Manager manager)
        {
            CheckArgumentIsNotNull(manager, "manager");
            // The manager is supplied directly, so no lookup runs. The single-manager overload
            // wraps it in a one-element array.
            return CreateOperation<IAddManagerFactory, IAddManager>(manager, delegate(IAddManagerFactory factory, Manager managerModel)
            {
                return factory.AddManager(managerModel);
            });
        }

        /// <summary>
        /// 管理者情報抹消要求コマンドを作成します。
        /// </summary>
        /// <param name="manager">管理者情報</param>
        /// <returns>管理者情報抹消要求コマンド</returns>
        public static IRemoveManager RemoveManager(Manager manager)
        {
            CheckArgumentIsNotNull(manager, "manager");
            // Removal follows the same single-manager path as AddManager.
            return CreateOperation<IRemoveManagerFactory, IRemoveManager>(manager, delegate(IRemoveManagerFactory factory, Manager managerModel)
            {
                return factory.RemoveManager(managerModel);
            });
        }

        /// <summary>
        /// 管理者情報変更要求コマンドを作成します。
        /// </summary>
        /// <param name="manager">管理者情報</param>
        /// <param name="updatePassword">パスワードを更新するか</param>
        /// <returns>管理者情報変更要求コマンド</returns>
        public static IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            CheckArgumentIsNotNull(manager, "manager");
            return CreateOperation<IModifyManagerFactory, IModifyManager>(manager, delegate(IModifyManagerFactory factory, Manager managerModel)
            {
                // updatePassword is captured by the delegate and passed through unchanged.
                return factory.ModifyManager(managerModel, updatePassword);
            });
        }

        /// <summary>
        /// 管理者接続状態取得要求コマンドを作成します。
        /// </summary>
        /// <param name="manager">管理者情報</param>
        /// <returns>管理者接続状態取得要求コマンド</returns>
        public static IGetConnectionStatus GetConnectionStatus(Manager manager)
        {
            CheckArgumentIsNotNull(manager, "manager");
            // Same single-manager path as the other manager operations, with no extra parameters.
            return CreateOperation<IGetConnectionStatusFactory, IGetConnectionStatus>(manager, delegate(IGetConnectionStatusFactory factory, Manager managerModel)
            {
                return factory.GetConnectionStatus(managerModel);
            });
        }

        /// <summary>
        /// 対応機能取得要求コマンドを作成します。
        /// </summary>
        /// <returns>対応機能取得要求コマンド</returns>
        public static List<TALTANORSupportFeatures> SupportFunctions()
        {
            // When no provider implements IGetSupportFunctionFactory, this empty list is what the
            // method returns.
            List<TALTANORSupportFeatures> result  = new List<TALTANORSupportFeatures>();

            foreach (IProvider iProvider in ProviderList)
            {
                // Providers are tested by type, so only those that also implement the
                // support-function factory contribute anything.
                if (iProvider is IGetSupportFunctionFactory)
                {
                    // Lists are appended in provider order with no de-duplication. A feature
                    // reported by two providers therefore appears twice.
                    result.AddRange(((IGetSupportFunctionFactory) iProvider).SupportFunctions);
                }
            }
            return result;
        }

        /// <summary>
        /// ネットワークコンフィグレーション要求コマンドを作成します。
        /// </summary>
        /// <param name="manager">管理者情報</param>
        /// <param name="machine">サーバ情報</param>
        /// <param name="networkDevice">ネットワーク装置に対するオペレーションのとき</param>
        /// <param name="datacenter">データセンターに対する要求の時</param>
        /// <param name="networkProfiles">ネットワークプロファイル一覧</param>
        /// <returns>ネットワークコンフィグレーション要求コマンド</returns>
        public static IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine,
            NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
        {
            // Only networkProfiles is required. Manager, machine, networkDevice and datacenter may
            // each be null.
            CheckArgumentIsNotNull(networkProfiles, "networkProfiles");
            // An explicit manager takes precedence, and the target objects are then passed through
            // without being used to look up managers.
            if (manager != null)
            {
                return CreateOperation<IConfigureNetworkFactory, IConfigureNetwork>(manager, delegate (IConfigureNetworkFactory factory, Manager mgr)
                {
                    return factory.ConfigureNetwork(mgr, machine, networkDevice, datacenter, networkProfiles);
                });
            }
            // Managers are looked up from the first non-null target in the order machine,
            // networkDevice, datacenter. For example, with machine null and networkDevice set, the
            // device's managers are used and datacenter is ignored for the lookup, though it is
            // still passed to the factory. With all three null, an empty list is used.
            List<Manager> managerList = machine != null ? GetManagerList(machine) :
                networkDevice != null ? GetManagerList(networkDevice) :
                datacenter != null ? GetManagerList(datacenter) :
                new List<Manager>();

            // Both branches call the factory with the same arguments and differ only in which
            // managers are offered.
            return CreateOperation<IConfigureNetworkFactory, IConfigureNetwork>(managerList, delegate(IConfigureNetworkFactory factory, Manager mgr)
            {
                return factory.ConfigureNetwork(mgr, machine, networkDevice, datacenter, networkProfiles);
            });
        }

        /// <summary>
        /// ネットワーク装置のVLAN-ポートバインド要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="vlan">VLAN</param>
        /// <param name="port">ポート</param>
        /// <returns>ネットワーク装置のVLAN-ポートバインド要求コマンド</returns>
        public static ICreateVLANBind CreateVLANBind(Guid deviceId, DeviceVlan vlan, DevicePort port)
        {
            NetworkDevice device;

            // The transaction scopes only the database reads and checks, and it is disposed before
            // the operation is built.
            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

                // The device record is read by its identifier, and a missing record is rejected by
                // the check that follows under the name "deviceId".
                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                // vlan and port arrive as objects, not identifiers, so nothing is read for them.
                // They are only checked for null, under the names "vlanId" and "portId".
                CheckValueReadIsNotNull(vlan, "vlanId");
                CheckValueReadIsNotNull(port, "portId");
            }

            // The manager lookup runs on the device read above, after the transaction has already
            // been disposed.
            return CreateOperation<ICreateVLANBindFactory, ICreateVLANBind>(GetManagerList(device), delegate(ICreateVLANBindFactory factory, Manager manager)
            {
                return factory.CreateVLANBind(manager, device, vlan, port);
            });
        }

        /// <summary>
        /// ネットワーク装置のVLAN-ポートバインド削除要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="vlanId">VLAN</param>
        /// <param name="portId">ポート</param>
        /// <returns>ネットワーク装置のVLAN削除要求コマンド</returns>
        public static IDeleteVLANBind DeleteVLANBind(Guid deviceId, Guid vlanId, Guid portId)
        {
            NetworkDevice device;
            DeviceVlan vlan;
            DevicePort port;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                var vlanDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();
                var portDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();

                // Each read is checked before the next one runs. A missing device therefore stops
                // the method before the VLAN and port are ever read.
                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                vlan = vlanDao.Read(vlanId);
                CheckValueReadIsNotNull(vlan, "vlanId");
                port = portDao.Read(portId);
                CheckValueReadIsNotNull(port, "portId");
            }

            // The factory receives the stored VLAN and port records rather than the identifiers
            // the caller passed.
            return CreateOperation<IDeleteVLANBindFactory, IDeleteVLANBind>(GetManagerList(device), delegate(IDeleteVLANBindFactory factory, Manager manager)
            {
                return factory.DeleteVLANBind(manager, device, vlan, port);
            });
        }

        /// <summary>
        /// ネットワーク装置のVSRS作成要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="group">グループ情報</param>
        /// <returns>ネットワーク装置のVSRS作成要求コマンド</returns>
        public static ICreateVSRS CreateVSRS(Guid deviceId, LoadBalancerGroup group)
        {
            NetworkDevice device;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                // group is not read from the database. Only a null check runs on it, reported as
                // "groupId".
                CheckValueReadIsNotNull(group, "groupId");
            }

            return CreateOperation<ICreateVSRSFactory, ICreateVSRS>(GetManagerList(device), delegate(ICreateVSRSFactory factory, Manager manager)
            {
                return factory.CreateVSRS(manager, device, group);
            });
        }

        /// <summary>
        /// ネットワーク装置のVSRS削除要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="groupId">グループのID</param>
        /// <returns>ネットワーク装置のVSRS削除要求コマンド</returns>
        public static IDeleteVSRS DeleteVSRS(Guid deviceId, Guid groupId)
        {
            NetworkDevice device;
            LoadBalancerGroup group;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                var groupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();

                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                // The group is read only after the device check passes.
                group = groupDao.Read(groupId);
                CheckValueReadIsNotNull(group, "groupId");
            }

            return CreateOperation<IDeleteVSRSFactory, IDeleteVSRS>(GetManagerList(device), delegate(IDeleteVSRSFactory factory, Manager manager)
            {
                return factory.DeleteVSRS(manager, device, group);
            });
        }

        /// <summary>
        /// ネットワーク装置のVSRS更新要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="group">グループ情報</param>
        /// <returns>ネットワーク装置のVSRS更新要求コマンド</returns>
        public static IUpdateVSRS UpdateVSRS(Guid deviceId, LoadBalancerGroup group)
        {
            NetworkDevice device;
            LoadBalancerGroup oldGroup;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                var groupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();

                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                // The stored record with the same Identifier as the incoming group is read as the
                // current state.
                oldGroup = groupDao.Read(group.Identifier);
                CheckValueReadIsNotNull(oldGroup, "groupId");
            }

            return CreateOperation<IUpdateVSRSFactory, IUpdateVSRS>(GetManagerList(device), delegate(IUpdateVSRSFactory factory, Manager manager)
            {
                // The factory receives both the stored group and the caller's group, so it can
                // compare the old and new settings.
                return factory.UpdateVSRS(manager, device, oldGroup, group);
            });
        }

        /// <summary>
        /// ネットワーク装置のVSRS-物理サーバ-IPアドレスバインド要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="groupId">グループのID</param>
        /// <param name="serverId">物理サーバ定義のID</param>
        /// <param name="ipId">定義IPアドレスのID</param>
        /// <returns>ネットワーク装置のVSRS-物理サーバ-IPアドレスバインド要求コマンド</returns>
        public static ICreateVSRSBind CreateVSRSBind(Guid deviceId, Guid groupId, Guid serverId, Guid ipId)
        {
            NetworkDevice device;
            LoadBalancerGroup group;
            ServerDefinition server;
            IpAddressDefinition ip;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                var groupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
                var serverDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                var ipDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition>();

                // Four records are read in the order device, group, server, IP, and the first
                // missing one stops the method before the later reads.
                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                group = groupDao.Read(groupId);
                CheckValueReadIsNotNull(group, "groupId");
                server = serverDao.Read(serverId);
                CheckValueReadIsNotNull(server, "serverId");
                ip = ipDao.Read(ipId);
                CheckValueReadIsNotNull(ip, "ipId");
            }

            return CreateOperation<ICreateVSRSBindFactory, ICreateVSRSBind>(GetManagerList(device), delegate(ICreateVSRSBindFactory factory, Manager manager)
            {
                return factory.CreateVSRSBind(manager, device, group, server, ip);
            });
        }

        /// <summary>
        /// ネットワーク装置のVSRS-物理サーバ-IPアドレスバインド削除要求コマンドを作成します。
        /// </summary>
        /// <param name="deviceId">ネットワーク装置のID</param>
        /// <param name="groupId">グループのID</param>
        /// <param name="serverId">物理サーバのID</param>
        /// <param name="ipId">IPアドレスのID</param>
        /// <returns>ネットワーク装置のVSRS-物理サーバ-IPアドレスバインド削除要求コマンド</returns>
        public static IDeleteVSRSBind DeleteVSRSBind(Guid deviceId, Guid groupId, Guid serverId, Guid ipId)
        {
            NetworkDevice device;
            LoadBalancerGroup group;
            ServerDefinition server;
            IpAddressDefinition ip;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var deviceDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                var groupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
                var serverDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                var ipDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition>();

                // The reads and checks mirror CreateVSRSBind, so the same four identifiers produce
                // the same records for creating and deleting a bind.
                device = deviceDao.Read(deviceId);
                CheckValueReadIsNotNull(device, "deviceId");
                group = groupDao.Read(groupId);
                CheckValueReadIsNotNull(group, "groupId");
                server = serverDao.Read(serverId);
                CheckValueReadIsNotNull(server, "serverId");
                ip = ipDao.Read(ipId);
                CheckValueReadIsNotNull(ip, "ipId");
            }

            // Managers come from the device alone, while the group, server and IP records are only
            // passed to the factory.
            return CreateOperation<IDeleteVSRSBindFactory, IDeleteVSRSBind>(GetManagerList(device), delegate(IDeleteVSRSBindFactory factory, Manager manager)
            {
                return factory.DeleteVSRSBind(manager, device, group, server, ip);
            });
        }

        #region private method

        /// <summary>
        /// 指定した管理者に対してIOperationFactoryからIOperationを作成します。
        /// </summary>
        /// <typeparam name="TFactory">IOperationFactoryの具象クラス</typeparam>
        /// <typeparam name="TOperation">IOperationの具象クラス</typeparam>
        /// <param name="manager">管理者情報</param>
        /// <param name="createOperation">IOperationFactoryからIOperationを作成するデリゲート</param>
        /// <returns>IOperationのコレクション</returns>
        private static TOperation CreateOperation<TFactory, TOperation>(Manager manager, CreateOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // The manager is wrapped in a one-element array and routed through the collection
            // overload, so single-manager operations use the same selection path.
            return CreateOperation(new Manager[] { manager }, createOperation);
        }

        /// <summary>
        /// 指定した管理者群に対してIOperationFactoryからIOperationを作成します。
        /// </summary>
        /// <typeparam name="TFactory">IOperationFactoryの具象クラス</typeparam>
        /// <typeparam name="TOperation">IOperationの具象クラス</typeparam>
        /// <param name="managers">管理者情報群</param>
        /// <param name="createOperation">IOperationFactoryからIOperationを作成するデリゲート</param>
        /// <returns>IOperationのコレクション</returns>
        private static TOperation CreateOperation<TFactory, TOperation>(ICollection<Manager> managers, CreateOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // This supplies PrioritiesManagerBasedFirst for every caller that names no table. That
            // includes the single-manager overload and the SEL, wattage and network-device
            // methods.
            return CreateOperation(managers, PrioritiesManagerBasedFirst, createOperation);
        }

        #endregion
    }
}
