/*
 * Builds the load balancer list for a network node and returns it to the browser as JSON.
 * Page_Load picks one step by the "action" parameter. Except for "regularlyupdate", every request
 * rebuilds the table from the managed load balancers, saves it under "loadbalancerlisttable" and
 * writes the collected serializerData. "regularlyupdate" instead reads the view saved earlier
 * under that same name and returns only auto-update information. LoadBalancerListTableModel turns
 * each NetworkDevice into four cells: name link, IP address, model name and edit icon.
 */
using ZenvoNor.Model;
using log4net;
using System;
using System.Collections;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;

public class Resource_Network_Action_LoadBalancerListAction : TALTANORPage, IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_LoadBalancerListAction).Name);
    /// <summary>
    /// Must equal the key used by InitLoadBalancerListTableView when it saves the view, because
    /// RegularlyUpdate looks the saved view and rows up by this name.
    /// </summary>
    private string loadBalancerTableName = "loadbalancerlisttable";
    /// <summary>
    /// Response payload built during one request; keys added here become the JSON members written
    /// by Page_Load.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    public Resource_Network_Action_LoadBalancerListAction()
    {
    }

    /// <summary>
    /// Builds the table with an IP-aware sorter; RegularlyUpdate calls this too, so a refresh uses
    /// the same order as the first load.
    /// </summary>
    private TALTANORTableView CreateLoadBalancerTableView(int maxRow)
    {
        string nodeId = Request["id"];
        TALTANORTableView view = this.InitLoadBalancerListTable(nodeId, this.GetLoadBalancer(), maxRow, 4);
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(view.tableModel);
        IPAddressComparator comparator = new IPAddressComparator();
        // The comparator is set only for column 1, whose cells carry IPAddress sort values, so
        // addresses are compared as addresses rather than as text.
        sorter.SetComparator(comparator, 1);
        view.tableModel.SetSorter(sorter);
        // The initial order comes from column 0, whose sort value is the device name.
        view.tableModel.Sort(0, true);
        return view;
    }

    private WebConsole.Serialize.TALTANORTableView InitLoadBalancerListTable(string nodeId, NetworkDevice[] loadBalancerList, int maxRow, int columnCount)
    {
        TALTANORTableModel tableModel = new LoadBalancerListTableModel(columnCount, nodeId);
        // Row ids come from setRowId in the same order as the devices, so row i gets the id of
        // device i.
        tableModel.SetObjects(loadBalancerList, this.setRowId(loadBalancerList));
        return TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
    }

    private void InitLoadBalancerListTableView()
    {
        // Page size comes from the "maxRow" request parameter, read against the
        // "Network.LoadBalancer.PageSizes" setting.
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Network.LoadBalancer.PageSizes");
        WebConsole.Serialize.TALTANORTableView table = this.CreateLoadBalancerTableView(currentPageSize);
        serializerData.Add("loadbalancerlisttable", table);
        // Saving the view here is what lets a later "regularlyupdate" request find it through
        // loadBalancerTableName.
        TALTANORUtility.SaveDetailTableView(table, "loadbalancerlisttable", true);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["action"])
        {
            // Returns early, so the table below is not rebuilt and serializerData is not written.
            case "regularlyupdate":
                Hashtable updateInfo = this.RegularlyUpdate(this.loadBalancerTableName);
                Response.Write(JsonSerializer.GetInstance().ToJson(updateInfo));
                return;

            // Only "show" adds the node path and the page-size combo box; the other actions return
            // just the table.
            case "show":
                this.serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                this.serializerData.Add("loadBalancerDisplayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("loadBalancerListDisplayCountCombBox", Request["maxRow"], "Resource", "Network.LoadBalancer.PageSizes"));
                break;

            // The release runs before the table is rebuilt at the end of Page_Load, so the
            // response reflects the list after the release.
            case "releaseloadbalancer":
                NetworkUtility.ReleaseNwDevice(Request["selected"]);
                break;

            case "collectloadbalancer":
                NetworkUtility.CollectNetworkDevice(Request["action"]);
                break;
        }
        // Also runs for an action that matches no case, which then returns the table alone.
        this.InitLoadBalancerListTableView();
        Response.Write(JsonSerializer.GetInstance().ToJson(this.serializerData));
    }

    private NetworkDevice[] GetLoadBalancer()
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        return manager.EnumerateManagedLoadBalancer();
    }

    private Hashtable RegularlyUpdate(string tableName)
    {
        WebConsole.Serialize.TALTANORTableRow[] rowArray = TALTANORUtility.GetCurrentPageRows(tableName);
        WebConsole.Serialize.TALTANORTableView view = TALTANORUtility.GetDetailTableView(tableName);
        WebConsole.Serialize.TALTANORTableView updateTableView = null;
        // The table is rebuilt only when the current page has rows; otherwise a null view goes to
        // GetAutoUpdateInfo.
        if ((rowArray != null) && (rowArray.Length > 0))
        {
            // Uses the saved view's maxRows so the rebuilt table keeps the page size the user
            // chose.
            updateTableView = this.CreateLoadBalancerTableView(view.maxRows);
        }
        return TALTANORUtility.GetAutoUpdateInfo(tableName, updateTableView, rowArray);
    }

    private static string EncodeForScriptUrl(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    private string[] setRowId(NetworkDevice[] nwDeviceList)
    {
        string[] rowIds = new string[nwDeviceList.Length];
        for (int i = 0; i < nwDeviceList.Length; i++)
        {
            // The "N" format gives 32 hex digits without hyphens, the same form the edit link in
            // column 3 uses for the id.
            rowIds[i] = nwDeviceList[i].Identifier.ToString("N");
        }
        return rowIds;
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax) this.Context.ApplicationInstance); }
    }

    protected DefaultProfile Profile
    {
        get { return ((DefaultProfile) this.Context.Profile); }
    }

    private class LoadBalancerListTableModel : TALTANORTableModel
    {
        // Fields
        private string parentId;

        // Methods
        public LoadBalancerListTableModel(int columnCount, string parentId) : base(columnCount)
        {
            // parentId is placed inside single-quoted script in the edit link, so it is encoded
            // once here instead of per cell.
            this.parentId = EncodeForScriptUrl(parentId);
        }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell tableCell = null;
            NetworkDevice nwDevice = obj as NetworkDevice;
            switch (column)
            {
                case 0:
                {
                    string selectedUrl = WebConsole.Web.Util.TALTANORUtility.GetActionSelectedUrlByGuid(nwDevice.Identifier);
                    string icon = NetworkUtility.GetSwitchAndLoadBalanceIcon(nwDevice);
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateImageLinkCell(nwDevice.Name, selectedUrl, icon, nwDevice.Name);
                    tableCell.SetSortValue(tableCell.text);
                    break;
                }
                case 1:
                {
                    // A null address shows as empty text but keeps the null as its sort value for
                    // IPAddressComparator.
                    string ipText = (nwDevice.IpAddress == null) ? "" : nwDevice.IpAddress.ToString();
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(ipText);
                    tableCell.SetSortValue(nwDevice.IpAddress);
                    break;
                }
                case 2:
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(nwDevice.ModelName);
                    tableCell.SetSortValue(tableCell.text);
                    break;

                case 3:
                {
                    // The nine parts join into one openSettingView call that passes the device id
                    // and parent id twice, once for the view page and once for its action page.
                    string[] urlParts = new string[9];
                    urlParts[0] = "javascript:openSettingView('Resource/Network/NetworkDeviceEdit.aspx', 'Resource/Network/Action/NetworkDeviceEditAction.aspx', { parameters : { action : 'edit', id : '";
                    urlParts[1] = nwDevice.Identifier.ToString("N");
                    urlParts[2] = "', parentId : '";
                    urlParts[3] = this.parentId;
                    urlParts[4] = "' }, actionParameters : { action : 'edit', id : '";
                    urlParts[5] = nwDevice.Identifier.ToString("N");
                    urlParts[6] = "', parentId : '";
                    urlParts[7] = this.parentId;
                    urlParts[8] = "' } });";
                    string url = string.Concat(urlParts);
                    string iconRes = Resources.Images.Img_Property;
                    string iconTitle = Resources.Messages.Button_Edit;
                    tableCell = WebConsole.Serialize.TALTANORTableCell.CreateImageLinkCell("", url, iconRes, iconTitle);
                    tableCell.css = "center";
                    break;
                }
            }
            return tableCell;
        }
    }
}
