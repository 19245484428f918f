/*
 * Tries to bring one machine to power off in up to three stages. First it rereads the machine; if
 * the machine is already Off, it records that in the CMDB and stops. Next, when VM shutdown is
 * requested and the machine type has the Vm flag, it shuts down the other machines under its VMS
 * manager on a background Processor thread, polling once a second until done, cancelled or timed
 * out. It then tries each ACPI shutdown operation in turn on the same clock, and only if none
 * succeeds does it run a PowerOffTarget part, whose failure becomes a warning. Cancel reaches
 * whichever of the inner part, the Processor and the ACPI operations exist, and the polling loops
 * watch IsCanceled.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using System.Xml.Xsl;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Microsoft.Win32;
using System.Threading;


namespace ZenvoNor.ActionSequence.Parts {
    /// <summary>
    /// 電源OFF対象電源OFF処理を定義する。
    /// </summary>
    public class TryPowerOff : PartBase {

        #region Fields
        /// <summary>
        /// パーツが取る引数を定義
        /// </summary>
        private const string MACHINE = "Machine";
        /// <summary>
        /// Input flag that asks for the machines under the target's VMS manager to be shut down
        /// before the ACPI attempt.
        /// </summary>
        private const string VMS_ON_TARGETMACHINE_SHUTDOWN = "vms_on_targetMachine_shutdown";

        /// <summary>
        /// PowerOffTargetをポイントする参照
        /// </summary>
        private PowerOffTarget powerOff;
        /// <summary>
        /// Set when the machine was already off or when an ACPI operation completed without an
        /// exception; either way Invoke skips the forced power off.
        /// </summary>
        private bool isAcpiShutdownSucceed;
        private bool isShutdownVMsOnVMS;
        /// <summary>
        /// Kept in a field so that Cancel, which can run on another thread, can cancel the ACPI
        /// operations in progress.
        /// </summary>
        private IAcpiShutdown[] AcpiShutdowns;
        /// <summary>
        /// Kept in a field so that Cancel can stop the VM shutdown pass while Invoke is polling it.
        /// </summary>
        private Processor processor;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// TryPowerOff初期化
        /// </summary>
        public TryPowerOff() {
            PartsDescription =
                ZenvoNor.ActionSequence.Resource.TryPowerOff_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(
                MACHINE, typeof(ZenvoNor.Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(
                VMS_ON_TARGETMACHINE_SHUTDOWN, typeof(Boolean)));
            LockTarget.AddLockTargetKey(
                MACHINE, ASLockManager.LockAction.Edit, true);
        }
        #endregion

        #region PartBase members
        /// <summary>
        /// TryPowerOff処理を実行する。
        /// </summary>
        public override void Invoke() {
            Machine machine =
                    (PartsParams[MACHINE] as ZenvoNor.Model.Machine);
            if (machine == null) {
                base.ThrowArgumentNullException(MACHINE);
            }

            // The name is saved before the re-read because machine is already null by the time the
            // not-found message needs it.
            string machineName = machine.Name;
            // 情報収集してきた情報を破棄して再取得
            machine = ZenvoNor.DataAccess.Machine.Read(
                machine.Identifier);
            if (machine == null) {
                base.ThrowFailOperationException(
                    String.Format(
                        ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound,
                        machineName));
            }

            // 後続処理で使うために出力パラメータを設定する。
            SetReturnValue(MACHINE, machine);
            // The value must be a boolean, because the direct unboxing cast throws for null or for
            // any other type.
            isShutdownVMsOnVMS = (Boolean)PartsParams[VMS_ON_TARGETMACHINE_SHUTDOWN];
            ShutdownVMsAndAcpiShutdown(machine);

            // This flag also covers a successful ACPI shutdown, not only a machine that was
            // already off.
            if (isAcpiShutdownSucceed == true) {
                // すでに停止していた場合、TryPowerOffの処理を省略する
                return;
            }

            // IsCanceledはShutdownVMsAndAcpiShutdown()中で、他スレッドによってセットされる
            if (IsCanceled) {
                // The check sits between the ACPI stage and the forced power off, so a cancel
                // during the earlier stages never starts PowerOffTarget.
                base.ThrowCancelException();
            }

            // PowerOffTarget呼び出し準備
            powerOff = new PowerOffTarget();
            // パラメータ設定
            Dictionary<string, object> partsParams = new Dictionary<string, object>();
            partsParams.Add("TargetMachines", null);
            partsParams.Add("TargetMachine", machine); // powerOff対象マシン
            partsParams.Add("RequestOnly", false);
            powerOff.SetPartsParameter(
                JobId, stage, partsParams);
            // PowerOffTarget側のイベントハンドラからパーツに
            // 用意されているイベントを起動するように設定
            powerOff.StatusDescriptionEventHandler +=
                new EventHandler(UpdateDescription);
            powerOff.StatusDescriptionWithLevelEventHandler += new EventHandler(UpdateDescriptionWithLevel);

            try {
                powerOff.Invoke();
            } catch (ZenvoNor.ActionSequence.CancelException) {
                // Cancellation still stops the sequence; every other failure of the forced power
                // off only posts an Error-level status message, and Invoke returns normally.
                throw;
            } catch (Exception e) {
                // 障害は無視し、警告を表示する(設計書2.6.2参照)
                StatusDescriptionWithLevel(this, new MessageEventArgs(
                    string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.TryPowerOff_Warning, e.Message),
                    EventHistoryLevel.Error,
                    Progress
                    ));
            }
        }

        /// <summary>
        /// TryPowerOffパーツ の実行中のキャンセル操作を行う。
        /// </summary>
        public override void Cancel() {
            // Each inner object is cancelled only if Invoke has created it; they are created in
            // stage order, so an early cancel reaches fewer of them.
            if (powerOff != null) {
                powerOff.Cancel();
            }

            if (processor != null) {
                processor.Cancel();
            }

            if (AcpiShutdowns != null) {
                foreach (var operation in AcpiShutdowns) {
                    operation.Cancel();
                }
            }
            base.Cancel();
        }
        #endregion PartBase members

        #region インスタンスメソッド(private)

        /// <summary>
        /// 電源OFFを試みます。
        /// </summary>
        ///
        /// <param name="machine">
        /// 電源OFF対象のマシン。
        /// </param>
        private void ShutdownVMsAndAcpiShutdown(Machine machine) {
            //まずは、電源状態を調べる。取得に失敗する事は許容される(OFFを意図する)。
            try {

                //当初の目的からすると、VMだけ判別する必要がありタイプで見る。
                //但し、ONになっておきたがstatusがOFFだった場合は赤になってしまう為、
                //確定的に現状がOFFのみでAcpiまで行かないように制御する。

                if (true == VMOperationUtil.IsExpectedPowerStatus(machine, PowerStatus.Off)) {
                    //シャットダウン済み状態
                    isAcpiShutdownSucceed = true;
                    // When the current status is confirmed as Off, the model is set to Off for
                    // both power and OS status and written to the CMDB in one transaction.
                    StatusDescription = ZenvoNor.ActionSequence.Resource.AlreadyPowerOff;
                    machine.PowerStatus = PowerStatus.Off;
                    machine.OperatingSystemStatus = OperatingSystemStatus.Off;

                    using (Transaction t = Cmdb.Default.GetTransaction()) {
                        //Cmdbの情報を更新
                        t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().Update(machine);

                        t.Commit();
                    }
                    // Returning here skips both the VM stage and ACPI. An exception anywhere in
                    // this check, including the CMDB update, is only logged and falls through to
                    // the later stages.
                    return;
                }
            } catch(Exception e) {
                //エラーは無視して構わない、後続の処理に進む
                Logger(DLevel.Information, e.Message);
            }

            // If the management-application investigation returns any entries and VM shutdown was
            // not requested, the method returns without trying ACPI, and Invoke moves on to the
            // forced power off.
            IInvestigateMachine[] inv = OperationFactory.InvestigateMachine(
                machine, InvestigateTargetType.MgmtAppDefinition);

            if (inv != null && inv.Length > 0 && isShutdownVMsOnVMS == false) {
                return;
            }

            // wait timeout
            int acpiTimeout = 600000;
            int acpiTimeoutTmp;
            // The registry value is in seconds and replaces the 600000 ms default; for example,
            // 120 gives 120000 ms.
            if (GetRegistryKey("TryAcpiPowerOffTimeout", out acpiTimeoutTmp)) {
                acpiTimeout = (acpiTimeoutTmp * 1000);
            }
            // timer counts milliseconds across both polling loops, so time spent on the VM stage
            // is taken out of the ACPI budget.
            int timer = 0;

            if ((machine.Type & MachineType.Vm) == MachineType.Vm && isShutdownVMsOnVMS) {
                //先にVM呼び出し処理を実行
                #region
                ManagerType targetMangerType = ManagerType.Vms;
                Manager targetManager = null;
                using (GetTargetGroupAndServerUtl target = new GetTargetGroupAndServerUtl(this)) {
                    target.GetVmsManager(machine, out targetManager);
                }

                int timeout = 300000; // 5分
                int shutdownVmTimeout;
                // TryPowerOffTimeout is also given in seconds; 300 gives the same value as the
                // 300000 ms default.
                if (GetRegistryKey("TryPowerOffTimeout", out shutdownVmTimeout)) {
                    timeout = (shutdownVmTimeout * 1000);
                }

                MachineCollection allItems = DataAccess.Machine.Enumerate(targetManager);
                ZenvoNor.Model.MachineCollection items = new ZenvoNor.Model.MachineCollection();

                foreach (var vmsMachine in allItems) {
                    // Management-application machines are excluded. Every other machine is
                    // edit-locked and queued, and a machine whose lock attempt throws is silently
                    // left out.
                    if (VMOperationUtil.IsMgmtApp(vmsMachine) == true) {
                        Logger(DLevel.Detail, "skip {0}({1})", vmsMachine.Name, vmsMachine.MachineSubType);
                        //何もしない
                    } else {
                        try {
                            //管理アプリケーションでない場合、ロックしてバックアップ対象の物とする
                            LockTarget.LockResource(vmsMachine.ElementId, ASLockManager.LockAction.Edit, true);

                            //バックアップ対象の物を追加する
                            items.Add(vmsMachine);
                        } catch {
                            // 何もしない
                        }
                    }
                }

                processor = new Processor(this, items, targetMangerType);
                //処理を移譲
                System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(processor.ShutdownAsync));
                // The Processor works on its own thread while this thread polls its flags once a
                // second.
                thread.Start();
                // timer grows by 1000 ms per pass after each sleep, ignoring time spent in the
                // checks. A timeout or IsCanceled only requests cancellation; the loop keeps
                // waiting until the Processor reports IsCanceled or IsCompleted, so it can run
                // past the timeout.
                while (true) {
                    if (timer >= timeout) {
                        processor.Cancel();
                    }

                    // キャンセル操作待ち;
                    if (IsCanceled) {
                        processor.Cancel();
                    }

                    if (processor.IsCanceled) {
                        Logger(DLevel.Verbose, "shutdown canceled.");
                        break;
                    }

                    if (processor.IsCompleted) {
                        Logger(DLevel.Verbose, "shutdown completed.");
                        break;
                    }
                    Thread.Sleep(1000);
                    timer += 1000;
                }

                // The message shows the limit in seconds; for example, a timeout of 300000 shows
                // 300.
                if (timer >= timeout) {
                    int time = (timeout / 1000);
                    StatusDescription = string.Format(CultureInfo.InvariantCulture, Resource.TryPowerOff_Shutdown_Timeout, time.ToString());
                }
                #endregion
            }

            //　キャンセル処理
            if (IsCanceled) {
                // A cancel seen during the VM stage stops the part here, before any ACPI operation
                // is started.
                base.ThrowCancelException();
            }
            //呼び出しタイマーを表示
            Logger(DLevel.Information, "Call AcpiShutdown timer = {0}", timer.ToString());

            //　仮想環境版投入していない場合、AcpiShutdownなし
            AcpiShutdowns = OperationFactory.AcpiShutdown(machine);
            // No ACPI operations means ACPI is unsupported; the method returns with
            // isAcpiShutdownSucceed false, so Invoke goes on to the forced power off.
            if ((null == AcpiShutdowns) || (AcpiShutdowns.Length == 0)) {
                Logger(DLevel.Information, "AcpiShutdown is not supported.");
                return;
            }

            // If the VM stage has used up the ACPI budget, for example timer 600000 against
            // 600000, ACPI is skipped and the elapsed milliseconds are shown.
            if (timer >= acpiTimeout) {
                StatusDescription = String.Format(
                    ZenvoNor.ActionSequence.Resource.AcpiShutdown_Timeout_Skip, timer.ToString());
                return;
            }

            StatusDescription =
                ZenvoNor.ActionSequence.Resource.AcpiShutdownTarget_PartsDescription;
            // Set on cancellation or on the first successful operation; either one stops the
            // remaining operations from being tried.
            bool acpiCancelflg = false;

            foreach (IAcpiShutdown acpiops in AcpiShutdowns) {
                if (true == acpiCancelflg) {
                    break;
                }
                // Messages from each operation are routed through the part's MessageNotified
                // handler while it runs.
                acpiops.MessageNotified += new EventHandler<MessageEventArgs>(MessageNotified);

                Logger(DLevel.Detail, "acpi shutdown called.");
                acpiops.InvokeAsync();

                // Each operation is polled on the shared timer, so when one fails and the next is
                // tried, the next only gets whatever budget remains.
                while (true) {
                    if (timer >= acpiTimeout) {
                        // Cancel is requested on every pass once the budget is spent, until the
                        // operation reports Canceled or Completed.
                        acpiops.Cancel();
                    }
                    // キャンセル操作待ち;
                    if (IsCanceled) {
                        acpiops.Cancel();
                    }

                    if (acpiops.Canceled) {
                        Logger(DLevel.Detail, "acpi shutdown canceled.");
                        acpiCancelflg = true;
                        break;
                    } else if (acpiops.Completed) {
                        // Only a completion without an exception counts as success; a failed
                        // completion moves on to the next operation.
                        if (acpiops.Exception == null) {
                            isAcpiShutdownSucceed = true;
                            acpiCancelflg = true;
                            Logger(DLevel.Detail, "acpi shutdown Completed.");
                            break;
                        }
                        else {
                            Logger(DLevel.Verbose, "acpi shutdown failed.({0})", acpiops.Exception.Message);
                            break;
                        }
                    }
                    Thread.Sleep(1000);
                    timer += 1000;
                }
            }
            // Reports the ACPI limit in seconds; for example, 600000 ms shows 600.
            if (timer >= acpiTimeout) {
                int time = (acpiTimeout / 1000);
                StatusDescription = string.Format(CultureInfo.InvariantCulture, Resource.TryPowerOff_ACPI_Shutdown_Timeout, time.ToString());
                // 時間切れ.
            }
        }

        /// <summary>
        /// キーの値を取得します。
        /// </summary>
        ///
        /// <param name="key">
        /// 取得するキーの名前。
        /// </param>
        private bool GetRegistryKey(string key, out int value) {
            // Any failure returns false with value -1 so that callers keep their defaults. This
            // covers a missing key (null rKey), a missing value (the default string cannot
            // convert) and a value that is not numeric.
            try {
                using (Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\CALTETIX\PVM\ActionSequence")) {
                    value = Convert.ToInt32((rKey
                                       .GetValue(key, "invalid value")));
                    Logger(DLevel.Debug, "{0} = {1}",
                               key, value.ToString());
                    return true;
                }
            } catch (Exception) {
                value = -1;
                return false;
            }

        }
        #endregion Process

        #region Operation events
        /// <summary>
        /// ポーリング経過通知メッセージを受信した通知するときに呼び出される
        /// </summary>
        /// <param name="sender">event起動オブジェクト</param>
        /// <param name="args">event引数</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args) {
            MessageEventArgs messageEventArgs = args as MessageEventArgs;
            if (messageEventArgs == null)
                return; // do nothing
            PartBase part = sender as PartBase;
            if (part == null)
                return; // do nothing

            // Events whose args are not MessageEventArgs, or whose sender is not a PartBase, are
            // ignored; otherwise the message is relayed together with its level.
            StatusDescriptionWithLevel(sender, messageEventArgs);
        }

        private void UpdateDescription(object sender, EventArgs args) {
            MessageEventArgs messageEventArgs = args as MessageEventArgs;
            if (messageEventArgs == null)
                return; // do nothing
            PartBase part = sender as PartBase;
            if (part == null)
                return; // do nothing

            // Only the message text is copied, so any level carried by the args is dropped here.
            StatusDescription = messageEventArgs.Message;
        }
        #endregion Operation Events
        #region Process

        /// <summary>
        /// Shuts down a set of machines on a background thread and reports progress through flags
        /// that the part polls. A normal pass sets IsCompleted, plus IsCanceled if a cancel was
        /// requested. A thread abort sets only IsCanceled, and any other exception sets only
        /// IsCompleted.
        /// </summary>
        private class Processor {
            #region Fields
            private TryPowerOff part;
            private ManagerType targetManagerType;
            private MachineCollection items;
            /// <summary>
            /// isCancel records the request; isCanceled is set only after ShutdownAsync has
            /// finished waiting on every operation.
            /// </summary>
            private bool isCancel = false;
            private bool isCanceled = false;
            private bool isCompleted = false;
            /// <summary>
            /// Stays null until every operation has been started, so Cancel reaches the operations
            /// only from then on.
            /// </summary>
            private List<IShutdown> validShutdownOperationList;
            #endregion Fields

            #region Constructors

            public Processor(TryPowerOff part, MachineCollection items, ManagerType targetManagerType) {
                this.part = part;
                this.items = items;
                this.targetManagerType = targetManagerType;
            }
            #endregion Constructors
            #region Members
            public void Cancel() {
                isCancel = true;
                if (validShutdownOperationList != null) {
                    // Locks the same list that ShutdownAsync clears, so cancelling and clearing do
                    // not overlap.
                    lock (validShutdownOperationList) {
                        //動いていたオペレーションを止める
                        foreach (IOperation operation in validShutdownOperationList) {
                            operation.Cancel();
                        }
                    }
                }
            }
            #endregion Members
            #region Propertys
            public bool IsCanceled {
                get {
                    return this.isCanceled;
                }
            }

            public bool IsCompleted {
                get {
                    return this.isCompleted;
                }
            }
            #endregion Propertys
            #region Private Method
            /// <summary>
            /// Returns the first shutdown operation whose manager type matches, such as the Vms
            /// type passed by the part. It returns null when the factory gives none or none
            /// matches, and the caller then skips that machine.
            /// </summary>
            private IShutdown GetIShutdown(Machine item, ManagerType targetManagerType) {
                IShutdown shutdown = null;
                IShutdown[] shutdownArray;

                shutdownArray = OperationFactory.Shutdown(item);
                if (shutdownArray == null ||
                    shutdownArray.Length <= 0) {
                    return null;
                }
                foreach (IShutdown s in shutdownArray) {
                    if (s.Manager.Type == targetManagerType) {
                        shutdown = s;
                        break;
                    }
                }
                if (shutdown == null) {
                    // バックアップ対象外の管理対象VMもありえる
                    // これによってASがエラーにはならないことに注意(設計書2.10.4参考)
                    part.Logger(DLevel.Trace, "({0}) is not supported.", item.Name);
                    return null;
                }
                return shutdown;
            }
            public void ShutdownAsync() {
                try {
                    // Operations are collected in a local list while they start and are published
                    // to the field only once all have been started.
                    List<IShutdown> validShutdownOperationList = new List<IShutdown>();

                    foreach (Model.Machine item in items) {
                        IShutdown shutdown = GetIShutdown(item, targetManagerType);
                        if (shutdown != null) {
                            #region Shutdown実行処理

                            // Messages from each started operation go through the owning part's
                            // MessageNotified handler.
                            shutdown.MessageNotified += part.MessageNotified;

                            //CallContextからjob取る
                            Model.ServerDefinition serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(item);
                            if (serverDef != null) {
                                // The job is looked up in the call context, and the request type
                                // is copied only when a job is found there.
                                IJob job = System.Runtime.Remoting.Messaging.CallContext.GetData(
                                                    "Job") as IJob;

                                if (job != null) {
                                    serverDef.RequestType = job.RequestStatus;
                                }

                                // Marks the server definition as in operational transition before
                                // its shutdown starts; the outcome is written after the wait
                                // below.
                                serverDef.RequestStatus = RequestStatus.OperationalTransition;
                                ZenvoNor.DataAccess.ServerDefinition.Update(serverDef);

                                PartsLog.Logger(DLevel.Information, "update host of vm on vms, RequestStatus = {0},RequestType = {1}",
                                    serverDef.RequestStatus.ToString(), serverDef.RequestType.ToString());
                            }
                                // The operation is started and tracked even when the machine has
                                // no server definition.
                                shutdown.InvokeAsync();
                                validShutdownOperationList.Add(shutdown);
                            #endregion
                            }
                        }
                    this.validShutdownOperationList = validShutdownOperationList;

                    // Waits on each operation in start order, then writes its outcome to the
                    // server definition. A cancelled operation counts as failed before its
                    // exception is even looked at.
                    foreach (IShutdown shutdown in validShutdownOperationList) {
                        shutdown.WaitAsync();
                        part.Logger(DLevel.Information, "Completed provider operation. : {0} canceled : {1}", shutdown.ToString(), shutdown.Canceled.ToString());

                        Model.ServerDefinition serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(shutdown.Machine);
                        //Canceled優先
                        if (shutdown.Canceled == true) {
                            if (serverDef != null) {
                                serverDef.RequestStatus = RequestStatus.OperationalTransitionFailed;
                                ZenvoNor.DataAccess.ServerDefinition.Update(serverDef);

                                PartsLog.Logger(DLevel.Information, "update host of vm on vms, RequestStatus = {0},RequestType = {1}",
                                    serverDef.RequestStatus.ToString(), serverDef.RequestType.ToString());
                            }
                        } else if (shutdown.Exception == null) {
                            // success
                            if (serverDef != null) {
                                serverDef.RequestStatus = RequestStatus.OperationalTransitionSucceed;
                                ZenvoNor.DataAccess.ServerDefinition.Update(serverDef);

                                PartsLog.Logger(DLevel.Information, "update host of vm on vms, RequestStatus = {0},RequestType = {1}",
                                    serverDef.RequestStatus.ToString(), serverDef.RequestType.ToString());
                            }
                        } else {
                            // FAULT
                            if (serverDef != null) {
                                serverDef.RequestStatus = RequestStatus.OperationalTransitionFailed;
                                ZenvoNor.DataAccess.ServerDefinition.Update(serverDef);
                                PartsLog.Logger(DLevel.Information, "update host of vm on vms, RequestStatus = {0},RequestType = {1}",
                                    serverDef.RequestStatus.ToString(), serverDef.RequestType.ToString());
                            }
                            part.Logger(DLevel.Warning, String.Format("Failed to operate. Operation is : {0} / Detail : {1}", shutdown.ToString(), shutdown.Exception.Message));
                            if (shutdown.Exception.StackTrace != null) {
                                // Splitting on runs of three spaces gives roughly one log line per
                                // stack frame, since each frame starts with that indentation.
                                string[] stackTraceArray = shutdown.Exception.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string value in stackTraceArray)
                                    part.Logger(DLevel.Error, "      stacktrace: " + value);
                            } else {
                                part.Logger(DLevel.Error, "Couldn't get stack trace because of null.");
                            }
                        }
                    }
                    // canceled
                    if (isCancel == true) {
                        // isCanceled is only set after all the waits have returned, so the polling
                        // loop can see both flags set on the same pass.
                        isCanceled = true;
                    }

                    // completed
                    lock (validShutdownOperationList = this.validShutdownOperationList) {
                        // After clearing, a later Cancel finds no operations left to cancel.
                        validShutdownOperationList.Clear();
                    }

                    isCompleted = true;
                }
                // ライブラリ側等での想定外のExceptionはキャンセルとして取扱う
                catch (System.Threading.ThreadAbortException) {
                    // ResetAbort keeps the abort from ending the thread after this handler;
                    // started operations are cancelled, and the pass reports IsCanceled without
                    // IsCompleted.
                    System.Threading.Thread.ResetAbort();
                    if (validShutdownOperationList != null) {
                        foreach (IOperation operation in validShutdownOperationList) {
                            operation.Cancel();
                        }
                    }
                    part.Logger(DLevel.Error, "catch an thread abort exception , treat as canceled.");
                    isCanceled = true;
                }
                catch (Exception e) {
                    // Any other exception is logged with its stack trace, and the pass ends with
                    // IsCompleted set, which also ends the part's polling loop.
                    part.Logger(DLevel.Error, "catch some exception , treat as canceled.");
                    if (e.StackTrace != null) {
                        string[] stackTraceArray = e.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string value in stackTraceArray)
                            part.Logger(DLevel.Error, "      stacktrace: " + value);
                    }
                    isCompleted = true;
                }
            }
            #endregion Private Method

        }
        #endregion Process
    }
}
