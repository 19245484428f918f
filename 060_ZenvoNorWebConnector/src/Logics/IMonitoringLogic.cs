/*
 * Contract for group monitoring profiles and performance data. Reading performance data is a
 * chain: GetSysmonEndPoint builds the endpoint, MakeSysmonNodePath names a host's node,
 * CreateQuerySpecs turns a request into specs for that endpoint and node, GetPerformanceDataSeries
 * fetches series for those specs, and ConvertPerformanceData maps the series into the response for
 * a host.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Caltetix.SystemMonitor.Performance;
using m = ZenvoNor.WebConnector.Models;
using ms = ZenvoNor.WebConnector.Models.Common;
using mf = ZenvoNor.WebConnector.Models.Requests;
using mr = ZenvoNor.WebConnector.Models.Responses;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IMonitoringLogic : ILogic
	{
		MonitoringProfile GetMonitoringProfile(ServerGroup group);
		MonitoringProfile GetMonitoringProfileByGroupId(Guid groupId);
		string GetMonitoringIntervalString(MonitoringProfile monitoringProfile);
		bool IsMonitoringEnabled(MonitoringProfile monitoringProfile);
		/// <summary>
		/// The interval is nullable, so a profile can be set without an interval.
		/// </summary>
		void SetMonitoringProfile(ServerGroup group, bool enableMonitoring, string monitoringProfileName, TimeSpan? monitoringInterval, m.SysmonEndPoint sysmonEndPoint);
		m.SysmonEndPoint GetSysmonEndPoint(bool enableMonitoring, string monitoringManager, string monitoringAccount, string monitoringPassword);
		QuerySpec[] CreateQuerySpecs(m.SysmonEndPoint endPoint, string sysmonNodePath, mf.v20110902.GetPerformanceData req);
		PerformanceDataSeries[] GetPerformanceDataSeries(m.SysmonEndPoint endPoint, QuerySpec[] specs);
		mr.v20110902.PerformanceDataList ConvertPerformanceData(string host, PerformanceDataSeries[] series);
		string MakeSysmonNodePath(m.SysmonEndPoint endPoint, ServerDefinition host);
	}
}
