/*
 * Builds the cells for one row of the integrated search result table: for a MachineDetail and a
 * column index from 0 to 6 it builds the cell for name, summary status, power status, address,
 * owner group, host name or IP address. Each case also sets the cell's sort value to the text it
 * shows, so sorting follows the displayed strings. Links change the console perspective: machine
 * names lead to the Resource view, and owner groups and hosts to the Operating view. Objects that
 * are not MachineDetail, or whose Machine is null, give null instead of a cell.
 */
using System;
using System.Web.UI.WebControls;


using WebConsole.Serialize;

using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Web.Util;

namespace WebConsole.Web.Util {
    /// <summary>
    /// 統合検索リストのコンテント表示用TableModel
    /// </summary>
    public class SearchResultMachineListTableModel : TALTANORTableModel {
        
        /// <summary>
        /// カラム数を指定してTableModelを生成します。
        /// </summary>
        /// <param name="columnCount">カラム数</param>
        public SearchResultMachineListTableModel (int columnCount) :
            base(columnCount) {
        }

        /// <summary>
        /// サブクラスに、objのモデルに合わせたセルを返させる。
        /// nullのときは空白セルを想定する。
        /// </summary>
        /// <param name="obj">任意の値</param>
        /// <param name="column">objのカラム番号</param>
        public override TALTANORTableCell ConvertToCell(object obj, int column) {
            // This default cell is returned as is for a column index outside 0 to 6, so such
            // columns get an empty cell rather than null.
            TALTANORTableCell cell = new TALTANORTableCell();
            if (obj is MachineDetail) {
                MachineDetail detail = obj as MachineDetail;
                // A MachineDetail without a Machine gives null, the same result as an object of
                // another type.
                if (detail != null && detail.Machine != null) {
                    switch (column) {
                        case 0:
                            // Name
                            {
                                String icon = MachineUtility.GetMachineIcon(detail.Machine);
                                String url = string.Empty;
                                // Only managed machines get a perspective URL; for other machines
                                // the image link cell is created with an empty URL.
                                if (detail.Machine.ManagedStatus == ManagedStatus.Managed) {
                                    url = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", detail.Machine.Identifier, detail.Machine.Identifier);
                                }
                                cell = TALTANORTableCell.CreateImageLinkCell(detail.Machine.Name, url, icon, detail.Machine.Name);
                                // ソート指定
                                cell.SetSortValue(cell.text);
                                break;
                            }
                        case 1:
                            // MachineSummaryStatus
                            {
                                string machinesummaryStatus = MachineUtility.GetStringMachineSummaryStatus(detail.Machine);

                                // When the summary text equals the Unknown message, a plain text
                                // cell is used with no image or tooltip; otherwise the status
                                // image is added, with one tooltip string passed for both of the
                                // last two arguments.
                                if (machinesummaryStatus.Equals(Resources.Messages.Text_MachineStatus_Unknown)) {
                                    cell = TALTANORTableCell.CreateTextCell(machinesummaryStatus);
                                } else {
                                    string msstatus = MachineUtility.GetMachineSummaryStatusImg(detail.Machine);
                                    string mstip = MachineUtility.GetMachineSummaryStatusTooltip(detail.Machine);
                                    cell = TALTANORTableCell.CreateImageTextCell(machinesummaryStatus, msstatus, mstip, mstip);
                                }
                                cell.SetSortValue(machinesummaryStatus);
                                break;
                            }
                        case 2:
                            // PowerStatus
                            {
                                String power = MachineUtility.GetPowerStatusOfMachine(detail.Machine);
                                // Same rule as column 1: an Unknown power state shows text only,
                                // and any other state adds the power icon.
                                if (power.Equals(Resources.Messages.Text_PowerStatus_Unknown)) {
                                    cell = TALTANORTableCell.CreateTextCell(power);
                                } else {
                                    String powerIcon = MachineUtility.GetMachinePowerStatusImg(detail.Machine);
                                    cell = TALTANORTableCell.CreateImageTextCell(power, powerIcon, power);
                                }
                                // ソート指定
                                cell.SetSortValue(power);
                                break;
                            }
                        case 3:
                            // Address
                            {
                                cell.type = "text";
                        
                                // A null Address is shown and sorted as an empty string.
                                if (detail.Address != null) {
                                    cell.text = detail.Address;
                                } else {
                                    cell.text = string.Empty;
                                }
                                // ソート指定
                                cell.SetSortValue(cell.text);
                                break;
                            }
                        case 4:
                            // OwnerGroupName
                            {
                                // A link needs an owner group name; without one the cell is empty
                                // text. With a name but an empty OwnerGroupId the cell is still a
                                // link, with an empty href.
                                if (!string.IsNullOrEmpty(detail.OwnerGroupName)) {
                                    cell.type = "link";
                                    cell.text = detail.OwnerGroupName;
                                    if (detail.OwnerGroupId != Guid.Empty) {
                                        cell.href = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", detail.OwnerGroupId, detail.OwnerGroupId);
                                    } else {
                                        cell.href = string.Empty;
                                    }
                                } else {
                                    cell.type = "text";
                                    cell.text = string.Empty;
                                }
                                cell.SetSortValue(cell.text);
                                break;
                            }
                        case 5:
                            // HostName
                            {
                                if (!string.IsNullOrEmpty(detail.HostName)) {
                                    cell.type = "link";
                                    cell.text = detail.HostName;
                                    string serDefId = "";
                                    // Checking ContainsKey first leaves serDefId empty when the
                                    // key is absent instead of throwing KeyNotFoundException.
                                    if (detail.ExtendedParameters.ContainsKey("ServerDefinitionIdentifier")) {
                                        serDefId = detail.ExtendedParameters["ServerDefinitionIdentifier"];

                                    }
                                    // The host link needs both an owner group and a server
                                    // definition ID, because the script opens the host detail view
                                    // inside that group.
                                    if (detail.OwnerGroupId != Guid.Empty && !string.IsNullOrEmpty(serDefId)) {
                                        // Format "N" writes the Guid as 32 hex digits without
                                        // hyphens, and this one string is used for both the
                                        // perspective target and groupId in the script call.
                                        string groupId = detail.OwnerGroupId.ToString("N");
                                        // The href is a javascript: URL that switches to the
                                        // Operating perspective for the group, passing
                                        // openHostDetailView and an argument object carrying
                                        // hostId and groupId.
                                        cell.href = "javascript:changePerspectiveAndOpenDetailView('Operating','" + groupId + "', openHostDetailView, true, {hostId:'" + serDefId + "', groupId:'" + groupId + "'})";
                                    } else {
                                        cell.href = string.Empty;
                                    }
                                } else {
                                    cell.type = "text";
                                    cell.text = string.Empty;
                                }
                                cell.SetSortValue(cell.text);
                                break;
                            }
                        case 6:
                            // IpAddress
                            {
                                cell.type = "text";
                        
                                // IpAddress is turned into text with ToString; null becomes an
                                // empty string.
                                if (detail.IpAddress != null) {
                                    cell.text = detail.IpAddress.ToString();
                                } else {
                                    cell.text = string.Empty;
                                }
                                // ソート指定
                                cell.SetSortValue(cell.text);
                                break;
                            }
                    }
                    return cell;
                }
                return null;
            }
            // Any object that is not a MachineDetail, null included, yields null.
            return null;
        }
    }
}
