/*
 * Handles a cluster node coming back up. ProcessEvent resolves the node's scope and tells the
 * monitor the node is up. When the id is enabled, it sends the event addressed to the CMDB machine
 * of that node, or to the node name if no scope or record is found.
 */
using System;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// ホストサーバ起動イベント
    /// </summary>
    class WMINodeUpEvent : WMIEvent
    {
        EventMonitor monitor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ev">ホストサーバ起動イベント</param>
        /// <param name="id">イベントID</param>
        /// <param name="monitor">イベントモニター</param>
        public WMINodeUpEvent(System.Management.ManagementBaseObject ev, String id, EventMonitor monitor)
            : base(ev, id, monitor.Cluster)
        {
            this.monitor = monitor;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nodename">ノード名</param>
        /// <param name="monitor">イベントモニター</param>
        public WMINodeUpEvent(String nodename, EventMonitor monitor)
        {
            this.eventId = GetDetailId(ClusterObjectType.Node, (int)ClusterNodeState.Up);
            this.targetname = nodename;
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
            HyperVScope scope = this.cluster.GetNodeScope(this.targetname);

            // 死活管理の設定から既に削除されている場合がある為、ここで呼び出す
            this.monitor.UpdateUpNode(this.targetname);

            // UpdateUpNode above runs before this check, so the monitor learns of the recovery
            // even when the event is disabled.
            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;


            ResourceEvent ev = ToResourceEvent();
            try
            {
                // A null scope and a lookup exception both fall back to the node name as target.
                // The event is sent in every enabled case.
                if (scope == null)
                {
                    Logger.Debug.Log("Scope null");
                    ev.Target = new HyperVTarget(targetname);
                }
                else
                {
                    ev.Target = new HyperVTarget(DaoUtility.GetMachineByHostManager( DaoUtility.GetHostManagerByScope(scope) ));
                }
            }
            catch (Exception)
            {
                Logger.Debug.Log("Not found in CMDB:" + targetname);
                ev.Target = new HyperVTarget(targetname);
            }
            ev.SendEvent();
            return true;
        }
    }
}
