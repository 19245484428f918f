/*
 * Builds the data for a category's resource-pool tab as JSON. "show" adds the resource pool list
 * and the network list, read with isRealData false. "loadRealData" adds only the network list,
 * read with isRealData true. Any other action writes an empty table. NetworkTableModel renders
 * each NetworkDetail across five columns: network name, VLAN type, VLAN id, IPv4 assignment and
 * IPv6 assignment. The row ids come from GetResourceCapacityRowIds.
 */
using System;
using System.Collections;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;

using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using DeviceVlan = ZenvoNor.Model.DeviceVlan;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;

public partial class Operating_Action_CategoryTabAction_CategoryResourcePoolAction : TALTANORPage
{
    private class NetworkTableModel : TALTANORTableModel
    {
        public NetworkTableModel(int columnCount) : base(columnCount) { }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;

            NetworkDetail detail = null;
            VlanDetail vlanDetail = null;
            Network network = null;
            DeviceVlan vlan = null;        // Vlan Info for Output Cell.

            // When VlanDetail is missing, network and vlan stay null, so columns 0 to 2 show empty
            // text for that row.
            if (null != obj)
            {
                detail = obj as NetworkDetail;
                vlanDetail = detail.VlanDetail;

                if (null != vlanDetail)
                {
                    network = vlanDetail.Network;
                    vlan = vlanDetail.DeviceVlan;
                }
            }

            // Only columns 0 to 4 are handled. Any other index returns a null cell.
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(
                        null == network ? "" : network.Name);
                    // The sort value is the shown text, so this column sorts by the displayed
                    // string.
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(
                        null == vlan ? "" : NetworkUtility.VlanTypeToString(vlan.Type));
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    if (null != vlan)
                    {
                        cell = NetworkUtility.CreateVlanIdCell(vlan);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }

                    break;
                case 3:
                    if (null != detail && null != detail.Assignment)
                    {
                        long total = detail.Assignment.Total;
                        // At 100000 or more the total is replaced by an ellipsis and a tooltip.
                        // For example, Assigned 12 and Total 254 shows "12" then the slash symbol
                        // then "254", while Total 1048576 shows "12" then the slash symbol then
                        // "…".
                        if (total >= 100000)
                        {
                            // The ratio is rounded to a whole number by "F0", so 4.72 becomes "5".
                            double n = detail.Assignment.Ratio;
                            cell = TALTANORTableCell.CreateProgressCell(n.ToString("F0"), 50, detail.Assignment.Assigned + Resources.Messages.Symbol_Slash + "…");
                            cell.title = Resources.Messages.Text_OverMaxValue;
                        }
                        else
                        {
                            double n = detail.Assignment.Ratio;
                            cell = TALTANORTableCell.CreateProgressCell(n.ToString("F0"), 50, detail.Assignment.Assigned + Resources.Messages.Symbol_Slash + total);
                        }

                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    break;
                case 4:
                    // Follows the same rule as column 3, using the IPv6 assignment figures.
                    if (null != detail && null != detail.AssignmentIpv6)
                    {
                        long total = detail.AssignmentIpv6.Total;
                        if (total >= 100000)
                        {
                            double n = detail.AssignmentIpv6.Ratio;
                            cell = TALTANORTableCell.CreateProgressCell(n.ToString("F0"), 50, detail.AssignmentIpv6.Assigned + Resources.Messages.Symbol_Slash + "…");
                            cell.title = Resources.Messages.Text_OverMaxValue;
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateProgressCell(detail.AssignmentIpv6.Ratio.ToString("F0"), 50, detail.AssignmentIpv6.Assigned + Resources.Messages.Symbol_Slash + detail.AssignmentIpv6.Total);
                        }
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    break;
            }

            return cell;
        }
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        switch (Request["action"])
        {
            case "show":
                InitResourcePoolList(serializerData);
                InitNetworkList(serializerData, false);
                break;
            case "loadRealData":
                InitNetworkList(serializerData, true);
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void InitNetworkList(Hashtable serializerData, bool isRealData)
    {
        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        // The isRealData flag is passed straight to the manager, together with the category id
        // from the request.
        NetworkDetail[] networks = manager.EnumerateNetworkDetail(TALTANORUtility.StringToGuid(Request["id"]), isRealData);
        serializerData.Add("logicNetwork", InitNetworkTableView(networks));
    }
    private TALTANORTableView InitNetworkTableView(NetworkDetail[] networks)
    {
        TALTANORTableView ucsNetworkTableView = new TALTANORTableView();
        // The five columns match cases 0 to 4 in ConvertToCell.
        NetworkTableModel ucsNetworkModel = new NetworkTableModel(5);
        ucsNetworkModel.SetObjects(networks, GetResourceCapacityRowIds(networks));
        ucsNetworkTableView.tableModel = ucsNetworkModel;
        return ucsNetworkTableView;
    }
    /// <summary>
    /// Each id has the form "&lt;network guid&gt;_&lt;index&gt;". The index keeps ids unique when
    /// rows share a network, or have none and fall back to Guid.Empty. A null or empty array gives
    /// no ids.
    /// </summary>
    private string[] GetResourceCapacityRowIds(NetworkDetail[] networks)
    {
        if (networks != null && networks.Length > 0)
        {
            string[] ids = new string[networks.Length];
            for (int i = 0; i < networks.Length; i++)
            {
                if (networks[i].VlanDetail != null && networks[i].VlanDetail.Network != null)
                {
                    ids[i] = TALTANORUtility.GuidToString(networks[i].VlanDetail.Network.Identifier) + "_" + i;

                }
                else
                {
                    ids[i] = TALTANORUtility.GuidToString(Guid.Empty) + "_" + i;
                }
            }
            return ids;

        }
        return new string[] { };
    }

    private void InitResourcePoolList(Hashtable serializerData)
    {
        // The page itself is passed in along with the parsed "id".
        serializerData.Add("poolList", GroupUitlity.InitResourcePoolList(TALTANORUtility.StringToGuid(Request["id"]),this));
    }
}
