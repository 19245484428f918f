/*
 * Serves the machine assignment, replacement, master registration and VM import screens of a
 * server group. Page_Load reads the "action" request parameter and runs one branch per request.
 * Display branches fill a Hashtable (node path, memo text, combobox menus, machine table) and
 * write it to the response as JSON. Command branches call the group or VM manager to assign,
 * register, take over or import machines. The groupManager, groupId and poolMode fields are set at
 * the start of Page_Load and read by the helpers, and several helpers also read hostid, groupid
 * and resourcepoolId straight from Request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;
using MachineUtility = WebConsole.Web.Util.MachineUtility;

public partial class Operating_Action_AssignResourceAction : TALTANORPage
{
    /// <summary>
    /// Assigned in Page_Load before any branch runs; CreateMachineListTableView, isShowResourcePool
    /// and initVMImportForm rely on it, so they can only be called after that assignment.
    /// </summary>
    private WebConsole.Business.IGroupManager groupManager;
    /// <summary>
    /// Holds the raw "poolmode" value. CreateMachineListTableView queries machines only for "group"
    /// or "system"; any other value, null included, leaves the machine list null.
    /// </summary>
    private string poolMode = "";
    /// <summary>
    /// Stays Guid.Empty when "groupid" is missing or empty. It is the parent for sub-group
    /// enumeration and the target group for AssignResource and RegisterMasterMachine.
    /// </summary>
    Guid groupId = Guid.Empty;
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_AssignResourceAction).Name);
    protected void Page_Load(object sender, EventArgs e)
    {
        // The branches test with "literal".Equals(cmd), so a missing action (null) matches no
        // branch and the response is left empty.
        string cmd = Request["action"];
        poolMode = Request["poolmode"];

        if (!string.IsNullOrEmpty(Request["groupid"]))
        {
            this.groupId = TALTANORUtility.StringToGuid(Request["groupid"]);
        }

        // The manager is resolved by the interface's Name string; the "as" cast yields null if the
        // returned object does not implement IGroupManager.
        groupManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        // Collects the keys for the JSON reply. Hashtable.Add throws ArgumentException on a
        // duplicate key, so a branch and the helpers it calls must never add the same key twice.
        Hashtable result = new Hashtable();
        if ("showassign".Equals(cmd))
        {
            TALTANORMenu taltanorNodePath = TALTANORUtility.GetNodepath(Request["groupid"], Resources.Messages.MenuItem_Allocate, "");
            result.Add("nodepath", taltanorNodePath);
            result.Add("memo", (string)GetLocalResourceObject("Label_AsssignMemo")); //割り当て説明文
            // True only when the first sub-group of groupId has VM type, so the client shows the
            // resource pool selector only for VM models.
            result.Add("showResourcePool", this.isShowResourcePool(this.groupId));            
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("showaddmaster".Equals(cmd))
        {
            TALTANORMenu taltanorNodePath = TALTANORUtility.GetNodepath(Request["groupid"], Resources.Messages.MenuItem_MasterMachine, "");
            result.Add("nodepath", taltanorNodePath);
            result.Add("memo", (string)GetLocalResourceObject("Label_MasterMemo")); //マスタ登録説明文
            //hostselectflag为空或者为true时，显示添加主服务器画面
            result.Add("showResourcePool", this.isShowResourcePool(this.groupId));     
            // Passed back exactly as received, or null when the parameter is absent.
            result.Add("hostselectflag", Request["hostselectflag"]);                                  
            // Adds "host". For a VM default model it also adds the model, pool, server, file type
            // and datastore menus; otherwise it adds "showvmimport" = "false".
            this.initVMImportForm(result);
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("changemodel".Equals(cmd))
        {
            // Called when the import form's model changes. It rebuilds the pool list and the menus
            // that depend on it, with the pool reset to Guid.Empty.
            Guid modelId = TALTANORUtility.StringToGuid(Request["modelId"]);
            this.ChangeModelForVMImport(result, modelId);
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("changeresourcepool".Equals(cmd))
        {
            // Rebuilds only the server, file type and datastore menus for the chosen pool; the
            // pool list itself is not sent again.
            Guid modelId = TALTANORUtility.StringToGuid(Request["modelId"]);
            Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);

            this.ChangeResourcePoolForVMImport(result, modelId, resourcePoolId);
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("changevms".Equals(cmd))
        {
            // A non-empty vmsid narrows the datastore and file type menus to that one server;
            // Guid.Empty falls back to the lists for the whole model and pool.
            Guid modelId = TALTANORUtility.StringToGuid(Request["modelId"]);
            Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
            Guid vmsid = TALTANORUtility.StringToGuid(Request["vmsid"]);

            this.ChangeVMSForVMImport(result, modelId, resourcePoolId, vmsid);
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("showvmimport".Equals(cmd))
        {
            // Only the host name is returned. When hostid parses to Guid.Empty, the reply is an
            // empty JSON object.
            Guid hostid = TALTANORUtility.StringToGuid(Request["hostid"]);
            if (hostid != Guid.Empty)
            {
                ServerDefinition hostdto = this.groupManager.QueryServerDefinitionById(hostid);
                result.Add("hostname", hostdto.HostName);
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("replace".Equals(cmd))
        {
            // Same reply shape as "showassign", with the replace menu caption and replace memo
            // text.
            TALTANORMenu taltanorNodePath = TALTANORUtility.GetNodepath(Request["groupid"], Resources.Messages.MenuItem_Replace, "");
            result.Add("nodepath", taltanorNodePath);
            result.Add("memo", (string)GetLocalResourceObject("Text_ReplaceMemo"));
            result.Add("showResourcePool", this.isShowResourcePool(this.groupId));
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("showmachine".Equals(cmd))
        {
            //判断是不是交换（参数为“replace”时表示交换，否则表示割当）
            string pattern = Request["pattern"];
            // The host is looked up unless hostselectflag is exactly "false"; any other value,
            // null included, counts as a host being selected.
            Guid hostid = Guid.Empty;
            ServerDefinition currenthost = null;
            if (Request["hostselectflag"] != "false")
            {
                hostid = TALTANORUtility.StringToGuid(Request["hostid"]);
                currenthost = groupManager.QueryServerDefinitionById(hostid);
                result.Add("hostname", currenthost.HostName);
            }

            //画面表示時のページサイズ selector add for 論理サーバ緊急対応
            result.Add("machinepagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox",
                                                                                           Request["pagesize"],
                                                                                           "Operting",
                                                                                           "AssignResource.MachineList.PageSizes"));

            //读取全部的服务器群
            ServerGroupCollection allGroup = groupManager.EnumerateSubGroup(this.groupId);
            // Sorting by name fixes which group sits at index 0. Both the default model choice and
            // the VM check below read that index.
            if (allGroup != null) allGroup.Sort(new Comparison<ServerGroup>(TALTANORComparison.ServerGroupByName));
                        
            TALTANORTableView machineInformationTable = new TALTANORTableView();
            Guid modelId = Guid.Empty;

            // When replacing, the preselected model is the one the host is running in. A Container
            // model has no item of its own in the combobox (it is mapped to the not-assigning
            // entry), so the combobox is hidden.
            if ("replace".Equals(pattern))
            {
                modelId = currenthost.RunningGroupId;
                ServerGroup serverGroup = groupManager.QueryGroupById(modelId);
                if (serverGroup.SubType == ServerGroupSubType.Container)
                {
                    result.Add("hidemodelcombobox", true);
                }
            }
            else
            {
                if (allGroup != null && allGroup.Count > 0)
                {
                    // With selectedModelId still Guid.Empty, the first item is the first
                    // non-Container group in name order. When every group is a Container, the
                    // first item is the not-assigning entry. Each normal item's action is the
                    // 32-char "N" GUID followed by the group name, so Substring(0, 32) recovers
                    // the GUID. Example: group "Web" gives "<32 hex digits>Web", and the first 32
                    // characters are the id.
                    modelId = TALTANORUtility.StringToGuid(CreateModelSelectCombBox(allGroup, modelId).menuitems[0].action.Substring(0, 32));
                }
                // Hidden when the enumeration returned null or exactly one sub-group; with one
                // group there is nothing to choose.
                if (allGroup == null || allGroup.Count == 1)
                {
                    result.Add("hidemodelcombobox", true);
                }
            }           
 
            // The menu is built again, this time with the chosen modelId, so the matching item
            // carries selected = true.
            result.Add("modellist", CreateModelSelectCombBox(allGroup, modelId));                       
            Guid resourcePoolId = Guid.Empty;
            bool isSelected = false;
            if (allGroup != null && allGroup.Count > 0)
            {
                // The pool combobox is sent only when the first group in name order is VM type.
                // The ref overload fills resourcePoolId with its first pool's id, so
                // isSelectResourcePool is true exactly when at least one pool was returned with a
                // non-empty id.
                if (allGroup[0].Type.Equals(ServerGroupType.VM))
                {
                    result.Add("resourcepoolcombobox", this.GetResourcePoolInfor(modelId, ref resourcePoolId));
                    Guid guid = Guid.Empty;
                    if (!guid.Equals(resourcePoolId))
                    {
                        isSelected = true;
                    }
                }
            }
            result.Add("isSelectResourcePool", isSelected);
            // Lists the machines of the chosen model and pool; the data source depends on
            // poolMode.
            machineInformationTable = CreateMachineListTableView(modelId, resourcePoolId);
            result.Add("machineinformationtable", machineInformationTable);
            //記忆Table信息
            TALTANORUtility.SaveDetailTableView(machineInformationTable, "machineselecttable");
            Response.Write(JsonSerializer.GetInstance().ToJson(result));

        }
        else if ("showconfirm".Equals(cmd))
        {
            // Resolves the display names for the confirmation step. An empty machineid means
            // automatic selection and is shown as Text_AutoSelect.
            Guid hostId = Guid.Empty;
            hostId = TALTANORUtility.StringToGuid(Request["hostid"]);
            string pattern = Request["pattern"];
            string machineName = string.Empty;

            if (string.IsNullOrEmpty(Request["machineid"]))
            {
                machineName = Resources.Messages.Text_AutoSelect;
            }
            else
            {
                // The Guid constructor throws FormatException for a string that is not in a GUID
                // format.
                Guid machineId = new Guid(Request["machineid"]);
                //根据服务器ID取得服务器信息
                IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IMachineManager).Name) as IMachineManager;
                Machine currentmachine = machineManager.QueryMachine(machineId);
                machineName = currentmachine.Name;
            }
            result.Add("machinename", machineName);

            // With a host, the reply gives its name and, for replace, the name of the model it is
            // running in plus a flag when that model is a Container. Without a host, "hostname"
            // repeats the machine name or the auto-select text.
            if (!Guid.Empty.Equals(hostId))
            {
                ServerDefinition hostDto = groupManager.QueryServerDefinitionById(hostId);
                result.Add("hostname", hostDto.HostName);

                if ("replace".Equals(pattern))
                {
                    ServerGroup serverGroup = groupManager.QueryGroupById(hostDto.RunningGroupId);
                    result.Add("replacemodelname", serverGroup.Name);
                    if (serverGroup.SubType == ServerGroupSubType.Container)
                    {
                        result.Add("replacemodelisdefaultmodel", true);
                    }
                }
            }
            else
            {
                result.Add("hostname", machineName);
            }

            Response.Write(JsonSerializer.GetInstance().ToJson(result));

        }
        else if ("modelchanged".Equals(cmd))
        {
            Guid modelId = TALTANORUtility.StringToGuid(Request["modelId"]);
            // The comparison is case-sensitive, so only the exact string "true" rebuilds the pool
            // combobox; "True" or a missing value skips it.
            string isVM = Request["isVM"];
            Guid resourcePoolId = Guid.Empty;
            bool isSelected = false;
            if (null != isVM && isVM.Equals("true"))
            {
                result.Add("resourcepoolcombobox", this.GetResourcePoolInfor(modelId, ref resourcePoolId));
                Guid guid = Guid.Empty;
                if (!guid.Equals(resourcePoolId))
                {
                    isSelected = true;
                }
            }
            result.Add("isSelectResourcePool", isSelected);
            TALTANORTableView macchineInformationTable = CreateMachineListTableView(modelId, resourcePoolId);
            result.Add("machineinformationtable", macchineInformationTable);
            TALTANORUtility.SaveDetailTableView(macchineInformationTable, "machineselecttable");
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("resourcepoolchanged".Equals(cmd))
        {
            Guid modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
            Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);

            // Only the machine table is rebuilt here; the model and pool comboboxes stay as the
            // client has them.
            TALTANORTableView macchineInformationTable = CreateMachineListTableView(modelId, resourcePoolId);
            result.Add("machineinformationtable", macchineInformationTable);
            TALTANORUtility.SaveDetailTableView(macchineInformationTable, "machineselecttable");
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        //割り当てを行うて
        else if ("assignresource".Equals(cmd))
        {
            // An empty machineid stays Guid.Empty and is passed on unchanged. This call passes
            // true as the fourth argument, and addmastermachine passes false. No JSON is written
            // for this action.
            Guid machineId = Guid.Empty;
            if (!string.IsNullOrEmpty(Request["machineid"]))
            {
                machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
            }

            Guid hostId = TALTANORUtility.StringToGuid(Request["hostid"]);
            Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
            
            this.groupManager.AssignResource(this.groupId, machineId, hostId, true, resourcePoolId);
        }
        else if ("addmastermachine".Equals(cmd))
        {
            // machineid is required here: the Guid constructor throws on null or malformed input.
            Guid machineId = new Guid(Request["machineid"]);
            Guid hostId = TALTANORUtility.StringToGuid(Request["hostid"]);
            Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
            Guid nullGuid = Guid.Empty;

            // Without a host, the machine is registered as a master through RegisterMachineDetail,
            // with the host name taken from the request. With a host, it goes through
            // AssignResource with the flag set to false.
            if (nullGuid.Equals(hostId))
            {
                RegisterMachineDetail registerMachineDetail = new RegisterMachineDetail();
                registerMachineDetail.serverGroupId = this.groupId;
                registerMachineDetail.machineIdentifier = machineId;
                registerMachineDetail.resourcePoolId = resourcePoolId;
                registerMachineDetail.hostName = Request["hostname"];
                this.groupManager.RegisterMasterMachine(registerMachineDetail);
            }
            else
            {
                this.groupManager.AssignResource(this.groupId, machineId, hostId, false, resourcePoolId);
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }
        else if ("replacemachine".Equals(cmd))//取り替えを行う
        {
            // Looks up the machine currently bound to the host's server definition, then hands its
            // identifier to TakeOverMachine together with the replacement machine, or Guid.Empty
            // when none was chosen.
            Machine hostMachine = this.GetMachineByServerDefinitionId(new Guid(Request["hostid"]));
            Guid machineId = Guid.Empty;
            string machine = Request["machineid"];
            if (!string.IsNullOrEmpty(machine))
            {
                machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
            }

            this.groupManager.TakeOverMachine(hostMachine.Identifier, machineId);
        }
        else if ("assignmultipleresource".Equals(cmd))
        {
            // All hosts are checked before any assignment. If any host already has a machine, the
            // exception is thrown before the first AssignResource call, so none of the hosts are
            // assigned.
            Guid[] hosts = TALTANORUtility.StringToGuidArray(Request["hostid"]);
            foreach (Guid hostid in hosts)
            {
                if (this.GetMachineByServerDefinitionId(hostid) != null)
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_HasMachine);
                }
            }

            foreach (Guid hostid in hosts)
            {
                // Each host is assigned with Guid.Empty for both the machine and the resource
                // pool.
                this.groupManager.AssignResource(this.groupId, Guid.Empty, hostid, true, Guid.Empty);
            }
        }
        else if ("importvm".Equals(cmd))
        {
            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as IVMManager;
            Machine machineTemp = new Machine();
            // In this branch the model id comes from the "groupid" parameter, not from "modelId".
            Guid modelId = TALTANORUtility.StringToGuid(Request["groupid"]);
            Guid[] hostIds = TALTANORUtility.StringToGuidArray(Request["hostid"]);
            // The requested VM name is applied only when exactly one host is selected; with
            // several hosts, Name is left unset on the template machine.
            if (hostIds != null && hostIds.Length == 1) {
                machineTemp.Name = Request["vmname"];
            }
            Guid vmsId = Guid.Empty;
            string temp = Request["vmsid"];
            if (!string.IsNullOrEmpty(temp))
            {
                vmsId = TALTANORUtility.StringToGuid(temp);
            }
            Guid datastoreId = Guid.Empty;
            string temp1 = Request["datastoreId"];
            if (!string.IsNullOrEmpty(temp1))
            {
                datastoreId = TALTANORUtility.StringToGuid(temp1);
            }
            Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
            // The "importfile" value selects the VM format, and the format decides which file
            // contents are sent with the import.
            VirtualMachineFormat vmFormat = MachineUtility.GetVMFormatByType(Request["importfile"]);
            FileContents[] fileContentses = MachineUtility.GetFileContentsByType(vmFormat);
            // The same value returned by GetTicketForFileTransfer is passed to the import call and
            // returned to the client under "ticket".
            string ticket = vmManager.GetTicketForFileTransfer();
            vmManager.ImportAndAssignVirtualMachine(machineTemp, modelId, vmsId, datastoreId, hostIds, resourcePoolId, null, fileContentses, vmFormat.Type, ticket);
            result.Add("ticket", ticket);
            Response.Write(JsonSerializer.GetInstance().ToJson(result));
        }        
    }
    #region 共通方法
    /// <summary>
    /// 创建系统构成所选择的combobox
    /// </summary>
    /// <param name="modelList"></param>
    /// <returns></returns>
    private TALTANORMenu CreateModelSelectCombBox(ServerGroupCollection modelList, Guid selectedModelId)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "modelcombobox";
        // Container groups get no item of their own. Their identifier becomes the action and id of
        // the trailing not-assigning item, and when there are several Container groups the last
        // one in collection order is used. With no Container group, that item's action and id stay
        // empty strings.
        String defaultRunningGroupAction = string.Empty;
        if (modelList != null)
        {
            for (int index = 0; index < modelList.Count; index++)
            {
                // 添加容器模式判断，是容器的时候，不允许选择
                if (modelList[index].SubType == ServerGroupSubType.Container)
                {
                    defaultRunningGroupAction = TALTANORUtility.GuidToString(modelList[index].Identifier);
                }
                else
                {
                    TALTANORMenuItem menuItem = new TALTANORMenuItem();
                    menuItem.name = modelList[index].Name;
                    // The action is the "N"-format GUID (32 hex digits, no dashes) with the name
                    // appended; Page_Load relies on this layout when it takes Substring(0, 32).
                    // Example: groups [A (Container), B, C] give items B and C, then the
                    // not-assigning item carrying A's id.
                    menuItem.action = modelList[index].Identifier.ToString("N") + modelList[index].Name;
                    menuItem.id = modelList[index].Identifier.ToString("N");
                    if (selectedModelId.Equals(modelList[index].Identifier))
                    {
                        menuItem.selected = true;
                    }
                    menu.Add(menuItem);
                }
                
            }
        }

        //创建老的共用模式构成的action  （ps：当服务器群只有共用模式时 无服务器可以选择 机器没有地方分配，现在把它当做一般的服务器群节点使用）
        TALTANORMenuItem menuItemSelect = new TALTANORMenuItem();
        menuItemSelect.action = defaultRunningGroupAction;
        menuItemSelect.name = Resources.Messages.Text_Not_Assigning;
        menuItemSelect.id = defaultRunningGroupAction;

        // The not-assigning item is always added last, so the list is never empty, even when
        // modelList is null.
        menu.Add(menuItemSelect);

        return menu;
    }

    #endregion
    #region 仮想化対応
    //ゲストOSをインポートし
    /// <summary>
    /// getVMSList
    /// </summary>
    /// <returns></returns>
    private TALTANORMenu InitVMServerList(MachineCollection serverList)
    {
        TALTANORMenu taltanorMenu = new TALTANORMenu();
        taltanorMenu.id = "vmserverlist";
        taltanorMenu.name = "vmserverlist";

        // The auto-select entry is added first and is kept even when serverList is null, so it is
        // always at index 0.
        TALTANORMenuItem allMenu = new TALTANORMenuItem();
        allMenu.action = "vmserverlist_blank";
        allMenu.name = Resources.Messages.Text_AutoSelect;
        allMenu.id = "vmfslist";
        taltanorMenu.Add(allMenu);

        if (serverList == null)
        {
            return taltanorMenu;
        }

        // Servers are sorted by Name and appended after the auto-select entry; each item's action
        // and id are the server's "N"-format GUID.
        Machine[] serverArray = serverList.ToArray();
        TALTANORUtility.Sort(serverArray, "Name", false);

        foreach (Machine machine in serverArray)
        {
            TALTANORMenuItem menuItem = new TALTANORMenuItem();
            menuItem.action = machine.Identifier.ToString("N");
            menuItem.name = machine.Name;
            menuItem.id = machine.Identifier.ToString("N");
            taltanorMenu.Add(menuItem);
        }

        return taltanorMenu;
    }

    /// <summary>
    /// vmの作成の場合の初期化
    /// </summary>
    /// <param name="serializerData"></param>
    private void initVMImportForm(Hashtable serializerData)
    {
        // Without a hostid, only an empty "host" entry is added and no VM menus are built.
        if (string.IsNullOrEmpty(Request["hostid"]))
        {
            serializerData.Add("host", string.Empty);
            return;
        }

        ServerDefinition hostdto = groupManager.QueryServerDefinitionById(TALTANORUtility.StringToGuid(Request["hostid"]));
        serializerData.Add("host", hostdto.HostName);

        // Whether VM import menus are built depends on the type of the group's default model.
        ServerGroup defaultServerGroup = ModelUtility.GetDefaultModel(TALTANORUtility.StringToGuid(Request["groupid"]));
        if (defaultServerGroup.Type.Equals(ServerGroupType.VM))
        {
            TALTANORMenu taltanorVMModelList = this.InitVMModelList(serializerData);
            serializerData.Add("vmmodelcombobox", taltanorVMModelList);
            // Takes the id of the first model menu item: the first non-Container VM model in name
            // order, or the not-assigning entry when there is none.
            Guid modelId = TALTANORUtility.StringToGuid(taltanorVMModelList.menuitems[0].id);
            this.ChangeModelForVMImport(serializerData, modelId);
        }
        else
        {
            serializerData.Add("showvmimport", "false");
        }
    }

    /// <summary>
    /// 取得VMイメージログリスト
    /// </summary>
    /// <param name="currentModelId"></param>
    private void ChangeModelForVMImport(Hashtable serializerData, Guid currentModelId)
    {
        //get ResourcePoolId list
        serializerData.Add("resourcepoollist", GetResourcePoolInfor(currentModelId));

        //获取取出来的资源池当做默认资源池 初始化VMS文件一览信息
        this.ChangeResourcePoolForVMImport(serializerData, currentModelId, Guid.Empty);
    }

    /// <summary>
    /// vmイメージログ資産割込み対応
    /// </summary>
    /// <param name="serializerData"></param>
    /// <param name="currentModelId"></param>
    /// <param name="currentResourcePoolId"></param>
    private void ChangeResourcePoolForVMImport(Hashtable serializerData, Guid currentModelId, Guid currentResourcePoolId)
    {
        //初始化VMS文件一览
        MachineCollection serverList = GetVMServerList(currentModelId);
        // The server list is fetched once and used both for the server combobox and for the union
        // of datastores below.
        serializerData.Add("vmservercombobox", this.InitVMServerList(serverList));

        TALTANORMenu fileTypeCombox = this.GetImportFileTypeMenu(currentModelId, currentResourcePoolId);
        // "importfiletype" is left out when the menu's item list is null, so the client must cope
        // with the key being absent.
        if (fileTypeCombox.menuitems != null)
        {
            serializerData.Add("importfiletype", fileTypeCombox);
        }

        serializerData.Add("vmfscombobox", InitVMFSList(serverList));
    }

    /// <summary>
    /// Runs when the user picks a VM server in the import form. A specific server gives that
    /// server's file types and datastores; Guid.Empty gives the lists for the whole model and pool.
    /// </summary>
    private void ChangeVMSForVMImport(Hashtable serializerData, Guid currentModelId, Guid currentResourcePoolId, Guid currentVMSId)
    {
        TALTANORMenu fileTypeCombox = null;
        MachineCollection serverList = GetVMServerList(currentModelId);

        if (!currentVMSId.Equals(Guid.Empty))
        {
            fileTypeCombox = MachineUtility.GetVMTypeListCombox(currentVMSId, "importfile");
            serializerData.Add("vmfscombobox", this.InitVMFSList(currentVMSId));
        }
        else
        {
            fileTypeCombox = this.GetImportFileTypeMenu(currentModelId, currentResourcePoolId);
            serializerData.Add("vmfscombobox", InitVMFSList(serverList));
        }

        // Same rule as in ChangeResourcePoolForVMImport: the file type key is added only when the
        // menu has an item list.
        if (fileTypeCombox.menuitems != null)
        {
            serializerData.Add("importfiletype", fileTypeCombox);
        }
    }

    /// <summary>
    /// 取得VM模式集合
    /// </summary>
    /// <returns>VM模式集合</returns>
    private TALTANORMenu InitVMModelList(Hashtable serializerData)
    {
        ServerGroupCollection groups = GetVMSubGroup();
        // Exactly one sub-group hides the import model combobox. Null or zero groups do not set
        // the flag.
        if (groups != null && groups.Count == 1)
        {
            serializerData.Add("hidemodelcomboboxforimport", true);
        }

        // A null enumeration becomes an empty array, so the menu then holds only the trailing
        // not-assigning entry.
        ServerGroup[] groupList = groups != null ? groups.ToArray() : new ServerGroup[0];
        TALTANORUtility.Sort(groupList, "Name", false);

        TALTANORMenu taltanorMenu = new TALTANORMenu();
        taltanorMenu.id = "vmmodellist";
        taltanorMenu.name = "vmmodellist";

        String defaultRunningGroupAction = string.Empty;
        foreach (ServerGroup group in groupList)
        {
            // CONTAINERの場合、予備系模式に設定する
            if (group.SubType == ServerGroupSubType.Container)
            {
                // Follows the same Container rule as CreateModelSelectCombBox, except that the
                // groups are first sorted by Name and the stored id uses ToString("N").
                defaultRunningGroupAction = group.Identifier.ToString("N");
            }
            else
            {
            TALTANORMenuItem menuItem = new TALTANORMenuItem();
            menuItem.action = group.Identifier.ToString("N")+group.Name;
            menuItem.name = group.Name;
            menuItem.id = group.Identifier.ToString("N");
            taltanorMenu.Add(menuItem);
        }
        }

        //创建老的共用模式构成的action  （ps：当服务器群只有共用模式或者只有一种模式时，不允许使用共用模式当做正常的群）
        TALTANORMenuItem menuItemSelect = new TALTANORMenuItem();
        menuItemSelect.action = defaultRunningGroupAction;
        menuItemSelect.name = Resources.Messages.Text_Not_Assigning;
        menuItemSelect.id = defaultRunningGroupAction;

        taltanorMenu.Add(menuItemSelect);

        return taltanorMenu;
    }

    /// <summary>
    /// VMのModel一覧取得
    /// </summary>
    /// <returns></returns>
    private ServerGroupCollection GetVMSubGroup()
    {
        ServerGroupCollection groupCollection = null;

        // This uses a manager resolved locally rather than the field, and the group id read from
        // the request rather than this.groupId.
        WebConsole.Business.IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);

        // Returns whatever EnumerateSubGroup returns, null included; callers check for null.
        groupCollection = groupManager.EnumerateSubGroup(groupId);

        return groupCollection;
    }

    /// <summary>
    /// 取得選択ホスト
    /// </summary>
    /// <param name="hostIdentifiers">ホスト識別子</param>
    /// <returns>ホストのリスト</returns>
    private ServerDefinition[] GetSelectedHosts(Guid[] hostIdentifiers)
    {
        WebConsole.Business.IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        // The returned array is what GetVMServerList sorts and indexes.
        ServerDefinition[] hosts = groupManager.QueryHosts(hostIdentifiers);
        return hosts;
    }

    /// <summary>
    /// 创建资源池的combobox 用于 编辑模式下
    /// </summary>
    /// <param name="modelId"></param>
    /// <returns></returns>
    private TALTANORMenu GetResourcePoolInfor(Guid modelId)
    {
        // The auto-select entry, whose id is the Guid.Empty string, is placed first. GroupUitlity
        // then appends the model's pools.
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "resourcepoolcombox";
        menu.name = "resourcepoolcombox";

        TALTANORMenuItem menuItem = new TALTANORMenuItem();
        menuItem.id = TALTANORUtility.GuidToString(Guid.Empty);
        menuItem.action = TALTANORUtility.GuidToString(Guid.Empty) + Resources.Messages.Text_AutoSelect;
        menuItem.name = Resources.Messages.Text_AutoSelect;
        menu.Add(menuItem);

        // 获取VM模式构成的资源池
        menu = GroupUitlity.GetResourcePoolInfor(modelId, Guid.Empty, menu);

        return menu;
    }

    /// <summary>
    /// 取出VM管理対象リスト
    /// </summary>
    /// <param name="modelId">モデル識別子</param>
    /// <returns>サーバリスト</returns>
    private MachineCollection GetVMServerList(Guid modelId)
    {
        // Host ids and the pool id are read from the request rather than from parameters, so
        // callers must be handling a request that carries them.
        Guid[] hosts = TALTANORUtility.StringToGuidArray(Request["hostid"]);
        Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);

        WebConsole.Business.IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        ServerDefinition[] verifiedHosts = GetSelectedHosts(hosts);
        // The hosts are sorted by HostName and only the first one is queried, so with several
        // hosts the VM server list comes from the first host name in sort order.
        TALTANORUtility.Sort(verifiedHosts, "HostName", false);

        MachineCollection list = groupManager.EnumerateVMServerOfVMModel(verifiedHosts[0].Identifier, modelId, resourcePoolId);

        return list;
    }

    /// <summary>
    /// データストア一覧の作成
    /// </summary>
    /// <param name="serverList"></param>
    /// <returns></returns>
    private TALTANORMenu InitVMFSList(MachineCollection serverList)
    {
        // Builds one datastore menu across all servers, keeping only the first occurrence of each
        // Identifier. Example: server 1 has D1 and D2, server 2 has D2 and D3, giving D1, D2, D3
        // before sorting by Name.
        WebConsole.Business.IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;

        //taltanorMenu
        TALTANORMenu taltanorMenu = new TALTANORMenu();
        taltanorMenu.id = "vmfslist";
        taltanorMenu.name = "vmfslist";

        TALTANORMenuItem allMenu = new TALTANORMenuItem();
        allMenu.action = "vmfslist_blank";
        allMenu.name = Resources.Messages.Text_AutoSelect;
        allMenu.id = "vmfslist";
        taltanorMenu.Add(allMenu);

        DiskPartitionCollection totalDatastore = new DiskPartitionCollection();
        List<Guid> finalDataStoreId = new List<Guid>();
        foreach (Machine machine in serverList)
        {
            DiskPartitionCollection serverDatastore = vmManager.EnumerateDataStoreByMachineId(machine.Identifier);
            if (serverDatastore != null && serverDatastore.Count != 0)
            {
                foreach (DiskPartition dataStore in serverDatastore)
                {
                    if (!finalDataStoreId.Contains(dataStore.Identifier))
                    {
                        //取出所有非重复的数据
                        finalDataStoreId.Add(dataStore.Identifier);
                        totalDatastore.Add(dataStore);
                    }
                }
            }
        }


        if (totalDatastore != null && totalDatastore.Count > 0)
        {
            DiskPartition[] serverArray = totalDatastore.ToArray();
            TALTANORUtility.Sort(serverArray, "Name", false);
            foreach (DiskPartition datastore in serverArray)
            {
                TALTANORMenuItem menuItem = new TALTANORMenuItem();
                menuItem.action = datastore.Identifier.ToString("N");
                // The displayed name is Name followed directly by DefaultDirectory when one
                // exists, with no separator between them.
                menuItem.name = datastore.Name + (String.IsNullOrEmpty(datastore.DefaultDirectory) ? "" : datastore.DefaultDirectory);
                menuItem.id = datastore.Identifier.ToString("N");
                taltanorMenu.Add(menuItem);
            }
        }

        return taltanorMenu;
    }

    /// <summary>
    /// Same menu shape as the collection overload, but for one server's datastores; no
    /// de-duplication is done here.
    /// </summary>
    private TALTANORMenu InitVMFSList(Guid targetVMSId)
    {
        WebConsole.Business.IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;

        //taltanorMenu
        TALTANORMenu taltanorMenu = new TALTANORMenu();
        taltanorMenu.id = "vmfslist";
        taltanorMenu.name = "vmfslist";

        TALTANORMenuItem allMenu = new TALTANORMenuItem();
        allMenu.action = "vmfslist_blank";
        allMenu.name = Resources.Messages.Text_AutoSelect;
        allMenu.id = "vmfslist";
        taltanorMenu.Add(allMenu);

        DiskPartitionCollection totalDatastore = vmManager.EnumerateDataStoreByMachineId(targetVMSId);
        if (totalDatastore != null && totalDatastore.Count > 0)
        {
            DiskPartition[] serverArray = totalDatastore.ToArray();
            TALTANORUtility.Sort(serverArray, "Name", false);
            foreach (DiskPartition datastore in serverArray)
            {
                TALTANORMenuItem menuItem = new TALTANORMenuItem();
                menuItem.action = datastore.Identifier.ToString("N");
                menuItem.name = datastore.Name + (String.IsNullOrEmpty(datastore.DefaultDirectory) ? "" : datastore.DefaultDirectory);
                menuItem.id = datastore.Identifier.ToString("N");
                taltanorMenu.Add(menuItem);
            }
        }

        return taltanorMenu;
    }

    /// <summary>
    /// Unlike the one-argument overload, this adds no auto-select entry, so the first pool returned
    /// becomes the selection. A null or empty menu sets Guid.Empty, which callers read as "no pool
    /// selected".
    /// </summary>
    private TALTANORMenu GetResourcePoolInfor(Guid modelId, ref Guid selectedResourcePoolId)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "resourcepoollistcombox";
        menu.name = "resourcepoollistcombox";
        menu = GroupUitlity.GetResourcePoolInfor(modelId, Guid.Empty, menu);
        if (null != menu && menu.GetItemCount() > 0)
        {
            selectedResourcePoolId = TALTANORUtility.StringToGuid(menu.GetItem(0).id);
        }
        else
        {
            selectedResourcePoolId = Guid.Empty;
        }
        return menu;
    }
    #endregion
    /// <summary>
    /// 根据服务器定义Id取得服务器信息
    /// </summary>
    /// <param name="hosid">服务器定义Id</param>
    private Machine GetMachineByServerDefinitionId(Guid hosid)
    {
        // A non-null result means a machine is already bound to that server definition;
        // assignmultipleresource relies on this to reject such hosts.
        IMachineManager machineMgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        return machineMgr.GetMachineByServerDefinitionId(hosid);
    }
    /// <summary>
    /// 根据服务器Id取得服务器信息
    /// </summary>
    /// <param name="id">服务器Id</param>
    private Machine GetMachineByID(Guid id)
    {
        // Looks a machine up by its own identifier, not by a server definition id.
        IMachineManager machineMgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        return machineMgr.QueryMachine(id);
    }

    /// <summary>
    /// 取得Type列表
    /// </summary>
    /// <returns>对应的Type列表</returns>
    private TALTANORMenu GetImportFileTypeMenu(Guid modelId, Guid resourcepoolId)
    {
        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Loads the model group and builds the import file type combobox for that group and pool.
        // The element name "importfile" is the same request parameter that the importvm branch
        // reads.
        ServerGroup nodeGroup = groupMgr.QueryGroupById(modelId);
        return MachineUtility.GetVMTypeListCombox(nodeGroup, resourcepoolId, "importfile");
    }

    /// <summary>
    /// リソース割当て画面にテーブル表作成
    /// </summary>
    /// <param name="modelId">モデルID</param>
    /// <returns>TALTANORTableView</returns>
    private TALTANORTableView CreateMachineListTableView(Guid modelId, Guid resourcePoolId)
    {
        MachineDetailCollection machineDetailList = null;
        // poolMode picks the source: the group's pool machines or the shared pool. Any other value
        // leaves machineDetailList null, and the null-conditional ToList then passes null on.
        if ("group".Equals(poolMode))
        {
            machineDetailList = groupManager.EnumeratePoolMachineDetailByServerGroupId(modelId, resourcePoolId);
        }
        else if ("system".Equals(poolMode))
        {
            machineDetailList = groupManager.EnumerateSharedPoolMachineDetail(modelId, resourcePoolId);
        }
        //add pagesize selector   for 論理サーバ緊急対応
        TALTANORTableView mainTableView = MachineUtility.InitMachineListTable(
                                        MachineUtility.GetNotRunningMachine(machineDetailList?.ToList()),
                                        TALTANORUtility.GetCurrentPageSize(Request["pagesize"],
                                                                      "Operting",
                                                                      "AssignResource.MachineList.PageSizes"),
                                        false);
        // The sorter must be attached to the table model before Sort is called; the table is then
        // sorted on column 0.
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(mainTableView.tableModel);
        mainTableView.tableModel.SetSorter(sorter);
        mainTableView.tableModel.Sort(0, true);
        return mainTableView;
    }

    /// <summary>
    /// リソースプール表示要否
    /// </summary>
    /// <returns></returns>
    private bool isShowResourcePool(Guid groupId)
    {
        // Re-enumerates the sub-groups without sorting them, unlike showmachine. Only the first
        // group's Type is checked, and a null or empty result gives false.
        ServerGroupCollection allGroup = groupManager.EnumerateSubGroup(groupId);
        bool isShowResourcePool = false;
        if (allGroup != null && allGroup.Count > 0)
        {
            if (allGroup[0].Type.Equals(ServerGroupType.VM))
            {
                isShowResourcePool = true;
            }
        }
        return isShowResourcePool;
    }
}
