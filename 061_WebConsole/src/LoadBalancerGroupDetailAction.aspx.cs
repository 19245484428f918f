/*
 * Answers AJAX requests for a load balancer group's detail view with one JSON object. Depending on
 * "action", it first adds the group's node path and basic information, or releases the selected
 * real servers from the group. It always ends by adding the group's current real server list.
 * BaseInfoTableModel turns the group into name/value rows. LBRealServerListTableModel turns each
 * real server into four cells: host link, IP address, port and capacity.
 */
using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using System;
using WebConsole.Business;
using WebConsole.Perspective.Common;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using WebConsole.Web;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;


public partial class Resource_Network_Action_LoadBalancerGroupDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_LoadBalancerGroupDetailAction).Name);

    /// <summary>
    /// 处理AJAX请求
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable ht = new Hashtable();

        // Unknown or missing actions add nothing here but still get the real server list below.
        switch (Request["action"])
        {
            case "show":
                //负载均衡器组所属树节点NodePath
                LoadBalancerGroup networkLBGroup = NetworkUtility.QueryLoadBalancerGroup(TALTANORUtility.StringToGuid(Request["id"]));
                ht.Add("nodepath", TALTANORUtility.GetNodepath(Request["lbid"], networkLBGroup.Name, "javascript:void(0);"));
                //负载均衡器组基本信息对象表
                ht.Add("baseinformationtable", InitBaseInfoTable(networkLBGroup));
                break;
            case "deleterealserver":
                DeleteRealServer();
                break;
            default:
                break;
        }

        //负载均衡器组所包含的主机对象表
        TALTANORTableView realListTableView = CreateRealServerListTableView(TALTANORUtility.StringToGuid(Request["id"]));
        // The list is built after the switch, so after "deleterealserver" it already reflects the
        // released servers.
        ht.Add("realserverlisttable", realListTableView);
        
        Response.Write(JsonSerializer.GetInstance().ToJson(ht));
    }

    /// <summary>
    /// The page is passed into the model so its local resources can supply some of the row labels.
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(LoadBalancerGroup lbGroup)
    {
        var model = new BaseInfoTableModel(this);
        model.SetObject(lbGroup);
        return new TALTANORObjectTableView { tableModel = model };
    }

    /// <summary>
    /// 创建负载均衡器所包含的主机对象列表
    /// </summary>    
    private TALTANORTableView CreateRealServerListTableView(Guid LBGroupId)
    {
        INetworkDeviceManager nwManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        LBRealServer[] lbRealServerList = nwManager.EnumerateLBRealServer(LBGroupId);

        TALTANORTableView tableView = new TALTANORTableView();
        // The column count of 4 must match the cases 0–3 handled in ConvertToCell.
        LBRealServerListTableModel tableModel = new LBRealServerListTableModel(4);
        tableModel.SetObjects(lbRealServerList, setRealServerListTableRowId(lbRealServerList));
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        return tableView;
    }

    /// <summary>
    /// Row ids are the hosts' ids as strings, in the same order as the servers.
    /// </summary>
    private String[]setRealServerListTableRowId(LBRealServer[] lbRealServerList)
    {
        List<String> ret = new List<String>();
        foreach (LBRealServer rs in lbRealServerList){
            ret.Add(TALTANORUtility.GuidToString(rs.HostId));
        }
        return ret.ToArray();
    }

    /// <summary>
    /// Request "id" gives the group and "selectedIds" gives the ids released from it.
    /// </summary>
    private void DeleteRealServer()
    {
        Guid LBGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        Guid[] selectedIDList = TALTANORUtility.StringToGuidArray(Request["selectedIds"]);
        INetworkDeviceManager nwManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        nwManager.ReleaseLBRealServer(LBGroupId, selectedIDList);
    }

    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Any object other than a LoadBalancerGroup yields null instead of rows.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is LoadBalancerGroup)
            {
                LoadBalancerGroup lbGroup = obj as LoadBalancerGroup;

                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

                TALTANORTableRow row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, lbGroup.Name);
                rows.Add(row);
                row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_VirtualServer, lbGroup.VirtualServerName);
                rows.Add(row);
                // The IP address row is left out when the group has no virtual address. The other
                // rows are always present, in fixed order.
                if (lbGroup.VirtualIpAddress != null)
                {
                    row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IPAddress, lbGroup.VirtualIpAddress.ToString());
                    rows.Add(row);
                }
                row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Port, lbGroup.VirtualPort.ToString());
                rows.Add(row);

                row = TALTANORTableRow.CreatTextRow((String)page.GetLocalResourceObject("Text_LoadBalanceType"), lbGroup.LoadBalanceType.ToString());
                rows.Add(row);
                row = TALTANORTableRow.CreatTextRow((String)page.GetLocalResourceObject("Text_SessionType"), lbGroup.SessionType.ToString());
                rows.Add(row);
                row = TALTANORTableRow.CreatTextRow((String)page.GetLocalResourceObject("Text_Cookie"), lbGroup.Cookie);
                rows.Add(row);
                row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Protocol, lbGroup.VirtualProtocol.ToString());
                rows.Add(row);

                return rows.ToArray();
            }
            return null;
        }
    }

    private class LBRealServerListTableModel : TALTANORTableModel
    {
        public LBRealServerListTableModel(int columnCount) : base(columnCount) { }

        /// <summary>
        /// Columns outside 0–3 fall through the switch and return null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            LBRealServer lbRealServer = obj as LBRealServer;
            TALTANORTableCell ret = null;
            if (lbRealServer != null)
            {
                switch (column)
                {
                    case 0:
                        {
                            // A server without a host id gets an empty text cell with no sort
                            // value.
                            if (lbRealServer.HostId != Guid.Empty)
                            {
                                String link = GetHostNameLinkHref(lbRealServer.HostId);
                                ret = TALTANORTableCell.CreateLinkCell(lbRealServer.Name, link);
                                ret.SetSortValue(lbRealServer.Name);
                            }
                            else
                            {
                                ret = TALTANORTableCell.CreateTextCell("");
                            }
                            break;
                        }
                    case 1:
                        if (lbRealServer.IpAddress != null && lbRealServer.IpAddress.IpAddress != null)
                        {
                            ret = TALTANORTableCell.CreateTextCell(lbRealServer.IpAddress.IpAddress.ToString());
                            // Sorts by the address object rather than its display text.
                            ret.SetSortValue(lbRealServer.IpAddress.IpAddress);
                        }
                        else
                        {
                            ret = TALTANORTableCell.CreateTextCell("");
                        }
                        break;
                    case 2:
                        {
                            int port = lbRealServer.Port;
                            ret = TALTANORTableCell.CreateNumberCell(port.ToString());
                            ret.SetSortValue(lbRealServer.Port);

                            break;
                        }
                    case 3:
                        ret = TALTANORTableCell.CreateNumberCell(lbRealServer.Capacity.ToString());
                        ret.SetSortValue(lbRealServer.Capacity);
                        break;
                }

                return ret;
            }
            return null;
        }

        /// <summary>
        /// Builds a javascript: link that switches to the "Operating" perspective and opens the
        /// host's detail view under its owner group. When the host is not found or has no owner
        /// group, it returns an empty string.
        /// </summary>
        private String GetHostNameLinkHref(Guid hostIdentifier)
        {
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            ServerDefinition domainDef = groupManager.QueryServerDefinitionById(hostIdentifier);

            String hrefUrl = String.Empty;
            if (domainDef != null && domainDef.OwnerGroupId != Guid.Empty)
            {
                String perspectiveName = "Operating";
                String groupID = TALTANORUtility.GuidToString(domainDef.OwnerGroupId);
                String domainID = TALTANORUtility.GuidToString(domainDef.Identifier);
                hrefUrl = "javascript:changePerspectiveAndOpenDetailView" +
                            "('" + perspectiveName + "'" +
                            ",'" + groupID + "'" +
                            ", openTargetPage, true" +
                            ", {type: 'hostdetail'" +
                            ",  parameters: {action: 'showhost', id:'" + domainID + "'" +
                                          ", groupid:'" + groupID + "'}})";
            }
            return hrefUrl;
        }
    }
}
