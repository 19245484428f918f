using System.Net;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// 定期生存監視の監視対象（Ping・ポート監視）
    /// </summary>
    internal class MonitorTarget : IPingTarget, IPortTarget, IMonitorTarget
    {
        public ServerDefinition ServerDefinition { get; private set; }
        public AliveMonitoringDefinition Definition { get; private set; }
        public Machine Machine { get; private set; }
        public IPAddress MonitoringIPAddress { get; private set; }

        public bool EnablePingMonitor { get; private set; }
        public HardwarePartsState PingResult { get; set; }

        public string MonitoringPort { get; private set; }
        public bool EnablePortMonitor { get; private set; }
        public bool HighPriority { get; set; }
        public bool PortMonitorCompleted { get; set; }
        public HardwarePartsState PortResult { get; set; }

        public MonitorTarget(ServerDefinition sDef, Machine mac, AliveMonitoringDefinition def, IPAddress ipAddr)
        {
            this.ServerDefinition = sDef;
            this.Machine = mac;
            this.Definition = def;
            this.MonitoringIPAddress = ipAddr;
            // 全体設定と監視定義の両方で有効なものだけを監視する
            this.EnablePingMonitor = AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePingMonitor
                && (def.MonitoringTargetType & AliveMonitoringTargetType.Ping) == AliveMonitoringTargetType.Ping;
            this.EnablePortMonitor = AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor
                && (def.MonitoringTargetType & AliveMonitoringTargetType.Port) == AliveMonitoringTargetType.Port
                && !string.IsNullOrEmpty(def.MonitoringPort);
            this.MonitoringPort = def.MonitoringPort;
            this.PingResult = HardwarePartsState.Unknown;
            this.PortResult = HardwarePartsState.Unknown;
        }
    }
}
