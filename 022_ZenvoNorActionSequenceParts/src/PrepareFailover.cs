/*
 * Part that moves virtual-server management from a source machine to a target machine during
 * failover preparation. The constructor declares the two machine parameters and marks the source
 * for an update lock. Lock additionally locks the target, and Invoke releases that target lock in
 * its finally. Invoke reloads both machines and runs the DisableVMServer operation for the source
 * manager. Only when a target is given does it also run ReplaceVMServer from the source manager to
 * the target manager.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 物理マシンのフェールオーバー準備を行うクラスです。
    /// </summary>
    public class PrepareFailover : PartBase
    {

        /// <summary>
        /// 移動元物理マシンのキー <c>SourceMachine</c> を表す文字列です。このフィールドは定数です。
        /// </summary>
        public const string keySourceMachine = "SourceMachine";

        /// <summary>
        /// 移動先物理マシンのキー <c>TargetMachine</c> を表す文字列です。このフィールドは定数です。
        /// </summary>
        public const string keyTargetMachine = "TargetMachine";

        /// <summary>
        /// Filled from PartsParams in ValidateParameter and then replaced by the reloaded model.
        /// </summary>
        ZenvoNor.Model.Machine sourceMachine;
        /// <summary>
        /// Assigned first in Lock and later overwritten by the reloaded model in ValidateParameter;
        /// the finally in Invoke unlocks by its Identifier.
        /// </summary>
        ZenvoNor.Model.Machine targetMachine;

        #region constructor
        /// <summary>
        /// <see cref="PrepareFailover"/> クラスのインスタンスを初期化します。
        /// </summary>
        public PrepareFailover()
        {
            //Parameterのセット
            ParamKeyList.Add(new KeyValuePair<string, Type>(keySourceMachine, typeof(Model.Machine)));
            // The target entry may be null, which means there is no target and only the source is
            // processed.
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetMachine, typeof(Model.Machine)));

            //ロック対象のセット
            LockTarget.AddLockTargetKey(keySourceMachine, ASLockManager.LockAction.Update, true);

            //パーツ名のセット
            PartsDescription = Resource.PrepareFailover_PartsDescription;
        }
        #endregion

        #region Override
        /// <summary>
        /// ユニットの処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            try
            {
                // Must run first, because it fills sourceMachine and targetMachine, which every
                // later step reads.
                ValidateParameter();

                // 移動元物理マシン/Managerの取得
                ZenvoNor.Model.Manager sourceManager = DataAccess.Manager.Find(sourceMachine);
                // A source without a manager is reported through ThrowFailOperationException, with
                // the machine name.
                if (sourceManager == null)
                {
                    ThrowFailOperationException(string.Format(Resource.PrepareFailover_InvalidMachine, sourceMachine.Name));
                }

                // 移動元仮想サーバ関連Managerの無効化
                TryOperation(OperationFactory.DisableVMServer(sourceManager));

                if (targetMachine == null)
                {
                    // フェールオーバー設定削除
                    return;
                }

                // 移動先物理マシン/Managerの取得
                ZenvoNor.Model.Manager targetManager = DataAccess.Manager.Find(targetMachine);
                if (targetManager == null)
                {
                    ThrowFailOperationException(string.Format(Resource.PrepareFailover_InvalidMachine, targetMachine.Name));
                }

                // 移動先仮想サーバ関連Managerと管理サーバとの紐付け
                TryOperation(OperationFactory.ReplaceVMServer(sourceManager, targetManager));
            }
            finally
            {
                // Pairs with LockResource in Lock, and runs even when validation or an operation
                // fails.
                if (targetMachine != null)
                {
                    LockTarget.UnlockResource(targetMachine.Identifier);
                }
            }
        }

        /// <summary>
        /// ユニットの開始時にリソースをロックします。
        /// </summary>
        public override void Lock()
        {
            base.Lock();

            // Read straight from the parameters, because locking happens at unit start before
            // Invoke validates them; a missing target skips the lock.
            targetMachine = PartsParams[keyTargetMachine] as Model.Machine;
            // 同時操作にならないように移動してきたマシンをロック
            if (targetMachine != null)
            {
                try
                {
                    LockTarget.LockResource(targetMachine.Identifier, ASLockManager.LockAction.Update, true);
                }
                catch (ReserveResourceException rre)
                {
                    // A ReserveResourceException means the target is already reserved; it is
                    // logged and rethrown as a LockResourceException that keeps the original as
                    // its inner exception.
                    Logger(DLevel.ERROR, "target machine was already locked. (machine={0}, id={1})", targetMachine.Name, targetMachine.Identifier);
                    throw new LockResourceException("ReserveDataBase error.", rre);
                }
            }
        }
        #endregion

        private void TryOperation(ZenvoNor.Provider.IOperation operation)
        {
            // A null operation is skipped as nothing to do.
            if (operation == null) { return; }

            try
            {
                // IOperation を実行する
                Operation = operation;
                // The operation is stored in the part's Operation property, and ProviderOperation
                // then runs it with this part as owner.
                ProviderOperation opUnit = new ProviderOperation(this);
                opUnit.InvokeOperation<IOperation>(Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.WARNING, ex.GetType().Name, ex.Message);

                // Sets the failure description for the part; the bare throw that follows keeps the
                // original stack.
                StatusDescription = Resource.PrepareFailover_Failed;

                throw;
            }
        }

        private void ValidateParameter()
        {
            sourceMachine = PartsParams[keySourceMachine] as Model.Machine;
            // Rejects a missing or wrongly typed parameter, since as yields null for either.
            if (sourceMachine == null) ThrowArgumentException(Resource.Part_MachineInfo);
            // Reloads the machine from configuration data, so later steps use current values; a
            // null or empty-Guid result is rejected as well.
            sourceMachine = VMOperationUtil.RefreshModel<Model.Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(sourceMachine);
            if (sourceMachine == null || sourceMachine.Identifier == Guid.Empty) ThrowArgumentException(Resource.Part_MachineInfo);

            targetMachine = PartsParams[keyTargetMachine] as Model.Machine;
            // The target is optional; when it is given, it gets the same reload and checks.
            if (targetMachine != null)
            {
                targetMachine = VMOperationUtil.RefreshModel<Model.Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(targetMachine);
                if (targetMachine == null || targetMachine.Identifier == Guid.Empty) ThrowArgumentException(Resource.Part_MachineInfo);
            }
        }
    }
}
