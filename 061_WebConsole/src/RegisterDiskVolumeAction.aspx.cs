using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Resources;
using ZenvoNor;
using ZenvoNor.Model;
using log4net;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

/// <summary>
/// Processing action for register disk volume page.
/// </summary>
public class Resource_Storage_Action_RegisterDiskVolumeAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Storage_Action_RegisterDiskVolumeAction).Name);

    /// <summary>
    /// Load data when user enter process new page
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Process register disk volume
        if ("register".Equals(Request["action"]))
        {
            // Registration writes no response body; the client must reload the list itself.
            this.RegisterDiskVolume(Request["diskvolumelist-checkbox"]);
        }
        else
        {
            Hashtable serializerData = new Hashtable();

            // Set node path
            if (Request["frompage"] == "storagepool")
            {
                // Encoded because the ids are placed inside single-quoted strings in the
                // breadcrumb script.
                String id = HttpUtility.JavaScriptStringEncode(Request["id"]);
                String parentId = HttpUtility.JavaScriptStringEncode(Request["parentId"]);
                String breadcrumbs = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + id + "',parentId:'" + parentId + "'},actionParameters:{action : 'show',id :'" + id + "',parentId:'" + parentId + "'}})";
                // The breadcrumb is rooted at parentId, the disk array, with the pool name as the
                // middle link.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], Request["storagepoolname"], breadcrumbs, Messages.Text_DiskVolume_Register, "javascript:return void(0);"));
            }
            else
            {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Messages.Text_DiskVolume_Register, "javascript:void(0);"));
            }
            
            // Set current row size
            int maxRow = TALTANORUtility.GetCurrentPageSize(null, "Resource", "Storage.DiskVolume.PageSizes");
            // A null selection gives the configured default page size, so this page ignores any
            // posted maxRow.
            serializerData.Add("rowsdata", TALTANORUtility.CreatePageSizeSelectComboBox("diskVolumeTableMaxRow", null, "Resource", "Storage.DiskVolume.PageSizes"));

            // Get disk volume table view
            TALTANORTableView diskVolumeTable = this.GetDiskVolumeTableView(maxRow);
            serializerData.Add("diskvolumelist", diskVolumeTable);

            // Save Data for sorter
            TALTANORUtility.SaveDetailTableView(diskVolumeTable, "diskvolumelist");

            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
    }

    /// <summary>
    /// This method will initialize DiskVolume list.
    /// </summary>
    /// <param name="rowsNumber">
    /// rowsNumber
    /// </param>
    /// <returns>
    /// DiskVolume list
    /// </returns>
    private TALTANORTableView GetDiskVolumeTableView(int rowsNumber)
    {
        List<DiskVolumeDetail> diskVolumeList = new List<DiskVolumeDetail>();
        TALTANORTableView diskVolumeTable = new TALTANORTableView();

        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name)
            as IStorageManager;

        // Get all DiskVolumeDetail that contain current key
        // If current page is Storage Pool, key is storage pool's id
        if (Request["frompage"] == "storagepool")
        {
            Guid spKey = TALTANORUtility.StringToGuid(Request["id"]);
            diskVolumeList = storageManager.EnumerateDiskVolumeDetailByStoragePoolId(spKey, ManagedStatus.Discovered);
            // Pool volumes are tagged with the parent disk array id; 8 is the table's column
            // count.
            diskVolumeTable = StorageUtility.InitDiskVolumeListTable(diskVolumeList, rowsNumber, 8, Request["parentId"]);
        }
        else // If current page is DiskArray, key is diskarray's id
        {
            Guid daKey = TALTANORUtility.StringToGuid(Request["id"]);
            diskVolumeList = storageManager.EnumerateDiskVolumeDetailByDiskArrayId(daKey, ManagedStatus.Discovered);
            // Here the request id is itself the disk array id.
            diskVolumeTable = StorageUtility.InitDiskVolumeListTable(diskVolumeList, rowsNumber, 8, Request["id"]);
        }

        // Create sorter
        TALTANORTableRowSorter rowSorter = new TALTANORTableRowSorter();
        rowSorter.SetModel(diskVolumeTable.tableModel);

        // Used to sort consumed
        IntComparator intComparator = new IntComparator();
        // Column 3 (consumed) sorts as integers instead of text, so 9 comes before 10.
        rowSorter.SetComparator(intComparator, 3);

        diskVolumeTable.tableModel.SetSorter(rowSorter);

        // The sorter is set before sorting, so the first sort already uses the integer comparator.
        diskVolumeTable.tableModel.Sort(0, true);

        return diskVolumeTable;
    }

    /// <summary>
    /// This method will register disk volumes
    /// </summary>
    /// <param name="selected">
    /// The selected disk volumes
    /// </param>
    private void RegisterDiskVolume(String selected)
    {
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name)
                                         as IStorageManager;

        Guid[] diskVolumeIds = TALTANORUtility.StringToGuidArray(selected);
        // Moves the volumes from Discovered to Managed, which takes them out of the list built
        // above.
        storageManager.ChangeDiskVolumeManagedStatus(ManagedStatus.Managed, diskVolumeIds);
    }
}
