/*
 * Answers requests for one load balancer's detail view by switching on the "action" request value
 * and writing a JSON object to the response. Page_Load loads the device from the "id" value first,
 * then one of two paths runs. The "regularlyupdate", "releaseloadbalancer" and "errorreset"
 * actions write a small payload and return. Every other action, including "show", "deletelbgroup"
 * or none, continues past the switch and adds the group list, event history table and page size
 * combo box. The group list is saved under the "lbgrouplisttable" key, and RegularlyUpdate reads
 * the current page rows under that same key when deciding whether to rebuild the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.Security;
using log4net;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Web;

public partial class Resource_Network_Action_LoadBalancerDetailAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_LoadBalancerDetailAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        NetworkDevice loadBalancer = null ;
        // Resolved before the switch so that each action branch can use the device.
        loadBalancer = NetworkUtility.GetLoadBalancer(Request["id"]);

        // Collects the key/value pairs that are serialized together as a single JSON object at the
        // end.
        Hashtable ret = new Hashtable();

        // An action value that matches no case skips the switch and takes the full fall-through
        // path below.
        switch (Request["action"])
        {
            case "regularlyupdate":
                // Polling returns early with only the auto-update data, so the full table and
                // event history payload is not rebuilt.
                Response.Write(JsonSerializer.GetInstance().ToJson(RegularlyUpdate(loadBalancer)));
                return;
            case "show":
                ret.Add( "nodepath" , TALTANORUtility.GetNodepath( Request["id"]));
                // Guid.ToString("N") gives 32 hex digits with no hyphens, the same id form used in
                // the client links.
                ret.Add( "lbid" , loadBalancer.Identifier.ToString("N") );

                IPolicyManager policyManager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
                // The policies attached to this device are passed to the base info table, which
                // lists each one as its own numbered row.
                PolicyCollection policy = policyManager.EnumeratePolicyOfTarget(loadBalancer.Identifier, ElementType.NetworkDevice);
                ret.Add("baseinformationtable", InitBaseInfoTable(loadBalancer, policy));
                
                INetworkDeviceManager service = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
                // The device is queried a second time through the manager only to test its
                // FunctionType flags.
                NetworkDeviceCollection nwDevices = service.QueryNetworkDevice(new Guid[]{TALTANORUtility.StringToGuid(Request["id"])});

                // A bitwise mask test. If FunctionType contains the LinuxVirtualServer bit along
                // with other flags, the AND yields LinuxVirtualServer, the condition is false and
                // the key is left out.
                if (nwDevices != null && nwDevices.Count != 0 && (nwDevices[0].FunctionType & FunctionType.LinuxVirtualServer) != FunctionType.LinuxVirtualServer)
                {
                    // The key is only ever added as true; in every other case it is absent rather
                    // than false.
                    ret.Add("showfaultstatus", true);
                }
                // "show" then falls through to add the group table and the event history.
                break;
            case "deletelbgroup":
                // The group list built after the switch is therefore read after the deletion has
                // run.
                DeleteLoadBalancerGroup(loadBalancer.Identifier );
                break;
            case "releaseloadbalancer":
                ReleaseLoadBalancer( loadBalancer );
                // Returns the parent node's id from the tree under "returnid", and no tables are
                // built on this path.
                ret.Add( "returnid" , TALTANORUtility.GetParentIdFromTree(TALTANORUtility.GuidToString(loadBalancer.Identifier)));
                Response.Write(JsonSerializer.GetInstance().ToJson(ret));
                return;

            case "errorreset":
                ErrorResetLoadBalancer();
                // Echoes the request id back to the client.
                ret.Add("id", Request["id"]);
                Response.Write(JsonSerializer.GetInstance().ToJson(ret));
                return;
        }

        // Built after the switch so that it reflects any groups deleted by "deletelbgroup" in this
        // same request.
        TALTANORTableView lbGroupTableView = CreateLbGroupTableView(loadBalancer);
        ret.Add("lbgrouplisttable", lbGroupTableView);

        // Stores the view under the same "lbgrouplisttable" id that RegularlyUpdate passes to
        // GetCurrentPageRows.
        TALTANORUtility.SaveDetailTableView(lbGroupTableView, "lbgrouplisttable", true);

        {
            // JavaScriptStringEncode escapes quote and backslash characters, so the raw id stays
            // one value inside the single-quoted parentId literal.
            String @params = "parentId:'" + HttpUtility.JavaScriptStringEncode(Request["id"]) + "'";
            ret.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(loadBalancer.Identifier, ElementType.NetworkDevice, "loadBalancer", @params));

            ret.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));
            Response.Write(JsonSerializer.GetInstance().ToJson(ret));
        }
    }

    /// <summary>
    /// Fetches the device's groups and passes their count as the row total. Both the fall-through
    /// path and RegularlyUpdate call it, so the two produce tables of the same shape.
    /// </summary>
    private TALTANORTableView CreateLbGroupTableView(NetworkDevice loadBalancer)
    {
        List<LoadBalancerGroup> listLoadBalancerGroup = NetworkUtility.GetLoadBalancerGroup(loadBalancer.Identifier);
        TALTANORTableView tableView = NetworkUtility.InitLbGroupListTable(listLoadBalancerGroup, listLoadBalancerGroup.Count, 6, loadBalancer.Identifier.ToString("N"));
        return tableView;
    }

    /// =======================================================================
    private string[] GetSelectedId(string selected)
    {
        string[] ids = null;
        ids = TALTANORUtility.StringSplit(selected);
        return ids;
    }


    /// =======================================================================
    private void DeleteLoadBalancerGroup(Guid lbIdentifier)
    {
        // The "selected" request value is parsed into group ids, and the deletion is scoped to
        // this load balancer's identifier.
        Guid[] groupIds = TALTANORUtility.StringToGuidArray( Request["selected"] );
        
        INetworkDeviceManager service = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        service.DeleteLoadBalancerGroup(groupIds , lbIdentifier );
    }


    /// =======================================================================
    /// <summary>
    /// ロードバランサ解放
    /// </summary>
    private void ReleaseLoadBalancer( NetworkDevice loadBalancer )
    {
        // The status is set on the loaded object before the update, so the object sent to
        // UpdateNetworkDevice carries Discovered.
        loadBalancer.ManagedStatus = ManagedStatus.Discovered ;

        INetworkDeviceManager service = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        service.UpdateNetworkDevice(new NetworkDevice[] { loadBalancer });
    }

    /// <summary>
    /// Turns a NetworkDevice into label/value rows, eight fixed rows followed by one row per
    /// policy. Inside this page class the name refers to this nested type, not to the top-level
    /// class with the same name.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private PolicyCollection policy = new PolicyCollection();

        public BaseInfoTableModel(PolicyCollection policy)
        {
            this.policy = policy;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is NetworkDevice)
            {
                NetworkDevice nwDevice = obj as NetworkDevice;
                List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
                TALTANORTableCell cell;
                TALTANORTableRow row;

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
                // The 50% width is set only on the cells of the first row.
                cell.width = "50%";
                cells.Add(cell);
                cell = TALTANORTableCell.CreateTextCell(nwDevice.Name);
                cell.width = "50%";
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Type);
                cells.Add(cell);
                cell = TALTANORTableCell.CreateTextCell(NetworkUtility.GetStringNetworkDeviceType(nwDevice.Type)) ;
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_IPAddress);
                cells.Add(cell);
                // A null address is shown as empty text.
                string ipAddress = nwDevice.IpAddress == null ? "" : nwDevice.IpAddress.ToString();
                cell = TALTANORTableCell.CreateTextCell(ipAddress);
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ModelName);
                cells.Add(cell);
                cell = TALTANORTableCell.CreateTextCell(nwDevice.ModelName);
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus);
                cells.Add(cell);
                cell = TALTANORUtility.CreateResourceManageStatusCell(nwDevice.ManagedSubStatus, nwDevice.ManagedStatus);
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SummaryStatus);
                cells.Add(cell);
                cell = TALTANORUtility.CreateSummaryStatusCell(nwDevice.SummaryStatus);
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus);
                cells.Add(cell);
                cell = TALTANORUtility.CreateHardwareStatusCell(nwDevice.HardwareStatus);
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Description);
                cells.Add(cell);
                cell = TALTANORTableCell.CreateTextCell(nwDevice.Description);
                cells.Add(cell);
                row = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(row);

                // Policy rows come after the fixed rows and are numbered from 1. For example, two
                // policies produce the labels Text_PolicyName + "#1" and Text_PolicyName + "#2",
                // each paired with the policy's Name.
                if (policy != null && policy.Count > 0)
                {
                    List<TALTANORTableRow> policyRows = new List<TALTANORTableRow>();
                    for (int i = 0; i < policy.Count; i++)
                    {
                        TALTANORTableRow policyRow = new TALTANORTableRow(1);
                        TALTANORTableCell policyNameCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PolicyName + "#" + (i + 1));
                        TALTANORTableCell policySettingNameCell = TALTANORTableCell.CreateTextCell(policy[i].Name);
                        policyRow.cells = new TALTANORTableCell[] { policyNameCell, policySettingNameCell };
                        policyRows.Add(policyRow);
                    }
                    rows.AddRange(policyRows);
                }

                return rows.ToArray();
            }
            // Any object that is not a NetworkDevice yields null instead of rows.
            return null;
        }
    }

    private TALTANORObjectTableView InitBaseInfoTable(NetworkDevice loadBalancer, PolicyCollection policy)
    {
        var tableModel = new BaseInfoTableModel(policy);
        // The model holds the device and its policies, and the view wraps that model for JSON
        // serialization.
        tableModel.SetObject(loadBalancer);

        TALTANORObjectTableView containerTable = new TALTANORObjectTableView();
        containerTable.tableModel = tableModel;
        return containerTable;
    }

    /// =======================================================================
    private Hashtable RegularlyUpdate(NetworkDevice loadBalancer)
    {
        string tableId = "lbgrouplisttable";
        // Reads the rows of the current page from the table view saved under this id.
        var cellRows = TALTANORUtility.GetCurrentPageRows(tableId);
        TALTANORTableView tableView = null;

        // The table is rebuilt only when the saved page has at least one row. When the rows are
        // null or empty, a null view is passed to GetAutoUpdateInfo together with those rows.
        if (cellRows != null && cellRows.Length > 0)
        {
          tableView = CreateLbGroupTableView(loadBalancer);
        }
        return TALTANORUtility.GetAutoUpdateInfo(tableId, tableView, cellRows);
    }

    /// =======================================================================
    /// <summary>障害リセットを行う</summary>
    private void ErrorResetLoadBalancer()
    {
        var service = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;

        Guid requestGuid = TALTANORUtility.StringToGuid(Request["id"]);
        Guid[] requestGuids = new Guid[] { requestGuid };
        // Resets the hardware status of this single device through the custom object manager,
        // using the NetworkDevice element type.
        service.ResetObjectHardwareStatus(requestGuids, ElementType.NetworkDevice);

    }


}
