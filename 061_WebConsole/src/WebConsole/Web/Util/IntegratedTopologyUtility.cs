/*
 * Builds the client model for the integrated topology view of one node. It fetches an
 * IntegratedTopology from the manager and groups its nodes into rows (AllNodes), whose order and
 * types come from the configured "Hierarchy.HierarchyBeside" list. It also copies the links and
 * adds two layout values from configuration. Tenant and Category nodes at the "Operation" level
 * are spread over rows by depth through GetHierarchy, while operation-group nodes gather in one
 * shared row. Every node, with its status text and icon path, is converted by
 * GetNodesByIntegratedTopologyNode. The static fields hasOperationGroup and parentId carry state
 * between these methods and persist between calls.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using WebConsole.Perspective.Common;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Linq;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// 统合视图工具类。
    /// </summary>
    public class IntegratedTopologyUtility
    {
        public static int EventTableCellNum { get; set; }
        /// <summary>
        /// Records that an operation-group node landed in the row being built; GetHierarchy also
        /// sets it, and the level loop reads it afterward to decide how the row is appended.
        /// </summary>
        private static bool hasOperationGroup = false;

        /// <summary>
        /// Id of the most recently converted DiskArray node, handed to StoragePool and DiskVolume
        /// nodes that are converted after it.
        /// </summary>
        private static string parentId { get; set; }

        public static TALTANORIntegratedTopology GetTALTANORIntegratedTopology(Guid guid, ZenvoNor.IntegratedTopologyNodeType integratedTopologyNodeType)
        {

            TALTANORIntegratedTopology taltanorIntegratedTopology = new TALTANORIntegratedTopology();
            taltanorIntegratedTopology.AllNodes = new List<TALTANORIntegratedTopology.HierarchyNodes>();
            taltanorIntegratedTopology.AllLinks = new List<TALTANORIntegratedTopology.Link>();
            List<TALTANORIntegratedTopology.Link> tempLinks = new List<TALTANORIntegratedTopology.Link>();
            WebConsole.Business.IIntegratedTopologyManager it = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IIntegratedTopologyManager).Name) as WebConsole.Business.IIntegratedTopologyManager;
            ZenvoNor.UniversalConnector.IntegratedTopology integratedTopology = it.GetIntegratedTopology(guid, integratedTopologyNodeType);
            // A null topology or an empty level list returns the model with empty node and link
            // lists and no Custom values.
            if (integratedTopology != null)
            {
                System.Collections.ArrayList strArray = IntegratedTopologyConfigManager.Instance.GetHierarchyArrayValue("Topology", "Hierarchy.HierarchyBeside");
                if (strArray != null && strArray.Count > 0)
                {
                    bool flag = false;
                    bool flagOne = true;
                    if (integratedTopology.TopologyNodes.Count > 0)
                    {

                        // Each configured entry i describes one level. The flags reset per level:
                        // flag means some node matched, and flagOne stays true unless Tenant or
                        // Category nodes were placed straight into rows.
                        for (int i = 0; i < strArray.Count; i++)
                        {
                            flag = false;
                            flagOne = true;
                            hasOperationGroup = false;
                        TALTANORIntegratedTopology.HierarchyNodes hb = new TALTANORIntegratedTopology.HierarchyNodes();
                            hb.Nodes = new List<TALTANORIntegratedTopology.Node>();
                            // An entry with commas joins several node types in one row; e.g.
                            // "PhysicalSwitch,FCSwitch" collects top-level nodes of either type,
                            // grouped in the order the types are listed.
                            if (strArray[i].ToString().IndexOf(",") > -1)
                        {
                            string[] lower = strArray[i].ToString().Split(Convert.ToChar(","));
                                for (int j = 0; j < lower.Length; j++)
                                {
                                    // Only top-level nodes are matched here; their children travel
                                    // inside each converted node.
                                    foreach (ZenvoNor.UniversalConnector.IntegratedTopologyNode vnode in integratedTopology.TopologyNodes)
                                    {
                                        if (IsHierarchyType(vnode.TopologyNodeType, lower[j]))
                                        {
                                            TALTANORIntegratedTopology.Node stringnode = new TALTANORIntegratedTopology.Node();
                                            stringnode = GetNodesByIntegratedTopologyNode(stringnode, vnode);
                                            hb.Nodes.Add(stringnode);
                                            flag = true;
                                            hasOperationGroup = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                            // inumber is the level index, used as the row into which Tenant and
                            // Category nodes are placed.
                            int inumber = 0;
                                foreach (ZenvoNor.UniversalConnector.IntegratedTopologyNode vnode in integratedTopology.TopologyNodes)
                                {
                                    inumber = i;
                                    if (vnode.TopologyNodeType == ZenvoNor.IntegratedTopologyNodeType.Tenant ||
                                        vnode.TopologyNodeType == ZenvoNor.IntegratedTopologyNodeType.Category ||
                                        vnode.TopologyNodeType == ZenvoNor.IntegratedTopologyNodeType.OperationGroup)
                                    {
                                        // The "Operation" level handles Tenant, Category and
                                        // OperationGroup nodes specially; the continue below keeps
                                        // them from also being matched by type.
                                        if (strArray[i].ToString() == "Operation")
                                        {
                                            if (vnode.TopologyNodeType != ZenvoNor.IntegratedTopologyNodeType.OperationGroup)
                                            {
                                                TALTANORIntegratedTopology.Node stringnode = new TALTANORIntegratedTopology.Node();
                                                stringnode = GetNodesByIntegratedTopologyNode(stringnode, vnode);
                                                stringnode.OperationTop = true;

                                                // Pads AllNodes with empty rows until index inumber
                                                // exists; e.g. with 1 row and inumber 3, rows 1 to 3
                                                // are added.
                                                while (inumber >= taltanorIntegratedTopology.AllNodes.Count)
                                                {
                                                    taltanorIntegratedTopology.AllNodes.Add(new TALTANORIntegratedTopology.HierarchyNodes());
                                                    ((TALTANORIntegratedTopology.HierarchyNodes)taltanorIntegratedTopology.AllNodes[taltanorIntegratedTopology.AllNodes.Count - 1]).Nodes = new List<TALTANORIntegratedTopology.Node>();
                                                }

                                                ((TALTANORIntegratedTopology.HierarchyNodes)taltanorIntegratedTopology.AllNodes[inumber]).Nodes.Add(stringnode);
                                                if (vnode.ChildNodes.Count > 0)
                                                {
                                                    // Descendants go one row further down per depth
                                                    // level; operation-group descendants go into hb
                                                    // instead.
                                                    GetHierarchy(vnode.ChildNodes.ToArray(), inumber, taltanorIntegratedTopology, hb);
                                                }
                                                // Keeps hb from being appended as an ordinary row,
                                                // since these nodes are already stored in AllNodes.
                                                flagOne = false;
                                            }
                                            else
                                            {
                                                TALTANORIntegratedTopology.Node stringnode = new TALTANORIntegratedTopology.Node();
                                                stringnode = GetNodesByIntegratedTopologyNode(stringnode, vnode);
                                                stringnode.OperationTop = true;
                                                hb.Nodes.Add(stringnode);
                                                flag = true;
                                                // Marks hb as the operation-group row, so after the
                                                // loop it is appended and its position is recorded.
                                                hasOperationGroup = true;
                                            }
                                            continue;
                                        }
                                    }

                                    // All other nodes and levels are matched by enum value; a
                                    // match clears hasOperationGroup, so the last node processed
                                    // decides that flag for the level.
                                    if (IsHierarchyType(vnode.TopologyNodeType, strArray[i].ToString()))
                                    {
                                        TALTANORIntegratedTopology.Node stringnode = new TALTANORIntegratedTopology.Node();
                                        stringnode = GetNodesByIntegratedTopologyNode(stringnode, vnode);
                                        stringnode.OperationTop = false;
                                        hb.Nodes.Add(stringnode);
                                        flag = true;
                                        hasOperationGroup = false;
                                    }
                                }
                            }
                            if (flag)
                            {
                                // An ordinary row is appended only when something matched, no node
                                // was placed directly, and the row holds no operation group.
                                if (flagOne && !hasOperationGroup) taltanorIntegratedTopology.AllNodes.Add(hb);
                            }
                            if (hasOperationGroup)
                            {
                                // OperationNumber is the 1-based position hb takes once added;
                                // e.g. with 3 rows already present it is 4, and hb becomes index
                                // 3.
                                taltanorIntegratedTopology.OperationNumber = taltanorIntegratedTopology.AllNodes.Count + 1;
                                taltanorIntegratedTopology.AllNodes.Add(hb);
                            }
                        }
                    }
                    if (integratedTopology.TopologyLinks.Count > 0)
                    {
                        // Links are copied as they are, with ids converted by GuidToString and the
                        // link type given as its enum name.
                        foreach (ZenvoNor.UniversalConnector.IntegratedTopologyLink link in integratedTopology.TopologyLinks)
                        {
                            TALTANORIntegratedTopology.Link lin = new TALTANORIntegratedTopology.Link();
                            lin.SourceId = TALTANORUtility.GuidToString(link.SourceId);
                            lin.TargetId = TALTANORUtility.GuidToString(link.TargetId);
                            lin.SourceName = link.SourceName;
                            lin.TargetName = link.TargetName;
                            lin.TopologyLinkType = link.TopologyLinkType.ToString();
                            taltanorIntegratedTopology.AllLinks.Add(lin);
                        }
                    }

                    // Both layout values are read as strings, with "40" used when a setting is
                    // absent.
                    string point = IntegratedTopologyConfigManager.Instance.GetStringValue("Topology", "CustomValue.Point", "40");
                    string heightinterval = IntegratedTopologyConfigManager.Instance.GetStringValue("Topology", "CustomValue.HeightInterval", "40");

                    taltanorIntegratedTopology.Custom = new TALTANORIntegratedTopology.CustomValue();
                    taltanorIntegratedTopology.Custom.Heightinterval = heightinterval;
                    taltanorIntegratedTopology.Custom.Point = point;
                }
            }
            return taltanorIntegratedTopology;
        }

        /// <summary>
        /// Whether a node is of the type a hierarchy level names. Compared by value: under Mono the name of a
        /// value with several names (another version's spellings) is any of them.
        /// </summary>
        private static bool IsHierarchyType(ZenvoNor.IntegratedTopologyNodeType nodeType, string name)
        {
            ZenvoNor.IntegratedTopologyNodeType hierarchyType;
            return Enum.TryParse(name, out hierarchyType) && nodeType == hierarchyType;
        }

        private static void GetHierarchy(ZenvoNor.UniversalConnector.IntegratedTopologyNode[] TopologyNodes, int m, TALTANORIntegratedTopology taltanorIt, TALTANORIntegratedTopology.HierarchyNodes taltanorHb)
        {
            // Children sit one row below their parent, so the depth index rises before they are
            // placed.
            m++;
            foreach (ZenvoNor.UniversalConnector.IntegratedTopologyNode vnode in TopologyNodes)
            {
                TALTANORIntegratedTopology.Node stringnode = new TALTANORIntegratedTopology.Node();
                stringnode = GetNodesByIntegratedTopologyNode(stringnode, vnode);
                if (vnode.TopologyNodeType != ZenvoNor.IntegratedTopologyNodeType.OperationGroup)
                {
                    // Grows AllNodes by a single row when index m is not yet present; e.g. with 3
                    // rows and m of 3, a fourth row is created for this node.
                    if (m >= taltanorIt.AllNodes.Count)
                    {
                        taltanorIt.AllNodes.Add(new TALTANORIntegratedTopology.HierarchyNodes());
                        ((TALTANORIntegratedTopology.HierarchyNodes)taltanorIt.AllNodes[m]).Nodes = new List<TALTANORIntegratedTopology.Node>();
                    }



                    ((TALTANORIntegratedTopology.HierarchyNodes)taltanorIt.AllNodes[m]).Nodes.Add(stringnode);
                }
                else
                {
                    // Operation-group nodes at any depth go into the shared row passed in and set
                    // the flag that the caller reads.
                    taltanorHb.Nodes.Add(stringnode);
                    hasOperationGroup = true;
                }
                // Recursion continues for every node, so descendants of an operation group still
                // go to deeper rows.
                if (vnode.ChildNodes.Count > 0)
                {

                    GetHierarchy(vnode.ChildNodes.ToArray(), m, taltanorIt, taltanorHb);
                }
            }
        }

        /// <summary>
        /// 把IntegratedTopologyNode转换成wen可以序列化的node
        /// </summary>
        /// <param name="taltanorNode">Node</param>
        /// <param name="node">IntegratedTopologyNode</param>
        /// <returns>转换后的Node</returns>
        private static TALTANORIntegratedTopology.Node GetNodesByIntegratedTopologyNode(TALTANORIntegratedTopology.Node taltanorNode, IntegratedTopologyNode node)
        {
            // Fills the passed node with identity, status text, type names, icon and description,
            // then returns that same node.
            taltanorNode.Id = TALTANORUtility.GuidToString(node.Identifier);
            taltanorNode.Name = node.Name;
            taltanorNode.NodeStatus = GetNodeStatus(node.NodeStatus);
            taltanorNode.NodeType = node.NodeType.ToString();
            taltanorNode.TargetInfluence = node.TargetInfluence;
            taltanorNode.TopologyNodeType = node.TopologyNodeType.ToString();
            // Because conversion visits a parent before its children, a StoragePool or DiskVolume
            // under a DiskArray picks up that array's id as its ParentId.
            if (taltanorNode.TopologyNodeType == IntegratedTopologyNodeType.DiskArray.ToString())
            {
                parentId = taltanorNode.Id;
            }
            if (taltanorNode.TopologyNodeType == IntegratedTopologyNodeType.StoragePool.ToString())
            {
                taltanorNode.ParentId = parentId;
            }
            if (taltanorNode.TopologyNodeType == IntegratedTopologyNodeType.DiskVolume.ToString())
            {
                taltanorNode.ParentId = parentId;
            }
            taltanorNode.Icon = IntegratedTopologyUtility.GetIntegratedTopologyIcon(node.TopologyNodeType, node.NodeStatus, node.NodeType);
            taltanorNode.Description = node.Description;
            // Nested children are copied into Nodes recursively, except for Tenant and Category
            // nodes, whose children are not nested here.
            if (node.ChildNodes.Count > 0 &&
                !(node.TopologyNodeType == ZenvoNor.IntegratedTopologyNodeType.Tenant ||
                  node.TopologyNodeType == ZenvoNor.IntegratedTopologyNodeType.Category))
            {
                taltanorNode.Nodes = new List<TALTANORIntegratedTopology.Node>();
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    TALTANORIntegratedTopology.Node vic = new TALTANORIntegratedTopology.Node();
                    vic = GetNodesByIntegratedTopologyNode(vic, node.ChildNodes[i]);
                    taltanorNode.Nodes.Add(vic);
                }
            }

            return taltanorNode;
        }


        /// <summary>
        /// 获得系统连携节点图标路径
        /// </summary>
        /// <param name="topologyNodeType">系统连携节点类型</param>
        /// <param name="nodeStatus">节点状态</param>
        /// <param name="nodeType">机器节点类型</param>
        /// <returns>系统连携节点图标路径</returns>
        public static string GetIntegratedTopologyIcon(ZenvoNor.IntegratedTopologyNodeType topologyNodeType, ZenvoNor.NodeStatus nodeStatus, ZenvoNor.NodeType nodeType)
        {
            try
            {
                // Group types take icons from the group view, and machines from the resource view
                // keyed by the detailed machine status. Storage pools and volumes build a path
                // from the status; e.g. a DiskVolume in Error gives
                // "Images/Storage/diskvolume_Error.gif".
                switch (topologyNodeType)
                {
                    case IntegratedTopologyNodeType.Tenant:
                    case IntegratedTopologyNodeType.Category:
                    case IntegratedTopologyNodeType.OperationGroup:
                        return TALTANORTreeUtil.GetTreeResource(ZenvoNor.DataAccess.ViewType.GroupView, nodeType).TreeIcons[GetNodeStatus(nodeStatus)];
                    case ZenvoNor.IntegratedTopologyNodeType.PhysicalMachine:
                    case ZenvoNor.IntegratedTopologyNodeType.VirtualMachine:
                    case ZenvoNor.IntegratedTopologyNodeType.VirtualMachineServer:
                    case ZenvoNor.IntegratedTopologyNodeType.LogicalMachine:
                        return TALTANORTreeUtil.GetTreeResource(ZenvoNor.DataAccess.ViewType.ResourceView, nodeType).TreeIcons[GetMachineNodeStatus(nodeStatus)];
                    case IntegratedTopologyNodeType.DiskVolume:
                        return "Images/Storage/diskvolume_" + GetNodeStatus(nodeStatus) + ".gif";
                    case IntegratedTopologyNodeType.StoragePool:
                        return "Images/Storage/storagepool_" + GetNodeStatus(nodeStatus) + ".gif";
                    case IntegratedTopologyNodeType.DiskArray:
                    case ZenvoNor.IntegratedTopologyNodeType.PhysicalSwitch:
                    case ZenvoNor.IntegratedTopologyNodeType.CustomObject:
                    case ZenvoNor.IntegratedTopologyNodeType.CustomSwitch:
                    case ZenvoNor.IntegratedTopologyNodeType.CustomDiskArray:
                    case ZenvoNor.IntegratedTopologyNodeType.CustomOther:
                    case ZenvoNor.IntegratedTopologyNodeType.FCSwitch:
                    case ZenvoNor.IntegratedTopologyNodeType.UPS:
                    case ZenvoNor.IntegratedTopologyNodeType.EMCard:
                    case ZenvoNor.IntegratedTopologyNodeType.Rack:
                        return TALTANORTreeUtil.GetTreeResource(ZenvoNor.DataAccess.ViewType.ResourceView, nodeType).TreeIcons[GetNodeStatus(nodeStatus)];
                    default:
                        return "Images/unknown.gif";
                }
            }
            catch (Exception)
            {
                // Any exception during the icon lookup falls back to the same unknown image as an
                // unlisted type.
                return "Images/unknown.gif";
            }
        }

        public static string GetNodeStatus(ZenvoNor.NodeStatus nodeStatus)
        {
            // Flags are tested in the order Normal, Error, Warning, and the first one present
            // wins; e.g. Normal|Warning gives "Normal" and Error|Warning gives "Error".
            if ((nodeStatus & ZenvoNor.NodeStatus.Normal) == ZenvoNor.NodeStatus.Normal)
            {
                return "Normal";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Error) == ZenvoNor.NodeStatus.Error)
            {
                return "Error";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Warning) == ZenvoNor.NodeStatus.Warning)
            {
                return "Warning";
            }
            else
            {
                return "Unknown";
            }
        }

        private static string GetMachineNodeStatus(ZenvoNor.NodeStatus nodeStatus)
        {
            // Normal and Pool are refined by power state, with PowerOn checked before
            // PowerSuspend; e.g. Pool|PowerSuspend gives "Suspend" and Pool alone gives "Pool".
            // The other flags follow in a fixed priority order.
            if ((nodeStatus & ZenvoNor.NodeStatus.Normal) == ZenvoNor.NodeStatus.Normal)
            {
                if ((nodeStatus & ZenvoNor.NodeStatus.PowerOn) == ZenvoNor.NodeStatus.PowerOn)
                {
                    return "PowerOn";
                }
                else if ((nodeStatus & ZenvoNor.NodeStatus.PowerSuspend) == ZenvoNor.NodeStatus.PowerSuspend)
                {
                    return "Suspend";
                }
                else
                {
                    return "Normal";
                }
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Error) == ZenvoNor.NodeStatus.Error)
            {
                return "Error";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Warning) == ZenvoNor.NodeStatus.Warning)
            {
                return "Warning";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Maintenance) == ZenvoNor.NodeStatus.Maintenance)
            {
                return "Maintenance";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Execute) == ZenvoNor.NodeStatus.Execute)
            {
                return "Execute";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Pool) == ZenvoNor.NodeStatus.Pool)
            {
                if ((nodeStatus & ZenvoNor.NodeStatus.PowerOn) == ZenvoNor.NodeStatus.PowerOn)
                {
                    return "PowerOn";
                }
                else if ((nodeStatus & ZenvoNor.NodeStatus.PowerSuspend) == ZenvoNor.NodeStatus.PowerSuspend)
                {
                    return "Suspend";
                }
                else
                {
                    return "Pool";
                }
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Lost) == ZenvoNor.NodeStatus.Lost)
            {
                return "Lost";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.DeletePending) == ZenvoNor.NodeStatus.DeletePending)
            {
                return "DeletePending";
            }
            else if ((nodeStatus & ZenvoNor.NodeStatus.Discovered) == ZenvoNor.NodeStatus.Discovered)
            {
                return "Discovered";
            }
            else
            {
                return "Unknown";
            }
        }
    }
}
