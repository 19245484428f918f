/*
 * Resolves the object that a single resource event targets (a machine, a server group, a
 * monitoring manager or a custom object), collects the policies attached to it, and turns the
 * first policy setting that matches the event into an ordered ActionOrder array that MakeJob wraps
 * into a Job. DoAnalysis must run before MakeJob; it fills the instance fields that later steps
 * read, such as policys, machine, resourceGroup and useAsLock. After the orders are built, it
 * rechecks the target's managed, event-policy, maintenance, in-process and AS lock state, and any
 * failed check leaves no actions. A compound setting that must wait for other events does not
 * block the thread: it throws PoliclyAnalyzeWaitingException with a resume time and a step length.
 * A later DoAnalysis call on the same instance then skips the target lookup, because policys is
 * already filled, and continues from the saved totalSleepTime and
 * afterPoliclyAnalyzeWaitingException.
 */
namespace ZenvoNor.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.ActionSequence;
    using System.Collections.Concurrent;
    using System.Globalization;
    using ZenvoNor.Model;
    using System.Linq;

    /// <summary>
    /// I do the analysis of the policy applied to a ResourceEvent.
    /// </summary>
    internal class ResourceEventAnalyzer
    {
        /// <summary>
        /// 内部ポリシー一覧
        /// </summary>
        private static IReadOnlyDictionary<string, Tuple<Policy ,IReadOnlyDictionary<PolicySetting, DataAccess.PolicyActionOrder[]>>> InternalPolicies; 

        /// <summary>
        /// 内部ポリシーをあらかじめ取得しておく
        /// </summary>
        static ResourceEventAnalyzer()
        {
            // The static constructor runs once before the class is first used, so every analyzer
            // shares this table of built-in policies keyed by policy name. It is read only for
            // events whose RunOnlyPolicyInfo flag is set. If GetInternalPolicy throws here, the
            // type cannot be initialized and no analyzer can be created.
            InternalPolicies = PolicyUtility.GetInternalPolicy();
        }

        /// <summary>
        /// Holds the event passed to the constructor. Matching and parameter building read only
        /// index 0, while PutManagementLog and the message setters walk every entry, and MakeJob
        /// hands the whole array to the Job.
        /// </summary>
        private List<ResourceEvent> resourceEvents = new List<ResourceEvent>();
        /// <summary>
        /// Runs parallel to resourceEvents. Only entry 0 is read, and only to choose the base time
        /// of a compound-event search when that entry has an EventNumber.
        /// </summary>
        private List<EventHistory> eventHistoryList = new List<EventHistory>();
        /// <summary>
        /// Receives the name of each policy that came from a manager, on both the machine-event
        /// path and the manager-event path.
        /// </summary>
        private List<string> managerPolicyGroup = new List<string>();
        /// <summary>
        /// Policies collected for the target, in evaluation order: manager policies first, then
        /// machine, group or custom object policies. The order matters because
        /// getActionOrderFromPolicy stops at the first matching setting. A non-empty list also
        /// tells DoAnalysis, on a later call, to skip the target lookup.
        /// </summary>
        private List<Policy> policys = new List<Policy>();

        /// <summary>
        /// Caches the result of EnumerateOrder per policy Identifier. A resumed analysis therefore
        /// reuses the setting-to-actions table instead of querying it again.
        /// </summary>
        private Dictionary<Guid, Dictionary<PolicySetting, DataAccess.PolicyActionOrder[]>> policyTableList =
            new Dictionary<Guid, Dictionary<PolicySetting, DataAccess.PolicyActionOrder[]>>(); 

        /// <summary>
        /// ポリシーを検索した時点のResourceEvent発生時の機器情報
        /// </summary>
        private Machine machineWhenHappened = null;

        /// <summary>
        /// 機器情報を取得した時刻
        /// </summary>
        private DateTime machineDataGetTime = DateTime.MinValue;

        /// <summary>
        /// The machine as currently known. DoAnalysis rereads it from the database after building
        /// orders when more than one second has passed since machineDataGetTime.
        /// </summary>
        private Machine machine = null;
        /// <summary>
        /// Set only when the event GUID does not resolve to a machine. It is cleared on each fresh
        /// lookup, so a machine result always takes precedence.
        /// </summary>
        private ServerGroup group = null;

        /// <summary>
        /// Filled either by a group-targeted event or by getPolicyFromMachine from the machine's
        /// running group. It is used for the AS lock check on group targets and for the Group
        /// parameter.
        /// </summary>
        private ServerGroup resourceGroupModel = null;
        /// <summary>
        /// Full path of resourceGroupModel. It is handed to escalation actions as parameter index
        /// -2 and stays null when no group was resolved.
        /// </summary>
        private string resourceGroup = null;
        /// <summary>
        /// Set true only for machine targets. It is exposed through UseLock only together with
        /// useAsLock.
        /// </summary>
        private bool useLock = false;
        /// <summary>
        /// Turned on while building parameters for any ActionSequence action that lacks the NoLock
        /// constraint, or whose attribute lookup failed. DoAnalysis resets it before each run.
        /// </summary>
        private bool useAsLock = false;

        /// <summary>
        /// Name of the first policy that contributed an Escalation action during this analysis. It
        /// is passed to escalations as parameter index -1.
        /// </summary>
        private string reportPolicyName = null;
        /// <summary>
        /// Set only for events aimed at a monitoring manager. It takes the host name, else the IP
        /// address, else the manager's ToString. It becomes escalation parameter index -3.
        /// </summary>
        private string resourceManagerName = null;

        /// <summary>
        /// Stays null unless DoAnalysis passes every status check. MakeJob returns null in that
        /// case.
        /// </summary>
        private ActionOrder[] actions = null;
        private bool enableManagerPolicyAtMachinEvent = false; 

        /// <summary>
        /// The last no-action reason. Each setNoActionMessage call overwrites it, so only the final
        /// reason survives.
        /// </summary>
        private string noActionMessage = null;
        private string doActionMessage = null;

        /// <summary>
        /// Seconds already waited for the current compound setting. It is subtracted from the
        /// setting's wait time, and after a resume it is recomputed from the clock in
        /// getActionOrderFromPolicy.
        /// </summary>
        private int totalSleepTime = 0;
        /// <summary>
        /// PoliclyAnalyzeWaitingExceptionで例外を返した後、ポリシー解析が終わった時にポリシー解析で
        /// スリープしていたか判定するフラグ
        /// </summary>
        private bool afterPoliclyAnalyzeWaitingException = false;

        /// <summary>
        /// Reports true only when both a machine target (useLock) and a locking action (useAsLock)
        /// are present. Reading the property while useAsLock is false also clears useLock for good.
        /// </summary>
        public bool UseLock { get { if (!this.useAsLock) this.useLock = false; return this.useLock; } }

        /// <summary>
        /// I assume as initial value a time.
        /// 
        ///  初期値として入れておく時刻
        /// </summary>
        private DateTime checkTime = DateTime.UtcNow;

        /// <summary>
        /// ResourceEventに指定されているポリシーを処理するためのActionOrderを作る。
        /// </summary>
        public ResourceEventAnalyzer(ResourceEvent item, EventHistory eh)
        {
            // The analyzer starts with one event and its history entry. No lookup is done until
            // DoAnalysis.
            this.resourceEvents.Add(item);
            this.eventHistoryList.Add(eh);
        }

        /// <summary>
        /// ResourceEventにマネージャポリシーを参照するかを取得・設定します 
        /// </summary>
        public bool EnableManagerPolicyAtMachinEvent
        {
            get
            {
                // A flag read by DoAnalysis. When true, a machine event also pulls in the policy
                // of the manager that owns the machine, evaluated ahead of the machine's own
                // policies.
                return this.enableManagerPolicyAtMachinEvent;
            }
            set
            {
                this.enableManagerPolicyAtMachinEvent = value;
            }
        }

        /// <summary>
        ///  カスタムオブジェクトを処理できるようにリファクタリングしたもの
        /// </summary>
        /// <returns></returns>
        public Job MakeJob()
        {
            // Null means DoAnalysis has not run yet, a status check blocked the action, no setting
            // matched, or an exception was swallowed.
            if (this.actions == null)
            {
                return null;
            }

            if (this.actions.Length == 0)
            {
                return null;
            }

            // The job receives every event in resourceEvents together with the ordered actions.
            return new Job(this.resourceEvents.ToArray(), this.actions);
        }

        /// <summary>
        /// Logging the policy information in the operation log.
        /// </summary>
        /// <param name="logLevel"> ManagementLogに記録するログレベル。</param>
        /// <param name="msg"> 操作ログへ記録するメッセージ </param>
        private void PutManagementLog(ZenvoNor.EventHistoryLevel logLevel, string msg)
        {
            // Writes the same message once per event that has an EventNumber. A failure is logged
            // and swallowed, so logging never aborts the analysis.
            try
            {
                // 一つのResourceEventから複数のResourceEventが作られた場合、
                // ResourceEventに関連付けられたEventNumberを元に、すべて操作履歴に記録を行う。
                foreach (ResourceEvent item in this.resourceEvents)
                {
                    if (!string.IsNullOrEmpty(item.EventNumber))
                    {
                        DataAccess.ManagementLog.InformationLog(item.EventNumber, logLevel, msg);
                    }
                }
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
            }
        }
        /// <summary>
        /// 処置対象外のメッセージを取得する。マニュアル的なもの
        /// </summary>
        public string NoActionMessage
        {
            get { return this.noActionMessage; }
        }

        /// <summary>
        /// 処置対象のメッセージを取得する。 マニュアル的なもの
        /// </summary>
        public string DoActionMessage
        {
            get { return this.doActionMessage; }
        }

        /// <summary>
        /// Want to set a message telling you that the treatment is not because in the conditions of the policy.
        /// </summary>
        /// <param name="msg">処置対象外の理由を表す文字列をセットする。マニュアル的なもの</param>
        private void setNoActionMessage(string msg)
        {
            try
            {
                // Logs the change from the previous reason to the new one, for example "[E1]
                // old->new", for each numbered event. The field is assigned only afterwards, so
                // the log shows both values.
                foreach(var item in this.resourceEvents)
                {
                    if (!string.IsNullOrEmpty(item.EventNumber))
                    {
                        ResourceEventListener.Logger(DLevel.INFO,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "[{0}] {1}->{2}",
                                item.EventNumber,
                                noActionMessage,
                                msg));
                    }
                }
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
            }
            this.noActionMessage = msg;
        }

        /// <summary>
        /// Want to set a message to perform treatment.
        /// </summary>
        /// <param name="msg">処置対象のメッセージをセットする。マニュアル的なもの</param>
        private void setDoActionMessage(string msg)
        {
            try
            {
                // Logs the change in the same "[number] old->new" form as setNoActionMessage
                // before the field is overwritten.
                foreach (var item in this.resourceEvents)
                {
                    if (!string.IsNullOrEmpty(item.EventNumber))
                    {
                        ResourceEventListener.Logger(DLevel.INFO,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "[{0}] {1}->{2}",
                                item.EventNumber,
                                doActionMessage, 
                                msg));
                    }
                }
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
            }
            this.doActionMessage = msg;
        }

        private bool isDeviceEvent()
        {
            // Treats the event as device-related only when both the target device and its IP are
            // present. This gates the custom object machine rewrite in getActionOrderFromPolicy.
            return this.resourceEvents[0].TargetDevice != null
                && this.resourceEvents[0].TargetDevice.Ip != null;
        }

        /// <summary>
        /// Policy and do the analysis of the action. 
        /// In term executable, because it grasps the device location information at this point, it must select in the console to narrow down the policy. 
        /// In conditions of allowing it requires a certain time, and it must not be spread to be analyzed in the ResouceEvent process.
        /// </summary> 
        public void DoAnalysis()
        {
            // Both messages are cleared on every call, including a resumed call, so they reflect
            // only this pass.
            this.noActionMessage = null;
            this.doActionMessage = null;

            Policy tempPolicy;
            List<Policy> managPoliclyList = null;
            // Reset here because makeOrderParams sets it again while building the orders in this
            // pass.
            this.useAsLock = false;

            try
            {
                // マシンもしくはグループが見つからない場合、ここで取得している。
                if (this.policys.Count == 0)
                {
                    // GUIDから、機器又はグループを特定する
                    this.machine = GuidToMachine(this.resourceEvents[0].Target.Guid);
                    // The lookup order is machine, then server group, then monitoring manager,
                    // then custom object. Each is tried only when the earlier lookup returned
                    // null, and the lookup helpers return null on failure.
                    this.group = null;
                    if (this.machine == null)
                    {
                        this.group = GuidToGroup(this.resourceEvents[0].Target.Guid);
                    }
                    // Start of the one-second window that decides whether the machine is reread
                    // after the orders are built.
                    this.machineDataGetTime = DateTime.UtcNow;
                    // Snapshot of the state at policy lookup time. This reference survives a later
                    // reread of this.machine, so the checks below can compare the then and now
                    // states.
                    this.machineWhenHappened = this.machine;

                    // 操作履歴のみにポリシー情報を通知するイベントの場合、以降の処理を行わず、
                    // 組み込みポリシーをここで設定する
                    if (resourceEvents[0].RunOnlyPolicyInfo)
                    {
                        // A built-in policy is added only if its name is in the table. Otherwise
                        // policys stays empty and getActionOrderFromPolicy returns an empty array,
                        // so no actions result.
                        if (InternalPolicies.ContainsKey(resourceEvents[0].Policy.Name))
                        {
                            this.policys.Add(InternalPolicies[resourceEvents[0].Policy.Name].Item1);
                        }
                    }
                    else
                    {

                        // 機器情報が取得できた場合の処理
                        if (this.machine != null)
                        {
                            // Records all five status values before any of them decides the
                            // outcome.
                            ResourceEventListener.Logger(
                                ZenvoNor.DLevel.CONTROL,
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    "[{0}] machine({1})  Managed[{2}]  Execute[{3}]  EventPolicy[{4}]  Maintenance[{5}]  Running[{6}]",
                                    this.resourceEvents[0].EventNumber,
                                    this.machine.Name,
                                    this.machine.ManagedStatus.ToString(), // 管理状態
                                    this.machine.ExecuteStatus.ToString(), // 処理中状態 
                                    this.machine.EventPolicyStatus.ToString(), // ASイベント状態
                                    this.machine.MaintenanceStatus.ToString(), // メンテナンス状態
                                    this.machine.RunningStatus.ToString())); // 提供状態

                            // Check for ManagedStatus
                            if (this.machine.ManagedStatus != ManagedStatus.Managed)
                            {
                                // An unmanaged machine ends the analysis before any policy is
                                // collected.
                                this.setNoActionMessage(Resource.TargetUnmanaged);
                                return;
                            }

                            // The lock flag applies only to machine targets; the group path below
                            // sets it false.
                            this.useLock = true;
                            ResourceEventListener.Logger(
                                ZenvoNor.DLevel.DEBUG,
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    "[{0}] ResourceEvent's machine is {1} ({2})",
                                    this.resourceEvents[0].EventNumber,
                                    this.machine.Name,
                                    this.machine.UnitName));

                            // マネージャ共通検出が有効なら、機器が属するマネージャのポリシーも対象にする
                            #region managermachine

                            if (this.enableManagerPolicyAtMachinEvent)
                            {
                                // Exceptions from the manager lookup are logged inside
                                // GuidToManager, so mgr can be null here.
                                Manager mgr = GuidToManager(this.machine);
                                ResourceEventListener.Logger(
                                    ZenvoNor.DLevel.CONTROL,
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        "[{0}] ResourceEvent's Manager Type is {1}",
                                        this.resourceEvents[0].EventNumber,
                                        mgr == null ? "null" : mgr.Type.ToString()));

                                // Only one manager policy is taken.
                                tempPolicy = mgr == null ? null : getPolicyFromManager(mgr);
                                if (tempPolicy != null)
                                {
                                    ResourceEventListener.Logger(
                                        ZenvoNor.DLevel.CONTROL,
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] Policy(manager) is {1}",
                                            this.resourceEvents[0].EventNumber,
                                            tempPolicy.Name));
                                    // Added before the machine policies, so a matching manager
                                    // setting wins over the machine's own settings.
                                    this.policys.Add(tempPolicy);

                                    // マネージャに設定されているポリシー名を記録する
                                    this.managerPolicyGroup.Add(tempPolicy.Name);
                                }
                            }

                            #endregion managermachine

                            // Apart from returning policies, this call sets resourceGroupModel and
                            // resourceGroup for a running machine.
                            managPoliclyList = this.getPolicyFromMachine(this.machine);
                            if (managPoliclyList != null)
                            {
                                foreach (Policy p in managPoliclyList)
                                {
                                    ResourceEventListener.Logger(
                                        ZenvoNor.DLevel.CONTROL,
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] Policy(machine) is {1}",
                                            this.resourceEvents[0].EventNumber,
                                            p.Name));
                                    this.policys.Add(p);
                                }
                            }
                        }
                        else if (group != null)
                        {
                            // A group target keeps its model for the AS lock check and for the
                            // Group parameter.
                            this.resourceGroupModel = group;
                            this.resourceGroup = DataAccess.ServerGroup.GetFullPath(group);
                            // Group events never ask for the machine lock.
                            this.useLock = false;
                            ResourceEventListener.Logger(
                                ZenvoNor.DLevel.CONTROL,
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    "[{0}] ResourceEvent's group is {1}",
                                    this.resourceEvents[0].EventNumber,
                                    this.resourceGroup));

                            // Returns the group's policies, possibly extended with the parent
                            // group's, or null on error.
                            managPoliclyList = this.getGroupPolicy(group);
                            if (managPoliclyList != null)
                            {
                                foreach (Policy p in managPoliclyList)
                                {
                                    ResourceEventListener.Logger(
                                        ZenvoNor.DLevel.CONTROL,
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] Policy(group) is {1}",
                                            this.resourceEvents[0].EventNumber,
                                            p.Name));
                                    this.policys.Add(p);
                                }
                            }
                        }
                        else
                        {
                            // GUIDから機器が取得できなかった場合（監視マネージャに対するイベント）の処理
                            Manager resourceManager = DataAccess.Manager.Read(resourceEvents[0].Target.Guid);
                            // Reached only when the GUID matched neither a machine nor a group.
                            if (resourceManager != null)
                            {
                                // Prefers the host name; an empty host name falls through to the
                                // IP, and then to ToString.
                                if (!string.IsNullOrEmpty(resourceManager.HostName))
                                {
                                    this.resourceManagerName = resourceManager.HostName;
                                }
                                else if (resourceManager.IpAddress != null)
                                {
                                    this.resourceManagerName = resourceManager.IpAddress.ToString();
                                }
                                else
                                {
                                    this.resourceManagerName = resourceManager.ToString();
                                }

                                ResourceEventListener.Logger(
                                    ZenvoNor.DLevel.CONTROL,
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        "[{0}] ResourceEvent's manager is {1} : HostName({2}) Ip({3}) [{4}]",
                                        this.resourceEvents[0].EventNumber,
                                        resourceManager.Type.ToString(), 
                                        resourceManager.HostName,
                                        resourceManager.IpAddress,
                                        resourceManager.Description));

                                // A manager event uses at most the single policy returned for that
                                // manager.
                                tempPolicy = getPolicyFromManager(resourceManager);
                                if (tempPolicy != null)
                                {
                                    ResourceEventListener.Logger(
                                        ZenvoNor.DLevel.CONTROL,
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] Policy(manager) is {1}",
                                            this.resourceEvents[0].EventNumber,
                                            tempPolicy.Name));
                                    this.policys.Add(tempPolicy);

                                    // マネージャに設定されているポリシー名を記録する
                                    this.managerPolicyGroup.Add(tempPolicy.Name);
                                }
                            }
                            else
                            {
                                // The last lookup kind. If it also returns null, policys stays
                                // empty and no actions result.
                                var customObject = GuidToCustomObject(resourceEvents[0].Target.Guid);
                                if (customObject != null)
                                {
                                    // The managed status is judged from the custom object together
                                    // with the event's target model, and an unmanaged object stops
                                    // the analysis before its policies are taken.
                                    if (CustomObjectManagement.GetCustomObjectManagedStatus(customObject, resourceEvents[0].TargetDevice.TargetModel)
                                        != ManagedStatus.Managed)
                                    {
                                        this.setNoActionMessage(Resource.TargetUnmanaged);
                                        return;
                                    }
                                    // Every policy attached to the custom object is evaluated in
                                    // its stored order.
                                    foreach (Policy p in customObject.Policies)
                                    {
                                        ResourceEventListener.Logger(
                                            ZenvoNor.DLevel.CONTROL,
                                            string.Format(
                                                CultureInfo.CurrentCulture,
                                                "[{0}] Policy(CustomObject) is {1}",
                                                resourceEvents[0].EventNumber,
                                                p.Name));
                                        this.policys.Add(p);
                                    }

                                    // DeviceMonitoringEventの場合、 正常復帰できるかどうかの状態を持ったモデルが欲しい
                                    // 現状は、DeviceMonitoringEventからハードウェア状態遷移モデルを生成して使用している

                                    if (resourceEvents[0].Detail != null)
                                    {
                                        // The object's hardware status is updated from the event
                                        // severity before any action is decided, but only when the
                                        // event carries a Detail.
                                        CustomObjectManagement.UpdateCustomObectHardwareStatus(
                                            resourceEvents[0].Detail.Severity,
                                            customObject,
                                            resourceEvents[0].TargetDevice.TargetModel);
                                    }
                                    
                                }
                            }
                        }
                    }
                }

                // Orders are built before the status checks because building them sets useAsLock,
                // which the in-process and AS lock checks below depend on. A waiting exception
                // from here propagates out of DoAnalysis.
                ActionOrder[] order = this.getActionOrderFromPolicy(this.policys.ToArray());

                // An empty result covers no matching setting, a suppressing WITHOUT event, too few
                // compound events, or a swallowed error. actions stays null in every such case.
                if (order == null || 1 > order.Length)
                {
                    return;
                }

                // 機器情報が取得できた場合の処理
                if (this.machine != null)
                {
                    // ポリシー判定後の状態を再度確認
                    if (DateTime.UtcNow.Subtract(machineDataGetTime) > new TimeSpan(0, 0, 1)) // 毎回DB確認はできないので1秒間隔で取得する
                    {
                        // 最新の状態を取得する
                        this.machine = GuidToMachine(this.resourceEvents[0].Target.Guid);

                        // Logs the reread state. When less than one second has passed, the earlier
                        // object is kept and the checks below use it.
                        ResourceEventListener.Logger(
                                ZenvoNor.DLevel.CONTROL,
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    "[{0}] machine({1})  Managed[{2}]  Execute[{3}]  EventPolicy[{4}]  Maintenance[{5}]  Running[{6}]",
                                    this.resourceEvents[0].EventNumber,
                                    this.machine.Name,
                                    this.machine.ManagedStatus.ToString(), // 管理状態
                                    this.machine.ExecuteStatus.ToString(), // 処理中状態 
                                    this.machine.EventPolicyStatus.ToString(), // ASイベント状態
                                    this.machine.MaintenanceStatus.ToString(), // メンテナンス状態
                                    this.machine.RunningStatus.ToString())); // 提供状態
                    }

                    // Check for ManagedStatus
                    if (this.machine.ManagedStatus != ManagedStatus.Managed)
                    {
                        // Reached either because the reread shows the machine left the managed
                        // state during the analysis, or because it never was managed on a pass
                        // that skipped the lookup.
                        ResourceEventListener.Logger(
                            ZenvoNor.DLevel.CONTROL,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "[{0}] ManagedStatus(now) is not Managed",
                                this.resourceEvents[0].EventNumber));

                        this.setNoActionMessage(Resource.TargetUnmanaged);
                        return;
                    }

                    // Off blocks every event except configuration categories and policy-info
                    // events. Partial blocks only the down-type events that checkPartial lists.
                    // Any other status lets the event through.
                    switch (this.machine.EventPolicyStatus)
                    {

                        // Check for EventPolicyStatus
                        case EventPolicyStatus.Off:
                            if (checkOff(resourceEvents[0]))
                            {
                                this.setNoActionMessage(Resource.TargetEventPolicyOff);
                                return;
                            } break;

                        case EventPolicyStatus.Partial:
                            if (checkPartial(this.resourceEvents[0]))
                            { 
                                this.setNoActionMessage(Resource.TargetPartial);
                                return;
                            }
                            break;

                    }

                    // ポリシーを参照した時点と現在の状態が異なっている場合、
                    // ポリシーを参照した時点でチェックする

                    if (this.machineWhenHappened != null)
                    {
                        // Checked only when the status changed since lookup. An event that arrived
                        // while policies were Off or Partial is then still judged by that earlier
                        // state.
                        if (this.machineWhenHappened.EventPolicyStatus != this.machine.EventPolicyStatus)
                        {
                            switch (this.machineWhenHappened.EventPolicyStatus)
                            {

                                // Check for EventPolicyStatus
                                case EventPolicyStatus.Off:
                                    // 問題検知しているけど、Offだったら 
                                    if (checkOff(this.resourceEvents[0]))
                                    {
                                        // 結果的にOffと判定し終了となった場合 
                                        ResourceEventListener.Logger(
                                            ZenvoNor.DLevel.CONTROL,
                                            string.Format(
                                                CultureInfo.CurrentCulture,
                                                "[{0}] EventPolicyStatus(at happened) is Off",
                                                this.resourceEvents[0].EventNumber));
                                        this.setNoActionMessage(Resource.TargetEventPolicyOff);
                                        return;
                                    }
                                    break;
                                case EventPolicyStatus.Partial:
                                    if (checkPartial(this.resourceEvents[0]))
                                    {
                                        // 結果的にPartical？と判定し終了となった場合 
                                        ResourceEventListener.Logger(
                                            ZenvoNor.DLevel.CONTROL,
                                            string.Format(
                                                CultureInfo.CurrentCulture,
                                                "[{0}] EventPolicyStatus(at happened) is Partial : checkPartial() is true",
                                                this.resourceEvents[0].EventNumber));
                                        this.setNoActionMessage(Resource.TargetPartial);
                                        return;
                                    }
                                    break;
                            }
                        }
                    }

                    // Check for MaintenanceStatus
                    if (this.machine.MaintenanceStatus == MaintenanceStatus.On)
                    {
                        // Maintenance on the current machine blocks the action.
                        this.setNoActionMessage(Resource.TargetMaintenance);
                        return;
                    }

                    // Also blocks when maintenance was on at lookup time, even if it has ended
                    // since, so an event raised during maintenance never acts.
                    if (this.machineWhenHappened != null)
                    {
                        if (this.machineWhenHappened.MaintenanceStatus == MaintenanceStatus.On)
                        {
                            // メンテナンス中になっていたので処置対象外
                            // 問題検知しているけど、メンテナンス中について処置対象外処理を始める
                            ResourceEventListener.Logger(
                                            ZenvoNor.DLevel.CONTROL,
                                            string.Format(
                                                CultureInfo.CurrentCulture,
                                                "[{0}] MaintenanceStatus(at happened) is On",
                                                this.resourceEvents[0].EventNumber));
                            this.setNoActionMessage(Resource.TargetMaintenance);
                            return;
                        }
                    }

                    // Check for ExecuteStatus
                    if (this.machine.ExecuteStatus == ExecuteStatus.InProcess)
                    {
                        // 今回の処置にロック値が設定されている場合
                        if (this.useAsLock)
                        {
                            // A busy machine blocks the action only if one of the built actions
                            // needs the lock. Otherwise the action proceeds and only an INFO line
                            // is logged.
                            this.setNoActionMessage(Resource.TargetInProcess);
                            return;
                        }
                        else
                        {
                            ResourceEventListener.Logger(
                                ZenvoNor.DLevel.INFO,
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    "[{0}] Target is InProcess. but Action does not use a lock. so does not disable.",
                                    this.resourceEvents[0].EventNumber));
                        }
                    }

                    // Check for ASLock
                    if (this.useAsLock)
                    {
                        // Any LockCheck result other than Exec counts as locked and blocks the
                        // action.
                        if (!checkAsLock(this.machine.Identifier))
                        {
                            this.setNoActionMessage(Resource.TargetASLock);
                            return;
                        }
                    }
                }
                else if (this.resourceGroupModel != null)
                {
                    // A group target has no status checks here; only the AS lock on the group
                    // identifier is tested.
                    if (this.useAsLock)
                    {
                        if (!checkAsLock(this.resourceGroupModel.Identifier))
                        {
                            this.setNoActionMessage(Resource.TargetASLock);
                            return;
                        }
                    }
                }
                // Reached only after every check passed; this is the single place where actions is
                // set.
                this.actions = order;
            }
            catch (ResourceEventAnalyzer.PoliclyAnalyzeWaitingException wex)
            {
                // ポリシー解析でまだ待ち時間に満たないため、例外を詰める
                // _dotNetRmRecieveEventUpdate関数でスリープを行い、その後再度処理がはいった際に状態を元に戻す
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are logged at NORMAL level and swallowed, so actions stays null
                // and MakeJob returns null.
                ResourceEventListener.LoggerOfException(DLevel.NORMAL, ex);
            }
        }

        /// <summary>
        /// Policy or a device state is checked whether it is partial? And if it is returned to or from a partially policy judgment.
        /// </summary>
        /// <param name="item">事象情報</param>
        /// <returns> 検証結果</returns>

        private static bool checkPartial(ResourceEvent item)
        {
            // Policy-info events are never held back by a Partial state.
            if (item.RunOnlyPolicyInfo)
            {
                return false;
            }

            // Target-down and cluster-node-down categories are always treated as down events, so
            // Partial blocks them whatever the provider.
            if (item.Category == EventCategory.TargetDown)
            {
                // エージェントからの停止通知イベント貯める処理は固定
                ResourceEventListener.Logger(DLevel.INFO, "checkPartial() item.Category is TargetDown");
                return true;
            }
            if (item.Category == EventCategory.ClusterNodeDown)
            {
                // クラスタサーバリソースのダウンは固定
                ResourceEventListener.Logger(DLevel.INFO, "checkPartial() item.Category is ClusterNodeDown");
                return true;
            }

            // Only these two provider ids have listed down events. The detail id must equal one of
            // the literals exactly, including case, and any other provider or id returns false.
            switch (item.ProviderId)
            {
                case "SystemMonitorEvent":
                    switch (item.Detail.Id)
                    {
                        case "ESMDSVNT[0XC0000002]":// ESMPROのサムアップ停止
                        case "ES7000 RECOVERY EVENT[0X00000003]":// ES7000のVPARTユニットリセット
                        case "ES7000 RECOVERY EVENT[0X00000004]":// ES7000の筐体水冷者リセット
                            ResourceEventListener.Logger(DLevel.INFO, "checkPartial() item is TargetDown");
                            return true;
                    }
                    break;
                case "VMwareProvider":
                    switch (item.Detail.Id)
                    {
                        case "VM on VMS in DC is powered off":// VMの停止
                        case "Alarm Virtual Machine Heartbeat on VM changed from gray to red":// ハートビートの停止
                        case "Alarm Virtual Machine Heartbeat on VM changed from green to red":// ハートビートの停止
                        case "Alarm Host connection state on VMS changed from gray to red":// VMS接続の停止
                        case "Alarm Host connection state on VMS changed from green to red":// VMS接続の停止
                            ResourceEventListener.Logger(DLevel.INFO, "checkPartial() item is TargetDown");
                            return true;
                    }
                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// リソースイベントがOffで対処できるかをチェックする
        /// </summary>
        /// <param name="item">ResourceEvent形式のイベント</param>
        /// <returns>true:Off false:reset</returns>
        private static bool checkOff(ResourceEvent item)
        {
            // Policy-info events pass even when event policies are Off.
            if (item.RunOnlyPolicyInfo)
            {
                return false;
            }

            // Both configuration categories pass an Off state.
            if (item.Category == EventCategory.Configuration || item.Category == EventCategory.Configuration_bmc)
            {
                // コンフィグレーションの変更は、設定のOffにも関係なく行う
                return false;
            }

            // Under Off, every other event is blocked.
            return true;
        }

        /// <summary>
        ///  It is the one that judges whether it is a lock.
        /// </summary>
        /// <param name="id"> 機器のUUIDをセット</param>
        /// <returns> ロックされていたらfalse</returns>
        private static bool checkAsLock(Guid id)
        {
            // The lock is queried with a null first argument and the target's identifier. Only the
            // Exec answer means the target is free.
            ASLockManager asLock = ASLockManager.GetInstance();
            if (asLock.LockCheck(null, id) == ASLockManager.LockReturn.Exec)
            {
                return true;
            }

            // Logs the identifier of the target found in use.
            ResourceEventListener.Logger(
                DLevel.CONTROL,
                "Tartget in use (AS):" + id.ToString());
            return false;
        }

        /// <summary>
        ///  GUIDから機器情報を取得する。
        /// </summary>
        /// <param name="id">ResourceEventのGUID </param>
        /// <returns>機器情報モデル</returns>
        private static Machine GuidToMachine(Guid id)
        {
            try
            {
                // Database errors are logged at FATAL and turned into null, so DoAnalysis falls
                // through to the next lookup kind instead of failing.
                return DataAccess.Machine.Read(id);
            }
            catch (Exception ex)
            {
                ResourceEventListener.Logger(
                    DLevel.FATAL,
                    "Exception:" + ex.Message + " (" + ex.Source + ")");
            }
            return null;
        }

        /// <summary>
        ///  It finds the managerial model of a machine 
        /// </summary>
        /// <param name="machine">  The machine model 
        /// </param>
        /// <returns> 
        /// A managerial model 
        /// </returns>
        private static Manager GuidToManager(Machine machine)
        {
            try
            {
                // Errors become null after logging, so DoAnalysis logs the manager type as "null"
                // and skips the manager policy.
                return DataAccess.Manager.Find(machine);
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.FATAL, ex);
            }
            return null;
        }

        /// <summary>
        /// Converts a GUID value into a server group model
        /// It converts an Identifier value into a server group model 
        /// </summary>
        /// <param name="id">
        /// The Identifier value of the server group model 
        /// </param>
        /// <returns> サーバグループモデル
        /// </returns>
        private static ServerGroup GuidToGroup(Guid id)
        {
            try
            {
                // Errors become null, so DoAnalysis then tries the manager lookup for the same
                // GUID.
                return DataAccess.ServerGroup.Read(id);
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.FATAL, ex);
            }
            return null;
        }

        /// <summary>
        /// Converts a GUID value into an cate object for policies is.
        /// </summary>
        /// <param name="id">ポリシーを取得するカスタムオブジェクトのGUIDです。</param>
        /// <returns>ポリシーが設定されているカスタムオブジェクトモデル</returns>
        private static Model.CustomObject GuidToCustomObject(Guid id)
        {
            try
            {
                // Returns null both when no object exists and when the read fails. Callers stop on
                // null in either case.
                return DataAccess.CustomObject.Read(id);
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.FATAL, ex);
            }
            return null;
        }

        /// <summary>
        ///  It returns a policy model is configured the appropriate manager. 
        /// </summary> 
        /// <param name="manager">指定されたマシンが含まれているマネージャ</param>
        /// <returns>該当マネージャに設定されているポリシーモデルを返す</returns>
        private static Policy getPolicyFromManager(Manager manager)
        {
            try
            {
                // Errors become null, so the manager simply contributes no policy.
                return DataAccess.Policy.GetPolicy(manager);
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.FATAL, ex);
            }
            return null;
        }

        /// <summary>
        /// It returns a policy model is configured the appropriate machine. 
        /// </summary>
        /// <param name="machine"> 指定されたマシン</param> 
        /// <returns> 該当機器に設定されているポリシーモデルを返す</returns> 
        private List<Policy> getPolicyFromMachine(Machine machine)
        {
            // A machine that is not running ignores its group policies entirely. It gets only the
            // policy named by the BMC alive-monitoring parameter, or none.
            if (machine.RunningStatus != RunningStatus.Running)
            {
                // 稼働中でない場合、BMC監視状態イベントに設定されているポリシーを取得し、取得しているポリシーリストに追加する

                BmcAliveMonitoringConfiguration config = new BmcAliveMonitoringConfiguration();
                // The transaction is only used to read the parameter and is disposed right after.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // The parameter key comes from the name of the BmcMonitoringPolicy property,
                    // taken through the lambda.
                    GeneralParameter param =
                        transaction.GetDao<ConfigurationManagement.Dao.GeneralParameter>().Read(
                            BmcAliveMonitoringConfiguration.GetName(() => config.BmcMonitoringPolicy));

                    // A missing parameter is stored as an empty string, which the next test treats
                    // as "no policy configured".
                    config.BmcMonitoringPolicy = (param == null ? "" : param.Value);
                }

                if (!string.IsNullOrEmpty(config.BmcMonitoringPolicy))
                {
                    // The configured name must resolve to an existing policy; an unknown name
                    // yields null and so no policies.
                    Policy initialPolicy = DataAccess.Policy.GetPolicy(config.BmcMonitoringPolicy);

                    if (initialPolicy == null)
                    {
                        return null;
                    }
                    else
                    {
                        return new List<Policy>(new Policy[] { initialPolicy });
                    }

                }
                else
                {
                    //If "" than unset
                    return null;
                }
            }
            else
            {
                
                #region policyonly
                
                ServerGroup group = null;

                // Policies of a running machine come from the server group it currently runs in.
                group = DataAccess.ServerGroup.GetRunning(machine);

                if (group == null)
                {
                    // Without a running group, the machine has no policies, and resourceGroup
                    // stays unset for escalations.
                    ResourceEventListener.Logger(DLevel.ERROR, "ServerGroup's model is null");
                    return null;
                }
                else
                {
                    // Side effect: the group is kept for the lock check, the Group parameter and
                    // escalation parameter -2.
                    this.resourceGroupModel = group; 
                    this.resourceGroup = DataAccess.ServerGroup.GetFullPath(this.resourceGroupModel);
                }

                List<Policy> policyList = null;

                // 該当マシンのポリシーを取得する 
                policyList = DataAccess.Policy.GetPolicyList(group);

                // The group's own list is enough when it is non-empty and UseHigherPolicy is
                // false. Otherwise the parent's policies are appended. For example, an empty group
                // under a parent holding P1 and P2 returns P1 and P2, and a group holding A with
                // UseHigherPolicy true under a parent holding B returns A then B.
                if (policyList.Count != 0 && group.UseHigherPolicy == false)
                {
                    return policyList;
                }

                // マシンに割り当てられたサーバグループからポリシーを探す(親グループより)
                ServerGroup parent = DataAccess.ServerGroup.GetParent(group);
                // Only the direct parent is consulted; a grandparent's policies are never added.
                if (parent == null)
                {
                    return policyList;
                }
                List<Policy> parentPolicyList = DataAccess.Policy.GetPolicyList(parent); 

                if (parentPolicyList.Count == 0)
                {
                    return policyList;
                }

                // Parent policies go after the group's own, so the group's settings are matched
                // first.
                foreach (Policy p in parentPolicyList)
                {
                    policyList.Add(p);
                }

                return policyList;

                #endregion policyonly
            }
        }

        /// <summary>
        /// ResourceEvent情報からグループのポリシーを取得します。
        /// </summary> 
        /// <param name="group">設定の取得するグループ</param>
        /// <returns>グループに設定されているポリシーモデルを返す
        /// </returns>
        private List<Policy> getGroupPolicy(ServerGroup group)
        {
            // Same own-then-parent rule as the running-machine path in getPolicyFromMachine. An
            // exception here is logged and yields null, which DoAnalysis treats as no policies.
            try
            {
                List<Policy> policyList = DataAccess.Policy.GetPolicyList(group);

                // 該当グループにポリシーが設定されているか、親グループからポリシーの参照を許可されていない
                // 場合は、取得したポリシーリストを返す。
                if (policyList.Count != 0 && group.UseHigherPolicy == false)
                {
                    return policyList;
                }

                // マシンに割り当てられたサーバグループからポリシーを探す(親グループより)
                ServerGroup parent = DataAccess.ServerGroup.GetParent(group);
                if (parent == null)
                {
                    return policyList;
                }
                List<Policy> totalPolicies = DataAccess.Policy.GetPolicyList(parent);

                if (totalPolicies.Count == 0)
                {
                    return policyList;
                }

                foreach (Policy p in totalPolicies)
                {
                    policyList.Add(p);
                }

                return policyList;
            }
            catch (Exception ex)
            {
                ResourceEventListener.LoggerOfException(DLevel.NORMAL, ex);
            }
            return null;
        }

        /// <summary>
        /// 機器に設定されているポリシーから、ActionOrderを作る
        /// </summary> 
        /// <param name="policys">機器に設定されているポリシー一覧</param>
        /// <returns>実行するActionOrderのリスト</returns>
        private ActionOrder[] getActionOrderFromPolicy(Policy[] policys)
        {
            // 一定時間を調べる必要でのスリープから復帰した場合
            if (this.afterPoliclyAnalyzeWaitingException)
            {
                // スリープした分の時間を加算させる
                DateTime nowTime = DateTime.UtcNow;
                // On a resumed pass, totalSleepTime is replaced by the whole seconds elapsed since
                // the checkTime of the previous pass. For example, a checkTime of 10:00:00 and a
                // current time of 10:00:25 give 25. A clock at or before checkTime leaves the
                // accumulated value unchanged.
                if (nowTime > this.checkTime)
                {
                    // 例外が出た後のスリープ時間を計算させる
                    this.totalSleepTime = (int)nowTime.Subtract(this.checkTime).TotalSeconds;
                }
            }

            // Collects the orders of the setting that finally matches. The method returns as soon
            // as one setting has been converted.
            List<ActionOrder> actionOrders = new List<ActionOrder>();
            // Sequence number given to each ActionOrder, starting at 0.
            int actionOrderCounter = 0; 

            Dictionary<PolicySetting, DataAccess.PolicyActionOrder[]> policyOrder;

            // 現在実行しているポリシーを取得する
            foreach (Policy pol in policys)
            {
                // Each policy has its own try block, so an ordinary exception skips only that
                // policy and the loop moves on to the next one.
                try
                {
                    //組み込みポリシーの場合
                    if (resourceEvents[0].RunOnlyPolicyInfo)
                    {
                        // For policy-info events, only the built-in setting whose Description
                        // equals the event's SettingName is kept. No match leaves the dictionary
                        // empty, and the policy is skipped.
                        policyOrder = new Dictionary<PolicySetting, DataAccess.PolicyActionOrder[]>();
                        var policies = InternalPolicies[pol.Name].Item2; //ポリシー本体を取得
                        // Takes the first setting with that description. A default pair has a null
                        // Key, which the next test filters out.
                        var resultPair = policies.FirstOrDefault(s => s.Key.Description == resourceEvents[0].Policy.SettingName); //PolicySetting部分をFirstOrDefaultで取得
                        if(resultPair.Key != null)
                            policyOrder.Add(resultPair.Key, resultPair.Value);
                    }
                    // 前回処理したポリシーを保存してあるポリシーリストに含まれていない場合
                    else if (!this.policyTableList.ContainsKey(pol.Identifier))
                    {
                        // The first sight of a policy loads its table and caches it by Identifier
                        // for later passes.
                        policyOrder = DataAccess.Policy.EnumerateOrder(pol);
                        this.policyTableList.Add(pol.Identifier, policyOrder);
                    }
                    else
                    {
                        policyOrder = this.policyTableList[pol.Identifier];
                    }

                    // Settings are tried in dictionary order. The first one that survives
                    // matching, validity and compound checks produces the result, so later
                    // settings and policies are ignored.
                    foreach (PolicySetting detection in policyOrder.Keys)
                    {
                        // Policy-info events skip all matching, so the single built-in setting
                        // chosen above is converted directly.
                        if (!resourceEvents[0].RunOnlyPolicyInfo)
                        {


                            // A setting with an EventId is a plain match; a null EventId marks a
                            // compound setting whose members are held in ExtendedParameters.
                            if (detection.EventId != null)
                            {
                                // Both the provider id and the event's detail id must be equal, or
                                // the next setting is tried.
                                if (detection.ProviderId != this.resourceEvents[0].ProviderId
                                    || detection.EventId != this.resourceEvents[0].Detail.Id)
                                {
                                    continue;
                                }

                                // A matching setting that is flagged invalid is logged and
                                // skipped, so a later setting can still match.
                                if (detection.InvalidFlag)
                                {
                                    ResourceEventListener.Logger(
                                        DLevel.FATAL,
                                        string.Format("[{0}] Policy[{1}] Event[{2}] is invalid",
                                            this.resourceEvents[0].EventNumber,
                                            pol.Name,
                                            detection.Description));
                                    continue;
                                }
                            }
                            else
                            {
                                // 複合ポリシーの処理
                                // イベントIDの処理を行う代わりに、複合ポリシーの何れかである場合処理を進める
                                DataAccess.Policy.CompoundEventsInfo compoundEventInfo = 
                                    DataAccess.Policy.CheckCompositEvent(
                                        new ZenvoNor.Model.PolicySetting()
                                        {
                                            ProviderId = this.resourceEvents[0].ProviderId,
                                            EventId = this.resourceEvents[0].Detail.Id
                                        },
                                        detection.ExtendedParameters);

                                //複合情報がなければ、これ以後の処理はいらないのでcontinue
                                if (compoundEventInfo.compoundEvents.Count == 0)
                                {
                                    // An empty member list means this event is not part of the
                                    // compound setting, so it is skipped.
                                    continue;
                                }

                                if (detection.InvalidFlag)
                                {
                                    ResourceEventListener.Logger(
                                        DLevel.FATAL,
                                        string.Format("Policy[{0}] Event[{1}] is invalid",
                                            pol.Name, 
                                            detection.Description));
                                    // An invalid compound setting is skipped only after membership
                                    // is confirmed, matching the plain-match order.
                                    continue;
                                }
                                // イベント到着数を調べるための経過時間とイベント検索用の時刻を作成する
                                int waitTime = compoundEventInfo.waitTime - this.totalSleepTime;
                                // waitTime, computed above, is the setting's wait minus the
                                // seconds already slept. For example, a 60-second wait with 25
                                // seconds slept leaves 35; zero or less means the wait is over and
                                // the event counting below runs at once.
                                bool isDummyThreadSleep = false;

                                // 複合Eidがダミーを含む場合はスリープしない(scomでリソースイベント間の同時のスリープ問題がある)
                                foreach (PolicySetting ps in compoundEventInfo.compoundEvents)
                                {
                                    // Member ids are compared to "dummy" case-insensitively.
                                    if (ps.EventId.ToLower() == "dummy")
                                    {
                                        isDummyThreadSleep = true;
                                    }
                                }

                                // Log lines guarded by this flag appear only on the first pass, so
                                // a resumed analysis does not repeat them.
                                if (!this.afterPoliclyAnalyzeWaitingException)
                                {
                                    // スリープ完了以後かの情報の場合、ログに出力しない
                                    ResourceEventListener.Logger(
                                        DLevel.CONTROL,
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] type:{4}({1}, {2} : {3} )",
                                            this.resourceEvents[0].EventNumber,
                                            waitTime.ToString(),
                                            this.resourceEvents[0].Detail.Messages,
                                            this.resourceEvents[0].Target.LogMessage,
                                            compoundEventInfo.compositType.ToString()));
                                }
                                // 検索する時間をセットする(ログ用）
                                this.checkTime = resourceEvents[0].Detail.Time;
                                // The search starts at the event's detail time, or at the history
                                // entry's accept date when that entry exists and has an
                                // EventNumber. It is set again on every pass, after the
                                // resume-time calculation at the top has already used the previous
                                // value.
                                if (this.eventHistoryList[0] != null && this.eventHistoryList[0].EventNumber != null)
                                {
                                    this.checkTime = this.eventHistoryList[0].AcceptDate;
                                }

                                // スリープ可否の判断
                                bool stepSleep = false;

                                // 複合Eidがダミー1個を含む場合はスリープしない(scomでリソースイベント間の同時のスリープ問題がある)
                                if (!isDummyThreadSleep ||
                                    compoundEventInfo.compoundEvents.Count != 1)
                                {
                                    // Stepped sleeping is used only for WITHOUT settings, and not
                                    // when the members are a single dummy. WITHOUT needs repeated
                                    // looks for an excluding event, while the other types simply
                                    // wait for the full count.
                                    if (compoundEventInfo.compositType == PolicyEventCompositType.WITHOUT)
                                    {
                                        // 除外イベントの検出を行うために複数回のsleepを行うための条件
                                        stepSleep = true;

                                        // これだけだと連続検出した場合（RemoteCIMMonitorで同時生成した場合にありえる）
                                        // と重なってスリープしてしまうので、タイムアウト前に条件を満たしたら抜けるようにする
                                    }
                                }

                                // Records the chosen mode once, on the first pass.
                                if (!this.afterPoliclyAnalyzeWaitingException)
                                {
                                    ResourceEventListener.Logger(
                                    DLevel.CONTROL,
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        "[{0}] checkTime = {1} ( resouceTime = {2} ) stepSleep:{3} (count={4} dummy:{5})",
                                        resourceEvents[0].EventNumber,
                                        this.checkTime.ToLocalTime().ToLongTimeString(), 
                                        this.resourceEvents[0].Detail.Time.ToLocalTime().ToLongTimeString(), 
                                        stepSleep.ToString(), 
                                        compoundEventInfo.compoundEvents.Count.ToString(),
                                        isDummyThreadSleep.ToString()));
                                }

                                // まずおまけ待ち情報かどうか
                                if (waitTime > 0)
                                {
                                    // The consumer sleep count rises only on the first pass. The
                                    // finally block lowers it only when no waiting exception is
                                    // pending, so across a throw the count stays raised until the
                                    // resumed pass lowers it.
                                    try
                                    {
                                        if (!this.afterPoliclyAnalyzeWaitingException)
                                        {
                                            ResourceEventListener.EventConsumerSleepCountup();
                                        }
                                        // 教示TimeStampがUTCで到着しているので
                                        // sleepすると古い情報がはいってきてしまうので 待ち続ける
                                        if (!stepSleep)
                                        {
                                            // イベント監視を行う周囲の状態を見る時間
                                            int sleepTime = 30;
                                            // The step is the smaller of 30 seconds and the
                                            // remaining wait. For example, a remaining wait of 35
                                            // gives 30, and one of 12 gives 12.
                                            if (sleepTime > waitTime)
                                            {
                                                sleepTime = waitTime;
                                            }

                                            // そこに到着済のイベントがあったか
                                            // 全部になかったら、sleepする
                                            if (checkTime > DateTime.UtcNow)
                                            {
                                                // sleep time は全体完了時間第に
                                                sleepTime = waitTime;
                                                // When the search start lies in the future, the step
                                                // becomes the whole remaining wait.
                                                ResourceEventListener.Logger(
                                                    DLevel.CONTROL,
                                                    string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        "[{0}] checkTime = {1}? ThreadSleep:{2}[Sec]",
                                                        this.resourceEvents[0].EventNumber,
                                                        checkTime.ToLocalTime().ToLongTimeString(),
                                                        sleepTime.ToString()));
                                            }
                                            else
                                            {
                                                // Logs the step only on the first pass.
                                                if (!this.afterPoliclyAnalyzeWaitingException)
                                                {
                                                    ResourceEventListener.Logger(
                                                        DLevel.CONTROL,
                                                        string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        "[{0}] checkTime = {1}? ThreadSleep:{2}[Sec]",
                                                        this.resourceEvents[0].EventNumber,
                                                        checkTime.ToLocalTime().ToLongTimeString(),
                                                        sleepTime.ToString()));
                                                }
                                            }
                                            // 連続検知等で別スレッドでもスリープを考慮する
                                            this.totalSleepTime += sleepTime;
                                            // Inside this block waitTime is positive, so this
                                            // branch always throws. The resume time is checkTime
                                            // plus the updated totalSleepTime plus waitTime. For
                                            // example, 10:00:00 plus 30 plus 35 gives 10:01:05.
                                            if (waitTime > 0)
                                            {
                                                // 最後は例外を返すようにしてリソースイベントスレッドを終了させて、再度の引数
                                                // の設定を行わせる
                                                this.afterPoliclyAnalyzeWaitingException = true;

                                                // 今回の検出時刻を復帰した時にセットさせる
                                                throw new PoliclyAnalyzeWaitingException(
                                                    checkTime.AddSeconds(this.totalSleepTime + waitTime),
                                                    sleepTime);
                                            }
                                        }
                                        else
                                        {
                                            // 連続検知等で別スレッドでのスリープ情報を考慮する
                                            int sleepTime = 10;
                                            // WITHOUT settings wait in steps of at most 10
                                            // seconds, so an excluding event can end the wait
                                            // early.
                                            if (waitTime < sleepTime)
                                            {
                                                sleepTime = waitTime;
                                            }
                                            if (waitTime > 0)
                                            {
                                                if (!this.afterPoliclyAnalyzeWaitingException)
                                                {

                                                    ResourceEventListener.Logger(
                                                        DLevel.FATAL,
                                                        string.Format(
                                                            CultureInfo.CurrentCulture,
                                                            "[{0}] checkTime = {1} waitTime = {2}[Sec] ThreadStepSleep:{3}[Sec]",
                                                            this.resourceEvents[0].EventNumber,
                                                            checkTime.ToLocalTime().ToLongTimeString(),
                                                            waitTime.ToString(),
                                                            sleepTime.ToString()));
                                                }
                                            }
                                            // The step is counted before it is taken, so the next
                                            // pass subtracts it from the setting's wait.
                                            this.totalSleepTime += sleepTime;

                                            // スリープ処理に入ったので、前回スリープしたイベントのチェックを行う

                                            EventHistory[] histories = this.getHappenedEvents(this.resourceEvents[0],checkTime,false, false); //ログは出力しない
                                            // Looks only in the event cache, without the database.
                                            // An excluding event already present ends the analysis
                                            // with no actions instead of waiting.
                                            if (histories != null && 0 < histories.Length)
                                            {
                                                // Returns true as soon as any member event appears
                                                // in the histories.
                                                bool end = this.checkWithoutEvents(this.resourceEvents[0], compoundEventInfo, histories);
                                                if (end)
                                                {
                                                    // 終了してよいと判断した場合、調査のサンプリング時刻を元に戻す
                                                    this.afterPoliclyAnalyzeWaitingException = false;

                                                    // 除外するので、処理を終了する
                                                    return null;
                                                }
                                            }

                                            // Still positive here, so the remaining wait is handed
                                            // back through the exception with the same resume-time
                                            // formula as the non-stepped branch.
                                            if (waitTime > 0)
                                            {
                                                // 最後は例外を返すようにしてリソースイベントスレッドを終了させて、再度の引数
                                                // の設定を行わせる
                                                this.afterPoliclyAnalyzeWaitingException = true;
                                                // 今回の検出時刻を復帰した時にセットさせる
                                                throw new PoliclyAnalyzeWaitingException(
                                                    checkTime.AddSeconds(this.totalSleepTime + waitTime),
                                                    sleepTime);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        // Skipped when a waiting exception was set up, so the
                                        // raised count survives until the resumed pass.
                                        if (!this.afterPoliclyAnalyzeWaitingException)
                                        {
                                            ResourceEventListener.EventConsumerSleepCountdown();
                                        }
                                    }
                                }
                                //スリープが終了していたら再度チェック

                                // スリープが終了したら、イベントが発生しているかの判断を行っていなかったので、
                                // ここで判定を行わせる

                                if (this.afterPoliclyAnalyzeWaitingException)
                                {
                                    // A resumed pass lowers the count that the first pass raised
                                    // before it threw.
                                    ResourceEventListener.EventConsumerSleepCountdown();
                                    ResourceEventListener.Logger(
                                        DLevel.CONTROL,
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] resume! checkTime = {1} ( resouceTime = {2} ) stepSleep:{3} (count={4} dummy:{5})",
                                            resourceEvents[0].EventNumber,
                                            this.checkTime.ToLocalTime().ToLongTimeString(), 
                                            this.resourceEvents[0].Detail.Time.ToLocalTime().ToLongTimeString(), 
                                            stepSleep.ToString(),
                                            compoundEventInfo.compoundEvents.Count.ToString(),
                                            isDummyThreadSleep.ToString()));
                                 }

                                // ダミーが1件の場合は、まとめて調査する必要がないので対応しないようにする
                                EventHistory[] histories2 = new EventHistory[0];
                                // A lone dummy member needs no search, so the histories stay
                                // empty. Otherwise both the cache and the database are searched,
                                // with logging.
                                if (!isDummyThreadSleep ||
                                        compoundEventInfo.compoundEvents.Count > 1)
                                {
                                    histories2 = this.getHappenedEvents(this.resourceEvents[0], checkTime, true, true);
                                }

                                #region withoutDetailId
                                // 除外イベントがあるかどうか
                                switch (compoundEventInfo.compositType)
                                {
                                    // After the wait, any excluding member event found cancels
                                    // every action of this analysis.
                                    case PolicyEventCompositType.WITHOUT:

                                        // 除外イベントを調べる
                                        if (this.checkWithoutEvents(this.resourceEvents[0], compoundEventInfo, histories2))
                                        {
                                            return null;
                                        }

                                        break;
                                    
                                    // COMPOUND and InFixTime both count the member events that
                                    // happened since checkTime.
                                    case PolicyEventCompositType.COMPOUND:
                                    case PolicyEventCompositType.InFixTime:
                                        // 発生数を調査して処置対象かを判定する
                                        // 発生した数を調べる
                                        int counter = 0;
                                        // Counts every history entry that matches a member,
                                        // including repeats. For example, members {A, B} with
                                        // histories A, A and C give 2.
                                        foreach (PolicySetting item in compoundEventInfo.compoundEvents)
                                        {
                                            foreach (var history in histories2)
                                            {
                                                if (history.ProviderId == item.ProviderId && history.DetailId == item.EventId)
                                                {
                                                    ResourceEventListener.Logger(
                                                        DLevel.CONTROL,
                                                        string.Format(
                                                            CultureInfo.CurrentCulture,
                                                            "[{0}] CompoundEvent found : [{1}] {2}",
                                                            this.resourceEvents[0].EventNumber,
                                                            history.EventNumber,
                                                            history.TargetInformation));
                                                    counter++;
                                                }
                                            }
                                        }

                                        // Too few events: COMPOUND moves on to the next setting,
                                        // while InFixTime ends the analysis with no actions. The
                                        // no-action message is set in both cases.
                                        if (counter < compoundEventInfo.happenedCount)
                                        {
                                            // ゼロは実行しない
                                            this.setNoActionMessage(string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resource.FewCompoundEventHappen,
                                                detection.Description,
                                                counter.ToString()));
                                            ResourceEventListener.Logger(
                                                DLevel.CONTROL,
                                                string.Format(
                                                    CultureInfo.CurrentCulture, 
                                                    "Only {0} specified events were generated. so, the policy will not be executed.",
                                                    counter.ToString()));

                                            if (compoundEventInfo.compositType == PolicyEventCompositType.COMPOUND){
                                                continue;
                                            }

                                            // このイベントの発生が条件を満たしていない場合は、ポリシーの処置を実行しない
                                            return null;
                                        }
                                        // 条件を満たしているメッセージを出しておく(監視マネージャの操作履歴用）
                                        this.setDoActionMessage(string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resource.CompoundEventHappen,
                                                detection.Description,
                                                counter.ToString()));
                                        // The do-action message has been updated; conversion
                                        // continues below.
                                        ResourceEventListener.Logger(
                                                DLevel.CONTROL,
                                                string.Format(CultureInfo.CurrentCulture, 
                                                "{0} specified events were generated. so, the policy will be executed.",
                                                counter.ToString()));
                                        break;

                                    // Any other composite type produces no actions.
                                    default:
                                        return null;
                                }
                                #endregion withoutDetailId
                            }
                        }

                        // For device events, the resource event's target may be rewritten to the
                        // related machine before parameters are built, so machine, host and group
                        // parameters then resolve through that machine's GUID.
                        if (this.isDeviceEvent()) {
                            // IP一致だけ、固有EID一致だけの判定をし、さらにOEMデバイスなど記載のユニークIDを含む場合、カスタムオブジェクトからは、IPアドレスしか挿入されていないので
                            // ここでIPアドレスの中から一致するIPアドレスを持つマシンを探して、その情報でレゾースイベントに 該当するのマシン情報をセットする
                            // 呼び出しメソッドの中でModelがセットされていない場合は処理を行わないようにチェックを行う
                            this.setRelatedMachineForCustomObject();
                        }

                        // Every action of the matched setting becomes an ActionOrder, in the
                        // setting's stored order.
                        foreach (DataAccess.PolicyActionOrder order in policyOrder[detection])
                        {
                            ResourceEventListener.Logger(
                                DLevel.CONTROL, 
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    "[{0}] Convert ActionOrder [{1}] : {2}",
                                    resourceEvents[0].EventNumber,
                                    order.PolicyAction.Action,
                                    order.PolicyAction.Description));

                            // 操作履歴のポリシー名用に設定しておく
                            if (order.PolicyAction.Type == PolicyActionType.Escalation)
                            {
                                  // Only the first escalating policy's name is kept for the whole
                                  // analysis.
                                  if(string.IsNullOrEmpty(this.reportPolicyName)) {
                                      this.reportPolicyName = pol.Name;
                                  }
                            }

                            // Parameter building can switch useAsLock on, which later decides the
                            // in-process and AS lock checks.
                            List<ActionParameter> makeParams = this.makeOrderParams(order);
                            // Each order targets the event GUID as it stands now, which may be the
                            // GUID set by the custom object rewrite above.
                            ActionOrder tableItem = new ActionOrder(
                                resourceEvents[0].Target.Guid,
                                actionOrderCounter++,
                                order.PolicyAction.Action,
                                order.PolicyAction.Type,
                                order.PolicyAction.Description,
                                order.PolicyAction.Condition,
                                order.PolicyAction.ConditionLabel,
                                makeParams.ToArray());
                            actionOrders.Add(tableItem);
                        }
                        string msg = 
                            string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.PolicyInformation,
                            pol.Name,
                            detection.Description);
                        // The policy and setting that produced the actions are written to the
                        // operation log of every numbered event.
                        this.PutManagementLog(ZenvoNor.EventHistoryLevel.INFORMATION, msg);
                        ResourceEventListener.Logger(DLevel.CONTROL, string.Format("[{0}] {1}", this.resourceEvents[0].EventNumber, msg));
                        // Returns after the first converted setting; later settings and policies
                        // are never looked at.
                        return actionOrders.ToArray();
                    }
                }
                catch (ResourceEventAnalyzer.PoliclyAnalyzeWaitingException wex)
                {
                    // 指定された時間に達していないので、ResourceEvent.dllに処理を返し、
                    // もう一度 ResouceEventの処理を行うようにする
                    throw;
                }
                catch (Exception ex)
                {
                    // A failure in one policy is logged and the loop moves on to the next policy,
                    // keeping any orders already added.
                    ResourceEventListener.LoggerOfException(DLevel.NORMAL, ex);
                }
            }
            // Reached when no setting matched. The array is usually empty, so DoAnalysis treats
            // the event as having no action.
            return actionOrders.ToArray();
        }

        /// <summary>
        /// 指定の時刻・イベントIDで発生しているイベントがあるか
        /// </summary>
        /// <param name="resourceEvent">調査対象の事象情報 </param>
        /// <param name="checkTime">発生しているかを調べるイベント発生時刻 </param>
        /// <param name="useDB">Databaseを参照するか</param>
        /// <param name="logging">ログを出力するか</param>
        /// <returns>発生しているイベントの一覧</returns>
        private EventHistory[] getHappenedEvents(ResourceEvent resourceEvent, DateTime checkTime, bool useDB, bool logging)
        {
            // The cache is queried by the target's Uuid from checkTime onward.
            EventHistory[] results = new EventHistory[0];
            // checkTimeから目的のEIDがあるかを調べる。
            // まずキャッシュを調べる
            results = EventCache.GetEventHistory(resourceEvent.Target.Uuid, checkTime);
            // キャッシュの中に発生対象のEIDがあるか検査する
            bool currentEventInCash = false;

            foreach (EventHistory item in results)
            {
                // The current event being in the cache is taken as proof that the cache covers
                // this window.
                if (item.EventNumber == resourceEvents[0].EventNumber)
                {
                    currentEventInCash = true;
                }

                if (logging)
                {
                    ResourceEventListener.Logger(DLevel.DEBUG, " cache Data =[" + item.EventNumber + "]:[" + item.Message + "]  UTC time:" + item.AcceptDate.ToLongTimeString());
                }
            }

            //キャッシュの中に対象のEIDがない場合（キャッシュはこのマネージャの再起動で消えてる
            //場合がある）はデータベースにアクセスするようにする
            if (currentEventInCash == false)
            {
                // In cache-only mode, a cache that lacks the current event is treated as having
                // found nothing.
                if (!useDB)
                {
                    // キャッシュにない場合、データベースの中を探しにいかない
                    return new EventHistory[0];
                }
                // キャッシュになくても、DBにある可能性がある
                if (logging)
                {
                    ResourceEventListener.Logger(
                        DLevel.CONTROL,
                        " cache data lost? -> search DB");
                }

                // The database fallback searches by the target Guid rather than the Uuid, from the
                // same start time.
                EventHistoryCollection histories = DataAccess.ManagementLog.EnumerateEventHistory(resourceEvent.Target.Guid, checkTime);
                results = new EventHistory[histories.Count];
                histories.CopyTo(results, 0);
            }
            return results;
        }

        /// <summary>
        /// 指定のEIDで発生しているイベントがあるか
        /// </summary> 
        /// <param name="resourceEvent">調査対象の事象情報</param>
        /// <param name="compoundEventInfo">検索対象の情報</param>
        /// <param name="happenedEvents">発生しているイベントのリスト </param>
        /// <returns>処置を行わないならtrue</returns>
        private bool checkWithoutEvents(ResourceEvent resourceEvent, DataAccess.Policy.CompoundEventsInfo compoundEventInfo, EventHistory[] happenedEvents)
        {
            // Only WITHOUT settings can suppress actions here; every other type returns false.
            if (compoundEventInfo.compositType != PolicyEventCompositType.WITHOUT)
            {
                // ORの場合のみ実行する
                return false;
            }
            // ORである前提でスリープした場合
            // 除外イベントを調べる
            foreach (PolicySetting item in compoundEventInfo.compoundEvents)
            {
                foreach (EventHistory history in happenedEvents)
                {
                    // The first member found sets the no-action reason to that history's message
                    // and stops the search.
                    if (history.ProviderId == item.ProviderId && history.DetailId == item.EventId)
                    {
                        this.setNoActionMessage(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.DisableEventHappen,
                            history.Message));
                        ResourceEventListener.Logger(
                            DLevel.CONTROL,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "[{0}] Disable event found :[{1}] {2}",
                                resourceEvent.EventNumber,
                                history.EventNumber,
                                history.TargetInformation));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// カスタムオブジェクトの場合、一致するIPアドレスを持つマシンを探して、関連するマシン情報をResourceEventにセットする
        /// </summary>
        private void setRelatedMachineForCustomObject()
        {
            Model.CustomObject nodeObject = null;
            Machine nodeMachine = null;
            // The custom object is looked up again by the current target GUID; nothing changes if
            // it is not found.
            nodeObject = GuidToCustomObject(this.resourceEvents[0].Target.Guid);
            if (nodeObject == null)
            {
                return;
            }
            // 関連する機器が検索しやすい場合(OEM機器)
            if (this.resourceEvents[0].TargetDevice.TargetModel != null)
            {
                // A known target model is used to find the machine; otherwise the search uses the
                // custom object itself.
                nodeMachine = CustomObjectManagement.SearchRelatedMachine(this.resourceEvents[0].TargetDevice.TargetModel);
            }
            else
            {
                nodeMachine = CustomObjectManagement.SearchRelatedMachine(nodeObject);
            }

            if (nodeMachine == null)
            {
                // Without a related machine, the event keeps its original target.
                return;// 該当機器がなければ処理終了
            }

            ResourceEventListener.Logger(
                            DLevel.CONTROL,
                            string.Format(
                                            CultureInfo.CurrentCulture,
                                            "[{0}] Set Machine({1})",
                                            this.resourceEvents[0].EventNumber,
                                            nodeMachine.Name));

            // リソースイベントにセットする物は、
            // (1)IPアドレス情報 IP
            // (2)機器の固有ID GUID(Machine.Identifier)
            // (3)機器のUUID GUID(Machine.UUID)

            // 1はインタフェースカードの存在するセグメント
            // 2はDB内の機器ID、ASのリソースのグループやロック判定に使っている
            // 3はパワーやポリシー実行のリソースのアドレス
            this.resourceEvents[0].Identifier = nodeMachine.Identifier.ToString();
            // Replaces the target with the object's IP and the machine's Identifier and Uuid. From
            // here on, every Target.Guid lookup in makeOrderParams reads the machine's Identifier.
            this.resourceEvents[0].Target = new ResouceEventTarget(nodeObject.IPAddress.ToString(), nodeMachine.Identifier, nodeMachine.Uuid);
        }

        private List<ActionParameter> makeOrderParams(DataAccess.PolicyActionOrder order)
        {
            // Escalation actions return from the first branch with their own parameter set. All
            // other types fall through to the SubIndex loop.
            List<ActionParameter> actionParams = new List<ActionParameter>();
            DescriptionAttribute attribute = null;
            // 特別な処理の場合
            if (order.PolicyAction.Type == PolicyActionType.Escalation)
            {
                // PolicyNameを取得するのConstにしてある
                actionParams.Add(
                    new ActionParameter(
                            -1,
                            "PolicyName",
                            ActionParameterType.Object,
                            this.reportPolicyName));
                // Index -1 carries the escalating policy name, which may be null if none was
                // recorded yet.
                ResourceEventListener.Logger(
                    DLevel.FATAL,
                    string.Format(
                        "[{0}] parameter setting Index=-1 Escalation:{1} PolicyName ({2})",
                        this.resourceEvents[0].EventNumber,
                        order.PolicyAction.Action,
                        this.reportPolicyName));

                // リソースグループを取得するのConstにしてある
                actionParams.Add(
                    new ActionParameter(
                            -2,
                            "ResourceGroupName",
                            ActionParameterType.Object,
                            this.resourceGroup));
                // Index -2 carries the group path, which is null for manager and custom object
                // events.
                ResourceEventListener.Logger(
                    DLevel.FATAL,
                    string.Format(
                        "[{0}] parameter setting Index=-2 Escalation:{1} ResourceGroupName ({2})",
                        this.resourceEvents[0].EventNumber,
                        order.PolicyAction.Action,
                        this.resourceGroup));

                // ResourceManager
                actionParams.Add(
                    new ActionParameter(
                            -3,
                            "ResourceManagerName",
                            ActionParameterType.Object,
                            this.resourceManagerName));
                // Index -3 carries the manager name, set only for manager events.
                ResourceEventListener.Logger(
                    DLevel.FATAL,
                    string.Format(
                        "[{0}] parameter setting Index=-3 Escalation:{1} ResourceManagerName ({2})",
                        this.resourceEvents[0].EventNumber,
                        order.PolicyAction.Action,
                        this.resourceManagerName));

                // Escalation copies only the parameters that have a description, using that
                // description as the name and the raw string as the value.
                if (order.Parameters != null)
                {
                    foreach (PolicyParameters param in order.Parameters)
                    {
                        if (!string.IsNullOrEmpty(param.Description))
                        {
                            actionParams.Add(
                                new ActionParameter(
                                        param.ParameterIndex,
                                        param.Description,
                                        ActionParameterType.Object,
                                        param.Parameter));
                            ResourceEventListener.Logger(
                                DLevel.FATAL,
                                string.Format(
                                    "[{0}] parameter setting Index={1} Escalation:{2} {3} ({4})",
                                    this.resourceEvents[0].EventNumber,
                                    param.ParameterIndex.ToString(),
                                    order.PolicyAction.Action,
                                    param.Description,
                                    param.Parameter));
                        }

                    }
                }

                return actionParams;
            }
            else if (order.PolicyAction.Type == PolicyActionType.ActionSequence)
            {
                try
                {
                    // The action's attribute lists its constraints and parameter names. NoLock
                    // leaves useAsLock as it was; otherwise the action requires the lock.
                    attribute = ActionOrder.GetMethodAttribute(order.PolicyAction.Action);
                    if (attribute.ActionSequenceConstraintList.Contains(DescriptionAttribute.Constraint.NoLock))
                    {
                        ResourceEventListener.Logger(
                            DLevel.INFO,
                            string.Format(
                                "[{0}] this action is NoLock",
                                this.resourceEvents[0].EventNumber));
                    }
                    else
                    {
                        // 処置用の機器は、ロックを有効にする
                        this.useAsLock = true;
                    }

                    // The parameter-name list is logged for matching against the SubIndex values
                    // below.
                    ResourceEventListener.Logger(
                        DLevel.FATAL,
                        string.Format(
                                "[{0}] ActionOrder ParameterNameList.Count = {1}",
                                this.resourceEvents[0].EventNumber,
                                attribute.ParameterNameList.Count.ToString()));
                    foreach (string pn in attribute.ParameterNameList)
                    {
                        ResourceEventListener.Logger(
                            DLevel.FATAL,
                            string.Format(
                                "[{0}] ActionOrder ParameterNameList : {1}",
                                this.resourceEvents[0].EventNumber,
                                pn));
                    }
                }
                catch (Exception ex)
                {
                    // 処置用の機器は、ロックを有効にする
                    this.useAsLock = true;
                    // A failed attribute lookup also turns the lock on, and attribute stays null,
                    // so names then come from the parameter descriptions.
                    ResourceEventListener.Logger(
                                DLevel.ERROR,
                        string.Format(
                                "[{0}] ActionOrder.GetMethodAttribute Exception!:{1}",
                                this.resourceEvents[0].EventNumber,
                                ex.Source));
                    ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
                }
            }

            // Tracks the SubIndex values already used; a repeated SubIndex is logged and the later
            // entry is dropped.
            List<int> SubIndexList = new List<int>();
            foreach (PolicyParameters op in order.Parameters)
            {
                if (SubIndexList.Contains(op.SubIndex))
                {
                    ResourceEventListener.Logger(
                        DLevel.ERROR,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "[{0}] parameter multi setting? (DB) SubIndex={1} AS:{2} ({3})",
                            this.resourceEvents[0].EventNumber,
                            op.SubIndex.ToString(),
                            order.PolicyAction.Action,
                            order.PolicyAction.Description));
                    continue;
                }
                SubIndexList.Add(op.SubIndex);
                ResourceEventListener.Logger(
                    DLevel.FATAL,
                    string.Format(
                        "[{0}] parameter setting (DB) SubIndex={1} Type={2} Parameter={3} Description={4}",
                        this.resourceEvents[0].EventNumber,
                        op.SubIndex.ToString(),
                        op.Type.ToString(), 
                        op.Parameter,
                        op.Description));

                // Starts as null for each parameter, so a model or enum that cannot be resolved is
                // passed on as a null object.
                object tempParam = null;
                bool boolParam = false;

                String strName = null;
                try
                {
                    if (attribute != null)
                    {
                        // The attribute's name list is indexed by SubIndex. An out-of-range index
                        // is caught below and leaves the name null.
                        strName = attribute.ParameterNameList[op.SubIndex];
                    }
                    else
                    {
                        // getPolicyPerameterActionの場合
                        strName = op.Description;
                    }
                }
                catch (Exception ex)

                {
                    ResourceEventListener.Logger(
                        DLevel.ERROR,
                        string.Format(
                            "[{0}] ActionOrder.GetMethodAttribute.ParameterNameList[{1}] Exception!:{2}",
                            this.resourceEvents[0].EventNumber,
                            op.SubIndex.ToString(),
                            ex.Source));
                    ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
                }

                // 名前が設定されていないものは、マシン
                if (strName == null)
                {
                    // A missing name defaults to "Machine".
                    strName = "Machine";
                }

                switch (op.Type)
                {
                    case PolicyParametersType.Boolean:
                        boolParam = false;
                        // Only the exact uppercase "TRUE" gives true; "true" or "1" give false.
                        if (op.Parameter == "TRUE")
                        {
                            boolParam = true;
                        }
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.Bool, boolParam));

                        break;

                    case PolicyParametersType.Int:
                        // Parsed with the current culture. A non-numeric value throws out of this
                        // method to getActionOrderFromPolicy, which logs it and skips to the next
                        // policy.
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.Int, Convert.ToInt32(op.Parameter, CultureInfo.CurrentCulture)));
                        break;

                    case PolicyParametersType.Modelobject:
                        Machine mm = null;
                        // The stored string names which model object to supply. A name outside the
                        // enum makes Enum.Parse throw, with the same effect as a bad Int.
                        switch ((ZenvoNor.DataAccess.Policy.PolicyParametersTypeString)Enum.Parse(typeof(ZenvoNor.DataAccess.Policy.PolicyParametersTypeString), op.Parameter))
                        {
                            // 操作対象のマシンを返すの場合
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.ResourceMachine:
                                // Reads the machine by the current target GUID; a missing machine
                                // yields a null parameter.
                                tempParam = DataAccess.Machine.Read(this.resourceEvents[0].Target.Guid);
                                break;

                            // 操作対象のマシンを配列で設定する
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.ResourceMachineArray:
                                List<Machine> RelatedMachineList = new List<Machine>();
                                // The array holds one element, which is null when no machine was
                                // found.
                                RelatedMachineList.Add(DataAccess.Machine.Read(this.resourceEvents[0].Target.Guid));
                                tempParam = RelatedMachineList.ToArray();
                                break;

                            // 操作対象のマシンのサーバ定義を返すの場合
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.ResourceHost:
                                mm = DataAccess.Machine.Read(this.resourceEvents[0].Target.Guid);
                                // Without a machine, the server definition parameter stays null
                                // but is still added.
                                if (mm == null)
                                {
                                    break;
                                }
                                tempParam = DataAccess.ServerDefinition.Read(mm);
                                break;

                            //操作対象のマシンのサーバ定義を配列で返すの場合
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.ResourceHostArray:
                                List<ServerDefinition> templist = new List<ServerDefinition>();
                                mm = DataAccess.Machine.Read(this.resourceEvents[0].Target.Guid);
                                if (mm == null)
                                {
                                    // A missing machine leaves the array parameter null rather
                                    // than empty.
                                    break;
                                }
                                templist.Add(DataAccess.ServerDefinition.Read(mm));
                                tempParam = templist.ToArray();
                                break;

                            //操作対象の機器が設定されているサーバグループを返すの場合 "Group":
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.Group:
                                // Prefers the group resolved during the analysis; otherwise the
                                // target GUID itself is read as a group.
                                if (this.resourceGroupModel != null)
                                {
                                    tempParam = this.resourceGroupModel;
                                    break;
                                }
                                tempParam = DataAccess.ServerGroup.Read(this.resourceEvents[0].Target.Guid);
                                break;

                            //操作対象の機器が所属する運用グループを返すの場合 "RunningGroup":
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.GroupOfResourceMachine:
                                mm = DataAccess.Machine.Read(this.resourceEvents[0].Target.Guid);
                                if (mm == null)
                                {
                                    break;
                                }
                                // The machine's running group is read afresh, not taken from
                                // resourceGroupModel.
                                tempParam = DataAccess.ServerGroup.GetRunning(mm);
                                break;

                            //操作対象の機器のマネージャを返すの場合 "Manager":
                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.ManagerOfResourceMachine:
                                mm = DataAccess.Machine.Read(this.resourceEvents[0].Target.Guid);
                                if (mm == null)
                                {
                                    break;
                                }
                                // The manager is found from the machine just read.
                                tempParam = DataAccess.Manager.Find(mm);
                                break;

                            case ZenvoNor.DataAccess.Policy.PolicyParametersTypeString.InvestigateParameter:
                                // 調査事象の場合、パラメータ解決が終わるまで設定できないので
                                // ポリシー処理に渡されたResorceEventのパラメータを
                                // 使用して、Int値が解決されてから文字列の調査用文字列設定してから
                                // パラメータ値が渡される。

                                IInvestigateParameter temp = this.resourceEvents[0] as IInvestigateParameter;
                                // An event that does not implement the investigate interface
                                // yields a null parameter, which is logged.
                                if (temp == null)
                                {
                                    ResourceEventListener.Logger(
                                        DLevel.FATAL,
                                            string.Format(
                                                "[{0}] parameter setting (Investigate) : not IInvestigateParameter. so null",
                                                this.resourceEvents[0].EventNumber));
                                    break;
                                }
                                try
                                {
                                    // The extended parameters become the value; the string
                                    // parameters are only logged.
                                    tempParam = temp.GetExtendedParameters();// ModelObject
                                    foreach (string strparam in temp.GetParameters())
                                    {
                                        ResourceEventListener.Logger(
                                            DLevel.FATAL,
                                            string.Format(
                                                "[{0}] parameter setting (Investigate) :{1}",
                                                this.resourceEvents[0].EventNumber,
                                                strparam));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ResourceEventListener.Logger(
                                        DLevel.ERROR,
                                        string.Format(
                                            "[{0}] parameter setting (Investigate) or logging Exception!?",
                                            this.resourceEvents[0].EventNumber));
                                    ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
                                }
                                break;

                            default:
                                break;
                        }
                        // Every model case adds one Object parameter, even when its value is null.
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.Object, tempParam));
                        break;

                    case PolicyParametersType.String:
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.String, op.Parameter));
                        break;

                    case PolicyParametersType.Enum:
                        try
                        {
                            // 設定されているパラメータから namespace miscに.で繋がさっているEnum名(ex.ZenvoNor.InvestigateTargetType.NotUsed）
                            // から、Enum名とValue文字列にわけて結果文字列からEnumにして格納する
                            int pos = op.Parameter.LastIndexOf(".");
                            string enumName = null;
                            string value = null;
                            if (pos > 0)
                            {
                                enumName = op.Parameter.Substring(0, pos);
                                value = op.Parameter.Substring(pos + 1);
                            }

                            // Only the two investigate enums are recognised, with or without the
                            // namespace prefix; anything else stays null.
                            switch (enumName)
                            {
                                // 調査対象事象のEnumの場合
                                case "ZenvoNor.InvestigateTargetType":
                                case "InvestigateTargetType":
                                    tempParam = Enum.Parse(typeof(InvestigateTargetType), value);
                                    break;
                                // 調査処理のEnumの場合
                                case "ZenvoNor.InvestigateActionType":
                                case "InvestigateActionType":
                                    tempParam = Enum.Parse(typeof(ZenvoNor.InvestigateActionType), value);
                                    break;
                                default:
                                    break;
                            }
                        } catch (Exception ex)
                        {
                            ResourceEventListener.Logger(
                                DLevel.ERROR,
                                string.Format(
                                    "[{0}] PolicyParametersType.Enum [{1}]({2}) Exception!",
                                    this.resourceEvents[0].EventNumber,
                                    op.SubIndex.ToString(),
                                    op.Parameter));
                            ResourceEventListener.LoggerOfException(DLevel.ERROR, ex);
                        }
                        // Added even after a parse failure, with a null value.
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.Object, tempParam));
                        break;

                    case PolicyParametersType.FromEvent:
                        // The value comes from the event's policy, looked up by the action name
                        // and the parameter index.
                        tempParam = resourceEvents[0].Policy.FindArgument(order.PolicyAction.Action, op.ParameterIndex);
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.Object, tempParam));
                        break;

                    case PolicyParametersType.Unknown:
                    default:
                        // Unknown types pass the raw stored string unchanged as an Object.
                        actionParams.Add(new ActionParameter(op.ParameterIndex, strName, ActionParameterType.Object, op.Parameter));
                        break;
                }
            }
            return actionParams;
        }

        /// <summary>
        /// スリープした場合の待ち時間（絶対時間ではなくスリープ込）を例外で処理するための例外クラス
        /// </summary>
        public class PoliclyAnalyzeWaitingException : Exception
        {
            /// <summary>
            /// スリープ時間（絶対時間ではなくスリープ込）
            /// </summary>
            private DateTime waittingTime;

            /// <summary>
            /// スリープ時間（絶対時間ではなくスリープ込）
            /// </summary>
            private int sleepTime;

            /// <summary>
            /// ポリシー解析を再開させるための待ち時間を取得する
            /// </summary>
            public DateTime WaittingTime
            {
                get { return this.waittingTime; }
            }

            /// <summary>
            /// ポリシー解析のスリープ時間を取得する
            /// </summary>
            public int SleepTime
            {
                get { return this.sleepTime; }
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="time">ポリシー解析を再開させるための待ち時間</param>
            /// <param name="sleepStepTime">ポリシー解析のスリープ時間</param>
            public PoliclyAnalyzeWaitingException(DateTime time, int sleepStepTime)
                 : base("Time is necessary for this policy analysis.")
            {
                // WaittingTime is the absolute resume moment built from checkTime plus the slept
                // and remaining seconds. SleepTime is the length of the step just taken, in
                // seconds.
                this.sleepTime = sleepStepTime;
                this.waittingTime = time;
            }
        }
    }
}
