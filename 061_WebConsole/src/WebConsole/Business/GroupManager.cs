/*
 * Wraps the WcfClient member so the web console can work with server groups, resource pools,
 * server definitions, IP address definitions, load balancer groups, disk settings, policies and
 * monitoring settings. Almost every method passes its arguments to one WcfClient call inside a try
 * block. Any System.ServiceModel.FaultException is rethrown as
 * WebConsole.Web.Util.TALTANORException built from the fault, so callers handle one exception type
 * for service faults while other exceptions escape unchanged. A few methods do work of their own:
 * filtering fetched lists by type, replacing one parent id before group creation, skipping the
 * service for an empty id in QueryGroupById, de-duplicating parent groups and taking the first
 * policy. The class declares no fields, so it caches nothing between calls and puts no order on
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using WebConsole.Web.Util;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using Policy = ZenvoNor.Model.Policy;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace WebConsole.Business
{

    /// <summary>
    /// グループマネージャクラス
    /// </summary>
    public class GroupManager : AbstractManager, IGroupManager
    {

        /// <summary>
        /// カテゴリ配下のサーバグループを取得
        /// </summary>
        /// <param name="categoryIdentifier">カテゴリID</param>
        /// <param name="type">サーバグループタイプ(XAML用)</param>
        /// <returns></returns>
        public ServerGroupDetail[] EnumerateSubGroupAllByType(Guid categoryIdentifier, ServerGroupType type)
        {
            // Only FaultException is translated here and in every wrapper below. A
            // CommunicationException that is not a fault, or a TimeoutException, passes through
            // unchanged, so callers may still see the raw WCF exception types.
            try
            {
                // Forwards the caller's type argument to the service.
                return WcfClient.EnumerateSubGroupAllByType(categoryIdentifier, type);

            }
            catch (System.ServiceModel.FaultException e)
            {
                // The fault is passed to the TALTANORException constructor, and the new exception
                // is thrown from this line, so its stack trace starts in this wrapper rather than
                // inside the proxy call.
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースサマリーしきい値を取得
        /// </summary>
        /// <param name="targetId">対象ID</param>
        /// <returns></returns>
        public Dictionary<ResourceType, ResourceSummaryThreshold> GetResourceSummaryThreshold(Guid targetId)
        {
            try
            {
                // The dictionary keyed by ResourceType is returned as the service built it. No
                // entries are added for absent resource types, so callers looking up a type should
                // allow for a missing key.
                return WcfClient.GetResourceSummaryThreshold(targetId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 権利を持っているのか確認
        /// </summary>
        /// <param name="keywordList">権利キーワードリスト</param>
        /// <returns></returns>
        public bool CheckOperationAuthority(PrivilegeKeyword[] keywordList)
        {
            // The whole keyword array goes to the service in one call. Whether the caller must
            // hold every keyword or only one is decided by the service, not by a loop here.
            try
            {
                // A fault surfaces as TALTANORException, not as false. Callers must handle both
                // outcomes.
                return WcfClient.CheckOperationAuthority(keywordList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Lun情報一覧取得
        /// </summary>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public LunSummary[] EnumerateLunSummary(Guid targetId)
        {
            try
            {
                // targetId is forwarded without the Guid.Empty check that QueryGroupById makes, so
                // an empty id still costs a service round trip.
                return WcfClient.EnumerateLunSummary(targetId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Lun設定取得
        /// </summary>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public LunSetting[] EnumerateLunSetting(Guid targetId)
        {
            try
            {
                // The array the service returns is passed back without substitution, so callers
                // must not assume an empty array stands in for null.
                return WcfClient.EnumerateLunSetting(targetId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Lun設定 更新
        /// </summary>
        /// <param name="updateLun"></param>
        /// <returns></returns>
        public LunSetting UpdateLunSetting(LunSetting updateLun)
        {
            try
            {
                // The result comes from the service call, so callers should read the returned
                // LunSetting rather than updateLun when they need the stored values.
                return WcfClient.UpdateLunSetting(updateLun);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Networkインターフェースカード設定解除
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="networkSettings"></param>
        public void DisconnectNetworkSettingFromGroup(Guid groupId, NetworkSetting[] networkSettings)
        {
            try
            {
                // The networkSettings array is sent whole in a single call and no per-item loop
                // runs here. A fault therefore aborts the request without telling which setting
                // caused it.
                WcfClient.DisconnectNetworkSettingFromGroup(groupId, networkSettings);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ホストのディスク設定取得
        /// </summary>
        /// <param name="diskvolumeId"></param>
        /// <returns></returns>
        public HostDiskInformation GetHostDiskSettingByDiskVolumeId(Guid diskvolumeId, Guid hostId)
        {
            try
            {
                // The disk volume id goes first and the host id second. Both are Guids, so
                // swapping them would still compile and would silently query the wrong pair.
                return WcfClient.GetHostDiskSettingByDiskVolumeId(diskvolumeId, hostId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループのディスク設定取得
        /// </summary>
        /// <param name="diskvolumeId"></param>
        /// <returns></returns>
        public HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(Guid diskvolumeId, Guid targetId)
        {
            try
            {
                // Same argument pattern as GetHostDiskSettingByDiskVolumeId, except that the
                // second Guid is a targetId for the server group rather than a host id.
                return WcfClient.GetServerGroupDiskSettingByDiskVolumeId(diskvolumeId, targetId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Networkインターフェースカード設定
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="networkSettings"></param>
        public void ConnectNetworkSettingToGroup(Guid groupId, NetworkSetting[] networkSettings)
        {
            try
            {
                // Counterpart of DisconnectNetworkSettingFromGroup with the same parameter shape.
                // Both forward groupId and the array untouched.
                WcfClient.ConnectNetworkSettingToGroup(groupId, networkSettings);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースプールサマリーを取得する
        /// </summary>
        /// <returns></returns>
        public ResourcePoolSummary GetResourcePoolSummary(Guid groupId, bool isSync)
        {
            try
            {
                // isSync is forwarded as given. This method adds no waiting, polling or retry of
                // its own for either value.
                return WcfClient.GetResourcePoolSummary(groupId, isSync);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースプール基本情報を取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePool(Guid groupId)
        {
            try
            {
                // Returns pairs of a ResourcePoolCompound key and a ServerGroup value. Lookups in
                // it by key depend on how ResourcePoolCompound defines equality, which this class
                // leaves to the model type.
                return WcfClient.GetResourcePool(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースプールの最大割り当て可能数基本情報を取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolMaxAllocatable(Guid id)
        {
            try
            {
                // Same dictionary shape as GetResourcePool, but it comes from a separate service
                // call. The id parameter is forwarded as is.
                return WcfClient.GetResourcePoolMaxAllocatable(id);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 稼動中マシンをプールに更新する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <param name="machineId"></param>
        /// <param name="sharedPool"></param>
        public void UpdateRunningMachineToPool(Guid serverGroupIdentifier, Guid machineId, bool sharedPool)
        {
            try
            {
                // Neither id is checked for Guid.Empty before the call. sharedPool is sent as the
                // third argument.
                WcfClient.UpdateRunningMachineToPool(serverGroupIdentifier, machineId, sharedPool);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースプール削除
        /// </summary>
        /// <returns></returns>
        public void DeleteResourcePool(Guid[] resourcePoolCompoundIds)
        {
            try
            {
                // All compound ids go in one request, so a null or empty array reaches the service
                // unchanged and one fault cancels the whole deletion request from this side.
                WcfClient.DeleteResourcePool(resourcePoolCompoundIds);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サブリソースプール取得
        /// </summary>
        public Dictionary<ResourcePoolCompound, ServerGroup> GetSubResourcePool(Guid resourcePoolCompoundId)
        {
            try
            {
                // Takes a compound id, not a group id, and returns the same dictionary shape as
                // GetResourcePool.
                return WcfClient.GetSubResourcePool(resourcePoolCompoundId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サブリソースプール一覧取得
        /// </summary>
        public Dictionary<ResourcePoolCompound, ServerGroup> EnumerateSubResourcePool(Guid resourcePoolCompoundId)
        {
            try
            {
                // Differs from GetSubResourcePool only in which service method it calls. The
                // argument is the same compound id.
                return WcfClient.EnumerateSubResourcePool(resourcePoolCompoundId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ネットワークプール一覧取得
        /// </summary>
        public VlanDetail[] EnumerateNetworkPool(Guid groupId)
        {
            try
            {
                // The VlanDetail array is returned in the service's order, with no filtering or
                // sorting applied here.
                return WcfClient.EnumerateNetworkPool(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループ一覧を取得する
        /// </summary>
        /// <returns></returns>
        public ServerGroupCollection EnumerateGroup()
        {
            // On success this empty collection is replaced by the service result, and on a fault
            // the method throws. Either way the caller receives exactly what the service returned.
            ServerGroupCollection serverGroupCollection = new ServerGroupCollection();

            try
            {
                serverGroupCollection = WcfClient.EnumerateGroup();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }

            return serverGroupCollection;
        }

        /// <summary>
        /// サーバグループ一覧を取得する
        /// </summary>
        /// <param name="type">サーバグループ種類</param>
        /// <returns></returns>
        public ServerGroupCollection EnumerateGroupByType(ServerGroupType type)
        {

            // The collection comes from EnumerateGroup, which already turns service faults into
            // TALTANORException. Filtering happens locally, after the complete list has been fetched.
            ServerGroupCollection objServerGroupCollection = null;
            try
            {
                objServerGroupCollection = this.EnumerateGroup();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }

            // Filtering keeps the order in which EnumerateGroup returned the groups. Example:
            // groups typed General, Category, General, filtered by General, give a two-item result
            // holding the first and third.
            ServerGroupCollection retServerGroupCollection = new ServerGroupCollection();
            foreach (ServerGroup serverGroup in objServerGroupCollection)
            {
                // Only Type is compared. SubType is ignored here, unlike EnumerateTreeSubGroup,
                // which also accepts an Organization subtype.
                if (serverGroup.Type.Equals(type))
                {
                    retServerGroupCollection.Add(serverGroup);
                }
            }

            return retServerGroupCollection;
        }

        /// <summary>
        /// サーバグループを作成する
        /// </summary>
        /// <param name="serverGroup"></param>
        public void CreateGroup(ServerGroup serverGroup)
        {
            try
            {
                // rootId is a fixed identifier. When the requested parent equals it, ParentGroupId
                // is cleared to Guid.Empty before the create call, and this writes into the
                // caller's serverGroup object. A null serverGroup throws NullReferenceException at
                // the comparison, which the FaultException catch does not translate.
                Guid rootId = new Guid("{244B301D-EE29-48db-A68D-C8018692C244}");
                if (rootId.Equals(serverGroup.ParentGroupId))
                {
                    serverGroup.ParentGroupId = Guid.Empty;
                }
                WcfClient.CreateGroup(serverGroup);

            }
            catch (System.ServiceModel.FaultException e)
            {
                // By the time a fault arrives, the parent substitution has already been written
                // into serverGroup. The caller's object keeps Guid.Empty as its parent even though
                // the create failed.
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Creates a group and a default model in one service call. Only serverGroup gets the
        /// parent substitution; defaultModel's ParentGroupId is sent exactly as given.
        /// </summary>
        public void CreateGroupAndModel(ServerGroup serverGroup, ServerGroup defaultModel)
        {
            try
            {
                // This literal has to stay identical to the one in CreateGroup. The two are
                // separate copies, so changing one alone would make the two creation paths treat
                // parents differently.
                Guid rootId = new Guid("{244B301D-EE29-48db-A68D-C8018692C244}");
                if (rootId.Equals(serverGroup.ParentGroupId))
                {
                    serverGroup.ParentGroupId = Guid.Empty;
                }
                WcfClient.CreateGroupAndModel(serverGroup, defaultModel);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }


        /// <summary>
        /// サーバグループと関連するリソース割り当てポリシーを更新する
        /// </summary>
        /// <param name="serverGroup"></param>
        /// <param name="policyName"></param>
        /// <param name="bUpdatePassword"></param>
        public void UpdateGroup(ServerGroup serverGroup, string policyName, bool bUpdatePassword)
        {
            try
            {
                // This three-argument overload calls UpdateGroupAndPolicy, so policyName travels
                // with the group and bUpdatePassword in one request. The two-argument overload
                // below calls UpdateGroup and sends no policy.
                WcfClient.UpdateGroupAndPolicy(serverGroup, policyName, bUpdatePassword);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループ情報とリソース割り当てポリシー情報の設定を更新する
        /// </summary>
        /// <param name="serverGroup"></param>
        public void UpdateServerGroupAndPolicies(ServerGroupPolicyDetail serverGroup)
        {
            try
            {
                // The ServerGroupPolicyDetail object is passed through whole. No field of it is
                // read or changed here.
                WcfClient.UpdateServerGroupAndPolicies(serverGroup);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }
        /// <summary>
        /// サーバグループ情報を更新する
        /// </summary>
        /// <param name="serverGroup"></param>
        /// <param name="bUpdatePassword"></param>
        public void UpdateGroup(ServerGroup serverGroup, bool bUpdatePassword)
        {
            try
            {
                // No policy name is involved. bUpdatePassword is forwarded as given.
                WcfClient.UpdateGroup(serverGroup, bUpdatePassword);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループを削除する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        public void DeleteGroup(Guid serverGroupIdentifier)
        {
            try
            {
                // Nothing is checked before the delete call, neither child groups nor assigned
                // machines. Any such refusal can only arrive as a fault, which becomes
                // TALTANORException.
                WcfClient.DeleteGroup(serverGroupIdentifier);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マシンサーバ割り当て処理(プール対応)
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <param name="machineIdentifier"></param>
        /// <param name="isInstallSoft"></param>
        public string AssignResource(Guid serverGroupIdentifier, Guid machineIdentifier, Guid serverDefinitionId, bool isInstallSoft, Guid resourcePoolId)
        {
            try
            {
                // The trailing true is a fixed sixth argument that callers of AssignResource
                // cannot change. The service's string result is returned without being parsed.
                return WcfClient.AssignResource(serverGroupIdentifier, machineIdentifier, serverDefinitionId, isInstallSoft, resourcePoolId, true);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マスタマシンを登録する
        /// </summary>
        /// <param name="registerMachineDetail"></param>
        public void RegisterMasterMachine(RegisterMachineDetail registerMachineDetail)
        {
            try
            {
                // registerMachineDetail is sent whole, without filling in or validating any of its
                // fields here.
                WcfClient.RegisterMasterMachine(registerMachineDetail);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバグループIdのサーバグループ情報を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public ServerGroup QueryGroupById(Guid serverGroupIdentifier)
        {
            // Starts as null so that an empty id returns null without any service call.
            ServerGroup serverGroup = null;
            try
            {
                // Example: QueryGroupById(Guid.Empty) returns null at once, and any other id costs
                // one QueryGroup call. EnumeratePoolGroupOfMachine relies on this to skip pools
                // whose parent id is empty.
                if (!serverGroupIdentifier.Equals(Guid.Empty))
                {
                    serverGroup = WcfClient.QueryGroup(serverGroupIdentifier);
                }

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }

            return serverGroup;
        }

        /// <summary>
        /// トップのサブサーバグループのみの一覧を取得する
        /// </summary>
        /// <returns></returns>
        public ServerGroupCollection EnumerateGroupTop()
        {
            try
            {
                // Returns the service's list unfiltered. EnumerateGroupTopByType makes the same
                // service call and then filters it.
                return WcfClient.EnumerateGroupTop();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// トップの指定されたタイプサーバグループのサブサーバグループのみの一覧を取得する
        /// </summary>
        /// <returns></returns>
        /// <param name="type">サーバグループタイプ</param>
        public ServerGroupCollection EnumerateGroupTopByType(ServerGroupType type)
        {
            try
            {
                // Calls the service directly rather than through EnumerateGroupTop, so a fault
                // here is translated by this method's own catch.
                ServerGroupCollection objServerGroupCol = WcfClient.EnumerateGroupTop();
                ServerGroupCollection retServerGroupCol = new ServerGroupCollection();

                // Order is preserved. Example: top groups typed Category, General, Category,
                // filtered by Category, give a two-item collection holding the first and third.
                foreach (ServerGroup serverGroup in objServerGroupCol)
                {
                    if (serverGroup.Type.Equals(type))
                    {
                        retServerGroupCol.Add(serverGroup);
                    }
                }

                return retServerGroupCol;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバグループIdのサブサーバグループのみの一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public ServerGroupCollection EnumerateSubGroup(Guid serverGroupIdentifier)
        {
            try
            {
                // The service method is spelled EnumerateSubgroup with a lower-case g. Its result,
                // whatever it is, is returned unchanged.
                return WcfClient.EnumerateSubgroup(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバグループIdのサーバグループタイプのサブサーバグループのみの一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier">サーバグループID</param>
        /// <param name="type">サーバグループタイプ</param>
        /// <returns></returns>
        public ServerGroupCollection EnumerateSubGroupByType(Guid serverGroupIdentifier, ServerGroupType type)
        {
            ServerGroupCollection objServerGroupCollection = null;
            try
            {
                // EnumerateSubGroup already converts faults to TALTANORException, so this is a plain
                // local filter over its result.
                objServerGroupCollection = this.EnumerateSubGroup(serverGroupIdentifier);


            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }

            // A new collection is built even when no child matches, so in that case the result is
            // empty rather than null.
            ServerGroupCollection retServerGroupCollection = new ServerGroupCollection();
            foreach (ServerGroup serverGroup in objServerGroupCollection)
            {
                if (serverGroup.Type.Equals(type))
                {
                    retServerGroupCollection.Add(serverGroup);
                }
            }

            return retServerGroupCollection;

        }

        /// <summary>
        /// 指定したサーバグループIdのサブサーバグループとカテゴリとモデルのみの一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public ServerGroupCollection EnumerateTreeSubGroup(Guid serverGroupIdentifier)
        {
            try
            {

                // Because the result starts empty and is returned as is, a null or empty child
                // list gives an empty collection, never null.
                ServerGroupCollection objServerGroupCollection = new ServerGroupCollection();
                // Goes through this.EnumerateSubGroup, so any service fault reaches this block
                // already translated into TALTANORException.
                ServerGroupCollection serverGroupCollection = this.EnumerateSubGroup(serverGroupIdentifier);
                if (serverGroupCollection != null && serverGroupCollection.Count > 0)
                {
                    foreach (ServerGroup serverGroup in serverGroupCollection)
                    {
                        // A child is kept if its Type is Category or General, or if its SubType is
                        // Organization whatever its Type is. Example: children typed Category,
                        // another type with SubType Organization, and another type without it give
                        // the first two.
                        if (ServerGroupType.Category == serverGroup.Type ||
                           ServerGroupType.General == serverGroup.Type ||
                           ServerGroupSubType.Organization == serverGroup.SubType)
                        {
                            objServerGroupCollection.Add(serverGroup);
                        }

                    }
                }

                return objServerGroupCollection;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループ配下の稼動中マシン一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public MachineCollection EnumerateRunningMachineOfGroup(Guid serverGroupIdentifier)
        {
            try
            {
                // The service method is EnumerateRunningMachineByServerGroupId. The result is a
                // MachineCollection, not the MachineDetailCollection returned by the pool listings
                // below.
                return WcfClient.EnumerateRunningMachineByServerGroupId(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したリソースプール配下の稼動中プールマシン一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(Guid serverGroupIdentifier, Guid resourcePoolId)
        {
            try
            {
                // The group id is passed first and resourcePoolId second. Both are Guids, so the
                // compiler does not catch a swap.
                return WcfClient.EnumeratePoolMachineDetailByServerGroupId(serverGroupIdentifier, resourcePoolId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Same parameters and return type as EnumeratePoolMachineDetailByServerGroupId, but a
        /// different service call. Keep the same argument order: group id, then pool id.
        /// </summary>
        public MachineDetailCollection EnumerateSharedPoolMachineDetail(Guid serverGroupIdentifier, Guid resourcePoolId)
        {
            try
            {
                return WcfClient.EnumerateSharedPoolMachineDetail(serverGroupIdentifier, resourcePoolId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループ配下の未使用マシン一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public MachineDetailCollection EnumerateUnusedMachineDetail(Guid serverGroupIdentifier)
        {
            try
            {
                // Takes a single group id and returns the service's MachineDetailCollection
                // unchanged.
                return WcfClient.EnumerateUnusedMachineDetail(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したマシンIdの配下のプールを取得する
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public ServerGroupCollection EnumeratePoolGroupOfMachine(Guid machineIdentifier)
        {
            // poolSgcollection gathers the parent groups to return, and guidList records the ids
            // already added so that each parent appears once.
            ServerGroupCollection poolSgcollection = new ServerGroupCollection();
            List<Guid> guidList = new List<Guid>();
            try
            {
                // Each group in this list is treated as a pool whose parent is looked up next.
                // That is one extra QueryGroup call per pool whose parent id is not empty.
                ServerGroupCollection serverGroupCollection = WcfClient.EnumeratePoolGroupByMachineId(machineIdentifier);

                foreach (ServerGroup serverGroup in serverGroupCollection)
                {
                    // QueryGroupById returns null for an empty ParentGroupId. A TALTANORException
                    // from it propagates as is, because the catch below only handles
                    // FaultException.
                    ServerGroup objServerGroup = QueryGroupById(serverGroup.ParentGroupId);
                    if (objServerGroup != null)
                    {
                        // Parents with an empty Identifier, and parents already collected, are
                        // skipped. Example: pools with parents A, A, B give A then B, in
                        // first-seen order. guidList.Contains is a linear scan, so the work grows
                        // with the square of the number of distinct parents.
                        if (!objServerGroup.Identifier.Equals(Guid.Empty) &&
                            !guidList.Contains(objServerGroup.Identifier))
                        {
                            poolSgcollection.Add(objServerGroup);
                            guidList.Add(objServerGroup.Identifier);
                        }
                    }

                }
                return poolSgcollection;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したマシンIdの配下のカテゴリ一覧とユーザグループ一覧を取得する（ユーザグループの場合モデル配下のみ）
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public ServerGroupCollection EnumeratePoolModelOfMachine(Guid machineIdentifier)
        {
            try
            {
                // Returns the groups from EnumeratePoolGroupByMachineId as they are.
                // EnumeratePoolGroupOfMachine makes the same call and maps the list to the pools'
                // parent groups.
                return WcfClient.EnumeratePoolGroupByMachineId(machineIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// システム・予約プールにマシンを割り当てる
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public string ResourceToGroupPool(Guid groupIdentifier, Guid[] machineIdentifier)
        {
            try
            {
                // The machine id array is forwarded whole. The returned string is not parsed or
                // checked here.
                return WcfClient.ResourceToGroupPool(groupIdentifier, machineIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// プールからリソースを削除する
        /// </summary>
        /// <param name="serverGroupIdentifier">サーバグループID</param>
        /// <param name="machineIdentifier">マシンID</param>
        /// <param name="poolFlag">プールフラグ</param>
        /// <returns></returns>
        public string DeleteMachineAtGroup(Guid serverGroupIdentifier, Guid[] machineIdentifier, bool poolFlag, bool IsForceRelease, bool isLogicalmachine)
        {
            try
            {
                // Calls ResourceToSystemPool with all five arguments in declaration order.
                // IsForceRelease and isLogicalmachine are adjacent bools, so passing them in the
                // wrong order would still compile.
                return WcfClient.ResourceToSystemPool(serverGroupIdentifier, machineIdentifier, poolFlag, IsForceRelease, isLogicalmachine);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// システム・予約プールのリソースを解除する
        /// </summary>
        /// <param name="serverGroupIdentifier">サーバグループID</param>
        /// <param name="targetList">ターゲットリスト</param>
        /// <returns></returns>
        public string DeleteResourceFromPool(Guid serverGroupIdentifier, KeyValuePair<Guid, Guid>[] targetList)
        {
            try
            {
                // Each KeyValuePair carries two Guids. This method neither checks nor documents
                // which id is the key and which the value, so callers must follow the service's
                // pairing.
                return WcfClient.DeleteResourceFromPool(serverGroupIdentifier, targetList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }


        /// <summary>
        /// システム・予約プールからマシンを削除する
        /// </summary>
        /// <param name="serverGroupIdentifier">サーバグループID</param>
        /// <param name="machineIdentifier">マシンID</param>
        /// <param name="poolFlag">プールフラグ</param>
        /// <returns></returns>
        public string DeleteMachineToPoolGroup(Guid serverGroupIdentifier, Guid[] machineIdentifier, bool poolFlag, bool IsForceRelease, bool isLogicalmachine)
        {
            try
            {
                // Calls ReleaseResource with the caller's five arguments plus a fixed true as the
                // sixth, in the same way AssignResource appends a fixed true.
                return WcfClient.ReleaseResource(serverGroupIdentifier, machineIdentifier, poolFlag, IsForceRelease, isLogicalmachine, true);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// すべてDB更新処理
        /// </summary>
        /// <returns></returns>
        public string CollectAll()
        {
            try
            {
                // Takes no arguments and returns the service's string. The call is synchronous, so
                // this caller waits until the request completes or throws.
                return WcfClient.CollectAll();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        #region "サーバ定義ボックス"

        /// <summary>
        /// 未使用サーバ定義一覧を取得する
        /// （マシンのGroup_Idが指定したサーバグループのIdとおなじ、またはサーバ定義間、サーバカテゴリのランタイム配置）
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(Guid serverGroupIdentifier)
        {
            try
            {
                // Returns what the service reports as unused definitions for the group. Unlike
                // EnumerateGroupByType, no local filter is applied.
                return WcfClient.EnumerateUnusedServerDefinitionOfGroup(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバ定義一覧を取得する（Bladeベース稼動時使用・検索条件はマシンのGroup_Idが指定したサーバグループのIdとおなじ）
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public ServerDefinitionCollection EnumerateServerDefinitionOfGroup(Guid serverGroupIdentifier)
        {
            try
            {
                // Same argument as EnumerateUnusedServerDefinitionOfGroup but a different service
                // call. The two results are not merged here.
                return WcfClient.EnumerateServerDefinitionOfGroup(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバ定義Idの配下のIPアドレス定義一覧の取得
        /// </summary>
        /// <param name="serverDefinitionIdentifier"></param>
        /// <returns></returns>
        public IpAddressDefinitionCollection EnumerateIPAddressDefinitionOfServerDefinition(Guid serverDefinitionIdentifier)
        {
            try
            {
                // The service method is EnumerateIPAddressDefinitionByServerDefinitionId. The id
                // must be a server definition id, not a machine or group id.
                return WcfClient.EnumerateIPAddressDefinitionByServerDefinitionId(serverDefinitionIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したマシン情報の配下のプライマリ適用先MACアドレスの取得
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public string GetMachinePrimaryMacAddress(Guid machineIdentifier)
        {
            try
            {
                // The MAC address string is returned exactly as the service gives it, with no
                // format check or normalization.
                return WcfClient.GetMachinePrimaryMacAddress(machineIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したマシン情報の配下の監視用IPアドレス定義を取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public IpAddressDefinition GetMonitoringIPAddressDefinitionOfMachine(Machine machine)
        {
            try
            {
                // machine.Identifier is read before the call, so a null machine raises
                // NullReferenceException, which this catch does not translate. Only the identifier
                // is sent, not the rest of the machine object.
                return WcfClient.GetMonitoringIPAddressDefinitionByMachineId(machine.Identifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Takes a host id directly, whereas GetMonitoringIPAddressDefinitionOfMachine reads the id
        /// out of a Machine object.
        /// </summary>
        public IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(Guid hostIdentifier)
        {
            try
            {
                return WcfClient.GetPrimaryIPAddressDefinitionByHostId(hostIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバ定義情報を削除する
        /// </summary>
        /// <param name="serverDefinitionGuIdentifier"></param>
        public void DeleteServerDefinition(Guid serverDefinitionGuIdentifier)
        {
            try
            {
                // The id is forwarded as the definition to delete. No related records are removed
                // or looked up locally.
                WcfClient.DeleteServerDefinition(serverDefinitionGuIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバ定義Idのサーバ定義情報を取得する
        /// </summary>
        /// <param name="serverDefinitionIdentifier"></param>
        /// <returns></returns>
        public ServerDefinition QueryServerDefinitionById(Guid serverDefinitionIdentifier)
        {
            try
            {
                // The service method is QueryServerDefinition. Its result is returned without a
                // null check.
                return WcfClient.QueryServerDefinition(serverDefinitionIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバ定義を作成する
        /// </summary>
        /// <param name="serverDefinition"></param>
        public void CreateServerDefinition(Guid serverGroupIdentifier, ServerDefinition serverDefinition)
        {
            try
            {
                // The group id comes first and the definition second. serverDefinition is sent
                // whole, without local validation.
                WcfClient.CreateServerDefinition(serverGroupIdentifier, serverDefinition);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 物理マシンをグループ配下に作成する
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="host"></param>
        /// <param name="hostCount"></param>
        /// <param name="ipAddressDefinition"></param>
        public void CreateHost(Guid groupId, ServerDefinition host, int hostCount, IpAddressDefinition ipAddressDefinition, string tag)
        {
            try
            {
                // hostCount is passed through without a range check, so zero or negative counts
                // reach the service as given. tag travels in the same call.
                WcfClient.CreateHost(groupId, host, hostCount, ipAddressDefinition, tag);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバ定義情報を更新する
        /// </summary>
        /// <param name="serverDefinition"></param>
        /// <param name="updatePassword"></param>
        public void UpdateServerDefinition(ServerDefinition serverDefinition, bool updatePassword)
        {
            try
            {
                // updatePassword is forwarded as given. This method does not inspect the
                // definition to decide it.
                WcfClient.UpdateServerDefinition(serverDefinition, updatePassword);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定した物理マシンのタグ情報を取得する
        /// </summary>
        /// <param name="hostIdentifier"></param>
        /// <returns></returns>
        public string GetTagByHostId(Guid hostIdentifier)
        {
            try
            {
                // Returns the host's tag string from the service. SetTagByHostId below writes the
                // same value.
                return WcfClient.GetTagByHostId(hostIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定した物理マシンのタグ情報を更新する
        /// </summary>
        /// <param name="hostIdentifier"></param>
        /// <param name="tag"></param>
        public void SetTagByHostId(Guid hostIdentifier, string tag)
        {
            try
            {
                // The tag is sent as given, so a null or empty string is not replaced before the
                // call.
                WcfClient.SetTagByHostId(hostIdentifier, tag);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }


        /// <summary>
        /// 指定したIPアドレス定義情報を削除する
        /// </summary>
        /// <param name="iPAddressDefinitionIdentifier"></param>
        public void DeleteIPAddressDefinitionById(Guid iPAddressDefinitionIdentifier)
        {
            try
            {
                // Calls the same DeleteIPAddressDefinition service method as
                // DeleteIPAddressDefinition further down. The two wrappers send the same request.
                WcfClient.DeleteIPAddressDefinition(iPAddressDefinitionIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// IPアドレス定義を作成する
        /// </summary>
        /// <param name="ipAddressDefinition"></param>
        public void CreateIPAddressDefinition(Guid serverDefinitionIdentifier, IpAddressDefinition ipAddressDefinition)
        {
            try
            {
                // The server definition id comes first and ties the new IP address definition to
                // that definition in the same request.
                WcfClient.CreateIPAddressDefinition(serverDefinitionIdentifier, ipAddressDefinition);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }


        /// <summary>
        /// IPアドレス定義を更新する
        /// </summary>
        /// <param name="ipAddressDefinition"></param>
        public void UpdateIPAddressDefinition(IpAddressDefinition ipAddressDefinition)
        {
            try
            {
                // No separate id is passed, so the definition to update is identified by data
                // carried inside ipAddressDefinition.
                WcfClient.UpdateIPAddressDefinition(ipAddressDefinition);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したIPアドレス定義情報を削除する
        /// </summary>
        /// <param name="iPAddressDefinitionIdentifier"></param>
        public void DeleteIPAddressDefinition(Guid iPAddressDefinitionIdentifier)
        {
            try
            {
                // Same effect as DeleteIPAddressDefinitionById above. Both pass the id to the same
                // service method.
                WcfClient.DeleteIPAddressDefinition(iPAddressDefinitionIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したIPアドレス定義IdのIPアドレス定義情報を取得する
        /// </summary>
        /// <param name="iPAddressDefinitionIdentifier"></param>
        /// <returns></returns>
        public IpAddressDefinition QueryIPAddressDefinitionById(Guid iPAddressDefinitionIdentifier)
        {
            try
            {
                // The service method is QueryIPAddressDefinition. Its result is returned
                // unchanged.
                return WcfClient.QueryIPAddressDefinition(iPAddressDefinitionIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバ定義情報の配下のマシン情報を取得する
        /// </summary>
        /// <param name="serverDefinitionIdentifier"></param>
        /// <returns></returns>
        public Machine GetMachineOfServerDefinition(Guid serverDefinitionIdentifier)
        {
            try
            {
                // The service method is GetMachineByServerDefinitionId. A single Machine comes
                // back, not a collection.
                return WcfClient.GetMachineByServerDefinitionId(serverDefinitionIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したロードバランングループの配下のネットワーク機器一覧を取得する
        /// </summary>
        /// <param name="lbGroupIdentifier"></param>
        /// <returns></returns>
        public NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid lbGroupIdentifier)
        {
            try
            {
                // Takes a load balancer group id, not a server group id, and returns the device
                // list unchanged.
                return WcfClient.EnumerateNetworkDeviceByLoadBalancerGroupId(lbGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバグループIdの配下のロードバランサグループ一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(Guid serverGroupIdentifier)
        {
            try
            {
                // Reads the relation that UpdateServerGroupLoadBalancerGroupSetting writes, keyed
                // by the same server group id.
                return WcfClient.EnumerateLoadBalancerGroupByServerGroupId(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したロードバランサグループIdのロードバランサグループ情報を取得する
        /// </summary>
        /// <param name="loadBalancerGroupIdentifier"></param>
        /// <returns></returns>
        public LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier)
        {
            try
            {
                // Looks up one load balancer group through QueryLoadBalancerGroup and returns it
                // without a null check.
                return WcfClient.QueryLoadBalancerGroup(loadBalancerGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ロードバランサグループ一覧を取得する
        /// </summary>
        /// <returns></returns>
        public LoadBalancerGroupCollection EnumerateLoadBalancerGroup()
        {
            try
            {
                // No arguments. The full list arrives in one call, with no paging or filtering
                // here.
                return WcfClient.EnumerateLoadBalancerGroup();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したサーバグループとロードバランサグループの関連設定を更新する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <param name="loadBalancerGroupIdentifierList"></param>
        public void UpdateServerGroupLoadBalancerGroupSetting(Guid serverGroupIdentifier, Guid[] loadBalancerGroupIdentifierList)
        {
            try
            {
                // The array the caller passes is sent in one request together with the server
                // group id. No per-id calls are made.
                WcfClient.UpdateServerGroupLoadBalancerGroupSetting(serverGroupIdentifier, loadBalancerGroupIdentifierList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したディスクボリューム情報の配下のディスクアレイ情報を取得する
        /// </summary>
        /// <param name="diskVolume"></param>
        /// <returns></returns>
        public DiskArray GetDiskArrayOfDiskVolume(DiskVolume diskVolume)
        {
            try
            {
                // Passes the DiskVolume object itself, not just its id, to the service.
                return WcfClient.GetDiskArrayOfDiskVolume(diskVolume);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }


        /// <summary>
        /// ホームグループを変更する
        /// </summary>
        /// <param name="sourceServerGroupIdentifier">移行元ServerGroupidentifier</param>
        /// <param name="destnationServerGroupIdentifier">移行先ServerGroupidentifier</param>
        /// <param name="machineIdentifier">MachineIdentifier</param>
        /// <returns></returns>
        public string ChangeResourceGroup(Guid sourceServerGroupIdentifier, Guid destnationServerGroupIdentifier, Guid machineIdentifier)
        {
            try
            {
                // The order is source group, destination group, then machine. All three are Guids,
                // so a swap would compile and move the machine the wrong way.
                return WcfClient.ChangeResourceGroup(sourceServerGroupIdentifier, destnationServerGroupIdentifier, machineIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定した複数マシン情報のハードウェアステータスを非保守に切り替える
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public string ResetHardwareStatus(Guid[] machineIdentifier)
        {
            try
            {
                // Sends all machine ids in one call and returns the service's string result
                // unparsed.
                return WcfClient.ResetHardwareStatus(machineIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定した複数マシン情報の実行ステータスを非保守に切り替える
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public string ResetExecuteStatus(Guid[] machineIdentifier)
        {
            try
            {
                // Same shape as ResetHardwareStatus, but it calls ResetExecuteStatus on the
                // service.
                return WcfClient.ResetExecuteStatus(machineIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定した複数マシン情報の保守モードを切り替える
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        public Guid[] SetMaintenanceMode(Guid[] machineIdentifier, MaintenanceStatus maintenanceStatus)
        {
            try
            {
                // Returns the Guid array the service gives back. This method does not compare it
                // with the ids that were sent.
                return WcfClient.SetMaintenanceMode(machineIdentifier, maintenanceStatus);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マシン引き継ぎ処理
        /// </summary>
        /// <param name="sourceMachineId">引き継ぎ元マシンID</param>
        /// <param name="destinationMachineId">引き継ぎ先マシンID</param>
        /// <returns></returns>
        public string TakeOverMachine(Guid sourceMachineId, Guid destinationMachineId)
        {
            try
            {
                // The source machine id goes first and the destination second. Both are Guids, so
                // the compiler does not check their order.
                return WcfClient.TakeOverMachine(sourceMachineId, destinationMachineId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したグループ情報の配下のリソース割り当てポリシー情報一覧を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public PolicyCollection EnumeratePolicyOfGroup(Guid serverGroupIdentifier)
        {
            try
            {
                // Returns the whole collection. GetPolicyOfGroup below makes the same service call
                // and keeps one entry.
                return WcfClient.EnumeratePolicyOfGroup(serverGroupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したグループ情報の配下のリソース割り当てポリシー情報を取得する
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        public Policy GetPolicyOfGroup(Guid serverGroupIdentifier)
        {
            // Stays null when the service returns null or an empty collection.
            Policy retPolicy = null;
            try
            {
                PolicyCollection policyCollection = WcfClient.EnumeratePolicyOfGroup(serverGroupIdentifier);

                // Only index 0 is taken. Example: a collection of three policies returns the
                // first, and the other two are discarded.
                if (policyCollection != null && policyCollection.Count > 0)
                {
                    retPolicy = policyCollection[0];
                }

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }

            return retPolicy;
        }

        /// <summary>
        /// ツリーノードを移動する
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="targetIdentifier"></param>
        /// <param name="destinationIdentifier"></param>
        public void MoveTreeNode(ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier)
        {
            try
            {
                // viewType is forwarded together with the target id and the destination id, in
                // that order.
                WcfClient.MoveTreeNode(viewType, targetIdentifier, destinationIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Managerが保有するデータセンタ一覧取得
        /// </summary>
        /// <param name="virtualCenterIdentifier"></param>
        /// <returns></returns>
        public PhysicalGroupCollection EnumerateDataCenterOfVirtualCenterId(Guid virtualCenterIdentifier)
        {
            try
            {
                // The service method is EnumerateDataCenterByManagerId, so the value passed as
                // virtualCenterIdentifier goes to a lookup keyed by manager id.
                return WcfClient.EnumerateDataCenterByManagerId(virtualCenterIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 仮想スイッチ設定をサーバグループに設定する
        /// </summary>
        /// <param name="groupIdentifier">サーバグループID</param>
        /// <param name="virtualNetworkList">仮想スイッチ一覧</param>
        /// <returns></returns>
        public void SetVirtualNetworkDefinitionToGroup(Guid groupIdentifier, VirtualNetworkDefinitionCollection virtualNetworkList)
        {
            try
            {
                // The collection is sent as given, so an empty collection is forwarded rather than
                // skipped.
                WcfClient.SetVirtualNetworkDefinitionToGroup(groupIdentifier, virtualNetworkList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループに設定されている仮想スイッチ設定を取得する
        /// </summary>
        /// <param name="groupIdentifier">サーバグループID</param>
        public VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(Guid groupIdentifier)
        {
            try
            {
                // Reads the setting that SetVirtualNetworkDefinitionToGroup writes, for the same
                // group id.
                return WcfClient.GetVirtualNetworkDefinition(groupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソース割り当てポリシーを一覧を取得する
        /// </summary>
        /// <returns></returns>
        public PolicyCollection EnumeratePolicy()
        {
            try
            {
                // Lists policies without a group filter, unlike EnumeratePolicyOfGroup.
                return WcfClient.EnumeratePolicy();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マネージャIDからマネージャ情報を取得する
        /// </summary>
        /// <param name="managerIdentifier"></param>
        /// <returns></returns>
        public ManagerCollection EnumerateManagerByManagerId(Guid managerIdentifier)
        {
            try
            {
                // Returns a ManagerCollection even though it looks up a single id, so callers must
                // handle zero or several entries themselves.
                return WcfClient.EnumerateManagerByManagerId(managerIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループのディスク設定一覧取得
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        public HostDiskInformation[] EnumerateServerGroupDiskSetting(Guid groupIdentifier)
        {
            try
            {
                // Reads settings at group level. EnumerateHostDiskSetting below reads them at host
                // level and also takes a model id.
                return WcfClient.EnumerateServerGroupDiskSetting(groupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// The host id goes first and the model id second, both forwarded unchanged.
        /// </summary>
        public HostDiskInformation[] EnumerateHostDiskSetting(Guid hostIdentifier, Guid modelIdentifier)
        {
            try
            {
                return WcfClient.EnumerateHostDiskSetting(hostIdentifier, modelIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サーバグループのディスク設定を更新する
        /// </summary>
        /// <param name="serverGroupId"></param>
        /// <param name="hostDiskInformationList"></param>
        public void UpdateServerGroupDiskSetting(Guid serverGroupId, HostDiskInformation[] hostDiskInformationList)
        {
            try
            {
                // The group id goes first and the whole array follows in the same request.
                WcfClient.UpdateServerGroupDiskSetting(serverGroupId, hostDiskInformationList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ホストのディスク設定を更新する
        /// </summary>
        /// <param name="hostIdentifier"></param>
        /// <param name="hostDiskInformationList"></param>
        public void UpdateHostDiskSetting(Guid hostIdentifier, HostDiskInformation[] hostDiskInformationList)
        {
            try
            {
                // Host-level counterpart of UpdateServerGroupDiskSetting, taking the same kind of
                // array.
                WcfClient.UpdateHostDiskSetting(hostIdentifier, hostDiskInformationList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// グループに配置最適化の設定をする
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <param name="optimizationOption"></param>
        public void SetOptimizedPlacement(Guid groupIdentifier, Dictionary<string, string> optimizationOption)
        {
            try
            {
                // The option dictionary is sent as given. Its keys and values are not checked
                // here.
                WcfClient.SetOptimizedPlacement(groupIdentifier, optimizationOption);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ランタイム環境からマシンを検索する
        /// </summary>
        /// <param name="hostIdentifier"></param>
        /// <param name="vmModelGroupIdentifier"></param>
        /// <returns></returns>
        public MachineCollection EnumerateVMServerOfVMModel(Guid hostIdentifier, Guid vmModelGroupIdentifier, Guid resourcePoolId)
        {
            try
            {
                // The service method is EnumerateVMServerByGroupInfo. It receives the host id, the
                // model group id and the resource pool id in that order.
                return WcfClient.EnumerateVMServerByGroupInfo(hostIdentifier, vmModelGroupIdentifier, resourcePoolId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// グループIDから物理マシン情報を取得する
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        public Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailByGroupId(Guid groupIdentifier)
        {
            try
            {
                // Returns a dictionary keyed by ServerDefinition with MachineDetail values,
                // exactly as the service builds it.
                return WcfClient.EnumerateHostDetailByGroupId(groupIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ノードを移動する
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="targetIdentifiers"></param>
        /// <param name="destinationIdentifier"></param>
        public void MoveTreeNodes(ViewType viewType, Guid[] targetIdentifiers, Guid destinationIdentifier)
        {
            try
            {
                // Multi-target form of MoveTreeNode. Every target id goes to the one destination
                // in a single call.
                WcfClient.MoveTreeNodes(viewType, targetIdentifiers, destinationIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ホストを移動する
        /// </summary>
        /// <param name="hostIds"></param>
        /// <param name="destinationModelId"></param>
        public void MoveHost(Guid[] hostIds, Guid destinationModelId)
        {
            try
            {
                // Every host id goes to the one destination model id in a single call.
                WcfClient.MoveHost(hostIds, destinationModelId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// ESMPROの設定を行う(物理マシン)
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <param name="esmproSettings"></param>
        public void SetEsmproSettingsToGroup(Guid groupIdentifier, Dictionary<string, string> esmproSettings)
        {
            try
            {
                // The service method name is singular, SetEsmproSettingToGroup. The settings
                // dictionary is forwarded unchanged.
                WcfClient.SetEsmproSettingToGroup(groupIdentifier, esmproSettings);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// グループと配下のモデル・ホストの構成情報を取得
        /// </summary>
        /// <param name="groupId"></param>
        public GroupConfigInfo GetGroupConfigInfoByGroupId(Guid groupId)
        {
            try
            {
                // Returns one GroupConfigInfo for the group id, without a null check.
                return WcfClient.GetGroupConfigInfoByGroupId(groupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したグループの配下のモデル一覧とモデル配下のホスト一覧の構成情報を取得
        /// </summary>
        /// <param name="groupId"></param>
        public ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(Guid groupId)
        {
            try
            {
                // A single call returns every ModelGroupConfigInfo entry for the group as an
                // array.
                return WcfClient.EnumerateModelGroupConfigInfoByGroupId(groupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したグループの配下の構築中の物理マシン一覧の構成情報を取得
        /// </summary>
        /// <param name="groupId"></param>
        public HostConfigInfo[] EnumerateHostConfigInfoByGroupId(Guid groupId)
        {
            try
            {
                // A single call returns the group's HostConfigInfo array, unchanged.
                return WcfClient.EnumerateHostConfigInfoByGroupId(groupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 物理マシン一覧を取得する
        /// </summary>
        /// <param name="hostIdentifiers"></param>
        /// <returns></returns>
        public ServerDefinition[] QueryHosts(Guid[] hostIdentifiers)
        {
            try
            {
                // Batch lookup that sends all host ids in one call. The returned array is not
                // matched against the ids by order or length.
                return WcfClient.QueryHosts(hostIdentifiers);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マシンの再構築処理をする
        /// </summary>
        /// <param name="machineIds">マシンIdリスト</param>
        /// <param name="info">Dictionary<メッセージ識別子,厳格度>:承認情報</param>
        /// <returns></returns>
        public string ReconstructMachine(Guid[] machineIds, Dictionary<string, int> info)
        {
            try
            {
                // The approval dictionary is forwarded with the machine ids, and the service's
                // string is returned unparsed.
                return WcfClient.ReconstructMachine(machineIds, info);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マシンをリバート処理をする
        /// </summary>
        /// <param name="machineIds">マシンIdリスト</param>
        /// <param name="info">Dictionary<メッセージ識別子,厳格度>:承認情報</param>
        /// <returns></returns>
        public string RevertMachine(Guid[] machineIds, Dictionary<string, int> info)
        {
            try
            {
                // Same parameters as ReconstructMachine; only the service method differs.
                return WcfClient.RevertMachine(machineIds, info);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マシンプロファイルを適用する
        /// </summary>
        /// <param name="machineIds">マシンIdリスト</param>
        /// <param name="info">Dictionary<メッセージ識別子,厳格度>: 承認情報</param>
        public void ApplyMachineProfile(Guid[] machineIds, Dictionary<string, int> info)
        {
            try
            {
                // Returns nothing, unlike ReconstructMachine and RevertMachine, so the caller gets
                // no result string. Only a fault signals failure.
                WcfClient.ApplyMachineProfile(machineIds, info);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースプールを作成する
        /// </summary>
        /// <param name="resourcePoolCompound"></param>
        /// <param name="selectedGroupId"></param>
        public Dictionary<ResourcePoolCompound, ServerGroup> CreateResourcePool(Guid groupId, ResourcePoolCompound resourcePoolCompound, Guid selectedGroupId)
        {
            try
            {
                // Callers that need the stored pool should read the returned dictionary rather
                // than the resourcePoolCompound they passed in.
                return WcfClient.CreateResourcePool(groupId, resourcePoolCompound, selectedGroupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 指定したリソースプールを更新する
        /// </summary>
        /// <param name="resourcePoolCompound"></param>
        /// <param name="selectedGroupId"></param>
        public Dictionary<ResourcePoolCompound, ServerGroup> UpdateResourcePool(ResourcePoolCompound resourcePoolCompound, Guid selectedGroupId)
        {
            try
            {
                // Takes no parent group id, unlike CreateResourcePool. The compound and the
                // selected group id are forwarded.
                return WcfClient.UpdateResourcePool(resourcePoolCompound, selectedGroupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サブリソースプールを作成する
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="resourcePoolCompound"></param>
        /// <param name="targetGroupId"></param>
        /// <returns></returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> CreateSubResourcePool(Guid parentId, ResourcePoolCompound resourcePoolCompound, Guid targetGroupId)
        {
            try
            {
                // parentId, the compound and targetGroupId are forwarded in that order. The two
                // Guids can be swapped without a compile error.
                return WcfClient.CreateSubResourcePool(parentId, resourcePoolCompound, targetGroupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サブリソースプールの割り当て可能な配下グループを取得する
        /// </summary>
        /// <param name="resourcePoolCompoundId"></param>
        /// <returns></returns>
        public ServerGroup[] EnumurateResourcePoolAllocatableGroup(Guid resourcePoolCompoundId)
        {
            try
            {
                // The wrapper is spelled EnumurateResourcePoolAllocatableGroup while the service
                // call is EnumerateResourcePoolAllocatableGroup. Renaming one does not rename the
                // other.
                return WcfClient.EnumerateResourcePoolAllocatableGroup(resourcePoolCompoundId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// サブリソースプールの更新
        /// </summary>
        /// <param name="subResourcePoolCompound"></param>
        /// <param name="targetGroupId"></param>
        /// <returns></returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> UpdateSubResourcePool(ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId)
        {
            try
            {
                // Update counterpart of CreateSubResourcePool. No parent id is passed; the target
                // group id travels with the compound.
                return WcfClient.UpdateSubResourcePool(subResourcePoolCompound, targetGroupId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Returns DatastoreDetail entries for the group id exactly as the service lists them.
        /// </summary>
        public DatastoreDetail[] EnumerateStoragePool(Guid groupId)
        {
            try
            {
                return WcfClient.EnumerateStoragePool(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// マシンの変更処理をする
        /// </summary>
        /// <param name="machineIds">マシンIdリスト</param>
        /// <param name="machineType">マシン種別</param>
        /// <param name="info">Dictionary<メッセージ識別子,厳格度>: 承認情報</param>
        /// <returns></returns>
        public string ModifyRunningMachine(Guid[] machineIds, ModifyMachineType machineType, Dictionary<string, int> info)
        {
            try
            {
                // machineType is sent together with the ids and the approval dictionary in one
                // call.
                return WcfClient.ModifyRunningMachine(machineIds, machineType, info);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 生存監視モデル情報取得
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public AliveMonitoringDefinition GetAliveMonitoringDefinition(Guid targetId, Guid modelId)
        {
            try
            {
                // targetId goes first and modelId second, both forwarded unchanged.
                return WcfClient.GetAliveMonitoringDefinition(targetId, modelId);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 生存監視モデル更新
        /// </summary>
        /// <param name="def"></param>
        public AliveMonitoringDefinition UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def)
        {
            try
            {
                // Returns the definition the service sends back, which callers should use in place
                // of def afterwards.
                return WcfClient.UpdateAliveMonitoringDefinition(def);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// モニタリングプロファイル取得
        /// </summary>
        /// <param name="type"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public MonitoringProfile GetMonitoringProfile(ElementType type, Guid serverId)
        {
            try
            {
                // The ElementType value and serverId are forwarded together. Nothing here checks
                // that they fit each other.
                return WcfClient.GetMonitoringProfile(type, serverId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// モニタリングプロファイル設定
        /// </summary>
        /// <param name="type"></param>
        /// <param name="targetId"></param>
        /// <param name="monitorProfile"></param>
        /// <returns></returns>
        public MonitoringProfile SetMonitoringProfile(ElementType type, Guid targetId, MonitoringProfile monitorProfile)
        {
            try
            {
                // monitorProfile is sent as given, and the service's returned profile is passed
                // back.
                return WcfClient.SetMonitoringProfile(type, targetId, monitorProfile);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 配下の予約プールが作成可能なリソースプール一覧を取得する
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public ResourcePoolCompound[] EnumerateAvailableResourcePool(Guid groupId, bool isCategoryCreate)
        {
            try
            {
                // isCategoryCreate is forwarded unchanged together with the group id.
                return WcfClient.EnumerateAvailableResourcePool(groupId, isCategoryCreate);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// リソースプールに紐づく予約プールの使用量の見積もり
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public Dictionary<ResourcePoolCompound, EstimatedAllocation[]> EnumerateResourcePoolwithEstimated(Guid groupId)
        {
            try
            {
                // Returns, for each ResourcePoolCompound key, an array of EstimatedAllocation
                // values as the service computed them.
                return WcfClient.EnumerateResourcePoolwithEstimated(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// Takes no arguments and returns the configuration object from the service unchanged.
        /// </summary>
        public RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration()
        {
            try
            {
                return WcfClient.GetRegularAliveMonitoringConfiguration();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }

        }

        /// <summary>
        /// リソースプールをサーバグループに割り当てる configuration>resourcePracticeGroup
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public ResourcePoolCompound[] EnumerateAssignAvailableResourcePool(Guid groupId)
        {
            try
            {
                // Takes a single group id and returns the ResourcePoolCompound array unchanged.
                return WcfClient.EnumerateAssignAvailableResourcePool(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }
        /// <summary>
        /// 配下の予約プールが作成するモデルで使用するXMLモデル定義ファイル名毎の指定した物理プールの使用量を取得する
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="resourcePoolId"></param>
        /// <returns></returns>
        public MachineProfile[] EnumerateNamedMachineProfileWithEstimated(Guid groupId, Guid resourcePoolId)
        {
            try
            {
                // The group id goes first and the resource pool id second.
                return WcfClient.EnumerateNamedMachineProfileWithEstimated(groupId, resourcePoolId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// 組織グループを取得する
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public ServerGroup GetOrganizationGroup(Guid groupId)
        {
            try
            {
                // Returns the ServerGroup the service reports for the given id, without a null
                // check.
                return WcfClient.GetOrganizationGroup(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// グループ種別が変更可能かを判断する
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        public bool CanChangeGroupType(Guid groupIdentifier)
        {
            try
            {
                // A fault becomes TALTANORException, so false only ever comes from the service itself.
                return WcfClient.CanChangeGroupType(groupIdentifier);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// フルパスからグループ情報を取得する。
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public ServerGroup GetCategoryOrModelByPath(string fullPath)
        {
            try
            {
                // fullPath is forwarded as is and is not trimmed, split or checked for emptiness
                // here.
                return WcfClient.GetCategoryOrModelByPath(fullPath);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        /// <summary>
        /// グループが所属しているリソースプールを取得する
        /// </summary>
        /// <param name="groupId"></param>
        public ServerGroup GetTopGroup(Guid groupId)
        {
            try
            {
                // Returns the ServerGroup from the GetTopGroup service call unchanged.
                return WcfClient.GetTopGroup(groupId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new WebConsole.Web.Util.TALTANORException(e));
            }
        }

        #endregion

    }
}
