/*
 * Handles the small requests sent by a machine property page. Page_Load reads a machine id and an
 * action name from the request, runs the matching update or lookup, collects the results in a
 * Hashtable and writes that table back as JSON. The actions cover general machine details, NIC and
 * HBA parts with their number, switch, port and address combo boxes, managed accounts, assigned
 * software, deploy history, command options, custom properties and deploy file permissions. Each
 * machine has a list of deploy file permissions in the session; it is loaded before any action
 * runs, rebuilt whenever the assigned software tables are built, and pruned and saved again when
 * software is set. Nested table models turn NIC entries, HBA parts, accounts and deploy history
 * records into table cells for the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using System.Web.Security;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using ZenvoNor.DataAccess;
using log4net;
using Resources;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using Scenario = ZenvoNor.Model.Scenario;
using DevicePort = ZenvoNor.Model.DevicePort;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using Parts = ZenvoNor.Model.Parts;
using Machine = ZenvoNor.Model.Machine;
using ManagerUtility = WebConsole.Web.Util.ManagerUtility;


public partial class Resource_Machine_MachinePropertySettingAction : TALTANORPage
{
    #region attribute
    /// <summary>
    /// Shared by all requests and named after the short class name. It records a missing machine or
    /// NIC just before the matching not-exist error is thrown.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Machine_MachinePropertySettingAction).Name);
    #endregion

    #region show

    /// <summary>
    /// Page whole loading method
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        //読み込まれたHTMLページ情報にハッシュ表として情報を入力する
        Hashtable serializerData = new Hashtable();
        // The scenario manager is fetched before the switch because the DeployHistoryFilter branch
        // below uses this instance and does not fetch its own.
        IScenarioManager manager = (IScenarioManager)TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name);
        // The id is converted once and kept in the machineId field, so the private helpers and the
        // account table model built later in this request all work on the same machine.
        machineId = TALTANORUtility.StringToGuid(Request[TALTANORConstants.ParameterName_Id]);

        // Every action needs a machine, so an empty id stops the request with a not-exist error
        // before any branch runs, and no JSON is written.
        if (machineId == Guid.Empty)
        {
            logger.Error("Can not get the specified machine.");
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }

        // The session key is the prefix plus the machine id in the "N" format, so each machine
        // opened in the same session keeps its own permission list.
        deployFilePermissionList = Session[DeployFilePermissionSessionKeyPrefix + machineId.ToString("N")] as List<DeployFilePermission>;
        // On the first request for a machine there is no list yet. An empty list is created and
        // stored under the key at once, and later branches change this same object in place with
        // Clear and Add.
        if (deployFilePermissionList == null)
        {
            deployFilePermissionList = new List<DeployFilePermission>();
            Session[DeployFilePermissionSessionKeyPrefix + machineId.ToString("N")] = deployFilePermissionList;
        }

        // The action name picks one branch below. A missing or unknown action matches no case, so
        // nothing is added and the response carries an empty table.
        string action = Request[TALTANORConstants.ParameterName_Action];
        
        //acitonの状態によって、該当する関数を呼び出して、webにレスポンスを返す。
        switch (action)
        {
            // Full page load: the node path, the echoed id and machine type, the general
            // information, the NIC and HBA tables for non-VM machines, the accounts, the assigned
            // software, the deploy history and the custom settings all go into one response.
            case "show":
                serializerData.Add(TALTANORConstants.DataKey_NodepathData, InitNodepath(Request[TALTANORConstants.ParameterName_Id])); 
                serializerData.Add(TALTANORConstants.ParameterName_Id, Request[TALTANORConstants.ParameterName_Id]);
                serializerData.Add("machineType", Request["machineType"]);
                serializerData.Add(TALTANORConstants.DataKey_MachineGeneralInformation, GetMachineGeneralInformation(machineId));

                // The tab index is echoed back only when the client sent one, so the view can open
                // on that tab; otherwise the key is left out.
                if (!string.IsNullOrEmpty(Request["tabid"]))
                {
                    serializerData.Add(TALTANORConstants.DataKey_TabIndex, Request["tabid"]);
                }
                // The NIC and HBA tables are built only when the machine type sent by the client
                // is not the VM type constant. For a VM these two keys are absent from the
                // response.
                if (!VMConstants.VMTYPE_VM.Equals(Request["machineType"]))
                {
                    serializerData.Add(TALTANORConstants.DataKey_NicInformation, InitNICInfoTable(GetNicInformationOfMachine(machineId)));
                    serializerData.Add(TALTANORConstants.DataKey_HbaInformation, InitHBAInfoTable(GetHbaInformationOfMachine(machineId)));
                    
                }

                // The account table is built for every machine type, virtual or not.
                serializerData.Add(TALTANORConstants.DataKey_ManagedAccountInfo, InitAccountInfoTable(GetAccountInformationOfMachine(machineId)));
                
                manager = (IScenarioManager)TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name);
                // Besides adding the three software tables, this call clears and rebuilds the
                // session permission list from the software now assigned to the machine.
                GetExistSoftwareByMachineId(serializerData, machineId);
                

                #region installed software
                // The first history view uses type id "0" and the default subset (showAll false).
                // The combo box is created with the same "0" selected, so the visible choice
                // matches the filter that was applied.
                string deployHistoryTypeId = "0";
                bool isDeployHistoryShowAll = false;
                SoftwareGroupType deployHistorytype = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(typeof(SoftwareGroupType), deployHistoryTypeId);
                serializerData.Add(TALTANORConstants.DataKey_DeployHistoryTypeComboBox, ScenarioUtility.CreateSoftwareTypeComboBox(deployHistoryTypeId, "deployHistoryTypeComboBox"));
                serializerData.Add(TALTANORConstants.DataKey_DeployHistoryInformation, InitDeployHistoryInfoTable(manager.EnumerateDeployHistoryByMachineId(machineId, isDeployHistoryShowAll), deployHistorytype));
                #endregion
                
                 #region Custom setting
                // The custom settings table is built by the shared machine utility for this id;
                // savecustom later rebuilds it the same way after saving.
                serializerData.Add(TALTANORConstants.DataKey_CustomSettingListTable, MachineUtility.initCustomSettingListTable(machineId));
                 #endregion
                break;
            #region set basic information
            // After the update the general information is read back from the manager, so the view
            // shows the stored values rather than the posted ones.
            case "UpdateMachine":
                UpdateMachine(machineId);
                serializerData.Add(TALTANORConstants.DataKey_MachineGeneralInformation, GetMachineGeneralInformation(machineId));
                break;
            case "ChangeSwitch":
                // The switch changed in the NIC dialog, so only the port list is rebuilt, with no
                // port preselected. An empty switch id gives a list that holds just the "not set"
                // item.
                Guid changedSwitchId = TALTANORUtility.StringToGuid(Request[TALTANORConstants.ParamName_SwitchId]);                
                serializerData.Add(TALTANORConstants.DataKey_PortComboBox, CreatePortComboBox(changedSwitchId, null));
                break;
            case "beforeAddNicBefore":
                // Null parts means there is no current number to keep, so the list holds only free
                // NIC numbers and no blank item. When none is free, only the max-NIC flag is
                // returned and the break skips the switch and port lists.
                TALTANORMenu nicNumberMenu = CreateNICNumberComboBox(null, machineId);
                if (nicNumberMenu.menuitems == null || nicNumberMenu.menuitems.Length == 0)
                {
                    serializerData.Add(TALTANORConstants.DataKey_MaxNic, true);
                    break;
                }
                serializerData.Add(TALTANORConstants.DataKey_NicNumberComboBox, nicNumberMenu);
                serializerData.Add(TALTANORConstants.DataKey_SwitchComboBox, CreateSwitchComboBox(null));
                // With no switch chosen yet, the port list holds only the "not set" item.
                serializerData.Add(TALTANORConstants.DataKey_PortComboBox, CreatePortComboBox(Guid.Empty, null));
                break;
            case "AddNIC":
                AddMachineNetworkSetting(machineId);
                serializerData.Add(TALTANORConstants.DataKey_NicInformation, InitNICInfoTable(GetNicInformationOfMachine(machineId)));
                break;
            case "editNicBefore":
                Guid nicId = TALTANORUtility.StringToGuid(Request[TALTANORConstants.ParamName_NicId]);
                // The posted number is read into a local, but the number list below is built from
                // the stored NIC, not from this value.
                string location = Request["nicNumberComboBox"];
                // The NIC is searched among this machine's NICs only, so an unknown id or an id of
                // another machine's NIC gives null and a not-exist error.
                Dictionary<string, object> selectedNic = GetNicInformationOfMachine(machineId, nicId);
                if (selectedNic == null)
                {
                    logger.Error("Can not get the specified NIC.");
                    throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
                }
                // Each NIC entry is a dictionary with "Nic", "Switch" and "Port" keys. Switch and
                // port may be null when the NIC has no connection, which the branch below handles.
                Parts parts = selectedNic["Nic"] as Parts;
                NetworkDevice network = selectedNic["Switch"] as NetworkDevice;
                DevicePort port = selectedNic["Port"] as DevicePort;

                // Passing the NIC puts a blank first item in the list and keeps the NIC's own
                // valid number among the choices, so saving without a change keeps its number.
                serializerData.Add(TALTANORConstants.DataKey_NicNumberComboBox, CreateNICNumberComboBox(parts, machineId));
                // With a connected switch, both lists preselect the current switch and port.
                // CreatePortComboBox adds the current port back when it is not among the unused
                // ports.
                if (network != null)
                {
                    serializerData.Add(TALTANORConstants.DataKey_SwitchComboBox, CreateSwitchComboBox(network));
                    serializerData.Add(TALTANORConstants.DataKey_PortComboBox, CreatePortComboBox(network.Identifier, port));
                }
                else
                {
                    serializerData.Add(TALTANORConstants.DataKey_SwitchComboBox, CreateSwitchComboBox(null));
                    serializerData.Add(TALTANORConstants.DataKey_PortComboBox, CreatePortComboBox(Guid.Empty, null));
                }
                // The stored MAC address is sent as it is; both save paths upper-case it before
                // storing.
                serializerData.Add(TALTANORConstants.DataKey_MacAddress, parts.Address);               
                serializerData.Add(TALTANORConstants.DataKey_NicId, parts.Identifier.ToString("N"));

                // The view is told whether this NIC's location equals the first-NIC number
                // constant. A null or empty location always gives false.
                if (!string.IsNullOrEmpty(parts.Location) && parts.Location.Equals(VMConstants.NIC_FIRST_NUM))
                {
                    serializerData.Add(TALTANORConstants.DataKey_IsFirstNic, true);
                }
                else
                {
                    serializerData.Add(TALTANORConstants.DataKey_IsFirstNic, false);
                }

                break;
            case "EditNIC":
                // Edit uses the same manager call as add, but with the posted NIC id;
                // UpdateMachineNetworkSetting rejects an empty id.
                UpdateMachineNetworkSetting(machineId);
                serializerData.Add(TALTANORConstants.DataKey_NicInformation, InitNICInfoTable(GetNicInformationOfMachine(machineId)));
                break;
            case "DeleteNIC":
                // DeleteNIC and DeleteHBA both use DeleteParts on the posted row ids; only the
                // table sent back differs.
                DeleteParts(machineId);
                serializerData.Add(TALTANORConstants.DataKey_NicInformation, InitNICInfoTable(GetNicInformationOfMachine(machineId)));
                break;
            case "beforeAddHbaBefore":
                // Building this list also saves the sorted unused HBAs to the session under the
                // HBA list key.
                TALTANORMenu hbaComboBox = CreateHBAComboBox();
                serializerData.Add(TALTANORConstants.DataKey_HbaAddressComboBox, hbaComboBox);
                // With a null location every stored HBA location of the machine counts as used, so
                // the view can block a duplicate index for the new HBA.
                serializerData.Add(TALTANORConstants.DataKey_UsedIndexList, GetUsedIndexList(machineId, null));
                break;
            case "AddHBA":
                AddMachineStorageSetting(machineId);
                serializerData.Add(TALTANORConstants.DataKey_HbaInformation, InitHBAInfoTable(GetHbaInformationOfMachine(machineId)));
                break;
            case "editHBABefore":
                Guid hbaId = TALTANORUtility.StringToGuid(Request[TALTANORConstants.ParamName_HbaId]);
                // The HBA is looked up among all parts of this machine; an id that is not found
                // gives a not-exist error.
                Parts parts1 = GetPartsById(machineId, hbaId);
                if (parts1 == null)
                {
                    throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
                }

                // In edit mode the address list holds only this HBA, so the dialog cannot switch
                // the entry to a different part.
                TALTANORMenu editHBAComboBox = CreateEditHBAComboBox(parts1);
                serializerData.Add(TALTANORConstants.DataKey_HbaAddressComboBox, editHBAComboBox);
                serializerData.Add(TALTANORConstants.DataKey_HbaIndex, parts1.Location);
                serializerData.Add(TALTANORConstants.DataKey_HbaId, parts1.Identifier.ToString("N"));
                // The destination is the connector value from the HBA's extended parameters, or an
                // empty string when it has none.
                serializerData.Add(TALTANORConstants.DataKey_Destination, GetHBAConnector(parts1));
                // The HBA's own location is left out of the used list, so the edit dialog lets it
                // keep its current index.
                serializerData.Add(TALTANORConstants.DataKey_UsedIndexList, GetUsedIndexList(machineId, parts1.Location));
                break;
            case "EditHBA":
                UpdateMachineStorageSetting(machineId);
                serializerData.Add(TALTANORConstants.DataKey_HbaInformation, InitHBAInfoTable(GetHbaInformationOfMachine(machineId)));
                break;
            case "DeleteHBA":
                DeleteParts(machineId);
                serializerData.Add(TALTANORConstants.DataKey_HbaInformation, InitHBAInfoTable(GetHbaInformationOfMachine(machineId)));
                break;
            case "showsoftware":
                // An empty type or time means the software dialog is opening for the first time.
                // Type "0" and the PreOnlineMachine point are then used, and the matching combo
                // box is added; later filter requests send both values, so the combos are not sent
                // again.
                string type = Request["type"];
                if (string.IsNullOrEmpty(type))
                {
                    type = "0";
                    serializerData.Add(TALTANORConstants.DataKey_SoftwareTypeComboBox, ScenarioUtility.CreateSoftwareTypeComboBox(type, "softwareTypeComboBox"));
                }

                string point = Request["time"];
                if (string.IsNullOrEmpty(point))
                {
                    point = "PreOnlineMachine";
                    serializerData.Add(TALTANORConstants.DataKey_SoftTimeComboBox, ScenarioUtility.GetScenarioPointCombobox("softTimeComboBox", "machine"));
                }

                // The list is built from all candidate software, minus what the client says is
                // already assigned at the chosen point, then filtered by group type.
                SoftwareDetail[] softwares = GetExternalSoftwareForShow(type, point, machineId);
                serializerData.Add(TALTANORConstants.DataKey_ExternalSoftwaresTable, ScenarioUtility.InitExternalSoftwaresTable(softwares));
                break;
            case "SettingSoftware":
                // Saving replaces the session permission list; the call after it rebuilds the
                // three software tables and resets that list from what is now stored.
                SetSoftwareToMachine(machineId);
                GetExistSoftwareByMachineId(serializerData, machineId);
                break;
            case "DeleteAccount":
                // After the deletion the account table is rebuilt from the manager, so rows that
                // were removed disappear from the view.
                DeleteAccounts(machineId);
                serializerData.Add(TALTANORConstants.DataKey_ManagedAccountInfo, InitAccountInfoTable(GetAccountInformationOfMachine(machineId)));
                break;
            case "ConfirmConnect":
                // After the confirmation the account table is rebuilt, so the status column shows
                // the stored result.
                ConfirmAccountsConnect(machineId);
                serializerData.Add(TALTANORConstants.DataKey_ManagedAccountInfo, InitAccountInfoTable(GetAccountInformationOfMachine(machineId)));
                break;
            case "ChangeImage":
                // Only the first 32 characters of the posted template value are read as the id, so
                // the request must send at least 32 characters here.
                Guid templateid = TALTANORUtility.StringToGuid(Request["templateid"].Substring(0, 32));
                TALTANORTableView taltanorTableView = ScenarioUtility.InitimageListTableNoLink(templateid);
                serializerData.Add(TALTANORConstants.DataKey_ImageChangeTable, taltanorTableView);
                break;
            #endregion
            #region  installed software
            case "DeployHistoryFilter":
                // A missing history type falls back to "0", the same default as the first page
                // load.
                string selectedId = Request["deployhistorytype"];
                if (string.IsNullOrEmpty(selectedId))
                {
                    selectedId = "0";
                }
                bool isShowAll;
                // Boolean.Parse throws on a missing value or on text other than true or false
                // (case is ignored); the catch turns either case into false.
                try
                {
                    isShowAll = Boolean.Parse(Request["isShowAll"]);
                }
                catch
                {
                    isShowAll = false;
                }
                SoftwareGroupType type1 = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(typeof(SoftwareGroupType), selectedId);
                // This is the scenario manager fetched at the top of Page_Load.
                serializerData.Add(TALTANORConstants.DataKey_DeployHistoryInformation, InitDeployHistoryInfoTable(manager.EnumerateDeployHistoryByMachineId(machineId, isShowAll), type1));
                break;
            #endregion

            #region custom property
            case "editcommandoption":
                // The scenario point name is turned into the enum by the shared utility. The
                // command option table is then written into serializerData by the utility itself,
                // so this branch adds no keys of its own.
                Guid softwareId = TALTANORUtility.StringToGuid(Request["softwareid"]);
                ScenarioPoint scenarioPoint = (ScenarioPoint)TALTANORUtility.ConvertStringToEnum(typeof(ScenarioPoint), Request["scenarioPointStr"]);
                ScenarioUtility.InitCommandOptionTable(machineId, softwareId, scenarioPoint, serializerData);
                break;
            case "savecommandoption":
                // The utility fills the empty detail object, which is then saved for this machine.
                // Nothing is added to the response, so the client gets an empty table.
                SoftwareCommandOptionDetail softwareCommandOption = new SoftwareCommandOptionDetail();
                ScenarioUtility.SetSoftwareImageDetailList(softwareCommandOption);

                IScenarioManager SoftwareCommandOptionManager = (IScenarioManager)TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name);
                SoftwareCommandOptionManager.UpdateCommandOptions(machineId, softwareCommandOption);

                break;
            case "savecustom":
                // Saves the posted rows and adds the rebuilt custom settings table to the
                // response.
                SaveCustomSettings(serializerData, machineId);
                break;
            #endregion
            #region software setting
            case "showdeploypermission":
                // Enum.Parse is called with ignoreCase true, so the point name may come in any
                // casing; a name that is not a member throws. Only the first entry matching both
                // point and image is returned, and with no match the response carries no
                // permission data.
                ScenarioPoint selectedScenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), Request["scenariopoint"], true);
                Guid selectedScenarioImageId = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);
                foreach (DeployFilePermission deployFilePermission in deployFilePermissionList)
                {
                    if (selectedScenarioPoint == deployFilePermission.ScenarioPoint && selectedScenarioImageId == deployFilePermission.ScenarioImageId)
                    {
                        ScenarioUtility.GetDeployPermission(deployFilePermission, serializerData);
                        break;
                    }
                }
                break;
            case "savedeploypermission":
                Guid scenarioImageId = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);
                // The image id is parsed here; the scenario point is read from the request inside
                // the helper.
                SetDeployFilePermission(scenarioImageId, machineId);
                break;
            #endregion
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }
    #endregion

    /// <summary>
    /// Set at the start of each request from the posted id. InitAccountInfoTable passes it on to
    /// the account table model for the edit and confirm links.
    /// </summary>
    private Guid machineId = Guid.Empty;
    /// <summary>
    /// Prefix of the per-machine session key for the permission list, followed by the machine id in
    /// the "N" format.
    /// </summary>
    private const string DeployFilePermissionSessionKeyPrefix = "DeployFilePermissionList_";
    /// <summary>
    /// This list is kept in the session of the user, per machine, and loaded at the start of each
    /// request. GetExistSoftwareByMachineId clears and rebuilds it, and the permission and
    /// software-setting actions read and change it.
    /// </summary>
    private List<DeployFilePermission> deployFilePermissionList = new List<DeployFilePermission>();

    #region SetDeployFilePermission

    /// <summary>
    /// A matching permission entry, found by scenario point and image, is saved as it is. A new
    /// entry is created and kept in the list only when a deploy folder was posted. With
    /// neither, nothing is saved.
    /// </summary>
    private void SetDeployFilePermission(Guid scenarioImageId, Guid machineId)
    {
        // The same match as in showdeploypermission: scenario point and image id must both agree,
        // and the first match wins.
        ScenarioPoint selectedScenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), Request["scenariopoint"], true);
        DeployFilePermission selectedDeployFilePermission = null;
        foreach (DeployFilePermission deployFilePermission in deployFilePermissionList)
        {
            if (selectedScenarioPoint == deployFilePermission.ScenarioPoint && scenarioImageId == deployFilePermission.ScenarioImageId)
            {
                selectedDeployFilePermission = deployFilePermission;
                break;
            }
        }

        // An existing entry is updated in place. It is already in the list, so nothing is added.
        if (selectedDeployFilePermission != null)
        {
            ScenarioUtility.SetDeployPermission(selectedDeployFilePermission, machineId);
        }
        else if (!string.IsNullOrEmpty(Request["deployfolder"]))
        {
            // The new entry is added to the list only after SetDeployPermission has filled it; if
            // that call throws, the list is left unchanged.
            DeployFilePermission newDeployFilePermission = new DeployFilePermission();
            newDeployFilePermission.ScenarioImageId = scenarioImageId;
            newDeployFilePermission.ScenarioPoint = selectedScenarioPoint;
            ScenarioUtility.SetDeployPermission(newDeployFilePermission, machineId);
            deployFilePermissionList.Add(newDeployFilePermission);
        }
    }

    #endregion

    #region GetExistSoftwareByMachineId

    /// <summary>
    /// When user select machine from tree, set software information to web control.
    /// </summary>
    /// <param name="serializerData"></param>
    /// <param name="machineId"></param>
    private void GetExistSoftwareByMachineId(Hashtable serializerData, Guid machineId)
    {
        // All software assigned to the machine is read first. The nine scenario points below tell
        // GetSoftwareTables how to group it, and the first three lists it returns fill the
        // internal, waiting and other tables, in that order.
        IScenarioManager manager = (IScenarioManager)TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name);
        SoftwareDetail[] softwares = manager.EnumerateSoftwareDetailByMachineId(machineId);
        ScenarioPoint[] scenarioPoints = new ScenarioPoint[]
        {
            ScenarioPoint.PreOnlineMachine,
            ScenarioPoint.PostOnlineMachine,
            ScenarioPoint.PreOfflineMachine,
            ScenarioPoint.PostOfflineMachine,
            ScenarioPoint.AfterShutdown,
            ScenarioPoint.OnCreateReplicaVM,
            ScenarioPoint.OnBackupImage,
            ScenarioPoint.OnRestoreImage,
            ScenarioPoint.Startup
        };

        // The list is emptied before each table adds its entries, so entries of software no longer
        // assigned are dropped and each assigned item is added once from the table it is in.
        deployFilePermissionList.Clear();
        List<SoftwareDetail>[] softwareTables = ScenarioUtility.GetSoftwareTables(softwares, scenarioPoints);
        // Each table is added to the response and then used to add permission entries, the same
        // two steps for all three lists.
        serializerData.Add(TALTANORConstants.DataKey_InternalSoftwareInformation, ScenarioUtility.InitSoftwareTable(softwareTables[0]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, softwareTables[0]);

        serializerData.Add(TALTANORConstants.DataKey_WaitingSoftwareInformation, ScenarioUtility.InitSoftwareTable(softwareTables[1]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, softwareTables[1]);

        serializerData.Add(TALTANORConstants.DataKey_OtherSoftwareInformation, ScenarioUtility.InitSoftwareTable(softwareTables[2]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, softwareTables[2]);
    }

    #endregion

    #region get series methods

    /// <summary>
    /// A new NIC is sent with Guid.Empty as its id; the manager's single update call serves both
    /// add and edit. The posted number is stored as it arrives, without the range check that the
    /// edit path applies.
    /// </summary>
    private void AddMachineNetworkSetting(Guid MachineId)
    {
        Parts nic = new Parts();
        nic.Location = Request["nicNumberComboBox"];
        nic.Identifier = Guid.Empty;
        string value = Request["macAddressTextBox"];
        // A missing MAC address is stored as an empty string; otherwise it is upper-cased, so
        // "0a:1b" becomes "0A:1B".
        nic.Address = value == null ? "" : value.ToUpper();
        // The id of the chosen port is what the manager receives as the device id. Choosing "not
        // set" posts the empty GUID text.
        Guid deviceId = TALTANORUtility.StringToGuid(Request["portComboBox"]);

        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        manager.UpdateMachineNetworkSetting(MachineId, nic, deviceId);
    }

    /// <summary>
    /// Edit reads the MAC address from the "macaddress" field, not from the text box name used on
    /// add.
    /// </summary>
    private void UpdateMachineNetworkSetting(Guid MachineId)
    {
        Parts nic = new Parts();
        nic.Identifier = TALTANORUtility.StringToGuid(Request["nicid"]);
        // An edit must name an existing NIC, so an empty or unconvertible id gives a not-exist
        // error before anything is saved.
        if (nic.Identifier == Guid.Empty)
        {
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }
        // The posted number goes through ProcessNICLocation, so text that is not a number or lies
        // outside 1 to the max NIC number is stored as null. With a max of 4, "5" and "x" become
        // null and "03" becomes "3".
        string nicLocation = ProcessNICLocation(Request["nicNumberComboBox"]);
        if (string.IsNullOrEmpty(nicLocation))
        {
            nic.Location = null;
        }
        else
        {
            nic.Location = nicLocation;
        }
        string value = Request["macaddress"];
        nic.Address = value == null ? "" : value.ToUpper();
        Guid deviceId = TALTANORUtility.StringToGuid(Request["portComboBox"]);

        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        manager.UpdateMachineNetworkSetting(MachineId, nic, deviceId);
    }

    /// <summary>
    /// The combo value is the HBA id text followed by its connector, as CreateHBAComboBox builds
    /// it. Only the first 32 characters are taken as the id, so the request must carry at least 32
    /// characters here.
    /// </summary>
    private void AddMachineStorageSetting(Guid machineId)
    {
        string nicLocation = Request[TALTANORConstants.DataKey_HbaIndex];
        string partsIdValue = Request[TALTANORConstants.DataKey_HbaComboBox];
        partsIdValue = partsIdValue.Substring(0, 32);

        Parts parts = new Parts();
        parts.Location = nicLocation;
        parts.Identifier = TALTANORUtility.StringToGuid(partsIdValue);

        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        manager.UpdateMachineStorageSetting(machineId, parts);
    }

    /// <summary>
    /// Linear search through all parts of the machine, of any type. Returns null when no part has
    /// the given id.
    /// </summary>
    private Parts GetPartsById(Guid machineId, Guid partsId)
    {
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);
        PartsCollection partsList = manager.EnumeratePartsByMachineId(machineId);
        foreach (Parts parts in partsList)
        {
            if (parts.Identifier == partsId)
            {
                return parts;
            }
        }
        return null;
    }

    /// <summary>
    /// The HBA id comes from the posted hidden id field; an empty id gives a not-exist error. An
    /// empty or missing index is saved as null.
    /// </summary>
    private void UpdateMachineStorageSetting(Guid machineId)
    {
        string location = Request[TALTANORConstants.DataKey_HbaIndex];
        string partsId = Request[TALTANORConstants.DataKey_HbaId];

        Parts parts = new Parts();
        parts.Identifier = TALTANORUtility.StringToGuid(partsId);
        if (parts.Identifier == Guid.Empty)
        {
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }
        parts.Location = string.IsNullOrEmpty(location) ? null : location;

        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        manager.UpdateMachineStorageSetting(machineId, parts);
    }

    /// <summary>
    /// Nothing is deleted when no row ids were posted; otherwise all listed parts of this machine
    /// are removed in one call.
    /// </summary>
    private void DeleteParts(Guid machineId)
    {
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        Guid[] partIds = TALTANORUtility.StringToGuidArray(Request["rowIds"]);
        if (partIds.Length == 0)
        {
            return;
        }
        manager.DeletePartsByMachineId(machineId, partIds);
    }

    /// <summary>
    /// Row ids are built by setAccountRowId as the account id text followed by the type name. Only
    /// the first 32 characters of each are read here as the id, and all ids go to the manager in
    /// one spec.
    /// </summary>
    private void DeleteAccounts(Guid machineId)
    {
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        DeleteMachineAccountSpec spec = new DeleteMachineAccountSpec();

        List<Guid> accountIdList = new List<Guid>();
        string[] rowIdList = TALTANORUtility.StringSplit(Request["rowIds"]);

        for (int i = 0; i < rowIdList.Length; i++)
        {
            accountIdList.Add(TALTANORUtility.StringToGuid(rowIdList[i].Substring(0, 32)));
        }

        spec.MachineAccountIds = accountIdList.ToArray();
        spec.MachineId = machineId;
        manager.DeleteMachineAccountEx(spec);
    }

    /// <summary>
    /// For each posted row, the text after the first GuidLength characters is the type name. It
    /// selects this machine's account of that type; the id part of the row is not used.
    /// </summary>
    private void ConfirmAccountsConnect(Guid machineId)
    {
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);

        string parameter = Request["rowIds"];
        string[] idList = parameter.Split(',');

        foreach (string type in idList)
        {
            ConnectType accountType = MachineUtility.getMachineAccoutType(type.Substring(TALTANORConstants.GuidLength));
            MachineAccount account = manager.QueryMachineAccountByParentId(machineId, accountType);

            //initialize update info.
            account.UserName = null;
            account.Hostname = null;
            account.Password = null;

            //set updateMachineAccountSpec.
            UpdateMachineAccountSpec spec = new UpdateMachineAccountSpec();
            spec.MachineId = machineId;
            spec.MachineAccountId = account.Identifier;
            spec.TargetRange = TargetRange.Recognized;
            spec.IsForce = false;
            // Every protocol of the account is passed on, each paired with false.
            spec.ProtocolList = getProtocolsList(account.Protocols.ToArray());
            spec.Account = account;

            manager.UpdateMachineAccountEx(spec);
        }
    }

    /// <summary>
    /// Pairs each protocol with false and keeps the order. Two protocols give two pairs, both
    /// false; an empty array gives an empty result.
    /// </summary>
    private KeyValuePair<Protocol, bool>[] getProtocolsList(Protocol[] protocols)
    {
        KeyValuePair<Protocol, bool>[] result = new KeyValuePair<Protocol, bool>[protocols.Length];
        for (int i = 0; i < protocols.Length; i++)
        {
            result[i] = new KeyValuePair<Protocol, bool>(protocols[i], false);
        }
        return result;
    }

    /// <summary>
    /// Reads the stored machine, overwrites the fields posted by the form and saves it. The tag is
    /// saved with a second call after the machine, so the tag is not saved if the first call
    /// throws.
    /// </summary>
    private void UpdateMachine(Guid machineId)
    {
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);

        
        Machine machine = manager.QueryMachine(machineId);
        if (machine == null)
        {
            logger.Error("Can not get the specified machine.");
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }

        machine.ProductName = Request["modelName"];
        // Location is overwritten only for physical machines, so a virtual machine keeps its
        // stored location.
        if (!MachineUtility.IsVirtualMachine(machine))
        {
            machine.Location = Request["location"];
        }
        machine.UnitName = Request["managername"];
        machine.Description = Request["description"];

        string modifyCheckBox = Request["modifyCheckBox"];
        string tag = Request["tag"];

        // The slot number text is turned into an int by the shared parser before it is stored.
        machine.Number = TALTANORUtility.ParseStringToInt(Request["slotNumber"]);

        // The checkbox and the protect flag are inverse. A ticked box posts "on" and clears
        // protection; an unticked box is not posted by the browser, so the flag is set.
        if (modifyCheckBox != null && modifyCheckBox.Equals("on"))
        {
            machine.ProtectFlag = false;
        }
        else
        {
            machine.ProtectFlag = true;
        }

        manager.UpdateMachine(machine);
        manager.SetTagByMachineId(machineId, tag);
    }

    /// <summary>
    /// when user click OK button, set software information to machine
    /// </summary>
    /// <param name="machineId"></param>
    private void SetSoftwareToMachine(Guid machineId)
    {
        // Relations are parsed from the posted software info and saved for the machine. Permission
        // entries whose image and point pair is no longer among the relations are then dropped,
        // and the entries that remain are saved.
        IScenarioManager manager = (IScenarioManager)TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name);
        ScenarioRelationCollection relations = new ScenarioRelationCollection();
        ScenarioUtility.SetScenarioRelation(relations, Request["softwareinfo"]);
        manager.SetSoftwareAll(machineId, relations);

        // The collection is copied to a local so the inner anonymous method can capture it.
        ScenarioRelationCollection scenarioRelationCollection = relations;
        // FindAll keeps an entry only if some relation has the same image id and point. With
        // entries (A, PreOnlineMachine) and (B, Startup) and a single relation for A at
        // PreOnlineMachine, only the first entry stays.
        deployFilePermissionList = deployFilePermissionList.FindAll(delegate(DeployFilePermission filePermission)
        {
            return scenarioRelationCollection.Exists(delegate(ScenarioRelation scenarioRelation)
            {
                return scenarioRelation.ScenarioImageId == filePermission.ScenarioImageId && scenarioRelation.ScenarioPoint == filePermission.ScenarioPoint;
            });
        });
        // FindAll returns a new list, so it must be written back under the same session key;
        // otherwise the next request would still load the old, unpruned list.
        Session[DeployFilePermissionSessionKeyPrefix + machineId.ToString("N")] = deployFilePermissionList;

        manager.UpdateFilePermission(deployFilePermissionList.ToArray());
    }



    /// <summary>
    /// Builds the general information table for the view and throws a not-exist error when the
    /// machine is missing. Null strings become empty strings, so the response never carries null
    /// for them.
    /// </summary>
    private Hashtable GetMachineGeneralInformation(Guid machineId)
    {
        Hashtable generalInfo = new Hashtable();
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        Machine machine = manager.QueryMachine(machineId);
        if (machine == null)
        {
            logger.Error("Can not get the specified machine.");
            throw new TALTANORWebException(Messages.Msg_Error_NoExsit);
        }
        string tag = manager.GetTagByMachineId(machineId);

        generalInfo.Add(TALTANORConstants.DataKey_MachineName, machine.Name == null ? "" : machine.Name);
        generalInfo.Add(TALTANORConstants.DataKey_ModelName, machine.ProductName == null ? "" : machine.ProductName);

        // An empty UUID is shown as an empty string; any other UUID uses the default hyphenated
        // format in upper case.
        generalInfo.Add(TALTANORConstants.DataKey_UUID, Guid.Empty == machine.Uuid ? "" : machine.Uuid.ToString().ToUpper());
        generalInfo.Add(TALTANORConstants.DataKey_ServerType, MachineUtility.GetStringMachineType(machine));
        generalInfo.Add(TALTANORConstants.DataKey_SlotNumber, machine.Number.ToString());
        generalInfo.Add(TALTANORConstants.DataKey_Location, machine.Location == null ? "" : machine.Location);
        generalInfo.Add(TALTANORConstants.DataKey_ManagerName, machine.UnitName == null ? "" : machine.UnitName);
        generalInfo.Add(TALTANORConstants.DataKey_Description, machine.Description == null ? "" : machine.Description);
        // The protect flag is sent inverted, matching the inversion applied when UpdateMachine
        // reads the checkbox.
        generalInfo.Add(TALTANORConstants.DataKey_ProtectFlag, machine.ProtectFlag ? false : true);
        generalInfo.Add(TALTANORConstants.DataKey_Tag, tag == null ? "" : tag);

        return generalInfo;
    }

    private List<Dictionary<string, object>> GetNicInformationOfMachine(Guid machineId)
    {
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);
        return manager.GetNicInformationOfMachine(machineId);
    }

    /// <summary>
    /// Returns the entry whose "Nic" part has the given id, or null when none matches.
    /// </summary>
    private Dictionary<string, object> GetNicInformationOfMachine(Guid machineId, Guid partsId)
    {
        List<Dictionary<string, object>> nicInfoList = GetNicInformationOfMachine(machineId);

        foreach (Dictionary<string, object> nicInfo in nicInfoList)
        {
            Parts nic = nicInfo["Nic"] as Parts;
            if (nic.Identifier.Equals(partsId))
            {
                return nicInfo;
            }
        }
        return null;
    }

    private Parts[] GetHbaInformationOfMachine(Guid machineId)
    {
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);
        return manager.GetHbaInformationOfMachine(machineId);
    }

    private MachineAccount[] GetAccountInformationOfMachine(Guid machineId)
    {
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        return manager.EnumerateMachineAccountByParentId(machineId);
    }

    /// <summary>
    /// Returns the ports of the given switch that the parts manager reports as unused.
    /// </summary>
    private DevicePortCollection GetUnusedPortBySwitchId(Guid switchId)
    {
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);
        return manager.EnumerateUnusedDevicePortBySwitchId(switchId);
    }

    /// <summary>
    /// Returns the NIC parts that the parts manager reports as unused.
    /// </summary>
    public PartsCollection GetUnusedNic()
    {
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);

        return manager.EnumerateUnusedPartsByType(PartsType.Nic);
    }

    /// <summary>
    /// Returns the HBA parts that the parts manager reports as unused; CreateHBAComboBox builds its
    /// list from these.
    /// </summary>
    public PartsCollection GetUnusedHba()
    {
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);

        return manager.EnumerateUnusedPartsByType(PartsType.Hba);
    }

    /// <summary>
    /// 获取已经使用的HBAIndex列表
    /// </summary>
    /// <returns></returns>
    private string GetUsedIndexList(Guid machineId, string partsLocation)
    {
        // Joins this machine's HBA locations with the HBA index separator, leaving out those equal
        // to partsLocation. Locations "1", "2" and "3" with partsLocation "2" give "1" and "3".
        // The comparison is by string value, so a null partsLocation also leaves out HBAs that
        // have no location.
        Parts[] hbaList = GetHbaInformationOfMachine(machineId);
        List<string> usedIndexList = new List<string>();
        if (hbaList != null)
        {
            foreach (Parts hba in hbaList)
            {
                if (hba.Location != partsLocation)
                {
                    usedIndexList.Add(hba.Location);
                }
            }
        }
        return string.Join(TALTANORConstants.SepratorHbaIndex, usedIndexList.ToArray());
    }

    /// <summary>
    /// Candidate software for the dialog: virtual machines get the full software list, while
    /// physical ones get the list without templates.
    /// </summary>
    private SoftwareDetail[] GetExternalSoftware(Guid machineId)
    {
        IScenarioManager manager = (IScenarioManager)TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name);
        IMachineManager managerMachine = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        Machine machine = managerMachine.QueryMachine(machineId);
        SoftwareDetail[] softwares;
        if (MachineUtility.IsVirtualMachine(machine))
        {
            softwares = manager.EnumerateSoftwareDetail();
        }
        else 
        {
            softwares = manager.EnumerateSoftwareDetailNoTemplate();
        }

        return softwares;
    }

    /// <summary>
    /// 获取外部Software
    /// </summary>
    /// <param name="type"></param>
    /// <param name="point"></param>
    /// <param name="machineId"></param>
    /// <returns></returns>
    private SoftwareDetail[] GetExternalSoftwareForShow(string type, string point, Guid machineId)
    {
        // The exclusion list comes from the posted ids of software already assigned, taken for the
        // chosen scenario point only.
        ScenarioPoint scenarioPoint = ScenarioUtility.StringTOScenarioPoint(point);

        SoftwareGroupType selectedType = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(typeof(SoftwareGroupType), type);

        List<Guid> excludeList = ScenarioUtility.GetDistributedSoftwareInfo(Request[TALTANORConstants.ParamName_ExistSofts], null, scenarioPoint);

        SoftwareDetail[] allsoftwares = GetExternalSoftware(machineId);
        SoftwareDetail[] filterResluts = ScenarioUtility.EnumerateSoftwareForMachine(allsoftwares, excludeList);
        SoftwareDetail[] softsconList = ScenarioUtility.SoftwareFilterForModelAndMachine(selectedType, filterResluts);
        return softsconList;
    }

    /// <summary>
    /// Get the usable NIC index list for add or edit
    /// </summary>
    /// <param name="machineId"> </param>
    /// <returns>The usable NIC index list</returns>
    private List<string> GetUnusedNicIndex(Guid machineId)
    {
        // Offers the numbers from 1 to the max NIC number that no NIC of the machine occupies.
        // Stored locations pass through ProcessNICLocation first, so an invalid one becomes empty
        // and blocks no number. With a max of 4 and NICs at "1" and "3", the result is "2" and
        // "4".
        IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);
        PartsCollection parts = manager.EnumeratePartsByMachineIdAndType(machineId, PartsType.Nic);
        List<string> existLocationList = new List<string>();
        foreach (Parts part in parts)
        {
            existLocationList.Add(ProcessNICLocation(part.Location));
        }
        List<string> unusedIndex = new List<string>();
        int nicMaxNumber = HostProfileUtility.GetMaxNICNumber();//get max nic number
        for (int i = 1; i <= nicMaxNumber; i++)
        {
            if (!existLocationList.Contains(i.ToString()))
            {
                unusedIndex.Add(i.ToString());
            }
        }
        return unusedIndex;
    }

    /// <summary>
    /// Create a empty TALTANORMenuItem
    /// </summary>
    /// <returns>Created TALTANORMenuItem</returns>
    private TALTANORMenuItem CreateEmptyItem()
    {
        // The "not set" item uses the empty GUID text as both id and action, so choosing it posts
        // the empty GUID.
        TALTANORMenuItem menuItem = new TALTANORMenuItem();
        menuItem.name = Messages.Text_Not_Setting;
        menuItem.id = Guid.Empty.ToString(TALTANORConstants.GuidFormatN);
        menuItem.action = Guid.Empty.ToString(TALTANORConstants.GuidFormatN);
        return menuItem;
    }

    /// <summary>
    /// Create nic number combobox in a desired manner
    /// </summary>
    /// <param name="parts">a nic</param>
    /// <param name="machineId">Machine id the nic belongs to</param>
    /// <returns>Created nic number combobox</returns>
    private TALTANORMenu CreateNICNumberComboBox(Parts parts, Guid machineId)
    {
        // In edit mode (parts given) a blank item with id "0" comes first and is selected when the
        // NIC has no valid number. The NIC's own valid number is added to the free numbers so it
        // stays selectable and selected. With a max of 4, NICs at "1" and "3", and NIC "3" being
        // edited, the list is blank, then "2", "3" and "4" in IntComparer order, with "3"
        // selected.
        TALTANORMenu nicNumberCombobox = new TALTANORMenu();
        nicNumberCombobox.id = TALTANORConstants.DataKey_NicNumberComboBox;
        nicNumberCombobox.name = TALTANORConstants.DataKey_NicNumberComboBox;

        string location = string.Empty;

        if (parts != null)
        {
            location = ProcessNICLocation(parts.Location);
            TALTANORMenuItem emptyItem = new TALTANORMenuItem();
            emptyItem.name = "";
            emptyItem.action = "0";
            emptyItem.id = "0";
            emptyItem.selected = string.IsNullOrEmpty(location);
            nicNumberCombobox.Add(emptyItem);
        }

        List<string> unusedIndexList = GetUnusedNicIndex(machineId);

        // The IsNullOrEmpty check keeps the empty location of add mode out of the number list.
        if (!unusedIndexList.Contains(location) && !string.IsNullOrEmpty(location))
        {
            unusedIndexList.Add(location);
        }
        //Sort by index
        IntComparer comparer = new IntComparer();
        unusedIndexList.Sort(comparer);

        foreach (string index in unusedIndexList)
        {
            TALTANORMenuItem indexItem = new TALTANORMenuItem();

            indexItem.name = index;
            indexItem.action = index;
            indexItem.id = index;

            if (index.Equals(location))
            {
                indexItem.selected = true;
            }

            nicNumberCombobox.Add(indexItem);
        }
        return nicNumberCombobox;
    }

    /// <summary>
    /// Lists the managed general switches and switch blades after a "not set" item, which is
    /// selected only when no switch is given.
    /// </summary>
    private TALTANORMenu CreateSwitchComboBox(NetworkDevice network)
    {
        INetworkDeviceManager manager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
        NetworkDeviceType[] types = new NetworkDeviceType[] { NetworkDeviceType.GeneralSwitch, NetworkDeviceType.SwitchBlade };
        NetworkDevice[] networksArray = manager.EnumerateManagedNetworkDeviceByType(types);
        List<NetworkDevice> networks = new List<NetworkDevice>(networksArray);

        bool isSelectedItemExist = false;
        foreach (NetworkDevice networkTemp in networks)
        {
            if (network != null)
            {
                if (networkTemp.Identifier.Equals(network.Identifier))
                {
                    isSelectedItemExist = true;
                    break;
                }
            }
        }
        // A connected switch that is not in the managed list is still added, so the current
        // connection stays visible and selected.
        if (network != null && !isSelectedItemExist)
        {
            networks.Add(network);
        }
        NetworkDevice[] sortedNetworks = networks.ToArray();
        // Items are sorted by the name property constant before they are added, so the order does
        // not depend on the manager's order.
        TALTANORUtility.Sort(sortedNetworks, TALTANORConstants.DataKey_PropertyName);

        TALTANORMenu switchMenu = new TALTANORMenu();
        switchMenu.id = TALTANORConstants.DataKey_SwitchComboBox;
        switchMenu.name = TALTANORConstants.DataKey_SwitchComboBox;
        TALTANORMenuItem emptyItem = CreateEmptyItem();
        if (network == null)
        {
            emptyItem.selected = true;
        }
        switchMenu.Add(emptyItem);
        foreach (NetworkDevice networkTemp in sortedNetworks)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.name = networkTemp.Name;
            item.action = networkTemp.Identifier.ToString(TALTANORConstants.GuidFormatN);
            item.id = networkTemp.Identifier.ToString(TALTANORConstants.GuidFormatN);
            if (network != null)
            {
                if (networkTemp.Identifier.Equals(network.Identifier))
                {
                    item.selected = true;
                }
            }
            switchMenu.Add(item);
        }
        return switchMenu;
    }

    /// <summary>
    /// The "not set" item always comes first. For a real switch the unused ports follow, sorted;
    /// for an empty switch id the list holds only that item.
    /// </summary>
    private TALTANORMenu CreatePortComboBox(Guid switchId, DevicePort selectedPort)
    {
        TALTANORMenu portMenu = new TALTANORMenu();
        portMenu.id = TALTANORConstants.DataKey_PortComboBox;
        portMenu.name = TALTANORConstants.DataKey_PortComboBox;
        portMenu.Add(CreateEmptyItem());
        if (switchId != Guid.Empty)
        {
            IPartsManager manager = (IPartsManager)TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name);
            DevicePortCollection portCollection = manager.EnumerateUnusedDevicePortBySwitchId(switchId);

            bool isSelectedItemExist = false;
            if (selectedPort != null)
            {
                foreach (DevicePort p in portCollection)
                {
                    if (p.Identifier.Equals(selectedPort.Identifier))
                    {
                        isSelectedItemExist = true;
                        break;

                    }
                }
                // The NIC's current port is added when it is not among the unused ports returned
                // by the manager, so it can still be shown and selected.
                if (!isSelectedItemExist)
                {
                    portCollection.Add(selectedPort);
                }
            }
            DevicePort[] sortedPorts = portCollection.ToArray();
            TALTANORUtility.Sort(sortedPorts, TALTANORConstants.DataKey_PropertyName);
            foreach (DevicePort port in sortedPorts)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = port.Name;
                item.action = port.Identifier.ToString(TALTANORConstants.GuidFormatN);
                item.id = port.Identifier.ToString(TALTANORConstants.GuidFormatN);
                if (selectedPort != null)
                {
                    if (port.Identifier.Equals(selectedPort.Identifier))
                    {
                        item.selected = true;
                    }
                }
                portMenu.Add(item);
            }
        }
        return portMenu;
    }

    private TALTANORMenu CreateHBAComboBox()
    {
        // The unused HBAs are sorted by address and then saved to the session under the HBA list
        // key before the menu is built.
        PartsCollection hbaPartsList = this.GetUnusedHba();
        hbaPartsList.Sort(CompareHBAByAddress);
        TALTANORUtility.SaveDetailViewDataToSession(TALTANORConstants.HBAList, hbaPartsList);

        TALTANORMenu hbaCombobox = new TALTANORMenu();
        hbaCombobox.id = TALTANORConstants.DataKey_HbaComboBox;
        hbaCombobox.name = TALTANORConstants.DataKey_HbaComboBox;        

        foreach (Parts part in hbaPartsList)
        {
            string address = GetHBAAddress(part);
            // Parts without an address get no item, although they stay in the list saved to the
            // session.
            if (!string.IsNullOrEmpty(address))
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = address;
                // The action carries the id text followed by the connector;
                // AddMachineStorageSetting reads back only the first 32 characters as the id.
                item.action = part.Identifier.ToString(TALTANORConstants.GuidFormatN) + GetHBAConnector(part);
                item.id = part.Identifier.ToString(TALTANORConstants.GuidFormatN);
                hbaCombobox.Add(item);
            }
        }
        return hbaCombobox;
    }

    /// <summary>
    /// Compares the display addresses with string.Compare, so parts with an empty address sort
    /// before all others.
    /// </summary>
    private static int CompareHBAByAddress(Parts x, Parts y)
    {
        string addressX = GetHBAAddress(x);
        string addressY = GetHBAAddress(y);

        return string.Compare(addressX, addressY);
    }

    private TALTANORMenu CreateEditHBAComboBox(Parts parts)
    {
        // Single-item list holding only the HBA being edited. Its action carries the id alone,
        // without the connector that the add list appends.
        TALTANORMenu hbaCombobox = new TALTANORMenu();
        hbaCombobox.id = TALTANORConstants.DataKey_HbaComboBox;
        hbaCombobox.name = TALTANORConstants.DataKey_HbaComboBox;

        TALTANORMenuItem item = new TALTANORMenuItem();
        item.name = GetHBAAddress(parts);
        item.action = parts.Identifier.ToString(TALTANORConstants.GuidFormatN);
        item.id = parts.Identifier.ToString(TALTANORConstants.GuidFormatN);
        hbaCombobox.Add(item);
        return hbaCombobox;
    }
    #endregion

    #region init taltanorTableView Methods

    /// <summary>
    /// Five columns: number, address with name, switch link, port, and edit button. Row ids come
    /// from setNicRowId, one NIC id per row.
    /// </summary>
    private TALTANORTableView InitNICInfoTable(List<Dictionary<string, object>> nicInformationList)
    {
        TALTANORTableView taltanorTableViewMachineNICInfo = new TALTANORTableView();
        NICInfoTableModel model = new NICInfoTableModel(5);
        model.SetObjects(nicInformationList.ToArray(), setNicRowId(nicInformationList.ToArray()));
        taltanorTableViewMachineNICInfo = TALTANORUtility.CreateTALTANORTableView(model);
        return taltanorTableViewMachineNICInfo;
    }

    private class NICInfoTableModel : TALTANORTableModel
    {
        public NICInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }
        /// <summary>
        /// Each row object is one NIC entry dictionary with "Nic", "Switch" and "Port" keys; switch
        /// and port may be null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            Dictionary<string, object> dict = obj as Dictionary<string, object>;
            Parts parts = dict["Nic"] as Parts;
            NetworkDevice network = dict["Switch"] as NetworkDevice;
            DevicePort port = dict["Port"] as DevicePort;

            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    // The number goes through ProcessNICLocation, so a stored location that is not
                    // valid is shown as an empty cell.
                    cell = TALTANORTableCell.CreateNumberCell(Resource_Machine_MachinePropertySettingAction.ProcessNICLocation(parts.Location));
                    break;
                case 1:
                    // When the part has a name, it follows the address in brackets, as in "00:11
                    // (eth0)"; otherwise only the address is shown.
                    if (!string.IsNullOrEmpty(parts.Name))
                    {
                        cell = TALTANORTableCell.CreateTextCell(parts.Address + " (" + parts.Name + ")");
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(parts.Address);
                    }
                    break;
                case 2:
                    // A connected switch is shown as a link to its own page; with no switch the
                    // cell is empty text.
                    if (network != null)
                    {
                        cell = new TALTANORTableCell();
                        cell.type = TALTANORConstants.TableCellLink;
                        cell.text = network.Name;
                        cell.href = TALTANORUtility.GetActionSelectedUrlByGuid(network.Identifier);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    break;
                case 3:
                    if (port != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(port.Name);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    break;
                case 4:
                    cell.type = TALTANORConstants.TableCellImage;
                    // The edit button calls the edit script with the NIC id, which leads to the
                    // editNicBefore action.
                    cell.onclick = string.Format(TALTANORConstants.ScriptBeforeEditNIC, parts.Identifier.ToString(TALTANORConstants.GuidFormatN));
                    cell.alt = Messages.Button_Edit;
                    cell.src = Images.Img_Property;
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Four columns: index, address, connector, and edit button. A null list leaves the model
    /// without rows, so an empty table is returned.
    /// </summary>
    private TALTANORTableView InitHBAInfoTable(Parts[] hbaInformationList)
    {
        TALTANORTableView taltanorTableViewMachineHBAInfo = new TALTANORTableView();
        HBAInfoTableModel model = new HBAInfoTableModel(4);
        if (hbaInformationList != null)
        {
            model.SetObjects(hbaInformationList, setHbaRowId(hbaInformationList));
        }

        taltanorTableViewMachineHBAInfo = TALTANORUtility.CreateTALTANORTableView(model);
        return taltanorTableViewMachineHBAInfo;
    }

    private class HBAInfoTableModel : TALTANORTableModel
    {
        public HBAInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            Parts parts = obj as Parts;
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    // A null location is shown as an empty string.
                    cell = TALTANORTableCell.CreateTextCell(string.IsNullOrEmpty(parts.Location) ? string.Empty : parts.Location);
                    break;
                case 1:
                    string address = Resource_Machine_MachinePropertySettingAction.GetHBAAddress(parts);
                    cell = TALTANORTableCell.CreateTextCell(address, address);
                    break;
                case 2:
                    string connector = Resource_Machine_MachinePropertySettingAction.GetHBAConnector(parts);
                    cell = TALTANORTableCell.CreateTextCell(connector, connector);
                    break;
                case 3:
                    cell.type = TALTANORConstants.TableCellImage;
                    // The edit button calls the edit script with the HBA id, which leads to the
                    // editHBABefore action.
                    cell.onclick = string.Format(TALTANORConstants.ScriptBeforeEditHBA, parts.Identifier.ToString(TALTANORConstants.GuidFormatN));
                    cell.alt = Messages.Button_Edit;
                    cell.src = Images.Img_Property;
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Prefers the HBA address stored in the extended parameters and falls back to the part's
    /// Address, or an empty string when that is null.
    /// </summary>
    private static string GetHBAAddress(Parts parts)
    {
        string address = string.Empty;
        if (parts.ExtendedParameters.ContainsKey(TALTANORConstants.DataKey_HbaAddress))
        {
            address = parts.ExtendedParameters[TALTANORConstants.DataKey_HbaAddress];
        }
        else
        {
            address = parts.Address == null ? string.Empty : parts.Address;
        }
        return address;
    }

    /// <summary>
    /// Returns the connector stored in the extended parameters, or an empty string when that key is
    /// absent.
    /// </summary>
    private static string GetHBAConnector(Parts parts)
    {
        string connector = string.Empty;
        if (parts.ExtendedParameters.ContainsKey(TALTANORConstants.DataKey_HbaConnector))
        {
            connector = parts.ExtendedParameters[TALTANORConstants.DataKey_HbaConnector];
        }
        return connector;
    }

    /// <summary>
    /// Unknown returns the same array unchanged. Any other group keeps only the entries whose
    /// scenario type maps to that group, in their original order, so a filter with no matches gives
    /// an empty array.
    /// </summary>
    private DeployHistory[] DeployHistoryFilter(DeployHistory[] historyList, SoftwareGroupType softwaretype)
    {
        if (SoftwareGroupType.Unknown.Equals(softwaretype))
        {
            return historyList;
        }
        List<DeployHistory> result = new List<DeployHistory>();
        //softwaretype is not unknown
        foreach (DeployHistory history in historyList)
        {
            SoftwareGroupType type = ScenarioUtility.GetSoftwareGroupTypeByScenario(history.ScenarioType);
            if (type == softwaretype)
            {
                result.Add(history);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Filters the history by group type and shows the rest in five columns: scenario, image,
    /// generation, software type and deploy date.
    /// </summary>
    private TALTANORTableView InitDeployHistoryInfoTable(DeployHistory[] softwareList, SoftwareGroupType softwaretype)
    {
        DeployHistory[] filterList = DeployHistoryFilter(softwareList, softwaretype);
        TALTANORTableView taltanorTableViewMachineSoftwareInfo = new TALTANORTableView();

        InstalledSoftwareInfoTableModel model = new InstalledSoftwareInfoTableModel(5);
        model.SetObjects(filterList);

        taltanorTableViewMachineSoftwareInfo = TALTANORUtility.CreateTALTANORTableView(model);
        return taltanorTableViewMachineSoftwareInfo;
    }

    private class InstalledSoftwareInfoTableModel : TALTANORTableModel
    {
        public InstalledSoftwareInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            DeployHistory history = obj as DeployHistory;
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    // The scenario column shows the scenario image before the name and sorts by
                    // the name.
                    cell = TALTANORTableCell.CreateImageTextCell(history.ScenarioName, ScenarioUtility.GetScenarioImage(history.ScenarioType), history.ScenarioName);
                    cell.title = history.ScenarioName;
                    cell.SetSortValue(history.ScenarioName);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(history.ScenarioImageName);
                    cell.title = history.ScenarioImageName;
                    cell.SetSortValue(history.ScenarioImageName);
                    break;
                case 2:
                    int value = history.GenerationNumber;
                    // Generation 0 is shown as the none symbol, while the cell still sorts by the
                    // number 0.
                    string text = value == 0 ? Messages.Symbol_None : value.ToString();
                    cell = TALTANORTableCell.CreateNumberCell(text);
                    cell.SetSortValue(value);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(ScenarioUtility.GetSoftwareType(history.ScenarioType, false));
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    // DateTime.MinValue and the SQL Server minimum date both count as no deploy
                    // date and are shown as the none symbol.
                    if (history.DeployDate != null && history.DeployDate != System.DateTime.MinValue && history.DeployDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    {
                        cell = TALTANORTableCell.CreateDateTimeCell(history.DeployDate);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                    }
                    cell.SetSortValue(history.Priority);
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Six columns: type, status, host name, user name, edit and confirm. The page is passed so the
    /// model can read the machine type from the request and the local text resources.
    /// </summary>
    private TALTANORTableView InitAccountInfoTable(MachineAccount[] accountInformationList)
    {
        TALTANORTableView taltanorTableViewAccountInfo = new TALTANORTableView();
        AccountInfoTableModel model = new AccountInfoTableModel(this, machineId, 6);
        if (accountInformationList != null)
        {
            model.SetObjects(accountInformationList, setAccountRowId(accountInformationList));
        }
        taltanorTableViewAccountInfo = TALTANORUtility.CreateTALTANORTableView(model);
        return taltanorTableViewAccountInfo;
    }

    private class AccountInfoTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Held so ConvertToCell can read the request and the page's local resources while building
        /// link cells.
        /// </summary>
        private TALTANORPage page;
        private Guid machineId = Guid.Empty;

        public AccountInfoTableModel(TALTANORPage page, Guid machineId, int columnCount)
            : base(columnCount)
        {
            this.machineId = machineId;
            this.page = page;
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            MachineAccount managedAccount = obj as MachineAccount;
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.ConvertEnumTypeToString(managedAccount.Type));
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    // The status shown is that of the first protocol; an account without protocols
                    // is shown with the Unknown status text.
                    Protocol[] proArray = managedAccount.Protocols.ToArray();
                    if (proArray.Length == 0)
                    {
                        cell = TALTANORTableCell.CreateTextCell(ManagerUtility.GetManagerConnectionStatusText(ConnectionStatus.Unknown));
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(ManagerUtility.GetManagerConnectionStatusText(proArray[0].ConnectStatus));
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(managedAccount.Hostname);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(managedAccount.UserName);
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    cell = new TALTANORTableCell();
                    cell.type = TALTANORConstants.TableCellImage;
                    
                    // Opens the account settings view in edit mode for this account and machine.
                    // The machine type comes from the request and is escaped with
                    // JavaScriptStringEncode before it is placed in the quoted script string.
                    cell.onclick = "javascript:openSettingView('Resource/Machine/MachineAccountSetting.aspx','Resource/Machine/Action/MachineAccountSettingAction.aspx',"
                        + "{parameters:{'action':'show','type':'edit','id':'" + managedAccount.Identifier.ToString(TALTANORConstants.GuidFormatN)
                        + "',from:'machineproperty','machineid':'" + machineId.ToString(TALTANORConstants.GuidFormatN)
                        + "', machineType:'" + HttpUtility.JavaScriptStringEncode(page.Request["machineType"])
                        + "'},actionParameters:{'action':'show','type':'edit','id':'" + managedAccount.Identifier.ToString(TALTANORConstants.GuidFormatN)
                        + "','machineid':'" + machineId.ToString(TALTANORConstants.GuidFormatN)
                        + "', 'accountTypeComboBox':'" + TALTANORUtility.ConvertEnumTypeToString(managedAccount.Type) + "'}})";
                    
                    cell.alt = Messages.Button_Edit;
                    cell.src = Images.Img_Property;
                    break;
                case 5:
                    cell = new TALTANORTableCell();
                    cell.type = TALTANORConstants.TableCellImage;
                    // Same call as the edit cell, with type confirm instead of edit; the alt text
                    // comes from the page's local resources.
                    cell.onclick = "javascript:openSettingView('Resource/Machine/MachineAccountSetting.aspx','Resource/Machine/Action/MachineAccountSettingAction.aspx',"
                        + "{parameters:{'action':'show','type':'confirm','id':'" + managedAccount.Identifier.ToString(TALTANORConstants.GuidFormatN)
                        + "',from:'machineproperty','machineid':'" + machineId.ToString(TALTANORConstants.GuidFormatN)
                        + "', machineType:'" + HttpUtility.JavaScriptStringEncode(page.Request["machineType"])
                        + "'},actionParameters:{'action':'show','type':'confirm','id':'" + managedAccount.Identifier.ToString(TALTANORConstants.GuidFormatN)
                        + "','machineid':'" + machineId.ToString(TALTANORConstants.GuidFormatN)
                        + "', 'accountTypeComboBox':'" + TALTANORUtility.ConvertEnumTypeToString(managedAccount.Type) + "'}})";
                    cell.alt = (string)page.GetLocalResourceObject(TALTANORConstants.ResourceName_TextConnectConfirm);
                    cell.src = Images.Img_Account_Confirm;
                    break;
            }
            return cell;
        }
    }

    private TALTANORMenu InitNodepath(string targetObjectId)
    {
        // The node path menu is built by the shared utility from the raw id text of the request.
        return TALTANORUtility.GetNodepath(targetObjectId);
    }

    /// <summary>
    /// Process nic location
    /// </summary>
    /// <param name="location">nic location</param>
    /// <returns>Processed nic location</returns>
    private static string ProcessNICLocation(string location)
    {
        // Returns the location as a plain number only when it parses to a value from 1 to the max
        // NIC number; otherwise an empty string. With a max of 8, "03" gives "3", while "0", "9"
        // and "a" give "" because the parse error is caught. The max is read again on every call.
        string processedLocation = string.Empty;
        int nicMaxNumber = HostProfileUtility.GetMaxNICNumber();//get max nic number
        if (!string.IsNullOrEmpty(location))
        {
            try
            {
                int locationNum = int.Parse(location);
                if (0 < locationNum && nicMaxNumber >= locationNum)
                {
                    processedLocation = locationNum.ToString();
                }
            }
            catch (Exception)
            {
            }
        }
        return processedLocation;
    }

    private static string[] setRowId(Scenario[] softwareList)
    {
        string[] rowId = new string[softwareList.Length];
        for (int i = 0; i < softwareList.Length; i++)
        {
            rowId[i] = softwareList[i].Identifier.ToString(TALTANORConstants.GuidFormatN);
        }
        return rowId;
    }

    private static string[] setNicRowId(Dictionary<string, object>[] partsInformationList)
    {
        // Row ids are the NIC ids in "N" format, read from each entry's "Nic" part, in the same
        // order as the entries.
        string[] rowId = new string[partsInformationList.Length];
        for (int i = 0; i < partsInformationList.Length; i++)
        {
            Parts part = partsInformationList[i]["Nic"] as Parts;
            rowId[i] = part.Identifier.ToString(TALTANORConstants.GuidFormatN);
        }
        return rowId;
    }

    private static string[] setHbaRowId(Parts[] partsInformationList)
    {
        // One row id per HBA, its id in "N" format, in the same order as the array.
        string[] rowId = new string[partsInformationList.Length];
        if (partsInformationList != null)
        {
            for (int i = 0; i < partsInformationList.Length; i++)
            {
                rowId[i] = partsInformationList[i].Identifier.ToString(TALTANORConstants.GuidFormatN);
            }
        }
        return rowId;
    }

    private static string[] setAccountRowId(MachineAccount[] accountList)
    {
        // Each row id is the account id text followed by the account type name. DeleteAccounts and
        // ConfirmAccountsConnect split it back into the id and the type.
        string[] rowId = new string[accountList.Length];
        if (accountList != null)
        {
            for (int i = 0; i < accountList.Length; i++)
            {
                rowId[i] = TALTANORUtility.GuidToString(accountList[i].Identifier) + accountList[i].Type.ToString();
            }
        }
        return rowId;
    }

    private static SoftwareDetail[] SortSoftwareByPriority(List<SoftwareDetail> list)
    {
        SoftwareDetail[] result = list.ToArray();
        for (int i = 1; i < result.Length; i++)
        {
            SoftwareDetail priorityTmp = result[i];
            int j;
            for (j = i; j > 0 && result[j - 1].Priority > priorityTmp.Priority; j--)
            {
                result[j] = result[j - 1];
            }
            result[j] = priorityTmp;
        }
        return result;
    }

    /// <summary>
    ///  Save custom serrings from view to database.
    /// </summary>
    /// <param name="serializerData"> </param>
    /// <param name="machineId"> </param>
    public void SaveCustomSettings(Hashtable serializerData, Guid machineId)
    {
        // Reads rows 0 through settingCount inclusive from inputs named "..._row_i_col_1_input"
        // for the name and "..._col_2_input" for the value; rows with an empty name are skipped.
        // With settingCount 2 and row 1 left blank, rows 0 and 2 are saved.
        List<CustomProperty> customPropertyList = new List<CustomProperty>();
        int settingCount = TALTANORUtility.ParseStringToInt(Request["settingCount"]);
        for (int i = 0; i <= settingCount; i++)
        {
            string name = Request["customsettingtable_tbody_row_" + i + "_col_1_input"];
            if (!string.IsNullOrEmpty(name))
            {
                CustomProperty customProperty = new CustomProperty();
                customProperty.TargetId = machineId;
                customProperty.TargetType = ElementType.Machine;
                customProperty.Name = name;
                customProperty.Value = Request["customsettingtable_tbody_row_" + i + "_col_2_input"];
                customPropertyList.Add(customProperty);
            }
        }

        // When no named row remains, one entry with a null name and value is sent instead, so the
        // list passed to the manager is never empty and still carries the machine id and type.
        if (customPropertyList.Count == 0)
        {
            CustomProperty customProperty = new CustomProperty();
            customProperty.TargetId = machineId;
            customProperty.TargetType = ElementType.Machine;
            customProperty.Name = null;
            customProperty.Value = null;
            customPropertyList.Add(customProperty);
        }
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        manager.UpdateCustomProperty(customPropertyList);
        // The table is rebuilt after saving, so the view shows what is now stored.
        serializerData.Add(TALTANORConstants.DataKey_CustomSettingListTable, MachineUtility.initCustomSettingListTable(machineId));
    }
    #endregion
}
