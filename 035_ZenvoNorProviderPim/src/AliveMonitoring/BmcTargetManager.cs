/*
 * Tracks the machines of one BMC alive-monitoring round, keyed by machine identifier, as they move
 * from an RMCP ping stage to an IPMI stage and then to a stored result. Select hands out targets
 * that are due in a stage. Ping tasks are settled by a reply in TryEnqueue or by a timeout in
 * TimeUp. A timely reply moves the target onto a queue that TryDequeue drains. CheckUp writes
 * changed part states and an AliveMonitoringResult for each machine, then removes the targets.
 * Three ManualResetEvents tell waiting threads when targets exist, when the IPMI queue has work
 * and when the map has emptied. The monitoringTargets lock is always taken before the ipmiTargets
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using MachineAccount = ZenvoNor.ConfigurationManagement.Dao.MachineAccount;

namespace ZenvoNor.Provider.Pim.AliveMonitoring {
    internal class BmcTargetManager {
        private ZenvoNor.Model.BmcAliveMonitoringConfiguration config;
        public string Name {
            get {
                // Runtime type name, used as the owner of the trace lines written here.
                return GetType().Name;
            }
        }
        /// <summary>
        /// PingHandle is raised by Add and lowered when the last target is removed. IpmiHandle is
        /// raised on each enqueue and lowered by TryDequeue when the queue is empty. CompleteHandle
        /// is raised when no target remains.
        /// </summary>
        public ManualResetEvent PingHandle = new ManualResetEvent(false);
        public ManualResetEvent IpmiHandle = new ManualResetEvent(false);
        public ManualResetEvent CompleteHandle = new ManualResetEvent(false);
        private Dictionary<Guid, BmcMonitorTarget> monitoringTargets = new Dictionary<Guid, BmcMonitorTarget>();
        /// <summary>
        /// Holds the targets whose ping was answered in time, waiting for the IPMI stage. It has
        /// its own lock, so TryDequeue does not need the lock on the target map.
        /// </summary>
        private Queue<BmcMonitorTarget> ipmiTargets = new Queue<BmcMonitorTarget>();

        /// <summary>
        /// The lock is held only while the reference is returned; callers get the same dictionary
        /// that CheckUp fills.
        /// </summary>
        public Dictionary<Guid, AliveMonitoringResult> Results {
            get {
                lock(results) {
                    return results;
                }
            }
        }
        private Dictionary<Guid, AliveMonitoringResult> results = new Dictionary<Guid, AliveMonitoringResult>();

        public BmcTargetManager(BmcAliveMonitoringConfiguration conf) {
            config = conf;
            CompleteHandle.Reset();
            PingHandle.Reset();
            IpmiHandle.Reset();
        }

        // Target(machine) added
        public void Add(IEnumerable<Machine> machines) {
            // The BMC account of each machine is read in one transaction. A machine already
            // present is replaced by a new target object.
            lock(monitoringTargets) {
                using(var transaction = Cmdb.Default.GetTransaction()) {
                    MachineAccount machineAccount = transaction.GetDao<MachineAccount>();
                    foreach ( Machine machine in machines ) {
                        monitoringTargets[machine.Identifier] = new BmcMonitorTarget(machine, machineAccount.ReadAny(machine.Identifier, ConnectType.BMC));
                    }
                }
                CompleteHandle.Reset();
                PingHandle.Set();
            }
        }

        /// <summary>
        /// Records a final state and marks the target completed, so Select skips it from then on.
        /// An unknown key, such as one already removed by CheckUp, is ignored.
        /// </summary>
        public void Set(Guid key, HardwarePartsState mState) {
            lock(monitoringTargets) {
                if ( !monitoringTargets.ContainsKey(key) ) {
                    return;
                }
                var target = monitoringTargets[key];
                target.SetState(mState);
                target.MonitorCompleted = true;
            }
        }

        /// <summary>
        /// Like Set, but leaves the target open and moves it to another stage, where Select can
        /// pick it up again.
        /// </summary>
        public void Switch(Guid key, HardwarePartsState mState, BmcMonitoringStage mStage) {
            lock(monitoringTargets) {
                if ( !monitoringTargets.ContainsKey(key) ) {
                    return;
                }
                var target = monitoringTargets[key];
                target.SetState(mState);
                target.MonitoringStage = mStage;
            }
        }

        /// <summary>
        /// Faults the current task of each ping-stage target once RmcpPingTimeout milliseconds have
        /// passed since the task started; the TimeSpan's last argument is milliseconds. Example:
        /// with a timeout of 3000, a task started at 10:00:00.000 is faulted by the first call
        /// after 10:00:03.000.
        /// </summary>
        public void TimeUp() {
            // PingTask
            TaskItem task;
            lock(monitoringTargets) {
                foreach ( var monitor in monitoringTargets ) {
                    if ( monitor.Value.MonitoringStage == BmcMonitoringStage.Ping ) {
                        task = monitor.Value.GetCurrentTask();
                        if ( task != null && task.StartTime + new TimeSpan(0, 0, 0, 0,EnvironmentData.RmcpPingTimeout) < DateTime.Now ) {
                            task.Complete(HardwarePartsState.Fault);
                            monitor.Value.SetState(HardwarePartsState.Fault);
                            BmcAliveMonitorLog.TraceInfo(Name,PimUtility.GetMethodName(),"<----",string.Format("Timeout: [{0}({1})]",monitor.Value.Machine.Name,monitor.Value.MonitoringIPAddress));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the targets in stage mStage that are neither completed nor in process, and whose
        /// retry budget and retry interval allow another attempt. Targets past the budget are
        /// marked completed and passed to CheckUp while this lock is still held. C# locks are
        /// re-entrant, so CheckUp taking the same lock again on this thread does not block.
        /// </summary>
        public Dictionary<Guid, BmcMonitorTarget> Select(BmcMonitoringStage mStage) {
            Dictionary<Guid, BmcMonitorTarget> selected = new Dictionary<Guid, BmcMonitorTarget>();
            Dictionary<Guid, BmcMonitorTarget> retryouts = new Dictionary<Guid, BmcMonitorTarget>();
            lock(monitoringTargets) {
                foreach ( var monitor in monitoringTargets ) {
                    if ( !monitor.Value.MonitorCompleted && !monitor.Value.InProcess && monitor.Value.MonitoringStage == mStage ) {
                        // Example: with BmcMonitoringRetry 2, a FaultCount of 0 to 2 passes (-1, 0
                        // and 1 are below 2), and a FaultCount of 3 retires the target.
                        if ( monitor.Value.FaultCount - 1 < config.BmcMonitoringRetry ) {
                            // The interval is in seconds. With BmcMonitoringRetryInterval 10 and a
                            // last task at 10:00:00, the target is skipped until after 10:00:10.
                            if ( monitor.Value.LastTaskTime != null && monitor.Value.LastTaskTime+new TimeSpan(0, 0, config.BmcMonitoringRetryInterval) > DateTime.Now ) {
                                continue;
                            }
                            selected.Add(monitor.Key, monitor.Value);
                        } else {
                            monitor.Value.MonitorCompleted = true;
                            BmcAliveMonitorLog.TraceInfo(Name, PimUtility.GetMethodName(), "<----",
                                string.Format("Retryout: [{0}]",monitor.Value.Machine.Name)+Environment.NewLine
                                +PimUtility.ObjectToString(monitor.Value)
                            );
                            retryouts.Add(monitor.Key, monitor.Value);
                        }
                    }
                }
                if ( retryouts.Count != 0 ) CheckUp(retryouts.Values.ToArray());
            }
            if ( selected.Count != 0 ) {
                BmcAliveMonitorLog.TraceDetail(Name, PimUtility.GetMethodName(),"---->",string.Format("Selected: [{0}]",string.Join(", ",selected.Select(x => x.Value.Machine.Name))));
            }
            return selected;
        }

        /// <summary>
        /// Handles a ping reply from ip that carries tag. Each target with that address is checked,
        /// and only a ping task with that tag that is still Unknown is settled. A reply later than
        /// RmcpPingTimeout faults both the task and the target. A timely reply marks both Normal,
        /// switches the target to the Ipmi stage and queues it.
        /// </summary>
        public void TryEnqueue(IPAddress ip, object tag) {
            lock(monitoringTargets) {
                var matches = monitoringTargets.Values.Where(x => x.MonitoringIPAddress.Equals(ip));
                foreach ( BmcMonitorTarget target in matches ) {
                    var task = target.FindTask(BmcMonitoringStage.Ping, tag);
                    if ( task != null && task.State == HardwarePartsState.Unknown ) {
                        if ( task.StartTime + new TimeSpan(0, 0, 0, 0,EnvironmentData.RmcpPingTimeout) < DateTime.Now ) {
                            task.Complete(HardwarePartsState.Fault);
                            target.SetState(HardwarePartsState.Fault);
                            BmcAliveMonitorLog.TraceInfo(Name, PimUtility.GetMethodName(),"<----",string.Format("Discard: [{0}({1})]",target.Machine.Name,ip)+Environment.NewLine+PimUtility.ObjectToString(target));
                            continue;
                        } else {
                            task.Complete(HardwarePartsState.Normal);
                            target.SetState(HardwarePartsState.Normal);
                            target.MonitoringStage = BmcMonitoringStage.Ipmi;
                            // Enqueue and IpmiHandle.Set run under the same queue lock as
                            // TryDequeue's empty check and Reset, so a newly queued target is
                            // never left with the handle lowered.
                            lock(ipmiTargets) {
                                ipmiTargets.Enqueue(target);
                                IpmiHandle.Set();
                            }
                            BmcAliveMonitorLog.TraceDetail(Name, PimUtility.GetMethodName(),"<----",string.Format("Enqueue: [{0}({1})]",target.Machine.Name,ip));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null on an empty queue and lowers IpmiHandle, so a consumer waiting on that
        /// handle blocks until TryEnqueue adds a target.
        /// </summary>
        public BmcMonitorTarget TryDequeue() {
            lock(ipmiTargets) {
                if ( ipmiTargets.Count == 0 ) {
                    IpmiHandle.Reset();
                    return null;
                }
                var target = ipmiTargets.Dequeue();
                BmcAliveMonitorLog.TraceDetail(Name, PimUtility.GetMethodName(),"---->",string.Format("Dequeue: [{0}({1})]",target.Machine.Name,target.MonitoringIPAddress));
                return target;
            }
        }

        public Dictionary<Guid, Guid> TaskStart(Guid key, object tag = null) {
            return TaskStart(new Guid[] { key }, tag);
        }

        /// <summary>
        /// Starts one task per key, tagged with tag, and maps each machine identifier to its task
        /// id, the form TaskEnd expects. Each key must be a current target, or the dictionary
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public Dictionary<Guid, Guid> TaskStart(Guid[] keys, object tag = null) {
            lock(monitoringTargets) {
                var tasks = new Dictionary<Guid, Guid>();
                foreach ( var key in keys ) {
                    tasks[key] = monitoringTargets[key].AddTask(tag);
                }
                return tasks;
            }
        }

        /// <summary>
        /// Ends each task listed in a TaskStart result with tState. Each key must still be present
        /// in the target map.
        /// </summary>
        public void TaskEnd(Dictionary<Guid, Guid> tIds, HardwarePartsState tState) {
            lock(monitoringTargets) {
                foreach ( var id in tIds ) {
                    monitoringTargets[id.Key].EndTask(id.Value, tState);
                }
            }
        }

        /// <summary>
        /// Stores the outcome of the finished targets, then drops them from the map. A stored Ping
        /// or Ipmi part state is rewritten only when the new result is Normal or Fault and differs
        /// from it, so an Unknown result never overwrites it. A failure for one target is logged
        /// and the loop goes on; that target is still removed below.
        /// </summary>
        public void CheckUp(BmcMonitorTarget[] completeTargets) {
            lock(results) {
                foreach ( var completeTarget in completeTargets ) {
                    try {
                        var pingStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(
                            completeTarget.Machine.Identifier,
                            HardwarePartsStatusName.BmcRmcp_Ping
                        );
                        var ipmiStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(
                            completeTarget.Machine.Identifier,
                            HardwarePartsStatusName.BmcRmcp_Ipmi
                        );
                        // A part with no stored status counts as Unknown, so the first Normal or
                        // Fault result for it is always written.
                        var pingState = pingStatus == null ? HardwarePartsState.Unknown : pingStatus.PartsState;
                        var ipmiState = ipmiStatus == null ? HardwarePartsState.Unknown : ipmiStatus.PartsState;
                        if ( completeTarget.PingResult == HardwarePartsState.Normal
                            || completeTarget.PingResult == HardwarePartsState.Fault ) {
                            if ( pingState != completeTarget.PingResult ) {
                                HardwarePartsStatusSetting.UpdateHardwarePartsStatus(
                                    completeTarget.Machine.Identifier,
                                    HardwarePartsStatusName.BmcRmcp_Ping,
                                    completeTarget.PingResult
                                );
                                BmcAliveMonitorLog.DebugLog(
                                    PimUtility.GetMethodName(),
                                    DLevel.MESSAGE,
                                    string.Format("{0}:RmcpPingState changed. From {1} to {2}."
                                    , completeTarget.Machine.Name, pingState, completeTarget.PingResult)
                                );
                            }
                        }
                        if ( completeTarget.IpmiResult == HardwarePartsState.Normal
                            || completeTarget.IpmiResult == HardwarePartsState.Fault ) {
                            if ( ipmiState != completeTarget.IpmiResult ) {
                                HardwarePartsStatusSetting.UpdateHardwarePartsStatus(
                                    completeTarget.Machine.Identifier,
                                    HardwarePartsStatusName.BmcRmcp_Ipmi,
                                    completeTarget.IpmiResult
                                );
                                BmcAliveMonitorLog.DebugLog(
                                    PimUtility.GetMethodName(),
                                    DLevel.MESSAGE,
                                    string.Format("{0}:IpmiState changed. From {1} to {2}."
                                    , completeTarget.Machine.Name, ipmiState, completeTarget.IpmiResult)
                                );
                            }
                        }
                        AliveMonitoringResult ret = new AliveMonitoringResult();
                        // Ping failure takes precedence. A Fault ping gives Dead/Unavailable even
                        // if IPMI also failed, and an IPMI Fault alone gives
                        // Dead/UsabilityProblem. Any other combination, including Unknown results,
                        // counts as Alive.
                        if ( completeTarget.PingResult == HardwarePartsState.Fault ) {
                            ret.Status = AliveMonitoringStatus.Dead;
                            ret.DeadCause = AliveMonitoringCause.Unavailable;
                            ret.SupplementalMessage = string.Format("({0})", completeTarget.MonitoringIPAddress);
                        } else
                        if ( completeTarget.IpmiResult == HardwarePartsState.Fault ) {
                            ret.Status = AliveMonitoringStatus.Dead;
                            ret.DeadCause = AliveMonitoringCause.UsabilityProblem;
                            ret.SupplementalMessage = string.Format("({0})", completeTarget.MonitoringIPAddress);
                        } else {
                            ret.Status = AliveMonitoringStatus.Alive;
                        }
                        results[completeTarget.Machine.Identifier] = ret;
                    } catch ( Exception ex ) {
                        BmcAliveMonitorLog.TraceError(Name,
                            string.Format("{0}.{1}(): failed." ,PimUtility.GetClassName(), PimUtility.GetMethodName()), ex
                        );
                    }
                }
            }
            lock(monitoringTargets) {
                foreach ( var completeTarget in completeTargets ) {
                    monitoringTargets.Remove(completeTarget.Machine.Identifier);
                }
                // Once the last target is removed, CompleteHandle is raised and PingHandle
                // lowered, so a thread waiting on PingHandle blocks until the next Add.
                if ( monitoringTargets.Count == 0 ) {
                    CompleteHandle.Set();
                    PingHandle.Reset();
                }
            }
        }
    }
}
