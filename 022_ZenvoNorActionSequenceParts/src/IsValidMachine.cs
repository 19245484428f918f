/*
 * Checks that a machine fits a server group under one of three modes: Managed, Pool or Group. Lock
 * registers write locks on both the group and the machine. Invoke locks the group first and the
 * machine second, each in a loop that retries every 2 seconds, so the group stays locked even when
 * no machine is given. After rereading both objects and returning them, it requires a non-empty
 * mode and a Managed machine, then compares running and pool membership against the mode. A mode
 * string other than these three passes without further checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using System.Threading;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 指定Machineが使用状態の是非を確認する
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class IsValidMachine : PartBase
    {
        #region ＊＊＊＊＊ 定数定義 ＊＊＊＊＊

        /// <summary>
        /// Machine情報操作の際取得するパラメタのキー
        /// </summary>
        private const string KeyServerGroup = "ServerGroup";

        /// <summary>
        /// Machine情報操作の際取得するパラメタのキー
        /// </summary>
        private const string KeyMachine = "Machine";

        /// <summary>
        /// チェック対象リソース情報操作の際取得するパラメタのキー
        /// </summary>
        private const string KeyMode = "Mode";

        #endregion

        #region ＊＊＊＊＊ 定数定義 ＊＊＊＊＊

        /// <summary>
        /// 管理対象チェックの文字列
        /// </summary>
        private const string MANAGED = "Managed";

        /// <summary>
        /// Poolのチェック用文字列
        /// </summary>
        private const string POOL = "Pool";

        /// <summary>
        /// Groupのチェック用文字列
        /// </summary>
        private const string GROUP = "Group";
        #endregion

        #region ＊＊＊＊＊ コンストラクタ ＊＊＊＊＊
        /// <summary>
        /// ServerGroupが指定Poolかを確認するASパーツを生成する
        /// </summary>
        public IsValidMachine()
        {
            // ASパーツ説明文言を設定
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.IsValidMachine_PartsDescription;

            // パーツ入力キー定義
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyServerGroup, typeof(ServerGroup)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMachine, typeof(Machine)));
            // Mode is compared with == against "Managed", "Pool" and "Group", so matching is
            // case-sensitive and any other text skips the mode checks.
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMode, typeof(string)));
        }

        #endregion

        #region ＊＊＊＊＊ メソッド ＊＊＊＊＊

        /// <summary>
        /// オペレーション有効期間中のリソースの利用排他ロックリソースを記録する
        /// </summary>
        /// <exception cref="ReserveResourceException">排他取得に失敗した時</exception>
        public override void Lock()
        {
            //ServerGroupを取得
            ServerGroup serverGroup = PartsParams[KeyServerGroup] as ServerGroup;
            //Machineを取得
            Machine machine = PartsParams[KeyMachine] as Machine;

            // 排他対象として登録
            if (serverGroup != null)
            {
                // Each object is registered only if the parameter has the expected type; null
                // inputs are simply left out.
                LockTarget.AddLockTargetId(serverGroup.Identifier, ASLockManager.LockAction.Write, true);
            }
            if (machine != null)
            {
                LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.Write, true);
            }

            // base.Lock runs after both IDs are added.
            base.Lock();
        }

        /// <summary>
        /// パーツ実行処理
        /// </summary>
        public override void Invoke()
        {
            // ASパーツの入力情報から　ServerGroup, Machine を チェック
            // ServerGroupをチェック・取得
            ServerGroup serverGroup = PartsParams[KeyServerGroup] as ServerGroup;
            // A missing ServerGroup is rejected before any lock attempt.
            if (serverGroup == null)
            {
                // 入力パラメタなしで呼び出された異常
                ThrowArgumentNullException(KeyServerGroup);
            }

            // サーバーグループの排他は早い段階で行わないといけない
            // ※サーバーグループに対して、IsValidMachine以降で更新、配置するパーツ有
            while (true)
            {
                // Cancellation is checked before every lock attempt, including retries.
                if (IsCanceled)
                {
                    ThrowCancelException();
                }

                // Only the group is locked here, because later parts may update or place machines
                // in it even when no machine was passed.
                try
                {
                    // 処理における排他  サーバーグループのみ先行して排他を行う
                    LockTarget.LockResource(serverGroup.Identifier, ASLockManager.LockAction.Write, true);

                    // 排他できたら抜ける
                    break;
                }
                catch (ReserveResourceException)
                {
                    PartsLog.Logger(this.JobId, DLevel.WARN, "It will be retried after 2 seconds.");
                    // There is no retry limit; the loop waits two seconds between attempts until
                    // it gets the lock or the job is cancelled.
                    Thread.Sleep(2000);
                }
            }

            // Machineをチェック・取得
            Machine machine = PartsParams[KeyMachine] as Machine;
            // null チェック フラグを設定して終了
            // Discover中の状態を想定
            if (machine == null)
            {
                // A null machine ends the part normally while the group lock is held. Neither
                // return value is set and the mode is not checked.
                Logger(DLevel.INFO, "Since a machine data is null, a normal end is carried out.");
                return;
            }

            // 管理対象の機器の排他はサーバーグループの排他を行った後に
            // ※管理対象機器が登録されていないこともある
            while (true)
            {
                // The machine lock is taken only after the group lock, so the locking order is
                // always group, then machine.
                if (IsCanceled)
                {
                    ThrowCancelException();
                }

                try
                {
                    // Machineの排他
                    LockTarget.LockResource(machine.Identifier, ASLockManager.LockAction.Write, true);

                    // 排他できたら抜ける
                    break;
                }
                catch (ReserveResourceException)
                {
                    PartsLog.Logger(this.JobId, DLevel.WARN, "It will be retried after 2 seconds.");
                    // This is the same unbounded two-second retry used for the group lock.
                    Thread.Sleep(2000);
                }
            }

            // 最新の状態を取得して評価
            machine = ZenvoNor.DataAccess.Machine.Read(machine.Identifier);
            // Both objects are reread while both locks are held, so the checks use state that
            // other lock holders cannot change mid-check.
            serverGroup = ZenvoNor.DataAccess.ServerGroup.Read(serverGroup.Identifier);

            // DB情報を取得し検査する
            if (serverGroup == null)
            {
                // 引数で渡されたサーバーグループは読み取れず＝＞エラー
                this.ThrowFailStatusException(
                    Resource.DataRead_InformationNotFound, KeyServerGroup);
            }
            // The group read is checked first; a missing group is reported before a missing
            // machine.
            if (machine == null)
            {
                this.ThrowFailStatusException(
                    Resource.DataRead_InformationNotFound, KeyMachine);
            }

            // 後続パーツ用にReturn指定。
            SetReturnValue(KeyMachine, machine);
            // Both values are returned before the mode and status checks, so they are set even
            // when a later check fails.
            SetReturnValue(KeyServerGroup, serverGroup);

            // modeを取得
            string mode = PartsParams[KeyMode] as string;
            // A null or empty mode is rejected here. This happens after the reads and returns, not
            // at the start of Invoke.
            if (string.IsNullOrEmpty(mode))
            {
                // null チェック
                ThrowArgumentNullException(KeyMode);
            }

            // Managed status is required in every mode, including unrecognised ones.
            if (machine.ManagedStatus != ManagedStatus.Managed)
            {
                // 未管理配備指定で、未管理
                ThrowFailOperationException(
                    string.Format(CultureInfo.InvariantCulture,
                        Resource.IsValidMachine_NotManaged, machine.ManagedStatus));
            }

            // Both flags are computed once against the refreshed group and reused by every mode
            // branch.
            bool runningMachine = ZenvoNor.DataAccess.Machine.IsRunning(serverGroup, machine);
            bool poolMachine = ZenvoNor.DataAccess.Machine.IsPool(serverGroup, machine);

            Logger(DLevel.INFO, string.Format("The specified machine belongs to {0}.", mode));
            // Managed mode requires the machine to be neither running nor in the pool. For
            // example, running false and pool false pass, while pool true fails.
            if (mode == MANAGED)
            {
                // 引数で指定されたMachineが使用中で valid
                if ((runningMachine == true) || (poolMachine == true))
                {
                    ThrowFailOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            Resource.IsValidMachine_Fail, mode));
                }
                // The machine type must match the group type. A machine with the VMPhysical bit
                // needs a VmMoveMachine group, and a machine without it must not be in one.
                if (((machine.Type & MachineType.VMPhysical) > 0) && (serverGroup.Type != ServerGroupType.VmMoveMachine))
                {
                    // 仮想用の制御対象機が来てるのに（経路としてはありえないが
                    ThrowFailOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            Resource.IsValidMachine_NotGroupType, serverGroup.Type));
                }
                if (((machine.Type & MachineType.VMPhysical) == 0) && (serverGroup.Type == ServerGroupType.VmMoveMachine))
                {
                    // 処理種別が違う。物理機を選択した
                    ThrowFailOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            Resource.IsValidMachine_NotMachineType, machine.Type));
                }
            }
            else if (mode == POOL)
            {
                // 引数で指定されたMachineがPoolに属していない
                if (poolMachine != true)
                {
                    // Pool mode requires only pool membership; the running state is not checked.
                    ThrowFailOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            Resource.IsValidMachine_Fail, mode));
                }
            }
            else if (mode == GROUP)
            {
                // 引数で指定されたMachineが使用中でない
                if ((runningMachine != true) || (poolMachine == true))
                {
                    // Group mode requires a running machine that is not in the pool. For example,
                    // running true with pool true fails, as does running false.
                    ThrowFailOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            Resource.IsValidMachine_Fail, mode));
                }
            }
        }

        #endregion
    }
}
