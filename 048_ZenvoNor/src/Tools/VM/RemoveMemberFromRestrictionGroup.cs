/*
 * Implements the "vmop remove-member" command, which removes machines from a restriction group
 * attached to an operation group. ParseParams takes a group path, a restriction group name and one
 * or more member locations. Invoke loads the group-view tree once and uses it both to find the
 * group and to map member locations to Guids. It checks that every requested member currently
 * belongs to the restriction group, then writes back the remaining members through
 * SetRestrictionGroup.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// OperationGroupに配置された制約条件からメンバーを削除するコマンドクラス
    /// </summary>
    [CommandConstants(MinParamNumber = 3)]
    [Command("vmop remove-member", Help = "COMMANDRemoveMemberToRestrictionGroup", Description = "TargetRemoveMemberToRestrictionGroup")]
    class RemoveMemberFromRestrictionGroup : CommandBase 
    {
        #region フィールド
        private string groupName;
        private string restGroupName;
        private string[] deleteMemberLocations;
        #endregion

        #region 処理
        /// <summary>
        /// パラメータ解析処理
        /// </summary>
        /// <param name="args">パラメータリスト</param>
        /// <returns>パラメータの内容に不正がない場合は <c>true</c> 、パラメータの内容に不正がある場合は <c>false</c></returns>
        protected override bool ParseParams(string[] args)
        {
            // 3つないとエラー
            if (this.CommandParams.Length < 3)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // 値を格納する
            groupName = CommandParams[0].Replace('/', '\\');
            // The group path has its slashes turned into backslashes, but the restriction group
            // name is kept exactly as typed.
            restGroupName = CommandParams[1];

            // Every parameter from index 2 onward is a member to remove; for example, five
            // parameters give three members.
            deleteMemberLocations = new string[this.CommandParams.Length - 2];
            Array.Copy(this.CommandParams, 2, deleteMemberLocations, 0, this.CommandParams.Length - 2);

            return true;
        }

        protected override string Invoke()
        {
            // The full tree is fetched once and shared by the group lookup and GetMemberMap, so
            // both work from the same snapshot.
            TreeNodeItem[] treeNodeData = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);


            // グループが存在しているかチェックする
            TreeNodeItem targetGroup = VmOperationUtility.GetGroupForRestrictionGroup(treeNodeData, groupName);
            // The restriction group is chosen by name from those defined on the resolved operation
            // group.
            RestrictionGroup restGroup = VmOperationUtility.SelectRestrictionGroup(Context.Instance.Proxy.EnumerateRestrictionGroup(targetGroup.Guid, RestrictionGroupType.None), restGroupName);
            
            // 制約条件がなかったら処理を行わない
            if (restGroup == null)
            {
                // An unknown restriction group name stops the command before any member mapping.
                throw new ArgumentException(
                    string.Format(
                          CultureInfo.CurrentCulture
                        , Resource.NotFound, "RestrictionGroupName", restGroupName));
            }

            // 削除リストの作成
            // Keyに削除するメンバーのGUIDが入ったDictionaryで処理をする。
            Dictionary<Guid, string> deleteMemberIdMap
                = VmOperationUtility.GetMemberMap(treeNodeData, targetGroup, deleteMemberLocations);

            // 制約条件に含まれるサーバ定義を取得する

            ServerDefinition[] sds = Context.Instance.Proxy.EnumerateServerDefinitionByRestrictionGroup(restGroup.Identifier);

            // deleteMemberIdMapのKeyに含まれるMachineIdの存在チェック
            foreach (Guid memberId in deleteMemberIdMap.Keys)
            {
                // Each member must currently be in the restriction group. The first one that is
                // not makes the command fail, quoting its typed location (the map value), and
                // nothing is changed.
                if (!Array.Exists<ServerDefinition>(sds, sd => sd.Identifier == memberId))
                {
                    throw new ArgumentException(
                        string.Format(
                                CultureInfo.CurrentCulture
                                , Resource.InvalidValueError, "HostName", deleteMemberIdMap[memberId]));
                }
            }

            // 指定した対象以外のMachine idを取得する
            // 変更前Machine idから削除対象のIDを除いたものを格納する。
            List<Guid> changeMachineIdList = new List<Guid>();
            // The kept IDs become the complete new member list, so anything left out is removed.
            // For example, members A, B and C with B deleted are sent as A and C, in the order the
            // server returned them.
            foreach (ServerDefinition ms in sds)
            {
                if (!deleteMemberIdMap.ContainsKey(ms.Identifier))
                {
                    changeMachineIdList.Add(ms.Identifier);
                }
            }

            // 制約条件の変更
            Context.Instance.Proxy.SetRestrictionGroup(
                restGroup.Identifier, targetGroup.Guid, null, changeMachineIdList.ToArray());
            
            // Nothing is printed on success.
            return null;
        }
        #endregion
    }
}
