/*
 * Returns the details of one VLAN as JSON, with the VLAN found from the "id" request parameter.
 * For "show" it adds a node path, a name/ID/description table and a page-size combo box; for
 * "releaseport" it first disconnects the selected ports from the VLAN. Whatever the action, it
 * then fetches the VLAN's ports, builds a six-column port table sorted on column 0, stores that
 * view and adds it to the response. Because the port list is read after the release step, a
 * release request answers with the ports that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.Model;
using ASP;
using ZenvoNor;

public partial class Resource_Network_Action_VlanDetailAction : TALTANORPage
{
    /// <summary>
    /// Produces three label/value rows: the name, the VLAN id as text, and the description.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            DeviceVlan vlan = obj as DeviceVlan;
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, vlan.Name);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_ID, "" + vlan.VlanId);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Description, vlan.Description);
            rows.Add(row);
            return rows.ToArray();
        }
    }

    /// <summary>
    /// Maps a SwitchWithPort to six columns: switch, port, connection status, connected machine and
    /// NIC, MAC address, and tag marker; each cell's text is also set as its sort value, so sorting
    /// compares the displayed text.
    /// </summary>
    private class PortTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The request's parentId, embedded in every port link.
        /// </summary>
        private string parentId;
        /// <summary>
        /// The VLAN whose binding status the status column reports.
        /// </summary>
        private DeviceVlan vlan;
        public PortTableModel(int columnCount, string parentId, DeviceVlan vlan)
			: base(columnCount)
		{
            this.parentId = parentId;
            this.vlan = vlan;
		}

        public override TALTANORTableCell ConvertToCell(object obj, int column)
		{
			TALTANORTableCell cell = null;
            SwitchWithPort port = obj as SwitchWithPort;
			switch (column)
            {
                case 0:
                    cell = CreateSwitchNameCell(port);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    	cell = CreatePortNameCell(port, parentId);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    	cell = CreateConnectionStatusCell(port, vlan);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    cell = NetworkUtility.CreateConnMachineAndNICCell(port, true);
                    	cell.SetSortValue(cell.text);
                    break;
                case 4:
             cell = NetworkUtility.CreateMacAddressCell(port.Port);
                    cell.SetSortValue( cell.text);
                    break;
                case 5:
                    cell = CreateTagCell(port);
                    cell.SetSortValue(cell.text);
                    break;
			}
			return cell;
		}
        private TALTANORTableCell CreateSwitchNameCell(SwitchWithPort port)
        {
            TALTANORTableCell cell = null;
            if (port.SwitchNetworkDevice != null)
            {
                // Builds a link of the form javascript:openDetailView('<id>','',true); where the
                // id is the switch Guid in "N" format, 32 hex digits without hyphens.
                string input = "javascript:openDetailView('";
                Guid guid = port.SwitchNetworkDevice.Identifier;
                string name = input + guid.ToString("N") + "','',true);";
                cell = TALTANORTableCell.CreateLinkCell(port.SwitchNetworkDevice.Name, name);
                cell.title = port.SwitchNetworkDevice.Name;
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
            }
            return cell;
        }
        private TALTANORTableCell CreatePortNameCell(SwitchWithPort port, string parentId)
        {
            TALTANORTableCell cell = null;
            if (port.Port != null && port.Port.DevicePort != null)
            {
                // The parent id comes from the request and is placed inside single-quoted script
                // strings, so it is escaped first.
                string parentIdArgument = EncodeScriptArgument(parentId);
                // The same port id and parent id are passed both as page parameters and as action
                // parameters for the two pages the script opens.
                string url = "javascript:openSettingView('Resource/Network/PortDetail.aspx','Resource/Network/" +
                    "Action/PortDetailAction.aspx',{parameters:{action : 'show',id :'" + port.Port.DevicePort.Identifier.ToString("N") + "',parentId:'" + parentIdArgument + "'},actionParameters:{action : 'show',id :'" + port.Port.DevicePort.Identifier.ToString("N") + "',parentId:'" + parentIdArgument + "'}})";
                cell = TALTANORTableCell.CreateLinkCell(port.Port.DevicePort.Name, url);
                cell.title = port.Port.DevicePort.Name;
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
            }
            return cell;
        }
        private static string EncodeScriptArgument(string value)
        {
            return HttpUtility.JavaScriptStringEncode(value).Replace("\\\"", "\\u0022").Replace("%", "\\u0025");
        }
        private TALTANORTableCell CreateConnectionStatusCell(SwitchWithPort port, DeviceVlan vlan)
        {
            // Looks for an entry in the port's VLAN map with the same identifier as this VLAN,
            // comparing identifiers rather than object references, and shows that entry's bind
            // status; with no match or no VLAN info the cell is empty.
            if (port.Port != null && port.Port.VlanInfo != null)
            {
                foreach (DeviceVlan portVlan in port.Port.VlanInfo.Keys)
                {
                    if (vlan.Identifier.Equals(portVlan.Identifier))
                    {
                        return TALTANORTableCell.CreateTextCell(NetworkUtility.BindStatusToString(port.Port.VlanInfo[portVlan]));
                    }
                }
            }
            return TALTANORTableCell.CreateTextCell("");
        }
        private TALTANORTableCell CreateTagCell(SwitchWithPort port)
        {
            TALTANORTableCell cell = null;
            if (port.Port != null && port.Port.DevicePort != null)
            {
                string imageUrl = Resources.Images.Img_Tag_True;
                // Tagged ports show the tag image and untagged ports show empty text; a port
                // without device data shows the none symbol instead.
                cell = (port.Port.DevicePort.TagType ? TALTANORTableCell.CreateImageCell(imageUrl, "") : TALTANORTableCell.CreateTextCell(""));
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
            }
            return cell;
        }
        /// <summary>
        /// Maps each connection kind to its localized text, and any other value to the empty
        /// string.
        /// </summary>
        private string PortConnectionToString(PortConnection portStatus)
        {
            switch (portStatus)
            {
                case PortConnection.Device:
                    return Resources.Messages.Text_PortConnection_Device;
                case PortConnection.Server:
                    return Resources.Messages.Text_PortConnection_Server;
                case PortConnection.Unused:
                    return Resources.Messages.Text_PortConnection_Unused;
                default:
                    return "";
            }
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
        // The VLAN is loaded before the switch because every action, and the port table built
        // afterwards, needs it.
        DeviceVlan vlan = GetVlan();
        switch (Request["action"])
        {
            case "show":
                string parentId = Request["parentId"];
                data.Add("nodepath", TALTANORUtility.GetNodepath(parentId, vlan.Name, "javascript:return void(0);"));
                data.Add("baseinformationtable", InitBaseInfoTable(vlan));
                data.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["pagesizescombobox"],
                    "Resource", "Network.PortList.PageSizes"));
                break;
            case "releaseport":
                // Only the release happens here; the refreshed port table is added after the
                // switch, as for every action.
                DeleteSelectedPort(vlan);
                break;
        }
        // Uses the posted combo box value together with the same settings key as the combo box, so
        // both agree on the page size.
        int ps = TALTANORUtility.GetCurrentPageSize(Request["pagesizescombobox"], "Resource", "Network.PortList.PageSizes");
        SwitchWithPort[] ports = NetworkUtility.GetPortsByVlan(vlan);
         TALTANORTableView table = CreatePortListTableView(ports, ps, vlan);
        data.Add("portlisttable", table);
        TALTANORUtility.SaveDetailTableView(table, "porttable");

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(data));
    }

    private TALTANORObjectTableView InitBaseInfoTable(DeviceVlan deviceVlan)
    {
        BaseInfoTableModel model = new BaseInfoTableModel();
        model.SetObject(deviceVlan);
        TALTANORObjectTableView view = new TALTANORObjectTableView()
        {
            tableModel = model
        };
        return view;
    }
    private DeviceVlan GetVlan()
    {
        INetworkDeviceManager deviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        return deviceManager.QueryVLAN(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]));
    }

    private TALTANORTableView CreatePortListTableView(SwitchWithPort[] ports, int maxRow, DeviceVlan vlan)
	{
        // Six columns match cases 0 to 5 in ConvertToCell.
        PortTableModel model = new PortTableModel(6,Request["parentId"],vlan);
		// Row ids come from GetPortRowIds in the same order as the ports, so each row's id is its
		// device port identifier, the kind of id a release request sends in "selected".
		model.SetObjects(ports, this.GetPortRowIds(ports));
		model.Sort(0, true);
		return WebConsole.Web.Util.TALTANORUtility.CreateTALTANORTableView(model, maxRow);
	}
    /// <summary>
    /// Each port must have Port and DevicePort set, since the identifier is read from them
    /// directly.
    /// </summary>
    private string[] GetPortRowIds(SwitchWithPort[] ports)
    {
        List<string> rowIds = new List<string>();
        foreach (SwitchWithPort port in ports)
        {
            rowIds.Add(WebConsole.Web.Util.TALTANORUtility.GuidToString(port.Port.DevicePort.Identifier));
        }
        return rowIds.ToArray();
    }
    /// <summary>
    /// Disconnects from this VLAN the ports whose identifiers are listed in the "selected" request
    /// value.
    /// </summary>
    private void DeleteSelectedPort(DeviceVlan vlan)
    {
        INetworkDeviceManager deviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        deviceManager.DisconnectVlanPort(vlan.Identifier, WebConsole.Web.Util.TALTANORUtility.StringToGuidArray(Request["selected"]));
    }
}
