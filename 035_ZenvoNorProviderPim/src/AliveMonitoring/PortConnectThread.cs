using System;
using System.Net.Sockets;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// ポート監視スレッド。Activate されるとキューから監視対象を取り出してTCP接続を試み、
    /// 結果を PortResult に書く。キューが空で Join 要求(joinEvent)があれば FinishEvent を立てて次の Activate を待つ。
    /// 予備スレッドはキューが空になった時点で終わる。
    /// </summary>
    internal class PortConnectThread
    {
        private readonly ManualResetEvent joinEvent;
        private readonly PortMonitorQueue monitorTargets;
        private readonly AutoResetEvent activateEvent = new AutoResetEvent(false);
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent finishEvent = new ManualResetEvent(true);
        private readonly ManualResetEvent blockEvent = new ManualResetEvent(false);
        private Thread thread;
        private Socket socket;

        /// <summary>予備スレッド（全スレッドがブロックしたときに追加されたもの）か</summary>
        public bool IsSpareThread { get; private set; }
        /// <summary>今回の監視を終えたとき立つ</summary>
        public WaitHandle FinishEvent { get { return this.finishEvent; } }
        /// <summary>接続が TcpPortBlockBorder を超えて終わらない間立つ</summary>
        public WaitHandle BlockEvent { get { return this.blockEvent; } }

        public PortConnectThread(bool isSpareThread, ManualResetEvent joinEvent, PortMonitorQueue monitorTargets)
        {
            this.IsSpareThread = isSpareThread;
            this.joinEvent = joinEvent;
            this.monitorTargets = monitorTargets;
        }

        public void Start()
        {
            this.thread = new Thread(this.invoke);
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void Activate()
        {
            this.finishEvent.Reset();
            this.activateEvent.Set();
        }

        public void Stop()
        {
            this.stopEvent.Set();
            Socket s = this.socket;
            if (s != null)
            {
                try { s.Close(); } catch { }
            }
            if (this.thread != null && !this.thread.Join(1000))
            {
                this.thread.Abort();
            }
            this.finishEvent.Set();
        }

        private void invoke()
        {
            WaitHandle[] activateHandles = { this.stopEvent, this.activateEvent };
            while (WaitHandle.WaitAny(activateHandles) != 0)
            {
                this.monitorRound();
                this.finishEvent.Set();
                if (this.IsSpareThread)
                {
                    return;
                }
            }
        }

        private void monitorRound()
        {
            WaitHandle[] waitHandles = { this.stopEvent, this.monitorTargets.ContainsItemEvent, this.joinEvent };
            while (true)
            {
                IPortTarget target = this.monitorTargets.Dequeue();
                if (target != null)
                {
                    this.check(target);
                    continue;
                }
                if (this.IsSpareThread)
                {
                    return;
                }
                int ret = WaitHandle.WaitAny(waitHandles);
                if (ret == 0)
                {
                    return;
                }
                if (ret == 2 && !this.monitorTargets.ContainsItemEvent.WaitOne(0))
                {
                    return;
                }
            }
        }

        private void check(IPortTarget target)
        {
            RegularAliveMonitoringConfiguration config = AliveMonitorScheduler.RegularAliveMonitorConfig;
            HardwarePartsState state = HardwarePartsState.Alive;
            foreach (string p in target.MonitoringPort.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int port;
                if (!int.TryParse(p.Trim(), out port) || !this.connect(target, port, config))
                {
                    state = HardwarePartsState.Unalive;
                    break;
                }
            }
            if (this.stopEvent.WaitOne(0))
            {
                return;
            }
            target.PortResult = state;
            target.PortMonitorCompleted = true;
        }

        private bool connect(IPortTarget target, int port, RegularAliveMonitoringConfiguration config)
        {
            for (int i = 0; i <= config.PortConnectRetry; i++)
            {
                using (Socket s = new Socket(target.MonitoringIPAddress.AddressFamily, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp))
                {
                    this.socket = s;
                    try
                    {
                        IAsyncResult ar = s.BeginConnect(target.MonitoringIPAddress, port, null, null);
                        // 接続が境界時間(秒)を超えたらブロック中とする
                        if (!ar.AsyncWaitHandle.WaitOne(config.PortBlockBorder * 1000))
                        {
                            this.blockEvent.Set();
                        }
                        s.EndConnect(ar);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        AliveMonitorLog.DebugLog("PortConnectThread", DLevel.DEBUG,
                            string.Format("{0}:{1} {2}", target.MonitoringIPAddress, port, ex.Message));
                    }
                    finally
                    {
                        this.blockEvent.Reset();
                        this.socket = null;
                    }
                }
                if (this.stopEvent.WaitOne(0))
                {
                    break;
                }
            }
            return false;
        }
    }
}
