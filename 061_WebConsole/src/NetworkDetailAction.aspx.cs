/*
 * Handles requests from the network detail view. Page_Load reads the action and id from the
 * request, calls the network device manager, and writes back one JSON object built from a
 * Hashtable. The show action fills every detail table: base info, VLANs, address pools, packet
 * filters, destinations and, when present, virtual bridges and routers. The other actions refresh
 * one table, or run a firewall or virtual tenant network operation and then re-query the setting.
 * Private table models turn each domain object into cells, and the Init methods pair those models
 * with row ids to build table views. The static manager field is set at the top of Page_Load and
 * must be set before InitDestinationListTable reads it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using ZenvoNor;
using log4net;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;

public partial class Resource_Network_Action_NetworkDetailAction : TALTANORPage, IRequiresSessionState 
{
    private static readonly log4net.ILog logger =
        log4net.LogManager.GetLogger(typeof(Resource_Network_Action_NetworkDetailAction).Name);

    /// <summary>
    /// Because this field is static, every instance of this page shares it. Page_Load reassigns it
    /// on each request, and InitDestinationListTable reads it, so that method works only after
    /// Page_Load has run its first line.
    /// </summary>
    private static INetworkDeviceManager networkManager = null;

    /// <summary>
    /// An explicit cast, so it throws InvalidCastException if the context's profile is of another
    /// type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// The application object is cast the same way and throws the same exception on a type
    /// mismatch.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Dispatches on the action request parameter. An unrecognized or missing action adds no keys,
    /// so an empty Hashtable is serialized. Each key is added at most once along any path, which
    /// matters because Hashtable.Add throws ArgumentException on a duplicate key.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The as cast gives null rather than throwing when the returned object does not implement
        // INetworkDeviceManager.
        networkManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Hashtable jsonObject = new Hashtable();
        // The same id names the network for every action and is also passed to the packet filter
        // and destination list queries.
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        // This stays null for an unknown action. Otherwise it holds the setting as it stands after
        // the action ran, and the check after the switch reads the firewall flag from it.
        NetworkSetting networkSetting = null;
        switch (Request["action"])
        {
            case "show":
                // Passing false here and true in loadRealData is the only difference between the
                // two queries. A null result sends JSON with no table keys.
                networkSetting = networkManager.QueryNetworkSettingInfo(id, false);
                if (networkSetting == null)
                {
                    break;
                }
                //nodepath
                jsonObject.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], networkSetting.Network.Name, "javascript:void(0);"));
                //baseinformationtable
                jsonObject.Add("baseinformationtable", InitBaseInfoTable(networkSetting));
                //vlanlisttable
                jsonObject.Add("vlanlisttable", InitVlanListTable(networkSetting));
                //ippooltable
                jsonObject.Add("ippooltable", InitAddressPoolTable(networkSetting));
                //packetfiltertable
                jsonObject.Add("packetfiltertable", InitPacketFiterTable(id));
                //destinationListDisplayCountCombBox
                jsonObject.Add("DisplayCountCombBox",
                               TALTANORUtility.CreatePageSizeSelectComboBox("destinationListDisplayCountCombBox", null, "Resource",
                                                                       "Network.NetworkDetail.PageSizes"));
                //destinationlisttable
                jsonObject.Add("destinationlisttable", InitDestinationListTable(id));

                // A null result from the query ends this case early, before the earlier lines read
                // networkSetting.Network.Name, so the null check here is always met.
                if (networkSetting != null && networkSetting.ExistVTNSetting)
                {
                    // The bridge table and the hasExistVTNSetting flag are added together, so a
                    // client that sees the flag also gets the table. The flag is only ever true
                    // when it is present.
                    jsonObject.Add("virtualbridgetable", NetworkUtility.InitVirtualBridgeTable(networkSetting, false));
                    jsonObject.Add("hasExistVTNSetting", networkSetting.ExistVTNSetting);
                }
                
                // With no router definitions the virtualroutertable key is left out entirely
                // rather than sent as an empty table.
                if (networkSetting != null && networkSetting.RouterDefinitions.Count > 0)
                {
                    //virtualroutertable
                    jsonObject.Add("virtualroutertable", this.InitVirtualRouterTable(networkSetting.RouterDefinitions?.ToArray()));
                }
                break;
            case "loadRealData":
                // Rebuilds only the address pool table. InitAddressPoolTable accepts a null
                // setting and then returns a table with no rows.
                networkSetting = networkManager.QueryNetworkSettingInfo(id, true);
                jsonObject.Add("ippooltable", InitAddressPoolTable(networkSetting));
                break;
            case "applyfwsetting":
                // The firewall operation runs before the re-query, so the enableFlag added after
                // the switch reflects the state after the change.
                this.ApplyFirewallSetting(id);
                networkSetting = networkManager.QueryNetworkSetting(id);
                break;
            case "validfwsetting":
            case "invalidfwsetting":
                // Only the id is passed, so validfwsetting and invalidfwsetting reach the manager
                // identically.
                this.ChangeFirewallSettingStatus(id);
                networkSetting = networkManager.QueryNetworkSetting(id);
                break;
            case "vtnSetting":
                // Applies the virtual tenant network first, then re-queries so the bridge table
                // shows the result. No key is added if the setting reports no VTN setting.
                networkManager.ApplyVirtualTenantNetwork(id);
                networkSetting = networkManager.QueryNetworkSetting(id);
                if (networkSetting != null && networkSetting.ExistVTNSetting)
                {
                    jsonObject.Add("virtualbridgetable", NetworkUtility.InitVirtualBridgeTable(networkSetting, false));
                    jsonObject.Add("hasExistVTNSetting", networkSetting.ExistVTNSetting);
                }
                break;
        }

        // Runs after every action, so any case whose final setting has firewall settings reports
        // the first one's EnableFlag. Show and loadRealData qualify too when their queried setting
        // carries firewall settings.
        if (networkSetting != null && networkSetting.FirewallSettings != null && networkSetting.FirewallSettings.Count > 0)
        {
            jsonObject.Add("enableFlag", networkSetting.FirewallSettings[0].EnableFlag);
        }

        // The whole response is this single JSON object, written directly to the output.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(jsonObject));
    }
    /// <summary>
    /// Update Firewall Setting Status
    /// </summary>
    /// <param name="networkId"></param>
    private void ChangeFirewallSettingStatus(Guid networkId)
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // Only the network id is passed, so the new status is not chosen on this side.
        manager.UpdateFirewallSettingStatus(networkId);
    }

    private void ApplyFirewallSetting(Guid networkId)
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // Looks the manager up again instead of reading the static field, then reapplies the
        // firewall setting for this network.
        manager.ReapplyFirewallSetting(networkId);
    }

    /// <summary>
    /// initialize Base info Table
    /// </summary>
    /// <param name="networkSetting"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitBaseInfoTable(NetworkSetting networkSetting)
    {
        // Without a network the view has no table model. Otherwise the model keeps the page so its
        // rows can read global resource strings.
        if (networkSetting != null && networkSetting.Network != null)
        {
            BaseInfoTableModel model = new BaseInfoTableModel(this);
            model.SetObject(networkSetting.Network);
            return new TALTANORObjectTableView { tableModel = model };
        }
        return new TALTANORObjectTableView();
    }
    /// <summary>
    /// initialize VLAN list Table
    /// </summary>
    /// <param name="networkSetting"></param>
    /// <returns></returns>
    private TALTANORTableView InitVlanListTable(NetworkSetting networkSetting)
    {
        if (networkSetting != null)
        {
            // The four columns match ConvertToCell cases 0 to 3: switch, name, type and VLAN id.
            VlanListTableModel vlanListTableModel = new VlanListTableModel(4);
            // Objects and row ids come from two ToArray calls on the same list, so row id i is the
            // identifier of VLAN i as long as the list is not changed between the calls.
            vlanListTableModel.SetObjects(networkSetting.VlanDefinitions?.ToArray(), SetVlanRowId(networkSetting.VlanDefinitions?.ToArray()));

            // Sorts on column 0, whose sort value is the switch name or the all-switches label.
            vlanListTableModel.Sort(0, true);
            TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(vlanListTableModel);

            return tableView;
        }
        return new TALTANORTableView();
    }

    private string[] SetVlanRowId(VlanDefinition[] vlanDefinitions)
    {
        // One id per definition in array order, each a Guid in N format: 32 hex digits without
        // hyphens. For example, 0f8fad5b-d9cb-469f-a165-70867728950e becomes
        // 0f8fad5bd9cb469fa16570867728950e.
        string[] rowIdList = new string[vlanDefinitions.Length];
        int count = 0;
        foreach (VlanDefinition vlanDefinition in vlanDefinitions)
        {
            rowIdList[count] = vlanDefinition.Identifier.ToString("N");
            count++;
        }
        return rowIdList;
    }
    /// <summary>
    /// Initializes the address pool table.
    /// </summary>
    /// <param name="networkSetting">The network setting.</param>
    /// <returns></returns>
    private TALTANORTableView InitAddressPoolTable(NetworkSetting networkSetting)
    {
        TALTANORTableView addressPoolTableView = new TALTANORTableView();
        // The four columns match ConvertToCell cases 0 to 3: name link, range, mask or prefix, and
        // usage.
        IPPoolTableModel ipPoolTableModel = new IPPoolTableModel(4);
        // An empty or missing pool list still yields a four-column table view with no rows, not an
        // empty TALTANORTableView.
        if (networkSetting != null && networkSetting.IpAddressPools != null && networkSetting.IpAddressPools.Count > 0)
        {
            ipPoolTableModel.SetObjects(networkSetting.IpAddressPools?.ToArray());
        }
        addressPoolTableView = TALTANORUtility.CreateTALTANORTableView(ipPoolTableModel);
        return addressPoolTableView;
    }

    /// <summary>
    /// Initializes the packet filter table.
    /// </summary>
    /// <param name="networkId">The network id.</param>
    /// <returns></returns>
    private TALTANORTableView InitPacketFiterTable(Guid networkId)
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // Queries the setting on its own rather than taking one from the caller, so this table
        // reflects QueryNetworkSetting and not QueryNetworkSettingInfo.
        NetworkSetting ns = manager.QueryNetworkSetting(networkId);

        // Falls back to an empty FirewallSetting when there is none, so the profile lookup always
        // gets a non-null setting. Only the first firewall setting is ever shown.
        FirewallSetting firewallSetting = new FirewallSetting();
        if (ns.FirewallSettings != null && ns.FirewallSettings.Count > 0)
        {
            firewallSetting = ns.FirewallSettings[0];
        }

        List<FirewallPacketFilteringProfile> profiles = NetworkUtility.GetFirewallPacketFilteringProfiles(firewallSetting);
        // Eight columns are passed to the shared builder together with the profiles.
        TALTANORTableView tableView = NetworkUtility.CreatePacketFilterTableModel(8, profiles.ToArray());

        return tableView;
    }

    /// <summary>
    /// Initializes the destination list table.
    /// </summary>
    /// <param name="networkId">The network id.</param>
    /// <returns></returns>
    private TALTANORTableView InitDestinationListTable(Guid networkId)
    {
        // The page size is read with the same keys given to the page size combo box built in
        // Page_Load.
        int maxRow = TALTANORUtility.GetCurrentPageSize(null, "Resource", "Network.NetworkDetail.PageSizes");

        // Relies on the static networkManager that Page_Load sets before any table is built.
        ApplyServerGroup[] groupList = GetServerGroup(networkManager.EnumerateVlanDetailSettingByNetworkId(networkId));

        // The three columns match DestinationListTableModel.ConvertToCell cases 0 to 2.
        TALTANORTableView tableView = InitDestinationListTableModel(groupList, maxRow, 3);

        // Saved under the same name as its JSON key.
        TALTANORUtility.SaveDetailTableView(tableView, "destinationlisttable"); //Save DetailTableView To Session

        return tableView;
    }
    /// <summary>
    /// Initialize Destination List Table Model
    /// </summary>
    /// <param name="groupList"></param>
    /// <param name="maxRow"></param>
    /// <param name="columnCount"></param>
    /// <returns></returns>
    private TALTANORTableView InitDestinationListTableModel(ApplyServerGroup[] groupList, int maxRow, int columnCount)
    {
        // A null or empty group list returns a bare TALTANORTableView with no model and no page size.
        if (groupList != null && groupList.Length > 0)
        {
            DestinationListTableModel destinationListTableModel = new DestinationListTableModel(columnCount);
            // Row ids are the group identifiers in N format, paired with the groups by index.
            destinationListTableModel.SetObjects(groupList, setRowId(groupList));
            // Sorting on column 0 uses the group name, which ConvertToCell sets as the sort value.
            destinationListTableModel.Sort(0, true);
            // This is the only view in this class built with a row limit, maxRow.
            return TALTANORUtility.CreateTALTANORTableView(destinationListTableModel, maxRow);
        }
        return new TALTANORTableView();
    }
    /// <summary>
    /// Set Row ID
    /// </summary>
    /// <param name="groupList"></param>
    /// <returns></returns>
    private string[] setRowId(ApplyServerGroup[] groupList)
    {
        // Index-aligned with groupList, which SetObjects receives in the same order.
        string[] rowIdList = new string[groupList.Length];
        int count = 0;
        foreach (ApplyServerGroup groupServer in groupList)
        {
            rowIdList[count] = groupList[count].Identifier.ToString("N");
            count++;
        }
        return rowIdList;
    }

    /// <summary>
    /// Converts the server groups and their VLAN details to destination list rows.
    /// </summary>
    /// <param name="dic"></param>
    /// <returns></returns>
    private ApplyServerGroup[] GetServerGroup(Dictionary<ServerGroup, VlanDetail[]> dic)
    {
        // One ApplyServerGroup is built per dictionary key, in the dictionary's enumeration order.
        // The later sort on name sets the order shown.
        List<ApplyServerGroup> groupList = new List<ApplyServerGroup>();
        foreach (ServerGroup serverGroup in dic.Keys)
        {
            ApplyServerGroup applyServerGroup = new ApplyServerGroup();
            applyServerGroup.ServerGroupName = serverGroup.Name;
            applyServerGroup.Identifier = serverGroup.Identifier;
            applyServerGroup.SettingSourceType = serverGroup.Type;
            applyServerGroup.ParentId = serverGroup.ParentGroupId;

            VlanDetail[] vlanDetails = dic[serverGroup];
            if (vlanDetails != null && vlanDetails.Length > 0)
            {
                // NIC numbers are joined with commas in array order; for example, details with
                // NicNumber 1, 3 and 4 give "1,3,4". With no details, NICs stays null.
                applyServerGroup.NICs = vlanDetails[0].NicNumber.ToString();
                for (int index = 1; index < vlanDetails.Length; index++)
                {
                    applyServerGroup.NICs = applyServerGroup.NICs + "," + vlanDetails[index].NicNumber.ToString();
                }
            }
            groupList.Add(applyServerGroup);
        }
        return groupList.ToArray();
    }

    #region Private Class --> Destination List Table Model
    /// <summary>
    /// Builds three cells per destination group: a name that links according to group type, a type
    /// label, and the NIC list.
    /// </summary>
    private class DestinationListTableModel : TALTANORTableModel
    {
        public DestinationListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell tableCell = null;
            ApplyServerGroup appServerGroup = obj as ApplyServerGroup;

            switch (column)
            {
                case 0:
                    string url = "";
                    // General groups link through the perspective change URL, with the identifier
                    // given twice. The three machine types get a script call carrying the parent
                    // group id and the group's own id, both in N format. Any other type shows
                    // plain text.
                    if (appServerGroup.SettingSourceType == ServerGroupType.General)
                    {
                        url = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", appServerGroup.Identifier, appServerGroup.Identifier);
                        tableCell = TALTANORTableCell.CreateLinkCell(appServerGroup.ServerGroupName, url);
                    }
                    else if (appServerGroup.SettingSourceType == ServerGroupType.Physical
                        || appServerGroup.SettingSourceType == ServerGroupType.VM
                        || appServerGroup.SettingSourceType == ServerGroupType.VMServer)
                    {
                        url = "javascript:changePerspectiveAndOpenDetailView('Operating','" + appServerGroup.ParentId.ToString("N") + "', openModelPropertyPage, true, {id:'" + appServerGroup.Identifier.ToString("N") + "', groupId:'" + appServerGroup.ParentId.ToString("N") + "'})";
                        tableCell = TALTANORTableCell.CreateLinkCell(appServerGroup.ServerGroupName, url);
                    }
                    else
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(appServerGroup.ServerGroupName);
                    }
                    // Every branch above sets tableCell, so the name text always becomes the sort
                    // value used by Sort(0, true).
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case 1:
                    // The label mirrors the branching in column 0: General gives the group text,
                    // and the three machine types give the model text.
                    tableCell = TALTANORTableCell.CreateTextCell(GetResource(appServerGroup.SettingSourceType));
                    break;
                case 2:
                    tableCell = TALTANORTableCell.CreateTextCell(appServerGroup.NICs);
                    break;
            }
            // Columns other than 0 to 2 return null.
            return tableCell;

        }
        /// <summary>
        /// Get Resource
        /// </summary>
        /// <param name="serverGroupType"></param>
        /// <returns></returns>
        private string GetResource(ServerGroupType serverGroupType)
        {
            // Any ServerGroupType value not listed maps to the unknown text.
            switch (serverGroupType)
            {
                case ServerGroupType.General:
                    return Resources.Messages.Text_Group;
                case ServerGroupType.Physical:
                case ServerGroupType.VM:
                case ServerGroupType.VMServer:
                    return Resources.Messages.Text_Model;
                default:
                    return Resources.Messages.Text_Unknown;
            }
        }
    }
    #endregion
    #region Private Class --> ApplyServerGroup

    /// <summary>
    /// Plain holder for one destination row, filled by GetServerGroup from a ServerGroup and its
    /// VLAN details.
    /// </summary>
    private class ApplyServerGroup 
    {
        private string serverGroupName;
        private string nics;
        private Guid identifier;
        /// <summary>
        /// Copied from ServerGroup.Type. It drives both the link form in column 0 and the type
        /// label in column 1.
        /// </summary>
        private ServerGroupType settingSourceType;
        private Guid parentId;

        public Guid ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }
       public ServerGroupType SettingSourceType
        {
            get { return settingSourceType; }
            set { settingSourceType = value; }
        }
        public string ServerGroupName
        {
            get { return serverGroupName; }
            set { serverGroupName = value; }
        }

        /// <summary>
        /// Holds the comma-joined NIC numbers, or null when the group had no VLAN details.
        /// </summary>
        public string NICs
        {
            get { return nics; }
            set { nics = value; }
        }

        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }
    } 
    #endregion
    #region Private Class --> BaseInfoTableModel

    /// <summary>
    /// Builds a two-column label and value table of the network. The page reference lets it fetch
    /// global resource strings by name.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }
        /// <summary>
        /// Returns five rows in fixed order: name, tag, open scope, apply group and description.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // InitBaseInfoTable only ever passes a non-null Network, and this cast relies on that.
            Network network = obj as Network;
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            TALTANORTableCell rowName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
            // Only the name row's label and value cells get a 50% width.
            rowName.width = "50%";
            cells.Add(rowName);

            TALTANORTableCell rowNameValue = null;
            if (network.Name != null)
            {
                rowNameValue = TALTANORTableCell.CreateTextCell(network.Name);
            }
            else
            {
                // A missing name gives a bare cell rather than a text cell.
                rowNameValue = new TALTANORTableCell();
            }
            rowNameValue.width = "50%";
            cells.Add(rowNameValue);
            TALTANORTableRow rowNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

            // The tag, pool-type, server-group and description rows are each built from the same
            // growing cells list, so later rows carry the cells of the earlier ones. Whether a row
            // shows only its own pair depends on what CreateTALTANORTableRow takes from the list, so
            // check that before reordering these steps or clearing the list between them.
            TALTANORTableCell rowTag = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Tag);
            cells.Add(rowTag);

            TALTANORTableCell rowTagValue = null;
            // GetTagByNetworkId returns an empty string for a missing tag, so this shows an empty
            // text cell rather than a bare cell.
            string tag = GetTagByNetworkId(network.Identifier);
            if (tag != null)
            {
                rowTagValue = TALTANORTableCell.CreateTextCell(tag);
            }
            else
            {
                rowTagValue = new TALTANORTableCell();
            }
            cells.Add(rowTagValue);

            TALTANORTableRow rowTagRow = TALTANORUtility.CreateTALTANORTableRow(cells);

            TALTANORTableCell rowResourcePoolType = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Open_Scope"));
            cells.Add(rowResourcePoolType);

            TALTANORTableCell rowResourcePoolTypeValue = null;
            string resourcePoolType = GetResourcePoolTypeText(network.ResourcePoolType);
            if (resourcePoolType != null)
            {
                rowResourcePoolTypeValue = TALTANORTableCell.CreateTextCell(resourcePoolType);
            }
            else
            {
                rowResourcePoolTypeValue = new TALTANORTableCell();
            }
            cells.Add(rowResourcePoolTypeValue);

            TALTANORTableRow rowResourcePoolTypeRow = TALTANORUtility.CreateTALTANORTableRow(cells);


            TALTANORTableCell rowServerGroup = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Apply_Group"));
            cells.Add(rowServerGroup);

            TALTANORTableCell rowServerGroupValue = null;
            // Finds the group for the network's TenantId among the available groups. When there is
            // no match, the name is an empty string.
            ServerGroup[] AvailableGroups = MachineProfileUtility.GetAvailableGroup();
            ServerGroup groupInfo = MachineProfileUtility.GetServerGroupByTenantId(network.TenantId, AvailableGroups);
            string serverGroup = groupInfo == null ? "" : groupInfo.Name;
            if (serverGroup != null)
            {
                rowServerGroupValue = TALTANORTableCell.CreateTextCell(serverGroup);
            }
            else
            {
                rowServerGroupValue = new TALTANORTableCell();
            }
            cells.Add(rowServerGroupValue);
            TALTANORTableRow rowServerGroupRow = TALTANORUtility.CreateTALTANORTableRow(cells);

            TALTANORTableCell rowDescription = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Description);
            cells.Add(rowDescription);

            TALTANORTableCell descriptionValue = null;
            // A null description gives a bare cell.
            if (network.Description != null)
            {
                descriptionValue = TALTANORTableCell.CreateTextCell(network.Description);
            }
            else
            {
                descriptionValue = new TALTANORTableCell();
            }
            cells.Add(descriptionValue);

            TALTANORTableRow rowDescriptionRow = TALTANORUtility.CreateTALTANORTableRow(cells);
            return new TALTANORTableRow[]
                       {
                           rowNameRow,
                           rowTagRow,
                           rowResourcePoolTypeRow,
                           rowServerGroupRow,
                           rowDescriptionRow
                       };
        }
        /// <summary>
        /// Gets the tag by network.
        /// </summary>
        /// <param name="NetworkId">The network id.</param>
        /// <returns></returns>
        private string GetTagByNetworkId(Guid NetworkId)
        {
            INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
            string tagDesc = manager.GetTagByNetworkId(NetworkId);
            // Null and empty tags both come back as an empty string, never null.
            if (tagDesc != null && !string.IsNullOrEmpty(tagDesc))
            {
                return tagDesc;
            }
            return "";
        }
        /// <summary>
        /// Gets the resource pool type text.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private string GetResourcePoolTypeText(ZenvoNor.ResourcePoolType type)
        {
            string typeValue = "";
            // Dedicated and Shared map to the private and public texts. Any other value keeps the
            // empty starting string.
            switch (type)
            {
                case ZenvoNor.ResourcePoolType.Dedicated: typeValue = (string)page.GetGlobalResourceObject("Messages", "Text_Private"); break;
                case ZenvoNor.ResourcePoolType.Shared: typeValue = (string)page.GetGlobalResourceObject("Messages", "Text_Public"); break;
            }
            return typeValue;
        }
    }

    #endregion

    #region Private Class --> VlanListTableModel

    private class VlanListTableModel : TALTANORTableModel
    {
        public VlanListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell tableCell = null;
            VlanDefinition vlanDefinition = obj as VlanDefinition;
            // A null or non-VLAN object gives a null cell for every column.
            if (vlanDefinition != null)
            {
                switch (column)
                {
                    case 0:
                        // A VLAN without a switch name is labeled with the all-physical-switches
                        // text.
                        if (vlanDefinition.SwitchName != null)
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(vlanDefinition.SwitchName);
                            tableCell.SetSortValue(tableCell.text);
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_AllPhysicalSwitchItem);
                            tableCell.SetSortValue(tableCell.text);
                        }
                        break;
                    case 1:
                        // With a null name, this column's cell stays null.
                        if (vlanDefinition.Name != null)
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(vlanDefinition.Name);
                            tableCell.SetSortValue(tableCell.text);
                        }
                        break;
                    case 2:
                        tableCell = TALTANORTableCell.CreateTextCell(NetworkUtility.VlanTypeToString(vlanDefinition.Type));
                        tableCell.SetSortValue(tableCell.text);
                        break;
                    case 3:
                        // The id text depends on type. Private shows the pair, so PrimaryId 100
                        // and SecondaryId 101 give (100,101). Trunk shows the none symbol, None
                        // shows nothing, and any other type shows PrimaryId, with 0 shown as
                        // empty.
                        string VlanId = "";
                        if (vlanDefinition.Type == VlanType.Private)
                        {
                            VlanId = string.Format("({0},{1})", vlanDefinition.PrimaryId, vlanDefinition.SecondaryId);
                        }
                        else if (vlanDefinition.Type == VlanType.Trunk)
                        {
                            VlanId = Resources.Messages.Symbol_None;
                        }
                        else if (vlanDefinition.Type == VlanType.None)
                        {
                            VlanId = "";
                        }
                        else
                        {
                            if (vlanDefinition.PrimaryId != 0)
                                VlanId = vlanDefinition.PrimaryId.ToString();
                            else
                                VlanId = "";
                        }
                        tableCell = TALTANORTableCell.CreateTextCell(VlanId);
                        break;
                }

            }
            return tableCell;

        }
    }

    #endregion

    #region Private Class --> IPPoolTableModel

    private class IPPoolTableModel : TALTANORTableModel
    {
        public IPPoolTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell tableCell = null;
            IpAddressPool ipAddressPool = obj as IpAddressPool;
            // A null or non-pool object gives a null cell for every column.
            if (ipAddressPool != null)
            {
                switch (column)
                {
                    case 0:
                        // Takes the parent id from the current request and encodes it for a
                        // JavaScript string, since it is placed inside single quotes in the link.
                        // The pool's own id goes in N format.
                        string parentId = HttpUtility.JavaScriptStringEncode(HttpContext.Current.Request["id"]);
                        // The same parameters are sent as both page and action parameters.
                        // networkNodeId is read on the client from the left tree's selected node.
                        string btnUrl = @"javascript:openSettingView('Resource/Network/AddressPoolDetail.aspx', 'Resource/Network/Action/AddressPoolDetailAction.aspx', {parameters:{action : 'show',id :'" + ipAddressPool.Identifier.ToString("N") + "',parentId :'" + parentId + "',networkNodeId : mainbody.lefttree.selected.id},actionParameters:{action : 'show',id :'" + ipAddressPool.Identifier.ToString("N") + "',parentId :'" + parentId + "',networkNodeId : mainbody.lefttree.selected.id}})";
                        string ipPoolName = null;
                        // Pools with a null or empty name show unnamed with a resource tooltip.
                        // Named pools use the name itself as the tooltip.
                        if (string.IsNullOrEmpty(ipAddressPool.Name))
                        {
                            ipPoolName = "unnamed";
                            tableCell = TALTANORTableCell.CreateLinkCell(ipPoolName, btnUrl);
                            tableCell.title = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_AddressPoolNoName");
                        }
                        else
                        {
                            ipPoolName = ipAddressPool.Name;
                            tableCell = TALTANORTableCell.CreateLinkCell(ipPoolName, btnUrl);
                            tableCell.title = ipPoolName;
                        }
                        break;
                    case 1:
                        tableCell = TALTANORTableCell.CreateTextCell(GetIpRangeStr(ipAddressPool));
                        break;
                    case 2:
                        // IPv4 pools show the subnet mask, or empty text if there is none. Any
                        // other version shows the prefix length.
                        if (IpVersionType.IPv4.Equals(ipAddressPool.IpVersion))
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(ipAddressPool.SubnetMask != null ? ipAddressPool.SubnetMask.ToString() : string.Empty);
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(ipAddressPool.SubnetPrefixLength.ToString());
                        }
                        break;
                    case 3:
                        // Usage is shown only when the pool has range text and an assignment;
                        // otherwise the cell is an empty text cell.
                        if (!string.IsNullOrEmpty(GetIpRangeStr(ipAddressPool)) && ipAddressPool.Assignment != null)
                        {
                            // At 100000 addresses or more, the total is replaced by an ellipsis
                            // and a tooltip is added. Below that, the label is assigned, the slash
                            // symbol, then total, so 25 and 200 give 25, slash, 200. Ratio is
                            // formatted with F0, so 37.6 shows as 38.
                            if (ipAddressPool.Assignment.Total >= 100000)
                            {
                                double ratio = ipAddressPool.Assignment.Ratio;
                                tableCell = TALTANORTableCell.CreateProgressCell(ratio.ToString("F0"), 50, ipAddressPool.Assignment.Assigned.ToString() + Resources.Messages.Symbol_Slash + "…");
                                tableCell.title = Resources.Messages.Text_OverMaxValue;
                            }
                            else
                            {
                                tableCell = TALTANORTableCell.CreateProgressCell(ipAddressPool.Assignment.Ratio.ToString("F0"), 50, ipAddressPool.Assignment.Assigned + Resources.Messages.Symbol_Slash + ipAddressPool.Assignment.Total);
                            }
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell("");
                        }
                        break;
                }
            }
            return tableCell;
        }

        private string GetIpRangeStr(IpAddressPool ipAddressPool)
        {
            string range = string.Empty;
            if (ipAddressPool.IpAddressRanges != null && ipAddressPool.IpAddressRanges.Count > 0)
            {
                foreach (IpAddressRange ipAddressRange in ipAddressPool.IpAddressRanges)
                {
                    // Bitwise tests, so a range that has either flag among others still qualifies.
                    // Ranges with neither flag are skipped.
                    if ((ipAddressRange.Type & IpAddressRangeType.Enable) == IpAddressRangeType.Enable
                        || (ipAddressRange.Type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring)
                    {

                        if (ipAddressRange.StartAddress == null)
                            break;
                        range = ipAddressRange.StartAddress.ToString();

                        if (ipAddressRange.EndAddress == null)
                            break;
                        range += " - " + ipAddressRange.EndAddress.ToString();
                        break;
                    }
                }
            }
            return range;
        }
    }
    #endregion

    #region Private Class --> vRouterTableModel
    /// <summary>
    /// v-router model
    /// </summary>
    private class vRouterTableModel : TALTANORTableModel
    {
        public vRouterTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Two columns: router name and default gateway text. A null value shows and sorts as an
        /// empty string.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell tableCell = null;
            RouterDefinition routerDefinition = obj as RouterDefinition;

            if (routerDefinition != null)
            {
                switch (column)
                {
                    case 0:
                        if (routerDefinition.Name != null)
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(routerDefinition.Name);
                            tableCell.SetSortValue(routerDefinition.Name);
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(string.Empty);
                            tableCell.SetSortValue(string.Empty);
                        }
                        break;
                    case 1:
                        if (routerDefinition.DefaultGateway != null)
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(routerDefinition.DefaultGateway.ToString());
                            tableCell.SetSortValue(routerDefinition.DefaultGateway.ToString());
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(string.Empty);
                            tableCell.SetSortValue(string.Empty);
                        }
                        break;
                }
            }
            return tableCell;
        }
    }
    /// <summary>
    /// Get the router Definition rowId list.
    /// </summary>
    /// <param name="routerDefinitions"></param>
    /// <returns></returns>
    private static string[] GetRouterDefinitionRowId(RouterDefinition[] routerDefinitions)
    {
        // Returns an empty array for null or empty input. Otherwise it returns one id per router
        // in array order, formatted by GuidToString.
        List<string> routerDefinitionList = new List<string>();
        if (routerDefinitions != null && routerDefinitions.Length > 0)
        {
            foreach (RouterDefinition routerDefine in routerDefinitions)
            {
                routerDefinitionList.Add(TALTANORUtility.GuidToString(routerDefine.Identifier));
            }
        }
        return routerDefinitionList.ToArray();
    }
    /// <summary>
    /// InitVirtualRouterTable
    /// </summary>
    /// <returns>The virtual router table view.</returns>
    private TALTANORTableView InitVirtualRouterTable(RouterDefinition[] routerDefinitions)
    {
        TALTANORTableView switchTableView = new TALTANORTableView();
        // The two columns match vRouterTableModel.ConvertToCell cases 0 and 1. With no routers,
        // the view holds a model without rows.
        vRouterTableModel expansionSwitchTableModel = new vRouterTableModel(2);
        if (routerDefinitions != null && routerDefinitions.Length > 0)
        {
            expansionSwitchTableModel.SetObjects(routerDefinitions, GetRouterDefinitionRowId(routerDefinitions));
        }

        switchTableView = TALTANORUtility.CreateTALTANORTableView(expansionSwitchTableModel);
        return switchTableView;
    }
    #endregion
}
