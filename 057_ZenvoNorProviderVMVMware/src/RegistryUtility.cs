/*
 * Reads provider settings from a fixed HKEY_LOCAL_MACHINE subkey and returns a caller-supplied
 * default whenever the key or value is missing or holds an unexpected type. Each static TryGet
 * helper builds a RegistryUtility for that path and goes through GetRegistryValue. Every property
 * getter therefore reopens the registry on each access and caches nothing, so an edited value is
 * seen on the next read. Boolean settings are DWORDs in which any non-zero value means true.
 * TryGetVersion is a separate helper that splits a dotted version string into three integers.
 */
using Microsoft.Win32;

namespace ZenvoNor.Provider.VM.VMware
{
	public class RegistryUtility
	{
		/// <summary>
		/// Subkey path under HKEY_LOCAL_MACHINE, opened afresh on every read.
		/// </summary>
		private string registryPath;

		public RegistryUtility(string registryPath)
		{
			this.registryPath = registryPath;
		}

		public object GetRegistryValue(string key, object defaultValue)
		{
			// Starts as the default so that a failed read falls through to it. OpenSubKey yields
			// null for an absent path, GetValue on that null throws inside the try, and the empty
			// catch leaves result unchanged; using accepts a null key.
			object result = defaultValue;
			using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(registryPath))
			{
				try
				{
					result = subKey.GetValue(key, defaultValue);
				}
				catch
				{

				}
				
			}
			return result;
		}

		internal static readonly string VMware_REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\Provider\VM\VMware";

		internal static string TryGetRegistryValue(string key, string value)
		{
			RegistryUtility reg = new RegistryUtility(VMware_REGISTRY_PATH);
			try
			{
				// The string cast throws for a non-string stored value, such as a DWORD, and the
				// caller's default is returned instead.
				return ((string)reg.GetRegistryValue(key, value));
			}
			catch { }
			return value;
		}

		internal static int TryGetDword(string key, int value = 0)
		{
			RegistryUtility reg = new RegistryUtility(VMware_REGISTRY_PATH);
			try
			{
				// The unboxing cast succeeds only for a value stored as a 32-bit REG_DWORD; a
				// string or QWORD value throws and the default is returned.
				return ((int)reg.GetRegistryValue(key, value));
			}
			catch { }
			return value;
		}

		/// <summary>
		/// The AutoLogonSetting registry value: never log on, always log on; any other value lets
		/// the guest OS decide.
		/// </summary>
		internal enum AutologonSetting
		{
			AUTOLOGON_NON = 0,
			AUTOLOGON_REQUIRED = 1,
		}

		internal static string TryGetSz(string key, string value)
		{
			RegistryUtility reg = new RegistryUtility(VMware_REGISTRY_PATH);
			try
			{
				return ((string)reg.GetRegistryValue(key, value));
			}
			catch { }
			return value;
		}

		/// <summary>
		/// Each missing or unparsable component becomes 0, so "6.7" gives major 6, minor 7, patch
		/// 0, and "6.x.1" gives 6, 0, 1. The version argument must not be null.
		/// </summary>
		internal static void TryGetVersion(string version, out int major, out int minor, out int patch)
		{
			string[] s = version.Split('.');
			if (s.Length < 3)
			{
				patch = 0;
			}
			else
			{
				patch = TryIntParse(s[2]);
			}
			if (s.Length < 2)
			{
				minor = 0;
			}
			else
			{
				minor = TryIntParse(s[1]);
			}
			if (s.Length < 1)
			{
				major = 0;
			}
			else
			{
				major = TryIntParse(s[0]);
			}
		}

		/// <summary>
		/// Null, empty, non-numeric and out-of-range text all collapse to 0, so a real zero cannot
		/// be told apart from a bad component.
		/// </summary>
		private static int TryIntParse(string value)
		{
			try
			{
				return int.Parse(value);
			}
			catch { }
			return 0;
		}

		internal static bool EnableCollectFile
		{
			get
			{
				// A missing value defaults to enabled (1), and any non-zero DWORD enables the
				// setting.
				return TryGetDword("EnableCollectFile", 1) != 0;
			}
		}

		internal static string RdmMappingDatastoreTagName
		{
			get
			{
				return TryGetSz("RdmMappingDatastoreTagName", ":rdmmap");
			}
		}

		internal static bool EnableTaltanorSysprepPreboot
		{
			get
			{
				return TryGetDword("EnableTaltanorSysprepPreboot", 0) != 0;
			}
		}

