/*
 * Exposes read and update operations on IP address definitions, domain settings, optimized
 * placement options, virtual network definitions and policies as part of the
 * UniversalConnectorServer class. Every operation passes its body as a delegate to TryInvokeUsers
 * or TryInvokeAdministrators. Where a value comes back, it is cast to the expected type with as,
 * so any other returned object reaches the caller as null. Most bodies first reject empty
 * identifiers or strings with ArgumentException, then read through ZenvoNor.DataAccess helpers or
 * through DAO objects taken from one Cmdb transaction. The transactional writes commit only after
 * their last step, and the administrator operations that write log entries take the active event
 * for the current managed thread id from activeEventList.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.IdentityModel.Selectors;
    using System.IO;
    using System.Globalization;
    using System.Linq;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Channels;
    using System.Text.RegularExpressions;
    using System.Threading;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Core;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.Reflection.Emit;
    using System.DirectoryServices;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using DomainDefinition = ZenvoNor.Model.DomainDefinition;
    using Policy = ZenvoNor.Model.Policy;
    using Manager = ZenvoNor.Model.Manager;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using VirtualNetworkDefinition = ZenvoNor.Model.VirtualNetworkDefinition;
    using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
    using VirtualNetworkDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.VirtualNetworkDefinition;
    using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
    using DeviceVlanDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;
    using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;

    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// マシンに対する IP アドレス定義情報を取得
        /// </summary>
        /// <param name="iPAddressDefinitionIdentifier">IP アドレス定義一意識別子</param>
        /// <returns>指定した IP アドレス定義</returns>
        public IpAddressDefinition QueryIPAddressDefinition(Guid iPAddressDefinitionIdentifier)
        {
            // The lambda's return value comes back through TryInvokeUsers and is cast with as; a
            // Guid.Empty identifier is refused before any data access.
            return this.TryInvokeUsers(delegate
            {
                Logger.DebugLogging(DLevel.DEBUG, "IPAddressDefinition Identifier : " + iPAddressDefinitionIdentifier);
                if (iPAddressDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "iPAddressDefinitionIdentifier"));
                }

                // Reads the single definition for the identifier and logs it. It is returned as
                // read, with no null substitution, unlike the monitoring lookups further down.
                IpAddressDefinition value = ZenvoNor.DataAccess.IPAddressDefinition.Read(iPAddressDefinitionIdentifier);
                Logger.IpAddressDefinitionLogging(value);
                return value;

            }) as IpAddressDefinition;
        }

        /// <summary>
        /// サーバ定義配下の IP アドレス定義情報を取得
        /// </summary>
        /// <param name="serverDefinitionIdentifier">サーバ定義一意識別子</param>
        /// <returns>指定したサーバ定義に属する IP アドレス定義群</returns>
        public IpAddressDefinitionCollection EnumerateIPAddressDefinitionByServerDefinitionId(Guid serverDefinitionIdentifier)
        {
            return this.TryInvokeUsers(delegate
            {
                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }
                // The server definition is read first because IPAddressDefinition.Enumerate takes
                // the parent object rather than its identifier.
                ServerDefinition pServerDefinition = ZenvoNor.DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                // Enumeration results are copied into a List so they can be sorted with
                // IpAddressDefinitionCompare before being placed in the collection type.
                List<IpAddressDefinition> pSortIpAddressList = new List<IpAddressDefinition>();
                foreach (IpAddressDefinition pIPAddressDefinition in ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(pServerDefinition))
                {
                    pSortIpAddressList.Add(pIPAddressDefinition);
                }

                // List.Sort wraps any exception thrown by the comparer in
                // InvalidOperationException. That exception is discarded here, so the method still
                // returns every enumerated definition, in whatever order the list holds after the
                // failed sort.
                try
                {
                    pSortIpAddressList.Sort(new IpAddressDefinitionCompare());
                }
                catch (InvalidOperationException)
                {
                }
                // The result is rebuilt as an IpAddressDefinitionCollection that keeps the sorted
                // order, and it is logged before it leaves the delegate.
                IpAddressDefinitionCollection result = new IpAddressDefinitionCollection();
                foreach (IpAddressDefinition pIpAddressDefinition in pSortIpAddressList)
                {
                    result.Add(pIpAddressDefinition);
                }

                Logger.IpAddressDefinitionCollectionLogging(result);
                return result;

            }) as IpAddressDefinitionCollection;
        }

        /// <summary>
        /// マシン定義配下の IP アドレス定義情報を取得
        /// </summary>
        /// <param name="machineIdentifier">マシン一意識別子</param>
        /// <returns>指定したマシンに属する IP アドレス定義群</returns>
        public IpAddressDefinitionCollection EnumerateIPAddressDefinitionByMachineId(Guid machineIdentifier)
        {
            return this.TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }
                // Same flow as the server-definition variant, but the parent is a Machine read by
                // identifier and logged before its IP address definitions are enumerated.
                Machine pMachine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                Logger.MachineLogging(pMachine);

                List<IpAddressDefinition> pSortIpAddressList = new List<IpAddressDefinition>();
                foreach (IpAddressDefinition pIPAddressDefinition in ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(pMachine))
                {
                    pSortIpAddressList.Add(pIPAddressDefinition);
                }

                // Comparer failures are ignored here as well, leaving the list in its unsorted or
                // partly sorted order.
                try
                {
                    pSortIpAddressList.Sort(new IpAddressDefinitionCompare());
                }
                catch (InvalidOperationException)
                {
                }
                IpAddressDefinitionCollection result = new IpAddressDefinitionCollection();
                foreach (IpAddressDefinition pIpAddressDefinition in pSortIpAddressList)
                {
                    result.Add(pIpAddressDefinition);
                }

                Logger.IpAddressDefinitionCollectionLogging(result);
                return result;

            }) as IpAddressDefinitionCollection;
        }

        /// <summary>
        /// マシン定義配下の IP アドレス定義情報を取得
        /// </summary>
        /// <param name="hostName">HostNane</param>
        /// <param name="groupFullPath">グループフルパス</param>
        /// <returns>指定したマシン定義に属する IP アドレス定義群</returns>
        public IpAddressDefinitionCollection EnumerateIPAddressDefinitionByHostPath(string hostName, string groupFullPath)
        {
            return this.TryInvokeUsers(delegate
            {
                if (string.IsNullOrEmpty(hostName))
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "hostName"));
                }

                if (string.IsNullOrEmpty(groupFullPath))
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupFullPath"));
                }

                // The group is resolved from its full path, then the server definitions in that
                // group are filtered by host name.
                ServerGroup pServerGroup = ZenvoNor.DataAccess.ServerGroup.GetGroupFromFullPath(groupFullPath);
                ServerDefinitionCollection pMachineServerDefinition = ZenvoNor.DataAccess.ServerDefinition.Enumerate(pServerGroup, hostName);

                // No matching host is reported as an invalid hostName argument rather than as an
                // empty collection.
                if (pMachineServerDefinition.Count <= 0)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "hostName"));
                }

                // When several definitions match the host name, only the first in enumeration
                // order is used. Its IP address definitions go through the same copy, sort and
                // rebuild steps as the identifier-based variants.
                ServerDefinition pMachine = pMachineServerDefinition[0];
                List<IpAddressDefinition> pSortIpAddressList = new List<IpAddressDefinition>();
                foreach (IpAddressDefinition pIPAddressDefinition in ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(pMachine))
                {
                    pSortIpAddressList.Add(pIPAddressDefinition);
                }

                try
                {
                    pSortIpAddressList.Sort(new IpAddressDefinitionCompare());
                }
                catch (InvalidOperationException)
                {
                }
                IpAddressDefinitionCollection result = new IpAddressDefinitionCollection();
                foreach (IpAddressDefinition pIpAddressDefinition in pSortIpAddressList)
                {
                    result.Add(pIpAddressDefinition);
                }

                Logger.IpAddressDefinitionCollectionLogging(result);
                return result;

            }) as IpAddressDefinitionCollection;
        }

        /// <summary>
        /// マシンに対する監視用ネットワークセグメント情報を取得
        /// </summary>
        /// <param name="machineIdentifier">マシン一意識別子</param>
        /// <returns>指定したマシンの監視用ネットワークセグメント情報</returns>
        public IpAddressDefinition GetMonitoringIPAddressDefinitionByMachineId(Guid machineIdentifier)
        {
            return this.TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                // This empty object is replaced by GetMonitoring's result before it is ever used.
                IpAddressDefinition monitoringInfo = new IpAddressDefinition();
                Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                Logger.MachineLogging(machine);

                monitoringInfo = ZenvoNor.DataAccess.IPAddressDefinition.GetMonitoring(machine);
                // Logging runs before the null check, so the logger receives null when the machine
                // has no monitoring definition.
                Logger.IpAddressDefinitionLogging(monitoringInfo);
                // A missing monitoring definition becomes a new empty IpAddressDefinition, so this
                // method does not hand null to the caller for that case.
                if (monitoringInfo == null)
                {
                    monitoringInfo = new IpAddressDefinition();
                }

                return monitoringInfo;

            }) as IpAddressDefinition;
        }

        /// <summary>
        /// マシンに対する監視用ネットワークセグメント情報を取得(ルールベースのAPIで使用するため、物理サーバ取得バージョンを別途追加)
        /// </summary>
        /// <param name="hostName">HostNane</param>
        /// <param name="groupFullPath">グループフルパス</param>
        public IpAddressDefinition GetMonitoringIPAddressDefinitionByHostPath(string hostName, string groupFullPath)
        {
            return this.TryInvokeUsers(delegate
            {
                if (string.IsNullOrEmpty(hostName))
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "hostName"));
                }

                if (string.IsNullOrEmpty(groupFullPath))
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "groupFullName"));
                }

                IpAddressDefinition monitoringInfo = new IpAddressDefinition();
                // The host is resolved the same way as in EnumerateIPAddressDefinitionByHostPath:
                // the group by its full path, then the first server definition matching the host
                // name, with ArgumentException when none matches.
                ServerGroup pMachineGroup = ZenvoNor.DataAccess.ServerGroup.GetGroupFromFullPath(groupFullPath);
                ServerDefinitionCollection pMachineServerDefinition = ZenvoNor.DataAccess.ServerDefinition.Enumerate(pMachineGroup, hostName);

                if (pMachineServerDefinition.Count <= 0)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "hostName"));
                }

                ServerDefinition pMachine = pMachineServerDefinition[0];
                // GetMonitoring is given the ServerDefinition here rather than a Machine. The
                // null-to-empty substitution that follows matches the machine-identifier variant.
                monitoringInfo = ZenvoNor.DataAccess.IPAddressDefinition.GetMonitoring(pMachine);
                Logger.IpAddressDefinitionLogging(monitoringInfo);
                if (monitoringInfo == null)
                {
                    monitoringInfo = new IpAddressDefinition();
                }

                return monitoringInfo;

            }) as IpAddressDefinition;
        }

        /// <summary>
        /// サーバに対して採用されているプライマリネットワークセグメント情報を取得
        /// </summary>
        /// <param name="hostIdentifier">サーバ一意識別子</param>
        /// <returns>指定したサーバのプライマリネットワークセグメント情報</returns>
        public IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(Guid hostIdentifier)
        {
            return this.TryInvokeUsers(delegate
            {
                if (hostIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "hostIdentifier"));
                }

                ServerDefinition host = ZenvoNor.DataAccess.ServerDefinition.Read(hostIdentifier);
                Logger.ServerDefinitionLogging(host);

                // Stays null unless a definition matches, so unlike the monitoring lookups this
                // method can return null.
                IpAddressDefinition primaryInfo = null;
                foreach (IpAddressDefinition ip in ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(host))
                {
                    // The primary definition is the first one with both NicIndex and NicNumber
                    // equal to 1. For example, entries (1,2) and (2,1) are passed over, and the
                    // first (1,1) entry is taken and ends the loop.
                    if (ip.NicIndex == 1 && ip.NicNumber == 1)
                    {
                        Logger.IpAddressDefinitionLogging(ip); 
                        primaryInfo = ip;
                        break;
                    }
                }

                return primaryInfo;

            }) as IpAddressDefinition;
        }

        /// <summary>
        /// Get DomainDefinitions match ServerGroup Identifier
        /// </summary>
        /// <param name="serverGroupIdentifier">ServerGroup Identifier</param>
        /// <returns>domain definition</returns>
        public DomainDefinition GetDomainDefinition(Guid serverGroupIdentifier)
        {
            return this.TryInvokeUsers(delegate
            {
                // An empty group identifier and a group that cannot be read both produce the same
                // not-found message for ServerGroup.
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ServerGroup"));
                }

                // Both DAOs come from one transaction, which is disposed when the block ends.
                // Nothing is committed, because this method only reads.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    //Get Dao Object
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup pSGDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    ZenvoNor.ConfigurationManagement.Dao.DomainDefinition pDomainDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DomainDefinition>();

                    //Read Group
                    ServerGroup targetGroup = pSGDao.Read(serverGroupIdentifier);

                    //Read DomaingDefinition Model
                    DomainDefinition domainDefinition = new DomainDefinition();

                    //get domain definition list
                    if (targetGroup == null)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ServerGroup"));
                    }

                    // A stored domain definition is returned with its Password passed through
                    // UserManagement.ReplacePassword before it leaves the method.
                    domainDefinition = pDomainDao.Read(targetGroup);
                    if (domainDefinition != null)
                    {
                        domainDefinition.Password = UserManagement.ReplacePassword(domainDefinition.Password);
                    }
                    else
                    {
                        //group type is virtual
                        if (targetGroup.Type == ServerGroupType.v)
                        {
                            //create domain definition
                            domainDefinition = new DomainDefinition();
                            // With no stored definition, only groups of type v get a built
                            // placeholder: an empty identifier, the parent set to the group, and
                            // account, description, domain name, password and suffix all null. For
                            // any other group type, domainDefinition stays null and null is
                            // returned.
                            domainDefinition.Identifier = Guid.Empty;
                            domainDefinition.Account = null;
                            domainDefinition.Description = null;
                            domainDefinition.DomainName = null;
                            domainDefinition.ParentId = targetGroup.Identifier;
                            domainDefinition.Password = null;
                            domainDefinition.Suffix = null;

                            //set default work group name os is windows
                            if (targetGroup.OperatingSystemType == OperatingSystemType.WindowsXen
                                || targetGroup.OperatingSystemType == OperatingSystemType.WindowsHyperV
                                || targetGroup.OperatingSystemType == OperatingSystemType.WindowsParallels)
                            {
                                // The Windows OS types for Xen, Hyper-V and Parallels get the
                                // defaultWorkGroupName field as their workgroup; every other OS
                                // type keeps a null workgroup.
                                domainDefinition.WorkgroupName = defaultWorkGroupName;
                            }
                            else
                            {
                                domainDefinition.WorkgroupName = null;
                            }
                        }
                    }

                    // Returning from inside the using block still disposes the transaction before
                    // the value reaches TryInvokeUsers.
                    return domainDefinition;
                }
            }) as DomainDefinition;
        }

        #region VirtualMachine related API

        /// <summary>
        /// Sets the optimized placement.
        /// </summary>
        /// <param name="optimizedOption">The optimized option.</param>
        [RoleEffective]
        public void SetOptimizedPlacement(Guid groupIdentifier, Dictionary<string, string> optimizedOption)
        {
            // Runs under TryInvokeAdministrators. The role check chosen below depends on which
            // option keys the caller supplies.
            this.TryInvokeAdministrators(delegate
            {
                if (optimizedOption == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "optimizedOption"));
                }

                // check role
                if (optimizedOption.Count == 0 ||
                    (optimizedOption.ContainsKey("OptimizedStartup") && optimizedOption.Count == 1))
                {
                    // An empty option set, or one holding only the OptimizedStartup key, is
                    // checked against the updategroup and propertygroupsetting roles for this
                    // group. For example, {OptimizedStartup} takes this branch, while
                    // {OptimizedStartup, X} takes the method-name check instead.
                    Dictionary<string, List<Guid>> roleTargets = new Dictionary<string, List<Guid>>();
                    roleTargets.Add("updategroup", new List<Guid> { groupIdentifier });
                    roleTargets.Add("propertygroupsetting", new List<Guid> { groupIdentifier });
                    // Any failure from this role check is rethrown as an ArgumentException with
                    // the no-permission message, and the original exception is dropped.
                    try
                    {
                        RoleUtility.CheckApiExecutionAuthority(roleTargets, ElementType.ServerGroup, UserAccountType.ProductOperator, false);
                    }
                    catch (Exception)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
                    }
                }
                else
                {
                    // 最適配置設定時
                    RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { groupIdentifier }, ElementType.ServerGroup, UserAccountType.ProductOperator, true);
                }

                // The options are written as extended parameters of the group only after the role
                // check for the chosen branch has returned.
                ZenvoNor.DataAccess.ServerGroup.UpdateExtendedParameters(groupIdentifier, optimizedOption);

                // The event for this request is taken from activeEventList by the current managed
                // thread id. Its ID and history feed the change log entry for the placement
                // setting.
                UniversalConnectorEvent pEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(pEvent.ID, EventHistoryLevel.Nothing, ActionLog.GetMessageWithoutTarget(pEvent.EventHistory, Resource.TargetVMPlaceSetting, Resource.ActionChange));

                // True is only the delegate's result; the public method itself returns void.
                return true;
            });
        }
        #endregion

        #region Groups

        /// <summary>
        /// Gets the virtual network definition.
        /// </summary>
        /// <param name="groupIdentifier">The group identifier.</param>
        public VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(Guid groupIdentifier)
        {
            return this.TryInvokeUsers(delegate
            {
                // Reads inside a transaction that is never committed; both DAOs come from that
                // same transaction.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // get dao
                    ServerGroupDao serverGroupDao = transaction.GetDao<ServerGroupDao>();
                    VirtualNetworkDefinitionDao virtualNetworkDefinitionDao = transaction.GetDao<VirtualNetworkDefinitionDao>();

                    // get parameter
                    ServerGroup targetGroup = serverGroupDao.Read(groupIdentifier);
                    // Unlike the IP address lookups, groupIdentifier reaches the DAO without a
                    // Guid.Empty check. Every definition enumerated for the group is copied into
                    // the result in DAO order.
                    VirtualNetworkDefinitionCollection result = new VirtualNetworkDefinitionCollection();
                    foreach (VirtualNetworkDefinition each in virtualNetworkDefinitionDao.Enumerate(targetGroup))
                    {
                        result.Add(each);
                    }

                    return result;
                }
            }) as VirtualNetworkDefinitionCollection;
        }

        /// <summary>
        /// Sets the virtual network definition to group.
        /// </summary>
        /// <param name="groupIdentifier">The group identifier.</param>
        /// <param name="virtualNetworkList">The virtual network list.</param>
        public void SetVirtualNetworkDefinitionToGroup(Guid groupIdentifier, VirtualNetworkDefinitionCollection virtualNetworkList)
        {
            this.TryInvokeAdministrators(delegate
            {
                // All reads, validation and writes share one transaction that is committed at the
                // end. A rejected network name throws before any Update, Create or Delete call is
                // made.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // get dao
                    ServerGroupDao serverGroupDao = transaction.GetDao<ServerGroupDao>();
                    VirtualNetworkDefinitionDao virtualNetworkDefinitionDao = transaction.GetDao<VirtualNetworkDefinitionDao>();

                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    DeviceVlanDao deviceVlanDao = transaction.GetDao<DeviceVlanDao>();
                    NetworkDeviceDao nwDeviceDao = transaction.GetDao<NetworkDeviceDao>();

                    // get parameter
                    ServerGroup targetGroup = serverGroupDao.Read(groupIdentifier);
                    // updateIdList and existNetworks hold the group's current definitions. The
                    // identifiers drive the delete pass, and the objects drive matching by
                    // NicIndex.
                    List<Guid> updateIdList = new List<Guid>();
                    VirtualNetworkDefinitionCollection existNetworks = new VirtualNetworkDefinitionCollection();

                    foreach (VirtualNetworkDefinition each in virtualNetworkDefinitionDao.Enumerate(targetGroup))
                    {
                        updateIdList.Add(each.Identifier);
                        existNetworks.Add(each);
                    }

                    // Get MachineNetworks related to Group
                    List<String> machineNetworkList = new List<string>();
                    List<Manager> parentManagers = new List<Manager>();
                    // Each VM server found for the group contributes its parent manager when Find
                    // returns one. Guid.Empty is passed for the other two arguments of
                    // EnumerateVMServerByGroupInfo.
                    foreach (Machine machine in MachineUtility.EnumerateVMServerByGroupInfo(transaction, Guid.Empty, groupIdentifier, Guid.Empty))
                    {
                        Manager parentManager = managerDao.Find(machine);
                        if (parentManager != null)
                        {
                            parentManagers.Add(parentManager);
                        }
                    }

                    // Only the first parent manager found is used: the names of all VLANs on all
                    // of its network devices form the list of known network names. With no
                    // manager, the list stays empty and every requested name goes through
                    // validation.
                    if (parentManagers != null && parentManagers.Count > 0)
                    {
                        foreach (NetworkDevice networkDevice in nwDeviceDao.Enumerate(parentManagers[0]))
                        {
                            foreach (DeviceVlan deviceVlan in deviceVlanDao.Enumerate(networkDevice))
                            {
                                machineNetworkList.Add(deviceVlan.Name);
                            }
                        }
                    }

                    // Check Length network name
                    foreach (VirtualNetworkDefinition each in virtualNetworkList)
                    {
                        // A name that matches a known VLAN name is accepted as given. Any other
                        // name is rejected when it is empty, or when Utility.IsFreeString returns
                        // true for it with the pattern [^ -~], a character class matching any
                        // character outside printable ASCII from space to tilde.
                        if (!machineNetworkList.Contains(each.VirtualNetworkName))
                        {
                            if (each.VirtualNetworkName.Length <= 0 || Utility.IsFreeString(each.VirtualNetworkName, "[^ -~]"))
                            {
                                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, each.VirtualNetworkName));
                            }
                        }
                    }

                    // updateedIdList gathers the identifiers that survive this call, both updated
                    // and newly created ones.
                    List<Guid> updateedIdList = new List<Guid>();
                    foreach (VirtualNetworkDefinition newNetwork in virtualNetworkList)
                    {
                        bool skip = false;
                        foreach (VirtualNetworkDefinition existNetwork in existNetworks)
                        {
                            // Matching is by NicIndex alone: an existing definition with the same
                            // NicIndex takes the new name and keeps its identifier. If two
                            // requested entries share a NicIndex, the same stored row is updated
                            // twice and the later name wins.
                            if (existNetwork.NicIndex == newNetwork.NicIndex)
                            {
                                existNetwork.VirtualNetworkName = newNetwork.VirtualNetworkName;
                                virtualNetworkDefinitionDao.Update(existNetwork);
                                skip = true;
                                updateedIdList.Add(existNetwork.Identifier);
                                break;
                            }
                        }

                        if (!skip)
                        {
                            // Unmatched entries are created as new definitions, with the
                            // identifier cleared and the parent set to this group, whatever values
                            // the caller sent. The identifier the entry holds after Create is
                            // recorded as kept.
                            newNetwork.Identifier = Guid.Empty;
                            newNetwork.ParentId = groupIdentifier;

                            virtualNetworkDefinitionDao.Create(newNetwork);
                            updateedIdList.Add(newNetwork.Identifier);
                        }
                    }

                    // Stored definitions whose identifier was neither updated nor created are read
                    // again and deleted. Example: stored NicIndex 1 named A and NicIndex 2 named
                    // B, with a request for NicIndex 1 named X and NicIndex 3 named Y. A is
                    // renamed X, Y is created, and B is deleted.
                    foreach (Guid id in updateIdList.ToArray())
                    {
                        if (!updateedIdList.Contains(id))
                        {
                            virtualNetworkDefinitionDao.Delete(virtualNetworkDefinitionDao.Read(id));
                        }
                    }

                    // Commit is reached only after every update, create and delete call has
                    // returned.
                    transaction.Commit();
                    return true;
                }
            });
        }

        #endregion

        #region StandardPolicy related APIs

        /// <summary>
        /// Returns PolicyUtility's standard policy names after a role check. The check is made
        /// under the fixed name CreatePolicy against the system target rather than under this
        /// method's own name.
        /// </summary>
        [RoleEffective]
        public string[] GetStandardPolicyNames()
        {
            return this.TryInvokeAdministrators(delegate
            {
                // check role
                RoleUtility.CheckApiExecutionAuthority("CreatePolicy", new List<Guid> { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.ProductOperator, true);

                return PolicyUtility.GetStandardPolicyNames();
            }) as string[];
        }

        /// <summary>
        /// 標準ポリシーがテンプレートポリシーがあれば、テンプレートポリシーで作成する。
        /// なければ、編集されたポリシーをそのまま作成する。
        /// </summary>
        [RoleEffective]
        public void CreatePolicy(Policy policy, string templatePolicyName)
        {
            this.TryInvokeAdministrators(delegate
            {
                // The event is taken by the current managed thread id before any checks; both
                // success paths use it to write the add log entry.
                UniversalConnectorEvent pEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // 入力チェック
                if (policy == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policy"));
                }

                // Only new policies are accepted. A non-empty Identifier is rejected with the same
                // message as a null policy.
                if (policy.Identifier != Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policy"));
                }

                // Check role.
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.ProductOperator, true);

                // Locking on the UniversalConnectorServer type makes the uniqueness check and the
                // creation one step across concurrent CreatePolicy calls in this process. Two
                // requests with the same name therefore cannot both pass IsUniquePolicyName here.
                lock (typeof(UniversalConnectorServer))
                {
                    // ポリシー名の整合性チェック
                    if (!IsUniquePolicyName(policy))
                    {
                        throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                    }

                    // A non-empty template name hands creation to
                    // PolicyUtility.CreateStandardPolicy. The log entry is written and the
                    // delegate returns while still inside the lock, so the transaction path is
                    // skipped.
                    if (!string.IsNullOrEmpty(templatePolicyName))
                    {
                        PolicyUtility.CreateStandardPolicy(templatePolicyName, policy);
                        ManagementLog.InformationLog(pEvent.ID, EventHistoryLevel.Nothing, ActionLog.GetMessageWithTarget(pEvent.EventHistory, Resource.TargetPolicy, policy.Name, Resource.ActionAdd));
                        return true;
                    }

                    // create
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // create produnt operator instance
                        ZenvoNor.ConfigurationManagement.Dao.Policy policyDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>();
                        // Without a template, the caller's policy is stored as given, except that
                        // its Type is forced to ProductOperator before Create.
                        policy.Type = PolicyType.ProductOperator;
                        policyDao.Create(policy);

                        transaction.Commit();
                    }
                }

                // The add log entry for the non-template path is written only after the lock is
                // released and the transaction has committed.
                ManagementLog.InformationLog(pEvent.ID, EventHistoryLevel.Nothing, ActionLog.GetMessageWithTarget(pEvent.EventHistory, Resource.TargetPolicy, policy.Name, Resource.ActionAdd));
                return true;
            });
        }
        #endregion StandardPolicy related APIs
    }
}
