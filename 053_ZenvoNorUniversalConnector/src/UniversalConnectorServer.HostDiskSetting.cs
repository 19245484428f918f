/*
 * Updates the disk connections of one server host in the configuration database, lists the host's
 * disk settings for display, and lists the hosts attached to a disk volume. The update validates
 * the request and the host state under a process-wide lock and one transaction. It then reconciles
 * the requested partitions against the host's current ones: matching relations are updated in
 * place, new ones are connected, and leftovers are disconnected before commit. Every public API
 * runs inside TryInvokeAdministrators, TryInvokeOperators or TryInvokeUsers, which log it and map
 * exceptions to WCF faults. The first two also keep a per-thread event entry in activeEventList
 * that the update reads afterwards for its management log.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Globalization;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.Linq;
    using System.Threading;
    using System.Net;
    using ConfigurationManagement;
    using LogicalDiskRelation = ZenvoNor.Model.LogicalDiskRelation;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using DiskPartition = ZenvoNor.Model.DiskPartition;

    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
#line 70 "C:\svn\BELDEREN-MULTIVENDOR\Solution\UniversalConnector\UniversalConnectorServiceReference.cs"
        /// <summary>
        /// サーバ機器のディスク設定を更新します。
        /// </summary>
        /// <param name="hostIdentifier">サーバ機器ID</param>
        /// <param name="hostDiskInformationList">サーバ機器のディスク設定リスト</param>
        [RoleEffective(RoleCheckMethod = RoleCheckMethod.Primary,
                      ElementIdParameter = 0,
                      PermittedRoleType = new RoleType[] { RoleType.ServerOperator },
                      Scope = RoleScopeAppliance.Server)]
        public void UpdateHostDiskSetting(Guid hostIdentifier, HostDiskInformation[] hostDiskInformationList)
        {
            // The lambda runs inside TryInvokeAdministrators, so the caller's logon, permission
            // check, event registration and fault mapping all happen around it. Every
            // ArgumentException thrown below reaches the client as
            // FaultException<ArgumentException>.
            TryInvokeAdministrators(() =>
            {
                // Declared outside the lock and transaction so the host name read inside them is
                // still available for the management log written after commit.
                string hostName = string.Empty;

                // Locking on the type object serializes every disk-setting update across all
                // instances of this class in the process, not just calls on one instance.
                lock (typeof(UniversalConnectorServer))
                {
                    // An empty id is rejected before any database access.
                    if (hostIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "hostIdentifier"));
                    }

                    // An empty array is accepted and is not an error. With no entries, nothing is
                    // connected and every relation the host has is disconnected by the
                    // reconciliation below.
                    if (hostDiskInformationList == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "hostDiskInformationList"));
                    }

                    // 認可(排他制御)
                    using (var tx = Cmdb.Default.GetTransaction())
                    {
                        // All DAOs come from the same transaction, so every read and write below
                        // commits or is abandoned together at tx.Commit.
                        var dao = tx.GetDao<Dao.DiskPartition>();
                        var logicalDao = tx.GetDao<Dao.LogicalDiskRelation>();
                        var dArDao = tx.GetDao<Dao.DiskArray>();
                        var sdDao = tx.GetDao<Dao.ServerDefinition>();
                        var dvDao = tx.GetDao<Dao.DiskVolume>();
                        var svDao = tx.GetDao<Dao.ServerGroup>();
                        var sDao = tx.GetDao<Dao.ServerDefinition>();
                        // The host must exist before the role check and reservation, because both
                        // depend on its data (its id and its owner group).
                        var host = sdDao.Read(hostIdentifier);
                        if (host == null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                        }

                        // Captured here for the log entry written after the lock is released.
                        hostName = host.HostName;

                        // Checks role authority for this host in addition to the account check
                        // already done by TryInvokeAdministrators.
                        RoleUtility.CheckApiExecutionAuthority(
                            Utility.GetMethodName(3),
                            new List<Guid>() { hostIdentifier },
                            ElementType.ServerDefinition,
                            UserAccountType.Administrators,
                            true);

                        // The owner group is needed both for the reservation and for the duplicate
                        // check against other hosts of the same group.
                        var ownerSg = svDao.Read(host.OwnerGroupId);

                        // The owner group and host are reserved only while the checks and writes
                        // run. The reservation is disposed before tx.Commit.
                        using (new ReserveResource(new ModelBase[] { ownerSg, host }))
                        {
                            // チェック
                            // 稼動中チェック
                            if (host.UsedFlag)
                            {
                                // Only hosts with UsedFlag set are tied to a machine, so the
                                // running check is skipped for unused hosts.
                                var machine = DataAccess.Machine.Read(host.MachineId);
                                if (machine == null)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageHostNotFound));
                                }

                                // The update is refused when the machine is running and the lowest
                                // bit of MaintenanceOwner is clear. If that bit is set, or the
                                // machine is not running, the update proceeds.
                                if (machine.RunningStatus == RunningStatus.Running && ((int)machine.MaintenanceOwner & 1) == 0)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionRunningNotExecute));
                                }
                            }

                            // Runs before any entry is resolved, so it sees the request exactly as
                            // the client sent it. The first conflicting entry found is reported by
                            // its volume name.
                            var duplicateInformation = StorageUtility.FindDuplicateHostDiskInformation(tx, ownerSg, ProfileSource.Host, hostDiskInformationList);
                            if (duplicateInformation != null)
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, duplicateInformation.DiskVolume.Name));
                            }

                            // The first pass only validates entries and resolves them. It writes
                            // nothing, so any failure here leaves the database untouched.
                            foreach (var container in hostDiskInformationList)
                            {
                                if (container.DiskVolume == null)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "diskVolume"));
                                }

                                // The client's volume object is used only for its Identifier.
                                // Every other field is replaced from the database below.
                                var diskVolume = dvDao.Read(container.DiskVolume.Identifier);
                                if (diskVolume == null)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "diskVolume"));
                                }

                                // The disk array is looked up from the stored volume, not taken
                                // from the request.
                                var diskArray = dArDao.Read(diskVolume);
                                if (diskArray == null)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "diskArray"));
                                }

                                // Both flags of LostOrDeletePending must be set for the check to
                                // match. The array is checked before the volume, so an array in
                                // that state is reported even if its volume is also pending.
                                if ((diskArray.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending) == ManagedSubStatus.LostOrDeletePending)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, diskArray.Name));
                                }

                                if ((diskVolume.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending) == ManagedSubStatus.LostOrDeletePending)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, diskVolume.Name));
                                }

                                // The request entries are overwritten with database objects. The
                                // second loop relies on this for ManagedStatus, Type, SharedFlag,
                                // Name and the array identity.
                                container.DiskVolume = diskVolume;
                                container.DiskArray = diskArray;

                                // Entries whose volume is not Managed are left as they are here
                                // and are also skipped by the connect loop.
                                if (diskVolume.ManagedStatus == ManagedStatus.Managed)
                                {
                                    // When no partition is given, the first partition the DAO
                                    // enumerates for the volume is used. If the volume has none,
                                    // the id stays empty and the later partition read fails with a
                                    // DiskPartition not-found error.
                                    if (container.DiskPartitionId == Guid.Empty)
                                    {
                                        foreach (var diskPartition in dao.Enumerate(container.DiskVolume))
                                        {
                                            container.DiskPartitionId = diskPartition.Identifier;
                                            break;
                                        }
                                    }

                                    // Logs the resolved entry, including the partition id chosen
                                    // above.
                                    Logger.HostDiskInformationLogging(container);
                                }
                            }
                            // チェック
                            // 接続解除処理： 対象以外
                            // 対象はクロスで取得にする
                            var allocations = new Dictionary<Guid, LogicalDiskRelation>();
                            // Builds the set of relations the host currently has, keyed by
                            // partition id. Matched entries are removed from it later, and
                            // whatever remains is disconnected.
                            foreach (var allocation in dao.Enumerate(host))
                            {
                                var relation = logicalDao.Read(hostIdentifier, allocation.Identifier);
                                if (relation != null)
                                {
                                    // Dictionary.Add throws ArgumentException if two relations
                                    // share a partition id, so that case aborts the update with an
                                    // argument fault.
                                    allocations.Add(relation.DiskPartitionId, relation);
                                }
                            }

                            var dao2 = tx.GetDao<Dao.IpAddressDefinition>();
                            // The host's IP definitions are loaded once and shared by every
                            // NIC-number lookup below.
                            var ips = new List<IpAddressDefinition>(dao2.Enumerate(host));

                            // Tracks LUNs already used per disk array id, so the same LUN cannot
                            // be requested twice on one array.
                            Dictionary<Guid, List<int>> volumeLunList = new Dictionary<Guid, List<int>>();
                            // チェック
                            // 接続処理： すべて
                            // 対象はクロスで取得にする
                            int lastLun = -1;
                            foreach (HostDiskInformation diskInformation in hostDiskInformationList)
                            {
                                if (diskInformation.DiskVolume.ManagedStatus == ManagedStatus.Managed)
                                {
                                    // lastLun stays -1, so only entries whose Lun is -1 skip the
                                    // per-array duplicate check. For example, two managed entries
                                    // on the same array with Lun 3 fail on the second one, while
                                    // two with Lun -1 both pass.
                                    if (diskInformation.Lun != lastLun)
                                    {
                                        if (!volumeLunList.ContainsKey(diskInformation.DiskArray.Identifier))
                                        {
                                            volumeLunList.Add(diskInformation.DiskArray.Identifier, new List<int>());
                                        }

                                        // The error message is built from the LUN number, not from
                                        // a volume name.
                                        if (volumeLunList[diskInformation.DiskArray.Identifier].Contains(diskInformation.Lun))
                                        {
                                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, diskInformation.Lun));
                                        }

                                        volumeLunList[diskInformation.DiskArray.Identifier].Add(diskInformation.Lun);
                                    }

                                    // An existing relation is updated in place. Its key is then
                                    // removed so it is not disconnected later.
                                    if (allocations.ContainsKey(diskInformation.DiskPartitionId))
                                    {
                                        var relation = allocations[diskInformation.DiskPartitionId];
                                        // Each field is compared and assigned separately, but
                                        // Update is called whether or not anything changed.
                                        if (relation.BootDevice != diskInformation.BootDevice)
                                        {
                                            relation.BootDevice = diskInformation.BootDevice;
                                        }

                                        if (relation.DiskIndex != diskInformation.DiskIndex)
                                        {
                                            relation.DiskIndex = diskInformation.DiskIndex;
                                        }

                                        if (relation.Lun != diskInformation.Lun)
                                        {
                                            // SWSTG
                                            if (StorageUtility.GetStorageTypeByDiskArry(diskInformation.DiskArray) == ManagerType.SwitchingStorage)
                                            {
                                                // For switching storage the stored LUN is always -1,
                                                // whatever the client sent. This branch is entered
                                                // only when the stored Lun differs from the
                                                // requested one.
                                                relation.Lun = -1;
                                            }
                                            else
                                            {
                                                relation.Lun = diskInformation.Lun;
                                            }
                                        }

                                        // Network volumes store a NIC designation in HbaNumber,
                                        // derived from the host address. Other volume types store
                                        // a normalized HBA list.
                                        if (diskInformation.DiskVolume.Type == DiskVolumeType.Network)
                                        {
                                            // With a null host address, the existing HbaNumber of
                                            // a network relation is kept unchanged.
                                            if (diskInformation.HostAddress != null)
                                            {
                                                var nic = this.ChangeAvailableNICNumber(diskInformation.HostAddress, ips);
                                                if (relation.HbaNumber != nic)
                                                {
                                                    relation.HbaNumber = nic;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The raw request string is compared with the stored
                                            // value, but the normalized string is what gets
                                            // stored. For example, stored "1,2" and requested
                                            // "01,2" differ, and "1,2" is written back.
                                            if (relation.HbaNumber != diskInformation.HbaNumber)
                                            {
                                                relation.HbaNumber = this.ChangeAvailableHBANumber(diskInformation.HbaNumber);
                                            }
                                        }

                                        // Writes through the same transaction. Nothing is
                                        // persisted until tx.Commit.
                                        logicalDao.Update(relation);
                                        // Removing the key marks this partition as kept.
                                        allocations.Remove(diskInformation.DiskPartitionId);
                                    }
                                    else
                                    {
                                        // New connections need the partition itself, because
                                        // dao.Connect takes the partition object.
                                        var diskPartition = dao.Read(diskInformation.DiskPartitionId);
                                        if (diskPartition == null)
                                        {
                                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskPartition"));
                                        }

                                        // A volume that is not shared may be connected to only one
                                        // host. If any host is already attached, including this
                                        // one through another partition, the request fails.
                                        if (!diskInformation.DiskVolume.SharedFlag)
                                        {
                                            var hosts = new List<ServerDefinition>(sDao.Enumerate(diskInformation.DiskVolume));
                                            if (hosts.Count > 0)
                                            {
                                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionUnsharedDiskVolume, diskInformation.DiskVolume.Name));
                                            }
                                        }

                                        // A new relation is built with the same field rules as the
                                        // update branch, except that the HBA/NIC value is always
                                        // computed.
                                        LogicalDiskRelation logicalDiskRelation = new LogicalDiskRelation(hostIdentifier, diskInformation.DiskPartitionId);
                                        logicalDiskRelation.DiskIndex = diskInformation.DiskIndex;
                                        logicalDiskRelation.BootDevice = diskInformation.BootDevice;

                                        // Same switching-storage rule as for updates: the LUN is
                                        // stored as -1.
                                        if (StorageUtility.GetStorageTypeByDiskArry(diskInformation.DiskArray) == ManagerType.SwitchingStorage)
                                        {
                                            logicalDiskRelation.Lun = -1;
                                        }
                                        else
                                        {
                                            logicalDiskRelation.Lun = diskInformation.Lun;
                                        }

                                        // For a new network connection a null or unparsable host
                                        // address yields an empty NIC string rather than an error.
                                        if (diskInformation.DiskVolume.Type == DiskVolumeType.Network)
                                        {
                                            logicalDiskRelation.HbaNumber = this.ChangeAvailableNICNumber(diskInformation.HostAddress, ips);
                                        }
                                        else
                                        {
                                            logicalDiskRelation.HbaNumber = this.ChangeAvailableHBANumber(diskInformation.HbaNumber);
                                        }

                                        // Connects the host to the partition with the prepared
                                        // relation.
                                        dao.Connect(host, diskPartition, logicalDiskRelation);
                                    }
                                }
                            }

                            // Partitions still in allocations were not matched by any managed
                            // entry. This includes any of the host's partitions referenced only by
                            // unmanaged entries.
                            DiskPartitionCollection disconnectPartitions = new DiskPartitionCollection();
                            // A partition that no longer exists is silently skipped instead of
                            // causing an error.
                            foreach (Guid diskPartitionId in allocations.Keys)
                            {
                                DiskPartition diskPartition = dao.Read(diskPartitionId);
                                if (diskPartition != null)
                                {
                                    disconnectPartitions.Add(diskPartition);
                                }
                            }

                            // Disconnect is called once for the whole set, and only if the set is
                            // not empty.
                            if (disconnectPartitions.Count > 0)
                            {
                                dao.Disconnect(host, disconnectPartitions);
                            }
                        }

                        // Reached only when every check and write above succeeded. Any exception
                        // leaves the using block without a commit.
                        tx.Commit();
                    }
                }

                // The entry for this thread was added by TryInvokeAdministrators before the
                // command was invoked. It is removed in that method's finally block, so this read
                // must stay inside the lambda.
                UniversalConnectorEvent eventInfo = activeEventList[Thread.CurrentThread.ManagedThreadId];

                ManagementLog.InformationLog(
                           eventInfo.ID,
                           EventHistoryLevel.All,
                           ActionLog.GetMessageWithTarget(
                                    eventInfo.EventHistory,
                                    Resource.TargetStorageTab,
                                    hostName,
                                    Resource.ActionUpdate));

                // The value is required by the ModifyCommand delegate shape. Callers of
                // UpdateHostDiskSetting do not receive it.
                return true;
            }
            );
        }

#line default
#line hidden

        /// <summary>
        /// Normalizes a comma-separated list of HBA numbers, each from 0 to 9999. Each item is
        /// parsed with int.TryParse and written back in its plain form. For example, "01, 2"
        /// becomes "1,2", while "10000" or "a" throws ArgumentException.
        /// </summary>
        private string ChangeAvailableHBANumber(string hbaNumber)
        {
            // Null or empty input means no HBA and yields an empty string, not an error.
            if (string.IsNullOrEmpty(hbaNumber))
            {
                return "";
            }

            List<string> hbaList = new List<string>();

            int hba;
            // Empty items count as unparsable, so a trailing comma as in "1," throws.
            foreach (string dir in hbaNumber.Split(','))
            {
                hba = -1;
                // The exception message carries the whole input string, not just the item that
                // failed.
                if (!int.TryParse(dir, out hba))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, hbaNumber));
                }

                // Negative values parse successfully but are rejected here.
                if (hba < 0 || hba > 9999)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, hbaNumber));
                }

                hbaList.Add(hba.ToString());
            }

            // The order and duplicates of the input are kept; only the formatting of each number
            // changes.
            return string.Join(",", hbaList.ToArray());
        }

        /// <summary>
        /// Maps a host IP address to "NicNumber/NicIndex" from the host's IP definitions. For
        /// example, a definition with NicNumber 1 and NicIndex 0 yields "1/0".
        /// </summary>
        private string ChangeAvailableNICNumber(string hostAddress, List<IpAddressDefinition> ips)
        {
            IPAddress address = null;

            // Empty or unparsable addresses return an empty string. Only a well-formed address
            // that matches none of the host's IPs throws.
            if (string.IsNullOrEmpty(hostAddress) || !IPAddress.TryParse(hostAddress, out address))
            {
                return "";
            }

            // The match compares the stored address's ToString text with the client's original
            // string, ignoring case. An address written in a different textual form than ToString
            // produces will not match.
            var ip = ips.Find(delegate(IpAddressDefinition u) { return u.IpAddress.ToString().Equals(hostAddress, StringComparison.CurrentCultureIgnoreCase); });
            if (ip == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, hostAddress));
            }

            // Uses the current culture for formatting because no provider is passed.
            return string.Format("{0}/{1}", ip.NicNumber, ip.NicIndex);
        }

#line 63 "C:\svn\BELDEREN-MULTIVENDOR\Solution\UniversalConnector\UniversalConnectorServiceReference.cs"
        /// <summary>
        /// サーバ機器のディスク設定画面に表示する情報を列挙します。
        /// </summary>
        /// <param name="hostIdentifier">サーバ機器ID</param>
        /// <param name="modelIdentifier">モデルID</param>
        /// <returns>ディスク設定IDの配列</returns>
        public HostDiskInformation[] EnumerateHostDiskSetting(Guid hostIdentifier, Guid modelIdentifier)
        {
            // Unlike the update, this read is not wrapped in the type lock and does not commit its
            // transaction.
            return TryInvokeUsers(() =>
            {
                var informations = new List<HostDiskInformation>();
                using (var tx = Cmdb.Default.GetTransaction())
                {
                    var sDao = tx.GetDao<Dao.ServerDefinition>();
                    var svDao = tx.GetDao<Dao.ServerGroup>();
                    // A missing host is reported with the hostIdentifier parameter name.
                    var host = sDao.Read(hostIdentifier);
                    if (host == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "hostIdentifier"));
                    }

                    // 使用中のとき
                    if (host.UsedFlag)
                    {
                        // For a host in use, the running group is passed as the second group. The
                        // owner group is always passed as the third.
                        foreach (var information in StorageUtility.EnumerateHostDiskInformation(tx, host, svDao.Read(host.RunningGroupId), svDao.Read(host.OwnerGroupId)))
                        {
                            informations.Add(information);
                        }
                    }
                    else
                    {
                        // For an unused host, the group comes from modelIdentifier. An empty id
                        // passes null instead of reading a group.
                        foreach (var information in StorageUtility.EnumerateHostDiskInformation(tx, host, modelIdentifier.Equals(Guid.Empty) ? null : svDao.Read(modelIdentifier), svDao.Read(host.OwnerGroupId)))
                        {
                            informations.Add(information);
                        }
                    }
                }

                // The list is converted to an array inside the transaction's using block, so the
                // enumeration has finished before the transaction is disposed.
                return informations.ToArray();
            }) as HostDiskInformation[];
        }

#line default
#line hidden

#line 101 "C:\svn\BELDEREN-MULTIVENDOR\Solution\UniversalConnector\UniversalConnectorServiceReference.cs"
        /// <summary>
        /// ディスクボリュウムに設定されたホストを取得する。
        /// </summary>
        /// <param name="diskVolumeIdentifier">ディスクボリウムID</param>
        /// <returns>サーバ機器情報のコレクション</returns>
        public ServerDefinitionCollection EnumerateHostByDiskVolumeId(Guid diskVolumeIdentifier)
        {
            // All lookup work is delegated to EnumerateHostByDiskVolumeIdPrivate with false as its
            // second argument. The `as` cast yields null if the wrapper returns anything other
            // than a ServerDefinitionCollection.
            return TryInvokeUsers(() =>
            {
                    return this.EnumerateHostByDiskVolumeIdPrivate(diskVolumeIdentifier, false);
            }) as ServerDefinitionCollection;
        }

#line default
#line hidden

        private DateTime UpperLimitOfDateTime = new DateTime(5000, 1, 1, 0, 0, 0);
        private DateTime LowerLimitOfDateTime = new DateTime(2000, 1, 1, 0, 0, 0);

        /// <summary>
        /// 詳細ログ出力の実行を決める
        /// </summary>
        private bool isDebugLog = Properties.Settings.Default.IsDebugLog;

        /// <summary>
        /// 詳細ログ出力を行わない関数リスト
        /// </summary>
        private List<string> excludeMethodsforDebuglog = new List<string> { "EnumerateJobDetailLastUpdate", "Search", "EnumerateManager", "EnumerateJobDetail", "CollectManagementServerInformation", "EnumerateManagementServer", "GetGroupMachineSummary" };

        /// <summary>
        /// Read from application settings once, when each instance is created.
        /// </summary>
        private bool isSoftwareNameCheck = Properties.Settings.Default.IsSoftwareNameCheck;
        /// <summary>
        /// Set by the constructor and read only by Dispose.
        /// </summary>
        private string sessionId = string.Empty;

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public UniversalConnectorServer()
        {
            // The session id is captured when the instance is created so that Dispose can drop
            // that user's session. With no session id, it stays empty and Dispose does
            // nothing.
            this.sessionId = UserManagement.CurrentSessionId ?? string.Empty;
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            if (string.IsNullOrEmpty(this.sessionId))
            {
                return;
            }

            // sessionId is not cleared here, so each Dispose call passes the same id to RemoveUser
            // again.
            UserManagement.RemoveUser(this.sessionId);
        }

        /// <summary>
        /// 管理者専用API実行時の共通処理
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>オブジェクト</returns>
        protected object TryInvokeAdministrators(ModifyCommand command)
        {           
            // コンストラクタを実行したスレッドから別のスレッドに処理が回ってくる可能性があるため
            // スレッドのスタート位置で匿名メソッドから関数を取得する
            var methodname = Utility.GetMethodName(2);
            // StartLogging runs before the try block, so it is not covered by the fault mapping.
            // CompleteLogging in finally runs on every path once the try block is entered.
            Logger.StartLogging(methodname);

            // 受け皿
            UniversalConnectorEvent eventctx = null;
            
            // ディクショナリにイベントIDをセット
            try
            {
                // ユーザ単位
                // SessionInformationから該当データを取得し返す
                // TransactionはOpenしていないがOpenしている場合も可
                string sessionId = UserManagement.CurrentSessionId;
                // Being inside the try block, a missing logon user is converted to an argument
                // fault like any other ArgumentException.
                var userInfo = UserManagement.GetLogOnUser();
                if (userInfo == null)
                {
                    // A null format provider means the current culture is used.
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessageAccountNotFound, "userAccount"));
                }

                // The managed thread id is the key in activeEventList. Commands running on this
                // thread find their event context by it.
                var manageId = Thread.CurrentThread.ManagedThreadId;
                if (!string.IsNullOrEmpty(sessionId))
                {
                    Logger.DebugLogging(DLevel.INFO, "Thread Id [ " + manageId + " ] : SessionId = " + sessionId);
                }
                else
                {
                    Logger.DebugLogging(DLevel.INFO, "Thread Id [ " + manageId + " ]");
                }

                // 開始ログ出力
                eventctx = new UniversalConnectorEvent();
                eventctx.SetEventInfo();
                eventctx.CreateEventHistory(userInfo.Name, Utility.GetJobHistoryOutline(methodname), userInfo.LoginIPAddress);

                // activeEventList is shared between calls, so every access is made under a lock on
                // the dictionary itself.
                lock (activeEventList)
                {
                    // 再起呼び出された場合は、削除する（異常処理が発生した場合（ハング中に同じスレッドに設定された場合等））
                    if (activeEventList.ContainsKey(manageId))
                    {
                        // A leftover entry for the same thread is logged and replaced rather than
                        // causing Add to throw.
                        Logger.DebugLogging(DLevel.WARNING, "same activeEventList key? " + activeEventList[manageId].ID);
                        activeEventList.Remove(manageId);
                    }

                    // The entry is registered before the permission check. A denied call still
                    // creates an event history, which is then ended in finally.
                    activeEventList.Add(manageId, eventctx);
                }

                // 権限情報の確認（管理者以外は処理を実行しない。）
                if (userInfo.Authority != UserAccountType.Administrators)
                {
                    // Accounts that are not Administrators may still run the API when RoleUtility
                    // accepts the method name as a role-checked API. For role-checked APIs, the
                    // detailed check happens inside the command.
                    if (!RoleUtility.IsCheckedAsRoleAPI(methodname))
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
                    }
                }

                // The command's return value is passed through unchanged. Everything it throws is
                // mapped by the catch blocks below.
                return command.Invoke();
            }
            catch (ArgumentNullException ex)
            {
                // This catch must precede the ArgumentException catch, because
                // ArgumentNullException derives from it.
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                // The null-argument exception is rewrapped as a plain ArgumentException, so
                // clients see one detail type. The fault code still carries the original type
                // name, "ArgumentNullException".
                var fault = new ArgumentException(ex.Message);
                throw new FaultException<ArgumentException>(fault, 
                                                             new FaultReason(fault.Message),
                                                             new FaultCode(ex.GetType().Name));
            }
            catch (ArgumentException ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                // Argument errors are passed on as their own detail, so the message from the
                // command reaches the client as-is.
                throw new FaultException<ArgumentException>(ex, 
                                                             new FaultReason(ex.Message),
                                                             new FaultCode(ex.GetType().Name));
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                // Every other exception becomes an ExecuteException fault that carries only the
                // message. The original type name is kept in the fault code.
                var fault = new ExecuteException(ex.Message);
                throw new FaultException<ExecuteException>(fault, 
                                                          new FaultReason(fault.Message),
                                                          new FaultCode(ex.GetType().Name));
            }
            finally
            {
                // 終了ログ出力
                if (eventctx != null)
                {
                    // eventctx is null only if the failure came before it was created, such as a
                    // missing logon user.
                    eventctx.EndEvent();
                }

                // ディクショナリにイベントIDを再設定（元に戻す）
                lock (activeEventList)
                {
                    // The thread id is read again here and removes whatever entry this thread has,
                    // even one replaced during the call.
                    var ManageId = Thread.CurrentThread.ManagedThreadId;
                    if (activeEventList.ContainsKey(ManageId))
                    {
                        activeEventList.Remove(ManageId);
                    }
                }

                // メソッド終了ログ
                Logger.CompleteLogging(methodname);
            }
        }

        /// <summary>
        /// オペレータAPI実行時の共通処理
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>オブジェクト</returns>
        protected object TryInvokeOperators(ModifyCommand command)
        {           
            // コンストラクタを実行したスレッドから別のスレッドに処理が回ってくる可能性があるため
            // スレッドのスタート位置で匿名メソッドから関数を取得する
            var methodname = Utility.GetMethodName(2);
            // Same flow as TryInvokeAdministrators, with its ordering and fault mapping, except
            // for the authority rule below.
            Logger.StartLogging(methodname);

            // 受け皿
            UniversalConnectorEvent eventctx = null;

            // ディクショナリにイベントIDをセット
            try
            {
                // ユーザ単位
                // SessionInformationから該当データを取得し返す
                // TransactionはOpenしていないがOpenしている場合も可
                string sessionId = UserManagement.CurrentSessionId;
                // A missing logon user becomes an argument fault, just as for administrators.
                var userInfo = UserManagement.GetLogOnUser();
                if (userInfo == null)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessageAccountNotFound, "userAccount"));
                }

                var manageId = Thread.CurrentThread.ManagedThreadId;
                if (!string.IsNullOrEmpty(sessionId))
                {
                    Logger.DebugLogging(DLevel.INFO, "Thread Id [ " + manageId + " ] : SessionId = " + sessionId);
                }
                else
                {
                    Logger.DebugLogging(DLevel.INFO, "Thread Id [ " + manageId + " ]");
                }

                // 開始ログ出力
                eventctx = new UniversalConnectorEvent();
                eventctx.SetEventInfo();
                eventctx.CreateEventHistory(userInfo.Name, Utility.GetJobHistoryOutline(methodname), userInfo.LoginIPAddress);

                lock (activeEventList)
                {
                    // 再起呼び出された場合は、削除する（異常処理が発生した場合（ハング中に同じスレッドに設定された場合等））
                    if (activeEventList.ContainsKey(manageId))
                    {
                        Logger.DebugLogging(DLevel.WARNING, "same activeEventList key? " + activeEventList[manageId].ID);
                        activeEventList.Remove(manageId);
                    }

                    activeEventList.Add(manageId, eventctx);
                }

                // 権限情報の確認（管理者、オペレータ以外は処理を実行しない。）
                if (userInfo.Authority != UserAccountType.Administrators &&
                    userInfo.Authority != UserAccountType.Operators)
                {
                    // Here both Administrators and Operators pass directly. Any other account
                    // needs the method to be accepted by RoleUtility as a role-checked API.
                    if (!RoleUtility.IsCheckedAsRoleAPI(methodname))
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
                    }
                }

                // Exceptions from the command are mapped to faults exactly as in
                // TryInvokeAdministrators.
                return command.Invoke();
            }
            catch (ArgumentNullException ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                // Rewrapped so the fault detail type is ArgumentException, while the fault code
                // keeps the original type name.
                var fault = new ArgumentException(ex.Message);
                throw new FaultException<ArgumentException>(fault, 
                                                             new FaultReason(fault.Message),
                                                             new FaultCode(ex.GetType().Name));
            }
            catch (ArgumentException ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                throw new FaultException<ArgumentException>(ex, 
                                                             new FaultReason(ex.Message),
                                                             new FaultCode(ex.GetType().Name));
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.FATAL, "--- MethodName : " + methodname);
                Logger.ExceptionLogging(ex);

                var fault = new ExecuteException(ex.Message);
                throw new FaultException<ExecuteException>(fault, 
                                                          new FaultReason(fault.Message),
                                                          new FaultCode(ex.GetType().Name));
            }
            finally
            {
                // 終了ログ出力
                if (eventctx != null)
                {
                    // Ends the event whenever it was created, including when the permission check
                    // failed.
                    eventctx.EndEvent();
                }

                // ディクショナリにイベントIDを再設定（元に戻す）
                lock (activeEventList)
                {
                    // Cleanup is by the current thread id, matching how the entry was added at the
                    // start of the call.
                    var ManageId = Thread.CurrentThread.ManagedThreadId;
                    if (activeEventList.ContainsKey(ManageId))
                    {
                        activeEventList.Remove(ManageId);
                    }
                }

                // メソッド終了ログ
                Logger.CompleteLogging(methodname);
            }
        }
    }
}
