/*
 * Fills machine performance records with status gathered by the status operations that
 * OperationFactory creates for the configured Scope. The three public Retrieve overloads each log
 * and forward to one generic Retrieve. That method collects the dictionary's machines and runs
 * every operation but the last asynchronously while the last runs on the calling thread, then
 * waits for the rest. Failed operations are logged and skipped. Each record takes its status from
 * the first successful operation that reports its machine identifier, and host records also take
 * that operation's memory overcommit ratio.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class PerformanceData_Provider
    {
        /// <summary>
        /// By default VM and power status are requested; the value is read at each Retrieve call,
        /// so a change applies to the next retrieval.
        /// </summary>
        private MachineStatusScope scope = MachineStatusScope.Vm | MachineStatusScope.Power;
        public MachineStatusScope Scope { get { return this.scope; } set { this.scope = value; } }

        private void Retrieve<TPerf>(Dictionary<Machine, TPerf> perfs) where TPerf : MachinePerformance
        {
            EngineLogger.Trace1.Log("called");
            List<Machine> machines = new List<Machine>();
            foreach (Machine m in perfs.Keys)
            {
                machines.Add(m);
            }
            // An empty dictionary returns before any operation is created, so it never reaches the
            // not-supported exception below.
            if (machines.Count == 0)
            {
                return;
            }

            IGetMachineStatus[] getMachineStatus = OperationFactory.GetMachineStatus(this.scope, machines);
            // Getting no operation at all for this scope and these machines is treated as
            // unsupported and raised as an operation failure.
            if (getMachineStatus.Length <= 0)
            {
                throw new ActionSequence.FailOperationException(ActionSequence.Resource.GetMachineStatus_NotSupported);
            }

            // The bound Length - 1 leaves the last operation for the synchronous Invoke below;
            // with a single operation nothing is started asynchronously and nothing is waited on.
            for (int i = 0; i < getMachineStatus.Length - 1; ++i)
            {
                getMachineStatus[i].InvokeAsync();
            }
            getMachineStatus[getMachineStatus.Length - 1].Invoke();                               //最後のアイテムは自分のスレッドで実行する
            for (int i = 0; i < getMachineStatus.Length - 1; ++i)
            {
                getMachineStatus[i].WaitAsync();                                                   //最後のアイテムが終わったら最初のアイテムを待つ
            }

            foreach (IGetMachineStatus item in getMachineStatus)
            {
                if (item.Exception != null)
                {
                    EngineLogger.Warning.Log("GetMachineStatus failed --> {0}", item.Exception);
                }
            }

            foreach (TPerf dp in perfs.Values)
            {
                MachinePerformance p = dp;
                // Operations are searched in array order and the loop stops at the first
                // successful match, so when two operations report the same machine the earlier one
                // wins and the later is ignored.
                foreach (IGetMachineStatus item in getMachineStatus)
                {
                    if (item.Exception == null)
                    {
                        if (item.MachineStatus.ContainsKey(p.Machine.Identifier))
                        {
                            p.Set(item.MachineStatus[p.Machine.Identifier]);
                            HostMachinePerformance h = p as HostMachinePerformance;
                            if(h == null)
                            {
                                break;
                            }
                            h.OverCommitRatio = item.MemoryOverCommitRatio;
                            break;
                        }
                    }
                }
            }
        }

        private Machine GetModel(MachinePerformance m)
        {
            return m.Machine;
        }

        public void Retrieve(Dictionary<Machine, HostMachinePerformance> hostPerfs)
        {
            EngineLogger.Trace1.Log("called");
            Retrieve<HostMachinePerformance>(hostPerfs);
        }

        public void Retrieve(Dictionary<Machine, VirtualMachinePerformance> vmPerfs)
        {
            EngineLogger.Trace1.Log("called");
            Retrieve<VirtualMachinePerformance>(vmPerfs);
        }
        public void Retrieve(Dictionary<Machine, MachinePerformance> machinePerfs)
        {
            EngineLogger.Trace1.Log("called");
            Retrieve<MachinePerformance>(machinePerfs);
        }
    }
}