		internal static string EnableTaltanorSysprepPrebootTrigger
		{
			get
			{
				return TryGetSz("EnableTaltanorSysprepPrebootTrigger", "NIC");
			}
		}

		internal static bool EnableCheckAllNicAssignedIp
		{
			get
			{
				return TryGetDword("EnableCheckAllNicAssignedIp", 1) != 0;
			}
		}

		internal static string WinCmdExePath
		{
			get
			{
				return TryGetSz("WindowsGuestOsExecPath", @"C:\Windows\System32\cmd.exe");
			}
		}

		internal static string WinCmdArgFormat
		{
			get
			{
				return TryGetSz("WindowsGuestOsArgFormat", @"/C ""{0}{1}{2}""");
			}
		}

		internal static string WinPsArgFormat
		{
			get
			{
				return TryGetSz("WindowsGuestOsPsArgFormat", @"/C ""powershell -ExecutionPolicy RemoteSigned -File ""{0}""{1}{2}""");
			}
		}

		internal static string LinuxBashExePath
		{
			get
			{
				return TryGetSz("LinuxGuestOsExecPath", @"/bin/bash");
			}
		}

		internal static string LinuxBashArgFormat
		{
			get
			{
				return TryGetSz("LinuxGuestOsArgFormat", @"{0}{1}{2}");
			}
		}

		internal static string WindowsOsEncoding
		{
			get
			{
				// Defaults are computed at read time from the host process: here the system
				// default encoding's web name, and for CurrentCulture the current culture name.
				return TryGetSz("WindowsOsEncoding", System.Text.Encoding.Default.WebName);
			}
		}

		internal static string LinuxOsEncoding
		{
			get
			{
				return TryGetSz("LinuxOsWncoding", "utf-8");
			}
		}


		internal static int ScriptOutputLogLevel
		{
			get
			{
				return TryGetDword("ScriptOutputLogLevel", 2);
			}
		}

		internal static int LogOutputNumberOfCharacters
		{
			get
			{
				return TryGetDword("LogOutputNumberOfCharacters", 70);
			}
		}

		internal static int MaxScriptOutputBytes
		{
			get
			{
				// The default, 1048576 bytes, is 1 MiB.
				return TryGetDword("MaxScriptOutputBytes", 1048576);
			}
		}

		internal static string WaitForServiceStartedScript
		{
			get
			{
				return TryGetSz("WaitForServiceStartedScript", "WaitForServiceStarted.ps1");
			}
		}

		internal static string WaitForDaemonStartedScript
		{
			get
			{
				return TryGetSz("WaitForDaemonStartedScript", "WaitForDaemonStarted.sh");
			}
		}

		internal static string CollectServiceScript
		{
			get
			{
				return TryGetSz("CollectServiceScript", "CollectService.ps1");
			}
		}

		internal static string CollectDaemonScript
		{
			get
			{
				return TryGetSz("CollectDaemonScript", "CollectDaemon.sh");
			}
		}

		internal static bool EnableCollectService
		{
			get
			{
				return TryGetDword("EnableCollectService", 1) != 0;
			}
		}

		internal static bool EnableWarningOnErrorCollectService
		{
			get
			{
				return TryGetDword("EnableWarningOnErrorCollectService", 0) != 0;
			}
		}

		internal static string WindowsScriptCacheDirectory
		{
			get
			{
				// The default holds an environment-variable reference that this getter returns
				// verbatim, without expanding it.
				return TryGetSz("WindowsScriptCacheDirectory", @"%ALLUSERSPROFILE%\CALTETIX\PVM\script\_cache");
			}
		}

		internal static string LinuxScriptCacheDirectory
		{
			get
			{
				return TryGetSz("LinuxScriptCacheDirectory", @"${HOME}/.pvm/script/_cache");
			}
		}

		internal static string CurrentCulture
		{
			get
			{
				return TryGetSz("CurrentCulture", System.Globalization.CultureInfo.CurrentCulture.Name);
			}
		}

		internal static int TaskCacheLeaseTime
		{
			get
			{
				return TryGetDword("TaskCacheLeaseTime", 10);
			}
		}

		internal static bool EnableCollectSoftware
		{
			get
			{
				return TryGetDword("EnableCollectSoftware", 1) != 0;
			}
		}

		internal static string ConsolePreference
		{
			get
			{
				return TryGetSz("ConsolePreference", "webmks");
			}
		}

		internal static bool EnableReflectDnsSearch
		{
			get
			{
				return TryGetDword("EnableReflectDnsSearch", 1) != 0;
			}
		}
	}
}
