/*
 * Extends the startup engine so that a VM explicitly specified as a target, or one whose current
 * host has been excluded, is moved by a migrate activity built from the six failover switches
 * below. Every other VM gets the base move activity. Excluded hosts collect in a set filled by
 * AddExcludeHosts, so they must be added before move activities are created to have any effect.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// IEngine_FailoverStartup が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal class Engine_FailoverStartup<T> : Engine_Startup<T>, IEngine_FailoverStartup
        where T : TaltanorDev.Strategy_Startup, new()
    {
        #region Implement IEngine_FailoverStartup

        public bool DoMigrate
        {
            get;
            set;
        }

        public bool DoMove
        {
            get;
            set;
        }

        public bool DoFailover
        {
            get;
            set;
        }

        public bool MigrateWithSuspend
        {
            get;
            set;
        }

        public bool MoveWithShutdown
        {
            get;
            set;
        }

        public bool MoveOnlySystemDisk
        {
            get;
            set;
        }

        /// <summary>
        /// A null array is ignored, and repeated ids collapse into one entry because the store is a
        /// HashSet.
        /// </summary>
        public void AddExcludeHosts(Guid[] hostIds)
        {
            if (hostIds == null)
                return;
            foreach (Guid hostId in hostIds)
                this.excludeHosts.Add(hostId);
        }

        #endregion

        #region Implement Engine_VMPlacement<T>

        private HashSet<Guid> excludeHosts = new HashSet<Guid>();

        protected override Activity CreateMoveActivity(VirtualMachinePerformance vm, Manager[] destinations)
        {
            // vm.Parent is the VM's current host, so exclusion is tested against where the VM runs
            // now, not where placement puts it.
            if (vm.IsSpecifiedTarget || this.excludeHosts.Contains(vm.Parent.MachineId))
            {
                // The caller's DoMigrate, DoMove, DoFailover and the three "With"/"Only" switches
                // are passed straight through, so the move method is decided by these properties
                // rather than by the base engine.
                return ActivityMaker.Migrate(vm.Machine, destinations, null, DoMigrate, DoMove, DoFailover, true,
                    MigrateWithSuspend, MoveWithShutdown, MoveOnlySystemDisk);
            }
            else
            {
                return base.CreateMoveActivity(vm, destinations);
            }
        }

        #endregion
    }
}
