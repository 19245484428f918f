/*
 * Returns the details of one virtual tenant network as JSON, looked up from the "id" request
 * parameter. For "show" it builds a two-row summary and three nested tables (bridges, routers and
 * external nodes), each with a page-size combo box. In those tables, parent rows describe each
 * element and child rows list its ports or port-to-VLAN entries. For "deleteBridge" and
 * "deleteRouter" it deletes the selected identifiers through the device manager and returns only
 * the matching table. Each table model fills parent-row cells by column index while the Create*Row
 * helpers fill child cells, so both sides must agree on the column count and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole.Serialize;
using System.Collections;
using WebConsole.Business;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using ZenvoNor;
using ASP;

public partial class Resource_Network_Action_VTNDetailAction : TALTANORPage
{
    /// <summary>
    /// Renders the tenant network as label/value rows: its name and the host name of its
    /// destination manager, with empty text when either object is missing.
    /// </summary>
    private class TenantNetworkTableModel : TALTANORObjectTableModel
    {
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            VirtualTenantNetwork TenantNetwork = obj as VirtualTenantNetwork;
            TALTANORPage page = new TALTANORPage();
            TALTANORTableRow row1 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, TenantNetwork != null ? TenantNetwork.Name : "");
            TALTANORTableRow row3 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DestinationAssignment, TenantNetwork != null && TenantNetwork.DestinationManager != null ? TenantNetwork.DestinationManager.HostName : "");
            return new TALTANORTableRow[] { row1, row3 };
        }
    }

    /// <summary>
    /// Fills the three columns of a bridge's parent row: the bridge name, the comma-joined VLAN
    /// ids, and an empty third column that the child port rows use for the port name.
    /// </summary>
    private class BridgeTableModel : TALTANORTableModel
    {
        public BridgeTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            VirtualBridgeInfo bridge = obj as VirtualBridgeInfo;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(bridge != null && bridge.Bridge != null ? bridge.Bridge.Name : "");
                    break;
                case 1:
                    // Each id is prefixed with a comma and the leading comma is cut off below; for
                    // VLANs 10 and 20 the text goes ",10", then ",10,20", and ends as "10,20".
                    string vlanids = "";
                    if (bridge != null && bridge.VlanList != null && bridge.VlanList.Count > 0)
                    {
                        foreach (DeviceVlan vlan in bridge.VlanList)
                        {
                            vlanids = vlanids + "," + vlan.VlanId;
                        }
                    }
                    // A missing or empty VLAN list leaves the string empty, so the cut is skipped;
                    // a single VLAN 5 gives ",5", which has length 2 and becomes "5".
                    if (vlanids.Length > 1)
                        vlanids = vlanids.Substring(1);
                    cell = TALTANORTableCell.CreateTextCell(vlanids);
                    break;
                case 2:
                    cell = new TALTANORTableCell();
                    break;
            }
            return cell;
        }
    }  
    /// <summary>
    /// Only column 0, the router name, carries text on a parent row; columns 1 to 3 stay empty for
    /// the port name, address and MAC that CreateRouterRow puts in child rows.
    /// </summary>
    private class RouterTableModel : TALTANORTableModel
    {
        public RouterTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            VirtualRouterInfo router = obj as VirtualRouterInfo;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(router != null && router.Router != null ? router.Router.Name : "");
                    break;
                case 1:
                    cell = new TALTANORTableCell();
                    break;
                case 2:
                    cell = new TALTANORTableCell();
                    break;
                case 3:
                    cell = new TALTANORTableCell();
                    break;
            }
            return cell;
        }
    }
    /// <summary>
    /// Shows the virtual node's name in column 0; columns 1 and 2 stay empty for the port name and
    /// VLAN id that CreateExternalRow fills in.
    /// </summary>
    private class ExternalTableModel : TALTANORTableModel
    {
        public ExternalTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            VirtualExternalInfo router = obj as VirtualExternalInfo;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(router != null && router.VirtualNode!=null ? router.VirtualNode.Name : "");
                    break;
                case 1:
                    cell = new TALTANORTableCell();
                    break;
                case 2:
                    cell = new TALTANORTableCell();
                    break;
            }
            return cell;
        }
    }
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected global_asax ApplicationInstance
    {
        get
        {
            return ((global_asax)(this.Context.ApplicationInstance));
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable data = new Hashtable();

        INetworkDeviceManager deviceManager = null;
        VirtualTenantNetworkInfo TenantNetworkinfo = null;
        deviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // The tenant network is fetched once, before the action is examined, and every branch
        // works from this one lookup; when it yields null, each table below is built from null and
        // gets no rows.
        TenantNetworkinfo = deviceManager.GetVirtualTenantNetworkInfo(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]));
        if ("show".Equals(Request["action"]))
        {
            // The tenant network's name becomes the last element of the node path under the parent
            // given in "parentId".
            data.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], TenantNetworkinfo != null ? TenantNetworkinfo.VirtualTenantNetwork.Name : "", "javascript:void(0);"));
            data.Add("TenantNetworktable", InitTenantNetworkTable(TenantNetworkinfo != null ? TenantNetworkinfo.VirtualTenantNetwork : null));
            data.Add("bridgetable", InitBridgeTable(TenantNetworkinfo != null ? TenantNetworkinfo.VirtualBridgeList?.ToArray() : null));
            // Each combo box uses the same settings key that the matching Init*Table method passes
            // to GetCurrentPageSize, which is how a chosen page size reaches that table.
            data.Add("bridgepagesizes", TALTANORUtility.CreatePageSizeSelectComboBox("bridgepagesizescombobox", null, "Virtual", "VTNDetail.BridgeList.PageSizes"));
            data.Add("routertable", InitRouterTable(TenantNetworkinfo != null ? TenantNetworkinfo.VirtualRouterList?.ToArray() : null));
            data.Add("routerpagesizes", TALTANORUtility.CreatePageSizeSelectComboBox("routerpagesizescombobox", null, "Virtual", "VTNDetail.RouterList.PageSizes"));
            data.Add("externaltable", InitExternaltable(TenantNetworkinfo != null ? TenantNetworkinfo.VirtualNodeList?.ToArray() : null));
            data.Add("externalpagesizes", TALTANORUtility.CreatePageSizeSelectComboBox("VXLANpagesizescombobox", null, "Virtual", "VTNDetail.ExternalList.PageSizes"));

        }
        else if ("deleteBridge".Equals(Request["action"]))
        {
            // The bridge table is sent back after the delete so the page can redraw it; no other
            // keys are returned for this action.
            DeleteBridge();
            data.Add("bridgetable", InitBridgeTable(TenantNetworkinfo != null ? TenantNetworkinfo.VirtualBridgeList?.ToArray() : null));
        }
        else if ("deleteRouter".Equals(Request["action"]))
        {
            DeleteRouter();
            data.Add("routertable", InitRouterTable(TenantNetworkinfo != null ? TenantNetworkinfo.VirtualRouterList?.ToArray() : null));
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(data));
    }
    /// <summary>
    /// Wraps the tenant network in its object model; a null network still yields a view whose rows
    /// show empty text.
    /// </summary>
    private TALTANORObjectTableView InitTenantNetworkTable(VirtualTenantNetwork tenantwork)
    {
        TenantNetworkTableModel model = new TenantNetworkTableModel();
        model.SetObject(tenantwork);
        TALTANORObjectTableView view = new TALTANORObjectTableView()
        {
            tableModel = model
        };
        return view;
    }
    /// <summary>
    /// Rows are added to the model before CreateTALTANORTableView is called, so the view is created
    /// from a populated model; the finished view is then stored under "bridgetable" through
    /// SaveDetailTableView.
    /// </summary>
    private TALTANORTableView InitBridgeTable(VirtualBridgeInfo[] VirtualBridgeInfoList)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        TALTANORTableModel tableModel = new BridgeTableModel(3);
        int pageSize = TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VTNDetail.BridgeList.PageSizes");
        CreateBridgeTableRow(VirtualBridgeInfoList, tableModel);
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pageSize);
        tableView.tableModel = tableModel;
        TALTANORUtility.SaveDetailTableView(tableView, "bridgetable", true);
        return tableView;
    }
    /// <summary>
    /// Adds one parent row per bridge, with its interfaces as child rows; a null or empty array
    /// adds nothing.
    /// </summary>
    private void CreateBridgeTableRow(VirtualBridgeInfo[] listBridge, TALTANORTableModel tableModel)
    {
        if (listBridge != null && listBridge.Length > 0)
        {
            foreach (VirtualBridgeInfo br in listBridge)
            {
                List<TALTANORTableRow> children = new List<TALTANORTableRow>();
                DevicePort[] ports = br.InterfaceList?.ToArray();
                if (ports != null && ports.Length > 0)
                {
                    foreach (DevicePort prot in ports)
                    {
                        TALTANORTableRow childrow = CreateBridgeRow(prot);
                        // Child rows hide their checkbox, so only bridge rows can be selected and
                        // the "selected" ids sent for deletion are bridge row ids.
                        childrow.showCheckbox = false;
                        children.Add(childrow);
                    }
                }
                // The row id is the bridge's identifier; when Bridge is null a fresh Guid is used,
                // so the row still gets a unique id but it matches no stored bridge.
                tableModel.AddRow(br, br.Bridge != null ? WebConsole.Web.Util.TALTANORUtility.GuidToString(br.Bridge.Identifier) : WebConsole.Web.Util.TALTANORUtility.GuidToString(Guid.NewGuid()), false, children.ToArray());
            }
        }
    }
    /// <summary>
    /// Puts the port name in column 2 and leaves the first two columns empty, so it lines up under
    /// the empty third column of the bridge row.
    /// </summary>
    private TALTANORTableRow CreateBridgeRow(DevicePort  prot)
    {
        TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(prot.Name);
        TALTANORTableCell[] cells = {
					new TALTANORTableCell(),
					new TALTANORTableCell(),
					cell
					};
        return new TALTANORTableRow(3)
        {
            cells = cells
        };
    }
    /// <summary>
    /// Same sequence as InitBridgeTable, with four columns, the router page-size key and the
    /// "routertable" storage key.
    /// </summary>
    private TALTANORTableView InitRouterTable(VirtualRouterInfo[] RouterList)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        TALTANORTableModel tableModel = new RouterTableModel(4);
        int pageSize = TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VTNDetail.RouterList.PageSizes");
        CreateRouterTableRow(RouterList, tableModel);
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pageSize);
        tableView.tableModel = tableModel;
        TALTANORUtility.SaveDetailTableView(tableView, "routertable", true);
        return tableView;
    }
    /// <summary>
    /// Follows the pattern of CreateBridgeTableRow: router interfaces become child rows, and the
    /// row id is the router identifier, or a new Guid when Router is null.
    /// </summary>
    private void CreateRouterTableRow(VirtualRouterInfo[] listBridge, TALTANORTableModel tableModel)
    {
        if (listBridge != null && listBridge.Length > 0)
        {
            foreach (VirtualRouterInfo br in listBridge)
            {
                List<TALTANORTableRow> children = new List<TALTANORTableRow>();
                DevicePort[] ports = br.InterfaceList?.ToArray();
                if (ports != null && ports.Length > 0)
                {
                    foreach (DevicePort prot in ports)
                    {
                        TALTANORTableRow childrow = CreateRouterRow(prot);
                        childrow.showCheckbox = false;
                        children.Add(childrow);
                    }
                }
                tableModel.AddRow(br, br.Router != null ? WebConsole.Web.Util.TALTANORUtility.GuidToString(br.Router.Identifier) : WebConsole.Web.Util.TALTANORUtility.GuidToString(Guid.NewGuid()), false, children.ToArray());
            }
        }
    }
    private TALTANORTableRow CreateRouterRow(DevicePort prot)
    {
        TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(prot != null ? prot.Name : "");
        // The slash is always appended: a port with neither address nor mask shows just "/", and
        // one with an address but no mask shows the address followed by "/".
        string ipaddressString=(prot != null && prot.IpAddress != null ? prot.IpAddress.ToString() : "")+"/";
        if (prot != null && prot.Netmask != null)
        {
            // The mask's text form is converted by ChangeSubnetmaskToInt, and its result follows
            // the slash.
            ipaddressString += TALTANORUtility.ChangeSubnetmaskToInt(prot.Netmask.ToString());
        }
        TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(ipaddressString);
        TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(prot != null && prot.MacAddress != null ? prot.MacAddress.ToString() : "");
        // Column 0 stays empty so the port cells fall under the router row's empty columns 1 to 3.
        TALTANORTableCell[] cells = {
					new TALTANORTableCell(),
					cell,
                    cell1,
                    cell2
					};
        return new TALTANORTableRow(4)
        {
            cells = cells
        };
    }
    /// <summary>
    /// Same sequence as InitBridgeTable, with the external page-size key and the "externaltable"
    /// storage key.
    /// </summary>
    private TALTANORTableView InitExternaltable(VirtualExternalInfo[] NodeList)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        TALTANORTableModel tableModel = new ExternalTableModel(3);
        int pageSize = TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VTNDetail.ExternalList.PageSizes");
        CreateExternalTableRow(NodeList, tableModel);
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pageSize);
        tableView.tableModel = tableModel;
        TALTANORUtility.SaveDetailTableView(tableView, "externaltable", true);
        return tableView;
    }
    /// <summary>
    /// Each external node becomes a parent row whose children are the entries of its port-to-VLAN
    /// map; a null or empty map leaves the node without children.
    /// </summary>
    private void CreateExternalTableRow(VirtualExternalInfo[] listBridge, TALTANORTableModel tableModel)
    {
        if (listBridge != null && listBridge.Length > 0)
        {
            foreach (VirtualExternalInfo br in listBridge)
            {
                List<TALTANORTableRow> children = new List<TALTANORTableRow>();
                Dictionary<DevicePort, DeviceVlan> ports = br.OfsmapList;
                if (ports != null && ports.Count > 0)
                {
                    foreach (KeyValuePair<DevicePort, DeviceVlan> prot in ports)
                    {
                        TALTANORTableRow childrow = CreateExternalRow(prot);
                        children.Add(childrow);
                    }
                }
                // The row id is a new Guid on every call, so external row ids differ from one
                // request to the next.
                tableModel.AddRow(br,WebConsole.Web.Util.TALTANORUtility.GuidToString(Guid.NewGuid()), false, children.ToArray());
            }
        }
    }
    /// <summary>
    /// Places the port name and its VLAN id in columns 1 and 2, beneath the node name column; each
    /// map entry needs both a port key and a VLAN value.
    /// </summary>
    private TALTANORTableRow CreateExternalRow(KeyValuePair<DevicePort, DeviceVlan> Ofsmap)
    {
        TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(Ofsmap.Key.Name);
        TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(Ofsmap.Value.VlanId.ToString());
        TALTANORTableCell[] cells = {
					new TALTANORTableCell(),
					cell,
                    cell1
					};
        return new TALTANORTableRow(3)
        {
            cells = cells
        };
    }
    /// <summary>
    /// Parses the "selected" request value into identifiers and, only when there is at least one,
    /// deletes them through DeleteVirtualTenantNetwork with the Switch node type.
    /// </summary>
    private void DeleteBridge()
    {
        INetworkDeviceManager deviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Guid[] ids = WebConsole.Web.Util.TALTANORUtility.StringToGuidArray(Request["selected"]);
        if (ids != null && ids.Length > 0)
        {
            deviceManager.DeleteVirtualTenantNetwork(ids, NetworkNodeType.Switch);
        }
    }
    /// <summary>
    /// Mirrors DeleteBridge, except that it passes the Router node type.
    /// </summary>
    private void DeleteRouter()
    {
        INetworkDeviceManager deviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Guid[] ids = WebConsole.Web.Util.TALTANORUtility.StringToGuidArray(Request["selected"]);
        if (ids != null && ids.Length > 0)
        {
            deviceManager.DeleteVirtualTenantNetwork(ids, NetworkNodeType.Router);
        }
    }
   
}
