/*
 * Reserves and refreshes every server that the configuration database lists as running, one
 * machine at a time, through a shared EsmproCollectors instance. Initialize must succeed before
 * any machine is touched. OperationCompleted reports the outcome, and Close runs on every exit
 * path.
 */
using System.Threading;
using System.Security.Permissions;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// 全台情報収集
    /// </summary>
    public class EsmproCollectAll : OperationBase, ICollectAll
    {
        private EsmproCollectors collectors = null;

        /// <summary>
        /// 全台情報取得クラスのコンストラクタ
        /// </summary>
		public EsmproCollectAll()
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
				// When Initialize fails, no machine is enumerated, but the finally block still
				// calls Close.
				if (!this.collectors.Initialize()) {
					base.OperationCompleted(false);
					return;
				}

                using (ZenvoNor.ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machine = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    // Only servers in the running state are enumerated. Each one is reserved and
                    // refreshed before the next is read from the transaction's DAO.
                    foreach (ZenvoNor.Model.Machine m in machine.Enumerate(MachineType.Server, false, RunningStatus.Running))
                    // 再起動できる状態にあるのが対象
                    {
                        this.collectors.ReservationAndRefresh(m);
                    }
                }
                base.OperationCompleted(false);
            } catch (ThreadAbortException) {
                // An aborted thread is reported with true instead of false. The runtime rethrows
                // ThreadAbortException after this block, and the finally block still runs.
                base.OperationCompleted(true);
            } finally {
				this.collectors.Close();
			}
		}
	}
}
