/*
 * Creates one server dependency between a source server and a destination server. Each server is
 * named by a group path followed by its host name. ParseParams accepts either two parameters, or
 * three with the dependency setting name first. Invoke resolves the setting through
 * GetDependencySetting, then resolves each server through GetServerDefinitionByFullPath. That
 * method splits the path, finds the group, searches the group's servers by host name, and throws
 * ArgumentException when the group or host is not found. The resulting ServerDependency is sent
 * alone to CreateServerDependency.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.Dependency
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
	[Command("dependency add", Help = "COMMANDDependencyAdd", Description = "TargetDependencyAdd")]
	[Command("add dependency", Alias = "dependency add")]
	[Command("set dependency", Alias = "dependency add")]
	[Command("dependency set", Alias = "dependency add")]
	[CommandConstants(MinParamNumber = 2, MaxParamNumber = 3)]
	internal class DependencyAdd : DependencyCommandBase
	{
		private string dependencyName;
		private string sourceName;
		private string destinationName;

		protected override bool ParseParams(string[] args)
		{
			if (this.CommandParams.Length == 2)
			{
				// Forward slashes become backslashes, because SplitFullPath splits only on '\\'.
				this.sourceName = this.CommandParams[0].Replace("/","\\");
				this.destinationName = this.CommandParams[1].Replace("/", "\\");
				return true;
			}
			
			if (this.CommandParams.Length == 3)
			{
				// With two parameters, dependencyName stays null, so GetDependencySetting falls
				// back to the only existing setting.
				this.dependencyName = this.CommandParams[0];
				this.sourceName = this.CommandParams[1].Replace("/", "\\");
				this.destinationName = this.CommandParams[2].Replace("/", "\\");
				return true;
			}

			base.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
			return false;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			DependencySetting dependencySetting = base.GetDependencySetting(this.dependencyName);
			// Both servers are resolved before anything is created. A lookup failure for either
			// one throws, and no dependency is sent.
			ServerDefinition source = GetServerDefinitionByFullPath(this.sourceName);
			ServerDefinition destination = GetServerDefinitionByFullPath(this.destinationName);

			ServerDependency dependency = new ServerDependency();
			dependency.DependencySettingId = dependencySetting.Identifier;
			dependency.SourceId = source.Identifier;
			dependency.DestinationId = destination.Identifier;
			Context.Instance.Proxy.CreateServerDependency(new ServerDependency[1] { dependency });

			Logger.CompleteMessage();
			return null;
		}

		/// <summary>
		/// 指定したフルパスからグループとサーバを特定し、サーバ情報を返す
		/// </summary>
		/// <param name="hostFullPath">サーバのフルパス。
		/// パスの区切りは“\”。（“/”は許可しない）</param>
		/// <returns>サーバ情報</returns>
		private ServerDefinition GetServerDefinitionByFullPath(string hostFullPath)
		{
			string hostName = string.Empty;
			string groupPath = string.Empty;

			// フルパスをグループパスとサーバ名に分解
			this.SplitFullPath(hostFullPath, ref groupPath, ref hostName);

			// グループ情報を取得
			ServerGroup grp = this.GetServerGroup(groupPath);
			
			// グループに属するサーバ群を取得
			List<ServerDefinition> definitionList =
				Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(grp.Identifier).ToList();

			// 指定したサーバを検索
			ServerDefinition host = definitionList.Find(delegate(ServerDefinition target)
			{
				// Host names are compared ignoring case under the current culture. Find returns
				// the first matching server in the group.
				return target.HostName.Equals(hostName,
					StringComparison.CurrentCultureIgnoreCase);
			});

			if (host == null) {
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName, grp.Name));
			}
			return host;
		}

		/// <summary>
		/// フルパスをグループパスとサーバ名に分解
		/// </summary>
		/// <param name="hostFullPath">サーバのフルパス。
		/// パスの区切りは“\”。（“/”は許可しない）</param>
		/// <param name="groupFullPath">グループのフルパス</param>
		/// <param name="hostName">サーバ名</param>
		private void SplitFullPath(string hostFullPath, ref string groupFullPath, ref string hostName)
		{
			// For example, "A\\B\\web01" gives the host name "web01". The last backslash is at
			// index 3, so the group path is "A\\B".
			string[] arySplit = hostFullPath.Split('\\');
			if ((arySplit == null) || (arySplit.Length <= 0)) {
				return;
			}

			// フルパスの最終のパスがサーバ名
			hostName = arySplit[arySplit.Length -1];

			// サーバ名を除いた部分をグループパスとする
			int endIndex = hostFullPath.LastIndexOf('\\');
			// If there is no backslash (-1) or the only one is at index 0, groupFullPath keeps the
			// caller's value. For "web01", that leaves the host as "web01" and the group path
			// empty.
			if (endIndex <= 0) {
				return;
			}
			groupFullPath = hostFullPath.Substring(0, endIndex);
		}
		
		/// <summary>
		/// グループ情報の取得
		/// </summary>
		/// <param name="groupPath">グループのフルパス</param>
		/// <returns>グループ情報</returns>
		private ServerGroup GetServerGroup(string groupPath)
		{
			ServerGroup grp = null;
			try {
				// Any exception from the query is replaced by an ArgumentException that names the
				// path, and the original exception is not kept.
				grp = Context.Instance.Proxy.QueryGroupByPath(ViewType.GroupView, groupPath);
			} catch {
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupPath", groupPath));
			}
			return grp;
		}
	}
}
