/*
 * Handles a request that either registers selected network devices as managed or returns a JSON
 * model listing discovered, unmanaged devices of one type. Page_Load reads the "action" request
 * parameter. "register" hands the checkbox selection to RegisterNwDevice and ends without writing
 * a response. Any other value is parsed as a NetworkDeviceType name; matching devices go into a
 * paged two-column table, sortable by name and IP address, which is saved and serialized with the
 * rest of the model. Row ids are device GUIDs in "N" format, and the register path parses the same
 * checkbox parameter into GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model; 

public class Resource_Network_Action_RegisterNWDeviceAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Network_Action_RegisterNWDeviceAction).Name);

    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (global::System.Web.Profile.DefaultProfile)(this.Context.Profile);
        }
    }

    protected global::ASP.global_asax ApplicationInstance
    {
        get
        {
            return (global::ASP.global_asax)(this.Context.ApplicationInstance);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable model = new Hashtable();
        
        // The resource key depends on the action, so each device type can have its own screen
        // memo. The memo is looked up even for "register", although that path never uses it.
        string memo = (string)GetLocalResourceObject("Text_Memo_" + Request["action"]);
        model.Add("memo", memo); // 画面メモ
        string id = Request["id"];

        string action = Request["action"];
        // The "register" path returns before Response.Write, so its response body is empty.
        switch (action)
        {
            case "register":
                this.RegisterNwDevice(Request["unmanagednwdevicelisttable-checkbox"]);
                return;
            default:
                break;
        }

        model.Add("nodepath", TALTANORUtility.GetNodepath(id, memo, "javascript:void(0);"));
        // The action value doubles as the device type name, so an action that is neither
        // "register" nor a NetworkDeviceType member makes Enum.Parse throw.
        List<NetworkDevice> unmanagedNetworkDeviceList = this.GetAllUnmanagedNwDevice(Request["action"]);
        model.Add("returnid", id);
        model.Add("displayCountCombBox", TALTANORUtility
        .CreatePageSizeSelectComboBox("displayCountCombBox"
           , null
           , "Resource"
           , "Network.RegisterNetworkList.PageSizes"));
        int maxRow = TALTANORUtility.GetCurrentPageSize(null, "Resource", "Network.RegisterNetworkList.PageSizes");

        // Two columns, matching the name and IP cases that NwDeviceListTableModel fills.
        TALTANORTableView nwDeviceListTableView =
    InitNwDeviceListTable(unmanagedNetworkDeviceList, maxRow, 2);

        TALTANORTableRowSorter nwDeviceListTableSorter = new TALTANORTableRowSorter();
        nwDeviceListTableSorter.SetModel(nwDeviceListTableView.tableModel);

        IPAddressComparator nwDeviceListIPAddressComparator = new IPAddressComparator();
        // Column 1 holds IP addresses, so it uses IPAddressComparator rather than the default
        // ordering of sort values.
        nwDeviceListTableSorter.SetComparator(nwDeviceListIPAddressComparator, 1);

        nwDeviceListTableView.tableModel.SetSorter(nwDeviceListTableSorter);
        // The initial sort is on column 0, the device name.
        nwDeviceListTableView.tableModel.Sort(0, true);
        model.Add("unmanagednwdevicelisttable", nwDeviceListTableView);
        // The table is saved under the same key the model uses for it.
        TALTANORUtility.SaveDetailTableView(nwDeviceListTableView, "unmanagednwdevicelisttable");

        Response.Write(JsonSerializer.GetInstance().ToJson(model));
    }


    class NwDeviceListTableModel : TALTANORTableModel
    {
        public NwDeviceListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Column 0 maps to the device name and column 1 to its IP address. Any other column gets
        /// an empty cell of default type.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell ret = new TALTANORTableCell();
            NetworkDevice nwdevice = obj as NetworkDevice;
            switch (column)
            {
                case 0:
                    ret.text = nwdevice.Name;
                    ret.SetSortValue(nwdevice.Name);
                    ret.type = "text";
                    break;
                case 1:
                    // A null address is shown as empty text, but the raw address, possibly null,
                    // is still used as the sort value.
                    string temp = nwdevice.IpAddress == null ? "" : nwdevice.IpAddress.ToString();
                    ret.text = temp;
                    ret.SetSortValue(nwdevice.IpAddress);
                    ret.type = "text";
                    break;
                default:
                    break;
            }

            return ret;
        }
    }

    private List<NetworkDevice> GetAllUnmanagedNwDevice(string type)
    {
        NetworkDeviceType deviceType = (NetworkDeviceType)Enum.Parse(typeof(NetworkDeviceType), type);

        NetworkDeviceCollection networkdeviceCollection = new NetworkDeviceCollection();
        List<NetworkDevice> retList = new List<NetworkDevice>();

        INetworkDeviceManager manager =
            TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;

        networkdeviceCollection = manager.EnumerateNetworkDevice();

        foreach (NetworkDevice networkdevice in networkdeviceCollection)
        {
            // Only devices still in Discovered status and of the requested type are kept. Devices
            // already Managed never appear in the list.
            if (networkdevice.ManagedStatus == ManagedStatus.Discovered &&
                networkdevice.Type == deviceType)
            {
                retList.Add(networkdevice);
            }
        }
        return retList;

    }

    private void RegisterNwDevice(string selected)
    { 
        Guid[] nwDeviceIds = TALTANORUtility.StringToGuidArray(selected);
        // An empty selection leaves every device unchanged and skips the manager lookup.
        if (nwDeviceIds.Length <= 0)
        {
            return;
        }

        INetworkDeviceManager manager =
            TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;

        // Only ids the manager finds come back. If none are found, nothing is updated.
        NetworkDeviceCollection nwdevices = manager.QueryNetworkDevice(nwDeviceIds);

        if (nwdevices.Count <= 0)
        {
            return;
        }

        foreach (NetworkDevice networkdevice in nwdevices)
        {
            // Statuses change only in memory here. They are persisted together by the single
            // update call below.
            networkdevice.ManagedStatus = ManagedStatus.Managed;            
        }

        manager.UpdateNetworkDevice(nwdevices.ToArray());
    }

    private TALTANORTableView InitNwDeviceListTable(List<NetworkDevice> nwDeviceList, int maxRow, int columnCount)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        NwDeviceListTableModel nwDeviceListTableModel = new NwDeviceListTableModel(columnCount);
        // Row ids are built from the same list in the same order, so id i belongs to object i.
        nwDeviceListTableModel.SetObjects(nwDeviceList.ToArray(), setRowId(nwDeviceList));

        tableView = TALTANORUtility.CreateTALTANORTableView(nwDeviceListTableModel, maxRow);
        
        return tableView;
    }
    
    private string[] setRowId(List<NetworkDevice> nwDeviceList)
    {
        string[] rowIdArray = new string[nwDeviceList.Count];
        for (int i = 0; i < nwDeviceList.Count; i++)
        {
            // "N" formats the GUID as 32 hex digits without hyphens.
            rowIdArray[i] = nwDeviceList[i].Identifier.ToString("N");
        }    
    
        return rowIdArray;
    }
    
    
}
