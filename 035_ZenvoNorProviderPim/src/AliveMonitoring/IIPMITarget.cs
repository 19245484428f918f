/*
 * Declares the contracts for alive-monitoring targets: each exposes a machine and an IP address to
 * probe. The ping, port and IPMI variants add enable flags and settable result states.
 */
using System.Net;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
	internal enum BmcMonitoringStage
	{
		Ping,
		Ipmi
	}

	internal interface IMonitorTarget
	{
		Machine Machine { get; }
		IPAddress MonitoringIPAddress { get; }
	}


	//Ping 監視  ----------
	internal interface IPingTarget : IMonitorTarget
	{
		bool EnablePingMonitor { get; }
		HardwarePartsState PingResult { get; set; }
	}

	//ポート 監視  ----------
	internal interface IPortTarget : IMonitorTarget
	{
		string MonitoringPort { get; }
		bool EnablePortMonitor { get; }
		bool HighPriority { get; }
		bool PortMonitorCompleted { get; set; }
		HardwarePartsState PortResult { get; set; }
	}


	//IPMI 監視  ----------
	internal interface IIpmiTarget : IPingTarget, IMonitorTarget
	{
		/// <summary>
		/// IIpmiTarget inherits IPingTarget, so an IPMI target also carries the ping enable flag
		/// and ping result alongside its account and IPMI result.
		/// </summary>
		MachineAccount Account { get; }
		HardwarePartsState IpmiResult { get; set; }
	}
}
