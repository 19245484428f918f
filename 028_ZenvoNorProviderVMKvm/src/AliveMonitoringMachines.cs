/*
 * Decides whether each target machine is alive from its power-scope status. The constructor stores
 * the targets and starts an empty result map. WorkerImpl asks OperationFactory for status
 * operations on all targets and invokes only those that are GetMachineStatus instances. A Running
 * OS is recorded as Alive, and a Stopped OS as Dead with cause OsStop. Machines in any other OS
 * state, or reported by a failed operation, get no entry in Results.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class AliveMonitoringMachines : KvmOperation, IAliveMonitoringMachines
    {
        #region private変数
        private AliveMonitoringTargetType targetType;
        private Machine[] targetMachines;
        /// <summary>
        /// Keyed by machine Identifier and filled only by WorkerImpl.
        /// </summary>
        private Dictionary<Guid, AliveMonitoringResult> results;
        #endregion

        #region

        public Machine[] TargetMachines
        {
            get { return targetMachines; }
        }

        public Dictionary<Guid, AliveMonitoringResult> Results
        {
            get { return results; }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machines">監視対象稼動サーバ情報</param>
        /// <param name="targetType">監視対象タイプ</param>
        public AliveMonitoringMachines(Machine[] machines,AliveMonitoringTargetType targetType)
            : base(null)
        {
            this.targetMachines = machines;
            this.targetType = targetType;
            this.results = new Dictionary<Guid, AliveMonitoringResult>();
        }

        /// <summary>
        /// Operationの処理
        /// </summary>
        protected override void WorkerImpl()
        {
            IGetMachineStatus[] operationList = OperationFactory.GetMachineStatus(MachineStatusScope.Power, targetMachines);

            foreach (IGetMachineStatus get in operationList)
            {
                // Operations of any other IGetMachineStatus type are skipped without being
                // invoked.
                if (get is GetMachineStatus)
                {
                    get.Invoke();
                    // A failed operation adds nothing, so the machines it covers stay absent from
                    // results.
                    if (get.Exception == null)
                    {
                        foreach (KeyValuePair<Guid, MachineStatus> entry in get.MachineStatus)
                        {
                            // The first operation to report a machine decides its result; later
                            // reports for the same identifier are ignored.
                            if (!results.ContainsKey(entry.Key))
                            {
                                if(entry.Value.OperatingSystemStatus == OperatingSystemStatus.Running)
                                {
                                    AliveMonitoringResult amr = new AliveMonitoringResult();
                                    amr.Status = AliveMonitoringStatus.Alive;
                                    results[entry.Key] = amr;
                                    // Integer division: with 3 targets each recorded machine adds
                                    // 33, so three recorded machines bring progress to 99.
                                    ProgressPercentage += 100 / targetMachines.Length;
                                }
                                else if(entry.Value.OperatingSystemStatus == OperatingSystemStatus.Stopped)
                                {   
                                    AliveMonitoringResult amr = new AliveMonitoringResult();
                                    amr.Status = AliveMonitoringStatus.Dead;
                                    amr.DeadCause = AliveMonitoringCause.OsStop;
                                    results[entry.Key] = amr;
                                    ProgressPercentage += 100 / targetMachines.Length;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
