/*
 * Decides whether a machine's OS has finished starting by polling operating-system status
 * operations. Operations are split into main ones and sub ones, the sub ones being those of
 * LightsOut, MonitoringManager and VirtualMachine managers. The lazy first query uses the sub ones
 * only when no main one is usable. Startup counts as complete once every kept operation has
 * reported ACTIVE. ExcludeStartupSucceeded lets a caller skip a manager type already known to have
 * succeeded. When a manager passes the failure limit, the check throws at once.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 起動を確認するための WatcherBase です。
    /// </summary>
    class StartupWatcher : PowerControlWatcher
    {
        string watcherName;
        PowerOperationUnitBase logger;
        Machine machine;
        /// <summary>
        /// Manager type already known to have finished starting; its operations are not queried
        /// again. Only ExcludeStartupSucceeded sets it.
        /// </summary>
        ManagerType startupSucceeded;

        #region AvailableAndAlreadyOK
        bool initDone;
        bool isAvailable;
        public bool IsAvailable
        {
            get
            {
                if (!initDone)
                {
                    InitOperations();
                }
                return isAvailable;
            }
        }

        bool isAlreadyOK;
        public bool IsAlreadyOK
        {
            get
            {
                if (!initDone)
                {
                    InitOperations();
                }
                return isAlreadyOK;
            }
        }
        #endregion

        /// <summary>
        /// Operations still to be confirmed. Entries that have reported ACTIVE stay in the list,
        /// and IsAlreadyCheckedOK recognizes them.
        /// </summary>
        List<IGetOperatingSystemStatus> operations = new List<IGetOperatingSystemStatus>();

        public StartupWatcher(PowerOperationUnitBase logger, Machine machine, int timeout)
            : base(timeout)
        {
            this.logger = logger;
            this.machine = machine;
            this.watcherName = GetType().Name;
        }

        private void InitOperations()
        {
            List<IGetOperatingSystemStatus> mainOperations = new List<IGetOperatingSystemStatus>();
            List<IGetOperatingSystemStatus> subOperations = new List<IGetOperatingSystemStatus>();
            
            foreach (IGetOperatingSystemStatus op in OperationFactory.GetOperatingSystemStatus(machine))
            {
                if (IsSubOperation(op)) { subOperations.Add(op); }
                else { mainOperations.Add(op); }
            }

            // Sub operations are tried only when the main ones yield nothing usable. At that point
            // operations is still empty, because adding any main operation makes the first call
            // return true.
            isAvailable = SetAvailableOperations(mainOperations);
            if (!isAvailable)
            {
                isAvailable = SetAvailableOperations(subOperations);
            }
            initDone = true;
        }

        private bool SetAvailableOperations(List<IGetOperatingSystemStatus> operationList)
        {
            // Starts true and is cleared by any operation kept for polling; an empty or unusable
            // list clears it at the end.
            isAlreadyOK = true;
            bool hasSkippedOperation = false;
            foreach (IGetOperatingSystemStatus op in operationList)
            {
                // Operations of an excluded type are skipped without a query, but still make the
                // list count as usable.
                if (startupSucceeded != ManagerType.Unkown && op.Manager.Type == startupSucceeded)
                {
                    // 起動中に正常終了しているため、存在チェックは省略する
                    hasSkippedOperation = true;
                }
                else if (CheckOperation(op))
                {
                    // 確認済み
                    hasSkippedOperation = true;
                }
                else if (!(op.Exception is NotSupportedException) && !(op.Exception is CertificationException))
                {
                    // 取得できないものでもないので操作リストに加える
                    isAlreadyOK = false;
                    operations.Add(op);
                }
            }

            // 一つでも確認可能ならば採用
            if (hasSkippedOperation || operations.Count > 0)
            {
                // For example, if main operation A reports ACTIVE and B fails with a timeout, B is
                // kept, isAlreadyOK becomes false and true is returned. If both had failed with
                // NotSupportedException, nothing would be kept and the sub operations would be
                // tried.
                return true;
            }

            // 利用可能なOP無し
            isAlreadyOK = false;
            return false;
        }

        private bool IsSubOperation(IOperation operation)
        {
            // LightsOut、MonitoringManager または VirtualMachine のオペレーションの場合
            return operation.Manager.Type == ManagerType.LightsOut
                || operation.Manager.Type == ManagerType.MonitoringManager
                || operation.Manager.Type == ManagerType.VirtualMachine;
        }

        public void ExcludeStartupSucceeded(ManagerType succeededType)
        {
            // Reads the field, not the property, so a call before initialization triggers no
            // query; the stored type is then skipped when initialization runs.
            if (isAlreadyOK) return;
            if (succeededType == ManagerType.Unkown) return;

            startupSucceeded = succeededType;
            // Before initialization there is nothing to poll, so storing the type is all that is
            // needed.
            if (operations.Count <= 0) return;

            // 生きている管理系のオペレーションが起動完了したものだけだったら、起動完了を確認したことにする
            isAlreadyOK = true;
            IGetOperatingSystemStatus mustBeRemoved = null;
            // Sets isAlreadyOK back to true only if every other operation has already reported
            // ACTIVE; the last operation found with the succeeded type is removed after the loop.
            foreach (IGetOperatingSystemStatus op in operations)
            {
                if (op.Manager.Type == startupSucceeded)
                {
                    mustBeRemoved = op;
                }
                else if (!IsAlreadyCheckedOK(op))
                {
                    isAlreadyOK = false;
                }
            }
            if (mustBeRemoved != null) { operations.Remove(mustBeRemoved); }
        }

        /// <summary>
        /// 起動ステータスを確認できるオペレーションが残っている場合、
        /// 取得を試みステータスが起動完了状態であるか判定し、
        /// 全ての残りのオペレーションが起動完了していたならば監視を終了する。
        /// </summary>
        /// <returns>起動完了状態であるかどうか</returns>
        protected sealed override bool CheckStatus()
        {
            if (!initDone)
            {
                InitOperations();
            }

            // True when every usable operation was ACTIVE at initialization, or when
            // ExcludeStartupSucceeded concluded so.
            if (isAlreadyOK) return true;

            if (!isAvailable)
            {
                throw new NotSupportedException();
            }

            // Operations already ACTIVE are not queried again. The first one still not ACTIVE ends
            // the round, so later ones wait for the next check.
            foreach (IGetOperatingSystemStatus operation in operations)
            {
                if (!IsAlreadyCheckedOK(operation) && !CheckOperation(operation))
                {
                    return false;
                }
            }
            // Every kept operation has reported ACTIVE; this also holds when the list is empty.
            return true;
        }

        /// <summary>
        /// オペレーションがすでに確認済みであるかを確認します。
        /// </summary>
        /// <param name="operation">確認するオペレーション</param>
        /// <returns>確認済みであれば true、そうでなければ false</returns>
        private bool IsAlreadyCheckedOK(IGetOperatingSystemStatus operation)
        {
            // Relies on the operation object keeping its last result; a failed or non-ACTIVE
            // result means it is queried again.
            return operation.Completed && operation.Exception == null
                && operation.OperatingSystemStatus == OperatingSystemStatus.ACTIVE;
        }

        /// <summary>
        /// オペレーションの確認が成功したかどうかを取得します。
        /// </summary>
        /// <param name="operation">確認するオペレーション</param>
        /// <returns>起動完了状態チェックが成功したかどうか</returns>
        private bool CheckOperation(IGetOperatingSystemStatus operation)
        {
            operation.Invoke();
            if (operation.Exception != null)
            {
                logger.Trace("{0}({1}) : Failed to get os status. ({2}) -> {3}",
                    watcherName, operation.Machine.Name, operation.Manager.Type, operation.Exception);
                if (CountFailure(operation.Manager, operation.Exception))
                {
                    // Past the failure limit, the operation's exception is thrown, which ends the
                    // whole check instead of only dropping this operation.
                    throw operation.Exception;
                }
                return false;
            }

            logger.Trace("{0}({1}) : os status ... {3} ({2})",
                watcherName, operation.Machine.Name, operation.Manager.Type, operation.OperatingSystemStatus);
            ClearFailureCount(operation.Manager);

            return operation.OperatingSystemStatus == OperatingSystemStatus.ACTIVE;
        }
    }
}
