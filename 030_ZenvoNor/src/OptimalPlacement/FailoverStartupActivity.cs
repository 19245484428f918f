using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// Starts the machines a failover needs, moving their virtual machines as the failover allows, through the failover startup part.
    /// </summary>
    public class FailoverStartupActivity : MachineActivity<FailoverStartup>
    {
        private readonly bool doMigrate, doMove, doFailover, migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk;
        private readonly Guid[] destinationHosts, excludeHosts, excludeStartupTargets;

        public FailoverStartupActivity(bool doMigrate, bool doMove, bool doFailover,
            bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk,
            Guid[] destinationHosts, Guid[] excludeHosts, Guid[] excludeStartupTargets,
            bool useEventLog, params Machine[] machines)
            : base(FailoverStartup.keyTargetMachines)
        {
            this.doMigrate = doMigrate;
            this.doMove = doMove;
            this.doFailover = doFailover;
            this.migrateWithSuspend = migrateWithSuspend;
            this.moveWithShutdown = moveWithShutdown;
            this.moveOnlySystemDisk = moveOnlySystemDisk;
            this.destinationHosts = destinationHosts;
            this.excludeHosts = excludeHosts;
            this.excludeStartupTargets = excludeStartupTargets ?? new Guid[0];
            this[FailoverStartup.keyTargetMachines] = machines;
            Label = string.Format("failover startup:{0}", string.Join(",", machines.Select(m => m.Name)));
            if (useEventLog)
            {
                string message = string.Format(Resource.Startup_VMServer_Base, string.Join(",", machines.Select(m => m.Name)));
                SetEventLogOnStart(EventLogEntryType.Information, PlacementEventId.Startup_Start, Resource.EventLog_PartsStart, message);
                SetEventLogOnNormalEnd(EventLogEntryType.Information, PlacementEventId.Startup_End, Resource.EventLog_PartsFinished, message);
                // Failures are logged as warnings, not errors.
                SetEventLogOnError(EventLogEntryType.Warning, PlacementEventId.Startup_Error, Resource.EventLog_PartsFailed, message);
            }
        }

        protected override void PreProcess()
        {
            base.PreProcess();
            Parts.DoMigrate = doMigrate;
            Parts.DoMove = doMove;
            Parts.DoFailover = doFailover;
            Parts.MigrateWithSuspend = migrateWithSuspend;
            Parts.MoveWithShutdown = moveWithShutdown;
            Parts.MoveOnlySystemDisk = moveOnlySystemDisk;
            Parts.DestinationHosts = destinationHosts;
            Parts.ExcludeHosts = excludeHosts;
            Parts.ExcludeStartupTargets = excludeStartupTargets;
        }
    }
}
