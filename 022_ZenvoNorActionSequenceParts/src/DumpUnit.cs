/*
 * Requests a dump of one machine through the power-operation base. Execute traces the start and
 * hands the dump-request operations from OperationFactory to TryPrimaryOperations. Any exception
 * thrown while building or starting them ends the unit as a failure.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 物理マシンのダンプを実行するクラスです。
    /// </summary>
    class DumpUnit : PowerOperationUnitBase
    {
        /// <summary>
        /// <see cref="DumpUnit"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">ダンプする物理マシンを表す <see cref="Machine"/> オブジェクト。</param>
        /// <param name="caller">呼び出し元。<see cref="PowerControlTargetBase"/> を継承している場合は、Snapshotを保存する。</param>
        public DumpUnit(Machine machine, PowerControlTargetBase caller)
            : base(machine, caller, true)
        {
        }

        #region PowerOperationUnitBase member
        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_Dump; }
        }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);
                TryPrimaryOperations(OperationFactory.DumpRequest(Machine));
            }
            catch (System.Exception ex)
            {
                // Passing false as the canceled flag reports the caught exception as an ordinary
                // failure, not as a cancellation.
                UnitCompleted(false, ex);
            }
        }

        /// <summary>
        /// When no VM-side operations exist, the unit reports the generic not-supported message.
        /// </summary>
        protected sealed override string MessageNoOperationsVM()
        {
            return MessageNotSupported();
        }
        #endregion
    }
}
