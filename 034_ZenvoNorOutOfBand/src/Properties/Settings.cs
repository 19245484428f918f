namespace ZenvoNor.OutOfBand.Properties
{
	/// <summary>
	/// Application settings of the IPMI/RMCP client (times in seconds unless named otherwise;
	/// port 0 binds any free local port).
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>First local UDP port the RMCP client binds.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int LocalBindPort
		{
			get { return ((int)(this["LocalBindPort"])); }
		}

		/// <summary>Number of further local ports tried when the first is in use.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("100")]
		public int PortRange
		{
			get { return ((int)(this["PortRange"])); }
		}

		/// <summary>Retries when no local port could be bound.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("3")]
		public int SocketBindRetryTime
		{
			get { return ((int)(this["SocketBindRetryTime"])); }
		}

		/// <summary>Wait between bind retries.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public int SocketBindRetryWaitTime
		{
			get { return ((int)(this["SocketBindRetryWaitTime"])); }
		}

		/// <summary>Local UDP port of the RMCP ping monitor.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int LocalRecvPort
		{
			get { return ((int)(this["LocalRecvPort"])); }
		}

		/// <summary>Resends of a session set-up message after a receive timeout.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("2")]
		public int RmcpSendRetryTime
		{
			get { return ((int)(this["RmcpSendRetryTime"])); }
		}

		/// <summary>Receive timeout of session set-up messages.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("5")]
		public int OpenSessionTimeout
		{
			get { return ((int)(this["OpenSessionTimeout"])); }
		}

		/// <summary>Receive timeout of commands.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("10")]
		public int CommandTimeout
		{
			get { return ((int)(this["CommandTimeout"])); }
		}

		/// <summary>Hysteresis margin used when a sensor gives no hysteresis data.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public byte HysteresisMarginForNoData
		{
			get { return ((byte)(this["HysteresisMarginForNoData"])); }
		}

		/// <summary>Decimal digits sensor readings are rounded to.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("3")]
		public int HalfAdjustDigits
		{
			get { return ((int)(this["HalfAdjustDigits"])); }
		}

		/// <summary>Retries of a failed Get SDR.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("3")]
		public int GetSdrRetryTime
		{
			get { return ((int)(this["GetSdrRetryTime"])); }
		}

		/// <summary>Wait between Get SDR retries.</summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public int GetSdrRetryWaitTime
		{
			get { return ((int)(this["GetSdrRetryWaitTime"])); }
		}
	}
}
