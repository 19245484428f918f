/*
 * Layers position definitions over the normal restriction rules. For each source, the wrapped
 * PositionManager's IsRestricted decides which side answers. If it reports a restriction, the
 * position manager's answer is used; otherwise the call falls back to the RestrictionManager base.
 * Init initializes the position manager before the base, so its pinned and target maps exist
 * before any query.
 */
namespace ZenvoNor.OptimalPlacement
{
    using System.Collections.Generic;
    using ZenvoNor.Model;

    public class PositionManagerEx : RestrictionManager
    {
        PositionManager positionManager;

        public PositionManagerEx(ServerGroup owner, ServerGroup running, PositionManager pManager)
            : base(owner, running)
        {
            // The PositionManager Init returns early once it has run, so a shared instance is
            // initialized only once.
            this.positionManager = pManager;
        }

        public override void Init()
        {
            this.positionManager.Init();
            base.Init();
        }

        public override bool IsRestricted(Machine source)
        {
            // A true from the position manager is final; a false defers to the base rule.
            var ret = this.positionManager.IsRestricted(source);
            if (!ret)
            {
                return base.IsRestricted(source);
            }
            return ret;
        }

        public override ICollection<Machine> GetEqSet(Machine machine)
        {
            if (this.positionManager.IsRestricted(machine))
            {
                return null;
            }
            var set = base.GetEqSet(machine);
            var ret = new List<Machine>();
            // Equivalents that are restricted by position definitions are dropped, so only freely
            // placed machines count as interchangeable.
            foreach (var target in set)
            {
                if(!this.positionManager.IsRestricted(target))
                {
                    ret.Add(target);
                }
            }
            return ret;
        }

        public override HostMachinePerformance[] GetCandidates(Machine source, ICollection<HostMachinePerformance> targets)
        {
            if (this.positionManager.IsRestricted(source))
            {
                return this.positionManager.GetCandidates(source, targets);
            }
            return base.GetCandidates(source, targets);
        }

        public override int GetPriorityLevel(Machine source, Machine target)
        {
            if (this.positionManager.IsRestricted(source))
            {
                return this.positionManager.GetPriorityLevel(source, target);
            }
            return base.GetPriorityLevel(source, target);
        }

        public override bool HasEq(Machine machine)
        {
            if (this.positionManager.IsRestricted(machine))
            {
                return false;
            }
            return base.HasEq(machine);
        }

        public override bool IsBest(Machine source, Machine target)
        {
            if (this.positionManager.IsRestricted(source))
            {
                return this.positionManager.IsBest(source, target);
            }
            return base.IsBest(source, target);
        }

        public override bool CanMove(Machine source, Machine target)
        {
            // For example, a source pinned to host H is accepted only for H. A source absent from
            // the definitions is reported as restricted and then refused for every target.
            if (this.positionManager.IsRestricted(source))
            {
                return this.positionManager.CanMove(source, target);
            }
            return base.CanMove(source, target);
        }
    }
}
