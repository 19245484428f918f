/*
 * Implements "vmop verify-rule". It resolves one group name to its VM server group node and asks
 * the proxy to verify that group's placement restrictions. It then prints one CSV row per
 * restriction, showing the error type found. Source and target Guids are turned into names through
 * a map built from the group's restriction details, and a Guid missing from that map prints as an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    /// <summary>
    /// vmopの仮想マシン、ホストの配置制約情報を整合性確認する
    /// </summary>
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    [Command("vmop verify-rule", Help = "COMMANDVerifyPlacementRestriction", Description = "TargetVerifyPlacementRestriction")]
    class VerifyPlacementRestrinction : CommandBase
    {
        protected override string Invoke()
        {
            // Slashes become backslashes, so "a/b" and "a\b" name the same group path.
            string groupName = CommandParams[0].Replace('/', '\\');

            TreeNodeItem[] items = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
            TreeNodeItem node = VmOperationUtility.GetModelNode(items, ServerGroupType.VMServer, groupName);
            // The resolved node must be a VM server group; any other group type raises an
            // ArgumentException that names the input.
            if (node.GroupType != ServerGroupType.VMServer)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupName", groupName));
            }
            // The keys of this dictionary are the restrictions that get printed, and the values
            // are their error types. The detail list is fetched only to supply display names.
            Dictionary<PlacementRestriction, RestrictionErrorType> placementDictionary = Context.Instance.Proxy.VerifyPlacementRestriction(node.Guid);
            PlacementRestrictionDetail[] detailCollection = Context.Instance.Proxy.EnumeratePlacementRestrictionDetailByGroupId(node.Guid);

            Dictionary<Guid, string> nameMap = CreateNameMap(detailCollection);

            ShowErrorPlacementRestrictionList(nameMap, placementDictionary);

            return null;
        }

        /// <summary>
        /// エラーを含んだ配置制約情報をコマンドラインに出力する
        /// </summary>
        /// <param name="nameMap">Guid:名称のマップ</param>
        /// <param name="placementDictionary">配置制作情報と配置制約情報のエラーを格納したマップ</param>
        private void ShowErrorPlacementRestrictionList(Dictionary<Guid, string> nameMap, Dictionary<PlacementRestriction, RestrictionErrorType> placementDictionary)
        {
            string[] headers = new string[] { "Source", "Target", "Type", "Priority", "Flag", "ErrorType" };
            // One dictionary is reused for every row, but all six keys are overwritten on each
            // pass, so no value carries over from the previous restriction.
            Dictionary<string, string> vs = new Dictionary<string, string>();
            List<string> header = new List<string>(headers);
            ShowUtility.ShowFormatHeader(header);
            foreach (KeyValuePair<PlacementRestriction, RestrictionErrorType> pair in placementDictionary)
            {
                string source = nameMap.ContainsKey(pair.Key.SourceId) ? nameMap[pair.Key.SourceId] : "";
                string target = nameMap.ContainsKey(pair.Key.TargetId) ? nameMap[pair.Key.TargetId] : "";
                vs[headers[0]] = source;
                vs[headers[1]] = target;
                vs[headers[2]] = pair.Key.Type.ToString();
                vs[headers[3]] = pair.Key.Priority.ToString();
                // The flag goes through the utility's TrimFlag and is printed in lowercase.
                vs[headers[4]] = VmOperationUtility.TrimFlag(pair.Key.Flag).ToString().ToLower();
                vs[headers[5]] = pair.Value.ToString();
                ShowUtility.ShowCSVFormatData(vs, header);
            }
        }

        /// <summary>
        /// 配置制約情報の関連アイテムからGuidと名称のマップを作成する
        /// </summary>
        /// <param name="detailCollection">配置制約情報の関連アイテム情報</param>
        /// <returns>Guidと名称のマップ</returns>
        private Dictionary<Guid, string> CreateNameMap(ICollection<PlacementRestrictionDetail> detailCollection)
        {
            Dictionary<Guid, string> nameMap = new Dictionary<Guid, string>();
            foreach (PlacementRestrictionDetail detail in detailCollection)
            {
                string sourceName;
                string targetName;
                string storageName;
                VmOperationUtility.GetRestrictionItemName(detail, out sourceName, out targetName, out storageName);
                // The first name seen for a Guid wins, and later details with the same Guid do not
                // replace it; storageName is fetched but not stored.
                if (!nameMap.ContainsKey(detail.SourceId))
                {
                    nameMap[detail.SourceId] = sourceName;
                }
                if (!nameMap.ContainsKey(detail.TargetId))
                {
                    nameMap[detail.TargetId] = targetName;
                }
            }
            return nameMap;
        }
    }
}
