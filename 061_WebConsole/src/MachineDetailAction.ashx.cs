/*
 * Serves one request for a single machine's detail screen and answers with a JSON object.
 * Page_Load reads "action" and "id" from the request and fills one Hashtable. "show" builds the
 * whole detail payload from the nested table models, several actions pass the machine to a manager
 * call, and the rest return small lookups. After the switch the raw id is added under "Id" and the
 * table is serialized and written to the response. The one exception is "changemode", which writes
 * its own JSON and returns early. The nested models turn a Machine, a Hashtable or an object array
 * into table rows or cells for the client to render.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Reflection;
using WebConsole.Web.Util;
using log4net;
using WebConsole.Business;
using ZenvoNor.Model;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

/// <summary>
/// 物理稼働情報(Resource)サイトのマシン詳細情報の操作を司どるハンドラ
/// 各機能ごとに情報を取得し、JSON形式で返します。
/// </summary>
public class Resource_Machine_Action_MachineDetailAction : TALTANORPage, IRequiresSessionState
{
    /// <summary>
    /// ログ出力クラス
    /// </summary>
    private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name);

    /// <summary>
    /// HttpContextのProfile情報を取得する
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        // A direct cast, not "as", so if Context.Profile is not a DefaultProfile the getter throws
        // InvalidCastException instead of returning null.
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// HttpContextのApplicationInstance情報を取得する
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        // A direct cast like Profile above: an application instance that is not the generated
        // global_asax type makes this getter throw InvalidCastException.
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// ページロード時に発生します。
    /// 変数action値でswitch-case文を使って、それぞれ対応する処理を呼び出す。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The single response payload that every branch writes into. Hashtable.Add throws
        // ArgumentException on a duplicate key, so no key may be added twice on one path. This is
        // why the common "Id" entry at the end is skipped for "delete", which already added its
        // own "Id".
        Hashtable h = new Hashtable();
        // The raw id string is kept as well as the parsed Guid. It is echoed back as "Id", put
        // into node paths and relatedIds, and passed unchanged to RefreshMachine and
        // GetMachineNameByMachineIdTypeTaltanorApp.
        string machineIdentifierString = Request["id"];
        Guid machineIdentifier = TALTANORUtility.StringToGuid(machineIdentifierString);
        // Both managers are looked up before the switch, even for branches that use neither. The
        // "as" cast gives null if the returned object does not implement the interface.
        IMachineManager serverManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // An action that matches no case leaves the switch without adding anything. That response
        // then holds only the "Id" entry added after the switch.
        string action = Request["action"];
        switch (action)
        {
            // Builds the full detail screen in one response: node path, name, flags, four info
            // tables, machine type, the OOB table, the software and service tables with their
            // page-size selectors, and the event history table.
            case "show":
                h.Add("nodepath", InitNodepath(machineIdentifierString));
                // The Machine is fetched once here and shared by the base, status and operating
                // tables and by the type checks below, so they all describe the same snapshot.
                Machine machine = GetSelectMachine(machineIdentifier);
                h.Add("isRelatedMachine", MachineUtility.IsRelatedMachine(machineIdentifier));
                h.Add("machinename",machine.Name);
                // This is a bit test on the MaintenanceOwner flags, not an equality test. Owner =
                // Machine|VM gives true, owner = VM alone gives false. The "integratedtopology"
                // branch sets the same key from MaintenanceStatus instead.
                h.Add("isMaintenanceOn", (MaintenanceOwner.Machine == (machine.MaintenanceOwner & MaintenanceOwner.Machine)));
                bool isHistoryDetailNull = false;
                // GetMachineAccessHistoryDetail also reports a flag through isHistoryDetailNull.
                // That flag goes to InitOperatingInfoTable as its isOnlyOne argument, where true
                // drops the last-reconstruct-time row.
                MachineAccessHistoryDetail machineHistoryDetail = MachineUtility.GetMachineAccessHistoryDetail(machineIdentifier, out isHistoryDetailNull);
                h.Add("baseInformationTable", InitBaseInfoTable(machine));
                h.Add("statusInformationTable", InitStatusInfoTable(machine, machineHistoryDetail));
                // OperatingResourceInit bundles several lookups into a Hashtable.
                // OperatingInfoTableModel reads that Hashtable back by key, so the key strings in
                // both places must match exactly.
                h.Add("operatingInformationTable", InitOperatingInfoTable(OperatingResourceInit(machineIdentifier, machineHistoryDetail), isHistoryDetailNull, machine.PowerStatus));
                h.Add("hardwareInformationTable", InitHardwareInfoTable(MachineUtility.GetHardwareOfMachine(machineIdentifier)));
                // The checks run in a fixed order: the virtual-machine test first, then the
                // VM-server test, then the fallback "General". A machine that passes both tests is
                // reported as "VM". The "integratedtopology" branch uses the same order.
                if (MachineUtility.IsVirtualMachine(machine))
                {
                    h.Add("machineType", "VM");
                }
                else if (MachineUtility.IsVMSerevr(machine))
                {
                    h.Add("machineType", "VMServer");
                }
                else
                {
                    h.Add("machineType", "General");
                }
                h.Add("OOBManagementInformationTable", InitOOBManagementInfoTable(machineIdentifier));
                // The configuration key passed here is the one InitSoftwareTableView uses to read
                // the current page size, so the selector and the table stay in step only while
                // both strings are equal.
                h.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", null, "Resource", "Machine.Software.PageSizes"));
                // InitSoftwareTableView adds its own keys ("softwaretable" and "collectiontime")
                // straight into h. That is why it receives the Hashtable instead of returning a
                // value.
                InitSoftwareTableView(machine, h);
                h.Add("servicepagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("servicepagesizescombobox", null, "Resource", "Machine.MachineDetail.ServiceListTable.PageSizes"));
                // InitServiceListTableView adds the "servicetable" key to h. The "saveservice"
                // action calls it again, so both responses share the same key.
                InitServiceListTableView(h, machineIdentifier);
                //EventHistoryTable
                {
                    // The related-id fragment has the form parentId:'<raw id>'. For example, an id
                    // of "abc" gives parentId:'abc'. It is built from the raw request string, not
                    // from the parsed Guid.
                    string relatedIds = "parentId:'" + machineIdentifierString + "'";
                    h.Add("eventhistorytable", WebConsole.Web.Util.StorageUtility.InitEventHistoryListTable(machineIdentifier, ElementType.Machine, "machineDetail", relatedIds));
                    // The selector control is created with the id "eventhistorypagesizescombobox",
                    // but it is stored in the payload under "eventlistpagesizecombobox". A client
                    // must use the payload key to find it.
                    h.Add("eventlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("eventhistorypagesizescombobox", null, "Resource", "EventHistoryListTable.PageSizes"));
                }
                break;
            // Each power or hardware operation wraps the one machine id in a one-element array,
            // because the manager methods take arrays. These branches add nothing to h, so the
            // client gets back only the "Id" entry.
            case "poweron":
                serverManager.StartupMachine(new Guid[] { machineIdentifier });
                break;
            case "restart":
                serverManager.RebootMachine(new Guid[] { machineIdentifier });
                break;
            case "suspend":
                serverManager.SuspendMachine(new Guid[] { machineIdentifier });
                break;
            case "poweroff":
                serverManager.ShutdownMachine(new Guid[] { machineIdentifier });
                break;
            // "dcon" and "dcoff" call PowerOnMachine and PowerOffMachine. "poweron" and "poweroff"
            // call StartupMachine and ShutdownMachine. The two pairs are separate manager
            // operations and are not aliases.
            case "dcon":
                serverManager.PowerOnMachine(new Guid[] { machineIdentifier });
                break;
            case "dcoff":
                serverManager.PowerOffMachine(new Guid[] { machineIdentifier });
                break;
            case "hwreset":
                serverManager.ResetMachine(new Guid[] { machineIdentifier });
                break;
            case "powerCycle":
                serverManager.PowerCycleMachine(new Guid[] { machineIdentifier });
                break;
            case "dump":
                serverManager.DumpMachine(new Guid[] { machineIdentifier });
                break;
            case "ledon":
                serverManager.LedTurnOnMachine(new Guid[] { machineIdentifier });
                break;
            case "ledoff":
                serverManager.LedTurnOffMachine(new Guid[] { machineIdentifier });
                break;
            case "acpiShutdown":
                serverManager.AcpiShutdownMachine(new Guid[] { machineIdentifier });
                break;
            case "delete":
                // For a delete, "Id" holds the parent tree node id, not the machine id. It is
                // looked up before the managed status changes. The check after the switch then
                // skips the usual "Id" entry, which would otherwise make Hashtable.Add throw on
                // the duplicate key.
                h.Add("Id", GetParentObjectId(machineIdentifier));
                UnanagerMachine(machineIdentifier);
                break;
            case "jobreset":
                // The two reset actions go to the group manager rather than the machine manager,
                // and like the power operations they add only the common "Id" entry.
                groupManager.ResetExecuteStatus(new Guid[] { machineIdentifier });
                break;
            case "errorreset":
                groupManager.ResetHardwareStatus(new Guid[] { machineIdentifier });
                break;
            case "maintenance":
                // The request to turn maintenance on is checked against the machine's current
                // state first. If the check fails, the exception leaves Page_Load before any
                // Response.Write, so this handler writes no JSON.
                if (MachineUtility.ValidateSelectedMachineStatus(new Guid[] { machineIdentifier }, "on"))
                {
                    groupManager.SetMaintenanceMode(new Guid[] { machineIdentifier }, MaintenanceStatus.On);
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_SameMode);
                }
                break;
            case "ignore":
                // This mirrors "maintenance" with the "off" check and MaintenanceStatus.Off. A
                // machine that fails the check raises the same same-mode error message.
                if (MachineUtility.ValidateSelectedMachineStatus(new Guid[] { machineIdentifier }, "off"))
                {
                    groupManager.SetMaintenanceMode(new Guid[] { machineIdentifier }, MaintenanceStatus.Off);
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_SameMode);
                }
                break;
            case "changemode":
                // Writing to Session works because the class implements IRequiresSessionState. The
                // branch serializes h itself and returns early, so its response holds only "mode"
                // and never "Id".
                Session["mode"] = Request["mode"];
                h.Add("mode", Request["mode"]);
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(h));
                return;
            case "refreshMachine":
                // Unlike most actions, this passes the raw id string rather than the parsed Guid.
                // It also uses the fixed basic collect target set and the default priority.
                MachineUtility.RefreshMachine(Request["id"], CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);
                break;
            case "getTaltanorAppMachineName":
                // The id string is passed as a one-element array. It is echoed as "Sscid" and,
                // after the switch, again as "Id", together with the caller's "actionType".
                h.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(new string[] { Request["id"] }));
                h.Add("Sscid", Request["id"]);
                h.Add("actionType", Request["actionType"]);
                break;
            case "saveservice":
                // Builds the updated service setting from request fields. Name, display name and
                // startup type are set only when their field is non-empty, so an empty field keeps
                // the OsServiceSetting default for that property.
                OsServiceSetting osServiceSetting = new OsServiceSetting();
                osServiceSetting.MachineId = machineIdentifier;
                osServiceSetting.Identifier = TALTANORUtility.StringToGuid(Request["serviceid"]);
                if (!String.IsNullOrEmpty(Request["servicename"]))
                {
                    osServiceSetting.DisplayName = Request["servicename"];
                }
                if (!String.IsNullOrEmpty(Request["servicetruename"]))
                {
                    osServiceSetting.Name = Request["servicetruename"];
                }
                if (!String.IsNullOrEmpty(Request["startuptype"]))
                {
                    // The request carries the localized startup-type text shown in the service
                    // table, not an enum name. GetServiceStartupTypeToEnum turns it back into the
                    // enum.
                    osServiceSetting.StartupType = GetServiceStartupTypeToEnum(Request["startuptype"]);
                }
                // Only the exact lowercase string "true" turns waiting on. "True", "1" or a
                // missing field all give false. The service table writes "true" or "false" into
                // this column's displayValue, which matches this test.
                if (!String.IsNullOrEmpty(Request["waitforstartup"]) && Request["waitforstartup"] == "true")
                {
                    osServiceSetting.WaitForStartup = true;
                }
                else
                {
                    osServiceSetting.WaitForStartup = false;
                }
                serverManager.UpdateOsServiceSetting(osServiceSetting);
                // The service table is rebuilt after the update, so the response carries the list
                // as stored after the change.
                InitServiceListTableView(h, machineIdentifier);
                break;
            case "eventinfo":
                // This branch reads its machine from the "machineid" field, not from "id". Any
                // statustype other than exactly "HardwareStatus", including a missing one, selects
                // JobExecutionAbort. The status table's openCauseEvent links pass 'HardwareStatus'
                // or 'ExecuteStatus' as their second argument.
                Guid outtopId = TALTANORUtility.StringToGuid(Request["machineid"]);
                StatusType statusType = StatusType.None;
                if (Request["statustype"] == "HardwareStatus")
                {
                    statusType = StatusType.HardwareStatus;
                }
                else
                {
                    statusType = StatusType.JobExecutionAbort;
                }
                h.Add("eventinfotable", MachineUtility.InitEventInfoTable(outtopId, statusType));
                break;
            //for integrated topology
            case "integratedtopology":
                // The header fields (node path, related flag, maintenance flag) are added only
                // when the request comes from the topology view. Here the maintenance flag
                // compares MaintenanceStatus with On instead of testing the MaintenanceOwner bit.
                if (Request["from"] == "topology")
                {
                    h.Add("nodepath", InitNodepath(machineIdentifierString));
                    Machine topmachine = GetSelectMachine(machineIdentifier);
                    h.Add("isRelatedMachine", MachineUtility.IsRelatedMachine(machineIdentifier));
                    h.Add("isMaintenanceOn", (MaintenanceStatus.On == topmachine.MaintenanceStatus));
                }
                // The machine is queried again here, so a "from=topology" request calls
                // QueryMachine twice. The type checks then pick the topology node type in the same
                // VM, then VMServer, then PhysicalMachine order as "show".
                Machine taltanorIntegratedTopMachine = GetSelectMachine(machineIdentifier);
                if (MachineUtility.IsVirtualMachine(taltanorIntegratedTopMachine))
                {
                    h.Add("machineType", "VM");
                    h.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(machineIdentifier, IntegratedTopologyNodeType.VirtualMachine));
                }
                else if (MachineUtility.IsVMSerevr(taltanorIntegratedTopMachine))
                {
                    h.Add("machineType", "VMServer");
                    h.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(machineIdentifier, IntegratedTopologyNodeType.VirtualMachineServer));
                }
                else
                {
                    h.Add("machineType", "General");
                    h.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(machineIdentifier, IntegratedTopologyNodeType.PhysicalMachine));
                }
                break;
        }
        // Every non-delete path that reaches this point, including unknown actions, echoes the raw
        // id string under "Id".
        if(!"delete".Equals(Request["action"]))
        {
          h.Add("Id", machineIdentifierString);
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(h));
    }

    /// <summary>
    /// 管理解除を実施する
    /// </summary>
    /// <param name="machineIdentifier"></param>
    private void UnanagerMachine(Guid machineIdentifier)
    {
        IMachineManager serverManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // Unmanaging sets the managed status to Discovered and passes Guid.Empty as the second
        // argument. The machine id goes in as a one-element array, like the other manager calls.
        serverManager.ChangeMachinesManagedStatus(new Guid[]{machineIdentifier}, Guid.Empty, ManagedStatus.Discovered);
    }

    /// <summary>
    /// Gathers everything OperatingInfoTableModel needs into one Hashtable: machine detail, server
    /// definition, access history, template deploy history, the active group path, the pool groups
    /// and the virtual path. Every key is always added, even when its value is empty or null.
    /// </summary>
    private Hashtable OperatingResourceInit(Guid machineId, MachineAccessHistoryDetail machineHistoryDetail)
    {
        Hashtable res = new Hashtable();

        MachineDetail machineDetail = GetMachineDetailByMachineId(machineId);
        DeployHistory templateDeployHistory = MachineUtility.GetTemplateDeployHistoryByMachineId(machineId);

        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // The view paths are looked up by parsing Request["id"] again instead of using machineId.
        // In the "show" branch both give the same Guid. The dictionary supplies the group path and
        // the virtual path.
        Dictionary<ViewType, string> TargetPath = machineManager.GetMachineViewPath(TALTANORUtility.StringToGuid(Request["id"]));

        res.Add("MachineDetail", machineDetail);

        ServerDefinition serverDefinition = GetServerDefinitionOfMachine(machineId);
        res.Add("ServerDefinition", serverDefinition);

        res.Add("MachineHistoryDetail", machineHistoryDetail);
        res.Add("DeployHistory", templateDeployHistory);
        // The group path is non-empty only when three things hold: the machine is running, it has
        // a non-empty owner group, and a GroupView path exists. For example, a running machine
        // with an owner group but no GroupView entry still gets "", and so does any stopped
        // machine.
        if (machineDetail.Machine.RunningStatus == RunningStatus.On)
        {
            Guid OwnerGroupId = machineDetail.OwnerGroupId;
            if (!OwnerGroupId.Equals(Guid.Empty))
            {
                string ActiveGroupPath = "";
                if (TargetPath.ContainsKey(ViewType.GroupView))
                {
                    ActiveGroupPath = TargetPath[ViewType.GroupView];
                }
                res.Add("FullActiveServerGroupPath", ActiveGroupPath);
            }
            else
            {
                res.Add("FullActiveServerGroupPath", "");
            }
        }
        else
        {
            res.Add("FullActiveServerGroupPath", "");
        }

        ServerGroupCollection poolServerGroup = GetPoolGroupOfMachine(machineId);
        res.Add("PoolServerGroup", poolServerGroup);

        string virtualPath = string.Empty;
        // The virtual path is filled only for machines with the VMServer, VirtualMachine or
        // LostVirtualMachine flag set, and only if a VirtualView path exists.
        // OperatingInfoTableModel uses the same three-flag test to decide whether to show the row
        // at all.
        if ((machineDetail.Machine.Type & MachineType.VMServer) == MachineType.VMServer ||
           (machineDetail.Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine ||
           (machineDetail.Machine.Type & MachineType.LostVirtualMachine) == MachineType.LostVirtualMachine)
        {
            if (TargetPath.ContainsKey(ViewType.VirtualView))
            {
                virtualPath = TargetPath[ViewType.VirtualView];
            }
        }
        res.Add("virtualPath", virtualPath);
        return res; 
    }

    /// <summary>
    /// 管理対象取得
    /// </summary>
    /// <param name="machineId"></param>
    /// <returns></returns>
    private Machine GetSelectMachine(Guid machineId)
    {
        IMachineManager serverManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        Machine machine = serverManager.QueryMachine(machineId);
        return machine;
    }

    /// <summary>
    /// 管理対象詳細情報取得
    /// </summary>
    /// <param name="machineId"></param>
    /// <returns></returns>
    private MachineDetail GetMachineDetailByMachineId(Guid machineId)
    {
        IMachineManager serverManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        MachineDetail machineDetail = serverManager.GetMachineDetailByMachineId(machineId);
        return machineDetail;
    }
    
    /// <summary>
    ///  管理対象のサーバ構成情報を取得する
    /// </summary>
    /// <param name="machineId"></param>
    /// <returns></returns>
    private ServerDefinition GetServerDefinitionOfMachine(Guid machineId)
    {
        ServerDefinition serverDefinition = null;
        IMachineManager serverManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        serverDefinition = serverManager.GetServerDefinitionByMachineId(machineId);
        return serverDefinition;
    }
    /// <summary>
    /// 管理対象のグループプールを取得する
    /// </summary>
    /// <param name="machineId"></param>
    /// <returns></returns>
    private ServerGroupCollection GetPoolGroupOfMachine(Guid machineId)
    {
        ServerGroupCollection serverGroups = new ServerGroupCollection();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        serverGroups = groupManager.EnumeratePoolGroupOfMachine(machineId);
        return serverGroups;
    }

    /// <summary>
    /// Finds the tree node to select after a delete. It starts from the machine-root node id. The
    /// first group, in enumeration order, whose type is Rack or UserSetting replaces it, formatted
    /// with "N" (32 hex digits, no hyphens). A null or empty group list leaves the root id.
    /// </summary>
    private string GetParentObjectId(Guid machineId)
    {
        IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        PhysicalGroupCollection groups = physicalGroupManager.EnumerateResourceByMachineId(machineId);
        string topId = WebConsole.Perspective.Resource.TreeNodeIdUtility.GetNodeIdByType(WebConsole.Perspective.Resource.TreeNodeIdUtility.TreeNodeMachineRoot);
        if (groups != null && groups.Count > 0)
        {
            foreach (PhysicalGroup group in groups)
            {
                if (group.Type.Equals(PhysicalGroupType.Rack) || group.Type.Equals(PhysicalGroupType.UserSetting))
                {
                    topId = group.Identifier.ToString("N");
                    break;
                }
            }
        }
        return topId;
    }
    /// <summary>
    /// 基本情報を初期化する
    /// </summary>
    /// <param name="machine"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitBaseInfoTable(Machine machine)
    {
        // The model gets the page so it can read this page's local resource strings for the row
        // labels. SetObject hands the machine to ConvertToRows.
        BaseInfoTableModel model = new BaseInfoTableModel(this);
        model.SetObject(machine);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    /// <summary>
    /// ステータス情報を初期化する
    /// </summary>
    /// <param name="machine"></param>
    /// <param name="machineHistoryDetail"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitStatusInfoTable(Machine machine, MachineAccessHistoryDetail machineHistoryDetail)
    {
        StatusInfoTableModel model = new StatusInfoTableModel(this, machineHistoryDetail);
        model.SetObject(machine);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    /// <summary>
    /// ハードウェア情報を初期化する
    /// </summary>
    /// <param name="hardwareResource"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitHardwareInfoTable(Hashtable hardwareResource)
    {
        HardwareInfoTableModel model = new HardwareInfoTableModel(this);
        model.SetObject(hardwareResource);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    /// <summary>
    /// 稼働情報を初期化する
    /// </summary>
    /// <param name="operatingResource"></param>
    /// <param name="isOnlyOne"></param>
    /// <param name="powerStatus"></param>
    /// <returns></returns>
    private TALTANORObjectTableView InitOperatingInfoTable(Hashtable operatingResource,bool isOnlyOne,PowerStatus powerStatus)
    {
        // isOnlyOne is the access-history flag from Page_Load. powerStatus decides whether the
        // boot-time row shows a value.
        OperatingInfoTableModel model = new OperatingInfoTableModel(this, isOnlyOne, powerStatus);
        model.SetObject(operatingResource);
        return new TALTANORObjectTableView() { tableModel = model };
    }

    private TALTANORMenu InitNodepath(string targetObjectId)
    {
        return TALTANORUtility.GetNodepath(targetObjectId);
    }

    /// <summary>
    /// 管理対象のOOB管理情報テーブルを作成する
    /// </summary>
    /// <param name="machineIdentifier"></param>
    /// <returns></returns>
    private TALTANORTableView InitOOBManagementInfoTable(Guid machineIdentifier)
    {
        // Lists the machine's accounts for the OOB table. Objects are set only when at least one
        // account exists, so a machine without accounts yields a table model that has no rows.
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        MachineAccount[] machineAccountInfo = machineManager.EnumerateMachineAccountByParentId(machineIdentifier);

        OOBManagementInfoTableModel tableModel = new OOBManagementInfoTableModel((int)WebConsole.Perspective.ResourceManageBasicOperation.MachineAccountListTableColumnIndex.ColumnCount);
        if (machineAccountInfo.Length > 0)
        {
            tableModel.SetObjects(machineAccountInfo, GetMachineAccountRowIds(machineAccountInfo));
        }
        return new TALTANORTableView() { tableModel = tableModel };
    }

    /// <summary>
    /// Row ids line up with the accounts by index: rowIds[i] is the string form of account i's
    /// Identifier.
    /// </summary>
    private string[] GetMachineAccountRowIds(MachineAccount[] machineAccountInfo)
    {
        string[] rowIds = new string[machineAccountInfo.Length];
        for (int i = 0; i < machineAccountInfo.Length; i++)
        {
            rowIds[i] = TALTANORUtility.GuidToString(machineAccountInfo[i].Identifier);
        }
        return rowIds;
    }

    private void InitSoftwareTableView(Machine selectMachine, Hashtable serializerData)
    {
        // Passing null as the request value means the page size comes only from the
        // "Machine.Software.PageSizes" setting. The service table instead passes
        // Request["maxRow"].
        int gridPageSize = TALTANORUtility.GetCurrentPageSize(null, "Resource", "Machine.Software.PageSizes");
        TALTANORTableView softwareTableView = CreateSoftwareTableView(gridPageSize);
        serializerData.Add("softwaretable", softwareTableView);
        // "collectiontime" is the software collection time from the machine's access history, and
        // null when the machine has no access history.
        serializerData.Add("collectiontime", (selectMachine.AccessHistory == null) ? null : selectMachine.AccessHistory.CollectSoftware);
        // The built view is saved under "softwaretable", the same key used in the response
        // payload.
        TALTANORUtility.SaveDetailTableView(softwareTableView, "softwaretable");
    }

    private TALTANORTableView CreateSoftwareTableView(int maxRow)
    {
        // The machine is taken from Request["id"] again instead of from selectMachine. The rows
        // are then sorted on the Name column before the view is limited to maxRow rows.
        InstalledSoftware[] softwares = GetInstallSoftwares(TALTANORUtility.StringToGuid(Request["id"]));
        InstalledSoftwareTableModel tableModel = new InstalledSoftwareTableModel((int)WebConsole.Perspective.ResourceManageBasicOperation.SoftwareResourceListTableColumnIndex.SoftwareCount);
        tableModel.SetObjects(softwares, GetSoftwaresRowIds(softwares));
        tableModel.Sort((int)WebConsole.Perspective.ResourceManageBasicOperation.SoftwareResourceListTableColumnIndex.Name, true);
        return TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
    }

    /// <summary>
    /// Keeps only Application and Patch entries, so operating-system entries never appear in the
    /// software table. The operating table finds the OS with its own separate query.
    /// </summary>
    private InstalledSoftware[] GetInstallSoftwares(Guid machineId)
    {
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        InstalledSoftwareCollection installedSoftwares = scenarioManager.EnumerateInstalledSoftwareByMachineId(machineId);
        List<InstalledSoftware> installedSoftwareList = new List<InstalledSoftware>();
        foreach (InstalledSoftware installedSoftware in installedSoftwares)
        {
            if (installedSoftware.Type == SoftwareType.Application || installedSoftware.Type == SoftwareType.Patch)
            {
                installedSoftwareList.Add(installedSoftware);
            }
        }
        return installedSoftwareList.ToArray();
    }

    private string[] GetSoftwaresRowIds(InstalledSoftware[] installedSoftwares)
    {
        string[] rowIds = new string[installedSoftwares.Length];
        for (int i = 0; i < installedSoftwares.Length; i++)
        {
            rowIds[i] = TALTANORUtility.GuidToString(installedSoftwares[i].Identifier);
        }
        return rowIds;
    }

    /// <summary>
    /// The page size can come from the request's "maxRow" field, so a client paging the list can
    /// ask for a new size. The view is saved under "servicelisttable" but added to the payload as
    /// "servicetable".
    /// </summary>
    private void InitServiceListTableView(Hashtable serializerData, Guid machineId)
    {
        int servicelistPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Machine.MachineDetail.ServiceListTable.PageSizes");
        ServiceTableModel tableModel = new ServiceTableModel((int)WebConsole.Perspective.ResourceManageBasicOperation.ServiceListTableColumnIndex.ColumnCount, this);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        OsServiceSetting[] serviceSetting = machineManager.EnumerateOsServiceSettingByMachineId(machineId);
        tableModel.SetObjects(serviceSetting, GetServiceRowIds(serviceSetting));
        tableModel.Sort((int)WebConsole.Perspective.ResourceManageBasicOperation.ServiceListTableColumnIndex.Name, true);
        TALTANORTableView serviceTableView = TALTANORUtility.CreateTALTANORTableView(tableModel, servicelistPageSize);
        TALTANORUtility.SaveDetailTableView(serviceTableView, "servicelisttable");
        serializerData.Add("servicetable", serviceTableView);
    }

    private string[] GetServiceRowIds(OsServiceSetting[] serviceSetting)
    {
        string[] rowIds = new string[serviceSetting.Length];
        for (int i = 0; i < serviceSetting.Length; i++)
        {
            rowIds[i] = TALTANORUtility.GuidToString(serviceSetting[i].Identifier);
        }
        return rowIds;
    }

    /// <summary>
    /// Turns the localized startup-type text back into the enum by comparing it with the same local
    /// resources ServiceTableModel uses to display it. Text matching none of the Auto, DelayedAuto
    /// or Manual strings, such as the disabled label or text in another culture, returns Disabled.
    /// </summary>
    public ZenvoNor.ServiceStartupType GetServiceStartupTypeToEnum(string serviceStartupTypeString)
    {
        ZenvoNor.ServiceStartupType serviceStartupType = ZenvoNor.ServiceStartupType.Disabled;
        if (serviceStartupTypeString == (string)GetLocalResourceObject("Text_Auto"))
        {
            serviceStartupType = ZenvoNor.ServiceStartupType.Auto;
        }
        else if (serviceStartupTypeString == (string)GetLocalResourceObject("Text_DelayedAuto"))
        {
            serviceStartupType = ZenvoNor.ServiceStartupType.DelayedAuto;
        }
        else if (serviceStartupTypeString == (string)GetLocalResourceObject("Text_Manual"))
        {
            serviceStartupType = ZenvoNor.ServiceStartupType.Manual;
        }
        return serviceStartupType;
    }

    /// <summary>
    /// Builds the base-information table from a Machine. Every row is built from one shared cells
    /// list, so each label cell and its value cell must be added just before the matching
    /// CreateTALTANORTableRow call. Moving an Add changes which row a cell lands in.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page = null;

        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is ZenvoNor.Model.Machine)
            {
                ZenvoNor.Model.Machine source = obj as ZenvoNor.Model.Machine;

                List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

                TALTANORTableCell tableCell4 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
                // Only the first row's cells set widths (32% and 68%). Later rows carry no width
                // of their own.
                tableCell4.width = "32%";
                cells.Add(tableCell4);
                TALTANORTableCell tableCell5 = TALTANORTableCell.CreateTextCell(source.Name);
                tableCell5.width = "68%";
                cells.Add(tableCell5);
                TALTANORTableRow tableRow3 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow3);

                TALTANORTableCell tableCell6 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("GeneralTable_UUID"));
                cells.Add(tableCell6);
                // An empty Guid shows as an empty cell. Any other UUID shows in the default
                // hyphenated form, upper-cased, and is also used as the tooltip. For example,
                // 0a1b… becomes 0A1B….
                string uuidStr = source.Uuid != Guid.Empty ? source.Uuid.ToString().ToUpper() : "";
                TALTANORTableCell tableCell7 = TALTANORTableCell.CreateTextCell(uuidStr);
                tableCell7.title = uuidStr;
                cells.Add(tableCell7);
                TALTANORTableRow tableRow4 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow4);

                TALTANORTableCell tableCell8 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MACAddress);
                cells.Add(tableCell8);
                IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                TALTANORTableCell tableCell9 = TALTANORTableCell.CreateTextCell(machineManager.GetMachinePrimaryMacAddress(source.Identifier));
                cells.Add(tableCell9);
                TALTANORTableRow tableRow5 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow5);

                TALTANORTableCell tableCell10 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("GeneralTable_ModelName"));
                cells.Add(tableCell10);
                TALTANORTableCell tableCell11 = TALTANORTableCell.CreateTextCell(source.ProductName);
                cells.Add(tableCell11);
                TALTANORTableRow tableRow6 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow6);

                TALTANORTableCell tableCell20 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Type);
                cells.Add(tableCell20);
                TALTANORTableCell tableCell21 = TALTANORTableCell.CreateTextCell(MachineUtility.GetStringMachineType(source));
                cells.Add(tableCell21);
                TALTANORTableRow tableRow8 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow8);

                // The manufacturer row is left out when the VirtualMachine flag is set, so virtual
                // machines show one row fewer.
                if ((source.Type & ZenvoNor.MachineType.VirtualMachine) != ZenvoNor.MachineType.VirtualMachine)
                {
                    TALTANORTableCell tableCell16 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManufacturerId);
                    cells.Add(tableCell16);
                    MachineSettings machineSettings = machineManager.GetMachineSettingsByMachineId(source.Identifier);
                    TALTANORTableCell tableCell17 = TALTANORTableCell.CreateTextCell(MachineUtility.GetStringManufacturerId(machineSettings));
                    cells.Add(tableCell17);
                    TALTANORTableRow tableRow7 = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(tableRow7);
                }

                TALTANORTableCell physicalorLogicalMachineNameCell = null;
                TALTANORTableCell physicalorLogicalMachineNameTableCell = null;
                Machine relatedMachine = null;
                // A logical machine always gets the physical-machine row: a link when a physical
                // machine is found, otherwise an empty cell. A unitary physical machine gets the
                // logical-machine row only when a logical machine exists. The row is added only
                // when both cells were set.
                if ((source.MachineSubType & MachineSubType.LogicalMachine) == MachineSubType.LogicalMachine)//--論理マシン
                {
                    physicalorLogicalMachineNameCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Physical_Machine_Name);
                    relatedMachine = machineManager.GetPhysicalMachine(source.Identifier);
                    if (relatedMachine != null)
                    {
                        physicalorLogicalMachineNameTableCell = TALTANORTableCell.CreateLinkCell(relatedMachine.Name, TALTANORUtility.GetActionSelectedUrl(TALTANORUtility.GuidToString(relatedMachine.Identifier)));
                    }
                    else 
                    {
                        physicalorLogicalMachineNameTableCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                }
                else if ((source.Type & MachineType.Unitary) == MachineType.Unitary)//--物理マシン
                {
                    relatedMachine = machineManager.GetLogicalMachine(source.Identifier);
                    if (relatedMachine != null)
                    {
                        physicalorLogicalMachineNameCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Logical_Machine_Name);
                        physicalorLogicalMachineNameTableCell = TALTANORTableCell.CreateLinkCell(relatedMachine.Name, TALTANORUtility.GetActionSelectedUrl(TALTANORUtility.GuidToString(relatedMachine.Identifier)));
                    }
                }
                if (physicalorLogicalMachineNameCell != null && physicalorLogicalMachineNameTableCell != null)
                {
                    cells.Add(physicalorLogicalMachineNameCell);
                    cells.Add(physicalorLogicalMachineNameTableCell);
                    TALTANORTableRow tableRow12 = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(tableRow12);
                }
                TALTANORTableCell tableCell22 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Config_File_Path);
                cells.Add(tableCell22);
                TALTANORTableCell tableCell23 = TALTANORTableCell.CreateTextCell(source.Path);
                cells.Add(tableCell23);
                TALTANORTableRow tableRow9 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow9);

                TALTANORTableCell tableCell12 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SlotNumber);
                cells.Add(tableCell12);
                int machineNumber = source.Number;
                TALTANORTableCell tableCell13 = TALTANORTableCell.CreateTextCell(machineNumber.ToString());
                cells.Add(tableCell13);
                TALTANORTableRow tableRow9456 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow9456);

                TALTANORTableCell tableCell18 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("GeneralTable_Tag"));
                cells.Add(tableCell18);
                string machineTag = machineManager.GetTagByMachineId(source.Identifier);
                TALTANORTableCell tableCell19 = TALTANORTableCell.CreateTextCell(machineTag);
                cells.Add(tableCell19);
                TALTANORTableRow tableRow18 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow18);

                TALTANORTableCell tableCell14 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("GeneralTable_Location"));
                cells.Add(tableCell14);
                TALTANORTableCell tableCell15 = TALTANORTableCell.CreateTextCell(source.Location);
                cells.Add(tableCell15);
                TALTANORTableRow tableRow10 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow10);

                // This row and the deploy-path row are built with CreatTextRow from a label and a
                // value. They bypass the shared cells list.
                TALTANORTableRow tableRowUnitname = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_UnitName, source.UnitName);
                rows.Add(tableRowUnitname);

                string location = "";
                // The deploy path comes from the "DPM_GroupLocation" extended parameter and is
                // empty when that key is absent.
                if (source.ExtendedParameters.ContainsKey("DPM_GroupLocation"))
                {
                    location = source.ExtendedParameters["DPM_GroupLocation"];
                }
                TALTANORTableRow tableRowDeploy = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DPMPath, location);
                rows.Add(tableRowDeploy);

                TALTANORTableCell tableCell24 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Description);
                cells.Add(tableCell24);
                TALTANORTableCell tableCell25 = TALTANORTableCell.CreateTextCell(source.Description);
                cells.Add(tableCell25);
                TALTANORTableRow tableRow11 = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(tableRow11);

                // 空行を挿入する
                int blankRowCount = 9 - rows.Count;
                // Pads the table up to nine rows with blank two-cell rows. blankRowCount is 9
                // minus the rows already built. When nine or more rows exist the count is zero or
                // negative and no blank row is added.
                for (int n = 0; n < blankRowCount; n++)
                {
                    TALTANORTableCell tableCell40 = TALTANORTableCell.CreateTextCell(" ");
                    cells.Add(tableCell40);
                    TALTANORTableCell tableCell41 = TALTANORTableCell.CreateTextCell(" ");
                    cells.Add(tableCell41);
                    TALTANORTableRow blankTableRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(blankTableRow);
                }

                return rows.ToArray();
            }
            // Any object that is not a Machine yields null instead of rows.
            return null;
        }
    }

    /// <summary>
    /// Builds the status table for one Machine. The access-history detail is stored so the shared
    /// power-status helper can use it.
    /// </summary>
    private class StatusInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page = null;

        private MachineAccessHistoryDetail machineHistoryDetail;

        public StatusInfoTableModel(TALTANORPage page, MachineAccessHistoryDetail machineHistoryDetail)
        {
            this.page = page;
            this.machineHistoryDetail = machineHistoryDetail;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is Machine)
            {
                Machine machine = obj as Machine;

                // Rows are built here in one order and returned later in another. For example, the
                // managed-status row is built first but placed near the end of the result.
                List<TALTANORTableCell> tableCells = new List<TALTANORTableCell>();

                // 管理状態
                TALTANORTableCell tableCell1 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus);
                tableCell1.width = "50%";
                tableCells.Add(tableCell1);
                TALTANORTableCell tableCell2 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetManagedStatusOfMachine(machine.ManagedStatus, machine.ManagedSubStatus), MachineUtility.GetManagedStatusOfMachineImg(machine), MachineUtility.GetLostAndDeletePendingTooltip(machine.ManagedStatus, machine.ManagedSubStatus));
                tableCell2.width = "50%";
                tableCells.Add(tableCell2);
                TALTANORTableRow tableRow1 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // 稼動状態
                TALTANORTableCell tableCell3 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_RunningStatus);
                tableCells.Add(tableCell3);
                TALTANORTableCell tableCell4 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus), MachineUtility.GetRunningStatusOfMachineImg(machine), MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus));
                tableCells.Add(tableCell4);
                TALTANORTableRow tableRow2 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // 実行状態
                TALTANORTableCell tableCell5 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ExecuteStatus);
                tableCells.Add(tableCell5);
                TALTANORTableCell tableCell6 = null;
                // An aborted execute status becomes a link that calls openCauseEvent with the
                // machine id in "N" format and 'ExecuteStatus'. Every other execute status is a
                // plain image-and-text cell.
                if (machine.ExecuteStatus==ExecuteStatus.Abort)
                {
                    string url = "javascript:openCauseEvent('" + machine.Identifier.ToString("N") + "','ExecuteStatus')";
                    tableCell6 = TALTANORTableCell.CreateImageLinkCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus), url, MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
                }
                else
                {
                    tableCell6 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus), MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
                }
                tableCells.Add(tableCell6);

                TALTANORTableRow tableRow3 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // 電源状態
                TALTANORTableRow tableRow4 = TALTANORUtility.CreateTALTANORTableRow(MachineUtility.CreatePowerStatusCellList(tableCells, machine, machineHistoryDetail));

                TALTANORTableCell tableCell13 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus);
                tableCells.Add(tableCell13);
                TALTANORTableCell tableCell14 = new TALTANORTableCell();
                // The setting defaults to "true" and is lower-cased before comparing, so "TRUE"
                // also enables the special handling. Any other value always shows the plain
                // image-and-text cell.
                string updateHarewareStatustrue = CustomConfigManager.Instance.GetStringValue("Resource", "Machine.MachineDetail.UpdateHarewareStatustrue", "true");
                if (machine != null)
                {
                    TALTANORTableCell hardWardStatusCell = null;
                    if (updateHarewareStatustrue.ToLower() == "true")
                    {
                        // With the setting on, Ready plus the Reserved5 sub-status shows "-".
                        // Degraded or Faulted shows a link that opens the cause event with
                        // 'HardwareStatus'. Anything else shows the plain cell. The Reserved5 test
                        // comes first, so it takes precedence.
                        if ((machine.ManagedSubStatus & ManagedSubStatus.Reserved5) == ManagedSubStatus.Reserved5
                            && machine.HardwareStatus == HardwareStatus.Ready)
                        {
                            hardWardStatusCell = TALTANORTableCell.CreateTextCell("-");
                        }
                        else if (machine.HardwareStatus == HardwareStatus.Degraded || machine.HardwareStatus == HardwareStatus.Faulted)
                        {
                            string url = "javascript:openCauseEvent('" + machine.Identifier.ToString("N") + "','HardwareStatus')";
                            hardWardStatusCell = TALTANORTableCell.CreateImageLinkCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus), url, MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                        }
                        else
                        {
                            hardWardStatusCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus), MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                        }
                    }
                    else
                    {
                        hardWardStatusCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus), MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                    }
                    // The hardware cell is a container of three parts: the status cell, a run of
                    // spaces, and a parenthesized status-detail link. The Reserved4 sub-status
                    // only changes that link's CSS class.
                    string hardWardStatusLeftAdd = "javascript:openStatusDetailPage('" + machine.Identifier.ToString("N") + "')";
                    TALTANORTableCell statusAdd = TALTANORTableCell.CreateLinkCell(Resources.Messages.Symbol_LeftParentheses + Resources.Messages.Link_StatusDetail + Resources.Messages.Symbol_RightParentheses, hardWardStatusLeftAdd);
                    if ((machine.ManagedSubStatus & ManagedSubStatus.Reserved4) == ManagedSubStatus.Reserved4)
                    {
                        statusAdd.css = "hardWareStatusColor";
                    }
                    tableCell14.type = "container";
                    TALTANORTableCell addSpaceCell = TALTANORTableCell.CreateTextCell("     ");
                    tableCell14.cells = new TALTANORTableCell[] { hardWardStatusCell, addSpaceCell, statusAdd };
                }
                else
                {
                    tableCell14 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell14);
                TALTANORTableRow tableRow13 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // OS状態
                TALTANORTableCell tableCell21 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OSStatus);
                tableCells.Add(tableCell21);
                TALTANORTableCell tableCell22 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus), MachineUtility.GetOperatingSystemStatusOfMachineImgForDetail(machine.OperatingSystemStatus), MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus));
                tableCells.Add(tableCell22);
                TALTANORTableRow tableRow14 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // メンテナンス状態
                TALTANORTableCell tableCell44 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MaintenanceStatus);
                tableCells.Add(tableCell44);
                TALTANORTableCell tableCell45 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner), MachineUtility.GetMaintenanceStatusOfMachineImg(machine), MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner));
                tableCells.Add(tableCell45);
                TALTANORTableRow tableRow17 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                TALTANORTableCell tableCell15 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SummaryStatus);
                tableCells.Add(tableCell15);
                TALTANORTableCell tableCell16 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetStringMachineSummaryStatus(machine), MachineUtility.GetStringMachineSummaryStatusImg(machine), MachineUtility.GetStringMachineSummaryStatus(machine));
                tableCells.Add(tableCell16);
                TALTANORTableRow tableRow15 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                TALTANORTableCell tableCell7 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PolicyStatus);
                tableCells.Add(tableCell7);
                TALTANORTableCell tableCell8 = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus), MachineUtility.GetEventPolicyStatusOfMachineImg(machine), MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus));
                tableCells.Add(tableCell8);
                TALTANORTableRow tableRow5 = TALTANORUtility.CreateTALTANORTableRow(tableCells);


                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
                // Returned order: summary, optional hint, power, running, OS, hardware, execute,
                // policy, managed, maintenance.
                rows.Add(tableRow15);
                // The VM maintenance-owner hint row is inserted right after the summary row. It
                // appears only when the VM bit of MaintenanceOwner is set.
                if (machine != null && (machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM)
                {
                    rows.Add(MachineUtility.CreateMaintenanceOwnerHintRow());
                }
                rows.Add(tableRow4);
                rows.Add(tableRow2);
                rows.Add(tableRow14);
                rows.Add(tableRow13);
                rows.Add(tableRow3);
                rows.Add(tableRow5);
                rows.Add(tableRow1);
                rows.Add(tableRow17);
                return rows.ToArray();
            }
            return null;
        }
    }

    /// <summary>
    /// Shows CPU type, processor and memory size from the hardware Hashtable. Each value is read
    /// with "as string", so a missing key or a non-string value gives a null cell text. The result
    /// always has exactly three rows.
    /// </summary>
    private class HardwareInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page = null;

        public HardwareInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is Hashtable)
            {
                Hashtable table=obj as Hashtable;
                List<TALTANORTableCell> tableCells = new List<TALTANORTableCell>();
                // 1行目
                TALTANORTableCell tableCell1 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("HardwareTable_CPUType"));
                tableCell1.width = "32%";
                tableCells.Add(tableCell1);
                TALTANORTableCell tableCell2 = TALTANORTableCell.CreateTextCell(table["CPUProductName"] as string);
                tableCell2.width = "68%";
                tableCells.Add(tableCell2);
                TALTANORTableRow tableRow1 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // 2行目
                TALTANORTableCell tableCell3 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("HardwareTable_Processor"));
                tableCells.Add(tableCell3);
                TALTANORTableCell tableCell4 = TALTANORTableCell.CreateTextCell(table["Processor"] as string);
                tableCells.Add(tableCell4);
                TALTANORTableRow tableRow2 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                // 3行目
                TALTANORTableCell tableCell5 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("HardwareTable_MemorySize"));
                tableCells.Add(tableCell5);
                TALTANORTableCell tableCell6 = TALTANORTableCell.CreateTextCell(table["MemorySize"] as string);
                tableCells.Add(tableCell6);
                TALTANORTableRow tableRow3 = TALTANORUtility.CreateTALTANORTableRow(tableCells);

                return new TALTANORTableRow[] { tableRow1,tableRow2,tableRow3};
            }
            return null;
        }

    }

    /// <summary>
    /// Renders the operating-information table from the Hashtable made by OperatingResourceInit.
    /// isOnlyOne hides the last-reconstruct-time row, and powerStatus gates the boot-time value.
    /// </summary>
    private class OperatingInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page = null;
        private bool isOnlyOne;
        private PowerStatus powerStatus;

        public OperatingInfoTableModel(TALTANORPage page, bool isOnlyOne, PowerStatus powerStatus)
        {
            this.page = page;
            this.isOnlyOne = isOnlyOne;
            this.powerStatus = powerStatus;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is Hashtable)
            {
                Hashtable table = obj as Hashtable;

                // The key strings must match the ones OperatingResourceInit adds. A renamed key
                // would quietly give null here.
                ServerDefinition serverDefinition = table["ServerDefinition"] as ServerDefinition;
                MachineDetail machineDetail = table["MachineDetail"] as MachineDetail;
                ServerGroupCollection serverGroups = table["PoolServerGroup"] as ServerGroupCollection;
                string fullActiveServerGroupPath = table["FullActiveServerGroupPath"] as string;
                string path = table["virtualPath"] as string;
                MachineAccessHistoryDetail machineHistoryDetail = table["MachineHistoryDetail"] as MachineAccessHistoryDetail;
                DeployHistory templateDeployHistory = table["DeployHistory"] as DeployHistory;
                
                List<TALTANORTableCell> tableCells = new List<TALTANORTableCell>();
                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

                // 1行目
                TALTANORTableCell tableCell1 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("OperatingInfoTable_RunningGroup"));
                tableCell1.width = "20%";
                tableCells.Add(tableCell1);
                TALTANORTableCell tableCell2 = new TALTANORTableCell();
                // The running group is a link only when the path is non-empty. Its target is built
                // from OwnerGroupId, passed as both identifiers, with the extra true argument. An
                // empty or null path gives an empty text cell.
                if (fullActiveServerGroupPath != null && !String.IsNullOrEmpty(fullActiveServerGroupPath))
                {
                    tableCell2.type = "link";
                    tableCell2.text = fullActiveServerGroupPath;
                    tableCell2.href = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", machineDetail.OwnerGroupId, machineDetail.OwnerGroupId, true);
                }
                else
                {
                    tableCell2 = TALTANORTableCell.CreateTextCell("");
                }
                tableCell2.width = "80%";
                tableCells.Add(tableCell2);
                TALTANORTableRow tableRow1 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow1);

                // ホスト名
                TALTANORTableCell tableCell5 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HostName);
                tableCells.Add(tableCell5);
                TALTANORTableCell tableCell6 = new TALTANORTableCell();
                // The host name is a link whose href comes from MachineUtility and both the detail
                // and the definition. Without a server definition the cell is empty.
                if (serverDefinition != null)
                {
                    tableCell6.text = serverDefinition.HostName;
                    tableCell6.type = "link";
                    tableCell6.href = MachineUtility.GetHosNametLinkHref(machineDetail, serverDefinition);
                }
                else
                {
                    tableCell6 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell6);
                TALTANORTableRow tableRow3 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow3);

                // OS種別
                TALTANORTableCell tableCell7 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("OperatingInfoTable_OSType"));
                tableCells.Add(tableCell7);
                TALTANORTableCell tableCell8 = TALTANORTableCell.CreateTextCell(GetOperatingSystemName(machineDetail.Machine.Identifier));
                tableCells.Add(tableCell8);
                TALTANORTableRow tableRow4 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow4);

                // グループプール
                TALTANORTableCell tableCell9 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("OperatingInfoTable_GroupPool"));
                tableCells.Add(tableCell9);
                TALTANORTableCell tableCell10 = new TALTANORTableCell();
                if (serverGroups != null && serverGroups.Count > 0)
                {
                    tableCell10.type = "container";
                    List<TALTANORTableCell> serverGroupLinks = new List<TALTANORTableCell>();
                    TALTANORTableCell seperator = TALTANORTableCell.CreateTextCell(" , ");
                    bool isFirst = true;
                    // The pool groups are sorted by Name and then joined with " , " text cells.
                    // The separator goes only between entries: three groups give link, separator,
                    // link, separator, link, which is five cells. The same separator instance is
                    // reused each time.
                    ServerGroup[] serverGroupsArr = serverGroups.ToArray();
                    TALTANORUtility.Sort(serverGroupsArr,"Name" , false);
                    foreach (ServerGroup serverGroup in serverGroupsArr)
                    {
                        TALTANORTableCell serverGroupLink = new TALTANORTableCell();
                        serverGroupLink.type = "link";
                        serverGroupLink.text = serverGroup.Name;
                        serverGroupLink.href = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", serverGroup.Identifier, serverGroup.Identifier);
                        if (!isFirst)
                        {
                            serverGroupLinks.Add(seperator);
                        }
                        serverGroupLinks.Add(serverGroupLink);
                        isFirst = false;
                    }
                    tableCell10.cells = serverGroupLinks.ToArray();
                }
                else
                {
                    tableCell10 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell10);
                TALTANORTableRow tableRow6 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow6);

                //仮想センター
                if ((machineDetail.Machine.Type & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer || 
                    (machineDetail.Machine.Type & ZenvoNor.MachineType.VirtualMachine) == ZenvoNor.MachineType.VirtualMachine ||
                    (machineDetail.Machine.Type & ZenvoNor.MachineType.LostVirtualMachine) == ZenvoNor.MachineType.LostVirtualMachine)
                {
                    TALTANORTableCell tableCell89 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("OperatingInfoTable_VirtualCenter"));
                    tableCells.Add(tableCell89);
                    TALTANORTableCell tableCell77 = new TALTANORTableCell();
                    if (!string.IsNullOrEmpty(path))
                    {
                        tableCell77.type = "link";
                        tableCell77.text = path;
                        tableCell77.href = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Virtual", machineDetail.Machine.Identifier, machineDetail.Machine.Identifier);
                    }
                    else
                    {
                        tableCell77 = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    tableCells.Add(tableCell77);
                    TALTANORTableRow tableRow66 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                    rows.Add(tableRow66);
                }

                // 起動時刻
                TALTANORTableCell tableCell111 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Virtual_StartTime);
                tableCells.Add(tableCell111);
                TALTANORTableCell tableCell112 = null;
                // The boot time is the number of whole minutes between now (UTC) and the PowerOn
                // time. The integer division truncates, so 90 minutes and 50 seconds becomes 90.
                // It is shown only when the power status is On and a PowerOn value exists.
                if (powerStatus == PowerStatus.On && machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null && machineHistoryDetail.MachineAccessHistory.PowerOn != null)
                {
                    tableCell112 = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTimeFromMinute(((DateTime.UtcNow.Ticks - machineHistoryDetail.MachineAccessHistory.PowerOn.Value.Ticks) / (TimeSpan.TicksPerMinute))));
                }
                else
                {
                    tableCell112 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell112);
                TALTANORTableRow tableRow112 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow112);

                // 起動時間
                TALTANORTableCell tableCell13 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Vitrual_StartCumulativeOnTime);
                tableCells.Add(tableCell13);
                TALTANORTableCell tableCell14 = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    // The cumulative on-time comes from TotalPowerOnMinutes turned into a
                    // TimeSpan. For example, 1500 minutes is one day and one hour before
                    // GetBootTime formats it.
                    tableCell14 = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(machineHistoryDetail.MachineAccessHistory.TotalPowerOnMinutes)));
                }
                else
                {
                    tableCell14 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell14);
                TALTANORTableRow tableRow13 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow13);

                // 構築日時
                TALTANORTableCell tableCell15 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CreateDate);
                tableCells.Add(tableCell15);
                TALTANORTableCell tableCell16 = null;
                if (templateDeployHistory != null)
                {
                    tableCell16 = TALTANORTableCell.CreateDateTimeCell(templateDeployHistory.DeployDate);
                }
                else
                {
                    tableCell16 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell16);
                TALTANORTableRow tableRow14 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow14);

                // 最終再構築時刻
                TALTANORTableCell tableCell17 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LastReconstructTime);
                tableCells.Add(tableCell17);
                TALTANORTableCell tableCell18 = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    tableCell18 = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.RevisionStart);
                }
                else
                {
                    tableCell18 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell18);
                TALTANORTableRow tableRow15 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                // The row is always built, so its cells leave the shared list in order. It is
                // added to the result only when isOnlyOne is false.
                if (!isOnlyOne)
                {
                    rows.Add(tableRow15);
                }

                // 開始
                TALTANORTableCell tableCell19 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SubStartTime);
                tableCells.Add(tableCell19);
                TALTANORTableCell tableCell20 = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    tableCell20 = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.ServiceStart);
                }
                else
                {
                    tableCell20 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell20);
                TALTANORTableRow tableRow16 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow16);

                // 完了
                TALTANORTableCell tableCell21 = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SubFinishTime);
                tableCells.Add(tableCell21);
                TALTANORTableCell tableCell22 = null;
                if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                {
                    tableCell22 = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.ServiceEnd);
                }
                else
                {
                    tableCell22 = TALTANORTableCell.CreateTextCell("");
                }
                tableCells.Add(tableCell22);
                TALTANORTableRow tableRow17 = TALTANORUtility.CreateTALTANORTableRow(tableCells);
                rows.Add(tableRow17);

                return rows.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Returns "Name Version" for the first installed-software entry of type OperatingSystem,
        /// in enumeration order. For example, Name "OS" and Version "10" give "OS 10". A machine
        /// with no such entry gives "".
        /// </summary>
        private string GetOperatingSystemName(Guid machineId)
        {
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            InstalledSoftwareCollection installedSoftwares = scenarioManager.EnumerateInstalledSoftwareByMachineId(machineId);
            foreach (InstalledSoftware installedSoftware in installedSoftwares)
            {
                if (installedSoftware.Type == SoftwareType.OperatingSystem)
                {
                    return String.Format("{0} {1}",installedSoftware.Name,installedSoftware.Version);
                }
            }
            return "";
        }
    }

    /// <summary>
    /// Renders one cell per account and column for the OOB table. Each handled column sets the sort
    /// value to the shown text. A column index not handled here returns a new, unset cell.
    /// </summary>
    private class OOBManagementInfoTableModel : TALTANORTableModel
    {
        public OOBManagementInfoTableModel(int columnCount)
            : base(columnCount)
        {

        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            MachineAccount machineAccountInfo = obj as MachineAccount;
            TALTANORTableCell tableCell = new TALTANORTableCell();
            switch (column)
            {
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.MachineAccountListTableColumnIndex.ConnectType:
                    if (machineAccountInfo != null)
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(TALTANORUtility.ConvertEnumTypeToString(machineAccountInfo.Type));
                    }
                    else
                    { 
                        tableCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.MachineAccountListTableColumnIndex.UserName:
                    if (machineAccountInfo != null)
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(machineAccountInfo.UserName);
                    }
                    else
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }

                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.MachineAccountListTableColumnIndex.DestinationAddress:
                    if(machineAccountInfo != null)
                    {
                        if (machineAccountInfo.Type == ConnectType.OOB)
                        {
                            if (machineAccountInfo.UrlAccess)
                            {
                                string url = "http://" + machineAccountInfo.Hostname + "/";
                                tableCell = TALTANORTableCell.CreateLinkCell(machineAccountInfo.Hostname, url);
                            }
                            else
                            {
                                tableCell = TALTANORTableCell.CreateTextCell(machineAccountInfo.Hostname);
                            }
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell(machineAccountInfo.Hostname);
                        }
                    }
                    else
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }                
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.MachineAccountListTableColumnIndex.Status:
                    // The first IPMI or OsAuth protocol wins. If the account has protocols but
                    // none of those two types, the cell stays a new, unset TALTANORTableCell.
                    if (machineAccountInfo != null && machineAccountInfo.Protocols != null && machineAccountInfo.Protocols.Count>0)
                    {
                        foreach (Protocol protocol in machineAccountInfo.Protocols)
                        {
                            if (protocol.AccountProtocol == AccountProtocolType.IPMI || protocol.AccountProtocol == AccountProtocolType.OsAuth)
                            {
                                tableCell = TALTANORTableCell.CreateTextCell(WebConsole.Web.Util.ManagerUtility.GetManagerConnectionStatusText(protocol.ConnectStatus));
                                break;
                            }
                        }
                    }
                    else 
                    {
                        tableCell = TALTANORTableCell.CreateTextCell("");
                    }
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.MachineAccountListTableColumnIndex.LastUpdatedDatetime:
                    // Shows the TimeOfLastChange of the first IPMI or OsAuth protocol. As in the
                    // Status column, protocols with neither type leave the cell new and unset.
                    if (machineAccountInfo != null && machineAccountInfo.Protocols !=null && machineAccountInfo.Protocols.Count >0)
                    {
                        foreach (Protocol protocol in machineAccountInfo.Protocols)
                        {
                            if (protocol.AccountProtocol == AccountProtocolType.IPMI || protocol.AccountProtocol == AccountProtocolType.OsAuth)
                            {
                                tableCell = TALTANORTableCell.CreateDateTimeCell(protocol.TimeOfLastChange);
                                break;
                            }
                        }
                    }
                    else 
                    {
                        tableCell = TALTANORTableCell.CreateTextCell("");
                    }
                    tableCell.SetSortValue(tableCell.text);
                    break;
            }
            return tableCell;
        }
    }

    /// <summary>
    /// Renders name, type and version for the software table, each sorted by its shown text. An
    /// unhandled column returns null, not an empty cell.
    /// </summary>
    private class InstalledSoftwareTableModel : TALTANORTableModel
    {
        public InstalledSoftwareTableModel(int columnCount)
            : base(columnCount)
        {

        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell tableCell = null;
            InstalledSoftware installedSoftware = obj as InstalledSoftware;
            switch (column)
            {
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.SoftwareResourceListTableColumnIndex.Name:
                    tableCell = TALTANORTableCell.CreateTextCell(installedSoftware.Name);
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.SoftwareResourceListTableColumnIndex.Type:
                    tableCell = TALTANORTableCell.CreateTextCell(WebConsole.Web.Util.ScenarioUtility.GetSoftwareTypeToString(installedSoftware.Type));
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.SoftwareResourceListTableColumnIndex.Version:
                    tableCell = TALTANORTableCell.CreateTextCell(installedSoftware.Version);
                    tableCell.SetSortValue(tableCell.text);
                    break;
            }
            return tableCell;
        }
    }

    /// <summary>
    /// Renders the service list. Each cell pairs shown text with a displayValue that the edit form
    /// can send back. The Name cell shows DisplayName and keeps the real Name in displayValue. The
    /// WaitForStartup cell keeps "true" or "false", which "saveservice" compares with.
    /// </summary>
    private class ServiceTableModel : TALTANORTableModel
    {
        private TALTANORPage page;
        public ServiceTableModel(int columnCount, TALTANORPage page)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell tableCell = null;
            OsServiceSetting osServiceSetting = obj as OsServiceSetting;
            switch (column)
            {
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.ServiceListTableColumnIndex.Name:
                    tableCell = TALTANORTableCell.CreateTextCell(osServiceSetting.DisplayName);
                    tableCell.displayValue = osServiceSetting.Name;
                    tableCell.SetSortValue(tableCell.text);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.ServiceListTableColumnIndex.StartupType:
                    string startupType = GetServiceStartupTypeToString(osServiceSetting.StartupType);
                    tableCell = TALTANORTableCell.CreateTextCell(startupType);
                    tableCell.SetSortValue(startupType);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.ServiceListTableColumnIndex.WaitForStartup:
                    string waitForStartup = "";
                    if (osServiceSetting.WaitForStartup)
                    {
                        waitForStartup = Resources.Messages.Text_Yes;
                    }
                    else
                    {
                        waitForStartup = Resources.Messages.Text_No;
                    }
                    tableCell = TALTANORTableCell.CreateTextCell(waitForStartup);
                    if (osServiceSetting.WaitForStartup)
                    {
                        tableCell.displayValue = "true";
                    }
                    else
                    {
                        tableCell.displayValue = "false";
                    }
                    tableCell.SetSortValue(waitForStartup);
                    break;
                case (int)WebConsole.Perspective.ResourceManageBasicOperation.ServiceListTableColumnIndex.EditAction:
                    // The edit link passes the service's Identifier, in
                    // TALTANORUtility.GuidToString form, to editService. The "saveservice" action
                    // parses that id back from the "serviceid" field.
                    string actionLink = "javascript:editService('" + TALTANORUtility.GuidToString(osServiceSetting.Identifier) + "')";
                    tableCell = TALTANORTableCell.CreateImageLinkCell("", actionLink, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    tableCell.css = "center";
                    break;
            }
            return tableCell;
        }

        /// <summary>
        /// Uses the same local resource keys that GetServiceStartupTypeToEnum compares with, so the
        /// shown text converts back to the same enum. Every other value, Disabled included, shows
        /// the shared Text_Disable message, which converts back to Disabled by default.
        /// </summary>
        private string GetServiceStartupTypeToString(ServiceStartupType serviceStartupType)
        {
            string serviceStartupTypeString = "";
            if (serviceStartupType == ServiceStartupType.Auto)
            {
                serviceStartupTypeString = (string)page.GetLocalResourceObject("Text_Auto");
            }
            else if (serviceStartupType == ServiceStartupType.DelayedAuto)
            {
                serviceStartupTypeString = (string)page.GetLocalResourceObject("Text_DelayedAuto");
            }
            else if (serviceStartupType == ServiceStartupType.Manual)
            {
                serviceStartupTypeString = (string)page.GetLocalResourceObject("Text_Manual");
            }
            else
            {
                serviceStartupTypeString = Resources.Messages.Text_Disable;
            }
            return serviceStartupTypeString;
        }
    }
}
