/*
 * Turns MachineDetail rows for a list of VM servers into table cells. ConvertToCell returns null
 * for anything that is not a MachineDetail with a Machine. Otherwise it fills a cell per column:
 * name link, summary status, power status, used capacity, IP address and VM count. The
 * used-capacity and VM-count columns read string values from the row's ExtendedParameters
 * dictionary, and CreateUsedCapacityCell is protected so subclasses can reuse it.
 */
namespace WebConsole.Web.Util
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    using WebConsole.Serialize;

    /// <summary>
    /// This class is a table model for VmServer List
    /// </summary>
    internal class VMServerListTableModel : TALTANORTableModel
    {
        public VMServerListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Columns are 0 name, 1 summary status, 2 power status, 3 used capacity, 4 IP address, 5
        /// VM count. Any other index returns the empty cell created after the null checks.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            // Only a MachineDetail with a non-null Machine produces a cell; otherwise null is
            // returned for every column.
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
                            // isTextOnRight is stored as the string form of true, not as a bool.
                            cell.isTextOnRight = true.ToString();
                            cell.alt = detail.Machine.Name;
                            cell.src = MachineUtility.GetMachineIcon(detail.Machine);
                            // Clicking calls the change-perspective action with "Virtual", passing
                            // the server's identifier for both Guid arguments.
                            cell.onclick = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Virtual", detail.Machine.Identifier, detail.Machine.Identifier);
                            cell.css = "link";
                            cell.text = detail.Machine.Name;
                            cell.SetSortValue(cell.text);
                            break;
                        case 1:
                            {
                                string sutatus = MachineUtility.GetStringMachineSummaryStatus(detail.Machine);
                                // An unknown summary status replaces the cell with plain text. A
                                // known status gets the status image with its tooltip. Either way
                                // the status string is the sort value.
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
                                // Works like the status column but for power status, with the
                                // power-status text also serving as the image's third argument.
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
                                cell = CreateUsedCapacityCell(detail);
                                break;
                            }

                        case 4:
                            cell.type = "text";
                            // A null IpAddress leaves the text empty. Here the sort value is the
                            // displayed string, not the address object.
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
                        case 5:
                            cell.type = "text";
                            cell.text = string.Empty;
                            // VmCount is shown exactly as stored in ExtendedParameters, and the
                            // cell stays empty when the dictionary or key is absent. The value is
                            // right-aligned and sorts as that string.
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

        /// <summary>
        /// Create the cell for used capacity.
        /// </summary>
        /// <param name="machineDetail">The Machine Detail.</param>
        /// <returns>TALTANORTableCell instance.</returns>
        protected TALTANORTableCell CreateUsedCapacityCell(MachineDetail machineDetail)
        {
            // Shows "used/capacity", where used is the VmsTotalCost extended parameter, or "0"
            // when it is missing. The cell sorts by the ratio formatted as a fixed-point string.
            // Example: VmsTotalCost "6" and Capacity 8 give text "6/8" and sort value "0.75".
            string vmsTotalCost = "0";
            Dictionary<string, string> param = machineDetail.ExtendedParameters;
            if (param != null && param.ContainsKey("VmsTotalCost"))
            {
                vmsTotalCost = param["VmsTotalCost"];
            }

            string usedText = string.Format("{0}/{1}", vmsTotalCost, machineDetail.Machine.Capacity);
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(usedText);

            // Sort value is <used> / <total>
            string usedRatio = "0.00";
            double cost;
            // If the stored cost does not parse, TryParse leaves cost at 0 and the ratio becomes
            // 0, while the text still shows the unparsed string.
            double.TryParse(vmsTotalCost, out cost);
            // A Capacity of zero or less keeps the "0.00" default instead of dividing by it.
            if (machineDetail.Machine.Capacity > 0)
            {
                usedRatio = (cost / machineDetail.Machine.Capacity).ToString("F");
            }

            cell.SetSortValue(usedRatio);
            cell.css = "right";
            return cell;
        }
    }
}
