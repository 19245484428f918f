using System;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// A step that runs a part on one machine and tells, as a multiple-machines part does, when
    /// the machine's work starts and completes; the part that runs the workflow passes these on
    /// so that the machine's execute status follows.
    /// </summary>
    public class MachineActivity<TParts> : Activity<TParts>, IMultipleMachinesParts where TParts : PartBase, new()
    {
        public event EventHandler<MachineActionEventArgs> MachineStarted;
        public event EventHandler<MachineActionEventArgs> MachineProgressChanged;
        public event EventHandler<MachineActionEventArgs> MachineCompleted;

        /// <summary>Tells that the work on the machine has started.</summary>
        protected void ChangeExecuteStatusOnStart(Machine machine)
        {
            if (machine == null) return;
            if (MachineStarted != null) MachineStarted(this, new MachineActionEventArgs(machine, false, false, null, 0));
        }

        /// <summary>Tells that the work on the machine has ended, canceled or with the given failure.</summary>
        protected void ChangeExecuteStatusOnEnd(Machine machine, bool canceled, Exception exception)
        {
            if (machine == null) return;
            if (MachineProgressChanged != null) MachineProgressChanged(this, new MachineActionEventArgs(machine, false, canceled, exception, 100));
            if (MachineCompleted != null) MachineCompleted(this, new MachineActionEventArgs(machine, true, canceled, exception, 100));
        }
    }
}
