/*
 * Handles "vmop show-position", which looks up a group by path in the group view. Without -key it
 * lists the keywords stored for that group; with -key it lists each source host and the target
 * host recorded under that keyword, as CSV rows under a header. ParseParams stores the keyword,
 * and Invoke resolves the group and chooses which list to print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM {
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// 起動位置を確認を行います
    /// </summary>
    [Command("vmop show-position", Help = "COMMANDShowHomePosition", Description = "TargetShowHomePosition")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 3, Options = new string[] { CommandConstants.KEY })]
    public class ShowHomePosition : CommandBase {

        // Null unless -key is given. A non-null value makes Invoke print positions instead of
        // keywords.
        private string keyword;


        /// <summary>
        /// 引数を解析します
        /// </summary>
        /// <param name="args">引数</param>
        /// <returns>正常に解析できた場合はtrue、それ以外の場合はfalse</returns>
        protected override bool ParseParams(string[] args) {

            // Exactly one positional argument, the group path, is accepted. This is narrower than
            // the 1 to 3 range declared in the attribute.
            if (CommandParams.Length != 1) {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            if (OptionParamTable.ContainsKey(CommandConstants.KEY)) {
                if (OptionParamTable[CommandConstants.KEY].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandConstants.KEY);
                    return false;
                }
                keyword = OptionParamTable[CommandConstants.KEY][0];
            }

            return true;
        }

        /// <summary>
        /// コマンド処理を実行します
        /// </summary>
        /// <returns>コマンド実行結果メッセージ</returns>
        protected override string Invoke() {

            Guid groupId;

            // Slashes become backslashes before matching the group view nodes. For example, "a/b"
            // becomes "a\b".
            string groupPath = CommandParams[0].Replace('/', '\\');

            TreeNodeItem[] list = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
            TreeNodeItem item = Util.VmOperationUtility.SelectGroupNode(list, groupPath);
            groupId = item.Guid;
            if (keyword != null) {
                OutputList(groupId);
            } else {
                OutputKeys(groupId);
            }
            return null;
        }

        /// <summary>
        /// 指定グループのキーワードのリストを表示します
        /// </summary>
        /// <param name="groupId">グループID</param>
        private void OutputKeys(Guid groupId) {
            List<string> headers = new List<string>(new string[] { "Keyword" });
            Dictionary<string, string> outData = new Dictionary<string, string>();
            // One row is printed per keyword, reusing one dictionary whose single column is
            // overwritten each time. The header is printed even when there are no keywords.
            string[] keys = Context.Instance.Proxy.ShowHomePositionKeys(groupId);
            ShowUtility.ShowFormatHeader(headers);
            foreach (string key in keys) {
                outData["Keyword"] = key;
                ShowUtility.ShowCSVFormatData(outData, headers);
            }
        }

        /// <summary>
        /// 指定グループ・キーワードの起動位置のリストを表示します
        /// </summary>
        /// <param name="groupId">グループID</param>
        private void OutputList(Guid groupId) {
            List<string> headers = new List<string>(new string[] { "SourceHost", "TargetHost" });
            Dictionary<string, string> outData = new Dictionary<string, string>();
            Dictionary<ServerDefinition, ServerDefinition> positions =
                Context.Instance.Proxy.ShowHomePosition(groupId, keyword);
            // An empty position list is an error naming the keyword. OutputKeys, by contrast,
            // prints just a header when it finds nothing.
            if (positions.Count == 0) {
                throw new ArgumentException(String.Format(Resource.NotFound, "Keyword", keyword));
            }
            ShowUtility.ShowFormatHeader(headers);
            foreach (ServerDefinition sourceDef in positions.Keys) {
                ServerDefinition targetDef = positions[sourceDef];
                // A null server definition on either side is shown as "<INVALID>" instead of a
                // host name.
                outData["SourceHost"] = sourceDef != null ? sourceDef.HostName : "<INVALID>";
                outData["TargetHost"] = targetDef != null ? targetDef.HostName : "<INVALID>";
                ShowUtility.ShowCSVFormatData(outData, headers);
            }
        }
    }
}
