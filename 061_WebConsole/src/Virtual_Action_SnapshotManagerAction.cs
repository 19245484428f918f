/*
 * Serves the snapshot manager for one virtual machine as a JSON response, reading the machine id
 * from the "id" request parameter. An "action" of "show" builds the whole page: a node path or
 * echoed return values, a basic-info table, a page-size combo box and the snapshot list. Any other
 * action value first runs a revert, delete or delete-all through the VM manager and then returns
 * only the refreshed list. All results go into one Hashtable under the keys the client reads,
 * which is serialized once at the end of Page_Load. The snapshot list uses URL-encoded snapshot
 * names as row ids, which the revert and delete actions decode again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;

using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Web.Util;
using Resources;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;



/// <summary>
///  initial snapshot page
/// </summary>
public partial class Virtual_Action_SnapshotManagerAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Virtual_Action_SnapshotManagerAction).Name);

    /// <summary>
    /// A missing action parameter gives null, which takes the else branch and returns the current
    /// list without changing any snapshot. The Hashtable is written only after the chosen path
    /// finishes, so an exception inside it means this JSON is never written.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        Hashtable responseData = new Hashtable();
        if ("show".Equals(action))
        {
            InitSnapshotManagerPage(responseData);
        }
        else
        {
            InitSnapshotListAfterDoAction(responseData, action);
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(responseData));
    }

    /// <summary>
    /// Each helper adds its own keys to the Hashtable. Hashtable.Add throws on a duplicate key, so
    /// no two helpers may add the same key. The snapshot list is built with a null action, so
    /// showing the page never changes snapshots.
    /// </summary>
    private void InitSnapshotManagerPage(Hashtable responseData)
    {
        // The flag is set only when nodePathFlag is exactly the string "false". The caller's
        // nodePathFlag, returnId and isontree values are then echoed back instead of a node path
        // menu. The same test in BaseInfoTableModel drops the resource path row and turns links
        // into plain text.
        bool isFromNodePath = "false".Equals(Request["nodePathFlag"]);
        if (isFromNodePath)
        {
            responseData.Add("nodePathFlag", Request["nodePathFlag"]);
            responseData.Add("returnId",Request["returnId"]);
            responseData.Add("isontree", Request["isontree"]);
        }
        else
        {
            InitPageNodePath(responseData);
        }
        InitBasicInfoTable(responseData);
        InitPageSizeComboBox(responseData);
        InitSnapshotList(responseData);
    }

    /// <summary>
    /// Looks up the machine detail and its per-view path strings with the same parsed id, so the
    /// table model can show path text without further lookups.
    /// </summary>
    private void InitBasicInfoTable(Hashtable responseData)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        MachineDetail model = machineManager.GetMachineDetailByMachineId(id);
        Dictionary<ViewType, string> fullPath = machineManager.GetMachineViewPath(id);
        responseData.Add("baseinfo", InitBasicInfoTable(model, fullPath));
    }

    private TALTANORObjectTableView InitBasicInfoTable(MachineDetail machine, Dictionary<ViewType, string> fullPath)
    {
        BaseInfoTableModel tableModel = new BaseInfoTableModel(this, fullPath);
        tableModel.SetObject(machine);
        return new TALTANORObjectTableView()
        {
            tableModel = tableModel
        };
    }

    /// <summary>
    /// Turns one MachineDetail into the rows of the basic-info table. It reads the request through
    /// the stored page, so its nodePathFlag test matches the one in InitSnapshotManagerPage.
    /// </summary>
    class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        Dictionary<ViewType, string> fullPath = new Dictionary<ViewType, string>();
        public BaseInfoTableModel(TALTANORPage page, Dictionary<ViewType, string> fullPath)
        {
            this.fullPath = fullPath;
            this.page = page;
        }
        /// <summary>
        /// Returns null when the object is not a MachineDetail or carries no Machine, so only a
        /// complete detail yields rows.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is MachineDetail)
            {
                MachineDetail detail = obj as MachineDetail;
                Machine machine = detail.Machine;
                if (machine != null)
                {
                    List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
                    TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(Messages.Text_VMName);
                    nameCell.width = "30%";
                    cells.Add(nameCell);
                    TALTANORTableCell nameTextCell = TALTANORTableCell.CreateTextCell(machine.Name);
                    nameTextCell.width = "70%";
                    cells.Add(nameTextCell);
                    TALTANORTableRow nameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell viewPathCell = TALTANORTableCell.CreateTextCell(Messages.Text_Resource_Path);
                    cells.Add(viewPathCell);
                    TALTANORTableCell viewPathTextCell = null;
                    // An empty identifier gets an empty text cell instead of a perspective link. A
                    // known identifier whose ResourceView entry is missing still gets a link, but
                    // with empty text.
                    if (machine.Identifier != Guid.Empty)
                    {
                        string resourceViewFullPath = "";
                        if (fullPath.ContainsKey(ViewType.ResourceView))
                        {
                            resourceViewFullPath = fullPath[ViewType.ResourceView];
                        }
                        viewPathTextCell = TALTANORTableCell.CreateLinkCell(resourceViewFullPath, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier));
                    }
                    else
                    {
                        viewPathTextCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(viewPathTextCell);
                    TALTANORTableRow viewPathRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell serviceNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_HostName);
                    serviceNameCell.width = "30%";
                    cells.Add(serviceNameCell);
                    IVMManager vmManage = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                    // The server definition is used both for the host-name link and, on the
                    // node-path branch, for the owner group lookup.
                    ServerDefinition definition = vmManage.GetServerDefinitionByMachineId(machine.Identifier);
                    TALTANORTableCell hostNameTextCell = null;
                    if (detail != null && !string.IsNullOrEmpty(detail.HostName))
                    {
                        // With the node-path flag the host name is plain text; otherwise it links
                        // to the href built from the detail and the server definition.
                        if ("false".Equals(page.Request["nodePathFlag"]))
                        {
                            hostNameTextCell = TALTANORTableCell.CreateTextCell(detail.HostName);
                        }
                        else
                        {
                            hostNameTextCell = TALTANORTableCell.CreateLinkCell(detail.HostName, MachineUtility.GetHosNametLinkHref(detail, definition));
                        }

                    }
                    else
                    {
                        hostNameTextCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    hostNameTextCell.width = "70%";
                    cells.Add(hostNameTextCell);
                    TALTANORTableRow serviceNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    bool isFromNodePath = "false".Equals(page.Request["nodePathFlag"]);

                    TALTANORTableCell runningGroupCell = TALTANORTableCell.CreateTextCell(Messages.Text_RunningGroup);
                    cells.Add(runningGroupCell);
                    string operatingViewFullPath = "";
                    // On the node-path branch the group name comes from the group manager using
                    // the definition's OwnerGroupId, and a missing group gives empty text.
                    // Otherwise the name is the GroupView entry of the path map, if one is
                    // present.
                    if (isFromNodePath)
                    {
                        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                        ServerGroup grop = groupManager.QueryGroupById(definition.OwnerGroupId);
                        operatingViewFullPath = grop == null ? string.Empty : grop.Name;
                    }
                    else if (fullPath.ContainsKey(ViewType.GroupView))
                    {
                        operatingViewFullPath = fullPath[ViewType.GroupView];
                    }
                    TALTANORTableCell runningGroupTextCell = null;
                    // A cell is filled only when there is a name and the detail's own OwnerGroupId
                    // is not empty. For example, a machine with no owner group shows an empty cell
                    // even if a path string was found.
                    if (!string.IsNullOrEmpty(operatingViewFullPath) && detail != null && detail.OwnerGroupId != Guid.Empty)
                    {
                        if (isFromNodePath)
                        {
                            runningGroupTextCell = TALTANORTableCell.CreateTextCell(operatingViewFullPath);
                        }
                        else
                        {
                            runningGroupTextCell = TALTANORTableCell.CreateLinkCell(operatingViewFullPath, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", detail.OwnerGroupId, detail.OwnerGroupId));
                        }
                    }
                    else
                    {
                        runningGroupTextCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(runningGroupTextCell);
                    TALTANORTableRow runningGroupRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell powerStatus = TALTANORTableCell.CreateTextCell(Messages.Text_PowerStatus);
                    cells.Add(powerStatus);
                    TALTANORTableCell powerStatusText = TALTANORTableCell.CreateTextCell(MachineUtility.GetPowerStatusOfMachineDetail(machine));
                    cells.Add(powerStatusText);
                    TALTANORTableRow powerStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell runningStatus = TALTANORTableCell.CreateTextCell(Messages.Text_RunningStatus);
                    cells.Add(runningStatus);
                    TALTANORTableCell runningStatusText = TALTANORTableCell.CreateTextCell(MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus));
                    cells.Add(runningStatusText);
                    TALTANORTableRow runningStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
                    rows.Add(nameRow);
                    // The resource path row is left out under the node-path flag, so the table
                    // then has five rows instead of six.
                    if (!isFromNodePath)
                    {
                        rows.Add(viewPathRow);
                    }
                    rows.Add(serviceNameRow);
                    rows.Add(runningGroupRow);
                    rows.Add(powerStatusRow);
                    rows.Add(runningStatusRow);

                    return rows.ToArray();
                }
            }
            return null;
        }
    }
    private void InitPageNodePath(Hashtable responseData)
    {
        // Builds the breadcrumb menu for the machine id from the raw id string and the snapshot
        // manager menu text.
        TALTANORMenu nodepath = TALTANORUtility.GetNodepath(Request["id"], Messages.MenuItem_SnapshotManager, null);

        responseData.Add("nodepath", nodepath);
    }

    private void InitPageSizeComboBox(Hashtable responseData)
    {
        // The combo box name and the "Virtual"/"SnapshotManager.PageSizes" keys must match those
        // that CreateSnapshotTable passes to GetCurrentPageSize. Otherwise the size shown as
        // selected and the size actually applied can differ.
        TALTANORMenu snapshotpagesizescombobox = TALTANORUtility.CreatePageSizeSelectComboBox(
            "snapshotpagesizes", Request["snapshotpagesizes"],
            "Virtual", "SnapshotManager.PageSizes");

        responseData.Add("snapshotpagesizescombobox", snapshotpagesizescombobox);
    }

    private void InitSnapshotList(Hashtable responseData)
    {
        InitSnapshotListAfterDoAction(responseData, null);
    }

    /// <summary>
    /// Runs the requested action before enumerating, so the returned list already reflects a revert
    /// or deletion. An action other than the three known ones changes nothing and just returns the
    /// list.
    /// </summary>
    private void InitSnapshotListAfterDoAction(Hashtable responseData, string action)
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);

        if (null != action)
        {
            switch (action)
            {
                case "revert":
                    // Snapshot names arrive URL-encoded because the table uses
                    // HttpUtility.UrlEncode of each name as its row id.
                    string snapshotNameRevert = HttpUtility.UrlDecode(Request["snapshotname"]);
                    vmManager.RevertSnapshot(machineId, snapshotNameRevert);
                    break;
                case "delete":
                    // The parameter is split before decoding, and each piece is decoded into a
                    // parallel array of the same length, so the manager receives the plain names.
                    string[] snapshotNames = TALTANORUtility.StringSplit(Request["snapshotname"]);

                    string[] snapshotNamesDecode = new string[snapshotNames.Length];

                    for (int i = 0; i < snapshotNames.Length; i++)
                    {
                        snapshotNamesDecode[i] = HttpUtility.UrlDecode(snapshotNames[i]);
                    }

                    vmManager.DeleteSnapshot(machineId, snapshotNamesDecode);
                    break;
                case "deleteall":
                    vmManager.DeleteAllSnapshot(machineId);
                    break;
            }
        }

        Snapshot[] snapshotCollection = vmManager.EnumerateSnapshotByMachineId(machineId);

        TALTANORTableView snapshotList = CreateSnapshotTable(snapshotCollection);

        responseData.Add("snapshotlist", snapshotList);

        // Besides going into the response, the same table view is saved under "snapshotlisttable".
        TALTANORUtility.SaveDetailTableView(snapshotList, "snapshotlisttable");
    }
    /// <summary>
    /// A null snapshot array gives an empty table view with no model or paging. The model has five
    /// columns to match cases 0 to 4 of ConvertToCell. Rows are sorted by column 2, whose sort
    /// value is the creation time in ticks.
    /// </summary>
    private TALTANORTableView CreateSnapshotTable(Snapshot[] snapshotCollection)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        if (snapshotCollection != null)
        {
            SnapshotInfoTabelModel model = new SnapshotInfoTabelModel(5);
            SnapshotTableInfo[] snapshotTableInfoCollection = CreateSnapshotListTableInfo(snapshotCollection);
            // Row objects and row ids are passed as two arrays built from the same snapshot order,
            // so index i in each belongs to the same snapshot.
            model.SetObjects(snapshotTableInfoCollection, GetRowIds(snapshotCollection));
            model.Sort(2, false);
            int pageSize = TALTANORUtility.GetCurrentPageSize(Request["snapshotpagesizes"], "Virtual", "SnapshotManager.PageSizes");
            tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);
        }
        return tableView;
    }

    private SnapshotTableInfo[] CreateSnapshotListTableInfo(Snapshot[] snapshotCollection)
    {
        SnapshotTableInfo[] snapshotTableInfoCollection = new SnapshotTableInfo[snapshotCollection.Length];
        for (int i = 0; i < snapshotCollection.Length; i++)
        {
            snapshotTableInfoCollection[i] = new SnapshotTableInfo();
            snapshotTableInfoCollection[i].Snapshot = snapshotCollection[i];
            // RowFlagValue is the snapshot's index in the array from the manager, set before
            // sorting. For example, the third snapshot enumerated gets 2 wherever the sort places
            // it, and that number is what its edit button passes.
            snapshotTableInfoCollection[i].RowFlagValue = i;
        }
        return snapshotTableInfoCollection;
    }

    private string[] GetRowIds(Snapshot[] snapshotCollection)
    {
        List<string> rowIdCollection = new List<string>();
        foreach (Snapshot snapshot in snapshotCollection)
        {
            string rowId = HttpUtility.UrlEncode(snapshot.Name);
            rowIdCollection.Add(rowId);
        }
        return rowIdCollection.ToArray();
    }

    /// <summary>
    /// Pairs a snapshot with its pre-sort index, which is the only per-row value the property
    /// column needs.
    /// </summary>
    private class SnapshotTableInfo
    {
        private int rowFlagValue;

        public int RowFlagValue
        {
            get { return rowFlagValue; }
            set { rowFlagValue = value; }
        }

        private Snapshot snapshot;

        public Snapshot Snapshot
        {
            get { return snapshot; }
            set { snapshot = value; }
        }
    }

    private class SnapshotInfoTabelModel : TALTANORTableModel
    {
        public SnapshotInfoTabelModel(int columnCount)
            : base(columnCount)
        { }

        /// <summary>
        /// Treats obj as a SnapshotTableInfo. A column outside 0 to 4 returns a null cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            SnapshotTableInfo snapShotTableInfo = obj as SnapshotTableInfo;
            Snapshot snapshot = snapShotTableInfo.Snapshot;
            TALTANORTableCell cell = null;
            switch (column)
            {
                // A snapshot that is not current keeps an empty text cell, while the current one
                // gets the current-snapshot image. The centering style and the sort value are then
                // set on whichever cell remains.
                case 0:
                    cell = TALTANORTableCell.CreateTextCell("");
                    if (snapshot.Current)
                    {
                        cell = TALTANORTableCell.CreateImageCell(Images.Img_Snapshot_Current, Messages.Text_Current);
                    }
                    cell.css = "center";
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(snapshot.Name);
                    cell.title = snapshot.Name;
                    cell.SetSortValue(snapshot.Name);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateDateTimeCell(snapshot.CreateTime);
                    cell.SetSortValue(snapshot.CreateTime.Ticks);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(snapshot.Path);
                    cell.title = snapshot.Path;
                    cell.SetSortValue(snapshot.Path);
                    break;
                //Properites
                case 4:
                    cell = CreatePropertyCell(snapShotTableInfo.RowFlagValue);
                    break;
            }
            return cell;
        }

        /// <summary>
        /// Builds the edit button cell, whose click calls openSnapshotEditPage with the row's
        /// index; for index 2 the handler is javascript:openSnapshotEditPage('2');. No sort value
        /// is set for this column.
        /// </summary>
        private TALTANORTableCell CreatePropertyCell(int rowFlagValue)
        {
            TALTANORTableCell cell = new TALTANORTableCell()
            {
                type = "image",
                onclick = String.Format("javascript:openSnapshotEditPage('{0}');", rowFlagValue),
                src = Images.Img_Property,
                alt = Messages.Button_Edit
            };
            return cell;
        }
    }
}
