/*
 * Prints every dependency setting as one CSV row with Name, Enabled, Auto and Weak columns. Each
 * flag column shows the four operations as a four-character string. A letter marks an operation
 * that is on and a dash marks one that is off, in the order startup, shutdown, reboot, evacuate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Dependency
{
	[Command("dependency show-setting", Help = "COMMANDDependencyShowSetting", Description = "TargetDependencyShowSetting")]
	[Command("show dependency-setting", Alias = "dependency show-setting")]
	[CommandConstants(MinParamNumber = 0, MaxParamNumber = 0)]
	internal class DependencyShowSetting : DependencyCommandBase
	{
		private const string headerName = "Name";
		private const string headerEnabled = "Enabled";
		private const string headerAuto = "Auto";
		private const string headerWeak = "Weak";

		private List<string> headerList =
			new List<string>(new string[] { headerName, headerEnabled, headerAuto, headerWeak });

		protected override bool ParseParams(string[] args)
		{
			// The command takes no positional parameters, and any given parameter is an error.
			if (this.CommandParams.Length == 0)
			{
				return true;
			}

			base.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
			return false;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			List<DependencySetting> settings = new List<DependencySetting>(
				Context.Instance.Proxy.EnumerateDependencySetting());

			ShowUtility.ShowFormatHeader(this.headerList);

			Dictionary<string, string> result = new Dictionary<string, string>();

			foreach (DependencySetting setting in settings)
			{
				result[headerName] = setting.Name;
				result[headerEnabled] = this.GetOptionFlagString(setting.Enabled);
				result[headerAuto] = this.GetOptionFlagString(setting.AutoDependency);
				result[headerWeak] = this.GetOptionFlagString(setting.WeakDependency);
				ShowUtility.ShowCSVFormatData(result, this.headerList);
			}

			Logger.CompleteMessage();
			return null;
		}

		/// <summary>
		/// For example, a flag set containing Startup and Reboot but not Shutdown or Evacuate is
		/// shown as "u-r-".
		/// </summary>
		private string GetOptionFlagString(DependencyOperationType flag)
		{
			return string.Format("{0}{1}{2}{3}",
				this.IsFlagOn(flag, DependencyOperationType.Startup) ? "u" : "-",
				this.IsFlagOn(flag, DependencyOperationType.Shutdown) ? "d" : "-",
				this.IsFlagOn(flag, DependencyOperationType.Reboot) ? "r" : "-",
				this.IsFlagOn(flag, DependencyOperationType.Evacuate) ? "e" : "-");
		}

		private bool IsFlagOn(DependencyOperationType flag, DependencyOperationType type)
		{
			// True only when every bit of the tested type is set in the flag set.
			return (flag & type) == type;
		}
	}
}
