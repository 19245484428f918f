/*
 * Handles the AJAX actions of a switch detail page and answers each request with one JSON object.
 * Page_Load reads the switch id and the action from the request and dispatches to a helper. Each
 * helper queries or changes VLANs, private VLANs, ports or the switch itself through the network
 * device manager, then puts entries into a shared Hashtable. That table is serialized at the end
 * of the request. Port rows are built here and shown through table models; the blade model lays
 * out a port's own cells, while CreateVlanRow builds the VLAN sub-rows nested under each port.
 */
using System;
using System.Collections;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;
using log4net;
using System.Collections.Generic;
using WebConsole.Web;
using StorageUtility = WebConsole.Web.Util.StorageUtility;
public partial class Resource_Network_Action_SwitchDetailAction : TALTANORPage
{

    #region Declarations.
    /// <summary>
    /// Named after the page type and used only by GetSwitchByID to record lookups that find no
    /// switch.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_SwitchDetailAction).Name);

    /// <summary>
    /// The switch identifier.
    /// </summary>
    protected Guid switchId;

    /// <summary>
    /// The NetworkDevice manager.
    /// </summary>
    private INetworkDeviceManager nwDeviceManager;
    #endregion

    #region pageevent
    protected void Page_Load(object sender, EventArgs e)
    {

        // The parsed id is kept in the switchId field, and every helper reads that field, so this
        // must run before the action dispatch. GetSwitchByID turns Guid.Empty into an error.
        switchId = TALTANORUtility.StringToGuid(Request["id"]);

        // Collects every value for the JSON response. Hashtable.Add throws on a duplicate key, so
        // each key may be added only once per request.
        Hashtable serializerData = new Hashtable();
        // Looked up by the interface name and stored in a field, because most helpers below call
        // through nwDeviceManager. It has to be set before any of them runs.
        nwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        string action = Request["action"];

        // An action that matches no case adds nothing, so the response is just the serialized
        // empty table.
        switch (action)
        {
            // Builds the full page: node path, base information with the switch's policies, and
            // then the child tables that suit the switch type.
            case "show":
                //init base information table
                NetworkDevice showSwitchDevice = GetSwitchByID(switchId);
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

                IPolicyManager policyManager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
                // The policies attached to this switch are passed to BaseInfoTableModel together
                // with the device.
                ZenvoNor.Model.PolicyCollection policyCollection = policyManager.EnumeratePolicyOfTarget(switchId, ZenvoNor.ElementType.NetworkDevice);

                serializerData.Add("baseinformationtable", InitBaseInfoTable(showSwitchDevice, policyCollection));
                InitChildrenInfoBySwitchType(showSwitchDevice, serializerData);
                break;

            // Each change action first writes through the manager and then rebuilds the affected
            // list table. The client therefore gets the state after the change.
            case "addprivatevlan":
                addPrivateVlan(serializerData);
                serializerData.Add("privatevlanlisttable", CreatePrivateVLANTableView());
                break;
            case "editprivatevlan":
                editPrivateVlan(serializerData);
                serializerData.Add("privatevlanlisttable", CreatePrivateVLANTableView());
                break;
            case "addvlan":
                addVlan(serializerData);
                serializerData.Add("vlanlisttable", CreateVLANTableView());
                break;
            case "editvlan":
                editVlan(serializerData);
                serializerData.Add("vlanlisttable", CreateVLANTableView());
                break;
            // Fills the private VLAN pair combobox for an empty add form; passing null means no
            // item is preselected.
            case "ShowAddVlan":
                serializerData.Add("vlanidcombobox", CreatePrivateVlanIdCombobox(switchId, null));
                break;
            case "createvlanedit":
                createVlanEdit(serializerData);
                break;

            case "ShowAddPrivateVlan":
                // The add form offers all three types and preselects Community.
                serializerData.Add("privatevlantype", CreatePrivateVlanTypeCombobox(false, PrivateVlanType.Community));
                break;

            case "createprivatevlanedit":
                createPrivateVlanEdit(serializerData);
                break;

            case "deletevlan":
                DeleteVlan();
                serializerData.Add("vlanlisttable", CreateVLANTableView());
                break;

            case "deleteprivatevlan":
                DeletePrivateVlan();
                serializerData.Add("privatevlanlisttable", CreatePrivateVLANTableView());
                break;

            // Does not remove the device; DeleteSwitch only changes its managed status.
            case "deleteSwitch":
                this.DeleteSwitch(serializerData);
                break;

            case "errorreset":
                // Echoes the id back so the client knows which switch was reset.
                ErrorResetSwitch();
                serializerData.Add("id", Request["id"]);
                break;

            case "integratedtopology":
                // When called from the topology view, the switch's child tables and node path are
                // added as well. The keys used there differ from the topology key added below, so
                // both can go into the same table.
                if (Request["from"] == "topology")
                {
                    NetworkDevice switchDevice = GetSwitchByID(switchId);
                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                    InitChildrenInfoBySwitchType(switchDevice, serializerData);
                }
                // Fetched again regardless of the branch above, so a missing switch raises an
                // error here in either case.
                NetworkDevice nwDevice = GetSwitchByID(switchId);
                // Only general switches and switch blades get a topology entry; other types leave
                // the key out.
                if (nwDevice.Type.Equals(NetworkDeviceType.GeneralSwitch) || nwDevice.Type.Equals(NetworkDeviceType.SwitchBlade))
                {
                    serializerData.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(switchId, IntegratedTopologyNodeType.PhysicalSwitch));
                }
                break;
        }
        // Every handled action ends here, so each request writes exactly one JSON document, unless
        // a helper threw first.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }
    #endregion
    #region IRequiresSessionState
    /// <summary>
    /// Splits the child information by switch type. A distributed virtual switch shows its VLAN and
    /// private VLAN lists, and any other type shows ports and event history.
    /// </summary>
    private void InitChildrenInfoBySwitchType(NetworkDevice showSwitchDevice, Hashtable serializerData)
    {
        if (showSwitchDevice.Type == NetworkDeviceType.DistributedVirtualSwitch)
        {

            // The chosen page size comes from the maxRow request value. InitVlanTable reads the
            // same value and configuration key, so the combobox and the table stay in step.
            serializerData.Add("vlanlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("vlanListDisplayCountCombBox", Request["maxRow"], "Resource", "Network.PortGroupList.PageSizes"));

            serializerData.Add("vlanlisttable", CreateVLANTableView());

            serializerData.Add("privatevlanlisttable", CreatePrivateVLANTableView());

            serializerData.Add("switchname", showSwitchDevice.Name);


        }
        else
        {

            // Any type other than DistributedVirtualSwitch comes here, including types that are
            // neither general switch nor blade; CreatePortTableView gives all those the blade
            // layout.
            serializerData.Add("portlisttable", CreatePortTableView(showSwitchDevice.Type));

            serializerData.Add("switchtype", showSwitchDevice.Type.ToString());
            // ToString("N") gives the 32 hex digits without hyphens, so the fragment reads
            // parentId:'<32 hex digits>'. It is passed as the extra parameter text of the event
            // history table.
            string parentId = "parentId:'" + switchId.ToString("N") + "'";
            serializerData.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(switchId, ElementType.NetworkDevice, "switch", parentId));
            serializerData.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));

        }


    }
    #endregion
    #region private method
    /// <summary>
    /// Fills the private VLAN edit form from the stored record named by vlanIdentifier.
    /// </summary>
    private void createPrivateVlanEdit(Hashtable serializerData)
    {
        string privateVlanIdentifier = Request["vlanIdentifier"];
        ZenvoNor.Model.PrivateVlan privateVlan = nwDeviceManager.QueryPrivateVlan(TALTANORUtility.StringToGuid(privateVlanIdentifier));

        serializerData.Add("primaryId", privateVlan.PrimaryId.ToString());
        serializerData.Add("secondaryId", privateVlan.SecondaryId.ToString());
        // The enum value is added as is, and the combobox below carries the matching preselection.
        serializerData.Add("privatetype", privateVlan.PrivateType);
        serializerData.Add("privatevlanIdentifier", privateVlan.Identifier.ToString("N"));
        // isEdit is true, so the type list drops Promiscuous. A private VLAN that is Promiscuous
        // therefore gets no preselected item.
        serializerData.Add("privatevlantype", CreatePrivateVlanTypeCombobox(true, privateVlan.PrivateType));
    }

    /// <summary>
    /// Fills the VLAN edit form. GetVlanTypeString maps the stored type to the "vlan", "private" or
    /// "none" value that addVlan and editVlan later read back.
    /// </summary>
    private void createVlanEdit(Hashtable serializerData)
    {
        string vlanIdentifier = Request["vlanIdentifier"];
        DeviceVlan vlan = nwDeviceManager.QueryVLAN(TALTANORUtility.StringToGuid(vlanIdentifier));

        serializerData.Add("vlanname", vlan.Name);
        serializerData.Add("type", GetVlanTypeString(vlan.Type));
        // A private VLAN has no single id to show, so the id text stays empty and the pair
        // combobox preselects "(VlanId,SecondaryId)". Any other type shows its id and gets the
        // combobox with nothing selected.
        if (vlan.Type == VlanType.Private)
        {
            serializerData.Add("vlanid", "");
            serializerData.Add("vlanidcombobox", CreatePrivateVlanIdCombobox(switchId, vlan));
        }
        else
        {
            serializerData.Add("vlanid", vlan.VlanId.ToString());
            serializerData.Add("vlanidcombobox", CreatePrivateVlanIdCombobox(switchId, null));
        }

        serializerData.Add("vlanIdentifier", vlan.Identifier.ToString("N"));
        // GetSwitchByID throws if the switch is gone, so the form fails instead of showing a
        // missing name.
        serializerData.Add("switchname", GetSwitchByID(switchId).Name);
    }

    /// <summary>
    /// add private vlan
    /// </summary>
    /// <param name="serializerData"></param>
    private void addPrivateVlan(Hashtable serializerData)
    {
        ZenvoNor.Model.PrivateVlan privatevlan = new ZenvoNor.Model.PrivateVlan();
        // Both ids come straight from the request text through ParseStringToInt.
        privatevlan.PrimaryId = TALTANORUtility.ParseStringToInt(Request["primaryid"]);
        privatevlan.SecondaryId = TALTANORUtility.ParseStringToInt(Request["secondaryid"]);
        string privatevlantype = Request["privatevlantype"];
        // The strings match the action values set in CreatePrivateVlanTypeCombobox. Any other
        // value leaves PrivateType at whatever a new PrivateVlan holds.
        switch (privatevlantype)
        {
            case "community":
                privatevlan.PrivateType = PrivateVlanType.Community;
                break;
            case "isolated":
                privatevlan.PrivateType = PrivateVlanType.Isolated;
                break;
            case "promiscuous":
                privatevlan.PrivateType = PrivateVlanType.Promiscuous;
                break;
        }
        // The identifier is made here on the web side before the record is handed to the manager
        // along with the owning switch.
        privatevlan.Identifier = Guid.NewGuid();
        nwDeviceManager.CreatePrivateVlan(privatevlan, switchId);
    }

    /// <summary>
    /// edit private vlan
    /// </summary>
    private void editPrivateVlan(Hashtable serializerData)
    {
        // Only the type is edited; the primary and secondary ids of the stored record are kept.
        ZenvoNor.Model.PrivateVlan privatevlan = nwDeviceManager.QueryPrivateVlan(TALTANORUtility.StringToGuid(Request["privatevlanIdentifier"]));
        string privatevlantype = Request["privatevlantype"];
        // An unknown type string leaves the stored type unchanged, because the record was loaded
        // first.
        switch (privatevlantype)
        {
            case "community":
                privatevlan.PrivateType = PrivateVlanType.Community;
                break;
            case "isolated":
                privatevlan.PrivateType = PrivateVlanType.Isolated;
                break;
            case "promiscuous":
                privatevlan.PrivateType = PrivateVlanType.Promiscuous;
                break;
        }
        nwDeviceManager.UpdatePrivateVlan(privatevlan);
    }

    /// <summary>
    /// delete vlan
    /// </summary>
    private void DeleteVlan()
    {
        // The selected request value lists the identifiers of the rows to delete. They are
        // converted to Guids and removed from this switch in a single manager call.
        string[] vlanIdentifiers = TALTANORUtility.StringSplit(Request["selected"]);
        nwDeviceManager.DeleteVLAN(TALTANORUtility.StringArrayToGuidArray(vlanIdentifiers), switchId);
    }

    private void DeletePrivateVlan()
    {
        string[] privateVlanIdentifier = TALTANORUtility.StringSplit(Request["selected"]);
        nwDeviceManager.DeletePrivateVlan(TALTANORUtility.StringArrayToGuidArray(privateVlanIdentifier), switchId);
    }

    /// <summary>
    /// Central lookup used by the show, edit, delete and topology paths. It fails fast with a web
    /// exception instead of returning null.
    /// </summary>
    private NetworkDevice GetSwitchByID(System.Guid id)
    {
        // Guid.Empty is what the switch id is compared with for a missing or unusable id, so it is
        // rejected before querying.
        if (id == Guid.Empty)
        {

            logger.Error("Can not get the specified swith.");
            throw new TALTANORWebException(Resources.Messages.Msg_Error_NoExsit);
        }

        NetworkDeviceCollection networkDeviceList = nwDeviceManager.QueryNetworkDevice(new System.Guid[] { id });

        // An empty result means the id names no known device, and the same user message is raised
        // as for an empty id.
        if (networkDeviceList.Count <= 0)
        {
            logger.Error("Can not get the specified swith." + Request["id"]);
            throw new TALTANORWebException(Resources.Messages.Msg_Error_NoExsit);
        }

        // The query is for one id, so the first element is taken as the switch.
        return networkDeviceList[0];
    }

    /// <summary>
    /// add vlan
    /// </summary>
    /// <param name="serializerData"></param>
    private void addVlan(Hashtable serializerData)
    {
        DeviceVlan vlan = new DeviceVlan();
        vlan.Name = Request["name"];
        string type = Request["type"];
        // Both flags are set. GetAllVlan lists only VLANs whose port group type includes
        // VirtualMachine, so a VLAN created here appears in the list table.
        vlan.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
        if (type == "vlan")
        {

            string vlanid = Request["vlanid"];
            vlan.Type = VlanType.Vlan;
            vlan.VlanId = TALTANORUtility.ParseStringToInt(vlanid);
        }
        else if (type == "private")
        {
            vlan.Type = VlanType.Private;
            // The combobox value is the "(primary,secondary)" text made by GetPrivateVlanId. If
            // the split gives "(10" and "20)", the first piece drops its leading character and the
            // second its trailing one, which yields VlanId 10 and SecondaryId 20.
            string[] vlanid = TALTANORUtility.StringSplit(Request["vlanidcombobox"]);

            vlan.VlanId = TALTANORUtility.ParseStringToInt(vlanid[0].Substring(1, vlanid[0].Length - 1));
            vlan.SecondaryId = TALTANORUtility.ParseStringToInt(vlanid[1].Substring(0, vlanid[1].Length - 1));

        }
        else
        {
            // Any type other than "vlan" or "private" stores VlanType.Unknown and sets no id.
            vlan.Type = VlanType.Unknown;
        }
        vlan.Identifier = Guid.NewGuid();
        nwDeviceManager.CreateVLAN(vlan, null, switchId);

    }

    /// <summary>
    /// edit vlan
    /// </summary>
    /// <param name="serializerData"></param>
    private void editVlan(Hashtable serializerData)
    {
        // Fetches its own manager instance through the same lookup instead of the nwDeviceManager
        // field. Both are found by the interface name.
        INetworkDeviceManager iNwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        DeviceVlan vlan = iNwDeviceManager.QueryVLAN(TALTANORUtility.StringToGuid(Request["vlanIdentifier"]));
        vlan.Name = Request["name"];
        string type = Request["type"];

        // Uses the same type and id handling as addVlan. For a plain "vlan" the stored SecondaryId
        // is left as loaded.
        if (type == "vlan")
        {

            string vlanid = Request["vlanid"];
            vlan.Type = VlanType.Vlan;
            vlan.VlanId = TALTANORUtility.ParseStringToInt(vlanid);

        }
        else if (type == "private")
        {
            vlan.Type = VlanType.Private;
            string[] vlanid = TALTANORUtility.StringSplit(Request["vlanidcombobox"]);

            vlan.VlanId = TALTANORUtility.ParseStringToInt(vlanid[0].Substring(1, vlanid[0].Length - 1));
            vlan.SecondaryId = TALTANORUtility.ParseStringToInt(vlanid[1].Substring(0, vlanid[1].Length - 1));

        }
        else
        {
            vlan.Type = VlanType.Unknown;
        }
        iNwDeviceManager.UpdateVLAN(vlan, null, switchId);
    }

    /// <summary>
    /// Formats each private VLAN of the switch as "(primary,secondary)", for example "(100,101)".
    /// The same text serves as the combobox item name, id and action, and addVlan and editVlan
    /// parse it back.
    /// </summary>
    private string[] GetPrivateVlanId(Guid dvSwitchId)
    {
        ZenvoNor.Model.PrivateVlan[] privateVlans = nwDeviceManager.EnumeratePrivateVlanBySwitchId(dvSwitchId);
        List<string> privateVlanIDs = new List<string>();
        foreach (ZenvoNor.Model.PrivateVlan privateVlan in privateVlans)
        {
            privateVlanIDs.Add(string.Format("({0},{1})", privateVlan.PrimaryId.ToString(), privateVlan.SecondaryId.ToString()));
        }
        return privateVlanIDs.ToArray();
    }

    /// <summary>
    /// Get VlanType string.
    /// </summary>
    private string GetVlanTypeString(VlanType type)
    {
        // Port and Vlan both map to "vlan". Trunk and any other value map to "none", which the
        // save paths turn into VlanType.Unknown.
        switch (type)
        {
            case VlanType.Port:
                return "vlan";
            case VlanType.Vlan:
                return "vlan";
            case VlanType.Private:
                return "private";
            case VlanType.Trunk:
            default:
                return "none";
        }
    }

    private ZenvoNor.Model.PrivateVlan[] GetAllPrivateVlan(Guid switchId)
    {
        ZenvoNor.Model.PrivateVlan[] vlanList = nwDeviceManager.EnumeratePrivateVlanBySwitchId(switchId);
        return vlanList;
    }

    private ZenvoNor.Model.DeviceVlan[] GetAllVlan(Guid switchId)
    {
        ZenvoNor.Model.DeviceVlanCollection vlans = nwDeviceManager.EnumerateVLANBySwitchId(switchId);

        List<ZenvoNor.Model.DeviceVlan> result = new List<ZenvoNor.Model.DeviceVlan>();
        foreach (ZenvoNor.Model.DeviceVlan vlan in vlans)
        {
            // Keeps only VLANs that are not protected and whose PortGroupType has the
            // VirtualMachine bit set. Others of the switch are hidden from the list and from its
            // row ids.
            if (vlan.ProtectFlag == false &&
                (vlan.PortGroupType & NetworkType.VirtualMachine) == NetworkType.VirtualMachine)
            {
                result.Add(vlan);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// delete switch
    /// </summary>
    /// <param name="serializerData"></param>
    private void DeleteSwitch(Hashtable serializerData)
    {
        // The device is kept and only marked Discovered again, which is the sense of "delete" on
        // this page.
        NetworkDevice networkDevice = GetSwitchByID(switchId);
        networkDevice.ManagedStatus = ManagedStatus.Discovered;
        nwDeviceManager.UpdateNetworkDevice(new NetworkDevice[] { networkDevice });
        // The parent id from the tree is returned so the client can move to the parent node.
        serializerData.Add("parentid", WebConsole.Web.Util.TALTANORUtility.GetParentIdFromTree(switchId));
    }

    /// <summary>
    /// Row ids are built in the same order as the objects, so SetObjects can pair each record with
    /// its identifier.
    /// </summary>
    private string[] GetPrivateVlanRowIds(ZenvoNor.Model.PrivateVlan[] vlans)
    {
        List<string> values = new List<string>();
        foreach (ZenvoNor.Model.PrivateVlan item in vlans)
        {
            values.Add(TALTANORUtility.GuidToString(item.Identifier));
        }
        return values.ToArray();
    }

    private string[] GetVlanRowIds(ZenvoNor.Model.DeviceVlan[] vlans)
    {
        List<string> values = new List<string>();
        foreach (ZenvoNor.Model.DeviceVlan item in vlans)
        {
            values.Add(TALTANORUtility.GuidToString(item.Identifier));
        }
        return values.ToArray();
    }

    private ZenvoNor.UniversalConnector.PortDetail[] GetAllPort(Guid switchId)
    {
        PortDetail[] result = nwDeviceManager.EnumeratePortDetailByNetworkDeviceId(switchId);
        return result;
    }

    /// <summary>
    /// Each item keeps the localized text as its name and id, and a fixed action string that the
    /// save methods switch on. Selection follows the type argument.
    /// </summary>
    private TALTANORMenu CreatePrivateVlanTypeCombobox(bool isEdit, PrivateVlanType type)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "privatevlantype";
        menu.name = "privatevlantype";

        // The item in `isolated` carries the Community text and action "community" and is selected
        // when the type is Community.
        TALTANORMenuItem isolated = new TALTANORMenuItem();
        isolated.name = (string)GetLocalResourceObject("Text_Community");
        isolated.id = (string)GetLocalResourceObject("Text_Community");
        isolated.action = "community";
        if (type == PrivateVlanType.Community)
        {
            isolated.selected = true;
        }
        menu.Add(isolated);

        // The item in `community` carries the Isolated text and action "isolated".
        TALTANORMenuItem community = new TALTANORMenuItem();
        community.name = (string)GetLocalResourceObject("Text_Isolated");
        community.id = (string)GetLocalResourceObject("Text_Isolated");
        community.action = "isolated";
        if (type == PrivateVlanType.Isolated)
        {
            community.selected = true;
        }
        menu.Add(community);

        // Promiscuous is offered only on the add form, and it is never preselected.
        if (!isEdit)
        {
            TALTANORMenuItem promiscuous = new TALTANORMenuItem();
            promiscuous.name = (string)GetLocalResourceObject("Text_Promiscuous");
            promiscuous.id = (string)GetLocalResourceObject("Text_Promiscuous");
            promiscuous.action = "promiscuous";
            menu.Add(promiscuous);
        }

        return menu;
    }

    /// <summary>
    /// Lists every private VLAN pair of the switch. The item equal to the given VLAN's
    /// "(VlanId,SecondaryId)" text is selected, and with a null VLAN the empty current value
    /// matches nothing.
    /// </summary>
    private TALTANORMenu CreatePrivateVlanIdCombobox(Guid dvSwitchId, DeviceVlan valn)
    {

        string[] privateVlanIDs = GetPrivateVlanId(dvSwitchId);
        string Currentvalue = "";
        if (valn != null)
        {
            Currentvalue = string.Format("({0},{1})", valn.VlanId.ToString(), valn.SecondaryId.ToString());
        }
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vlanidcombobox";
        foreach (string privateVlanID in privateVlanIDs)
        {
            TALTANORMenuItem pteg = new TALTANORMenuItem();
            pteg.name = privateVlanID;

            if (Currentvalue.Equals(privateVlanID))
            {
                pteg.selected = true;
            }

            pteg.id = privateVlanID;
            pteg.action = privateVlanID;
            menu.Add(pteg);
        }
        return menu;
    }

    private TALTANORTableView CreatePrivateVLANTableView()
    {
        ZenvoNor.Model.PrivateVlan[] vlans = GetAllPrivateVlan(switchId);
        return InitPrivateVlanTable(vlans);
    }

    /// <summary>
    /// Create port table view.
    /// </summary>
    /// <param name="type">The switch type.</param>
    private TALTANORTableView CreatePortTableView(NetworkDeviceType type)
    {
        PortDetail[] portGroup = GetAllPort(switchId);
        // Ports are sorted by name before the rows are built, so the row order matches the name
        // order.
        Array.Sort<PortDetail>(portGroup, TALTANORComparison.PortDetailByPortName);
        // Only GeneralSwitch uses the five-column layout; every other type gets the four-column
        // blade layout.
        if (type == NetworkDeviceType.GeneralSwitch)
        {
            return InitPortTableOfGeneralSwitch(portGroup);
        }
        else
        {
            return InitPortTableOfSwitchBlade(portGroup);
        }
    }

    private TALTANORTableView CreateVLANTableView()
    {
        DeviceVlan[] vlans = GetAllVlan(switchId);
        TALTANORTableView vlanView = InitVlanTable(vlans);
        return vlanView;
    }

    private TALTANORTableView InitPrivateVlanTable(ZenvoNor.Model.PrivateVlan[] vlanList)
    {
        // The private VLAN table is built without a page size, unlike the VLAN table below.
        PrivateVlanTableModel model = new PrivateVlanTableModel(this, 5);
        model.SetObjects(vlanList, GetPrivateVlanRowIds(vlanList));
        return TALTANORUtility.CreateTALTANORTableView(model);
    }

    private TALTANORTableView InitVlanTable(ZenvoNor.Model.DeviceVlan[] vlanList)
    {
        VlanTableModel model = new VlanTableModel(5);
        model.SetObjects(vlanList, GetVlanRowIds(vlanList));
        // The VLAN rows are ordered by their first column before paging.
        model.Sort(0, true);

        // The page size comes from the maxRow request value under the same key used for the page
        // size combobox.
        int recordsPerPage = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Network.PortGroupList.PageSizes");
        TALTANORTableView taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model, recordsPerPage);
        // Stores the built view under "vlantable" through SaveDetailTableView.
        TALTANORUtility.SaveDetailTableView(taltanorTableView, "vlantable");
        return taltanorTableView;
    }

    private TALTANORTableView InitPortTableOfSwitchBlade(PortDetail[] portGroup)
    {
        // Four columns, matching the four cells that CreateVlanRow builds for a switch blade.
        TALTANORTableModel model = new PortOfSwitchBladeTableModel(4, switchId.ToString("N"));
        // A null or empty port array gives a table with no rows, and null entries are skipped one
        // by one.
        if (null != portGroup && portGroup.Length > 0)
        {
            for (int i = 0; i < portGroup.Length; i++)
            {
                if (null != portGroup[i])
                {
                    CreatePortRow(portGroup[i], model, NetworkDeviceType.SwitchBlade);
                }
            }
        }
        return TALTANORUtility.CreateTALTANORTableView(model);
    }
    private TALTANORTableView InitPortTableOfGeneralSwitch(PortDetail[] portGroup)
    {
        // Five columns, matching the five cells CreateVlanRow builds for a general switch.
        TALTANORTableModel model = new PortOfGeneralSwitchTableModel(5, switchId.ToString("N"));
        if (null != portGroup && portGroup.Length > 0)
        {
            for (int i = 0; i < portGroup.Length; i++)
            {
                if (null != portGroup[i])
                {
                    CreatePortRow(portGroup[i], model, NetworkDeviceType.GeneralSwitch);
                }
            }
        }
        return TALTANORUtility.CreateTALTANORTableView(model);
    }
    /// <summary>
    /// Adds one port row with the port's VLANs as sub-rows. Protected VLANs are left out, and a
    /// port with no VLAN information gets no sub-rows.
    /// </summary>
    private void CreatePortRow(PortDetail port, TALTANORTableModel model, NetworkDeviceType type)
    {
        Dictionary<DeviceVlan, BindStatus> vlanDic = port.VlanInfo;
        List<TALTANORTableRow> vlanRows = new List<TALTANORTableRow>();
        if (null != vlanDic && vlanDic.Count > 0)
        {
            foreach (DeviceVlan vlan in vlanDic.Keys)
            {
                if (!vlan.ProtectFlag)
                {
                    TALTANORTableRow row = CreateVlanRow(vlan, vlanDic[vlan], type);
                    row.rowId = TALTANORUtility.GuidToString(vlan.Identifier);
                    vlanRows.Add(row);
                }
            }
        }
        // The port row id is the identifier of the device port, not of the PortDetail wrapper.
        model.AddRow(port, TALTANORUtility.GuidToString(port.DevicePort.Identifier), false, vlanRows.ToArray());
    }
    /// <summary>
    /// Builds the sub-row of a VLAN bound to a port. The leading cells stay empty, so the VLAN name
    /// and bind status line up under the port columns.
    /// </summary>
    private TALTANORTableRow CreateVlanRow(DeviceVlan vlan, BindStatus connectionStatus, NetworkDeviceType type)
    {
        TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(string.Empty);
        TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(string.Empty);
        TALTANORTableCell cell3 = TALTANORTableCell.CreateTextCell(string.Empty);
        // Opens the VLAN detail view with this switch as parent. The same VLAN and switch ids go
        // into both the page and the action parameters.
        string onclick = "javascript:openSettingView('Resource/Network/VlanDetail.aspx','Resource/Network/Action/VlanDetailAction.aspx',{parameters:{action : 'show',id :'"
                            + vlan.Identifier.ToString("N") + "',parentId:'" + switchId.ToString("N")
                            + "'},actionParameters:{action : 'show',id :'" + vlan.Identifier.ToString("N") + "',parentId:'" + switchId.ToString("N") + "'}})";
        TALTANORTableCell cell4 = TALTANORTableCell.CreateLinkCell(vlan.Name, onclick);
        TALTANORTableCell cell5 = TALTANORTableCell.CreateTextCell(WebConsole.Web.Util.NetworkUtility.BindStatusToString(connectionStatus));
        TALTANORTableRow row = null;
        if (type == NetworkDeviceType.GeneralSwitch)
        {
            row = new TALTANORTableRow(5);
            row.cells = new TALTANORTableCell[] { cell1, cell2, cell3, cell4, cell5 };
        }
        else
        {
            row = new TALTANORTableRow(4);
            // The blade layout drops the third empty cell to fit its four columns.
            row.cells = new TALTANORTableCell[] { cell1, cell2, cell4, cell5 };
        }
        row.rowId = TALTANORUtility.GuidToString(vlan.Identifier);
        return row;
    }

    /// <summary>
    /// Initialize base information table.
    /// </summary>
    /// <param name="networkDevice">Network device</param>
    /// <returns>Base information table view</returns>
    private TALTANORObjectTableView InitBaseInfoTable(NetworkDevice networkDevice, ZenvoNor.Model.PolicyCollection policy)
    {
        // The policy collection goes to the model with the device, so the base information can
        // show the switch's policies.
        BaseInfoTableModel model = new BaseInfoTableModel(this, policy);
        model.SetObject(networkDevice);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    private void ErrorResetSwitch()
    {
        ICustomObjectManager customItemManager = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
        // Parses the request id again into a local that hides the switchId field. The field was
        // set from the same request value in Page_Load.
        Guid switchId = TALTANORUtility.StringToGuid(Request["id"]);

        // Resets the hardware status of this one network device through the custom object manager.
        customItemManager.ResetObjectHardwareStatus(new Guid[] { switchId }, ElementType.NetworkDevice);
    }
    #endregion

}
/// <summary>
/// Implementation that is used to generate port table structure in SwitchBlade view.
/// </summary>
class PortOfSwitchBladeTableModel : TALTANORTableModel
{
    /// <summary>
    /// The 32-hex-digit switch id, passed as parentId in the port detail link.
    /// </summary>
    string parentId;
    public PortOfSwitchBladeTableModel(int columnCount, string parentId)
        : base(columnCount)
    {
        this.parentId = parentId;
    }
    /// <summary>
    /// Converts one port to the cell of a column. Columns 2 and 3 are always empty, and a column
    /// outside 0 to 3 returns null.
    /// </summary>
    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = null;
        PortDetail port = obj as PortDetail;
        switch (column)
        {
            case 0:
                // Opens the port detail view, passing the same port and parent ids to both the
                // page and the action parameters.
                string onclick = "javascript:openSettingView('Resource/Network/PortDetail.aspx','Resource/Network/Action/PortDetailAction.aspx',"
                + "{parameters:{action : 'show',id :'" + port.DevicePort.Identifier.ToString("N") + "',parentId:'" + parentId
                + "'},actionParameters:{action : 'show',id :'" + port.DevicePort.Identifier.ToString("N") + "',parentId:'" + parentId + "'}})";
                cell = TALTANORTableCell.CreateLinkCell(port.DevicePort.Name, onclick);
                break;
            case 1:
                // A machine is shown only when it exists and is Managed. With part information the
                // cell joins a machine link and a " - NIC <location>" text; without it, only the
                // link is shown.
                if (port.Machine != null && port.Machine.ManagedStatus.Equals(ZenvoNor.ManagedStatus.Managed) && port.Parts != null)
                {
                    cell = new TALTANORTableCell();
                    cell.type = "container";
                    TALTANORTableCell cell1 = TALTANORTableCell.CreateLinkCell(port.Machine.Name, "javascript:openDetailView('" + port.Machine.Identifier.ToString("N") + "',null,true);");
                    TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(" - NIC " + port.Parts.Location);
                    cell.cells = new TALTANORTableCell[] { cell1, cell2 };

                }
                else if (port.Machine != null && port.Machine.ManagedStatus.Equals(ZenvoNor.ManagedStatus.Managed) && port.Parts == null)
                {
                    cell = TALTANORTableCell.CreateLinkCell(port.Machine.Name, "javascript:openDetailView('" + port.Machine.Identifier.ToString("N") + "',null,true);");
                }
                else
                {
                    // No machine, or one that is not Managed, gives an empty text cell.
                    cell = TALTANORTableCell.CreateTextCell(string.Empty);
                }
                break;
            case 2:
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                break;
            case 3:
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                break;
        }
        return cell;
    }
}
