using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using Resources;
using ZenvoNor;
using ZenvoNor.Model;
using log4net;
using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;

/// <summary>
/// Processing action for edit storage page.
/// (Register DiskArray and Selected DiskArray)
/// </summary>
public class Resource_Storage_Action_EditStorageAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Storage_Action_EditStorageAction).Name);

    /// <summary>
    /// Load data when user enter process new page
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        // Resolved by the interface's type name; the cast yields null if the registered manager
        // does not implement IStorageManager.
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name)
                                         as IStorageManager;

        // 1. Register DiskArrays

        if ("register".Equals(Request["action"]))
        {
            // 1-1. Register DiskArrays
            RegisterStorage(Request["diskarraylist-checkbox"]);

            // 1-2. Return Detail Data View
            CreateStorageTree(serializerData);
        }

        // 2. Delete DiskArrays
        else if ("delete".Equals(Request["action"]))
        {
            // 2-1. Delete Disk Arrays
            Guid[] diskArrayId = TALTANORUtility.StringToGuidArray(Request["selected"]);
            // Deletion runs before the list is read again, so the returned table no longer holds
            // the deleted arrays.
            storageManager.DeleteDiskArray(diskArrayId);

            // 2-3. List DiskArray
            List<DiskArray> diskArrayList = storageManager.EnumerateDiskArrayByManageStatus(ManagedStatus.Discovered);
            int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.List.PageSizes");
            TALTANORTableView diskArrayListTable = this.InitDiskArrayListTable(diskArrayList, maxRow);

            // The key is spelled "diskarrylist" in both the delete and show responses; the client
            // reads this exact key.
            serializerData.Add("diskarrylist", diskArrayListTable);

            // Save Data for sorter
            TALTANORUtility.SaveDetailTableView(diskArrayListTable, "diskarraylist");

            // The delete branch writes its own JSON; the register branch writes through
            // CreateStorageTree, so each request gets exactly one response body.
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
        else // 3. Show Register DiskArray on Detail
        {
            // Any action other than "register" or "delete", including a missing one, shows the
            // register page.
            this.initPageDataForShow(serializerData);
        }
    }

    /// <summary>
    /// Create Storage tree (Left tree)
    /// </summary>
    /// <param name="serializerData">
    /// Data to parsing.
    /// </param>
    private void CreateStorageTree(Hashtable serializerData)
    {
        // 1. Create storage tree
        TALTANORTree childStorageTree = StorageUtility.CreateStorageTree();
        // The session tree is updated before the response is written, so later page loads see the
        // newly registered arrays.
        this.updateTreeInSession(childStorageTree);
        
        serializerData.Add("tree", childStorageTree);
        // This write is the whole response of the register action; serializerData must already
        // hold every other key.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// This method will show this detail page
    /// </summary>
    /// <param name="serializerData">
    /// A System.Collections.Hashtable that is data will send to client.
    /// </param>
    private void initPageDataForShow(Hashtable serializerData)
    {
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Messages.Text_DiskArray_Register, "javascript:void(0);"));
        // The delete branch reads page sizes from "Storage.List.PageSizes" while this one reads
        // "Storage.DiskArray.PageSizes", so the two may give different page sizes.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.DiskArray.PageSizes");
        serializerData.Add("rowsdata", TALTANORUtility.CreatePageSizeSelectComboBox("diskArrayTableMaxRow", Request["maxRow"], "Resource", "Storage.DiskArray.PageSizes"));
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        List<DiskArray> diskArrayList = storageManager.EnumerateDiskArrayByManageStatus(ManagedStatus.Discovered);
        TALTANORTableView diskArrayListTable = this.InitDiskArrayListTable(diskArrayList, maxRow);

        serializerData.Add("diskarrylist", diskArrayListTable);

        // Save Data for sorter
        TALTANORUtility.SaveDetailTableView(diskArrayListTable, "diskarraylist");

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// After register DiskArrays and show their disk volume. Extend tree to
    /// registered Diskarrays.
    /// </summary>
    /// <param name="childStorageTree">
    /// A TALTANORTree that is Storage node tree that was registered.
    /// </param>
    private void updateTreeInSession(TALTANORTree childStorageTree)
    {
        // Get Storge root node
        IPerspectiveManager perspectiveManager = this.Session["perspectiveManager"] as IPerspectiveManager;
        // Expects a perspective manager in the session; without one this throws instead of
        // returning JSON.
        IPerspective perspective = perspectiveManager.CurrentPerspective;
        IView view = perspective.Views["CENTER"];
        DefaultTreeView ssctree = view.Views["WEST"] as DefaultTreeView;

        // Refesh tree
        TALTANORTree newStorageTree = (TALTANORTree)ssctree["TreeModel"];
        // The root is looked up by the id of the freshly built tree, so both trees must share the
        // same storage root id.
        TALTANORTreeNode storageRootNode = newStorageTree.GetTreeNodeById(childStorageTree.rootnode.id);

        // Clear existed child
        if (storageRootNode.children != null && storageRootNode.children.Count > 0)
        {
            // Old children are removed first so that nodes present in both trees are not listed
            // twice.
            storageRootNode.children.Clear();
        }

        // Update selected DiskArrays
        foreach (TALTANORTreeNode volumeNode in childStorageTree.rootnode.children)
        {
            storageRootNode.Add(volumeNode);
        }

        // Written back to the view so the stored tree model refers to the updated instance.
        ssctree["TreeModel"] = newStorageTree;
    }

    /// <summary>
    /// This method will register DiskArrays
    /// </summary>
    /// <param name="selected">
    /// The selected DiskArrays
    /// </param>
    private void RegisterStorage(String selected)
    {
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name)
                                         as IStorageManager;

        Guid[] diskArrayIds = TALTANORUtility.StringToGuidArray(selected);
        // Registering means moving the arrays from Discovered to Managed, which drops them from
        // the Discovered list shown on this page.
        storageManager.ChangeDiskArrayManagedStatus(ManagedStatus.Managed, diskArrayIds);
    }

    /// <summary>
    /// This method will initialize DiskArray list.
    /// </summary>
    /// <param name="diskArray">
    /// A list DiskArray.
    /// </param>
    /// <param name="maxRow">
    /// maxRow
    /// </param>
    /// <returns>
    /// DiskArray list
    /// </returns>
    private TALTANORTableView InitDiskArrayListTable(List<DiskArray> diskArray, int maxRow)
    {
        // The column count of 4 must match the cases 0 to 3 in ConvertToCell.
        DiskArrayListTableModel diskArrayListTableModel = new DiskArrayListTableModel(4);
        // Row ids follow the list order, so each array keeps its own id after sorting.
        diskArrayListTableModel.SetObjects(diskArray.ToArray(), this.GetRowId(diskArray));

        TALTANORTableView diskArrayTable = TALTANORUtility.CreateTALTANORTableView(diskArrayListTableModel, maxRow);
        // Shown sorted by name ascending first, since column 0 sorts on the array name.
        diskArrayTable.tableModel.Sort(0, true);

        return diskArrayTable;
    }

    /// <summary>
    /// This method will get all row id for current drop.
    /// </summary>
    /// <param name="diskArrayList">
    /// A list DiskArray.
    /// </param>
    private string[] GetRowId(List<DiskArray> diskArrayList)
    {
        string[] rowIds = new string[diskArrayList.Count];
        for (int index = 0; index < diskArrayList.Count; ++index)
        {
            // Format "N" gives 32 hex digits without hyphens, so the ids sent back with selections
            // carry no separators.
            rowIds[index] = diskArrayList[index].Identifier.ToString("N");
        }

        return rowIds;
    }

    /// <summary>
    /// This class represents DiskArray list data model
    /// </summary>
    private class DiskArrayListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnCount">
        /// columnCount
        /// </param>
        public DiskArrayListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Convert row data detail into TALTANORTableCell
        /// </summary>
        /// <param name="obj">
        /// An system.object
        /// </param>
        /// <param name="column">
        /// A column's index
        /// </param>
        /// <returns>
        /// a TALTANORTableCell table cell.
        /// </returns>
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // Non-DiskArray rows leave diskArray null and throw on member access below.
            DiskArray diskArray = obj as DiskArray;
            switch (column)
            {
                case 0:
                    cell.type = "container";

                    TALTANORTableCell imgDiskArrayNameCell = new TALTANORTableCell();
                    imgDiskArrayNameCell.src = StorageUtility.GetDiskArrayIcon(diskArray.SummaryStatus);
                    imgDiskArrayNameCell.alt = TALTANORUtility.GetResourceTooltip(diskArray);
                    imgDiskArrayNameCell.isTextOnRight = "true";
                    imgDiskArrayNameCell.type = "image";

                    TALTANORTableCell diskArrayNameCell = new TALTANORTableCell();
                    diskArrayNameCell.type = "text";
                    diskArrayNameCell.text = diskArray.Name;

                    cell.SetSortValue(diskArray.Name);
                    cell.cells = new TALTANORTableCell[] { imgDiskArrayNameCell, diskArrayNameCell };
                    break;

                case 1:
                    cell.type = "text";
                    cell.text = diskArray.Type;

                    cell.SetSortValue(diskArray.Type);
                    break;

                case 2:
                    cell.type = "number";
                    // Displayed as a number, but the sort value is Number as it is stored.
                    cell.text = diskArray.Number;

                    cell.SetSortValue(diskArray.Number);
                    break;

                case 3:
                    cell.type = "image";

                    ManufacturerId manufacturerId = ManufacturerId.Unknown;
                    // An unparseable or null manufacturer falls back to Unknown, which decides
                    // whether the edit icon is active.
                    if (!Enum.TryParse<ManufacturerId>(diskArray.Manufacturer, out manufacturerId))
                    {
                        // TryParse sets the out value to default on failure, so this keeps Unknown
                        // explicit.
                        manufacturerId = ManufacturerId.Unknown;
                    }

                    // Check edit
                    if (StorageUtility.IsEditDiskArray(diskArray.Type, manufacturerId))
                    {
                        cell.src = Images.Img_Property;
                        cell.alt = Messages.Button_Edit;
                        // This uses the default "D" format with hyphens, unlike the "N" row ids.
                        cell.onclick = String.Format("javascript:editDiskArray('{0}');", diskArray.Identifier.ToString());
                    }
                    else
                    {
                        cell.src = Images.Img_Edit_Error;
                        cell.alt = Messages.Text_Button_CannotEdit;
                    }

                    break;
            }

            // A column outside 0 to 3 returns an empty cell.
            return cell;
        }
    }
}
