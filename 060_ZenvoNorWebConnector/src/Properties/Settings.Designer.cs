namespace ZenvoNor.WebConnector.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool IncludeStackTrace
		{
			get
			{
				return ((bool)(this["IncludeStackTrace"]));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("10")]
		public int MaxNICNumber
		{
			get
			{
				return ((int)(this["MaxNICNumber"]));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("00:01:00")]
		public global::System.TimeSpan UploadProgressInterval
		{
			get
			{
				return ((global::System.TimeSpan)(this["UploadProgressInterval"]));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("00:01:00")]
		public global::System.TimeSpan DownloadProgressInterval
		{
			get
			{
				return ((global::System.TimeSpan)(this["DownloadProgressInterval"]));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("4194304")]
		public long MaxOVFFileSize
		{
			get
			{
				return ((long)(this["MaxOVFFileSize"]));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool EnableDebugDump
		{
			get
			{
				return ((bool)(this["EnableDebugDump"]));
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string DefaultAPIVersion
		{
			get
			{
				return ((string)(this["DefaultAPIVersion"]));
			}
		}
	}
}
