/*
 * Handles a cluster node going down. ProcessEvent first asks the monitor to register the node as
 * failed and stops if that is refused. It may then start the monitor's fix thread. ReportEvent
 * sends the node-down notification addressed to the CMDB machine for that node and records the
 * node as down for retry. The second constructor lets other events raise this one by node name
 * alone.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    class WMINodeDownEvent : WMIEvent
    {
        /// <summary>
        /// クラスタノード名
        /// </summary>
        String nodename = null;

        EventMonitor monitor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ev">ホストサーバ停止イベント</param>
        /// <param name="id">イベントID</param>
        /// <param name="monitor">イベントモニター</param>
        public WMINodeDownEvent(System.Management.ManagementBaseObject ev, String id, EventMonitor monitor)
            : base(ev, id, monitor.Cluster)
        {
            // For WMI events the node name is the target name set by the base constructor.
            nodename = this.targetname;
            this.monitor = monitor;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nodename">ノード名</param>
        /// <param name="monitor">イベントモニター</param>
        public WMINodeDownEvent(String nodename, EventMonitor monitor)
        {
            this.eventId = GetDetailId(ClusterObjectType.Node, (int)ClusterNodeState.Down);
            this.nodename = nodename;
            this.monitor = monitor;
            this.cluster = monitor.Cluster;
            Logger.Debug.Log("ID:{0} Target:{1}", this.eventId, this.nodename);
        }

        internal override Boolean ProcessEvent()
        {
            // A false result from RegisterFailedNode ends processing with no fix thread and no
            // notification.
            if (!this.monitor.RegisterFailedNode(this.nodename))
            {
                return false;
            }
            try
            {
                // StartFixThread runs only when enabledList has no entry for the Online id of the
                // Virtual Machine Configuration resource.
                if (!enabledList.ContainsKey(GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Online, "Virtual Machine Configuration")))
                {
                    this.monitor.StartFixThread(this.nodename);
                }
                this.ReportEvent();
                return true;
            }
            catch (Exception e)
            {
                Logger.Debug.Log("Processing NodeDown event failed." + e.ToString());
                if (this.monitor != null)
                {
                    // On failure the registration made above is undone through UnregisterNodes
                    // before returning false.
                    this.monitor.UnregisterNodes(nodename);
                }
                return false;
            }
        }

        /// <summary>
        /// イベント通知を行います
        /// </summary>
        internal void ReportEvent()
        {
            // An empty node name returns before UpdateDownNode, so nothing is recorded for retry.
            if (String.IsNullOrEmpty(this.nodename))
            {
                Logger.Debug.Log("no nodename.");
                return;
            }

            // The UpdateDownNode call after this block runs whether or not the id is enabled.
            if (HyperVEventManager.IsEnabled(this.eventId))
            {
                ResourceEvent ev = ToResourceEvent();
                // WMIから得られるIPアドレスはWMI接続先に依存するため、CMDBに登録されているホスト情報を使用する。
                try
                {
                    HyperVScope scope = cluster.GetNodeScope(nodename);
                    if (scope != null)
                    {
                        ev.Target = new HyperVTarget(DaoUtility.GetMachineByHostManager(DaoUtility.GetHostManagerByScope(scope)));
                    }
                    else
                    {
                        ev.Target = new HyperVTarget(nodename);
                    }

                    // The extra status text is added only for scopes on WS2016 or later, and only
                    // when the node's status is not Normal. It is wrapped in parentheses after the
                    // existing message.
                    if (scope != null && scope.IsLaterWS2016)
                    {
                        // メッセージに本ノードのステータスを追加する
                        Dictionary<String, NodeStatusInformation> NSI = cluster.GetNodeStatusInformation();
                        // A node missing from the map throws here; the catch then sends the event
                        // addressed by node name only.
                        NodeStatusInformation NSInfo = NSI[nodename];
                        if (NodeStatusInformation.Normal != NSInfo)
                        {
                            ev.Detail.Messages += "(" + string.Format(Resources.MSG_CLUSTER_NODE_STATUS_INFORMATION, Enum.GetName(typeof(NodeStatusInformation), NSInfo)) + ")";
                        }
                    }
                    ev.SendEvent();
                }
                catch (Exception)
                {
                    // Any exception in the block, including a failed CMDB lookup, falls back to
                    // the node name as target and still sends.
                    Logger.Debug.Log("Not found in CMDB:" + nodename);
                    ev.Target = new HyperVTarget(nodename);
                    ev.SendEvent();
                }
            }

            // リトライ処理
            this.monitor.UpdateDownNode(this.nodename);

        }

    }
}
