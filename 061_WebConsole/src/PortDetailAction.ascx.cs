/*
 * Serves AJAX requests for a network port's detail view, writing one JSON object built from a
 * Hashtable. Page_Load reads the port id and an action. For "show" it loads the port through the
 * network device manager and fills a navigation path, a base-information table and a VLAN table.
 * For "releaseVlans" it first disconnects the selected VLANs from the port and then returns only
 * the refreshed VLAN pieces. The VLAN table is built from the port's VLAN map, skipping protected
 * VLANs, and nested table models turn each row object into cells.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using WebConsole.Business;
using WebConsole.Serialize;
using Serialize = WebConsole.Serialize;
using WebConsole.Web.Util;

using ZenvoNor;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using log4net;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;

/// <summary>
/// PortDetailAction class
/// Function : Network Port detail page AJAX handler class
/// </summary>
public partial class Resource_Network_Action_PortDetailAction : TALTANORPage  
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_PortDetailAction).Name);

    /// <summary>
    /// Page_Load
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        PortDetail portDetail = null;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        Hashtable serializerData = new Hashtable();

        // Any other action, or none, adds nothing, so the response is the serialization of an
        // empty table.
        switch (Request["action"])
        {
            case "show":
                portDetail = GetPortDetail(id);
                InitPageDate(serializerData, portDetail);
                break;
            case "releaseVlans":
                // The disconnect runs before the port is queried again, so the VLAN table sent
                // back already reflects the released VLANs.
                ReleaseVlans(id);
                portDetail = GetPortDetail(id);
                InitVlanTable(serializerData, portDetail);
                break;
            default:
                break;
        }

        Response.Write(Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void ReleaseVlans(Guid portId)
    {
        // The "selected" value holds the ids of the VLANs ticked in the VLAN table, whose row ids
        // are VLAN identifiers built in GetRowIdentifiy.
        Guid[] vlanIds = TALTANORUtility.StringToGuidArray(Request["selected"]);
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        nwm.DisconnectPortFromVlan(portId, vlanIds);
    }

    /// <summary>
    /// get the detail information.
    /// </summary>
    /// <param name="id">port id</param>
    /// <returns>port detail information</returns>
    private PortDetail GetPortDetail(Guid id)
    {
        INetworkDeviceManager nwm = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        PortDetail port = nwm.QueryPortDetail(id);
        return port;
    }

    /// <summary>
    /// Init page date
    /// </summary>
    /// <param name="serializerData">response serializer data</param>
    /// <param name="port"> port detail information</param>
    private void InitPageDate(Hashtable serializerData, PortDetail port) 
    {
        // A null port adds no keys, so the client receives an object without the path or the
        // tables.
        if (port != null)
        {
            //Create path.
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], Resources.Messages.Text_Port, "javascript:return void(0);"));

            //Create BaseInformationTable
            serializerData.Add("baseinformationtable", InitBaseInfoTable(port));

            //Create VlanInfoTable
            InitVlanTable(serializerData, port);
        }
    }

    /// <summary>
    /// Adds three keys: the page-size combo box, the VLAN table limited to the current page size,
    /// and the same view passed to SaveDetailTableView under the "vlanlisttable" name. Both the
    /// "show" and "releaseVlans" paths use it, so both return VLAN data of the same shape.
    /// </summary>
    private void InitVlanTable(Hashtable serializerData, PortDetail port) 
    {
        int pagesize = TALTANORUtility.GetCurrentPageSize(Request["pageSize"], "Resource", "Network.VlanList.PageSizes");
        serializerData.Add("vlanpagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("vlanpagesizescombobox", Request["pageSize"], "Resource", "Network.VlanList.PageSizes"));
        TALTANORTableView tableView = GetVlanTableView(GetVlansByPortDetail(port), pagesize);
        serializerData.Add("vlanlisttable", tableView);
        TALTANORUtility.SaveDetailTableView(tableView, "vlanlisttable");
    }

    /// <summary>
    /// get vlan list table
    /// </summary>
    /// <param name="vlanList">vlan list</param>
    /// <param name="maxRows">row number displayed maximum </param>
    /// <returns>vlan list table</returns>
    private TALTANORTableView GetVlanTableView(List<DeviceVlanAndConnectionStatus> vlanList, int maxRows)
    {
        //table
        VlanInfoListTableModel vlantablemodel = new VlanInfoListTableModel(3);

        //RowId, after sorting
        vlantablemodel.SetObjects(vlanList.ToArray(), GetRowIdentifiy(vlanList));
        // Row ids are passed alongside the objects in the same order, so each row keeps its VLAN
        // identifier through this sort on column 0, the VLAN name.
        vlantablemodel.Sort(0, true);

        TALTANORTableView vlantableview = TALTANORUtility.CreateTALTANORTableView(vlantablemodel, maxRows);

        return vlantableview;
    }

    /// <summary>
    /// create vlan list row id
    /// </summary>
    /// <param name="vlanList">vlan list</param>
    /// <returns>vlan list row id</returns>
    private string[] GetRowIdentifiy(List<DeviceVlanAndConnectionStatus> vlanList)
    {
        // Builds one id per VLAN in list order; a null list yields an empty array.
        List<string> rowIds = new List<string>();
        if (vlanList != null)
        {
            foreach (DeviceVlanAndConnectionStatus vlanAndStatus in vlanList)
            {
                rowIds.Add(TALTANORUtility.GuidToString(vlanAndStatus.DeviceVlan.Identifier));
            }
        }
        return rowIds.ToArray();
    }

    /// <summary>
    /// get all vlans by port detail
    /// </summary>
    /// <param name="port">port detail information</param>
    /// <returns>vlan list</returns>
    private List<DeviceVlanAndConnectionStatus> GetVlansByPortDetail(PortDetail port)
    {
        List<DeviceVlanAndConnectionStatus> retVals = new List<DeviceVlanAndConnectionStatus>();
        // VlanInfo maps each VLAN on the port to its bind status; a null map gives an empty list
        // and so a table with no rows.
        if (port.VlanInfo != null)
        {
            foreach (KeyValuePair<DeviceVlan, BindStatus> pair in port.VlanInfo)
            {
                // Protected VLANs are left out of the table, so they are neither shown nor
                // selectable here. Example: a map holding an unprotected VLAN A and a protected
                // VLAN B yields only A.
                if (pair.Key.ProtectFlag == false)
                {
                    DeviceVlanAndConnectionStatus info = new DeviceVlanAndConnectionStatus();
                    info.BindStatus = pair.Value;
                    info.DeviceVlan = pair.Key;

                    retVals.Add(info);
                }
            }
        }
        return retVals;
    }

    /// <summary>
    /// Init base information table
    /// </summary>
    /// <param name="port">port detail</param>
    /// <returns> base information table</returns>
    private TALTANORObjectTableView InitBaseInfoTable(PortDetail port) 
    {
        BaseInfoTableModel tableModel = new BaseInfoTableModel();
        tableModel.SetObject(port);

        // Wraps the single-object model in an object table view for the "baseinformationtable"
        // response key.
        return new TALTANORObjectTableView() { tableModel = tableModel };
    }

    /// <summary>
    /// VlanInfoTableModel
    /// </summary>
    private class VlanInfoListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// GetVlanTableView builds it with three columns, matching cases 0 to 2 in ConvertToCell.
        /// </summary>
        public VlanInfoListTableModel(int columnCount) : base(columnCount) 
        {

        }

        /// <summary>
        /// DeviceVlanAndConnectionStatus -> TALTANORTableCell
        /// </summary>
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = null;

            DeviceVlanAndConnectionStatus vlan = obj as DeviceVlanAndConnectionStatus;
            
            switch (column)
            {
                case 0:		//VLAN Name
                    cell = TALTANORTableCell.CreateTextCell(vlan.DeviceVlan.Name);
                    cell.SetSortValue(vlan.DeviceVlan.Name);
                    break;

                case 1:		//VLAN ID
                    cell = TALTANORTableCell.CreateNumberCell(vlan.DeviceVlan.VlanId.ToString());
                    // The sort value is the integer VLAN id rather than its text, so ids 9 and 10
                    // order as numbers instead of as strings, where "10" would come before "9".
                    cell.SetSortValue(vlan.DeviceVlan.VlanId);
                    break;

                case 2:		//Connect Status
                    // Display and sort both use the status text from BindStatusToString.
                    cell = TALTANORTableCell.CreateTextCell(NetworkUtility.BindStatusToString(vlan.BindStatus));
                    cell.SetSortValue(NetworkUtility.BindStatusToString(vlan.BindStatus));
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// BaseInfoTableModel
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// PortDetail -> TALTANORTableRow[]
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Always produces four rows in a fixed order: name, linked machine, NIC number and
            // MAC. The table layout therefore stays the same whether or not a machine is attached.
            // Any object that is not a PortDetail yields null.
            if (obj is PortDetail)
            {
                PortDetail port = obj as PortDetail;
                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
                rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, port.DevicePort.Name));
                // The machine name is shown only when the machine is managed; an unmanaged or
                // missing machine leaves the value blank.
                if (port.Machine != null && ManagedStatus.Managed.Equals(port.Machine.ManagedStatus))
                {
                    rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_LinkMachine, port.Machine.Name));
                }
                else
                {
                    rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_LinkMachine, string.Empty));
                }

                // NIC location and MAC address also need Parts; without it both rows stay empty.
                if (port.Machine != null && ManagedStatus.Managed.Equals(port.Machine.ManagedStatus) 
                    && port.Parts != null)
                {
                    rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_NICNumber, port.Parts.Location));
                    rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MAC, port.Parts.Address));
                }
                else
                {
                    rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_NICNumber, string.Empty));
                    rows.Add(TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MAC, string.Empty));
                }

                return rows.ToArray();
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// VlanInfoListTableViewData
    /// </summary>
    private class DeviceVlanAndConnectionStatus
    {
        /// <summary>
        /// Each instance is one VLAN table row, pairing a VLAN with its bind status on this port.
        /// </summary>
        BindStatus bindStatus;
        public BindStatus BindStatus
        {
            get { return bindStatus; }
            set { bindStatus = value; }
        }

        DeviceVlan deviceVlan;
        public DeviceVlan DeviceVlan
        {
            get { return deviceVlan; }
            set { deviceVlan = value; }
        }
    }
}
