using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Base of the parts that act on several machines at once (the outer parts that gather the
    /// targets and their dependencies, and the inner parts that run them): runs PreExecute,
    /// Execute and PostExecute, and tells the sequence when each machine's work starts, moves on
    /// and completes, so that every machine's execute status follows.
    /// </summary>
    public abstract class MultipleMachinesPartsBase : ExecuteWorkflowBase, IMultipleMachinesParts
    {
        public event EventHandler<MachineActionEventArgs> MachineStarted;
        public event EventHandler<MachineActionEventArgs> MachineProgressChanged;
        public event EventHandler<MachineActionEventArgs> MachineCompleted;

        /// <summary>The operation's name in messages.</summary>
        protected abstract string ActionType { get; }

        protected sealed override void InvokeImpl()
        {
            PreExecute();
            if (IsCanceled)
            {
                ThrowCancelException();
            }
            Execute();
            PostExecute();
        }

        protected virtual void PreExecute() { }

        protected abstract void Execute();

        protected virtual void PostExecute() { }

        #region machine kinds

        protected static bool IsVMServer(Machine machine)
        {
            return machine != null && ZenvoNor.DataAccess.Machine.IsVMServer(machine);
        }

        protected static bool IsVM(Machine machine)
        {
            return machine != null && !IsVMServer(machine) && ZenvoNor.DataAccess.Machine.IsVirtualMachine(machine);
        }

        #endregion

        #region machine events

        protected void NotifyMachineStarted(Machine machine)
        {
            if (machine == null) return;
            NotifyMachineStarted(new MachineActionEventArgs(machine, false, false, null, 0));
        }

        protected void NotifyMachineStarted(MachineActionEventArgs args)
        {
            var handler = MachineStarted;
            if (handler != null) handler(this, args);
        }

        protected void NotifyMachineProgressChanged(Machine machine, int progress)
        {
            if (machine == null) return;
            NotifyMachineProgressChanged(new MachineActionEventArgs(machine, false, false, null, progress));
        }

        /// <summary>Tells a machine's progress mapped onto the range from..to.</summary>
        protected void NotifyMachineProgressChanged(Machine machine, int progress, int from, int to)
        {
            NotifyMachineProgressChanged(machine, from + (to - from) * progress / 100);
        }

        protected void NotifyMachineProgressChanged(MachineActionEventArgs args)
        {
            var handler = MachineProgressChanged;
            if (handler != null) handler(this, args);
        }

        protected void NotifyMachineCompleted(Machine machine, bool canceled, Exception exception)
        {
            if (machine == null) return;
            NotifyMachineProgressChanged(new MachineActionEventArgs(machine, false, canceled, exception, 100));
            NotifyMachineCompleted(new MachineActionEventArgs(machine, true, canceled, exception, 100));
        }

        protected void NotifyMachineCompleted(IEnumerable<Machine> machines, bool canceled, Exception exception)
        {
            if (machines == null) return;
            foreach (Machine machine in machines)
            {
                NotifyMachineCompleted(machine, canceled, exception);
            }
        }

        protected void NotifyMachineCompleted(MachineActionEventArgs args)
        {
            var handler = MachineCompleted;
            if (handler != null) handler(this, args);
        }

        /// <summary>Passes on a machine's progress told by an activity or engine.</summary>
        protected void PassMachineProgressChanged(object sender, MachineActionEventArgs args)
        {
            NotifyMachineProgressChanged(args);
        }

        /// <summary>Passes on a machine's completion told by an activity or engine.</summary>
        protected void PassMachineCompleted(object sender, MachineActionEventArgs args)
        {
            NotifyMachineCompleted(args);
        }

        /// <summary>
        /// The machine this management service runs on: its server definition's host name (else
        /// its name) is this computer's name.
        /// </summary>
        protected bool IsManagementServer(Machine machine)
        {
            if (machine == null) return false;
            string hostName = machine.Name;
            using (var tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ServerDefinition sd = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>().Read(machine);
                if (sd != null && !string.IsNullOrEmpty(sd.HostName)) hostName = sd.HostName;
            }
            return string.Equals(hostName, System.Net.Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
                || string.Equals(hostName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Passes on the machine events of an inner part or activity as this part's own.</summary>
        protected void RelayMachineEvents(IMultipleMachinesParts inner)
        {
            inner.MachineStarted += (sender, args) => NotifyMachineStarted(args);
            inner.MachineProgressChanged += (sender, args) => NotifyMachineProgressChanged(args);
            inner.MachineCompleted += (sender, args) => NotifyMachineCompleted(args);
        }

        #endregion

        /// <summary>
        /// Runs the status queries all at once and waits for each to end; a failed query keeps
        /// its exception.
        /// </summary>
        protected void ExecuteGetMachineStatus(IEnumerable<IGetMachineStatus> operations)
        {
            var started = new List<IGetMachineStatus>(operations);
            foreach (var operation in started)
            {
                operation.InvokeAsync();
            }
            foreach (var operation in started)
            {
                operation.WaitAsync();
            }
        }

        /// <summary>
        /// Machines taken together: the ones that stand alone (<see cref="Single"/>) and the sets
        /// of virtual machines that must be placed together (<see cref="VMSet"/>).
        /// </summary>
        public class MachineSet
        {
            private readonly List<Machine> single = new List<Machine>();
            private readonly List<MultipleMachinesPartsBase.VMSet> vmSets = new List<MultipleMachinesPartsBase.VMSet>();

            public ICollection<Machine> Single
            {
                get { return single; }
            }

            public List<MultipleMachinesPartsBase.VMSet> VMSet
            {
                get { return vmSets; }
            }

            /// <summary>Every machine of the set, the single ones first.</summary>
            public ICollection<Machine> All
            {
                get
                {
                    var all = new List<Machine>(single);
                    vmSets.ForEach(s => all.AddRange(s.All));
                    return all;
                }
            }

            public bool IsEmpty
            {
                get { return single.Count == 0 && vmSets.All(s => s.All.Count == 0); }
            }

            public void Add(Machine machine)
            {
                if (!Contains(machine.Identifier)) single.Add(machine);
            }

            public void Add(MultipleMachinesPartsBase.VMSet vmSet)
            {
                vmSets.Add(vmSet);
            }

            public bool Remove(Machine machine)
            {
                return single.RemoveAll(m => m.Identifier == machine.Identifier) > 0;
            }

            public bool Remove(MultipleMachinesPartsBase.VMSet vmSet)
            {
                return vmSets.Remove(vmSet);
            }

            public bool Contains(Guid machineId)
            {
                return single.Any(m => m.Identifier == machineId) || vmSets.Any(s => s.Contains(machineId));
            }

            public bool Contains(Machine machine)
            {
                return Contains(machine.Identifier);
            }
        }

        /// <summary>Virtual machines that must be placed together.</summary>
        public class VMSet
        {
            private readonly List<Machine> machines = new List<Machine>();

            public ICollection<Machine> All
            {
                get { return machines; }
            }

            public void Add(Machine machine)
            {
                if (!Contains(machine.Identifier)) machines.Add(machine);
            }

            public bool Contains(Guid machineId)
            {
                return machines.Any(m => m.Identifier == machineId);
            }
        }
    }
}
