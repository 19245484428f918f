using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// A power control part: takes TargetMachines and/or TargetMachine, runs one power operation
    /// unit per machine (all at once) and waits until every unit has ended, at most the
    /// PowerControlTimeout. The part fails when a unit failed, and is canceled when one was.
    /// </summary>
    public abstract class PowerControlTargetBase : PartBase
    {
        public const string keyTargetMachines = "TargetMachines";
        public const string keyTargetMachine = "TargetMachine";
        public const string keyRequestOnly = "RequestOnly";
        public const string keyIsQuick = "IsQuick";
        public const string keyIsSafe = "IsSafe";
        public const string keyIsPermissive = "IsPermissive";

        private readonly object unitsLock = new object();
        private readonly List<IPowerOperationUnit> units = new List<IPowerOperationUnit>();

        protected PowerControlTargetBase()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetMachines, typeof(Machine[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetMachine, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyRequestOnly, typeof(bool)));
        }

        /// <summary>The unit that powers one machine.</summary>
        protected abstract IPowerOperationUnit CreatePowerOperationUnit(Machine machine);

        /// <summary>The operation's name in messages.</summary>
        protected abstract string PowerControlType { get; }

        // The sequence hands a part its parameters by the position of its keys; IsPermissive is
        // no key of these parts, and is read when a caller sets it.
        protected bool IsQuick() { return GetFlag(keyIsQuick); }
        protected bool IsSafe() { return GetFlag(keyIsSafe); }
        protected bool IsPermissive() { return GetFlag(keyIsPermissive); }

        private bool GetFlag(string key)
        {
            object value;
            return PartsParams.TryGetValue(key, out value) && value is bool && (bool)value;
        }

        /// <summary>Called for each machine whose unit succeeded.</summary>
        protected virtual void OnUnitSucceeded(Machine machine) { }

        public override void Invoke()
        {
            List<Machine> machines = GetTargetMachines();
            if (machines.Count == 0)
            {
                ThrowArgumentException(keyTargetMachines, Resource.PowerControlTarget_NoTargetMachines);
            }

            StatusDescription = Format(Resource.PowerControlTarget_Started, PowerControlType, machines.Count);

            int remaining = machines.Count;
            using (ManualResetEvent allDone = new ManualResetEvent(false))
            {
                EventHandler onCompleted = delegate(object sender, EventArgs args)
                {
                    UpdateProgress();
                    if (Interlocked.Decrement(ref remaining) == 0) { allDone.Set(); }
                };

                foreach (Machine machine in machines)
                {
                    IPowerOperationUnit unit = CreatePowerOperationUnit(machine);
                    unit.OperationUnitCompleted += onCompleted;
                    unit.ProgressChanged += delegate { UpdateProgress(); };
                    lock (unitsLock) { units.Add(unit); }
                    if (IsCanceled) { unit.Cancel(); }
                    unit.Invoke(true);
                }

                if (!allDone.WaitOne(PowerControlSettings.GetPowerControlTimeout()))
                {
                    foreach (IPowerOperationUnit unit in Units) { unit.Cancel(); }
                    ThrowFailOperationException(Format(Resource.PowerControlTarget_Timeouted, PowerControlType));
                }
            }

            List<IPowerOperationUnit> failed = new List<IPowerOperationUnit>();
            bool canceled = false;
            foreach (IPowerOperationUnit unit in Units)
            {
                if (unit.Canceled)
                {
                    canceled = true;
                    StatusDescriptionWithLevel(this, new MessageEventArgs(Format(Resource.PowerControlTarget_Canceled, PowerControlType, unit.Machine.Name), EventHistoryLevel.Warning, Progress));
                }
                else if (unit.Exception != null)
                {
                    failed.Add(unit);
                    StatusDescriptionWithLevel(this, new MessageEventArgs(Format(Resource.PowerControlTarget_Failed, PowerControlType, unit.Machine.Name, unit.Exception.Message), EventHistoryLevel.Error, Progress));
                }
                else
                {
                    OnUnitSucceeded(unit.Machine);
                    StatusDescriptionWithLevel(this, new MessageEventArgs(Format(Resource.PowerControlTarget_Completed, PowerControlType, unit.Machine.Name), EventHistoryLevel.Detail, Progress));
                }
            }

            if (failed.Count == 1)
            {
                ThrowFailOperationException(Format(Resource.PowerControlTarget_Failed, PowerControlType, failed[0].Machine.Name, failed[0].Exception.Message));
            }
            if (failed.Count > 1)
            {
                ThrowFailOperationException(Format(Resource.PowerControlTarget_FailedMultiple, PowerControlType, failed.Count));
            }
            if (canceled || IsCanceled)
            {
                ThrowCancelException();
            }

            Progress = 100;
            StatusDescription = Format(Resource.PowerControlTarget_Finished, PowerControlType, machines.Count);
        }

        public override void Cancel()
        {
            base.Cancel();
            foreach (IPowerOperationUnit unit in Units) { unit.Cancel(); }
        }

        private IPowerOperationUnit[] Units
        {
            get { lock (unitsLock) { return units.ToArray(); } }
        }

        private void UpdateProgress()
        {
            IPowerOperationUnit[] all = Units;
            if (all.Length == 0) { return; }
            int sum = 0;
            foreach (IPowerOperationUnit unit in all) { sum += unit.ProgressPercentage; }
            lock (unitsLock) { Progress = Math.Max(Progress, sum / all.Length); }
        }

        /// <summary>
        /// The machines of both parameters, each once, read afresh from the CMDB; a machine no
        /// longer there is reported and left out.
        /// </summary>
        private List<Machine> GetTargetMachines()
        {
            List<Machine> given = new List<Machine>();
            object value;
            if (PartsParams.TryGetValue(keyTargetMachine, out value) && value is Machine)
            {
                given.Add((Machine)value);
            }
            if (PartsParams.TryGetValue(keyTargetMachines, out value) && value is Machine[])
            {
                foreach (Machine m in (Machine[])value)
                {
                    if (m != null) { given.Add(m); }
                }
            }

            List<Machine> machines = new List<Machine>();
            HashSet<Guid> seen = new HashSet<Guid>();
            foreach (Machine m in given)
            {
                if (!seen.Add(m.Identifier)) { continue; }
                Machine current = ZenvoNor.DataAccess.Machine.Read(m.Identifier);
                if (current == null)
                {
                    StatusDescriptionWithLevel(this, new MessageEventArgs(Format(Resource.PowerControlTarget_NotFound, m.Name), EventHistoryLevel.Warning, Progress));
                    continue;
                }
                machines.Add(current);
            }
            return machines;
        }

        private static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format ?? string.Empty, args);
        }
    }

    /// <summary>
    /// A power control part that, for each machine it powered, sets the machine's event policy
    /// status to the one the operation leaves it in (as SetStatus does: running machines only).
    /// </summary>
    public abstract class PowerControlWithEventPolicyStatus : PowerControlTargetBase
    {
        protected abstract ZenvoNor.EventPolicyStatus TargetEventPolicyStatus { get; }

        protected override void OnUnitSucceeded(Machine machine)
        {
            if (!ZenvoNor.DataAccess.Machine.IsRunning(machine)) { return; }
            machine.EventPolicyStatus = TargetEventPolicyStatus;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().Update(machine);
                trans.Commit();
            }
        }
    }
}
