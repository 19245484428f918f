/*
 * Builds table cells for lists of virtual machines. Each row object is a VirtualMachineDetail that
 * pairs a VM's MachineDetail with the MachineDetail of its VMS. The abstract base has one helper
 * per kind of column. Each helper reads the row and returns a filled TALTANORTableCell with
 * display text and a sort value. The six concrete models differ only in which helper each column
 * index maps to in their ConvertToCell override, and the "4VMSDetail" variants omit the VMS
 * column, so their later columns sit one index lower.
 */
namespace WebConsole.Web.Util
{
    using System;
    using System.Net;
    using WebConsole.Serialize;

    /// <summary>
    /// This class is abstract class for VMList table model.
    /// </summary>
    internal abstract class VMListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Passes the column count straight to TALTANORTableModel; every subclass forwards its own
        /// count through here.
        /// </summary>
        public VMListTableModel(int columnCount)
            : base(columnCount)
        { 
        }

        /// <summary>
        /// Builds the name column as an image link: the machine's icon, an onclick URL selected by
        /// the machine's Guid, and the machine name passed for all three text arguments. The name
        /// is also the sort value, so rows order by name.
        /// </summary>
        protected TALTANORTableCell CreateNameCell(VirtualMachineDetail vmDetail)
        {
            string onclick = TALTANORUtility.GetActionSelectedUrlByGuid(vmDetail.VM.Machine.Identifier);
            string src = MachineUtility.GetMachineIcon(vmDetail.VM.Machine);
            string tooltipString = vmDetail.VM.Machine.Name;

            TALTANORTableCell cell = TALTANORTableCell.CreateImageLinkCell(tooltipString, onclick, src, tooltipString, tooltipString);
            cell.SetSortValue(tooltipString);
            return cell;
        }

        /// <summary>
        /// Builds the VMS column. A missing VMS, or a VMS without a Machine, falls to the else
        /// branch and yields an empty text cell with an empty-string sort value, so such rows still
        /// carry a comparable value.
        /// </summary>
        protected TALTANORTableCell CreateVMSCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            if (vmDetail.VMS != null && vmDetail.VMS.Machine != null)
            {
               // A VMS whose identifier equals Guid.Empty gets plain text, with its name as
               // tooltip and sort value. Any other identifier goes to the else branch and becomes
               // a link.
               Guid guid = Guid.Empty;
               if (guid.Equals(vmDetail.VMS.Machine.Identifier))
               {
                   cell = TALTANORTableCell.CreateTextCell(vmDetail.VMS.Machine.Name);
                   cell.title = vmDetail.VMS.Machine.Name;
                   cell.SetSortValue(cell.text);
               }
               else
               {
                   cell.text = vmDetail.VMS.Machine.Name;
                   cell.title = vmDetail.VMS.Machine.Name;
                   cell.SetSortValue(cell.text);
                   // Setting type to "link" and filling href makes the name clickable, pointing at
                   // the action URL selected by the VMS Guid. Text, title and sort value match the
                   // plain-text branch.
                   cell.type = "link";
                   cell.href = TALTANORUtility.GetActionSelectedUrlByGuid(vmDetail.VMS.Machine.Identifier);
               }
            }
            else
            {
                cell.text = string.Empty;
                cell.SetSortValue(string.Empty);
                cell.type = "text";
            }

