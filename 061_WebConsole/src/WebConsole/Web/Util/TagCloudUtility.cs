/*
 * Filters machine and host lists with a tag cloud. The list methods first cache the full set in
 * session, with machines under "physical" and hosts under "operationshost". They then fetch the
 * group's tag cloud cluster for the stored tag history, write its view object and selected tab id
 * into serializerData, and pick cached items by the cluster's ServerIds. The cache must be filled
 * before ServerIds are resolved against it. When the stored history matches no servers, the
 * history is cleared and the cloud is fetched again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Web;

using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Perspective.Common;
using WebConsole.Serialize;
using System.Linq;

namespace WebConsole.Web.Util
{
    public class TagCloudUtility
    {
        public static string MACHINELIST_SESSION_KEY = "physical";

        public static string HOSTLIST_SESSION_KEY = "operationshost";

        public static string TAGCLOUD_ID = "tagcloud";

        /// <summary>
        /// Appended to TAGCLOUD_ID, this gives the key "tagcloud.selectedIndex" in serializerData.
        /// </summary>
        public static string SELECTED_INDEX_KEY = ".selectedIndex";

        public enum NodeType
        {
            unKnow, resourceSmartGroup, resourceMachineNode, resourceGroupNode, virtualSmartGroup, virtualManager, virtualOther, operationsGroupNode
        };

        
        public static void GetMachineAndSaveToSession(Guid groupId, NodeType nodeType)
        {
            ISmartGroupManager smartGroupManager = TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name) as ISmartGroupManager;

            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

            MachineDetail[] machines = null;

            // The virtual node types, operationsGroupNode and unKnow leave machines null, and that
            // null is still saved under the session key.
            switch (nodeType)
            {
                case NodeType.resourceMachineNode:
                    machines = machineManager.EnumerateMachineDetailByManagedStatus(ManagedStatus.Managed).ToArray();
                    break;
                case NodeType.resourceSmartGroup:
                    machines = smartGroupManager.EnumerateMachineDetailBySmartGroupIdAndManagedStatus(groupId, ManagedStatus.Managed);
                    break;
                case NodeType.resourceGroupNode:
                    machines = machineManager.EnumerateMachineDetailByPhysicalGroupId(groupId).ToArray();
                    break;
                case NodeType.virtualSmartGroup:
                    break;
                case NodeType.virtualManager:
                    break;
                case NodeType.virtualOther:
                    break;

            }
            TALTANORUtility.SaveMachinesToSession<MachineDetail>(new Hashtable { { MACHINELIST_SESSION_KEY, machines } });
        }

        public static TagCloudCluster GetTagCloud(Hashtable serializerData, Guid groupId, string history, NodeType nodeType)
        {
            ITagCloudManager tagCloudManager = (TALTANORUtility.GetManagerByType(typeof(ITagCloudManager).Name)) as ITagCloudManager;
            TagCloudCluster tagCloud = null;
            // Node types without a case leave tagCloud null, which is still passed to
            // ToViewObject.
            switch (nodeType)
            {
                case NodeType.resourceMachineNode:
                    tagCloud = tagCloudManager.GetTagCloudClusterByManagedStatus(history);
                    break;
                case NodeType.resourceSmartGroup:
                    tagCloud = tagCloudManager.GetTagCloudClusterBySmartGroupIdAndManagedStatus(groupId, history);
                    break;
                case NodeType.resourceGroupNode:
                    tagCloud = tagCloudManager.GetTagCloudClusterByPhysicalGroupId(groupId, history);
                    break;
                case NodeType.operationsGroupNode:
                    tagCloud = tagCloudManager.GetOperationTagCloudClusterByServerGroupId(groupId, history);
                    break;
            }
            // Each entry is removed before it is added because Hashtable.Add throws on an existing
            // key. Repeated calls therefore replace the entries.
            if (serializerData.Contains(TAGCLOUD_ID))
            {
                serializerData.Remove(TAGCLOUD_ID);
            }
            serializerData.Add(TAGCLOUD_ID, tagCloudManager.ToViewObject(tagCloud, history));

            if (serializerData.Contains(TAGCLOUD_ID + SELECTED_INDEX_KEY))
            {
                serializerData.Remove(TAGCLOUD_ID + SELECTED_INDEX_KEY);
            }
            serializerData.Add(TAGCLOUD_ID + SELECTED_INDEX_KEY, TALTANORUtility.GetSelectedTabPageId(groupId, TAGCLOUD_ID));
            return tagCloud;
        }

        public static List<MachineDetail> GetMachineList(Guid groupId, Hashtable serializerData, NodeType nodeType)
        {
            GetMachineAndSaveToSession(groupId, nodeType);
            string history = TALTANORUtility.GetTagHistories(groupId, TAGCLOUD_ID);

            TagCloudCluster tagCloud = GetTagCloud(serializerData, groupId, history, nodeType);
            // A null cluster returns null, so callers must handle a missing list.
            if (tagCloud == null)
            {
                return null;
            }
            // If the stored history narrows the cloud to zero servers, the history is reset to
            // null and the full cloud is fetched. The reset means the next visit starts
            // unfiltered.
            if (tagCloud.ServerIds.Count() == 0)
            {
                TALTANORUtility.SetTagHistories(groupId, TAGCLOUD_ID, null);
                tagCloud = GetTagCloud(serializerData, groupId, null, nodeType);
            }
            List<MachineDetail> machines = TALTANORUtility.GetMachinesFromCacheByMachineIds<MachineDetail>(TagCloudUtility.MACHINELIST_SESSION_KEY, tagCloud.ServerIds);

            return machines;
        }

        public static List<HostInformation> GetHostList(Guid groupId, Hashtable serializerData)
        {
            GetHostAndSaveToSession(groupId);
            string history = TALTANORUtility.GetTagHistories(groupId, TAGCLOUD_ID);

            TagCloudCluster tagCloud = GetTagCloud(serializerData, groupId, history, NodeType.operationsGroupNode);
            if (tagCloud == null)
            {
                return null;
            }
            if (tagCloud.ServerIds.Count() == 0)
            {
                TALTANORUtility.SetTagHistories(groupId, TAGCLOUD_ID, null);
                tagCloud = GetTagCloud(serializerData, groupId, null, NodeType.operationsGroupNode);
            }
            List<HostInformation> machines = TALTANORUtility.GetMachinesFromCacheByMachineIds<HostInformation>(TagCloudUtility.HOSTLIST_SESSION_KEY, tagCloud.ServerIds);
            return machines;
        }

        public static void GetHostAndSaveToSession(Guid groupId)
        {
            IGroupManager serverGroupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

            HostInformation[] hostInfos = GroupUitlity.GetHostListInformation(groupId);

            TALTANORUtility.SaveMachinesToSession<HostInformation>(new Hashtable { { HOSTLIST_SESSION_KEY, hostInfos } });
        }

        /// <summary>
        /// Unlike GetMachineList, this does not refresh the session cache, so an earlier call must
        /// have filled it. The given history becomes the stored history, and an empty match is not
        /// reset.
        /// </summary>
        public static List<T> SearchByTagHistory<T>(Guid groupId, string history, Hashtable serializerData, NodeType nodeType)
        {
            TagCloudCluster tagCloud = GetTagCloud(serializerData, groupId, history, nodeType);
            TALTANORUtility.SetTagHistories(groupId, TAGCLOUD_ID, history);
            string key = MACHINELIST_SESSION_KEY;
            // Only operations group nodes read hosts; every other node type reads the machine
            // cache.
            if (nodeType == NodeType.operationsGroupNode)
            {
                key = HOSTLIST_SESSION_KEY;
            }
            List<T> machines = TALTANORUtility.GetMachinesFromCacheByMachineIds<T>(key, tagCloud.ServerIds);

            return machines;
        }

        /// <summary>
        /// Machine and operations nodes pass straight through. Otherwise the physical group's type
        /// chooses the node type: Rack and UserSetting map to resourceGroupNode, SmartGroup maps to
        /// resourceSmartGroup, and any other type returns an empty list.
        /// </summary>
        public static List<T> SearchMachine<T>(Hashtable serializerData, Guid groupId, string history, int maxRow, NodeType node)
        {
            if (node == NodeType.resourceMachineNode)
            {
                return SearchByTagHistory<T>(groupId, history, serializerData, node);
            }
            if (node == NodeType.operationsGroupNode)
            {
                return SearchByTagHistory<T>(groupId, history, serializerData, node);
            }
            PhysicalGroupType type = GetPhysicalGroupType(groupId);
            switch (type)
            {
                case PhysicalGroupType.Rack:
                case PhysicalGroupType.UserSetting:
                    return SearchByTagHistory<T>(groupId, history, serializerData, NodeType.resourceGroupNode);
                case PhysicalGroupType.SmartGroup:
                    return SearchByTagHistory<T>(groupId, history, serializerData, NodeType.resourceSmartGroup);
                default:
                    return new List<T>();
            }
        }

        public static PhysicalGroupType GetPhysicalGroupType(Guid PhysicalGroupId)
        {
            IPhysicalGroupManager manager = (TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name)) as IPhysicalGroupManager;
            // The group must exist, because its Type is read without a null check.
            PhysicalGroup group = manager.QueryResource(PhysicalGroupId);
            return group.Type;
        }
    }
}
