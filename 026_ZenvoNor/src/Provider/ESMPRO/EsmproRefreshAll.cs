/*
 * Reserves and refreshes every running server in the configuration database through one
 * EsmproCollectors instance. It follows the same order as the full collection: initialize,
 * enumerate inside a transaction, report completion, close.
 */
using System.Threading;
using System.Security.Permissions;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// 全台情報収集
    /// </summary>
    public class EsmproRefreshAll : OperationBase, IRefreshAll
    {
        private EsmproCollectors collectors = null;

        /// <summary>
        /// 全台情報取得クラスのコンストラクタ
        /// </summary>
		public EsmproRefreshAll()
			: base(null, true)
		{
			this.collectors = new EsmproCollectors(this.NotifyMessage);
		}
		
		/// <summary>
		/// 全台情報収集を実施する
		/// </summary>
        protected override void Worker()
        {
			try {
				// A failed Initialize ends the pass without touching any machine; Close still runs
				// in finally.
				if (!this.collectors.Initialize()) {
					base.OperationCompleted(false);
					return;
				}

				using (Transaction tran = Cmdb.Default.GetTransaction()) {
					ConfigurationManagement.Dao.Machine machine = tran.GetDao<ConfigurationManagement.Dao.Machine>();
					foreach (Machine m in machine.Enumerate(MachineType.Server, false, RunningStatus.Running))
					// 再起動できる状態にあるのが対象
					{
						this.collectors.ReservationAndRefresh(m);
					}
				}
				base.OperationCompleted(false);
			} catch (ThreadAbortException) {
				// Only the abort path passes true to OperationCompleted.
				base.OperationCompleted(true);
			} finally {
				this.collectors.Close();
			}
		}
	}
}
