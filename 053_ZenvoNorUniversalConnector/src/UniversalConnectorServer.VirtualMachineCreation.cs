/*
 * Server-side API operations that distribute software to a machine and create, clone or delete
 * virtual machines. Each one validates its arguments, takes the UniversalConnectorEvent registered
 * in activeEventList for the calling thread, and loads the model objects it needs. Most of them
 * also check the caller's role authority and write a debug log plus a management-log entry. Each
 * then hands the work to ActionOrder, either as a ready-made Job or as a list of action orders
 * wrapped in a new Job that is started with DoJob. The job ID is returned as the API result. Every
 * body runs inside TryInvokeOperators, so an exception thrown inside the delegate leaves that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;
using Elements = ZenvoNor;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ユニバーサル コネクターのサーバ側の実装。
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region API : ソフトウェア配布

        #region DistributeSoftwareToMachineWithScenario

        #region DistributeSoftwareToMachineWithSoftware

        /// <summary>
        /// 指定したマシンにソフトウェアが入ったシナリオを配布する
        /// </summary>
        /// <param name="machineIdentifier">物理マシンリソースID</param>
        /// <param name="softwareList">ローカルシナリオ(ソフトウェア)リスト</param>
        [APIAttribute(Outline = "DistributeSoftwareToMachine")]
        [RoleEffective]
        public string DistributeSoftwareToMachineWithSoftware(Guid machineIdentifier, ScenarioCollection softwareList)
        {
            // The delegate's return value, the job ID, is cast back to string, because
            // TryInvokeOperators returns it as a plain object.
            return (string)TryInvokeOperators(delegate
            {
                Logger.DebugLogging(Elements.DLevel.Normal, "Machine Identifier          : " + machineIdentifier);

                #region 引数チェック
                // Validation happens before any lookup, so a bad argument fails without touching
                // the data store or the current event.
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                // A null list and an empty list are both rejected. This also guarantees that the
                // name string built below holds at least one ", " pair, which the Substring call
                // relies on.
                if (softwareList == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "scenarioList"));
                }
                else if (softwareList.Count <= 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "scenarioList"));
                }
                #endregion

                // 現在実行しているスレッドのUniversalConnectorEventのインスタンスを取得する
                UniversalConnectorEvent taskEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The job gets the calling thread's event as its only event. The dictionary lookup
                // throws if no event is registered for this thread ID.
                EventBase[] events = new EventBase[] { taskEvent };

                // The machine is read before the role check, so an unknown ID fails with "server
                // not found" rather than an authority error.
                Machine targetMachine = DataAccess.Machine.Read(machineIdentifier);
                if (targetMachine == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                }

                //ロールの権限チェックをしておく
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { machineIdentifier }, ElementType.Machine, UserAccountType.SystemProvisioningApi, true);

                #region シナリオの中を見て、指定されたマシンに割り当てられた論理マシン(Nullも含む)があるかどうかのチェック

                //指定されたマシンで動構成管理を開始する
                Transaction transaction = Cmdb.Default.GetTransaction();
                // The transaction is used only for the logical-machine check. It is disposed in
                // finally whether or not the check throws, and the null test keeps Dispose from
                // being called on nothing.
                try
                {
                    MachineUtility.CheckExistLogicalMachine(transaction, targetMachine);
                }
                finally
                {
                    if (transaction != null)
                        transaction.Dispose();
                }

                #endregion

                #region ログ出力

                // Builds a comma-separated list of the scenario names for the log; each name is
                // followed by ", ", including the last one.
                string logSoftwareName = string.Empty;
                foreach (Model.Scenario software in softwareList)
                {
                    logSoftwareName += software.Name + ", ";
                }

                
                // Substring drops the trailing ", ". For example, scenarios "A" and "B" give "A,
                // B, " (length 6), which is cut to the first 4 characters, "A, B".
                string log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Software is [{1}]", targetMachine.Name, logSoftwareName.Substring(0, logSoftwareName.Length - 2));
                Logger.DebugLogging(Elements.DLevel.Normal, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DistributeSoftwareToMachineWithScenario: {0}", log));
                // The management-log entry puts the event history message in front, or an empty
                // string when the event has no history, followed by the detail text in
                // parentheses.
                ManagementLog.InformationLog(taskEvent.ID, EventHistoryLevel.ActionOrder, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", taskEvent.EventHistory != null ? taskEvent.EventHistory.Message : "", log));

                #endregion ログ出力

                //ジョブを作成して実行します。
                Job job = ActionOrder.DistributeSoftwareToMachineWithScenario(Guid.Empty, events, false, targetMachine, softwareList);

                Logger.DebugLogging(Elements.DLevel.Normal, "JobId : " + job.JobId);
                // The caller receives only the job ID; the job itself was created and handled by
                // ActionOrder.DistributeSoftwareToMachineWithScenario.
                return job.JobId;
            });
        }

        #endregion DistributeSoftwareToMachineWithSoftware

        #endregion DistributeSoftwareToMachineWithScenario

        #region CreateVirtualMachine

        /// <summary>
        /// 仮想マシンを作成する
        /// </summary>
        /// <param name="serverGroupIdentifier">グループリソースID</param>
        /// <param name="machineVM">物理マシン情報</param>
        /// <param name="hostIds">論理マシン(ホスト)リソースID</param>
        /// <param name="machineVmsIdentifier">VMSリソースID</param>
        /// <param name="vmfsIdentifier">ディスクリソースID</param>
        [APIAttribute(Outline = "CreateMachineToGroup")]
        [RoleEffective]
        public string CreateVirtualMachine(Machine machineVM, Guid serverGroupIdentifier, Guid machineVmsIdentifier, Guid vmfsIdentifier, Guid[] hostIds, Guid resourcePoolId)
        {
            // Builds one create order per host, runs them all as a single job and returns that
            // job's ID.
            return (string)TryInvokeOperators(delegate
            {
                Logger.MachineLogging(machineVM);
                Logger.DebugLogging(Elements.DLevel.Normal, "ServerGroup Identifier      : " + serverGroupIdentifier);
                Logger.DebugLogging(Elements.DLevel.Normal, "VMS Machine Identifier      : " + machineVmsIdentifier);
                Logger.DebugLogging(Elements.DLevel.Normal, "VMFS Identifier             : " + vmfsIdentifier);
                Logger.DebugLogging(Elements.DLevel.Normal, "resourcePoolId              : " + resourcePoolId);

                #region 引数チェック

                // A VM description is required only when a VMS manager is given. Without one,
                // machineVM may be null and is passed through as null.
                if ((machineVmsIdentifier != Guid.Empty) && (machineVM == null))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "machineVM"));
                }

                if (machineVM != null && machineVM.Name != null)
                {
                    // A given name is rejected when it is longer than 80 characters, or when
                    // IsFreeString matches the pattern for characters other than space, digits,
                    // ASCII letters, hyphen, underscore and parentheses. A null name skips this
                    // check.
                    if (machineVM.Name.Length > 80 ||
                        Utility.IsFreeString(machineVM.Name, "[^ 0-9a-zA-Z\\-_()]"))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, machineVM.Name));
                    }
                }

                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }

                // At least one host is needed, because one action order is created per host. The
                // error message names the parameter "serverDefinitionIdentifier".
                if ((hostIds == null) || (hostIds.Length < 1))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                #endregion

                // 現在実行しているスレッドのUniversalConnectorEventのインスタンスを取得する
                UniversalConnectorEvent taskEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { taskEvent };

                // Collects the per-host action orders; their order here is the order they are
                // passed to the Job.
                List<ActionOrder> task = new List<ActionOrder>();

                ServerGroup serverGroup = new ServerGroup();

                // These start as defaults because they are filled inside the transaction block and
                // still used after it has been disposed.
                var machineVms = default(Machine);
                var hosts = default(List<ServerDefinition>);
                var disk = default(DiskPartition);
                var resourcePool = default(ResourcePoolCompound);

                // log holds the group path, log2 the VMS fragment, log3 the host list, log4 the
                // disk fragment and log5 the VM name or names. All of them are combined into
                // infoLog after the loop.
                string log = "";
                string log2 = "";
                string log3 = "";
                string log4 = "";
                string log5 = "";

                // Becomes true only when a VM description with an empty name is given together
                // with a VMS manager. In that case each VM is named after its host.
                var vmNameSameAsHostname = false;
                
                // All reads and the role check share one transaction. The job is built only after
                // the using block has closed it.
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var daoServerGroup = transaction.GetDao<Dao.ServerGroup>();
                    var daoServerDefinition = transaction.GetDao<Dao.ServerDefinition>();
                    var daoDiskPartition = transaction.GetDao<Dao.DiskPartition>();
                    var daoMachine = transaction.GetDao<Dao.Machine>();

                    serverGroup = daoServerGroup.Read(serverGroupIdentifier);
                    if (serverGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }
                    log = daoServerGroup.GetFullPath(serverGroup);

                    //ロールの権限をチェックする先のマシングループを決定する
                    Guid serversGroupRoleTargetId = serverGroup.Identifier;
                    // Authority is checked against the group itself only when it is a Sub group;
                    // for any other type, the parent group's ID is checked instead.
                    if (serverGroup.Type != ServerGroupType.Sub)
                    {
                        serversGroupRoleTargetId = serverGroup.ParentGroupId;
                    }

                    //ロールの権限チェックをしておく
                    RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { serversGroupRoleTargetId }, ElementType.ServerGroup, UserAccountType.SystemProvisioningApi, true);

                    // 指定したIDの物理管理マシンリソースのモデルオブジェクトを取得する。

                    if (machineVmsIdentifier != Guid.Empty)
                    {
                        // machineVms is read only when an ID is given. Otherwise it stays null and
                        // is passed as null to every create order.
                        machineVms = DataAccess.Machine.Read(machineVmsIdentifier);
                        log2 = ", VMS Manager is " + machineVms.Name;
                    }

                    // A non-empty name is logged as is. An empty name with a VMS manager switches
                    // to host-named VMs, and log5 is then built from the host names in the loop
                    // below.
                    if (machineVM != null && !String.IsNullOrEmpty(machineVM.Name))
                    {
                        log5 = machineVM.Name;
                    }
                    else if (machineVM != null && String.IsNullOrEmpty(machineVM.Name) && machineVmsIdentifier != Guid.Empty)
                    {
                        vmNameSameAsHostname = true;
                    }

                    // 指定したIDの論理マシンリソースのモデルオブジェクトを取得する。
                    hosts = new List<ServerDefinition>(daoServerDefinition.Enumerate(hostIds));
                    // Enumerate must return exactly one definition per requested ID. For example,
                    // three IDs where one is unknown give two results and throw.
                    if ((hosts == null) || (hosts.Count != hostIds.Length))
                    {
                        // 異常
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                    }
                    // For hosts "h1" and "h2", log3 becomes ", Host is h1,h2". In host-name mode,
                    // log5 becomes "h1,h2".
                    foreach (ServerDefinition host in hosts)
                    {
                        if (log3 == String.Empty)
                        {
                            log3 += ", Host is ";
                        }
                        else
                        {
                            log3 += ",";
                        }
                        log3 += host.HostName;
                        if (vmNameSameAsHostname)
                        {
                            if (log5 != String.Empty)
                            {
                                log5 += ",";
                            }
                            log5 += host.HostName;
                        }
                    }
                    // 指定VMFSがある場合
                    if (vmfsIdentifier != Guid.Empty)
                    {
                        // A disk ID that is not found is not an error here: disk stays null, the
                        // orders receive null, and no disk fragment is logged.
                        disk = daoDiskPartition.Read(vmfsIdentifier);
                        if (disk != null)
                        {
                            log4 = ", Disk is " + disk.Name;
                        }
                    }

                    // 指定リソースプールがある場合
                    if (resourcePoolId != Guid.Empty)
                    {
                        var daoResourcePool = transaction.GetDao<Dao.ResourcePoolCompound>();
                        // Unlike the disk, a resource pool ID that is given must exist, otherwise
                        // the call fails.
                        resourcePool = daoResourcePool.Read(resourcePoolId);
                        if (resourcePool == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "Resource Pool");
                        }
                    }
                }

                // i is the position index passed to each create order, so the orders are numbered
                // 0, 1, 2 and so on in host order.
                int i = 0;
                string infoLog = "";
                ActionOrder actionOrder;

                // In host-name mode a fresh Machine is created on each pass, so every order gets
                // its own object named after its own host rather than one shared instance.
                foreach (ServerDefinition host in hosts)
                {
                    //仮想マシン名と論理名が同一の時
                    if (vmNameSameAsHostname)
                    {
                        //仮想マシン情報を作成する
                        machineVM = new Machine();
                        //物理マシン名に論理名を設定
                        machineVM.Name = host.HostName;
                    }
                    // Each order gets the same group, VMS manager, disk and resource pool; only
                    // the host, the index and possibly the VM object differ.
                    actionOrder = ActionOrder.CreateMachineToGroupOrder(Guid.Empty, i, serverGroup, machineVM, host, machineVms, disk, false, false, resourcePool);
                    // The host name is appended to the description so that orders for different
                    // hosts can be told apart in the job.
                    actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", host.HostName);
                    task.Add(actionOrder);
                    i++;
                }

                //ログ出力
                infoLog = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}{2}{3}{4}", machineVM != null && machineVM.Name != null ? log5 : "", log, string.IsNullOrEmpty(log3) ? "" : log3, string.IsNullOrEmpty(log2) ? "" : log2, string.IsNullOrEmpty(log4) ? "" : log4);
                Logger.DebugLogging(Elements.DLevel.Normal, "ActionOrder.CreateMachineToGroup: " + infoLog);
                ManagementLog.InformationLog(taskEvent.ID, EventHistoryLevel.ActionOrder, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", taskEvent.EventHistory != null ? taskEvent.EventHistory.Message : "", infoLog));

                // ジョブを作成して実行する。
                Job job = new Job(events, task.ToArray());
                // The job is built from all per-host orders at once, so a multi-host request
                // returns a single job ID.
                job.DoJob(false);

                Logger.DebugLogging(Elements.DLevel.Normal, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        #endregion CreateVirtualMachine

        #region CloneVirtualMachine

        /// <summary>
        /// 仮想マシンを複製を作成する
        /// </summary>
        /// <param name="machineName">作成する物理管理マシンリソースの名称</param>
        /// <param name="templateIdentifier">シナリオ(本機能で流用する場合はイメージではなく、仮想マシン用シナリオ)のリソースID</param>
        /// <param name="vmsMachineIdentifier">仮想管理マシンのリソースID</param>
        /// <exception cref="ArgumentException">
        /// 不正な引数が渡されたとき
        /// </exception>
        /// <exception cref="FaultException&lt;BadConfigurationFaultInfo&gt;">
        /// 既に同じ名前のリソースが存在するとき
        /// 操作対象の物理管理マシンリソースが存在しないとき
        /// </exception>
        /// <exception cref="FaultException">
        /// 構成が異常なとき
        /// 名前付きパイププロトコルが切断されたとき
        /// サーバで予期しない例外が発生したとき
        /// タイムアウトが発生したとき
        /// </exception>
        [APIAttribute(Outline = "CloneVirtualMachine")]
        public string CloneVirtualMachine(string machineName, Guid templateIdentifier, Guid vmsMachineIdentifier, Guid vmfsIdentifier)
        {
            // Clones a VM from a template scenario on a VMS manager, optionally onto a chosen
            // disk, and returns the job ID. There is no RoleEffective attribute and no role check
            // in this body.
            return (string)TryInvokeOperators(delegate
            {
                #region ログ
                Logger.DebugLogging(Elements.DLevel.Normal, "machineName                 : " + machineName);
                Logger.DebugLogging(Elements.DLevel.Normal, "templateIdentifier          : " + templateIdentifier);
                Logger.DebugLogging(Elements.DLevel.Normal, "vmsMachineIdentifier        : " + vmsMachineIdentifier);
                Logger.DebugLogging(Elements.DLevel.Normal, "vmfsIdentifier              : " + vmfsIdentifier);
                #endregion ログ

                #region 引数チェック
                // Null is rejected explicitly here, because the length check below would otherwise
                // dereference it.
                if (machineName == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineName"));
                }

                // These are the same name rules as in CreateVirtualMachine: at most 80 characters,
                // with characters limited through the IsFreeString pattern.
                if (machineName.Length > 80 ||
                    Utility.IsFreeString(machineName, "[^ 0-9a-zA-Z\\-_()]"))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, machineName));
                }

                if (templateIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "templateIdentifier"));
                }

                if (vmsMachineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachineIdentifier"));
                }
                #endregion 引数チェック

                // 現在実行しているスレッドのユニバーサルコネクターのイベントのインスタンスを取得する
                UniversalConnectorEvent taskEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { taskEvent };

                // CreateManagedVirtualMachine タスクオブジェクトを作成する。
                Machine target = new Machine();
                // The new machine carries only its name; everything else comes from the template
                // and the VMS manager.
                target.Name = machineName;

                // The template is looked up as a Scenario by its ID; a missing template stops the
                // call before the manager lookup.
                Model.Scenario template = DataAccess.Scenario.Read(templateIdentifier);
                if (template == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, Resource.Template));
                }

                // The VMS machine must exist. Its Manager is then found from the machine object
                // rather than from the ID.
                Machine vmsMachine = DataAccess.Machine.Read(vmsMachineIdentifier);
                if (vmsMachine == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageVMServerNotFound, new Object[] { }));
                }

                Manager vms = DataAccess.Manager.Find(vmsMachine);

                DiskPartition disk = null;
                string logDisk = "";
                // The disk is optional. If an ID is given it must resolve, which is stricter than
                // CreateVirtualMachine, where a missing disk is ignored.
                if (vmfsIdentifier != Guid.Empty)
                {
                    disk = DataAccess.DiskPartition.Read(vmfsIdentifier);
                    if (disk == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageVMFSNotFound, new Object[] { }));
                    }
                    logDisk = string.Format(CultureInfo.CurrentCulture, ", Disk is {0}", disk.Name);
                }

                string vmsName = GetManagerNameInternal(vms);

                // ログを出力
                string log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Template is {1}, VMS Manager is {2}{3}", target.Name, template.Name, vmsName, logDisk);
                // The VMS name comes from GetManagerNameInternal, so the log shows the manager's
                // name rather than the machine's name.
                Logger.DebugLogging(Elements.DLevel.Normal, string.Format(CultureInfo.CurrentCulture, "ActionOrder.CloneVirtualMachine: {0}", log));
                ManagementLog.InformationLog(taskEvent.ID, EventHistoryLevel.ActionOrder, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", taskEvent.EventHistory != null ? taskEvent.EventHistory.Message : "", log));

                // ジョブを作成して実行する。
                Job job = ActionOrder.CloneVirtualMachine(Guid.Empty, events, false, target, template, vms, disk);


                // ActionOrder.CloneVirtualMachine returns the job already built, so no Job or
                // DoJob call appears here.
                Logger.DebugLogging(Elements.DLevel.Normal, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        #endregion CloneVirtualMachine

        #region DeleteVirtualMachine

        /// <summary>
        /// 仮想マシンを削除する
        /// </summary>
        /// <param name="machineIdentifierList">物理マシンリソースID(複数)</param>
        /// <param name="deleteDisk">Disk削除フラグ</param>
        /// <returns>ジョブID</returns>
        [APIAttribute(Outline = "DeleteManagedVirtualMachine")]
        [RoleEffective]
        public string DeleteVirtualMachine(Guid[] machineIdentifierList, bool deleteDisk)
        {
            // Deletes several machines as one job. Machines the role does not permit are skipped
            // and reported, while a missing or running machine aborts the whole request.
            return (string)TryInvokeOperators(delegate
            {
                #region 引数チェック
                // Null and empty lists are treated the same; at least one ID is required.
                if ((machineIdentifierList == null) || (machineIdentifierList.Length <= 0))
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage,
                                      "machineIdentifierList"));
                }
                #endregion 引数チェック

                // 現在実行しているスレッドのユニバーサルコネクターのイベントのインスタンスを取得する
                UniversalConnectorEvent taskEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { taskEvent };

                List<ActionOrder> task = new List<ActionOrder>();

                // The role check is called with false and returns the IDs that may be acted on.
                // When it returns null, no machine is filtered out.
                List<Guid> arrPhysicalServerMachinesGroups = RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>(machineIdentifierList), ElementType.Machine, UserAccountType.SystemProvisioningApi, false);

                int i = 0;
                List<string> notExecutableMachinesList = new List<string>();
                // Every ID is read and checked before the job exists. A failure on any ID
                // therefore throws before any delete order runs.
                foreach (Guid targetGuid in machineIdentifierList)
                {
                    Logger.DebugLogging(Elements.DLevel.Normal, "Machine Identifier     : " + targetGuid);
                    // 指定したIDの物理管理マシンリソースのモデルオブジェクトを取得する。
                    Machine target = DataAccess.Machine.Read(targetGuid);
                    if (target == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }

                    //実行できないマシンだったら、エラーをあげます。
                    if (arrPhysicalServerMachinesGroups != null)
                    {
                        // A machine not in the permitted list is recorded by name and skipped, so
                        // it gets no order and does not use up an index.
                        if (!arrPhysicalServerMachinesGroups.Contains(targetGuid))
                        {
                            notExecutableMachinesList.Add(target.Name);
                            continue;
                        }
                    }

                    // 起動状態のマシンだったら、エラーをあげます。
                    if (target.RunningStatus == RunningStatus.Running)
                    {
                        // A running machine throws instead of being skipped, which cancels the
                        // whole batch, including machines already checked.
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsRunning, target.Name));
                    }

                    // ログを出力
                    Logger.DebugLogging(Elements.DLevel.Normal, string.Format(CultureInfo.CurrentCulture,
                                                                              "ActionOrder.DeleteManagedVirtualMachineOrder: Machine is {0}",
                                                                              target.Name));
                    Logger.DebugLogging(Elements.DLevel.Normal, string.Format(CultureInfo.CurrentCulture,
                                                                              "DeleteDisk is " + deleteDisk.ToString()));

                    // i counts only the machines actually added. For example, with IDs A, B and C
                    // where B is not permitted, A gets index 0 and C gets index 1.
                    ActionOrder actionOrder = ActionOrder.DeleteManagedVirtualMachineOrder(Guid.Empty, i, target, deleteDisk);
                    actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", target.Name);
                    task.Add(actionOrder);
                    i++;
                }
                // This entry holds only the event history message, or an empty string, with no
                // per-machine detail.
                ManagementLog.InformationLog(taskEvent.ID, EventHistoryLevel.ActionOrder, string.Format(CultureInfo.CurrentCulture, "{0}", taskEvent.EventHistory != null ? taskEvent.EventHistory.Message : ""));

                if ((notExecutableMachinesList != null)
                    && (notExecutableMachinesList.Count > 0))
                {
                    // Skipped machines are reported together in one Abort-level entry, with their
                    // names joined by commas. For example, "vm1,vm2".
                    ManagementLog.InformationLog(taskEvent.ID, EventHistoryLevel.Abort, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", notExecutableMachinesList.ToArray())));
                }

                // ジョブを作成して実行する。
                Job job = new Job(events, task.ToArray());
                // The job is created and started even when every machine was skipped, in which
                // case it has no orders.
                job.DoJob(false);


                Logger.DebugLogging(Elements.DLevel.Normal, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        #endregion DeleteVirtualMachine


        #region 物理マシン管理

        #region DeleteManagedVirtualMachine

        /// <summary>
        /// 物理マシンリソースを削除する
        /// </summary>
        /// <param name="serverGroupIdentifier">グループリソースID</param>
        /// <param name="machineIdentifier">削除対象物理マシンリソースのグループ内ID</param>
        /// <returns>ジョブID</returns>
        public string DeleteManagedVirtualMachine(Guid serverGroupIdentifier, Guid machineIdentifier)
        {
            // Deletes one managed virtual machine from a given group.
            // ActionOrder.DeleteVirtualMachine builds the job, and this method has no role check.
            return (string)TryInvokeOperators(delegate
            {
                Logger.DebugLogging(Elements.DLevel.Normal, "ServerGroup Identifier      : " + serverGroupIdentifier);
                Logger.DebugLogging(Elements.DLevel.Normal, "Machine Identifier          : " + machineIdentifier);

                #region 引数チェック
                // Both IDs must be non-empty. Each must also resolve to an existing group and
                // machine below, or the call throws.
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }

                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }
                #endregion 引数チェック

                // 現在実行しているスレッドのユニバーサルコネクターのイベントのインスタンスを取得する
                UniversalConnectorEvent taskEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { taskEvent };

                // 指定したIDのグループリソースのモデルオブジェクトを取得する。
                ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                // The group is needed both for the delete order and for the full path written to
                // the log.
                if (serverGroup == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }

                // 指定したIDの物理管理マシンリソースのモデルオブジェクトを取得する。
                Machine managedMachine = DataAccess.Machine.Read(machineIdentifier);
                if (managedMachine == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                }

                // ログを出力
                string log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}", managedMachine.Name, DataAccess.ServerGroup.GetFullPath(serverGroup));
                // The debug log uses the tag "ActionOrder.DeleteVirtualMachine". The management
                // log uses "DeleteVirtualMachine(...)" instead of the event history message that
                // the other methods use.
                Logger.DebugLogging(Elements.DLevel.Normal, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteVirtualMachine: {0}", log));
                ManagementLog.InformationLog(taskEvent.ID, EventHistoryLevel.ActionOrder, string.Format(CultureInfo.CurrentCulture, "DeleteVirtualMachine({0})", log));

                // タスクオブジェクトのリストを取得する。
                Job job = ActionOrder.DeleteVirtualMachine(Guid.Empty, events, false, serverGroup, managedMachine, true, false, false);

                // The job ID comes from the job built by ActionOrder.DeleteVirtualMachine, with
                // the three trailing flags passed as true, false and false.
                Logger.DebugLogging(Elements.DLevel.Normal, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        #endregion DeleteManagedVirtualMachine

        #endregion 物理マシン管理
        #endregion API : ソフトウェア配布
    }
}
