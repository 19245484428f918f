/*
 * Holds a tree of topology nodes and a flat list of typed links between them, serialized through
 * data contracts. The roots are kept in TopologyNodes, and each node nests further nodes in
 * ChildNodes. NodeAdd appends a node as a new root only when its identifier is not already
 * anywhere in the tree. Otherwise it merges the incoming node's children into the existing node.
 * All lookups and filters recurse depth-first through ChildNodes. ExistNode records the nodes it
 * finds in TopologyNodeCache and checks that cache first on later calls, while FindNode never
 * touches it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZenvoNor.Model;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class IntegratedTopologyNode
    {
        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public NodeType NodeType { get; set; }

        [DataMember]
        public NodeStatus NodeStatus { get; set; }

        [DataMember]
        public IntegratedTopologyNodeType TopologyNodeType { get; set; }

        [DataMember]
        public Boolean TargetInfluence { get; set; }

        [DataMember]
        public List<EventHistory> EventHistories { get; set; }

        [DataMember]
        public String Description { get; set; }

        [DataMember]
        public List<IntegratedTopologyNode> ChildNodes { get; set; }
        /// <summary>
        /// Has no DataMember attribute, so the data contract serializer leaves it out; it only
        /// travels in memory through Copy and NodeAdd.
        /// </summary>
        public Boolean IsAttention { get; set; }

        /// <summary>
        /// Starting both lists empty lets ChildNodeAdd, MergeChildNode and the recursive searches
        /// read ChildNodes without a null check on nodes built here.
        /// </summary>
        public IntegratedTopologyNode(IntegratedTopologyNodeType topologyNodeType)
        {
            this.TopologyNodeType = topologyNodeType;
            this.EventHistories = new List<EventHistory>();
            this.ChildNodes = new List<IntegratedTopologyNode>();
            this.IsAttention = false;
        }

        /// <summary>
        /// Covers the same three node types that IntegratedTopology.FindAllMachineNode filters on.
        /// </summary>
        public Boolean IsMachine
        {
            get
            {
                return (TopologyNodeType == IntegratedTopologyNodeType.Machine) || (TopologyNodeType == IntegratedTopologyNodeType.ManagerModeMachine) || (TopologyNodeType == IntegratedTopologyNodeType.MaintenanceModeMachine);
            }
        }
        /// <summary>
        /// True for the five container-like types; any other type, including the machine types,
        /// gives false.
        /// </summary>
        public Boolean IsGroup
        {
            get
            {
                return (this.TopologyNodeType == IntegratedTopologyNodeType.OperationGroup) ||
                (this.TopologyNodeType == IntegratedTopologyNodeType.ResourcePool) ||
                (this.TopologyNodeType == IntegratedTopologyNodeType.Chassis) ||
                (this.TopologyNodeType == IntegratedTopologyNodeType.VirtualFolder) ||
                (this.TopologyNodeType == IntegratedTopologyNodeType.LparGroup);
            }
        }
        /// <summary>
        /// A null child is ignored, and duplicates are found by Identifier among direct children
        /// only. If a child with the same Guid is already present, the first one stays and the new
        /// one, with its children, is dropped.
        /// </summary>
        public void ChildNodeAdd(IntegratedTopologyNode childNode)
        {
            if (childNode == null)
            {
                return;
            }
            if (!this.ChildNodes.Exists(node => Object.Equals(node.Identifier, childNode.Identifier)))
            {
                this.ChildNodes.Add(childNode);
            }
        }

        /// <summary>
        /// Copies only the scalar fields. TopologyNodeType, EventHistories and ChildNodes keep this
        /// node's own values, so the copy is shallow with respect to the tree.
        /// </summary>
        public void Copy(IntegratedTopologyNode master)
        {
            this.Identifier = master.Identifier;
            this.Name = master.Name;
            this.NodeType = master.NodeType;
            this.NodeStatus = master.NodeStatus;
            this.TargetInfluence = master.TargetInfluence;
            this.Description = master.Description;
            this.IsAttention = master.IsAttention;
        }
    }

    [DataContract]
    public class IntegratedTopologyLink
    {
        [DataMember]
        public Guid SourceId { get; set; }

        [DataMember]
        public Guid TargetId { get; set; }

        [DataMember]
        public String SourceName { get; set; }

        [DataMember]
        public String TargetName { get; set; }

        [DataMember]
        public IntegratedTopologyLinkType TopologyLinkType { get; set; }
    }



    [DataContract]
    public class PopupTopology
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public NodeStatus NodeStatus { get; set; }

        [DataMember]
        public NodeType NodeType { get; set; }

        [DataMember]
        public String StatusReason { get; set; }

        [DataMember]
        public PopupTopologyData[] Datas { get; set; }

        public PopupTopology(String name, NodeStatus nodeStatus, NodeType nodeType, String statusReason)
        {
            this.Name = name;
            this.NodeStatus = nodeStatus;
            this.NodeType = nodeType;
            this.StatusReason = statusReason;
        }
    }

    public class PopupTopologyData
    {
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String Value { get; set; }
    }

    [DataContract]
    public class IntegratedTopology
    {
        [DataMember]
        public List<IntegratedTopologyNode> TopologyNodes { get; set; }
        [DataMember]
        public List<IntegratedTopologyLink> TopologyLinks { get; set; }
        /// <summary>
        /// Maps an identifier to a node found by ExistNode; it is filled only there, and nothing in
        /// this class removes entries.
        /// </summary>
        public Dictionary<Guid, IntegratedTopologyNode> TopologyNodeCache { get; set; }

        public IntegratedTopology()
        {
            this.TopologyNodes = new List<IntegratedTopologyNode>();
            this.TopologyLinks = new List<IntegratedTopologyLink>();
            this.TopologyNodeCache = new Dictionary<Guid, IntegratedTopologyNode>();
        }

        /// <summary>
        /// Returns true only when the node is appended as a new root. If its identifier matches any
        /// node already in the tree, even a nested one, nothing is appended and false is returned.
        /// Name, status and the other fields of the existing node are then left unchanged.
        /// </summary>
        public Boolean NodeAdd(IntegratedTopologyNode targetNode)
        {
            if (targetNode == null)
            {
                return false;
            }
            IntegratedTopologyNode tmpNode = FindNode(targetNode.Identifier);
            if (tmpNode == null)
            {
                TopologyNodes.Add(targetNode);
                return true;
            }
            else
            {
                // IsAttention can only be raised here, never cleared, so once any added copy is
                // flagged the stored node stays flagged.
                if (targetNode.IsAttention == true)
                {
                    tmpNode.IsAttention = true;
                }
                this.MergeChildNode(targetNode);
                return false;
            }
        }

        /// <summary>
        /// For each incoming child, the child is first attached to the stored node, with duplicate
        /// Guids skipped, and then the method recurses on that child. The recursion looks up the
        /// child's identifier again, so if a node with that Guid already existed, its grandchildren
        /// are merged into the existing one. For example, if stored A has child B and incoming A
        /// has child B with child C, C ends up under the stored B.
        /// </summary>
        private void MergeChildNode(IntegratedTopologyNode targetNode)
        {
            IntegratedTopologyNode tmpTargetNode = this.FindNode(targetNode.Identifier);
            if (tmpTargetNode == null)
            {
                return;
            }
            foreach (IntegratedTopologyNode childNode in targetNode.ChildNodes)
            {
                tmpTargetNode.ChildNodeAdd(childNode);
                this.MergeChildNode(childNode);
            }
        }

        /// <summary>
        /// Duplicates are detected by source, target and type together. So A→B and B→A are separate
        /// links, and a Node link and an Order link may join the same pair. The names are copied
        /// when the link is added and are not refreshed if a node is renamed later.
        /// </summary>
        public void NodeLinkAdd(IntegratedTopologyNode sourceNode, IntegratedTopologyNode targetNode)
        {
            if ((sourceNode == null) || (targetNode == null))
            {
                return;
            } 
            if (!this.TopologyLinks.Exists(link => Object.Equals(link.SourceId, sourceNode.Identifier) && Object.Equals(link.TargetId, targetNode.Identifier)
                && (link.TopologyLinkType == IntegratedTopologyLinkType.Node)))
            {
                IntegratedTopologyLink topologyLink = new IntegratedTopologyLink();
                topologyLink.SourceId = sourceNode.Identifier;
                topologyLink.SourceName = sourceNode.Name;
                topologyLink.TargetId = targetNode.Identifier;
                topologyLink.TargetName = targetNode.Name;
                topologyLink.TopologyLinkType = IntegratedTopologyLinkType.Node;
                this.TopologyLinks.Add(topologyLink);
            }
        }

        /// <summary>
        /// Mirrors NodeLinkAdd but with the Order link type, so the duplicate check here ignores
        /// existing Node links.
        /// </summary>
        public void OrderLinkAdd(IntegratedTopologyNode sourceNode, IntegratedTopologyNode targetNode)
        {
            if ((sourceNode == null) || (targetNode == null))
            {
                return;
            }
            if (!this.TopologyLinks.Exists(link => Object.Equals(link.SourceId, sourceNode.Identifier) && Object.Equals(link.TargetId, targetNode.Identifier)
                && (link.TopologyLinkType == IntegratedTopologyLinkType.Order)))
            {
                IntegratedTopologyLink topologyLink = new IntegratedTopologyLink();
                topologyLink.SourceId = sourceNode.Identifier;
                topologyLink.SourceName = sourceNode.Name;
                topologyLink.TargetId = targetNode.Identifier;
                topologyLink.TargetName = targetNode.Name;
                topologyLink.TopologyLinkType = IntegratedTopologyLinkType.Order;
                this.TopologyLinks.Add(topologyLink);
            }
        }

        public IntegratedTopologyNode FindNode(Guid targetId)
        {
            return this.FindNode(this.TopologyNodes, targetId);
        }
        /// <summary>
        /// Checks the whole list at one level before descending into any child list, and returns
        /// the first match found. A null or empty list gives null.
        /// </summary>
        private IntegratedTopologyNode FindNode(List<IntegratedTopologyNode> nodeList, Guid targetId)
        {
            if ((nodeList == null) || (nodeList.Count == 0))
            {
                return null;
            }
            IntegratedTopologyNode targetNode = nodeList.Find(node => Object.Equals(node.Identifier, targetId));
            if (targetNode != null)
            {
                return targetNode;
            }
            foreach (IntegratedTopologyNode node in nodeList)
            {
                targetNode = FindNode(node.ChildNodes, targetId);
                if (targetNode != null)
                {
                    return targetNode;
                }
            }
            return null;
        }

        public Boolean ExistNode(Guid targetId)
        {
            return this.ExistNode(this.TopologyNodes, targetId);
            
        }

        /// <summary>
        /// The empty-list check comes before the cache lookup, so with no root nodes this returns
        /// false even if the cache holds entries. A cached identifier answers true without
        /// searching the tree again.
        /// </summary>
        private Boolean ExistNode(List<IntegratedTopologyNode> nodeList, Guid targetId)
        {
            if ((nodeList == null) || (nodeList.Count == 0))
            {
                return false;
            }
            if (this.TopologyNodeCache.ContainsKey(targetId))
            {
                return true;
            }
            IntegratedTopologyNode targetNode = nodeList.Find(node => Object.Equals(node.Identifier, targetId));
            if (targetNode != null)
            {
                if (!this.TopologyNodeCache.ContainsKey(targetId))
                {
                    this.TopologyNodeCache.Add(targetId, targetNode);
                }
                return true;
            }
            foreach (IntegratedTopologyNode node in nodeList)
            {
                // Descendants are searched with FindNode, so only the node that matches is cached,
                // not the nodes on the path to it.
                targetNode = this.FindNode(node.ChildNodes, targetId);
                if (targetNode != null)
                {
                    if (!this.TopologyNodeCache.ContainsKey(targetId))
                    {
                        this.TopologyNodeCache.Add(targetId, targetNode);
                    }
                    return true;
                }
            }
            return false;
        }

        public List<IntegratedTopologyNode> FindAllMachineNode()
        {
            return FindAllNode(IntegratedTopologyNodeType.Machine, IntegratedTopologyNodeType.ManagerModeMachine, IntegratedTopologyNodeType.MaintenanceModeMachine);
        }
        public List<IntegratedTopologyNode> FindAllNode(params IntegratedTopologyNodeType[] args)
        {
            return FindAllNode(this.TopologyNodes, args);
        }
        /// <summary>
        /// Matches at the current level come first, then the matches under each node in list order.
        /// For example, roots [group G containing machine M1, machine M2] yield [M2, M1]. An empty
        /// args array matches nothing and returns an empty list.
        /// </summary>
        private List<IntegratedTopologyNode> FindAllNode(List<IntegratedTopologyNode> topologyList, params IntegratedTopologyNodeType[] args)
        {
            List<IntegratedTopologyNodeType> nodeType = new List<IntegratedTopologyNodeType>(args);
            List<IntegratedTopologyNode> topologyNodeList = topologyList.FindAll(topology => nodeType.Contains(topology.TopologyNodeType));
            foreach (IntegratedTopologyNode node in topologyList)
            {
                if (node.ChildNodes.Count != 0)
                {
                    topologyNodeList.AddRange(this.FindAllNode(node.ChildNodes, args));
                }
            }
            return topologyNodeList;
        }

        public List<IntegratedTopologyNode> FindAllNode(NodeStatus status)
        {
            return FindAllNode(this.TopologyNodes, status);
        }

        private List<IntegratedTopologyNode> FindAllNode(List<IntegratedTopologyNode> topologyList, NodeStatus status)
        {
            if ((topologyList == null) || (topologyList.Count == 0))
            {
                return new List<IntegratedTopologyNode>();
            }
            // This is a bitwise test, so a node matches when its status holds every bit set in
            // status. A status value of 0 therefore matches every node.
            List<IntegratedTopologyNode> nodeList = topologyList.FindAll(node => (node.NodeStatus & status) == status);
            foreach (IntegratedTopologyNode node in topologyList)
            {
                if (node.ChildNodes.Count != 0)
                {
                    nodeList.AddRange(this.FindAllNode(node.ChildNodes, status));
                }
            }
            return nodeList;
        }

        public List<IntegratedTopologyNode> FindEffectedNode()
        {
            return FindEffectedNode(this.TopologyNodes);
        }

        /// <summary>
        /// Collects nodes whose TargetInfluence is true, with the same level-first ordering as
        /// FindAllNode.
        /// </summary>
        private List<IntegratedTopologyNode> FindEffectedNode(List<IntegratedTopologyNode> topologyList)
        {
            if ((topologyList == null) || (topologyList.Count == 0))
            {
                return new List<IntegratedTopologyNode>();
            }
            List<IntegratedTopologyNode> nodeList = topologyList.FindAll(node => node.TargetInfluence);
            foreach (IntegratedTopologyNode node in topologyList)
            {
                if (node.ChildNodes.Count != 0)
                {
                    nodeList.AddRange(this.FindEffectedNode(node.ChildNodes));
                }
            }
            return nodeList;
        }
    }
}
