/*
 * Unregisters a manually registered virtual machine server from its manager by running a provider
 * operation, and only acts when isForceRelease is true and the machine is a VM server that is
 * neither DeletePending nor Lost. Lock and Invoke each call IsSupport and then ValidateManager,
 * which reload the machine and fill the vmServerMachine, isForceRelease and vmServerManager
 * fields. If the machine is the last one in its PMServer physical group, Lock also locks every
 * virtual machine and template scenario under the manager. It fails instead if a VM is running, a
 * resource is already locked, a template is tied to a server group or definition, or a master VM
 * is still managed. Invoke retries the manager lock once a second while it is reserved, runs the
 * removal, and clears the Lost flag if the machine stops being a VM server.
 */
using System;
using System.Collections.Generic;

using LockAction = ZenvoNor.ActionSequence.ASLockManager.LockAction;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想マシンサーバを手動登録解除します。
    /// <para>パラメータ</para>
    /// <list type="bullet">
    /// <item><description>vmServerMachine(管理サーバ):  登録解除する仮想マシンサーバ。</description></item>
    /// <item><description>isForceRelease(管理サーバ): 仮想マシンサーバ登録解除フラグ、「FALSE」固定。</description></item>
    /// </list>
    /// <para>制限事項</para>
    /// <list type="bullet">
    /// <item><description>仮想マシンサーバを登録解除します。</description></item>
    /// </list>
    /// <para>入出力</para>
    /// <para>なし</para>
    /// </summary>
    /// <example>
    /// <code>
    ///  <Part name="RemoveLinkageVirtualMachineServer">
    ///   <Param name="vmServerMachine" type="Machine" use="$InputMachine001 $InputMachine002" />
    ///  </Part>
    /// </code>
    /// </example>    
    public class RemoveLinkageVirtualMachineServer : PartBase
    {
        /// <summary>
        /// パラメータ判別用：／仮想マシンサーバ
        /// </summary>
        public const string VMSERVERMACHINE = "vmServerMachine";
        /// <summary>
        /// パラメータ判別用：／仮想マシンサーバ登録解除フラグ
        /// </summary>
        public const string ISFORCERELEASE = "isForceRelease";

        /// <summary>
        /// Set by ValidateManager from the machine's manager record; Lock uses its Identifier as a
        /// lock target and Invoke uses its ElementId as the runtime lock key.
        /// </summary>
        private Manager vmServerManager;
        private Machine vmServerMachine;
        /// <summary>
        /// Read from the parameters by IsSupport; false turns both Lock and Invoke into no-ops.
        /// </summary>
        private bool isForceRelease;

        /// <summary>
        /// 機能部品：コンストラクタ。
        /// </summary>
        public RemoveLinkageVirtualMachineServer()
        {
            // Declares both parameters with their expected types; IsSupport casts isForceRelease
            // to bool and reads vmServerMachine as a Machine.
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCERELEASE, typeof(bool)));

            // The machine parameter itself is locked for delete, in addition to the manager and
            // child resources that Lock adds.
            base.LockTarget.AddLockTargetKey(VMSERVERMACHINE, LockAction.Delete, true);

            base.PartsDescription = Resource.DeleteVirtualMachineServer_PartsDescription;
        }

        /// <summary>
        /// 機能部品：実行要求を行います。
        /// </summary>
        public override void Invoke()
        {
            // IsSupport must run first because it loads and reloads vmServerMachine, which every
            // later step reads.
            if (!IsSupport())
            {
                return;
            }
            // Throws when the manager is missing or is ESXi/VMware-backed, so nothing below runs
            // for those hosts.
            ValidateManager();

            // Covers both zero and one manager enumerated for the machine; in either case nothing
            // is locked or changed.
            if (DataAccess.Manager.Enumerate(this.vmServerMachine).Count <= 1)
            {
                // 最後の配下に配置されるならregist.vcenter処理でManagerを作り直すが、Machineは作り直さない(機器モデルが電源OFFサーバになってしまう)ので何もしない
                return;
            }

            // The ElementId is locked directly at run time, separately from the Identifier added
            // as a lock target in Lock.
            Guid lockId = this.vmServerManager.ElementId;
            if (lockId == System.Guid.Empty)
            {
                // ElementID(DataAccess.ManagerCollection.ManagerCandidate)が取得できなかったので処理終了
                ThrowFailStatusException(Resource.FailedToGetManager);
            }
            // Each pass checks cancellation, takes the lock and runs the removal once; the loop
            // repeats only when a ReserveResourceException escapes, and a cancel request stops it
            // between retries.
            while (true)
            {
                if (IsCanceled)
                {
                    this.ThrowCancelException();
                }
                try
                {
                    // Throws ReserveResourceException when another job holds the resource; the
                    // outer catch then waits and retries.
                    this.LockTarget.LockResource(lockId, LockAction.Delete, true);
                    try
                    {
                        // A null operation means the provider has no removal for this manager
                        // type.
                        this.Operation = OperationFactory.RemoveVMServer(this.vmServerManager);
                         if (Operation == null)
                        {
                            // 未サポートのため処理終了する
                            ThrowNotSupportedException(Resource.DeleteVirtualMachineServer_NotSupport);
                        }

                        // The provider operation runs against this part, so its progress and
                        // cancellation are reported through the part.
                        ProviderOperation providerOperation = new ProviderOperation(this);
                        providerOperation.InvokeOperation(this.Operation);

                        // The machine is re-read after the removal so the Type check below sees
                        // the state the provider left.
                        if (!base.Reload(ref vmServerMachine))
                        {
                            // 管理サーバがすでに削除された場合、処理終了する
                            ThrowFailStatusException(Resource.DataRead_InformationNotFound, this.vmServerMachine.Name);                            
                        }
                        // Once the VMServer bit is gone from Type, the record only keeps the Lost
                        // bit cleared; for example ManagedSubStatus Lost|X becomes X.
                        if ((this.vmServerMachine.Type & MachineType.VMServer) != MachineType.VMServer)
                        {
                            // 仮想マシンサーバではないマシンの場合、Lostフラグを解除する。
                            Logger(DLevel.INFO, "the machine is not already virtual machine server. delete Lost flag.  Type = {0}, ManagedSubStatus = {1}",
                                this.vmServerMachine.Type.ToString(), this.vmServerMachine.ManagedSubStatus.ToString());
                            // Bitwise clear keeps every other sub-status bit unchanged.
                            this.vmServerMachine.ManagedSubStatus &= ~ManagedSubStatus.Lost; // Lost復旧
                            DataAccess.Machine.Update(this.vmServerMachine);
                        }
                    }
                    catch (ReserveResourceException)
                    {
                        // Rethrown so that a reservation raised inside the operation is also
                        // handled by the outer retry path.
                        throw;
                    }
                    catch (Exception exc)
                    {
                        // Any other failure is logged and reported as a status message, then
                        // swallowed; the loop breaks and Invoke returns without throwing.
                        Logger(DLevel.WARN, exc.GetType().Name);
                        this.Logger(DLevel.WARN, exc.Message);
                        // ロググループ作成
                        StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.DeleteVirtualMachineServer_Fail, VMOperationUtil.GetHostName(vmServerManager)), EventHistoryLevel.None, base.Progress));
                    }
                    // Reached after success or after a swallowed failure, so the operation runs at
                    // most once per Invoke.
                    break;
                }
                catch (ReserveResourceException)
                {
                    // Reached only on reservation conflicts; the loop sleeps one second and then
                    // tries again.
                    Logger(DLevel.WARN, "manager update failed because someone reserves it.");
                    System.Threading.Thread.Sleep(1000);
                }
                finally
                {
                    // Runs on every pass, including passes where LockResource itself threw.
                    this.LockTarget.UnlockResource(lockId);
                }
            }
        }

        /// <summary>
        /// 自身がPMサーバの場合、TopのManagerTypeを取得します。
        /// </summary>
        /// <param name="host">ホストのマシン機器モデル</param>
        /// <returns>自身がPMサーバの場合、TopのManagerType</returns>
        private ManagerType GetTopManagerType(Machine host)
        {
            // Reads the host's managers in a CMDB transaction and returns the first VMware or
            // XenServer type, or Unknown when neither is found.
            using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                try
                {
                    ConfigurationManagement.Dao.Manager dao = tran.GetDao<ConfigurationManagement.Dao.Manager>();
                    // Iteration order decides which type wins if both VMware and XenServer
                    // managers exist.
                    foreach (Manager find in dao.Enumerate(host))
                    {
                        if ((find.Type == ManagerType.VMware) || (find.Type == ManagerType.XenServer))
                        {
                            return find.Type;
                        }
                    }
                    return ManagerType.Unknown;
                }
                catch (Exception exc)
                {
                    // DB errors are logged and replaced by a FailStatusException naming the host,
                    // so callers see one failure type.
                    Logger(DLevel.ERROR, "DB error: " + exc.Message);
                    throw new FailStatusException(string.Format(Resource.Search_FailedToGetMachineInfo, host.Name));
                }
            }            
        }

        /// <summary>
        /// 仮想マシンサーバを検索して、マネージャ情報を取得します。
        /// </summary>
        private void ValidateManager()
        {
            // Fills the field that Lock and Invoke use afterwards.
            this.vmServerManager = DataAccess.Manager.Find(this.vmServerMachine);
            if (this.vmServerManager == null)
            {
                // 管理サーバがすでに削除された場合、処理終了する
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, this.vmServerMachine.Name);
            }

            this.Logger(DLevel.TRACE, "target.Type = {0}", this.vmServerManager.Type.ToString());
            // Unknown or XenServer top managers pass this check; VMware ones are rejected just
            // like an ESXi manager.
            ManagerType vmForepart = GetTopManagerType(this.vmServerMachine);
            if ((this.vmServerManager.Type == ManagerType.ESXi)
                || (vmForepart == ManagerType.VMware)) 
            {
                // ESX, ESXi
                ThrowFailStatusException(Resource.DeleteVirtualMachineServer_Fail, VMOperationUtil.GetHostName(this.vmServerManager));
            }
        }

        /// <summary>
        /// 機能部品が、NOP部品がどうか判定を行います。
        /// </summary>
        /// <returns></returns>
        bool IsSupport()
        {
            // Read before the machine null check, so a missing or non-bool flag fails here first.
            isForceRelease = (bool)base.PartsParams[ISFORCERELEASE];
            vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            if (vmServerMachine == null)
            {
                ThrowArgumentNullException(VMSERVERMACHINE);
            }

            // Replaces the parameter object with the current database record; a false result means
            // the machine no longer exists.
            if (!base.Reload(ref vmServerMachine))
            {
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, vmServerMachine.Name);
            }

            // With the flag false the part returns false and both Lock and Invoke exit after this
            // point.
            if (this.isForceRelease == false)
            {
                // 前段部品から呼ばれた時の挙動
                this.Logger(DLevel.INFO, "isForceRelease = false. Not running.");
                return false;
            }

            // 手動登録仮想マシンサーバ解除なので Configuration Management Databaseに手動登録の情報が格納されていなければ動かない。
            if ((vmServerMachine.Type & MachineType.VMServer) != MachineType.VMServer)
            {
                this.Logger(DLevel.INFO, "vmServerMachine is not virtual machine server. Not running.");
                return false;
            }

            // A machine already DeletePending or Lost is skipped instead of being unregistered
            // again.
            if (((vmServerMachine.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                || ((vmServerMachine.ManagedSubStatus & ManagedSubStatus.Lost) == ManagedSubStatus.Lost))
            {
                this.Logger(DLevel.INFO, "vmServerMachine is DeletePending or Lost.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 機能部品：ロック情報取得を行います。
        /// </summary>
        public override void Lock()
        {
            // When the part is a no-op, only the key-based targets from the constructor reach
            // base.Lock.
            if (!IsSupport())
            {
                return;
            }
            else
            {
                ValidateManager();

                // The manager is locked for delete by Identifier; Invoke separately locks its
                // ElementId.
                base.LockTarget.AddLockTargetId(this.vmServerManager.Identifier, LockAction.Delete, false);

                // A null result or a count of one or less means this is the last VM server in the
                // physical group, and only then are child VMs and templates checked and locked.
                PhysicalGroupCollection findPhysicalGroup = DataAccess.PhysicalGroup.Enumerate(this.vmServerMachine, PhysicalGroupType.PMServer);
                if ((findPhysicalGroup == null) || (findPhysicalGroup.Count <= 1))
                {
                    // 物理グループの最後のVMサーバを境に、物理グループ、VMサーバ機器、テンプレート機器が変更されるので、ロック
                    ASLockManager lockManager = ASLockManager.GetInstance();
                    // 前提条件：「物理グループの最後のVMサーバを切り離す前にVMサーバ配下の仮想マシンインベントリを削除する」ように、全体設定フロー依存タスクに設計されている。
                    foreach (Machine vmachine in DataAccess.Machine.Enumerate(this.vmServerManager))
                    {
                        // 仮想マシンインベントリが電源ONはロックが取れないのでエラー
                        if (vmachine.RunningStatus == RunningStatus.On)
                        {
                            // A powered-on VM fails the whole Lock before any further targets are
                            // added.
                            ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_VMExist, vmachine.Name, this.vmServerMachine.Name));
                        }

                        // 画面操作とのロック情報取得。
                        if (lockManager.LockCheck(this.JobId, vmachine.Identifier) == global::ZenvoNor.ActionSequence.ASLockManager.LockReturn.Success)
                        {
                            // Added only after LockCheck confirms that no other job holds the VM.
                            base.LockTarget.AddLockTargetId(vmachine.Identifier, LockAction.Delete, true);
                        }
                        else
                        {
                            ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_VMLock, vmachine.Name, this.vmServerMachine.Name));
                        }
                    }
                    
                    // Only scenarios with the Template bit are examined; other scenario types are
                    // ignored.
                    foreach (Scenario findScenario in DataAccess.Scenario.Enumerate(this.vmServerManager))
                    {
                        if ((findScenario.Type & ScenarioType.Template) == ScenarioType.Template)
                        {
                            if (VMOperationUtil.IsScenarioReleatedServerGroup(findScenario))
                            {
                                // "{0}" は "{1}" に関連があるため、この操作を実行できません。\r\nまず、仮想マシンサーバグループの構成から削除してください。
                                ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_TemplateExist, findScenario.ManagedName, this.vmServerMachine.Name));
                            }
                            // Rejects the template when it is still referenced by a server
                            // definition, as the check above does for server groups.
                            if (VMOperationUtil.IsScenarioReleatedServerDefiniton(findScenario))
                            {
                                // "{0}" は "{1}" に関連があるため、この操作を実行できません。\r\nまず、仮想マシンサーバグループの構成内容から削除してください。
                                ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_TemplateExist, findScenario.ManagedName, this.vmServerMachine.Name));
                            }
                            
                            // Step2:M人テンプレートの場合：全VMサーバ対象
                            // Step2：「物理グループの最後のVMサーバを切り離す際にVMサーバに請け負ったテンプレート配下のマスターVMが削除済みであるか」、パーツでチェックしてエラーにする。
                            VMScenarioCheck(findScenario);

                            // テンプレート操作（画面、リソース操作）とのロック情報取得。※ マスターVMの情報は表示上関係ないので関係ないが、
                            // テンプレートに対しては全体から１つしか使用できないので、全体的なテンプレートに対してのロック情報を取得しておく。
                            if (lockManager.LockCheck(this.JobId, findScenario.Identifier) == global::ZenvoNor.ActionSequence.ASLockManager.LockReturn.Success)
                            {
                                // Only reached after the group, definition and master VM checks
                                // pass and LockCheck succeeds.
                                base.LockTarget.AddLockTargetId(findScenario.Identifier, LockAction.Delete, true);
                            }
                            else
                            {
                                ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_TemplateLock, findScenario.ManagedName, this.vmServerMachine.Name));
                            }
                        }
                    }
                }
            }

            // Called on every path, including when IsSupport returned false.
            base.Lock();
        }

        /// <summary>
        /// マスターVMを持つScenarioの場合、相互関係のチェックを行います。
        /// </summary>
        /// <param name="template">チェックを行うScenario</param>
        private void VMScenarioCheck(Scenario template)
        {

            // Only MasterSet templates have a master VM, so every other template passes this check
            // without reading the database.
            if ((template.Type & ScenarioType.MasterSet) != ScenarioType.MasterSet)
            {
                // マスターVMを持たないScenarioの場合は何もしない
                return;
            }
            using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine dao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
                // A null result is allowed and only logged; any non-Managed status also passes.
                Machine masterVm = dao.GetMasterMachine(template);
                if (masterVm == null)
                {
                    // マスターVM取得できません。マスターVMが存在しないテンプレートの場合はあり得る。
                    this.Logger(DLevel.WARN, "MasterVM does not exist.");
                    return;
                }
                else if (masterVm.ManagedStatus == ManagedStatus.Managed)
                {
                    // 指定された仮想マシンサーバに請け負わせたテンプレート配下のマスターVMが削除されていない。
                    string msg = string.Format(Resource.DeleteVirtualMachineServer_CannotDelete_MasterVMManaged, this.vmServerMachine.Name, template.ManagedName);
                    ThrowFailOperationException(msg);
                }
            }
        }
    }

    #region バリエーション作成部品定義
    /// <summary>
    /// Carries only a message, passed to FailOperationException; the following classes in this
    /// region have the same shape and differ only by type, so callers can catch them separately.
    /// </summary>
    class InProcessException : FailOperationException
    {
        public InProcessException(string arg) : base(arg) { }
    }

    class FaultedException : FailOperationException
    {
        public FaultedException(string arg) : base(arg) { }
    }

    class MaintenanceException : FailOperationException
    {
        public MaintenanceException(string arg) : base(arg) { }
    }

    class DedicatedException : FailOperationException
    {
        public DedicatedException(string arg) : base(arg) { }
    }

    class ManagedException : FailOperationException
    {
        public ManagedException(string arg) : base(arg) { }
    }

    class PowerOnException : FailOperationException
    {
        public PowerOnException(string arg) : base(arg) { }
    }

    class PowerOffException : FailOperationException
    {
        public PowerOffException(string arg) : base(arg) { }
    }

    class AbortException : FailOperationException
    {
        public AbortException(string arg) : base(arg) { }
    }
    #endregion

}
