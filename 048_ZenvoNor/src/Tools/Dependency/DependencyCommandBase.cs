/*
 * Shared base for the dependency commands. It provides GetDependencySetting, which fetches all
 * dependency settings and returns either the one whose name matches or, when no name is given, the
 * single setting that exists. Every other outcome throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Dependency
{
	internal abstract class DependencyCommandBase : CommandBase
	{
		protected const string paramDependencyName = "DependencyName";

		/// <summary>
		/// 関連ルール設定を取得する
		/// </summary>
		/// <param name="dependencyName">関連ルール設定名
		/// 関連ルール設定名が未指定の場合、関連ルール設定が唯一であるなら、その情報を返す</param>
		/// <returns>関連ルール設定。存在しない場合は例外。</returns>
		protected DependencySetting GetDependencySetting(string dependencyName)
		{
			List<DependencySetting> settings = new List<DependencySetting>(
				Context.Instance.Proxy.EnumerateDependencySetting());

			if (string.IsNullOrEmpty(dependencyName))
			{
				// With no name given, zero settings and several settings both fail, because no
				// single setting can be chosen.
				if (settings.Count == 1)
				{
					return settings[0];
				}
				else
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, DependencyCommandBase.paramDependencyName));
				}
			}

			foreach (DependencySetting setting in settings)
			{
				// The comparison is exact and case-sensitive, and the first setting with that name
				// is returned.
				if (setting.Name == dependencyName)
				{
					return setting;
				}
			}

			throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, DependencyCommandBase.paramDependencyName, dependencyName));
		}
	}
}
