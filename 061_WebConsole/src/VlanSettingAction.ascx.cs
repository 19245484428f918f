/*
 * Serves AJAX requests for the VLAN create and edit form, answering each with a JSON object built
 * in a Hashtable. Without a "submit" value it builds form data. That data holds a switch combo
 * box, whose default choice also sets the page's defaultSwitchId and nwDevice fields, plus the
 * switch type, the ports already in the VLAN (empty when adding) and the full port list of the
 * default switch. With "submit", "add" creates a VLAN from the posted fields and selected ports.
 * "edit" either updates the VLAN or, on a re-submit, returns list boxes of the ports the change
 * would apply to or remove from.
 */
using System;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using System.Collections;

using WebConsole.Serialize;
using Serialize = WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using log4net;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;

/// <summary>
/// VlanSettingAction class
/// Function : VLAN setting page AJAX handler class
/// </summary>
public partial class Resource_Network_Action_VlanSettingAction : TALTANORPage
{
    /// <summary>
    /// GetVlanByID uses it to log a missing VLAN before throwing.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_VlanSettingAction).Name);

    /// <summary>
    /// Chosen in AddSwitchCombBox and read by GetAllPort; Guid.Empty means no switch, which yields
    /// an empty port list.
    /// </summary>
    private Guid defaultSwitchId;
    /// <summary>
    /// Set only as a side effect of CreateSwitchSelectCombBox when a menu item matches
    /// defaultSwitchId. It stays null when nothing matches, and Page_Load and InitPortTableView
    /// then treat the device as a general switch.
    /// </summary>
    private NetworkDevice nwDevice;

