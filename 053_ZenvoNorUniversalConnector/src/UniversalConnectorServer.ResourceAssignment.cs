/*
 * Two operator API calls that build and run jobs moving machines between resource pools and server
 * groups. Both run their body through TryInvokeOperators and take the event stored for the current
 * thread in activeEventList. Each then checks its arguments and the operator's role, writes a
 * PROCESS_START entry to the management log and returns the id of the job it started.
 * DeleteResourceFromPool validates every (machine, pool group) pair inside one
 * configuration-database transaction and collects one MoveFromPoolToManaged order per permitted
 * pair. It runs them as a single job after that transaction is disposed. AssignResource picks a
 * scale-out, a pool-to-group move, a two-step release-then-assign job or a master-machine move,
 * depending on isSoftwareInstall, scaleoutFlag and whether the machine already sits in the
 * target's pool.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;
using System.Xml.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;



namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// Releases machines from server groups that sit directly under the resource pool
        /// serverGroupIdentifier. Each targetList entry pairs a machine id (Key) with the id of the
        /// pool server group (Value) it should leave. A machine may appear with several groups, but
        /// the same pair twice is rejected. Machines the caller lacks the role for are skipped with
        /// a warning instead of failing the call. The returned string is the id of the job that was
        /// started.
        /// </summary>
        [RoleEffective]
        [API(Outline = "MoveFromGroupToManaged")]
        public String DeleteResourceFromPool(Guid serverGroupIdentifier,
            List<KeyValuePair<Guid, Guid>> targetList)
        {
            // The delegate's return value, the job id, is cast back to String; every argument
            // error below is raised as an ArgumentException from inside the delegate.
            return (String)TryInvokeOperators(delegate
            {
                #region デバッグタイプ3のログ設定

                Logger.DebugLogging(DLevel.DEBUG_3, "ServerGroup Identifier : " + serverGroupIdentifier);

                #endregion

                #region 引数チェック

                //serverGroupIdentifierが"00000000-0000-0000-0000-000000000000"
                if (serverGroupIdentifier == Guid.Empty)
                {
                    // Guid.Empty counts as missing, so a default Guid fails here before any
                    // database access is made.
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }

                if (targetList == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "targetList"));
                }
                // An empty list is rejected as well as null, so at least one candidate order
                // exists, although role skipping further down can still leave the job with none.
                if (targetList.Count <= 0)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "targetList"));
                }

                #endregion

                // Relies on an entry for the current managed thread id in activeEventList; this
                // event is attached to the job and its ID tags the management log entries written
                // below.
                UniversalConnectorEvent eventInfo = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // The job takes an array of events; only this call's event is passed in it.
                EventBase[] events = { eventInfo };
                List<ActionOrder> list = new List<ActionOrder>();

                // Filled with the names of machines skipped for lacking a role; after the
                // transaction closes it drives the single warning log entry.
                List<String> autonomyRoleNotEnoughMachineName = new List<string>();//!< 認可ロールが足りない物理サーバ名のリスト

                // 変数定義部
                ServerGroup resourcepoolServerGroup = null;
                // Distinct machine ids in first-seen order; e.g. [(M1,G1),(M2,G1),(M1,G2)] gives
                // [M1,M2]. Its count is compared with what Enumerate returns, so a machine listed
                // with two groups must only be counted once.
                List<Guid> machineIdentifierList = new List<Guid>();
                foreach (KeyValuePair<Guid, Guid> machineKey in targetList)
                {
                    if (!machineIdentifierList.Contains(machineKey.Key))
                    {
                        machineIdentifierList.Add(machineKey.Key);
                    }
                }

                // All reads below share this one transaction, which the finally block disposes
                // whether validation succeeds or throws; the job is built and run only after it is
                // gone.
                Transaction tran = Cmdb.Default.GetTransaction();
                try
                {
                    Dao.ServerGroup dalServerGroup = tran.GetDao<Dao.ServerGroup>();
                    Dao.Machine dalMachine = tran.GetDao<Dao.Machine>();

                    // Maps each machine id to the group ids already seen with it, used only to
                    // detect a repeated pair.
                    Dictionary<Guid, List<Guid>> targets = new Dictionary<Guid, List<Guid>>();
                    // 配置先のサーバー構成内で重複チェック
                    foreach (KeyValuePair<Guid, Guid> target in targetList)
                    {
                        if (targets.ContainsKey(target.Key))
                        {
                            // A repeat of the same pair, e.g. (M1,G1) after (M1,G1), is an error;
                            // (M1,G1) followed by (M1,G2) is allowed and goes to the Add below.
                            if (targets[target.Key].Contains(target.Value))
                            {
                                // The records are read only to choose the message: when both exist
                                // the error names the group and the machine, otherwise the target
                                // is reported as not found.
                                Machine machine = dalMachine.Read(target.Key);
                                ServerGroup group = dalServerGroup.Read(target.Value);
                                if (machine != null && group != null)
                                {
                                    // 同一物理サーバと構成テンプレートの重複はエラー
                                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                        Resource.ExecuteExceptionCannotSpecifiedSameMachineAndModel,
                                        group.Name, machine.Name));
                                }
                                else
                                {
                                    // 構成テンプレートのリソースプール構成内の有無チェック
                                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFound, "target"));
                                }
                            }
                            else
                            {
                                targets[target.Key].Add(target.Value);
                            }
                        }
                        else
                        {
                            targets.Add(target.Key, new List<Guid>() { target.Value });
                        }
                    }

                    // Read after the duplicate scan, so a repeated pair is reported even when the
                    // pool id itself is wrong.
                    resourcepoolServerGroup = dalServerGroup.Read(serverGroupIdentifier);
                    
                    // リソースプールがnullまたはリソースプール以外ならエラー
                    if (resourcepoolServerGroup == null || resourcepoolServerGroup.Type != ServerGroupType.RESOURCE_POOL)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageGroupNotFound));
                    }

                    //認可ロールチェック用情報
                    var roleCheckApiInfoSets = new Dictionary<string, List<Guid>>();
                    //マシン情報取得
                    List<Machine> machineList
                        = new List<Machine>(dalMachine.Enumerate(machineIdentifierList));

                    // 認可ロールチェック用情報取得
                    if ((machineList == null) || (machineList.Count() != machineIdentifierList.Count()))
                    {
                        // Enumerate must yield exactly one machine per distinct id; if any id is
                        // unknown the counts differ and the whole call fails before any role
                        // check.
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                  Resource.ArgumentExceptionMessageServerNotFound));
                    }

                    // Every machine is checked under this single permission name, so the
                    // dictionary ends up with one key holding all machine ids.
                    string methodName = "resourcetosystempool";
                    foreach (Machine machine in machineList)
                    {
                        // The first machine creates the key and its list; each later machine
                        // appends to that list and skips the Add.
                        if (roleCheckApiInfoSets.ContainsKey(methodName))
                        {
                            //認可ロールチェック用情報：リスト追加
                            roleCheckApiInfoSets[methodName].Add(machine.Identifier);
                            continue;
                        }
                        //認可ロールチェック用情報：Key、リスト追加
                        roleCheckApiInfoSets.Add(methodName, new List<Guid> { machine.Identifier });
                    }

                    // 認可ロールチェックの返却値用、物理サーバ保持構成リスト           
                    List<Guid> parentGroupIdList = new List<Guid>();

                    // 認可ロールが足りない物理サーバがあっても、ジョブをKickし、警告をログに残す。
                    try
                    {
                        // The returned list is matched against each machine's Identifier below; a
                        // machine missing from it is skipped rather than failing the call. Any
                        // exception thrown here is rethrown as an ArgumentException carrying only
                        // the original message.
                        parentGroupIdList = RoleUtility.CheckApiExecutionAuthority(roleCheckApiInfoSets, ElementType.Machine, UserAccountType.Operators, false);
                    }
                    catch (Exception ex)
                    {
                        throw new ArgumentException(ex.Message);
                    }
                    
                   


                    // 変数定義部
                    int index = 0;
                    // targetListから繰り返す
                    foreach (KeyValuePair<Guid, Guid> target in targetList)
                    {
                        // 物理サーバIDから物理サーバ取得(キーから探す)
                        Machine machine = machineList.Find(delegate(Machine machineTemp)
                        {
                            // Matches against the machines already read in this transaction, so no
                            // extra database read is made per target.
                            return machineTemp.Identifier == target.Key;
                        });

                        // 物理サーバが見つからなかった場合エラー
                        if (machine == null)
                        {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                  Resource.ArgumentExceptionMessageServerNotFound));
                        }

                        // リソースプール下の全サーバ構成を入手
                        List<ServerGroup> poolGroupList = new List<ServerGroup>(dalServerGroup.EnumeratePool(machine));
                        // EnumeratePool lists the pool server groups related to this machine; the
                        // requested group must be among them, otherwise the pair is rejected just
                        // below.
                        ServerGroup poolGroup = poolGroupList.Find(delegate(ServerGroup model)
                        {
                            return model.Identifier == target.Value;
                        });

                        //pool以下にいない場合、入れ替え元モデルが見つからないのでエラー
                        if (poolGroup == null)
                        {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                  Resource.ArgumentExceptionMessageModelNotFound));
                        }

                        bool isExist = false;
                        foreach (var group in poolGroupList)
                        {
                            if (group.Identifier == poolGroup.Identifier)
                            {
                                isExist = true;
                                break;
                            }
                        }

                        if (!isExist)
                        {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                  Resource.ArgumentExceptionMessageSpecifyNotFound, poolGroup.Name));
                        }

                        // 対象サーバグループが所属しているサーバグループがリソース解放対象グループと一致しない場合
                        if (poolGroup.ParentGroupId != resourcepoolServerGroup.Identifier)
                        {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                  Resource.ArgumentExceptionMessageSpecifyNotFound, poolGroup.Name));
                        }

                        // 認可ロールチェック用情報
                        if ((parentGroupIdList != null) && (!parentGroupIdList.Contains(machine.Identifier)))
                        {
                            // 認可ロールが足りないため処理は実行しない
                            autonomyRoleNotEnoughMachineName.Add(machine.Name);
                            // Skipping happens after all validation for this pair, so an invalid
                            // pair still fails the whole call even if its machine lacks the role;
                            // a null list from the role check lets every machine through.
                            continue;
                        }

                        // 定形文字列作成
                        string fMessage = String.Format(CultureInfo.CurrentCulture,
                            "Machine is {0}, Group is {1}", machine.Name,
                            dalServerGroup.GetFullPath(poolGroup));

                        Logger.DebugLogging(DLevel.DEBUG_3,
                            String.Format(CultureInfo.CurrentCulture,
                                "ActionOrder.MoveFromPoolToManagedOrder: {0}", fMessage));

                        // The group and machine are logged before the order for them is created.
                        Logger.ServerGroupLogging(poolGroup);
                        Logger.MachineLogging(machine);
                        // Order indexes count only machines that get an order; e.g. targets M1,
                        // M2, M3 with M2 skipped give indexes 0 and 1, with no gap.
                        ActionOrder order = ActionOrder.MoveFromPoolToManagedOrder(
                            Guid.Empty,
                            index++,
                            poolGroup,
                            machine);

                        // Appends " (Machine is X, Group is <full path>)" to the order's
                        // description, so each step of the job shows its machine and group.
                        order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", fMessage);
                        list.Add(order);
                    }
                }
                finally
                {
                    tran.Dispose();
                }

                // Written after the transaction is disposed and before the job runs; the text is
                // the event history message, or empty when the event has none.
                ManagementLog.InformationLog(
                    eventInfo.ID,
                    EventHistoryLevel.PROCESS_START,
                    String.Format(CultureInfo.CurrentCulture, "{0}",
                                  eventInfo.EventHistory != null ? eventInfo.EventHistory.Message : ""));

                // All skipped names go into one warning entry, joined with commas, e.g.
                // "host1,host2".
                if ((autonomyRoleNotEnoughMachineName != null) && (0 < autonomyRoleNotEnoughMachineName.Count))
                {
                        ManagementLog.InformationLog(
                            eventInfo.ID,
                            EventHistoryLevel.Warning,
                            String.Format(CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionCannotActInRole,
                            String.Join(",", autonomyRoleNotEnoughMachineName.ToArray())));
                }

                // If every machine was skipped for lacking a role, the job is still created and
                // run with an empty order array.
                Job job = new Job(events, list.ToArray());
                job.DoJob(false);

                Logger.DebugLogging(DLevel.DEBUG_3, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        /// <summary>
        /// リソースを配置
        /// メソッド名 {AssignResource} @n
        /// 物理/仮想サーバのサーバグループへの配置ジョブを実行する。
        /// </summary>
        /// <returns> ジョブID </returns>
        [RoleEffective]
        [API(Outline = "MoveFromPoolToGroup")]
        public String AssignResource(
            Guid serverGroupIdentifier,
            Guid machineIdentifier,
            Guid serverDefinitionIdentifier,
            bool isSoftwareInstall,
            Guid resourcePoolId,
            bool scaleoutFlag)
        {
            // Validates the target group, resolves the optional machine, server definition and
            // resource pool, and checks the operator role against the pool that owns the target.
            // It then starts one of four job shapes. A Guid.Empty for machineIdentifier,
            // serverDefinitionIdentifier or resourcePoolId means that item is left unspecified.
            return (String)TryInvokeOperators(delegate
                {
                    #region 引数チェック

                    //デバッグタイプ3ログ設定
                    Logger.DebugLogging(DLevel.DEBUG_3, "ServerGroup Identifier      : " + serverGroupIdentifier);
                    Logger.DebugLogging(DLevel.DEBUG_3, "Machine Identifier          : " + machineIdentifier);
                    Logger.DebugLogging(DLevel.DEBUG_3, "ServerDefinition Identifier : " + serverDefinitionIdentifier);
                    Logger.DebugLogging(DLevel.DEBUG_3, "IsSoftwareInstall           : " + isSoftwareInstall.ToString());
                    Logger.DebugLogging(DLevel.DEBUG_3, "resourcePoolId              : " + resourcePoolId);

                    //serverGroupIdentifierが未指定の場合、例外
                    if (serverGroupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                    }



                    #endregion


                    UniversalConnectorEvent eventInfo = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = { eventInfo };

                    // Read without a transaction; serverGroup is not null-checked here, the null
                    // check is made on targetGroup below.
                    ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                    Machine machine = null;

                    if (machineIdentifier != Guid.Empty)
                    {
                        // Only read when an id is given; otherwise machine stays null and the
                        // flows below treat it as unspecified.
                        machine = DataAccess.Machine.Read(machineIdentifier);
                    }

                    ServerDefinition serverDefinition = null;

                    if (serverDefinitionIdentifier != Guid.Empty)
                    {
                        serverDefinition =
                            DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);

                        // A given but unknown definition id is an error here.
                        if (serverDefinition == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
                        }
                    }

                    // A definition whose UsedFlag is set is rejected with the already-running
                    // message.
                    if (serverDefinition != null && serverDefinition.UsedFlag)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageAlreadyRunning);
                    }

                    // SUPPORT groups cannot be assignment targets; this check is skipped when
                    // serverGroup is null.
                    if (serverGroup != null && serverGroup.Type == ServerGroupType.SUPPORT)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "serverGroup type error"));
                    }


                    ServerGroup targetGroup = serverGroup;
                    if (machine != null)
                    {
                        // With a machine given, the group actually used is resolved from both ids
                        // by GetTargetMachineGroup instead of the group read above.
                        targetGroup = GetTargetMachineGroup(serverGroupIdentifier, machineIdentifier, true);

                    }

                    if (targetGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    // Role checks run against the pool that owns the target: a RESOURCE_POOL
                    // target is its own parent, any other group uses its ParentGroupId. E.g. group
                    // G under pool P checks P, and pool P also checks P.
                    Guid parentGroupIdentifier = targetGroup.Identifier;
                    if (targetGroup.Type != ServerGroupType.RESOURCE_POOL)
                    {
                        parentGroupIdentifier = targetGroup.ParentGroupId;
                    }

                    ResourcePoolCompound resourcePool = null;
                    if (resourcePoolId != Guid.Empty)
                    {
                        // A short transaction used only for this read; it is disposed before any
                        // job work starts.
                        Transaction tran = Cmdb.Default.GetTransaction();
                        try
                        {
                            Dao.ResourcePoolCompound dalResourcePool = tran.GetDao<Dao.ResourcePoolCompound>();
                            resourcePool = dalResourcePool.Read(resourcePoolId);

                            if (resourcePool == null)
                            {
                                throw new ArgumentException(
                                    Resource.ArgumentExceptionMessageSpecifyNotFound,
                                    "Resource Pool");
                            }
                        }
                        finally
                        {
                            tran.Dispose();
                        }
                    }


                    // The full path of the target group goes into every log message built below.
                    String fullPath = DataAccess.ServerGroup.GetFullPath(targetGroup);

                    Job job;

                  //ソフトウェア実行までする場合
                    if (isSoftwareInstall)
                    {
                        string message = "";
                        Logger.DebugLogging(DLevel.DEBUG_7, "TargetGroup : " + fullPath);


                        //物理サーバインスタンス数分フローを続けるパターン
                        if (machine == null //未指定
                            || DataAccess.Machine.IsPool(targetGroup, machine) //指定ありかつ、デフォルトプールに既にいる
                            )
                        {
                            // The message depends on which of machine and definition are known,
                            // ranging from "Machine is A, Group is P, Host is H" down to "Group is
                            // P".
                            if (machine != null && serverDefinition != null)
                            {
                                message = String.Format(CultureInfo.CurrentCulture,
                                "Machine is {0}, Group is {1}, Host is {2}", machine.Name, fullPath, serverDefinition.HostName);
                            }
                            else if (machine != null && serverDefinition == null)
                            {
                                message = String.Format(CultureInfo.CurrentCulture,
                                    "Machine is {0}, Group is {1}", machine.Name, fullPath);
                            }
                            else if (machine == null && serverDefinition != null)
                            {
                                message = String.Format(CultureInfo.CurrentCulture,
                                    "Group is {0}, Host is {1}", fullPath, serverDefinition.HostName);
                            }
                            else
                            {
                                message = String.Format(CultureInfo.CurrentCulture,
                                    "Group is {0}", fullPath);
                            }


                            //Hostも物理刷ーば名も省略した場合　物理サーバもしくはホスト名が不明なので、認可ロールチェックは省く
                            if (machine == null && serverDefinition == null)
                            {
                                //認可ロールを見る               
                                RoleUtility.CheckApiExecutionAuthority(
                                   scaleoutFlag ? "scaleout" : Utility.GetMethodName(3),
                                   new List<Guid> { parentGroupIdentifier },
                                   ElementType.ServerGroup,
                                   UserAccountType.Operators,
                                   true//認可なければ、エラー即終了
                                   );

                                // This branch has neither machine nor definition, so the role on
                                // the parent group is checked under "scaleout" or the name from
                                // Utility.GetMethodName(3), and the start is logged only after
                                // that check passes.
                                ManagementLog.InformationLog(eventInfo.ID,
                                EventHistoryLevel.PROCESS_START, String.Format(CultureInfo.CurrentCulture,
                                "{0} ({1})", eventInfo.EventHistory != null ? eventInfo.EventHistory.Message : "",
                                message));
                                Logger.DebugLogging(DLevel.DEBUG_3,
                                    String.Format(CultureInfo.CurrentCulture,
                                    scaleoutFlag ? "ActionOrder.ScaleOut: {0}" : "ActionOrder.MoveFromPoolToGroup: {0}",
                                    message));
                                // scaleoutFlag only takes effect here, when both machine and
                                // definition are unspecified; every other flow ignores it.
                                if (scaleoutFlag)
                                {
                                    job = ActionOrder.ScaleOut(
                                        Guid.Empty,
                                        events,
                                        false,
                                        targetGroup);
                                }
                                else
                                {
                                    // Machine, definition and resource pool are all passed as null
                                    // in this call.
                                    job = ActionOrder.MoveFromPoolToGroup(
                                        Guid.Empty, // 処理Identifier
                                        events,
                                        false, // 整合性ブレークフラグ
                                        targetGroup, //値を変更する可能性があるので、ここでは入力に使わない
                                        null,
                                        null,
                                        false,
                                        false,
                                        null
                                    );
                                }

                            }
                            else
                            {

                                //認可ロールを見る               
                                RoleUtility.CheckApiExecutionAuthority(
                                    Utility.GetMethodName(3),
                                    new List<Guid> { parentGroupIdentifier },
                                     ElementType.ServerGroup,
                                     UserAccountType.Operators,
                                     true//認可なければ、エラー即終了
                                );


                                // Reached when a machine or a definition is known and the machine,
                                // if given, already sits in the target's pool according to IsPool;
                                // logging again follows the role check.
                                ManagementLog.InformationLog(eventInfo.ID,
                                    EventHistoryLevel.PROCESS_START, String.Format(CultureInfo.CurrentCulture,
                                        "{0} ({1})", eventInfo.EventHistory != null ? eventInfo.EventHistory.Message : "",
                                        message));
                                Logger.DebugLogging(DLevel.DEBUG_3,
                                    String.Format(CultureInfo.CurrentCulture,
                                        "ActionOrder.MoveFromPoolToGroup: {0}", message));
                                // A single job moves from the pool into targetGroup, with the
                                // machine, definition and resource pool passed through.
                                job = ActionOrder.MoveFromPoolToGroup(
                                     Guid.Empty, // 処理Identifier
                                     events,
                                     false, // 整合性ブレークフラグ
                                     targetGroup, //値を変更する可能性があるので、ここでは入力に使わない
                                     machine,
                                     serverDefinition,
                                     false,
                                     false, // VDI作成フラグ
                                     resourcePool //resourcePoolを渡す
                                 );

                            }

                        }
                        else
                        {
                            //認可ロールを見る               
                            RoleUtility.CheckApiExecutionAuthority(
                                Utility.GetMethodName(3),
                                new List<Guid> { parentGroupIdentifier },
                                ElementType.ServerGroup,
                                UserAccountType.Operators,
                                true//認可なければ、エラー即終了
                            );

                            // ジョブフローを管理するList
                            List<ActionOrder> list = new List<ActionOrder>();

                            // This branch needs machine to be non-null, which holds because the
                            // condition above sent every null machine to the first branch.
                            message = String.Format(CultureInfo.CurrentCulture,
                                    "Machine is {0}, Group is {1}", machine.Name, fullPath);

                            // 構成定義保持リソースプール解放指示を作成する
                            Logger.DebugLogging(DLevel.DEBUG_3,
                                String.Format(CultureInfo.CurrentCulture,
                                    "ActionOrder.MoveFromManagedToPoolOrder: {0}", message));

                            // Order 0 comes from MoveFromManagedToPoolOrder and order 1 from
                            // MoveFromPoolToGroupOrder, both for the same targetGroup and machine;
                            // their indexes fix release before assign within the job.
                            ActionOrder releasePoolChildorder = ActionOrder.MoveFromManagedToPoolOrder(
                                  Guid.Empty, // 処理Identifier
                                  0, // 順序
                                  targetGroup,
                                  machine);

                            // Both orders are given NO_CONDITION.
                            releasePoolChildorder.Condition =
                                PolicyActionCondition.NO_CONDITION.ToString();

                            releasePoolChildorder.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", message);
                            list.Add(releasePoolChildorder);


                            // 構成定義保持リソースプール利用指示を作成する
                            message = String.Format(CultureInfo.CurrentCulture,
                                "Machine is {0}, Group is {1}, Host is {2}",
                                machine.Name, fullPath,
                                serverDefinition != null ? serverDefinition.HostName : "");
                            // The host part of this message is an empty string when no definition
                            // was given.
                            Logger.DebugLogging(DLevel.DEBUG_3,
                                 String.Format(CultureInfo.CurrentCulture,
                                    "ActionOrder.MoveFromPoolToGroupOrder: {0}", message));

                            ActionOrder registerOrder = ActionOrder.MoveFromPoolToGroupOrder(
                                      Guid.Empty, // 処理Identifier
                                      1, // 順序
                                      targetGroup,
                                      machine,
                                      serverDefinition,
                                      false, // VDI作成フラグ
                                      false, // 利用終了予約フラグ
                                      resourcePool // resourcePoolを渡す
                                      );

                            registerOrder.Condition =
                                PolicyActionCondition.NO_CONDITION.ToString();

                            // Logged with the second message, so the start entry shows the host
                            // text as well.
                            ManagementLog.InformationLog(eventInfo.ID,
                                    EventHistoryLevel.PROCESS_START, String.Format(CultureInfo.CurrentCulture,
                                     "{0} ({1})", eventInfo.EventHistory != null ? eventInfo.EventHistory.Message : "",
                                     message));

                            registerOrder.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", message);
                            list.Add(registerOrder);

                            // ジョブ実行
                            job = new Job(events, list.ToArray());


                            // Only this flow builds its Job here and calls DoJob itself; the other
                            // branches receive their job from ActionOrder helpers.
                            job.DoJob(false);
                        }


                    }
                    else
                    {

                        // Without software install the role is checked under
                        // "registermastermachine", and the job becomes a master-machine move
                        // instead of a pool assignment.
                        RoleUtility.CheckApiExecutionAuthority(
                            "registermastermachine",
                            new List<Guid> { parentGroupIdentifier },
                            ElementType.ServerGroup,
                            UserAccountType.Operators,
                            true//認可なければ、エラー即終了
                        );

                        string message = "";
                        // Only the case with both machine and definition names the machine; a
                        // machine without a definition falls through to the plain "Group is P"
                        // text.
                        if (machine != null && serverDefinition != null)
                        {
                            message = String.Format(CultureInfo.CurrentCulture,
                            "Machine is {0}, Group is {1}, Host is {2}", machine.Name, fullPath, serverDefinition.HostName);
                        }
                        else if (machine == null && serverDefinition != null)
                        {
                            message = String.Format(CultureInfo.CurrentCulture,
                                "Group is {0}, Host is {1}", fullPath, serverDefinition.HostName);
                        }
                        else
                        {
                            message = String.Format(CultureInfo.CurrentCulture,
                                "Group is {0}", fullPath);
                        }
                        Logger.DebugLogging(DLevel.DEBUG_3,
                            String.Format(CultureInfo.CurrentCulture,
                            "ActionOrder.MoveMasterMachineToGroup: {0}", message));
                        ManagementLog.InformationLog(eventInfo.ID,
                                    EventHistoryLevel.PROCESS_START, String.Format(CultureInfo.CurrentCulture,
                                    "{0} ({1})", eventInfo.EventHistory != null ? eventInfo.EventHistory.Message : "",
                                    message));
                        // The resource pool is passed through when one was given; otherwise it is
                        // null.
                        job = ActionOrder.MoveMasterMachineToGroup(
                            Guid.Empty, // 処理Identifier
                            events,
                            false, // 整合性ブレークフラグ
                            targetGroup,
                            machine,
                            serverDefinition,
                            resourcePool // resourcePoolを渡す
                        );
                    }

                    Logger.DebugLogging(DLevel.DEBUG_3, "JobId : " + job.JobId);
                    // Whichever flow ran, its job id is the API result.
                    return job.JobId;

                });
        }

        
    }
}
