/*
 * Implements the external API entry points that move VMs between VM servers, recover a server
 * after failover, and set or clear maintenance mode on machines, plus a helper that confirms
 * licenses for a running machine. Each public method runs its body as a delegate through
 * TryInvokeOperators. Each one also looks up the event for the current managed thread in
 * activeEventList, so an entry for that thread must exist before the body runs. The move and
 * recovery methods validate identifiers, write management logs, and pass the event history to
 * ActionOrder, which returns a Job whose JobId becomes the result. SetMaintenanceMode instead
 * updates machine records directly inside one CMDB transaction and returns the identifiers that
 * failed. Role checks split targets into permitted and denied; denied names are logged as errors
 * rather than aborting the call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Globalization;
using System.Xml.Serialization;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

using System.Diagnostics;
using Machine = ZenvoNor.Model.Machine;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using License = ZenvoNor.Model.License;
using Manager = ZenvoNor.Model.Manager;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 外部連携APIのコールバック処理定義クラス
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable {
        /// <summary>
        /// VM移動
        /// </summary>
        /// <param name="sourceVMServerIdentifier">VM移動元VMサーバ識別子</param>
        /// <param name="destinationVMServerIdentifier">VM移動先VMサーバ識別子</param>
        /// <param name="machineIdentifierList">移動対象のVM識別子リスト</param>
        /// <param name="vmfsIdentifier">移動先VMFS識別子</param>
        /// <param name="isMigrate">マイグレートオプションに対応するブール値</param>
        /// <param name="isMove">ムーブオプションに対応するブール値</param>
        /// <param name="isFailover">フェイルオーバーオプションに対応するブール値</param>
        /// <param name="autoPowerOn">配備後自動起動オプションに対応するブール値</param>
        /// <param name="isMigrateWithSuspend"><マイグレートオプション>
        /// 平行移動かつサスペンドに対応するブール値</param>
        /// <param name="isMoveWithShutdown"><ムーブオプション>
        /// 物理移動かつパワーオフに対応するブール値</param>
        /// <param name="isMoveOnlySystemDisk">システムディスクのみ移動するかを示すブール値</param>
        /// <param name="ignorePlacementRule">開始前チェック機能によるブール値</param>
        /// <example>
        /// externalLinkage.MoveVirtualMachine(
        ///   new Guid ("{ba95562a-28ee-4ada-aaaa-822457df0eae}"),
        ///   new Guid ("{9e94988e-87d3-42ff-bd1c-900cac1da930}"),
        ///   new Guid[] { new Guid ("f741c603-ca63-4711-8716-a02b060e0f0c")},
        ///   new Guid ("88ef2afe-915e-484c-98ef-6e4421f4e980"),
        ///   false,
        ///   true,
        ///   false,
        ///   true);
        /// </example>
        [RoleEffective]
        [API(Outline = "MoveMachine")]
        public String MoveVirtualMachine(
            Guid sourceVMServerIdentifier,
            Guid destinationVMServerIdentifier,
            Guid[] machineIdentifierList,
            Guid vmfsIdentifier,
            bool isMigrate,
            bool isMove,
            bool isFailover,
            bool autoPowerOn,
            bool isMigrateWithSuspend,
            bool isMoveWithShutdown,
            bool isMoveOnlySystemDisk,
            bool ignorePlacementRule) {
            // The body runs as a delegate inside TryInvokeOperators and its result is cast to
            // string; the delegate returns the JobId of the job it creates, and any
            // ArgumentException thrown inside leaves the delegate into that wrapper.
            return (string) TryInvokeOperators(delegate() {
                // Every input is traced before validation, so a rejected call can still be
                // diagnosed from the debug log.
                Logger.DebugLogging(DLevel.TRACE, "Source VMServer Identifier      : " + sourceVMServerIdentifier);
                Logger.DebugLogging(DLevel.TRACE, "Destination VMServer Identifier : " + destinationVMServerIdentifier);
                Logger.DebugLogging(DLevel.TRACE, "VMFS Identifier                 : " + vmfsIdentifier);

                Logger.DebugLogging(DLevel.TRACE, "isMigrate                       : " + isMigrate.ToString());
                Logger.DebugLogging(DLevel.TRACE, "isMigrateWithSuspend            : " + isMigrateWithSuspend.ToString());
                Logger.DebugLogging(DLevel.TRACE, "isMove                          : " + isMove.ToString());
                Logger.DebugLogging(DLevel.TRACE, "isMoveWithShutdown              : " + isMoveWithShutdown.ToString());
                Logger.DebugLogging(DLevel.TRACE, "isMoveOnlySystemDisk            : " + isMoveOnlySystemDisk.ToString());
                Logger.DebugLogging(DLevel.TRACE, "isFailover                      : " + isFailover.ToString());
                Logger.DebugLogging(DLevel.TRACE, "autoPowerOn                     : " + autoPowerOn.ToString());
                Logger.DebugLogging(DLevel.TRACE, "ignorePlacementRule             : " + ignorePlacementRule.ToString());
                // IDのチェック
                // 移動元サーバ識別子
                if (sourceVMServerIdentifier == Guid.Empty) {
                    // An empty source identifier is rejected on both paths: the failover path
                    // reads the source server, and the move path uses it for the license check.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "sourceVMServerIdentifier"));
                }
                // 移動先サーバ識別子
                if (destinationVMServerIdentifier == Guid.Empty) {
                    // An empty destination is rejected before any lookup, because the destination
                    // server's manager decides where the move is ordered.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "destinationVMServerIdentifier"));
                }

                // The event is keyed by the current managed thread id, so this lookup must run on
                // the thread that registered it.
                UniversalConnectorEvent universalConnectorEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // This event is the only entry in the history handed to the job, linking the job
                // to this API call.
                EventBase[] eventHistories = new EventBase[] { universalConnectorEvent };

                // VM情報配列取得
                Job job = null;
                // A non-empty VM list moves those specific VMs. A null list or an empty array such
                // as new Guid[0] takes the else branch, which fails over the whole source server
                // instead.
                if (machineIdentifierList != null && machineIdentifierList.Length > 0) {

                    // Returns the subset of requested identifiers the caller may modify; a null
                    // result is treated below as no restriction, so every VM then counts as
                    // permitted.
                    List<Guid> executableList = RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>(machineIdentifierList), ElementType.Machine, UserAccountType.Modify, false);
                    Machine destinationMachine = DataAccess.Machine.Read(destinationVMServerIdentifier);
                    // The manager found for the destination VM server is the one the move order is
                    // sent to, and its name appears in the trace summary.
                    Manager manager = DataAccess.Manager.Find(destinationMachine);

                    //移動先VMFS情報取得
                    DiskPartition vmfs = null;
                    // Stays empty when no VMFS is given, so the summary then has no disk part; for
                    // a VMFS named ds01 it becomes ", Disk is ds01".
                    string diskMessage = "";
                    // Guid.Empty means no target VMFS, so vmfs stays null and is passed to
                    // MoveMachine as null.
                    if (vmfsIdentifier != Guid.Empty) {
                        vmfs = DataAccess.DiskPartition.Read(vmfsIdentifier);
                        if (vmfs == null) {
                            // A VMFS that was given but cannot be found aborts the whole call
                            // before any VM is examined.
                            throw new ArgumentException(Resource.ArgumentExceptionMessageVMFSNotFound);
                        }
                        else {
                            diskMessage = string.Format(CultureInfo.CurrentCulture, ", Disk is {0}", vmfs.Name);
                        }
                    }

                    // Denied VMs are kept by name for the error log, while permitted ones are kept
                    // as Machine models to hand to the move order.
                    List<string> deniedList = new List<string>();
                    List<Machine> permittedList = new List<Machine>();
                    foreach (Guid identifier in machineIdentifierList) {
                        Logger.DebugLogging(DLevel.TRACE, "Machine Identifier          : " + identifier);
                        // Every identifier must resolve to a machine; a single unknown one aborts
                        // the whole call, even when the others are valid.
                        Machine machine = DataAccess.Machine.Read(identifier);
                        if (machine == null) {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }
                        // For example, requesting A, B and C with executableList {A, C} puts B's
                        // name into deniedList and A and C into permittedList.
                        if (executableList != null && !executableList.Contains(identifier)) {
                            deniedList.Add(machine.Name);
                        }
                        else {
                            permittedList.Add(machine);
                        }
                    }

                    // The normal-level entry records the event's message first, or empty text when
                    // the event has no history, before any denial error is added.
                    ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Normal, string.Format(CultureInfo.CurrentCulture, "{0}", universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : ""));
                    if (deniedList != null && deniedList.Count > 0) {
                        // All denied VMs are reported in one error-level entry with their names
                        // joined by commas, and the call continues with the permitted ones.
                        ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Error, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", deniedList.ToArray())));
                    }

                    // When every requested VM was denied, nothing is moved.
                    if (permittedList.Count <= 0) {
                        //権限が無いVMのみだった場合は空のジョブを作成して返却
                        job = new Job(eventHistories);
                        // An empty job that carries only the event history is run, so the caller
                        // still receives a JobId to track.
                        job.DoJob(false);
                        // This early return skips the final JobId trace at the end of the
                        // delegate.
                        return job.JobId;
                    }
                    else {
                        // The summary lists the manager name and every option. diskMessage is
                        // placed right after AutoPowerOn, which is why it carries its own leading
                        // comma.
                        string message = string.Format(CultureInfo.CurrentCulture,
                            "Manager is {0}, Migrate is {1}, Move is {2}, Failover is {3}, AutoPowerOn is {4}{5}, MigrateWithSuspend is {6}, MoveWithShutdown is {7}, MoveOnlySystemDisk is {8}",
                            GetManagerNameInternal(manager), isMigrate.ToString(), isMove.ToString(), isFailover.ToString(), autoPowerOn.ToString(), diskMessage,
                            isMigrateWithSuspend.ToString(), isMoveWithShutdown.ToString(), isMoveOnlySystemDisk.ToString());

                        // The summary goes only to the trace log on this path; the management log
                        // entry above holds just the event message.
                        Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveMachine: {0}", message));

                        // The source server is read only for the license check; if it is not
                        // found, the check is skipped and the move is still ordered.
                        Machine from = DataAccess.Machine.Read(sourceVMServerIdentifier);
                        if (from != null) {
                            // The license check gets the source, the destination, the permitted
                            // VMs and the event, under the operation name MoveMachine.
                            CheckTargetLisence(from, destinationMachine, permittedList, universalConnectorEvent, "MoveMachine");
                        }

                        // Only permitted VMs are passed; the leading Guid.Empty and the false flag
                        // after the history match the other ActionOrder calls in this class.
                        job = ActionOrder.MoveMachine(Guid.Empty,
                                                      eventHistories,
                                                      false,
                                                      permittedList.ToArray(),
                                                      manager,
                                                      vmfs,
                                                      isMigrate,
                                                      isMove,
                                                      isFailover,
                                                      autoPowerOn,
                                                      isMigrateWithSuspend,
                                                      isMoveWithShutdown,
                                                      isMoveOnlySystemDisk,
                                                      ignorePlacementRule);
                    }

                }
                else {
                    // With no VM list, both servers are read for a server-level failover, and
                    // their names are used in the summary.
                    Machine sourceMachine = DataAccess.Machine.Read(sourceVMServerIdentifier);
                    Machine destinationMachine = DataAccess.Machine.Read(destinationVMServerIdentifier);

                    // This summary carries fewer options than the VM move: no manager, disk, auto
                    // power-on or suspend/shutdown flags.
                    string message = string.Format(CultureInfo.CurrentCulture,
                        "SourceVMServer is {0}, DestinationVMServer is {1}, Migrate is {2}, Move is {3}, Failover is {4}",
                        sourceMachine.Name, destinationMachine.Name, isMigrate.ToString(), isMove.ToString(), isFailover.ToString());

                    Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ActionOrder.FailOverVMServer: {0}", message));

                    // Unlike the move path, the event message and the summary are written as one
                    // entry in the form "message (summary)".
                    ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Normal, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "", message));
                    // autoPowerOn, the VMFS and ignorePlacementRule are not forwarded on this
                    // path; the call receives the fixed arguments false, false and "0".
                    job = ActionOrder.FailoverVMServer(Guid.Empty,
                                                       eventHistories,
                                                       false,
                                                       sourceMachine,
                                                       destinationMachine,
                                                       isMigrate,
                                                       isMove,
                                                       isFailover,
                                                       false,
                                                       false,
                                                       isMigrateWithSuspend,
                                                       isMoveWithShutdown,
                                                       isMoveOnlySystemDisk,
                                                       "0");
                }

                // Both ordering paths end here with the same contract: the job's identifier is
                // returned as a string.
                Logger.DebugLogging(DLevel.TRACE, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        /// <summary>
        /// フェールオーバーの復旧
        /// </summary>
        /// <param name="sourceVMServerId">移動元VMサーバ識別子</param>
        /// <example>
        /// externalLinkage.RecoverFailover(
        ///   new Guid ("{ba95562a-28ee-4ada-aaaa-822457df0eae}"));
        /// </example>
        [API(Outline = "RecoverFailover")]
        public String RecoverFailover(Guid sourceVMServerId) {
            // Follows the same pattern as the move: validate the input, find this thread's event,
            // log, order the job and return its JobId.
            return (String) TryInvokeOperators(delegate() {
                Logger.DebugLogging(DLevel.TRACE, "Source VMServer Identifier      : " + sourceVMServerId);
                // ID のチェック
                // 移動元サーバ識別子
                if (sourceVMServerId == Guid.Empty) {
                    // An empty identifier is rejected before the database is read.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "sourceVMServerId"));
                }
                // An identifier with no machine behind it is rejected, so the recovery is only
                // ordered for an existing server.
                Machine machine = DataAccess.Machine.Read(sourceVMServerId);
                if (machine == null) {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageVMServerNotFound));
                }

                // As in the move, this thread's event is the single history entry passed to the
                // recovery job.
                UniversalConnectorEvent universalConnectorEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] eventHistories = new EventBase[] { universalConnectorEvent };


                string message = string.Format(CultureInfo.CurrentCulture, "SourceVMServer is {0}", machine.Name);
                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ActionOrder.RecoverFailover: {0}", message));
                // The entry joins the event message and the server name as "message
                // (SourceVMServer is name)"; the event message part is empty when the event has no
                // history.
                ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Normal, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "", message));

                // The recovery is ordered for the resolved machine with the same leading
                // Guid.Empty and false arguments as the move orders.
                Job job = ActionOrder.RecoverFailover(Guid.Empty,
                                                      eventHistories,
                                                      false,
                                                      machine);

                Logger.DebugLogging(DLevel.TRACE, "JobId : " + job.JobId);
                return job.JobId;
            });
        }

        /// <summary>
        /// メンテナンスコンディションを設定
        /// </summary>
        /// <param name="machineIdentifierList">VM/サーバ/物理IO識別子のリスト</param>
        /// <param name="maintenanceStatus">設定するメンテナンス状態</param>
        /// <example>
        /// externalLinkage.SetMaintenanceMode(
        ///   new Guid[1] { MachineKeys.MachineKey_SERVER1 }, 
        ///   MaintenanceStatus.Normal);
        /// </example>
        [RoleEffective]
        [API(Outline = "SetMaintenanceCondition", IsJob = false)]
        public Guid[] SetMaintenanceMode(Guid[] machineIdentifierList, MaintenanceStatus maintenanceStatus) {
            // Runs synchronously and returns, cast to Guid[], the identifiers whose update threw;
            // denied machines do not count as failures, so an empty array means no identifier
            // threw.
            return (Guid[]) TryInvokeOperators(delegate() {
                // Null and empty lists are both rejected here, whereas the move API treats an
                // empty list as a request for server failover.
                if (machineIdentifierList == null) {
                    throw new ArgumentNullException("machineIdentifierList");
                }
                if (machineIdentifierList.Length <= 0) {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }

                // The event is used only for logging, because this method creates no job.
                UniversalConnectorEvent universalConnectorEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];

                List<Guid> failedMachineList = new List<Guid>();
                List<string> executedMachineList = new List<string>();
                List<string> deniedMachineList = new List<string>();
                // As in the move, a null result lets every machine through; identifiers missing
                // from a non-null result are skipped and reported as denied, not as failed.
                List<Guid> executableList = RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>(machineIdentifierList), ElementType.Machine, UserAccountType.Modify, false);

                // inMachineList holds the requested machines that were changed, for the event log.
                // outOperationTargetList also holds their paired machines, keyed by identifier, so
                // a machine reached twice is recorded only once.
                List<Machine> inMachineList = new List<Machine>();
                Dictionary<Guid, ModelBase> outOperationTargetList = new Dictionary<Guid, ModelBase>();

                // All updates share one transaction that is committed after the loop. Failures are
                // caught per identifier, so one failure stops neither the other identifiers nor
                // the commit.
                using (Transaction transaction = Cmdb.Default.GetTransaction()) {
                    Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();

                    foreach (Guid id in machineIdentifierList) {
                        try {
                            // This first read only decides which paired machine to fetch; the
                            // model that is actually changed is read again under the reservation.
                            Machine entity = machineDao.Read(id);

                            if (entity == null) {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            Machine logical = null;
                            // MachineSubType is tested as a flag set: a machine with the Physical
                            // flag fetches its pair through ReadPhysical, and any other machine
                            // through ReadLogical. logical is null when no pair exists.
                            if ((entity.MachineSubType & MachineSubType.Physical) == MachineSubType.Physical) {
                                logical = machineDao.ReadPhysical(entity);
                            }
                            else {
                                logical = machineDao.ReadLogical(entity);
                            }

                            // The machine is reserved for the update and re-read inside the
                            // reservation, so the change is applied to its state at that moment.
                            using (ReserveResource resource = new ReserveResource(entity)) {
                                Machine model = machineDao.Read(id);

                                // A machine that disappears between the two reads makes only this
                                // identifier fail.
                                if (model == null) {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                }

                                string message = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, MaintenanceStatus is {1}", model.Name, maintenanceStatus.ToString());
                                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "SetMaintenanceMode: {0}", message));

                                // The permission check comes after the reservation and re-read, so
                                // a denied machine is reserved and traced but not changed;
                                // continue also skips its paired machine.
                                if (executableList != null && !executableList.Contains(id)) {
                                    deniedMachineList.Add(entity.Name);
                                    continue;
                                }

                                // Any status other than Maintenance clears the mark; both calls
                                // pass OneCommand as the owner.
                                if (maintenanceStatus == MaintenanceStatus.Maintenance) {
                                    model.SetMaintenance(MaintenanceOwner.OneCommand);
                                }
                                else {
                                    model.UnSetMaintenance(MaintenanceOwner.OneCommand);
                                }
                                // The event policy is revisited here only for a machine that has
                                // no pair or is itself physical; a logical machine with a physical
                                // pair leaves this to the pair's block below.
                                if (logical == null || (model.MachineSubType & MachineSubType.Physical) == MachineSubType.Physical) {
                                    // For example, a physical machine in Operation that is Normal
                                    // after the change and whose policy is not Monitor becomes
                                    // CfgChanged; if it is now in Maintenance or its policy is
                                    // Monitor, the policy stays as it was.
                                    if (model.RunningStatus == RunningStatus.Operation && model.MaintenanceStatus == MaintenanceStatus.Normal && model.EventPolicyStatus != EventPolicyStatus.Monitor) {
                                        model.EventPolicyStatus = EventPolicyStatus.CfgChanged;
                                    }
                                }
                                machineDao.Update(model);

                                // Only directly requested machines go into the executed names and
                                // the event-log list; paired machines are added only to the
                                // operation targets.
                                executedMachineList.Add(model.Name);
                                inMachineList.Add(model);
                                if (!outOperationTargetList.ContainsKey(model.Identifier)) outOperationTargetList.Add(model.Identifier, model);
                            }

                            // Without a pair, the work for this identifier is done.
                            if (logical == null) {
                                continue;
                            }

                            // The paired machine is reserved and re-read the same way and gets the
                            // same maintenance change, with no permission check of its own.
                            using (ReserveResource resource = new ReserveResource(logical)) {
                                Machine model = machineDao.Read(logical.Identifier);

                                // If the pair cannot be re-read, the identifier is recorded as
                                // failed even though the requested machine was already updated in
                                // the transaction.
                                if (model == null) {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                }

                                string message = string.Format(CultureInfo.CurrentCulture, "vIO Machine is {0}, MaintenanceStatus is {1}", model.Name, maintenanceStatus.ToString());
                                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "vIO SetMaintenanceMode: {0}", message));

                                if (maintenanceStatus == MaintenanceStatus.Maintenance) {
                                    model.SetMaintenance(MaintenanceOwner.OneCommand);
                                }
                                else {
                                    model.UnSetMaintenance(MaintenanceOwner.OneCommand);
                                }
                                // Here the policy changes only when the pair itself is physical,
                                // so for any logical/physical pair only the physical side can
                                // become CfgChanged.
                                if ((model.MachineSubType & MachineSubType.Physical) == MachineSubType.Physical && model.RunningStatus == RunningStatus.Operation && model.MaintenanceStatus == MaintenanceStatus.Normal && model.EventPolicyStatus != EventPolicyStatus.Monitor) {
                                    model.EventPolicyStatus = EventPolicyStatus.CfgChanged;
                                }
                                machineDao.Update(model);

                                if (!outOperationTargetList.ContainsKey(model.Identifier)) outOperationTargetList.Add(model.Identifier, model);
                            }
                        }
                        catch {
                            // Any exception for one identifier, including the not-found
                            // ArgumentException, only adds that identifier to the failed list, and
                            // the loop moves on to the next one.
                            failedMachineList.Add(id);
                        }
                    }
                    // Commit runs once after the loop, even when some identifiers failed.
                    transaction.Commit();
                }

                // The management log entry and the event log entry are written only when at least
                // one requested machine was changed.
                if (executedMachineList.Count > 0) {
                    // The resource message is filled with the event's target information (empty
                    // without a history), the changed machine names joined by commas, and the
                    // status name.
                    string message = string.Format(CultureInfo.CurrentCulture, Resource.SetMaintenanceMode, universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.TargetInformation : "", string.Join(",", executedMachineList.ToArray()), maintenanceStatus.ToString());
                    ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Normal, message);

                    // EventLog用
                    ReportMessage msg = new ReportMessage(universalConnectorEvent.EventHistory);
                    // The report names the calling method as the action and adds the status in
                    // parentheses, for example "(Maintenance)".
                    msg.ActionSummary = Utility.GetMethodName(3);
                    msg.ActionDescription = "(" + maintenanceStatus.ToString() + ")";
                    List<ReportMessage.ActionParameterModel> outmachinelst = new List<ReportMessage.ActionParameterModel>();
                    // Each changed requested machine becomes one Target output parameter; paired
                    // machines are not listed.
                    foreach (Machine mach in inMachineList) {
                        ReportMessage.ActionParameterModel mo = new ReportMessage.ActionParameterModel();
                        mo.ParameterName = "Target";
                        mo.Discription = "machine";
                        mo.ModelObject = mach;
                        outmachinelst.Add(mo);
                    }
                    msg.OutputParameter = outmachinelst.ToArray();

                    // The report text is appended to the management log message to form the event
                    // log text.
                    message = message + msg.InfomationMessage;
                    // Event ID 7000 is used for any status other than Normal, and 7001 when the
                    // status is Normal.
                    int eventID = 7000;
                    if (maintenanceStatus == MaintenanceStatus.Normal) {
                        eventID = 7001;
                    }
                    // The entry is requested as an Information entry, with null as the first
                    // argument.
                    EscalationAction.RequestEventLogEntry(null, message, EventLogEntryType.Information, eventID);
                }

                if (deniedMachineList != null && deniedMachineList.Count > 0) {
                    // Denied machines are reported in one error entry, even when no machine was
                    // changed.
                    ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Error, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", deniedMachineList.ToArray())));
                }

                // The recorded operation targets include both requested and paired machines, with
                // Normal status, and are written only when the event has a history.
                if (universalConnectorEvent.EventHistory != null) ManagementLog.CreateOperationTarget(universalConnectorEvent.EventHistory, new List<ModelBase>(outOperationTargetList.Values), StatusType.Normal);

                // Failed identifiers are returned in the order they were met in the input list.
                return failedMachineList.ToArray();
            });
        }

        /// <summary>
        /// ライセンスの確保を行う
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="machine">VM/サーバ情報</param>
        private void ConfirmLicense(Transaction session, Machine machine) {
            // Only machines that are managed and in operation need a license; any other machine
            // returns at once without reading groups.
            if (machine.ManagedStatus != ManagedStatus.Managed || machine.RunningStatus != RunningStatus.Operation) {
                return;
            }

            Dao.ServerGroup policyDao = session.GetDao<Dao.ServerGroup>();
            // The group the machine is running in decides which kind of license is confirmed.
            ServerGroup runningGroup = policyDao.GetRunning(machine);

            if (runningGroup == null) {
                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ResetHardwareStatus: Machine is {0} runnning group Error", machine.Name));
                // A machine in operation without a running group cannot be licensed, so the call
                // is rejected.
                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
            }

            // The parent group supplies the license mode or OS type for every case below, so it
            // must exist too.
            ServerGroup parentGroup = policyDao.GetParent(runningGroup);
            if (parentGroup == null) {
                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ResetHardwareStatus: Machine is {0} parent group Error", machine.Name));
                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
            }

            // The DAO comes from the caller's transaction, so the license confirmation takes part
            // in that same session.
            Dao.License licenseDao = session.GetDao<Dao.License>();
            License total = null;
            try {
                // For example, a machine in a VM group confirms a VM license for itself under the
                // parent's OS type; a general-purpose group confirms a VM server license on the
                // total under the parent's license mode; a physical IO group confirms the total
                // for the parent's OS type.
                switch (runningGroup.Type) {
                    case ServerGroupType.GeneralPurpose:
                        total = licenseDao.GetTotalLicense();
                        total.ConfirmVMServer(parentGroup.VmsLicenseMode);
                        break;

                    case ServerGroupType.VM:
                        licenseDao.ConfirmVM(machine, parentGroup.OperatingSystemType);
                        break;

                    case ServerGroupType.PhysicalIO:
                        total = licenseDao.GetTotalLicense();
                        total.Confirm(parentGroup.OperatingSystemType);
                        break;

                    default:
                        // Any other group type is rejected with the same group-not-found message.
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }
            }
            catch (Exception e) {
                // Exceptions from the license calls are rethrown, so a failed confirmation reaches
                // the caller of this method.
                throw e;
            }
        }
    }
}
