/*
 * Marks emergency hosts as unsealed when the set of active virtual machines under their VM server
 * manager has changed since the activity was built. The constructor snapshots, per target, the
 * active children of its manager. Execute compares the current children with that snapshot and
 * loads the server definitions of changed targets. It skips hosts that are not emergency hosts or
 * that keep their reservation, and sets the Unsealed flag on each remaining one it can reserve.
 * Targets without a definition, or whose reservation times out, are collected and reported, and
 * any such target makes Execute fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Diagnostics;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    public class UnsealActivity : Activity
    {
        #region Data

        /// <summary>
        /// Registry key for the reservation budget; a missing value gives 600, and a negative
        /// stored value is also replaced by 600.
        /// </summary>
        private const string keyTimeout = "UnsealHostTimeout";
        private const int defaultTimeout = 600;
        private const int interval = 1000;
        /// <summary>
        /// Approximate character budget for the machine names that GetMachineNames writes to the
        /// trace.
        /// </summary>
        private const int nameLimit = 160;

        private string label;
        private ICollection<Machine> targets;
        /// <summary>
        /// Targets that could not be unsealed: either no server definition was found, or no
        /// reservation was obtained in time.
        /// </summary>
        private ICollection<Machine> invalids;
        /// <summary>
        /// Maps a server definition Identifier to the target Machine it was loaded for, so
        /// UpdateFlag can name and report the machine.
        /// </summary>
        private Dictionary<Guid, Machine> defMap;
        /// <summary>
        /// Remaining reservation attempts. TryReserve decrements this in place, so one budget is
        /// shared by every host in an Execute rather than reset per host.
        /// </summary>
        private int timeout;
        private string description;
        /// <summary>
        /// Only targets whose VM server manager was found get an entry here, which is what lets
        /// IsUnsealTarget rule the others out.
        /// </summary>
        private Dictionary<Guid, Manager> managerMap;
        /// <summary>
        /// Maps a target Identifier to the identifiers of its manager's active children at
        /// construction time.
        /// </summary>
        private Dictionary<Guid, HashSet<Guid>> childrenMap;

        #endregion

        #region Activity override

        public override string NickName
        {
            get
            {
                return label;
            }
        }

        #endregion

        public UnsealActivity(Machine[] targets)
        {
            this.targets = targets;

            invalids = new List<Machine>();
            defMap = new Dictionary<Guid, Machine>();

            timeout = EngineRegistry.GetValue<int>(keyTimeout, defaultTimeout);
            if (timeout < 0) timeout = defaultTimeout;

            var names = new List<string>(targets.Length);
            Array.ForEach(targets, delegate(Machine t)
            {
                names.Add(t.Name);
            });
            // Example: targets h1 and h2 give the NickName "unseal:h1, h2".
            label = string.Format("unseal:{0}", string.Join(", ", names));

            // 現在接続されているVMHost for change

            childrenMap = new Dictionary<Guid, HashSet<Guid>>();
            managerMap = new Dictionary<Guid, Manager>();
            using (var session = MyTransaction.Begin())
            {
                // Taking this snapshot in the constructor fixes the baseline that IsUnsealTarget
                // later compares against when Execute runs.
                Array.ForEach(targets, delegate(Machine t)
                {
                    ConstructChildrenMap(session, t);
                });
            }

            description = string.Format(Resource.UnsealHost_Description);
            // setup event log
            SetEventLogOnStart(
                EventLogEntryType.Information,
                PlacementEventId.Unseal_Start,
                Resource.EventLog_PartsStart,
                this.description);
            SetEventLogOnNormalEnd(
                EventLogEntryType.Information,
                PlacementEventId.Unseal_End,
                Resource.EventLog_PartsFinished,
                this.description);
            SetEventLogOnError(
                EventLogEntryType.Warning,
                PlacementEventId.Unseal_Error, 
                Resource.EventLog_PartsFailed,
                this.description);
        }

        public override ActivityResult Execute()
        {
            if (CancelFlag) return ActivityResult.cancel;

            EngineLogger.Trace1.Log("called : Id = {0}, timeout = {1}", this.Id, timeout);
            this.Status = string.Format(Resource.EventLog_PartsStart, description);

            using (var session = MyTransaction.Begin())
            {
                List<ServerDefinition> tgs = GetTargetDefinitions(session);

                // Set by UpdateFlag once any host is updated, so the session is committed only
                // when something changed.
                bool commit = false;
                using (var client = new ReserveClient())
                {
                    tgs.ForEach(delegate(ServerDefinition host)
                    {
                        UpdateFlag(session, client, host, ref commit);
                    });

                    if (commit) session.Commit();
                }
            }

            if (invalids.Count > 0)
            {
                foreach (Machine f in invalids)
                {
                    EngineLogger.Warning.Log("{0} : could not unsealing.", f.Name);
                    NotifyMessage(EventHistoryLevel.warning, Resource.UnsealHost_FailedTarget, f.Name);
                }
                // TryReserve returns false once cancellation is requested, which puts hosts into
                // invalids; this check turns that case into a cancel result instead of a failure,
                // after the warnings are posted.
                if (CancelFlag) return ActivityResult.cancel;
                string m = string.Format(Resource.EventLog_PartsFailed, description);
                this.Status = m;
                throw new FailOperationException(m);
            }
            EngineLogger.Trace1.Log("end");
            this.Status = string.Format(Resource.EventLog_PartsFinished, description);
            return ActivityResult.success;
        }


        private List<ServerDefinition> GetTargetDefinitions(MyTransaction session)
        {
            List<ServerDefinition> result = new List<ServerDefinition>();
            foreach (Machine t in targets)
            {
                // Targets whose children did not change are skipped silently and are not treated
                // as failures.
                if (!IsUnsealTarget(session, t))
                {
                    EngineLogger.Trace1.Log("not need : {0}", t.Name);
                    continue;
                }
                ServerDefinition host = session.GetServerDefinition(t);
                if (host == null)
                {
                    EngineLogger.Trace1.Log("{0} : not find definition.", t.Name);
                    invalids.Add(t);
                    continue;
                }
                // Only an emergency host that does not keep its reservation goes on to be
                // unsealed.
                if (!CheckIgnoredTarget(host, t))
                {
                    result.Add(host);
                    defMap[host.Identifier] = t;
                }
            }
            return result;
        }


        private void ConstructChildrenMap(MyTransaction session, Machine target)
        {
            // The empty set is stored even when no manager is found, so every target has an entry.
            childrenMap[target.Identifier] = new HashSet<Guid>();

            // 現在直続しているVMHost for change
            Manager manager = session.GetVMServerManager(target);
            if (manager == null)
            {
                EngineLogger.Info.Log("could not find manager : {0}", target.Name);
                return;
            }
            managerMap[target.Identifier] = manager;
            List<Machine> actives = session.GetChildren(manager).FindAll(delegate(Machine c) 
            {
                return IsActiveChild(c);
            });
            actives.ForEach(delegate(Machine c)
            {
                childrenMap[target.Identifier].Add(c.Identifier);
            });
            EngineLogger.Trace5.Log("prev:{0} --> {1}", 
                target.Name, GetMachineNames(actives, nameLimit));
        }

        private bool IsUnsealTarget(MyTransaction session, Machine host)
        {
            // No manager at construction means no baseline, so such a target is never unsealed.
            if (!managerMap.ContainsKey(host.Identifier)) return false;

            // 現在直続しているVMHost for change
            Manager manager = managerMap[host.Identifier];
            List<Machine> actives = session.GetChildren(manager).FindAll(delegate(Machine c)
            {
                return IsActiveChild(c);
            });

            // preのIDがすべて存在するか
            HashSet<Guid> previous = childrenMap.ContainsKey(host.Identifier) ?
                childrenMap[host.Identifier] : new HashSet<Guid>();
            EngineLogger.Trace5.Log("curr:{0} --> {1}", 
                host.Name, GetMachineNames(actives, nameLimit));
            // A target counts as changed if the count differs or any current child is new.
            // Example: before {A,B}, now {A,C} has equal counts but C is new, so true. Now {A}
            // differs in count, so true. Now {B,A} gives false.
            bool isTarget = (actives.Count != previous.Count) ||
                actives.Exists(delegate(Machine c)
                {
                    return !previous.Contains(c.Identifier);
                });
            return isTarget;
        }


        private void UpdateFlag(MyTransaction session, ReserveClient client, ServerDefinition host, ref bool commit)
        {
            // 定義ロック
            if (!TryReserve(client, host.ElementId))
            {
                // Failing to reserve within the budget counts the target as invalid, and its flag
                // is left unchanged.
                invalids.Add(defMap[host.Identifier]);
                return;
            }

            // Reloading after the reservation is held makes the flag change apply to the current
            // stored definition rather than to the copy read earlier in GetTargetDefinitions.
            session.sdDao.Reload(host);
            // OR keeps Emergency and any other flags already set and only adds Unsealed.
            host.OptimizedPlacementFlag |= OptimizedPlacementFlag.Unsealed;
            session.sdDao.Update(host);

            string machineName = defMap.ContainsKey(host.Identifier) ?
                defMap[host.Identifier].Name : "unknown";
            EngineLogger.Trace1.Log("unseal : host={0} machine={1}", host.HostName, machineName);
            // イベント
            NotifyMessage(EventHistoryLevel.info, Resource.UnsealHost_Unsealing, 
                machineName, host.HostName);
            NotifyEvent(EventLogEntryType.Information, PlacementEventId.Unseal_Executed,
                Resource.UnsealHost_Unsealing, machineName, host.HostName);

            commit = true;
        }


        private bool CheckIgnoredTarget(ServerDefinition def, Machine machine)
        {
            if (!VMPlacementHostManager.HasFlag(def.OptimizedPlacementFlag, OptimizedPlacementFlag.Emergency))
            {
                EngineLogger.Trace1.Log("{0} is not emergency host.", machine.Name);
                return true;
            }
            if (VMPlacementHostManager.HasFlag(def.OptimizedPlacementFlag, OptimizedPlacementFlag.ReserveKept))
            {
                EngineLogger.Trace1.Log("{0} : keep reserved", machine.Name);
                this.Status = string.Format(Resource.UnsealHost_KeepReserved, machine.Name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 一定時間待ってロックを試行する
        /// </summary>
        private bool TryReserve(ReserveClient client, Guid id)
        {
            // A cancelled activity makes no attempt and reports failure to reserve.
            if (CancelFlag) return false;

            while (true)
            {
                if (client.TryReserve(new Guid[] { id }))
                {
                    return true;
                }
                // Each failed attempt costs one unit of the shared budget. Example: with 600,
                // there are 600 attempts with 599 one-second sleeps across all hosts. Once the
                // budget is spent, every later host still gets one attempt, because the decrement
                // then goes to zero or below at once.
                if (--timeout <= 0) break;
                Thread.Sleep(interval);
            }

            return false;
        }

        private bool IsActiveChild(Machine m)
        {
            // A child counts as active only if it is powered on, managed, and not in maintenance.
            return (m.PowerStatus == PowerStatus.Operating &&
                    m.ManagedStatus == ManagedStatus.Managed &&
                    m.MaintenanceStatus != MaintenanceStatus.MaintenanceNow);
        }

        private string GetMachineNames(ICollection<Machine> machines, int plimit)
        {
            if (machines.Count == 0) return "<empty>";
            List<string> names = new List<string>();
            foreach (Machine m in machines)
            {
                names.Add(m.Name);
                // Each name is added before its length is subtracted, so the name that crosses the
                // budget is still shown. Example: a limit of 160 with names of 100 and 70
                // characters shows both and then "...", even if no names follow.
                plimit -= (m.Name.Length);
                if (plimit <= 0)
                {
                    names.Add("...");
                    break;
                }
            }
            return string.Join(",", names);
        }
    }
}
