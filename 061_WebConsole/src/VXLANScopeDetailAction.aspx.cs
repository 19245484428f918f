/*
 * Serves the detail view of a virtual network scope and the VXLAN list inside it. "show" returns
 * the node path, a two-row basic table (name and description), the scope id, a four-column VXLAN
 * table and a page-size combo box. "addVXLAN" creates a VXLAN under the scope and "deleteVXLAN"
 * removes the selected ones. Both then reload the scope and rebuild only the VXLAN table, keeping
 * the page size the client sent. Each time a VXLAN table view is built it is also passed to
 * SaveDetailTableView under "VXLANlisttable". A JSON response is written on every request, even
 * when no action matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebConsole.Serialize;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using System.Linq;
/// <summary>
/// For screen VXLANScopeDetailAction
/// </summary>
public partial class Virtual_Action_VXLANScopeDetailAction : System.Web.UI.Page
{
    /// <summary>
    /// Base table model for VXLAN Scope.
    /// </summary>
    private class BaseNetworkTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseNetworkTableModel" /> class.
        /// </summary>
        public BaseNetworkTableModel()
        {
        }

        /// <summary>
        /// Convert network scope obj to table row.
        /// </summary>
        /// <param name="obj">Virtual network scope.</param>
        /// <returns>Table row.</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Produces exactly two rows, Name then Description. If the object is not a
            // VirtualNetworkScope, both rows show empty text.
            ZenvoNor.Model.VirtualNetworkScope virtualNetworkScope = obj as ZenvoNor.Model.VirtualNetworkScope;
            TALTANORPage taltanor = new TALTANORPage();
            TALTANORTableRow name = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, virtualNetworkScope != null ? virtualNetworkScope.Name : "");
            TALTANORTableRow description = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Description, virtualNetworkScope != null ? virtualNetworkScope.Description : "");
            return new TALTANORTableRow[] { name, description };
        }
    }

    /// <summary>
    /// Init VXLAN table model.
    /// </summary>
    private class InitVXLANTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InitVXLANTableModel" /> class.
        /// </summary>
        /// <param name="columnCount">Columns count.</param>
        public InitVXLANTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Convert Vlan Setting obj to table cell.
        /// </summary>
        /// <param name="obj">Vlan Setting.</param>
        /// <param name="column">Cell number.</param>
        /// <returns>Table cell.</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // A column outside 0 to 3 returns this blank cell. A null or non-VXLAN object gives
            // empty text in every column.
            TALTANORTableCell cell = new TALTANORTableCell();
            ZenvoNor.Model.OverlayVlanSetting overlayVlanSetting = obj as ZenvoNor.Model.OverlayVlanSetting;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(overlayVlanSetting != null ? overlayVlanSetting.Name : "");
                    // Each column's sort value is the same string that is displayed.
                    cell.SetSortValue(overlayVlanSetting != null ? overlayVlanSetting.Name : "");
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(overlayVlanSetting != null ? overlayVlanSetting.ExtendId.ToString() : "");
                    cell.SetSortValue(overlayVlanSetting != null ? overlayVlanSetting.ExtendId.ToString() : "");
                    break;
                case 2:
                    // The multicast address column stays empty when the VXLAN has no multicast
                    // address.
                    cell = TALTANORTableCell.CreateTextCell(overlayVlanSetting != null && overlayVlanSetting.MulticastAddress != null ? overlayVlanSetting.MulticastAddress.ToString() : "");
                    cell.SetSortValue(overlayVlanSetting != null && overlayVlanSetting.MulticastAddress != null ? overlayVlanSetting.MulticastAddress.ToString() : "");
                    break;
                case 3:
                    // The port group names are joined with commas. Each name is appended after a
                    // comma, and the first character is then removed. For example, "pg1" and "pg2"
                    // give ",pg1,pg2", which becomes "pg1,pg2". With no port groups the text stays
                    // empty, so nothing is trimmed.
                    string addresses = "";
                    if (overlayVlanSetting != null)
                    {
                        if (overlayVlanSetting.PortGroupList != null && overlayVlanSetting.PortGroupList.Length > 0)
                        {
                            foreach (DeviceVlan networkInterface in overlayVlanSetting.PortGroupList)
                            {
                                addresses += "," + networkInterface.Name;
                            }
                        }

                        if (!string.IsNullOrEmpty(addresses))
                        {
                            addresses = addresses.Substring(1);
                        }
                    }

                    cell = TALTANORTableCell.CreateTextCell(addresses);
                    cell.SetSortValue(addresses);
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// Get User Profile
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }

    /// <summary>
    /// Page application.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Page Load
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Every branch adds its data to this table, which is serialized once at the end. With a
        // null or unknown action it is serialized empty.
        Hashtable serializerdData = new Hashtable();
        IVMManager virtualManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        VirtualNetworkScope netWorkScope = null;
        string action = Request["action"];
        if (action != null)
        {
            if (action.Equals("show"))
            {
                netWorkScope = virtualManager.QueryVirtualNetworkScope(TALTANORUtility.StringToGuid(Request["id"]));
                // The node path is built from "parentId", with the scope's name (or an empty label
                // if the scope is not found) as the last entry.
                serializerdData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], netWorkScope != null ? netWorkScope.Name : "", "javascript:void(0);"));
                serializerdData.Add("VXLANScopeBasictableData", this.InitBaseTable(netWorkScope));
                serializerdData.Add("id", Request["id"]);
                // The VXLAN list becomes null if either the scope or its VxlanList is null.
                // InitVXLANTable then sends an empty table view.
                this.InitVXLANTable(serializerdData, netWorkScope != null ? netWorkScope.VxlanList?.ToArray() : null);
            }
            else if (action.Equals("addVXLAN"))
            {
                ZenvoNor.Model.OverlayVlanSetting overlayVlanSetting = new ZenvoNor.Model.OverlayVlanSetting();
                overlayVlanSetting.Name = Request["addname"];
                // The description is taken from the "addDestination" parameter. TargetId links the
                // new VXLAN to the scope named by "id".
                overlayVlanSetting.Description = Request["addDestination"];
                overlayVlanSetting.TargetId = TALTANORUtility.StringToGuid(Request["id"]);

                // An ArgumentException from CreateVxlan is returned to the client under
                // "AddArgumentException", and the table is still rebuilt. Any other exception is
                // not caught here.
                try
                {
                    virtualManager.CreateVxlan(overlayVlanSetting);
                }
                catch (System.ArgumentException ai)
                {
                    serializerdData.Add("AddArgumentException", ai.Message);
                }
                
                netWorkScope = virtualManager.QueryVirtualNetworkScope(TALTANORUtility.StringToGuid(Request["id"]));
                this.UpdateVXLANTableForAddDelete(serializerdData, netWorkScope != null ? netWorkScope.VxlanList?.ToArray() : null, Request["vxlanpagesize"]);
            }
            else if (action.Equals("deleteVXLAN"))
            {
                // Each id in "rowsid" is deleted with its own call. An exception from DeleteVxlan
                // ends the loop, so later ids are not processed and no response is written.
                if (Request["rowsid"] != null)
                {
                    String[] deleteNodes = TALTANORUtility.StringSplit(Request["rowsid"]);
                    for (int i = 0; i < deleteNodes.Length; ++i)
                    {
                        string rowId = deleteNodes[i];

                        virtualManager.DeleteVxlan(TALTANORUtility.StringToGuid(rowId));
                    }
                }

                // The scope is read again after the deletes, so the table shows what remains.
                netWorkScope = virtualManager.QueryVirtualNetworkScope(TALTANORUtility.StringToGuid(Request["id"]));
                this.UpdateVXLANTableForAddDelete(serializerdData, netWorkScope != null ? netWorkScope.VxlanList?.ToArray() : null, Request["vxlanpagesize"]);
            }
        }

        // used to initial VXLAN Scoped list.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerdData));
    }

    /// <summary>
    /// Init Base Table
    /// </summary>
    /// <param name="netWorkScope">netWorkScope</param>
    /// <returns>base table view.</returns>
    private TALTANORObjectTableView InitBaseTable(VirtualNetworkScope netWorkScope)
    {
        BaseNetworkTableModel baseTableModel = new BaseNetworkTableModel();
        // The view wraps a model built from this single scope object, which may be null.
        baseTableModel.SetObject(netWorkScope);
        return new TALTANORObjectTableView() { tableModel = baseTableModel };
    }

    /// <summary>
    /// Init a VXLAN table view.
    /// </summary>
    /// <param name="serializerData">Hash table.</param>
    /// <param name="vxlanList">VXLAN list.</param>
    private void InitVXLANTable(Hashtable serializerData, OverlayVlanSetting[] vxlanList)
    {
        TALTANORTableView tableview = new TALTANORTableView();
        // A table model is built only for a non-null list. Otherwise the empty view is still added
        // to the response and saved.
        if (vxlanList != null)
        {
            InitVXLANTableModel tableModel = new InitVXLANTableModel(4);
            // The starting page size comes from the stored setting keyed by "Virtual" and
            // "VXLANScopeDetail.VXLANList.PageSizes", the same keys the combo box below uses.
            int size = TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VXLANScopeDetail.VXLANList.PageSizes");
            // Row ids are passed alongside the objects, so the id at position i belongs to
            // vxlanList[i].
            tableModel.SetObjects(vxlanList, this.GetlOverlayVlanRowId(vxlanList));
            tableview = TALTANORUtility.CreateTALTANORTableView(tableModel, size);
            tableview.tableModel = tableModel;
        }

        serializerData.Add("VXLANtable", tableview);
        serializerData.Add("VXLANpagesizes", TALTANORUtility.CreatePageSizeSelectComboBox("VXLANpagesizescombobox", null, "Virtual", "VXLANScopeDetail.VXLANList.PageSizes"));

        // SPT-934: Save table view to session.
        TALTANORUtility.SaveDetailTableView(tableview, "VXLANlisttable", true);
    }

    /// <summary>
    /// Convert overlayVlanSetting array to string array.
    /// </summary>
    /// <param name="lsoverlayVlanSetting">OverlayVlanSetting array.</param>
    /// <returns>string array.</returns>
    private String[] GetlOverlayVlanRowId(OverlayVlanSetting[] lsoverlayVlanSetting)
    {
        // Builds one id string per VXLAN, in the same order as the array. A null or empty array
        // gives an empty result.
        List<string> rowidResult = new List<string>();
        if (lsoverlayVlanSetting != null && lsoverlayVlanSetting.Length > 0)
        {
            foreach (OverlayVlanSetting network in lsoverlayVlanSetting)
            {
                rowidResult.Add(TALTANORUtility.GuidToString(network.Identifier));
            }
        }

        return rowidResult.ToArray();
    }

    /// <summary>
    /// Update VXLAN table for Add or Delete.
    /// </summary>
    /// <param name="serializerData">HashTable.</param>
    /// <param name="vxlanList">VXLAN list.</param>
    /// <param name="pagesize">page size.</param>
    private void UpdateVXLANTableForAddDelete(Hashtable serializerData, OverlayVlanSetting[] vxlanList, String pagesize)
    {
        TALTANORTableView tableview = new TALTANORTableView();

        // Unlike InitVXLANTable, the model is built even when the list is null.
        InitVXLANTableModel tableModel = new InitVXLANTableModel(4);
        tableModel.SetObjects(vxlanList, this.GetlOverlayVlanRowId(vxlanList));

        // The page size comes from the client's "vxlanpagesize" parameter rather than from the
        // stored setting, so the list keeps its current paging after an add or delete.
        int size = TALTANORUtility.ParseStringToInt(pagesize);
        tableview = TALTANORUtility.CreateTALTANORTableView(tableModel, size);
        tableview.tableModel = tableModel;
        serializerData.Add("VXLANtable", tableview);

        // SPT-934: Save table view to session.
        TALTANORUtility.SaveDetailTableView(tableview, "VXLANlisttable", true);
    }
}
