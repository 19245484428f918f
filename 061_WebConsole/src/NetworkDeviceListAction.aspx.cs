/*
 * Serves the network resource page as JSON. Page_Load picks one step by the "action" parameter.
 * "show" builds the network table, the used-VLAN table and the virtual tenant network table, and
 * adds a flag telling whether VTN support exists. The two delete actions remove the selected items
 * and rebuild only their own table, while the two collect actions only start a collection and
 * return an empty object. Each table is also saved under its own name ("networktable",
 * "vlanlisttable", "VTNtable"). Three nested table models turn NetworkSetting, VlanSetting and
 * VirtualTenantNetwork objects into cells.
 */
using ZenvoNor;
using ZenvoNor.Model;
using log4net;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;

public class Resource_Network_Action_NetworkDeviceListAction : TALTANORPage, IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_NetworkDeviceListAction).Name);
    /// <summary>
    /// Collects the JSON members for one request; it starts empty, so an action that adds nothing
    /// writes an empty object.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    /// <summary>
    /// Each VlanSetting becomes one parent row with one child row per UsedVlanInfo; a setting with
    /// no usage info still gets a parent row with no children.
    /// </summary>
    private void CreateVlanTableRow(VlanSetting[] vlanSettingArray, TALTANORTableModel tableModel)
    {
        if ((vlanSettingArray != null) && (vlanSettingArray.Length > 0))
        {
            foreach (VlanSetting setting in vlanSettingArray)
            {
                List<TALTANORTableRow> list = new List<TALTANORTableRow>();
                UsedVlanInfo[] usedVlanInfo = setting.UsedVlanInfo?.ToArray();
                if ((usedVlanInfo != null) && (usedVlanInfo.Length > 0))
                {
                    foreach (UsedVlanInfo info in usedVlanInfo)
                    {
                        TALTANORTableRow item = this.CreateVlanRow(info);
                        list.Add(item);
                    }
                }
                // The row id is a fresh GUID, so parent row ids change on every request and cannot
                // be matched to a VLAN across loads.
                tableModel.AddRow(setting, TALTANORUtility.GuidToString(Guid.NewGuid()), false, list.ToArray());
            }
        }
    }

    private TALTANORTableRow CreateVlanRow(UsedVlanInfo usedVlanInfo)
    {
        TALTANORTableCell checkBoxCell = new TALTANORTableCell();
        TALTANORTableCell vlanNameCell = TALTANORTableCell.CreateTextCell(usedVlanInfo.VlanName);
        // Examples: device "sw1" with port "p2" gives "sw1 - p2", device "sw1" with no port gives
        // "sw1", and no device gives empty text even when a port is set.
        string text = "";
        if (!string.IsNullOrEmpty(usedVlanInfo.DeviceName))
        {
            if (!string.IsNullOrEmpty(usedVlanInfo.PortName))
            {
                text = usedVlanInfo.DeviceName + " - " + usedVlanInfo.PortName;
            }
            else
            {
                text = usedVlanInfo.DeviceName;
            }
        }
        TALTANORTableCell deviceCell = TALTANORTableCell.CreateTextCell(text);
        TALTANORTableCell[] cells = new TALTANORTableCell[] { checkBoxCell, vlanNameCell, deviceCell };
        // Three cells to match the three columns of VlanListTableModel; the first is left empty,
        // under the parent's VLAN id column.
        return new TALTANORTableRow(3) { cells = cells };
    }

    private WebConsole.Serialize.TALTANORTableView CreateNetworkTableView()
    {
        INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        NetworkSetting[] networkList = networkDeviceManager.EnumerateNetworkSetting();
        WebConsole.Serialize.TALTANORTableView view = this.InitNetworkInfoTable(networkList);
        // Saved under "networktable", while the JSON member is named "networklisttable".
        TALTANORUtility.SaveDetailTableView(view, "networktable");
        return view;
    }

    private void DeleteNetwork()
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // The "selected" parameter is turned into GUIDs; nothing is deleted when the result is
        // null or empty.
        Guid[] nwSelected = TALTANORUtility.StringToGuidArray(Request["selected"]);
        if ((nwSelected != null) && (nwSelected.Length > 0))
        {
            manager.DeleteNetwork(nwSelected);
        }
    }

    private void DeleteVTN()
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Guid[] vTNSelected = TALTANORUtility.StringToGuidArray(Request["selected"]);
        if ((vTNSelected != null) && (vTNSelected.Length > 0))
        {
            // Only tenant-network nodes are deleted, as NetworkNodeType.TenantNetwork tells the
            // manager.
            manager.DeleteVirtualTenantNetwork(vTNSelected, NetworkNodeType.TenantNetwork);
        }
    }

    private string[] GetRowIds(VirtualTenantNetwork[] Datas)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < Datas.Length; i++)
        {
            // Row ids use the "N" format (32 hex digits, no hyphens).
            list.Add(Datas[i].Identifier.ToString("N"));
        }
        return list.ToArray();
    }

    private void initNetworkTable(Hashtable serializerData)
    {
        WebConsole.Serialize.TALTANORTableView view = this.CreateNetworkTableView();
        serializerData.Add("networkpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("networkListDisplayCountCombBox", Request["maxRow"], "Resource", "Network.NetworkDeviceList.PageSizes"));
        serializerData.Add("networklisttable", view);
    }

    private WebConsole.Serialize.TALTANORTableView InitNetworkInfoTable(NetworkSetting[] networkArray)
    {
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Network.NetworkDeviceList.PageSizes");
        // Seven columns, matching cases 0 to 6 of NetworkTableModel.ConvertToCell; the "id"
        // parameter becomes the parentId placed in each row link.
        TALTANORTableModel tableModel = new NetworkTableModel(7, Request["id"]);
        tableModel.SetObjects(networkArray, this.SetNetworkRowId(networkArray));
        return TALTANORUtility.CreateTALTANORTableView(tableModel, currentPageSize);
    }

    /// <summary>
    /// The page-size combo box, the view and the saved copy all use the
    /// "Network.UsedVTNInformation.PageSizes" setting and the "VTNtable" name.
    /// </summary>
    private void InitVTNListTable()
    {
        serializerData.Add("vtnlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("vtnListDisplayCountCombBox", Request["maxRow"], "Resource", "Network.UsedVTNInformation.PageSizes"));
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        VirtualTenantNetwork[] vTNList = manager.EnumerateVirtualTenantNetwork();
        // Two columns: name link and destination host name.
        TALTANORTableModel tableModel = new VTNListTableModel(2, Request["id"]);
        tableModel.SetObjects(vTNList, this.GetRowIds(vTNList));
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Network.UsedVTNInformation.PageSizes");
        WebConsole.Serialize.TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(tableModel, currentPageSize);
        TALTANORUtility.SaveDetailTableView(view, "VTNtable");
        serializerData.Add("vtnlisttable", view);
    }

    private void initVlanListTalbe()
    {
        serializerData.Add("vlanlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("vlanListDisplayCountCombBox", Request["maxRow"], "Resource", "Network.UsedVLANInformation.PageSizes"));
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        VlanSetting[] vlanList = manager.EnumerateUsedVlanInfo();
        // Sorting by VLAN id before rows are added fixes the parent row order, because
        // CreateVlanTableRow adds rows in array order.
        Array.Sort<VlanSetting>(vlanList, new Comparison<VlanSetting>(TALTANORComparison.CompareVlanSettingByVlanId));
        TALTANORTableModel tableModel = new VlanListTableModel(3);
        this.CreateVlanTableRow(vlanList, tableModel);
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Network.UsedVLANInformation.PageSizes");
        WebConsole.Serialize.TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(tableModel, currentPageSize);
        TALTANORUtility.SaveDetailTableView(view, "vlanlisttable");
        serializerData.Add("vlanlisttable", view);
    }

    /// <summary>
    /// The selected string read here is not used; the delete methods read Request["selected"] again
    /// themselves.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        string selected = Request["selected"];
        switch (action)
        {
            // The tables are built in order: network list, VLAN list, then the VTN existence flag
            // and the VTN list.
            case "show":
                this.serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                this.initNetworkTable(this.serializerData);
                this.initVlanListTalbe();
                this.serializerData.Add("isvtnexist", NetworkUtility.IsPFCExist());
                this.InitVTNListTable();
                break;

            // After the delete the network table is rebuilt, so the response shows the remaining
            // networks.
            case "deleteNetwork":
                this.DeleteNetwork();
                this.initNetworkTable(this.serializerData);
                break;

            // The action name itself is passed to CollectNetworkDevice, so the switch and load
            // balancer cases differ only by that string.
            case "collectswitch":
                NetworkUtility.CollectNetworkDevice(action);
                break;

            case "collectloadbalancer":
                NetworkUtility.CollectNetworkDevice(action);
                break;

            case "deleteVTN":
                this.DeleteVTN();
                this.InitVTNListTable();
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(this.serializerData));
    }

    private static string EncodeForScriptUrl(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    private string[] SetNetworkRowId(NetworkSetting[] networkList)
    {
        string[] rowIds = new string[networkList.Length];
        for (int i = 0; i < networkList.Length; i++)
        {
            // Row ids come from the wrapped Network's identifier via GuidToString, in the same
            // order as networkList.
            rowIds[i] = TALTANORUtility.GuidToString(networkList[i].Network.Identifier);
        }
        return rowIds;
    }

    public Resource_Network_Action_NetworkDeviceListAction()
    {
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax) this.Context.ApplicationInstance); }
    }

    protected DefaultProfile Profile
    {
        get { return ((DefaultProfile) this.Context.Profile); }
    }

    /// <summary>
    /// Columns: 0 detail link, 1 VLAN ids, 2 IPv4 range, 3 IPv6 range, 4 resource pool type, 5
    /// tenant or server group, 6 edit icon.
    /// </summary>
    private class NetworkTableModel : TALTANORTableModel
    {
        // Fields
        private string parentId;

        // Methods
        public NetworkTableModel(int columnCount, string parentId) : base(columnCount)
        {
            this.parentId = EncodeForScriptUrl(parentId);
        }

        /// <summary>
        /// Picks the pool for the requested IP version and shows its range. The same ipSortValue
        /// list is filled by MakeIPRangeCell and becomes the sort value. With null, empty or more
        /// than two pools, the result is a blank cell whose sort value is an empty list.
        /// </summary>
        private WebConsole.Serialize.TALTANORTableCell CreateIPRangeCell(IpAddressPool[] IpAddressPools, IpVersionType IPVersion)
        {
            WebConsole.Serialize.TALTANORTableCell tableCell = new WebConsole.Serialize.TALTANORTableCell();
            List<IPAddress> ipSortValue = new List<IPAddress>();
            if ((IpAddressPools != null) && (IpAddressPools.Length > 0))
            {
                switch (IpAddressPools.Length)
                {
                    case 1:
                        // With one pool of the other version, the cell is empty text.
                        if (IPVersion.Equals(IpAddressPools[0].IpVersion))
                        {
                            tableCell = this.MakeIPRangeCell(IpAddressPools[0], ipSortValue);
                        }
                        else
                        {
                            tableCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        break;

                    // With two pools, the first is used when it matches IPVersion, otherwise the
                    // second is taken without checking its version.
                    case 2:
                        if (IPVersion.Equals(IpAddressPools[0].IpVersion))
                        {
                            tableCell = this.MakeIPRangeCell(IpAddressPools[0], ipSortValue);
                        }
                        else
                        {
                            tableCell = this.MakeIPRangeCell(IpAddressPools[1], ipSortValue);
                        }
                        break;
                }
            }
            tableCell.SetSortValue(ipSortValue);
            return tableCell;
        }

        /// <summary>
        /// Comparison for VLAN definitions: nulls sort before non-null ones; when both are private
        /// VLANs, ties on PrimaryId are broken by SecondaryId; all other pairs compare by PrimaryId
        /// only. Example: private (100,5) comes before private (100,7), and both come before 200.
        /// </summary>
        public static int CompareVlanId(VlanDefinition x, VlanDefinition y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            if ((x.Type == VlanType.Private) && (y.Type == VlanType.Private))
            {
                if (x.PrimaryId.CompareTo(y.PrimaryId) == 0)
                {
                    return x.SecondaryId.CompareTo(y.SecondaryId);
                }
                return x.PrimaryId.CompareTo(y.PrimaryId);
            }
            return x.PrimaryId.CompareTo(y.PrimaryId);
        }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell cell = null;
            NetworkSetting network = obj as NetworkSetting;
            // Any object that is not a NetworkSetting with a Network yields a null cell for every
            // column.
            if ((network != null) && (network.Network != null))
            {
                // nwId goes into both script links in columns 0 and 6 as-is, while parentId was
                // encoded in the constructor.
                string nwId = WebConsole.Web.Util.TALTANORUtility.GuidToString(network.Network.Identifier);
                switch (column)
                {
                    case 0:
                    {
                        string url = "javascript:openSettingView('Resource/Network/NetworkDetail.aspx', 'Resource/Network/Action/NetworkDetailAction.aspx', { parameters : { action : 'show', id : '" + nwId + "', parentId :'" + this.parentId + "' }, actionParameters : { action : 'show', id : '" + nwId + "', parentId : '" + this.parentId + "' } });";
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateLinkCell(network.Network.Name, url);
                        cell.SetSortValue(cell.text);
                        break;
                    }
                    case 1:
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(this.GetVlanIds(network));
                        break;

                    case 2:
                        // Columns 2 and 3 both get the same pool list and differ only in the IP
                        // version they ask for.
                        cell = this.CreateIPRangeCell(network.IpAddressPools?.ToArray(), IpVersionType.IPv4);
                        break;

                    case 3:
                        cell = this.CreateIPRangeCell(network.IpAddressPools?.ToArray(), IpVersionType.IPv6);
                        break;

                    case 4:
                    {
                        string networkText = WebConsole.Web.Util.TALTANORUtility.ResourcePoolTypeToString(network.Network.ResourcePoolType);
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(networkText, networkText);
                        cell.SetSortValue(networkText);
                        break;
                    }
                    // Shows which tenant or server group uses the network. A gray raw tenant id
                    // means a tenant id is set but no matching server group was found.
                    case 5:
                    {
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell("");
                        string id = network.Network.TenantId;
                        ServerGroup group = null;
                        // The server group is looked up only for Dedicated pools; for other pool
                        // types a set tenant id is always shown in gray.
                        if (network.Network.ResourcePoolType.Equals(ResourcePoolType.Dedicated))
                        {
                            ServerGroup[] groups = WebConsole.Web.Util.MachineProfileUtility.GetAvailableGroup();
                            group = WebConsole.Web.Util.MachineProfileUtility.GetServerGroupByTenantId(id, groups);
                        }
                        // Example: a Dedicated pool with tenant id "t1" and no matching group
                        // shows gray "t1"; with a matching group it shows the group name; with no
                        // tenant id and no group it is empty.
                        if (!string.IsNullOrEmpty(id) && (group == null))
                        {
                            cell.text = id;
                            cell.css = "gray";
                        }
                        else
                        {
                            cell.text = (group == null) ? "" : group.Name;
                        }
                        cell.SetSortValue(cell.text);
                        break;
                    }
                    case 6:
                    {
                        string param = "javascript:openSettingView('Resource/Network/NetworkSetting.aspx', 'Resource/Network/Action/NetworkSettingAction.aspx', { parameters : { action : 'edit', id : '" + nwId + "', parentId : '" + this.parentId + "', from : 'List' }, actionParameters : { action : 'edit', id : '" + nwId + "', parentId : '" + this.parentId + "' , from : 'List' } });";
                        cell = TALTANORTableCell.CreateImageLinkCell("", param, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                        cell.css = "center";
                        break;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Turns one VLAN definition into display text: a PrimaryId of zero or less gives ""; a
        /// private VLAN gives "(primary,secondary)"; a general switch or switch blade gives
        /// "(primary)"; any other switch type gives the bare number. Example: private 100/5 gives
        /// "(100,5)", a general switch with 30 gives "(30)".
        /// </summary>
        private string GetVlanId(VlanDefinition vlan)
        {
            if (vlan.PrimaryId <= 0)
            {
                return "";
            }
            if (vlan.Type == VlanType.Private)
            {
                return string.Format("({0},{1})", vlan.PrimaryId, vlan.SecondaryId);
            }
            if ((vlan.SwitchType == NetworkDeviceType.GeneralSwitch) || (vlan.SwitchType == NetworkDeviceType.SwitchBlade))
            {
                return string.Format("({0})", vlan.PrimaryId);
            }
            if (vlan.PrimaryId != 0)
            {
                return vlan.PrimaryId.ToString();
            }
            return "";
        }

        /// <summary>
        /// Joins the VLAN texts with commas, dropping duplicates and empty entries.
        /// </summary>
        private string GetVlanIds(NetworkSetting network)
        {
            string text = "";
            List<string> list = new List<string>();
            if (network.VlanDefinitions != null)
            {
                Array.Sort<VlanDefinition>(network.VlanDefinitions?.ToArray(), new Comparison<VlanDefinition>(Resource_Network_Action_NetworkDeviceListAction.NetworkTableModel.CompareVlanId));
                foreach (VlanDefinition definition in network.VlanDefinitions)
                {
                    string item = this.GetVlanId(definition);
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
            }
            // Each id is prefixed with a comma, so the text starts with one that the final Trim
            // removes. Example: "(10)", "20", "(10)" gives ",(10),20", returned as "(10),20".
            foreach (string vlanId in list)
            {
                if (!vlanId.Equals(""))
                {
                    text = text + "," + vlanId;
                }
            }
            return text.Trim(new char[] { ',' });
        }

        private WebConsole.Serialize.TALTANORTableCell MakeIPRangeCell(IpAddressPool IpAddressPools, List<IPAddress> ipSortValue)
        {
            WebConsole.Serialize.TALTANORTableCell tableCell = new WebConsole.Serialize.TALTANORTableCell();
            string text = string.Empty;
            IpAddressRange[] ipAddressRanges = IpAddressPools.IpAddressRanges?.ToArray();
            for (int i = 0; i < ipAddressRanges.Length; i++)
            {
                IpAddressRange range = ipAddressRanges[i];
                // Type is tested as flags, so a range with either bit set qualifies, whatever
                // other bits it has.
                if (((range.Type & IpAddressRangeType.Enable) == IpAddressRangeType.Enable) || ((range.Type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring))
                {
                    // The loop stops at the first qualifying range even when its start is null,
                    // leaving the text empty; later ranges are not tried.
                    if (range.StartAddress == null)
                    {
                        break;
                    }
                    text = range.StartAddress.ToString();
                    ipSortValue.Add(range.StartAddress);
                    if (range.EndAddress == null)
                    {
                        break;
                    }
                    text = text + " - " + range.EndAddress.ToString();
                    ipSortValue.Add(range.EndAddress);
                    break;
                }
            }
            tableCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(text);
            // The title repeats the text, so a range too long for the column can still be read as
            // a tooltip.
            tableCell.title = text;
            return tableCell;
        }
    }

    /// <summary>
    /// Three columns. Parent rows fill only column 0 with the VLAN id; the VLAN name and device
    /// appear in the child rows from CreateVlanRow.
    /// </summary>
    private class VlanListTableModel : TALTANORTableModel
    {
        // Methods
        public VlanListTableModel(int columnCount) : base(columnCount)
        {
        }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell tableCell = null;
            VlanSetting vlanSetting = obj as VlanSetting;
            switch (column)
            {
                case 0:
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(vlanSetting == null ? string.Empty : vlanSetting.VlanId.ToString());
                    break;

                case 1:
                    // Columns 1 and 2 stay blank in the parent row so that its child rows carry
                    // the VLAN name and device text.
                    tableCell = new WebConsole.Serialize.TALTANORTableCell();
                    break;

                case 2:
                    tableCell = new WebConsole.Serialize.TALTANORTableCell();
                    break;
            }
            return tableCell;
        }
    }

    /// <summary>
    /// Two columns: column 0 links to the VTN detail page, column 1 shows the destination manager's
    /// host name, or empty text when there is none.
    /// </summary>
    private class VTNListTableModel : TALTANORTableModel
    {
        // Fields
        private string parentId;

        // Methods
        public VTNListTableModel(int columnCount, string parentId) : base(columnCount)
        {
            this.parentId = EncodeForScriptUrl(parentId);
        }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell tableCell = null;
            VirtualTenantNetwork vTN = obj as VirtualTenantNetwork;
            switch (column)
            {
                case 0:
                {
                    // The VTN identifier is concatenated with default Guid formatting (with
                    // hyphens), unlike the "N" form used for its row id.
                    string url = "javascript:openSettingView('Resource/Network/VTNDetail.aspx', 'Resource/Network/Action/VTNDetailAction.aspx', { parameters : { action : 'show', id : '" + vTN.Identifier + "', parentId :'" + this.parentId + "' }, actionParameters : { action : 'show', id : '" + vTN.Identifier + "', parentId : '" + this.parentId + "' } });";
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateLinkCell(vTN == null ? string.Empty : vTN.Name, url);
                    tableCell.SetSortValue(vTN == null ? string.Empty : vTN.Name);
                    break;
                }
                case 1:
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell((vTN == null) || (vTN.DestinationManager == null) ? string.Empty : vTN.DestinationManager.HostName);
                    tableCell.SetSortValue((vTN == null) || (vTN.DestinationManager == null) ? string.Empty : vTN.DestinationManager.HostName);
                    break;
            }
            return tableCell;
        }
    }
}
