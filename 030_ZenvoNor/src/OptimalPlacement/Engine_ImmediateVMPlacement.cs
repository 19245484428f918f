/*
 * Turns a placement already decided by the strategy into a workflow of activities. The activities
 * start stopped hosts or wait for hosts that are starting, start virtual machines in place,
 * migrate them, and carry out additional-search moves together with the moves of machines those
 * moves push out. GenerateWorkflow sorts each selected VM by whether it moves and by the state of
 * its simulated host, then links the activities with after-success, after-any and after-notified
 * ordering. Several maps are filled while activities are created and read later in the same run:
 * locked VMs, dependency activities, and release-cost moves per source host. Activity end and
 * progress handlers release host reservations through the strategy and re-raise completion and
 * progress as this engine's events, with progress scaled into a sub-range.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.OptimalPlacement.TaltanorDev;
namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
/// <summary>配置エンジンの基底クラスです。</summary>
internal abstract class Engine_ImmediateVMPlacement<T1, T2> : EngineBase<T1> , IEngine_ImmediateVMPlacement, IEngine, IMultipleMachinesParts
        where T1 : Strategy_ImmediateVMPlacement<T2>, new() where T2 : IEngine_ImmediateVMPlacement
{
#region internal varables
/// <summary>
/// Passed to every ActivityMaker startup call in this class to choose quick startup. It is kept on
/// the engine rather than on the strategy.
/// </summary>
private bool isQuick;
/// <summary>
/// Keyed by each VM's MachineId. A VM found here gets SkipLock set on its move or pushout activity;
/// entries come only from AddLockedVM.
/// </summary>
private Dictionary<Guid, VirtualMachinePerformance> lockedVMs = new Dictionary<Guid, VirtualMachinePerformance>();
/// <summary>
/// Machines marked Dependency whose move or startup activity was created in this run;
/// ScheduleDependency walks this list after all activities exist.
/// </summary>
private List<Machine> dependencyMachines = new List<Machine>();
/// <summary>
/// The activity created for each dependency machine, keyed by machine id. ScheduleDependency looks
/// up both the dependent machine and its destinations here, so only machines with an activity in
/// this workflow get ordered.
/// </summary>
private Dictionary<Guid, Activity> dependencyActivities = new Dictionary<Guid, Activity>();
/// <summary>
/// Keyed by the source host's id: moves that free resources on that host. Activities that move a VM
/// onto that host are later made to wait for them.
/// </summary>
private Dictionary<Guid, List<Activity>> releaseCostActivities = new Dictionary<Guid, List<Activity>>();
#endregion internal varables

/// <summary>仮想サーバに対する処理内容を通知します。</summary>
protected abstract void NotifyHowToDo(VirtualMachinePerformance vm);

#region IEngine_ImmediateVMPlacement

/// <summary>CMDB キャッシュ</summary>
public CmdbCache_ImmediateVMPlacement Cmdb
{
    // This and the following properties only forward to the strategy, so the strategy must already
    // exist when they are used; IsQuick is the exception and is stored on the engine.
    get { return this.Strategy.Cmdb; }
    set { this.Strategy.Cmdb = value; }
}

/// <summary>クイック起動するかを表す値を設定または取得します。</summary>
public bool IsQuick
{
    get { return this.isQuick; }
    set { this.isQuick = value; }
}

/// <summary>追加配置探索可能かを表す値を設定または取得します。</summary>
public bool EnabledAdditional
{
    get { return this.Strategy.EnabledAdditional; }
    set { this.Strategy.EnabledAdditional = value; }
}
/// <summary>依存関係による影響下にある物理サーバを設定します。</summary>
public void AddDependencyAttendant(ICollection<MachinePerformance> dependency)
{
    this.Strategy.AddDependencyAttendant(dependency);
}
/// <summary>解決できなかった仮想サーバのリスト</summary>
public List<VirtualMachinePerformance> NoSolutionVMs
{
    get { return this.Strategy.NoSolutionVMs; }
}
/// <summary>依存関係によって配置できなかった仮想サーバのディクショナリ</summary>
public Dictionary<Machine, VirtualMachinePerformance> ExcludedByDependency
{
    get { return this.Strategy.ExcludedByDependency; }
}
/// <summary>依存管理</summary>
public DependencyManager DependencyManager
{
    get { return this.Strategy.DependencyManager; }
    set { this.Strategy.DependencyManager = value; }
}
/// <summary>依存管理 (物理サーバ)</summary>
public DependencyManager DependencyManagerHost
{
    get { return this.Strategy.DependencyManagerHost; }
    set { this.Strategy.DependencyManagerHost = value; }
}
/// <summary>制約管理</summary>
public RestrictionManagerCache RestrictionManagers
{
    get { return this.Strategy.RestrictionManagers; }
    set { this.Strategy.RestrictionManagers = value; }
}

#endregion IEngine_ImmediateVMPlacement

/// <summary>
/// For an equivalence-group VM, every member is locked under its own id, so a later move of any
/// member skips locking. Repeated calls simply overwrite the entries.
/// </summary>
protected void AddLockedVM(VirtualMachinePerformance vm)
{
    if (vm.IsEqGroup)
    {
        vm.EqGroup.ForEach(m => lockedVMs[m.MachineId] = m);
    }
    else
    {
        lockedVMs[vm.MachineId] = vm;
    }
}

private bool IsLocked(VirtualMachinePerformance vm)
{
    return lockedVMs.ContainsKey(vm.MachineId);
}

#region protected virtual

/// <summary>
/// Splits the 0–100 progress range when a host must come up first: the host activity reports into
/// 0–50 and the VM work after it into 50–100.
/// </summary>
protected virtual int ProgressHostUp
{
    get { return 50; }
}

/// <summary>
/// Moves that do not wait for a host use the whole range starting here, so they report from 0 to
/// 100.
/// </summary>
protected virtual int ProgressVMDown
{
    get { return 0; }
}
#endregion protected virtual

#region Generate Workflow

protected override Workflow GenerateWorkflow()
{

    // Activities are scheduled as they are created; ordering is added afterwards through the
    // ScheduleAfter calls on each activity.
    var workflow = new Workflow();

    // This list is reused at the end: additional-search VMs are appended to it so NotifyHowToDo
    // covers them too.
    List<VirtualMachinePerformance> selected = Strategy.SelectedVM();
    // 物理サーバと、その起動または起動待ちのアクティビティ
    Dictionary<HostMachinePerformance, Activity> stoppedHostAndActivities = new Dictionary<HostMachinePerformance, Activity>();
    // 稼動物理サーバへマイグレーションする仮想サーバ
    List<VirtualMachinePerformance> hostWithMove = new List<VirtualMachinePerformance>();
    // 稼動物理サーバ上で移動せずに起動する仮想サーバ
    List<VirtualMachinePerformance> hostWithoutMove = new List<VirtualMachinePerformance>();
    // 起動する物理サーバ上で移動せずに起動する仮想サーバ
    Dictionary<Activity, List<VirtualMachinePerformance>> activeHosts = new Dictionary<Activity, List<VirtualMachinePerformance>>();

    foreach (VirtualMachinePerformance vm in selected)
    {
        HostMachinePerformance host = vm.SimulatedParent;
        // VMs without a simulated parent get no activity here, but they stay in the list and still
        // reach NotifyHowToDo.
        if (host == null) continue;

        Activity hostActivity;
        // A null result for an active host is stored as well, so each host is classified and
        // started or waited for only once, however many VMs sit on it.
        if (!stoppedHostAndActivities.TryGetValue(host, out hostActivity))
        {
            hostActivity = CreateAndScheduleHostActivity(workflow, host);
            stoppedHostAndActivities[host] = hostActivity;
        }

        // Moves onto an already active host are collected and scheduled later in round-robin
        // order; moves onto a host being started or waited for are scheduled at once, chained
        // after that host activity.
        if (WillMove(vm))
        {
            // マイグレーション要否をチェック：要する場合
            if (hostActivity == null)
            {
                // 稼動物理サーバ上
                hostWithMove.Add(vm);
            }
            else
            {
                // 停止物理サーバ上
                ScheduleActivityWithMove(workflow, vm, hostActivity);
            }
        }
        else if (!IsExecutablePowerControl(vm))
        {
            // 電源制御を行わない場合は、予約解除と終了通知だけ行う
            UnreserveVM(vm.Machine);
            // No activity is created in this case, so the VM is reported completed right away: not
            // canceled, no exception, progress 100.
            NotifyMachineCompleted(vm.Machine, false, null);
        }
        else
        {
            // マイグレーション要否をチェック：要しない場合
            if (vm.Dependency) {
                // 依存関係がある場合は個別に起動する
                ScheduleActivityDependencyWithoutMove(workflow, vm, hostActivity);
            } else if (hostActivity == null)
            {
                // 稼動物理サーバ上
                hostWithoutMove.Add(vm);
            }
            else
            {
                // 停止物理サーバ上
                List<VirtualMachinePerformance> vmList;
                // VMs without dependencies on the same starting host are grouped by its host
                // activity, so one StartupVMsOnSameHost call covers them and one host failure
                // reports them all.
                if (!activeHosts.TryGetValue(hostActivity, out vmList))
                {
                    vmList = new List<VirtualMachinePerformance>();
                    activeHosts[hostActivity] = vmList;
                }
                vmList.Add(vm);
            }
        }
    }

    // 稼動物理サーバ上の仮想サーバ群の起動
    if (hostWithoutMove.Count > 0)
        ScheduleActivityWithoutMove(workflow, hostWithoutMove);

    // 停止物理サーバ上の仮想サーバ群の起動
    foreach (var keyValue in activeHosts)
        ScheduleActivityWithoutMove(workflow, keyValue.Value, keyValue.Key);

    // 稼動物理サーバ上へのマイグレーション
    if (hostWithMove.Count > 0)
        ScheduleActivityWithMove(workflow, hostWithMove);

    // 追加探索の対象となる仮想サーバ
    if (Strategy.AdditionalSearchVMs.Count > 0)
    {
        // 追加探索が必要な仮想サーバに対する配置先の決定処理とそのマイグレーション処理
        ScheduleAdditionalSearch(workflow);
        // 通知対象に追加する
        selected.AddRange(Strategy.AdditionalSearchVMs);
    }

    // 依存先が起動した後で実施する物理サーバたち
    ScheduleActivityDependencyAttendant(workflow);

    // 処理内容の通知
    foreach (VirtualMachinePerformance vm in selected)
        NotifyHowToDo(vm);

    // 依存するマシンに処理を追加している場合は依存順になるように設定する
    this.ScheduleDependency();

    // The order above matters: moves off hosts register release-cost activities before
    // ScheduleAdditionalSearch reads them, and ScheduleDependency runs last so every dependency
    // activity, including attendant startups, already exists when ordering is added.
    return workflow;
}

/// <summary>
/// Reports a move with a message chosen by the target host's state: a host to be started, a
/// starting host being waited for, or otherwise an active host.
/// </summary>
protected void NotifyIfMove(VirtualMachinePerformance vm)
{
    if (!WillMove(vm))
        return;

    HostMachinePerformance host = vm.SimulatedParent;
    string resource =
        WillStartup(host) ? Resource.ImmediateVMPlacement_Move_StartupHost :
        WillWait(host) ? Resource.ImmediateVMPlacement_Move_WaitHost :
        Resource.ImmediateVMPlacement_Move_ActiveHost;
    NotifyAndLog(EventHistoryLevel.Info, resource, vm.Name, host.Name);
}

/// <summary>追加探索が必要な仮想サーバに対する配置先の決定処理とそのマイグレーション処理</summary>
protected void ScheduleAdditionalSearch(Workflow workflow)
{
    // vmActivities holds the main move of each additional-search VM, pushoutActivities the move of
    // each VM pushed out, and destinations the target host of each activity. The last is used to
    // match pushed-out VMs by parent and to find release-cost moves.
    Dictionary<VirtualMachinePerformance, Activity> vmActivities = new Dictionary<VirtualMachinePerformance, Activity>();
    Dictionary<VirtualMachinePerformance, Activity> pushoutActivities = new Dictionary<VirtualMachinePerformance, Activity>();
    Dictionary<Activity, HostMachinePerformance> destinations = new Dictionary<Activity, HostMachinePerformance>();

    // 追加探索が必要な仮想サーバを決定済みの配置先へ移動する処理。
    foreach (var vm in Strategy.AdditionalSearchVMs)
    {
        // The main move gets a single destination manager with no alternatives, because the host
        // is fixed by the search. It reports from ProgressVMDown to 100.
        Activity vmActivity = CreateAndScheduleMoveActivity(workflow, vm, new Manager[] { vm.SimulatedParent.Manager }, ProgressVMDown, 100);
        destinations[vmActivity] = vm.SimulatedParent;
        vmActivities[vm] = vmActivity;
        EngineBase.Trace1.Log("{0} : main : {1}", vm.Name, vmActivity);
    }

    // 追い出される仮想サーバの移動処理。
    foreach (var vm in Strategy.AdditionalSearchVMs)
    {
        foreach (VirtualMachinePerformance pushoutVM in Strategy.GetPushoutVMs(vm))
        {
            // A VM pushed out by several additional-search VMs gets only one pushout activity.
            if (pushoutActivities.ContainsKey(pushoutVM))
                continue;

            // If the pushed-out VM is itself being moved by the search and its pushout is not
            // temporary, its main move already takes it off the host, so that activity is reused.
            // A temporary pushout gets its own extra migration here.
            if (vmActivities.ContainsKey(pushoutVM))
            {
                // 一時的な追い出しでなければ、追加探索による移動処理をそのまま使う
                if (!Strategy.IsTemporaryPushoutVM(pushoutVM))
                {
                    pushoutActivities[pushoutVM] = vmActivities[pushoutVM];
                    continue;
                }
            }

            // The chosen destination may be null; GetPushoutDestinations then offers only the
            // strategy's candidates.
            HostMachinePerformance destination = Strategy.GetPushoutDestination(pushoutVM);

            // Pushout moves are plain migrations: unlike main moves, no VM post-process or
            // progress handler is attached to them here.
            MigrateVMActivity pushoutActivity = ActivityMaker.Migrate(pushoutVM.Machine, GetPushoutDestinations(pushoutVM, destination));
            pushoutActivity.SkipLock = IsLocked(pushoutVM);
            workflow.Schedule(pushoutActivity);
            destinations[pushoutActivity] = destination;
            pushoutActivities[pushoutVM] = pushoutActivity;
            EngineBase.Trace1.Log("{0} : pushout : {1}", pushoutVM.Name, pushoutActivity);
        }
    }

    // 追加探索の対象の移動は、移動先から追い出される仮想サーバの移動が成功した後に行う。
    foreach (var vmActivity in vmActivities)
    {
        VirtualMachinePerformance vm = vmActivity.Key;
        Activity activity = vmActivity.Value;

        // A main move waits until every VM currently on its target host that it pushes out has
        // been moved successfully.
        foreach (VirtualMachinePerformance pushoutVM in Strategy.GetPushoutVMs(vm))
        {
            if (pushoutVM.Parent == vm.SimulatedParent)
            {
                Activity pushoutActivity = pushoutActivities[pushoutVM];
                activity.ScheduleAfterSuccess(pushoutActivity);
                EngineBase.Trace1.Log("({0}) after ({1})", activity.Id, pushoutActivity.Id);
            }
        }
    }

    // 追い出される仮想サーバの移動は、その移動先から追い出される追加探索の対象の移動が成功した後に行う。
    foreach (var vmActivity in pushoutActivities)
    {
        VirtualMachinePerformance vm = vmActivity.Key;
        Activity activity = vmActivity.Value;

        // Entries that reuse a main move were already ordered in the previous loop, so they are
        // skipped.
        if (vmActivities.ContainsKey(vm) && vmActivities[vm] == activity) continue;

        foreach (VirtualMachinePerformance pushoutVM in Strategy.GetPushoutVMs(vm))
        {
            // A pushout move waits for additional-search VMs that currently sit on the pushout's
            // destination and are pushed out by it. For a temporary pushout VM the awaited
            // activity is its temporary move, otherwise its main move. Example: B moves to H1
            // where search VM A sits, so B's move waits for A to leave H1.
            if (pushoutVM.Parent == destinations[activity] && vmActivities.ContainsKey(pushoutVM))
            {
                Activity pushoutActivity = (Strategy.IsTemporaryPushoutVM(pushoutVM)) ? pushoutActivities[pushoutVM] : vmActivities[pushoutVM];
                activity.ScheduleAfterSuccess(pushoutActivity);
                EngineBase.Trace1.Log("({0}) after ({1})", activity.Id, pushoutActivity.Id);
            }
        }
    }

    // Subclass hook, called after pushout ordering and before release-cost ordering, with the main
    // move per additional-search VM.
    ScheduleAdditionalSearchExtended(workflow, vmActivities);

    // 移動先の物理サーバで資源を解放する処理の後に実行する。
    {
        // Records the main moves already handled, so pushout entries that reuse a main move are
        // not registered against release costs twice.
        var destActivities = new List<Activity>();
        foreach (Activity activity in vmActivities.Values)
        {
            // Each main move waits for every release-cost move off its destination host to finish;
            // the true argument is logged as "any", that is, whatever their result.
            ScheduleAfterReleaseCost(activity, destinations[activity]);
            destActivities.Add(activity);
        }
        foreach (var vmActivity in pushoutActivities)
        {
            VirtualMachinePerformance vm = vmActivity.Key;
            Activity activity = vmActivity.Value;

            if (!destActivities.Contains(activity))
            {
                ScheduleAfterReleaseCost(activity, destinations[activity]);

                // A temporary pushout VM also waits for release-cost moves off its simulated
                // parent to succeed, the host where its main move later puts it.
                if (Strategy.IsTemporaryPushoutVM(vm))
                    ScheduleAfterReleaseCostSuccess(activity, vm.SimulatedParent);
            }
        }
    }
}

/// <summary>
/// Empty by default; subclasses may add ordering between the main additional-search moves.
/// </summary>
protected virtual void ScheduleAdditionalSearchExtended(Workflow workflow, Dictionary<VirtualMachinePerformance, Activity> mainActivities)
{
}

/// <summary>
/// Registers the activity under the VM's current parent, the source host whose resources the move
/// frees.
/// </summary>
protected void SetReleaseCostActivity(Activity activity, VirtualMachinePerformance vm)
{
    List<Activity> list;
    if (!releaseCostActivities.TryGetValue(vm.Parent.MachineId, out list))
    {
        list = new List<Activity>();
        releaseCostActivities[vm.Parent.MachineId] = list;
    }
    list.Add(activity);
}

/// <summary>
/// Does nothing if no release-cost move was registered for the host; otherwise adds an any-result
/// ordering on each of them.
/// </summary>
private void ScheduleAfterReleaseCost(Activity activity, HostMachinePerformance host)
{
    if (!releaseCostActivities.ContainsKey(host.MachineId)) return;
    foreach (Activity releaseCostActivity in releaseCostActivities[host.MachineId])
    {
        activity.ScheduleAfter(releaseCostActivity, true);
        EngineBase.Trace1.Log("({0}) after ({1}) [any]", activity.Id, releaseCostActivity.Id);
    }
}

/// <summary>
/// Same as ScheduleAfterReleaseCost, but the activity waits for each release-cost move to succeed.
/// </summary>
private void ScheduleAfterReleaseCostSuccess(Activity activity, HostMachinePerformance host)
{
    if (!releaseCostActivities.ContainsKey(host.MachineId)) return;
    foreach (Activity releaseCostActivity in releaseCostActivities[host.MachineId])
    {
        activity.ScheduleAfterSuccess(releaseCostActivity);
        EngineBase.Trace1.Log("({0}) after ({1})", activity.Id, releaseCostActivity.Id);
    }
}

/// <summary>
/// True by default. An override returning false leads GenerateWorkflow to unreserve and complete
/// non-moving VMs without an activity. It is passed to move activities, and it cuts the alternative
/// destination list at the current parent.
/// </summary>
protected virtual bool IsExecutablePowerControl(VirtualMachinePerformance vm)
{
    return true;
}

/// <summary>
/// Compares the current and simulated parents by reference; any difference counts as a move.
/// </summary>
protected bool WillMove(VirtualMachinePerformance vm)
{
    return vm.Parent != vm.SimulatedParent;
}

protected bool WillStartup(HostMachinePerformance host)
{
    return host.IsSelected;
}

protected bool WillWait(HostMachinePerformance host)
{
    return host.IsStarting;
}

#endregion Generate Workflow

#region 停止物理サーバ関連
/// <summary>物理サーバを起動する、または起動を待つアクティビティを作る。稼動中の物理サーバの場合は null を返す。</summary>
private Activity CreateAndScheduleHostActivity(Workflow workflow, HostMachinePerformance host)
{
    // A host selected for startup gets a startup activity; a host that is strictly dependent uses
    // the optimized startup variant.
    if (WillStartup(host))
    {
        Activity startup;
        if (DependencyManagerHost.IsDependentStrictly(host.Machine))
            startup = ActivityMaker.OptimizedStartup(false, host.Machine);
        else
            startup = ActivityMaker.Startup(host.Machine);

        // The host is unregistered as starting when the activity ends, whatever the result.
        SetPostProcess(startup, host);
        workflow.Schedule(startup);
        return startup;
    }

    if (WillWait(host))
    {
        Activity wait = ActivityMaker.WaitStartupHost(host.Machine);
        workflow.Schedule(wait);
        return wait;
    }

    // Null means the host is already running; callers then schedule VM work without waiting on a
    // host.
    return null;
}

/// <summary>仮想サーバを起動するためのアクティビティを作る。移行はない場合。</summary>
protected virtual void ScheduleActivityWithoutMove(Workflow workflow, List<VirtualMachinePerformance> vmList)
{
    // VMs on active hosts: there is no host step, so they use the plain batch startup.
    ScheduleStartup(workflow, vmList);
}

/// <summary>
/// ActivityMaker.StartupVMs may split the VMs into several activities. Each one gets VM
/// post-processing and the full 0–100 progress range.
/// </summary>
protected void ScheduleStartup(Workflow workflow, List<VirtualMachinePerformance> vmList)
{
    List<StartupActivity> startupList = ActivityMaker.StartupVMs(isQuick, vmList);
    foreach (StartupActivity startup in startupList)
    {
        // 処理終了時の pre-post 処理、VMの予約解除(終了通知も行う)を行う
        SetPostProcessForVM(startup);

        // 進捗状況の通知を行うときはここで実施
        SetProgressProcess(startup, 0, 100);

        // 作りためたアクティビティをジョブフローに登録
        workflow.Schedule(startup);
    }
}

/// <summary>停止している物理サーバを起動する処理の後に、その上の仮想サーバを起動するためのアクティビティを作る。</summary>
protected virtual void ScheduleActivityWithoutMove(Workflow workflow, List<VirtualMachinePerformance> vmList, Activity hostActivity)
{
    // If the host activity fails or is canceled, every VM in the group is unreserved and reported
    // completed. The host's progress is reported for all of them in the range 0–ProgressHostUp.
    SetPostProcessIfNotSuccess(hostActivity, vmList);
    SetProgressProcess(hostActivity, vmList, 0, ProgressHostUp);
    ScheduleStartup(workflow, vmList, hostActivity);
}

protected void ScheduleStartup(Workflow workflow, List<VirtualMachinePerformance> vmList, Activity hostActivity)
{
    // Each startup reports from ProgressHostUp to 100 and runs only after the host activity
    // succeeds.
    List<StartupActivity> startupList = ActivityMaker.StartupVMsOnSameHost(isQuick, vmList);
    foreach (StartupActivity startup in startupList)
    {
        // 処理終了時の pre-post 処理、VMの予約解除(終了通知も行う)を行う
        SetPostProcessForVM(startup);

        // 進捗状況の通知を行うときはここで実施
        SetProgressProcess(startup, ProgressHostUp, 100);

        // 作りためたアクティビティをジョブフローに登録
        workflow.Schedule(startup);

        // 物理サーバの起動が成功した後に仮想サーバを起動する
        startup.ScheduleAfterSuccess(hostActivity);
    }
}

/// <summary>
/// Moves onto active hosts are grouped by destination, then scheduled one per destination in turn.
/// Example: X has [a,b,c] and Y has [d], giving a, d, b, c, subject to the dictionary's group
/// order. The loop stops at the first pass where no group has a j-th VM.
/// </summary>
private void ScheduleActivityWithMove(Workflow workflow, List<VirtualMachinePerformance> vmList)
{
    // 移行先物理サーバ単位に仮想サーバをグルーピングする
    Dictionary<Guid, List<VirtualMachinePerformance>> sameHostVMList = new Dictionary<Guid, List<VirtualMachinePerformance>>();
    foreach (VirtualMachinePerformance vm in vmList)
    {
        HostMachinePerformance dst = vm.SimulatedParent;
        List<VirtualMachinePerformance> vmsDst;
        if (!sameHostVMList.TryGetValue(dst.MachineId, out vmsDst))
        {
            vmsDst = new List<VirtualMachinePerformance>();
            sameHostVMList[dst.MachineId] = vmsDst;
        }
        vmsDst.Add(vm);
    }

    // 移行先物理サーバを順に巡って、1台ずつ移行処理を登録する
    List<List<VirtualMachinePerformance>> vmLists = new List<List<VirtualMachinePerformance>>(sameHostVMList.Values);
    for (int j = 0; true; j++)
    {
        bool completeFlag = true;
        for (int i = 0; i < vmLists.Count; i++)
        {
            if (j < vmLists[i].Count)
            {
                completeFlag = false;
                ScheduleActivityWithMove(workflow, vmLists[i][j], null);
            }
        }
        if (completeFlag) break;
    }
}

/// <summary>仮想サーバを配置先の物理サーバに移動する処理を作る。</summary>
protected virtual void ScheduleActivityWithMove(Workflow workflow, VirtualMachinePerformance vm, Activity hostActivity)
{
    // 移行して起動する場合
    Activity migrate = CreateAndScheduleMoveActivity(workflow, vm, (hostActivity == null) ? ProgressVMDown : ProgressHostUp, 100);

    // 稼動中で依存関係のない仮想サーバの移動は、移動元の資源を解放する処理として登録する
    if (vm.IsActiveOnCmdb && !vm.Dependency)
        SetReleaseCostActivity(migrate, vm);

    // Without a host activity the move reports from ProgressVMDown (0) to 100; with one it reports
    // from ProgressHostUp to 100, while the host's own progress fills 0–ProgressHostUp for this
    // VM.
    if (hostActivity != null)
    {
        SetPostProcessIfNotSuccess(hostActivity, vm);
        SetProgressProcess(hostActivity, vm, 0, ProgressHostUp);
        //起動物理サーバが上がらない限り、仮想サーバの移動処理が始まらないように設定。
        migrate.ScheduleAfterSuccess(hostActivity);
    }
}

/// <summary>
/// Uses the destination list from GetMoveDestinations: the simulated parent first, then any ranked
/// alternatives.
/// </summary>
protected Activity CreateAndScheduleMoveActivity(Workflow workflow, VirtualMachinePerformance vm, int progressFrom, int progressTo)
{
    return CreateAndScheduleMoveActivity(workflow, vm, GetMoveDestinations(vm), progressFrom, progressTo);
}

/// <summary>
/// Progress is wired only when progressFrom is below progressTo, so an empty or inverted range
/// reports nothing for this activity.
/// </summary>
protected Activity CreateAndScheduleMoveActivity(Workflow workflow, VirtualMachinePerformance vm, Manager[] destinations, int progressFrom, int progressTo)
{
    // MigrateVMActivity/FailoverMigrateVMActivityを生成
    Activity activity = CreateMoveActivity(vm, destinations);
    // ロック済みの仮想サーバはロックを省略する
    activity.SkipLock = IsLocked(vm);
    // 処理終了時の pre-post 処理、VMの予約解除(終了通知も行う)を行う
    SetPostProcess(activity, vm);

    // 進捗状況の通知を行うときはここで実施
    if (progressFrom < progressTo)
        SetProgressProcess(activity, vm, progressFrom, progressTo);

    // 作りためたアクティビティをジョブフローに登録
    workflow.Schedule(activity);

    // Dependency VMs are recorded so ScheduleDependency can order this move against their
    // dependency destinations.
    if (vm.Dependency)
    {
        dependencyMachines.Add(vm.Machine);
        dependencyActivities[vm.MachineId] = activity;
    }

    return activity;
}


/// <summary>
/// The activity type depends on whether the source parent is active: MigrateFailover if it is,
/// FailoverMigrate if not. Both receive the power-control flag.
/// </summary>
protected virtual Activity CreateMoveActivity(VirtualMachinePerformance vm, Manager[] destinations)
{
    if (vm.Parent.IsActive)
        return ActivityMaker.MigrateFailover(vm.Machine, destinations, IsExecutablePowerControl(vm));
    return ActivityMaker.FailoverMigrate(vm.Machine, destinations, IsExecutablePowerControl(vm));
}

/// <summary>
/// Builds a plain migration to the same destination list as the other moves, without scheduling it
/// or attaching handlers.
/// </summary>
protected Activity CreateMigrateActivity(VirtualMachinePerformance vm)
{
    return ActivityMaker.Migrate(vm.Machine, GetMoveDestinations(vm));
}

/// <summary>
/// Equivalence members and VMs with a non-empty NeGroup get only their simulated parent, so they
/// cannot land elsewhere; others get alternatives after it.
/// </summary>
private Manager[] GetMoveDestinations(VirtualMachinePerformance vm)
{
    if (vm.IsEqMember || (vm.NeGroup != null && vm.NeGroup.Count > 0))
        return new Manager[] { vm.SimulatedParent.Manager };

    List<Manager> destinations = new List<Manager>();
    destinations.Add(vm.SimulatedParent.Manager);

    List<Manager> alts = GetMoveAlternativeDestinations(vm);
    if (alts != null)
        destinations.AddRange(alts);

    return destinations.ToArray();
}

/// <summary>
/// Returns null when the strategy has no candidates. Otherwise the simulated parent and inactive
/// hosts are removed and the rest are ranked by score.
/// </summary>
private List<Manager> GetMoveAlternativeDestinations(VirtualMachinePerformance vm)
{
    List<HostMachinePerformance> destinations = Strategy.GetDestinationCandidates(vm);
    if (destinations == null || destinations.Count <= 0)
        return null;

    destinations.RemoveAll(host => host == vm.SimulatedParent || host.IsNotActive);
    bool executablePowerControl = IsExecutablePowerControl(vm);
    RestrictionManager manager = RestrictionManagers.GetManager(vm);

    foreach (HostMachinePerformance host in destinations)
    {
        TargetCpuRange cpuRange = Cmdb.GetTargetCpuRange(host);
        int incrementCpu = vm.EstimatedCpuIncrement(host, cpuRange);
        int incrementMemory = vm.EstimatedMemoryIncrement(host);

        // Score is -10 × priority level, -2 if CPU would exceed the range max, -4 if memory would
        // be over, and +1 for the VM's current host. The penalties total at most 6, so priority
        // dominates: priority 0 with both overloads gives -6, still above priority 1 with none,
        // -10.
        host.Score = -manager.GetPriorityLevel(vm.Machine, host.Machine) * 10;
        // The VM's estimated increments are added only for the overload checks and removed
        // straight after, so host estimates are unchanged afterwards.
        host.EstimatedUsage += incrementCpu;
        host.EstimatedMemoryUsage += incrementMemory;
        if (host.IsUsageOver(cpuRange.Max)) host.Score -= 2;
        if (host.IsMemoryUsageOver()) host.Score -= 4;
        host.EstimatedUsage -= incrementCpu;
        host.EstimatedMemoryUsage -= incrementMemory;
        if (host == vm.Parent) host.Score += 1;
    }

    Strategy.SortByScoreDescending(destinations);

    List<Manager> results = new List<Manager>();
    foreach (HostMachinePerformance host in destinations)
    {
        results.Add(host.Manager);
        // Without power control, hosts ranked below the VM's current host are dropped, so the
        // current host, if it is a candidate, is the last fallback.
        if (!executablePowerControl && host == vm.Parent) break;
    }
    return results;
}

/// <summary>
/// The chosen destination comes first when present, then the strategy's candidates for a temporary
/// or a final pushout, without repeating the chosen host.
/// </summary>
private Manager[] GetPushoutDestinations(VirtualMachinePerformance vm, HostMachinePerformance destination)
{
    var managers = new List<Manager>();
    if (destination != null) managers.Add(destination.Manager);

    bool isTemporary = Strategy.IsTemporaryPushoutVM(vm);
    List<HostMachinePerformance> destinations = Strategy.GetPushoutDestinationCandidates(vm, isTemporary);
    foreach (HostMachinePerformance host in destinations)
    {
        if (host != destination) managers.Add(host.Manager);
    }
    return managers.ToArray();
}

/// <summary>依存関係のある仮想サーバを移動せずに起動する。</summary>
/// <param name="workflow">ワークフロー</param>
/// <param name="vm">起動する仮想サーバ</param>
/// <param name="hostActivity">物理サーバの起動アクティビティ</param>
protected virtual void ScheduleActivityDependencyWithoutMove(Workflow workflow, VirtualMachinePerformance vm, Activity hostActivity)
{
    // 起動する
    Activity activity = CreateAndScheduleStartup(workflow, vm, (hostActivity == null) ? ProgressVMDown : ProgressHostUp, 100, SetPostProcessForVM);

    //起動物理サーバが上がらない限り、仮想サーバの起動処理が上がらないように設定。
    if (hostActivity != null)
    {
        // If the host does not come up, the VM is unreserved and reported completed; the host's
        // progress covers 0–ProgressHostUp for it.
        SetPostProcessIfNotSuccess(hostActivity, vm);
        SetProgressProcess(hostActivity, vm, 0, ProgressHostUp);
        activity.ScheduleAfterSuccess(hostActivity);
    }
}

/// <summary>依存の電源制御：依存先が起動した後で実施するサーバたちの起動アクティビティを作る。</summary>
/// <param name="workflow">ワークフロー</param>
private void ScheduleActivityDependencyAttendant(Workflow workflow)
{
    // Each machine the strategy lists as a dependency attendant gets its own startup activity;
    // ScheduleDependency later orders it after its dependency destinations.
    foreach (MachinePerformance host in Strategy.DependencyAttendant)
    {
        ScheduleActivityDependencyAttendant(workflow, host);
    }
}

/// <summary>依存の電源制御：依存先が起動した後で実施するサーバの起動アクティビティを作る。</summary>
/// <param name="workflow">ワークフロー</param>
/// <param name="da">起動する物理・仮想サーバ</param>
protected virtual void ScheduleActivityDependencyAttendant(Workflow workflow, MachinePerformance da)
{
    // Attendants use the machine post-process, which reports completion but does not unreserve,
    // and report the full 0–100 range.
    CreateAndScheduleStartup(workflow, da, 0, 100, SetPostProcessForMachine);
}

/// <summary>起動アクティビティを作る処理</summary>
/// <param name="workflow">ワークフロー</param>
/// <param name="m">起動するサーバ</param>
/// <param name="progressFrom">進捗開始値</param>
/// <param name="progressTo">進捗終了値</param>
/// <param name="setPostProcess">PostProcess を登録するメソッド</param>
protected Activity CreateAndScheduleStartup(Workflow workflow, MachinePerformance m, int progressFrom, int progressTo, Action<IMultipleMachinesParts> setPostProcess)
{
    // StartupActivity を生成
    StartupActivity activity = ActivityMaker.Startup(isQuick, m.Machine);
    // 処理終了時の post-process を登録する
    setPostProcess(activity);

    // 進捗状況の通知を行うときはここで実施
    if (progressFrom < progressTo)
        SetProgressProcess(activity, progressFrom, progressTo);

    // 作りためたアクティビティをジョブフローに登録
    workflow.Schedule(activity);

    // As with moves, dependency machines are recorded so their startup can be ordered by
    // ScheduleDependency.
    if (m.Dependency)
    {
        dependencyMachines.Add(m.Machine);
        dependencyActivities[m.MachineId] = activity;
    }

    return activity;
}

/// <summary>依存関係に基づいてワークフロー内の処理を依存順に変更する</summary>
protected virtual void ScheduleDependency()
{
    // Every recorded dependency machine is ordered with the VM dependency manager's destination
    // lookups and the startup action label.
    foreach (Machine machine in dependencyMachines)
    {
        ScheduleDependency(machine, dependencyActivities,
            DependencyManager.GetDependencyDestination,
            DependencyManager.GetDependencyDestinationTo,
            Resource.Action_Type_Startup,
            Resource.Dependency_Machine_Destination);
    }
}

/// <summary>依存関係に基づいてワークフロー内の処理を依存順に変更する</summary>
/// <param name="machine">対象サーバ</param>
/// <param name="activities">起動サーバと処理の組</param>
/// <param name="getDependencyMachines">依存先を取得する方法</param>
/// <param name="getDependencyMachinesTo">依存先を条件付きで取得する方法</param>
/// <param name="actionType">処理の種類</param>
/// <param name="dependencyMachineType">処理対象サーバの依存先／依存元を格納するリソースの種類</param>
protected void ScheduleDependency(Machine machine, Dictionary<Guid, Activity> activities, Func<Machine, Dictionary<Guid, Machine>> getDependencyMachines, Func<Machine, Func<Machine, bool>, Dictionary<Guid, Machine>> getDependencyMachinesTo, string actionType, string dependencyMachineType)
{
    Activity activity;
    // A machine with no activity in this map is left unordered.
    if (!activities.TryGetValue(machine.Identifier, out activity))
        return;

    // For a weak dependency, only destinations that have an activity in this workflow are
    // requested, through the predicate; otherwise all destinations are taken.
    Dictionary<Guid, Machine> dest = this.DependencyManager.IsWeakDependency(machine) ?
        getDependencyMachinesTo(machine, m => activities.ContainsKey(m.Identifier)) :
        getDependencyMachines(machine);

    if (dest == null || dest.Count <= 0)
        return;

    Activity destActivity;
    foreach (Machine dm in dest.Values)
    {
        if (activities.TryGetValue(dm.Identifier, out destActivity))
        {
            if (this.DependencyManager.IsWeakDependency(machine, dm))
            {
                // Weak: waits only until the destination activity has notified, with the same true
                // flag ScheduleAfter takes. Strong: waits for its success, and a failure handler
                // is attached to the destination.
                activity.ScheduleAfterNotified(destActivity, true);
            }
            else
            {
                SetPostProcessIfFailureDependency(destActivity, machine, dm, actionType, dependencyMachineType);
                activity.ScheduleAfterSuccess(destActivity);
            }

            // Each ordering that was added is reported, naming the action, the machine, the
            // dependency role label and the destination machine.
            NotifyAndLog(
                EventHistoryLevel.Info,
                Resource.Action_Machine_AfterDependencyMachineCompleted,
                actionType,
                machine.Name,
                dependencyMachineType,
                dm.Name
                );
        }
    }
}

/// <summary>依存関係先の処理が失敗した場合に実行する処理を登録する</summary>
/// <param name="activity">依存関係先のアクティビティ</param>
/// <param name="machine">依存関係元のサーバ</param>
/// <param name="dep">依存先サーバ</param>
/// <param name="actionType">実行処理の種類</param>
/// <param name="dependencyMachineType">処理対象サーバの依存先／依存元を格納するリソースの種類</param>
private void SetPostProcessIfFailureDependency(Activity activity, Machine machine, Machine dep, string actionType, string dependencyMachineType)
{
    // Runs when the destination ends with failure or no result. The message is logged, then thrown
    // and caught at once, so the exception travels in the completion event for the dependent
    // machine.
    activity.OnEnd += a =>
    {
        if (a.Result != ActivityResult.failure && a.Result != ActivityResult.none)
            return;

        try
        {
            string detail = Resource.Action_Machine_Failed_Detail;
            string actionDetail = string.Format(Resource.Action_Detail_DependencyMachineFailed, actionType, dependencyMachineType, dep.Name);
            string resource = string.Format(detail, actionType, machine.Name, actionDetail);
            NotifyAndLog(EventHistoryLevel.Info, resource);
            throw new FailOperationException(resource);
        }
        catch (Exception e)
        {
            if (IsVM(machine))
            {
                // Only a virtual machine holds a host reservation to release; other machines are
                // just reported completed.
                UnreserveVM(machine);
            }
            NotifyMachineCompleted(machine, false, e);
        }
    };
}

private bool IsVM(Machine machine)
{
    // Tests the VM bit of the flag value, so combined types that include VM also count.
    return (machine.Type & MachineType.VM) == MachineType.VM;
}

#endregion 停止物理サーバ関連

#region SetPostProcess, SetProgressProcess

/// <summary>物理サーバの post-process を登録する</summary>
protected void SetPostProcess(Activity activity, HostMachinePerformance host)
{
    // Runs on every end result, including none, so a host is never left registered as starting
    // after its activity ends.
    activity.OnEnd += finished =>
    {
        UnregisterStartupHost(host.Machine);
    };
}

/// <summary>仮想サーバの post-process を登録する</summary>
protected void SetPostProcess(Activity activity, VirtualMachinePerformance vm)
{
    activity.OnEnd += finished =>
    {
        // A none result reports nothing. Cancel reports canceled, failure passes the activity's
        // exception, and success reports completion with neither.
        if (finished.Result == ActivityResult.none) return;
        PostProcessForVM(vm.Machine, finished.Result == ActivityResult.cancel,
            finished.Result == ActivityResult.failure ? finished.Exception : null);
    };
}

/// <summary>仮想サーバの post-process を登録する（成功した場合は実行しない）</summary>
protected void SetPostProcessIfNotSuccess(Activity activity, VirtualMachinePerformance vm)
{
    activity.OnEnd += finished =>
    {
        if (finished.Result == ActivityResult.none) return;
        // Like the previous handler, but success is also ignored: on success the VM's own later
        // activity completes it.
        if (finished.Result == ActivityResult.success) return;
        PostProcessForVM(vm.Machine, finished.Result == ActivityResult.cancel,
            finished.Result == ActivityResult.failure ? finished.Exception : null);
    };
}

protected void SetPostProcessIfNotSuccess(Activity activity, List<VirtualMachinePerformance> vmList)
{
    activity.OnEnd += finished =>
    {
        if (finished.Result == ActivityResult.none) return;
        if (finished.Result == ActivityResult.success) return;
        foreach (var vm in vmList)
        {
            PostProcessForVM(vm.Machine, finished.Result == ActivityResult.cancel,
                finished.Result == ActivityResult.failure ? finished.Exception : null);
        }
    };
}

/// <summary>単一アクティビティに対して進捗変更を連鎖させて通知を行います。</summary>
protected void SetProgressProcess(Activity activity, VirtualMachinePerformance vm, int from, int to)
{
    // Every progress change of the activity is re-raised for the VM, scaled into from–to.
    activity.ProgressChanged += (sender, args) =>
    {
        var a = sender as Activity;
        if (a == null) return;

        NotifyMachineProgressChanged(vm.Machine, a.Progress, from, to);
    };
}

protected void SetProgressProcess(Activity activity, List<VirtualMachinePerformance> vmList, int from, int to)
{
    // One activity's progress is re-raised for each VM in the list with the same scaling.
    activity.ProgressChanged += (sender, args) =>
    {
        var a = sender as Activity;
        if (a == null) return;

        foreach (var vm in vmList)
        {
            NotifyMachineProgressChanged(vm.Machine, a.Progress, from, to);
        }
    };
}

/// <summary>仮想サーバを処理するアクティビティに対して仮想サーバの post-process を登録する</summary>
protected void SetPostProcessForVM(IMultipleMachinesParts activity)
{
    // Runs per machine as a multi-machine activity completes each one, so a batch releases and
    // reports VMs one by one.
    activity.MachineCompleted += (sender, args) =>
    {
        UnreserveVM(args.Machine);
        NotifyMachineCompleted(args);
    };
}

/// <summary>仮想サーバを処理するアクティビティに対して仮想サーバの post-process を登録する（キャンセルまたは失敗した場合のみ実行する）</summary>
protected void SetPostProcessForVMIfNotSuccess(IMultipleMachinesParts activity)
{
    activity.MachineCompleted += (sender, args) =>
    {
        // A completion counts as unsuccessful when it is canceled or carries an exception;
        // anything else is left to other handlers.
        if (!args.Canceled && args.Exception == null) return;
        UnreserveVM(args.Machine);
        NotifyMachineCompleted(args);
    };
}

/// <summary>サーバを起動するアクティビティに対して post-process を登録する</summary>
protected void SetPostProcessForMachine(IMultipleMachinesParts activity)
{
    // For machines started as dependency attendants: completion is forwarded without releasing any
    // reservation.
    activity.MachineCompleted += (sender, args) =>
    {
        NotifyMachineCompleted(args);
    };
}

/// <summary>サーバを起動するアクティビティに対して post-process を登録する（キャンセルまたは失敗した場合のみ実行する）</summary>
protected void SetPostProcessForMachineIfNotSuccess(IMultipleMachinesParts activity)
{
    activity.MachineCompleted += (sender, args) =>
    {
        if (!args.Canceled && args.Exception == null) return;
        NotifyMachineCompleted(args);
    };
}

/// <summary>マルチアクティビティに対して進捗変更を連鎖させて通知を行います。</summary>
protected void SetProgressProcess(IMultipleMachinesParts activity, int from, int to)
{
    // When the range covers 0–100 the event args are forwarded unchanged; otherwise each report is
    // rescaled into from–to.
    if (from <= 0 && to >= 100)
    {
        activity.MachineProgressChanged += (sender, args) => NotifyMachineProgressChanged(args);
    }
    else
    {
        activity.MachineProgressChanged += (sender, args) =>
            NotifyMachineProgressChanged(args.Machine, args.ProgressPercentage, from, to);
    }
}

/// <summary>
/// Releases the VM's host reservation before the completion is announced.
/// </summary>
private void PostProcessForVM(Machine vm, bool canceled, Exception exception)
{
    UnreserveVM(vm);
    NotifyMachineCompleted(vm, canceled, exception);
}
#endregion SetPostProcess, SetProgressProcess

#region Cmdb, Engine

private void UnreserveVM(Machine vm)
{
    // Reservations are held by the strategy, so release always goes through it.
    Strategy.UnreserveHostResource(vm);
}

private void UnregisterStartupHost(Machine host)
{
    Strategy.UnregisterStartupHost(host);
}

#endregion Cmdb, Engine

#region Notifier

//処理開始
public event EventHandler<MachineActionEventArgs> MachineStarted;

/// <summary>サーバの処理を始めたことを通知します。</summary>
private void NotifyMachineStarted(MachineActionEventArgs args)
{
    // Raises only when a handler is attached.
    if (MachineStarted == null)
        return;
    MachineStarted(this, args);
}

//処理終了
public event EventHandler<MachineActionEventArgs> MachineCompleted;

/// <summary>対象となるサーバの処理が終了したことを通知します。</summary>
private void NotifyMachineCompleted(MachineActionEventArgs args)
{
    if (MachineCompleted == null)
        return;
    MachineCompleted(this, args);
}

/// <summary>サーバの処理が終了したことを通知します。</summary>
private void NotifyMachineCompleted(Machine machine, bool canceled, Exception exception)
{
    // Completion args carry the completed flag set and progress 100.
    NotifyMachineCompleted(new MachineActionEventArgs(machine, true, canceled, exception, 100));
}

//進捗状況
public event EventHandler<MachineActionEventArgs> MachineProgressChanged;

/// <summary>対象となるサーバの処理の進捗状況を通知します。</summary>
private void NotifyMachineProgressChanged(MachineActionEventArgs args)
{
    if (MachineProgressChanged == null)
        return;
    MachineProgressChanged(this, args);
}

/// <summary>対象となるサーバの処理の進捗状況を通知します。</summary>
private void NotifyMachineProgressChanged(Machine machine, int progressPercentage)
{
    // Progress args carry the completed flag unset, not canceled and no exception.
    NotifyMachineProgressChanged(new MachineActionEventArgs(machine, false, false, null, progressPercentage));
}

/// <summary>対象となるサーバの処理の進捗状況を通知します。</summary>
private void NotifyMachineProgressChanged(Machine machine, int progressPercentage, int from, int to)
{
    NotifyMachineProgressChanged(machine, CalculateAdjustedProgress(progressPercentage, from, to));
}

private int CalculateAdjustedProgress(int original, int from, int to)
{
    // Maps 0–100 linearly onto from–to with integer division, which truncates. Example: from 50,
    // to 100, original 37 gives 50 + 50*37/100 = 50 + 18 = 68.
    return from + (to - from) * original / 100;
}

#endregion Notifier
}
}
