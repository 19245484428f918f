/*
 * Marks a hardware machine and the machine paired with it as Faulted in the CMDB. Lock looks up
 * the pair and keeps it in relationMachine: a logical machine needs its physical machine, while a
 * physical machine may have a logical one. Invoke rereads both machines and sets HardwareStatus to
 * Faulted on both in one transaction. It then returns the machine as the Part's Machine value,
 * updates the related VM server status and writes a fault log entry for each machine.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using LockAction = ZenvoNor.ActionSequence.ASLockManager.LockAction;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 指定したハードウェア装置の障害を登録する部品
    /// </summary>
    [Accessible]
    public class SetFaultedStatus : PartBase
    {
        /// <summary>
        /// 引数名　ハードウェア装置
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// 障害HW装置に関連付いている情報
        /// </summary>
        private Machine relationMachine = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public SetFaultedStatus()
        {
            // 部品説明文をセット
            PartsDescription = Resource.SetFaultedStatus_PartsDescription;

            // 部品で使われるパラメータ説明をセット
            PartsParamsDescription.Add(SetFaultedStatus.MACHINE, new PartBase.ParamsDescription(Resource.SetFaultedStatus_ParamDescription_Machine, true));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SetFaultedStatus.MACHINE, typeof(Machine)));
            LockTarget.AddLockTargetKey(SetFaultedStatus.MACHINE, LockAction.ReadAndUpdate, true);
            EventStart = 3260;
            EventEnd = 3261;
            EventCancel = 3262;
            EventError = 3263;
        }

        /// <summary>
        /// Lock用処理。
        /// </summary>
        public override void Lock()
        {
            // A missing or non-Machine parameter skips the pair lookup here; Invoke then raises
            // the argument error.
            Machine machine = PartsParams[SetFaultedStatus.MACHINE] as Machine;
            if (machine != null)
            {
                // A logical machine without a physical machine fails the Part in Lock, before
                // base.Lock() runs. A physical machine with no logical machine keeps only the
                // Machine key lock.
                if ((machine.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
                {
                    // 障害HW装置の物理HW装置を取得する
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // This lookup only reads, in a short transaction that is never committed.
                        Dao.Machine dao = transaction.GetDao<Dao.Machine>();

                        this.relationMachine = dao.ReadPhysical(machine);
                    }

                    // 取得できない場合は異常終了
                    if (this.relationMachine == null)
                    {
                        ThrowFailStatusException(Resource.Search_FaildToGetPSFromLS);
                    }

                    // 排他
                    LockTarget.AddLockTargetId(this.relationMachine.Identifier, LockAction.ReadAndUpdate, true);
                }
                else
                {
                    // 障害PH装置の論理HW装置を取得する
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        Dao.Machine dao = transaction.GetDao<Dao.Machine>();
                        this.relationMachine = dao.ReadLogical(machine);
                    }

                    // 論理HW装置が取得できた場合
                    if (this.relationMachine != null)
                    {
                        LockTarget.AddLockTargetId(this.relationMachine.Identifier, LockAction.ReadAndUpdate, true);
                    }
                }
            }

            // アクションの登録
            base.Lock();
        }

        /// <summary>
        /// Invoke用処理。
        /// </summary>
        public override void Invoke()
        {
            // 引数の確認
            Machine machine = PartsParams[SetFaultedStatus.MACHINE] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(SetFaultedStatus.MACHINE);
            }

            // 現在の最新情報の取得
            machine = DataAccess.Machine.Read(machine.Identifier);
            // The record is reread by Identifier so the update starts from current data; a machine
            // no longer found fails the operation.
            if (machine == null)
            {
                ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
            }

            // 関連情報も最新情報を取得する
            if (this.relationMachine != null)
            {
                // relationMachine is set only in Lock; if Lock found none, only the given machine
                // is changed and logged.
                this.relationMachine = DataAccess.Machine.Read(this.relationMachine.Identifier);
            }

            // The return value is the freshly read machine, set before the update, and the same
            // object then receives the Faulted status.
            this.SetReturnValue(MACHINE, machine);

            // CMDBの更新
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Both machine updates share this transaction and take effect together with the
                // Commit below.
                Dao.Machine dao = transaction.GetDao<Dao.Machine>();

                // ハードウェア装置の更新
                machine.HardwareStatus = HardwareStatus.Faulted;
                dao.Update(machine);

                // 関連情報の更新
                if (this.relationMachine != null)
                {
                    this.relationMachine.HardwareStatus = HardwareStatus.Faulted;
                    dao.Update(this.relationMachine);
                }

                transaction.Commit();
            }

            // 管理対象VMの場合、対応するVMServerを故障にする
            UpdateManagedVmVMServerStatus(machine, relationMachine);

            // ログ情報の作成
            MachineLogTargetEventArgs targetEventArgs = new MachineLogTargetEventArgs(machine, StatusType.Fault);
            CreateDescriptionLogTarget(this, targetEventArgs);

            // A second fault log entry is written for the related machine when one exists.
            if (this.relationMachine != null)
            {
                MachineLogTargetEventArgs targetEventArgsRelation = new MachineLogTargetEventArgs(this.relationMachine, StatusType.Fault);
                CreateDescriptionLogTarget(this, targetEventArgsRelation);
            }
        }
    }
}
