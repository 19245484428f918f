/*
 * Reserves and refreshes the running servers that belong to one physical group, using the same
 * steps as the all-machine collection. The group is read only when the worker enumerates, so the
 * value set through the constructor or the Group property at that moment decides which machines
 * are processed. Close runs on every exit path.
 */
using System.Threading;
using System.Security.Permissions;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// グループ情報収集
    /// </summary>
    public class EsmproCollectGroup : OperationBase, ICollectGroup
    {
        private EsmproCollectors collectors = null;

        private PhysicalGroup group;

        /// <summary>
        /// 検索するグループ
        /// </summary>
        public PhysicalGroup Group
        {
            get {
                return this.group;
            }
            set {
                this.group = value;
            }
        }

        /// <summary>
        /// グループ情報取得クラスのコンストラクタ
        /// </summary>
		public EsmproCollectGroup(Manager manager, PhysicalGroup group)
			: base(manager, true)
		{
			this.collectors = new EsmproCollectors(this.NotifyMessage);
			// Goes through the property setter; Worker reads Group only at enumeration time, so a
			// later assignment still takes effect if made before the worker runs.
			this.Group = group;
		}

		/// <summary>
		/// グループ情報収集を実施する
		/// </summary>
        protected override void Worker()
        {
            try {
				if (!this.collectors.Initialize()) {
					base.OperationCompleted(false);
					return;
				}

				using (Transaction tran = Cmdb.Default.GetTransaction()) {
					ConfigurationManagement.Dao.Machine machine = tran.GetDao<ConfigurationManagement.Dao.Machine>();
					// The group is passed as an extra filter, so only running servers inside it
					// are reserved and refreshed.
					foreach (Machine m in machine.Enumerate(MachineType.Server, false, RunningStatus.Running, this.Group)) {
						this.collectors.ReservationAndRefresh(m);
					}
				}
				base.OperationCompleted(false);
			} catch (ThreadAbortException) {
				// Aborts are reported with true; the exception is rethrown by the runtime once
				// this block ends, after Close in finally.
				base.OperationCompleted(true);
			} finally {
				this.collectors.Close();
			}
		}
	}
}
