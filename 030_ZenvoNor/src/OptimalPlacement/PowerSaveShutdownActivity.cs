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
    /// Shuts down a host that the power save plan emptied.
    /// </summary>
    public class PowerSaveShutdownActivity : MachineActivity<OptimizedShutdown>
    {
        /// <param name="groupId">the group whose host is shut down to save power</param>
        public PowerSaveShutdownActivity(Machine machine, Guid groupId)
            : base(OptimizedShutdown.keyTargetMachines)
        {
            this[OptimizedShutdown.keyTargetMachines] = new Machine[] { machine };
            // The host was emptied by the power save plan, so no virtual machine is shut down with it.
            this[OptimizedShutdown.keyIsSafe] = true;
            Label = string.Format("power save shutdown:{0}({1})", machine.Name, groupId);
            string message = string.Format(Resource.Shutdown_VMServer_Base, machine.Name);
            SetEventLogOnStart(EventLogEntryType.Information, PlacementEventId.Shutdown_Start, Resource.EventLog_PartsStart, message);
            SetEventLogOnNormalEnd(EventLogEntryType.Information, PlacementEventId.Shutdown_End, Resource.EventLog_PartsFinished, message);
            SetEventLogOnError(EventLogEntryType.Warning, PlacementEventId.Shutdown_Error, Resource.EventLog_PartsFailed, message);
        }
    }
}
