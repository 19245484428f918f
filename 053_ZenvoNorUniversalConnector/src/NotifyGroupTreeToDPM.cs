/*
 * Turns one group or machine change into job action orders, runs them as a Job and returns the job
 * id. The constructors fix the action type, target group id, an optional machine id list, the
 * group path from before the change, an optional event and the operation name. GetActionOrder
 * reads the group and machines in one transaction and returns no orders when the group is not set
 * to notify. Otherwise it builds orders by action type. InvokeImpl runs them as a Job with the
 * chosen event, and GetResult returns its id or rethrows a failure. InvokeOp logs failures
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using C = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;
namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// グループツリーをDoveryServerに通知する
    /// </summary>
    internal class NotifyGroupTreeToDPM : JobOperation<string>
    {
        /// <summary>
        /// NotSpecify, the field default, matches no case in GetActionOrder, so it produces no
        /// orders and InvokeImpl returns null.
        /// </summary>
        public enum ActionType
        {
            NotifyGroupEdit,
            NotifyGroupMove,
            NotifyMachineLocation,
            NotifyMachineLocationAll,
            NotifyMachineMove,
            NotSpecify
        }

        #region プロパティ

        /// <summary>
        /// 操作を行うために必要な権限を取得
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Sales; }
        }

        /// <summary>
        /// 操作名
        /// </summary>
        protected override string Name
        {
            get { return apiName; }
        }

        /// <summary>
        /// 古いいイベント引数情報
        /// </summary>
        private UniversalConnectorEvent EventDataOldBase
        {
            // Set only when a constructor receives a non-null event; while it stays null,
            // InvokeImpl uses the base EventData instead.
            get;
            set;
        }

        #endregion プロパティ

        #region 変数

        private ActionType actionType = ActionType.NotSpecify;

        private Guid targetGroupId = Guid.Empty;

        /// <summary>
        /// The initial empty list is replaced in every constructor; the two public constructors
        /// without a machine list pass null.
        /// </summary>
        private List<Guid> targetMachineIdList = new List<Guid>();

        /// <summary>
        /// The group path given by the caller, logged as the path before the action; Edit and Move
        /// orders need it, and a non-empty value keeps targetGroupPath from being computed.
        /// </summary>
        private string groupFullPath = string.Empty;

        /// <summary>
        /// Computed in GetActionOrder only when groupFullPath is empty and the group was found;
        /// NotifyMachineLocation requires it.
        /// </summary>
        private string targetGroupPath = string.Empty;

        private string apiName = string.Empty;

        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="targetGroupId"></param>
        /// <param name="targetMachineIdList"></param>
        /// <param name="groupFullPath"></param>
        /// <param name="eventData"></param>
        private NotifyGroupTreeToDPM(ActionType actionType, Guid targetGroupId, List<Guid> targetMachineIdList, string groupFullPath, UniversalConnectorEvent eventData, string apiName)
        {
            this.actionType = actionType;
            this.targetGroupId = targetGroupId;
            this.targetMachineIdList = targetMachineIdList;
            this.groupFullPath = groupFullPath;

            if (eventData != null)
            {
                this.EventDataOldBase = eventData;
            }

            // An empty or null apiName falls back to Utility.GetMethodName(2); the two shorter
            // public constructors always pass a fixed name, so the fallback only applies through
            // the five-argument one.
            this.apiName = (string.IsNullOrEmpty(apiName)) ? Utility.GetMethodName(2) : apiName;
        }

        /// <summary>
        /// コンストラクタ
        /// ※グループツリーを差し替えたので、再配置の処理を行う
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="targetGroupId"></param>
        public NotifyGroupTreeToDPM(ActionType actionType, Guid targetGroupId, string groupFullPath, UniversalConnectorEvent eventData, string apiName)
            : this(actionType, targetGroupId, null, groupFullPath, eventData, apiName)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// ※グループツリーを差し替えたので、再配置の処理を行う
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="targetGroupId"></param>
        public NotifyGroupTreeToDPM(ActionType actionType, Guid targetGroupId)
            : this(actionType, targetGroupId, null, string.Empty, null, "NotifyMachineLocation")
        {
        }

        /// <summary>
        /// コンストラクタ
        /// ※機器を別のグループに移動させたので、再配置の処理を行う
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="targetMachineIdList"></param>
        /// <param name="targetGroupId"></param>
        public NotifyGroupTreeToDPM(ActionType actionType, List<Guid> targetMachineIdList, Guid targetGroupId, UniversalConnectorEvent eventData)
            : this(actionType, targetGroupId, targetMachineIdList, string.Empty, eventData, "NotifyMachineMove")
        {
        }

        #endregion Constructor

        #region ActionOrder取得

        /// <summary>
        /// アクションオーダーを取得する
        /// </summary>
        /// <returns></returns>
        protected override ZenvoNor.Core.ActionOrder[] GetActionOrder()
        {
            List<ZenvoNor.Core.ActionOrder> actionOrders = new List<ZenvoNor.Core.ActionOrder>();
            ZenvoNor.Model.ServerGroup targetGroup = null;
            List<ZenvoNor.Model.Machine> targetMachineList = null;

            using (C.Transaction t = C.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup daoG = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                ZenvoNor.ConfigurationManagement.Dao.Machine daoM = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                // An empty target group id leaves targetGroup null, which skips the notify check
                // and the path lookup below.
                if (this.targetGroupId != Guid.Empty)
                {
                    targetGroup = daoG.Read(this.targetGroupId);
                }

                // A found group whose setting says not to notify stops everything:
                // NotifyMachineLocation treats it as an argument error, while every other type,
                // including NotifyMachineLocationAll, returns no orders.
                if (targetGroup != null && !daoG.IsNotifyToDpm(targetGroup))
                {
                    if (this.actionType == ActionType.NotifyMachineLocation)
                    {
                        throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageInvalidDpmSetting, targetGroup.Name));
                    }

                    Logger.DebugLogging(DLevel.Detail, string.Format(this.Culture, "Setting that notify to DPM is invalid in specified ({0}).", targetGroup.Name));
                    return actionOrders.ToArray();
                }

                // The two-argument constructor passes an empty groupFullPath, so a found group
                // gets its path here with true as the last argument. The five-argument constructor
                // with a non-empty path leaves targetGroupPath empty, which makes
                // NotifyMachineLocation throw below.
                if (targetGroup != null && string.IsNullOrEmpty(this.groupFullPath))
                {
                    this.targetGroupPath = daoG.GetFullPath(targetGroup, PathDelimiter.Slash, true);
                }

                // Machines are read only for a non-empty id list; a null or empty list leaves
                // targetMachineList null.
                if (targetMachineIdList != null && targetMachineIdList.Count != 0)
                {
                    targetMachineList = new List<ZenvoNor.Model.Machine>(daoM.Enumerate(this.targetMachineIdList));
                }
            }

            ZenvoNor.Core.ActionOrder order = null;
            switch (this.actionType)
            {
                case ActionType.NotifyGroupEdit:
                    // Edit and Move both need the path from before the change and the group as now
                    // stored; if either is missing, the order is skipped with an info log.
                    if (string.IsNullOrEmpty(this.groupFullPath) || targetGroup == null)
                    {
                        Logger.DebugLogging(DLevel.Info, "NotifyGroupEdit action is skiped : GroupFullPath or TargetGroup is nul or empty.");
                        break;
                    }
                    Logger.DebugLogging(DLevel.Detail, string.Format(this.Culture, "ActionOrder.NotifyGroupEditOrder: Group is {0}, GroupPath(before action) is {1}", targetGroup.Name, this.groupFullPath));
                    // Single orders use an empty Guid and sequence 0, and the job description gets
                    // the group name appended in parentheses.
                    order = ZenvoNor.Core.ActionOrder.NotifyGroupEditOrder(Guid.Empty, 0, this.groupFullPath, targetGroup);
                    //Jobの説明に対象を追記
                    order.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", targetGroup.Name);
                    actionOrders.Add(order);
                    break;
                case ActionType.NotifyGroupMove:
                    if (string.IsNullOrEmpty(this.groupFullPath) || targetGroup == null)
                    {
                        Logger.DebugLogging(DLevel.Info, "NotifyGroupMove action is skiped : GroupFullPath or TargetGroup is nul or empty.");
                        break;
                    }
                    Logger.DebugLogging(DLevel.Detail, string.Format(this.Culture, "ActionOrder.NotifyGroupMoveOrder: Group is {0}, GroupPath(before action) is {1}", targetGroup.Name, this.groupFullPath));
                    order = ZenvoNor.Core.ActionOrder.NotifyGroupMoveOrder(Guid.Empty, 0, this.groupFullPath, targetGroup);
                    //Jobの説明に対象を追記
                    order.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", targetGroup.Name);
                    actionOrders.Add(order);
                    break;
                case ActionType.NotifyMachineLocation:
                    // Checking the path also guards the targetGroup uses below, because
                    // targetGroupPath is only non-empty when the group was found.
                    if (string.IsNullOrEmpty(this.targetGroupPath))
                    {
                        throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessage, "GroupPath"));
                    }
                    Logger.DebugLogging(DLevel.Detail, string.Format(this.Culture, "ActionOrder.NotifyMachineLocationOrder: Group is {0}", targetGroup.Name));
                    order = ZenvoNor.Core.ActionOrder.NotifyMachineLocationOrder(Guid.Empty, 0, this.targetGroupPath);
                    //Jobの説明に対象を追記
                    order.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", targetGroup.Name);
                    actionOrders.Add(order);
                    break;
                case ActionType.NotifyMachineLocationAll:
                    Logger.DebugLogging(DLevel.Detail, string.Format(this.Culture, "ActionOrder.NotifyMachineLocationAllOrder"));
                    // Needs no group or path; it is only reached when no found group blocked
                    // notification above.
                    actionOrders.Add(ZenvoNor.Core.ActionOrder.NotifyMachineLocationAllOrder(Guid.Empty, 0));
                    break;
                case ActionType.NotifyMachineMove:
                    // All machines must be found: with three ids but only two machines read, the
                    // counts differ and no move order is built for any of them.
                    if (targetMachineList == null || targetMachineList == null || targetGroup == null || (this.targetMachineIdList.Count != targetMachineList.Count))
                    {
                        Logger.DebugLogging(DLevel.Info, "NotifyMachineMove action is skiped : TargetMachine or TargetGroup is nul.");
                        break;
                    }
                    int count = 0;
                    foreach (ZenvoNor.Model.Machine machine in targetMachineList)
                    {
                        Logger.DebugLogging(DLevel.Detail, string.Format(this.Culture, "ActionOrder.NotifyMachineMoveOrder: Machine is {0}, Group is {1}", machine.Name, targetGroup.Name));
                        // Each machine gets its own order, numbered 0, 1, 2 and so on by count,
                        // with the machine name added to the description.
                        order = ZenvoNor.Core.ActionOrder.NotifyMachineMoveOrder(Guid.Empty, count, machine, targetGroup);
                        //Jobの説明に対象を追記
                        order.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", machine.Name);
                        actionOrders.Add(order);
                        count++;
                    }
                    break;
                default:
                    break;

            }

            return actionOrders.ToArray();
        }
        #endregion AcrtionOrder取得

        #region Jobの実行

        /// <summary>
        /// Runs the operation without letting failures reach the caller: any exception from
        /// InvokeImpl is logged and dropped, the completion log is still written, and the result is
        /// discarded.
        /// </summary>
        public void InvokeOp()
        {
            if (Logging)
            {
                Logger.StartLogging(Name);
            }
            try
            {
                this.InvokeImpl();
            }
            catch (Exception e)
            {
                Logger.ExceptionLogging(e);
            }
            if (Logging)
            {
                Logger.CompleteLogging(Name);
            }
        }

        /// <summary>
        /// オペレーションの実行
        /// </summary>
        protected override string InvokeImpl()
        {
            // An event handed to the constructor takes priority over the operation's own
            // EventData; the Job receives exactly one event.
            ZenvoNor.Core.EventBase[] eventDatas = (this.EventDataOldBase == null) ? new ZenvoNor.Core.EventBase[] { EventData } : new ZenvoNor.Core.EventBase[] { EventDataOldBase };
            List<ZenvoNor.Core.ActionOrder> actionOrders = new List<ZenvoNor.Core.ActionOrder>(this.GetActionOrder());

            if (actionOrders == null || actionOrders.Count == 0)
            {
                // No orders means no job and no information log, and null is returned instead of a
                // job id.
                return null;
            }

            ZenvoNor.Core.Job jobReplace = new ZenvoNor.Core.Job(eventDatas, actionOrders.ToArray());
            OutputInformationLog();

            // IsSync is passed to DoJob and also decides in GetResult whether action results are
            // inspected.
            jobReplace.DoJob(this.IsSync);
            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.Detail, "JobId : " + jobReplace.JobId);
            }

            return this.GetResult(jobReplace);
        }

        /// <summary>
        /// 操作の結果生成する処理
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        protected override string GetResult(ZenvoNor.Core.Job job)
        {
            // In synchronous mode, the first action frame in frame order that recorded an
            // exception has it rethrown, so the caller gets that exception instead of the job id;
            // asynchronous runs always return the id.
            if (this.IsSync)
            {
                int length = job.GetActionFrame().Length;
                for (int i = 0; i < length; i++)
                {
                    Exception happenEx = job.GetActionFrame()[i].HappenedException;
                    if (happenEx != null)
                    {
                        throw happenEx;
                    }
                }
            }

            return job.JobId;
        }
        #endregion
    }
}
