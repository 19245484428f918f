/*
 * Looks up manager records in the configuration database and drives system monitoring for server
 * groups. ManagerLogic opens a transaction for each public call and hands it to an internal
 * overload that takes a Transaction, so code already inside a session can reuse that session.
 * MonitoringLogic reads and writes a group's monitoring profile by copying settings from a named
 * reference profile. It also builds performance queries: request fields are parsed and validated,
 * indicators are checked against the monitor's list, one QuerySpec is made per statistic, and data
 * is fetched after a logon that happens once per instance (IsLoggedOn). The returned series are
 * then turned into response lists with RFC 3339 timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Logics {
	////////////////////////////////////////////////////////////////////////////////
	// Manager

	public partial class ManagerLogic : LogicBase, IManagerLogic {
		public Manager GetVMServerManagerByVMServer(Machine vms) {
			// Each public overload opens its own transaction and disposes of it on return; the
			// session overload lets a caller already inside a transaction run the same lookup in
			// it.
			using (var session = Cmdb.Default.GetTransaction()) {
				return GetVMServerManagerByVMServer(session, vms);
			}
		}

		public Manager GetVMServerManagerByVMServer(ZenvoNor.ConfigurationManagement.Transaction session, Machine vms) {
			// Converts the machine to the database model, asks the DAO for the manager acting as
			// its VM server, and converts that result back to the caller's model.
			return session.GetDao<ConfigurationManagement.Dao.Manager>().GetVMServer(vms.ToCmdbModel()).ToUcModel();
		}

		public Manager FindManager(ManagerDesignator managerDesignator) {
			using (var session = Cmdb.Default.GetTransaction()) {
				var dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
				return FindManager(session, managerDesignator).ToUcModel();
			}
		}

		public Manager FindManager(Guid id) {
			using (var session = Cmdb.Default.GetTransaction()) {
				var dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
				return FindManager(session, id).ToUcModel();
			}
		}

		public bool IsSlaveManager(Manager manager) {
			using (var session = Cmdb.Default.GetTransaction()) {
				return IsSlaveManager(session, manager.ToCmdbModel());
			}
		}

		/// <summary>
		/// A manager found by id, by URL, or by type with host name (or address) and port; null when none.
		/// </summary>
		internal Manager FindManager(Transaction session, ManagerDesignator managerDesignator) {
			var dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
			// Precedence is id, then URL, then host: a non-empty id wins even when a URL or host
			// is also given.
			if (managerDesignator.Id.IsNotEmpty()) {
				return FindManager(session, managerDesignator.Id);
			}
			if (managerDesignator.Url != null) {
				return dao.Find(managerDesignator.Url);
			}
			var host = managerDesignator.HostName.IsNotBlank() ? managerDesignator.HostName : managerDesignator.IPAddress.SafeToString();
			return dao.Enumerate(managerDesignator.Type).FirstOrDefault(e =>
				(string.Equals(e.HostName, host, StringComparison.OrdinalIgnoreCase) || e.IpAddress.SafeToString() == host) &&
				(managerDesignator.Port == 0 || e.PortNo == managerDesignator.Port));
		}

		internal Manager FindManager(Transaction session, Guid id) {
			return session.GetDao<ConfigurationManagement.Dao.Manager>().Read(id);
		}

		/// <summary>
		/// A manager that is managed under another manager (it stands in that manager's list).
		/// </summary>
		internal bool IsSlaveManager(Transaction session, Manager manager) {
			return FindParentManager(session, manager) != null;
		}

		/// <summary>
		/// The manager that holds this one among its targets (TBL_ManagerRelation), in one lookup; null when none.
		/// </summary>
		internal Manager FindParentManager(Transaction session, Manager manager) {
			// Reuses the VM server lookup with a Machine that carries only the manager's
			// Identifier, so the parent is found by id alone.
			return session.GetDao<ConfigurationManagement.Dao.Manager>().GetVMServer(new Machine { Identifier = manager.Identifier });
		}

		/// <summary>
		/// The machine that a VM server manager of that name (host name or address) runs on.
		/// </summary>
		public Machine GetVMServerByManagerName(string managerName) {
			using (var session = Cmdb.Default.GetTransaction()) {
				// Only managers installed on a machine (non-empty InstalledMachineId) are
				// considered; the first one whose name matches case-insensitively or whose address
				// text matches exactly is used.
				var manager = session.GetDao<ConfigurationManagement.Dao.Manager>().Enumerate()
					.FirstOrDefault(e => e.InstalledMachineId.IsNotEmpty() &&
						(string.Equals(e.HostName, managerName, StringComparison.OrdinalIgnoreCase) || e.IpAddress.SafeToString() == managerName));
				var machine = manager == null ? null : session.GetDao<ConfigurationManagement.Dao.Machine>().Read(manager.InstalledMachineId);
				// A missing manager, a missing machine and a machine that is not a VM server all
				// raise the same HttpHostNotFoundException.
				if (machine == null || !machine.IsVMServer()) {
					throw new HttpHostNotFoundException(managerName);
				}
				return machine;
			}
		}

		public Manager GetDpmManager(Machine machine) {
			using (var session = Cmdb.Default.GetTransaction()) {
				var dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
				// Returns the first DpmWinLinux manager on the machine, or null when there is
				// none; unlike the name overload, it does not throw.
				return dao.Enumerate(machine, ManagerType.DpmWinLinux).FirstOrDefault();
			}
		}

		/// <summary>
		/// The deployment manager of that host name or address.
		/// </summary>
		public Manager GetDpmManager(string name) {
			using (var session = Cmdb.Default.GetTransaction()) {
				// The host name is compared case-insensitively and the address as exact text; the
				// first match is taken.
				var manager = session.GetDao<ConfigurationManagement.Dao.Manager>().Enumerate(ManagerType.DpmWinLinux)
					.FirstOrDefault(e => string.Equals(e.HostName, name, StringComparison.OrdinalIgnoreCase) || e.IpAddress.SafeToString() == name);
				if (manager == null) {
					throw new HttpInvalidArgumentException(string.Format("Deployment manager not found: {0}", name));
				}
				return manager;
			}
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	// Monitoring

	public partial class MonitoringLogic : LogicBase, IMonitoringLogic {
		/// <summary>
		/// Fixed account that LogOnToSysmon uses for every performance session, whatever the end
		/// point.
		/// </summary>
		private const string SysmonUser = "InternalSystemMonitorUser";
		private const string SysmonPassword = "<sysmon-password>";
		/// <summary>
		/// Format for the default profile name, filled with whole minutes: 5 gives "VM Standard
		/// Monitoring Profile (5min)".
		/// </summary>
		private const string DefaultMonitoringProfileName = "VM Standard Monitoring Profile ({0}min)";
		/// <summary>
		/// Set after the first logon and never cleared, so later calls on this instance skip logon
		/// even when they pass a different end point.
		/// </summary>
		private bool IsLoggedOn { get; set; }
		public MonitoringProfile GetMonitoringProfile(ServerGroup group) {
			using (var session = Cmdb.Default.GetTransaction()) {
				return GetMonitoringProfile(session, group.ToCmdbModel());
			}
		}

		public MonitoringProfile GetMonitoringProfileByGroupId(Guid groupId) {
			// Reads through Client by group id instead of from a database session, unlike the
			// overload above.
			return Client.GetMonitoringProfile(ElementType.ServerGroup, groupId);
		}

		internal MonitoringProfile GetMonitoringProfile(Transaction session, ServerGroup group) {
			return session.GetDao<ConfigurationManagement.Dao.MonitoringProfile>().Read(group);
		}

		internal MonitoringProfile[] EnumerateReferenceMonitoringProfile() {
			return Client.EnumerateReferenceMonitoringProfile() ?? new MonitoringProfile[0];
		}

		public string GetMonitoringIntervalString(MonitoringProfile monitoringProfile) {
			var interval = GetMonitoringInterval(monitoringProfile);
			// A zero interval (no profile or no settings) becomes null; otherwise TimeSpan's
			// default text is used, so 300 seconds gives "00:05:00".
			return interval == TimeSpan.Zero ? null : interval.ToString();
		}

		internal TimeSpan GetMonitoringInterval(MonitoringProfile monitoringProfile) {
			if (monitoringProfile == null || monitoringProfile.MonitoringSettings.IsEmpty()) {
				return TimeSpan.Zero;
			}
			// Only the first setting's Interval, in seconds, stands for the whole profile.
			var interval = TimeSpan.FromSeconds(monitoringProfile.MonitoringSettings[0].Interval);
			return interval;
		}

		public bool IsMonitoringEnabled(MonitoringProfile monitoringProfile) {
			// A profile with the take-over flag set, or one that is disabled, counts as not
			// monitored; otherwise monitoring is on only if the end point built from the profile
			// names a manager.
			if (monitoringProfile == null || monitoringProfile.TakeOverFlag || !monitoringProfile.Enabled) {
				return false;
			}
			var endPoint = new SysmonEndPoint(monitoringProfile);
			return endPoint.ManagerName.IsNotBlank();
		}

		public void SetMonitoringProfile(ServerGroup group, bool enableMonitoring,
			string monitoringProfileName, TimeSpan? monitoringInterval, SysmonEndPoint sysmonEndPoint) {
			// An existing profile is updated in place; a new one is created when the group has
			// none.
			var monitoringProfile = GetMonitoringProfile(group) ?? new MonitoringProfile();
			// Enabled stays true and turning monitoring off is shown through TakeOverFlag, which
			// IsMonitoringEnabled reads as off. When monitoring is off, the existing settings and
			// end point parameters are left as they are.
			monitoringProfile.Enabled = true;
			monitoringProfile.TakeOverFlag = !enableMonitoring;
			if (enableMonitoring) {
				UpdateMotoringSettings(monitoringProfile, monitoringProfileName, monitoringInterval);
				sysmonEndPoint.UpdateExtendedParameters(monitoringProfile);
			}
			Client.SetMonitoringProfile(ElementType.ServerGroup, group.Identifier, monitoringProfile);
		}

		public SysmonEndPoint GetSysmonEndPoint(bool enableMonitoring, string monitoringManager, string monitoringAccount, string monitoringPassword) {
			if (!enableMonitoring) {
				return SysmonEndPoint.NewNullEndPoint();
			}
			// Falls back to the default end point when the manager string gives no manager name;
			// the account and password are applied in both cases.
			var endPoint = monitoringManager.ToSysmonEndPoint("SystemMonitor");
			if (endPoint.ManagerName == null) {
				endPoint = SysmonEndPoint.NewDefaultEndPoint();
			}
			endPoint.Account = monitoringAccount;
			endPoint.Password = monitoringPassword;
			return endPoint;
		}

		internal void UpdateMotoringSettings(MonitoringProfile monitoringProfile, string monitoringProfileName, TimeSpan? monitoringInterval) {
			// At least one of name or interval is required, and a non-blank name takes precedence
			// over the interval.
			if (monitoringInterval == null && monitoringProfileName.IsBlank()) {
				throw new HttpInvalidMonitoringProfileException(monitoringProfileName, monitoringInterval);
			}

			var minutes = 0;
			if (monitoringInterval != null) {
				// Fractional minutes are cut off: 90 seconds gives 1, so the derived name is "VM
				// Standard Monitoring Profile (1min)".
				minutes = (int)monitoringInterval.Value.TotalMinutes;
			}

			if (monitoringProfileName.IsBlank()) {
				monitoringProfileName = string.Format(DefaultMonitoringProfileName, minutes);
			}
			var profiles = EnumerateReferenceMonitoringProfile();
			// The name must match exactly, including case; no match throws, even when the name was
			// derived from the interval.
			var referenceProfile = profiles.FirstOrDefault(e => e.Name == monitoringProfileName);
			if (referenceProfile == null) {
				throw new HttpMonitoringProfileNotFoundException(monitoringProfileName, monitoringInterval);
			}
			monitoringProfile.Name = referenceProfile.Name;
			monitoringProfile.Description = referenceProfile.Description;
			// The settings collection is assigned from the reference profile, not rebuilt element
			// by element.
			monitoringProfile.MonitoringSettings = referenceProfile.MonitoringSettings;
		}

		public Caltetix.SystemMonitor.Performance.QuerySpec[] CreateQuerySpecs(SysmonEndPoint endPoint, string sysmonNodePath, ZenvoNor.WebConnector.Models.Requests.v20110902.GetPerformanceData req) {
			// Each field is parsed with its field name passed along, so errors can name the bad
			// field.
			var statistics = req.Statistics.Select(e => e.ToEnum<Caltetix.SystemMonitor.Performance.StatisticalMode>("Statistics")).ToArray();
			var indicators = req.Indicators.ToArray();
			var startTime = req.StartTime.ToDateTime("StartTime");
			var endTime = req.EndTime.ToDateTime("EndTime");
			var interval = req.Interval.ToTimeSpan("Interval");
			// The period comes from the values as parsed; only the start is converted to UTC
			// below, and the query window is StartTime plus Period.
			var period = endTime - startTime;

			// Both checks run before any spec is built; the indicator check logs on to the
			// monitor.
			ValidateDateTimeRange(startTime, endTime, interval);
			ValidatePerformanceIndicator(endPoint, indicators);

			// 指定日時はUTCにしてからクエリを発行する
			startTime = startTime.TreatUnspecifiedAsUtc().ToUniversalTime();

			var specs = new List<Caltetix.SystemMonitor.Performance.QuerySpec>();
			// Makes one spec per requested statistic, all sharing the node path, indicators and
			// time window; two statistics give two specs.
			foreach (var statistic in statistics) {
				var spec = new Caltetix.SystemMonitor.Performance.QuerySpec {
					Type = Caltetix.SystemMonitor.Performance.MonitorType.Performance,
					PVMNodePaths = new[] { sysmonNodePath },
					Statistics = new[] { statistic },
					Indicators = indicators,
					StartTime = startTime,
					Period = period,
					Interval = interval
				};
				specs.Add(spec);
			}
			return specs.ToArray();
		}

		internal void ValidateDateTimeRange(DateTime startTime, DateTime endTime, TimeSpan interval) {
			if (interval <= TimeSpan.Zero) {
				throw new HttpInvalidIntervalException("Interval", interval);
			}
			// The end must be at least one interval after the start: with a 10:00 start and a
			// 5-minute interval, any end before 10:05 is rejected.
			var minTime = startTime + interval;
			if (endTime < minTime) {
				throw new HttpInvalidDateTimeRangeException("EndTime", endTime, minTime);
			}
		}

		internal void ValidatePerformanceIndicator(SysmonEndPoint endPoint, IEnumerable<string> indicators) {
			var validIndicators = EnumeratePerformanceIndicator(endPoint).Select(e => e.Title).ToArray();
			// Requested names are matched case-sensitively against indicator titles.
			var invalidIndicators = indicators.Where(indicator => !validIndicators.Contains(indicator)).ToArray();
			if (invalidIndicators.IsEmpty()) {
				return;
			}

			// Lists the valid titles at debug level, warns on each invalid one, then reports all
			// invalid names in one exception.
			foreach (var indicator in validIndicators) {
				Logger.Debug("Valid indicator: {0}", indicator);
			}
			foreach (var indicator in invalidIndicators) {
				Logger.Warn("Invalid indicator: {0}", indicator);
			}
			throw new HttpInvalidIndicatorException(invalidIndicators);
		}

		public Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] GetPerformanceDataSeries(SysmonEndPoint endPoint, Caltetix.SystemMonitor.Performance.QuerySpec[] specs) {
			// Logs on before fetching; the specs are the ones CreateQuerySpecs builds.
			LogOnToSysmon(endPoint);
			return Client.GetDataFromSysmonPfm(specs);
		}

		internal Caltetix.SystemMonitor.Performance.PerformanceIndicator[] EnumeratePerformanceIndicator(SysmonEndPoint endPoint) {
			LogOnToSysmon(endPoint);
			return Client.EnumeratePerformanceIndicator(endPoint.ManagerName);
		}

		internal void LogOnToSysmon(SysmonEndPoint endPoint) {
			if (IsLoggedOn) {
				return;
			}
			// Uses the end point's manager name and port with the fixed internal account.
			Client.LogOnSysmonPfm(endPoint.ManagerName, SysmonUser, SysmonPassword, endPoint.PortNo);
			IsLoggedOn = true;
		}

		public ZenvoNor.WebConnector.Models.Responses.v20110902.PerformanceDataList ConvertPerformanceData(String host, Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] series) {
			var datalist = new ZenvoNor.WebConnector.Models.Responses.v20110902.PerformanceDataList {
				Performances = new ZenvoNor.WebConnector.Models.Responses.v20110902.PerformanceDatum()
			};
			// One response entry per series, with Timestamps and Datum filled in step so their
			// indexes line up.
			foreach (var s in series) {
				var performance = new ZenvoNor.WebConnector.Models.Responses.v20110902.PerformanceData {
					Datum = new ZenvoNor.WebConnector.Models.Base.DoubleCollection(),
					Timestamps = new ZenvoNor.WebConnector.Models.Base.StringCollection()
				};
				performance.Host = host;
				performance.Indicator = s.Indicator;
				performance.Statistic = s.Statistic.ToString();
				foreach (var d in s.DataList) {
					// 出力時刻はUTCで出力する
					performance.Timestamps.Add(d.Time.TreatUnspecifiedAsUtc().ToRfc3339String());
					performance.Datum.Add(d.Value);
				}
				datalist.Performances.Add(performance);
			}
			return datalist;
		}

		public string MakeSysmonNodePath(SysmonEndPoint endPoint, ServerDefinition host) {
			var hostLogic  = LogicFactory.Get<IHostLogic>();
			var groupLogic = LogicFactory.Get<IGroupLogic>();

			using (var session = Cmdb.Default.GetTransaction()) {
				var group = groupLogic.GetServerGroup(session, host.RunningGroupId);
				Guid groupId;
				// For a container group, the parent group is used to build the host path.
				if (group.SubType == ServerGroupSubType.Container) {
					groupId = group.ParentGroupId;
				} else {
					groupId = group.Identifier;
				}

				var path = hostLogic.GetHostFullPath(session, groupId, host.HostName);

				// Slashes in the path become backslashes, after "Server:" and the manager name;
				// manager "mon1" with path "/g/h" gives "Server:mon1\g\h".
				return "Server:" + endPoint.ManagerName + path.MapSlashToBackSlash();
			}
		}
	}

}
