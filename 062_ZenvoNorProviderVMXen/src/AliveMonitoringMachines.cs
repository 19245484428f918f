/*
 * Builds a liveness result for each target machine from its operating system status. WorkerImpl
 * asks OperationFactory for status operations over all targets, runs only those that are
 * GetMachineStatus instances, and turns each returned status into an Alive or Dead entry in the
 * results dictionary. Results and TargetMachines are read by the caller after the operation has
 * run.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen {
    /// <summary>
    /// 指定したマシンの生存状態を取得します。
    /// </summary>
    public class AliveMonitoringMachines : XenOperation, IAliveMonitoringMachines {

        /// <summary>
        /// Passed to the base constructor as the second argument, alongside a null manager.
        /// </summary>
        const int GET_MACHINE_STATUS_TIMEOUT = 60000;

        /// <summary>
        /// 死活監視の対象種別です。
        /// </summary>
        private AliveMonitoringTargetType targetType;

        /// <summary>
        /// 死活監視の対象となるマシンオブジェクトの配列を取得します。
        /// </summary>
        private Machine[] targetMachines;
        public Machine[] TargetMachines {
            get {
                return this.targetMachines;
            }
        }

        /// <summary>
        /// Keyed by machine Guid; a machine only gets an entry when its status comes back as
        /// Started or Stopped.
        /// </summary>
        private Dictionary<Guid, AliveMonitoringResult> results;
        public Dictionary<Guid, AliveMonitoringResult> Results {
            get {
                return this.results;
            }
        }

        /// <summary>
        /// <see cref="AliveMonitoringMachines"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="machines">死活監視の対象となるマシンオブジェクトの配列</param>
        public AliveMonitoringMachines( Machine[] machines, AliveMonitoringTargetType targetType )
            : base( null, GET_MACHINE_STATUS_TIMEOUT ) {

            this.targetMachines = machines;
            this.targetType = targetType;
            this.results = new Dictionary<Guid, AliveMonitoringResult>();
        }

        /// <summary>
        /// 操作の処理を実装します。
        /// </summary>
        protected override void WorkerImpl() {
            // 指定されたマシンの状態取得
            IGetMachineStatus[] operations = OperationFactory.GetMachineStatus( MachineStatusScope.OperatingSystemStatus, targetMachines );
            foreach ( IGetMachineStatus op in operations ) {
                // Operations of any other concrete type are neither invoked nor recorded, so their
                // machines get no result.
                if ( op as GetMachineStatus != null ) {

                    //処理実行
                    op.Invoke();

                    // 正常に情報取得できたマシン
                    if ( op.Exception == null ) {

                        // 情報を追加する
                        foreach ( KeyValuePair<Guid, MachineStatus> ms in op.MachineStatus ) {
                            // The first status seen for a Guid wins, and later duplicates from
                            // other operations are ignored.
                            if ( !results.ContainsKey( ms.Key ) ) {

                                if ( ms.Value.OperatingSystemStatus == OperatingSystemStatus.Started ) {
                                    AliveMonitoringResult result = new AliveMonitoringResult();
                                    result.Status = AliveMonitoringStatus.Alive;
                                    this.results[ms.Key] = result;
                                    // Integer division: with 4 targets each recorded machine adds
                                    // 25, and with 3 targets each adds 33.
                                    ProgressPercentage += 100 / targetMachines.Length;

                                } else if ( ms.Value.OperatingSystemStatus == OperatingSystemStatus.Stopped ) {

                                    AliveMonitoringResult result = new AliveMonitoringResult();
                                    result.Status = AliveMonitoringStatus.Dead;
                                    // A Stopped OS is reported as Dead with cause TimeOut; any
                                    // status other than Started or Stopped leaves the machine out
                                    // of the results.
                                    result.DeadCause = AliveMonitoringCause.TimeOut;
                                    this.results[ms.Key] = result;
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
