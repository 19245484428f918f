/*
 * Serves a machine detail page's client requests: the "action" request value picks one case, which
 * looks up the server definition named by Request["id"] and the machine it references, may call a
 * manager to operate on that machine, and collects reply values in a Hashtable that is serialized
 * to JSON. Each helper fetches its manager through TALTANORUtility.GetManagerByType with the
 * interface name and re-reads the request itself, so no state is shared between calls beyond the
 * request. The operating information view is built in two steps: GetOperatingInfoTable gathers
 * objects into a Hashtable, then InitOperatingInfoTable hands that table to
 * OperatingInfoTableModel, whose ConvertToRows turns it into label/value rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

/// <summary>
/// Page that answers action requests for one machine; IRequiresSessionState is the ASP.NET marker
/// that gives the handler read-write session access.
/// </summary>
public class Operating_Action_MachineDetailAction : TALTANORPage, IRequiresSessionState
{
    #region ----- Attribute -----
    /// <summary>
    /// Hides the base Profile and returns the context profile cast to DefaultProfile, so a profile
    /// of another type would throw InvalidCastException here.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// Hides the base ApplicationInstance and returns it cast to the site's global_asax class.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion
    #region ----- Public Method -----
    /// <summary>
    /// Dispatches on the "action" request value; most cases break to one shared Response.Write at
    /// the end, while deleteVM, releasecheck and showperfgraph write their own reply and return, so
    /// the reply is written exactly once per request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        #region ----- Local Variable -----
        // Reply payload; keys are only added by the case that runs, so an unknown or missing
        // action sends the serialized empty table.
        Hashtable returnValue = new Hashtable();
        // HttpRequest's indexer looks in the query string, form, cookies and server variables; a
        // missing value is null, which matches no case and falls to default.
        string action = Request["action"];
        #endregion
        switch (action)
        {
            case "showhost":
                #region ---- showhost ------
                // Looks up the server definition by Request["id"]; its owner group id is formatted
                // with "N", i.e. 32 hex digits with no hyphens, for the node path call.
                ServerDefinition server = this.GetSelectedHost();
                //模型种别
                Guid ownerGroupId = server.OwnerGroupId;
                string groupIdStr = ownerGroupId.ToString("N");

                // modeltype is the enum name of the first sub group under Request["groupid"], or
                // Unknown when there is none.
                returnValue.Add("modeltype", GetModelType());
                Hashtable baseResource = GetBaseInfoTable();
                Hashtable operatingResource = GetOperatingInfoTable();

                returnValue.Add("hostname", server.HostName);
                // Node path for the host; the link target passed is a JavaScript no-op.
                returnValue.Add("nodepath", TALTANORUtility.GetNodepath(groupIdStr, server.HostName, "javascript:return void(0);"));
                // Selected tab id for the "machinedetailtabpanel" panel under the group from
                // Request["groupid"].
                returnValue.Add("TabPageId", TALTANORUtility.GetSelectedTabPageId(TALTANORUtility.StringToGuid(Request["groupid"]), "machinedetailtabpanel"));
                break;
            #endregion
            case "distribute":
                #region ---- distribute ------
                // Reply carries "distribute" with the machine name only when the definition
                // references a machine; otherwise the reply has no keys.
                Machine distmachine = this.GetSelectedMachine();
                if (distmachine != null)
                {
                    returnValue.Add("distribute", distmachine.Name);
                }
                break;
            #endregion
            case "boot":
                #region ---- boot ------
                // "result" is added before the operation runs, so it only reports that a machine
                // was found; if ActionBoot throws, the exception leaves Page_Load before the
                // shared Response.Write.
                Machine machine = this.GetSelectedMachine();
                if (machine != null)
                {
                    returnValue.Add("result", "true");
                    this.ActionBoot();
                }
                break;
            #endregion
            case "reboot":
                #region ---- reboot ------
                // Same pattern as boot: "result" on a found machine, then the reboot request.
                Machine rebootTargetMachine = this.GetSelectedMachine();
                if (rebootTargetMachine != null)
                {
                    returnValue.Add("result", "true");
                    this.ActionReboot();
                }
                break;
            #endregion
            case "suspend":
                #region ---- suspend ------
                // Same pattern as boot: "result" on a found machine, then the suspend request.
                Machine suspendMachine = this.GetSelectedMachine();
                if (suspendMachine != null)
                {
                    returnValue.Add("result", "true");
                    this.ActionSuspend();
                }
                break;
            #endregion
            case "shutdown":
                #region ---- shutdown ------
                // Same pattern as boot: "result" on a found machine, then the shutdown request.
                Machine shutdownMachine = this.GetSelectedMachine();
                if (shutdownMachine != null)
                {
                    returnValue.Add("result", "true");
                    this.ActionShutdown();
                }
                break;
            #endregion
            case "maintenance":
                #region ---- maintenance ------
                // Turns maintenance on only when the Self bit of MaintenanceOwner is clear; when
                // it is already set, no manager call is made and the reply gets "mode" = "true"
                // instead.
                Machine maintenanceMachine = this.GetSelectedMachine();
                if (maintenanceMachine != null)
                {
                    returnValue.Add("result", "true");
                    // Bit test on the flags value: the masked result equals Self only when the
                    // Self bit is set, regardless of other bits.
                    if ((maintenanceMachine.MaintenanceOwner & MaintenanceOwner.Self) != MaintenanceOwner.Self)
                    {
                        this.ActionMaintenance(MaintenanceStatus.On);
                    }
                    else
                    {
                        returnValue.Add("mode", "true");
                    }
                }
                break;
            #endregion
            case "errorreset":
                #region ---- errorreset ------
                // Error reset reports "result" on a found machine and then clears its hardware
                // status through ActionErrorReset.
                Machine errorresetTargetMachine = this.GetSelectedMachine();
                if (errorresetTargetMachine != null)
                {
                    returnValue.Add("result", "true");
                    this.ActionErrorReset();
                }
                break;
            #endregion
            case "jobreset":
                #region ---- jobreset ------
                // Job reset reports "result" on a found machine and then clears its execute status
                // through ActionJobReset.
                Machine jobresetTargetMachine = this.GetSelectedMachine();
                if (jobresetTargetMachine != null)
                {
                    returnValue.Add("result", "true");
                    this.ActionJobReset();
                }
                break;
            #endregion
            case "ignore":
                #region ---- ignore ------
                // Mirror of maintenance: with the Self bit set, maintenance is switched Off; with
                // it clear, nothing is called and "mode" = "true" is returned.
                Machine ignoreMachine = this.GetSelectedMachine();
                if (ignoreMachine != null)
                {
                    returnValue.Add("result", "true");
                    if ((ignoreMachine.MaintenanceOwner & MaintenanceOwner.Self) != MaintenanceOwner.Self)
                    {
                        returnValue.Add("mode", "true");
                    }
                    else
                    {
                        this.ActionMaintenance(MaintenanceStatus.Off);
                    }
                }
                break;
            #endregion
            case "submit_redistribute":
                #region ---- submit_redistribute ------
                // Adds no reply keys, so the client receives the serialized empty table after the
                // distribution call returns.
                RedistributeMachineSumit();
                break;
            #endregion
            case "deleteVM":
                #region ---- deleteVM ------
                // Ids come from GroupUitlity.GetSelectedMachinelist applied to Request["id"]; with
                // none, nothing is deleted and the reply has no keys.
                List<Guid> id = GroupUitlity.GetSelectedMachinelist(Request["id"]);
                if (id.Count > 0)
                {
                    // "result" is set even when DeleteVM skips the delete because "deletedisk" did
                    // not parse as a boolean.
                    DeleteVM(id);
                    returnValue.Add("result", "true");
                    // The operating table is rebuilt after the delete so the client can redraw it
                    // from the reply.
                    Hashtable deleteOperatingResource = GetOperatingInfoTable();
                    returnValue.Add("operatinginformationtable", InitOperatingInfoTable(deleteOperatingResource));
                }
               
                Response.Write(JsonSerializer.GetInstance().ToJson(returnValue));
                return;
            #endregion
            case "releasecheck":
                #region ---- releasecheck ------
                // Only checks that the definition still references a machine; no release happens
                // in this case.
                Machine releaseMachine = this.GetSelectedMachine();
                if (releaseMachine != null)
                {
                    returnValue.Add("result", "true");
                }
                Response.Write(JsonSerializer.GetInstance().ToJson(returnValue));
                return;
            #endregion
            case "submit_releaseDB":
                #region ---- submit_releaseDB ------
                // Releases the referenced machine back to the pool of the group in
                // Request["groupId"], then returns a freshly built operating table.
                Guid groupId = TALTANORUtility.StringToGuid(Request["groupId"]);
                ReleaseMachineFromDB(groupId);

                Hashtable operatingResource1 = GetOperatingInfoTable();

                returnValue.Add("operatinginformationtable", InitOperatingInfoTable(operatingResource1));
                break;
            #endregion
            case "showperfgraph":
                #region --------
                // Only reports whether a machine exists, as "showperfgraph" = "true"; nothing else
                // is fetched.
                Machine graphmachine = GetSelectedMachine();
                if (graphmachine != null)
                {
                    returnValue.Add("showperfgraph", "true");
                }

                Response.Write(JsonSerializer.GetInstance().ToJson(returnValue));
                return;
                #endregion
            default:
                break;
        }
        // Shared reply for every case that breaks out of the switch, default included.
        Response.Write(JsonSerializer.GetInstance().ToJson(returnValue));
    }
	#endregion
	#region ---- private method ------
    private string GetModelType()
    {
        // Enumerates the sub groups of Request["groupid"] and uses the Type of the first one in
        // the collection's order.
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection serverGroup = imgr.EnumerateSubGroup(TALTANORUtility.StringToGuid(Request["groupid"]));
        if (serverGroup != null && serverGroup.Count > 0)
        {
            // Enum.GetName returns null for a value that is not a defined member, so the reply
            // value can be null.
            return Enum.GetName(typeof(ServerGroupType), serverGroup[0].Type);
        }
        else
        {
            // An empty or null collection yields the name of ServerGroupType.Unknown.
            return Enum.GetName(typeof(ServerGroupType), ServerGroupType.Unknown);
        }
    }

	/// <summary>
    /// 下一回開始時よりDBから不正解放
    /// </summary>
    private void ReleaseMachineFromDB(Guid serverGroupIdentifier)
    {
        // Machine referenced by the definition in Request["id"]; the release uses its Identifier,
        // not the definition id.
        Machine machine = GetSelectedMachine();
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Any non-empty "system" value sets the flag, so "system=false" still passes true; only a
        // missing or empty value passes false.
        bool system = false;
        if (!string.IsNullOrEmpty(Request["system"]))
        {
            system = true;
        }
        // Without a referenced machine the pool update is skipped silently and the caller still
        // returns the table.
        if (machine != null)
        {
            imgr.UpdateRunningMachineToPool(serverGroupIdentifier, machine.Identifier, system);
        }
    }

    /// <summary>
    /// 仮想マシンの削除
    /// </summary>
    private void DeleteVM(List<Guid> machineId)
    {
        bool deleteDisk = false;
        // Boolean.TryParse accepts "true"/"false" in any case with surrounding whitespace; a
        // missing or other value deletes nothing, and a parsed value chooses whether disks are
        // deleted too.
        if (Boolean.TryParse(Request["deletedisk"], out deleteDisk))
        {
            IVMManager imgr = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            // Passes Guid.Empty as the first argument and all selected ids in one call.
            imgr.DeleteRunningVirtualMachines(Guid.Empty, machineId.ToArray(), deleteDisk);
        }
    }
    
    /// <summary>
    /// リソースの基本情報を初期化
    /// </summary>
    /// <returns></returns>
    private Hashtable GetBaseInfoTable()
    {
        // Builds a table of host, machine and managed IP; "ServerDefinition" and "Machine" are
        // always present, possibly with null values, which Hashtable allows.
        Hashtable returnValue = new Hashtable();

        ServerDefinition selectedHost = null;
        Machine selectMachine = null;

        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        selectedHost = this.GetSelectedHost();
        selectMachine = this.GetMachineOfServerDefinition();

        // "ManagedIP" is present only when the host was found, so readers must check the key.
        if (selectedHost != null)
        {
            IpAddressDefinition ipada = this.GetManagedIpAddress();
            returnValue.Add("ManagedIP", ipada);
        }

        if (selectedHost != null)
        {
            returnValue.Add("ServerDefinition", selectedHost);
        }
        else
        {
            returnValue.Add("ServerDefinition", null);
        }

        if (selectMachine != null)
        {
            returnValue.Add("Machine", selectMachine);
        }
        else
        {
            returnValue.Add("Machine", null);
        }

        return returnValue;
    }

    /// <summary>
    /// リソースの操作情報を取得
    /// </summary>
    /// <returns></returns>
    private Hashtable GetOperatingInfoTable()
    {
        // Gathers objects for OperatingInfoTableModel; "Model" is always present (null when no
        // host), while the machine keys appear only when both host and machine were found.
        Hashtable returnValue = new Hashtable();

        Machine selectMachine = null;
        ServerDefinition selectedHost = null;

        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        selectMachine = this.GetMachineOfServerDefinition();
        selectedHost = this.GetSelectedHost();
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The model is looked up by the host's RunningGroupId, not by its OwnerGroupId used in
        // showhost.
        ServerGroup model = selectedHost != null ? imgr.QueryGroupById(selectedHost.RunningGroupId) : null;
        if (selectedHost != null && selectMachine != null)
        {
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // View paths of the machine keyed by ViewType; only the ResourceView entry is used,
            // and its absence leaves an empty path, which ConvertToRows shows as an empty link.
            Dictionary<ViewType, string> machinePath = machineManager.GetMachineViewPath(selectMachine.Identifier);
            string resourceFullPath = "";
            if (machinePath.ContainsKey(ViewType.ResourceView))
            {
                resourceFullPath = machinePath[ViewType.ResourceView];
            }

            bool isOnlyOnemachine = false;
            // Also reports through isOnlyOnemachine; ConvertToRows shows the last reconstruct row
            // only when this comes back false.
            MachineAccessHistoryDetail machineAccessHistory = MachineUtility.GetMachineAccessHistoryDetail(selectMachine.Identifier, out isOnlyOnemachine);
            returnValue.Add("FullMachinePath", resourceFullPath);
            returnValue.Add("Machine", selectMachine);
            returnValue.Add("MachineHistoryDetail", machineAccessHistory);
            returnValue.Add("isOnlyOne", isOnlyOnemachine);
        }
        returnValue.Add("Model", model);

        return returnValue;
    }

    /// <summary>
    /// 選択された物理台名の引き渡し
    /// </summary>
    /// <param name="machineId"></param>
    private string GetSelectMachineName(Guid machineId)
    {
        Machine machine = null;
        IMachineManager imgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // Returns the Name of the machine that QueryMachine returns for the given id.
        machine = imgr.QueryMachine(machineId);
        return machine.Name;
    }
    
	/// <summary>
    /// 選択したモデルの取得
    /// </summary>
    private ServerDefinition GetSelectedHost()
    {
        ServerDefinition definition = null;
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        // Request["id"] is treated as a server definition id; the result may be null, which
        // showhost and the table builders handle differently.
        definition = imgr.QueryServerDefinitionById(id);

        return definition;
    }

	/// <summary>
    /// 選択したマシンの取得
    /// </summary>
    /// <returns></returns>
    private Machine GetSelectedMachine()
    {
        Machine machine = null;

        Guid id = TALTANORUtility.StringToGuid(Request["id"]);

        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Resolves the machine referenced by the server definition id in Request["id"]; the null
        // checks in Page_Load rely on this returning null when there is none.
        machine = imgr.GetMachineOfServerDefinition(id);

        return machine;
    }

    /// <summary>
    /// ServerDefinitionが参考しているマシン情報の取得
    /// </summary>
    /// <returns></returns>
    private Machine GetMachineOfServerDefinition()
    {
        Machine machine = null;

        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        // Same lookup as GetSelectedMachine: the machine referenced by the server definition in
        // Request["id"].
        machine = imgr.GetMachineOfServerDefinition(id);

        return machine;
    }

    /// <summary>
    /// 管理用IPアドレスの取得
    /// </summary>
    /// <returns></returns>
    private IpAddressDefinition GetManagedIpAddress()
    {
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);        
        // Primary IP address definition of the host whose id is in Request["id"].
        IpAddressDefinition ipada = imgr.GetPrimaryIPAddressDefinitionByHostId(id);

        return ipada;
    }

    /// <summary>
    /// グループの取得
    /// </summary>
    /// <param name="machineId"></param>
    /// <returns></returns>
    private ServerGroupCollection GetServerGroupList(Guid machineId)
    {
        ServerGroupCollection serverGroupCollection = new ServerGroupCollection();
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;        
        // The returned collection is the one from EnumeratePoolGroupOfMachine, listing pool groups
        // for the machine id.
        serverGroupCollection = imgr.EnumeratePoolGroupOfMachine(machineId);
        return serverGroupCollection;
    }

    /// <summary>
    /// ServerDefinitionの削除
    /// </summary>
    private void DeleteSelectedServer()
    {
        Guid serverId = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Deletes the server definition whose id is in Request["id"].
        imgr.DeleteServerDefinition(serverId);
    }

    /// <summary>
    /// リソース情報テーブルを初期化
    /// </summary>
    /// <param name="baseResource"></param>
    /// <returns></returns>
    private WebConsole.Serialize.TALTANORObjectTableView InitOperatingInfoTable(Hashtable baseResource)
    {
        // The model keeps the page so that row labels can be read from the page's global
        // resources; the Hashtable is set on the model and the model on the returned view.
        OperatingInfoTableModel baseResourceTableModel = new OperatingInfoTableModel(this);
        baseResourceTableModel.SetObject(baseResource);
        WebConsole.Serialize.TALTANORObjectTableView baseResourceTable = new WebConsole.Serialize.TALTANORObjectTableView();
        baseResourceTable.tableModel = baseResourceTableModel;

        return baseResourceTable;
    }

    /// <summary>
    /// 起動
    /// </summary>
    private void ActionBoot()
    {
        // Re-resolves the machine from Request["id"]; Page_Load calls this only after its own
        // lookup found one, and the id is wrapped in an array because the manager takes a list of
        // machines.
        Machine machine = this.GetSelectedMachine();
        List<Guid> machinelist = new List<Guid>();
        machinelist.Add(machine.Identifier);
        IMachineManager imgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        imgr.StartupMachine(machinelist.ToArray());
    }

    /// <summary>
    /// シャットダウン
    /// </summary>
    private void ActionShutdown()
    {
        // Same single-id array pattern as ActionBoot, sent to ShutdownMachine.
        Machine machine = this.GetSelectedMachine();
        List<Guid> machinelist = new List<Guid>();
        machinelist.Add(machine.Identifier);
        IMachineManager imgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        imgr.ShutdownMachine(machinelist.ToArray());
    }

    /// <summary>
    ///リブート
    /// </summary>
    private void ActionReboot()
    {
        // Same single-id array pattern as ActionBoot, sent to RebootMachine.
        Machine machine = this.GetSelectedMachine();
        List<Guid> machinelist = new List<Guid>();
        machinelist.Add(machine.Identifier);
        IMachineManager imgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        imgr.RebootMachine(machinelist.ToArray());
    }

    /// <summary>
    ///サスペンド
    /// </summary>
    private void ActionSuspend()
    {
        // Same single-id array pattern as ActionBoot, sent to SuspendMachine.
        Machine machine = this.GetSelectedMachine();
        List<Guid> machinelist = new List<Guid>();
        machinelist.Add(machine.Identifier);
        IMachineManager imgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        imgr.SuspendMachine(machinelist.ToArray());
    }

    /// <summary>
    /// メンテナンスモードの設定
    /// </summary>
    /// <param name="status"></param>
    private void ActionMaintenance(MaintenanceStatus status)
    {
        // Sets the given maintenance status for the one machine referenced by the definition in
        // Request["id"]; the On/Off choice is made by the caller from the Self bit.
        List<Guid> machinelist = new List<Guid>();
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        Machine machine = imgr.GetMachineOfServerDefinition(id);
        machinelist.Add(machine.Identifier);
        imgr.SetMaintenanceMode(machinelist.ToArray(), status);
    }

	/// <summary>
    /// エラーリセット
    /// </summary>
    private void ActionErrorReset()
    {
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Machine machine = GetSelectedMachine();
        List<Guid> machinelist = new List<Guid>();
        // A missing machine skips the reset, so no manager call happens.
        if (machine != null)
        {
            machinelist.Add(machine.Identifier);
            imgr.ResetHardwareStatus(machinelist.ToArray());
        }
    }

	/// <summary>
    /// ジョブリセット
    /// 
    /// </summary>
    private void ActionJobReset()
    {
        IGroupManager imgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Machine machine = GetSelectedMachine();
        List<Guid> machinelist = new List<Guid>();
        // A missing machine skips the execute status reset.
        if (machine != null)
        {
            machinelist.Add(machine.Identifier);
            imgr.ResetExecuteStatus(machinelist.ToArray());
        }
    }

	/// <summary>
    /// 配布
    /// </summary>
    private void RedistributeMachineSumit()
    {
        #region ---- local variable -----
        // The comparison is case-sensitive, so only the exact text "true" gives true; "True" gives
        // false.
        bool option = Request["option"].Equals("true") ? true : false;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // This action reads the definition id from "selected", not "id", and distributes to the
        // machine that definition references.
        Guid id = TALTANORUtility.StringToGuid(Request["selected"]);
        Machine machine =  groupManager.GetMachineOfServerDefinition(id);
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        scenarioManager.DistributeSoftwareToMachine(machine.Identifier, option); 
        #endregion
    }

    /// <summary>
    /// Turns the Hashtable from GetOperatingInfoTable into label/value rows, keeping each row even
    /// when its source object is missing by showing an empty value cell.
    /// </summary>
    private class OperatingInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Page used only to read global resource strings for labels.
        /// </summary>
        private TALTANORPage page;

        public OperatingInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // A non-Hashtable input yields null rather than an empty row array.
            if (!(obj is Hashtable))
            {
                return null;
            }
            Hashtable baseResource = obj as Hashtable;
            // The as-casts give null for missing keys, which is how absent host or machine data
            // reaches the null checks below.
            Machine machine = baseResource["Machine"] as Machine;
            string fullMachinePath = baseResource["FullMachinePath"] as string;
            ServerGroup serverGroup = baseResource["Model"] as ServerGroup;
            MachineAccessHistoryDetail machineAccessHistory = baseResource["MachineHistoryDetail"] as MachineAccessHistoryDetail;
 
            TALTANORTableRow resource = new TALTANORTableRow(1);
            TALTANORTableCell resourceName = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Resource"));
            resourceName.width = "50%";
            TALTANORTableCell resourceValue = null;
            // A non-empty path is only stored together with a machine, so machine is non-null in
            // this branch; the machine id is passed twice to build the perspective link.
            if (!string.IsNullOrEmpty(fullMachinePath))
            {
                resourceValue = TALTANORTableCell.CreateLinkCell(fullMachinePath, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier));
            }
            else
            {
                resourceValue = TALTANORTableCell.CreateLinkCell("", "");
            }
            resourceValue.width = "50%";
            resource.cells = new TALTANORTableCell[] { resourceName, resourceValue };

            TALTANORTableRow maintenanceStatus = new TALTANORTableRow(1);
            TALTANORTableCell maintenanceStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SummaryStatus);
            TALTANORTableCell maintenanceStatusValue = null;
            // Each status value is an image-text cell given the status text, the image, and the
            // status text again; a missing machine gives an empty text cell.
            if (machine != null)
            {
                maintenanceStatusValue = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetStringMachineSummaryStatus(machine),
                    MachineUtility.GetStringMachineSummaryStatusImg(machine), MachineUtility.GetStringMachineSummaryStatus(machine));
            }
            else
            {
                maintenanceStatusValue = TALTANORTableCell.CreateTextCell("");
            }

            maintenanceStatus.cells = new TALTANORTableCell[] { maintenanceStatusName, maintenanceStatusValue };


            TALTANORTableRow executeStatus = new TALTANORTableRow(1);
            TALTANORTableCell executeStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ExecuteStatus);
            TALTANORTableCell executeStatusValue = null;
            if (machine != null)
            {
                executeStatusValue = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus),
                    MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
            }
            else
            {
                executeStatusValue = TALTANORTableCell.CreateTextCell("");
            }
            executeStatus.cells = new TALTANORTableCell[] { executeStatusName, executeStatusValue };

            TALTANORTableRow runningStatus = new TALTANORTableRow(1);
            TALTANORTableCell runningStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_RunningStatus);
            TALTANORTableCell runningStatusValue = null;
            if (machine != null)
            {
                runningStatusValue = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus),
                    MachineUtility.GetRunningStatusOfMachineImg(machine), MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus));
            }
            else
            {
                runningStatusValue = TALTANORTableCell.CreateTextCell("");
            }
            runningStatus.cells = new TALTANORTableCell[] { runningStatusName, runningStatusValue };

            TALTANORTableRow powerStatusRow = new TALTANORTableRow(1);
            List<TALTANORTableCell> powerStatusValue = new List<TALTANORTableCell>();
            // MachineUtility builds the whole power row, label included, from an empty list plus
            // the machine and access history, which may be null.
            powerStatusRow.cells = MachineUtility.CreatePowerStatusCellList(powerStatusValue, machine, machineAccessHistory).ToArray();

            TALTANORTableRow hardwareStatus = new TALTANORTableRow(1);
            TALTANORTableCell hardwareStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus);
            TALTANORTableCell hardwareStatusValue = new TALTANORTableCell();
            if (machine != null)
            {
                TALTANORTableCell uiImage = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus),
                    MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                // The detail link calls the client function openStatusDetailPage with the id in
                // "N" format, e.g. 32 hex digits without hyphens.
                string detaiLink = "javascript:openStatusDetailPage('" + machine.Identifier.ToString("N") + "')";
                TALTANORTableCell uiAction = TALTANORTableCell.CreateLinkCell(Resources.Messages.Symbol_LeftParentheses + Resources.Messages.Link_StatusDetail + Resources.Messages.Symbol_RightParentheses, detaiLink);
                // When the Reserved4 bit of ManagedSubStatus is set, the link gets the
                // "hardWareStatusColor" CSS class.
                if ((machine.ManagedSubStatus & (ManagedSubStatus.Reserved4)) == (ManagedSubStatus.Reserved4))
                {
                    uiAction.css = "hardWareStatusColor";
                }
                
                // A "container" cell holds three sub cells: the status image-text, a text cell of
                // spaces that separates them, and the detail link.
                hardwareStatusValue.type = "container";
                TALTANORTableCell uiAction2 = TALTANORTableCell.CreateTextCell("     ");
                hardwareStatusValue.cells = new TALTANORTableCell[] { uiImage, uiAction2, uiAction };
            }
            else
            {
                hardwareStatusValue = TALTANORTableCell.CreateTextCell("");
            }
            hardwareStatus.cells = new TALTANORTableCell[] { hardwareStatusName, hardwareStatusValue };

            TALTANORTableRow eventPolicyStatus = new TALTANORTableRow(1);
            TALTANORTableCell eventPolicyStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PolicyStatus);
            TALTANORTableCell eventPolicyStatusValue = null;
            if (machine != null)
            {
                eventPolicyStatusValue = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus),
                    MachineUtility.GetEventPolicyStatusOfMachineImg(machine), MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus));
            }
            else
            {
                eventPolicyStatusValue = TALTANORTableCell.CreateTextCell("");
            }
            eventPolicyStatus.cells = new TALTANORTableCell[] { eventPolicyStatusName, eventPolicyStatusValue };

            TALTANORTableRow st = new TALTANORTableRow(1);
            TALTANORTableCell osStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OSStatus);
            TALTANORTableCell osStatusValue = null;
            if (machine != null)
            {
                // Uses the ForDetail image variant, which takes the OS status value instead of the
                // machine.
                osStatusValue = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus),
                    MachineUtility.GetOperatingSystemStatusOfMachineImgForDetail(machine.OperatingSystemStatus), MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus));
            }
            else
            {
                osStatusValue = TALTANORTableCell.CreateTextCell("");
            }
            st.cells = new TALTANORTableCell[] { osStatusName, osStatusValue };

            TALTANORTableRow status = new TALTANORTableRow(1);
            TALTANORTableCell MaintenanceStatusName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MaintenanceStatus);
            TALTANORTableCell MaintenanceStatusValue = null;
            if (machine != null)
            {
                MaintenanceStatusValue = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner),
                    MachineUtility.GetMaintenanceStatusOfMachineImg(machine), MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner));
            }
            else
            {
                MaintenanceStatusValue = TALTANORTableCell.CreateTextCell("");
            }
            status.cells = new TALTANORTableCell[] { MaintenanceStatusName, MaintenanceStatusValue };

            TALTANORTableRow model = new TALTANORTableRow(1);
            TALTANORTableCell modelName = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "OperatingInfoTable_Model"));
            TALTANORTableCell modelValue = null;
            // Model row shows the running group's name, empty when no host was found.
            if (serverGroup != null)
            {
                modelValue = TALTANORTableCell.CreateTextCell(serverGroup.Name);
            }
            else
            {
                modelValue = TALTANORTableCell.CreateTextCell("");
            }
            model.cells = new TALTANORTableCell[] { modelName, modelValue };

            TALTANORTableRow startTime = new TALTANORTableRow(1);
            TALTANORTableCell startTimeName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Virtual_StartTime);
            TALTANORTableCell startTimeValue = null;
            // Shown only while the machine is powered on and a PowerOn time is recorded; any
            // missing link in the history chain gives an empty cell.
            if (machine != null && machine.PowerStatus == PowerStatus.On && machineAccessHistory != null && machineAccessHistory.MachineAccessHistory != null
                && machineAccessHistory.MachineAccessHistory.PowerOn != null)
            {

                // Elapsed ticks since PowerOn against DateTime.UtcNow, divided by 600,000,000
                // ticks per minute (100 ns each); e.g. 90.7 minutes is 54,420,000,000 ticks, which
                // truncates to 90.
                startTimeValue = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTimeFromMinute(
                    (DateTime.UtcNow.Ticks - ((DateTime)machineAccessHistory.MachineAccessHistory.PowerOn).Ticks) / 600000000L));
            }
            else
            {
                startTimeValue = TALTANORTableCell.CreateTextCell("");
            }
            startTime.cells = new TALTANORTableCell[] { startTimeName, startTimeValue };

            TALTANORTableRow cumulativeTime = new TALTANORTableRow(1);
            TALTANORTableCell cumulativeTimeName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Vitrual_StartCumulativeOnTime);
            TALTANORTableCell cumulativeTimeValue = null;
            if (machineAccessHistory != null && machineAccessHistory.MachineAccessHistory != null)
            {
                // Total on time is stored as minutes; e.g. 1500 becomes a TimeSpan of 1 day 1 hour
                // before GetBootTime formats it.
                cumulativeTimeValue = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes((double)machineAccessHistory.MachineAccessHistory.TotalPowerOnMinutes)));
            }
            else
            {
                cumulativeTimeValue = TALTANORTableCell.CreateTextCell("");
            }
            cumulativeTime.cells = new TALTANORTableCell[] { cumulativeTimeName, cumulativeTimeValue };

            // Deploy history is fetched only when a machine exists; without one the creation date
            // cell is empty.
            DeployHistory deployHistory = null;
            if(machine != null)
            {
                deployHistory = MachineUtility.GetTemplateDeployHistoryByMachineId(machine.Identifier);
            }

			#region Creation date
            TALTANORTableRow createDateRow = new TALTANORTableRow(1);
            TALTANORTableCell createDateName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CreateDate);
            TALTANORTableCell createDateValue = null;
            if (deployHistory != null)
            {
                createDateValue = TALTANORTableCell.CreateDateTimeCell(deployHistory.DeployDate);
            }
            else
            {
                createDateValue = TALTANORTableCell.CreateTextCell("");
            }
            createDateRow.cells = new TALTANORTableCell[] { createDateName, createDateValue };
            #endregion

            TALTANORTableRow lastReconstructRow = new TALTANORTableRow(1);
            TALTANORTableCell lastReconstructName = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LastReconstructTime);
            TALTANORTableCell lastReconstructValue = null;
            if (machineAccessHistory != null && machineAccessHistory.MachineAccessHistory != null)
            {
                // Last reconstruct time comes from the history's RevisionStart.
                lastReconstructValue = TALTANORTableCell.CreateDateTimeCell(machineAccessHistory.MachineAccessHistory.RevisionStart);
            }
            else
            {
                lastReconstructValue = TALTANORTableCell.CreateTextCell("");
            }
            lastReconstructRow.cells = new TALTANORTableCell[] { lastReconstructName, lastReconstructValue };

            // Output order differs from build order: resource, summary status, optional hint,
            // power, running, OS, hardware, execute, event policy, maintenance, model, start time,
            // cumulative time, creation date, then last reconstruct.
            List<TALTANORTableRow> returnValue = new List<TALTANORTableRow>();
            returnValue.Add(resource);
            returnValue.Add(maintenanceStatus);

            // The maintenance owner hint row is inserted only when the VM bit of MaintenanceOwner
            // is set.
            if (machine != null && ((machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM))
            {
                returnValue.Add(MachineUtility.CreateMaintenanceOwnerHintRow());
            }

            returnValue.Add(powerStatusRow);  
            returnValue.Add(runningStatus);
            returnValue.Add(st);
            returnValue.Add(hardwareStatus);
			returnValue.Add(executeStatus);

            returnValue.Add(eventPolicyStatus);
            returnValue.Add(status);
            returnValue.Add(model);
            returnValue.Add(startTime);
            returnValue.Add(cumulativeTime);
            returnValue.Add(createDateRow);
            // The key is checked first because it is missing when host or machine was absent; in
            // that case, or when the value is true, the last reconstruct row is left out.
            if (baseResource.ContainsKey("isOnlyOne") && !(bool)baseResource["isOnlyOne"])
            {
                returnValue.Add(lastReconstructRow);
            }

            return returnValue.ToArray();
        }
    }
    #endregion
}
