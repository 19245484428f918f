/*
 * Serves the placement restriction API for a VM server model. Reads open a CMDB transaction, pick
 * the model's restrictions by source and target identifiers, and convert them to response objects
 * through the Impl.v20151201 logic. Source and target are first turned into RestrictionItem
 * values, each a host or a restriction group, then checked by type. A target must also belong to
 * the designator's VM server model. Writes go through Client: create and update send the whole
 * model and then purge CmdbCache, while deletes send only identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics.Impl.v20151201;
using ZenvoNor.WebConnector.Models;
using PlacementRestrictions = ZenvoNor.WebConnector.Models.Responses.v20151201.PlacementRestrictions;
using CaltetixPlacementRestriction = ZenvoNor.WebConnector.Models.Responses.v20151201.PlacementRestriction;
using UpdateOrCreatePlacementRestriction = ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    ///     "配置ルール"ロジッククラス。
    /// </summary>
    public partial class PlacementRestrictionLogic : LogicBase, IPlacementRestrictionLogic
    {
        /// <summary>
        ///     "配置ルール一覧取得" API 実行時のロジック。
        /// </summary>
        /// <remarks>
        ///     <para>bulletpoints</para>
        ///     <list type="bullet">
        ///         <item>
        ///             渡された ID から Placement Restriction List を検索して返却する。
        ///         </item>
        ///         <item>
        ///             存在しなかった場合は NotFound エラーとする。
        ///         </item>
        ///     </list>
        /// </remarks>
        /// <param name="groupPath">パラメータ</param>
        /// <returns>戻り値</returns>
        public PlacementRestrictions EnumeratePlacementRestrictionList(string groupPath)
        {
            // 各ロジッククラスは、内部に保持している対応するビジネスロジック COM コンポーネント経由で
            // 所望の処理を実行する。
            var com = LogicFactory.Get<Impl.v20151201.PlacementRestrictionLogic>();

            // 各リソースの処理は 汎用メソッド（添え字[i]参照）内部で処理を完了させる。
            return EnumeratePlacementRestrictionInternal<PlacementRestrictions, CaltetixPlacementRestriction>(groupPath, com);
        }

        /// <summary>
        ///     "配置ルール情報取得" API 実行時のロジック。
        /// </summary>
        /// <remarks>
        ///     <para>bulletpoints</para>
        ///     <list type="bullet">
        ///         <item>
        ///             渡された ID から Placement Restriction を検索して返却する。
        ///         </item>
        ///         <item>
        ///             存在しなかった場合は NotFound エラーとする。
        ///         </item>
        ///     </list>
        /// </remarks>
        /// <param name="designator">配置ルール指定</param>
        /// <returns>戻り値</returns>
        public CaltetixPlacementRestriction GetPlacementRestriction(RestrictionDesignator designator)
        {
            // Gets the versioned implementation so that the generic helper below converts the CMDB
            // row into this API version's response type.
            var com = LogicFactory.Get<Impl.v20151201.PlacementRestrictionLogic>();
            return GetPlacementRestriction<CaltetixPlacementRestriction>(designator, com);
        }

        /// <summary>
        ///     設定されている配置ルールを検索する。
        /// </summary>
        /// <param name="designator">配置ルール指定</param>
        /// <returns>配置ルール</returns>
        public PlacementRestriction FindPlacementRestriction(RestrictionDesignator designator)
        {
            using (var tran = Cmdb.Default.GetTransaction())
            {
                // The conversion runs inside the using block so the transaction is still open when
                // ToUcModel reads the row.
                return FindPlacementRestriction(tran, designator).ToUcModel();
            }
        }

        /// <summary>
        /// Generic over the list type T and element type E so that one query serves any response
        /// version. Each converted row is cast to E, so com must return objects of that type or the
        /// cast throws InvalidCastException.
        /// </summary>
        internal T EnumeratePlacementRestrictionInternal<T, E>(string groupPath, Impl.v20151201.PlacementRestrictionLogic com)
            where T : List<E>, new()
            where E : CaltetixPlacementRestriction
        {
            // The VM server model is resolved before the transaction opens; a bad path fails here
            // before any DAO is read.
            var group = GetVMServerModel(groupPath);
            using (var tran = Cmdb.Default.GetTransaction())
            {
                // The Select lambda uses tran, so ToCollection has to enumerate every row before
                // the using block disposes the transaction.
                return tran.GetDao<ConfigurationManagement.Dao.PlacementRestriction>().Enumerate(group)
                    .Select(e => (E)com.CreatePlacementRestrictionFromCmdbModel(tran, e))
                    .ToCollection<T, E>();
            }
        }

        internal T GetPlacementRestriction<T>(RestrictionDesignator designator, Impl.v20151201.PlacementRestrictionLogic com)
            where T : CaltetixPlacementRestriction
        {
            using (var tran = Cmdb.Default.GetTransaction())
            {
                var model = FindPlacementRestriction(tran, designator);
                // A designator that matches no restriction becomes an HTTP not-found error, while
                // FindPlacementRestriction itself returns null.
                if (model == null)
                {
                    throw new HttpPlacementRestrictionNotFoundException(designator);
                }
                return (T)com.CreatePlacementRestrictionFromCmdbModel(tran, model);
            }
        }

        /// <summary>
        ///     The restriction of the designator's VM server model with that source and target (null when none).
        /// </summary>
        internal PlacementRestriction FindPlacementRestriction(Transaction tran, RestrictionDesignator designator)
        {
            // Resolving either side can already throw, for example when a restriction group name
            // is unknown, before the restriction list is read.
            var source = GetRestrictionItem(designator.Source, designator.SourceType);
            var target = GetRestrictionItem(designator.Target, designator.TargetType);
            return FindPlacementRestriction(tran, designator.Group, source, target);
        }

        private PlacementRestriction FindPlacementRestriction(Transaction tran, string groupPath, RestrictionItem source, RestrictionItem target)
        {
            var group = GetVMServerModel(groupPath);
            // Matches on both identifiers; if several restrictions share the same source and
            // target, the first in DAO order is returned.
            return tran.GetDao<ConfigurationManagement.Dao.PlacementRestriction>().Enumerate(group)
                .FirstOrDefault(e => e.SourceId == source.Identifier && e.TargetId == target.Identifier);
        }

        /// <summary>
        ///     The host or restriction group that the name stands for; a name that stands for none is not found.
        /// </summary>
        internal RestrictionItem GetRestrictionItem(string name, WebRestrictionItemType type)
        {
            // Host names go to IHostLogic. Restriction group names are looked up by name across
            // every restriction group, in a transaction of their own, and the first match wins.
            switch (type)
            {
                case WebRestrictionItemType.Host:
                    return new RestrictionItem(name, LogicFactory.Get<IHostLogic>().GetHostDetailByHostDesignator(name, false));
                case WebRestrictionItemType.RestrictionGroup:
                    using (var tran = Cmdb.Default.GetTransaction())
                    {
                        var restrictionGroup = tran.GetDao<ConfigurationManagement.Dao.RestrictionGroup>().Enumerate()
                            .FirstOrDefault(e => e.Name == name);
                        if (restrictionGroup == null)
                        {
                            throw new HttpRestrictionGroupNotFoundException(null, name);
                        }
                        return new RestrictionItem(name, restrictionGroup);
                    }
                default:
                    // Any other item type yields a RestrictionItem made with no arguments, which
                    // later steps test through IsGroup, IsHost and IsNotNone.
                    return new RestrictionItem();
            }
        }

        /// <summary>
        /// Rejects a restriction group that is not of the expected type.
        /// </summary>
        private void ValidateType(string itemType, RestrictionGroup group, RestrictionGroupType type)
        {
            // The exception carries the item kind ("Source" or "Target"), the group name, and both
            // the expected and the actual type for the error response.
            if (group.Type != type)
            {
                throw new HttpInvalidRestrictionItemException(itemType, group.Name, type, group.Type);
            }
        }

        private void DeletePlacementRestriction(string groupPath, RestrictionItem source, RestrictionItem target)
        {
            PlacementRestriction model;
            // The lookup transaction is closed before Client is called, so no CMDB transaction
            // stays open during the delete request.
            using (var tran = Cmdb.Default.GetTransaction())
            {
                model = FindPlacementRestriction(tran, groupPath, source, target);
            }
            // A missing restriction is only logged, so deleting the same restriction twice does
            // not fail.
            if (model == null)
            {
                Logger.Info("PlacementRestriction not found (already deleted?): group={0}, source={1}, target={2}", groupPath, source, target);
                return;
            }
            Logger.Info("Delete PlacementRestriction: Id={0}, Type={1}, SourceId={2}, TargetId={3}", model.Identifier, model.Type, model.SourceId, model.TargetId);
            // Deletes by the found identifier only; the source and target are used just to find
            // it.
            Client.DeletePlacementRestriction(new[] { model.Identifier });
        }

        /// <summary>
        ///     hostId / type からリストリクションアイテムを作成する（Source条件）。
        /// </summary>
        internal RestrictionItem GetRestrictionSource(RestrictionDesignator designator)
        {
            // A source restriction group must be of type VM; a source host must run in a server
            // group of type VM.
            var item = GetRestrictionItem(designator.Source, designator.SourceType);
            if (item.IsGroup)
            {
                ValidateType("Source", item.RestrictionGroup, RestrictionGroupType.VM);
            }
            else if (item.IsHost)
            {
                ValidateType("Source", designator.Source, item.Host, ServerGroupType.VM);
            }
            return item;
        }

        /// <summary>
        ///     hostId / type からリストリクションアイテムを作成する（Target条件）。
        /// </summary>
        internal RestrictionItem GetRestrictionTarget(RestrictionDesignator designator)
        {
            // A target restriction group must be of type VMS; a target host must run in a server
            // group of type VMServer.
            var item = GetRestrictionItem(designator.Target, designator.TargetType);
            if (item.IsGroup)
            {
                ValidateType("Target", item.RestrictionGroup, RestrictionGroupType.VMS);
            }
            else if (item.IsHost)
            {
                ValidateType("Target", designator.Target, item.Host, ServerGroupType.VMServer);
            }

            // A set target must also belong to the designator's own VM server model: a host or
            // group whose ParentGroupId is another model's identifier is rejected, even when its
            // type is right.
            if (item.IsNotNone)
            {
                var logic = LogicFactory.Get<IGroupLogic>();
                var current = logic.GetVMServerModel(designator.Group);
                if (item.ParentGroupId != current.Identifier)
                {
                    throw new HttpInvalidRestrictionItemException("Target", designator);
                }
            }
            return item;
        }

        private void ValidateType(string itemType, string name, HostModels v, ServerGroupType type)
        {
            var logic = LogicFactory.Get<IGroupLogic>();
            using (var t = Cmdb.Default.GetTransaction())
            {
                // The type that is checked comes from the host's running group, not from its owner
                // group.
                var group = logic.GetServerGroup(t, v.RunningGroupId);
                var runningGroup = logic.GetGroupFullPath(t, v.OwnerGroupId);
                if (group.Type != type)
                {
                    throw new HttpInvalidRestrictionItemException(itemType, name, type, group.Type);
                }
            }
        }

        /// <summary>
        ///     既存の仮想サーバモデルを取得する。
        /// </summary>
        internal ServerGroup GetVMServerModel(string groupPath)
        {
            var logic = LogicFactory.Get<IGroupLogic>();
            return logic.GetVMServerModel(groupPath);
        }

        /// <summary>
        ///     配置ルールを削除する。
        /// </summary>
        /// <param name="designator">配置ルール指定</param>
        /// <param name="deleteAll">配置ルールを一括削除するフラグ</param>
        public void DeletePlacementRestriction(RestrictionDesignator designator, bool deleteAll)
        {
            // Both sides are validated before anything is deleted, so a wrong type or group fails
            // the request even in bulk mode.
            var source = GetRestrictionSource(designator);
            var target = GetRestrictionTarget(designator);
            Logger.Trace("RestrictionItem: source={0}", source);
            Logger.Trace("RestrictionItem: target={0}", target);

            // A single restriction is deleted when deleteAll is false or both sides are set. The
            // bulk path runs only when deleteAll is true and at least one side is none; for
            // example, with deleteAll true and only a source, every restriction of the group tied
            // to that source goes.
            if (deleteAll == false || (source.IsNotNone && target.IsNotNone))
            {
                DeletePlacementRestriction(designator.Group, source, target);
            }
            else
            {
                DeleteAllPlacementRestriction(designator.Group, source, target);
            }
        }

        private void DeleteAllPlacementRestriction(string groupPath, RestrictionItem source, RestrictionItem target)
        {
            var group = GetVMServerModel(groupPath);
            // The source identifier is preferred; the target identifier is used only when the
            // source is none. If neither is set, id stays Guid.Empty.
            var id = Guid.Empty;
            if (source.IsNotNone)
            {
                id = source.Identifier;
            }
            else if (target.IsNotNone)
            {
                id = target.Identifier;
            }

            Logger.Info("Delete PlacementRestriction all: group={0} ({1}), id={2}", group.Name, group.Identifier, id,
                source, target);
            // The bulk delete is keyed by the VM server model's identifier plus the chosen item
            // identifier.
            Client.DeletePlacementRestrictionByGroupId(group.Identifier, id);
        }

        /// <summary>
        ///     配置ルールを作成する。
        /// </summary>
        /// <param name="designator">配置ルール指定</param>
        /// <param name="req">リクエスト</param>
        public void CreatePlacementRestriction(RestrictionDesignator designator, UpdateOrCreatePlacementRestriction req)
        {
            // The request type is parsed first, so a bad Type value fails before the group, source
            // or target is looked up.
            var type = req.Type.ToEnum<RestrictionType>("Type");
            var group = GetVMServerModel(designator.Group);
            var source = GetRestrictionSource(designator);
            var target = GetRestrictionTarget(designator);

            Logger.Trace("Group: {0} ({1}), type={2} ({3})", group.Name, group.Identifier, group.Type, group.SubType);
            Logger.Trace("RestrictionItem: source={0}", source);
            Logger.Trace("RestrictionItem: target={0}", target);

            // Identifier is not set here, so the model goes to SetPlacementRestriction as a new
            // restriction.
            var model = new PlacementRestriction
            {
                Type = type,
                GroupId = group.Identifier,
                SourceId = source.Identifier,
                TargetId = target.Identifier
            };
            // Flags record which side names a restriction group rather than a host, since SourceId
            // and TargetId alone do not say which it is.
            if (source.IsGroup)
            {
                model.Flag |= RestrictionFlag.SourceIsGroup;
            }
            if (target.IsGroup)
            {
                model.Flag |= RestrictionFlag.TargetIsGroup;
            }

            // Pinned-only parameters are applied before sending; other types are sent with just
            // type, group, identifiers and group flags.
            SetRestrictionParams(model, req);
            SetPlacementRestriction(model);
        }

        /// <summary>
        ///     配置ルールを更新する。
        /// </summary>
        /// <param name="original">配置ルール</param>
        /// <param name="req">リクエスト</param>
        public void UpdatePlacementRestriction(PlacementRestriction original, UpdateOrCreatePlacementRestriction req)
        {
            var type = req.Type.ToEnum<RestrictionType>("Type");
            // The restriction type cannot change on update; only the parameters set by
            // SetRestrictionParams can.
            if (original.Type != type)
            {
                var message = string.Format("Cannot modify placement restriction type: {0} => {1}", original.Type,
                    type);
                throw new HttpInvalidArgumentException(message);
            }

            SetRestrictionParams(original, req);
            SetPlacementRestriction(original);
        }

        /// <summary>
        ///     配置ルール変更依頼を送信する。
        /// </summary>
        /// <param name="v">PlacementRestriction のモデルクラス</param>
        /// <param name="req">PlacementRestriction の web model</param>
        internal void SetRestrictionParams(PlacementRestriction v, UpdateOrCreatePlacementRestriction req)
        {
            SetPinnedRestrictionParams(v, req);
        }

        /// <summary>
        ///     配置ルール変更依頼を送信する。
        /// </summary>
        /// <param name="v">PlacementRestriction のモデルクラス</param>
        /// <param name="req">PlacementRestriction の web model</param>
        internal void SetPinnedRestrictionParams(PlacementRestriction v, UpdateOrCreatePlacementRestriction req)
        {
            // Restrictions that are not Pinned keep their Priority and Force/Weak flags unchanged.
            if (v.Type != RestrictionType.Pinned)
            {
                return;
            }

            // Priority falls back to 1 when the request gives none, so an update without Priority
            // resets an earlier value such as 5 back to 1.
            if (req.Priority != null)
            {
                v.Priority = (int) req.Priority;
            }
            else
            {
                v.Priority = 1;
            }

            // Only an explicit true sets Force; false or null clears it, so omitting Force on
            // update removes the flag.
            if (req.Force == true)
            {
                // set Force flag
                v.Flag |= RestrictionFlag.Force;
            }
            else
            {
                // unset Force flag
                v.Flag &= ~RestrictionFlag.Force;
            }

            // Weak follows the same rule: an explicit true sets it, while false or null clears it.
            if (req.Weak == true)
            {
                // Set Weak flag
                v.Flag |= RestrictionFlag.Weak;
            }
            else
            {
                // unset Weak flag
                v.Flag &= ~RestrictionFlag.Weak;
            }
        }


        /// <summary>
        ///     配置ルール変更依頼を送信する。
        /// </summary>
        internal void SetPlacementRestriction(PlacementRestriction v)
        {
            Logger.Info("SetPlacementRestriction: Id={0}, Type={1}, SourceId={2}, TargetId={3}, GroupId={4}, Flag={5}",
                v.Identifier, v.Type,
                v.SourceId, v.TargetId, v.GroupId, v.Flag);

            // CmdbCache is purged after the request so that later reads from the cache do not
            // return the old restriction.
            Client.SetPlacementRestriction(v);
            CmdbCache.Purge();
        }

        /// <summary>
        ///     最適配置設定を有効化する。
        /// </summary>
        /// <param name="groupPath">プライマリグループパス</param>
        public void EnablePlacementRestriction(string groupPath)
        {
            // Enabling is SetOptimizedPlacement with true; no separate path exists for it.
            SetOptimizedPlacement(groupPath, true);
        }

        /// <summary>
        ///     最適配置設定を有効化する。
        /// </summary>
        /// <param name="groupPath">プライマリグループパス</param>
        /// <param name="enabled">配置ルールの有効・無効</param>
        public void SetOptimizedPlacement(string groupPath, bool enabled)
        {
            // The setting is stored as the string "Enabled" or "Disabled" under the extended
            // parameter key PlacementRestriction.
            var value = enabled ? "Enabled" : "Disabled";

            var group = GetVMServerModel(groupPath);
            var param = group.ExtendedParameters.SafeGetValue("PlacementRestriction");
            // No request is sent when the stored value already matches, so repeated calls with the
            // same flag do nothing.
            if (param == value)
            {
                return;
            }

            var dic = new Dictionary<string, string>
            {
                {"PlacementRestriction", value}
            };

            Logger.Info("SetOptimizedPlacement: PlacementRestriction={0}, group={1}, model={2} ({3}), setting={4}",
                value, groupPath,
                group.Name, group.Identifier, value);
            // Sends only the PlacementRestriction key for the model's identifier.
            Client.SetOptimizedPlacement(group.Identifier, dic);
        }
    }
}
