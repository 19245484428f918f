/*
 * Answers the datastore detail page's requests. It picks an operation from the "action" request
 * value, fills one Hashtable with table views, menus and paging flags, and writes that Hashtable
 * to the response as JSON. "show" builds the whole page: the datastore summary, the VM list and
 * the file browser at the datastore root. The other actions rebuild only the file browser or the
 * VM list. Browsing state lives in session between requests: level keys mapped to folder path
 * pieces, and a ticket with a start index for paging. The nested table models turn
 * DatastoreDetail, MachineDetail and DatastoreFile objects into the rows and cells of those
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using Resources;
using log4net;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor;
using MachineUtility = WebConsole.Web.Util.MachineUtility;

public partial class Virtual_Action_DatastoreDetailAction : TALTANORPage
{
    /// <summary>
    /// Values of the "action" request parameter that Page_Load switches on. ACTION_KEY_SELECTEDDISK
    /// is also an action value, not a Hashtable key.
    /// </summary>
    private const string ACTION_UPDATE              = "updatefoldertable";
    private const string ACTION_SHOW                = "show";
    private const string ACTION_FOLDER              = "clickfolder";
    private const string ACTION_DELETE_VM           = "deletevm";
    private const string ACTION_DELETE_FOLDERORFILE = "deletefileorfolder";
    private const string ACTION_CLICK_LINK          = "clickrootlink";
    private const string ACTION_GETPREVIOUSPAGE     = "getpreviouspage";
    private const string ACTION_GETNEXTPAGE         = "getnextpage";
    private const string ACTION_CHANGEPAGESIZE      = "changepagesize";
    private const string ACTION_KEY_SELECTEDDISK    = "selecteddisk";
    /// <summary>
    /// Keys in the Hashtable that is serialized to JSON for the browser. Hashtable.Add throws on a
    /// duplicate key, so each key may be added only once per request.
    /// </summary>
    readonly string HASH_KEY_BASEINFORMATIONTABLE   = "baseinformationtable";
    readonly string HASH_KEY_NODEPATH               = "nodepath";
    readonly string HASH_KEY_VMTABLE                = "vmtable";
    readonly string HASH_KEY_FOLDERTABLE            = "foldertable";
    readonly string HASH_KEY_VMPAGESIZE             = "vmpagesizes";
    /// <summary>
    /// Request parameter names. The ticket and start index names are also used as session keys, so
    /// the paging position carries over to the next request.
    /// </summary>
    readonly string REQUEST_KEY_DATASTOREID         = "datastoreId";
    readonly string REQUEST_KEY_MACHINEID           = "id";
    readonly string REQUEST_KEY_ACTION              = "action";
    readonly string REQUEST_KEY_PATH                = "path";
    readonly string REQUEST_KEY_FOLDERLINK             = "folderlink";
    readonly string REQUEST_KEY_TICKET              = "datastorebrowser_ticket";
    readonly string REQUEST_KEY_STARTINDEX          = "datastorebrowser_startIndex";
    /// <summary>
    /// Datastore name loaded in Page_Load before the switch runs. It is the label of the breadcrumb
    /// root item and stays empty when no datastore detail is found.
    /// </summary>
    String nodepathName = "";
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_DatastoreDetailAction).Name);

    /// <summary>
    /// Handles the Load event of the Page control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Guid machineId = Guid.Empty;
        TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);

        string action = this.Request[REQUEST_KEY_ACTION];
        machineId = TALTANORUtility.StringToGuid(this.Request[REQUEST_KEY_MACHINEID]);
        Guid datastoreId = TALTANORUtility.StringToGuid(this.Request[REQUEST_KEY_DATASTOREID]);

        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        //nodepathnameを取得
        DatastoreDetail datastoreDetail = manager.QueryDatastoreDetailByDatastoreId(datastoreId);
        // The detail or its Datastore can be null. In that case nodepathName keeps its empty value
        // and the breadcrumb root shows no label.
        if (datastoreDetail != null && datastoreDetail.Datastore != null)
        {
            nodepathName = datastoreDetail.Datastore.Name;
        }

        // Page size for the file list, read from "displaypagesize" or else from the configured
        // FileList page sizes. It becomes Range.Count and is also the step that the previous and
        // next page actions move by.
        int maxCount = TALTANORUtility.GetCurrentPageSize(this.Request["displaypagesize"], "Virtual", "DatastoreDetail.FileList.PageSizes");
        Hashtable serializerData = new Hashtable();
        // The path is a '|'-separated list of folder level keys, such as "k1|k2|". Splitting it
        // also yields empty entries, and every loop below skips those.
        string path = this.Request[REQUEST_KEY_PATH];

        string[] levels = null;
        if (!string.IsNullOrEmpty(path))
        {
            levels = path.Split('|');
        }

        // Starts as null. In C#, concatenating null with a string gives just the string, so null +
        // "A" + "B" yields "AB". With no levels it stays null, which means the datastore root.
        string rootDir = null;
        // This option is only used by "show" and "selecteddisk". All other actions replace it with
        // the result of UpdateFolderTableItems.
        FileSearchOption option = new FileSearchOption();
        option.Range = new FileSearchOptionRange();
        option.Size = new FileSearchOptionSize();
        option.Sort = new FileSearchOptionSort();

        switch (action)
        {
            // Full page load, also used when the page is opened from the create VM or edit VM
            // pages.
            case ACTION_SHOW:
                // 从页面创建VM和编辑VM，和平常的显示数据一样
                InitOptionForShow(maxCount, option);
                // When opened from the topology view, machineId is cleared. InitFolderTable then
                // finds a frompage value it has no case for and passes Guid.Empty as the server
                // identifier. InitOptionForShow also limits the listing to virtual disks whenever
                // frompage is set.
                if ("topology" == this.Request["frompage"])
                {
                    machineId = Guid.Empty;
                    serializerData.Add("frompage",  this.Request["frompage"]);
                    serializerData.Add(HASH_KEY_NODEPATH, TopologyPopupUtility.GetNodepath(this.Request["parentId"], nodepathName));
                }
                else
                {
                    serializerData.Add(HASH_KEY_NODEPATH, TALTANORUtility.GetNodepath(TALTANORUtility.GuidToString(machineId), nodepathName, "javascript:return void(0);"));
                }
                
                // Folder state is cleared so the new page starts at the datastore root with no
                // leftover breadcrumb levels.
                Session["fileflag"] = null;
                Session["filepathlevels"] = null;
                // Order: summary table, then VM table, then InitPage. InitPage adds the file
                // browser, its menus and the echoed ids. None of these add the same key twice.
                InitBaseInformationTable(serializerData, datastoreId);
                InitVMTable(serializerData, datastoreId);
                InitPage(serializerData, machineId, datastoreId, option);
                break;
            // Rebuilds only the file browser with the "show" defaults. It keeps the session folder
            // state and does not build the summary or VM tables.
            case ACTION_KEY_SELECTEDDISK:
                InitOptionForShow(maxCount, option);
                serializerData.Add("frompage", this.Request["frompage"]);
                InitPage(serializerData, machineId, datastoreId, option);
                break;
            // Returns to the datastore root. It takes a new ticket, resets the start index and
            // clears the folder state. rootDir stays null, so the root folder is listed.
            case ACTION_CLICK_LINK:
                int ticket = manager.GetTicketForDatastoreFile();
                Session[REQUEST_KEY_TICKET] = ticket;
                Session[REQUEST_KEY_STARTINDEX] = 0;
                Session["fileflag"] = null;
                Session["filepathlevels"] = null;
                option = this.UpdateFolderTableItems(maxCount);
                InitFolderTableLink(serializerData, path);
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket);
                break;
            // Opens a folder. The "fileflag" session table, when present, maps level keys to
            // folder path pieces. "filepathlevels" collects the pieces for the levels chosen so
            // far.
            case ACTION_FOLDER:
                Hashtable fileflag = new Hashtable();
                if (Session["fileflag"] != null)
                {
                    fileflag = (Hashtable)Session["fileflag"];
                }

                Hashtable filepathlevel = new Hashtable();
                if (Session["filepathlevels"] != null)
                {
                    filepathlevel = (Hashtable)Session["filepathlevels"];
                }

                // Copies the path piece of each level key found in fileflag into filepathlevels. A
                // key not in fileflag keeps its earlier value, if it had one. Example: path
                // "k1|k2", fileflag {k2:"B"} and stored levels {k1:"A"} give {k1:"A", k2:"B"}.
                if (levels != null)
                {
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(levels[i]))
                        {
                            // Only levels present in the fileflag table are recorded. A level
                            // already in filepathlevels is replaced with the current value.
                            if (fileflag.ContainsKey(levels[i]))
                            {
                                string filepath = (string)fileflag[levels[i]];
                                filepathlevel[levels[i]] = filepath;
                            }
                        }
                    }
                }
                // Saved before InitFolderTableLink runs, because that method reads it from session
                // to label the breadcrumb items.
                Session["filepathlevels"] = filepathlevel;
                if (levels != null)
                {

                    // Concatenates the pieces in path order without adding any separator, so
                    // {k1:"A", k2:"B"} gives "AB". Any separator must already be part of the
                    // stored values. A key with no entry adds nothing, because its value is null.
                    for (int j = 0; j < levels.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(levels[j]))
                        {
                            rootDir = rootDir + filepathlevel[levels[j]];
                        }
                    }
                }
                InitFolderTableLink(serializerData, path);
                // A newly opened folder gets a new ticket and starts at index 0.
                int ticket1 = manager.GetTicketForDatastoreFile();
                Session[REQUEST_KEY_TICKET] = ticket1;
                Session[REQUEST_KEY_STARTINDEX] = 0;
                option = this.UpdateFolderTableItems(maxCount);
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket1);
                break;
            // Deletes the posted VMs and then rebuilds only the VM table.
            case ACTION_DELETE_VM:
                Guid[] vmId = TALTANORUtility.StringToGuidArray(this.Request["vmid"]);
                ActionDeleteVM(vmId);
                InitVMTable(serializerData, datastoreId);
                break;
            case ACTION_DELETE_FOLDERORFILE:
                // Rebuilds the current folder path from filepathlevels. This needs an earlier
                // clickfolder request to have stored it in session.
                if (levels != null)
                {
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(levels[i]))
                        {
                            rootDir = rootDir + ((Hashtable)Session["filepathlevels"])[levels[i]];
                        }
                    }
                }
                ActionDeleteFile(machineId, datastoreId, rootDir);
                // After the deletion, the same folder is listed again from its first page with a
                // new ticket.
                int ticket3 = manager.GetTicketForDatastoreFile();
                Session[REQUEST_KEY_TICKET] = ticket3;
                Session[REQUEST_KEY_STARTINDEX] = 0;
                option = this.UpdateFolderTableItems(maxCount);
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket3);
                break;
            // Moves the file list back one page. The ticket from session is reused, and a new one
            // is requested only if none is stored.
            case ACTION_GETPREVIOUSPAGE:
                if (levels != null)
                {
                    for (int j = 0; j < levels.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(levels[j]))
                        {
                            rootDir = rootDir + ((Hashtable)Session["filepathlevels"])[levels[j]];
                        }
                    }
                }
                int ticket4 = 0;
                if (Session[REQUEST_KEY_TICKET] != null)
                {
                    ticket4 = (int)Session[REQUEST_KEY_TICKET];
                }
                else
                {
                    ticket4 = manager.GetTicketForDatastoreFile();
                    Session[REQUEST_KEY_TICKET] = ticket4;
                }
                // UpdateFolderTableItems always sets Range.Start to 0. The start index must
                // therefore be set on the option after this call, not before.
                option = this.UpdateFolderTableItems(maxCount);
                int currentstartIndex = 0;
                if (Session[REQUEST_KEY_TICKET] != null)
                {
                    // Steps back by the current page size. Example: stored start 40 and maxCount
                    // 20 give 20. This reads the start index from session, so an earlier request
                    // must have stored it.
                    currentstartIndex = (int)Session[REQUEST_KEY_STARTINDEX] - maxCount;
                    Session[REQUEST_KEY_STARTINDEX] = currentstartIndex;
                    option.Range.Start = currentstartIndex;
                }
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket4);
                break;
            // Moves the file list forward one page, with the same folder and ticket handling as
            // the previous page action.
            case ACTION_GETNEXTPAGE:
                if (levels != null)
                {
                    for (int j = 0; j < levels.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(levels[j]))
                        {
                            rootDir = rootDir + ((Hashtable)Session["filepathlevels"])[levels[j]];
                        }
                    }
                }
                int ticket5 = 0;
                if (Session[REQUEST_KEY_TICKET] != null)
                {
                    ticket5 = (int)Session[REQUEST_KEY_TICKET];
                }
                else
                {
                    ticket5 = manager.GetTicketForDatastoreFile();
                    Session[REQUEST_KEY_TICKET] = ticket5;
                }
                option = this.UpdateFolderTableItems(maxCount);
                int nextstartIndex = 0;
                if (Session[REQUEST_KEY_TICKET] != null)
                {
                    // Example: stored start 0 and maxCount 20 give 20. The new start is saved so
                    // the next paging request continues from it.
                    nextstartIndex = (int)Session[REQUEST_KEY_STARTINDEX] + maxCount;
                    Session[REQUEST_KEY_STARTINDEX] = nextstartIndex;
                    option.Range.Start = nextstartIndex;
                }
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket5);
                break;
            // The page size changed. The ticket is kept, the start goes back to 0, and the list
            // reloads with the new maxCount.
            case ACTION_CHANGEPAGESIZE:
                if (levels != null)
                {
                    for (int j = 0; j < levels.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(levels[j]))
                        {
                            rootDir = rootDir + ((Hashtable)Session["filepathlevels"])[levels[j]];
                        }
                    }
                }
                int ticket6 = 0;
                if (Session[REQUEST_KEY_TICKET] != null)
                {
                    ticket6 = (int)Session[REQUEST_KEY_TICKET];
                }
                else
                {
                    ticket6 = manager.GetTicketForDatastoreFile();
                    Session[REQUEST_KEY_TICKET] = ticket6;
                }
                Session[REQUEST_KEY_STARTINDEX] = 0;
                option = this.UpdateFolderTableItems(maxCount);
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket6);
                break;
            // Filter or sort settings changed. The options are read again from the request and the
            // list reloads from index 0 with the stored ticket.
            case ACTION_UPDATE:
                if (levels != null)
                {
                    for (int j = 0; j < levels.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(levels[j]))
                        {
                            rootDir = rootDir + ((Hashtable)Session["filepathlevels"])[levels[j]];
                        }
                    }
                }
                int ticket7 = 0;
                if (Session[REQUEST_KEY_TICKET] != null)
                {
                    ticket7 = (int)Session[REQUEST_KEY_TICKET];
                }
                else
                {
                    ticket7 = manager.GetTicketForDatastoreFile();
                    Session[REQUEST_KEY_TICKET] = ticket7;
                }
                Session[REQUEST_KEY_STARTINDEX] = 0;
                option = this.UpdateFolderTableItems(maxCount);
                InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket7);
                break;
            // A missing or unknown action adds nothing, so an empty JSON object is written.
            default:
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
	}

    /// <summary>
    /// 初始化页面数据
    /// </summary>
    private void InitPage(Hashtable serializerData, Guid machineId, Guid datastoreId, FileSearchOption option)
    {
        // Sets up the file browser at the datastore root. It stores a new ticket and start index 0
        // in session, which the paging actions later read. It adds the empty breadcrumb, the four
        // filter and sort menus and the first page of files. It also echoes three request values
        // back to the page.
        if (serializerData != null)
        {
            IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            int ticket = manager.GetTicketForDatastoreFile();
            string rootDir = "";
            Session[REQUEST_KEY_TICKET] = ticket;
            Session[REQUEST_KEY_STARTINDEX] = 0;
            InitFolderTableLink(serializerData, rootDir);
            // The return values are not used. Each init method adds its menu to serializerData
            // itself.
            initSequenceComboBox(serializerData);
            initSortComboBox(serializerData);
            initSizeunitComboBox(serializerData);
            initBoundaryComboBox(serializerData);
            InitFolderTable(serializerData, machineId, datastoreId, rootDir, option, ticket);
            serializerData.Add("datastoreid", this.Request["datastoreid"]);
            serializerData.Add("nodepathname", this.Request["nodepathname"]);
            serializerData.Add("datastorepageid", this.Request["id"]);
        }
    }
    /// <summary>
    /// 初始化表格
    /// </summary>
    private void InitBaseInformationTable(Hashtable serializerData, Guid datastoreId)
    {
        // When no detail is found, an empty DatastoreDetail is used so the summary table still
        // renders, with blank name, type and capacity rows.
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DatastoreDetail datastoreDetail = manager.QueryDatastoreDetailByDatastoreId(datastoreId);
        if (datastoreDetail == null)
        {
            datastoreDetail = new DatastoreDetail();
        }
        BaseInfoTableModel baseInfoTableModel = new BaseInfoTableModel();
        baseInfoTableModel.SetObject(datastoreDetail);
        TALTANORObjectTableView objectTableView = new TALTANORObjectTableView();
        objectTableView.tableModel = baseInfoTableModel;
        serializerData.Add(HASH_KEY_BASEINFORMATIONTABLE, objectTableView);
    }

    /// <summary>
    /// Label and value rows for the datastore summary. Both branches below produce seven rows:
    /// name, type, VM count, template count, total, used and available space.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        public BaseInfoTableModel()
            : base()
        {
        }

        /// <summary>
        /// Returns an empty array when obj is null or not a DatastoreDetail.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableRow> row = new List<TALTANORTableRow>();
            if (obj != null && obj is DatastoreDetail)
            {
                DatastoreDetail datastoreDetail = obj as DatastoreDetail;

                if (datastoreDetail.Datastore != null)
                {
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_VMFSName, datastoreDetail.Datastore.Name));
                    
                    string type = DatastoreUtility.GetDatastoreTypeToString(datastoreDetail.Datastore.Type);
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Type, type));
                }
                else
                {
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_VMFSName, string.Empty));
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Type, string.Empty));
                }
                row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_VMNumber, datastoreDetail.VMCount.ToString()));
                row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_TemplateNumber, datastoreDetail.NumTemplateCount.ToString()));

                if (datastoreDetail.Datastore != null)
                {
                    // Each value is divided by 1024.0, formatted with two decimals and followed by
                    // the GB text. Example: Size 20480 gives "20.00" and Usage 5120 gives "5.00".
                    // Available is (20480 - 5120) / 1024.0, which gives "15.00".
                    double size = (datastoreDetail.Datastore.Size) / 1024.0;
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_TotalCapacity, size.ToString("F2") + Messages.Text_Unit_GB));

                    double used = (datastoreDetail.Datastore.Usage) / 1024.0;
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_UsedSpace, used.ToString("F2") + Messages.Text_Unit_GB));

                    double available = (datastoreDetail.Datastore.Size - datastoreDetail.Datastore.Usage) / 1024.0;
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_AvailableSpace, available.ToString("F2") + Messages.Text_Unit_GB));
                }
                else
                {
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_TotalCapacity, string.Empty));
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_UsedSpace, string.Empty));
                    row.Add(TALTANORTableRow.CreatTextRow(Messages.Text_Datastore_AvailableSpace, string.Empty));
                }
            }
            return row.ToArray();
        }
    }
    /// <summary>
    /// 创建虚拟机显示表格
    /// </summary>
    private void InitVMTable(Hashtable serializerData, Guid datastoreId)
    {
        // Builds the table of VMs on this datastore. The page size comes from the "pagesize"
        // request value or else from the VMList configuration.
        TALTANORTableView tableView = new TALTANORTableView();

        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        int defaultPageSize = this.GetDefaultPageSize("Virtual", "DatastoreDetail.VMList.PageSizes");

        Guid[] datastoreIds = new Guid[] { datastoreId };
        MachineDetail[] vms = null;

        // The result is keyed by datastore id. vms stays null when the result is null, empty or
        // lacks this datastore, and the model then gets empty arrays.
        Dictionary<Guid, MachineDetail[]> disks = manager.EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(datastoreIds);

        if (disks != null && disks.Count > 0 && disks.ContainsKey(datastoreId))
        {
            vms = disks[datastoreId];
        }

        // Four columns, matching cases 0 to 3 of VMRuningStatusModel.ConvertToCell. Rows are
        // identified by machine id and sorted on column 0, the name cell.
        VMRuningStatusModel vmRuningStatusModel = new VMRuningStatusModel(4);
        vmRuningStatusModel.SetObjects(vms,GetRowsIdentify(vms), GetDisableArray(vms));
        vmRuningStatusModel.Sort(0, true);
        tableView = TALTANORUtility.CreateTALTANORTableView(vmRuningStatusModel,defaultPageSize);
        tableView.tableModel = vmRuningStatusModel;
        serializerData.Add(HASH_KEY_VMPAGESIZE, InitPageSize(defaultPageSize));
        TALTANORUtility.SaveDetailTableView(tableView, HASH_KEY_VMTABLE);
        serializerData.Add(HASH_KEY_VMTABLE, tableView);
    }

    /// <summary>
    /// 为虚拟机表格设置Disable标记
    /// </summary>
    private bool[] GetDisableArray(MachineDetail[] machines)
    {
        // Returns one flag per machine, true when its RunningStatus is On. Example: [On, Off]
        // gives [true, false]. A null array gives an empty array. Each machine's Machine must be
        // non-null.
        bool[] isDisables = new bool[machines != null ? machines.Length : 0];
        if (machines != null)
        {
            for (int i = 0; i < machines.Length; i++)
            {
                if (machines[i].Machine.RunningStatus == RunningStatus.On)
                {
                    isDisables[i] = true;
                }
                else
                {
                    isDisables[i] = false;
                }
            }
        }
        return isDisables;
    }
    /// <summary>
    /// 初始化文件夹表格
    /// </summary>
    private void InitFolderTable(Hashtable serializerData, Guid vmsId, Guid datastoreId, string folderPath, FileSearchOption option, int ticket)
    {
        
        // Lists one page of files in folderPath. How vmsId becomes the server identifier depends
        // on frompage. For "createmachine", vmsId is used directly as the server machine. For
        // "editvm", vmsId is a VM, which is first mapped to its server machine. Any other
        // non-empty frompage uses Guid.Empty. With no frompage, vmsId is looked up directly.
        if (serializerData != null)
        {
            IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as VMManager;

            DatastoreFile[] file = null;
            Manager vmsManger = null;

            if (!string.IsNullOrEmpty(this.Request["frompage"]))
            {
                Guid guid = Guid.Empty;
                switch (this.Request["frompage"])
                {
                    case "createmachine":
                        guid =  manager.GetVMServerManagerByVmsMachineId(vmsId).Identifier;
                        break;
                    case "editvm":
                        MachineDetail vmServermachineDetail = manager.GetVMServerMachineByVMMachineId(vmsId);
                        vmsManger = manager.GetVMServerManagerByVmsMachineId(vmServermachineDetail.Machine.Identifier);
                        guid = vmsManger.Identifier;
                        break;
                    default:
                        break;
                }
                file = manager.EnumerateDatastoreFileByFolderPathWithOption(guid, datastoreId, folderPath, option, ticket);
            }
            else
            {
                vmsManger = manager.GetVMServerManagerByVmsMachineId(vmsId);
                file = manager.EnumerateDatastoreFileByFolderPathWithOption(vmsManger.Identifier, datastoreId, folderPath, option, ticket);
            }

            
            // A new empty table for this request, passed to the model and used by the name cell
            // helper. It is not stored in session here.
            Hashtable ticketFlag = new Hashtable();
            int fileCount = 0;
            // Six columns, matching cases 0 to 5 of DatastoreFileTableModel.ConvertToCell.
            DatastoreFileTableModel fileTableModel = new DatastoreFileTableModel(6, ticketFlag);
            if (file != null)
            {
                if (!string.IsNullOrEmpty(this.Request["frompage"]))
                {
                    // When frompage is set, each row also gets a flag from
                    // GetDataStoreDisableSingleboxFlags, which is true for every entry that is not
                    // a virtual disk.
                    fileTableModel.SetObjects(file, GetRowsIdentify(file), GetDataStoreDisableSingleboxFlags(file));
                }
                else
                {
                    fileTableModel.SetObjects(file, GetRowsIdentify(file));
                }
                fileCount = file.Length;
            }
            // Chooses which paging buttons to disable. A short first page disables both, a full
            // first page disables only previous, and a short later page disables only next.
            // Example with 40 files and Count 20: start 0 disables previous, start 20 disables
            // neither, and start 40 returns 0 files and disables next.
            if (option.Range.Start == 0 && fileCount < option.Range.Count)
            {
                serializerData.Add("disablePreviousPage", true);
                serializerData.Add("disableNextPage", true);
            }
            else if (option.Range.Start == 0 && fileCount >= option.Range.Count)
            {
                serializerData.Add("disablePreviousPage", true);
            }
            else if (option.Range.Start > 0 && fileCount < option.Range.Count)
            {
                serializerData.Add("disableNextPage", true);
            }

            TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(fileTableModel);

            // The page size menu preselects the Count that was just used, so it matches the page
            // on screen.
            serializerData.Add("folderpagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("folderpagesizescombobox", option.Range.Count.ToString(), "Virtual", "DatastoreDetail.FileList.PageSizes"));
            serializerData.Add(HASH_KEY_FOLDERTABLE, tableView);
        }
    }

    /// <summary>
    /// 根据字符串获取对应的类型
    /// </summary>
    private ElementType GetElementTypeByString(string elementtype)
    {
        // Matches the three names case-sensitively. null or any other string gives
        // ElementType.Unknown.
        if (elementtype != null)
        {
            switch (elementtype)
            {
                case "Machine":
                    return ElementType.Machine;
                case "ServerDefinition":
                    return ElementType.ServerDefinition;
                case "ServerGroup":
                    return ElementType.ServerGroup;
                default:
                    break;
            }
        }
        return ElementType.Unknown;
    }

    /// <summary>
    /// Returns one flag per entry: true for everything except VirtualDisk, so only virtual disk
    /// rows stay selectable. The caller checks file for null first.
    /// </summary>
    private bool[] GetDataStoreDisableSingleboxFlags(DatastoreFile[] file)
    {
        List<bool> disableFlags = new List<bool>();
        for (int i = 0; i < file.Length; i++)
        {
            disableFlags.Add(file[i].Type != DatastoreFileType.VirtualDisk);
        }
        return disableFlags.ToArray();
    }

    /// <summary>
    /// 显示面包削示
    /// </summary>
    private TALTANORMenuItem GetRootTALTANORMenuItem(string href)
    {
        // An empty href becomes a script that does nothing, so the root item renders as plain
        // text.
        if(string.IsNullOrEmpty(href))
        {
            href="javascript:return void(0);";
        }

        TALTANORMenuItem item = new TALTANORMenuItem();
        item.name = nodepathName;
        item.action = href;
        return item;
    }

    /// <summary>
    /// Defaults for a first listing: start 0, one page of maxCount, size at or above 0, sorted
    /// ascending by the text of the "Text_Name" resource.
    /// </summary>
    private void InitOptionForShow(int maxCount, FileSearchOption option)
    {
        option.Range.Start = 0;
        option.Range.Count = maxCount;
        option.Size.IsAbove = true;
        option.Size.Size = 0;
        option.Sort.Key = (string)GetGlobalResourceObject("Messages", "Text_Name");
        option.Sort.Order = "asc";

        // With frompage set, only virtual disks are listed. Otherwise all eleven types from
        // GetOptionTypes are included.
        if (!string.IsNullOrEmpty(this.Request["frompage"]))
        {
            option.Types = new DatastoreFileType[]{ DatastoreFileType.VirtualDisk};
        }
        else
        {
            option.Types = GetOptionTypes();
        }
    }
    /// <summary>
    /// 创建一个当前可选择的列数的下拉菜单并初始化
    /// </summary>
    private TALTANORMenu InitPageSize(int defaultPageSize)
    {
        // Page size menu for the VM table, preselecting defaultPageSize.
        string idString = "vmpagesizescombobox";
        TALTANORMenu menu = TALTANORUtility.CreatePageSizeSelectComboBox(idString, defaultPageSize.ToString(), "Virtual", "DatastoreDetail.VMList.PageSizes");
        return menu;
    }
    /// <summary>
    /// The action value of the chosen item comes back as "sequencelistcombox" and becomes Sort.Key
    /// in UpdateFolderTableItems. There are five keys: Name, Type, VirtualDiskType, Size and
    /// LastUpdateTime.
    /// </summary>
    private TALTANORMenu initSequenceComboBox(Hashtable serializerData)
    {
        TALTANORMenu sequenceMenu = new TALTANORMenu();
        sequenceMenu.id = "sequencelistcombox";
        sequenceMenu.name = "sequencelistcombox";
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.name = Messages.Text_Name;
        item1.action = "Name";
        sequenceMenu.Add(item1);

        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.name = Messages.Text_TemplateType;
        item2.action = "Type";
        sequenceMenu.Add(item2);

        TALTANORMenuItem item3 = new TALTANORMenuItem();
        item3.name = Messages.Text_VirtualDiskType;
        item3.action = "VirtualDiskType";
        sequenceMenu.Add(item3);

        TALTANORMenuItem item4 = new TALTANORMenuItem();
        item4.name = Messages.Text_Size;
        item4.action = "Size";
        sequenceMenu.Add(item4);

        TALTANORMenuItem item5 = new TALTANORMenuItem();
        item5.name = Messages.Text_Update_Time;
        item5.action = "LastUpdateTime";
        sequenceMenu.Add(item5);

        serializerData.Add("sequencecombobox", sequenceMenu);
        return sequenceMenu;
    }
    /// <summary>
    /// "asc" or "desc" comes back as "sortlistcombox" and becomes Sort.Order.
    /// </summary>
    private TALTANORMenu initSortComboBox(Hashtable serializerData)
    {
        TALTANORMenu sortMenu = new TALTANORMenu();
        sortMenu.id = "sortlistcombox";
        sortMenu.name = "sortlistcombox";
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.name = Messages.Text_AscendingOrder;
        item1.action = "asc";
        sortMenu.Add(item1);
        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.name = Messages.Text_DescendingOrder;
        item2.action = "desc";
        sortMenu.Add(item2);
        serializerData.Add("sortcombobox", sortMenu);
        return sortMenu;
    }
    /// <summary>
    /// KB is preselected. The four action values match the unit cases in UpdateFolderTableItems.
    /// </summary>
    private TALTANORMenu initSizeunitComboBox(Hashtable serializerData)
    {
        TALTANORMenu sizeunitMenu = new TALTANORMenu();
        sizeunitMenu.id = "sizeUnitlistcombox";
        sizeunitMenu.name = "sizeUnitlistcombox";
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.name = Messages.Text_Unit_B;
        item1.action = "B";
        sizeunitMenu.Add(item1);
        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.name = Messages.Text_Unit_KB;
        item2.action = "KB";
        item2.selected = true;
        sizeunitMenu.Add(item2);
        TALTANORMenuItem item3 = new TALTANORMenuItem();
        item3.name = Messages.Text_Unit_MB;
        item3.action = "MB";
        sizeunitMenu.Add(item3);
        TALTANORMenuItem item4 = new TALTANORMenuItem();
        item4.name = Messages.Text_Unit_GB;
        item4.action = "GB";
        sizeunitMenu.Add(item4);
        serializerData.Add("sizeUnitcombobox", sizeunitMenu);
        return sizeunitMenu;
    }
    /// <summary>
    /// UpdateFolderTableItems reads the choice under "boundarydlistcombobox". Any value other than
    /// "above" there means below.
    /// </summary>
    private TALTANORMenu initBoundaryComboBox(Hashtable serializerData)
    {
        TALTANORMenu sizeunitMenu = new TALTANORMenu();
        sizeunitMenu.id = "boundarydlistcombobox";
        sizeunitMenu.name = "boundarydlistcombox";
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.name = Messages.Text_Above;
        item1.action = "above";
        sizeunitMenu.Add(item1);
        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.name = Messages.Text_Below;
        item2.action = "below";
        sizeunitMenu.Add(item2);
        serializerData.Add("boundarydcombobox", sizeunitMenu);
        return sizeunitMenu;
    }

    /// <summary>
    /// Builds a new option from the current request values, always starting at index 0. Paging
    /// callers set Start afterwards. Folders are always included.
    /// </summary>
    private FileSearchOption UpdateFolderTableItems(int maxCount)
    {
        FileSearchOption updateoption = new FileSearchOption();
        updateoption.Range = new FileSearchOptionRange();
        updateoption.Size = new FileSearchOptionSize();
        updateoption.Sort = new FileSearchOptionSort();
        updateoption.Range.Start = 0;
        updateoption.Range.Count = maxCount;

        List<DatastoreFileType> typeList = new List<DatastoreFileType>();
        typeList.Add(DatastoreFileType.Folder);

        // "type_other" adds the eight non-disk, non-ISO types together.
        if (!string.IsNullOrEmpty(this.Request["type_other"]))
        {
            typeList.Add(DatastoreFileType.File);
            typeList.Add(DatastoreFileType.FloppyImage);
            typeList.Add(DatastoreFileType.TemplateConfig);
            typeList.Add(DatastoreFileType.Unknown);
            typeList.Add(DatastoreFileType.VmConfig);
            typeList.Add(DatastoreFileType.VmLog);
            typeList.Add(DatastoreFileType.VmNvram);
            typeList.Add(DatastoreFileType.VmSnapshot);
        }
        // Enum.Parse turns the posted text into a DatastoreFileType. It throws ArgumentException
        // if the text names no member.
        if (!string.IsNullOrEmpty(this.Request["type_virtualdisk"]))
        {
            typeList.Add((DatastoreFileType)Enum.Parse(typeof(DatastoreFileType), this.Request["type_virtualdisk"]));
        }
        if (!string.IsNullOrEmpty(this.Request["type_iso"]))
        {
            typeList.Add((DatastoreFileType)Enum.Parse(typeof(DatastoreFileType), Request["type_iso"]));
        }
        // With frompage set, VirtualDisk is added even if "type_virtualdisk" already added it, so
        // the list can hold it twice.
        if (!string.IsNullOrEmpty(this.Request["frompage"]))
        {
            typeList.Add(DatastoreFileType.VirtualDisk);
        }

        updateoption.Types = typeList.ToArray();

		// long.TryParse sets filesize to 0 when parsing fails. An unknown or missing unit leaves
		// Size unset. Example: 5 with "MB" gives 5 × 1024 × 1024 = 5242880.
		if (!string.IsNullOrEmpty(this.Request["filesize"]))
		{
			string sizeSelect = this.Request["sizeUnitlistcombox"];
			long filesize = 0;
			long.TryParse(this.Request["filesize"], out filesize);
			switch (sizeSelect)
			{
				case "B":
					updateoption.Size.Size = filesize;
					break;
				case "KB":
					updateoption.Size.Size = filesize * 1024;
					break;
				case "MB":
					updateoption.Size.Size = filesize * 1024 * 1024;
					break;
				case "GB":
					updateoption.Size.Size = filesize * 1024 * 1024 * 1024;
					break;
				default:
					break;
			}
		}

		// Only the exact value "above" sets IsAbove. A missing value gives false.
		if (this.Request["boundarydlistcombobox"] == "above")
		{
			updateoption.Size.IsAbove = true;
		}
		else
		{
			updateoption.Size.IsAbove = false;
		}
        // Order and key are taken from the request as they are and are null when the values were
        // not posted.
        updateoption.Sort.Order = this.Request["sortlistcombox"];
        updateoption.Sort.Key = this.Request["sequencelistcombox"];
        return updateoption;
    }

    /// <summary>
    /// Builds the breadcrumb. A non-empty path gives a root item that calls clinkRootLink, then one
    /// item per level prefix, labelled with that level's path piece from filepathlevels. This needs
    /// filepathlevels in session. An empty path gives only the root item, whose link does nothing.
    /// </summary>
    private void InitFolderTableLink(Hashtable serializerData, string path)
    {
        TALTANORMenu folderlink = new TALTANORMenu();
        folderlink.id = REQUEST_KEY_FOLDERLINK;
        folderlink.name = REQUEST_KEY_FOLDERLINK;
        if (!string.IsNullOrEmpty(path))
        {
            string href = "javascript:clinkRootLink();";
            folderlink.Add(GetRootTALTANORMenuItem(href));
            Dictionary<string, string> linkPath = GetLinkPath(path);
            Hashtable sessionPath = (Hashtable)Session["filepathlevels"];
            foreach (KeyValuePair<string, string> kv in linkPath)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = (string)sessionPath[kv.Value];
                item.tooltip = kv.Key;
                item.action = "javascript:clickNodePathFolder('" + HttpUtility.JavaScriptStringEncode(kv.Key).Replace("%", "\\u0025") + "');";
                folderlink.Add(item);
            }
        }
        else
        {
            folderlink.Add(GetRootTALTANORMenuItem(string.Empty));
        }
        serializerData.Add(REQUEST_KEY_FOLDERLINK, folderlink);
    }

    /// <summary>
    /// Maps each cumulative prefix to its last level key. Example: "a|b|c" gives {"a":"a",
    /// "a|b":"b", "a|b|c":"c"}. Empty entries are skipped, so "a||b" gives the prefix "a|b". The
    /// ContainsKey check avoids the exception Add throws on a duplicate key.
    /// </summary>
    private Dictionary<string, string> GetLinkPath(string path)
    {
        Dictionary<string, string> linkDictionary = new Dictionary<string, string>();

        string[] idPaths = path.Split('|');

        string idPath = string.Empty;
        foreach (string p in idPaths)
        {
            if (!string.IsNullOrEmpty(p))
            {
                idPath = idPath + p + "|";
                if (!linkDictionary.ContainsKey(idPath.Substring(0, idPath.Length - 1)))
                {
                    linkDictionary.Add(idPath.Substring(0, idPath.Length - 1), p);
                }
            }
        }
        return linkDictionary;
    }

    /// <summary>
    /// Uses the "pagesize" request value when it parses as an int, otherwise the configured default
    /// for model and path. int.TryParse does not throw, so the catch is never reached for bad
    /// input.
    /// </summary>
    private int GetDefaultPageSize(string model, string path)
    {
        int defaultPageSize = 20;
        try
        {
            string sizeString = this.Request["pagesize"];
            int size;
            if (int.TryParse(sizeString, out size))
            {
                defaultPageSize = size;
                return defaultPageSize;
            }
        }
        catch
        {
        }
        defaultPageSize = TALTANORUtility.GetDefaultPageSize(model, path);
        return defaultPageSize;
    }
    /// <summary>
    /// Gives each file a new random GUID, so row ids differ on every request. ActionDeleteFile
    /// therefore identifies files by name and type, not by row id.
    /// </summary>
    private string[] GetRowsIdentify(DatastoreFile[] file)
    {
        List<string> identify = new List<string>();
        if (file != null)
        {
            foreach (DatastoreFile mc in file)
            {
                identify.Add(TALTANORUtility.GuidToString(Guid.NewGuid()));
            }
        }
        return identify.ToArray();
    }
    /// <summary>
    /// Machine identifiers serve as row ids. These stable ids are what the page posts back as
    /// "vmid" for deletion.
    /// </summary>
    private string[] GetRowsIdentify(MachineDetail[] machines)
    {
        List<string> identify = new List<string>();
        if (machines != null)
        {
            foreach (MachineDetail mc in machines)
            {
                identify.Add(TALTANORUtility.GuidToString(mc.Machine.Identifier));
            }
        }
        return identify.ToArray();
    }
    private void ActionDeleteVM(Guid[] vmId)
    {
        // Only runs with at least one id. bool.Parse needs "deletedisk" to be "true" or "false" in
        // any letter case, and throws otherwise, including when the value is missing.
        if (vmId != null && vmId.Length > 0)
        {
            bool deleteDisk = bool.Parse(this.Request["deletedisk"]);
            IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            manager.DeleteVirtualMachine(vmId, deleteDisk);
        }
    }

    private void ActionDeleteFile(Guid vmsId, Guid datastoreId, string folderPath)
    {
        // Each '+' is turned into "%2b" before splitting, so UrlDecode below keeps it as a literal
        // plus instead of a space. This needs "folderid" to be present.
        string[] folderids = TALTANORUtility.StringSplit(this.Request["folderid"].Replace("+", "%2b"));

        List<DatastoreFile> delFileList = new List<DatastoreFile>();
        if (folderids != null)
        {
            for (int i = 0; i < folderids.Length; i++)
            {
                folderids[i] = System.Web.HttpUtility.UrlDecode(folderids[i]);
                // Each entry is "name|type". Example: "disk1.vmdk|VirtualDisk" gives Name
                // "disk1.vmdk" and Type VirtualDisk. The type text must name a DatastoreFileType
                // member.
                string[] idtype = folderids[i].Split('|');
                DatastoreFile df = new DatastoreFile();
                df.Name = idtype[0];
                df.Type = (DatastoreFileType)Enum.Parse(typeof(DatastoreFileType), idtype[1]);
                delFileList.Add(df);
            }
        }
        // The files are deleted from folderPath on the server resolved from vmsId.
        VMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as VMManager;
        Manager vmsManger = manager.GetVMServerManagerByVmsMachineId(vmsId);
        manager.DeleteDatastoreFile(vmsManger.Identifier, datastoreId, folderPath, delFileList.ToArray());
    }

    /// <summary>
    /// 获取文件查询范围
    /// </summary>
    private DatastoreFileType[] GetOptionTypes()
    {
        // All eleven file types, used for the unfiltered first listing.
        return new List<DatastoreFileType>() { 
        DatastoreFileType.Folder, DatastoreFileType.IsoImage,DatastoreFileType.VirtualDisk,
        DatastoreFileType.File, DatastoreFileType.FloppyImage,
        DatastoreFileType.TemplateConfig,DatastoreFileType.Unknown,DatastoreFileType.VmConfig,
        DatastoreFileType.VmLog,DatastoreFileType.VmNvram,DatastoreFileType.VmSnapshot}.ToArray();
    }

    #region vm 表格
    /// <summary>
    /// Turns each MachineDetail into one cell per column. The column count comes from the
    /// constructor, and InitVMTable passes 4.
    /// </summary>
    private class VMRuningStatusModel : TALTANORTableModel
    {
        public VMRuningStatusModel(int columnCount)
            : base(columnCount)
        {

        }

        /// <summary>
        /// Column 0 is the name cell, 1 the running status, 2 the power status cell, and 3 the path
        /// with a tooltip. Objects that are not MachineDetail, and columns outside 0 to 3, get an
        /// empty cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            if (obj is MachineDetail)
            {
                MachineDetail machineDetail = obj as MachineDetail;
                switch (column)
                {
                    case 0:
                        cell = MachineUtility.CreateMachineNameImageTextCell(machineDetail.Machine);
                        break;
                    case 1:
                        string onStatus = MachineUtility.GetRunningStatusOfMachine(RunningStatus.On);
                        string powerStatus = MachineUtility.GetRunningStatusOfMachine(machineDetail.Machine.RunningStatus);
                        // The status texts are compared rather than the enum values. Only a
                        // machine whose text equals the On text gets the status image. The text is
                        // the sort value either way.
                        if (powerStatus.Equals(onStatus))
                        {
                            cell = TALTANORTableCell.CreateImageTextCell(powerStatus, MachineUtility.GetRunningStatusOfMachineImg(machineDetail.Machine), powerStatus);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(powerStatus);
                        }
                        cell.SetSortValue(powerStatus);

                        break;

                    case 2:
                        cell = MachineUtility.CreateMachinePowerStatusCell(machineDetail.Machine);
                        break;

                    case 3:
                        cell = TALTANORTableCell.CreateTextCell(machineDetail.Machine.Path);
                        cell.title = machineDetail.Machine.Path;
                        cell.SetSortValue(machineDetail.Machine.Path);
                        break;

                    default:
                        break;
                }
            }
            return cell;
        }
    }
    #endregion
    #region folder form

    /// <summary>
    /// Turns each DatastoreFile into six cells. fileTableFlag is the table passed in by
    /// InitFolderTable and is handed to the name cell helper.
    /// </summary>
    private class DatastoreFileTableModel : TALTANORTableModel
    {
        string type = string.Empty;
        Hashtable fileTableFlag = new Hashtable();
        public DatastoreFileTableModel(int columnCount, Hashtable fileTable)
            : base(columnCount)
        {
            fileTableFlag = fileTable;
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell tableCell = new TALTANORTableCell();
            if (obj is DatastoreFile)
            {
                DatastoreFile datastoreFile = obj as DatastoreFile;

                switch (column)
                {
                    case 0:
                        tableCell = DatastoreUtility.GetDatastoreNameTableCell(datastoreFile, fileTableFlag);
                        break;
                    case 1:
                        // 2011/3/10 FT1.0 CT_NO293_331 Start
                        string str = DatastoreUtility.ConvertDatastoreFileTypeToString(datastoreFile.Type);
                        // 2011/3/10 FT1.0 CT_NO293_331 End
                        tableCell = TALTANORTableCell.CreateTextCell(str);
                        // The visible text is the converted type string, while displayValue holds
                        // the enum member name.
                        tableCell.displayValue = datastoreFile.Type.ToString();
                        break;
                    case 2:
                        string diskstatustype = MachineUtility.GetDiskTypeText(datastoreFile.VirtualDiskType);
                        tableCell = TALTANORTableCell.CreateTextCell(diskstatustype);
                        break;
                    case 3:
                        // Folders show the "none" symbol and get no size values.
                        if (datastoreFile.Type == DatastoreFileType.Folder)
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                            break;
                        }

                        string fileSize = TALTANORUtility.ChangeUnit(datastoreFile.Size);
                        tableCell = TALTANORTableCell.CreateNumberCell(fileSize);
                        long f_size = datastoreFile.Size;
                        string displayFileSize = string.Empty;
                        // ChangeUnit supplies the visible size text, and displayValue holds Size
                        // divided by 1,048,576 using integer division. Example: 3145728 gives "3"
                        // and 1500000 gives "1". Values below 1048576 give "0".
                        if (f_size >= 1048576)
                        {
                            displayFileSize = (f_size / 1048576).ToString();
                        }
                        else
                        {
                            displayFileSize = "0";
                        }
                        tableCell.displayValue = displayFileSize;
                        break;
                    case 4:
                        tableCell = TALTANORTableCell.CreateDateTimeCell(datastoreFile.LastUpdateTime);
                        break;
                    case 5:
                        // 2011/3/10 FT1.0 CT_NO293_331 Start
                        tableCell = TALTANORTableCell.CreateTextCell(MachineProfileUtility.IsDiskIndependent(datastoreFile.VirtualDiskType).ToString());
                        // 2011/3/10 FT1.0 CT_NO293_331 End
                        break;
                    default:

                        break;
                }
            }
            return tableCell;
        }
    }
#endregion
}