            return cell;
        }

        /// <summary>
        /// Shows the VM's Capacity as text but passes the raw Capacity value, not its string, as
        /// the sort value, and marks the cell type "number".
        /// </summary>
        protected TALTANORTableCell CreateCostCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            cell.text = vmDetail.VM.Machine.Capacity.ToString();
            cell.SetSortValue(vmDetail.VM.Machine.Capacity);
            cell.type = "number";
            return cell;
        }

        /// <summary>
        /// Chooses between a text-only cell and an image-with-text cell for the VM's summary
        /// status. When the status string equals the localized unknown-status message, no image or
        /// tooltip is fetched. Otherwise the status image and tooltip are looked up, and the
        /// tooltip is passed for both of its arguments.
        /// </summary>
        protected TALTANORTableCell CreateStatusCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            string statusText = MachineUtility.GetStringMachineSummaryStatus(vmDetail.VM.Machine);
            if (statusText.Equals(Resources.Messages.Text_MachineStatus_Unknown))
            {
                cell = TALTANORTableCell.CreateTextCell(statusText);
            }
            else
            {
                string statusSrc = MachineUtility.GetMachineSummaryStatusImg(vmDetail.VM.Machine);
                string tooltip = MachineUtility.GetMachineSummaryStatusTooltip(vmDetail.VM.Machine);
                cell = TALTANORTableCell.CreateImageTextCell(statusText, statusSrc, tooltip, tooltip);
            }

            // Both branches sort by the status text, so unknown and known statuses order together
            // by their strings.
            cell.SetSortValue(statusText);
            return cell;
        }

        /// <summary>
        /// Follows the same pattern as CreateStatusCell, but for power status. The unknown-power
        /// message gives plain text. Anything else gets the power-status image, with the status
        /// text reused as the third argument. The sort value is the status text in both cases.
        /// </summary>
        protected TALTANORTableCell CreatePowerStatusCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            string statusText = MachineUtility.GetPowerStatusOfMachine(vmDetail.VM.Machine);
            if (statusText.Equals(Resources.Messages.Text_PowerStatus_Unknown))
            {
                cell = TALTANORTableCell.CreateTextCell(statusText);
            }
            else
            {
                string statusSrc = MachineUtility.GetMachinePowerStatusImg(vmDetail.VM.Machine);
                cell = TALTANORTableCell.CreateImageTextCell(statusText, statusSrc, statusText);
            }

            cell.SetSortValue(statusText);
            return cell;
        }

        /// <summary>
        /// A VM without an IP address gets empty text, no title and an empty-string sort value.
        /// With an address, the text and title are its string form, while the sort value is the
        /// IPAddress object itself.
        /// </summary>
        protected TALTANORTableCell CreateIPCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            IPAddress vmIp = vmDetail.VM.IpAddress;
            if (vmIp != null)
            {
                cell.text = vmIp.ToString();
                cell.title = vmIp.ToString();
                cell.SetSortValue(vmIp);
            }
            else
            {
                cell.text = string.Empty;
                cell.SetSortValue(string.Empty);
            }

            cell.type = "text";
            return cell;
        }

        /// <summary>
        /// Copies the VM's Address into text, title and sort value as is.
        /// </summary>
        protected TALTANORTableCell CreateMacCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            cell.text = vmDetail.VM.Address;
            cell.title = vmDetail.VM.Address;
            cell.SetSortValue(vmDetail.VM.Address);
            cell.type = "text";
            return cell;
        }

        /// <summary>
        /// Combines ManagedStatus and ManagedSubStatus into one display string through
        /// MachineUtility and sorts by that string.
        /// </summary>
        protected TALTANORTableCell CreateManagedStatusCell(VirtualMachineDetail vmDetail)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            cell.text = MachineUtility.GetManagedStatusOfMachine(vmDetail.VM.Machine.ManagedStatus, vmDetail.VM.Machine.ManagedSubStatus);
            cell.SetSortValue(cell.text);
            cell.type = "text";
            return cell;
        }
    }

    /// <summary>
    /// This class is table model for running VM list.
    /// </summary>
    internal class RunningVMListTableModel: VMListTableModel
    {
        public RunningVMListTableModel(int columnCount)
            : base(columnCount)
        { 
        }

        /// <summary>
        /// Maps columns for the running-VM list: name, VMS, capacity, summary status, power status,
        /// IP address, Address. The argument is cast with "as" to VirtualMachineDetail. A column
        /// index outside 0–6 returns the blank cell created before the switch.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = CreateNameCell(obj as VirtualMachineDetail);
                    break;
                case 1:
                    cell = CreateVMSCell(obj as VirtualMachineDetail);
                    break;
                case 2:
                    cell = CreateCostCell(obj as VirtualMachineDetail);
                    break;
                case 3:
                    cell = CreateStatusCell(obj as VirtualMachineDetail);
                    break;
                case 4:
                    cell = CreatePowerStatusCell(obj as VirtualMachineDetail);
                    break;
                case 5:
                    cell = CreateIPCell(obj as VirtualMachineDetail);
                    break;
                case 6:
                    cell = CreateMacCell(obj as VirtualMachineDetail);
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// This class is table model for unused vm list.
    /// </summary>
    internal class UnusedVMListTableModel : VMListTableModel
    {
        public UnusedVMListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Maps columns for unused VMs: name, VMS, capacity, summary status, power status, Address,
        /// managed status. Unlike the running list there is no IP column, and managed status takes
        /// index 6.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Because cell starts as null, a column index outside 0–6 returns null rather than a
            // blank cell.
            TALTANORTableCell cell = null;
            switch (column)
            {
                case 0:
                    cell = CreateNameCell(obj as VirtualMachineDetail);
                    break;
                case 1:
                    cell = CreateVMSCell(obj as VirtualMachineDetail);
                    break;
                case 2:
                    cell = CreateCostCell(obj as VirtualMachineDetail);
                    break;
                case 3:
                    cell = CreateStatusCell(obj as VirtualMachineDetail);
                    break;
                case 4:
                    cell = CreatePowerStatusCell(obj as VirtualMachineDetail);
                    break;
                case 5:
                    cell = CreateMacCell(obj as VirtualMachineDetail);
                    break;
                case 6:
                    cell = CreateManagedStatusCell(obj as VirtualMachineDetail);
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// This class is table model for master vm list.
    /// </summary>
    internal class MasterVMListTableModel : VMListTableModel
    {
        public MasterVMListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Uses the unused-VM layout without the managed-status column: name, VMS, capacity,
        /// summary status, power status, Address. Indexes beyond 5 return the blank cell made
        /// first.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = CreateNameCell(obj as VirtualMachineDetail);
                    break;
                case 1:
                    cell = CreateVMSCell(obj as VirtualMachineDetail);
                    break;
                case 2:
                    cell = CreateCostCell(obj as VirtualMachineDetail);
                    break;
                case 3:
                    cell = CreateStatusCell(obj as VirtualMachineDetail);
                    break;
                case 4:
                    cell = CreatePowerStatusCell(obj as VirtualMachineDetail);
                    break;
                case 5:
                    cell = CreateMacCell(obj as VirtualMachineDetail);
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// This class is table model for running VM list in VMS detail.
    /// </summary>
    internal class RunningVMListTableModel4VMSDetail : VMListTableModel
    {
        public RunningVMListTableModel4VMSDetail(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Has the same columns as RunningVMListTableModel minus the VMS cell, so every later
        /// column moves down one index: capacity is 1, IP is 4, Address is 5. Unmatched indexes
        /// return the blank starting cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = CreateNameCell(obj as VirtualMachineDetail);
                    break;
                case 1:
                    cell = CreateCostCell(obj as VirtualMachineDetail);
                    break;
                case 2:
                    cell = CreateStatusCell(obj as VirtualMachineDetail);
                    break;
                case 3:
                    cell = CreatePowerStatusCell(obj as VirtualMachineDetail);
                    break;
                case 4:
                    cell = CreateIPCell(obj as VirtualMachineDetail);
                    break;
                case 5:
                    cell = CreateMacCell(obj as VirtualMachineDetail);
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// This class is table model for unused VM list in VMS detail.
    /// </summary>
    internal class UnusedVMListTableModel4VMSDetail : VMListTableModel
    {
        public UnusedVMListTableModel4VMSDetail(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Uses the unused-VM layout without the VMS column: name, capacity, summary status, power
        /// status, Address, and managed status at 5. As in UnusedVMListTableModel, an unmatched
        /// index returns null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            switch (column)
            {
                case 0:
                    cell = CreateNameCell(obj as VirtualMachineDetail);
                    break;
                case 1:
                    cell = CreateCostCell(obj as VirtualMachineDetail);
                    break;
                case 2:
                    cell = CreateStatusCell(obj as VirtualMachineDetail);
                    break;
                case 3:
                    cell = CreatePowerStatusCell(obj as VirtualMachineDetail);
                    break;
                case 4:
                    cell = CreateMacCell(obj as VirtualMachineDetail);
                    break;
                case 5:
                    cell = CreateManagedStatusCell(obj as VirtualMachineDetail);
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// This class is table model for master VM list in VMS detail.
    /// </summary>
    internal class MasterVMListTableModel4VMSDetail : VMListTableModel
    {
        public MasterVMListTableModel4VMSDetail(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Uses the master-VM layout without the VMS column, ending with Address at index 4.
        /// Indexes past 4 return the blank starting cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = CreateNameCell(obj as VirtualMachineDetail);
                    break;
                case 1:
                    cell = CreateCostCell(obj as VirtualMachineDetail);
                    break;
                case 2:
                    cell = CreateStatusCell(obj as VirtualMachineDetail);
                    break;
                case 3:
                    cell = CreatePowerStatusCell(obj as VirtualMachineDetail);
                    break;
                case 4:
                    cell = CreateMacCell(obj as VirtualMachineDetail);
                    break;
            }

            return cell;
        }

    }
}
