/*
 * Handles loss of the cluster's master connection and tries to recover it. ProcessEvent marks the
 * monitor as in process and reports the cluster-down event when isSendEvent is set. It reports a
 * node-down event if the node is also down, then calls RecreateWatcher repeatedly through
 * RetryConnect. On success a cluster-running event is raised, the node is recorded as waiting and
 * ExecuteCorrectLayout runs. Every exit, including an exception, calls ClearClusterInProcess so
 * the monitor's in-process flag is not left set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    class WMIClusterNotRunningEvent : WMIEvent
    {
        /// <summary>
        /// Keys read through HyperVOperation.GetTimeout. The interval default of 60 is in seconds
        /// and the count default of 10 is a number of attempts.
        /// </summary>
        private static readonly string KEY_CLUSTER_RETRY_INTERVAL = "ClusterRetryInterval";
        private static readonly int defaultClusterRetryInterval = 60;
        private static readonly string KEY_CLUSTER_RETRY_COUNT = "ClusterRetryCount";
        private static readonly int defaultClusterRetryCount = 10;

        /// <summary>
        /// One id shared by all instances, taken from the cluster NotRunning state.
        /// </summary>
        private static String id = GetDetailId(ClusterObjectType.Cluster, (int)NodeClusterState.NotRunning);

        private String nodename = null;

        private EventMonitor monitor;

        /// <summary>
        /// The caller sets extendMessage and messageType before ProcessEvent. Setting isSendEvent
        /// to false suppresses both this event and the running event sent after recovery.
        /// </summary>
        public String extendMessage;
        public ClusterReportMessageType messageType;
        public bool isSendEvent = true;

        public WMIClusterNotRunningEvent(String nodename, EventMonitor monitor)
        {
            this.nodename = nodename;
            this.monitor = monitor;

            this.cluster = monitor.Cluster;
            this.eventId = id;

            Logger.Debug.Log("ID:{0} Target:{1}", this.eventId, this.nodename);
        }

        /// <summary>
        /// イベント通知処理クラス
        /// </summary>
        /// <returns>実行結果(true:成功 false:失敗)</returns>
        internal override Boolean ProcessEvent()
        {
            try
            {
                this.monitor.SetClusterInProcess();
                if (this.isSendEvent)
                {
                    // Only the two listed message types overwrite extendMessage. Any other value
                    // leaves the caller's text, possibly null, in place.
                    switch (messageType)
                    {
                        case ClusterReportMessageType.QueryMasterNodeFailure:
                            extendMessage = string.Format(Resources.MSG_CLUSTER_NOT_RUNNING_EVENT_HOST_SERVER_NOT_EXISTED, cluster.ClusterName, nodename);
                            break;
                        case ClusterReportMessageType.UpdateMasterNode:
                            extendMessage = string.Format(Resources.MSG_CLUSTER_NOT_RUNNING_EVENT_HOST_SERVER_CHANGED, cluster.ClusterName, nodename);
                            break;
                    }
                    this.ReportEvent();
                }

                // Runs whether or not the cluster event was sent. Only the node-down ReportEvent
                // is called, so RegisterFailedNode and StartFixThread in that class's ProcessEvent
                // are skipped.
                if( this.IsNodeDown())
                {
                    WMINodeDownEvent ev2 = new WMINodeDownEvent(nodename, monitor);
                    ev2.ReportEvent();
                }

                // ホストの復帰処理開始
                int retryInterval = HyperVOperation.GetTimeout(KEY_CLUSTER_RETRY_INTERVAL, defaultClusterRetryInterval) * 1000;
                int retryCount = HyperVOperation.GetTimeout(KEY_CLUSTER_RETRY_COUNT, defaultClusterRetryCount);
                bool isOnline = RetryConnect(retryInterval, retryCount, this.monitor, this.isSendEvent);
                if ( !isOnline )
                {
                    EventMonitor.Error.Log("Could not recover connection to master.");
                    this.monitor.ClearClusterInProcess();
                    return false;
                }

                // After reconnection the node is recorded as waiting and layout correction runs
                // before the in-process flag is cleared.
                this.monitor.UpdateWaitNode(nodename);
                this.monitor.ExecuteCorrectLayout(true);
                this.monitor.ClearClusterInProcess();
                return true;
            }
            catch (Exception e)
            {
                Logger.Debug.Log("Processing Cluster Down event failed." + e.ToString());
                if (this.monitor != null)
                {
                    this.monitor.ClearClusterInProcess();
                }
                return false;
            }
        }

        private Boolean IsNodeDown()
        {
            Dictionary<String, NodeState> nodeState;

            try
            {
                // Any exception while querying node states is taken to mean the whole cluster is
                // down, which counts as the node being down.
                nodeState = cluster.GetNodeStates();
            }
            catch (Exception)
            {
                EventMonitor.Debug.Log("Cluster is down.", nodename);
                return true;
            }
            
            NodeState nstate;

            // A node missing from the map, or in any state other than Down, gives false.
            if (nodeState.TryGetValue(nodename, out nstate))
            {
                if (nstate == NodeState.Down)
                {
                    EventMonitor.Debug.Log("Node[{0}] is down.", nodename);
                    return true;
                }
                else
                {
                    EventMonitor.Debug.Log("Node[{0}]:{1}", nodename, nstate);
                }
            }
            else
            {
                EventMonitor.Debug.Log("Node[{0}] not found in cluster.", nodename);
            }
            return false;
        }



        /// <summary>
        /// イベント通知を行います
        /// </summary>
        internal void ReportEvent()
        {
            // The monitor is marked down before the enable check, so the state changes even when
            // this id is disabled.
            monitor.SetClusterDown();
            
            if (!HyperVEventManager.IsEnabled(id))
            {
                return;
            }

            ResourceEvent ev = ToResourceEvent();
            ev.Target = new HyperVTarget(cluster.Manager);
            if (!string.IsNullOrEmpty(this.extendMessage))
            {
                // extendMessage is appended through the MSG_DETAIL format only when it is
                // non-empty.
                ev.Detail.Messages += string.Format(Resources.MSG_DETAIL, this.extendMessage);
            }
            ev.SendEvent();
        }

        internal static bool RetryConnect(int interval, int count, EventMonitor monitor)
        {
            // Default overload: the running event after recovery is sent.
            return RetryConnect(interval, count, monitor, true);
        }

        internal static bool RetryConnect(int interval, int count, EventMonitor monitor, bool isSendEvent)
        {
            bool isConnect = false;

            // count is the number of connection attempts, with a sleep only between attempts:
            // count 3 gives try, sleep, try, sleep, try. A count of 0 or less makes no attempt and
            // returns false.
            while (count > 0)
            {
                // 新クラスタでWMIと優先関数の再構築を試みる。
                isConnect = monitor.RecreateWatcher();

                // On success the running event gets the same isSendEvent value, so a silent
                // recovery still marks the monitor up through its ProcessEvent without sending.
                if (isConnect)
                {
                    (new WMIClusterRunningEvent(monitor) { isSendEvent = isSendEvent }).ProcessEvent();
                    break;
                }

                if (--count > 0)
                {
                    Thread.Sleep(interval);
                }
            }

            return isConnect;
        }

    }

}
