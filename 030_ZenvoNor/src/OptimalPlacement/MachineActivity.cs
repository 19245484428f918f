using System;
using System.Collections.Generic;
using System.Threading;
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

        /// <summary>Tells that the work on each machine has started.</summary>
        protected void ChangeExecuteStatusOnStart(IEnumerable<Machine> machines)
        {
            foreach (Machine machine in machines) ChangeExecuteStatusOnStart(machine);
        }

        /// <summary>Tells that the work on each machine has ended.</summary>
        protected void ChangeExecuteStatusOnEnd(IEnumerable<Machine> machines, bool canceled, Exception exception)
        {
            foreach (Machine machine in machines) ChangeExecuteStatusOnEnd(machine, canceled, exception);
        }

        /// <summary>Passes on the machine events of a part that tells them itself.</summary>
        protected void RelayMachineEvents(IMultipleMachinesParts parts)
        {
            parts.MachineStarted += (sender, args) => { if (MachineStarted != null) MachineStarted(this, args); };
            parts.MachineProgressChanged += (sender, args) => { if (MachineProgressChanged != null) MachineProgressChanged(this, args); };
            parts.MachineCompleted += (sender, args) => { if (MachineCompleted != null) MachineCompleted(this, args); };
        }

        /// <summary>Waits the given milliseconds before the part runs; a cancel ends the wait.</summary>
        protected void WaitBeforeStart(int delayTime)
        {
            for (int waited = 0; waited < delayTime && !CancelFlag; waited += 1000)
            {
                Thread.Sleep(Math.Min(1000, delayTime - waited));
            }
        }

        /// <summary>Re-reads the machines of a parameter (from the models the workflow already holds, else the CMDB).</summary>
        protected Machine[] RefreshMachines(string key, Machine[] machines, Dictionary<Guid, object> reliable)
        {
            if (machines == null) return null;
            Machine[] fresh = new Machine[machines.Length];
            for (int i = 0; i < machines.Length; i++)
            {
                fresh[i] = RefreshParameter<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(key, machines[i], reliable);
            }
            this[key] = fresh;
            return fresh;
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
