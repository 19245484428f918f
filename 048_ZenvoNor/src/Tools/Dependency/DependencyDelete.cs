/*
 * Deletes one server dependency, identified by source and destination path, from a dependency
 * setting. The optional first parameter names the setting. Backslashes in the two paths become
 * forward slashes, and the paths are compared in that form against each dependency's SourcePath
 * and DestinationPath. Invoke takes the first dependency matching both paths, ignoring case, and
 * deletes it by Identifier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Dependency
{
	[Command("dependency delete", Help = "COMMANDDependencyDelete", Description = "TargetDependencyDelete")]
	[Command("delete dependency", Alias = "dependency delete")]
	[CommandConstants(MinParamNumber = 2, MaxParamNumber = 3)]
	internal class DependencyDelete : DependencyCommandBase
	{
		private string dependencyName;
		private string sourceName;
		private string destinationName;

		protected override bool ParseParams(string[] args)
		{
			if (this.CommandParams.Length == 2)
			{
				this.sourceName = this.CommandParams[0].Replace("\\", "/");
				this.destinationName = this.CommandParams[1].Replace("\\", "/");
				return true;
			}
			
			if (this.CommandParams.Length == 3)
			{
				this.dependencyName = this.CommandParams[0];
				this.sourceName = this.CommandParams[1].Replace("\\", "/");
				this.destinationName = this.CommandParams[2].Replace("\\", "/");
				return true;
			}

			base.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
			return false;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			DependencySetting dependencySetting = base.GetDependencySetting(this.dependencyName);

			List<ServerDependency> dependencyList = new List<ServerDependency>(
				Context.Instance.Proxy.EnumerateServerDependency(dependencySetting.Identifier));

			// If the setting holds no dependencies, the command returns at this point without an
			// error.
			if (dependencyList.Count <= 0)
			{
				return null;
			}

			ServerDependency server = dependencyList.Find(delegate(ServerDependency dependency)
			{
				return dependency.SourcePath.Equals(this.sourceName, StringComparison.CurrentCultureIgnoreCase)
					&& dependency.DestinationPath.Equals(this.destinationName, StringComparison.CurrentCultureIgnoreCase);
			});

			// When dependencies exist but none matches both paths, a NoMoreData error is raised.
			if (server == null)
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
			}

			// Only the single matched dependency is deleted, even if other entries share the same
			// paths.
			Context.Instance.Proxy.DeleteServerDependency(new Guid[1] { server.Identifier });

			Logger.CompleteMessage();
			return null;
		}
	}
}
