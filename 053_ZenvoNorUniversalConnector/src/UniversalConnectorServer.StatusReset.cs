/*
 * Resets the hardware status and execute status of machines, and holds helpers for license
 * confirmation, listing a server's virtual machines, deleting templates and adding a datacenter.
 * The public reset methods run their bodies as delegates through TryInvokeOperators, check the
 * identifier array, and find the current call's event record in activeEventList by managed thread
 * ID. Each machine is paired with a physical or logical partner through the Machine DAO, reserved
 * with ReserveResource, re-read and updated inside CMDB transactions. Each outcome is then written
 * to the management log, to event history through CreateOperationTarget, and to the event log
 * through EscalationAction. The template and datacenter operations build ActionOrder jobs and
 * return the job ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    /// <summary>
    /// This class is exported by Universal Connector.
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer
    {
        // 0.4 Api
        /// <summary>
        /// A hardware status is initialized.
        /// </summary>
        /// <remarks>
        /// <para>List of exceptions</para>
        /// <list type="table">
        /// <item>
        /// <term><see cref="System.ServiceModel.FaultException{T}"/></term>
        /// <description>If it fails.</description>
        /// </item>
        /// </list>
        /// </remarks>
        /// <param name="machineIdentifierList">Machine Identifier</param>
        /// <returns></returns>
        [API(Outline = "ResetHWStatus", IsJob = false)]
        [RoleEffective]
        public string ResetHardwareStatus(
            Guid[] machineIdentifierList)
        {
            // The body runs as a ModifyCommand delegate through TryInvokeOperators and the result
            // is cast back to string; on success the body returns an empty string, so the return
            // value carries no data.
            return (string)TryInvokeOperators((ModifyCommand)delegate
            {
                // Both checks run before any lookup or transaction: a null array raises
                // ArgumentNullException and a zero-length array raises ArgumentException, so
                // nothing is read or changed for invalid input.
                if (machineIdentifierList == null)
                {
                    throw new ArgumentNullException("machineIdentifierList");
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture
                        , Resource.ArgumentExceptionMessage
                        , "machineIdentifierList"
                    ));
                }

                // The current call's event record is found by managed thread ID, so this body must
                // run on the thread for which activeEventList holds an entry; activeData supplies
                // the ID and event history used by every log call below.
                UniversalConnectorEvent activeData = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Names of machines refused by the role check; they are reported as a comma-joined
                // warning by the check at the end of each loop pass.
                List<string> failMachineNameList = new List<string>();
                // Machines touched for the current identifier, keyed by identifier so each is
                // added once; it feeds CreateOperationTarget and is cleared after each successful
                // reset, so each event history record lists one target and its partner.
                Dictionary<Guid, ModelBase> nameResolveList = new Dictionary<Guid, ModelBase>();

                // check role authority
                List<Guid> roleEffectiveList = RoleUtility.CheckApiExecutionAuthority(
                    Utility.GetMethodName(), new List<Guid>(machineIdentifierList), ElementType.Machine, UserAccountType.Administrators);

                // roleEffectiveList is consulted per machine below; when it is null no machine is
                // filtered out, otherwise identifiers absent from it are skipped and their names
                // collected.
                foreach (Guid machineIdentifier in machineIdentifierList)
                {
                    // Both reservations are declared outside the try so the finally block can
                    // dispose whichever were created, including when continue or an exception
                    // leaves the body early.
                    ReserveResource targetResource = null;
                    ReserveResource physicalResource = null;
                    try
                    {
                        ZenvoNor.Model.Machine targetMachine = null;
                        ZenvoNor.Model.Machine physicalMachine = null;
                        bool convertedVIOMachine = false;   // vIO(仮想サーバ) 以外が対象の場合に true
                        HardwareStatus targetBeforeStatus = HardwareStatus.Normal;  // ロールバック用
                        HardwareStatus physicalBeforeStatus = HardwareStatus.Normal;    // ロールバック用
                        // First transaction: reads the machine and its partner and commits the
                        // status changes; it is disposed before the license check, which opens its
                        // own transaction.
                        using (Transaction transaction =
                            ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao =
                                transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            // [bugfix] 物理サーバの情報読み込んでから仮想サーバのリソース予約中に物理サーバの情報が更新される可能性がある。
                            // 先に仮想サーバのリソース予約を実施して、つぎに物理サーバの情報を読み込む。
                            ZenvoNor.Model.Machine logicalMachine = machineDao.Read(machineIdentifier);
                            // A missing record throws out of the foreach, so identifiers later in
                            // the array are not processed, while machines already handled keep
                            // their committed changes.
                            if (logicalMachine == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }
                            // The machine is read once to create the reservation and again after
                            // it, so the object that is changed reflects the record as it stands
                            // once the reservation is held.
                            targetResource = new ReserveResource(logicalMachine);
                            targetMachine = machineDao.Read(machineIdentifier);
                            if (targetMachine == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            // Bitwise test of the VirtualIOModule flag, so a subtype with that bit
                            // plus others still matches; such a machine stays the target and its
                            // physical counterpart, if any, is reserved, re-read and kept as
                            // physicalMachine.
                            if ((targetMachine.MachineSubType & MachineSubType.VirtualIOModule) == MachineSubType.VirtualIOModule)
                            {
                                ZenvoNor.Model.Machine machinePhy = machineDao.ReadPhysical(targetMachine);
                                if (machinePhy != null)
                                {
                                    physicalResource = new ReserveResource(machinePhy); // [bugfix] 物理と仮想を直列にロックするためにロックを取る
                                    // Re-read under the second reservation for the same reason as
                                    // the target; the physical record must still exist or the
                                    // whole call fails with ArgumentException.
                                    physicalMachine = machineDao.Read(machinePhy.Identifier);
                                    if (physicalMachine == null)
                                    {
                                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                    }
                                    Logger.DebugLogging(DLevel.INFO, "Read logical to physical");
                                }
                            }
                            else
                            {
                                // For any other machine, a logical counterpart swaps the roles:
                                // the machine passed in becomes physicalMachine and the logical
                                // record becomes targetMachine, so the status is reset on the
                                // logical side and the event name shows both.
                                ZenvoNor.Model.Machine logical = machineDao.ReadLogical(targetMachine);
                                if (logical != null)
                                {
                                    physicalResource = new ReserveResource(logical); // [bugfix] 物理と仮想を直列にロックするためにロックを取る

                                    // 仮想サーバの HWステータスを物理サーバに対して設定出来るように切り替える
                                    physicalMachine = targetMachine;
                                    targetMachine = machineDao.Read(logical.Identifier);
                                    if (targetMachine == null)
                                    {
                                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                    }
                                    // Marks the swap so the event name is built as
                                    // physical(logical); for example a physical 'hostA' and a
                                    // logical 'vioA' give 'hostA(vioA)'.
                                    convertedVIOMachine = true;
                                    Logger.DebugLogging(DLevel.INFO, "Change physical to logical");
                                }
                            }
                            // Debug output of the state before any change, for the target and,
                            // when present, its partner.
                            Logger.DebugLogging(DLevel.INFO, "machine : " + targetMachine.Name);
                            Logger.DebugLogging(DLevel.INFO, "status  : " + targetMachine.HardwareStatus);
                            if (physicalMachine != null)
                            {
                                Logger.DebugLogging(DLevel.INFO, "physical machine : " + physicalMachine.Name);
                                Logger.DebugLogging(DLevel.INFO, "physical status  : " + physicalMachine.HardwareStatus);
                            }

                            // 実行可能かどうかチェック
                            if (roleEffectiveList != null && !roleEffectiveList.Contains(machineIdentifier))
                            {
                                // A refused machine is skipped after its reservations are taken
                                // and its records read, with nothing written; the check uses the
                                // identifier passed in, while the recorded name is
                                // targetMachine's, which after a swap is the logical machine's
                                // name.
                                failMachineNameList.Add(targetMachine.Name);
                                continue;
                            }

                            // 対象の HW ステータスが正常ならば物理サーバだけ正常に設定して終了
                            if (targetMachine.HardwareStatus == HardwareStatus.Normal)
                            {
                                // Target already Normal: only a non-Normal partner is changed and
                                // committed, and when both are Normal nothing is committed; either
                                // way the license check, success log and event history below are
                                // skipped for this machine.
                                if (physicalMachine != null && physicalMachine.HardwareStatus != HardwareStatus.Normal)
                                {
                                    physicalMachine.HardwareStatus = HardwareStatus.Normal;
                                    machineDao.Update(physicalMachine);
                                    transaction.Commit();
                                }

                                // VirtualIO コンポーネント切り離し判定
                                MachineUtility.UpdateHardwarePartsStatus(targetMachine, physicalMachine);
                                continue;
                            }

                            // 対象の HW ステータスを正常に設定する
                            targetBeforeStatus = targetMachine.HardwareStatus;
                            // The previous target status is kept for the license-failure path to
                            // restore; the target update and any partner update share one commit,
                            // so both change together.
                            targetMachine.HardwareStatus = HardwareStatus.Normal;
                            machineDao.Update(targetMachine);
                            if (physicalMachine != null)
                            {
                                // physicalBeforeStatus is saved even when the partner is already
                                // Normal; the rollback restores the partner only when this saved
                                // value is not Normal, that is, only when this step changed it.
                                physicalBeforeStatus = physicalMachine.HardwareStatus;
                                if (physicalMachine.HardwareStatus != HardwareStatus.Normal)
                                {
                                    physicalMachine.HardwareStatus = HardwareStatus.Normal;
                                    machineDao.Update(physicalMachine);
                                }
                            }
                            transaction.Commit();
                        }

                        // CreateEvent の文字列作成
                        string createEventNameTarget = string.IsNullOrEmpty(targetMachine.Name) ? "" : targetMachine.Name;
                        // Event name: the target's name, or an empty string when it is null or
                        // empty; after a swap it becomes physical(logical), and it is empty
                        // whenever the physical name is empty, even if the logical name is set.
                        if (convertedVIOMachine)
                        {
                            createEventNameTarget = string.IsNullOrEmpty(physicalMachine.Name) ?
                                    "" :
                                    physicalMachine.Name + "(" + createEventNameTarget + ")";
                        }
                        // Target and partner are both registered for the operation-target record;
                        // the ContainsKey checks keep a repeated identifier from making Add throw.
                        if (!nameResolveList.ContainsKey(targetMachine.Identifier))
                        {
                            nameResolveList.Add(targetMachine.Identifier, targetMachine);
                        }
                        if (physicalMachine != null && !nameResolveList.ContainsKey(physicalMachine.Identifier))
                        {
                            nameResolveList.Add(physicalMachine.Identifier, physicalMachine);
                        }

                        // 削除前にライセンスの制約条件を確認する
                        using (Transaction transaction =
                                    ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao =
                                transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            // ConfirmLicense runs in a second transaction after the status change
                            // is already committed, so on failure the change is undone by explicit
                            // updates and a new commit rather than by discarding the transaction.
                            try
                            {
                                ConfirmLicense(transaction, targetMachine);
                            }
                            catch (Exception ex)
                            {
                                //status を元に戻す
                                targetMachine.HardwareStatus = targetBeforeStatus;
                                // The saved target status is written back; the partner is written
                                // back only when its saved status was not Normal, since a Normal
                                // partner was not modified above.
                                machineDao.Update(targetMachine);
                                if (physicalMachine != null && physicalBeforeStatus != HardwareStatus.Normal)
                                {
                                    physicalMachine.HardwareStatus = physicalBeforeStatus;
                                    machineDao.Update(physicalMachine);
                                }
                                transaction.Commit();
                                // The failure is recorded as an EventFailureWarning carrying the
                                // event history's target information, the built event name and the
                                // license exception's message.
                                ManagementLog.InformationLog(
                                                activeData.ID,
                                                EventHistoryLevel.EventFailureWarning,
                                                string.Format(CultureInfo.CurrentCulture,
                                                Resource.LicenseExceptionLog,
                                                activeData.EventHistory != null ? activeData.EventHistory.TargetInformation : "",
                                                createEventNameTarget,
                                                ex.Message
                                            ));
                                // After this, the ExecuteException thrown below leaves the
                                // foreach, so later identifiers are not processed; the inner
                                // finally and the reservation-disposing finally still run first.
                                Logger.DebugLogging(DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture, "ResetHardwareStatus: Machine is {0} License Error", createEventNameTarget));

                                // イベント履歴管理の作成
                                if (activeData.EventHistory != null)
                                {
                                    // The event history receives the current target and partner
                                    // with StatusType.EventPrepared, where the success path uses
                                    // EventReady.
                                    ManagementLog.CreateOperationTarget(activeData.EventHistory, new List<ModelBase>(nameResolveList.Values), StatusType.EventPrepared);
                                }

                                // [bugfix] UnknownException にならないように FaultException を返す
                                throw new ExecuteException(string.Format(
                                    CultureInfo.CurrentCulture, Resource.LicenseException, createEventNameTarget, ex.Message));
                            }
                            finally
                            {
                                // VirtualIO コンポーネント切り離し判定
                                MachineUtility.UpdateHardwarePartsStatus(targetMachine, physicalMachine);
                            }
                        }

                        // ResetHardwareStatus 成功ログ
                        string statusChangeMessage = string.Format(CultureInfo.CurrentCulture,
                            Resource.ResetHardwareStatus,
                            (activeData.EventHistory != null ? activeData.EventHistory.TargetInformation : ""),
                            createEventNameTarget);
                        // Success is logged as an Event whose text comes from
                        // Resource.ResetHardwareStatus with the event history's target information
                        // and the event name; the same text, extended below, goes to the event
                        // log.
                        ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Event, statusChangeMessage);

                        // [bugfix] 監査ログを記録(障害回復が必要な操作だけはものすごいメッセージにしてイベントログに記録させる
                        ReportMessage rm = new ReportMessage(activeData.EventHistory);  // メッセージ作成のために利用するオブジェクト
                        // ReportMessage builds the audit detail: the method name as summary,
                        // '(RESET)' as description and one 'Target' parameter holding
                        // targetMachine; its InfomationMessage is appended to the logged text.
                        rm.ActionSummary = Utility.GetMethodName();
                        rm.ActionDescription = ("(RESET)");
                        List<ReportMessage.ActionParameterModel> actionParameter = new List<ReportMessage.ActionParameterModel>();
                        ReportMessage.ActionParameterModel targetParameter = new ReportMessage.ActionParameterModel();
                        targetParameter.ParameterName = "Target";
                        targetParameter.Discription = "machine";
                        targetParameter.ModelObject = targetMachine;
                        actionParameter.Add(targetParameter);
                        rm.OutputParameter = actionParameter.ToArray();
                        statusChangeMessage += rm.InfomationMessage;

                        // The combined message is sent to RequestEventLogEntry as an Information
                        // entry with InformationKind.ResetHardwareStatus as its numeric kind, and
                        // null as the first argument.
                        EscalationAction.RequestEventLogEntry(
                            null,
                            statusChangeMessage,
                            System.Diagnostics.EventLogEntryType.Information,
                            (int)InformationKind.ResetHardwareStatus);

                        Logger.DebugLogging(DLevel.WARN,
                                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                              "ResetHardwareStatus: Machine is {0}",
                                              createEventNameTarget));

                        // イベント履歴管理の作成
                        if (activeData.EventHistory != null)
                        {
                            // Success marks target and partner as EventReady; clearing the
                            // dictionary afterwards keeps these machines out of the next
                            // identifier's record.
                            ManagementLog.CreateOperationTarget(activeData.EventHistory, new List<ModelBase>(nameResolveList.Values), StatusType.EventReady);
                        }
                        nameResolveList.Clear();
                    }
                    finally
                    {
                        // Reservations are released on every exit from the iteration, whether by
                        // continue, normal end or exception.
                        if (targetResource != null) targetResource.Dispose();
                        if (physicalResource != null) physicalResource.Dispose();
                    }

                    // This check sits inside the foreach, so it runs after each identifier and
                    // reports every name gathered so far as one comma-joined warning.
                    if (failMachineNameList != null && failMachineNameList.Count > 0)
                    {
                        ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Warning,
                            string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", failMachineNameList.ToArray())));
                    }
                }

                // Reached only when no identifier threw, since every failure above propagates out
                // of the loop.
                return "";
            });
        }

        /// <summary>
        /// An excluded status is initialized.
        /// </summary>
        /// <remarks>
        /// <para>List of exceptions</para>
        /// <list type="table">
        /// <item>
        /// <term><see cref="System.ServiceModel.FaultException{T}"/></term>
        /// <description>If it fails.</description>
        /// </item>
        /// </list>
        /// </remarks>
        /// <param name="machineIdentifierList">Machine Identifier</param>
        /// <returns></returns>
        [API(Outline = "ResetExStatus", IsJob = false)]
        [RoleEffective]
        public string ResetExecuteStatus(
            Guid[] machineIdentifierList)
        {

            // Sets ExecuteStatus to Wait for each machine and its partner; unlike
            // ResetHardwareStatus, all updates share one transaction and a failure on one
            // identifier is logged and skipped rather than ending the call.
            return (string)TryInvokeOperators((ModifyCommand)delegate
            {
                if (machineIdentifierList == null)
                {
                    throw new ArgumentNullException("machineIdentifierList");
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture
                        , Resource.ArgumentExceptionMessage
                        , "machineIdentifierList"
                    ));
                }

                // Looked up by managed thread ID, with the same requirement as in
                // ResetHardwareStatus.
                UniversalConnectorEvent activeData = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Identifiers whose processing threw; they are added in the catch block.
                List<Guid> errorMachineIdentifierList = new List<Guid>();
                // Names of machines whose own status was set to Wait; the audit entry and event
                // log entry are written only when it is non-empty.
                List<string> machineNameList = new List<string>();

                List<string> failMachineNameList = new List<string>();

                // check role authority
                List<Guid> roleEffectiveList = RoleUtility.CheckApiExecutionAuthority(
                    Utility.GetMethodName(), new List<Guid>(machineIdentifierList), ElementType.Machine, UserAccountType.Administrators);

                // Reset machines kept for the audit message, one 'Target' parameter each; partners
                // are not added here.
                List<ZenvoNor.Model.Machine> targetMachineList = new List<ZenvoNor.Model.Machine>();
                Dictionary<Guid, ModelBase> nameResolveList = new Dictionary<Guid, ModelBase>();

                // One transaction spans every identifier and is committed once after the loop, so
                // updates made before an exception later in the same iteration remain in the
                // transaction that is committed.
                using (Transaction transaction =
                        ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao =
                        transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                    foreach (Guid machineId in machineIdentifierList)
                    {
                        try
                        {
                            //適用対象の取得
                            ZenvoNor.Model.Machine machine = machineDao.Read(machineId);
                            // A missing record throws ArgumentException, which the catch below
                            // turns into a warning for this identifier only.
                            if (machine == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            // 正常以外の場合にのみステータスを正常にする

                            // [bugfix] DataCenter、サーバ、ディスクだったら実行可能ならステータスを正常にする
                            if (machine.ExecuteStatus != ExecuteStatus.Wait)
                            {
                                // The role check applies only when a reset is needed; a machine
                                // already at Wait skips both the check and its own update, but its
                                // partner is still examined below.
                                if (roleEffectiveList != null && !roleEffectiveList.Contains(machineId))
                                {
                                    failMachineNameList.Add(machine.Name);
                                    continue;
                                }

                                // The machine is reserved and then re-read, so the update is made
                                // on the record as it stands under the reservation; the
                                // reservation is released once this update is done, before the
                                // partner is handled.
                                using (ReserveResource reserveResource = new ReserveResource(machine))
                                {
                                    // 存在チェック
                                    ZenvoNor.Model.Machine machineUpdate = machineDao.Read(machineId);

                                    if (machineUpdate == null)
                                    {
                                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                    }

                                    Logger.DebugLogging(DLevel.INFO, "machine : " + machineUpdate.Name);
                                    Logger.DebugLogging(DLevel.INFO, "status : " + machineUpdate.ExecuteStatus);
                                    Logger.DebugLogging(DLevel.WARN,
                                                   string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                 "ResetExecuteStatus: Machine is {0}",
                                                                 machineUpdate.Name));
                                    // Wait is set inside the shared transaction; the name and
                                    // object are recorded for the audit message, and the
                                    // dictionary entry for the event history.
                                    machineUpdate.ExecuteStatus = ExecuteStatus.Wait;
                                    machineDao.Update(machineUpdate);
                                    machineNameList.Add(machineUpdate.Name);
                                    targetMachineList.Add(machineUpdate);   // 監査ログ用

                                    // イベント履歴管理用
                                    if (!nameResolveList.ContainsKey(machineUpdate.Identifier))
                                    {
                                        nameResolveList.Add(machineUpdate.Identifier, machineUpdate);
                                    }
                                }
                            }

                            //仮想サーバ取得
                            ZenvoNor.Model.Machine machineVs = null;
                            // Partner lookup by the LogicalPartition flag: a machine carrying that
                            // bit is paired with its physical record, any other with its logical
                            // record; no partner ends this iteration.
                            if ((machine.MachineSubType & MachineSubType.LogicalPartition) ==
                               MachineSubType.LogicalPartition)
                            {
                                machineVs = machineDao.ReadPhysical(machine);
                            }
                            else
                            {
                                machineVs = machineDao.ReadLogical(machine);
                            }

                            if (machineVs == null)
                            {
                                continue;
                            }
                            // A partner already at Wait is left unchanged and only noted in the
                            // debug log.
                            if (machineVs.ExecuteStatus == ExecuteStatus.Wait)
                            {
                                Logger.DebugLogging(DLevel.INFO, "vIO machine ExecuteStatus Wait: " + machineVs.Name);
                                continue;
                            }

                            // The partner goes through the same reserve, re-read and update steps
                            // as the machine but only joins nameResolveList, so it appears in the
                            // event history and not in the name list or audit parameters.
                            using (ReserveResource reserveVMResource = new ReserveResource(machineVs))
                            {
                                ZenvoNor.Model.Machine machineVsUpdate = machineDao.Read(machineVs.Identifier);
                                if (machineVsUpdate == null)
                                {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                }
                                Logger.DebugLogging(DLevel.INFO, "vIO machine : " + machineVsUpdate.Name);
                                Logger.DebugLogging(DLevel.INFO, "vIO status : " + machineVsUpdate.ExecuteStatus);
                                Logger.DebugLogging(DLevel.WARN,
                                                 string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                "ResetExecuteStatus: vIO Machine is {0}",
                                                                machineVsUpdate.Name));
                                machineVsUpdate.ExecuteStatus = ExecuteStatus.Wait;
                                machineDao.Update(machineVsUpdate);

                                // イベント履歴管理用
                                if (!nameResolveList.ContainsKey(machineVsUpdate.Identifier))
                                {
                                    nameResolveList.Add(machineVsUpdate.Identifier, machineVsUpdate);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception for one identifier is recorded and written as a
                            // warning with the identifier and message; the loop then continues
                            // with the next identifier.
                            errorMachineIdentifierList.Add(machineId);
                            Logger.DebugLogging(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                                "ResetExecuteStatus: Machine {0} was not reset: {1}", machineId, ex.Message));
                            ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Warning,
                                string.Format(CultureInfo.CurrentCulture, "ResetExecuteStatus: {0} ({1})", machineId, ex.Message));
                        }
                    }
                    transaction.Commit();
                }

                // 監査ログ
                if (machineNameList.Count > 0)
                {
                    // メッセージ作成のために利用するオブジェクト
                    string statusChangeMessage = string.Format(CultureInfo.CurrentCulture,
                                    Resource.ResetExecuteStatus,
                                    (activeData.EventHistory != null ?
                                                                activeData.EventHistory.TargetInformation
                                                                : ""),
                                    string.Join(",", machineNameList.ToArray()));

                    // Only machines whose own status changed are named in this Event entry, joined
                    // with commas; for example 'srv1' and 'srv2' give 'srv1,srv2'.
                    ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Event, statusChangeMessage);

                    ReportMessage rm = new ReportMessage(activeData.EventHistory);
                    rm.ActionSummary = Utility.GetMethodName();
                    rm.ActionDescription = ("(RESET)");
                    List<ReportMessage.ActionParameterModel> actionParameter = new List<ReportMessage.ActionParameterModel>();
                    // One 'Target' parameter per reset machine, in the order they were processed.
                    foreach (ZenvoNor.Model.Machine targetMachine in targetMachineList)
                    {
                        ReportMessage.ActionParameterModel targetParameter = new ReportMessage.ActionParameterModel();
                        targetParameter.ParameterName = "Target";
                        targetParameter.Discription = "machine";
                        targetParameter.ModelObject = targetMachine;
                        actionParameter.Add(targetParameter);
                    }
                    rm.OutputParameter = actionParameter.ToArray();
                    statusChangeMessage += rm.InfomationMessage;

                    // Same event log path as the hardware reset, with
                    // InformationKind.ResetExcecuteStatus as the kind.
                    EscalationAction.RequestEventLogEntry(
                            null,
                            statusChangeMessage,
                            System.Diagnostics.EventLogEntryType.Information,
                            (int)InformationKind.ResetExcecuteStatus);
                }

                // failMachineNameList
                // 処理対象が実行不可だった場合にまとめて出す
                if (failMachineNameList != null && failMachineNameList.Count > 0)
                {
                    // Unlike ResetHardwareStatus, role refusals are reported once, after every
                    // identifier has been handled.
                    ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Warning,
                        string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", failMachineNameList.ToArray())));
                }

                // イベント履歴管理の作成
                if (activeData.EventHistory != null)
                {
                    // All machines and partners changed in this call are recorded together with
                    // StatusType.EventFailureEnd; the record is written even when the dictionary
                    // is empty, as long as event history exists.
                    ManagementLog.CreateOperationTarget(activeData.EventHistory, new List<ModelBase>(nameResolveList.Values), StatusType.EventFailureEnd);
                }

                return "";
            });
        }

        /// <summary>
        /// ライセンスの適用制約をコードベースでチェックします。
        /// </summary>
        private void CheckTargetLisence(
                ZenvoNor.Model.Machine sourceVMServer,
                ZenvoNor.Model.Machine destinationVMServer,
                List<ZenvoNor.Model.Machine> targetMachineList,
                UniversalConnectorEvent eventData,
                string operation)
        {
            // Asks the License DAO to confirm the source and destination identifiers against the
            // target list; an empty list returns at once without opening a transaction, and
            // neither catch rethrows, so the caller carries on whatever the outcome.
            try
            {
                if (targetMachineList.Count == 0)
                {
                    return;
                }

                using (ZenvoNor.ConfigurationManagement.Transaction transaction =
                            ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.License license =
                        transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.License>();

                    license.Confirm(sourceVMServer.Identifier, destinationVMServer.Identifier, targetMachineList);
                }
            }
            catch (ZenvoNor.LicenseException)
            {
                Logger.DebugLogging(DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                  Resource.ExecuteExceptionTargetLicenseInsufficient));
                // A LicenseException becomes a Warning naming source, destination, the number of
                // targets and the insufficient-license text; for example three targets put a count
                // of 3 in the message.
                ManagementLog.InformationLog(
                        eventData.ID,
                        EventHistoryLevel.Warning,
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionTargetMachine,
                        sourceVMServer.Name,
                        destinationVMServer.Name,
                        targetMachineList.Count,
                        Resource.ExecuteExceptionTargetLicenseInsufficient
                        ));
            }
            catch (Exception)
            {
                // Any other exception, including a NullReferenceException from a null argument
                // above, is written only to the debug log with the same insufficient-license text.
                Logger.DebugLogging(DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionTargetLicenseInsufficient));
            }
        }

        /// <summary>
        /// サーバの電源を投入する仮想マシンのリストを取得する
        /// </summary>
        /// <param name="sourceVMServer"></param>
        /// <param name="moveAll"></param>
        private List<ZenvoNor.Model.Machine> GetPowerOnVmList(
                ZenvoNor.Model.Machine sourceVMServer,
                bool moveAll)
        {
            // Collects the machines enumerated under the manager found for sourceVMServer; with
            // moveAll true every machine is returned, otherwise only those whose PowerStatus is
            // On, so three machines with two powered on give two.
            try
            {
                List<ZenvoNor.Model.Machine> machineList = new List<ZenvoNor.Model.Machine>();
                using (ZenvoNor.ConfigurationManagement.Transaction transaction =
                                ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao =
                        transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                    ZenvoNor.Model.Manager manager = ZenvoNor.DataAccess.Manager.Find(sourceVMServer);
                    if (manager == null)
                    {
                        // Returning from inside the using block still disposes the transaction;
                        // the caller sees the same empty list as for a manager with no machines.
                        return machineList;
                    }
                    foreach (ZenvoNor.Model.Machine machine in machineDao.Enumerate(manager))
                    {
                        if (moveAll || machine.PowerStatus == PowerStatus.On)
                        {
                            machineList.Add(machine);
                        }
                    }
                }
                return machineList;
            }
            catch
            {
                // The bare catch also covers failures from Manager.Find and from disposing the
                // transaction, so an error and a server with no virtual machines look the same to
                // the caller.
                return new List<ZenvoNor.Model.Machine>();
            }
        }

        #region LogicalConfigurationの選択肢にあるもの
        /// <summary>
        /// Deletes the Template(s).
        /// </summary>
        /// <remarks>
        /// <para>List of exceptions</para>
        /// <list type="table">
        /// <item>
        /// <term><see cref="System.ArgumentNullException"/></term>
        /// <description>scenarioIdentifierList is null.</description>
        /// </item>
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>scenarioIdentifierList is the empty sequence.</description>
        /// </item>
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>scenarioIdentifierList is not found.</description>
        /// </item>
        /// </list>
        /// </remarks>
        /// <param name="scenarioIdentifierList">Scenario Identifier List</param>
        /// <returns>Job Identifier</returns>
        [API(Outline = "DeleteTemplate")]
        public string DeleteTemplate(
            Guid[] scenarioIdentifierList)
        {
            // Resolves every scenario first and builds one DeleteTemplateOrder per scenario; a
            // missing scenario throws ArgumentException before the job is created or run.
            return (string)TryInvokeOperators((ModifyCommand)delegate
            {
                if (scenarioIdentifierList == null)
                {
                    throw new ArgumentNullException("scenarioIdentifierList");
                }
                if (scenarioIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture
                        , Resource.ArgumentExceptionMessage
                        , "scenarioIdentifierList"
                    ));
                }

                UniversalConnectorEvent activeData = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The current event is the only event passed to the job.
                EventBase[] eventList = new EventBase[] { activeData };

                List<ActionOrder> actionOrderList = new List<ActionOrder>();
                // i is each order's position, counting from 0 in array order; three scenarios give
                // orders 0, 1 and 2.
                int i = 0;
                foreach (Guid scenarioIdentifier in scenarioIdentifierList)
                {
                    Logger.DebugLogging(DLevel.WARN, "Scenario Identifier     : " + scenarioIdentifier.ToString());
                    ZenvoNor.Model.Scenario scenario = ZenvoNor.DataAccess.Scenario.Read(scenarioIdentifier);
                    if (scenario == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
                    }

                    Logger.DebugLogging(DLevel.WARN,
                                  string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                "ActionOrder.DeleteTemplateOrder: Scenario is {0}",
                                                scenario.Name));
                    ActionOrder actionOrder = ActionOrder.DeleteTemplateOrder(
                                                                new Guid(),
                                                                i,
                                                                scenario);
                    // The scenario name is appended to the order's description in parentheses, so
                    // 'Base' adds ' (Base)' after the existing text.
                    actionOrder.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", scenario.Name);
                    actionOrderList.Add(actionOrder);
                    i++;
                }


                // 監査ログ記録 有効化
                ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Event,
                    string.Format(CultureInfo.CurrentCulture,
                        "{0}",
                        (activeData.EventHistory != null ? activeData.EventHistory.Message : "")
                        ));


                // The audit entry above, holding the event history message or empty text, is
                // written before the job is created; the job receives the orders in array order,
                // is started with DoJob(false), and its JobId is the method's result.
                ZenvoNor.Core.Job job = new ZenvoNor.Core.Job(
                    eventList,
                    actionOrderList.ToArray()
                );
                job.DoJob(false);

                Logger.DebugLogging(DLevel.WARN, "JobId : " + job.JobId);
                return job.JobId;
            });
        }
        #endregion

        /// <summary>
        /// Adds a datacenter.
        /// </summary>
        /// <remarks>
        /// <para>List of exceptions</para>
        /// <list type="table">
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>datacenter is  not specified.</description>
        /// </item>
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>datacenter.Name is too long.</description>
        /// </item>
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>datacenter.Name is the sequence includes unavailable character.</description>
        /// </item>
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>datacenter.Name is used already.</description>
        /// </item>
        /// <item>
        /// <term><see cref="System.ArgumentException"/></term>
        /// <description>managerIdentifier is not specified.</description>
        /// </item>
        /// </list>
        /// </remarks>
        /// <param name="dataCenter">Datacenter</param>
        /// <param name="managerIdentifier">Manager Identifier</param>
        /// <returns>Job Identifier</returns>
        private string AddDataCenter(PhysicalGroup dataCenter, Guid managerIdentifier)
        {
            // Validation runs before any lookup: a null datacenter, a rejected name and an empty
            // manager identifier each throw ArgumentException, while a null name passes these
            // checks.
            if (dataCenter == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture
                    , Resource.ArgumentExceptionMessage
                    , "datacenter"
                ));
            }
            if (dataCenter != null && dataCenter.Name != null)
            {
                // A name longer than 80 characters, or one for which IsFreeString returns true
                // with the given pattern, raises the ArgumentExceptionMessageDataIsTooLong message
                // with the name inserted.
                if (dataCenter.Name.Length > 80 || Utility.IsFreeString(dataCenter.Name, "[^ 0-9a-zA-Z\\-_()]"))
                {
                    throw new ArgumentException(
                        string.Format(
                          CultureInfo.CurrentCulture
                          , Resource.ArgumentExceptionMessageDataIsTooLong
                          , dataCenter.Name
                        )
                    );
                }
            }
            if (managerIdentifier == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture
                    , Resource.ArgumentExceptionMessage
                    , "managerIdentifier"
                ));
            }

            // The current event is read by thread ID, so this method must run on a thread with an
            // entry in activeEventList.
            UniversalConnectorEvent activeData = activeEventList[Thread.CurrentThread.ManagedThreadId];
            EventBase[] eventList = new EventBase[] { activeData };

            ZenvoNor.Model.Manager manager = ZenvoNor.DataAccess.Manager.Read(managerIdentifier);

            string managerName = "";
            // Only a manager for which IsVirtualManager returns true is accepted, and its display
            // name comes from GetManagerNameInternal; any other manager raises ArgumentException.
            if (ManagerUtility.IsVirtualManager(manager))
            {
                managerName = GetManagerNameInternal(manager);
            }
            else
            {
                // if it isn't VirtualManager, it do exception.
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture
                    , Resource.ArgumentExceptionMessage
                    , "managerIdentifier"
                ));
            }

            // For example manager 'mgr1' and datacenter 'DC01' give 'Manager is mgr1, Datacenter
            // is DC01', used in the debug log and appended in parentheses to the event history
            // message.
            string name = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Manager is {0}, Datacenter is {1}", managerName, dataCenter.Name);
            Logger.DebugLogging(DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.AddDataCenter: {0}", name));

            ManagementLog.InformationLog(activeData.ID, EventHistoryLevel.Event,
                string.Format(CultureInfo.CurrentCulture, "{0} ({1})", activeData.EventHistory != null ? activeData.EventHistory.Message : "", name));

            // ActionOrder.AddDataCenter builds and returns the job directly from the current
            // event, the datacenter and the resolved manager.
            ZenvoNor.Core.Job job = ActionOrder.AddDataCenter(
                            Guid.Empty, eventList, true, dataCenter, manager);

            Logger.DebugLogging(DLevel.WARN, "JobId : " + job.JobId);
            // When the job has at least one action frame and the first records an exception, that
            // exception is thrown instead of returning the job ID; with no frames, or no exception
            // on the first frame, the ID is returned.
            if (!(job.GetActionFrame().Length <= 0) &&
                job.GetActionFrame()[0].HappenedException is Exception ex)
            {
                throw ex;
            }

            return job.JobId;
        }
    }
}
