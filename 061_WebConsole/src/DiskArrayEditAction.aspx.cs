/*
 * Handles the add and edit requests for a disk array and picks its path from the "action" request
 * value. The two show actions fill a Hashtable with a breadcrumb node path and a type menu; the
 * edit view also adds the stored settings. The add and edit actions copy request fields onto a
 * DiskArray and pass it to the storage manager. After an add, a freshly built storage tree is
 * returned and also spliced into the tree model held by the session's perspective manager. Every
 * action ends by writing the Hashtable as JSON, so edit and unknown actions serialize an empty
 * table.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using System.Collections;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Net;
using WebConsole.Plugins;

public partial class Resource_Storage_Action_DiskArrayEditAction : TALTANORPage
{
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Storage_Action_DiskArrayEditAction).Name);
    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)(System.Object)Context.Profile; } }

    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)(System.Object)Context.ApplicationInstance; } }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        // A missing or unrecognized action matches no case, so nothing is done and the empty table
        // is still written out.
        switch (Request["action"])
        {
            case "showforadd":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["storagenodeid"], Resources.Messages.Text_Title_DiskArray_Add, "javascript:void(0);"));
                // A new array starts with CLARiX selected. The Unknown manufacturer keeps the
                // CALTETIX-only entries out of the menu.
                serializerData.Add("diskarraytypeCombobox", 
                                   GetDiskArrayTypeCombox("CLARiX", ManufacturerId.Unknown));
                break;
            case "showforedit":
                initHashTableDataForEdit(serializerData, storageManager);
                break;
            case "add":
                AddDiskArray();
                // If AddDiskArray throws, this tree rebuild and the Response.Write below are both
                // skipped.
                CreateStorageTree(serializerData);
                break;
            case "edit":
                UpdateDiskArray();
                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void initHashTableDataForEdit(Hashtable serializerData, IStorageManager StorageManager)
    {
        // Without a storagenodeid, the breadcrumb is built from the disk array's own id.
        string storagenodeid = Request["storagenodeid"] != null ? Request["storagenodeid"] : Request["id"];
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(storagenodeid, Resources.Messages.Text_Title_DiskArray_Edit, "javascript:void(0);"));
        Guid diskArrayId = TALTANORUtility.StringToGuid(Request["id"]);
        DiskArray diskArray = StorageManager.QueryDiskArray(diskArrayId);
        ManufacturerId manufacturerId;
        // A Manufacturer string that names no enum member, or is null, falls back to Unknown,
        // which hides the CALTETIX fields and menu entries.
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturerId))
            manufacturerId = ManufacturerId.Unknown;
        serializerData.Add("diskarraytypeCombobox", GetDiskArrayTypeCombox(diskArray.Type, manufacturerId));
        if (diskArray.IpAddress != null)
            serializerData.Add("ipaddress", diskArray.IpAddress.ToString());
        serializerData.Add("username", diskArray.UserId);
        // The stored password is never sent back, only a flag that one exists.
        if (!string.IsNullOrEmpty(diskArray.Password))
            serializerData.Add("password", true);
        serializerData.Add("editstorage", true);
        serializerData.Add("scope", diskArray.Scope.ToString());
        // Only CALTETIX arrays get the manufacturer key, and enableiops mirrors the IOPS bit in
        // UsesCapability.
        if (manufacturerId == ManufacturerId.CALTETIX)
        {
            serializerData.Add("manufacturer", "CALTETIX");
            if ((diskArray.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
            {
                serializerData.Add("enableiops", true);
            }
            else{
                serializerData.Add("enableiops", false);
            }
        }
    }

    /// <summary>
    /// CALTETIX arrays get iStorage and SMI-S entries first, and CLARiX and NetAppStorage are
    /// always appended. Selection accepts alternate names: "SeldaTor" selects iStorage and
    /// "CLARiiON" selects CLARiX. So type "CLARiiON" with Unknown yields two items with CLARiX
    /// selected, and a type matching nothing leaves every item unselected.
    /// </summary>
    private TALTANORMenu GetDiskArrayTypeCombox(string diskArrayType, ManufacturerId manufacturerId)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "diskarraytypecombox";
        menu.name = "diskarraytypecombox";
        if (manufacturerId == ManufacturerId.CALTETIX)
        {
            TALTANORMenuItem iStorageMenuItem = new TALTANORMenuItem();
            iStorageMenuItem.id = "diskarraytype_iStorage";
            iStorageMenuItem.name = Resources.Messages.Text_StorageType_SeldaTor;
            iStorageMenuItem.selected = "iStorage" == diskArrayType || "SeldaTor" == diskArrayType;
            iStorageMenuItem.action = "iStorage";
            menu.Add(iStorageMenuItem);

            TALTANORMenuItem smiMenuItem = new TALTANORMenuItem();
            smiMenuItem.id = "diskarraytype_SMI-S";
            smiMenuItem.name = Resources.Messages.Text_StorageType_SMIS;
            smiMenuItem.selected = "SMI-S" == diskArrayType;
            smiMenuItem.action = "SMI-S";
            menu.Add(smiMenuItem);
        }
        TALTANORMenuItem ClarrixMenuItem = new TALTANORMenuItem();
        ClarrixMenuItem.id = "diskarraytype_CLARiX";
        ClarrixMenuItem.name = Resources.Messages.Text_StorageType_Clarix;
        ClarrixMenuItem.selected = "CLARiX" == diskArrayType || "CLARiiON" == diskArrayType;
        ClarrixMenuItem.action = "CLARiX";
        menu.Add(ClarrixMenuItem);

        TALTANORMenuItem NetAppStorageMenuItem = new TALTANORMenuItem();
        NetAppStorageMenuItem.id = "diskarraytype_NetAppStorage";
        NetAppStorageMenuItem.name = Resources.Messages.Text_StorageType_NetAppStorage;
        NetAppStorageMenuItem.selected = "NetAppStorage" == diskArrayType;
        NetAppStorageMenuItem.action = "NetAppStorage";
        menu.Add(NetAppStorageMenuItem);
        return menu;
    }

    private void CreateStorageTree(Hashtable serializerData)
    {
        TALTANORTree childStorageTree = StorageUtility.CreateStorageTree();
        serializerData.Add("tree", childStorageTree);
        updateTreeInSession(childStorageTree);
    }

    /// <summary>
    /// Finds the node in the session tree whose id equals the new tree's root and replaces its
    /// children with the new ones, so a repeated add does not duplicate entries. The perspective
    /// manager, the CENTER and WEST views and that node must all exist, or a NullReferenceException
    /// follows.
    /// </summary>
    private void updateTreeInSession(TALTANORTree childStorageTree)
    {
        IPerspectiveManager perspectiveManager = Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective perspective = perspectiveManager.CurrentPerspective;
        IView centerView = perspective.Views["CENTER"];
        DefaultTreeView treeView = centerView.Views["WEST"] as DefaultTreeView;
        TALTANORTree currenttree = (TALTANORTree)treeView["TreeModel"];
        TALTANORTreeNode curNode = currenttree.GetTreeNodeById(childStorageTree.rootnode.id);
        if (curNode.children != null
            && curNode.children.Count > 0)
        {
            curNode.children.Clear();
        }
        foreach (TALTANORTreeNode storageNode in childStorageTree.rootnode.children)
            curNode.Add(storageNode);
        // The modified tree is stored back under "TreeModel" on the view.
        treeView["TreeModel"] = currenttree;
    }

    private void AddDiskArray()
    {
        DiskArray diskArray = new DiskArray();
        // The type is stored exactly as sent, but only "NetAppStorage" changes the manager kind;
        // any other value, or none, keeps Clarix for the lookup below.
        ManagerType managerType = ManagerType.Clarix;
        if (!string.IsNullOrEmpty(Request["managerType"]))
        {
            diskArray.Type = Request["managerType"];
            if ("NetAppStorage".Equals(Request["managerType"]))
            {
                managerType = ManagerType.NetAppStorage;
            }
            else if ("CLARiX".Equals(Request["managerType"]))
            {
                managerType = ManagerType.Clarix;
            }

        }
        // An add always takes the password from the request.
        diskArray = SetDiskArrayInfo(diskArray, true);
        ILinkManagerManager linkManagerManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
        ManagerCollection managerCollection = linkManagerManager.EnumerateManagerByType(managerType);
        // The first registered manager of the type is used. If there is none, the add fails with
        // an TALTANORWebException and nothing is created.
        if ((managerCollection != null) && (managerCollection.Count >= 1))
        {
            IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            storageManager.CreateDiskArray(diskArray, managerCollection[0].Identifier);
        }
        else
        {
            throw (new TALTANORWebException(Resources.Messages.Text_Error_SubSystemNotFound));
        }
    }

    private void UpdateDiskArray()
    {
        IStorageManager StorageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        Guid diskArrayId = TALTANORUtility.StringToGuid(Request["id"]);
        DiskArray diskArray = StorageManager.QueryDiskArray(diskArrayId);
        ManufacturerId manufacturerId;
        if (!Enum.TryParse(diskArray.Manufacturer, out manufacturerId))
            manufacturerId = ManufacturerId.Unknown;
        if (manufacturerId == ManufacturerId.CALTETIX)
        {
            // Only the exact string "true" enables IOPS; a missing or different value clears it.
            if (Request["enableiops"] == "true")
            {
                diskArray.UsesCapability = diskArray.UsesCapability | StorageCapability.IOPS;
            }
            else
            {
                // Masking with ~0x01 clears the lowest flag bit and keeps every other capability
                // bit.
                diskArray.UsesCapability = diskArray.UsesCapability & (StorageCapability)(~0x01);
            }
            // For CALTETIX arrays only the capability flags change. The address, user, scope and
            // password in the request are ignored, and false keeps the stored password.
            StorageManager.UpdateDiskArray(diskArray, false);
        }
        else
        {
            // SetDiskArrayInfo changes and returns the same object. The one updatepassword flag
            // decides both whether the request password is copied and what UpdateDiskArray is
            // told.
            DiskArray diskarrayTemp = SetDiskArrayInfo(diskArray, Request["updatepassword"] == "true");
            StorageManager.UpdateDiskArray(diskarrayTemp, Request["updatepassword"] == "true");
        }
    }


    /// <summary>
    /// Copies request fields onto the given array and returns it. An empty ipaddress keeps the
    /// current address, and a malformed one makes IPAddress.Parse throw. The username is always
    /// overwritten, with null when it is absent. The password changes only when updatePaW is true.
    /// </summary>
    private DiskArray SetDiskArrayInfo(DiskArray diskArray, bool updatePaW)
    {
        if (!String.IsNullOrEmpty(Request["ipaddress"]))
        {
            diskArray.IpAddress = IPAddress.Parse(Request["ipaddress"]);
        }
        diskArray.UserId = Request["username"];
        if (updatePaW)
        {
            diskArray.Password = Request["password"];
        }
        if (!string.IsNullOrEmpty(Request["scope"]))
        {
            // For example "3" sets scope 3, while a non-numeric value such as "abc" makes
            // Int32.Parse throw.
            diskArray.Scope = Int32.Parse(Request["scope"]);
        }
        else
        {
            // A missing or empty scope resets the scope to 0 instead of keeping the stored value.
            diskArray.Scope = 0;
        }

        return diskArray;
    }
}
