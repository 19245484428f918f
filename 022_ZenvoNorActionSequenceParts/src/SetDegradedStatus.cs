/*
 * Marks a machine's HardwareStatus as Degraded, together with its linked physical or logical
 * machine. Lock must run before Invoke on the same instance because it stores the linked machine
 * in relationMachine and sets checkFlag. Invoke writes both statuses in one transaction and
 * refreshes VM server status. If the earlier statuses were already Normal or Degraded, it just
 * logs. Otherwise it confirms the license on the logical side, and on failure it restores both
 * earlier statuses and rethrows.
 */
using LockAction = ZenvoNor.ActionSequence.ASLockManager.LockAction;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 設定状態を「劣化」に変更します。
    /// <para>パラメータ</para>
    /// <list type="bullet">
    /// <item><description>Machine(管理サーバ): 設定状態を「劣化」に変更する対象機器モデル。</description></item>
    /// </list>
    /// <para>制限事項</para>
    /// <list type="bullet">
    /// <item><description>－</description></item>
    /// </list>
    /// <para>入出力</para>
    /// <para>なし</para>
    /// </summary>
    /// <example>
    /// <code>
    ///  <Part name="SetDegradedStatus">
    ///   <Param name="Machine" type="Machine" use="$OutputMachine002" />
    ///  </Part>
    /// </code>
    /// </example>
    [AccessibleAttribute]
    public class SetDegradedStatus : PartBase
    {
        private const string MACHINE = "Machine";
        /// <summary>
        /// Filled only by Lock: the physical machine when the parameter is logical, the logical
        /// machine when it is physical, or null when no physical machine has a logical one.
        /// </summary>
        private Machine relationMachine = null;
        /// <summary>
        /// True only when the parameter is physical and a logical machine was found, which directs
        /// the license check to relationMachine.
        /// </summary>
        private bool checkFlag = false;
        /// <summary>
        /// 機能部品：コンストラクタ
        /// </summary>
        public SetDegradedStatus()
        {
            base.PartsDescription = global::ZenvoNor.ActionSequence.Resource.SetDegradedStatus_PartsDescription;
            base.PartsParamsDescription.Add(MACHINE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.SetDegradedStatus_ParamDescription_Machine, true));

            base.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(MACHINE, typeof(Model.Machine)));

            // Invoke writes the target machine's HardwareStatus, so it is locked for update.
            base.LockTarget.AddLockTargetKey(MACHINE, LockAction.Update, true);

            // 全体設定イベントログ。
            this.EventStart = 0xCB4;
            this.EventEnd = 0xCB5;
            this.EventCancel = 0xCB6;
            this.EventError = 0xCB7;
        }

        /// <summary>
        /// 機能部品：ロック情報取得を行います。
        /// </summary>
        public override void Lock()
        {
            // A null parameter adds no extra targets here; Invoke reports the missing argument
            // later.
            var machine = this.PartsParams[MACHINE] as Machine;
            if (machine != null)
            {
                if ((machine.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
                {
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ZenvoNor.ConfigurationManagement.Dao.Machine dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                        // A logical machine must have a physical one, so a null result fails the
                        // Lock.
                        this.relationMachine = dao.ReadPhysical(machine);
                    }
                    if (this.relationMachine == null)
                    {
                        // 物理マシンへの参照が取得できないため処理終了する
                        ThrowFailStatusException(Resource.Search_FaildToGetPSFromLS);
                    }
                    base.LockTarget.AddLockTargetId(this.relationMachine.Identifier, LockAction.Update, true);
                }
                else  // 物理マシンの場合、論理マシン(仮想マシンの場合)のを探してロック。
                {
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ZenvoNor.ConfigurationManagement.Dao.Machine dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                        // A null result is allowed here; relationMachine then stays null and
                        // Invoke updates only the parameter machine.
                        this.relationMachine = dao.ReadLogical(machine);
                    }
                    if (this.relationMachine != null)
                    {
                        base.LockTarget.AddLockTargetId(this.relationMachine.Identifier, LockAction.Update, true);
                        checkFlag = true;
                    }
                    // 論理マシンがない場合ケースも実際は存在する。IOP機器モデルがメンテナンスの場合がある。
                }
            }
            // Acquires the key-based lock on the parameter machine together with any related
            // machine added above.
            base.Lock();
        }

        /// <summary>
        /// 機能部品：実行要求を行います。
        /// </summary>
        public override void Invoke()
        {
            Machine findMachine = this.PartsParams[MACHINE] as Machine;
            if (findMachine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            // Re-read by Identifier so that the status write starts from the current record.
            findMachine = DataAccess.Machine.Read(findMachine.Identifier);
            if (findMachine == null)
            {
                ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
            }

            // The returned object is the same instance whose status is changed below.
            this.SetReturnValue(MACHINE, findMachine);

            HardwareStatus preState = findMachine.HardwareStatus;
            findMachine.HardwareStatus = HardwareStatus.Degraded;
            // Unknown is only a placeholder; it is compared below only when relationMachine is
            // non-null, in which case it has been overwritten.
            HardwareStatus relePreState = HardwareStatus.Unknown;
            // Both updates commit together, so the pair is never left half degraded by this step.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                dao.Update(findMachine);
                if (this.relationMachine != null)
                {
                    relePreState = this.relationMachine.HardwareStatus;
                    this.relationMachine.HardwareStatus = HardwareStatus.Degraded;
                    dao.Update(this.relationMachine);
                }
                tran.Commit();
            }
            base.UpdateManagedVmVMServerStatus(findMachine, relationMachine);
            // Example: a machine that was Normal with no related machine logs and returns; one
            // that was Normal with a related machine that was Failed falls through to the license
            // check.
            if ((preState == HardwareStatus.Normal) ||
                (preState == HardwareStatus.Degraded))
            {
                if (this.relationMachine == null)
                {
                    WriteOperationTargetLog(findMachine);
                    return;
                }
                if ((relePreState == HardwareStatus.Normal) ||
                    (relePreState == HardwareStatus.Degraded))
                {
                    WriteOperationTargetLog(findMachine);
                    return;
                }
            }
            try
            {
                // In both branches the license is confirmed on the logical machine: the parameter
                // itself when it is logical, otherwise the related logical machine.
                if (!checkFlag)
                {
                    LicenseUtility.Confirm(this, findMachine);
                }
                else
                {
                    LicenseUtility.Confirm(this, this.relationMachine);
                }
            }
            catch (System.Exception exp)
            {
                Logger(DLevel.ERROR, exp.GetType().Name);
                Logger(DLevel.ERROR, exp.Message);
                // Restores the statuses captured before the write, again in a single transaction.
                findMachine.HardwareStatus = preState;
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    dao.Update(findMachine);
                    if (this.relationMachine != null)
                    {
                        this.relationMachine.HardwareStatus = relePreState;
                        dao.Update(this.relationMachine);
                    }
                    tran.Commit();
                }
                base.UpdateManagedVmVMServerStatus(findMachine, relationMachine);
                // Rethrown after rollback and the status refresh, so the part still fails.
                throw;
            }
            WriteOperationTargetLog(findMachine);
        }

        /// <summary>
        /// Records the machine, and the related machine when present, as Recovered targets in the
        /// description log.
        /// </summary>
        private void WriteOperationTargetLog(Machine machine)
        {
            MachineLogTargetEventArgs target = new MachineLogTargetEventArgs(machine, StatusType.Recovered);
            base.CreateDescriptionLogTarget(this, target);
            if (this.relationMachine != null)
            {
                MachineLogTargetEventArgs relationTarget = new MachineLogTargetEventArgs(this.relationMachine, StatusType.Recovered);
                base.CreateDescriptionLogTarget(this, relationTarget);
            }
        }
    }
}
