/*
 * Exposes path-addressed operations that move a running machine between server groups, hand a
 * machine over to another pool server, and start machines from a group's pool; each returns the id
 * of the job it creates. Every public operation runs its body inside TryInvokeOperators, resolves
 * groups from full paths, takes the calling thread's event from activeEventList, logs, and builds
 * ActionOrder jobs. Unused server definitions come from a resource group itself, from a parent
 * resource group, or recursively through GetUnusedDefinition, and their count limits how many
 * machines may be requested. CheckPoolMachineByPath resolves a named pool machine for the start
 * operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;

using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using System.Web;
using System.Globalization;
using System.Data.SqlTypes;



using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;



namespace ZenvoNor.UniversalConnector
{
    using Machine = ZenvoNor.Model.Machine;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using IpAddressDefinition = ZenvoNor.Model.IpAddressDefinition;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// Finds the pool machine of serverGroup whose name equals machineName, ignoring case. A
        /// null pool and a missing match raise the same server-not-found ArgumentException tagged
        /// MachineName, so callers cannot tell the two apart.
        /// </summary>
        private static Machine CheckPoolMachineByPath(ServerGroup serverGroup, string machineName)
        {
            Machine ret = null;
            MachineCollection machineCollection = DataAccess.Machine.EnumeratePool(serverGroup);

            if (null == machineCollection)
            {
                throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageServerNotFound, "MachineName");
            }

            foreach (Machine machine in machineCollection)
            {
                // Machines with no name are skipped rather than compared.
                if (!string.IsNullOrEmpty(machine.Name))
                {
                    // Both sides are upper-cased, so "srv01" matches "SRV01"; the first match wins
                    // and ends the loop.
                    if (machine.Name.ToUpper() == machineName.ToUpper())
                    {
                        ret = machine;
                        break;
                    }
                }
            }
            if (null == ret)
            {
                throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageServerNotFound, "MachineName");
            }

            return ret;
        }

        /// <summary>
        /// 指定されたサーバグループと接続している仮想サーバを変更する（サーバグループ指定、指定方法はパスで指定）
        /// </summary>
        /// <param name="destServerGroupPath">接続先のサーバグループのパス</param>
        /// <param name="srcServerGroupPath">接続中のサーバグループのパス</param>
        /// <param name="srcMachineName">接続中の仮想サーバ名</param>
        /// <param name="number">サーバ台数</param>
        [APIAttribute(Outline = "ChangeServerGroup")]
        public string ChangeGroupOfMachineByPath(string destServerGroupPath, string srcServerGroupPath, string srcMachineName, int number)
        {
            // The work runs as a delegate passed to TryInvokeOperators, whose object result is
            // cast back to the job id string.
            return (string)TryInvokeOperators(delegate()
            {
                ServerGroup destServerGroup;

                // A lookup failure is rethrown as group-not-found tagged GroupNameDest, so the
                // caller learns which of the two paths was bad.
                try
                {
                    destServerGroup = DataAccess.ServerGroup.GetGroupFromFullPath(destServerGroupPath);
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, "GroupNameDest");
                }

                // The source path and machine name are checked by CheckGroupByPath, which is given
                // the parameter names to use in its errors.
                ServerGroup srcServerGroup = CheckGroupByPath(srcServerGroupPath, srcMachineName, "GroupNameSrc", "HostNameSrc");

                // 接続できないサーバグループ
                if (destServerGroup.Type == ServerGroupType.Tenant)
                {
                    throw new ExecuteException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotUsed);
                }
                // For a resource group only the first child returned by Enumerate is examined. A
                // tenant first child rejects the call, and any other first child ends the check at
                // once; a group with no children passes.
                if (destServerGroup.Type == ServerGroupType.Resource)
                {
                    foreach (ServerGroup serverGroup in DataAccess.ServerGroup.Enumerate(destServerGroup))
                    {
                        if (serverGroup.Type == ServerGroupType.Tenant)
                        {
                            throw new ExecuteException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotUsed);
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // The source group gets the same tenant checks as the destination.
                if (srcServerGroup.Type == ServerGroupType.Tenant)
                {
                    throw new ExecuteException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotUsed);
                }
                if (srcServerGroup.Type == ServerGroupType.Resource)
                {
                    foreach (ServerGroup serverGroup in DataAccess.ServerGroup.Enumerate(srcServerGroup))
                    {
                        if (serverGroup.Type == ServerGroupType.Tenant)
                        {
                            throw new ExecuteException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotUsed);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                

                // Starts empty so that the ServerPool branch has a collection to accumulate into.
                ServerDefinitionCollection destCollection = new ServerDefinitionCollection();
                

                // サーバグループ用
                ServerGroup destParentGroup = null;

                // A resource group supplies its own unused definitions. A server pool collects
                // those of its resource descendants. Any other type borrows from its parent, which
                // must be a resource group.
                if (destServerGroup.Type == ServerGroupType.Resource)
                {
                    destCollection = DataAccess.ServerDefinition.EnumerateUnused(destServerGroup);
                }
                else if (destServerGroup.Type == ServerGroupType.ServerPool)
                {
                    //GetUnusedDefinitionコール
                    destCollection = GetUnusedDefinition(destServerGroup, destCollection);
                }
                else
                {
                    // このまま仮想サーバを変更しようとすると、サーバグループの情報を無視してしまう。
                    destParentGroup = DataAccess.ServerGroup.GetParent(destServerGroup);
                    // A parent that is missing or not a resource group has no definitions to
                    // offer, so it is reported as group not found.
                    if (destParentGroup == null || destParentGroup.Type != ServerGroupType.Resource)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, "GroupNameDest");
                    }

                    destCollection = DataAccess.ServerDefinition.EnumerateUnused(destParentGroup);
                }
                // A null result from the data layer is treated as having no definitions.
                if (destCollection == null)
                {
                    throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "GroupNameDest");
                }
                Machine targetMachine = null;

                // The event is looked up by the calling thread's managed thread id and becomes the
                // job's only event.
                UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];

                EventBase[] events = new EventBase[] { ev };
                Job job = null;

                List<ActionOrder> actionOrderList;

                // An empty source machine name means number orders with no chosen machine.
                // Otherwise one machine, matched by host name, is moved.
                if (string.IsNullOrEmpty(srcMachineName))
                {

                    // サーバ複数台変更
                    actionOrderList = new List<ActionOrder>();


                    // 変更元の、というか変更しようと思う物理サーバ情報等を取得する
                    MachineCollection machineCollection = GetRunningMachineList(srcServerGroup);

                    // The destination's unused definitions and the source's running machines must
                    // both cover the requested count. For example, with 3 requested and 2
                    // definitions, the call fails tagged count.
                    if (destCollection.Count < number)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "count");
                    }

                    if (machineCollection.Count < number)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientServer, "count");
                    }

                    // Each order gets index i and a null machine. For number 3, the descriptions
                    // read machine number 1, 2 and 3; a number of zero or less creates no orders.
                    for (int i = 0; i < number; i++)
                    {
                        ActionOrder actionOrder;

                        actionOrder = ActionOrder.ChangeServerGroupOrder(Guid.Empty, i, targetMachine, srcServerGroup, destServerGroup, null);
                        actionOrder.Description += string.Format(CultureInfo.CurrentCulture,
                            "　(Change Machine number is {0}, SourceGroup is {1}, DestinationGroup is {2})", i + 1, srcServerGroupPath, destServerGroupPath);

                        actionOrderList.Add(actionOrder);
                    }

                    string text = string.Format(CultureInfo.CurrentCulture,
                        "Change Machine count is {0}, SourceGroup is {1}, DestinationGroup is {2}", actionOrderList.Count.ToString(), srcServerGroupPath, destServerGroupPath);

                    Logger.DebugLogging(DLevel.PARAM, string.Format(CultureInfo.CurrentCulture,
                        "ActionOrder.ChangeServerGroup: {0}", text));
                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.IMPORTANT, string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", text));

                    // ジョブの実行
                    job = new Job(events, actionOrderList.ToArray());
                    // DoJob(false) runs the job built from all orders, and its JobId is what this
                    // method returns.
                    job.DoJob(false);
                    Logger.DebugLogging(DLevel.PARAM, "JobId : " + job.JobId);
                }
                else
                {
                    // A single move still needs at least one unused destination definition.
                    if (destCollection.Count < 1)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "HostNameSrc");
                    }

                    MachineCollection machineCollection = GetRunningMachineList(srcServerGroup);
                    // The source machine is matched by the host name of its server definition, not
                    // by the machine's own name. Running machines with no definition or no host
                    // name are skipped, and the first case-insensitive match wins.
                    foreach (Machine machine in machineCollection)
                    {
                        Logger.DebugLogging(DLevel.PARAM, "targetMachine :" + machine.Name);
                        ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(machine);

                        if (null != serverDefinition)
                        {
                            Logger.DebugLogging(DLevel.PARAM, "serverDefinition :" + serverDefinition.HostName);
                            if (!string.IsNullOrEmpty(serverDefinition.HostName))
                            {
                                if (serverDefinition.HostName.ToUpper() == srcMachineName.ToUpper())
                                {
                                    targetMachine = machine;
                                    break;
                                }
                            }
                        }
                    }

                    // シンプル構成Pマシン判定 シンプル構成Pマシンが指定された場合に変更先グループのプール内の登録論理レイヤのマシンIDと一致するかを確認するため
                    if (null == targetMachine)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageHostNotFound + ZenvoNor.UniversalConnector.Resource.SourceMachine, "HostNameSrc");
                    }

                    #region シンプル構成Pマシン判定
                    bool isExists = false;
                    Guid targetId = targetMachine.Identifier;

                    // For a Simple-subtype machine, its physical machine is read from the CMDB
                    // inside a transaction. That machine's identifier replaces the original one
                    // for the pool check below.
                    if ((targetMachine.MachineSubType & MachineSubType.Simple) == MachineSubType.Simple)
                    {
                        using (ZenvoNor.ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
                        {
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            Machine poolMachine = machineDao.ReadPhysical(targetMachine);
                            // Without a physical counterpart the call fails with server-not-found
                            // and no parameter name.
                            if (null == poolMachine)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            targetId = poolMachine.Identifier;

                            Logger.DebugLogging(DLevel.INFO, "targetPoolMachine Change L to P: " 
                                + targetMachine.Name + ", " + poolMachine.Name);
                        }
                    }

                    #endregion


                    // 変更先のプール内マシンに、変更元のランニング仮想サーバのハードウェア部分が含まれているかを確認
                    MachineCollection poolMachineCollection = GetPoolMachineList(destServerGroup);
                    // The destination pool must contain a machine with the same identifier;
                    // otherwise the call fails tagged GroupNameDest.
                    foreach (Machine machine in poolMachineCollection)
                    {
                        Logger.DebugLogging(DLevel.INFO, "targetPoolMachine :" + machine.Name);
                        if (machine.Identifier == targetId)
                        {
                            Logger.DebugLogging(DLevel.INFO, "PoolMachine :" + machine.Name);
                            isExists = true;
                            break;
                        }
                    }
                    if (!isExists)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound + Resource.DestMachine, "GroupNameDest");
                    }


                    string text = string.Format(CultureInfo.CurrentCulture,
                        "Machine is {0}, SourceGroup is {1}, DestinationGroup is {2}", targetMachine.Name, srcServerGroupPath, destServerGroupPath);

                    Logger.DebugLogging(DLevel.PARAM, string.Format(CultureInfo.CurrentCulture,
                        "ActionOrder.ChangeServerGroup: {0}", text));
                    // The management log entry appends the move summary to the event history
                    // message, or to an empty string when the event has no history.
                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.IMPORTANT, string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", text));


                    // 変更 接続変更
                    job = ActionOrder.ChangeServerGroup(Guid.Empty, events, false, targetMachine, srcServerGroup, destServerGroup, null);

                    Logger.DebugLogging(DLevel.PARAM, "JobId : " + job.JobId);
                }
                // Both branches have set job by this point, because every failure path throws
                // first.
                return job.JobId;
            });
        }

        /// <summary>指定した仮想サーバを構築しているハードウェアプールの中の他の物理サーバを使って指定した仮想サーバを実行し、指定した仮想サーバを構築していた物理サーバのリソースを新しいサーバで接続を引き継がせた後開放する（グループ指定・指定方法はパスで指定）
        /// </summary>
        /// <param name="serverGroupPath">サーバグループのパス</param>
        /// <param name="machineName">仮想サーバ名</param>
        [APIAttribute(Outline = "TakeOverMachine")]
        public string ExchangeRunningMachineOfPoolMachineByPath(string serverGroupPath, string machineName)
        {
            // Runs through TryInvokeOperators like the other operations and returns the id of the
            // take-over job.
            return (string)TryInvokeOperators(delegate()
            {
                Machine machine = null;

                // グループのチェック
                ServerGroup serverGroup = CheckGroupByPath(serverGroupPath, machineName, "GroupName", "HostName");

                // 接続できないサーバグループ
                if (serverGroup.Type == ServerGroupType.Resource)
                {
                    // A resource group is rejected only when its first child group is a tenant;
                    // the loop stops after that first child either way.
                    foreach (ServerGroup group in DataAccess.ServerGroup.Enumerate(serverGroup))
                    {
                        if (group.Type == ServerGroupType.Tenant)
                        {
                            throw new ExecuteException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotUsed);
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // 接続できないサーバグループ
                if (serverGroup.Type == ServerGroupType.Tenant)
                {
                    throw new ExecuteException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotUsed);
                }

                // 物理
                machine = CheckMachineByPath(serverGroup, machineName);

                // ジョブ実行
                UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // The calling thread's event, found by managed thread id, becomes the job's only
                // event.
                EventBase[] events = new EventBase[] { ev };

                Logger.DebugLogging(DLevel.PARAM, string.Format(CultureInfo.CurrentCulture, "ActionOrder.TakeOverMachine: Machine is {0}", machine.Name));
                // The logged text is the event history message followed by the machine name in
                // parentheses, written before the take-over job is created for the resolved
                // machine.
                ManagementLog.InformationLog(ev.ID, EventHistoryLevel.IMPORTANT, string.Format(CultureInfo.CurrentCulture,
                    "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", machine.Name));

                // ジョブの実行
                Job job = ActionOrder.TakeOverMachine(Guid.Empty, events, false, machine, null, true);
                Logger.DebugLogging(DLevel.PARAM, "JobId : " + job.JobId);
                return job.JobId;
            });
        }


        /// <summary>
        /// サーバ定義情報取得（遊休）
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="definitionList">構成定義模型</param>
        /// <returns>定義情報</returns>
        private ServerDefinitionCollection GetUnusedDefinition(ServerGroup group, ServerDefinitionCollection definitionList)
        {


            // Walks the child groups of group depth first and adds the unused definitions of every
            // resource group it reaches to definitionList. The group's own definitions are not
            // added here. Example: a pool whose children R1 and R2 hold 2 and 1 unused definitions
            // grows the list by 3.
            Logger.DebugLogging(DLevel.PARAM, "group : " + group.Name);

            foreach (ServerGroup targetGroup in DataAccess.ServerGroup.Enumerate(group))
            {
                // A nested server pool adds nothing itself but is searched further down.
                if (targetGroup.Type == ServerGroupType.ServerPool)
                {
                    // 無駄にコレクションに取り込まないように
                    definitionList = GetUnusedDefinition(targetGroup, definitionList);
                }
                else if (targetGroup.Type == ServerGroupType.Resource)
                {
                    // A resource child adds its own unused definitions and is then searched for
                    // resource groups beneath it.
                    foreach (ZenvoNor.Model.ServerDefinition definition in DataAccess.ServerDefinition.EnumerateUnused(targetGroup))
                    {
                        definitionList.Add(definition);
                    }
                    definitionList = GetUnusedDefinition(targetGroup, definitionList);

                }
                else
                {
                    // Any other child type stops the scan, so siblings enumerated after it are not
                    // visited. With children R1, a tenant, then R2, R2 is never reached.
                    break;
                }
            }


            // The same accumulating list passes through every recursive call and returns to the
            // caller.
            return definitionList;
        }

        /// <summary>アベイラビリティゾーンの指定したグループの物理サーバプール内に定義を受けた遊休物理サーバを使って、指定した仮想サーバを実行する（グループ指定、指定方法パス）
        /// </summary>
        /// <param name="serverGroupPath">サーバグループのパス</param>
        /// <param name="machineName">仮想サーバ名</param>
        /// <param name="number">サーバ台数</param>
        [APIAttribute(Outline = "MoveFromPoolToGroup")]
        public string RunMachineAtGroupByPath(string serverGroupPath, string machineName, int number)
        {
            return (string)TryInvokeOperators(delegate()
            {
                Logger.DebugLogging(DLevel.PARAM, "serverGroupPath : " + serverGroupPath);
                Logger.DebugLogging(DLevel.PARAM, "machineName : " + machineName);
                Logger.DebugLogging(DLevel.PARAM, "number : " + number.ToString());

                // CheckGroupPoolByPath returns the group to use from the path and machine name.
                ServerGroup serverGroup = CheckGroupPoolByPath(serverGroupPath, machineName);

                // ジョブ実行
                UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];

                EventBase[] events = new EventBase[] { ev };


                ServerDefinitionCollection definitions = new ServerDefinitionCollection();
                // Here a resource group counts its own unused definitions plus those of every
                // resource group beneath it, because GetUnusedDefinition adds to the collection it
                // is given.
                if (serverGroup.Type == ServerGroupType.Resource)
                {
                    definitions = DataAccess.ServerDefinition.EnumerateUnused(serverGroup);

                    definitions = GetUnusedDefinition(serverGroup, definitions);
                }
                else if (serverGroup.Type == ServerGroupType.ServerPool)
                {
                    definitions = GetUnusedDefinition(serverGroup, definitions);
                }
                else
                {
                    // Any other group type uses the parent's unused definitions and fails tagged
                    // GroupName when the parent is absent or not a resource group.
                    ServerGroup parentGroup = DataAccess.ServerGroup.GetParent(serverGroup);
                    if (parentGroup == null || parentGroup.Type != ServerGroupType.Resource)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, "GroupName");
                    }
                    Logger.DebugLogging(DLevel.INFO, "parentGroup : " + parentGroup.Name);

                    definitions = DataAccess.ServerDefinition.EnumerateUnused(parentGroup);

                }

                Logger.DebugLogging(DLevel.INFO, "definition count : " + definitions.Count);

                Machine targetMachine = null;


                // 実行後に接続したいので変数だけ確保 ただのnull参照。
                ServerDefinition targetDefinition = null;

                Job job = null;

                // サーバ複数台起動
                if (string.IsNullOrEmpty(machineName))
                {
                    // Starting several machines needs at least as many unused definitions; 4
                    // requested against 3 fails tagged count.
                    if (number > definitions.Count)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "count");
                    }

                    List<ActionOrder> actionOrderList = new List<ActionOrder>();
                    // Each order carries index i with a null machine and a null definition. A
                    // number of zero or less yields a job with no orders.
                    for (int i = 0; i < number; i++)
                    {
                        ActionOrder actionOrder;

                        actionOrder = ActionOrder.MoveFromPoolToGroupOrder(Guid.Empty, i, serverGroup, targetMachine, targetDefinition, false, false, null);
                        actionOrder.Description += string.Format(CultureInfo.CurrentCulture,
                            " (Move Machine number is {0}, Group is {1})", i + 1, serverGroupPath);

                        actionOrderList.Add(actionOrder);
                    }

                    string text = string.Format(CultureInfo.CurrentCulture,
                        "Move Machine count is {0}, Group is {1}", actionOrderList.Count.ToString(), serverGroupPath);

                    Logger.DebugLogging(DLevel.PARAM, string.Format(CultureInfo.CurrentCulture,
                        "ActionOrder.MoveFromPoolToGroup: {0}", text));
                    // Unlike the other log entries, this one records only the event history
                    // message, without the summary text.
                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.IMPORTANT, string.Format(CultureInfo.CurrentCulture,
                        "{0}", ev.EventHistory != null ? ev.EventHistory.Message : ""));

                    // ジョブの実行
                    job = new Job(events, actionOrderList.ToArray());

                    // ジョブ実行
                    job.DoJob(false);

                }
                else
                {
                    // A named start needs at least one unused definition, yet the order is given a
                    // null definition.
                    if (definitions.Count < 1)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "MachineName");
                    }

                    // 物理
                    targetMachine = CheckPoolMachineByPath(serverGroup, machineName);

                    string text = string.Format(CultureInfo.CurrentCulture,
                        "Machine is {0}, Group is {1}", machineName, serverGroupPath);

                    Logger.DebugLogging(DLevel.PARAM, string.Format(CultureInfo.CurrentCulture,
                        "ActionOrder.MoveFromPoolToGroup: {0}", text));
                    ManagementLog.InformationLog(ev.ID, EventHistoryLevel.IMPORTANT, string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", text));

                    // ジョブの実行
                    job = ActionOrder.MoveFromPoolToGroup(Guid.Empty, events, false, serverGroup, targetMachine, targetDefinition, false, false, null);

                }


                // Both branches assign job before this point, because every failure path throws.
                Logger.DebugLogging(DLevel.PARAM, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        /// <summary>アベイラビリティゾーンの指定したグループの物理サーバプール内に定義を受けた遊休物理サーバを使って、指定した仮想サーバを実行する（グループ指定、指定方法パス）
        /// </summary>
        /// <param name="serverGroupPath">サーバグループ</param>
        /// <param name="netInfo">サーバID,ネットワーク情報</param>
        /// <param name="machineName">仮想サーバ名</param>
        /// <returns>作業完了待ち</returns>
        [APIAttribute(Outline = "MoveFromPoolToGroup")]
        public string RunMachineAtGroupWithServerDefinitionByPath(string serverGroupPath, string netInfo, string machineName)
        {
            // Starts a machine with the unused server definition named by netInfo, which may be a
            // host name or an IP address; the machine name is optional.
            return (string)TryInvokeOperators(delegate()
            {
                Logger.DebugLogging(DLevel.PARAM, "serverGroupPath : " + serverGroupPath);
                Logger.DebugLogging(DLevel.PARAM, "netInfo : " + netInfo);
                Logger.DebugLogging(DLevel.PARAM, "machineName : " + machineName);

                ServerGroup serverGroup = CheckGroupPoolByPath(serverGroupPath, machineName);



                ServerDefinitionCollection collection = new ServerDefinitionCollection();

                // A resource group here uses only its own unused definitions, unlike
                // RunMachineAtGroupByPath, which also adds those of descendant groups.
                if (serverGroup.Type == ServerGroupType.Resource)
                {
                    collection = DataAccess.ServerDefinition.EnumerateUnused(serverGroup);
                }
                else if (serverGroup.Type == ServerGroupType.ServerPool)
                {
                    collection = GetUnusedDefinition(serverGroup, collection);
                }
                else
                {
                    ServerGroup parentGroup = DataAccess.ServerGroup.GetParent(serverGroup);
                    if (parentGroup == null || parentGroup.Type != ServerGroupType.Resource)
                    {
                        throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, "GroupName");
                    }
                    Logger.DebugLogging(DLevel.PARAM, "parentGroup : " + parentGroup.Name);
                    collection = DataAccess.ServerDefinition.EnumerateUnused(parentGroup);

                }
                // A null or empty set of candidates is reported against NetInfo.
                if (collection == null)
                {
                    throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "NetInfo");
                }

                if (collection.Count < 1)
                {
                    throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInsufficientDefinition, "NetInfo");
                }

                Logger.DebugLogging(DLevel.PARAM, "serverDefinitionCollection Count : " + collection.Count);

                UniversalConnectorEvent ev = activeEventList[Thread.CurrentThread.ManagedThreadId];

                EventBase[] events = new EventBase[] { ev };

                ServerDefinition targetDefinition = null;


                Machine targetMachine = null;


                IPAddress ipAddress;
                // netInfo is parsed once. When it is an IP address, definitions are matched by
                // their IP address entries; otherwise they are matched by host name.
                bool isIpAddress = System.Net.IPAddress.TryParse(netInfo, out ipAddress);
                foreach (ServerDefinition tmpServerDefinition in collection)
                {
                    Logger.DebugLogging(DLevel.INFO, "target Host : " + tmpServerDefinition.HostName);
                    // Host names are compared ignoring case, so "web01" selects a definition named
                    // "WEB01"; an empty netInfo or an empty host name never matches.
                    if (!isIpAddress && !string.IsNullOrEmpty(netInfo) && !string.IsNullOrEmpty(tmpServerDefinition.HostName) && netInfo.ToUpper() == tmpServerDefinition.HostName.ToUpper())
                    {
                        Logger.DebugLogging(DLevel.INFO, "Host : " + tmpServerDefinition.HostName);
                        targetDefinition = tmpServerDefinition;
                        break;
                    }

                    if (isIpAddress)
                    {
                        // Each candidate's IP address definitions are read and compared through
                        // their string forms, and entries with no address are skipped.
                        IpAddressDefinitionCollection tmpIpAddressDefinitionCollection = DataAccess.IPAddressDefinition.Enumerate(tmpServerDefinition);

                        foreach (IpAddressDefinition tmpIpAddressDefinition in tmpIpAddressDefinitionCollection)
                        {
                            if (tmpIpAddressDefinition.IpAddress != null)
                            {
                                Logger.DebugLogging(DLevel.INFO, "target Host : " + tmpIpAddressDefinition.IpAddress.ToString());
                                if (tmpIpAddressDefinition.IpAddress.ToString() == ipAddress.ToString())
                                {
                                    Logger.DebugLogging(DLevel.INFO, "IPAdress : " + tmpIpAddressDefinition.IpAddress.ToString());
                                    targetDefinition = tmpServerDefinition;
                                    break;
                                }
                            }
                        }
                        // The inner break leaves only the address loop, so this check ends the
                        // outer search once a definition has been found.
                        if (null != targetDefinition)
                        {
                            break;
                        }
                    }

                }

                if (null == targetDefinition)
                {
                    throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageDefinitionNotFound, "NetInfo");
                }

                // 遊休チェック
                if (targetDefinition.RunningGroupId != Guid.Empty)
                {
                    // A definition with a non-empty RunningGroupId is already in use by a running
                    // group and is rejected.
                    throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageAlreadyRunning, "NetInfo");
                }

                // Without a machine name, targetMachine stays null. With a name, the machine must
                // be found in the group's pool.
                if (!string.IsNullOrEmpty(machineName))
                {
                    // 物理
                    targetMachine = CheckPoolMachineByPath(serverGroup, machineName);
                }

                // The log summary names the machine only when one was given.
                string text = "";
                if (null == targetMachine)
                {
                    text = string.Format(CultureInfo.CurrentCulture,
                                    "Group is {0}, Host is {1}", serverGroupPath, targetDefinition.HostName);
                }
                else
                {
                    text = string.Format(CultureInfo.CurrentCulture,
                        "Machine is {0}, Group is {1}, Host is {2}", targetMachine.Name, serverGroupPath, targetDefinition.HostName);
                }
                Logger.DebugLogging(DLevel.PARAM, string.Format(CultureInfo.CurrentCulture,
                    "ActionOrder.MoveFromPoolToGroup: {0}", text));
                ManagementLog.InformationLog(ev.ID, EventHistoryLevel.IMPORTANT, string.Format(CultureInfo.CurrentCulture,
                    "{0} ({1})", ev.EventHistory != null ? ev.EventHistory.Message : "", text));

                // The chosen definition is passed to the order, unlike RunMachineAtGroupByPath,
                // which always passes null.
                Job job = ActionOrder.MoveFromPoolToGroup(Guid.Empty, events, false, serverGroup, targetMachine, targetDefinition, false, false, null);


                Logger.DebugLogging(DLevel.PARAM, "JobId : " + job.JobId);
                return job.JobId;
            });
        }
    }
}
