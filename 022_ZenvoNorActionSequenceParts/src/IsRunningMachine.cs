/*
 * Fails the action sequence when the given machine is in use. Lock adds the machine to the
 * write-lock targets before calling base.Lock. Invoke then takes that lock in a loop that retries
 * every 2 seconds, rereads the machine, returns it, and fails if DataAccess reports it as running.
 * A missing Machine parameter skips lock registration in Lock and ends Invoke normally with
 * nothing returned.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using System.Threading;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 指定Machineが使用状態の是非を確認する
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class IsRunningMachine : PartBase
    {
        #region ＊＊＊＊＊ 定数定義 ＊＊＊＊＊

        /// <summary>
        /// Machine情報操作の際取得するパラメタのキー
        /// </summary>
        private const string MACHINE = "Machine";

        #endregion

        #region ＊＊＊＊＊ コンストラクタ ＊＊＊＊＊
        /// <summary>
        /// 指定Machineが使用中かを確認するASパーツを生成する
        /// </summary>
        public IsRunningMachine()
        {
            // ASパーツ説明文言を設定
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.IsRunningMachine_PartsDescription;

            // パーツ入力キー定義
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
        }

        #endregion

        #region ＊＊＊＊＊ メソッド  ＊＊＊＊＊

        /// <summary>
        /// 指定Machineが使用中であるかチェックを行う
        /// </summary>
        public override void Invoke()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                Logger(DLevel.INFO, "Since a machine data is null, a normal end is carried out.");
                // No lock is taken and no return value is set on this path.
                return;
            }

            // This loop has no retry limit. Besides success, only cancellation or an exception
            // other than ReserveResourceException ends it.
            while (true)
            {
                if (IsCanceled)
                {
                    ThrowCancelException();
                }

                try
                {
                    // 処理における排他
                    LockTarget.LockResource(machine.Identifier, ASLockManager.LockAction.Write, true);

                    // 排他できたら抜ける
                    break;
                }
                catch (ReserveResourceException)
                {
                    PartsLog.Logger(this.JobId, DLevel.WARN, "It will be retried after 2 seconds.");
                    // The thread blocks for two seconds before retrying, so cancellation is
                    // noticed at most one wait later.
                    Thread.Sleep(2000);
                }
            }

            // The machine is read only after the write lock is held, so the running check sees the
            // current record.
            machine = ZenvoNor.DataAccess.Machine.Read(machine.Identifier);
            if (machine == null)
            {
                ThrowFailStatusException(
                    Resource.DataRead_InformationNotFound,
                    MACHINE);
            }
            // The machine is returned before the running check, so it is set even when the check
            // fails.
            SetReturnValue(MACHINE, machine);

            // A running machine fails the part; otherwise the part ends normally with the
            // refreshed machine returned.
            if (ZenvoNor.DataAccess.Machine.IsRunning(machine) == true)
            {
                ThrowFailOperationException(Resource.IsRunningMachine_Running);
            }
        }

        /// <summary>
        /// 利用排他を記録する
        /// </summary>
        /// <exception cref="ReserveResourceException">排他取得に失敗した時</exception>
        public override void Lock()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine != null)
            {
                // The identifier is registered only when the parameter is a Machine; a null
                // machine leaves the lock set unchanged.
                LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.Write, true);
            }

            // base.Lock is called after the machine ID is added, so the registration is in place
            // when it runs.
            base.Lock();
        }
        #endregion
    }
}
