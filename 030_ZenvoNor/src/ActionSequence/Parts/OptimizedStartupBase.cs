/*
 * Starts machines with priority. When a VM server is among the targets, it also starts the
 * placement-target VMs hosted on it, holding each such VM back until its host has finished
 * starting. PreExecute finds the hosts and registers their VMs, and ExecuteMachines moves VMs
 * whose host is still pending into three waiting collections. The MachineCompleted handler on the
 * internal parts releases or fails them as each host ends, starting released work asynchronously.
 * PostExecute blocks on a manual-reset handle until nothing is waiting, then ends every
 * asynchronous run. Filtering and completion handling both lock asyncResults so they cannot
 * interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using System.Threading;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class OptimizedStartupBase<TParts, TDependencyManager> : OptimizedPowerControlUpParts<TParts, TDependencyManager>
        where TParts : OptimizedStartupInternalBase<TDependencyManager>, new()
        where TDependencyManager : DependencyManager, new()
    {
        #region メンバ

        /// <summary>
        /// Created only when some VM was auto-added. It is set once nothing is left waiting, or on
        /// Cancel, and PostExecute waits on it.
        /// </summary>
        private EventWaitHandle waitHandle;

        /// <summary>
        /// 自動起動対象として追加したVMと、そのVMが載っているVM Serverの対応を保持しているDictionary。
        /// また、起動完了を監視するために使用する。
        /// key : VMの Identifier, value : VM Serverの Identifier
        /// </summary>
        private Dictionary<Guid, Guid> autoAddedVMToHost =
            new Dictionary<Guid, Guid>();

        /// <summary>
        /// VM Serverの起動処理完了をチェックする。

        /// </summary>
        private HashSet<Guid> completedHosts =
            new HashSet<Guid>();

        /// <summary>
        /// 自動起動編集によって追加されたMachineSetを保持しているDictionary。
        /// key : VM Serverの Identifier, value : MachineSet
        /// </summary>
        private Dictionary<Guid, MultipleMachinesPartsBase.MachineSet> autoAddedSingle =
            new Dictionary<Guid, MultipleMachinesPartsBase.MachineSet>();

        /// <summary>
        /// 自動起動編集によって追加されたVMSetを保持しているDictionary。
        /// key : VM Serverの　Identifier, value : VMSet
        /// </summary>
        private Dictionary<HashSet<Guid>, MultipleMachinesPartsBase.VMSet> autoAddedVMSet =
            new Dictionary<HashSet<Guid>, MultipleMachinesPartsBase.VMSet>();

        /// <summary>
        /// 自動起動編集によって追加されたMachineSetを保持しているDictionary。
        /// key : VM Serverの　Identifier, value : MachineSet
        /// </summary>
        private Dictionary<HashSet<Guid>, MultipleMachinesPartsBase.MachineSet> autoAddedDependency =
            new Dictionary<HashSet<Guid>, MultipleMachinesPartsBase.MachineSet>();

        /// <summary>
        /// Results of delayed ExecuteMachinesWithPriority runs started from completion callbacks;
        /// also the lock object guarding the waiting collections. PostExecute ends each one so its
        /// exception is recorded.
        /// </summary>
        private List<IAsyncResult> asyncResults =
            new List<IAsyncResult>();

        #endregion //メンバ

        #region コンストラクタ

        public OptimizedStartupBase()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.PartsDescription_Startup;
        }

        #endregion //コンストラクタ

        #region プロパティ

        /// <summary>
        /// 電源制御処理の種別
        /// </summary>
        protected override string ActionType
        {
            get { return ZenvoNor.ActionSequence.Resource.Action_Type_Startup; }
        }

        /// <summary>
        /// 依存先になる起動対象マシンのステータス判定
        /// </summary>
        /// <param name="status"></param>
        protected override void CheckDependencyRequiredStatus(Machine depMachine, MachineStatus status)
        {
            // Only an Active operating system counts as started; any other state fails every
            // machine that depends on depMachine.
            if (status.OperatingSystemStatus != OperatingSystemStatus.Active)
            {
                ErrorProcessDependencyRequired(
                    depMachine,
                    string.Format(Resource.Action_Detail_DependencyDestinationNotActive, depMachine.Name));
            }
        }

        /// <summary>
        /// 依存元になる起動対象マシンの処理失敗時のメッセージ
        /// </summary>
        /// <param name="depMachine"></param>
        /// <param name="detail"></param>
        protected override void ErrorProcessDependencyRequired(Machine depMachine, string detail)
        {
            // Failure is reported on the dependency sources, not on depMachine itself; a null or
            // empty source list reports nothing.
            var machines = DependencyManager.GetAllDependencySource(depMachine);
            if (machines != null && machines.Count > 0)
            {
                foreach (var machine in machines)
                {
                    ErrorProcess(
                        machine,
                        Resource.Action_Machine_Failed_Detail,
                        ActionType, machine.Name, detail);
                }
            }
        }


        /// <summary>
        /// 電源制御処理の優先機能有効/無効設定
        /// </summary>
        protected override bool EnablePriority
        {
            get { return true; }
        }

        #endregion //プロパティ

        #region メソッド

        /// <summary>
        /// 電源制御対象のVM Serverが含まれている場合に、その上にあるVMを電源制御対象の
        /// MachineSetに加える
        /// </summary>
        protected override void PreExecute()
        {
            // Keyed by Identifier so a VM server reached both as a target and as an automatic
            // dependency destination is handled once.
            Dictionary<Guid, Machine> vmserver = new Dictionary<Guid, Machine>();
            foreach (Machine machine in TargetMachines)
            {
                if (IsVMServer(machine))
                {
                    vmserver[machine.Identifier] = machine;
                }

                DependencyProperty dependencyProperty =
                    DependencyManager.GetDependencyProperty(machine);
                // Only enabled dependencies marked Auto pull their destinations in, and VM servers
                // among those destinations also get their VMs auto-started.
                if (dependencyProperty != null
                    && dependencyProperty.Enabled && dependencyProperty.Auto)
                {
                    foreach (Machine dest in DependencyManager.GetAllDependencyDestination(machine, dependencyProperty))
                    {
                        if (IsVMServer(dest))
                        {
                            vmserver[dest.Identifier] = dest;
                        }
                    }
                }
            }

            // One transaction covers every manager and definition lookup; a VM server with no
            // manager contributes no VMs.
            using (MyTransaction trans = MyTransaction.Begin())
            {
                foreach (Machine vms in vmserver.Values)
                {
                    Manager manager = trans.GetVMServerManager(vms);
                    if (manager != null)
                    {
                        foreach (Machine vm in trans.mDao.Enumerate(manager))
                        {
                            ServerDefinition vmDef = trans.GetServerDefinition(vm);
                            if (vmDef == null)
                            {
                                continue;
                            }

                            // VMs without a server definition, or without the
                            // OptimizedPlacementTarget bit, are left alone.
                            if ((vmDef.OptimizedPlacementFlag & OptimizedPlacementFlag.OptimizedPlacementTarget) != OptimizedPlacementFlag.OptimizedPlacementTarget)
                            {
                                continue;
                            }

                            AddTargetMachine(vm);

                            // Remembers the host so ExecuteMachines can hold this VM back until
                            // the host's own startup completes. A VM seen under two hosts keeps
                            // the last one.
                            autoAddedVMToHost[vm.Identifier] = vms.Identifier;
                            Trace.Log("autostart : {0} -> {1}", vms.Name, vm.Name);
                        }
                    }
                }

                // The handle exists only if something was auto-added. FilterDelayTarget,
                // CreateInternalParts and PostExecute all check for this case and do nothing extra
                // otherwise.
                if (autoAddedVMToHost.Count > 0)
                {
                    InitForWaitProcess();
                }
            }
        }

        /// <summary>
        /// 自動起動編集のVM起動完了すると、起動の対象できるようにMachineSetに追加される
        /// </summary>
        /// <param name="individual"></param>
        /// <param name="dependency"></param>
        protected override void ExecuteMachines(MultipleMachinesPartsBase.MachineSet individual, List<MultipleMachinesPartsBase.MachineSet> dependency)
        {
            // Deferred VMs are removed in place from individual and dependency before the rest
            // starts. The remaining machines run now and the deferred ones later, from
            // StartupCompleted.
            FilterDelayTarget(individual, dependency);
            ExecuteMachinesWithPriority(individual, dependency);
        }

        private void FilterDelayTarget(MultipleMachinesPartsBase.MachineSet individual, List<MultipleMachinesPartsBase.MachineSet> dependency)
        {
            if (autoAddedVMToHost.Count <= 0)
            {
                return;
            }

            // Same lock as StartupCompleted, so a host finishing during filtering cannot be
            // missed. Either it is already in completedHosts and its VMs are not deferred, or it
            // completes afterwards and finds them in the waiting collections.
            lock (asyncResults)
            {
                FilterDelayTargetIndividual(individual);
                FilterDelayTargetDependency(dependency);
            }
        }

        /// <summary>
        /// 個別の実施対象から自動起動対象を取り出す
        /// </summary>
        /// <param name="individual"></param>
        private void FilterDelayTargetIndividual(MultipleMachinesPartsBase.MachineSet individual)
        {
            if (individual == null || individual.IsEmpty)
            {
                return;
            }

            // Collected first and removed after the loop because individual.Single is being
            // enumerated.
            List<Machine> singles = new List<Machine>();
            foreach (Machine single in individual.Single)
            {
                Guid hostId;
                // Only VMs auto-added in PreExecute are candidates; any other single runs
                // immediately.
                if (!autoAddedVMToHost.TryGetValue(single.Identifier, out hostId))
                {
                    continue;
                }

                // The host has already finished, so the VM can start in this pass.
                if (completedHosts.Contains(hostId))
                {
                    continue;
                }

                MultipleMachinesPartsBase.MachineSet ms;
                // Groups deferred singles per host; VMServerSuccess later takes the whole set for
                // that host.
                if (!autoAddedSingle.TryGetValue(hostId, out ms))
                {
                    ms = new MultipleMachinesPartsBase.MachineSet();
                    autoAddedSingle[hostId] = ms;
                }
                ms.Add(single);

                singles.Add(single);
            }
            foreach (Machine machine in singles)
            {
                individual.Remove(machine);
            }

            {
                List<MultipleMachinesPartsBase.VMSet> delayList =
                    new List<MultipleMachinesPartsBase.VMSet>();

                // A VM set moves as one unit: if any member's host is pending, the whole set
                // waits, keyed by its pending hosts. With members on pending hosts A and B the key
                // is {A, B}. The key shrinks as each host succeeds, and the set is released when
                // it is empty.
                foreach (MultipleMachinesPartsBase.VMSet vmSet in individual.VMSet)
                {
                    HashSet<Guid> hostIds = GetHostIds(vmSet.All);
                    if (hostIds.Count > 0)
                    {
                        // HashSet keys compare by reference, so each deferred set gets its own
                        // entry and the key can be shrunk later without breaking lookup.
                        autoAddedVMSet[hostIds] = vmSet;
                        delayList.Add(vmSet);
                    }
                }
                foreach (MultipleMachinesPartsBase.VMSet vmSet in delayList)
                {
                    individual.Remove(vmSet);
                }
            }
        }

        /// <summary>
        /// 関連起動の実施対象から自動起動対象を取り出す
        /// </summary>
        /// <param name="dependency"></param>
        private void FilterDelayTargetDependency(List<MultipleMachinesPartsBase.MachineSet> dependency)
        {
            if (dependency == null || dependency.Count <= 0)
            {
                return;
            }

            List<MultipleMachinesPartsBase.MachineSet> delayList =
                new List<MultipleMachinesPartsBase.MachineSet>();

            foreach (MultipleMachinesPartsBase.MachineSet ms in dependency)
            {
                // Same rule as for VM sets, applied to each dependency group as a whole.
                HashSet<Guid> hostIds = GetHostIds(ms.All);
                if (hostIds.Count <= 0)
                {
                    continue;
                }

                // Hosts that are members of this group start with it, so they are removed from its
                // pending set. For a group holding host H and a VM on H, the set becomes empty and
                // the group runs now.
                HashSet<Guid> completes = new HashSet<Guid>();
                foreach (Guid hostId in hostIds)
                {
                    if (ms.Contains(hostId))
                    {
                        completes.Add(hostId);
                    }
                }
                foreach (Guid completeHostId in completes)
                {
                    hostIds.Remove(completeHostId);
                }

                if (hostIds.Count <= 0)
                {
                    continue;
                }

                // Otherwise the group waits until every remaining outside host has succeeded.
                autoAddedDependency[hostIds] = ms;
                delayList.Add(ms);
            }

            foreach (MultipleMachinesPartsBase.MachineSet ms in delayList)
            {
                // Removal happens here because dependency is enumerated above.
                dependency.Remove(ms);
            }
        }

        /// <summary>
        /// Machineのリストを受け取り、その中で自動起動対象のVMについて、
        /// 起動完了していないVM ServerのID一覧を返す。
        /// </summary>
        /// <param name="machines"></param>
        /// <returns></returns>
        private HashSet<Guid> GetHostIds(ICollection<Machine> machines)
        {
            // Returns distinct pending hosts; an empty result means none of the machines has to
            // wait.
            HashSet<Guid> result = new HashSet<Guid>();
            foreach (Machine single in machines)
            {
                Guid hostId;
                if (!autoAddedVMToHost.TryGetValue(single.Identifier, out hostId))
                {
                    continue;
                }

                if (completedHosts.Contains(hostId))
                {
                    continue;
                }

                result.Add(hostId);
            }
            return result;
        }

        protected override TParts CreateInternalParts()
        {
            // No auto-added VMs: the parts are returned without the completion hook.
            if (autoAddedVMToHost.Count <= 0)
            {
                return base.CreateInternalParts();
            }

            TParts parts = base.CreateInternalParts();
            {
                // Every machine completion is reported here; StartupCompleted ignores all but VM
                // servers.
                parts.MachineCompleted += StartupCompleted;
            }
            return parts;
        }

        private void StartupCompleted(object sender, MachineActionEventArgs args)
        {
            // Only VM server completions can release deferred VMs.
            if (!IsVMServer(args.Machine))
            {
                return;
            }

            // Held while updating the shared waiting collections and queuing new work, matching
            // the lock in FilterDelayTarget.
            lock (asyncResults)
            {
                VMServerCompleted(args.Machine, args.Canceled, args.Exception);

                // 全部の処理を開始したらWaitHandleを立ち下げ(発注処理に入ることができる)
                StopWaitingIfBeginAll();
            }
        }

        private void VMServerCompleted(Machine vms, bool canceled, Exception exception)
        {
            // Marked complete whether it succeeded or not, so later filtering never defers work
            // behind this host.
            completedHosts.Add(vms.Identifier);
            if (canceled || (exception != null))
            {
                VMServerCancelOrFailure(vms, canceled);
            }
            else
            {
                VMServerSuccess(vms);
            }
        }

        private void VMServerSuccess(Machine vms)
        {
            Guid key = vms.Identifier;

            // 対象に追加するMachineSetをつくる
            MultipleMachinesPartsBase.MachineSet individual;
            // A host with no deferred singles still starts from an empty set, because VM sets or
            // groups may be released by it.
            if (!autoAddedSingle.TryGetValue(key, out individual))
            {
                individual = new MultipleMachinesPartsBase.MachineSet();
            }
            autoAddedSingle.Remove(key);


            List<HashSet<Guid>> completeList = new List<HashSet<Guid>>();

            // 起動対象に追加する個別VMの処理
            // 起動対象のVMのグループを展開し、残項目が0になったら追加する。
            foreach (KeyValuePair<HashSet<Guid>, MultipleMachinesPartsBase.VMSet> vmSetEntry in autoAddedVMSet)
            {
                HashSet<Guid> hostIds = vmSetEntry.Key;

                // Each deferred VM set drops this host from its key, and sets whose key becomes
                // empty join the singles. Only the key objects change, not the dictionary, so
                // enumeration stays valid. Emptied entries are removed after the loop.
                hostIds.Remove(key);

                if (hostIds.Count <= 0)
                {
                    individual.Add(vmSetEntry.Value);
                    completeList.Add(hostIds);
                }
            }
            foreach (HashSet<Guid> completeKey in completeList)
            {
                autoAddedVMSet.Remove(completeKey);
            }
            completeList.Clear();

            List<MultipleMachinesPartsBase.MachineSet> groups =
                new List<MultipleMachinesPartsBase.MachineSet>();

            // 起動対象に追加するグループ設定の処理
            // 起動対象が入っているグループを展開し、残項目が0になったら追加する。
            completeList.Clear();
            foreach (KeyValuePair<HashSet<Guid>, MultipleMachinesPartsBase.MachineSet> depSetEntry in autoAddedDependency)
            {
                HashSet<Guid> hostIds = depSetEntry.Key;
                // Dependency groups are released the same way, but kept as separate groups rather
                // than merged into the singles.
                hostIds.Remove(key);

                if (hostIds.Count <= 0)
                {
                    groups.Add(depSetEntry.Value);
                    completeList.Add(hostIds);
                }
            }
            foreach (HashSet<Guid> completeKey in completeList)
            {
                autoAddedDependency.Remove(completeKey);
            }
            completeList.Clear();

            // Nothing was released by this host, so no extra run is started.
            if (individual.IsEmpty && groups.Count <= 0)
            {
                return;
            }

            //起動対象に追加する

            BeginExecuteMachinesWithPriority(individual, groups);
        }

        private void VMServerCancelOrFailure(Machine vms,  bool canceled)
        {
            Guid key = vms.Identifier;

            //個別の対象に停止した対象
            MultipleMachinesPartsBase.MachineSet individual;
            // Deferred singles on this host are canceled or failed, depending on whether the host
            // was canceled.
            if (autoAddedSingle.TryGetValue(key, out individual))
            {
                foreach (Machine machine in individual.All)
                {
                    if (canceled)
                    {
                        CancelProcess(machine);
                    }
                    else
                    {
                        ErrorProcess(
                            machine,
                            Resource.Startup_Failed_AutoStart_VM, machine.Name, vms.Name);
                    }
                }
                autoAddedSingle.Remove(key);
            }

            //個別VMの処理
            {
                List<HashSet<Guid>> removeList = new List<HashSet<Guid>>();
                foreach (KeyValuePair<HashSet<Guid>, MultipleMachinesPartsBase.VMSet> vmSetEntry in autoAddedVMSet)
                {
                    // A VM set fails as a whole if any of its pending hosts failed, even when its
                    // other hosts succeed.
                    if (vmSetEntry.Key.Contains(key))
                    {
                        foreach (Machine machine in vmSetEntry.Value.All)
                        {
                            if (canceled)
                            {
                                CancelProcess(machine);
                            }
                            else
                            {
                                ErrorProcess(
                                    machine,
                                    Resource.Startup_Failed_AutoStart_VMSet, machine.Name, vms.Name);
                            }
                        }
                        removeList.Add(vmSetEntry.Key);
                    }
                }
                foreach (HashSet<Guid> k in removeList)
                {
                    autoAddedVMSet.Remove(k);
                }
                removeList.Clear();
            }

            {
                List<Machine> targetVMServer = new List<Machine>();

                //VM Serverグループの処理
                {
                    List<HashSet<Guid>> removeList = new List<HashSet<Guid>>();
                    foreach (KeyValuePair<HashSet<Guid>, MultipleMachinesPartsBase.MachineSet> depSetEntry in autoAddedDependency)
                    {
                        if (depSetEntry.Key.Contains(key))
                        {
                            foreach (Machine machine in depSetEntry.Value.All)
                            {
                                if (canceled)
                                {
                                    CancelProcess(machine);
                                }
                                else
                                {
                                    ErrorProcess(
                                        machine,
                                        Resource.Startup_Failed_AutoStart_Dependency, machine.Name, vms.Name);
                                }

                                // VM servers inside a failed group will not start, so they are
                                // collected to fail their own deferred VMs too.
                                if (IsVMServer(machine))
                                {
                                    targetVMServer.Add(machine);
                                }
                            }
                            removeList.Add(depSetEntry.Key);
                        }
                    }
                    foreach (HashSet<Guid> k in removeList)
                    {
                        autoAddedDependency.Remove(k);
                    }
                    removeList.Clear();
                }

                //グループの中にVM Serverが含まれている場合に
                //そのVM Server上にあるVMの処理も同様に停止させ
                //その上にあるVMServerグループにあるVMServerの処理を再帰的に呼び出す
                foreach (Machine machine in targetVMServer)
                {
                    // Recursion runs after the dictionaries are pruned, so a group already handled
                    // here is not visited again.
                    VMServerCancelOrFailure(machine, canceled);
                }
            }
        }

        private void BeginExecuteMachinesWithPriority(MultipleMachinesPartsBase.MachineSet individual, List<MultipleMachinesPartsBase.MachineSet> dependency)
        {
            try
            {
                // Runs the released work on a thread-pool thread through the delegate's
                // BeginInvoke, so the callback returns without waiting for that startup. It calls
                // ExecuteMachinesWithPriority directly, skipping FilterDelayTarget. The delegate
                // is passed as state so EndInvoke can be called later.
                var action = new ExecuteMachinesDelegate(ExecuteMachinesWithPriority);
                var result = action.BeginInvoke(individual, dependency, null, action);
                asyncResults.Add(result);
            }
            catch (CancelException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure to start the call is recorded as the part's exception and
                // logged; a CancelException is ignored.
                this.Exception = ex;
                Error.Log("Error : {0}", ex);
            }
        }

        private void EndExecuteMachinesWithPriorityAll()
        {
            // Called after WaitForBeginAll. EndInvoke blocks until each run finishes and rethrows
            // its exception, which is logged without stopping the loop. With several failures, the
            // last one stays in Exception.
            foreach (IAsyncResult asyncResult in asyncResults)
            {
                try
                {
                    ExecuteMachinesDelegate action = (ExecuteMachinesDelegate)asyncResult.AsyncState;
                    action.EndInvoke(asyncResult);
                }
                catch (CancelException)
                {
                }
                catch (Exception ex)
                {
                    this.Exception = ex;
                    Error.Log("Error : {0}", ex);
                }
            }
        }

        protected override void PostExecute()
        {
            // Nothing was auto-added, so no delayed run can exist.
            if (autoAddedVMToHost.Count <= 0)
            {
                return;
            }

            // Waits until no deferred item remains or Cancel sets the handle, then ends the runs
            // started so far.
            WaitForBeginAll();

            EndExecuteMachinesWithPriorityAll();
        }

        private void InitForWaitProcess()
        {
            // Starts unsignaled and stays signaled once set, so a Set that happens before
            // PostExecute waits is not lost.
            waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        private void StopWaitingIfBeginAll()
        {
            if (waitHandle == null)
            {
                return;
            }

            // All three waiting collections must be empty; any remaining entry means some host has
            // not reported yet.
            if (autoAddedSingle.Count > 0)
            {
                return;
            }

            if (autoAddedVMSet.Count > 0)
            {
                return;
            }

            if (autoAddedDependency.Count > 0)
            {
                return;
            }

            waitHandle.Set();
        }

        private void WaitForBeginAll()
        {
            // Exceptions from waiting are swallowed, so PostExecute goes on to EndInvoke
            // regardless.
            try
            {
                if (waitHandle == null)
                {
                    return;
                }

                waitHandle.WaitOne();
            }
            catch
            {
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            if (waitHandle == null)
            {
                return;
            }

            // Releases a PostExecute that may be blocked waiting for hosts.
            waitHandle.Set();
        }

        protected override void Cleanup()
        {
            base.Cleanup();
            if (waitHandle == null)
            {
                return;
            }

            // Closed and nulled so that later Set calls from Cancel or completions return early
            // through their null checks.
            waitHandle.Close();
            waitHandle = null;
        }
        #endregion //メソッド


    }
}
