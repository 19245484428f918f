/*
 * Serves the AJAX requests behind a virtual machine server's detail page. Page_Load reads the
 * "action" request value and then does one of two things: it acts on the server, its virtual
 * machines, port groups, templates or LUN tags, or it builds table views that go back to the page
 * as one JSON object. Nested table models turn machine details, datastores, switches, port groups
 * and LUN settings into rows or cells, and InitPage gathers all of them into the Hashtable that
 * the JsonSerializer writes. Several views are saved under fixed table ids with
 * SaveDetailTableView, and RegularlyUpdate later reads back the one saved as
 * "runningvmlist-content", so periodic updates return rows only after a "show" request has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
using Resources;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Web.Configuration;
using ZenvoNor;
using WebConsole.Business;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;
using DeviceVlan = ZenvoNor.Model.DeviceVlan;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Manager = ZenvoNor.Model.Manager;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using ManagerUtility = WebConsole.Web.Util.ManagerUtility;

public partial class Virtual_Action_VMServerDetailAction :TALTANORPage
{
    /// <summary>
    /// Logger named after the page class; it records the cases where a requested switch cannot be
    /// found.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Virtual_Action_VMServerDetailAction).Name);

    #region Private Const
    /// <summary>
    /// Hashtable keys filled by InitVMSManagerInfo and read by BasicInfoTableModel.ConvertToRows;
    /// all three keys are always present in that table, holding empty strings when the host has no
    /// manager.
    /// </summary>
    private const string VMSMANAGER_ADDRESS = "VmsMachineManagerAddress";
    private const string VMSMANAGER_PRODUCTNAME = "VmsMachineManagerProductName";
    private const string VMSMANAGER_VERSION = "VmsMachineManagerVersion";
    #endregion

    #region Private Field
    /// <summary>
    /// Fetched in Page_Load only when the request has an "id" value; every action handler that uses
    /// it runs only on that path.
    /// </summary>
    private IVMManager vmManager;
    /// <summary>
    /// Fetched at the start of every Page_Load, before the "id" check, and used by the port group,
    /// switch and VLAN handlers.
    /// </summary>
    private INetworkDeviceManager networkManager;

    #region BasicInfoTableModel
    /// <summary>
    /// Builds the basic information table for one host as a fixed list of label/value rows taken
    /// from a MachineDetail.
    /// </summary>
    private class BasicInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        private IVMManager vmManager;
        private Dictionary<ViewType, string> fullPath = new Dictionary<ViewType, string>();

        /// <summary>
        /// Takes the page and the view-path map from InitPage; the map is kept by reference and
        /// only read, to fill the resource path row.
        /// </summary>
        public BasicInfoTableModel(TALTANORPage page, Dictionary<ViewType, string> fullPath)
        {
            this.page = page;
            // The manager is looked up here by interface name and is used only by
            // InitVMSManagerInfo.
            vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            this.fullPath = fullPath;
        }

        /// <summary>
        /// Returns twelve rows for a MachineDetail that has a Machine, otherwise null; the rows for
        /// both machine kinds are built first, and the VMware check only chooses their order and
        /// one extra row.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            MachineDetail detail = obj as MachineDetail;

            if (detail != null && detail.Machine != null)
            {
                // One cell list is shared by every row below. Each label cell and its value cell
                // are appended just before the CreateTALTANORTableRow call that turns them into a row,
                // so keep each add next to its own row when inserting or moving rows.
                List<TALTANORTableCell> cells = new List<TALTANORTableCell>();

                // Fetched once before any row is built, so every manager row reads from the same
                // three-key table.
                Hashtable managerInfo = InitVMSManagerInfo(detail);

                TALTANORTableCell namelabel = TALTANORTableCell.CreateTextCell(Messages.Text_MachineName);
                // Column widths are set only on the first row's cells, 31% for labels and 69% for
                // values.
                namelabel.width = "31%";
                cells.Add(namelabel);

                TALTANORTableCell namecell = TALTANORTableCell.CreateTextCell(detail.Machine.Name);
                namecell.width = "69%";
                cells.Add(namecell);

                TALTANORTableRow namerow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell resourcePathCell = TALTANORTableCell.CreateTextCell(Messages.Text_Resource_Path);
                cells.Add(resourcePathCell);

                // The link text is the ResourceView path, or empty when the map has none; the
                // target switches the perspective to the host itself.
                TALTANORTableCell resourceValueCell = TALTANORTableCell.CreateLinkCell(GetResourcePath(fullPath), GetResourcePathURL(detail.Machine));
                cells.Add(resourceValueCell);

                TALTANORTableRow resourcerow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell hpuidlabel = TALTANORTableCell.CreateTextCell(Messages.Text_Uuid);
                cells.Add(hpuidlabel);

                // An empty Guid shows as a blank cell; any other uuid is shown in the default
                // hyphenated form, upper-cased.
                TALTANORTableCell hpuidcell = (Guid.Empty == detail.Machine.Uuid)
                    ? TALTANORTableCell.CreateTextCell("")
                    : TALTANORTableCell.CreateTextCell(detail.Machine.Uuid.ToString().ToUpper());
                cells.Add(hpuidcell);

                TALTANORTableRow hpuidrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell hostCapacityLabel = TALTANORTableCell.CreateTextCell(Messages.Text_VMSCapacity);
                cells.Add(hostCapacityLabel);

                TALTANORTableCell hostCapacityCell = TALTANORTableCell.CreateTextCell(detail.Machine.Capacity.ToString());
                cells.Add(hostCapacityCell);

                TALTANORTableRow hostCapacityRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell hostUsedLabel = TALTANORTableCell.CreateTextCell(Messages.Text_Used);
                cells.Add(hostUsedLabel);

                TALTANORTableCell hostUsedCell = TALTANORTableCell.CreateTextCell(MachineUtility.GetVMSMachineUsedAmount(detail));
                cells.Add(hostUsedCell);

                TALTANORTableRow hostUsedRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell managerProductNameLabel = TALTANORTableCell.CreateTextCell(Messages.Text_ProductName);
                cells.Add(managerProductNameLabel);

                // The "as string" casts give null rather than throwing when a value is not a
                // string; when the host has no manager, both values are empty strings.
                TALTANORTableCell managerProductNameCell = TALTANORTableCell.CreateTextCell(managerInfo[VMSMANAGER_PRODUCTNAME] as string);
                cells.Add(managerProductNameCell);

                TALTANORTableRow managerProductNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell managerVersionLabel = TALTANORTableCell.CreateTextCell(Messages.Text_Version);
                cells.Add(managerVersionLabel);

                TALTANORTableCell managerVersionCell = TALTANORTableCell.CreateTextCell(managerInfo[VMSMANAGER_VERSION] as string);
                cells.Add(managerVersionCell);

                TALTANORTableRow managerVersionRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                // Hardware facts are read under "CPUProductName", "Processor" and "MemorySize"; a
                // key absent from the Hashtable yields null, which the string casts below pass
                // through as null text.
                Hashtable hardwareinfotable = MachineUtility.GetHardwareOfMachine(detail.Machine.Identifier);

                TALTANORTableCell cpuTypeKeyCell = TALTANORTableCell.CreateTextCell(Messages.Text_CPUType);
                cells.Add(cpuTypeKeyCell);
                TALTANORTableCell cpuTypeValCell = TALTANORTableCell.CreateTextCell((string)hardwareinfotable["CPUProductName"]);
                cells.Add(cpuTypeValCell);
                TALTANORTableRow cpuTypeRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell hpuKeyCell = TALTANORTableCell.CreateTextCell(Messages.Text_Processor);
                cells.Add(hpuKeyCell);

                TALTANORTableCell hpuValCell = TALTANORTableCell.CreateTextCell((string)hardwareinfotable["Processor"]);
                cells.Add(hpuValCell);

                TALTANORTableRow hpucputyperow = TALTANORUtility.CreateTALTANORTableRow(cells);
                
                TALTANORTableCell memoryKeyCell = TALTANORTableCell.CreateTextCell(Messages.Text_MemorySize);
                cells.Add(memoryKeyCell);

                TALTANORTableCell memoryValCell = TALTANORTableCell.CreateTextCell((string)hardwareinfotable["MemorySize"]);
                cells.Add(memoryValCell);
                TALTANORTableRow memoryrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell descriptionLabel = TALTANORTableCell.CreateTextCell(Messages.Text_Description);
                cells.Add(descriptionLabel);

                TALTANORTableCell descriptionCell = TALTANORTableCell.CreateTextCell(detail.Machine.Description);
                cells.Add(descriptionCell);

                TALTANORTableRow descriptionrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                // A row of two empty cells, used only as the twelfth row for non-VMware hosts so
                // that both branches return the same row count.
                TALTANORTableCell serialEmptyCell = TALTANORTableCell.CreateTextCell(string.Empty);
                cells.Add(serialEmptyCell);

                TALTANORTableCell serialEmptyValCell = TALTANORTableCell.CreateTextCell(string.Empty);
                cells.Add(serialEmptyValCell);

                TALTANORTableRow serialemptyrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableRow[] allRows;

                // MachineType is tested as a flag set, so a type that combines VMware with other
                // flags still takes this branch.
                if ((detail.Machine.Type & MachineType.VMware) == MachineType.VMware)
                {
                    allRows = new TALTANORTableRow[12];
                    allRows[0] = namerow;
                    allRows[1] = resourcerow;
                    allRows[2] = hpuidrow;
                    allRows[3] = hostCapacityRow;
                    allRows[4] = hostUsedRow;

                    // Only VMware hosts get a manager URL row, built here and placed at the index
                    // that the blank row takes in the other branch's order.
                    TALTANORTableCell managerURLLabel = TALTANORTableCell.CreateTextCell(Messages.Text_ManagerURL);
                    cells.Add(managerURLLabel);

                    TALTANORTableCell managerURLCell = TALTANORTableCell.CreateLinkCell(
                        managerInfo[VMSMANAGER_ADDRESS] as string,
                        "javascript:var leaveSSCGUI = window.open('http://" + 
                        managerInfo[VMSMANAGER_ADDRESS] + "/')");
                    cells.Add(managerURLCell);

                    allRows[5] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    // Rows 6 to 11 are the manager, hardware and description rows, each one place
                    // later than in the other branch.
                    allRows[6] = managerProductNameRow;
                    allRows[7] = managerVersionRow;
                    allRows[8] = cpuTypeRow;
                    allRows[9] = hpucputyperow;
                    allRows[10] = memoryrow;
                    allRows[11] = descriptionrow;
                }
                else
                {
                    // Same first five rows; the manager, hardware and description rows move up one
                    // place and the blank row closes the table.
                    allRows = new TALTANORTableRow[12];
                    allRows[0] = namerow;
                    allRows[1] = resourcerow;
                    allRows[2] = hpuidrow;
                    allRows[3] = hostCapacityRow;
                    allRows[4] = hostUsedRow;
                    allRows[5] = managerProductNameRow;
                    allRows[6] = managerVersionRow;
                    allRows[7] = cpuTypeRow;
                    allRows[8] = hpucputyperow;
                    allRows[9] = memoryrow;
                    allRows[10] = descriptionrow;
                    allRows[11] = serialemptyrow;
                }

                return allRows;
            }

            // Null for a missing detail or machine; the caller passes the model straight into the
            // object table view.
            return null;
        }

        /// <summary>
        /// Returns a table with all three VMSMANAGER_* keys set; values come from the manager found
        /// by the host's machine id, or are empty strings when none is found.
        /// </summary>
        private Hashtable InitVMSManagerInfo(MachineDetail vmsMachineDetail)
        {
            Hashtable result = new Hashtable();

            Manager vmsManager = vmManager.GetVMServerManagerByVmsMachineId(vmsMachineDetail.Machine.Identifier);
            if (vmsManager != null)
            {
                string ip = "";
                // A null or empty host name leaves the address as "", so the URL row's
                // concatenation never receives null from here.
                if (!string.IsNullOrEmpty(vmsManager.HostName))
                {
                    ip = vmsManager.HostName;
                }
                // Product name and version are copied as given and may be null if the manager
                // holds none.
                string productName = vmsManager.ProductName;
                string version = vmsManager.Version;

                result.Add(VMSMANAGER_ADDRESS, ip);
                result.Add(VMSMANAGER_PRODUCTNAME, productName);
                result.Add(VMSMANAGER_VERSION, version);
            }
            else
            {
                result.Add(VMSMANAGER_ADDRESS, "");
                result.Add(VMSMANAGER_PRODUCTNAME, "");
                result.Add(VMSMANAGER_VERSION, "");
            }

            return result;
        }

        /// <summary>
        /// Returns the ResourceView entry of the view-path map, or "" when that view is absent;
        /// ContainsKey avoids the KeyNotFoundException the indexer would throw.
        /// </summary>
        private string GetResourcePath(Dictionary<ViewType, string> fullPath)
        {
            String result = "";
            if (fullPath.ContainsKey(ViewType.ResourceView))
            {
                result = fullPath[ViewType.ResourceView];
            }

            return result;
        }

        private string GetResourcePathURL(Machine vmsMachine)
        {
            // The host's identifier fills both Guid arguments of the perspective link.
            return TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", vmsMachine.Identifier, vmsMachine.Identifier);
        }
    }
    #endregion

    #region OperationInfoTableModel
    /// <summary>
    /// Builds the operation status table for one host: host name, group, and one row per status
    /// kind, with link cells for states that have cause events.
    /// </summary>
    private class OperationInfoTableModel : TALTANORObjectTableModel
    {
        private IVMManager vmManager;
        private Dictionary<ViewType, string> fullPath = new Dictionary<ViewType, string>();

        /// <summary>
        /// Unlike BasicInfoTableModel it takes no page; the VM manager is used only to fetch the
        /// server definition for the host name link.
        /// </summary>
        public OperationInfoTableModel(Dictionary<ViewType, string> fullPath)
        {
            vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            this.fullPath = fullPath;
        }

        /// <summary>
        /// Returns the status rows for a detail that has a Machine, otherwise null; rows are built
        /// in one order and then added to the result in a different display order.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            MachineDetail detail = obj as MachineDetail;

            if (detail != null && detail.Machine != null)
            {
                List<TALTANORTableCell> cells = new List<TALTANORTableCell>();

                TALTANORTableCell hostLabel = TALTANORTableCell.CreateTextCell(Messages.Text_HostName);
                // Widths are set on the first row only, 45% for the label and 55% for the value.
                hostLabel.width = "45%";
                cells.Add(hostLabel);

                // The server definition is fetched here and only passed into the host name link
                // builder.
                ServerDefinition serverDefinition = vmManager.GetServerDefinitionByMachineId(detail.Machine.Identifier);

                TALTANORTableCell hostValue = TALTANORTableCell.CreateLinkCell(GetHostName(detail),
                    MachineUtility.GetHosNametLinkHref(detail, serverDefinition));
                hostValue.width = "55%";
                cells.Add(hostValue);

                TALTANORTableRow hostrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell groupLabel = TALTANORTableCell.CreateTextCell(Messages.Text_RunningGroup);
                cells.Add(groupLabel);

                // The link text is the GroupView path or ""; the target switches to the Operating
                // perspective for the owner group.
                TALTANORTableCell groupValue = TALTANORTableCell.CreateLinkCell(GetGroupFullPath(fullPath), GetGroupFullPathURL(detail));
                cells.Add(groupValue);

                TALTANORTableRow grouprow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell ostilel = TALTANORTableCell.CreateTextCell(Messages.Text_OSStatus);
                cells.Add(ostilel);

                TALTANORTableCell ostatus = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetOperatingSystemStatusOfMachine(detail.Machine.OperatingSystemStatus),
                    MachineUtility.GetOperatingSystemStatusOfMachineImgForDetail(detail.Machine.OperatingSystemStatus),
                    MachineUtility.GetOperatingSystemStatusOfMachine(detail.Machine.OperatingSystemStatus));
                cells.Add(ostatus);

                TALTANORTableRow ostrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell sumLabel = TALTANORTableCell.CreateTextCell(Messages.Text_SummaryStatus);
                cells.Add(sumLabel);

                TALTANORTableCell sumStatus = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetStringMachineSummaryStatus(detail.Machine),
                    MachineUtility.GetStringMachineSummaryStatusImg(detail.Machine),
                    MachineUtility.GetStringMachineSummaryStatus(detail.Machine));
                cells.Add(sumStatus);

                TALTANORTableRow sumStatusrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                // 接続状態
                TALTANORTableCell managerStatusLabel = TALTANORTableCell.CreateTextCell(Messages.Text_ConnectionStatus);
                cells.Add(managerStatusLabel);

                // The connection status lives in ExtendedParameters rather than on the Machine;
                // when the map or the "VmsConnectionStatus" key is absent, null is passed to the
                // text lookup.
                string managerConnectionStatus = null;
                if (detail.ExtendedParameters != null &&
                    detail.ExtendedParameters.ContainsKey("VmsConnectionStatus"))
                {
                    managerConnectionStatus = detail.ExtendedParameters["VmsConnectionStatus"];
                }
                TALTANORTableCell managerStatus = TALTANORTableCell.CreateTextCell(
                    ManagerUtility.GetManagerConnectionStatusText(managerConnectionStatus));
                cells.Add(managerStatus);
                
                TALTANORTableRow managerStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell runningStatusLabel = TALTANORTableCell.CreateTextCell(Messages.Text_ExecuteStatus);
                cells.Add(runningStatusLabel);

                TALTANORTableCell runningStatus;
                // Only an aborted execute status becomes a link, calling the page script
                // openCauseEvent with the machine id in "N" form (32 hex digits, no hyphens) and
                // the status name "ExecuteStatus".
                if (detail.Machine.ExecuteStatus == ExecuteStatus.Abort)
                {
                    string href = "javascript:openCauseEvent('" + detail.Machine.Identifier.ToString("N") + "','ExecuteStatus')";
                    runningStatus = TALTANORTableCell.CreateImageLinkCell(
                        MachineUtility.GetExecuteStatusOfMachine(detail.Machine.ExecuteStatus), href,
                        MachineUtility.GetExecuteStatusOfMachineImg(detail.Machine),
                        MachineUtility.GetExecuteStatusOfMachine(detail.Machine.ExecuteStatus));
                }
                else
                {
                    runningStatus = TALTANORTableCell.CreateImageTextCell(
                        MachineUtility.GetExecuteStatusOfMachine(detail.Machine.ExecuteStatus),
                        MachineUtility.GetExecuteStatusOfMachineImg(detail.Machine),
                        MachineUtility.GetExecuteStatusOfMachine(detail.Machine.ExecuteStatus));
                }

                cells.Add(runningStatus);

                // This variable holds the execute status row, while runningstatusrow below, which
                // differs only in letter case, holds the running status row.
                TALTANORTableRow runningStatusrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell powerStatusLabel = TALTANORTableCell.CreateTextCell(Messages.Text_RunningStatus);
                cells.Add(powerStatusLabel);

                TALTANORTableCell powerStatus = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetRunningStatusOfMachine(detail.Machine.RunningStatus),
                    MachineUtility.GetRunningStatusOfMachineImg(detail.Machine),
                    MachineUtility.GetRunningStatusOfMachine(detail.Machine.RunningStatus));
                cells.Add(powerStatus);

                TALTANORTableRow runningstatusrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                // statusrow is the power status row, despite its name and the name of its label
                // variable.
                TALTANORTableCell statusLabel = TALTANORTableCell.CreateTextCell(Messages.Text_PowerStatus);
                cells.Add(statusLabel);

                TALTANORTableCell status = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetPowerStatusOfMachineDetail(detail.Machine),
                    MachineUtility.GetPowerStatusOfMachineDetailImg(detail.Machine),
                    MachineUtility.GetPowerStatusOfMachineDetail(detail.Machine));
                cells.Add(status);

                TALTANORTableRow statusrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell hardwareLabel = TALTANORTableCell.CreateTextCell(Messages.Text_HardwareStatus);
                cells.Add(hardwareLabel);

                // A config switch under the "Virtual" section, default "true", compared without
                // regard to case; any other value skips the special hardware handling below.
                string updateHardwareStatus = CustomConfigManager.Instance.GetStringValue("Virtual", "MachineDetail.UpdateHarewareStatustrue", "true");
                TALTANORTableCell hardwarevalue = null;
                if (updateHardwareStatus.ToLower() == "true")
                {
                    // When the Reserved5 sub status flag is set and the hardware is Ready, a plain
                    // "-" is shown in place of the status image.
                    if (((detail.Machine.ManagedSubStatus & ManagedSubStatus.Reserved5) == ManagedSubStatus.Reserved5)
                        && detail.Machine.HardwareStatus == HardwareStatus.Ready)
                    {
                        hardwarevalue = TALTANORTableCell.CreateTextCell("-");
                    }
                    else
                    {
                        // Degraded and Faulted link to openCauseEvent with "HardwareStatus", the
                        // name that the "eventinfo" action maps to StatusType.Hardware.
                        if (detail.Machine.HardwareStatus == HardwareStatus.Degraded ||
                            detail.Machine.HardwareStatus == HardwareStatus.Faulted)
                        {
                            string href = "javascript:openCauseEvent('" + detail.Machine.Identifier.ToString("N") + "','HardwareStatus')";

                            hardwarevalue = TALTANORTableCell.CreateImageLinkCell(
                                MachineUtility.GetHardwareStatusOfMachine(detail.Machine.HardwareStatus), href,
                                MachineUtility.GetHardwareStatusOfMachineImg(detail.Machine),
                                MachineUtility.GetHardwareStatusOfMachine(detail.Machine.HardwareStatus));
                        }
                        else
                        {
                            hardwarevalue = TALTANORTableCell.CreateImageTextCell(
                                MachineUtility.GetHardwareStatusOfMachine(detail.Machine.HardwareStatus),
                                MachineUtility.GetHardwareStatusOfMachineImg(detail.Machine),
                                MachineUtility.GetHardwareStatusOfMachine(detail.Machine.HardwareStatus));
                        }
                    }
                }
                else
                {
                    // With the switch off, every hardware status, Degraded and Faulted included,
                    // is shown as image and text with no cause link.
                    hardwarevalue = TALTANORTableCell.CreateImageTextCell(
                        MachineUtility.GetHardwareStatusOfMachine(detail.Machine.HardwareStatus),
                        MachineUtility.GetHardwareStatusOfMachineImg(detail.Machine),
                        MachineUtility.GetHardwareStatusOfMachine(detail.Machine.HardwareStatus));
                }
                // The parenthesised status detail link calls openStatusDetailPage with the machine
                // id in "N" form; it is added whichever hardware branch ran.
                string href2 = "javascript:openStatusDetailPage('" + detail.Machine.Identifier.ToString("N") + "')";
                TALTANORTableCell detailtext = TALTANORTableCell.CreateLinkCell(Messages.Symbol_LeftParentheses + Messages.Link_StatusDetail + Messages.Symbol_RightParentheses, href2);
                // The Reserved4 sub status flag changes only the link's css class.
                if ((detail.Machine.ManagedSubStatus & ManagedSubStatus.Reserved4) == ManagedSubStatus.Reserved4)
                {
                    detailtext.css = "hardWareStatusColor";
                }
                // A "container" cell holds the status cell, a spacer and the detail link, so all
                // three share the one value column of the hardware row.
                TALTANORTableCell hardwarenCell = new TALTANORTableCell();
                hardwarenCell.type = "container";
                TALTANORTableCell hardwarespace = TALTANORTableCell.CreateTextCell("     ");
                hardwarenCell.cells = new TALTANORTableCell[] { hardwarevalue, hardwarespace, detailtext };
                cells.Add(hardwarenCell);

                TALTANORTableRow hardwarestatusrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell eventLabel = TALTANORTableCell.CreateTextCell(Messages.Text_PolicyStatus);
                cells.Add(eventLabel);

                TALTANORTableCell eventStatus = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetEventPolicyStatusOfMachine(detail.Machine.EventPolicyStatus),
                    MachineUtility.GetEventPolicyStatusOfMachineImg(detail.Machine),
                    MachineUtility.GetEventPolicyStatusOfMachine(detail.Machine.EventPolicyStatus));
                cells.Add(eventStatus);

                TALTANORTableRow eventstatusrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell maintenLabel = TALTANORTableCell.CreateTextCell(Messages.Text_MaintenanceStatus);
                cells.Add(maintenLabel);

                TALTANORTableCell maintenanceStatus = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetMaintenanceStatusOfMachine(detail.Machine.MaintenanceOwner),
                    MachineUtility.GetMaintenanceStatusOfMachineImg(detail.Machine),
                    MachineUtility.GetMaintenanceStatusOfMachine(detail.Machine.MaintenanceOwner));
                cells.Add(maintenanceStatus);

                TALTANORTableRow maintenrow = TALTANORUtility.CreateTALTANORTableRow(cells);

                TALTANORTableCell managementLabel = TALTANORTableCell.CreateTextCell(Messages.Text_ManagementStatus);
                cells.Add(managementLabel);

                TALTANORTableCell managementStatus = TALTANORTableCell.CreateImageTextCell(
                    MachineUtility.GetManagedStatusOfMachine(detail.Machine.ManagedStatus, detail.Machine.ManagedSubStatus),
                    MachineUtility.GetManagedStatusOfMachineImg(detail.Machine),
                    MachineUtility.GetManagedStatusOfMachine(detail.Machine.ManagedStatus));
                cells.Add(managementStatus);

                TALTANORTableRow managementStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                // Display order is host, group, summary, an optional maintenance hint, power,
                // connection, running, OS, hardware, execute, policy, maintenance and management;
                // reordering the adds here changes the table without touching the builders above.
                List<TALTANORTableRow> allrows = new List<TALTANORTableRow>();

                allrows.Add(hostrow);

                allrows.Add(grouprow);

                allrows.Add(sumStatusrow);

                // The hint row appears only when the MaintenanceOwner flags include VM, so the
                // result has either 12 or 13 rows.
                if ((detail.Machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM)
                {
                    allrows.Add(MachineUtility.CreateMaintenanceOwnerHintRow());
                }

                allrows.Add(statusrow);

                allrows.Add(managerStatusRow);

                allrows.Add(runningstatusrow);

                allrows.Add(ostrow);

                allrows.Add(hardwarestatusrow);

                allrows.Add(runningStatusrow);

                allrows.Add(eventstatusrow);

                allrows.Add(maintenrow);

                allrows.Add(managementStatusRow);

                return allrows.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Returns the detail's host name, or "" when the detail is null.
        /// </summary>
        private string GetHostName(MachineDetail vmsDetail)
        {
            string result = "";
            if (vmsDetail != null)
            {
                result = vmsDetail.HostName;
            }
            return result;
        }

        private string GetGroupFullPath(Dictionary<ViewType, string> fullPath)
        {
            String result = "";
            if (fullPath.ContainsKey(ViewType.GroupView))
            {
                result = fullPath[ViewType.GroupView];
            }
            return result;
        }

        /// <summary>
        /// Returns a perspective link for the owner group, with the group id in both Guid
        /// arguments, or "" for a null detail.
        /// </summary>
        private string GetGroupFullPathURL(MachineDetail vmsDetail)
        {
            string result = "";
            if (vmsDetail != null)
            {
                Guid groupId = vmsDetail.OwnerGroupId;
                result = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", 
                    vmsDetail.OwnerGroupId, vmsDetail.OwnerGroupId);
            }
            return result;
        }
    }
    #endregion

    #region VMFSInfoTableModel
    /// <summary>
    /// Cell model for the seven-column datastore table; it keeps the host id and host type for the
    /// links it builds.
    /// </summary>
    private class VMFSInfoTableModel : TALTANORTableModel
    {
        Guid vmsId;
        MachineType machineType;

        public VMFSInfoTableModel(int columnCount, Guid vmsId, MachineType machineType)
            : base(columnCount)
        {
            this.vmsId = vmsId;
            this.machineType = machineType;
        }

        /// <summary>
        /// Expects obj to be a DatastoreDetail; when its Datastore is null, every column gets a
        /// null cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell result = null;

            DatastoreDetail vmfs = obj as DatastoreDetail;
            DiskPartition lunVo = vmfs.Datastore;
            if (lunVo != null)
            {
                switch (column)
                {
                    // The link opens DatastoreDetail in the setting view, with the same parameter
                    // object as both page and action parameters, such as
                    // {id:'<host>',action:'show',datastoreId:'<datastore>'} with both ids in "N"
                    // form.
                    case 0: //Datastore
                        string parameterString =
                            "{id:'" + vmsId.ToString("N")
                            + "',action:'show',datastoreId:'" + lunVo.Identifier.ToString("N") +
                            "'}";
                        String datastoreSetHref = "javascript:openSettingView('Virtual/DatastoreDetail.aspx','Virtual/Action/DatastoreDetailAction.aspx',"
                            + "{parameters:" + parameterString + ", actionParameters:" + parameterString + "})";
                        result = TALTANORTableCell.CreateLinkCell(lunVo.Name, datastoreSetHref);
                        result.title = lunVo.Name;
                        result.SetSortValue(lunVo.Name);
                        break;
                    case 1: //Size
                        // A negative size means unknown: the cell shows the none symbol and sorts
                        // as -1, below every real size.
                        if (lunVo.Size < 0)
                        {
                            result = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                            result.SetSortValue(Convert.ToDouble(-1));
                        }
                        else
                        {
                            // Size is divided by 1024 and shown with two decimals, so 2048 becomes
                            // "2.00"; the sort value is the unrounded quotient.
                            double size = lunVo.Size / 1024d;
                            result = TALTANORTableCell.CreateNumberCell(
                                size.ToString("F2"));
                            result.SetSortValue(size);
                        }
                        break;
                    case 2: //Usage
                        if (lunVo.Usage < 0)
                        {
                            result = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                            result.SetSortValue(Convert.ToDouble(-1));
                        }
                        else
                        {
                            // Same rule as size: a negative usage is unknown and sorts as -1;
                            // otherwise 1536 becomes "1.50".
                            double usage = lunVo.Usage / 1024d;
                            result = TALTANORTableCell.CreateNumberCell(usage.ToString("F2"));
                            result.SetSortValue(usage);
                        }
                        break;
                    case 3: //Capacity(%)
                        // The threshold part shows the none symbol when DesiredMax is negative,
                        // otherwise its number.
                        string th = (lunVo.DesiredMax < 0) ? Messages.Symbol_None : lunVo.DesiredMax.ToString();
                        // A percentage needs a positive size and a known usage; a zero size is
                        // caught here, so the division below never runs with it.
                        if (lunVo.Size <= 0 || lunVo.Usage < 0)
                        {
                            result = TALTANORTableCell.CreateNumberCell(
                                Messages.Symbol_None + Messages.Symbol_Slash + th);
                            result.SetSortValue(Convert.ToDouble(-1));
                        }
                        else
                        {
                            // Usage times 100 over size, shown rounded to a whole number and
                            // followed by "/" and the threshold: usage 512 and size 2048 with
                            // DesiredMax 80 give 25, shown as "25/80".
                            double capacity = (double)(lunVo.Usage * 100) / lunVo.Size;
                            result = TALTANORTableCell.CreateNumberCell(
                                capacity.ToString("F0") + Messages.Symbol_Slash + th);
                            result.SetSortValue(capacity);
                        }
                        break;
                    case 4: //VM Count
                        // Shown as "<vm count>/<capacity>", so 3 VMs with capacity 10 give "3/10";
                        // a negative value on either side shows the none symbol, and a negative VM
                        // count sorts as -1.
                        string format = (lunVo.Capacity < 0) ? Messages.Symbol_None : lunVo.Capacity.ToString();
                        if (vmfs.VMCount < 0)
                        {
                            result = TALTANORTableCell.CreateNumberCell(
                                Messages.Symbol_None + Messages.Symbol_Slash + format);
                            result.SetSortValue(-1);
                        }
                        else
                        {
                            result = TALTANORTableCell.CreateNumberCell(
                                vmfs.VMCount.ToString() + Messages.Symbol_Slash + format);
                            result.SetSortValue(vmfs.VMCount);

                        }
                        break;
                    case 5: //Tag
                        // A null or empty tag becomes an empty cell with no title; the sort value
                        // is the cell text, so both cases sort as "".
                        string tag = vmfs.Tag;
                        if (!String.IsNullOrEmpty(tag))
                        {
                            result = TALTANORTableCell.CreateTextCell(tag);
                            result.title = tag;
                        }
                        else
                        {
                            result = TALTANORTableCell.CreateTextCell("");
                        }
                        result.SetSortValue(result.text);
                        break;
                    case 6: //Property
                        // The identifier is read through vmfs.Datastore, the same object as lunVo.
                        result = CreatePropertyCell(vmfs.Datastore.Identifier, vmsId, machineType);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the edit icon that opens DatastoreSetting in the setting view; isHyperv is
        /// "hyperv" only when the host type has the HyperV flag, otherwise empty.
        /// </summary>
        private TALTANORTableCell CreatePropertyCell(Guid datastoreId, Guid vmsId, MachineType machineType)
        {
            string url = "Virtual/DatastoreSetting.aspx";
            string action = "Virtual/Action/DatastoreSettingAction.aspx";
            string parameter = string.Format("action:'show',id:'{0}', datastoreId:'{1}', isHyperv:'{2}'",
                vmsId.ToString("N"), datastoreId.ToString("N"),
                (machineType & MachineType.HyperV) == MachineType.HyperV ? "hyperv" : "");
            String js = string.Format("{{parameters:{{{0}}},actionParameters:{{{1}}}}}", parameter, parameter);
            String href = string.Format("javascript:openSettingView('{0}','{1}',{2});", url, action, js);
            
            TALTANORTableCell cell = TALTANORTableCell.CreateImageLinkCell("", href, Images.Img_Property, Messages.Button_Edit);
            cell.css = "center";

            return cell;
        }
    }
    #endregion

    #region VirtualSwitchInfoTableModel
    /// <summary>
    /// Cell model for the three-column virtual switch table: name, connected address and switch
    /// type.
    /// </summary>
    private class VirtualSwitchInfoTableModel : TALTANORTableModel
    {
        public VirtualSwitchInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell result = null;
            NetworkDevice virtualSwitch = obj as NetworkDevice;
            if (virtualSwitch != null)
            {
                switch (column)
                {
                    case 0:// Name
                        result = TALTANORTableCell.CreateTextCell(virtualSwitch.Name);
                        result.SetSortValue(result.text);
                        break;
                    case 1:// Correspondence Address
                        // The address column gets no sort value, unlike the name column.
                        result = TALTANORTableCell.CreateTextCell(virtualSwitch.ConnectedAddress);
                        break;
                    case 2:// switch Type
                        result = CreateSwitchTypeCell(virtualSwitch.Type);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps standard and distributed switches to their labels; any other type shows the none
        /// symbol with an empty sort value.
        /// </summary>
        private TALTANORTableCell CreateSwitchTypeCell(NetworkDeviceType switchType)
        {
            TALTANORTableCell retcell = null;

            switch (switchType)
            {
                case NetworkDeviceType.VirtualSwitch:
                    retcell = TALTANORTableCell.CreateTextCell(Messages.Text_Standard);
                    retcell.SetSortValue(retcell.text);
                    break;
                case NetworkDeviceType.DistributedVirtualSwitch:
                    retcell = TALTANORTableCell.CreateTextCell(Messages.Text_Distribute);
                    retcell.SetSortValue(retcell.text);
                    break;
                default:
                    retcell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                    retcell.SetSortValue("");
                    break;
            }
            return retcell;
        }
    }
    #endregion

    #region PortGroupInfoTableModel
    /// <summary>
    /// Cell model for the port group table; the page is kept only to read the global image and
    /// message resources for the edit column.
    /// </summary>
    private class PortGroupInfoTableModel : TALTANORTableModel
    {
        private TALTANORPage page;

        public PortGroupInfoTableModel(int columnCount, TALTANORPage page)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell result = null;
            VlanDetail vlan = obj as VlanDetail;

            // Rows without a DeviceVlan get a null cell in every column.
            if (vlan != null && vlan.DeviceVlan != null)
            {
                switch (column)
                {
                    case 0://Name
                        result = TALTANORTableCell.CreateTextCell(vlan.DeviceVlan.Name);
                        result.SetSortValue(result.text);
                        break;
                    case 1://Type
                        result = TALTANORTableCell.CreateTextCell(
                            NetworkUtility.NetworkTypeToString(vlan.DeviceVlan.PortGroupType));
                        result.SetSortValue(result.text);
                        break;
                    case 2://Switch
                        result = TALTANORTableCell.CreateTextCell(vlan.SwitchName);
                        result.SetSortValue(result.text);
                        break;
                    case 3://VLAN type
                        result = TALTANORTableCell.CreateTextCell(
                            NetworkUtility.VlanTypeToString(vlan.DeviceVlan.Type));
                        result.SetSortValue(result.text);
                        break;
                    case 4://VLAN ID
                        // The VLAN id cell, including its sort value, comes from
                        // NetworkUtility.CreateVlanIdCell.
                        result = NetworkUtility.CreateVlanIdCell(vlan.DeviceVlan);
                        break;
                    case 5://Property
                        // Editing is refused for port groups without the VirtualMachine flag and
                        // for trunk VLANs; those rows get an error image with a "cannot edit" text
                        // instead of a link.
                        if ((vlan.DeviceVlan.PortGroupType & NetworkType.VirtualMachine) != NetworkType.VirtualMachine
                            || VlanType.Trunk.Equals(vlan.DeviceVlan.Type))
                        {
                            result = TALTANORTableCell.CreateImageCell(
                                (string)page.GetGlobalResourceObject("Images", "Img_Edit_Error"),
                                (string)page.GetGlobalResourceObject("Messages", "Text_Button_CannotEdit"));
                        }
                        else
                        {
                            // The edit link passes the VLAN id and the switch id to
                            // showAddOrEditPortGroupDiv.
                            result = TALTANORTableCell.CreateImageLinkCell("", "javascript:showAddOrEditPortGroupDiv('"
                                + TALTANORUtility.GuidToString(vlan.DeviceVlan.Identifier) + "', '" + TALTANORUtility.GuidToString(vlan.SwitchId) + "' )",
                                (string)page.GetGlobalResourceObject("Images", "Img_Property"),
                                (string)page.GetGlobalResourceObject("Messages", "Button_Edit"));
                        }
                        // Set after both branches, so the edit image and the error image are both
                        // centred.
                        result.css = "center";
                        break;
                }
            }


            return result;
        }
    }
    #endregion

    #region LunListTable
    /// <summary>
    /// Cell model for the six-column LUN table; every column reads obj as a LunSetting.
    /// </summary>
    private class LunListTable : TALTANORTableModel
    {
        public LunListTable(int columnCount) : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;

            LunSetting lunInfo = obj as LunSetting;

            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(lunInfo.Name);
                    cell.SetSortValue(cell.text);
                    cell.title = lunInfo.Name;
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(lunInfo.DiskArrayName);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    // The displayed size is converted from MB to GB, while sorting uses the raw MB
                    // value.
                    cell = TALTANORTableCell.CreateNumberCell(TALTANORUtility.ChangeUnitMBToGB(lunInfo.Size));
                    cell.SetSortValue(lunInfo.Size);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetLunStatusString(lunInfo.LunStatus));
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    cell = TALTANORTableCell.CreateTextCell(lunInfo.TagName, lunInfo.TagName);
                    cell.SetSortValue(cell.text);
                    break;
                case 5:
                    cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Property, Resources.Messages.Text_Property);
                    // Clicking the icon calls editLunTag with the disk partition id; the
                    // "luntagedit" action later reads the edited LUN's id from "editLunId".
                    cell.onclick = String.Format("javascript:editLunTag('{0}');", TALTANORUtility.GuidToString(lunInfo.DiskPartitionId));
                    break;
            }

            return cell;
        }
    }
    #endregion
    #endregion

    #region Public Method
    public Virtual_Action_VMServerDetailAction()
    {
    }

    /// <summary>
    /// Dispatches on the "action" value; when "id" is absent nothing runs beyond the network
    /// manager lookup, and an unknown action writes no response.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        networkManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        if (Request["id"] != null)
        {
            vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            Hashtable serializerData = new Hashtable();
            // Actions that change VMs end with InitPage, so their response is the full refreshed
            // page data; "startup", "restart", "shutdown", "deletevms", "updateResourceInfo",
            // "refreshMachine", "reconnect", "jobreset", "errorrelease" and the two maintenance
            // actions write nothing.
            String actionType = Request["action"];
            switch (actionType)
            {
                case "regularlyupdate":
                    // Returns auto-update data built from the running VM table that an earlier
                    // "show" request saved.
                    serializerData = RegularlyUpdate();
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    break;
                case "show":
                    InitPage();
                    break;
                case "delete":
                    // The ids come from "vmid"; after deletion only the stopped VM list is rebuilt
                    // and returned.
                    Guid[] vmIds = TALTANORUtility.StringToGuidArray(Request["vmid"]);
                    ActionDelete(vmIds);
                    initUnusedVMListTable();
                    break;
                case "deleteTemplate":
                    // Templates are deleted first and the list is then read again from the
                    // manager, so the returned table reflects the deletion.
                    ActionDeleteTemplate(Request["templatesToBeDelete"]);
                    Guid id = TALTANORUtility.StringToGuid(Request["id"]);
                    SoftwareDetail[] result = null;
                    result = vmManager.EnumerateTemplateByVMServerId(id);
                    InitTemplateListInfoTable(id, result, serializerData);
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    break;
                case "startup":
                    StartupCurrentVMServer();
                    break;
                case "restart":
                    RestartCurrentVMServer();
                    break;
                case "shutdown":
                    ShutdownCurrentVMServer();
                    break;
                case "startupSelectedVM":
                    StartupSelectedVM();
                    InitPage();
                    break;
                case "restartSelectedVM":
                    RestartSelectedVM();
                    InitPage();
                    break;
                case "suspendSelectedVM":
                    SuspendSelectedVM();
                    InitPage();
                    break;
                case "shutdownSelectedVM":
                    ShutdownSelectedVM();
                    InitPage();
                    break;
                case "deletevms":
                    DeleteVMServer();
                    break;
                case "updateResourceInfo":
                    UpdateResourceInfo();
                    break;
                case "refreshMachine":
                    // Requests a collection of the MachineBasicSets targets for the host at
                    // default priority, with the last argument passed as true.
                    MachineUtility.RefreshMachine(Request["id"], ZenvoNor.CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);
                    break;
                case "reconnect":
                    ReconnectVirtualMachineServer();
                    break;
                case "poweron":// VM
                    PowerOnVM();
                    InitPage();
                    break;
                case "poweroff":
                    PowerOffVM();
                    InitPage();
                    break;
                case "reset":
                    ResetVM();
                    InitPage();
                    break;
                case "vmjobreset":
                    ResetVMJobStatus();
                    InitPage();
                    break;
                case "vmerrorrelease":
                    ReleaseVMError();
                    InitPage();
                    break;
                case "vmmaintenanceon":
                    SetVMMaintenanceStatus(true);
                    InitPage();
                    break;
                case "vmmaintenanceoff":
                    SetVMMaintenanceStatus(false);
                    InitPage();
                    break;
                // "jobreset", "errorrelease" and the two maintenance actions here act on the host
                // in "id", while the "vm" prefixed actions above act on the ids in "vmId".
                case "jobreset":// VMS
                    ResetVMServerJobStatus();
                    break;
                case "errorrelease":
                    ReleaseVMServerError();
                    break;
                case "maintenanceon":
                    SetVMServerMaintenanceStatus(true);
                    break;
                case "maintenanceoff":
                    SetVMServerMaintenanceStatus(false);
                    break;
                case "showaddportgroup":
                    ShowAddPortGroup(serializerData);
                    break;
                case "showeditportgroup":
                    ShowEditPortGroup(serializerData);
                    break;
                case "showprivatevlan":
                    ShowPrivateVlan(serializerData);
                    break;
                // Add, edit and delete each finish by writing the rebuilt port group table.
                case "addportgroup":
                    AddPortGroup(serializerData);
                    RefreshPortGroupListInfo(serializerData);
                    break;
                case "editportgroup":
                    EditPortGroup(serializerData);
                    RefreshPortGroupListInfo(serializerData);
                    break;
                case "deleteportgroup":
                    DeletePortGroupList();
                    RefreshPortGroupListInfo(serializerData);
                    break;
                case "luntagedit":
                    EditLunTag(serializerData);
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    break;
                case "checkfiletype":
                    Guid currentVMSId = TALTANORUtility.StringToGuid(Request["id"]);
                    CheckFileType(currentVMSId, serializerData);
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    break;
                case "getTaltanorAppMachineName":
                    string[] selectedIds = null;
                    // With no "selected" list, only the host id is looked up; the response echoes
                    // "id", "actionType" and "table" back for the page script.
                    if (!string.IsNullOrEmpty(Request["selected"]))
                    {
                        selectedIds = TALTANORUtility.StringSplit(Request["selected"]);
                    }
                    else
                    {
                        selectedIds = new string[] {Request["id"] };
                    }
                    serializerData.Add("TaltanorAppName",
                        MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(selectedIds));
                    serializerData.Add("Sscid", Request["id"]);
                    serializerData.Add("actionType",Request["actionType"]);
                    serializerData.Add("table",Request["table"]);
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    break;
                case "eventinfo":
                    Guid vmsId = TALTANORUtility.StringToGuid(Request["machineid"]);
                    // Only "HardwareStatus" selects the hardware events; any other value,
                    // including "ExecuteStatus", selects the summary events.
                    StatusType statusType = Request["statustype"] == "HardwareStatus" ? StatusType.Hardware : StatusType.Summary;
                    serializerData.Add("eventinfotable", MachineUtility.InitEventInfoTable(vmsId, statusType));
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    break;
            }
        }

        return;
    }

    #endregion

    #region Private Method
    /// <summary>
    /// Rebuilds the port group table after a change; "isShowPortGroup" must be "true" or "false",
    /// since Boolean.Parse throws on any other value or on null.
    /// </summary>
    private void RefreshPortGroupListInfo(Hashtable serializerData)
    {
        Guid vmsId = TALTANORUtility.StringToGuid(Request["id"]);
        bool isShowPortGroup = Boolean.Parse(Request["isShowPortGroup"]);
        serializerData.Add("isShowPortGroup", isShowPortGroup);
        serializerData.Add("portgrouplist", CreatePortGroupTableView(vmsId, isShowPortGroup));
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Fills the add dialog: every switch of the host goes into the switch combobox, and the
    /// private VLAN list comes from the first distributed switch found.
    /// </summary>
    private void ShowAddPortGroup(Hashtable serializerData)
    {
        Guid dvSwitchId = Guid.Empty;
        NetworkDevice[] svNetworks = networkManager.EnumerateVirtualSwitchByVMServerId(TALTANORUtility.StringToGuid(Request["id"]));
        for (int i = 0; i < svNetworks.Length; i++)
        {
            if (svNetworks[i].Type.Equals(NetworkDeviceType.DistributedVirtualSwitch))
            {
                dvSwitchId = svNetworks[i].Identifier;
                // Only the first distributed switch is used; when there is none, the id stays
                // empty and the VLAN combobox has no items.
                break;
            }
        }
        serializerData.Add("switchcombobox", InitVirtualSwitchComBox(svNetworks));
        serializerData.Add("vlanidcombobox", CreateVlanIdCombobox(dvSwitchId, null));
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void ShowPrivateVlan(Hashtable serializerData)
    {
        // The value has the form "<switch id>_<switch type>", as built by InitVirtualSwitchComBox,
        // so element 0 is the switch id.
        string[] switchInfos = TALTANORUtility.StringSplit(Request["switchIdentifier"], '_');
        Guid switchid = TALTANORUtility.StringToGuid(switchInfos[0]);
        serializerData.Add("vlanidcombobox", CreateVlanIdCombobox(switchid, null));
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Creates a port group with a new identifier on the chosen switch; its port group type always
    /// carries the VirtualPortGroup and VirtualMachine flags, so the table shows it as editable.
    /// </summary>
    private void AddPortGroup(Hashtable serializerData)
    {
        //create vlan
        DeviceVlan vlan = new DeviceVlan();
        vlan.Name = Request["portgroupname"];
        string type = Request["vlancombobox"];
        vlan.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
        // The combobox value is "<switch id>_<switch type>", and element 0 is the switch id passed
        // to CreateVLAN.
        string switchid = TALTANORUtility.StringSplit(Request["switchcombobox"], '_')[0];

        // "vlan" uses the typed id, "private" uses the selected pair, and any other value stores
        // VlanType.Unknown with no id set.
        if (type == "vlan")
        {
            string vlanId = Request["vlanid"];
            vlan.Type = VlanType.Vlan;
            vlan.VlanId = TALTANORUtility.ParseStringToInt(vlanId);
        }
        else if (type == "private")
        {
            vlan.Type = VlanType.Private;
            string[] privateVlanIdArray = TALTANORUtility.StringSplit(Request["vlanidcombobox"]);
            // For a combobox value "(10,20)" split into "(10" and "20)", the first Substring drops
            // the leading parenthesis to give 10 and the second drops the trailing one to give 20.
            vlan.VlanId = TALTANORUtility.ParseStringToInt(privateVlanIdArray[0].Substring(1, privateVlanIdArray[0].Length - 1));
            vlan.SecondaryId = TALTANORUtility.ParseStringToInt(privateVlanIdArray[1].Substring(0, privateVlanIdArray[1].Length - 1));
        }
        else
        {
            vlan.Type = VlanType.Unknown;
        }

        vlan.Identifier = Guid.NewGuid();
        //call the api
        networkManager.CreateVLAN(vlan, null, TALTANORUtility.StringToGuid(switchid));
    }

    /// <summary>
    /// Loads the existing VLAN by "vlanIdentifier" and overwrites only its type and ids; the stored
    /// name is kept.
    /// </summary>
    private void EditPortGroup(Hashtable serializerData)
    {
        DeviceVlan vlan = networkManager.QueryVLAN(TALTANORUtility.StringToGuid(Request["vlanIdentifier"]));
        // The "vlanAndSwitchId" value has the form "<vlan>_<switch>", so element 1 is the switch id
        // that UpdateVLAN takes.
        string id = TALTANORUtility.StringSplit(Request["vlanAndSwitchId"], '_')[1];
        string type = Request["vlancombobox"];
        if (type == "vlan")
        {
            string vlanId = Request["vlanid"];
            vlan.Type = VlanType.Vlan;
            vlan.VlanId = TALTANORUtility.ParseStringToInt(vlanId);
        }
        else if (type == "private")
        {
            vlan.Type = VlanType.Private;
            string[] privateVlanIdArray = TALTANORUtility.StringSplit(Request["vlanidcombobox"]);
            // Same "(10,20)" form as in AddPortGroup, with the parentheses removed by Replace
            // instead: "(10" gives 10 and "20)" gives 20.
            vlan.VlanId = TALTANORUtility.ParseStringToInt(privateVlanIdArray[0].Replace("(", ""));
            vlan.SecondaryId = TALTANORUtility.ParseStringToInt(privateVlanIdArray[1].Replace(")", ""));
        }
        else
        {
            vlan.Type = VlanType.Unknown;
        }

        networkManager.UpdateVLAN(vlan, null, TALTANORUtility.StringToGuid(id));
    }

    /// <summary>
    /// The request lists row ids of the form "&lt;vlan id&gt;_&lt;switch id&gt;"; only the VLAN
    /// part is kept, and DeleteVLAN gets an empty switch id.
    /// </summary>
    private void DeletePortGroupList()
    {
        string[] portGroupsWithSwitchId = TALTANORUtility.StringSplit(Request["portGroupsToBeDeleted"]);
        int ln = portGroupsWithSwitchId.Length;
        string[] portGroups = new string[ln];
        for (int i = 0; i < ln; i++)
        {
            portGroups[i] = TALTANORUtility.StringSplit(portGroupsWithSwitchId[i], '_')[0];
        }
        Guid[] deleteIds = TALTANORUtility.StringArrayToGuidArray(portGroups);
        networkManager.DeleteVLAN(deleteIds, Guid.Empty);
    }

    /// <summary>
    /// Builds the port group table, sorts it on column 0 and saves it under "portgrouplisttable";
    /// the page size comes from "portgrouppagesizes" or the "VMSDetail.PortGroupList.PageSizes"
    /// setting.
    /// </summary>
    private TALTANORTableView CreatePortGroupTableView(Guid vmsId, bool isShowPortGroup)
    {
        VlanDetail[] vlanDataArray = networkManager.EnumerateVlanlDetailByVMServerId(vmsId);
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["portgrouppagesizes"], "Virtual", "VMSDetail.PortGroupList.PageSizes");
        int colums = 0;
        // Six columns include the edit column; five leave it out, since PortGroupInfoTableModel
        // builds column 5 as the edit icon.
        if (isShowPortGroup)
        {
            colums = 6;
        }
        else
        {
            colums = 5;
        }
        PortGroupInfoTableModel portGroupModel = new PortGroupInfoTableModel(colums, this);
        // Row ids and checkbox flags are arrays parallel to vlanDataArray, one entry per VLAN.
        portGroupModel.SetObjects(vlanDataArray, SetPortGroupInfoTableRowId(vlanDataArray), GetPortGroupDisableCheckboxFlags(vlanDataArray));
        portGroupModel.Sort(0, true);

        TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(portGroupModel, currentPageSize);
        TALTANORUtility.SaveDetailTableView(view, "portgrouplisttable");

        return view;
    }

    /// <summary>
    /// Fills the edit dialog for one VLAN; the switch combobox lists only the VLAN's own switch,
    /// and GetSwitchByID throws when that switch id is empty or unknown.
    /// </summary>
    private void ShowEditPortGroup(Hashtable serializerData)
    {
        Guid switchId = TALTANORUtility.StringToGuid(Request["switchId"]);
        string id = Request["vlanIdentifier"];
        DeviceVlan vlan = networkManager.QueryVLAN(TALTANORUtility.StringToGuid(id));

        serializerData.Add("portgroupname", vlan.Name);
        serializerData.Add("type", GetVlanTypeString(vlan.Type));
        // Only a private VLAN gets its switch's private pairs, with its own pair selected; other
        // types get an empty VLAN combobox, because Guid.Empty makes GetPrivateVlanId return
        // nothing.
        if (vlan.Type == VlanType.Private)
        {
            serializerData.Add("vlanid", "");
            serializerData.Add("vlanidcombobox", CreateVlanIdCombobox(switchId, vlan));
        }
        else
        {
            serializerData.Add("vlanid", vlan.VlanId.ToString());
            serializerData.Add("vlanidcombobox", CreateVlanIdCombobox(Guid.Empty, null));
        }
        serializerData.Add("vlanIdentifier", TALTANORUtility.GuidToString(vlan.Identifier));
        NetworkDevice[] switchArray = GetSwitchByID(switchId);

        if (switchArray != null && switchArray.Length > 0)
        {
            serializerData.Add("switchcombobox", InitVirtualSwitchComBox(switchArray));
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Maps a VLAN type to the dialog's type value; Port and Vlan both give "vlan", so saving the
    /// edit form turns a Port entry into VlanType.Vlan.
    /// </summary>
    private string GetVlanTypeString(VlanType type)
    {
        switch (type)
        {
            case VlanType.Port:
                return "vlan";
            case VlanType.Vlan:
                return "vlan";
            case VlanType.Private:
                return "private";
            default:
                return "none";
        }
    }

    /// <summary>
    /// Returns the devices found for the id; an empty id or no match is logged and raised as a
    /// TALTANORWebException with the "not exist" message.
    /// </summary>
    private NetworkDevice[] GetSwitchByID(Guid id)
    {
        if (id == Guid.Empty)
        {
            logger.Error("Can not get the specified switch.");
            throw new TALTANORWebException((string)GetGlobalResourceObject("Messages", "Msg_Error_NoExsit"));
        }

        NetworkDeviceCollection switchCollection = networkManager.QueryNetworkDevice(new Guid[] { id });
        if (switchCollection.Count <= 0)
        {
            logger.Error("Can not get the specified switch." + Request["id"]);
            throw new TALTANORWebException((string)GetGlobalResourceObject("Messages", "Msg_Error_NoExsit"));
        }

        return switchCollection.ToArray();
    }

    /// <summary>
    /// Each item's action is "&lt;switch id&gt;_&lt;switch type&gt;", which AddPortGroup and
    /// ShowPrivateVlan split on "_" to get the id back.
    /// </summary>
    private TALTANORMenu InitVirtualSwitchComBox(NetworkDevice[] switchArray)
    {
        TALTANORMenu switchcombobox = new TALTANORMenu();
        switchcombobox.id = "switchcombobox";

        string id = Request["id"];

        foreach (NetworkDevice vswitch in switchArray)
        {
            TALTANORMenuItem switchitem = new TALTANORMenuItem();
            switchitem.name = vswitch.Name;
            switchitem.id = TALTANORUtility.GuidToString(vswitch.Identifier);
            switchitem.action = String.Format("{0}_{1}", 
                TALTANORUtility.GuidToString(vswitch.Identifier), 
                vswitch.Type.ToString());
            switchcombobox.Add(switchitem);
        }
        return switchcombobox;
    }

    /// <summary>
    /// Lists a switch's private VLAN pairs as "(primary,secondary)" strings and marks as selected
    /// the one equal to the given VLAN's pair; with a null VLAN nothing is selected.
    /// </summary>
    private TALTANORMenu CreateVlanIdCombobox(Guid dvSwitchId, DeviceVlan vlan)
    {
        string[] privateVlanArray = GetPrivateVlanId(dvSwitchId);
        string selectedPrivateVlanId = "";
        if (vlan != null)
        {
            // Uses the same "({0},{1})" format as GetPrivateVlanId, so equal pairs compare equal
            // as strings: VlanId 10 and SecondaryId 20 match "(10,20)".
            selectedPrivateVlanId = String.Format("({0},{1})", vlan.VlanId.ToString(), vlan.SecondaryId.ToString());
        }

        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vlanidcombobox";
        foreach (string privateVlanId in privateVlanArray)
        {
            TALTANORMenuItem menuItem = new TALTANORMenuItem();
            menuItem.name = privateVlanId;
            if (selectedPrivateVlanId.Equals(privateVlanId))
            {
                menuItem.selected = true;
            }
            menuItem.id = privateVlanId;
            menuItem.action = privateVlanId;
            menu.Add(menuItem);
        }

        return menu;
    }

    /// <summary>
    /// An empty switch id skips the manager call and returns an empty array.
    /// </summary>
    private string[] GetPrivateVlanId(Guid dvSwitchId)
    {
        List<String> privateVlanIdList = new List<string>();
        if (!Guid.Empty.Equals(dvSwitchId))
        {
            PrivateVlan[] privateVlanArray = networkManager.EnumeratePrivateVlanBySwitchId(dvSwitchId);
            foreach (PrivateVlan privateVlan in privateVlanArray)
            {
                privateVlanIdList.Add(String.Format("({0},{1})", privateVlan.PrimaryId.ToString(), privateVlan.SecondaryId.ToString()));
            }
        }
        return privateVlanIdList.ToArray();
    }

    /// <summary>
    /// True, meaning the checkbox is disabled, for each VLAN whose port group type lacks the
    /// VirtualMachine flag; the same rows get the error image in the edit column.
    /// </summary>
    private bool[] GetPortGroupDisableCheckboxFlags(VlanDetail[] networks)
    {
        List<bool> boolList = new List<bool>();
        
        foreach (VlanDetail vlan in networks)
        {
            boolList.Add(!((vlan.DeviceVlan.PortGroupType & NetworkType.VirtualMachine) == NetworkType.VirtualMachine));
        }

        return boolList.ToArray();
    }

    /// <summary>
    /// Used by InitPage; adds the table and its page-size combobox, whose current value comes from
    /// "portgrouppagesizes".
    /// </summary>
    private void InitPortGroupInfo(Hashtable serializerData, Guid vmsId, bool isShowPortGroup)
    {
        // port groups
        serializerData.Add("portgrouplist", CreatePortGroupTableView(vmsId, isShowPortGroup));
        serializerData.Add("portgrouppagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("portgrouppagesizes", Request["portgrouppagesizes"], "Virtual", "VMSDetail.PortGroupList.PageSizes"));
    }

    #region for VM
    /// <summary>
    /// The VM actions in this region read their targets from the "vmId" list, not from "id".
    /// </summary>
    private void PowerOnVM()
    {
        Guid[] machineIdArray = TALTANORUtility.StringToGuidArray(Request["vmId"]);

        vmManager.PowerOnMachine(machineIdArray);
    }

    private void PowerOffVM()
    {
        Guid[] machineIdArray = TALTANORUtility.StringToGuidArray(Request["vmId"]);

        vmManager.PowerOffMachine(machineIdArray);
    }

    private void ResetVM()
    {
        Guid[] machineIdArray = TALTANORUtility.StringToGuidArray(Request["vmId"]);

        vmManager.ResetMachine(machineIdArray);
    }

    /// <summary>
    /// Execute status, hardware status and maintenance mode changes go through the group manager
    /// rather than the VM manager.
    /// </summary>
    private void ResetVMJobStatus()
    {
        Guid[] machineIdArray = TALTANORUtility.StringToGuidArray(Request["vmId"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetExecuteStatus(machineIdArray);
    }

    private void ReleaseVMError()
    {
        Guid[] machineIdArray = TALTANORUtility.StringToGuidArray(Request["vmId"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetHardwareStatus(machineIdArray);
    }

    /// <summary>
    /// A true argument sets MaintenanceStatus.On and false sets Off, for every id in the list.
    /// </summary>
    private void SetVMMaintenanceStatus(bool maintenanceOn)
    {
        Guid[] machineIdArray = TALTANORUtility.StringToGuidArray(Request["vmId"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (maintenanceOn)
        {
            groupManager.SetMaintenanceMode(machineIdArray, MaintenanceStatus.On);
        }
        else
        {
            groupManager.SetMaintenanceMode(machineIdArray, MaintenanceStatus.Off);
        }
    }
    #endregion

    #region for VMS
    /// <summary>
    /// These act on the host itself, wrapping the single "id" in a one-element array.
    /// </summary>
    private void ResetVMServerJobStatus()
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetExecuteStatus(new Guid[] { id });
    }

    private void ReleaseVMServerError()
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetHardwareStatus(new Guid[] { id });
    }

    private void SetVMServerMaintenanceStatus(bool maintenanceOn)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (maintenanceOn)
        {
            groupManager.SetMaintenanceMode(new Guid[] { id }, MaintenanceStatus.On);
        }
        else
        {
            groupManager.SetMaintenanceMode(new Guid[] { id }, MaintenanceStatus.Off);
        }
    }
    #endregion

    /// <summary>
    /// "id" is parsed as an id list, and the connect call receives every id it holds.
    /// </summary>
    private void ReconnectVirtualMachineServer()
    {
        Guid[] vmsId = TALTANORUtility.StringToGuidArray(Request["id"]);
        vmManager.ConnectVirtualMachineServer(vmsId);
    }

    /// <summary>
    /// The local vmManager hides the field of the same name.
    /// </summary>
    private void UpdateResourceInfo()
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        Manager manager = vmManager.GetVMServerManagerByVmsMachineId(id);
        // A host with no manager (the lookup gives null) is reported as not found.
        if (manager == null)
        {
            throw new TALTANORWebException((string)GetGlobalResourceObject("Messages", "Msg_Error_NoExsit"));
        }

        ILinkManagerManager linkManagerManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
        // The collection is started for the host's manager, not for the host itself.
        linkManagerManager.CollectManager(new Guid[] { manager.Identifier });
    }

    /// <summary>
    /// Answers the "delete" action: re-reads the host's VMs and returns only the stopped list,
    /// element 1 of DispatchVirtualMachine's result.
    /// </summary>
    private void initUnusedVMListTable()
    {
        Hashtable serializerData = new Hashtable();
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        Guid vmsId = TALTANORUtility.StringToGuid(Request["id"]);

        MachineDetailCollection vmDetailData = machineManager.EnumerateMachineDetailByVMServerMachineId(vmsId);
        VirtualMachineDetailCollection[] machines = MachineUtility.DispatchVirtualMachine(vmDetailData);
        InitUnusedVMInfo(serializerData, machines[1]);

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Builds the full detail data for the host in "id" and writes it as one JSON object; each
    /// table builder adds its own keys, and each key is added once per request.
    /// </summary>
    private void InitPage()
    {
        Hashtable serializerData = new Hashtable();
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        Machine machine = machineManager.QueryMachine(id);
        // The port group edit column is shown for HyperV, VMware or Kvm hosts, each tested as a
        // flag.
        bool isShowPortGroup = (machine.Type & MachineType.HyperV) == MachineType.HyperV
            || (machine.Type & MachineType.VMware) == MachineType.VMware
            || (machine.Type & MachineType.Kvm) == MachineType.Kvm;
        serializerData.Add("isShowPortGroup", isShowPortGroup);
        
        Dictionary<ViewType, string> fullPath = machineManager.GetMachineViewPath(id);
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

        // True when the lowest bit of MaintenanceOwner is set; a value of 3 gives 3 & 1 = 1, so
        // true.
        serializerData.Add("isMaintenanceOn", (1 == ((int)machine.MaintenanceOwner & 1)));

        MachineDetail vmsDetail = machineManager.GetMachineDetailByMachineId(id);
        // basic information
        serializerData.Add("BasicInfoTable", InitBasicInfoTable(vmsDetail, fullPath));

        // operation information
        serializerData.Add("OperationInfoTable", InitOperationInfoTable(vmsDetail, fullPath));

        MachineDetailCollection vmDetailData = machineManager.EnumerateMachineDetailByVMServerMachineId(id);
        // Element 0 of the dispatch result feeds the running list and element 1 the stopped list;
        // master VMs are picked separately by sub type.
        VirtualMachineDetailCollection[] machines = MachineUtility.DispatchVirtualMachine(vmDetailData);
        VirtualMachineDetailCollection masterMachines = MachineUtility.DispatchVirtualMachineBySubType(vmDetailData, MachineSubType.Master);
        // Runs in every "show" request and saves the running view that RegularlyUpdate reads back.
        InitRunningVMInfo(serializerData, machines[0]);
        InitUnusedVMInfo(serializerData, machines[1]);
        InitMasterVMInfo(serializerData, masterMachines);

        SoftwareDetail[] result = vmManager.EnumerateTemplateByVMServerId(id);
        InitTemplateListInfoTable(id, result, serializerData);
        //Port Group list
        InitPortGroupInfo(serializerData, id, isShowPortGroup);
        serializerData.Add("VirtualSwitchinfoTable", InitVirtualSwitchInfoTable(id));
        serializerData.Add("VMFSInfoTable", InitVMFSInfoTable(id, machine.Type));

        // The host's virtual manager type sets the Xen and VirtualCenter flags that the page
        // reads.
        Manager vmsManager = machineManager.GetVirtualManagerByVMServerMachineId(id);
        serializerData.Add("isXenManager", ManagerType.XenManager == vmsManager.Type);
        serializerData.Add("isVirtualCenter", ManagerType.VirtualCenter == vmsManager.Type);
        serializerData.Add("lunlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("lunlistpagesizecombobox", Request["maxRow"], "Virtual", "VMSDetail.LunListInfo.PageSizes"));

        // Lun list
        serializerData.Add("lunlisttable", InitLunListTable(id));
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// The model holds the detail, and ConvertToRows builds the rows from it.
    /// </summary>
    private TALTANORObjectTableView InitBasicInfoTable(MachineDetail vms, Dictionary<ViewType, string> fullPath)
    {
        BasicInfoTableModel model = new BasicInfoTableModel(this, fullPath);

        model.SetObject(vms);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    private TALTANORObjectTableView InitOperationInfoTable(MachineDetail vms, Dictionary<ViewType, string> fullPath)
    {
        OperationInfoTableModel model = new OperationInfoTableModel(fullPath);

        model.SetObject(vms);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    /// <summary>
    /// A null datastore list gives an empty view; otherwise a seven-column model is built and
    /// sorted on the name column.
    /// </summary>
    private TALTANORTableView InitVMFSInfoTable(Guid vmsId, MachineType machineType)
    {
        DatastoreDetail[] vmfsList = vmManager.EnumerateDatastoreDetailByVMServerMachineId(vmsId);
        TALTANORTableView retview = new TALTANORTableView();
        if (vmfsList != null)
        {
            VMFSInfoTableModel model = new VMFSInfoTableModel(7, vmsId, machineType);
            model.SetObjects(vmfsList, GetRowIds(vmfsList));
            model.Sort(0, true);
            retview = TALTANORUtility.CreateTALTANORTableView(model);
        }
        return retview;
    }

    /// <summary>
    /// Ids are the datastore identifiers in "N" form; entries without a Datastore add no id.
    /// </summary>
    private string[] GetRowIds(DatastoreDetail[] vmfsList)
    {
        List<string> result = new List<string>();
        foreach (DatastoreDetail vmfsDetail in vmfsList)
        {
            if (vmfsDetail.Datastore != null)
            {
                result.Add(vmfsDetail.Datastore.Identifier.ToString("N"));
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// A null switch list gives an empty view; otherwise the three-column model is sorted on the
    /// name column, with each row id being the switch identifier in "N" form.
    /// </summary>
    private TALTANORTableView InitVirtualSwitchInfoTable(Guid vmsId)
    {
        NetworkDevice[] virtualSwitchArray = networkManager.EnumerateVirtualSwitchByVMServerId(vmsId);
        if (virtualSwitchArray != null)
        {
            VirtualSwitchInfoTableModel model = new VirtualSwitchInfoTableModel(3);
            model.SetObjects(virtualSwitchArray, SetVirtualSwitchInfoTableRowId(virtualSwitchArray));
            model.Sort(0, true);

            return TALTANORUtility.CreateTALTANORTableView(model);
        }
        else
        {
            return new TALTANORTableView();
        }
    }

    private string[] SetVirtualSwitchInfoTableRowId(NetworkDevice[] virtualSwitchArray)
    {
        string[] idArray = new string[virtualSwitchArray.Length];
        for (int i = 0; i < virtualSwitchArray.Length; i++)
        {
            idArray[i] = virtualSwitchArray[i].Identifier.ToString("N");
        }
        return idArray;
    }

    /// <summary>
    /// Row ids join the VLAN id and the switch id with "_"; DeletePortGroupList relies on the VLAN
    /// id coming first.
    /// </summary>
    private string[] SetPortGroupInfoTableRowId(VlanDetail[] vlanArray)
    {
        string[] idArray = new string[vlanArray.Length];
        for (int i = 0; i < vlanArray.Length; i++)
        {
            idArray[i] = String.Format("{0}_{1}", TALTANORUtility.GuidToString(vlanArray[i].DeviceVlan.Identifier), 
                                        TALTANORUtility.GuidToString(vlanArray[i].SwitchId));
        }
        return idArray;
    }

    /// <summary>
    /// Nothing is deleted for a null or empty id list; otherwise "deletedisk" must parse as a
    /// boolean and decides whether datastore files are removed as well.
    /// </summary>
    private void ActionDelete(Guid[] vmId)
    {
        if ((vmId != null) && (vmId.Length > 0))
        {
            bool deleteDatastoreFiles = Boolean.Parse(Request["deletedisk"]);
            vmManager.DeleteVirtualMachine(vmId, deleteDatastoreFiles);
        }

        return;
    }

    private TALTANORTableView InitRunningVMInfo(Hashtable serializerData, VirtualMachineDetailCollection machines)
    {
        // The page size comes from the "maxrows" entry stored in session for this table, not from
        // the request.
        string maxRows = TALTANORUtility.GetTablePositionFromSession("runningvmlist-content", "maxrows");
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(maxRows.ToString(), "Virtual", "VMSDetail.RunningVMList.PageSizes");
        TALTANORTableView view = MachineUtility.CreateRunningVMListTable4VMSDetail(machines, currentPageSize);
        serializerData.Add("RunningVMList", view);

        //Update the page size
        serializerData.Add("RunningVMListPageSize", TALTANORUtility.CreatePageSizeSelectComboBox("RunningVMpagesizes", maxRows, "Virtual", "VMSDetail.RunningVMList.PageSizes"));
        //Save the table view witch is used to dynamical update running vm list
        TALTANORUtility.SaveDetailTableView(view, "runningvmlist-content", true);

        return view;
    }

    private TALTANORTableView InitUnusedVMInfo(Hashtable serializerData, VirtualMachineDetailCollection machines)
    {
        // The page size comes from "StoppedVMpagesizes" and falls back to the
        // "VMSDetail.UnusedVMList.PageSizes" setting.
        string maxRows = Request["StoppedVMpagesizes"];
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(maxRows, "Virtual", "VMSDetail.UnusedVMList.PageSizes");
        TALTANORTableView view = MachineUtility.CreateUnusedVMListTable4VMSDetail(machines, currentPageSize);
        serializerData.Add("StoppedVMList", view);

        //Update the page size
        serializerData.Add("StoppedVMListPageSize", TALTANORUtility.CreatePageSizeSelectComboBox("StoppedVMpagesizes", Request["StoppedVMpagesizes"], "Virtual", "VMSDetail.UnusedVMList.PageSizes"));
        //Save the table view of the stopped vm list
        TALTANORUtility.SaveDetailTableView(view, "stoppedvmlist-content");

        return view;
    }

    private TALTANORTableView InitMasterVMInfo(Hashtable serializerData, VirtualMachineDetailCollection machines)
    {
        // No request value is passed, so the page size is taken from the
        // "VMSDetail.MasterVMList.PageSizes" setting.
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VMSDetail.MasterVMList.PageSizes");
        TALTANORTableView view = MachineUtility.CreateMasterVMListTable4VMSDetail(machines, currentPageSize);
        serializerData.Add("MasterVMList", view);
        //Update the page size
        serializerData.Add("MasterVMListPageSize", TALTANORUtility.CreatePageSizeSelectComboBox("MasterVMpagesizes", null, "Virtual", "VMSDetail.MasterVMList.PageSizes"));
        TALTANORUtility.SaveDetailTableView(view, "mastervmlist-content");

        return view;
    }

    /// <summary>
    /// Shared by "show" and "deleteTemplate"; the table is saved as "templatelisttable", with its
    /// page size from "templatepagesizes".
    /// </summary>
    private void InitTemplateListInfoTable(Guid vmsId, SoftwareDetail[] templates, Hashtable serializerData)
    {
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["templatepagesizes"], "Virtual", "VMSDetail.TemplateList.PageSizes");
        TALTANORTableView view = MachineUtility.CreateTemplateListTableView(templates, false, currentPageSize, "vmsdetail", vmsId);
        serializerData.Add("templatelist", view);
        serializerData.Add("templatepagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("templatepagesizes", Request["templatepagesizes"], "Virtual", "VMSDetail.TemplateList.PageSizes"));
        TALTANORUtility.SaveDetailTableView(view, "templatelisttable");
    }
    
    /// <summary>
    /// new Guid throws FormatException when "id" is not a Guid; the same holds for the restart and
    /// shutdown methods below.
    /// </summary>
    private void StartupCurrentVMServer()
    {
        Guid vmsMachineId = new Guid(Request["id"]);

        vmManager.StartupMachine(new Guid[] { vmsMachineId });
    }

    private void RestartCurrentVMServer()
    {
        Guid vmsMachineId = new Guid(Request["id"]);

        vmManager.RebootMachine(new Guid[] { vmsMachineId });
    }

    private void ShutdownCurrentVMServer()
    {
        Guid vmsMachineId = new Guid(Request["id"]);

        vmManager.ShutdownMachine(new Guid[] { vmsMachineId });
    }

    /// <summary>
    /// The "vmId" value is split into ids, and the manager is called only when at least one id is
    /// present; the three methods below follow the same rule.
    /// </summary>
    private void StartupSelectedVM()
    {
        string[] virtualMachineIDArray = TALTANORUtility.StringSplit(Request["vmId"]);
        if (virtualMachineIDArray != null && virtualMachineIDArray.Length > 0)
        {
            vmManager.StartupMachine(TALTANORUtility.StringArrayToGuidArray(virtualMachineIDArray));
        }
    }

    private void RestartSelectedVM()
    {
        string[] virtualMachineIDArray = TALTANORUtility.StringSplit(Request["vmId"]);
        if (virtualMachineIDArray != null && virtualMachineIDArray.Length > 0)
        {
            vmManager.RebootMachine(TALTANORUtility.StringArrayToGuidArray(virtualMachineIDArray));
        }
    }

    private void SuspendSelectedVM()
    {
        string[] virtualMachineIDArray = TALTANORUtility.StringSplit(Request["vmId"]);
        if (virtualMachineIDArray != null && virtualMachineIDArray.Length > 0)
        {
            vmManager.SuspendMachine(TALTANORUtility.StringArrayToGuidArray(virtualMachineIDArray));
        }
    }

    private void ShutdownSelectedVM()
    {
        string[] virtualMachineIDArray = TALTANORUtility.StringSplit(Request["vmId"]);
        if (virtualMachineIDArray != null && virtualMachineIDArray.Length > 0)
        {
            vmManager.ShutdownMachine(TALTANORUtility.StringArrayToGuidArray(virtualMachineIDArray));
        }
    }

    /// <summary>
    /// Splits the comma-separated template ids and passes them to DeleteTemplate as strings; a null
    /// value throws before any deletion.
    /// </summary>
    private void ActionDeleteTemplate(String IdString)
    {
        String[] template = IdString.Split(',');
        vmManager.DeleteTemplate(template);
    }

    private void DeleteVMServer()
    {
        Guid vmsMachineId = TALTANORUtility.StringToGuid(Request["id"]);

        vmManager.DeleteVMServers(new Guid[] { vmsMachineId });
    }

    /// <summary>
    /// Overload used by RegularlyUpdate: rebuilds only the running VM view at the given page size,
    /// without touching serializerData or the session.
    /// </summary>
    private TALTANORTableView InitRunningVMInfo(int maxRows)
    {
        Guid vmsId = TALTANORUtility.StringToGuid(Request["id"]);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        MachineDetailCollection vmDetailData = machineManager.EnumerateMachineDetailByVMServerMachineId(vmsId);
        VirtualMachineDetailCollection[] machines = MachineUtility.DispatchVirtualMachine(vmDetailData);

        return MachineUtility.CreateRunningVMListTable4VMSDetail(machines[0], maxRows);
    }
    /// <summary>
    /// Returns the auto-update data for the saved running VM table; the list is rebuilt only when
    /// the current page has rows, and otherwise a null view is passed along with the rows.
    /// </summary>
    private Hashtable RegularlyUpdate()
    {
        string tableId = "runningvmlist-content";

        TALTANORTableRow[] rows = TALTANORUtility.GetCurrentPageRows(tableId);
        TALTANORTableView view = TALTANORUtility.GetDetailTableView(tableId);

        TALTANORTableView runningVmListView = null;
        if (rows != null && rows.Length > 0)
        {
            // Reuses maxRows from the saved view, so the rebuilt page has the same size as the one
            // on screen.
            runningVmListView = InitRunningVMInfo(view.maxRows);
        }
        return TALTANORUtility.GetAutoUpdateInfo(tableId, runningVmListView, rows);
    }

    /// <summary>
    /// 检查VM的扩张子
    /// </summary>
    private void CheckFileType(Guid currentVMSId, Hashtable serializerData)
    {
        // "canimportvm" is "true" when the profile manager reports at least one virtual machine
        // format for the host, and "false" for an empty array.
        IProfileManager iProfileManage = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        VirtualMachineFormat[] vmDiskExtentions = iProfileManage.GetVirtualMachineForamt(currentVMSId);

        if (vmDiskExtentions.Length == 0)
        {
            serializerData.Add("canimportvm", "false");
        }
        else
        {
            serializerData.Add("canimportvm", "true");
        }
    }

    /// <summary>
    /// Builds the six-column LUN table for the host, sorted on the name column, with its page size
    /// from "maxRow", and saves it as "lunlisttable".
    /// </summary>
    private TALTANORTableView InitLunListTable(Guid VMSId)
    {
        LunListTable table = new LunListTable(6);
        IGroupManager gManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        LunSetting[] lunInfo = gManager.EnumerateLunSetting(VMSId);

        int maxRows = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Virtual", "VMSDetail.LunListInfo.PageSizes");

        table.SetObjects(lunInfo, GetLUNtablelistRowID(lunInfo));
        table.Sort(0, true);

        TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(table, maxRows);

        TALTANORUtility.SaveDetailTableView(view, "lunlisttable");

        return view;
    }

    /// <summary>
    /// Row ids are the disk partition ids; a null list gives no ids.
    /// </summary>
    private string[] GetLUNtablelistRowID(LunSetting[] lunInfo)
    {
        List<String> resultString = new List<String>();
        if (lunInfo != null)
        {
            foreach (LunSetting info in lunInfo)
            {
                resultString.Add(TALTANORUtility.GuidToString(info.DiskPartitionId));
            }
        }

        return resultString.ToArray();
    }

    /// <summary>
    /// A missing or empty tag is stored as String.Empty; the LunSetting that is sent carries only
    /// the partition id and the tag name.
    /// </summary>
    private void EditLunTag(Hashtable serializerData)
    {
        string lunId = Request["editLunId"];
        string tagName = Request["tagName"];
        string vmsId = Request["id"];

        if (String.IsNullOrEmpty(tagName))
        {
            tagName = String.Empty;
        }

        IGroupManager gManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        LunSetting lunInfo = new LunSetting();
        lunInfo.DiskPartitionId = TALTANORUtility.StringToGuid(lunId);
        lunInfo.TagName = tagName;
        gManager.UpdateLunSetting(lunInfo);

        // Returns the rebuilt LUN table, so the page shows the new tag.
        serializerData.Add("lunlisttable", InitLunListTable(TALTANORUtility.StringToGuid(vmsId)));
    }
    #endregion
}
