/*
 * Serves the create-disk-volume dialog as an ASP.NET page that always answers with JSON, choosing
 * its work from the "action" request value. "show" loads the parent disk array and builds the
 * combobox menus, and it stores the array and the chosen pool id in session. The follow-up actions
 * "createvolume", "changetagname" and "changepoolname" read that session state back, so they
 * depend on a prior "show" in the same session, though "createvolume" can also query the array
 * directly. Every branch fills one Hashtable that is serialized once at the end of Page_Load.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections;
using Resources;

using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor.Model;
using ZenvoNor;
using System.Collections.Generic;

/// <summary>
/// IRequiresSessionState gives the handler read/write session access, which the session keys below
/// need.
/// </summary>
public class Resource_Storage_Action_CreateDiskVolumeAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Written by the "show" action and read by "createvolume", "changetagname" and ChangePoolName,
    /// so those later requests see the array that was loaded when the dialog opened.
    /// </summary>
    private const string DiskArraySessionKey = "CreateDiskVolumeAction.DiskArray";
    /// <summary>
    /// Only written when the dialog is opened from the storage pool page; "createvolume" falls back
    /// to it when the form posts no pool-or-tag choice.
    /// </summary>
    private const string SelectPoolIdSessionKey = "CreateDiskVolumeAction.SelectPoolId";

    /// <summary>
    /// Each branch adds keys to serializerHashData, and the single Response.Write at the end turns
    /// them into the JSON response; an exception thrown inside a branch skips that write.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        IStorageManager iStorageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        Hashtable serializerHashData = new Hashtable();

        switch (Request["action"])
        {
            case "show":
                Guid id = Guid.Empty;
                // A missing or unparsable parentId that yields Guid.Empty aborts the request with
                // the not-exist message before any query or session write.
                id = TALTANORUtility.StringToGuid(Request["parentId"]);
                if (id == Guid.Empty)
                {
                    throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
                }
                DiskArray diskArray = iStorageManager.QueryDiskArray(id);
                // The result is stored even when it is null, which replaces any array left from an
                // earlier dialog.
                Session[DiskArraySessionKey] = diskArray;
                String type = "";
                if (diskArray != null)
                {
                    type = diskArray.Type;

                    serializerHashData.Add("diskarrayname", diskArray.Name);

                    // When the dialog is opened from a storage pool, Request["id"] is that pool's
                    // identifier: it preselects the matching pool entry and supplies the pool id
                    // kept in session.
                    if (Request["frompage"] == "storagepool")
                    {
                        serializerHashData.Add("storagepoolnameortagcombobox",
                            initStoragePoolNameOrTagCombobox(diskArray, Request["id"]));

                        StoragePool pool = iStorageManager.GetStoragePoolForResource(TALTANORUtility.StringToGuid(Request["id"]));
                        Session[SelectPoolIdSessionKey] = pool.PoolId;
                    }
                    else 
                    {
                        serializerHashData.Add("storagepoolnameortagcombobox",
                            initStoragePoolNameOrTagCombobox(diskArray, ""));
                    }
                }
                // The breadcrumb is built independently of the disk array lookup, so it is present
                // even when diskArray was null.
                if (Request["frompage"] == "storagepool")
                {
                    // Each request value passes through EncodeScriptArgument before it is placed
                    // inside the quoted literals of the javascript: URI below.
                    String backId = EncodeScriptArgument(Request["id"]);
                    String backParentId = EncodeScriptArgument(Request["nodeParentId"]);
                    // The back link reopens the pool detail view with action "show", and the same
                    // id and parentId go to both the page parameters and the action parameters.
                    String backURI = "javascript:openSettingView(\'Resource/Storage/StoragePoolDetail.aspx\','Resource/Storage/Action/StoragePoolDetailAction.aspx\',{parameters:{action : 'show',id :\'" + backId + "\',parentId:\'" + backParentId + "\'},actionParameters:{action : 'show',id :\'" + backId + "\',parentId:\'" + backParentId + "\'}})";
                    serializerHashData.Add("nodepath", TALTANORUtility.GetNodepath(Request["nodeParentId"], Request["storagepoolname"], backURI, 
                        Messages.Text_DiskVolume_Create, "javascript:return void(0);"));
                }
                else
                {
                    serializerHashData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], 
                        Messages.Text_DiskVolume_Create, "javascript:void(0);"));
                }
                // Stays an empty string when no disk array was found; the client posts it back as
                // "diskarraytype", and "createvolume" uses it to choose between the device-type
                // branch and the tag-only branch.
                serializerHashData.Add("diskarraytype", type);
                serializerHashData.Add("sharestatuscombobox", initSharestausCombobox());
                serializerHashData.Add("thinprovisioningcombobox", initThinprovisioningCombobox());
                serializerHashData.Add("ostypecombobox", initOSTypeCombobox());

                serializerHashData.Add("storagepooltaglistcombobox", initStoragePoolTagCombobox());

                break;
            // Builds a StorageProfile from the form fields and passes it to CreateDiskVolume;
            // nothing is added to serializerHashData, so the response is an empty JSON object.
            case "createvolume":
                
                StorageProfile storageProfile = new StorageProfile();
                // Starts as an empty string and is overwritten only when a pool name is chosen or
                // the pool id comes from session.
                storageProfile.PoolId = "";
                if (!String.IsNullOrEmpty(Request["volumename"]))
                {
                    storageProfile.Name = Request["volumename"];
                }
                else 
                {
                    storageProfile.Name = null;
                }

                // The parsed value is multiplied by 1024, so a posted "10" becomes a Size of
                // 10240.
                storageProfile.Size = TALTANORUtility.ParseStringToInt(Request["volumesize"]) * 1024;

                if (storageProfile.ExtendedParameters == null)
                {
                    storageProfile.ExtendedParameters.Clear();
                }

                // Any value other than "sharestatus_share", including a missing field, records the
                // shared flag as "false".
                if (Request["sharestatuslistcombobox"] == "sharestatus_share")
                {
                    storageProfile.ExtendedParameters.Add("DiskVolumeSharedFlag", "true");
                }
                else 
                {
                    storageProfile.ExtendedParameters.Add("DiskVolumeSharedFlag", "false");
                }

                String deviceType = Request["diskarraytype"];

                // A non-empty array type means the dialog was opened for a specific disk array;
                // otherwise the later else branch creates the volume by storage pool tag alone.
                if (!String.IsNullOrEmpty(deviceType))
                {
                    storageProfile.TargetGuid = TALTANORUtility.StringToGuid(Request["id"]);

                    string poolortag = Request["storagepoolortagcombobox"];
                    // A missing combobox value is handled like a pool-name choice so the pool id
                    // kept in session can be used; every other value that lacks "poolname_" is
                    // read as a tag choice.
                    if (null == poolortag || (null != poolortag && poolortag.Contains("poolname_")))
                    {
                        // For a posted choice, the first 42 characters of the "poolname_…" action
                        // value built in initStoragePoolNameOrTagCombobox are dropped and the rest
                        // becomes the PoolId.
                        storageProfile.PoolId = null == poolortag ? ((Session[SelectPoolIdSessionKey] as string) ?? "") : poolortag.Substring(42);

                        // Prefers the array cached by "show" and only queries the storage manager
                        // when the session has none.
                        DiskArray targetDiskArray = (Session[DiskArraySessionKey] as DiskArray)
                            ?? iStorageManager.QueryDiskArray(storageProfile.TargetGuid);
                        ManufacturerId manufacturer = ManufacturerId.Unknown;
                        // A Manufacturer string that does not parse to the enum is treated as
                        // Unknown, which turns off the IOPS parameters below.
                        if (!Enum.TryParse(targetDiskArray.Manufacturer, out manufacturer))
                        {
                            manufacturer = ManufacturerId.Unknown;
                        }
                        
                        // IOPS settings are sent only for a CALTETIX array whose UsesCapability
                        // includes the IOPS flag.
                        if (ManufacturerId.CALTETIX == manufacturer
                            && (StorageCapability.IOPS & targetDiskArray.UsesCapability)
                                    == StorageCapability.IOPS)
                        {
                            storageProfile.ExtendedParameters.Add("IOPS", "CREATE");
                            String limitEnable = Request["limitradio"] == "limitenable" ? "True" : "False";
                            storageProfile.ExtendedParameters.Add("LimitEnable", limitEnable);

                            int limitValue = 0;
                            if (Request["limitradio"] == "limitenable" && Request["limitvalue"] != "")
                            {
                                limitValue = TALTANORUtility.ParseStringToInt(Request["limitvalue"]);
                            }
                            storageProfile.Limit = limitValue;

                            String reservationEnable = Request["reservationradio"] == "reservationenable"
                                            ? "True" : "False";
                            storageProfile.ExtendedParameters.Add("ReservationEnable", reservationEnable);

                            int reservationValue = 0;
                            if (Request["reservationradio"] == "reservationenable" && Request["reservationvalue"] != "")
                            {
                                reservationValue = TALTANORUtility.ParseStringToInt(Request["reservationvalue"]);
                            }
                            storageProfile.Reservation = reservationValue;

                            // Only the exact string "true" turns limit reporting on.
                            String limitreport = Request["limitrecord"]
                                            == "true" ? "True" : "False";

                            storageProfile.ExtendedParameters.Add("LimitReport", limitreport);
                        }
                    }
                    else
                    {
                        // "pooltag_pluralset" is the direct-setting entry, so the tag is read from
                        // the free-text field instead of the combobox value.
                        if (poolortag == "pooltag_pluralset")
                        {
                            storageProfile.ExtendedParameters.Add("StoragePoolTag", Request["poolortagpluralsettag"]);
                        }
                        else
                        {
                            // Drops the eight-character "pooltag_" prefix, so "pooltag_gold"
                            // becomes the tag "gold".
                            storageProfile.ExtendedParameters.Add("StoragePoolTag", poolortag.Substring(8));
                        }

                        if (Request["iopsstorageselect"] == "true")
                        {
                            storageProfile.ExtendedParameters.Add("IOPS", "CREATE");
                        }
                    }
                    // Array types are compared case-insensitively; a type matching none of these
                    // branches still creates the volume with only the pool and shared-flag
                    // settings made above.
                    if ("iStorage".Equals(deviceType, StringComparison.OrdinalIgnoreCase)
                            || "SeldaTor".Equals(deviceType, StringComparison.OrdinalIgnoreCase))
                    {
                        //ディスクボリューム番号
                        if (!String.IsNullOrEmpty(Request["diskvolumenumber"]))
                        {
                            // When the field is empty, -1 is stored in the else branch instead.
                            storageProfile.Number = TALTANORUtility.ParseStringToInt(Request["diskvolumenumber"]);
                        }
                        else 
                        {
                            storageProfile.Number = -1;
                        }
                        //ディスク利用方法
                        if (!String.IsNullOrEmpty(Request["ostypelistcombobox"]))
                        {
                            // Maps the values of initOSTypeCombobox to DiskType; its "none" entry
                            // falls to the default case, and an empty field leaves DiskType
                            // unchanged.
                            switch (Request["ostypelistcombobox"])
                            {
                                case "wn":
                                    storageProfile.DiskType = DiskType.WN;
                                    break;
                                case "wg":
                                    storageProfile.DiskType = DiskType.WG;
                                    break;
                                case "lx":
                                    storageProfile.DiskType = DiskType.LX;
                                    break;
                                default:
                                    storageProfile.DiskType = DiskType.None;
                                    break;
                            }
                        }
                    
                    }else if ("CLARiX".Equals(deviceType, StringComparison.OrdinalIgnoreCase)
                            || "CLARiiON".Equals(deviceType, StringComparison.OrdinalIgnoreCase))
                    {
                        //ディスクボリューム番号
                        if (!String.IsNullOrEmpty(Request["diskvolumenumber"]))
                        {
                            storageProfile.Number = TALTANORUtility.ParseStringToInt(Request["diskvolumenumber"]);
                        }
                        else
                        {
                            storageProfile.Number = -1;
                        }

                        //状態の設定
                        if (!String.IsNullOrEmpty(Request["thinprovisioninglistcombobox"]))
                        {
                            // Maps the actions of initThinprovisioningCombobox; "sharestatus_none"
                            // or any unknown value gives DiskType.None, and an empty field leaves
                            // it unchanged.
                            if (Request["thinprovisioninglistcombobox"] == "sharestatus_thin")
                            {
                                storageProfile.DiskType = DiskType.Thin;
                            }
                            else if (Request["thinprovisioninglistcombobox"] == "sharestatus_thick")
                            {
                                storageProfile.DiskType = DiskType.Thick;
                            }
                            else
                            {
                                storageProfile.DiskType = DiskType.None;
                            }
                        }
                    }
                    else if ("NetAppStorage".Equals(deviceType, StringComparison.OrdinalIgnoreCase))
                    {
                        // snapshot
                        if (!String.IsNullOrEmpty(Request["snapshotreserve"]))
                        {
                            // The posted text is passed through as given, without parsing.
                            storageProfile.ExtendedParameters.
                                Add("SnapshotReserved", Request["snapshotreserve"]);
                        }
                    }
                    else if ("SMI-S".Equals(deviceType, StringComparison.OrdinalIgnoreCase))
                    {
                        // Uses the same thin/thick mapping as the CLARiX branch but never sets
                        // Number.
                        if (!String.IsNullOrEmpty(Request["thinprovisioninglistcombobox"]))
                        {
                            if (Request["thinprovisioninglistcombobox"] == "sharestatus_thin")
                            {
                                storageProfile.DiskType = DiskType.Thin;
                            }
                            else if (Request["thinprovisioninglistcombobox"] == "sharestatus_thick")
                            {
                                storageProfile.DiskType = DiskType.Thick;
                            }
                            else
                            {
                                storageProfile.DiskType = DiskType.None;
                            }
                        }

                    }
                }
                else
                {
                    // "pluralset" is the direct-setting entry of initStoragePoolTagCombobox, so
                    // the tag comes from the free-text field; TargetGuid is left unset and Number
                    // is set to -1 on this path.
                    if (Request["storagepooltagcombobox"] == "pluralset")
                    {
                        storageProfile.ExtendedParameters.Add("StoragePoolTag", Request["pluralsettag"]);
                    }
                    else
                    {
                        storageProfile.ExtendedParameters.Add("StoragePoolTag", Request["storagepooltagcombobox"]);
                    }

                    if (Request["iopsstorageselect"] == "true")
                    {
                        storageProfile.ExtendedParameters.Add("IOPS", "CREATE");
                    }
                    storageProfile.Number = -1;
                }

                // Called for every "createvolume" request, whatever branch filled the profile.
                iStorageManager.CreateDiskVolume(storageProfile);

                break;
            case "changetagname":
                serializerHashData.Add("thinprovisioningcombobox", initThinprovisioningCombobox());

                // Recomputes the IOPS flag from the session array whenever the tag choice changes.
                serializerHashData.Add("iopsflag", StorageUtility.GetIOPSFlag(Session[DiskArraySessionKey] as DiskArray));
                break;

            case "changepoolname":
                serializerHashData = ChangePoolName(serializerHashData, iStorageManager);
                break;
            default:
                break;
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerHashData));
    }

    /// <summary>
    /// A null value becomes an empty string. The value is first escaped as a JavaScript string and
    /// then percent-encoded as URI data, so the caller can place it inside quotes in a javascript:
    /// URI.
    /// </summary>
    private static string EncodeScriptArgument(string value)
    {
        return Uri.EscapeDataString(HttpUtility.JavaScriptStringEncode(value ?? ""));
    }

    /// <summary>
    /// Answers a pool-name change by adding "iopsflag" and, for IOPS-capable CALTETIX arrays, the
    /// selected pool's IOPS totals and defaults to the same Hashtable, which it also returns.
    /// </summary>
    private Hashtable ChangePoolName(Hashtable serializerHashData, IStorageManager iStorageManager)
    {
        // The posted value has the "poolname_<identifier>_<pool id>" form built in
        // initStoragePoolNameOrTagCombobox, so the segment at index 1 is read as the pool
        // identifier.
        string[] strSplit = Request["poolvalue"].Split('_');
        string guid = strSplit[1];
        StoragePool storagePool = iStorageManager.GetStoragePoolForResource(TALTANORUtility.StringToGuid(guid));

        bool iopsFlag = false;
        DiskArray currentDiskArray = Session[DiskArraySessionKey] as DiskArray;
        ManufacturerId manufacturer = ManufacturerId.Unknown;
        // A missing session array short-circuits to Unknown before Manufacturer is read, and
        // Unknown also keeps the capability check from dereferencing the null array.
        if (currentDiskArray == null || !Enum.TryParse(currentDiskArray.Manufacturer, out manufacturer))
        {
            manufacturer = ManufacturerId.Unknown;
        }

        if (ManufacturerId.CALTETIX == manufacturer 
            && (StorageCapability.IOPS & currentDiskArray.UsesCapability)
                == StorageCapability.IOPS)
        {
            iopsFlag = true;
            serializerHashData.Add("iopsguid", storagePool.IOPSGuide.ToString());
            serializerHashData.Add("iopstotallimit", storagePool.TotalLimit.ToString());
            serializerHashData.Add("iopstotalreservation", storagePool.TotalReservation.ToString());
            serializerHashData.Add("limitdefault", storagePool.LimitDefault.ToString());
            serializerHashData.Add("reservationdefault", storagePool.ReservationDefault.ToString());
        }

        // Always present in the response, false unless the IOPS branch above ran.
        serializerHashData.Add("iopsflag", iopsFlag);

        return serializerHashData;
    }

    /// <summary>
    /// Builds the shared/unshared menu with "sharestatus_share" preselected; "createvolume"
    /// compares against that action value.
    /// </summary>
    private TALTANORMenu initSharestausCombobox()
    {

        TALTANORMenu shareStatusMenu = new TALTANORMenu();
        shareStatusMenu.id = "sharestatuslistcombobox";
        shareStatusMenu.name = "sharestatuslistcombobox";
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.action = "sharestatus_share";
        item1.name = Messages.Text_Share;
        shareStatusMenu.Add(item1);
        item1.selected = true;
        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.action = "sharestatus_noshare";
        item2.name = Messages.Text_UnShared;
        shareStatusMenu.Add(item2);
        return shareStatusMenu;

    }

    /// <summary>
    /// The "sharestatus_" action prefixes are the exact strings the CLARiX and SMI-S branches of
    /// "createvolume" test for; "not set" is preselected.
    /// </summary>
    private TALTANORMenu initThinprovisioningCombobox()
    {

        TALTANORMenu shareStatusMenu = new TALTANORMenu();
        shareStatusMenu.id = "thinprovisioninglistcombobox";
        shareStatusMenu.name = "thinprovisioninglistcombobox";
        TALTANORMenuItem item0 = new TALTANORMenuItem();
        item0.action = "sharestatus_none";
        item0.name = Messages.Text_Not_Setting;
        shareStatusMenu.Add(item0);
        item0.selected = true;
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.action = "sharestatus_thin";
        item1.name = Messages.Text_DiskType_Thin;
        shareStatusMenu.Add(item1);
        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.action = "sharestatus_thick";
        item2.name = Messages.Text_DiskType_Thick;
        shareStatusMenu.Add(item2);
        return shareStatusMenu;
    }

    /// <summary>
    /// The "wn", "wg" and "lx" actions match the switch in "createvolume"; the preselected "none"
    /// entry maps to DiskType.None there.
    /// </summary>
    private TALTANORMenu initOSTypeCombobox()
    {
        TALTANORMenu shareStatusMenu = new TALTANORMenu();
        shareStatusMenu.id = "ostypelistcombobox";
        shareStatusMenu.name = "ostypelistcombobox";
        TALTANORMenuItem item0 = new TALTANORMenuItem();
        item0.action = "none";
        item0.name = Messages.Text_Not_Setting;
        shareStatusMenu.Add(item0);
        item0.selected = true;
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.action = "wn";
        item1.name = Messages.Text_OSType_WN;
        shareStatusMenu.Add(item1);
        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.action = "wg";
        item2.name = Messages.Text_OSType_WG;
        shareStatusMenu.Add(item2);
        TALTANORMenuItem item3 = new TALTANORMenuItem();
        item3.action = "lx";
        item3.name = Messages.Text_OSType_LX;
        shareStatusMenu.Add(item3);
        return shareStatusMenu;
    }

    /// <summary>
    /// Fetches its own manager and lists tags with a null array argument; each tag is both the
    /// action and the label, and a "pluralset" direct-setting entry is appended last.
    /// </summary>
    private TALTANORMenu initStoragePoolTagCombobox()
    {
        IStorageManager iStorageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        string[] tags = iStorageManager.EnumerateStoragePoolTag(null);

        //初始化Combobox列表内容。
        TALTANORMenu storagePoolTagCombobox = new TALTANORMenu();
        storagePoolTagCombobox.id = "storagepooltagcombobox";
        storagePoolTagCombobox.name = "storagepooltagcombobox";

        foreach (string name in tags)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.action = name;
            item.name = name;
            storagePoolTagCombobox.Add(item);
        }
        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.action = "pluralset";
        item1.name = Messages.Text_Directly_Setting;
        storagePoolTagCombobox.Add(item1);

        return storagePoolTagCombobox;
    }

    /// <summary>
    /// Returns a menu with two OptGroup entries, pool names first and tags second, whose children
    /// carry the "poolname_" and "pooltag_" prefixes that "createvolume" and ChangePoolName parse.
    /// </summary>
    private TALTANORMenu initStoragePoolNameOrTagCombobox(DiskArray diskArray, String selectPoolIdentifier)
    { 
        //初始化Combobox列表内容。
        TALTANORMenu storagePoolTagCombobox = new TALTANORMenu();
        storagePoolTagCombobox.id = "storagepoolortagcombobox";
        storagePoolTagCombobox.name = "storagepoolortagcombobox";

        TALTANORMenuItem item = new TALTANORMenuItem();
        item.name = Messages.Text_StoragePoolName;
        item.menuItemType = "OptGroup";
        storagePoolTagCombobox.Add(item);

        TALTANORMenuItem itemtag = new TALTANORMenuItem();
        itemtag.name = Messages.Text_StoragePoolTag;
        itemtag.menuItemType = "OptGroup";
        storagePoolTagCombobox.Add(itemtag);


        IStorageManager iStorageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Pools and tags are both looked up for the given array, so diskArray must be non-null;
        // "show" only calls this after its null check.
        List<StoragePool> storagepools = iStorageManager.EnumerateStoragePoolForResourceByDiskArrayId(diskArray.Identifier);
        String[] tags = iStorageManager.EnumerateStoragePoolTag(diskArray);

        for (int i = 0; i < storagepools.Count; i++)
        {
            TALTANORMenuItem item1 = new TALTANORMenuItem();
            // The action joins the prefix, the identifier string and the PoolId with underscores,
            // the layout that ChangePoolName splits and "createvolume" substrings.
            item1.action = "poolname_" + TALTANORUtility.GuidToString(storagepools[i].Identifier) + "_" + storagepools[i].PoolId;
            item1.name = storagepools[i].Name;
            // A pool is preselected only when its identifier string equals selectPoolIdentifier;
            // "show" passes an empty string when the dialog is not opened from a pool.
            if (TALTANORUtility.GuidToString(storagepools[i].Identifier) == selectPoolIdentifier)
            {
                item1.selected = true;
            }
            item.Add(item1);
        }

        foreach (string name in tags)
        {
            TALTANORMenuItem titem = new TALTANORMenuItem();
            titem.action = "pooltag_" + name;
            titem.name = name;
            itemtag.Add(titem);
        }

        // Always appended after the real tags, so the direct-setting choice is last in the tag
        // group.
        TALTANORMenuItem item3 = new TALTANORMenuItem();
        item3.action = "pooltag_pluralset";
        item3.name = Messages.Text_Directly_Setting;
        itemtag.Add(item3);

        return storagePoolTagCombobox;
    }
}
