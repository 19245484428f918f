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
    /// Shuts machines down, the ones depending on them first, through the optimized shutdown part.
    /// </summary>
    public class OptimizedShutdownActivity : MachineActivity<OptimizedShutdown>
    {
        public OptimizedShutdownActivity(params Machine[] machines) : this(false, false, machines) { }

        public OptimizedShutdownActivity(bool isSafe, bool useEventLog, params Machine[] machines)
            : base(OptimizedShutdown.keyTargetMachines)
        {
            this[OptimizedShutdown.keyTargetMachines] = machines;
            this[OptimizedShutdown.keyIsSafe] = isSafe;
            Label = string.Format("optimized shutdown:{0}", string.Join(",", machines.Select(m => m.Name)));
            if (useEventLog)
            {
                string message = string.Format(Resource.Shutdown_VMServer_Base, string.Join(",", machines.Select(m => m.Name)));
                SetEventLogOnStart(EventLogEntryType.Information, PlacementEventId.Shutdown_Start, Resource.EventLog_PartsStart, message);
                SetEventLogOnNormalEnd(EventLogEntryType.Information, PlacementEventId.Shutdown_End, Resource.EventLog_PartsFinished, message);
                // Failures are logged as warnings, not errors.
                SetEventLogOnError(EventLogEntryType.Warning, PlacementEventId.Shutdown_Error, Resource.EventLog_PartsFailed, message);
            }
        }
    }
}
