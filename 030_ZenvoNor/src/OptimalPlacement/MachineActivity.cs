using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// A step that runs a part on its machines and tells, as a multiple-machines part does, when
    /// each machine's work starts and completes; the part that runs the workflow passes these on
    /// so that the machine's execute status follows.
    /// </summary>
    public class MachineActivity<TParts> : Activity<TParts>, IMultipleMachinesParts where TParts : PartBase, new()
    {
        public event EventHandler<MachineActionEventArgs> MachineStarted;
        public event EventHandler<MachineActionEventArgs> MachineProgressChanged;
        public event EventHandler<MachineActionEventArgs> MachineCompleted;

        private readonly string machinesKey;
        private readonly int delayTime;

        /// <summary>For a step that reads its machines again and tells their start and end itself.</summary>
        protected MachineActivity() { }

        /// <param name="machinesKey">the part's parameter that holds the step's machine (or machines): Refresh reads
        /// them again, and their start and end are told around the part, or passed on from a part that tells them itself</param>
        /// <param name="delayTime">milliseconds to wait before the part runs; a cancel ends the wait</param>
        protected MachineActivity(string machinesKey, int delayTime = 0)
        {
            this.machinesKey = machinesKey;
            this.delayTime = delayTime;
        }

        /// <summary>The machines held under the step's key.</summary>
        private Machine[] Machines
        {
            get
            {
                object value = (machinesKey == null) ? null : this[machinesKey];
                Machine machine = value as Machine;
                return (machine != null) ? new Machine[] { machine } : (value as Machine[] ?? new Machine[0]);
            }
        }

        public override void Refresh(Dictionary<Guid, object> reliable)
        {
            if (machinesKey == null) return;
            Machine[] machines = this[machinesKey] as Machine[];
            if (machines == null)
            {
                RefreshParameter<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(machinesKey, this[machinesKey] as Machine, reliable);
                return;
            }
            Machine[] fresh = new Machine[machines.Length];
            for (int i = 0; i < machines.Length; i++)
            {
                fresh[i] = RefreshParameter<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(machinesKey, machines[i], reliable);
            }
            this[machinesKey] = fresh;
        }

        protected override void PreProcess()
        {
            if (machinesKey == null) return;
            for (int waited = 0; waited < delayTime && !CancelFlag; waited += 1000)
            {
                Thread.Sleep(Math.Min(1000, delayTime - waited));
            }
            IMultipleMachinesParts parts = Parts as IMultipleMachinesParts;
            if (parts != null)
            {
                // The part tells each machine's start and end itself.
                parts.MachineStarted += (sender, args) => { if (MachineStarted != null) MachineStarted(this, args); };
                parts.MachineProgressChanged += (sender, args) => { if (MachineProgressChanged != null) MachineProgressChanged(this, args); };
                parts.MachineCompleted += (sender, args) => { if (MachineCompleted != null) MachineCompleted(this, args); };
                return;
            }
            foreach (Machine machine in Machines) ChangeExecuteStatusOnStart(machine);
        }

        protected override void PostProcess(bool canceled, Exception exception)
        {
            if (machinesKey == null || Parts is IMultipleMachinesParts) return;
            foreach (Machine machine in Machines) ChangeExecuteStatusOnEnd(machine, canceled, exception);
        }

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
