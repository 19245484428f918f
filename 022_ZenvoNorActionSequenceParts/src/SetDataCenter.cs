/*
 * Reconfigures a datacenter physical group through a provider operation. Lock validates the
 * parameter, then takes update locks on the group's machines, on the manager of each machine, and
 * on every powered-on machine under those managers. Invoke validates again, builds the
 * ModifyDatacenter operation, and runs it. On failure it sets a status message naming the
 * datacenter and rethrows.
 */
using System;
using LockAction = ZenvoNor.ActionSequence.ASLockManager.LockAction;
using ZenvoNor.Provider;

using ZenvoNor.Model;
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// データセンターの再設定を行います。
    /// <para>パラメータ</para>
    /// <list type="bullet">
    /// <item><description>datacenter(管理サーバ):    データセンターの物理グループ。</description></item>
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
    ///  <Part name="SetDatacenter">
    ///   <Param name="datacenter" type="PhysicalGroup" use="$InputPhysicalGroup002" />
    ///  </Part>
    /// </code>
    /// </example>
    /// 
    [AccessibleAttribute]
    public class SetDataCenter : PartBase
    {
        /// <summary>
        /// Parameter key, shared by the parameter list, the description table and the lock key.
        /// </summary>
        private const string DATACENTER = "datacenter";
        private Model.PhysicalGroup datacenter;

        /// <summary>
        /// 機能部品：コンストラクタ
        /// </summary>
        public SetDataCenter()
        {
            base.PartsDescription = global::ZenvoNor.ActionSequence.Resource.SetDataCenter_PartsDescription;
            base.PartsParamsDescription.Add(DATACENTER, new ParamsDescription(global::ZenvoNor.ActionSequence.Resource.SetDataCenter_Param_DATACENTER));

            base.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(DATACENTER, typeof(Model.PhysicalGroup)));

            // The group itself only needs a read lock; its child resources get update locks in
            // Lock.
            base.LockTarget.AddLockTargetKey(DATACENTER, LockAction.Read, true);

            // 全体設定イベントログ。
            this.EventStart   = 0xCB0;
            this.EventEnd     = 0xCB1;
            this.EventCancel  = 0xCB2;
            this.EventError   = 0xCB3;
        }

        /// <summary>
        /// パラメータの存在チェックを行います。
        /// </summary>
        private void ValidateParameter()
        {
            // Called from both Lock and Invoke, so the field is set whichever runs first.
            datacenter = this.PartsParams[DATACENTER] as Model.PhysicalGroup;
            if (datacenter == null)
            {
                // データセンター情報が存在しない
                ThrowArgumentException(global::ZenvoNor.ActionSequence.Resource.Part_DatacenterInfo);
            }
        }

        /// <summary>
        /// 機能部品：実行要求を行います。
        /// </summary>
        public override void Invoke()
        {
            this.ValidateParameter();
            // A null operation means the provider does not support this datacenter.
            this.Operation = OperationFactory.ModifyDatacenter(datacenter);
            if (Operation == null)
            {
                // 未サポートのため処理終了する
                ThrowNotSupportedException(global::ZenvoNor.ActionSequence.Resource.SetDataCenter_NotSupport);
            }

            try
            {
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(this.Operation);
            }
            catch (Exception exc)
            {
                this.Logger(DLevel.WARN, exc.GetType().Name);
                this.Logger(DLevel.WARN, exc.Message);
                // "データセンター {0} の設定に失敗しました。";
                this.StatusDescription = string.Format(global::ZenvoNor.ActionSequence.Resource.SetDataCenter_Fail, datacenter.Name);
                // Rethrown after the status text is set, so the failure still ends the part.
                throw;
            }
        }

        /// <summary>
        /// 機能部品：ロック情報取得を行います。
        /// </summary>
        public override void Lock()
        {
            // Adds the id-based targets before base.Lock acquires them together with the read lock
            // on the group.
            this.LockAllResourceUnderSetDataCenter();

            base.Lock();
        }

        private void LockAllResourceUnderSetDataCenter()
        {
            this.ValidateParameter();
            // Enumerated once and reused by both loops, so the manager lookup sees the same
            // machines that were locked.
            MachineCollection childMachines = DataAccess.Machine.Enumerate(datacenter);
            foreach (Machine machine in childMachines)
            {
                this.LockTarget.AddLockTargetId(machine.Identifier, LockAction.Update, true);
            }

            ManagerCollection managerRelations = new ManagerCollection();
            foreach (Machine machine in childMachines)
            {
                // Machines without a manager are skipped; a manager shared by several machines is
                // added once per machine.
                Manager manager = DataAccess.Manager.Find(machine);
                if (manager != null)
                {
                    managerRelations.Add(manager);
                    this.LockTarget.AddLockTargetId(manager.Identifier, LockAction.Update, true);
                }
            }

            // 物理グループ配下に配置されているすべてのマシンにロック権が必要
            foreach (Manager manager in managerRelations)
            {
                // Only powered-on machines under each manager are locked; those in any other state
                // are left unlocked.
                foreach (Machine machine in DataAccess.Machine.Enumerate(manager))
                {
                    // 配下のVMもロックしておく。
                    if (machine.RunningStatus == RunningStatus.On)
                    {
                        this.LockTarget.AddLockTargetId(machine.Identifier, LockAction.Update, true);
                    }
                }
            }
        }
    }
}
