/*
 * Moves VMs back toward their home positions. Targets and destinations are registered on the
 * strategy, and SetPositionUtil supplies the position manager cache. Power control is allowed only
 * for moved VMs that are not strictly dependent. ScheduleInactiveVMs adds a cold migration for
 * each inactive target VM to the first host the strategy offers. It adds one startup wait per
 * destination host when that host is not already being started, and nests the caller's workflow in
 * the one it returns.
 */
using System.Collections.Generic;
using System;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    internal class Engine_ApplyHomePosition<T> : Engine_ImmediateVMPlacement<T, IEngine_ApplyHomePosition>, IEngine_ApplyHomePosition where T : TaltanorDev.Strategy_ApplyHomePosition, new()
    {
        private HashSet<Guid> targetGroupIdSet;

        /// <summary>
        /// Limits the strategy's machine status scope to UnplacedActionTarget and creates
        /// NoSolutionWithInactiveVMs before any scheduling can append to it.
        /// </summary>
        public Engine_ApplyHomePosition()
        {
            Strategy.Engine = this;
            Strategy.MachineStatusScope = Provider.MachineStatusScope.UnplacedActionTarget;
            targetGroupIdSet = new HashSet<Guid>();

            NoSolutionWithInactiveVMs = new List<VirtualMachinePerformance>();
        }

        public void AddTargetVM(Machine vm)
        {
            Strategy.AddTargetVM(vm);
        }

        public void AddTargetHost(Machine vms)
        {
            Strategy.AddTargetHost(vms);
        }

        public void AddDestinationHost(Machine vms)
        {
            Strategy.AddDestinationHost(vms, null);
        }

        /// <summary>
        /// Each call replaces the cache, and the PositionManager property reads through whichever
        /// cache was set last.
        /// </summary>
        public void SetPositionUtil(HomePositionUtil util, string key)
        {
            Strategy.PositionManagerCache = new PositionManagerCache(util, key);
        }

        protected override bool IsExecutablePowerControl(VirtualMachinePerformance vm)
        {
            return vm.IsMoved && !DependencyManager.IsDependentStrictly(vm.Machine);
        }
        /// <summary>
        /// VMs for which ScheduleInactiveVMs found no cold destination; each call appends to it,
        /// and nothing here clears it.
        /// </summary>
        public IList<VirtualMachinePerformance> NoSolutionWithInactiveVMs { get; private set; }
        /// <summary>
        /// Accepts null and then works with a new empty workflow. When no inactive VM gets
        /// scheduled, the caller's workflow is returned as it is.
        /// </summary>
        public Workflow ScheduleInactiveVMs(Workflow wf)
        {
            EngineBase.Trace1.Log("called");

            if (wf == null)
            {
                wf = new Workflow();
            }

            IList<VirtualMachinePerformance> targetVMs = Strategy.TargetVMs;

            List<VirtualMachinePerformance> InactiveVMs = new List<VirtualMachinePerformance>();
            foreach (VirtualMachinePerformance vm in targetVMs)
            {
                // Skips VMs in maintenance, unmanaged or reserved VMs, and VMs active either live
                // or in the CMDB; only the rest are cold-migrated.
                if (vm.IsMaintenance || vm.IsNotManaged || vm.IsReserved || vm.IsActive || vm.IsActiveOnCmdb)
                {
                    continue;
                }
                InactiveVMs.Add(vm);
            }
            Dictionary<HostMachinePerformance, Activity> hostWaitStartup = new Dictionary<HostMachinePerformance, Activity>();
            //start waiting of the hosts of the migrated vms
            HashSet<HostMachinePerformance> targetHosts = new HashSet<HostMachinePerformance>();
            // Hosts that will receive a VM for which WillMove is true are collected, so no extra
            // wait activity is created for them.
            foreach (VirtualMachinePerformance vm in Strategy.TargetVMs)
            {
                if (WillMove(vm) && !targetHosts.Contains(vm.SimulatedParent))
                {
                    EngineBase.Trace5.Log("will start/wait={0}", vm.SimulatedParent.Name);
                    targetHosts.Add(vm.SimulatedParent);

                }
            }
            Workflow wfNew = new Workflow();
            //for each inactive vm, select 1st of host candidates, 
            foreach (VirtualMachinePerformance vm in InactiveVMs)
            {
                // An empty candidate array records the VM in NoSolutionWithInactiveVMs and skips
                // it, instead of failing the whole schedule.
                HostMachinePerformance[] hosts = Strategy.GetInactiveDestinationCandidates(vm);

                if (hosts.Length == 0)
                {
                    EngineBase.Trace1.Log("cannot migrate(cold):{0}", vm.Name);
                    NoSolutionWithInactiveVMs.Add(vm);
                    continue;
                }
                HostMachinePerformance host = hosts[0];
                MigrateVMActivity mActivity =
                            ActivityMaker.Move(vm, new Manager[] {host.Manager }, true, false, true, false, false);
                // if the 'host' is already started or will be started, dont create wait-activity
                // if the 'host' will not be started, need to wait the startup
                if (!targetHosts.Contains(host) && !WillStartup(host) && WillWait(host))
                {
                    Activity wActivity;
                    // hostWaitStartup keeps one wait activity per host, so several VMs moving to
                    // the same host are all linked to that single wait.
                    if (hostWaitStartup.ContainsKey(host))
                    {
                        // created already
                        wActivity = hostWaitStartup[host];
                    }
                    else
                    {
                        wActivity = ActivityMaker.WaitStartupHost(host.Machine);
                        hostWaitStartup[host] = wActivity;
                    }
                    mActivity.ScheduleAfterSuccess(wActivity);
                    wfNew.Schedule(wActivity);
                }

                wfNew.Schedule(mActivity);

                NotifyHowToDo(vm);
                EngineBase.Trace1.Log("schedule:migrate(cold) {0}->{1}", vm.Name, host.Name);
            }

            if (wfNew.Activities.Count > 0)
                wfNew.Schedule(wf); // all acts. in wf may wait all acts. in wfNew
            else
                wfNew = wf; // there is nothing done from InactiveVM , then return to wf

            return wfNew;
        }

        protected override void NotifyHowToDo(VirtualMachinePerformance vm)
        {
            NotifyIfMove(vm);
        }

        public IList<HostMachinePerformance> TargetHosts { get { return Strategy.TargetHosts; } }

        public PositionManager PositionManager
        {
            get
            {
                return Strategy.PositionManagerCache.PositionManager;
            }
        }
    }
}
