/*
 * Sets or clears maintenance on a machine and its paired machine, combining the requested owner
 * flags with the ones already recorded. Invoke reads the current machine and computes a new
 * MaintenanceOwner value from MachineStatusMode and the MaintenanceOwnerSpec array. It calls the
 * maintenance provider only when bits other than User change. The User bit is then applied
 * directly, the paired physical or logical machine is read, and event-policy state is reset to
 * Normal where the conditions hold. Both machines are written back through DataAccess, and the
 * machine is returned as the Machine value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    public class SetMaintenanceStatus : PartBase
    {
        #region 定数

        /// <summary>
        /// 引数名　対象のハードウェア装置
        /// </summary>
        public const string MACHINE = "Machine";

        /// <summary>
        /// 引数名　ハードウェア装置にステータスセットモード
        /// </summary>
        public const string MACHINESTATUSMODE = "MachineStatusMode";

        /// <summary>
        /// 引数名　保守メンテナンス情報
        /// </summary>
        public const string MAINTENANCEOWNER = "MaintenanceOwner";

        /// <summary>
        /// 引数名　ディスク移行オプション情報
        /// </summary>
        public const string DISKMOVEOPTION = "DiskMoveOption";

        #endregion

        #region フィールド

        /// <summary>
        /// 障害HW装置に関連付いている情報
        /// </summary>
        private Machine relationMachine = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Constructor
        /// </summary>
        public SetMaintenanceStatus()
        {
            // 部品説明文をセット
            PartsDescription = Resource.SetMaintenanceStatus_PartsDescription;

            // 部品で使われるパラメータ説明をセット
            PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_Machine, true));
            PartsParamsDescription.Add(MACHINESTATUSMODE, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_MachineStatusMode, true));
            PartsParamsDescription.Add(MAINTENANCEOWNER, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_MaintenanceOnwer, true));
            PartsParamsDescription.Add(DISKMOVEOPTION, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_DiskMoveOption, true));

            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINESTATUSMODE, typeof(MachineStatusMode)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MAINTENANCEOWNER, typeof(MaintenanceOwnerSpec[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(DISKMOVEOPTION, typeof(DiskMoveOption)));

            LockTarget.AddLockTargetKey(MACHINE, LockAction.ReadAndUpdate, true);
            EventStart = 3272;
            EventEnd = 3273;
            EventCancel = 3274;
            EventError = 3275;
        }
        #endregion

        #region プロパティ

        /// <summary>
        ///  対象のハードウェア装置
        /// </summary>
        public Machine Machine
        {
            // These properties cast directly, so a parameter of another type throws
            // InvalidCastException; a null Machine passes the cast and is rejected in Invoke.
            get { return (Machine)PartsParams[MACHINE]; }
        }

        /// <summary>
        /// ハードウェア装置にステータスセットモード
        /// </summary>
        public MachineStatusMode Mode
        {
            get { return (MachineStatusMode)PartsParams[MACHINESTATUSMODE]; }
        }

        /// <summary>
        /// 保守メンテナンス情報
        /// </summary>
        public MaintenanceOwnerSpec[] Owner
        {
            get { return (MaintenanceOwnerSpec[])PartsParams[MAINTENANCEOWNER]; }
        }

        /// <summary>
        /// ディスク移行オプション情報
        /// </summary>
        public DiskMoveOption MoveOption
        {
            get { return (DiskMoveOption)PartsParams[DISKMOVEOPTION]; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Invoke用処理。
        /// </summary>
        public override void Invoke()
        {
            // 引数の確認
            if (Machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            // プロビジョニングシステムが認識しているCMDB情報を取得
            Machine machine = DataAccess.Machine.Read(Machine.Identifier);
            // The record read by Identifier replaces the parameter object for every later step; a
            // machine that is not found fails the operation.
            if (machine == null)
            {
                ThrowFailOperationException(string.Format(CultureInfo.InvariantCulture, Resource.DataRead_InformationNotFound, MACHINE));
            }

            // 指定したステータスと現在のステータスを加味した保守メンテナンス情報の生成
            MaintenanceOwner owner = machine.MaintenanceOwner;
            // In any mode other than Replace each spec adds or removes its owner bits from the current
            // value; in Replace mode the first spec's owner replaces the value as a whole.
            if (Mode != MachineStatusMode.Replace)
            {
                // Specs apply in array order, so a later spec can undo an earlier one. Example
                // with flags A, B and User: current A|User, then spec {Set, B} gives A|B|User,
                // then spec {not Set, A} gives B|User.
                foreach (MaintenanceOwnerSpec spec in Owner)
                {
                    if (spec.Set)
                    {
                        owner = owner | spec.Owner;
                    }
                    else
                    {
                        owner = owner & ~spec.Owner;
                    }
                }
            }
            else
            {
                // Replace mode reads only the first spec's Owner; its Set flag and any later specs
                // are not consulted.
                owner = Owner[0].Owner;
            }

            #region プロバイダの実施

            //装置のメンテナンス状態を変更
            if ((owner & ~MaintenanceOwner.User) != (machine.MaintenanceOwner & ~MaintenanceOwner.User))
            {
                // The provider gets the owner value without the User bit, plus the disk move
                // option. After it runs, machine is taken from the ISetMaintenanceStatus
                // operation, so later steps work on the provider's machine.
                Operation = OperationFactory.SetMaintenanceStatus(machine, owner & ~MaintenanceOwner.User, MoveOption);
                if (Operation == null)
                {
                    ThrowNotSupportedException(Resource.SetMaintenanceStatus_NotSupport);
                }

                // プロバイダの呼出し
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);

                // OperationUnitから通知された装置情報を保持する
                machine = (Operation as ISetMaintenanceStatus).Machine;
            }

            #endregion

            // CMDBへ指定した情報での保守メンテナンス情報の再更新
            bool isMaintenanceSet = (owner & MaintenanceOwner.User) == MaintenanceOwner.User;
            // The User bit is changed on the object in memory only; it is stored by
            // DataAccess.Machine.Update further down.
            if (isMaintenanceSet)
            {
                machine.SetMaintenance(MaintenanceOwner.User);
            }
            else
            {
                machine.UnSetMaintenance(MaintenanceOwner.User);
            }
            // 最新の情報をCMDB上から取得し直し
            if ((machine.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
            {
                // For a logical machine the physical machine must exist, or the Part fails even
                // though the provider may already have run. For a physical machine, a missing
                // logical machine only skips the related update.
                using (Transaction cmdbtran = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine dao = cmdbtran.GetDao<Dao.Machine>();

                    this.relationMachine = dao.ReadPhysical(machine);
                }

                // 取得できない場合は終了
                if (this.relationMachine == null)
                {
                    ThrowFailStatusException(Resource.Search_FaildToGetPSFromLS);
                }
            }
            else
            {
                // 障害PH装置の論理HW装置を取得する
                using (Transaction cmdbtran = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine dao = cmdbtran.GetDao<Dao.Machine>();
                    this.relationMachine = dao.ReadLogical(machine);
                }
            }

            // 障害情報をクリアする。
            if (machine.RunningStatus == RunningStatus.Operational &&
                machine.MaintenanceStatus == MaintenanceStatus.Set &&
                machine.EventPolicyStatus != EventPolicyStatus.Isolated)
            {
                // Event-policy status is reset to Normal only for an operational machine that is
                // now in maintenance and not Isolated; an Isolated status is kept.
                machine.EventPolicyStatus = EventPolicyStatus.Normal;
            }

            // The primary machine is written first, and the related machine gets its own separate
            // DataAccess update afterwards.
            DataAccess.Machine.Update(machine);

            // 関連情報の更新
            if (this.relationMachine != null)
            {
                // The related machine gets the same User bit change and the same event-policy
                // reset rule, but no provider call for the non-User bits.
                if (isMaintenanceSet)
                {
                    this.relationMachine.SetMaintenance(MaintenanceOwner.User);
                }
                else
                {
                    this.relationMachine.UnSetMaintenance(MaintenanceOwner.User);
                }

                // 障害情報をクリアする。
                if (this.relationMachine.RunningStatus == RunningStatus.Operational &&
                    this.relationMachine.MaintenanceStatus == MaintenanceStatus.Set &&
                    this.relationMachine.EventPolicyStatus != EventPolicyStatus.Isolated)
                {
                    this.relationMachine.EventPolicyStatus = EventPolicyStatus.Normal;
                }

                DataAccess.Machine.Update(this.relationMachine);
            }

            // パーツの戻り値を設定する
            SetReturnValue(MACHINE, machine);
        }
        #endregion
    }
}
