using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ZenvoNor.Encrypt;

namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// Static class to hold environment data of iSMCLI common or executing command specific.
	/// </summary>
	internal static class iSMCLIEnvironmentData
	{
		#region Constant member values
		private const string REGISTRY_PATH = @"Software\CALTETIX\PVM\Provider\Storage\SeldaTor";
		private const string KEY_SESSION_RETRY = "Ssh_Net_SessionRetry";
		private const string KEY_COMMAND_RETRY = "Ssh_Net_CommandRetry";
		private const string KEY_RETRY_INTERVAL = "Ssh_Net_RetryInterval";
		private const string KEY_COMMAND_TIMEOUT = "Ssh_Net_CommandTimeout";
		private const string SETTING_FILENAME = "iSMCLISettings.xml";
		#endregion

		#region Environment data of iSMCLI common
		/// <summary>
		/// The number of connection retry for iSMCLI.
		/// </summary>
		public static readonly int SessionRetry = 3;
		/// <summary>
		/// The number of command retry for iSMCLI.
		/// </summary>
		public static readonly int CommandRetry = 3;
		/// <summary>
		/// The value of command retry interval for iSMCLI.
		/// </summary>
		public static readonly int RetryInterval = 3;
		/// <summary>
		/// The value of command timeout for iSMCLI.
		/// </summary>
		public static readonly int CommandTimeout = 180;
		#endregion

		#region Ssh Encode
		private const string UsernameDefault = @"<encoded-default-username>";
		private const string PasswordDefault = @"<encoded-default-password>";

		/// <summary>
		///　ダミーのビューティ端末名（未設定の場合、SSHClient起動に失敗する）
		/// </summary>
		public static readonly string TerminalNameDefault = "dumb";
		private const int ConnectionPortDefault = 22;
		private const int TerminalColumnsDefault = 80;
		private const int TerminalRowsDefault = 24;
		private const int TerminalWidthDefault = 800;
		private const int TerminalHeightDefault = 600;
		private const int TerminalBufferSizeDefault = 1024;
		#endregion

		#region Analysis Regex
		/// <summary>
		/// {0} is a placeholder, so the pattern must be formatted with a value before use.
		/// </summary>
		private const string PromptRegexDefault = @"{0}@.*! *";
		private const string ExitStatusRegexDefault = @"ExitStatus *: *(\d+)";
		private const string iSMview_SerialNumberRegexDefault = @"Serial Number *: *(\S*)";
		private const string iSMview_AvailableRegexDefault = @"IO Load Manager *: *available";
		private const string iSMview_NotavailableRegexDefault = @"IO Load Manager *: *not available";
		private const string iSMview_ContIpSectionRegexDefault =
			@"--- Admin Port Information ---.*\n(?:.*\n)*--- BMC Port Information ---";
		/// <summary>
		/// Lines must end with CRLF; the lazy skip allows other lines between the IPv4 and IPv6
		/// fields of each controller.
		/// </summary>
		private const string iSMview_ContIpRegexDefault =
			@"Cont No.\(h\) *: *(\S*) *\r\nIP Address\(IPv4\) *: *(\S*) *\r\n(?:.*\n)*?IP Address\(IPv6\) *: *(\S*) *\r\n";
		private const string iSMview_FloatingIpRegexDefault =
			@"--- Floating IP Address Information --- *\r\nIP Address\(IPv4\) *: *(\S*) *\r\nIP Address\(IPv6\) *: *(\S*) *\r\n";
		/// <summary>
		/// The eight groups must appear in this order in the output; the limits accept "none" as
		/// well as digits.
		/// </summary>
		private const string iSMiocShow_PoolInfoRegexDefault =
			@"Upper Ctrl Mode *: *(on|off) *\r\n(?:.*\r\n)*Lower Ctrl Mode *: *(on|off) *\r\n(?:.*\r\n)*Total Upper Limit *: *(\d+) *\r\n(?:.*\r\n)*Total Lower Limit *: *(\d+) *\r\n(?:.*\r\n)*Lower Ctrl Threshold\(%\) *: *(\d+) *\r\n(?:.*\r\n)*Lower Ctrl Status *: *([\S ]*) *\r\n(?:.*\r\n)*Default Upper Limit of LD *: *(\d+|none) *\r\n(?:.*\r\n)*Default Lower Limit of LD *: *(\d+|none) *\r\n(?:.*\r\n)*";
		private const string iSMiocShow_VolumeInfoRegexDefault = @"(\S+) *(\d+|none) *(\d+|none) *(on|off) *\r\n";
		#endregion

		private static Dictionary<string, iSMCLISetting> _list;

		/// <summary>
		/// Read settings from Registry and XML.
		/// </summary>
		static iSMCLIEnvironmentData()
		{
			// Load setting for iSMCLI common from registry
			try
			{
				// A missing key leaves every setting at its initializer value;
				// StorageUtility.TryGetValue gets each current value as its fallback.
				using (var RegPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
				{
					if (RegPath != null)
					{
						// Static readonly fields may be passed as out arguments only because this
						// is the static constructor.
						StorageUtility.TryGetValue(RegPath, KEY_SESSION_RETRY, SessionRetry, out SessionRetry);
						StorageUtility.TryGetValue(RegPath, KEY_COMMAND_RETRY, CommandRetry, out CommandRetry);
						StorageUtility.TryGetValue(RegPath, KEY_RETRY_INTERVAL, RetryInterval, out RetryInterval);
						StorageUtility.TryGetValue(RegPath, KEY_COMMAND_TIMEOUT, CommandTimeout, out CommandTimeout);
					}
				}
			}
			catch
			{
			}

			// Load setting for iSMCLI common & each command from XML
			_list = new Dictionary<string, iSMCLISetting>();
			try
			{
				iSMCLISettings iSMCLISettings = null;
				var serializer = new XmlSerializer(typeof(iSMCLISettings));
				using (XmlReader xmlReader = XmlReader.Create(Path.Combine(ZenvoNor.Utility.GetConfDirectoryPath(), SETTING_FILENAME)))
				{
					iSMCLISettings = (iSMCLISettings)serializer.Deserialize(xmlReader);
				}
				// Entries without a hostname are dropped, and a duplicate hostname makes Add
				// throw, which the empty catch swallows, so entries after it are lost.
				foreach (var iSMCLISetting in iSMCLISettings.iSMCLISetting)
				{
					if (!string.IsNullOrEmpty(iSMCLISetting.Hostname))
					{
						_list.Add(iSMCLISetting.Hostname, iSMCLISetting);
					}
				}
			}
			catch
			{
			}
		}
		#region Environment data for SSH.NET library

		/// <summary>
		/// The string of Login name (default for SSH.NET library is the current user.)
		/// </summary>
		public static string GetUsername(string hostname)
		{
			// A setting that is missing or empty falls back to the built-in value, and both values
			// go through the same decoding.
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].Username)
				? Encrypt.EncryptManager.Decode(_list[hostname].Username)
				: Encrypt.EncryptManager.Decode(UsernameDefault));
		}
		/// <summary>
		/// The Login password (default for SSH.NET library is empty.)
		/// </summary>
		public static string GetPassword(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].Password)
				? Encrypt.EncryptManager.Decode(_list[hostname].Password)
				: Encrypt.EncryptManager.Decode(PasswordDefault));
		}
		/// <summary>
		/// The char Encoding name (default for SSH.NET library is ASCII.)
		/// </summary>
		public static System.Text.Encoding GetEncoding(string hostname)
		{
			// The XML value is passed to System.Text.Encoding.GetEncoding as is; the fallback is UTF-8,
			// whatever the summary says about ASCII.
			return (_list.ContainsKey(hostname) && _list[hostname].Encoding != null
				? System.Text.Encoding.GetEncoding(_list[hostname].Encoding.Value)
				: System.Text.Encoding.UTF8);
		}
		/// <summary>
		/// The number of connection port (default for SSH.NET library is 22.)
		/// </summary>
		public static int GetConnectionPort(string hostname)
		{
			return (_list.ContainsKey(hostname) && _list[hostname].ConnectionPort != null
				? _list[hostname].ConnectionPort.Value
				: ConnectionPortDefault);
		}
		/// <summary>
		/// The column number (default for SSH.NET library is 80.)
		/// </summary>
		public static int GetColumns(string hostname)
		{
			return (_list.ContainsKey(hostname) && _list[hostname].Columns != null
				? _list[hostname].Columns.Value
				: TerminalColumnsDefault);
		}
		/// <summary>
		/// The row number (default for SSH.NET library is 24.)
		/// </summary>
		public static int GetRows(string hostname)
		{
			return (_list.ContainsKey(hostname) && _list[hostname].Rows != null
				? _list[hostname].Rows.Value
				: TerminalRowsDefault);
		}
		/// <summary>
		/// The width (default for SSH.NET library is 800.)
		/// </summary>
		public static int GetWidth(string hostname)
		{
			return (_list.ContainsKey(hostname) && _list[hostname].Width != null
				? _list[hostname].Width.Value
				: TerminalWidthDefault);
		}
		/// <summary>
		/// The height (default for SSH.NET library is 600.)
		/// </summary>
		public static int GetHeight(string hostname)
		{
			return (_list.ContainsKey(hostname) && _list[hostname].Height != null
				? _list[hostname].Height.Value
				: TerminalHeightDefault);
		}
		/// <summary>
		/// The buffer size for receive (default for SSH.NET library is 1024.)
		/// </summary>
		public static int GetBufferSize(string hostname)
		{
			return (_list.ContainsKey(hostname) && _list[hostname].BufferSize != null
				? _list[hostname].BufferSize.Value
				: TerminalBufferSizeDefault);
		}
		#endregion

		#region Analysis environment data Specifically to hostname
		/// <summary>
		/// The string of command execution result prompt regular expression.
		/// </summary>
		public static string GetPromptRegex(string hostname)
		{
			// Only an empty value counts as unset here; whitespace or an invalid pattern is used
			// as given and fails when the Regex is built.
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].Prompt)
				? _list[hostname].Prompt
				: PromptRegexDefault);
		}
		/// <summary>
		/// The string of command execution result exit status regular expression.
		/// </summary>
		public static string GetExitStatusRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].ExitStatus)
				? _list[hostname].ExitStatus
				: ExitStatusRegexDefault);
		}
		/// <summary>
		/// The string of iSMview command execution result serial number param regular expression.
		/// </summary>
		public static string GetiSMviewSerialNumberRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMview_SerialNumber)
				? _list[hostname].iSMview_SerialNumber
				: iSMview_SerialNumberRegexDefault);
		}
		/// <summary>
		/// The string of iSMview command execution result available regular expression.
		/// </summary>
		public static string GetiSMviewAvailableRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMview_Available)
				? _list[hostname].iSMview_Available
				: iSMview_AvailableRegexDefault);
		}
		/// <summary>
		/// The string of iSMview command execution result notavailable regular expression.
		/// </summary>
		public static string GetiSMviewNotavailableRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMview_Notavailable)
				? _list[hostname].iSMview_Notavailable
				: iSMview_NotavailableRegexDefault);
		}
		/// <summary>
		/// The string of iSMview command execution result full controller's IP section regular expression.
		/// </summary>
		public static string GetiSMviewContIpSectionRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMview_ContIpSection)
				? _list[hostname].iSMview_ContIpSection
				: iSMview_ContIpSectionRegexDefault);
		}
		/// <summary>
		/// The string of iSMview command execution result each controller's IP regular expression.
		/// </summary>
		public static string GetiSMviewContIpRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMview_ContIp)
				? _list[hostname].iSMview_ContIp
				: iSMview_ContIpRegexDefault);
		}
		/// <summary>
		/// The string of iSMview command execution result floating IP regular expression.
		/// </summary>
		public static string GetiSMviewFloatingIpRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMview_FloatingIp)
				? _list[hostname].iSMview_FloatingIp
				: iSMview_FloatingIpRegexDefault);
		}
		/// <summary>
		/// The string of iSMioc "setlimit/show -pool" command execution result regular expression.
		/// </summary>
		public static string GetiSMiocShowPoolInfoRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMiocShow_PoolInfo)
				? _list[hostname].iSMiocShow_PoolInfo
				: iSMiocShow_PoolInfoRegexDefault);
		}
		/// <summary>
		/// The string of iSMioc "show -volume" command execution result regular expression.
		/// </summary>
		public static string GetiSMiocShowVolumeInfoRegex(string hostname)
		{
			return (_list.ContainsKey(hostname) && !string.IsNullOrEmpty(_list[hostname].iSMiocShow_VolumeInfo)
				? _list[hostname].iSMiocShow_VolumeInfo
				: iSMiocShow_VolumeInfoRegexDefault);
		}
		#endregion
	}
}
