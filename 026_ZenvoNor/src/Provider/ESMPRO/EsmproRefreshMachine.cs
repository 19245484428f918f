/*
 * Refreshes a single machine and records which targets were collected. The worker initializes the
 * collectors, then either reserves and refreshes or only refreshes, depending on
 * ReserveMachineRequest. It then copies the collectors' completed targets into
 * CollectTargetCompleted, where the request's Server bit can override them.
 */
using System.Security.Permissions;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// 単台情報収集
    /// </summary>
    public class EsmproRefreshMachine : OperationBase, IRefreshMachine
    {
        private EsmproCollectors collectors = null;

        /// <summary>
        /// 検査対象
        /// </summary>
        public CollectTargetMap CollectTargetRequest { get; set; }

        /// <summary>
        /// 収集済みの検査項目
        /// </summary>
        public CollectTargetMap CollectTargetCompleted { get; set; }

        /// <summary>
        /// 予約するかどうか
        /// </summary>
        public bool ReserveMachineRequest { get; set; }

        private Machine machine;

        /// <summary>
        /// コンストラクタ
        /// </summary>
		public EsmproRefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
			: base(null, false)
		{
			this.collectors = new EsmproCollectors(this.NotifyMessage);
			this.Machine = machine;
			this.CollectTargetRequest = collectTargetRequest;
			this.ReserveMachineRequest = reserveMachineRequest;
		}
		
		/// <summary>
		/// 取得対象マシン
		/// </summary>
		public Machine Machine
		{
			get {
				return this.machine;
			}
			set {
				this.machine = value;
			}
		}

		/// <summary>
		/// 単台情報収集を実施する
		/// </summary>
        protected override void Worker()
        {
			// Reset first so that a failed Initialize leaves the completed targets as None, not a
			// value from an earlier run.
			this.CollectTargetCompleted = CollectTargetMap.None;
			try {
				if (this.collectors.Initialize()) {
					// True reserves the machine before refreshing it; false only refreshes it.
					if (this.ReserveMachineRequest) {
						this.collectors.ReservationAndRefresh(this.machine);
					} else {
						this.collectors.Refresh(this.machine);
					}
					this.CollectTargetCompleted = this.collectors.CollectTargetCompleted;
					// If the request includes the Server bit, both the request and the completed
					// value are overwritten with exactly Server, dropping any other bits. Example:
					// a request of Server plus another flag ends with both properties equal to
					// Server, regardless of what the collectors reported.
					if ((this.CollectTargetRequest & CollectTargetMap.Server) != 0) {
						this.CollectTargetRequest = CollectTargetMap.Server;
						this.CollectTargetCompleted = this.CollectTargetRequest;
					}
				}
				// Reached whether or not Initialize succeeded, always with false.
				base.OperationCompleted(false);
			} finally {
				this.collectors.Close();
			}
        }
    }
}
