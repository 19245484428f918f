/*
 * Handles requests from the disk-volume detail view and answers each one with JSON. Page_Load
 * reads the "action" request parameter. It either builds the data for the detail screen or passes
 * an operation on the volume or its machines to a storage, machine, group or custom-object
 * manager. Results collect in the per-request serializerData table, which is written once as JSON.
 * Some actions write and return at once. The rest (show, the machine operations, successful
 * maintenance changes and any unknown action) fall through to building the volume's machine list,
 * which is added and written at the end. Nested table models turn the disk array, the volume, its
 * machines and its IOPS settings into rows and cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Web;
using Resources;

public partial class Resource_Storage_Action_DiskVolumeDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Storage_Action_DiskVolumeDetailAction).Name);

    /// <summary>
    /// Holds every value sent back to the client for one request; ASP.NET creates a new page object
    /// per request, so it starts empty each time. Hashtable.Add throws on a duplicate key, so each
    /// action path may add any key at most once.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    protected void Page_Load(object sender, EventArgs e)
    {
        // The action name picks the branch; a missing or unknown action matches no case and goes
        // straight to the machine list after the switch.
        string method = Request["action"];
        switch (method)
        {
            // Builds the full detail screen: node path, volume and disk-array tables, page-size
            // combo box, raw flags, event history and the optional IOPS table; after the break the
            // machine list is added too.
            case "show":
                // The request id is the volume id; it is read again below for the event history
                // and by CreateMachineViewListView.
                DiskVolume diskVolume = GetdiskVolume(TALTANORUtility.StringToGuid(Request["id"]));
                // When opened from a storage pool, the node path gets an extra entry: the pool
                // name with a link that reopens the pool detail view, using storagepoolid and
                // parentId from the request.
                if (Request["frompage"] == "storagepool")
                {
                    // JavaScriptStringEncode escapes each request value so it stays inside the
                    // single-quoted literals of this script string.
                    string nodeActionSelected = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode(Request["storagepoolid"]) + "',parentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"]) + "'},actionParameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode(Request["storagepoolid"]) + "',parentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"]) + "'}})";

                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], Request["storagepoolname"], nodeActionSelected, diskVolume.Name, "javascript:return void(0);"));
                }
                else
                {
                    // The last entry is the volume itself, and its link does nothing.
                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], diskVolume.Name, "javascript:return void(0);"));
                }
                serializerData.Add("baseinformationtable", InitBaseInfoTable(diskVolume));
                serializerData.Add("diskarraytable", InitDiskArrayTable());
                // Uses the same resource keys as GetCurrentPageSize after the switch, so the combo
                // box and the machine list agree on the page size taken from maxRow.
                serializerData.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["maxRow"], "Resource", "Storage.Machine.PageSizes"));
                // The shared flag and managed status are sent as raw values beside the rendered
                // base information table.
                serializerData.Add("sharedflag", diskVolume.SharedFlag);
                serializerData.Add("managedstatus", diskVolume.ManagedStatus);

                //存储池--磁盘卷详细信息
                string parameters = "";
                // parameters is an object-literal body without braces for the event-history table;
                // parentId carries this volume's own id, and the incoming parentId moves to
                // volumeParentId.
                string actionParamter = "";
                if (Request["frompage"] == "storagepool")
                {
                    parameters = "parentId:'" + HttpUtility.JavaScriptStringEncode(Request["id"])
                    + "', storagepoolid:'" + HttpUtility.JavaScriptStringEncode(Request["storagepoolid"])
                    + "', storagepoolname:'" + HttpUtility.JavaScriptStringEncode(Request["storagepoolname"])
                    + "', volumeParentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"])
                    + "', parentName:'" + HttpUtility.JavaScriptStringEncode(diskVolume.Name)
                    + "',diskarrayid:'" + HttpUtility.JavaScriptStringEncode(Request["diskarrayid"]) + "'";
                    // actionParamter tells the event-history table which of the two origins built
                    // these parameters; only the pool variant also carries the pool id and name.
                    actionParamter = "storagePoolDiskVolume";
                }
                else
                {
                    parameters = "parentId:'" + HttpUtility.JavaScriptStringEncode(Request["id"])
                    + "', volumeParentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"])
                    + "', parentName:'" + HttpUtility.JavaScriptStringEncode(diskVolume.Name)
                    + "',diskarrayid:'" + HttpUtility.JavaScriptStringEncode(Request["diskarrayid"]) + "'";
                    actionParamter = "diskVolume";
                }
                // Event history is looked up by the volume id as a DiskVolume element.
                serializerData.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(TALTANORUtility.StringToGuid(Request["id"]), ElementType.DiskVolume, actionParamter, parameters));
                serializerData.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));

                // Whether the IOPS rows appear depends on the disk array named by diskarrayid, not
                // on the volume; iopsinfotable is added only when the flag is true, so the client
                // must test iopsflag before reading it.
                var serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
                var diskarray = serviceProxy.QueryDiskArray(TALTANORUtility.StringToGuid(Request["diskarrayid"]));
                var iopsflag = StorageUtility.GetIOPSFlag(diskarray);
                serializerData.Add("iopsflag", iopsflag);
                if (iopsflag)
                {
                    serializerData.Add("iopsinfotable", InitIOPSInfoTable(diskVolume));
                }
                break;
            // The machine operations below act on the ids parsed from selected, then break so the
            // response carries a rebuilt machine list.
            case "jobreset":
                JobReset(TALTANORUtility.StringToGuidArray(Request["selected"]));
                break;
            case "errorreset":
                ErrorReset(TALTANORUtility.StringToGuidArray(Request["selected"]));
                break;
            case "rebootmachine":
                RebootSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                break;
            case "suspendmachine":
                SuspendSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                break;
            case "poweron":
                StartupSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                break;
            case "poweroff":
                ShutdownSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                break;
            case "refreshMachine":
                RefreshMachine();
                break;
            // Turning maintenance on is refused when any found machine already has the Self
            // maintenance owner; then no change is made.
            case "maintenance":
                if (!ValidateSelectedMachineStatus(TALTANORUtility.StringToGuidArray(Request["selected"]), "on"))
                { //说明要进行的资源不可以进行运用状态变更，所以
                    serializerData.Add("maintenance", "true");
                    // The early return skips the machine list, so a refused request gets only the
                    // maintenance key.
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                }
                MaintenanceSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]), MaintenanceStatus.On);
                break;
            // Ignore turns maintenance off and is refused when any found machine lacks the Self
            // owner bit.
            case "ignore":
                if (!ValidateSelectedMachineStatus(TALTANORUtility.StringToGuidArray(Request["selected"]), "off"))
                {
                    serializerData.Add("maintenance", "true");
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                }
                MaintenanceSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]), MaintenanceStatus.Off);
                break;
            // ChangeSharedStatus adds sharedflag to the table itself, so this branch adds only the
            // other keys; adding sharedflag here as well would throw.
            case "changesharedstatus":
                DiskVolume diskVolume1 = ChangeSharedStatus(serializerData);
                serializerData.Add("managedstatus", diskVolume1.ManagedStatus);
                serializerData.Add("baseinformationtable", InitBaseInfoTable(diskVolume1));
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            // Release and register only change the managed status; their response carries no data
            // keys.
            case "releasediskvolume":
                ReleaseDiskVolume();
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            case "registerdiskvolume":
                RegisterDiskVolume();
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;

            // With from=topology the response also carries the flags and node path, built as in
            // show; otherwise it holds only the topology, which is always fetched for the volume
            // id as a DiskVolume node.
            case "integratedtopology":
                if (Request["from"] == "topology")
                {
                    DiskVolume diskVolume2 = GetdiskVolume(TALTANORUtility.StringToGuid(Request["id"]));
                    serializerData.Add("sharedflag", diskVolume2.SharedFlag);
                    serializerData.Add("managedstatus", diskVolume2.ManagedStatus);
                    if (Request["frompage"] == "storagepool")
                    {
                        string nodeActionSelected = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode(Request["storagepoolid"]) + "',parentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"]) + "'},actionParameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode(Request["storagepoolid"]) + "',parentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"]) + "'}})";

                        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], Request["storagepoolname"], nodeActionSelected, diskVolume2.Name, "javascript:return void(0);"));
                    }
                    else
                    {
                        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], diskVolume2.Name, "javascript:return void(0);"));
                    }
                }
                Guid diskVolumeId = TALTANORUtility.StringToGuid(Request["id"]);
                serializerData.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(diskVolumeId, IntegratedTopologyNodeType.DiskVolume));
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            // Resets the volume's own hardware status and returns no data keys.
            case "errorresetdiskvolume":
                ErrorResetDiskVolume();
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
        }

        // Reached by show, the machine operations, successful maintenance changes and unknown
        // actions.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.Machine.PageSizes");
        TALTANORTableView machineTableView = CreateMachineViewListView(maxRow);
        serializerData.Add("machinelisttable", machineTableView);
        // The view is also saved under the same key it has in the response.
        TALTANORUtility.SaveDetailTableView(machineTableView, "machinelisttable");

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Each helper in this page looks up its manager by interface name on every call.
    /// </summary>
    private DiskVolume GetdiskVolume(Guid diskVolumeIdentifier)
    {
        IStorageManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        return serviceProxy.QueryDiskVolume(diskVolumeIdentifier);
    }

    /// <summary>
    /// Takes the array id from diskarrayid in the request, not from the volume, and wraps the array
    /// in a one-object table whose rows come from DiskArrayTableModel.
    /// </summary>
    private TALTANORObjectTableView InitDiskArrayTable()
    {
        IStorageManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        DiskArray diskArray = serviceProxy.QueryDiskArray(TALTANORUtility.StringToGuid(Request["diskarrayid"]));
        DiskArrayTableModel tableModel = new DiskArrayTableModel();
        tableModel.SetObject(diskArray);
        return new TALTANORObjectTableView()
        {
            tableModel = tableModel
        };
    }

    /// <summary>
    /// 基本信息
    /// </summary>
    /// <returns>TALTANORObjectTableView</returns>
    private TALTANORObjectTableView InitBaseInfoTable(DiskVolume diskVolume)
    {
        // Rows come from BaseInfoTableModel; changesharedstatus also calls this to send the
        // updated table.
        BaseInfoTableModel tableModel = new BaseInfoTableModel();
        tableModel.SetObject(diskVolume);
        return new TALTANORObjectTableView()
        {
            tableModel = tableModel
        };
    }

    /// <summary>
    /// 磁盘卷管理/磁盘卷/详细信息画面/机器列表，创建出表格
    /// </summary>
    /// <param name="maxRow">每页数量（每页最大行数）</param>
    private TALTANORTableView CreateMachineViewListView(int maxRow)
    {
        IStorageManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Lists the machine details linked to the volume whose id is in the request.
        MachineDetail[] machineDetail = serviceProxy.EnumerateMachineDetailByDiskVolumeId(TALTANORUtility.StringToGuid(Request["id"]));

        // The six columns match cases 0 to 5 of MachineTableModel.ConvertToCell.
        MachineTableModel tableModel = new MachineTableModel(6);
        // Objects, row ids and checkbox states are parallel arrays: index i of each belongs to
        // machineDetail[i].
        tableModel.SetObjects(machineDetail, GetMachineRowIds(machineDetail), GetCheckboxStatus(machineDetail));
        // Sorts on column 0, whose sort value is the machine name text, or empty for rows without
        // a machine.
        tableModel.Sort(0, true);

        return TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
    }

    private string[] GetMachineRowIds(MachineDetail[] machineDetails)
    {
        // A row with no Machine gets the empty Guid's string as its id, so several such rows share
        // one id.
        string[] rowIds = new string[machineDetails.Length];
        for (int i = 0; i < machineDetails.Length; i++)
        {
            if (machineDetails[i].Machine != null)
            {
                rowIds[i] = TALTANORUtility.GuidToString(machineDetails[i].Machine.Identifier);
            }
            else
            {
                rowIds[i] = TALTANORUtility.GuidToString(Guid.Empty);
            }
        }
        return rowIds;
    }



    private bool[] GetCheckboxStatus(MachineDetail[] machineDetails)
    {
        // An entry is true exactly when the row has no machine or an empty identifier, the same
        // test MachineTableModel uses for isEmpty; e.g. a detail with Machine null yields true,
        // one with a real id yields false.
        bool[] checkboxStatus = new bool[machineDetails.Length];
        for (int i = 0; i < machineDetails.Length; i++)
        {
            if (machineDetails[i].Machine != null && machineDetails[i].Machine.Identifier != Guid.Empty)
            {
                checkboxStatus[i] = false;
            }
            else
            {
                checkboxStatus[i] = true;
            }
        }
        return checkboxStatus;
    }


    private void RefreshMachine()
    {
        // Does nothing when the selection yields null or no ids; otherwise asks for a refresh of
        // the basic machine data set with default priority.
        Guid[] machines = TALTANORUtility.StringToGuidArray(Request["selected"]);
        if (machines != null && machines.Length > 0)
        {
            IMachineManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            serviceProxy.RefreshMachine(machines, CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);
        }
    }

    /// <summary>
    /// Job and error resets go through the group manager, while the power actions below go through
    /// the machine manager.
    /// </summary>
    private void JobReset(Guid[] machineId)
    {
        IGroupManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        serviceProxy.ResetExecuteStatus(machineId);
    }

    private void ErrorReset(Guid[] machineId)
    {
        IGroupManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        serviceProxy.ResetHardwareStatus(machineId);
    }

    private void RebootSelectedMachine(Guid[] machineId)
    {
        IMachineManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        serviceProxy.RebootMachine(machineId);
    }

    private void SuspendSelectedMachine(Guid[] machineId)
    {
        IMachineManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        serviceProxy.SuspendMachine(machineId);
    }

    private void StartupSelectedMachine(Guid[] machineId)
    {
        IMachineManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        serviceProxy.StartupMachine(machineId);
    }

    private void ShutdownSelectedMachine(Guid[] machineId)
    {
        IMachineManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        serviceProxy.ShutdownMachine(machineId);
    }

    //状态的校验
    private bool ValidateSelectedMachineStatus(Guid[] machineIdList, string maintenanceAction)
    {
        // Ids the machine manager cannot resolve are skipped, so they never block the change.
        List<Machine> machineList = new List<Machine>();
        IMachineManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        foreach (Guid machineId in machineIdList)
        {
            Machine machine = serviceProxy.QueryMachine(machineId);
            if (machine != null)
            {
                machineList.Add(machine);
            }
        }

        //Action：On--运行状态--Self     Off--非运行状态--Self or None
        for (int i = 0; i < machineList.Count; i++)
        {
            // For "on", any machine whose MaintenanceOwner has the Self bit fails the check; for
            // "off", any machine without it fails. Example: owners {Self, none} fail at the first
            // machine with "on" and at the second with "off". An empty list or any other action
            // string returns true.
            if ((maintenanceAction == "on" && ((machineList[i].MaintenanceOwner & MaintenanceOwner.Self) == MaintenanceOwner.Self))
                || (maintenanceAction == "off" && ((machineList[i].MaintenanceOwner & MaintenanceOwner.Self) != MaintenanceOwner.Self)))
            {
                return false;
            }
        }
        return true;
    }

    //仅适用于机器管理Machine，单个磁盘卷或磁盘阵列的维护请求通过实现UI顶层的逻辑控制进行，因为这里的状态和本来的状态的语义不一样
    private void MaintenanceSelectedMachine(Guid[] machineId, MaintenanceStatus status)
    {
        IGroupManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        serviceProxy.SetMaintenanceMode(machineId, status);
    }

    //磁盘卷可修改共享状态
    private DiskVolume ChangeSharedStatus(Hashtable serializerData)
    {
        // Any sharedStatus other than "unShared", including a missing one, sets the volume to
        // shared.
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IStorageManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        if (Request["sharedStatus"] == "unShared")
        {
            serviceProxy.ChangeDiskVolumeSharedFlag(false, new Guid[] { id });
            // Written into the caller's table, which is why Page_Load does not add sharedflag for
            // this action.
            serializerData.Add("sharedflag", false);
        }
        else//sharedStatus == "shared"
        {
            serviceProxy.ChangeDiskVolumeSharedFlag(true, new Guid[] { id });
            serializerData.Add("sharedflag", true);
        }
        // Queried after the change so the returned volume carries the current state for the
        // response.
        return serviceProxy.QueryDiskVolume(id);
    }

    private void ReleaseDiskVolume()
    {
        IStorageManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Sets the single volume in id to Discovered.
        serviceProxy.ChangeDiskVolumeManagedStatus(ManagedStatus.Discovered, new Guid[] { TALTANORUtility.StringToGuid(Request["id"]) });
    }

    private void RegisterDiskVolume()
    {
        IStorageManager serviceProxy = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Sets the single volume in id to Managed.
        serviceProxy.ChangeDiskVolumeManagedStatus(ManagedStatus.Managed, new Guid[] { TALTANORUtility.StringToGuid(Request["id"]) });
    }

    private TALTANORObjectTableView InitIOPSInfoTable(DiskVolume diskVolume)
    {
        IOPSInfoTableModel tableModel = new IOPSInfoTableModel();
        tableModel.SetObject(diskVolume);
        return new TALTANORObjectTableView()
        {
            tableModel = tableModel
        };
    }

    /// <summary>
    /// Turns one DiskArray into nine rows in fixed order: name link, serial number, connection
    /// status, type, number, then management, summary, hardware and operational status.
    /// </summary>
    private class DiskArrayTableModel : TALTANORObjectTableModel
    {
        public DiskArrayTableModel()
        {
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            DiskArray diskArray = obj as DiskArray;

            TALTANORTableRow rowForName = CreateNameRow(diskArray);

            TALTANORTableRow rowForSerialNumber = TALTANORTableRow.CreatTextRow(Messages.Text_SerialNumber, diskArray.SerialNumber);

            // The connection row formats the array's hardware status with the machine helper.
            TALTANORTableRow rowForMachineInfo = TALTANORTableRow.CreatTextRow(Messages.Text_ConnStatus, MachineUtility.GetHardwareStatusOfMachine(diskArray.HardwareStatus));

            TALTANORTableRow rowForType = TALTANORTableRow.CreatTextRow(Messages.Text_Type2, diskArray.Type);

            TALTANORTableRow rowForNumber = TALTANORTableRow.CreatTextRow(Messages.Text_Number, diskArray.Number);

            List<TALTANORTableCell> listCell = new List<TALTANORTableCell>();
            // Status rows are built from cell lists passed to CreateTALTANORTableRow rather than
            // CreatTextRow, since their content is a formatted status cell.
            TALTANORTableCell cellForManagePropertyForText = TALTANORTableCell.CreateTextCell(Messages.Text_ManagementStatus);
            listCell.Add(cellForManagePropertyForText);
            TALTANORTableCell cellForManagePropertyForContent = TALTANORUtility.CreateResourceManageStatusCell(diskArray.ManagedSubStatus, diskArray.ManagedStatus);
            listCell.Add(cellForManagePropertyForContent);
            TALTANORTableRow rowForManageProperty = TALTANORUtility.CreateTALTANORTableRow(listCell);

            TALTANORTableCell cellForSummaryStatusForText = TALTANORTableCell.CreateTextCell(Messages.Text_SummaryStatus);
            listCell.Add(cellForSummaryStatusForText);
            TALTANORTableCell cellForSummaryStatusForContent = TALTANORUtility.CreateSummaryStatusCell(diskArray.SummaryStatus);
            listCell.Add(cellForSummaryStatusForContent);
            TALTANORTableRow rowForSummaryStatus = TALTANORUtility.CreateTALTANORTableRow(listCell);

            TALTANORTableCell cellForHardwareStatusForText = TALTANORTableCell.CreateTextCell(Messages.Text_HardwareStatus);
            listCell.Add(cellForHardwareStatusForText);
            TALTANORTableCell cellForHardwareStatusForContent = TALTANORUtility.CreateHardwareStatusCell(diskArray.HardwareStatus);
            listCell.Add(cellForHardwareStatusForContent);
            TALTANORTableRow rowForHardwareStatus = TALTANORUtility.CreateTALTANORTableRow(listCell);

            TALTANORTableCell cellForOperationalStatusForText = TALTANORTableCell.CreateTextCell(Messages.Text_OperationalStatus);
            listCell.Add(cellForOperationalStatusForText);
            TALTANORTableCell cellForOperationalStatusForContent = TALTANORUtility.CreateOperationalStatusCell(diskArray.OperationalStatus);
            listCell.Add(cellForOperationalStatusForContent);
            TALTANORTableRow rowForOperationalStatus = TALTANORUtility.CreateTALTANORTableRow(listCell);

            return new TALTANORTableRow[] { rowForName, rowForSerialNumber, rowForMachineInfo, rowForType, rowForNumber, rowForManageProperty, rowForSummaryStatus, rowForHardwareStatus, rowForOperationalStatus };
        }

        private TALTANORTableRow CreateNameRow(DiskArray diskArray)
        {
            var cell1 = TALTANORTableCell.CreateTextCell(Messages.Text_Name);
            // Both cells clear their width.
            cell1.width = null;
            // The link opens the array's detail view by its identifier in N format, 32 hex digits
            // without hyphens.
            string nodeActionUnSelected = "javascript:openDetailView('" + diskArray.Identifier.ToString("N") + "','',true);";
            var cell2 = TALTANORTableCell.CreateLinkCell(diskArray.Name, nodeActionUnSelected);
            cell2.width = null;
            TALTANORTableRow rowForName = new TALTANORTableRow(1) { cells = new TALTANORTableCell[] { cell1, cell2 } };

            return rowForName;
        }
    }
    /// <summary>
    /// Describes one DiskVolume as name, serial number rows, size, number, shared status,
    /// management status, hardware status and tag.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        public BaseInfoTableModel()
        {
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            DiskVolume diskVolume = obj as DiskVolume;

            TALTANORTableRow rowForName = TALTANORTableRow.CreatTextRow(Messages.Text_Name, diskVolume.Name);

            float diskVolumeSize = diskVolume.Size;
            // Sizes of 1024 and up are divided by 1024 as float and shown with GB, the rest as the
            // raw number with MB; e.g. 1536 gives 1.50GB under a culture with two decimals and a
            // dot, and 1023 gives 1023MB.
            string size = (diskVolume.Size >= 1024 ? string.Format("{0:f}", diskVolumeSize / 1024) + "GB" : (diskVolume.Size + "MB"));
            TALTANORTableRow rowForSize = TALTANORTableRow.CreatTextRow(Messages.Text_Size, size);

            TALTANORTableRow rowForNumber = TALTANORTableRow.CreatTextRow(Messages.Text_Number, diskVolume.Number.ToString());

            // The flag is shown as text here; the raw value goes out separately as sharedflag.
            string sharedStatus = diskVolume.SharedFlag ? Messages.Text_Shared : Messages.Text_UnShared;
            TALTANORTableRow rowForSharedInfo = TALTANORTableRow.CreatTextRow(Messages.Text_ShareStatus, sharedStatus);

            List<TALTANORTableCell> listCellForManageStatus = new List<TALTANORTableCell>();
            TALTANORTableCell cellForManagePropertyForText = TALTANORTableCell.CreateTextCell(Messages.Text_ManagementStatus);
            listCellForManageStatus.Add(cellForManagePropertyForText);
            TALTANORTableCell cellForManagePropertyForContent = TALTANORUtility.CreateResourceManageStatusCell(diskVolume.ManagedSubStatus, diskVolume.ManagedStatus);
            listCellForManageStatus.Add(cellForManagePropertyForContent);
            TALTANORTableRow rowForManageProperty = TALTANORUtility.CreateTALTANORTableRow(listCellForManageStatus);

            TALTANORTableCell cellForHardwareStatusPropertyForText = TALTANORTableCell.CreateTextCell(Messages.Text_HardwareStatus);
            listCellForManageStatus.Add(cellForHardwareStatusPropertyForText);
            TALTANORTableCell cellForHardwareStatusPropertyForContent = TALTANORUtility.CreateHardwareStatusCell(diskVolume.HardwareStatus);
            listCellForManageStatus.Add(cellForHardwareStatusPropertyForContent);
            TALTANORTableRow rowForHardwareStatusProperty = TALTANORUtility.CreateTALTANORTableRow(listCellForManageStatus);

            //tag
            TALTANORTableRow rowForTag = TALTANORTableRow.CreatTextRow(Messages.Text_Tag, diskVolume.Tag);
            // The second cell's title repeats the full tag.
            rowForTag.cells[1].title = diskVolume.Tag;

            // With no ExtendedUniqueId there is one serial row from UniqueId (8 rows in all);
            // otherwise UniqueId and ExtendedUniqueId get separate labelled rows (9 rows in all),
            // both right after the name.
            if (string.IsNullOrEmpty(diskVolume.ExtendedUniqueId))
            {
                TALTANORTableRow rowForSerialNumber = TALTANORTableRow.CreatTextRow(Messages.Text_SerialNumber, diskVolume.UniqueId);
                return new TALTANORTableRow[] { rowForName, rowForSerialNumber, rowForSize, rowForNumber, rowForSharedInfo, rowForManageProperty, rowForHardwareStatusProperty, rowForTag };
            }
            else
            {
                TALTANORTableRow rowForSerialNumber_eui = TALTANORTableRow.CreatTextRow(Messages.Text_SerialNumber_eui, diskVolume.UniqueId);
                TALTANORTableRow rowForSerialNumber_naa = TALTANORTableRow.CreatTextRow(Messages.Text_SerialNumber_naa, diskVolume.ExtendedUniqueId);
                return new TALTANORTableRow[] { rowForName, rowForSerialNumber_eui, rowForSerialNumber_naa, rowForSize, rowForNumber, rowForSharedInfo, rowForManageProperty, rowForHardwareStatusProperty, rowForTag };
            }
        }
    }

    /// <summary>
    /// One row per MachineDetail with six columns: name link, type, summary status, power status,
    /// host link and HBA addresses.
    /// </summary>
    private class MachineTableModel : TALTANORTableModel
    {
        public MachineTableModel(int columnCount): base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            MachineDetail machine = obj as MachineDetail;
            bool isEmpty = false;
            // Rows without a machine, or with an empty identifier, show blank cells in every
            // column except the host column, which depends only on the detail's own host data.
            if (machine.Machine != null && machine.Machine.Identifier != Guid.Empty)
            {
                isEmpty = false;
            }
            else
            {
                isEmpty = true;
            }
            switch (column)
            {
                case 0:
                    if (isEmpty)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        // Each cell's sort value is its text; column 5 instead sorts on the raw
                        // address string.
                        cell.SetSortValue(cell.text);
                    }
                    else
                    {
                        var url = TALTANORUtility.GetActionSelectedUrlByGuid(machine.Machine.Identifier);
                        cell = MachineUtility.CreateMachineNameImageLinkCell(machine.Machine, url); ;
                        cell.SetSortValue(cell.text);
                    }
                    break;
                case 1:
                    if (isEmpty)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(cell.text);
                    }
                    else
                    {
                        cell = MachineUtility.CreateMachineTypeCell(machine.Machine);
                        cell.SetSortValue(cell.text);
                    }
                    break;
                case 2:
                    if (isEmpty)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(cell.text);

                    }
                    else
                    {
                        cell = MachineUtility.CreateMachineSummaryStatusCell(machine.Machine);
                        cell.SetSortValue(cell.text);
                    }
                    break;

                case 3:
                    if (isEmpty)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(cell.text);
                    }
                    else
                    {
                        cell = MachineUtility.CreateMachinePowerStatusCell(machine.Machine);
                        cell.SetSortValue(cell.text);
                    }
                    break;
                case 4:
                    // The host cell is a link only when a host name exists and ExtendedParameters
                    // holds ServerDefinitionIdentifier; the link switches to the Operating
                    // perspective and opens the host detail with the host and owner group ids in N
                    // format.
                    if (!string.IsNullOrEmpty(machine.HostName) && machine.ExtendedParameters.ContainsKey("ServerDefinitionIdentifier"))
                    {
                        string hostName = machine.HostName;
                        Guid hostId = TALTANORUtility.StringToGuid(machine.ExtendedParameters["ServerDefinitionIdentifier"]);
                        string nodeActionSelect = "javascript:changePerspectiveAndOpenDetailView('Operating','" + machine.OwnerGroupId.ToString("N") +
                            "', openHostDetailView, true, {hostId:'" + hostId.ToString("N") + "', groupId:'" + machine.OwnerGroupId.ToString("N") + "'})";
                        cell = TALTANORTableCell.CreateLinkCell(hostName, nodeActionSelect);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 5:
                    if (isEmpty)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(cell.text);
                    }
                    else
                    {
                        cell = CreateHBAAddressCell(machine);
                    }
                    break;
                // Any column past 5 returns a null cell.
                default:
                    break;
            }
            return cell;
        }

        /// <summary>
        /// Shows the HBAAddress value as a container of text cells, each followed by a line break;
        /// e.g. "A1, B2" gives A1, break, B2, break, while the title and sort value keep the whole
        /// string. Without that entry the string is empty, and Split yields one empty part, so the
        /// container holds one blank cell and one break.
        /// </summary>
        private TALTANORTableCell CreateHBAAddressCell(MachineDetail machine)
        {
            string hbaAddress = "";
            if (machine.ExtendedParameters.ContainsKey("HBAAddress"))
            {
                hbaAddress = machine.ExtendedParameters["HBAAddress"];
            }
            TALTANORTableCell hbaCell = new TALTANORTableCell();
            hbaCell.type = "container";
            hbaCell.title = hbaAddress;
            hbaCell.SetSortValue(hbaAddress);
            List<TALTANORTableCell> listCell = new List<TALTANORTableCell>();
            foreach (string hbaPart in hbaAddress.Split(','))
            {
                TALTANORTableCell cellForHbaPart = TALTANORTableCell.CreateTextCell(hbaPart.Trim());
                listCell.Add(cellForHbaPart);
                TALTANORTableCell lineBreakCell = new TALTANORTableCell();
                lineBreakCell.type = "breakLine";
                listCell.Add(lineBreakCell);
            }
            hbaCell.cells = listCell.ToArray();
            return hbaCell;
        }
    }
    /// <summary>
    /// Three rows for the IOPS settings: limit, reservation, and whether limit reporting is on,
    /// shown as enable or disable text.
    /// </summary>
    private class IOPSInfoTableModel : TALTANORObjectTableModel
    {
        public IOPSInfoTableModel()
        {
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            DiskVolume diskVolume = obj as DiskVolume;
            TALTANORTableRow rowForIopsLimitValue = TALTANORTableRow.CreatTextRow(Messages.Text_IopsLimitValue, diskVolume.Limit.ToString());
            TALTANORTableRow rowForIopsReservationValue = TALTANORTableRow.CreatTextRow(Messages.Text_IopsReservationValue, diskVolume.Reservation.ToString());
            TALTANORTableRow rowForIopsRecord = TALTANORTableRow.CreatTextRow(Messages.Text_IopsRecord, diskVolume.LimitReport ? Messages.Text_Enable : Messages.Text_Disable);
            return new TALTANORTableRow[] { rowForIopsLimitValue, rowForIopsReservationValue, rowForIopsRecord };
        }
    }

    /// <summary>
    /// Unlike ErrorReset, which resets machines through the group manager, this resets the hardware
    /// status of the single volume in id through the custom-object manager, tagged as a DiskVolume
    /// element.
    /// </summary>
    private void ErrorResetDiskVolume()
    {
        var serviceProxy = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
        var diskVolumeId = TALTANORUtility.StringToGuid(Request["id"]);
        var diskVolumeIds = new Guid[] { diskVolumeId };
        serviceProxy.ResetObjectHardwareStatus(diskVolumeIds, ElementType.DiskVolume);
    }
}