    /// <summary>
    /// Page_Load method
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        if (string.IsNullOrEmpty(Request["submit"]))
        {
            // Must run first, because it fixes defaultSwitchId and nwDevice, which the type key
            // below, GetAllPort and InitPortTableView all depend on.
            AddSwitchCombBox(serializerData);
            if (nwDevice == null)
            {
                // With no matched switch the form is set up as for a general switch.
                serializerData.Add("type", NetworkDeviceType.GeneralSwitch);
            }
            else
            {
                serializerData.Add("type", nwDevice.Type);
            }
            switch (Request["action"])
            {
                case "add":
                    {
                        // A new VLAN has no ports yet, so the table is built from an empty array
                        // and has no rows.
                        serializerData.Add("addportlist", InitAddPortTableView(new SwitchWithPort[]{}));
                        string parentId = null;
                        // Coming from a switch detail page pins the new VLAN to that switch and
                        // uses it as the path parent. From anywhere else the switch id is sent as
                        // the string form of Guid.Empty.
                        if (Request["page"] == "switchdetail")
                        {
                            parentId = Request["switchid"];
                            serializerData.Add("switchId", Request["switchid"]);
                        }
                        else
                        {
                            parentId = Request["parentId"];
                            serializerData.Add("switchId", TALTANORUtility.GuidToString(Guid.Empty));
                        }
                        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(parentId, (string)GetGlobalResourceObject("Messages", "Text_New"), "javascript:return void(0);"));
                    }
                    break;

                case "edit":
                    {
                        Guid vlanid = TALTANORUtility.StringToGuid(Request["id"]);
                        // GetVlanByID throws TALTANORWebException when the VLAN is not found, so
                        // devicevlan is never null below.
                        DeviceVlan devicevlan = GetVlanByID(vlanid);
                        serializerData.Add("name", devicevlan.Name);
                        serializerData.Add("description", devicevlan.Description);
                        serializerData.Add("idvlan", devicevlan.VlanId.ToString());
                        // Lists the ports currently in the VLAN, which fill the "addportlist"
                        // table.
                        SwitchWithPort[] swport = NetworkUtility.GetPortsByVlan(devicevlan);
                        serializerData.Add("addportlist", InitAddPortTableView(swport));
                        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], devicevlan.Name, "javascript:return void(0);"));
                    }
                    break;
            }

            // The full port list always comes from the default switch, whatever the action; with
            // no switch it is empty.
            PortDetail[] ports = GetAllPort(); 
            serializerData.Add("portlist", InitPortTableView(ports));
        }
        else
        {
            // On submit no form data is built; "add" leaves the table empty and only the re-submit
            // branch of "edit" adds keys.
            Execute(serializerData);
        }

        Response.Write(Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Execute the request
    /// </summary>
    private void Execute(Hashtable serializerData)
    {
        // Any other action does nothing, so the response carries an empty object.
        if ("add".Equals(Request["action"]))
        {
            AddVlan();
        }
        else if ("edit".Equals(Request["action"]))
        {
            EditVlan(serializerData);
        }
    }

    /// <summary>
    /// add vlan
    /// </summary>
    private void AddVlan()
    {
        // Name, description and VLAN number come straight from the posted form. int.Parse throws
        // when "idvlan" is missing or not an integer, before anything reaches the manager.
        DeviceVlan vlan = new DeviceVlan();
        vlan.Name = Request["name"];
        vlan.Description = Request["description"];
        vlan.VlanId = int.Parse(Request["idvlan"]);
        // This is the switch id sent back by the form; for a new VLAN outside a switch detail page
        // the form data carried the string form of Guid.Empty.
        Guid switchDeviceId = TALTANORUtility.StringToGuid(Request["switchId"]);
        List<DevicePort> portGroup = GetPortList();
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        nwm.CreateVLAN(vlan, portGroup.ToArray(), switchDeviceId);
    }

    /// <summary>
    /// edit vlan
    /// </summary>
    private void EditVlan(Hashtable serializerData)
    {
        // The first submit saves the changes. A request carrying "reSubmit" instead asks the
        // manager for the port differences for the selected ports and returns them for display
        // without saving.
        if (string.IsNullOrEmpty(Request["reSubmit"]))
        {
            Guid vlanid = TALTANORUtility.StringToGuid(Request["vlanid"]);
            // Loads the stored VLAN and overwrites only its name, description and VLAN number, so
            // its other properties keep their stored values.
            DeviceVlan vlan = GetVlanByID(vlanid);
            vlan.Name = Request["name"];
            vlan.Description = Request["description"];
            vlan.VlanId = int.Parse(Request["idvlan"]);
            List<DevicePort> portGroup = GetPortList();
            INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
            // Unlike CreateVLAN in AddVlan, the update passes Guid.Empty as the switch id.
            nwm.UpdateVLAN(vlan, portGroup.ToArray(), Guid.Empty);
        }
        else
        {
            INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
            // The result is looked up by the keys "apply" and "delete", each mapping a device to
            // its ports; GetAddvlanListBox builds one list box per key.
            Dictionary<string, Dictionary<NetworkDevice, PortDetail[]>> port_vlan_map = nwm.GetDifferencePortInfo(TALTANORUtility.StringToGuid(Request["vlanid"]), TALTANORUtility.StringToGuidArray(Request["selected"]));
            serializerData.Add("editaddvlanlistbox", GetAddvlanListBox(port_vlan_map, "apply"));
            serializerData.Add("editrevlanlistbox", GetAddvlanListBox(port_vlan_map, "delete"));
        }
    }

    /// <summary>
    /// add switch to switch combo box
    /// </summary>
    private void AddSwitchCombBox(Hashtable serializerData)
    {
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // Only general switches and switch blades are offered.
        NetworkDeviceType[] types = { NetworkDeviceType.GeneralSwitch, NetworkDeviceType.SwitchBlade };
        NetworkDevice[] network = nwm.EnumerateManagedNetworkDeviceByType(types);
        Guid paraswitchid = TALTANORUtility.StringToGuid(Request["switchid"]);
        // The default is chosen in this order: a non-empty switch id from the request, else the
        // first managed switch returned, else Guid.Empty. Example: with no request id and switches
        // S1 and S2 returned, S1 becomes the default.
        if (paraswitchid != Guid.Empty)
        {
            defaultSwitchId = paraswitchid;
        }
        else if (network.Length > 0)
        {
            defaultSwitchId = network[0].Identifier;
        }
        else
        {
            defaultSwitchId = Guid.Empty;
        }
        serializerData.Add("switchcombobox", CreateSwitchSelectCombBox(serializerData, network, defaultSwitchId));
    }

    /// <summary>
    /// get ports to assign
    /// </summary>
    private List<DevicePort> GetPortList()
    {
        // "selected" carries the ids of the ticked port rows, and each is looked up again, so the
        // returned DevicePort objects come from the manager rather than from the request.
        Guid[] selectedPorts = TALTANORUtility.StringToGuidArray(Request["selected"]);
        List<DevicePort> ret = new List<DevicePort>();

        List<Guid> tagPorts = null;
        // Without a "tag_checkbox" value, tagPorts stays null and every selected port is marked
        // untagged.
        if (Request["tag_checkbox"] != null)
        {
            Guid[] tags = TALTANORUtility.StringToGuidArray(Request["tag_checkbox"]);
            tagPorts = new List<Guid>(tags);
        }

        foreach (Guid id in selectedPorts)
        {
            DevicePort devicePort = GetPortById(id);
            // Ports whose lookup yields null are skipped.
            if (devicePort != null)
            {
                // A port is tagged only when it is selected and its tag checkbox value, which is
                // the port identifier, was also posted. Example: selected {A, B} with tag checkbox
                // {B, C} gives A untagged and B tagged, while C is ignored.
                if (tagPorts != null && tagPorts.Contains(id))
                {
                    devicePort.TagType = true;
                }
                else
                {
                    devicePort.TagType = false;
                }
                ret.Add(devicePort);
            }
        }
        return ret;
    }

    /// <summary>
    /// Get DevicePort through port id
    /// </summary>
    /// <param name="portId"></param>
    /// <returns></returns>
    private DevicePort GetPortById(Guid portId)
    {
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // Returns only the DevicePort part of the port detail.
        return nwm.QueryPortDetail(portId).DevicePort;
    }

    /// <summary>
    /// create switch select combobox
    /// </summary>
    private TALTANORMenu CreateSwitchSelectCombBox(Hashtable serializerData, NetworkDevice[] network, Guid defaultSwitchId)
    {
        TALTANORMenu box = new TALTANORMenu();
        box.id = "selectswitchcombobox";

        foreach (NetworkDevice nwd in network)
        {
            // The type filter is applied again here, so only switch blades and general switches
            // become items.
            if (nwd.Type == NetworkDeviceType.SwitchBlade || nwd.Type == NetworkDeviceType.GeneralSwitch)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = nwd.Name;
                // Action and id hold the identifier as 32 hex digits without hyphens.
                item.action = nwd.Identifier.ToString("N");
                item.id = nwd.Identifier.ToString("N");
                // The matching item is preselected and its device stored in nwDevice for the later
                // type decisions.
                if (nwd.Identifier == defaultSwitchId)
                {
                    item.selected = true;
                    this.nwDevice = nwd;
                }
                box.Add(item);
            }
        }
        return box;
    }

    /// <summary>
    /// get the port according to the switch id selected
    /// </summary>
    private PortDetail[] GetAllPort()
    {
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        PortDetail[] portdetail = new PortDetail[] { };
        if (Guid.Empty != defaultSwitchId)
        {
            portdetail = nwm.EnumeratePortDetailByNetworkDeviceId(defaultSwitchId);
        }
        return portdetail;
    }

    /// <summary>
    /// Create PortList table modle
    /// </summary>
    /// <param name="portGroup"></param>
    /// <returns></returns>
    private TALTANORTableView InitAddPortTableView(SwitchWithPort[] portGroup)
    {
        TALTANORTableView tableview = new TALTANORTableView();

        // On a switch detail page a four-column model lists port, link, MAC and tag. Elsewhere a
        // five-column model puts the switch name first. Rows are not sorted, so they keep the
        // order of portGroup.
        if (Request["page"] == "switchdetail")
        {
            //table
            PortTableModelByVlanAndSwitch portTableModel = new PortTableModelByVlanAndSwitch(4);
            //RowId, after sorting
            portTableModel.SetObjects(portGroup, RowId(portGroup));
            tableview = TALTANORUtility.CreateTALTANORTableView(portTableModel);
        }
        else 
        {
            //table
            PortTableModelByVlan portTableModel = new PortTableModelByVlan(5);
            //RowId, after sorting
            portTableModel.SetObjects(portGroup, RowId(portGroup));
            tableview = TALTANORUtility.CreateTALTANORTableView(portTableModel);
        }
        return tableview;
    }

    /// <summary>
    /// Create PortList table modle
    /// </summary>
    /// <param name="portGroup"></param>
    /// <returns></returns>
    private TALTANORTableView InitPortTableView(PortDetail[] portGroup)
    {
        PortTableModel portTableModel = null;
        // A general switch, or no matched device, gets four columns including the tag checkbox.
        // Other device types get three, which leaves out the tag column built as case 3 in
        // PortTableModel.
        if (nwDevice == null || (nwDevice != null && NetworkDeviceType.GeneralSwitch == nwDevice.Type)) 
        { 
            portTableModel = new PortTableModel(4);
        }
        else 
        { 
            portTableModel = new PortTableModel(3);
        }
        //RowId, after sorting
        portTableModel.SetObjects(portGroup, RowId(portGroup));
        // Row ids are set together with the objects before sorting on the port name column, so
        // each row keeps its port identifier.
        portTableModel.Sort(0, true);
        return TALTANORUtility.CreateTALTANORTableView(portTableModel);
    }

    /// <summary>
    /// calculate the rowId
    /// </summary>
    private string[] RowId(SwitchWithPort[] ports)
    {
        // Row ids use the port identifier in the default hyphenated form, one per port in array
        // order. The two overloads differ only in reaching the DevicePort through a SwitchWithPort
        // or directly.
        string[] id = new string[ports.Length];

        for (int i = 0; i < ports.Length; i++)
        {
            id[i] = ports[i].Port.DevicePort.Identifier.ToString();
        }

        return id;
    }

    /// <summary>
    /// calculate the rowId
    /// </summary>
    private string[] RowId(PortDetail[] ports)
    {
        string[] id = new string[ports.Length];

        for (int i = 0; i < ports.Length; i++)
        {
            id[i] = ports[i].DevicePort.Identifier.ToString();
        }

        return id;
    }

    /// <summary>
    /// get vlan object with id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private DeviceVlan GetVlanByID(Guid id)
    {
        // A null from QueryVLAN is logged and turned into a TALTANORWebException carrying the
        // not-found message, so callers never receive null.
        DeviceVlan vlan = null;
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        vlan = nwm.QueryVLAN(id);
        if (vlan == null)
        {
            logger.Error("Can not get the specified vlan." + Request["id"]);
            throw new TALTANORWebException(Resources.Messages.Msg_Error_NoExsit);
        }
        return vlan;
    }

    /// <summary>
    /// editaddvlanlistbox or	editrevlanlistbox
    /// </summary>
    /// <param name="differencePortInfo"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    private TALTANORMenu GetAddvlanListBox(Dictionary<string, Dictionary<NetworkDevice, PortDetail[]>> differencePortInfo,string key)
    {
        TALTANORMenu box = new TALTANORMenu();
        box.id = key;
        box.name = key;

        // Example: {"apply": {SW1: [p1, p2]}} with key "apply" gives one option group named SW1
        // holding p1 and p2. A null or empty map gives a single "None" entry. A non-empty map
        // whose entry for the key is null or empty gives a box with no items.
        if (differencePortInfo != null && differencePortInfo.Count > 0)
        {
            Dictionary<NetworkDevice, PortDetail[]> items = differencePortInfo[key];
            if (items != null && items.Count > 0)
            {
                foreach (NetworkDevice tmp in items.Keys)
                {
                    TALTANORMenuItem switchgroup = new TALTANORMenuItem();
                    switchgroup.name = tmp.Name;
                    switchgroup.id = tmp.Name;
                    // Each device becomes an option group, and its ports are added as children
                    // named by port name.
                    switchgroup.menuItemType = "OptGroup";

                    PortDetail[] ports = items[tmp];
                    for (int i = 0; i < ports.Length; i++)
                    {
                        TALTANORMenuItem item = new TALTANORMenuItem();
                        item.name = ports[i].DevicePort.Name;
                        item.id = ports[i].DevicePort.Name;
                        switchgroup.Add(item);
                    }
                    box.Add(switchgroup);
                }
                return box;
            }
        }
        else
        {
            TALTANORMenuItem switchgroup = new TALTANORMenuItem();
            switchgroup.name = Resources.Messages.Text_None;
            switchgroup.id = Resources.Messages.Text_None;
            box.Add(switchgroup);
        }
        return box;
    }

    /// <summary>
    /// PortTableModel
    /// </summary>
    private class PortTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnCount"></param>
        public PortTableModel(int columnCount) : base(columnCount) { }

        /// <summary>
        /// PortDetail obj -> TALTANORTableCell
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            PortDetail portDetail = obj as PortDetail;
            switch (column)
            {
                case 0://name
                    // A port detail without a DevicePort shows the none symbol; in this model the
                    // sort value always equals the displayed text.
                    if (portDetail.DevicePort != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(portDetail.DevicePort.Name);
                    }
                    else 
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 1://link
                    // A managed machine with a known NIC location shows its name and NIC, for
                    // example "host1 - NIC 2". A managed machine without one shows its name only,
                    // and anything else shows blank.
                    if (portDetail.Machine != null && ManagedStatus.Managed.Equals(portDetail.Machine.ManagedStatus)
                        && portDetail.Parts != null && portDetail.Parts.Location != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Format("{0} - NIC {1}", portDetail.Machine.Name, portDetail.Parts.Location));
                    }
                    else if (portDetail.Machine != null && ManagedStatus.Managed.Equals(portDetail.Machine.ManagedStatus))
                    {
                        cell = TALTANORTableCell.CreateTextCell(portDetail.Machine.Name);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 2://mac
                    cell = NetworkUtility.CreateMacAddressCell(portDetail);
                    cell.SetSortValue(cell.text);
                    break;
                case 3://tag
                    // The checkbox posts as "tag_checkbox" with the port identifier as its value,
                    // which GetPortList reads back to set TagType. Its id appends the current tag
                    // state to the identifier, ending in "True" or "False". This column sets no
                    // sort value.
                    if (portDetail.DevicePort != null)
                    {
                        cell = new TALTANORTableCell();
                        cell.type = "checkBox";
                        cell.selected = portDetail.DevicePort.TagType;
                        cell.css = "center";
                        cell.name = "tag_checkbox";
                        cell.id = portDetail.DevicePort.Identifier + portDetail.DevicePort.TagType.ToString();
                        cell.value = portDetail.DevicePort.Identifier.ToString();
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                        cell.css = "center";
                    }
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// PortTableModelByVlanAndSwitch
    /// </summary>
    private class PortTableModelByVlanAndSwitch : TALTANORTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnCount"></param>
        public PortTableModelByVlanAndSwitch(int columnCount) : base(columnCount) { }

        /// <summary>
        /// SwitchWithPort obj -> TALTANORTableCell
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            SwitchWithPort swPort = obj as SwitchWithPort;
            switch (column)
            {
                case 0://name
                    // Follows the switch-detail layout of port name, linked machine and NIC, MAC
                    // and tag; the first three columns sort on their text.
                    if (swPort.Port != null && swPort.Port.DevicePort != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(swPort.Port.DevicePort.Name);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 1://link
                    cell = NetworkUtility.CreateConnMachineAndNICCell(swPort, false);
                    cell.SetSortValue(cell.text);
                    break;
                case 2://mac
                    cell = NetworkUtility.CreateMacAddressCell(swPort.Port);
                    cell.SetSortValue(cell.text);
                    break;
                case 3://tag
                    cell = NetworkUtility.CreateTagCell(swPort);
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// PortTableModelByVlan
    /// </summary>
    private class PortTableModelByVlan : TALTANORTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnCount"></param>
        public PortTableModelByVlan(int columnCount) : base(columnCount) { }

        /// <summary>
        /// SwitchWithPort obj -> TALTANORTableCell
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            SwitchWithPort swPort = obj as SwitchWithPort;
            switch (column)
            {
                case 0://name
                    // Five-column layout starting with the switch name; the cell id carries the
                    // switch identifier as 32 hex digits. No column in this model sets a sort
                    // value.
                    if (swPort.SwitchNetworkDevice != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(swPort.SwitchNetworkDevice.Name);
                        cell.id = swPort.SwitchNetworkDevice.Identifier.ToString("N");
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                    }
                    break;

                case 1://port
                    if (swPort.Port != null && swPort.Port.DevicePort != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(swPort.Port.DevicePort.Name);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                    }
                    break;

                case 2://link
                    cell = NetworkUtility.CreateConnMachineAndNICCell(swPort, false);
                    break;

                case 3://mac
                    cell = NetworkUtility.CreateMacAddressCell(swPort.Port);
                    break;

                case 4://tag
                    cell = NetworkUtility.CreateTagCell(swPort);
                    break;
            }
            return cell;
        }
    }

}
