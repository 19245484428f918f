/*
 * Each public operation here runs its body as a delegate through TryInvokeOperators and returns
 * the resulting job ID string. The body follows one sequence: reject empty identifiers, fetch the
 * event stored in activeEventList under the calling thread's managed thread id, read the machine
 * and server group records, check API authority, and write a debug log and a management log entry
 * tagged with the event's ID. It then starts a job through an ActionOrder factory, or through a
 * Job assembled from several ActionOrder objects. For group-scoped checks, a server group whose
 * type is not CONTAINER is authorised against its ParentGroupId. Database reads that need a Cmdb
 * transaction open it locally and dispose it in a finally block before any job is issued.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using DAO = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// UniversalConnectorサーバクラス
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer
    {
        #region 操作

        /// <summary>
        /// サーバグループから資源を離す
        /// </summary>
        /// <param name="serverGroupIdentifier">サーバグループ識別子</param>
        /// <param name="machineIdentifierList">論理サーバ識別子リスト</param>
        /// <param name="poolFlag">リソースプールへ移動するかどうか（サーバグループから削除</param>
        /// <param name="isForceRelease">電源OFFにするかしないか（台数制限</param>
        /// <param name="isLogicalMachineRelease">物理サーバを解放するか</param>
        /// <returns>ジョブID</returns>
        [RoleEffective]
        [API(Outline = "MoveFromGroupToPool")]
        public string ReleaseResource(Guid serverGroupIdentifier, Guid[] machineIdentifierList, bool poolFlag,
            bool isForceRelease, bool isLogicalMachineRelease, bool scaleinFlag)
        {
            // TryInvokeOperators takes the anonymous delegate, and its object result is cast back
            // to string. On every successful path that string is the JobId of the job created
            // inside the delegate.
            return (string)TryInvokeOperators(
                delegate()
                {
                    Logger.DebugLogging(DLevel.INFO, "ServerGroup Identifier      : " + serverGroupIdentifier);

                    // An empty group identifier is rejected before any lookup. The resource
                    // message is formatted with the parameter name so the caller can see which
                    // argument was wrong.
                    if (serverGroupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                    }

                    // The lookup expects an entry for the current thread's managed thread id. The
                    // same event object becomes the only element of the events array passed to
                    // every job, and its ID tags the management log entries written below.
                    UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = new EventBase[] { ev };

                    // ScaleinまたはDeleteVirtualMachineにて使用
                    List<ActionOrder> actionOrders = new List<ActionOrder>();
                    Job job;
                    // A null or zero-length machine list means the whole group is released through
                    // a single group-level ActionOrder call. Otherwise one ActionOrder is built
                    // per listed machine, and all of them are combined into one Job.
                    if (machineIdentifierList == null || machineIdentifierList.Length <= 0)
                    {
                        // get server group
                        ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                        if (serverGroup == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                        }

                        // Authority is checked against this group when it is a CONTAINER and
                        // against its parent otherwise. For example, a non-container group G whose
                        // parent is P is authorised against P.
                        Guid targetGroupId = serverGroup.Identifier;

                        // modify id by parent group id when server group type is not container. (for scale out/in) 
                        if (serverGroup.Type != ServerGroupType.CONTAINER)
                        {
                            targetGroupId = serverGroup.ParentGroupId;
                        }

                        // check authority
                        RoleUtility.CheckApiExecutionAuthority(
                            "scalein", new List<Guid> { targetGroupId });

                        string fullPath = DataAccess.ServerGroup.GetFullPath(serverGroup);
                        // scaleinFlag takes precedence over every other flag. When it is set,
                        // poolFlag, isForceRelease and isLogicalMachineRelease are not used and
                        // the group is scaled in as a whole.
                        if (scaleinFlag)
                        {                         
                            Logger.DebugLogging(DLevel.INFO,
                                string.Format(CultureInfo.CurrentCulture, "ActionOrder.ScaleIn: Group is {0}",
                                    fullPath));
                            ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                                string.Format(CultureInfo.CurrentCulture,
                                "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", fullPath));
                            job = ActionOrder.ScaleIn(Guid.Empty, events, false, serverGroup);
                        }
                        else
                        {

                            // machineIdentifierList に指定がない場合はサーバグループ内の論理サーバに再帰
                            List<Machine> machines = new List<Machine>();
                            // The loop stops after the first running machine it gets. It serves
                            // only to confirm that the group has at least one running machine and
                            // to sample that machine's Type for the virtual-machine test below.
                            // The delete-or-move decision for the whole group therefore rests on
                            // that single machine.
                            foreach (Machine machine in EnumerateRunningMachineByServerGroupIdentifier(serverGroupIdentifier))
                            {
                                machines.Add(machine);
                                break;
                            }
                            // If the group yields no running machine, nothing is issued and the
                            // call fails with an argument error.
                            if (machines.Count <= 0)
                            {
                                // エラー
                                throw new ArgumentException(Resource.ArgumentExceptionMessageMachineNotExistInGroup);
                            }

                            // 論理サーバリリース判定
                            ModifyMachineType modifyMachineType = isLogicalMachineRelease ?
                                ModifyMachineType.MACHINE | ModifyMachineType.PHYSICAL : ModifyMachineType.MACHINE;

                            // VDSLの場合は削除操作を行う
                            if ((machines[0].Type & MachineType.Virtual) == MachineType.Virtual
                            && isForceRelease != false)
                            {
                                // This branch runs only when scaleinFlag is false, so in practice
                                // the check rejects the request when poolFlag is false.
                                if (scaleinFlag == false && poolFlag == false)
                                {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageNotSpecifyShadareAndRelease);
                                }
                                Logger.DebugLogging(DLevel.INFO,
                                    string.Format(CultureInfo.CurrentCulture,
                                        "ActionOrder.DeleteVirtualMachine: {0}", fullPath));
                                // The group-level delete path writes only the debug log entry
                                // before creating the job. The scale-in and pool paths also write
                                // a management log entry.
                                job = ActionOrder.DeleteVirtualMachine(Guid.Empty, events, false, serverGroup, null, true, true, false);
                            }
                            else
                            {
                                Logger.DebugLogging(DLevel.INFO,
                                    string.Format(CultureInfo.CurrentCulture,
                                        "ActionOrder.MoveFromGroupToPool: Group is {0}", fullPath));
                                ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                                    string.Format(CultureInfo.CurrentCulture,
                                    "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", fullPath));
                                // poolFlag, isForceRelease and the computed modifyMachineType are
                                // passed straight through to the group-level move, which receives
                                // null in place of a specific machine.
                                job = ActionOrder.MoveFromGroupToPool(Guid.Empty, events, false, serverGroup, null,
                                    true, false, poolFlag, isForceRelease, modifyMachineType);
                            }
                        }
                    }
                    else
                    {
                        // seq numbers the orders in input order. Three identifiers produce orders
                        // with sequence 0, 1 and 2, and seq advances only after an order has been
                        // added.
                        int seq = 0;
                        foreach (Guid machineIdentifier in machineIdentifierList)
                        {
                            Logger.DebugLogging(DLevel.INFO,
                                "Machine Identifier          : " + machineIdentifier);

                            // The machine record supplies the name used in the messages and the
                            // Type used in the virtual-machine test below.
                            Machine machine = DataAccess.Machine.Read(machineIdentifier);
                            // The group is resolved for this particular machine from the requested
                            // group identifier. If it cannot be found, the exception aborts the
                            // whole request before the Job is constructed, so no orders from
                            // earlier iterations are submitted.
                            ServerGroup serverGroup
                                = GetTargetMachineGroup(serverGroupIdentifier, machineIdentifier, false);

                            if (serverGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }

                            Guid groupId = serverGroup.Identifier;

                            // modify id by parent group id when server group type is not container. (for scale out/in) 
                            if (serverGroup.Type != ServerGroupType.CONTAINER)
                            {
                                groupId = serverGroup.ParentGroupId;
                            }

                            // check authority
                            RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(),
                                new List<Guid> { groupId });

                            string message
                                = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}",
                                    machine.Name, DataAccess.ServerGroup.GetFullPath(serverGroup));

                            // VDSLの場合は削除操作を行う
                            ActionOrder actionOrder;
                            // The delete-or-move decision is made separately for each machine. One
                            // request can therefore produce a job that mixes virtual-machine
                            // deletion orders with moves into the pool.
                            if ((machine.Type & MachineType.Virtual) == MachineType.Virtual
                            && isForceRelease != false)
                            {
                                if (scaleinFlag == false && poolFlag == false)
                                {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageNotSpecifyShadareAndRelease);
                                }
                                Logger.DebugLogging(DLevel.INFO,
                                    string.Format(CultureInfo.CurrentCulture,
                                        "ActionOrder.DeleteVirtualMachineOrder: {0}", message));
                                actionOrder
                                    = ActionOrder.DeleteVirtualMachineOrder(Guid.Empty, seq, serverGroup, machine, true, false, false);
                            }
                            else
                            {
                                Logger.DebugLogging(DLevel.INFO,
                                    string.Format(CultureInfo.CurrentCulture,
                                        "ActionOrder.MoveFromGroupToPoolOrder: {0}", message));

                                // These three flags are logged only on the move path, because the
                                // delete order does not receive them.
                                Logger.DebugLogging(DLevel.INFO, "poolFlag : " + poolFlag.ToString());
                                Logger.DebugLogging(DLevel.INFO, "isForceRelease : " + isForceRelease.ToString());
                                Logger.DebugLogging(DLevel.INFO, "isLogicalMachineRelease : " + isLogicalMachineRelease.ToString());

                                // 論理サーバリリース判定
                                ModifyMachineType modifyMachineType = isLogicalMachineRelease ?
                                    ModifyMachineType.MACHINE | ModifyMachineType.PHYSICAL : ModifyMachineType.MACHINE;


                                actionOrder = ActionOrder.MoveFromGroupToPoolOrder(Guid.Empty, seq, serverGroup, machine, false,
                                    false, poolFlag, isForceRelease, modifyMachineType);
                            }
                            // The machine and group text is appended to the order's own
                            // description so that each step of the combined job can be identified.
                            // The result reads like "... (Machine is M, Group is /path)".
                            actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", message);

                            actionOrders.Add(actionOrder);
                            seq++;
                        }

                        // A single management log entry is written for the whole list and carries
                        // only the event message, without per-machine detail.
                        ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                            string.Format(CultureInfo.CurrentCulture,
                            "{0}", ev.EventHistory != null ? ev.EventHistory.Message : ""));

                        // Here the Job is built from every collected order and started with
                        // DoJob(false). On the group-level paths the ActionOrder factory returns
                        // the job instead.
                        job = new Job(events, actionOrders.ToArray());
                        job.DoJob(false);
                    }

                    // Whichever branch was taken, job has been assigned by this point, because
                    // every path either assigns it or throws.
                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                    return job.JobId;
                });
        }

        /// <summary>
        /// サーバグループ間で資源を移動させる
        /// </summary>
        /// <param name="sourceMachineId">移動元サーバ識別子</param>
        /// <param name="destinationMachineId">移動先サーバ識別子</param>
        /// <returns>ジョブID</returns>
        [RoleEffective]
        [API(Outline = "TakeOverMachine")]
        public string TakeOverMachine(Guid sourceMachineId, Guid destinationMachineId)
        {
            return (string)TryInvokeOperators(
                delegate()
                {
                    Logger.DebugLogging(DLevel.INFO, "Machine Identifier : " + sourceMachineId);

                    // Only the source machine is required. An empty destination identifier leaves
                    // destinationServer null, and that null is passed on to the take-over job.
                    if (sourceMachineId == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "sourceMachineId"));
                    }

                    UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = new EventBase[] { ev };

                    // サーバの存在サーバをチェック、
                    Machine sourceServer = null;
                    Machine destinationServer = null;
                    // The transaction covers only the validation reads. It is disposed in the
                    // finally block on both success and failure, and the job is issued after it
                    // has closed.
                    Transaction transaction = Cmdb.Default.GetTransaction();
                    try
                    {
                        // get dao
                        DAO.Machine machineDao = transaction.GetDao<DAO.Machine>();
                        // get machine
                        sourceServer = machineDao.Read(sourceMachineId);

                        if (sourceServer == null)
                        {
                            // A missing source machine is reported before any group lookup or
                            // authority check.
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }

                        DAO.ServerGroup groupDao = transaction.GetDao<DAO.ServerGroup>();
                        // GetRunning returns the group the source machine is running in. When it
                        // returns null, no authority check is made in this method.
                        ServerGroup group = groupDao.GetRunning(sourceServer);

                        if (group != null)
                        {
                            // check authority
                            Guid serverGroupId = group.Identifier;
                            // This is the same rule as elsewhere: a non-container group is
                            // authorised through its parent group identifier.
                            if (group.Type != ServerGroupType.CONTAINER)
                            {
                                serverGroupId = group.ParentGroupId;
                            }
                            RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(),
                                new List<Guid> { serverGroupId });
                        }

                        // Virtual machines are refused as the source and, below, as the
                        // destination. The refusal is an ExecuteException rather than an argument
                        // error.
                        if ((sourceServer.Type & MachineType.Virtual) == MachineType.Virtual)
                        {
                            throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                        }

                        if (destinationMachineId != Guid.Empty)
                        {
                            // The destination is read through the same DAO and transaction as the
                            // source, and it must exist whenever an identifier was supplied.
                            destinationServer = machineDao.Read(destinationMachineId);
                            if (destinationServer == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            if ((destinationServer.Type & MachineType.Virtual) == MachineType.Virtual)
                            {
                                throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                            }
                        }
                    }
                    finally
                    {
                        if (transaction != null)
                            transaction.Dispose();
                    }

                    // ActionOrder発行
                    Logger.DebugLogging(DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.TakeOverMachine: SourceMachine is {0}", sourceServer.Name));
                    // A missing destination is logged as an empty name so that the null
                    // destination does not fail the log line.
                    Logger.DebugLogging(DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.TakeOverMachine: DestinationMachine is {0}", 
                                destinationServer==null?"":destinationServer.Name));

                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                        string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", sourceServer.Name));

                    // The source and the possibly null destination are handed to the take-over
                    // job, and its JobId is returned to the caller.
                    Job job = ActionOrder.TakeOverMachine(Guid.Empty, events, false, sourceServer, destinationServer, true);

                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                    return job.JobId;

                });
        }


        /// <summary>
        /// 資源プールまたはサーバグループ間で資源を収容するサーバグループを変更する
        /// </summary>
        /// <param name="sourceServerGroupIdentifier">移動元サーバグループ識別子</param>
        /// <param name="destinationServerGroupIdentifier">移動先サーバグループ識別子</param>
        /// <param name="machineIdentifier">サーバ識別子</param>
        /// <returns>ジョブID</returns>
        [API(Outline = "ChangeServerGroup")]
        [RoleEffective]
        public string ChangeResourceGroup(
            Guid sourceServerGroupIdentifier, Guid destinationServerGroupIdentifier, Guid machineIdentifier)
        {
            return (string)TryInvokeOperators(
                delegate()
                {
                    Logger.DebugLogging(DLevel.INFO,
                        "Source ServerGroup Identifier      : " + sourceServerGroupIdentifier);

                    Logger.DebugLogging(DLevel.INFO,
                        "Destination ServerGroup Identifier : " + destinationServerGroupIdentifier);

                    Logger.DebugLogging(DLevel.INFO,
                        "Machine Identifier                 : " + machineIdentifier);

                    // Both group identifiers are mandatory. The machine identifier is optional,
                    // and an empty one turns the request into a group-level change.
                    if (sourceServerGroupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "sourceServerGroupIdentifier"));
                    }

                    if (destinationServerGroupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "destnationServerGroupIdentifier"));
                    }

                    UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = new EventBase[] { ev };

                    // Global以下はエラー
                    ServerGroup sourceServerGroup = DataAccess.ServerGroup.Read(sourceServerGroupIdentifier);

                    if (machineIdentifier != Guid.Empty)
                    {
                        sourceServerGroup
                            = GetTargetMachineGroup(sourceServerGroupIdentifier, machineIdentifier, false);
                    }

                    if (sourceServerGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    // RT、SoftwareRTサーバ群が指定された場合はエラー
                    if (sourceServerGroup.Type == ServerGroupType.RUNNINGTEMPLATE)
                    {
                        throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                    }

                    // Only the source side goes through the authority check in this method. It
                    // follows the same parent-group rule for non-container groups.
                    Guid groupId = sourceServerGroup.Identifier;

                    // modify id by parent group id when server group type is not container. (for scale out/in) 
                    if (sourceServerGroup.Type != ServerGroupType.CONTAINER)
                    {
                        groupId = sourceServerGroup.ParentGroupId;
                    }

                    // check authority
                    RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(), new List<Guid> { groupId });

                    // As on the source side, this direct read is kept only when no machine
                    // identifier was supplied.
                    ServerGroup destinationServerGroup = DataAccess.ServerGroup.Read(destinationServerGroupIdentifier);

                    // The destination group is resolved with the physical machine's identifier. If
                    // the named machine has the VM subtype bit, ReadPhysical replaces it with its
                    // physical machine first. For example, a VM on host H resolves the destination
                    // using H's identifier, and GetTargetMachineGroup is called with true here
                    // instead of false.
                    if (machineIdentifier != Guid.Empty)
                    {
                        // Global以下はエラー
                        // VirtualMachineはerror
                        Guid sMachineId = machineIdentifier;
                        Transaction transaction = Cmdb.Default.GetTransaction();
                        try
                        {
                            DAO.Machine machineDao = transaction.GetDao<DAO.Machine>();
                            Machine sMachine = machineDao.Read(sMachineId);
                            // vmの場合、pmが取得する
                            if (sMachine != null && (sMachine.MachineSubType & MachineSubType.VM) == MachineSubType.VM)
                            {
                                sMachine = machineDao.ReadPhysical(sMachine);
                            }

                            // This null test runs after the optional ReadPhysical call. It
                            // therefore catches both a missing machine and a VM whose physical
                            // machine cannot be read.
                            if (sMachine == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }
                            sMachineId = sMachine.Identifier;
                        }
                        finally
                        {
                            if (transaction != null)
                                transaction.Dispose();
                        }
                        destinationServerGroup
                            = GetTargetMachineGroup(destinationServerGroupIdentifier, sMachineId, true);
                    }

                    if (destinationServerGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    // 資源プールまたはサーバグループ以外はエラー  
                    if (destinationServerGroup.Type == ServerGroupType.RUNNINGTEMPLATE)
                    {
                        throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                    }

                    Machine machine = null;
                    // The machine is read again with the caller's original identifier, not the
                    // physical one. The job receives the machine as named, while machine stays
                    // null for a group-level change.
                    if (machineIdentifier != Guid.Empty)
                    {
                        // サーバの存在サーバをチェック、
                        machine = DataAccess.Machine.Read(machineIdentifier);

                        if (machine == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }
                    }

                    // 指定された情報が対象か判定
                    string message = "";
                    string sGroupName = DataAccess.ServerGroup.GetFullPath(sourceServerGroup);
                    string dGroupName = DataAccess.ServerGroup.GetFullPath(destinationServerGroup);

                    if (machine != null)
                    {
                        message = string.Format(CultureInfo.CurrentCulture,
                            "Machine is {0}, SourceGroup is {1}, DestinationGroup is {2}",
                            machine.Name, sGroupName, dGroupName);
                    }
                    else
                    {
                        message
                            = string.Format(CultureInfo.CurrentCulture,
                                "SourceGroup is {0}, DestinationGroup is {1}",
                                    sGroupName, dGroupName);
                    }

                    Logger.DebugLogging(DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.ChangeServerGroup: {0}", message));

                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                        string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", message));

                    // machine may be null here, which ChangeServerGroup receives together with
                    // both resolved groups and a null final argument.
                    Job job
                        = ActionOrder.ChangeServerGroup(
                            Guid.Empty, events, false, machine, sourceServerGroup, destinationServerGroup, null);

                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                    return job.JobId;
                });
        }

        /// <summary>
        /// サーバに資産購入APIを適用する
        /// </summary>
        /// <param name="machineIdentifier">サーバ</param>
        /// <param name="option">サーバを再起動するかどうか</param>
        /// <returns>ジョブID</returns>
        [RoleEffective]
        [API(Outline = "DistributeSoftwareToMachine")]
        public string DistributeSoftwareToMachine(Guid machineIdentifier, bool option)
        {
            return (string)TryInvokeOperators(
                delegate()
                {
                    Logger.DebugLogging(DLevel.INFO, "Machine Identifier          : " + machineIdentifier);

                    // An empty identifier is rejected before the machine lookup.
                    if (machineIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "machineIdentifier"));
                    }

                    UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = new EventBase[] { ev };

                    // サーバの存在をチェック
                    Machine machine = DataAccess.Machine.Read(machineIdentifier);

                    if (machine == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }

                    // check authority
                    RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(),
                        new List<Guid> { machineIdentifier }, ElementType.Machine);

                    // サーバが論理サーバか否かでエラーを分ける
                    Transaction transaction = Cmdb.Default.GetTransaction();
                    try
                    {
                        // The check runs inside a short-lived transaction. Any exception it raises
                        // propagates after the finally block disposes the transaction, and no job
                        // is created.
                        MachineUtility.CheckExistLogicalMachine(transaction, machine);
                    }
                    finally
                    {
                        if (transaction != null)
                            transaction.Dispose();
                    }
                    // ActionOrder発行
                    string message
                        = string.Format(CultureInfo.CurrentCulture,
                            "Machine is {0}, Option is {1}", machine.Name, option.ToString());

                    Logger.DebugLogging(DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.DistributeSoftwareToMachine: {0}", message));

                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                        string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", message));

                    // option is forwarded unchanged to the distribution job, and the same text is
                    // recorded in both logs.
                    Job job = ActionOrder.DistributeSoftwareToMachine(Guid.Empty, events, false, machine, option);

                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                    return job.JobId;
                });
        }

        /// <summary>
        /// サーバグループに属するサーバに資産購入APIを適用する
        /// </summary>
        /// <param name="serverGroupIdentifier">グループ</param>
        /// <param name="option">サーバを再起動するかどうか</param>
        /// <param name="isSequential">逐次実行かどうか</param>
        /// <returns>ジョブID</returns>
        [RoleEffective]
        [API(Outline = "DistributeSoftwareToMachinesInGroup")]
        public string DistributeSoftwareToMachinesInGroup(Guid serverGroupIdentifier, bool option, bool isSequential)
        {
            return (string)TryInvokeOperators(
                delegate()
                {
                    Logger.DebugLogging(DLevel.INFO,
                        "ServerGroup Identifier          : " + serverGroupIdentifier);

                    // An empty group identifier is rejected before the group lookup.
                    if (serverGroupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                    }

                    UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = new EventBase[] { ev };

                    // サーバグループの存在をチェック
                    ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);

                    if (serverGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    // check authority
                    RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(),
                        new List<Guid> { serverGroup.Identifier });

                    // ActionOrder発行
                    string message
                        = string.Format(CultureInfo.CurrentCulture,
                            "Group is {0}, Option is {1}, Sequential is {2}",
                            DataAccess.ServerGroup.GetFullPath(serverGroup),
                            option.ToString(),
                            isSequential.ToString());

                    Logger.DebugLogging(DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.DistributeSoftwareToMachinesInGroup: {0}", message));

                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                        string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", message));

                    // Both option and isSequential are forwarded unchanged, and the job's ID is
                    // returned.
                    Job job
                        = ActionOrder.DistributeSoftwareToMachinesInGroup(
                            Guid.Empty, events, false, serverGroup, option, isSequential);

                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                    return job.JobId;

                });
        }

        /// <summary>
        /// サーバグループに属するサーバに資産購入APIを適用する　( 2012復活対応 )
        /// </summary>
        /// <param name="serverGroupIdentifier">グループ</param>
        /// <param name="softwareList">シナリオ一覧</param>
        /// <param name="isSequential">逐次実行かどうか</param>
        /// <returns>ジョブID</returns>
        [RoleEffective]
        [API(Outline = "DistributeSoftwareToMachinesInGroup")]
        public string DistributeSoftwareToMachinesInGroupWithSoftware(
            Guid serverGroupIdentifier, ScenarioCollection softwareList, bool isSequential)
        {
            return (string)TryInvokeOperators(
                delegate()
                {
                    Logger.DebugLogging(DLevel.INFO,
                        "ServerGroup Identifier          : " + serverGroupIdentifier);

                    if (serverGroupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                    }
                    // A null list and an empty list are both rejected, and both report the name
                    // "scenarioList". The non-empty guarantee also keeps the Substring call below
                    // from receiving a negative length.
                    if (softwareList == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "scenarioList"));
                    }
                    if (softwareList.Count <= 0)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "scenarioList"));
                    }

                    UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = new EventBase[] { ev };

                    // サーバグループの存在をチェック
                    ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                    if (serverGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    // check authority
                    RoleUtility.CheckApiExecutionAuthority("DistributeSoftwareToMachinesInGroup",
                        new List<Guid> { serverGroup.Identifier });

                    // ActionOrder発行
                    string scName = string.Empty;
                    // Each name is followed by ", ", and Substring then removes the final
                    // separator. Scenarios named A and B build "A, B, ", which is logged as "A,
                    // B".
                    foreach (Model.Scenario sc in softwareList)
                    {
                        scName = scName + sc.Name + ", ";
                    }
                    string message
                        = string.Format(CultureInfo.CurrentCulture,
                            "Group is {0}, Software is [{1}], Sequential is {2}",
                            DataAccess.ServerGroup.GetFullPath(serverGroup),
                            scName.Substring(0, scName.Length - 2),
                            isSequential.ToString());

                    Logger.DebugLogging(DLevel.INFO,
                        string.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.DistributeSoftwareToMachinesInGroupWithScenario: {0}", message));

                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Normal,
                        string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", message));

                    // The scenario collection is passed on as received. Its order is the order in
                    // which the names appear in the logged message.
                    Job job
                        = ActionOrder.DistributeSoftwareToMachinesInGroupWithScenario(
                            Guid.Empty, events, false, serverGroup, softwareList, isSequential);

                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                    return job.JobId;

                });
        }        
        #endregion
    }
}
