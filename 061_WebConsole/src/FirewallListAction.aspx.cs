/*
 * Answers a request for the firewall list page with JSON. The "action" parameter first chooses at
 * most one step: adding the node path and a page-size combo box for "show", or releasing
 * firewalls, deleting firewall profiles or collecting firewalls through the network device
 * manager. Every request then rebuilds two table views: the managed firewall devices, and the
 * firewall profiles with their packet-filtering rules as child rows. Because the tables are built
 * after that step, they show the state left by it. Each helper fetches the manager for itself; the
 * only thing they share is the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;
using WebConsole.Business;
using ZenvoNor;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using Resources;

public class Resource_Network_Action_FirewallListAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

        Hashtable table = new Hashtable();

        #region -> 事件处理

        // A missing or unknown action matches no case, so the response holds only the two tables.
        switch (Request["action"])
        {
            case "show":
                // Only "show" adds the "nodepath" and "firewallcount" keys to the response.
                table.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                table.Add("firewallcount", TALTANORUtility.CreatePageSizeSelectComboBox("comboboxId",
                    Request["pagesizes"], "Resource", "Network.FirewallList.PageSizes"));
                break;
            case "releasefirewall":
                ReleaseFirewall();
                break;
            case "deletefwProfile":
                DeleteFirewallProfile();
                break;
            case "collectfirewall":
                CollectFirewall();
                break;
        }

        #endregion

        // These keys never clash with the ones added for "show", so Hashtable.Add does not throw
        // on a duplicate key.
        table.Add("firewalltable", CreateFirewallListTableView());
        table.Add("fwprofiletable", InitFirewallProfileTable());
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(table));
    }

    private TALTANORTableView CreateFirewallListTableView()
    {
        // The number of rows shown comes from the "pagesizes" request value together with the
        // "Network.FirewallList.PageSizes" resource setting.
        int displayRowCount = TALTANORUtility.GetCurrentPageSize(Request["pagesizes"], "Resource", "Network.FirewallList.PageSizes");
        INetworkDeviceManager nwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        NetworkDeviceType[] targetNetWorkDevice = new NetworkDeviceType[] { NetworkDeviceType.Firewall };
        NetworkDevice[] datas = nwDeviceManager.EnumerateManagedNetworkDeviceByType(targetNetWorkDevice);
        // The four columns match cases 0 to 3 in FWListTableModel.ConvertToCell.
        FWListTableModel model = new FWListTableModel(4);
        // Row ids are paired by index with the devices, so GetRowIds must keep the order of the
        // array.
        model.SetObjects(datas, GetRowIds(datas));
        model.Sort(0, true);
        TALTANORTableView tableview = TALTANORUtility.CreateTALTANORTableView(model, displayRowCount);
        // The list view is stored under "firewalllisttable"; the profile table is not stored this
        // way.
        TALTANORUtility.SaveDetailTableView(tableview, "firewalllisttable");
        return tableview;
    }

    private void CollectFirewall()
    { 
        INetworkDeviceManager nwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        nwDeviceManager.CollectFirewall();
    }

    private void ReleaseFirewall()
    {
        INetworkDeviceManager nwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Guid[] nwDeviceIds = TALTANORUtility.StringToGuidArray(Request["nwdeviceIds"]);
        nwDeviceManager.ReleaseFirewall(nwDeviceIds);
    }
    private void DeleteFirewallProfile()
    {
        INetworkDeviceManager nwDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Guid[] fireworkIds = TALTANORUtility.StringToGuidArray(Request["fwprofileIds"]);
        nwDeviceManager.DeleteFireWallProfile(fireworkIds);
    }

    /// <summary>
    /// Makes one id per device, in order, with the "N" format: 32 hex digits and no hyphens. An
    /// empty array gives an empty result.
    /// </summary>
    private static string[] GetRowIds(NetworkDevice[] Datas)
    {
        List<string> rowIds = new List<string>();
        for (int i = 0; i < Datas.Length; i++)
        {
            rowIds.Add(Datas[i].Identifier.ToString("N"));
        }
        return rowIds.ToArray();
    }

    #region ---TableViewList Model 相关---

    public class FWListTableModel : TALTANORTableModel
    {
        public FWListTableModel(int columnCount) : base(columnCount) { }

        /// <summary>
        /// Turns a NetworkDevice into the cell for one column. A column outside 0 to 3 leaves the
        /// cell null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            NetworkDevice dataitem = obj as NetworkDevice;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateImageTextCell(dataitem.Name, Images.Img_Firewall, dataitem.Name);
                    cell.SetSortValue(dataitem.Name);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(dataitem.IpAddress.ToString());
                    // The sort value is the address object itself, not the text shown in the cell.
                    cell.SetSortValue(dataitem.IpAddress);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(dataitem.ModelName);
                    cell.SetSortValue(dataitem.ModelName);
                    break;
                case 3:
                    // The edit link passes the device identifier to a client-side script function.
                    // This column gets no sort value.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:openEditFirewallPage('" + TALTANORUtility.GuidToString(dataitem.Identifier) + "')",
                        Images.Img_Property, Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }
            return cell;
        }
    }

    public class FWProfileTableModel : TALTANORTableModel
    {
        public FWProfileTableModel(int columnCount) : base(columnCount) { }

        /// <summary>
        /// Builds eight columns: the profile name, six blank cells and an edit link. The blank
        /// cells line up with the protocol, address, port and handling values that CreateNodeRow
        /// puts in the child rows.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            FirewallProfile dataitem = obj as FirewallProfile;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(dataitem.Name);
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    cell = TALTANORTableCell.CreateTextCell("");
                    break;
                case 7:
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:openFirewallProfileEdit('" + TALTANORUtility.GuidToString(dataitem.Identifier) + "')",
                        Images.Img_Property, Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }
            return cell;
        }
    }

    #endregion

    #region ---fwprofile table列表Model相关---
    /// <summary>
    /// Profiles are put in order by name with Array.Sort before any rows are added, so the model is
    /// never sorted by column. Unlike the firewall list, the view is built without a page size.
    /// </summary>
    private TALTANORTableView InitFirewallProfileTable()
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        FirewallProfile[] firewallProfiles = manager.EnumerateFireWallProfile();
        // A null array from the manager is skipped here and produces an empty table below.
        if (firewallProfiles != null)
        {
            Array.Sort(firewallProfiles, TALTANORComparison.CompareFwprofileByName);
        }

        FWProfileTableModel model = new FWProfileTableModel(8);
        // Each profile is added as its own row together with its child rows, rather than as an
        // array passed to SetObjects.
        if (firewallProfiles != null && firewallProfiles.Length > 0)
        {
            for (int i = 0; i < firewallProfiles.Length; i++)
            {
                CreateFWProfileTableRow(firewallProfiles[i], model);
            }
        }
        TALTANORTableView tableview = TALTANORUtility.CreateTALTANORTableView(model);
        return tableview;
    }

    /// <summary>
    /// Works the same way as the device overload: one "N" formatted identifier per profile, in
    /// array order.
    /// </summary>
    private static string[] GetRowIds(FirewallProfile[] firewallProfiles)
    {
        List<string> rowIds = new List<string>();
        for (int i = 0; i < firewallProfiles.Length; i++)
        {
            rowIds.Add(firewallProfiles[i].Identifier.ToString("N"));
        }
        return rowIds.ToArray();
    }

    /// <summary>
    /// Adds one parent row for the profile, with one child row for each of its packet-filtering
    /// profiles.
    /// </summary>
    private void CreateFWProfileTableRow(FirewallProfile firewallprofile, TALTANORTableModel model)
    {
        List<TALTANORTableRow> childrows = new List<TALTANORTableRow>();
        List<PacketFilteringProfile> metergroups = new List<PacketFilteringProfile>();
        metergroups.AddRange(firewallprofile.PacketFilteringProfiles);

        foreach (PacketFilteringProfile mg in metergroups)
        {
            TALTANORTableRow childrow = CreateNodeRow(mg);
            // The child row's rowId is set to the parent profile's identifier, replacing the
            // rule's own identifier that CreateNodeRow assigned.
            childrow.rowId = TALTANORUtility.GuidToString(firewallprofile.Identifier);
            // Child rows show no checkbox, so only whole profiles can be selected.
            childrow.showCheckbox = false;
            childrows.Add(childrow);
        }
        // The parent row id uses the "N" format, the same as GetRowIds produces.
        model.AddRow(firewallprofile, firewallprofile.Identifier.ToString("N"), false, childrows.ToArray());
    }

    /// <summary>
    /// The eight cells match FWProfileTableModel's columns: a blank name cell, protocol, source
    /// address, source port, destination address, destination port, handling, and a blank edit
    /// cell.
    /// </summary>
    private TALTANORTableRow CreateNodeRow(PacketFilteringProfile packetFilteringProfile)
    {
        TALTANORTableCell cell0 = TALTANORTableCell.CreateTextCell("");
        TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(NetworkUtility.GetProtocolType(packetFilteringProfile.Protocol));
        TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(packetFilteringProfile.SourceIpAddress);
        // A port of 0 is shown as an empty cell. For example, 0 gives "" and 443 gives "443". The
        // same rule holds for the destination port.
        TALTANORTableCell cell3 = TALTANORTableCell.CreateNumberCell(packetFilteringProfile.SourcePort == 0 ? string.Empty : packetFilteringProfile.SourcePort.ToString());
        TALTANORTableCell cell4 = TALTANORTableCell.CreateTextCell(packetFilteringProfile.DestinationIpAddress);
        TALTANORTableCell cell5 = TALTANORTableCell.CreateNumberCell(packetFilteringProfile.DestinationPort == 0 ? string.Empty : packetFilteringProfile.DestinationPort.ToString());
        TALTANORTableCell cell6 = TALTANORTableCell.CreateTextCell(NetworkUtility.GetHandleType(packetFilteringProfile.Handling));
        TALTANORTableCell cell7 = TALTANORTableCell.CreateTextCell("");
        TALTANORTableRow row = new TALTANORTableRow(8);
        row.cells = new TALTANORTableCell[]
        {
            cell0,
            cell1,
            cell2,
            cell3,
            cell4,
            cell5,
            cell6,
            cell7,
        };
        // When the row is built by CreateFWProfileTableRow, this id is replaced there with the
        // parent profile's identifier.
        row.rowId = TALTANORUtility.GuidToString(packetFilteringProfile.Identifier);

        return row;
    }
    #endregion
}
