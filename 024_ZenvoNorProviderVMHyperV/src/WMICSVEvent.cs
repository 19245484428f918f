/*
 * Turns cluster shared volume conditions into notifications. WMICSVEvent appends the volume name
 * and a free-space or disk-usage message to a resource event addressed to the cluster's manager,
 * then sends it, unless HyperVEventManager has its id disabled. WMICSVStatusEvent reuses that path
 * but replaces the message with the volume's fault state, preceded by the previous state when it
 * reports a transition.
 */
using System;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    class WMICSVEvent : WMIEvent
    {
        protected VolumeInfo csv;

        /// <summary>
        /// Sets the inherited cluster and eventId fields directly instead of reading them from a
        /// WMI event object.
        /// </summary>
        public WMICSVEvent(
            HyperVCluster cluster, VolumeInfo csv, 
            String eventId)
        {
            this.cluster = cluster;
            this.csv = csv;
            this.eventId = eventId;

            Logger.Debug.Log("ID:{0}", this.eventId);
        }

        internal override Boolean ProcessEvent()
        {
            // A disabled id returns false before any message is built or sent.
            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;

            ResourceEvent ev = ToResourceEvent();
            ev.Target = new HyperVTarget(cluster.Manager);
            ev.Detail.Messages += " CSV:" + csv.Name;
            ev.Detail.Messages += CreateMessage();
            Logger.Debug.Log(ev.Detail.Messages);
            ev.SendEvent();
            return true;
        }

        protected virtual String CreateMessage()
        {
            String message;

            // The NotPausedCriticalId branch reports against the critical threshold. Every other
            // id reports against the free-space threshold and adds a usage percentage.
            if (this.eventId.Equals(NotPausedCriticalId))
            {
                message = String.Format(Resources.MSG_CSV_FREE_SPACE, criticalThreshold, csv.Freespace);
                message += Resources.MSG_CSV_RETAIN_FREE_SPACE;
            }
            else
            {
                message = String.Format(Resources.MSG_CSV_FREE_SPACE, freeSpaceThreshold, csv.Freespace);
                // Used space as a truncated percentage. TotalSize 300 and Freespace 100 give 200 /
                // 300 * 100 = 66.67, and the int cast makes it 66.
                int Usage = (int)((csv.TotalSize - csv.Freespace) / (double)csv.TotalSize * 100);
                message += String.Format(Resources.MSG_CSV_DISK_USAGE, diskUsageThreshold, Usage);
            }
            return message;
        }
    }


    /// <summary>
    /// CSV状態通知イベントクラス
    /// </summary>
    class WMICSVStatusEvent : WMICSVEvent
    {

        /// <summary>
        /// 状態遷移を行う前のCSVの状態
        /// </summary>
        private CSVStatus prevstatus;
        private bool isUpdate;

        public WMICSVStatusEvent(
            HyperVCluster cluster, VolumeInfo csv, CSVStatus status,
            String eventId)
            : base(cluster, csv, eventId)
        {
            // Only this constructor records a previous state, and isUpdate tells CreateMessage to
            // report a transition.
            this.prevstatus = status;
            this.isUpdate = true;
        }

        public WMICSVStatusEvent(
            HyperVCluster cluster, VolumeInfo csv, 
            String eventId)
            : base(cluster, csv, eventId)
        {
            this.isUpdate = false;
        }

        /// <summary>
        /// CSVの状態を通知するメッセージを作成します
        /// </summary>
        /// <returns>メッセージ</returns>
        /// <remarks>
        /// 状態遷移の場合は直前の状態と現在の状態を、それ以外は現在の状態を記録する。
        /// </remarks>
        protected override String CreateMessage()
        {
            if (this.isUpdate)
            {
                return String.Format(Resources.MSG_CSV_STATUS_CHANGE, this.prevstatus, this.csv.FaultState);
            }
            else
            {
                return String.Format(Resources.MSG_CSV_STATUS_INFO, this.csv.FaultState);
            }
        }

        /// <summary>
        /// CSVの状態とイベントIDをマッピングします
        /// </summary>
        /// <param name="status">CSVの状態</param>
        /// <returns>イベントID</returns>
        internal static String ToId(CSVStatus status)
        {
            // Builds the event id from the enum name; for example, CSVStatus.NoAccess gives
            // "CSV[NoAccess]". Renaming an enum member therefore changes its id.
            return "CSV[" + status.ToString() + "]";
        }
    }

}
