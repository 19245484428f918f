/*
 * Suspends a machine through the suspend operations from OperationFactory. In permissive mode it
 * first lets a PowerOffWatcher take one round of status readings. If any reading is not ON, it
 * completes successfully without suspending; PostProcessOnSuccess then records that status instead
 * of SUSPEND and skips the suspend record.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 物理マシンのサスペンドを実行するクラスです。
    /// </summary>
    class SuspendUnit : PowerOperationUnitBase
    {
        bool isPermissive;
        /// <summary>
        /// Set when permissive mode finished without sending a suspend; it switches what
        /// PostProcessOnSuccess records.
        /// </summary>
        bool permissiveOK;
        PowerStatus permissiveOKResult;

        /// <summary>
        /// <see cref="SuspendUnit"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">サスペンドする物理マシンを表す <see cref="Machine"/> オブジェクト。</param>
        /// <param name="isPermissive">Suspend 中でも、すでに電源が OFF であれば、正常終了したことにするか。</param>
        /// <param name="caller">呼び出し元。<see cref="PowerControlTargetBase"/> を継承している場合は、Snapshotを保存する。</param>
        public SuspendUnit(Machine machine, bool isPermissive, PowerControlTargetBase caller)
            : this(machine, isPermissive, caller, true)
        {
        }

        /// <summary>
        /// <see cref="SuspendUnit"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">サスペンドする物理マシンを表す <see cref="Machine"/> オブジェクト。</param>
        /// <param name="isPermissive">Suspend 中でも、すでに電源が OFF であれば、正常終了したことにするか。</param>
        /// <param name="caller">呼び出し元。<see cref="PowerControlTargetBase"/> を継承している場合は、Snapshotを保存する。</param>
        /// <param name="recordHistory">パワー制御の履歴を DB に保存するかどうかを示す値。</param>
        public SuspendUnit(Machine machine, bool isPermissive, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory)
        {
            this.isPermissive = isPermissive;
        }

        #region PowerOperationUnitBase member
        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_Suspend; }
        }
        protected sealed override bool ExecutableManagementServer
        {
            get { return false; }
        }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                if (isPermissive)
                {
                    Trace("Permissive mode");
                    PowerOffWatcher watcher = new PowerOffWatcher(this, Machine, 1800000);  // watch only once.
                    // Reading IsPermissiveOK triggers the watcher's one-time query; the watcher is
                    // never polled afterwards, so its timeout plays no part.
                    if (watcher.IsPermissiveOK)
                    {
                        permissiveOK = true;
                        permissiveOKResult = watcher.PermissiveOKResult;
                        UnitCompleted(false, null);
                        // Returns before TryPrimaryOperations, so no suspend request is sent.
                        return;
                    }
                }
            
                TryPrimaryOperations(OperationFactory.Suspend(Machine));
            }
            catch (System.Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        protected sealed override void PostProcessOnSuccess()
        {
            // For example, if permissive mode saw OFF, the machine is stored as OFF with an
            // INACTIVE OS instead of SUSPEND, and no suspend record is written.
            UpdateMachineStatus(permissiveOK ? permissiveOKResult : PowerStatus.SUSPEND, OperatingSystemStatus.INACTIVE);
            UpdateManagerStatus();
            if (!permissiveOK) { RecordSuspend(); }
        }

        protected sealed override string MessageNoOperationsPM()
        {
            return MessageNotSupported();
        }
        #endregion
    }
}
