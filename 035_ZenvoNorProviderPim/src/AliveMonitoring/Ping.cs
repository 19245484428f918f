using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Model;
using NetPing = System.Net.NetworkInformation.Ping;
using IPStatus = System.Net.NetworkInformation.IPStatus;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// Ping監視。各対象へ ICMP Echo を送り、応答の有無を PingResult に書く。
    /// 応答のあった対象（Ping監視しない対象も）は PingSuccessNotify に渡す。
    /// </summary>
    internal class Ping
    {
        /// <summary>Ping成功時（またはPing監視しない対象）の通知先</summary>
        public Action<IPingTarget> PingSuccessNotify { get; set; }

        private volatile bool running;

        /// <summary>受信処理を開始する（Unloadまで CheckAlive を受け付ける）</summary>
        public void StartRecvThread()
        {
            this.running = true;
        }

        /// <summary>受信処理を停止する（実行中の CheckAlive は残りの対象を監視しない）</summary>
        public void StopRecvThread()
        {
            this.running = false;
        }

        /// <summary>
        /// 各対象をPingし、全対象の結果が出るまで待つ。
        /// 応答なしは再送回数(PingRetry)まで繰り返し、それでもなければ Unalive。
        /// </summary>
        public void CheckAlive(IPingTarget[] targets)
        {
            RegularAliveMonitoringConfiguration config = AliveMonitorScheduler.RegularAliveMonitorConfig;
            List<Thread> threads = new List<Thread>();
            foreach (IPingTarget target in targets)
            {
                if (!this.running)
                {
                    break;
                }
                IPingTarget t = target;
                if (!t.EnablePingMonitor)
                {
                    this.notify(t);
                    continue;
                }
                Thread thread = new Thread(() => this.checkTarget(t, config.PingTimeout, config.PingRetry));
                thread.IsBackground = true;
                threads.Add(thread);
                thread.Start();
                // 送信間隔(ms)
                Thread.Sleep(config.PingSendInterval);
            }
            foreach (Thread thread in threads)
            {
                thread.Join();
            }
        }

        private void checkTarget(IPingTarget target, int timeoutSeconds, int retry)
        {
            HardwarePartsState state = HardwarePartsState.Unalive;
            try
            {
                using (NetPing ping = new NetPing())
                {
                    for (int i = 0; i <= retry && this.running; i++)
                    {
                        if (ping.Send(target.MonitoringIPAddress, timeoutSeconds * 1000).Status == IPStatus.Success)
                        {
                            state = HardwarePartsState.Alive;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AliveMonitorLog.ExceptionLog("Ping.checkTarget", DLevel.WARN, ex);
            }
            if (!this.running && state != HardwarePartsState.Alive)
            {
                return;
            }
            target.PingResult = state;
            if (state == HardwarePartsState.Alive)
            {
                this.notify(target);
            }
        }

        private void notify(IPingTarget target)
        {
            Action<IPingTarget> notify = this.PingSuccessNotify;
            if (notify != null)
            {
                notify(target);
            }
        }
    }
}
