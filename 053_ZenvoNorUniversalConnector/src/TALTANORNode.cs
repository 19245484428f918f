/*
 * Builds and works on a tree of serializable view nodes for machines, virtualization servers,
 * managers, server and physical groups, disk arrays, network devices, software, images and custom
 * objects. Most Create*Node methods fill a node the caller supplies from one model object. They
 * choose its NodeType through ConvertToNodeType and the private Get*NodeType mappers, and its
 * NodeStatus flags through a ConvertToNodeStatus overload. The methods that take a parent copy its
 * Identifier into ParentId but never add the node to the parent's ChildNodes, so the caller builds
 * the tree. On a finished tree, CalculateSummaryInRole recounts summaries bottom-up,
 * GenerateNodeFullPath writes slash-joined paths top-down, SortTALTANORNode orders every level,
 * and the Search and Filter methods walk ChildNodes recursively. The class holds no static state;
 * the node tree is the only shared data, and several of these methods change it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Only the members marked DataMember take part in data contract serialization, so the four
    /// role flags further down are not part of the contract and live only in memory. The data
    /// contract serializer does not run constructors, so a deserialized node holds whatever lists
    /// and values the serialized data carried.
    /// </summary>
    [DataContract()]
    public class TALTANORNode
    {
        private Guid m_Identifier;
        private string m_Name;
        private Guid m_ParentId;
        private NodeType m_Type;
        /// <summary>
        /// Counts of member states for group-like nodes. The Create methods take it from their
        /// caller, and CalculateSummaryInRole replaces it with a fresh object on every node that
        /// has children.
        /// </summary>
        private ZenvoNor.Model.GroupMachineSummary m_GroupMachineSummary;
        private HardwareStatus m_HardwareStatus;
        private bool m_IsEnable;
        private NodeCapability m_NodeCapability;
        /// <summary>
        /// Every tree walk in this class reads this list without a null check, so each node must
        /// hold a list here, possibly an empty one.
        /// </summary>
        private List<TALTANORNode> m_ChildNodes;
        private List<String> m_FullPath;
        /// <summary>
        /// Flags value. The converters and SetConnectionStatusToTALTANORNode combine bits with |
        /// and remove them with &amp; ~, so one node can carry a health bit, a managed bit, a power
        /// bit and a connection bit at the same time.
        /// </summary>
        private NodeStatus m_Status;
        
        [DataMember()]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        [DataMember()]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Guid.Empty marks a node without a parent. Disk array and custom object nodes always get
        /// it, and the other Create methods leave this value untouched when no parent node is
        /// passed.
        /// </summary>
        [DataMember()]
        public System.Guid ParentId
        {
            get { return m_ParentId; }
            set { m_ParentId = value; }
        }

        /// <summary>
        /// Read by the Is* tests, the sort comparer and the type search, so a node whose type maps
        /// to Unknown drops out of all of them.
        /// </summary>
        [DataMember()]
        public NodeType NodeType
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        [DataMember()]
        public ZenvoNor.Model.GroupMachineSummary GroupMachineSummary
        {
            get { return m_GroupMachineSummary; }
            set { m_GroupMachineSummary = value; }
        }

        [DataMember()]
        public HardwareStatus HardwareStatus
        {
            get { return m_HardwareStatus; }
            set { m_HardwareStatus = value; }
        }

        [DataMember()]
        public bool IsEnable
        {
            get { return m_IsEnable; }
            set { m_IsEnable = value; }
        }

        [DataMember()]
        public NodeCapability NodeCapability
        {
            get { return m_NodeCapability; }
            set { m_NodeCapability = value; }
        }

        [DataMember()]
        public List<TALTANORNode> ChildNodes
        {
            get { return m_ChildNodes; }
            set { m_ChildNodes = value; }
        }

        /// <summary>
        /// Ordered names from the top of the view down to this node, in the form
        /// GetTALTANORNodeFullPath returns. No method in this class assigns it on a node, and the
        /// constructors only start it empty.
        /// </summary>
        [DataMember()]
        public List<String> FullPath
        {
            get { return m_FullPath; }
            set { m_FullPath = value; }
        }

        /// <summary>
        /// Slash-joined chain of names, written only by GenerateNodeFullPath. It stays null until
        /// that method has run over the tree.
        /// </summary>
        [DataMember()]
        public string NodePath { get; set; }

        /// <summary>
        /// Combined status flags. The machine, manager and group converters each build this value
        /// in a different way, and CalculateSummaryInRole reads it back into the counters.
        /// </summary>
        [DataMember()]
        public NodeStatus NodeStatus
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        /// <summary>
        /// ロール設定と権限設定の有効判定（初期値false）
        /// </summary>
        public bool IsRoleEffective { get; set; }
        /// <summary>
        /// ロール設定を継承しているかの判定（初期値false）
        /// </summary>
        public bool IsRoleTakeOver { get; set; }
        /// <summary>
        /// 権限外ノードの判定
        /// </summary>
        public bool IsNoAccessEffective { get; set; }
        /// <summary>
        /// 権限外ノードを継承しているかの判定
        /// </summary>
        public bool IsNoAccessTakeOver { get; set; }

        /// <summary>
        /// Sets up empty lists, a new summary, capability None and an empty ParentId. IsEnable
        /// stays false and HardwareStatus keeps its default, whereas the parameter constructors set
        /// IsEnable to true.
        /// </summary>
        public TALTANORNode()
        {
            ChildNodes = new List<TALTANORNode>();
            FullPath = new List<String>();
            GroupMachineSummary = new Model.GroupMachineSummary();
            NodeCapability = NodeCapability.None;
            ParentId = System.Guid.Empty;
        }

        /// <summary>
        /// Used by FilterNodeByContainNode to make the path copies. The node gets HardwareStatus
        /// Unknown, IsEnable true, a fresh summary and an empty child list.
        /// </summary>
        public TALTANORNode(Guid id, string name, Guid parentId, NodeType nodeType)
            : this(
                id,
                name,
                parentId,
                nodeType,
                new ZenvoNor.Model.GroupMachineSummary(),
                HardwareStatus.Unknown,
                NodeCapability.None,
                true,
                new List<TALTANORNode>()
                )
        {
        }

        /// <summary>
        /// Same as the four-argument form, except that the caller chooses the hardware status.
        /// </summary>
        public TALTANORNode(Guid id, string name, Guid parentId, NodeType nodeType, HardwareStatus hardwareStatus)
            : this(
                id,
                name,
                parentId,
                nodeType,
                new ZenvoNor.Model.GroupMachineSummary(),
                hardwareStatus,
                NodeCapability.None,
                true,
                new List<TALTANORNode>()
                )
        {
        }

        /// <summary>
        /// Stores childNodes as the same list object the caller passed, so later changes to that
        /// list show up in the node. FullPath always starts as a new empty list. NodeStatus,
        /// NodePath and the role flags are left unset.
        /// </summary>
        public TALTANORNode(Guid id, string name, Guid parentId, NodeType nodeType,
                        ZenvoNor.Model.GroupMachineSummary groupMachineSummary,
                        HardwareStatus hardwareStatus, NodeCapability nodeCapability, bool isEnable, List<TALTANORNode> childNodes)
        {
            this.Identifier = id;
            this.Name = name;
            this.ParentId = parentId;
            this.NodeType = nodeType;
            this.GroupMachineSummary = groupMachineSummary;
            this.HardwareStatus = hardwareStatus;
            this.NodeCapability = nodeCapability;
            this.IsEnable = isEnable;
            this.ChildNodes = childNodes;
            this.FullPath = new List<String>();
        }

        #region static methods

        /// <summary>
        /// TALTANORNodeインスタンスにStatusInfo情報をもとにノード生成
        /// </summary>
        /// <param name="machineNode"></param>
        /// <param name="machine"></param>
        /// <param name="parentNode"></param>
        /// <param name="viewStr">{ConnectionSource}:</param>
        public static void CreateMachineNode(TALTANORNode machineNode, Machine machine, TALTANORNode parentNode, string viewStr = "")
        {
            if (machineNode == null)
            {
                machineNode = new TALTANORNode();
            }

            // Without a machine the node is returned exactly as it came in, with no id, type or
            // status written.
            if (machine == null)
            {
                return;
            }

            machineNode.Identifier = machine.Identifier;

            //IDコネクタキャパシティライセンス対応 Wait30秒ルールに従わないのでObject.NameからUtilityクラスで取得に変更
            //WindowsOSの場合、Nameは16文字で切られるので、DBに入っているオリジナルの文字列を取得しに行く
            if (viewStr != "virtual:")
            {
                // Only the exact prefix "virtual:" takes the raw Name. The empty default and every
                // other view string go through MachineUtility.
                machineNode.Name = MachineUtility.GetMachineName(machine);
            }
            else
            {
                machineNode.Name = machine.Name;
            }

            // Without a parent, ParentId keeps whatever value the node already had, which is
            // Guid.Empty for a newly constructed node.
            if (parentNode != null)
            {
                machineNode.ParentId = parentNode.Identifier;
            }

            //PCIeなどの扱い
            machineNode.NodeType = ConvertToNodeType(machine.Type, machine.MachineSubType);
            // Any children the node already had are dropped here, so build a machine node before
            // attaching children to it.
            machineNode.ChildNodes = new List<TALTANORNode>();

            // NodeStatus is assigned outright, not merged, so bits set before this call are lost.
            // CreateVMSMachineNode depends on this order and adds its manager bits only after this
            // method returns.
            machineNode.NodeStatus = ConvertToNodeStatus(machine);
        }

        /// <summary>
        /// Fills a virtualization-server node from its machine and from the manager that owns it,
        /// then marks the node by that manager's connection state. There is no null replacement for
        /// the node here, so vmsMachineNode must not be null. A null vmsMachine skips only the
        /// machine part; the type fallback, summary and manager bits still apply to whatever the
        /// node already held.
        /// </summary>
        public static void CreateVMSMachineNode(TALTANORNode vmsMachineNode, Machine vmsMachine, Manager vmsManager, TALTANORNode parentNode,
            ZenvoNor.Model.GroupMachineSummary summary = null, string viewStr = "")
        {
            // When the manager is null nothing is filled in, not even the machine part, because
            // SetConnectionStatusToTALTANORNode reads the manager's ConnectionStatus.
            if (vmsManager == null)
            {
                return;
            }

            if (summary == null)
            {
                summary = new Model.GroupMachineSummary();
            }

            // This call must come before the manager bits are ORed in below, because
            // CreateMachineNode assigns NodeStatus outright and would wipe them.
            CreateMachineNode(vmsMachineNode, vmsMachine, parentNode, viewStr);
            // A VM server carries no hypervisor bit (057 VMwareHostMachine): its node is named by its manager's kind.
            if (vmsMachineNode.NodeType == NodeType.Unknown)
            {
                // XenHost, HyperVHost and KvmHost give the matching VMS kind. Every other manager
                // type, including unlisted ones, gives VMwareVMS.
                vmsMachineNode.NodeType = vmsManager.Type == ManagerType.XenHost ? NodeType.XenVMS : vmsManager.Type == ManagerType.HyperVHost ? NodeType.HyperVVMS
                    : vmsManager.Type == ManagerType.KvmHost ? NodeType.KvmVMS : NodeType.VMwareVMS;
            }
            vmsMachineNode.GroupMachineSummary = summary;

            // The manager's single ConnectionStatus_* value is added to the machine's flags
            // instead of replacing them. For example, Warning|Managed|On from the machine gains
            // ConnectionStatus_Ready for a ready manager.
            vmsMachineNode.NodeStatus |= ConvertToNodeStatus(vmsManager);

            // Passing the machine lets a ready manager leave the flags untouched when the machine
            // has an event policy. Otherwise, any connection state other than Register and
            // Discovered adds the Error bit.
            SetConnectionStatusToTALTANORNode(vmsManager, vmsMachine, vmsMachineNode);

        }

        public static void CreatePhysicalGroupNode(TALTANORNode resourceNode, PhysicalGroup resourceGroup, TALTANORNode parentNode, GroupMachineSummary summary = null)
        {
            if (resourceNode == null)
            {
                resourceNode = new TALTANORNode();
            }

            if (summary == null)
            {
                summary = new Model.GroupMachineSummary();
            }

            if (resourceGroup == null)
            {
                return;
            }

            resourceNode.Identifier = resourceGroup.Identifier;
            resourceNode.Name = resourceGroup.Name;

            if (parentNode != null)
            {
                resourceNode.ParentId = parentNode.Identifier;
            }

            // Physical group kinds map through GetPhysicalGroupNodeType. RomeChassisGroup nodes
            // are later placed ahead of their siblings by SortTALTANORNode.
            resourceNode.NodeType = ConvertToNodeType(resourceGroup.Type);
            resourceNode.GroupMachineSummary = summary;
            // Capability is copied only for physical groups. Every other Create method leaves
            // NodeCapability as the node had it.
            resourceNode.NodeCapability = resourceGroup.NodeCapability;
            resourceNode.ChildNodes = new List<TALTANORNode>();

            // The supplied summary drives the status: any error count gives Error, else any
            // warning count gives Warning, else Normal. An omitted summary therefore gives Normal.
            resourceNode.NodeStatus = ConvertToNodeStatus(summary);
        }

        public static void CreateServerGroupNode(TALTANORNode groupNode, ServerGroup group, TALTANORNode parentNode, ZenvoNor.Model.GroupMachineSummary summary = null)
        {
            if (groupNode == null)
            {
                groupNode = new TALTANORNode();
            }

            if (group == null)
            {
                return;
            }

            if (summary == null)
            {
                summary = new Model.GroupMachineSummary();
            }

            groupNode.Identifier = group.Identifier;
            groupNode.Name = group.Name;

            if (parentNode != null)
            {
                groupNode.ParentId = parentNode.Identifier;
            }

            // The type is resolved first and the sub-type second. A Standard group whose SubType
            // is NoLicense_Limited ends up as NoLicense_Limited, while SubType None leaves it
            // Standard.
            groupNode.NodeType = ConvertToNodeType(group.Type, group.SubType);
            groupNode.GroupMachineSummary = summary;
            groupNode.ChildNodes = new List<TALTANORNode>();

            // Same rule as for physical groups: Error before Warning before Normal, read from the
            // summary just stored on the node.
            groupNode.NodeStatus = ConvertToNodeStatus(summary);
        }

        public static void CreateDiskArrayNode(TALTANORNode diskArrayNode, DiskArray diskArray)
        {
            if (diskArrayNode == null)
            {
                diskArrayNode = new TALTANORNode();
            }

            if (diskArray == null)
            {
                return;
            }

            diskArrayNode.Identifier = diskArray.Identifier;
            diskArrayNode.Name = diskArray.Name;
            // Disk array nodes are always top-level, whichever tree they are later placed in.
            diskArrayNode.ParentId = Guid.Empty;
            diskArrayNode.NodeType = NodeType.DiskArray;
            diskArrayNode.ChildNodes = new List<TALTANORNode>();

            // Status comes from SummaryStatus and the assignment sub-status, while the hardware
            // status is copied separately below. The two values are kept apart on the node.
            diskArrayNode.NodeStatus = ConvertToNodeStatus(diskArray);

            diskArrayNode.HardwareStatus = diskArray.HardwareStatus;
        }

        public static void CreateNetworkDeviceNode(TALTANORNode nwDeviceNode, NetworkDevice nwDevice, TALTANORNode parentNode)
        {
            if (nwDeviceNode == null)
            {
                nwDeviceNode = new TALTANORNode();
            }

            if (nwDevice == null)
            {
                return;
            }

            nwDeviceNode.Identifier = nwDevice.Identifier;
            nwDeviceNode.Name = nwDevice.Name;

            if (parentNode != null)
            {
                nwDeviceNode.ParentId = parentNode.Identifier;
            }

            // Each listed device kind maps to the NodeType of the same name. Unknown and any
            // unlisted kind give NodeType.Unknown.
            nwDeviceNode.NodeType = ConvertToNodeType(nwDevice.Type);
            nwDeviceNode.ChildNodes = new List<TALTANORNode>();

            // Execute, Pool and Discovered summary states are not mapped for devices and leave
            // only the Unknown start value plus any assignment bit.
            nwDeviceNode.NodeStatus = ConvertToNodeStatus(nwDevice);
        }

        public static void CreateSoftwareNode(TALTANORNode softwareNode, ZenvoNor.Model.Scenario software, TALTANORNode parentNode)
        {
            if (softwareNode == null)
            {
                softwareNode = new TALTANORNode();
            }

            if (software == null)
            {
                return;
            }

            softwareNode.Identifier = software.Identifier;
            softwareNode.Name = software.Name;

            if (parentNode != null)
            {
                softwareNode.ParentId = parentNode.Identifier;
            }

            // ConvertToNodeType passes the scenario type with group set to false, so the node gets
            // the item kind, never the matching *Group kind.
            softwareNode.NodeType = ConvertToNodeType(software.Type);
            softwareNode.ChildNodes = new List<TALTANORNode>();

            // A scenario's status comes only from its assignment sub-status, so software nodes
            // never show Error or Warning.
            softwareNode.NodeStatus = ConvertToNodeStatus(software);
        }

        public static void CreateScenarioImageNode(TALTANORNode imageNode, ScenarioImage image, TALTANORNode parentNode)
        {
            if (imageNode == null)
            {
                imageNode = new TALTANORNode();
            }

            if (image == null)
            {
                return;
            }

            imageNode.Identifier = image.Identifier;
            imageNode.Name = image.Name;

            if (parentNode != null)
            {
                imageNode.ParentId = parentNode.Identifier;
            }

            // An image under a ScenarioImageFolder node becomes SPServerProgram. With no parent,
            // or with any other parent, it is a ScenarioImage.
            if (parentNode != null && parentNode.NodeType == NodeType.ScenarioImageFolder)
            {
                imageNode.NodeType = NodeType.SPServerProgram;
            }
            else
            {
                imageNode.NodeType = NodeType.ScenarioImage;
            }
            imageNode.ChildNodes = new List<TALTANORNode>();

            // Images always show Normal, since no status is read from the image object.
            imageNode.NodeStatus = NodeStatus.Normal;
        }

        public static void CreateVirtualManagerNode(TALTANORNode managerNode, Manager manager, TALTANORNode parentNode,
            ZenvoNor.Model.GroupMachineSummary summary = null)
        {
            if (managerNode == null)
            {
                managerNode = new TALTANORNode();
            }

            if (manager == null)
            {
                return;
            }

            if (summary == null)
            {
                summary = new Model.GroupMachineSummary();
            }

            managerNode.Identifier = manager.Identifier;
            // GetNodeName tries HostName, then IpAddress, then the host part of an https Url, and
            // gives an empty string when none of these applies.
            managerNode.Name = GetNodeName(manager); 
            
            if (parentNode != null)
            {
                managerNode.ParentId = parentNode.Identifier;
            }

            // Manager kinds map through GetManagerNodeType, and some of them land on machine
            // kinds. SPServer becomes SPAgent and KVMController becomes KVM, which IsMachineNode
            // counts when summaries are recalculated.
            managerNode.NodeType = ConvertToNodeType(manager.Type);
            managerNode.GroupMachineSummary = summary;
            managerNode.ChildNodes = new List<TALTANORNode>();

            // The status here is a single ConnectionStatus_* value. SetConnectionStatusToTALTANORNode
            // then may add Normal or Error.
            managerNode.NodeStatus = ConvertToNodeStatus(manager);

            // vmsMachine is null here, so the Ready exception never applies. Only Register and
            // Discovered avoid the Error bit.
            SetConnectionStatusToTALTANORNode(manager, null, managerNode);
        }

        /// <summary>
        /// Takes the node by ref, so a null hostNode is replaced by a new node that the caller
        /// receives.
        /// </summary>
        public static void CreateServerDefinitionNode(ref TALTANORNode hostNode, ServerDefinition host, TALTANORNode parentNode)
        {
            if (hostNode == null)
            {
                hostNode = new TALTANORNode();
            }

            if (host == null)
            {
                return;
            }

            hostNode.Identifier = host.Identifier;
            hostNode.Name = host.HostName;

            // IsRoleEffective is the only role flag taken from the parent. IsRoleTakeOver and the
            // NoAccess flags are left as the node had them.
            if (parentNode != null)
            {
                hostNode.ParentId = parentNode.Identifier;
                hostNode.IsRoleEffective = parentNode.IsRoleEffective;//権限制御上、SPServerの親子関係を伝播っているため、
            }

            hostNode.NodeType = NodeType.ServerDefinition;
            hostNode.ChildNodes = new List<TALTANORNode>();

            // Server definitions always show Normal, since no status is read from the host object.
            hostNode.NodeStatus = NodeStatus.Normal;
        }

        public static void CreateCustomObjectNode(TALTANORNode coNode, CustomObject co)
        {
            if (coNode == null)
            {
                coNode = new TALTANORNode();
            }

            if (co == null)
            {
                return;
            }

            coNode.Identifier = co.Identifier;
            // Always top-level, like disk array nodes.
            coNode.ParentId = System.Guid.Empty;
            coNode.Name = co.Name;
            // Unlisted topology kinds map to ChatsBoard rather than Unknown, so a custom object
            // never gets NodeType.Unknown.
            coNode.NodeType = ConvertToNodeType(co.Type);
            coNode.NodeStatus = ConvertToNodeStatus(co);
            // Health comes from SummaryStatus, while the hardware status is copied as is. Both are
            // kept on the node.
            coNode.HardwareStatus = co.HardwareStatus;
            coNode.ChildNodes = new List<TALTANORNode>();
        }

        /// <summary>
        /// Builds a path list without touching the parent, returning a new list on every call. With
        /// no parent path, the list starts with viewStr when one is given: viewStr "virtual:" and
        /// name "host1" give virtual:, host1. Otherwise the parent's entries are copied and the
        /// name is appended: a parent path of virtual:, A plus "host1" gives virtual:, A, host1,
        /// and viewStr is ignored.
        /// </summary>
        public static List<string> GetTALTANORNodeFullPath(TALTANORNode parentNode, string currentNodeName, string viewStr)
        {
            List<string> fullPath;

            // A parent whose FullPath is null or empty counts as no parent, so the view prefix is
            // added again at that level.
            if (parentNode == null || parentNode.FullPath == null || parentNode.FullPath.Count == 0)
            {
                fullPath = new List<string>();
                if (string.IsNullOrEmpty(viewStr))
                {
                    fullPath.Add(currentNodeName);
                }
                else
                {
                    fullPath.AddRange(new string[] { viewStr, currentNodeName });
                }
            }
            else
            {
                // Copying the entries keeps later appends from reaching the parent's own list.
                fullPath = new List<string>(parentNode.FullPath.ToArray());
                fullPath.Add(currentNodeName);
            }
            return fullPath;
        }

        /// <summary>
        /// Requires a non-null manager. An earlier source wins even when later ones are also set:
        /// HostName is used before IpAddress, which is used before Url.
        /// </summary>
        internal static string GetNodeName(Manager manager)
        {
            string name = "";
            if (!string.IsNullOrEmpty(manager.HostName))//ManagerのProperty「HostName」取得
            {
                name = manager.HostName;
            }
            else if (manager.IpAddress != null)//ManagerのProperty「IpAddress」取得
            {
                // The address is used through ToString, so its text form becomes the node name.
                name = manager.IpAddress.ToString();
            }
            else if (manager.Url != null)//ManagerのProperty「Url」取得
            {
                //make pattern for getting host name from url string; created like "^https://(?<host>[^:/]+)(:(?<port>[0-9]+))?[/$]?(?<etc>.*)$"
                Regex regex = new Regex(@"^https://(?<host>[^:/]+)(:(?<port>[0-9]+))?[/$]?(?<etc>.*)$");
                // The pattern accepts only https. For an https address made of a host, an optional
                // colon and port, and a path, only the host group is kept. An http address or any
                // other scheme fails the match and returns the empty name.
                Match match = regex.Match(manager.Url.ToString());
                if (!match.Success)
                {
                    return name;
                }
                name = match.Groups["host"].Value;
            }
            return name;
        }

        /// <summary>
        /// Adjusts a manager or VMS node's flags by the manager's connection state, after
        /// ConvertToNodeStatus(manager) has already put in the matching ConnectionStatus_* bit.
        /// Both the manager and the node must be non-null.
        /// </summary>
        private static void SetConnectionStatusToTALTANORNode(Manager manager, Machine vmsMachine, TALTANORNode managerNode)
        {
            // Register and Discovered add Normal, but only for managers that ManagerUtility counts
            // as virtual. For other managers these two states leave the flags as they are.
            if (manager.ConnectionStatus == ConnectionStatus.Register || manager.ConnectionStatus == ConnectionStatus.Discovered)
            {
                if (ManagerUtility.IsVirtualManager(manager))
                {
                    managerNode.NodeStatus |= NodeStatus.Normal;
                }
            }
            else
            {
                // A ready manager whose VMS machine has any event policy keeps the health bits
                // that came from the machine, and no Error is added.
                if (vmsMachine != null
                && vmsMachine.EventPolicyStatus != EventPolicyStatus.None
                && manager.ConnectionStatus == ConnectionStatus.Ready)
                {
                    return;
                }

                // Only one of Normal and Pool is removed, Normal first. When both bits are set,
                // Pool stays next to the Error bit added below.
                if ((managerNode.NodeStatus & NodeStatus.Normal) == NodeStatus.Normal)
                {
                    managerNode.NodeStatus = managerNode.NodeStatus & ~NodeStatus.Normal;
                }
                else if ((managerNode.NodeStatus & NodeStatus.Pool) == NodeStatus.Pool)
                {
                    managerNode.NodeStatus = managerNode.NodeStatus & ~NodeStatus.Pool;
                }

                // Every path that reaches this line ends with the Error bit set, on top of the
                // connection bit the node already had.
                managerNode.NodeStatus |= NodeStatus.Error;
            }
        }

        /// <summary>
        /// 任意のGroupMachineSummaryに別のGroupMachineSummaryを加算するメソッド
        /// </summary>
        /// <param name="sumGroupSummary"></param>
        /// <param name="addGroupSummary"></param>
        public static void SumGroupMachineSummary(ZenvoNor.Model.GroupMachineSummary sumGroupSummary,
               ZenvoNor.Model.GroupMachineSummary addGroupSummary)
        {
            // If either summary is null, the call does nothing.
            if (sumGroupSummary == null || addGroupSummary == null)
            {
                return;
            }

            // Adds every counter field by field. The second summary is only read, and the first
            // one is changed in place.
            sumGroupSummary.Discovered += addGroupSummary.Discovered;
            sumGroupSummary.Error += addGroupSummary.Error;
            sumGroupSummary.Execute += addGroupSummary.Execute;
            sumGroupSummary.Maintenance += addGroupSummary.Maintenance;
            sumGroupSummary.Normal += addGroupSummary.Normal;
            sumGroupSummary.Pool += addGroupSummary.Pool;
            sumGroupSummary.Unknown += addGroupSummary.Unknown;
            sumGroupSummary.Warning += addGroupSummary.Warning;
        }

        /// <summary>
        /// 任意のGroupMachineSummaryに別のNodeStatusを加算するメソッド
        /// </summary>
        /// <param name="sumGroupSummary"></param>
        /// <param name="nodeStatus"></param>
        public static void SumGroupMachineSummary(ZenvoNor.Model.GroupMachineSummary sumGroupSummary,
               NodeStatus nodeStatus)
        {
            // A null summary makes the call do nothing.
            if (sumGroupSummary == null)
            {
                return;
            }

            // Each set bit counts once, so a status with several health bits raises several
            // counters: Error|Warning adds one to Error and one to Warning. Unknown is never
            // counted here, and bits such as Managed, On or the connection bits add nothing.
            if ((nodeStatus & NodeStatus.Discovered) == NodeStatus.Discovered)
            {
                sumGroupSummary.Discovered += 1;
            }
            if ((nodeStatus & NodeStatus.Error) == NodeStatus.Error)
            {
                sumGroupSummary.Error += 1;
            }
            if ((nodeStatus & NodeStatus.Execute) == NodeStatus.Execute)
            {
                sumGroupSummary.Execute += 1;
            }
            if ((nodeStatus & NodeStatus.Maintenance) == NodeStatus.Maintenance)
            {
                sumGroupSummary.Maintenance += 1;
            }
            if ((nodeStatus & NodeStatus.Normal) == NodeStatus.Normal)
            {
                sumGroupSummary.Normal += 1;
            }
            if ((nodeStatus & NodeStatus.Pool) == NodeStatus.Pool)
            {
                sumGroupSummary.Pool += 1;
            }
            if ((nodeStatus & NodeStatus.Warning) == NodeStatus.Warning)
            {
                sumGroupSummary.Warning += 1;
            }
        }

        /// <summary>
        /// ロールモードで画面表示用のサマリを計算する
        /// </summary>
        /// <param name="nodeList"></param>
        public static void CalculateSummaryInRole(List<TALTANORNode> nodeList)
        {
            //配下のサマリーとノードの状態を集計して直下の集計を求め直す
            foreach (var targetNode in nodeList)
            {
                // Each top-level node is recalculated on its own. The returned summaries are
                // discarded, and only the changes made on the nodes remain.
                CalculateSummaryInRole(targetNode);
            }
        }

        /// <summary>
        /// Recalculates one subtree bottom-up and returns its summary so that the caller can add it
        /// to its own. Group nodes get their status reset first and rebuilt from the new counts at
        /// the end; other nodes keep their status.
        /// </summary>
        private static ZenvoNor.Model.GroupMachineSummary CalculateSummaryInRole(TALTANORNode parentNode)
        {
            //配下のサマリーとノードの状態を集計して直下の集計を求め直す
            //特にサマリのは権限がない（遷移不可）グループやリソースはBulkStatusServerサービスが集計しないので
            //ここで集計しなおす
            if (IsGroupOrResourceNode(parentNode))
            {
                //ロールモードで権限違反のグループ（ノード状態はNormal)なら、配下はたとえ権限が許可されていた
                //としてもSummaryを集計しないので
                //ここで直下のSummaryを再度初期化してから集計する
                parentNode.NodeStatus = NodeStatus.Normal;
            }

            // A leaf returns its summary unchanged. A machine leaf therefore passes up its own
            // GroupMachineSummary object in addition to being counted by its status in the
            // parent's loop.
            if (parentNode.ChildNodes.Count <= 0)
            {
                return parentNode.GroupMachineSummary;
            }
            else
            {
                // A fresh summary replaces the old one, so any counts the node already had are
                // discarded for every node with children, group or not.
                parentNode.GroupMachineSummary = new Model.GroupMachineSummary();
                foreach (var childNode in parentNode.ChildNodes)
                {
                    // Machine children add their status bits. Every child, machine or not, also
                    // adds its recursively computed summary. For example, a group with two machine
                    // leaves, one Error|Managed|On and one Normal|Managed|On, each with a summary
                    // holding no counts, ends with Error 1 and Normal 1.
                    if (IsMachineNode(childNode))
                    {
                        SumGroupMachineSummary(parentNode.GroupMachineSummary, childNode.NodeStatus);
                    }

                    SumGroupMachineSummary(parentNode.GroupMachineSummary, 
                        CalculateSummaryInRole(childNode));
                }

                if (IsGroupOrResourceNode(parentNode))
                {
                    // A group's status follows its new counts: any error gives Error, else any
                    // warning gives Warning, else Normal. The group in the example above becomes
                    // Error. Nodes with children that are not groups keep the status they had.
                    parentNode.NodeStatus = ConvertToNodeStatus(parentNode.GroupMachineSummary);
                }

                return parentNode.GroupMachineSummary;
            }
        }

        /// <summary>
        /// ノードリスト受取順にノードパス（ノード名の文字列を/で区切って表現したもの）を生成する
        /// </summary>
        /// <param name="nodeList"></param>
        public static void GenerateNodeFullPath(List<TALTANORNode> nodeList)
        {
            foreach (var node in nodeList)
            {
                // Top-level nodes start from their own name, with no leading slash and no view
                // prefix.
                node.NodePath = node.Name;
                //配下のノードパスも作る
                GenerateNodeFullPath(node);
            }
        }

        /// <summary>
        ///  ノードリスト受取順にノードパス（ノード名の文字列を/で区切って表現したもの）を生成する
        /// </summary>
        /// <param name="parentNode"></param>
        public static void GenerateNodeFullPath(TALTANORNode parentNode)
        {
            // Needs NodePath already set on the node passed in. Each child gets the parent's path,
            // a slash and its own name, so Root, G1 and vm1 give Root/G1/vm1. A start node whose
            // NodePath is null gives children paths that begin with a bare slash, because null
            // concatenates as an empty string.
            if (parentNode.ChildNodes.Count <= 0)
            {
                return;
            }
            else
            {
                foreach (var childNode in parentNode.ChildNodes)
                {
                    childNode.NodePath = parentNode.NodePath + "/" + childNode.Name;
                    GenerateNodeFullPath(childNode);
                }
            }
        }

        #region IsTypeFunctions

        /// <summary>
        /// サーバノードの判断
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool IsMachineNode(TALTANORNode node)
        {
            // A null node is not a machine. The listed kinds are exactly those of IsServerMachine
            // together with those of IsVirtualMachine except KVMPublicGuestOS. VMS kinds such as
            // VMwareVMS, as well as PowerStation and LostVM, are not machines here, so
            // CalculateSummaryInRole does not count their status.
            if (node == null) { return false; }

            switch (node.NodeType)
            {
                case NodeType.Unitary:
                case NodeType.Blade:
                case NodeType.Partition:
                case NodeType.VMwareVM:
                case NodeType.XenVM:
                case NodeType.HyperVVM:
                case NodeType.KvmVM:
                case NodeType.RackServer:
                case NodeType.BladeServer:
                case NodeType.TowerServer:
                case NodeType.ModularServer:
                case NodeType.VirtualMachine:
                case NodeType.GenericServer:
                case NodeType.AzureVM:
                case NodeType.AWSVM:
                case NodeType.ThinServerVM:
                case NodeType.OpenStackVM:
                case NodeType.OAVirtualMachine:
                case NodeType.OABaseMachine:
                case NodeType.AzureOAVM:
                case NodeType.AWSOAVM:
                case NodeType.ThinServerOAVM:
                case NodeType.OpenStackOAVM:
                case NodeType.KVMVirtualMachine:
                case NodeType.KVM:
                case NodeType.AzureKVMVM:
                case NodeType.AWSKVMVM:
                case NodeType.ThinServerKVMVM:
                case NodeType.OpenStackKVMVM:
                case NodeType.SPServerVM:
                case NodeType.SPAgent:
                case NodeType.AzureSPServerVM:
                case NodeType.AWSSPServerVM:
                case NodeType.ThinServerSPServerVM:
                case NodeType.OpenStackSPServerVM:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// グループ、リソースグループノードの判断
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool IsGroupOrResourceNode(TALTANORNode node)
        {
            // Adds ServerPool, VirtualGroup, ServerFarm, VenusChassisGroup and CBChassisGroup to
            // the kinds IsGroup accepts. Other physical group kinds and OrganizationGroup are not
            // included, so CalculateSummaryInRole leaves their status as it is.
            if (node == null) { return false; }

            switch (node.NodeType)
            {
                case NodeType.CategoryGroup:
                case NodeType.OperationGroup:
                case NodeType.VMModelGroup:
                case NodeType.VMSModelGroup:
                case NodeType.PhysicalModelGroup:
                case NodeType.Standard:
                case NodeType.LogicalGroup:
                case NodeType.ServerPool:
                case NodeType.VirtualGroup:
                case NodeType.ServerFarm:
                case NodeType.VenusChassisGroup:
                case NodeType.CBChassisGroup:
                case NodeType.NoLicense_Unlimited:
                case NodeType.NoLicense_Limited:
                case NodeType.EvaluationVersion:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsGroup(TALTANORNode node)
        {
            // Server-group kinds only: the set IsGroupOrResourceNode accepts, minus pools, farms,
            // virtual groups and the two chassis groups.
            if (node == null) { return false; }

            switch (node.NodeType)
            {
                case NodeType.CategoryGroup:
                case NodeType.OperationGroup:
                case NodeType.VMModelGroup:
                case NodeType.VMSModelGroup:
                case NodeType.PhysicalModelGroup:
                case NodeType.Standard:
                case NodeType.LogicalGroup:
                case NodeType.NoLicense_Unlimited:
                case NodeType.NoLicense_Limited:
                case NodeType.EvaluationVersion:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsVirtualMachine(TALTANORNode node)
        {
            // Covers the guest kinds, including the cloud-tagged ones from GetMachineSubNodeType
            // and KVMPublicGuestOS. LostVM and the VMS host kinds are not included.
            if (node == null) { return false; }

            switch (node.NodeType)
            {
                case NodeType.VMwareVM:
                case NodeType.XenVM:
                case NodeType.HyperVVM:
                case NodeType.KvmVM:
                case NodeType.VirtualMachine:
                case NodeType.AzureVM:
                case NodeType.AWSVM:
                case NodeType.ThinServerVM:
                case NodeType.OpenStackVM:
                case NodeType.OAVirtualMachine:
                case NodeType.AzureOAVM:
                case NodeType.AWSOAVM:
                case NodeType.ThinServerOAVM:
                case NodeType.OpenStackOAVM:
                case NodeType.KVMVirtualMachine:
                case NodeType.AzureKVMVM:
                case NodeType.AWSKVMVM:
                case NodeType.ThinServerKVMVM:
                case NodeType.OpenStackKVMVM:
                case NodeType.KVMPublicGuestOS:
                case NodeType.SPServerVM:
                case NodeType.AzureSPServerVM:
                case NodeType.AWSSPServerVM:
                case NodeType.ThinServerSPServerVM:
                case NodeType.OpenStackSPServerVM:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsServerMachine(TALTANORNode node)
        {
            // Physical and host machines, which is the part of IsMachineNode's set that is not a
            // VM. PowerStation, although it comes from the tower-server branch of
            // GetMachineNodeType, is not listed.
            if (node == null) { return false; }

            switch (node.NodeType)
            {
                case NodeType.Unitary:
                case NodeType.Blade:
                case NodeType.Partition:
                case NodeType.RackServer:
                case NodeType.BladeServer:
                case NodeType.TowerServer:
                case NodeType.ModularServer:
                case NodeType.GenericServer:
                case NodeType.OABaseMachine:
                case NodeType.KVM:
                case NodeType.SPAgent:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
        /// <summary>
        /// VM,物理サーバー、サーバーグループのようにPrimeCollectorで管理対象となっているか判断する
        /// （VMサマリに反映する）
        /// </summary>
        /// <returns></returns>
        public static bool IsManaged(NodeStatus status)
        {
            // True only when every bit of Managed is present. ConvertToNodeStatus(Machine) sets it
            // for ManagedStatus.Managed, and none of the other converters set it.
            return (status & NodeStatus.Managed) == NodeStatus.Managed;
        }
        #region get, search functions

        /// <summary>
        /// 起点ノードIDから下のノードのみ取得
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="startNodeId"></param>
        /// <returns></returns>
        public static List<TALTANORNode> FilterNodeListByStartNode(List<TALTANORNode> nodeList, Guid startNodeId)
        {
            // Returns the first sibling list, in depth-first order, in which any node has
            // startNodeId as its parent, which is the start node's child list. The returned object
            // is the tree's own list, or the caller's list at the top, not a copy. Passing
            // Guid.Empty returns the top-level list itself when its nodes have no parent. With no
            // match the result is an empty list.
            List<TALTANORNode> startNodeList = new List<TALTANORNode>();
            foreach (TALTANORNode node in nodeList)
            {
                if (node.ParentId == startNodeId)
                {
                    //起点ノードの発見
                    startNodeList = nodeList;
                    break;
                }
                else if (node.ChildNodes.Count > 0)
                {
                    // The search goes into a child list only when the current node is not itself a
                    // child of the start node. The first non-empty result stops the loop.
                    startNodeList = FilterNodeListByStartNode(node.ChildNodes, startNodeId);
                    if (startNodeList.Count > 0)
                    {
                        break;
                    }
                }
            }
            return startNodeList;
        }

        /// <summary>
        /// Returns a pruned copy of the branch that leads to nodeId, or null when the id is absent
        /// from the whole tree. The first match in depth-first order wins.
        /// </summary>
        public static TALTANORNode FilterNodeByContainNode(List<TALTANORNode> nodeList, Guid nodeId)
        {
            foreach (TALTANORNode node in nodeList)
            {
                if (Guid.Equals(node.Identifier, nodeId))
                {
                    // The matching node is returned as the tree's own object, with all of its
                    // children.
                    return node;
                }
                else //木構造を降りる
                {
                    // Ancestors are copied with only id, name, parent, type and status. Summary,
                    // hardware status, capability, paths and role flags are not carried, and each
                    // copy keeps just the one child on the path. Roots A and B, with B holding C
                    // and C holding the target D, give a copy of B whose only child is a copy of
                    // C, whose only child is D itself.
                    TALTANORNode filteredNode = new TALTANORNode(node.Identifier, node.Name, node.ParentId, node.NodeType);
                    filteredNode.NodeStatus = node.NodeStatus;

                    if (node.ChildNodes.Count > 0)
                    {
                        //子要素の探索
                        TALTANORNode childNode = FilterNodeByContainNode(node.ChildNodes, nodeId);
                        if (childNode != null)
                        {
                            //子要素への参照を親要素に追加しているので、childNodeに対して変更を加えると
                            //filteredNodeList内部にある子要素にも影響を与える？
                            filteredNode.ChildNodes.Add(childNode);
                            return filteredNode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 任意のNodeListをアルファベット順にSortする
        /// </summary>
        /// <param name="nodeList"></param>
        public static void SortTALTANORNode(List<TALTANORNode> nodeList)
        {
            // Sorts this level in place and then every non-empty child list, so the whole subtree
            // ends up ordered. List.Sort is not stable, so nodes with equal names may change
            // places.
            nodeList.Sort(new TALTANORNodeCompare());

            foreach (var item in nodeList)
            {
                if (item.ChildNodes.Count != 0)
                {
                    SortTALTANORNode(item.ChildNodes);
                }
            }
        }

        /// <summary>
        /// RomeChassisGroup nodes go before all other nodes. Within each of the two sets, names are
        /// compared with string.CompareTo, which uses the current culture's rules.
        /// </summary>
        internal class TALTANORNodeCompare : IComparer<TALTANORNode>
        {
            //NodeTypeがPhysicalGroupの場合、Nameにかかわらず先頭に移動するのもこっち
            public int Compare(TALTANORNode x, TALTANORNode y)
            {
                if (x.NodeType != NodeType.RomeChassisGroup
                    && y.NodeType != NodeType.RomeChassisGroup)
                {
                    return x.Name.CompareTo(y.Name);
                }
                else if (x.NodeType == NodeType.RomeChassisGroup
                    && y.NodeType != NodeType.RomeChassisGroup)
                {
                    return -1;
                }
                else if (x.NodeType != NodeType.RomeChassisGroup
                    && y.NodeType == NodeType.RomeChassisGroup)
                {
                    return 1;
                }
                else if (x.NodeType == NodeType.RomeChassisGroup
                    && y.NodeType == NodeType.RomeChassisGroup)
                {
                    return x.Name.CompareTo(y.Name);
                }

                return x.Name.CompareTo(y.Name);
            }
        }


        /// <summary>
        /// ノード配列から、targetIDと等しいノードを探して返す
        /// </summary>
        /// <param name="viewNodeList"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public static TALTANORNode SearchTALTANORNode(List<TALTANORNode> viewNodeList, Guid targetId)
        {
            if (viewNodeList == null || viewNodeList.Count == 0)
            {
                return null;
            }

            // Checks the whole current level before going down, then searches each node's children
            // in list order. The first hit is returned as the tree's own node. A null or empty
            // list gives null.
            TALTANORNode result = viewNodeList.Find(node => Guid.Equals(node.Identifier, targetId));

            if (result != null)
            {
                return result;
            }

            foreach (TALTANORNode node in viewNodeList)
            {
                result = SearchTALTANORNode(node.ChildNodes, targetId);
                if (result != null) { return result; }
            }

            return null;

        }

        /// <summary>
        /// ノード配列から、nodetypeが引数nodetypeに含まれるノードを探して返す
        /// </summary>
        /// <param name="viewNodeList"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static List<TALTANORNode> SearchTALTANORNode(List<TALTANORNode> viewNodeList, params NodeType[] args)
        {
            if (viewNodeList == null || viewNodeList.Count == 0)
            {
                // A null or empty list gives a new empty list, so callers can always add to the
                // result.
                return new List<TALTANORNode>();
            }

            var nodeType = new List<NodeType>(args);

            // FindAll builds a new list, so the tree's lists are not changed. Matches at this
            // level come first in list order, then each node's matching descendants. Roots G and
            // M, with G holding M2, searched for a kind that M and M2 share, give M then M2. With
            // no types given, nothing matches.
            List<TALTANORNode> result = viewNodeList.FindAll(node => nodeType.Contains(node.NodeType));
            foreach (TALTANORNode node in viewNodeList)
            {
                List<TALTANORNode> childResult = SearchTALTANORNode(node.ChildNodes, args);
                if (childResult.Count != 0)
                {
                    result.AddRange(childResult);
                }
            }

            return result;

        }

        /// <summary>
        /// 検索対象ノードまたはそのノードの下位にターゲットとなるノードを持つ最上位のノードを検索する
        /// </summary>
        /// <param name="viewNodeList"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public static TALTANORNode SearchTALTANORTopNode(List<TALTANORNode> viewNodeList, Guid targetId)
        {
            if (viewNodeList == null || viewNodeList.Count == 0)
            {
                return null;
            }

            // Returns the top-level entry that is the target or holds it somewhere below, never
            // the target itself when it sits deeper. Each entry's subtree is searched in full
            // through SearchTALTANORNode.
            foreach (TALTANORNode node in viewNodeList)
            {
                if (Guid.Equals(node.Identifier, targetId) || SearchTALTANORNode(node.ChildNodes, targetId) != null)
                {
                    return node;
                }
            }

            return null;
        }
        #endregion

        #region Convert To TALTANORNodeType functions

        /// <summary>
        /// アプリケーション／リソースのノードステータスを設定する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(Machine machine)
        {
            // Builds a flags value from independent parts of the machine: health, managed state,
            // assignment sub-status, power and snapshot. For example, SummaryStatus Warning,
            // ManagedStatus Managed, PowerStatus On and no sub-status bits give
            // Unknown|Warning|Managed|On.
            NodeStatus rtnStatus = NodeStatus.Unknown;

            switch (machine.SummaryStatus)
            {
                case SummaryStatus.Normal:
                    rtnStatus |= NodeStatus.Normal;
                    break;
                case SummaryStatus.Error:
                    rtnStatus |= NodeStatus.Error;
                    break;
                case SummaryStatus.Warning:
                    rtnStatus |= NodeStatus.Warning;
                    break;
                case SummaryStatus.Maintenance:
                    rtnStatus |= NodeStatus.Maintenance;
                    break;
                case SummaryStatus.Execute:
                    rtnStatus |= NodeStatus.Execute;
                    break;
                case SummaryStatus.Pool:
                    rtnStatus |= NodeStatus.Pool;
                    break;
                case SummaryStatus.Discovered:
                    rtnStatus |= NodeStatus.Discovered;
                    break;
                case SummaryStatus.Unknown:
                default:
                    break;
            }

            //マネージステータスを反映
            switch (machine.ManagedStatus)
            {
                case ManagedStatus.NotManaged:
                    // An unmanaged machine gains Discovered here even when its SummaryStatus
                    // already gave another health bit. SumGroupMachineSummary then counts it under
                    // both.
                    rtnStatus |= NodeStatus.Discovered;
                    break;
                case ManagedStatus.Managed:
                    rtnStatus |= NodeStatus.Managed;
                    break;
                default:
                    break;
            }


            //マネージサブステータスを反映
            if ((machine.ManagedSubStatus & ManagedSubStatus.WaitingForAssignment) == ManagedSubStatus.WaitingForAssignment)
            {
                // Waiting for assignment wins over processing when both sub-status bits are set,
                // so at most one of the two loading bits is added.
                rtnStatus |= NodeStatus.CreateVM_Loading;
            }
            else if ((machine.ManagedSubStatus & ManagedSubStatus.Processing) == ManagedSubStatus.Processing)
            {
                rtnStatus |= NodeStatus.RequestToAssign;
            }

            switch (machine.PowerStatus)
            {
                case PowerStatus.On:
                    rtnStatus |= NodeStatus.On;
                    break;
                case PowerStatus.Off:
                    rtnStatus |= NodeStatus.Off;
                    break;
                case PowerStatus.Suspended:
                    rtnStatus |= NodeStatus.Pause;
                    break;
                default:
                    break;
            }

            if ((machine.ManagedSubStatus & ManagedSubStatus.Snapshot) == ManagedSubStatus.Snapshot)
            {
                // The snapshot bit is added independently of the assignment bits, so a machine can
                // carry both.
                rtnStatus |= NodeStatus.DuringSnapshotProcessing;
            }

            return rtnStatus;
        }

        /// <summary>
        /// PVMNodeのステータスを取得する
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(Manager manager)
        {
            // Returns exactly one ConnectionStatus_* value and no health bit. None and any
            // unlisted state map to ConnectionStatus_None, so Unknown is never returned.
            NodeStatus status = NodeStatus.Unknown;

            switch (manager.ConnectionStatus)
            {
                case ConnectionStatus.Register:
                    status = NodeStatus.ConnectionStatus_Register;
                    break;
                case ConnectionStatus.Discovered:
                    status = NodeStatus.ConnectionStatus_Discovered;
                    break;
                case ConnectionStatus.Connecting:
                    status = NodeStatus.ConnectionStatus_Connecting;
                    break;
                case ConnectionStatus.Ready:
                    status = NodeStatus.ConnectionStatus_Ready;
                    break;
                case ConnectionStatus.Disconnect:
                    status = NodeStatus.ConnectionStatus_Disconnect;
                    break;
                case ConnectionStatus.Disconnecting:
                    status = NodeStatus.ConnectionStatus_Disconnecting;
                    break;
                case ConnectionStatus.None:
                default:
                    status = NodeStatus.ConnectionStatus_None;
                    break;
            }

            return status;
        }

        /// <summary>
        /// サービスで計算するしかないグループやリソースグループのSummaryなどからノードステータスを造る
        /// </summary>
        /// <param name="summary"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(GroupMachineSummary summary)
        {
            // Only the Error and Warning counts are read, so pool, maintenance, discovered and
            // unknown counts leave the result Normal. Error 0 with Warning 2 gives Warning. The
            // summary must not be null.
            NodeStatus status = NodeStatus.Unknown;

            if (summary.Error > 0)
            {
                status = NodeStatus.Error;
            }
            else if (summary.Warning > 0)
            {
                status = NodeStatus.Warning;
            }
            else
            {
                status = NodeStatus.Normal;
            }

            return status;
        }

        /// <summary>
        /// SummaryStatus→NodeStatusの変換
        /// </summary>
        /// <param name="diskArray"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(DiskArray diskArray)
        {
            // Execute, Pool and Discovered summary states are not listed and stay Unknown. The
            // assignment bits are added on top, with waiting taking precedence over processing as
            // in the machine converter.
            NodeStatus status = NodeStatus.Unknown;

            switch (diskArray.SummaryStatus)
            {
                case SummaryStatus.Normal:
                    status = NodeStatus.Normal;
                    break;
                case SummaryStatus.Error:
                    status = NodeStatus.Error;
                    break;
                case SummaryStatus.Warning:
                    status = NodeStatus.Warning;
                    break;
                case SummaryStatus.Maintenance:
                    status = NodeStatus.Maintenance;
                    break;
                case SummaryStatus.Unknown:
                default:
                    break;
            }

            if ((diskArray.ManagedSubStatus & ManagedSubStatus.WaitingForAssignment) == ManagedSubStatus.WaitingForAssignment)
            {
                //割当待ち
                status |= NodeStatus.CreateVM_Loading;
            }
            else if ((diskArray.ManagedSubStatus & ManagedSubStatus.Processing) == ManagedSubStatus.Processing)
            {
                //割当中
                status |= NodeStatus.RequestToAssign;
            }
            return status;
        }

        /// <summary>
        /// ネットワーク機器のNodeStatus変換
        /// </summary>
        /// <param name="networkDevice"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(NetworkDevice networkDevice)
        {
            // Same mapping as for disk arrays, read from the device's summary and sub-status.
            NodeStatus status = NodeStatus.Unknown;

            switch (networkDevice.SummaryStatus)
            {
                case SummaryStatus.Normal:
                    status = NodeStatus.Normal;
                    break;
                case SummaryStatus.Error:
                    status = NodeStatus.Error;
                    break;
                case SummaryStatus.Warning:
                    status = NodeStatus.Warning;
                    break;
                case SummaryStatus.Maintenance:
                    status = NodeStatus.Maintenance;
                    break;
                case SummaryStatus.Unknown:
                default:
                    break;
            }

            if ((networkDevice.ManagedSubStatus & ManagedSubStatus.WaitingForAssignment) == ManagedSubStatus.WaitingForAssignment)
            {
                //割当待ち
                status |= NodeStatus.CreateVM_Loading;
            }
            else if ((networkDevice.ManagedSubStatus & ManagedSubStatus.Processing) == ManagedSubStatus.Processing)
            {
                //割当中
                status |= NodeStatus.RequestToAssign;
            }
            return status;
        }

        /// <summary>
        /// シナリオのNodeStatus変換
        /// </summary>
        /// <param name="software"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(ZenvoNor.Model.Scenario software)
        {
            // Reads only the sub-status: waiting for assignment, else processing, else Normal.
            // Unknown is never returned, and a loading bit appears instead of a health bit, not
            // next to it.
            NodeStatus status = NodeStatus.Unknown;

            if ((software.ManagedSubStatus & ManagedSubStatus.WaitingForAssignment) == ManagedSubStatus.WaitingForAssignment)
            {
                //割当待ち
                status = NodeStatus.CreateVM_Loading;
            }
            else if ((software.ManagedSubStatus & ManagedSubStatus.Processing) == ManagedSubStatus.Processing)
            {
                //割当中
                status = NodeStatus.RequestToAssign;
            }
            else
            {
                status = NodeStatus.Normal;
            }

            return status;
        }

        /// <summary>
        /// ボリュームのステータス変換
        /// </summary>
        /// <param name="diskVolume"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(DiskVolume diskVolume)
        {
            // Reads HardwareStatus rather than SummaryStatus, so a volume never shows Maintenance.
            // The assignment bits follow the same precedence as elsewhere.
            NodeStatus status = NodeStatus.Unknown;

            switch (diskVolume.HardwareStatus)
            {
                case HardwareStatus.Normal:
                    status = NodeStatus.Normal;
                    break;
                case HardwareStatus.Error:
                    status = NodeStatus.Error;
                    break;
                case HardwareStatus.Warning:
                    status = NodeStatus.Warning;
                    break;
                case HardwareStatus.Unknown:
                default:
                    break;
            }

            if ((diskVolume.ManagedSubStatus & ManagedSubStatus.WaitingForAssignment) == ManagedSubStatus.WaitingForAssignment)
            {
                //割当待ち
                status |= NodeStatus.CreateVM_Loading;
            }
            else if ((diskVolume.ManagedSubStatus & ManagedSubStatus.Processing) == ManagedSubStatus.Processing)
            {
                //割当中
                status |= NodeStatus.RequestToAssign;
            }

            return status;
        }

        /// <summary>
        /// ストレージプールのステータス変換
        /// </summary>
        /// <param name="storagePool"></param>
        /// <returns></returns>
        public static NodeStatus ConvertToNodeStatus(StoragePool storagePool)
        {
            // Reads HardwareStatus only, with no assignment bits.
            NodeStatus status = NodeStatus.Unknown;

            switch (storagePool.HardwareStatus)
            {
                case HardwareStatus.Normal:
                    status = NodeStatus.Normal;
                    break;
                case HardwareStatus.Error:
                    status = NodeStatus.Error;
                    break;
                case HardwareStatus.Warning:
                    status = NodeStatus.Warning;
                    break;
                case HardwareStatus.Unknown:
                default:
                    break;
            }
   
            return status;
        }

        public static NodeStatus ConvertToNodeStatus(CustomObject co)
        {
            // Reads SummaryStatus only, with no sub-status, managed or power bits.
            NodeStatus status = NodeStatus.Unknown;

            switch (co.SummaryStatus)
            {
                case SummaryStatus.Normal:
                    status = NodeStatus.Normal;
                    break;
                case SummaryStatus.Error:
                    status = NodeStatus.Error;
                    break;
                case SummaryStatus.Warning:
                    status = NodeStatus.Warning;
                    break;
                case SummaryStatus.Maintenance:
                    status = NodeStatus.Maintenance;
                    break;
                case SummaryStatus.Unknown:
                default:
                    break;
            }

            return status;
        }

        /// <summary>
        /// プリミティブなManager種別→NodeTypeの変換
        /// </summary>
        /// <param name="typeList"></param>
        /// <returns></returns>
        public static NodeType ConvertToNodeType(params object[] typeList)
        {
            // Walks the arguments in order, and each recognised kind replaces the type so far, so
            // the last one wins. Two kinds refine instead of replacing: a MachineSubType retags
            // the type already chosen, and a ServerGroupSubType other than None replaces it only
            // for its own four sub-types. The order therefore matters: a MachineType with the
            // VirtualMachine and Generic bits followed by MachineSubType Azure gives AzureVM,
            // while the reverse order gives plain VirtualMachine. Unrecognised objects are
            // skipped, and no arguments give Unknown.
            NodeType type = NodeType.Unknown;

            foreach (var list in typeList)
            {
                if (list is MachineType)
                {
                    type = GetMachineNodeType((MachineType)list);
                }
                else if (list is MachineSubType)
                {
                    // The sub-type sees the type chosen so far, so it has to follow the
                    // MachineType in the argument list.
                    type = GetMachineSubNodeType((MachineSubType)list, type);
                }
                else if (list is PhysicalGroupType)
                {
                    type = GetPhysicalGroupNodeType((PhysicalGroupType)list);
                }
                else if (list is ServerGroupType)
                {
                    type = GetServerGroupNodeType((ServerGroupType)list);
                }
                else if (list is ServerGroupSubType)
                {
                    // Skipping None keeps the group type resolved just before.
                    if ((ServerGroupSubType)list != ServerGroupSubType.None)
                    {
                        type = GetServerGroupNodeType((ServerGroupSubType)list, type);
                    }
                }
                else if (list is ScenarioType)
                {
                    // Always the item kind, never the group kind, for nodes built through this
                    // path.
                    type = GetSoftwareNodeType((ScenarioType)list, false);
                }
                else if (list is ManagerType)
                {
                    type = GetManagerNodeType((ManagerType)list);
                }
                else if (list is NetworkDeviceType)
                {
                    type = GetNetworkDeviceNodeType((NetworkDeviceType)list);
                }
                else if (list is IntegratedTopologyNodeType)
                {
                    type = GetCustomObjectType((IntegratedTopologyNodeType)list);
                }
            }
            return type;
        }

        /// <summary>
        /// ネットワーク機器種別→ノード種別
        /// </summary>
        /// <param name="networkDeviceType"></param>
        /// <returns></returns>
        private static NodeType GetNetworkDeviceNodeType(NetworkDeviceType networkDeviceType)
        {
            // Straight one-to-one mapping onto the node kind of the same name. Unknown and
            // unlisted kinds give NodeType.Unknown.
            NodeType type = NodeType.Unknown;
            switch (networkDeviceType)
            {
                case NetworkDeviceType.FCSwitch:
                    type = NodeType.FCSwitch;
                    break;
                case NetworkDeviceType.SignatureSwitch:
                    type = NodeType.SignatureSwitch;
                    break;
                case NetworkDeviceType.IntelligentEthernetSwitch:
                    type = NodeType.IntelligentEthernetSwitch;
                    break;
                case NetworkDeviceType.InfinibandSwitch:
                    type = NodeType.InfinibandSwitch;
                    break;
                case NetworkDeviceType.StorageControlEthernetSwitch:
                    type = NodeType.StorageControlEthernetSwitch;
                    break;
                // this version's devices, as the console's trees name their nodes (061 TALTANORTreeUtil, spring.xml)
                case NetworkDeviceType.SwitchBlade:
                    type = NodeType.SwitchBlade;
                    break;
                case NetworkDeviceType.GeneralSwitch:
                    type = NodeType.GeneralSwitch;
                    break;
                case NetworkDeviceType.LoadBalancer:
                    type = NodeType.LoadBalancer;
                    break;
                case NetworkDeviceType.DistributedVirtualSwitch:
                    type = NodeType.DistributedVirtualSwitch;
                    break;
                case NetworkDeviceType.Firewall:
                    type = NodeType.Firewall;
                    break;
                case NetworkDeviceType.Unknown:
                default:
                    break;
            }
            return type;
        }

        /// <summary>
        /// 管理対象の種別→ノード種別
        /// </summary>
        /// <param name="managerType"></param>
        /// <returns></returns>
        private static NodeType GetManagerNodeType(ManagerType managerType)
        {
            // Unlisted kinds, including XenHost, HyperVHost and KvmHost, give Unknown.
            // GenericServer and VMwareVCServer both give GenericServer, and the agent kinds map
            // onto device or machine node kinds.
            NodeType type = NodeType.Unknown;

            ManagerType mType = managerType;
            switch (mType)
            {
                case ManagerType.VMwareServer:
                    type = NodeType.VMware;
                    break;
                // this version's virtual managers, the nodes of the console's Virtual tree (061 spring.xml)
                case ManagerType.HyperVManager:
                    type = NodeType.HyperVManager;
                    break;
                case ManagerType.VMwareManager:
                    type = NodeType.VirtualCenter;
                    break;
                case ManagerType.XenManager:
                    type = NodeType.XenPoolMaster;
                    break;
                case ManagerType.HyperVCluster:
                    type = NodeType.HyperVCluster;
                    break;
                case ManagerType.StandaloneEsxManager:
                    type = NodeType.StandaloneEsxManager;
                    break;
                case ManagerType.KvmManager:
                    type = NodeType.KvmManager;
                    break;
                case ManagerType.OpenStackManager:
                    type = NodeType.OpenStack;
                    break;
                case ManagerType.PoolManagerServer:
                    type = NodeType.PoolManager;
                    break;
                case ManagerType.GenericServer:
                    type = NodeType.GenericServer; 
                    break;
                case ManagerType.VMwareVCServer:
                    type = NodeType.GenericServer;
                    break;
                case ManagerType.IaasGateway:
                    type = NodeType.IaasGW;
                    break;
                case ManagerType.AzureManager:
                    type = NodeType.Azure;
                    break;
                case ManagerType.AWSManager:
                    type = NodeType.AWS;
                    break;
                case ManagerType.OpenStackServer:
                    type = NodeType.OpenStackServer;
                    break;
                case ManagerType.OPMNetAgent:
                    type = NodeType.IntelligentEthernetSwitch;
                    break;
                case ManagerType.OracleManager:
                    type = NodeType.OracleVMM;
                    break;
                case ManagerType.KVMController:
                    type = NodeType.KVM;
                    break;
                case ManagerType.OPMStorageAgent:
                    type = NodeType.Storage;
                    break;
                case ManagerType.OAManagerMachine:
                    type = NodeType.OABaseMachine;
                    break;
                case ManagerType.KVMpManager:
                    type = NodeType.BalancerKVMpManager;
                    break;
                case ManagerType.SPManager:
                    type = NodeType.SPManager;
                    break;
                case ManagerType.SPServer:
                    type = NodeType.SPAgent;
                    break;
                case ManagerType.SPTopologyServer:
                    type = NodeType.SPTopologyServer;
                    break;
                case ManagerType.ThinCLM:
                    type = NodeType.ThinCLM;
                    break;
                case ManagerType.ThinServerManager:
                    type = NodeType.ThinServer;
                    break;
                default:
                    break;
            }
            return type;
        }

        /// <summary>
        /// 物理グループ種別→ノード種別
        /// </summary>
        /// <param name="physicalGroupType"></param>
        /// <returns></returns>
        private static NodeType GetPhysicalGroupNodeType(PhysicalGroupType physicalGroupType)
        {
            // ChatsGroup and CBChatsGroup map to the kinds spelled with Chassis. The other listed
            // kinds map to the kind of matching name, and unlisted kinds give Unknown.
            NodeType type = NodeType.Unknown;

            PhysicalGroupType pgType = physicalGroupType;
            switch (pgType)
            {
                // this version's user-setting groups, datacenters and smart groups, as the console's trees name them
                case PhysicalGroupType.UserSetting:
                    type = NodeType.UserGroup;
                    break;
                case PhysicalGroupType.Datacenter:
                    type = NodeType.DataCenter;
                    break;
                case PhysicalGroupType.SmartGroup:
                    type = NodeType.SmartGroup;
                    break;
                case PhysicalGroupType.ChatsGroup:
                    type = NodeType.ChassisGroup;
                    break;
                case PhysicalGroupType.RackGroup:
                    type = NodeType.RackGroup;
                    break;
                case PhysicalGroupType.SoloGroup:
                    type = NodeType.SoloGroup;
                    break;
                case PhysicalGroupType.CBChatsGroup:
                    type = NodeType.CBChassisGroup;
                    break;
                case PhysicalGroupType.RomeChassisGroup:
                    type = NodeType.RomeChassisGroup;
                    break;
                case PhysicalGroupType.VenusChassisGroup:
                    type = NodeType.VenusChassisGroup;
                    break;
                default:
                    type = NodeType.Unknown;
                    break;
            }
            return type;
        }

        /// <summary>
        /// サーバーグループ種別→ノード種別
        /// </summary>
        /// <param name="serverGroupType"></param>
        /// <returns></returns>
        private static NodeType GetServerGroupNodeType(ServerGroupType serverGroupType)
        {
            // General maps to OperationGroup and Category to CategoryGroup. The model kinds VM,
            // VMServer and Physical give the matching *ModelGroup kinds, and unlisted kinds give
            // Unknown.
            NodeType type = NodeType.Unknown;

            ServerGroupType sgType = serverGroupType;
            switch (sgType)
            {
                case ServerGroupType.Standard:
                    type = NodeType.Standard;
                    break;
                case ServerGroupType.LogicalGroup:
                    type = NodeType.LogicalGroup;
                    break;
                case ServerGroupType.ServerFarm:
                    type = NodeType.ServerFarm;
                    break;
                case ServerGroupType.ServerPool:
                    type = NodeType.ServerPool;
                    break;
                case ServerGroupType.VirtualGroup:
                    type = NodeType.VirtualGroup;
                    break;
                case ServerGroupType.Category:
                    type = NodeType.CategoryGroup;
                    break;
                case ServerGroupType.General:
                    type = NodeType.OperationGroup;
                    break;
                // this version's models, as the console's tree reads them (TreeProviderManager)
                case ServerGroupType.VM:
                    type = NodeType.VMModelGroup;
                    break;
                case ServerGroupType.VMServer:
                    type = NodeType.VMSModelGroup;
                    break;
                case ServerGroupType.Physical:
                    type = NodeType.PhysicalModelGroup;
                    break;
                default:
                    type = NodeType.Unknown;
                    break;
            }
            return type;
        }
        /// <summary>
        /// サーバーグループサブ種別→ノード種別
        /// ライセンス無し画面に特別なアイコンを表示
        /// 仮想グループになっているとアイコンを変更できないため、仮想グループ以外のグループノード種別だった場合に適用する
        /// </summary>
        /// <param name="serverGroupSubType"></param>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        private static NodeType GetServerGroupNodeType(ServerGroupSubType serverGroupSubType, NodeType nodeType)
        {
            // The four listed sub-types replace nodeType without looking at it. Only other
            // sub-types return nodeType unchanged.
            switch (serverGroupSubType)
            {
                case ServerGroupSubType.NoLicense_Unlimited:
                    return NodeType.NoLicense_Unlimited;
                case ServerGroupSubType.NoLicense_Limited:
                    return NodeType.NoLicense_Limited;
                case ServerGroupSubType.EvaluationVersion:
                    return NodeType.EvaluationVersion;
                case ServerGroupSubType.Organization:
                    return NodeType.OrganizationGroup;
                default:
                    return nodeType;
            }
        }

        /// <summary>
        /// シナリオ種別→ノード種別
        /// This version's software as the console's Resource tree names it (spring.xml ResourceView_Software_*): a
        /// software's node type, or (group) the type of the group node it stands under.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        internal static NodeType GetSoftwareNodeType(ScenarioType t, bool group)
        {
            // Flags are tested in a fixed order and the first one present wins, so a scenario with
            // both IncludeOSImage and Template is an OS image. Template with LinkedClone gives
            // DifferentialCloneTemplate, but adding HardwareProfileClone gives
            // HWProfileCloneTemplate, because that flag is tested first. No matching flag gives
            // OtherSoftware, or OtherSoftwareGroup when a group is asked for.
            if ((t & ScenarioType.IncludeOSImage) != 0) return group ? NodeType.OSImageGroup : NodeType.OSImageScenario;
            if ((t & ScenarioType.Template) != 0)
            {
                return group ? NodeType.TemplateGroup : (t & ScenarioType.HardwareProfileClone) != 0 ? NodeType.HWProfileCloneTemplate
                    : (t & ScenarioType.LinkedClone) != 0 ? NodeType.DifferentialCloneTemplate : (t & ScenarioType.DiskClone) != 0 ? NodeType.DiskCloneTemplate : NodeType.FullCloneTemplate;
            }
            // Either script flag selects the script family, and LocalScript takes precedence over
            // Script when both are set.
            if ((t & (ScenarioType.Script | ScenarioType.LocalScript)) != 0) return group ? NodeType.ScriptGroup : (t & ScenarioType.LocalScript) != 0 ? NodeType.LocalScript : NodeType.Script;
            if ((t & ScenarioType.DeployFile) != 0) return group ? NodeType.DeployFileGroup : NodeType.DeployFile;
            if ((t & ScenarioType.BackupImage) != 0) return group ? NodeType.BackupImageGroup : NodeType.BackupImageScenario;
            // Backup and Restore share one kind, and so do Update and Application further down.
            if ((t & (ScenarioType.Backup | ScenarioType.Restore)) != 0) return group ? NodeType.BackupTaskGroup : NodeType.BackupTaskScenario;
            if ((t & (ScenarioType.Update | ScenarioType.Application)) != 0) return group ? NodeType.AppAndUpdateGroup : NodeType.AppAndUpdateScenario;
            return group ? NodeType.OtherSoftwareGroup : NodeType.OtherSoftware;
        }

        /// <summary>
        /// マシン(NNN)種別→ノード種別
        /// </summary>
        /// <param name="machineType"></param>
        /// <returns></returns>
        private static NodeType GetMachineNodeType(MachineType machineType)
        {
            NodeType nType = NodeType.Unknown;

            // This version's machine types, as the console's trees name their nodes (061 TALTANORTreeUtil, spring.xml).
            bool vms = (machineType & MachineType.VMServer) == MachineType.VMServer;
            // A lost VM is reported as LostVM whatever other bits it carries.
            if ((machineType & MachineType.LostVirtualMachine) == MachineType.LostVirtualMachine)
            {
                return NodeType.LostVM;
            }
            // For a VMS or a VM, the hypervisor bit decides, tested in the order VMware, Xen,
            // HyperV, Kvm. Without any of them, control falls through to the second chain below. A
            // VMS with no hypervisor bit ends Unknown unless a later bit matches, and
            // CreateVMSMachineNode then replaces that Unknown with its manager's kind.
            if (vms || (machineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                if ((machineType & MachineType.VMware) == MachineType.VMware) return vms ? NodeType.VMwareVMS : NodeType.VMwareVM;
                if ((machineType & MachineType.Xen) == MachineType.Xen) return vms ? NodeType.XenVMS : NodeType.XenVM;
                if ((machineType & MachineType.HyperV) == MachineType.HyperV) return vms ? NodeType.HyperVVMS : NodeType.HyperVVM;
                if ((machineType & MachineType.Kvm) == MachineType.Kvm) return vms ? NodeType.KvmVMS : NodeType.KvmVM;
            }
            else if ((machineType & MachineType.Unitary) == MachineType.Unitary)
            {
                // Unitary, Blade and Partition are considered only when neither VMServer nor
                // VirtualMachine is set, and each returns at once.
                return NodeType.Unitary;
            }
            else if ((machineType & MachineType.Blade) == MachineType.Blade)
            {
                return NodeType.Blade;
            }
            else if ((machineType & MachineType.Partition) == MachineType.Partition)
            {
                return NodeType.Partition;
            }

            // Second chain: KVMPublicGuestOS first, then the VM and host families split by
            // Generic, OABase, KVM and SPServer in that order, then tower, blade and rack servers.
            if ((machineType & MachineType.KVMPublicGuestOS) == MachineType.KVMPublicGuestOS)
            {
                nType = NodeType.KVMPublicGuestOS;
            }
            else if ((machineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                if ((machineType & MachineType.Generic) == MachineType.Generic)
                {
                    nType = NodeType.VirtualMachine;
                }
                else if ((machineType & MachineType.OABase) == MachineType.OABase)
                {
                    nType = NodeType.OAVirtualMachine;
                }
                else if ((machineType & MachineType.KVM) == MachineType.KVM)
                {
                    nType = NodeType.KVMVirtualMachine;
                }
                else if ((machineType & MachineType.SPServer) == MachineType.SPServer)
                {
                    nType = NodeType.SPServerVM;
                }
                else
                {
                    nType = NodeType.Unknown;
                }
            }
            else if ((machineType & MachineType.HostMachine) == MachineType.HostMachine)
            {
                // A host machine with none of the four family bits stays Unknown.
                if ((machineType & MachineType.Generic) == MachineType.Generic)
                {
                    nType = NodeType.GenericServer;
                }
                else if ((machineType & MachineType.OABase) == MachineType.OABase)
                {
                    nType = NodeType.OABaseMachine;
                }
                else if ((machineType & MachineType.KVM) == MachineType.KVM)
                {
                    nType = NodeType.KVM;
                }
                else if ((machineType & MachineType.SPServer) == MachineType.SPServer)
                {
                    nType = NodeType.SPAgent;
                }
            }
            else if ((machineType & MachineType.TowerServer) == MachineType.TowerServer)
            {
                // PowerStation is checked only together with the TowerServer bit.
                if ((machineType & MachineType.PowerStation) == MachineType.PowerStation)
                {
                    nType = NodeType.PowerStation;
                }
                else
                {
                    nType = NodeType.TowerServer;
                }
            }
            else if ((machineType & MachineType.BladeServer) == MachineType.BladeServer)
            {
                nType = NodeType.BladeServer;
            }
            else if ((machineType & MachineType.RackServer) == MachineType.RackServer)
            {
                nType = NodeType.RackServer;
            }
            else
            {
                nType = NodeType.Unknown;
            }
            return nType;
        }

        /// <summary>
        /// マシンサブ種別→ノード種別
        /// </summary>
        /// <param name="machineSubType"></param>
        /// <param name="machineType"></param>
        /// <returns></returns>
        private static NodeType GetMachineSubNodeType(MachineSubType machineSubType, NodeType machineType)
        {
            // Only the four generic VM kinds (VirtualMachine, OAVirtualMachine, KVMVirtualMachine
            // and SPServerVM) are retagged. Any other type, VMwareVM included, passes through
            // unchanged. Azure is tested before OpenStackType, AWS and ThinServer, so the first
            // cloud bit present in that order wins. KVMVirtualMachine with AWS gives AWSKVMVM.
            NodeType nType = NodeType.Unknown;

            if ((machineSubType & MachineSubType.Azure) == MachineSubType.Azure)
            {
                if (machineType == NodeType.VirtualMachine)
                {
                    nType = NodeType.AzureVM;
                }
                else if (machineType == NodeType.OAVirtualMachine)
                {
                    nType = NodeType.AzureOAVM;
                }
                else if (machineType == NodeType.KVMVirtualMachine)
                {
                    nType = NodeType.AzureKVMVM;
                }
                else if (machineType == NodeType.SPServerVM)
                {
                    nType = NodeType.AzureSPServerVM;
                }
                else
                {
                    nType = machineType;
                }
            }
            else if ((machineSubType & MachineSubType.OpenStackType) == MachineSubType.OpenStackType)
            {
                if (machineType == NodeType.VirtualMachine)
                {
                    nType = NodeType.OpenStackVM;
                }
                else if (machineType == NodeType.OAVirtualMachine)
                {
                    nType = NodeType.OpenStackOAVM;
                }
                else if (machineType == NodeType.KVMVirtualMachine)
                {
                    nType = NodeType.OpenStackKVMVM;
                }
                else if (machineType == NodeType.SPServerVM)
                {
                    nType = NodeType.OpenStackSPServerVM;
                }
                else
                {
                    nType = machineType;
                }
            }
            else if ((machineSubType & MachineSubType.AWS) == MachineSubType.AWS)
            {
                if (machineType == NodeType.VirtualMachine)
                {
                    nType = NodeType.AWSVM;
                }
                else if (machineType == NodeType.OAVirtualMachine)
                {
                    nType = NodeType.AWSOAVM;
                }
                else if (machineType == NodeType.KVMVirtualMachine)
                {
                    nType = NodeType.AWSKVMVM;
                }
                else if (machineType == NodeType.SPServerVM)
                {
                    nType = NodeType.AWSSPServerVM;
                }
                else
                {
                    nType = machineType;
                }
            }
            else if ((machineSubType & MachineSubType.ThinServer) == MachineSubType.ThinServer)
            {
                if (machineType == NodeType.VirtualMachine)
                {
                    nType = NodeType.ThinServerVM;
                }
                else if (machineType == NodeType.OAVirtualMachine)
                {
                    nType = NodeType.ThinServerOAVM;
                }
                else if (machineType == NodeType.KVMVirtualMachine)
                {
                    nType = NodeType.ThinServerKVMVM;
                }
                else if (machineType == NodeType.SPServerVM)
                {
                    nType = NodeType.ThinServerSPServerVM;
                }
                else
                {
                    nType = machineType;
                }
            }
            else
            {
                nType = machineType;
            }
            return nType;
        }

        private static NodeType GetCustomObjectType(IntegratedTopologyNodeType topologyNodeType)
        {
            // CustomSwitch and Switch share CustomPhysicalSwitch, and CustomObject and CustomOther
            // share CustomObject. Any unlisted kind falls to ChatsBoard rather than Unknown.
            switch (topologyNodeType)
            {
                case IntegratedTopologyNodeType.ChatsBoard:
                    return NodeType.ChatsBoard;
                case IntegratedTopologyNodeType.FCCableBundle:
                    return NodeType.FCCableBundle;
                case IntegratedTopologyNodeType.LANCableBundle:
                    return NodeType.LANCableBundle;
                case IntegratedTopologyNodeType.WANCableBundle:
                    return NodeType.WANCableBundle;
                case IntegratedTopologyNodeType.SANCableBundle:
                    return NodeType.SANCableBundle;
                case IntegratedTopologyNodeType.ServerCableBundle:
                    return NodeType.ServerCableBundle;
                // this version's custom objects, as the console's trees name their nodes
                case IntegratedTopologyNodeType.CustomSwitch:
                case IntegratedTopologyNodeType.Switch:
                    return NodeType.CustomPhysicalSwitch;
                case IntegratedTopologyNodeType.CustomDiskArray:
                    return NodeType.CustomDiskArray;
                case IntegratedTopologyNodeType.FCSwitch:
                    return NodeType.FCSwitch;
                case IntegratedTopologyNodeType.UPS:
                    return NodeType.UPS;
                case IntegratedTopologyNodeType.EMCard:
                    return NodeType.EMCard;
                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomOther:
                    return NodeType.CustomObject;
                default:
                    return NodeType.ChatsBoard;
            }
        }
        #endregion

        #endregion
    }
}
