/*
 * Copies a general server group, found by path in the group view, optionally under a new name.
 * ParseParams requires a non-empty source and takes an optional destination name. Invoke turns '/'
 * into '\\' and looks the group up. A failed lookup, a null result, or a type other than General
 * raises ArgumentException. Otherwise it calls CopyGroupWithName when a destination name was given
 * and CopyGroup when it was not.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.Tools.Group
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
	[CommandConstants(MinParamNumber = 1, MaxParamNumber = 2)]
	internal class CopyGroup : CommandBase
	{
		#region private member declaration

		/// <summary>
		/// cultureInfo情報を管理する
		/// </summary>
		private CultureInfo culture = CultureInfo.CurrentCulture;
		/// <summary>
		/// An empty destinationName means no name was given. An empty second parameter also leaves
		/// it empty.
		/// </summary>
		private string sourceName = "";
		private string destinationName = "";
		#endregion

		#region CommandBase抽象メソッドの実装

		protected override bool ParseParams(string[] args)
		{
			if (CommandParams.Length < 1 || CommandParams.Length > 2)
			{
				ParameterCheckErrorString = String.Format(this.culture, Resource.ParameterNumberError);
				return false;
			}
			if (string.IsNullOrEmpty(CommandParams[0]))
			{
				ParameterCheckErrorString = String.Format(this.culture, Resource.NotOmissible, "SourceName");
				return false;
			}
			sourceName = CommandParams[0];

			if (CommandParams.Length == 2 && !string.IsNullOrEmpty(CommandParams[1]))
			{
				destinationName = CommandParams[1];
			}
			
			return true;
		}

		protected override string Invoke()
		{
			ServerGroup group = null;
			try
			{
				// Any exception from the lookup is replaced by a NotFound3 error that names the
				// source path.
				group = Context.Instance.Proxy.QueryGroupByPath(ViewType.GroupView, sourceName.Replace("/", "\\"));
			}
			catch
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound3, sourceName));
			}

			if (group == null)
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound3, sourceName));
			}

			// 一般グループ以外はグループコピーできない。
			if (group.Type != ServerGroupType.General)
			{
				// The error message includes both the source path and the group's actual type.
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.TypeError, sourceName, group.Type));
			}

			// Whether a name was given decides which of the two copy calls is used.
			if (!string.IsNullOrEmpty(destinationName))
			{
				Context.Instance.Proxy.CopyGroupWithName(group.Identifier, destinationName);
			}
			else
			{
				Context.Instance.Proxy.CopyGroup(group.Identifier);
			}

			return null;
		}

		#endregion
	}
}
