/*
 * Checks and resolves the arguments shared by the port group commands. It stores the results in
 * protected fields, which a subclass's Invoke then reads. ParseParams works from text a subclass
 * has already placed in the fields: it turns the path into a tree node, picks a standard or
 * distributed switch type from that node and loads the node's switches. It then finds the named
 * switch, parses the VLAN ids, and either finds an existing port group or builds a new DeviceVlan,
 * and the same for a PrivateVlan. ParseParamsVxlan does the same work for VXLAN scopes and overlay
 * settings. Any step that fails writes ParameterCheckErrorString and returns false, while flags
 * such as vlanFind and privateVlanIdFind record lookup results.
 */
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.Tools.Network
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Base class for port group commands. Subclasses such as PortGroupCreate fill the string
    /// fields from their positional arguments, call one of the parse methods here, and supply the
    /// Invoke that acts on the resolved fields.
    /// </summary>
    internal class PortGroupCommand : CommandBase
    {
        #region Field

        /// <summary>
        /// Option names that the port group commands list in their CommandConstants.
        /// </summary>
        protected const string OPTION_PRIVATE = "-private";
        protected const string OPTION_BANDCONTROL = "-bandcontrol";
        protected const string OPTION_VERTICAL = "-vertical";
        protected const string OPTION_VXLAN = "-vxlan";
        protected const string OPTION_VLAN = "-vlan";

        /// <summary>
        /// Vlan type none.
        /// </summary>
        private const string typeNone = "none";

        /// <summary>
        /// Vlan type vlan.
        /// </summary>
        private const string typeVlan = "vlan";

        /// <summary>
        /// Vlan type private.
        /// </summary>
        private const string typePrivateVlan = "private";

        /// <summary>
        /// Vlan type community.
        /// </summary>
        private const string typeCommunity = "community";

        /// <summary>
        /// Vlan type isolated.
        /// </summary>
        private const string typeIsolated = "isolated";

        /// <summary>
        /// Vlan type promiscuous.
        /// </summary>
        private const string typePromiscuous = "promiscuous";

        /// <summary>
        /// PortGroupName Parameter
        /// </summary>
        protected string portGroupName;

        /// <summary>
        /// NetworkDeviceName Parameter
        /// </summary>
        protected string networkDeviceName;

        /// <summary>
        /// Path Parameter
        /// </summary>
        protected string path;

        /// <summary>
        /// VLANType Parameter
        /// </summary>
        protected string stringVlanType;

        /// <summary>
        /// PrivateVLANType Parameter
        /// </summary>
        protected string stringPrivateVlanType;

        /// <summary>
        /// device vlan
        /// </summary>
        protected DeviceVlan deviceVlan;

        /// <summary>
        /// VLANId Parameter
        /// </summary>
        protected string[] stringVlanId = new string[] { };

        /// <summary>
        /// Private VLANId Parameter
        /// </summary>
        protected string[] stringPrivateVlanId = new string[] { };

        /// <summary>
        /// SwitchId Parameter
        /// </summary>
        protected Guid switchId = Guid.Empty;

        /// <summary>
        /// Path Id
        /// </summary>
        protected Guid pathId = Guid.Empty;

        /// <summary>
        /// Vlan pri Id
        /// </summary>
        protected int primaryId = Int32.MinValue;

        /// <summary>
        /// Vlan sec Id
        /// </summary>
        protected int secondaryId = Int32.MinValue;

        /// <summary>
        /// Private Vlan pri Id
        /// </summary>
        protected int privatePrimaryId = Int32.MinValue;

        /// <summary>
        /// Private Vlan sec Id
        /// </summary>
        protected int privateSecondaryId = Int32.MinValue;

        /// <summary>
        /// vlan type
        /// </summary>
        private List<string> vlanTypeList = new List<string>() { typeNone, typeVlan, typePrivateVlan };

        /// <summary>
        /// private vlan type
        /// </summary>
        private List<string> privateVlanTypeList = new List<string>() { typeCommunity, typeIsolated, typePromiscuous };

        /// <summary>
        /// TreeNodeItem
        /// </summary>
        protected ZenvoNor.DataAccess.TreeNodeItem targetNode = null;

        /// <summary>
        /// target device type
        /// </summary>
        protected NetworkDeviceType switchType;

        /// <summary>
        /// vlan type
        /// </summary>
        protected VlanType vlanType;

        /// <summary>
        /// private vlan type
        /// </summary>
        protected PrivateVlanType privateVlanType;

        /// <summary>
        /// private vlan
        /// </summary>
        protected PrivateVlan privateVlan = null;

        /// <summary>
        /// find vlan
        /// </summary>
        protected bool vlanFind = false;

        /// <summary>
        /// find private vlan
        /// </summary>
        protected bool privateVlanFind = false;

        /// <summary>
        /// find private vlan id
        /// </summary>
        protected bool privateVlanIdFind = false;

        /// <summary>
        /// unmatch sw type and vlan type
        /// </summary>
        protected bool isUnmatchPrivateVlanSwitch = false;

        /// <summary>
        /// network device list
        /// </summary>
        protected List<NetworkDevice> deviceList = null;

        /// <summary>
        /// swicth device
        /// </summary>
        private NetworkDevice switchDevice = null;

        /// <summary>
        /// Vxlan
        /// </summary>
        protected OverlayVlanSetting vxlan = null;

        /// <summary>
        /// Vxlan Scope
        /// </summary>
        protected VirtualNetworkScope vxlanScope = null;

        /// <summary>
        /// vxlan scope list
        /// </summary>
        protected List<VirtualNetworkScope> vxlanScopeList = null;

        #endregion Field

        #region Method(Inherited)

        /// <summary>
        /// The checks run in a fixed order because later steps read what earlier ones set. The path
        /// step sets targetNode, switchType, pathId and deviceList. The device name step walks
        /// deviceList and sets switchDevice and switchId. The VLAN id step may query switchDevice,
        /// and the port group lookup uses switchType, pathId and switchId. args is not read. The
        /// method returns true once every supplied parameter has passed, even if optional ones were
        /// left empty.
        /// </summary>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            Logger.DebugLogging(string.Format("portGroupName : {0}", portGroupName));
            Logger.DebugLogging(string.Format("networkDeviceName : {0}", networkDeviceName));
            Logger.DebugLogging(string.Format("path : {0}", path));
            Logger.DebugLogging(string.Format("stringVlanType : {0}", stringVlanType));
            // Each id is logged on its own line; with the default empty arrays nothing is written.
            if (this.stringVlanId != null)
            {
                foreach (var item in this.stringVlanId)
                {
                    Logger.DebugLogging(string.Format("stringVlanId : {0}", item));
                }
            }
            if (this.stringPrivateVlanId != null)
            {
                foreach (var item in this.stringPrivateVlanId)
                {
                    Logger.DebugLogging(string.Format("stringVlanId : {0}", item));
                }
            }
            Logger.DebugLogging(string.Format("stringPrivateVlanType : {0}", stringPrivateVlanType));

            Logger.DebugLogging(string.Format("path"));
            // Path is optional in this method. When it is empty, targetNode stays null and
            // deviceList is never built, so the device name and private VLAN id steps below reject
            // their input.
            if (!string.IsNullOrEmpty(this.path))
            {
                int index = 0;
                // The search runs in the virtual view; the out index is not used afterwards.
                this.targetNode = Tools.Util.Utility.SearchTargetTreeNodeItem(DataAccess.ViewType.VirtualView, this.path, out index, false);
                if (this.targetNode == null || this.targetNode.Guid == Guid.Empty)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", this.path);
                    return false;
                }
                // MachineType is tested as a flag, so a node passes if its VMServer bit is set,
                // whatever other bits it has. A datacenter group also passes, and anything else
                // fails.
                if ((this.targetNode.MachineType & MachineType.VMServer) != MachineType.VMServer &&
                    this.targetNode.PhysicalGroupType != PhysicalGroupType.Datacenter)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Path", this.path);
                    return false;
                }
                // pathId feeds the switch enumeration below and the VM server port group lookup
                // later on.
                this.pathId = this.targetNode.Guid;
                Logger.DebugLogging(string.Format("pathId : {0}", pathId));

                // set Switch Type 
                this.switchType = (this.targetNode.MachineType & MachineType.VMServer) == MachineType.VMServer ? NetworkDeviceType.VirtualSwitch : NetworkDeviceType.DistributedVirtualSwitch;
                Logger.DebugLogging(string.Format("switchType : {0}", this.switchType));

                // Private VLAN ids only make sense on a distributed switch, so a VM server path
                // fails here, before any switch is enumerated.
                if (this.stringPrivateVlanId.Length > 0 && this.switchType != NetworkDeviceType.DistributedVirtualSwitch)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "Path");
                    return false;
                }

                // set device list
                this.deviceList = new List<NetworkDevice>();
                // A VM server path lists its standard switches and a datacenter path lists its
                // distributed switches. This list is what the device name search walks.
                switch (this.switchType)
                {
                    case NetworkDeviceType.VirtualSwitch:
                        this.deviceList.AddRange(Context.Instance.Proxy.EnumerateVirtualSwitchByVMServerId(this.pathId));
                        break;
                    case NetworkDeviceType.DistributedVirtualSwitch:
                        this.deviceList.AddRange(Context.Instance.Proxy.EnumerateDistributedVirtualSwitchByDataCenterId(this.pathId));
                        break;
                }
            }

            Logger.DebugLogging(string.Format("networkDeviceName"));
            if (!string.IsNullOrEmpty(this.networkDeviceName))
            {
                // A device name can only be resolved within a path's switch list, so without a
                // node the parameter combination itself is reported as wrong.
                if (this.targetNode == null)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }

                foreach (NetworkDevice dev in this.deviceList)
                {
                    Logger.DebugLogging(string.Format("SwitchName : {0}", dev.Name));
                    Logger.DebugLogging(string.Format("SwitchType : {0}", dev.Type));

                    // The name match ignores case and also requires the type chosen from the path.
                    // For example, "VSWITCH0" matches a standard switch named "vSwitch0" under a
                    // VM server path. If names repeat, the first match wins.
                    if (!string.IsNullOrEmpty(dev.Name) && dev.Type == this.switchType && dev.Name.Equals(this.networkDeviceName, StringComparison.OrdinalIgnoreCase))
                    {
                        this.switchDevice = dev;
                        break;
                    }
                }
                if (this.switchDevice == null)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "NetworkDeviceName", this.networkDeviceName);
                    return false;
                }
                // switchId stays Guid.Empty when no device name was given, and the later lookups
                // and creation then receive that empty id.
                this.switchId = this.switchDevice.Identifier;
            }

            // Id parsing runs before the VLAN type is known, so a malformed id is reported even
            // when the type would have rejected the ids anyway.
            Logger.DebugLogging(string.Format("VlanId"));
            if (this.stringVlanId.Length > 0)
            {
                // A null result means the first id was missing, not numeric, or outside 1..4094. A
                // bad second id comes back instead as int.MinValue in slot 1.
                int[] converVlanId = this.TryParseVLANId(this.stringVlanId);
                if (converVlanId == null)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "Primary");
                    return false;
                }
                this.primaryId = converVlanId[0];
                // With two ids, "10","abc" parses to [10, int.MinValue] and fails here, while
                // "10","20" sets primaryId 10 and secondaryId 20. The parser ignores any entries
                // after the second.
                if (this.stringVlanId.Length > 1)
                {
                    if (converVlanId[1] == int.MinValue)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "Secondary");
                        return false;
                    }
                    this.secondaryId = converVlanId[1];
                }

                // A pair of IDs is looked up among the switch's private VLANs. Invoke later
                // refuses a private type when no pair matches. This call reads switchDevice.Type,
                // so it is skipped when no device name was resolved.
                if (converVlanId.Length == 2 && this.switchDevice != null)
                {
                    // check private vlanid
                    PrivateVlan pv = null;
                    this.privateVlanIdFind = this.IsExistingPrivateVLANId(converVlanId, this.switchDevice, out pv);
                }
            }

            Logger.DebugLogging(string.Format("VlanType"));
            if (!string.IsNullOrEmpty(stringVlanType))
            {
                // The list lookup rejects anything other than none, vlan or private, ignoring
                // case, and the three comparisons below map the text onto VlanType. For example,
                // "VLAN" becomes VlanType.Vlan.
                string typeTmp = this.vlanTypeList.Find(type => type.Equals(stringVlanType, StringComparison.OrdinalIgnoreCase));
                if (string.IsNullOrEmpty(typeTmp))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "VLANType", stringVlanType);
                    return false;
                }
                if (stringVlanType.Equals(PortGroupCommand.typeNone, StringComparison.OrdinalIgnoreCase))
                {
                    this.vlanType = VlanType.None;
                }
                if (stringVlanType.Equals(PortGroupCommand.typeVlan, StringComparison.OrdinalIgnoreCase))
                {
                    this.vlanType = VlanType.Vlan;
                }
                if (stringVlanType.Equals(PortGroupCommand.typePrivateVlan, StringComparison.OrdinalIgnoreCase))
                {
                    this.vlanType = VlanType.Private;
                }
                // A private type on a non-distributed switch is not rejected here; the flag is
                // left for the subclass's Invoke to report.
                if (this.vlanType == VlanType.Private && this.switchType != NetworkDeviceType.DistributedVirtualSwitch)
                {
                    this.isUnmatchPrivateVlanSwitch = true;
                }

                // VLANType and VLANId check
                string vlanIdCheckError = string.Empty;
                // The number of ids must fit the type: none takes no ids, vlan exactly one, and
                // private exactly two. For example, type vlan with ids 10 and 20 gets the
                // "secondary" message. Only the first rule that fails is reported.
                if (this.vlanType == VlanType.None && this.stringVlanId.Length > 0)
                {
                    vlanIdCheckError = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "primary/secondary");
                }
                else if (this.vlanType == VlanType.Vlan && this.stringVlanId.Length == 0)
                {
                    vlanIdCheckError = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "VLANType(vlan)", "primary");
                }
                else if (this.vlanType == VlanType.Vlan && this.stringVlanId.Length > 1)
                {
                    vlanIdCheckError = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "secondary");
                }
                else if (this.vlanType == VlanType.Private && this.stringVlanId.Length != 2)
                {
                    vlanIdCheckError = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "VLANType(private)", "primary/secondary");
                }
                if (!string.IsNullOrEmpty(vlanIdCheckError))
                {
                    this.ParameterCheckErrorString = vlanIdCheckError;
                    return false;
                }
            }
            
            Logger.DebugLogging(string.Format("portGroupName"));
            // The name is looked up on the resolved switch. A match is kept in deviceVlan and sets
            // vlanFind; otherwise a new DeviceVlan is prepared from the parsed ids and type.
            if (!string.IsNullOrEmpty(this.portGroupName))
            {
                switch (this.switchType)
                {
                    case NetworkDeviceType.VirtualSwitch:
                        // find exist switch            
                        List<VlanDetail> vlanDetails = new List<VlanDetail>(Context.Instance.Proxy.EnumerateVlanDetailByVMServerId(this.pathId));
                        // VM server port groups are listed for the whole host, so a match must
                        // also have the resolved switch's id in SwitchId. Entries with no
                        // DeviceVlan or no name are skipped.
                        VlanDetail vds = vlanDetails.Find(vlan => {
                            if (vlan.DeviceVlan == null) return false;
                            if (string.IsNullOrEmpty(vlan.DeviceVlan.Name)) return false;
                            if (vlan.SwitchId.Equals(this.switchId) && vlan.DeviceVlan.Name.Equals(this.portGroupName, StringComparison.OrdinalIgnoreCase)) return true;
                            return false;
                        });
                        if (vds != null)
                        {
                            this.deviceVlan = vds.DeviceVlan;
                        }
                        break;
                    // A distributed switch is queried by its own id, so only the name is compared,
                    // ignoring case. Entries without a name never match.
                    case NetworkDeviceType.DistributedVirtualSwitch:
                        // find exist switch
                        this.deviceVlan = Context.Instance.Proxy.EnumerateVLANBySwitchId(this.switchId).Find(vlan => {
                            return !string.IsNullOrEmpty(vlan.Name) ? vlan.Name.Equals(this.portGroupName, StringComparison.OrdinalIgnoreCase) : false;
                        });
                        break;
                }

                if (this.deviceVlan == null)
                {
                    // create device vlan
                    this.deviceVlan = new DeviceVlan();
                    this.deviceVlan.Identifier = Guid.NewGuid();
                    this.deviceVlan.Name = this.portGroupName;
                    // Int32.MinValue marks an id that was not supplied, so only parsed ids are
                    // copied. For example, type vlan with id 10 sets VlanId to 10 and never
                    // assigns SecondaryId.
                    if (this.primaryId > Int32.MinValue)
                    {
                        this.deviceVlan.VlanId = this.primaryId;
                    }
                    if (this.secondaryId > Int32.MinValue)
                    {
                        this.deviceVlan.SecondaryId = this.secondaryId;
                    }
                    this.deviceVlan.Type = this.vlanType;
                    this.deviceVlan.PortGroupType = NetworkType.VirtualMachine | NetworkType.VirtualPortGroup;
                }
                else
                {
                    // The name is already in use on this switch; PortGroupCreate's Invoke refuses
                    // to create it again when this flag is set.
                    this.vlanFind = true;
                }
            }

            Logger.DebugLogging(string.Format("PrivateVlanType"));
            if (!string.IsNullOrEmpty(this.stringPrivateVlanType))
            {
                // This follows the same pattern as the VLAN type: community, isolated or
                // promiscuous, ignoring case. If this parameter is absent, privateVlanType keeps
                // its field default, and that value goes into a PrivateVlan built below.
                string typeTmp = this.privateVlanTypeList.Find(type => type.Equals(stringPrivateVlanType, StringComparison.OrdinalIgnoreCase));
                if (string.IsNullOrEmpty(typeTmp))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "PrivateVlanType", stringPrivateVlanType);
                    return false;
                }
                if (stringPrivateVlanType.Equals(PortGroupCommand.typeCommunity, StringComparison.OrdinalIgnoreCase))
                {
                    this.privateVlanType = PrivateVlanType.Community;
                }
                if (stringPrivateVlanType.Equals(PortGroupCommand.typeIsolated, StringComparison.OrdinalIgnoreCase))
                {
                    this.privateVlanType = PrivateVlanType.Isolated;
                }
                if (stringPrivateVlanType.Equals(PortGroupCommand.typePromiscuous, StringComparison.OrdinalIgnoreCase))
                {
                    this.privateVlanType = PrivateVlanType.Promiscuous;
                }
            }

            Logger.DebugLogging(string.Format("PrivateVlanId"));
            if (this.stringPrivateVlanId.Length > 0)
            {
                // Private VLAN ids need a datacenter path and a distributed switch named under it.
                // Both were resolved by the earlier steps, so this block relies on those steps
                // having run.
                if (this.targetNode == null || this.targetNode.PhysicalGroupType != PhysicalGroupType.Datacenter)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "Path");
                    return false;
                }
                if (this.switchDevice == null || this.switchDevice.Type != NetworkDeviceType.DistributedVirtualSwitch)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "NetworkDeviceName");
                    return false;
                }
                // Unlike the VLAN id parser, this one needs two entries and returns null for
                // fewer. A bad second id shows up as int.MinValue: for example, "100","0" returns
                // [100, int.MinValue] and fails as SecondaryId.
                int[] privateVlanId = this.TryParsePrivateVLANId(stringPrivateVlanId);
                if (privateVlanId == null)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "PrimaryId");
                    return false;
                }
                if (privateVlanId.Length != 2 || privateVlanId[1] == int.MinValue)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "SecondaryId");
                    return false;
                }
                this.privatePrimaryId = privateVlanId[0];
                this.privateSecondaryId = privateVlanId[1];


                // The out argument writes straight into the privateVlan field. A pair that already
                // exists on the switch is reused, and only a missing pair leads to a new
                // PrivateVlan with the given ids and type.
                this.privateVlanFind = this.IsExistingPrivateVLANId(privateVlanId, this.switchDevice, out this.privateVlan);
                if (this.privateVlan == null)
                {
                    // create private vlan
                    this.privateVlan = new PrivateVlan();
                    this.privateVlan.Identifier = Guid.NewGuid();
                    this.privateVlan.PrimaryId = this.privatePrimaryId;
                    this.privateVlan.SecondaryId = this.privateSecondaryId;
                    this.privateVlan.PrivateType = this.privateVlanType;
                }
                
            }

            // Logs the resolved state that the subclass's Invoke reads next.
            Logger.DebugLogging(string.Format("switchId : {0}", this.switchId));
            Logger.DebugLogging(string.Format("deviceVlan : {0}", this.deviceVlan != null ? this.deviceVlan.Identifier.ToString() : ""));
            Logger.DebugLogging(string.Format("pathId : {0}", this.pathId));
            Logger.DebugLogging(string.Format("switchType : {0}", this.switchType));
            Logger.DebugLogging(string.Format("vlanType : {0}", this.vlanType));
            Logger.DebugLogging(string.Format("primaryId : {0}", this.primaryId));
            Logger.DebugLogging(string.Format("secondaryId : {0}", this.secondaryId));
            Logger.DebugLogging(string.Format("vlanFind : {0}", this.vlanFind));

            Logger.DebugLogging(string.Format("privateVlan : {0}", this.privateVlan != null ? this.privateVlan.Identifier.ToString() : ""));
            Logger.DebugLogging(string.Format("privateVlanType : {0}", this.privateVlanType));
            Logger.DebugLogging(string.Format("privatePrimaryId : {0}", this.privatePrimaryId));
            Logger.DebugLogging(string.Format("privateSecondaryId : {0}", this.privateSecondaryId));
            Logger.DebugLogging(string.Format("privateVlanFind : {0}", this.privateVlanFind));

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// DVPortGroup(Vxlan)生成
        /// </summary>
        protected bool ParseParamsVxlan()
        {
            // This variant serves VXLAN port groups. networkDeviceName names a VXLAN scope rather
            // than a switch, and portGroupName names an overlay setting within that scope. Primary
            // VLAN ids and private VLAN ids are both refused up front.
            Logger.StartMessage();

            Logger.DebugLogging(string.Format("portGroupName : {0}", portGroupName));
            Logger.DebugLogging(string.Format("networkDeviceName : {0}", networkDeviceName));
            Logger.DebugLogging(string.Format("path : {0}", path));
            Logger.DebugLogging(string.Format("stringVlanType : {0}", stringVlanType));

            // VlanID指定時はエラー
            if (stringVlanId.Length > 0)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "vxlan", "primary");
                return false;
            }

            // PrivateVlanId指定時はエラー
            if (stringPrivateVlanId.Length > 0)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "vxlan", "primary");
                return false;
            }

            // Path指定
            Logger.DebugLogging(string.Format("path"));
            if (!string.IsNullOrEmpty(path))
            {
                int index = 0;
                // The node comes from GetTargetTreeNodeItem rather than the search that
                // ParseParams uses, and it must be managed by a VirtualCenter manager instead of
                // being a VM server or datacenter.
                this.targetNode = Tools.Util.Utility.GetTargetTreeNodeItem(DataAccess.ViewType.VirtualView, this.path, out index, false);

                // パスが見つからない場合
                if (this.targetNode == null || this.targetNode.Guid == Guid.Empty)
                {
                    this.ParameterCheckErrorString =
                        String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", path);
                    return false;
                }

                // 指定したパスがVirtualCenterでない場合
                if (this.targetNode.ManagerType != ManagerType.VirtualCenter)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Path", path);
                    return false;
                }

                this.pathId = this.targetNode.Guid;
                Logger.DebugLogging(string.Format("pathId : {0}", pathId));

                // デバイスの追加
                this.vxlanScopeList = new List<VirtualNetworkScope>(Context.Instance.Proxy.EnumerateVxlanScopeInfo(this.pathId));
            }

            // Scope names are matched against the list loaded for the path, ignoring case, and the
            // first match wins. The scope's Identifier is stored in switchId, so the setting built
            // below targets that scope.
            Logger.DebugLogging(string.Format("ScopeName"));
            if (!string.IsNullOrEmpty(networkDeviceName))
            {
                if (targetNode == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }

                // デバイス名の確認
                foreach (VirtualNetworkScope scope in vxlanScopeList)
                {
                    Logger.DebugLogging(string.Format("ScopeName : {0}", scope.Name));
                    if (string.Equals(scope.Name, networkDeviceName, StringComparison.OrdinalIgnoreCase))
                    {
                        vxlanScope = scope;
                        break;
                    }
                }

                if (vxlanScope == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ScopeName", networkDeviceName);
                    return false;
                }
                this.switchId = vxlanScope.Identifier;
            }

            Logger.DebugLogging(string.Format("VXLANName"));
            if (!string.IsNullOrEmpty(portGroupName))
            {
                // Without a resolved scope, or with a null VxlanList, the search is skipped and a
                // new setting is built. Its TargetId is then Guid.Empty when no scope name was
                // given.
                if (vxlanScope != null && vxlanScope.VxlanList != null)
                {
                    // vxlan情報の検索
                    foreach (OverlayVlanSetting item in vxlanScope.VxlanList)
                    {
                        if (string.Equals(item.Name, portGroupName, StringComparison.OrdinalIgnoreCase))
                        {
                            vlanFind = true;
                            vxlan = item;
                            break;
                        }
                    }
                }

                // An existing setting stays in vxlan with vlanFind set, so Invoke refuses it as a
                // duplicate. Only a missing one is built fresh here.
                if (vxlan == null)
                {
                    // vxlan情報を新規に登録する
                    vxlan = new OverlayVlanSetting();
                    vxlan.Identifier = Guid.NewGuid();
                    vxlan.TargetId = this.switchId;
                    vxlan.Name = portGroupName;
                    vxlan.Type = OverlayVlanType.Vxlan;
                }
            }

            Logger.DebugLogging(string.Format("scopeId : {0}", this.switchId));
            Logger.DebugLogging(string.Format("vxlanId : {0}", this.vxlan != null ? this.vxlan.Identifier.ToString() : ""));
            Logger.DebugLogging(string.Format("pathId : {0}", this.pathId));
            Logger.DebugLogging(string.Format("vlanFind : {0}", this.vlanFind));

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Does nothing and returns null; PortGroupCreate overrides it with the actual creation.
        /// </summary>
        protected override string Invoke()
        {
            return null;
        }
        #endregion Method(Inherited)

        #region Method(Private)

        /// <summary>
        /// parse vlan id
        /// </summary>
        private int[] TryParseVLANId(string[] stringVlanId)
        {
            // Returns null when the first id is missing, not numeric, or outside 1..4094. One
            // input gives a one-element array, and two or more give a two-element array whose slot
            // 1 holds int.MinValue if the second id fails the same checks. For example, ["5"]
            // gives [5], ["5","5000"] gives [5, int.MinValue], and ["0"] gives null.
            int[] convertVlanId = null;

            if (stringVlanId == null || stringVlanId.Length < 1) return null;
            int pri = 0;
            if (!Int32.TryParse(stringVlanId[0], out pri)) return null;

            if (stringVlanId.Length == 1)
            {
                // VALNId
                if (pri < 1 || pri > 4094) return null;

                convertVlanId = new int[1];
                convertVlanId[0] = pri;
            }
            else
            {
                // VALNId,Private VLANId
                if (pri < 1 || pri > 4094) return null;

                convertVlanId = new int[2];
                convertVlanId[0] = pri;
                convertVlanId[1] = Int32.MinValue;

                int sec = 0;
                if (!Int32.TryParse(stringVlanId[1], out sec)) return convertVlanId;
                if (sec < 1 || sec > 4094) return convertVlanId;

                convertVlanId[1] = sec;
            }

            return convertVlanId;
        }

        /// <summary>
        /// parse vlan id
        /// </summary>
        private int[] TryParsePrivateVLANId(string[] stringVlanId)
        {
            // Uses the same range rules but requires both entries: fewer than two returns null
            // before any parsing, and a non-null result always has two slots. For example,
            // ["100","200"] gives [100, 200] and ["x","200"] gives null.
            int[] convertVlanId = null;

            if (stringVlanId == null || stringVlanId.Length < 2) return null;
            convertVlanId = new int[2];

            // Private VLANId
            int pri = 0;
            if (!Int32.TryParse(stringVlanId[0], out pri)) return null;
            if (pri < 1 || pri > 4094) return null;

            convertVlanId[0] = pri;
            convertVlanId[1] = Int32.MinValue;

            int sec = 0;
            if (!Int32.TryParse(stringVlanId[1], out sec)) return convertVlanId;
            if (sec < 1 || sec > 4094) return convertVlanId;

            convertVlanId[1] = sec;

            return convertVlanId;
        }

        /// <summary>
        /// find private vlan
        /// </summary>
        private bool IsExistingPrivateVLANId(int[] privateVlanId, NetworkDevice switchDev, out PrivateVlan privateVlan)
        {
            // Scans the switch's private VLANs for the first entry whose primary and secondary ids
            // both equal the given pair. privateVlan is cleared first, so it is null on every
            // false result. switchDev must be non-null because its Type is read before the loop,
            // and a non-distributed switch returns false without a query.
            int[] privateVlanIdTmp = new int[2];
            privateVlan = null;

            if (privateVlanId == null || privateVlanId.Length < 2) return false;
            if (switchDev.Type != NetworkDeviceType.DistributedVirtualSwitch) return false;

            foreach (PrivateVlan item in Context.Instance.Proxy.EnumeratePrivateVlanBydvSwitchId(switchDev.Identifier))
            {
                privateVlanIdTmp[0] = item.PrimaryId;
                privateVlanIdTmp[1] = item.SecondaryId;
                if (privateVlanId[0] == privateVlanIdTmp[0] && privateVlanId[1] == privateVlanIdTmp[1])
                {
                    privateVlan = item;
                    return true;
                }
            }

            return false;
        }

        #endregion Method(Private)
    }
}
