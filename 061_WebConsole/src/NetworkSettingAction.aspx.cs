/*
 * Serves the client-side requests of a network settings page. Page_Load resolves the network
 * device manager, dispatches on the posted "action" field and writes a Hashtable back as JSON. The
 * add, edit, dialog and controller-change paths fill that table with combobox menus, table views
 * and current values. The save path instead builds a NetworkSetting from posted fields and hands
 * it to the manager to create or update. Posted lists are rows joined by commas with fields joined
 * by '|', and composite select values hold an identifier in their first 32 characters followed by
 * an encoded name.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.SessionState;

using log4net;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;

/// <summary>
/// Network setting response class
/// </summary>
public class Resource_Network_Action_NetworkSettingAction : TALTANORPage, IRequiresSessionState
{
    /// <summary>
    /// Set by Page_Load at the start of every request, before the action switch runs; every handler
    /// and combobox builder below calls through it, so they depend on that order.
    /// </summary>
    private INetworkDeviceManager nwDeviceManager;
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_NetworkSettingAction).Name);

    #region Properties
    /// <summary>
    /// Gets Profile.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        // Hides the base Profile with a typed view of the current context's profile; the cast
        // throws InvalidCastException if the context holds a different profile type.
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Gets ApplicationInstance.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        // Same pattern for the application instance, typed as the application's global class.
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    #endregion

    #region LoadPage

    /// <summary>
    /// Every branch except save and unmatched actions adds keys to the same Hashtable. A save or an
    /// unknown action therefore still answers with an empty JSON object.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The manager is looked up by its interface name; the `as` cast yields null if the lookup
        // returns another type.
        this.nwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;

        Hashtable ht = new Hashtable();
        // "action" selects the page operation; the save branch reads a second field, "actiontype",
        // to choose between create and update.
        string actionType = Request["action"];
        switch (actionType)
        {
            case "add":
                NetworkProfile objNetworkProfile = new NetworkProfile();
                AddNetwork(ht);
                break;
            case "edit":
                ModifyNetwork(ht);
                break;
            case "showdialog":
                InitVlanDefinitionSettingDialog(ht); 
                break;
            case "showeditvlandialog":
                this.InitVlanDefinitionEditDialog(ht); 
                break;
            // "switcchange" is the literal value posted when the switch selection changes in the
            // VLAN dialog and must match exactly.
            case "switcchange"://changed switch
                this.UpdateVlanDefinitionSettingDialog(ht);
                break;
            case "save":
                this.SaveNetworkSetting(); 
                break;
            case "changecontroller":
                // The posted controller value carries the identifier in its first 32 characters
                // followed by the encoded name, the shape InitControllerCombox writes into each
                // action. Only the identifier part is used here. InitVTNCombox may still preselect
                // a VTN from "selectedControlerId".
                ht.Add("vtncomobox", this.InitVTNCombox(TALTANORUtility.StringToGuid(Request["controllerid"].Substring(0,32)), string.Empty));
                break;
            default:
                break;
        }

        // Hashtable keys become the JSON property names that the client script reads.
        Response.Write(JsonSerializer.GetInstance().ToJson(ht));
    }

    #endregion

    #region Save
    /// <summary>
    /// Add Networksetting
    /// </summary>
    private void AddNetworkSetting()
    {
        // The new network keeps an empty identifier, so every VLAN definition and IP pool built
        // below carries Guid.Empty as its NetworkId. The manager receives the whole setting
        // together with the posted tag.
        Network network = new Network();
        network.Identifier = Guid.Empty;
        network.Name = Request["networkname"];
        string tag = Request["tag"];
        // SetAllocationGroup changes the network in place (its return value is ignored here) to
        // set pool type and tenant.
        this.SetAllocationGroup(network);
        network.Description = Request["description"];
        VlanDefinition[] vlanDefinitions = GetVlanDefinitions(network.Identifier);
        IpAddressPool ipAddressPool = GetIPAddressPool(network.Identifier);
        IpAddressPool ipv6AddressPool = GetIPv6AddressPool(network.Identifier);
        // Returns null when no firewall device is selected in the form.
        FirewallSetting firewallSetting = this.GetFirewallSetting();
            
        NetworkSetting networksetting = new NetworkSetting();
        networksetting.Network = network;
        foreach (VlanDefinition item in vlanDefinitions) networksetting.VlanDefinitions.Add(item);
        // The IPv4 pool is added first and the IPv6 pool second; both are built from posted
        // fields.
        networksetting.IpAddressPools.Add(ipAddressPool);
        networksetting.IpAddressPools.Add(ipv6AddressPool);
        networksetting.FirewallSettings.Add(firewallSetting);
        
        // The "not set" item of initNetworkVirtualCombox posts an empty value, meaning no VTN and
        // no router. Any other value switches to ProgrammableFlow and adds the VTN setting and one
        // router definition.
        if (string.IsNullOrEmpty(Request["networkvirtual_select"]))
        {
            network.NetworkVirtualizationType = NetworkVirtualizationType.None;
            networksetting.VirtualTenantNetworkSetting = null;
        }
        else
        {
            network.NetworkVirtualizationType = NetworkVirtualizationType.ProgrammableFlow;
            networksetting.VirtualTenantNetworkSetting = GetVtnNetworksetting();
            foreach (RouterDefinition item in this.GetRouterDefinition()) networksetting.RouterDefinitions.Add(item);
        }
        this.nwDeviceManager.CreateNetworkSetting(networksetting, tag);
    }

    /// <summary>
    /// Get VtnNetworksetting from web.
    /// </summary>
    /// <returns>VirtualTenantNetworkSetting</returns>
    private VirtualTenantNetworkSetting GetVtnNetworksetting()
    {
        // Builds the VTN part from three posted groups: the controller selection, an optional VTN
        // name, and the virtual bridge rows.
        VirtualTenantNetworkSetting vtnsetting = new VirtualTenantNetworkSetting();
        if (!string.IsNullOrEmpty(Request["controller_select"]))
        {
            // "controller_select" holds the identifier in its first 32 characters and the
            // URL-encoded host name after them, as InitControllerCombox composes it. A value
            // shorter than 32 characters makes Substring throw ArgumentOutOfRangeException.
            vtnsetting.ControllerId = TALTANORUtility.StringToGuid(Request["controller_select"].Substring(0, 32));
            vtnsetting.ControllerName = HttpUtility.UrlDecode(Request["controller_select"].Substring(32));
        }
        else
        {
            vtnsetting.ControllerId = Guid.Empty;
            vtnsetting.ControllerName = string.Empty;
        }

        // The VTN name is taken only when the checkbox field is non-empty; otherwise it is null
        // even if a VTN is chosen in the combobox.
        if (!string.IsNullOrEmpty(Request["vtncheckbox"]))
        {
            vtnsetting.VirtualTenantNetworkName = Request["vtn_select"];
        }
        else
        {
            vtnsetting.VirtualTenantNetworkName = null;
        }

        // "vtnDefs" rows are name|mappingMode|vlanId. For example, "br1|1|100" gives Name "br1",
        // MappingMode the enum member with value 1, and VlanId 100. A row with fewer than three
        // fields throws IndexOutOfRangeException.
        string strVirtualBridgeDef = Request["vtnDefs"];
        if (!string.IsNullOrEmpty(strVirtualBridgeDef))
        {
            string[] virtualBridgeDefRows = strVirtualBridgeDef.Split(',');
            List<VirtualBridgeDefinition> virtualBridgeDefs = new List<VirtualBridgeDefinition>();
            foreach (string vlanDefStr in virtualBridgeDefRows)
            {
                string[] vlanDef = vlanDefStr.Split('|');
                VirtualBridgeDefinition virtualBridgeDef = new VirtualBridgeDefinition();
                virtualBridgeDef.Name = vlanDef[0];
                // Enum.ToObject accepts any integer, so a number with no matching member is stored
                // without error.
                virtualBridgeDef.MappingMode = (NetworkResourceMappingType)Enum.ToObject(typeof(NetworkResourceMappingType), TALTANORUtility.ParseStringToInt(vlanDef[1]));
                virtualBridgeDef.VlanId = TALTANORUtility.ParseStringToInt(vlanDef[2]);
                virtualBridgeDefs.Add(virtualBridgeDef);
            }

            // The parsed bridges replace the new object's collection. When "vtnDefs" is empty the
            // collection is left as constructed.
            vtnsetting.VirtualBridgeDefinitions.Clear(); foreach (var item in virtualBridgeDefs) vtnsetting.VirtualBridgeDefinitions.Add(item);
        }

        return vtnsetting;
    }

    /// <summary>
    /// Get RouterDefinition array from web.
    /// </summary>
    /// <returns>RouterDefinition array</returns>
    private RouterDefinition[] GetRouterDefinition()
    {
        // Produces a single-element array: one router assembled from the interface rows, the
        // routing rows, the router name and an optional default gateway.
        List<RouterDefinition> ruterList = new List<RouterDefinition>();
        RouterDefinition itemrefin = new RouterDefinition();

        itemrefin.InterfaceList = ConvertToUcInterfaceList();
        itemrefin.RoutingList = ConvertToUcRoutingList();
        itemrefin.Name = Request["routerName"];
        if (!string.IsNullOrEmpty(Request["defaultGateway"]))
        {
            // IPAddress.Parse throws FormatException for a malformed gateway; an empty field
            // leaves DefaultGateway at its initial value.
            itemrefin.DefaultGateway = IPAddress.Parse(Request["defaultGateway"]);
        }

        ruterList.Add(itemrefin);
        return ruterList.ToArray();
    }

    /// <summary>
    /// Convert to Un connector interface list
    /// </summary>
    /// <returns>NetworkProfile[]</returns>
    private NetworkProfile[] ConvertToUcInterfaceList()
    {
        List<NetworkProfile> lsInterface = new List<NetworkProfile>();
        string strIntDefs = Request["intDefs"];
        if (!string.IsNullOrEmpty(strIntDefs))
        {
            string[] intDefRows = strIntDefs.Split(',');
            foreach (string intDefStr in intDefRows)
            {
                string[] intDef = intDefStr.Split('|');
                NetworkProfile ucInterface = new NetworkProfile();
                ucInterface.Name = intDef[0];
                // IndexOf returns -1 when the address lacks '/', and Substring(0, -1) then throws
                // ArgumentOutOfRangeException, so the slash form is required.
                ucInterface.IpAddress = IPAddress.Parse(intDef[1].Substring(0, intDef[1].IndexOf('/')));
                ucInterface.Netmask = IPAddress.Parse(intDef[2]);
                ucInterface.ConnectedDevice = intDef[3];
                lsInterface.Add(ucInterface);
            }
        }

        return lsInterface.ToArray();
    }

    /// <summary>
    /// Convert to Un connector Routing list
    /// </summary>
    /// <returns>RoutingDefinition[]</returns>
    private RoutingDefinition[] ConvertToUcRoutingList()
    {
        List<RoutingDefinition> lsRouting = new List<RoutingDefinition>();
        string strRouDefs = Request["rouDefs"];
        if (!string.IsNullOrEmpty(strRouDefs))
        {
            string[] routDefRows = strRouDefs.Split(',');
            foreach (string routDefStr in routDefRows)
            {
                string[] routDef = routDefStr.Split('|');
                RoutingDefinition ucRouting = new RoutingDefinition();
                ucRouting.DestinationAddress = IPAddress.Parse(routDef[0].Substring(0, routDef[0].IndexOf('/')));
                ucRouting.Netmask = IPAddress.Parse(routDef[1]);
                ucRouting.NextHopAddress = IPAddress.Parse(routDef[2]);
                lsRouting.Add(ucRouting);
            }
        }

        return lsRouting.ToArray();
    }

    /// <summary>
    /// Get FirewallSetting form web
    /// </summary>
    /// <returns>FirewallSetting</returns>
    private FirewallSetting GetFirewallSetting()
    {
        // Returns null when no firewall device is selected. Otherwise it returns the chosen
        // device, the NAT flag from the checkbox, and one FirewallProfile per packet-filter row.
        string fwPacketFilters = Request["packetFilterRuleDefs"];
        FirewallSetting firewallsetting = new FirewallSetting();
        if (string.IsNullOrEmpty(Request["firewalltypelist_select"]))
        {
            firewallsetting = null;
        }
        else
        {
            // Uses the same layout (32-character identifier plus URL-encoded name) that
            // InitSelectFirewallCombox writes into each device item's action.
            firewallsetting.FirewallDeviceId = TALTANORUtility.StringToGuid(Request["firewalltypelist_select"].Substring(0, 32));
            firewallsetting.FirewallName = HttpUtility.UrlDecode(Request["firewalltypelist_select"].Substring(32));

            // NATの設定
            if (!string.IsNullOrEmpty(Request["firewallcheckbox"]))
            {
                // Only the presence of a posted checkbox value matters: any non-empty value
                // enables address translation.
                firewallsetting.AddressTranslationFlag = true;
            }
            else
            {
                firewallsetting.AddressTranslationFlag = false;
            }

            //Firewall profile
            List<FirewallProfile> lsFireProfile = new List<FirewallProfile>();
            if (!String.IsNullOrEmpty(fwPacketFilters))
            {
                // Each row is number|profileRef|protocol|srcIp|srcPort|dstIp|dstPort|handling. A
                // non-empty second field makes the row a reference to an existing profile; an
                // empty one makes it a direct rule built from fields 2 to 7.
                string[] fireProfile = fwPacketFilters.Split(',');
                foreach (string fireItem in fireProfile)
                {

                    FirewallProfile fireProfileTemp = new FirewallProfile();
                    string[] fwPacketFilter = fireItem.Split('|');
                    PacketFilteringProfile packetFilterProfileItem = new PacketFilteringProfile();
                    // Int32.Parse throws on a missing or non-numeric rule number, which aborts the
                    // whole save.
                    fireProfileTemp.Number = Int32.Parse(fwPacketFilter[0]);
                    if (!string.IsNullOrEmpty(fwPacketFilter[1]))
                    {

                        // Reference rows reuse the 32-character id plus encoded-name layout. The
                        // packet filter object created above is dropped and the profile is marked
                        // non-direct.
                        fireProfileTemp.Identifier = TALTANORUtility.StringToGuid(fwPacketFilter[1].Substring(0, 32));
                        packetFilterProfileItem = null;
                        fireProfileTemp.Name = HttpUtility.UrlDecode(fwPacketFilter[1].Substring(32));
                        fireProfileTemp.DirectFlag = false;

                    }
                    else
                    {
                        // A direct rule becomes a profile holding one packet filter and the
                        // localized user-defined name, and it is marked direct.
                        List<PacketFilteringProfile> lsPacketFilterProfile = new List<PacketFilteringProfile>();

                        // Protocol is converted from the posted integer with Enum.ToObject; source
                        // and destination addresses are kept as the raw posted strings.
                        packetFilterProfileItem.Protocol = (ProtocolType)Enum.ToObject(typeof(ProtocolType), TALTANORUtility.ParseStringToInt(fwPacketFilter[2]));
                        //Protocol source
                        packetFilterProfileItem.SourceIpAddress = fwPacketFilter[3];
                        packetFilterProfileItem.SourcePort = TALTANORUtility.ParseStringToInt(fwPacketFilter[4]);
                        //Protocol destination
                        packetFilterProfileItem.DestinationIpAddress = fwPacketFilter[5];
                        packetFilterProfileItem.DestinationPort = TALTANORUtility.ParseStringToInt(fwPacketFilter[6]);

                        packetFilterProfileItem.Handling = (TrafficHandlingType)Enum.ToObject(typeof(ProtocolType), TALTANORUtility.ParseStringToInt(fwPacketFilter[7]));

                        lsPacketFilterProfile.Add(packetFilterProfileItem);

                        fireProfileTemp.PacketFilteringProfiles.Clear(); foreach (var item in lsPacketFilterProfile) fireProfileTemp.PacketFilteringProfiles.Add(item);

                        fireProfileTemp.Name = Resources.Messages.Text_UserDefine;
                        fireProfileTemp.DirectFlag = true;
                    }

                    lsFireProfile.Add(fireProfileTemp);
                }
            }

            // Profiles replace the object's collection in row order; with no rows the setting ends
            // up with an empty profile list.
            firewallsetting.FirewallProfiles.Clear(); foreach (var item in lsFireProfile) firewallsetting.FirewallProfiles.Add(item);
        }

        return firewallsetting;
    }

    /// <summary>
    /// ネットワークの公開タイプを設定
    /// </summary>
    private Network SetAllocationGroup(Network network)
    {
        // When a public type is posted it sets the resource pool type. Otherwise the network keeps
        // its current value, which on update is the stored one.
        string publicType = Request["publicType"];
        if (!string.IsNullOrEmpty(publicType))
        {
            ZenvoNor.ResourcePoolType resourcepooltype
                    = MachineProfileUtility.StringToResourcePoolType(publicType);
            network.ResourcePoolType = resourcepooltype;
        }

        // ネットワークの公開タイプは『共有』の場合はグループはNullにします。
        if (ResourcePoolType.Dedicated.Equals(network.ResourcePoolType))
        {
            // For a dedicated network, the tenant is looked up from the posted server group when a
            // group id is posted, or when the extended parameters hold "isDeletedGroup" equal to
            // "false". With neither condition, TenantId keeps its current value.
            if ((network.ExtendedParameters != null && 
                network.ExtendedParameters.ContainsKey("isDeletedGroup") &&
                network.ExtendedParameters["isDeletedGroup"] == "false")
                || !string.IsNullOrEmpty(Request["groupId"]))
            {
                network.TenantId = MachineProfileUtility.GetTenantIdByServerGroup(TALTANORUtility.StringToGuid(Request["groupId"]));
            }
        }
        else
        {
            // Any pool type other than Dedicated clears the tenant to null.
            network.TenantId = null;
        }

        // The callers in this page ignore this return value and rely on the in-place change.
        return network;
    }

    /// <summary>
    /// Update networksetting
    /// </summary>
    private void UpdateNetworkSetting()
    {
        // Starts from the stored setting, so anything the form does not post survives. It then
        // overwrites firewall, name, description, allocation, VLANs, IP pools and virtualization
        // before sending the setting to the manager with the tag.
        Guid networkId = TALTANORUtility.StringToGuid(Request["networkId"]);

        NetworkSetting networkSetting = this.GetNetworkSetting(networkId);
        // A missing stored setting falls back to a fresh one whose Network gets the posted id, so
        // the update still targets that identifier.
        if (networkSetting == null)
        {
            networkSetting = new NetworkSetting();
        }

        if (networkSetting.Network == null)
        {
            networkSetting.Network = new Network();
            networkSetting.Network.Identifier = TALTANORUtility.StringToGuid(Request["networkId"]);
        }

        FirewallSetting firewallSetting = this.GetFirewallSetting();
        // A null firewall result empties FirewallSettings. Otherwise the single new setting is
        // bound to this network's identifier and replaces the stored ones.
        if (firewallSetting != null)
        {
            firewallSetting.NetworkId = networkSetting.Network.Identifier;
            networkSetting.FirewallSettings.Clear(); networkSetting.FirewallSettings.Add(firewallSetting);
        }
        else
        {
            networkSetting.FirewallSettings.Clear();
        }

        Network network = networkSetting.Network;
        network.Name = Request["networkname"];
        string tag = Request["tag"];
        network.Description = Request["description"];
        // Runs after name and description; its tenant result can be overridden by the delete
        // checkbox below.
        this.SetAllocationGroup(network);


        // The exact string "checked" sets the tenant to an empty string, unlike the null that
        // SetAllocationGroup assigns. This step must follow SetAllocationGroup or the group lookup
        // would overwrite it.
        if ("checked".Equals(Request["deleteResourceManagedId-checkbox"]))
        {
            network.TenantId = "";
        }
        
        VlanDefinition[] vlanDefinitions = GetVlanDefinitions(network.Identifier);
        networkSetting.Network = network;
        // VLANs and IP pools are cleared and rebuilt entirely from the post, so stored entries
        // absent from the form are dropped.
        networkSetting.VlanDefinitions.Clear(); foreach (VlanDefinition item in vlanDefinitions) networkSetting.VlanDefinitions.Add(item);
        networkSetting.IpAddressPools.Clear();
        networkSetting.IpAddressPools.Add(GetIPAddressPool(network.Identifier));
        networkSetting.IpAddressPools.Add(GetIPv6AddressPool(network.Identifier)); ;

        // Choosing no virtualization nulls the VTN setting but leaves RouterDefinitions as stored;
        // only the ProgrammableFlow branch replaces routers.
        if (string.IsNullOrEmpty(Request["networkvirtual_select"]))
        {
            network.NetworkVirtualizationType = NetworkVirtualizationType.None;
            networkSetting.VirtualTenantNetworkSetting = null;
        }
        else
        {
            network.NetworkVirtualizationType = NetworkVirtualizationType.ProgrammableFlow;
            networkSetting.VirtualTenantNetworkSetting = GetVtnNetworksetting();
            networkSetting.RouterDefinitions.Clear(); foreach (RouterDefinition item in this.GetRouterDefinition()) networkSetting.RouterDefinitions.Add(item);
        }

        this.nwDeviceManager.UpdateNetworkSetting(networkSetting, tag);
    }

    /// <summary>
    /// Get VlanDefinition Array from web.
    /// </summary>
    /// <returns>VlanDefinitionArray</returns>
    private VlanDefinition[] GetVlanDefinitions(Guid networkId)
    {
        // Rows are switchName|switchKind|switchId|vlanName|vlanId|vlanType, each URL-encoded. The
        // result has one entry per row in posted order. A row with an unrecognized switch kind
        // still yields a definition carrying only NetworkId and Name.
        string[] vlandefrows = new string[0];
        if (!string.IsNullOrEmpty(Request["vlandefs"]))
        {
            vlandefrows = TALTANORUtility.StringSplit(Request["vlandefs"], ',');
        }

        // Counts private VLAN rows seen so far. The first becomes Community and every later one
        // Isolated, so row order decides the private VLAN roles.
        int count = 0;
        VlanDefinition[] vlanDefinitions = new VlanDefinition[vlandefrows.Length];
        for (int i = 0; i < vlandefrows.Length; i++)
        {
            VlanDefinition vlanDefinition = new VlanDefinition();
            // UrlDecode turns '+' into a space, so literal plus signs are rewritten as %2b first
            // and come back as '+' after decoding.
            string[] vlandef = TALTANORUtility.StringSplit(vlandefrows[i].Replace("+", "%2b"), '|');

            string switchName = HttpUtility.UrlDecode(vlandef[0]);
            string vlanType = HttpUtility.UrlDecode(vlandef[1]);
            Guid switchId = TALTANORUtility.StringToGuid(HttpUtility.UrlDecode(vlandef[2]));
            string vlanName = HttpUtility.UrlDecode(vlandef[3]);
            string vlanid = HttpUtility.UrlDecode(vlandef[4]);
            int primaryId = 0;
            // A plain number such as "20" gives PrimaryId 20. "-", an empty value, or a
            // parenthesised pair leave it 0; the pair is parsed in the distributed switch case
            // instead.
            if (!(vlanid == "-" || vlanid == "" || vlanid.IndexOf('(') != -1))
            {
                primaryId = Int32.Parse(vlanid);
            }

            vlanDefinition.NetworkId = networkId;
            vlanDefinition.Name = vlanName;

            switch (vlanType)
            {
                // All-physical-switch rows record only the port type and id, with no switch name
                // or switch type.
                case "AllPhysicalSwitch": // 物理スイッチ;
                    vlanDefinition.Type = VlanType.Port;
                    vlanDefinition.PrimaryId = primaryId;
                    break;
                case "SwitchBlade":
                case "GeneralSwitch": // 物理スイッチ
                    vlanDefinition.Type = VlanType.Port;
                    vlanDefinition.PrimaryId = primaryId;
                    vlanDefinition.SwitchName = switchName;
                    // The switch type is converted from the same kind text that selected this
                    // case.
                    vlanDefinition.SwitchType = (NetworkDeviceType)(TALTANORUtility.ConvertStringToEnum(typeof(NetworkDeviceType), HttpUtility.UrlDecode(vlandef[1])));
                    break;
                case "DistributedVirtualSwitch": // 分散仮想スイッチ
                    // For virtual switch kinds the sixth field carries the VLAN type name, as
                    // offered by CreateVlanTypeCombobox ("None", "Vlan" or "Private").
                    vlanDefinition.Type = (VlanType)(TALTANORUtility.ConvertStringToEnum(typeof(VlanType), HttpUtility.UrlDecode(vlandef[5])));

                    if (VlanType.Private.Equals(vlanDefinition.Type))
                    {
                        count++;
                        // Private pairs arrive as "(primary,secondary)", the text GetPrivateVlanId
                        // produces. Stripping the parentheses from "(100,101)" and splitting on
                        // ',' gives PrimaryId 100 and SecondaryId 101.
                        string vlanids = TALTANORUtility.StringSplit(vlanid.Substring(1, vlanid.Length - 2), ',')[0];
                        string dvId = TALTANORUtility.StringSplit(vlanid.Substring(1, vlanid.Length - 2), ',')[1];

                        vlanDefinition.PrimaryId = Int32.Parse(vlanids);
                        vlanDefinition.SecondaryId = Int32.Parse(dvId);
                        if (1 == count)
                        {
                            vlanDefinition.PrivateType=PrivateVlanType.Community;
                        }
                        else
                        {
                            vlanDefinition.PrivateType = PrivateVlanType.Isolated;
                        }
                        
                    }
                    else
                    {
                        vlanDefinition.PrimaryId = primaryId;
                        vlanDefinition.PrivateType = PrivateVlanType.Unknown;
                    }
                    // Both port group flags are set for distributed and standard virtual switch
                    // rows.
                    vlanDefinition.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;

                    vlanDefinition.SwitchName = switchName;
                    vlanDefinition.SwitchType = NetworkDeviceType.DistributedVirtualSwitch;

                    break;
                case "VirtualSwitch": // 仮想スイッチ
                    vlanDefinition.Type = (VlanType)(TALTANORUtility.ConvertStringToEnum(typeof(VlanType), HttpUtility.UrlDecode(vlandef[5])));
                    vlanDefinition.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
                    // A virtual switch row of type None keeps PrimaryId unset, so any posted VLAN
                    // id is ignored for it.
                    if (VlanType.None != vlanDefinition.Type)
                    {
                        vlanDefinition.PrimaryId = primaryId;
                    }
                    vlanDefinition.SwitchName = switchName;
                    vlanDefinition.SwitchType = NetworkDeviceType.VirtualSwitch;
                    break;
                default:
                    break;
            }

            vlanDefinitions[i] = vlanDefinition;
        }

        return vlanDefinitions;
    }

    private IpAddressPool GetIPAddressPool(Guid networkId)
    {
        // IPv4 pools carry an explicit mask and prefix length 0. IPAddress.Parse throws when
        // "ipsubnetmask" is missing or malformed, so the form must post a mask.
        IpAddressPool ipPool = new IpAddressPool();
        ipPool.Name = Request["ipaddresspoolname"];
        ipPool.NetworkId = networkId;
        ipPool.SubnetMask = IPAddress.Parse(Request["ipsubnetmask"]);
        ipPool.SubnetPrefixLength = 0;
        ipPool.IpVersion = IpVersionType.IPv4;

        string ipgateway = Request["ipgateway"];
        // An empty gateway field stores null instead of being parsed.
        if (string.IsNullOrEmpty(ipgateway))
        {
            ipPool.Gateway = null;
        }
        else
        {
            ipPool.Gateway = IPAddress.Parse(ipgateway);
        }

        ipPool.IpAddressRanges = GetIPRangeDefinitions();
        return ipPool;
    }

    private IpAddressPool GetIPv6AddressPool(Guid networkId)
    {
        // IPv6 pools carry no mask; the prefix length comes from "prefixlength" through
        // ParseStringToInt.
        IpAddressPool ipPool = new IpAddressPool();
        ipPool.Name = Request["ipv6addresspoolname"];
        ipPool.NetworkId = networkId;
        ipPool.SubnetMask = null;
        ipPool.SubnetPrefixLength = TALTANORUtility.ParseStringToInt(Request["prefixlength"]);
        ipPool.IpVersion = IpVersionType.IPv6;

        string ipgateway = Request["ipv6gateway"];
        if (string.IsNullOrEmpty(ipgateway))
        {
            ipPool.Gateway = null;
        }
        else
        {
            ipPool.Gateway = IPAddress.Parse(ipgateway);
        }

        ipPool.IpAddressRanges = GetIPv6RangeDefinitions();
        return ipPool;
    }

    /// <summary>
    /// Get IPRangeList Array from web.
    /// </summary>
    /// <returns>IPRangeList Array</returns>
    private IpAddressRange[] GetIPRangeDefinitions()
    {
        // Rows are name|start|end|type|arpFlag|publicStart|publicEnd, and each produces one
        // IpAddressRange in order.
        string[] ipRangerows = new string[0];
        if (!string.IsNullOrEmpty(Request["iprangedefs"]))
        {
            ipRangerows = TALTANORUtility.StringSplit(Request["iprangedefs"], ',');
        }

        IpAddressRange[] ipRanges = new IpAddressRange[ipRangerows.Length];
        for (int i = 0; i < ipRangerows.Length; i++)
        {
            IpAddressRange ipRangeDefinition = new IpAddressRange();
            string[] ipRangedef = TALTANORUtility.StringSplit(ipRangerows[i], '|');

            // After decoding, any '+' left in the name is rewritten to "%20".
            string ipRangeName = HttpUtility.UrlDecode(ipRangedef[0]).Replace("+", "%20");
            string ipstartaddress = HttpUtility.UrlDecode(ipRangedef[1]);
            string ipendaddress = HttpUtility.UrlDecode(ipRangedef[2]);
            string iptype = HttpUtility.UrlDecode(ipRangedef[3]);
            // Boolean.Parse accepts only "true" or "false" (case-insensitive). An empty or other
            // value throws FormatException.
            bool arpmonitorflag = Boolean.Parse(ipRangedef[4]);
            string publicStartAddress = ipRangedef[5];
            string publicEndAddress = ipRangedef[6];

            // 名前
            ipRangeDefinition.Name = ipRangeName;
            // 割当て開始IPアドレス
            if (!string.IsNullOrEmpty(ipstartaddress))
            {
                ipRangeDefinition.StartAddress = IPAddress.Parse(ipstartaddress);
            }

            // 割当て終了IPアドレス
            ipRangeDefinition.EndAddress = null;
            if (!string.IsNullOrEmpty(ipendaddress))
            {
                ipRangeDefinition.EndAddress = IPAddress.Parse(ipendaddress);
            }

            // タイプ
            ipRangeDefinition.Type = IpAddressRangeType.Enable;
            // "exlude" is the literal value posted for excluded ranges and must match exactly.
            // Such ranges get type None regardless of the ARP flag; others are Enable, plus
            // Monitoring when the flag is true.
            if ("exlude".Equals(iptype))
            {
                ipRangeDefinition.Type = IpAddressRangeType.None;
            }
            else
            {
                if (arpmonitorflag) //ARP監視
                {
                    ipRangeDefinition.Type = IpAddressRangeType.Enable | IpAddressRangeType.Monitoring;
                }
            }

            // 公開開始IPアドレス
            ipRangeDefinition.PublicStartAddress = null;

            // 公開終了IPアドレス
            ipRangeDefinition.PublicEndAddress = null;

            // Public addresses are used without URL decoding and are set only when non-empty.
            if (!string.IsNullOrEmpty(publicStartAddress))
            {
                ipRangeDefinition.PublicStartAddress = IPAddress.Parse(publicStartAddress);
            }

            if (!string.IsNullOrEmpty(publicEndAddress))
            {
                ipRangeDefinition.PublicEndAddress = IPAddress.Parse(publicEndAddress);
            }

            ipRanges[i] = ipRangeDefinition;
        }

        return ipRanges;
    }

    /// <summary>
    /// Get IPRangeList Array from web.
    /// </summary>
    /// <returns>IPRangeList Array</returns>
    private IpAddressRange[] GetIPv6RangeDefinitions()
    {
        // IPv6 rows carry only name|start|end|type, with no ARP flag or public addresses. Ranges
        // are therefore Enable, or None for "exlude".
        string[] ipRangerows = new string[0];
        if (!string.IsNullOrEmpty(Request["ipv6rangedefs"]))
        {
            ipRangerows = TALTANORUtility.StringSplit(Request["ipv6rangedefs"], ',');
        }

        IpAddressRange[] ipRanges = new IpAddressRange[ipRangerows.Length];
        for (int i = 0; i < ipRangerows.Length; i++)
        {
            IpAddressRange ipRangeDefinition = new IpAddressRange();
            string[] ipRangedef = TALTANORUtility.StringSplit(ipRangerows[i], '|');

            string ipRangeName = HttpUtility.UrlDecode(ipRangedef[0]).Replace("+", "%20");
            string ipstartaddress = HttpUtility.UrlDecode(ipRangedef[1]);
            string ipendaddress = HttpUtility.UrlDecode(ipRangedef[2]);
            string iptype = HttpUtility.UrlDecode(ipRangedef[3]);

            // 名前
            ipRangeDefinition.Name = ipRangeName;
            // 割当て開始IPアドレス
            if (!string.IsNullOrEmpty(ipstartaddress))
            {
                ipRangeDefinition.StartAddress = IPAddress.Parse(ipstartaddress);
            }

            // 割当て終了IPアドレス
            ipRangeDefinition.EndAddress = null;
            if (!string.IsNullOrEmpty(ipendaddress))
            {
                ipRangeDefinition.EndAddress = IPAddress.Parse(ipendaddress);
            }

            // タイプ
            ipRangeDefinition.Type = IpAddressRangeType.Enable;
            if ("exlude".Equals(iptype))
            {
                ipRangeDefinition.Type = IpAddressRangeType.None;
            }

            ipRanges[i] = ipRangeDefinition;
        }

        return ipRanges;
    }

    /// <summary>
    /// Add or Modify networksetting
    /// </summary>
    private void SaveNetworkSetting()
    {
        // "actiontype" is separate from the page's "action" field, which is "save" on this path;
        // values other than "add" and "edit" do nothing.
        string actionType = Request["actiontype"];
        switch (actionType)
        {
            case "add":
                //Add networksetting
                this.AddNetworkSetting();
                break;
            case "edit":
                //modify networksetting
                this.UpdateNetworkSetting();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Update VlanDefinitionSettingDialog
    /// </summary>
    /// <param name="serializerData">Hashtable</param>
    private void UpdateVlanDefinitionSettingDialog(Hashtable serializerData)
    {
        // Rebuilds the VLAN dialog after another switch is chosen. It returns the switch name to
        // display, the VLAN list and the VLAN type list, plus the private VLAN id list for
        // distributed switches.
        string switchType = Request["switchtype"];           
        Guid switchId = TALTANORUtility.StringToGuid(Request["switchid"]);

        string strSwitchname = string.Empty;
        switch (switchType)
        {
            case "AllPhysicalSwitch":
                // The all-physical entry sends a null name. The virtual switch entry shows the
                // name already used by the network's virtual switch VLAN, looked up by network id.
                strSwitchname = null;
                break;
            case "GeneralSwitch":
                strSwitchname = GetSwitchNameById(switchId);
                break;
            case "VirtualSwitch":
                Guid networkId = TALTANORUtility.StringToGuid(Request["networkId"]);

                strSwitchname = this.GetVirtualSwitchName(networkId);
                break;
            case "DistributedVirtualSwitch":
                strSwitchname = GetSwitchNameById(switchId);
                serializerData.Add("vlanidcombobox", this.CreatePrivateVlanIdCombobox(switchId, null));                    
                break;
            default:
                break;

        }

        serializerData.Add("switchname", strSwitchname);
        serializerData.Add("vlancombobox", this.CreateVlanCombobox(switchId, switchType));
        // No VLAN type is passed here; for VirtualSwitch, CreateVlanTypeCombobox still reads
        // "vlantype" from the request itself.
        serializerData.Add("vlantypecombobox", this.CreateVlanTypeCombobox(switchType, null));
    }

    /// <summary>
    /// Init VlanDefinitionSettingDialog
    /// </summary>
    /// <param name="serializerData">Hashtable</param>
    private void InitVlanDefinitionSettingDialog(Hashtable serializerData)
    {
        // Opens the dialog in the all-physical-switch state: that entry selected, managed port
        // VLANs listed, and the VLAN type defaulting to Vlan.
        serializerData.Add("switchcombobox", this.CreateSwitchCombobox("AllPhysicalSwitch", null));
        serializerData.Add("vlancombobox", this.CreateVlanCombobox(Guid.Empty, "AllPhysicalSwitch"));
        serializerData.Add("vlantypecombobox", this.CreateVlanTypeCombobox("AllPhysicalSwitch", null));        
    }

    private void InitVlanDefinitionEditDialog(Hashtable serializerData)
    {
        // Reopens the dialog for an existing row. It preselects the switch by name and the VLAN
        // type, and the VLAN entry too when it can be matched.
        string switchType = Request["switchtype"];
        string vlanType = Request["vlantype"];
        string vlanIdValue = Request["vlanid"];
        string vlanName = Request["vlanname"];
        bool IsSelectVlanFlag = false;//For judge whether vlan is been selected

        serializerData.Add("switchcombobox", this.CreateSwitchCombobox(switchType, Request["switchname"]));
        serializerData.Add("vlantypecombobox", this.CreateVlanTypeCombobox(switchType, vlanType));
        
        // Only GeneralSwitch and DistributedVirtualSwitch names resolve to an id; other kinds give
        // Guid.Empty, which CreateVlanCombobox ignores for AllPhysicalSwitch.
        Guid switchId = this.GetSwitchIdByName(Request["switchname"], switchType);
        WebConsole.Serialize.TALTANORMenu vlancombobox = this.CreateVlanCombobox(switchId, switchType);
        
        //Select VLAN ID in vlan combobox
        if (vlancombobox.menuitems != null)
        {
            if (switchType.Equals("AllPhysicalSwitch") || switchType.Equals("GeneralSwitch") || switchType.Equals("DistributedVirtualSwitch"))
            {
                foreach (TALTANORMenuItem m in vlancombobox.menuitems)
                {
                    // Item actions are id|vlanIdText|name|type as CreateVlanCombobox formats them;
                    // fields 1 to 3 must equal the posted VLAN id, name and type. A null posted id
                    // is compared as an empty string.
                    string[] vlanitems = m.action.Split('|');
                    string editvlanid = vlanIdValue == null ? "" : vlanIdValue;
                    if (vlanitems[1] == editvlanid && vlanitems[2] == vlanName && vlanitems[3] == vlanType)
                    {
                        IsSelectVlanFlag = true;
                        m.selected = true;
                        break;
                    }
                }
            }
        }

                    
        //IsSelectVlanFlag is true,javascript will show message for no data selected,or will select
        //If is not selectd, it maybe the vlan is added just now.
        serializerData.Add("isSelectVlanFlag", IsSelectVlanFlag);
        serializerData.Add("vlancombobox", vlancombobox);

        // Distributed switches also get the private VLAN id list, with the posted pair preselected
        // only when the VLAN type is "Private".
        if (switchType == "DistributedVirtualSwitch")
        {
            //if vlantype is private vlan type
            if (vlanType == "Private")
            {
                //Select Private vlan in idcombobox
                serializerData.Add("vlanidcombobox", CreatePrivateVlanIdCombobox(switchId, vlanIdValue));
            }
            else
            {
                serializerData.Add("vlanidcombobox", CreatePrivateVlanIdCombobox(switchId, null));
            }
        }

        // Sends the virtual switch name the network already uses. This is "" for Guid.Empty or
        // when no such definition is recorded.
        serializerData.Add("existswitchname", GetVirtualSwitchName(TALTANORUtility.StringToGuid(Request["networkid"])));
    }

    /// <summary>
    /// Get SwitchId by Name
    /// </summary>
    /// <param name="switchName">Switch Name</param>
    /// <param name="switchType">Switch Type</param>
    /// <returns>Switch Id</returns>
    private Guid GetSwitchIdByName(string switchName, string switchType)
    {
        // Searches managed switches of the matching family by exact name; the first match wins. No
        // match, or any other switch kind, returns Guid.Empty.
        Guid switchId = Guid.Empty;

        switch (switchType)
        {
            case "GeneralSwitch":
                // GetPhysicalSwitch covers both general switches and switch blades.
                NetworkDevice[] deviceSwitches = this.GetPhysicalSwitch();
                foreach (NetworkDevice deviceSwitch in deviceSwitches)
                {
                    if (deviceSwitch.Name == switchName)
                    {
                        switchId = deviceSwitch.Identifier;
                        break;
                    }
                }

                break;
            case "DistributedVirtualSwitch":
                NetworkDevice[] distributedVirtualSwitches = this.GetDistributedVirtualSwitch();
                foreach (NetworkDevice deviceSwitch in distributedVirtualSwitches)
                {
                    if (deviceSwitch.Name == switchName)
                    {
                        switchId = deviceSwitch.Identifier;
                        break;
                    }
                }

                break;
            default:
                break;
        }

        return switchId;
    }
    #endregion

    #region Load Data
    /// <summary>
    /// Mondify networksetting
    /// </summary>
    /// <param name="serializerData">Hashtable</param>
    private void ModifyNetwork(Hashtable serializerData)
    {
        // Loads the stored setting for the posted "id" and sends every field the edit form needs,
        // with the comboboxes and tables preset to the current values.
        Guid networkId = TALTANORUtility.StringToGuid(Request["id"]);

        NetworkSetting networkSetting = this.GetNetworkSetting(networkId);
        string memo = (string)GetLocalResourceObject("Text_Memo_edit");

        serializerData.Add("action", "edit");
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], memo, "javascript:void(0);"));
        TALTANORTableView vlanListTable = this.CreateVlanDefinitionListTableView(networkSetting);

        serializerData.Add("memo", memo);
        serializerData.Add("networkname", networkSetting.Network.Name);
        {
            // The surrounding braces here and below only limit the scope of local variables.
            serializerData.Add("resourcemanagedid", networkSetting.Network.TenantId);
            if (networkSetting.Network.ExtendedParameters != null
                && networkSetting.Network.ExtendedParameters.ContainsKey("isDeletedGroup"))
            {
                // The raw flag string is passed through; on save, SetAllocationGroup tests this
                // flag for the string "false".
                serializerData.Add("isdeletedgroup",networkSetting.Network.ExtendedParameters["isDeletedGroup"]);
            }
            serializerData.Add("description", networkSetting.Network.Description);
            serializerData.Add("tag", this.GetTagByNetworkId(networkId));
            serializerData.Add("vlanlisttable", vlanListTable);//vlanListTable
            serializerData.Add("networkId", Request["id"]);
            if (networkSetting.IpAddressPools != null && networkSetting.IpAddressPools.Count > 0)
            {
                // Pools are routed by IP version: IPv4 fills the ip* keys and any other version
                // the ipv6* keys. Hashtable.Add throws ArgumentException on a repeated key, so at
                // most one pool per version can be shown.
                foreach (IpAddressPool ipAddressPool in networkSetting.IpAddressPools)
                {
                    IPAddress gateway = ipAddressPool.Gateway;
                    if (IpVersionType.IPv4.Equals(ipAddressPool.IpVersion))
                    {
                        serializerData.Add("ipaddresspoolname", ipAddressPool.Name);
                        serializerData.Add("ipsubnetmask", ipAddressPool.SubnetMask.ToString());
                        if (gateway != null)
                        {
                            serializerData.Add("ipgateway", gateway.ToString());
                        }
                        else
                        {
                            serializerData.Add("ipgateway", "");
                        }
                        serializerData.Add("iprangelisttable", this.CreateIPRangeListTableView(ipAddressPool, IpVersionType.IPv4));//vlanListTable
                    }
                    else
                    {
                        serializerData.Add("ipv6addresspoolname", ipAddressPool.Name);
                        serializerData.Add("prefixlength", ipAddressPool.SubnetPrefixLength.ToString());
                        if (gateway != null)
                        {
                            serializerData.Add("ipv6gateway", gateway.ToString());
                        }
                        else
                        {
                            serializerData.Add("ipv6gateway", "");
                        }
                        serializerData.Add("ipv6rangelisttable", this.CreateIPRangeListTableView(ipAddressPool, IpVersionType.IPv6));//vlanListTable
                    }
                }
            }

            // Missing pool tables are filled with empty views, so both table keys are present in
            // every edit response.
            if (!serializerData.ContainsKey("iprangelisttable"))
            {
                serializerData.Add("iprangelisttable", this.CreateIPRangeListTableView(null,IpVersionType.IPv4));//nodata
            }

            if (!serializerData.ContainsKey("ipv6rangelisttable"))
            {
                serializerData.Add("ipv6rangelisttable", this.CreateIPRangeListTableView(null,IpVersionType.IPv6));//nodata
            }

            //Serializer group combox                
            serializerData.Add("selectedgroupCombox", MachineProfileUtility.InitSelectGroupCombox(networkSetting.Network.TenantId));

            serializerData.Add("scopeType", TALTANORUtility.ResourcePoolTypeToString(networkSetting.Network.ResourcePoolType));

            // Stays Guid.Empty when no firewall is stored and is then passed as the device to
            // preselect.
            Guid firewallid = Guid.Empty;

            {
                FirewallSetting firewallsetting = new FirewallSetting();
                // Only the first stored firewall setting is shown. addressTranslationFlag is sent
                // only when one exists, and otherwise the packet table is built from an empty
                // FirewallSetting.
                if (networkSetting.FirewallSettings != null && networkSetting.FirewallSettings.Count > 0)
                {
                    firewallsetting = networkSetting.FirewallSettings[0];
                    firewallid = firewallsetting.FirewallDeviceId;
                    serializerData.Add("addressTranslationFlag", firewallsetting.AddressTranslationFlag);
                }

                serializerData.Add("packetlisttable", ModifyPacketFiterTable(firewallsetting));


                //Serializer firewall profile combox
                serializerData.Add("selectFirewallProfileCombox", this.InitSelectFirewallProfileCombox(Guid.Empty));

                //Serializer firewall combox
                serializerData.Add("selectFirewallCombox", this.InitSelectFirewallCombox(firewallid));

                {
                    string selectid = string.Empty;

                    {
                        VirtualTenantNetworkSetting vtnsetting = networkSetting.VirtualTenantNetworkSetting;
                        // "selectpfc" is the action of the ProgrammableFlow item in
                        // initNetworkVirtualCombox, so the stored virtualization type decides
                        // whether that item is preselected.
                        if (NetworkVirtualizationType.ProgrammableFlow.Equals(networkSetting.Network.NetworkVirtualizationType))
                        {
                            selectid = "selectpfc";
                        }

                        serializerData.Add("networkvirtualcombox", initNetworkVirtualCombox(selectid));

                        {
                            Guid controllerId = Guid.Empty;

                            if (vtnsetting != null)
                            {
                                controllerId = vtnsetting.ControllerId;
                                // InitControllerCombox may replace an empty stored controller id
                                // with the first listed controller; the VTN combobox below is
                                // built for that possibly replaced id.
                                serializerData.Add("controllercomobox", InitControllerCombox(ref controllerId));
                                if (!string.IsNullOrEmpty(vtnsetting.VirtualTenantNetworkName))
                                {
                                    // The 32 hex digits of the "N" format followed by the VTN name
                                    // form the same value InitVTNCombox reads from
                                    // "selectedControlerId" and splits at 32 characters.
                                    serializerData.Add("selectedcontrolerid", controllerId.ToString("N") + vtnsetting.VirtualTenantNetworkName);
                                    serializerData.Add("showvtncheckbox", true);
                                }
                                else
                                {
                                    serializerData.Add("showvtncheckbox", false);
                                }

                                serializerData.Add("vtncomobox", InitVTNCombox(controllerId, vtnsetting.VirtualTenantNetworkName));
                            }
                            else
                            {
                                controllerId = Guid.Empty;
                                serializerData.Add("controllercomobox", InitControllerCombox(ref controllerId));
                                serializerData.Add("vtncomobox", InitVTNCombox(controllerId, string.Empty));
                                serializerData.Add("showvtncheckbox", false);
                            }

                            // The bridge table is built from the stored setting by NetworkUtility
                            // with the same flag as on the add form.
                            serializerData.Add("virtualbridgetable", NetworkUtility.InitVirtualBridgeTable(networkSetting, true));
                            serializerData.Add("isvtnexist", NetworkUtility.IsPFCExist());
                            {

                                RouterDefinition routeritem = new RouterDefinition();
                                // Only the first router definition is shown; without one, a new
                                // RouterDefinition supplies the name, gateway and lists.
                                if (networkSetting.RouterDefinitions != null && networkSetting.RouterDefinitions.Count > 0)
                                {
                                    routeritem = networkSetting.RouterDefinitions[0];
                                }

                                serializerData.Add("routerName", routeritem.Name);
                                serializerData.Add("defaultGateway", routeritem.DefaultGateway != null ? routeritem.DefaultGateway.ToString() : "");
                                serializerData.Add("intlisttable", InitIntlistTable(routeritem.InterfaceList));
                                serializerData.Add("roulisttable", InitRoulistTable(routeritem.RoutingList));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Modify PacketFiter Table
    /// </summary>
    /// <param name="firewallsetting">FirewallSetting</param>
    /// <returns></returns>
    private TALTANORTableView ModifyPacketFiterTable(FirewallSetting firewallsetting)
    {
        // Flattens the firewall's profiles into packet-filter rows through NetworkUtility; an
        // absent profile collection gives an empty table.
        List<FirewallPacketFilteringProfile> lsFiterProfile = new List<FirewallPacketFilteringProfile>();
        if (firewallsetting.FirewallProfiles != null)
        {
            lsFiterProfile = NetworkUtility.GetFirewallPacketFilteringProfiles(firewallsetting);
        }

        TALTANORTableView packetFilterTableView = NetworkUtility.CreatePacketFilterTableModel(8, lsFiterProfile.ToArray());
        return packetFilterTableView;
    }
    #endregion

    #region Add
    /// <summary>
    /// Add networksetting
    /// </summary>
    /// <param name="serializerData">Hashtable</param>
    private void AddNetwork(Hashtable serializerData)
    {
        // Prepares the add form with empty tables and default comboboxes. When "selectedVlanId" is
        // posted, the VLAN table is prefilled from that group's network pool.
        NetworkSetting networkSetting = new NetworkSetting();
        if (string.IsNullOrEmpty(Request["selectedVlanId"]))
        {
            networkSetting.VlanDefinitions.Clear();
        }
        else
        {
            Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);
            // EnumerateVlanDefinitions returns at most one definition, so the VLAN table starts
            // with that row or empty.
            networkSetting.VlanDefinitions.Clear(); foreach (VlanDefinition item in EnumerateVlanDefinitions(TALTANORUtility.StringToGuid(Request["selectedVlanId"]), groupId)) networkSetting.VlanDefinitions.Add(item);
        }

        string memo = (string)GetLocalResourceObject("Text_Memo_add");
        serializerData.Add("action", "add");

        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], memo, "javascript:void(0);"));
        serializerData.Add("memo", memo);
        serializerData.Add("isvtnexist", NetworkUtility.IsPFCExist());
        // InitControllerCombox selects the first controller and writes its id back into this
        // variable, so the VTN list shows that controller's VTNs.
        Guid controllerId = Guid.Empty;
        serializerData.Add("networkvirtualcombox", initNetworkVirtualCombox(string.Empty));
        serializerData.Add("controllercomobox", InitControllerCombox(ref controllerId));
        serializerData.Add("vtncomobox", InitVTNCombox(controllerId, string.Empty));
        serializerData.Add("virtualbridgetable", NetworkUtility.InitVirtualBridgeTable(networkSetting, true));//nodata
        // A fresh setting's router list is checked for null or empty first; without a router, null
        // is passed and the interface and routing tables start empty.
        serializerData.Add("intlisttable", InitIntlistTable(networkSetting.RouterDefinitions != null && networkSetting.RouterDefinitions.Count > 0 ? networkSetting.RouterDefinitions[0].InterfaceList : null));
        serializerData.Add("roulisttable", InitRoulistTable(networkSetting.RouterDefinitions != null && networkSetting.RouterDefinitions.Count > 0 ? networkSetting.RouterDefinitions[0].RoutingList : null));

        TALTANORTableView vlanListTable = this.CreateVlanDefinitionListTableView(networkSetting);
        serializerData.Add("vlanlisttable", vlanListTable);//nodata
        serializerData.Add("iprangelisttable", this.CreateIPRangeListTableView(null, IpVersionType.IPv4));//nodata
        serializerData.Add("ipv6rangelisttable", this.CreateIPRangeListTableView(null, IpVersionType.IPv6));//nodata

        //Serializer group list
        serializerData.Add("selectedgroupCombox", MachineProfileUtility.InitSelectGroupCombox(""));
        // Serializer firewall combox
        serializerData.Add("selectFirewallCombox", this.InitSelectFirewallCombox(Guid.Empty));
        //Serializer firewall profile combox
        serializerData.Add("selectFirewallProfileCombox", this.InitSelectFirewallProfileCombox(Guid.Empty));
        //Set none to packet fitler table
        serializerData.Add("packetlisttable", this.InitPacketFiterTable());
    }

    private WebConsole.Serialize.TALTANORMenu initNetworkVirtualCombox(string selectid)
    {
        // Offers two entries: "not set" with an empty action, and the ProgrammableFlow item with
        // action "selectpfc". Only the second can be marked selected; when selectid differs,
        // neither is.
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "networkvirtual_select";
        WebConsole.Serialize.TALTANORMenuItem item = new WebConsole.Serialize.TALTANORMenuItem();
        item.name = Resources.Messages.Text_Not_Setting;
        item.action = string.Empty;
        item.id = string.Empty;
        menu.Add(item);
        WebConsole.Serialize.TALTANORMenuItem item2 = new WebConsole.Serialize.TALTANORMenuItem();

        item2.name = (string)GetLocalResourceObject("Text_PFCItem");
        item2.action = "selectpfc";
        item2.id = "selectpfc";
        menu.Add(item2);
        if (item2.action.Equals(selectid))
        {
            item2.selected = true;
        }
        else
        {
            item2.selected = false;
        }

        return menu;
    }

    #region Controller
    private WebConsole.Serialize.TALTANORMenu InitControllerCombox(ref Guid selectedId)
    {
        // Lists the controllers the link manager reports as ProgrammableFlowController; with none,
        // the menu has no items.
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "controller_select";

        ILinkManagerManager linkmanagerManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;

        ManagerCollection managerCollection = linkmanagerManager.EnumerateManagerByType(ManagerType.ProgrammableFlowController);

        foreach (Manager item in managerCollection)
        {
            WebConsole.Serialize.TALTANORMenuItem menuitem = new WebConsole.Serialize.TALTANORMenuItem();
            menuitem.id = TALTANORUtility.GuidToString(item.Identifier);
            menuitem.name = item.HostName;
            // UrlEncode writes spaces as '+'; turning them into %20 lets the UrlDecode in
            // GetVtnNetworksetting restore them as spaces after the 32-character identifier.
            menuitem.action = menuitem.id + HttpUtility.UrlEncode(menuitem.name).Replace("+", "%20");
            if (item.Identifier.Equals(selectedId))
            {
                menuitem.selected = true;
            }

            menu.Add(menuitem);
        }

        // When nothing was preselected, the first controller becomes the selection and is handed
        // back through the ref parameter. The VTN combo built next then lists that controller's
        // VTNs. With no controllers, menuitems is empty and selectedId stays empty.
        if (Guid.Empty.Equals(selectedId))
        {
            if (menu.menuitems != null && menu.menuitems.Length > 0)
            {
                selectedId = TALTANORUtility.StringToGuid(menu.menuitems[0].id);
            }
        }

        return menu;
    }
    #endregion

    #region VTN
    private TALTANORMenu InitVTNCombox(Guid controllerid, string selectvtnname)
    {
        Guid ctrlid;
        {
            // A posted "selectedControlerId" whose first 32 characters name this controller
            // overrides the requested VTN name with the rest of that value.
            if (!string.IsNullOrEmpty(Request["selectedControlerId"]))
            {
                ctrlid = TALTANORUtility.StringToGuid(Request["selectedControlerId"].Substring(0, 32));
                if (controllerid.Equals(ctrlid))
                {
                    selectvtnname = Request["selectedControlerId"].Substring(32);
                }
            }
        }

        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "vtn_select";
        Guid tmpempty = Guid.Empty;
        // With no controller the menu stays empty. Otherwise the controller's VTNs are listed
        // sorted by name and matched to the requested name exactly.
        if (!tmpempty.Equals(controllerid))
        {

            VirtualTenantNetwork[] vtns = this.nwDeviceManager.EnumerateVirtualTenantNetworkByControllerId(controllerid);
            //sort device vlan by name
            Array.Sort(vtns, TALTANORComparison.CompareVTNByName);
            bool hasselected = false;
            foreach (VirtualTenantNetwork vtn in vtns)
            {
                WebConsole.Serialize.TALTANORMenuItem menuitem = new WebConsole.Serialize.TALTANORMenuItem();
                menuitem.id = TALTANORUtility.GuidToString(vtn.Identifier);
                menuitem.name = vtn.Name;
                menuitem.action = vtn.Name;
                if (vtn.Name.Equals(selectvtnname))
                {
                    menuitem.selected = true;
                    hasselected = true;
                }

                menu.Add(menuitem);
            }

            // A requested name missing from the controller's list is still appended as a selected
            // entry with an empty-guid id, so the stored choice remains shown.
            if (!string.IsNullOrEmpty(selectvtnname) && !hasselected)
            {
                WebConsole.Serialize.TALTANORMenuItem menuitem = new WebConsole.Serialize.TALTANORMenuItem();
                menuitem.action = selectvtnname;
                menuitem.name = selectvtnname;
                menuitem.id = TALTANORUtility.GuidToString(Guid.Empty);
                menuitem.selected = true;
                menu.Add(menuitem);
            }
        }

        return menu;
    }
    #endregion

    #region Firewall
    /// <summary>
    /// Init PacketFiter Table
    /// </summary>
    /// <returns>TALTANORTableView</returns>
    private WebConsole.Serialize.TALTANORTableView InitPacketFiterTable()
    {
        // Builds the add form's packet-filter table the same way as ModifyPacketFiterTable, but
        // with no rows.
        List<FirewallPacketFilteringProfile> lsFiterProfile = new List<FirewallPacketFilteringProfile>();
        TALTANORTableView packetFilterTableView = NetworkUtility.CreatePacketFilterTableModel(8, lsFiterProfile.ToArray());
        return packetFilterTableView;
    }
    private WebConsole.Serialize.TALTANORMenu InitSelectFirewallCombox(Guid selectId)
    {
        // Puts a "not set" entry first, followed by firewall devices sorted by name; the device
        // whose identifier equals selectId is preselected.
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "firewalltypelist_select";

        WebConsole.Serialize.TALTANORMenuItem menuitem0 = new WebConsole.Serialize.TALTANORMenuItem();

        menuitem0.action = menuitem0.id;
        menuitem0.name = Resources.Messages.Text_Not_Setting;
        menu.Add(menuitem0);
        NetworkDeviceCollection deviceitems = this.nwDeviceManager.EnumerateNetworkDeviceByType(NetworkDeviceType.Firewall);
        // The collection is copied to an array so it can be sorted in place by name.
        NetworkDevice[] temp = deviceitems.ToArray();
        //sort list by name
        Array.Sort(temp, TALTANORComparison.CompareDeviceSwitchByName);
        foreach (NetworkDevice deviceitem in temp)
        {
            WebConsole.Serialize.TALTANORMenuItem menuitem = new WebConsole.Serialize.TALTANORMenuItem();

            menuitem.id = TALTANORUtility.GuidToString(deviceitem.Identifier);

            // Each device action is the id string followed by the URL-encoded name, which
            // GetFirewallSetting splits at 32 characters.
            menuitem.action = menuitem.id + HttpUtility.UrlEncode(deviceitem.Name);
            menuitem.name = deviceitem.Name;
            if (deviceitem.Identifier.Equals(selectId))
            {
                menuitem.selected = true;
            }
            else
            {
                menuitem.selected = false;
            }

            menu.Add(menuitem);
        }

        return menu;
    }

    private WebConsole.Serialize.TALTANORMenu InitSelectFirewallProfileCombox(Guid selectId)
    {
        // Lists all firewall profiles sorted by name, with actions built as id plus encoded name
        // with spaces as %20. Both callers pass Guid.Empty.
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "firewallprofilelist_select";
        //get all firewall profiles
        FirewallProfile[] lstprofile = this.nwDeviceManager.EnumerateFireWallProfile();

        Array.Sort(lstprofile, TALTANORComparison.CompareFwprofileByName);
        foreach (FirewallProfile profile in lstprofile)
        {
            WebConsole.Serialize.TALTANORMenuItem menuitem = new WebConsole.Serialize.TALTANORMenuItem();
            menuitem.id = TALTANORUtility.GuidToString(profile.Identifier);
            menuitem.name = profile.Name;
            menuitem.action = menuitem.id + HttpUtility.UrlEncode(menuitem.name).Replace("+", "%20");

            string guid = TALTANORUtility.GuidToString(profile.Identifier);
            if (profile.Identifier.Equals(selectId))
            {
                menuitem.selected = true;
            }
            else
            {
                menuitem.selected = false;
            }

            menu.Add(menuitem);
        }

        return menu;
    }
    #endregion

    /// <summary>
    /// Enumerate VlanDefinition Array by vlanId and groupId
    /// </summary>
    /// <param name="vlanId">VlanId</param>
    /// <param name="groupId">groupId</param>
    /// <returns></returns>
    private VlanDefinition[] EnumerateVlanDefinitions(Guid vlanId, Guid groupId)
    {
        // Scans the group's network pool for the first entry whose device VLAN has the given id,
        // then queries that entry's switch. One VlanDefinition is built from the VLAN, the entry's
        // network and the switch type. No match, an empty pool, or no returned switch yields an
        // empty array.
        List<VlanDefinition> vlanlistRet = new List<VlanDefinition>();

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        VlanDetail[] network = groupManager.EnumerateNetworkPool(groupId);

        VlanDetail selectVlandetail = null;

        if (network != null && network.Length > 0)
        {
            List<Guid> lsSwitchid = new List<Guid>();
            foreach (VlanDetail vlandetail in network)
            {
                if (vlanId.Equals(vlandetail.DeviceVlan.Identifier))
                {
                    lsSwitchid.Add(vlandetail.SwitchId);
                    selectVlandetail = vlandetail;

                    break;
                }
            }

            // The query receives at most one id, the switch of the matching pool entry.
            NetworkDeviceCollection switchdevices = this.nwDeviceManager.QueryNetworkDevice(lsSwitchid.ToArray());
            if (selectVlandetail != null)
            {
                for (int i = 0; i < switchdevices.Count; i++)
                {
                    if (selectVlandetail.SwitchId.Equals(switchdevices[i].Identifier))
                    {
                        VlanDefinition lstvlandef = new VlanDefinition();
                        if (selectVlandetail.Network != null)
                        {
                            lstvlandef.NetworkId = selectVlandetail.Network.Identifier;
                        }

                        if (selectVlandetail.DeviceVlan != null)
                        {
                            lstvlandef.Name = selectVlandetail.DeviceVlan.Name;
                            lstvlandef.Type = selectVlandetail.DeviceVlan.Type;
                            lstvlandef.PrimaryId = selectVlandetail.DeviceVlan.VlanId;
                            lstvlandef.PortGroupType = selectVlandetail.DeviceVlan.PortGroupType;
                            lstvlandef.SecondaryId = selectVlandetail.DeviceVlan.SecondaryId;
                        }

                        lstvlandef.SwitchType = switchdevices[i].Type;
                        // Definitions on a standard virtual switch get an empty switch name; other
                        // switch types keep the pool entry's name.
                        if (lstvlandef.SwitchType.Equals(NetworkDeviceType.VirtualSwitch))
                        {
                            lstvlandef.SwitchName = string.Empty;
                        }
                        else
                        {
                            lstvlandef.SwitchName = selectVlandetail.SwitchName;
                        }

                        // The definition takes the VLAN's id as its Identifier, which setRowId
                        // later uses as the table row id.
                        lstvlandef.Identifier = vlanId;

                        vlanlistRet.Add(lstvlandef);
                    }
                }
            }
        }

        return vlanlistRet.ToArray();
    }
    #endregion

    #region Loading data
    /// <summary>
    /// Create PrivateVlanId Combobox
    /// </summary>
    /// <param name="dvSwitchid">DistributedVirtual Switch Id</param>
    /// <param name="selectVlanId">SelectVlanId</param>
    /// <returns>TALTANORMenu</returns>
    private WebConsole.Serialize.TALTANORMenu CreatePrivateVlanIdCombobox(Guid dvSwitchid, string selectVlanId)
    {
        // Creates one entry per private VLAN on the switch, with name, id and action all set to
        // the "(primary,secondary)" text. The entry equal to selectVlanId is preselected; none is
        // when it is null or empty.
        string[] privatedvlanids = this.GetPrivateVlanId(dvSwitchid);
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "vlanidcombobox";
        foreach (string privatedvlanid in privatedvlanids)
        {
            WebConsole.Serialize.TALTANORMenuItem menuitem = new WebConsole.Serialize.TALTANORMenuItem();
            menuitem.name = privatedvlanid;
            menuitem.id = privatedvlanid;
            menuitem.action = privatedvlanid;

            if (!string.IsNullOrEmpty(selectVlanId) && selectVlanId == menuitem.action)
            {
                menuitem.selected = true;
            }

            menu.Add(menuitem);
        }
        return menu;
    }

    /// <summary>
    /// Create VlanType Combobox
    /// </summary>
    /// <param name="switchtype">Switch type</param>
    /// <param name="vlantype">Vlan Type</param>
    /// <returns>TALTANORMenu</returns>
    private WebConsole.Serialize.TALTANORMenu CreateVlanTypeCombobox(string switchtype, string vlantype)
    {
        // Physical kinds offer None and Vlan, with Vlan preselected. Virtual switches offer the
        // same two but choose from the request's "vlantype" rather than the parameter, defaulting
        // to None. Distributed switches add Private, and unknown kinds give an empty menu.
        WebConsole.Serialize.TALTANORMenu vlantypecombobox = new WebConsole.Serialize.TALTANORMenu();
        vlantypecombobox.id = "vlantypecombobox";

        switch (switchtype)
        {
            case "AllPhysicalSwitch":
            case "GeneralSwitch":
                WebConsole.Serialize.TALTANORMenuItem itemnone = new WebConsole.Serialize.TALTANORMenuItem();
                itemnone.name = Resources.Messages.Text_VlanType_None;
                itemnone.id = VlanType.None.ToString();
                itemnone.action = VlanType.None.ToString();
                vlantypecombobox.Add(itemnone);
                WebConsole.Serialize.TALTANORMenuItem itemvlan = new WebConsole.Serialize.TALTANORMenuItem();
                itemvlan.name = Resources.Messages.Text_VlanType_Vlan;
                itemvlan.id = VlanType.Vlan.ToString();
                itemvlan.action = VlanType.Vlan.ToString();
                itemvlan.selected = true;
                vlantypecombobox.Add(itemvlan);
                break;
            case "VirtualSwitch"://仮想スイッチ
                WebConsole.Serialize.TALTANORMenuItem virtualitemnone = new WebConsole.Serialize.TALTANORMenuItem();
                virtualitemnone.name = Resources.Messages.Text_VlanType_None;
                virtualitemnone.id = VlanType.None.ToString();
                virtualitemnone.action = VlanType.None.ToString();
                vlantypecombobox.Add(virtualitemnone);
                WebConsole.Serialize.TALTANORMenuItem virtualitemvlan = new WebConsole.Serialize.TALTANORMenuItem();
                virtualitemvlan.name = Resources.Messages.Text_VlanType_Vlan;
                virtualitemvlan.id = VlanType.Vlan.ToString();
                virtualitemvlan.action = VlanType.Vlan.ToString();
                vlantypecombobox.Add(virtualitemvlan);
                if (!string.IsNullOrEmpty(Request["vlantype"]) && Request["vlantype"] == virtualitemvlan.action)
                {
                    virtualitemvlan.selected = true;
                }
                else
                {
                    virtualitemnone.selected = true;
                }

                break;
            case "DistributedVirtualSwitch": // 分散仮想スイッチ                
                WebConsole.Serialize.TALTANORMenuItem itemnone1 = new WebConsole.Serialize.TALTANORMenuItem();
                itemnone1.name = Resources.Messages.Text_VlanType_None;
                itemnone1.id = VlanType.None.ToString();
                itemnone1.action = VlanType.None.ToString();
                vlantypecombobox.Add(itemnone1);
                WebConsole.Serialize.TALTANORMenuItem itemvlan1 = new WebConsole.Serialize.TALTANORMenuItem();
                itemvlan1.name = Resources.Messages.Text_VlanType_Vlan;
                itemvlan1.id = VlanType.Vlan.ToString();
                itemvlan1.action = VlanType.Vlan.ToString();
                vlantypecombobox.Add(itemvlan1);
                WebConsole.Serialize.TALTANORMenuItem itemprivate1 = new WebConsole.Serialize.TALTANORMenuItem();
                itemprivate1.name = Resources.Messages.Text_VlanType_Private;
                itemprivate1.id = VlanType.Private.ToString();
                itemprivate1.action = VlanType.Private.ToString();
                vlantypecombobox.Add(itemprivate1);
                // An empty value or "None" selects None, "Vlan" selects Vlan, and any other value
                // selects Private.
                if (string.IsNullOrEmpty(vlantype) || vlantype == itemnone1.action)
                {
                    itemnone1.selected = true;
                }
                else if (vlantype == itemvlan1.action)
                {
                    itemvlan1.selected = true;
                }
                else
                {
                    itemprivate1.selected = true;
                }

                break;
            default:
                break;
        }

        return vlantypecombobox;
    }

    /// <summary>
    /// Create VlanCombobox
    /// </summary>
    /// <param name="switchId">Switch Id</param>
    /// <param name="switchtype">Switch Type</param>
    /// <returns> TALTANORMenu</returns>
    private WebConsole.Serialize.TALTANORMenu CreateVlanCombobox(Guid switchId, string switchtype)
    {
        // Kinds other than the three physical or distributed ones get a preselected "None" entry
        // first; VirtualSwitch then lists no VLANs because the switch below has no case for it.
        WebConsole.Serialize.TALTANORMenu vlancombobox = new WebConsole.Serialize.TALTANORMenu();
        vlancombobox.id = "vlancombobox";

        if (!switchtype.Equals("AllPhysicalSwitch") && !switchtype.Equals("GeneralSwitch") && !switchtype.Equals("DistributedVirtualSwitch"))
        {
            WebConsole.Serialize.TALTANORMenuItem itemnone = new WebConsole.Serialize.TALTANORMenuItem();
            itemnone.name = Resources.Messages.Text_None;
            itemnone.id = "None";
            itemnone.action = "None";
            itemnone.selected = true;
            vlancombobox.Add(itemnone);
        }

        DeviceVlan[] deviceVlanList = new DeviceVlan[0];

        switch (switchtype)
        {
            case "AllPhysicalSwitch":
                // All physical switches list managed port VLANs regardless of switchId.
                deviceVlanList = this.GetPortVlans();
                break;
            case "DistributedVirtualSwitch":
                deviceVlanList = GetVlansBySwichId(switchId);
                List<DeviceVlan> deviceVlanList1 = new List<DeviceVlan>();

                foreach (DeviceVlan vlanItem in deviceVlanList)
                {
                    // A distributed switch VLAN is kept only if its port group type includes the
                    // VirtualMachine flag.
                    if ((vlanItem.PortGroupType & NetworkType.VirtualMachine) == NetworkType.VirtualMachine)
                    {
                        deviceVlanList1.Add(vlanItem);
                    }
                }
                deviceVlanList = deviceVlanList1.ToArray();
                break;
            case "GeneralSwitch":
                deviceVlanList = GetVlansBySwichId(switchId);
                break;
            default:
                break;
        }
        foreach (DeviceVlan vlanItem in deviceVlanList)
        {
            WebConsole.Serialize.TALTANORMenuItem item = new WebConsole.Serialize.TALTANORMenuItem();
            item.name = vlanItem.Name;
            item.id = TALTANORUtility.GuidToString(vlanItem.Identifier);
            var vlanid = vlanItem.VlanId;
            vlanid.ToString();
            // The action packs id|vlanIdText|name|type, with the middle fields URL-encoded and
            // spaces as %20; InitVlanDefinitionEditDialog splits it on '|' to find the row being
            // edited.
            item.action = string.Format(
                    "{0}|{1}|{2}|{3}",
                    TALTANORUtility.GuidToString(vlanItem.Identifier),
                    HttpUtility.UrlEncode(NetworkUtility.CreateVlanIdCell(vlanItem).text),
                    HttpUtility.UrlEncode(vlanItem.Name),
                    vlanItem.Type).Replace("+", "%20");
            vlancombobox.Add(item);
        }

        return vlancombobox;
    }

    /// <summary>
    /// Create SwitchCombobox
    /// </summary>
    /// <param name="switchtype">Switch Type</param>
    /// <param name="switchname">Switch Name</param>
    /// <returns>TALTANORMenu</returns>
    private WebConsole.Serialize.TALTANORMenu CreateSwitchCombobox(string switchtype, string switchname)
    {
        // Builds fixed entries for all physical switches and for virtual switch, then option
        // groups of managed physical and distributed switches. Actions follow kind_id_type, with
        // Guid.Empty for the fixed entries.
        WebConsole.Serialize.TALTANORMenu switchcombobox = new WebConsole.Serialize.TALTANORMenu();
        switchcombobox.id = "switchcombobox";

        WebConsole.Serialize.TALTANORMenuItem physiclist = new WebConsole.Serialize.TALTANORMenuItem();
        physiclist.name = Resources.Messages.Text_AllPhysicalSwitchItem;
        physiclist.id = "AllPhysicalSwitch";
        physiclist.action = string.Format("AllPhysicalSwitch_{0}_AllPhysicalSwitch", TALTANORUtility.GuidToString(Guid.Empty));
        switchcombobox.Add(physiclist);

        WebConsole.Serialize.TALTANORMenuItem virtulalList = new WebConsole.Serialize.TALTANORMenuItem();
        virtulalList.name = (string)GetLocalResourceObject("Text_VirtualSwitchItem");
        virtulalList.id = "VirtualSwitch";
        virtulalList.action = string.Format("VirtualSwitch_{0}_VirtualSwitch", TALTANORUtility.GuidToString(Guid.Empty));
        switchcombobox.Add(virtulalList);

        WebConsole.Serialize.TALTANORMenuItem physicalswitchOptGroup = new WebConsole.Serialize.TALTANORMenuItem();
        physicalswitchOptGroup.name = (string)GetLocalResourceObject("Text_PhysicalSwitchItem");
        physicalswitchOptGroup.menuItemType = "OptGroup";
        physicalswitchOptGroup.id = "PhysicalSwitchOptGroup";
        NetworkDevice[] generalSwitches = GetPhysicalSwitch();
        foreach (NetworkDevice deviceSwitch in generalSwitches)
        {
            WebConsole.Serialize.TALTANORMenuItem itemdevice = new WebConsole.Serialize.TALTANORMenuItem();
            itemdevice.name = deviceSwitch.Name;
            itemdevice.id = TALTANORUtility.GuidToString(deviceSwitch.Identifier);

            itemdevice.action = string.Format("GeneralSwitch_{0}_{1}", TALTANORUtility.GuidToString(deviceSwitch.Identifier), deviceSwitch.Type.ToString());
            physicalswitchOptGroup.Add(itemdevice);
        }

        switchcombobox.Add(physicalswitchOptGroup);

        WebConsole.Serialize.TALTANORMenuItem distributedvirtualswitchOptGroup = new WebConsole.Serialize.TALTANORMenuItem();
        distributedvirtualswitchOptGroup.name = (string)GetLocalResourceObject("Text_DistributedVirtualSwitchItem");
        distributedvirtualswitchOptGroup.menuItemType = "OptGroup";
        distributedvirtualswitchOptGroup.id = "DistributedVirtualSwitchOptGroup";
        NetworkDevice[] distributedswitchs = GetDistributedVirtualSwitch();
        foreach (NetworkDevice deviceSwitch in distributedswitchs)
        {
            WebConsole.Serialize.TALTANORMenuItem itemdevice = new WebConsole.Serialize.TALTANORMenuItem();
            itemdevice.name = deviceSwitch.Name;
            itemdevice.id = TALTANORUtility.GuidToString(deviceSwitch.Identifier);

            itemdevice.action = string.Format("DistributedVirtualSwitch_{0}_{1}", TALTANORUtility.GuidToString(deviceSwitch.Identifier), deviceSwitch.Type.ToString());
            distributedvirtualswitchOptGroup.Add(itemdevice);
        }

        switchcombobox.Add(distributedvirtualswitchOptGroup);

        // Physical and distributed switches are preselected by exact name, and an unmatched name
        // leaves nothing selected in that group. An unknown kind falls back to the all-physical
        // entry.
        switch (switchtype)
        {
            case "AllPhysicalSwitch":
                physiclist.selected = true;
                break;
            case "VirtualSwitch":
                virtulalList.selected = true;
                break;
            case "GeneralSwitch":
                foreach (TALTANORMenuItem item in physicalswitchOptGroup.menuitems)
                {
                    if (switchname == item.name)
                    {
                        item.selected = true;
                        break;
                    }
                }

                break;
            case "DistributedVirtualSwitch":
                foreach (TALTANORMenuItem item in distributedvirtualswitchOptGroup.menuitems)
                {
                    if (switchname == item.name)
                    {
                        item.selected = true;
                        break;
                    }
                }

                break;
            default:
                physiclist.selected = true;
                break;
        }

        return switchcombobox;
    }

    /// <summary>
    /// Get TagByNetworkId
    /// </summary>
    /// <param name="NetworkId">NetworkId</param>
    /// <returns>Tag Id</returns>
    private string GetTagByNetworkId(Guid NetworkId)
    {
        // A null or empty tag from the manager is returned as "".
        string tag = this.nwDeviceManager.GetTagByNetworkId(NetworkId);
        if (tag != null && !string.IsNullOrEmpty(tag))
        {
            return tag;
        }

        return "";
    }

    /// <summary>
    /// Get Private Vlan by Switch Id
    /// </summary>
    /// <param name="dvSwitchId">DistributedVirtual Switch Id</param>
    /// <returns>Array of Private Vlan</returns>
    private string[] GetPrivateVlanId(Guid dvSwitchId)
    {
        PrivateVlan[] privateVlans = this.nwDeviceManager.EnumeratePrivateVlanBySwitchId(dvSwitchId);
        List<string> lstRet = new List<string>();
        foreach (PrivateVlan pv in privateVlans)
        {
            // Each pair is formatted as "(primary,secondary)"; primary 100 and secondary 101 give
            // "(100,101)", the text GetVlanDefinitions later parses back.
            lstRet.Add(string.Format("({0},{1})", pv.PrimaryId.ToString(), pv.SecondaryId.ToString()));
        }

        return lstRet.ToArray();
    }

    /// <summary>
    /// Get Virtual Switch Name
    /// </summary>
    /// <param name="networkId">Network Id</param>
    /// <returns>Virtual Switch Name</returns>
    private string GetVirtualSwitchName(Guid networkId)
    {
        // Guid.Empty returns "" without querying the manager.
        if (Guid.Empty == networkId)
        {
            return "";
        }

        NetworkSetting networkSetting = this.nwDeviceManager.QueryNetworkSetting(networkId);
        // Returns the name of the first standard virtual switch definition that has a non-empty
        // switch name.
        foreach (VlanDefinition vlandDefinition in networkSetting.VlanDefinitions)
        {
            if (vlandDefinition.SwitchType.Equals(NetworkDeviceType.VirtualSwitch) && !string.IsNullOrEmpty(vlandDefinition.SwitchName))
            {
                return vlandDefinition.SwitchName;
            }
        }

        return "";
    }

    /// <summary>
    /// Get Switch Name by Switch Id
    /// </summary>
    /// <param name="switchId">Switch Id</param>
    /// <returns>Switch Name</returns>
    private string GetSwitchNameById(Guid switchId)
    {
        NetworkDeviceCollection networkDeviceList = this.nwDeviceManager.QueryNetworkDevice(new Guid[] { switchId });

        // Exactly one returned device yields its name; none or several yield "".
        if (networkDeviceList != null && networkDeviceList.Count == 1)
        {
            return networkDeviceList[0].Name;
        }

        return "";
    }

    /// <summary>
    /// Get Vlan Array that in physical switch
    /// </summary>
    /// <returns>Vlan Array that in physical switch</returns>
    private DeviceVlan[] GetPortVlans()
    {
        List<DeviceVlan> lstVlanRet = new List<DeviceVlan>();
        DeviceVlan[] vlanList = this.nwDeviceManager.EnumerateVlan();
        foreach (DeviceVlan item in vlanList)
        {
            // Keeps only port-type VLANs that are in managed status.
            if (item.Type == VlanType.Port && item.ManagedStatus == ManagedStatus.Managed)
            {
                lstVlanRet.Add(item);
            }
        }

        return lstVlanRet.ToArray();
    }

    /// <summary>
    /// Get the Vlans by SwichId;
    /// </summary>
    /// <param name="switchId">switchId</param>
    /// <returns>Vlan Array</returns>
    private DeviceVlan[] GetVlansBySwichId(Guid switchId)
    {
        return this.nwDeviceManager.EnumerateVLANBySwitchId(switchId).ToArray();
    }

    /// <summary>
    /// Get Physical Switch Array
    /// </summary>
    /// <returns>Device Switch Array</returns>
    private NetworkDevice[] GetPhysicalSwitch()
    {
        // Physical switches include both general switches and switch blades, the two kinds
        // GetVlanDefinitions handles in one case.
        NetworkDeviceType[] devicetypes = new NetworkDeviceType[] { NetworkDeviceType.GeneralSwitch, NetworkDeviceType.SwitchBlade };
        return this.nwDeviceManager.EnumerateManagedNetworkDeviceByType(devicetypes);
    }

    /// <summary>
    /// Get Distributed Virtual Switch Array
    /// </summary>
    /// <returns>Device Switch Array</returns>
    private NetworkDevice[] GetDistributedVirtualSwitch()
    {
        NetworkDeviceType[] devicetypes = new NetworkDeviceType[] { NetworkDeviceType.DistributedVirtualSwitch };
        return this.nwDeviceManager.EnumerateManagedNetworkDeviceByType(devicetypes);
    }

    /// <summary>
    /// Get Virtual Switch Array
    /// </summary>
    /// <returns>Device Switch Array</returns>
    private NetworkDevice[] GetVirtualSwitch()
    {
        NetworkDeviceType[] devicetypes = new NetworkDeviceType[] { NetworkDeviceType.VirtualSwitch };
        return this.nwDeviceManager.EnumerateManagedNetworkDeviceByType(devicetypes);
    }

    /// <summary>
    /// Get NetworkSetting by network id
    /// </summary>
    /// <param name="networkId">Network Id</param>
    /// <returns>NetworkSetting</returns>
    private NetworkSetting GetNetworkSetting(Guid networkId)
    {
        return this.nwDeviceManager.QueryNetworkSetting(networkId);
    }

    /// <summary>
    /// Create VlanDefinition ListTableView
    /// </summary>
    /// <param name="networksetting">NetworkSetting</param>
    /// <returns>TALTANORTableView</returns>
    private TALTANORTableView CreateVlanDefinitionListTableView(NetworkSetting networksetting)
    {
        VlanDefinitionListTableModel vlanDefinitionListTableModel = new VlanDefinitionListTableModel(this, 5);
        // Row ids are the definitions' identifiers in "N" form, in the same order as the objects.
        vlanDefinitionListTableModel.SetObjects(networksetting.VlanDefinitions?.ToArray(), setRowId(networksetting.VlanDefinitions?.ToArray()));

        TALTANORTableView vlandeflisttable = TALTANORUtility.CreateTALTANORTableView(vlanDefinitionListTableModel);
        return vlandeflisttable;
    }

    /// <summary>
    /// Create RowId
    /// </summary>
    /// <param name="vlanDefinitions">Vlan Definition</param>
    /// <returns>Id value array</returns>
    private static string[] setRowId(VlanDefinition[] vlanDefinitions)
    {
        // Produces one id per element in the same order, formatted with "N" (32 hex digits, no
        // hyphens).
        string[] resultRet = new string[vlanDefinitions.Length];
        for (int i = 0; (i < vlanDefinitions.Length); i = (i + 1))
        {
            resultRet[i] = vlanDefinitions[i].Identifier.ToString("N");
        }

        return resultRet;
    }

    /// <summary>
    /// Create IPRange ListTableView
    /// </summary>
    /// <param name="ipPool">IpAddressPool</param>
    /// <param name="ipVersion">IpVersionType</param>
    /// <returns>TALTANORTableView</returns>
    private TALTANORTableView CreateIPRangeListTableView(IpAddressPool ipPool, IpVersionType ipVersion)
    {
        IPRangeListTableModel iprangelistModel = new IPRangeListTableModel(5, ipVersion);

        // A null pool or range collection leaves the model empty, which is how the add form and
        // missing pools get blank tables.
        if (ipPool != null && ipPool.IpAddressRanges != null)
        {
            iprangelistModel.SetObjects(ipPool.IpAddressRanges?.ToArray(), setRowId(ipPool.IpAddressRanges?.ToArray()));
        }

        return TALTANORUtility.CreateTALTANORTableView(iprangelistModel);
    }

    /// <summary>
    /// Create RowId
    /// </summary>
    /// <param name="ipAddressRanges">IP Address Ranges</param>
    /// <returns>Id value array</returns>
    private static string[] setRowId(IpAddressRange[] ipAddressRanges)
    {
        string[] resultRet = new string[ipAddressRanges.Length];
        for (int i = 0; (i < ipAddressRanges.Length); i = (i + 1))
        {
            resultRet[i] = ipAddressRanges[i].Identifier.ToString("N");
        }

        return resultRet;
    }

    /// <summary>
    /// Create interface list TableView
    /// </summary>
    /// <param name="lsnetworkprofile">Interface list</param>
    /// <returns>TALTANORTableView</returns>
    private static TALTANORTableView InitIntlistTable(NetworkProfile[] lsnetworkprofile)
    {
        IntlistTableModel intlistTableModel = new IntlistTableModel(4);
        // A null interface list leaves the model without rows.
        if (lsnetworkprofile != null)
        {
            intlistTableModel.SetObjects(lsnetworkprofile, GetIntlistRowId(lsnetworkprofile));
        }

        return TALTANORUtility.CreateTALTANORTableView(intlistTableModel);
    }

    /// <summary>
    /// Create routing list TableView
    /// </summary>
    /// <param name="lsRoutingDefinition">Routing list</param>
    /// <returns>TALTANORTableView</returns>
    private static TALTANORTableView InitRoulistTable(RoutingDefinition[] lsRoutingDefinition)
    {
        RoulistTableModel roulistTableModel = new RoulistTableModel(3);
        // A null routing list leaves the model without rows.
        if (lsRoutingDefinition != null)
        {
            roulistTableModel.SetObjects(lsRoutingDefinition, GetRoulistRowId(lsRoutingDefinition));
        }

        return TALTANORUtility.CreateTALTANORTableView(roulistTableModel);
    }

    /// <summary>
    /// Create RowId of interface list
    /// </summary>
    /// <param name="lsInterfaceList">Interface list</param>
    /// <returns>Id value array</returns>
    private static string[] GetIntlistRowId(NetworkProfile[] lsInterfaceList)
    {
        List<string> lstRet = new List<string>();
        foreach (NetworkProfile networkProfile in lsInterfaceList)
        {
            // Row ids come from TALTANORUtility.GuidToString, one per interface in list order.
            lstRet.Add(TALTANORUtility.GuidToString(networkProfile.Identifier));
        }

        return lstRet.ToArray();
    }

    /// <summary>
    /// Create RowId of routing list
    /// </summary>
    /// <param name="lsRoutingDefinition">Routing list</param>
    /// <returns>Id value array</returns>
    private static string[] GetRoulistRowId(RoutingDefinition[] lsRoutingDefinition)
    {
        List<string> lstRet = new List<string>();
        foreach (RoutingDefinition routingDefinition in lsRoutingDefinition)
        {
            // Row ids come from TALTANORUtility.GuidToString, one per route in list order.
            lstRet.Add(TALTANORUtility.GuidToString(routingDefinition.Identifier));
        }

        return lstRet.ToArray();
    }
    #endregion

    /// <summary>
    /// Intlist table model
    /// </summary>
    private class IntlistTableModel : TALTANORTableModel
    {
        public IntlistTableModel(
            int columnCount) : base(columnCount)
        {
        }

        /// <summary>
        /// Column 0 is the name, 1 the address with prefix, 2 the connected device and 3 the edit
        /// link. Objects that are not NetworkProfile, or other column indexes, yield a blank cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            NetworkProfile networkProfile = obj as NetworkProfile;
            if ((networkProfile != null))
            {
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(networkProfile.Name);
                        cell.SetSortValue(networkProfile.Name);
                        break;
                    case 1:
                        string ip = "";
                        if (networkProfile.IpAddress != null)
                        {
                            // The text is the address, '/', then ChangeSubnetmaskToInt of the
                            // dotted mask, while displayValue keeps the dotted mask; a null
                            // address gives empty text.
                            ip = networkProfile.IpAddress.ToString() + "/";
                            ip += TALTANORUtility.ChangeSubnetmaskToInt(networkProfile.Netmask != null ? networkProfile.Netmask.ToString() : "");
                        }

                        cell = TALTANORTableCell.CreateTextCell(ip);
                        cell.SetSortValue(ip);
                        cell.displayValue = networkProfile.Netmask != null ? networkProfile.Netmask.ToString() : "";

                        break;
                    case 2:
                        cell = TALTANORTableCell.CreateTextCell(networkProfile.ConnectedDevice);
                        cell.SetSortValue(networkProfile.ConnectedDevice);
                        break;
                    case 3:
                        // The edit link passes the identifier in "N" form to the page script's
                        // showEditIntDiv.
                        cell = TALTANORTableCell.CreateImageLinkCell(
                                                   "",
                                                  "javascript:showEditIntDiv('" + networkProfile.Identifier.ToString("N") + "')",
                                                   (string)HttpContext.GetGlobalResourceObject("Images", "Img_Property"),
                                                   (string)HttpContext.GetGlobalResourceObject("Messages", "Button_Edit"));
                        cell.css = "center";
                        break;
                    default:
                        break;
                }
            }

            return cell;
        }
    }

    /// <summary>
    /// Roulist table model
    /// </summary>
    private class RoulistTableModel : TALTANORTableModel
    {
        public RoulistTableModel(
            int columnCount) : base(columnCount)
        {
        }

        /// <summary>
        /// Column 0 is the destination with prefix, 1 the next hop and 2 the edit link; a null next
        /// hop leaves the blank default cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            RoutingDefinition routingDefinition = obj as RoutingDefinition;
            if ((routingDefinition != null))
            {
                switch (column)
                {
                    case 0:
                        string dest = "";
                        if (routingDefinition.DestinationAddress != null)
                        {
                            // Destination text follows the same address/prefix rule as the
                            // interface table, with the dotted mask kept in displayValue.
                            dest = routingDefinition.DestinationAddress.ToString() + "/";
                            dest += TALTANORUtility.ChangeSubnetmaskToInt(routingDefinition.Netmask != null ? routingDefinition.Netmask.ToString() : "");
                            cell.SetSortValue(dest);
                        }

                        cell = TALTANORTableCell.CreateTextCell(dest);
                        cell.displayValue = routingDefinition.Netmask != null ? routingDefinition.Netmask.ToString() : "";

                        break;
                    case 1:
                        if (routingDefinition.NextHopAddress != null)
                        {
                            cell = TALTANORTableCell.CreateTextCell(routingDefinition.NextHopAddress.ToString());
                            cell.SetSortValue(routingDefinition.NextHopAddress.ToString());
                        }

                        break;
                    case 2:
                        // The edit link passes the identifier in "N" form to the page script's
                        // showEditRouDiv.
                        cell = TALTANORTableCell.CreateImageLinkCell(
                                "",
                               "javascript:showEditRouDiv('" + routingDefinition.Identifier.ToString("N") + "')",
                                (string)HttpContext.GetGlobalResourceObject("Images", "Img_Property"),
                                (string)HttpContext.GetGlobalResourceObject("Messages", "Button_Edit"));
                        cell.css = "center";
                        break;
                    default:
                        break;
                }
            }

            return cell;
        }
    }
}
