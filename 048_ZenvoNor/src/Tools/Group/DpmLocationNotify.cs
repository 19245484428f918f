/*
 * Asks the server to re-read machine location information, either for a single group named by a
 * path or for all groups. ParseParams resolves the optional path to a group Guid and stores it in
 * targetGroupId. Invoke then passes that Guid to the proxy and returns the proxy's string
 * unchanged. When the path is missing, empty or one of the all-groups spellings, targetGroupId
 * stays Guid.Empty, and that is the value sent to the proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Tools.Control;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Group {
    using Utility = ZenvoNor.Tools.Util.Utility;
	/*
	 * @file		DpmLocationNotify.cs
	 * @brief		サーバ位置情報再取得通知ツール
	 * History		2011/03/28　新規作成
	 */
	[Command("notify dpm-location",	// コマンド名
		Alias = "dpm-location notify")]	// Alias指定
	[Command("dpm-location notify",	// コマンド名
		Help = "COMMANDDpmLocationNotify",		// 対象名
		Description = "TargetDpmLocationNotify")]		// ヘルプドキュメント存在フォルダ名
	[CommandConstants(
		MinParamNumber = 1,
		MaxParamNumber = 1,
		Options = new string[] { "-all", })]
	internal class DpmLocationNotify : CommandBase {
		// Guid.Empty is the value sent when no single group is chosen.
		private Guid targetGroupId = Guid.Empty;

		// These spellings select all groups. They are matched exactly and case-sensitively:
		// "operations:/" matches, but "Operations:/" goes on to the path lookup.
		private List<string> allGroupStr = new List<string> { "/", "//", "operations://", "operations:/" };

		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <param name="args">パラメータ全体</param>
		/// <returns>true: パラメータ正常, false: パラメータ異常</returns>
		protected override bool ParseParams(string[] args) {

			// ---------- 第1パラメータのチェック ----------
			if (this.CommandParams.Length > 1) {
				// More than one positional argument is rejected before any lookup takes place.
				this.ParameterCheckErrorString
					= Utility.EditErrorMessage(Resource.ParameterNumberError);
				return false;
			}

			// 全サーバ指定でなければ
			if (this.CommandParams.Length > 0 && !string.IsNullOrEmpty(this.CommandParams[0]) &&
				!allGroupStr.Contains(this.CommandParams[0])) {
				// パラメータ正常(サーバグループIDは未取得)
				int hitCountNum = 0;
				TreeNodeItem targetTreeNodeItem = Utility.GetTargetTreeNodeItem(ViewType.GroupView, this.CommandParams[0], out hitCountNum, true);
				// Both a missing node and a node whose Guid is empty are reported as not found.
				if (targetTreeNodeItem == null || targetTreeNodeItem.Guid == Guid.Empty) {
					this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "Path", this.CommandParams[0]);
					return false;
				}
				// 種別チェック
				if (targetTreeNodeItem.MachineType != MachineType.Unspecified ||
					targetTreeNodeItem.ManagerType != ManagerType.Unspecified ||
					targetTreeNodeItem.PhysicalGroupType != PhysicalGroupType.Unspecified) {
					// A node with any machine, manager or physical-group type set is not a plain
					// group. This case throws instead of returning false, so it is reported as an
					// exception and not through ParameterCheckErrorString.
					throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", this.CommandParams[0]));
				} else {
					targetGroupId = targetTreeNodeItem.Guid;
				}
			}

			// パラメータ正常
			return true;
		}

		/// <summary>
		/// コマンド実行（本体）
		/// </summary>
		/// <returns>エラー情報（null: 正常終了）</returns>
		protected override string Invoke() {
			Logger.StartMessage();

			// ---------- 実APIの呼び出し ----------
			string ret = Context.Instance.Proxy.NotifyMachineLocation(targetGroupId);

			Logger.CompleteMessage();
			// The proxy's string is returned as it is; the summary above treats null as normal
			// completion.
			return ret;
		}
	}
}
