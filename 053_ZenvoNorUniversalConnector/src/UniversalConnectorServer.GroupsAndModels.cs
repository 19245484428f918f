/*
 * Exposes server-group operations: listing allocatable or available groups, notifying machine
 * locations, copying groups, looking groups up by path or by top level, listing subgroups,
 * creating a category with its default model, checking whether a group type may change, and
 * updating a group together with its policies. Every method builds a command object of the same
 * name from its arguments and returns what that object's Invoke produces. The wrappers therefore
 * hold no state and leave any ordering to the commands. Only NotifyMachineLocation does more than
 * forward: it first chooses an action type from its argument.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using ZenvoNor.Model;

    /// <summary>
    /// UniversalConnectorのサーバグループクラスです。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// リソース配下のサーバ一覧を取得します。
        /// </summary>
        /// <param name="resourcePoolCompoundId">サーバ一覧を取得するリソースのID。</param>
        /// <returns>指定されたリソース配下の、サーバ一覧。</returns>
        public IEnumerable<ServerGroup> EnumerateResourcePoolAllocatableGroup(Guid resourcePoolCompoundId)
        {
            // The list comes straight from the command; no filtering happens here.
            return new EnumerateResourcePoolAllocatableGroup(resourcePoolCompoundId).Invoke();
        }

        /// <summary>
        /// L3クラウドで利用できるサーバ群一覧を取得します。
        /// </summary>
        /// <returns>利用できるサーバ群の列挙。</returns>
        public IEnumerable<ServerGroup> EnumerateResourceAvailableGroup()
        {
            // Takes no arguments, so the command alone decides which groups count as available.
            return new EnumerateResourceAvailableGroup().Invoke();
        }

        /// <summary>
        /// サーバグループをデプロイします。
        /// </summary>
        /// <param name="targetGroupId">デプロイ対象とするグループの識別子。</param>
        /// <returns>デプロイジョブの識別子。</returns>
        [API(Outline = "NotifyGroupConfigure")]
        public string NotifyMachineLocation(Guid targetGroupId)
        {
            // Guid.Empty selects NotifyMachineLocationAll; any other id selects
            // NotifyMachineLocation.
            var action = targetGroupId == Guid.Empty ?
                NotifyGroupTreeToDPM.ActionType.NotifyMachineLocationAll :
                NotifyGroupTreeToDPM.ActionType.NotifyMachineLocation;

            // The id goes through unchanged, so in the All case the command receives Guid.Empty as
            // its target. The returned string is passed back as the job identifier.
            return new NotifyGroupTreeToDPM(action, targetGroupId).Invoke();
        }

        /// <summary>
        /// サーバグループをコピーを作成します。
        /// </summary>
        /// <param name="serverGroupId">コピー元のサーバグループの識別子を格納したGUID。</param>
        /// <returns>コピー先のサーバグループの識別子。</returns>
        public Guid CopyGroup(Guid serverGroupId)
        {
            // The new group's Guid comes from the command. Unlike CopyGroupWithName, no
            // destination name is supplied.
            return new CopyGroup(serverGroupId).Invoke();
        }

        /// <summary>
        /// 名前を付けてサーバグループのコピーを作成します。
        /// </summary>
        /// <param name="serverGroupId">コピー元のサーバグループの識別子を格納したGUID。</param>
        /// <param name="destinationName">コピー先のサーバグループの名前。</param>
        /// <returns>コピー先のサーバグループの識別子。</returns>
        public Guid CopyGroupWithName(Guid serverGroupId, string destinationName)
        {
            // A separate command type that also takes the destination name.
            return new CopyGroupWithName(serverGroupId, destinationName).Invoke();
        }

        /// <summary>
        /// システムグループ直下のカテゴリ、またはモデルをフルパスで指定して、オブジェクトを取得します。
        /// </summary>
        /// <param name="fullPath">所属グループ、およびカテゴリ・モデル名を、/で区切ったもの。</param>
        /// <returns>指定したフルパスに対応するオブジェクト。</returns>
        public ServerGroup GetCategoryOrModelByPath(string fullPath)
        {
            // The slash-separated path is handed over as is, with no splitting or trimming here.
            return new GetCategoryOrModelByPath(fullPath).Invoke();
        }

        /// <summary>
        /// 指定したグループを含むトップレベルグループを返します。
        /// </summary>
        /// <param name="groupId">任意のグループのID</param>
        /// <returns>
        /// 指定したグループを含むトップレベルグループ
        /// </returns>
        public ServerGroup GetTopGroup(Guid groupId)
        {
            // Any group id may be given; finding the enclosing top-level group is left to the
            // command.
            return new GetTopGroup(groupId).Invoke();
        }


        /// <summary>
        /// 指定したサーバグループ配下のサーバグループ一覧を取得します。
        /// </summary>
        /// <param name="categoryIdentifier">指定したサーバグループのID。</param>
        /// <param name="type">サブグループタイプ。</param>
        /// <returns>指定したグループの下にあるグループのリストを示すシリアライズ可能な列挙。</returns>
        public IEnumerable<ServerGroupDetail> EnumerateSubGroupAllByType(Guid categoryIdentifier, ServerGroupType type)
        {
            // Both the parent id and the subgroup type are forwarded for the command to filter on.
            return new EnumerateSubGroupAllByType(categoryIdentifier, type).Invoke();
        }

        /// <summary>
        /// カテゴリを作成します。
        /// </summary>
        /// <param name="group">作成するカテゴリの名前と、親グループID。</param>
        /// <param name="defaultModel">カテゴリの作成時に指定する、デフォルトモデルの定義。</param>
        public void CreateGroupAndModel(ServerGroup group, ServerGroup defaultModel)
        {
            // Returns nothing, so failures can only surface as exceptions out of Invoke.
            new CreateGroupAndModel(group, defaultModel).Invoke();
        }
        
        /// <summary>
        /// サーバグループのグループ・タイプの変更が可能かどうか検査する。
        /// </summary>
        /// <param name="groupIdentifier">変更対象のサーバグループの識別子。</param>
        /// <returns>変更が可能かどうか。</returns>
        public bool CanChangeGroupType(Guid groupIdentifier)
        {
            // The bool comes directly from the command; nothing else decides it.
            return new CanChangeGroupType(groupIdentifier).Invoke();
        }

        /// <summary>
        /// サーバグループを更新します。
        /// </summary>
        /// <param name="serverGroupPolicyDetail">サーバグループの更新の入力値のモデルクラス。</param>
        public void UpdateServerGroupAndPolicies(ServerGroupPolicyDetail serverGroupPolicyDetail)
        {
            // The whole detail object, holding both the group and its policies, goes to one
            // command.
            new UpdateServerGroupAndPolicies(serverGroupPolicyDetail).Invoke();
        }
    }
}
