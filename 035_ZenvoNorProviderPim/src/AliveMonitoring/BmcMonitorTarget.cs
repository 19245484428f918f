/*
 * Tracks alive-monitoring of one BMC: the constructor works out the address to probe from the
 * account, and each probe round is recorded as a TaskItem. AddTask creates the task under the
 * current MonitoringStage, and EndTask closes it with its result. The task list is the shared
 * state behind FaultCount, InProcess, LastTaskTime, GetCurrentTask and FindTask, so a task has to
 * be added before it can be ended or found. SetState stores a fixed result in PingResult or
 * IpmiResult according to MonitoringStage, so MonitoringStage must be set before it is called.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// 監視タスクアイテムクラス
    /// </summary>
    internal class TaskItem
    {
        /// <summary>
        /// ユニーク識別ID
        /// </summary>
        public Guid Id { get; private set; }
        /// <summary>
        /// 設定監視フェーズ
        /// </summary>
        public BmcMonitoringStage Stage { get; private set; }
        /// <summary>
        /// 監視結果
        /// </summary>
        public HardwarePartsState State { get; private set; }
        /// <summary>
        /// 監視開始時刻
        /// </summary>
        public DateTime StartTime { get; private set; }
        /// <summary>
        /// 監視終了時刻
        /// IsNull:監視中
        /// IsNotNull:終了
        /// </summary>
        public DateTime? EndTime { get; private set; }
        /// <summary>
        /// ユーザフィールド
        /// </summary>
        public object Tag { get; private set; }

        /// <summary>
        /// 監視中フラグ
        /// </summary>
        public bool InProcess { get { return !EndTime.HasValue; } }

        public TaskItem(BmcMonitoringStage stage, object tag)
        {
            // Id is the key EndTask and the callers use to find this task again, so each task gets
            // a fresh one.
            this.Id = Guid.NewGuid();
            // The state stays Unknown until Complete runs, and FaultCount ignores Unknown, so a
            // running task never counts as a fault.
            this.State = HardwarePartsState.Unknown;
            // A null EndTime is what makes InProcess true, so a new task counts as running at
            // once.
            this.EndTime = null;
            this.Stage = stage;
            this.Tag = tag;
            // The start time is taken at construction; FindTask without a tag uses it to pick the
            // newest task of a stage.
            this.Start();
        }
        public void Start()
        {
            // Only StartTime is reset here; EndTime and State are left as they are, so calling
            // this on a completed task does not reopen it.
            this.StartTime = System.DateTime.Now;
        }
        public void Complete(HardwarePartsState state)
        {
            // A task is completed only once: later calls keep the first state and end time.
            if (this.EndTime.HasValue)
            {
                return;
            }
            this.State = state;
            this.EndTime = System.DateTime.Now;
        }
    }

    /// <summary>
    /// BMC監視対象クラス
    /// </summary>
    internal class BmcMonitorTarget : IIpmiTarget, IPingTarget, IMonitorTarget
    {
        /// <summary>
        /// BMC機器情報
        /// </summary>
        public ZenvoNor.Model.Machine Machine { get; private set; }

        /// <summary>
        /// 監視先Ipアドレス
        /// </summary>
        public IPAddress MonitoringIPAddress { get; private set; }

        /// <summary>
        /// Ping監視設定フラグ
        /// </summary>
        public bool EnablePingMonitor { get; private set; }

        /// <summary>
        /// Ping監視結果
        /// </summary>
        public HardwarePartsState PingResult { get; set; }

        /// <summary>
        /// Ipmi監視先アカウント情報
        /// </summary>
        public ZenvoNor.Model.MachineAccount Account { get; private set; }

        /// <summary>
        /// Ipmi監視結果
        /// </summary>
        public HardwarePartsState IpmiResult { get; set; }

        /// <summary>
        /// 監視終了フラグ
        /// 監視結果が通知上限回数を超えたか
        /// </summary>
        public bool MonitorCompleted { get; set; }

        /// <summary>
        /// 設定監視フェーズ
        /// </summary>
        public BmcMonitoringStage MonitoringStage { get; set; }

        /// <summary>
        /// 発報回数
        /// </summary>
        public int FaultCount { get { return this.tasks.Count(x => x.State != HardwarePartsState.Normal && x.State != HardwarePartsState.Unknown); } }

        /// <summary>
        /// 監視中フラグ
        /// </summary>
        public bool InProcess { get { return this.tasks.Count(x => x.InProcess) != 0; } }

        /// <summary>
        /// 最終監視日時
        /// </summary>
        public DateTime? LastTaskTime { get { var ret = this.tasks.Where(x => !x.InProcess).OrderByDescending(x => x.EndTime).ToArray(); if (ret.Length == 0) return null; return ret[0].EndTime; } }

        /// <summary>
        /// タスクリスト
        /// </summary>
        private List<TaskItem> tasks = new List<TaskItem>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="account"></param>
        public BmcMonitorTarget(ZenvoNor.Model.Machine machine, ZenvoNor.Model.MachineAccount account)
        {
            // Both results start as Unknown and monitoring begins at the Ping stage.
            this.PingResult = HardwarePartsState.Unknown;
            this.IpmiResult = HardwarePartsState.Unknown;
            this.MonitoringStage = BmcMonitoringStage.Ping;
            this.MonitorCompleted = false;

            this.Machine = machine;
            this.Account = account;
            // Domain and Dispname names are resolved through DNS and the first returned address is
            // used. IPv4 and IPv6 text is parsed directly. Any other HostnameType leaves
            // MonitoringIPAddress null.
            switch (account.HostnameType)
            {
                case HostnameType.Domain:
                case HostnameType.Dispname:
                    this.MonitoringIPAddress = Dns.GetHostAddresses(account.Hostname)[0];
                    break;
                case HostnameType.IPv4:
                case HostnameType.IPv6:
                    this.MonitoringIPAddress = IPAddress.Parse(account.Hostname);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// タスク登録・新規監視開始
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public Guid AddTask(object tag)
        {
            // The task is stamped with the stage current at this moment. Changing MonitoringStage
            // later does not move it, so GetCurrentTask no longer finds it under the new stage.
            TaskItem newTask = new TaskItem(this.MonitoringStage, tag);

            this.tasks.Add(newTask);

            return newTask.Id;
        }

        /// <summary>
        /// タスク更新・監視結果
        /// </summary>
        /// <param name="tId"></param>
        /// <param name="tState"></param>
        public void EndTask(Guid tId, HardwarePartsState tState)
        {
            // An unknown id is ignored with no error. A task that is already completed keeps its
            // first result, because Complete ignores repeats.
            TaskItem task = this.tasks.Find(x => x.Id == tId);

            if (task == null)
            {
                return;
            }

            task.Complete(tState);
        }

        /// <summary>
        /// 現在実行中の監視タスクを取得
        /// </summary>
        /// <returns></returns>
        public TaskItem GetCurrentTask()
        {
            // Returns the first task in insertion order that is still open and belongs to the
            // current stage, or null if there is none.
            return this.tasks.Find(x => (x.Stage == this.MonitoringStage) && x.InProcess);
        }

        /// <summary>
        /// 監視タスクを検索
        /// </summary>
        /// <param name="mStage"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public TaskItem FindTask(BmcMonitoringStage mStage, object tag)
        {
            if (tag != null)
            {
                // With a tag, this returns the first task of that stage whose Tag equals the tag,
                // whether the task is open or finished.
                return this.tasks.Find(x => x.Stage == mStage && x.Tag.Equals(tag));
            }
            else
            {
                // Without a tag, the most recently started task of the stage is returned. For
                // example, Ping tasks started at 10:00 and 10:05 give the 10:05 task.
                var tasks = this.tasks.Where(x => x.Stage == mStage).OrderByDescending(x => x.StartTime).ToArray();
                if (tasks.Length != 0)
                {
                    return tasks[0];
                }
                return null;
            }
        }

        /// <summary>
        /// 監視結果固定
        /// </summary>
        /// <param name="mState"></param>
        public void SetState(HardwarePartsState mState)
        {
            // Only the Ping and Ipmi stages have a result slot; for any other stage the call
            // changes nothing.
            if (MonitoringStage == BmcMonitoringStage.Ping)
            {
                this.PingResult = mState;
            }
            else if (MonitoringStage == BmcMonitoringStage.Ipmi)
            {
                this.IpmiResult = mState;
            }
        }
    }
}
