/*
 * Extends the VM-server table model with a connection-status column by overriding ConvertToCell
 * with seven columns: name, summary status, power status, connection status, used capacity, IP
 * address and VM count. The new column sits at index 3 and pushes the last three columns of the
 * base layout up by one. The used-capacity cell comes from the inherited CreateUsedCapacityCell,
 * and the other columns are built inline. Rows that are not a MachineDetail, or have no Machine,
 * return null.
 */
namespace WebConsole.Web.Util
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    using WebConsole.Serialize;

    /// <summary>
    /// This class is a table model for VmServer List included ConnectionStatus
    /// </summary>
    internal class VMServerListTableModelIncludeConnectionStatus : VMServerListTableModel
    {
        public VMServerListTableModelIncludeConnectionStatus(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Any column index outside 0–6 returns the empty cell created after the null checks.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            if (obj is MachineDetail)
            {
                MachineDetail detail = obj as MachineDetail;
                if (null != detail && null != detail.Machine)
                {
                    cell = new TALTANORTableCell();
                    Dictionary<string, string> dic = detail.ExtendedParameters;
                    switch (column)
                    {
                        case 0:
                            cell.type = "imageText";
                            cell.isTextOnRight = true.ToString();
                            cell.alt = detail.Machine.Name;
                            // Besides the alt text, the name is set as title here, which the base
                            // model's name column does not do.
                            cell.title = detail.Machine.Name;
                            cell.src = MachineUtility.GetMachineIcon(detail.Machine);
                            // Clicking changes the perspective to "Virtual", with the server
                            // identifier supplied for both Guid arguments.
                            cell.onclick = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Virtual", detail.Machine.Identifier, detail.Machine.Identifier);
                            cell.css = "link";
                            cell.text = detail.Machine.Name;
                            cell.SetSortValue(cell.text);
                            break;
                        case 1:
                            {
                                string sutatus = MachineUtility.GetStringMachineSummaryStatus(detail.Machine);
                                // An unknown summary status gives plain text; otherwise the cell
                                // gets the status image plus tooltip. The sort value is the status
                                // string in both cases.
                                if (sutatus.Equals(Resources.Messages.Text_MachineStatus_Unknown))
                                {
                                    cell = TALTANORTableCell.CreateTextCell(sutatus);
                                }
                                else
                                {
                                    string summaryStatusImg = MachineUtility.GetMachineSummaryStatusImg(detail.Machine);
                                    string summaryStatusTooltip = MachineUtility.GetMachineSummaryStatusTooltip(detail.Machine);
                                    cell = TALTANORTableCell.CreateImageTextCell(sutatus, summaryStatusImg, summaryStatusTooltip, summaryStatusTooltip);
                                }
                                cell.SetSortValue(sutatus);
                            }

                            break;
                        case 2:
                            {
                                string powerStatus = MachineUtility.GetPowerStatusOfMachine(detail.Machine);
                                // Power status follows the same split, reusing the status text as
                                // the image's third argument.
                                if (powerStatus.Equals(Resources.Messages.Text_PowerStatus_Unknown))
                                {
                                    cell = TALTANORTableCell.CreateTextCell(powerStatus);
                                }
                                else
                                {
                                    string powerStatusImg = MachineUtility.GetMachinePowerStatusImg(detail.Machine);
                                    cell = TALTANORTableCell.CreateImageTextCell(powerStatus, powerStatusImg, powerStatus);
                                }
                                cell.SetSortValue(powerStatus);
                            }
                            break;
                        case 3:
                            {
                                // Passes the raw VmsConnectionStatus extended parameter to
                                // ManagerUtility, both for the display text and for the status
                                // value. The value is null when the dictionary or key is missing.
                                string vmsConnectionStatus = null;
                                if (detail.ExtendedParameters != null && detail.ExtendedParameters.ContainsKey("VmsConnectionStatus"))
                                {
                                    vmsConnectionStatus = detail.ExtendedParameters["VmsConnectionStatus"];
                                }
                                cell.text = ManagerUtility.GetManagerConnectionStatusText(vmsConnectionStatus);
                                // Sorting uses the status value cast to int, so rows order by that
                                // number rather than by the localized text.
                                cell.SetSortValue((int)ManagerUtility.GetManagerConnectionStatus(vmsConnectionStatus));
                                cell.type = "text"; 
                                break;
                            }
                        case 4:
                            {
                                // The inherited helper replaces the cell created above with its
                                // own "used/capacity" text and ratio sort value.
                                cell = CreateUsedCapacityCell(detail);
                                break;
                            }

                        case 5:
                            cell.type = "text";
                            // A null IpAddress leaves the text empty; the sort value is the
                            // displayed string.
                            if (detail.IpAddress != null)
                            {
                                cell.text = detail.IpAddress.ToString();
                            }
                            else
                            {
                                cell.text = string.Empty;
                            }

                            cell.SetSortValue(cell.text);
                            break;
                        case 6:
                            cell.type = "text";
                            cell.text = string.Empty;
                            // VmCount is copied as stored, right-aligned and sorted as a string. A
                            // missing dictionary or key leaves the cell empty.
                            if (dic != null && dic.ContainsKey("VmCount"))
                            {
                                cell.text = dic["VmCount"];
                            }

                            cell.css = "right";
                            cell.SetSortValue(cell.text);
                            break;
                    }
                }
            }

            return cell;
        }
    }
}
