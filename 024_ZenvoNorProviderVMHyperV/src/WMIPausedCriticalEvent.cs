/*
 * Reports cluster shared volumes that are paused or critically short of space, once per volume.
 * Each critical CSV from the monitor is registered, and only names whose registration succeeds are
 * appended. An event that adds no new registration returns false without sending.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// CSV停止中、容量不足イベント
    /// </summary>
    class WMIPausedCriticalEvent : WMIEvent
    {
        /// <summary>
        /// イベントモニター
        /// </summary>
        protected EventMonitor monitor;

        public WMIPausedCriticalEvent(System.Management.ManagementBaseObject ev, String id, EventMonitor monitor)
            : base(ev, id, monitor.Cluster) 
        {
            this.monitor = monitor;
        }

        /// <summary>
        /// パフォーマンスイベント通知処理処理
        /// </summary>
        /// <returns>実行結果</returns>
        /// <remarks>
        /// 通知したリソース情報でCSVがある場合にイベント通知する
        /// </remarks>
        internal override Boolean ProcessEvent()
        {
            bool isReport = false;
            ResourceEvent ev = ToResourceEvent();

            List<String> critcalCsv = monitor.GetCriticalCsv();
            // With an empty list the CSV_UNIDENTIFIED placeholder is registered instead, so an
            // unnamed critical condition is reported once, with no CSV name in the message.
            if ((critcalCsv.Count == 0) && monitor.RegisterCriticalCsv(CSV_UNIDENTIFIED))
            {
                isReport = true;
            }

            foreach (String csvname in critcalCsv)
            {
                if (monitor.RegisterCriticalCsv(csvname))
                {
                    isReport = true;
                    ev.Detail.Messages += " CSV:" + csvname;
                }
            }

            if (!isReport) return false;


            Logger.Debug.Log(ev.Detail.Messages);

            // The debug log above is written even when this id is disabled.
            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;

            ev.Detail.Messages += Resources.MSG_CSV_RETAIN_FREE_SPACE;
            ev.Target = new HyperVTarget(cluster.Manager);
            ev.SendEvent();
            return true;
        }

        internal static readonly string CSV_UNIDENTIFIED = "CSV_UNIDENTIFIED";
    }
}
