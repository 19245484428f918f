/*
 * Wraps the back-end service client for placement restrictions and restriction groups, so web
 * pages reach that service through one class. Most methods pass their arguments unchanged to the
 * service method of the same name and return its result. There are two exceptions: the
 * single-detail lookup filters the group's full detail list locally, and the enable and disable
 * pair both call SetOptimizedPlacement with a one-entry settings map. The class declares no
 * fields, so its methods share only the client reached through WcfClient and need no set order of
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.Model;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor;

namespace WebConsole.Business
{
    /// <summary>
    /// Passes placement restriction and restriction group calls to the back-end service, rethrowing
    /// service faults as TALTANORException.
    /// </summary>
    public class RestrictionManager : AbstractManager, IRestrictionManager
    {
        /// <summary>
        /// グループに属するPlacementRestrictionホストリストを取得する
        /// </summary>
        /// <param name="groupid">グループID</param>
        public PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(Guid groupid)
        {
            try
            {
                return WcfClient.EnumeratePlacementRestrictionDetailByGroupId(groupid);
            }
            catch (FaultException e)
            {
                // Passing the caught fault into the constructor keeps it with the new exception.
                // Only FaultException and its subclasses are caught, so other communication or
                // timeout errors reach the caller unchanged; every method below follows the same
                // pattern.
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// グループに属するPlacementRestrictionホスト情報を取得する
        /// </summary>
        /// <param name="groupid">グループID</param>
        /// <param name="targetid">対象ID</param>
        public PlacementRestrictionDetail PlacementRestrictionDetailByGroupId(Guid groupid, Guid targetid)
        {
            try
            {
                // The whole detail list for the group is fetched on every call and scanned here.
                // For example, with three details whose second has Identifier equal to targetid,
                // the loop returns that second detail after two comparisons.
                PlacementRestrictionDetail[] details = WcfClient.EnumeratePlacementRestrictionDetailByGroupId(groupid);
                foreach (PlacementRestrictionDetail detail in details)
                {
                    if (detail.Identifier == targetid)
                    {
                        // The first match wins, so if two details share an identifier, the later
                        // one is never returned.
                        return detail;
                    }
                }
                // Null, not an exception, means no detail in the group has the target identifier,
                // so callers must check for it.
                return null;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// PlacementRestrictionを登録する
        /// </summary>
        /// <param name="placementRestriction">登録/更新するPlacementRestrictionインスタンスのデータ</param>
        public void SetPlacementRestriction(PlacementRestriction placementRestriction)
        {
            try
            {
                // The instance is sent as given, with no checks in this layer, and the service
                // decides what registering or updating means.
                WcfClient.SetPlacementRestriction(placementRestriction);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// PlacementRestrictionを削除する
        /// </summary>
        /// <param name="placementRestrictionIds">RestrictionIdの配列</param>
        public void DeletePlacementRestriction(Guid[] placementRestrictionIds)
        {
            try
            {
                // All identifiers go to the service in a single call; the array is not checked or
                // split here.
                WcfClient.DeletePlacementRestriction(placementRestrictionIds);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// OptimizedPlacement情報（statusのenabled化）
        /// </summary>
        /// <param name="groupid">グループID</param>
        public void SetEnableRule(Guid groupid)
        {
            // The map holds one key, so only the PlacementRestriction setting is sent in this
            // call.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("PlacementRestriction", "Enabled");
            try
            {
                WcfClient.SetOptimizedPlacement(groupid, dict);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// OptimizedPlacement情報（statusのdisabled化）
        /// </summary>
        /// <param name="groupid">グループID</param>
        public void SetDisableRule(Guid groupid)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // This mirrors SetEnableRule and differs only in the value, so a change to the key or
            // the call must be made in both methods.
            dict.Add("PlacementRestriction", "Disabled");
            try
            {
                WcfClient.SetOptimizedPlacement(groupid, dict);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 制限グループを登録する
        /// </summary>
        /// <param name="id">新規の場合はGuid.Empty、編集の場合はid</param>
        /// <param name="parentId">親のGuid</param>
        /// <param name="name">制限グループの名称</param>
        /// <param name="members">登録/更新するメンバーID配列</param>
        public void SetRestrictionGroup(Guid id, Guid parentId, string name, Guid[] members)
        {
            try
            {
                // Creating and editing both go through this one call, with id choosing between
                // them; the members array is passed as given.
                WcfClient.SetRestrictionGroup(id, parentId, name, members);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 制限グループを取得する
        /// </summary>
        /// <param name="parentId">親のGuid</param>
        /// <param name="type">制限グループのタイプ</param>
        public RestrictionGroup[] EnumerateRestrictionGroup(Guid parentId, RestrictionGroupType type)
        {
            try
            {
                // Filtering by parent and by type is left to the service, and its array is
                // returned without changes.
                return WcfClient.EnumerateRestrictionGroup(parentId, type);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// サーバー定義の制限グループに属しているメンバーを取得する
        /// </summary>
        /// <param name="groupId">制限グループのID</param>
        public ServerDefinition[] EnumerateServerDefinitionByRestrictionGroup(Guid groupId)
        {
            try
            {
                // The member list comes straight from the service, with no filtering or sorting
                // here.
                return WcfClient.EnumerateServerDefinitionByRestrictionGroup(groupId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 制限グループを削除する
        /// </summary>
        /// <param name="groupId">削除するグループのGuid</param>
        public void DeleteRestrictionGroup(Guid groupId)
        {
            try
            {
                // Only the group identifier is sent; anything else removed with the group is up to
                // the service.
                WcfClient.DeleteRestrictionGroup(groupId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        ///  制限グループを取得する
        /// </summary>
        /// <param name="id">グループの識別子</param>
        /// <returns>group</returns>
        public RestrictionGroup GetRestrictionGroupById(Guid id)
        {
            try
            {
                // The service's result is returned as is, with no null check here.
                return WcfClient.GetRestrictionGroupById(id);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VMと関連のある制限グループを抽出する
        /// </summary>
        /// <param name="groupId">VMの識別子</param>
        /// <param name="sources">制限グループ情報</param>
        public Dictionary<Guid, RestrictionType> SelectRestrictionGroupWithVMRelation(Guid groupId, RestrictionGroup[] sources)
        {
            try
            {
                // Matching is done by the service, which receives groupId and the whole sources
                // array and returns a map from Guid keys to RestrictionType values.
                return WcfClient.SelectRestrictionGroupWithVMRelation(groupId, sources);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
    }
}
