/*
 * Turns LoadBalancerGroup objects into cells for a seven-column table. The columns are load
 * balancer name, group name, virtual IP address, virtual protocol, service port, segment with
 * prefix length, and assigned real-server port. For each cell the code first looks up the group's
 * load balancer through IGroupManager, taking the first network device of type LoadBalancer. When
 * that device exists, the group name becomes a link that opens the group's detail view in the
 * Resource perspective. Otherwise the group name is plain text.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor;
using log4net;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// ロードバランスグループテーブルモデルクラス
    /// </summary>
    public class LoadBalancerGroupListTableModel : TALTANORTableModel
    {
        public LoadBalancerGroupListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// The device lookup at the top runs on every call, so each column of each row makes its
        /// own EnumerateNetworkDeviceByLoadBalancerGroupId request.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            LoadBalancerGroup loadBalancerG = obj as LoadBalancerGroup;
            NetworkDevice loadBalancer = GetLoadBalancerByLoadBalancerGroup(loadBalancerG.Identifier);

            switch (column)
            {
                case 0://ロードバランサー名
                    // A group without a load balancer device shows an empty name in this column.
                    cell.text = loadBalancer != null ? loadBalancer.Name : "";
                    cell.type = "text";
                    cell.SetSortValue(cell.text);
                    break;
                case 1://ロードバランスグループ名
                    // The link needs the load balancer's identifier, so without a device the name
                    // is plain text. Either way, sorting uses the group name.
                    if (loadBalancer == null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(loadBalancerG.Name);
                    }
                    else
                    {
                        cell = CreateLoadBalancerGroupCell(loadBalancerG, loadBalancer.Identifier);
                    }
                    cell.SetSortValue(loadBalancerG.Name);
                    break;
                case 2://仮想IPアドレス
                    if (loadBalancerG.VirtualIpAddress != null)
                    {
                        cell.text = loadBalancerG.VirtualIpAddress.ToString();
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.type = "text";
                    // Sorting uses the address object itself, which may be null, while the shown
                    // text is empty in that case.
                    cell.SetSortValue(loadBalancerG.VirtualIpAddress);
                    break;
                case 3://仮想プロトコル
                    cell.text = loadBalancerG.VirtualProtocol.ToString();
                    cell.type = "text";
                    cell.SetSortValue(cell.text);
                    break;
                case 4://サービスポート
                    // VirtualPort is a string, and the value "0" means unset and is shown blank.
                    // The sort value still receives "0".
                    if (loadBalancerG.VirtualPort != "0")
                    {
                        cell.text = loadBalancerG.VirtualPort.ToString();
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.type = "number";
                    cell.SetSortValue(loadBalancerG.VirtualPort);
                    break;
                case 5://所属セグメント
                    if (loadBalancerG.Segment != null)
                    {
                        cell.text = loadBalancerG.Segment.ToString() +
                                    Resources.Messages.Symbol_Slash +
                                    IPAddressUtil.GetMaskNumber(loadBalancerG.NetMask).ToString();
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.type = "text";
                    cell.SetSortValue(cell.text);
                    break;
                case 6://割り当てポート
                    // A port of zero or below is shown blank. The sort value is the shown text, so
                    // unset ports sort as empty strings.
                    if (loadBalancerG.DefaultRealServerPort > 0)
                    {
                        cell.text = loadBalancerG.DefaultRealServerPort.ToString();
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.type = "number";
                    cell.SetSortValue(cell.text);
                    break;
                // Column indexes outside 0 to 6 return the blank cell created at the start.
                default:
                    break;
            }
            return cell;
        }

        /// <summary>
        /// ロードバランスグループ名変セルを作成します
        /// </summary>
        /// <param name="loadBalancerG">ロードバランスグループ</param>
        /// <param name="lbId">ロードバランサーID</param>
        /// <returns></returns>
        private TALTANORTableCell CreateLoadBalancerGroupCell(LoadBalancerGroup loadBalancerG, Guid lbId)
        {
            // Both GUIDs use the N format (32 hex digits, no hyphens). lbId appears twice: once as
            // the resource to open, and once as the lbId parameter for the lbgroup page.
            string link = "javascript:changePerspectiveAndOpenDetailView('Resource','" +
                          lbId.ToString("N") + "', openTargetPage, true, { type:'lbgroup', parameters: {action:'show', " +
                          "id:'" + loadBalancerG.Identifier.ToString("N") + "', lbId:'" + lbId.ToString("N") + "'}})";

            TALTANORTableCell cell = TALTANORTableCell.CreateLinkCell(loadBalancerG.Name, link);
            return cell;
        }

        /// <summary>
        /// ロードバランサーを取得いたします
        /// </summary>
        /// <param name="LBGroupId"></param>
        /// <returns></returns>
        private NetworkDevice GetLoadBalancerByLoadBalancerGroup(Guid LBGroupId)
        {
            NetworkDevice networkDevice = null;
            // The group manager is resolved by its interface name through TALTANORUtility on each
            // lookup.
            IGroupManager iGroupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            NetworkDeviceCollection networkDeviceCollection = iGroupManager.EnumerateNetworkDeviceByLoadBalancerGroupId(LBGroupId);
            foreach (NetworkDevice nd in networkDeviceCollection)
            {
                // The first LoadBalancer-type device ends the search. If there is none, the method
                // returns null, which ConvertToCell handles in columns 0 and 1.
                if(nd.Type.Equals(NetworkDeviceType.LoadBalancer))
                {
                    networkDevice = nd;
                    break;
                }
            }
            return networkDevice;
        }
    }
}
