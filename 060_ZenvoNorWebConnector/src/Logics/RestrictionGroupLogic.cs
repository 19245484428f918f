/*
 * Manages restriction groups, which are named sets of hosts stored under a group or under that
 * group's VM server model. Reads open a CMDB transaction, find the storing group, and convert DAO
 * rows through the Impl.v20151201 logic. Create and update share one path. It checks that the name
 * is not used anywhere, resolves the parent group and hosts, and requires every host to be owned
 * by that parent group. It also rejects changes of group type or storing group, then sends the set
 * to Client and purges CmdbCache. Delete looks the group up by name and sends its identifier.
 */
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics.Impl.v20151201;
using ZenvoNor.WebConnector.Models;
using RestrictionGroups = ZenvoNor.WebConnector.Models.Responses.v20151201.RestrictionGroups;
using CaltetixRestrictionGroup = ZenvoNor.WebConnector.Models.Responses.v20151201.RestrictionGroup;
using UpdateOrCreateRestrictionGroup = ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreateRestrictionGroup;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    ///     "リストリクショングループ"ロジッククラス。
    /// </summary>
    public partial class RestrictionGroupLogic : LogicBase, IRestrictionGroupLogic
    {
        /// <summary>
        ///     "リストリクショングループ一覧取得" API 実行時のロジック。
        /// </summary>
        /// <remarks>
        ///     <para>bulletpoints</para>
        ///     <list type="bullet">
        ///         <item>
        ///             渡された ID から Restriction Group List を検索して返却する。
        ///         </item>
        ///         <item>
        ///             存在しなかった場合は NotFound エラーとする。
        ///         </item>
        ///     </list>
        /// </remarks>
        /// <param name="groupPath">パラメータ</param>
        /// <returns>戻り値</returns>
        public RestrictionGroups EnumerateRestrictionGroupList(string groupPath)
        {
            // 各ロジッククラスは、内部に保持している対応するビジネスロジック COM コンポーネント経由で
            // 所望の処理を実行する。
            var com = LogicFactory.Get<Impl.v20151201.RestrictionGroupLogic>();

            // 各リソースの処理は 汎用メソッド（添え字[i]参照）内部で処理を完了させる。
            return EnumerateRestrictionGroupInternal<RestrictionGroups, CaltetixRestrictionGroup>(groupPath, com);
        }

        /// <summary>
        ///     "リストリクショングループ情報取得" API 実行時のロジック。
        /// </summary>
        /// <remarks>
        ///     <para>bulletpoints</para>
        ///     <list type="bullet">
        ///         <item>
        ///             渡された ID から Restriction Group を検索して返却する。
        ///         </item>
        ///         <item>
        ///             存在しなかった場合は NotFound エラーとする。
        ///         </item>
        ///     </list>
        /// </remarks>
        /// <param name="groupPath">パス</param>
        /// <param name="restrictionGroupName">リストリクショングループ名</param>
        /// <returns>戻り値</returns>
        public CaltetixRestrictionGroup GetRestrictionGroup(string groupPath, string restrictionGroupName)
        {
            // Gets the versioned implementation so that the generic helper converts CMDB rows into
            // this API version's response type.
            var com = LogicFactory.Get<Impl.v20151201.RestrictionGroupLogic>();
            return GetRestrictionGroup<CaltetixRestrictionGroup>(groupPath, restrictionGroupName, com);
        }

        /// <summary>
        ///     設定されたリストリクショングループを検索する。
        /// </summary>
        /// <param name="groupPath">パス</param>
        /// <param name="restrictionGroupName">リストリクショングループ名</param>
        /// <returns>リストリクショングループ</returns>
        public RestrictionGroup FindRestrictionGroup(string groupPath, string restrictionGroupName)
        {
            // The row is converted inside the using block while the transaction is open.
            using (var tran = Cmdb.Default.GetTransaction())
            {
                return FindRestrictionGroup(tran, groupPath, restrictionGroupName).ToUcModel();
            }
        }

        /// <summary>
        /// Lists the storing group's restriction groups sorted by name. The Select lambda uses
        /// tran, so ToCollection must enumerate all rows before the block ends.
        /// </summary>
        internal T EnumerateRestrictionGroupInternal<T, E>(string groupPath, Impl.v20151201.RestrictionGroupLogic com)
            where T : List<E>, new()
            where E : CaltetixRestrictionGroup
        {
            // The path is resolved to a server group and then to its storing group, so listing by
            // a group path also returns groups stored under its VM server model.
            var group = GetStoringGroup(LogicFactory.Get<IGroupLogic>().GetServerGroup(groupPath));
            using (var tran = Cmdb.Default.GetTransaction())
            {
                return tran.GetDao<ConfigurationManagement.Dao.RestrictionGroup>().Enumerate(group)
                    .OrderBy(e => e.Name)
                    .Select(e => (E)com.CreateRestrictionGroupFromCmdbModel(tran, e))
                    .ToCollection<T, E>();
            }
        }

        internal T GetRestrictionGroup<T>(string groupPath, string restrictionGroupName, Impl.v20151201.RestrictionGroupLogic com)
            where T : CaltetixRestrictionGroup
        {
            using (var tran = Cmdb.Default.GetTransaction())
            {
                var model = FindRestrictionGroup(tran, groupPath, restrictionGroupName);
                // An unknown name becomes an HTTP not-found error carrying both the path and the
                // name.
                if (model == null)
                {
                    throw new HttpRestrictionGroupNotFoundException(groupPath, restrictionGroupName);
                }
                return (T)com.CreateRestrictionGroupFromCmdbModel(tran, model);
            }
        }

        /// <summary>
        ///     The restriction group of that name in the group, or in any group when the path is null
        ///     (null when none).
        /// </summary>
        internal RestrictionGroup FindRestrictionGroup(Transaction tran, string groupPath, string restrictionGroupName)
        {
            var dao = tran.GetDao<ConfigurationManagement.Dao.RestrictionGroup>();
            // A null path searches restriction groups of every group; CheckConflict relies on this
            // to keep names unique across all groups.
            var restrictionGroups = groupPath == null ? dao.Enumerate()
                : dao.Enumerate(GetStoringGroup(LogicFactory.Get<IGroupLogic>().GetServerGroup(groupPath)));
            // The first group with that exact name is returned, or null.
            return restrictionGroups.FirstOrDefault(e => e.Name == restrictionGroupName);
        }

        /// <summary>
        ///     The group that holds a group's restriction groups: its default model when that is a VM server
        ///     model, where SetRestrictionGroup stores them, else the group itself (also a group without models).
        /// </summary>
        private ServerGroup GetStoringGroup(ServerGroup group)
        {
            try
            {
                // A group without a configured model is treated as storing its own restriction
                // groups, through the caught exception below.
                var model = LogicFactory.Get<IGroupLogic>().GetDefaultModel(group);
                return model.Type == ServerGroupType.VMServer ? model : group;
            }
            catch (HttpModelNotConfiguredException)
            {
                return group;
            }
        }

        /// <summary>
        ///     リストリクショングループを削除する。
        /// </summary>
        /// <param name="groupPath">パス</param>
        /// <param name="restrictionGroupName">リストリクショングループ名</param>
        public void DeleteRestrictionGroup(string groupPath, string restrictionGroupName)
        {
            // Uses the public overload, which opens and closes its own transaction for the lookup.
            var model = FindRestrictionGroup(groupPath, restrictionGroupName);
            // A missing group is only logged, so deleting twice does not fail.
            if (model == null)
            {
                Logger.Info("RestrictionGroup not found (already deleted?): restrictionGroup={0}, group={1}",
                    restrictionGroupName, groupPath);
                return;
            }

            Logger.Info("Delete RestrictionGroup: {0} ({1})", model.Name, model.Identifier);
            Client.DeleteRestrictionGroup(model.Identifier);
        }

        /// <summary>
        ///     リストリクショングループを作成する。
        /// </summary>
        /// <param name="restrictionGroup">リストリクショングループ名</param>
        /// <param name="req">リクエスト</param>
        public void CreateRestrictionGroup(string restrictionGroup, UpdateOrCreateRestrictionGroup req)
        {
            // Only the name is set; SetRestrictionGroup fills in the parent and members and checks
            // the name for conflicts.
            var model = new RestrictionGroup
            {
                Name = restrictionGroup
            };
            SetRestrictionGroup(model, req, true);
        }

        /// <summary>
        ///     リストリクショングループを更新する。
        /// </summary>
        /// <param name="original">リストリクショングループ</param>
        /// <param name="req">リクエスト</param>
        public void UpdateRestrictionGroup(RestrictionGroup original, UpdateOrCreateRestrictionGroup req)
        {
            SetRestrictionGroup(original, req, false);
        }

        /// <summary>
        ///     リストリクショングループ変更依頼を送信する。
        /// </summary>
        /// <param name="model">リストリクショングループのモデルクラス</param>
        /// <param name="req">リストリクショングループの web model</param>
        /// <param name="isCreate">true: 作成、false: 更新</param>
        internal void SetRestrictionGroup(RestrictionGroup model, UpdateOrCreateRestrictionGroup req, bool isCreate)
        {
            // The order matters: name checks and renaming run before the parent group and hosts
            // are resolved, and the cache is purged only after the request is sent.
            SetRestrictionGroupModelFromWebModel(model, req, isCreate);
            var parentGroup = GetParentGroup(req);
            var hosts = GetHosts(req);
            SetRestrictionGroup(model, parentGroup, hosts);
            CmdbCache.Purge();
        }

        private void SetRestrictionGroupModelFromWebModel(RestrictionGroup restrictionGroup,
            UpdateOrCreateRestrictionGroup req, bool isCreate)
        {
            // A new group's name is always checked. On update the check runs only for a non-blank,
            // different name: renaming "A" to "B" is checked, while "A" to "A" or a blank name
            // keeps "A" unchanged.
            if (isCreate)
            {
                CheckConflict(restrictionGroup.Name);
                return;
            }

            if (req.Name.IsNotBlank() && req.Name != restrictionGroup.Name)
            {
                CheckConflict(req.Name);
                restrictionGroup.Name = req.Name;
            }
        }

        private void CheckConflict(string name)
        {
            // Searches all groups with a null path, so a name taken in any group conflicts. The
            // error reports the existing group's type and the full path of its parent.
            var existing = FindRestrictionGroup(null, name);
            if (existing == null)
            {
                return;
            }

            var logic = LogicFactory.Get<IGroupLogic>();
            var path = logic.GetGroupFullPath(existing.ParentGroupId);
            throw new HttpRestrictionGroupConflictException(existing.Name, existing.Type, path);
        }

        private ServerGroup GetParentGroup(UpdateOrCreateRestrictionGroup req)
        {
            var logic = LogicFactory.Get<IGroupLogic>();
            return logic.GetGroup(req.Group);
        }

        private IEnumerable<HostModels> GetHosts(UpdateOrCreateRestrictionGroup req)
        {
            // An empty host list skips the host lookup and sends a group with no members.
            if (req.Hosts.IsEmpty())
            {
                return new List<HostModels>();
            }

            var logic = LogicFactory.Get<IHostLogic>();
            // Hosts are resolved by IHostLogic from the designators in the request.
            return logic.EnumerateHostDetailByHostDesignator(req.Hosts, false);
        }

        /// <summary>
        ///     リストリクショングループ変更依頼を送信する。
        /// </summary>
        /// <param name="restrictionGroup">リストリクショングループのモデルクラス</param>
        /// <param name="parentGroup">ParentGroup</param>
        /// <param name="members">members</param>
        internal void SetRestrictionGroup(RestrictionGroup restrictionGroup, ServerGroup parentGroup,
            IEnumerable<HostModels> members)
        {
            var logic = LogicFactory.Get<IGroupLogic>();
            // Unlike GetStoringGroup, no exception from GetDefaultModel is caught here.
            var current = logic.GetDefaultModel(parentGroup);
            // Restriction groups are stored under the default model when it is a VM server model,
            // otherwise under the parent group itself.
            var target = current.Type == ServerGroupType.VMServer ? current : parentGroup;
            Logger.Debug("Target group: {0} ({1}), type={2}", target.Name, target.Identifier, target.Type);
            Logger.Info("SetRestrictionGroup: {0} ({1}), type={2}", restrictionGroup.Name, restrictionGroup.Identifier,
                restrictionGroup.Type);
            Logger.Info("  Group: {0} ({1}), type={2}", parentGroup.Name, parentGroup.Identifier, parentGroup.Type);
            Logger.Info("  Model: {0} ({1}), type={2}", current.Name, current.Identifier, current.Type);
            foreach (var v in members)
            {
                Logger.Info("  Host: {0} ({1}), parent={2}", v.HostName, v.HostId, v.OwnerGroupId);
            }

            // Hosts must be owned by the parent group itself, not by its model. The query is lazy
            // and is evaluated again for the log loop and for First.
            var hostsNotBelongToGroup = members.Where(e => e.OwnerGroupId != parentGroup.Identifier);
            if (hostsNotBelongToGroup.IsNotEmpty())
            {
                Logger.Info("Host does not match parent group:");
                foreach (var v in hostsNotBelongToGroup)
                {
                    Logger.Info("  Host: {0} ({1}), parent={2}", v.HostName, v.HostId, v.OwnerGroupId);
                }
                var hostLogic = LogicFactory.Get<IHostLogic>();
                // The error names the parent group's path and the first host that does not belong
                // to it.
                throw new HttpInvalidRestrictionGroupException(logic.GetGroupFullPath(parentGroup),
                    hostLogic.GetHostFullPath(hostsNotBelongToGroup.First().ServerDefinition));
            }

            // Because && binds tighter than ||, this rejects a VM-type group whose model is now
            // VMServer, or a VMS-type group whose model is now VM.
            if (restrictionGroup.Type == RestrictionGroupType.VM && current.Type == ServerGroupType.VMServer ||
                restrictionGroup.Type == RestrictionGroupType.VMS && current.Type == ServerGroupType.VM)
            {
                var path = logic.GetGroupFullPath(restrictionGroup.ParentGroupId);
                var message = string.Format("Cannot modify group type: {0} => {1}, group={2}",
                    (WebRestrictionGroupType) restrictionGroup.Type, current.Type, path);
                throw new HttpBadRequestException(message);
            }

            // A VMS-type group cannot move to another storing group; for example, a group stored
            // under one VM server model cannot be re-sent under another.
            if (restrictionGroup.Type == RestrictionGroupType.VMS &&
                restrictionGroup.ParentGroupId != target.Identifier)
            {
                var before = logic.GetGroupFullPath(restrictionGroup.ParentGroupId);
                var after = logic.GetGroupFullPath(target.Identifier);
                var message = string.Format("Cannot modify group: {0} => {1}", before, after);
                throw new HttpBadRequestException(message);
            }

            // Sends identifier, storing group, name and member host identifiers together; members
            // not listed are not part of the request.
            Client.SetRestrictionGroup(restrictionGroup.Identifier, target.Identifier, restrictionGroup.Name,
                members.Select(e => e.HostId).ToArray());
        }
    }
}
