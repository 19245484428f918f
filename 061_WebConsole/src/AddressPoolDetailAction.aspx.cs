/*
 * Answers a request whose "action" parameter selects what to build; only "show" produces output.
 * For "show", it loads one IP address pool detail by the "id" parameter through the network device
 * manager. From that detail it builds four entries: a node path back to the owning network, a
 * name/value base information table, a page size combo box and a lease list table. The hashtable
 * is serialized to JSON and written to the response. BaseInfoTableModel turns the detail into
 * label/value rows, and IPLeaseListTableModel turns each assigned address into four cells.
 * InitNodePath reads the static manager, so Page_Load has to assign it before any helper runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using Resources;

public partial class Resource_Network_Action_AddressPoolDetailAction : TALTANORPage
{
    /// <summary>
    /// logger
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Network_Action_AddressPoolDetailAction).Name);

    /// <summary>
    /// Static, so every page instance and request shares this one field; Page_Load reassigns it on
    /// each request before the helpers read it.
    /// </summary>
    private static INetworkDeviceManager networkManager = null;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        //Get Manager
        networkManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;

        var result = new System.Collections.Hashtable();
        // A missing or unrecognised action matches no case and leaves the hashtable empty, so an
        // empty object is still serialized and written.
        string cmd = Request["action"];
        switch (cmd)
        {
            case "show":
                // The parsed Guid is the only lookup key; the node path, base table and lease
                // table are all derived from the single detail object returned here.
                Guid networkid = TALTANORUtility.StringToGuid(Request["id"]);
                //Get IP address detail.
                IpAddressDetail ipAddressDetail = networkManager.QueryIpAddressDetailById(networkid);
                result.Add("nodepath", InitNodePath(ipAddressDetail));
                result.Add("baseinformationtable", InitBaseInfoTable(ipAddressDetail));
                // The combo box and CreateIPLeaseListTableView both pass the key
                // "Network.AddressPoolDetail.IPLeaseList.PageSizes", so the offered page sizes and
                // the page size actually used come from the same setting; renaming one without the
                // other would split them.
                result.Add("ipleaselisttablecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("ipleaselisttablecombobox", null, "Resource", "Network.AddressPoolDetail.IPLeaseList.PageSizes"));
                result.Add("ipleaselisttable", InitIPLeaseListTable(ipAddressDetail));
                break;
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(result));
    }
    /// <summary>
    /// Init nodepath
    /// </summary>
    /// <param name="ipAddressDetail">IpAddressDetail</param>
    /// <returns>TALTANORMenu</returns>
    private TALTANORMenu InitNodePath(IpAddressDetail ipAddressDetail)
    {
        // The parent network id comes from the request, not from the detail, and is used both to
        // load the network setting that labels the parent node and inside the back link.
        Guid parentId = TALTANORUtility.StringToGuid(Request["parentId"]);
        NetworkSetting networkSetting = networkManager.QueryNetworkSetting(parentId);
        string networkNodeId = Request["networkNodeId"];
        string displayName = null;

        // displayName stays null when the detail or its pool is missing; a pool with a null or
        // empty name is shown as "unnamed".
        if (ipAddressDetail != null && ipAddressDetail.IpAddressPool != null)
        {
            if (string.IsNullOrEmpty(ipAddressDetail.IpAddressPool.Name))
                displayName = "unnamed";
            else
                displayName = ipAddressDetail.IpAddressPool.Name;
        }

        // Builds a javascript: link that reopens the network detail view with action 'show' and
        // the parent id in both the parameters and actionParameters blocks; the parentId inside
        // them is not a server value but the expression mainbody.lefttree.selected.id, evaluated
        // in the browser.
        string changeURL = "javascript:openSettingView('Resource/Network/NetworkDetail.aspx','Resource/Network/Action/NetworkDetailAction.aspx'," +
            "{parameters:{ action : 'show', id : '" + TALTANORUtility.GuidToString(parentId) + "' , parentId : mainbody.lefttree.selected.id}," +
            "actionParameters:{action : 'show',id : '" + TALTANORUtility.GuidToString(parentId) + "' , parentId : mainbody.lefttree.selected.id}})";

        // The last argument is a script that returns without navigating.
        return TALTANORUtility.GetNodepath(networkNodeId, networkSetting.Network.Name, changeURL, displayName, "javascript:return void(0);");
    }
    /// <summary>
    /// Init baseInformationTable
    /// </summary>
    /// <param name="ipAddressDetail">IpAddressDetail</param>
    /// <returns>TALTANORObjectTableView</returns>
    private TALTANORObjectTableView InitBaseInfoTable(ZenvoNor.Model.IpAddressDetail ipAddressDetail)
    {
        // A null detail yields a view with no table model set.
        if (ipAddressDetail != null)
        {
            BaseInfoTableModel tableModel = new BaseInfoTableModel(this);
            tableModel.SetObject(ipAddressDetail);
            return new TALTANORObjectTableView { tableModel = tableModel };
        }
        else
        {
            return new TALTANORObjectTableView();
        }
    }
    /// <summary>
    /// Init IP lease lsit table view
    /// </summary>
    /// <param name="ipAddressDetail">IpAddressDetail</param>
    /// <returns>TALTANORTableView</returns>
    private TALTANORTableView InitIPLeaseListTable(IpAddressDetail ipAddressDetail)
    {
        TALTANORTableView tableView = null;
        if (ipAddressDetail != null
            && ipAddressDetail.Assigned != null
            && ipAddressDetail.Assigned.Count > 0)
        {
            // Reached only when Assigned is non-null and has at least one entry; the rows are then
            // sorted on column 0, whose sort value ConvertToCell sets from each IP address.
            tableView = CreateIPLeaseListTableView(ipAddressDetail.Assigned?.ToArray());
            tableView.tableModel.Sort(0, true);
        }
        else
        {
            // With no assigned addresses the view still gets a four-column model, keeping the same
            // shape as the populated case.
            tableView = new TALTANORTableView();
            //Create default model
            IPLeaseListTableModel tableModel = new IPLeaseListTableModel(4);
            tableView.tableModel = tableModel;
        }

        //Store the table info as session
        TALTANORUtility.SaveDetailTableView(tableView, "ipleaselisttable");
        return tableView;
    }
    /// <summary>
    /// Create IPLeaseListTable
    /// </summary>
    /// <param name="assignedIpList">AssignedIpAddress[]</param>
    /// <returns>TALTANORTableView</returns>
    private TALTANORTableView CreateIPLeaseListTableView(AssignedIpAddress[] assignedIpList)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        //Create new tableModel
        IPLeaseListTableModel tableModel = new IPLeaseListTableModel(4);
        // Objects and row ids are passed together; each id is an entry's IpAddressDefinitionId
        // converted to a string.
        tableModel.SetObjects(assignedIpList, GetIPLeaseListTableRowId(assignedIpList));

        // The first argument is null, and the key matches the one given to the page size combo box
        // in Page_Load.
        int pagesize = TALTANORUtility.GetCurrentPageSize(null, "Resource", "Network.AddressPoolDetail.IPLeaseList.PageSizes");
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pagesize);


        return tableView;
    }

    /// <summary>
    /// Collects one id string per non-null entry, in array order; for example three entries with
    /// the middle one null give two ids.
    /// </summary>
    private string[] GetIPLeaseListTableRowId(AssignedIpAddress[] assignedIpList)
    {
        List<string> rowIdList = new List<string>();
        foreach (AssignedIpAddress assignedIp in assignedIpList)
        {
            if (assignedIp != null)
            {
                rowIdList.Add(TALTANORUtility.GuidToString(assignedIp.IpAddressDefinitionId));
            }
        }
        return rowIdList.ToArray();
    }

    /// <summary>
    /// Class for the base information table of the address pool detail action.
    /// </summary>
    class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Kept so ConvertToRows can read page-local resources for the public address labels.
        /// </summary>
        private TALTANORPage page;
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }
        #region implementation of TALTANORObjectTableModel
        /// <summary>
        /// Convert object to TALTANOR table rows.
        /// </summary>
        /// <param name="obj">Base Information object</param>
        /// <returns>TALTANOR table rows</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // An object that is not an IpAddressDetail leaves addressPool null; rows are still
            // produced, with empty values and the IPv4 layout.
            IpAddressDetail ipAddressDetail = obj as IpAddressDetail;
            IpAddressPool addressPool = null;
            if (ipAddressDetail != null)
            {
                addressPool = ipAddressDetail.IpAddressPool;
            }
            List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
            IpAddressRange ipAddressRange = null;
            IpAddressRange[] ipAddressRanges = null;
            // Picks the first range whose Type has the Enable or the Monitoring flag set; the
            // bitwise test matches a range carrying either bit among other flags. If no range
            // qualifies, ipAddressRange stays null and the start, end and public address values
            // are empty.
            if (addressPool != null && addressPool.IpAddressRanges != null && addressPool.IpAddressRanges.Count > 0)
            {
                ipAddressRanges = addressPool.IpAddressRanges?.ToArray();
                foreach (IpAddressRange range in ipAddressRanges)
                {
                    if (((range.Type & IpAddressRangeType.Enable) == IpAddressRangeType.Enable)
                        || ((range.Type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring))
                    {
                        ipAddressRange = range;
                        break;
                    }
                }
            }
            var rowList = new List<TALTANORTableRow>();

            TALTANORTableCell cell;
            //Name
            cell = TALTANORTableCell.CreateTextCell(Messages.Text_Name);
            // Only the two cells of the name row get an explicit 50% width.
            cell.width = "50%";
            cellList.Add(cell);

            cell = TALTANORTableCell.CreateTextCell(addressPool != null && 
                                               addressPool.Name != null ? 
                                               addressPool.Name : string.Empty);
            cell.width = "50%";
            cellList.Add(cell);
            
            rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));
            
            //StartIpAddress
            cell = TALTANORTableCell.CreateTextCell(Messages.Text_StartIPAddress);
            cellList.Add(cell);
            
            // Addresses are shown through ToString and fall back to an empty string when the range
            // or the address is null.
            cell = TALTANORTableCell.CreateTextCell(ipAddressRange != null && 
                                               ipAddressRange.StartAddress != null ? 
                                               ipAddressRange.StartAddress.ToString() : string.Empty);
            cellList.Add(cell);
            
            rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));

            //EndIpAddress
            cell = TALTANORTableCell.CreateTextCell(Messages.Text_EndIPAddress);
            cellList.Add(cell);

            cell = TALTANORTableCell.CreateTextCell(ipAddressRange != null && 
                                               ipAddressRange.EndAddress != null ? 
                                               ipAddressRange.EndAddress.ToString() : string.Empty);
            cellList.Add(cell);
            
            rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));

            // A null pool is treated like IPv4, so it shows the subnet mask and public address
            // rows; any other IP version shows the prefix length instead and omits the public
            // rows.
            if (addressPool == null || ZenvoNor.IpVersionType.IPv4.Equals(addressPool.IpVersion))
            {
                //Subnet mask
                cell = TALTANORTableCell.CreateTextCell(Messages.Text_SubnetMask);
                cellList.Add(cell);

                cell = TALTANORTableCell.CreateTextCell(addressPool != null &&
                                                   addressPool.SubnetMask != null ?
                                                   addressPool.SubnetMask.ToString() : string.Empty);
                cellList.Add(cell);

                rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));
            }
            else
            {
                //Subnet prefix length
                cell = TALTANORTableCell.CreateTextCell(Messages.Text_SubNetPrefixIPv6);
                cellList.Add(cell);

                // addressPool is non-null here because a null pool takes the IPv4 branch; for
                // example an IPv6 pool with prefix length 64 shows "64".
                int prefixInt = addressPool.SubnetPrefixLength;
                cell = TALTANORTableCell.CreateTextCell(prefixInt.ToString());
                cellList.Add(cell);

                rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));
            }

            //Gwteway
            cell = TALTANORTableCell.CreateTextCell(Messages.Text_DefaultGateway);
            cellList.Add(cell);

            cell = TALTANORTableCell.CreateTextCell(addressPool != null &&                                               
                                               addressPool.Gateway != null ? 
                                               addressPool.Gateway.ToString() : string.Empty);
            cellList.Add(cell);
            
            rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));

            // The same IPv4 test as above, so an IPv4 pool gets the subnet mask row and the two
            // public address rows, and other versions get neither.
            if (addressPool == null || ZenvoNor.IpVersionType.IPv4.Equals(addressPool.IpVersion))
            {
                //Public Start address
                cell = TALTANORTableCell.CreateTextCell(((string)page.GetLocalResourceObject("Text_PublicStartAddress")));
                // These two labels come from the page's local resources rather than Messages,
                // hence the cast to string.
                cellList.Add(cell);

                cell = TALTANORTableCell.CreateTextCell(ipAddressRange != null && 
                                                   ipAddressRange.PublicStartAddress != null ? 
                                                   ipAddressRange.PublicStartAddress.ToString() : string.Empty);
                cellList.Add(cell);
                
                rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));

                //Public End address
                cell = TALTANORTableCell.CreateTextCell(((string)page.GetLocalResourceObject("Text_PublicEndAddress")));
                cellList.Add(cell);
                
                cell = TALTANORTableCell.CreateTextCell(ipAddressRange != null && 
                                                   ipAddressRange.PublicEndAddress != null ? 
                                                   ipAddressRange.PublicEndAddress.ToString() : string.Empty);
                cellList.Add(cell);
                
                rowList.Add(TALTANORUtility.CreateTALTANORTableRow(cellList));
            }

            return rowList.ToArray();
        }
        #endregion
    }
    /// <summary>
    /// Renders one assigned address per row across four columns: IP address, server group link,
    /// host name with NIC number, and Address text.
    /// </summary>
    class IPLeaseListTableModel : TALTANORTableModel
    {
        public IPLeaseListTableModel(int column)
            : base(column) { }
        /// <summary>
        /// Returns the plain new cell when obj is not an AssignedIpAddress or when column is
        /// outside 0 to 3.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            AssignedIpAddress assignedIpAddress = obj as AssignedIpAddress;
            if (assignedIpAddress != null)
            {
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(assignedIpAddress.IpAddress != null ? assignedIpAddress.IpAddress.ToString() : string.Empty);
                        // The sort value is the IP address object itself when present and an empty
                        // string otherwise, so rows without an address still get a sort value.
                        if (assignedIpAddress.IpAddress != null)
                        {
                            cell.SetSortValue(assignedIpAddress.IpAddress);
                        }
                        else
                        {
                            cell.SetSortValue(string.Empty);
                        }
                        break;
                    case 1:
                        // A link is built only when the group has a non-empty name and a non-empty
                        // id; it switches to the "Operating" perspective for that group, otherwise
                        // the cell is empty text.
                        if (!string.IsNullOrEmpty(assignedIpAddress.GroupName) && assignedIpAddress.ServerGroupId != Guid.Empty)
                        {
                            string action = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", assignedIpAddress.ServerGroupId, assignedIpAddress.ServerGroupId);
                            cell = TALTANORTableCell.CreateLinkCell(assignedIpAddress.GroupName, action);
                            cell.SetSortValue(assignedIpAddress.GroupName);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(string.Empty);
                            cell.SetSortValue(cell.text);
                        }
                        break;
                    case 2:
                        // Column 2 is a container holding a host name cell and a NIC number cell,
                        // and it sorts by the host name text alone.
                        cell.type = "container";
                        TALTANORTableCell hostNameCell = null;
                        TALTANORTableCell nicNumberCell = null;
                        // The host link needs a host name, a server definition id and a server
                        // group id; if any is missing, the host part is empty text.
                        if (!string.IsNullOrEmpty(assignedIpAddress.HostName) &&
                            Guid.Empty != assignedIpAddress.ServerDefinitionId &&
                            Guid.Empty != assignedIpAddress.ServerGroupId)
                        {
                            // The Guids are formatted with "N", 32 hex digits without hyphens; the
                            // script switches to the 'Operating' perspective for the group and
                            // opens the host detail with action 'showhost'.
                            String changeURL = "javascript:changePerspectiveAndOpenDetailView('Operating','" + assignedIpAddress.ServerGroupId.ToString("N") + "', " +
                                "openTargetPage" + ", true" + ", {type : 'hostdetail', " +
                                "parameters : {action : 'showhost', id:'" + assignedIpAddress.ServerDefinitionId.ToString("N") + "'" + ", groupid:'" + assignedIpAddress.ServerGroupId.ToString("N") + "'}})";
                            hostNameCell = TALTANORTableCell.CreateLinkCell(assignedIpAddress.HostName, changeURL);
                        }
                        else
                        {
                            hostNameCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        // A NIC number of 0 counts as none; for example host "web01" with NIC 2
                        // renders "web01" followed by " - 2".
                        if (assignedIpAddress.NicNumber != 0)
                        {
                            nicNumberCell = TALTANORTableCell.CreateTextCell(" - " + assignedIpAddress.NicNumber.ToString());
                        }
                        else
                        {
                            nicNumberCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        cell.cells = new TALTANORTableCell[] { hostNameCell, nicNumberCell };
                        cell.SetSortValue(hostNameCell.text);
                        break;
                    case 3:
                        // A null or empty Address is shown as empty text, and the cell sorts by
                        // its own displayed text.
                        cell = TALTANORTableCell.CreateTextCell(!string.IsNullOrEmpty(assignedIpAddress.Address) ? assignedIpAddress.Address : string.Empty);
                        cell.SetSortValue(cell.text);
                        break;
                }
            }
            return cell;
        }
    }
}
