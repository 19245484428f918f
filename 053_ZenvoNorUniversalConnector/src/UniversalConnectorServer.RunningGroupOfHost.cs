/*
 * Provides three server operations: counts of managed and unmanaged resources per category, the
 * console connection details of one machine, and moving a running host's server definition into a
 * hardware group. The resource summary reads every category inside one CMDB transaction. Only
 * machines are then filtered through RoleUtility. The two public operations put their work in a
 * ModifyCommand delegate that is passed to TryInvokeAdministrators, so their argument checks run
 * when that command runs. The group move validates its arguments, reserves the definition and
 * machine, re-reads them in a transaction, and checks group types, name and pool conflicts and
 * CompareGroupSetting, then updates and commits both records before writing a management log
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;
using System.Diagnostics;

using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// リソース数を取得する
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetResourceViewSummary()
        {
            // Builds a map from fixed category keys to decimal count strings. Each key is added
            // exactly once, so Dictionary.Add never meets a duplicate. A category with no rows
            // still gets an entry of "0".
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Machines are copied out into this list so they can be role-filtered and counted
            // after the transaction has been disposed.
            List<Machine> machines = new List<Machine>();
            // サーバ情報を取得する
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine daoMachine = session.GetDao<Dao.Machine>();
                // The same flag is cleared on the network device, disk array and scenario DAOs.
                // The custom profile, monitoring profile and custom object DAOs are used without
                // setting it.
                daoMachine.ExtendedParameterFlag = false;
                machines = new List<Machine>(daoMachine.Enumerate());

                // ネットワークデバイス
                int managedSwitch = 0;
                int unmanagedSwitch = 0;
                int managedLoadBalancer = 0;
                int unmanagedLoadBalancer = 0;
                int managedFirewall = 0;
                int unmanagedFirewall = 0;
                Dao.NetworkDevice daoNetworkDevice = session.GetDao<Dao.NetworkDevice>();
                daoNetworkDevice.ExtendedParameterFlag = false;
                // Each device is counted in at most one category. A device whose type is not a
                // switch, load balancer or firewall type is skipped. Any ManagedStatus other than
                // Managed counts as unmanaged. Example: two managed switches, one unmanaged router
                // and one managed load balancer give ManagedSwitch "2", UnManagedSwitch "1" and
                // ManagedLoadBalancer "1".
                foreach (NetworkDevice device in daoNetworkDevice.Enumerate())
                {
                    if (IsViewingNetworkDevice(device))
                    {
                        // The branches test switch, then load balancer, then firewall. The three
                        // type sets share no value, so this order does not change any total.
                        if (IsViewingSwitch(device))
                        {
                            if (device.ManagedStatus == ManagedStatus.Managed)
                                ++managedSwitch;
                            else
                                ++unmanagedSwitch;
                        }
                        else if (IsViewingLoadBalancer(device))
                        {
                            if (device.ManagedStatus == ManagedStatus.Managed)
                                ++managedLoadBalancer;
                            else
                                ++unmanagedLoadBalancer;
                        }
                        else if (IsViewingFirewall(device))
                        {
                            if (device.ManagedStatus == ManagedStatus.Managed)
                                ++managedFirewall;
                            else
                                ++unmanagedFirewall;
                        }
                    }
                }
                // Keys are spelled UnManaged with a capital M throughout. Changing any key's
                // spelling changes the returned data.
                result.Add("ManagedSwitch", managedSwitch.ToString());
                result.Add("UnManagedSwitch", unmanagedSwitch.ToString());
                result.Add("ManagedLoadBalancer", managedLoadBalancer.ToString());
                result.Add("UnManagedLoadBalancer", unmanagedLoadBalancer.ToString());
                result.Add("ManagedFirewall", managedFirewall.ToString());
                result.Add("UnManagedFirewall", unmanagedFirewall.ToString());

                // ディスクアレイ
                int countManagedDiskArray = 0;
                int countUnmanagedDiskArray = 0;
                Dao.DiskArray daoDiskArray = session.GetDao<Dao.DiskArray>();
                daoDiskArray.ExtendedParameterFlag = false;
                // Disk arrays have no type filter, so every enumerated array lands in exactly one
                // of the two counters.
                foreach (DiskArray diskArray in daoDiskArray.Enumerate())
                {
                    if (diskArray.ManagedStatus == ManagedStatus.Managed)
                        ++countManagedDiskArray;
                    else
                        ++countUnmanagedDiskArray;
                }
                result.Add("ManagedDiskArray", countManagedDiskArray.ToString());
                result.Add("UnManagedDiskArray", countUnmanagedDiskArray.ToString());

                // ソフトウェア
                Dao.Scenario daoScenario = session.GetDao<Dao.Scenario>();
                daoScenario.ExtendedParameterFlag = false;
                // Software is reported only as a managed total, equal to the number of scenarios,
                // with no unmanaged split.
                List<Model.Scenario> scenarioList = new List<Model.Scenario>(daoScenario.Enumerate());
                result.Add("ManagedSoftware", scenarioList.Count.ToString());

                // HotStandbyHostProfile
                Dao.CustomProfile daoHostProfile = session.GetDao<Dao.CustomProfile>();
                // The host profile and machine profile totals count whatever
                // EnumerateNamedHostProfile and EnumerateNamedMachineProfile return, with no
                // further filter here.
                List<CustomProfile> HostProfileList = new List<CustomProfile>(daoHostProfile.EnumerateNamedHostProfile());
                result.Add("ManagedHostProfile", HostProfileList.Count.ToString());

                // HotStandbyMachineProfile
                Dao.MachineProfileSetting daoMachineProfileSetting = session.GetDao<Dao.MachineProfileSetting>();
                List<MachineProfileSetting> machineProfileSettingList = new List<MachineProfileSetting>(daoMachineProfileSetting.EnumerateNamedMachineProfile());
                result.Add("ManagedMachineProfile", machineProfileSettingList.Count.ToString());

                // 監視プロファイル
                Dao.MonitoringProfile daoMonitoringProfile = session.GetDao<Dao.MonitoringProfile>();
                List<MonitoringProfile> monitoringProfileList = new List<MonitoringProfile>();
                foreach (MonitoringProfile Profile in daoMonitoringProfile.Enumerate())
                {
                    // Only monitoring profiles whose TargetId is Guid.Empty are counted. Profiles
                    // carrying a non-empty TargetId are left out of the total.
                    if(Profile.TargetId == Guid.Empty)
                        monitoringProfileList.Add(Profile);
                }
                result.Add("ManagedMonitoringProfile", monitoringProfileList.Count.ToString());

                // カスタムオブジェクト
                int countManagedCustomObject = 0;
                int countUnmanagedCustomObject = 0;
                Dao.CustomObject daoCustomObject = session.GetDao<Dao.CustomObject>();
                // Custom objects are read through EnumerateByXML and split by ManagedStatus in the
                // same way as the other resources.
                foreach (CustomObject customObject in daoCustomObject.EnumerateByXML())
                {
                    if (customObject.ManagedStatus == ManagedStatus.Managed)
                        ++countManagedCustomObject;
                    else
                        ++countUnmanagedCustomObject;
                }
                result.Add("ManagedCustomObject", countManagedCustomObject.ToString());
                result.Add("UnManagedCustomObject", countUnmanagedCustomObject.ToString());
            }

            // 閲覧権限のないリソースは除く
            int countManaged = 0;
            int countUnmanaged = 0;
            // Only machines go through RoleUtility.CheckAccessAuthorityToResources. The counts for
            // every other category above include all enumerated rows.
            List<Machine> viewMachines = RoleUtility.CheckAccessAuthorityToResources<List<Machine>>(machines);
            foreach (Machine machine in viewMachines)
            {
                // Example: five visible machines, three Managed and two with any other status,
                // give ManagedMachine "3" and UnManagedMachine "2".
                if (machine.ManagedStatus == ManagedStatus.Managed)
                    ++countManaged;
                else
                    ++countUnmanaged;
            }
            result.Add("ManagedMachine", countManaged.ToString());
            result.Add("UnManagedMachine", countUnmanaged.ToString());
            // The machine keys are the last entries added, after the transaction has been
            // disposed.
            return result;
        }

        /// <summary>
        /// ネットワークデバイスの表示が許可された種類かどうかを判断する
        /// </summary>
        /// <param name="device"></param>
        /// <returns>true:許可された種類, false:許可されていない種類</returns>
        private bool IsViewingNetworkDevice(NetworkDevice device)
        {
            // Returns true when the device is a switch-like type, a load balancer or a firewall.
            // GetResourceViewSummary uses it as the outer gate before choosing a category.
            return (IsViewingSwitch(device) || IsViewingLoadBalancer(device) || IsViewingFirewall(device));
        }
        /// <summary>
        /// ネットワークデバイスの表示が許可された種類かどうかを判断する
        /// </summary>
        /// <param name="device"></param>
        /// <returns>true:許可された種類, false:許可されていない種類</returns>
        private bool IsViewingSwitch(NetworkDevice device)
        {
            // Switch, Router and L2SWEMU are all counted in the switch category of the summary.
            return (device.Type == NetworkDeviceType.Switch || device.Type == NetworkDeviceType.Router || device.Type == NetworkDeviceType.L2SWEMU);
        }
        /// <summary>
        /// ネットワークデバイスの表示が許可された種類かどうかを判断する
        /// </summary>
        /// <param name="device"></param>
        /// <returns>true:許可された種類, false:許可されていない種類</returns>
        private bool IsViewingLoadBalancer(NetworkDevice device)
        {
            // Only LoadBalancer qualifies. This type is not in the switch or firewall sets.
            return device.Type == NetworkDeviceType.LoadBalancer;
        }
        /// <summary>
        /// ネットワークデバイスの表示が許可された種類かどうかを判断する
        /// </summary>
        /// <param name="device"></param>
        /// <returns>true:許可された種類, false:許可されていない種類</returns>
        private bool IsViewingFirewall(NetworkDevice device)
        {
            // Only Firewall qualifies.
            return (device.Type == NetworkDeviceType.Firewall);
        }

        /// <summary>
        /// [v5.0]
        /// Gets the console connection information of a machine.
        /// </summary>
        /// <param name="machineIdentifier " type="System.Guid"></param>
        /// <returns name="returnValue" type="Dictionary<string, string>">ConsoleInformation</returns>
        [RoleEffective]
        public Dictionary<string, string> GetConsoleInfo(Guid machineIdentifier)
        {
            // The whole lookup runs inside this delegate. The delegate's return value is the
            // object that the method casts and returns.
            ModifyCommand command = delegate
            {
                // Guid.Empty is rejected before any database access.
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                Dictionary<string, string> consoleInfo = new Dictionary<string, string>();
                // This instance is only a placeholder and is replaced by the Read result below.
                Machine machine = new Machine();

                // 仮想マシン情報取得
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine daoMachine = session.GetDao<Dao.Machine>();
                    // The machine is read and null-checked inside a short transaction. The session
                    // is disposed before the privilege check and the console operations run.
                    machine = daoMachine.Read(machineIdentifier);
                    if (machine == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }
                }

                // check privileges to resources
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { machineIdentifier }, ElementType.Machine, UserAccountType.User, true);

                // An unknown identifier has already thrown before the privilege check above.
                // OperationFactory then picks the console operations for this machine. A null or
                // empty result is reported with ExecuteExceptionNotUsed.
                IGetConsoleInfo[] operations = OperationFactory.GetConsoleInfo(machine);

                if (operations == null || operations.Length == 0)
                {
                    Logger.DebugLogging(DLevel.Information, "  -operations = null || operations.Length = 0");
                    throw new Exception(Resource.ExecuteExceptionNotUsed);
                }

                // Only the first operation is used. The break after filling the dictionary stops
                // the loop, which also keeps Dictionary.Add from meeting the same keys a second
                // time.
                foreach (IGetConsoleInfo operation in operations)
                {
                    // Failures are read from operation.Exception after Invoke and are rethrown as
                    // they are.
                    operation.Invoke();

                    if (operation.Exception != null)
                    {
                        throw operation.Exception;
                    }

                    // A missing ConsoleInfo is reported the same way as having no operation at
                    // all.
                    if (operation.ConsoleInfo == null)
                    {
                        Logger.DebugLogging(DLevel.Information, "  -operation.ConsoleInfo = null ");
                        throw new Exception(Resource.ExecuteExceptionNotUsed);
                    }

                    // Enum, numeric and boolean fields are stored through ToString. AccessPath is
                    // filled from ConsoleInfo.Target. The string fields are stored as returned, so
                    // a null value stays null in the map.
                    consoleInfo.Add("Type", operation.ConsoleInfo.Type.ToString());
                    consoleInfo.Add("HostName", operation.ConsoleInfo.HostName);
                    consoleInfo.Add("PortNo", operation.ConsoleInfo.PortNo.ToString());
                    consoleInfo.Add("AccessPath", operation.ConsoleInfo.Target);
                    consoleInfo.Add("Account", operation.ConsoleInfo.Account);
                    consoleInfo.Add("Password", operation.ConsoleInfo.Password);
                    consoleInfo.Add("TargetId", operation.ConsoleInfo.TargetId);
                    consoleInfo.Add("Version", operation.ConsoleInfo.Version);
                    consoleInfo.Add("UseProxy", operation.ConsoleInfo.UseProxy.ToString());
                    consoleInfo.Add("ProxyScheme", operation.ConsoleInfo.ProxyScheme);
                    consoleInfo.Add("ProxyPortNo", operation.ConsoleInfo.ProxyPortNo.ToString());
                    consoleInfo.Add("ProxyPath", operation.ConsoleInfo.ProxyPath);

                    break;
                }

                return consoleInfo;
            };
            // The as cast yields null if the command's result is not a Dictionary<string, string>.
            return TryInvokeAdministrators(command) as Dictionary<string, string>;
        }

        /// <summary>
        /// 稼働ホストのグループを移動する。
        /// </summary>
        /// <param name="sourceServerGroupIdentifier" type="System.Guid">
        ///   <para>
        ///     移動元グループサーバ識別子。
        ///   </para>
        /// </param>
        /// <param name="destinationServerGroupIdentifier" type="System.Guid">
        ///   <para>
        ///     移動先グループサーバ識別子。
        ///   </para>
        /// </param>
        /// <param name="serverDefinitionIdentifier" type="System.Guid">
        ///   <para>
        ///     サーバ定義識別子。
        ///   </para>
        /// </param>
        /// <returns name="returnValue" type="void">
        ///   <para>
        ///     戻り値はありません。
        ///   </para>
        /// </returns>
        /// <exception cref="System.ArgumentException">
        ///   <para>
        ///     引数が不正です。
        ///   </para>
        ///   <para>
        ///     指定したサーバ定義が存在しない。
        ///   </para>
        ///   <para>
        ///     指定した物理ホストが存在しない。
        ///   </para>
        ///   <para>
        ///     指定したグループが存在しない。
        ///   </para>
        ///   <para>
        ///     指定した実行グループと稼働ホストの実行グループが一致しない。
        ///   </para>
        ///   <para>
        ///     移動先グループは、ホスト下位グループではない。
        ///   </para>
        ///   <para>
        ///     サーバの名前が一意でない。
        ///   </para>
        ///   <para>
        ///     サーバが使用済みである。
        ///   </para>
        /// </exception>
        /// <exception cref="ZenvoNor.Provisioning.ResourceFaultException">
        ///   <para>
        ///     取得中にリソースの不整合が検知されました。
        ///   </para>
        /// </exception>
        /// <exception cref="ZenvoNor.Provisioning.ResourceConflictException">
        ///   <para>
        ///     別の処理によってアクセスが保留されている。
        ///   </para>
        /// </exception>
        ///
        public void UpdateRunningGroupOfHost(Guid sourceServerGroupIdentifier, Guid destinationServerGroupIdentifier, Guid serverDefinitionIdentifier)
        {
            // サーバ定義識別子 = (PHID)物理ホスト識別子
            // 物理ホスト識別子 = 物理ホスト名
            // グループパス：Provision環境 -> グループ名

            ModifyCommand command = delegate
            {
                // The three identifiers are logged before validation, so rejected calls also leave
                // them in the debug log.
                Logger.DebugLogging(DLevel.Information, "SourceServerGroup Identifier      : " + sourceServerGroupIdentifier);
                Logger.DebugLogging(DLevel.Information, "DestinationServerGroup Identifier : " + destinationServerGroupIdentifier);
                Logger.DebugLogging(DLevel.Information, "ServerDefinition Identifier       : " + serverDefinitionIdentifier);

                // Each identifier must be non-empty. The message names the offending parameter and
                // is formatted with the invariant culture.
                if (sourceServerGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "sourceServerGroupIdentifier"));
                }
                if (destinationServerGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "destinationServerGroupIdentifier"));
                }
                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                // Locking on the class's Type object serializes this block with any other code
                // that locks on the same object. The lock covers the reservation, the transaction,
                // the commit and the log entry.
                lock (typeof(UniversalConnectorServer))
                {
                    // サーバを更新するので、ロックする。
                    ServerDefinition newView = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                    // This first read goes through DataAccess, outside any transaction. It
                    // supplies the objects that are handed to ReserveResource.
                    if (newView == null)
                    {
                        throw new System.ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
                    }
                    Machine newMachine = DataAccess.Machine.Read(newView);
                    if (newMachine == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                    }

                    // The definition and its machine stay reserved until this using block ends,
                    // which is after the commit and the logging.
                    using (DataAccess.ReserveResource reserved = new DataAccess.ReserveResource(new ModelBase[] { newView, newMachine }))
                    {
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            Dao.ServerGroup daoGroup = session.GetDao<Dao.ServerGroup>();
                            Dao.ServerDefinition daoServer = session.GetDao<Dao.ServerDefinition>();
                            Dao.Machine daoMachine = session.GetDao<Dao.Machine>();

                            // The definition and machine are read again through the session's
                            // DAOs, and the same not-found checks are repeated. These copies are
                            // the ones validated and updated.
                            ServerDefinition oldView = daoServer.Read(serverDefinitionIdentifier);
                            if (oldView == null)
                            {
                                throw new System.ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
                            }
                            Logger.ServerDefinitionLogging(oldView);
                            Machine machine = daoMachine.Read(oldView);
                            if (machine == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                            }
                            Logger.MachineLogging(machine);
                            // Example: a type carrying VirtualMachine or VMServer passes. A type
                            // carrying neither masks to MachineType.None and raises
                            // ExecuteException, not ArgumentException.
                            if ((machine.Type & (MachineType.VirtualMachine | MachineType.VMServer)) == MachineType.None)
                            {
                                throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotVM));
                            }
                            ServerGroup sourceOwnerGroup = daoGroup.Read(sourceServerGroupIdentifier);
                            if (sourceOwnerGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }
                            // A template group can never be the source.
                            if (sourceOwnerGroup.Type == ServerGroupType.TemplateGroup)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup);
                            }
                            // Resolves the source pair. For a HostGroup argument, the given group
                            // becomes the running group and the owner group is looked up from the
                            // machine with GetRunning. For any other non-template type, the given
                            // group is the owner and its parent becomes the running group.
                            ServerGroup sourceRunningGroup = sourceOwnerGroup;
                            if (sourceOwnerGroup.Type == ServerGroupType.HostGroup)
                            {
                                // 稼動ホスト上のグループ
                                sourceOwnerGroup = daoGroup.GetRunning(machine);
                            }
                            else
                            {
                                // ホストの上位のグループ
                                sourceRunningGroup = daoGroup.GetParent(sourceOwnerGroup);
                            }
                            // The definition's RunningGroupId must equal the resolved owner group.
                            // Otherwise the source argument does not match where the host
                            // currently is.
                            if (oldView.RunningGroupId != sourceOwnerGroup.Identifier)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup);
                            }
                            // The full paths are captured before the update so that the log entry
                            // can show both the old and the new location.
                            string sourceOwnerPath = daoGroup.GetFullPath(sourceOwnerGroup);
                            ServerGroup destinationOwnerGroup = daoGroup.Read(destinationServerGroupIdentifier);
                            if (destinationOwnerGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }
                            // The destination must be a HardwareGroup. Any other type is rejected
                            // with an ArgumentException carrying ExecuteExceptionNotUsed.
                            if (destinationOwnerGroup.Type != ServerGroupType.HardwareGroup)
                            {
                                // 移動先グループはハードウェア
                                throw new ArgumentException(Resource.ExecuteExceptionNotUsed);
                            }
                            // The destination's parent takes the running-group role, in the same
                            // way as the non-host-group source case.
                            ServerGroup destinationRunningGroup = daoGroup.GetParent(destinationOwnerGroup);
                            string destinationOwnerPath = daoGroup.GetFullPath(destinationOwnerGroup);
                            // Host names are compared ignoring case under the invariant culture.
                            // Example: an existing definition named "HOST01" under the destination
                            // parent blocks moving "Host01".
                            foreach (ServerDefinition view in daoServer.Enumerate(destinationRunningGroup))
                            {
                                if (view.HostName.Equals(oldView.HostName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageHostDuplicated);
                                }
                            }
                            // The machine must not already be in the destination group's pool. The
                            // error message includes the machine name.
                            foreach (Machine target in daoMachine.EnumeratePool(destinationOwnerGroup))
                            {
                                if (target.Identifier == machine.Identifier)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, machine.Name));
                                }
                            }
                            // Passes the source running group, source owner group, destination
                            // running group and destination owner group in that order. Any
                            // mismatch throws before anything has been written.
                            CompareGroupSetting(session, sourceRunningGroup, sourceOwnerGroup, destinationRunningGroup, destinationOwnerGroup);
                            // The machine is updated first and the server definition second, both
                            // through the same session before Commit.
                            machine.PreviousGroupId = destinationOwnerGroup.Identifier;
                            daoMachine.Update(machine);
                            // After the move, OwnerGroupId points at the destination parent and
                            // RunningGroupId points at the destination hardware group. A later
                            // move that names that hardware group as its source therefore resolves
                            // it as the owner and passes the RunningGroupId check.
                            oldView.OwnerGroupId = destinationRunningGroup.Identifier;
                            oldView.RunningGroupId = destinationOwnerGroup.Identifier;
                            daoServer.Update(oldView, false);
                            // Every validation above throws before Commit is reached.
                            session.Commit();
                            // The event for the current call is looked up in activeEventList by
                            // managed thread id. Its target text falls back to an empty string
                            // when EventHistory is null.
                            UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                            // This entry is written after Commit, so it appears only for a
                            // completed move.
                            DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.Common, string.Format(CultureInfo.CurrentCulture, Resource.UpdateRunningGroupOfHost, activeEvent.EventHistory != null ? activeEvent.EventHistory.TargetInformation : "", oldView.HostName, sourceOwnerPath, destinationOwnerPath));
                            Logger.ServerDefinitionLogging(oldView);
                            Logger.MachineLogging(machine);
                        }
                    }
                }
                // The boolean only gives the delegate a return value. The public method discards
                // TryInvokeAdministrators' result.
                return true;
            };
            TryInvokeAdministrators(command);
        }

        /// <summary>
        /// Throws ExecuteException with ExecuteExceptionNotSame, naming the differing setting, when
        /// the two sides differ. By position, operating system types are compared between the first
        /// and third group arguments, and virtual network definitions between the second and
        /// fourth.
        /// </summary>
        private void CompareGroupSetting(Transaction session, ServerGroup sourceOwnerGroup, ServerGroup sourceRunningGroup, ServerGroup destinationOwnerGroup, ServerGroup destinationRunningGroup)
        {
            Dao.VirtualNetworkDefinition daoVirtualNetwork = session.GetDao<Dao.VirtualNetworkDefinition>();
            Logger.DebugLogging(DLevel.Information, "Source      OSType : " + sourceOwnerGroup.OperatingSystemType.ToString());
            Logger.DebugLogging(DLevel.Information, "Destination OSType : " + destinationOwnerGroup.OperatingSystemType.ToString());
            // The OS types must be identical. This check runs before any virtual network is read.
            if (sourceOwnerGroup.OperatingSystemType != destinationOwnerGroup.OperatingSystemType)
            {
                throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotSame, Resource.SourceGroup, Resource.DestinationGroup, Resource.OSType));
            }

            // Each group's virtual networks are keyed by NicIndex. Two definitions with the same
            // NicIndex in one group make Dictionary.Add throw ArgumentException.
            Dictionary<int, string> sourceVirtualNetworkList = new Dictionary<int, string>();
            foreach (VirtualNetworkDefinition virtualNetworkDefinition in daoVirtualNetwork.Enumerate(sourceRunningGroup))
            {
                sourceVirtualNetworkList.Add(virtualNetworkDefinition.NicIndex, virtualNetworkDefinition.VirtualNetworkName);
            }
            Dictionary<int, string> destinationVirtualNetworkList = new Dictionary<int, string>();
            foreach (VirtualNetworkDefinition virtualNetworkDefinition in daoVirtualNetwork.Enumerate(destinationRunningGroup))
            {
                destinationVirtualNetworkList.Add(virtualNetworkDefinition.NicIndex, virtualNetworkDefinition.VirtualNetworkName);
            }
            Logger.DebugLogging(DLevel.Information, "Source      Virtual Network Count: " + sourceVirtualNetworkList.Count);
            Logger.DebugLogging(DLevel.Information, "Destination Virtual Network Count: " + destinationVirtualNetworkList.Count);
            // Equal counts, together with every source index being found with the same name in the
            // destination, mean both maps hold exactly the same pairs. Two empty maps pass.
            if (sourceVirtualNetworkList.Count != destinationVirtualNetworkList.Count)
            {
                throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotSame, Resource.SourceGroup, Resource.DestinationGroup, Resource.VirtualNetwork));
            }
            foreach (int nicIndex in sourceVirtualNetworkList.Keys)
            {
                Logger.DebugLogging(DLevel.Information, "Source Virtual Network NicIndex: " + nicIndex + ", Name: " + sourceVirtualNetworkList[nicIndex]);
                // 移動元移動先の nicIndex, 仮想ネットワーク名が一致していること
                bool isEqual = false;
                if (destinationVirtualNetworkList.ContainsKey(nicIndex))
                {
                    // Names are compared with ==, which is ordinal and case-sensitive. Example:
                    // source {0:"Public",1:"Mgmt"} and destination {0:"Public",1:"mgmt"} have
                    // equal counts but fail at index 1.
                    if (sourceVirtualNetworkList[nicIndex] == destinationVirtualNetworkList[nicIndex])
                    {
                        isEqual = true;
                    }
                    Logger.DebugLogging(DLevel.Information, "Destination Virtual Network NicIndex: " + nicIndex + ", Name: " + destinationVirtualNetworkList[nicIndex]);
                }
                else
                {
                    Logger.DebugLogging(DLevel.Information, "Destination Virtual Network NicIndex: " + nicIndex + " not found.");
                }
                // A missing index and a differing name raise the same exception.
                if (isEqual == false)
                {
                    throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotSame, Resource.SourceGroup, Resource.DestinationGroup, Resource.VirtualNetwork));
                }
            }
        }
    }
}
