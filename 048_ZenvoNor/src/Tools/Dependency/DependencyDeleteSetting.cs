/*
 * Deletes one dependency setting. The setting is found by name through GetDependencySetting, and
 * its Identifier is passed to DeleteDependencySetting.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Dependency
{
	[Command("dependency delete-setting", Help = "COMMANDDependencyDeleteSetting", Description = "TargetDependencyDeleteSetting")]
	[Command("delete dependency-setting", Alias = "dependency delete-setting")]
	[CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
	internal class DependencyDeleteSetting : DependencyCommandBase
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

			DependencySetting dependencySetting = base.GetDependencySetting(this.dependencyName);
			// An unknown name throws inside GetDependencySetting, so the delete call is never
			// reached.
			Context.Instance.Proxy.DeleteDependencySetting(new Guid[1] { dependencySetting.Identifier });

			Logger.CompleteMessage();
			return null;
		}
	}
}
