/*
 * Refreshes one machine's data over the out-of-band IPMI connection in up to four stages: raw
 * sensor records, static machine data, power state and current sensor readings. A stage runs only
 * if its bit is set in CollectTargetRequest, and the sensor stages also need the SENSOR_CONSTRUCT
 * feature for the machine. collectBase records each finished stage in CollectTargetCompleted.
 * Errors that collectBase rethrows stop the refresh, while not-supported, timeout and operation
 * errors only skip that stage.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using ZenvoNor.Provider.Pim.Properties;
using System.Threading;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    [OperationAttribute(
        RetryFlags = RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus,
        ConnectorProcFlags = ConnectorProcType.UseDeviceInfo,
        OperationProcFlags = OperationProcType.NonNotify)]
    [FeatureQualifierAttribute(TALTANORSupportFeatures.SENSOR_CONSTRUCT)]
    [ClassFeatureQualifierAttribute(TALTANORSupportFeatures.UPDATE_STOPPED_MACHINE_STATUS)]
    public class RefreshMachine : PimOperationBase, IRefreshMachine, ICollectOperation
    {
        /// <summary>
        /// Passed to each PimUtility call and to ReserveFilter; its effect lies in those helpers.
        /// </summary>
        private bool reserveMachine;

        public Machine SupportCheckMachine
        {
            get { return Machine; }
        }

        public CollectTargetMap CollectTargetRequest { get; private set; }
        public CollectTargetMap CollectTargetCompleted { get; private set; }
        
        public RefreshMachine(Manager manager, Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
            : base(manager, machine, true, new OutBandConnector(machine) )
        {
            CollectTargetRequest = collectTargetRequest;
            // Starts empty; collectBase adds a bit only after a stage's action returns normally.
            CollectTargetCompleted = CollectTargetMap.NONE;
            reserveMachine = reserveMachineRequest;
        }

        protected override void Worker()
        {
            try
            {
                // Checked once before connecting; when this is false every sensor-related stage is
                // skipped, whatever CollectTargetRequest says.
                var sensorConstruct = OperationFactory.IsSupportFunction(TALTANORSupportFeatures.SENSOR_CONSTRUCT, Machine);
                if (!sensorConstruct)
                    PimProviderLog.TraceInfo( Name, string.Format("sensor construct is not supported."));

                PimProviderLog.TraceOperation(Name,
                    string.Format(Resources.TraceStart, TargetName, Owner, InvokeType));
                PimProviderLog.TraceInfo(Name,
                    string.Format("CollectTargetRequest : {0}", CollectTargetRequest));
                PimProviderLog.TraceInfo(Name,
                    string.Format("reserveMachineRequest: {0}", reserveMachine));

                OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.OutBand];
                connector.Execute(ExecuteType.All,
                    delegate()
                    {
                        if (sensorConstruct)
                        {
                            collectBase(CollectTargetMap.RawSensor, delegate()
                            {
                                PimUtility.CreateSensorDataRecord(connector, reserveMachine, true);
                            });
                        }
                        // Progress is set to 25, 50 and 75 after each stage, whether that stage
                        // ran, was skipped or swallowed an error.
                        ProgressPercentage = 25;
                        collectBase(CollectTargetMap.MachineData, delegate()
                        {
                            // マシン情報保存
                            PimUtility.CreateMachineStaticData(connector, reserveMachine);

                            // センサー定義一覧作成(静的でないデータなので、後にチェックされないCollectTargetMapで処理する。)
                            if (sensorConstruct)
                                PimUtility.CreateSensorDataRecord(connector, reserveMachine, false);
                        });
                        ProgressPercentage = 50;
                        // Power status is read from the BMC first. The machine's status update
                        // then runs through ReserveFilter, and its delegate returns null because
                        // it produces no value.
                        collectBase(CollectTargetMap.StateOnly, delegate()
                        {
                            // マシンのパワーステータス取得
                            PowerStatus pow = PimUtility.GetPowerStatus(connector.Ipmi);
                            PimUtility.ReserveFilter(connector, reserveMachine, delegate()
                            {
                                PimUtility.UpdateMachineStatus(Machine, pow);
                                return null;
                            });
                        });
                        ProgressPercentage = 75;
                        //最後にセンサーの状態(Current)を取る
                        if (sensorConstruct)
                        {
                            // Sensor definitions are rebuilt again before current values are read,
                            // so this stage also works when requested on its own.
                            collectBase(CollectTargetMap.RawSensorValue, delegate()
                            {
                                //センサー定義一覧作成
                                PimUtility.CreateSensorDataRecord(connector, reserveMachine, false);

                                // Current状態を取る
                                PimUtility.SetSensorCurrent(connector, new PimUtility.ReadingParameter(), reserveMachine);
                            });
                        }
                    });
                
                PimProviderLog.TraceOperation(Name, string.Format(Resources.TraceEnd, TargetName));
            }
            catch (ThreadAbortException)
            {
                PimProviderLog.TraceInfo(Name, string.Format(Resources.TraceOperationCanceled, OperationName, TargetName));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                // Same filter as in collectBase except that ConnectionException is not listed.
                // Not-supported, timeout and operation errors end Worker without rethrowing.
                Exception exOpe = base.ParseException(PimUtility.GetMethodName(), ex);
                // CmdbOperationException、および NotSupported/Timeout/OperationException 以外は rethrow
                if (exOpe is CmdbOperationException
                || !(exOpe is NotSupportedException
                || exOpe is TimeoutException
                || exOpe is OperationException))
                    throw exOpe;
            }
        }

        private void collectBase(CollectTargetMap target, Action act)
        {
            // A stage runs only when all bits of target are set in the request. For example, a
            // request of MachineData|StateOnly runs those two stages and skips RawSensor.
            if ((CollectTargetRequest & target) == target)
            {
                PimProviderLog.Trace(Name, string.Format("Collect Target[{0}]", target));
                try
                {
                    act();
                    // A stage is marked complete only on success; a swallowed error leaves its bit
                    // clear.
                    CollectTargetCompleted |= target;
                }
                catch (ThreadAbortException)
                {
                    // Rethrown untouched so cancellation reaches Worker's ThreadAbortException
                    // handler instead of being parsed.
                    throw;
                }
                catch (Exception ex)
                {
                    // CmdbOperationException and ConnectionException propagate.
                    // NotSupportedException, TimeoutException and OperationException are swallowed
                    // so the next stage still runs, and anything else propagates.
                    Exception exOpe = base.ParseException(PimUtility.GetMethodName(), ex);
                    // CmdbOperationException、ConnectionExceptionは統合イメージに失敗したので落とす。
                    // それ以外のExceptionは、取得できなかったものという扱いにする。(例外無視して処理続行)
                    if (exOpe is CmdbOperationException
                    || exOpe is ConnectionException
                    || !(exOpe is NotSupportedException
                    || exOpe is TimeoutException
                    || exOpe is OperationException))
                        throw exOpe;
                }
            }
        }
    }
}
