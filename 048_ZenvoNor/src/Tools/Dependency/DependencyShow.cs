/*
 * Prints the server dependencies of one dependency setting as CSV with SourceHost and
 * DestinationHost columns. The setting is named by an optional single parameter. When it is
 * omitted, GetDependencySetting falls back to the only existing setting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Dependency
{
	[Command("dependency show", Help = "COMMANDDependencyShow", Description = "TargetDependencyShow")]
	[Command("show dependency", Alias = "dependency show")]
	[Command("ls dependency", Alias = "dependency show")]
	internal class DependencyShow : DependencyCommandBase
	{
		private const string headerSource = "SourceHost";
		private const string headerDestination = "DestinationHost";
		/// <summary>
		/// The list order sets the column order, and its entries are also the keys filled into the
		/// row dictionary below.
		/// </summary>
		private List<string> headerList =
			new List<string>(new string[] { headerSource, headerDestination });

		private string dependencyName;

		protected override bool ParseParams(string[] args)
		{
			if (this.CommandParams.Length > 1)
			{
				base.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
				return false;
			}

			if (this.CommandParams.Length == 1)
			{
				this.dependencyName = this.CommandParams[0];
			}

			return true;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			DependencySetting dependencySetting = base.GetDependencySetting(this.dependencyName);

			List<ServerDependency> dependencyList = new List<ServerDependency>(
				Context.Instance.Proxy.EnumerateServerDependency(dependencySetting.Identifier));

			ShowUtility.ShowFormatHeader(this.headerList);

			Dictionary<string, string> result = new Dictionary<string, string>();

			// The row dictionary is reused and both keys are overwritten for each dependency. An
			// empty setting prints only the header.
			foreach (ServerDependency dependency in dependencyList)
			{
				result[headerSource] = dependency.SourcePath;
				result[headerDestination] = dependency.DestinationPath;
				ShowUtility.ShowCSVFormatData(result, this.headerList);
			}

			Logger.CompleteMessage();
			return null;
		}
	}
}
