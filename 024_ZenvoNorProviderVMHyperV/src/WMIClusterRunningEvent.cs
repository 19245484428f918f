/*
 * Reports that the cluster is running again and names the current master node. ProcessEvent first
 * marks the monitor up. It builds the event only if its id is enabled, and sends it only when
 * isSendEvent is true.
 */
using System;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    class WMIClusterRunningEvent : WMIEvent
    {
        private EventMonitor monitor;

        public bool isSendEvent = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="monitor">イベントモニター</param>
        public WMIClusterRunningEvent(EventMonitor monitor)
        {
            this.eventId = GetDetailId(ClusterObjectType.Cluster, (int)NodeClusterState.Running);
            this.targetname = monitor.MasterNode;
            this.monitor = monitor;

            this.cluster = monitor.Cluster;
            Logger.Debug.Log("ID:{0} Target:{1}", this.eventId, this.targetname);
        }

        /// <summary>
        /// イベント通知処理クラス
        /// </summary>
        /// <returns>実行結果(true:成功 false:失敗)</returns>
        internal override Boolean ProcessEvent()
        {
            // Called before the enable check, so the monitor's state is updated even when the
            // event is disabled or suppressed.
            this.monitor.SetClusterUp();

            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;

            ResourceEvent ev = ToResourceEvent();
            ev.Target = new HyperVTarget(cluster.Manager);
            if (this.targetname != null)
            {
                ev.Detail.Messages += " Master:" + this.targetname;
            }
            if (this.isSendEvent)
            {
                ev.SendEvent();
            }
            // Returns true once the event is built, whether or not isSendEvent allowed it to be
            // sent.
            return true;
        }
    }
}
