/*
 * Serves as the AJAX action endpoint behind a disk array's detail view. Page_Load reads the "id"
 * and "action" request values and resolves the array through the storage manager. It then either
 * performs a change (release, share, unshare, delete, tag and IOPS edits, hardware error reset) or
 * builds table views and topology data, and writes the result to the response as a JSON-serialised
 * Hashtable. Dialog, tag-edit, periodic-refresh, error-reset and integrated-topology actions write
 * their own JSON and return early. The remaining actions fall through to a common tail that builds
 * every table on the page. Storage pool totals and threshold flags are summed into instance fields
 * while the pool list is built and are read afterwards by the usage table, so within one request
 * the pool list must be built before the usage table.
 */
using System;
using System.Linq;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using Resources;
using WebConsole.Perspective.Resource;

public partial class Resource_Storage_Action_DiskArrayDetailAction : TALTANORPage
{
    /// <summary>
    /// Log output object
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Storage_Action_DiskArrayDetailAction).Name);

    /// <summary>
    /// Number of storage pools found by the last InitStoragePoolListTable call on this page
    /// instance.
    /// </summary>
    private int spCount = 0;
    /// <summary>
    /// Running sums over every storage pool of the array, added to in InitStoragePoolListTable and
    /// copied into UsageInfoTableModel; they start at zero because ASP.NET creates a new page
    /// instance per request.
    /// </summary>
    private long spsize = 0;
    private long spusage = 0;
    private long physicalsize = 0;
    private long consumedsize = 0;
    /// <summary>
    /// Become true once any single pool's consumed-to-physical percentage reaches 60 or 80; nothing
    /// in this class sets them back to false.
    /// </summary>
    private bool isExist_Over60 = false;
    private bool isExist_Over80 = false;
    /// <summary>
    /// Set from the array detail's AllDiskVolumeCount in Page_Load and shown by the usage table as
    /// the figure before the parenthesised managed count.
    /// </summary>
    private int allDvCount = 0;

    /// <summary>
    /// Dispatches on Request["action"]. The id must parse to a non-empty Guid, and every action
    /// except "releasediskarray" also needs GetDiskArrayDetail to return an array; otherwise a
    /// TALTANORWebException is thrown. Actions that write their own JSON return at once, while the
    /// rest fill "hashtable" and reach the shared table-building tail, which writes exactly one
    /// JSON document.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        #region Definition of variables

        // "hashtable" carries the response for most actions; "infoHashtable" is used only by the
        // periodic refresh.
        Guid id = Guid.Empty;
        IStorageManager storageManager = null;
        Hashtable hashtable = new Hashtable();
        Hashtable infoHashtable = new Hashtable();

        #endregion

        //
        // Get the parameter value
        //
        id = TALTANORUtility.StringToGuid(Request["id"]);

        //
        // Guid exist validation
        //
        if (Guid.Empty == id)
        {
            // An empty Guid, whether from a missing or an unusable id, is handled as a missing
            // array: the problem is logged and the not-exist message is thrown to the caller.
            logger.Error("Can not get the specified disk array.");
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }

        //
        // Get the storage manager
        //
        storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        //
        //Release diskarray
        //
        if (Request["action"] == "releasediskarray")
        {
            // Releasing runs before the detail is loaded, so it needs only the id. The array is
            // set back to Discovered, and the client receives the tree node id that
            // TreeNodeIdUtility returns for type 2 under "returnid".
            storageManager.ChangeDiskArrayManagedStatus(ManagedStatus.Discovered, new Guid[] { id });
            hashtable.Add("returnid", TreeNodeIdUtility.GetNodeIdByType(2));
            Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
            return;
        }

        DiskArrayDetail disk = null;
        // The detail object feeds the header values, the tree, the volume and pool lists, and the
        // base and usage tables; a null result ends the request with the same not-exist error.
        disk = storageManager.GetDiskArrayDetail(id);
        if (null == disk)
        {
            logger.Error("Can not get the specified disk array.");
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }
        DiskArray dik = null;
        // The plain DiskArray from QueryDiskArray is used only for the storage pool tag list; all
        // other builders take the detail object.
        dik = storageManager.QueryDiskArray(id);
        // Captured before the switch so that every path reaching InitUsageInfoTable already has
        // the total volume count.
        allDvCount = disk.AllDiskVolumeCount;
        //
        // operation distribution
        //
        switch (Request["action"])
        {
            #region regularlyUpdate
            // Regularly update
            case "regularlyupdate":

                // The periodic refresh rebuilds only the disk volume and storage pool lists, each
                // keyed by its table name, and skips the rest of the page.
                infoHashtable.Add("diskvolumelist", RegularlyUpdate(disk, "diskvolumelisttable"));
                infoHashtable.Add("storagepoollist", RegularlyUpdate(disk, "storagepoollisttable"));
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(infoHashtable));
                return;

            #endregion
            #region show
            // initialize the settings view (first time)	
            case "show":
                // First display: the node path, the four page-size combo boxes pre-selected from
                // the request, the array type and the edit flag are added, and then the normal
                // table tail runs.
                hashtable.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
                hashtable.Add("displayCountCombBoxPortList", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBoxPortList", Request["displayCountCombBoxPortList"], "Resource", "Storage.List.Port.PageSizes"));
                hashtable.Add("displayCountCombBoxStoragePoolTag", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBoxStoragePoolTag", Request["displayCountCombBoxStoragePoolTag"], "Resource", "Storage.List.StoragePoolTag.PageSizes"));
                // The disk volume page size travels as "maxRow" and the storage pool page size as
                // "StoragePoolmaxRow"; the tail reads the same keys when it sizes those tables.
                hashtable.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["maxRow"], "Resource", "Storage.Detail.PageSizes"));
                hashtable.Add("displayCountCombBoxStoragePool", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBoxStoragePool", Request["StoragePoolmaxRow"], "Resource", "Storage.Detail.StoragePool.PageSizes"));

                hashtable.Add("diskarraytype", disk.Type);
                hashtable.Add("editdiskarrayflag", GetDiskarrayEditFlag(disk));
                break;
            #endregion
            #region treetopology
            // initialize the settings view (get the tree topology)	
            case "treetopology":

                //
                // Check Input parameters

                if (Request["from"] == "topology")
                {
                    // Header values are added only when the request comes from the topology view,
                    // which has no other way to receive them.
                    hashtable.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
                    hashtable.Add("diskarraytype", disk.Type);
                    hashtable.Add("editdiskarrayflag", GetDiskarrayEditFlag(disk)); 
                }
                // The tree is added for both origins, and the full set of tables is built after
                // the switch as well.
                hashtable.Add("topologyTree", GetTopologyTree(disk));
                break;
            #endregion
            #region releasediskvolume
            // release the specified diskvolume
            case "releasediskvolume":
                // Release the selected volumes first so that GetTopologyTree, which queries the
                // hierarchy again, no longer shows them as managed children.
                ReleaseDiskVolume();
                hashtable.Add("topologyTree", GetTopologyTree(disk));
                // The detail is read again after the release so that the tables built after the
                // switch use the array's current counts.
                disk = storageManager.GetDiskArrayDetail(id);
                break;
            #endregion
            #region share
            // share the specified diskvolume
            case "share":
                // Sharing and unsharing take a list of volume Guids from "selected" and then fall
                // through to rebuild all tables.
                Guid[] shareids = TALTANORUtility.StringToGuidArray(Request["selected"]);
                StorageUtility.ShareDiskVolume(shareids);
                break;
            #endregion
            #region unshare
            // unshare the specified diskvolume
            case "unshare":
                Guid[] unshareids = TALTANORUtility.StringToGuidArray(Request["selected"]);
                StorageUtility.UnShareDiskVolume(unshareids);
                break;
            #endregion
            #region editstoragepool
            // display the editstoragepool dialog
            case "editstoragepool":
                // The two edit dialogs only read data and return its JSON; no table is rebuilt.
                initStoragePoolEditPage(disk);
                return;
            #endregion
            #region editdiskvolume
            // display the editdisk dialog
            case "editdiskvolume":
                initDiskVolumeEditPage(disk);
                return;
            #endregion
            #region editstoragepooltag
            // edit the tag of storagepool
            case "editstoragepooltag":
                // The tag edits save the change, rebuild their one list, and write it out
                // themselves.
                UpdateStoragePoolTag(disk);
                return;
            #endregion
            #region editdiskvolumetag
            // edit the tag of disk volume
            case "editdiskvolumetag":
                UpdateDiskVolumeTag(disk);
                return;
            #endregion
            #region deleteDiskVolume
            // delete the selected diskvolume
            case "deleteDiskVolume":
                {
                    // The volumes to delete come from "diskVolumeIds", and the owning array is
                    // parsed again from "id", the same value held in id.
                    Guid[] deleteIds = TALTANORUtility.StringToGuidArray(Request["diskVolumeIds"]);
                    Guid targetId = TALTANORUtility.StringToGuid(Request["id"]);

                    storageManager.DeleteDiskVolume(targetId, deleteIds);
                }
                break;
            #endregion
            #region errorreset
            // reset the hardware error status
            case "errorreset":
                // Only the array id is echoed back, because the client needs no tables after a
                // hardware error reset.
                ErrorResetDiskArray();
                hashtable.Add("id", Request["id"]);
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
                return;
            #endregion
            #region IntegratedTopology
            // Builds the integrated topology for this array with the same optional header values
            // as "treetopology", but returns before the table tail runs.
            case "integratedtopology":
                if (Request["from"] == "topology")
                {
                    hashtable.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
                    hashtable.Add("diskarraytype", disk.Type);
                    hashtable.Add("editdiskarrayflag", GetDiskarrayEditFlag(disk));
                }
                hashtable.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(id, IntegratedTopologyNodeType.DiskArray));
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
                return;
            #endregion
            #region Default
            // A missing or unknown action just builds the standard tables.
            default:
                break;
                #endregion
        }

        // Each count is the current page size for its table, taken from the request value and
        // checked against the named page-size resource list.
        int portCount = TALTANORUtility.GetCurrentPageSize(Request["displayCountCombBoxPortList"], "Resource", "Storage.List.StoragePoolTag.PageSizes");
        int storagepoolTagCount = TALTANORUtility.GetCurrentPageSize(Request["displayCountCombBoxStoragePoolTag"], "Resource", "Storage.List.StoragePoolTag.PageSizes");
        int diskvolumeCount = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.Detail.PageSizes");
        int storagepoolCount = TALTANORUtility.GetCurrentPageSize(Request["StoragePoolmaxRow"], "Resource", "Storage.Detail.StoragePool.PageSizes");
        TALTANORTableView storagepooltagTableView = CreateStoragePoolTagListView(dik, storagepoolTagCount);
        TALTANORTableView diskvolumeTableView = CreateDiskVolumeListView(disk, diskvolumeCount);
        // The storage pool list has to be built before InitUsageInfoTable further down, because
        // building it fills the totals and threshold fields that the usage table copies.
        TALTANORTableView storagepoolTableView = CreateStoragePoolListView(disk, storagepoolCount);

        //Add event history
        string _extension = "parentId:'" + id.ToString("N") + "'";
        // The extension string has the form parentId:'<32 hex digits>', since the Guid "N" format
        // has no hyphens or braces. It is passed on to the event history table initialiser.
        hashtable.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(id, ElementType.DiskArray, "diskArray", _extension));
        hashtable.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));
        hashtable.Add("storagepooltaglisttable", storagepooltagTableView);
        hashtable.Add("diskvolumelisttable", diskvolumeTableView);
        hashtable.Add("storagepoollisttable", storagepoolTableView);

        // Every policy that targets this array is listed later as a numbered row in the base
        // information table.
        IPolicyManager policyManager = (IPolicyManager)TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name);
        PolicyCollection policyCollection = policyManager.EnumeratePolicyOfTarget(id, ElementType.DiskArray);

        hashtable.Add("baseinformationtable", InitBaseInfoTable(disk, policyCollection));
        hashtable.Add("usageinformationtable", InitUsageInfoTable(disk));

        // save the tableview
        TALTANORUtility.SaveDetailTableView(storagepooltagTableView, "stroagepooltaglisttable", true);
        // These views are saved again with the extra true flag; CreatePortListView and
        // CreateStoragePoolTagListView have already saved theirs without it.
        TALTANORUtility.SaveDetailTableView(diskvolumeTableView, "diskvolumelisttable", true);
        TALTANORUtility.SaveDetailTableView(storagepoolTableView, "storagepoollisttable", true);

        // if it is NetApp, do not display port information
        if ("NetAppStorage" != disk.Type)
        {
            // Port rows are added only when disk.Type differs from the literal checked above, so
            // for that type the JSON has no "portlisttable" key.
            DevicePort[] devicePort = storageManager.EnumerateDevicePortByDiskArrayId(id);
            TALTANORTableView portTableView = CreatePortListView(devicePort, portCount);
            hashtable.Add("portlisttable", portTableView);
        }
        // The shared tail ends by writing the whole hashtable as one JSON response.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));

    }
    /// <summary>
    /// Get editflag for diskarray 
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private bool GetDiskarrayEditFlag(DiskArray diskArray)
    {
        //check manufactuter.Manufacturer in enum class
        ManufacturerId manufacturer = ManufacturerId.Unknown;
        // Enum.TryParse fails on a null or unknown manufacturer string and leaves the default enum
        // value, which need not be Unknown, so the code sets Unknown itself.
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturer))
        {
            manufacturer = ManufacturerId.Unknown;
        }
        // The flag is whatever StorageUtility.IsEditDiskArray returns for the array type and the
        // parsed manufacturer.
        if (WebConsole.Web.Util.StorageUtility.IsEditDiskArray(diskArray.Type, manufacturer))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Get Topology Tree
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private TALTANORTreeNode GetTopologyTree(DiskArrayDetail diskArray)
    {
        // The hierarchy call needs a DiskArray rather than the detail, so the array is queried
        // again by its identifier, which also reflects any change made earlier in this request.
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        DiskArray disktmp = storageManager.QueryDiskArray(diskArray.Identifier);
        StorageTopologyHierarchy topologyRoot = storageManager.EnumerateStorageTopologyHierarchyByDiskArray(disktmp);

        // The root node is always created regardless of its status; only its descendants are
        // filtered by managed status.
        TALTANORTreeNode taltanorTreeNode = CreateTreeNode(topologyRoot);

        // The null-conditional ToArray yields null when the root has no nested list, and the
        // recursion treats that as no children.
        CreateTreeNodeByStorageTopologyHierarchy(taltanorTreeNode, topologyRoot.NestedNodeList?.ToArray());

        return taltanorTreeNode;
    }
    /// <summary>
    /// Create tree node by StorageTopologyHierarchy
    /// </summary>
    /// <param name="parentNode"></param>
    /// <param name="topologyChildren"></param>
    private void CreateTreeNodeByStorageTopologyHierarchy(TALTANORTreeNode parentNode, StorageTopologyHierarchy[] topologyChildren)
    {
        // Depth-first walk that adds each managed child under its parent and then recurses into
        // it. A child without the Managed flag is skipped along with its whole subtree: for
        // example, an unmanaged volume under a managed pool drops both the volume and the machines
        // below it.
        if (topologyChildren != null)
        {
            foreach (StorageTopologyHierarchy child in topologyChildren)
            {
                // check the node status
                if ((NodeStatus.Managed & child.NodeStatus) == NodeStatus.Managed)
                {
                    TALTANORTreeNode taltanorTreeNode = CreateTreeNode(child);
                    parentNode.Add(taltanorTreeNode);
                    CreateTreeNodeByStorageTopologyHierarchy(taltanorTreeNode, child.NestedNodeList?.ToArray());
                }
            }
        }
    }
    /// <summary>
    /// Create tree node by StorageTopologyHierarchy
    /// </summary>
    /// <param name="diskArrayTopology"></param>
    /// <returns></returns>
    private TALTANORTreeNode CreateTreeNode(StorageTopologyHierarchy diskArrayTopology)
    {
        TALTANORTreeNode taltanorTreeNode = new TALTANORTreeNode();
        // Node types not listed in the switch produce a node with no text, icon or id, but still
        // get the click action set at the end.
        switch (diskArrayTopology.NodeType)
        {
            #region DiskArray
            case StorageTopologyNodeType.DiskArray:
                taltanorTreeNode.text = diskArrayTopology.NodeData.ArrayName;
                // Status flags are tested in the order Normal, Error, Warning, DeletePending, and
                // the first match wins, so a status carrying both Normal and Error shows the
                // normal icon. DeletePending reuses the warning icon.
                if ((diskArrayTopology.NodeStatus & NodeStatus.Normal) == NodeStatus.Normal)
                {
                    taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_DiskArray");
                }
                else if ((diskArrayTopology.NodeStatus & NodeStatus.Error) == NodeStatus.Error)
                {
                    taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_DiskArray_Error");
                }
                else if ((diskArrayTopology.NodeStatus & NodeStatus.Warning) == NodeStatus.Warning)
                {
                    taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_DiskArray_Warning");
                }
                else if ((diskArrayTopology.NodeStatus & NodeStatus.DeletePending) == NodeStatus.DeletePending)
                {
                    taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_DiskArray_Warning");
                }
                else
                {
                    //used when the "unknown"
                    taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_DiskArray_Unknown");
                }
                // Array node ids are "DiskArray" followed by the 32-digit Guid, which keeps them
                // apart from the pool and volume ids built the same way.
                taltanorTreeNode.id = "DiskArray" + diskArrayTopology.NodeData.ArrayIdentifier.ToString("N");
                break;
            #endregion

            #region DiskVolume
            case StorageTopologyNodeType.DiskVolume:
                // The label suffix depends on partition type, checked datastore first. For
                // example, VolumeName "vol1" with DatastoreName "ds1" gives "vol1(ds1)", while a
                // volume matching none of the three flags shows just "vol1".
                if ((diskArrayTopology.NodeData.PartitionType & DiskType.DataStore) == DiskType.DataStore)
                {
                    taltanorTreeNode.text = diskArrayTopology.NodeData.VolumeName + "(" + diskArrayTopology.NodeData.DatastoreName + ")";
                }
                else if ((diskArrayTopology.NodeData.PartitionType & DiskType.Rdm) == DiskType.Rdm)
                {
                    taltanorTreeNode.text = diskArrayTopology.NodeData.VolumeName + "(RDM)";
                }
                else if ((diskArrayTopology.NodeData.PartitionType & DiskType.Vvol) == DiskType.Vvol)
                {
                    taltanorTreeNode.text = diskArrayTopology.NodeData.VolumeName + "(VVOL)";
                }
                else
                {
                    taltanorTreeNode.text = diskArrayTopology.NodeData.VolumeName;
                }
                taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_DiskVolume");
                taltanorTreeNode.id = "DiskVolume" + diskArrayTopology.NodeData.VolumeIdentifier.ToString("N");

                break;
            #endregion

            #region PhysicalMachine
            case StorageTopologyNodeType.PhysicalMachine:
                taltanorTreeNode.text = diskArrayTopology.NodeData.MachineName;
                taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_Unitary_Normal");
                // Machine node ids join the volume Guid and the machine Guid with a hyphen, so a
                // machine reachable through two volumes gets two different node ids in the tree.
                taltanorTreeNode.id = diskArrayTopology.NodeData.VolumeIdentifier.ToString("N") + "-" + diskArrayTopology.NodeData.MachineIdentifier.ToString("N");
                break;
            #endregion
            #region StoragePool

            case StorageTopologyNodeType.StoragePool:
                taltanorTreeNode.text = diskArrayTopology.NodeData.PoolName;
                taltanorTreeNode.icon = (string)GetGlobalResourceObject("Images", "Img_StoragePool");
                taltanorTreeNode.id = "StoragePool" + diskArrayTopology.NodeData.PoolIdentifier.ToString("N");
                break;
            #endregion
            #region VirtualMachine
            // Virtual machines and their servers take their icon from the machine type flags
            // through GetNodeIconByType, with "VM" or "VMS" as the key part.
            case StorageTopologyNodeType.VirtualMachine:
                taltanorTreeNode.text = diskArrayTopology.NodeData.VmName;
                GetNodeIconByType(taltanorTreeNode, diskArrayTopology.NodeData.VmMachineType, "VM");
                taltanorTreeNode.id = diskArrayTopology.NodeData.VolumeIdentifier.ToString("N") + "-" + diskArrayTopology.NodeData.VmIdentifier.ToString("N");
                break;
            #endregion
            #region VirtualMachineServer
            case StorageTopologyNodeType.VirtualMachineServer:
                taltanorTreeNode.text = diskArrayTopology.NodeData.MachineName;
                GetNodeIconByType(taltanorTreeNode, diskArrayTopology.NodeData.MachineType, "VMS");
                taltanorTreeNode.id = diskArrayTopology.NodeData.VolumeIdentifier.ToString("N") + "-" + diskArrayTopology.NodeData.MachineIdentifier.ToString("N");
                break;
                #endregion
        }

        // Every node gets a no-op JavaScript link, so clicking a tree node does not navigate.
        taltanorTreeNode.action = "JavaScript:void(0)";
        return taltanorTreeNode;
    }
    /// <summary>
    /// Get the icon of node by machinetype.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="machineType"></param>
    /// <param name="virtualType"></param>
    private void GetNodeIconByType(TALTANORTreeNode node, MachineType machineType,string virtualType)
    {
        // The resource key is "Img_" + hypervisor name + virtualType + "_Normal", checked in flag
        // order with the first match winning. A type matching none of the four flags falls back to
        // the same key as the first branch.
        if ((machineType & MachineType.VMware) == MachineType.VMware)
        {
            node.icon = (string)GetGlobalResourceObject("Images", "Img_Vmware"+ virtualType + "_Normal");
        }
        else if ((machineType & MachineType.HyperV) == MachineType.HyperV)
        {
            node.icon = (string)GetGlobalResourceObject("Images", "Img_HyperV"+ virtualType + "_Normal");
        }
        else if ((machineType & MachineType.Kvm) == MachineType.Kvm)
        {
            node.icon = (string)GetGlobalResourceObject("Images", "Img_Kvm"+ virtualType + "_Normal");
        }
        else if ((machineType & MachineType.Xen) == MachineType.Xen)
        {
            node.icon = (string)GetGlobalResourceObject("Images", "Img_Xen"+ virtualType + "_Normal");
        }
        else
        {
            node.icon = (string)GetGlobalResourceObject("Images", "Img_Vmware"+ virtualType + "_Normal");
        }
    }

    /// <summary>
    /// update storagepool tag and update resource tree
    /// </summary>
    /// <param name="diskArray"></param>
    private void UpdateStoragePoolTag(DiskArray diskArray)
    {
        // The tag is always saved. IOPS settings are sent to UpdateStoragePool only when the array
        // qualifies and at least one submitted value differs from the pool's current one.
        Hashtable hashtable = new Hashtable();

        // Get the tag information
        string tag = Request["tag"];
        Guid targetGuid = TALTANORUtility.StringToGuid(Request["targetId"]);

        // Get the storage manager
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // update storagepool tag
        storageManager.SetTagByStoragePoolId(targetGuid, tag);

        // update the IOPS settings when the disk array supports IOPS control
        bool paramFlag = true;
        // Same manufacturer parsing as GetDiskarrayEditFlag, with any parse failure mapped to
        // Unknown.
        ManufacturerId manufacturer = ManufacturerId.Unknown;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturer))
        {
            manufacturer = ManufacturerId.Unknown;
        }
        // The profile is created even when the IOPS branch is skipped, but it is used only when
        // paramFlag turns false.
        StorageProfile profile = new StorageProfile();
        // The IOPS branch runs only for the one manufacturer value tested here and only when the
        // IOPS bit is set in UsesCapability.
        if (ManufacturerId.CALTETIX == (manufacturer) && StorageCapability.IOPS == (diskArray.UsesCapability & StorageCapability.IOPS))
        {

            // Parsed from the same "targetId" as targetGuid; the pool is loaded to supply its
            // PoolId and Identifier and its current IOPS values for the comparison.
            Guid storagepoolID = TALTANORUtility.StringToGuid(Request["targetId"]);
            StoragePool storagePoolParam = storageManager.GetStoragePoolForResource(storagepoolID);
            if (profile.ExtendedParameters == null)
            {
                profile.ExtendedParameters.Clear();
            }
            // The profile addresses the pool by its PoolId and the array by its identifier, and
            // carries the IOPS values as string entries.
            profile.PoolId = storagePoolParam.PoolId;
            profile.TargetGuid = diskArray.Identifier;
            profile.ExtendedParameters.Add("IOPS", "UPDATE");
            // An empty string becomes "0". An absent parameter arrives as null, which is not equal
            // to "", and is stored unchanged.
            String IOPSguid = Request["iopsguid"] == "" ? "0" : Request["iopsguid"];
            profile.ExtendedParameters.Add("IOPSGuide", IOPSguid);
            profile.ExtendedParameters.Add("LimitEnable", Request["iopslimitenable"]);
            profile.ExtendedParameters.Add("ReservationEnable", Request["iopsreservationenable"]);
            profile.ExtendedParameters.Add("ReservationControlThreshold", Request["iopsthreshold"]);
            String iopslimit = Request["iopslimit"] == "" ? "0" : Request["iopslimit"];
            profile.ExtendedParameters.Add("LimitDefault", iopslimit);
            String iopsreservation = Request["iopsreservation"] == "" ? "0" : Request["iopsreservation"];
            profile.ExtendedParameters.Add("ReservationDefault", iopsreservation);
            profile.ExtendedParameters.Add("StoragePoolIdentifier", storagePoolParam.Identifier.ToString());
            // Each submitted string is compared with ToString of the pool's current value, and any
            // mismatch sets paramFlag to false. For example, a pool whose LimitEnable is true
            // renders as "True", so a submitted "true" counts as a change and triggers the update.
            if (profile.ExtendedParameters["IOPSGuide"].Equals(storagePoolParam.IOPSGuide.ToString()))
            {
                if (profile.ExtendedParameters["LimitEnable"].Equals(storagePoolParam.LimitEnable.ToString()))
                {
                    if (profile.ExtendedParameters["ReservationEnable"].Equals(storagePoolParam.ReservationEnable.ToString()))
                    {
                        if (profile.ExtendedParameters["ReservationControlThreshold"].Equals(storagePoolParam.ReservationControlThreshold.ToString()))
                        {
                            if (profile.ExtendedParameters["LimitDefault"].Equals(storagePoolParam.LimitDefault.ToString()))
                            {
                                if (profile.ExtendedParameters["ReservationDefault"].Equals(storagePoolParam.ReservationDefault.ToString()))
                                {
                                    paramFlag = true;
                                }
                                else
                                {
                                    paramFlag = false;
                                }
                            }
                            else
                            {
                                paramFlag = false;
                            }
                        }
                        else
                        {
                            paramFlag = false;
                        }
                    }
                    else
                    {
                        paramFlag = false;
                    }
                }
                else
                {
                    paramFlag = false;
                }
            }
            else
            {
                paramFlag = false;
            }
        }

        // paramFlag stays true, and no pool update is sent, when the IOPS branch did not run or
        // every value matched.
        if (!paramFlag)
        {
            storageManager.UpdateStoragePool(profile);
        }
        // The pool list is rebuilt so the response shows the new tag; this also adds the pools'
        // sizes onto the page's running totals, which nothing reads afterwards in this path.
        int storagepoolCount = TALTANORUtility.GetCurrentPageSize(Request["StoragePoolmaxRow"], "Resource", "Storage.Detail.StoragePool.PageSizes");
        TALTANORTableView storagepoolTableView = CreateStoragePoolListView(diskArray, storagepoolCount);
        hashtable.Add("storagepoollisttable", storagepoolTableView);
        //save the page
        TALTANORUtility.SaveDetailTableView(storagepoolTableView, "storagepoollisttable", true);

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
    }
    /// <summary>
    /// update diskvolume tag and update resource tree
    /// </summary>
    /// <param name="diskArray"></param>
    private void UpdateDiskVolumeTag(DiskArray diskArray)
    {
        // Saves the volume tag, then sends UpdateDiskVolume only if the editable name or size, or
        // the IOPS limits, differ from the volume's current values.
        Hashtable hashtable = new Hashtable();

        // Get the tag information
        string tag = Request["tag"];
        Guid targetGuid = TALTANORUtility.StringToGuid(Request["targetId"]);

        // Get the storage manager
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // update diskvolume tag
        storageManager.SetTagByDiskVolumeId(targetGuid, tag);

        // Read after the tag is saved; its name, size and number become the profile's baseline,
        // and its current values drive every comparison below.
        DiskVolumeDetail diskBefore = storageManager.GetDiskVolumeDetail(targetGuid);
        StorageProfile profile = new StorageProfile();

        if (profile.ExtendedParameters == null)
        {
            profile.ExtendedParameters.Clear();
        }
        // The current name and size are passed as OldVolumeName and OldVolumeSize so the update
        // can identify the volume as it was before the change.
        profile.ExtendedParameters.Add("OldVolumeName", diskBefore.Name);
        profile.ExtendedParameters.Add("OldVolumeSize", diskBefore.Size.ToString());
        profile.Number = diskBefore.Number;

        // paramFlag here means "name and size unchanged"; it stays false when diskArray is null,
        // so that case always sends an update.
        bool paramFlag = false;
        // Update volume name and size,check the update parameters
        if (diskArray != null)
        {
            profile.TargetGuid = diskArray.Identifier;
            // The array type decides what is editable: for the first four types only the name can
            // change and the size is kept; for "SMI-S" both can change; any other type is treated
            // as unchanged.
            switch (diskArray.Type)
            {
                case "iStorage":
                case "SeldaTor":
                case "CLARiX":
                case "CLARiiON":

                    profile.Name = Request["volumename"];
                    profile.Size = diskBefore.Size;
                    paramFlag = diskBefore.Name.Equals(profile.Name);

                    break;
                case "SMI-S":
                    profile.Name = Request["volumename"];
                    // The submitted size is multiplied by 1024, so "10" becomes 10240 before it is
                    // compared with the stored size.
                    profile.Size = TALTANORUtility.ParseStringToInt(Request["volumesize"]) * 1024;

                    // Counts as unchanged only when both the name and the scaled size match the
                    // current volume.
                    paramFlag = diskBefore.Name.Equals(profile.Name) ? (diskBefore.Size == profile.Size) : false;

                    break;
                default:
                    paramFlag = true;
                    break;
            }
        }
        else
        {
            // Without an array, the profile keeps the current name and size.
            profile.Name = diskBefore.Name;
            profile.Size = diskBefore.Size;
        }

        //check manufactuter.Manufacturer in enum class
        ManufacturerId manufacturer = ManufacturerId.Unknown;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturer))
        {
            manufacturer = ManufacturerId.Unknown;
        }
        // paramFlag2 tracks the IOPS settings separately and stays true when the array does not
        // qualify for IOPS control.
        bool paramFlag2 = true;
        if (ManufacturerId.CALTETIX == (manufacturer) && StorageCapability.IOPS == (diskArray.UsesCapability & StorageCapability.IOPS))
        {
            // Empty limit or reservation strings become 0; other strings go through
            // ParseStringToInt.
            int paramFlagLimit = Request["iopslimit"] == "" ? 0 : TALTANORUtility.ParseStringToInt(Request["iopslimit"]);
            int paramFlagReservation = Request["iopsreservation"] == "" ? 0 : TALTANORUtility.ParseStringToInt(Request["iopsreservation"]);
            string paramFlagRecord = Request["iopsrecord"];

            // The integers and the record flag are compared as strings with the volume's Limit,
            // Reservation and LimitReport. For example, an empty limit gives 0, whose string "0"
            // matches a stored limit of 0.
            if (paramFlagLimit.ToString().Equals(diskBefore.Limit.ToString()))
            {
                if (paramFlagReservation.ToString().Equals(diskBefore.Reservation.ToString()))
                {
                    if (paramFlagRecord.Equals(diskBefore.LimitReport.ToString()))
                    {
                        paramFlag2 = true;
                    }
                    else
                    {
                        paramFlag2 = false;
                    }
                }
                else
                {
                    paramFlag2 = false;
                }
            }
            else
            {
                paramFlag2 = false;
            }
            // IOPS fields are added to the profile only when something differs, so an unchanged
            // IOPS setup sends no IOPS entries even if the name changed.
            if (!paramFlag2)
            {
                profile.ExtendedParameters.Add("IOPS", "UPDATE");
                profile.Limit = paramFlagLimit;
                profile.Reservation = paramFlagReservation;
                //set LimitReport
                profile.ExtendedParameters.Add("LimitReport", paramFlagRecord);
            }
        }

        // A single UpdateDiskVolume call covers both the name or size change and the IOPS change.
        if ((!paramFlag) || (!paramFlag2))
        {
            storageManager.UpdateDiskVolume(profile);

        }

        // The volume list is rebuilt at the requested page size so the response shows the new tag.
        int diskvolumeCount = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.List.PageSizes");
        TALTANORTableView diskvolumeTableView = CreateDiskVolumeListView(diskArray, diskvolumeCount);
        hashtable.Add("diskvolumelisttable", diskvolumeTableView);
        //save the page
        TALTANORUtility.SaveDetailTableView(diskvolumeTableView, "diskvolumelisttable", true);

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
    }

    /// <summary>
    /// Create Port ListView
    /// </summary>
    /// <param name="devicePorts"></param>
    /// <returns></returns>
    private TALTANORTableView CreatePortListView(DevicePort[] devicePorts, int maxRow)
    {
        // The port view is sorted on column 0, the port name, and saved under "portlisttable"
        // before being returned.
        TALTANORTableView portListTALTANORTableView = InitPortListTable(devicePorts, maxRow);
        portListTALTANORTableView.tableModel.Sort(0, true);
        TALTANORUtility.SaveDetailTableView(portListTALTANORTableView, "portlisttable");
        return portListTALTANORTableView;
    }
    /// <summary>
    /// Create storagepoolTag ListView
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private TALTANORTableView CreateStoragePoolTagListView(DiskArray diskArray, int maxRow)
    {
        // StorageUtility builds the tag list from the array with this page, the row limit and the
        // literal 6; the result is sorted on column 0 and saved.
        TALTANORTableView storagepoolTagListTALTANORTableView = StorageUtility.InitStoragePoolTagListTable(diskArray, this, maxRow, 6);
        storagepoolTagListTALTANORTableView.tableModel.Sort(0, true);
        TALTANORUtility.SaveDetailTableView(storagepoolTagListTALTANORTableView, "storagepooltaglisttable");
        return storagepoolTagListTALTANORTableView;
    }

    /// <summary>
    /// Create DiskVolume ListView
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private TALTANORTableView CreateDiskVolumeListView(DiskArray diskArray, int maxRow)
    {
        // Only volumes whose status is Managed appear in the list.
        List<DiskVolumeDetail> diskVolumes = GetManagedDiskVolume(diskArray);

        // The volume table receives the row limit, the literal 9, and the array id from the
        // request in 32-digit form.
        TALTANORTableView diskvolumeListTALTANORTableView = StorageUtility.InitDiskVolumeListTable(diskVolumes, maxRow, 9, TALTANORUtility.StringToGuid(Request["id"]).ToString("N"));
        // The custom sorter gives column 3 an IntComparator so that column orders by number rather
        // than by text; the table is then sorted on column 0.
        TALTANORTableRowSorter taltanorTableRowSorter = new TALTANORTableRowSorter();
        taltanorTableRowSorter.SetModel(diskvolumeListTALTANORTableView.tableModel);
        IntComparator compare2 = new IntComparator();
        taltanorTableRowSorter.SetComparator(compare2, 3);
        diskvolumeListTALTANORTableView.tableModel.SetSorter(taltanorTableRowSorter);
        diskvolumeListTALTANORTableView.tableModel.Sort(0, true);
        return diskvolumeListTALTANORTableView;
    }

    /// <summary>
    /// Get Managed DiskVolume
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private List<DiskVolumeDetail> GetManagedDiskVolume(DiskArray diskArray)
    {
        // Asks the storage manager for volume details of this array filtered to
        // ManagedStatus.Managed.
        List<DiskVolumeDetail> resultList = null;

        IStorageManager storageManage = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        resultList = storageManage.EnumerateDiskVolumeDetailByDiskArrayId(diskArray.Identifier, ManagedStatus.Managed);

        return resultList;
    }

    /// <summary>
    /// init the editStoragePool dialog
    /// </summary>
    /// <param name="diskArray"></param>
    private void initStoragePoolEditPage(DiskArray diskArray)
    {
        // Returns the pool's edit-dialog data and "iopsflag", which is true only under the same
        // manufacturer and IOPS-bit rule used by UpdateStoragePoolTag.
        Hashtable hashtable = new Hashtable();
        //get the storagepool id
        Guid storagepoolID = TALTANORUtility.StringToGuid(Request["storagepoolid"]);
        //get the storage manager
        IStorageManager storageManage = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        //get the storagepool
        StoragePool storagePool = storageManage.GetStoragePoolForResource(storagepoolID);
        //iops flag
        bool iopsflag = false;
        ManufacturerId manufacturer = ManufacturerId.Unknown;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturer))
        {
            manufacturer = ManufacturerId.Unknown;
        }
        if (ManufacturerId.CALTETIX == (manufacturer) && StorageCapability.IOPS == (diskArray.UsesCapability & StorageCapability.IOPS))
        {
            iopsflag = true;
        }

        // The flag is passed to initStoragePoolInfo and also echoed on its own, so the client can
        // decide whether to show IOPS fields.
        hashtable.Add("storagepoolordiskvolumeinfo", StorageUtility.initStoragePoolInfo(storagePool, iopsflag));
        hashtable.Add("iopsflag", iopsflag);
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
    }
    /// <summary>
    /// init the editdiskvolume dialog
    /// </summary>
    /// <param name="diskArray"></param>
    private void initDiskVolumeEditPage(DiskArray diskArray)
    {
        // Counterpart of initStoragePoolEditPage for a volume: it reads "diskvolumeid" and applies
        // the same IOPS rule.
        Hashtable hashtable = new Hashtable();
        //get the diskvolume id
        Guid diskvolumeID = TALTANORUtility.StringToGuid(Request["diskvolumeid"]);
        //get the storage manager
        IStorageManager storageManage = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        //get the diskvolume
        DiskVolumeDetail diskVolume = storageManage.GetDiskVolumeDetail(diskvolumeID);
        //iops flag
        bool iopsflag = false;
        ManufacturerId manufacturer = ManufacturerId.Unknown;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturer))
        {
            manufacturer = ManufacturerId.Unknown;
        }
        if (ManufacturerId.CALTETIX == (manufacturer) && StorageCapability.IOPS == (diskArray.UsesCapability & StorageCapability.IOPS))
        {
            iopsflag = true;
        }
        hashtable.Add("storagepoolordiskvolumeinfo", StorageUtility.initDiskVolumeInfo(diskVolume, iopsflag));
        hashtable.Add("iopsflag", iopsflag);
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
    }
    /// <summary>
    /// release the specified diskvolume
    /// </summary>
    private void ReleaseDiskVolume()
    {
        //get the selected id
        Guid[] diskVolumeIdArray = TALTANORUtility.StringToGuidArray(Request["selected"]);

        // An empty selection returns without calling the storage manager.
        if (diskVolumeIdArray.Length == 0)
        {
            return;
        }

        //get the storage manager
        IStorageManager storageManage = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        //make the selected id as discovered.
        storageManage.ChangeDiskVolumeManagedStatus(ManagedStatus.Discovered, diskVolumeIdArray);
    }
    /// <summary>
    /// Get selected id list
    /// </summary>
    private string[] GetSelectedId(string selected)
    {
        string[] MachineIdList = null;

        MachineIdList = TALTANORUtility.StringSplit(selected);

        return MachineIdList;
    }

    /// <summary>
    /// Init the Information of Base
    /// </summary>
    /// <param name="diskArray"></param>
    /// <param name="policy"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitBaseInfoTable(DiskArray diskArray, PolicyCollection policy)
    {
        // The base table holds the array itself, and its model turns it into label and value rows,
        // followed by one row for each policy.
        TALTANORObjectTableView objectTableView = new TALTANORObjectTableView();

        BaseInfoTableModel baseTableModel = new BaseInfoTableModel(this, policy);
        baseTableModel.SetObject(diskArray);
        objectTableView.tableModel = baseTableModel;




        return objectTableView;
    }
    /// <summary>
    /// Init the Information of Usage
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitUsageInfoTable(DiskArray diskArray)
    {
        TALTANORObjectTableView objectTableView = new TALTANORObjectTableView();

        // The totals and flags are copied into the model when it is constructed, so they must
        // already be filled by the storage pool list built earlier in the request.
        UsageInfoTableModel storageTableModel = new UsageInfoTableModel(this, spsize, spusage, physicalsize, consumedsize, isExist_Over60, isExist_Over80, allDvCount);
        storageTableModel.SetObject(diskArray);
        objectTableView.tableModel = storageTableModel;


        return objectTableView;
    }
    /// <summary>
    /// Create the ListView 
    /// </summary>
    /// <param name="diskArray"></param>
    /// <returns></returns>
    private TALTANORTableView CreateStoragePoolListView(DiskArray diskArray, int maxRow)
    {
        TALTANORTableView storagePoolListView;

        // The pool list is built with the raw request id as its parent id, which turns each pool
        // name into a link, and is sorted on column 0.
        storagePoolListView = InitStoragePoolListTable(diskArray, maxRow, Request["id"]);
        storagePoolListView.tableModel.Sort(0, true);
        return storagePoolListView;
    }

    private TALTANORTableView InitStoragePoolListTable(DiskArray diskArray, int maxRow, string parentid)
    {
        // Besides building the table, this adds each pool's size, usage, physical size and
        // consumed size onto the page totals and sets the threshold flags.
        IStorageManager storageManange = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        List<StoragePool> spList = storageManange.EnumerateStoragePoolForResourceByDiskArrayId(diskArray.Identifier);
        // The totals are added with += and never reset here, so a second call in the same request
        // would add the pools in again.
        spCount = spList.Count;
        foreach(StoragePool item in spList){
            long size = item.Size;
            long usage = item.Usage;
            long physicalSize = item.PhysicalSize;
            long consumedSize = item.ConsumedSize;
            spsize = spsize + size;
            spusage = spusage + usage;
            physicalsize = physicalsize + physicalSize;
            consumedsize = consumedsize + consumedSize;

            // The flags test each pool's own consumed-to-physical percentage, not the sum. For
            // example, one pool at 70 of 100 sets only the 60 flag, and a pool at 85 of 100 sets
            // both.
            if (TALTANORUtility.GetRatePercent(consumedSize, physicalSize) >= 60.0f)
            {
                isExist_Over60 = true;
            }
            if (TALTANORUtility.GetRatePercent(consumedSize, physicalSize) >= 80.0f)
            {
                isExist_Over80 = true;
            }
        }
        TALTANORTableView tableView = new TALTANORTableView();

        StoragePoolListTableModel storagePoolListTableModel = new StoragePoolListTableModel(this,parentid);
        // The objects and the row ids are parallel arrays, so row i is identified by pool i's
        // Guid.
        storagePoolListTableModel.SetObjects(spList.ToArray(), setRowId(spList));
        tableView = TALTANORUtility.CreateTALTANORTableView(storagePoolListTableModel, maxRow);

        return tableView;
    }

    private string[] setRowId(List<StoragePool> poolList)
    {
        // Row ids use the 32-digit Guid format and keep the list order.
        string[] rowIds = new string[poolList.Count];
        for (int i = 0; i < poolList.Count; i++)
        {
            rowIds[i] = poolList[i].Identifier.ToString("N");
        }
        return rowIds;
    }

    /// <summary>
    /// Reads the rows on the client's current page and the saved view for the named table, then
    /// rebuilds the list at the saved page size. GetAutoUpdateInfo compares the rebuilt view with
    /// those rows.
    /// </summary>
    private Hashtable RegularlyUpdate(DiskArray diskArray, string tableName)
    {
        // Get the row information of currentpage(which need to refresh)
        TALTANORTableRow[] currentRows = TALTANORUtility.GetCurrentPageRows(tableName);
        // Get the tableview information  in the request
        TALTANORTableView currentTableView = TALTANORUtility.GetDetailTableView(tableName);

        TALTANORTableView refreshTableView = null;
        // check the current rows information
        if (currentRows != null && currentRows.Length > 0)
        {
            // if the list need to refresh , get current listview through selecetd id
            if (tableName == "diskvolumelisttable")
            {
                // Any table name other than "diskvolumelisttable" is rebuilt as the storage pool
                // list.
                refreshTableView = CreateDiskVolumeListView(diskArray,currentTableView.maxRows);
            }
            else
            {
                refreshTableView = CreateStoragePoolListView(diskArray, currentTableView.maxRows);
            }
        }
        // analyses the refresh information
        return TALTANORUtility.GetAutoUpdateInfo(tableName, refreshTableView, currentRows);
    }

    /// <summary>
    /// The port model has two columns, name and permanent address; a null or empty port array
    /// leaves it with no objects, so the table renders empty.
    /// </summary>
    private static TALTANORTableView InitPortListTable(DevicePort[] devicePort, int maxRow)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        PortListTableModel portListTableModel = new PortListTableModel(2);
        if (devicePort != null && devicePort.Length > 0)
        {
            portListTableModel.SetObjects(devicePort, GetPortRowId(devicePort));
        }
        tableView = TALTANORUtility.CreateTALTANORTableView(portListTableModel, maxRow);

        return tableView;
    }

    private static string[] GetPortRowId(DevicePort[] devicePorts)
    {
        // Row ids follow the port order and come from GuidToString of each port's identifier.
        string[] rowIds = new string[devicePorts.Length];
        for (int i = 0; i < devicePorts.Length; i++)
        {
            rowIds[i] = TALTANORUtility.GuidToString(devicePorts[i].Identifier);
        }
        return rowIds;
    }

    private void ErrorResetDiskArray()
    {
        // Resets the hardware status of this one array, passing it as a single-element id array
        // tagged as ElementType.DiskArray.
        ICustomObjectManager customObjectManage = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;

        Guid diskArrayId = TALTANORUtility.StringToGuid(Request["id"]);
        Guid[] objectId = { diskArrayId };
        customObjectManage.ResetObjectHardwareStatus(objectId, ElementType.DiskArray);
    
    }

    /// <summary>
    /// Base information of table model
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// The page and the policy list are kept from the constructor; the policy list replaces the
        /// empty collection created at declaration.
        /// </summary>
        private Resource_Storage_Action_DiskArrayDetailAction page;
        private PolicyCollection policy = new PolicyCollection();
        public BaseInfoTableModel(Resource_Storage_Action_DiskArrayDetailAction page, PolicyCollection policy)
        {
            this.page = page;
            this.policy = policy;

        }

        /// <summary>
        /// One label/value row per attribute. CALTETIX arrays add IP address and controller IP rows,
        /// and each policy adds a "#n" row numbered from 1. Any other object yields no rows.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is DiskArrayDetail)
            {
                // Rows are appended in display order: name, serial number, type, number, then the
                // manufacturer-specific rows, then the four status rows.
                DiskArrayDetail diskArrayDetail = obj as DiskArrayDetail;
                List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
                List<TALTANORTableRow> infoRows = new List<TALTANORTableRow>();

                TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(Messages.Text_Name);
                // Only the first row's two cells get explicit 50% widths.
                nameCell.width = "50%";
                cellList.Add(nameCell);
                TALTANORTableCell nameCellValue = TALTANORTableCell.CreateTextCell(diskArrayDetail.Name);
                nameCellValue.width = "50%";
                cellList.Add(nameCellValue);
                TALTANORTableRow nameRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(nameRow);


                TALTANORTableCell SerialNumberCell = TALTANORTableCell.CreateTextCell(Messages.Text_SerialNumber);
                cellList.Add(SerialNumberCell);
                TALTANORTableCell SerialNumberCellValue = TALTANORTableCell.CreateTextCell(diskArrayDetail.SerialNumber);
                cellList.Add(SerialNumberCellValue);
                TALTANORTableRow SerialNumberRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(SerialNumberRow);

                TALTANORTableCell typeCell = TALTANORTableCell.CreateTextCell(Messages.Text_Type2);
                cellList.Add(typeCell);
                TALTANORTableCell typeCellValue = TALTANORTableCell.CreateTextCell(diskArrayDetail.Type);
                cellList.Add(typeCellValue);
                TALTANORTableRow typeRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(typeRow);

                TALTANORTableCell numberCell = TALTANORTableCell.CreateTextCell(Messages.Text_Number);
                cellList.Add(numberCell);
                TALTANORTableCell numberCellValue = TALTANORTableCell.CreateTextCell(diskArrayDetail.Number);
                cellList.Add(numberCellValue);
                TALTANORTableRow numberRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(numberRow);

                // Parsed the same way as elsewhere, and used only to decide whether the IP address
                // rows appear.
                ManufacturerId manufacturer = ManufacturerId.Unknown;
                if (!Enum.TryParse(diskArrayDetail.Manufacturer, out manufacturer))
                {
                    manufacturer = ManufacturerId.Unknown;
                }
                if (ManufacturerId.CALTETIX == (manufacturer))
                {
                    TALTANORTableCell IPCell = TALTANORTableCell.CreateTextCell(Messages.Text_IPAddress);
                    cellList.Add(IPCell);
                    // A null IpAddress is shown as an empty string rather than being converted.
                    TALTANORTableCell IPCellValue = TALTANORTableCell.CreateTextCell((diskArrayDetail.IpAddress == null) ? ("") : (diskArrayDetail.IpAddress.ToString()));
                    cellList.Add(IPCellValue);
                    TALTANORTableRow IPRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                    infoRows.Add(IPRow);

                    TALTANORTableCell ctrlIPCell = TALTANORTableCell.CreateTextCell(Messages.Text_ControllerIPAddress);
                    cellList.Add(ctrlIPCell);
                    // Without a "ControllerIPAddress" entry the cell shows the none symbol;
                    // otherwise the comma-separated value becomes a container cell of text cells,
                    // each followed by a line break.
                    if (!diskArrayDetail.ExtendedParameters.ContainsKey("ControllerIPAddress"))
                    {
                        TALTANORTableCell ctrlIPCellValue = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                        cellList.Add(ctrlIPCellValue);
                    }
                    else
                    {
                        TALTANORTableCell ctrlIPCellValue = new TALTANORTableCell();
                        ctrlIPCellValue.type = "container";
                        List<TALTANORTableCell> cellArr = new List<TALTANORTableCell>();
                        string[] ips = diskArrayDetail.ExtendedParameters["ControllerIPAddress"].Split(new char[] { ',' });
                        // The loop covers every element except the last one from Split. For
                        // example, "a,b," splits into "a", "b" and "" and renders a and b.
                        for (int i = 0; i < ips.Length - 1; i++)
                        {
                            TALTANORTableCell ipCell = TALTANORTableCell.CreateTextCell(ips[i]);
                            cellArr.Add(ipCell);

                            TALTANORTableCell cell = new TALTANORTableCell();
                            cell.type = "breakLine";
                            cellArr.Add(cell);
                        }

                        ctrlIPCellValue.cells = cellArr.ToArray();
                        cellList.Add(ctrlIPCellValue);
                    }
                    TALTANORTableRow ctrlIPRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                    infoRows.Add(ctrlIPRow);
                }

                TALTANORTableCell mgtStatusCell = TALTANORTableCell.CreateTextCell(Messages.Text_ManagementStatus);
                cellList.Add(mgtStatusCell);
                // The management status cell combines the sub-status and the managed status.
                TALTANORTableCell mgtStatusCellValue = TALTANORUtility.CreateResourceManageStatusCell(diskArrayDetail.ManagedSubStatus, diskArrayDetail.ManagedStatus);
                cellList.Add(mgtStatusCellValue);
                TALTANORTableRow mgtStatusRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(mgtStatusRow);

                TALTANORTableCell sumStatusCell = TALTANORTableCell.CreateTextCell(Messages.Text_SummaryStatus);
                cellList.Add(sumStatusCell);
                TALTANORTableCell sumStatusCellValue = TALTANORUtility.CreateSummaryStatusCell(diskArrayDetail.SummaryStatus);
                cellList.Add(sumStatusCellValue);
                TALTANORTableRow sumStatusRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(sumStatusRow);

                TALTANORTableCell hwStatusCell = TALTANORTableCell.CreateTextCell(Messages.Text_HardwareStatus);
                cellList.Add(hwStatusCell);
                TALTANORTableCell hwStatusCellValue = TALTANORUtility.CreateHardwareStatusCell(diskArrayDetail.HardwareStatus);
                cellList.Add(hwStatusCellValue);
                TALTANORTableRow hwStatusRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(hwStatusRow);

                TALTANORTableCell opStatusCell = TALTANORTableCell.CreateTextCell(Messages.Text_OperationalStatus);
                cellList.Add(opStatusCell);
                TALTANORTableCell opStatusCellValue = TALTANORUtility.CreateOperationalStatusCell(diskArrayDetail.OperationalStatus);
                cellList.Add(opStatusCellValue);
                TALTANORTableRow opStatusRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
                infoRows.Add(opStatusRow);
                // Policy rows are created with TALTANORTableRow(1) directly and added after the
                // status rows in collection order.
                if (policy != null && policy.Count > 0)
                {
                    List<TALTANORTableRow> policyInfoRow = new List<TALTANORTableRow>();
                    for (int i = 0; i < policy.Count; i++)
                    {
                        TALTANORTableRow row = new TALTANORTableRow(1);
                        TALTANORTableCell policyNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_PolicyName + "#" + (i + 1));
                        TALTANORTableCell policyNameCellValue = TALTANORTableCell.CreateTextCell(policy[i].Name);
                        row.cells = new TALTANORTableCell[] { policyNameCell, policyNameCellValue };
                        policyInfoRow.Add(row);
                    }
                    infoRows.AddRange(policyInfoRow);
                }
                return infoRows.ToArray();
               
            }

            // Any object other than a DiskArrayDetail produces no rows.
            return new TALTANORTableRow[0];
        }

    }
    /// <summary>
    /// Storage information of table model
    /// </summary>
    private class UsageInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Keeps the totals and flags as they stood when the model was created; later changes to
        /// the page fields do not affect it.
        /// </summary>
        private Resource_Storage_Action_DiskArrayDetailAction page;
        private long spoolsize;
        private long spoolusage;
        private long spoolphysicalsize;
        private long spoolconsumedsize;
        private bool isexist_over60;
        private bool isexist_over80;
        private int alldvcount;
        public UsageInfoTableModel(Resource_Storage_Action_DiskArrayDetailAction page, long spsize, long spusage, long physicalsize, long consumedsize, bool isExist_Over60, bool isExist_Over80,int allDvCount)
        {
            this.page = page;
            this.spoolsize = spsize;
            this.spoolusage = spusage;
            this.spoolphysicalsize = physicalsize;
            this.spoolconsumedsize = consumedsize;
            this.isexist_over60 = isExist_Over60;
            this.isexist_over80 = isExist_Over80;
            this.alldvcount = allDvCount;
        }

        /// <summary>
        /// Produces six rows: pool count, volume counts, total capacity, allocated capacity,
        /// physical capacity and real usage, plus one alarm row when either threshold flag is set.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            float percent = 0f;
            string format = "";

            if (obj is DiskArrayDetail)
            {
                DiskArrayDetail diskArrayDetail = obj as DiskArrayDetail;
                List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();

                TALTANORTableCell totalValueNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_StoragePoolNumber);
                cellList.Add(totalValueNameCell);

                // The pool count comes from the detail's StoragePoolCount, not from the page's
                // spCount.
                int storageCount = diskArrayDetail.StoragePoolCount;
                TALTANORTableCell totalValueCell = TALTANORTableCell.CreateTextCell(storageCount.ToString());
                cellList.Add(totalValueCell);


                TALTANORTableRow totalValueRow = TALTANORUtility.CreateTALTANORTableRow(cellList);

                TALTANORTableCell diskVolumNumberCell = TALTANORTableCell.CreateTextCell(Messages.Text_DiskVolumeNumber + "(" + Messages.Text_ManagedStatus + ")");
                cellList.Add(diskVolumNumberCell);

                // Shows the total volume count followed by the managed count in brackets; for
                // example 12 volumes of which 8 are managed appear as "12(8)".
                TALTANORTableCell diskVolumNumberCellValue = TALTANORTableCell.CreateTextCell(alldvcount + "(" + diskArrayDetail.DiskVolumeCount.ToString() + ")");
                cellList.Add(diskVolumNumberCellValue);

                TALTANORTableRow diskVolumeNumberRow = TALTANORUtility.CreateTALTANORTableRow(cellList);

                TALTANORTableCell totalCapacityCell = TALTANORTableCell.CreateTextCell(Messages.Text_LimitSize);
                cellList.Add(totalCapacityCell);

                TALTANORTableCell totalCapacityCellValue = TALTANORTableCell.CreateTextCell(StorageUtility.GetOptimizedSizeAndUnits(spoolsize));
                cellList.Add(totalCapacityCellValue);

                TALTANORTableRow totalCapacityRow = TALTANORUtility.CreateTALTANORTableRow(cellList);

                TALTANORTableCell allocatedCapacityCell = TALTANORTableCell.CreateTextCell(Messages.Text_AllocatedSize);
                cellList.Add(allocatedCapacityCell);

                // Allocated percentage is total usage over total size; for example a usage of 50
                // on a size of 200 gives 25, formatted through the page's "Text_Format_F0"
                // resource.
                percent = TALTANORUtility.GetRatePercent(spoolusage, spoolsize);
                format = StorageUtility.GetOptimizedSizeAndUnits(spoolusage);

                // The progress cell uses the formatted percentage as its first and last arguments,
                // 50 as its numeric argument, the usage text and the colour "#00BFFF".
                TALTANORTableCell allocatedCapacityCellValue = TALTANORTableCell.CreateProgressCell(string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent), 50, format, "#00BFFF", string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent));
                cellList.Add(allocatedCapacityCellValue);

                TALTANORTableRow allocatedCapacityRow = TALTANORUtility.CreateTALTANORTableRow(cellList);


                TALTANORTableCell physicalCell = TALTANORTableCell.CreateTextCell(Messages.Text_PhysicsVolume);
                cellList.Add(physicalCell);
                TALTANORTableCell physicalCellValue = TALTANORTableCell.CreateTextCell(StorageUtility.GetOptimizedSizeAndUnits(spoolphysicalsize));
                cellList.Add(physicalCellValue);

                TALTANORTableRow physicalRow = TALTANORUtility.CreateTALTANORTableRow(cellList);

                TALTANORTableCell realUsageCell = TALTANORTableCell.CreateTextCell(Messages.Text_RealUsage);
                cellList.Add(realUsageCell);

                // Real usage is the summed consumed size over the summed physical size and is
                // drawn by StorageUtility's progress cell with Vector.Positive.
                percent = TALTANORUtility.GetRatePercent(spoolconsumedsize, spoolphysicalsize);
                format = StorageUtility.GetOptimizedSizeAndUnits(spoolconsumedsize);

                TALTANORTableCell realUsageCellValue = StorageUtility.CreateProgressCell(percent, format, StorageUtility.Vector.Positive);
                cellList.Add(realUsageCellValue);

                TALTANORTableRow realUsageInfoRow = TALTANORUtility.CreateTALTANORTableRow(cellList);



                // A single alarm row spans both columns. The 80 flag takes precedence and shows
                // the error image with the over-80 message; the 60 flag alone shows the warning
                // image with the over-60 message.
                if (isexist_over60 || isexist_over80)
                {
                    TALTANORTableRow alarmRow = new TALTANORTableRow(1);
                    TALTANORTableCell alarmCell;
                    if (isexist_over80)
                    {
                        alarmCell = TALTANORTableCell.CreateImageTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Warning_Capacity_Over80"), Images.Img_Resource_Error, "");
                    }
                    else
                    {
                        alarmCell = TALTANORTableCell.CreateImageTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Warning_Capacity_Over60"), Images.Img_Resource_Warning, "");
                    }
                    alarmCell.colSpan = "2";
                    alarmRow.cells = new TALTANORTableCell[] { alarmCell };

                    return new TALTANORTableRow[]{
                        totalValueRow,
                        diskVolumeNumberRow,
                        totalCapacityRow,
                        allocatedCapacityRow,
                        physicalRow,
                        realUsageInfoRow,
                        alarmRow
                    };
                }
                return new TALTANORTableRow[]{
                        totalValueRow,
                        diskVolumeNumberRow,
                        totalCapacityRow,
                        allocatedCapacityRow,
                        physicalRow,
                        realUsageInfoRow
                    };
            }
            // Objects other than DiskArrayDetail produce no rows.
            return new TALTANORTableRow[0];
        }

    }
    /// <summary>
    /// StoragePool information of table model
    /// </summary>
    private class StoragePoolListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Ten columns, indices 0 to 9: name, RAID type, disk type, capacity, allocation, physical
        /// capacity, real usage, volume count, tag and edit icon.
        /// </summary>
        public const int COLUMN_COUNT = 10;
        private IStorageManager storageManager;
        private Resource_Storage_Action_DiskArrayDetailAction page;
        private string parentId;

        public StoragePoolListTableModel(Resource_Storage_Action_DiskArrayDetailAction page, string parentid)
            : base(COLUMN_COUNT)
        {
            this.page = page;
            // The parent id decides whether the name column renders as a link.
            this.storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            this.parentId = parentid;
        }

        /// <summary>
        /// Every column casts the row object to StoragePool, and any column index outside 0 to 9
        /// returns an empty default cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell taltanorTableCell = new TALTANORTableCell();
            StoragePool storagePool = obj as StoragePool;
            float percent = 0f;
            string format = "";
            switch (column)
            {
                #region Storage Tag
                case 0:
                    string imageUrl = StorageUtility.GetStoragePoolIcon(storagePool);
                    string toopTip = TALTANORUtility.GetResourceTooltip(storagePool);

                    // Without a parent id the name is plain image text; otherwise it links to the
                    // pool detail view. Either way the name is also the sort value.
                    if (string.IsNullOrEmpty(parentId))
                    {
                        string text = storagePool.Name;
                        taltanorTableCell = TALTANORTableCell.CreateImageTextCell(text, imageUrl, toopTip);
                        taltanorTableCell.SetSortValue(text);

                    }
                    else
                    {
                        // The parent id is parsed and re-emitted in 32-digit form so that the
                        // script receives the same format as the pool id.
                        string parentGuid = TALTANORUtility.StringToGuid(parentId).ToString("N");
                        // The script call opens the pool detail view and passes the same action,
                        // id and parentId in both parameters and actionParameters.
                        string toolTipUrl = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + storagePool.Identifier.ToString("N") + "',parentId:'" + parentGuid + "'},actionParameters:{action : 'show',id :'" + storagePool.Identifier.ToString("N") + "',parentId:'" + parentGuid + "'}})";
                        string text = storagePool.Name;
                        taltanorTableCell = TALTANORTableCell.CreateImageLinkCell(text, toolTipUrl, imageUrl, toopTip);
                        taltanorTableCell.SetSortValue(text);
                    }
                    break;
                #endregion

                #region RaidType
                case 1:
                    taltanorTableCell.type = "text";
                    taltanorTableCell.text = storagePool.RaidType;
                    taltanorTableCell.SetSortValue(storagePool.RaidType);
                    break;
                #endregion
                #region DiskType
                case 2:
                    taltanorTableCell.type = "text";
                    taltanorTableCell.text = storagePool.DiskStandardType;
                    taltanorTableCell.SetSortValue(storagePool.DiskStandardType);
                    break;
                #endregion
                #region Storage Capacity
                case 3:
                    // The cell shows the formatted size but sorts on the raw Size, so ordering
                    // follows the numeric value rather than the text.
                    taltanorTableCell.type = "number";
                    taltanorTableCell.text = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Size);
                    taltanorTableCell.SetSortValue(storagePool.Size);
                    break;
                #endregion

                #region Storage Assignment
                case 4:
                    // Allocation is usage over size for this pool, and the cell sorts on that
                    // percentage.
                    percent = TALTANORUtility.GetRatePercent(storagePool.Usage, storagePool.Size);
                    format = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Usage);

                    taltanorTableCell = TALTANORTableCell.CreateProgressCell(string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent), 50, format, "#00BFFF", string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent));
                    taltanorTableCell.SetSortValue(percent);
                    break;
                #endregion

                #region Rdm Capacity
                case 5:
                    taltanorTableCell.type = "number";
                    taltanorTableCell.text = StorageUtility.GetOptimizedSizeAndUnits(storagePool.PhysicalSize);
                    taltanorTableCell.SetSortValue(storagePool.PhysicalSize);
                    break;
                #endregion

                #region Rdm Usage
                case 6:

                    // Real usage is consumed size over physical size, drawn with the same progress
                    // style as the usage table and sorted by its percentage.
                    percent = TALTANORUtility.GetRatePercent(storagePool.ConsumedSize, storagePool.PhysicalSize);
                    format = StorageUtility.GetOptimizedSizeAndUnits(storagePool.ConsumedSize);
                    taltanorTableCell = StorageUtility.CreateProgressCell(percent, format, StorageUtility.Vector.Positive);
                    taltanorTableCell.SetSortValue(percent);
                    break;
                #endregion

                #region Disk Volume Count
                case 7:
                    taltanorTableCell.type = "number";
                    taltanorTableCell.text = storagePool.DiskVolumeCount.ToString();
                    taltanorTableCell.SetSortValue(storagePool.DiskVolumeCount);
                    break;
                #endregion

                #region Storage Pool Tag
                case 8:
                    taltanorTableCell = TALTANORTableCell.CreateTextCell(storagePool.Tag, storagePool.Tag);
                    taltanorTableCell.SetSortValue(storagePool.Tag);
                    break;
                #endregion

                #region Edit
                case 9:
                    taltanorTableCell.type = "image";
                    // The edit icon calls the client's editStoragePool function with the pool id
                    // in 32-digit form.
                    taltanorTableCell.onclick = "javascript:editStoragePool('" + storagePool.Identifier.ToString("N") + "')";
                    taltanorTableCell.src = Images.Img_Property;
                    taltanorTableCell.alt = Messages.Text_Property;
                    break;
                    #endregion
            }
            return taltanorTableCell;

        }
    }
    /// <summary>
    /// Port information of table model
    /// </summary>
    private class PortListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The column count is supplied by the caller; InitPortListTable passes 2.
        /// </summary>
        public PortListTableModel(int columnCount)
            : base(columnCount)
        {
        }
        /// <summary>
        /// Convert field value of the property to the TALTANOR Table
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="column">Column index</param>
        /// <returns>TALTANOR Table Cell</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Column 0 shows the port name and column 1 the permanent address, each sorting on its
            // own text; any other column returns an empty cell.
            TALTANORTableCell cell = new TALTANORTableCell();

            DevicePort devicePortInfo = obj as DevicePort;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(devicePortInfo.Name);
                    cell.SetSortValue(devicePortInfo.Name);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(devicePortInfo.PermanentAddress);
                    cell.SetSortValue(devicePortInfo.PermanentAddress);
                    break;
            }

            return cell;
        }
    }

}
