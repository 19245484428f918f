using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Event history entry extended with its list of actions. The base EventHistory members are
    /// serialized first, then EventActionList. The base type must itself remain a data contract for
    /// this derivation to serialize.
    /// </summary>
    [DataContract]
    public class JobDetail : EventHistory
    {
        /// <summary>
        /// Field
        /// </summary>
        private EventActionCollection _eventActionListField;

        [DataMember]
        public EventActionCollection EventActionList
        {
            get
            {
                // Null and an empty collection are written differently on the wire, so callers
                // should check for null before iterating.
                return this._eventActionListField;
            }

            set
            {
                this._eventActionListField = value;
            }
        }
    }

    /// <summary>
    /// Disk information from one host's view, layered on LogicalDiskRelation. Derived members
    /// follow the base members in the serialized order.
    /// </summary>
    [DataContract]
    public class HostDiskInformation : LogicalDiskRelation
    {
        /// <summary>
        /// Field
        /// </summary>
        private string _connectHostField;
        /// <summary>
        /// Field
        /// </summary>
        private int _connectLunField;
        /// <summary>
        /// Field
        /// </summary>
        private DiskArray _diskArrayField;
        /// <summary>
        /// Field
        /// </summary>
        private DiskVolume _diskVolumeField;
        /// <summary>
        /// Field
        /// </summary>
        private int _errorCodeField;
        /// <summary>
        /// Field
        /// </summary>
        private string _hostAddressField;
        /// <summary>
        /// Field
        /// </summary>
        private ProfileSource _parentTypeField;

        /// <summary>
        /// Host disk information-Connection host name
        /// </summary>
        [DataMember]
        public string ConnectHost
        {
            get
            {
                return this._connectHostField;
            }

            set
            {
                this._connectHostField = value;
            }
        }

        /// <summary>
        /// Host disk information-Connection Lun Name
        /// </summary>
        [DataMember]
        public int ConnectLun
        {
            get
            {
                // The LUN is carried as an int, despite the existing summary. It defaults to 0
                // when absent, which cannot be told apart from LUN 0.
                return this._connectLunField;
            }

            set
            {
                this._connectLunField = value;
            }
        }

        /// <summary>
        /// Host disk information-Disk storage information
        /// </summary>
        [DataMember]
        public DiskArray DiskArray
        {
            get
            {
                return this._diskArrayField;
            }

            set
            {
                this._diskArrayField = value;
            }
        }

        /// <summary>
        /// Host disk information-Disk Volumes
        /// </summary>
        [DataMember]
        public DiskVolume DiskVolume
        {
            get
            {
                return this._diskVolumeField;
            }

            set
            {
                this._diskVolumeField = value;
            }
        }

        /// <summary>
        /// Host disk information-Error code
        /// </summary>
        [DataMember]
        public int ErrorCode
        {
            get
            {
                // Zero is both the default and what an omitted element yields, so a zero value
                // does not by itself show that the server sent a success code.
                return this._errorCodeField;
            }

            set
            {
                this._errorCodeField = value;
            }
        }

        /// <summary>
        /// Host disk information-Host address
        /// </summary>
        [DataMember]
        public string HostAddress
        {
            get
            {
                return this._hostAddressField;
            }

            set
            {
                this._hostAddressField = value;
            }
        }

        /// <summary>
        /// Host disk information-Search target type
        /// </summary>
        [DataMember]
        public ProfileSource ParentType
        {
            get
            {
                // An enum. A value not defined locally makes the whole HostDiskInformation fail to
                // deserialize.
                return this._parentTypeField;
            }

            set
            {
                this._parentTypeField = value;
            }
        }
    }

    /// <summary>
    /// Server group that also carries its full path as a single string. Compare TALTANORNode, which
    /// splits its path into segments.
    /// </summary>
    [DataContract]
    public class ServerGroupDetail : ServerGroup
    {
        /// <summary>
        /// Field
        /// </summary>
        private string _fullPathField;

        [DataMember]
        public string FullPath
        {
            get
            {
                return this._fullPathField;
            }

            set
            {
                this._fullPathField = value;
            }
        }
    }

    /// <summary>
    /// Scenario image with start-up options. The command option text and its enable flag are
    /// independent members.
    /// </summary>
    [DataContract]
    public class SoftwareImageDetail : ScenarioImage
    {
        /// <summary>
        /// Field
        /// </summary>
        private string _commandOptionField;
        /// <summary>
        /// Field
        /// </summary>
        private bool _enabledCommandOptionField;
        /// <summary>
        /// Field
        /// </summary>
        private ScenarioPoint _scenarioPointField;

        /// <summary>
        /// Image-Characters to be added at the time of start
        /// </summary>
        [DataMember]
        public string CommandOption
        {
            get
            {
                // Sent regardless of EnabledCommandOption. Whether the text is applied is decided
                // by the consumer from that flag, not here.
                return this._commandOptionField;
            }

            set
            {
                this._commandOptionField = value;
            }
        }

        /// <summary>
        /// Image-Do you want to add characters to the start?
        /// </summary>
        [DataMember]
        public bool EnabledCommandOption
        {
            get
            {
                return this._enabledCommandOptionField;
            }

            set
            {
                this._enabledCommandOptionField = value;
            }
        }

        [DataMember]
        public ScenarioPoint ScenarioPoint
        {
            get
            {
                return this._scenarioPointField;
            }

            set
            {
                this._scenarioPointField = value;
            }
        }
    }

    /// <summary>
    /// Manager entry with connection status, display name and a group summary. The status is a free
    /// string rather than an enum, so new server values deserialize without error.
    /// </summary>
    [DataContract]
    public class ManagementServerInformation : Manager
    {
        /// <summary>
        /// Field
        /// </summary>
        private string _connectStatusField;
        /// <summary>
        /// Field
        /// </summary>
        private string _displayNameField;
        /// <summary>
        /// Field
        /// </summary>
        private GroupMachineSummary _groupSummaryField;

        /// <summary>
        /// Management server information-Management server connection status
        /// </summary>
        [DataMember]
        public string ConnectStatus
        {
            get
            {
                return this._connectStatusField;
            }

            set
            {
                this._connectStatusField = value;
            }
        }

        /// <summary>
        /// Management server information-Device name managed by the management server
        /// </summary>
        [DataMember]
        public string DisplayName
        {
            get
            {
                return this._displayNameField;
            }

            set
            {
                this._displayNameField = value;
            }
        }

        /// <summary>
        /// Management server information-List of members of the VM management server group
        /// </summary>
        [DataMember]
        public GroupMachineSummary GroupSummary
        {
            get
            {
	            return this._groupSummaryField;
            }

            set
            {
	            this._groupSummaryField = value;
            }
        }
    }

    /// <summary>
    /// Node of the managed tree. Each node holds its children directly in ChildNodes and also names
    /// its parent through ParentId, so the tree is reachable both ways, but nothing here keeps the
    /// two consistent. Serialization recurses through ChildNodes, so depth is limited only by the
    /// serializer and the reader quotas.
    /// </summary>
    [DataContract]
    public class TALTANORNode : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private TALTANORNode[] _childNodes;
        /// <summary>
        /// Field
        /// </summary>
        private string[] _fullPath;
        /// <summary>
        /// Field
        /// </summary>
        private GroupMachineSummary _groupMachineSummary;
        /// <summary>
        /// Field
        /// </summary>
        private HardwareStatus _hardwareStatus;
        /// <summary>
        /// Field
        /// </summary>
        private Guid _identifier;
        /// <summary>
        /// Field
        /// </summary>
        private bool _isEnable;
        /// <summary>
        /// Field
        /// </summary>
        private string _name;
        /// <summary>
        /// Field
        /// </summary>
        private NodeCapability _nodeCapability;
        /// <summary>
        /// Field
        /// </summary>
        private string _nodePath;
        /// <summary>
        /// Field
        /// </summary>
        private NodeStatus _nodeStatus;
        /// <summary>
        /// Field
        /// </summary>
        private NodeType _nodeType;
        /// <summary>
        /// Field
        /// </summary>
        private Guid _parentId;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// TALTANORNode-Subordinate node of own
        /// </summary>
        [DataMember]
        public TALTANORNode[] ChildNodes
        {
            get
            {
                // Null and a zero-length array both mean there are no children after
                // deserialization. Callers must handle both before recursing.
                return this._childNodes;
            }

            set
            {
                this._childNodes = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own full path
        /// </summary>
        [DataMember]
        public string[] FullPath
        {
            get
            {
                // Path as an array of segments, kept alongside the string NodePath. The two forms
                // are not synchronised here.
                return this._fullPath;
            }

            set
            {
                this._fullPath = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Number of device included in group
        /// </summary>
        [DataMember]
        public GroupMachineSummary GroupMachineSummary
        {
            get
            {
                return this._groupMachineSummary;
            }

            set
            {
                this._groupMachineSummary = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own hardware status
        /// </summary>
        [DataMember]
        public HardwareStatus HardwareStatus
        {
            get
            {
                return this._hardwareStatus;
            }

            set
            {
                this._hardwareStatus = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own TALTANOR node ID
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get
            {
                // Guid.Empty is what an absent identifier deserializes to.
                return this._identifier;
            }

            set
            {
                this._identifier = value;
            }
        }

        /// <summary>
        /// TALTANORNode-Disablement
        /// </summary>
        [DataMember]
        public bool IsEnable
        {
            get
            {
                // The existing summary reads "Disablement", but the member is IsEnable. The value
                // is stored as given, and an absent element reads as false.
                return this._isEnable;
            }

            set
            {
                this._isEnable = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own TALTANOR node name
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// TALTANOR node-TALTANOR node functional
        /// </summary>
        [DataMember]
        public NodeCapability NodeCapability
        {
            get
            {
                return this._nodeCapability;
            }

            set
            {
                this._nodeCapability = value;
            }
        }

        /// <summary>
        /// TALTANOR node-TALTANOR node name path to TALTANOR node to be added to server view
        /// </summary>
        [DataMember]
        public string NodePath
        {
            get
            {
                return this._nodePath;
            }

            set
            {
                this._nodePath = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own Normal Status
        /// </summary>
        [DataMember]
        public NodeStatus NodeStatus
        {
            get
            {
                return this._nodeStatus;
            }

            set
            {
                this._nodeStatus = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own Node Type
        /// </summary>
        [DataMember]
        public NodeType NodeType
        {
            get
            {
                return this._nodeType;
            }

            set
            {
                this._nodeType = value;
            }
        }

        /// <summary>
        /// TALTANOR Node-Own parent node ID
        /// </summary>
        [DataMember]
        public Guid ParentId
        {
            get
            {
                // Defaults to Guid.Empty when absent. This class attaches no special meaning to
                // that value.
                return this._parentId;
            }

            set
            {
                this._parentId = value;
            }
        }
    }

    /// <summary>
    /// Topology as two flat arrays of links and nodes, each of which may arrive null or empty. Any
    /// cross-references between links and nodes are held in those types, not in this class.
    /// </summary>
    [DataContract]
    public class IntegratedTopology : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private IntegratedTopologyLink[] _topologyLinks;
        /// <summary>
        /// Field
        /// </summary>
        private IntegratedTopologyNode[] _topologyNodes;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        [DataMember]
        public IntegratedTopologyLink[] TopologyLinks
        {
            get
            {
	            // Null is returned as-is, with no empty array substituted.
	            return this._topologyLinks;
            }

            set
            {
                this._topologyLinks = value;
            }
        }

        [DataMember]
        public IntegratedTopologyNode[] TopologyNodes
        {
            get
            {
	            return this._topologyNodes;
            }

            set
            {
                this._topologyNodes = value;
            }
        }
    }
}
