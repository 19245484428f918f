/*
 * Adds resources to one general server group named by a path. ParseParams stores the single
 * positional path. Invoke converts forward slashes to backslashes, looks the group up in the group
 * view, and checks that it exists and is of General type. It then calls AssignResource on the
 * group's identifier with empty Guids for the other identifiers and returns the proxy's result
 * string.
 */
using System;
using System.Globalization;

using ZenvoNor.Tools.Control;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.Group {
	/*
	 * @file		ScaleOut.cs
	 * @brief		グループサーバ追加コマンド定義クラス
	 * History		2011/03/23　新規作成
	 */
	[CommandConstants(
		MinParamNumber = 1, MaxParamNumber = 1,
		PollingInterval = 5000)]
	[Command("scale out",				// コマンド名
		Alias = "scaleout")]				// Alias指定
	[Command("scaleout",				// コマンド名
		Help = "COMMANDScaleOut",		// 対象名
		Description = "TargetScaleOut")]		// ヘルプドキュメント存在フォルダ名
	internal class ScaleOut : CommandBase {

		private string serverGroupPath = string.Empty;

		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <param name="args">パラメータ全体</param>
		/// <returns>true: パラメータ正常, false: パラメータ異常</returns>
		protected override bool ParseParams(string[] args) {
			// An empty path is reported with the parameter-count message, not a separate format
			// error.
			this.serverGroupPath = this.CommandParams[0];

			// サーバーグループIDが指定されていない場合はエラー
			if (string.IsNullOrEmpty(this.serverGroupPath)) {
				// パラメータ異常
				this.ParameterCheckErrorString = Resource.ParameterNumberError;
				return false;
			}

			// パラメータ正常
			return true;
		}

		/// <summary>
		/// コマンド実行（本体）
		/// </summary>
		/// <returns>エラー情報（null-正常終了）</returns>
		protected override string Invoke() {
			// A path such as "a/b/c" is looked up as "a\b\c"; error messages still show the path
			// as the user typed it.
			string serverGroupPath = this.serverGroupPath.Replace('/', '\\');

			ServerGroup serverGroup = Context.Instance.Proxy.QueryGroupByPath(ViewType.GroupView, serverGroupPath);

			if (serverGroup == null) {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Group", this.serverGroupPath));
			}

			// Only General groups can be scaled out; any other group type throws before the proxy
			// is asked to assign resources.
			if (serverGroup.Type != ServerGroupType.General) {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", serverGroup.Type));
			}

			// 指定したグループのリソースのみスケールアウトを実行する。
			return Context.Instance.Proxy.AssignResource(serverGroup.Identifier, Guid.Empty, Guid.Empty, true, Guid.Empty, true);
		}
	}
}
