/*
 * Serves a server group's software-setting tab as a JSON endpoint. Page_Load reads "action" and
 * "id", runs one branch and writes the collected Hashtable as JSON. Deploy-file permissions live
 * in a static list shared by all requests. That list is taken over from
 * ScenarioUtility.globalDeployFilePermissionList when set, rebuilt by GetGroupExistSoftWare,
 * edited by SetDeployFilePermission, and filtered and stored by SetSoftwareToGorup. The backup and
 * restore branches read and save per-software options through IScenarioManager, keyed by group,
 * software and scenario point.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Collections.Generic;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using WebConsole.Serialize;
using WebConsole.Web;

public partial class Operating_Action_GroupPropertyTabForm_SoftwareSettingAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_GroupPropertyTabForm_SoftwareSettingAction).Name);

    /// <summary>
    /// Static, so one list serves every request to this page for the life of the application
    /// domain. Entries are matched by the pair of ScenarioPoint and ScenarioImageId. The branches
    /// in Page_Load that touch it lock typeof(ScenarioUtility) first.
    /// </summary>
    private static List<DeployFilePermission> deployFilePermissionList = new List<DeployFilePermission>();

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerHashTable = new Hashtable();
        string action = Request["action"];
        string guid = Request["id"];
        // The handover runs before the parameter check, so even a request with no id or action
        // consumes a pending global list. Setting the global to null inside the same lock lets
        // only one request take each list.
        lock (typeof(ScenarioUtility))
        {
            if (ScenarioUtility.globalDeployFilePermissionList != null)
            {
                deployFilePermissionList = ScenarioUtility.globalDeployFilePermissionList;
                ScenarioUtility.globalDeployFilePermissionList = null;
            }
        }

        // A missing id or action ends the request with no response body at all. An unknown action
        // instead falls to default and writes the empty table as JSON.
        if (string.IsNullOrEmpty(guid) || string.IsNullOrEmpty(action))
        {
            return;
        }

        Guid groupId = TALTANORUtility.StringToGuid(guid);

        IScenarioManager scenarioMgr = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        ScenarioPoint scenarioPoint = ScenarioPoint.OnlineGroup;
        Guid softwareId = Guid.Empty;

        switch (action)
        {
            case "savesoftware":
                // Saving and rebuilding both rewrite the shared permission list, so they run
                // inside one lock. The list is filtered and stored, then cleared and refilled by
                // GetGroupExistSoftWare, and the response carries the refreshed tables and profile
                // data.
                lock (typeof(ScenarioUtility))
                {
                    SetSoftwareToGorup(groupId);
                    InitHostprofileAndMachineProfileInfo(serializerHashTable, groupId);
                }
                break;
            case "savecommandoption":
                SoftwareCommandOptionDetail commandOption = new SoftwareCommandOptionDetail();
                // The detail is filled by ScenarioUtility before the manager stores it for the
                // group. Nothing is added to the response, so this branch writes an empty table.
                ScenarioUtility.SetSoftwareImageDetailList(commandOption);
                scenarioMgr.UpdateCommandOptions(groupId, commandOption);

                break;
            case "showdeploypermission":
                // Enum.Parse ignores case here. An absent or unknown name throws, which ends the
                // request before any JSON is written.
                ScenarioPoint point = (ScenarioPoint)Enum.Parse(
                        typeof(ScenarioPoint), Request["scenariopoint"], true);
                Guid scenarioimageid = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);

                lock (typeof(ScenarioUtility))
                {
                    // Only the first entry matching both scenario point and image id is
                    // serialized. With no match the response stays empty.
                    foreach (DeployFilePermission filepermission in deployFilePermissionList)
                    {
                        if (point == filepermission.ScenarioPoint && scenarioimageid == filepermission.ScenarioImageId)
                        {

                            ScenarioUtility.GetDeployPermission(filepermission, serializerHashTable);
                            break;
                        }
                    }
                }
                break;
            case "savedeploypermission":
                Guid scenarioimgid = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);

                lock (typeof(ScenarioUtility))
                {
                    // The list edited here is also what a later savesoftware request passes to
                    // UpdateFilePermission.
                    SetDeployFilePermission(scenarioimgid, groupId);
                }
                break;
            case "getBackupInfo":
                scenarioPoint = (ScenarioPoint)Enum.Parse(
                        typeof(ScenarioPoint), Request["scenarioPointStrForBackupRestore"], true);
                softwareId = TALTANORUtility.StringToGuid(Request["softwareIdForBackupRestore"]);

                BackupRestoreOptionDetail getOption = scenarioMgr.GetBackupRestoreOption(groupId, softwareId, scenarioPoint);

                // imagepath is added only when the software is found, while backupdescription is
                // always added from the stored option.
                SoftwareDetail softwareDetail = scenarioMgr.GetSoftwareDetailBySoftwareId(softwareId);
                if (softwareDetail != null)
                {
                    serializerHashTable.Add("imagepath", softwareDetail.Path);
                }
                serializerHashTable.Add("backupdescription", getOption.BackupDescription);
                break;
            case "saveBackupInfo":
                scenarioPoint = (ScenarioPoint)Enum.Parse(
                        typeof(ScenarioPoint), Request["scenarioPointStrForBackupRestore"], true);
                softwareId = TALTANORUtility.StringToGuid(Request["softwareIdForBackupRestore"]);

                string updBackupDescription = string.Empty;

                if (!string.IsNullOrEmpty(Request["backupDescription"]))
                {
                    updBackupDescription = Request["backupDescription"];
                }
                scenarioMgr.UpdateBackupRestoreOption(groupId, softwareId, scenarioPoint, updBackupDescription);
                break;
            case "getBackupImage" :
                scenarioPoint = (ScenarioPoint)Enum.Parse(
                        typeof(ScenarioPoint), Request["scenarioPointStrForBackupRestore"], true);
                softwareId = TALTANORUtility.StringToGuid(Request["softwareIdForBackupRestore"]);

                SoftwareDetail getSoftwareDetail = scenarioMgr.GetSoftwareDetailBySoftwareId(softwareId);
                if (getSoftwareDetail != null)
                {
                    serializerHashTable.Add("imagepath", getSoftwareDetail.Path);
                }

                BackupRestoreOptionDetail optionDillbackImage = scenarioMgr.GetBackupRestoreOption(groupId, softwareId, scenarioPoint);
                // The restore image table is built from the option's backupImage list.
                // selectedImageId is added only when the stored BackupImageId is not Guid.Empty,
                // so a group with no chosen image gets no such key.
                serializerHashTable.Add("imagelisttable", ScenarioUtility.InitRestoreImageListTable(optionDillbackImage.backupImage));

                Guid nullImageId = Guid.Empty;
                if (!nullImageId.Equals(optionDillbackImage.BackupImageId))
                {
                    serializerHashTable.Add("selectedImageId", TALTANORUtility.GuidToString(optionDillbackImage.BackupImageId));
                }
                break;
            case "saveBackupImage" :
                scenarioPoint = (ScenarioPoint)Enum.Parse(
                        typeof(ScenarioPoint), Request["scenarioPointStrForBackupRestore"], true);
                softwareId = TALTANORUtility.StringToGuid(Request["softwareIdForBackupRestore"]);

                string strSelectedImage = string.Empty;
                if (!string.IsNullOrEmpty(Request["selectedImage"]))
                {
                    strSelectedImage = Request["selectedImage"];
                }
                // This is the same manager call as saveBackupInfo, but the fourth argument is the
                // selected image string, which is empty when none was posted.
                scenarioMgr.UpdateBackupRestoreOption(groupId, softwareId, scenarioPoint, strSelectedImage);
                break;
            default:
                break;
        }

        // Reached by every branch, default included, so any request with both id and action gets a
        // JSON object back, possibly an empty one.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerHashTable));
    }

    /// <summary>
    /// Looks up the permission for the posted scenariopoint and the given image. An existing entry
    /// is updated through SetDeployPermission and the method returns. Otherwise a new entry is
    /// created, updated the same way and appended, but only when deployfolder was posted non-empty.
    /// Its only caller holds the lock on typeof(ScenarioUtility) around it.
    /// </summary>
    private void SetDeployFilePermission(Guid scenarioImageId, Guid groupId)
    {
        ScenarioPoint scenarioPoint = (ScenarioPoint)Enum.Parse(
                                        typeof(ScenarioPoint), Request["scenariopoint"], true);

        foreach (DeployFilePermission filepermission in deployFilePermissionList)
        {
            if (scenarioPoint == filepermission.ScenarioPoint && scenarioImageId == filepermission.ScenarioImageId)
            {

                ScenarioUtility.SetDeployPermission(filepermission, groupId);
                return;
            }
        }
        if (!string.IsNullOrEmpty(Request["deployfolder"]))
        {
            DeployFilePermission deployfilePermission = new DeployFilePermission();
            deployfilePermission.ScenarioImageId = scenarioImageId;
            deployfilePermission.ScenarioPoint = scenarioPoint;
            ScenarioUtility.SetDeployPermission(deployfilePermission, groupId);
            deployFilePermissionList.Add(deployfilePermission);

        }
    }

    /// <summary>
    /// Fills the savesoftware response with the group's software tables, VM machine profile data
    /// when HasVMModel is true, and host profile data. os starts as None and is changed by
    /// InitHostProfileInfo only when a host profile with an OS setting exists. isHideLicense is
    /// added when os carries the Hpux, Linux or LinuxIpf flag and the first subgroup is missing or
    /// not a VMServer. For example, os Linux with no subgroups sets it.
    /// </summary>
    private void InitHostprofileAndMachineProfileInfo(Hashtable serializerHashTable, Guid groupId)
    {
        //已安装配置软件
        GetGroupExistSoftWare(serializerHashTable, groupId);
        if (HasVMModel(groupId))
        {
            serializerHashTable.Add("machineProfileInfo", MachineProfileUtility.InitProfileInfo(
                ElementType.ServerGroup, groupId, Guid.Empty));
        }


        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Only the first subgroup's type is used, here as the machine type for the OS combo box
        // and below for the license check. With no subgroups the type passed is
        // default(ServerGroupType).
        ServerGroupCollection list = groupMgr.EnumerateSubGroup(groupId);
        OperatingSystemType os = OperatingSystemType.None;
        serializerHashTable.Add("hostprofile", InitHostProfileInfo(groupId, ref os,
            list != null && list.Count > 0 ? list[0].Type : default(ServerGroupType)));
        if ((OperatingSystemType.Hpux & os) == OperatingSystemType.Hpux
            || (OperatingSystemType.Linux & os) == OperatingSystemType.Linux
            || (OperatingSystemType.LinuxIpf & os) == OperatingSystemType.LinuxIpf)
        {
            if (list == null || list.Count <= 0 || list[0].Type != ServerGroupType.VMServer)
            {
                serializerHashTable.Add("isHideLicense", true);
            }
        }
    }

    /// <summary>
    /// True only when the group's first subgroup is of type VM. Later subgroups are not inspected,
    /// and no subgroups gives false.
    /// </summary>
    private bool HasVMModel(Guid groupId)
    {
        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection list = groupMgr.EnumerateSubGroup(groupId);
        if (list != null && list.Count > 0 && list[0].Type == ServerGroupType.VM)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the relations parsed from the posted softwareinfo. It then keeps only the permissions
    /// whose image id and scenario point pair matches some relation, and passes those to
    /// UpdateFilePermission. For example, a permission for an image at OnlineGroup survives only if
    /// that image is still related at OnlineGroup. FindAll returns a new list, which replaces the
    /// shared static one.
    /// </summary>
    private void SetSoftwareToGorup(Guid groupId)
    {
        IScenarioManager scenarioMgr = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        ScenarioRelationCollection relations = new ScenarioRelationCollection();

        ScenarioUtility.SetScenarioRelation(relations, Request["softwareinfo"]);
        scenarioMgr.SetSoftwareAll(groupId, relations);
        deployFilePermissionList = (deployFilePermissionList.FindAll(delegate(DeployFilePermission filePermission)
                                                                    {
                                                                        return relations.Exists(delegate(ScenarioRelation scenarioRelation)
                                                                        {
                                                                            return scenarioRelation.ScenarioImageId == filePermission.ScenarioImageId
                                                                                && scenarioRelation.ScenarioPoint == filePermission.ScenarioPoint;
                                                                        });
                                                                    }));

        scenarioMgr.UpdateFilePermission(deployFilePermissionList.ToArray());

    }

    /// <summary>
    /// Builds the group's three software tables and refills the shared permission list from them.
    /// The list is cleared first, then initDeployFilePermission adds entries from tables 0, 1 and 2
    /// in the same order as the internal, waiting and other tables in the response. The
    /// savesoftware path calls it under the lock.
    /// </summary>
    public static void GetGroupExistSoftWare(Hashtable serializerHashTable, Guid groupId)
    {
        IScenarioManager scenarioMgr = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail[] assignedSoftwares = scenarioMgr.EnumerateSoftwareDetailByServerGroupId(groupId);
        // The ten scenario points passed to GetSoftwareTables, whose result is read at indexes 0,
        // 1 and 2 below.
        ScenarioPoint[] scenarioPoints = new ScenarioPoint[]{
                                                                ScenarioPoint.OnlineGroup,
                                                                ScenarioPoint.OfflineGroup,
                                                                ScenarioPoint.AfterShutdown,
                                                            ScenarioPoint.OnlineAtReplace,
                                                            ScenarioPoint.OnlineAtAssign,
                                                            ScenarioPoint.OnBackupImage,
                                                            ScenarioPoint.OnRestoreImage,
                                                            ScenarioPoint.Startup,
                                                            ScenarioPoint.OnApplyConfiguration,
                                                            ScenarioPoint.OnReleaseConfiguration
                                                            };
        deployFilePermissionList.Clear();
        List<SoftwareDetail>[] softwaretables = ScenarioUtility.GetSoftwareTables(assignedSoftwares, scenarioPoints);
            

        serializerHashTable.Add("internalsoftwarelisttable", ScenarioUtility.InitSoftwareTable(softwaretables[0]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, softwaretables[0]);
        serializerHashTable.Add("waitingsoftwarelisttable", ScenarioUtility.InitSoftwareTable(softwaretables[1]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, softwaretables[1]);
        serializerHashTable.Add("othersoftwarelisttable",
                                ScenarioUtility.InitSoftwareTable(softwaretables[2]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, softwaretables[2]);
    }

    /// <summary>
    /// Returns the table built by HostProfileUtility.InitProfileInfo with three combo boxes added.
    /// osType is passed by ref so the caller learns the profile's OS, and it keeps the caller's
    /// value when there is no profile or OS setting. Both profile combo boxes read the profileid
    /// entry from the table, so InitProfileInfo must run first.
    /// </summary>
    private Hashtable InitHostProfileInfo(Guid serverGroupId, ref OperatingSystemType osType, ServerGroupType machineType)
    {
        IProfileManager profileMgr = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile customProfile = profileMgr.GetHostProfile(ElementType.ServerGroup, serverGroupId);

        if (customProfile != null && customProfile.OsCustomSetting != null)
        {
            osType = customProfile.OsCustomSetting.OperatingSystemType;
        }

        Hashtable serializerHashTable = HostProfileUtility.InitProfileInfo(
                                            customProfile, osType, ElementType.ServerGroup, serverGroupId);
        serializerHashTable.Add("ostypelistcombox",
                                HostProfileUtility.initOSTypeComboxinOperatingView(osType, machineType));

        serializerHashTable.Add("hostprofilelistcombox",
                                HostProfileUtility
                                    .InitHostProfileListCombox(osType,
                                                                TALTANORUtility.StringToGuid(serializerHashTable["profileid"] as string),
                                                                serverGroupId, ElementType.ServerGroup));

        serializerHashTable.Add("hostprofileandmodellistcombox",
                                HostProfileUtility.InitHostProfileAndModelListCombox(osType,
                                                                TALTANORUtility.StringToGuid(serializerHashTable["profileid"] as string),
                                                                serverGroupId, ElementType.ServerGroup));
        return serializerHashTable;
    }
}
