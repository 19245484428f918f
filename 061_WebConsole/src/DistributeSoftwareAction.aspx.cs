/*
 * Serves the requests of the software distribution screen: Page_Load picks a handler by the action
 * parameter, and most handlers fill a Hashtable that is written back as JSON. Per-software command
 * options live in session under "commandOption" between requests. saveselectedoption stores them
 * for the chosen software, getcommandoption and editcommandoption read and update them, and submit
 * hands them to the scenario manager with the target machines and the backup and restore choices.
 * The later steps expect saveselectedoption to have run first in the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using Machine = ZenvoNor.Model.Machine;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

/// <summary>
/// ユニバーサルコネクタからソフトウェア配布画面の処理
/// </summary>
public partial class Operating_Action_DistributeSoftwareAction : TALTANORPage
{
    /// <summary>
    /// Every handled action except editcommandoption and submit writes the filled Hashtable as the
    /// JSON response; those two and unknown actions write nothing back.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        String action = Request["action"];
        switch (action)
        {
            case "showpage":
                InitPage(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;

            case "saveselectedoption":
                SaveOptionOfSelsectedSoftware(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;

            case "getcommandoption":
                GetCommandOption(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;

            case "editcommandoption":
                // softwareId starts as Guid.Empty and is passed by ref so
                // EditSoftwareImageDetailList can set it while filling the option detail.
                Guid softwareId = Guid.Empty;
                SoftwareCommandOptionDetail softwareCommandOptionDetail = new SoftwareCommandOptionDetail();
                ScenarioUtility.EditSoftwareImageDetailList(softwareCommandOptionDetail, ref softwareId);
                EditSoftwareImageDetailListOfSession(softwareId, softwareCommandOptionDetail);
                break;
            case "submit":
                DistributeSoftware();
                break;
            case "softwarefilter":
                InitSoftwareListTable(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;
            case "getBackupInfo":
                InitBackupInfo(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;
            case "getRestoreInfo":
                InitRestoreImageInfo(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;
            case "getimageinfo":
                InitRestoreConfirmTable(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The software list is filled in both cases; only the breadcrumb differs by where the screen
    /// was opened from.
    /// </summary>
    private void InitPage(Hashtable serializerData)
    {
        InitSoftwareListTable(serializerData);

        // Opened from a disk volume, the breadcrumb links back to that volume's detail view;
        // otherwise it starts from the group given by groupid.
        if (Request["from"] == "diskvolume")
        {
            DiskVolume diskVolume = GetdiskVolume(TALTANORUtility.StringToGuid(Request["id"]));
            // The ids are JavaScript-string-encoded because they sit inside single-quoted literals
            // of the javascript: href below, where a raw quote would end the literal.
            String volumeId = HttpUtility.JavaScriptStringEncode(Request["id"]);
            String parentId = HttpUtility.JavaScriptStringEncode(Request["parentId"]);
            String diskVolumeHref = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',{parameters:{action : 'show',id :'" + volumeId + "',parentId:'" + parentId + "'},actionParameters:{action : 'show',id :'" + volumeId + "',parentId:'" + parentId + "'}})";
            // The breadcrumb shows the volume name linked to its detail view, then the distribute
            // caption with a link that does nothing.
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], diskVolume.Name, diskVolumeHref, (string)GetLocalResourceObject("DistributeCaption"), "javascript:return void(0);"));
        }
        else
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], (string)GetLocalResourceObject("DistributeCaption"), "javascript:return void(0);"));
        }
    }

    private DiskVolume GetdiskVolume(Guid diskVolumeIdentifier)
    {
        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        return manager.QueryDiskVolume(diskVolumeIdentifier);
    }


    /// <summary>
    /// Init the software list table
    /// </summary>
    /// <param name="serializerData">The data that will be serializer to html</param>
    private void InitSoftwareListTable(Hashtable serializerData)
    {
        // A missing or empty type falls back to "0", which ConvertStringToEnum maps to a
        // SoftwareGroupType; the combobox builder receives the same string.
        String type = Request["type"];
        if (String.IsNullOrEmpty(type))
        {
            type = "0";
        }

        SoftwareGroupType softwareGroupType = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(
            typeof(SoftwareGroupType), type);

        SoftwareDetail[] softwares = ScenarioUtility.SoftwareFilter(softwareGroupType, new List<Guid>());

        serializerData.Add("softwaretable", ScenarioUtility.InitExternalSoftwaresTableForDeploy(softwares));
        serializerData.Add("softwareTypeComboBox", ScenarioUtility.CreateSoftwareTypeComboBox(type, "softwareTypeComboBox"));
    }

    /// <summary>
    /// 一時的にセッションにオプションを保存する。
    /// </summary>
    /// <param name="serializerData"></param>
    private void SaveOptionOfSelsectedSoftware(Hashtable serializerData)
    {
        IScenarioManager scenariomanager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        // The options for the selected ids replace whatever was saved earlier under
        // "commandOption"; getcommandoption, editcommandoption and submit all read this entry
        // later.
        Guid[] selected = TALTANORUtility.StringToGuidArray(Request["selected"]);
        Dictionary<Guid, SoftwareCommandOptionDetail> softwareOptions = scenariomanager.EnumerateOptionBySoftwareIds(selected);
        TALTANORUtility.SaveDetailViewDataToSession("commandOption", softwareOptions);

        // The confirm table lists the selected software.
        SoftwareDetail[] softwares = Array.FindAll(scenariomanager.EnumerateSoftwareDetail(), s => Array.IndexOf(selected, s.Identifier) >= 0);
        // Rows follow the order of EnumerateSoftwareDetail, not the order of the selected ids, and
        // an id with no matching software adds no row.
        serializerData.Add("softwareconfirmtable", ScenarioUtility.InitExternalSoftwaresTableForDeploy(softwares));
    }
    /// <summary>
    /// ソフトウェアID取得オプション
    /// </summary>
    /// <param name="serializerData"></param>
    private void GetCommandOption(Hashtable serializerData)
    {
        String softwareId = Request["softwareId"];
        Guid softId = TALTANORUtility.StringToGuid(softwareId);
        // Expects the dictionary stored by saveselectedoption; software without a saved entry gets
        // a new, empty SoftwareCommandOptionDetail for the table.
        Dictionary<Guid, SoftwareCommandOptionDetail> softwareOptions = TALTANORUtility.GetDetailViewDataFromSession("commandOption") as Dictionary<Guid, SoftwareCommandOptionDetail>;
        SoftwareCommandOptionDetail softwareoption = new SoftwareCommandOptionDetail();
        if (softwareOptions.ContainsKey(softId))
        {
            softwareoption = softwareOptions[softId];
        }
        ScenarioUtility.InitCommandOptionTable(softId, softwareoption, serializerData);
    }

    /// <summary>
    /// オプションを編集
    /// </summary>
    /// <param name="softwareCommandOptionDetail"></param>
    private void EditSoftwareImageDetailListOfSession(Guid softwareId, SoftwareCommandOptionDetail softwareCommandOptionDetail)
    {
        // Only software already in the saved dictionary is updated; an unknown id leaves the
        // entries unchanged, and the dictionary is saved back either way.
        Dictionary<Guid, SoftwareCommandOptionDetail> softwareOptions = TALTANORUtility.GetDetailViewDataFromSession("commandOption") as Dictionary<Guid, SoftwareCommandOptionDetail>;
        if (softwareOptions.ContainsKey(softwareId))
        {
            softwareOptions[softwareId] = softwareCommandOptionDetail;
        }

        TALTANORUtility.SaveDetailViewDataToSession("commandOption", softwareOptions);
    }

    /// <summary>
    /// ソフト―ウェア配布
    /// </summary>
    private void DistributeSoftware()
    {
        // The options saved in earlier requests of this session are sent as they are with the
        // distribution.
        Dictionary<Guid, SoftwareCommandOptionDetail> softwareOptions = TALTANORUtility.GetDetailViewDataFromSession("commandOption") as Dictionary<Guid, SoftwareCommandOptionDetail>;

        IScenarioManager scenariomanager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;

        // Nothing is distributed when no targets are selected.
        if (!String.IsNullOrEmpty(Request["selected"]))
        {
            List<Guid> machineOrGroupIds = null;
            // The ids are treated as machines only when isMachine is exactly "true"; any other
            // value treats them as group selections resolved by GroupUitlity.
            if ("true".Equals(Request["isMachine"]))
            {
                machineOrGroupIds = GetSelectedMachineIds(Request["selected"]);
            }
            else
            {
                machineOrGroupIds = GroupUitlity.GetSelectedMachineId(Request["selected"]);
            }
            Dictionary<Guid, string> machineIdAndBackupImageNameDic = new Dictionary<Guid, string>();
            Dictionary<Guid, string> machineIdAndRestoreImageNameDic = new Dictionary<Guid, string>();

            if (!String.IsNullOrEmpty(Request["backupArray"]))
            {
                // Each entry is a 32-character machine id followed directly by the image name,
                // e.g. a 32-character id then "daily" maps that machine to "daily"; Dictionary.Add
                // throws if one machine appears twice.
                String[] backupArray = TALTANORUtility.StringSplit(Request["backupArray"]);
                for (int i = 0; i < backupArray.Length; i++)
                {
                    Guid machineId = TALTANORUtility.StringToGuid(backupArray[i].Substring(0, 32));
                    String imageName = backupArray[i].Substring(32);
                    machineIdAndBackupImageNameDic.Add(machineId, imageName);
                }
            }
            if (!String.IsNullOrEmpty(Request["restoreArray"]))
            {
                String[] restoreArray = TALTANORUtility.StringSplit(Request["restoreArray"]);
                for (int i = 0; i < restoreArray.Length; i++)
                {
                    // Same layout as backupArray: the first 32 characters give the machine id and
                    // the rest is stored as that machine's restore value.
                    Guid machineId = TALTANORUtility.StringToGuid(restoreArray[i].Substring(0, 32));
                    String imageId = restoreArray[i].Substring(32);
                    machineIdAndRestoreImageNameDic.Add(machineId, imageId);
                }
            }
            // The backup and restore maps are passed even when empty, and the third argument is
            // passed as null.
            scenariomanager.DistributeSoftwareWithBackupRestoreOption(machineOrGroupIds.ToArray(), softwareOptions, null, machineIdAndBackupImageNameDic, machineIdAndRestoreImageNameDic);
        }
    }
    /// <summary>
    /// IDの配列をマシンIDのリストに取得する
    /// </summary>
    /// <param name="targetIds">ids</param>
    /// <returns>MachineIdリスト</returns>
    private List<Guid> GetSelectedMachineIds(String targetIds)
    {
        // Keeps only ids that QueryMachine resolves, in input order; e.g. three ids with one
        // unknown give two machine identifiers, and a repeated id stays repeated.
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        Guid[] idStrings = TALTANORUtility.StringToGuidArray(targetIds);
        List<Guid> machineIds = new List<Guid>();
        foreach (Guid targetId in idStrings)
        {
            Machine machine = machineManager.QueryMachine(targetId);
            if (machine != null)
            {
                machineIds.Add(machine.Identifier);
            }
        }
        return machineIds;
    }
    /// <summary>
    /// Init the info about backup image of the selected software
    /// </summary>
    /// <param name="serializerData">The data that will be serializer to html</param>
    private void InitBackupInfo(Hashtable serializerData)
    {
        String softwareId = Request["softwareId"];
        Guid softId = TALTANORUtility.StringToGuid(softwareId);
        IScenarioManager scenariomanager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail softwareDetail = scenariomanager.GetSoftwareDetailBySoftwareId(softId);
        // Both keys are added only when the software exists and has a ScenarioImage; otherwise the
        // JSON carries neither of them.
        if (softwareDetail != null && softwareDetail.ScenarioImage != null)
        {
            serializerData.Add("imagepath", softwareDetail.Path);
            serializerData.Add("backupdescription", softwareDetail.ScenarioImage.Description);
        }
    }
    /// <summary>
    /// Init the info about restore image of the selected software
    /// </summary>
    /// <param name="serializerData">The data that will be serializer to html</param>
    private void InitRestoreConfirmTable(Hashtable serializerData)
    {
        String selectedImageIds = Request["selectedImageIds"];
        Guid[] imageIds = TALTANORUtility.StringToGuidArray(selectedImageIds);
        ScenarioImageCollection imageCollection = new ScenarioImageCollection();
        IVMManager _vmmanager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Images are looked up one by one and kept in the order of the selected ids.
        for (int i = 0; i < imageIds.Length; i++)
        {
            ScenarioImage backupImage = _vmmanager.QueryScenarioImage(imageIds[i]);
            imageCollection.Add(backupImage);
        }

        serializerData.Add("restoreconfirmtable", ScenarioUtility.InitRestoreImageListTable(imageCollection));
    }


    /// <summary>
    /// Init the info about restore image of the selected software
    /// </summary>
    /// <param name="serializerData">The data that will be serializer to html</param>
    private void InitRestoreImageInfo(Hashtable serializerData)
    {
        String softwareId = Request["softwareId"];
        IScenarioManager scenariomanager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        // The restore list holds the backup images recorded for this software; imagepath is added
        // only when the software detail is found.
        ScenarioImageCollection selectedImageCollection = scenariomanager.EnumerateBackupImageBySoftwareId(TALTANORUtility.StringToGuid(softwareId));
        serializerData.Add("restoreimagelisttable", ScenarioUtility.InitRestoreImageListTable(selectedImageCollection));
        SoftwareDetail softwareDetail = scenariomanager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(softwareId));
        if (softwareDetail != null)
        {
            serializerData.Add("imagepath", softwareDetail.Path);
        }
    }
}
