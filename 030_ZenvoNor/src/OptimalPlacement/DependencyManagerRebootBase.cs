/*
 * Decides, for reboot-style dependency operations, which related machines get rebooted, which are
 * left to start automatically, and which ones a failure on a machine drags along. When a machine's
 * dependency property is auto, GetAllDependencyRequired collects the closure through
 * GetAllDependencyAuto and sorts each member into the doReboot or autoStartup set; non-auto
 * properties go straight to the base class. Both sets live on the instance and carry over between
 * calls, so IsAutoStartup and GetDependencyAffectedForError only see classifications made by
 * earlier GetAllDependencyRequired calls.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public abstract class DependencyManagerRebootBase : DependencyManager
    {
        public DependencyManagerRebootBase(DependencyOperationType type) : base(type)
        {/* NOP */}

        // ---------------

        private HashSet<Guid> autoStartup = new HashSet<Guid>();

        /// <summary>
        /// True only for a machine that an earlier auto GetAllDependencyRequired call put in
        /// autoStartup and that no later call moved to doReboot.
        /// </summary>
        public override bool IsAutoStartup(Machine machine)
        {
            return autoStartup.Contains(machine.Identifier);
        }

        protected override ICollection<Machine> GetAllDependencyRequired(Machine machine, DependencyProperty dp)
        {
            if (!dp.Auto)
            {
                return GetAllDependencySourceAndDestination(machine, dp);
            }
            else
            {
                var list = GetAllDependencyAuto(machine, dp);
                // These are the machines the origin depends on directly; besides the origin, only
                // these are forced into doReboot below.
                var src = GetDependencySourceAll(machine, dp);
                autoStartup.Remove(machine.Identifier);
                doReboot.Add(machine.Identifier); // origin machine は必要に応じて再起動
                foreach (var node in list)
                {
                    // Example: origin A depends on B, and C depends on A; B goes to doReboot, and
                    // C goes to autoStartup unless an earlier call already marked it for reboot.
                    if (src.ContainsKey(node.Identifier))
                    {
                        autoStartup.Remove(node.Identifier);
                        doReboot.Add(node.Identifier); // src は先に再起動する
                    }
                    else
                    {
                        // A reboot mark from any earlier call wins, which keeps the two sets
                        // disjoint: every add to doReboot removes the machine from autoStartup,
                        // and autoStartup never takes a machine that is already in doReboot.
                        if (!doReboot.Contains(node.Identifier))
                        {
                            autoStartup.Add(node.Identifier);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Holds the machines chosen for reboot across all calls on this instance; nothing here
        /// removes entries.
        /// </summary>
        private HashSet<Guid> doReboot = new HashSet<Guid>();

        /// <summary>
        /// Builds the closure in three passes keyed by identifier, so duplicates collapse:
        /// everything depending on the origin, everything the origin depends on, and everything
        /// depending on those.
        /// </summary>
        private ICollection<Machine> GetAllDependencyAuto(Machine machine, DependencyProperty dp)
        {
            var all = new Dictionary<Guid, Machine>();

            // origin machine と目的 machine に直接・間接に depends on された全マシンを取得
            AddAllDependencyMachines(all, machine, dp, GetDependencyDestination, 0);

            // origin machine が直接・間接に depends on する全マシンを取得
            var reverse = new Dictionary<Guid, Machine>();
            AddAllDependencyMachines(reverse, machine, dp, GetDependencySource, 0);

            if (reverse.Count > 0)
            {
                foreach (var n in reverse)
                {
                    all[n.Key] = n.Value; // origin machine は必要に応じて再起動される
                    AddAllDependencyMachines(all, n.Value, dp, GetDependencyDestination, 0);
                }
            }
            return all.Values;
        }

        public override ICollection<Machine> GetDependencyAffectedForError(Machine machine)
        {
            var dp = GetDependencyProperty(machine);
            var all = new Dictionary<Guid, Machine>();
            // For a machine left to auto-start, only its sources that are targets, plus their
            // error impact, are collected; the machine itself is added only if a walk leads back
            // to it.
            if (this.autoStartup.Contains(machine.Identifier))
            {
                var src = GetDependencySource(machine, dp); // ターゲットに依存するドメインのみ
                if (src != null && src.Count > 0)
                {
                    foreach (var node in src.Values)
                    {
                        if (IsTargetOrAutoTarget(node))
                        {
                            all[node.Identifier] = node;
                            AddAllDependencyAffectedForError(all, node, dp, 0);
                        }
                    }
                }
                return all.Values;
            }
            else
            {
                AddAllDependencyAffectedForError(all, machine, dp, 0);
                return all.Values;
            }
        }

        // machine へ依存する manchin、および該当マシンが依存するマシンの一覧、depends はしない
        private void AddAllDependencyAffectedForError(
            Dictionary<Guid, Machine> all, Machine machine, DependencyProperty dp, int depth)
        {
            // Depth grows by one per recursive hop, which bounds long chains, while the
            // ContainsKey checks stop revisits in a cycle.
            if (depth > maxDepth) ThrowExceptionExceedMaxDepth();

            var src = GetDependencySource(machine, dp); // machine が depends している
            if (src != null && src.Count > 0)
            {
                foreach (var node in src.Values)
                {
                    if (!all.ContainsKey(node.Identifier) && IsTargetOrAutoTarget(node))
                    {
                        all[node.Identifier] = node;
                        AddAllDependencyAffectedForError(all, node, dp, depth + 1);
                    }
                }
            }
            var des = GetDependencyDestination(machine, dp); // machine を depends する
            if (des != null && des.Count > 0)
            {
                foreach (var node in des.Values)
                {
                    if (!all.ContainsKey(node.Identifier) && IsTargetOrAutoTarget(node))
                    {
                        // Dependents that will start automatically are left out and not walked
                        // further, so the error does not spread through them.
                        if (!autoStartup.Contains(node.Identifier))
                        {
                            all[node.Identifier] = node;
                            AddAllDependencyAffectedForError(all, node, dp, depth + 1);
                        }
                    }
                }
            }
        }
    }
}
