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
    /// Starts machines through the startup part, after an optional delay, and tells each machine's start and end.
    /// </summary>
    public class StartupActivity : MachineActivity<StartupTarget>
    {
        public StartupActivity(params Machine[] machines) : this(0, false, false, machines) { }

        public StartupActivity(bool isQuick, params Machine[] machines) : this(0, isQuick, false, machines) { }

        /// <param name="delayTime">milliseconds to wait before starting (batches on one host start one after the other)</param>
        public StartupActivity(int delayTime, bool isQuick, params Machine[] machines) : this(delayTime, isQuick, false, machines) { }

        public StartupActivity(int delayTime, bool isQuick, bool useEventLog, params Machine[] machines)
            : base(StartupTarget.keyTargetMachines, delayTime)
        {
            this[StartupTarget.keyTargetMachines] = machines;
            this[StartupTarget.keyIsQuick] = isQuick;
            Label = string.Format("startup:{0}", string.Join(",", machines.Select(m => m.Name)));
            if (useEventLog)
            {
                string message = string.Format(Resource.Startup_VMServer_Base, string.Join(",", machines.Select(m => m.Name)));
                SetEventLogOnStart(EventLogEntryType.Information, PlacementEventId.Startup_Start, Resource.EventLog_PartsStart, message);
                SetEventLogOnNormalEnd(EventLogEntryType.Information, PlacementEventId.Startup_End, Resource.EventLog_PartsFinished, message);
                // Failures are logged as warnings, not errors.
                SetEventLogOnError(EventLogEntryType.Warning, PlacementEventId.Startup_Error, Resource.EventLog_PartsFailed, message);
            }
        }
    }
}
