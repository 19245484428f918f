using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// BMCの死活監視を行うクラスです。
    /// RMCP ping に応答した BMC に IPMI セッションを開き、BmcTargetManager が結果をまとめます。
    /// </summary>
    internal class BmcAliveMonitor : IDisposable
    {
        private BmcAliveMonitoringConfiguration config;
        private BmcTargetManager manager;
        private readonly object selectLock = new object();

        public BmcAliveMonitor()
        {
            config = BmcAliveMonitorScheduler.ReadConfiguration();
        }

        /// <summary>
        /// マシンのBMCの死活状態を確認します。
        /// </summary>
        public Dictionary<Guid, AliveMonitoringResult> CheckAlive(Machine[] machines)
        {
            if (machines == null || machines.Length == 0)
                return new Dictionary<Guid, AliveMonitoringResult>();

            manager = new BmcTargetManager(config);
            manager.Add(machines);

            // Every try may take a ping timeout, a command timeout and a retry interval.
            int tries = Math.Max(config.BmcMonitoringRetry, 0) + 1;
            TimeSpan oneTry = TimeSpan.FromMilliseconds(EnvironmentData.RmcpPingTimeout)
                + TimeSpan.FromSeconds(config.BmcCommandTimeout + config.BmcMonitoringRetryInterval);
            DateTime deadline = DateTime.Now + TimeSpan.FromTicks(oneTry.Ticks * tries * (machines.Length + 1)) + TimeSpan.FromSeconds(10);

            int count = Math.Max(1, Math.Min(config.BmcMonitoringThreads, machines.Length));
            List<Thread> workers = new List<Thread>();
            for (int i = 0; i < count; i++)
            {
                Thread worker = new Thread(() => work(deadline));
                worker.IsBackground = true;
                workers.Add(worker);
                worker.Start();
            }
            foreach (Thread worker in workers)
                worker.Join();

            return manager.Results;
        }

        private void work(DateTime deadline)
        {
            while (!manager.CompleteHandle.WaitOne(0) && DateTime.Now < deadline)
            {
                try
                {
                    BmcMonitorTarget target;
                    Dictionary<Guid, Guid> tIds;
                    object tag = Guid.NewGuid();
                    lock (selectLock)
                    {
                        manager.TimeUp();
                        target = manager.TryDequeue();
                        if (target != null && (target.InProcess || target.MonitorCompleted))
                            target = null;
                        if (target == null)
                            target = manager.Select(BmcMonitoringStage.Ipmi).Values.FirstOrDefault();
                        if (target == null)
                            target = manager.Select(BmcMonitoringStage.Ping).Values.FirstOrDefault();
                        if (target == null)
                        {
                            tIds = null;
                        }
                        else
                        {
                            tIds = manager.TaskStart(target.Machine.Identifier, tag);
                        }
                    }
                    if (target == null)
                    {
                        Thread.Sleep(200);
                        continue;
                    }
                    if (target.MonitoringStage == BmcMonitoringStage.Ping)
                        ping(target, tIds, tag);
                    else
                        ipmi(target, tIds);
                }
                catch (Exception e)
                {
                    BmcAliveMonitorLog.TraceError(GetType().Name, string.Format("{0}(): failed.", PimUtility.GetMethodName()), e);
                    Thread.Sleep(200);
                }
            }
        }

        private void ping(BmcMonitorTarget target, Dictionary<Guid, Guid> tIds, object tag)
        {
            IPAddress ip = target.MonitoringIPAddress;
            bool answered = false;
            try
            {
                answered = ip != null && RmcpClientControl.DoRmcpPing(ip, EnvironmentData.RmcpPingTimeout);
            }
            catch (Exception e)
            {
                BmcAliveMonitorLog.TraceError(GetType().Name, string.Format("RMCP ping to {0} failed.", target.Machine.Name), e);
            }
            if (answered)
            {
                // Completes the ping task and queues the target for its IPMI session.
                manager.TryEnqueue(ip, tag);
            }
            else
            {
                manager.TaskEnd(tIds, HardwarePartsState.Fault);
                manager.Switch(target.Machine.Identifier, HardwarePartsState.Fault, BmcMonitoringStage.Ping);
            }
        }

        private void ipmi(BmcMonitorTarget target, Dictionary<Guid, Guid> tIds)
        {
            bool opened = false;
            try
            {
                RmcpClientControl transport = new RmcpClientControl(target.MonitoringIPAddress, target.Account.UserName, Encoding.Decode(target.Account.Password));
                transport.CommandTimeout = config.BmcCommandTimeout * 1000;
                transport.OpenRmcpSession();
                opened = transport.IsSessionOpened;
                transport.CloseRmcpSession();
            }
            catch (Exception e)
            {
                BmcAliveMonitorLog.TraceError(GetType().Name, string.Format("IPMI session to {0} failed.", target.Machine.Name), e);
            }
            manager.TaskEnd(tIds, opened ? HardwarePartsState.Normal : HardwarePartsState.Fault);
            if (opened)
            {
                manager.Set(target.Machine.Identifier, HardwarePartsState.Normal);
                manager.CheckUp(new BmcMonitorTarget[] { target });
            }
            else
            {
                manager.Switch(target.Machine.Identifier, HardwarePartsState.Fault, BmcMonitoringStage.Ipmi);
            }
        }

        public void Dispose()
        {
            if (manager != null)
            {
                manager.PingHandle.Close();
                manager.IpmiHandle.Close();
                manager.CompleteHandle.Close();
                manager = null;
            }
        }
    }
}
