using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Text;
using System.Threading;
using CmdbDao = ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// UniversalConnectorServerクラス
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// ModifyCommand
        /// 処理中にイベントログ管理対象エラーが発生しない場合に実行するイベントログ出力処理のデリゲート型
        /// </summary>
#if DUPLICATE_ModifyCommand // duplicate of 053_ZenvoNorUniversalConnector/src/UniversalConnectorServer.SearchAndRoleCheck.cs
        protected delegate object ModifyCommand();
#endif
#region ディスクボリューム管理オペレーション

        /// <summary>
        /// ディスクボリューム管理状態を変更する
        /// </summary>
        /// <param name="targetIdentifier">変更対象のディスクボリュームの識別子</param>
        /// <param name="managedStatus">設定する管理状態</param>
        /// <returns>処理の成否</returns>
        /// <exception cref="ArgumentNullException">
        /// targetIdentifierにnullが与えられた場合。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// targetIdentifierに該当する範囲情報が存在しない場合。
        /// 変更不能なManagedSubStatusが設定された範囲情報が含まれている場合。
        /// 管理解除とする際、サーバグループまたはサーバに割り当てられている場合。
        /// </exception>
        /// <exception cref="FaultException&lt;ExecuteException&gt;">
        /// FaultException&lt;ArgumentNullException&gt;
        /// FaultException&lt;ArgumentException&gt;
        /// 以外の原因で処理に失敗した場合。
        /// [具体的な発生原因]
        /// （１）データベースのアクセスに失敗した場合。
        /// 対処方法　： ＵＣサービスの再立ち上げ
        /// </exception>
        public bool SetDiskVolumeManagedStatus(Guid[] targetIdentifier, ManagedStatus managedStatus)
        {
            // The body runs inside TryInvokeAdministrators, so exceptions thrown here
            // are converted to service faults there and the event log is written only when the
            // body completes.
            ModifyCommand command = delegate()
            {
                // A null array is rejected before any transaction is opened; an empty array opens
                // and commits an empty transaction and returns true without logging.
                if (targetIdentifier == null)
                {
                    throw new ArgumentNullException("targetIdentifier");
                }

                List<string> targetNameList = new List<string>();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // DAOの取得
                    CmdbDao.DiskArray diskArrayDao = transaction.GetDao<CmdbDao.DiskArray>();
                    CmdbDao.DiskVolume diskVolumeDao = transaction.GetDao<CmdbDao.DiskVolume>();
                    CmdbDao.Machine machineDao = transaction.GetDao<CmdbDao.Machine>();
                    CmdbDao.Parts partsDao = transaction.GetDao<CmdbDao.Parts>();
                    CmdbDao.DiskPartition diskPartitionDao = transaction.GetDao<CmdbDao.DiskPartition>();
                    CmdbDao.ServerGroup serverGroupDao = transaction.GetDao<CmdbDao.ServerGroup>();
                    CmdbDao.ServerDefinition serverDefinitionDao = transaction.GetDao<CmdbDao.ServerDefinition>();

                    for (int i = 0; i < targetIdentifier.Length; i++)
                    {
                        // Each volume is read once to obtain the element to reserve, and again
                        // after the reservation is held.
                        DiskVolume targetElement = diskVolumeDao.Read(targetIdentifier[i]);
                        if (targetElement == null)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageSpecifyNotFound,
                                    "diskVolume"));
                        }

                        DataAccess.ReserveResource diskVolumeOperationReserve =
                            new ReserveResource(targetElement);
                        using (diskVolumeOperationReserve)
                        {
                            // Re-read under the reservation so the checks below see the state
                            // after any concurrent change, and a volume deleted meanwhile is
                            // reported as not found.
                            targetElement = diskVolumeDao.Read(targetIdentifier[i]);
                            if (targetElement == null)
                            {
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                                        "diskVolume"));
                            }

                            if (managedStatus == ManagedStatus.Registered)
                            {
                                // Registration is refused only when every bit of
                                // LostOrDeletePending is set, because the mask comparison requires
                                // all of its bits.
                                if ((targetElement.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending)
                                    == ManagedSubStatus.LostOrDeletePending)
                                {
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageLostOrDeletePending,
                                            targetElement.Name));
                                }
                            }
                            else
                            {
                                // Any server group still using the volume blocks release; the loop
                                // throws on the first entry, so only that group's name is
                                // reported.
                                foreach (ServerGroup serverGroup in serverGroupDao.Enumerate(targetElement))
                                {
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageSpecifyCannotDiscovered,
                                            serverGroup.Name,
                                            targetElement.Name));
                                }

                                // Likewise any server definition using the volume blocks release,
                                // reporting the first host name found.
                                foreach (ServerDefinition diskArray in serverDefinitionDao.Enumerate(targetElement))
                                {
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageSpecifyCannotDiscovered,
                                            diskArray.HostName,
                                            targetElement.Name));
                                }
                            }

                            // Volumes already in the requested state are left untouched and are
                            // not logged, so a repeated request produces no event entry.
                            if (targetElement.ManagedStatus != managedStatus)
                            {
                                targetElement.ManagedStatus = managedStatus;
                                diskVolumeDao.Update(targetElement);

                                // Volumes without a name are updated but left out of the event
                                // message.
                                if (!string.IsNullOrEmpty(targetElement.Name))
                                {
                                    targetNameList.Add(targetElement.Name);
                                }
                            }
                        }

                    }

                    // Commit happens only after every target passed its checks; an exception on
                    // any one target disposes the transaction uncommitted, so none of the batch is
                    // applied.
                    transaction.Commit();
                }

                // Nothing changed or nothing nameable changed, so no event log entry is written.
                if (targetNameList.Count == 0)
                {
                    return true;
                }

                // The event data is looked up by the current managed thread id, so this must run
                // on the same thread that registered the event.
                UniversalConnectorEvent eventData =
                    activeEventList[Thread.CurrentThread.ManagedThreadId];

                string targets = ActionLog.GetTargets(targetNameList);

                ManagementLog.InformationLog(
                    eventData.ID,
                    EventHistoryLevel.Information,
                    ActionLog.GetMessageWithTarget(
                        eventData.EventHistory,
                        Resource.TargetDiskVolume,
                        targets,
                        (managedStatus != ManagedStatus.Registered) ? Resource.ActionRelease: Resource.ActionRegister));

                return true;
            };

            return (bool)this.TryInvokeAdministrators(command);
        }

        /// <summary>
        /// ディスクボリューム管理対象／管理対象外共用ステータスを変更する
        /// </summary>
        /// <param name="targetIdentifier">変更対象のディスクボリュームの識別子</param>
        /// <param name="sharedFlag">設定する管理対象／管理対象外共用ステータス</param>
        /// <returns>処理の成否</returns>
        /// <exception cref="ArgumentException">
        /// targetIdentifierにnullが与えられた場合。
        /// 変更対象の範囲情報が存在しない場合。
        /// 変更対象の範囲情報が管理対象外範囲の場合。
        /// 共用を解除する際、サーバグループに割り当てられている場合。
        /// 共用を解除する際、割り当てられているサーバが2台以上の場合
        /// </exception>
        /// <exception cref="FaultException&lt;ExecuteException&gt;">
        /// FaultException&lt;ArgumentException&gt;
        /// 以外の原因で処理に失敗した場合。
        /// [具体的な発生原因]
        /// （１）データベースのアクセスに失敗した場合。
        /// 対処方法　： ＵＣサービスの再立ち上げ
        /// </exception>
        public bool SetDiskVolumeSharedFlag(Guid[] targetIdentifier, bool sharedFlag)
        {
            // The body runs inside TryInvokeAdministrators, which turns exceptions into
            // service faults.
            ModifyCommand command = delegate()
            {
                // A null array is reported as ArgumentException here, not ArgumentNullException as
                // in the managed-status methods.
                if (targetIdentifier == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "targetIdentifier"));
                }

                List<string> targetNameList = new List<string>();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // DAOの取得
                    CmdbDao.DiskArray diskArrayDao = transaction.GetDao<CmdbDao.DiskArray>();
                    CmdbDao.DiskVolume diskVolumeDao = transaction.GetDao<CmdbDao.DiskVolume>();
                    CmdbDao.Machine machineDao = transaction.GetDao<CmdbDao.Machine>();
                    CmdbDao.Parts partsDao = transaction.GetDao<CmdbDao.Parts>();
                    CmdbDao.DiskPartition diskPartitionDao = transaction.GetDao<CmdbDao.DiskPartition>();
                    CmdbDao.ServerGroup serverGroupDao = transaction.GetDao<CmdbDao.ServerGroup>();
                    CmdbDao.ServerDefinition serverDefinitionDao = transaction.GetDao<CmdbDao.ServerDefinition>();

                    foreach (Guid targetId in targetIdentifier)
                    {
                        DiskVolume targetElement = diskVolumeDao.Read(targetId);
                        if (targetElement == null)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageSpecifyNotFound,
                                    "DiskVolume"));
                        }

                        // Only managed volumes may change their shared flag; this check runs
                        // before the reservation on the state first read.
                        if (targetElement.ManagedStatus != ManagedStatus.Registered)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageNotManaged,
                                    targetElement.Name));
                        }

                        DataAccess.ReserveResource diskVolumeOperationReserve =
                            new ReserveResource(targetElement);
                        using (diskVolumeOperationReserve)
                        {
                            // Volumes already at the requested flag are skipped and not logged.
                            if (targetElement.SharedFlag == sharedFlag)
                            {
                                continue;
                            }

                            // Only the shared-to-unshared transition has preconditions; making a
                            // volume shared has none.
                            if ((targetElement.SharedFlag) && (!sharedFlag))
                            {
                                List<ServerGroup> serverGroupList = new List<ServerGroup>(serverGroupDao.Enumerate(targetElement));
                                // An unshared volume cannot be assigned to a server group, so any
                                // group assignment blocks unsharing.
                                if (serverGroupList.Count > 0)
                                {
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ExecuteExceptionDiskVolumeSharedError,
                                            targetElement.Name));
                                }

                                List<ServerDefinition> serverDefinitionList = new List<ServerDefinition>(serverDefinitionDao.Enumerate(targetElement));
                                // One server definition may keep an unshared volume; two or more
                                // block unsharing.
                                if (serverDefinitionList.Count > 1)
                                {
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ExecuteExceptionDiskVolumeSharedError,
                                            targetElement.Name));
                                }
                            }

                            targetElement.SharedFlag = sharedFlag;
                            diskVolumeDao.Update(targetElement);

                            // Unlike the managed-status methods, the name is added even when null
                            // or empty.
                            targetNameList.Add(targetElement.Name);
                        }
                    }

                    // All targets are committed together; any exception before this point leaves
                    // the whole batch unapplied.
                    transaction.Commit();
                }

                if (targetNameList.Count == 0)
                {
                    return true;
                }

                // The logged status reflects the requested flag, which is the same for every
                // target in the batch.
                string operationStatus = Resource.StatusShared;
                if (!sharedFlag)
                {
                    operationStatus = Resource.StatusUnshared;
                }

                UniversalConnectorEvent eventData =
                    activeEventList[Thread.CurrentThread.ManagedThreadId];

                string targets = ActionLog.GetTargets(targetNameList);

                ManagementLog.InformationLog(
                    eventData.ID,
                    EventHistoryLevel.Information,
                    ActionLog.GetMessageWithStatus(
                        eventData.EventHistory, 
                        Resource.TargetDiskVolume,
                        targets,
                        operationStatus,
                        Resource.ActionEdit));

                return true;
            };

            return (bool)this.TryInvokeAdministrators(command);
        }
