/*
 * Serves JSON requests for a storage pool detail page. Page_Load reads a pool id and an action
 * name from the request, loads the pool and its disk array through the storage manager, and
 * collects table views and plain values into a Hashtable that is serialized to JSON and written to
 * the response. Most actions then fall through to a shared tail that rebuilds the managed
 * disk-volume list. The two edit actions write their own JSON and return before that tail. Nested
 * table models turn a StoragePool, DiskArray or DiskVolumeDetail into rows or cells, and
 * CreateDiskVolumeListView attaches a sorter to the volume model before sorting it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;

using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Business;
using WebConsole.Serialize;

using ZenvoNor;
using ZenvoNor.Model;

public partial class Resource_Storage_Action_StoragePoolDetailAction : TALTANORPage
{
    /// <summary>
    /// Dispatches on Request["action"] and emits exactly one JSON object per request. For every
    /// action except the two edit actions, the disk-volume list table is appended after the switch,
    /// so even share, unshare and delete responses carry a refreshed list.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Hashtable.Add throws on a duplicate key, so each branch adds a given key at most once,
        // and the tail's "diskvolumelisttable" key must not be added inside any branch that
        // reaches the tail.
        Hashtable outputHashTable = new Hashtable();

        // The same "id" value is parsed again inside ErrorResetStoragePool rather than passed in.
        Guid poolGuid = TALTANORUtility.StringToGuid(Request["id"]);

        // The manager is looked up by the interface's type name; the as-cast yields null if the
        // returned object is not an IStorageManager.
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        // The pool and its array are loaded before dispatch, so every action, including ones that
        // only touch volumes, pays for these two lookups.
        StoragePool storagePool = storageManager.GetStoragePoolForResource(poolGuid);

        // storageDiskArray feeds the IOPS check in "show" and is handed to both edit branches.
        DiskArray storageDiskArray = storageManager.QueryDiskArray(storagePool.DiskArrayId);

        String action = Request["action"];

        switch (action)
        {
            case "show":
                {
                    // The node path's link target is a script that does nothing, so the current
                    // pool's entry in the path is not navigable.
                    outputHashTable.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], storagePool.Name, "javascript:return void(0);"));
                    outputHashTable.Add("baseinfotable", InitBaseInfoTable(storagePool));
                    outputHashTable.Add("diskarrayinfotable", InitDiskArrayTable(storagePool));
                    // Uses the same "Storage.Detail.PageSizes" key as the tail's
                    // GetCurrentPageSize call, so the combo box and the volume table draw their
                    // sizes from the same list.
                    outputHashTable.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["maxRow"], "Resource", "Storage.Detail.PageSizes"));

                    // Builds the text of a JavaScript object literal with single-quoted values;
                    // each request value and the pool name pass through JavaScriptStringEncode, so
                    // a quote inside a name is escaped rather than closing the string literal.
                    String tableParameter = "parentId:'" + HttpUtility.JavaScriptStringEncode(Request["id"]) + "', poolParentId:'" + HttpUtility.JavaScriptStringEncode(Request["parentId"]) + "',parentName:'" + HttpUtility.JavaScriptStringEncode(storagePool.Name) + "'";
                    outputHashTable.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(poolGuid, ElementType.StoragePool, "storagePool", tableParameter));
                    outputHashTable.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));

                    // The "N" format gives 32 hex digits with no hyphens, the same form used for
                    // row ids and cell ids in the volume table.
                    outputHashTable.Add("diskarrayid", storagePool.DiskArrayId.ToString("N"));
                    outputHashTable.Add("storagepoolname", storagePool.Name);

                    // "iopsflag" is always sent, but "iopsinfotable" is present only when the flag
                    // is true, so the client has to test the flag before reading the table.
                    bool isIOPSspec = StorageUtility.GetIOPSFlag(storageDiskArray);
                    outputHashTable.Add("iopsflag", isIOPSspec);
                    if (isIOPSspec)
                    {
                        outputHashTable.Add("iopsinfotable", InitIOPSInfoTable(storagePool));
                    }
                }
                break;
            case "integratedtopology":
                {
                    // The node path is added only when the request says it came from the topology
                    // view.
                    if (Request["from"] == "topology")
                    {
                        outputHashTable.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], storagePool.Name, "javascript:return void(0);"));
                    }

                    outputHashTable.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(storagePool.Identifier, IntegratedTopologyNodeType.StoragePool));

                    outputHashTable.Add("diskarrayid", storagePool.DiskArrayId.ToString("N"));
                    outputHashTable.Add("storagepoolname", storagePool.Name);
                }
                break;
            case "editdiskvolume":
                {
                    // Returns after the helper writes its own JSON, which skips the shared tail;
                    // without the return a second JSON object would be appended to the response.
                    initDiskVolumeEditPage(storageDiskArray);
                    return;
                }
            case "editdiskvolumetag":
                {
                    // Same early return as the edit-volume branch; UpdateDiskVolumeTag already
                    // writes the refreshed volume list itself.
                    UpdateDiskVolumeTag(storageDiskArray, storagePool);
                    return;
                }
            case "errorreset":
                {
                    // Resets the pool's hardware status and echoes the raw id string back to the
                    // client.
                    ErrorResetStoragePool();
                    outputHashTable.Add("id", Request["id"]);
                }
                break;
            case "share":
                {
                    // The selected volume ids arrive as a single request value that is converted
                    // to a Guid array.
                    Guid[] volumeGuidList = TALTANORUtility.StringToGuidArray(Request["selected"]);
                    StorageUtility.ShareDiskVolume(volumeGuidList);
                }
                break;
            case "unshare":
                {
                    Guid[] volumeGuidList = TALTANORUtility.StringToGuidArray(Request["selected"]);
                    StorageUtility.UnShareDiskVolume(volumeGuidList);
                }
                break;
            case "releasediskvolume":
                {
                    Guid[] diskVolumeIds = TALTANORUtility.StringToGuidArray(Request["selected"]);
                    // Released volumes go back to Discovered. The tail lists only Managed volumes,
                    // so they disappear from the returned list.
                    storageManager.ChangeDiskVolumeManagedStatus(ManagedStatus.Discovered, diskVolumeIds);
                    // The pool is read again after the status change so the base-info table
                    // reflects the release, for example a lower volume count. The tail still
                    // receives the older storagePool, but it queries the volumes afresh.
                    StoragePool newStoragePool = storageManager.GetStoragePoolForResource(poolGuid);
                    outputHashTable.Add("baseinfotable", InitBaseInfoTable(newStoragePool));
                }
                break;
            case "deleteDiskVolume":
                {
                    // This action reads its ids from "diskVolumeIds" instead of "selected". The
                    // case label is matched case-sensitively, so the camel-cased action name must
                    // be sent exactly. An action matching no label falls through to the tail and
                    // returns only the volume list.
                    Guid[] diskVolumeIds = TALTANORUtility.StringToGuidArray(Request["diskVolumeIds"]);
                    storageManager.DeleteDiskVolume(storagePool.DiskArrayId, diskVolumeIds);
                    break;
                }
        }
        // Shared tail, reached by every action that did not return early.
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.Detail.PageSizes");
        TALTANORTableView tableView = CreateDiskVolumeListView(storagePool, currentPageSize);
        outputHashTable.Add("diskvolumelisttable", tableView);
        // The same view object that goes into the response is also passed to SaveDetailTableView
        // under the same key.
        TALTANORUtility.SaveDetailTableView(tableView, "diskvolumelisttable", true);

        // The whole Hashtable is serialized as one JSON object and written directly to the
        // response.
        Response.Write(JsonSerializer.GetInstance().ToJson(outputHashTable));
    }

    /// <summary>
    /// Wraps a BaseInfoTableModel around the pool in an object table view; the model converts the
    /// pool into rows.
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(StoragePool storagePoolDetail)
    {
        BaseInfoTableModel infoTableModel = new BaseInfoTableModel();
        infoTableModel.SetObject(storagePoolDetail);
        return new TALTANORObjectTableView() { tableModel = infoTableModel };
    }

    /// <summary>
    /// Queries the disk array again by the pool's DiskArrayId instead of reusing the array already
    /// loaded in Page_Load.
    /// </summary>
    private TALTANORObjectTableView InitDiskArrayTable(StoragePool storagePool)
    {
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        DiskArray diskArray = storageManager.QueryDiskArray(storagePool.DiskArrayId);
        DiskArrayTableModel infoTableModel = new DiskArrayTableModel();
        infoTableModel.SetObject(diskArray);

        return new TALTANORObjectTableView() { tableModel = infoTableModel };
    }

    /// <summary>
    /// Turns a StoragePool into label/value rows for the base-info table.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {

        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            // If obj is not a StoragePool, the as-cast yields null and the first property access
            // below throws.
            StoragePool poolDetail = obj as StoragePool;
            List<TALTANORTableRow> rowList = new List<TALTANORTableRow>();
            List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();

            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, poolDetail.Name);
            rowList.Add(row);

            TALTANORTableRow row1 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_StoragePoolRaid, poolDetail.RaidType);
            rowList.Add(row1);

            TALTANORTableRow row2 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Type2, poolDetail.DiskStandardType);
            rowList.Add(row2);

            // Sizes are shown through GetOptimizedSizeAndUnits rather than as raw numbers.
            TALTANORTableRow row3 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_LimitSize, StorageUtility.GetOptimizedSizeAndUnits(poolDetail.Size));
            rowList.Add(row3);


            // The allocated percentage is Usage relative to Size via GetRatePercent; the same
            // percentage, formatted with Text_Format_F0, serves as the bar's label and as its last
            // argument, while the description shows the formatted Usage.
            float percent = TALTANORUtility.GetRatePercent(poolDetail.Usage, poolDetail.Size);
            String descriptionText = StorageUtility.GetOptimizedSizeAndUnits(poolDetail.Usage);
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_AllocatedSize);
            cellList.Add(cell);
            TALTANORTableCell cell1 = TALTANORTableCell.CreateProgressCell(string.Format(Resources.Messages.Text_Format_F0, percent), 50, descriptionText, "#00BFFF", string.Format(Resources.Messages.Text_Format_F0, percent));
            cellList.Add(cell1);
            // Composite rows are built from a list of cells rather than from CreatTextRow, because
            // the value cell here is a progress bar, not text.
            TALTANORTableRow row4 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row4);

            TALTANORTableRow row5 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_PhysicsVolume, StorageUtility.GetOptimizedSizeAndUnits(poolDetail.PhysicalSize));
            rowList.Add(row5);


            // The second bar compares ConsumedSize with PhysicalSize, not with Size, so it
            // measures physical consumption rather than allocation.
            percent = TALTANORUtility.GetRatePercent(poolDetail.ConsumedSize, poolDetail.PhysicalSize);
            descriptionText = StorageUtility.GetOptimizedSizeAndUnits(poolDetail.ConsumedSize);
            TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_RealUsage);
            cellList.Add(cell2);

            // This bar comes from StorageUtility.CreateProgressCell with Vector.Positive instead
            // of the fixed-color progress cell used for the allocated row.
            TALTANORTableCell cell3 = StorageUtility.CreateProgressCell(percent, descriptionText, StorageUtility.Vector.Positive);
            cellList.Add(cell3);
            TALTANORTableRow row6 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row6);

            // The volume count is an integer converted to text for a plain text row.
            TALTANORTableRow row7 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DiskVolumeNumber, poolDetail.DiskVolumeCount.ToString());
            rowList.Add(row7);

            TALTANORTableCell cell7 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus);
            cellList.Add(cell7);
            // The hardware status value is rendered through a dedicated status cell rather than as
            // plain text.
            TALTANORTableCell cell8 = TALTANORUtility.CreateHardwareStatusCell(poolDetail.HardwareStatus);
            cellList.Add(cell8);
            TALTANORTableRow row8 = TALTANORUtility.CreateTALTANORTableRow(cellList);
            rowList.Add(row8);

            TALTANORTableRow row9 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Tag, poolDetail.Tag);
            rowList.Add(row9);

            // The list order is the on-screen order: name, RAID, type, limit size, allocated,
            // physical volume, real usage, volume count, hardware status, tag.
            return rowList.ToArray();
        }

    }

    /// <summary>
    /// Turns a DiskArray into the disk-array summary table shown on the "show" page.
    /// </summary>
    private class DiskArrayTableModel : TALTANORObjectTableModel
    {
        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            DiskArray diskArray = obj as DiskArray;
            // The name row is a clickable link that opens the array's own detail view.
            TALTANORTableRow row1 = CreateNameRow(diskArray);
            TALTANORTableRow row2 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_SerialNumber, diskArray.SerialNumber);
            // The connection-status row renders HardwareStatus as text through MachineUtility,
            // while the hardware-status row further down renders the same value as a status cell.
            TALTANORTableRow row4 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_ConnStatus, MachineUtility.GetHardwareStatusOfMachine(diskArray.HardwareStatus));
            TALTANORTableRow row5 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Type2, diskArray.Type);
            TALTANORTableRow row6 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Number, diskArray.Number);

            List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus);
            cellList.Add(cell);
            TALTANORTableCell cell1 = TALTANORUtility.CreateResourceManageStatusCell(diskArray.ManagedSubStatus, diskArray.ManagedStatus);
            cellList.Add(cell1);
            TALTANORTableRow row7 = TALTANORUtility.CreateTALTANORTableRow(cellList);

            TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SummaryStatus);
            cellList.Add(cell2);
            TALTANORTableCell cell3 = TALTANORUtility.CreateSummaryStatusCell(diskArray.SummaryStatus);
            cellList.Add(cell3);
            TALTANORTableRow row8 = TALTANORUtility.CreateTALTANORTableRow(cellList);

            TALTANORTableCell cell4 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus);
            cellList.Add(cell4);
            TALTANORTableCell cell5 = TALTANORUtility.CreateHardwareStatusCell(diskArray.HardwareStatus);
            cellList.Add(cell5);
            TALTANORTableRow row9 = TALTANORUtility.CreateTALTANORTableRow(cellList);

            TALTANORTableCell cell6 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OperationalStatus);
            cellList.Add(cell6);
            TALTANORTableCell cell7 = TALTANORUtility.CreateOperationalStatusCell(diskArray.OperationalStatus);
            cellList.Add(cell7);
            TALTANORTableRow row10 = TALTANORUtility.CreateTALTANORTableRow(cellList);

            // The returned array fixes the row order, and no row3 is created or included.
            return new TALTANORTableRow[] { row1, row2, row4, row5, row6, row7, row8, row9, row10 };
        }

        /// <summary>
        /// Builds a two-cell row: a label and a link whose script calls openDetailView with the
        /// array id in "N" form. Both cells have their width set to null.
        /// </summary>
        private TALTANORTableRow CreateNameRow(DiskArray diskArray)
        {
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
            cell.width = null;
            String onclick = "javascript:openDetailView('" + diskArray.Identifier.ToString("N") + "','',true);";

            TALTANORTableCell cell1 = TALTANORTableCell.CreateLinkCell(diskArray.Name, onclick);
            cell1.width = null;
            TALTANORTableRow row = new TALTANORTableRow(1) { cells = new TALTANORTableCell[] { cell, cell1 } };
            return row;
        }
    }

    /// <summary>
    /// Built only when the "show" action found the array to be IOPS-capable.
    /// </summary>
    private TALTANORObjectTableView InitIOPSInfoTable(StoragePool storagePool)
    {
        IOPSInfoTableModel infoTableModel = new IOPSInfoTableModel();
        infoTableModel.SetObject(storagePool);
        return new TALTANORObjectTableView() { tableModel = infoTableModel };
    }

    /// <summary>
    /// Turns a StoragePool into the IOPS settings rows.
    /// </summary>
    private class IOPSInfoTableModel : TALTANORObjectTableModel
    {
        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            StoragePool poolDetail = obj as StoragePool;

            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsGuid, poolDetail.IOPSGuide.ToString());
            // The two control flags are shown as the localized Enable or Disable text.
            TALTANORTableRow row1 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsLimitControl, poolDetail.LimitEnable ? Resources.Messages.Text_Enable : Resources.Messages.Text_Disable);
            TALTANORTableRow row2 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsReservationControl, poolDetail.ReservationEnable ? Resources.Messages.Text_Enable : Resources.Messages.Text_Disable);
            // A zero total limit or reservation is shown as Symbol_None; for example, TotalLimit 0
            // prints that symbol, while 500 prints "500". The threshold and default values below
            // are printed even when zero.
            TALTANORTableRow row3 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsTotalLimit, poolDetail.TotalLimit != 0 ? poolDetail.TotalLimit.ToString() : Resources.Messages.Symbol_None);
            TALTANORTableRow row4 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsTotalReservation, poolDetail.TotalReservation != 0 ? poolDetail.TotalReservation.ToString() : Resources.Messages.Symbol_None);
            TALTANORTableRow row5 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_ReservationThreshold, poolDetail.ReservationControlThreshold.ToString());
            TALTANORTableRow row6 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsInitalValueLimit, poolDetail.LimitDefault.ToString());
            TALTANORTableRow row7 = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IopsInitalValueReservation, poolDetail.ReservationDefault.ToString());

            return new TALTANORTableRow[] { row, row1, row2, row3, row4, row5, row6, row7};
        }
    }

    /// <summary>
    /// Builds a paged table of disk volumes. columnCount must cover the columns handled in
    /// ConvertToCell (0 to 8), which is why CreateDiskVolumeListView passes 9. parentId decides
    /// whether the name column becomes a link.
    /// </summary>
    public static TALTANORTableView InitDiskVolumeListTable(List<DiskVolumeDetail> diskVolume, int maxRow, int columnCount, String parentId)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        DiskVolumeDetailListTableModel diskVolumeDetailListTableModel = new DiskVolumeDetailListTableModel(columnCount, parentId);

        // The objects and the row ids are parallel arrays, so row i's id belongs to volume i.
        diskVolumeDetailListTableModel.SetObjects(diskVolume.ToArray(), GetDiskVolumeDetailRowId(diskVolume));

        tableView = TALTANORUtility.CreateTALTANORTableView(diskVolumeDetailListTableModel, maxRow);

        return tableView;
    }

    /// <summary>
    /// Returns each volume's Identifier in "N" form, index for index; an empty list gives an empty
    /// array. These ids match the cell.id set on column 0.
    /// </summary>
    private static String[] GetDiskVolumeDetailRowId(List<DiskVolumeDetail> diskVolumeList)
    {
        String[] rowIds = new String[diskVolumeList.Count];

        for (int i = 0; i < diskVolumeList.Count; i++)
        {
            rowIds[i] = diskVolumeList[i].Identifier.ToString("N");
        }

        return rowIds;
    }



    /// <summary>
    /// Cell factory for the volume list; each column index maps to one volume property.
    /// </summary>
    private class DiskVolumeDetailListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// An empty parentId renders the name column as plain image and text; any other value
        /// renders it as a link that carries parentId to the volume detail view.
        /// </summary>
        private String parentId;
        /// <summary>
        /// With this constructor parentId is an empty string, so the name column is never a link.
        /// </summary>
        public DiskVolumeDetailListTableModel(int columnCount)
            : base(columnCount)
        {
            this.parentId = "";
        }

        public DiskVolumeDetailListTableModel(int columnCount, String parentId)
            : base(columnCount)
        {
            this.parentId = parentId;
        }

        /// <summary>
        /// Builds one cell for a volume and a column; a column outside 0 to 8 returns the blank
        /// cell created first.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            DiskVolumeDetail properties = obj as DiskVolumeDetail;

            switch (column)
            {
                case 0:
                    {
                        String imageSrc = StorageUtility.GetDiskVolumeIcon(properties);
                        String imageAlt = TALTANORUtility.GetResourceTooltip(properties); 
                        // Only an exact empty string takes this branch; a null parentId, as when
                        // the request has no "parentId", compares unequal to "" and takes the link
                        // branch.
                        if (parentId == "")
                        {
                            // A container cell holding an image followed by text, sorted by the
                            // volume name.
                            cell.type = "container";
                            TALTANORTableCell imageCell = new TALTANORTableCell();
                            imageCell.src = imageSrc;
                            imageCell.alt = imageAlt;
                            imageCell.isTextOnRight = "true";
                            imageCell.type = "image";

                            TALTANORTableCell textCell = new TALTANORTableCell();
                            textCell.type = "text";
                            textCell.text = properties.Name;
                            cell.SetSortValue(properties.Name);

                            cell.cells = new TALTANORTableCell[] { imageCell, textCell };
                        }
                        else
                        {
                            // Every string placed inside the single-quoted literals of the onclick
                            // script is encoded; the Guids use "N" form, which contains only hex
                            // digits.
                            String jsParentId = HttpUtility.JavaScriptStringEncode(parentId);
                            String jsPoolName = HttpUtility.JavaScriptStringEncode(properties.StoragePoolName);
                            String jsPoolId = HttpUtility.JavaScriptStringEncode(Convert.ToString(properties.StoragePoolId));
                            // The same parameter set is written twice, once as parameters for the
                            // page and once as actionParameters for the action handler, both with
                            // action 'show' and frompage 'storagepool'.
                            String onclick = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',{parameters:{action : 'show',id :'" + properties.Identifier.ToString("N") + "',diskarrayid:'" + properties.DiskArrayId.ToString("N") + "',parentId:'" + jsParentId + "',frompage:'storagepool',storagepoolname:'" + jsPoolName + "',storagepoolid:'" + jsPoolId + "'},actionParameters:{action : 'show',id :'" + properties.Identifier.ToString("N") + "',diskarrayid:'" + properties.DiskArrayId.ToString("N") + "',parentId:'" + jsParentId + "',frompage:'storagepool',storagepoolname:'" + jsPoolName + "',storagepoolid:'" + jsPoolId + "'}})";
                            cell = TALTANORTableCell.CreateImageLinkCell(properties.Name, onclick, imageSrc, imageAlt);
                            cell.SetSortValue(properties.Name);
                        }

                        // Set in both branches, so the name cell's id always equals the row id
                        // from GetDiskVolumeDetailRowId.
                        cell.id = properties.Identifier.ToString("N");
                    } break;
                // An extended id is appended in parentheses when present: UniqueId "ABC" with
                // ExtendedUniqueId "X1" gives "ABC(X1)"; a null or empty extended id leaves "ABC".
                case 1: { String uniqueId = properties.UniqueId; if (!string.IsNullOrEmpty(properties.ExtendedUniqueId)) { uniqueId = uniqueId + "(" + properties.ExtendedUniqueId + ")"; } cell = TALTANORTableCell.CreateTextCell(uniqueId, uniqueId); cell.SetSortValue(uniqueId); } break;
                case 2: { String storagePoolName = properties.StoragePoolName; cell = TALTANORTableCell.CreateTextCell(storagePoolName, storagePoolName); cell.title = (storagePoolName); cell.SetSortValue(storagePoolName); } break;
                // Sorts on the raw Number; CreateDiskVolumeListView also assigns an IntComparator
                // to this column.
                case 3: cell.type = "number"; cell.text = (properties.Number.ToString()); cell.SetSortValue(properties.Number); break;
                // Sorts on SharedFlag.ToString(), "True" or "False", so ordering does not depend
                // on the localized label text.
                case 4: cell.type = "text"; if (properties.SharedFlag) { cell.text = Resources.Messages.Text_Shared; } else { cell.text = Resources.Messages.Text_UnShared; } cell.SetSortValue(properties.SharedFlag.ToString()); break;
                // A HostUsedFlag equal to "1" shows In Use and any other value shows Unused, with
                // the raw flag as the sort value; a missing dictionary or key gives an empty cell
                // that sorts as "".
                case 5: { if (properties.ExtendedParameters != null && properties.ExtendedParameters.ContainsKey("HostUsedFlag")) { if (properties.ExtendedParameters["HostUsedFlag"].Equals("1")) { cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_InUse); } else { cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Unused); } cell.SetSortValue(properties.ExtendedParameters["HostUsedFlag"]); } else { cell = TALTANORTableCell.CreateTextCell(""); cell.SetSortValue(""); } } break;
                // Displays the formatted size but sorts on the raw Size, so order follows the
                // number rather than the formatted text.
                case 6: cell.type = "number"; cell.text = (StorageUtility.GetOptimizedSizeAndUnits(properties.Size)); cell.SetSortValue(properties.Size); break;
                case 7: cell.text = properties.Tag; cell.title = properties.Tag; cell.SetSortValue(properties.Tag); break;
                // Property icon whose script calls editDiskVolume with the volume id; it sets no
                // sort value.
                case 8: cell.type = "image"; cell.onclick = "javascript:editDiskVolume('" + properties.Identifier.ToString("N") + "')"; cell.src = Resources.Images.Img_Property; cell.alt = Resources.Messages.Text_Property; break;
            }
            return cell;
        }

    }

    /// <summary>
    /// Answers the "editdiskvolume" action with the volume's info block and an IOPS flag, written
    /// as its own JSON response.
    /// </summary>
    private void initDiskVolumeEditPage(DiskArray diskArray)
    {

        Hashtable outputHashTable = new Hashtable();

        Guid diskVolumeGuid = TALTANORUtility.StringToGuid(Request["diskvolumeid"]);
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        DiskVolumeDetail diskVolume = storageManager.GetDiskVolumeDetail(diskVolumeGuid);

        bool isIopsSpec = false;

        // Enum.TryParse sets the out value to the enum's default on failure, so Unknown is
        // assigned explicitly in case that default is not Unknown.
        ManufacturerId manufacturerId = ManufacturerId.Unknown;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturerId))
        {
            manufacturerId = ManufacturerId.Unknown;
        }

        // The throughput fields are shown only when both conditions hold: the manufacturer is
        // CALTETIX and the array's capability flags include IOPS.
        if (manufacturerId == ManufacturerId.CALTETIX &&
            (diskArray.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
        {
            isIopsSpec = true;
        }

        // isIopsSpec is passed on so the info block includes the throughput fields only for
        // qualifying arrays.
        outputHashTable.Add("storagepoolordiskvolumeinfo", StorageUtility.initDiskVolumeInfo(diskVolume, isIopsSpec));

        outputHashTable.Add("iopsflag", isIopsSpec);
        Response.Write(JsonSerializer.GetInstance().ToJson(outputHashTable));
    }

    /// <summary>
    /// Handles the volume edit form: writes the tag, compares the submitted name, size and IOPS
    /// values with the stored volume, calls UpdateDiskVolume only when something differs, and
    /// returns the refreshed volume list.
    /// </summary>
    private void UpdateDiskVolumeTag(DiskArray diskArray, StoragePool storagePool)
    {
        Hashtable outputHashTable = new Hashtable();
        String tag = Request["tag"];
        Guid volumeGuid = TALTANORUtility.StringToGuid(Request["targetId"]);
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        // The tag is written on every call, before any comparison, so a tag-only edit never
        // reaches UpdateDiskVolume.
        storageManager.SetTagByDiskVolumeId(volumeGuid, tag);
        // The volume is read after the tag write; its current name and size become the "old"
        // values in the profile.
        DiskVolumeDetail diskVolume = storageManager.GetDiskVolumeDetail(volumeGuid);

        // The profile carries the current values in ExtendedParameters and the requested values in
        // Name, Size, Limit and Reservation.
        StorageProfile storageProfile = new StorageProfile(); 
        if (storageProfile.ExtendedParameters == null)
        {
            storageProfile.ExtendedParameters.Clear();
        }

        storageProfile.ExtendedParameters.Add("OldVolumeName", diskVolume.Name);
        storageProfile.ExtendedParameters.Add("OldVolumeSize", diskVolume.Size.ToString());
        storageProfile.Number = diskVolume.Number;

        // isEquals true means the name and size need no update.
        bool isEquals = false;
        if (diskArray != null)
        {
            storageProfile.TargetGuid = diskArray.Identifier;
            // For the listed array types only the name is editable, and the size stays at the
            // current value.
            switch (diskArray.Type)
            {
                case "iStorage":
                case "SeldaTor":
                case "CLARiX": 
                case "CLARiiON": 
                    storageProfile.Name = Request["volumename"];
                    storageProfile.Size = diskVolume.Size;
                    isEquals = diskVolume.Name.Equals(storageProfile.Name);
                    break;
                case "SMI-S":
                    storageProfile.Name = Request["volumename"];
                    // For SMI-S the submitted size is multiplied by 1024 before comparison; "10"
                    // becomes 10240, which must equal diskVolume.Size for no update.
                    storageProfile.Size = TALTANORUtility.ParseStringToInt(Request["volumesize"]) * 1024;
                    isEquals = diskVolume.Name.Equals(storageProfile.Name) 
                             && diskVolume.Size == storageProfile.Size;
                    break;
                default:
                    // Unlisted array types never trigger an update through the name/size check.
                    isEquals = true;
                    break;
            }
        }
        else
        {
            // Without an array the profile keeps the volume's current name and size.
            storageProfile.Name = diskVolume.Name;
            storageProfile.Size = diskVolume.Size;
        }

        // Same manufacturer parse as initDiskVolumeEditPage, with Unknown forced on failure.
        ManufacturerId manufacturerId = ManufacturerId.Unknown;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturerId))
        {
            manufacturerId = ManufacturerId.Unknown;
        }

        // In this method isIopsSpec means "IOPS values unchanged", so it starts true and arrays
        // that don't qualify never force an update through it.
        bool isIopsSpec = true;
        if (manufacturerId == ManufacturerId.CALTETIX &&
            (diskArray.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
        {
            // An empty field is read as 0 instead of being parsed.
            int limit = Request["iopslimit"] == "" ? 0 : TALTANORUtility.ParseStringToInt(Request["iopslimit"]);
            int reservation = Request["iopsreservation"] == "" ? 0 : TALTANORUtility.ParseStringToInt(Request["iopsreservation"]);
            String limitreport = Request["iopsrecord"];
            // Values are compared as strings; a limit of 0 against a stored Limit of 0 matches,
            // and iopsrecord must equal LimitReport's ToString() text exactly.
            if (limit.ToString().Equals(diskVolume.Limit.ToString()) == true &&
               reservation.ToString().Equals(diskVolume.Reservation.ToString()) == true &&
               limitreport.Equals(diskVolume.LimitReport.ToString()) == true)
            {
                isIopsSpec = true;
            }
            else
            {
                isIopsSpec = false;
                // The "IOPS"="UPDATE" entry, together with the new limit, reservation and
                // LimitReport, marks the profile as an IOPS change.
                storageProfile.ExtendedParameters.Add("IOPS", "UPDATE");
                storageProfile.Limit = limit;
                storageProfile.Reservation = reservation;
                storageProfile.ExtendedParameters.Add("LimitReport", limitreport);
            }
        }

        // UpdateDiskVolume runs only if the name/size check or the IOPS check found a difference.
        if (!isEquals || !isIopsSpec)
        {
            storageManager.UpdateDiskVolume(storageProfile);
        }

        // This response's page size comes from "Storage.List.PageSizes", while the Page_Load tail
        // uses "Storage.Detail.PageSizes".
        int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.List.PageSizes");
        TALTANORTableView tableView = CreateDiskVolumeListView(storagePool, currentPageSize);
        outputHashTable.Add("diskvolumelisttable", tableView);
        TALTANORUtility.SaveDetailTableView(tableView, "diskvolumelisttable", true);

        Response.Write(JsonSerializer.GetInstance().ToJson(outputHashTable));
    }

    /// <summary>
    /// Builds the list of the pool's volumes with a sorter attached and an initial sort applied.
    /// </summary>
    private TALTANORTableView CreateDiskVolumeListView(StoragePool storagePool, int maxRow)
    {
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Only Managed volumes are listed, which is why released (Discovered) volumes drop out of
        // the list.
        List<DiskVolumeDetail> diskVolumeList = storageManager.EnumerateDiskVolumeDetailByStoragePoolId(storagePool.Identifier, ManagedStatus.Managed);
        // Nine columns match the cases 0 to 8 in ConvertToCell; Request["parentId"] chooses
        // between plain and linked name cells.
        TALTANORTableView tableView = InitDiskVolumeListTable(diskVolumeList, maxRow, 9, Request["parentId"]);
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(tableView.tableModel);
        IntComparator intCmptor = new IntComparator();
        // Column 3 holds the volume Number and gets an integer comparator.
        sorter.SetComparator(intCmptor, 3);
        // The sorter has to be attached to the model before Sort is called.
        tableView.tableModel.SetSorter(sorter);
        // The initial order uses column 0, whose sort value is the volume name.
        tableView.tableModel.Sort(0, true);
        return tableView;
    }

    /// <summary>
    /// Resets the hardware status of this single pool through the custom object manager, passing a
    /// one-element Guid array tagged as a storage pool.
    /// </summary>
    private void ErrorResetStoragePool()
    {
        ICustomObjectManager customObjectMgr = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
        Guid poolGuid = TALTANORUtility.StringToGuid(Request["id"]);
        Guid[] resetedObjectGuid = new Guid[] { poolGuid };
        customObjectMgr.ResetObjectHardwareStatus(resetedObjectGuid, ElementType.StoragePool);
    }
}
