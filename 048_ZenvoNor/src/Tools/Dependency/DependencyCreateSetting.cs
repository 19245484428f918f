/*
 * Creates a dependency setting with the one given name. The new setting has every operation
 * enabled and both automatic and weak dependency turned off. It is built locally as a
 * DependencySetting and sent to CreateDependencySetting.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Dependency;

namespace ZenvoNor.Tools.Dependency
{
	[Command("create dependency-setting", Alias = "dependency create-setting")]
	[Command("dependency create-setting", Help = "COMMANDDependencyCreateSetting", Description = "TargetDependencyCreateSetting")]
	[CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
	internal class DependencyCreateSetting : DependencyCommandBase
	{
		private string dependencyName;

		protected override bool ParseParams(string[] args)
		{
			if (this.CommandParams.Length != 1)
			{
				base.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
				return false;
			}

			this.dependencyName = this.CommandParams[0];
			return true;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			DependencySetting setting = new DependencySetting();
			setting.Name = this.dependencyName;
			// These are starting values only. DependencyUpdateSetting can change each of the three
			// flag sets later.
			setting.Enabled = DependencyOperationType.All;
			setting.AutoDependency = DependencyOperationType.None;
			setting.WeakDependency = DependencyOperationType.None;

			Context.Instance.Proxy.CreateDependencySetting(setting);

			Logger.CompleteMessage();
			return null;
		}
	}
}
