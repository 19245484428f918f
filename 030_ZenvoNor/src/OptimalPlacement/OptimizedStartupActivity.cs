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
    /// Starts machines, with the machines they depend on, through the optimized startup part.
    /// </summary>
    public class OptimizedStartupActivity : MachineActivity<OptimizedStartup>
    {
        private readonly bool autoDependency;

        public OptimizedStartupActivity(bool autoDependency, params Machine[] machines) : this(autoDependency, false, machines) { }

        /// <param name="autoDependency">the machines the targets require are started too, whatever their dependency setting says</param>
        public OptimizedStartupActivity(bool autoDependency, bool useEventLog, params Machine[] machines)
            : base(OptimizedStartup.keyTargetMachines)
        {
            this.autoDependency = autoDependency;
            this[OptimizedStartup.keyTargetMachines] = machines;
            Label = string.Format("optimized startup:{0}", string.Join(",", machines.Select(m => m.Name)));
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
            Parts.AutoDependency = autoDependency;
        }
    }
}
