/*
 * Waits on a machine by giving WaitActivity a StartupHostWatcher built from the machine and
 * timeout. The base class runs the wait. The constructor sets a "wait:<machine name>" nickname and
 * can optionally register event log entries for start, normal end and error, all sharing one
 * formatted description.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class WaitStartupHostActivity : WaitActivity
    {
        private string label;

        /// <summary>
        /// Passes useEventLog as false, so no event log entries are registered.
        /// </summary>
        public WaitStartupHostActivity(Machine machine, int timeout) : this(machine, timeout, false)
        {
        }

        public WaitStartupHostActivity(Machine machine, int timeout, bool useEventLog) : base(new StartupHostWatcher(machine,timeout), string.Format(ZenvoNor.ActionSequence.Resource.WaitStartupHost_Description, machine.Name))
        {

            // For a machine named Host1 this gives "wait:Host1", which NickName returns.
            label = string.Format("wait:{0}", machine.Name);

            if (useEventLog)
            {
                string descriptionMessage = string.Format(ZenvoNor.ActionSequence.Resource.WaitStartupHost_Description, machine.Name);

                SetEventLogOnStart(System.Diagnostics.EventLogEntryType.Information, PlacementEventId.Startup_Start,
                    ZenvoNor.ActionSequence.Resource.EventLog_PartsStart, descriptionMessage);
                SetEventLogOnNormalEnd(System.Diagnostics.EventLogEntryType.Information, PlacementEventId.Startup_End,
                   ZenvoNor.ActionSequence.Resource.EventLog_PartsFinished, descriptionMessage);
                // Failure is logged as Warning, while start and normal end are logged as
                // Information.
                SetEventLogOnError(System.Diagnostics.EventLogEntryType.Warning, PlacementEventId.Startup_Error,
                    ZenvoNor.ActionSequence.Resource.EventLog_PartsFailed, descriptionMessage);
            }
        }


        public override string NickName
        {
            get { return label; }
        }

    }
}
