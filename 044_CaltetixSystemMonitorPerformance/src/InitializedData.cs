/*
 * Holds the service's startup tuning values: timeouts, worker counts, regexes and nested SDK and
 * resource-release settings, with defaults set in the constructor. InitializedDataFactory writes
 * and reads them through SettingFile and registers the three nested setting types as extra types.
 * Every Load overload funnels into Load(string path). That method returns the defaults when the
 * file is missing, empty, fails to load or yields null, so callers receive a default object in
 * those cases instead of an exception or null.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 初期ファイル情報クラス。
	/// </summary>
	[Serializable]
	public class InitializedData
	{
		public bool DBDataConverted;
		public int PortNo;
		/// <summary>
		/// Serialized form of DeletingTimeSpan. The wrapper property is marked XmlIgnore, so this
		/// long is what XML serialization writes.
		/// </summary>
		public long DeletingTimeSpanTicks;
		public float CommandOmitRatio;
		public int SSHTimeout;
		public String PromptString;
		public int EsxGatheringInstanceGetDataTimeout;
		public bool EnableGetDataBySSHOrTelnetForEsx25;
		public int EsxRefreshDatastoreInterval;
		public int EsxDatastoreSummaryDeletingInterval;
		public int EsxRefreshDatastoreTimeout;
		public int EsxiRecoveryMaxDataCollectTimes;
		public int XenApiTimeout;
		public int PerformanceCounterTimeout;
		public int CloseSharedResourcesExecuteTime;
		public int WMIGatherPerformanceTimeout;
		public bool EnableCsvMonitoring;
		public string UseIpAddress;

		/// <summary>
		/// Serialized form of RemovedServerDataSavePeriod, in ticks.
		/// </summary>
		public long RemovedServerDataSavePeriodTicks;
		public bool StackTraceOutToEventLog;
		public bool UseDebugConsole;
		public string DebugLogFileName;

		public bool PerformanceDataTestMode;
		public string PerformanceDataTestFileName;
		public int AllowGatheringErrorNum;
		public int GatheringInstanceWorkers;
		public int GetSpanLimitDays;
		public bool UseVmwareCmd;
		public int AccessErrorSleepInterval;

		public VISdkSetting VISdkSetting;
		public XenSdkSetting XensdkSetting;
		public WinCloseSharedResourcesSetting CSRSetting;
		public int SSHPortNum;
		public bool LinuxFreeMemoryWithBufferCache;
		public string LinuxDiskDeviceNameRegex;
		public bool CollectVMPerfInforFromVMware;
		public int PerfCollectFromPvmExecutingCount;
		public string VirtualNetworkDeviceRegex;
		public string LinuxNetworkDeviceNameRegex;

		public string SysmonHostName;

		public int ScriptOutputUpperLimit;
		public int GetPerformanceCounterTimeout;
		public int LocalScriptExecuteTimeout;
		public String Encryption;
		public int OutputExceededDataCount;
		public int LunMonitorScriptExecuteTimeout;
		public int PerfCollectFromLocalScriptExecutingCount;
		public string ReadjustSummaryDataScope;
		public int ReadjustTime;
		public string ScriptInputDatetimeFormat;
		public int VimServiceTimeout;
		public int DaysOfUseOneHourData;
		public int DBServiceWaitTime;
		public string ScriptParameterMatchRegex;
		public string ScriptDateTimeFormat;
		public int SCMTimeout;
		public int PerfDataDeleteRows;
		public int SqlCmdTimeout;
		public int LogOutputUpperLimit;
		public int LogCompressTimeout;

		/// <summary>
		/// Wraps the ticks field, and each get builds a new TimeSpan. For example, the default 10
		/// minutes is stored as 6,000,000,000 ticks.
		/// </summary>
		[XmlIgnore]
		public TimeSpan DeletingTimeSpan
		{
			set{this.DeletingTimeSpanTicks = value.Ticks;}
			get{return new TimeSpan(this.DeletingTimeSpanTicks);}
		}

		[XmlIgnore]
		public TimeSpan RemovedServerDataSavePeriod
		{
			set{this.RemovedServerDataSavePeriodTicks = value.Ticks;}
			get{return new TimeSpan(this.RemovedServerDataSavePeriodTicks);}
		}

		public InitializedData()
		{
			this.DBDataConverted = true;
			this.PortNo = 26200;
			// 10 * TicksPerMinute is a 10-minute span. It is set through the wrapper, so only
			// DeletingTimeSpanTicks is actually assigned.
			this.DeletingTimeSpan = new TimeSpan(10 * TimeSpan.TicksPerMinute);
			this.SSHTimeout = 30;						//Data Type：Integer　※Default
			this.PromptString = "SYSMONPROMPT";
			this.EnableGetDataBySSHOrTelnetForEsx25 = false;
			this.EsxGatheringInstanceGetDataTimeout = 120000;
			// 30 * 60 * 1000 evaluates to 1,800,000; DBServiceWaitTime uses the same product.
			this.EsxRefreshDatastoreInterval = 30 * 60 * 1000;
			this.EsxRefreshDatastoreTimeout = 120000;
			this.EsxDatastoreSummaryDeletingInterval = 24;
			this.XenApiTimeout = 120000;
			this.PerformanceCounterTimeout = 180000;
			this.CloseSharedResourcesExecuteTime = 50;
			this.WMIGatherPerformanceTimeout = 180000;              //Data Type：Integer　※Default
			this.EnableCsvMonitoring = true;
			// UseIpAddress is a string field, so it gets Boolean.FalseString, the text "False",
			// rather than a bool.
			this.UseIpAddress = Boolean.FalseString;
			this.CommandOmitRatio = 0.2f;
			this.RemovedServerDataSavePeriod = new TimeSpan(30, 0, 0, 0);	// 30日
			this.StackTraceOutToEventLog = false;
			this.UseDebugConsole = false;
			this.DebugLogFileName = "rm_service.log";
			this.PerformanceDataTestMode = false;
			this.PerformanceDataTestFileName = "rm_testpfmdata.xml";
			this.AllowGatheringErrorNum = 2;
			this.GatheringInstanceWorkers = 32;
			this.GetSpanLimitDays = 300;
			this.UseVmwareCmd = false;
			this.AccessErrorSleepInterval = 1;

			// Nested settings take their own constructor defaults. Their types are the ones
			// registered in the factory's ExtraType list.
			this.VISdkSetting = new VISdkSetting();
			this.XensdkSetting = new XenSdkSetting();
			this.SSHPortNum = 22;
			this.CSRSetting = new WinCloseSharedResourcesSetting();
			this.LinuxFreeMemoryWithBufferCache = true;
			// The pattern is unanchored, so it matches inside longer names: "sda1" matches through
			// its "sda" part.
			this.LinuxDiskDeviceNameRegex = @"(?:hd|sd|xvd|dd|vd)[a-z]+";
			this.CollectVMPerfInforFromVMware = true;
			this.PerfCollectFromPvmExecutingCount = 3;
			this.VirtualNetworkDeviceRegex = @".*loopback.*|.*6to4.*|.*isatap.*|.*tunnel.*|.*pseudo.*";
			this.LinuxNetworkDeviceNameRegex = @"(^eth\d+)|(^em\d+)|(^p\d+p\d+)|(^en)|(^wl)|(^ww)";
			this.SysmonHostName = string.Empty;
			this.ScriptOutputUpperLimit = 256;
			this.GetPerformanceCounterTimeout = 40000;
			this.DBServiceWaitTime = 30 * 60 * 1000;
			this.LocalScriptExecuteTimeout = 30;
			this.Encryption = "RC2";
			this.OutputExceededDataCount = 1;
			// Each doubled quote in the verbatim string is one quote character. The first
			// alternative matches key=" followed by text up to, but not including, the closing
			// quote, with \" allowed inside. The second matches key=token with no spaces.
			this.ScriptParameterMatchRegex = @"([^ ]+\s*=\s*(\"")((\\\"")|[^\""])*)|([^ ]+\s*=\s*[^\""][^ ]*)";
			this.ScriptDateTimeFormat = "";
			this.LunMonitorScriptExecuteTimeout = 60;
			this.PerfCollectFromLocalScriptExecutingCount = 2;
			this.ReadjustSummaryDataScope = "Auto";
			this.ReadjustTime = 5;
			this.ScriptInputDatetimeFormat = string.Empty;
			this.VimServiceTimeout = 0;
			this.EsxiRecoveryMaxDataCollectTimes = 1;
			this.DaysOfUseOneHourData = 2;
			this.SCMTimeout = 90;
			this.PerfDataDeleteRows = 1000000;
			this.SqlCmdTimeout = 100;
			this.LogOutputUpperLimit = 800000;
			this.LogCompressTimeout = 30000;
		}
	}

	/// <summary>
	/// RM設定ファイルの内容を読み取るためのクラス
	/// </summary>
	public class InitializedDataFactory
	{
		private Type[] ExtraType;
		private Type Type;

		public InitializedDataFactory()
		{
			// These are the types of the three nested setting fields, given to SettingFile
			// alongside the root type.
			this.ExtraType = new Type[] { typeof(VISdkSetting), typeof(XenSdkSetting), typeof(WinCloseSharedResourcesSetting) } ;
			this.Type = typeof(InitializedData);
		}

		//ファイルオーバーロード　初期化データファイル
		public void Save(InitializedData data)
		{
			Save(data, Application.StartupPath + @"\" + "rm_service_init.xml");
		}

		/// <summary>
		/// Unlike CommonSettingFactory.Save, this method does not catch, so exceptions from
		/// SettingFile.Save reach the caller.
		/// </summary>
		public void Save(InitializedData data, string path)
		{
			if (path == null)
			{
				path = Application.StartupPath + @"\" + "rm_service_init.xml";
			}

			SettingFile sfl = new SettingFile(path, this.Type, this.ExtraType);
			sfl.Save(data);
		}
		//初期化データファイルの読み込み
		public InitializedData Load()
		{
			return Load(Application.StartupPath, "rm_service_init.xml");
		}

		/// <summary>
		/// Joins the folder and file name with a backslash: C:\App and rm_service_init.xml give
		/// C:\App\rm_service_init.xml. A null path means the startup folder.
		/// </summary>
		public InitializedData Load(string path, string fileName)
		{
			if (path == null)
			{
				path = Application.StartupPath;
			}
			path = path + "\\" + fileName;
			return (Load(path));
		}

		public InitializedData Load(string path)
		{
			if (path == null)
			{
				path = Application.StartupPath + "\\" + "rm_service_init.xml";
			}

			// A missing or zero-length file returns defaults before SettingFile is touched.
			FileInfo info = new FileInfo(path);
			if (!info.Exists || info.Length == 0)
			{
				return new InitializedData();
			}

			SettingFile sfl = new SettingFile(path, this.Type, this.ExtraType);
			InitializedData data = null;

			// Any load exception is discarded and, like a null result, replaced by defaults below.
			try
			{
				data = (InitializedData)sfl.Load();
			}
			catch
			{
			}

			if (data == null)
			{
				return new InitializedData();
			}

			return data;
		}
	}




}
