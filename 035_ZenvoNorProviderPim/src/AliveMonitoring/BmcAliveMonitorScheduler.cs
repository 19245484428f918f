using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider.Pim.Event;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// 定期BMC死活監視タスクを実行するクラスです。
    /// </summary>
    public class BmcAliveMonitorScheduler
    {
        Thread schedulerThread;
        BmcAliveMonitorEventManager eventManager = new BmcAliveMonitorEventManager();

        /// <summary>
        /// スケジューラスレッドを開始します。
        /// </summary>
        public bool Load()
        {
            schedulerThread = new Thread(Invoke);
            schedulerThread.IsBackground = true;
            schedulerThread.Start();
            return true;
        }

        /// <summary>
        /// スケジューラスレッドを停止します。
        /// </summary>
        public bool Unload()
        {
            if (schedulerThread != null && schedulerThread.IsAlive)
                schedulerThread.Abort();
            return true;
        }

        /// <summary>
        /// 監視周期（分）ごとにBMC死活監視を呼び出します。
        /// </summary>
        public void Invoke()
        {
            while (true)
            {
                int intervalMinutes = 30;
                try
                {
                    BmcAliveMonitoringConfiguration config = ReadConfiguration();
                    intervalMinutes = Math.Max(config.BmcMonitoringInterval, 1);
                    Stopwatch st = Stopwatch.StartNew();
                    if (config.BmcEnableAliveMonitor)
                        Monitor();
                    st.Stop();
                    int interval = intervalMinutes * 60 * 1000 - (int)st.ElapsedMilliseconds;
                    if (interval > 0)
                        Thread.Sleep(interval);
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                    break;
                }
                catch (Exception e)
                {
                    BmcAliveMonitorLog.TraceError(GetType().Name, string.Format("{0}(): failed.", PimUtility.GetMethodName()), e);
                    Thread.Sleep(intervalMinutes * 60 * 1000);
                }
            }
        }

        /// <summary>
        /// 管理中のマシンのBMCを監視し、BMC死活状態の遷移でイベントを通知します。
        /// </summary>
        internal void Monitor()
        {
            Machine[] machines;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                machines = tran.GetDao<Dao.Machine>().Enumerate().ToArray();
            }
            Dictionary<Guid, Machine> machineDic = machines.ToDictionary(m => m.Identifier);

            foreach (IBmcAliveMonitoringMachines operation in OperationFactory.BmcAliveMonitoringMachines(machines, AliveMonitoringTargetType.BMC))
            {
                try
                {
                    operation.Invoke();
                }
                catch (Exception e)
                {
                    BmcAliveMonitorLog.TraceError(GetType().Name, string.Format("{0}(): failed.", PimUtility.GetMethodName()), e);
                    continue;
                }
                if (operation.Exception != null || !operation.Completed || operation.Results == null)
                    continue;
                foreach (KeyValuePair<Guid, AliveMonitoringResult> item in operation.Results)
                {
                    if (item.Value.Status == AliveMonitoringStatus.Undefined || !machineDic.ContainsKey(item.Key))
                        continue;
                    Machine machine = machineDic[item.Key];
                    HardwarePartsStatus status = HardwarePartsStatusSetting.ReadHardwarePartsStatus(item.Key, HardwarePartsStatusName.BmcAliveMonitoringState);
                    HardwarePartsState before = status == null ? HardwarePartsState.Unknown : status.PartsState;
                    HardwarePartsState after = item.Value.Status == AliveMonitoringStatus.Dead ? HardwarePartsState.Fault : HardwarePartsState.Normal;
                    if (before == after)
                        continue;
                    HardwarePartsStatusSetting.UpdateHardwarePartsStatus(item.Key, HardwarePartsStatusName.BmcAliveMonitoringState, after);
                    BmcAliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.MESSAGE,
                        string.Format("{0}:BmcAliveMonitoringState changed. From {1} to {2}.", machine.Name, before, after));
                    // Events go out on a transition between alive and dead only; a first result
                    // after an unknown state is recorded without one.
                    if (before == HardwarePartsState.Normal && after == HardwarePartsState.Fault)
                        eventManager.SendDeadEvent(machine, string.Format("{0} {1}", item.Value.DeadCause, item.Value.SupplementalMessage));
                    else if (before == HardwarePartsState.Fault && after == HardwarePartsState.Normal)
                        eventManager.SendAliveEvent(machine);
                }
            }
        }

        /// <summary>
        /// BMC死活監視の設定を一般パラメータから読みます（053 GetBmcAliveMonitoringConfiguration と同じ既定値）。
        /// </summary>
        internal static BmcAliveMonitoringConfiguration ReadConfiguration()
        {
            BmcAliveMonitoringConfiguration ret = new BmcAliveMonitoringConfiguration();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.GeneralParameter cmDao = tran.GetDao<Dao.GeneralParameter>();
                ret.BmcEnableAliveMonitor = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcEnableAliveMonitor), true);
                ret.BmcDefaultEnableMonitor = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcDefaultEnableMonitor), true);
                ret.BmcMonitoringInterval = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringInterval), 30);
                ret.BmcMonitoringRetry = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringRetry), 3);
                ret.BmcMonitoringRetryInterval = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringRetryInterval), 50);
                ret.BmcMonitoringSkipInterval = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringSkipInterval), 15);
                ret.BmcMonitoringThreads = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringThreads), 3);
                ret.BmcCommandTimeout = cmDao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => ret.BmcCommandTimeout), 5);
            }
            return ret;
        }
    }
}
