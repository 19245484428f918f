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
    /// Reboots the machines a failover needs through the failover reboot part.
    /// </summary>
    public class FailoverRebootActivity : MachineActivity<FailoverReboot>
    {
        private readonly Guid[] excludeHosts;

        public FailoverRebootActivity(Guid[] excludeHosts, bool useEventLog, params Machine[] machines)
            : base(FailoverReboot.keyTargetMachines)
        {
            this.excludeHosts = excludeHosts;
            this[FailoverReboot.keyTargetMachines] = machines;
            Label = string.Format("failover reboot:{0}", string.Join(",", machines.Select(m => m.Name)));
            if (useEventLog)
            {
                string message = string.Format(Resource.Reboot_VMServer_Base, string.Join(",", machines.Select(m => m.Name)));
                SetEventLogOnStart(EventLogEntryType.Information, PlacementEventId.Reboot_Start, Resource.EventLog_PartsStart, message);
                SetEventLogOnNormalEnd(EventLogEntryType.Information, PlacementEventId.Reboot_End, Resource.EventLog_PartsFinished, message);
                // Failures are logged as warnings, not errors.
                SetEventLogOnError(EventLogEntryType.Warning, PlacementEventId.Reboot_Error, Resource.EventLog_PartsFailed, message);
            }
        }

        protected override void PreProcess()
        {
            base.PreProcess();
            Parts.ExcludeHosts = excludeHosts;
        }
    }
}