#endregion
#region ディスクアレイ管理オペレーション

        /// <summary>
        /// ディスクアレイ管理状態を変更する
        /// </summary>
        /// <param name="targetIdentifier">変更対象のディスクアレイの識別子</param>
        /// <param name="managedStatus">設定する管理状態</param>
        /// <returns>処理の成否</returns>
        /// <exception cref="ArgumentNullException">
        /// targetIdentifierにnullが与えられた場合。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// targetIdentifierに該当する範囲情報が存在しない場合。
        /// 変更不能なManagedSubStatusが設定された範囲情報が含まれている場合。
        /// 管理解除とする際、配下のディスクボリュームを使用するサーバが稼動中である場合。
        /// </exception>
        /// <exception cref="FaultException&lt;ExecuteException&gt;">
        /// FaultException&lt;ArgumentNullException&gt;
        /// FaultException&lt;ArgumentException&gt;
        /// 以外の原因で処理に失敗した場合。
        /// [具体的な発生原因]
        /// （１）データベースのアクセスに失敗した場合。
        /// 対処方法　： ＵＣサービスの再立ち上げ
        /// </exception>
        public bool SetDiskArrayManagedStatus(Guid[] targetIdentifier, ManagedStatus managedStatus)
        {
            // The body runs inside TryInvokeAdministrators, which turns exceptions into
            // service faults and writes events only on success.
            ModifyCommand command = delegate()
                {
                    if (targetIdentifier == null)
                    {
                        throw new ArgumentNullException("targetIdentifier");
                    }
    
                    List<string> targetNameList = new List<string>();
    
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // DAOの取得
                        CmdbDao.DiskArray diskArrayDao = transaction.GetDao<CmdbDao.DiskArray>();
                        CmdbDao.DiskVolume diskVolumeDao = transaction.GetDao<CmdbDao.DiskVolume>();
                        CmdbDao.Parts partsDao = transaction.GetDao<CmdbDao.Parts>();
                        CmdbDao.DiskPartition diskPartitionDao = transaction.GetDao<CmdbDao.DiskPartition>();
                        CmdbDao.ServerDefinition serverDefinitionDao = transaction.GetDao<CmdbDao.ServerDefinition>();
                        CmdbDao.ServerGroup serverGroupDao = transaction.GetDao<CmdbDao.ServerGroup>();
    
                        // Shared across all target arrays so each server group's running servers
                        // are checked only once per call, even when several volumes or arrays use
                        // the same group.
                        HashSet<Guid> serverGroupHash = new HashSet<Guid>();
                        
                        for (int i = 0; i < targetIdentifier.Length; i++)
                        {
                            DiskArray targetElement = diskArrayDao.Read( targetIdentifier[i]);
                            if (targetElement == null)
                            {
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                                        "diskArray"));
                            }
    
                            DataAccess.ReserveResource diskArrayOperationReserve =
                                new ReserveResource(targetElement);
                            using (diskArrayOperationReserve)
                            {                               
                                // Releasing an array first releases each of its volumes, but only
                                // if no server using them is running.
                                if (managedStatus == ManagedStatus.Unregistered)
                                {
                                    foreach (DiskVolume diskVolume in diskVolumeDao.Enumerate(targetElement))
                                    {
                                        // Running servers that use the volume directly.
                                        List<ServerDefinition> definitionList = new List<ServerDefinition>(serverDefinitionDao.EnumerateRunning(diskVolume));
                                        string serverGroupHostName = "";
    
                                        foreach (ServerGroup serverGroup in serverGroupDao.Enumerate(diskVolume))
                                        {
                                            // A group seen for an earlier volume is skipped, so
                                            // its running hosts are not checked or listed again.
                                            if (!serverGroupHash.Contains(serverGroup.Identifier))
                                            {
                                                List<Guid> serverGroupIdList = new List<Guid>();
    
                                                // For this group type the running servers are looked
                                                // up through its sub groups rather than the group
                                                // itself.
                                                if (serverGroup.Type == ServerGroupType.Type)
                                                {
                                                    // 複数台構成の場合
                                                    foreach (ServerGroup subServerGroup in serverGroupDao.Enumerate(serverGroup))
                                                    {
                                                        serverGroupIdList.Add(subServerGroup.Identifier);
                                                    }
                                                }
                                                else if (
                                                    (serverGroup.Type == ServerGroupType.Blade) ||
                                                    (serverGroup.Type == ServerGroupType.AllOtherOrUnknown) ||
                                                    (serverGroup.Type == ServerGroupType.VmHost))
                                                {
                                                    // ブレード構成か、VMホスト構成か、AllOtherOrUnknownの場合
                                                    serverGroupIdList.Add(serverGroup.Identifier);
                                                }
    
                                                // Other group types add no identifiers, so their
                                                // running servers are not collected.
                                                if (serverGroupIdList.Count > 0)
                                                {
                                                    StringBuilder hostNameString = new StringBuilder();
                                                    foreach (ServerDefinition serverDefinition
                                                        in serverDefinitionDao.EnumerateRunningDefinition(serverGroupIdList))
                                                    {
                                                        hostNameString.Append(serverDefinition.HostName);
                                                        hostNameString.Append(", ");
                                                    }
                                                    // Each host name is followed by ", ", so a non-empty
                                                    // list always ends with that separator.
                                                    serverGroupHostName += hostNameString.ToString();
                                                }
                                                serverGroupHash.Add(serverGroup.Identifier);
                                            }
                                        }
    
                                        // Any running server, direct or through a group, aborts
                                        // the whole call with the list of running host names.
                                        if (definitionList.Count >= 1  || ! string.IsNullOrEmpty(serverGroupHostName))
                                        {
                                            string runningList = "";
                                            foreach (ServerDefinition definition in definitionList)
                                            {
                                                runningList += definition.HostName + ", ";
                                            }
                                            runningList += serverGroupHostName;
    
                                            throw new ArgumentException(
                                                string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    Resource.ExecuteExceptionIsRunning,
                                                    runningList));
                                        }
    
                                        // Each volume is reserved separately while its status is
                                        // changed, in addition to the array's reservation.
                                        DataAccess.ReserveResource diskVolumeOperationReserve =
                                            new ReserveResource(diskVolume);
                                        using (diskVolumeOperationReserve)
                                        {
                                            if (diskVolume.ManagedStatus != managedStatus)
                                            {
                                                diskVolume.ManagedStatus = managedStatus;
                                                diskVolumeDao.Update(diskVolume);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Registering an array is refused only when all bits of
                                    // LostOrDeletePending are set; its volumes are not changed on
                                    // registration.
                                    if ((targetElement.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending)
                                        == ManagedSubStatus.LostOrDeletePending)
                                    {
                                        throw new ArgumentException(
                                            string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resource.ArgumentExceptionMessageLostOrDeletePending,
                                                targetElement.Name));
                                    }
                                }
    
                                // Arrays already in the requested state are not updated or logged,
                                // though their volumes may still have been released above.
                                if (targetElement.ManagedStatus != managedStatus)
                                {
                                    targetElement.ManagedStatus = managedStatus;
                                    diskArrayDao.Update(targetElement);
    
                                    if (!string.IsNullOrEmpty(targetElement.Name))
                                    {
                                        targetNameList.Add(targetElement.Name);
                                    }
                                }
                            }
                        }
    
                        // Array and volume updates commit together, only after every target
                        // passed.
                        transaction.Commit();
                    }
    
                    // No named array changed status, so no event log entry is written.
                    if (targetNameList.Count == 0)
                    {
                        return true;
                    }
    
                    UniversalConnectorEvent eventData =
                        activeEventList[Thread.CurrentThread.ManagedThreadId];
    
                    string targets = ActionLog.GetTargets(targetNameList);
    
                    ManagementLog.InformationLog(
                        eventData.ID,
                        EventHistoryLevel.Information,
                        ActionLog.GetMessageWithTarget(
                            eventData.EventHistory,
                            Resource.TargetDiskArray,
                            targets,
                            (managedStatus != ManagedStatus.Registered) ? Resource.ActionRelease: Resource.ActionRegister));
    
                    return true;
                };

                return (bool)this.TryInvokeAdministrators(command);
        }
#endregion


    }
}
