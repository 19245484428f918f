/*
 * Decides whether a machine's power is off by querying every power-status operation the factory
 * offers for it. The first query runs lazily, from whichever of IsAvailable, IsAlreadyOK,
 * IsPermissiveOK or CheckStatus is touched first; it stops early on an OFF reading and keeps the
 * operations worth polling. Later CheckStatus calls re-poll those and succeed on the first OFF
 * reading. They also drop operations whose manager has passed the failure limit and throw once
 * none remain. Any reading other than ON is also remembered as a permissive result.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// パワーオフを確認するための WatcherBase です。
    /// </summary>
    class PowerOffWatcher : PowerControlWatcher
    {
        string watcherName;
        PowerOperationUnitBase logger;
        Machine machine;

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

        bool isPermissiveOK;
        public bool IsPermissiveOK
        {
            get
            {
                if (!initDone)
                {
                    InitOperations();
                }
                return isPermissiveOK;
            }
        }

        /// <summary>
        /// Holds the first non-ON status seen. Reading it does not trigger initialization, so it
        /// means something only after IsPermissiveOK has been read or a check has run.
        /// </summary>
        PowerStatus permissiveOKResult;
        public PowerStatus PermissiveOKResult
        {
            get { return permissiveOKResult; }
        }
        #endregion

        List<IGetPowerStatus> operations = new List<IGetPowerStatus>();
        /// <summary>
        /// Operations whose manager passed the failure limit in the current round. They are removed
        /// from operations only after the loop, because removing inside the foreach would
        /// invalidate its enumerator.
        /// </summary>
        List<IGetPowerStatus> hopelessOperations = new List<IGetPowerStatus>();
        /// <summary>
        /// Last exception that made each manager hopeless, exposed through ManagerAndException.
        /// </summary>
        Dictionary<Manager, Exception> managerAndException = new Dictionary<Manager, Exception>();

        public PowerOffWatcher(PowerOperationUnitBase logger, Machine machine, int timeout)
            : base(timeout)
        {
            this.logger = logger;
            this.machine = machine;
            this.watcherName = GetType().Name;
        }

        private void InitOperations()
        {
            // Each operation is invoked once here, so its failure already counts toward the limit.
            foreach (IGetPowerStatus op in OperationFactory.GetPowerStatus(machine))
            {
                isAlreadyOK = CheckOperation(op);
                // An OFF reading ends the scan; later operations are neither queried nor kept.
                if (isAlreadyOK) { break; }
                else if (!(op.Exception is NotSupportedException) && !(op.Exception is CertificationException))
                {
                    // Operations that failed with NotSupportedException or CertificationException
                    // are dropped for good. Ones that answered with a non-OFF status, or failed in
                    // another way, are kept for polling.
                    operations.Add(op);
                }
            }
            // For example, with three operations where one is not supported, one reports ON and
            // one times out, two are kept: isAvailable is true and isAlreadyOK is false.
            isAvailable = isAlreadyOK || operations.Count > 0;

            initDone = true;
        }

        public bool CheckPowerStatus()
        {
            // Calls CheckStatus directly and bypasses Check, so EveryChecked is not raised for
            // this call.
            return CheckStatus();
        }

        /// <summary>
        /// パワー・ステータスを確認できるオペレーションが残っている場合、
        /// 取得を試み、いずれかのステータスが OFF であれば監視を終了する。
        /// 失敗が上限に達したオペレーションは取得対象から外し、確認できるオペレーションが無くなれば例外を送出する。
        /// </summary>
        /// <returns>パワーオフ状態であるかどうか</returns>
        protected sealed override bool CheckStatus()
        {
            if (!initDone)
            {
                InitOperations();
            }

            // An OFF reading during initialization short-circuits every later check without any
            // new query.
            if (isAlreadyOK) return true;

            if (!isAvailable)
            {
                throw new NotSupportedException();
            }

            // Returns on the first OFF reading, so operations after it are not polled in that
            // round.
            foreach (IGetPowerStatus operation in operations)
            {
                if (CheckOperation(operation))
                {
                    return true;
                }
            }
            // Reached only when no operation reported OFF; it throws if this round left nothing to
            // poll.
            ExcludeHopelessOperations();
            return false;
        }

        /// <summary>
        /// オペレーションの確認が成功したかどうかを取得します。
        /// </summary>
        /// <param name="operation">確認するオペレーション</param>
        /// <returns>パワーオフ状態チェックが成功したかどうか（true:成功）</returns>
        private bool CheckOperation(IGetPowerStatus operation)
        {
            operation.Invoke();
            if (operation.Exception != null)
            {
                logger.Trace("{0}({1}) : Failed to get power status. ({2}) -> {3}",
                    watcherName, operation.Machine.Name, operation.Manager.Type, operation.Exception);
                // Past the limit the operation is queued for removal, but here it still counts
                // only as a plain failure.
                if (CountFailure(operation.Manager, operation.Exception))
                {
                    hopelessOperations.Add(operation);
                    managerAndException[operation.Manager] = operation.Exception;
                }
                return false;
            }

            logger.Trace("{0}({1}) : power status ... {3} ({2})",
                watcherName, operation.Machine.Name, operation.Manager.Type, operation.PowerStatus);
            // Any successful reading, OFF or not, resets that manager's consecutive-failure count.
            ClearFailureCount(operation.Manager);

            // Only the first non-ON reading is stored; later ones do not overwrite it.
            if (!isPermissiveOK && operation.PowerStatus != PowerStatus.ON)
            {
                isPermissiveOK = true;
                permissiveOKResult = operation.PowerStatus;
            }

            return operation.PowerStatus == PowerStatus.OFF;
        }

        public Dictionary<Manager, Exception> ManagerAndException
        { get { return this.managerAndException; } }

        private void ExcludeHopelessOperations()
        {
            foreach (IGetPowerStatus op in hopelessOperations)
            {
                operations.Remove(op);
            }
            // With nothing left, the first operation that became hopeless supplies the exception;
            // otherwise a FailOperationException is thrown.
            if (operations.Count <= 0)
            {
                throw hopelessOperations.Count > 0 ?
                    hopelessOperations[0].Exception : new FailOperationException("Failed to check PowerStatus.");
            }

            // Cleared only when polling continues, so the next round collects afresh.
            hopelessOperations.Clear();
        }
    }
}
