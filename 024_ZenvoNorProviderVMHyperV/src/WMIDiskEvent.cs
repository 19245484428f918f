/*
 * Handles a cluster disk resource changing state. The new state is read from the WMI event. Coming
 * online refreshes the cluster's CSV cache. Going offline or failed passes each affected CSV to
 * the monitor as NoAccess, before the resource event listing those CSV names is sent.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// ディスク状態遷移イベント
    /// </summary>
    class WMIDiskEvent : WMIEvent
    {
        /// <summary>
        /// イベントモニター
        /// </summary>
        EventMonitor monitor;
        ClusterResourceState state;
        public WMIDiskEvent(System.Management.ManagementBaseObject ev, String id, EventMonitor monitor)
            : base(ev, id, monitor.Cluster) 
        {
            this.monitor = monitor;
            // EVENT_NEW_STATE holds the numeric state, which is converted to int and cast to
            // ClusterResourceState.
            this.state = (ClusterResourceState)Convert.ToInt32( ev[EVENT_NEW_STATE]);
        }

        internal override Boolean ProcessEvent()
        {
            // CSVのオンラインはキャッシュ情報を更新すること
            if (state == ClusterResourceState.Online)
            {
                // Refreshing first lets GetCSVName below see volumes that have just come online.
                cluster.UpdateCSVCache();
            }

            List<String> csvnames = cluster.GetCSVName(targetname);

            // CSV断通知
            if ( (state == ClusterResourceState.Offline) || (state == ClusterResourceState.Failed))
            {
                VolumeInfo info;

                foreach (String name in csvnames)
                {
                    info = new VolumeInfo();
                    info.Name = name;
                    info.FaultState = CSVStatus.NoAccess;
                    // These status checks run before the enable check, so CSV status tracking
                    // continues even when this disk event id is disabled.
                    monitor.CheckStatus(info);
                }
            }

            if (!HyperVEventManager.IsEnabled(eventId))
                return false;
            // CSVを通知先に送信
            ResourceEvent ev = ToResourceEvent();
            ev.Target = new HyperVTarget(cluster.Manager);
            ev.Detail.Messages += " Resource:" + targetname;
            foreach (String name in csvnames)
            {
                ev.Detail.Messages += " CSV:" + name;
            }
            ev.SendEvent();
            return true;
        }



    }
}
