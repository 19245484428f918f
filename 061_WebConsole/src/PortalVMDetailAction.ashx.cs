/*
 * Answers a request for one virtual machine, chosen by the id request parameter, by writing a
 * JSON-serialized hashtable to the response. Page_Load looks the machine up once into the vm
 * field, which every later helper reads, then dispatches on the action parameter. The "show"
 * action fills the hashtable with three table views and a set of screenshot settings. The nested
 * table models build those views: two turn a Machine and a VMSummary into label/value rows, and
 * one turns IP address definitions into sortable cells. The power and delete actions call the VM
 * manager and send back the hashtable left empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.SessionState;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Web.Util;
using WebConsole.Business;
using MachineUtility = WebConsole.Web.Util.MachineUtility;

/// <summary>
/// Implementing IRequiresSessionState makes ASP.NET load read-write session state for this handler;
/// all request data it acts on comes from Request parameters and the vm field.
/// </summary>
public class Portal_Action_PortalVMDetailAction : TALTANORPage, IRequiresSessionState
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Portal_Action_PortalVMDetailAction).Name);

    /// <summary>
    /// Hides the inherited Profile with a typed view of Context.Profile; the explicit cast throws
    /// InvalidCastException if the configured profile is of another type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile) Context.Profile;
        }
    }

    /// <summary>
    /// Hides the inherited ApplicationInstance with a typed view of the site's global application
    /// class, using the same casting rule as Profile.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax) Context.ApplicationInstance;
        }
    }

    #region inner class
    //Base information table
    class VMDetailBaseInfoTableModel : TALTANORObjectTableModel
    {
        public VMDetailBaseInfoTableModel()
            : base()
        {
        }

        /// <summary>
        /// Returns null for anything that is not a Machine; otherwise fills all eleven slots in a
        /// fixed order: name, capacity, CPU count, CPU share, memory size, memory share, OS name,
        /// system disk, extended disk, source image and create date. The one cells list is reused
        /// for every row and cleared after each CreateTALTANORTableRow call, so each row starts
        /// from an empty list.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // The size 11 matches indices 0 to 10 filled below; adding a row means growing this
            // array and shifting later indices.
            TALTANORTableRow[] rows = new TALTANORTableRow[11];
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            if (obj is Machine)
            {
                Machine vm = obj as Machine;
                if (vm != null)
                {
                    // Fetched once here because it serves both the OS name lookup and the machine
                    // profile lookup further down.
                    IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                    //create vm name row
                    TALTANORTableCell cellVMName1 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_VMName);
                    TALTANORTableCell cellVMName2 = TALTANORTableCell.CreateTextCell(vm.Name);

                    // Widths are set only on the first row's cells, giving a one-third label
                    // column and a two-thirds value column.
                    cellVMName1.width = "33%";
                    cellVMName2.width = "67%";

                    cells.Add(cellVMName1);
                    cells.Add(cellVMName2);
                    rows[0] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create qos row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CostValue));
                    cells.Add(TALTANORTableCell.CreateTextCell(vm.Capacity.ToString()));
                    rows[1] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create cpu count row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CPUCount));

                    //get cpu info
                    PartsCollection collection = null;
                    IPartsManager partsManager = (TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name) as IPartsManager);
                    // Only the first processor part is read below: its Quantity becomes the CPU
                    // count and its ShareValue the CPU share.
                    collection = partsManager.EnumeratePartsByMachineIdAndType(vm.Identifier, PartsType.Processor);

                    //create cpu info cell
                    TALTANORTableCell cpuCell1 = null;
                    TALTANORTableCell cpuCell2 = null;
                    // Both CPU cells are made together, but cpuCell2 is held back and placed in
                    // the share row that follows; with no processor parts both show blank.
                    if (collection != null && collection.Count > 0)
                    {
                        int quantity = collection[0].Quantity;
                        cpuCell1 = TALTANORTableCell.CreateTextCell(quantity.ToString());
                        cpuCell2 = TALTANORTableCell.CreateTextCell(collection[0].ShareValue != null ? collection[0].ShareValue : string.Empty);
                    }
                    else
                    {
                        cpuCell1 = TALTANORTableCell.CreateTextCell(string.Empty);
                        cpuCell2 = TALTANORTableCell.CreateTextCell(string.Empty);
                    }

                    cells.Add(cpuCell1);
                    rows[2] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create cpu share value row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CPUShare));
                    cells.Add(cpuCell2);
                    rows[3] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create memory count row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemorySize));

                    //get memory info
                    PartsCollection memoryCollection = null;
                    memoryCollection = partsManager.EnumeratePartsByMachineIdAndType(vm.Identifier, PartsType.Memory);

                    //create memory info cell
                    TALTANORTableCell memoryCell1 = null;
                    TALTANORTableCell memoryCell2 = null;
                    if (memoryCollection != null && memoryCollection.Count > 0)
                    {
                        // Memory size is the sum of Spec over every memory part, e.g. parts of
                        // 2048 and 1024 give 3072, passed through Text_MemorySizeFormat_M; a total
                        // of zero shows the literal "0" instead of the formatted text.
                        int memorySize = 0;
                        foreach (Parts parts in memoryCollection)
                        {
                            memorySize = memorySize + parts.Spec;
                        }

                        string memSize = memorySize > 0 ? string.Format(Resources.Messages.Text_MemorySizeFormat_M, memorySize) : "0";

                        memoryCell1 = TALTANORTableCell.CreateTextCell(memSize);
                        // Only the first memory part's share is shown, and a share of "0" is shown
                        // blank, unlike the CPU share, which shows any non-null value.
                        memoryCell2 = TALTANORTableCell.CreateTextCell((memoryCollection[0].ShareValue != null && !memoryCollection[0].ShareValue.Equals("0")) ? memoryCollection[0].ShareValue : string.Empty);
                    }
                    else
                    {
                        memoryCell1 = TALTANORTableCell.CreateTextCell(string.Empty);
                        memoryCell2 = TALTANORTableCell.CreateTextCell(string.Empty);
                    }

                    // As with the CPU rows, memoryCell2 waits for the memory share row below.
                    cells.Add(memoryCell1);
                    rows[4] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create memory share value row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemoryShare));
                    cells.Add(memoryCell2);
                    rows[5] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create OS name row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OSName));

                    string osName = null;
                    // A null OS name from the manager is shown as an empty cell.
                    osName = vmManager.GetOSNameByMachineId(vm.Identifier);
                    TALTANORTableCell osCell = (TALTANORTableCell.CreateTextCell(osName == null ? string.Empty : osName));

                    cells.Add(osCell);
                    rows[6] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create System disk info row
                    MachineProfile mp = vmManager.GetMachineProfile(ElementType.Machine, vm.Identifier, Guid.Empty);
                    // The profile mp fetched just above is read twice by GetDiskInfo, once for
                    // system disks and once for extended disks.
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SystemDisk));

                    string systemDiskText = GetDiskInfo(mp, StorageType.SystemDisk);
                    TALTANORTableCell systemDiskCell = (TALTANORTableCell.CreateTextCell(systemDiskText));

                    cells.Add(systemDiskCell);
                    rows[7] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    //create extend disk info row
                    cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ExtendDisk));

                    string extendDiskText = GetDiskInfo(mp, StorageType.ExtendedDisk);
                    TALTANORTableCell extendDiskCell = (TALTANORTableCell.CreateTextCell(extendDiskText));

                    cells.Add(extendDiskCell);
                    rows[8] = TALTANORUtility.CreateTALTANORTableRow(cells);
                    cells.Clear();

                    // The deploy history may be null; both row builders below then fall back to
                    // blank values.
                    DeployHistory history = MachineUtility.GetTemplateDeployHistoryByMachineId(vm.Identifier);

                    rows[9] = CreateSourceImageRow(history);
                    rows[10] = CreateCreateDateRow(history);

                    return rows;
                }
            }
            return null;
        }

        /// <summary>
        /// Concatenate the storage capacity information of the specified type of storage
        /// </summary>
        private string GetDiskInfo(MachineProfile machineProfile, StorageType storageType)
        {
            // For two matching profiles of sizes 20480 and 10240 this builds
            // 20480{unit}+10240{unit}+, where {unit} is Text_Unit_MB, and the trailing plus is cut
            // off at the end; a null profile or null profile list gives an empty string.
            string diskString = "";
            if (machineProfile != null && machineProfile.StorageProfiles != null)
            {
                foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
                {
                    // Profiles of other storage types are ignored, and sizes of zero or less are
                    // skipped so they never add an empty term.
                    if ((storageType).Equals(storageProfile.Type))
                    {
                        if(storageProfile.Size > 0)
                            diskString += storageProfile.Size + Resources.Messages.Text_Unit_MB + "+";
                    }
                }
            }

            // Nothing appended means no matching positive size; returning here also keeps
            // Substring from being called with length -1, which would throw
            // ArgumentOutOfRangeException.
            if (diskString.Length <= 0)
            {
                return string.Empty;
            }

            // Drops the single trailing plus left by the last appended term.
            return diskString.Substring(0, diskString.Length - 1);
        }

        #region create rows

        /// <summary>
        /// Shows the deploy history's scenario image name, or blank when the history is null or has
        /// no image name.
        /// </summary>
        private TALTANORTableRow CreateSourceImageRow(DeployHistory deployHistory)
        {
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();

            TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SourceImage);

            TALTANORTableCell cell2 = null;

            cell2 = TALTANORTableCell.CreateTextCell(deployHistory != null && deployHistory.ScenarioImageName != null ? deployHistory.ScenarioImageName : string.Empty);

            cells.Add(cell1);
            cells.Add(cell2);
            return TALTANORUtility.CreateTALTANORTableRow(cells);
        }

        /// <summary>
        /// A present history gives a date-time cell from DeployDate; a null history gives an empty
        /// text cell instead.
        /// </summary>
        private TALTANORTableRow CreateCreateDateRow(DeployHistory deployHistory)
        {
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();

            TALTANORTableCell cellDate1 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CreateDate);
            TALTANORTableCell cellDate2 = null;
            if (deployHistory == null)
            {
                cellDate2 = TALTANORTableCell.CreateTextCell(string.Empty);
            }
            else
            {
                cellDate2 = TALTANORTableCell.CreateDateTimeCell(deployHistory.DeployDate);
            }

            cells.Add(cellDate1);
            cells.Add(cellDate2);
            return TALTANORUtility.CreateTALTANORTableRow(cells);
        }
        #endregion create rows
    }

    //Operating information table
    class VMDetailOperatingInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Used only to read the tenant label through GetGlobalResourceObject.
        /// </summary>
        private TALTANORPage page = null;
        /// <summary>
        /// May be null; every row that reads it falls back to blank text.
        /// </summary>
        private MachineAccessHistoryDetail machineHistoryDetail = null;
        /// <summary>
        /// When true, the last-reconstruct-time row is left out, so the table has 12 rows instead
        /// of 13.
        /// </summary>
        private bool isOnlyOne;

        public VMDetailOperatingInfoTableModel(TALTANORPage page, MachineAccessHistoryDetail machineHistoryDetail, bool isOnlyOne)
            : base()
        {
            this.page = page;
            this.machineHistoryDetail = machineHistoryDetail;
            this.isOnlyOne = isOnlyOne;
        }

        /// <summary>
        /// Builds the operating table from a VMSummary whose ServiceProfile, VMDetail and Host may
        /// each be null, with a blank value for any missing part. If obj is not a VMSummary, the
        /// array comes back sized but with every slot null.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Sized before the rows are built because the final three rows land at different
            // indices depending on isOnlyOne.
            TALTANORTableRow[] rows = new TALTANORTableRow[13];
            if (isOnlyOne)
            {
                 rows = new TALTANORTableRow[12];
            }
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            if (obj is VMSummary)
            {
                VMSummary summary = obj as VMSummary;
                ServiceProfile service = summary.ServiceProfile;
                Machine vm = summary.VMDetail == null ? null : summary.VMDetail.Machine;
                ServerDefinition host = summary.Host;

                // tenant row
                TALTANORTableCell cellTenant1 = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_TenantName"));
                TALTANORTableCell cellTenant2 = null;
                // Tenant name comes from the host's owner group, looked up through the group
                // manager; no host or no organization group shows blank.
                if (host == null)
                {
                    cellTenant2 = TALTANORTableCell.CreateTextCell(string.Empty);
                }
                else
                {
                    IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                    ServerGroup serverGroup = groupManager.GetOrganizationGroup(host.OwnerGroupId);
                    cellTenant2 = TALTANORTableCell.CreateTextCell(serverGroup == null ? string.Empty : serverGroup.Name);
                }

                // The same one-third and two-thirds split as the base table, set only on the first
                // row.
                cellTenant1.width = "33%";
                cellTenant2.width = "67%";

                cells.Add(cellTenant1);
                cells.Add(cellTenant2);
                rows[0] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                // resource pool row
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ResourcePool));
                // Blank when either the machine or its access history is missing.
                cells.Add(TALTANORTableCell.CreateTextCell(
                    vm == null ? string.Empty :
                    vm.AccessHistory == null ? string.Empty : vm.AccessHistory.ResourcePoolName
                    ));

                rows[1] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                // host name row
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HostName));
                cells.Add(TALTANORTableCell.CreateTextCell(host == null ? string.Empty : host.HostName));

                rows[2] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                // Running group row
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_RunningGroup));

                TALTANORTableCell cellRunningGroup = null;
                // An empty or missing owner group name is shown as blank text rather than as an
                // image or placeholder.
                if (summary.VMDetail != null && !string.IsNullOrEmpty(summary.VMDetail.OwnerGroupName))
                {
                    cellRunningGroup = TALTANORTableCell.CreateTextCell(summary.VMDetail.OwnerGroupName);
                }
                else
                {
                    cellRunningGroup = TALTANORTableCell.CreateTextCell(string.Empty);
                }

                cells.Add(cellRunningGroup);

                rows[3] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                // Status row
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Status));
                TALTANORTableCell cellStatus = null;
                // Status is an image-plus-text cell built from the machine's summary status, with
                // the status text passed twice around the image path; a missing machine gives a
                // plain empty cell.
                if (vm != null)
                {
                    cellStatus = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetStringMachineSummaryStatus(vm),
                                                                  MachineUtility.GetStringMachineSummaryStatusImg(vm),
                                                                  MachineUtility.GetStringMachineSummaryStatus(vm));
                }
                else
                {
                    cellStatus = TALTANORTableCell.CreateTextCell(string.Empty);
                }

                cells.Add(cellStatus);
                
                rows[4] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                // The cleared cells list, the machine and the history detail go to
                // MachineUtility.CreatePowerStatusCellList, whose result becomes row 5; cells is
                // cleared again afterward so the owner row starts empty.
                rows[5] = TALTANORUtility.CreateTALTANORTableRow(MachineUtility.CreatePowerStatusCellList(cells, vm, machineHistoryDetail));
                cells.Clear();

                // Vm owner row
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_VMOwner));
                cells.Add(TALTANORTableCell.CreateTextCell(service == null ? string.Empty : service.Owner));

                rows[6] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                //principal user of VM
                 // VM principal row
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_VMPrincipal));
                cells.Add(TALTANORTableCell.CreateTextCell(service == null ? string.Empty : service.Actor));

                rows[7] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                //Time from startup to the current time in the system
                cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Virtual_StartTime));
                TALTANORTableCell startTimeLog = null;
                // Uptime shows only while the machine is powered on and a power-on time is
                // recorded. Whole minutes since PowerOn are measured against UtcNow by integer
                // division, e.g. 2 hours 30 seconds earlier gives 120.
                if (vm != null && vm.PowerStatus == PowerStatus.On && machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null && machineHistoryDetail.MachineAccessHistory.PowerOn.HasValue)
                {
                    startTimeLog = TALTANORTableCell.CreateTextCell(
                        TALTANORUtility.GetBootTimeFromMinute((DateTime.UtcNow.Ticks - machineHistoryDetail.MachineAccessHistory.PowerOn.Value.Ticks) / TimeSpan.TicksPerMinute));
                }
                else
                {
                    startTimeLog = TALTANORTableCell.CreateTextCell("");
                }

                cells.Add(startTimeLog);

                rows[8] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                //cumulative operation time 
                TALTANORTableCell totalTimeLog = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Vitrual_StartCumulativeOnTime);
                cells.Add(totalTimeLog);

                TALTANORTableCell totalTimeLogValue = null;
                // Stored total power-on minutes are turned into a TimeSpan for GetBootTime;
                // without history the cell is blank.
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    totalTimeLogValue = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(machineHistoryDetail.MachineAccessHistory.TotalPowerOnMinutes)));
                }
                else
                {
                    totalTimeLogValue = TALTANORTableCell.CreateTextCell("");
                }
                cells.Add(totalTimeLogValue);

                rows[9] = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();
                
                // The reconstruct row is always built, but it is placed in the array only when
                // isOnlyOne is false.
                TALTANORTableCell reconstructCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LastReconstructTime);
                cells.Add(reconstructCell);

                TALTANORTableCell reconstructCellValue = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    reconstructCellValue = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.RevisionStart);
                }
                else
                {
                    reconstructCellValue = TALTANORTableCell.CreateTextCell("");
                }
                cells.Add(reconstructCellValue);

                // The last three rows are kept in locals instead of array slots because their
                // indices depend on isOnlyOne.
                TALTANORTableRow rowReconstruct = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                TALTANORTableCell startTimeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SubStartTime);
                cells.Add(startTimeCell);

                TALTANORTableCell startTimeCellValue = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    startTimeCellValue = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.ServiceStart);
                }
                else
                {
                    startTimeCellValue = TALTANORTableCell.CreateTextCell("");
                }

                cells.Add(startTimeCellValue);

                TALTANORTableRow rowStart = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                TALTANORTableCell finishTimeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SubFinishTime);
                cells.Add(finishTimeCell);

                TALTANORTableCell finishTimeCellValue = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    finishTimeCellValue = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.ServiceEnd);
                }
                else
                {
                    finishTimeCellValue = TALTANORTableCell.CreateTextCell("");
                }
                cells.Add(finishTimeCellValue);

                TALTANORTableRow rowFinish = TALTANORUtility.CreateTALTANORTableRow(cells);
                cells.Clear();

                // With isOnlyOne, service start and end go to slots 10 and 11; otherwise
                // reconstruct, start and end go to 10, 11 and 12.
                if (isOnlyOne)
                {
                    rows[10] = rowStart;
                    rows[11] = rowFinish;
                }
                else
                {
                    rows[10] = rowReconstruct;
                    rows[11] = rowStart;
                    rows[12] = rowFinish;
                }
            }
            return rows;
        }
    }

    //Network list table
    class NetworkListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The caller passes 6, matching the six columns handled by ConvertToCell.
        /// </summary>
        public NetworkListTableModel(int columnCount)
            : base(columnCount)
        { }

        /// <summary>
        /// Columns: 0 NIC number, 1 network name, 2 IP address, 3 net mask, 4 gateway, 5 public IP.
        /// Columns 1 and 5 come from ExtendedParameters under the keys network and publicip. A
        /// column outside 0 to 5 leaves the cell null, and a non-IpAddressDefinition returns null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            if (obj is IpAddressDefinition)
            {
                TALTANORTableCell cell = null;
                IpAddressDefinition ipAddressDef = obj as IpAddressDefinition;
                if (ipAddressDef != null)
                {
                    switch (column)
                    {
                        case 0:
                            cell = TALTANORTableCell.CreateTextCell(ipAddressDef.NicNumber.ToString());
                            // The sort value is the numeric NIC number, so NIC 10 orders after NIC
                            // 2 instead of by its text.
                            cell.SetSortValue(ipAddressDef.NicNumber);
                            break;
                        case 1:
                            string networkKey = "network";
                            // A missing key shows blank, and the column sorts by the displayed
                            // text.
                            cell = TALTANORTableCell.CreateTextCell(ipAddressDef.ExtendedParameters.ContainsKey(networkKey) ? ipAddressDef.ExtendedParameters[networkKey] : string.Empty);
                            cell.SetSortValue(cell.text);
                            break;
                        case 2:
                            cell = GetIpAddressInfoCell(ipAddressDef.IpAddress);
                            break;
                        case 3:
                            cell = GetNetMaskAddressInfoCell(ipAddressDef.NetMask);
                            break;
                        case 4:
                            cell = GatewayInfoCell(ipAddressDef.Gateway);
                            break;
                        case 5:
                            string publicIPKey = "publicip";
                            cell = TALTANORTableCell.CreateTextCell(ipAddressDef.ExtendedParameters.ContainsKey(publicIPKey) ? ipAddressDef.ExtendedParameters[publicIPKey] : string.Empty);
                            cell.SetSortValue(cell.text);
                            break;
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// A non-null address gets its IPAddress object as the sort value and its text as the
        /// title; a null one gets empty text and an empty-string sort value. The address comparator
        /// set on columns 2 to 4 in CreatenetworkListTable works on these sort values.
        /// </summary>
        private TALTANORTableCell GetIpAddressInfoCell(IPAddress ipAddress)
        {
            TALTANORTableCell cell = null;
            if (ipAddress != null)
            {
                cell = TALTANORTableCell.CreateTextCell(ipAddress.ToString());
                cell.SetSortValue(ipAddress);
                cell.title = ipAddress.ToString();
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(string.Empty);
            }
            return cell;
        }

        /// <summary>
        /// Same pattern as GetIpAddressInfoCell, applied to the net mask.
        /// </summary>
        private TALTANORTableCell GetNetMaskAddressInfoCell(IPAddress netmask)
        {
            TALTANORTableCell cell = null;
            if (netmask != null)
            {
                cell = TALTANORTableCell.CreateTextCell(netmask.ToString());
                cell.SetSortValue(netmask);
                cell.title = netmask.ToString();
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(string.Empty);
            }
            return cell;
        }

        /// <summary>
        /// Same pattern again, for the gateway address.
        /// </summary>
        private TALTANORTableCell GatewayInfoCell(IPAddress gateway)
        {
            TALTANORTableCell cell = null;
            if (gateway != null)
            {
                cell = TALTANORTableCell.CreateTextCell(gateway.ToString());
                cell.SetSortValue(gateway);
                cell.title = gateway.ToString();
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(string.Empty);
            }
            return cell;
        }
    }
    #endregion inner class

    /// <summary>
    /// Set once per request in Page_Load; every helper below reads it, so they must only run after
    /// the lookup has succeeded.
    /// </summary>
    private Machine vm;

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        // A missing or unrecognized action matches no case and falls through to write the empty
        // hashtable.
        string action = Request["action"];

        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        // The id parameter is turned into a Guid, and the machine is fetched by it.
        vm = machineManager.QueryMachine(TALTANORUtility.StringToGuid(Request["id"]));

        // An unknown machine gets the empty hashtable serialized and the handler stops, so no
        // action runs against it.
        if (vm == null)
        {
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
            return;
        }

        switch (action)
        {
            case "show":
                InitPageInfo(serializerData, machineManager);
                break;
            // The power and delete cases add nothing to serializerData, so their response is the
            // empty hashtable whatever the manager call did.
            case "startup":
                StartupCurrentVM();
                break;
            case "suspend":
                SuspendCurrentVM();
                break;
            case "shutdown":
                ShutdownCurrentVM();
                break;
            case "reboot":
                RebootCurrentVM();
                break;
            case "reset":
                ResetCurrentVM();
                break;
            case "delete":
                deleteCurrentVM();
                break;
            case "getTaltanorAppMachineName":
                TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
                // The machine name lookup takes an array, so the single id is wrapped; the id and
                // actionType request values are echoed back beside it.
                serializerData.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(new string[]{Request["id"]}));
                serializerData.Add("Sscid", Request["id"]);
                serializerData.Add("actionType", Request["actionType"]);
                break;
        }

        // Written once for every action that completes, carrying whatever the chosen case added.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// These key strings are the property names of the JSON object returned, so renaming one
    /// changes what the response carries.
    /// </summary>
    private void InitPageInfo(Hashtable serializerData, IMachineManager machineManager)
    {
        serializerData.Add("baseinfotable", CreateBaseInfoTable());
        serializerData.Add("operatinginfotable", CreateOperatingInfoTable(machineManager));
        serializerData.Add("networklistable", CreatenetworkListTable(machineManager));
        serializerData.Add("vmid", TALTANORUtility.GuidToString(vm.Identifier));
        serializerData.Add("vmscreenshotinfo", InitVmScreenshotInfo());
    }

    /// <summary>
    /// Every value is a string. Enabled comes from configuration with a default of "true".
    /// Authorized is a bool's ToString, so it reads "True" or "False" with capitals, while
    /// supported is written as lowercase "true" or "false". The delay, refresh interval and popup
    /// width settings default to empty strings.
    /// </summary>
    public Dictionary<string, string> InitVmScreenshotInfo()
    {
        IUserManager userMangage = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        CustomConfigManager customConfigManager = CustomConfigManager.Instance;
        Dictionary<string, string> screenshotData = new Dictionary<string, string>();
        screenshotData["enabled"] = customConfigManager.GetStringValue("Common", "Console.EnableScreenshot", "true");
        screenshotData["authorized"] = userMangage.CheckScreenAuthority(vm.Identifier).ToString();
        // Each test masks vm.Type with one flag and compares to that flag, so the machine counts
        // as supported when any one of the four flags is set.
        if ((vm.Type & MachineType.VMware) == MachineType.VMware || (vm.Type & MachineType.HyperV) == MachineType.HyperV || (vm.Type & MachineType.Kvm) == MachineType.Kvm || (vm.Type & MachineType.Xen) == MachineType.Xen)
        {
            screenshotData["supported"] = "true";
        }
        else
        {
            screenshotData["supported"] = "false";
        }

        screenshotData["delayTime"] = customConfigManager.GetStringValue("Common", "Console.Screenshot.DelayTime", "");
        screenshotData["refreshInterval"] = customConfigManager.GetStringValue("Common", "Console.Screenshot.RefreshInterval", "");
        screenshotData["popupWidth"] = customConfigManager.GetStringValue("Common", "Console.Screenshot.PopupWidth", "");
        return screenshotData;
    }

    /// <summary>
    /// The model receives the machine itself, so its ConvertToRows sees a Machine and fills all
    /// eleven rows.
    /// </summary>
    private TALTANORObjectTableView CreateBaseInfoTable()
    {
        VMDetailBaseInfoTableModel view = new VMDetailBaseInfoTableModel();

        view.SetObject(vm);

        return new TALTANORObjectTableView()
        {
            tableModel = view
        };
    }

    private TALTANORObjectTableView CreateOperatingInfoTable(IMachineManager machineManager)
    {
        bool isOnlyOne = false;
        // The history lookup also yields isOnlyOne, which must be known before the model is built
        // because it fixes the row count.
        MachineAccessHistoryDetail machineHistoryDetail = MachineUtility.GetMachineAccessHistoryDetail(vm.Identifier, out isOnlyOne);
        VMDetailOperatingInfoTableModel view = new VMDetailOperatingInfoTableModel(this, machineHistoryDetail, isOnlyOne);

        // The summary, not the machine, is the model's object, so ConvertToRows takes its
        // VMSummary path.
        VMSummary vmSummary = machineManager.GetVMSummary(vm.Identifier);
        view.SetObject(vmSummary);

        return new TALTANORObjectTableView()
        {
            tableModel = view
        };
    }

    /// <summary>
    /// Builds a six-column table from the machine's IP definitions. A sorter is attached before the
    /// call to Sort, and the view is saved under networklisttable before it is returned.
    /// </summary>
    public TALTANORTableView CreatenetworkListTable(IMachineManager machineManager)
    {
        IpAddressDefinition[] ipDefs = machineManager.EnumerateIPAddressDefinitionByMachineId(vm.Identifier);
        new TALTANORTableView();
        NetworkListTableModel ipDefModel = new NetworkListTableModel(6);

        ipDefModel.SetObjects(ipDefs);
        TALTANORTableView ipTableView = TALTANORUtility.CreateTALTANORTableView(ipDefModel);

        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(ipTableView.tableModel);
        // Columns 2 to 4 hold IPAddress sort values and get IPAddressComparator; no comparator is
        // set here for columns 0, 1 and 5.
        sorter.SetComparator(new IPAddressComparator(), 2);
        sorter.SetComparator(new IPAddressComparator(), 3);
        sorter.SetComparator(new IPAddressComparator(), 4);
        ipTableView.tableModel.SetSorter(sorter);

        // Initial order is by column 0, the numeric NIC number.
        ipTableView.tableModel.Sort(0, true);

        TALTANORUtility.SaveDetailTableView(ipTableView, "networklisttable");
        return ipTableView;
    }

    /// <summary>
    /// Each power action passes the single machine id to the VM manager in a one-element array and
    /// adds nothing to the response.
    /// </summary>
    private void StartupCurrentVM()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmManager.StartupMachine(new Guid[] { vm.Identifier });
    }

    private void SuspendCurrentVM()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmManager.SuspendMachine(new Guid[] { vm.Identifier });
    }

    private void ShutdownCurrentVM()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmManager.ShutdownMachine(new Guid[] { vm.Identifier });
    }

    private void RebootCurrentVM()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmManager.RebootMachine(new Guid[] { vm.Identifier });
    }

    private void ResetCurrentVM()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // The reset action maps to the manager's forced reset rather than to its reboot call.
        vmManager.ForceResetMachine(new Guid[] { vm.Identifier });
    }

    /// <summary>
    /// The delete runs only when deletedisk parses as a boolean, either true or false with any
    /// casing; a missing or unparsable value skips the delete entirely.
    /// </summary>
    private void deleteCurrentVM()
    {
        bool deletedisk = false;
        if (bool.TryParse(Request["deletedisk"], out deletedisk))
        {
            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            ServerDefinition server = vmManager.GetServerDefinitionByMachineId(vm.Identifier);
            // Deletion is addressed by the server definition's id, found from the machine id, and
            // the parsed deletedisk flag is passed through.
            vmManager.DeleteRunningVirtualMachines(Guid.Empty,new Guid[]{ server.Identifier }, deletedisk);
        }
    }
}
